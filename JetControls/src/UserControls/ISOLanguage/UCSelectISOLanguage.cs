/*
 * A grid control for choosing languages. It lists the rows of a project's ISO language table with
 * a check box in front of each row and returns the checked codes as one semicolon-separated
 * string. The check state is not stored in the data: it is an unbound Boolean column whose values
 * come from and go to the SelectedRows list through the CustomUnboundColumnData handler. InitData
 * must be called before the grid is used; it stores the incoming codes, binds the grid, and then
 * sets the matching check boxes. The SelectedLanguages getter rebuilds the string from
 * SelectedRows, not from the stored input.
 */
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Collections;
using System.Data;
using Solnolia.JVWorkspaceModel;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.Common.DataTypes.Resources;
using DevExpress.XtraGrid.Views.Grid;
using System.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils.Localization;
using DevExpress.XtraGrid.Localization;

namespace Solnolia.Controls.UserControls.ISOLanguage
{
    public class UCSelectISOLanguage : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Holds the code string passed to InitData; only SelectLanguages reads it, and the public
        /// getter never returns it.
        /// </summary>
        private string _selectedLanguages;
        private System.ComponentModel.IContainer components = null;
        private JVGridControl _jvGridControl;
        private JVGridView _jvGridView;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit _repositoryItemCheckEdit;
        private GridColumn _gridColumnSelected;
        private GridColumn _gridColumnCode;
        private GridColumn _gridColumnName;
        /// <summary>
        /// Holds the row objects the grid passes for checked rows; whether a row is in this list is
        /// exactly what its check box shows.
        /// </summary>
        private ArrayList SelectedRows { get; set; }
        public string SelectedLanguages
        {
            get
            {
                // Each checked row's Code is joined with ';' in the order the rows were checked,
                // e.g. "de" then "en" gives "de;en;", trimmed to "de;en"; with nothing checked the
                // result is an empty string.
                StringBuilder sb = new StringBuilder();
                foreach (object o in SelectedRows)
                {
                    if (!(o is DataRowView drv))
                        continue;
                    sb.Append(drv.Row[ResXML.CODE]);
                    sb.Append(';');
                }
                return sb.ToString().TrimEnd(';');
            }

            // Only stores the input for SelectLanguages; reading the property afterwards still
            // builds the value from the checked rows.
            private set
            {
                _selectedLanguages = value;
            }
        }
        public UCSelectISOLanguage()
        {
            // These are static localizer settings, so the assignment replaces the active
            // localizers for every DevExpress grid and editor in the process, not just this one.
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active = new Localizer();

            InitializeComponent();
            SelectedRows = new ArrayList();
        }

        /// <summary>
        /// initializes the grid in this control
        /// </summary>
        /// <param name="projectGuid">guid of project</param>
        /// <param name="selectedLanguages">languages to check in grid</param>
        public void InitData(Guid projectGuid, string selectedLanguages)
        {
            var project = Model.Instance.GetProjectFromGuid(projectGuid);
            // The grid is bound to a copy, so the project's own dataset is never attached to this
            // view.
            var isoLanguagesDataSet = project.IsoLanguagesManager.IsoLanguagesDataSet.Copy(); 

            // Must be set before SelectLanguages runs, which splits this string; a null value
            // would fail there.
            SelectedLanguages = selectedLanguages;

            // set DataSource
            DataViewManager manager = new DataViewManager(isoLanguagesDataSet);
            // The data source has to be in place before SelectLanguages, because LocateByValue
            // searches the bound rows.
            _jvGridControl.DataSource = manager.CreateDataView(isoLanguagesDataSet.Tables[ResXML.LANGUAGE]);

            // select languages
            SelectLanguages();

            // adjust columns width
            _jvGridView.BestFitColumns();
        }

