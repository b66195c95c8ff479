/*
 * Saves and restores per-project tree layout: each node's expanded and bookmarked flags plus
 * column widths and sort orders. The layout goes into an XML file beside each project file, under
 * a section element named by the caller, so several trees can share one file. Both public methods
 * walk only the projects under the first root node, which must hold a workspace item. Node state
 * is stored by position, with no keys: the n-th tree child maps to the n-th XML child. Save and
 * restore must therefore recurse in the same order, and the Columns element written first in a
 * section is skipped on restore.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceView.TreeViewBase
{
    public class JVTreeViewItemStateSerializer
    {

        #region Public Methods

        /// <summary>
        /// Logic for saving the saved section of the TreeListView
        /// </summary>
        /// <param name="tree">tree saved</param>
        /// <param name="nodeNameForSaving">Name of node in TreeViewAdv Xml file</param>
        public static void SaveState(TreeViewAdv tree, string nodeNameForSaving)
        {
            // With no root children there is no workspace node to save, so the call does nothing.
            if (tree == null || tree.Root == null || tree.Root.Children.Count < 1)
                return;

            TreeNodeAdv solutionNode = tree.Root.Children[0];
            if (!(solutionNode.Tag is JVWorkspaceModel.Workspace.JVWorkspaceItem))
                return;

            foreach (TreeNodeAdv projectNode in solutionNode.Children)
            {
                if (!(projectNode.Tag is JVProjectItem project))
                    continue;

                // The layout file sits beside the project file and takes its base name. For
                // example, dir\Proj.ext gives dir/Proj.jtl.
                string filePath = Path.GetDirectoryName(project.ItemPath) + "/" + Path.GetFileNameWithoutExtension(project.ItemPath) + ".jtl";
                XmlDocument doc = new XmlDocument();
                // A load failure is only traced. If no root element results, the default skeleton
                // below is used instead, and writing it replaces the unreadable file.
                if (File.Exists(filePath))
                {
                    try
                    {
                        doc.Load(filePath);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Error loading layoutfile {0} \n{1}", filePath, ex.Message);
                    }
                }
                if (doc.DocumentElement == null)
                    doc.LoadXml("<?xml version=\"1.0\"?><TreeLayout><Workspace></Workspace><Hardware></Hardware></TreeLayout>");

                if (doc.DocumentElement == null)
                    return;

                // The section name is used both as an XPath under the root and as an element name,
                // so it must be a plain XML element name.
                XmlElement currentNode = doc.DocumentElement.SelectSingleNode(nodeNameForSaving) as XmlElement;
                if (currentNode == null) //insert the node new otherwise clear the all the infos
                {
                    currentNode = doc.CreateElement(nodeNameForSaving);
                    doc.DocumentElement?.AppendChild(currentNode);
                }
                else
                {
                    // Then remove all nodes from the xml that matches the type and save them again
                    currentNode.RemoveAll();
                }

                // Save the column header info
                XmlElement columnsNode = doc.CreateElement("Columns");
                currentNode.AppendChild(columnsNode);

                foreach (TreeColumn column in tree.Columns)
                {
                    XmlElement columnNode = doc.CreateElement("Column");
                    columnNode.SetAttribute("Header", column.Header);
                    columnNode.SetAttribute("Width", column.Width.ToString());

                    // Sort order is written only for sortable columns, matching the check made on
                    // restore.
                    if (column.Sortable)
                        columnNode.SetAttribute("SortOrder", column.SortOrder.ToString());

                    columnsNode.AppendChild(columnNode);
                }

                // The project node's own flags go on the section element, and its descendants
                // follow the Columns element as item children.
                SaveStateHelper(tree, projectNode, currentNode);

                // Errors are traced rather than thrown, so one failing project file does not stop
                // the loop for the remaining projects.
                try
                {
                    if (!JetFileUtils.IsFileWriteProtected(filePath, true, false))
                    {
                        XmlUtils.SaveFormatted(doc, filePath);
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Error saving layoutfile {0} \n{1}", filePath, ex.Message);
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Help logic for recursive Save of tree state
        /// </summary>
        /// <param name="tree">Saved tree</param>
        /// <param name="treeNode">Current tree node</param>
        /// <param name="xmlNode">Current xml node</param>
        protected static void SaveStateHelper(TreeViewAdv tree, TreeNodeAdv treeNode, XmlElement xmlNode)
        {
            if (treeNode == null || xmlNode == null)
                return;

            // Called once per tree node, depth first. It writes this node's flags and one item
            // element for each child, in child order, which is the order the restore helper pairs
            // them back.
            xmlNode.SetAttribute("Expanded", treeNode.IsExpanded ? "true" : "false");
            object o = tree.NodeBookmark?.GetValue(treeNode);
            // A missing bookmark value, or a tree without bookmarks (the hardware tree), counts as not bookmarked.
            bool bookmarked = o != null && (bool)o;

            xmlNode.SetAttribute("Bookmarked", bookmarked ? "true" : "false");

            foreach (TreeNodeAdv node in treeNode.Children)
            {
                if (xmlNode.OwnerDocument != null)
                {
                    XmlElement child = xmlNode.OwnerDocument.CreateElement("item");
                    xmlNode.AppendChild(child);
                    SaveStateHelper(tree, node, child);
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary> 
        /// Restores the saved layout for the treeview
        /// </summary>
        /// <param name="tree"> treeview to be updated </param>
        /// <param name="nodeNameForRestoring">Xml node for saved section</param>
        public static void RestoreState(TreeViewAdv tree, string nodeNameForRestoring)
        {
            // The solution node and each project node are expanded unconditionally, whatever the
            // file says.
            if (tree == null || tree.Root == null || tree.Root.Children.Count < 1) //only solution node
                return;

            TreeNodeAdv solutionNode = tree.Root.Children[0];
            if (!(solutionNode.Tag is JVWorkspaceModel.Workspace.JVWorkspaceItem))
                return;

            solutionNode.IsExpanded = true;

            foreach (TreeNodeAdv projectNode in solutionNode.Children)
            {
                if (!(projectNode.Tag is JVProjectItem project))
                    continue;

                projectNode.IsExpanded = true;
                string filePath = Path.GetDirectoryName(project.ItemPath) + "/" + Path.GetFileNameWithoutExtension(project.ItemPath) + ".jtl";
                if (File.Exists(filePath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.Load(filePath);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Error loading layoutfile {0} \n{1}", filePath, ex.Message);
                        // An unreadable file skips only this project; the others are still
                        // restored.
                        continue;
                    }

                    if (xmlDoc.DocumentElement != null)
                    {
                        XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(nodeNameForRestoring) as XmlElement;
                        if (node != null)
                        {
                            // Node states are restored before columns; a project whose file has no
                            // such section is left unchanged.
                            RestoreStateHelper(tree, projectNode, node);

                            // Get the column header info
                            XmlNodeList nodes = node.SelectNodes("Columns/Column");
                            if (nodes != null)
                            {
                                // Saved columns are matched to tree columns by header text. Tree
                                // columns missing from the file keep their current settings, and
                                // saved headers that match no column are ignored.
                                foreach (XmlNode childNode in nodes)
                                {
                                    string header = XmlUtils.GetXmlNodeAttribute(childNode, "Header");
                                    foreach (TreeColumn column in tree.Columns)
                                    {
                                        if (column.Header == header)
                                        {
                                            string width = XmlUtils.GetXmlNodeAttribute(childNode, "Width");
                                            // The current width is passed as the default for the
                                            // conversion.
                                            column.Width = JVConvert.toInt(width, column.Width);

                                            if (column.Sortable)
                                            {
                                                // If the SortOrder attribute is missing or not a
                                                // SortOrder name, the column's sort order stays as
                                                // it is.
                                                if (Enum.TryParse(XmlUtils.GetXmlNodeAttribute(childNode, "SortOrder"), out SortOrder sortOrder))
                                                    column.SortOrder = sortOrder;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies one XML element's flags to a tree node, then pairs the node's children with the
        /// XML children by index and recurses. Bookmarks are set only when the tree has a bookmark
        /// control.
        /// </summary>
        public static void RestoreStateHelper(TreeViewAdv tree, TreeNodeAdv treeNode, XmlNode xmlNode)
        {
            if (treeNode == null || xmlNode == null)
                return;

            treeNode.IsExpanded = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(xmlNode, "Expanded"));
            bool bookmarked = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(xmlNode, "Bookmarked"));
            tree.NodeBookmark?.SetValue(treeNode, bookmarked);

            // A saved node without children leaves the whole subtree below this tree node as it
            // is.
            if (xmlNode.ChildNodes.Count < 1) // reached children
                return;

            // Children not yet loaded are read first, so the saved states of deeper levels have
            // nodes to apply to.
            if (treeNode.Children.Count == 0)
                tree.ReadChildren(treeNode);

            int i = 0;
            foreach (TreeNodeAdv node in treeNode.Children)
            {
                // When the tree has more children than were saved, the extra ones keep their
                // current state.
                if (i > xmlNode.ChildNodes.Count - 1)
                    return;

                XmlElement childElement = xmlNode.ChildNodes[i] as XmlElement;
                // Only the section level holds a Columns element, and always first. With section
                // children [Columns, itemA, itemB] and tree children [a, b]: at i=0, Columns is
                // skipped, so a gets itemA at i=1, and b gets itemB at i=2.
                if (childElement != null && childElement.Name == "Columns")
                {
                    // this is the columns header so go to the next node
                    i++;
                    childElement = xmlNode.ChildNodes[i] as XmlElement;
                }

                // A child that is not an element arrives here as null, and the recursive call then
                // returns without changing that tree node.
                RestoreStateHelper(tree, node, childElement);
                i++;
            }
        }
        #endregion Public Methods
    }
}
