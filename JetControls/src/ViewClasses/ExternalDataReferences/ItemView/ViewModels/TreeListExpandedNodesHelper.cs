/*
 * Keeps a tree list's node expansion and each data item's IsExpanded in step, in both directions.
 * Items are subscribed when their node is added and unsubscribed on removal or when the behavior
 * detaches, so the tracking list mirrors live nodes. A user expanding a node updates the item,
 * while content changes and item property changes push the item's state back to the node.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using DevExpress.Data.TreeList;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;


namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels
{
    public class TreeListExpandedNodesHelper : Behavior<TreeListView>
    {
        private readonly List<BaseDataNode> _subscribedItems = new List<BaseDataNode>();
        /// <summary>
        /// Read from the view's Tag; when Tag is not a BaseDataModel there is no lock, and content
        /// changes always sync.
        /// </summary>
        private BaseDataModel DataModel
        {
            get
            {
                return AssociatedObject.Tag as BaseDataModel;
            }
        }
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.NodeChanged += AssociatedObjectOnNodeChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.NodeChanged -= AssociatedObjectOnNodeChanged;
            // Unsubscribes every item still tracked, so the items keep no references to this
            // behavior after it detaches.
            foreach (BaseDataNode subscribed in _subscribedItems)
                subscribed.PropertyChanged -= TreeItemOnPropertyChanged;
            _subscribedItems.Clear();
        }

        private void AssociatedObjectOnNodeChanged(object sender, TreeListNodeChangedEventArgs treeListNodeChangedEventArgs)
        {
            BaseDataNode item = treeListNodeChangedEventArgs.Node.Content as BaseDataNode;
            if (item != null)
            {
                TreeListNode node = treeListNodeChangedEventArgs.Node;
                // Visual-only changes are ignored; any change type not listed throws
                // ArgumentOutOfRangeException.
                switch (treeListNodeChangedEventArgs.ChangeType)
                {
                    case NodeChangeType.CheckBox:
                    case NodeChangeType.Image:
                    case NodeChangeType.ExpandButton:
                    case NodeChangeType.IsCheckBoxEnabled:
                        break;
                    case NodeChangeType.Add:
                        item.PropertyChanged += TreeItemOnPropertyChanged;
                        _subscribedItems.Add(item);
                        break;
                    case NodeChangeType.Remove:
                        item.PropertyChanged -= TreeItemOnPropertyChanged;
                        _subscribedItems.Remove(item);
                        break;
                    case NodeChangeType.Expand:
                        item.IsExpanded = node.IsExpanded;
                        break;
                    case NodeChangeType.Content:
                        // The model can lock syncing so that refreshed content does not override
                        // the view's expansion state; only a differing value is written.
                        if (DataModel == null || !DataModel.LockSyncExpandedStates)
                        {
                            if (node.IsExpanded != item.IsExpanded)
                                node.IsExpanded = item.IsExpanded;
                        }
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Fires for any property of the item, not just IsExpanded, and copies the item's state
        /// onto its node; items without a node are ignored.
        /// </summary>
        private void TreeItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            TreeListNode node = AssociatedObject.GetNodeByContent(sender);
            if (node == null)
                return;
            BaseDataNode item = sender as BaseDataNode;
            if (item == null) return;
            node.IsExpanded = item.IsExpanded;
        }
    }
}
