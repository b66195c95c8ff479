/*
 * Asks the user, in a modal form, whether files being added should be copied into the project or
 * used as links. The answer comes back through DialogResult: Yes for copy, No for link and Cancel
 * for cancel. Before the form is shown, the constructor checks the given destination paths on
 * disk. If any already exists and silent overwrite was not requested, the copy button becomes an
 * overwrite button and the prompt switches to a singular or plural warning. OnLoad then fixes the
 * form at its laid-out size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.Controls.Dialogs
{
    /// <summary>
    /// Summary description for DlgAddFile.
    /// </summary>
    public class DlgAddFile : Form
    {
        #region Variables
        /// <summary>
        /// May be null; the constructor then skips the existence check and keeps the default copy
        /// prompt.
        /// </summary>
        private readonly List<String> _destinationFileNames;

        // Flag to find out if one (or more) files exits already
        private readonly bool _oneOrMoreFilesExitsAlready;

        private Button _buttonCopyToProject;
        private Button _buttonUseAsLink;
        private Button _buttonCancel;
        private Panel panel1;
        private Label _labelCopyToProjectFolder;
        private PictureBox _pictureBoxIcon;
        private ToolTip _toolTip;
        private IContainer components;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// InitializeComponent must run first because the check below rewrites button, tooltip and
        /// label text that must already exist. Example: two paths, the second existing,
        /// overWriteSilent false: the loop stops at the second path, the button shows the overwrite
        /// text and, since Count is 2, the plural prompt is shown.
        /// </summary>
        public DlgAddFile(List<string> destinationFileNames, Boolean overWriteSilent)
        {
            _destinationFileNames = destinationFileNames;
            InitializeComponent();

            _oneOrMoreFilesExitsAlready = false;

            if (_destinationFileNames == null)
            {
                return;
            }

            // Stops at the first existing path; one hit is enough to set the flag.
            foreach (string filename in _destinationFileNames)
            {
                if (File.Exists(filename))
                {
                    _oneOrMoreFilesExitsAlready = true;
                    break;
                }
            }

            // if one file exits already and one explicit wants to overwrite it.
            if (_oneOrMoreFilesExitsAlready && !overWriteSilent)
            {
                _buttonCopyToProject.Text = ResFile.DlgAddFile_DlgAddFile_Overwrite;
                if (_destinationFileNames.Count > 1)
                {
                    _toolTip.SetToolTip(_buttonCopyToProject, ResFile.DlgAddFile_DlgAddFile_Copy_and_overwrite_existing_file);
                    _labelCopyToProjectFolder.Text = ResFile.DlgAddFile_DlgAddFile_Some_files_with_the_same_name_exists_already__What_do_you_want_to_do;
                }
                else
                {
                    _toolTip.SetToolTip(_buttonCopyToProject, ResFile.DlgAddFile_DlgAddFile_Copy_and_overwrite_existing_file);
                    _labelCopyToProjectFolder.Text = ResFile.DlgAddFile_DlgAddFile_A_file_with_the_same_name_exists_already__What_do_you_want_to_do;
                }
            }
        }

        /// <summary>
        /// Stays true even when overWriteSilent kept the copy wording, so callers can still tell
        /// that copying will replace files.
        /// </summary>
        public Boolean OneOrMoreFilesExitsAlready
        {
            get { return _oneOrMoreFilesExitsAlready; }
        }
        #endregion

        #region Public Methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _pictureBoxIcon.Image = SystemIcons.Question.ToBitmap();

            // Setting both limits to the current size, after base.OnLoad has laid out and scaled
            // the form, keeps the dialog from being resized.
            MinimumSize = Size;
            MaximumSize = Size;
        }
        #endregion

        #region Event Subscription
        private void ButtonCopyToProjectClick(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog; Yes stands for copy or overwrite, No
            // for use as link.
            DialogResult = DialogResult.Yes;
        }

        private void ButtonUseAsLinkClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _buttonCopyToProject = new Button();
            _buttonUseAsLink = new Button();
            _buttonCancel = new Button();
            panel1 = new Panel();
            _labelCopyToProjectFolder = new Label();
            _pictureBoxIcon = new PictureBox();
            _toolTip = new ToolTip(components);
            panel1.SuspendLayout();
            ((ISupportInitialize)(_pictureBoxIcon)).BeginInit();
            SuspendLayout();
            // 
            // _buttonCopyToProject
            // 
            _buttonCopyToProject.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            _buttonCopyToProject.Location = new System.Drawing.Point(18, 97);
            _buttonCopyToProject.Name = "_buttonCopyToProject";
            _buttonCopyToProject.Size = new Size(75, 23);
            _buttonCopyToProject.TabIndex = 0;
            _buttonCopyToProject.Text = "Copy";
            _buttonCopyToProject.UseVisualStyleBackColor = true;
            _buttonCopyToProject.Click += ButtonCopyToProjectClick;
            // 
            // _buttonUseAsLink
            // 
            _buttonUseAsLink.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            _buttonUseAsLink.Location = new System.Drawing.Point(100, 97);
            _buttonUseAsLink.Name = "_buttonUseAsLink";
            _buttonUseAsLink.Size = new Size(75, 23);
            _buttonUseAsLink.TabIndex = 1;
            _buttonUseAsLink.Text = "Use As Link";
            _buttonUseAsLink.UseVisualStyleBackColor = true;
            _buttonUseAsLink.Click += ButtonUseAsLinkClick;
            // 
            // _buttonCancel
            // 
            _buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            _buttonCancel.DialogResult = DialogResult.Cancel;
            _buttonCancel.Location = new System.Drawing.Point(181, 97);
            _buttonCancel.Name = "_buttonCancel";
            _buttonCancel.Size = new Size(75, 23);
            _buttonCancel.TabIndex = 2;
            _buttonCancel.Text = "Cancel";
            _buttonCancel.UseVisualStyleBackColor = true;
            _buttonCancel.Click += ButtonCancelClick;
            // 
            // panel1
            // 
            panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            panel1.BackColor = SystemColors.Window;
            panel1.Controls.Add(_labelCopyToProjectFolder);
            panel1.Controls.Add(_pictureBoxIcon);
            panel1.Location = new System.Drawing.Point(-1, -1);
            panel1.Name = "panel1";
            panel1.Size = new Size(271, 85);
            panel1.TabIndex = 3;
            // 
            // _labelCopyToProjectFolder
            // 
            _labelCopyToProjectFolder.Location = new System.Drawing.Point(63, 36);
            _labelCopyToProjectFolder.Name = "_labelCopyToProjectFolder";
            _labelCopyToProjectFolder.Size = new Size(194, 41);
            _labelCopyToProjectFolder.TabIndex = 1;
            _labelCopyToProjectFolder.Text = "Copy to project folder?";
            // 
            // _pictureBoxIcon
            // 
            _pictureBoxIcon.Location = new System.Drawing.Point(26, 27);
            _pictureBoxIcon.Name = "_pictureBoxIcon";
            _pictureBoxIcon.Size = new Size(49, 50);
            _pictureBoxIcon.TabIndex = 0;
            _pictureBoxIcon.TabStop = false;
            // 
            // DlgAddFile
            // 
            AcceptButton = _buttonCopyToProject;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _buttonCancel;
            ClientSize = new Size(268, 132);
            Controls.Add(panel1);
            Controls.Add(_buttonCancel);
            Controls.Add(_buttonUseAsLink);
            Controls.Add(_buttonCopyToProject);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgAddFile";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Add File";
            panel1.ResumeLayout(false);
            ((ISupportInitialize)(_pictureBoxIcon)).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
