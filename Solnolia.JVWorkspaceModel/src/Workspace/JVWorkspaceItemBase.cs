/*
 * Base node of the workspace tree: each item has a path, a Guid and a list of child items, and
 * most operations here recurse depth-first through that list. The owning project is found by
 * walking up the parent chain and is then cached, and an item's property changes are forwarded to
 * that project. The item type is inferred lazily, from the concrete class or otherwise from the
 * file path. That type decides both the property-grid filter and which attributes are saved.
 * SaveToProjectFile and LoadFromProjectFile walk the tree to write and read the project XML,
 * including each container's communication-service file reference.
 */
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Solnolia.JVWorkspaceModel.Workspace;

[DebuggerDisplay("{Name} - {ItemType}")]
[TypeConverter(typeof(PropertySorter))]
public class JVWorkspaceItemBase : JVItemBase
{
	protected Guid m_guid = Guid.Empty;

	/// <summary>
	/// Unknown means the type is not yet determined; ItemType fills it in on first read unless a
	/// constructor supplied it.
	/// </summary>
	protected WorkspaceItemType m_ItemType = WorkspaceItemType.Unknown;

	protected XmlElement m_ParentXmlNode;

	private string m_Path = string.Empty;

	private XmlDocument m_xmlDoc;

	/// <summary>
	/// Lower-cased extension, computed from ItemPath on the first read of FileExtension and reused
	/// afterwards.
	/// </summary>
	private string m_FileExtension;

	protected JVProjectItem m_Project;

	protected JVFileItem m_CommServiceFile;

	public Guid Guid
	{
		get
		{
			return m_guid;
		}
		set
		{
			m_guid = value;
		}
	}

	public XmlElement ParentXmlNode
	{
		get
		{
			return m_ParentXmlNode;
		}
		set
		{
			m_ParentXmlNode = value;
		}
	}

	public XmlDocument XmlDoc
	{
		get
		{
			return m_xmlDoc;
		}
		set
		{
			m_xmlDoc = value;
		}
	}

	[Browsable(true)]
	[ReadOnly(true)]
	[Category("General")]
	[DisplayName("Type")]
	[PropertyOrder(0)]
	[Description("Type of workspace item")]
	public virtual WorkspaceItemType ItemType
	{
		get
		{
			// The runtime type must match exactly, so a subclass of any class listed here falls
			// through to the lookup by file path.
			if (m_ItemType == WorkspaceItemType.Unknown)
			{
				if (GetType() == typeof(JVWorkspaceItem))
				{
					m_ItemType = WorkspaceItemType.Workspace;
				}
				else if (GetType() == typeof(JVProjectItem))
				{
					m_ItemType = WorkspaceItemType.Project;
				}
				else if (GetType() == typeof(JVResourcesFolderItem))
				{
					m_ItemType = WorkspaceItemType.ResourcesFolder;
				}
				else if (GetType() == typeof(JVLanguagesFolderItem))
				{
					m_ItemType = WorkspaceItemType.LanguagesFolder;
				}
				else if (GetType() == typeof(JVLanguageItem))
				{
					m_ItemType = WorkspaceItemType.Language;
				}
				else if (GetType() == typeof(JVVisuFolderItem))
				{
					m_ItemType = WorkspaceItemType.VisuFolder;
				}
				else if (GetType() == typeof(JVObjectsItem))
				{
					m_ItemType = WorkspaceItemType.ObjectsItem;
				}
				else if (GetType() == typeof(Solnolia.JVWorkspaceModel.Hardware.JVOpcUaEndpointItem))
				{
					m_ItemType = WorkspaceItemType.HardwareOpcUaEndpoint;
				}
				else if (GetType() == typeof(Solnolia.JVWorkspaceModel.Hardware.JVCameraItem))
				{
					m_ItemType = WorkspaceItemType.HardwareCamera;
				}
				else
				{
					m_ItemType = JVTypes.GetFileTypeFromPath(ItemPath);
				}
			}
			return m_ItemType;
		}
	}

	[Browsable(true)]
	[ReadOnly(true)]
	[Category("General")]
	[DisplayName("Name")]
	[PropertyOrder(1)]
	[Description("The workspace item's Name")]
	public string DisplayName => Name;

