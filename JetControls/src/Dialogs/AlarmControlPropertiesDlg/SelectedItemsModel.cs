/*
 * Exposes the alarm filter's selected items as a tree model for a TreeViewAdv and edits that item
 * tree for drag and drop. GetChildren and IsLeaf answer the view from the last node of a tree
 * path, while OnNodeInserted and OnNodeRemoved change the composite parent's children, recompute
 * the moved item's branch and, when asked, raise NodesInserted or NodesRemoved with the parent's
 * path.
 */
using System;
using System.Collections;
using System.Linq;

using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;

namespace Solnolia.Controls.Dialogs.AlarmControlPropertiesDlg
{
    /// <summary>
    /// Implementation of ITreeModel interface
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class SelectedItemsModel : ITreeModel
    {
        private AlarmControlProperties Properties { get; set; }
        public TreeViewAdv TreeView { get; private set; }
        public RootItem Root { get; private set; }   

        internal SelectedItemsModel(TreeViewAdv treeView, AlarmControlProperties properties)
        {
            Properties = properties;
            Root = properties.Filter.SelectedItems;
            TreeView = treeView;
        }

        /// <summary>
        /// Being an iterator, the checks run only when the result is enumerated; a null or empty
        /// path, a non-composite last node or no children all yield nothing.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            if (treePath == null)
                yield break;

            if (treePath.IsEmpty())
                yield break;

            TreeCompositeBaseItem compositeNode = treePath.LastNode as TreeCompositeBaseItem;
            if (compositeNode == null || compositeNode.Children == null)
                yield break;

            if (compositeNode.Children.Count <1)
                yield break; 
            
            // Null children and those with TreeNodeVisible false are hidden from the view.
            foreach (var item in compositeNode.Children.Where(item => item != null && item.TreeNodeVisible))
            {
                yield return item;    
            }
        }

        /// <summary>
        /// A composite node is a leaf exactly when it has no children; other items defer to their
        /// own IsLeaf, and anything else, including a null path, is not a leaf.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            if (treePath == null)
                return false;

            var compositeNode =  treePath.LastNode as TreeCompositeBaseItem;
            if (compositeNode != null)
            {
                return !compositeNode.HasChildren();
            }

            var treeBaseItem = treePath.LastNode as TreeBaseItem;
            if (treeBaseItem != null && treeBaseItem.IsLeaf())
            {
                return true;
            }

            return false;
        }

        #region ITreeModel implementation

        /// <summary>
        /// Notifies if any node structure changes. 
        /// Ex: Insert, Delete node in TreeModel.
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesChanged;

        /// <summary>
        /// Notifies subscribers of structure or style changes of the displayed data. 
        /// Style changes (e.g. a Font change) may require re-measurement of node sizes.
        /// </summary>
        public event EventHandler<TreePathEventArgs> StructureChanged;

        #endregion

        #region General implementation

        /// <summary>
        /// Notifies subscribers that some Nodes were insert in the tree.
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesInserted;

        /// <summary>
        /// Notifies subscribers that some Nodes were removed in the tree.
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        #endregion

        #region Drag and drop operations

        public int OnNodeInserted(TreeNodeAdv parentNode, TreeBaseItem item, bool sendEvent)
        {
            // Returns -1 without changes when the view, node, item or the node's tag is missing,
            // when the parent is not composite, or when InsertChild rejects the item; otherwise
            // returns the insert position.
            if (TreeView == null || parentNode == null || item == null || parentNode.Tag == null)
                return -1;

            var compositeParentNode = parentNode.Tag as TreeCompositeBaseItem;
            if (compositeParentNode == null)
                return -1;

            int index = compositeParentNode.InsertChild(item);
            if (index < 0)
                return -1;

            // Runs before the event, so subscribers see the item's branch already recomputed.
            item.AfterChildBranchComputed();
            if (sendEvent && NodesInserted != null)
            {
                // The path is the parent's, with the item as the single child and null indices.
                TreeModelEventArgs e = new TreeModelEventArgs(TreeView.GetPath(parentNode), null, new object[] { item });
                NodesInserted(this, e);
            }

            return index;            
        }

        public int OnNodeRemoved(TreeNodeAdv itemNode, bool sendEvent)
        {
            // Needs a parent node because the child is removed through the parent's composite
            // item.
            if (TreeView == null || itemNode == null || itemNode.Parent == null)
                return -1;

            var treeItem = itemNode.Tag as TreeBaseItem;
            if (treeItem == null)
                return -1;

            var compositeParentNode = itemNode.Parent.Tag as TreeCompositeBaseItem;
            if (compositeParentNode == null)
                return -1;

            // The returned value is the position the item had; a negative result from RemoveChild
            // maps to -1 and raises no event.
            int index = compositeParentNode.RemoveChild(treeItem);
            if (index < 0)
                return -1;

            // The removed item's own branch is recomputed, not the parent's.
            treeItem.AfterChildBranchComputed();
            if (sendEvent && NodesRemoved != null)
            {
                TreeModelEventArgs e = new TreeModelEventArgs(TreeView.GetPath(itemNode.Parent), null, new object[] { treeItem });
                NodesRemoved(this, e);
            }

            return index;
        }

        #endregion
    }
}
