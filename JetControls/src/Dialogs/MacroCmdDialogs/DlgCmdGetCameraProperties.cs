/*
 * Builds the parameter dialog for a camera getter line. The command name is passed in by the
 * caller, and the base class parses the given line and variables. The one parameter added here is
 * a camera, chosen from the cameras of the given project.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one line of the camera getters (brightness, contrast, saturation): the camera.
    /// </summary>
    public class DlgCmdGetCameraProperties : MacroParameterDialogBase
    {
        public DlgCmdGetCameraProperties(string command, JVProjectItem project, string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(command, macroCommandLine, parameterAndLocalVariables)
        {
            // The camera choices are read from the project once, while the dialog is being
            // constructed.
            AddParameter("Camera:", MacroDialogChoices.Cameras(project));
        }
    }
}
