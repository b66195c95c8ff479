// Stand-in for the DevExpress UI library (XtraEditors.Repository): the settings and events of an
// editor, kept apart from it so that grids and other containers can make editors from them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// Holds editor settings: each repository item keeps appearance, format and behaviour values,
    /// plus event handlers stored in the component's Events list under private per-class keys, and
    /// the internal Raise helpers let an editor run those handlers with itself as sender. Assign
    /// copies settings level by level: each subclass calls the base first and then copies its own
    /// values only when the source is of its type. CreateEditor builds an editor through
    /// CreateEditorCore and copies the item into that editor's Properties. Setters routed through
    /// SetAndNotify ask the owning editor, when there is one, to refresh.
    /// </summary>
    public enum ScrollThumbStyle { Rectangle, ArrowDownRight }

    /// <summary>
    /// Settings and event handlers of an editor. Handlers attached here run for every editor made
    /// from the item, and Assign copies them along with the settings.
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        private static readonly object EditValueChangedKey = new object();
        private static readonly object EditValueChangingKey = new object();
        private static readonly object KeyDownKey = new object();
        private static readonly object KeyUpKey = new object();
        private static readonly object KeyPressKey = new object();
        private static readonly object ClickKey = new object();
        private static readonly object DoubleClickKey = new object();
        private static readonly object ValidatingKey = new object();
        private static readonly object ParseEditValueKey = new object();
        private static readonly object FormatEditValueKey = new object();

        public string Name { get; set; } = "";
        public bool AutoHeight { get; set; } = true;
        private bool readOnly;
        public bool ReadOnly { get => readOnly; set => SetAndNotify(ref readOnly, value); }
        public bool AllowFocused { get; set; } = true;
        public bool AllowMouseWheel { get; set; } = true;
        public bool ValidateOnEnterKey { get; set; }
        public BorderStyles BorderStyle { get; set; }
        private string nullText = "";
        public string NullText { get => nullText; set => SetAndNotify(ref nullText, value); }
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();

        /// <summary>The editor these settings belong to; null for a grid's or container's item.</summary>
        public BaseEdit OwnerEdit { get; internal set; }

        public virtual string EditorTypeName => "BaseEdit";

        public bool IsLoading { get; private set; }

        public event EventHandler EditValueChanged
        {
            add => Events.AddHandler(EditValueChangedKey, value);
            remove => Events.RemoveHandler(EditValueChangedKey, value);
        }

        public event ChangingEventHandler EditValueChanging
        {
            add => Events.AddHandler(EditValueChangingKey, value);
            remove => Events.RemoveHandler(EditValueChangingKey, value);
        }

        public event KeyEventHandler KeyDown
        {
            add => Events.AddHandler(KeyDownKey, value);
            remove => Events.RemoveHandler(KeyDownKey, value);
        }

        public event KeyEventHandler KeyUp
        {
            add => Events.AddHandler(KeyUpKey, value);
            remove => Events.RemoveHandler(KeyUpKey, value);
        }

        public event KeyPressEventHandler KeyPress
        {
            add => Events.AddHandler(KeyPressKey, value);
            remove => Events.RemoveHandler(KeyPressKey, value);
        }

        public event EventHandler Click
        {
            add => Events.AddHandler(ClickKey, value);
            remove => Events.RemoveHandler(ClickKey, value);
        }

        public event EventHandler DoubleClick
        {
            add => Events.AddHandler(DoubleClickKey, value);
            remove => Events.RemoveHandler(DoubleClickKey, value);
        }

        public event CancelEventHandler Validating
        {
            add => Events.AddHandler(ValidatingKey, value);
            remove => Events.RemoveHandler(ValidatingKey, value);
        }

        public event ConvertEditValueEventHandler ParseEditValue
        {
            add => Events.AddHandler(ParseEditValueKey, value);
            remove => Events.RemoveHandler(ParseEditValueKey, value);
        }

        public event ConvertEditValueEventHandler FormatEditValue
        {
            add => Events.AddHandler(FormatEditValueKey, value);
            remove => Events.RemoveHandler(FormatEditValueKey, value);
        }

        /// <summary>Stores a setting and lets the owning editor show it.</summary>
        protected void SetAndNotify<T>(ref T field, T value)
        {
            // Only setters that go through here notify the owning editor, so auto-properties such
            // as AutoHeight, AllowFocused or BorderStyle change silently in this stub, whereas
            // DevExpress repository items report those changes to their editor as well.
            field = value;
            OwnerEdit?.OnPropertiesChanged();
        }

        /// <summary>Runs the handlers attached under <paramref name="key"/> with the given sender and arguments.</summary>
        internal void Raise(object key, object sender, EventArgs args)
        {
            Events[key]?.DynamicInvoke(sender, args);
        }

        internal void RaiseEditValueChanged(object sender) => Raise(EditValueChangedKey, sender, EventArgs.Empty);
        internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) => Raise(EditValueChangingKey, sender, e);
        internal void RaiseKeyDown(object sender, KeyEventArgs e) => Raise(KeyDownKey, sender, e);
        internal void RaiseKeyUp(object sender, KeyEventArgs e) => Raise(KeyUpKey, sender, e);
        internal void RaiseKeyPress(object sender, KeyPressEventArgs e) => Raise(KeyPressKey, sender, e);
        internal void RaiseClick(object sender) => Raise(ClickKey, sender, EventArgs.Empty);
        internal void RaiseDoubleClick(object sender) => Raise(DoubleClickKey, sender, EventArgs.Empty);
        internal void RaiseValidating(object sender, CancelEventArgs e) => Raise(ValidatingKey, sender, e);

        internal object ParseValue(object sender, object value)
        {
            var e = new ConvertEditValueEventArgs(value);
            Raise(ParseEditValueKey, sender, e);
            return e.Value;
        }

        /// <summary>Copies the settings and event handlers of <paramref name="item"/>.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null || item == this)
                return;
            AutoHeight = item.AutoHeight;
            ReadOnly = item.ReadOnly;
            AllowFocused = item.AllowFocused;
            AllowMouseWheel = item.AllowMouseWheel;
            ValidateOnEnterKey = item.ValidateOnEnterKey;
            BorderStyle = item.BorderStyle;
            NullText = item.NullText;
            Tag = item.Tag;
            Appearance.Assign(item.Appearance);
            AppearanceDisabled.Assign(item.AppearanceDisabled);
            AppearanceFocused.Assign(item.AppearanceFocused);
            AppearanceReadOnly.Assign(item.AppearanceReadOnly);
            DisplayFormat.Assign(item.DisplayFormat);
            EditFormat.Assign(item.EditFormat);
            Events.AddHandlers(item.Events);
        }

        public virtual string GetDisplayText(object editValue)
        {
            if (editValue == null || editValue == DBNull.Value)
                return NullText ?? "";
            return DisplayFormat.GetDisplayText(editValue);
        }

        public virtual BaseEditViewInfo CreateViewInfo() => new BaseEditViewInfo(this);

        public virtual BaseEditPainter CreatePainter() => new BaseEditPainter();

        /// <summary>A new editor of the item's kind, with the item's settings and handlers.</summary>
        public BaseEdit CreateEditor()
        {
            var editor = CreateEditorCore();
            editor.Properties.Assign(this);
            return editor;
        }

        protected internal virtual BaseEdit CreateEditorCore() => new TextEdit();

        public virtual void BeginInit() => IsLoading = true;

        public virtual void EndInit() => IsLoading = false;

        /// <summary>
        /// BeginUpdate and CancelUpdate do nothing in this stub, and EndUpdate always notifies the
        /// owner; in DevExpress, BeginUpdate holds change notifications back until the matching
        /// EndUpdate, and CancelUpdate closes the block without raising one.
        /// </summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate() => OwnerEdit?.OnPropertiesChanged();

        public void CancelUpdate()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public MaskProperties Mask { get; } = new MaskProperties();
        private CharacterCasing characterCasing;
        public CharacterCasing CharacterCasing { get => characterCasing; set => SetAndNotify(ref characterCasing, value); }
        private int maxLength;
        public int MaxLength { get => maxLength; set => SetAndNotify(ref maxLength, value); }
        private char passwordChar;
        public char PasswordChar { get => passwordChar; set => SetAndNotify(ref passwordChar, value); }
        public bool UseSystemPasswordChar { get; set; }
        public string NullValuePrompt { get; set; } = "";
        public HorzAlignment HideSelection { get; set; }

        public override string EditorTypeName => "TextEdit";

        public override string GetDisplayText(object editValue)
        {
            // Only numeric masks are used as the display format in this stub; DevExpress also
            // applies date-time masks this way when UseMaskAsDisplayFormat is set.
            if (Mask.UseMaskAsDisplayFormat && Mask.MaskType == MaskType.Numeric && editValue is IFormattable formattable && !string.IsNullOrEmpty(Mask.EditMask))
                return formattable.ToString(Mask.EditMask, null);
            return base.GetDisplayText(editValue);
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemTextEdit source)
            {
                Mask.Assign(source.Mask);
                CharacterCasing = source.CharacterCasing;
                MaxLength = source.MaxLength;
                PasswordChar = source.PasswordChar;
                UseSystemPasswordChar = source.UseSystemPasswordChar;
                NullValuePrompt = source.NullValuePrompt;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new TextEdit();
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private ScrollBars scrollBars = ScrollBars.Vertical;
        public ScrollBars ScrollBars { get => scrollBars; set => SetAndNotify(ref scrollBars, value); }
        private bool wordWrap = true;
        public bool WordWrap { get => wordWrap; set => SetAndNotify(ref wordWrap, value); }
        public bool AcceptsReturn { get; set; } = true;
        public bool AcceptsTab { get; set; }

        public override string EditorTypeName => "MemoEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemMemoEdit source)
            {
                ScrollBars = source.ScrollBars;
                WordWrap = source.WordWrap;
                AcceptsReturn = source.AcceptsReturn;
                AcceptsTab = source.AcceptsTab;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new MemoEdit();
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private static readonly object ButtonClickKey = new object();
        private static readonly object ButtonPressedKey = new object();

        public RepositoryItemButtonEdit()
        {
            Buttons.CollectionChanged += (s, e) => OwnerEdit?.OnPropertiesChanged();
        }

        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        private TextEditStyles textEditStyle;
        public TextEditStyles TextEditStyle { get => textEditStyle; set => SetAndNotify(ref textEditStyle, value); }

        public override string EditorTypeName => "ButtonEdit";

        public event ButtonPressedEventHandler ButtonClick
        {
            add => Events.AddHandler(ButtonClickKey, value);
            remove => Events.RemoveHandler(ButtonClickKey, value);
        }

        public event ButtonPressedEventHandler ButtonPressed
        {
            add => Events.AddHandler(ButtonPressedKey, value);
            remove => Events.RemoveHandler(ButtonPressedKey, value);
        }

        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) => Raise(ButtonClickKey, sender, e);
        internal void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) => Raise(ButtonPressedKey, sender, e);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemButtonEdit source)
            {
                Buttons.Assign(source.Buttons);
                TextEditStyle = source.TextEditStyle;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new ButtonEdit();
    }

    /// <summary>Settings of an editor that opens a drop-down window.</summary>
    public abstract class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        private static readonly object PopupKey = new object();
        private static readonly object QueryPopUpKey = new object();
        private static readonly object QueryCloseUpKey = new object();
        private static readonly object CloseUpEventKey = new object();
        private static readonly object ClosedKey = new object();

        public bool CloseOnLostFocus { get; set; } = true;
        public bool CloseOnOuterMouseClick { get; set; } = true;
        public bool ShowPopupCloseButton { get; set; } = true;
        public bool PopupSizeable { get; set; } = true;
        public Size PopupFormSize { get; set; }
        public Size PopupFormMinSize { get; set; }
        public ShowDropDown ShowDropDown { get; set; } = ShowDropDown.SingleClick;
        public DefaultBoolean AllowDropDownWhenReadOnly { get; set; }
        public KeyShortcut CloseUpKey { get; set; } = new KeyShortcut(Keys.F4);
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();

        public event EventHandler Popup
        {
            add => Events.AddHandler(PopupKey, value);
            remove => Events.RemoveHandler(PopupKey, value);
        }

        public event CancelEventHandler QueryPopUp
        {
            add => Events.AddHandler(QueryPopUpKey, value);
            remove => Events.RemoveHandler(QueryPopUpKey, value);
        }

        public event CancelEventHandler QueryCloseUp
        {
            add => Events.AddHandler(QueryCloseUpKey, value);
            remove => Events.RemoveHandler(QueryCloseUpKey, value);
        }

        public event CloseUpEventHandler CloseUp
        {
            add => Events.AddHandler(CloseUpEventKey, value);
            remove => Events.RemoveHandler(CloseUpEventKey, value);
        }

        public event ClosedEventHandler Closed
        {
            add => Events.AddHandler(ClosedKey, value);
            remove => Events.RemoveHandler(ClosedKey, value);
        }

        internal void RaisePopup(object sender) => Raise(PopupKey, sender, EventArgs.Empty);
        internal void RaiseQueryPopUp(object sender, CancelEventArgs e) => Raise(QueryPopUpKey, sender, e);
        internal void RaiseQueryCloseUp(object sender, CancelEventArgs e) => Raise(QueryCloseUpKey, sender, e);
        internal void RaiseCloseUp(object sender, CloseUpEventArgs e) => Raise(CloseUpEventKey, sender, e);
        internal void RaiseClosed(object sender, ClosedEventArgs e) => Raise(ClosedKey, sender, e);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPopupBase source)
            {
                CloseOnLostFocus = source.CloseOnLostFocus;
                CloseOnOuterMouseClick = source.CloseOnOuterMouseClick;
                ShowPopupCloseButton = source.ShowPopupCloseButton;
                PopupSizeable = source.PopupSizeable;
                PopupFormSize = source.PopupFormSize;
                PopupFormMinSize = source.PopupFormMinSize;
                ShowDropDown = source.ShowDropDown;
                AllowDropDownWhenReadOnly = source.AllowDropDownWhenReadOnly;
                CloseUpKey = source.CloseUpKey;
                AppearanceDropDown.Assign(source.AppearanceDropDown);
            }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        private static readonly object DrawItemKey = new object();
        private static readonly object SelectedIndexChangedKey = new object();

        private readonly ComboBoxItemCollection items;

        public RepositoryItemComboBox()
        {
            items = CreateItemCollection();
            items.CollectionChanged += (s, e) => OwnerEdit?.OnPropertiesChanged();
        }

        public ComboBoxItemCollection Items => items;

        protected virtual ComboBoxItemCollection CreateItemCollection() => new ComboBoxItemCollection();
        public bool Sorted { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public int DropDownRows { get; set; } = 7;

        public override string EditorTypeName => "ComboBoxEdit";

        public event ListBoxDrawItemEventHandler DrawItem
        {
            add => Events.AddHandler(DrawItemKey, value);
            remove => Events.RemoveHandler(DrawItemKey, value);
        }

        public event EventHandler SelectedIndexChanged
        {
            add => Events.AddHandler(SelectedIndexChangedKey, value);
            remove => Events.RemoveHandler(SelectedIndexChangedKey, value);
        }

        internal bool HasDrawItem => Events[DrawItemKey] != null;
        internal void RaiseDrawItem(object sender, ListBoxDrawItemEventArgs e) => Raise(DrawItemKey, sender, e);
        internal void RaiseSelectedIndexChanged(object sender) => Raise(SelectedIndexChangedKey, sender, EventArgs.Empty);

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemComboBox source)
            {
                Items.Assign(source.Items);
                Sorted = source.Sorted;
                AllowNullInput = source.AllowNullInput;
                DropDownRows = source.DropDownRows;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new ComboBoxEdit();
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public new ImageComboBoxItemCollection Items => (ImageComboBoxItemCollection)base.Items;

        protected override ComboBoxItemCollection CreateItemCollection() => new ImageComboBoxItemCollection();

        public HorzAlignment GlyphAlignment { get; set; }

        public override string EditorTypeName => "ImageComboBoxEdit";

        public override string GetDisplayText(object editValue)
        {
            var item = Items.GetItem(editValue);
            return item != null ? item.Description ?? "" : base.GetDisplayText(editValue);
        }

        protected internal override BaseEdit CreateEditorCore() => new ImageComboBoxEdit();
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        public object DataSource { get; set; }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        public BestFitMode BestFitMode { get; set; }
        public int DropDownRows { get; set; } = 7;

        /// <summary>The rows of DataSource as a list.</summary>
        internal IList GetRows() => DevExpress.Data.ListHelper.GetList(DataSource, "") ?? new object[0];

        internal object GetMember(object row, string member)
        {
            if (row == null || string.IsNullOrEmpty(member))
                return row;
            var property = TypeDescriptor.GetProperties(row).Find(member, true);
            return property != null ? property.GetValue(row) : null;
        }

        internal object GetRowByValue(object value)
        {
            foreach (var row in GetRows())
                if (Equals(GetMember(row, ValueMember), value))
                    return row;
            return null;
        }

        public override string GetDisplayText(object editValue)
        {
            var row = GetRowByValue(editValue);
            return row != null ? Convert.ToString(GetMember(row, DisplayMember)) : base.GetDisplayText(editValue);
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemLookUpEditBase source)
            {
                DataSource = source.DataSource;
                DisplayMember = source.DisplayMember;
                ValueMember = source.ValueMember;
                BestFitMode = source.BestFitMode;
            }
        }

        /// <summary>
        /// RepositoryItemGridLookUpEdit does not override this, so CreateEditor on a grid lookup
        /// item gives a LookUpEdit in this stub, while DevExpress gives a GridLookUpEdit.
        /// </summary>
        protected internal override BaseEdit CreateEditorCore() => new LookUpEdit();
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public bool ShowFooter { get; set; } = true;

        public override string EditorTypeName => "LookUpEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemLookUpEdit source)
            {
                Columns.Clear();
                foreach (var column in source.Columns)
                    Columns.Add(column);
            }
        }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
        public DevExpress.XtraGrid.Views.Grid.GridView View { get; set; } = new DevExpress.XtraGrid.Views.Grid.GridView();

        public override string EditorTypeName => "GridLookUpEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemGridLookUpEdit source)
                View = source.View;
        }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        private static readonly object QueryResultValueKey = new object();
        private static readonly object QueryDisplayTextKey = new object();

        public PopupContainerControl PopupControl { get; set; }
        public bool UsePopupControlMinSize { get; set; }

        public override string EditorTypeName => "PopupContainerEdit";

        public event QueryResultValueEventHandler QueryResultValue
        {
            add => Events.AddHandler(QueryResultValueKey, value);
            remove => Events.RemoveHandler(QueryResultValueKey, value);
        }

        public event QueryDisplayTextEventHandler QueryDisplayText
        {
            add => Events.AddHandler(QueryDisplayTextKey, value);
            remove => Events.RemoveHandler(QueryDisplayTextKey, value);
        }

        internal void RaiseQueryResultValue(object sender, QueryResultValueEventArgs e) => Raise(QueryResultValueKey, sender, e);

        internal string GetDisplayText(object sender, object editValue)
        {
            var e = new QueryDisplayTextEventArgs(editValue, base.GetDisplayText(editValue));
            Raise(QueryDisplayTextKey, sender, e);
            return e.DisplayText;
        }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPopupContainerEdit source)
            {
                PopupControl = source.PopupControl;
                UsePopupControlMinSize = source.UsePopupControlMinSize;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new PopupContainerEdit();
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
    {
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
        public char SeparatorChar { get; set; } = ',';
        public bool AllowMultiSelect { get; set; }
        public bool SelectAllItemVisible { get; set; } = true;
        public object DataSource { get; set; }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";

        public override string EditorTypeName => "CheckedComboBoxEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemCheckedComboBoxEdit source)
            {
                Items.Clear();
                foreach (var i in source.Items)
                    Items.Add(i);
                SeparatorChar = source.SeparatorChar;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new CheckedComboBoxEdit();
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public bool IsFloatValue { get; set; } = true;
        public decimal Increment { get; set; } = 1;
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }

        public override string EditorTypeName => "SpinEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemSpinEdit source)
            {
                IsFloatValue = source.IsFloatValue;
                Increment = source.Increment;
                MinValue = source.MinValue;
                MaxValue = source.MaxValue;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new SpinEdit();
    }

    public class RepositoryItemCalcEdit : RepositoryItemPopupBase
    {
        public int Precision { get; set; } = 6;

        public override string EditorTypeName => "CalcEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemCalcEdit source)
                Precision = source.Precision;
        }

        protected internal override BaseEdit CreateEditorCore() => new CalcEdit();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";
        public string Caption { get => caption; set => SetAndNotify(ref caption, value); }
        public StyleIndeterminate NullStyle { get; set; }
        public CheckStyles CheckStyle { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public bool AllowGrayed { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }

        public override string EditorTypeName => "CheckEdit";

        public override string GetDisplayText(object editValue) => Equals(editValue, ValueChecked) ? "\u2611" : "\u2610";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemCheckEdit source)
            {
                Caption = source.Caption;
                NullStyle = source.NullStyle;
                CheckStyle = source.CheckStyle;
                ValueChecked = source.ValueChecked;
                ValueUnchecked = source.ValueUnchecked;
                ValueGrayed = source.ValueGrayed;
                AllowGrayed = source.AllowGrayed;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new CheckEdit();
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        private PictureSizeMode sizeMode;
        public PictureSizeMode SizeMode { get => sizeMode; set => SetAndNotify(ref sizeMode, value); }
        public bool ShowMenu { get; set; } = true;
        public int CustomHeight { get; set; }

        public override string EditorTypeName => "PictureEdit";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemPictureEdit source)
            {
                SizeMode = source.SizeMode;
                ShowMenu = source.ShowMenu;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new PictureEdit();
    }

    public class RepositoryItemZoomTrackBar : RepositoryItem
    {
        private int minimum;
        public int Minimum { get => minimum; set => SetAndNotify(ref minimum, value); }
        private int maximum = 10;
        public int Maximum { get => maximum; set => SetAndNotify(ref maximum, value); }
        public int Middle { get; set; } = 5;
        public int SmallChange { get; set; } = 1;
        public int LargeChange { get; set; } = 5;
        public ScrollThumbStyle ScrollThumbStyle { get; set; }

        public override string EditorTypeName => "ZoomTrackBarControl";

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            if (item is RepositoryItemZoomTrackBar source)
            {
                Minimum = source.Minimum;
                Maximum = source.Maximum;
                Middle = source.Middle;
                SmallChange = source.SmallChange;
                LargeChange = source.LargeChange;
            }
        }

        protected internal override BaseEdit CreateEditorCore() => new ZoomTrackBarControl();
    }

    /// <summary>The repository items a grid or tree keeps for its columns.</summary>
    public class RepositoryItemCollection : System.Collections.ObjectModel.Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (var item in items)
                Add(item);
        }

        public RepositoryItem this[string name]
        {
            get
            {
                foreach (var item in this)
                    if (item.Name == name || item.EditorTypeName == name)
                        return item;
                return null;
            }
        }
    }

    public class PersistentRepository : Component
    {
        public PersistentRepository()
        {
        }

        public PersistentRepository(IContainer container)
        {
            container?.Add(this);
        }

        public RepositoryItemCollection Items { get; } = new RepositoryItemCollection();
    }
}
