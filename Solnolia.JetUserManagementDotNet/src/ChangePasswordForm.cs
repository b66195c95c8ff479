/*
 * Replaces a user's password after checking that the new one was typed twice and, unless the check
 * is skipped, that the typed old password matches the stored one. The constructor fetches the
 * target user from JetUserDictionary and decides whether the old-password check applies. The check
 * is skipped when the logged-in user is an administrator or the target user, and the old-password
 * box is then disabled. The OK handler compares passwords in encrypted form, keyed by the target
 * user name, and writes the new encrypted password onto the fetched user.
 */
namespace Solnolia.JetUserManagementDotNet
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JetUserManagementDotNet.Properties;

    /// <summary>
    /// Provides a method to change the password of a user.
    /// If the old password is supplied, it must match the original password.
    /// The new password must be supplied twice.
    /// Administrators and the admninistered user may choose to ignore the old password.
    /// </summary>
    internal class ChangePasswordForm : Form
    {
        /// <summary>
        /// Whether the old password need not be validated.
        /// </summary>
        private bool m_bDisregardOldPassword;

        /// <summary>
        /// The <see cref="JetUserManagement"/> object.
        /// </summary>
        private JetUserManagement m_JetUserManagement;

        /// <summary>
        /// The user whose password is changed.
        /// </summary>
        private JetUser m_JetUser;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        public Button m_ButtonOK;
        public Button m_ButtonCancel;
        private TextBox m_TextBoxOldPassword;
        private TextBox m_TextBoxNewPassword;
        private TextBox m_TextBoxNewPasswordConfirm;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePasswordForm"/> class.
        /// </summary>
        /// <param name="strUserName">The user-name.</param>
        /// <param name="jetUserManagement">The <see cref="JetUserManagement"/> object.</param>
        public ChangePasswordForm(string strUserName, JetUserManagement jetUserManagement)
        {
            InitializeComponent();
            m_JetUserManagement = jetUserManagement;
            m_bDisregardOldPassword = false;
            // The user is looked up by strUserName once here; the OK handler both checks against
            // this object and writes to it.
            m_JetUser = m_JetUserManagement.JetUserDictionary[strUserName];
            // With nobody logged in, the flag stays false and the old password is required. A
            // logged-in non-administrator changing another user's password also keeps the check.
            if (m_JetUserManagement.LoggedInUser != null)
            {
                string strLoggedInUserName = m_JetUserManagement.LoggedInUser.Username;
                if (m_JetUserManagement.IsAdministrator(strLoggedInUserName) ||
                    strLoggedInUserName.Equals(strUserName))
                {
                    m_bDisregardOldPassword = true;
                    m_TextBoxOldPassword.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Validates and stores the new password.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void m_ButtonOK_Click(object sender, EventArgs e)
        {
            string strPass;
            // when the user is not an admiministrator, nor herself
            if (m_bDisregardOldPassword.Equals(false))
            {
                //      validate the old password
                string strOldPassword = m_TextBoxOldPassword.Text;
                // The typed text is encrypted with the target user's name, the same way
                // AddUserForm stores it, so it can be compared with the stored encrypted Password.
                JetUserManagementEncryption.Encryption.StringCrypt(strOldPassword, m_JetUser.Username, ref strOldPassword, JetUserManagementEncryption.Encryption.CryptDirectionType.CryptDirectionEncrypt);
                if (strOldPassword.Equals(m_JetUser.Password) == false)
                {
                    if (MessageBox.Show(Resources.WRONG_OLDPASSWORD, Resources.ERROR, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand).Equals(DialogResult.Retry))
                    {
                        m_TextBoxOldPassword.Clear();
                        ActiveControl = m_TextBoxOldPassword;
                        DialogResult = DialogResult.None;
                    }
                    else
                    {
                        // Giving up on the old password closes the dialog with Abort rather than
                        // OK, and the password is left unchanged.
                        DialogResult = DialogResult.Abort;
                    }
                    return;
                }
            }
            // validate the password twice
            if (m_TextBoxNewPassword.Text.Equals(m_TextBoxNewPasswordConfirm.Text) == false)
            {
                // This check runs only after the old password passes, so a wrong old password
                // never clears the new-password boxes.
                if (MessageBox.Show(Resources.PASSWORD_CONFIRM, Resources.ERROR, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand).Equals(DialogResult.Retry))
                {
                    m_TextBoxNewPassword.Clear();
                    m_TextBoxNewPasswordConfirm.Clear();
                    ActiveControl = m_TextBoxNewPassword;
                    DialogResult = DialogResult.None;
                }
                else
                {
                    DialogResult = DialogResult.Abort;
                }
                return;
            }
            strPass = m_TextBoxNewPassword.Text;
            JetUserManagementEncryption.Encryption.StringCrypt(strPass, m_JetUser.Username, ref strPass, JetUserManagementEncryption.Encryption.CryptDirectionType.CryptDirectionEncrypt);
            // The encrypted new password is set on the user object fetched in the constructor.
            m_JetUser.Password = strPass;
            // OK is set only after the password is written, so the caller can read OK as meaning
            // the change was made.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            m_TextBoxOldPassword = new TextBox();
            m_TextBoxNewPassword = new TextBox();
            m_TextBoxNewPasswordConfirm = new TextBox();
            m_ButtonOK = new Button();
            m_ButtonCancel = new Button();
            Label m_LabelOldPassword = new Label();
            Label m_LabelNewPassword = new Label();
            Label m_LabelNewPasswordConfirm = new Label();
            SuspendLayout();
            // 
            // m_LabelOldPassword
            // 
            m_LabelOldPassword.AutoSize = true;
            m_LabelOldPassword.Location = new System.Drawing.Point(12, 9);
            m_LabelOldPassword.Name = "m_LabelOldPassword";
            m_LabelOldPassword.Size = new System.Drawing.Size(72, 13);
            m_LabelOldPassword.TabIndex = 0;
            m_LabelOldPassword.Text = "Old Password";
            // 
            // m_LabelNewPassword
            // 
            m_LabelNewPassword.AutoSize = true;
            m_LabelNewPassword.Location = new System.Drawing.Point(12, 48);
            m_LabelNewPassword.Name = "m_LabelNewPassword";
            m_LabelNewPassword.Size = new System.Drawing.Size(78, 13);
            m_LabelNewPassword.TabIndex = 2;
            m_LabelNewPassword.Text = "New Password";
            // 
            // m_LabelNewPasswordConfirm
            // 
            m_LabelNewPasswordConfirm.AutoSize = true;
            m_LabelNewPasswordConfirm.Location = new System.Drawing.Point(12, 87);
            m_LabelNewPasswordConfirm.Name = "m_LabelNewPasswordConfirm";
            m_LabelNewPasswordConfirm.Size = new System.Drawing.Size(122, 13);
            m_LabelNewPasswordConfirm.TabIndex = 4;
            m_LabelNewPasswordConfirm.Text = "Re-enter New Password";
            // 
            // m_TextBoxOldPassword
            // 
            m_TextBoxOldPassword.Location = new System.Drawing.Point(12, 25);
            m_TextBoxOldPassword.Name = "m_TextBoxOldPassword";
            m_TextBoxOldPassword.Size = new System.Drawing.Size(240, 20);
            m_TextBoxOldPassword.TabIndex = 1;
            m_TextBoxOldPassword.UseSystemPasswordChar = true;
            // 
            // m_TextBoxNewPassword
            // 
            m_TextBoxNewPassword.Location = new System.Drawing.Point(12, 64);
            m_TextBoxNewPassword.Name = "m_TextBoxNewPassword";
            m_TextBoxNewPassword.Size = new System.Drawing.Size(240, 20);
            m_TextBoxNewPassword.TabIndex = 3;
            m_TextBoxNewPassword.UseSystemPasswordChar = true;
            // 
            // m_TextBoxNewPasswordConfirm
            // 
            m_TextBoxNewPasswordConfirm.Location = new System.Drawing.Point(12, 103);
            m_TextBoxNewPasswordConfirm.Name = "m_TextBoxNewPasswordConfirm";
            m_TextBoxNewPasswordConfirm.Size = new System.Drawing.Size(240, 20);
            m_TextBoxNewPasswordConfirm.TabIndex = 5;
            m_TextBoxNewPasswordConfirm.UseSystemPasswordChar = true;
            // 
            // m_ButtonOK
            // 
            m_ButtonOK.Anchor = AnchorStyles.Bottom;
            m_ButtonOK.Location = new System.Drawing.Point(96, 129);
            m_ButtonOK.Name = "m_ButtonOK";
            m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            m_ButtonOK.TabIndex = 6;
            m_ButtonOK.Text = "&OK";
            m_ButtonOK.UseVisualStyleBackColor = true;
            m_ButtonOK.Click += new EventHandler(m_ButtonOK_Click);
            // 
            // m_ButtonCancel
            // 
            m_ButtonCancel.DialogResult = DialogResult.Cancel;
            m_ButtonCancel.Location = new System.Drawing.Point(177, 129);
            m_ButtonCancel.Name = "m_ButtonCancel";
            m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            m_ButtonCancel.TabIndex = 7;
            m_ButtonCancel.Text = "&Cancel";
            m_ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // ChangePasswordForm
            // 
            AcceptButton = m_ButtonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_ButtonCancel;
            ClientSize = new System.Drawing.Size(260, 160);
            Controls.Add(m_ButtonCancel);
            Controls.Add(m_ButtonOK);
            Controls.Add(m_TextBoxNewPasswordConfirm);
            Controls.Add(m_TextBoxNewPassword);
            Controls.Add(m_TextBoxOldPassword);
            Controls.Add(m_LabelNewPasswordConfirm);
            Controls.Add(m_LabelNewPassword);
            Controls.Add(m_LabelOldPassword);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChangePasswordForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Change Password";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
