/*
 * Records one key combination for a caller. SetDefaultShortcut seeds both the default and the
 * created shortcut, and each non-modifier key pressed in the read-only text box replaces the
 * created one. The caller reads GetCreatedShortcut once ShortCutSelected fires. Both buttons hide
 * a top-level window before raising their event, so handlers already see it hidden.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.JVDotNetApplications.ShortCutSelection
{
    /// <summary>
    /// Small window that records a key combination typed into its text box. OK raises
    /// ShortCutSelected, Cancel raises ShortCutSelectionAborted; a top-level window hides itself
    /// afterwards.
    /// </summary>
    [ComVisible(false)]
    public class JVShortcutSelection : Form
    {
        private JVShortcut _defaultShortcut = new JVShortcut();
        private JVShortcut _createdShortcut = new JVShortcut();
        private TextBox _tbShortcut;
        private Button _btnOK;
        private Button _btnCancel;

        public event Action ShortCutSelected;
        public event Action ShortCutSelectionAborted;

        public JVShortcutSelection()
        {
            InitializeComponent();
        }

        public JVShortcut GetDefaultShortcut()
        {
            return _defaultShortcut;
        }

        public JVShortcut GetCreatedShortcut()
        {
            return _createdShortcut;
        }

        /// <summary>
        /// The preset is shown and also taken as the created shortcut until a key is typed.
        /// </summary>
        public void SetDefaultShortcut(JVShortcut shortcut)
        {
            // A null preset is replaced by a new JVShortcut, so the default is never null.
            _defaultShortcut = shortcut ?? new JVShortcut();
            _createdShortcut = _defaultShortcut.Clone();
            _tbShortcut.Text = _createdShortcut.ToString();
        }

        private void TbShortcutKeyDown(object sender, KeyEventArgs e)
        {
            // Suppressing the key press keeps it from reaching the box as typed input, so the box
            // only ever shows the formatted shortcut.
            e.Handled = true;
            e.SuppressKeyPress = true;

            // A modifier alone is no shortcut yet.
            if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.Menu)
            {
                return;
            }

            // KeyData carries the key together with its modifier flags, so Ctrl held with S gives
            // one combined shortcut. The default stays as it was set.
            _createdShortcut = new JVShortcut(e.KeyData);
            _tbShortcut.Text = _createdShortcut.ToString();
        }

        private void BtnOKClick(object sender, EventArgs e)
        {
            // A window embedded as a child control stays visible and leaves hiding to its host. In
            // both cases the event fires last.
            if (TopLevel)
            {
                Hide();
            }
            ShortCutSelected?.Invoke();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (TopLevel)
            {
                Hide();
            }
            ShortCutSelectionAborted?.Invoke();
        }

        private void InitializeComponent()
        {
            _tbShortcut = new TextBox();
            _btnOK = new Button();
            _btnCancel = new Button();
            SuspendLayout();
            // 
            // _tbShortcut
            // 
            _tbShortcut.Location = new Point(6, 6);
            _tbShortcut.Name = "_tbShortcut";
            _tbShortcut.ReadOnly = true;
            _tbShortcut.BackColor = SystemColors.Window;
            _tbShortcut.Size = new Size(188, 20);
            _tbShortcut.TabIndex = 0;
            _tbShortcut.KeyDown += TbShortcutKeyDown;
            // 
            // _btnOK
            // 
            _btnOK.Location = new Point(38, 32);
            _btnOK.Name = "_btnOK";
            _btnOK.Size = new Size(75, 23);
            _btnOK.TabIndex = 1;
            _btnOK.Text = "OK";
            _btnOK.Click += BtnOKClick;
            // 
            // _btnCancel
            // 
            _btnCancel.Location = new Point(119, 32);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.TabIndex = 2;
            _btnCancel.Text = "Cancel";
            _btnCancel.Click += BtnCancelClick;
            // 
            // JVShortcutSelection
            // 
            AcceptButton = _btnOK;
            CancelButton = _btnCancel;
            ClientSize = new Size(200, 61);
            Controls.Add(_tbShortcut);
            Controls.Add(_btnOK);
            Controls.Add(_btnCancel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "JVShortcutSelection";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Shortcut";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
