using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.ValueItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    /// <summary>
    /// Edits the columns of an alarm list: which are shown, their order, header, alignment and
    /// width. The columns are changed only on OK; ColumnsModified tells whether anything changed.
    /// </summary>
    [ComVisible(false)]
    public class DlgAlarmControlColumns : StorableForm
    {
        private readonly DataGridView _grid = new DataGridView
        {
            Location = new Point(12, 12),
            Size = new Size(470, 250),
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false
        };
        private readonly DataGridViewTextBoxColumn _columnWidth = new DataGridViewTextBoxColumn { HeaderText = "Width", Width = 60 };
        private readonly DataGridViewComboBoxColumn _columnAlign = new DataGridViewComboBoxColumn { HeaderText = "Alignment", Width = 80, DataSource = Enum.GetValues(typeof(HorizontalAlignment)) };

        public DlgAlarmControlColumns()
        {
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Show", Width = 45 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Column", ReadOnly = true, Width = 120 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Header", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            _grid.Columns.Add(_columnAlign);
            _grid.Columns.Add(_columnWidth);

            var buttonUp = new Button { Text = "Up", Location = new Point(12, 270), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            var buttonDown = new Button { Text = "Down", Location = new Point(93, 270), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            var buttonOK = new Button { Text = "&OK", Location = new Point(326, 270), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Location = new Point(407, 270), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { _grid, buttonUp, buttonDown, buttonOK, buttonCancel });
            buttonUp.Click += (s, e) => MoveSelectedRow(-1);
            buttonDown.Click += (s, e) => MoveSelectedRow(1);
            buttonOK.Click += OnButtonOKClick;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(494, 305);
            MinimizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "Columns";
        }

        public List<AlarmControlColumn> Columns { get; set; }

        public JVProjectItem Project { get; set; }

        public bool HideHAlignColumn { get; set; }

        public bool HideWidthColumn { get; set; }

        public bool ColumnsModified { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            _columnAlign.Visible = !HideHAlignColumn;
            _columnWidth.Visible = !HideWidthColumn;
            foreach (AlarmControlColumn column in Columns ?? new List<AlarmControlColumn>())
            {
                int row = _grid.Rows.Add(column.Activated, column.TypeName, Convert.ToString(column.Header), column.HorizontalAlign, column.Width.ToString(CultureInfo.InvariantCulture));
                _grid.Rows[row].Tag = column;
            }
            base.OnLoad(e);
        }

        private void MoveSelectedRow(int offset)
        {
            if (_grid.SelectedRows.Count == 0)
            {
                return;
            }
            DataGridViewRow row = _grid.SelectedRows[0];
            int index = row.Index + offset;
            if (index < 0 || index >= _grid.Rows.Count)
            {
                return;
            }
            _grid.Rows.Remove(row);
            _grid.Rows.Insert(index, row);
            row.Selected = true;
        }

        private void OnButtonOKClick(object sender, EventArgs e)
        {
            _grid.EndEdit();
            var columns = new List<AlarmControlColumn>();
            foreach (DataGridViewRow row in _grid.Rows)
            {
                var column = (AlarmControlColumn)row.Tag;
                uint width;
                if (!uint.TryParse(Convert.ToString(row.Cells[4].Value), NumberStyles.None, CultureInfo.InvariantCulture, out width))
                {
                    MessageBox.Show(this, "The width must be a positive number.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                bool activated = Convert.ToBoolean(row.Cells[0].Value);
                string header = Convert.ToString(row.Cells[2].Value);
                var align = (HorizontalAlignment)row.Cells[3].Value;
                ColumnsModified |= activated != column.Activated || header != Convert.ToString(column.Header)
                                   || align != column.HorizontalAlign || width != column.Width;
                column.Activated = activated;
                if (header != Convert.ToString(column.Header))
                {
                    column.Header = new StringValue(Project) { Text = header };
                }
                column.HorizontalAlign = align;
                column.Width = width;
                columns.Add(column);
            }
            ColumnsModified |= columns.Where((column, index) => !ReferenceEquals(column, Columns[index])).Any();
            Columns = columns;
            DialogResult = DialogResult.OK;
        }
    }
}
