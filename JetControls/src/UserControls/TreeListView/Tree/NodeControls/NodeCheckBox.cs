/*
 * Draws a check box for a bool or CheckState value and flips the value on a left press inside the
 * box. GetCheckState turns the bound value into a CheckState for drawing. The click handler runs
 * in OnAfterMouseDown, only when the mouse down is still unhandled, and writes the flipped value
 * back in the same type it read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// A check box for a bool (or CheckState) value; a left click on the box flips it when editing
	/// is enabled.
	/// </summary>
	[ComVisible(false)]
	public class NodeCheckBox : InteractiveControl
	{
		/// <summary>
		/// The box is 13 x 13 pixels whatever the row height.
		/// </summary>
		private const int BoxSize = 13;

		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			return new Size(BoxSize, BoxSize);
		}

		private Rectangle GetBoxBounds(TreeNodeAdv node, DrawContext context)
		{
			Rectangle bounds = GetBounds(node, context);
			int x = bounds.X;
			if (HorizontalAlignment == HorizontalAlignment.Center)
				x = bounds.X + (bounds.Width - BoxSize) / 2;
			else if (HorizontalAlignment == HorizontalAlignment.Right)
				x = bounds.Right - BoxSize;
			return new Rectangle(x, bounds.Y + (bounds.Height - BoxSize) / 2, BoxSize, BoxSize);
		}

		private CheckState GetCheckState(TreeNodeAdv node)
		{
			object value = GetValue(node);
			if (value is CheckState)
				return (CheckState)value;
			try
			{
				// Non-CheckState values go through Convert.ToBoolean. Null, and text that does not
				// parse as a bool (FormatException), both count as unchecked.
				return value != null && Convert.ToBoolean(value) ? CheckState.Checked : CheckState.Unchecked;
			}
			catch (FormatException)
			{
				return CheckState.Unchecked;
			}
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			CheckState state = GetCheckState(node);
			ButtonState buttonState = ButtonState.Flat;
			if (state == CheckState.Checked)
				buttonState |= ButtonState.Checked;
			// Drawn inactive when the tree is disabled or the node cannot be edited, so read-only
			// values look greyed.
			if (!context.Enabled || !IsEditEnabled(node))
				buttonState |= ButtonState.Inactive;
			ControlPaint.DrawCheckBox(context.Graphics, GetBoxBounds(node, context), buttonState);
		}

		public override void OnAfterMouseDown(TreeNodeAdvMouseEventArgs args)
		{
			base.OnAfterMouseDown(args);
			if (args.Handled || args.Button != MouseButtons.Left || !IsEditEnabled(args.Node))
				return;
			// A bare context holding only the cell bounds is enough for GetBoxBounds, so the hit
			// test uses the same box geometry as Draw.
			DrawContext context = new DrawContext();
			context.Bounds = args.ControlBounds;
			if (!GetBoxBounds(args.Node, context).Contains(args.ViewLocation))
				return;

			bool isChecked = GetCheckState(args.Node) == CheckState.Checked;
			// Keeps the value's type: a CheckState is written back as a CheckState, anything else
			// as a bool. Indeterminate counts as unchecked, so it becomes Checked.
			if (GetValue(args.Node) is CheckState)
				SetValue(args.Node, isChecked ? CheckState.Unchecked : CheckState.Checked);
			else
				SetValue(args.Node, !isChecked);
			// Marked handled so the tree does not treat the click as a selection click on mouse
			// up.
			args.Handled = true;
		}
	}
}
