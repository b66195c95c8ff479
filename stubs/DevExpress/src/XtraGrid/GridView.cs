// Stand-in for the DevExpress UI library (XtraGrid.Views.Grid): the table view of a grid, its hit
// information, menus and customization window.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.Customization;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>Shows the rows as a table; a right click raises PopupMenuShowing with the menu to show.</summary>
    public class GridView : ColumnView
    {
        private CustomizationForm customizationForm;

        public GridView()
        {
        }

        public GridView(GridControl grid) : base(grid)
        {
        }

        protected override string ViewName => "GridView";

        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsClipboard OptionsClipboard { get; } = new GridOptionsClipboard();

        public string NewItemRowText { get; set; } = "";
        public int DetailHeight { get; set; } = 350;
        public int RowHeight { get; set; } = -1;
        public ScrollStyleFlags ScrollStyle { get; set; }
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
        public ShowButtonModeEnum ShowButtonMode { get; set; }

        public CustomizationForm CustomizationForm => customizationForm != null && !customizationForm.IsDisposed ? customizationForm : null;

        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event CustomRowCellEditEventHandler CustomRowCellEditForEditing;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event RowHeightEventHandler CalcRowHeight;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
        public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
        public event RowObjectCustomDrawEventHandler CustomDrawRowIndicator;
        public event MasterRowEmptyEventHandler MasterRowEmpty;
        public event CustomMasterRowEventHandler MasterRowExpanded;
        public event CustomMasterRowEventHandler MasterRowCollapsed;
        public event MasterRowCanExpandEventHandler MasterRowExpanding;
        public event MasterRowCanExpandEventHandler MasterRowCollapsing;
        public event MasterRowGetChildListEventHandler MasterRowGetChildList;
        public event MasterRowGetRelationCountEventHandler MasterRowGetRelationCount;
        public event MasterRowGetRelationNameEventHandler MasterRowGetRelationName;
        public event FilterPopupListBoxEventHandler ShowFilterPopupListBox;
        public event DragObjectStartEventHandler DragObjectStart;
        public event EventHandler ShowCustomizationForm;
        public event EventHandler HideCustomizationForm;

        internal bool HasCustomDrawCell => CustomDrawCell != null;
        internal bool HasCustomDrawColumnHeader => CustomDrawColumnHeader != null;
        internal bool HasRowCellStyle => RowCellStyle != null;
        internal bool HasCalcRowHeight => CalcRowHeight != null;

        internal void RaiseCustomDrawCell(RowCellCustomDrawEventArgs e) => CustomDrawCell?.Invoke(this, e);
        internal void RaiseCustomDrawColumnHeader(ColumnHeaderCustomDrawEventArgs e) => CustomDrawColumnHeader?.Invoke(this, e);
        internal void RaiseRowCellStyle(RowCellStyleEventArgs e) => RowCellStyle?.Invoke(this, e);
        internal void RaiseRowStyle(RowStyleEventArgs e) => RowStyle?.Invoke(this, e);

        internal int RaiseCalcRowHeight(int rowHandle, int height)
        {
            var e = new RowHeightEventArgs(rowHandle, height);
            CalcRowHeight?.Invoke(this, e);
            return e.RowHeight;
        }

        /// <summary>The column's editor, or the one CustomRowCellEdit(ForEditing) picks for the cell.</summary>
        internal override RepositoryItem GetRowCellRepositoryItem(int rowHandle, GridColumn column, bool forEditing)
        {
            var e = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
            CustomRowCellEdit?.Invoke(this, e);
            if (forEditing && CustomRowCellEditForEditing != null)
                CustomRowCellEditForEditing(this, e);
            return e.RepositoryItem;
        }

        internal bool IsEditable => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;

        public GridHitInfo CalcHitInfo(Point point) => Display?.CalcHitInfo(point) ?? new GridHitInfo { HitPoint = point };

        public GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

        public GridViewInfo GetViewInfo() => new GridViewInfo(this);

        public bool IsMasterRowEmpty(int rowHandle)
        {
            var e = new MasterRowEmptyEventArgs(rowHandle, 0);
            MasterRowEmpty?.Invoke(this, e);
            return e.IsEmpty;
        }

        /// <summary>
        /// This stub always returns null. DevExpress returns the detail view of an expanded master
        /// row for that relation index, and null only when no such view is open.
        /// </summary>
        public BaseView GetDetailView(int rowHandle, int relationIndex) => null;

        /// <summary>
        /// This stub always returns 0, while DevExpress gives the number of child rows under a
        /// group row.
        /// </summary>
        public int GetChildRowCount(int rowHandle) => 0;

        /// <summary>
        /// This stub always returns InvalidRowHandle. DevExpress returns the handle of the group
        /// row's child at childIndex.
        /// </summary>
        public int GetChildRowHandle(int rowHandle, int childIndex) => GridControl.InvalidRowHandle;

        public void InvalidateColumnHeader(GridColumn column) => Display?.Invalidate();

        /// <summary>Shows <paramref name="errorText"/> at the focused row's cell of <paramref name="column"/>, or at the row for no column.</summary>
        public void SetColumnError(GridColumn column, string errorText) => Display?.SetError(FocusedRowHandle, column, errorText);

        /// <summary>Opens the window listing the columns to show or hide.</summary>
        public void ColumnsCustomization() => ColumnsCustomization(BaseViewInfo.EmptyPoint);

        public void ColumnsCustomization(Point location)
        {
            if (CustomizationForm == null)
            {
                customizationForm = CreateCustomizationForm();
                customizationForm.FormClosed += (s, e) => HideCustomizationForm?.Invoke(this, EventArgs.Empty);
            }
            if (location != BaseViewInfo.EmptyPoint)
            {
                customizationForm.StartPosition = FormStartPosition.Manual;
                customizationForm.Location = location;
            }
            if (!customizationForm.Visible)
                customizationForm.Show(customizationForm.Owner ?? GridControl?.FindForm());
            customizationForm.Activate();
            ShowCustomizationForm?.Invoke(this, EventArgs.Empty);
        }

        protected virtual CustomizationForm CreateCustomizationForm() => new CustomizationForm(this);

        /// <summary>Builds the menu for a right click at <paramref name="point"/>, lets PopupMenuShowing change it and shows it.</summary>
        internal void ShowContextMenu(Point point)
        {
            var hitInfo = CalcHitInfo(point);
            GridViewMenu menu;
            GridMenuType menuType;
            if (hitInfo.InColumnPanel)
            {
                if (!OptionsMenu.EnableColumnMenu)
                    return;
                menuType = GridMenuType.Column;
                menu = new GridViewColumnMenu(this, hitInfo.Column);
            }
            else if (hitInfo.InGroupPanel)
            {
                if (!OptionsMenu.EnableGroupPanelMenu)
                    return;
                menuType = GridMenuType.Group;
                menu = new GridViewMenu(this);
            }
            else
            {
                menuType = hitInfo.InRow ? GridMenuType.Row : GridMenuType.User;
                menu = new GridViewMenu(this);
            }
            var e = new PopupMenuShowingEventArgs(menuType, menu, hitInfo, point);
            PopupMenuShowing?.Invoke(this, e);
            if (e.Allow && e.Menu != null)
                e.Menu.ShowPopup(Display, point);
        }

        internal bool RaiseDragObjectStart(object dragObject)
        {
            var e = new DragObjectStartEventArgs(dragObject);
            DragObjectStart?.Invoke(this, e);
            return e.Allow;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    using DevExpress.XtraGrid.Views.Grid;

    public enum GridHitTest { None, Row, RowCell, RowIndicator, Column, ColumnButton, ColumnEdge, ColumnPanel, GroupPanel, EmptyRow, FilterPanel, FilterPanelActiveButton, VScrollBar, HScrollBar }

    [Flags]
    public enum GridRowCellState { Default = 0, Focused = 1, Selected = 2, FocusedCell = 4, Dirty = 8, Even = 16, Odd = 32, Pressed = 64 }

    public class GridHitInfo
    {
        public GridHitTest HitTest { get; internal set; }
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public GridColumn Column { get; internal set; }
        public Point HitPoint { get; internal set; }
        public GridView View { get; internal set; }

        public bool IsValid => HitTest != GridHitTest.None;
        public bool InRow => HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator;
        public bool InRowCell => HitTest == GridHitTest.RowCell;
        public bool InDataRow => InRow && RowHandle >= 0;
        public bool InColumn => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge;
        public bool InColumnPanel => InColumn || HitTest == GridHitTest.ColumnPanel;
        public bool InGroupPanel => HitTest == GridHitTest.GroupPanel;
    }

    public class GridCellInfo
    {
        public int RowHandle { get; internal set; }
        public GridColumn Column { get; internal set; }
        public Rectangle Bounds { get; internal set; }
        public Rectangle CellButtonRect { get; set; }
        public GridRowCellState State { get; internal set; }
        public object CellValue { get; internal set; }
        public BaseEditViewInfo ViewInfo { get; internal set; }
    }

    public class GridGroupRowInfo
    {
        public int RowHandle { get; internal set; }
        public string GroupText { get; set; }
        public Rectangle Bounds { get; internal set; }
    }

    /// <summary>Where the cells of a grid view are drawn.</summary>
    public class GridViewInfo
    {
        private readonly GridView view;

        internal GridViewInfo(GridView view)
        {
            this.view = view;
        }

        public GridView View => view;

        public GridCellInfo GetGridCellInfo(GridHitInfo hitInfo) => hitInfo == null ? null : GetGridCellInfo(hitInfo.RowHandle, hitInfo.Column);

        public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column)
        {
            if (!view.IsValidRowHandle(rowHandle) || column == null)
                return null;
            var display = view.Display;
            var bounds = display?.GetCellBounds(rowHandle, column) ?? Rectangle.Empty;
            var item = view.GetRowCellRepositoryItem(rowHandle, column, false) ?? new RepositoryItemTextEdit();
            var value = view.GetRowCellValue(rowHandle, column);
            var viewInfo = item.CreateViewInfo();
            viewInfo.EditValue = value;
            viewInfo.Bounds = bounds;
            var state = GridRowCellState.Default;
            if (rowHandle == view.FocusedRowHandle)
                state |= GridRowCellState.Focused | (column == view.FocusedColumn ? GridRowCellState.FocusedCell : 0);
            if (view.IsRowSelected(rowHandle))
                state |= GridRowCellState.Selected;
            state |= rowHandle % 2 == 0 ? GridRowCellState.Even : GridRowCellState.Odd;
            if (display != null && display.IsPressed(rowHandle, column))
                state |= GridRowCellState.Pressed;
            int buttonWidth = Math.Min(18, bounds.Width);
            return new GridCellInfo
            {
                RowHandle = rowHandle,
                Column = column,
                Bounds = bounds,
                CellButtonRect = new Rectangle(bounds.Right - buttonWidth, bounds.Top, buttonWidth, bounds.Height),
                State = state,
                CellValue = value,
                ViewInfo = viewInfo
            };
        }
    }
}

