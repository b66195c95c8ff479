using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one READTAG line on platforms without STX variables: the tag, and whether it is read
    /// asynchronously and with notification.
    /// </summary>
    public class DlgSelectReadTag : MacroParameterDialogBase
    {
        public DlgSelectReadTag(string macroCommandLine, JVProjectItem project, JVFileItem mask)
            : base(ResMacros.READTAG, macroCommandLine, null)
        {
            AddParameter("Tag:", MacroDialogChoices.Tags(project, mask));
            AddFlag("Asynchronous");
            AddFlag("Notify");
        }
    }
}
