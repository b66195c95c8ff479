/*
 * Collects a new user's name, level and password in a modal dialog and, on OK, adds that user to
 * the shared JetUserManagement. The constructor binds the level picker to the manager's level
 * list. The OK handler checks the name, then the two password boxes, encrypts the password, adds
 * the entry to JetUserDictionary and reads it back into User. Each failed check sets DialogResult
 * itself, and OK is set only after the user has been added, so User stays null unless the dialog
 * returns OK.
 */
namespace Solnolia.JetUserManagementDotNet
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JetUserManagementDotNet.Properties;

    /// <summary>
    /// Provides a method to add a user.
    /// Must enter a user-name,
    /// which must not be a duplicate,
    /// must enter a level,
    /// and must enter the password twice.
    /// </summary>
    internal class AddUserForm : Form
    {
        /// <summary>
        /// The <see cref="JetUserManagement"/> object.
        /// </summary>
        private JetUserManagement m_JetUserManagement;

        /// <summary>
        /// The added user.
        /// </summary>
        private JetUser m_JetUser;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// OK has no DialogResult of its own, so an OK click closes the dialog only when the click
        /// handler sets one; Cancel closes it through the DialogResult set in InitializeComponent.
        /// </summary>
        public Button m_ButtonCancel;
        public Button m_ButtonOK;
        private TextBox m_TextBoxPasswordConfirm;
        private TextBox m_TextBoxPassword;
        private TextBox m_TextBoxUserName;
        private ComboBox m_ComboBoxLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddUserForm"/> class,
        /// and fills the level-picker.
        /// </summary>
        /// <param name="jetUserManagement">The <see cref="JetUserManagement"/> object.</param>
        public AddUserForm(JetUserManagement jetUserManagement)
        {
            InitializeComponent();
            m_JetUserManagement = jetUserManagement;
            m_JetUser = null;
            // Must come after the two calls above, since it binds m_ComboBoxLevel, created by
            // InitializeComponent, to the level list of the stored manager.
            FillComboBoxLevel();
        }

        /// <summary>
        /// Gets the <see cref="JetUser"/>.
        /// </summary>
        public JetUser User
        {
            get
            {
                return m_JetUser;
            }
            private set
            {
                m_JetUser = value;
            }
        }

        /// <summary>
        /// Fills the combo-box for the levels.
        /// </summary>
        private void FillComboBoxLevel()
        {
            m_ComboBoxLevel.DataSource = new BindingList<JetLevel>(m_JetUserManagement.JetLevelList.LevelList);
            // The strings given to DisplayMember and ValueMember must match property names of
            // JetLevel.
            m_ComboBoxLevel.DisplayMember = "ComboDescription";
            m_ComboBoxLevel.ValueMember = "Level";
        }

        /// <summary>
        /// Validates and stores the user.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void m_ButtonOK_Click(object sender, EventArgs e)
        {
            // The name is checked before the passwords, so a bad name is reported first and the
            // password boxes are left as typed.
            if (IsValideUserName() == false)
            {
                return;
            }
            if (IsValidePassword() == false)
            {
                return;
            }
            string strPass = m_TextBoxPassword.Text;
            // The password is stored only in encrypted form, keyed by the user name.
            // ChangePasswordForm encrypts the typed old password the same way to compare it, so
            // both places must pass the same name and direction. The result overwrites strPass
            // through the ref argument.
            JetUserManagementEncryption.Encryption.StringCrypt(strPass, m_TextBoxUserName.Text, ref strPass, JetUserManagementEncryption.Encryption.CryptDirectionType.CryptDirectionEncrypt);
            // The picker is a drop-down list bound to the levels, so the selected item is a
            // JetLevel, and its Level number is what the new user entry stores.
            JetLevel jetlevel = m_ComboBoxLevel.SelectedItem as JetLevel;
            m_JetUserManagement.JetUserDictionary.AddJetUser(m_TextBoxUserName.Text, strPass, jetlevel.Level);
            // User is read back from the dictionary under the same name just added, so it is set
            // only after AddJetUser has run.
            User = m_JetUserManagement.JetUserDictionary[m_TextBoxUserName.Text];
            // Setting OK closes the modal dialog and tells the caller that User now holds the new
            // entry.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Validates the user-name.
        /// </summary>
        /// <returns>True if the user-name is valide.</returns>
        private bool IsValideUserName()
        {
            bool isEmptyName = string.IsNullOrEmpty(m_TextBoxUserName.Text);
            // Two cases share one message box: an empty name, or a name already in
            // JetUserDictionary. For example, an empty box shows the fixed "must be entered" text,
            // while an existing name shows Resources.DUPLICATE_NAME.
            if (isEmptyName || m_JetUserManagement.JetUserDictionary.ContainsKey(m_TextBoxUserName.Text))
            {
                if (MessageBox.Show(isEmptyName ? "A user name must be entered." : Resources.DUPLICATE_NAME, Resources.ERROR, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand).Equals(DialogResult.Retry))
                {
                    m_TextBoxUserName.SelectAll();
                    ActiveControl = m_TextBoxUserName;
                    // None keeps the dialog open so the name can be corrected; choosing Cancel in
                    // the box closes the whole dialog instead.
                    DialogResult = DialogResult.None;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the passwords.
        /// </summary>
        /// <returns>True if the password are valide.</returns>
        private bool IsValidePassword()
        {
            // Plain string equality is used, so two empty boxes match and an empty password
            // passes.
            if (m_TextBoxPassword.Text.Equals(m_TextBoxPasswordConfirm.Text) == false)
            {
                if (MessageBox.Show(Resources.PASSWORD_CONFIRM, Resources.ERROR, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand).Equals(DialogResult.Retry))
                {
                    m_TextBoxPassword.Clear();
                    m_TextBoxPasswordConfirm.Clear();
                    ActiveControl = m_TextBoxPassword;
                    DialogResult = DialogResult.None;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
                return false;
            }
            return true;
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
            m_TextBoxPasswordConfirm = new TextBox();
            m_TextBoxPassword = new TextBox();
            m_TextBoxUserName = new TextBox();
            m_ComboBoxLevel = new ComboBox();
            Label m_LabelPasswordConfirm = new Label();
            Label m_LabelPassword = new Label();
            Label m_LabelLevel = new Label();
            Label m_LabelUserName = new Label();
            SuspendLayout();
            // 
            // m_LabelPasswordConfirm
            // 
            m_LabelPasswordConfirm.AutoSize = true;
            m_LabelPasswordConfirm.Location = new System.Drawing.Point(12, 127);
            m_LabelPasswordConfirm.Name = "m_LabelPasswordConfirm";
            m_LabelPasswordConfirm.Size = new System.Drawing.Size(97, 13);
            m_LabelPasswordConfirm.TabIndex = 7;
            m_LabelPasswordConfirm.Text = "Re-enter Password";
            // 
            // m_LabelPassword
            // 
            m_LabelPassword.AutoSize = true;
            m_LabelPassword.Location = new System.Drawing.Point(12, 88);
            m_LabelPassword.Name = "m_LabelPassword";
            m_LabelPassword.Size = new System.Drawing.Size(56, 13);
            m_LabelPassword.TabIndex = 5;
            m_LabelPassword.Text = "Password:";
            // 
            // m_LabelLevel
            // 
            m_LabelLevel.AutoSize = true;
            m_LabelLevel.Location = new System.Drawing.Point(12, 48);
            m_LabelLevel.Name = "m_LabelLevel";
            m_LabelLevel.Size = new System.Drawing.Size(36, 13);
            m_LabelLevel.TabIndex = 3;
            m_LabelLevel.Text = "Level:";
            // 
            // m_LabelUserName
            // 
            m_LabelUserName.AutoSize = true;
            m_LabelUserName.Location = new System.Drawing.Point(12, 9);
            m_LabelUserName.Name = "m_LabelUserName";
            m_LabelUserName.Size = new System.Drawing.Size(63, 13);
            m_LabelUserName.TabIndex = 1;
            m_LabelUserName.Text = "User Name:";
            // 
            // m_ButtonCancel
            // 
            m_ButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_ButtonCancel.DialogResult = DialogResult.Cancel;
            m_ButtonCancel.Location = new System.Drawing.Point(177, 169);
            m_ButtonCancel.Name = "m_ButtonCancel";
            m_ButtonCancel.Size = new System.Drawing.Size(75, 23);
            m_ButtonCancel.TabIndex = 10;
            m_ButtonCancel.Text = "&Cancel";
            m_ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // m_ButtonOK
            // 
            m_ButtonOK.Anchor = AnchorStyles.Bottom;
            m_ButtonOK.Location = new System.Drawing.Point(94, 169);
            m_ButtonOK.Name = "m_ButtonOK";
            m_ButtonOK.Size = new System.Drawing.Size(75, 23);
            m_ButtonOK.TabIndex = 9;
            m_ButtonOK.Text = "&OK";
            m_ButtonOK.UseVisualStyleBackColor = true;
            m_ButtonOK.Click += new EventHandler(m_ButtonOK_Click);
            // 
            // m_TextBoxPasswordConfirm
            // 
            m_TextBoxPasswordConfirm.Location = new System.Drawing.Point(12, 143);
            m_TextBoxPasswordConfirm.Name = "m_TextBoxPasswordConfirm";
            m_TextBoxPasswordConfirm.Size = new System.Drawing.Size(240, 20);
            m_TextBoxPasswordConfirm.TabIndex = 8;
            m_TextBoxPasswordConfirm.UseSystemPasswordChar = true;
            // 
            // m_TextBoxPassword
            // 
            m_TextBoxPassword.Location = new System.Drawing.Point(12, 104);
            m_TextBoxPassword.Name = "m_TextBoxPassword";
            m_TextBoxPassword.Size = new System.Drawing.Size(240, 20);
            m_TextBoxPassword.TabIndex = 6;
            m_TextBoxPassword.UseSystemPasswordChar = true;
            // 
            // m_TextBoxUserName
            // 
            m_TextBoxUserName.Location = new System.Drawing.Point(12, 25);
            m_TextBoxUserName.Name = "m_TextBoxUserName";
            m_TextBoxUserName.Size = new System.Drawing.Size(240, 20);
            m_TextBoxUserName.TabIndex = 2;
            // 
            // m_ComboBoxLevel
            // 
            m_ComboBoxLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ComboBoxLevel.FormattingEnabled = true;
            m_ComboBoxLevel.Location = new System.Drawing.Point(12, 64);
            m_ComboBoxLevel.Name = "m_ComboBoxLevel";
            m_ComboBoxLevel.Size = new System.Drawing.Size(240, 21);
            m_ComboBoxLevel.TabIndex = 4;
            // 
            // AddUserForm
            // 
            AcceptButton = m_ButtonOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_ButtonCancel;
            ClientSize = new System.Drawing.Size(260, 200);
            Controls.Add(m_TextBoxUserName);
            Controls.Add(m_ComboBoxLevel);
            Controls.Add(m_TextBoxPasswordConfirm);
            Controls.Add(m_TextBoxPassword);
            Controls.Add(m_ButtonCancel);
            Controls.Add(m_ButtonOK);
            Controls.Add(m_LabelUserName);
            Controls.Add(m_LabelLevel);
            Controls.Add(m_LabelPasswordConfirm);
            Controls.Add(m_LabelPassword);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddUserForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add User";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
