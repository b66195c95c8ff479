using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Draws one part of a row (icon, text, check box ...) inside its ParentColumn and reacts to
	/// the mouse there. The tree lays the controls out in the order of its NodeControls.
	/// </summary>
	[ComVisible(false), DesignTimeVisible(false), ToolboxItem(false)]
	public abstract class NodeControl : Component
	{
		private TreeViewAdv _parent;
		private TreeColumn _parentColumn;
		private int _leftMargin;

		[Browsable(false)]
		public TreeViewAdv Parent
		{
			get { return _parent; }
		}

		[DefaultValue(null)]
		public TreeColumn ParentColumn
		{
			get { return _parentColumn; }
			set { _parentColumn = value; _parent?.FullUpdate(); }
		}

		[DefaultValue(0)]
		public int LeftMargin
		{
			get { return _leftMargin; }
			set { _leftMargin = Math.Max(value, 0); _parent?.FullUpdate(); }
		}

		/// <summary>
		/// When false, the last control of a column takes the rest of the column's width; when true
		/// it keeps its measured width.
		/// </summary>
		[DefaultValue(false)]
		public bool FixedSize { get; set; }

		internal void AssignParent(TreeViewAdv parent)
		{
			_parent = parent;
		}

		/// <summary>
		/// The part of the cell the control draws in: the cell less LeftMargin.
		/// </summary>
		public Rectangle GetBounds(TreeNodeAdv node, DrawContext context)
		{
			Rectangle cell = context.Bounds;
			int margin = Math.Min(LeftMargin, cell.Width);
			return new Rectangle(cell.X + margin, cell.Y, cell.Width - margin, cell.Height);
		}

		/// <summary>
		/// Visible unless an IsVisibleValueNeeded handler says otherwise.
		/// </summary>
		public bool IsVisible(TreeNodeAdv node)
		{
			NodeControlValueEventArgs args = new NodeControlValueEventArgs(node);
			args.Value = true;
			OnIsVisibleValueNeeded(args);
			return Convert.ToBoolean(args.Value);
		}

		public event EventHandler<NodeControlValueEventArgs> IsVisibleValueNeeded;

		protected virtual void OnIsVisibleValueNeeded(NodeControlValueEventArgs args)
		{
			IsVisibleValueNeeded?.Invoke(this, args);
		}

		public abstract Size MeasureSize(TreeNodeAdv node, DrawContext context);

		public abstract void Draw(TreeNodeAdv node, DrawContext context);

		#region Mouse

		// The tree calls OnMouseX before its own handling (selection, expanding, NodeMouseClick),
		// which is skipped when a control sets Handled, and OnAfterMouseX after it.

		public event EventHandler<TreeNodeAdvMouseEventArgs> AfterMouseDown;
		public event EventHandler<TreeNodeAdvMouseEventArgs> AfterMouseUp;
		public event EventHandler<TreeNodeAdvMouseEventArgs> AfterMouseDoubleClick;

		public virtual void OnMouseDown(TreeNodeAdvMouseEventArgs args)
		{
		}

		public virtual void OnMouseUp(TreeNodeAdvMouseEventArgs args)
		{
		}

		public virtual void OnMouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
		}

		public virtual void OnAfterMouseDown(TreeNodeAdvMouseEventArgs args)
		{
			AfterMouseDown?.Invoke(this, args);
		}

		public virtual void OnAfterMouseUp(TreeNodeAdvMouseEventArgs args)
		{
			AfterMouseUp?.Invoke(this, args);
		}

		public virtual void OnAfterMouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			AfterMouseDoubleClick?.Invoke(this, args);
		}

		public virtual void OnMouseEnter(TreeNodeAdvMouseEventArgs args)
		{
		}

		public virtual void OnMouseMove(TreeNodeAdvMouseEventArgs args)
		{
		}

		public virtual void OnMouseLeave(TreeNodeAdvMouseEventArgs args)
		{
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && _parent != null)
				_parent.NodeControls.Remove(this);
			base.Dispose(disposing);
		}
	}
}
