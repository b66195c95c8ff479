/*
 * Represents a resource file in the workspace tree and adds a resource namespace and a resource
 * file type to the file item it extends. The XML constructor reads both values from the project
 * file's item element. It then registers the item as the project's system or hardware resource and
 * has the project's resource manager read it. SaveNode writes the same two attributes back. After
 * loading, the resource manager must accept a rename before a new namespace is stored.
 */
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Xml;

namespace Solnolia.JVWorkspaceModel.Workspace;

public class JVResourceItem : JVFileItem, IJVResourceItem
{
	private string _resourceNamespace;

	[Browsable(true)]
	[ReadOnly(true)]
	[Category("Resource")]
	[DisplayName("Type")]
	[PropertyOrder(200)]
	[Description("Type of resource")]
	[TypeConverter(typeof(JetEnumTypeConverter))]
	public ResourceFileType ResourceFileType { get; set; }

	[Browsable(true)]
	[ReadOnly(false)]
	[Category("Resource")]
	[DisplayName("Namespace")]
	[PropertyOrder(201)]
	[Description("Namespace of resource")]
	[TypeConverter(typeof(StringConverter))]
	public string ResourceNamespace
	{
		get
		{
			return _resourceNamespace;
		}
		set
		{
			// While the project loads, or while no namespace is set yet, the value is taken as it
			// is. It then equals the field, so the rename branch below is skipped and the project
			// is not marked modified.
			if (base.Project.IsLoading)
			{
				_resourceNamespace = value;
			}
			if (_resourceNamespace == null)
			{
				_resourceNamespace = value;
			}
			// Otherwise a new name is kept only if no other resource in the project uses it and
			// the resource manager renames it. For example, renaming A to B when B already exists
			// leaves A in place and raises no error.
			if (_resourceNamespace != value && !base.Project.ResourceManager.ResourceNamespaceExistInProject(value) && base.Project.ResourceManager.RenameResourceNamespace(_resourceNamespace, value))
			{
				_resourceNamespace = value;
				base.Project.IsModified = true;
			}
		}
	}

	/// <summary>
	/// The resource manager computes this from the item's Guid on every read; nothing is cached
	/// here.
	/// </summary>
	[Browsable(true)]
	[ReadOnly(true)]
	[Category("Resource")]
	[DisplayName("Languages")]
	[PropertyOrder(202)]
	[Description("Languages in resource")]
	[TypeConverter(typeof(IsoLanguageCollectionTypeConverter))]
	[Editor(typeof(JetIsoLanguageCollectionUiTypeEditor), typeof(UITypeEditor))]
	public IsoLanguageCollection UsedIsoLanguages => base.Project.ResourceManager.GetIsoLanguageCollectionForIsoLanguagesUsedInResources(Guid);

	public override bool IsHardwareResource => ResourceFileType.Equals(ResourceFileType.Hardware);

	public override bool IsSystemResource => ResourceFileType.Equals(ResourceFileType.System);

	public override bool IsStandardResource => ResourceFileType.Equals(ResourceFileType.Standard);

	public JVResourceItem(JVWorkspaceItemBase parent, string sFilePath)
		: this(parent, sFilePath, null)
	{
		// This runs after the chained constructor, so the namespace defaults to the file name
		// without its extension: C:\Res\Texts.xml gives Texts.
		ResourceNamespace = Path.GetFileNameWithoutExtension(new FileInfo(sFilePath).Name);
	}

	public JVResourceItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement xmlParent)
		: base(parent, sFilePath, xmlParent)
	{
		if (xmlParent != null)
		{
			if (xmlParent.Attributes.GetNamedItem(ResXML.RESOURCENAMESPACE) is XmlAttribute namespaceAttribute)
			{
				ResourceNamespace = namespaceAttribute.Value;
			}
			if (xmlParent.Attributes.GetNamedItem(ResXML.RESOURCEFILETYPE) is XmlAttribute fileTypeAttribute)
			{
				// The attribute holds the enum's description text, which is the form SaveNode
				// writes with ToDescription.
				ResourceFileType = fileTypeAttribute.Value.CreateFieldValueFromDescription<ResourceFileType>();
				if (ResourceFileType.Equals(ResourceFileType.System))
				{
					base.Project.SystemResource = this;
				}
				else if (ResourceFileType.Equals(ResourceFileType.Hardware))
				{
					base.Project.HardwareResource = this;
				}
			}
			// This is called last so that the resource manager sees the namespace and type read
			// above.
			base.Project.ResourceManager.ReadResource(this);
		}
	}

	public void Load()
	{
		if (XmlDoc == null)
		{
			XmlDoc = new XmlDocument();
		}
		// An existing document is reused, and its content is replaced by the file at ItemPath.
		XmlDoc.Load(ItemPath);
	}

	protected override XmlElement SaveNode(XmlElement parentElement, JVItemBase parentItem)
	{
		XmlElement xmlElement = base.SaveNode(parentElement, parentItem);
		if (parentElement.OwnerDocument != null)
		{
			XmlAttribute xmlAttribute = parentElement.OwnerDocument.CreateAttribute(ResXML.RESOURCENAMESPACE);
			xmlAttribute.Value = ResourceNamespace;
			xmlElement.Attributes.Append(xmlAttribute);
			xmlAttribute = parentElement.OwnerDocument.CreateAttribute(ResXML.RESOURCEFILETYPE);
			xmlAttribute.Value = ResourceFileType.ToDescription();
			xmlElement.Attributes.Append(xmlAttribute);
		}
		return xmlElement;
	}

	/// <summary>
	/// Skips the existence check and the rename, and still marks the project modified.
	/// </summary>
	public void SetResourceNamespaceWithoutAnyCheck(string resourceNamespace)
	{
		_resourceNamespace = resourceNamespace;
		base.Project.IsModified = true;
	}
}
