// Stand-in for the DevExpress UI library (XtraVerticalGrid): a property grid. It shows the selected
// objects in a WinForms PropertyGrid (type converters and UI type editors included) and keeps rows
// for their properties: category rows with editor rows, nested properties as child rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Localization;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Data;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Localization;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.ViewInfo;

namespace DevExpress.XtraVerticalGrid
{
    /// <summary>
    /// Shows the selected objects in a WinForms PropertyGrid and keeps a tree of rows built from
    /// their browsable properties. Each object is wrapped so that every value the inner grid writes
    /// first goes through ValidatingEditor and CellValueChanging. RetrieveFields rebuilds the rows,
    /// sorted or grouped by OptionsBehavior.PropertySort, and keeps expansion and focus by row
    /// name. Rows and the inner grid's items are matched by their dotted field names. The syncing
    /// flag stops a selection the control makes itself from coming back as a second focus change.
    /// VGridRowsIterator and the Expanded setter push row expansion to the shown items through
    /// ApplyExpanded.
    /// </summary>
    public enum PropertySort { NoSort, Alphabetical, Categorized }

    public class VGridAppearanceCollection
    {
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject Category { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    /// <summary>
    /// Nothing in this stub reads these flags, so the inner grid always draws its focus frame and
    /// buttons, unlike the library, which hides them when a flag is false.
    /// </summary>
    public class VGridOptionsView
    {
        public bool ShowFocusedFrame { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
    }

    /// <summary>
    /// Only PropertySort is read here, by RetrieveFields and EndInit. UseTabKey, ResizeRowHeaders
    /// and Editable change nothing, so values stay editable even when Editable is false; in the
    /// library, setting Editable to false stops the values from being edited.
    /// </summary>
    public class PGridOptionsBehavior
    {
        public bool UseTabKey { get; set; } = true;
        public bool ResizeRowHeaders { get; set; } = true;
        public PropertySort PropertySort { get; set; } = PropertySort.Categorized;
        public bool Editable { get; set; } = true;
    }

    public class VGridOptionsMenu
    {
        public bool EnableContextMenu { get; set; } = true;
    }

    public class VGridOptionsLayout
    {
        public bool StoreFormatRules { get; set; }
        public bool StoreAppearance { get; set; }
    }

    /// <summary>The editor used for values of one type.</summary>
    public class DefaultEditor
    {
        internal DefaultEditor(Type editingType, RepositoryItem edit)
        {
            EditingType = editingType;
            Edit = edit;
        }

        public Type EditingType { get; }
        public RepositoryItem Edit { get; set; }
    }

    public class DefaultEditorsCollection : Collection<DefaultEditor>
    {
        public DefaultEditor this[Type type] => this.FirstOrDefault(d => d.EditingType == type);

        public DefaultEditor Add(Type type, RepositoryItem edit)
        {
            var editor = new DefaultEditor(type, edit);
            Add(editor);
            return editor;
        }
    }

    /// <summary>Runs a RowOperation on every row.</summary>
    public class VGridRowsIterator
    {
        private readonly PropertyGridControl grid;

        internal VGridRowsIterator(PropertyGridControl grid)
        {
            this.grid = grid;
        }

        public void DoOperation(RowOperation operation)
        {
            Visit(grid.Rows, operation);
            grid.ApplyExpanded();
        }

        private static bool Visit(VGridRows rows, RowOperation operation)
        {
            foreach (var row in rows.ToList())
            {
                if (!operation.CanContinueIteration(row))
                    return false;
                operation.Execute(row);
                if ((operation.NeedsFullIteration || row.Expanded) && row.HasChildren && !Visit(row.ChildRows, operation))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Shows SelectedObject (or SelectedObjects) for editing. Rows come from RetrieveFields; a
    /// changed value raises ValidatingEditor first (an invalid one is refused with its ErrorText),
    /// then CellValueChanging and CellValueChanged.
    /// </summary>
    [DesignerCategory("code")]
    public class PropertyGridControl : Control, ISupportInitialize
    {
        private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false, PropertySort = System.Windows.Forms.PropertySort.Categorized };
        private readonly PGridDataManager dataManager;
        private object[] selectedObjects = new object[0];
        private BaseRow focusedRow;
        private bool syncing;

        public PropertyGridControl()
        {
            dataManager = new PGridDataManager(this);
            Rows = new VGridRows(this, null);
            RowsIterator = new VGridRowsIterator(this);
            Controls.Add(grid);
            grid.PropertyValueChanged += OnPropertyValueChanged;
            grid.SelectedGridItemChanged += (s, e) =>
            {
                if (!syncing)
                    SetFocusedRow(FindRow(e.NewSelection), false);
            };
            grid.ControlAdded += (s, e) => Hook(e.Control);
            foreach (Control child in grid.Controls)
                Hook(child);
        }

        public VGridRows Rows { get; }

        public VGridRowsIterator RowsIterator { get; }

        public DefaultEditorsCollection DefaultEditors { get; } = new DefaultEditorsCollection();

        public VGridAppearanceCollection Appearance { get; } = new VGridAppearanceCollection();
        public VGridOptionsView OptionsView { get; } = new VGridOptionsView();
        public PGridOptionsBehavior OptionsBehavior { get; } = new PGridOptionsBehavior();
        public VGridOptionsMenu OptionsMenu { get; } = new VGridOptionsMenu();
        public VGridOptionsLayout OptionsLayout { get; } = new VGridOptionsLayout();

        public ToolTipController ToolTipController { get; set; }

        public BaseViewInfo ViewInfo => new BaseViewInfo(this);

        /// <summary>
        /// Setting this only stores the number and scrolls nothing, unlike the library, where it
        /// scrolls the grid so that this row is at the top.
        /// </summary>
        public int TopVisibleRowIndex { get; set; }

        /// <summary>Scrolls the rows by the given number of pixels.</summary>
        public void VertScrollPixel(int pixels)
        {
            var grid = Controls.Count > 0 ? Controls[0] as ScrollableControl : null;
            if (grid != null)
                grid.AutoScrollPosition = new System.Drawing.Point(0, Math.Max(0, -grid.AutoScrollPosition.Y + pixels));
        }

        /// <summary>The rows as shown: each row followed by the children of the expanded ones.</summary>
        public IList<BaseRow> VisibleRows
        {
            get
            {
                var result = new List<BaseRow>();
                void Add(VGridRows rows)
                {
                    foreach (var row in rows.Where(r => r.Visible))
                    {
                        result.Add(row);
                        if (row.Expanded)
                            Add(row.ChildRows);
                    }
                }
                Add(Rows);
                return result;
            }
        }

        /// <summary>The manager that makes the data-mode helper for the selected objects.</summary>
        protected virtual VGridDataManager DataManager => dataManager;

        public object SelectedObject
        {
            get => selectedObjects.Length > 0 ? selectedObjects[0] : null;
            set => SelectedObjects = value == null ? new object[0] : new[] { value };
        }

        public object[] SelectedObjects
        {
            get => selectedObjects;
            set
            {
                selectedObjects = value?.Where(o => o != null).ToArray() ?? new object[0];
                DataManager.SetDataSource(selectedObjects);
                var wrappers = selectedObjects.Select(o => (object)new ValidatingWrapper(this, o)).ToArray();
                syncing = true;
                try
                {
                    grid.SelectedObjects = wrappers;
                }
                finally
                {
                    syncing = false;
                }
                RetrieveFields();
                DataSourceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public BaseRow FocusedRow
        {
            get => focusedRow;
            set => SetFocusedRow(value, true);
        }

        /// <summary>No library editor is open in this grid; values are edited by the grid itself.</summary>
        public BaseEdit ActiveEditor => null;

        /// <summary>The focused row's value; setting it writes that row.</summary>
        public object EditingValue
        {
            get => focusedRow?.Properties.Value;
            set
            {
                if (focusedRow != null)
                    SetCellValue(focusedRow, 0, value);
            }
        }

        public event EventHandler DataSourceChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        public event CellValueChangedEventHandler CellValueChanging;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event KeyEventHandler EditorKeyDown;
        public event KeyEventHandler EditorKeyUp;
        /// <summary>
        /// CustomRecordCellEdit and CustomRecordCellEditForEditing are never raised in this stub,
        /// so handlers can't choose the cell editors; the library raises them to let a handler pick
        /// a cell's repository item.
        /// </summary>
        public event GetCustomRowCellEditEventHandler CustomRecordCellEdit;
        public event GetCustomRowCellEditEventHandler CustomRecordCellEditForEditing;
        /// <summary>
        /// Never raised here, because the inner PropertyGrid paints its own cells; the library
        /// raises it before each value cell is painted, so a handler can draw the cell or change
        /// its text.
        /// </summary>
        public event CustomDrawRowValueCellEventHandler CustomDrawRowValueCell;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Makes the rows again from the selected objects' properties.</summary>
        public void RetrieveFields()
        {
            var expanded = new HashSet<string>(AllRows(Rows).Where(r => r.Expanded).Select(r => r.Name));
            string focused = focusedRow?.Name;
            Rows.ClearInternal();
            var target = SelectedObject;
            if (target != null)
            {
                var converter = TypeDescriptor.GetConverter(target);
                var source = converter.GetPropertiesSupported() ? converter.GetProperties(target) : TypeDescriptor.GetProperties(target);
                var properties = source.Cast<PropertyDescriptor>().Where(p => p.IsBrowsable).ToList();
                if (OptionsBehavior.PropertySort != PropertySort.NoSort)
                    properties = properties.OrderBy(p => p.DisplayName, StringComparer.CurrentCulture).ToList();
                if (OptionsBehavior.PropertySort != PropertySort.Alphabetical)
                {
                    // Unsorted rows keep their categories in the order the properties come.
                    var groups = properties.GroupBy(p => p.Category ?? "Misc");
                    if (OptionsBehavior.PropertySort == PropertySort.Categorized)
                        groups = groups.OrderBy(g => g.Key, StringComparer.CurrentCulture);
                    foreach (var group in groups)
                    {
                        var category = new CategoryRow(group.Key) { Name = "category" + group.Key };
                        Rows.AddInternal(category);
                        foreach (var property in group)
                            category.ChildRows.AddInternal(CreateRow(property, "", target));
                    }
                }
                else
                    foreach (var property in properties)
                        Rows.AddInternal(CreateRow(property, "", target));
            }
            foreach (var row in AllRows(Rows))
                row.SetExpandedInternal(row is CategoryRow || expanded.Contains(row.Name));
            var old = focusedRow;
            focusedRow = focused == null ? null : AllRows(Rows).FirstOrDefault(r => r.Name == focused);
            if (old != null && focusedRow == null)
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(null, old));
        }

        public void RetrieveFields(bool forceUpdate) => RetrieveFields();

        private PGridEditorRow CreateRow(PropertyDescriptor property, string parentField, object owner)
        {
            var fieldName = string.IsNullOrEmpty(parentField) ? property.Name : parentField + "." + property.Name;
            var row = new PGridEditorRow(fieldName, property) { Name = "row" + fieldName };
            row.Properties.Caption = property.DisplayName;
            row.Properties.ReadOnly = property.IsReadOnly;
            var editor = DefaultEditors[property.PropertyType];
            if (editor != null)
                row.Properties.RowEdit = editor.Edit;
            if (property.Converter != null && property.Converter.GetPropertiesSupported(new PGridDataModeHelper.Context(owner, property)))
            {
                object value = null;
                try
                {
                    value = owner == null ? null : property.GetValue(owner);
                }
                catch (Exception)
                {
                }
                if (value != null)
                    foreach (PropertyDescriptor child in property.Converter.GetProperties(value) ?? new PropertyDescriptorCollection(null))
                        if (child.IsBrowsable)
                            row.ChildRows.AddInternal(CreateRow(child, fieldName, value));
            }
            return row;
        }

        internal static IEnumerable<BaseRow> AllRows(VGridRows rows)
        {
            foreach (var row in rows)
            {
                yield return row;
                foreach (var child in AllRows(row.ChildRows))
                    yield return child;
            }
        }

        public BaseRow GetRowByFieldName(string fieldName) => AllRows(Rows).FirstOrDefault(r => r.Properties.FieldName == fieldName);

        public BaseRow GetRowByName(string name) => AllRows(Rows).FirstOrDefault(r => r.Name == name);

        public bool IsCategoryRow(BaseRow row) => row is CategoryRow;

        public PropertyDescriptor GetPropertyDescriptor(BaseRow row) => (row as PGridEditorRow)?.Descriptor;

        /// <summary>The object that owns the row's property (the selected object, or a nested value).</summary>
        internal object GetOwner(BaseRow row, int recordIndex)
        {
            if (recordIndex < 0 || recordIndex >= selectedObjects.Length)
                return null;
            object owner = selectedObjects[recordIndex];
            var parent = row.ParentRow as PGridEditorRow;
            if (parent != null)
                owner = parent.Descriptor.GetValue(GetOwner(parent, recordIndex));
            return owner;
        }

        public object GetCellValue(BaseRow row, int recordIndex)
        {
            var descriptor = GetPropertyDescriptor(row);
            var owner = descriptor == null ? null : GetOwner(row, recordIndex);
            return owner == null ? null : descriptor.GetValue(owner);
        }

        /// <summary>Writes a row's value, through ValidatingEditor, CellValueChanging and CellValueChanged.</summary>
        public void SetCellValue(BaseRow row, int recordIndex, object value)
        {
            var descriptor = GetPropertyDescriptor(row);
            var owner = descriptor == null ? null : GetOwner(row, recordIndex);
            if (owner == null || descriptor.IsReadOnly)
                return;
            var validation = Validate(value);
            if (!validation.Valid)
                throw new ArgumentException(validation.ErrorText);
            value = validation.Value;
            CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(row, recordIndex, 0, value));
            descriptor.SetValue(owner, ConvertValue(value, descriptor));
            grid.Refresh();
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, recordIndex, 0, value));
        }

        private static object ConvertValue(object value, PropertyDescriptor descriptor)
        {
            if (value == null || descriptor.PropertyType.IsInstanceOfType(value))
                return value;
            if (value is string s && descriptor.Converter != null && descriptor.Converter.CanConvertFrom(typeof(string)))
                return descriptor.Converter.ConvertFromString(s);
            return value;
        }

        internal BaseContainerValidateEditorEventArgs Validate(object value)
        {
            var e = new BaseContainerValidateEditorEventArgs(value);
            ValidatingEditor?.Invoke(this, e);
            return e;
        }

        public void SetCellValue(BaseRow row, object value) => SetCellValue(row, 0, value);

        private void OnPropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            var row = FindRow(e.ChangedItem);
            if (row != null)
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, 0, 0, e.ChangedItem.Value));
        }

