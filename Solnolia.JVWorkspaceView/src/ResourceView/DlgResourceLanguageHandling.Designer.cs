namespace Solnolia.JVWorkspaceView.ResourceView
{
    partial class DlgResourceLanguageHandling
    {
        private System.ComponentModel.IContainer components = null;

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
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this._jvGridControlLanguages = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            this._jvGridViewLanguages = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            this._gridColumnSelected = new DevExpress.XtraGrid.Columns.GridColumn();
            this._repositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._gridColumnName = new DevExpress.XtraGrid.Columns.GridColumn();
            this._gridColumnCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._buttonOK = new System.Windows.Forms.Button();
            this._saveFileDialogExportToCsv = new System.Windows.Forms.SaveFileDialog();
            this._textBoxCsvFile = new DevExpress.XtraEditors.ButtonEdit();
            this._checkedComboBoxEditApplyToProject = new DevExpress.XtraEditors.CheckedComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlLanguages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewLanguages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxCsvFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkedComboBoxEditApplyToProject.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _jvGridControlLanguages
            // 
            this._jvGridControlLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.Append.Visible = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this._jvGridControlLanguages.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this._jvGridControlLanguages.Location = new System.Drawing.Point(12, 12);
            this._jvGridControlLanguages.MainView = this._jvGridViewLanguages;
            this._jvGridControlLanguages.Name = "_jvGridControlLanguages";
            this._jvGridControlLanguages.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemCheckEdit});
            this._jvGridControlLanguages.Size = new System.Drawing.Size(418, 209);
            this._jvGridControlLanguages.TabIndex = 0;
            this._jvGridControlLanguages.UseEmbeddedNavigator = true;
            this._jvGridControlLanguages.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._jvGridViewLanguages});
            // 
            // _jvGridViewLanguages
            // 
            this._jvGridViewLanguages.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._jvGridViewLanguages.Appearance.EvenRow.Options.UseBackColor = true;
            this._jvGridViewLanguages.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._gridColumnSelected,
            this._gridColumnName,
            this._gridColumnCode});
            this._jvGridViewLanguages.CustomizationFormOwner = null;
            this._jvGridViewLanguages.GridControl = this._jvGridControlLanguages;
            this._jvGridViewLanguages.Name = "_jvGridViewLanguages";
            this._jvGridViewLanguages.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridViewLanguages.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridViewLanguages.OptionsCustomization.AllowColumnMoving = false;
            this._jvGridViewLanguages.OptionsCustomization.AllowGroup = false;
            this._jvGridViewLanguages.OptionsCustomization.AllowQuickHideColumns = false;
            this._jvGridViewLanguages.OptionsFind.AllowFindPanel = false;
            this._jvGridViewLanguages.OptionsFind.AlwaysVisible = true;
            this._jvGridViewLanguages.OptionsFind.FindFilterColumns = "Name;Code;";
            this._jvGridViewLanguages.OptionsLayout.Columns.AddNewColumns = false;
            this._jvGridViewLanguages.OptionsLayout.Columns.RemoveOldColumns = false;
            this._jvGridViewLanguages.OptionsMenu.EnableGroupPanelMenu = false;
            this._jvGridViewLanguages.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._jvGridViewLanguages.OptionsSelection.InvertSelection = true;
            this._jvGridViewLanguages.OptionsView.EnableAppearanceEvenRow = true;
            this._jvGridViewLanguages.OptionsView.ShowGroupPanel = false;
            this._jvGridViewLanguages.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.JVGridViewLanguagesPopupMenuShowing);
            this._jvGridViewLanguages.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.JVGridViewLanguagesCustomUnboundColumnData);
            this._jvGridViewLanguages.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.JVGridViewLanguagesCustomRowFilter);
            // 
            // _gridColumnSelected
            // 
            this._gridColumnSelected.ColumnEdit = this._repositoryItemCheckEdit;
            this._gridColumnSelected.FieldName = "Selected";
            this._gridColumnSelected.MinWidth = 10;
            this._gridColumnSelected.Name = "_gridColumnSelected";
            this._gridColumnSelected.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._gridColumnSelected.OptionsColumn.AllowMove = false;
            this._gridColumnSelected.OptionsColumn.AllowShowHide = false;
            this._gridColumnSelected.OptionsColumn.AllowSize = false;
            this._gridColumnSelected.OptionsColumn.FixedWidth = true;
            this._gridColumnSelected.OptionsColumn.ShowCaption = false;
            this._gridColumnSelected.OptionsColumn.TabStop = false;
            this._gridColumnSelected.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
            this._gridColumnSelected.Visible = true;
            this._gridColumnSelected.VisibleIndex = 0;
            this._gridColumnSelected.Width = 25;
            // 
            // _repositoryItemCheckEdit
            // 
            this._repositoryItemCheckEdit.Caption = "Check";
            this._repositoryItemCheckEdit.Name = "_repositoryItemCheckEdit";
            this._repositoryItemCheckEdit.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            // 
            // _gridColumnName
            // 
            this._gridColumnName.Caption = "Name";
            this._gridColumnName.FieldName = "Name";
            this._gridColumnName.Name = "_gridColumnName";
            this._gridColumnName.OptionsColumn.AllowEdit = false;
            this._gridColumnName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._gridColumnName.OptionsColumn.AllowMove = false;
            this._gridColumnName.OptionsColumn.AllowShowHide = false;
            this._gridColumnName.OptionsColumn.ReadOnly = true;
            this._gridColumnName.OptionsColumn.TabStop = false;
            this._gridColumnName.Visible = true;
            this._gridColumnName.VisibleIndex = 1;
            this._gridColumnName.Width = 186;
            // 
            // _gridColumnCode
            // 
            this._gridColumnCode.Caption = "Code";
            this._gridColumnCode.FieldName = "Code";
            this._gridColumnCode.Name = "_gridColumnCode";
            this._gridColumnCode.OptionsColumn.AllowEdit = false;
            this._gridColumnCode.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._gridColumnCode.OptionsColumn.AllowMove = false;
            this._gridColumnCode.OptionsColumn.AllowShowHide = false;
            this._gridColumnCode.OptionsColumn.ReadOnly = true;
            this._gridColumnCode.OptionsColumn.TabStop = false;
            this._gridColumnCode.Visible = true;
            this._gridColumnCode.VisibleIndex = 2;
            this._gridColumnCode.Width = 189;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Location = new System.Drawing.Point(355, 227);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 4;
            this._buttonCancel.Text = "&Cancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            this._buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // _buttonOK
            // 
            this._buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonOK.Location = new System.Drawing.Point(274, 227);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(75, 23);
            this._buttonOK.TabIndex = 3;
            this._buttonOK.Text = "&OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // _saveFileDialogExportToCsv
            // 
            this._saveFileDialogExportToCsv.DefaultExt = "*.csv";
            this._saveFileDialogExportToCsv.Filter = "csv files|*.csv|All files|*.*";
            this._saveFileDialogExportToCsv.RestoreDirectory = true;
            this._saveFileDialogExportToCsv.SupportMultiDottedExtensions = true;
            // 
            // _textBoxCsvFile
            // 
            this._textBoxCsvFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxCsvFile.EditValue = "";
            this._textBoxCsvFile.Enabled = false;
            this._textBoxCsvFile.Location = new System.Drawing.Point(12, 229);
            this._textBoxCsvFile.Name = "_textBoxCsvFile";
            this._textBoxCsvFile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "Select a file", null, null, true)});
            this._textBoxCsvFile.Properties.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.TextBoxCsvFilePropertiesButtonClick);
            this._textBoxCsvFile.Size = new System.Drawing.Size(256, 20);
            this._textBoxCsvFile.TabIndex = 2;
            this._textBoxCsvFile.ToolTip = "Path to csv file";
            this._textBoxCsvFile.Visible = false;
            // 
            // _checkedComboBoxEditApplyToProject
            // 
            this._checkedComboBoxEditApplyToProject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._checkedComboBoxEditApplyToProject.EditValue = ", ";
            this._checkedComboBoxEditApplyToProject.Enabled = false;
            this._checkedComboBoxEditApplyToProject.Location = new System.Drawing.Point(12, 229);
            this._checkedComboBoxEditApplyToProject.Name = "_checkedComboBoxEditApplyToProject";
            this._checkedComboBoxEditApplyToProject.Properties.AllowMultiSelect = true;
            this._checkedComboBoxEditApplyToProject.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._checkedComboBoxEditApplyToProject.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.CheckedListBoxItem[] {
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("1", "Remove language(s) from project", System.Windows.Forms.CheckState.Checked),
            new DevExpress.XtraEditors.Controls.CheckedListBoxItem("2", "Initialize with values from default language", System.Windows.Forms.CheckState.Checked)});
            this._checkedComboBoxEditApplyToProject.Size = new System.Drawing.Size(256, 20);
            this._checkedComboBoxEditApplyToProject.TabIndex = 1;
            this._checkedComboBoxEditApplyToProject.Visible = false;
            // 
            // DlgResourceLanguageHandling
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(442, 262);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._jvGridControlLanguages);
            this.Controls.Add(this._checkedComboBoxEditApplyToProject);
            this.Controls.Add(this._textBoxCsvFile);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "DlgResourceLanguageHandling";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Add Resource Language";
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlLanguages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewLanguages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textBoxCsvFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkedComboBoxEditApplyToProject.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl _jvGridControlLanguages;
        private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _jvGridViewLanguages;
        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Button _buttonOK;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit _repositoryItemCheckEdit;
        private DevExpress.XtraGrid.Columns.GridColumn _gridColumnSelected;
        private DevExpress.XtraGrid.Columns.GridColumn _gridColumnName;
        private DevExpress.XtraGrid.Columns.GridColumn _gridColumnCode;
        private System.Windows.Forms.SaveFileDialog _saveFileDialogExportToCsv;
        private DevExpress.XtraEditors.ButtonEdit _textBoxCsvFile;
        private DevExpress.XtraEditors.CheckedComboBoxEdit _checkedComboBoxEditApplyToProject;
    }
}
