namespace Solnolia.Common.Components.TagDBDataTypes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Solnolia.Common.Components.Comparer;
    using Solnolia.Common.Components.Generics;
    using Solnolia.Common.Contracts.TagDB;
    using Solnolia.Common.JetViewSystem.TagDbFile;

    /// <summary>
    /// Base class for Tagdb items with children items
    /// </summary>
    [ComVisible(false)]
    [DebuggerDisplay("StxItemType: {StxType}, FullName: {FullName}, NoOfChildren={ChildrenCount()}")]
    public abstract class StxCompositeBaseItem : StxBaseItem, IJvTextFragmentComposite<IStxBaseItem>, IStxCompositeBaseItem
    {
        /// <summary>
        /// Base Constructor
        /// </summary>
        /// <param name="tagDBFile">The project.</param>
        protected StxCompositeBaseItem(TagDBFile tagDBFile)
            : base(tagDBFile)
        {
            // The setter assigns the list directly here, so the list exists before any lock or
            // sort runs.
            this.Children = new List<IStxBaseItem>();
        }

        #region Fields

        /// <summary>
        /// The children
        /// </summary>
        private List<IStxBaseItem> _children;

        /// <summary>
        /// Flags if the list of children is sorted or not
        /// </summary>
        private bool _childrenUnsorted;

        /// <summary>
        /// Flags if the list of children is computed or not
        /// </summary>
        protected bool ChildrenComputed;

        /// <summary>
        /// A flag that indicates if the children all can be addressed by an index really...
        /// This means there are not 'name sections' but 'index sections'
        /// </summary>
        protected bool? m_CanBeIndirect;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the list of children of this parent item folder item.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        public List<IStxBaseItem> Children
        {
            get
            {
                // The live list is returned without a lock. Callers that enumerate it while others
                // insert need to hold SyncObject themselves.
                return this._children;
            }

            // A null value clears the current list instead of storing null. This keeps Children
            // non-null for ChildrenCount, BinarySearch and Size.
            protected set
            {
                lock (this.SyncObject)
                {
                    if (value == null)
                    {
                        this._children.Clear();
                    }
                    else
                    {
                        this._children = value;
                    }

                    // A list assigned from outside is assumed unsorted. It is sorted on the next
                    // search.
                    if (this.HasChildren())
                    {
                        this.ChildrenUnsorted = true;
                    }
                }
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Indicates if this tag item has any children
        /// </summary>
        /// <returns>'true' if there are any children, 'false' otherwise.</returns>
        public bool HasChildren()
        {
            // The child count is read under the lock.
            return this.ChildrenCount() > 0;
        }

        /// <summary>
        /// Determines the children items of this item.
        /// </summary>
        /// <returns></returns>
        public int ChildrenCount()
        {
            lock (this.SyncObject)
            {
                return this.Children.Count;
            }
        }

        /// <summary>
        /// Returns the children of this tagDB item
        /// </summary>
        /// <returns>A list of all the children.</returns>
        public override List<IStxBaseItem> GetChildren()
        {
            return this.Children;
        }

        /// <summary>
        /// Gets the index of the child.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>System.Int32.</returns>
        public int GetIndexOfChild(IStxBaseItem child)
        {
            // This result is BinarySearch's: a found index, the complement of the insertion point
            // when the child is absent, or int.MinValue for null.
            return this.BinarySearch(child);
        }

        /// <summary>
        /// Finds the child, i.e searching the children of this item for a child with the same register address and bit position
        /// </summary>
        /// <param name="searchableChild"></param>
        /// <returns>
        /// if found the corresponding item otherwise 'null'
        /// </returns>
        public IStxBaseItem FindChild(StxBaseItem searchableChild)
        {
            // A null child returns null without taking the lock.
            if (searchableChild == null)
            {
                return null;
            }

            lock (this.SyncObject)
            {
                // The search and the indexing share one lock, so the index stays valid when it is
                // used.
                var index = this.BinarySearch(searchableChild);
                return index < 0 ? null : this.Children[index];
            }
        }

        /// <summary>
        /// Finds the item below this item following the specified dot separated path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>
        /// The first item to be found in the hierarchy below this item
        /// with the name following the specified path
        /// </returns>
        public IStxBaseItem FindItem(string path)
        {
            // Blank paths find nothing.
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            // Example: "a.b.c" gives three names, matched one level at a time below this item.
            // String.Split never returns an empty array, so the length check below never fires.
            var splitPath = path.Split('.');
            if (splitPath.Length < 1)
            {
                return null;
            }

            var foundItem = FindItem(this, splitPath, 0);
            return foundItem;
        }

        /// <summary>
        /// This walk descends one path segment per level. The search is linear over the children,
        /// with no binary search and no lock.
        /// </summary>
        private static IStxBaseItem FindItem(
            IStxCompositeBaseItem root,
            string[] path,
            int pathIndex)
        {
            if (root == null)
            {
                return null;
            }

            if (path == null)
            {
                return null;
            }

            if (path.Length < 1)
            {
                return null;
            }

            if (pathIndex < 0)
            {
                return null;
            }

            if (pathIndex >= path.Length)
            {
                return null;
            }

            foreach (var currentChild in root.Children)
            {
                // Names are compared ordinally and case-sensitively. This differs from the
                // case-insensitive comparer used for sorting.
                if (string.Equals(currentChild.Name, path[pathIndex]))
                {
                    // The last segment returns the matching child whatever its type.
                    if (pathIndex == path.Length - 1)
                    {
                        return currentChild;
                    }

                    // Only the first child with a matching name is followed. If that child is a
                    // leaf, the cast gives null and the search ends without trying later siblings.
                    return FindItem(currentChild as StxCompositeBaseItem, path, pathIndex + 1);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the child at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The child stored at the given index or null if no child exists under the given index</returns>
        public IStxBaseItem GetChildWithIndex(int index)
        {
            lock (this.SyncObject)
            {
                // An index outside 0..Count-1 yields null instead of throwing.
                return index < 0 || this.Children.Count - 1 < index ? null : this.Children[index];
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Binary searches the children of this item for a special child and returns its index.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>The index of the child item or a bitwise complement of the next larger element if the e has not been found.</returns>
        private int BinarySearch(IStxBaseItem child)
        {
            // The whole search runs under the lock, so the list cannot be re-sorted between the
            // sort check and the search.
            lock (this.SyncObject)
            {
                if (child == null)
                {
                    // int.MinValue is the marker for a null child. Insert tests for it because
                    // ~int.MinValue would be int.MaxValue, which is not a valid position.
                    return int.MinValue;
                }

                // List.BinarySearch needs the list sorted by the same comparer, so a pending sort
                // is done first.
                this.CheckChildrenListForSorting();
                // A negative result is the bitwise complement of the insertion point. Example: -3
                // means insert at index 2.
                var index = this.Children.BinarySearch(child, Comparer);
                return index;
            }
        }

        /// <summary>
        /// Inserts the childItem into the children of this compositeBaseItem, if it is not already in this list.
        /// </summary>
        /// <param name="newChild">The child.</param>
        /// <returns>
        /// The index of where the childItem was inserted, otherwise int.MinValue
        /// </returns>
        public int Insert(StxBaseItem newChild)
        {
            // The lock is re-entrant, so the nested lock in BinarySearch does not deadlock.
            lock (this.SyncObject)
            {
                var index = this.BinarySearch(newChild);
                // Only an absent child is inserted. A child the comparer finds equal is left out,
                // and its non-negative index is returned instead.
                if (index > int.MinValue && index < 0)
                {
                    // Inserting at the complement keeps the list sorted, so ChildrenUnsorted stays
                    // as it was.
                    index = ~index;
                    this.Children.Insert(index, newChild);
                    newChild.Parent = this;
                }

                return index;
            }
        }

        /// <summary>
        /// Adds the specified child item
        /// </summary>
        /// <param name="newChild">The child item.</param>
        public void Add(StxBaseItem newChild)
        {
            // The child is appended without ordering or a duplicate check.
            lock (this.SyncObject)
            {
                this.Children.Add(newChild);
                newChild.Parent = this;
            }
        }

        /// <summary>
        /// Removes the specific child
        /// </summary>
        /// <param name="child">The child.</param>
        public void RemoveChild(IStxBaseItem child)
        {
            lock (this.SyncObject)
            {
                // Removal finds the child through the comparer, so it removes whichever child
                // compares equal, which need not be the same instance.
                var index = this.BinarySearch(child);
                if (index >= 0)
                {
                    // The parent link is cleared before the child leaves the list.
                    child.Parent = null;
                    this.Children.RemoveAt(index);
                }
            }
        }

        #endregion Private Methods

        #region IStxBaseItem Members

        /// <summary>
        /// Deeply copies the members to the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>System.Nullable`1[System.Int32]</returns>
        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            // The target must be a composite; otherwise null is returned and nothing is copied.
            if (other == null)
            {
                return null;
            }

            var otherConverted = other as StxCompositeBaseItem;
            if (otherConverted == null)
            {
                return null;
            }

            // The base members are copied before the children. If the base copy fails, null is
            // returned and no children are copied.
            if (base.CopyMembersTo(other) == null)
            {
                return null;
            }

            lock (this.SyncObject)
            {
                // Children are copied only when this item has some, so an existing list on the
                // target is left as it is.
                if (this.Children.Count > 0)
                {
                    otherConverted.CopyChildrenUnsorted(Children);
                }
            }

            return other;
        }

        /// <summary>
        /// Copies the children unsorted, i.e. all the children will not be sorted because this method does use the 'Add' not the 'Insert' method
        /// </summary>
        /// <param name="itemList">The item list.</param>
        private void CopyChildrenUnsorted(ICollection<IStxBaseItem> itemList)
        {
            // A null list is ignored.
            if (itemList == null)
            {
                return;
            }

            lock (this.SyncObject)
            {
                // Capacity is set to the source count. This assumes the target's list holds no
                // more items than that, since Capacity cannot be set below Count.
                this.Children.Capacity = itemList.Count;
                foreach (var child in itemList)
                {
                    // Entries that are not StxBaseItem are skipped.
                    if (child is StxBaseItem converted)
                    {
                        // Each child is cloned empty and then filled by CopyMembersTo, which
                        // recurses through composite children.
                        var copiedChild = converted.CopyMembersTo(converted.Clone() as StxBaseItem);
                        // The copy's parent is this item, not the source item.
                        copiedChild.Parent = this;
                        this.Children.Add(copiedChild);
                    }
                }

                // The children were appended, so they are sorted on the next search.
                this.ChildrenUnsorted = true;
            }
        }

        /// <summary>
        /// Gets an indication of the number of of memory addresses the value of the tag occupies.
        /// </summary>
        /// <value>
        /// The sum of the positive sizes of all children
        /// </value>
        public override int Size
        {
            get
            {
                // Only positive sizes are summed, so children that report -1, such as
                // StxItemCollection, add nothing. Example: children of sizes 1, 4 and -1 give 5.
                lock (this.SyncObject)
                {
                    var sumSize = 0;
                    // The foreach casts every child to StxBaseItem and throws if a child is some
                    // other kind of item.
                    foreach (StxBaseItem currentItem in this.Children)
                    {
                        var currentItemSize = currentItem.Size;
                        if (currentItemSize > 0)
                        {
                            sumSize += currentItemSize;
                        }
                    }

                    return sumSize;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether children of item an unsorted item are sorted
        /// </summary>
        /// <value>
        ///   <c>true</c> if children unsorted; otherwise, <c>false</c>.
        /// </value>
        public bool ChildrenUnsorted
        {
            get
            {
                return this._childrenUnsorted;
            }

            set
            {
                // Setting the same value does nothing, which also ends the recursion below.
                if (this._childrenUnsorted == value)
                {
                    return;
                }

                // The flag is written before the lock is taken.
                this._childrenUnsorted = value;
                lock (this.SyncObject)
                {
                    // Clearing the flag affects only this item. Setting it marks every composite
                    // descendant unsorted as well.
                    if (!value)
                    {
                        return;
                    }

                    foreach (var currentChild in this.Children.OfType<StxCompositeBaseItem>())
                    {
                        currentChild.ChildrenUnsorted = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the children according to item address
        /// </summary>
        /// <param name="sortRecursive">'true' for sorting children recursive.</param>
        public virtual void Sort(bool sortRecursive)
        {
            // Without recursion only this item's children are sorted.
            lock (this.SyncObject)
            {
                this.CheckChildrenListForSorting();
                if (!sortRecursive)
                {
                    return;
                }

                foreach (var child in this.Children.OfType<StxCompositeBaseItem>())
                {
                    child.Sort(true);
                }
            }
        }

        /// <summary>
        /// Checks the children list for sorting
        /// </summary>
        protected virtual void CheckChildrenListForSorting()
        {
            lock (this.SyncObject)
            {
                // The list is sorted only when it is marked unsorted, so repeated searches do not
                // re-sort it.
                if (!this.ChildrenUnsorted)
                {
                    return;
                }

                // The sort uses the same comparer as BinarySearch, so later searches stay
                // consistent with this order.
                this.Children.Sort(Comparer);
                // Clearing the flag does not reach descendants, because the setter only recurses
                // when the flag is set to true.
                this.ChildrenUnsorted = false;
            }
        }

        /// <summary>
        /// Determines whether this instance is leaf.
        /// </summary>
        /// <returns>Returns 'true' if this IStxBaseItem instance is a leaf item otherwise 'false'</returns>
        public override bool IsLeaf()
        {
            // A composite is never a leaf, even when it has no children.
            return false;
        }

        /// <summary>
        /// Computes the children.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ComputeChildren()
        {
            if (this.Children == null)
            {
                return false;
            }

            lock (this.SyncObject)
            {
                // The children are computed once. After that the stored flag is returned.
                if (!this.ChildrenComputed)
                {
                    // The children are sorted before being computed, so they are processed in
                    // comparer order.
                    this.CheckChildrenListForSorting();

                    // The return value of each child's ComputeItem is ignored, so the flag is set
                    // even if a child fails.
                    foreach (StxBaseItem child in this.Children)
                    {
                        child.ComputeItem();
                    }

                    this.ChildrenComputed = true;
                }
            }

            return this.ChildrenComputed;
        }

        /// <summary>
        /// Sets the HasDeviceData flag of this StxItem to <see cref="Solnolia.Common.Contracts.Definitions.TagDBConstants.DEVICE_FLAG_COMPUTED"/>
        /// </summary>
        public override void SetItemComputed()
        {
            base.SetItemComputed();
            // Marking the item computed also stops ComputeChildren from walking the children
            // later.
            this.ChildrenComputed = true;
        }

        /// <summary>
        /// All Stx/TagDB classes that are truly inherited from <see cref="StxBaseItem"/> somehow
        /// compute their HasDeviceData Flag within this computation.
        /// </summary>
        /// <returns></returns>
        public override bool ComputeItem()
        {
            // The base item is computed first. If it fails, the children are not computed.
            if (!base.ComputeItem())
            {
                return false;
            }

            if (!this.ComputeChildren())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Executes a function call for each child of this parent item folder item.
        /// </summary>
        /// <param name="recursive">if set to <c>true</c> [recursive].</param>
        /// <param name="context">The context.</param>
        /// <param name="action">The action.</param>
        public void DoForeachChild<TContextType>(
            bool recursive,
            TContextType context,
            Action<StxBaseItem, TContextType> action)
        {
            // A null action does nothing.
            if (action == null)
            {
                return;
            }

            // The list is walked without the lock, so changing the children during the walk makes
            // the enumerator throw.
            foreach (StxBaseItem child in this.Children)
            {
                if (child != null)
                {
                    // This is a depth-first pre-order walk: the parent's action runs before its
                    // children are visited.
                    action.Invoke(child, context);

                    if (recursive)
                    {
                        if (child is StxCompositeBaseItem composite)
                        {
                            composite.DoForeachChild(true, context, action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether all children of this item can be addressed indirectly.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this item can be indirect addressed; otherwise, <c>false</c>.
        /// </value>
        public override bool CanBeIndirect
        {
            get
            {
                // The children are computed first, and an item whose children cannot be computed
                // reports false.
                if (!this.ComputeChildren())
                {
                    return false;
                }

                // The result is cached once computed. Later changes to the children do not reset
                // it.
                if (this.m_CanBeIndirect.HasValue)
                {
                    return this.m_CanBeIndirect.GetValueOrDefault(false);
                }

                // True means every child can be indirect. A composite with no children also
                // reports true.
                this.m_CanBeIndirect = true;
                foreach (StxBaseItem item in this.Children)
                {
                    if (!item.CanBeIndirect)
                    {
                        this.m_CanBeIndirect = false;
                        break;
                    }
                }

                return this.m_CanBeIndirect.GetValueOrDefault(false);
            }
        }

        #endregion IStxBaseItem Members
    }
}