        /// <summary>
        /// Splits the stored codes on ';' with empty entries dropped ("de;;en" gives "de" and
        /// "en"), finds each code's row in the Code field and sets its unbound cell to true. That
        /// write goes through the set branch of JVGridViewCustomUnboundColumnData, which is how the
        /// row ends up in SelectedRows.
        /// </summary>
        private void SelectLanguages()
        {
            //get column with unbound data
            GridColumn selectedColumn = _jvGridView.Columns[ResXML.SELECTED];

            //get selected languages
            string[] langArray = _selectedLanguages.Split(new char[] { ';' },
                                StringSplitOptions.RemoveEmptyEntries);

            // set languages check mark
            foreach (string s in langArray)
            {

                int row = _jvGridView.LocateByValue(ResXML.CODE, s);
                _jvGridView.SetRowCellValue(row, selectedColumn, true);
            }
        }

        /// <summary>
        /// Walks the menu backwards so that removing an item does not shift the indexes still to be
        /// visited. Items are identified by casting their Tag to GridStringId.
        /// </summary>
        private void RemoveContextMenuItems(PopupMenuShowingEventArgs e)
        {
            if (e.Menu == null)
                return;

            // find and delete contextmenu item(s)
            for (int i = e.Menu.Items.Count - 1; i >= 0; i--)
            {
                GridStringId itemTag = (GridStringId)e.Menu.Items[i].Tag;
                switch (itemTag)
                {
                    case GridStringId.MenuColumnFindFilterShow:
                    case GridStringId.MenuColumnFindFilterHide:
                    case GridStringId.MenuColumnFilterEditor:
                        // When a removed item started a separator group, the group start moves to
                        // the following item so the separator is kept.
                        if (e.Menu.Items[i].BeginGroup && e.Menu.Items.Count > i + 1) e.Menu.Items[i + 1].BeginGroup = true;
                        e.Menu.Items.Remove(e.Menu.Items[i]);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// In the get case the check state is computed from list membership; in the set case a
        /// checked value adds the row to SelectedRows and an unchecked value removes it.
        /// </summary>
        private void JVGridViewCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                e.Value = SelectedRows.Contains(e.Row);
                return;
            }
            if (!(bool)e.Value)
            {
                SelectedRows.Remove(e.Row);
            }
            else
            {
                SelectedRows.Add(e.Row);
            }
        }

        private void JVGridViewPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            RemoveContextMenuItems(e);
        }

