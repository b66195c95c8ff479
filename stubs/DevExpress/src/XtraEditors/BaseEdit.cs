// Stand-in for the DevExpress UI library (XtraEditors): the editor base and the text editors. An
// editor is a control that hosts a WinForms control and passes its events on as its own.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// An editor: keeps EditValue, raises EditValueChanging/EditValueChanged, and raises the events
    /// of its hosted control as its own and through its Properties.
    /// </summary>
    [DesignerCategory("code")]
    public class BaseEdit : Control, ISupportInitialize
    {
        /// <summary>
        /// Tooltips go through one WinForms ToolTip shared by every editor in this stub, unlike
        /// DevExpress, which shows an editor's ToolTip through a ToolTipController.
        /// </summary>
        private static readonly ToolTip sharedToolTip = new ToolTip();
        private readonly RepositoryItem properties;
        private object editValue;
        private string toolTip;
        private ToolTipController toolTipController;

        public BaseEdit()
        {
            properties = CreateRepositoryItem();
            properties.OwnerEdit = this;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override Size DefaultSize => new Size(100, 20);

        protected Control InnerControl { get; private set; }

        public RepositoryItem Properties => properties;

        public virtual string EditorTypeName => properties.EditorTypeName;

        public virtual object EditValue
        {
            get => editValue;
            set => SetEditValue(value);
        }

        public object OldEditValue { get; private set; }

        public bool IsModified { get; set; }

        public bool ReadOnly
        {
            get => properties.ReadOnly;
            set
            {
                properties.ReadOnly = value;
                OnPropertiesChanged();
            }
        }

        public string ToolTip
        {
            get => toolTip;
            set
            {
                toolTip = value;
                sharedToolTip.SetToolTip(this, value);
                if (InnerControl != null)
                    sharedToolTip.SetToolTip(InnerControl, value);
            }
        }

        /// <summary>
        /// SuperTip is only stored in this stub and never shown, unlike DevExpress, which shows it
        /// when the pointer rests on the editor.
        /// </summary>
        public SuperToolTip SuperTip { get; set; }

        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set
            {
                toolTipController = value;
                value?.Watch(InnerControl ?? this);
            }
        }

        /// <summary>
        /// BorderStyle is only stored here and never used to paint, unlike DevExpress, which draws
        /// the editor's border in this style.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }

        public event ChangingEventHandler EditValueChanging;

        public event EventHandler EditValueChanged;

        protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();

        /// <summary>Sets the value through EditValueChanging, which can cancel or change it.</summary>
        protected void SetEditValue(object value)
        {
            if (Equals(editValue, value))
                return;
            var e = new ChangingEventArgs(editValue, value);
            OnEditValueChanging(e);
            if (e.Cancel)
            {
                UpdateDisplay();
                return;
            }
            OldEditValue = editValue;
            editValue = e.NewValue;
            UpdateDisplay();
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanging(ChangingEventArgs e)
        {
            EditValueChanging?.Invoke(this, e);
            if (!e.Cancel)
                properties.RaiseEditValueChanging(this, e);
        }

        protected virtual void OnEditValueChanged()
        {
            IsModified = true;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            properties.RaiseEditValueChanged(this);
        }

        /// <summary>Shows EditValue in the hosted control.</summary>
        protected virtual void UpdateDisplay()
        {
            Invalidate();
        }

        /// <summary>Applies changed Properties to the hosted control.</summary>
        protected internal virtual void OnPropertiesChanged()
        {
            properties.Appearance.ApplyTo(InnerControl ?? this);
            UpdateDisplay();
        }

        /// <summary>Hosts <paramref name="inner"/> over the whole editor and passes its events on.</summary>
        protected void HostControl(Control inner)
        {
            InnerControl = inner;
            inner.Dock = DockStyle.Fill;
            Controls.Add(inner);
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            inner.MouseDown += (s, e) => OnMouseDown(Translate(inner, e));
            inner.MouseUp += (s, e) => OnMouseUp(Translate(inner, e));
            inner.MouseMove += (s, e) => OnMouseMove(Translate(inner, e));
            inner.MouseWheel += (s, e) => OnMouseWheel(Translate(inner, e));
            inner.GotFocus += (s, e) => base.OnGotFocus(e);
            inner.LostFocus += (s, e) => base.OnLostFocus(e);
            inner.DragEnter += (s, e) => OnDragEnter(e);
            inner.DragOver += (s, e) => OnDragOver(e);
            inner.DragDrop += (s, e) => OnDragDrop(e);
            inner.DragLeave += (s, e) => OnDragLeave(e);
            inner.AllowDrop = AllowDrop;
        }

        private static MouseEventArgs Translate(Control inner, MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + inner.Left, e.Y + inner.Top, e.Delta);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            OnPropertiesChanged();
        }

        public override bool AllowDrop
        {
            get => base.AllowDrop;
            set
            {
                base.AllowDrop = value;
                if (InnerControl != null)
                    InnerControl.AllowDrop = value;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (InnerControl != null && InnerControl.CanFocus)
                InnerControl.Focus();
            else
                base.OnGotFocus(e);
        }

        public override bool Focused => base.Focused || (InnerControl != null && InnerControl.ContainsFocus);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled)
                properties.RaiseKeyDown(this, e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (!e.Handled)
                properties.RaiseKeyUp(this, e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!e.Handled)
                properties.RaiseKeyPress(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            properties.RaiseClick(this);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            properties.RaiseDoubleClick(this);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (!e.Cancel)
                properties.RaiseValidating(this, e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (InnerControl != null && BackColor.A == 255)
                InnerControl.BackColor = BackColor;
        }

        public virtual void Reset()
        {
            EditValue = null;
        }

        public virtual void SelectAll()
        {
        }

        public virtual void DeselectAll()
        {
        }

        public virtual void BeginInit() => properties.BeginInit();

        public virtual void EndInit()
        {
            properties.EndInit();
            OnPropertiesChanged();
        }
    }

    /// <summary>The text box inside a text editor.</summary>
    [DesignerCategory("code")]
    public class TextBoxMaskBox : TextBox
    {
        public TextBoxMaskBox(TextEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public TextEdit OwnerEdit { get; }

        public string MaskBoxText
        {
            get => Text;
            set => Text = value;
        }

        public string MaskBoxSelectedText
        {
            get => SelectedText;
            set => SelectedText = value;
        }

        public int MaskBoxSelectionStart
        {
            get => SelectionStart;
            set => SelectionStart = value;
        }

        public int MaskBoxSelectionLength
        {
            get => SelectionLength;
            set => SelectionLength = value;
        }

        public void MaskBoxSelectAll() => SelectAll();

        /// <summary>A numeric mask lets only digits, sign and decimal separator through.</summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            var mask = OwnerEdit?.Properties.Mask;
            // A numeric mask only filters typed characters in this stub. Digits, the culture's
            // negative sign and its decimal separator pass, so text with two separators still gets
            // through. DevExpress instead enforces the mask's EditMask pattern. Other mask types
            // are not checked here at all.
            if (mask != null && mask.MaskType == MaskType.Numeric && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                var format = CultureInfo.CurrentCulture.NumberFormat;
                var c = e.KeyChar.ToString();
                if (c != format.NegativeSign && c != format.NumberDecimalSeparator)
                    e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            if (OwnerEdit is PopupBaseEdit popup && (keyData == (Keys.Alt | Keys.Down) || keyData == popup.Properties.CloseUpKey?.Key))
                return true;
            return base.IsInputKey(keyData);
        }
    }

    public class TextEdit : BaseEdit
    {
        private bool updatingText;

        public TextEdit()
        {
            MaskBox = new TextBoxMaskBox(this);
            HostControl(MaskBox);
            MaskBox.TextChanged += OnMaskBoxTextChanged;
            MaskBox.Enter += (s, e) => OnMaskBoxEnter();
            MaskBox.Leave += (s, e) => UpdateDisplay();
            Height = MaskBox.PreferredHeight;
        }

        public TextBoxMaskBox MaskBox { get; }

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();

        public override string Text
        {
            get => MaskBox.Text;
            set => MaskBox.Text = value ?? "";
        }

        public int SelectionStart
        {
            get => MaskBox.SelectionStart;
            set => MaskBox.SelectionStart = value;
        }

        public int SelectionLength
        {
            get => MaskBox.SelectionLength;
            set => MaskBox.SelectionLength = value;
        }

        public string SelectedText
        {
            get => MaskBox.SelectedText;
            set => MaskBox.SelectedText = value;
        }

        public bool CanUndo => MaskBox.CanUndo;

        public override void SelectAll() => MaskBox.SelectAll();

        public override void DeselectAll() => MaskBox.DeselectAll();

        public void Select(int start, int length) => MaskBox.Select(start, length);

        public void ScrollToCaret() => MaskBox.ScrollToCaret();

        public void Copy() => MaskBox.Copy();

        public void Cut() => MaskBox.Cut();

        public void Paste() => MaskBox.Paste();

        public void Undo() => MaskBox.Undo();

        /// <summary>The value typed text stands for: the text, or a number under a numeric mask.</summary>
        protected virtual object ParseText(string text)
        {
            object value = text;
            if (Properties.Mask.MaskType == MaskType.Numeric)
                value = decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number) ? (object)number : null;
            return Properties.ParseValue(this, value);
        }

        protected virtual string GetDisplayText()
        {
            if (EditValue == null && !MaskBox.Focused)
                return Properties.NullText ?? "";
            if (EditValue is string s)
                return s;
            if (MaskBox.Focused && EditValue is IFormattable && Properties.EditFormat.FormatType != FormatType.None)
                return Properties.EditFormat.GetDisplayText(EditValue);
            return Properties.GetDisplayText(EditValue);
        }

        private void OnMaskBoxTextChanged(object sender, EventArgs e)
        {
            if (!updatingText)
            {
                updatingText = true;
                try
                {
                    EditValue = ParseText(MaskBox.Text);
                }
                finally
                {
                    updatingText = false;
                }
            }
            OnTextChanged(e);
        }

        private void OnMaskBoxEnter()
        {
            if (EditValue == null && !string.IsNullOrEmpty(MaskBox.Text))
                UpdateDisplay();
        }

        protected override void UpdateDisplay()
        {
            if (updatingText)
                return;
            updatingText = true;
            try
            {
                var text = GetDisplayText();
                if (MaskBox.Text != text)
                    MaskBox.Text = text;
            }
            finally
            {
                updatingText = false;
            }
        }

        protected internal override void OnPropertiesChanged()
        {
            MaskBox.ReadOnly = Properties.ReadOnly;
            // In DevExpress a MaxLength of zero means no limit, but here it caps the hosted text
            // box at 32767 characters.
            MaskBox.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            MaskBox.CharacterCasing = Properties.CharacterCasing;
            MaskBox.PasswordChar = Properties.PasswordChar;
            MaskBox.UseSystemPasswordChar = Properties.UseSystemPasswordChar;
            base.OnPropertiesChanged();
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            MaskBox.Multiline = true;
            MaskBox.AcceptsReturn = true;
            MaskBox.ScrollBars = ScrollBars.Vertical;
            Size = new Size(100, 96);
        }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();

        public string[] Lines
        {
            get => MaskBox.Lines;
            set => MaskBox.Lines = value;
        }

        protected internal override void OnPropertiesChanged()
        {
            MaskBox.ScrollBars = Properties.ScrollBars;
            MaskBox.WordWrap = Properties.WordWrap;
            MaskBox.AcceptsReturn = Properties.AcceptsReturn;
            MaskBox.AcceptsTab = Properties.AcceptsTab;
            base.OnPropertiesChanged();
        }
    }

    /// <summary>A text editor with buttons at its side; pressing one raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        public ButtonEdit()
        {
            RebuildButtons();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();

        public event ButtonPressedEventHandler ButtonClick;

        public event ButtonPressedEventHandler ButtonPressed;

        public void PerformClick(EditorButton button)
        {
            OnClickButton(button);
        }

        protected virtual void OnClickButton(EditorButton button)
        {
            if (button == null)
                return;
            var e = new ButtonPressedEventArgs(button);
            ButtonPressed?.Invoke(this, e);
            Properties.RaiseButtonPressed(this, e);
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            foreach (var button in Properties.Buttons)
                if (button.Visible && button.Enabled && button.Shortcut != null && button.Shortcut.IsExist && button.Shortcut.Key == e.KeyData)
                {
                    e.Handled = true;
                    OnClickButton(button);
                    return;
                }
        }

        /// <summary>The buttons shown at the side: those of Properties.</summary>
        protected virtual System.Collections.Generic.IEnumerable<EditorButton> ShownButtons => Properties.Buttons;

        private void RebuildButtons()
        {
            SuspendLayout();
            for (int i = Controls.Count - 1; i >= 0; i--)
                if (Controls[i] is EditButtonControl old)
                {
                    Controls.RemoveAt(i);
                    old.Dispose();
                }
            foreach (var button in ShownButtons)
            {
                if (!button.Visible)
                    continue;
                // Each side button is a plain flat WinForms button in this stub, showing a caption
                // or a text sign. DevExpress paints the glyphs of the predefined kinds itself.
                var control = new EditButtonControl(button)
                {
                    Dock = button.IsLeft ? DockStyle.Left : DockStyle.Right,
                    Enabled = button.Enabled
                };
                control.Click += (s, e) => OnClickButton(((EditButtonControl)s).Button);
                Controls.Add(control);
            }
            ResumeLayout();
        }

        protected internal override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            RebuildButtons();
            MaskBox.Visible = Properties.TextEditStyle != TextEditStyles.HideTextEditor;
            MaskBox.ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
        }

        private sealed class EditButtonControl : Button
        {
            private static readonly ToolTip tip = new ToolTip();

            public EditButtonControl(EditorButton button)
            {
                Button = button;
                Text = button.DisplayText;
                Image = button.Image;
                Width = button.Width > 0 ? button.Width : Math.Max(18, TextRenderer.MeasureText(Text, Font).Width + 6);
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 1;
                TabStop = false;
                Padding = Padding.Empty;
                if (!string.IsNullOrEmpty(button.ToolTip))
                    tip.SetToolTip(this, button.ToolTip);
            }

            public EditorButton Button { get; }
        }
    }
}
