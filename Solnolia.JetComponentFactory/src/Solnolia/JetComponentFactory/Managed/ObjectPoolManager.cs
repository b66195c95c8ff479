/*
 * Wraps a native object pool manager and keeps track of the managed ObjectPool wrappers, keyed by
 * native pool address. ComponentFactory creates it on first request and disposes it.
 * CreateNewObjectPool and LoadObjectPool both obtain the pool through GetProjectObjectPool.
 * LoadObjectPool then loads all of the pool's objects and raises ObjectPoolLoaded. Disposal
 * disposes each tracked pool and clears the native pointer, and after that RemoveObjectPool does
 * nothing.
 */
using System;
using System.Collections.Generic;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// Manages the access to all created ObjectPools
    /// Only one instance of ObjectPoolManager in an application.
    /// To get an instance of ObjectPoolManager use 
    /// ComponentFactory.GetJetComponentFactory
    /// </summary>
    public partial class ObjectPoolManager : IDisposable
    {
        //*************************************************
        public unsafe ObjectPoolManager(INativeObjectPoolManager* pNativeObjectPoolManager)
        {
            _pNativeObjectPoolManager = pNativeObjectPoolManager;
            _Disposed = false;
            _syncObject = new object();
            // Keying by the native pool address ties each managed wrapper to one native pool.
            _createdObjectPools = new Dictionary<IntPtr, ObjectPool>();
        }
        //*************************************************
        #region Private Members
        #region Dispose
        #region _DisposeManaged
        private void _DisposeManaged()
        {
            // Both disposal paths end in the same teardown.
            _DisposeUnmanaged();
        }
        #endregion _DisposeManaged
        //*************************************************
        #region _DisposeUnmanaged
        private unsafe void _DisposeUnmanaged()
        {
            lock (_syncObject)
            {
                // Disposal runs once; later calls return here.
                if (_Disposed == true)
                {
                    return;
                }

                _Disposed = true;
                // The pointer is cleared before the loop. A RemoveObjectPool call made while a
                // pool is disposing therefore returns early instead of changing the dictionary
                // during enumeration.
                _pNativeObjectPoolManager = null;
                if (_createdObjectPools != null)
                {
                    foreach (ObjectPool objectPool in _createdObjectPools.Values)
                    {
                        if (objectPool != null)
                        {
                            objectPool.Dispose();
                        }
                    }
                    _createdObjectPools.Clear();
                    // After this the dictionary is null; RemoveObjectPool avoids touching it
                    // because of its pointer check.
                    _createdObjectPools = null;
                }
            }
        }
        #endregion _DisposeUnmanaged
        //*************************************************
        #region Dispose
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)] bool disposeManaged)
        {
            if (disposeManaged)
            {
                _DisposeManaged();
            }
            else
            {
                _DisposeUnmanaged();
            }
        }
        #endregion Dispose

        #endregion Dispose
        #endregion Private Members
        //************************************************
        #region Public Members
        #region Methods
        //****************************************************************
        #region GetProjectObjectPool
        public virtual ObjectPool GetProjectObjectPool(Guid projectGuid)
        {
            // Guid.ToString() uses the default hyphenated form, so both overloads resolve the same
            // project to the same key string.
            return GetProjectObjectPool(projectGuid.ToString());
        }
        #endregion GetProjectObjectPool
        //*************************************************
        #region RemoveObjectPool
        public unsafe void RemoveObjectPool(ObjectPool objectPool)
        {
            lock (_syncObject)
            {
                if (objectPool == null)
                {
                    return;
                }
                // After disposal the native pointer is null, so this returns before touching the
                // nulled dictionary.
                if (_pNativeObjectPoolManager == null)
                {
                    return;
                }
                // The native pool address is the key. Removing an address that is not present is a
                // no-op.
                IntPtr ptr = new IntPtr(objectPool.GetNativeObjectPool());
                _createdObjectPools.Remove(ptr);
            }
        }
        #endregion RemoveObjectPool
        //**********************************************
        #region CreateNewObjectPool
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public bool CreateNewObjectPool(Guid guidProject)
        {
            lock (_syncObject)
            {
                ObjectPool objectPool = GetProjectObjectPool(guidProject);
                // Returns true whenever the lookup yields a non-null pool for the project.
                return (objectPool != null);
            }
        }

        #endregion CreateNewObjectPool
        //*************************************************
        #region LoadObjectPool
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I1)]
        public bool LoadObjectPool(Guid guidProject)
        {
            lock (_syncObject)
            {
                ObjectPool objectPool = GetProjectObjectPool(guidProject);
                if (objectPool == null)
                {
                    return false;
                }
                // Objects are loaded before the event, so handlers see a filled pool. Handlers run
                // while _syncObject is still held.
                objectPool.LoadAllObjects();
                raise_ObjectPoolLoaded(objectPool);
                return true;
            }
        }
        #endregion LoadObjectPool
        public virtual event Action<ObjectPool> ObjectPoolLoaded
        {
            // Synchronized accessors lock on the instance itself, not on _syncObject.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _objectPoolLoaded = (Action<ObjectPool>)System.Delegate.Combine(_objectPoolLoaded, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _objectPoolLoaded = (Action<ObjectPool>)System.Delegate.Remove(_objectPoolLoaded, value);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected virtual void raise_ObjectPoolLoaded(ObjectPool objectPool)
        {

            Action<ObjectPool> handler = null;
            // Copying to a local means a remove on another thread between the null check and the
            // call cannot leave the call with null.
            handler = _objectPoolLoaded;
            if ((handler != null))
            {
                handler(objectPool);
            }
        }
        //*************************************************
        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            // All teardown is done here, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
        #endregion Dispose
        #endregion Methods
        //****************************************************************
        #region Properties

        #endregion Properties
        //***************************************************************
        #endregion Public Members
        //***************************************************************
        #region Fields
        private Action<ObjectPool> _objectPoolLoaded;
        /// <summary>
        /// Set in _DisposeUnmanaged, which both disposal paths reach.
        /// </summary>
        private bool _Disposed;
        private unsafe INativeObjectPoolManager* _pNativeObjectPoolManager;
        /// <summary>
        /// Guards the dictionary, the native pointer and _Disposed for disposal, removal, creation
        /// and loading.
        /// </summary>
        private object _syncObject;
        private Dictionary<IntPtr, ObjectPool> _createdObjectPools;
        #endregion Fields
    }
}
