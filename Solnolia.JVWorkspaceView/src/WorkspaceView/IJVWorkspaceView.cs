using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Workspace;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
    /// <summary>
    /// The workspace tree as a view of the controller (JVWorkspaceController.AddView); all its members are IJVView's.
    /// </summary>
    [ComVisible(false)]
    public interface IJVWorkspaceView : IJVView
    {
    }
}
