/*
 * A modal notice with a single OK button saying that the project's system resource file was
 * updated. The file is named JVER plus ResFile.EXT_JRC. The message is set in the constructor,
 * after InitializeComponent has created the label it goes into.
 */
using System.Windows.Forms;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet
{
    /// <summary>
    /// Tells the user that the project's system resource file got the new entries of the current
    /// template (shown by IsConversionNeeded).
    /// </summary>
    public class DlgSystemResourceUpdated : Form
    {
        public DlgSystemResourceUpdated()
        {
            InitializeComponent();
            _labelMessage.Text = string.Format("The system resource file {0} of the project was updated with the new entries of the current version.\nCheck the translations of the new entries.", "JVER" + ResFile.EXT_JRC);
        }

        #region Windows-Designer generated code.

        private void InitializeComponent()
        {
            this._labelMessage = new System.Windows.Forms.Label();
            this._buttonOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this._labelMessage.Location = new System.Drawing.Point(12, 12);
            this._labelMessage.Size = new System.Drawing.Size(360, 60);
            this._buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOk.Location = new System.Drawing.Point(297, 80);
            this._buttonOk.Size = new System.Drawing.Size(75, 23);
            this._buttonOk.TabIndex = 0;
            this._buttonOk.Text = "OK";
            this.AcceptButton = this._buttonOk;
            this.ClientSize = new System.Drawing.Size(384, 115);
            this.Controls.Add(this._labelMessage);
            this.Controls.Add(this._buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "System Resource Updated";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label _labelMessage;
        private System.Windows.Forms.Button _buttonOk;
        #endregion
    }
}
