/*
 * Carries the data for an add-display notification: the item, the parent ServiceID_RelativePath
 * and the name for the new display. The update hint is always Add.
 */
using Solnolia.Common.Contracts.Workspace;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    public class AddNewDisplayEventArgs : WorkspaceItemEventArgs
    {
        #region constructor
        /// <summary>
        /// Passes Add to the base explicitly rather than relying on its default. Both strings are
        /// stored as given, including null.
        /// </summary>
        public AddNewDisplayEventArgs(JVItemBase item, string serviceID_RelativePath, string newDisplayName) : base(item, ViewUpdateHint.Add)
        {
            ServiceID_RelativePath = serviceID_RelativePath;
            NewDisplayName = newDisplayName;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Parent ServiceID_RelativePath
        /// </summary>
        public string ServiceID_RelativePath { get; private set; }

        /// <summary>
        /// New display name.
        /// </summary>
        public string NewDisplayName { get; private set; }
        #endregion
    }
}
