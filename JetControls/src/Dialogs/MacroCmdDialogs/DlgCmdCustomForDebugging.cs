using System.Collections.Generic;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits a command line as free text, for commands that have no dialog of their own.
    /// </summary>
    public class DlgCmdCustomForDebugging : MacroParameterDialogBase
    {
        private readonly TextBox _textBoxCommandLine = new TextBox { Width = 200 };

        public DlgCmdCustomForDebugging(string command, JVProjectItem project, string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(command, macroCommandLine, parameterAndLocalVariables)
        {
            _textBoxCommandLine.Text = string.IsNullOrEmpty(MacroCommandLine) ? command + "()" : MacroCommandLine;
            AddRow("Command line:", _textBoxCommandLine, () => _textBoxCommandLine.Text);
        }

        protected override string BuildCommandLine()
        {
            return _textBoxCommandLine.Text.Trim();
        }
    }
}
