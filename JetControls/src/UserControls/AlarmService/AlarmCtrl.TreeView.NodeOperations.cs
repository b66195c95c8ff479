/*
 * Context-menu handlers for the alarm tree first check that the tree is the active control, so
 * menu shortcut keys do nothing while another control has focus. They then cast the tree's Model
 * to EventViewModel and pass it the chosen nodes, plus a new item bound to _alarmServiceFile for
 * the add commands. The add commands pick parent nodes with GetSelectedNodesWithPrioGreaterThen,
 * and Remove filters the selection through IsRemovableNode. The menu's Opening handler uses the
 * same IsRemovableNode rule to enable or disable Remove.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;

namespace Solnolia.Controls.UserControls.AlarmService
{
    public partial class AlarmCtrl
    {
        #region Context menu operations

        /// <summary>
        /// New categories go under the selected nodes that can hold them, or under the root when
        /// none qualify.
        /// </summary>
        private void AddCategoryToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Without this check, the Delete shortcut and the other menu items would act on the
            // tree from any focused control.
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var model = treeListViewEventView.Model as EventViewModel;
            if (model != null)
            {
                var nodeList = GetSelectedNodesWithPrioGreaterThen<CategoryItem>() ??
                               new List<TreeNodeAdv> {TreeListView.Root};

                // A single new CategoryItem is passed even when the list holds several parent
                // nodes.
                model.AddNewItemTo(nodeList,
                                   new CategoryItem(_alarmServiceFile));
            }
        }

        private void AddDirectoryToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var model = treeListViewEventView.Model as EventViewModel;
            if (model != null)
            {
                // Directories use TriggerItem as the priority bound, not DirectoryItem, and fall
                // back to the root the same way categories do.
                var nodeList = GetSelectedNodesWithPrioGreaterThen<TriggerItem>() ??
                               new List<TreeNodeAdv> { TreeListView.Root };

                model.AddNewItemTo(nodeList,
                                   new DirectoryItem(_alarmServiceFile));
            }
        }

        /// <summary>
        /// No root fallback here: with no suitable selection the model receives null.
        /// </summary>
        private void AddTriggerToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var model = treeListViewEventView.Model as EventViewModel;
            if (model != null)
            {
                model.AddNewItemTo(GetSelectedNodesWithPrioGreaterThen<TriggerItem>(),
                                   new TriggerItem(_alarmServiceFile));
            }
        }

        private void AddEventToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var model = treeListViewEventView.Model as EventViewModel;
            if (model != null)
            {
                // As with triggers, there is no root fallback, so a null result goes to the model
                // unchanged.
                model.AddNewItemTo(GetSelectedNodesWithPrioGreaterThen<AlarmEventItem>(),
                                   new AlarmEventItem(_alarmServiceFile));
            }
        }

        private void RemoveSelectedItemsToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var model = treeListViewEventView.Model as EventViewModel;
            if (model != null)
                model.RemoveItems(treeListViewEventView.SelectedNodes.Where(IsRemovableNode).ToArray());
        }

        private static bool IsRemovableNode(TreeNodeAdv node)
        {
            // Any node that is not a category counts as removable, including a node with a null
            // Tag.
            var categoryItem = node.Tag as CategoryItem;
            if (categoryItem == null)
                return true;
            // The fixed names are compared case-sensitively, so an empty category named "alarm"
            // can still be removed.
            return categoryItem.Children.Count == 0 &&
                   categoryItem.Name != "Alarm" &&
                   categoryItem.Name != "Warning" &&
                   categoryItem.Name != "Information";
        }

        /// <summary>
        /// The menu opens only while the tree is active. Categories with children, and the Alarm,
        /// Warning and Information categories, cannot be removed.
        /// </summary>
        private void ContextMenuStripEventViewOpening(object sender, CancelEventArgs e)
        {
            // Cancel is set before the null check, so with no selection the menu still opens and
            // Remove keeps its last Enabled state.
            e.Cancel = !ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView);
            var node = treeListViewEventView.SelectedNode;

            if (node == null)
                return;
            // Only the primary selected node decides this state; the other selected nodes are
            // filtered again when Remove is clicked.
            ToolStripMenuItemRemove.Enabled = IsRemovableNode(node);
        }

        private void CreateDescriptionToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var model = treeListViewEventView.Model as EventViewModel;
            if (model == null)
                return;

            // Unlike the add handlers, this uses the equals-to filter on AlarmEventItem, so only
            // the matching selected nodes get descriptions.
            model.CreateDescription(GetSelectedNodesWithPrioEqualsTo<AlarmEventItem>());
        }

        #endregion Context menu operations
    }
}
