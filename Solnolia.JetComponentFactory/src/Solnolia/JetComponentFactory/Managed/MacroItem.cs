using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// ObjectPool item for macros
    /// </summary>
    public partial class MacroItem : ObjectPoolItem, IEquatable<MacroItem>
    {
        /// <summary>
        /// A MacroItem which can be used as empty or read only item.
        /// </summary>
        public static MacroItem Empty;

        /// <summary>
        /// Will be raised if the macro code is changed due to a modified
        /// child that is referenced bei the MacroItem
        /// </summary>
        public event EventHandler<MacroCodeChangedByReferencedObjectEventArgs> MacroCodeChangedByReferencedObject;

        /// <summary>
        /// Reference to the editor item resource. If the
        /// resource is not accessible the value is null.
        /// </summary>
        protected object _editor = null;

        /// <summary>
        /// Objects whose property changes are observed by the macro.
        /// </summary>
        private Collection<ObjectPoolItem> _connectedObjects = null;

        /// <summary>
        /// Construct an MacroItem object via the pointer to the unmanaged
        /// native component interface.
        /// </summary>
        /// <param name="pNativeObject">Pointer to the unmanaged native component interface.</param>
        /// <param name="objectPool">Reference to the objectpool.</param>
        public unsafe MacroItem(INativeMacro* pNativeObject, ObjectPool objectPool)
            : base((INativeBaseObject*)pNativeObject, objectPool)
        {
            // The flag is set only after every field is initialized, so the finally block can tell
            // a completed constructor from one that threw.
            bool constructed = false;
            try
            {
                this._editor = null;
                this._connectedObjects = new Collection<ObjectPoolItem>();
                constructed = true;
            }
            finally
            {
                // If initialization threw, the base part is released here because the caller never
                // receives an object to dispose.
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }
        /// <summary>
        /// Releases all managed and unmanaged resources.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in the base Dispose inside a finally, so the base cleanup runs
            // even if code added to the try blocks throws.
            if (disposing)
            {
                try
                {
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
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        /// <summary>
        /// Creates the managed properties and reconnects to the depending objects
        /// once the object pool is loaded.
        /// </summary>
        public override void CreateManagedProperties()
        {
            // The base properties are created first; the reconnection below works on an already
            // initialized item.
            base.CreateManagedProperties();
            // Connections are only rebuilt once the pool is loaded; during loading the referenced
            // objects may not exist yet.
            if (this._objectPool.IsLoaded())
            {
                // Disconnecting before connecting removes the old handlers, so repeated calls do
                // not subscribe the same handler twice and raise the event several times.
                this.DisconnectFromDependingObjects();
                this.ConnectToDependingObjects();
            }
        }
        /// <summary>
        /// Object pool item which serves as empty item and may perform as read only
        /// </summary>
        static unsafe MacroItem()
        {
            // The empty item has no native object and no pool; code that touches the pool on it,
            // such as CreateManagedProperties, would dereference null.
            MacroItem.Empty = new MacroItem(null, null);
        }
        /// <summary>
        /// Creates a new object of the specified object type. If an Id is given that Id is tried to get.
        /// If that is not possible a new object is created and the given Id is ignored.
        /// </summary>
        /// <param name="objectPool">Reference of the object pool.</param>
        /// <param name="openEditor">Determines if the editor is openened after creation.</param>
        /// <returns>The new object.</returns>
        public static ObjectPoolItem CreateNewObject(ObjectPool objectPool, [MarshalAs(UnmanagedType.U1)] bool openEditor)
        {
            // A null pool is rejected up front because the creation call below goes through the
            // pool.
            if (objectPool == null)
            {
                throw new ArgumentNullException("objectPool");
            }
            return objectPool.CreateNewObject(NativeObjectType.MACRO, openEditor);
        }

        /// <summary>
        /// Gets the info object with the given Unique Id and object pool reference.
        /// </summary>
        /// <param name="id">Unique id of an object within the manager.</param>
        /// <param name="objectPool">Reference to the object pool.</param>
        /// <returns>Corresponding info object. Null if there is no info object with the given Unique Id and the given object pool.</returns>
        public static MacroItem Get(uint id, ObjectPool objectPool)
        {
            // Id 0 is never a valid object id, so lookups for it return null without touching the
            // pool.
            MacroItem result;
            if (id < 1u)
            {
                result = null;
            }
            else
            {
                if (objectPool == null)
                {
                    result = null;
                }
                else
                {
                    // This call waits for loading to finish; if loading fails, null is returned
                    // rather than a partial lookup.
                    bool isLoaded = objectPool.WaitUntilLoaded();
                    if (isLoaded)
                    {
                        // The as cast yields null when the id belongs to an object of another
                        // type.
                        result = (objectPool.GetObjectPoolItemById(id) as MacroItem);
                    }
                    else
                    {
                        result = null;
                    }
                }
            }
            return result;
        }
        public bool ShouldSerializeComment()
        {
            // Returning false keeps the Comment property out of designer serialization.
            return false;
        }
        [Browsable(false)]
        /// <summary>
        /// Gets or sets editor.
        /// </summary>
        public object Editor
        {
            get
            {
                return this._editor;
            }
            set
            {
                this._editor = value;
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        /// <summary>
        /// Determines if it equals the other ObjectPoolItem
        /// </summary>
        /// <param name="other">The other object.</param>
        /// <returns>True if it is the same.</returns>
        public virtual bool Equals(MacroItem other)
        {
            // Equality is delegated entirely to the ObjectPoolItem comparison.
            return base.Equals(other);
        }

        /// <summary>
        /// Stops observing the property changes of the connected objects.
        /// </summary>
        private void DisconnectFromDependingObjects()
        {
            // Each handler is removed with the same method it was added with, so the subscription
            // is actually released.
            foreach (ObjectPoolItem current in this._connectedObjects)
            {
                current.PropertyChanged -= new PropertyChangedEventHandler(this.OnDependingObjectPropertyChanged);
            }
            // Clearing the list keeps it in step with the removed subscriptions, so a later
            // connect starts from empty.
            this._connectedObjects.Clear();
        }
        
        /// <summary>
        /// Raises MacroCodeChangedByReferencedObject when a referenced mask changes its file path
        /// or a referenced variable changes its id or name.
        /// </summary>
        /// <param name="sender">The changed object.</param>
        /// <param name="e">The property change arguments.</param>
        private void OnDependingObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            VariableItem newVarItem = null;
            MaskItem newMaskItem = null;
            // Only a file path change of a mask and an id or name change of a variable affect
            // macro code; all other property changes are ignored.
            if (e.PropertyName == "FullFilePath")
            {
                newMaskItem = (sender as MaskItem);
                if (newMaskItem != null)
                {
                    // The delegate is copied to a local so an unsubscribe between the check and
                    // the call cannot leave a null to invoke.
                    EventHandler<MacroCodeChangedByReferencedObjectEventArgs> macroCodeChangedByReferencedObject = this.MacroCodeChangedByReferencedObject;
                    if (macroCodeChangedByReferencedObject != null)
                    {
                        macroCodeChangedByReferencedObject(this, new MacroCodeChangedByReferencedObjectEventArgs(newMaskItem, e.PropertyName));
                    }
                }
            }
            else
            {
                // Both checks must hold: a matching property name raised by a non-variable sender
                // is ignored.
                if (e.PropertyName == "ObjectId" || e.PropertyName == "Name")
                {
                    newVarItem = (sender as VariableItem);
                    if (newVarItem != null)
                    {
                        EventHandler<MacroCodeChangedByReferencedObjectEventArgs> macroCodeChangedByReferencedObject = this.MacroCodeChangedByReferencedObject;
                        if (macroCodeChangedByReferencedObject != null)
                        {
                            macroCodeChangedByReferencedObject(this, new MacroCodeChangedByReferencedObjectEventArgs(newVarItem, e.PropertyName));
                        }
                    }
                }
            }
        }
    }
}