        /// <summary>
        /// Enter closes the owning popup edit only when exactly one row is selected and its handle
        /// is not negative, and only if the parent is a PopupContainerControl; base key handling
        /// runs in every case.
        /// </summary>
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            // Hitting Enter key should close dropdown window
            if (keyData == System.Windows.Forms.Keys.Return)
            {
                int[] rows = _jvGridView.GetSelectedRows();
                if (rows.Length == 1 && rows[0] >= 0)
                {
                    if ((Parent as PopupContainerControl) is PopupContainerControl parentControl)
                    {
                        parentControl.OwnerEdit.ClosePopup();
                    }
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The first column is unbound Boolean data edited with a check box, and SelectLanguages
        /// looks it up through ResXML.SELECTED. The find panel is always shown and searches Code
        /// and Name, while editing is disabled on those two columns.
        /// </summary>
        private void InitializeComponent()
        {
            this._jvGridControl = new JVGridControl();
            this._jvGridView = new JVGridView();
            this._gridColumnSelected = new GridColumn();
            this._repositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this._gridColumnCode = new GridColumn();
            this._gridColumnName = new GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // _jvGridControl
            // 
            this._jvGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._jvGridControl.Location = new System.Drawing.Point(0, 0);
            this._jvGridControl.MainView = this._jvGridView;
            this._jvGridControl.Name = "_jvGridControl";
            this._jvGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemCheckEdit});
            this._jvGridControl.Size = new System.Drawing.Size(309, 300);
            this._jvGridControl.TabIndex = 1;
            this._jvGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._jvGridView});
            // 
            // _jvGridView
            // 
            this._jvGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._jvGridView.Appearance.EvenRow.Options.UseBackColor = true;
            this._jvGridView.Columns.AddRange(new GridColumn[] {
            this._gridColumnSelected,
            this._gridColumnCode,
            this._gridColumnName});
            this._jvGridView.CustomizationFormOwner = null;
            this._jvGridView.GridControl = this._jvGridControl;
            this._jvGridView.Name = "_jvGridView";
            this._jvGridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridView.OptionsCustomization.AllowColumnMoving = false;
            this._jvGridView.OptionsCustomization.AllowGroup = false;
            this._jvGridView.OptionsCustomization.AllowQuickHideColumns = false;
            this._jvGridView.OptionsFind.AllowFindPanel = false;
            this._jvGridView.OptionsFind.AlwaysVisible = true;
            this._jvGridView.OptionsFind.FindFilterColumns = "Code;Name;";
            this._jvGridView.OptionsMenu.EnableGroupPanelMenu = false;
            this._jvGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._jvGridView.OptionsSelection.InvertSelection = true;
            this._jvGridView.OptionsView.EnableAppearanceEvenRow = true;
            this._jvGridView.OptionsView.ShowGroupPanel = false;
            this._jvGridView.PopupMenuShowing += new PopupMenuShowingEventHandler(this.JVGridViewPopupMenuShowing);
            this._jvGridView.CustomUnboundColumnData += new CustomColumnDataEventHandler(this.JVGridViewCustomUnboundColumnData);
            // 
            // _gridColumnSelected
            // 
            this._gridColumnSelected.ColumnEdit = this._repositoryItemCheckEdit;
            this._gridColumnSelected.FieldName = "Selected";
            this._gridColumnSelected.Name = "_gridColumnSelected";
            this._gridColumnSelected.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._gridColumnSelected.OptionsColumn.AllowMove = false;
            this._gridColumnSelected.OptionsColumn.AllowShowHide = false;
            this._gridColumnSelected.OptionsColumn.AllowSize = false;
            this._gridColumnSelected.OptionsColumn.FixedWidth = true;
            this._gridColumnSelected.OptionsColumn.ShowCaption = false;
            this._gridColumnSelected.OptionsColumn.TabStop = false;
            this._gridColumnSelected.UnboundType = UnboundColumnType.Boolean;
            this._gridColumnSelected.Visible = true;
            this._gridColumnSelected.VisibleIndex = 0;
            this._gridColumnSelected.Width = 25;
            // 
            // _repositoryItemCheckEdit
            // 
            this._repositoryItemCheckEdit.AutoHeight = false;
            this._repositoryItemCheckEdit.Caption = "Check";
            this._repositoryItemCheckEdit.Name = "_repositoryItemCheckEdit";
            this._repositoryItemCheckEdit.NullStyle = StyleIndeterminate.Unchecked;
            // 
            // _gridColumnCode
            // 
            this._gridColumnCode.FieldName = "Code";
            this._gridColumnCode.Name = "_gridColumnCode";
            this._gridColumnCode.OptionsColumn.AllowEdit = false;
            this._gridColumnCode.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._gridColumnCode.OptionsColumn.AllowMove = false;
            this._gridColumnCode.OptionsColumn.AllowShowHide = false;
            this._gridColumnCode.OptionsColumn.FixedWidth = true;
            this._gridColumnCode.OptionsColumn.ReadOnly = true;
            this._gridColumnCode.OptionsColumn.TabStop = false;
            this._gridColumnCode.Visible = true;
            this._gridColumnCode.VisibleIndex = 1;
            this._gridColumnCode.Width = 44;
            // 
            // _gridColumnName
            // 
            this._gridColumnName.FieldName = "Name";
            this._gridColumnName.Name = "_gridColumnName";
            this._gridColumnName.OptionsColumn.AllowEdit = false;
            this._gridColumnName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this._gridColumnName.OptionsColumn.AllowMove = false;
            this._gridColumnName.OptionsColumn.AllowShowHide = false;
            this._gridColumnName.OptionsColumn.ReadOnly = true;
            this._gridColumnName.OptionsColumn.TabStop = false;
            this._gridColumnName.Visible = true;
            this._gridColumnName.VisibleIndex = 2;
            this._gridColumnName.Width = 137;
            // 
            // UCSelectISOLanguage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._jvGridControl);
            this.MinimumSize = new System.Drawing.Size(309, 300);
            this.Name = "UCSelectISOLanguage";
            this.Size = new System.Drawing.Size(309, 300);
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
