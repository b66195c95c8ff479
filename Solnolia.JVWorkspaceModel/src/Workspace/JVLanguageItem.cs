/*
 * Workspace tree node for one project language, wrapping a ResourceLanguage. Its property-grid
 * properties read and write the wrapped object. Changes to the default language and the locale ID
 * go through the project, and each setter marks the project modified only when something changed.
 * Load restores the language from XML attributes and SaveNode writes them back. Both constructors
 * register the language with the project.
 */
using System;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.Globalization;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVWorkspaceModel.Workspace
{
    public class JVLanguageItem : JVWorkspaceItemBase
    {
        /// <summary>
        /// Both constructors set this before any property is read, and every property depends on
        /// it.
        /// </summary>
        public ResourceLanguage ResourceLanguage { get; set; }
        
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Language")]
        [DisplayName("Active")]
        [Description("Default language for visualization")]
        [PropertyOrder(100)]
        public bool IsDefault
        {
            get { return ResourceLanguage.IsDefault; }
            set
            {
                // The setter ignores the value passed in. The only assignment that does nothing is
                // true on a language that is already the default. Any other assignment, including
                // false on the current default, asks the project to make this language the
                // default.
                if (ResourceLanguage.IsDefault.Equals(true) && ResourceLanguage.IsDefault.Equals(value)) return;
                // The project decides whether the default changes. The modified flag is set only
                // when it reports success.
                if (Project.ChangeDefaultResourceLanguage(ResourceLanguage))
                {
                    Project.IsModified = true;
                }
            }
        }

        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Language")]
        [DisplayName("Create Image Font")]
        [Description("Create in images in build instead of text")]
        [PropertyOrder(101)]
        public bool IsImageFont
        {
            get { return ResourceLanguage.IsImageFont; }
            set
            {
                if (ResourceLanguage.IsImageFont.Equals(value)) return;
                ResourceLanguage.IsImageFont = value;
                Project.IsModified = true;
            }
        }

        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Language")]
        [DisplayName("Image Font")]
        [Description("Used font for image creation")]
        [PropertyOrder(102)]
        public Font ImageFont
        {
            get { return ResourceLanguage.ImageFont; }
            set
            {
                if (ResourceLanguage.ImageFont.Equals(value)) return;
                ResourceLanguage.ImageFont = value;
                Project.IsModified = true;
            }
        }

        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Language")]
        [DisplayName("Locale ID")]
        [Description("Locale ID of the language")]
        [PropertyOrder(103)]
        public uint LocaleId
        {
            get { return ResourceLanguage.LocaleId; }
            set
            {
                // The project performs and validates the locale change. The new value is not
                // written here directly.
                if (Project.ChangeLocaleId(ResourceLanguage, value))
                {
                    Project.IsModified = true;
                }
            }
        }

        public override string Name
        {
            // The displayed name is always derived from the language. A name passed to the setter
            // is stored in the base class but is not returned by this getter.
            get { return ResourceLanguage.ToString(); }
            set { base.Name = value; }
        }

        public override WorkspaceItemType ItemType
        {
            get { return WorkspaceItemType.ItemLanguage; }
        }

        #region Constructor

        /// <summary>
        /// Used for a language created in memory. It has no XML node and is added to the project
        /// immediately.
        /// </summary>
        public JVLanguageItem(JVWorkspaceItemBase parent, ResourceLanguage resourceLanguage)
            : base(parent, string.Empty, null)
        {
            ResourceLanguage = resourceLanguage;
            Project.AddLanguage(ResourceLanguage);
        }

        /// <summary>
        /// Used when loading a saved project. Load fills the new ResourceLanguage from attributes
        /// and then adds it to the project.
        /// </summary>
        public JVLanguageItem(JVWorkspaceItemBase parent, XmlElement xmlParent)
            : base(parent, string.Empty, xmlParent)
        {
            ResourceLanguage = new ResourceLanguage();
            Load();
        }

        #endregion
        
        private void Load()
        {
            // Without a node or a project, the language keeps its default values and is not
            // registered.
            if (ParentXmlNode == null || Project == null) return;
            // The language is resolved by its NAME attribute alone. The CODE attribute that
            // SaveNode writes is not read back.
            ResourceLanguage.IsoLanguage =
                Project.IsoLanguagesManager.GetIsoLanguageByName(XmlUtils.ReadAttribute(ParentXmlNode, ResXML.NAME));

            ResourceLanguage.LocaleId = XmlUtils.ReadAttributeAsUInt(ParentXmlNode, Solnolia.Common.DataTypes.Resources.ResXML.LOCALEID);
            ResourceLanguage.IsImageFont = XmlUtils.ReadAttributeAsBool(ParentXmlNode, ResXML.CREATEIMAGES, false);
            // Only the font name is stored, so after a reload the image font always has size 11.
            ResourceLanguage.ImageFont = new Font(XmlUtils.ReadAttribute(ParentXmlNode, ResXML.IMAGEFONT), 11);
            ResourceLanguage.IsDefault = XmlUtils.ReadAttributeAsBool(ParentXmlNode, ResXML.DEFAULT, false);
            Project.AddLanguage(ResourceLanguage);
        }

        protected override XmlElement SaveNode(XmlElement parentElement, JVItemBase parentItem)
        {
            // The base class creates the element. The language attributes are then appended to it.
            XmlElement xmlRet = base.SaveNode(parentElement, parentItem);

            // add the stuff
            if (parentElement.OwnerDocument != null)
            {
                XmlAttribute xmlAttr;

                xmlAttr = parentElement.OwnerDocument.CreateAttribute(ResXML.NAME);
                xmlAttr.Value = ResourceLanguage.Name;
                xmlRet.Attributes.Append(xmlAttr);

                xmlAttr = parentElement.OwnerDocument.CreateAttribute(ResXML.CODE);
                xmlAttr.Value = ResourceLanguage.Code;
                xmlRet.Attributes.Append(xmlAttr);

                xmlAttr = parentElement.OwnerDocument.CreateAttribute(ResXML.LOCALEID);
                // The invariant culture keeps the written number the same on every machine.
                xmlAttr.Value = ResourceLanguage.LocaleId.ToString(CultureInfo.InvariantCulture);
                xmlRet.Attributes.Append(xmlAttr);

                xmlAttr = parentElement.OwnerDocument.CreateAttribute(ResXML.CREATEIMAGES);
                // Written as "True" or "False" and read back by ReadAttributeAsBool in Load.
                xmlAttr.Value = ResourceLanguage.IsImageFont.ToString();
                xmlRet.Attributes.Append(xmlAttr);

                xmlAttr = parentElement.OwnerDocument.CreateAttribute(ResXML.IMAGEFONT);
                xmlAttr.Value = ResourceLanguage.ImageFont.Name;
                xmlRet.Attributes.Append(xmlAttr);

                xmlAttr = parentElement.OwnerDocument.CreateAttribute(ResXML.DEFAULT);
                xmlAttr.Value = ResourceLanguage.IsDefault.ToString();
                xmlRet.Attributes.Append(xmlAttr);
            }
            return xmlRet;
        }
    }
}
