using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.UserManagement;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
    /// <summary>
    /// Hidden from COM and reached from .NET only. The object pool, the system resource and the
    /// resource manager are exposed as interfaces.
    /// </summary>
    [ComVisible(false)]
    public interface IJVProjectItem
    {
        /// <summary>
        /// ProjectPath inkl. ProjectName
        /// </summary>
        string ProjectPath { get; }

        string ItemPath { get; }

        /// <summary>
        /// A writable flag of its own. IJVWorkspaceModel.SetProjectModified works by project guid,
        /// so keep the two in step when both refer to the same project.
        /// </summary>
        bool IsModified { get; set; }

        IObjectPool ObjectPoolInterface { get; }

        IJVResourceItem SystemResourceInterface { get; }

        IResourceManager ResourceManagerInterface { get; }

        Guid Guid { get; set; }

        PlatformType Platform { get; set; }

        /// <summary>
        /// Returns a List, so changes callers make to it need not reach the project.
        /// </summary>
        List<ITagDBFile> GetTagDBFiles();

        /// <param name="jetSymNamespace">if null the default namespace will be used</param>
        string GetTagDbHardwareDisplayText(string jetSymNamespace);
        /// <param name="jetSymNamespace">if null the default namespace will be used</param>
        Guid GetTagDbHardwareGuid(string jetSymNamespace);

        /// <summary>
        /// Allows the CWorkspaceController to send the change to the other IJVProjectItem's
        /// In Standalone: updates the remove ObjectPoolItem for all components (no direction)
        /// In Composite: Updates the adoptant IJVProject and itself the parent IJVProject with regards to the added and removed ObjectPoolItems.
        /// Is used for example when user adds a new image (cInserted) and removes an old one(cRemoved) through ComponentSelectorDialog or through the behavior of a component itsself
        /// </summary>
        void NotificationPolicy_ObjectPoolItemReferenceChanged(IObjectPoolItem itemAdded, IObjectPoolItem itemRemoved);

        /// <summary>
        /// Used to achieve proper new Component behavior: Needed by CWorkspaceController overload method CreateDisplayMaskObjectCollection2,
        /// as the ( new Component's ) IJVProject is not accessible at that point in time ... @see JET-7194
        /// </summary>
        IJetLevel GetGuestIJetLevel();
    }
}
