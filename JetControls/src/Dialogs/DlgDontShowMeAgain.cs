/*
 * Shows a message-box-like dialog with up to three buttons and a "Don't show this dialog again"
 * box, and remembers the answer per dialog name in XML configuration. The static Show overloads
 * set up icon and buttons, then call ShowMessageBox. That method looks up stored state under a key
 * derived from the name; if the state is marked don't-show-again for the same visible name, it
 * returns the stored result without showing anything. Otherwise the dialog runs modally, a click
 * handler turns the pressed button into a result in _result, and OnClosed writes that result and
 * the tick back. Only OK, Yes, No, Retry and Ignore can be remembered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using Solnolia.Common.Components.Configuration;
using Solnolia.Controls.Configuration;

namespace Solnolia.Controls.Dialogs
{
    public class DlgDontShowMeAgain : StorableForm
    {
        /// <summary>
        /// Answer set by the click handlers and None until one runs. ShowMessageBox returns it and
        /// OnClosed persists it.
        /// </summary>
        private DialogResult _result;
        /// <summary>
        /// Layout the click handlers switch on to translate a button into a result, so it must be
        /// set before the dialog is shown.
        /// </summary>
        private MessageBoxButtons _buttons;

        private System.ComponentModel.IContainer components = null;

        private Label _label;
        private PictureBox _pictureBox;
        private Label _labelBack;
        protected internal CheckBox _checkBoxDontShowAgain;
        /// <summary>
        /// Laid out right to left: _button1 is rightmost, _button3 leftmost. Which are visible and
        /// what each means depends on _buttons.
        /// </summary>
        protected internal Button _button1;
        protected internal Button _button2;
        protected internal Button _button3;

        #region Dependency Properties
        /// <summary>
        /// Config key made from VisibleDialogName with spaces, commas, ?, !, +, quotes, colons and
        /// semicolons turned into underscores, e.g. "Save changes?" becomes "Save_changes_".
        /// Different names can share a key ("a b" and "a,b"), which is why the stored VisibleName
        /// is compared as well.
        /// </summary>
        public string StorableFormXmlName { get { 
                return VisibleDialogName.Replace(' ', '_').Replace(',', '_').Replace('?', '_').Replace('!', '_').Replace('+', '_').Replace('\'', '_').Replace('"', '_').Replace(':', '_').Replace(';', '_'); 
            } 
        }

        /// <summary>
        /// Set from Name in the constructor and from dialogName in ShowMessageBox, before the key
        /// is derived from it.
        /// </summary>
        public string VisibleDialogName { get; set; }
        #endregion

        #region con-/destructor
        /// <summary>
        /// Deny easy extendable, but forbidden, creation of an instance of this dialog via constructor
        /// </summary>
        protected DlgDontShowMeAgain()
        {
            InitializeComponent();
            VisibleDialogName = this.Name;
            // By default Buttons 2 and 3 are invisible
            _button2.Visible = false;
            _button3.Visible = false;
        }
        #endregion

        #region overrided members of Form
        /// <summary>
        /// Repeats the stored-state check of ShowMessageBox for a dialog shown some other way. It
        /// then makes the leftmost visible button the AcceptButton: _button3 (Yes or Abort) with
        /// three, _button2 (OK, Yes or Retry) with two, else _button1.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set always back to unchecked to force the query of the stated state
            _checkBoxDontShowAgain.Checked = false;

            // If this dialog is selected NEVER show again compare/use the currently state (here can an action then be canceled)
            var configuration = XmlConfig.Dialogs.Deserialize<DontShowMeAgainState>(GetXmlConfigName());
            if (configuration != null)
            {
                // State saved under this key by a different visible name does not count; only the
                // loaded copy is changed.
                if (configuration.VisibleName != VisibleDialogName)
                {
                    configuration.DontShowAgain = false;
                }

                if (configuration.DontShowAgain)
                {
                    _checkBoxDontShowAgain.Checked = true;

                    // Return registered dialog result
                    _result = configuration.DialogResult;
                    // Closing during Load skips showing the dialog. OnClosed then saves the
                    // restored result again with the box ticked.
                    Close();
                }
            }

            /* Defines the button that must be set AcceptButton 
                * by following Win logic.
                */
            if (_button3.Visible)
                AcceptButton = _button3;
            else if (_button2.Visible)
                AcceptButton = _button2;
            else
                AcceptButton = _button1;

        }
        /// <summary>
        /// Runs on every close, including the close box and the Load shortcut, and always
        /// overwrites the stored state for this key. Example: YesNo answered No with the box ticked
        /// stores {No, true, name}, and later calls return No without showing. The close box leaves
        /// _result at None, so DontShowAgain is stored as false.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Save dialog configuration on close
            var state = new DontShowMeAgainState()
            {
                DialogResult = _result,
                VisibleName = VisibleDialogName
            };

            // Cancel, abort or no result is never registered
            if (ShouldSerializeState())
            {
                // The only place a tick becomes persistent.
                state.DontShowAgain = _checkBoxDontShowAgain.Checked;
            }
            else
            {
                // Have to be deselected unconditionally
                state.DontShowAgain = false;
            }

            // Serialize it
            XmlConfig.Dialogs.Serialize(GetXmlConfigName(), state);
            XmlConfig.Dialogs.Save();
        }
        /// <summary>
        /// True for OK, Yes, No, Retry and Ignore. Abort, Cancel and None are never remembered, so
        /// a suppressed dialog never silently answers Cancel.
        /// </summary>
        protected bool ShouldSerializeState()
        {
            return _result != DialogResult.Abort && _result != DialogResult.Cancel &&
                   _result != DialogResult.None;
        }
        #endregion

        // Shortcuts if one forget the necessary parameter 
        #region static members (~shortcut of prefered functions)
        public static DialogResult Show(IWin32Window owner, string dialogName, string message, string caption)
        {
            // The object initializer sets _buttons directly and assigns into the picture box and
            // first button already built by the constructor. It bypasses SetupMessageBoxButtons,
            // which for OK would only set the same text.
            var dlg = new DlgDontShowMeAgain {_buttons = MessageBoxButtons.OK, _pictureBox = {Image = SystemIcons.Information.ToBitmap()}, _button1 = {Text = @"&OK"}};
            return dlg.ShowMessageBox(owner, dialogName, message, caption);
        }
        public static DialogResult Show(IWin32Window owner, string dialogName, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Either setup call throws ArgumentOutOfRangeException for a value it does not handle,
            // before anything is shown.
            var dlg = new DlgDontShowMeAgain();
            dlg.SetupMessageBoxIcon(icon);
            dlg.SetupMessageBoxButtons(buttons);
            return dlg.ShowMessageBox(owner, dialogName, message, caption);
        }
        #endregion

        /// <summary>
        /// Return name of XML configuration file. 
        /// Is more sophisticated for forms that have than one instance.
        /// </summary>
        protected override string GetXmlConfigName()
        {
            // Used for both reading and writing the state, so it depends on VisibleDialogName at
            // the moment of the call.
            return StorableFormXmlName;
        }

        protected internal DialogResult ShowMessageBox(IWin32Window parent, string dialogName, string message, string caption)
        {
            // Set first, because GetXmlConfigName derives the lookup key from it.
            VisibleDialogName = dialogName;
            Text = caption;
                        
            _label.Text = message;

            // If this dialog is selected NEVER show again compare/use the currently state (here can an action then be canceled)
            var configuration = XmlConfig.Dialogs.Deserialize<DontShowMeAgainState>(GetXmlConfigName());
            // A null result is treated as no stored state, and the dialog is shown.
            if (configuration != null)
            {
                if (configuration.VisibleName != VisibleDialogName)
                {
                    configuration.DontShowAgain = false;
                }

                // Returns before ShowDialog, so the form is never shown or closed, OnClosed does
                // not run, and nothing is saved again.
                if (configuration.DontShowAgain)
                {
                    _checkBoxDontShowAgain.Checked = true;

                    // Return registered dialog result
                    return configuration.DialogResult;
                }
            }

            // With no parent the dialog is shown without an owner window.
            if (parent == null)
                ShowDialog();
            else
                ShowDialog(parent);

            // Set by the button handlers; a form closed any other way (its close box) answers
            // Cancel, as a message box does.
            return _result == DialogResult.None ? DialogResult.Cancel : _result;
        }

        /// <summary>
        /// _button1 is the rightmost button: OK, Cancel, Ignore or No depending on the layout. The
        /// mapping must match the texts in SetupMessageBoxButtons, and any unlisted layout throws.
        /// </summary>
        private void Button1Click(object sender, EventArgs e)
        {
            switch (_buttons)
            {
                case MessageBoxButtons.OK:
                    _result = DialogResult.OK;
                    break;
                case MessageBoxButtons.OKCancel:
                    _result = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    _result = DialogResult.Ignore;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    _result = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNo:
                    _result = DialogResult.No;
                    break;
                case MessageBoxButtons.RetryCancel:
                    _result = DialogResult.Cancel;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Close raises OnClosed, which stores _result; ShowDialog then returns to
            // ShowMessageBox.
            Close();
        }

        /// <summary>
        /// The middle button. It is hidden in the OK layout, so OK has no case here and would
        /// throw.
        /// </summary>
        private void Button2Click(object sender, EventArgs e)
        {
            switch (_buttons)
            {
                case MessageBoxButtons.OKCancel:
                    _result = DialogResult.OK;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    _result = DialogResult.Retry;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    _result = DialogResult.No;
                    break;
                case MessageBoxButtons.YesNo:
                    _result = DialogResult.Yes;
                    break;
                case MessageBoxButtons.RetryCancel:
                    _result = DialogResult.Retry;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Close();
        }

        /// <summary>
        /// Visible only in the AbortRetryIgnore and YesNoCancel layouts, the only two cases
        /// handled.
        /// </summary>
        private void Button3Click(object sender, EventArgs e)
        {
            switch (_buttons)
            {
                case MessageBoxButtons.AbortRetryIgnore:
                    _result = DialogResult.Abort;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    _result = DialogResult.Yes;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Close();
        }

        /// <summary>
        /// Because of the MessageBoxIcon aliases, Error and Stop take the Hand branch, Warning
        /// takes Exclamation and Information takes Asterisk. None leaves the picture box empty.
        /// </summary>
        protected internal void SetupMessageBoxIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Hand:
                    _pictureBox.Image = SystemIcons.Hand.ToBitmap();
                    break;
                case MessageBoxIcon.Question:
                    _pictureBox.Image = SystemIcons.Question.ToBitmap();
                    break;
                case MessageBoxIcon.Exclamation:
                    _pictureBox.Image = SystemIcons.Exclamation.ToBitmap();
                    break;
                case MessageBoxIcon.Asterisk:
                    _pictureBox.Image = SystemIcons.Asterisk.ToBitmap();
                    break;
                case MessageBoxIcon.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("icon");
            }
        }

        /// <summary>
        /// Stores the layout and reveals buttons leftward from _button1. For example, YesNoCancel
        /// reads Yes, No, Cancel from left to right over _button3, _button2, _button1. The texts
        /// must agree with the results chosen in the three click handlers.
        /// </summary>
        protected internal void SetupMessageBoxButtons(MessageBoxButtons buttons)
        {
            _buttons = buttons;

            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    _button1.Text = @"&OK";
                    break;
                case MessageBoxButtons.OKCancel:
                    _button2.Visible = true;

                    _button2.Text = @"&OK";
                    _button1.Text = @"&Cancel";
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    _button2.Visible = true;
                    _button3.Visible = true;

                    _button3.Text = @"&Abort";
                    _button2.Text = @"&Retry";
                    _button1.Text = @"&Ignore";
                    break;
                case MessageBoxButtons.YesNoCancel:
                    _button2.Visible = true;
                    _button3.Visible = true;

                    _button3.Text = @"&Yes";
                    _button2.Text = @"&No";
                    _button1.Text = @"&Cancel";
                    break;
                case MessageBoxButtons.YesNo:
                    _button2.Visible = true;

                    _button2.Text = @"&Yes";
                    _button1.Text = @"&No";
                    break;
                case MessageBoxButtons.RetryCancel:
                    _button2.Visible = true;

                    _button2.Text = @"&Retry";
                    _button1.Text = @"&Cancel";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("buttons");
            }
        }

        /// <summary>
        /// Record saved per key: the result to return, whether to skip the dialog, and the visible
        /// name that wrote it.
        /// </summary>
        [XmlRoot(Namespace ="", IsNullable=true), Serializable]
        public class DontShowMeAgainState
        {
            [XmlElement]
            public DialogResult DialogResult { get; set; }
            [XmlElement]
            public bool DontShowAgain { get; set; }
            [XmlElement]
            public string VisibleName { get; set; }
        }

        #region Dispose
        /// <summary>
       /// Clean up any resources being used.
       /// </summary>
       /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _button1 = new Button();
            _button2 = new Button();
            _button3 = new Button();
            _label = new Label();
            _pictureBox = new PictureBox();
            _checkBoxDontShowAgain = new CheckBox();
            _labelBack = new Label();
            ((ISupportInitialize)(_pictureBox)).BeginInit();
            SuspendLayout();
            // 
            // _button1
            // 
            _button1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            _button1.Location = new Point(238, 105);
            _button1.Name = "_button1";
            _button1.Size = new Size(88, 26);
            _button1.TabIndex = 4;
            _button1.Text = "button1";
            _button1.UseVisualStyleBackColor = true;
            _button1.Click += Button1Click;
            // 
            // _button2
            // 
            _button2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            _button2.Location = new Point(144, 105);
            _button2.Name = "_button2";
            _button2.Size = new Size(88, 26);
            _button2.TabIndex = 3;
            _button2.Text = "button2";
            _button2.UseVisualStyleBackColor = true;
            _button2.Click += Button2Click;
            // 
            // _button3
            // 
            _button3.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            _button3.Location = new Point(50, 105);
            _button3.Name = "_button3";
            _button3.Size = new Size(88, 26);
            _button3.TabIndex = 2;
            _button3.Text = "button3";
            _button3.UseVisualStyleBackColor = true;
            _button3.Click += Button3Click;
            // 
            // _label
            // 
            _label.BackColor = SystemColors.ButtonHighlight;
            _label.Location = new Point(82, 22);
            _label.MaximumSize = new Size(244, 45);
            _label.Name = "_label";
            _label.Size = new Size(244, 45);
            _label.TabIndex = 3;
            _label.Text = "Eine lange Nachricht um den lieben Benutzer zu helfen hhh hhhh hhhhhhh hhhhhh";
            // 
            // _pictureBox
            // 
            _pictureBox.BackColor = SystemColors.ButtonHighlight;
            _pictureBox.Location = new Point(13, 22);
            _pictureBox.Name = "_pictureBox";
            _pictureBox.Size = new Size(44, 45);
            _pictureBox.TabIndex = 4;
            _pictureBox.TabStop = false;
            // 
            // _checkBoxDontShowAgain
            // 
            _checkBoxDontShowAgain.AutoSize = true;
            _checkBoxDontShowAgain.BackColor = SystemColors.ButtonHighlight;
            _checkBoxDontShowAgain.Location = new Point(89, 75);
            _checkBoxDontShowAgain.Name = "_checkBoxDontShowAgain";
            _checkBoxDontShowAgain.Size = new Size(158, 17);
            _checkBoxDontShowAgain.TabIndex = 1;
            _checkBoxDontShowAgain.Text = "Don't show this dialog again";
            _checkBoxDontShowAgain.UseVisualStyleBackColor = false;
            // 
            // _labelBack
            // 
            _labelBack.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            _labelBack.BackColor = SystemColors.ButtonHighlight;
            _labelBack.Location = new Point(0, 0);
            _labelBack.Name = "_labelBack";
            _labelBack.Size = new Size(338, 94);
            _labelBack.TabIndex = 6;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(338, 143);
            Controls.Add(_checkBoxDontShowAgain);
            Controls.Add(_pictureBox);
            Controls.Add(_label);
            Controls.Add(_button3);
            Controls.Add(_button2);
            Controls.Add(_button1);
            Controls.Add(_labelBack);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgDontShowMeAgain";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Dont Show Me Again";
            ((ISupportInitialize)(_pictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
