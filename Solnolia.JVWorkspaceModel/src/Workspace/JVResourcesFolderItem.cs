/*
 * Workspace folder node for project resources. It builds one JVResourceItem per ITEM child,
 * resolving each path against the project folder, and saves itself as a marker element that
 * carries its node name and GUID.
 */
using System.Collections.Generic;
using Solnolia.Common.Components.Conversion;
using Solnolia.Common.DataTypes.Resources;
using System;
using System.IO;
using System.Xml;

namespace Solnolia.JVWorkspaceModel.Workspace
{
    public class JVResourcesFolderItem : JVWorkspaceItemBase
    {
        /// <summary>
        /// Keyed by the lower-cased canonical path, so paths that differ only in case share one
        /// entry.
        /// </summary>
        protected Dictionary<string, JVFileItem> m_dictItems = new Dictionary<string, JVFileItem>(); 
        
        #region Constructor

        public JVResourcesFolderItem(JVItemBase parent, XmlElement parentXmlNode)
            :base(parent, parentXmlNode, string.Empty, ResXML.RESOURCES)
        {
            ItemPath = Project.ProjectPath;
            
            // load sub-items
            LoadItems();
        }

        private void LoadItems()
        {
            if (ParentXmlNode == null || Project == null) return;

            // resource items
            XmlNodeList xmlItems = ParentXmlNode.SelectNodes(ResXML.ITEM);
            foreach (var o in xmlItems)
            {
                XmlElement xmlItem = o as XmlElement;

                // get path
                string strPath =
                    JVPath.Canonicalize(Path.Combine(Project.ProjectPath,
                                                      xmlItem.GetAttribute(ResXML.PATH)));

                if (string.IsNullOrEmpty(strPath))
                    continue;

                JVResourceItem item = new JVResourceItem(this, strPath, xmlItem);
                // When two entries resolve to the same path, the later one replaces the earlier in
                // the dictionary, but both stay in Items.
                m_dictItems[strPath.ToLower()] = item;
                Items.Add(item);
            }

            LoadNode(ParentXmlNode);
        }

        protected override XmlElement SaveNode(XmlElement parentElement, JVItemBase parentItem)
        {
            if (parentElement == null || parentItem == null) return null;

            // Writes the same kind of marker element as the languages folder: node name, GUID, and
            // no child items.
            XmlElement xmlRet = parentElement.OwnerDocument.CreateElement(ResXML.ITEM);

            xmlRet.SetAttribute(ResXML.NODENAME, ResXML.RESOURCES);
            xmlRet.SetAttribute(ResXML.GUID, m_guid.ToString());
            parentElement.AppendChild(xmlRet);

            return xmlRet;
        }
        #endregion
    }
}
