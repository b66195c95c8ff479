/*
 * A WinForms control that lists trace messages in a multi-column tree view backed by a
 * TraceLoggerModel. The model turns each listener item into a row and tells the tree about it;
 * this control listens to the same listener event so it can keep the selection on the newest row.
 * The listener subscription is made when the control loads and removed in Dispose. A context menu
 * copies the selected rows, clears the list or selects every row, and its items are enabled or
 * disabled each time it opens.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.ViewClasses.Tracing
{
    /// <summary>
    ///     Tracing control
    /// </summary>
    public class TraceLoggerControl : UserControl
    {
        /// <summary>
        /// Building the model also subscribes it to the listener, so it collects items even before
        /// the tree view is attached.
        /// </summary>
        private readonly TraceLoggerModel _model = new TraceLoggerModel();
        private IContainer components;
        private TreeViewAdv _treeViewAdv;
        private TreeColumn treeColumn_Icon;
        private TreeColumn treeColumn_LogLine;
        private TreeColumn treeColumnMessage;
        private NodeIcon nodeIcon;
        private NodeIntegerTextBox nodeInteger_tracePos;
        private NodeTextBox nodeTextBox_Message;
        private TreeColumn treeColumn_Source;
        private NodeTextBox nodeTextBox_Source;
        private ContextMenuStrip _contextMenuStripSelectAll;
        private ToolStripMenuItem _toolStripMenuItemCopy;
        private ToolStripMenuItem _toolStripMenuItemClear;
        private ToolStripMenuItem _toolStripMenuSelectAll;

        /// <summary>
        ///     Constructor
        /// </summary>
        public TraceLoggerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Occurs when the control is loaded.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The link goes both ways: the model needs TreeView to post work to the UI thread and
            // to raise insert and remove events for the root path.
            _treeViewAdv.Model = _model;
            _model.TreeView = _treeViewAdv;

            TraceLoggerListener.Instance.OnAddItemHandler += Instance_OnAddItemHandler;
        }

        private void Instance_OnAddItemHandler(object sender, object o)
        {
            if (InvokeRequired)
            {
                // Posts the call to the UI thread and returns; the posted call runs this method
                // again with InvokeRequired false.
                BeginInvoke(new Action<object, object>(Instance_OnAddItemHandler), sender, o);
                return;
            }

            var nodeCount = _treeViewAdv.Root.Children.Count;
            var selectedNodeCount = _treeViewAdv.SelectedNode == null ? -1 : _treeViewAdv.SelectedNode.Index;
            // This expects the new row to be counted already, so the last row before the insert
            // sits at nodeCount - 2. Example: with 5 rows and index 3 selected, the selection was
            // on the newest row, so it moves to index 4.
            var lastItemIsSelected = selectedNodeCount == nodeCount - 2;

            if (nodeCount > 0)
            {
                // With no selection or the previous last row selected, the newest row is selected
                // and scrolled into view, so the list follows new messages.
                if ((selectedNodeCount < 0) || lastItemIsSelected)
                {
                    _treeViewAdv.SelectedNode = _treeViewAdv.Root.Children[nodeCount - 1];
                    _treeViewAdv.EnsureVisible(_treeViewAdv.SelectedNode);
                }
                else if ((selectedNodeCount > 0) && (selectedNodeCount < nodeCount))
                {
                    _treeViewAdv.SelectedNode = _treeViewAdv.Root.Children[selectedNodeCount];
                }
            }

            _treeViewAdv.UpdateScrollBars();
            _treeViewAdv.Update();
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
        }

        // Event handler for the right click popup menu's "Copy" sub-menu item

        private void _toolStripMenuItemCopy_Click(object sender, EventArgs e)
        {
            // Accumulate a string of the selected items
            var sb = new StringBuilder();
            foreach (TreeNodeAdv treeNodeAdv in _treeViewAdv.SelectedNodes)
            {
                if (treeNodeAdv.Tag is TraceLoggerControlItem tracingControlItem)
                {
                    // Each row becomes "TracePos<tab>Description" plus a newline. Descriptions
                    // have their tabs already replaced by spaces, so the tab only separates the
                    // two fields.
                    sb.AppendFormat("{0}\t{1}\n", tracingControlItem.TracePos, tracingControlItem.Description);
                }
            }

            // Save the string to the clipboard
            Clipboard.SetText(sb.ToString().Trim('\n'));
        }

        // Event handler for the right click popup menu's "Clear" sub-menu item

        private void _toolStripMenuItemClear_Click(object sender, EventArgs e)
        {
            // The model empties its list and raises NodesRemoved. Because TracePos is taken from
            // the list count, numbering starts again at 0.
            _model.ClearTraceLoggerItems();
        }

        private void _toolStripMenuItemSelectAll_Click(object sender, EventArgs e)
        {
            // BeginUpdate and EndUpdate group the selection changes into one repaint.
            _treeViewAdv.BeginUpdate();
            foreach (var treeNodeAdv in _model.TreeView.Root.Nodes)
            {
                treeNodeAdv.IsSelected = true;
            }

            _treeViewAdv.EndUpdate();
        }

// Event handler for the right click popup menu instantiation

        private void _contextMenuStripPopUp_Opening(object sender, CancelEventArgs e)
        {
            _toolStripMenuItemClear.Enabled = _model.TreeView.Root.Nodes.Count > 0;
            _toolStripMenuSelectAll.Enabled = _model.TreeView.Root.Nodes.Count > 0;
            // Copy needs a selection, because Clipboard.SetText rejects an empty string.
            _toolStripMenuItemCopy.Enabled = _model.TreeView.SelectedNodes.Count > 0;
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes so the listener holds no reference to this control after it is
                // disposed.
                TraceLoggerListener.Instance.OnAddItemHandler -= Instance_OnAddItemHandler;
            }

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each column's node control reads a TraceLoggerControlItem property named by
        /// DataPropertyName: Image, TracePos, Description or Source. The Source column is hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _contextMenuStripSelectAll = new ContextMenuStrip(components);
            _toolStripMenuItemCopy = new ToolStripMenuItem();
            _toolStripMenuItemClear = new ToolStripMenuItem();
            _toolStripMenuSelectAll = new ToolStripMenuItem();
            _treeViewAdv = new TreeViewAdv();
            treeColumn_Icon = new TreeColumn();
            treeColumn_LogLine = new TreeColumn();
            treeColumnMessage = new TreeColumn();
            treeColumn_Source = new TreeColumn();
            nodeIcon = new NodeIcon();
            nodeInteger_tracePos = new NodeIntegerTextBox();
            nodeTextBox_Message = new NodeTextBox();
            nodeTextBox_Source = new NodeTextBox();
            _contextMenuStripSelectAll.SuspendLayout();
            SuspendLayout();
            // 
            // _contextMenuStripSelectAll
            // 
            _contextMenuStripSelectAll.Items.AddRange(new ToolStripItem[]
            {
                _toolStripMenuItemCopy,
                _toolStripMenuItemClear,
                _toolStripMenuSelectAll
            });
            _contextMenuStripSelectAll.Name = "_contextMenuStripPopUp";
            _contextMenuStripSelectAll.Size = new Size(153, 92);
            _contextMenuStripSelectAll.Opening += _contextMenuStripPopUp_Opening;
            // 
            // _toolStripMenuItemCopy
            // 
            _toolStripMenuItemCopy.Image = Properties.Resources.EditCopy;
            _toolStripMenuItemCopy.Name = "_toolStripMenuItemCopy";
            _toolStripMenuItemCopy.Size = new Size(152, 22);
            _toolStripMenuItemCopy.Text = "&Copy";
            _toolStripMenuItemCopy.Click += _toolStripMenuItemCopy_Click;
            // 
            // _toolStripMenuItemClear
            // 
            _toolStripMenuItemClear.Image = Properties.Resources.EditDeleteAllLines;
            _toolStripMenuItemClear.Name = "_toolStripMenuItemClear";
            _toolStripMenuItemClear.Size = new Size(152, 22);
            _toolStripMenuItemClear.Text = "C&lear";
            _toolStripMenuItemClear.Click += _toolStripMenuItemClear_Click;
            // 
            // _toolStripMenuSelectAll
            // 
            _toolStripMenuSelectAll.Name = "_toolStripMenuSelectAll";
            _toolStripMenuSelectAll.Size = new Size(152, 22);
            _toolStripMenuSelectAll.Text = "Select all";
            _toolStripMenuSelectAll.Click += _toolStripMenuItemSelectAll_Click;
            // 
            // _treeViewAdv
            // 
            _treeViewAdv.BackColor = SystemColors.Window;
            _treeViewAdv.BorderStyle = BorderStyle.None;
            _treeViewAdv.Columns.Add(treeColumn_Icon);
            _treeViewAdv.Columns.Add(treeColumn_LogLine);
            _treeViewAdv.Columns.Add(treeColumnMessage);
            _treeViewAdv.Columns.Add(treeColumn_Source);
            _treeViewAdv.ContextMenuStrip = _contextMenuStripSelectAll;
            _treeViewAdv.DefaultToolTipProvider = null;
            _treeViewAdv.Dock = DockStyle.Fill;
            _treeViewAdv.DragDropMarkColor = Color.Black;
            _treeViewAdv.FullRowSelect = true;
            _treeViewAdv.KeepNodesExpanded = true;
            _treeViewAdv.LineColor = SystemColors.ControlDark;
            _treeViewAdv.Location = new Point(0, 0);
            _treeViewAdv.Model = null;
            _treeViewAdv.Name = "_treeViewAdv";
            _treeViewAdv.NodeControls.Add(nodeIcon);
            _treeViewAdv.NodeControls.Add(nodeInteger_tracePos);
            _treeViewAdv.NodeControls.Add(nodeTextBox_Message);
            _treeViewAdv.NodeControls.Add(nodeTextBox_Source);
            _treeViewAdv.ScrollPosition = new Point(0, 0);
            _treeViewAdv.SelectedNode = null;
            _treeViewAdv.SelectionMode = TreeSelectionMode.Multi;
            _treeViewAdv.ShowLines = false;
            _treeViewAdv.ShowNodeToolTips = true;
            _treeViewAdv.ShowPlusMinus = false;
            _treeViewAdv.Size = new Size(740, 250);
            _treeViewAdv.TabIndex = 0;
            _treeViewAdv.Text = "tracingTreeView";
            _treeViewAdv.UseColumns = true;
            _treeViewAdv.SizeChanged += OnSizeChanged;
            // 
            // treeColumn_Icon
            // 
            treeColumn_Icon.Header = "";
            treeColumn_Icon.MaxColumnWidth = 30;
            treeColumn_Icon.MinColumnWidth = 20;
            treeColumn_Icon.SortOrder = SortOrder.None;
            treeColumn_Icon.TooltipText = null;
            treeColumn_Icon.Width = 20;
            // 
            // treeColumn_LogLine
            // 
            treeColumn_LogLine.Header = "";
            treeColumn_LogLine.MaxColumnWidth = 20;
            treeColumn_LogLine.MinColumnWidth = 20;
            treeColumn_LogLine.SortOrder = SortOrder.None;
            treeColumn_LogLine.TooltipText = null;
            treeColumn_LogLine.Width = 20;
            // 
            // treeColumnMessage
            // 
            treeColumnMessage.Header = "Description";
            treeColumnMessage.SortOrder = SortOrder.None;
            treeColumnMessage.TooltipText = null;
            treeColumnMessage.Width = 700;
            // 
            // treeColumn_Source
            // 
            treeColumn_Source.Header = "Source";
            treeColumn_Source.IsVisible = false;
            treeColumn_Source.SortOrder = SortOrder.None;
            treeColumn_Source.TooltipText = null;
            treeColumn_Source.Width = 100;
            // 
            // nodeIcon
            // 
            nodeIcon.DataPropertyName = "Image";
            nodeIcon.FixedSize = false;
            nodeIcon.LeftMargin = 1;
            nodeIcon.ParentColumn = treeColumn_Icon;
            // 
            // nodeInteger_tracePos
            // 
            nodeInteger_tracePos.DataPropertyName = "TracePos";
            nodeInteger_tracePos.EditEnabled = false;
            nodeInteger_tracePos.FixedSize = false;
            nodeInteger_tracePos.IncrementalSearchEnabled = true;
            nodeInteger_tracePos.LeftMargin = 3;
            nodeInteger_tracePos.ParentColumn = treeColumn_LogLine;
            // 
            // nodeTextBox_Message
            // 
            nodeTextBox_Message.DataPropertyName = "Description";
            nodeTextBox_Message.EditEnabled = false;
            nodeTextBox_Message.FixedSize = false;
            nodeTextBox_Message.IncrementalSearchEnabled = true;
            nodeTextBox_Message.LeftMargin = 3;
            nodeTextBox_Message.ParentColumn = treeColumnMessage;
            // 
            // nodeTextBox_Source
            // 
            nodeTextBox_Source.DataPropertyName = "Source";
            nodeTextBox_Source.EditEnabled = false;
            nodeTextBox_Source.FixedSize = false;
            nodeTextBox_Source.IncrementalSearchEnabled = true;
            nodeTextBox_Source.LeftMargin = 3;
            nodeTextBox_Source.ParentColumn = treeColumn_Source;
            // 
            // TraceLoggerControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_treeViewAdv);
            Name = "TraceLoggerControl";
            Size = new Size(740, 250);
            SizeChanged += OnSizeChanged;
            _contextMenuStripSelectAll.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
