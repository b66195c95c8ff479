/*
 * Builds the SCROLL parameter dialog from a fixed list of directions and a display parameter.
 */
using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one SCROLL line: the direction, and optionally the display.
    /// </summary>
    public class DlgCmdScroll : MacroParameterDialogBase
    {
        /// <summary>
        /// No separate variable list is taken here. The base class gets the event parameter or
        /// extern variable string converted to a list, and the same string goes to the display
        /// parameter.
        /// </summary>
        public DlgCmdScroll(string macroCommandLine, JVProjectItem project, string eventParameterOrExternVariables)
            : base(ResMacros.SCROLL, macroCommandLine, eventParameterOrExternVariables.FromStringToList())
        {
            // "None" is offered as a direction alongside the four real ones.
            AddParameter("Direction:", new[] { "Up", "Right", "Down", "Left", "None" });
            AddDisplayParameter(project, eventParameterOrExternVariables);
        }
    }
}
