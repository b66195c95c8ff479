using System.Collections;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.Controls.ViewClasses.Tracing
{
    /// <summary>
    ///     View model holding the tracing items that are displayed in the tracing user control
    /// </summary>
    internal class TraceLoggerModel : ITreeModel
    {
        private readonly object _lockObject = new object();
        public TreeViewAdv TreeView { get; set; }
        private List<TraceLoggerControlItem> TraceLoggerControlItems { get; set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        public TraceLoggerModel()
        {
            TraceLoggerControlItems = new List<TraceLoggerControlItem>();

            // The model subscribes in its constructor, so items are collected even before a tree
            // view is attached.
            TraceLoggerListener.Instance.OnAddItemHandler += OnAddItem;

            // If no workspace model exists yet, the list is never cleared on workspace close.
            if (JVWorkspaceModel.Model.Instance == null)
            {
                return;
            }

            JVWorkspaceModel.Model.Instance.OnCloseWorkspace += OnCloseWorkspace;
        }

        private void OnCloseWorkspace(object sender,
            JVWorkspaceModel.WorkspaceEventArgs.WorkspaceCloseEventArgs e)
        {
            // The list is cleared only when the application exits or the workspace is switched;
            // closes for other reasons keep the entries.
            if (e.WorkspaceCloseForReason !=
                JVWorkspaceModel.WorkspaceEventArgs.WorkspaceCloseForReason.ExitJetVisual
                &&
                e.WorkspaceCloseForReason !=
                JVWorkspaceModel.WorkspaceEventArgs.WorkspaceCloseForReason.SwitchWorkspace)
            {
                return;
            }

            ClearTraceLoggerItems();
        }

        /// <summary>
        /// Clears the trace log messages
        /// </summary>
        public void ClearTraceLoggerItems()
        {
            object[] items;

            lock (_lockObject)
            {
                if (TraceLoggerControlItems.Count == 0)
                {
                    return;
                }

                // The items are copied before clearing so that the removal event can name every
                // removed node after the lock has been released.
                items = new object[TraceLoggerControlItems.Count];

                for (var i = 0; i < TraceLoggerControlItems.Count; i++)
                {
                    items[i] = TraceLoggerControlItems[i];
                }

                TraceLoggerControlItems.Clear();
            }

            // Without a tree view the list is still emptied, but no removal event is raised.
            if (TreeView == null)
            {
                return;
            }

            NodesRemoved?.Invoke(
                this,
                new TreeModelEventArgs(
                    TreeView.GetPath(TreeView.Root),
                    items));
        }

        private void OnAddItem(object sender, object o)
        {
            if (!(o is TraceItem traceItem))
            {
                return;
            }

            if (!IsTraceableItem(traceItem))
            {
                return;
            }

            // In case an item is added from a background thread
            if (TreeView != null && !TreeView.IsDisposed && TreeView.InvokeRequired)
            {
                TreeView.BeginInvoke(new System.Action<object, object>(OnAddItem), sender, o);
                return;
            }

            TraceLoggerControlItem traceLoggerControlItem;

            lock (_lockObject)
            {
                // Creating and adding the item under one lock keeps each position equal to its
                // index in the list.
                traceLoggerControlItem = new TraceLoggerControlItem(traceItem, TraceLoggerControlItems.Count);

                TraceLoggerControlItems.Add(traceLoggerControlItem);
            }

            var childs = new object[] {traceLoggerControlItem};

            // Before a tree view is attached, items are stored but not announced; GetChildren
            // returns them once the model is bound.
            if (TreeView == null)
            {
                return;
            }

            var eventArgs = new TreeModelEventArgs(TreeView.GetPath(TreeView.Root), childs);

            NodesInserted?.Invoke(this, eventArgs);
        }

        /// <summary>
        ///     Specifies if TraceLoggerItem shall be displayed or not.
        /// </summary>
        /// <param name="item">the TraceLoggerItem</param>
        /// <returns>false if item shall not be displayed</returns>
        public bool IsTraceableItem(TraceItem item)
        {
            return !item.IsSystemTrace;
        }

        /// <summary>
        ///     Gets all TraceItems to be displayed. Called by the tree view.
        /// </summary>
        /// <param name="treePath"></param>
        /// <returns>all Traceitems
        /// </returns>
        public IEnumerable GetChildren(TreePath treePath)
        {
            // The lock is held for the whole enumeration, so adds and clears wait until the tree
            // has read every child.
            lock (_lockObject)
                foreach (var traceLoggerItem in TraceLoggerControlItems)
                {
                    yield return traceLoggerItem;
                }
        }

        /// <summary>
        ///     Determines if a node is a leaf.
        /// </summary>
        /// <param name="treePath"></param>
        /// <returns>
        ///     true if leaf
        /// </returns>
        public bool IsLeaf(TreePath treePath)
        {
            if (treePath == null)
            {
                return false;
            }

            // Only trace items are leaves; the root path is not a leaf, so the tree asks for its
            // children.
            if (treePath.LastNode is TraceLoggerControlItem)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Delegate for NodesInserted, NodesRemoved and NodesChanged
        /// </summary>
        public event System.EventHandler<TreeModelEventArgs> NodesChanged;

        /// <summary>
        ///     Delegate for NodesInserted, NodesRemoved and NodesChanged
        /// </summary>
        public event System.EventHandler<TreeModelEventArgs> NodesInserted;

        /// <summary>
        ///     Delegate for NodesInserted, NodesRemoved and NodesChanged
        /// </summary>
        public event System.EventHandler<TreeModelEventArgs> NodesRemoved;

        /// <summary>
        ///     Delegate for  StructureChanged
        /// </summary>
        public event System.EventHandler<TreePathEventArgs> StructureChanged;
    }
}
