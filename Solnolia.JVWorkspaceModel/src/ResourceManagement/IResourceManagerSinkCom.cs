/*
 * Declares a dual COM interface that extends IResourceManagerSink with two notifications, one for
 * preallocated resource IDs with an undo flag and one for renaming a resource namespace.
 */
using Solnolia.Common.Contracts.ResourceManagement;

using System.Runtime.InteropServices;

namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    [Guid("2EAB5388-D54D-48A7-9D5D-543B1E58390E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IResourceManagerSinkCom : IResourceManagerSink
    {
        void OnPreallocateResourceIds(
            string resourceNamespace,
            bool isUndo);

        void OnRenameResourceNamespace(
            string oldResourceNamespace,
            string newResourceNamespace);
    }
}
