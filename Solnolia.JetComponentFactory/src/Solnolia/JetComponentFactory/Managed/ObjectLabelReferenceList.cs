namespace Solnolia.JetComponentFactory.Managed
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;

	using Solnolia.Common;
	using Solnolia.Common.Components;
	using Solnolia.Common.Components.ComponentModel;
	using Solnolia.Common.DataTypes.JetViewSystem;
	using Solnolia.JetComponentFactory.Native;

	/// <summary>
	/// <see cref="ObjectLabelReferenceList"/> is the managed representation of <see cref="INativeObjectLabelReferenceList"/> class in
	/// native object LIB.
	/// </summary>
	public class ObjectLabelReferenceList : ObjectPoolItem
	{
		#region Fields

		/// <summary>
		/// List of the label references - <c>List&lt;ObjectLabelReference&gt;</c> is a wrapper for
		/// <see cref="INativeObjectLabelReferenceList.GetPointer"/>().
		/// </summary>
		protected BindingListWithRemovingEventHandler<ObjectLabelReference> _labelReferences;

		#endregion
		#region Constructor
		/// <summary>
		/// Constructor of a <see cref="ObjectLabelReferenceList"/> - called by <see cref="ObjectPool"/>.
		/// </summary>
		/// <remarks>
		/// <c>Ctor</c> is called by <see cref="ObjectPool.CreateObjectPoolItem"/>()!
		/// </remarks>
		/// <param name="pNative">
		/// Native Pointer of <see cref="INativeObjectLabelReferenceList"/> (from GetPointer())
		/// </param>
		/// <param name="objectPool">
		/// Reference to <see cref="ObjectPool"/> - instance.
		/// </param>
		public unsafe ObjectLabelReferenceList(INativeObjectLabelReferenceList* pNative, ObjectPool objectPool)
			: base((INativeBaseObject*)pNative, objectPool)
		{
			// The flag stays false until every step below has run, so any exception thrown on the
			// way leaves it false and the finally block releases what the base constructor already
			// set up.
			bool bOk = false;

			try
			{
				// create ref list
				_labelReferences = new BindingListWithRemovingEventHandler<ObjectLabelReference> ();
				// the native list's rows, before the handlers below are added: per row "object to label,string variable,
				// font type,graphical reference" (object ids, 0 for none), the rows separated by ';'
				foreach (string row in GetNativeValue<string>("LabelReferences", "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] ids = row.Split(',');
					_labelReferences.Add(new ObjectLabelReference(this, _objectPool.GetObjectPoolItemById(uint.Parse(ids[0])),
						_objectPool.GetObjectPoolItemById(uint.Parse(ids[1])) as StringVariableItem, (ISOFontType)int.Parse(ids[2]),
						_objectPool.GetObjectPoolItemById(uint.Parse(ids[3]))));
				}
				// The list is opened for edit, add and remove so that a bound grid can change
				// entries directly; the handlers below are what keep the pool's modified state in
				// step with those edits.
				_labelReferences.AllowEdit = true;
				_labelReferences.AllowNew = true;
				_labelReferences.AllowRemove = true;
				AddEventHandler();

				// This subscription must be undone in MMMDtor, otherwise the pool keeps this list
				// alive through the delegate and keeps calling it after disposal.
				_objectPool.ItemChanged += OnObjectPoolItemChanged;
				// pass sucessfull CTor
				bOk = true;
			}
			finally
			{
				if (!bOk)
				{
					// failure - if not done yet, clean up all references resources (similar to Dtor)
					base.Dispose(true);
				}
			}
		}

        /// <summary>
        /// Destrcutor 
        /// </summary>
        private void MMMDtor()
        {
            // remove property event handler
            RemoveEventHandler();
            // Unsubscribing here is the counterpart of the subscription made in the constructor;
            // without it the pool would still hold this instance after Dispose.
            _objectPool.ItemChanged -= OnObjectPoolItemChanged;
        }
        /// <summary>
        /// Finalizer
        /// </summary>
        private void MMMFinalizer()
        {
        }
		#endregion
		#region Interface - ObjectPoolItem overrides
		/// <summary>
		/// All depending <see cref="ObjectPoolItem"/>-Objects.
		/// </summary>
		/// <param name="flags">Action Flags to set. See <see cref="FlagsGetDependingObjects"/>.</param>
		/// <returns>
		/// <c>Collection&lt;ObjectPoolItem&gt;</c> of all <see cref="ObjectPoolItem"/>-Objects that are needed/used.
		/// </returns>
		public override Collection<ObjectPoolItem> GetDependingObjects(FlagsGetDependingObjects flags)
		{
			ObjectPoolItem poolItem = null;
			Collection<ObjectPoolItem> depObjects = null;
			ObjectLabelReference labelRef = null;

			depObjects = new Collection<ObjectPoolItem>();
			// Each entry is checked in a fixed order, ObjectToLabel, then StringVariable, then
			// GraphicalReference, and that order decides which object is returned first when
			// BreakAfterFirstFind is set.
			foreach (ObjectLabelReference pLabelRef in _labelReferences)
			{
				labelRef = pLabelRef;

				// ObjectToLabel
				poolItem = labelRef.ObjectToLabel;
				if (poolItem != null)
				{
					// In configuration mode, objects already marked to delete are left out, so a
					// pending deletion is not reported as a dependency.
					if (flags.HasFlag(FlagsGetDependingObjects.ConfigurationMode))
					{
						// only return not deleted referenced objects
						if (!poolItem.MarkedToDelete)
						{
							depObjects.Add(poolItem);
						}
					}
					else
					{
						// add referenced object
						depObjects.Add(poolItem);
					}

					// The count check means a referenced object that was skipped as marked to
					// delete does not end the search; the loop only stops once something has
					// actually been added.
					if (flags.HasFlag(FlagsGetDependingObjects.BreakAfterFirstFind))
					{
						// break here
						if (depObjects.Count > 0)
						{
							return depObjects;
						}
					}
				}

				// StringVarable
				poolItem = labelRef.StringVariable;
				// The same rules as for ObjectToLabel apply to the string variable slot.
				if (poolItem != null)
				{
					if (flags.HasFlag(FlagsGetDependingObjects.ConfigurationMode))
					{
						// only return not deleted referenced objects
						if (!poolItem.MarkedToDelete)
						{
							depObjects.Add(poolItem);
						}
					}
					else
					{
						// add referenced object
						depObjects.Add(poolItem);
					}

					if (flags.HasFlag(FlagsGetDependingObjects.BreakAfterFirstFind))
					{
						// break here
						if (depObjects.Count > 0)
						{
							return depObjects;
						}
					}
				}

				// GraphicalReference
				poolItem = labelRef.GraphicalReference;
				// The same rules apply to the graphical reference slot.
				if (poolItem != null)
				{
					if (flags.HasFlag(FlagsGetDependingObjects.ConfigurationMode))
					{
						// only return not deleted referenced objects
						if (!poolItem.MarkedToDelete)
						{
							depObjects.Add(poolItem);
						}
					}
					else
					{
						// add referenced object
						depObjects.Add(poolItem);
					}

					if (flags.HasFlag(FlagsGetDependingObjects.BreakAfterFirstFind))
					{
						// break here
						if (depObjects.Count > 0)
						{
							return depObjects;
						}
					}
				}
			}

			// Duplicates are possible: one object referenced by several entries or slots is added
			// once per reference.
			return depObjects;
		}

		/// <summary>
		/// Get this(<see cref="ObjectLabelReferenceList"/>)'s all child <see cref="ObjectPoolItem"/>-Objects that are displayed at 
		/// '<i>NODE-TREE</i>'.
		/// </summary>
		/// <returns>
		/// <c>Collection&lt;ObjectPoolItem&gt;</c> of all <see cref="ObjectPoolItem"/>-Objects that are needed/used at '<i>NODE-TREE</i>'.
		/// </returns>
		public override Collection<ObjectPoolItem> GetObjectChildItemsForTree()
		{
			ObjectPoolItem poolItem = null;
			Collection<ObjectPoolItem> depObjectTree = null;

			depObjectTree = new Collection<ObjectPoolItem>();

			// Only ObjectToLabel feeds the tree; string variables and graphical references never
			// appear as children here.
			foreach (ObjectLabelReference pLabelRef in _labelReferences)
			{
				// ObjectToLabel
				poolItem = pLabelRef.ObjectToLabel;
				if (poolItem != null)
				{
					if (!poolItem.MarkedToDelete)
					{
						depObjectTree.Add(poolItem);
					}
				}
			}

			return depObjectTree;
		}

		/// <summary>
		/// Removes all child reference to given <paramref name="childItem"/>.
		/// </summary>
		/// <param name="childItem"><see cref="ObjectPoolItem"/> to remove all references to.</param>
		/// <returns>Number of references that could be removed</returns>
		/// <remarks>
		/// Called by <see cref="ObjectPool"/> during <see cref="ObjectPool.DeleteItem(ObjectPoolItem)"/>.
		/// </remarks>
		public override int RemoveAllChildReferences(ObjectPoolItem childItem)
		{
			int removedRefs = 0;
			ObjectLabelReference labelRef = null;
			// All three slots are compared on every entry, so one entry can add up to 3 to the
			// count, for example when the same item fills all three slots.
			foreach (ObjectLabelReference pLabelRef in _labelReferences)
			{
				labelRef = pLabelRef;
				if (labelRef.ObjectToLabel == childItem)
				{
					removedRefs++;
					labelRef.ObjectToLabel = null;
				}
				if (labelRef.StringVariable == childItem)
				{
					removedRefs++;
					labelRef.StringVariable = null;
				}
				if (labelRef.GraphicalReference == childItem)
				{
					removedRefs++;
					labelRef.GraphicalReference = null;
				}
			}
			return removedRefs;
		}
		#endregion
		#region Properties

        /// <summary>
        /// Liste der Label-Referenzen - <c>List&lt;ObjectLabelReference&gt;</c> ist ein Wrapper für
        /// <see cref="INativeObjectLabelReferenceList.GetPointer"/>().
        /// </summary>
        public BindingList<ObjectLabelReference> LabelReferences
        {
            get
            {
                return _labelReferences;
            }
        }
		#endregion
		#region Interface
		/// <summary>
		/// Gets all referenceable <see cref="ObjectPoolItem"/>-Objects, 
		/// i.e. all <see cref="ObjectPoolItem"/>-Objects of the same <see cref="ObjectPool"/> without all already referenced objects
		/// by all other <see cref="ObjectLabelReferenceList"/> in all <see cref="ObjectPool"/>.
		/// </summary>
		/// <param name="otherLabel">Do not remove all referenced objects of this <see cref="ObjectLabelReference"/>-Entry.</param>
		/// <returns>
		/// List of all referenceable <see cref="ObjectPoolItem"/>-Objects for <see cref="ObjectLabelReference.ObjectToLabel"/>-Entry.
		/// </returns>
		public List<ObjectPoolItem> GetReferenceableObjects_ObjectToLabel(ObjectLabelReference otherLabel)
		{
			List<ObjectPoolItem> refObjList = null;
			ObjectLabelReference labRef = null;

			// The list is taken from the pool, then objects already labelled by the other entries
			// are removed, so each object can be labelled by at most one entry of this list.
			refObjList = _objectPool.GetEnumMacroComponents(181,
				ObjectFactorySearchType.ObjectNone,
				null);

			foreach (ObjectLabelReference pLabRef in _labelReferences)
			{
				labRef = pLabRef;
				// skip the given label ref
				if (otherLabel != null)
				{
					// The entry being edited keeps its own current target in the result, so a
					// selector can still show that value.
					if (otherLabel == labRef)
						continue;
				}

				// Remove drops only the first match; a null ObjectToLabel is removed only if the
				// pool list itself contains null.
				if (refObjList.Contains (labRef.ObjectToLabel))
				{
					// remove already referenced obects
					refObjList.Remove(labRef.ObjectToLabel);
				}
			}

			return refObjList;
		}

		/// <summary>
		/// Gets all referenceable <see cref="ObjectPoolItem"/>-Objects, i.e. <see cref="ObjectStringVariable"/>-Objects
		/// of the same <see cref="ObjectPool"/>.
		/// </summary>
		/// <returns>
		/// List of all referenceable <see cref="ObjectPoolItem"/>-Objects, i.e. <see cref="ObjectStringVariable"/>-Objects.
		/// </returns>
		public List<ObjectPoolItem> GetReferenceableObjects_StringVariable()
		{
			List<ObjectPoolItem> refObjList = null;

			refObjList = _objectPool.GetEnumMacroComponents(181,
				ObjectFactorySearchType.ObjectVariableBool | ObjectFactorySearchType.ObjectVariableString,
				null);
			// insert empty slot for actElement (= no selection)
			refObjList.Insert (0, null);

			return refObjList;
		}

		/// <summary>
		/// Gets all referenceable <see cref="ObjectPoolItem"/>-Objects, i.e. <see cref="ObjectGraphicReference"/>-Objects
		/// of the same <see cref="ObjectPool"/>.
		/// </summary>
		/// <returns>
		/// List of all referenceable <see cref="ObjectPoolItem"/>-Objects, i.e. <see cref="ObjectGraphicReference"/>-Objects.
		/// </returns>
		public List<ObjectPoolItem> GetReferenceableObjects_GraphicalReference()
		{
			List<ObjectPoolItem> refObjList = null;

			refObjList = _objectPool.GetEnumMacroComponents(181,
				ObjectFactorySearchType.ObjectDynamic,
				null);
			// insert empty slot for actElement (= no selection)
			refObjList.Insert(0, null);

			return refObjList;
		}
		#endregion
		#region Private functions
		/// <summary>
		/// Set <see cref="ObjectPool.Modified"/>-Property (if <see cref="ObjectPool"/> is already loaded)
		/// to indicate the ObjectPool was modified.
		/// </summary>
		protected void SetObjectPoolModified()
		{
			// Changes made while the pool is still loading would otherwise mark a freshly loaded
			// pool as modified.
			if (_objectPool.IsLoaded() == false)
				return;

			// write the rows back into the native list (read by the constructor)
			List<string> rows = new List<string>();
			foreach (ObjectLabelReference labelRef in _labelReferences)
			{
				rows.Add(string.Format("{0},{1},{2},{3}", labelRef.ObjectToLabel?.ObjectId ?? 0, labelRef.StringVariable?.ObjectId ?? 0,
					(int)labelRef.FontType, labelRef.GraphicalReference?.ObjectId ?? 0));
			}
			SetNativeValue("LabelReferences", string.Join(";", rows));

			// mark <see cref="ObjectPool"/> as modified
			_objectPool.Modified = true;
		}

		/// <summary>
		/// Add <see cref="ObjectLabelReferenceList"/>'s event handlers.
		/// </summary>
		protected void AddEventHandler()
		{
			// This must run only once per list; each call adds one more copy of every handler, and
			// each copy marks the pool as modified again.
			BindingListWithRemovingEventHandler<ObjectLabelReference> labelRefs = _labelReferences;
			labelRefs.AddingNew += new AddingNewEventHandler(OnAddingNewLabel);
			_labelReferences.ListChanged += new ListChangedEventHandler(OnLabelListChanged);
			_labelReferences.Removing += new ListChangedEventHandler(OnLabelListRemoving);

			foreach (ObjectLabelReference pLabel in _labelReferences)
			{
				pLabel.PropertyChanged += new PropertyChangedEventHandler(OnLabelReferencePropertyChanged);
			}
		}

		/// <summary>
		/// Remove <see cref="ObjectLabelReferenceList"/>'s event handlers.
		/// </summary>
		protected void RemoveEventHandler()
		{
			// New delegate instances still unsubscribe correctly, because delegates with the same
			// target and method compare equal.
			BindingListWithRemovingEventHandler<ObjectLabelReference> labelRefs = _labelReferences;
			labelRefs.AddingNew -= new AddingNewEventHandler(OnAddingNewLabel);
			_labelReferences.ListChanged -= new ListChangedEventHandler(OnLabelListChanged);
			_labelReferences.Removing -= new ListChangedEventHandler(OnLabelListRemoving);

			foreach (ObjectLabelReference pLabel in _labelReferences)
			{
				pLabel.PropertyChanged -= new PropertyChangedEventHandler(OnLabelReferencePropertyChanged);
			}
		}
		#endregion
		#region Private Member - Events / Delegates
		/// <summary>
		/// Event to handle adding new <see cref="ObjectLabelReference"/>-Entry.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnAddingNewLabel(object sender, AddingNewEventArgs e)
		{
			ObjectLabelReference labelRef = null;

			// create and add new Label-Ref
			labelRef = new ObjectLabelReference();
			if (labelRef != null)
			{
				// The handler is attached before the item reaches the list, so edits made to the
				// new entry are tracked from the start.
				labelRef.PropertyChanged += new PropertyChangedEventHandler(OnLabelReferencePropertyChanged);
				// Return new Label...
				e.NewObject = labelRef;

				// Set objectPool as modified
				SetObjectPoolModified();
			}
		}

		/// <summary>
		/// Event to handle list item changes of <see cref="ObjectLabelReferenceList"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnLabelListChanged(object sender, ListChangedEventArgs e)
		{
			BindingListWithRemovingEventHandler<ObjectLabelReference> labelRefs = null;
			ObjectLabelReference labelRef = null;

			// get correct object representing the changed BindingList
			labelRefs = sender as BindingListWithRemovingEventHandler<ObjectLabelReference>;
			Debug.Assert(labelRefs != null);
			if (labelRefs == null)
				return;

			switch (e.ListChangedType)
			{
				case ListChangedType.Reset:
					SetObjectPoolModified();
					break;
				case ListChangedType.ItemAdded:
					// update reference
					labelRef = labelRefs[e.NewIndex];
					if (labelRef != null)
					{
						labelRef.ObjectLabelReferenceList = this;
					}
					// the new row is in the list now (AddingNew marked the pool modified before)
					SetObjectPoolModified();
					break;
				case ListChangedType.ItemDeleted:
					SetObjectPoolModified();
					break;
				case ListChangedType.ItemMoved:
					SetObjectPoolModified();
					break;
				// Property edits on an item are already reported through
				// OnLabelReferencePropertyChanged, so this case does nothing, which keeps them
				// from being counted twice.
				case ListChangedType.ItemChanged:
					break;
				case ListChangedType.PropertyDescriptorAdded:
				case ListChangedType.PropertyDescriptorDeleted:
				case ListChangedType.PropertyDescriptorChanged:
					break;
				default:
					Debug.Assert(
						false,
						string.Format("{0}: Unknown ListChangeType.", e.ListChangedType)
						);
					break;
			}
		}

		/// <summary>
		/// Event to handle list item will be removed <see cref="ObjectLabelReferenceList"/>.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnLabelListRemoving(object sender, ListChangedEventArgs e)
		{
			BindingListWithRemovingEventHandler<ObjectLabelReference> labelRefs = null;
			ObjectLabelReference labelRef = null;

			// get correct object representing the changed BindingList
			labelRefs = sender as BindingListWithRemovingEventHandler<ObjectLabelReference>;
			Debug.Assert(labelRefs != null);

			Debug.Assert(e.ListChangedType == ListChangedType.ItemDeleted, "unexpected event");
			Debug.Assert(e.NewIndex >= 0 && e.NewIndex < _labelReferences.Count, "Index out of range");

			if (labelRefs == null)
				return;

			// This runs before the item leaves the list, so the index still points at the entry
			// being removed.
			if (e.NewIndex >= 0 && e.NewIndex < labelRefs.Count)
			{
				// get the item which will be removed
				labelRef = labelRefs[e.NewIndex];

				// make sure all references are removed - due to a later save of the ObjectPool...
				labelRef.ObjectToLabel = null;
				// All three slots are cleared so the entry no longer refers to any other object
				// once it is removed.
				labelRef.StringVariable = null;
				labelRef.GraphicalReference = null;
			}
		}

		/// <summary>
		/// Event to handle single item changes of <see cref="ObjectLabelReferenceList"/> (= <see cref="ObjectLabelReference"/>).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void OnLabelReferencePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Set objectPool as modified
			SetObjectPoolModified();
		}

		/// <summary>
		/// Event to handle changes of other <see cref="ObjectPoolItem"/>-Objects inside of <see cref="ObjectPool"/>.
		/// </summary>
		/// <param name="objectPoolItem"></param>
		protected void OnObjectPoolItemChanged(ObjectPoolItem objectPoolItem)
		{
			if (objectPoolItem == null)
				return;

			// Normally RemoveAllChildReferences has already cleared these links; this loop only
			// catches deletions that bypass it, and the asserts report that case in debug builds.
			if (objectPoolItem.MarkedToDelete == true)
			{
				// delete all references to deleted item
				foreach (ObjectLabelReference labelRef in _labelReferences)
				{
					// shouldn't be...: Everting should be done by 'RemoveAllChildReferences', e.g. by 'DeleteItem'
					Debug.Assert(labelRef.ObjectToLabel != objectPoolItem, "Should be called earlier by RemoveAllChildReferences");
					if (labelRef.ObjectToLabel == objectPoolItem)
						labelRef.ObjectToLabel = null;
					Debug.Assert(labelRef.StringVariable != objectPoolItem, "Should be called earlier by RemoveAllChildReferences");
					if (labelRef.StringVariable == objectPoolItem)
						labelRef.StringVariable = null;
					Debug.Assert(labelRef.GraphicalReference != objectPoolItem, "Should be called earlier by RemoveAllChildReferences");
					if (labelRef.GraphicalReference == objectPoolItem)
						labelRef.GraphicalReference = null;
				}
			}
		}

		#endregion
		#region Dtor
		/// <summary>
		/// Common dispose routine, so dtor and finalize can call the same code.
		/// The method handles two cases:
		/// 1. That it is called by the dtor.
		/// 2. That is is called by the finalizer.
		/// </summary>
		/// <param name="disposing">
		/// True, if dtor is called. 
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]
	bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The finally block ensures the base class releases its resources even if
					// unsubscribing throws.
					MMMDtor();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					MMMFinalizer();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		#endregion


	}
}
