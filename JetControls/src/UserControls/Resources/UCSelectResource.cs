/*
 * Shows a project's resources for the active resource language in a read-only grid grouped by
 * namespace, so the user can pick one. InitGrid must run first. It finds the project, loads the
 * resource data set, binds it, restores the saved layout, focuses the current value and applies
 * the type filter. Each focus change rewrites ResourceId as "namespace::id". Escape clears it.
 * Double-click or Enter on a data row closes the hosting popup and saves the layout. Cells and
 * group rows are painted red where the active language is not supported.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace.Project;

#endregion

namespace Solnolia.Controls.UserControls.SelectResource
{
    public partial class UCSelectResource : UserControl
    {
        #region Private Properties

        // ###################################################################
        // member variables
        // ###################################################################

        /// <summary>Containing the resources from JetElectronicResources</summary>
        private DataSet DataSetResources { get; set; }
        /// <summary>Containing the resources from JetElectronicResources</summary>
        private DataTable DataTableResources { get; set; }
        /// <summary> Projectitem, to find the resources.</summary>
        public JVProjectItem ProjectItem { get; set; }

        /// <summary>
        /// Creates the DataView that InitGrid binds to the grid.
        /// </summary>
        private DataViewManager DataViewManager { get; set; }
        /// <summary> The resource manager of the project. </summary>
        private ResourceManager ResourceManager { get; set; }
        /// <summary> The name of the active resource language of the project. </summary>
        private string ActiveLanguageName { get; set; }
        /// <summary> The resulting resourceId containing the selected resource. </summary>
        public string ResourceId { get; private set; }

        /// <summary>
        /// Fixed key under which ReadLayout and WriteLayout store this grid's layout in the shared
        /// layout file, so a saved layout is found again.
        /// </summary>
        private Guid SelectResourceLayoutGuid
        {
            get
            {
                return Guid.Parse("F169047E-D063-4925-9A7D-FC16B1FCD853");
            }
        }

        #endregion

        #region Constructor

        public UCSelectResource()
        {
            // DevExpress Active localizers are process-wide, so this resets grid and editor texts
            // for every control in the application.
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active = new Localizer();

            InitializeComponent();

        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the grid with the resources from the JetElectronicResources file.
        /// </summary>
        /// <param name="projectGuid">Needed to find the ResourceManager</param>
        /// <param name="resourceType">Filtering the Grid</param> 
        /// <param name="currentValue">Resource Namespace::Id to initialize the grid.</param>
        public bool InitGrid(Guid projectGuid, ResourceType resourceType, string currentValue)
        {
            // An unknown project GUID returns false before anything is bound.
            ProjectItem = JVWorkspaceModel.Model.Instance.GetProjectFromGuid(projectGuid);

            if (ProjectItem == null)
            {
                return false;
            }

            // Without an active language the grid is disabled and a red read-only message is shown
            // over it. ResourceManager stays unassigned and false is returned.
            if (ProjectItem.ActiveResourceLanguage == null)
            {
                _jvGridControlSelectresourceValue.Enabled = false;
                _memoEditNoActiveLanguage.Text = ResResourceManagement.NO_DEFAULT_LANGUAGE;
                _memoEditNoActiveLanguage.Visible = true;
                // Matches the message background to the grid so only the red text stands out.
                _memoEditNoActiveLanguage.Properties.AppearanceReadOnly.BackColor = _jvGridControlSelectresourceValue.BackColor;
                _memoEditNoActiveLanguage.BringToFront();

                return false;
            }

            ResourceManager = ProjectItem.ResourceManager;
            ActiveLanguageName = ProjectItem.ActiveResourceLanguage.Name;
            DataSetResources = ResourceManager.GetStandardResourcesDataSet(ActiveLanguageName, false);
            DataTableResources = DataSetResources.Tables[ResResourceManagement.TABLE_REOURCES];

            #region Grid

            //grid settings
            DataViewManager = new DataViewManager(DataSetResources);
            _jvGridControlSelectresourceValue.DataSource = DataViewManager.CreateDataView(DataTableResources);
            _jvGridViewSelectResourceValue.Columns[ResXML.MAXLENGTH].Caption = ResResourceManagement.MAXLENGTH;
            // GroupIndex 0 groups rows by namespace; with AutoExpandAllGroups set in the designer,
            // every group opens expanded.
            _jvGridViewSelectResourceValue.Columns[ResResourceManagement.NAMESPACE].GroupIndex = 0;
            // Hidden from view but still read by the cell drawing handler through GetRowCellValue.
            _jvGridViewSelectResourceValue.Columns[ResResourceManagement.COLUMN_LANGUAGE_SUPPORTED].Visible = false;
            _jvGridViewSelectResourceValue.BestFitColumns();
            // Runs after BestFitColumns, so whatever the stored layout restores takes precedence
            // over the computed widths.
            _jvGridViewSelectResourceValue.ReadLayout(JVEnvironment.ApplikationLayoutFullFileName, SelectResourceLayoutGuid);

            #endregion

            // Focus is set before the type filter is applied.
            SelectCurrentResourceId(currentValue);
            CreateAndAssignActiveFilterString(resourceType);

            return true;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The filter is always reset first. NONE leaves the grid unfiltered. Any other member
        /// filters the TYPE column on the member's name via ToString, so a member named Foo gives
        /// "[&lt;TYPE column&gt;] = 'Foo'".
        /// </summary>
        private void CreateAndAssignActiveFilterString(ResourceType resourceType)
        {
            _jvGridViewSelectResourceValue.ActiveFilterString = string.Empty;
            if (ResourceType.NONE.Equals(resourceType))
            {
                return;
            }

            _jvGridViewSelectResourceValue.ActiveFilterString = string.Format("[{0}] = '{1}'", ResXML.TYPE, resourceType.ToString());
        }

        /// <summary>
        /// Focuses the row matching a "namespace::id" string. If the split fails, or zero or
        /// several rows match, focus is left as it was.
        /// </summary>
        private void SelectCurrentResourceId(string resourceNamespaceId)
        {
            var namespaceId = string.Empty;
            var id = string.Empty;

            if (ResourceManager.SplitNamespaceIdString(resourceNamespaceId, ref namespaceId, ref id))
            {
                // Single quotes are doubled for DataTable.Select syntax, so an id O'Neil becomes
                // 'O''Neil'; null parts become empty strings.
                DataRow[] listDataRow = DataTableResources.Select(string.Format("{0} = '{1}' AND {2} = '{3}'", ResResourceManagement.NAMESPACE, (namespaceId ?? string.Empty).Replace("'", "''"), ResXML.ID, (id ?? string.Empty).Replace("'", "''")));

                if (listDataRow.Length.Equals(1))
                {
                    // The row's position in DataTableResources is passed to GetRowHandle as the
                    // data-source index to obtain the grid row handle.
                    _jvGridViewSelectResourceValue.FocusedRowHandle = _jvGridViewSelectResourceValue.GetRowHandle(DataTableResources.Rows.IndexOf(listDataRow[0]));
                }
            }
        }

        /// <summary>
        /// Public so the owner can save the layout itself; uses the same key that InitGrid reads.
        /// </summary>
        public void WriteLayout()
        {
            _jvGridViewSelectResourceValue.WriteLayout(JVEnvironment.ApplikationLayoutFullFileName, SelectResourceLayoutGuid);
        }

        /// <summary>
        /// Removes the find-panel show/hide and column-customization entries from the grid's
        /// context menus. Each item's Tag is cast to GridStringId.
        /// </summary>
        private void JVGridViewSelectResourceValuePopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.Menu != null)
            {
                // Walking backwards means a removal only shifts items that were already checked.
                for (int i = e.Menu.Items.Count - 1; i >= 0; i--)
                {
                    var gridStringId = (GridStringId)e.Menu.Items[i].Tag;
                    if (gridStringId == GridStringId.MenuColumnFindFilterShow ||
                        gridStringId == GridStringId.MenuColumnFindFilterHide ||
                        gridStringId == GridStringId.MenuColumnColumnCustomization)
                    {
                        // if removing an item with BeginGroup = true, preserve separator
                        if (e.Menu.Items[i].BeginGroup && e.Menu.Items.Count > i + 1)
                        {
                            // If the removed item started a group, the next item takes over its
                            // separator; e.g. removing item 2 with BeginGroup set makes item 3
                            // begin the group.
                            e.Menu.Items[i + 1].BeginGroup = true;
                        }
                        e.Menu.Items.Remove(e.Menu.Items[i]);
                    }
                }

            }
        }

        /// <summary>
        /// Paints the active language's cell red when the row's hidden language-supported value is
        /// the boxed bool false.
        /// </summary>
        private void JVGridViewSelectResourceValueCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            var gridView = sender as GridView;

            if (gridView == null)
            {
                return;
            }

            if (e.Column.FieldName.Equals(ActiveLanguageName) && gridView.GetRowCellValue(e.RowHandle, gridView.Columns[ResResourceManagement.COLUMN_LANGUAGE_SUPPORTED]).Equals(false))
            {
                e.Appearance.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// E.g. namespace Common and id Ok give "Common::Ok", the same form InitGrid accepts as
        /// currentValue. Negative handles, such as group rows, reset ResourceId to null.
        /// </summary>
        private void JVGridViewSelectResourceValueFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            var gridView = sender as GridView;
            if (gridView == null)
            {
                return;
            }

            if (e.FocusedRowHandle >= 0)
            {
                ResourceId = string.Format("{0}::{1}", gridView.GetRowCellValue(e.FocusedRowHandle, gridView.Columns[ResResourceManagement.NAMESPACE]), gridView.GetRowCellValue(e.FocusedRowHandle, gridView.Columns[ResXML.ID]));
            }
            else
            {
                ResourceId = null;
            }
        }

        /// <summary>
        /// Colours a group row red when the namespace resource looked up from the row's data does
        /// not support the active language. Unresolved rows, data rows or resources return without
        /// styling.
        /// </summary>
        private void JVGridViewSelectResourceValueCustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
        {
            var gridView = sender as GridView;
            if (gridView == null)
            {
                return;
            }

            var groupRowInfo = e.Info as DevExpress.XtraGrid.Views.Grid.ViewInfo.GridGroupRowInfo;
            if (groupRowInfo == null)
            {
                return;
            }

            DataRow dataRow = gridView.GetDataRow(e.RowHandle);
            if (dataRow == null)
            {
                return;
            }

            Resource resource = ResourceManager.GetResource(dataRow[ResResourceManagement.NAMESPACE].ToString(), false);
            if (resource != null)
            {
                if (!resource.IsLanguageSupported(ActiveLanguageName))
                {
                    e.Appearance.ForeColor = System.Drawing.Color.Red;
                }
            }
        }

        /// <summary>
        /// A double-click on a data row, handle 0 or more, closes the owning popup editor and saves
        /// the layout. Group rows, and hosts that are not a PopupContainerControl, do nothing.
        /// </summary>
        private void JVGridViewSelectResourceValueDoubleClick(object sender, EventArgs e)
        {
            var gridView = sender as GridView;

            if (gridView == null)
            {
                return;
            }

            var mouseEventArgs = e as DevExpress.Utils.DXMouseEventArgs;
            if (mouseEventArgs == null) return;

            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = gridView.CalcHitInfo(mouseEventArgs.X, mouseEventArgs.Y);
            if (hitInfo.RowHandle >= 0)
            {
                var popupContainerControl = this.Parent as PopupContainerControl;
                if (popupContainerControl != null)
                {
                    (this.Parent as PopupContainerControl).OwnerEdit.ClosePopup();

                    this.WriteLayout();
                }
            }
        }
        #endregion Private Methods
        /// <summary>
        /// Enter with exactly one selected data row closes the hosting popup and saves the layout,
        /// leaving ResourceId as set by focus. Escape clears ResourceId so the caller sees no
        /// selection. Every key is still passed on to the base class.
        /// </summary>
        protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {

                case Keys.Enter:
                    var selectedRows = _jvGridViewSelectResourceValue.GetSelectedRows();
                    if (selectedRows.Length == 1 && selectedRows[0] >= 0)
                    {
                        var popupContainerControl = this.Parent as PopupContainerControl;
                        if (popupContainerControl != null)
                        {
                            // close editor form
                            popupContainerControl.OwnerEdit.ClosePopup();
                            this.WriteLayout();
                        }
                    }
                    break;

                case Keys.Escape:
                    this.ResourceId = null;
                    break;

            }
            return base.ProcessDialogKey(keyData);
        }

        #region Methods from IDisposable Member

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only on an explicit dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } //Dispose
        #endregion
    }
}
