using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class ObjectPool : INativeObjectPoolObserver
    {
        /// <summary>
        /// Registers this pool as observer of its native pool, so native additions and changes
        /// arrive as On* calls.
        /// </summary>
        internal unsafe void ConnectNativeObserver()
        {
            lock (this._syncObject)
            {
                if (this._pNativeObjectPool == null || this._pNativeObjectObserver != null)
                {
                    return;
                }

                this._pNativeObjectObserver = NativeObjectObserver.Create(this);
                this._pNativeObjectPool->AddObserver(this._pNativeObjectObserver);
            }
        }

        /// <summary>
        /// Detaches from the native pool: the observer is removed, every wrapper is disposed and
        /// the pool leaves the manager. Later reads throw ObjectDisposedException.
        /// </summary>
        public unsafe void ReleaseNative()
        {
            lock (this._syncObject)
            {
                if (this._disposed)
                {
                    return;
                }

                ObjectPoolManager objectPoolManager = NativeComponents.GetObjectPoolMgr();
                if (objectPoolManager != null)
                {
                    objectPoolManager.RemoveObjectPool(this);
                }

                if (this._pNativeObjectObserver != null)
                {
                    if (this._pNativeObjectPool != null)
                    {
                        this._pNativeObjectPool->RemoveObserver(this._pNativeObjectObserver);
                    }
                    NativeObjectObserver.Release(this._pNativeObjectObserver);
                    this._pNativeObjectObserver = null;
                }

                foreach (ObjectPoolItem item in new List<ObjectPoolItem>(this._createdItems.Values))
                {
                    item.OnDispose();
                }

                this._createdItems.Clear();
                this._nativeMasks.Clear();
                this._pNativeObjectPool = null;
                this._disposed = true;
                this.raise_Disposed();
            }
        }

        /// <summary>
        /// Wraps every object of the native pool and marks the pool as loaded.
        /// </summary>
        public unsafe void LoadAllObjects()
        {
            lock (this._syncObject)
            {
                this.HandleDisposed();
                if (this._pNativeObjectPool == null)
                {
                    return;
                }

                int count = this._pNativeObjectPool->GetObjectCount();
                for (int i = 0; i < count; i++)
                {
                    this.GetObjectPoolItem(this._pNativeObjectPool->GetObjectAt(i));
                }

                this.SetLoaded();

                // Macros connect to the objects they use only once the pool is loaded.
                foreach (ObjectPoolItem item in new List<ObjectPoolItem>(this._createdItems.Values))
                {
                    if (item is MacroItem)
                    {
                        item.CreateManagedProperties();
                    }
                }
            }
        }

        /// <summary>
        /// Creates a native object of the given type; openEditor is for the host, which opens the
        /// object's editor. Returns null when the pool is released.
        /// </summary>
        public unsafe ObjectPoolItem CreateNewObject(NativeObjectType type, bool openEditor)
        {
            lock (this._syncObject)
            {
                this.HandleDisposed();
                if (this._pNativeObjectPool == null)
                {
                    return null;
                }

                // The type's name is its first declared name; later names are other spellings of it.
                FieldInfo typeField = Array.Find(typeof(NativeObjectType).GetFields(BindingFlags.Public | BindingFlags.Static), field => type.Equals(field.GetValue(null)));
                INativeBaseObject* pObject = this._pNativeObjectPool->CreateNewObject((int)type, (typeField != null) ? typeField.Name : type.ToString());
                return this.GetObjectPoolItem(pObject);
            }
        }

        /// <summary>
        /// Null when no object has this id.
        /// </summary>
        public unsafe ObjectPoolItem GetObjectPoolItemById(uint objectId)
        {
            lock (this._syncObject)
            {
                this.HandleDisposed();
                if (this._pNativeObjectPool == null)
                {
                    return null;
                }

                return this.GetObjectPoolItem(this._pNativeObjectPool->FindObjectById(objectId));
            }
        }

        /// <summary>
        /// True when an object with this id exists and is not marked to delete.
        /// </summary>
        public unsafe bool IsObjectAvailable(uint objectId)
        {
            lock (this._syncObject)
            {
                if (this._pNativeObjectPool == null)
                {
                    return false;
                }

                INativeBaseObject* pObject = this._pNativeObjectPool->FindObjectById(objectId);
                return pObject != null && !pObject->IsMarkedToDelete();
            }
        }

        public unsafe Guid GetProjectGuid()
        {
            lock (this._syncObject)
            {
                if (this._pNativeObjectPool == null)
                {
                    return Guid.Empty;
                }

                return new Guid(this._pNativeObjectPool->GetProjectGuid());
            }
        }

        public unsafe string GetProjectFullFileName()
        {
            lock (this._syncObject)
            {
                if (this._pNativeObjectPool == null)
                {
                    return "";
                }

                return this._pNativeObjectPool->GetProjectFullFileName();
            }
        }

        /// <summary>
        /// The native pool's modified flag; the host saves the pool when it is set.
        /// </summary>
        public unsafe bool Modified
        {
            get
            {
                lock (this._syncObject)
                {
                    return this._pNativeObjectPool != null && this._pNativeObjectPool->IsModified();
                }
            }
            set
            {
                lock (this._syncObject)
                {
                    if (this._pNativeObjectPool != null)
                    {
                        this._pNativeObjectPool->SetModified(value);
                    }
                }
            }
        }

        /// <summary>
        /// The variables that are not marked to delete; with onlyReferenced only those that
        /// another object of the pool references.
        /// </summary>
        public Collection<ObjectPoolItem> GetAllVariables(bool onlyReferenced = false)
        {
            lock (this._syncObject)
            {
                Collection<ObjectPoolItem> all = this.GetAll();
                Collection<ObjectPoolItem> variables = new Collection<ObjectPoolItem>();
                foreach (ObjectPoolItem item in all)
                {
                    if (!(item is VariableItem) || item.MarkedToDelete)
                    {
                        continue;
                    }

                    if (onlyReferenced)
                    {
                        bool referenced = false;
                        foreach (ObjectPoolItem other in all)
                        {
                            if (other != item && !other.MarkedToDelete && other.ReferencedObjects != null && other.ReferencedObjects.Contains(item))
                            {
                                referenced = true;
                                break;
                            }
                        }
                        if (!referenced)
                        {
                            continue;
                        }
                    }

                    variables.Add(item);
                }

                return variables;
            }
        }

        /// <summary>
        /// The objects that the given object references, in native order.
        /// </summary>
        public unsafe Collection<ObjectPoolItem> GetNativeChildObjects(ObjectPoolItem parentItem)
        {
            Collection<ObjectPoolItem> children = new Collection<ObjectPoolItem>();
            if (parentItem == null)
            {
                return children;
            }

            lock (this._syncObject)
            {
                INativeBaseObject* pParent = parentItem.NativeObjectPtr;
                if (this._pNativeObjectPool == null || pParent == null)
                {
                    return children;
                }

                int count = pParent->GetChildCount();
                for (int i = 0; i < count; i++)
                {
                    ObjectPoolItem child = this.GetObjectPoolItem(pParent->GetChildAt(i));
                    if (child != null)
                    {
                        children.Add(child);
                    }
                }
            }

            return children;
        }

        /// <summary>
        /// The mask (screen) object of a mask file, null when the pool has none for this guid.
        /// </summary>
        public unsafe ObjectPoolItem GetNativeMaskObject(string maskGuid)
        {
            lock (this._syncObject)
            {
                this.HandleDisposed();
                IntPtr maskPtr;
                if (this._nativeMasks.TryGetValue(maskGuid, out maskPtr))
                {
                    return this.GetObjectPoolItem(maskPtr);
                }

                if (this._pNativeObjectPool == null)
                {
                    return null;
                }

                return this.GetObjectPoolItem((INativeBaseObject*)this._pNativeObjectPool->GetMask(maskGuid));
            }
        }

        /// <summary>
        /// The objects offered for a macro command parameter, as the native pool chooses them by the
        /// parameter's search kind (among the parent object's children when one is given).
        /// </summary>
        public unsafe List<ObjectPoolItem> GetEnumMacroComponents(int commandId, ObjectFactorySearchType searchType, ObjectPoolItem parentItem)
        {
            List<ObjectPoolItem> components = new List<ObjectPoolItem>();
            lock (this._syncObject)
            {
                this.HandleDisposed();
                if (this._pNativeObjectPool == null)
                {
                    return components;
                }

                INativeBaseObject*[] objects = this._pNativeObjectPool->GetEnumMacroComponents(commandId, searchType, (parentItem != null) ? parentItem.NativeObjectPtr : null);
                for (int i = 0; i < objects.Length; i++)
                {
                    components.Add(this.GetObjectPoolItem(objects[i]));
                }
            }

            return components;
        }

        /// <summary>
        /// The objects that may be referenced by the given object: all others not marked to delete.
        /// </summary>
        public List<ObjectPoolItem> GetMayContainObjects(ObjectPoolItem item)
        {
            List<ObjectPoolItem> objects = new List<ObjectPoolItem>();
            foreach (ObjectPoolItem other in this.GetAll())
            {
                if (other != item && !other.MarkedToDelete)
                {
                    objects.Add(other);
                }
            }

            return objects;
        }

        /// <summary>
        /// The resource ids that objects of the pool use, each with the objects that use it.
        /// </summary>
        public unsafe Dictionary<string, List<ObjectPoolItem>> GetReferencedResourceIds()
        {
            Dictionary<string, List<ObjectPoolItem>> resourceIds = new Dictionary<string, List<ObjectPoolItem>>();
            foreach (ObjectPoolItem item in this.GetAll())
            {
                INativeBaseObject* pObject = item.NativeObjectPtr;
                string resourceId = (pObject == null || item.MarkedToDelete) ? null : pObject->GetProperty("ResourceID") as string;
                if (string.IsNullOrEmpty(resourceId))
                {
                    continue;
                }

                List<ObjectPoolItem> users;
                if (!resourceIds.TryGetValue(resourceId, out users))
                {
                    users = new List<ObjectPoolItem>();
                    resourceIds.Add(resourceId, users);
                }
                users.Add(item);
            }

            return resourceIds;
        }

        /// <summary>
        /// A child reference was set in a managed item (e.g. an object label reference): the
        /// native parent gets it too.
        /// </summary>
        public unsafe void OnAddedToParent(ObjectPoolItem parentItem, ObjectPoolItem childItem)
        {
            INativeBaseObject* pParent = (parentItem == null) ? null : parentItem.NativeObjectPtr;
            INativeBaseObject* pChild = (childItem == null) ? null : childItem.NativeObjectPtr;
            if (pParent != null && pChild != null)
            {
                pParent->AddChild(pChild);
            }
        }

        public unsafe void OnRemovedFromParent(ObjectPoolItem parentItem, ObjectPoolItem childItem)
        {
            INativeBaseObject* pParent = (parentItem == null) ? null : parentItem.NativeObjectPtr;
            INativeBaseObject* pChild = (childItem == null) ? null : childItem.NativeObjectPtr;
            if (pParent != null && pChild != null)
            {
                pParent->RemoveChild(pChild);
            }
        }

        /// <summary>
        /// The number and string variables as XML: VariableList/NumberVars/NumberVar and
        /// VariableList/StringVars/StringVar, each with ObjectID and Name attributes and the value
        /// as text.
        /// </summary>
        public string VariableListToXML()
        {
            XElement numberVars = new XElement("NumberVars");
            XElement stringVars = new XElement("StringVars");
            foreach (ObjectPoolItem item in this.GetAllVariables(false))
            {
                NumberVariableItem numberVar = item as NumberVariableItem;
                StringVariableItem stringVar = item as StringVariableItem;
                if (numberVar != null)
                {
                    numberVars.Add(new XElement("NumberVar", new XAttribute("ObjectID", item.ObjectId), new XAttribute("Name", item.Name),
                        numberVar.Value.ToString(CultureInfo.InvariantCulture)));
                }
                else if (stringVar != null)
                {
                    stringVars.Add(new XElement("StringVar", new XAttribute("ObjectID", item.ObjectId), new XAttribute("Name", item.Name),
                        stringVar.Value));
                }
            }

            return new XElement("VariableList", numberVars, stringVars).ToString();
        }
    }
}
