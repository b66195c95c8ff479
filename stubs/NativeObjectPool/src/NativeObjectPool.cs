// Stand-in for the host program's native object pool of one project: it holds the project's objects
// (variables, macros, events, masks, styles, ...) with their names, ids, types, properties and
// child references, and tells its observers when objects are added, changed or removed.
using System;
using System.Collections.Generic;

namespace Solnolia.JetComponentFactory.Native
{
    internal sealed class NativeObjectImpl
    {
        public NativeObjectPoolImpl Pool;
        public IntPtr Ptr;
        public int Type;
        public string TypeName;
        public string Name;
        public uint ObjectId;
        public bool MarkedToDelete;
        public bool ExcludeFromCompile;
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        public readonly List<IntPtr> Children = new List<IntPtr>();
    }

    internal sealed class NativeObjectPoolImpl
    {
        public readonly string ProjectGuid;
        public readonly string ProjectFullFileName;
        public bool Modified;
        public readonly List<NativeObjectImpl> Objects = new List<NativeObjectImpl>();
        public readonly Dictionary<string, IntPtr> Masks = new Dictionary<string, IntPtr>();
        public readonly List<IntPtr> Observers = new List<IntPtr>();

        public NativeObjectPoolImpl(string projectGuid, string projectFullFileName)
        {
            ProjectGuid = projectGuid;
            ProjectFullFileName = projectFullFileName;
        }

        public NativeObjectImpl Create(int type, string typeName)
        {
            NativeObjectImpl obj = new NativeObjectImpl();
            lock (this)
            {
                uint id = 1;
                foreach (NativeObjectImpl other in Objects)
                {
                    id = Math.Max(id, other.ObjectId + 1);
                }
                obj.Pool = this;
                obj.Type = type;
                obj.TypeName = typeName;
                obj.ObjectId = id;
                obj.Name = typeName + id;
                // The XPath of the object's template node in its platform template, where its events are listed.
                obj.Properties["PlatformManagerEventQuery"] = "Components/Component[@Name='" + typeName + "']";
                obj.Ptr = NativeHeap.Add(obj);
                Objects.Add(obj);
                Modified = true;
            }
            return obj;
        }

        public bool IsNameFree(string name, NativeObjectImpl self)
        {
            lock (this)
            {
                return !Objects.Exists(o => o != self && !o.MarkedToDelete && o.Name == name);
            }
        }

        public bool IsIdFree(uint id, NativeObjectImpl self)
        {
            lock (this)
            {
                return !Objects.Exists(o => o != self && o.ObjectId == id);
            }
        }

        private List<INativeObjectPoolObserver> Targets()
        {
            List<INativeObjectPoolObserver> targets = new List<INativeObjectPoolObserver>();
            lock (this)
            {
                foreach (IntPtr ptr in Observers)
                {
                    targets.Add(NativeHeap.Get<INativeObjectPoolObserver>(ptr));
                }
            }
            return targets;
        }

        public unsafe void NotifyAdded(IntPtr obj)
        {
            foreach (INativeObjectPoolObserver target in Targets()) target.OnItemAdded((INativeBaseObject*)obj.ToPointer());
        }

        public unsafe void NotifyChanged(IntPtr obj)
        {
            foreach (INativeObjectPoolObserver target in Targets()) target.OnItemChanged((INativeBaseObject*)obj.ToPointer());
        }

        public unsafe void NotifyChildItemsChanged(IntPtr obj)
        {
            foreach (INativeObjectPoolObserver target in Targets()) target.OnChildItemsChanged((INativeBaseObject*)obj.ToPointer());
        }

        public unsafe void NotifyMaskAdded(IntPtr mask, string maskGuid)
        {
            foreach (INativeObjectPoolObserver target in Targets()) target.OnMaskAdded((INativeVisual*)mask.ToPointer(), maskGuid);
        }

        public void NotifyDisposed()
        {
            foreach (INativeObjectPoolObserver target in Targets()) target.OnDisposed();
        }
    }

    /// <summary>
    /// The callbacks of a native pool observer (the native half of 003 forwarded them to its ObjectPool).
    /// </summary>
    public unsafe interface INativeObjectPoolObserver
    {
        void OnItemAdded(INativeBaseObject* pObject);
        void OnItemChanged(INativeBaseObject* pObject);
        void OnChildItemsChanged(INativeBaseObject* pParentObject);
        void OnMaskAdded(INativeVisual* pNewModel, string sNewMaskGuid);
        void OnDisposed();
    }

