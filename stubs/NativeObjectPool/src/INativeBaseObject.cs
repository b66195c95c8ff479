// Stand-in for the host program's native pool objects: INativeBaseObject is the common interface
// of every pool object; the other INative* types are the derived object interfaces, reached by
// casting the same pointer, and carry no members of their own here.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Solnolia.JetComponentFactory.Native
{
    [NativeCppClass]
    public unsafe struct INativeBaseObject
    {
        private NativeObjectImpl Impl
        {
            get { fixed (INativeBaseObject* self = &this) return NativeHeap.Get<NativeObjectImpl>((IntPtr)self); }
        }

        public IntPtr GetRawObjectPtr()
        {
            return Impl.Ptr;
        }

        public int GetObjectType()
        {
            return Impl.Type;
        }

        public string GetTypeName()
        {
            return Impl.TypeName;
        }

        public string GetName()
        {
            return Impl.Name;
        }

        /// <summary>
        /// Refuses an empty name and a name that another object of the pool already has.
        /// </summary>
        public bool SetName(string name)
        {
            NativeObjectImpl impl = Impl;
            if (string.IsNullOrEmpty(name) || !impl.Pool.IsNameFree(name, impl))
            {
                return false;
            }
            impl.Name = name;
            impl.Pool.Modified = true;
            return true;
        }

        public uint GetObjectId()
        {
            return Impl.ObjectId;
        }

        /// <summary>
        /// Refuses id 0 and an id that another object of the pool already has.
        /// </summary>
        public bool SetObjectId(uint objectId)
        {
            NativeObjectImpl impl = Impl;
            if (objectId == 0 || !impl.Pool.IsIdFree(objectId, impl))
            {
                return false;
            }
            impl.ObjectId = objectId;
            impl.Pool.Modified = true;
            return true;
        }

        public bool IsMarkedToDelete()
        {
            return Impl.MarkedToDelete;
        }

        public bool IsExcludeFromCompile()
        {
            return Impl.ExcludeFromCompile;
        }

        /// <summary>
        /// Null when the property was never set.
        /// </summary>
        public object GetProperty(string name)
        {
            NativeObjectImpl impl = Impl;
            lock (impl)
            {
                object value;
                return impl.Properties.TryGetValue(name, out value) ? value : null;
            }
        }

        /// <summary>
        /// The names of the properties that are set.
        /// </summary>
        public string[] GetPropertyNames()
        {
            NativeObjectImpl impl = Impl;
            lock (impl) return new List<string>(impl.Properties.Keys).ToArray();
        }

        public void SetProperty(string name, object value)
        {
            NativeObjectImpl impl = Impl;
            lock (impl) impl.Properties[name] = value;
            impl.Pool.Modified = true;
        }

        public int GetChildCount()
        {
            NativeObjectImpl impl = Impl;
            lock (impl) return impl.Children.Count;
        }

        public INativeBaseObject* GetChildAt(int index)
        {
            NativeObjectImpl impl = Impl;
            lock (impl) return (INativeBaseObject*)impl.Children[index].ToPointer();
        }

        /// <summary>
        /// Adds a reference to another object of the pool; the observers get OnChildItemsChanged.
        /// </summary>
        public void AddChild(INativeBaseObject* pChild)
        {
            NativeObjectImpl impl = Impl;
            lock (impl) impl.Children.Add((IntPtr)pChild);
            impl.Pool.Modified = true;
            impl.Pool.NotifyChildItemsChanged(impl.Ptr);
        }

        /// <summary>
        /// Removes one reference; the observers get OnChildItemsChanged when there was one.
        /// </summary>
        public bool RemoveChild(INativeBaseObject* pChild)
        {
            NativeObjectImpl impl = Impl;
            bool removed;
            lock (impl) removed = impl.Children.Remove((IntPtr)pChild);
            if (removed)
            {
                impl.Pool.Modified = true;
                impl.Pool.NotifyChildItemsChanged(impl.Ptr);
            }
            return removed;
        }
    }

    [NativeCppClass] public struct INativeVisual { }
    [NativeCppClass] public struct INativeMask { }
    [NativeCppClass] public struct INativeMacro { }
    [NativeCppClass] public struct INativeAlarmControlObject { }
    [NativeCppClass] public struct INativeButton { }
    [NativeCppClass] public struct INativeProxy { }
    [NativeCppClass] public struct INativeObjectLabelReferenceList { }
    [NativeCppClass] public struct INativeProperty { }
    [NativeCppClass] public struct INativeVariable { }
    [NativeCppClass] public struct INativeBoolVariable { }
    [NativeCppClass] public struct INativeNumberVariable { }
    [NativeCppClass] public struct INativeStringVariable { }
    [NativeCppClass] public struct INativeArrayVariable { }
}