        private BaseRow FindRow(GridItem item)
        {
            if (item == null || item.GridItemType == GridItemType.Category)
                return item == null ? null : Rows.FirstOrDefault(r => r is CategoryRow && r.Properties.Caption == item.Label);
            var names = new List<string>();
            for (var i = item; i != null && i.GridItemType == GridItemType.Property; i = i.Parent)
                names.Insert(0, i.PropertyDescriptor?.Name ?? i.Label);
            return GetRowByFieldName(string.Join(".", names));
        }

        private GridItem FindGridItem(BaseRow row)
        {
            var root = grid.SelectedGridItem;
            while (root?.Parent != null)
                root = root.Parent;
            if (root == null || row == null)
                return null;
            return Descendants(root).FirstOrDefault(i => FindRow(i) == row);
        }

        /// <summary>The items shown below <paramref name="item"/>; as in the grid, a collapsed row's children are not read.</summary>
        private static IEnumerable<GridItem> Descendants(GridItem item)
        {
            foreach (GridItem child in item.GridItems)
            {
                yield return child;
                if (child.Expanded || child.GridItemType == GridItemType.Category)
                    foreach (var d in Descendants(child))
                        yield return d;
            }
        }

        private void SetFocusedRow(BaseRow row, bool select)
        {
            if (row == focusedRow)
                return;
            var old = focusedRow;
            focusedRow = row;
            if (select)
            {
                var item = FindGridItem(row);
                if (item != null)
                {
                    syncing = true;
                    try
                    {
                        grid.SelectedGridItem = item;
                    }
                    finally
                    {
                        syncing = false;
                    }
                }
            }
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(row, old));
        }

