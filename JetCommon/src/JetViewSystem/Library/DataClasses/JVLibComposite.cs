using System.Collections.Generic;
using System.Linq;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.Keywords;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    public abstract class JVLibComposite : JVLibComponent, IComposite<JVLibComponent>
    {
        protected JVLibComposite()
        {
            Children = new List<JVLibComponent>();
        }

	    internal override void Clear()
	    {
			base.Clear();
		    Children.Execute( child => child.Dispose());
			Children.Clear();
	    }

	    public override JVLibComponent Clone()
	    {
		    lock (Gate)
		    {
				// The base clone copies members only; the children are cloned recursively and
				// inserted into the copy, which may rename them on collisions.
				JVLibComposite compositeClone = base.Clone() as JVLibComposite;
				if (compositeClone != null)
				{
					Children
						.Select(child => child.Clone())
						.Do(clonedChild => clonedChild.Parent = compositeClone)
						.Execute(compositeClone.InsertChild);
				}
				return compositeClone;
		    }
	    }

	    internal override bool CopyMembersFrom(JVLibComponent other)
		{
			lock (Gate)
			{
				if (!(other is JVLibComposite otherComposite))
					return false;

				if (!base.CopyMembersFrom(other))
					return false;

				NeedSorting = otherComposite.NeedSorting;
				return true;
			}
	    }

	    // This function also delete old children that are not found in new version
	    internal void DeepCopyMembersFrom(JVLibComponent other)
	    {
			lock (Gate)
			{
				if (!CopyMembersFrom(other))
					return;

				if (!(other is JVLibComposite otherComposite))
					return;

				// Both lists must be sorted before the BinarySearch calls below can give correct
				// results.
				CheckForSorting();
				otherComposite.Sort(true);

				// find children that are not more there and delete them
				for (int idx = 0; idx < Children.Count; idx++)
				{
					int found = otherComposite.Children.BinarySearch(Children[idx]);
					// The index is decremented after RemoveAt so the element shifted into this
					// slot is checked next.
					if(found < 0)
						Children.RemoveAt(idx--);
				}

				// insert new children (or rather recreate the full tree version recursively) to the copy
				foreach (var child in otherComposite.Children)
				{
					// This reparents the source child itself. Where the child is inserted, the
					// same instance is shared with this tree.
					child.Parent = this; // not needed to update path. It will be corrected in recursion / later when copied to root library
					int idx = Children.BinarySearch(child);

					if (idx < 0)
					{
						InsertChild(child);
						child.RecreatePath();
					}
					else
					{
						JVLibComponent obj = Children[idx];
						obj.CopyMembersFrom(child);
						obj.RecreatePath();
						if (obj is JVLibComposite innerComposite)
							innerComposite.DeepCopyMembersFrom(child);
					}

				}
			}
		}

        internal bool NeedSorting { private get; set; }

	    public override bool IsModified 
        {
			get
			{
				return _isModified;
			}
			set
			{
				lock(Gate)
				{
					base.IsModified = value;
					// A false value clears the flag on all descendants, for example after a save.
					if(!_isModified)
					{
						foreach(var i in Children)
							i.IsModified = false;
					}
				}
			}
		}

		public override void RecreatePath()
		{
			lock(Gate)
			{
				base.RecreatePath();
				Children.Execute(child => child.RecreatePath());
			}
		}

		///<summary>
		/// List with all children.
		///</summary>
		internal List<JVLibComponent> Children { get; private set; }

		public bool HasChildren
		{
			get
			{ 
				return ChildrenCounter > 0;
			}
		}

		private int ChildrenCounter
		{
			get
			{
				lock(Gate)
					return Children.Count;
			}
		}

        /// <summary>
        /// Determines if the module has any child module containers.
        /// </summary>
        /// <returns>True if the module has any children containers</returns>
        public bool HasChildComposite
        {
            get { return Children.OfType<JVLibComposite>().Any(); } 
        }

	    /// <summary>
	    /// Returns the index of the child or -1 if no child was found.
	    /// </summary>
	    /// <param name="child"></param>
	    /// <returns></returns>
	    public int GetChildIndex(JVLibComponent child)
	    {
		    if (child == null)
				return -1;
		    lock (Gate)
		    {
				CheckForSorting();
				return Children.BinarySearch(child);
		    }
	    }

		private void CheckForSorting()
		{
			lock(Gate)
			{
				if (!NeedSorting)
					return;			
				Children.Sort(Compare);
				NeedSorting = false;
			}
		}

	    /// <summary>
	    /// Insert child module into this container.
	    /// Function will automatically correct Name in case there is duplicated names.
        /// Function automatically update all TreePaths used in this module or later set it to valid path.
	    /// </summary>
	    /// <exception cref="System.ArgumentNullException">The parameter cannot be null.</exception>
	    /// <exception cref="System.ArgumentException">Thrown if the library component was already inserted earlier.</exception>
        /// <param name="component">Child element to be inserted into the container.</param>
	    public void InsertChild(JVLibComponent component)
	    {
		    if (component == null)
				throw new System.ArgumentNullException("component");

		    lock (Gate)
		    {
				// The list must be sorted because ~found is only a correct insertion point in a
				// sorted list.
				CheckForSorting(); //otherwise ~index is not sure

				// The name is fixed before the search, so a duplicate name turns into a "Copy_of_"
				// variant and does not throw. Only the same instance already in this container is
				// rejected.
				if (Children.Any(child => ReferenceEquals(child, component)))
					throw new System.ArgumentException("Component: " + component.Name + " was already inserted earlier in component: " + Name);
				var preferedName = CheckNameForChild(component.Name);
				if(!component.Name.Equals(preferedName, System.StringComparison.CurrentCultureIgnoreCase))
					component.Name = preferedName;

				int found = Children.BinarySearch(component);
		        if (found >= 0)
			        throw new System.ArgumentException("Component: " + component.Name + " was already inserted earlier in component: " + Name);

		        Children.Insert(~found, component);
		        component.RecreatePath();
				IsModified = true;
			}
	    }

	    /// <summary>
	    /// Removes the component from the library (command must be placed in a transaction).
	    /// </summary>
	    /// <param name="component"></param>
	    public void RemoveChild(JVLibComponent component)
	    {
		    if (component == null)
				throw new System.ArgumentNullException("component");
		    lock (Gate)
		    {
				CheckForSorting(); //otherwise index is not sure

			    int found = Children.BinarySearch(component);
				if (found < 0)
			        return;

			    Children.RemoveAt(found);
				IsModified = true;
			}
	    }

	    public override int CountJvsObjects(int maxDataObjects)
	    {
		    int result = 0;
			lock(Gate)
			{
				CheckForSorting(); //whatever the count is - its over
		        foreach (var comp in Children.Where(comp => comp != null))
		        {
			        result += comp.CountJvsObjects(maxDataObjects);
			        // A negative maximum means no limit. Otherwise counting stops once the total
			        // reaches the maximum, so the result can exceed it.
			        if (maxDataObjects >= 0 && maxDataObjects <= result)
				        break;
		        }
		        return result;
			}
	    }

		public IEnumerable<JVLibComponent> GetEnumerableChildren()
		{
			// The lock is held for the whole time a caller is enumerating, not only while the
			// method is called.
			lock(Gate)
			{
				if (Children.Count < 1)
					yield break;
				CheckForSorting();
				foreach(var child in Children)
				{
					yield return child;
				}
			}
		}

	    public IEnumerable<JVLibComponent> GetEnumerableDescendants()
		{
		    lock(Gate)
			{
				foreach (var child in GetEnumerableChildren())
				{
					yield return child;

					if (child is JVLibComposite innerDir)
					{
						foreach (var comp in innerDir.GetEnumerableDescendants())
						{
							yield return comp;
						}
					}
				}
			}
	    }

        public JVLibComponent FindDescendant(IList<string> fullPathName, System.Type childType)
		{
            if(fullPathName == null || fullPathName.Count < 1)
				return null;

		    lock(Gate)
			{
                if (Children.Count < 1)
                    return null;

                CheckForSorting(); //Make sure search operations are correct

                // First search containers for the file
                JVLibComposite parentContainer = this;
                // Every element except the last must name a directory. Libraries are not searched
                // as intermediate containers.
                for (int nameIdx = 0; nameIdx < fullPathName.Count - 1; ++nameIdx)
                {
                    parentContainer = parentContainer.SearchChildWithName<JVLibDirectory>(fullPathName[nameIdx]);
                    if(parentContainer == null)
						return null;
                }

                // Last element was the header or file name check - if they exist return it otherwise return null.
                if (childType == typeof(JVLibComponent))
                {
					// The generic component type means any kind, so a directory is tried first and
					// then a control.
					var component = parentContainer.SearchChildWithName<JVLibDirectory>(fullPathName[fullPathName.Count - 1]);
                    return component ?? (JVLibComponent)parentContainer.SearchChildWithName<JVLibControl>(fullPathName[fullPathName.Count - 1]);
                }

                if (childType == typeof(JVLibComposite))
                {
                    return parentContainer.SearchChildWithName<JVLibDirectory>(fullPathName[fullPathName.Count - 1]);
                }

                return parentContainer.SearchChildWithName(fullPathName[fullPathName.Count - 1], childType);
			}
		}

	    /// <summary>
	    /// Search this container for a non initialized child containing. Notice: For performance only the name different.
        /// Notice that the instance is non-initialized and can only be used for searching with BinarySearch.
	    /// </summary>
	    /// <typeparam name="TType">Element type of the child</typeparam>
        /// <param name="name">Name of the child.</param>
	    /// <returns>Returns child with name or null if no elements was found</returns>
        public TType SearchChildWithName<TType>(string name) where TType : JVLibComponent, new()
        {
            return SearchChildWithName(name, typeof(TType)) as TType;
		}

	    public JVLibComponent SearchChildWithName(string name, System.Type childType)
	    {
		    lock (Gate)
		    {
				if (Children.Count < 1 || string.IsNullOrEmpty(name))
					return null;
				
				CheckForSorting(); // So that the search is correct
			
			    var child = JVLibComponent.CreateSearchItem(this, name, childType);
			    var idx = Children.BinarySearch(child);
			    return idx > -1 ? Children[idx] : null;
			}
	    }

	    public HashSet<string> GetChildNames()
	    {
			lock(Gate)
				return new HashSet<string>(Children.Select(child => child.Name));
	    }

        private string CheckNameForChild(string preferedChildName)
		{
			lock(Gate)
				return ComponentNameHandler.CheckName(GetChildNames(), preferedChildName, "New Component");
        }

		/// <summary>
		/// Sorts the library directories and libraries or all descendants.
		/// </summary>
		/// <param name="recursive">if the function should iterate recursive to all descendants or only direct children.</param>
		public void Sort(bool recursive)
		{
			lock(Gate)
			{
				CheckForSorting();
				if (!recursive)
					return;

				Children
					.OfType<JVLibComposite>()
					.Execute(child => child.Sort(true));
			}
		}

        /// <summary>
        /// Determines whether the specified descendant is a descendant of this library tree structure.
        /// </summary>
        /// <param name="descendant">The descendant.</param>
        /// <returns><c>true</c> if the specified descendant is a descendant; otherwise, <c>false</c>.</returns>
        public bool IsAncestor(JVLibComponent descendant)
        {
            if (descendant == null)
                return false;

            return descendant.Path.ContainsAncestor(this);
        }
    }
}
