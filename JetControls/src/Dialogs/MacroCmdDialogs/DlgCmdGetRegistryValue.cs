/*
 * Builds the GETREGISTRYVALUE parameter dialog. The base class parses the given line and
 * variables, and the one parameter added here is chosen from a RegistryKeyForMacroCommandConfig
 * instance.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one GETREGISTRYVALUE line: the key, as offered to SETREGISTRYVALUE.
    /// </summary>
    public class DlgCmdGetRegistryValue : MacroParameterDialogBase
    {
        /// <summary>
        /// The command name is fixed to GETREGISTRYVALUE, so callers pass only the existing line
        /// and the variables.
        /// </summary>
        public DlgCmdGetRegistryValue(string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(ResMacros.GETREGISTRYVALUE, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("Registry key:", new RegistryKeyForMacroCommandConfig());
        }
    }
}
