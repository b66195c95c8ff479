using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one ZOOM line: the factor, a number or the words In and Out, and optionally the
    /// display.
    /// </summary>
    public class DlgCmdZoom : MacroParameterDialogBase
    {
        public DlgCmdZoom(string macroCommandLine, JVProjectItem project, string eventParameterOrExternVariables)
            : base(ResMacros.ZOOM, macroCommandLine, eventParameterOrExternVariables.FromStringToList())
        {
            AddParameter("Factor:", new[] { "In", "Out" });
            AddDisplayParameter(project, eventParameterOrExternVariables);
        }
    }
}
