/*
 * Hosts a JVShortcutSelection form inside this dialog and passes shortcuts between it and the
 * callback sink as strings. OnLoad hands any shortcut string from the sink to the embedded form as
 * its default. When the form reports a selection, the created shortcut's string is sent back to
 * the sink and the dialog closes through OnOK. When the form reports an abort, the dialog closes
 * through OnCancel instead.
 */
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVDotNetApplications.Dialogs.Base;
using Solnolia.JVDotNetApplications.ShortCutSelection;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs
{
    /// <summary>
    /// Dialog to allow user to select a shortcut key
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DlgSelectShortcutKey : DlgUserControlBase
    {
        #region private fields

        private JVShortcutSelection _ShorcutSelection = null;
        private IContainer components = null;

        #endregion private fields

        #region constructor          

        /// <summary>
        /// Standard constructor
        /// </summary>
        public DlgSelectShortcutKey()
        {
            InitializeComponent();
            this._ShorcutSelection = new JVShortcutSelection();
            // A Form must have TopLevel set to false before it can be added to another control's
            // Controls collection, and removing the border lets it fill this dialog without a
            // frame.
            this._ShorcutSelection.TopLevel = false;
            this._ShorcutSelection.Dock = DockStyle.Fill;
            this._ShorcutSelection.FormBorderStyle = FormBorderStyle.None;
            this.Controls.Add(this._ShorcutSelection);
            // The dialog's client area is sized to match the embedded form.
            this.ClientSize = this._ShorcutSelection.Size;
            this._ShorcutSelection.Visible = true;
            this._ShorcutSelection.ShortCutSelected += new Action(this._ShorcutSelection_ShortCutSelected);
            this._ShorcutSelection.ShortCutSelectionAborted += new Action(this._ShorcutSelection_ShortCutSelectionAborted);
        }

        public override string Text
        {
            get { return "Select a Shortcut"; }
        }

        public override IButtonControl OKButton
        {
            // OK and Cancel are not buttons of this control but the embedded form's AcceptButton
            // and CancelButton.
            get { return this._ShorcutSelection.AcceptButton; }

        }

        public override IButtonControl CancelButton
        {
            get { return this._ShorcutSelection.CancelButton; }
        }


        #endregion constructor

        #region event handler
        private void _ShorcutSelection_ShortCutSelectionAborted()
        {
            this.OnCancel();
        }

        private void _ShorcutSelection_ShortCutSelected()
        {
            JVShortcut jVShortcut = this._ShorcutSelection.GetCreatedShortcut();
            // When no shortcut was created nothing is sent to the sink, yet the dialog still
            // closes through OnOK.
            if (jVShortcut != null)
                this.m_CallbackSink.SetDlgParam(jVShortcut.ToString());
            this.OnOK();
        }

        #endregion event handler
        #region internal functions

        protected override void OnLoad(EventArgs e)
        {
            if (this.m_CallbackSink == null)
            {
                throw new System.ApplicationException("DlgSelectShortcutKey: Cannot open dialog with no Sink");
            }

            string sShortcut = this.m_CallbackSink.GetDlgParam();
            // An empty parameter leaves the selection form without a default shortcut.
            if (!string.IsNullOrEmpty(sShortcut))
            {
                _ShorcutSelection.SetDefaultShortcut(new JVShortcut(sShortcut));
            }
            base.OnLoad(e);
        }



        #endregion internal functions

        #region designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DlgSelectShortcutKey
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Name = "DlgSelectShortcutKey";
            this.ResumeLayout(false);
        }

        #endregion designer
    }
}
