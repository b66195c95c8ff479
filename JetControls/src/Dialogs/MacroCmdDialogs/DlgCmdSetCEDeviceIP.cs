using System.Collections.Generic;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one SETCEDEVICEIP line: the new IP address of the device.
    /// </summary>
    public class DlgCmdSetCEDeviceIP : MacroParameterDialogBase
    {
        public DlgCmdSetCEDeviceIP(string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(ResMacros.SETCEDEVICEIP, macroCommandLine, parameterAndLocalVariables)
        {
            AddParameter("IP address:");
        }
    }
}
