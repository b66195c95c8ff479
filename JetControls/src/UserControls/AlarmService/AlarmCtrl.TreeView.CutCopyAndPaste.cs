/*
 * Provides cut, copy and paste of tree nodes through two shared fields. Copy stores the selected
 * nodes in _nodesToPaste and clears _lastNodesCutted; cut does the same and then sets the flag.
 * Nothing moves at cut time. Paste turns the stored nodes into local items, cloning them when the
 * last action was a copy, and passes them to the model together with the cut flag. Each action
 * first checks that the tree itself has focus, so the menu shortcuts do nothing while another
 * control is active.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;

namespace Solnolia.Controls.UserControls.AlarmService
{
    public partial class AlarmCtrl
    {
        /// <summary>
        /// Cut reuses copy and sets the flag only afterwards, because copy resets it to false.
        /// </summary>
        private void CutToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            CopyToolStripMenuItemClick(sender, e);
            _lastNodesCutted = true;
        }

        private void CopyToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            var selectedNodes = treeListViewEventView.SelectedNodes;
            if (selectedNodes == null || selectedNodes.Count < 1)
                return;
            // Takes a copy of the selection, so later selection changes do not alter what gets
            // pasted.
            _nodesToPaste = new List<TreeNodeAdv>(selectedNodes);
            _lastNodesCutted = false;
        }

        private void PasteToolStripMenuItemClick(object sender, EventArgs e)
        {
            // When nothing is stored, paste returns before the focus check.
            if (_nodesToPaste == null || _nodesToPaste.Count < 1)
                return;

            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            try
            {
                treeListViewEventView.BeginUpdate();
                var localItemTags = new List<TreeBaseItem>(_nodesToPaste.Count);
                // After a copy the item tags are cloned; after a cut the original tags are passed
                // on. The stored node list is replaced by its local counterparts, so
                // COM-marshalled nodes are swapped for nodes of this tree.
                _nodesToPaste = GetLocalItemTags(_nodesToPaste, ref localItemTags, !_lastNodesCutted);
                if (_nodesToPaste == null)
                    return;

                // Pastes into the selected node, or into the root when nothing is selected.
                var destinationNode = treeListViewEventView.SelectedNode ?? treeListViewEventView.Root;

                if (destinationNode != null)
                {
                    // Puts the tags in TreeBaseItem's own order before the model receives them.
                    localItemTags.Sort();
                    treeListViewEventView.BeginUpdate();
                    Model.OnPasteNodes(destinationNode, _lastNodesCutted, localItemTags, _nodesToPaste);
                    treeListViewEventView.EndUpdate();
                    SetAlarmServiceFileModified();
                }
            }
            finally
            {
                // Ends the outer BeginUpdate on every path, including the early return and
                // exceptions. The inner pair around the model call balances itself.
                treeListViewEventView.EndUpdate();
            }
        }
    }
}
