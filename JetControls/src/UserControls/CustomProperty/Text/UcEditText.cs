/*
 * Edits a text value in a DevExpress MemoEdit, seeded through Init from either a plain string or a
 * StringVariableItem. Init stores the read-only and clipboard flags, loads the text, raises
 * LengthChanged and starts a timer. Each tick reads the caret position from the memo's inner
 * TextBoxMaskBox and shows it as line and column labels. Key handlers send Ctrl+A, C, X and V
 * through local clipboard methods that honor the flags, and Enter raises Ok. Result returns the
 * edited text without trailing line breaks.
 */
#region Imports

#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Solnolia.JetComponentFactory.Managed;

#endregion //Imports

#endregion

namespace Solnolia.Controls.UserControls.CustomProperty.Text
{
    public class UcEditText : UserControl, IUCEditCustomProperty, IUCEditCustomPropertyText
    {
        /// <summary>
        /// Looked up once in the constructor, after InitializeComponent has created the memo;
        /// TimerTick calls into it, and FindTextBoxMaskBox returns null when no child matches.
        /// </summary>
        private readonly TextBoxMaskBox _memoEditValueInnerTextBox;

        /// <summary>
        /// When set, the copy, cut and paste shortcuts do nothing, though their key presses are
        /// still suppressed.
        /// </summary>
        private bool _disableCopyAndPaste;

        private IContainer components;

        private MemoEdit _memoEditValue;
        
        private LabelControl _labelControlLine;

        private LabelControl _labelControlColumn;

        private Timer _timer;


        public UcEditText()
        {
            InitializeComponent();
            _memoEditValueInnerTextBox = FindTextBoxMaskBox();
        }

        /// <summary>
        /// Only trailing CR and LF characters are stripped, so "abc\r\n\r\n" becomes "abc" while
        /// inner line breaks stay.
        /// </summary>
        public string Result => _memoEditValue.Text.TrimEnd('\r', '\n');

        public bool IsReadOnly { get; private set; }

        #region IUCEditCustomProperty

        public void Init(object instance, bool isReadOnly, bool disableCopyAndPaste, Guid projectGuid)
        {
            IsReadOnly = isReadOnly;
            _disableCopyAndPaste = disableCopyAndPaste;

            // An instance of any other type leaves the memo text and read-only state untouched,
            // yet the timer is still started.
            if (instance is string text)
            {
                Init(text, IsReadOnly);
            }
            else if (instance is StringVariableItem stringVariableItem)
            {
                Init(stringVariableItem, IsReadOnly);
            }

            StartTimer();
        }

        public event EventHandler<LengthChangedArgs> LengthChanged;

        public void StartTimer()
        {
            // Guarded so repeated Init calls leave a running timer alone.
            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        void IUCEditCustomPropertyText.StopTimer()
        {
            if (_timer.Enabled)
            {
                _timer.Stop();
            }
        }

        public event EventHandler<EventArgs> Ok;

        #endregion

        #region Functions

        private void CopyToClipboard()
        {
            // An empty selection leaves the clipboard contents as they were.
            if (_disableCopyAndPaste || string.IsNullOrEmpty(_memoEditValue.SelectedText)) return;
            Clipboard.SetText(_memoEditValue.SelectedText);
        }

        private void CutToClipboard()
        {
            // Cut also needs write access, because it removes the selection after copying it.
            if (_disableCopyAndPaste || IsReadOnly || string.IsNullOrEmpty(_memoEditValue.SelectedText)) return;
            Clipboard.SetText(_memoEditValue.SelectedText);
            _memoEditValue.SelectedText = string.Empty;
        }

        private void PasteFromClipboard()
        {
            if (_disableCopyAndPaste || IsReadOnly || !Clipboard.ContainsText()) return;
            // Replaces the current selection, or inserts at the caret when nothing is selected.
            _memoEditValue.SelectedText = Clipboard.GetData(DataFormats.UnicodeText) as string;
        }

        private void Init(StringVariableItem stringVariableItem, bool isReadOnly)
        {
            // Read-only mode shows ValueFromResource, while editable mode shows Value.
            _memoEditValue.Text = isReadOnly ? stringVariableItem.ValueFromResource : stringVariableItem.Value;
            _memoEditValue.Properties.ReadOnly = isReadOnly;
            // The null check keeps a null Text from being dereferenced; otherwise listeners get
            // the loaded length straight away.
            if (_memoEditValue.Text != null) OnLengthChanged(new LengthChangedArgs(_memoEditValue.Text.Length));
        }

        private void Init(string propertyValue, bool isReadOnly)
        {
            _memoEditValue.Text = propertyValue;
            _memoEditValue.Properties.ReadOnly = isReadOnly;
            if (_memoEditValue.Text != null) OnLengthChanged(new LengthChangedArgs(_memoEditValue.Text.Length));
        }

        private void OnLengthChanged(LengthChangedArgs args)
        {
            LengthChanged?.Invoke(this, args);
        }

        private void OnOk(EventArgs args)
        {
            Ok?.Invoke(this, args);
        }

        private TextBoxMaskBox FindTextBoxMaskBox()
        {
            // Only direct children are scanned, and the first TextBoxMaskBox found is returned.
            for (int i = 0; i < _memoEditValue.Controls.Count; i++)
            {
                if (_memoEditValue.Controls[i] is TextBoxMaskBox textBoxMaskBox)
                {
                    return textBoxMaskBox;
                }
            }

            return null;
        }

        #endregion

        #region Event Handler

        private void MemoEditValuePropertiesEditValueChanged(object sender, EventArgs e)
        {
            if (!(sender is MemoEdit control)) return;
            OnLengthChanged(new LengthChangedArgs(control.Text.Length));
        }

        private void MemoEditValueKeyPress(object sender, KeyPressEventArgs e)
        {
            // The typed character is cast to Keys, so '\r' (13) equals Keys.Return; Enter then
            // raises Ok and is marked handled so the character is not inserted.
            var keys = (Keys)e.KeyChar;
            if (keys == Keys.Return)
            {
                OnOk(new EventArgs());
                e.Handled = true;
            }
        }

        private void MemoEditValueKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                // KeyData must match exactly, so a combination with an extra modifier such as
                // Ctrl+Shift+C falls through unhandled.
                case Keys.A | Keys.Control:
                    _memoEditValue.SelectAll();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.C | Keys.Control:
                    CopyToClipboard();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.X | Keys.Control:
                    CutToClipboard();
                    e.SuppressKeyPress = true;
                    break;
                case Keys.V | Keys.Control:
                    PasteFromClipboard();
                    e.SuppressKeyPress = true;
                    break;
            }
        }

