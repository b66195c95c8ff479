/*
 * Callbacks for resource id preallocation, including undo, and for namespace renames.
 */
namespace Solnolia.Common.Contracts.ResourceManagement
{
    public interface IResourceManagerSink
    {
        void OnPreallocateResourceIds(string resourceNamespace, bool isUndo);

        void OnRenameResourceNamespace(string oldResourceNamespace, string newResourceNamespace);
    }
}
