/*
 * Edits the lightness of an HSL color on a slider. Setting the color moves the thumb and sets the
 * end color. Dragging, or setting a percent, writes the lightness back into the stored color.
 */
using System.Drawing;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Controls.UserControls.ColorPicker
{
    class HSLColorSlider : ColorSlider
    {
        private HSLColor m_selectedColor;

        public HSLColor SelectedHSLColor
        {
            get
            {
                return m_selectedColor;
            }
            set
            {
                // Returning early on an unchanged color skips a repaint and ends the loop where
                // SetPercent(float) assigns this property again.
                if (m_selectedColor == value)
                    return;

                m_selectedColor = value;
                // Color2 is taken at lightness 0.5, so the slider's end color shows the hue and
                // saturation at mid lightness.
                value.Lightness = 0.5;
                Color2 = Color.FromArgb(255, value.Color);
                m_percent = (float)m_selectedColor.Lightness;
                Refresh();
            }
        }

        protected override void SetPercent(PointF mousepoint)
        {
            base.SetPercent(mousepoint);
            m_selectedColor.Lightness = Percent;
            Refresh();
        }

        protected override void SetPercent(float percent)
        {
            base.SetPercent(percent);
            // The percent is on a 0–100 scale and lightness is 0–1, so a percent of 75 gives a
            // lightness of 0.75.
            m_selectedColor.Lightness = percent / 100;
            SelectedHSLColor = m_selectedColor;
        }
    }
}
