using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs.ButtonHotKeys
{
    /// <summary>
    /// Modal form around UCSelectHotkey for the key of the platform the given hotkey belongs to;
    /// HotKey is the chosen key after OK.
    /// </summary>
    public class DlgSelectHotKey : StorableForm
    {
        private readonly UCSelectHotkey _selectHotkey;

        public DlgSelectHotKey(Hotkey hotkey)
        {
            _selectHotkey = new UCSelectHotkey(hotkey) { Location = new Point(12, 12) };
            if (hotkey != null)
            {
                _selectHotkey.Platform = hotkey.Platform;
            }
            var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel };
            Controls.Add(_selectHotkey);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            int width = System.Math.Max(_selectHotkey.Width + 24, 190);
            buttonOK.Location = new Point(width - 174, _selectHotkey.Bottom + 12);
            buttonCancel.Location = new Point(width - 93, _selectHotkey.Bottom + 12);
            ClientSize = new Size(width, buttonOK.Bottom + 12);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Select Hotkey";
        }

        public Hotkey HotKey
        {
            get { return _selectHotkey.Hotkey; }
        }
    }
}
