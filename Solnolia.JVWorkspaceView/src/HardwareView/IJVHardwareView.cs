using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Workspace;

namespace Solnolia.JVWorkspaceView.HardwareView
{
    /// <summary>
    /// The hardware tree as a view of the controller (JVWorkspaceController.AddView); all its members are IJVView's.
    /// </summary>
    [ComVisible(false)]
    public interface IJVHardwareView : IJVView
    {
    }
}
