/*
 * Event data that carries the tree node an event concerns, fixed at construction and exposed
 * read-only, along with a typed view of the node's Tag.
 */
#region

using System;
using System.Runtime.InteropServices;

#endregion

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeEventArgs : EventArgs
    {
        #region Properties

        private TreeNodeAdv _node;

        public TreeNodeAdv Node
        {
            get { return _node; }
        }

        /// <summary>
        /// The node's Tag as T, or default(T) when it is something else.
        /// </summary>
        public T GetNodeTag<T>()
        {
            // A null node or a Tag of another type yields default(T), so callers need no cast or
            // null check.
            return _node != null && _node.Tag is T ? (T)_node.Tag : default(T);
        }

        #endregion

        #region Constructor

        public NodeEventArgs(TreeNodeAdv node)
        {
            _node = node;
        }

        #endregion
    }
}
