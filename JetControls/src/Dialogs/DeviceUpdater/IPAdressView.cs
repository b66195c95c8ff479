using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Controls.Dialogs.DeviceUpdater
{
    /// <summary>
    /// Asks for the IP address and FTP login of another device to update.
    /// </summary>
    internal class IPAdressView : Form
    {
        private readonly TextBox _textBoxIP = new TextBox { Location = new Point(90, 12), Width = 180 };
        private readonly TextBox _textBoxUser = new TextBox { Location = new Point(90, 40), Width = 180 };
        private readonly TextBox _textBoxPassword = new TextBox { Location = new Point(90, 68), Width = 180, UseSystemPasswordChar = true };

        public IPAdressView()
        {
            Controls.Add(new Label { Text = "IP address:", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = "User:", Location = new Point(12, 43), AutoSize = true });
            Controls.Add(new Label { Text = "Password:", Location = new Point(12, 71), AutoSize = true });
            Controls.Add(_textBoxIP);
            Controls.Add(_textBoxUser);
            Controls.Add(_textBoxPassword);
            var buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Location = new Point(114, 102) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 102) };
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 137);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Add Device";
        }

        /// <summary>
        /// The entered device; check IsValid before using it.
        /// </summary>
        public JVIPAdress GetNewIPAdress()
        {
            return new JVIPAdress(_textBoxUser.Text.Trim(), _textBoxPassword.Text, _textBoxIP.Text.Trim());
        }
    }
}
