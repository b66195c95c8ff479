/*
 * Lets the user tick ISO languages in a grid and then, depending on the
 * ResourceLanguageHandlingContext, either changes a resource's language and resource tables in
 * place, fills a caller-supplied list of project languages to add or remove, or fills a list of
 * language names for a CSV export. A constructor stores its inputs and calls Init. Init sets the
 * caption and binds the grid to a source suited to the context. Ticks in the unbound Selected
 * column are kept in SelectedRows by CustomUnboundColumnData. ButtonOkClick then switches on the
 * same context and walks SelectedRows, so nothing in this class is changed on Cancel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceView.ResourceView
{
    public partial class DlgResourceLanguageHandling : Form
    {
        /// <summary>
        /// Fixed for the dialog's lifetime; Init, AddResourceLanguages, RemoveResourceLanguages and
        /// ButtonOkClick each switch on it. Contexts with no case leave the grid empty and make OK
        /// a no-op.
        /// </summary>
        private readonly ResourceLanguageHandlingContext _dlgContext;
        /// <summary>
        /// Names in this list are hidden by JVGridViewLanguagesCustomRowFilter. Only the first
        /// constructor sets it, and it may be null, in which case no row is hidden.
        /// </summary>
        private List<string> NonRemovableLanguages { get; set; }
        /// <summary>
        /// List owned by the caller. It receives the languages to add in the add contexts and the
        /// project languages to remove in the remove contexts. The dialog appends to it and never
        /// clears it.
        /// </summary>
        private List<ResourceLanguage> ResourceLanguagesResults { get; set; }
        /// <summary>
        /// List owned by the caller that ExportLanguagesToCsv appends the ticked language names to.
        /// Only the second constructor sets it.
        /// </summary>
        private List<string> ResourceLanguageNameResults { get; set; }
        private Resource Resource { get; set; }
        /// <summary>
        /// Private copy of the manager's ISO language set. The add contexts delete rows from it to
        /// hide languages already in use without touching the shared data.
        /// </summary>
        private DataSet DataSetIsoLanguages { get; set; }
        /// <summary>
        /// The DataRowView objects whose Selected box is ticked, in the order they were ticked.
        /// This order is the order the OK actions process them in.
        /// </summary>
        private ArrayList SelectedRows { get; set; }

        private IsoLanguagesManager IsoLanguagesManager { get; set; }
        private JVProjectItem ProjectItem { get; set; }
        private JVResourceItem ResourceItem { get; set; }
        /// <summary>
        /// Export target path, set by InitExportCsv and by the file picker. It has an internal
        /// getter so the caller can read the chosen path after OK.
        /// </summary>
        internal string CsvFile { get; private set; }

        /// <summary>
        /// Used for the add and remove contexts. It requires projectItem to be non-null, since its
        /// IsoLanguagesManager is read at once.
        /// </summary>
        public DlgResourceLanguageHandling(JVProjectItem projectItem, List<ResourceLanguage> resourceLanguagesResults, Resource resource, ResourceLanguageHandlingContext context, List<string> nonRemovableLanguages = null)
        {
            // Active is static on both localizers, so resetting them to the default instances
            // affects other DevExpress grids and editors as well as this dialog.
            GridLocalizer.Active = new GridLocalizer();
            DevExpress.XtraEditors.Controls.Localizer.Active = new DevExpress.XtraEditors.Controls.Localizer();
            InitializeComponent();
            _dlgContext = context;
            ProjectItem = projectItem;
            ResourceLanguagesResults = resourceLanguagesResults;
            IsoLanguagesManager = projectItem.IsoLanguagesManager;
            DataSetIsoLanguages = IsoLanguagesManager.IsoLanguagesDataSet.Copy();
            NonRemovableLanguages = nonRemovableLanguages;
            Resource = resource;
            SelectedRows = new ArrayList();

            Init();
        }

        /// <summary>
        /// Used for the CSV export context. It sets none of IsoLanguagesManager,
        /// DataSetIsoLanguages, ResourceLanguagesResults or NonRemovableLanguages.
        /// </summary>
        public DlgResourceLanguageHandling(JVResourceItem resourceItem, List<string> resourceLanguageNameResults, ResourceLanguageHandlingContext context)
        {
            GridLocalizer.Active = new GridLocalizer();
            DevExpress.XtraEditors.Controls.Localizer.Active = new DevExpress.XtraEditors.Controls.Localizer();
            InitializeComponent();
            _dlgContext = context;
            ResourceItem = resourceItem;
            ProjectItem = ResourceItem.Project;
            // The resource is looked up by the item's namespace with false as the second argument.
            Resource = ProjectItem.ResourceManager.GetResource(ResourceItem.ResourceNamespace, false);
            ResourceLanguageNameResults = resourceLanguageNameResults;
            SelectedRows = new ArrayList();

            Init();
        }

        private void Init()
        {
            try
            {
                switch(_dlgContext)
                {
                    case ResourceLanguageHandlingContext.resourceGridAdd:
                        Text = ResResourceManagement.ADD_RESOURCE_LANGUAGE_CAPTION;
                        InitAddResourceLanguagesToResourceGrid();
                        break;
                    case ResourceLanguageHandlingContext.workspaceTreeAdd:
                        Text = ResResourceManagement.ADD_PROJECT_LANGUAGE_CAPTION;
                        InitAddResourceLanguagesToWorkspaceTree();
                        break;
                    case ResourceLanguageHandlingContext.resourceGridRemove:
                        Text = ResResourceManagement.REMOVE_RESOURCE_LANGUAGE_CAPTION;
                        InitRemoveResourceLanguagesFromResourceGrid();
                        break;
                    case ResourceLanguageHandlingContext.workspaceTreeRemove:
                        Text = ResResourceManagement.REMOVE_PROJECT_LANGUAGE_CAPTION;
                        InitRemoveResourceLanguagesFromWorkspaceTree();
                        break;
                    case ResourceLanguageHandlingContext.workspaceTreeExportCsv:
                        Text = ResResourceManagement.EXPORT_RESOURCE_TO_CSV_CAPTION;
                        InitExportCsv();
                        break;
                }
            }
            catch(Exception)
            {
                Model.Instance.TraceEvent(Solnolia.Common.Contracts.Enum.JVTraceEventType.JVERROR, 0, ResResourceManagement.ERROR_LOADING_ISO_LANGUAGES);
            }
        }

        /// <summary>
        /// Both items of the combo start checked. For resourceGridAdd, item 0 is relabelled to mean
        /// also adding the languages to the project, and item 1 stays as initialising from the
        /// default language. Every other caller removes item 1, leaving only "remove from project".
        /// AddResourceLanguagesToResourceGrid reads Items[1] only in the resourceGridAdd path.
        /// </summary>
        private void InitCheckEditApplyToProject()
        {
            _checkedComboBoxEditApplyToProject.Visible = true;
            _checkedComboBoxEditApplyToProject.Enabled = true;
            if (_dlgContext.Equals(ResourceLanguageHandlingContext.resourceGridAdd))
                _checkedComboBoxEditApplyToProject.Properties.Items[0].Description = ResResourceManagement.ADD_LANGUAGES_TO_PROJECT;
            else
                _checkedComboBoxEditApplyToProject.Properties.Items.RemoveAt(1);
        }

        private void InitDataSource()
        {
            DataViewManager dataViewManager = new DataViewManager(DataSetIsoLanguages);
            // The default DataView row-state filter hides rows marked Deleted. This is how the add
            // contexts' deletions on the copy drop languages from the list.
            _jvGridControlLanguages.DataSource = dataViewManager.CreateDataView(DataSetIsoLanguages.Tables[ResXML.LANGUAGE]);
            _jvGridViewLanguages.BestFitColumns();
            _jvGridViewLanguages.Columns[ResXML.NAME].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
        }

        /// <summary>
        /// Offers only ISO languages the resource does not have yet, judged by name and ignoring
        /// its rows already marked Deleted. If Resource is null, the full ISO list is shown.
        /// </summary>
        private void InitAddResourceLanguagesToResourceGrid()
        {
            if (Resource != null)
            {
                foreach (DataRow dataRow in Resource.DataTableLanguages.Rows)
                {
                    if (!dataRow.RowState.Equals(DataRowState.Deleted))
                    {
                        DataRow[] rows = DataSetIsoLanguages.Tables[ResXML.LANGUAGE].Select($"[{ResXML.NAME}] = '{dataRow[ResXML.NAME]}'");
                        foreach(DataRow row in rows)
                            row.Delete();
                    }
                }
            }
            InitCheckEditApplyToProject();
            InitDataSource();
        }

        /// <summary>
        /// Same filtering as for the resource grid, but against every language of the project.
        /// </summary>
        private void InitAddResourceLanguagesToWorkspaceTree()
        {
            foreach (ResourceLanguage language in ProjectItem.GetProjectLanguages())
            {
                DataRow[] rows = DataSetIsoLanguages.Tables[ResXML.LANGUAGE].Select($"[{ResXML.NAME}] = '{language.Name}'");
                foreach (DataRow row in rows)
                    row.Delete();
            }
            InitDataSource();
        }

        /// <summary>
        /// Lists only the languages the resource item uses. It also proposes a default path made
        /// from the project folder, the resource item name and the CSV extension, resolved to a
        /// full path.
        /// </summary>
        private void InitExportCsv()
        {
            DataSet dataSet = new DataSet();
            DataTable dt = dataSet.Tables.Add();
            dt.Columns.Add(ResXML.NAME);
            dt.Columns.Add(ResXML.CODE);

            foreach(IsoLanguage isoLanguage in ResourceItem.UsedIsoLanguages)
            {
                var row = dt.NewRow();
                row[ResXML.NAME] = isoLanguage.Name;
                row[ResXML.CODE] = isoLanguage.Code;
                dt.Rows.Add(row);
            }

            DataViewManager dataViewManager = new DataViewManager(dataSet);
            _jvGridControlLanguages.DataSource = dataViewManager.CreateDataView(dt);
            _jvGridViewLanguages.BestFitColumns();
            _jvGridViewLanguages.Columns[ResXML.NAME].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;

            CsvFile = System.IO.Path.GetFullPath(System.IO.Path.Combine(ProjectItem.ProjectPath, ResourceItem.Name + ResFile.EXT_CSV));
            _textBoxCsvFile.Visible = true;
            _textBoxCsvFile.Enabled = true;
            _textBoxCsvFile.Text = CsvFile;
            _saveFileDialogExportToCsv.InitialDirectory = Path.GetFullPath(ProjectItem.ProjectPath);
        }

        /// <summary>
        /// Binds to the resource's live language table rather than a copy. The DataRowViews in
        /// SelectedRows therefore point at the rows RemoveResourceLanguagesFromResourceGrid later
        /// deletes.
        /// </summary>
        private void InitRemoveResourceLanguagesFromResourceGrid()
        {
            DataViewManager dataViewManager = new DataViewManager(Resource.DataSetResources);
            _jvGridControlLanguages.DataSource = dataViewManager.CreateDataView(Resource.DataTableLanguages);
            _jvGridViewLanguages.BestFitColumns();
            _jvGridViewLanguages.Columns[ResXML.NAME].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            InitCheckEditApplyToProject();
        }

        private void InitRemoveResourceLanguagesFromWorkspaceTree()
        {
            DataSet dataSet = new DataSet();
            DataTable dt = dataSet.Tables.Add();
            dt.Columns.Add(ResXML.NAME);
            dt.Columns.Add(ResXML.CODE);

            foreach(ResourceLanguage resourceLanguage in ProjectItem.GetProjectLanguages())
            {
                var row = dt.NewRow();
                row[ResXML.NAME] = resourceLanguage.Name;
                row[ResXML.CODE] = resourceLanguage.Code;
                dt.Rows.Add(row);
            }

            DataViewManager dataViewManager = new DataViewManager(dataSet);
            _jvGridControlLanguages.DataSource = dataViewManager.CreateDataView(dt);
            _jvGridViewLanguages.BestFitColumns();
            _jvGridViewLanguages.Columns[ResXML.NAME].SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
        }

        private void RemoveContextMenuItems(PopupMenuShowingEventArgs e)
        {
            if (e.Menu == null) return;
            // The loop runs backwards so removing an item does not shift the indexes still to be
            // visited.
            for (int i = e.Menu.Items.Count - 1; i >= 0; i--)
            {
                GridStringId id = (GridStringId)e.Menu.Items[i].Tag;
                if (id == GridStringId.MenuFooterMax || 
                    id == GridStringId.MenuFooterMin || 
                    id == GridStringId.MenuColumnFindFilterShow)
                {
                    // If the removed item started a separator group, the following item takes over
                    // BeginGroup so the separator stays visible.
                    if (e.Menu.Items[i].BeginGroup && e.Menu.Items.Count > i + 1)
                        e.Menu.Items[i + 1].BeginGroup = true;
                    e.Menu.Items.Remove(e.Menu.Items[i]);
                }
            }
        }

        private void AddResourceLanguages()
        {
            foreach (DataRowView dataRowView in SelectedRows)
            {
                switch (_dlgContext)
                {
                    case ResourceLanguageHandlingContext.resourceGridAdd:
                        // When item 0 is checked, the language also goes into the project list
                        // before it is added to the resource.
                        if (_checkedComboBoxEditApplyToProject.Properties.Items[0].CheckState == CheckState.Checked) AddResourceLanguagesToWorkspaceTree(dataRowView);
                        AddResourceLanguagesToResourceGrid(dataRowView);
                        break;
                    case ResourceLanguageHandlingContext.workspaceTreeAdd:
                        AddResourceLanguagesToWorkspaceTree(dataRowView);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds a language row with the default flag set to the string "False" and a resources
        /// column named after the language. Columns.Add throws for a name that already exists. The
        /// add-side filtering in InitAddResourceLanguagesToResourceGrid prevents that by not
        /// listing languages the resource already has.
        /// </summary>
        private void AddResourceLanguagesToResourceGrid(DataRowView dataRowView)
        {
            if (dataRowView == null) return;
            DataRow dataRow = Resource.DataTableLanguages.NewRow();
            dataRow.SetField(ResXML.NAME, dataRowView.Row.Field<string>(ResXML.NAME));
            dataRow.SetField(ResXML.CODE, dataRowView.Row.Field<string>(ResXML.CODE));
            dataRow.SetField(ResXML.DEFAULT, false.ToString());
            Resource.DataTableLanguages.Rows.Add(dataRow);
            Resource.DataTableResources.Columns.Add(dataRowView.Row.Field<string>(ResXML.NAME));
            // With item 1 checked, each resource row copies its default-language value into the
            // new column. For example, with default "English" and "German" being added, a row
            // whose English cell is "Save" gets "Save" in German too.
            if (_checkedComboBoxEditApplyToProject.Properties.Items[1].CheckState != CheckState.Checked) return;
            foreach (DataRow row in Resource.DataTableResources.Rows) row.SetField(dataRowView.Row.Field<string>(ResXML.NAME), row[Resource.DefaultLanguage]);
        }

        private void AddResourceLanguagesToWorkspaceTree(DataRowView dataRowView)
        {
            if (dataRowView == null) return;
            // Returns here for a dialog built with the second constructor, or for a caller that
            // passed null. Unknown names are skipped as well.
            if (ResourceLanguagesResults == null) return;
            IsoLanguage isoLanguage = IsoLanguagesManager.GetIsoLanguageByName(dataRowView.Row.Field<string>(ResXML.NAME));
            if (isoLanguage == null) return;
            ResourceLanguagesResults.Add(new ResourceLanguage(isoLanguage, false));
        }

        private void RemoveResourceLanguages()
        {
            switch (_dlgContext)
            {
                case ResourceLanguageHandlingContext.resourceGridRemove:
                    // The project removal runs first because it reads the name from each selected
                    // row. RemoveResourceLanguagesFromResourceGrid then deletes those same rows,
                    // and fields of a deleted row can no longer be read.
                    if (_checkedComboBoxEditApplyToProject.Properties.Items[0].CheckState == CheckState.Checked) RemoveResourceLanguagesFromWorkspaceTree();
                    RemoveResourceLanguagesFromResourceGrid();
                    break;
                case ResourceLanguageHandlingContext.workspaceTreeRemove:
                    RemoveResourceLanguagesFromWorkspaceTree();
                    break;
            }
        }

        private void RemoveResourceLanguagesFromResourceGrid()
        {
            foreach (DataRowView dataRowView in SelectedRows)
            {
                // Reads the language name before the row below is deleted. Columns.Remove throws
                // if the resources table has no column with that name.
                Resource.DataTableResources.Columns.Remove(dataRowView.Row.Field<string>(ResXML.NAME));
                string filterExp = $"[{ResXML.NAME}] = '{dataRowView.Row.Field<string>(ResXML.NAME)}'";
                DataRow[] rows = Resource.DataTableLanguages.Select(filterExp);
                foreach (DataRow row in rows)
                    row.Delete();
            }
        }

        private void RemoveResourceLanguagesFromWorkspaceTree()
        {
            foreach (DataRowView dataRowView in SelectedRows)
            {
                // Selected names with no matching project language are skipped. This method
                // removes nothing itself; it lists the languages for the caller to remove.
                var language = ProjectItem.GetProjectLanguageByName(dataRowView.Row[ResXML.NAME].ToString());
                if (language != null) ResourceLanguagesResults.Add(language);
            }
        }

        private void ExportLanguagesToCsv()
        {
            // Only collects the ticked names. Writing the file is left to the caller, which reads
            // CsvFile.
            foreach (DataRowView dataRowView in SelectedRows)
                ResourceLanguageNameResults.Add(dataRowView[ResXML.NAME].ToString());
        }

        private void JVGridViewLanguagesPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            RemoveContextMenuItems(e);
        }

        private void JVGridViewLanguagesCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // The Selected column has no backing field. Reads report membership in SelectedRows,
            // and writes made by ticking or unticking a box add or remove the row there.
            if (e.IsGetData)
                e.Value = SelectedRows.Contains(e.Row);
            else
            {
                if ((bool)e.Value)
                    SelectedRows.Add(e.Row);
                else
                    SelectedRows.Remove(e.Row);
            }
        }

        private void JVGridViewLanguagesCustomRowFilter(object sender, RowFilterEventArgs e)
        {
            // When NonRemovableLanguages is set, a listed name is hidden and Handled stops the
            // grid's own filter from showing it again. Other rows fall through to the normal
            // filter.
            if (NonRemovableLanguages != null)
            {
                GridView view = sender as GridView;
                if (view == null) return;
                DataView dataView = view.DataSource as DataView;
                if (dataView == null) return;
                string languageName = dataView[e.ListSourceRow][ResXML.NAME] as string;
                if (NonRemovableLanguages.Contains(languageName))
                {
                    e.Visible = false;
                    e.Handled = true;
                }
            }
        }

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so this assignment is what closes the
            // form. In the export branch, resetting it to None keeps the dialog open after the
            // message.
            DialogResult = DialogResult.OK;
            switch (_dlgContext)
            {
                case ResourceLanguageHandlingContext.resourceGridAdd:
                case ResourceLanguageHandlingContext.workspaceTreeAdd:
                    AddResourceLanguages();
                    break;
                case ResourceLanguageHandlingContext.resourceGridRemove:
                case ResourceLanguageHandlingContext.workspaceTreeRemove:
                    RemoveResourceLanguages();
                    break;
                case ResourceLanguageHandlingContext.workspaceTreeExportCsv:
                    string extension = Path.GetExtension(CsvFile);
                    if (extension != null)
                    {
                        // Emptiness is checked on the text box, but rootedness and extension are
                        // checked on CsvFile. The extension must equal ResFile.EXT_CSV exactly,
                        // which is an ordinal, case-sensitive comparison. The whole check runs
                        // only when GetExtension returns non-null.
                        if (string.IsNullOrEmpty(_textBoxCsvFile.Text) || !Path.IsPathRooted(CsvFile) || !extension.Equals(ResFile.EXT_CSV))
                        {
                            MessageBox.Show(Properties.Resources.Enter_File, Properties.Resources.Text_ExportResourceToCSV, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            DialogResult = DialogResult.None;
                        }
                    }
                    if (DialogResult == DialogResult.OK) ExportLanguagesToCsv();
                    break;
            }
        }

        private void TextBoxCsvFilePropertiesButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Starts the picker in the folder of a rooted path already entered, otherwise in the
            // project folder.
            _saveFileDialogExportToCsv.InitialDirectory = System.IO.Path.IsPathRooted(_textBoxCsvFile.Text) ? System.IO.Path.GetDirectoryName(_textBoxCsvFile.Text) : System.IO.Path.GetFullPath(ProjectItem.ProjectPath);
            _saveFileDialogExportToCsv.FileName = _textBoxCsvFile.Text; 
            // The picker's result is not checked. CsvFile and the text box take whatever FileName
            // holds afterwards.
            _saveFileDialogExportToCsv.ShowDialog(this);
            CsvFile = _saveFileDialogExportToCsv.FileName;
            _textBoxCsvFile.Text = CsvFile;
        }
    }
}
