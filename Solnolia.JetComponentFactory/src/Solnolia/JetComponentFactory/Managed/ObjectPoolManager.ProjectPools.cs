using System;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class ObjectPoolManager
    {
        /// <summary>
        /// The pool of a project: the managed pool built over the project's native pool on first
        /// use and kept until it is released. Null when the project has no native pool.
        /// </summary>
        public virtual unsafe ObjectPool GetProjectObjectPool(string projectGuid)
        {
            lock (_syncObject)
            {
                if (_Disposed || _pNativeObjectPoolManager == null)
                {
                    return null;
                }

                INativeObjectPool* pNativeObjectPool = _pNativeObjectPoolManager->GetObjectPool(projectGuid);
                if (pNativeObjectPool == null)
                {
                    return null;
                }

                ObjectPool objectPool;
                IntPtr ptr = new IntPtr(pNativeObjectPool);
                if (!_createdObjectPools.TryGetValue(ptr, out objectPool))
                {
                    objectPool = new ObjectPool(pNativeObjectPool);
                    objectPool.ConnectNativeObserver();
                    _createdObjectPools.Add(ptr, objectPool);
                }
                return objectPool;
            }
        }
    }
}