	[Browsable(true)]
	[ReadOnly(true)]
	[Category("General")]
	[DisplayName("Platform")]
	[PropertyOrder(2)]
	[Description("Defines the item's platform")]
	[TypeConverter(typeof(JetEnumTypeConverter))]
	public PlatformType PlatformType
	{
		get
		{
			// Items that are not inside any project report Undefined.
			if (Project == null)
			{
				return PlatformType.Undefined;
			}
			return Project.Platform;
		}
	}

	[Browsable(true)]
	[ReadOnly(true)]
	[Category("General")]
	[DisplayName("FilePath")]
	[PropertyOrder(3)]
	[Description("Full file path to item-file")]
	public string ItemPath
	{
		get
		{
			return m_Path;
		}
		set
		{
			if (m_Path != value)
			{
				m_Path = value;
				RaisePropertyChanged("ItemPath");
			}
		}
	}

	public bool HasMaskChilds
	{
		get
		{
			// Only direct children are checked, not deeper descendants.
			foreach (JVItemBase item in base.Items)
			{
				// Any child file whose MaskType is not None counts as a mask child.
				if (item is JVFileItem jVFileItem && jVFileItem.MaskType != MaskType.None)
				{
					return true;
				}
			}
			return false;
		}
	}

	public string ShortFileName => new FileInfo(ItemPath).Name;

	public string FileExtension
	{
		get
		{
			return m_FileExtension ?? (m_FileExtension = Path.GetExtension(ItemPath).ToLower());
		}
	}

	public JVProjectItem Project
	{
		get
		{
			// A project that is found is cached. When none is found, null is returned and the
			// search runs again on the next read.
			if (m_Project != null)
			{
				return m_Project;
			}
			if (this is JVProjectItem jVProjectItem)
			{
				m_Project = jVProjectItem;
				return m_Project;
			}
			// The walk stops at the first ancestor that is not a JVWorkspaceItemBase.
			for (JVItemBase parent = base.Parent; parent != null; parent = parent.Parent as JVWorkspaceItemBase)
			{
				if (parent is JVProjectItem parentProject)
				{
					m_Project = parentProject;
					break;
				}
			}
			return m_Project;
		}
	}

	[Browsable(true)]
	[ReadOnly(true)]
	[Category("General")]
	[DisplayName("LastModified")]
	[PropertyOrder(4)]
	[Description("Last modified")]
	public string LastModified
	{
		get
		{
			if (string.IsNullOrEmpty(ItemPath))
			{
				return string.Empty;
			}
			FileInfo fileInfo = new FileInfo(ItemPath);
			if (fileInfo.Exists)
			{
				// Local-time text of the file's last write; the result is empty when there is no
				// path or the file does not exist.
				return fileInfo.LastWriteTime.ToString();
			}
			return string.Empty;
		}
	}

	public JVFileItem CommServiceFile
	{
		get
		{
			// With no stored value, the first active CommService file among this item's siblings
			// is used. Failing that, a parent that is not a Folder is asked in turn, so the
			// reference is inherited up the tree until a Folder stops it. The item found is
			// returned but not stored.
			if (m_CommServiceFile == null && base.Parent != null)
			{
				foreach (JVItemBase item in base.Parent.Items)
				{
					if (item is JVFileItem jVFileItem && jVFileItem.ItemType == WorkspaceItemType.CommService && jVFileItem.IsActive)
					{
						return jVFileItem;
					}
				}
				if (base.Parent is JVWorkspaceItemBase jVWorkspaceItemBase && jVWorkspaceItemBase.ItemType != WorkspaceItemType.Folder)
				{
					return jVWorkspaceItemBase.CommServiceFile;
				}
			}
			return m_CommServiceFile;
		}
		set
		{
			if (m_CommServiceFile != value)
			{
				// A file that no longer exists on disk is stored as null, and the project is
				// flagged with NeedToSaveAfterLoading. A change notification is raised whenever
				// the incoming value differs from the stored one.
				if (value != null && !File.Exists(value.ItemPath))
				{
					m_CommServiceFile = null;
					Project.NeedToSaveAfterLoading = true;
				}
				else
				{
					m_CommServiceFile = value;
				}
				RaisePropertyChanged("CommServiceFile");
			}
		}
	}

