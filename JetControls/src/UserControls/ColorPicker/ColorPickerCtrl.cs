/*
 * Renders a hue and lightness spectrum into a bitmap once, at construction. It paints that bitmap
 * with a swatch of the current colour in the lower-right corner, and sets SelectedColor from the
 * bitmap pixel under a click or a left-button drag. Escape is made an input key so that OnKeyDown
 * receives it and records it in EscapePressed, which the host reads after the drop-down closes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.ColorPicker
{
    /// <summary>
    /// The drop-down picker for continuous colours (JetCustomColorUITypeEditor): a spectrum of hues
    /// (left to right) and lightness (top to bottom); a click or drag picks the colour under the mouse,
    /// Escape leaves the value as it was.
    /// </summary>
    public class ColorPickerCtrl : Control
    {
        /// <summary>
        /// Built once in the constructor at 200 by 160 pixels and disposed together with the
        /// control.
        /// </summary>
        private readonly Bitmap _spectrum;

        public ColorPickerCtrl()
        {
            Size = new Size(200, 160);
            DoubleBuffered = true;
            _spectrum = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            // Column x gives hue 360*x/Width, so columns 0 to 199 cover 0 to 358.2 degrees. Row y
            // gives lightness 1 - y/(Height-1), so row 0 is white, row 159 is black, and the pure
            // hues lie near the middle row.
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    _spectrum.SetPixel(x, y, FromHsl(360.0 * x / Width, 1.0 - (double)y / (Height - 1)));
        }

        public Color SelectedColor { get; set; }

        public bool EscapePressed { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The swatch is a 20-pixel square, 4 pixels in from the right and bottom edges, drawn
            // over the spectrum.
            e.Graphics.DrawImage(_spectrum, 0, 0);
            using (var brush = new SolidBrush(SelectedColor))
                e.Graphics.FillRectangle(brush, Width - 24, Height - 24, 20, 20);
            e.Graphics.DrawRectangle(Pens.Black, Width - 24, Height - 24, 20, 20);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any mouse button picks a colour on press, but only the left button picks while the
            // mouse moves.
            Pick(e.Location);
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                Pick(e.Location);
            base.OnMouseMove(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Escape is normally treated as a dialog key and may not reach OnKeyDown unless it is
            // declared an input key here.
            return keyData == Keys.Escape || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // This only records the key. SelectedColor keeps any colour picked before.
            if (e.KeyCode == Keys.Escape)
                EscapePressed = true;
            base.OnKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _spectrum.Dispose();
            base.Dispose(disposing);
        }

        private void Pick(Point point)
        {
            // Coordinates are clamped to the control, so a drag outside it picks the nearest edge
            // pixel. For example, x = -10 reads column 0.
            SelectedColor = _spectrum.GetPixel(Math.Max(0, Math.Min(Width - 1, point.X)), Math.Max(0, Math.Min(Height - 1, point.Y)));
            Invalidate();
        }

        /// <summary>A fully saturated colour of the hue (degrees) and lightness (0 black .. 1 white).</summary>
        private static Color FromHsl(double hue, double lightness)
        {
            // HSL to RGB with saturation fixed at 1. Here c is the chroma, h the sextant, x the
            // second component and m the lightness offset. Example: hue 120 and lightness 0.5 give
            // c 1, h 2, x 1 - |0 - 1| = 0 and m 0, so the h < 3 branch gives pure green (0, 255,
            // 0).
            double c = (1 - Math.Abs(2 * lightness - 1)), h = hue / 60, x = c * (1 - Math.Abs(h % 2 - 1)), m = lightness - c / 2;
            double r = 0, g = 0, b = 0;
            if (h < 1) { r = c; g = x; }
            else if (h < 2) { r = x; g = c; }
            else if (h < 3) { g = c; b = x; }
            else if (h < 4) { g = x; b = c; }
            else if (h < 5) { r = x; b = c; }
            else { r = c; b = x; }
            // Adding m shifts all channels equally. At lightness 1, c is 0 and m is 1, so the
            // result is white (255, 255, 255).
            return Color.FromArgb((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255));
        }
    }
}
