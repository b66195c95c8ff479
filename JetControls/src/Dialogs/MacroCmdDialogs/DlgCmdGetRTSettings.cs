/*
 * Builds the GETRTSETTING parameter dialog. The base class parses the given line and variables,
 * and the one parameter added here is chosen from an RTSettingsAccessPaths instance.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one GETRTSETTING line: the access path, as offered to SETRTSETTING.
    /// </summary>
    public class DlgCmdGetRTSettings : MacroParameterDialogBase
    {
        /// <summary>
        /// The command name is fixed to GETRTSETTING, so callers pass only the line and the
        /// variables.
        /// </summary>
        public DlgCmdGetRTSettings(string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(ResMacros.GETRTSETTING, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("Access path:", new RTSettingsAccessPaths());
        }
    }
}
