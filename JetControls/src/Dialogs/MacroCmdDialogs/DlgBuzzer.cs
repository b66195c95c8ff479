using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one SETBUZZER line: how long the buzzer sounds, optionally on which display.
    /// </summary>
    public class DlgBuzzer : MacroParameterDialogBase
    {
        public DlgBuzzer(string macroCommandLine, JVProjectItem project, string eventParameterOrExternVariables)
            : base(ResMacros.SETBUZZER, macroCommandLine, eventParameterOrExternVariables.FromStringToList())
        {
            AddParameter("Duration [ms]:", new[] { "100", "500", "1000" });
            AddDisplayParameter(project, eventParameterOrExternVariables);
        }
    }
}
