/*
 * Holds one row of an object label reference list: the object to label, the string variable
 * holding its label, a font type and an optional graphical reference. Each reference is shown in a
 * property grid as an "id - name" string, and setting that string parses the id and looks the
 * object up in the owning list's object pool. Every reference setter swaps the field, reports the
 * added and removed objects to that pool through OnChildObjectReferenceChanged, then raises
 * PropertyChanged with the name of the matching string property. Dispose releases nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Solnolia.Common.Components.ComponentModel;
using System.ComponentModel;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.DataTypes.JetViewSystem;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.CodeDom.Compiler;
using Solnolia.Common.Components.CommunicationService;

namespace Solnolia.JetComponentFactory.Managed
{
    [TypeConverter(typeof(PropertySorter))]
    public class ObjectLabelReference : PropertyFilter, INotifyPropertyChanged, IJetTypeListConverterConformable, IDisposable
    {
        #region Init
        /// <summary>
        /// constructor, initialize default value.
        /// </summary>
        public ObjectLabelReference()
        {
            // The owning list stays null here, so ObjectLabelReferenceList must be assigned before
            // any reference is set or any string setter is used, because both reach the pool
            // through that list.
            _objectToLabel = null;
            _stringVariable = null;
            _fontType = ISOFontType.ISO_FONT_DEFAULT;
            _graphicalReference = null;
        }

        /// <summary>
        /// constructor of a row read from the native list: the references are set without telling the pool, whose
        /// list already references the objects.
        /// </summary>
        internal ObjectLabelReference(ObjectLabelReferenceList list, ObjectPoolItem objectToLabel, StringVariableItem stringVariable, ISOFontType fontType, ObjectPoolItem graphicalReference)
        {
            // Fields are written directly instead of through the properties, so no OnAddedToParent
            // call and no PropertyChanged event happen while a row is built.
            _objectLabelReferenceList = list;
            _objectToLabel = objectToLabel;
            _stringVariable = stringVariable;
            _fontType = fontType;
            _graphicalReference = graphicalReference;
        }
        #endregion Init

	    #region INotifyPropertyChanged Implementation

		/// <summary>
		/// Called by the framework when a property changes. Can be 
		/// used for validating a property value depending upon another.
		/// </summary>
		public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copying the delegate into a local first means the null check and the call use the
            // same handler list, even if a subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

		/// <summary>
		/// Helper to raise the PropertyChanged event.
		/// </summary>
		protected void FirePropertyChanged(string info)
		{
			// The sender is always this row, never the owning list.
			raise_PropertyChanged(this, new PropertyChangedEventArgs(info));
		}

        #endregion INotifyPropertyChanged Implementation
		
        /// <summary>
        /// Raises the ChildObjectReferenceChanged event
        /// </summary>
        /// <param name="addedItem">the added object</param>
        /// <param name="removedItem">the removed object</param>
        protected void OnChildObjectReferenceChanged(ObjectPoolItem addedItem, ObjectPoolItem removedItem)
        {
            ObjectPool objectPool = null;
            // If the list has no pool, the change is not reported at all, although the caller has
            // already stored the new value in its field.
            objectPool = ObjectLabelReferenceList.ObjectPool_;
            if (objectPool != null)
            {
                // When one reference replaces another, both calls run, added before removed. For
                // example, changing ObjectToLabel from A to B gives OnAddedToParent(list, B) and
                // then OnRemovedFromParent(list, A). The parent passed is the list, not this row.
                if (addedItem != null)
                {
                    objectPool.OnAddedToParent(this.ObjectLabelReferenceList, addedItem);
                }
                if (removedItem != null)
                {
                    objectPool.OnRemovedFromParent(this.ObjectLabelReferenceList, removedItem);
                }
            }
        }

        #region IJetTypeListConverterConformable Implementation

        /// <summary>
		/// Implements the method of the IJetTypeListConverterConformable 
		/// interface. Provides the list of values based on the name of the
		/// property specified.
		/// </summary>
		/// <param name="name">Name of the property (list) to return.</param>
		/// <returns>The list of values for the specified propery.</returns>

		public virtual TypeConverter.StandardValuesCollection GetValuesCollection(string name)
		{
		    // The empty list is only a fallback: it is replaced by one of the three lookups, so an
		    // unknown name asserts in debug builds and yields an empty collection.
		    List<ObjectPoolItem> objectList = null;
            objectList = new List<ObjectPoolItem>();
            if (name == "ObjectPoolItem")
            {
                objectList = ObjectLabelReferenceList.GetReferenceableObjects_ObjectToLabel(this);
            }
            else if (name == "StringVariable")
            {
                objectList = ObjectLabelReferenceList.GetReferenceableObjects_StringVariable();
            }
            else if (name == "GraphicalReference")
            {
                objectList = ObjectLabelReferenceList.GetReferenceableObjects_GraphicalReference();
            }
            else
            {
                Debug.Assert(false, name);
            }

            ObjectPoolItem objectInfo = null;
            bool noneFlag = false;
            List<string> objects = new List<string>();
            // A null entry means "none" is a valid choice. All nulls collapse into one
            // RESOURCE_NULL_NONE entry appended after the real objects; for example, [null, item 5
            // "Title"] gives ["5 - Title", none].
            foreach (ObjectPoolItem item in objectList)
            {
                objectInfo = item;
                if (objectInfo != null)
                {
                    string s = objectInfo.Name;
                    uint id = objectInfo.ObjectId;
                    // This uses the same "id - name" format as the string getters, so the chosen
                    // entry can be parsed back by GetObjectIDFromTagString in the setters.
                    objects.Add(string.Format("{0} - {1}", id, s));
                }
                else
                {
                    noneFlag = true;
                }
            }
            if (noneFlag)
            {
                objects.Add(ResXML.RESOURCE_NULL_NONE);
            }
            return new TypeConverter.StandardValuesCollection(objects);
		}

		#endregion IJetTypeListConverterConformable Implementation

        #region Properties
        /// <summary>
        /// Represent object which is labeled
        /// </summary>
        [PropertyOrder(1)]
        [TypeConverter(typeof(JetTypeListConverter))]
        [DisplayName(@"Object To Label")]
        [ObjectPoolItemSelectableListAttribute(true)]
        [PropertyJetTypeListAttribute(@"ObjectPoolItem", @"ToString")]
        [MergableProperty(false)]
        [Category("Object Label Reference List")]
        [Description("The object that is labeled")]
        public string ObjectToLabelAsString
        {
            get
            {
                ObjectPoolItem o = null;
                o = this.ObjectToLabel;
                if (o == null)
                {
                    return ResXML.RESOURCE_NULL_NONE;
                }
                else
                {
                    string s = o.Name;

                    uint id = o.ObjectId;
                    return string.Format("{0} - {1}", id, s);
                }
            }
            set
            {
                // A parse result of -1, such as for the none entry, clears the reference. Any
                // other value is cast to uint and looked up in the owning list's pool.
                int id = JVCSUtils.GetObjectIDFromTagString(value);
                if (id == -1)
                {
                    // Assigning through the property rather than the field keeps pool notification
                    // and the change event.
                    this.ObjectToLabel = null;
                }
                else
                {
                    ObjectPool pool = ObjectLabelReferenceList.ObjectPool_;
                    this.ObjectToLabel = pool.GetObjectPoolItemById((uint)id);
                }
            }
        }
        /// <summary>
        /// Gets or sets Object to Label 
        /// </summary>
        [Browsable(false)]
        public ObjectPoolItem ObjectToLabel
        {
            get
            {
                return _objectToLabel;
            }
            set
            {
                ObjectPoolItem objectToLabel = null;
                // Assigning the value already stored does nothing: the pool is not told and no
                // event is raised.
                if (this._objectToLabel != value)
                {
                    // The previous object is kept so the pool can be told it was removed from the
                    // list.
                    objectToLabel = _objectToLabel;
                    _objectToLabel = value;

                    // The field is already updated when the pool is notified, so handlers in the
                    // pool see the new reference.
                    OnChildObjectReferenceChanged(value, objectToLabel);

                    // The event names the string property, because ObjectToLabel itself is hidden
                    // from browsing and the grid shows ObjectToLabelAsString.
                    FirePropertyChanged("ObjectToLabelAsString");
                }
            }
        }
        /// <summary>
        /// Represent label String Variable
        /// </summary>
        [DisplayName(@"String Variable")]
        [ObjectPoolItemSelectableListAttribute(true)]
        [PropertyJetTypeList(@"StringVariable", @"ToString")]
        [PropertyOrder(2)]
        [TypeConverter(typeof(JetTypeListConverter))]
        [Category("Object Label Reference List")]
        [Description("The String Variable contains the label string")]
        public string StringVariableAsString
        {
            get
            {
                ObjectPoolItem o = null;
                o = this.StringVariable;
                if (o == null)
                {
                    return ResXML.RESOURCE_NULL_NONE;
                }
                else
                {
                    string s = o.Name;

                    uint id = o.ObjectId;
                    return string.Format("{0} - {1}", id, s);
                }
            }
            set
            {
                int id = JVCSUtils.GetObjectIDFromTagString(value);
                if (id == -1)
                {
                    this.StringVariable = null;
                }
                else
                {
                    ObjectPool pool = ObjectLabelReferenceList.ObjectPool_;
                    // The "as" cast turns an item of any other type into null, so choosing a
                    // non-string-variable id clears the reference instead of throwing.
                    this.StringVariable = (pool.GetObjectPoolItemById((uint)id)) as StringVariableItem;
                }
            }
        }

        /// <summary>
        /// Gets or sets StringVariable 
        /// </summary>
        [Browsable(false)]
        public StringVariableItem StringVariable
        {
            get
            {
                return _stringVariable;
            }
            set
            {
                StringVariableItem stringVariable = null;
                if (this._stringVariable != value)
                {
                    stringVariable = _stringVariable;
                    _stringVariable = value;

                    // The same swap-then-notify order as ObjectToLabel applies: the new variable
                    // is reported as added and the old one as removed.
                    OnChildObjectReferenceChanged(value, stringVariable);

                    // The event names StringVariableAsString, the browsable form of this
                    // reference.
                    FirePropertyChanged("StringVariableAsString");
                }
            }
        }
        
        /// <summary>
        /// Represent label Font type
        /// </summary>
        [Category("Object Label Reference List")]
        [PropertyOrder(3)]
        [Description("The Font Type to display the String Variable")]
        [DisplayName("Font Type")]
        public ISOFontType FontType
        {
            get { return _fontType; }
            set
            {
                // The font type is a plain value, not a pool object, so only the event is raised
                // and no parent notification happens.
                if (this._fontType != value)
                {
                    _fontType = value;
                    FirePropertyChanged("FontType");
                }
            }
        }
        /// <summary>
        /// represent graphical object
        /// </summary>
        [DisplayName(@"Graphical Reference")]
        [PropertyJetTypeList(@"GraphicalReference", @"ToString")]
        [ObjectPoolItemSelectableListAttribute(true)]
        [PropertyOrder(4)]
        [TypeConverter(typeof(JetTypeListConverter))]
        [Category("Object Label Reference List")]
        [Description("The object which can be used as a graphical representation of the object label")]
        public string GraphicalReferenceAsString
        {
            get
            {
                ObjectPoolItem o = null;
                o = this.GraphicalReference;
                if (o == null)
                {
                    return ResXML.RESOURCE_NULL_NONE;
                }
                else
                {
                    string s = o.Name;
                    uint id = o.ObjectId;
                    return string.Format("{0} - {1}", id, s);
                }
            }
            set
            {
                // The parsing rules are the same as for the other string setters: -1 clears the
                // reference, any other id is looked up in the pool.
                int id = JVCSUtils.GetObjectIDFromTagString(value);
                if (id == -1)
                {
                    this.GraphicalReference = null;
                }
                else
                {
                    ObjectPool pool = ObjectLabelReferenceList.ObjectPool_;
                    // No type filter is applied here, unlike StringVariableAsString, so any pool
                    // item with that id is accepted.
                    this.GraphicalReference = pool.GetObjectPoolItemById((uint)id);
                }
            }
        }
        /// <summary>
        /// Gets or sets GraphicalReference 
        /// </summary>
        [Browsable(false)]
        public ObjectPoolItem GraphicalReference
        {
            get
            {
                return _graphicalReference;
            }
            set
            {
                ObjectPoolItem graphicalReference = null;
                if (this._graphicalReference != value)
                {
                    graphicalReference = _graphicalReference;
                    _graphicalReference = value;

                    // The old and new graphical objects are reported to the pool as removed and
                    // added children of the list.
                    OnChildObjectReferenceChanged(value, graphicalReference);

                    // The event names GraphicalReferenceAsString, the browsable form of this
                    // reference.
                    FirePropertyChanged("GraphicalReferenceAsString");
                }
            }
        }
        /// <summary>
        /// Gets or sets ObjectLabelReferenceList 
        /// </summary>
        [Browsable(false)]
        public ObjectLabelReferenceList ObjectLabelReferenceList
        {
            get 
            {
                return _objectLabelReferenceList; 
            }
            set
            {
                // Reassigning the list sends no notifications, so references already held are not
                // re-registered with the new list's pool.
                _objectLabelReferenceList = value;
            }
        }

        /// <summary>
        /// The list which holds this reference
        /// </summary>
        private ObjectLabelReferenceList _objectLabelReferenceList;

        /// <summary>
        /// Object to label indicates the object which is labled 
        /// </summary>
        protected ObjectPoolItem _objectToLabel;

        /// <summary>
        /// String variable object as label
        /// </summary>
        protected StringVariableItem _stringVariable;
        /// <summary>
        /// the font type which display the string variable
        /// </summary>
        protected ISOFontType _fontType;
        /// <summary>
        /// presentation graphic object 
        /// </summary>
        protected ObjectPoolItem _graphicalReference;

        #endregion Properties

        #region IDisposable Members
        /// <summary>
        /// release the memory when the object is destroyed
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches are empty because the row owns only managed references; the pool keeps
            // the referenced objects.
            if (disposing)
            {
            }
            else
            {
            }
        }
        /// <summary>
        /// Releases all managed and unmanaged resources.
        /// </summary>
        public sealed override void Dispose()
        {
            // Dispose(true) runs first, then finalization is suppressed, following the usual
            // dispose pattern so that derived overrides of Dispose(bool) still run.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion


    }
}
