/*
 * Shows a login dialog. The constructor fills a drop-down with the users of the given
 * JetUserManagement and selects the first one. The OK handler checks the typed password through
 * JetUser.Login. On success it stores the user as LoggedInUser and closes with OK. On failure the
 * user picks Retry, which clears the password and keeps the form open, or Cancel, which closes it.
 */
namespace Solnolia.JetUserManagementDotNet
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JetUserManagementDotNet.Properties;

    /// <summary>
    /// Provides a method to log in.
    /// Must pick a user and enter the password of that user.
    /// </summary>
    internal class LoginForm : Form
    {
        /// <summary>
        /// The <see cref="JetUserManagement"/> object.
        /// </summary>
        private JetUserManagement m_JetUserManagement;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        public Button m_ButtonCancel;
        public Button m_ButtonOK;
        private TextBox m_TextBoxPassword;
        private ComboBox m_ComboBoxUserName;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginForm"/> class,
        /// and fills the user-picker.
        /// </summary>
        /// <param name="jetUserManagement">The <see cref="JetUserManagement"/> object.</param>
        public LoginForm(JetUserManagement jetUserManagement)
        {
            InitializeComponent();
            m_JetUserManagement = jetUserManagement;
            // The objects in UserList are added as they are, so the drop-down shows each one
            // through its ToString, and SelectedItem hands back that same object.
            m_ComboBoxUserName.Items.AddRange(m_JetUserManagement.JetUserList.UserList.ToArray());
            // With an empty list nothing is selected, so SelectedItem stays null and every OK
            // click fails the check below.
            if (m_ComboBoxUserName.Items.Count > 0)
            {
                m_ComboBoxUserName.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Verifies the password and logs the user in.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void m_ButtonOK_Click(object sender, EventArgs e)
        {
            JetUser jetUser = m_ComboBoxUserName.SelectedItem as JetUser;
            if (jetUser != null && jetUser.Login(m_TextBoxPassword.Text))
            {
                m_JetUserManagement.LoggedInUser = jetUser;
                DialogResult = DialogResult.OK;
                return;
            }
            // Reached both for a wrong password and for no selected user, so the message cannot
            // tell these apart.
            if (MessageBox.Show("Wrong user name or password.", Resources.ERROR, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand).Equals(DialogResult.Retry))
            {
                m_TextBoxPassword.Clear();
                ActiveControl = m_TextBoxPassword;
                // Setting None keeps the form open. Enter triggers OK again because AcceptButton
                // is the OK button.
                DialogResult = DialogResult.None;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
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
            m_ButtonCancel = new Button();
            m_ButtonOK = new Button();
            m_TextBoxPassword = new TextBox();
            m_ComboBoxUserName = new ComboBox();
            Label m_LabelPassword = new Label();
            Label m_LabelUserName = new Label();
            SuspendLayout();
            // 
            // m_LabelUserName
            // 
            m_LabelUserName.AutoSize = true;
            m_LabelUserName.Location = new System.Drawing.Point(12, 9);
            m_LabelUserName.Name = "m_LabelUserName";
            m_LabelUserName.Size = new System.Drawing.Size(63, 13);
            m_LabelUserName.TabIndex = 0;
            m_LabelUserName.Text = "User Name:";
            // 
            // m_LabelPassword
            // 
            m_LabelPassword.AutoSize = true;
            m_LabelPassword.Location = new System.Drawing.Point(12, 48);
            m_LabelPassword.Name = "m_LabelPassword";
            m_LabelPassword.Size = new System.Drawing.Size(56, 13);
            m_LabelPassword.TabIndex = 2;
            m_LabelPassword.Text = "Password:";
            // 
            // m_ComboBoxUserName
            // 
            m_ComboBoxUserName.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ComboBoxUserName.FormattingEnabled = true;
            m_ComboBoxUserName.Location = new System.Drawing.Point(12, 25);
            m_ComboBoxUserName.Name = "m_ComboBoxUserName";
            m_ComboBoxUserName.Size = new System.Drawing.Size(240, 21);
            m_ComboBoxUserName.TabIndex = 1;
            // 
            // m_TextBoxPassword
            // 
            m_TextBoxPassword.Location = new System.Drawing.Point(12, 64);
            m_TextBoxPassword.Name = "m_TextBoxPassword";
            m_TextBoxPassword.Size = new System.Drawing.Size(240, 20);
            m_TextBoxPassword.TabIndex = 3;
            m_TextBoxPassword.UseSystemPasswordChar = true;
            // 
            // m_ButtonOK
            // 
            m_ButtonOK.Anchor = AnchorStyles.Bottom;
            m_ButtonOK.Location = new System.Drawing.Point(94, 95);
            m_ButtonOK.Name = "m_ButtonOK";
            m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            m_ButtonOK.TabIndex = 4;
            m_ButtonOK.Text = "&OK";
            m_ButtonOK.UseVisualStyleBackColor = true;
            m_ButtonOK.Click += new EventHandler(m_ButtonOK_Click);
            // 
            // m_ButtonCancel
            // 
            m_ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_ButtonCancel.DialogResult = DialogResult.Cancel;
            m_ButtonCancel.Location = new System.Drawing.Point(177, 95);
            m_ButtonCancel.Name = "m_ButtonCancel";
            m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            m_ButtonCancel.TabIndex = 5;
            m_ButtonCancel.Text = "&Cancel";
            m_ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // LoginForm
            // 
            AcceptButton = m_ButtonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_ButtonCancel;
            ClientSize = new System.Drawing.Size(260, 126);
            Controls.Add(m_ComboBoxUserName);
            Controls.Add(m_TextBoxPassword);
            Controls.Add(m_ButtonCancel);
            Controls.Add(m_ButtonOK);
            Controls.Add(m_LabelUserName);
            Controls.Add(m_LabelPassword);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LoginForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Login";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
