/*
 * Draws a node's bound value as a color swatch with a black border. A value that is not a Color is
 * converted from its string form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    public class NodeColorBox : BindableControl
    {
        public Color GetColor(TreeNodeAdv node)
        {
            // White is returned when the node or its Tag is null, when the value is null, or when
            // conversion throws.
            Color col = Color.White;

            try
            {
                if (node != null && node.Tag != null)
                {
                    object val = GetValue(node);
                    if (val is Color)
                    {
                        col = (Color)val;
                    }
                    else if (val != null)
                    {
                        col = JVConvert.toColor(Convert.ToString(val));
                    }
                }

            }
            catch (Exception)
            {

                // Any exception while reading or converting the value shows this dialog and falls
                // back to white. Draw calls GetColor on every paint, so a bad value can show the
                // dialog on each repaint.
                MessageBox.Show("Invalid color format", "Error parsing color", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return col;
        }

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            int height = node.Tree.RowHeight;
            // The width is 1.5 times the row height, truncated; a 20-pixel row gives a 30 by 20
            // swatch.
            return new Size((int)(height * 1.5), height);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            Rectangle bounds = GetBounds(node, context);
            // The horizontal extent comes from the control bounds and the vertical extent from the
            // whole row in the context. The rectangle is then shrunk by 2 on each side and shifted
            // up and left by 1.
            Rectangle rect = new Rectangle(bounds.X, context.Bounds.Y, bounds.Width, context.Bounds.Height);
            rect.Inflate(-2, -2);
            rect.Offset(-1, -1);
            context.Graphics.FillRectangle(new SolidBrush(GetColor(node)), rect);
            context.Graphics.DrawRectangle(new Pen(Color.Black), rect);
        }
    }
}
