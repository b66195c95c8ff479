/*
 * Decides whether a tree node is one of a set of bookmarked workspace items. Compare walks the
 * Items list and accepts the node as soon as one item matches its tag.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceView.Dialogs.FindObject;

namespace Solnolia.JVWorkspaceView.TreeViewBase
{
    class JVFindObjectByBookmark : JVFindObjectBase
    {
        public List<JVItemBase> Items = new List<JVItemBase>();

        public override bool Compare(TreeNodeAdv node)
        {
            // Nodes with no JVItemBase tag, a null node included, never match.
            var tag = node?.Tag as JVItemBase;

            if (tag == null)
                return false;
            foreach (JVItemBase item in Items)
            {
                if (InternalCompare(item, tag))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The parent-count check runs first. The loop then compares ancestor i of one item with
        /// ancestor i of the other, so two equal items under different ancestor paths do not match.
        /// </summary>
        internal bool InternalCompare(JVItemBase bookmarkedItem, JVItemBase item)
        {
            var parents = item.Parents;
            var bookmarkedParents = bookmarkedItem.Parents;
            if (parents.Count != bookmarkedParents.Count) return false;
            if (bookmarkedItem.CompareTo(item) != 0) return false;
            var count = parents.Count;
            for (int i = 0; i < count; i++)
            {
                if (parents[i].CompareTo(bookmarkedParents[i]) != 0) return false;
            }
            return true;
        }
    }
}
