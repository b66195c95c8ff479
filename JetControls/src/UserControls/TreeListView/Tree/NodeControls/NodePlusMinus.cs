/*
 * Draws the plus/minus expander box in the 16-pixel slot before a node's first controls and
 * toggles expansion on a left press. It draws nothing for nodes that cannot expand, but still
 * takes its slot. Presses on it are marked handled, so NormalInputState neither selects the node
 * nor toggles it again on a double click.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// The expander box the tree puts before the first column's controls when ShowPlusMinus is
	/// set; a click on it expands or collapses the node.
	/// </summary>
	[ComVisible(false)]
	public class NodePlusMinus : NodeControl
	{
		/// <summary>
		/// Also used by TreeViewAdv to reserve the expander slot and to place the tree lines.
		/// </summary>
		public const int Width = 16;
		private const int BoxSize = 8;

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			return new Size(Width, Width);
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			if (!node.CanExpand)
				return;
			Rectangle bounds = GetBounds(node, context);
			// Centres the 8-pixel box in the cell. A cell at x 0, 16 wide, puts the box at x 4.
			Rectangle box = new Rectangle(bounds.X + (bounds.Width - BoxSize) / 2, bounds.Y + (bounds.Height - BoxSize) / 2, BoxSize, BoxSize);
			context.Graphics.FillRectangle(SystemBrushes.Window, box);
			context.Graphics.DrawRectangle(SystemPens.ControlDark, box);
			int middleY = box.Y + BoxSize / 2;
			int middleX = box.X + BoxSize / 2;
			// The minus bar is always drawn, 2 pixels inside the box; a collapsed node also gets
			// the vertical bar, making a plus.
			context.Graphics.DrawLine(SystemPens.ControlText, box.X + 2, middleY, box.Right - 2, middleY);
			if (!node.IsExpanded)
				context.Graphics.DrawLine(SystemPens.ControlText, middleX, box.Y + 2, middleX, box.Bottom - 2);
		}

		public override void OnMouseDown(TreeNodeAdvMouseEventArgs args)
		{
			if (args.Button != MouseButtons.Left)
				return;
			// Any left press is handled, even on a node that cannot expand, so it never selects
			// the node.
			args.Handled = true;
			// Clicks == 1 stops the second press of a double click from toggling again.
			if (args.Clicks == 1 && args.Node.CanExpand)
				args.Node.IsExpanded = !args.Node.IsExpanded;
		}

		public override void OnMouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			// Handled so the tree's double-click toggle does not also run after the press already
			// toggled.
			args.Handled = true;
		}
	}
}
