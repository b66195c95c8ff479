/*
 * Steps through a TreeViewAdv one node at a time, loading unread children on the way, until a
 * find-options object accepts a node. The walk wraps around through the root and stops when it
 * returns to where the search began. The first Search call records the start node and marks the
 * options as started. Later calls resume from the node passed in and use the start node kept on
 * this instance. A resumed call that finds nothing reports ReachStartingPoint and clears both the
 * flag and the start, so the next call begins afresh.
 */
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceView.Dialogs.FindObject;

namespace Solnolia.JVWorkspaceView.TreeViewBase
{
    public class JVTreeItemSearch
    {
        private TreeViewAdv _treeView { get; set; }

        public JVTreeItemSearch(TreeViewAdv treeView)
        {
            _treeView = treeView;
        }

        public enum Result
        {
            Found,
            NotFound,
            ReachStartingPoint
        }

        private TreeNodeAdv _startNode;
        private TreeNodeAdv _currentNode;

        public Result Search(TreeNodeAdv startNode, JVFindObjectBase findOptions, out TreeNodeAdv foundNode)
        {
            if (startNode == null)
                throw new System.ArgumentNullException("startNode");

            _currentNode = startNode;

            // On a resumed search, a miss means the whole tree has been cycled, so the result is
            // ReachStartingPoint rather than NotFound.
            if (findOptions.WasStartedOnce)
            {
                Result result = SearchAgain(findOptions, out foundNode);
                if (result == Result.ReachStartingPoint)
                {
                    findOptions.WasStartedOnce = false;
                    _startNode = null;
                }
                return result;
            }

            _startNode = startNode;

            // The flag is set even on NotFound, so the next call goes through SearchAgain.
            var res = DoSearch(findOptions, out foundNode) ? Result.Found : Result.NotFound;
            findOptions.WasStartedOnce = true;
            return res;
        }

        protected Result SearchAgain(JVFindObjectBase findOptions, out TreeNodeAdv foundNode)
        {
            if (DoSearch(findOptions, out foundNode))
                return Result.Found;
            else
                return Result.ReachStartingPoint;
        }

        internal bool DoSearch(JVFindObjectBase findOption, out TreeNodeAdv foundNode)
        {
            foundNode = null;
            TreeNodeAdv node = null;

            // Each pass steps one node in the chosen direction and tests it. The loop stops once
            // the walk arrives back at _startNode.
            do
            {
                switch (findOption.FindDialogSearchDirection)
                {
                    // Down (= Next) walks the tree in forward preorder and Up (= Previous) in reverse.
                    case Solnolia.Common.Contracts.Enum.FindDialogSearchDirection.Down:
                        node = MoveForeward(_currentNode);
                        break;
                    case Solnolia.Common.Contracts.Enum.FindDialogSearchDirection.Up:
                        node = MoveBackward(_currentNode);
                        break;
                }

                if (findOption.Compare(node))
                {
                    foundNode = node;
                    // A match on the start node itself counts as no match, because the cycle has
                    // closed: foundNode is set but false is returned.
                    return _startNode != foundNode;
                }

                _currentNode = node;

            } while (_startNode != _currentNode);

            return false;
        }

        /// <summary>
        /// Finds the preorder successor: the first child if there is one, otherwise the next
        /// sibling of the node or of its nearest ancestor that has one. ReadChildren runs first so
        /// that never-expanded nodes expose their children. When the climb reaches the root, the
        /// root is returned, which wraps the walk to the top.
        /// </summary>
        private TreeNodeAdv MoveForeward(TreeNodeAdv currentNode)
        {
            if (!currentNode.IsExpandedOnce)
                _treeView.ReadChildren(currentNode);

            //1. search item in children
            if (currentNode.Children.Count > 0)
                return currentNode.Children[0];

            //2. find item in the next sibling
            TreeNodeAdv res = currentNode.NextSiblingNode;
            while (res == null)
            {
                currentNode = currentNode.Parent;
                if (currentNode == _treeView.Root)
                    return currentNode;

                res = currentNode.NextSiblingNode;
            }
            return res;
        }

        /// <summary>
        /// Finds the reverse-preorder predecessor: the deepest last descendant of the previous
        /// sibling, or else the parent. A node with no parent yields the deepest last descendant of
        /// its own subtree, so the upward walk wraps to the bottom.
        /// </summary>
        private TreeNodeAdv MoveBackward(TreeNodeAdv currentNode)
        {
            // go to the last node in prev brother
            TreeNodeAdv res = currentNode.PreviousSiblingNode;
            if (res != null)
                return LastChild(res);

            // node without parent
            if (currentNode.Parent == null)
                return LastChild(currentNode);

            return currentNode.Parent;
        }

        /// <summary>
        /// Recurses down the last child at each level, reading children as needed, and returns the
        /// first node that has none.
        /// </summary>
        private TreeNodeAdv LastChild(TreeNodeAdv node)
        {
            if (!node.IsExpandedOnce)
                _treeView.ReadChildren(node);

            if (node.Children.Count > 0)
            {
                return LastChild(node.Children[node.Children.Count - 1]);
            }
            else
                return node;
        }
    }
}
