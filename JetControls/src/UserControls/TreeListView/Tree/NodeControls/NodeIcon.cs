/*
 * Draws a node's bound value as an image at the top-left of its cell and sizes the cell to that
 * image; subclasses change which image is shown by overriding GetIcon.
 */
#region

using System.Drawing;
using System.Runtime.InteropServices;

#endregion

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeIcon : BindableControl
    {
        #region Constructor

        public NodeIcon()
        {
            LeftMargin = 1;
        }

        #endregion

        #region public members

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            // A node with no image measures as Size.Empty and is skipped when drawing.
            Image img = GetIcon(node);
            if (img != null)
                return img.Size;
            else
                return Size.Empty;
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            Image img = GetIcon(node);
            if (img != null)
            {
                Rectangle bounds = GetBounds(node, context);
                context.Graphics.DrawImage(img, bounds.Location);
            }
        }

        #endregion

        protected virtual Image GetIcon(TreeNodeAdv node)
        {
            // A bound value that is not an Image gives null, the same as having no value.
            return GetValue(node) as Image;
        }
    }

}
