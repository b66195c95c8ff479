/*
 * Wraps a native object pool for managed callers and keeps one ObjectPoolItem per native object in
 * a cache keyed by the object's address. GetObjectPoolItem creates items lazily. The native side
 * drives updates through the On* callbacks, which refresh or drop cached items and then raise the
 * matching managed events. Every cache access, and every event raised from a callback, runs under
 * _syncObject, so handlers execute while that lock is held. A manual-reset event lets callers
 * block until SetLoaded reports that loading is complete, and both Dispose paths end in
 * ReleaseNative.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class ObjectPool : IObjectPool, IDisposable
    {
        /// <summary>
        /// Checked by HandleDisposed, which throws once this is true; the constructor starts it
        /// false.
        /// </summary>
        protected bool _disposed;

        /// <summary>
        /// One lock guards the item cache, the mask map and the disposed flag. Monitor locks are
        /// reentrant, so a callback that holds this lock can call GetObjectPoolItem, which locks it
        /// again, without deadlocking on the same thread.
        /// </summary>
        protected object _syncObject;

        /// <summary>
        /// When this is null, the lookup methods return null instead of finding or creating items.
        /// </summary>
        protected unsafe INativeObjectPool* _pNativeObjectPool;

        protected unsafe NativeObjectObserver* _pNativeObjectObserver;

        /// <summary>
        /// Wrappers keyed by native object address. Lookups check here before creating a wrapper,
        /// so a pointer found in the cache is never wrapped a second time.
        /// </summary>
        protected Dictionary<IntPtr, ObjectPoolItem> _createdItems;

        /// <summary>
        /// Maps a mask GUID string to the native visual first reported for it; later reports for
        /// the same GUID keep the first pointer.
        /// </summary>
        protected Dictionary<string, IntPtr> _nativeMasks;

        /// <summary>
        /// Created unsignaled; once SetLoaded sets it, it stays set, so every later wait returns
        /// true immediately.
        /// </summary>
        protected ManualResetEvent _loaded;

        /// <summary>
        /// -1 follows the WaitHandle convention for waiting without a timeout.
        /// </summary>
        public static int DefaultWaitIntervalMs = -1;

        public unsafe ObjectPool(INativeObjectPool* pNativeObjectPool)
        {
            this._disposed = false;
            this._syncObject = new object();
            this._createdItems = new Dictionary<IntPtr, ObjectPoolItem>();
            this._nativeMasks = new Dictionary<string, IntPtr>();
            // Stored as given with no null check; a null pointer only makes the lookup methods
            // return null.
            this._pNativeObjectPool = pNativeObjectPool;
            this._loaded = new ManualResetEvent(false);
        }

        private void DisposeManaged()
        {
            this.ReleaseNative();
        }

        public Collection<ObjectPoolItem> GetAllAlarmControls()
        {
            return this.GetAllOfType(NativeObjectType.eAlarmControls);
        }

        public Collection<ObjectPoolItem> GetAllMacros()
        {
            return this.GetAllOfType(NativeObjectType.eMacroFigure);
        }

        public Collection<ObjectPoolItem> GetAllFillStyles()
        {
            return this.GetAllOfType(NativeObjectType.eFillStyle);
        }

        /// <summary>
        /// Builds a new collection under the lock, so callers can enumerate this snapshot while
        /// callbacks keep changing the cache. Disposed items and items whose native pointer is null
        /// are skipped.
        /// </summary>
        public unsafe Collection<ObjectPoolItem> GetAllOfType(NativeObjectType type)
        {
            lock (this._syncObject)
            {
                this.HandleDisposed();
                Collection<ObjectPoolItem> collection = new Collection<ObjectPoolItem>();
                foreach (ObjectPoolItem item in this._createdItems.Values)
                {
                    if (item.Type == type && !item.IsDisposed && !(item.NativeObjectPtr == (void*)0))
                    {
                        collection.Add(item);
                    }
                }

                return collection;
            }
        }

        /// <summary>
        /// Uses the same filtering as GetAllOfType, but across every type.
        /// </summary>
        public unsafe Collection<ObjectPoolItem> GetAll()
        {
            lock (this._syncObject)
            {
                this.HandleDisposed();
                Collection<ObjectPoolItem> collection = new Collection<ObjectPoolItem>();
                foreach (ObjectPoolItem item in this._createdItems.Values)
                {
                    if (!item.IsDisposed && !(item.NativeObjectPtr == (void*)0))
                    {
                        collection.Add(item);
                    }
                }

                return collection;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsLoaded()
        {
            // A zero timeout polls the event without blocking.
            return this.WaitUntilLoaded(0);
        }

        public void SetLoaded()
        {
            if (this._loaded != null)
            {
                this._loaded.Set();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitUntilLoaded(int waitForMs)
        {
            // WaitOne rejects negative timeouts other than -1, so any smaller value is clamped to
            // an infinite wait; for example, -5 becomes -1 and blocks until SetLoaded.
            if (waitForMs < -1)
            {
                waitForMs = -1;
            }

            if (this._loaded != null)
            {
                return this._loaded.WaitOne(waitForMs);
            }

            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool WaitUntilLoaded()
        {
            return this.WaitUntilLoaded(-1);
        }

        /// <summary>
        /// Compares RawObjectPtr, which is not the dictionary key, so this is a linear pass over
        /// every cached item.
        /// </summary>
        public unsafe ObjectPoolItem GetObjectPoolItemByRawPtr(IntPtr objectPtr)
        {
            lock (this._syncObject)
            {
                if (this._pNativeObjectPool == (void*)0)
                {
                    return null;
                }

                foreach (ObjectPoolItem value in this._createdItems.Values)
                {
                    if (value.RawObjectPtr == objectPtr)
                    {
                        return value;
                    }
                }

                return null;
            }
        }

        public virtual IObjectPoolItem GetInterfaceObjectPoolItemById(uint objectId)
        {
            return this.GetObjectPoolItemById(objectId);
        }

        /// <summary>
        /// Returns the cached wrapper or builds one with ObjectPoolItem.FromNative. A null input, a
        /// null native pool or a failed FromNative all yield null.
        /// </summary>
        internal unsafe ObjectPoolItem GetObjectPoolItem(INativeBaseObject* pObject)
        {
            ObjectPoolItem result = null;
            if (pObject == (void*)0)
            {
                return null;
            }

            lock (this._syncObject)
            {
                this.HandleDisposed();
                if (this._pNativeObjectPool == (void*)0)
                {
                    return null;
                }

                result = null;
                if (this._createdItems.TryGetValue(new IntPtr(pObject), out result))
                {
                    return result;
                }

                result = ObjectPoolItem.FromNative(pObject, this);
                if (result == null)
                {
                    return null;
                }

                // The new item is cached under its own ObjectPtr before its properties and
                // references load, so if loading referenced objects asks for this pointer again it
                // gets this instance. Dictionary.Add throws if that key is already present.
                IntPtr objectPtr = result.ObjectPtr;
                this._createdItems.Add(objectPtr, result);
                result.CreateManagedProperties();
                result.LoadReferencedObjects();
                return result;
            }
        }

        public unsafe ObjectPoolItem GetObjectPoolItem(IntPtr objectPtr)
        {
            // A zero handle yields null before any cast to a native pointer.
            if (objectPtr.Equals(IntPtr.Zero))
            {
                return null;
            }

            return this.GetObjectPoolItem((INativeBaseObject*)objectPtr.ToPointer());
        }

        public virtual event Action Disposed;

        protected virtual void raise_Disposed()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            Action handler = this.Disposed;
            if (handler != null)
            {
                handler();
            }
        }

        public virtual event Action<ObjectPoolItem> ItemChanged;

        protected virtual void raise_ItemChanged(ObjectPoolItem item)
        {
            Action<ObjectPoolItem> handler = this.ItemChanged;
            if (handler != null)
            {
                handler(item);
            }
        }

        public virtual event Action<ObjectPoolItem> ItemAdded;

        protected virtual void raise_ItemAdded(ObjectPoolItem item)
        {
            Action<ObjectPoolItem> handler = this.ItemAdded;
            if (handler != null)
            {
                handler(item);
            }
        }

        public virtual event Action<ObjectPoolItem> ItemDisposed;

        protected virtual void raise_ItemDisposed(ObjectPoolItem item)
        {
            Action<ObjectPoolItem> handler = this.ItemDisposed;
            if (handler != null)
            {
                handler(item);
            }
        }

        /// <summary>
        /// Native notification that the pool is gone; it goes straight to ReleaseNative.
        /// </summary>
        public void OnDisposed()
        {
            this.ReleaseNative();
        }

        public unsafe void OnItemChanged(INativeBaseObject* pObject)
        {
            ObjectPoolItem objectPoolItem = null;
            if (pObject == (void*)0)
            {
                return;
            }

            lock (this._syncObject)
            {
                objectPoolItem = null;
                // A change for an object not yet wrapped only creates and caches the wrapper; no
                // ItemChanged is raised for it in this call.
                if (!this._createdItems.TryGetValue(new IntPtr(pObject), out objectPoolItem))
                {
                    objectPoolItem = this.GetObjectPoolItem(new IntPtr(pObject));
                    return;
                }

                if (objectPoolItem == null)
                {
                    return;
                }

                // References are reloaded before OnChange and the event, so handlers see the
                // item's current links.
                objectPoolItem.LoadReferencedObjects();
                objectPoolItem.OnChange();
                this.raise_ItemChanged(objectPoolItem);
            }
        }

        public unsafe void OnItemAdded(INativeBaseObject* pObject)
        {
            ObjectPoolItem objectPoolItem = null;
            if (pObject == (void*)0)
            {
                return;
            }

            lock (this._syncObject)
            {
                // Returns the cached wrapper if the object was already known, so ItemAdded can
                // fire for an existing item.
                objectPoolItem = this.GetObjectPoolItem(pObject);
                if (objectPoolItem == null)
                {
                    return;
                }

                this.raise_ItemAdded(objectPoolItem);
            }
        }

        public unsafe void OnMaskAdded(INativeVisual* pNewModel, string sNewMaskGuid)
        {
            ObjectPoolItem objectPoolItem = null;
            if (pNewModel == (void*)0)
            {
                return;
            }

            lock (this._syncObject)
            {
                // The GUID is recorded only the first time, yet a repeated GUID still raises
                // ItemAdded for the model passed in. A null GUID makes ContainsKey throw
                // ArgumentNullException.
                if (!this._nativeMasks.ContainsKey(sNewMaskGuid))
                {
                    IntPtr value = new IntPtr(pNewModel);
                    this._nativeMasks.Add(sNewMaskGuid, value);
                }

                objectPoolItem = this.GetObjectPoolItem((INativeBaseObject*)pNewModel);
                if (objectPoolItem == null)
                {
                    return;
                }

                this.raise_ItemAdded(objectPoolItem);
            }
        }

        public unsafe void OnChildItemsChanged(INativeBaseObject* pParentObject)
        {
            ObjectPoolItem objectPoolItem = null;
            if (pParentObject == (void*)0)
            {
                return;
            }

            lock (this._syncObject)
            {
                objectPoolItem = null;
                // Unlike OnItemChanged, an unknown parent is wrapped and then still has its
                // references reloaded and ItemChanged raised; OnChange is not called here.
                if (!this._createdItems.TryGetValue(new IntPtr(pParentObject), out objectPoolItem))
                {
                    objectPoolItem = this.GetObjectPoolItem(new IntPtr(pParentObject));
                }

                if (objectPoolItem == null)
                {
                    return;
                }

                objectPoolItem.LoadReferencedObjects();
                this.raise_ItemChanged(objectPoolItem);
            }
        }

        public unsafe void OnItemDisposed(INativeBaseObject* pObject)
        {
            ObjectPoolItem objectPoolItem = null;
            if (pObject == (void*)0)
            {
                return;
            }

            lock (this._syncObject)
            {
                objectPoolItem = null;
                // Objects that were never wrapped are ignored.
                if (!this._createdItems.TryGetValue(new IntPtr(pObject), out objectPoolItem))
                {
                    return;
                }

                // The item is removed first, so GetAll no longer returns it; ItemDisposed handlers
                // then run before the item's own OnDispose.
                if (this._createdItems.Remove(new IntPtr(pObject)))
                {
                    this.raise_ItemDisposed(objectPoolItem);
                }

                objectPoolItem.OnDispose();
            }
        }

        public void HandleDisposed()
        {
            lock (this._syncObject)
            {
                if (this._disposed)
                {
                    // Callers such as GetAll and GetObjectPoolItem fail fast through this check
                    // once the pool is marked disposed.
                    throw new ObjectDisposedException("ObjectPool!");
                }
            }
        }

        public unsafe INativeObjectPool* GetNativeObjectPool()
        {
            return this._pNativeObjectPool;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in ReleaseNative; the managed path reaches it through
            // DisposeManaged.
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.ReleaseNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose(true) has already released the native
            // state.
            GC.SuppressFinalize(this);
        }
    }
}
