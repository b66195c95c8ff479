/*
 * Shows the users held by a JetUserManagement object in a grid, and turns grid and button actions
 * into calls on that object. Each change the model accepts is reported through
 * PropertyChangedNotifier. After construction, LoadData builds three columns (name, level
 * description, password button) and one row per user, keeping the JetUser in the name cell's Tag
 * so later handlers can find it. Editing stays off until an administrator logs in, which enables
 * the buttons and the name and level columns. Cell edits pass through CellValidating, which can
 * cancel them, then CellEndEdit, which commits to the model and restores the old value if the
 * commit is refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.Controls.UserControls.PropertyPageTree;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.UserManagement
{
    [ComVisible(false)]
    class UCPropertyPageUserManagement : UserControl
    {
        /// <summary>
        /// Shared model: every handler reads and changes users, levels and login state through it,
        /// and the grid only mirrors it.
        /// </summary>
        private JetUserManagement m_JetUserManagement;
        /// <summary>
        /// Used only to mark the owning project modified after the level list editor runs.
        /// </summary>
        private Guid m_projectGuid;

        /// <summary>
        /// The handlers call this without a null check, so it must be assigned before LoadData and
        /// before any user action.
        /// </summary>
        private PropertyChangedNotifier m_PropertyChangedNotifier;

        private IContainer components;
        public DataGridView m_DataGridViewUserManagement;
        public Button m_ButtonLogin;
        public CheckBox m_CheckBoxSimplifiedLogin;
        public Button m_ButtonRemoveUser;
        public Button m_ButtonAddUser;
        private Label m_LabelLogin;
        private Label m_LabelUser;
        private Solnolia.Controls.UserControls.LineSeparator.LineSeparator m_LineSeparator3;
        private Solnolia.Controls.UserControls.LineSeparator.LineSeparator m_LineSeparator5;
        private Label m_LabelLevellist;
        public Button m_ButtonEditLevellist;
        private Solnolia.Controls.UserControls.LineSeparator.LineSeparator m_LineSeparator1;

        /// <summary>
        /// Only stores its arguments; the grid has no columns until LoadData is called.
        /// </summary>
        public UCPropertyPageUserManagement(JetUserManagement jetUserManagement, Guid projectGuid)
        {
            InitializeComponent();

            m_JetUserManagement = jetUserManagement;
            m_projectGuid = projectGuid;            
        }


        /// <summary>
        /// Each call inserts another set of columns, so call it once. Setting Checked first can
        /// raise CheckStateChanged, which writes the same value back to the model and sends a
        /// notification.
        /// </summary>
        public void LoadData()
        {
            m_CheckBoxSimplifiedLogin.Checked = m_JetUserManagement.SimplifiedLogin;

            AddColumns();
            // Each row keeps its JetUser in the name cell's Tag. The edit, validation and
            // level-sync handlers read the user from there rather than from the displayed text.
            foreach (JetUser jetUser in m_JetUserManagement.JetUserList.UserList)
            {
                int nRow = m_DataGridViewUserManagement.Rows.Add();
                m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.USER].Value = jetUser.Username;
                m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.USER].Tag = jetUser;

                (m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.DESCRIPTION] as DataGridViewComboBoxCell).Value = LevelDescription(jetUser.Level);
            }
            // Sorting by name reorders the rows, so handlers find users by row content and Tag,
            // never by list position.
            m_DataGridViewUserManagement.Sort(m_DataGridViewUserManagement.Columns[UserManagement.USER], ListSortDirection.Ascending);
        }

        /// <summary>
        /// Inserting at 0, 1 and 2 fixes the order name, level, password. The handlers look columns
        /// up by name, so this order only affects the display.
        /// </summary>
        private void AddColumns()
        {
            int col = 0;
            AddUserColumn(col++);      // USER                        
            AddDescriptionColumn(col++);   // DESCRIPTION
            AddPasswordColumn(col++);  // PASSWORD
        }

        /// <summary>
        /// Read-only at first; EnableControls makes it editable for an administrator so names can
        /// be changed in place.
        /// </summary>
        private void AddUserColumn(int nCol)
        {
            DataGridViewTextBoxColumn newColumn = new DataGridViewTextBoxColumn();
            newColumn.HeaderText = UserManagement.USER;
            newColumn.Name = UserManagement.USER;
            newColumn.ReadOnly = true;
            newColumn.Resizable = DataGridViewTriState.True;
            newColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            m_DataGridViewUserManagement.Columns.Insert(nCol, newColumn);            
        }

        /// <summary>
        /// The cell value is the level's description, as the list shows it (a combo cell's value
        /// type is text under Mono); a user level missing from LevelList leaves the cell empty.
        /// </summary>
        private void AddDescriptionColumn(int nCol)
        {
            DataGridViewComboBoxColumn newColumn = new DataGridViewComboBoxColumn();
            newColumn.HeaderText = UserManagement.DESCRIPTION;
            newColumn.Name = UserManagement.DESCRIPTION;
            newColumn.ReadOnly = true;  // make column readonly
            newColumn.Resizable = DataGridViewTriState.True;
            newColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // With DisplayStyle set to Nothing, the cell is drawn without a drop-down button until
            // it is edited.
            newColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            // Bound to the live LevelList, so the choices follow the model. Display and value are
            // both ComboDescription, which DescriptionCellEndEdit maps back to a level number.
            newColumn.DataSource = m_JetUserManagement.JetLevelList.LevelList;
            newColumn.DisplayMember = nameof(JetLevel.ComboDescription);
            newColumn.ValueMember = nameof(JetLevel.ComboDescription);
            m_DataGridViewUserManagement.Columns.Insert(nCol, newColumn);            
        }

        /// <summary>
        /// Returns null when no level in LevelList has this number, which leaves the cell empty.
        /// Example: if only levels 1 and 5 exist and a user has level 3, the cell shows nothing.
        /// </summary>
        private string LevelDescription(uint level)
        {
            return m_JetUserManagement.JetLevelList.LevelList.FirstOrDefault(l => l.Level == level)?.ComboDescription;
        }
        
        private void AddPasswordColumn(int nCol)
        {
            DataGridViewButtonColumn newColumn = new DataGridViewButtonColumn();
            newColumn.HeaderText = UserManagement.PASSWORD;
            newColumn.Name = UserManagement.PASSWORD;
            newColumn.ReadOnly = true;  // make column readonly
            newColumn.Resizable = DataGridViewTriState.False;
            newColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            newColumn.FlatStyle = FlatStyle.Popup;
            newColumn.Text = UserManagement.CHANGE;
            // Makes every row's button show the CHANGE text without setting a value in each cell.
            newColumn.UseColumnTextForButtonValue = true;
            m_DataGridViewUserManagement.Columns.Insert(nCol, newColumn);            
        }


		/// <summary>
		/// RowIndex is -1 for a header click, so header clicks and clicks in other columns are
		/// ignored.
		/// </summary>
		private void m_DataGridViewUserManagement_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != m_DataGridViewUserManagement.Columns[UserManagement.PASSWORD].Index)
            {
                return;
            }

            // The name is read from the cell text, which UserCellEndEdit either commits to the
            // model or reverts to the model's name.
            string strUsername = m_DataGridViewUserManagement.Rows[e.RowIndex].Cells[UserManagement.USER].Value.ToString();

            // No notification is sent when the model reports that the password was not changed.
            if (m_JetUserManagement.ChangePassword(strUsername))
                m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.ChangePassword");
        }

        /**
         * Activates the control elements according to the user function level
         */
        private void m_ButtonLogin_Click(object sender, EventArgs e)
        {
            // One button toggles between states: if a user is logged in, this click logs out.
            if (m_JetUserManagement.LoggedInUser != null)
            {
                // EnableControls reads LoggedInUser.Username, so it runs before Logout, while the
                // user is still set.
                EnableControls(false);

                m_JetUserManagement.Logout();
                m_ButtonLogin.Text = UserManagement.LOGIN;
            }
            else  // login
            {
                if (m_JetUserManagement.Login())
                {
                    // A login by a non-administrator leaves editing disabled but still switches
                    // the button to log out.
                    if (m_JetUserManagement.IsAdministrator(m_JetUserManagement.LoggedInUser.Username))
                    {
                        EnableControls(true);
                    }                                      

                    m_ButtonLogin.Text = UserManagement.LOGOUT;
                }                
            }
        }

        /**
         * Afer a valid user login the adding/removing of users 
         * and the user level editing will be enabled
         */
        private void EnableControls(bool bEnable)
        {
            m_ButtonAddUser.Enabled = bEnable;
            m_ButtonRemoveUser.Enabled = bEnable;
            m_ButtonEditLevellist.Enabled = bEnable;
            m_CheckBoxSimplifiedLogin.Enabled = bEnable;            
            // Column ReadOnly decides whether names and levels can be edited in their cells; both
            // validating helpers also skip read-only cells.
            m_DataGridViewUserManagement.Columns[UserManagement.USER].ReadOnly = !bEnable;
            m_DataGridViewUserManagement.Columns[UserManagement.DESCRIPTION].ReadOnly = !bEnable;                       
            
            foreach (DataGridViewRow row in m_DataGridViewUserManagement.Rows)
            {
                // String Equals against the cell value is case-sensitive. The loop stops at the
                // first match, so only one row's level cell is locked.
                if (m_JetUserManagement.LoggedInUser.Username.Equals(row.Cells[UserManagement.USER].Value))
                {
                    row.Cells[UserManagement.DESCRIPTION].ReadOnly = true;   // logged in user can not change it's own description (user level)
                    break;
                }
            }
        }

        
        private void m_CheckBoxSimplifiedLogin_CheckStateChanged(object sender, EventArgs e)
        {
            // Writes straight to the model on every change of the box, in both directions, with no
            // confirmation.
            m_JetUserManagement.SimplifiedLogin = (sender as CheckBox).Checked;            
            m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.CheckStateChanged");            
        }


        /**
         * Remove an existing user from the user list
         */
        private void m_ButtonRemoveUser_Click(object sender, EventArgs e)
        {
            // SelectedRows counts only rows selected as whole rows. MultiSelect is off, so at most
            // one user is removed per click.
            if (m_DataGridViewUserManagement.SelectedRows.Count > 0)
            {
                DataGridViewRow dataGridViewUser = m_DataGridViewUserManagement.SelectedRows[0];
                string strUser = dataGridViewUser.Cells[UserManagement.USER].Value.ToString();               

                // The grid row is removed only after the model accepts, so a refused removal
                // leaves both grid and model unchanged.
                if (m_JetUserManagement.RemoveUser(strUser))
                {
                    m_DataGridViewUserManagement.Rows.Remove(dataGridViewUser);
                    m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.RemoveUser");
                }
            }
        }

        /**
         * Add a new user to the user list
         */
        private void m_ButtonAddUser_Click(object sender, EventArgs e)
        {
            JetUser newUser;
            // AddUser hands back the new JetUser through its out parameter. False means nothing
            // was added, and the grid is left alone.
            if (m_JetUserManagement.AddUser(out newUser))
            {
                int nRow = m_DataGridViewUserManagement.Rows.Add();
                m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.USER].Value = newUser.Username;
                m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.USER].Tag = newUser;
                m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.USER].Selected = true;
                
                DataGridViewComboBoxCell cell = m_DataGridViewUserManagement.Rows[nRow].Cells[UserManagement.DESCRIPTION] as DataGridViewComboBoxCell;
                // The level cell also gets the user as Tag here, unlike rows built by LoadData;
                // the handlers read the user from the name cell.
                cell.Tag = newUser;          
                cell.Value = LevelDescription((cell.Tag as JetUser).Level);                                               
                
                m_DataGridViewUserManagement.Refresh();
                // Sorting after the add moves the new row into name order; the selection set above
                // moves with the cell.
                m_DataGridViewUserManagement.Sort(m_DataGridViewUserManagement.Columns[UserManagement.USER], ListSortDirection.Ascending);
                m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.AddUser");
            }
        }
        
        /**
         * Edit the level list 
         */
        private void m_ButtonEditLevellist_Click(object sender, EventArgs e)
        {            
            // Only an accepted edit raises a notification, but the rows are resynced and the
            // project is marked modified in either case.
            if (m_JetUserManagement.EditLevels())
            {                                               
                m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.EditLevels");
            }

            DataGridViewComboBoxCell levelDescriptionComboBoxCell;
            JetUser jetUser;
            // Level descriptions may have changed, so each row's cell is set again from its user's
            // level. A level that is no longer in the list leaves the cell empty.
            foreach (DataGridViewRow row in m_DataGridViewUserManagement.Rows)
            {                                    
                levelDescriptionComboBoxCell = m_DataGridViewUserManagement.Rows[row.Index].Cells[UserManagement.DESCRIPTION] as DataGridViewComboBoxCell;
                jetUser = m_DataGridViewUserManagement.Rows[row.Index].Cells[UserManagement.USER].Tag as JetUser;                
                levelDescriptionComboBoxCell.Value = LevelDescription(jetUser.Level);  // sync level combobox cell with user level                
            }
            m_DataGridViewUserManagement.Refresh();

            Model.Instance.SetProjectModified(m_projectGuid, true);
        }

        /// <summary>
        /// Runs for every cell. Each helper checks the column name itself, so at most one of them
        /// acts on a given cell.
        /// </summary>
        private void m_DataGridViewUserManagement_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            UserCellValidating(sender, e);
            DescriptionCellValidating(sender, e);            
        }
       
        /**
         * Check if the new username is not empty and is not already existing 
         */
        private void UserCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;

            // Skips read-only cells, which covers every cell before an administrator logs in.
            if (dataGridView.CurrentCell.ReadOnly)
            {
                return;
            }

            if (dataGridView.Columns[e.ColumnIndex].Name.Equals(UserManagement.USER))
            {
                // FormattedValue is the text about to be committed; it is not yet stored in the
                // cell.
                string username = e.FormattedValue.ToString();
                if (username.Length == 0)
                {
                    m_DataGridViewUserManagement.Rows[e.RowIndex].ErrorText = UserManagement.EMPTY_USERNAME;
                    e.Cancel = true;
                }
                else
                {
                    JetUser jetUser = (m_DataGridViewUserManagement.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewTextBoxCell).Tag as JetUser;
                    // Keeping the same name is allowed; only a different name already present in
                    // the model is refused. Example: renaming op1 to op1 passes, while renaming
                    // op1 to an existing op2 sets DUPPLICATE_USERNAME and cancels, which keeps the
                    // cell in edit mode.
                    if (!username.Equals(jetUser.Username) && m_JetUserManagement.JetUserExists(username))
                    {
                        m_DataGridViewUserManagement.Rows[e.RowIndex].ErrorText = UserManagement.DUPPLICATE_USERNAME;
                        e.Cancel = true;
                    }
                }          
            }
        }

        private void DescriptionCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView dataGridView = sender as DataGridView;

            // Reads CurrentCell from the field rather than the sender; both refer to this
            // control's only grid.
            if (m_DataGridViewUserManagement.CurrentCell.ReadOnly)
            {
                return;
            }

            if (dataGridView.Columns[e.ColumnIndex].Name.Equals(UserManagement.DESCRIPTION))
            {
                JetUser jetUser = (m_DataGridViewUserManagement.Rows[e.RowIndex].Cells[UserManagement.USER] as DataGridViewTextBoxCell).Tag as JetUser;
                // Only an actual change of description is checked, so leaving the level as it was
                // passes even for a user whose level cannot be changed.
                if (!e.FormattedValue.Equals(dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue) &&
                    !m_JetUserManagement.IsUserLevelChangeable(jetUser.Username))
                {
                    m_DataGridViewUserManagement.Rows[e.RowIndex].ErrorText = UserManagement.CHANGE_LEVEL_DENIED;
                    e.Cancel = true;
                }
            }
        }
       

        private void m_DataGridViewUserManagement_CellValidated(object sender, DataGridViewCellEventArgs e)
        {            
            // Clears the row error set by either validating helper once the cell passes
            // validation.
            m_DataGridViewUserManagement.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        private void m_DataGridViewUserManagement_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // As with validation, both helpers run and each one filters by column name.
            UserCellEndEdit(sender, e);
            DescriptionCellEndEdit(sender, e);
        }

        /**
         * Change the user name
         */
        private void UserCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (m_DataGridViewUserManagement.Columns[e.ColumnIndex].Name.Equals(UserManagement.USER))
            {
                DataGridViewTextBoxCell cell = m_DataGridViewUserManagement.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewTextBoxCell;
                JetUser jetUser = cell.Tag as JetUser;

                // On refusal the cell shows the model's current name again, so the grid matches
                // the model.
                if (m_JetUserManagement.ChangeUserName(cell.Value.ToString(), jetUser))
                {
                    m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.ChangeUserName");
                }
                else  // revert changes
                {
                    cell.Value = jetUser.Username;
                    m_DataGridViewUserManagement.Refresh();
                }
            }
        }

        /**
         * Change the user level (user functions)
         */
        private void DescriptionCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {            
            if (m_DataGridViewUserManagement.Columns[e.ColumnIndex].Name.Equals(UserManagement.DESCRIPTION))
            {                                
                DataGridViewComboBoxCell levelDescriptionComboBoxCell = m_DataGridViewUserManagement.Rows[e.RowIndex].Cells[UserManagement.DESCRIPTION] as DataGridViewComboBoxCell;
                JetUser jetUser = (m_DataGridViewUserManagement.Rows[e.RowIndex].Cells[UserManagement.USER] as DataGridViewTextBoxCell).Tag as JetUser;
                // First throws InvalidOperationException when no level has this description. If
                // two levels share a description, the earlier one in LevelList is chosen.
                uint level = m_JetUserManagement.JetLevelList.LevelList.First(l => l.ComboDescription.Equals(levelDescriptionComboBoxCell.Value)).Level;
                if (m_JetUserManagement.ChangeUserLevel(jetUser.Username, level))
                {
                    m_PropertyChangedNotifier.OnPropertyChanged("UCPropertyPageUserManagement.ChangeUserLevel");
                }
                else
                {
                    // Reverts the cell to the description of the level the model still holds for
                    // this user.
                    levelDescriptionComboBoxCell.Value = LevelDescription(jetUser.Level); // revert changes
                    m_DataGridViewUserManagement.Refresh();
                }
            }
        }


        /// <summary>
        /// Must be set by the owner before LoadData; see the field.
        /// </summary>
        public PropertyChangedNotifier PropertyChangedNotifier
        {
            get { return m_PropertyChangedNotifier; }
            set { m_PropertyChangedNotifier = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when present, then lets the base class dispose the
            // control and its children.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid fills the left side, and the buttons and labels are anchored
        /// to the right. Add, Remove, Edit and Simplified start disabled. Users cannot add or
        /// delete rows directly, so every row comes from LoadData or the Add button and carries a
        /// JetUser.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            this.m_DataGridViewUserManagement = new DataGridView();
            this.m_ButtonLogin = new Button();
            this.m_CheckBoxSimplifiedLogin = new CheckBox();
            this.m_ButtonRemoveUser = new Button();
            this.m_ButtonAddUser = new Button();
            this.m_LabelLogin = new Label();
            this.m_LabelUser = new Label();
            this.m_LineSeparator3 = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.m_LineSeparator5 = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.m_LabelLevellist = new Label();
            this.m_ButtonEditLevellist = new Button();
            this.m_LineSeparator1 = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            ((ISupportInitialize)(this.m_DataGridViewUserManagement)).BeginInit();
            this.SuspendLayout();
            // 
            // m_DataGridViewUserManagement
            // 
            this.m_DataGridViewUserManagement.AllowUserToAddRows = false;
            this.m_DataGridViewUserManagement.AllowUserToDeleteRows = false;
            this.m_DataGridViewUserManagement.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = Color.Gainsboro;
            this.m_DataGridViewUserManagement.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            this.m_DataGridViewUserManagement.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_DataGridViewUserManagement.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewUserManagement.Location = new Point(0, 0);
            this.m_DataGridViewUserManagement.MultiSelect = false;
            this.m_DataGridViewUserManagement.Name = "m_DataGridViewUserManagement";
            this.m_DataGridViewUserManagement.Size = new Size(309, 263);
            this.m_DataGridViewUserManagement.TabIndex = 0;
            this.m_DataGridViewUserManagement.CellClick += new DataGridViewCellEventHandler(this.m_DataGridViewUserManagement_CellClick);
            this.m_DataGridViewUserManagement.CellEndEdit += new DataGridViewCellEventHandler(this.m_DataGridViewUserManagement_CellEndEdit);
            this.m_DataGridViewUserManagement.CellValidated += new DataGridViewCellEventHandler(this.m_DataGridViewUserManagement_CellValidated);
            this.m_DataGridViewUserManagement.CellValidating += new DataGridViewCellValidatingEventHandler(this.m_DataGridViewUserManagement_CellValidating);
            // 
            // m_ButtonLogin
            // 
            this.m_ButtonLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_ButtonLogin.Location = new Point(318, 24);
            this.m_ButtonLogin.Name = "m_ButtonLogin";
            this.m_ButtonLogin.Size = new Size(75, 23);
            this.m_ButtonLogin.TabIndex = 3;
            this.m_ButtonLogin.Text = "&Login";
            this.m_ButtonLogin.UseVisualStyleBackColor = true;
            this.m_ButtonLogin.Click += new EventHandler(this.m_ButtonLogin_Click);
            // 
            // m_CheckBoxSimplifiedLogin
            // 
            this.m_CheckBoxSimplifiedLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_CheckBoxSimplifiedLogin.AutoSize = true;
            this.m_CheckBoxSimplifiedLogin.Enabled = false;
            this.m_CheckBoxSimplifiedLogin.Location = new Point(318, 53);
            this.m_CheckBoxSimplifiedLogin.Name = "m_CheckBoxSimplifiedLogin";
            this.m_CheckBoxSimplifiedLogin.Size = new Size(70, 17);
            this.m_CheckBoxSimplifiedLogin.TabIndex = 4;
            this.m_CheckBoxSimplifiedLogin.Text = "&Simplified";
            this.m_CheckBoxSimplifiedLogin.UseVisualStyleBackColor = true;
            this.m_CheckBoxSimplifiedLogin.CheckStateChanged += new EventHandler(this.m_CheckBoxSimplifiedLogin_CheckStateChanged);
            // 
            // m_ButtonRemoveUser
            // 
            this.m_ButtonRemoveUser.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_ButtonRemoveUser.Enabled = false;
            this.m_ButtonRemoveUser.Location = new Point(318, 142);
            this.m_ButtonRemoveUser.Name = "m_ButtonRemoveUser";
            this.m_ButtonRemoveUser.Size = new Size(75, 23);
            this.m_ButtonRemoveUser.TabIndex = 8;
            this.m_ButtonRemoveUser.Text = "&Remove";
            this.m_ButtonRemoveUser.UseVisualStyleBackColor = true;
            this.m_ButtonRemoveUser.Click += new EventHandler(this.m_ButtonRemoveUser_Click);
            // 
            // m_ButtonAddUser
            // 
            this.m_ButtonAddUser.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_ButtonAddUser.Enabled = false;
            this.m_ButtonAddUser.Location = new Point(318, 113);
            this.m_ButtonAddUser.Name = "m_ButtonAddUser";
            this.m_ButtonAddUser.Size = new Size(75, 23);
            this.m_ButtonAddUser.TabIndex = 7;
            this.m_ButtonAddUser.Text = "&Add";
            this.m_ButtonAddUser.UseVisualStyleBackColor = true;
            this.m_ButtonAddUser.Click += new EventHandler(this.m_ButtonAddUser_Click);
            // 
            // m_LabelLogin
            // 
            this.m_LabelLogin.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_LabelLogin.AutoSize = true;
            this.m_LabelLogin.Location = new Point(315, 0);
            this.m_LabelLogin.Name = "m_LabelLogin";
            this.m_LabelLogin.Size = new Size(33, 13);
            this.m_LabelLogin.TabIndex = 1;
            this.m_LabelLogin.Text = "Login";
            // 
            // m_LabelUser
            // 
            this.m_LabelUser.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_LabelUser.AutoSize = true;
            this.m_LabelUser.Location = new Point(315, 89);
            this.m_LabelUser.Name = "m_LabelUser";
            this.m_LabelUser.Size = new Size(29, 13);
            this.m_LabelUser.TabIndex = 5;
            this.m_LabelUser.Text = "User";
            // 
            // m_LineSeparator3
            // 
            this.m_LineSeparator3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_LineSeparator3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_LineSeparator3.Location = new Point(318, 105);
            this.m_LineSeparator3.MaximumSize = new Size(2000, 2);
            this.m_LineSeparator3.MinimumSize = new Size(0, 2);
            this.m_LineSeparator3.Name = "m_LineSeparator3";
            this.m_LineSeparator3.Size = new Size(75, 2);
            this.m_LineSeparator3.TabIndex = 6;
            // 
            // m_LineSeparator5
            // 
            this.m_LineSeparator5.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_LineSeparator5.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_LineSeparator5.Location = new Point(318, 200);
            this.m_LineSeparator5.MaximumSize = new Size(2000, 2);
            this.m_LineSeparator5.MinimumSize = new Size(0, 2);
            this.m_LineSeparator5.Name = "m_LineSeparator5";
            this.m_LineSeparator5.Size = new Size(75, 2);
            this.m_LineSeparator5.TabIndex = 10;
            // 
            // m_LabelLevellist
            // 
            this.m_LabelLevellist.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_LabelLevellist.AutoSize = true;
            this.m_LabelLevellist.Location = new Point(315, 184);
            this.m_LabelLevellist.Name = "m_LabelLevellist";
            this.m_LabelLevellist.Size = new Size(52, 13);
            this.m_LabelLevellist.TabIndex = 9;
            this.m_LabelLevellist.Text = "Level List";
            // 
            // m_ButtonEditLevellist
            // 
            this.m_ButtonEditLevellist.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_ButtonEditLevellist.Enabled = false;
            this.m_ButtonEditLevellist.Location = new Point(318, 208);
            this.m_ButtonEditLevellist.Name = "m_ButtonEditLevellist";
            this.m_ButtonEditLevellist.Size = new Size(75, 23);
            this.m_ButtonEditLevellist.TabIndex = 11;
            this.m_ButtonEditLevellist.Text = "&Edit";
            this.m_ButtonEditLevellist.UseVisualStyleBackColor = true;
            this.m_ButtonEditLevellist.Click += new EventHandler(this.m_ButtonEditLevellist_Click);
            // 
            // m_LineSeparator1
            // 
            this.m_LineSeparator1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_LineSeparator1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.m_LineSeparator1.Location = new Point(318, 16);
            this.m_LineSeparator1.MaximumSize = new Size(2000, 2);
            this.m_LineSeparator1.MinimumSize = new Size(0, 2);
            this.m_LineSeparator1.Name = "m_LineSeparator1";
            this.m_LineSeparator1.Size = new Size(75, 2);
            this.m_LineSeparator1.TabIndex = 2;
            // 
            // UCPropertyPageUserManagement
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_LineSeparator5);
            this.Controls.Add(this.m_LineSeparator3);
            this.Controls.Add(this.m_LineSeparator1);
            this.Controls.Add(this.m_ButtonEditLevellist);
            this.Controls.Add(this.m_LabelLevellist);
            this.Controls.Add(this.m_LabelUser);
            this.Controls.Add(this.m_LabelLogin);
            this.Controls.Add(this.m_ButtonLogin);
            this.Controls.Add(this.m_CheckBoxSimplifiedLogin);
            this.Controls.Add(this.m_ButtonAddUser);
            this.Controls.Add(this.m_ButtonRemoveUser);
            this.Controls.Add(this.m_DataGridViewUserManagement);
            this.Name = "UCPropertyPageUserManagement";
            this.Size = new Size(393, 263);
            ((ISupportInitialize)(this.m_DataGridViewUserManagement)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