    /// <summary>
    /// A registered observer of a native pool.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    public unsafe struct NativeObjectObserver
    {
        public static NativeObjectObserver* Create(INativeObjectPoolObserver target)
        {
            return (NativeObjectObserver*)NativeHeap.Add(target).ToPointer();
        }

        public static void Release(NativeObjectObserver* pObserver)
        {
            NativeHeap.Remove((IntPtr)pObserver);
        }
    }

    /// <summary>
    /// The object pool of one project.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    public unsafe struct INativeObjectPool
    {
        private NativeObjectPoolImpl Impl
        {
            get { fixed (INativeObjectPool* self = &this) return NativeHeap.Get<NativeObjectPoolImpl>((IntPtr)self); }
        }

        public string GetProjectGuid()
        {
            return Impl.ProjectGuid;
        }

        public string GetProjectFullFileName()
        {
            return Impl.ProjectFullFileName;
        }

        public bool IsModified()
        {
            return Impl.Modified;
        }

        /// <summary>The host's own handler of a pool marked modified (by its project's guid): it marks the project modified.</summary>
        public static Action<string> ModifiedSet;

        public void SetModified(bool modified)
        {
            Impl.Modified = modified;
            if (modified)
                ModifiedSet?.Invoke(Impl.ProjectGuid);
        }

        /// <summary>
        /// Writes the pool to the project's .jop file (see NativeObjectPoolFile) and clears its modified flag.
        /// </summary>
        public void Save()
        {
            NativeObjectPoolFile.Save(Impl);
        }

        public void AddObserver(NativeObjectObserver* pObserver)
        {
            NativeObjectPoolImpl impl = Impl;
            lock (impl) impl.Observers.Add((IntPtr)pObserver);
        }

        public void RemoveObserver(NativeObjectObserver* pObserver)
        {
            NativeObjectPoolImpl impl = Impl;
            lock (impl) impl.Observers.Remove((IntPtr)pObserver);
        }

        /// <summary>
        /// Creates an object with the next free id and the name typeName + id; the observers get OnItemAdded.
        /// </summary>
        public INativeBaseObject* CreateNewObject(int type, string typeName)
        {
            NativeObjectPoolImpl impl = Impl;
            NativeObjectImpl obj = impl.Create(type, typeName);
            impl.NotifyAdded(obj.Ptr);
            return (INativeBaseObject*)obj.Ptr.ToPointer();
        }

        /// <summary>
        /// Called by the host when a mask (screen) of the project is created or opened; the observers get OnMaskAdded.
        /// </summary>
        public INativeVisual* AddMask(string maskGuid, int type, string typeName)
        {
            NativeObjectPoolImpl impl = Impl;
            NativeObjectImpl obj = impl.Create(type, typeName);
            lock (impl) impl.Masks[maskGuid] = obj.Ptr;
            impl.NotifyMaskAdded(obj.Ptr, maskGuid);
            return (INativeVisual*)obj.Ptr.ToPointer();
        }

        /// <summary>
        /// Null when the pool has no mask with this guid.
        /// </summary>
        public INativeVisual* GetMask(string maskGuid)
        {
            NativeObjectPoolImpl impl = Impl;
            lock (impl)
            {
                IntPtr ptr;
                return impl.Masks.TryGetValue(maskGuid, out ptr) ? (INativeVisual*)ptr.ToPointer() : null;
            }
        }

        public int GetObjectCount()
        {
            NativeObjectPoolImpl impl = Impl;
            lock (impl) return impl.Objects.Count;
        }

        public INativeBaseObject* GetObjectAt(int index)
        {
            NativeObjectPoolImpl impl = Impl;
            lock (impl) return (INativeBaseObject*)impl.Objects[index].Ptr.ToPointer();
        }

        /// <summary>
        /// Null when no object has this id.
        /// </summary>
        public INativeBaseObject* FindObjectById(uint objectId)
        {
            NativeObjectPoolImpl impl = Impl;
            lock (impl)
            {
                NativeObjectImpl obj = impl.Objects.Find(o => o.ObjectId == objectId);
                return obj == null ? null : (INativeBaseObject*)obj.Ptr.ToPointer();
            }
        }

        /// <summary>
        /// Called by the host to delete an object: it is marked to delete (so it can be restored) and
        /// the observers get OnItemChanged.
        /// </summary>
        public void DeleteObject(INativeBaseObject* pObject)
        {
            NativeObjectPoolImpl impl = Impl;
            NativeObjectImpl obj = NativeHeap.Get<NativeObjectImpl>((IntPtr)pObject);
            if (obj == null || obj.Pool != impl)
            {
                return;
            }
            obj.MarkedToDelete = true;
            impl.Modified = true;
            impl.NotifyChanged(obj.Ptr);
        }
    }
}
