/*
 * Handlers for the Service Properties tab copy each control's value into _alarmServiceFile.Service
 * as soon as the user changes it. Paired controls work together: a check box stores its flag and
 * sets whether its numeric input is enabled, and the numeric input stores its value. Every handler
 * except ButtonLogColumnsClick returns early when _alarmServiceFile is null. Numeric values are
 * capped before conversion to uint, so the inputs' 2^32 maximum never causes an exception.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs.AlarmService;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;

namespace Solnolia.Controls.UserControls.AlarmService
{
    public partial class AlarmCtrl
    {
        /// <summary>
        /// Each handler writes through to the service settings and enables its value input only
        /// while the option is checked.
        /// </summary>
        private void CheckBoxFixedInternalBufferCheckedChanged(object sender, EventArgs e)
        {
            // With no file loaded, nothing changes, not even the Enabled state of the numeric
            // input.
            if (_alarmServiceFile == null)
                return;
            _alarmServiceFile.Service.UseFixedInternalBufferSize = checkBoxFixedInternalBuffer.Checked;
            // Unchecking only disables the input; FixedInternalBufferSize keeps its last stored
            // value.
            numericUpDownInternalBufferSize.Enabled = checkBoxFixedInternalBuffer.Checked;
        }

        private void NumericUpDownInternalBufferSizeValueChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            // Convert.ToUInt32 throws for values outside the uint range; the input's maximum of
            // 2^32 is one above that range, so the value is capped at uint.MaxValue first.
            _alarmServiceFile.Service.FixedInternalBufferSize = Convert.ToUInt32(Math.Min(numericUpDownInternalBufferSize.Value, uint.MaxValue));
        }

        private void CheckBoxLogEventsCheckedChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            // Logging enables the path box and the Columns button together; the buffer, interval
            // and size options keep their own Enabled state.
            _alarmServiceFile.Service.LogEvents = checkBoxLogEvents.Checked;
            textBoxEventFilePath.Enabled = checkBoxLogEvents.Checked;
            buttonLogColumns.Enabled = checkBoxLogEvents.Checked;
        }

        private void TextBoxEventFilePathTextChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            // This runs on every TextChanged, so each keystroke stores the partial path; the path
            // is not checked here.
            _alarmServiceFile.Service.EventLoggingFilePath = textBoxEventFilePath.Text;
        }
        /// <summary>
        /// The dialog edits clones, so cancelling leaves the columns unchanged. Default columns are
        /// added first so every column can be picked.
        /// </summary>
        private void ButtonLogColumnsClick(object sender, EventArgs e)
        {
            // There is no null check on _alarmServiceFile in this handler, so a file must be
            // loaded whenever this button can be clicked.
            _alarmServiceFile.Service.LogAlarmProperties.ExtendListWithDefaultColumns();

            var columnDlg = new DlgAlarmControlColumns
                                {
                                    Project = _alarmServiceFile.Project,
                                    Columns = _alarmServiceFile.Service.LogAlarmProperties.EnumerateColumns.Select(col => col.Clone()).ToList(),
                                    HideHAlignColumn = true,
                                    HideWidthColumn = true
                                };
            if (columnDlg.ShowDialog(this) != DialogResult.OK)
                return;
            // SetColumns runs on every OK, even if nothing was changed; Modified is set only when
            // the dialog reports a change.
            _alarmServiceFile.Service.LogAlarmProperties.SetColumns(columnDlg.Columns);
            if (columnDlg.ColumnsModified)
                _alarmServiceFile.Modified = true;
        }
        private void CheckBoxUseWriteBufferCheckedChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            _alarmServiceFile.Service.UseWriteBufferSize = checkBoxUseWriteBuffer.Checked;
            // As with the internal buffer, unchecking leaves WriteBufferSize as it was.
            numericUpDownWriteBufferSize.Enabled = checkBoxUseWriteBuffer.Checked;
        }

        private void NumericUpDownWriteBufferSizeValueChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            _alarmServiceFile.Service.WriteBufferSize = Convert.ToUInt32(Math.Min(numericUpDownWriteBufferSize.Value, uint.MaxValue));
        }

        private void CheckBoxTimeIntervalCheckedChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            _alarmServiceFile.Service.UseTimeInterval = checkBoxTimeInterval.Checked;
            numericUpDownTimeInterval.Enabled = checkBoxTimeInterval.Checked;
        }

        private void NumericUpDownTimeIntervalValueChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            // For example, the maximum input of 4,294,967,296 is stored as 4,294,967,295; the
            // designer default is 360.
            _alarmServiceFile.Service.TimeInterval = Convert.ToUInt32(Math.Min(numericUpDownTimeInterval.Value, uint.MaxValue));
        }


        /// <summary>
        /// Multiple log files can be chosen only together with a maximum file size.
        /// </summary>
        private void CheckBoxMaxFilesizeCheckedChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            _alarmServiceFile.Service.UseMaxFileSize = checkBoxMaxFilesize.Checked;
            numericUpDownMaxFileSize.Enabled = checkBoxMaxFilesize.Checked;
            // Unchecking disables the multiple-files box but does not clear AllowMultipleLogFiles.
            checkBoxAllowMultipleFiles.Enabled = checkBoxMaxFilesize.Checked;
        }

        private void NumericUpDownMaxFileSizeValueChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            // The value is stored as shown, in the KB named by the check box label; the spinner
            // steps by 256 and starts at 1024.
            _alarmServiceFile.Service.MaxFileSize = Convert.ToUInt32(Math.Min(numericUpDownMaxFileSize.Value, uint.MaxValue));
        }

        private void CheckBoxAllowMultipleFilesCheckedChanged(object sender, EventArgs e)
        {
            if (_alarmServiceFile == null)
                return;
            // This flag is written whatever the state of the max-file-size option.
            _alarmServiceFile.Service.AllowMultipleLogFiles = checkBoxAllowMultipleFiles.Checked;
        }
    }
}
