/*
 * Edits a multi-line string as a grid with one row per line. Init splits the incoming string into
 * ListEntry rows in a BindingList that is bound to the grid, and Result joins them back together
 * with line breaks. Key handlers and the embedded navigator add, delete and reorder rows unless
 * the control is read-only, and Return raises Ok after ending the current cell edit. Each time a
 * cell editor opens, the line label is set and the editor's inner mask box is captured. A timer
 * then keeps the column label in step with the caret until validation stops it and clears both
 * labels.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;

namespace Solnolia.Controls.UserControls.CustomProperty.Text
{
    public partial class UcEditTextList : UserControl, IUCEditCustomProperty, IUCEditCustomPropertyText
    {
        /// <summary>
        /// Set only by the private Init, so it stays false when the public Init gets a non-string
        /// instance. The grid key handlers check this field, while the clipboard methods check
        /// IsReadOnly.
        /// </summary>
        private bool _isReadOnly;
        private bool _disableCopyAndPaste;
        /// <summary>
        /// Null until the private Init runs; Result treats null as an empty list.
        /// </summary>
        private BindingList<ListEntry> _bindingList;
        /// <summary>
        /// Captured again each time an editor is shown, so it always refers to the mask box of the
        /// most recently opened cell editor; the timer and the clipboard shortcuts act on it.
        /// </summary>
        private TextBoxMaskBox _textEditValueInnerTextBox;

        public UcEditTextList()
        {
            //patch for DevExpress localization errors
            DevExpress.XtraGrid.Localization.GridLocalizer.Active = new DevExpress.XtraGrid.Localization.GridLocalizer();
            DevExpress.XtraEditors.Controls.Localizer.Active = new DevExpress.XtraEditors.Controls.Localizer();

            InitializeComponent();
        }

        public string Result
        {
            get
            {
                // Each entry is followed by a line break, then trailing CR/LF characters are
                // trimmed. Entries "a","b" give "a", newline, "b". Trailing empty rows vanish too:
                // "a","" gives just "a".
                var result = new StringBuilder();
                if (_bindingList != null)
                {
                    foreach (ListEntry listEntry in _bindingList)
                    {
                        result.AppendLine(listEntry.Value);
                    }
                }
                return result.ToString().TrimEnd('\r', '\n');
            }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Only a string instance rebuilds the grid; a null or non-string instance leaves the
        /// current list in place. The timer starts either way.
        /// </summary>
        public void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid)
        {
            IsReadOnly = isReadOnly;
            _disableCopyAndPaste = disableCopyAndPaste;

            String propertyValue = instance as String;
            if (propertyValue != null)
            {
                Init(propertyValue, IsReadOnly);
            }

            // Start Timer to show Cursor-Position on UI
            StartTimer();
        }

        public event EventHandler<LengthChangedArgs> LengthChanged;

        /// <summary>
        /// Guarded so that calling it while the timer is already running does not restart it.
        /// </summary>
        public void StartTimer()
        {
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// IUCEditCustomPropertyText reference.
        /// </summary>
        void IUCEditCustomPropertyText.StopTimer()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }
        }

        public event EventHandler<EventArgs> Ok;

        // Copy string in _textEditValueInnerTextBox to ClipBoard
        private void CopyToClipboard()
        {
            // Copying checks only the disable flag and an empty selection, not read-only, so text
            // can still be copied from a read-only list.
            if (_disableCopyAndPaste || String.IsNullOrEmpty(_textEditValueInnerTextBox.MaskBoxSelectedText))
            {
                return;
            }

            Clipboard.SetText(_textEditValueInnerTextBox.MaskBoxSelectedText);
        }

        // Cut string in _textEditValueInnerTextBox and copy to ClipBoard
        private void CutToClipboard()
        {
            if (_disableCopyAndPaste || IsReadOnly || String.IsNullOrEmpty(_textEditValueInnerTextBox.MaskBoxSelectedText))
            {
                return;
            }

            Clipboard.SetText(_textEditValueInnerTextBox.MaskBoxSelectedText);
            // Cutting is a copy followed by replacing the selection with an empty string.
            _textEditValueInnerTextBox.MaskBoxSelectedText = String.Empty;
        }

        // Paste from ClipBoard to _textEditValueInnerTextBox
        private void PasteFromClipboard()
        {
            if (_disableCopyAndPaste || IsReadOnly || !Clipboard.ContainsText())
            {
                return;
            }

            // Replaces the current selection in the cell editor with the clipboard's Unicode text.
            _textEditValueInnerTextBox.MaskBoxSelectedText = Clipboard.GetData(DataFormats.UnicodeText) as String;
        }

        private void Init(string propertyValue, bool isReadOnly)
        {
            _isReadOnly = isReadOnly;

            // A new list is built on every Init, so entries from an earlier call are dropped. The
            // list is only created here; until then Result yields an empty string.
            _bindingList = new BindingList<ListEntry>() { AllowEdit = !_isReadOnly, AllowNew = !isReadOnly, AllowRemove = !isReadOnly };
            FillBindingList(propertyValue);

            // Binding creates the grid's columns, so Columns[0] is accessed only after DataSource
            // is set.
            _jvGridControlList.DataSource = _bindingList;

            _jvGridViewList.OptionsSelection.EnableAppearanceFocusedRow = true;

            _jvGridViewList.Columns[0].ColumnEdit = _repositoryItemTextEdit;

            _jvGridViewList.BestFitColumns();

            _jvGridViewList.Columns[0].OptionsColumn.ReadOnly = _isReadOnly;

            // CustomButtons 0 and 1 are the Move Up and Move Down buttons added in
            // InitializeComponent.
            EnableNavigatorButtons(!_isReadOnly);
        }

        private void OnLengthChanged(LengthChangedArgs args)
        {
            EventHandler<LengthChangedArgs> handler = LengthChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        private void OnOk(EventArgs args)
        {
            EventHandler<EventArgs> handler = Ok;
            if (handler != null)
            {
                // EndEdit runs only when a subscriber exists, so a pending cell edit is committed
                // before subscribers read Result.
                _jvGridControlList.EmbeddedNavigator.NavigatableControl.DoAction(NavigatorButtonType.EndEdit);
                handler(this, args);
            }
        }

        private void EnableNavigatorButtons(bool enable)
        {
            _jvGridControlList.EmbeddedNavigator.Buttons.Remove.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.Append.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.Edit.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.EndEdit.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.CancelEdit.Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.CustomButtons[0].Enabled = enable;
            _jvGridControlList.EmbeddedNavigator.Buttons.CustomButtons[1].Enabled = enable;
        }

        private void FillBindingList(string propertyValue)
        {
            if (propertyValue == null)
            {
                return;
            }

            // With StringSplitOptions.None, empty lines are kept as rows: "a\r\n\r\nb" gives
            // "a","","b", "a\n" gives "a","", and "" gives a single empty row.
            string[] lines = propertyValue.Split(new[] { "\n", "\r\n" }, StringSplitOptions.None);
            foreach (String line in lines)
            {
                _bindingList.Add(new ListEntry(line));
            }
        }

        private TextBoxMaskBox FindTextBoxMaskBox()
        {
            // Searches the active editor's child controls for its inner mask box and returns null
            // if none is found. It is called from ShownEditor, where an active editor exists.
            for (int i = 0; i < _jvGridViewList.ActiveEditor.Controls.Count; i++)
            {
                var maskBox = _jvGridViewList.ActiveEditor.Controls[i] as TextBoxMaskBox;
                if (maskBox != null)
                {
                    return maskBox;
                }
            }

            return null;
        }

        private void GridControlListEmbeddedNavigatorButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {
            switch (e.Button.ButtonType)
            {
                case NavigatorButtonType.Custom:

                    // The tags are the ones set on the custom buttons in InitializeComponent.
                    // Setting Handled stops the navigator's default processing.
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

                case NavigatorButtonType.Append:

                    // The current edit is committed through the EndEdit button before an empty
                    // entry is appended. Handled stops the navigator from adding a row of its own.
                    _jvGridControlList.EmbeddedNavigator.Buttons.DoClick(_jvGridControlList.EmbeddedNavigator.Buttons.EndEdit);

                    _bindingList.Add(new ListEntry(String.Empty));

                    e.Handled = true;
                    break;

                default:
                    e.Handled = false;
                    break;
            }
        }

        private void JVGridViewListKeyDown(object sender, KeyEventArgs e)
        {
            var view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            if (view != null)
            {
                switch (e.KeyData)
                {
                    case Keys.Insert:
                        if (_isReadOnly == false)
                        {
                            _bindingList.Add(new ListEntry(String.Empty));
                        }
                        e.Handled = true;
                        break;

                    case Keys.Down:

                        // Pressing Down on the last data row appends an empty entry. For example,
                        // with three rows and index 2 focused, a fourth row is added. Handled is
                        // left unset, so the grid still processes the key.
                        int focusedDataRow = view.GetFocusedDataSourceRowIndex();
                        if (_isReadOnly == false && focusedDataRow == _bindingList.Count - 1)
                        {
                            _bindingList.Add(new ListEntry(String.Empty));
                        }
                        break;

                    case Keys.Delete:

                        if (_isReadOnly == false)
                        {
                            // MultiSelect is on, so every selected row is removed. The key is
                            // marked handled even when the list is read-only.
                            view.DeleteSelectedRows();
                        }
                        e.Handled = true;
                        break;
                }
            }
        }

        private void JVGridViewListKeyPress(object sender, KeyPressEventArgs e)
        {
            var view = sender as DevExpress.XtraGrid.Views.Grid.GridView;
            if (view != null)
            {
                // KeyChar '\r' is character code 13, which is the value of Keys.Return.
                var keys = (Keys)e.KeyChar;
                switch (keys)
                {
                    case Keys.Return:

                        OnOk(new EventArgs());
                        e.Handled = true;
                        break;
                }
            }
        }

        private void JVGridViewListShownEditor(object sender, EventArgs e)
        {
            _labelControlLine.Text = "Line " + (_jvGridViewList.FocusedRowHandle + 1).ToString(CultureInfo.InvariantCulture);

            _textEditValueInnerTextBox = FindTextBoxMaskBox();

            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        /// <summary>
        /// Validation stops the caret timer and clears both labels; the next ShownEditor sets the
        /// line label again and restarts the timer.
        /// </summary>
        private void JVGridViewListValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }

            _labelControlLine.Text = String.Empty;
            _labelControlColumn.Text = String.Empty;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            var textEditor = _jvGridViewList.ActiveEditor as TextEdit;
            if (textEditor == null)
            {
                return;
            }

            // The column is the caret index minus the index of the first character on the caret's
            // line, plus one. For example, SelectionStart 7 on a line starting at index 5 gives
            // "Column 3".
            int column = textEditor.SelectionStart - _textEditValueInnerTextBox.GetFirstCharIndexOfCurrentLine() + 1;

            _labelControlColumn.Text = "Column " + column.ToString(CultureInfo.InvariantCulture);
        }

        private void RepositoryItemTextEditKeyDown(object sender, KeyEventArgs e)
        {
            // These shortcuts are handled on KeyDown and work on the inner mask box selection;
            // SuppressKeyPress keeps the editor from running them a second time. Copy and paste go
            // through the disable flag and the read-only checks.
            switch (e.KeyData)
            {
                // Selects all text in the cell editor rather than all rows in the grid.
                case (Keys.A | Keys.Control):
                    _textEditValueInnerTextBox.MaskBoxSelectAll();
                    e.SuppressKeyPress = true;
                    break;

                case (Keys.C | Keys.Control):
                    CopyToClipboard();
                    e.SuppressKeyPress = true;
                    break;

                case (Keys.X | Keys.Control):
                    CutToClipboard();
                    e.SuppressKeyPress = true;
                    break;

                case (Keys.V | Keys.Control):
                    PasteFromClipboard();
                    e.SuppressKeyPress = true;
                    break;
            }
        }
    }
}
