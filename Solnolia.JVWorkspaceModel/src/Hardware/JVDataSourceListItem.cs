/*
 * Builds the data-sources node of the workspace tree, which holds one controller list and one
 * OPC-UA endpoint list. The constructor makes sure the external-data-sources element and its
 * OPC-UA-connections child exist under the given XML element, creating them if absent, so the
 * endpoint list always has a node to work under. The two load methods each build a child item from
 * an XML node, load it and add it to the matching list. On any error they trace it and skip that
 * item. The two save methods write every controller or connection into a new element appended
 * under the parent they are given.
 */
using System;
using System.Xml;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.Contracts.Enum;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.Common.Components;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using System.Windows.Forms;


namespace Solnolia.JVWorkspaceModel.Hardware
{
	#region JVDataSourceListItem
	[ComVisible(false)]
	public class JVDataSourceListItem : JVWorkspaceItemBase
	{
		public JVControllerListItem ControllerListItem	{ get; private set; }
		public JVOpcUaEndpointListItem OpcUaEndpointListItem { get; private set; }

		public override string Name
		{
			get { return Properties.Resources.DataSourcesName; }
		}

		public JVDataSourceListItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement ParentXmlNode)
			: base(parent, sFilePath, ParentXmlNode, WorkspaceItemType.None)
		{
			// The controller list is bound to ParentXmlNode itself, while the endpoint list below
			// is bound to the nested connections element.
			ControllerListItem = new JVControllerListItem(this, string.Empty, ParentXmlNode);
			m_listItems.Add(ControllerListItem);

			// ExternalDataSource 
			XmlElement xmlExternalDataSource = ParentXmlNode.SelectSingleNode(ResXML.EXTERNAL_DATA_SOURCES) as XmlElement;
			if (xmlExternalDataSource == null)
			{
				// Uses ParentXmlNode's owner document, so the constructor needs a non-null element
				// that belongs to a document.
				xmlExternalDataSource = ParentXmlNode.OwnerDocument.CreateElement(ResXML.EXTERNAL_DATA_SOURCES);
				ParentXmlNode.AppendChild(xmlExternalDataSource);
			}
			XmlElement xmlOpcUaEndpoints = xmlExternalDataSource.SelectSingleNode(ResXML.OPC_UA_CONNECTIONS) as XmlElement;
			if (xmlOpcUaEndpoints == null)
			{
				xmlOpcUaEndpoints = ParentXmlNode.OwnerDocument.CreateElement(ResXML.OPC_UA_CONNECTIONS);
				xmlExternalDataSource.AppendChild(xmlOpcUaEndpoints);
			}
			OpcUaEndpointListItem = new JVOpcUaEndpointListItem(this, xmlOpcUaEndpoints);
			m_listItems.Add(OpcUaEndpointListItem);
		}

		public void LoadControllerItem(XmlElement node)
		{
			if (node == null)
				return;

			try
			{
				// Load runs before Add, so an item whose Load throws is never added to the list.
				JVControllerItem jvControllerItem = new JVControllerItem(ControllerListItem, string.Empty, node);
				jvControllerItem.Load();
				ControllerListItem.Items.Add(jvControllerItem);
			}
			catch (Exception Exc)
			{
				Trace.TraceError("Error loading controller " + Exc.Message);
			}
		}

		public void LoadOpcUaConnection(XmlElement node)
		{
			if (node == null)
				return;

			try
			{
				JVOpcUaEndpointItem item = new JVOpcUaEndpointItem(this.OpcUaEndpointListItem, node);
				item.Load();
				this.OpcUaEndpointListItem.Items.Add(item);
			}
			catch(Exception Exc)
			{
				Trace.TraceError("Error loading OPC-UA Connection " + Exc.Message);
			}
		}

		/// <summary>
		/// Returns false only when the parent or its document is missing. With no controllers it
		/// still returns true and writes nothing. Each controller gets its own new HARDWARE element
		/// directly under xmlParent.
		/// </summary>
		public bool SaveHardwareToXml(XmlNode xmlParent)
		{
			if (xmlParent == null || xmlParent.OwnerDocument == null)
				return false;

			// Save Controller
			foreach (JVControllerItem item in ControllerListItem.Items)
			{
				XmlNode xmlNode = xmlParent.AppendChild(xmlParent.OwnerDocument.CreateElement(ResXML.HARDWARE));
				item.DoSave(xmlNode);
			}
			return true;
		}

		public bool SaveExternalDataSourcesToXml(XmlNode xmlParent)
		{
			if (xmlParent == null || xmlParent.OwnerDocument == null)
				return false;

			// OPC-UA Connections
			XmlNode xmlOpcUaEndpoints = xmlParent.AppendChild(xmlParent.OwnerDocument.CreateElement(ResXML.OPC_UA_CONNECTIONS));
			foreach (JVOpcUaEndpointItem item in OpcUaEndpointListItem.Items)
			{
				XmlNode xmlNode = xmlOpcUaEndpoints.AppendChild(xmlParent.OwnerDocument.CreateElement(ResXML.OPC_UA_CONNECTION));
				item.DoSave(xmlNode);
			}
			return true;
		}
	}	//JVDataSourceListItem
	#endregion JVDataSourceListItem
}
