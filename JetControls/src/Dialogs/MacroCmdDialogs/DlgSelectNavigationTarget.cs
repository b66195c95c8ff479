using System.Collections.Generic;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one NAVIGATE line: the page to change to, given by its path below the project's
    /// page folders, and optionally the display.
    /// </summary>
    public class DlgSelectNavigationTarget : MacroParameterDialogBase
    {
        public DlgSelectNavigationTarget(string macroCommandLine, JVFileItem mask, List<string> parameterAndLocalVariables,
                                         JVProjectItem project, string currentEventName, string eventParameterOrExternVariables)
            : base(ResMacros.NAVIGATE, macroCommandLine, parameterAndLocalVariables)
        {
            if (!string.IsNullOrEmpty(currentEventName))
            {
                Text = ResMacros.NAVIGATE + " - " + currentEventName;
            }
            AddParameter("Page:", MacroDialogChoices.Masks(project));
            AddDisplayParameter(project, eventParameterOrExternVariables);
        }
    }
}
