using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.Controls.Dialogs
{
    /// <summary>
    /// Asks for the name of a new folder below a workspace item. The name must be a valid file
    /// name; the callers decide what happens when the folder already exists.
    /// </summary>
    public class DlgAddFolder : Form
    {
        private readonly TextBox _textBoxName = new TextBox { Location = new Point(12, 30), Width = 260 };

        public DlgAddFolder(JVItemBase parentItem)
        {
            ParentItem = parentItem;
            Controls.Add(new Label { Text = "Folder name:", Location = new Point(12, 12), AutoSize = true });
            Controls.Add(_textBoxName);
            var buttonOK = new Button { Text = "&OK", Location = new Point(116, 62) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 62) };
            buttonOK.Click += OnButtonOKClick;
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 97);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Add Folder";
        }

        public JVItemBase ParentItem { get; private set; }

        public string FolderName
        {
            get { return _textBoxName.Text.Trim(); }
            set { _textBoxName.Text = value; }
        }

        private void OnButtonOKClick(object sender, EventArgs e)
        {
            if (FolderName.Length == 0 || FolderName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || FolderName.Trim('.').Length == 0)
            {
                MessageBox.Show(this, "Please enter a valid folder name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _textBoxName.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
