/*
 * Represents a native object inside a mask as a node in the workspace tree, wrapping an
 * ObjectPoolItem that may be a proxy. Most display values come from StubOrObject, which resolves a
 * proxy to its stub, while proxy ID, proxy pointer and position are read from the proxy itself.
 * Context and ContextWithMask build the chain of native pointers from the outermost enclosing
 * object, optionally prefixed by the mask object, down to this object. Icons created from native
 * bitmap handles are cached in a dictionary shared by every instance.
 */
namespace Solnolia.JVWorkspaceModel.Workspace
{
    using Solnolia.Common.Components.ComponentModel;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.JetViewSystem.Platforms;
    using Solnolia.JetComponentFactory.Managed;
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Collections.Generic;
    using Solnolia.JVWorkspaceModel.Workspace.Project;

    [DebuggerDisplay("{ObjectName} - {ObjectID} typeof {m_NativeObjectPoolItem.TypeName}")]
    public class JVObjectItem : JVItemBase
    {
        private readonly ObjectPoolItem _nativeObjectPoolItem;
        private NativeObjectType _objectType;

        public ObjectPoolItem NativeObjectPoolItem => _nativeObjectPoolItem;

        public JVObjectItem(JVItemBase parent, ObjectPoolItem poolItem)
            : base(parent)
        {
            _nativeObjectPoolItem = poolItem;
        }

        /// <summary>
        /// For a proxy this returns its stub; otherwise it returns the wrapped item, which may be
        /// null.
        /// </summary>
        public ObjectPoolItem StubOrObject
        {
            get
            {
                if (_nativeObjectPoolItem is ObjectPoolItemProxy)
                {
                    return ((ObjectPoolItemProxy)_nativeObjectPoolItem).Stub;
                }
                return _nativeObjectPoolItem;
            }
        }

        public NativeObjectType ObjectType
        {
            get
            {
                // None doubles as "not fetched yet", so a stub whose type really is None is
                // queried again on every access.
                if (_objectType == NativeObjectType.None && _nativeObjectPoolItem != null)
                {
                    _objectType = StubOrObject.Type;
                }

                return _objectType;
            }
        }

        /// <summary>
        /// Name, VisuName and ObjectName all fall back to "unknown" when no pool item is wrapped.
        /// </summary>
        public override string Name
        {
            get
            {
                if (_nativeObjectPoolItem != null)
                {
                    return StubOrObject.TypeName;
                }
                return "unknown";
            }
        }

        public override string VisuName
        {
            get
            {
                if (_nativeObjectPoolItem != null)
                {
                    return StubOrObject.VisuName;
                }
                return "unknown";
            }
        }

        public override string ObjectName
        {
            get
            {
                if (_nativeObjectPoolItem != null)
                {
                    return StubOrObject.Name;
                }
                return "unknown";
            }
        }

        public IntPtr RawObjectPtr
        {
            get
            {
                if (_nativeObjectPoolItem != null)
                {
                    return StubOrObject.RawObjectPtr;
                }
                else
                {
                    return IntPtr.Zero;
                }
            }
        }