        /// <summary>Carries the rows' Expanded flags over to the shown items.</summary>
        internal void ApplyExpanded()
        {
            var root = grid.SelectedGridItem;
            while (root?.Parent != null)
                root = root.Parent;
            if (root == null)
                return;
            foreach (var item in Descendants(root))
            {
                var row = FindRow(item);
                if (row != null && item.Expandable && item.Expanded != row.Expanded)
                    item.Expanded = row.Expanded;
            }
        }

        public void MakeRowVisible(BaseRow row)
        {
            for (var parent = row?.ParentRow; parent != null; parent = parent.ParentRow)
                parent.Expanded = true;
        }

        /// <summary>
        /// This only raises the two events and focuses the inner grid. No in-place editor opens and
        /// ActiveEditor stays null, whereas the library opens the editor of the focused cell.
        /// </summary>
        public void ShowEditor()
        {
            var e = new CancelEventArgs();
            ShowingEditor?.Invoke(this, e);
            if (e.Cancel)
                return;
            grid.Focus();
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only repaints the inner grid. No editor is ever open, so there is no value to save,
        /// unlike the library, where CloseEditor saves the active editor's value and then closes
        /// it.
        /// </summary>
        public void CloseEditor()
        {
            grid.Refresh();
        }

        public void HideEditor()
        {
            grid.Refresh();
            HiddenEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Inside the client area this gives the focused row as a ValueCell, whatever the point;
        /// outside it gives Empty. It never reports a header or an expand button, unlike the
        /// library, which finds the row and the part of it under the point.
        /// </summary>
        public VGridHitInfo CalcHitInfo(Point point)
        {
            return new VGridHitInfo(ClientRectangle.Contains(point) ? focusedRow : null, point);
        }

        public override void Refresh()
        {
            base.Refresh();
            grid.Refresh();
        }

        public void BeginUpdate() => SuspendLayout();

        public void EndUpdate()
        {
            ResumeLayout();
            grid.Refresh();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            grid.PropertySort = OptionsBehavior.PropertySort == PropertySort.Categorized ? System.Windows.Forms.PropertySort.Categorized
                : OptionsBehavior.PropertySort == PropertySort.Alphabetical ? System.Windows.Forms.PropertySort.Alphabetical : System.Windows.Forms.PropertySort.NoSort;
        }

        private void Hook(Control control)
        {
            control.KeyDown += (s, e) =>
            {
                if (s is TextBoxBase)
                    EditorKeyDown?.Invoke(this, e);
                else
                    OnKeyDown(e);
            };
            control.KeyUp += (s, e) =>
            {
                if (s is TextBoxBase)
                    EditorKeyUp?.Invoke(this, e);
                else
                    OnKeyUp(e);
            };
            control.MouseUp += (s, e) =>
            {
                var point = PointToClient(((Control)s).PointToScreen(e.Location));
                OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
                if (e.Button == MouseButtons.Right && OptionsMenu.EnableContextMenu)
                    ShowMenu(point);
            };
            control.ControlAdded += (s, e) => Hook(e.Control);
            foreach (Control child in control.Controls)
                Hook(child);
        }

        /// <summary>Shows the row menu, whose Reset entry gives the property its default back.</summary>
        private void ShowMenu(Point point)
        {
            var row = focusedRow;
            var menu = new DXPopupMenu();
            var descriptor = GetPropertyDescriptor(row);
            var owner = descriptor == null ? null : GetOwner(row, 0);
            if (descriptor != null && owner != null)
            {
                var reset = new DXMenuItem(VGridLocalizer.Active.GetLocalizedString(VGridStringId.ResetValueMenu), (s, e) =>
                {
                    descriptor.ResetValue(owner);
                    grid.Refresh();
                    CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, 0, 0, descriptor.GetValue(owner)));
                }) { Enabled = !descriptor.IsReadOnly && descriptor.CanResetValue(owner) };
                menu.Items.Add(reset);
            }
            var args = new PopupMenuShowingEventArgs(menu, row, point);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Allow && args.Menu != null)
                args.Menu.ShowPopup(this, point);
        }

        /// <summary>Shows an object to the inner grid with each property checked by ValidatingEditor before it is set.</summary>
        private sealed class ValidatingWrapper : ICustomTypeDescriptor
        {
            private readonly PropertyGridControl owner;
            private readonly object target;

            public ValidatingWrapper(PropertyGridControl owner, object target)
            {
                this.owner = owner;
                this.target = target;
            }

            public object Target => target;

            public AttributeCollection GetAttributes() => TypeDescriptor.GetAttributes(target);
            public string GetClassName() => TypeDescriptor.GetClassName(target);
            public string GetComponentName() => TypeDescriptor.GetComponentName(target);
            public TypeConverter GetConverter() => TypeDescriptor.GetConverter(target);
            public EventDescriptor GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(target);
            public PropertyDescriptor GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(target);
            public object GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(target, editorBaseType);
            public EventDescriptorCollection GetEvents() => TypeDescriptor.GetEvents(target);
            public EventDescriptorCollection GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(target, attributes);
            public PropertyDescriptorCollection GetProperties() => Wrap(TypeDescriptor.GetProperties(target));
            public PropertyDescriptorCollection GetProperties(Attribute[] attributes) => Wrap(TypeDescriptor.GetProperties(target, attributes));
            public object GetPropertyOwner(PropertyDescriptor pd) => target;

            private PropertyDescriptorCollection Wrap(PropertyDescriptorCollection properties) =>
                new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>().Select(p => (PropertyDescriptor)new ValidatingDescriptor(owner, p)).ToArray());
        }

        private sealed class ValidatingDescriptor : PropertyDescriptor
        {
            private readonly PropertyGridControl owner;
            private readonly PropertyDescriptor inner;

            public ValidatingDescriptor(PropertyGridControl owner, PropertyDescriptor inner) : base(inner)
            {
                this.owner = owner;
                this.inner = inner;
            }

            public override Type ComponentType => inner.ComponentType;
            public override bool IsReadOnly => inner.IsReadOnly;
            public override Type PropertyType => inner.PropertyType;
            public override TypeConverter Converter => inner.Converter;
            public override bool CanResetValue(object component) => inner.CanResetValue(Unwrap(component));
            public override object GetValue(object component) => inner.GetValue(Unwrap(component));
            public override void ResetValue(object component) => inner.ResetValue(Unwrap(component));
            public override bool ShouldSerializeValue(object component) => inner.ShouldSerializeValue(Unwrap(component));
            public override object GetEditor(Type editorBaseType) => inner.GetEditor(editorBaseType);
            public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter) => inner.GetChildProperties(Unwrap(instance), filter);

            public override void SetValue(object component, object value)
            {
                var e = owner.Validate(value);
                if (!e.Valid)
                    throw new ArgumentException(string.IsNullOrEmpty(e.ErrorText) ? "Invalid value" : e.ErrorText);
                var row = owner.GetRowByFieldName(inner.Name);
                if (row != null)
                    owner.CellValueChanging?.Invoke(owner, new CellValueChangedEventArgs(row, 0, 0, e.Value));
                inner.SetValue(Unwrap(component), e.Value);
            }

            private static object Unwrap(object component) => component is ValidatingWrapper w ? w.Target : component;
        }
    }

    /// <summary>Shows the description of the grid's focused row.</summary>
    [DesignerCategory("code")]
    public class PropertyDescriptionControl : Control
    {
        private PropertyGridControl propertyGrid;

        public PropertyDescriptionControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public PropertyGridControl PropertyGrid
        {
            get => propertyGrid;
            set
            {
                if (propertyGrid != null)
                    propertyGrid.FocusedRowChanged -= OnFocusedRowChanged;
                propertyGrid = value;
                if (value != null)
                    value.FocusedRowChanged += OnFocusedRowChanged;
                Invalidate();
            }
        }

        private void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e) => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            var row = propertyGrid?.FocusedRow;
            if (row == null)
                return;
            var caption = row.Properties.Caption ?? "";
            var description = propertyGrid.GetPropertyDescriptor(row)?.Description ?? "";
            using (var bold = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, caption, bold, new Point(3, 3), ForeColor);
                var top = 3 + bold.Height + 2;
                TextRenderer.DrawText(e.Graphics, description, Font, new Rectangle(3, top, Width - 6, Math.Max(0, Height - top)), ForeColor, TextFormatFlags.WordBreak);
            }
        }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    public enum FixedStyle { None, Top, Bottom }

    public class RowProperties
    {
        internal RowProperties(BaseRow row)
        {
            Row = row;
        }

        internal BaseRow Row { get; }

        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        /// <summary>
        /// Copied from the descriptor when the row is built, but nothing reads it afterwards.
        /// SetCellValue and the inner grid only check the descriptor's IsReadOnly, so setting this
        /// to true does not stop edits, unlike the library, where a read-only row can't be edited.
        /// </summary>
        public bool ReadOnly { get; set; }
        /// <summary>
        /// Stored here, and filled from DefaultEditors by CreateRow, but the inner grid always
        /// edits with its own type converters and UI type editors; in the library, this repository
        /// item is the editor used for the row.
        /// </summary>
        public RepositoryItem RowEdit { get; set; }
        public int ImageIndex { get; set; } = -1;
        public string ToolTip { get; set; } = "";
        public FormatInfo Format { get; } = new FormatInfo();

        /// <summary>The row's value in the first selected object.</summary>
        public object Value
        {
            get => Row.Grid?.GetCellValue(Row, 0);
            set => Row.Grid?.SetCellValue(Row, 0, value);
        }
    }

    public abstract class BaseRow : IDisposable
    {
        private bool expanded;

        protected BaseRow()
        {
            ChildRows = new VGridRows(null, this);
            Properties = new RowProperties(this);
        }

        public string Name { get; set; } = "";
        public object Tag { get; set; }
        /// <summary>
        /// Only VisibleRows and FirstVisible or LastVisible read this. The inner grid still shows
        /// the property when it is false, unlike the library, which hides the row.
        /// </summary>
        public bool Visible { get; set; } = true;
        public FixedStyle Fixed { get; set; }
        public int Height { get; set; } = -1;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public RowProperties Properties { get; }
        public VGridRows ChildRows { get; }
        public BaseRow ParentRow { get; internal set; }
        public PropertyGridControl Grid { get; internal set; }

        public bool HasChildren => ChildRows.Count > 0;

        public int Level => ParentRow == null ? 0 : ParentRow.Level + 1;

        public int Index => (ParentRow?.ChildRows ?? Grid?.Rows)?.IndexOf(this) ?? -1;

        public int VisibleIndex => Grid?.VisibleRows.IndexOf(this) ?? -1;

        public bool Expanded
        {
            get => expanded;
            set
            {
                expanded = value;
                Grid?.ApplyExpanded();
            }
        }

        internal void SetExpandedInternal(bool value) => expanded = value;

        /// <summary>A row holds no resources of its own; it stays in its grid.</summary>
        public void Dispose()
        {
        }
    }

    public class CategoryRow : BaseRow
    {
        public CategoryRow()
        {
        }

        public CategoryRow(string caption)
        {
            Properties.Caption = caption;
        }
    }

    public class EditorRow : BaseRow
    {
        public EditorRow()
        {
        }

        public EditorRow(string fieldName)
        {
            Properties.FieldName = fieldName;
        }
    }

    /// <summary>A property row of a PropertyGridControl.</summary>
    public class PGridEditorRow : EditorRow
    {
        internal PGridEditorRow(string fieldName, PropertyDescriptor descriptor) : base(fieldName)
        {
            Descriptor = descriptor;
        }

        internal PropertyDescriptor Descriptor { get; }
    }

    public class VGridRows : IEnumerable<BaseRow>
    {
        private readonly List<BaseRow> rows = new List<BaseRow>();
        private readonly PropertyGridControl grid;
        private readonly BaseRow parent;

        internal VGridRows(PropertyGridControl grid, BaseRow parent)
        {
            this.grid = grid;
            this.parent = parent;
        }

        public int Count => rows.Count;

        public BaseRow this[int index] => rows[index];

        public BaseRow this[string name] => rows.FirstOrDefault(r => r.Name == name);

        public BaseRow FirstVisible => rows.FirstOrDefault(r => r.Visible);

        public BaseRow LastVisible => rows.LastOrDefault(r => r.Visible);

        public int IndexOf(BaseRow row) => rows.IndexOf(row);

        private PropertyGridControl Grid => grid ?? parent?.Grid;

        internal void AddInternal(BaseRow row)
        {
            row.ParentRow = parent;
            SetGrid(row, Grid);
            rows.Add(row);
        }

        private static void SetGrid(BaseRow row, PropertyGridControl grid)
        {
            row.Grid = grid;
            foreach (var child in row.ChildRows)
                SetGrid(child, grid);
        }

        internal void ClearInternal() => rows.Clear();

        public void Add(BaseRow row) => AddInternal(row);

        public void Remove(BaseRow row) => rows.Remove(row);

        public void Clear() => rows.Clear();

        public IEnumerator<BaseRow> GetEnumerator() => rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An action done on each row by VGridRowsIterator.DoOperation.</summary>
    public abstract class RowOperation
    {
        public abstract void Execute(BaseRow row);

        /// <summary>True to visit the children of collapsed rows as well.</summary>
        public virtual bool NeedsFullIteration => true;

        public virtual bool CanContinueIteration(BaseRow row) => true;
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, int recordIndex, int cellIndex, object value)
        {
            Row = row;
            RecordIndex = recordIndex;
            CellIndex = cellIndex;
            Value = value;
        }

        public BaseRow Row { get; }
        public int RecordIndex { get; }
        public int CellIndex { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(BaseRow row, BaseRow oldRow)
        {
            Row = row;
            OldRow = oldRow;
        }

        public BaseRow Row { get; }
        public BaseRow OldRow { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class GetCustomRowCellEditEventArgs : EventArgs
    {
        public GetCustomRowCellEditEventArgs(BaseRow row, int recordIndex, int cellIndex, RepositoryItem repositoryItem)
        {
            Row = row;
            RecordIndex = recordIndex;
            CellIndex = cellIndex;
            RepositoryItem = repositoryItem;
        }

        public BaseRow Row { get; }
        public int RecordIndex { get; }
        public int CellIndex { get; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void GetCustomRowCellEditEventHandler(object sender, GetCustomRowCellEditEventArgs e);

    public class CustomDrawRowValueCellEventArgs : EventArgs
    {
        public CustomDrawRowValueCellEventArgs(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds, AppearanceObject appearance,
            BaseRow row, int recordIndex, int cellIndex, object cellValue, string cellText)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
            Row = row;
            RecordIndex = recordIndex;
            CellIndex = cellIndex;
            CellValue = cellValue;
            CellText = cellText;
        }

        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; }
        public AppearanceObject Appearance { get; }
        public BaseRow Row { get; }
        public int RecordIndex { get; }
        public int CellIndex { get; }
        public object CellValue { get; }
        public string CellText { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomDrawRowValueCellEventHandler(object sender, CustomDrawRowValueCellEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu, BaseRow row, Point point)
        {
            Menu = menu;
            Row = row;
            Point = point;
        }

        public DXPopupMenu Menu { get; set; }
        public BaseRow Row { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}

namespace DevExpress.XtraVerticalGrid.Data
{
    /// <summary>Keeps the helper that reads the grid's data source.</summary>
    public class VGridDataManager
    {
        public DataModeHelper DataModeHelper { get; private set; }

        internal void SetDataSource(object dataSource)
        {
            DataModeHelper = CreateDataModeHelper(dataSource);
        }

        protected virtual DataModeHelper CreateDataModeHelper(object dataSource) => null;
    }

    public class PGridDataManager : VGridDataManager
    {
        public PGridDataManager(PropertyGridControl propertyGrid)
        {
            PropertyGrid = propertyGrid;
        }

        public PropertyGridControl PropertyGrid { get; }

        protected override DataModeHelper CreateDataModeHelper(object dataSource) =>
            new PGridDataModeHelper(this, dataSource as object[] ?? new[] { dataSource }, PropertyGrid);
    }

    public abstract class DataModeHelper
    {
        public abstract bool IsBound { get; }
    }

    /// <summary>Reads the selected objects of a property grid.</summary>
    public class PGridDataModeHelper : DataModeHelper
    {
        public PGridDataModeHelper(PGridDataManager dataManager, object[] dataSource, PropertyGridControl propertyGrid)
        {
            DataManager = dataManager;
            DataSource = dataSource;
            PropertyGrid = propertyGrid;
        }

        public PGridDataManager DataManager { get; }
        public object[] DataSource { get; }
        public PropertyGridControl PropertyGrid { get; }

        public override bool IsBound => DataSource != null && DataSource.Length > 0;

        /// <summary>The context a type editor or converter gets for the row named <paramref name="rowName"/>.</summary>
        public ITypeDescriptorContext GetDescriptorContext(string rowName)
        {
            var row = PropertyGrid.GetRowByName(rowName);
            var descriptor = PropertyGrid.GetPropertyDescriptor(row);
            return descriptor == null ? null : new Context(PropertyGrid.GetOwner(row, 0), descriptor);
        }

        internal sealed class Context : ITypeDescriptorContext
        {
            public Context(object instance, PropertyDescriptor descriptor)
            {
                Instance = instance;
                PropertyDescriptor = descriptor;
            }

            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}

namespace DevExpress.XtraVerticalGrid.ViewInfo
{
    public enum HitInfoTypeEnum { None, HeaderCell, ValueCell, ExpandButton, Empty }

    public class VGridHitInfo
    {
        internal VGridHitInfo(BaseRow row, Point point)
        {
            Row = row;
            PtMouse = point;
            HitInfoType = row == null ? HitInfoTypeEnum.Empty : HitInfoTypeEnum.ValueCell;
        }

        public BaseRow Row { get; }
        public Point PtMouse { get; }
        public HitInfoTypeEnum HitInfoType { get; }
    }

    public class BaseViewInfo
    {
        private readonly PropertyGridControl grid;

        internal BaseViewInfo(PropertyGridControl grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// A row without a height of its own gets the font height plus 4 pixels, for example 13 + 4
        /// = 17, instead of a height measured from the row's content and appearance as in the
        /// library.
        /// </summary>
        public int GetVisibleRowHeight(BaseRow row) => row?.Height > 0 ? row.Height : grid.Font.Height + 4;
    }
}

namespace DevExpress.XtraVerticalGrid.Native
{
    /// <summary>The drop-down editor a property grid uses for values chosen from a list.</summary>
    public class PGComboBoxEdit : ComboBoxEdit
    {
    }
}

namespace DevExpress.XtraVerticalGrid.Localization
{
    public enum VGridStringId { None, ResetValueMenu, CategoryMisc }

    public class VGridLocalizer : XtraLocalizer<VGridStringId>
    {
        private static VGridLocalizer active = new VGridLocalizer();

        public static VGridLocalizer Active
        {
            get => active;
            set => active = value ?? new VGridLocalizer();
        }

        protected override void PopulateStringTable()
        {
            AddString(VGridStringId.ResetValueMenu, "Reset");
            AddString(VGridStringId.CategoryMisc, "Misc");
        }
    }
}
