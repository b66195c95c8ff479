// Stand-in for the DevExpress UI library (XtraEditors): editors that open a drop-down window, and
// the windows they open.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A button editor whose drop-down button opens a window under it; closing the window normally
    /// takes its result as the new EditValue.
    /// </summary>
    public abstract class PopupBaseEdit : ButtonEdit
    {
        private PopupBaseForm popupForm;

        protected PopupBaseEdit()
        {
            MaskBox.MouseClick += (s, e) =>
            {
                if (Properties.TextEditStyle == TextEditStyles.DisableTextEditor && Properties.ShowDropDown == ShowDropDown.SingleClick)
                    ShowPopup();
            };
            MaskBox.DoubleClick += (s, e) =>
            {
                if (Properties.ShowDropDown == ShowDropDown.DoubleClick)
                    ShowPopup();
            };
        }

        public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

        private readonly EditorButton implicitDropDownButton = new EditorButton(ButtonPredefines.Combo);

        /// <summary>The buttons of Properties, with a drop-down button when none of them opens the window.</summary>
        protected override System.Collections.Generic.IEnumerable<EditorButton> ShownButtons =>
            Properties.Buttons.Any(b => b.OpensPopup) || CreatesNoPopup ? Properties.Buttons : Properties.Buttons.Concat(new[] { implicitDropDownButton });

        protected virtual bool CreatesNoPopup => false;

        /// <summary>The drop-down window while it exists.</summary>
        protected PopupBaseForm PopupForm => popupForm;

        public bool IsPopupOpen => popupForm != null && !popupForm.IsDisposed && popupForm.Visible;

        public event EventHandler Popup;

        public event CancelEventHandler QueryPopUp;

        public event CancelEventHandler QueryCloseUp;

        public event CloseUpEventHandler CloseUp;

        public event ClosedEventHandler Closed;

        /// <summary>A new drop-down window; null when the editor has none.</summary>
        protected abstract PopupBaseForm CreatePopupForm();

        public virtual void ShowPopup()
        {
            if (IsPopupOpen || !Enabled)
                return;
            if (Properties.ReadOnly && Properties.AllowDropDownWhenReadOnly != DefaultBoolean.True)
                return;
            var e = new CancelEventArgs();
            QueryPopUp?.Invoke(this, e);
            Properties.RaiseQueryPopUp(this, e);
            if (e.Cancel)
                return;
            if (popupForm == null || popupForm.IsDisposed)
                popupForm = CreatePopupForm();
            if (popupForm == null)
                return;
            popupForm.OwnerEdit = this;
            popupForm.PrepareToShow();
            var size = Properties.PopupFormSize.IsEmpty ? popupForm.DefaultPopupSize(Width) : Properties.PopupFormSize;
            size = new Size(Math.Max(size.Width, Properties.PopupFormMinSize.Width), Math.Max(size.Height, Properties.PopupFormMinSize.Height));
            popupForm.Size = size;
            var location = PointToScreen(new Point(0, Height));
            var screen = Screen.FromPoint(location).WorkingArea;
            if (location.Y + size.Height > screen.Bottom)
                location.Y = PointToScreen(Point.Empty).Y - size.Height;
            popupForm.Location = location;
            popupForm.Show(FindForm());
            popupForm.Activate();
            Properties.RaisePopup(this);
            Popup?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>How ClosePopup() closes the window.</summary>
        public PopupCloseMode PopupCloseMode { get; set; }

        public virtual void ClosePopup() => ClosePopup(PopupCloseMode);

        public void CancelPopup() => ClosePopup(PopupCloseMode.Cancel);

        /// <summary>Closes the window; every mode but Cancel takes its result as EditValue.</summary>
        protected internal void ClosePopup(PopupCloseMode mode)
        {
            if (!IsPopupOpen)
                return;
            if (mode != PopupCloseMode.Cancel)
            {
                var query = new CancelEventArgs();
                QueryCloseUp?.Invoke(this, query);
                Properties.RaiseQueryCloseUp(this, query);
                if (query.Cancel)
                    return;
            }
            bool accept = mode != PopupCloseMode.Cancel;
            var closeUp = new CloseUpEventArgs(accept ? QueryPopupResult() : EditValue, accept);
            CloseUp?.Invoke(this, closeUp);
            Properties.RaiseCloseUp(this, closeUp);
            popupForm.Hide();
            if (closeUp.AcceptValue)
                AcceptPopupValue(closeUp.Value);
            var closed = new ClosedEventArgs(mode);
            Properties.RaiseClosed(this, closed);
            Closed?.Invoke(this, closed);
            if (!IsDisposed && MaskBox.CanFocus)
                MaskBox.Focus();
        }

        protected virtual object QueryPopupResult() => popupForm.ResultValue;

        protected virtual void AcceptPopupValue(object value)
        {
            EditValue = value;
        }

        protected override void OnClickButton(EditorButton button)
        {
            if (button != null && button.OpensPopup)
            {
                if (IsPopupOpen)
                    ClosePopup();
                else
                    ShowPopup();
                return;
            }
            base.OnClickButton(button);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Alt | Keys.Down) || (Properties.CloseUpKey != null && e.KeyData == Properties.CloseUpKey.Key))
            {
                e.Handled = true;
                ShowPopup();
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && popupForm != null && !popupForm.IsDisposed)
                popupForm.Dispose();
            base.Dispose(disposing);
        }
    }

    public class ComboBoxEdit : PopupBaseEdit
    {
        private int lastIndex = -1;

        public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();

        public virtual int SelectedIndex
        {
            get => Properties.Items.IndexOf(EditValue);
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value] : null;
        }

        public virtual object SelectedItem
        {
            get => SelectedIndex >= 0 ? Properties.Items[SelectedIndex] : EditValue;
            set => EditValue = value;
        }

        public event EventHandler SelectedIndexChanged;

        public event EventHandler SelectedValueChanged;

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            int index = SelectedIndex;
            if (index != lastIndex)
            {
                lastIndex = index;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                Properties.RaiseSelectedIndexChanged(this);
            }
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected internal virtual IList PopupItems => Properties.Sorted
            ? Properties.Items.OrderBy(i => Properties.GetDisplayText(i), StringComparer.CurrentCulture).ToList()
            : (IList)Properties.Items.ToList();

        protected override PopupBaseForm CreatePopupForm() => new PopupListBoxForm(this);

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Properties.AllowMouseWheel || Properties.ReadOnly || Properties.Items.Count == 0 || IsPopupOpen)
                return;
            int index = SelectedIndex + (e.Delta < 0 ? 1 : -1);
            if (index >= 0 && index < Properties.Items.Count)
                SelectedIndex = index;
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemImageComboBox();

        public override int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Properties.Items.Count; i++)
                    if (Equals(Properties.Items[i].Value, EditValue))
                        return i;
                return -1;
            }
            set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
        }

        public override object SelectedItem
        {
            get => SelectedIndex >= 0 ? Properties.Items[SelectedIndex] : null;
            set => EditValue = (value as ImageComboBoxItem)?.Value ?? value;
        }

        protected override void AcceptPopupValue(object value)
        {
            EditValue = value is ImageComboBoxItem item ? item.Value : value;
        }
    }

    /// <summary>Picks a row of the look-up DataSource; EditValue is the row's ValueMember.</summary>
    public class LookUpEdit : PopupBaseEdit
    {
        public new RepositoryItemLookUpEditBase Properties => (RepositoryItemLookUpEditBase)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEdit();

        /// <summary>
        /// The list shows each data row only as the text of its DisplayMember. The DevExpress
        /// look-up popup shows a grid with the columns of Properties and, by default, a header.
        /// </summary>
        protected override PopupBaseForm CreatePopupForm() => new PopupListBoxForm(this);

        protected override void AcceptPopupValue(object value)
        {
            EditValue = value is LookUpRow row ? Properties.GetMember(row.Row, Properties.ValueMember) : value;
        }

        internal sealed class LookUpRow
        {
            private readonly RepositoryItemLookUpEditBase properties;

            public LookUpRow(RepositoryItemLookUpEditBase properties, object row)
            {
                this.properties = properties;
                Row = row;
            }

            public object Row { get; }

            public override string ToString() => Convert.ToString(properties.GetMember(Row, properties.DisplayMember), CultureInfo.CurrentCulture);
        }
    }

    /// <summary>Opens its PopupControl; on closing, QueryResultValue gives the new EditValue.</summary>
    public class PopupContainerEdit : PopupBaseEdit
    {
        public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPopupContainerEdit();

        public event QueryResultValueEventHandler QueryResultValue;

        protected override PopupBaseForm CreatePopupForm() => Properties.PopupControl == null ? null : new PopupContainerForm();

        protected override object QueryPopupResult()
        {
            var e = new QueryResultValueEventArgs { Value = EditValue };
            Properties.RaiseQueryResultValue(this, e);
            QueryResultValue?.Invoke(this, e);
            return e.Value;
        }

        protected override string GetDisplayText()
        {
            if (EditValue == null || EditValue is string)
                return base.GetDisplayText();
            return Properties.GetDisplayText(this, EditValue);
        }
    }

    /// <summary>Holds the controls a PopupContainerEdit shows in its drop-down window.</summary>
    [DesignerCategory("code")]
    public class PopupContainerControl : PanelControl
    {
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }

    /// <summary>Checks items in its drop-down list; EditValue is their values joined by SeparatorChar.</summary>
    public class CheckedComboBoxEdit : PopupBaseEdit
    {
        public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckedComboBoxEdit();

        protected override PopupBaseForm CreatePopupForm() => new CheckedPopupForm(this);

        public void SetEditValue(object value) => EditValue = value;

        public void RefreshEditValue() => EditValue = JoinChecked();

        public void CheckAll()
        {
            foreach (var item in Properties.Items)
                item.CheckState = CheckState.Checked;
            RefreshEditValue();
        }

        internal string JoinChecked() => string.Join(Properties.SeparatorChar + " ",
            Properties.Items.Where(i => i.CheckState == CheckState.Checked).Select(i => Convert.ToString(i.Value, CultureInfo.CurrentCulture)));

        protected override void OnEditValueChanged()
        {
            var values = Convert.ToString(EditValue, CultureInfo.CurrentCulture)
                .Split(Properties.SeparatorChar).Select(v => v.Trim()).ToList();
            foreach (var item in Properties.Items)
                item.CheckState = values.Contains(Convert.ToString(item.Value, CultureInfo.CurrentCulture)) ? CheckState.Checked : CheckState.Unchecked;
            base.OnEditValueChanged();
        }
    }

    /// <summary>A numeric editor without a calculator window.</summary>
    public class CalcEdit : PopupBaseEdit
    {
        public new RepositoryItemCalcEdit Properties => (RepositoryItemCalcEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCalcEdit();

        protected override PopupBaseForm CreatePopupForm() => null;

        protected override bool CreatesNoPopup => true;

        public decimal Value
        {
            get => EditValue == null ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
            set => EditValue = value;
        }

        protected override object ParseText(string text)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number) ? (object)number : null;
        }
    }

    /// <summary>A numeric editor whose up and down buttons add or take Increment.</summary>
    public class SpinEdit : ButtonEdit
    {
        public SpinEdit()
        {
            Properties.Buttons.Clear();
            Properties.Buttons.Add(new EditorButton(ButtonPredefines.SpinDown));
            Properties.Buttons.Add(new EditorButton(ButtonPredefines.SpinUp));
        }

        public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSpinEdit();

        public decimal Value
        {
            get => EditValue == null ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture);
            set => EditValue = Clamp(value);
        }

        private decimal Clamp(decimal value)
        {
            if (!Properties.IsFloatValue)
                value = Math.Round(value);
            if (Properties.MinValue != 0 || Properties.MaxValue != 0)
                value = Math.Max(Properties.MinValue, Math.Min(Properties.MaxValue, value));
            return value;
        }

        protected override object ParseText(string text)
        {
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number) ? (object)Clamp(number) : null;
        }

        protected override void OnClickButton(EditorButton button)
        {
            if (button != null && (button.Kind == ButtonPredefines.SpinUp || button.Kind == ButtonPredefines.SpinDown))
            {
                if (!Properties.ReadOnly)
                    Value += button.Kind == ButtonPredefines.SpinUp ? Properties.Increment : -Properties.Increment;
                return;
            }
            base.OnClickButton(button);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!Properties.ReadOnly && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && e.Modifiers == Keys.None)
            {
                Value += e.KeyCode == Keys.Up ? Properties.Increment : -Properties.Increment;
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }
    }
}

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>The drop-down window of a popup editor; it closes when it loses the focus.</summary>
    [DesignerCategory("code")]
    public class PopupBaseForm : Form
    {
        public PopupBaseForm()
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ControlBox = false;
            Text = "";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }

        public PopupBaseEdit OwnerEdit { get; internal set; }

        /// <summary>The value the window stands for when it closes normally.</summary>
        public virtual object ResultValue => OwnerEdit?.EditValue;

        protected internal virtual void PrepareToShow()
        {
            FormBorderStyle = OwnerEdit.Properties.PopupSizeable ? FormBorderStyle.SizableToolWindow : FormBorderStyle.FixedSingle;
            OwnerEdit.Properties.AppearanceDropDown.ApplyTo(this);
        }

        protected internal virtual Size DefaultPopupSize(int editWidth) => new Size(Math.Max(editWidth, 120), 160);

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (Visible && OwnerEdit != null && (OwnerEdit.Properties.CloseOnLostFocus || OwnerEdit.Properties.CloseOnOuterMouseClick))
                OwnerEdit.BeginInvoke(new Action(() => OwnerEdit.ClosePopup(PopupCloseMode.Immediate)));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                OwnerEdit?.ClosePopup(PopupCloseMode.Cancel);
            }
            else if (e.KeyCode == Keys.Enter && !(ActiveControl is TextBoxBase tb && tb.Multiline))
            {
                e.Handled = true;
                OwnerEdit?.ClosePopup(PopupCloseMode.Normal);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                OwnerEdit?.ClosePopup(PopupCloseMode.Cancel);
            }
            base.OnFormClosing(e);
        }
    }

    /// <summary>A list box shown in a drop-down window.</summary>
    [DesignerCategory("code")]
    public class PopupListBox : ListBoxControl
    {
        public PopupBaseEdit OwnerEdit { get; internal set; }
    }

    /// <summary>The drop-down list of a combo box or look-up editor; a click picks an entry.</summary>
    [DesignerCategory("code")]
    public class PopupListBoxForm : PopupBaseForm
    {
        public PopupListBoxForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            ListBox = new PopupListBox { Dock = DockStyle.Fill, OwnerEdit = ownerEdit, IntegralHeight = false };
            Controls.Add(ListBox);
            ListBox.MouseClick += (s, e) =>
            {
                if (ListBox.IndexFromPoint(e.Location) >= 0)
                    OwnerEdit.ClosePopup(PopupCloseMode.Normal);
            };
            ListBox.DrawMode = DrawMode.OwnerDrawFixed;
            ListBox.DrawItem += OnDrawListItem;
        }

        public PopupListBox ListBox { get; }

        public override object ResultValue => ListBox.SelectedItem;

        private void OnDrawListItem(object sender, ListBoxDrawItemEventArgs e)
        {
            if (OwnerEdit is ComboBoxEdit combo && combo.Properties.HasDrawItem)
                combo.Properties.RaiseDrawItem(combo, e);
        }

        protected internal override void PrepareToShow()
        {
            base.PrepareToShow();
            ListBox.Items.Clear();
            object selected = null;
            if (OwnerEdit is ComboBoxEdit combo)
            {
                foreach (var item in combo.PopupItems)
                    ListBox.Items.Add(item);
                selected = combo.SelectedItem;
            }
            else if (OwnerEdit is LookUpEdit lookUp)
            {
                foreach (var row in lookUp.Properties.GetRows())
                {
                    var entry = new LookUpEdit.LookUpRow(lookUp.Properties, row);
                    ListBox.Items.Add(entry);
                    if (Equals(lookUp.Properties.GetMember(row, lookUp.Properties.ValueMember), lookUp.EditValue))
                        selected = entry;
                }
            }
            ListBox.SelectedItem = selected;
        }

        protected internal override Size DefaultPopupSize(int editWidth)
        {
            int rows = OwnerEdit is ComboBoxEdit combo ? combo.Properties.DropDownRows : 7;
            return new Size(Math.Max(editWidth, 80), Math.Min(Math.Max(ListBox.Items.Count, 1), rows) * ListBox.ItemHeight + 8);
        }
    }

    /// <summary>The drop-down window that shows the PopupControl of a PopupContainerEdit.</summary>
    [DesignerCategory("code")]
    public class PopupContainerForm : PopupBaseForm
    {
        protected internal override void PrepareToShow()
        {
            base.PrepareToShow();
            var edit = (PopupContainerEdit)OwnerEdit;
            var control = edit.Properties.PopupControl;
            control.OwnerEdit = edit;
            if (control.Parent != this)
            {
                control.Parent?.Controls.Remove(control);
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
            }
            control.Visible = true;
        }

        protected internal override Size DefaultPopupSize(int editWidth)
        {
            var control = ((PopupContainerEdit)OwnerEdit).Properties.PopupControl;
            var size = SizeFromClientSize(control.Size);
            return new Size(Math.Max(size.Width, ((PopupContainerEdit)OwnerEdit).Properties.UsePopupControlMinSize ? size.Width : editWidth), size.Height);
        }

        /// <summary>The PopupControl belongs to the repository item, which shows it again: it leaves the window first.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var control in Controls.OfType<PopupContainerControl>().ToList())
                    Controls.Remove(control);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>The drop-down list of a CheckedComboBoxEdit.</summary>
    [DesignerCategory("code")]
    internal class CheckedPopupForm : PopupBaseForm
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public CheckedPopupForm(CheckedComboBoxEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            Controls.Add(list);
        }

        /// <summary>
        /// The list holds only Properties.Items. The DevExpress checked combo box popup by default
        /// also shows a "Select All" entry above them.
        /// </summary>
        protected internal override void PrepareToShow()
        {
            base.PrepareToShow();
            list.Items.Clear();
            foreach (var item in ((CheckedComboBoxEdit)OwnerEdit).Properties.Items)
                list.Items.Add(item, item.CheckState);
        }

        public override object ResultValue
        {
            get
            {
                var edit = (CheckedComboBoxEdit)OwnerEdit;
                for (int i = 0; i < list.Items.Count; i++)
                    ((CheckedListBoxItem)list.Items[i]).CheckState = list.GetItemCheckState(i);
                return edit.JoinChecked();
            }
        }
    }
}
