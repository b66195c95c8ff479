/*
 * Shows a list of PointD values in a DevExpress grid for editing and keeps removal possible only
 * while the list holds more points than MinPointCount. Points or InitGrid binds a list, sets its
 * Allow flags, hooks its ListChanged event and puts a numeric mask editor on the first two
 * columns. The embedded navigator's Append button inserts a blank point at the focused row, and
 * the two custom arrow buttons call MovePoint to swap the focused point with its neighbour. Focus
 * changes in the grid view are passed on through FocusedRowChanged.
 */
using Solnolia.Common.DataTypes.JetViewSystem;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using Solnolia.Controls.Properties;
using DevExpress.XtraEditors;

namespace Solnolia.Controls.Dialogs.DlgEditPoints
{
    public partial class PointListGrid : UserControl
    {
        /// <summary>
        /// Fewest points the list must keep; removal is allowed only while Count is above this
        /// value.
        /// </summary>
        private int _minPointCount;

        public int MinPointCount
        {
            get { return _minPointCount; }
            // Updates AllowRemove at once on the bound list, so the limit holds without waiting
            // for a list change: with 3 points, a value of 3 gives false and a value of 2 gives
            // true.
            set
            {
                _minPointCount = value;
                var dataSource = _jvGridView.DataSource as BindingList<PointD>;
                if (dataSource != null)
                {
                    dataSource.AllowRemove = dataSource.Count > value;
                }
            }
        }

        /// <summary>
        /// Read only in InitGrid, so it must be set before the list is bound to take effect on the
        /// mask.
        /// </summary>
        public bool IsVectorPlatform { get; set; }

        public BindingList<PointD> Points
        {
            // When nothing is bound, or the bound list is empty, a fresh unbound list comes back,
            // so adding to it does not reach the grid.
            get
            {
                if (_jvGridControl == null)
                    return new BindingList<PointD>();

                var pointList = _jvGridView.DataSource as BindingList<PointD>;
                if (pointList == null || pointList.Count == 0)
                    return new BindingList<PointD>();

                return pointList;
            }
            set
            {
                InitGrid(value);
            }
        }

