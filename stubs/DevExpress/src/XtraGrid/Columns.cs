// Stand-in for the DevExpress UI library (XtraGrid.Columns): the columns of a grid view.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// Holds column options and the GridColumn and GridColumnCollection pair that keeps each column
    /// tied to its view. Inserting a column sets its View, and removing or clearing the collection
    /// sets View back to null; each change calls the view's OnColumnsChanged. The Caption, Width,
    /// Fixed, Visible and VisibleIndex setters report through that same View, and SortOrder calls
    /// OnSortChanged, so a column outside a collection notifies no one. When Visible turns true
    /// with no index, the column takes the count of the other visible columns: with two visible,
    /// AddVisible gives the new column index 2. Setting VisibleIndex to -1 hides the column.
    /// </summary>
    public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith, EndsWith, DoesNotContain, DoesNotEqual }

    public enum FixedStyle { None, Left, Right }

    public enum FilterPopupMode { Default, List, CheckedList, DateSmart, Date }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocus { get; set; } = true;
        public bool TabStop { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBoolean AllowSort { get; set; }
        public DefaultBoolean AllowGroup { get; set; }
        public bool AllowShowHide { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
        public bool ShowCaption { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool AllowIncrementalSearch { get; set; } = true;
    }

    public class OptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public AutoFilterCondition AutoFilterCondition { get; set; }
        public FilterPopupMode FilterPopupMode { get; set; }
    }

    /// <summary>A column of a grid view: shows the FieldName member of each row, or unbound data.</summary>
    public class GridColumn
    {
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;
        private string caption = "";
        private ColumnSortOrder sortOrder;

        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public object Tag { get; set; }
        public string ToolTip { get; set; } = "";
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public ColumnSortMode SortMode { get; set; }
        public ColumnFilterMode FilterMode { get; set; }
        public int GroupIndex { get; set; } = -1;
        public int SortIndex { get; set; } = -1;

        private FixedStyle fixedStyle;

        /// <summary>Left keeps the column in view while the others scroll.</summary>
        public FixedStyle Fixed
        {
            get => fixedStyle;
            set { fixedStyle = value; Changed(); }
        }

        public ColumnView View { get; internal set; }

        public string Caption
        {
            get => caption;
            set { caption = value; Changed(); }
        }

        public string GetCaption() => string.IsNullOrEmpty(caption) ? FieldName : caption;

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value)
                    return;
                visible = value;
                if (value && visibleIndex < 0)
                    visibleIndex = View == null ? 0 : View.Columns.Count(c => c != this && c.Visible);
                if (!value)
                    visibleIndex = -1;
                Changed();
            }
        }

        public int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                Changed();
            }
        }

        public int Width
        {
            get => width;
            set { width = value; Changed(); }
        }

        public ColumnSortOrder SortOrder
        {
            get => sortOrder;
            set
            {
                sortOrder = value;
                View?.OnSortChanged();
            }
        }

        public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;

        public Type ColumnType => View?.GetColumnType(this) ?? typeof(object);

        public void BestFit() => View?.BestFitColumn(this);

        public void ClearFilter() => View?.ClearColumnsFilter();

        private void Changed() => View?.OnColumnsChanged();

        public override string ToString() => GetCaption();
    }

    /// <summary>A view's visible columns; an index outside them gives null.</summary>
    public class GridColumnReadOnlyCollection : ReadOnlyCollection<GridColumn>
    {
        internal GridColumnReadOnlyCollection(IList<GridColumn> columns) : base(columns) { }

        public new GridColumn this[int index] => index >= 0 && index < Count ? base[index] : null;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly ColumnView view;

        public GridColumnCollection(ColumnView view)
        {
            this.view = view;
        }

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

        public GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);

        public void AddRange(GridColumn[] columns)
        {
            foreach (var column in columns)
                Add(column);
        }

        public GridColumn AddField(string fieldName)
        {
            var column = new GridColumn { FieldName = fieldName, Name = "col" + fieldName };
            Add(column);
            return column;
        }

        public GridColumn AddVisible(string fieldName) => AddVisible(fieldName, fieldName);

        public GridColumn AddVisible(string fieldName, string caption)
        {
            var column = AddField(fieldName);
            column.Caption = caption;
            column.Visible = true;
            return column;
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            item.View = view;
            base.InsertItem(index, item);
            if (item.Visible && item.VisibleIndex < 0)
                item.VisibleIndex = this.Count(c => c.Visible) - 1;
            view.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            view.OnColumnsChanged();
        }

        protected override void ClearItems()
        {
            foreach (var column in this)
                column.View = null;
            base.ClearItems();
            view.OnColumnsChanged();
        }
    }
}
