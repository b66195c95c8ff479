/*
 * Carries the workspace item of the newly selected tree node to SelectionChanged handlers; that
 * item may be null.
 */
using System;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.Controls.UserControls.SelectFromWorkspaceTree
{
    public class SelectFromWorkspaceTreeEventArgs : EventArgs
    {
       public JVWorkspaceItemBase JVWorkspaceItemBase { get; private set; }

        public SelectFromWorkspaceTreeEventArgs(JVWorkspaceItemBase item)
        {
            JVWorkspaceItemBase = item;
        }
    }
}
