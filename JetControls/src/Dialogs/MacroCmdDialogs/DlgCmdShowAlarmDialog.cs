using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one SHOWALARMDIALOG line: whether the alarm dialog is shown modal or non-modal.
    /// </summary>
    public class DlgCmdShowAlarmDialog : MacroParameterDialogBase
    {
        public DlgCmdShowAlarmDialog(string macroCommandLine)
            : base(ResMacros.SHOWALARMDIALOG, macroCommandLine, null)
        {
            AddParameter("Dialog:", new[] { "Modal", "NotModal" });
        }
    }
}
