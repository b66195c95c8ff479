/*
 * Carries the object pool item that came into use and the one that was dropped when a tree item's
 * reference changes; RootItem raises it with the changed tree item as sender.
 */
using System;
using Solnolia.JetComponentFactory.Managed;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
    public class ObjectPoolItemReferenceChangedEventArgs : EventArgs
    {
        public ObjectPoolItem ItemAdded { get; private set; }
        public ObjectPoolItem ItemRemoved { get; private set; }

        public ObjectPoolItemReferenceChangedEventArgs(ObjectPoolItem itemAdded, ObjectPoolItem itemRemoved)
        {
            ItemAdded = itemAdded;
            ItemRemoved = itemRemoved;
        }
    }
}
