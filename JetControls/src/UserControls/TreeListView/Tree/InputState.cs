/*
 * Routes the tree's mouse events to one input state object at a time: the normal state for node
 * clicks, drags and double clicks, or a column state after a press on the header.
 * TreeViewAdv.ChangeInput swaps the states; each column state switches back to a new
 * NormalInputState on mouse up. In the normal state a node control sees each event first and may
 * mark it Handled, which stops the tree's own selection, click and expand handling; the control's
 * After... hook runs last either way. NormalInputState carries the mouse-down arguments and the
 * node to select until the matching MouseUp or a drag clears them.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// What the mouse is doing in the tree: working on nodes, or pressing or resizing a column
	/// header.
	/// </summary>
	[ComVisible(false)]
	internal abstract class InputState
	{
		protected InputState(TreeViewAdv tree)
		{
			Tree = tree;
		}

		public TreeViewAdv Tree { get; private set; }

		public abstract void MouseDown(MouseEventArgs e);

		public abstract void MouseUp(MouseEventArgs e);

		public virtual void MouseMove(MouseEventArgs e)
		{
		}

		public virtual void MouseDoubleClick(MouseEventArgs e)
		{
		}
	}

	/// <summary>
	/// Clicks on nodes select, expand and reach the node controls; a press on a header switches to
	/// the column states.
	/// </summary>
	[ComVisible(false)]
	internal class NormalInputState : InputState
	{
		/// <summary>
		/// Set only when the node control left the mouse down unhandled. It is the origin for the
		/// drag threshold and tells MouseUp whether the press hit the same node.
		/// </summary>
		private TreeNodeAdvMouseEventArgs _mouseDownArgs;
		/// <summary>
		/// Node that SelectOnMouseDown put off selecting; MouseUp selects only it if the button is
		/// released over the same node.
		/// </summary>
		private TreeNodeAdv _selectOnMouseUp;

		public NormalInputState(TreeViewAdv tree)
			: base(tree)
		{
		}

		public override void MouseDown(MouseEventArgs e)
		{
			// Clears what a previous press left behind, so a press that ends in the header or on
			// empty space cannot feed a later MouseUp.
			_mouseDownArgs = null;
			_selectOnMouseUp = null;
			if (e.Y < Tree.ColumnHeaderHeight)
			{
				// The edge test runs before the column test, so within a few pixels of a header
				// edge a left press resizes instead of clicking. Other buttons on an edge fall
				// through to a column click.
				TreeColumn edge = Tree.GetColumnEdgeAt(e.X);
				if (edge != null && e.Button == MouseButtons.Left)
					Tree.ChangeInput(new ResizeColumnState(Tree, edge, e.Location));
				else
				{
					TreeColumn column = Tree.GetColumnAt(e.X);
					if (column != null)
						Tree.ChangeInput(new ClickColumnState(Tree, column, e.Location));
				}
				return;
			}

			TreeNodeAdvMouseEventArgs args = Tree.CreateMouseArgs(e);
			if (args.Node == null)
				return;
			if (args.Control != null)
				args.Control.OnMouseDown(args);
			if (!args.Handled)
			{
				_selectOnMouseUp = Tree.SelectOnMouseDown(args);
				_mouseDownArgs = args;
			}
			if (args.Control != null)
				args.Control.OnAfterMouseDown(args);
		}

		public override void MouseUp(MouseEventArgs e)
		{
			TreeNodeAdvMouseEventArgs args = Tree.CreateMouseArgs(e);
			// True only when the press and the release were on the same node and the press
			// reported NodeWasSelected.
			args.NodeWasSelected = _mouseDownArgs != null && _mouseDownArgs.NodeWasSelected && _mouseDownArgs.Node == args.Node;
			_mouseDownArgs = null;
			if (args.Node == null)
			{
				// A release on empty space below the rows counts as a click beyond the tree; a
				// release in the header region is ignored.
				if (e.Y >= Tree.ColumnHeaderHeight)
					Tree.OnBeyondTreeMouseClick(args);
				return;
			}
			if (args.Control != null)
				args.Control.OnMouseUp(args);
			if (!args.Handled)
			{
				// Finishes the deferred selection. It is skipped if the release lands on a
				// different node or a drag cleared _selectOnMouseUp.
				if (_selectOnMouseUp != null && _selectOnMouseUp == args.Node)
					Tree.SelectOnly(args.Node);
				Tree.OnNodeMouseClick(args);
			}
			_selectOnMouseUp = null;
			if (args.Control != null)
				args.Control.OnAfterMouseUp(args);
		}

		public override void MouseMove(MouseEventArgs e)
		{
			if (_mouseDownArgs != null && e.Button != MouseButtons.None)
			{
				Size dragSize = SystemInformation.DragSize;
				// The threshold is half the system drag size on each axis. With a 4 x 4 drag size,
				// moving more than 2 pixels starts an item drag and drops the pending click and
				// selection.
				if (Math.Abs(e.X - _mouseDownArgs.X) > dragSize.Width / 2 || Math.Abs(e.Y - _mouseDownArgs.Y) > dragSize.Height / 2)
				{
					_mouseDownArgs = null;
					_selectOnMouseUp = null;
					Tree.OnItemDrag(e.Button);
					return;
				}
			}
			// Runs for any move that did not just start a drag, including moves with no button
			// down.
			Tree.UpdateHotControl(e);
		}

		public override void MouseDoubleClick(MouseEventArgs e)
		{
			TreeNodeAdvMouseEventArgs args = Tree.CreateMouseArgs(e);
			if (args.Node == null)
				return;
			if (args.Control != null)
				args.Control.OnMouseDoubleClick(args);
			if (!args.Handled)
			{
				Tree.OnNodeMouseDoubleClick(args);
				// A plain left double click toggles expansion only if neither the node control nor
				// the NodeMouseDoubleClick handlers set Handled. NodePlusMinus sets Handled, so
				// its own single-click toggle is not undone.
				if (!args.Handled && e.Button == MouseButtons.Left && args.Node.CanExpand)
					args.Node.IsExpanded = !args.Node.IsExpanded;
			}
			if (args.Control != null)
				args.Control.OnAfterMouseDoubleClick(args);
		}
	}

	/// <summary>
	/// A header was pressed: releasing it clicks the column (and turns its sort order when
	/// Sortable); with AllowColumnReorder, dragging it onto another header moves it there.
	/// </summary>
	[ComVisible(false)]
	internal class ClickColumnState : InputState
	{
		private readonly TreeColumn _column;
		private readonly Point _location;
		/// <summary>
		/// Set once the pointer moves past the horizontal drag distance with reordering allowed,
		/// and never reset. After that the release moves the column instead of clicking it.
		/// </summary>
		private bool _dragging;

		public ClickColumnState(TreeViewAdv tree, TreeColumn column, Point location)
			: base(tree)
		{
			_column = column;
			_location = location;
		}

		public override void MouseDown(MouseEventArgs e)
		{
		}

		public override void MouseMove(MouseEventArgs e)
		{
			if (Tree.AllowColumnReorder && e.Button == MouseButtons.Left && Math.Abs(e.X - _location.X) > SystemInformation.DragSize.Width)
				_dragging = true;
		}

		public override void MouseUp(MouseEventArgs e)
		{
			// The normal state is restored first, so any outcome of the release below leaves the
			// tree out of this state.
			Tree.ChangeInput(new NormalInputState(Tree));
			if (_dragging)
			{
				TreeColumn target = Tree.GetColumnAt(e.X);
				if (target != null && target != _column)
				{
					// The target's index is read before _column is removed. Dragging A onto C in A
					// B C gives index 2, then B C, then B C A. Dragging C onto A gives index 0,
					// then C A B. A release outside the headers or on the pressed column changes
					// nothing.
					int index = Tree.Columns.IndexOf(target);
					Tree.Columns.Remove(_column);
					Tree.Columns.Insert(index, _column);
				}
				return;
			}
			if (e.Button == MouseButtons.Left && _column.Sortable)
				_column.SortOrder = _column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			Tree.OnColumnClicked(_column, e);
		}
	}

	/// <summary>
	/// Dragging the right edge of a header changes the column's width.
	/// </summary>
	[ComVisible(false)]
	internal class ResizeColumnState : InputState
	{
		private readonly TreeColumn _column;
		private readonly Point _location;
		/// <summary>
		/// Width when the press began. Each move is measured against it, so rounding does not build
		/// up over many moves.
		/// </summary>
		private readonly int _width;

		public ResizeColumnState(TreeViewAdv tree, TreeColumn column, Point location)
			: base(tree)
		{
			_column = column;
			_location = location;
			_width = column.Width;
		}

		public override void MouseDown(MouseEventArgs e)
		{
		}

		public override void MouseMove(MouseEventArgs e)
		{
			// Example: width 100, pressed at x 200, moved to x 170 gives 70. The result is floored
			// at 0 here, and the Width setter then applies the column's min and max.
			_column.Width = Math.Max(_width + e.X - _location.X, 0);
		}

		public override void MouseUp(MouseEventArgs e)
		{
			Tree.ChangeInput(new NormalInputState(Tree));
		}
	}
}