        private void TimerTick(object sender, EventArgs e)
        {
            var selectionColumn = _memoEditValue.SelectionStart - _memoEditValueInnerTextBox.GetFirstCharIndexOfCurrentLine() + 1;
            var lineNumber = _memoEditValueInnerTextBox.GetLineFromCharIndex(_memoEditValue.SelectionStart) + 1;
            // Invariant culture keeps the digits in the same format whatever the current culture
            // is.
            _labelControlLine.Text = $"Line {lineNumber.ToString(CultureInfo.InvariantCulture)}";
            _labelControlColumn.Text = $"Column {selectionColumn.ToString(CultureInfo.InvariantCulture)}";
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Stopped before the container is disposed, so no further tick runs against the
                // labels and memo.
                if (_timer.Enabled) _timer.Stop();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _memoEditValue = new MemoEdit();
            _labelControlLine = new LabelControl();
            _labelControlColumn = new LabelControl();
            _timer = new Timer(components);
            ((ISupportInitialize)(_memoEditValue.Properties)).BeginInit();
            SuspendLayout();
            // 
            // _memoEditValue
            // 
            _memoEditValue.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _memoEditValue.Location = new Point(4, 4);
            _memoEditValue.Margin = new Padding(4);
            _memoEditValue.Name = "_memoEditValue";
            _memoEditValue.Properties.EditValueChanged += MemoEditValuePropertiesEditValueChanged;
            _memoEditValue.Size = new Size(459, 191);
            _memoEditValue.TabIndex = 0;
            _memoEditValue.KeyPress += MemoEditValueKeyPress;
            _memoEditValue.KeyDown += MemoEditValueKeyDown;
            // 
            // _labelControlLine
            // 
            _labelControlLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _labelControlLine.Location = new Point(205, 202);
            _labelControlLine.Margin = new Padding(4);
            _labelControlLine.Name = "_labelControlLine";
            _labelControlLine.Size = new Size(23, 16);
            _labelControlLine.TabIndex = 1;
            _labelControlLine.Text = "Line";
            // 
            // _labelControlColumn
            // 
            _labelControlColumn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _labelControlColumn.Location = new Point(336, 202);
            _labelControlColumn.Margin = new Padding(4);
            _labelControlColumn.Name = "_labelControlColumn";
            _labelControlColumn.Size = new Size(43, 16);
            _labelControlColumn.TabIndex = 2;
            _labelControlColumn.Text = "Column";
            //
            // _timer
            //
            _timer.Tick += TimerTick;
            // 
            // UcEditText
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_labelControlColumn);
            Controls.Add(_labelControlLine);
            Controls.Add(_memoEditValue);
            Margin = new Padding(4);
            MinimumSize = new Size(10, 10);
            Name = "UcEditText";
            Size = new Size(467, 222);
            ((ISupportInitialize)(_memoEditValue.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
