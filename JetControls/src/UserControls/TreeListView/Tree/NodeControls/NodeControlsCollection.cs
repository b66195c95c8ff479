/*
 * Keeps a tree's node controls in a list and keeps each control's parent link in step with its
 * membership. Every insert and removal triggers a full update of the tree. Clearing and replacing
 * are wrapped in BeginUpdate/EndUpdate.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    class NodeControlsCollection : Collection<NodeControl>
    {
        private TreeViewAdv _tree;

        public NodeControlsCollection(TreeViewAdv tree)
        {
            _tree = tree;
        }

        protected override void ClearItems()
        {
            _tree.BeginUpdate();
            try
            {
                // Removing one item at a time from the end sends each item through RemoveItem, so
                // each one has its parent cleared.
                while (Count != 0)
                    RemoveAt(Count - 1);
            }
            finally
            {
                _tree.EndUpdate();
            }
        }

        protected override void InsertItem(int index, NodeControl item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Inserting a control that this tree already owns is silently ignored, so a control
            // never appears twice in the list.
            if (!ReferenceEquals(item.Parent, _tree))
            {
                // A control taken from another tree is first removed there, so it belongs to only
                // one collection.
                if (item.Parent != null)
                    item.Parent.NodeControls.Remove(item);

                base.InsertItem(index, item);
                item.AssignParent(_tree);
                _tree.FullUpdate();
            }
        }

        protected override void RemoveItem(int index)
        {
            NodeControl item = base[index];
            item.AssignParent(null);
            base.RemoveItem(index);
            _tree.FullUpdate();
        }

        protected override void SetItem(int index, NodeControl item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            _tree.BeginUpdate();
            try
            {
                // Replacing is done as remove then insert, so the old item loses its parent and
                // the new one is reparented. If the new item already sits elsewhere in this tree,
                // the slot is simply removed.
                RemoveAt(index);
                InsertItem(index, item);
            }
            finally
            {
                _tree.EndUpdate();
            }
        }
    }
}
