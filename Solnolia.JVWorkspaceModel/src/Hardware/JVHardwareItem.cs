/*
 * Models the workspace's hardware document, which holds the data-source, display and camera lists
 * for one parent item. Load parses that file when it exists and otherwise builds an empty tree
 * with Create. In both cases it then applies the active and extended display choices from the
 * project's older ".jvd" file. SaveToFile discards the loaded XML and rebuilds the whole document
 * from the in-memory lists before writing it. The controller queries scan the data-source list's
 * controller items by exact name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;

using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JVWorkspaceModel.Properties;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

#endregion


namespace Solnolia.JVWorkspaceModel.Hardware
{
	#region Class JVHardwareItem
	public class JVHardwareItem : JVWorkspaceItemBase
	{
		/// <summary>
		/// Set only by Create or LoadItems, so all three list properties stay null until one of
		/// them has run. If Load fails to parse the file, they also stay null.
		/// </summary>
		public JVDataSourceListItem DataSourceListItem
		{
			get;
			private set;
		}

		public JVDisplayListItem DisplayListItem
		{
			get;
			private set;
		}

		public JVCameraListItem CameraListItem
		{
			get;
			private set;
		}

		/// <summary>
		/// The item path is the parent's ItemPath with its extension replaced by ResFile.EXT_JHW
		/// and every backslash turned into a forward slash. For example, "Proj\Main.abc" becomes
		/// "Proj/Main" plus that extension.
		/// </summary>
		public JVHardwareItem(
			JVWorkspaceItemBase parent,
			XmlElement parentXmlNode)
			: base(
				parent,
				parentXmlNode,
				Path.ChangeExtension(
					parent.ItemPath, ResFile.EXT_JHW).Replace(@"\", "/"),
				"Hardware")
		{
			if (parent == null)
				throw new ArgumentNullException("tree-parent");

			// Starts with an empty document so that Load can call XmlDoc.Load on it directly.
			XmlDoc = new XmlDocument();
		}


		/// <summary>Creates and adds a new Hardware-Controller-Item to workspace</summary>
		public void Create()
		{
			// Discards any earlier document, so calling Create again starts from a bare tree.
			XmlDoc = new XmlDocument();
			XmlDoc.CreateXmlDeclaration("1.0", null, null);

			XmlElement xmlRoot = XmlDoc.CreateElement(ResXML.JETVIEWSOFT_HARDWARE_TREE);
			XmlDoc.AppendChild(xmlRoot);

			// The three list items are built against the new root in a fixed order: data sources,
			// displays, cameras. That matches the order used by LoadItems.
			DataSourceListItem = new JVDataSourceListItem(this, string.Empty, xmlRoot);
			m_listItems.Add(DataSourceListItem);

			DisplayListItem = new JVDisplayListItem(this, string.Empty, xmlRoot);
			m_listItems.Add(DisplayListItem);

			CameraListItem = new JVCameraListItem(this, string.Empty, xmlRoot);
			m_listItems.Add(CameraListItem);

			// Adds an empty HARDWARELIST so the new tree has the same shape that LoadItems queries
			// with "HARDWARELIST/HARDWARE".
			xmlRoot.AppendChild(XmlDoc.CreateElement(ResXML.HARDWARELIST));
		}


		/// <summary>
		/// Not implemented since not needed.
		/// HardwareItem is an item directly in workspace.
		/// </summary>
		public override void SaveToProjectFile(
			XmlElement parentElement, JVItemBase parentItem)
		{
		}


		/// <summary>
		/// Returns false when there is no Project or when any step throws. Nothing is logged in
		/// either case.
		/// </summary>
		public override bool SaveToFile(bool saveNativeObjects)
		{
			try
			{
				if (Project == null)
					return false;

				// save native displays?
				if (saveNativeObjects)
					Model.Instance.SaveDisplays(Project);

				// Rebuilds the document from nothing on every save. Anything in the loaded file
				// that the list items do not write back is dropped.
				XmlDoc = new XmlDocument();
				XmlDoc.CreateXmlDeclaration("1.0", null, null);

				// Each AppendChild returns the node it appended, so tmpParent ends up as the
				// HARDWARELIST element under the new root.
				XmlNode tmpParent = XmlDoc
					.AppendChild(XmlDoc.CreateElement(ResXML.JETVIEWSOFT_HARDWARE_TREE))
					.AppendChild(XmlDoc.CreateElement(ResXML.HARDWARELIST));

				// Each display becomes a HARDWARE element with only name, service ID and GUID
				// attributes and no PROPERTIES children. LoadItems relies on that absence to read
				// the element back as a display rather than a controller. Items that are not
				// JVDisplayItem are skipped.
				foreach (JVItemBase item in DisplayListItem.Items)
				{
					var displayItem = item as JVDisplayItem;
					if (displayItem != null)
					{
						XmlNode newDisplayNode = tmpParent.AppendChild(
							XmlDoc.CreateElement(ResXML.HARDWARE));
						XmlUtils.AddNodeAttribute(
							newDisplayNode, ResXML.NAME, displayItem.Name);
						XmlUtils.AddNodeAttribute(
							newDisplayNode, ResXML.SERVICEID, displayItem.ServiceID_RelativePath);
						XmlUtils.WriteAttribute(
							newDisplayNode, ResXML.GUID, displayItem.Guid.ToString());
					}
				}

				// Controllers are written into the same HARDWARELIST, after the displays.
				DataSourceListItem.SaveHardwareToXml(tmpParent);

				XmlNode sourceNode = XmlDoc.DocumentElement
					.AppendChild(XmlDoc.CreateElement(ResXML.EXTERNAL_DATA_SOURCES));
				// External sources and cameras each get their own element under the root, next to
				// HARDWARELIST.
				DataSourceListItem.SaveExternalDataSourcesToXml(sourceNode);

				XmlNode cameraNode = XmlDoc.DocumentElement
					.AppendChild(XmlDoc.CreateElement(ResXML.CAMERAS));
				CameraListItem.DoSave(cameraNode);

				// Clears a read-only flag on an existing file so SaveFormatted can overwrite it.
				var jhw = new FileInfo(ItemPath);
				if (jhw.Exists && jhw.IsReadOnly)
					jhw.IsReadOnly = false;
				XmlUtils.SaveFormatted(XmlDoc, ItemPath);
				// The base save runs only after the file has been written without an exception.
				base.SaveToFile(saveNativeObjects);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}


		/// <summary>
		/// Loads a Hardware Item from file ("*.jhw")
		/// </summary>
		public void Load()
		{
			// The name is set before any file access, so it holds even when loading fails.
			Name = ResXML.HARDWARE;

			// Create a new HardwareItem even if there is no file.
			var f = new FileInfo(ItemPath);
			// When no file exists, Create builds a fresh empty tree instead of reporting an error.
			if (f.Exists)
			{
				try
				{
					XmlDoc.Load(ItemPath); // load from Workspace
				}
				catch (Exception ex)
				{
					// On a parse error, the document is set to null and Load returns early. No
					// list items are created and the ".jvd" file is never read.
					Trace.TraceError(
						"Error loading hardware file '{0}': {1}",
						ItemPath,
						ex.Message);

					XmlDoc = null;
					return;
				}

				// Exceptions thrown by LoadItems, such as a wrong root element, are not caught
				// here and propagate to the caller of Load.
				LoadItems();
			}
			else
				Create();

			// Runs after both the load path and the create path, so the ".jvd" display choices are
			// applied on top of whichever lists were just built.
			SetDisplayTypeFromISODeviceManagerFile();
		}


		/// <summary>
		/// Looks for a file with the project's ItemPath and ResFile.EXT_JVD as its extension. The
		/// extended display is read only when the platform is a multi-display platform. An error
		/// from loading the ".jvd" document is not caught and propagates out of Load.
		/// </summary>
		private void SetDisplayTypeFromISODeviceManagerFile()
		{
			if (Project == null)
				return;

			// Try to fetch information about active display from (old) ".jvd"-file

			string jvdFile = Path.ChangeExtension(Project.ItemPath, ResFile.EXT_JVD);
			if (new FileInfo(jvdFile).Exists)
			{
				var deviceMgrDoc = new XmlDocument();
				deviceMgrDoc.Load(jvdFile);

				SetDisplayTypeFromFile(deviceMgrDoc, JVDisplayType.ActiveDisplay);
				if (PlatformIdentification.IsMultiDisplayPlatform(Project.PlatformType))
				{
					SetDisplayTypeFromFile(deviceMgrDoc, JVDisplayType.ExtendedDisplay);
				}
			}
		}


		/// <summary>
		/// Finds the display element for the requested type by XPath and takes its NAME attribute.
		/// If the node is missing, or no display in DisplayListItem has that name, nothing changes.
		/// Enum values other than the two handled ones return at once.
		/// </summary>
		private void SetDisplayTypeFromFile(
			XmlDocument deviceMgrDoc,
			JVDisplayType displayType)
		{
			XmlNode activeDisplayNode;
			switch (displayType)
			{
				case JVDisplayType.ActiveDisplay:
					activeDisplayNode = deviceMgrDoc.SelectSingleNode(
						Resources.XPathToActiveDisplayInISODeviceManager);
					break;
				case JVDisplayType.ExtendedDisplay:
					activeDisplayNode = deviceMgrDoc.SelectSingleNode(
						Resources.XPathToExtendedDisplayInISODeviceManager);
					break;
				default:
					return;
			}

			if (activeDisplayNode == null)
				return;
			string activeDisplayName = XmlUtils.ReadAttribute(
				activeDisplayNode, ResXML.NAME);

			JVDisplayItem activeDisplay = DisplayListItem
				.FindDisplayByName(activeDisplayName);
			if (activeDisplay != null)
			{
				switch (displayType)
				{
					case JVDisplayType.ActiveDisplay:
						DisplayListItem.ActiveDisplay = activeDisplay;
						break;
					case JVDisplayType.ExtendedDisplay:
						DisplayListItem.ExtendedDisplay = activeDisplay;
						// Returning here, instead of breaking, means the deployment options below
						// follow only the active display and never the extended one.
						return;
				}

				JVDisplayTemplate template;
				// The template is found by the display's ServiceID_RelativePath. Its deployment
				// system root and default folder then overwrite the project's user deployment
				// options.
				if (JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(
						activeDisplay.ServiceID_RelativePath, out template) &&
					template != null)
				{
					// Called before ProjectUserOptions is dereferenced on the following lines.
					Project.VerifyProjectUserOptions();
					Project.ProjectUserOptions.DeploymentOptions.SystemRoot = template
						.DeploymentSystemRoot;
					Project.ProjectUserOptions.DeploymentOptions.DefaultFolder = template
						.DeploymentDefaultFolder;
				}
			}
		}


		/// <summary>
		/// Does a linear scan for the first controller whose Name equals controllerName exactly
		/// (ordinal and case-sensitive). When names are duplicated, the earliest item wins. Returns
		/// false when either the data-source list or its controller list is null.
		/// </summary>
		private bool TryGetControllerItemByName(
			string controllerName,
			out JVControllerItem controllerItem)
		{
			controllerItem = null;

			JVControllerListItem list =
				DataSourceListItem != null ? DataSourceListItem.ControllerListItem : null;
			if (list == null)
				return false;

			foreach (JVItemBase item in list.Items)
			{
				var controller = item as JVControllerItem;
				if (controller != null && controller.Name == controllerName)
				{
					controllerItem = controller;
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Returns an empty list when there is no project, no platform template or no controller
		/// list. This also applies when serviceMustBeEnabled is false, because the template check
		/// comes first. The list holds item Names in list order.
		/// </summary>
		public List<string> GetControllerNames(bool serviceMustBeEnabled)
		{
			var controllerNames = new List<string>();

			if (Project == null)
				return controllerNames;

			JVPlatformTemplate platformInf =
				JVPlatformMgr.GetPlatformTemplate(Project.Platform);
			if (platformInf == null)
				return controllerNames;

			if (DataSourceListItem == null || DataSourceListItem.ControllerListItem == null)
				return controllerNames;

			foreach (JVItemBase item in DataSourceListItem.ControllerListItem.Items)
			{
				JVControllerItem controllerItem = item as JVControllerItem;
				if (controllerItem == null)
					continue;

				if (!serviceMustBeEnabled ||
					IsCommServiceOfControllerEnabled(controllerItem.ControllerData.ControllerName))
				{
					controllerNames.Add(controllerItem.Name);
				}
			}

			return controllerNames;
		}


		/// <summary>
		/// A controller counts as enabled when the platform template reports its
		/// ControllerData.Interface as enabled. Returns false for no project, no template, or a
		/// name that matches no controller.
		/// </summary>
		public bool IsCommServiceOfControllerEnabled(string controllerName)
		{
			if (Project == null)
				return false;

			JVPlatformTemplate platformInf =
				JVPlatformMgr.GetPlatformTemplate(Project.Platform);
			if (platformInf == null)
				return false;

			JVControllerItem controllerItem;
			if (!TryGetControllerItemByName(controllerName, out controllerItem))
				return false;

			return platformInf.IsCommServiceEnabled(controllerItem.ControllerData.Interface);
		}


		/// <summary>
		/// Unlike the enabled check, this needs no platform template. It returns an empty string
		/// for no project, an unknown name, or a controller without ControllerData.
		/// </summary>
		public string GetControllerServiceID(string controllerName)
		{
			if (Project == null)
				return String.Empty;

			JVControllerItem controllerItem;
			if (!TryGetControllerItemByName(controllerName, out controllerItem) ||
				controllerItem.ControllerData == null)
			{
				return String.Empty;
			}

			return controllerItem.ControllerData.ServiceID_RelativePath;
		}


		/// <summary>
		/// Requires the root element to be JETVIEWSOFT_HARDWARE_TREE. Otherwise it throws, and Load
		/// does not catch that exception.
		/// </summary>
		private void LoadItems()
		{
			XmlElement parentNode = XmlDoc.DocumentElement;
			if (parentNode == null)
			{
				throw new ArgumentNullException(
					"HW-List LoadItems -> ParentXmlNode may not null");
			}

			if (parentNode.Name != ResXML.JETVIEWSOFT_HARDWARE_TREE)
				throw new ApplicationException("Invalid hardware-xml document");

			DataSourceListItem = new JVDataSourceListItem(this, String.Empty, parentNode);
			m_listItems.Add(DataSourceListItem);

			DisplayListItem = new JVDisplayListItem(this, String.Empty, parentNode);
			m_listItems.Add(DisplayListItem);

			CameraListItem = new JVCameraListItem(this, String.Empty, parentNode);
			m_listItems.Add(CameraListItem);

			// Load all registered controllers
			XmlNodeList controllerNodes = parentNode.SelectNodes(
				String.Format("{0}/{1}", ResXML.HARDWARELIST, ResXML.HARDWARE));
			// Only display failures are caught: they are traced and skipped, and the remaining
			// nodes continue to load. Exceptions from LoadControllerItem are not caught.
			if (controllerNodes != null)
			{
				foreach (XmlNode controllerNode in controllerNodes)
				{
					XmlNodeList propertyNodes = controllerNode.SelectNodes(
						String.Format("{0}/{1}", ResXML.PROPERTIES, ResXML.PROPERTY));
					if (controllerNode is XmlElement)
					{
						// We cannot get the controller class from the XML.
						// We have to analyse some XML attributes of the controller
						// and guess/decide which controller class to create.
						var xmlControllerNode = (XmlElement)controllerNode;

						// This is the "displays as hardware" case
						if (propertyNodes == null || propertyNodes.Count == 0)
						{
							try
							{
								var newDisplay = new JVDisplayItem(
									DisplayListItem, String.Empty, xmlControllerNode);
								newDisplay.Load();
								DisplayListItem.Items.Add(newDisplay);
							}
							catch (Exception e)
							{
								Trace.TraceError(
									"Error loading display " +
									e.Message);
							}
						}
						else
							DataSourceListItem.LoadControllerItem(xmlControllerNode);
					}
				}
			}

			// OPC UA connections are read from
			// EXTERNAL_DATA_SOURCES/OPC_UA_CONNECTIONS/OPC_UA_CONNECTION. Because of the "as
			// XmlElement" cast, a non-element node reaches LoadOpcUaConnection as null.
			XmlNodeList opcUaConNodes = parentNode.SelectNodes(
				string.Format(
					"{0}/{1}/{2}",
					ResXML.EXTERNAL_DATA_SOURCES,
					ResXML.OPC_UA_CONNECTIONS,
					ResXML.OPC_UA_CONNECTION));
			if (opcUaConNodes != null)
			{
				foreach (XmlNode opcUaConNode in opcUaConNodes)
				{
					DataSourceListItem.LoadOpcUaConnection(opcUaConNode as XmlElement);
				}
			}

			// cameras
			XmlNodeList cameraNodes = parentNode.SelectNodes(
				string.Format("{0}/{1}", ResXML.CAMERAS, ResXML.CAMERA));
			if (cameraNodes != null)
			{
				foreach (XmlNode cameraNode in cameraNodes)
				{
					// Each camera is constructed against this item's ParentXmlNode, not the
					// hardware root, and is then filled from its own camera node.
					var cameraItem = new JVCameraItem(this, String.Empty, ParentXmlNode);
					cameraItem.Load(cameraNode);
					CameraListItem.Items.Add(cameraItem);
				}
			}
		}
	}
	#endregion

}
