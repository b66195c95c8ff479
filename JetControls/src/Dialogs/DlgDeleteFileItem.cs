/*
 * Extends the don't-show-again message box with a "Delete from hard disk" check box that is passed
 * in and out through a ref bool. The public Show overloads build the dialog, set its buttons and
 * icon and call the private ShowMessageBox, which seeds the check box, runs the base message box
 * and writes the final state back. OnLoad restores the check box from XmlConfig.Dialogs, and
 * OnClosed stores it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Solnolia.Common.Components.Configuration;

namespace Solnolia.Controls.Dialogs
{
    public class DlgDeleteFileItem : DlgDontShowMeAgain
    {     
        /// <summary>
        /// Stores the check box state under the dialog's config name; OnClosed writes it and OnLoad
        /// reads it back.
        /// </summary>
        [Serializable]
        [XmlRoot(Namespace = "", IsNullable = true)]
        public class RemoveFromHardDiskState
        {
           [XmlElement]
           public bool RemoveFromHardDisk { get; set; }
        }

        #region Fields

        private System.ComponentModel.IContainer components;
        private CheckBox _checkBoxDeleteFromHardDisk;

        #endregion

        #region Constructor

        /// <summary>
        /// Name is set to "DlgDeleteFileItem" inside InitializeComponent, so VisibleDialogName must
        /// be assigned after it.
        /// </summary>
        protected DlgDeleteFileItem()
        {
            InitializeComponent();

            VisibleDialogName = Name;
        }

        #endregion

        #region Static Methods

        private static DialogResult Show(IWin32Window owner, string dialogName, string message, string caption)
        {
            
            return DialogResult.None;
        }

        private static DialogResult Show(IWin32Window owner, string dialogName, string message, string caption,
                                         MessageBoxButtons buttons, MessageBoxIcon icon)
        { 
            return DialogResult.None;
        }

        /// <summary>
        /// Uses an OK button and an Information icon; deleteFromHarddisk gives the initial check
        /// state and receives the final one.
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string dialogName, string message, string caption, ref bool deleteFromHarddisk)
        {
            var dlg = new DlgDeleteFileItem();
            dlg.SetupMessageBoxButtons(MessageBoxButtons.OK);
            dlg.SetupMessageBoxIcon(MessageBoxIcon.Information);
            return dlg.ShowMessageBox(owner, dialogName, message, caption, ref deleteFromHarddisk);
        }

        public static DialogResult Show(IWin32Window owner, string dialogName, string message, string caption,
                                        MessageBoxButtons buttons, MessageBoxIcon icon, ref bool deleteFromHarddisk)
        { 
            var dlg = new DlgDeleteFileItem();
            dlg.SetupMessageBoxIcon(icon);
            dlg.SetupMessageBoxButtons(buttons);
            return dlg.ShowMessageBox(owner, dialogName, message, caption, ref deleteFromHarddisk);
        }

        private DialogResult ShowMessageBox(IWin32Window owner, string dialogName, string message, string caption, ref bool deleteFromHardDisk)
        {
            // The handler is attached before Checked is set, so a true initial value already
            // disables don't-show-again.
            _checkBoxDeleteFromHardDisk.CheckedChanged += CheckBoxDeleteFromHardDiskCheckedChanged;
            _checkBoxDeleteFromHardDisk.Checked = deleteFromHardDisk;
            var dialogResult = ShowMessageBox(owner, dialogName, message, caption);
            _checkBoxDeleteFromHardDisk.CheckedChanged -= CheckBoxDeleteFromHardDiskCheckedChanged;
            deleteFromHardDisk = _checkBoxDeleteFromHardDisk.Checked;
            return dialogResult;
        }

        /// <summary>
        /// While deletion from disk is checked, don't-show-again is disabled and cleared;
        /// unchecking re-enables it but leaves it unchecked.
        /// </summary>
        private void CheckBoxDeleteFromHardDiskCheckedChanged(object sender, EventArgs e)
        {
            _checkBoxDontShowAgain.Enabled = !_checkBoxDeleteFromHardDisk.Checked;

            if (_checkBoxDeleteFromHardDisk.Checked)
            {
                _checkBoxDontShowAgain.Checked = false;
            }
        }

        #endregion

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            // A stored state overrides the value the caller set before load; null leaves it
            // unchanged.
            var state = XmlConfig.Dialogs.Deserialize<RemoveFromHardDiskState>(GetXmlConfigName());

            if (state != null)
                _checkBoxDeleteFromHardDisk.Checked = state.RemoveFromHardDisk;

            base.OnLoad(e);
        }

        #endregion

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Nothing is written unless the base class says the state should be kept.
            if (!ShouldSerializeState())
                return;

            var state = new RemoveFromHardDiskState {RemoveFromHardDisk = _checkBoxDeleteFromHardDisk.Checked};

            XmlConfig.Dialogs.Serialize(GetXmlConfigName(), state);
            XmlConfig.Dialogs.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The check box is added to the controls the base constructor built. Each SetChildIndex(…,
        /// 0) moves a control to the front, leaving the delete check box frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            _checkBoxDeleteFromHardDisk = new CheckBox();
            SuspendLayout();

            _checkBoxDontShowAgain.TabIndex = 2;
            _button1.TabIndex = 5;
            _button2.TabIndex = 4;
            _button3.TabIndex = 3;

            _checkBoxDeleteFromHardDisk.AutoSize = true;
            _checkBoxDeleteFromHardDisk.BackColor = SystemColors.ButtonHighlight;
            _checkBoxDeleteFromHardDisk.Location = new Point(89, 52);
            _checkBoxDeleteFromHardDisk.Name = "_checkBoxDeleteFromHardDisk";
            _checkBoxDeleteFromHardDisk.Size = new Size(126, 17);
            _checkBoxDeleteFromHardDisk.TabIndex = 1;
            _checkBoxDeleteFromHardDisk.Text = "Delete from hard disk";
            _checkBoxDeleteFromHardDisk.UseVisualStyleBackColor = false;

            Controls.Add(_checkBoxDeleteFromHardDisk);
            Name = "DlgDeleteFileItem";
            Text = "Delete File Item";
            Controls.SetChildIndex(_button1, 0);
            Controls.SetChildIndex(_button2, 0);
            Controls.SetChildIndex(_button3, 0);
            Controls.SetChildIndex(_checkBoxDontShowAgain, 0);
            Controls.SetChildIndex(_checkBoxDeleteFromHardDisk, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