	public JVWorkspaceItemBase()
		: base(null)
	{
	}

	public JVWorkspaceItemBase(JVItemBase parent, string sDocumentPath)
		: base(parent)
	{
		ItemPath = sDocumentPath;
		Name = Path.GetFileNameWithoutExtension(sDocumentPath);
		// The handler is attached only after ItemPath is set, so the initial path notification is
		// not forwarded to the project. Name drops the extension here.
		base.PropertyChanged += OnPropertyChanged;
	}

	public JVWorkspaceItemBase(JVItemBase parent, string sFilePath, XmlElement ParentXmlNode, WorkspaceItemType type = WorkspaceItemType.Unknown)
		: base(parent)
	{
		// A type passed in here bypasses the lazy detection in ItemType; passing Unknown leaves
		// the detection in place.
		m_ItemType = type;
		m_ParentXmlNode = ParentXmlNode;
		ItemPath = sFilePath;
		// Unlike the path-only constructor, this name keeps its extension.
		Name = Path.GetFileName(sFilePath);
		// The Guid stored by SaveNode is read back, so lookups by Guid still find the item after a
		// save and reload.
		m_guid = GetOrCreateGuid(ParentXmlNode);
		base.PropertyChanged += OnPropertyChanged;
	}

	public JVWorkspaceItemBase(JVItemBase parent, XmlElement ParentXmlNode, string sItemPath, string sTypeName)
		: base(parent)
	{
		m_ParentXmlNode = ParentXmlNode;
		ItemPath = sItemPath;
		Name = sTypeName;
		m_guid = GetOrCreateGuid(ParentXmlNode);
		base.PropertyChanged += OnPropertyChanged;
	}

	public void ResetCommServiceIcons()
	{
		// Only direct children are refreshed.
		foreach (JVItemBase item in base.Items)
		{
			if (item is JVWorkspaceItemBase jVWorkspaceItemBase && jVWorkspaceItemBase.ItemType == WorkspaceItemType.CommService)
			{
				jVWorkspaceItemBase.CalculateIcon();
			}
		}
	}

	public bool IsActiveCommService(JVFileItem item)
	{
		if (item == null || CommServiceFile == null)
		{
			return false;
		}
		// Compares references against the resolved, possibly inherited, CommServiceFile.
		return item == CommServiceFile;
	}

