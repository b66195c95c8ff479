using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Picks the display parameter of a command that has no other parameter; Result is the text
    /// to put between the command's parentheses.
    /// </summary>
    public class DlgSelectDisplayType : MacroParameterDialogBase
    {
        public DlgSelectDisplayType(string command, string macroCommandLine, JVProjectItem project, string eventParameterOrExternVariables)
            : base(command, macroCommandLine, null)
        {
            AddDisplayParameter(project, eventParameterOrExternVariables);
        }

        /// <summary>
        /// The text between the parentheses of the built line; empty for the command's own
        /// display.
        /// </summary>
        public string Result
        {
            get
            {
                string line = MacroCommandLine;
                int open = line.IndexOf('(');
                int close = line.LastIndexOf(')');
                return open >= 0 && close > open ? line.Substring(open + 1, close - open - 1) : string.Empty;
            }
        }
    }
}
