namespace Solnolia.JetUserManagementDotNet
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JetUserManagementDotNet.Properties;

    /// <summary>
    /// Provides a form to hand level management.
    /// User-levels may be added or removed.
    /// The description of levels may be edited.
    /// The number of a level may be changed but must not be duplicated.
    /// </summary>
    internal class EditLevelForm : Form
    {
        /// <summary>
        /// Readonly reference to jetUserManagement.
        /// </summary>
        private readonly JetUserManagement _jetUserManagement;

        /// <summary>
        /// The old level a CellEndEdit starts with.
        /// </summary>
        private uint _nOldLevel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private DataGridView m_DataGridViewLevels;
        private Button m_ButtonAdd;
        private Button m_ButtonRemove;
        private Button m_ButtonClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditLevelForm"/> class.
        /// </summary>
        /// <param name="jetUserManagement">The <see cref="JetUserManagement"/> object.</param>
        public EditLevelForm(JetUserManagement jetUserManagement)
        {
            InitializeComponent();
            _jetUserManagement = jetUserManagement;
            InitializeDataGridViewLevels();
            IsDirty = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether changes were made.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Initializes the level-grid view.
        /// </summary>
        private void InitializeDataGridViewLevels()
        {
            // The grid binds directly to LevelList, so a row index equals the list index, and
            // ButtonAdd_Click relies on that. Columns are looked up by the names in Resources; a
            // null result means the column is absent, and its settings are skipped.
            m_DataGridViewLevels.DataSource = _jetUserManagement.JetLevelList.LevelList;
            // set column level's params
            DataGridViewColumn dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.LEVEL];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }

            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.LEVEL];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.ReadOnly = true;
            }

            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.LEVEL];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.LEVEL];
            if (dataGridViewColumn != null)
            {
                // Custom format with no grouping or decimals: 250 shows as "250", while 0 shows as
                // an empty cell.
                dataGridViewColumn.DefaultCellStyle.Format = "#####";
            }

            // set column description's params
            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.DESCRIPTION];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.DESCRIPTION];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.ReadOnly = true;
            }

            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.DESCRIPTION];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            // set column combo-description's params
            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.COMBODESCRIPTION];
            if (dataGridViewColumn != null)
            {
                // ComboDescription serves as the display text in AddUserForm's level combo, so it
                // is hidden here.
                dataGridViewColumn.Visible = false;
            }

            dataGridViewColumn = m_DataGridViewLevels.Columns[Resources.COMBODESCRIPTION];
            if (dataGridViewColumn != null)
            {
                dataGridViewColumn.ReadOnly = true;
            }
        }

        /// <summary>
        /// Adds a level to the UserManagement.
        /// Re-sets the displayed DataGridView.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> object.</param>
        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            JetLevel jetLevel;
            bool success = _jetUserManagement.JetLevelDictionary.CreateAndAddJetLevel(out jetLevel);
            // False means no further level could be created. Nothing was added then, so IsDirty is
            // left as it was.
            if (success == false)
            {
                MessageBox.Show(Resources.LEVELLIST_FULL, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            int index = _jetUserManagement.JetLevelList.LevelList.IndexOf(jetLevel);
            // Selecting the level cell of the new row brings it into view for the user.
            m_DataGridViewLevels.Rows[index].Cells[Resources.LEVEL].Selected = true;
            m_DataGridViewLevels.Refresh();
            IsDirty = true;
        }

        /// <summary>
        /// Removes a level from the UserManagement.
        /// Re-sets the displayed DataGridView.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> object.</param>
        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so this loop sees at most one row. IsDirty turns true only when
            // RemoveJetLevel reports success; a refused removal leaves it unchanged.
            foreach (DataGridViewRow dataGridViewRow in m_DataGridViewLevels.SelectedRows)
            {
                JetLevel jetLevel = dataGridViewRow.DataBoundItem as JetLevel;
                if (jetLevel != null)
                {
                    if (_jetUserManagement.RemoveJetLevel(jetLevel.Level))
                    {
                        if (IsDirty == false)
                        {
                            IsDirty = true;
                        }
                    }
                }
            }
            m_DataGridViewLevels.Refresh();
        }

        /// <summary>
        /// Prevents selecting a cell that shall not be changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewRowPrePaintEventArgs"/> instance containing the event data.</param>
        private void DataGridViewLevels_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Runs before every row is painted but changes only the current row, so the lock
            // follows the selection. Administrator and guest rows get read-only level and
            // description cells.
            if (m_DataGridViewLevels.CurrentRow != null)
            {
                JetLevel jetLevel = m_DataGridViewLevels.CurrentRow.DataBoundItem as JetLevel;
                bool fReadOnly = jetLevel != null && (jetLevel.IsAdministrator() || jetLevel.IsGuest());
                // prevent editing the administrator and the guest
                m_DataGridViewLevels.CurrentRow.Cells[Resources.LEVEL].ReadOnly = fReadOnly;
                m_DataGridViewLevels.CurrentRow.Cells[Resources.DESCRIPTION].ReadOnly = fReadOnly;
            }
        }

        /// <summary>
        /// Validates the edited cell value.
        /// Levels must be larger than zero and not duplicated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellValidatingEventArgs"/> instance containing the event data.</param>
        private void DataGridViewLevels_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // only interested in column level    
            if (m_DataGridViewLevels.Columns[e.ColumnIndex].DataPropertyName.Equals(Resources.LEVEL) == false)
            {
                return;
            }
            // save original level
            _nOldLevel = (uint)m_DataGridViewLevels.CurrentCell.Value;
            // only do something if something changed
            if (m_DataGridViewLevels.IsCurrentCellDirty == false)
            {
                // _nOldLevel is captured above before this check, so it is refreshed on every
                // validation of the level column, even when nothing changed; CellEndEdit reads it
                // afterwards. The cast unboxes, so the bound value must be a uint.
                return;
            }
            if (m_DataGridViewLevels.CurrentRow == null) // needed for the compiler
            {
                return;
            }
            JetLevel jetLevel = m_DataGridViewLevels.CurrentRow.DataBoundItem as JetLevel;
            uint nNewLevel;
            // must be an unsigned int
            if (uint.TryParse(m_DataGridViewLevels.CurrentCell.EditedFormattedValue.ToString(), out nNewLevel) == false)
            {
                // TryParse rejects empty text, signs such as "-3", letters and values beyond the
                // uint range. Setting e.Cancel keeps the cell in edit mode until a valid value is
                // entered or the edit is abandoned.
                m_DataGridViewLevels.CurrentRow.ErrorText = Resources.ILLEGAL_LEVEL;
                e.Cancel = true;
                return;
            }
            // The accepted range is 1 to 65335 inclusive, so 0 and 65336 are both refused.
            if (nNewLevel < 1 || nNewLevel > 65335)
            {
                m_DataGridViewLevels.CurrentRow.ErrorText = Resources.ILLEGAL_LEVEL;
                e.Cancel = true;
                return;
            }
            // no duplicates
            if (jetLevel == null)
            {
                return;
            }
            // Keeping the row's own number is not a duplicate. Without this return, JetLevelExists
            // would find the row itself and refuse an unchanged level.
            if (jetLevel.Level.Equals(nNewLevel))
            {
                return;
            }
            if (_jetUserManagement.JetLevelDictionary.JetLevelExists(nNewLevel))
            {
                m_DataGridViewLevels.CurrentRow.ErrorText = Resources.DUPLICATE_LEVEL;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Clears the error-display, if any.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void DataGridViewLevels_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (m_DataGridViewLevels.CurrentRow != null)
            {
                // CellValidated fires only after validation has passed, so an error text stays on
                // the row until a valid value is committed.
                m_DataGridViewLevels.CurrentRow.ErrorText = string.Empty;
            }
        }

        /// <summary>
        /// Sets the pointers in all users that have the old level
        /// to point to the new level.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.</param>
        private void DataGridViewLevels_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (m_DataGridViewLevels.Columns[e.ColumnIndex].Name.Equals(Resources.LEVEL) == false)
            {
                return;
            }
            if (m_DataGridViewLevels.CurrentRow != null)
            {
                JetLevel jetLevel = m_DataGridViewLevels.CurrentRow.DataBoundItem as JetLevel;
                if (jetLevel != null)
                {
                    // By now the binding has written the new number into jetLevel.Level.
                    // ChangeLevel moves users from the old number to the new one; if it refuses,
                    // the level is set back, so users and levels stay consistent. For example, for
                    // 5 to 7 the users at 5 move to 7, but on refusal the row shows 5 again after
                    // Refresh.
                    if (_jetUserManagement.ChangeLevel(_nOldLevel, jetLevel.Level) == false)
                    {
                        jetLevel.Level = _nOldLevel;
                    }
                }
            }
            m_DataGridViewLevels.Refresh();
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
            DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
            m_DataGridViewLevels = new DataGridView();
            m_ButtonAdd = new Button();
            m_ButtonRemove = new Button();
            m_ButtonClose = new Button();
            ((ISupportInitialize)m_DataGridViewLevels).BeginInit();
            SuspendLayout();
            // 
            // m_DataGridViewLevels
            // 
            m_DataGridViewLevels.AllowUserToAddRows = false;
            m_DataGridViewLevels.AllowUserToDeleteRows = false;
            m_DataGridViewLevels.AllowUserToResizeRows = false;
            alternatingCellStyle.BackColor = System.Drawing.Color.Gainsboro;
            m_DataGridViewLevels.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
            m_DataGridViewLevels.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_DataGridViewLevels.Location = new System.Drawing.Point(12, 12);
            m_DataGridViewLevels.MultiSelect = false;
            m_DataGridViewLevels.Name = "m_DataGridViewLevels";
            m_DataGridViewLevels.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_DataGridViewLevels.Size = new System.Drawing.Size(279, 155);
            m_DataGridViewLevels.TabIndex = 0;
            m_DataGridViewLevels.CellEndEdit += new DataGridViewCellEventHandler(DataGridViewLevels_CellEndEdit);
            m_DataGridViewLevels.CellValidated += new DataGridViewCellEventHandler(DataGridViewLevels_CellValidated);
            m_DataGridViewLevels.CellValidating += new DataGridViewCellValidatingEventHandler(DataGridViewLevels_CellValidating);
            m_DataGridViewLevels.RowPrePaint += new DataGridViewRowPrePaintEventHandler(DataGridViewLevels_RowPrePaint);
            // 
            // m_ButtonAdd
            // 
            m_ButtonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            m_ButtonAdd.Location = new System.Drawing.Point(297, 12);
            m_ButtonAdd.Name = "m_ButtonAdd";
            m_ButtonAdd.Size = new System.Drawing.Size(75, 23);
            m_ButtonAdd.TabIndex = 1;
            m_ButtonAdd.Text = "&Add";
            m_ButtonAdd.UseVisualStyleBackColor = true;
            m_ButtonAdd.Click += new EventHandler(ButtonAdd_Click);
            // 
            // m_ButtonRemove
            // 
            m_ButtonRemove.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            m_ButtonRemove.Location = new System.Drawing.Point(297, 41);
            m_ButtonRemove.Name = "m_ButtonRemove";
            m_ButtonRemove.Size = new System.Drawing.Size(75, 23);
            m_ButtonRemove.TabIndex = 2;
            m_ButtonRemove.Text = "&Remove";
            m_ButtonRemove.UseVisualStyleBackColor = true;
            m_ButtonRemove.Click += new EventHandler(ButtonRemove_Click);
            // 
            // m_ButtonClose
            // 
            m_ButtonClose.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            m_ButtonClose.DialogResult = DialogResult.Cancel;
            m_ButtonClose.Location = new System.Drawing.Point(297, 144);
            m_ButtonClose.Name = "m_ButtonClose";
            m_ButtonClose.Size = new System.Drawing.Size(75, 23);
            m_ButtonClose.TabIndex = 3;
            m_ButtonClose.Text = "&Close";
            m_ButtonClose.UseVisualStyleBackColor = true;
            // 
            // EditLevelForm
            // 
            AcceptButton = m_ButtonClose;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_ButtonClose;
            ClientSize = new System.Drawing.Size(380, 175);
            Controls.Add(m_ButtonClose);
            Controls.Add(m_ButtonRemove);
            Controls.Add(m_ButtonAdd);
            Controls.Add(m_DataGridViewLevels);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditLevelForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "List Of User Levels";
            ((ISupportInitialize)m_DataGridViewLevels).EndInit();
            ResumeLayout(false);
        }
    }
}
