/*
 * Wraps a native component factory pointer in one process-wide instance and hands out managed
 * helpers built over it. CreateJetComponentFactory stores the first instance made from a non-null
 * pointer, and GetJetComponentFactory returns that stored instance or null. Instance getters lock
 * _SyncObject and build the ObjectPoolManager and JvsAcceleratorTable on first use. They return
 * null once the instance is disposed or its pointer is cleared. Dispose clears the pointer and
 * disposes both cached objects but leaves the static instance in place, so GetJetComponentFactory
 * still returns it afterwards and its getters then yield null.
 */
using System;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Base
{
    public class ComponentFactory : IDisposable
    {
        //****************************************************************
        #region constructor of JetComponentFactory
        /// <summary>
        /// Constuctor of the JetComponentFactory
        /// </summary>
        /// <param name="pNativeComponentFactory">pointer of the native component factory</param>
        private unsafe ComponentFactory(INativeComponentFactory* pNativeComponentFactory)
        {
            // This lock guards _Disposed, the native pointer and both cached helpers, and every
            // instance getter and disposal step takes it.
            _SyncObject = new object();
            _Disposed = false;
            // The pointer is only stored here; disposal later drops the reference without calling
            // anything on the native object.
            m_pNativeComponentFactory = pNativeComponentFactory;
        }
        #endregion constructor of JetComponentFactory
        //****************************************************************
        #region Private Members
        #region Dispose

        #region _DisposeManaged
        private void _DisposeManaged()
        {
            lock (_SyncObject)
            {
                // A second Dispose returns here, so the helpers are disposed at most once through
                // this path.
                if (_Disposed == true)
                {
                    return;
                }

                // The flag is set before teardown, so a getter that runs after the lock is
                // released sees it and returns null.
                _Disposed = true;
                // _DisposeUnmanaged takes _SyncObject again; C# lock is reentrant on the same
                // thread, so the nested lock does not deadlock.
                _DisposeUnmanaged();
            }
        }
        #endregion _DisposeManaged
        //*************************************************
        #region _DisposeUnmanaged
        private unsafe void _DisposeUnmanaged()
        {
            lock (_SyncObject)
            {
                // With the pointer cleared, the getters fail their null check even on the path
                // that never sets _Disposed.
                m_pNativeComponentFactory = null;
                if(_ObjectPoolManager != null)
                {
                    if(_ObjectPoolManager != null)
                    {
                        // The manager in turn disposes every object pool it has tracked.
                        _ObjectPoolManager.Dispose();
                    }
                    _ObjectPoolManager = null;
                }
                if (_acceleratorTable != null)
                {
                    if (_acceleratorTable != null)
                    {
                        _acceleratorTable.Dispose();
                    }
                    _acceleratorTable = null;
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
                // This path skips _Disposed, so it can run again, but the getters still return
                // null because the pointer is now null.
                _DisposeUnmanaged();
            }
        }
        #endregion Dispose

        #endregion Dispose
        #endregion Private Members
        //************************************************
        #region Public Members

        #region event

        #endregion event
        #region Methods
        //****************************************************************
        #region CreateJetComponentFactory
        public static unsafe ComponentFactory CreateJetComponentFactory(INativeComponentFactory* pNativeComponentFactory)
        {
            // The static lock serializes creation so that only one instance is ever stored.
            lock (_FactorySyncObject)
            {
                // A null pointer yields null and leaves any stored instance untouched.
                if (pNativeComponentFactory == null)
                {
                    return null;
                }

                // Once an instance exists, it is returned and the pointer passed in is ignored.
                // For example, a create with pointer A followed by a create with pointer B returns
                // the same object, which still wraps A.
                if (_ComponentFactory != null)
                {
                    return _ComponentFactory;
                }
                else
                {
                    _ComponentFactory = new ComponentFactory(pNativeComponentFactory);
                    if (_ComponentFactory == null)
                    {
                        throw new System.NullReferenceException("");
                    }
                    return _ComponentFactory;
                }
            }
        }
        #endregion CreateJetComponentFactory
        //************************************************
        #region GetJetComponentFactory
        public static ComponentFactory GetJetComponentFactory()
        {
            lock (_FactorySyncObject)
            {
                // Returns null until a create call with a non-null pointer has succeeded.
                if (_ComponentFactory == null)
                {
                    return null;
                }
                else
                {
                    return _ComponentFactory;
                }
            }
        }
        #endregion GetJetComponentFactory
        //************************************************
        #region GetObjectPoolManager
        public unsafe ObjectPoolManager GetObjectPoolManager()
        {
            // The manager is built on first use over the native manager and kept until Dispose.
            lock (_SyncObject)
            {
                if (_Disposed || m_pNativeComponentFactory == null)
                {
                    return null;
                }
                if (_ObjectPoolManager == null)
                {
                    // If the native side returns null, nothing is cached and the next call asks
                    // the native factory again.
                    INativeObjectPoolManager* pNativeObjectPoolManager = m_pNativeComponentFactory->GetObjectPoolManager();
                    if (pNativeObjectPoolManager != null)
                    {
                        _ObjectPoolManager = new ObjectPoolManager(pNativeObjectPoolManager);
                    }
                }
                return _ObjectPoolManager;
            }
        }
        #endregion GetObjectPoolManager
        //************************************************
        #region GetAcceleratorTable
        public unsafe JvsAcceleratorTable GetAcceleratorTable()
        {
            lock (_SyncObject)
            {
                if (_Disposed || m_pNativeComponentFactory == null)
                {
                    return null;
                }
                if (_acceleratorTable == null)
                {
                    // The table object is created once and then reused; only its contents are
                    // reloaded on each call.
                    _acceleratorTable = new JvsAcceleratorTable();
                }
                // Reads the host's table again when its handle changed; a null handle leaves the table empty.
                _acceleratorTable.LoadAcceleratorsW(m_pNativeComponentFactory->GetAcceleratorTable());
                return _acceleratorTable;
            }
        }
        #endregion GetAcceleratorTable
        //*************************************************
        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            // Disposal already happened in Dispose(true), so the finalizer call is suppressed.
            GC.SuppressFinalize(this);
        }
        #endregion Dispose
        #endregion Methodss
        //****************************************************************
        #region Properties

        #endregion Properties
        //***************************************************************
        #endregion Public Members
        //***************************************************************
        #region Fields
        private static object _FactorySyncObject = new object();
        //*************************************************
        private static ComponentFactory _ComponentFactory = null;
        /// <summary>
        /// Set only by _DisposeManaged, which is reached through the public Dispose.
        /// </summary>
        private bool _Disposed = false;
        private unsafe INativeComponentFactory* m_pNativeComponentFactory;
        private readonly object _SyncObject;
        private ObjectPoolManager _ObjectPoolManager;
        private JvsAcceleratorTable _acceleratorTable;
        #endregion Fields
    }
}
