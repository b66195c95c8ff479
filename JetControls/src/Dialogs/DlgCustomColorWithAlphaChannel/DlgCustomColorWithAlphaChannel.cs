using System;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.DlgCustomColorWithAlphaChannel
{
    /// <summary>
    /// Colour dialog with an alpha channel: the RGB part is picked with the standard colour
    /// dialog (custom colours shared through UserCustomColors), the alpha value next to it.
    /// </summary>
    public class DlgCustomColorWithAlphaChannel
    {
        private readonly IntPtr _ownerHandle;

        public DlgCustomColorWithAlphaChannel(IntPtr ownerHandle)
        {
            _ownerHandle = ownerHandle;
            SelectedColor = Color.Black;
        }

        public Color SelectedColor { get; set; }

        /// <summary>
        /// True when the user confirmed a colour, which is then in SelectedColor.
        /// </summary>
        public bool Show()
        {
            Color color = SelectedColor;
            using (var form = new Form())
            {
                var preview = new Panel { Location = new Point(12, 12), Size = new Size(60, 46), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.FromArgb(255, color) };
                var buttonColor = new Button { Text = "&Color...", Location = new Point(84, 12) };
                var alpha = new NumericUpDown { Location = new Point(130, 40), Width = 60, Maximum = 255, Value = color.A };
                var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Location = new Point(34, 70) };
                var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(115, 70) };
                form.Controls.AddRange(new Control[] { preview, buttonColor, new Label { Text = "Alpha:", Location = new Point(84, 42), AutoSize = true }, alpha, buttonOK, buttonCancel });
                form.AcceptButton = buttonOK;
                form.CancelButton = buttonCancel;
                form.ClientSize = new Size(202, 105);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowIcon = form.ShowInTaskbar = false;
                form.Text = "Color";

                buttonColor.Click += (s, e) =>
                {
                    using (var colorDialog = new ColorDialog { AnyColor = true, FullOpen = true, Color = Color.FromArgb(255, color), CustomColors = UserCustomColors.LoadCustomColors() })
                    {
                        if (colorDialog.ShowDialog(form) == DialogResult.OK)
                        {
                            UserCustomColors.SaveCustomColors(colorDialog.CustomColors);
                            color = Color.FromArgb((int)alpha.Value, colorDialog.Color);
                            preview.BackColor = colorDialog.Color;
                        }
                    }
                };
                alpha.ValueChanged += (s, e) =>
                {
                    color = Color.FromArgb((int)alpha.Value, color);
                };

                var owner = _ownerHandle == IntPtr.Zero ? null : Control.FromHandle(_ownerHandle);
                if (form.ShowDialog(owner) != DialogResult.OK)
                {
                    return false;
                }
            }
            SelectedColor = color;
            return true;
        }
    }
}
