/*
 * Workspace folder node that holds the project's language items. The constructor builds one
 * JVLanguageItem per ITEM child of the XML node. The ActiveLanguage property gets its dropdown
 * values from GetValuesCollection and sends its changes to the project. RemoveLanguageItem removes
 * a language from both the tree and the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVWorkspaceModel.Workspace
{
    public class JVLanguagesFolderItem : JVWorkspaceItemBase, IJetTypeListConverterConformable
    {
        /// <summary>
        /// The list name given here, "ProjectLanguagesCollection", is the name GetValuesCollection
        /// responds to.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Languages")]
        [DisplayName("Active Language")]
        [Description("Active project language")]
        [PropertyOrder(100)]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("ProjectLanguagesCollection", "ToString")]
        public string ActiveLanguage
        {
            // Returns an empty string when the project has no active language.
            get { return Project.ActiveResourceLanguage != null ? Project.ActiveResourceLanguage.ToString() : string.Empty; }
            set
            {
                // The value is the display string chosen in the list, and the project resolves it
                // to a language.
                if (Project.ChangeDefaultResourceLanguage(value))
                {
                    Project.IsModified = true;
                }
            }
        }

        #region Constructor

        public JVLanguagesFolderItem(JVItemBase parent, XmlElement parentXmlNode)
            :base(parent, parentXmlNode, string.Empty, ResXML.LANGUAGES)
        {
            ItemPath = Project.ProjectPath;
            LoadItems();
        }

        private void LoadItems()
        {
            if (ParentXmlNode == null || Project == null) return;
            XmlNodeList xmlItems = ParentXmlNode.SelectNodes(ResXML.ITEM);
            if (xmlItems != null)
                foreach (object o in xmlItems)
                {
                    // Each child item registers its own language with the project while it loads.
                    var xmlItemElement = o as XmlElement;
                    var item = new JVLanguageItem(this, xmlItemElement);
                    Items.Add(item);
                }
            LoadNode(ParentXmlNode);
        }


        protected override XmlElement SaveNode(XmlElement parentElement, JVItemBase parentItem)
        {
            if (parentElement == null || parentItem == null) return null;
            if (parentElement.OwnerDocument == null) return null;

            // Writes only a marker element with the node name and GUID, appended under the parent
            // element. No language attributes are written here.
            XmlElement xmlRet = parentElement.OwnerDocument.CreateElement(ResXML.ITEM);

            xmlRet.SetAttribute(ResXML.NODENAME, ResXML.LANGUAGES);
            xmlRet.SetAttribute(ResXML.GUID, m_guid.ToString());
            parentElement.AppendChild(xmlRet);

            return xmlRet;
        }

        #endregion

        public void RemoveLanguageItem(ResourceLanguage resourceLanguage)
        {
            // First throws if no child has a language with a matching name.
            if(Items.Count().Equals(0))return;
            JVItemBase item = Items.Where(i =>
                {
                    var jvResourceItem = i as JVLanguageItem;
                    return jvResourceItem != null && jvResourceItem.ResourceLanguage.Name.Equals(resourceLanguage.Name);
                }).First();
            // The item is removed from the tree before its language is removed from the project.
            Items.Remove(item as JVLanguageItem);
            Project.RemoveLanguage(resourceLanguage);
        }

        public void ResetLangugeIcons()
        {
            foreach (JVItemBase item in Items)
                item.Icon = null;
        }

        /// <summary>
        /// Gets the values collection.
        /// </summary>
        /// <param name="strName">Name of the string.</param>
        public TypeConverter.StandardValuesCollection GetValuesCollection(string strName)
        {
            // The name is compared case-sensitively. Any other name returns null.
            if (strName.Equals("ProjectLanguagesCollection"))
                return Project.ProjectLanguages;

            return null;
        }
    }
}
