// Stand-in for the host program's native component factory and object pool manager, which the host
// creates at start-up and hands to Solnolia.JetComponentFactory (ComponentFactory.CreateJetComponentFactory).
using System;
using System.Collections.Generic;

namespace Solnolia.JetComponentFactory.Native
{
    internal sealed class NativeComponentFactoryImpl
    {
        public IntPtr AcceleratorTable;
        public IntPtr PoolManager;
    }

    internal sealed class NativeObjectPoolManagerImpl
    {
        public readonly Dictionary<string, IntPtr> Pools = new Dictionary<string, IntPtr>();

        public static string Key(string projectGuid)
        {
            Guid guid;
            return Guid.TryParse(projectGuid, out guid) ? guid.ToString() : projectGuid;
        }
    }

    /// <summary>
    /// The component factory of the host; Create is what the host calls at start-up.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    public unsafe struct INativeComponentFactory
    {
        public static INativeComponentFactory* Create(IntPtr hAcceleratorTable)
        {
            NativeComponentFactoryImpl impl = new NativeComponentFactoryImpl();
            impl.AcceleratorTable = hAcceleratorTable;
            impl.PoolManager = NativeHeap.Add(new NativeObjectPoolManagerImpl());
            return (INativeComponentFactory*)NativeHeap.Add(impl).ToPointer();
        }

        private NativeComponentFactoryImpl Impl
        {
            get { fixed (INativeComponentFactory* self = &this) return NativeHeap.Get<NativeComponentFactoryImpl>((IntPtr)self); }
        }

        public INativeObjectPoolManager* GetObjectPoolManager()
        {
            return (INativeObjectPoolManager*)Impl.PoolManager.ToPointer();
        }

        /// <summary>
        /// The host's accelerator table (HACCEL).
        /// </summary>
        public IntPtr GetAcceleratorTable()
        {
            return Impl.AcceleratorTable;
        }
    }

    /// <summary>
    /// Holds one object pool per project, keyed by the project guid.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    public unsafe struct INativeObjectPoolManager
    {
        private NativeObjectPoolManagerImpl Impl
        {
            get { fixed (INativeObjectPoolManager* self = &this) return NativeHeap.Get<NativeObjectPoolManagerImpl>((IntPtr)self); }
        }

        /// <summary>
        /// Called by the host when a project is created or opened; an existing pool is returned as it is, a new
        /// one holds the objects of the project's .jop file when there is one.
        /// </summary>
        public INativeObjectPool* CreateObjectPool(string projectGuid, string projectFullFileName)
        {
            NativeObjectPoolManagerImpl impl = Impl;
            lock (impl)
            {
                string key = NativeObjectPoolManagerImpl.Key(projectGuid);
                IntPtr ptr;
                if (!impl.Pools.TryGetValue(key, out ptr))
                {
                    NativeObjectPoolImpl pool = new NativeObjectPoolImpl(key, projectFullFileName);
                    NativeObjectPoolFile.Load(pool);
                    ptr = NativeHeap.Add(pool);
                    impl.Pools.Add(key, ptr);
                }
                return (INativeObjectPool*)ptr.ToPointer();
            }
        }

        /// <summary>
        /// Null when the project has no pool.
        /// </summary>
        public INativeObjectPool* GetObjectPool(string projectGuid)
        {
            NativeObjectPoolManagerImpl impl = Impl;
            lock (impl)
            {
                IntPtr ptr;
                return impl.Pools.TryGetValue(NativeObjectPoolManagerImpl.Key(projectGuid), out ptr) ? (INativeObjectPool*)ptr.ToPointer() : null;
            }
        }

        /// <summary>
        /// Called by the host when a project is closed; the observers get OnDisposed.
        /// </summary>
        public void RemoveObjectPool(string projectGuid)
        {
            NativeObjectPoolManagerImpl impl = Impl;
            IntPtr ptr;
            lock (impl)
            {
                string key = NativeObjectPoolManagerImpl.Key(projectGuid);
                if (!impl.Pools.TryGetValue(key, out ptr))
                {
                    return;
                }
                impl.Pools.Remove(key);
            }
            NativeHeap.Get<NativeObjectPoolImpl>(ptr).NotifyDisposed();
        }
    }
}
