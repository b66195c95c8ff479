/*
 * Base form for macro command dialogs that holds the command line being built and the names of
 * parameters and local variables. Derived dialogs select saved values in combo boxes and append
 * each argument through AddParamToMacroLine, which writes known names as they are and quotes
 * anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.Common.Contracts;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    public class MacroCommandDialogBase : StorableForm
    {
        /// <summary>
        /// Returns a new array of space and double quote on each call, so a caller that changes it
        /// does not affect others.
        /// </summary>
        public static char[] CharsToTrim { get { return new[] {' ', '\"'}; } }

        public MacroCommandDialogBase(string macroCommandLine, List<string> parameterAndLocalVariables)
        {
            ParameterAndLocalVariables = parameterAndLocalVariables;
            MacroCommandLine = macroCommandLine;
        }

        private MacroCommandDialogBase() { }

        public List<string> ParameterAndLocalVariables { get; set; }
        public string MacroCommandLine { get; protected set; }

        /// <summary>
        /// Only an item that equals the text, ignoring case, is selected, so "ab" does not pick item
        /// "abc". Text that matches no item is written as free text.
        /// </summary>
        protected void SetParameterInComboBox(ComboBox comboBox, string param)
        {
            var searchIndex = comboBox.FindStringExact(param);
            if (searchIndex >= 0)
                comboBox.SelectedIndex = searchIndex;
            else
            {
                comboBox.Text = param;
            }
        }

        protected void AddParamToMacroLine(string param)
        {
            // The list must be set first. The match is case-sensitive: with "count" in the list,
            // count is appended bare, while Count or 5 becomes "Count" or "5".
            if (ParameterAndLocalVariables.Contains(param))
            {
                MacroCommandLine += param;
            }
            else
            {
                MacroCommandLine += "\"" + param + "\"";
            }
        }
    }
}