        /// <summary>
        /// Returns 0 when no BindingList&lt;PointD&gt; is bound.
        /// </summary>
        public int PointCount
        {
            get
            {
                var pointList = _jvGridView.DataSource as BindingList<PointD>;
                if (pointList != null)
                {
                    return pointList.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Index 0 is the "MoveUp" button, the first custom button added in InitializeComponent.
        /// </summary>
        internal NavigatorCustomButton MoveUpButton
        {
            get { return _jvGridControl.EmbeddedNavigator.Buttons.CustomButtons[0]; }
        }

        internal NavigatorCustomButton MoveDownButton
        {
            get { return _jvGridControl.EmbeddedNavigator.Buttons.CustomButtons[1]; }
        }

        public event EventHandler<FocusedRowChangedEventArgs> FocusedRowChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null invocation.
        /// </summary>
        public void FireFocusedRowChanged(FocusedRowChangedEventArgs args)
        {

            var handler = FocusedRowChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// The hints are set after InitializeComponent because the custom buttons only exist from
        /// then on. GridLocalizer.Active and Localizer.Active are static, so setting them applies
        /// to all DevExpress grids and editors in the process.
        /// </summary>
        public PointListGrid()
        {
            InitializeComponent();
            GridLocalizer.Active = new GridLocalizer();
            Localizer.Active = new Localizer();
            MoveUpButton.Hint = Resources.PointList_ToolTip_ButtonMoveUp;
            MoveDownButton.Hint = Resources.PointList_ToolTip_ButtonMoveDown;
        }

        /// <summary>
        /// points must not be null. Adds, edits and removes are allowed on the list, and the grid
        /// gets a handler that recomputes AllowRemove on every change.
        /// </summary>
        public void InitGrid(BindingList<PointD> points)
        {
            points.AllowEdit = true;
            points.AllowNew = true;
            points.AllowRemove = points.Count > MinPointCount;
            points.ListChanged += ListPointClassListChanged;
            _jvGridControl.DataSource = points;

            _jvGridView.BestFitColumns();
            _jvGridControl.EmbeddedNavigator.Buttons.Append.Enabled = true;
            _jvGridControl.EmbeddedNavigator.Buttons.Append.Hint = Resources.PointList_ToolTip_NavigatorButtonAppend;
            _jvGridControl.EmbeddedNavigator.Buttons.Next.Hint = Resources.PointList_ToolTip_NavigatorButtonNext;
            _jvGridControl.EmbeddedNavigator.Buttons.Prev.Hint = Resources.PointList_ToolTip_NavigatorButtonPrev;
            _jvGridControl.EmbeddedNavigator.TextStringFormat = Resources.PointList_Navigator_TextStringFormat;

            // Numeric mask with no decimals, or five decimals when IsVectorPlatform is true; both
            // coordinate columns share this one editor.
            var format = "f0";
            if (IsVectorPlatform)
            {
                format = "f5";
            }
            _repositoryItemColumnEdit.Mask.EditMask = format;
            _repositoryItemColumnEdit.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            _repositoryItemColumnEdit.Mask.UseMaskAsDisplayFormat = true;
            _jvGridView.Columns[0].ColumnEdit = _repositoryItemColumnEdit;
            _jvGridView.Columns[1].ColumnEdit = _repositoryItemColumnEdit;
        }

        /// <summary>
        /// Keeps AllowRemove in step with the count: with MinPointCount 2, going from 3 points to 2
        /// turns it off, and adding one turns it back on.
        /// </summary>
        private void ListPointClassListChanged(object sender, ListChangedEventArgs e)
        {
            var pointList = sender as BindingList<PointD>;
            if (pointList == null)
            {
                return;
            }

            pointList.AllowRemove = pointList.Count > MinPointCount;
        }

        private void JVGridViewFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            FireFocusedRowChanged(e);
        }

        private void JVGridControlEmbeddedNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            // Handled set to true stops the navigator's own action; the default branch leaves Next
            // and Prev to the navigator.
            switch (e.Button.ButtonType)
            {
                case NavigatorButtonType.Custom:
                    if (e.Button.Tag.Equals("MoveUp"))
                    {
                        MovePoint(ArrowDirection.Up);
                    }
                    else if (e.Button.Tag.Equals("MoveDown"))
                    {
                        MovePoint(ArrowDirection.Down);
                    }
                    e.Handled = true;
                    break;
                // The view forbids adding rows, so this handler does the insert itself.
                case NavigatorButtonType.Append:
                    var dataSource = _jvGridView.DataSource as BindingList<PointD>;
                    if (dataSource == null) return;
                    var focusedRow = _jvGridView.FocusedRowHandle;
                    if (focusedRow < 0) focusedRow = dataSource.Count;
                    // The new point goes before the focused row, or at the end when no data row is
                    // focused. Row handles equal list indices because sorting, grouping and
                    // filtering are switched off.
                    dataSource.Insert(focusedRow, new PointD());
                    // Focuses and selects only the new row, then opens its in-place editor so
                    // typing goes straight into it.
                    _jvGridView.FocusedRowHandle = focusedRow;
                    _jvGridView.ClearSelection();
                    _jvGridView.SelectRow(focusedRow);
                    _jvGridView.ShowEditor();
                    e.Handled = true;
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }

        /// <summary>
        /// Left and Right match no case and change nothing.
        /// </summary>
        internal void EnableNavigatorButtons(ArrowDirection direction, bool enable)
        {
            switch (direction)
            {
                case ArrowDirection.Up:
                    _jvGridControl.EmbeddedNavigator.Buttons.CustomButtons[0].Enabled = enable;
                    break;
                case ArrowDirection.Down:
                    _jvGridControl.EmbeddedNavigator.Buttons.CustomButtons[1].Enabled = enable;
                    break;
            }
        }

        internal void MovePoint(ArrowDirection direction)
        {
            if (direction == ArrowDirection.Left || direction == ArrowDirection.Right)
            {
                return;
            }
            var pointList = _jvGridControl.DataSource as BindingList<PointD>;
            if (pointList == null || pointList.Count == 0) return;

            // Returns at once for Int32.MinValue and the value one above it, before any list
            // access.
            var currentFocusedRowHandle = _jvGridView.FocusedRowHandle;
            if (currentFocusedRowHandle == Int32.MinValue || currentFocusedRowHandle == -2147483647)
            {
                return;
            }
            // BeginUpdate holds back redraws while the list briefly holds the point twice; finally
            // makes sure EndUpdate always runs. Any exception from Insert or RemoveAt, such as
            // moving up from row 0, is swallowed and leaves the focus as it was.
            try
            {
                _jvGridView.BeginUpdate();
                var point = pointList[currentFocusedRowHandle];
                var insertRow = currentFocusedRowHandle;
                // Example with [A,B,C,D] and row 2 focused: inserting C at 1 gives [A,C,B,C,D],
                // removing index 3 gives [A,C,B,D], and the focus moves to row 1.
                if (direction == ArrowDirection.Up)
                {
                    pointList.Insert(currentFocusedRowHandle - 1, point);
                    pointList.RemoveAt(currentFocusedRowHandle + 1);
                    insertRow--;
                }
                else
                {
                    // Example with [A,B,C,D] and row 1 focused: inserting B at 3 gives
                    // [A,B,C,B,D], removing index 1 gives [A,C,B,D], and the focus moves to row 2.
                    pointList.Insert(currentFocusedRowHandle + 2, point);
                    pointList.RemoveAt(currentFocusedRowHandle);
                    insertRow++;
                }
                if (insertRow >= 0 && insertRow < pointList.Count)
                {
                    _jvGridView.ClearSelection();
                    _jvGridView.FocusedRowHandle = insertRow;
                    _jvGridView.SelectRow(insertRow);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _jvGridView.EndUpdate();
            }
        }

        /// <summary>
        /// InitializeComponent wires this and the five handlers below to the context menu items
        /// with shortcuts Ctrl+X, Ctrl+C, Ctrl+V, Insert, Delete and Ctrl+A.
        /// </summary>
        private void CutCtrlXToolStripMenuItemClick(object sender, EventArgs e)
        {

        }

        private void CopyToolStripMenuItemClick(object sender, EventArgs e)
        {

        }

        private void PasteToolStripMenuItemClick(object sender, EventArgs e)
        {

        }

        private void AddNewPointToolStripMenuItemClick(object sender, EventArgs e)
        {

        }

        private void RemovePointToolStripMenuItemClick(object sender, EventArgs e)
        {

        }

        private void SelectAllToolStripMenuItemClick(object sender, EventArgs e)
        {

        }
    }
}