        public override string ObjectID
        {
            get
            {
                if (_nativeObjectPoolItem != null)
                {
                    uint ID = StubOrObject.ObjectId;
                    // UInt32.MaxValue means no ID and is shown as an empty string.
                    if (ID != UInt32.MaxValue)
                    {
                        return ID.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return "";
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// The proxy's ID cast to int, or -1 if the wrapped item is not a proxy.
        /// </summary>
        public int ProxyID
        {
            get
            {
                if (_nativeObjectPoolItem is ObjectPoolItemProxy)
                {
                    return (int)(_nativeObjectPoolItem as ObjectPoolItemProxy).ProxyId;
                }
                return -1;
            }
        }

        public IntPtr ProxyPtr
        {
            get
            {
                if (_nativeObjectPoolItem is ObjectPoolItemProxy)
                {
                    return (_nativeObjectPoolItem as ObjectPoolItemProxy).ProxyPtr;
                }
                else
                {
                    return IntPtr.Zero;
                }
            }
        }

        public override string ObjectPosition
        {
            get
            {
                if (_nativeObjectPoolItem is ObjectPoolItemProxy)
                {
                    ObjectPoolItemProxy alarmObject = _nativeObjectPoolItem as ObjectPoolItemProxy;

                    // Proxies under an AlarmList2 or AlarmForFunctionArea mask show their soft-key
                    // slot instead of a position, e.g. slot 3 gives "Slot# 3".
                    if (Parent is JVFileItem parentItem && (parentItem.MaskType == MaskType.AlarmList2 || parentItem.MaskType == MaskType.AlarmForFunctionArea))
                    {
                        return string.Format("Slot#{0,2}", alarmObject.SoftKeySlotNo);
                    }
                    // ReSharper disable once AssignNullToNotNullAttribute
                    JVPoint position = alarmObject.Position;
                    if (position != null)
                    {
                        return Model.Instance.GetObjectPositionForTree(Project.Platform, position);
                    }
                }
                // Non-proxy objects, and proxies without a position, show an empty position.
                return "";
            }
        }

        public override string ObjectSize
        {
            get
            {
                ObjectPoolItem OPI = StubOrObject;
                if (OPI != null && OPI.HasDimension)
                {
                    JVSize Size = OPI.Dimension;
                    if (Size != null)
                    {
                        return Model.Instance.GetObjectSizeForTree(Project.Platform, Size);
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Keyed by native icon handle and shared by all instances, so objects with the same handle
        /// reuse one Image.
        /// </summary>
        private static readonly Dictionary<IntPtr, Image> _dictIconCache = new Dictionary<IntPtr, Image>();

        public Image ObjectIcon
        {
            get
            {
                // An icon already stored on this item wins over the shared cache.
                if (m_Icon != null)
                {
                    return m_Icon;
                }
                ObjectPoolItem OPI = StubOrObject;
                if (OPI == null)
                {
                    return null;
                }
                // A zero handle means the object has no icon.
                var iconHandle = new IntPtr((int)OPI.IconHandle);
                if (iconHandle == IntPtr.Zero)
                {
                    return null;
                }

                if (_dictIconCache.ContainsKey(iconHandle))
                {
                    // A cache hit is returned without being stored in m_Icon, so each access looks
                    // it up again.
                    return _dictIconCache[iconHandle];
                }
                try
                {
                    m_Icon = Image.FromHbitmap(iconHandle);
                }
                catch (Exception ex)
                {
                    // Failures are traced as warnings and give no icon; nothing is cached, so the
                    // next access tries again.
                    Model.Instance.TraceSource.TraceEvent(TraceEventType.Warning, 0, "Cannot create a new icon for '{0}', {1}", ObjectName, ex.ToString());
                    return null;
                }

                if (null != m_Icon && !_dictIconCache.ContainsKey(iconHandle))
                {
                    _dictIconCache[iconHandle] = m_Icon;
                }

                return m_Icon;
            }
        }

        private JVProjectItem _projectItem;
        /// <summary>
        /// Taken from the nearest file-item ancestor and cached on first success; a null result is
        /// not cached, so a later call searches again.
        /// </summary>
        public JVProjectItem Project
        {
            get
            {
                if (_projectItem != null)
                {
                    return _projectItem;
                }

                for (var item = Parent; item != null; item = item.Parent)
                {
                    if (item is JVFileItem loadedParent)
                    {
                        _projectItem = loadedParent.Project;
                        return _projectItem;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Nearest file-item ancestor, which may not be a mask; ContextWithMask checks its item
        /// type.
        /// </summary>
        public JVFileItem Mask
        {
            get
            {
                for (var item = Parent; item != null; item = item.Parent)
                {
                    if (item is JVFileItem loadedParent)
                    {
                        return loadedParent;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Example: an object under a parent object with raw pointer A gives [A, this proxy
        /// pointer, this raw pointer], with the proxy pointer left out when it is zero.
        /// </summary>
        public ArrayList Context
        {
            get
            {
                var ret = new ArrayList();

                if (Parent is JVObjectItem parentItem)
                {
                    var ctx = parentItem.Context;
                    ret.InsertRange(0, ctx);
                }

                if (ProxyPtr != IntPtr.Zero)
                {
                    ret.Add(ProxyPtr);
                }

                ret.Add(RawObjectPtr);

                return ret;
            }
        }

        public ArrayList ContextWithMask
        {
            get
            {
                var ret = Context;

                JVFileItem Mask = this.Mask;
                // The mask's native pointer is placed first, and only when the ancestor is a mask
                // with a project and a native mask object.
                if (Mask != null && Mask.ItemType == WorkspaceItemType.Mask)
                {
                    if (Mask.Project != null)
                    {
                        ObjectPoolItem maskOPI = Model.Instance.GetNativeMaskObject(Mask);
                        if (maskOPI != null)
                        {
                            ret.Insert(0, maskOPI.RawObjectPtr);
                        }
                    }
                }
                return ret;
            }
        }

        public override bool TryGetSearchName(out string searchName)
        {
            if (_nativeObjectPoolItem == null)
            {
                searchName = "";
                return false;
            }
            searchName = StubOrObject.Name;
            return true;
        }

        /// <summary>
        /// Unlike JVFileItem, an ID of UInt32.MaxValue is still reported as found here.
        /// </summary>
        public override bool TryGetSearchID(out uint searchID)
        {
            if (_nativeObjectPoolItem == null)
            {
                searchID = 0;
                return false;
            }
            searchID = StubOrObject.ObjectId;
            return true;
        }

        /// <summary>
        /// True when the direct parent is a mask item, i.e. the object sits at the mask's top
        /// level.
        /// </summary>
        public bool IsMaskProxy
        {
            get
            {
                return Parent is JVFileItem parentItem && 
                       parentItem.ItemType == WorkspaceItemType.Mask;
            }
        }

        #region IComparable Members

        /// <summary>
        /// Non-objects sort as -1. Two mask proxies order by ProxyID, other objects by type; within
        /// one type they order by pointer. Arguments are swapped, so the order is descending, and
        /// pointers are compared as 64-bit values.
        /// </summary>
        public override int CompareTo(object other)
        {
            var comparedInstance = other as JVObjectItem;

            if (comparedInstance == null)
            {
                return -1;
            }

            if (comparedInstance.IsMaskProxy && IsMaskProxy)
            {
                return comparedInstance.ProxyID.CompareTo(ProxyID);
            }

            if (ObjectType == comparedInstance.ObjectType)
            {
                // When this item has a proxy pointer, both proxy pointers are compared, even if
                // the other item's is zero.
                if (ProxyPtr != IntPtr.Zero)
                {
                    return comparedInstance.ProxyPtr.ToInt64().CompareTo(ProxyPtr.ToInt64());
                }
                return comparedInstance.RawObjectPtr.ToInt64().CompareTo(RawObjectPtr.ToInt64());
            }
            // Different types order by the numeric enum value, e.g. types 2 and 5 give -3.
            return (int)ObjectType - (int)comparedInstance.ObjectType;
        }

        #endregion
    }
}
