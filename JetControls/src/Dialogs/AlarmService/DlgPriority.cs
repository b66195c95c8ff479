using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    /// <summary>
    /// Edits one priority in place on OK: number, name and description. The number must not be
    /// used by another priority of the list.
    /// </summary>
    [ComVisible(false)]
    public class DlgPriority : StorableForm
    {
        private readonly IList<Priority> _list;
        private readonly Priority _priority;
        private readonly NumericUpDown _numericPrio = new NumericUpDown { Location = new Point(90, 12), Width = 80, Maximum = uint.MaxValue };
        private readonly TextBox _textBoxName = new TextBox { Location = new Point(90, 40), Width = 230 };
        private readonly TextBox _textBoxDescription = new TextBox { Location = new Point(90, 68), Width = 230 };

        public DlgPriority(IList<Priority> list, Priority priority)
        {
            _list = list;
            _priority = priority;
            Controls.Add(new Label { Text = "Priority:", Location = new Point(12, 15), AutoSize = true });
            Controls.Add(new Label { Text = "Name:", Location = new Point(12, 43), AutoSize = true });
            Controls.Add(new Label { Text = "Description:", Location = new Point(12, 71), AutoSize = true });
            Controls.AddRange(new Control[] { _numericPrio, _textBoxName, _textBoxDescription });
            var buttonOK = new Button { Text = "&OK", Location = new Point(164, 102) };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 102) };
            buttonOK.Click += OnButtonOKClick;
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(334, 137);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Priority";

            _numericPrio.Value = priority.Prio;
            _textBoxName.Text = priority.Name;
            _textBoxDescription.Text = priority.Description;
        }

        private void OnButtonOKClick(object sender, EventArgs e)
        {
            uint prio = (uint)_numericPrio.Value;
            if (_list != null && _list.Any(other => !ReferenceEquals(other, _priority) && other.Prio == prio))
            {
                MessageBox.Show(this, string.Format(CultureInfo.CurrentCulture, "The priority {0} is already used.", prio), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            _priority.Prio = prio;
            _priority.Name = _textBoxName.Text.Trim();
            _priority.Description = _textBoxDescription.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
