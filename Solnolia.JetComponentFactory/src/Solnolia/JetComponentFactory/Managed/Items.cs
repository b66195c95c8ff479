/*
 * Wraps pool-managed native objects of four kinds (events, fill styles, fonts and line styles) as
 * ObjectPoolItem subclasses whose properties a property grid can show. Each type has a shared
 * Empty instance with no native pointer and no pool. Each also has a static Get that checks the id
 * and pool, blocks until the pool is loaded, then looks the id up and casts the result to its own
 * type. The three style types add a static CreateNewObject that asks the pool to build a native
 * object of the matching kind. Most getters read under the base class's _syncObject lock, and both
 * Color setters update the cached field before pushing the value to the native side with
 * SetNativeValue.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using Solnolia.Common;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
#endregion

namespace Solnolia.JetComponentFactory.Managed
{
    #region Classes

    #region Class EventItem

    public partial class EventItem : ObjectPoolItem, IEquatable<EventItem>
    {
        /// <summary>
        /// Shared placeholder with no native object and no pool.
        /// </summary>
        public static new EventItem Empty = new EventItem(IntPtr.Zero, null);

        /// <summary>
        /// Copy of Name taken once during construction.
        /// </summary>
        private string _eventName;
        /// <summary>
        /// Caller-owned value that Tag stores and returns unchanged; nothing in this class
        /// interprets it.
        /// </summary>
        private object _Tag;
        private Hotkey _HotKey;

        /// <summary>
        /// Takes the native pointer and owning pool and hands both to the base before any field is
        /// set.
        /// </summary>
        public EventItem(IntPtr pNativeObject, ObjectPool objectPool)
            : base(pNativeObject, objectPool)
        {
            // If reading the name throws, the base object is released before the exception leaves
            // the constructor.
            bool success = false;
            try
            {
                // Name resolves to base.Name, so a failure in the base's name lookup surfaces
                // here, inside the try.
                _eventName = Name;

                _HotKey = null;

                // Set only after every step has run, so a throw on any earlier line leaves it
                // false and the finally releases the base.
                success = true;
            }
            finally
            {
                if (!success)
                {
                    // Calls the base directly rather than the virtual Dispose, so no override runs
                    // on an object whose constructor has not finished.
                    base.Dispose(true);
                }
            }
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool calledFromDispose)
        {
            if (calledFromDispose)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        /// <summary>
        /// Unlike the other item types, an invalid id or missing pool yields null here, not Empty.
        /// </summary>
        public static new EventItem Get(uint id, ObjectPool objectPool)
        {
            // The id is unsigned, so this rejects only 0, which is treated as no object; ids start
            // at 1.
            if (id < 1)
            {
                return null;
            }
            if (objectPool == null)
            {
                return null;
            }
            // Blocks until the pool has finished loading; if loading fails the result is null.
            bool success = objectPool.WaitUntilLoaded();

            EventItem returnValue = null;

            // When WaitUntilLoaded returns false the lookup is skipped and returnValue stays null.
            if (success == true)
            {
                // Null when the id exists but belongs to another item type.
                returnValue = objectPool.GetObjectPoolItemById(id) as EventItem;
            }

            return returnValue;
        }

        #region IEquatable<EventItem> Members
        /// <summary>
        /// Equality is decided wholly by ObjectPoolItem, so Tag and the cached name play no part.
        /// </summary>
        public virtual bool Equals(EventItem other)
        {
            return (base.Equals(other));
        }

        #endregion IEquatable<EventItem> Members

        /// <summary>
        /// Hidden from the grid but returns the base value unchanged; Action shows the same value
        /// instead.
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
        }

        /// <summary>
        /// Shows the base name under the label Action, because Name itself is hidden from the grid.
        /// </summary>
        [PropertyOrder(1)]
        [Browsable(true)]
        [Description("Kind of event action")]
        [MergableProperty(true)]
        [Category("Object")]
        [DisplayName("Action")]
        public virtual string Action
        {
            get
            {
                return base.Name;
            }
        }

        /// <summary>
        /// Keeps a zero key code out of serialization and out of the grid's bold "changed" marking.
        /// </summary>
        public bool ShouldSerializeKeyCode()
        {
            return (KeyCode.Value != 0);
        }

        /// <summary>
        /// Hidden from the grid and not merged when several items are selected together, since each
        /// item's tag is its own.
        /// </summary>
        [Browsable(false)]
        [MergableProperty(false)]
        public virtual object Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }

        /// <summary>
        /// ObjectId is always hidden; KeyCode is hidden too on ISO platforms.
        /// </summary>
        public virtual void FilterProperties(PlatformType platformType)
        {
            // Hiding runs under the shared lock so it does not interleave with other locked access
            // to this item.
            lock (_syncObject)
            {
                HideProperty("ObjectId");

                if (PlatformIdentification.IsISOPlatform(platformType, true) == true)
                {
                    HideProperty("KeyCode");
                }
            }
        }
    }
    #endregion Class EventItem

    #region Class FillStyleItem

    /// <summary>
    /// Wraps a native fill style; only Color can be changed, and its setter writes through to the
    /// native object.
    /// </summary>
    public class FillStyleItem : ObjectPoolItem, IEquatable<FillStyleItem>, IFillStyleItem
    {
        /// <summary>
        /// Returned by Get for an id of 0 or a null pool, so callers can detect those cases by
        /// comparing with Empty.
        /// </summary>
        public static new FillStyleItem Empty = new FillStyleItem(IntPtr.Zero, null);

        /// <summary>
        /// Backing value for Color; it is read and written only under _syncObject.
        /// </summary>
        protected Color _color1;

        protected Color _color2;

        protected bool _isTransparent;

        public FillStyleItem(IntPtr pNativeFillStyle, ObjectPool objectPool)
            : base(pNativeFillStyle, objectPool)
        {
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool calledFromDispose)
        {
            if (calledFromDispose)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        #region IEquatable<FillStyleItem> Members

        public virtual bool Equals(FillStyleItem other)
        {
            return base.Equals(other);
        }

        #endregion IEquatable<FillStyleItem> Members

        #region IFillStyleItem Members

        /// <summary>
        /// Throws for a null pool, unlike Get, which returns Empty.
        /// </summary>
        public static new ObjectPoolItem CreateNewObject(ObjectPool objectPool, bool openEditor)
        {
            // Checked before calling the pool so the exception names the argument instead of
            // failing inside the pool.
            if (objectPool == null)
            {
                throw new ArgumentNullException("objectPool");
            }
            // Returns the base type, so callers cast the result to FillStyleItem themselves.
            return objectPool.CreateNewObject(NativeObjectType.FillStyles, openEditor);
        }

        /// <summary>
        /// An invalid id or missing pool returns Empty, but a failed load or an id of another type
        /// returns null, so callers must handle both.
        /// </summary>
        public static new FillStyleItem Get(uint id, ObjectPool objectPool)
        {
            if (id < 1)
            {
                return Empty;
            }
            if (objectPool == null)
            {
                return Empty;
            }
            // Blocks until loading finishes; on failure returnValue stays null.
            bool success = objectPool.WaitUntilLoaded();
            FillStyleItem returnValue = null;

            if (success == true)
            {
                // The as cast yields null when the id belongs to an item of another type.
                returnValue = objectPool.GetObjectPoolItemById(id) as FillStyleItem;
            }

            return returnValue;
        }

        public virtual Color Color
        {
            get
            {
                lock (_syncObject)
                {
                    return _color1;
                }
            }
            set
            {
                // The lock covers only the cached field; SetNativeValue runs after it is released,
                // so the native call never holds the lock.
                lock (_syncObject)
                {
                    _color1 = value;
                }
                // The cached value changes first, so a reader may see the new color before this
                // call returns.
                SetNativeValue("Color", value);
            }
        }

        public virtual bool IsTransparent
        {
            get
            {
                return _isTransparent;
            }
        }
        #endregion
    }
    #endregion Class FillStyleItem

    #region Class FontItem

    /// <summary>
    /// Wraps a native font and exposes its attributes read-only; every getter takes the shared
    /// lock.
    /// </summary>
    public class FontItem : ObjectPoolItem, IEquatable<FontItem>, IFontItem
    {
        public static new FontItem Empty = new FontItem(IntPtr.Zero, null);

        /// <summary>
        /// These fields are read only by the matching getters, each under _syncObject.
        /// </summary>
        private string _faceName;

        private int _pointSize;

        private int _height;

        private Color _color;

        private int _weight;

        private bool _italic;

        private bool _underline;

        private bool _strikeout;

        public FontItem(IntPtr pNativeFont, ObjectPool objectPool)
            : base(pNativeFont, objectPool)
        {
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool calledFromDispose)
        {
            if (calledFromDispose)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        #region IEquatable<FontItem> Members

        public virtual bool Equals(FontItem other)
        {
            return base.Equals(other);
        }

        #endregion IEquatable<FontItem> Members

        #region IFontItem Members

        /// <summary>
        /// Throws for a null pool, unlike Get, which returns Empty.
        /// </summary>
        public static new ObjectPoolItem CreateNewObject(ObjectPool objectPool, bool openEditor)
        {
            if (objectPool == null)
            {
                throw new ArgumentNullException("objectPool");
            }
            // Same pattern as the other style types, with Fonts as the native kind.
            return objectPool.CreateNewObject(NativeObjectType.Fonts, openEditor);
        }

        /// <summary>
        /// An invalid id or missing pool returns Empty, but a failed load or an id of another type
        /// returns null.
        /// </summary>
        public static new FontItem Get(uint id, ObjectPool objectPool)
        {
            // Id 0 and a null pool both return Empty before any waiting happens.
            if (id < 1)
            {
                return Empty;
            }
            if (objectPool == null)
            {
                return Empty;
            }
            // Blocks until the pool is loaded, so Get may wait on a pool that is still loading.
            bool success = objectPool.WaitUntilLoaded();

            FontItem returnValue = null;

            if (success == true)
            {
                // Null here means the id exists but is not a font.
                returnValue = objectPool.GetObjectPoolItemById(id) as FontItem;
            }

            return returnValue;
        }

        /// <summary>
        /// Every getter reads under the shared lock so a value is never seen half-written by
        /// another thread.
        /// </summary>
        public virtual string FaceName
        {
            get
            {
                lock (_syncObject)
                {
                    return _faceName;
                }
            }
        }

        public virtual int PointSize
        {
            get
            {
                lock (_syncObject)
                {
                    return _pointSize;
                }
            }
        }

        public virtual int Height
        {
            get
            {
                lock (_syncObject)
                {
                    return _height;
                }
            }
        }

        public virtual Color Color
        {
            get
            {
                lock (_syncObject)
                {
                    return _color;
                }
            }
        }

        public virtual int Weight
        {
            get
            {
                lock (_syncObject)
                {
                    return _weight;
                }
            }
        }

        public virtual bool Italic
        {
            get
            {
                lock (_syncObject)
                {
                    return _italic;
                }
            }
        }

        public virtual bool Underline
        {
            get
            {
                lock (_syncObject)
                {
                    return _underline;
                }
            }
        }

        public virtual bool Strikeout
        {
            get
            {
                lock (_syncObject)
                {
                    return _strikeout;
                }
            }
        }
        #endregion
    }
    #endregion Class FontItem

    #region Class LineStyleItem

    /// <summary>
    /// Wraps a native line style; Color is writable and passed to the native side, while
    /// Transparent, Width and Style are read-only.
    /// </summary>
    public class LineStyleItem : ObjectPoolItem, IEquatable<LineStyleItem>, ILineStyleItem
    {
        public static new LineStyleItem Empty = new LineStyleItem(IntPtr.Zero, null);

        private Color _color;

        private bool _transparent;

        /// <summary>
        /// Stored as a double, so widths need not be whole numbers.
        /// </summary>
        private double _width;

        private int _style;

        public LineStyleItem(IntPtr pNativeLineStyle, ObjectPool objectPool)
            : base(pNativeLineStyle, objectPool)
        {
        }

        #region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool calledFromDispose)
        {
            if (calledFromDispose)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        #region IEquatable<LineStyleItem> Members

        public virtual bool Equals(LineStyleItem other)
        {
            return base.Equals(other);
        }

        #endregion IEquatable<LineStyleItem> Members

        #region ILineStyleItem Members

        /// <summary>
        /// Throws for a null pool, unlike Get, which returns Empty.
        /// </summary>
        public static new ObjectPoolItem CreateNewObject(ObjectPool objectPool, bool openEditor)
        {
            if (objectPool == null)
            {
                throw new ArgumentNullException("objectPool");
            }
            return objectPool.CreateNewObject(NativeObjectType.LineStyles, openEditor);
        }

        /// <summary>
        /// An invalid id or missing pool returns Empty, but a failed load or an id of another type
        /// returns null.
        /// </summary>
        public static new LineStyleItem Get(uint id, ObjectPool objectPool)
        {
            if (id < 1)
            {
                // Returns Empty for id 0; a failed load or an id of another type returns null
                // instead.
                return Empty;
            }
            if (objectPool == null)
            {
                return Empty;
            }
            // Waits for the pool to finish loading before looking the id up.
            bool success = objectPool.WaitUntilLoaded();

            LineStyleItem returnValue = null;

            if (success == true)
            {
                returnValue = objectPool.GetObjectPoolItemById(id) as LineStyleItem;
            }

            return returnValue;
        }

        public virtual Color Color
        {
            get
            {
                lock (_syncObject)
                {
                    return _color;
                }
            }
            set
            {
                // The field is updated under the lock, then SetNativeValue runs outside it, as in
                // FillStyleItem.Color.
                lock (_syncObject)
                {
                    _color = value;
                }
                SetNativeValue("Color", value);
            }
        }

        public virtual bool Transparent
        {
            get
            {
                lock (_syncObject)
                {
                    return _transparent;
                }
            }
        }

        public virtual double Width
        {
            get
            {
                lock (_syncObject)
                {
                    return _width;
                }
            }
        }

        /// <summary>
        /// Returned as a raw int; this class gives it no named meaning.
        /// </summary>
        public virtual int Style
        {
            get
            {
                lock (_syncObject)
                {
                    return _style;
                }
            }
        }
        #endregion
    }
    #endregion Class LineStyleItem

    #endregion Classes
}
