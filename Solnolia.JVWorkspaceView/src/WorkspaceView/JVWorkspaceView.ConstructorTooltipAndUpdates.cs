/*
 * Shows the workspace as a tree inside a WinForms user control and keeps it in step with the
 * model. The constructor wires the tree's node controls into virtual mode, so their values come
 * from ValueNeeded handlers and edits go back through ValuePushed. It also hooks the sort columns,
 * the model-change events and the tooltip. Hovering over an object or folder node fetches a native
 * bitmap through the model's ComSink and keeps it in the tooltip's Tag as a TooltipInfo, which the
 * Popup and Draw handlers then size, paint and move so it stays on screen. Update calls from other
 * threads are re-posted to the UI thread with BeginInvoke, and after a rebuild the selection is
 * restored by SelectNode, often delayed through a timer so the tree has finished reloading first.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.WorkspaceEventArgs;
using Solnolia.JVWorkspaceView.Dialogs;
using Solnolia.JVWorkspaceView.Dialogs.FindObject;
using Solnolia.JVWorkspaceView.TreeViewBase;
using Solnolia.JVWorkspaceView.WorkspaceController;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.JVWorkspaceView.WorkspaceView;


namespace Solnolia.JVWorkspaceView.WorkspaceView
{
    public partial class JVWorkspaceView : UserControl, IJVWorkspaceView
    {
        private JVTreeItemSearch _searchHelper;
        private JVFindObjectByBookmark _findObjectByBookmark;
        /// <summary>
        /// Starts true and is only cleared in OnLoad; while ProjectViewCreateNew swaps the model it
        /// is forced back to true and then restored to its earlier value.
        /// </summary>
        private bool _lockOnSelectionChange = true;
        private bool _bKeyEnterIsDown;
        private TraceSource _traceSource;
        /// <summary>
        /// Set by OnItemAdded and passed to AsyncSelectNode so the new item is selected once its
        /// parent node has reloaded.
        /// </summary>
        private IJVItemBase _lastAddedItem;
        private JVItemBase _contextPrevTreeItem;
        private JVItemBase _contextNextTreeItem;
        /// <summary>
        /// Bold copy of the tree's font, built once in the constructor from the tree font's family
        /// and size.
        /// </summary>
        private Font _boldFont;

        #region Private methods

        /// <summary>
        /// Finds the folder a dragged mask may be dropped into. A project item answers at once with
        /// its VisuFolderItem; any other item walks up its Parent chain and returns the first
        /// workspace item of type ControllerDrawings or ProjectDrawings. Example: a mask three
        /// levels below a ProjectDrawings folder climbs three parents and returns that folder,
        /// while an item with no such ancestor climbs to a null parent and yields null.
        /// </summary>
        private JVWorkspaceItemBase FindValidDropFolderForMask(JVItemBase item)
        {
            if (item is JVProjectItem)
                return (item as JVProjectItem).VisuFolderItem;
            while (item != null)
            {
                JVWorkspaceItemBase itemWs = item as JVWorkspaceItemBase;
                if (itemWs != null)
                {
                    switch (itemWs.ItemType)
                    {
                        case WorkspaceItemType.ControllerDrawings:
                        case WorkspaceItemType.ProjectDrawings:
                            return itemWs;
                    }
                }
                item = item.Parent;
            }
            return null;
        }

        /// <summary>
        /// Searches from the selected node, or from the root when nothing is selected, so repeated
        /// calls continue from the last hit. The wait cursor covers only the search itself and is
        /// reset before any message box appears.
        /// </summary>
        public void FindObjectByName(JVFindObjectByNameData findSettings)
        {
            UseWaitCursor = true;

            if (_treeView.SelectedNode == null)
                _treeView.SelectedNode = _treeView.Root;

            TreeNodeAdv nodeFound;
            JVTreeItemSearch.Result result = _searchHelper.Search(_treeView.SelectedNode, findSettings, out nodeFound);

            UseWaitCursor = false;
            switch (result)
            {
                case JVTreeItemSearch.Result.Found:
                    {
                        _treeView.ClearSelection();
                        _treeView.SelectedNode = nodeFound;
                        break;
                    }
                case JVTreeItemSearch.Result.NotFound:
                    {
                        MessageBox.Show(this,
                                        String.Format("Cannot find any object with name '{0}'", findSettings.ObjectName),
                                        "Find by Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    }
                // The search wrapped around: a node found on the way is still selected before the
                // user is told that the start has been reached.
                case JVTreeItemSearch.Result.ReachStartingPoint:
                    {
                        if (nodeFound != null)
                        {
                            _treeView.ClearSelection();
                            _treeView.SelectedNode = nodeFound;
                        }
                        MessageBox.Show(this,
                                        "Find reached the starting point of the search",
                                        "Find by Name", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    }
            }
        }

        /// <summary>
        /// Works the same way as FindObjectByName, but matches on the object ID held in the
        /// dialog's FindObjectById data.
        /// </summary>
        public void GotoObjectId(DlgGotoObjectId gotoDlg)
        {
            UseWaitCursor = true;

            JVFindObjectByID objectData = gotoDlg.FindObjectById;

            if (_treeView.SelectedNode == null)
                _treeView.SelectedNode = _treeView.Root;

            TreeNodeAdv nodeFound;
            JVTreeItemSearch.Result result = _searchHelper.Search(_treeView.SelectedNode, objectData, out nodeFound);

            UseWaitCursor = false;
            switch (result)
            {
                case JVTreeItemSearch.Result.Found:
                    {
                        _treeView.ClearSelection();
                        _treeView.SelectedNode = nodeFound;
                        break;
                    }
                case JVTreeItemSearch.Result.NotFound:
                    {
                        MessageBox.Show(this,
                                        String.Format("Cannot find any object with ID '{0}'", objectData.ObjectID),
                                        "Goto Object", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    }
                case JVTreeItemSearch.Result.ReachStartingPoint:
                    {
                        if (nodeFound != null)
                        {
                            _treeView.ClearSelection();
                            _treeView.SelectedNode = nodeFound;
                        }
                        MessageBox.Show(this,
                                        "Reached the starting point of the search",
                                        "Goto Object", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    }
            }
        }

        /// <summary>
        /// Maps the column's sort direction onto the model's mask sorting. SortOrder.None is
        /// ignored, so the model keeps whatever sorting it last had.
        /// </summary>
        private void TreeColumnObjectID_SortOrderChanged(object sender, EventArgs e)
        {
            JVWorkspaceViewTreeModel newModel = _treeView.Model as JVWorkspaceViewTreeModel;
            if (newModel != null && treeColumnObjectID.SortOrder != SortOrder.None)
            {
                newModel.MaskSorting = (treeColumnObjectID.SortOrder == SortOrder.Descending)
                                           ? JVTreeItemComparer.MaskSorting.ObjectID_Descending
                                           : JVTreeItemComparer.MaskSorting.ObjectID_Ascending;
            }
        }

        /// <summary>
        /// Same mapping as the ObjectID column, but it selects sorting by object name.
        /// </summary>
        private void TreeColumnName_SortOrderChanged(object sender, EventArgs e)
        {
            JVWorkspaceViewTreeModel newModel = _treeView.Model as JVWorkspaceViewTreeModel;
            if (newModel != null && treeColumnName.SortOrder != SortOrder.None)
            {
                newModel.MaskSorting = (treeColumnName.SortOrder == SortOrder.Descending)
                                           ? JVTreeItemComparer.MaskSorting.ObjectName_Descending
                                           : JVTreeItemComparer.MaskSorting.ObjectName_Ascending;
            }
        }

        #endregion // Private methods



        #region Tooltip
        /// <summary>
        /// Gates only the fetching of tooltip images; the ComSink mouse-over notification in
        /// OnMouseOverItem is sent whether or not this is set.
        /// </summary>
        private bool EnableTooltip { get; set; }

        #region Windows API helper to move the tooltip
        /// <summary>
        /// Reads the ToolTip's non-public "window" field by reflection to get its native window,
        /// and returns an empty rectangle if the field or window is missing. Only Left and Top of
        /// the result are relied on: EnsureTooltipVisible replaces the size before it moves the
        /// window.
        /// </summary>
        private Rectangle GetWindowRect(ToolTip tp)
        {
            RECT rc = new RECT();
            FieldInfo windowField = typeof(ToolTip).GetField("window", BindingFlags.NonPublic | BindingFlags.Instance);
            if (windowField == null)
                return new Rectangle();
            NativeWindow win = windowField.GetValue(tp) as NativeWindow;
            if (win == null)
                return new Rectangle();

            // The native overload fills rc with the tooltip window's screen coordinates.
            GetWindowRect(win.Handle, ref rc);
            return new Rectangle(rc.Left, rc.Top, rc.Right, rc.Bottom);
        }

        /// <summary>
        /// Uses the same reflected "window" field to reach the native handle, then moves and
        /// resizes it with the native overload. If the field or window cannot be found, the call
        /// does nothing.
        /// </summary>
        private void MoveWindow(ToolTip tp, Rectangle newRect, bool redraw)
        {
            FieldInfo windowField = typeof(ToolTip).GetField("window", BindingFlags.NonPublic | BindingFlags.Instance);
            if (windowField == null)
                return;
            NativeWindow win = windowField.GetValue(tp) as NativeWindow;
            if (win != null)
            {
                MoveWindow(win.Handle, newRect.Left, newRect.Top, newRect.Width, newRect.Height, redraw);
            }

        }
        #endregion // Windows API helper to move the tooltip

        #region Tooltip tree event handling
        /// <summary>
        /// Owner-draw handler: it corrects the window position first and then paints the cached
        /// bitmap at the top-left corner. With no TooltipInfo or no bitmap it draws nothing.
        /// </summary>
        private void ToolTipTreeDraw(object sender, DrawToolTipEventArgs e)
        {
            TooltipInfo tooltipInfo = _toolTipNativeObject.Tag as TooltipInfo;
            if (tooltipInfo == null || tooltipInfo.Bitmap == null)
                return;
            EnsureTooltipVisible(tooltipInfo.Bitmap.Size);
            e.Graphics.DrawImage(tooltipInfo.Bitmap, 0, 0);
        }

        /// <summary>
        /// Flips the tooltip to the other side of its current corner when it would cross the
        /// working area of the screen under the cursor. Example: with a working area right edge of
        /// 1920, a left edge of 1800 and a width of 300, 2100 &gt; 1920, so the rectangle shifts
        /// 300 left to 1500. The vertical check works the same way against the bottom edge. The
        /// window is moved only when a shift happened, and then its size is set to the bitmap size.
        /// </summary>
        private void EnsureTooltipVisible(Size tooltipSize)
        {
            Rectangle tooltipRect = GetWindowRect(_toolTipNativeObject);

            Screen screen = Screen.FromPoint(Cursor.Position);
            bool bMovedWindow = false;
            if (tooltipRect.Left + tooltipSize.Width > screen.WorkingArea.Right)
            {
                tooltipRect.Offset(-tooltipSize.Width, 0);
                bMovedWindow = true;
            }
            if (tooltipRect.Top + tooltipSize.Height > screen.WorkingArea.Bottom)
            {
                tooltipRect.Offset(0, -tooltipSize.Height);
                bMovedWindow = true;
            }
            if (bMovedWindow)
            {
                tooltipRect.Size = tooltipSize;
                MoveWindow(_toolTipNativeObject, tooltipRect, true);
            }

        }

        /// <summary>
        /// Cancels the popup when no bitmap is cached, so the tooltip never shows its placeholder
        /// text. Otherwise it makes the window exactly as large as the bitmap.
        /// </summary>
        private void ToolTipTreePopup(object sender, PopupEventArgs e)
        {
            TooltipInfo tooltipInfo = _toolTipNativeObject.Tag as TooltipInfo;
            if (tooltipInfo == null || tooltipInfo.Bitmap == null)
            {
                e.Cancel = true;
                return;
            }
            Bitmap bitmap = tooltipInfo.Bitmap;
            e.ToolTipSize = new Size(bitmap.Size.Width, bitmap.Size.Height);
        }
        #endregion // Tooltip tree event handling

        #region Mouse event handling

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseOverItem(e);
        }

        /// <summary>
        /// Wheel scrolling changes which node is under the cursor without a mouse move, so it goes
        /// through the same hover logic.
        /// </summary>
        private void TreeViewMouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseOverItem(e);
        }

        /// <summary>
        /// Decides which node is under the cursor, refreshes the tooltip bitmap and reports the
        /// hovered object to the controller's ComSink.
        /// </summary>
        private void OnMouseOverItem(MouseEventArgs e)
        {
            TreeNodeAdv node = _treeView.GetNodeAt(e.Location);
            if (node == null)
            {
                // Empty space under the cursor: the tooltip is hidden and the sink is told that
                // nothing is hovered, using an empty Guid and a zero pointer.
                _toolTipNativeObject.Active = false;
                JVWorkspaceController.Instance.ComSink?.OnMouseOverObjectItem(Guid.Empty, IntPtr.Zero);
                return;
            }

            JVItemBase baseItem = null;
            try
            {
                IntPtr rawObjPtr = IntPtr.Zero;
                Guid projectGuid = Guid.Empty;

                // Object items always qualify for a tooltip. File items qualify only when they are
                // folders with a non-zero raw object pointer; any other node leaves baseItem null.
                if (node.Tag is JVObjectItem)
                {
                    JVObjectItem item = node.Tag as JVObjectItem;
                    projectGuid = item.Project.Guid;
                    rawObjPtr = item.RawObjectPtr;
                    baseItem = item;
                }
                else
                    if (node.Tag is JVFileItem)
                    {
                        JVFileItem item = node.Tag as JVFileItem;
                        if (item.ItemType == WorkspaceItemType.Folder && item.RawObjectPtr != IntPtr.Zero)
                        {
                            projectGuid = item.Project.Guid;
                            rawObjPtr = item.RawObjectPtr;
                            baseItem = item;
                        }
                    }

                TooltipInfo tooltipInfo = _toolTipNativeObject.Tag as TooltipInfo;
                // Still over the same item, so the cached bitmap is reused and only the tooltip's
                // activation is restored; no new image is fetched.
                if (tooltipInfo != null && baseItem == tooltipInfo.BaseItem)
                {
                    if (!_toolTipNativeObject.Active)
                        _toolTipNativeObject.Active = true;
                    return;
                }

                // The old bitmap is disposed before the Tag is cleared, so each TooltipInfo owns
                // exactly one bitmap and none is left undisposed when the hover target changes.
                if (tooltipInfo != null && tooltipInfo.Bitmap != null)
                    tooltipInfo.Bitmap.Dispose();

                _toolTipNativeObject.Tag = null;
                _toolTipNativeObject.Active = false;
                Bitmap bitmap = null;

                if ((projectGuid != Guid.Empty) && (rawObjPtr != IntPtr.Zero) && EnableTooltip)
                {
                    // The sink returns a native bitmap handle, or zero when it has no image for
                    // this object.
                    IntPtr tooltipImagePtr = Model.Instance.ComSink.GetTooltipRawImage(projectGuid, rawObjPtr);
                    if (tooltipImagePtr != IntPtr.Zero)
                    {
                        // Image.FromHbitmap copies the native bitmap into a managed Bitmap, so the
                        // handle can be released right after the conversion without affecting the
                        // copy.
                        bitmap = Image.FromHbitmap(tooltipImagePtr);
                        JVWorkspaceController.DeleteObject(tooltipImagePtr);
                    }
                    if (bitmap != null)
                    {
                        _toolTipNativeObject.Tag = new TooltipInfo(baseItem, bitmap);
                        _toolTipNativeObject.Active = true;
                    }
                }
                
                // The mouse-over notification is sent in every case: the hovered object when both
                // Guid and pointer are set, otherwise the empty values.
                var ctrlSink = JVWorkspaceController.Instance.ComSink;
                if (ctrlSink != null)
                {
                    if ((projectGuid != Guid.Empty) && (rawObjPtr != IntPtr.Zero))
                         ctrlSink.OnMouseOverObjectItem(projectGuid, rawObjPtr);
                    else ctrlSink.OnMouseOverObjectItem(Guid.Empty, IntPtr.Zero);
                }

            }
            catch (Exception ex)
            {
                // Failures are only traced as warnings and never rethrown. If the failure comes
                // after the Tag was cleared, the tooltip stays inactive until the next hover.
                if (baseItem != null)
                    Model.Instance.TraceEvent(JVTraceEventType.Warning, 0,
                        string.Format("Cannot get a tooltip image for {0} - {1}: {2}", baseItem.ObjectName, baseItem.ObjectID, ex.Message));
                else
                    Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, String.Format("Cannot get a tooltip image for unknown item: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Runs when the model closes a workspace and clears the cached tooltip image, so no image
        /// of a closed workspace stays attached to the tooltip.
        /// </summary>
        private void TooltipOnCloseWorkspace(object sender, WorkspaceCloseEventArgs e)
        {
            if (_toolTipNativeObject != null && _toolTipNativeObject.Tag is TooltipInfo)
            {
                TooltipInfo tooltipInfo = (TooltipInfo)_toolTipNativeObject.Tag;
                if (tooltipInfo != null) // Clear tooltip image
                    tooltipInfo.Clear();
            }
        }

        #endregion // Mouse event handling
        #endregion // Tooltip

        /// <summary>
        /// Registers the view with the controller, if one exists, and wires every node control
        /// before the tree becomes visible.
        /// </summary>
        public JVWorkspaceView()
        {
            InitializeComponent();
            if (JVWorkspaceController.Instance != null)
                JVWorkspaceController.Instance.AddView(this);

            // hook tree
            _treeView.RootNodeTagCreation += TreeViewRootNodeTagCreation;

            // Built from the tree's current font, so a later change to the tree font does not
            // update this copy.
            _boldFont = new Font(_treeView.Font.FontFamily, _treeView.Font.Size, FontStyle.Bold);

            // With VirtualMode set, values come only from the ValueNeeded handlers and edits go
            // back only through ValuePushed; nothing is read from node properties automatically.
            _nodeType.VirtualMode = true; // no auto creation of value
            _nodeType.IsEditEnabledValueNeeded += NodeType_IsEditEnabledValueNeeded;
            _nodeType.ValueNeeded += NodeType_ValueNeeded;
            _nodeType.ValuePushed += NodeType_ValuePushed;
            _nodeType.DrawText += OnNodeType_DrawText;

            _nodeName.VirtualMode = true; // no auto creation of value
            _nodeName.IsEditEnabledValueNeeded += NodeName_IsEditEnabledValueNeeded;
            _nodeName.ValueNeeded += NodeName_ValueNeeded;
            _nodeName.ValuePushed += NodeName_ValuePushed;
            _nodeName.DrawText += OnNodeName_DrawText;

            _nodeObjectID.VirtualMode = true; // no auto creation of value
            // Object IDs are entered without a sign, so negative IDs cannot be typed in this
            // column.
            _nodeObjectID.AllowNegativeSign = false;
            _nodeObjectID.ValueNeeded += NodeObjectID_ValueNeeded;
            _nodeObjectID.ValuePushed += NodeObjectID_ValuePushed;
            _nodeObjectID.IsEditEnabledValueNeeded += NodeObjectID_IsEditEnabledValueNeeded;
            _nodeObjectID.DrawText += OnNodeObjectID_DrawText;

            _nodePosition.DrawText += OnNodePosition_DrawText;
            _nodeSize.DrawText     += OnNodeSize_DrawText;

            treeColumnObjectID.Sortable = true;
            treeColumnObjectID.SortOrderChanged += TreeColumnObjectID_SortOrderChanged;
            treeColumnName.Sortable = true;
            treeColumnName.SortOrderChanged += TreeColumnName_SortOrderChanged;

            // Bookmark handlers are attached only when the tree exposes a bookmark node control.
            if (_treeView.NodeBookmark != null)
            {
                var bookmark = _treeView.NodeBookmark;
                bookmark.ValueNeeded += Bookmark_ValueNeeded;
                bookmark.ValuePushed += Bookmark_ValuePushed;
            }

            _nodeImage.ValueNeeded += NodeImage_ValueNeeded;

            _searchHelper = new JVTreeItemSearch(_treeView);
            _findObjectByBookmark = new JVFindObjectByBookmark();
            _treeView.MouseWheel += TreeViewMouseWheel;
            _treeView.BeforeModelChanged += TreeViewBeforeModelChanged;
            _treeView.AfterModelChanged += TreeViewAfterModelChanged;

            EnableTooltip = true;
            Model.Instance.OnCloseWorkspace += TooltipOnCloseWorkspace;

            // The tree stays hidden until a model is assigned; TreeViewAfterModelChanged shows it
            // once a non-null model arrives.
            _treeView.Visible = false;
        }

        /// <summary>
        /// Lets the outgoing model save the tree's state. This, together with the restore after the
        /// change, is what allows UpdateView and OnItemRemoved to replace the whole model without
        /// losing that state.
        /// </summary>
        private void TreeViewBeforeModelChanged(object sender, TreeViewAdvEventArgs e)
        {
            if (e != null && e.OldModel is JVWorkspaceViewTreeModel)
                (e.OldModel as JVWorkspaceViewTreeModel).SaveState(_treeView);
        }

        /// <summary>
        /// The new model restores the state saved from the old one, and the tree's visibility
        /// follows whether any model is set.
        /// </summary>
        private void TreeViewAfterModelChanged(object sender, TreeViewAdvEventArgs e)
        {
            if (e == null)
                return;
            if (e.NewModel is JVWorkspaceViewTreeModel)
                (e.NewModel as JVWorkspaceViewTreeModel).RestoreState(_treeView);
            _treeView.Visible = e.NewModel != null;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // SetToolTip registers this control with the tooltip so its Popup and Draw events
            // fire. The text itself is never shown, because the popup handler cancels when there
            // is no bitmap and the draw handler paints only the bitmap.
            _toolTipNativeObject.SetToolTip(this, "Only a Dummy-Text.");

            // Selection handling is unlocked only after loading, so selection changes made during
            // construction are covered by the lock.
            _lockOnSelectionChange = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The root node of the tree is tagged with the model singleton, so the top level of the
        /// tree is built from the model itself.
        /// </summary>
        protected object TreeViewRootNodeTagCreation(TreeViewAdv treeView)
        {
            return Model.Instance;
        }

        #region IJVWorkspaceView

        /// <summary>
        /// Created lazily on first access with every level enabled, and its output is routed to the
        /// shared TraceLoggerListener.
        /// </summary>
        public TraceSource TraceSource
        {
            get
            {
                if (_traceSource == null)
                {
                    _traceSource = new TraceSource("WorkspaceView");
                    _traceSource.Switch.Level = SourceLevels.All;
                    _traceSource.Listeners.Add(TraceLoggerListener.Instance);
                }
                return _traceSource;
            }
        }

        #region View update
        /// <summary>
        /// Calls from other threads are re-posted through the tree's BeginInvoke and run later on
        /// the UI thread; the caller does not wait for them.
        /// </summary>
        public void UpdateView(ViewUpdateHint hint)
        {
            if (InvokeRequired)
            {
                _treeView.BeginInvoke(new Action<ViewUpdateHint>(UpdateView), hint);
                return;
            }
            switch (hint)
            {
                case ViewUpdateHint.ProjectViewCreateNew:
                    {
                        // The earlier lock value is restored instead of false, so a rebuild that
                        // happens before OnLoad stays locked.
                        bool lockOnSelectionChange = _lockOnSelectionChange;
                        _lockOnSelectionChange = true;
                        _treeView.Model = new JVWorkspaceViewTreeModel(_treeView);
                        _lockOnSelectionChange = lockOnSelectionChange;
                        break;
                    }
                case ViewUpdateHint.CloseWorkspace:
                    {
                        // A null model hides the tree through TreeViewAfterModelChanged.
                        _treeView.Model = null;
                        break;
                    }
                case ViewUpdateHint.RedrawAll:
                    {
                        // focused item will be lost, because we start a new view.
                        // save actually selected item and try to set it after recreation
                        // if it couldn't be found select the parent item
                        JVItemBase itemToSelect = _treeView.SelectedNode != null ? _treeView.SelectedNode.Tag as JVItemBase : null;
                        _treeView.Model = new JVWorkspaceViewTreeModel(_treeView);
                        SelectNode(itemToSelect);
                        break;
                    }
            }
        }

        /// <summary>
        /// A null item is ignored. An item that is not a JVItemBase becomes a null tag in the
        /// search, and every node found for the item is reported to the model as changed so it is
        /// repainted.
        /// </summary>
        public void RedrawItem(IJVItemBase item)
        {
            if (item == null)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IJVItemBase>(RedrawItem), item);
                return;
            }
            List<TreeNodeAdv> foundNodes = _treeView.FindNodesByTag(item as JVItemBase);
            JVWorkspaceViewTreeModel model = _treeView.Model as JVWorkspaceViewTreeModel;
            if (model == null)
                return;
            model.OnNodesChanged(foundNodes);
        }

        public void SelectItem(IJVItemBase item)
        {
            if (InvokeRequired)
            {
                _treeView.BeginInvoke(new Action<IJVItemBase>(SelectItem), item);
                return;
            }
            // The selection is cleared first, then each node tagged with the item is assigned in
            // turn, so with several matches the last one ends up as SelectedNode; with no match
            // nothing is selected.
            _treeView.SelectedNode = null;
            foreach (TreeNodeAdv node in _treeView.FindNodesByTag(item))
            {
                _treeView.SelectedNode = node;
            }
        }

        public void Redraw()
        {
            if (InvokeRequired)
            {
                _treeView.BeginInvoke(new Action(Redraw));
                return;
            }
            _treeView.Refresh();
        }

        #endregion

        #region Item Added / Removed
        /// <summary>
        /// Items that are not JVItemBase are dropped before marshalling to the UI thread. The
        /// parent node is reloaded and expanded; for a project parent its VisuFolder node is
        /// expanded as well.
        /// </summary>
        public void OnItemAdded(IJVItemBase newItem)
        {
            if (!(newItem is JVItemBase))
                return;

            if (InvokeRequired)
            {
                _treeView.BeginInvoke(new Action<IJVItemBase>(OnItemAdded), newItem);
                return;
            }

            // save the added item to select it after the tree got reloaded
            // and delay the select after load
            IJVItemBase itemRef = ((newItem as JVItemBase).Parent as JVWorkspaceItemBase);
            _lastAddedItem = newItem;

            foreach (TreeNodeAdv parentNode in _treeView.FindNodesByTag(itemRef))
            {
                _treeView.ReloadChildren(parentNode);
                parentNode.IsExpanded = true;
                if (itemRef is JVProjectItem)
                {
                    TreeNodeAdv visuFolder = _treeView.FindNodeByTag((itemRef as JVProjectItem).VisuFolderItem);
                    if (visuFolder != null)
                        visuFolder.IsExpanded = true;
                }
            }
            // The selection is delayed, 250 ms by default, so the reloaded children exist before
            // the new item is searched for.
            AsyncSelectNode(_lastAddedItem, null);
        }

        /// <summary>
        /// Delayed selection of an item.
        /// </summary>
        /// <param name="itemNewSelection">Item to be selected.</param>
        /// <param name="itemParent">Item to be selected if itemNewSelection does not exist.</param>
        /// <param name="nDelay">Delay</param>
        /// <remarks>Event-driven approach.</remarks>
        protected void AsyncSelectNode(IJVItemBase itemNewSelection, IJVItemBase itemParent = null, int nDelay = 250)
        {
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer();
            oTimer.Interval = nDelay;
            oTimer.Enabled = true;
            oTimer.Tick += (s, e) =>
            {
                oTimer.Enabled = false;
                SelectNode(itemNewSelection, itemParent);
            };
        }

        /// <summary>
        /// Fallback order is the new selection, then the parent, then the root. Example: a removed
        /// item's replacement that is null, with a parent whose node exists, selects that parent;
        /// if neither node is found, the root is selected. Focus is taken at the end, except on the
        /// early return when both arguments are null.
        /// </summary>
        protected void SelectNode(IJVItemBase itemNewSelection, IJVItemBase itemParent = null)
        {
            if (itemNewSelection == null)
                itemNewSelection = itemParent;
            if (itemNewSelection == null)
            {
                _treeView.SelectedNode = _treeView.Root;
                return;
            }
            List<TreeNodeAdv> foundNodes = _treeView.FindNodesByTag(itemNewSelection);
            if (foundNodes.Count > 0)
            {
                _treeView.SelectedNode = foundNodes[0];
            }
            else if (itemParent != null)
            {
                foundNodes = _treeView.FindNodesByTag(itemParent);
                if (foundNodes.Count > 0)
                {
                    _treeView.SelectedNode = foundNodes[0];
                }
                else
                {
                    _treeView.SelectedNode = _treeView.Root;
                }
            }
            else
            {
                _treeView.SelectedNode = _treeView.Root;
            }
            Focus();
        }

        /// <summary>
        /// Removal rebuilds the whole model and then selects the suggested item, or its parent,
        /// after the timer delay.
        /// </summary>
        public void OnItemRemoved(IJVItemBase itemParent, IJVItemBase itemNewSelection)
        {
            if (InvokeRequired)
            {
                _treeView.BeginInvoke(new Action<IJVItemBase, IJVItemBase>(OnItemRemoved), itemParent, itemNewSelection);
                return;
            }

            _treeView.Model = new JVWorkspaceViewTreeModel(_treeView); // workaround for missing RefreshNode method in TreeViewAdv control
            AsyncSelectNode(itemNewSelection, itemParent);
        }

        #endregion

        /// <summary>
        /// Collapses every node and then re-expands the root's first child when it holds the
        /// workspace item, so the workspace stays open while everything below it is collapsed.
        /// </summary>
        public void OnCollapseAll()
        {
            if (this.InvokeRequired)
            {
                _treeView.BeginInvoke(new Action(OnCollapseAll));
                return;
            }

            // Expand workspace node again
            _treeView.CollapseAll();
            if (_treeView.Root != null && _treeView.Root.Children.Count > 0)
            {
                // The first child of the root is the workspace node; only that node
                // is re-expanded after collapsing everything.
                TreeNodeAdv rootWorkspaceNode = _treeView.Root.Children[0];
                if (rootWorkspaceNode.Tag is JVWorkspaceItem)
                    rootWorkspaceNode.Expand();
            }
        }
        #endregion // IJVWorkspaceView


    }
}
