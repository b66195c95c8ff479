using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.JetViewSystem.Library.DataClasses;

namespace Solnolia.Controls.Dialogs.DockWndLibrary
{
    /// <summary>
    /// Asks for the name of a new library or directory. The name must be a valid component name
    /// and must not be one of ExistingNames (case ignored).
    /// </summary>
    public class EnterLibraryOrDirectoryName : Form
    {
        public enum ShowType
        {
            Library,
            Directory
        }

        private readonly Label _label = new Label { Location = new Point(12, 12), AutoSize = true };
        private readonly TextBox _textBoxName = new TextBox { Location = new Point(12, 30), Width = 260 };

        public EnterLibraryOrDirectoryName()
        {
            ExistingNames = new List<string>();
            var buttonOK = new Button { Text = "&OK", Location = new Point(116, 62) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 62) };
            buttonOK.Click += OnButtonOKClick;
            Controls.AddRange(new Control[] { _label, _textBoxName, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 97);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public ShowType IsLibraryOrDirectory { get; set; }

        public List<string> ExistingNames { get; private set; }

        public string ShownName
        {
            get { return _textBoxName.Text.Trim(); }
            set { _textBoxName.Text = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            _label.Text = IsLibraryOrDirectory + " name:";
            base.OnLoad(e);
        }

        private void OnButtonOKClick(object sender, EventArgs e)
        {
            string errorMsg;
            if (!ComponentNameHandler.IsValidComponentName(ShownName, IsLibraryOrDirectory.ToString(), out errorMsg))
            {
                MessageBox.Show(this, errorMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (ExistingNames.Any(name => string.Equals(name, ShownName, StringComparison.OrdinalIgnoreCase)))
            {
                MessageBox.Show(this, string.Format("A {0} named '{1}' already exists.", IsLibraryOrDirectory.ToString().ToLowerInvariant(), ShownName), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
