/*
 * A COM-visible control that keeps a palette as ColorPaletteData entries and shows them through a
 * UCColorPalette child. SetColorPalette parses '|'-separated ARGB hex text into the list and hands
 * that same list to the child. GetColorPalette writes the list back out in the same text form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.ColorPalette
{
    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients reach this control
    /// through IColorPaletteEditor.
    /// </summary>
    [Guid("CFF075F7-EC4A-4470-A43C-762048D57A3D")]
    [ProgId("JetControls.ColorPaletteEditor")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ColorPaletteEditor : UserControl, IColorPaletteEditor
    {
        private List<ColorPaletteData> _colorPalette;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private UCColorPalette _ucColorPalette;

        public ColorPaletteEditor()
        {
            _colorPalette = new List<ColorPaletteData>();

            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region IColorPaletteEditor Members

        /// <summary>
        /// Color are separated by '|'
        /// same as JVWorkspace ColorPaletteContent
        /// #AARRGGBB|#AARRGGBB ...
        /// </summary>
        public string GetColorPalette()
        {
            StringBuilder builder = new StringBuilder();
            foreach (ColorPaletteData colorPaletteData in _colorPalette)
            {
                Color color = colorPaletteData.PaletteColor;
                // The Trim below removes the '|' left after the last color, so opaque red then
                // blue gives "#FFFF0000|#FF0000FF", and an empty palette gives an empty string.
                builder.AppendFormat("#{0:X2}{1:X2}{2:X2}{3:X2}|", color.A, color.R, color.G, color.B);
            }

            string returnString = builder.ToString();
            returnString = returnString.Trim('|');

            return returnString;
        }

        public void SetColorPalette(string colorPalette)
        {
            // The list is cleared and refilled rather than replaced, so any model already built on
            // it sees the new entries.
            _colorPalette.Clear();

            // A piece is kept only if it contains '#', 'h', 'H', 'x' or 'X' and is longer than 8
            // characters. Its last 8 characters are read as AARRGGBB, so "#80FF0000" and
            // "0x80FF0000" both give alpha 128, red 255, green 0 and blue 0. Shorter pieces are
            // dropped; a non-hex digit makes Convert.ToByte throw FormatException.
            List<string> colorStringList = new List<string>(colorPalette.Split('|'));
            foreach (string s in colorStringList)
            {
                int pos = s.IndexOfAny("#hHxX".ToCharArray());
                if (pos > -1 && s.Length > 8)
                {
                    string argbString = s.Substring(s.Length-8);
                    int alpha = Convert.ToByte(argbString.Substring(0,2), 16);
                    int red = Convert.ToByte(argbString.Substring(2,2), 16);
                    int green = Convert.ToByte(argbString.Substring(4,2), 16);
                    int blue = Convert.ToByte(argbString.Substring(6,2), 16);
                    Color color = Color.FromArgb(alpha, red, green, blue);

                    ColorPaletteData colorPaletteData = new ColorPaletteData{PaletteColor = color};
                    _colorPalette.Add(colorPaletteData);
                }
            }

            _ucColorPalette.SetColorPalette(_colorPalette);

        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._ucColorPalette = new Solnolia.Controls.UserControls.ColorPalette.UCColorPalette();
            this.SuspendLayout();
            // 
            // _ucColorPalette
            // 
            this._ucColorPalette.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ucColorPalette.Location = new System.Drawing.Point(0, 0);
            this._ucColorPalette.Name = "_ucColorPalette";
            this._ucColorPalette.Size = new System.Drawing.Size(150, 150);
            this._ucColorPalette.TabIndex = 0;
            // 
            // ColorPaletteEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ucColorPalette);
            this.Name = "ColorPaletteEditor";
            this.ResumeLayout(false);
        }
    }
}
