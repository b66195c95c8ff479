/*
 * Base event data naming the affected workspace item and how views should update. Both values are
 * fixed at construction.
 */
using System;

using Solnolia.Common.Contracts.Workspace;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    public class WorkspaceItemEventArgs : EventArgs
    {
        /// <summary>
        /// Hint is Add when the caller omits it.
        /// </summary>
        public WorkspaceItemEventArgs(JVItemBase item, ViewUpdateHint hint = ViewUpdateHint.Add)
        {
            Item = item;
            Hint = hint;
        }

        public JVItemBase Item { get; private set; }

        public ViewUpdateHint Hint { get; private set; }
    }
}
