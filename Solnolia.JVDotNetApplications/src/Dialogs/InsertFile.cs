/*
 * Shows a source path and a target folder read-only and lets the user choose whether the file is
 * copied to that folder. The caller sets SourcePath, TargetFolder and CopyFileToTargetFolder
 * before showing the form. OnLoad copies these values into the controls, and OnClosing reads the
 * checkbox back so CopyFileToTargetFolder holds the user's choice after the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs
{
    /// <summary>
    /// Dialog to show source path and target folder of a file to insert
    /// and to choose whether the file is copied to the target folder
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class InsertFile : Form
    {
        #region private fields

        private bool m_CopyFileToTargetFolder = false;
        private string m_SourcePath = null;
        private string m_Targetfolder = null;

        private IContainer components = null;
        private Button buttonOK;
        private Button buttonCancel;
        private Label labelSource;
        private Label labelTarget;
        private TextBox textBoxTarget;
        private TextBox textBoxSource;
        private CheckBox checkBoxCopytoTarget;

        #endregion private fields

        #region constructor          

        /// <summary>
        /// Standard constructor
        /// </summary>
        public InsertFile()
        {
            InitializeComponent();
        }

        #endregion constructor

        #region interface functions

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Null paths leave the text boxes empty, and a false copy flag leaves the checkbox at
            // its designer default of unchecked.
            if (this.m_SourcePath != null)
                this.textBoxSource.Text = this.m_SourcePath;
            if (this.m_Targetfolder != null)
                this.textBoxTarget.Text = this.m_Targetfolder;
            if (this.m_CopyFileToTargetFolder)
                this.checkBoxCopytoTarget.Checked = this.m_CopyFileToTargetFolder;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // OnClosing runs for OK and Cancel alike, so the flag reflects the checkbox either way
            // and only DialogResult tells the two apart.
            this.m_CopyFileToTargetFolder = this.checkBoxCopytoTarget.Checked;
            base.OnClosing(e);
        }

        #endregion interface functions
        #region properties

        public bool CopyFileToTargetFolder
        {
            get { return this.m_CopyFileToTargetFolder; }
            set { this.m_CopyFileToTargetFolder = value; }
        }

        public string SourcePath
        {
            get { return this.m_SourcePath; }
            set { this.m_SourcePath = value; }
        }

        public string TargetFolder
        {
            get { return this.m_Targetfolder; }
            set { this.m_Targetfolder = value; }
        }

        #endregion properties

        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton let Enter and Escape close the form through the buttons,
        /// whose DialogResult values become the form's result.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.labelSource = new Label();
            this.labelTarget = new Label();
            this.textBoxTarget = new TextBox();
            this.textBoxSource = new TextBox();
            this.checkBoxCopytoTarget = new CheckBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(357, 12);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 5;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(357, 41);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelSource
            // 
            this.labelSource.AutoSize = true;
            this.labelSource.Location = new Point(12, 12);
            this.labelSource.Name = "labelSource";
            this.labelSource.Size = new Size(69, 13);
            this.labelSource.TabIndex = 0;
            this.labelSource.Text = "Source Path:";
            // 
            // labelTarget
            // 
            this.labelTarget.AutoSize = true;
            this.labelTarget.Location = new Point(12, 61);
            this.labelTarget.Name = "labelTarget";
            this.labelTarget.Size = new Size(73, 13);
            this.labelTarget.TabIndex = 2;
            this.labelTarget.Text = "Target Folder:";
            // 
            // textBoxTarget
            // 
            this.textBoxTarget.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxTarget.Location = new Point(15, 77);
            this.textBoxTarget.Name = "textBoxTarget";
            this.textBoxTarget.ReadOnly = true;
            this.textBoxTarget.Size = new Size(327, 20);
            this.textBoxTarget.TabIndex = 3;
            // 
            // textBoxSource
            // 
            this.textBoxSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxSource.Location = new Point(15, 28);
            this.textBoxSource.Name = "textBoxSource";
            this.textBoxSource.ReadOnly = true;
            this.textBoxSource.Size = new Size(327, 20);
            this.textBoxSource.TabIndex = 1;
            // 
            // checkBoxCopytoTarget
            // 
            this.checkBoxCopytoTarget.AutoSize = true;
            this.checkBoxCopytoTarget.Location = new Point(15, 109);
            this.checkBoxCopytoTarget.Name = "checkBoxCopytoTarget";
            this.checkBoxCopytoTarget.Size = new Size(137, 17);
            this.checkBoxCopytoTarget.TabIndex = 4;
            this.checkBoxCopytoTarget.Text = "&Copy file to target folder";
            this.checkBoxCopytoTarget.UseVisualStyleBackColor = true;
            // 
            // InsertFile
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(444, 127);
            this.Controls.Add(this.checkBoxCopytoTarget);
            this.Controls.Add(this.textBoxSource);
            this.Controls.Add(this.textBoxTarget);
            this.Controls.Add(this.labelTarget);
            this.Controls.Add(this.labelSource);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(1000, 165);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 38);
            this.Name = "InsertFile";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Insert File";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion designer
    }
}