	public void InitPropFilter()
	{
		// The filter starts with every browsable property name. The five General properties are
		// then removed, and each case below adds or removes names for its own item type.
		Attribute[] attributes = new Attribute[1]
		{
			new BrowsableAttribute(browsable: true)
		};
		foreach (PropertyDescriptor property in GetProperties(attributes))
		{
			AddPropertyToFilter(property.Name);
		}
		RemovePropertyFromFilter("ItemType");
		RemovePropertyFromFilter("DisplayName");
		RemovePropertyFromFilter("ItemPath");
		RemovePropertyFromFilter("PlatformType");
		RemovePropertyFromFilter("LastModified");
		switch (ItemType)
		{
		case WorkspaceItemType.Workspace:
			AddPropertyToFilter("PlatformType");
			break;
		case WorkspaceItemType.Resource:
			RemovePropertyFromFilter("ResourceFileType");
			RemovePropertyFromFilter("ResourceNamespace");
			RemovePropertyFromFilter("UsedIsoLanguages");
			break;
		case WorkspaceItemType.LanguagesFolder:
			RemovePropertyFromFilter("ActiveLanguage");
			break;
		case WorkspaceItemType.Language:
			RemovePropertyFromFilter("IsDefault");
			// IsImageFont and ImageFont are removed only on ISO platforms.
			if (PlatformIdentification.IsISOPlatform(Project.Platform, true))
			{
				RemovePropertyFromFilter("IsImageFont");
				RemovePropertyFromFilter("ImageFont");
			}
			RemovePropertyFromFilter("LocaleId");
			AddPropertyToFilter("ItemPath");
			AddPropertyToFilter("LastModified");
			break;
		case WorkspaceItemType.ObjectsItem:
			AddPropertyToFilter("ItemPath");
			AddPropertyToFilter("LastModified");
			break;
		case WorkspaceItemType.HardwareOpcUaEndpoint:
			AddPropertyToFilter("PlatformType");
			AddPropertyToFilter("ItemPath");
			AddPropertyToFilter("LastModified");
			AddPropertyToFilter("DisplayName");
			RemovePropertyFromFilter("ScopeName");
			RemovePropertyFromFilter("Endpoint");
			RemovePropertyFromFilter("EndpointUrl");
			RemovePropertyFromFilter("ServerUrl");
			break;
		case WorkspaceItemType.HardwareCamera:
			AddPropertyToFilter("PlatformType");
			AddPropertyToFilter("ItemPath");
			AddPropertyToFilter("LastModified");
			AddPropertyToFilter("DisplayName");
			RemovePropertyFromFilter("Name");
			RemovePropertyFromFilter("ChannelAndAddress");
			RemovePropertyFromFilter("CameraType");
			RemovePropertyFromFilter("VideoFormat");
			RemovePropertyFromFilter("ResolutionHorizontal");
			RemovePropertyFromFilter("ResolutionVertical");
			RemovePropertyFromFilter("ShiftSignalHorizontal");
			RemovePropertyFromFilter("ShiftSignalVertical");
			RemovePropertyFromFilter("CropXPosition");
			RemovePropertyFromFilter("CropYPosition");
			RemovePropertyFromFilter("CropWidth");
			RemovePropertyFromFilter("CropHeight");
			RemovePropertyFromFilter("Rotation");
			RemovePropertyFromFilter("FlipHorizontal");
			RemovePropertyFromFilter("FlipVertical");
			RemovePropertyFromFilter("Brightness");
			RemovePropertyFromFilter("Contrast");
			RemovePropertyFromFilter("Saturation");
			break;
		case WorkspaceItemType.Folder:
			AddPropertyToFilter("DisplayName");
			RemovePropertyFromFilter("EditableName");
			break;
		case WorkspaceItemType.Hardware:
		{
			Type type = GetType();
			// Only these list items get ItemPath and LastModified added back; other Hardware items
			// keep the general removals.
			if (type == typeof(Solnolia.JVWorkspaceModel.Hardware.JVControllerListItem) || type == typeof(Solnolia.JVWorkspaceModel.Hardware.JVDisplayListItem) || type == typeof(Solnolia.JVWorkspaceModel.Hardware.JVOpcUaEndpointListItem) || type == typeof(Solnolia.JVWorkspaceModel.Hardware.JVCameraListItem) || type == typeof(Solnolia.JVWorkspaceModel.Hardware.JVDataSourceListItem))
			{
				AddPropertyToFilter("ItemPath");
				AddPropertyToFilter("LastModified");
			}
			break;
		}
		}
	}

	protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		JVFileItem jVFileItem = sender as JVFileItem;
		// EditableName changes on Folder-typed file items are not forwarded, and nothing is
		// forwarded while no project can be found.
		if ((jVFileItem == null || jVFileItem.ItemType != WorkspaceItemType.Folder || !e.PropertyName.Equals("EditableName")) && Project != null)
		{
			Project.OnPropertyChanged(sender, e);
		}
	}

	public void FindChildItems(WorkspaceItemType type, bool bRecursive, List<JVWorkspaceItemBase> listItems)
	{
		// Pre-order, depth-first: a matching child is appended before its own children are
		// searched. Only JVFileItem children can match. Results go into the caller's list, which
		// is neither cleared nor de-duplicated.
		foreach (JVWorkspaceItemBase item in m_listItems)
		{
			if (item != null)
			{
				if (item is JVFileItem jVFileItem && jVFileItem.ItemType == type)
				{
					listItems.Add(jVFileItem);
				}
				if (bRecursive)
				{
					item.FindChildItems(type, bRecursive, listItems);
				}
			}
		}
	}

	public void GetFileItems(bool bRecursive, List<JVFileItem> listItems)
	{
		// Appends every JVFileItem below this item to the caller's list in pre-order; with
		// bRecursive false, only direct children are collected.
		foreach (JVWorkspaceItemBase item in m_listItems)
		{
			if (item != null)
			{
				if (item is JVFileItem fileItem)
				{
					listItems.Add(fileItem);
				}
				if (bRecursive)
				{
					item.GetFileItems(bRecursive, listItems);
				}
			}
		}
	}

	public JVItemBase FindByPath(string sFilePath)
	{
		// Paths are compared after backslashes become forward slashes and everything is
		// lower-cased, so C:\Proj\A.res matches c:/proj/a.res. Only descendants are compared,
		// never this item itself, and the first depth-first match is returned.
		sFilePath = sFilePath.Replace("\\", "/").ToLower();
		foreach (JVWorkspaceItemBase item in m_listItems)
		{
			if (item != null)
			{
				string itemPath = item.ItemPath;
				if (sFilePath.Equals(itemPath.Replace("\\", "/").ToLower()))
				{
					return item;
				}
				JVItemBase jVItemBase = item.FindByPath(sFilePath);
				if (jVItemBase != null)
				{
					return jVItemBase;
				}
			}
		}
		return null;
	}

	public bool RemoveChild(JVWorkspaceItemBase item, bool bRemoveFromDisk)
	{
		if (item == null)
		{
			return false;
		}
		foreach (JVWorkspaceItemBase child in m_listItems)
		{
			// Children are matched by reference. The list is changed inside the foreach, and every
			// path after Remove returns at once, so the enumeration does not continue over the
			// changed list.
			if (item == child)
			{
				child.RemoveChild(item, bRemoveFromDisk);
				m_listItems.Remove(item);
				if (bRemoveFromDisk)
				{
					// Folders are deleted recursively with their contents, and other items as
					// single files. If deletion fails, the item is already out of the tree; the
					// error is traced and false is returned.
					if (item.ItemType == WorkspaceItemType.Folder)
					{
						try
						{
							if (Directory.Exists(item.ItemPath))
							{
								Directory.Delete(item.ItemPath, recursive: true);
							}
						}
						catch (Exception ex)
						{
							Model.Instance.TraceEvent(JVTraceEventType.Error, 0, $"Cannot delete folder '{item.ItemPath}'\n {ex.Message}");
							return false;
						}
					}
					else
					{
						try
						{
							if (File.Exists(item.ItemPath))
							{
								File.Delete(item.ItemPath);
							}
						}
						catch (Exception ex)
						{
							Model.Instance.TraceEvent(JVTraceEventType.Error, 0, $"Cannot delete item '{item.ItemPath}'\n {ex.Message}");
							return false;
						}
					}
				}
				return true;
			}
			// The item is not a direct child here, so the search continues in this child's
			// subtree.
			if (child.RemoveChild(item, bRemoveFromDisk))
			{
				return true;
			}
		}
		return false;
	}

	protected virtual XmlElement SaveNode(XmlElement parentElement, JVItemBase parentItem)
	{
		// Nothing is written when either argument is null. SaveToProjectFile then passes null down
		// to the children, and they write nothing either.
		if (parentElement == null || parentItem == null)
		{
			return null;
		}
		XmlElement xmlElement = parentElement.OwnerDocument.CreateElement(ResXML.ITEM);
		// Paths are stored relative to the project folder; LoadNode turns the CommService path
		// back into an absolute one.
		string relativePath = JetFileUtils.RelativePathTo(Project.ProjectPath, ItemPath);
		xmlElement.SetAttribute(ResXML.PATH, relativePath);
		xmlElement.SetAttribute(ResXML.GUID, m_guid.ToString());
		// The CommService reference, which may be inherited, is written only for these container
		// types.
		if (CommServiceFile != null && (ItemType == WorkspaceItemType.Project || ItemType == WorkspaceItemType.VisuFolder || ItemType == WorkspaceItemType.Folder || ItemType == WorkspaceItemType.ResourcesInControl))
		{
			string value = JetFileUtils.RelativePathTo(Project.ProjectPath, CommServiceFile.ItemPath);
			xmlElement.SetAttribute(ResXML.COMMSERVICESPATH, value);
		}
		xmlElement.SetAttribute(ResXML.FLAGS, "0");
		parentElement.AppendChild(xmlElement);
		return xmlElement;
	}

	public virtual void SaveToProjectFile(XmlElement parentElement, JVItemBase parentItem)
	{
		// Pre-order: this item's element is written first and becomes the parent element for its
		// children's elements.
		XmlElement itemElement = SaveNode(parentElement, parentItem);
		foreach (JVWorkspaceItemBase item in base.Items)
		{
			item?.SaveToProjectFile(itemElement, this);
		}
	}

	public void LoadFromProjectFile(XmlElement itemElement)
	{
		LoadNode(itemElement);
		// Every child receives this item's element, not an element of its own.
		foreach (JVWorkspaceItemBase item in base.Items)
		{
			item?.LoadFromProjectFile(itemElement);
		}
	}

	protected void LoadNode(XmlElement itemElement)
	{
		if (itemElement != null)
		{
			// The stored path is resolved against the project folder and looked up among this
			// item's descendants. It is kept only if it names a CommService file; otherwise the
			// reference stays unset.
			string commServicePath = XmlUtils.ReadAttribute(itemElement, ResXML.COMMSERVICESPATH);
			if (commServicePath != string.Empty)
			{
				commServicePath = JetFileUtils.MakeAbsolutePath(Project.ProjectPath, commServicePath);
				if (FindByPath(commServicePath) is JVFileItem { ItemType: WorkspaceItemType.CommService } jVFileItem)
				{
					CommServiceFile = jVFileItem;
				}
			}
		}
	}

	public virtual bool SaveToFile(bool saveNativeObjects)
	{
		// Only notifies the model; the result is always true.
		Model.Instance.OnSave(this);
		return true;
	}

	public Guid FindItemGuidFromPath(string sFilePath)
	{
		if (string.IsNullOrEmpty(sFilePath))
		{
			return Guid.Empty;
		}
		// Normalizes to backslashes and lower case, the opposite separator from FindByPath, and
		// checks this item itself before its descendants. Guid.Empty means no match or an empty
		// path.
		sFilePath = sFilePath.Replace("/", "\\").ToLower();
		string itemPath = ItemPath;
		itemPath = itemPath.Replace("/", "\\").ToLower();
		if (sFilePath == itemPath)
		{
			return Guid;
		}
		foreach (JVWorkspaceItemBase item in m_listItems)
		{
			if (item != null)
			{
				string childPath = item.ItemPath;
				childPath = childPath.Replace("/", "\\").ToLower();
				if (sFilePath == childPath)
				{
					return item.Guid;
				}
				Guid guid = item.FindItemGuidFromPath(sFilePath);
				if (guid != Guid.Empty)
				{
					return guid;
				}
			}
		}
		return Guid.Empty;
	}

	public JVWorkspaceItemBase FindItemFromGuid(Guid guid)
	{
		// Guid.Empty never matches, so an item whose Guid is empty cannot be found this way.
		if (guid == Guid.Empty)
		{
			return null;
		}
		if (Guid == guid)
		{
			return this;
		}
		foreach (JVWorkspaceItemBase item in m_listItems)
		{
			if (item != null)
			{
				if (guid == item.Guid)
				{
					return item;
				}
				JVWorkspaceItemBase jVWorkspaceItemBase = item.FindItemFromGuid(guid);
				if (jVWorkspaceItemBase != null)
				{
					return jVWorkspaceItemBase;
				}
			}
		}
		return null;
	}

	public static Guid GetOrCreateGuid(XmlElement item)
	{
		Guid result = Guid.Empty;
		// A new Guid is created when the element is null, has no GUID attribute, or holds text
		// that does not parse. Such an item therefore gets a different Guid on every load until it
		// is saved.
		if (item == null)
		{
			result = Guid.NewGuid();
		}
		else
		{
			string attribute = item.GetAttribute(ResXML.GUID);
			if (string.IsNullOrEmpty(attribute))
			{
				result = Guid.NewGuid();
			}
			else if (!Guid.TryParse(attribute, out result))
			{
				result = Guid.NewGuid();
			}
		}
		return result;
	}

	public override int CompareTo(object other)
	{
		// This item sorts before anything that is not a workspace item, null included. Otherwise
		// items are ordered by Guid, not by name or path.
		if (!(other is JVWorkspaceItemBase jVWorkspaceItemBase))
		{
			return -1;
		}
		return Guid.CompareTo(jVWorkspaceItemBase.Guid);
	}
}
