using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one SCALEOBJECT line: the object, the factor, and the point that keeps its place.
    /// The reference point is written unquoted, as the compiler reads it.
    /// </summary>
    public class DlgCmdScaleObject : MacroParameterDialogBase
    {
        public DlgCmdScaleObject(string macroCommandLine, JVProjectItem project, List<string> parameterAndLocalVariables)
            : base(ResMacros.SCALEOBJECT, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("Object:", MacroDialogChoices.Objects(project));
            AddParameter("Factor:");
            AddKeyword("Reference point:", new[] { "Top Left", "Top Right", "Bottom Right", "Bottom Left", "Center" });
        }
    }
}
