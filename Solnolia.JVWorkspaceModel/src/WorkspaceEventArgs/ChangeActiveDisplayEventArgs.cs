using System;
using Solnolia.JVWorkspaceModel.Hardware;

namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    /// <summary>
    /// Event data of JVDisplayListItem.ActiveDisplayChanged: the display before and after the change.
    /// </summary>
    public class ChangeActiveDisplayEventArgs : EventArgs
    {
        public ChangeActiveDisplayEventArgs(JVDisplayItem oldDisplay, JVDisplayItem newDisplay)
        {
            OldDisplay = oldDisplay;
            NewDisplay = newDisplay;
        }

        public JVDisplayItem OldDisplay { get; private set; }

        public JVDisplayItem NewDisplay { get; private set; }
    }
}
