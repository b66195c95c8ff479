using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one SETFOCUS line: the object, as "id - name", that gets the input focus.
    /// </summary>
    public class DlgCmdSetFocus : MacroParameterDialogBase
    {
        public DlgCmdSetFocus(string macroCommandLine, JVProjectItem project, List<string> parameterAndLocalVariables)
            : base(ResMacros.SETFOCUS, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("Object:", MacroDialogChoices.Objects(project));
        }
    }
}
