/*
 * A single palette entry, bound to tree rows by the name PaletteColor.
 */
using System.Drawing;

namespace Solnolia.Controls.UserControls.ColorPalette
{
    public class ColorPaletteData
    {
        public Color PaletteColor { get; set; }
    }
}