namespace DevExpress.XtraGrid.Menu
{
    using DevExpress.XtraGrid.Views.Grid;

    /// <summary>A grid's context menu; its items carry the GridStringId of what they do in Tag.</summary>
    public class GridViewMenu : DXPopupMenu
    {
        public GridViewMenu(GridView view)
        {
            View = view;
        }

        public GridView View { get; }

        protected DXMenuItem CreateMenuItem(GridStringId id, EventHandler click, bool beginGroup = false)
        {
            var item = new DXMenuItem(GridLocalizer.Active.GetLocalizedString(id), click) { Tag = id, BeginGroup = beginGroup };
            Items.Add(item);
            return item;
        }
    }

    /// <summary>The menu of a column header: sorting, best fit and the column customization window.</summary>
    public class GridViewColumnMenu : GridViewMenu
    {
        /// <summary>
        /// This stub's column menu offers only sorting, the column chooser, best fit and the filter
        /// editor. DevExpress's column menu also has grouping and group-panel items, which
        /// GridStringId names but this constructor never adds.
        /// </summary>
        public GridViewColumnMenu(GridView view, GridColumn column) : base(view)
        {
            Column = column;
            bool canSort = column != null && view.OptionsCustomization.AllowSort && column.OptionsColumn.AllowSort != DefaultBoolean.False;
            if (canSort)
            {
                CreateMenuItem(GridStringId.MenuColumnSortAscending, (s, e) => Sort(ColumnSortOrder.Ascending));
                CreateMenuItem(GridStringId.MenuColumnSortDescending, (s, e) => Sort(ColumnSortOrder.Descending));
                CreateMenuItem(GridStringId.MenuColumnClearSorting, (s, e) => view.ClearSorting()).Enabled = view.SortedColumns.Count > 0;
            }
            CreateMenuItem(GridStringId.MenuColumnColumnCustomization, (s, e) => view.ColumnsCustomization(), true);
            if (column != null)
                CreateMenuItem(GridStringId.MenuColumnBestFit, (s, e) => column.BestFit(), true);
            CreateMenuItem(GridStringId.MenuColumnBestFitAllColumns, (s, e) => view.BestFitColumns());
            if (view.OptionsFilter.AllowFilterEditor && view.OptionsCustomization.AllowFilter)
                CreateMenuItem(GridStringId.MenuColumnFilterEditor, (s, e) => EditFilter(), true);
        }

