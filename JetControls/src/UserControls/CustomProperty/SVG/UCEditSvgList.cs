/*
 * Edits a newline-separated list of vector graphic paths in a grid. Init splits the property
 * string into a one-column DataTable of ListEntry values and binds it to the grid. The navigator
 * buttons and keys add files through a multi-select open dialog, delete rows, or reorder them, and
 * Result joins the row values back with '\n'. Enter raises Ok through OnOk, which first ends any
 * cell edit and, if the host enables copying images to the project, replaces each path with its
 * copy. Read-only mode disables adding, removing and moving and makes the cell editor read-only.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.Components.Imaging;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;
using Solnolia.Controls.DevExpressExtensions.XtraGrid;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.Controls.UserControls.CustomProperty.SVG
{
    /// <summary>
    /// Editor of a vector graphic list property: one path per line, one grid row per path, each
    /// row shown by UCSvgAndPath. Works like UCEditImageList.
    /// </summary>
    public class UCEditSvgList : UserControl, IUCEditCustomProperty
    {
        private JVGridControl _jvGridControlList;
        private JVGridView _jvGridViewList;
        private OpenFileDialog _openFileDialog;
        /// <summary>
        /// Created anew by each Init. It is the grid's data source and the table that OnOk and
        /// AddSvgs change.
        /// </summary>
        private DataTable _dataTableSvgs;
        /// <summary>
        /// Kept from Init so that OnOk can find the project folder when copying.
        /// </summary>
        private Guid _projectGuid;

        public UCEditSvgList()
        {
            InitializeComponent();
            _openFileDialog.Filter = FileExtensionFilters.GetVectorGraphicsFilterString();
        }

        /// <summary>
        /// Raised only by OnOk, after the edit has ended and any copying is done.
        /// </summary>
        public event EventHandler<EventArgs> Ok;

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The paths of the rows, separated by '\n'.
        /// </summary>
        public string Result
        {
            get
            {
                var result = new StringBuilder();
                // Reads the rows in the grid's display order, which the move buttons change. Cells
                // that are not ListEntry are skipped and get no separator. Example: rows "a.svg"
                // and "b.svg" give "a.svg\nb.svg".
                for (int i = 0; i < _jvGridViewList.DataRowCount; i++)
                {
                    var listEntry = _jvGridViewList.GetDataRow(i)[0] as ListEntry;
                    if (listEntry == null)
                        continue;
                    if (result.Length > 0)
                        result.Append('\n');
                    result.Append(listEntry.Value);
                }
                return result.ToString();
            }
        }

        public void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid)
        {
            IsReadOnly = isReadOnly;
            _projectGuid = projectGuid;
            var propertyValue = instance as string;
            // A null value gives an empty list; any other type leaves the grid unbound.
            if (propertyValue == null && instance != null)
                return;

            // A fresh table is created on each call, so earlier rows are discarded.
            _dataTableSvgs = new DataTable();
            _dataTableSvgs.Columns.Add("Svgs", typeof(ListEntry));
            if (!string.IsNullOrEmpty(propertyValue))
            {
                // Both "\n" and "\r\n" separate entries, and empty pieces are kept, so "a\n\nb"
                // gives three rows, the middle one empty.
                foreach (string value in propertyValue.Split(new[] { "\n", "\r\n" }, StringSplitOptions.None))
                {
                    DataRow row = _dataTableSvgs.NewRow();
                    row[0] = new ListEntry(value);
                    _dataTableSvgs.Rows.Add(row);
                }
                // Marks the loaded rows as unchanged, so only later additions and deletions show
                // as changes in the table.
                _dataTableSvgs.AcceptChanges();
            }
            _jvGridControlList.DataSource = _dataTableSvgs;

            // InitializeComponent starts Append and Remove disabled, so they stay off until this
            // line runs; the early return above leaves them that way.
            _jvGridControlList.EmbeddedNavigator.Buttons.Remove.Enabled = !IsReadOnly;
            _jvGridControlList.EmbeddedNavigator.Buttons.Append.Enabled = !IsReadOnly;
            // Custom buttons 0 and 1 are Move Up and Move Down, added in InitializeComponent.
            _jvGridControlList.EmbeddedNavigator.Buttons.CustomButtons[0].Enabled = !IsReadOnly;
            _jvGridControlList.EmbeddedNavigator.Buttons.CustomButtons[1].Enabled = !IsReadOnly;
            // Each cell shows and edits its path through UCSvgAndPath, with the read-only flag
            // passed on to it.
            _jvGridViewList.Columns[0].ColumnEdit = new JVCustomRepositoryItem { IsReadOnly = IsReadOnly, ControlType = typeof(UCSvgAndPath) };
        }

        private void OnOk()
        {
            // The handler is copied to a local. With no subscriber, nothing else here runs: the
            // edit is not ended and nothing is copied.
            var ok = Ok;
            if (ok == null)
                return;

            // Ends an open cell edit so that the value typed in the editor reaches its ListEntry
            // before the paths are read.
            _jvGridControlList.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);

            // As for images: with copying enabled, every path is replaced by its copy in the
            // project's image folder.
            string imageFolder;
            if (Model.Instance.ComSink.IsCopyImagesToLocalProjectEnabled(out imageFolder))
            {
                // The folder reported by the host is combined with the directory of the project
                // file. If there is no directory, the paths stay as they are.
                var projectFolder = Path.GetDirectoryName(Model.Instance.GetProjectPath(_projectGuid));
                if (projectFolder != null)
                {
                    imageFolder = Path.Combine(projectFolder, imageFolder);
                    var copier = new CopyImagesToLocalProject();
                    foreach (DataRow row in _dataTableSvgs.Rows)
                    {
                        var listEntry = row[0] as ListEntry;
                        if (listEntry != null)
                            listEntry.Value = copier.CopyImagesToLocalPath(imageFolder, listEntry.Value);
                    }
                }
            }

            ok(this, EventArgs.Empty);
        }

        private void AddSvgs()
        {
            // Cancelling the file dialog adds nothing.
            if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            string errorMessage = null;
            foreach (string fileName in _openFileDialog.FileNames)
            {
                // Files that fail validation are skipped. Each valid file becomes a new row at the
                // end, in the dialog's order.
                if (FileValidator.IsValidVectorGraphicsFile(fileName, ref errorMessage))
                {
                    DataRow row = _dataTableSvgs.NewRow();
                    row[0] = new ListEntry(fileName);
                    _dataTableSvgs.Rows.Add(row);
                }
            }
        }

        private void GridControlListEmbeddedNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            switch (e.Button.ButtonType)
            {
                case NavigatorButtonType.Custom:
                    // The tags compared here are the ones given to the custom buttons in
                    // InitializeComponent.
                    if (e.Button.Tag.Equals("MoveUp"))
                        ListHelper<ListEntry>.MoveUp(_jvGridViewList);
                    else if (e.Button.Tag.Equals("MoveDown"))
                        ListHelper<ListEntry>.MoveDown(_jvGridViewList);
                    // Marked handled so the grid takes no default action of its own for custom
                    // buttons.
                    e.Handled = true;
                    break;
                case NavigatorButtonType.Append:
                    // Any open edit is ended first. The rows then come from the file dialog
                    // instead of the grid's default empty row, which e.Handled suppresses.
                    _jvGridControlList.EmbeddedNavigator.Buttons.DoClick(_jvGridControlList.EmbeddedNavigator.Buttons.EndEdit);
                    AddSvgs();
                    e.Handled = true;
                    break;
                default:
                    // All other buttons, Remove among them, keep the grid's built-in behaviour.
                    e.Handled = false;
                    break;
            }
        }

        private void JVGridViewListKeyDown(object sender, KeyEventArgs e)
        {
            var gridView = sender as GridView;
            if (gridView == null)
                return;

            switch (e.KeyData)
            {
                // Insert and Delete are consumed even in read-only mode, so the grid never acts on
                // them by itself.
                case Keys.Insert:
                    if (!IsReadOnly)
                        AddSvgs();
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    if (!IsReadOnly)
                        gridView.DeleteSelectedRows();
                    e.Handled = true;
                    break;
                case Keys.Return:
                    // Enter in the grid confirms the whole list.
                    OnOk();
                    e.Handled = true;
                    break;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter and Escape finish or cancel an open cell editor before the host sees them.
            switch (keyData)
            {
                case Keys.Return:
                    // Returning true consumes the key, so the same Enter only closes the editor
                    // and does not also reach the grid's KeyDown and raise Ok.
                    if (_jvGridViewList.IsEditing)
                    {
                        _jvGridControlList.EmbeddedNavigator.Buttons.DoClick(_jvGridControlList.EmbeddedNavigator.Buttons.EndEdit);
                        return true;
                    }
                    break;
                case Keys.Escape:
                    if (_jvGridViewList.IsEditing)
                    {
                        // HideEditor closes the editor without posting its value, so the cell
                        // keeps its previous path.
                        _jvGridViewList.HideEditor();
                        return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Append and Remove start disabled until Init runs. Two Move buttons are added with the
        /// tags that the click handler compares. Multi-select and automatic row height are on.
        /// Sorting, filtering and grouping are off so that the grid order stays the list order.
        /// </summary>
        private void InitializeComponent()
        {
            _jvGridControlList = new JVGridControl();
            _jvGridViewList = new JVGridView();
            _openFileDialog = new OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(_jvGridControlList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_jvGridViewList)).BeginInit();
            SuspendLayout();

            _jvGridControlList.Dock = DockStyle.Fill;
            _jvGridControlList.EmbeddedNavigator.Buttons.Append.Enabled = false;
            _jvGridControlList.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            _jvGridControlList.EmbeddedNavigator.CustomButtons.AddRange(new[] {
                new NavigatorCustomButton(-1, -1, true, false, "Move Up", "MoveUp"),
                new NavigatorCustomButton(-1, -1, true, false, "Move Down", "MoveDown")});
            _jvGridControlList.EmbeddedNavigator.ButtonClick += GridControlListEmbeddedNavigatorButtonClick;
            _jvGridControlList.MainView = _jvGridViewList;
            _jvGridControlList.Name = "_jvGridControlList";
            _jvGridControlList.UseEmbeddedNavigator = true;
            _jvGridControlList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { _jvGridViewList });

            _jvGridViewList.GridControl = _jvGridControlList;
            _jvGridViewList.Name = "_jvGridViewList";
            _jvGridViewList.OptionsCustomization.AllowSort = false;
            _jvGridViewList.OptionsCustomization.AllowFilter = false;
            _jvGridViewList.OptionsCustomization.AllowGroup = false;
            _jvGridViewList.OptionsSelection.MultiSelect = true;
            _jvGridViewList.OptionsView.RowAutoHeight = true;
            _jvGridViewList.OptionsView.ShowGroupPanel = false;
            _jvGridViewList.KeyDown += JVGridViewListKeyDown;

            _openFileDialog.Multiselect = true;

            Controls.Add(_jvGridControlList);
            MinimumSize = new System.Drawing.Size(10, 10);
            Name = "UCEditSvgList";
            Size = new System.Drawing.Size(467, 222);
            ((System.ComponentModel.ISupportInitialize)(_jvGridControlList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_jvGridViewList)).EndInit();
            ResumeLayout(false);
        }
    }
}
