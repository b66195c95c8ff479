// Stand-in for the host program's native object pool of one project: it holds the project's objects
// (variables, macros, events, masks, styles, ...) with their names, ids, types, properties and
// child references, and tells its observers when objects are added, changed or removed.
using System;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;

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

        /// <summary>
        /// Whether the object is of the object types that the search kind names: variables by their variable type,
        /// masks (by their mask type where the kind names one), containers, macros, the style objects of the attributes,
        /// and as drawn objects (Drawable, GraphicsRepresentation, and ObjectDynamic, which the object label reference
        /// list passes for its graphical reference) buttons, soft keys, containers and XY graphs. The kinds that name no object type (All,
        /// ObjectNone, the child kinds) take every object; those that name an object type the pool has none of
        /// (picture objects, list inputs, polygons) take none.
        /// </summary>
        public static bool IsOfSearchType(NativeObjectImpl obj, ObjectFactorySearchType searchType)
        {
            NativeObjectType type = (NativeObjectType)obj.Type;
            switch (searchType)
            {
                case ObjectFactorySearchType.All:
                case ObjectFactorySearchType.ObjectNone:
                case ObjectFactorySearchType.ChildObjects:
                case ObjectFactorySearchType.ListInputChild:
                    return true;
                case ObjectFactorySearchType.Container:
                    return type == NativeObjectType.Container;
                case ObjectFactorySearchType.Mask:
                    return type == NativeObjectType.Mask;
                case ObjectFactorySearchType.AlarmMask:
                    return IsMaskOfType(obj, MaskType.AlarmMask);
                case ObjectFactorySearchType.SoftkeyMask:
                    return IsMaskOfType(obj, MaskType.SoftKeyMask);
                case ObjectFactorySearchType.WorkingSet:
                    return IsMaskOfType(obj, MaskType.WorkingSet);
                case ObjectFactorySearchType.Macro:
                    return type == NativeObjectType.Macro;
                case ObjectFactorySearchType.StringVariable:
                // as the object label reference list passes it for its string variable (the kinds are no flags: the two
                // together are a value of their own); the list's row takes a string variable only
                case ObjectFactorySearchType.ObjectVariableBool | ObjectFactorySearchType.ObjectVariableString:
                    return type == NativeObjectType.StringVariable;
                case ObjectFactorySearchType.LineAttributes:
                    return type == NativeObjectType.LineStyle;
                case ObjectFactorySearchType.FillAttributes:
                    return type == NativeObjectType.FillStyle;
                case ObjectFactorySearchType.FontAttributes:
                    return type == NativeObjectType.Font;
                case ObjectFactorySearchType.Drawable:
                case ObjectFactorySearchType.GraphicsRepresentation:
                case ObjectFactorySearchType.ObjectDynamic:
                    return type == NativeObjectType.Button || type == NativeObjectType.SoftKey || type == NativeObjectType.Container || type == NativeObjectType.XYGraph;
                default:
                    return false;
            }
        }

        /// <summary>A mask whose mask type (the property the host sets when it adds the mask) is the given one.</summary>
        private static bool IsMaskOfType(NativeObjectImpl obj, MaskType maskType)
        {
            lock (obj)
            {
                object value;
                return obj.Type == (int)NativeObjectType.Mask && obj.Properties.TryGetValue("MaskType", out value) && Equals(value, (int)maskType);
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
    /// The callbacks of a native pool observer (the native half of Solnolia.JetComponentFactory forwarded them to its ObjectPool).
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
        /// The objects that a parameter of a macro command (the command's id) may take: those of the parameter's
        /// search kind that are not marked to delete, among the parent's children when a parent is given (the kinds
        /// of child objects take none without one).
        /// </summary>
        public INativeBaseObject*[] GetEnumMacroComponents(int commandId, ObjectFactorySearchType searchType, INativeBaseObject* pParent)
        {
            NativeObjectPoolImpl impl = Impl;
            List<NativeObjectImpl> candidates = new List<NativeObjectImpl>();
            if (pParent != null)
            {
                NativeObjectImpl parent = NativeHeap.Get<NativeObjectImpl>((IntPtr)pParent);
                lock (parent) candidates = parent.Children.ConvertAll(child => NativeHeap.Get<NativeObjectImpl>(child));
            }
            else if (searchType != ObjectFactorySearchType.ChildObjects && searchType != ObjectFactorySearchType.ListInputChild)
            {
                lock (impl) candidates.AddRange(impl.Objects);
            }

            List<NativeObjectImpl> found = candidates.FindAll(obj => !obj.MarkedToDelete && NativeObjectPoolImpl.IsOfSearchType(obj, searchType));
            INativeBaseObject*[] objects = new INativeBaseObject*[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                objects[i] = (INativeBaseObject*)found[i].Ptr.ToPointer();
            }
            return objects;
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
