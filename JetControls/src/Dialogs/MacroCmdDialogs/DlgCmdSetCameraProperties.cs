using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one line of the camera setters (brightness, contrast, saturation): the camera and
    /// the new value.
    /// </summary>
    public class DlgCmdSetCameraProperties : MacroParameterDialogBase
    {
        public DlgCmdSetCameraProperties(string command, JVProjectItem project, string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(command, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("Camera:", MacroDialogChoices.Cameras(project));
            AddParameter("Value:");
        }
    }
}
