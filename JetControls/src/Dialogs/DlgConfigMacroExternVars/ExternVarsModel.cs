/*
 * Tree model that shows the external variables as one flat level beneath the root. GetChildren
 * yields the whole list for any path, and IsLeaf reports only the root as expandable. When
 * Variables is null, the tree shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.Controls.Dialogs.DlgConfigMacroExternVars
{
    public class ExternVarsModel : ITreeModel
    {
        private readonly TreeViewAdv _treeView;

        public List<ExternVar> Variables { get; set; }

        public ExternVarsModel(TreeViewAdv treeView)
        {
            _treeView = treeView;
        }

        public TreeViewAdv TreeView { get { return _treeView; } }

        /// <summary>
        /// The path is ignored, so the same full list would be returned for any node; IsLeaf keeps
        /// the tree from asking below the root.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            if (Variables == null)
            {
                yield break;
            }
            foreach (ExternVar var in Variables)
            {
                yield return var;
            }
        }

        /// <summary>
        /// A non-null path is always a variable row and so a leaf; a null path is the root and has
        /// children only once Variables is set.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            if (Variables == null)
            {
                return true;
            }
            else if (treePath == null)
            {
                // call model for root
                return false;
            }
            return true;
        }

        public event System.EventHandler<TreeModelEventArgs> NodesChanged;
        public event System.EventHandler<TreeModelEventArgs> NodesInserted;
        public event System.EventHandler<TreeModelEventArgs> NodesRemoved;
        public event System.EventHandler<TreePathEventArgs> StructureChanged;
    }
}
