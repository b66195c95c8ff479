using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Xml;
using Solnolia.Common.Components.Comparer;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.Iterator;
using Solnolia.Common.Components.NamedItem;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Common.Contracts.Extensions;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems
{
	/// <summary>
	/// Abstract class for composite of tree elements
	/// </summary>
	[Serializable]
	[ComVisible(false)]
	[SecurityPermission(SecurityAction.Demand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
	[SecurityPermission(SecurityAction.LinkDemand, Infrastructure = true, RemotingConfiguration = true, SerializationFormatter = true)]
	public abstract class TreeCompositeBaseItem : TreeBaseItem, ITreeViewCompositeBaseTypeEnumerable<TreeBaseItem>
	{
		#region Fields

		/// <summary>
		/// Kept in the order given by the items' own comparison, so every lookup and insert relies
		/// on BinarySearch; callers that add to it without going through InsertChild must set
		/// NeedsSorting.
		/// </summary>
		private readonly List<TreeBaseItem> _children = new List<TreeBaseItem>();

		#endregion

		#region (De-)Constructors

		protected TreeCompositeBaseItem(AlarmServiceFile alarmServiceFile)
			: base(alarmServiceFile) { }

		#endregion

		#region Methods

		/// <inheritdoc />
		/// <summary>
		/// Leaf-Node wird definiert als Node ohne Elemente.
		/// </summary>
		public override bool IsLeaf()
		{
			return !HasChildren();
		}

		public override TreeBaseItem CopyMembersFrom(TreeBaseItem other, bool deepCopy)
		{
			// if param other is null, return
			if (other == null)
			{
				return null;
			}

			TreeCompositeBaseItem otherCompositeBase = other as TreeCompositeBaseItem;

			// if param other at runtime is not of type TreeCompositeBaseItem, return 
			if (otherCompositeBase == null)
			{
				return null;
			}

			// call base class copy method, if not successful, return
			if (base.CopyMembersFrom(other, deepCopy) == null)
			{
				return null;
			}

			// if deep copy, build up new tree from other node
			if (deepCopy)
			{
				TreeBaseItem newItem;

				// iterate trough other items in list
				foreach (TreeBaseItem otherItem in otherCompositeBase.Children)
				{
					// get the object by type by the use of a placeholder
					newItem = CreateItemFromTypeName(otherItem.ItemTypeName, AlarmServiceFile);

					// copy the item members of other item
					newItem = newItem.CopyMembersFrom(otherItem, true);

					// The copied name is made unique against the current children, ignoring case,
					// so a deep copy into a node that already has children does not produce
					// clashing names.
					newItem.Name = ItemNameHandler.CheckStringInCollection(Children, newItem.Name, StringComparison.OrdinalIgnoreCase);

					// insert item as component
					InsertChild(newItem);
				}
			}

			// Sorted before returning so the caller sees the copied children in order even if
			// nothing was inserted.
			CheckForSortingList();

			// at the last step we are returning the result ;-)
			return this;
		}

		/// <summary>
		/// Method sets the composite item and all its leafs (no traversal over children)
		/// to modified false.
		/// </summary>
		public override bool Modified
		{
			get { return base.Modified; }
			set
			{
				// Setting true marks only this node; setting false also clears the direct
				// children, but not deeper levels.
				base.Modified = value;

				// Only reset to false
				if (value)
				{
					return;
				}

				if (_children != null)
				{
					_children.Execute(child => { child.Modified = false; });
				}
			}
		}

		/// <summary>
		/// Property for testing content of _children member.
		/// </summary>
		public List<TreeBaseItem> Children
		{
			get
			{
				// Reading Children may re-sort the list, so even this getter can change element
				// order.
				CheckForSortingList();

				return _children;
			}
		}

		/// <summary>
		/// Property for testing any children (any depth).
		/// </summary>
		public bool AtLeastOneChildModified
		{
			get
			{
				if (_children == null)
				{
					return false;
				}

				// Goes to any depth, returning at the first modified item found.
				foreach (TreeBaseItem child in _children)
				{
					// test child itself
					if (child.Modified)
					{
						return true;
					}

					// if child is composite recursive going on
					TreeCompositeBaseItem compChild = child as TreeCompositeBaseItem;
					if (compChild != null && compChild.AtLeastOneChildModified)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Inserts a given TreeBaseItem sorted in the child-list and set child.Parent to 'this'.
		/// </summary>
		/// <param name="child">Item to insert.</param>
		/// <returns>Returns index of inserted position if successful. Otherwise returns -1.</returns>
		public int InsertChild(TreeBaseItem child)
		{
			// check if child is valid
			if (!IsInsertionAllowed(child))
			{
				// Only the exact types listed by GetPossibleChildTypes are accepted; a subclass of
				// an allowed type is refused, because the check uses Equals on the runtime type.
				return -1;
			}

			CheckForSortingList();

			// BinarySearch is only meaningful on a sorted list, hence the sort check above; a
			// negative result is the bitwise complement of the insertion point, e.g. ~2 = -3 means
			// insert at index 2.
			int insertIndex = _children.BinarySearch(child);

			// child not found
			if (insertIndex < 0)
			{
				insertIndex = ~insertIndex;
				_children.Insert(insertIndex, child);
				Modified = true;

				child.Parent = this;

				// force resorting
				NeedsSorting = true;

				return insertIndex;
			}
			// An item that compares equal to an existing child is rejected, so the list never
			// holds two equal items.
			return -1;
		}

		/// <summary>
		/// Checks wether an item can be inserted in the children collection.
		/// </summary>
		/// <param name="child">The item to check.</param>
		/// <returns>Returns true if insertion is allowed; otherwise false</returns>
		public bool IsInsertionAllowed(TreeBaseItem child)
		{
			// Throws on a null child, because GetType is called without a null check.
			return IsInsertionAllowed(child.GetType());
		}
		
		/// <summary>
		/// Checks wether an item can be inserted in the children collection.
		/// </summary>
		/// <param name="childType">The type of an item to check.</param>
		/// <returns>Returns true if insertion is allowed; otherwise false</returns>
		public bool IsInsertionAllowed(Type childType)
		{
			// Exact type equality, not assignability: a derived type is allowed only if it is
			// listed itself.
			return GetPossibleChildTypes().Any(type =>type.Equals(childType));
		}

		/// <summary>
		/// Derived composites override this list to control what may be nested in them;
		/// GetDescendands also uses it to decide whether a type can occur at all.
		/// </summary>
		internal override IEnumerable<Type> GetPossibleChildTypes()
		{
            yield return typeof(TreeBaseItem);
            yield return typeof(TreeCompositeBaseItem);
            yield return typeof(DirectoryItem);
		}

		/// <summary>
		/// Removes a given child from the child-list, sets child.Parent to null and resets modifed state of parent by 1.
		/// </summary>
		/// <param name="child">Item to remove.</param>
		/// <returns>Returns index of removed element if successful. Otherwise returns -1.</returns>
		public int RemoveChild(TreeBaseItem child)
		{
			if (child == null)
			{
				// Raised explicitly for a null argument instead of letting BinarySearch fail
				// later.
				throw new NullReferenceException("Child");
			}

			CheckForSortingList();

			// Found through the item's comparison, so an equal but different instance is also
			// removed, and the instance passed in is the one whose Parent is cleared.
			int removeIndex = _children.BinarySearch(child);

			// found child to remove
			if (removeIndex >= 0)
			{
				_children.RemoveAt(removeIndex);
				child.Parent = null;
				// Removal marks the parent modified; the list stays sorted, so no re-sort is
				// requested.
				Modified = true;

				return removeIndex;
			}

			return -1;
		}

		/// <summary>
		/// Sets the sorting state of the composite item; if set to true,
		/// all its direct children are marked for sorting as well.
		/// </summary>
		public override bool NeedsSorting
		{
			get { return base.NeedsSorting; }
			set
			{
				base.NeedsSorting = value;

				// only force sorting if true
				if (!value)
				{
					return;
				}

                foreach (TreeBaseItem child in _children)
                {
                    child.NeedsSorting = true;
                }
			}
		}

        /// <summary>
        /// Method sorts the children collection if NeedsSorting is true and resets the NeedsSorting value to false.
        /// </summary>
        private void CheckForSortingList()
        {
            if (!NeedsSorting)
            {
                return;
            }

            // List.Sort is not stable, so children that compare equal may swap places.
            _children.Sort();
            NeedsSorting = false;
        }

        /// <summary>
        /// Method sorts the entire node tree, beginning at this node, if NeedsSorting is true and resets the NeedsSorting value to false.
        /// </summary>
        /// <param name="recursive">Indicates whether all childrens' children should be sorted as well.</param>
        public void Sort(
            bool recursive)
        {
            if (recursive)
            {
                // Children are sorted first, then this level, so the whole subtree is ordered when
                // the call returns.
                _children.OfType<TreeCompositeBaseItem>().Execute(child => { child.Sort(true); });
            }

            CheckForSortingList();
        }

		/// <summary>
		/// Returns all <see cref="ObjectPoolItem"/>s referenced from this item and its possible children.
		/// This is used to search for the objects, referenced from tables etc.
		/// </summary>
		/// <param name="objectPoolItems">The list to put the found ObjectPoolItems in.</param>
		/// <param name="recursive">Indicates whether references from children should be returned as well.</param>
		public override void GetReferencedObjectPoolItems(List<ObjectPoolItem> objectPoolItems, bool recursive)
		{
			if (!recursive)
			{
				return;
			}

			// This node itself references nothing; only children add entries, and only when
			// recursive is true.
			foreach(TreeBaseItem tbi in Children)
			{
				tbi.GetReferencedObjectPoolItems(objectPoolItems, recursive);
			}
		}

		/// <summary>
		/// Method gets child from child-list with given index.
		/// </summary>
		/// <param name="index">Index of child to get</param>
		/// <returns>Returns TreeBaseItem with given index, otherwise null</returns>
		public TreeBaseItem GetChildWithIndex(int index)
		{
			// The bounds check reads Children, which already sorts, so the later call normally
			// does nothing.
			if (index < 0 || index >= Children.Count)
				return null;

            CheckForSortingList();

			return _children[index];
		}

		/// <summary>
		/// Method testing wether jhis node has any children or not. 
		/// </summary>
		/// <returns>Returns true if any children and otherwise false.</returns>
		public bool HasChildren()
		{
			return _children.Count > 0;
		}

		internal int GetIndexOfChild(TreeBaseItem item)
		{
			if (item == null || Children == null)
			{
				return -1;
			}

            CheckForSortingList();

            // Returns a negative value rather than -1 when the item is not found, because the
            // BinarySearch result is passed through unchanged.
            return _children.BinarySearch(item);
		}

		/// <summary>
		/// Interface method :
		/// Method calls children objects to read their xml snippets and inserts itself as child.
		/// </summary>
		/// <param name="doc">reference to parent xml document</param>
		/// <param name="myNode">xml node to deserialize in this object</param>
		/// <param name="guidProject">Guid of the project.</param>
		/// <returns>Returns true if successful, otherwise false.</returns>
		public override bool ReadFromXml(XmlDocument doc, XmlNode myNode, Guid guidProject)
		{
			if (!base.ReadFromXml(doc, myNode, guidProject))
			{
				return false;
			}

			if (myNode.HasChildNodes)
			{
				// node has at least one child
				foreach (XmlNode childXmlNode in myNode.ChildNodes)
				{
					// if childnode has any childnodes get it and insert it into the list
                    var newItem = CreateItemFromTypeName(childXmlNode.Name, AlarmServiceFile);
					if (newItem != null)
					{
						// read child node
						if (!newItem.ReadFromXml(doc, childXmlNode, guidProject))
						{
							return false;
						}

						// insert child node as leaf
						InsertChild(newItem);
					}
				}
			}

            CheckForSortingList();

			return true;
		}

		/// <summary>
		/// Interface Method:
		/// Method calls children objects to create their xml snippets and insert it under an already generated XmlElement.
		/// </summary>
		/// <param name="doc">Xml-Document of the snippet.</param>
		/// <param name="parentElement">Parent xml-element of the snippet.</param>
		/// <param name="suppressWritingChildren">Child items shall not be written to XML if true.</param>
		/// <returns>Returns an XmlElement if successful, otherwise returns null.</returns>
		public override XmlElement WriteToXml(XmlDocument doc, XmlElement parentElement, bool suppressWritingChildren)
		{
			// Call the base class to create elements
			var returnValue = base.WriteToXml(doc, parentElement, suppressWritingChildren);
			if (returnValue == null)
			{
				return null;
			}

			// Sub Items shall only be written, if they are stored into files
			if (!suppressWritingChildren && Children != null)
			{
				// Node has at least one child, call all children
				foreach (TreeBaseItem child in Children)
				{
                    child.WriteToXml(doc, returnValue, false);
				}
			}
			return returnValue;
		}
        
        internal override void SetActivation(ref CheckState? state)
		{
			base.SetActivation(ref state);

			if (_children == null)
			{
				return;
			}

			// Each child gets a fresh copy of the incoming state, so a change one child makes
			// through ref cannot reach its siblings.
			var tmpState = state;
			foreach (var child in _children)
			{
				child.SetActivation(ref tmpState);
				tmpState = state;
			}
		}
		#endregion

		#region TreeCompositeBaseItems

		/// <summary>
		/// Method finds a child node with given tree item as searchitem. Method searches only on first depth.
		/// </summary>
		/// <param name="searchItem">Search item to look for in children collection.</param>
		/// <param name="recursive">If true the child collections will be searched recursive too.</param>
		/// <returns>Returns the matching child item or null if nothing was found.</returns>
		public TreeBaseItem FindChild(TreeBaseItem searchItem, bool recursive)
		{
			// check input
			if (searchItem == null || _children == null || _children.Count < 1)
			{
				return null;
			}

			CheckForSortingList();

			// first try to find search item in this collection
			int indexOfCorrespondingChild = _children.BinarySearch(searchItem);
			// Only an equal item at this level is found by binary search; deeper levels are
			// searched one by one, depth first, and the first hit wins.
			if (indexOfCorrespondingChild >= 0)
			{
				return _children[indexOfCorrespondingChild];
			}

			// second: search in children
			if (recursive)
			{
				TreeBaseItem hitItem = _children.Where(actitem => actitem != null).OfType<TreeCompositeBaseItem>().Select(compItem => compItem.FindChild(searchItem, true)).FirstOrDefault(resultItem => resultItem != null);
				if (hitItem != null)
					return hitItem;
			}

			// found nothing, exit
			return null;
		}

		/// <summary>
		/// Searches recursively for a descendant with the given <see cref="Name"/>
		/// </summary>
		/// <param name="name">Name to search for. Search for composite items or <see cref="TreeBaseItem"/>s are supported.</param>
		/// <param name="recursive">Indicates whether to search the tree recursive. Default is true</param>
		/// <param name="comparison">The type of sorting to perform. <see cref="StringComparison"/> for details. Default is ordinal ignoring case.</param>
		/// <returns>The found <see cref="TreeBaseItem"/> or null, if no match was found.</returns>
		public TreeBaseItem FindDescendant(
			string name, bool recursive = true, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
		{
			// check input
			if (string.IsNullOrWhiteSpace(name) || _children == null || _children.Count < 1)
			{
				return null;
			}

			// first try to find search item in this collections children
			var firstChild = _children.SkipDefault().Where(child => string.Equals(child.Name, name, comparison)).FirstOrDefault();

			if (firstChild != null)
			{
				return firstChild;
			}

			if (recursive)
			{
				foreach (var child in _children)
				{
					if (child == null)
					{
						continue;
					}

					var compositeChild = child as TreeCompositeBaseItem;
					if (compositeChild == null)
					{
						continue;
					}

					// Check whether the composite child equals searched name
					if (string.Equals(compositeChild.Name, name, comparison))
					{
						return compositeChild;
					}

					var hitItem = compositeChild.FindDescendant(name, true, comparison);
					if (hitItem != null)
					{
						return hitItem;
					}
				}
			}

			// found nothing, exit
			return null;
		}

		/// <summary>
		/// Gets the the descendands to this node for list export
		/// </summary>
		/// <typeparam name="TItem">Generic type of items to search descendands of.</typeparam>
		/// <returns>All descandants of type in the subtree to this item.</returns>
		public string[] GetNamesFromTypedDescendands<TItem>() where TItem : TreeBaseItem
		{
			// Get Descendands
			var result =
				this.GetDescendands<TItem>().Select(item => item.Name).ToArray();

			// Returns null instead of an empty array when nothing matches, so callers must check
			// for null.
			if (result.Length == 0)
			{
				return null;
			}
			return result;
		}

		internal IEnumerable<TreeBaseItem> Descendants
		{
			get
			{
				return GetDescendands<TreeBaseItem>();
			}
		}

		/// <summary>
		/// Gets the the descendands to this node for custom iterations
		/// </summary>
		/// <typeparam name="TItem">Generic type of items to search descendands of.</typeparam>
		/// <returns>All descandants of type in the subtree to this item.</returns>
		public IEnumerable<TItem> GetDescendands<TItem>()
			where TItem : TreeBaseItem
		{
			// exit if type is not a leaf of our iteration tree
			if (!IsInsertionAllowed(typeof(TItem)))
			{
				yield break;
			}

			foreach (TreeBaseItem child in Children)
			{
				if (child is TItem)
				{
					var typedChild = (TItem)child;

					// Handle possible result
					yield return typedChild;

                    // For these two types, matching items are returned without searching their own
                    // children; for every other type the search continues below a match.
                    if (typeof(TItem).Equals(typeof(CategoryItem)) || typeof(TItem).Equals(typeof(AlarmEventItem)))
					{
						// We need only return the first level of descendands for category items,
						// because nested items should not be in categories
						continue;
					}
				}

				var compositeChild = child as TreeCompositeBaseItem;
				// Handle more children of this child
				if (compositeChild != null)
				{
					foreach (var childrenFromChild in compositeChild.GetDescendands<TItem>())
					{
						yield return childrenFromChild;
					}
				}
			}
		}

		#endregion
	}
}
