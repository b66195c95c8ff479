/*
 * Edits a list of protected names and their types in a DevExpress grid backed by a one-table
 * DataSet. SetData fills the type combo box and a name-to-value map from the ProtectedType enum,
 * then builds string Name and Type columns and loads one row per entry. It accepts changes so the
 * loaded rows count as unchanged, then binds a view of the table to the grid. The
 * ProtectedFilesAndFolders getter rebuilds the list from the table only while the data set reports
 * changes, and the Delete key removes the selected rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
    internal class UCProtectedFilesAndFolders : UserControl
    {
        private List<JetProtectedFileOrFolder> _protectedFilesAndFolders;
        private IContainer components;
        private GridControl _gridControl;
        private GridView _gridView;
        private RepositoryItemTextEdit _repositoryItemTextEditName;
        private RepositoryItemComboBox _repositoryItemComboBoxType;
        private GridColumn _gridColumnName;
        private GridColumn _gridColumnType;
        private BindingSource protectedFilesAndFoldersDataBindingSource;

        internal List<JetProtectedFileOrFolder> ProtectedFilesAndFolders
        {
            get
            {
                // With no edits, the list given to SetData is returned as it was passed in.
                if (HasChanges())
                {
                    // Clearing and refilling the same list instance means every holder of that
                    // reference sees the rebuilt contents.
                    _protectedFilesAndFolders.Clear();
                    // ToList takes a snapshot because rows may be removed inside the loop, and
                    // removing from the live collection during enumeration would throw.
                    foreach (DataRow dr in _dataTable.Rows.Cast<DataRow>().ToList())
                    {
                        // A deleted row's current values cannot be read, so it is skipped.
                        if (dr.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        // A row missing either value, such as a new row with only a name typed, is
                        // dropped from the table rather than returned.
                        if (dr["Name"].Equals(DBNull.Value) || dr["Type"].Equals(DBNull.Value))
                        {
                            _dataTable.Rows.Remove(dr);
                        }
                        else
                        {
                            var name = dr["Name"].ToString();
                            // The Type column holds an enum member's name as text; the map turns
                            // it back into the numeric value, and text not in the map throws a
                            // KeyNotFoundException.
                            var type = (JetProtectedFileOrFolder.ProtectedType)fileOrFolderTypeMap[dr["Type"].ToString()];
                            _protectedFilesAndFolders.Add(new JetProtectedFileOrFolder(name, type));
                        }
                    }
                }

                return _protectedFilesAndFolders;
            }

            set => _protectedFilesAndFolders = value;
        }

        private DataViewManager DataViewManager { get; set; }
        private readonly DataSet _dataSet = new DataSet();
        private readonly DataTable _dataTable = new DataTable();
        /// <summary>
        /// Filled once from the enum in SetData and read by the ProtectedFilesAndFolders getter.
        /// </summary>
        private Dictionary<string, int> fileOrFolderTypeMap = new Dictionary<string, int>();
        internal UCProtectedFilesAndFolders()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }
        /// <summary>
        /// A second call would throw, since the map keys and the column names added here would
        /// already exist.
        /// </summary>
        internal void SetData(List<JetProtectedFileOrFolder> protectedFilesAndFolders)
        {
            ProtectedFilesAndFolders = protectedFilesAndFolders;

            foreach (var item in Enum.GetValues(typeof(JetProtectedFileOrFolder.ProtectedType)))
            {
                _repositoryItemComboBoxType.Items.Add(item);
                fileOrFolderTypeMap.Add(item.ToString(), (int)item);
            }

            _dataTable.Columns.Add("Name").DataType = typeof(string);
            _dataTable.Columns.Add("Type").DataType = typeof(string);
            foreach (var item in ProtectedFilesAndFolders)
            {
                // Type goes into a string column, which is why the getter maps its text back
                // through fileOrFolderTypeMap.
                _dataTable.Rows.Add(new object[] { item.Name, item.Type });
            }
            _dataSet.Tables.Add(_dataTable);
            // Marks the loaded rows as unchanged, so HasChanges stays false until the user adds,
            // edits or deletes a row.
            _dataSet.AcceptChanges();

            DataViewManager = new DataViewManager(_dataSet);
            // Replaces the BindingSource set in InitializeComponent with a view over the loaded
            // table.
            _gridControl.DataSource = DataViewManager.CreateDataView(_dataTable);
        }
        internal bool HasChanges()
        {
            return _dataSet.HasChanges();
        }
        #region Eventhandler

        private void GridControlProcessGridKey(object sender, KeyEventArgs e)
        {
            // The sender is cast before the key is checked; only the Delete key is acted on.
            GridView dataGridViewControl = (sender as GridControl).FocusedView as GridView;
            if (!e.KeyData.Equals(Keys.Delete))
            {
                return;
            }
            // Multi-select is on in the view, so every selected row is deleted; setting Handled
            // stops the grid from handling the key again.
            dataGridViewControl.DeleteSelectedRows();
            e.Handled = true;
        }
        #endregion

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
            components = new Container();
            SerializableAppearanceObject serializableAppearanceObject1 = new SerializableAppearanceObject();
            _gridControl = new GridControl();
            protectedFilesAndFoldersDataBindingSource = new BindingSource(components);
            _gridView = new GridView();
            _gridColumnName = new GridColumn();
            _repositoryItemTextEditName = new RepositoryItemTextEdit();
            _gridColumnType = new GridColumn();
            _repositoryItemComboBoxType = new RepositoryItemComboBox();
            ((ISupportInitialize)_gridControl).BeginInit();
            ((ISupportInitialize)protectedFilesAndFoldersDataBindingSource).BeginInit();
            ((ISupportInitialize)_gridView).BeginInit();
            ((ISupportInitialize)_repositoryItemTextEditName).BeginInit();
            ((ISupportInitialize)_repositoryItemComboBoxType).BeginInit();
            SuspendLayout();
            // 
            // _gridControl
            // 
            _gridControl.DataSource = protectedFilesAndFoldersDataBindingSource;
            _gridControl.Dock = DockStyle.Fill;
            _gridControl.Location = new Point(0, 0);
            _gridControl.MainView = _gridView;
            _gridControl.Name = "_gridControl";
            _gridControl.RepositoryItems.AddRange(new RepositoryItem[] { _repositoryItemComboBoxType, _repositoryItemTextEditName });
            _gridControl.Size = new Size(245, 150);
            _gridControl.TabIndex = 0;
            _gridControl.ViewCollection.AddRange(new BaseView[] { _gridView });
            _gridControl.ProcessGridKey += GridControlProcessGridKey;
            // 
            // protectedFilesAndFoldersDataBindingSource
            // 
            protectedFilesAndFoldersDataBindingSource.DataSource = typeof(ProtectedFilesAndFoldersData);
            // 
            // _gridView
            // 
            _gridView.Appearance.EvenRow.BackColor = Color.Gainsboro;
            _gridView.Appearance.EvenRow.Options.UseBackColor = true;
            _gridView.Appearance.OddRow.Options.UseBackColor = true;
            _gridView.Columns.AddRange(new GridColumn[] { _gridColumnName, _gridColumnType });
            _gridView.GridControl = _gridControl;
            _gridView.Name = "_gridView";
            _gridView.OptionsBehavior.AllowAddRows = DefaultBoolean.True;
            _gridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.True;
            _gridView.OptionsBehavior.AllowFixedGroups = DefaultBoolean.False;
            _gridView.OptionsSelection.MultiSelect = true;
            _gridView.OptionsView.EnableAppearanceEvenRow = true;
            _gridView.OptionsView.EnableAppearanceOddRow = true;
            _gridView.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
            _gridView.OptionsView.ShowGroupPanel = false;
            // 
            // _gridColumnName
            // 
            _gridColumnName.Caption = "Name";
            _gridColumnName.ColumnEdit = _repositoryItemTextEditName;
            _gridColumnName.FieldName = "Name";
            _gridColumnName.Name = "_gridColumnName";
            _gridColumnName.Visible = true;
            _gridColumnName.VisibleIndex = 0;
            // 
            // _repositoryItemTextEditName
            // 
            _repositoryItemTextEditName.AutoHeight = false;
            _repositoryItemTextEditName.Name = "_repositoryItemTextEditName";
            // 
            // _gridColumnType
            // 
            _gridColumnType.AppearanceCell.Options.UseTextOptions = true;
            _gridColumnType.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            _gridColumnType.AppearanceHeader.Options.UseTextOptions = true;
            _gridColumnType.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Near;
            _gridColumnType.Caption = "Type";
            _gridColumnType.ColumnEdit = _repositoryItemComboBoxType;
            _gridColumnType.FieldName = "Type";
            _gridColumnType.Name = "_gridColumnType";
            _gridColumnType.Visible = true;
            _gridColumnType.VisibleIndex = 1;
            // 
            // _repositoryItemComboBoxType
            // 
            _repositoryItemComboBoxType.AllowNullInput = DefaultBoolean.False;
            _repositoryItemComboBoxType.Appearance.Options.UseTextOptions = true;
            _repositoryItemComboBoxType.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            _repositoryItemComboBoxType.AutoHeight = false;
            serializableAppearanceObject1.Options.UseTextOptions = true;
            serializableAppearanceObject1.TextOptions.HAlignment = HorzAlignment.Far;
            _repositoryItemComboBoxType.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Glyph, "", -1, true, true, false, ImageLocation.MiddleCenter, (Image)null, new KeyShortcut(Keys.None), serializableAppearanceObject1, "", null, (SuperToolTip)null, true) });
            _repositoryItemComboBoxType.Name = "_repositoryItemComboBoxType";
            _repositoryItemComboBoxType.NullValuePrompt = "Null";
            _repositoryItemComboBoxType.TextEditStyle = TextEditStyles.HideTextEditor;
            // 
            // UCProtectedFilesAndFolders
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_gridControl);
            Name = "UCProtectedFilesAndFolders";
            Size = new Size(245, 150);
            ((ISupportInitialize)_gridControl).EndInit();
            ((ISupportInitialize)protectedFilesAndFoldersDataBindingSource).EndInit();
            ((ISupportInitialize)_gridView).EndInit();
            ((ISupportInitialize)_repositoryItemTextEditName).EndInit();
            ((ISupportInitialize)_repositoryItemComboBoxType).EndInit();
            ResumeLayout(false);
        }
    }
}
