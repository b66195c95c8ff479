/*
 * Carries the data for an add-mask notification. It holds the parent, given both as a Guid and as
 * a unique identifier, along with the mask's file, type and object ID, and whether the mask
 * becomes the start page. The hint is always Add, and every value is read-only after construction.
 */
using System;

using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceModel.WorkspaceEventArgs
{
    public class AddNewMaskEventArgs : WorkspaceItemEventArgs
    {
        #region constructor
        public AddNewMaskEventArgs(JVItemBase item, Guid parentGuid, int ParentUniqueIdentifier, string FullFileName, MaskType MaskType, int ObjectID, bool SetAsStartPage)
                     : base (item, Solnolia.Common.Contracts.Workspace.ViewUpdateHint.Add)
        {
            ParentGuid = parentGuid;
            // The parameters share the property names, so "this." is required. Without it, each
            // line would assign the parameter to itself and leave the property at its default.
            this.ParentUniqueIdentifier = ParentUniqueIdentifier;
            this.FullFileName = FullFileName;
            this.MaskType = MaskType;
            this.ObjectID = ObjectID;
            this.SetAsStartPage = SetAsStartPage;
        }
        #endregion

        #region properties
        public Guid ParentGuid { get; private set; }

        public int ParentUniqueIdentifier { get; private set; }

        public string FullFileName { get; private set; }

        public MaskType MaskType { get; private set; }

        public int ObjectID { get; private set; }

        public bool SetAsStartPage { get; private set; }

        #endregion

    }
}