        public GridColumn Column { get; }

        private void Sort(ColumnSortOrder order)
        {
            View.BeginSort();
            foreach (var other in View.Columns.Where(c => c != Column))
                other.SortOrder = ColumnSortOrder.None;
            Column.SortOrder = order;
            View.EndSort();
        }

        private void EditFilter()
        {
            // This stub edits ActiveFilterString as raw text in a plain text box. DevExpress opens
            // its Filter Editor, which edits the criteria as a tree of conditions.
            using (var form = new Form { Text = GridLocalizer.Active.GetLocalizedString(GridStringId.MenuColumnFilterEditor), Size = new Size(420, 130), StartPosition = FormStartPosition.CenterParent, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false })
            {
                var text = new TextBox { Text = View.ActiveFilterString, Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(text);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog(View.GridControl?.FindForm()) == DialogResult.OK)
                    View.ActiveFilterString = text.Text;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.Customization
{
    using DevExpress.XtraGrid.Views.Grid;

    /// <summary>Lists the columns of a grid view; checking one shows it, unchecking hides it.</summary>
    [DesignerCategory("code")]
    public class CustomizationForm : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public CustomizationForm(GridView view)
        {
            View = view;
            Text = GridLocalizer.Active.GetLocalizedString(GridStringId.CustomizationCaption);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(200, 260);
            Controls.Add(list);
            // Every column with ShowInCustomizationForm is listed here with a check box.
            // DevExpress's Column Chooser by default lists only the hidden columns, which are
            // shown by dragging them onto the column headers.
            foreach (var column in view.Columns.Where(c => c.OptionsColumn.ShowInCustomizationForm))
                list.Items.Add(column, column.Visible);
            list.ItemCheck += (s, e) =>
            {
                var column = (GridColumn)list.Items[e.Index];
                if (column.OptionsColumn.AllowShowHide)
                    column.Visible = e.NewValue == CheckState.Checked;
                else
                    e.NewValue = e.CurrentValue;
            };
        }

        public GridView View { get; }
    }
}
