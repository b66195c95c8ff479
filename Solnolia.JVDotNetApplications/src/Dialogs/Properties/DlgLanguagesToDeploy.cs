/*
 * Modal form that lets the user choose which project languages to deploy by wrapping a
 * UCLanguagesToDeploy control. The constructor only stores the project languages and the current
 * exclusion string. OnLoad passes them to the control. GetLanguagesNotToDeploy makes the control
 * read its current selection before returning the updated string.
 */
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
    [ComVisible(false)]
    public class DlgLanguagesToDeploy : StorableForm
    {
        private readonly string _languagesNotToDeploy;
        private readonly List<ResourceLanguage> _projectLanguages;
        private IContainer components;

        private UCLanguagesToDeploy controlLanguagesToDeploy;
        public Button m_ButtonCancel;
        public Button m_ButtonOK;

        public DlgLanguagesToDeploy(List<ResourceLanguage> projectLanguages, string languagesNotToDeploy )
        {
            _projectLanguages = projectLanguages;
            _languagesNotToDeploy = languagesNotToDeploy;
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The control is filled during Load, after the base handler runs, not in the
            // constructor.
            controlLanguagesToDeploy.SetData(_projectLanguages, _languagesNotToDeploy);
        }

        public string GetLanguagesNotToDeploy()
        {
            controlLanguagesToDeploy.ReadLanguagesNotToDeploy();
            return controlLanguagesToDeploy.LanguagesNotToDeploy;
        }
        #region Designer-generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK and Cancel buttons carry DialogResult values, so either one closes the form when
        /// it is shown modally. CausesValidation is off for Cancel, so Cancel works even when input
        /// fails validation.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_ButtonCancel = new System.Windows.Forms.Button();
            this.m_ButtonOK = new System.Windows.Forms.Button();
            this.controlLanguagesToDeploy = new Solnolia.JVDotNetApplications.Dialogs.Properties.UCLanguagesToDeploy();
            this.SuspendLayout();
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonCancel.CausesValidation = false;
            this.m_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ButtonCancel.Location = new System.Drawing.Point(333, 219);
            this.m_ButtonCancel.Name = "m_ButtonCancel";
            this.m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonCancel.TabIndex = 4;
            this.m_ButtonCancel.Text = "&Cancel";
            this.m_ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ButtonOK.Location = new System.Drawing.Point(252, 219);
            this.m_ButtonOK.Name = "m_ButtonOK";
            this.m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            this.m_ButtonOK.TabIndex = 3;
            this.m_ButtonOK.Text = "&OK";
            this.m_ButtonOK.UseVisualStyleBackColor = true;
            // 
            // controlLanguagesToDeploy
            // 
            this.controlLanguagesToDeploy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.controlLanguagesToDeploy.BackColor = System.Drawing.SystemColors.Control;
            this.controlLanguagesToDeploy.Location = new System.Drawing.Point(12, 12);
            this.controlLanguagesToDeploy.MinimumSize = new System.Drawing.Size(360, 180);
            this.controlLanguagesToDeploy.Name = "controlLanguagesToDeploy";
            this.controlLanguagesToDeploy.Padding = new System.Windows.Forms.Padding(3);
            this.controlLanguagesToDeploy.Size = new System.Drawing.Size(395, 200);
            this.controlLanguagesToDeploy.TabIndex = 0;
              // 
            // DlgLanguagesToDeploy
            // 
            this.AcceptButton = this.m_ButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_ButtonCancel;
            this.ClientSize = new System.Drawing.Size(420, 254);
            this.Controls.Add(this.m_ButtonCancel);
            this.Controls.Add(this.m_ButtonOK);
            this.Controls.Add(this.controlLanguagesToDeploy);
            this.Name = "DlgLanguagesToDeploy";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Languages To Deploy";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
