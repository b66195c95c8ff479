// Stand-in for the DevExpress UI library (XtraGrid): the grid control that binds a data source to
// its views and shows its main view, the view registry, levels and localizer.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Localization;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (var view in views)
                if (!Contains(view))
                    Add(view);
        }
    }

    public class GridLevelNode
    {
        public BaseView LevelTemplate { get; set; }
        public string RelationName { get; set; } = "";
        public GridLevelNodeCollection Nodes { get; } = new GridLevelNodeCollection();
    }

    public class GridLevelNodeCollection : Collection<GridLevelNode>
    {
        public void AddRange(GridLevelNode[] nodes)
        {
            foreach (var node in nodes)
                Add(node);
        }
    }

    public class GridLevelTree : GridLevelNode
    {
    }

    /// <summary>
    /// Binds DataSource to its views and shows MainView as a table, with the embedded navigator
    /// under it when UseEmbeddedNavigator is set.
    /// </summary>
    [DesignerCategory("code")]
    public class GridControl : Control, ISupportInitialize, INavigatableControl
    {
        public const int InvalidRowHandle = -2147483648;
        public const int NewItemRowHandle = -2147483647;
        public const int AutoFilterRowHandle = -2147483646;

        private object dataSource;
        private string dataMember = "";
        private BaseView mainView;
        private InfoCollection availableViews;
        private ToolTipController toolTipController;
        private bool useEmbeddedNavigator;
        private int updateCount;

        public GridControl()
        {
            EmbeddedNavigator = new ControlNavigator { Dock = DockStyle.Bottom, Visible = false, NavigatableControl = this };
            Controls.Add(EmbeddedNavigator);
            Size = new Size(400, 200);
        }

        public object DataSource
        {
            get => dataSource;
            set
            {
                if (dataSource == value)
                    return;
                dataSource = value;
                OnDataSourceChanged();
            }
        }

        public string DataMember
        {
            get => dataMember;
            set
            {
                dataMember = value ?? "";
                OnDataSourceChanged();
            }
        }

        public ViewRepositoryCollection Views { get; } = new ViewRepositoryCollection();

        /// <summary>The views the designer lists; kept in Views.</summary>
        public ViewRepositoryCollection ViewCollection => Views;

        public GridLevelTree LevelTree { get; } = new GridLevelTree();

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public ControlNavigator EmbeddedNavigator { get; }

        public bool UseEmbeddedNavigator
        {
            get => useEmbeddedNavigator;
            set
            {
                useEmbeddedNavigator = value;
                EmbeddedNavigator.Visible = value;
            }
        }

        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set
            {
                toolTipController = value;
                if (mainView is ColumnView view && view.Display != null)
                    value?.Watch(view.Display);
            }
        }

        public BaseView MainView
        {
            get
            {
                if (mainView == null && !DesignMode)
                    MainView = CreateDefaultView();
                return mainView;
            }
            set
            {
                if (mainView == value)
                    return;
                if (mainView is ColumnView oldView)
                    DetachDisplay(oldView);
                mainView = value;
                if (value != null)
                {
                    if (value.GridControl != this)
                        value.GridControl = this;
                    if (value is ColumnView view)
                        AttachDisplay(view);
                }
            }
        }

        public BaseView DefaultView => MainView;

        internal bool IsMainView(BaseView view) => mainView == view;

        public BaseView FocusedView
        {
            get => MainView;
            // Setting FocusedView here replaces MainView. In DevExpress it only moves focus among
            // the grid's open views, and MainView stays the same.
            set => MainView = value;
        }

        public InfoCollection AvailableViews
        {
            get
            {
                if (availableViews == null)
                {
                    availableViews = new InfoCollection();
                    RegisterAvailableViewsCore(availableViews);
                }
                return availableViews;
            }
        }

        public bool ShowOnlyPredefinedDetails { get; set; }

        public event KeyEventHandler ProcessGridKey;

        public event EventHandler DataSourceChanged;

        protected virtual void RegisterAvailableViewsCore(InfoCollection collection)
        {
            collection.Add(new GridInfoRegistrator());
        }

        protected virtual BaseView CreateDefaultView() => CreateView("GridView");

        /// <summary>A new view of the registered kind <paramref name="viewName"/>, bound to this grid.</summary>
        public BaseView CreateView(string viewName)
        {
            var registrator = AvailableViews[viewName] ?? throw new ArgumentException("No view registered as " + viewName, nameof(viewName));
            var view = registrator.CreateView(this);
            if (view.GridControl != this)
                view.GridControl = this;
            return view;
        }

        /// <summary>Writes the main view's visible columns and rows, as shown, to an Excel XML spreadsheet.</summary>
        public void ExportToXls(string filePath)
        {
            // This stub writes the rows as an Excel XML spreadsheet and types every cell as a
            // string. DevExpress's ExportToXls writes a binary XLS workbook through its export
            // engine and keeps the cell value types.
            if (!(MainView is ColumnView view))
                return;
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var columns = view.VisibleColumns;
            var table = new XElement(ss + "Table",
                new XElement(ss + "Row", columns.Select(c => Cell(ss, c.GetCaption()))));
            for (int h = 0; h < view.RowCount; h++)
            {
                int handle = h;
                table.Add(new XElement(ss + "Row", columns.Select(c => Cell(ss, view.GetRowCellDisplayText(handle, c)))));
            }
            var document = new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss),
                    new XElement(ss + "Worksheet", new XAttribute(ss + "Name", string.IsNullOrEmpty(view.Name) ? "Sheet1" : view.Name), table)));
            document.Save(filePath);
        }

        private static XElement Cell(XNamespace ss, string text) =>
            new XElement(ss + "Cell", new XElement(ss + "Data", new XAttribute(ss + "Type", "String"), text ?? ""));

        /// <summary>
        /// Only MainView can be returned here, for any point inside the client area. DevExpress
        /// returns the view under the point, which can be an expanded detail view.
        /// </summary>
        public BaseView GetViewAt(Point point) => ClientRectangle.Contains(point) ? MainView : null;

        public void RefreshDataSource()
        {
            foreach (var view in Views.ToList())
                view.OnDataSourceChanged();
        }

        public void ForceInitialize()
        {
            var view = MainView;
            if (view is ColumnView columnView && columnView.Columns.Count == 0 && dataSource != null)
                columnView.PopulateColumns();
        }

        public void BeginUpdate()
        {
            updateCount++;
            foreach (var view in Views)
                view.BeginUpdate();
        }

        public void EndUpdate()
        {
            if (updateCount == 0)
                return;
            updateCount--;
            foreach (var view in Views)
                view.EndUpdate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            if (mainView is ColumnView view)
                view.Display?.RebuildColumns();
        }

        protected virtual void OnDataSourceChanged()
        {
            foreach (var view in Views.ToList())
                view.OnDataSourceChanged();
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            var view = MainView;
        }

        private void AttachDisplay(ColumnView view)
        {
            if (view.Display != null)
                return;
            var display = new GridViewDisplay(view) { Dock = DockStyle.Fill, AllowDrop = AllowDrop };
            view.Display = display;
            Controls.Add(display);
            display.BringToFront();
            toolTipController?.Watch(display);
            display.RebuildColumns();
            display.OnRowsChanged();
            display.ShowFocus();
        }

        protected override void Dispose(bool disposing)
        {
            // The views leave their data source's change events: a source that outlives the grid would still call them.
            if (disposing)
                foreach (var view in Views.Append(mainView).OfType<ColumnView>())
                    view.DetachDataSource();
            base.Dispose(disposing);
        }

        private void DetachDisplay(ColumnView view)
        {
            var display = view.Display;
            if (display == null)
                return;
            view.Display = null;
            Controls.Remove(display);
            display.Dispose();
        }

        public override bool AllowDrop
        {
            get => base.AllowDrop;
            set
            {
                base.AllowDrop = value;
                if (mainView is ColumnView view && view.Display != null)
                    view.Display.AllowDrop = value;
            }
        }

        /// <summary>Raises ProcessGridKey for a key pressed in the grid; true when a handler handled it.</summary>
        internal bool RaiseProcessGridKey(KeyEventArgs e)
        {
            ProcessGridKey?.Invoke(this, e);
            return e.Handled;
        }

        internal void RaiseKeyDown(KeyEventArgs e) => OnKeyDown(e);
        internal void RaiseKeyUp(KeyEventArgs e) => OnKeyUp(e);
        internal void RaiseKeyPress(KeyPressEventArgs e) => OnKeyPress(e);
        internal void RaiseMouseDown(MouseEventArgs e) => OnMouseDown(e);
        internal void RaiseMouseUp(MouseEventArgs e) => OnMouseUp(e);
        internal void RaiseMouseMove(MouseEventArgs e) => OnMouseMove(e);
        internal void RaiseClick(EventArgs e) => OnClick(e);
        internal void RaiseDoubleClick(EventArgs e) => OnDoubleClick(e);
        internal void RaiseDragEnter(DragEventArgs e) => OnDragEnter(e);
        internal void RaiseDragOver(DragEventArgs e) => OnDragOver(e);
        internal void RaiseDragDrop(DragEventArgs e) => OnDragDrop(e);
        internal void RaiseDragLeave(EventArgs e) => OnDragLeave(e);
        internal void RaiseGotFocus(EventArgs e) => OnGotFocus(e);
        internal void RaiseLostFocus(EventArgs e) => OnLostFocus(e);

        internal void OnViewPositionChanged(BaseView view)
        {
            if (view == mainView)
                EmbeddedNavigator.UpdatePosition();
        }

        int INavigatableControl.Position => Math.Max(-1, (MainView as ColumnView)?.FocusedRowHandle ?? -1);

        int INavigatableControl.RecordCount => (MainView as ColumnView)?.DataRowCount ?? 0;

        /// <summary>Runs a navigator button's action on the main view.</summary>
        void INavigatableControl.DoAction(NavigatorButtonType type)
        {
            if (!(MainView is ColumnView view))
                return;
            switch (type)
            {
                case NavigatorButtonType.First: view.MoveFirst(); break;
                case NavigatorButtonType.Prev: view.MovePrev(); break;
                case NavigatorButtonType.Next: view.MoveNext(); break;
                case NavigatorButtonType.Last: view.MoveLast(); break;
                // The page buttons move a fixed ten rows in this stub. DevExpress moves by the
                // number of rows that fit on one page of the view.
                case NavigatorButtonType.PrevPage: view.MoveBy(-10); break;
                case NavigatorButtonType.NextPage: view.MoveBy(10); break;
                case NavigatorButtonType.Append: view.AddNewRow(); break;
                case NavigatorButtonType.Remove: view.DeleteSelectedRows(); break;
                case NavigatorButtonType.Edit: view.ShowEditor(); break;
                case NavigatorButtonType.EndEdit: view.UpdateCurrentRow(); break;
                case NavigatorButtonType.CancelEdit: view.CancelUpdateCurrentRow(); break;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    /// <summary>Makes views of one kind, known by ViewName.</summary>
    public abstract class BaseInfoRegistrator
    {
        public abstract string ViewName { get; }

        public abstract BaseView CreateView(GridControl grid);
    }

    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        public override string ViewName => "GridView";

        public override BaseView CreateView(GridControl grid) => new GridView(grid);
    }

    public class InfoCollection : Collection<BaseInfoRegistrator>
    {
        public BaseInfoRegistrator this[string viewName] => this.LastOrDefault(r => r.ViewName == viewName);
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId
    {
        None, FilterBlanksValue, CustomizationCaption,
        MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnGroup, MenuColumnUnGroup,
        MenuColumnGroupBox, MenuColumnGroupBy, MenuColumnColumnCustomization, MenuColumnBestFit, MenuColumnBestFitAllColumns,
        MenuColumnFilterEditor, MenuColumnFindFilterShow, MenuColumnFindFilterHide, MenuColumnAutoFilterRowShow, MenuColumnAutoFilterRowHide,
        MenuFooterSum, MenuFooterMin, MenuFooterMax, MenuFooterCount, MenuFooterAverage, MenuFooterNone,
        MenuGroupPanelFullExpand, MenuGroupPanelFullCollapse, MenuGroupPanelClearGrouping,
        MenuFilterRowShow, MenuFilterRowHide, MenuRowFilterEditor
    }

    public class GridLocalizer : XtraLocalizer<GridStringId>
    {
        private static GridLocalizer active = new GridLocalizer();

        public static GridLocalizer Active
        {
            get => active;
            set => active = value ?? new GridLocalizer();
        }

        protected override void PopulateStringTable()
        {
            AddString(GridStringId.FilterBlanksValue, "(Blanks)");
            AddString(GridStringId.CustomizationCaption, "Customization");
            AddString(GridStringId.MenuColumnColumnCustomization, "Column Chooser");
            AddString(GridStringId.MenuColumnBestFitAllColumns, "Best Fit (all columns)");
            AddString(GridStringId.MenuColumnGroupBox, "Group By Box");
            AddString(GridStringId.MenuColumnGroup, "Group By This Column");
            AddString(GridStringId.MenuColumnFindFilterShow, "Show Find Panel");
            AddString(GridStringId.MenuColumnFindFilterHide, "Hide Find Panel");
        }
    }
}
