/*
 * Walks a subtree in depth-first pre-order as an IEnumerator, starting at RootItem. Current begins
 * empty, and the first MoveNext yields the root. After that, a composite with children steps into
 * its first child. A leaf or childless node moves to the next sibling, climbing through parents
 * when there is none. The climb stops at RootItem, so the walk never leaves the subtree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solnolia.Common.Components.Generics;
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.Common.Components.Iterator {
    [Serializable, ComVisible(false)]
    public class TreeIterator<TLeafType, TCompositeType>
        : IEnumerator<TLeafType>
        where TLeafType : class, ITreeViewBaseTypeEnumerable<TLeafType, TCompositeType>
        where TCompositeType : class, TLeafType, ITreeViewCompositeBaseTypeEnumerable<TLeafType> {
        /// <summary>
        /// Makes Dispose idempotent: the second and later calls return at once.
        /// </summary>
        private bool _disposed;

        protected TreeIterator() {
        }

        protected TreeIterator(TLeafType item) {
            RootItem = item;
        }

        private TLeafType RootItem { get; set; }

        public virtual void Dispose() {
            if (_disposed)
                return;
            _disposed = true;
            RootItem = null;
            Current = null;
        }

        public TLeafType Current { get; private set; }

        object IEnumerator.Current { get { return Current; } }

        /// <summary>
        /// Reset puts Current on the root itself, so the next MoveNext goes on to the root's first
        /// child or ends, rather than yielding the root again.
        /// </summary>
        public void Reset() {
            Current = RootItem;
        }

        public virtual bool MoveNext() {
            if (RootItem.IsDefault()) {
                Current = null;
                return false;
            }
            // Only an empty Current yields the root, which happens on the first call after
            // construction.
            if (Current.IsDefault()) {
                Current = RootItem;
                return true;
            }
            // A leaf root has nothing below it, so the walk ends after the root.
            if (Current.IsLeaf())
                if (Current == RootItem)
                    Current = null;
                else
                    Current = GetNextSibling(Current);
            else {
                // Descending before moving sideways gives pre-order. For example, root R with
                // children A (holding B) and C yields R, A, B, C.
                var Com = Current as TCompositeType;
                if (Com != null && (Com.HasChildren())) {
                    Current = Com.GetChildWithIndex(0);
                } else if (Current == RootItem)
                    Current = null;
                else
                    Current = GetNextSibling(Com);
            }
            return Current != null;
        }

        /// <summary>
        /// Returns the nearest following node. It takes item's own next sibling first, then climbs
        /// ancestors until one has a next sibling. It returns null once it reaches RootItem or a
        /// parentless node. For example, from B under A under R, it moves to A's sibling C.
        /// </summary>
        private TLeafType GetNextSibling(TLeafType item) {
            if (item.IsDefault())
                return null;

            var Next = item.GetNextSibling();
            if (Next.IsDefault() && item == RootItem)
                return null;

            // if not found, move up to parent
            var Parent = item.Parent;
            while (Next.IsDefault()) {
                if (Parent.IsDefault() || (Parent == RootItem))
                    return null;
                Next = Parent.GetNextSibling();
                Parent = Parent.Parent;
            }
            return Next;
        }
    }
}
