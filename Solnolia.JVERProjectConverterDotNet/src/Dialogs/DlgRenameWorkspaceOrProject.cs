/*
 * A dialog that asks for a new name for a workspace or project file. Its title depends on whether
 * the extension matches ResFile.EXT_JVW, ignoring case. NewName returns the trimmed text, and the
 * dialog returns OK or Cancel through its button results. After OK the caller reads NewName and
 * RenameDirectory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet
{
    /// <summary>
    /// Asks for the new name of a workspace (.jvw) or project, without extension, and whether its
    /// folder is renamed as well. The name starts as the current file name.
    /// </summary>
    public class DlgRenameWorkspaceOrProject : Form
    {
        public DlgRenameWorkspaceOrProject(string strOldWorkspaceOrProjectFullFileName)
        {
            InitializeComponent();
            bool bIsWorkspace = ResFile.EXT_JVW.Equals(Path.GetExtension(strOldWorkspaceOrProjectFullFileName), StringComparison.OrdinalIgnoreCase);
            Text = bIsWorkspace ? "Rename Workspace" : "Rename Project";
            _textBoxName.Text = Path.GetFileNameWithoutExtension(strOldWorkspaceOrProjectFullFileName);
        }

        public string NewName
        {
            // Leading and trailing blanks are dropped here, so every reader of NewName sees the
            // same trimmed name.
            get { return _textBoxName.Text.Trim(); }
        }

        public bool RenameDirectory
        {
            get { return _checkBoxRenameDirectory.Checked; }
        }

        private void TextBoxNameTextChanged(object sender, EventArgs e)
        {
            // The length is taken after trimming, so text of only spaces gives 0 and disables OK.
            // For example "  Plant1 " gives 6 and enables it.
            _buttonOk.Enabled = NewName.Length > 0;
        }

        #region Windows-Designer generated code.

        private void InitializeComponent()
        {
            this._labelName = new System.Windows.Forms.Label();
            this._textBoxName = new System.Windows.Forms.TextBox();
            this._checkBoxRenameDirectory = new System.Windows.Forms.CheckBox();
            this._buttonOk = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this._labelName.AutoSize = true;
            this._labelName.Location = new System.Drawing.Point(12, 15);
            this._labelName.Text = "New name:";
            this._textBoxName.Location = new System.Drawing.Point(90, 12);
            this._textBoxName.Size = new System.Drawing.Size(250, 20);
            this._textBoxName.TabIndex = 0;
            this._textBoxName.TextChanged += new System.EventHandler(this.TextBoxNameTextChanged);
            this._checkBoxRenameDirectory.AutoSize = true;
            this._checkBoxRenameDirectory.Location = new System.Drawing.Point(90, 40);
            this._checkBoxRenameDirectory.TabIndex = 1;
            this._checkBoxRenameDirectory.Text = "Rename the folder as well";
            this._buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOk.Location = new System.Drawing.Point(184, 70);
            this._buttonOk.Size = new System.Drawing.Size(75, 23);
            this._buttonOk.TabIndex = 2;
            this._buttonOk.Text = "OK";
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Location = new System.Drawing.Point(265, 70);
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 3;
            this._buttonCancel.Text = "Cancel";
            this.AcceptButton = this._buttonOk;
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(352, 105);
            this.Controls.Add(this._labelName);
            this.Controls.Add(this._textBoxName);
            this.Controls.Add(this._checkBoxRenameDirectory);
            this.Controls.Add(this._buttonOk);
            this.Controls.Add(this._buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label _labelName;
        private System.Windows.Forms.TextBox _textBoxName;
        private System.Windows.Forms.CheckBox _checkBoxRenameDirectory;
        private System.Windows.Forms.Button _buttonOk;
        private System.Windows.Forms.Button _buttonCancel;
        #endregion
    }
}
