/*
 * Shows a grey "..." in a node's cell while the node's children are being read (IsExpandingNow).
 * At all other times it measures as Size.Empty, so the layout gives it no width beyond its margin
 * and nothing is drawn.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
	/// <summary>
	/// Marks a node while the tree reads its children from the model.
	/// </summary>
	[ComVisible(false)]
	public class ExpandingIcon : NodeControl
	{
		private const string BusyText = "...";

		public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
		{
			return node.IsExpandingNow ? TextRenderer.MeasureText(BusyText, context.Font ?? Control.DefaultFont) : Size.Empty;
		}

		public override void Draw(TreeNodeAdv node, DrawContext context)
		{
			if (node.IsExpandingNow)
				TextRenderer.DrawText(context.Graphics, BusyText, context.Font ?? Control.DefaultFont, GetBounds(node, context), SystemColors.GrayText,
					TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform);
		}
	}
}
