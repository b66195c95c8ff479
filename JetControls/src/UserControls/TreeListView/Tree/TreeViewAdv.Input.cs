/*
 * Routes the tree's mouse, keyboard and drag-and-drop input and runs the in-place editors. Every
 * mouse event is passed to the current InputState object, which calls back into CreateMouseArgs,
 * SelectOnMouseDown and UpdateHotControl to hit-test, change the selection and move the hot
 * control. Keys move the current node by its row index in the row map, and typed characters run an
 * incremental search over the row labels. Drag events work out a DropPosition for handlers to
 * read. DisplayEditor places an editor control over a cell and HideEditor applies or drops its
 * value; _hidingEditor keeps HideEditor from running inside itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	// Mouse, keyboard, drag and drop, tooltips and the in-place editors.
	public partial class TreeViewAdv
	{
		/// <summary>
		/// Receives every mouse event below; ChangeInput swaps it and the constructor starts it as
		/// a NormalInputState.
		/// </summary>
		private InputState _input;
		/// <summary>
		/// The node control under the mouse. It is compared by node and control, so enter and leave
		/// are sent only when the pointer crosses into another cell.
		/// </summary>
		private NodeControlInfo _hotInfo = NodeControlInfo.Empty;
		private DropPosition _dropPosition;
		private bool _dragging;
		private ToolTip _toolTip;
		/// <summary>
		/// The text last given to the tooltip, null for none; an unchanged text skips SetToolTip.
		/// </summary>
		private string _toolTipText;
		/// <summary>
		/// Characters typed so far in the current incremental search; _lastSearchKey holds when the
		/// last one arrived.
		/// </summary>
		private string _searchText = string.Empty;
		private DateTime _lastSearchKey = DateTime.MinValue;

		private Control _currentEditor;
		private EditableControl _currentEditorOwner;
		private TreeNodeAdv _editingNode;
		/// <summary>
		/// True while HideEditor runs. Removing the editor can move the focus and raise its
		/// LostFocus, and this flag stops that from calling HideEditor again.
		/// </summary>
		private bool _hidingEditor;

		#region Mouse

		internal void ChangeInput(InputState input)
		{
			_input = input;
		}

		internal TreeNodeAdvMouseEventArgs CreateMouseArgs(MouseEventArgs e)
		{
			NodeControlInfo info = GetNodeControlInfoAt(e.Location);
			TreeNodeAdvMouseEventArgs args = new TreeNodeAdvMouseEventArgs(e);
			args.ViewLocation = ToViewLocation(e.Location);
			args.ModifierKeys = ModifierKeys;
			args.Node = info.Node;
			args.Control = info.Control;
			args.ControlBounds = info.Bounds;
			// True only when the pressed node was already the single selected node and the current
			// node, so an input state can tell such a press from one that changes the selection.
			args.NodeWasSelected = info.Node != null && info.Node.IsSelected && _selection.Count == 1 && info.Node == _currentNode;
			return args;
		}

		/// <summary>
		/// Overload for calls into node controls that already hold a hit-test result;
		/// NodeWasSelected stays at its default here.
		/// </summary>
		private TreeNodeAdvMouseEventArgs CreateMouseArgs(NodeControlInfo info, MouseEventArgs e)
		{
			TreeNodeAdvMouseEventArgs args = new TreeNodeAdvMouseEventArgs(e);
			args.ViewLocation = ToViewLocation(e.Location);
			args.ModifierKeys = ModifierKeys;
			args.Node = info.Node;
			args.Control = info.Control;
			args.ControlBounds = info.Bounds;
			return args;
		}

		/// <summary>
		/// Changes the selection for a press on a node. Returns the node to select alone when the
		/// button comes up, for a plain press on a node of a multi-selection (which may start a
		/// drag of all of them).
		/// </summary>
		internal TreeNodeAdv SelectOnMouseDown(TreeNodeAdvMouseEventArgs args)
		{
			TreeNodeAdv node = args.Node;
			bool control = (args.ModifierKeys & Keys.Control) != 0;
			bool shift = (args.ModifierKeys & Keys.Shift) != 0;
			// With any button but the left, pressing a node that is already selected keeps the
			// whole selection and only moves the current node.
			if (args.Button != MouseButtons.Left)
			{
				if (!node.IsSelected)
					SelectOnly(node);
				else
					SetCurrentNode(node);
				return null;
			}
			// In Single mode Control and Shift are ignored and every press behaves as a plain
			// click.
			if (SelectionMode == TreeSelectionMode.Single || (!control && !shift))
			{
				// Example: three nodes are selected and one is pressed with no modifier. The
				// selection is kept so a drag can carry all three, and the node is returned to be
				// made the only selection when the button comes up.
				if (node.IsSelected && _selection.Count > 1)
				{
					SetCurrentNode(node);
					return node;
				}
				SelectOnly(node);
			}
			else if (control)
			{
				if (node.IsSelected)
					RemoveFromSelection(node);
				else
					AddToSelection(node);
				// The anchor moves even when the press deselects the node, so a following
				// Shift-press builds its range from here.
				_selectionAnchor = node;
				SetCurrentNode(node);
			}
			else
			{
				SelectRange(node);
			}
			return null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The tree does not take the focus while the in-place editor holds it, so the press
			// does not by itself raise the editor's LostFocus.
			if (!Focused && CanFocus && !(_currentEditor != null && _currentEditor.ContainsFocus))
				Focus();
			base.OnMouseDown(e);
			_input.MouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_input.MouseUp(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			_input.MouseMove(e);
			// The cursor is only changed while no button is held. It becomes VSplit over a column
			// edge inside the header band.
			if (e.Button == MouseButtons.None)
				Cursor = UseColumns && e.Y < ColumnHeaderHeight && GetColumnEdgeAt(e.X) != null ? Cursors.VSplit : Cursors.Default;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			_input.MouseDoubleClick(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// An empty info makes SetHotControl send OnMouseLeave to the last hot control; the
			// dummy arguments place the mouse at (-1,-1).
			SetHotControl(NodeControlInfo.Empty, new MouseEventArgs(MouseButtons.None, 0, -1, -1, 0));
		}

		/// <summary>
		/// Tells node controls when the mouse enters, moves over and leaves them, and updates the
		/// tooltip.
		/// </summary>
		internal void UpdateHotControl(MouseEventArgs e)
		{
			NodeControlInfo info = GetNodeControlInfoAt(e.Location);
			SetHotControl(info, e);
			// The hot control gets every move, not only the first one after entering.
			if (info.Control != null)
				info.Control.OnMouseMove(CreateMouseArgs(info, e));
			UpdateToolTip(info, e);
		}

		private void SetHotControl(NodeControlInfo info, MouseEventArgs e)
		{
			// The pointer is still over the same cell, so there is nothing to send.
			if (info.Node == _hotInfo.Node && info.Control == _hotInfo.Control)
				return;
			NodeControlInfo old = _hotInfo;
			_hotInfo = info;
			// Leave is only sent for a real cell, one that has both a node and a control.
			if (old.Control != null && old.Node != null)
				old.Control.OnMouseLeave(CreateMouseArgs(old, e));
			if (info.Control != null)
				info.Control.OnMouseEnter(CreateMouseArgs(info, e));
		}

		/// <summary>
		/// With ShowNodeToolTips: a header shows its column's TooltipText, a cell the
		/// DefaultToolTipProvider's text or else its own text when the cell cuts it off.
		/// </summary>
		private void UpdateToolTip(NodeControlInfo info, MouseEventArgs e)
		{
			if (!ShowNodeToolTips)
				return;
			string text = null;
			// The header band is checked first. ColumnHeaderHeight is 0 without columns, so this
			// branch is then never taken.
			if (UseColumns && e.Y < ColumnHeaderHeight)
			{
				TreeColumn column = GetColumnAt(e.X);
				text = column != null ? column.TooltipText : null;
			}
			else if (info.Node != null && info.Control != null)
			{
				if (DefaultToolTipProvider != null)
					text = DefaultToolTipProvider.GetToolTip(info.Node, info.Control);
				BaseTextControl textControl = info.Control as BaseTextControl;
				if (text == null && textControl != null)
				{
					string label = textControl.GetLabel(info.Node);
					DrawContext context = new DrawContext();
					context.Bounds = info.Bounds;
					// The label is measured in the control's font against the control's bounds in
					// the cell. Example: a label 120 px wide in a cell 80 px wide gets the full
					// label as its tooltip.
					if (TextRenderer.MeasureText(label, textControl.Font).Width > textControl.GetBounds(info.Node, context).Width)
						text = label;
				}
			}
			if (text == _toolTipText)
				return;
			_toolTipText = text;
			// The ToolTip is made when the first text needs showing; passing an empty string
			// removes the tip.
			if (_toolTip == null)
				_toolTip = new ToolTip();
			_toolTip.SetToolTip(this, text ?? string.Empty);
		}

		#endregion

		#region Keyboard

		/// <summary>
		/// Arrow, Home, End and page keys are treated as dialog navigation keys by default;
		/// returning true makes them reach OnKeyDown.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageUp:
				case Keys.PageDown:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			TreeNodeAdv current = _currentNode;
			// The row is -1 when there is no current node or the node is not in the visible rows.
			int row = GetRowOf(current);
			// At least 1, so PageUp and PageDown always move even before the layout knows a page
			// size.
			int pageRows = Math.Max(_rowLayout.PageRowCount, 1);
			switch (e.KeyCode)
			{
				case Keys.Up:
					// With no current row, Up goes to row 0; Down from -1 also lands on row 0.
					MoveToRow(row < 0 ? 0 : row - 1, e.Shift);
					break;
				case Keys.Down:
					MoveToRow(row + 1, e.Shift);
					break;
				case Keys.PageUp:
					MoveToRow(Math.Max(row - pageRows, 0), e.Shift);
					break;
				case Keys.PageDown:
					// On an empty tree this asks for row -1, which MoveToRow ignores.
					MoveToRow(Math.Min(row + pageRows, RowCount - 1), e.Shift);
					break;
				case Keys.Home:
					MoveToRow(0, e.Shift);
					break;
				case Keys.End:
					MoveToRow(RowCount - 1, e.Shift);
					break;
				case Keys.Left:
					if (current == null)
						return;
					// The first Left collapses the node, a second one moves to its parent.
					// Top-level nodes have the hidden root as parent, so they stop here.
					if (current.IsExpanded && current.CanExpand)
						current.IsExpanded = false;
					else if (current.Parent != null && current.Parent != _root)
						SelectedNode = current.Parent;
					break;
				case Keys.Right:
					if (current == null)
						return;
					// The first Right expands the node, a second one moves to its first child.
					if (!current.IsExpanded && current.CanExpand)
						current.IsExpanded = true;
					else if (current.Nodes.Count > 0)
						SelectedNode = current.Nodes[0];
					break;
				case Keys.Add:
					if (current != null)
						current.IsExpanded = true;
					break;
				case Keys.Subtract:
					if (current != null)
						current.IsExpanded = false;
					break;
				case Keys.Multiply:
					if (current != null)
						current.ExpandAll();
					break;
				// Any other key is left unhandled for the caller.
				default:
					return;
			}
			e.Handled = true;
		}

		private void MoveToRow(int row, bool extend)
		{
			// Rows out of range give null, and then nothing changes.
			TreeNodeAdv node = GetNodeInRow(row);
			if (node == null)
				return;
			// Shift extends the selection from the anchor, except in Single mode.
			if (extend && SelectionMode != TreeSelectionMode.Single)
				SelectRange(node);
			else
				SelectOnly(node);
			ScrollTo(node);
		}

		/// <summary>
		/// Typed characters select the next row whose text (of a control with
		/// IncrementalSearchEnabled) starts with them; a pause of a second starts a new search.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || char.IsControl(e.KeyChar))
				return;
			DateTime now = DateTime.Now;
			// Example: typing "a" then "b" within a second searches "ab"; after a pause of more
			// than a second, "c" starts a new search for "c".
			_searchText = (now - _lastSearchKey).TotalSeconds > 1 ? e.KeyChar.ToString() : _searchText + e.KeyChar;
			_lastSearchKey = now;

			int count = RowCount;
			// A new one-letter search starts at the row after the current one, so pressing the
			// same letter again steps through the matches. A longer text starts at the current
			// row, so that row can keep matching as the text grows.
			int start = Math.Max(GetRowOf(_currentNode), 0);
			if (_searchText.Length == 1)
				start++;
			for (int i = 0; i < count; i++)
			{
				// The modulo wraps past the last row to the top, so each row is tried exactly
				// once. With no rows the loop does not run.
				TreeNodeAdv node = _rowMap[(start + i) % count];
				foreach (NodeControl control in _controls)
				{
					BaseTextControl textControl = control as BaseTextControl;
					if (textControl == null || !textControl.IncrementalSearchEnabled)
						continue;
					// The first search-enabled control in the row whose label matches wins, and
					// the search ends there.
					if (textControl.GetLabel(node).StartsWith(_searchText, StringComparison.CurrentCultureIgnoreCase))
					{
						SelectOnly(node);
						ScrollTo(node);
						e.Handled = true;
						return;
					}
				}
			}
		}

		#endregion

		#region Drag and drop

		/// <summary>
		/// Where the dragged data would be dropped; set before DragEnter/DragOver are raised.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DropPosition DropPosition
		{
			get { return _dropPosition; }
		}

		/// <summary>
		/// Drags the selected nodes as a List&lt;TreeNodeAdv&gt;.
		/// </summary>
		public void DoDragDropSelectedNodes(DragDropEffects allowedEffects)
		{
			// Nothing is dragged when the selection is empty.
			if (_selection.Count == 0)
				return;
			// The list is a copy, so later selection changes do not change the dragged data.
			DoDragDrop(new List<TreeNodeAdv>(_selection), allowedEffects);
		}

		private void SetDropPosition(DragEventArgs e)
		{
			// e.X and e.Y are screen coordinates.
			Point point = PointToClient(new Point(e.X, e.Y));
			TreeNodeAdv node = GetNodeAt(point);
			DropPosition position = new DropPosition();
			position.Node = node;
			position.Position = NodePosition.Inside;
			if (node != null)
			{
				// This is the pointer's height inside its row, taking the row's top as row ×
				// RowHeight in the coordinates ToViewLocation returns. With RowHeight 16, offsets
				// 0 to 3 give Before, 4 to 12 give Inside and 13 to 15 give After.
				int offset = ToViewLocation(point).Y - GetRowOf(node) * RowHeight;
				if (offset < RowHeight / 4)
					position.Position = NodePosition.Before;
				else if (offset > RowHeight * 3 / 4)
					position.Position = NodePosition.After;
			}
			_dropPosition = position;

			// Within half a row of the top or bottom edge, each drag event scrolls by one row, so
			// rows off screen can still be reached as targets.
			if (point.Y < ColumnHeaderHeight + RowHeight / 2 && _firstVisibleRow > 0)
				SetFirstVisibleRow(_firstVisibleRow - 1);
			else if (point.Y > DisplayRectangle.Height - RowHeight / 2)
				SetFirstVisibleRow(_firstVisibleRow + 1);
		}

		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			_dragging = true;
			SetDropPosition(drgevent);
			base.OnDragEnter(drgevent);
			Invalidate();
		}

		protected override void OnDragOver(DragEventArgs drgevent)
		{
			_dragging = true;
			SetDropPosition(drgevent);
			base.OnDragOver(drgevent);
			Invalidate();
		}

		protected override void OnDragLeave(EventArgs e)
		{
			_dragging = false;
			base.OnDragLeave(e);
			Invalidate();
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			// The position is worked out again so DragDrop handlers see the drop point; after they
			// run, it is reset to an empty DropPosition.
			SetDropPosition(drgevent);
			base.OnDragDrop(drgevent);
			_dragging = false;
			_dropPosition = new DropPosition();
			Invalidate();
		}

		#endregion

		#region Editors

		[System.ComponentModel.Browsable(false)]
		public Control CurrentEditor
		{
			get { return _currentEditor; }
		}

		[System.ComponentModel.Browsable(false)]
		public EditableControl CurrentEditorOwner
		{
			get { return _currentEditorOwner; }
		}

		/// <summary>
		/// Opens owner's editor over its cell in node's row. Enter or leaving the editor applies,
		/// Escape cancels.
		/// </summary>
		internal void DisplayEditor(EditableControl owner, TreeNodeAdv node)
		{
			// Any editor that is already open is applied and closed first.
			HideEditor(true);
			EnsureVisible(node);
			Rectangle cell = GetControlClientBounds(node, owner);
			// If the cell has no area there is nothing to place an editor over.
			if (cell.Width <= 0 || cell.Height <= 0)
				return;
			// The current node moves even if the owner then returns no editor.
			SetCurrentNode(node);
			Control editor = owner.CreateEditorInternal(node);
			if (editor == null)
				return;

			DrawContext drawContext = CreateMeasureContext();
			drawContext.Bounds = cell;
			drawContext.CurrentEditorOwner = owner;
			EditorContext context = new EditorContext();
			context.CurrentNode = node;
			context.Editor = editor;
			context.Owner = owner;
			context.Bounds = owner.GetBounds(node, drawContext);
			context.DrawContext = drawContext;
			Size size = owner.CalculateEditorSizeInternal(context);
			// The measuring graphics is only needed to compute the size, so it is disposed here.
			drawContext.Graphics.Dispose();

			_currentEditor = editor;
			_currentEditorOwner = owner;
			_editingNode = node;
			// The editor sits at the owner's bounds within the cell, at the size the owner
			// computed.
			editor.Bounds = new Rectangle(context.Bounds.Location, size);
			editor.KeyDown += EditorKeyDown;
			editor.LostFocus += EditorLostFocus;
			// The direct children are hooked too, so focus leaving a compound editor from one of
			// its parts is also seen.
			foreach (Control child in editor.Controls)
				child.LostFocus += EditorLostFocus;
			Controls.Add(editor);
			editor.BringToFront();
			editor.Focus();
			TextBox textBox = editor as TextBox;
			// The text starts selected, so typing replaces it.
			if (textBox != null)
				textBox.SelectAll();
			Invalidate();
		}

		/// <summary>
		/// Closes the open editor, first storing its value when applyChanges is set.
		/// </summary>
		internal void HideEditor(bool applyChanges)
		{
			// Returns at once when no editor is open or HideEditor is already running, so callers
			// may call it at any time.
			if (_currentEditor == null || _hidingEditor)
				return;
			_hidingEditor = true;
			Control editor = _currentEditor;
			EditableControl owner = _currentEditorOwner;
			TreeNodeAdv node = _editingNode;
			try
			{
				// If applying throws, the finally block still closes the editor and the exception
				// then propagates.
				if (applyChanges && node != null)
					owner.ApplyChangesInternal(node, editor);
			}
			finally
			{
				// The fields are cleared before the editor is removed, so a LostFocus raised by
				// the removal finds no editor to hide.
				_currentEditor = null;
				_currentEditorOwner = null;
				_editingNode = null;
				// Read before the removal, which takes the focus away from the editor.
				bool hadFocus = editor.ContainsFocus;
				editor.KeyDown -= EditorKeyDown;
				editor.LostFocus -= EditorLostFocus;
				Controls.Remove(editor);
				// When a handle exists, disposal is posted to the message queue, so an editor that
				// called in from its own KeyDown or LostFocus handler is not disposed while that
				// handler runs.
				if (IsHandleCreated && !IsDisposed)
					BeginInvoke(new Action(editor.Dispose));
				else
					editor.Dispose();
				// The focus goes back to the tree only if the editor had it.
				if (hadFocus && CanFocus)
					Focus();
				_hidingEditor = false;
				Invalidate();
			}
		}

		private void EditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				// SuppressKeyPress keeps the Enter or Escape character from reaching the editor as
				// a key press.
				e.SuppressKeyPress = true;
				HideEditor(true);
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				HideEditor(false);
			}
		}

		/// <summary>
		/// Applies the editor once the focus has settled outside it.
		/// </summary>
		private void EditorLostFocus(object sender, EventArgs e)
		{
			Control editor = _currentEditor;
			if (editor == null || !IsHandleCreated)
				return;
			// When LostFocus fires, the focus may only be moving to a part of the editor. The
			// posted check runs after the focus has settled, and it closes the editor only if the
			// same editor is still open and does not hold the focus.
			BeginInvoke(new Action(delegate
			{
				if (_currentEditor == editor && !editor.ContainsFocus)
					HideEditor(true);
			}));
		}

		#endregion
	}
}
