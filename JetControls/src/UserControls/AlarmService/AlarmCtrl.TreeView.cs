/*
 * Handles user interaction with the alarm tree: drag and drop, node lookup, in-cell editors bound
 * to trigger and alarm items, and keyboard and mouse events. A drag carries a List<TreeNodeAdv> in
 * its data object. DragOver chooses the allowed effect from the target item's IsInsertionAllowed
 * and the Ctrl key, and DragDrop turns the dragged nodes into local items through GetLocalItemTags
 * before passing them to the model. Nodes that arrive as COM objects are matched to local nodes by
 * type name and name, or rebuilt from their tag. The virtual-mode editors read values from node
 * tags on ValueNeeded and write them back on ValuePushed, setting Modified on trigger items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Dialogs.AlarmService;
using Solnolia.Controls.Properties;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.UserControls.AlarmService
{
    public partial class AlarmCtrl
    {
        /// <summary>
        /// Only a left-button drag starts a drop operation. Both copy and move are offered, and
        /// DragOver picks one.
        /// </summary>
        private void TreeListViewEventViewItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            treeListViewEventView.DoDragDropSelectedNodes(DragDropEffects.Copy | DragDropEffects.Move);
        }

        /// <summary>
        /// Drops the dragged items onto the target node: they are moved when the effect is Move,
        /// and clones are inserted when it is Copy.
        /// </summary>
        private void TreeListViewEventViewDragDrop(object sender, DragEventArgs e)
        {
            if (Model == null || e.Effect == DragDropEffects.None)
                return;

            // A drop before or after a node inserts into that node's parent. With no drop target
            // the root is used.
            var node = GetDropPositionDependendNode() ?? treeListViewEventView.Root;
            if (node == null)
                return;

            var newItemsList = GetDndDataNodes(e.Data);
            if (newItemsList == null || newItemsList.Count < 1)
                return;

            try
            {
                treeListViewEventView.BeginUpdate();
                var localItemTags = new List<TreeBaseItem>(newItemsList.Count);
                // For Copy the local tags are cloned, so the originals stay where they are. For
                // Move the original tags are passed on.
                newItemsList = GetLocalItemTags(newItemsList, ref localItemTags, e.Effect == DragDropEffects.Copy);
                if (newItemsList == null)
                    return;

                treeListViewEventView.BeginUpdate();
                // For a move, the source nodes are removed from the model before their tags are
                // inserted at the target.
                if (e.Effect == DragDropEffects.Move)
                    Model.OnNodeListRemoved(new List<TreeNodeAdv>(newItemsList));
                Model.OnNodeListInserted(node, localItemTags,false);
                treeListViewEventView.EndUpdate();
                SetAlarmServiceFileModified();
            }
            finally
            {
                treeListViewEventView.EndUpdate();
            }
        }

        /// <summary>
        /// Sets the drag effect on each drag-over event. The effect is None when the data holds no
        /// node list, the target has no tag or is not a composite item, or any dragged type is
        /// refused by the target. Otherwise it is Copy with Ctrl held and Move without it.
        /// </summary>
        private void TreeListViewEventViewDragOver(object sender, DragEventArgs e)
        {
            var dragNodes = GetDndDataNodes(e.Data);
            if (dragNodes == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            
            // Runs before the target checks, so hovering over a plus/minus sign can expand a node
            // even where a drop is not allowed.
            HandleExpandingNodeTimer(e);
            var node = GetDropPositionDependendNode() ?? treeListViewEventView.Root;
            if (node == null || node.Tag == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Only composite items can take children, so a leaf under the cursor refuses the drop.
            var dragOverItem = node.Tag as TreeCompositeBaseItem;
            if (dragOverItem == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            if (dragNodes.Any(node1 => !dragOverItem.IsInsertionAllowed(node1.Tag.GetType())))
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            if ((e.KeyState & 8) == 8)
            {
                e.Effect = DragDropEffects.Copy; // 8=Control
                return;
            }

            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Finds the node that would receive the drop. Example: dropping before or after an alarm
        /// returns its parent, and dropping inside it returns the alarm itself. Returns null when
        /// there is no tree or no node under the cursor.
        /// </summary>
        private TreeNodeAdv GetDropPositionDependendNode()
        {
            if (treeListViewEventView == null)
                return null;

            TreeNodeAdv node = treeListViewEventView.DropPosition.Node;

            if (node == null)
                return null;

            switch (treeListViewEventView.DropPosition.Position)
            {
                case NodePosition.Before:
                case NodePosition.After:
                    node = node.Parent;
                    break;
            }

            return node;
        }

        /// <summary>
        /// Expands a node after the cursor has rested over its plus/minus sign for one timer
        /// interval. The first drag-over on a new sign records the node and restarts the timer. The
        /// Tick handler only sets a flag, and a later drag-over on the same node sees the flag,
        /// stops the timer and expands the node. Moving onto another sign starts the wait again.
        /// </summary>
        private void HandleExpandingNodeTimer(DragEventArgs e)
        {
            if (e == null)
                return;

            // Drag coordinates are in screen space and must be converted to client coordinates
            // before the hit test.
            var ctrlInfo = treeListViewEventView.GetNodeControlInfoAt(treeListViewEventView.PointToClient(new Point(e.X, e.Y)));

            if (!(ctrlInfo.Control is NodePlusMinus))
                return;

            if (ctrlInfo.Node == null)
                return;

            if (ReferenceEquals(_lastDndDropNode, ctrlInfo.Node))
            {
                if (_dndExpandingNodeTimerElapsed)
                {
                    _dndExpandNodeTimer.Stop();
                    _lastDndDropNode = null;
                    _dndExpandingNodeTimerElapsed = false;
                    ctrlInfo.Node.Expand();
                }
            }
            else
            {
                _dndExpandNodeTimer.Stop();
                _dndExpandingNodeTimerElapsed = false;
                _lastDndDropNode = ctrlInfo.Node;
                _dndExpandNodeTimer.Start();
            }
        }

        /// <summary>
        /// Only marks the wait as over. The expansion happens in the next drag-over, where the node
        /// under the cursor is known.
        /// </summary>
        private void DndExpandNodeTimerTick(object sender, EventArgs e)
        {
            _dndExpandingNodeTimerElapsed = true;
        }

        /// <summary>
        /// Returns the dragged node list, or null when the data object is null or holds no
        /// List&lt;TreeNodeAdv&gt;. This makes the tree refuse drops from other sources.
        /// </summary>
        private static List<TreeNodeAdv> GetDndDataNodes(IDataObject dataObj)
        {
            if (dataObj == null)
                return null;
            if (dataObj.GetDataPresent(typeof(List<TreeNodeAdv>)))
                return dataObj.GetData(typeof(List<TreeNodeAdv>)) as List<TreeNodeAdv>;
            return null;
        }

        /// <summary>
        /// Cancels the drag on Escape, drops when the left mouse button (KeyState bit 1) has been
        /// released, and continues otherwise.
        /// </summary>
        private void TreeListViewEventViewQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed)
            {
                e.Action = DragAction.Cancel;
            }
            else if ((e.KeyState & 1) != 1)
            {
                e.Action = DragAction.Drop;
            }
            else
            {
                e.Action = DragAction.Continue;
            }
        }

        /// <summary>
        /// Turns nodes into local nodes and their item tags for paste and drop. tagList is created
        /// when null, or cleared, then filled in processing order; the returned list holds the
        /// local nodes. Local nodes are kept as they are, and their tags are cloned with
        /// Clone(true) when copyLocalTagItems is set. COM-marshalled nodes are matched by type name
        /// and name against this tree. A match adds its local node and tag. Without a match, a new
        /// item is built from the type name and filled from the remote tag, but no node is added,
        /// so the two lists can differ in length.
        /// </summary>
        private List<TreeNodeAdv> GetLocalItemTags(List<TreeNodeAdv> nodes, ref List<TreeBaseItem> tagList, bool copyLocalTagItems)
        {
            if (nodes == null)
                return null;
            if (tagList == null)
                tagList = new List<TreeBaseItem>(nodes.Count);
            else
                tagList.Clear();
            var localNodes = new List<TreeNodeAdv>(nodes.Count);
            foreach (var node in nodes)
            {
                // Node is local
                if (!Marshal.IsComObject(node))
                {
                    localNodes.Add(node);
                    var tempTag = node.Tag as TreeBaseItem;

                    // Copies get their own cloned item, so the pasted or dropped items are
                    // separate objects from the originals.
                    if (tempTag != null && copyLocalTagItems)
                        tempTag = tempTag.Clone(true) as TreeBaseItem;

                    // Can be null, when node is root node of local node list
                    if (tempTag != null)
                        tagList.Add(tempTag);
                    continue;
                }

                // node is not local
                {
                    var nodeTag = node.Tag as TreeBaseItem; // Tag should not marshalled, because it implements IClonable
                    if (nodeTag != null)
                    {
                        var name = nodeTag.Name;
                        var typeName = nodeTag.ItemTypeName;


                        // search nodeTag in local nodes
                        var localNode = SearchNodeInTree(treeListViewEventView.Root, name, typeName);

                        // no local tag found create local copy
                        if (localNode == null)
                        {
                            // The new item is created for this control's alarm service file and
                            // then takes the remote tag's members. A null result from
                            // CopyMembersFrom leaves the entry out.
                            var localTag = TreeBaseItem.CreateItemFromTypeName(typeName, _alarmServiceFile);
                            localTag = localTag.CopyMembersFrom(nodeTag,true);
                            if (localTag != null)
                                tagList.Add(localTag);
                        }
                            // local node found
                        else
                        {
                            var localTag = localNode.Tag as TreeBaseItem; // Tag should not marshalled, because it implements IClonable
                            if (localTag != null && copyLocalTagItems)
                                localTag = localTag.Clone(true) as TreeBaseItem;
                            if (localTag != null)
                            {
                                tagList.Add(localTag);
                                localNodes.Add(localNode);
                            }
                        }
                    }
                }
            }
            return localNodes;
        }

        /// <summary>
        /// Searches depth-first for a node whose tag matches the type name and name, both ignoring
        /// case. The first match in child order wins, so a later duplicate is never returned. If
        /// the root has never been expanded, its children are read first, because the tree loads on
        /// demand.
        /// </summary>
        private TreeNodeAdv SearchNodeInTree(TreeNodeAdv node, string itemName, string itemTypeName)
        {
            if (node == null)
                return null;
            if (!treeListViewEventView.Root.IsExpandedOnce) // ReadChildren only once, because it could be that root node is the first child
                treeListViewEventView.ReadChildren(treeListViewEventView.Root);
            if (IsNodeEqualsTo(treeListViewEventView.Root.Tag as TreeBaseItem, itemName, itemTypeName))
            {
                return treeListViewEventView.Root;
            }
            foreach (var childNode in node.Children)
            {
                if (IsNodeEqualsTo(childNode.Tag as TreeBaseItem, itemName, itemTypeName))
                {
                    return childNode;
                }
                var returnValue = SearchNodeInTree(childNode, itemName, itemTypeName);
                if (returnValue != null)
                    return returnValue;
            }
            return null;
        }

        /// <summary>
        /// Compares type name and name with ordinal, case-insensitive rules, and a null item never
        /// matches. Example: an item named Pump matches the name pump.
        /// </summary>
        private static bool IsNodeEqualsTo(TreeBaseItem treeBaseItem, string itemName, string itemTypeName)
        {
            if (treeBaseItem == null)
                return false;

            return treeBaseItem.ItemTypeName.Equals(itemTypeName, StringComparison.OrdinalIgnoreCase) &&
                   treeBaseItem.Name.Equals(itemName, StringComparison.OrdinalIgnoreCase);
        }

        #region nodeComboBoxPriority events

        /// <summary>
        /// Editor callback for the priority list. It marks the file modified before the dialog
        /// opens, whatever the outcome. It returns true only when a priority was picked with OK,
        /// and passes that priority out in selectedObject.
        /// </summary>
        private bool NodeComboBoxPriorityEditObjectList(NodeComboBox nodeComboBox, out object selectedObject)
        {
            selectedObject = null;
            if (nodeComboBox == null)
                return false;
            SetAlarmServiceFileModified();
            if (_alarmServiceFile != null)
                selectedObject = ShowConfigListDlg(_alarmServiceFile.Root.PriorityList);
            return selectedObject != null;
        }

        /// <summary>
        /// The dialog is given priorityList.List itself rather than a copy, so the list is sorted
        /// again afterwards. The selected priority is returned only on OK, otherwise null.
        /// </summary>
        public object ShowConfigListDlg(PriorityList priorityList)
        {
            priorityList.Sort();
            var configListDlg = new ConfigureList<Priority> {Data = priorityList.List};
            configListDlg.EditItemEx += ConfigListEditItem;
            var returnValue = configListDlg.ShowDialog(this);
            priorityList.List.Sort();
            if (returnValue != DialogResult.OK)
                return null;
            return configListDlg.SelectedItem;
        }

        /// <summary>
        /// Opens the edit dialog for one priority, passing the whole list along. A null priority is
        /// ignored.
        /// </summary>
        private void ConfigListEditItem(Priority prio, IList<Priority> list)
        {
            if (prio == null)
                return;
            var priorityDlg = new DlgPriority(list, prio);
            priorityDlg.ShowDialog(this);
        }

        /// <summary>
        /// Refills the priority drop-down from the file each time the editor opens, so it shows the
        /// current list. With no current node or no item tag, the drop-down is emptied and the
        /// editor is cancelled.
        /// </summary>
        private void NodeComboBoxPriorityEditorShowing(object sender, CancelEventArgs e)
        {
            TreeNodeAdv node = treeListViewEventView.CurrentNode;
            if (node == null)
            {
                nodeComboBoxPriority.DropDownItems = null;
                e.Cancel = true;
                return;
            }

            var item = node.Tag as TreeBaseItem;
            if (item == null)
            {
                nodeComboBoxPriority.DropDownItems = null;
                e.Cancel = true;
                return;
            }

            if (_alarmServiceFile != null)
            {
                nodeComboBoxPriority.DropDownItems = _alarmServiceFile.Root.PriorityList.ToList();
            }
        }

        #endregion nodeComboBoxPriority events

        #region nodeTextBoxName events

        /// <summary>
        /// Alt plus a left click starts editing the name at once and marks the event handled.
        /// </summary>
        private void NodeTextBoxNameAfterMouseDown(object sender, TreeNodeAdvMouseEventArgs e)
        {
            if (e.ModifierKeys.HasFlag(Keys.Alt) && e.Button == MouseButtons.Left)
            {
                nodeTextBoxName.BeginEdit(e.Node, true);
                e.Handled = true;
            }
        }

        #endregion nodeTextBoxName events

        #region nodeIcon events

        /// <summary>
        /// Virtual-mode icon: the image for each node comes from IconHandler, which OnLoad creates.
        /// </summary>
        private void NodeIconValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = IconHandler.GetImage(e.Node);
        }

        #endregion nodeIcon events

        #region nodeEventColor events

        /// <summary>
        /// Writes the check box value into CaseSensitiveComparing and marks the trigger modified.
        /// Convert.ToBoolean turns a null value into false.
        /// </summary>
        private static void NodeCheckBoxTriggerCompareNoCaseValuePushed(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as TriggerItem;
            if (item == null)
                return;
            item.Comparer.CaseSensitiveComparing = Convert.ToBoolean(e.Value);
            item.Modified = true;
        }

        private static void NodeCheckBoxTriggerCompareNoCaseValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as TriggerItem;
            if (item == null)
                return;
            e.Value = item.Comparer.CaseSensitiveComparing;
        }

        /// <summary>
        /// Same pattern as the comparer check box, applied to AutoReset. Non-trigger nodes are
        /// ignored.
        /// </summary>
        private static void NodeCheckBoxTriggerAutoResetValuePushed(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as TriggerItem;
            if (item == null)
                return;
            item.AutoReset = Convert.ToBoolean(e.Value);
            item.Modified = true;
        }

        private static void NodeCheckBoxTriggerAutoResetValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as TriggerItem;
            if (item == null)
                return;
            e.Value = item.AutoReset;
        }

        /// <summary>
        /// Parses the shown text into a TriggerComparerType with JVConvert.GetEnumFromString and
        /// marks the trigger modified.
        /// </summary>
        private static void NodeComboBoxTriggerComparerValuePushed(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as TriggerItem;
            if (item == null)
                return;
            item.Comparer.Type = JVConvert.GetEnumFromString<TriggerComparerType>(e.Value.ToString());
            item.Modified = true;
        }

        /// <summary>
        /// Shows the comparer type as its description text.
        /// </summary>
        private static void NodeComboBoxTriggerComparerValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as TriggerItem;
            if (item == null)
                return;
            e.Value = item.Comparer.Type.ToDescription();
        }

        /// <summary>
        /// Writes back only when the value is a JetLevel and the sender is the acknowledge combo
        /// box. The level's numeric Level is stored.
        /// </summary>
        private void NodeComboBoxUserLevelValuePushed(object sender, NodeControlValueEventArgs e)
        {
            var item = e.Node.Tag as AlarmEventItem;
            if (item != null)
            {
                var alarmAck = e.Value as global::Solnolia.JetUserManagementDotNet.JetLevel;
                if (alarmAck != null && sender == nodeComboBoxAckUserLevel)
                {
                    item.AckUserLevel = alarmAck.Level;
                }
            }
        }

        /// <summary>
        /// Looks up the JetLevel for the item's AckUserLevel in _userLeveList. No value is set when
        /// no level list is loaded, the tag is not an AlarmEventItem, or the sender is another
        /// control. An unknown level, or an exception during the lookup, gives null, and the
        /// exception is traced.
        /// </summary>
        private void NodeComboBoxUserLevelValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            if (_userLeveList == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            uint? userLevel = null;
            if (sender == nodeComboBoxAckUserLevel)
            {
                userLevel = item.AckUserLevel;
            }
            if (userLevel == null)
                return;
            try
            {
                global::Solnolia.JetUserManagementDotNet.JetLevel level;
                if (_userLeveList.GetLevel((uint) userLevel, out level))
                    e.Value = level;
                else
                    e.Value = null;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                e.Value = null;
            }
        }

        /// <summary>
        /// Shows the user-level editor only on alarm event items.
        /// </summary>
        private static void NodeComboBoxUserLevelIsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = e.Node.Tag is AlarmEventItem;
        }
        #endregion nodeEventColor events

        /// <summary>
        /// The macro columns are shown on every node. Non-alarm nodes simply supply no value.
        /// </summary>
        private void NodeComboBoxAckMacroIsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = true;
        }

        /// <summary>
        /// A macro marked for deletion is shown as empty, even though the item still refers to it.
        /// </summary>
        private void NodeComboBoxAckMacroValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            e.Value = item.AckMacro == null || item.AckMacro.MarkedToDelete ? null : item.AckMacro;
        }

        /// <summary>
        /// Any value that is not a MacroItem, including null, clears the macro.
        /// </summary>
        private void NodeComboBoxAckMacroValuePushed(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            item.AckMacro = e.Value as MacroItem;
        }

        private void NodeComboBoxActiveMacroValuePushed(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            item.ActiveMacro = e.Value as MacroItem;
        }

        private void NodeComboBoxActiveMacroValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            e.Value = item.ActiveMacro == null || item.ActiveMacro.MarkedToDelete ? null : item.ActiveMacro;
        }

        private void NodeComboBoxActiveMacroIsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = true;
        }

        private void NodeComboBoxInactiveMacroIsVisibleValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = true;
        }

        private void NodeComboBoxInactiveMacroValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            e.Value = item.InactiveMacro == null || item.InactiveMacro.MarkedToDelete ? null : item.InactiveMacro;
        }

        private void NodeComboBoxInactiveMacroValuePushed(object sender, NodeControlValueEventArgs e)
        {
            if (e.Node == null || e.Node.Tag == null)
                return;
            var item = e.Node.Tag as AlarmEventItem;
            if (item == null)
                return;
            item.InactiveMacro = e.Value as MacroItem;
        }

        /// <summary>
        /// Supplies the root node's tag: the alarm service file's root item, or null when no file
        /// is bound.
        /// </summary>
        private object TreeListViewEventViewRootNodeTagCreation(TreeViewAdv treeView)
        {
            if (_alarmServiceFile == null)
                return null;
            return _alarmServiceFile.Root;
        }

        /// <summary>
        /// Updates the visible columns and the context menu entries for the new selection.
        /// </summary>
        private void TreeListViewEventViewSelectionChanged(object sender, EventArgs e)
        {
            SetColumnsVisibility(treeListViewEventView.SelectedNode);
            SetContextMenuVisibility(treeListViewEventView.SelectedNode);
        }

        private void TreeListViewEventViewNodeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
        {

        }
        private void TreeListViewEventViewBeyondTreeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
        {

        }

        /// <summary>
        /// A left click on a header passes null to the column visibility; a right click passes null
        /// to the context menu setup.
        /// </summary>
        private void TreeListViewEventViewColumnClicked(object sender, TreeColumnClickedEventArgs e)
        {
            if(e.MouseArgs.Button == MouseButtons.Left)
                SetColumnsVisibility(null);
            if(e.MouseArgs.Button == MouseButtons.Right)
                SetContextMenuVisibility(null);
        }

        /// <summary>
        /// A double click opens the model's editor for the node and marks the event handled. Only
        /// an EventViewModel can edit.
        /// </summary>
        private void TreeListViewEventViewNodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            if (e == null)
                return;
            var model = treeListViewEventView.Model as EventViewModel;
            if (model == null)
                return;

            e.Handled = true;
            model.EditItem(e.Node);
        }

        /// <summary>
        /// Handles keys only while the tree has focus and a node is selected. Plain F2 edits the
        /// name and plain Enter opens the editor. Up and Down update the columns and context menu
        /// for the selection's NextNode or PrevoiusNode before the tree moves the selection.
        /// </summary>
        private void TreeListViewEventViewKeyDown(object sender, KeyEventArgs e)
        {
            if (!ControlIsActiveContextMenuShortcutWorkaround(treeListViewEventView))
                return;

            if (treeListViewEventView.SelectedNode == null)
                return;
            if (e.KeyCode == Keys.F2 && e.Alt == false && e.Control == false && e.Shift == false)
            {
                if (treeListViewEventView == null)
                    return;
                if (nodeTextBoxName == null)
                    return;
                nodeTextBoxName.BeginEdit(treeListViewEventView.SelectedNode, true);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter && e.Alt == false && e.Control == false && e.Shift == false)
            {
                if (treeListViewEventView == null)
                    return;
                var model = treeListViewEventView.Model as EventViewModel;
                if (model != null)
                    model.EditItem(treeListViewEventView.SelectedNode);
            }


            if (e.KeyCode == Keys.Down)
            {
                var node = treeListViewEventView.SelectedNode.NextNode;
                if (node != null)
                {
                    SetColumnsVisibility(node);
                    SetContextMenuVisibility(node);

                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                var node = treeListViewEventView.SelectedNode.PrevoiusNode;
                if (node != null)
                {
                    SetColumnsVisibility(node);
                    SetContextMenuVisibility(node);
                }
            }
        }

        private void TreeListViewEventViewKeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// True only when the tree is this control's ActiveControl. Cut, copy, paste and key
        /// handling check it, so menu shortcuts do nothing while focus is elsewhere.
        /// </summary>
        private bool ControlIsActiveContextMenuShortcutWorkaround(Control control)
        {
            return ReferenceEquals(ActiveControl, control);
        }
    }
}
