// Stand-in for the DevExpress UI library (XtraGrid.Views): the views of a grid. A view reads the
// rows of the grid's data source, filters and sorts them, and is shown by its grid as a table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A view of a grid control; the grid shows its MainView.</summary>
    [DesignerCategory("code")]
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;
        private int updateCount;

        protected BaseView()
        {
        }

        protected BaseView(GridControl grid) : this()
        {
            GridControl = grid;
        }

        public GridControl GridControl
        {
            get => gridControl;
            set
            {
                if (gridControl == value)
                    return;
                gridControl?.Views.Remove(this);
                gridControl = value;
                if (value != null && !value.Views.Contains(this))
                    value.Views.Add(this);
                OnDataSourceChanged();
            }
        }

        public string Name { get; set; } = "";
        public object Tag { get; set; }
        public string ViewCaption { get; set; } = "";

        protected virtual string ViewName => "BaseView";

        public bool IsFocusedView => gridControl != null && gridControl.FocusedView == this;

        public bool IsLoading { get; private set; }

        protected bool IsLockUpdate => updateCount > 0;

        public event EventHandler GotFocus;
        public event EventHandler LostFocus;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event MouseEventHandler MouseWheel;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event EventHandler Layout;
        public event EventHandler DataSourceChanged;

        internal void RaiseGotFocus() => GotFocus?.Invoke(this, EventArgs.Empty);
        internal void RaiseLostFocus() => LostFocus?.Invoke(this, EventArgs.Empty);
        internal void RaiseMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);
        internal void RaiseMouseUp(MouseEventArgs e) => MouseUp?.Invoke(this, e);
        internal void RaiseMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);
        internal void RaiseMouseEnter() => MouseEnter?.Invoke(this, EventArgs.Empty);
        internal void RaiseMouseLeave() => MouseLeave?.Invoke(this, EventArgs.Empty);
        internal void RaiseMouseWheel(MouseEventArgs e) => MouseWheel?.Invoke(this, e);
        internal void RaiseClick() => Click?.Invoke(this, EventArgs.Empty);
        internal void RaiseDoubleClick() => DoubleClick?.Invoke(this, EventArgs.Empty);
        internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
        internal void RaiseKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
        internal void RaiseKeyPress(KeyPressEventArgs e) => KeyPress?.Invoke(this, e);
        internal void RaiseLayout() => Layout?.Invoke(this, EventArgs.Empty);

        /// <summary>The grid's data source has changed: read the rows again.</summary>
        protected internal virtual void OnDataSourceChanged()
        {
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual void BeginUpdate() => updateCount++;

        public virtual void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0)
                LayoutChanged();
        }

        public void CancelUpdate() => updateCount = Math.Max(0, updateCount - 1);

        public virtual void LayoutChanged()
        {
        }

        public virtual void Invalidate()
        {
        }

        public virtual void Focus()
        {
        }

        public virtual void RefreshData()
        {
        }

        public virtual object GetRow(int rowHandle) => null;

        public virtual void BeginInit()
        {
            IsLoading = true;
            BeginUpdate();
        }

        public virtual void EndInit()
        {
            IsLoading = false;
            EndUpdate();
        }

        public virtual void SaveLayoutToStream(Stream stream)
        {
        }

        public virtual void RestoreLayoutFromStream(Stream stream)
        {
        }
    }

    /// <summary>
    /// A view with columns. A row handle is the position of a row as shown (after filter and sort);
    /// GetDataSourceRowIndex gives the row's index in the data source.
    /// </summary>
    public abstract class ColumnView : BaseView
    {
        private readonly List<int> rows = new List<int>();
        private readonly Dictionary<int, Dictionary<GridColumn, object>> unboundValues = new Dictionary<int, Dictionary<GridColumn, object>>();
        private readonly List<GridColumn> sortedColumns = new List<GridColumn>();
        private IList list;
        private IBindingList boundList;
        private PropertyDescriptorCollection properties;
        private int focusedRowHandle = GridControl.InvalidRowHandle;
        private GridColumn focusedColumn;
        private string activeFilterString = "";
        private bool activeFilterEnabled = true;
        private int sortLock;
        private bool rebuilding;

        protected ColumnView()
        {
            Columns = new GridColumnCollection(this);
            ActiveFilter.Changed += (s, e) => OnFilterChanged();
        }

        protected ColumnView(GridControl grid) : this()
        {
            GridControl = grid;
        }

        public GridColumnCollection Columns { get; }

        public GridColumnReadOnlyCollection VisibleColumns => new GridColumnReadOnlyCollection(Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList());

        public IList<GridColumn> SortedColumns => sortedColumns.ToList();

        /// <summary>The bound list as the view reads it: for a DataTable its DataView.</summary>
        public object DataSource => list as IBindingList ?? GridControl?.DataSource;

        public int RowCount => rows.Count;

        /// <summary>
        /// Always equal to RowCount here, because this stub builds no group rows; in DevExpress,
        /// RowCount also counts the group rows of a grouped view, while DataRowCount counts only
        /// data rows.
        /// </summary>
        public int DataRowCount => rows.Count;

        public ViewFilter ActiveFilter { get; } = new ViewFilter();

        public string ActiveFilterString
        {
            get => activeFilterString;
            set
            {
                activeFilterString = value ?? "";
                OnFilterChanged();
            }
        }

        public bool ActiveFilterEnabled
        {
            get => activeFilterEnabled;
            set
            {
                activeFilterEnabled = value;
                OnFilterChanged();
            }
        }

        internal GridViewDisplay Display { get; set; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnSortEventHandler CustomColumnSort;
        public event RowFilterEventHandler CustomRowFilter;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event ValidateRowEventHandler ValidateRow;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event InitNewRowEventHandler InitNewRow;
        public event RowObjectEventHandler RowUpdated;
        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler TopRowChanged;
        public event EventHandler StartSorting;
        public event EventHandler EndSorting;

        // ----- data -----

        protected internal override void OnDataSourceChanged()
        {
            DetachDataSource();
            list = null;
            properties = null;
            unboundValues.Clear();
            var source = DataSource;
            if (source != null)
            {
                var dataMember = GridControl?.DataMember ?? "";
                list = ListHelper.GetList(source, dataMember);
                properties = list == null ? null : ListHelper.GetItemProperties(list);
                boundList = list as IBindingList;
                if (boundList != null)
                    boundList.ListChanged += OnListChanged;
                if (Columns.Count == 0 && GridControl != null && GridControl.IsMainView(this))
                    PopulateColumns();
            }
            RebuildRows();
            base.OnDataSourceChanged();
        }

        /// <summary>Leaves the data source's change events (its grid is disposed).</summary>
        internal void DetachDataSource()
        {
            if (boundList != null)
                boundList.ListChanged -= OnListChanged;
            boundList = null;
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // A changed row is shown again, unless the change makes it pass or fail the filter.
            if (e.ListChangedType == ListChangedType.ItemChanged && (e.NewIndex < 0 || IsSourceRowVisible(e.NewIndex) == rows.Contains(e.NewIndex)))
            {
                if (e.NewIndex >= 0)
                    RefreshRow(GetRowHandle(e.NewIndex));
                return;
            }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted
                || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
                properties = ListHelper.GetItemProperties(list);
            if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.ItemDeleted)
                unboundValues.Clear();
            RebuildRows();
        }

        /// <summary>Reads the data source's rows again, keeping the focused row where it can.</summary>
        internal void RebuildRows()
        {
            if (rebuilding)
                return;
            rebuilding = true;
            try
            {
                int focusedSource = GetDataSourceRowIndex(focusedRowHandle);
                int oldHandle = focusedRowHandle;
                rows.Clear();
                if (list != null)
                    for (int i = 0; i < list.Count; i++)
                        if (IsSourceRowVisible(i))
                            rows.Add(i);
                if (sortedColumns.Count > 0)
                    rows.Sort(CompareSourceRows);
                Display?.OnRowsChanged();
                int handle = focusedSource >= 0 ? rows.IndexOf(focusedSource) : -1;
                if (handle < 0 && rows.Count > 0)
                    handle = oldHandle >= 0 ? Math.Min(oldHandle, rows.Count - 1) : 0;
                if (rows.Count == 0)
                    handle = GridControl.InvalidRowHandle;
                SetFocusedRow(handle, true);
            }
            finally
            {
                rebuilding = false;
            }
        }

        private bool IsSourceRowVisible(int sourceIndex)
        {
            bool visible = true;
            if (activeFilterEnabled)
            {
                Func<string, object> getValue = field => GetSourceValue(sourceIndex, Columns.ColumnByFieldName(field), field);
                visible = Criteria.Fits(activeFilterString, getValue) && Criteria.Fits(ActiveFilter.NonColumnFilter, getValue);
            }
            if (CustomRowFilter != null)
            {
                var e = new RowFilterEventArgs(sourceIndex, visible);
                CustomRowFilter(this, e);
                if (e.Handled)
                    visible = e.Visible;
            }
            return visible;
        }

        private int CompareSourceRows(int a, int b)
        {
            foreach (var column in sortedColumns)
            {
                var va = GetSourceValue(a, column, column.FieldName);
                var vb = GetSourceValue(b, column, column.FieldName);
                int result;
                if (column.SortMode == ColumnSortMode.Custom && CustomColumnSort != null)
                {
                    var e = new CustomColumnSortEventArgs(column, va, vb, a, b);
                    CustomColumnSort(this, e);
                    result = e.Handled ? e.Result : CompareValues(va, vb);
                }
                else if (column.SortMode == ColumnSortMode.DisplayText)
                    result = string.Compare(GetDisplayText(column, a, va), GetDisplayText(column, b, vb), StringComparison.CurrentCulture);
                else
                    result = CompareValues(va, vb);
                if (column.SortOrder == ColumnSortOrder.Descending)
                    result = -result;
                if (result != 0)
                    return result;
            }
            return a.CompareTo(b);
        }

        private static int CompareValues(object a, object b)
        {
            if (a == null || a == DBNull.Value)
                return b == null || b == DBNull.Value ? 0 : -1;
            if (b == null || b == DBNull.Value)
                return 1;
            if (a is IComparable comparable && a.GetType() == b.GetType())
                return comparable.CompareTo(b);
            return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
        }

        internal void OnSortChanged()
        {
            sortedColumns.RemoveAll(c => c.SortOrder == ColumnSortOrder.None || !Columns.Contains(c));
            foreach (var column in Columns.Where(c => c.SortOrder != ColumnSortOrder.None && !sortedColumns.Contains(c)))
                sortedColumns.Add(column);
            if (sortLock > 0)
                return;
            StartSorting?.Invoke(this, EventArgs.Empty);
            RebuildRows();
            EndSorting?.Invoke(this, EventArgs.Empty);
        }

        private void OnFilterChanged()
        {
            RebuildRows();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void OnColumnsChanged()
        {
            if (!IsLockUpdate)
                Display?.RebuildColumns();
        }

        public void BeginSort() => sortLock++;

        public void EndSort()
        {
            if (sortLock > 0 && --sortLock == 0)
                OnSortChanged();
        }

        public void ClearSorting()
        {
            BeginSort();
            foreach (var column in Columns)
                column.SortOrder = ColumnSortOrder.None;
            EndSort();
        }

        public void ClearColumnsFilter()
        {
            ActiveFilterString = "";
            ActiveFilter.Clear();
        }

        /// <summary>Adds a column for each member of the data source's rows.</summary>
        public void PopulateColumns()
        {
            PopulateColumns(null);
        }

        /// <summary>Adds a column for each member of the given source's rows (the bound source's when null).</summary>
        public void PopulateColumns(object dataSource)
        {
            IList source = dataSource == null ? null : ListHelper.GetList(dataSource, "");
            PropertyDescriptorCollection sourceProperties = source == null ? properties : ListHelper.GetItemProperties(source);
            if (sourceProperties == null)
                return;
            BeginUpdate();
            Columns.Clear();
            int index = 0;
            foreach (PropertyDescriptor property in sourceProperties)
            {
                if (typeof(IList).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(byte[]))
                    continue;
                var column = new GridColumn { FieldName = property.Name, Name = "col" + property.Name, Caption = property.DisplayName };
                Columns.Add(column);
                column.VisibleIndex = property.IsBrowsable ? index++ : -1;
            }
            EndUpdate();
        }

        internal Type GetColumnType(GridColumn column)
        {
            var property = properties?.Find(column.FieldName, true);
            if (property != null)
                return property.PropertyType;
            switch (column.UnboundType)
            {
                case UnboundColumnType.Integer: return typeof(int);
                case UnboundColumnType.Decimal: return typeof(decimal);
                case UnboundColumnType.DateTime: return typeof(DateTime);
                case UnboundColumnType.String: return typeof(string);
                case UnboundColumnType.Boolean: return typeof(bool);
                default: return typeof(object);
            }
        }

        private object GetSourceValue(int sourceIndex, GridColumn column, string fieldName)
        {
            if (list == null || sourceIndex < 0 || sourceIndex >= list.Count)
                return null;
            var row = list[sourceIndex];
            var property = string.IsNullOrEmpty(fieldName) ? null : properties?.Find(fieldName, true);
            if (column != null && (column.UnboundType != UnboundColumnType.Bound || property == null))
            {
                unboundValues.TryGetValue(sourceIndex, out var values);
                object stored = null;
                values?.TryGetValue(column, out stored);
                var e = new CustomColumnDataEventArgs(column, sourceIndex, row, stored, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            if (property == null)
                return null;
            var value = property.GetValue(row);
            return value == DBNull.Value ? null : value;
        }

        private string GetDisplayText(GridColumn column, int sourceIndex, object value)
        {
            string text;
            if (column.ColumnEdit != null)
                text = column.ColumnEdit.GetDisplayText(value);
            else if (column.DisplayFormat.FormatType != FormatType.None)
                text = column.DisplayFormat.GetDisplayText(value);
            else
                text = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
            if (CustomColumnDisplayText != null)
            {
                var e = new CustomColumnDisplayTextEventArgs(column, sourceIndex, value, text);
                CustomColumnDisplayText(this, e);
                text = e.DisplayText;
            }
            return text;
        }

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;

        public bool IsFilterRow(int rowHandle) => rowHandle == GridControl.AutoFilterRowHandle;

        /// <summary>
        /// Always false in this stub, which never groups rows; in DevExpress, the negative handles
        /// of group rows in a grouped view give true.
        /// </summary>
        public bool IsGroupRow(int rowHandle) => false;

        public bool IsLastVisibleRow => focusedRowHandle == rows.Count - 1;

        public int GetDataSourceRowIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rows[rowHandle] : -1;

        public int GetRowHandle(int dataSourceIndex)
        {
            int handle = rows.IndexOf(dataSourceIndex);
            return handle >= 0 ? handle : GridControl.InvalidRowHandle;
        }

        public int GetFocusedDataSourceRowIndex() => GetDataSourceRowIndex(focusedRowHandle);

        public override object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? list[rows[rowHandle]] : null;

        public object GetFocusedRow() => GetRow(focusedRowHandle);

        public DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as DataRowView)?.Row ?? GetRow(rowHandle) as DataRow;

        public DataRow GetFocusedDataRow() => GetDataRow(focusedRowHandle);

        public object GetRowCellValue(int rowHandle, GridColumn column) => column == null ? null : GetSourceValue(GetDataSourceRowIndex(rowHandle), column, column.FieldName);

        public object GetRowCellValue(int rowHandle, string fieldName) => GetSourceValue(GetDataSourceRowIndex(rowHandle), Columns.ColumnByFieldName(fieldName), fieldName);

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            int source = GetDataSourceRowIndex(rowHandle);
            return column == null ? "" : GetDisplayText(column, source, GetSourceValue(source, column, column.FieldName));
        }

        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns.ColumnByFieldName(fieldName));

        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(focusedRowHandle, column);

        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focusedRowHandle, fieldName);

        public object GetFocusedValue() => GetRowCellValue(focusedRowHandle, focusedColumn);

        public object FocusedValue => GetFocusedValue();

        public void SetFocusedValue(object value) => SetRowCellValue(focusedRowHandle, focusedColumn, value);

        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(focusedRowHandle, column, value);

        public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(focusedRowHandle, fieldName, value);

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            var column = Columns.ColumnByFieldName(fieldName);
            if (column != null)
                SetRowCellValue(rowHandle, column, value);
            else
                SetMember(GetDataSourceRowIndex(rowHandle), fieldName, value);
        }

        /// <summary>Raises CellValueChanging, as the grid does for a user's edit only.</summary>
        internal void RaiseCellValueChanging(int rowHandle, GridColumn column, object value) => CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));

        /// <summary>Writes <paramref name="value"/> to the row's member (or unbound store), raises CellValueChanged and shows it in the cell's open editor.</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            int source = GetDataSourceRowIndex(rowHandle);
            if (source < 0 || column == null)
                return;
            var property = properties?.Find(column.FieldName, true);
            if (column.UnboundType != UnboundColumnType.Bound || property == null)
            {
                if (!unboundValues.TryGetValue(source, out var values))
                    unboundValues.Add(source, values = new Dictionary<GridColumn, object>());
                values[column] = value;
                CustomUnboundColumnData?.Invoke(this, new CustomColumnDataEventArgs(column, source, list[source], value, false));
            }
            else
                SetMember(source, column.FieldName, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
            RefreshRow(rowHandle);
            // An open editor of the cell takes the new value, so that closing it does not write its old one back.
            if (IsEditing && rowHandle == focusedRowHandle && column == focusedColumn && !Equals(EditingValue, value))
                Display.RefreshEdit();
        }

        private void SetMember(int sourceIndex, string fieldName, object value)
        {
            if (list == null || sourceIndex < 0)
                return;
            var row = list[sourceIndex];
            var property = properties?.Find(fieldName, true);
            if (property == null || property.IsReadOnly)
                return;
            property.SetValue(row, ConvertTo(value, property.PropertyType));
            (row as IEditableObject)?.EndEdit();
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;
            if (target.IsEnum)
                return value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value);
            var converter = TypeDescriptor.GetConverter(target);
            if (value is string text && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromString(null, CultureInfo.CurrentCulture, text);
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        // ----- focus and selection -----

        public int FocusedRowHandle
        {
            get => focusedRowHandle;
            set => SetFocusedRow(value, false);
        }

        public GridColumn FocusedColumn
        {
            get => focusedColumn;
            set
            {
                if (focusedColumn == value)
                    return;
                var previous = focusedColumn;
                focusedColumn = value;
                Display?.ShowFocus();
                FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(previous, value));
            }
        }

        private void SetFocusedRow(int handle, bool fromRebuild)
        {
            if (!IsValidRowHandle(handle) && handle != GridControl.NewItemRowHandle && handle != GridControl.AutoFilterRowHandle)
                handle = rows.Count == 0 ? GridControl.InvalidRowHandle : Math.Max(0, Math.Min(handle, rows.Count - 1));
            if (focusedColumn == null)
                focusedColumn = VisibleColumns.FirstOrDefault();
            if (handle == focusedRowHandle)
            {
                if (fromRebuild)
                    Display?.ShowFocus();
                return;
            }
            int previous = focusedRowHandle;
            focusedRowHandle = handle;
            Display?.ShowFocus();
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, handle));
            GridControl?.OnViewPositionChanged(this);
        }

        /// <summary>The display moved the focus to the given row and column.</summary>
        internal void OnDisplayFocus(int rowHandle, GridColumn column)
        {
            if (column != null)
                FocusedColumn = column;
            SetFocusedRow(rowHandle, false);
        }

        public void MoveFirst() => FocusedRowHandle = 0;

        public void MoveLast() => FocusedRowHandle = rows.Count - 1;

        public void MoveNext()
        {
            if (focusedRowHandle < rows.Count - 1)
                FocusedRowHandle = focusedRowHandle + 1;
        }

        public void MovePrev()
        {
            if (focusedRowHandle > 0)
                FocusedRowHandle = focusedRowHandle - 1;
        }

        public void MoveBy(int delta) => FocusedRowHandle = Math.Max(0, Math.Min(rows.Count - 1, focusedRowHandle + delta));

        public int[] GetSelectedRows()
        {
            if (Display != null && Display.SelectionMode != DataGridViewSelectionMode.CellSelect)
                return Display.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Where(IsValidRowHandle).OrderBy(i => i).ToArray();
            if (Display != null)
                return Display.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Where(IsValidRowHandle).Distinct().OrderBy(i => i).ToArray();
            return IsValidRowHandle(focusedRowHandle) ? new[] { focusedRowHandle } : new int[0];
        }

        public int SelectedRowsCount => GetSelectedRows().Length;

        public GridCell[] GetSelectedCells()
        {
            if (Display == null)
                return IsValidRowHandle(focusedRowHandle) && focusedColumn != null ? new[] { new GridCell(focusedRowHandle, focusedColumn) } : new GridCell[0];
            return Display.SelectedCells.Cast<DataGridViewCell>()
                .OrderBy(c => c.RowIndex).ThenBy(c => c.OwningColumn.DisplayIndex)
                .Select(c => new GridCell(c.RowIndex, (GridColumn)c.OwningColumn.Tag)).ToArray();
        }

        public bool IsRowSelected(int rowHandle) => GetSelectedRows().Contains(rowHandle);

        public void SelectRow(int rowHandle)
        {
            if (Display != null && IsValidRowHandle(rowHandle))
                Display.Rows[rowHandle].Selected = true;
        }

        public void SelectAll() => Display?.SelectAll();

        public void ClearSelection() => Display?.ClearSelection();

        internal void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, GridControl.InvalidRowHandle));

        internal void RaiseTopRowChanged() => TopRowChanged?.Invoke(this, EventArgs.Empty);

        // ----- rows -----

        /// <summary>Appends a new row to the data source and focuses it after InitNewRow.</summary>
        public virtual void AddNewRow()
        {
            if (list == null)
                return;
            object item;
            if (boundList != null && boundList.AllowNew)
                item = boundList.AddNew();
            else
            {
                if (list.IsFixedSize || list.IsReadOnly)
                    return;
                var type = ListHelper.GetItemType(list);
                item = Activator.CreateInstance(type);
                list.Add(item);
            }
            RebuildRows();
            int handle = GetRowHandle(list.IndexOf(item));
            FocusedRowHandle = handle;
            InitNewRow?.Invoke(this, new InitNewRowEventArgs(handle));
            (item as IEditableObject)?.EndEdit();
            RefreshRow(FocusedRowHandle);
        }

        public void AddNewRow(object row) => AddNewRow();

        public virtual void DeleteRow(int rowHandle)
        {
            int source = GetDataSourceRowIndex(rowHandle);
            if (source < 0 || list == null || list.IsFixedSize || list.IsReadOnly)
                return;
            list.RemoveAt(source);
            unboundValues.Clear();
            if (boundList == null)
                RebuildRows();
        }

        public virtual void DeleteSelectedRows()
        {
            if (list == null || list.IsFixedSize || list.IsReadOnly)
                return;
            foreach (var source in GetSelectedRows().Select(GetDataSourceRowIndex).Where(i => i >= 0).OrderByDescending(i => i).ToList())
                list.RemoveAt(source);
            unboundValues.Clear();
            if (boundList == null)
                RebuildRows();
        }

        public int LocateByValue(string fieldName, object value)
        {
            for (int h = 0; h < rows.Count; h++)
                if (Equals(GetRowCellValue(h, fieldName), value))
                    return h;
            return GridControl.InvalidRowHandle;
        }

        public int LocateByValue(int startRowHandle, GridColumn column, object value)
        {
            for (int h = Math.Max(0, startRowHandle); h < rows.Count; h++)
                if (Equals(GetRowCellValue(h, column), value))
                    return h;
            return GridControl.InvalidRowHandle;
        }

        public override void RefreshData()
        {
            RebuildRows();
            Display?.Invalidate();
        }

        public void RefreshRow(int rowHandle) => Display?.InvalidateRowSafe(rowHandle);

        public void InvalidateRows() => Display?.Invalidate();

        public void InvalidateRow(int rowHandle) => RefreshRow(rowHandle);

        public override void Invalidate() => Display?.Invalidate();

        public override void LayoutChanged()
        {
            Display?.RebuildColumns();
            Display?.Invalidate();
            RaiseLayout();
        }

        public override void Focus() => Display?.Focus();

        public int TopRowIndex
        {
            get => Display != null && Display.RowCount > 0 ? Display.FirstDisplayedScrollingRowIndex : 0;
            set
            {
                if (Display != null && value >= 0 && value < Display.RowCount)
                    Display.FirstDisplayedScrollingRowIndex = value;
            }
        }

        public void MakeRowVisible(int rowHandle)
        {
            if (Display == null || !IsValidRowHandle(rowHandle))
                return;
            if (rowHandle < Display.FirstDisplayedScrollingRowIndex || rowHandle >= Display.FirstDisplayedScrollingRowIndex + Display.DisplayedRowCount(false))
                Display.FirstDisplayedScrollingRowIndex = rowHandle;
        }

        public Rectangle ViewRect => Display?.ClientRectangle ?? Rectangle.Empty;

        public void BestFitColumns()
        {
            if (Display == null)
                return;
            Display.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            Display.CopyWidthsToColumns();
        }

        internal void BestFitColumn(GridColumn column)
        {
            var dc = Display?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == column);
            if (dc == null)
                return;
            Display.AutoResizeColumn(dc.Index, DataGridViewAutoSizeColumnMode.AllCells);
            Display.CopyWidthsToColumns();
        }

        // ----- editing -----

        /// <summary>The editor of the cell being edited, or null.</summary>
        public BaseEdit ActiveEditor => Display?.EditingControl is GridViewDisplay.EditingHost host ? host.Editor : null;

        public bool IsEditing => Display != null && Display.IsCurrentCellInEditMode;

        public object EditingValue
        {
            get => ActiveEditor?.EditValue;
            set
            {
                if (ActiveEditor != null)
                    ActiveEditor.EditValue = value;
            }
        }

        public void ShowEditor() => Display?.StartEdit(true);

        public void HideEditor() => Display?.CancelEdit();

        public bool PostEditor()
        {
            if (Display == null || !Display.IsCurrentCellInEditMode)
                return true;
            return Display.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        public void CloseEditor()
        {
            if (Display != null && Display.IsCurrentCellInEditMode)
                Display.EndEdit();
        }

        /// <summary>
        /// Always returns true here: it only closes the editor and ends the row's edit, and raises
        /// no ValidateRow. DevExpress validates the focused row and returns false when the row is
        /// not valid.
        /// </summary>
        public bool UpdateCurrentRow()
        {
            CloseEditor();
            (GetFocusedRow() as IEditableObject)?.EndEdit();
            return true;
        }

        public void CancelUpdateCurrentRow()
        {
            HideEditor();
            (GetFocusedRow() as IEditableObject)?.CancelEdit();
        }

        internal bool RaiseShowingEditor()
        {
            var e = new CancelEventArgs();
            ShowingEditor?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void RaiseShownEditor() => ShownEditor?.Invoke(this, EventArgs.Empty);

        internal void RaiseHiddenEditor() => HiddenEditor?.Invoke(this, EventArgs.Empty);

        internal BaseContainerValidateEditorEventArgs RaiseValidatingEditor(object value)
        {
            var e = new BaseContainerValidateEditorEventArgs(value);
            ValidatingEditor?.Invoke(this, e);
            return e;
        }

        internal bool RaiseValidateRow(int rowHandle)
        {
            if (ValidateRow == null)
                return true;
            var e = new ValidateRowEventArgs(rowHandle, GetRow(rowHandle));
            ValidateRow(this, e);
            if (e.Valid)
            {
                RowUpdated?.Invoke(this, new RowObjectEventArgs(rowHandle, GetRow(rowHandle)));
                return true;
            }
            var ie = new InvalidRowExceptionEventArgs(rowHandle, GetRow(rowHandle), e.ErrorText);
            InvalidRowException?.Invoke(this, ie);
            if (ie.ExceptionMode == ExceptionMode.DisplayError)
                MessageBox.Show(ie.ErrorText, ie.WindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return ie.ExceptionMode == ExceptionMode.Ignore;
        }

        /// <summary>The repository item that edits or shows the cell.</summary>
        internal virtual RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column, bool forEditing) => column.ColumnEdit;

        // ----- layout -----

        /// <summary>Writes the columns' visibility, order, width and sort, and the filter, as XML.</summary>
        public override void SaveLayoutToStream(Stream stream)
        {
            // Writes only the filter and each column's name, field, visibility, order, width and
            // sort order. DevExpress saves many more view and column settings, so layouts saved by
            // one are not fully read by the other.
            var root = new XElement("XtraSerializer", new XAttribute("version", "1"), new XAttribute("application", ViewName),
                new XElement("ActiveFilterString", activeFilterString),
                new XElement("ActiveFilterEnabled", activeFilterEnabled),
                Columns.Select(c => new XElement("Column",
                    new XAttribute("Name", c.Name ?? ""), new XAttribute("FieldName", c.FieldName ?? ""),
                    new XAttribute("Visible", c.Visible), new XAttribute("VisibleIndex", c.VisibleIndex),
                    new XAttribute("Width", c.Width), new XAttribute("SortOrder", c.SortOrder))));
            root.Save(stream);
        }

        /// <summary>Reads what SaveLayoutToStream wrote; columns are found by Name, then FieldName.</summary>
        public override void RestoreLayoutFromStream(Stream stream)
        {
            var root = XElement.Load(stream);
            BeginUpdate();
            BeginSort();
            try
            {
                foreach (var element in root.Elements("Column"))
                {
                    var name = (string)element.Attribute("Name");
                    var column = (string.IsNullOrEmpty(name) ? null : Columns.ColumnByName(name)) ?? Columns.ColumnByFieldName((string)element.Attribute("FieldName"));
                    if (column == null)
                        continue;
                    column.Width = (int?)element.Attribute("Width") ?? column.Width;
                    column.VisibleIndex = (bool?)element.Attribute("Visible") == false ? -1 : (int?)element.Attribute("VisibleIndex") ?? column.VisibleIndex;
                    if (Enum.TryParse((string)element.Attribute("SortOrder"), out ColumnSortOrder order))
                        column.SortOrder = order;
                }
                activeFilterString = (string)root.Element("ActiveFilterString") ?? "";
                activeFilterEnabled = (bool?)root.Element("ActiveFilterEnabled") ?? true;
            }
            finally
            {
                EndSort();
                EndUpdate();
            }
            RebuildRows();
        }

        public void SaveLayoutToXml(string fileName)
        {
            using (var stream = File.Create(fileName))
                SaveLayoutToStream(stream);
        }

        public void RestoreLayoutFromXml(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                RestoreLayoutFromStream(stream);
        }
    }
}
