using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable
{
    /// <summary>
    /// Picks one variable of the project's object pool. Entries and the result read
    /// "id - name", the form in which variables are referenced.
    /// </summary>
    public class SelectDynVariableUserControl : UserControl
    {
        private readonly TextBox _textBoxFilter = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox _listBoxVariables = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        private readonly string[] _entries;
        private readonly bool _closeOnChoice;

        /// <param name="closeOnChoice">True in a drop-down: a double click or Enter takes the
        /// variable and ends the picker; otherwise the hosting dialog takes the selection.</param>
        public SelectDynVariableUserControl(JVProjectItem project, JVFileItem mask, string currentValue, bool closeOnChoice)
        {
            Mask = mask;
            _closeOnChoice = closeOnChoice;
            _entries = project == null || project.ObjectPool == null
                ? new string[0]
                : project.ObjectPool.GetAllVariables()
                         .Select(item => string.Format(CultureInfo.InvariantCulture, "{0} - {1}", item.ObjectId, item.Name))
                         .ToArray();

            Controls.Add(_listBoxVariables);
            Controls.Add(_textBoxFilter);
            Size = new Size(250, 250);

            _textBoxFilter.TextChanged += (s, e) => FillList();
            _listBoxVariables.DoubleClick += (s, e) => TakeSelection();
            _listBoxVariables.SelectedIndexChanged += (s, e) =>
            {
                if (!_closeOnChoice) RetDialogParam = _listBoxVariables.SelectedItem as string;
            };
            FillList();

            // The current value is matched by its object id, the part before " - ".
            string currentId = (currentValue ?? string.Empty).Split('-')[0].Trim();
            if (currentId.Length > 0)
            {
                _listBoxVariables.SelectedItem = _entries.FirstOrDefault(entry => entry.Split('-')[0].Trim() == currentId);
            }
        }

        public event EventHandler UserTakenAction;

        public JVFileItem Mask { get; private set; }

        /// <summary>
        /// The chosen "id - name", or null when nothing was taken.
        /// </summary>
        public string RetDialogParam { get; private set; }

        private void FillList()
        {
            string filter = _textBoxFilter.Text.Trim();
            _listBoxVariables.BeginUpdate();
            _listBoxVariables.Items.Clear();
            foreach (var entry in _entries.Where(entry => entry.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                _listBoxVariables.Items.Add(entry);
            }
            _listBoxVariables.EndUpdate();
        }

        private void TakeSelection()
        {
            if (_listBoxVariables.SelectedItem == null)
            {
                return;
            }
            RetDialogParam = (string)_listBoxVariables.SelectedItem;
            UserTakenAction?.Invoke(this, EventArgs.Empty);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (_closeOnChoice && keyData == Keys.Enter)
            {
                TakeSelection();
                return true;
            }
            if (_closeOnChoice && keyData == Keys.Escape)
            {
                RetDialogParam = null;
                UserTakenAction?.Invoke(this, EventArgs.Empty);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
    }
}
