/*
 * Keeps the Dialog Properties tab in step with the alarm file. The combo box index chooses what is
 * edited: 0 is the modal alarm list, 1 is the non-modal alarm list and 2 is the alarm information
 * dialog. GetDialogFromIndex turns that index into an AlarmControl from Model.AlarmFile, and every
 * handler resolves it again on each call, so the combo box selection is the only state they share.
 * Choosing an entry loads the radio buttons, check box and size fields from that control, and the
 * change handlers of those fields write back into the same object. Index 2 has no AlarmControl, so
 * it reads and writes AlarmFile.EventInformationSize directly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;

namespace Solnolia.Controls.UserControls.AlarmService
{
    public partial class AlarmCtrl
    {
        private void TabPageEventDialogEnter(object sender, EventArgs e)
        {
            // SelectedIndex is -1 until something is chosen. Setting it to 0 raises
            // SelectedIndexChanged, which loads the modal list's settings into the controls. A
            // selection made earlier is kept on later visits to the tab.
            if (comboBoxEventList.SelectedIndex < 0)
            {
                // Selecting the item from the combo box will fill the item
                comboBoxEventList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Opens the column editor for the list chosen in the combo box. Index 2, no selection or a
        /// missing model all give null, and then no dialog opens.
        /// </summary>
        private void ButtonSelectColumnsClick(object sender, EventArgs e)
        {
            var dlg = GetDialogFromIndex(comboBoxEventList.SelectedIndex);
            if (dlg == null)
                return;
            ShowColumnsDialog(dlg);
        }

        /// <summary>
        /// Edits the columns of an alarm control in a modal dialog. The dialog works on clones of
        /// the columns, so cancelling leaves alarmControl.Columns untouched, and the edited columns
        /// are applied only on OK.
        /// </summary>
        private void ShowColumnsDialog(AlarmControl alarmControl)
        {
            // Runs before the columns are cloned, so whatever it adds to Columns is part of what
            // the dialog shows.
            alarmControl.ExtendListWithDefaultColumns();
            var columnDlg = new DlgAlarmControlColumns
                                {
                                    Columns = alarmControl.Columns.Select(col => col.Clone()).ToList(),
                                    Project = alarmControl.AlarmServiceFile.Project
                                };

            if (columnDlg.ShowDialog(this) != DialogResult.OK)
                return;
            alarmControl.SetColumns(columnDlg.Columns);
            // The file is marked modified only when the dialog reports a change, so pressing OK
            // without editing leaves the modified flag as it was.
            if (columnDlg.ColumnsModified)
                alarmControl.AlarmServiceFile.Modified = true;
            // When the control is backed by an object pool object, the new column set is
            // serialized to XML and stored on that object as well, so both hold the same columns.
            if (alarmControl.ObjectPoolObject != null)
                alarmControl.ObjectPoolObject.SetColumnsXml(alarmControl.CreateColumnXmlElement().ToString());
        }

        #region used by ComboBoxEventListSelectedIndexChanged

        /// <summary>
        /// Turns a combo box index into the alarm list it configures: 0 gives ModalAlarmList and 1
        /// gives NonModalAlarmList. Any other index, including 2 for the alarm information dialog
        /// and -1 for no selection, returns null, as does a missing model or alarm file. Callers
        /// check for null to branch into the index-2 path.
        /// </summary>
        private AlarmControl GetDialogFromIndex(int selectedComboBoxDlgIndex)
        {
            if (Model == null)
                return null;
            if (Model.AlarmFile == null)
                return null;
            switch (selectedComboBoxDlgIndex)
            {
                case 0:
                    return Model.AlarmFile.ModalAlarmList;
                case 1:
                    return Model.AlarmFile.NonModalAlarmList;
                default:
                    return null;
            }
        }
        #endregion used by ComboBoxEventListSelectedIndexChanged

        /// <summary>
        /// Fills the Dialog Properties controls from the dialog chosen in the combo box.
        /// </summary>
        private void ComboBoxEventListSelectedIndexChanged(object sender, EventArgs e)
        {
            var dlg = GetDialogFromIndex(comboBoxEventList.SelectedIndex);
            if (dlg == null)
            {
                // Index 2 has no list settings, so the Logic group is hidden and only the size
                // fields are filled from EventInformationSize. When a value changes, its
                // ValueChanged handler writes the same size back. The stored size must lie inside
                // the 10 to 10000 range set on both fields, because NumericUpDown rejects values
                // outside Minimum and Maximum.
                if (comboBoxEventList.SelectedIndex == 2)
                {
                    groupBoxListHandling.Hide();
                    numericUpDownWidth.Value = Model.AlarmFile.EventInformationSize.Width;
                    numericUpDownHeigth.Value = Model.AlarmFile.EventInformationSize.Height;
                }
                else
                {
                    // In the other null cases (no model, no alarm file or no selection) the whole
                    // options panel is disabled instead of only the Logic group being hidden.
                    panelListOptions.Enabled = false;
                }
                return;
            }
            // Turns back on what the null paths may have disabled or hidden before the list values
            // are loaded.
            panelListOptions.Enabled = true;
            groupBoxListHandling.Show();
            // Changing radioButtonStateList.Checked raises RadioButtonStateListCheckedChanged,
            // which writes the matching type back into dlg. Control types other than these two
            // leave both buttons as they were.
            switch (dlg.ControlType)
            {
                case AlarmControlType.EventList:
                    radioButtonHistoryList.Checked = true;
                    radioButtonStateList.Checked = false;
                    break;
                case AlarmControlType.StateList:
                    radioButtonHistoryList.Checked = false;
                    radioButtonStateList.Checked = true;
                    break;
            }
            checkBoxShowInactiveEvents.Checked = dlg.ShowInactiveEvents;
            // Only AlarmControlProperties carries a size. For any other AlarmControl the width and
            // height fields keep their previous values.
            var alarmControlProperties = dlg as AlarmControlProperties;
            if (alarmControlProperties != null)
            {
                numericUpDownWidth.Value = alarmControlProperties.Size.Width;
                numericUpDownHeigth.Value = alarmControlProperties.Size.Height;
            }
        }

        /// <summary>
        /// This handler is wired only to the state list button. Because both radio buttons sit in
        /// the same group box, checking the history button unchecks this one, so the event still
        /// fires. If neither button is checked, the type is left unchanged.
        /// </summary>
        private void RadioButtonStateListCheckedChanged(object sender, EventArgs e)
        {
            var dlg = GetDialogFromIndex(comboBoxEventList.SelectedIndex);
            if (dlg == null)
                return;
            if (radioButtonStateList.Checked)
                dlg.ControlType = AlarmControlType.StateList;
            else if (radioButtonHistoryList.Checked)
                dlg.ControlType = AlarmControlType.EventList;
        }

        /// <summary>
        /// Writes the check box state straight into the selected list. Nothing happens for index 2
        /// or when there is no selection.
        /// </summary>
        private void CheckBoxShowInactiveEventsCheckedChanged(object sender, EventArgs e)
        {
            var dlg = GetDialogFromIndex(comboBoxEventList.SelectedIndex);
            if (dlg == null)
                return;
            dlg.ShowInactiveEvents = checkBoxShowInactiveEvents.Checked;
        }

        /// <summary>
        /// Stores a new width and keeps the current height, replacing Size as a whole. The target
        /// is EventInformationSize for index 2, otherwise the selected AlarmControlProperties.
        /// Example: a size of 400x300 with the width field set to 500 becomes 500x300.
        /// </summary>
        private void NumericUpDownWidthValueChanged(object sender, EventArgs e)
        {
            var alarmControl = GetDialogFromIndex(comboBoxEventList.SelectedIndex);
            if (alarmControl == null)
            {
                // Index: 2 = Alarminformation
                if (comboBoxEventList.SelectedIndex == 2)
                {
                    // The decimal is cast to int. The field shows no decimal places, so no
                    // fraction is lost.
                    Model.AlarmFile.EventInformationSize = new System.Drawing.Size((int) numericUpDownWidth.Value,
                                                                                   Model.AlarmFile.EventInformationSize.
                                                                                       Height);
                }
                return;
            }
            var dlg = alarmControl as AlarmControlProperties;
            if (dlg != null)
            {
                dlg.Size = new System.Drawing.Size((int) numericUpDownWidth.Value, dlg.Size.Height);
            }
        }

        /// <summary>
        /// Works like the width handler but keeps the width and replaces the height. The target is
        /// EventInformationSize for index 2, otherwise the selected AlarmControlProperties.
        /// </summary>
        private void NumericUpDownHeigthValueChanged(object sender, EventArgs e)
        {
            var alarmControl = GetDialogFromIndex(comboBoxEventList.SelectedIndex);
            if (alarmControl == null)
            {
                // Index: 2 = Alarminformation
                if (comboBoxEventList.SelectedIndex == 2)
                {
                    Model.AlarmFile.EventInformationSize = new System.Drawing.Size(Model.AlarmFile.EventInformationSize.Width,
                                                                                   (int) numericUpDownHeigth.Value);
                }
                return;
            }

            var dlg = alarmControl as AlarmControlProperties;
            if (dlg != null)
            {
                dlg.Size = new System.Drawing.Size(dlg.Size.Width, (int) numericUpDownHeigth.Value);
            }
        }
    }
}
