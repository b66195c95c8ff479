/*
 * Builds the MESSAGEBOX parameter dialog from five parameters, added in this order: two free-text
 * fields, two fixed choice lists, then a display parameter that depends on the project.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one MESSAGEBOX line: text, caption, buttons and icon, and optionally the display.
    /// </summary>
    public class DlgCmdMessageBox : MacroParameterDialogBase
    {
        public DlgCmdMessageBox(string macroCommandLine, List<string> parameterAndLocalVariables, JVProjectItem project, string eventParameterOrExternVariables)
            : base(ResMacros.MESSAGEBOX, macroCommandLine, parameterAndLocalVariables)
        {
            // Text and caption take no choice list, so any value may be typed.
            AddParameter("Text:");
            AddParameter("Caption:");
            // Buttons and icons are offered as fixed string lists and are not read from the
            // project.
            AddParameter("Buttons:", new[] { "OK", "OKCancel", "YesNo", "YesNoCancel" });
            AddParameter("Icon:", new[] { "None", "Information", "Warning", "Error" });
            // The display parameter is the only one built from the project and the event parameter
            // or extern variable string.
            AddDisplayParameter(project, eventParameterOrExternVariables);
        }
    }
}
