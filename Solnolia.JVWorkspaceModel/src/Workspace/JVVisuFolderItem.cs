/*
 * Builds the "Visualisation" folder of a workspace from its XML element and writes it back. The
 * constructor sets ItemPath to the project path before loading, so children are resolved against
 * the project. Each child "Item" element becomes a file item that is kept both in the Items list
 * and in a lookup keyed by lower-cased path. SaveNode writes a single "Item" element holding the
 * node name, guid and an optional relative CommServicesPath.
 */
using Solnolia.Common.Components.Conversion;
using Solnolia.Common.Contracts.Enum;

using System;
using System.Collections.Generic;
using System.Xml;

namespace Solnolia.JVWorkspaceModel.Workspace
{
    public class JVVisuFolderItem : JVWorkspaceItemBase
    {
        /// <summary>
        /// Lookup from lower-cased full path to file item, so paths differing only in letter case
        /// map to one entry.
        /// </summary>
        protected Dictionary<string, JVFileItem> m_dictItems = new Dictionary<string, JVFileItem>();
        public JVVisuFolderItem(JVItemBase parent, XmlElement ParentXmlNode) : base(parent, ParentXmlNode, "", "Visualisation")
        {
            ItemPath = Project.ProjectPath;
            LoadItems();
        }
        #region File fuctions
        /// <summary>
        /// Does nothing without an XML node or a project. Otherwise, each "Path" attribute is
        /// combined with the project path and canonicalized before the item is created.
        /// </summary>
        private void LoadItems()
        {
            if (ParentXmlNode == null || Project == null)
            {
                return;
            }
            var childItems = ParentXmlNode.SelectNodes("Item");
            if (childItems != null)
            {
                foreach (var childItem in childItems)
                {
                    // Skips child nodes that are not elements, since only elements carry
                    // attributes.
                    if (((XmlNode)childItem) is XmlElement el)
                    {
                        string path = JVPath.Canonicalize(System.IO.Path.Combine(Project.ProjectPath, el.GetAttribute("Path")));
                        if (!string.IsNullOrEmpty(path))
                        {
                            JVFileItem newItem;
                            // Paths typed as CommServicesDb get the specialized tag database item.
                            // All others get a plain file item built from their XML element.
                            if (JVTypes.GetFileTypeFromPath(path) == WorkspaceItemType.CommServicesDb)
                            {
                                newItem = new JVTagDbFileItem(this, path);
                            }
                            else
                            {
                                newItem = new JVFileItem(this, path, el, WorkspaceItemType.None);
                            }
                            // A repeated path overwrites the earlier lookup entry, but both items
                            // stay in Items.
                            m_dictItems[path.ToLower()] = newItem;
                            Items.Add(newItem);
                        }
                    }
                }
            }
            LoadNode(ParentXmlNode);
        }

        protected override XmlElement SaveNode(XmlElement parentElement, JVItemBase parentItem)
        {
            // Returns null and writes nothing when there is no target element, parent item or
            // owning document.
            if (parentElement == null || parentItem == null || parentElement.OwnerDocument == null)
            {
                return null;
            }

            XmlElement elemNodeItem = parentElement.OwnerDocument.CreateElement("Item");
            elemNodeItem.SetAttribute("NodeName", "Visualisation");
            elemNodeItem.SetAttribute("guid", m_guid.ToString());
            if (m_CommServiceFile != null)
            {
                // Stored relative to the project path.
                string commServicesPath = Solnolia.Common.Contracts.FileUtils.JetFileUtils.RelativePathTo(Project.ProjectPath, m_CommServiceFile.ItemPath);
                elemNodeItem.SetAttribute("CommServicesPath", commServicesPath);
            }
            parentElement.AppendChild(elemNodeItem);

            return elemNodeItem;
        }
        #endregion
    }
}
