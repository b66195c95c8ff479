using System.Collections.Generic;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one WRITETAG line on platforms without STX variables: the tag, the value, and whether
    /// it is written asynchronously.
    /// </summary>
    public class DlgSelectWriteTag : MacroParameterDialogBase
    {
        public DlgSelectWriteTag(string macroCommandLine, List<string> parameterAndLocalVariables, JVProjectItem project, JVFileItem mask)
            : base(ResMacros.WRITETAG, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("Tag:", MacroDialogChoices.Tags(project, mask));
            AddParameter("Value:");
            AddFlag("Asynchronous");
        }
    }
}
