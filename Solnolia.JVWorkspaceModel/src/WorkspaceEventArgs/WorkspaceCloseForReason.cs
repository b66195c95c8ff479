/*
 * Reasons a workspace is closed, numbered 0 to 5 in declared order.
 */
namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    public enum WorkspaceCloseForReason
    {
        OpenNew,
        ClosedNormal,
        LoadError,
        Canceled,
        ExitJetVisual,
        SwitchWorkspace
    }
}
