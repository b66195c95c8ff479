/*
 * Edits a list of image paths, stored as one newline-separated string, as a one-column grid of
 * ListEntry rows. Init parses the string into a DataTable, binds it to the grid and gives the
 * column a custom cell editor. The Append button or Insert key adds rows for files picked in a
 * file dialog, Delete removes the selected rows, and the two custom navigator buttons reorder
 * rows. Return raises Ok through OnOk, which commits any pending edit and may first copy images
 * into a project-relative folder. Result joins the rows back into a string.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils.Localization;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.Components.Imaging;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.Controls.UserControls.CustomProperty.Image
{
    public partial class UCEditImageList : UserControl, IUCEditCustomProperty
    {
        /// <summary>
        /// Editor for the only grid column, created in Init(string) with the current read-only flag
        /// and UCImageAndPath as its control type.
        /// </summary>
        JVCustomRepositoryItem _customRepositoryItem;
        /// <summary>
        /// Holds one column, "Images", of type ListEntry, and is the grid's data source; OnOk
        /// rewrites its entries' values in place.
        /// </summary>
        DataTable _dataTableImages;
        /// <summary>
        /// Kept from Init so OnOk can find the project folder for image copying.
        /// </summary>
        Guid _projectGuid;

        public UCEditImageList()
        {
            // This class uses localized string -> show localized control inside the VS designer.
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active = new Localizer();

            InitializeComponent();

            // Set after InitializeComponent because the dialog is only created there.
            _openFileDialog.Filter = FileExtensionFilters.GetBitmapFilterString();
        }

        public string Result 
        {
            get
            {
                // Counts appended entries so that the separator goes only between them: with three
                // rows the checks are 0<2, 1<2 and 2<2, giving "a\nb\nc".
                int numObjects = 0; // Don't add trailing '\n' to result.
                var result = new StringBuilder();
                for (int i = 0; i < _jvGridViewList.DataRowCount; i++)
                {
                    // Row handles 0 to DataRowCount-1 are read in grid order, so the Result string
                    // follows the order set by the move buttons.
                    var listEntry = _jvGridViewList.GetDataRow(i)[0] as ListEntry; // The single column 'Images', first column, represents a ListEntry object.
                    if (listEntry != null)
                    {
                        result.Append(listEntry.Value);
                        if (numObjects++ < _jvGridViewList.DataRowCount - 1)
                        { // Not the last entry -> add line feed separator.
                            result.Append('\n');
                        }
                    }
                }
                return result.ToString();
            }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Any instance that is neither a string nor null leaves the grid unbound.
        /// </summary>
        public void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid)
        {
            IsReadOnly = isReadOnly;
            _projectGuid = projectGuid;
            var propertyValue = instance as string;
            // Init(string) runs only for string instances or a null value, so for any other type
            // the grid is never bound.
            if (propertyValue != null || instance == null)
            {
                Init(propertyValue);
            }
        }

        public event EventHandler<EventArgs> Ok;

        /// <summary>
        /// The table is filled before it becomes the data source, so the grid receives the initial
        /// rows in one binding.
        /// </summary>
        void Init(string propertyValue)
        {
            _customRepositoryItem = new JVCustomRepositoryItem { IsReadOnly = IsReadOnly , ControlType = typeof(UCImageAndPath) };

            _dataTableImages= new DataTable();
            _dataTableImages.Columns.Add("Images", typeof(ListEntry));

            FillDataTable(propertyValue);
            _jvGridControlList.DataSource = _dataTableImages;

            EnableNavigatorButtons(!IsReadOnly);

            // Set customized repository item for the image entries.
            _jvGridViewList.Columns[0].ColumnEdit = _customRepositoryItem;
            return;
        }

        /// <summary>
        /// Toggles the five standard edit buttons and both custom move buttons; with read-only
        /// input they stay disabled as set in the designer.
        /// </summary>
        void EnableNavigatorButtons(bool enable)
        {
            _jvGridControlList.EmbeddedNavigator.Buttons.Remove.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.Append.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.Edit.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.EndEdit.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.CancelEdit.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.CustomButtons[0].Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.CustomButtons[1].Enabled = enable;
        }

        void OnOk(EventArgs args)
        {
            // With no subscriber, nothing is committed or copied and the method returns at once.
            var ok = Ok;
            if (ok == null)
                return;

            // Endedit called here in case of user didn't send value to cell before clicking on Ok button.
            _jvGridControlList.EmbeddedNavigator.NavigatableControl.DoAction(DevExpress.XtraEditors.NavigatorButtonType.EndEdit);

            string imageFolder;
            // imageFolder is returned relative to the project. For a project path C:\p\a.proj and
            // "Images", images go to C:\p\Images. If imageFolder is already absolute, Path.Combine
            // returns it unchanged.
            if (Model.Instance.ComSink.IsCopyImagesToLocalProjectEnabled(out imageFolder))
            {
                var projectFolder = Path.GetDirectoryName(Model.Instance.GetProjectPath(_projectGuid));
                // Path.GetDirectoryName returns null for a root path, and then no copying is done.
                if (projectFolder != null)
                {
                    imageFolder = Path.Combine(projectFolder, imageFolder);
                    var copyImagesToLocalProject = new CopyImagesToLocalProject();
                    foreach (DataRow row in _dataTableImages.Rows)
                    {
                        var listEntry = row[0] as ListEntry;
                        if (listEntry != null)
                            listEntry.Value = copyImagesToLocalProject.CopyImagesToLocalPath(imageFolder, listEntry.Value);
                    }
                }
            }

            ok(this, args);
        }

        void FillDataTable(string propertyValue)
        {
            if (string.IsNullOrEmpty(propertyValue))
                return;

            // Both separators are accepted, so "a\r\nb" gives two rows. StringSplitOptions.None
            // keeps empty pieces, so "a\n\nb" gives an empty middle row.
            string[] propertyValueSplit = propertyValue.Split(new [] { "\n", "\r\n" }, StringSplitOptions.None); // allow different line feed chars.
            foreach (string value in propertyValueSplit)
            {
                var row = _dataTableImages.NewRow();
                row[0] = new ListEntry(value);
                _dataTableImages.Rows.Add(row);
            }
            // Marks the loaded rows as unchanged, so only later additions and deletions count as
            // changes to the table.
            _dataTableImages.AcceptChanges();
        }

        void AddImages()
        {
            // A cancelled dialog leaves the list unchanged.
            if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            // The validator writes its message here by ref, but the message is not shown; invalid
            // files are just skipped.
            string errorMessage = null;
            foreach (string fileName in _openFileDialog.FileNames)
            {
                if (FileValidator.IsValidBitmapFile(fileName, ref errorMessage))
                {
                    DataRow row = _dataTableImages.NewRow();
                    row[0] = new ListEntry(fileName);
                    _dataTableImages.Rows.Add(row);
                }
            }
        }

        void GridControlListEmbeddedNavigatorButtonClick(object sender, DevExpress.XtraEditors.NavigatorButtonClickEventArgs e)
        {
            switch (e.Button.ButtonType)
            {
                case DevExpress.XtraEditors.NavigatorButtonType.Custom:
                    // The tags are compared with the "MoveUp" and "MoveDown" tags given to the
                    // custom buttons in the designer.
                    if (e.Button.Tag.Equals("MoveUp"))
                    {
                        ListHelper<ListEntry>.MoveUp(_jvGridViewList);
                    }
                    else if (e.Button.Tag.Equals("MoveDown"))
                    {
                        ListHelper<ListEntry>.MoveDown(_jvGridViewList);
                    }
                    e.Handled = true;
                    break;
                case DevExpress.XtraEditors.NavigatorButtonType.Append:
                    // Commits any open cell edit before rows are added. Setting Handled stops the
                    // navigator from also appending its own empty row.
                    _jvGridControlList.EmbeddedNavigator.Buttons.DoClick(_jvGridControlList.EmbeddedNavigator.Buttons.EndEdit);
                    AddImages();
                    e.Handled = true;
                    break;
                default:
                    // Remove and the other built-in buttons keep the navigator's default
                    // behaviour.
                    e.Handled = false;
                    break;
            }
        }

        void JVGridViewListKeyDown(object sender, KeyEventArgs e)
        {
            var gridView = sender as GridView;
            if (gridView == null)
                return;

            switch (e.KeyData)
            {
                case Keys.Insert:
                    if (!IsReadOnly)
                    {
                        AddImages();
                    }
                    // The key is marked handled even in read-only mode, so the grid does not react
                    // to it on its own.
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    if (!IsReadOnly)
                        gridView.DeleteSelectedRows();
                    e.Handled = true;
                    break;
            }
        }

        void JVGridViewListKeyPress(object sender, KeyPressEventArgs e)
        {
            var gridView = sender as GridView;
            if (gridView == null)
                return;

            // The Return character '\r' has code 13, the same value as Keys.Return, so the cast
            // matches the case below.
            var key = (Keys)e.KeyChar;
            switch (key)
            {
                case Keys.Return:
                    OnOk(new EventArgs());
                    e.Handled = true;
                    break;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter & Escape keys are consumed somewhere within Explorer.
            // Therefore we will process these keys separately (which is done before entering Explorer).
            switch (keyData)
            {
                case Keys.Return:
                    // While a cell is being edited, the first Return only commits the edit and is
                    // consumed here.
                    if (_jvGridViewList.IsEditing)
                    {
                        _jvGridControlList.EmbeddedNavigator.Buttons.DoClick(_jvGridControlList.EmbeddedNavigator.Buttons.EndEdit);
                        return true;
                    }
                    break;
                case Keys.Escape:
                // Shift+Tab acts like Escape and closes an open editor through HideEditor.
                case Keys.Shift | Keys.Tab:
                    if (_jvGridViewList.IsEditing)
                    {
                        _jvGridViewList.HideEditor();
                        return true;
                    }
                    break;
                case Keys.Tab:
                    // Tab opens the editor but is not consumed, so the base class still handles
                    // it.
                    if (!_jvGridViewList.IsEditing)
                    {
                        _jvGridViewList.ShowEditor();
                    }
                    break;
                case Keys.Up:
                case Keys.Down:
                    // While editing, returning true stops the arrow key from being processed any
                    // further.
                    if (_jvGridViewList.IsEditing)
                    {
                        return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
