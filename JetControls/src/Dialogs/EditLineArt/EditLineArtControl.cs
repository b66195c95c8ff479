using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.EditLineArt
{
    /// <summary>
    /// Drop-down editor of a line pattern: one toggle box per bit, bit 0 leftmost.
    /// </summary>
    public class EditLineArtControl : UserControl
    {
        public const uint MaxBits = 16;

        private readonly CheckBox[] _boxes = new CheckBox[MaxBits];

        public EditLineArtControl()
        {
            for (int i = 0; i < MaxBits; i++)
            {
                _boxes[i] = new CheckBox
                {
                    Appearance = Appearance.Button,
                    FlatStyle = FlatStyle.Flat,
                    Location = new Point(2 + i * 14, 2),
                    Size = new Size(14, 20),
                    BackColor = Color.White
                };
                _boxes[i].FlatAppearance.CheckedBackColor = Color.Black;
                Controls.Add(_boxes[i]);
            }
            Size = new Size(4 + (int)MaxBits * 14, 24);
        }

        public BitArray Bits
        {
            get
            {
                var bits = new BitArray((int)MaxBits, false);
                for (int i = 0; i < MaxBits; i++)
                {
                    bits[i] = _boxes[i].Checked;
                }
                return bits;
            }
            set
            {
                for (int i = 0; i < MaxBits; i++)
                {
                    _boxes[i].Checked = value != null && i < value.Length && value[i];
                }
            }
        }
    }
}
