/*
 * Extends the variable-setting command dialog with a display drop-down in a new row below the
 * existing controls. The constructor enlarges the form, adds the label and combo box, and
 * preselects the display from the second argument of the existing line. On closing with OK,
 * OnFormClosing appends the chosen display to the command that the base dialog built in
 * m_ReturnValue, before the base class handles the closing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// DlgSetCmdVariable with the display parameter of multi-display platforms as a second
    /// argument, left out when empty: Command(value[, display]).
    /// </summary>
    public class DlgSetCmdVariableWithDisplay : DlgSetCmdVariable
    {
        /// <summary>
        /// Guards the rewrite so that a second closing event cannot append the display twice.
        /// </summary>
        private bool _displayAdded;
        private readonly ComboBox _comboBoxDisplay = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Width = 200 };

        public DlgSetCmdVariableWithDisplay(string sMacroCommand, JVProjectItem project, string sCommandLine,
                                            List<string> localVariables, string sEventParameterOrExternVariables)
            : base(sMacroCommand, project, sCommandLine, localVariables)
        {
            // The form grows by one row below the existing controls, which keep their size.
            var anchors = new Dictionary<Control, AnchorStyles>();
            // Without clearing Bottom, a control anchored top and bottom would stretch by the
            // added 30 pixels, and one anchored only at the bottom would move down.
            foreach (Control control in Controls)
            {
                anchors[control] = control.Anchor;
                control.Anchor &= ~AnchorStyles.Bottom;
            }
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + 30);
            foreach (var pair in anchors)
            {
                // The original anchors are restored after the resize, so later resizing by the
                // user behaves as before.
                pair.Key.Anchor = pair.Value;
            }

            // Both new controls are placed relative to the enlarged client height and anchored
            // bottom-left, so they stay in the new bottom row.
            var label = new Label { Text = "Display:", AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Location = new Point(12, ClientSize.Height - 27) };
            _comboBoxDisplay.Location = new Point(70, ClientSize.Height - 30);
            Controls.Add(label);
            Controls.Add(_comboBoxDisplay);

            // A null line is treated as empty. A second argument, if there is one, is passed as
            // the display to preselect; otherwise an empty string is passed.
            string[] parameters = MacroParameterDialogBase.SplitParameters(sCommandLine ?? string.Empty);
            DisplayComboboxHelper.Load(_comboBoxDisplay, parameters.Length > 1 ? parameters[1] : string.Empty, sEventParameterOrExternVariables, project);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            string display = DisplayComboboxHelper.Save(_comboBoxDisplay, m_ProjectItem);
            // Example: m_ReturnValue "Cmd(5)" with display "D2" becomes "Cmd(5, D2)". An empty
            // display, a result other than OK, or a value not ending in ')' leaves it unchanged.
            if (!_displayAdded && DialogResult == DialogResult.OK && display.Length > 0 && m_ReturnValue.EndsWith(")"))
            {
                _displayAdded = true;
                m_ReturnValue = m_ReturnValue.Substring(0, m_ReturnValue.Length - 1) + ", " + display + ")";
            }
            // The base call comes after the rewrite, so the base closing logic already sees the
            // value with the display.
            base.OnFormClosing(e);
        }
    }
}
