using System;

namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    /// <summary>
    /// Event data of Model.OnCloseWorkspace: why the workspace is closed.
    /// </summary>
    public class WorkspaceCloseEventArgs : EventArgs
    {
        public WorkspaceCloseEventArgs(WorkspaceCloseForReason reason)
        {
            WorkspaceCloseForReason = reason;
        }

        public WorkspaceCloseForReason WorkspaceCloseForReason { get; private set; }
    }
}
