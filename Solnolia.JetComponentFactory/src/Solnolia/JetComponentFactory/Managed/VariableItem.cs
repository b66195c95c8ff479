using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.Conversion;        
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class VariableItem : ObjectPoolItem, IEquatable<VariableItem>, IPoolableObject
    {
        #region Properties and Constructors

        public unsafe VariableItem(INativeVariable* pNativeVariable, ObjectPool objectPool)
            : base((INativeBaseObject*)pNativeVariable, objectPool)
        {
        }

        /// <summary>
        /// A shared placeholder built from null pointers. Get returns it for an id below 1 or a
        /// null pool, so a caller can get Empty, null or a real item and has to handle all three.
        /// </summary>
        public static VariableItem Empty;

        static unsafe VariableItem()
        {
            // The following statement will call the ObjectPoolItem constructors with only NULL and not correct pointers
            // THis is a very bad criminal workaround, a better OO architecture would be highly appropriated here!

            Empty = new VariableItem(null, null);
        }

        /// <summary>
        /// The guid of the project.
        /// </summary>
        protected Guid _guidProject = Guid.Empty;

        /// <summary>
        /// Contains all informations about the linked (source) tag in database.
        /// This variable is only for internal purpose (not serialized).
        /// </summary>
        protected StxBaseItem _stxBaseItem = null;

        /// <summary>
        /// Contains all informations about the available hardware in the database and their internal id. The key is the internal id and is equal to the property la_id in the hardware structure.
        /// This variable is only for internal purpose (not serialized).
        /// </summary>
        protected Dictionary<Guid, string> _dictHardwareEnum = null;

        /// <summary>
        /// Contains all informations about the available OPC UA connections configured in project
        /// </summary>
        protected Dictionary<string, string> _dictOpcUaConnectionEnum = null;


        #endregion

        #region Methods

        /// <summary>
        /// Gets a variable item by Id from an object pool.
        /// </summary>
        /// <param name="id">The id of the variable.</param>
        /// <param name="objectPool">The object pool.</param>
        /// <returns>The variable item corresponding to the id. Null if no item with this id could be found.</returns>
        public static VariableItem Get(uint id, ObjectPool objectPool)
        {
            if (id < 1)
            {
                // Ids start at 1, so 0 returns the placeholder without touching the pool.
                return VariableItem.Empty;
            }

            if (objectPool == null)
            {
                return VariableItem.Empty;
            }

            // The pool is only queried once it has finished loading. If waiting fails, null is
            // returned and not Empty.
            bool loaded = objectPool.WaitUntilLoaded();
            if (loaded)
            {
                ObjectPoolItem substance = objectPool.GetObjectPoolItemById(id);

                // An id that belongs to a pool item of another type also gives null here.
                return substance as VariableItem;
            }

            return null;
        }

        /// <summary>
        /// Reports if this is equal to another VariableItem object.
        /// </summary>
        /// <param name="other">The comparison item to another VariableItem object.</param>
        /// <returns>True if equal, otherwise false.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Equals(VariableItem other)
        {
            return base.Equals(other);
        }

        /// <summary>
        /// Creates the managed properties.
        /// </summary>
        public override unsafe void CreateManagedProperties()
        {
            // The whole rebuild runs under the item's lock, so getters that read the link and the
            // linked item never see one half updated.
            using (AutoLock myLock = new AutoLock(_syncObject))
            {
                // The base properties are built first because the link checks below read
                // SourceUseTagDBLink and SourceTagDBLink.
                base.CreateManagedProperties();

                if (NativeVariable != null)
                {
                    String tagDBLink = this.SourceTagDBLink;

                    // When the link is off or empty, the method returns and keeps the previously
                    // linked item. It is not cleared here.
                    if (SourceUseTagDBLink == false)
                        return;

                    if (String.IsNullOrEmpty(tagDBLink))
                        return;

                    Guid guidWorkingDir = ProjectGuid;

                    // The lookup goes through the property setter so the reload handler follows
                    // the new item. A result that is not a StxBaseItem is stored as null.
                    StxBaseItemFromTagDB = TagDBHelper.GetTagDBItem(guidWorkingDir, tagDBLink) as StxBaseItem;
                }
            }
        }

        /// <summary>
        /// Remove the dependencies
        /// </summary>
        public override void OnDispose()
        {
            // The reload handler is detached before the references are dropped, so a later reload
            // of the tag database file cannot reach a disposed item.
            if (_stxBaseItem != null)
            {
                if (_stxBaseItem.TagDBFile != null)
                {
                    _stxBaseItem.TagDBFile.BeforeReloaded -= new EventHandler<EventArgs>(OnTagDBFileReloaded);
                }
            }
            _stxBaseItem = null;

            if (_dictHardwareEnum != null)
            {
                _dictHardwareEnum.Clear();
            }
            _dictHardwareEnum = null;

            if (_dictOpcUaConnectionEnum != null)
            {
                _dictOpcUaConnectionEnum.Clear();
            }
            _dictOpcUaConnectionEnum = null;

            // The base cleanup runs last, after this item's own references have been released.
            base.OnDispose();
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeComment()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeGroup()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceLocationString()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceLocationReadOnly()
        {
            return false;
        }

        /// <summary>
        /// The pick list for this property comes from GetValuesCollection with the key
        /// "OpcUaConnections". It only holds entries after SetOpcUaConnectionEnum has been called.
        /// </summary>
        [Browsable(true),
         DisplayName("OPC-UA Connection"),
         Category("DataSource"),
         PropertyOrder(21),
         PropertyJetTypeList("OpcUaConnections", "ToString"),
         TypeConverter(typeof(JetTypeListConverter)),
         Description("Name of OPC-UA Connection defined within the Hardwaretree")]
        public string SourceOpcUaScopeName
        {
            get { return GetNativeValue<string>("SourceOpcUaScopeName", ""); }
            set
            {
                using (AutoLock myLock = new AutoLock(_syncObject))
                {
                    SetOpcScopeName(value);
                }
            }
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceOpcUaScopeName()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceOpcUaEndpoint()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceOpcUaNodeId()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceOpcUaDataType()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceUseTagDBLink()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceUseTagDBLinkReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceTagDBLink()
        {
            return false;
        }

        /// <summary>
        /// Gets the display text of the disabled tag DB link.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Tag DB link")]
        [Category("DataSource")]
        [Description("Link to Tag DB")]
        [PropertyOrder(26)]
        public string SourceTagDBLinkDisabled
        {
            // The text is always empty. The entry is only there to show the link slot in the grid.
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceTagDBLinkDisabled()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceHardwareString()
        {
            return false;
        }
        
        [Browsable(true)]
        [DisplayName("Controller")]
        [Category("DataSource")]
        [Description("Controller-Hardware")]
        [PropertyOrder(28)]
        public string SourceHardwareFromTagDB
        {
            get
            {
                // Without an object pool there is no project to resolve, so a fixed text is
                // returned instead of a lookup.
                using (AutoLock myLock = new AutoLock(_syncObject))
                {
                    if (_objectPool == null)
                    {
                        return "Invalid hardware";
                    }

                    return TagDBHelper.GetTagDbHardwareDisplayText(ProjectGuid, SourceTagDBLink);
                }
            }
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceHardwareFromTagDB()
        {
            return false;
        }

        /// <summary>
        /// Gets the GUID of the hardware linked in the tag database.
        /// </summary>
        [Browsable(false)]
        public Guid SourceHardwareGuidFromTagDB
        {
            get
            {
                using (AutoLock myLock = new AutoLock(_syncObject))
                {
                    // Do not load or return default if the object pool is not initialized.
                    if (_objectPool == null)
                    {
                        return Guid.Empty;
                    }

                    // The hardware is looked up again from the link text on every read. It is not
                    // taken from the cached _stxBaseItem.
                    return TagDBHelper.GetTagDbHardwareGuid(ProjectGuid, SourceTagDBLink);
                }
            }
        }

        /// <summary>
        /// Reports if the value should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceUseTagDBHardware()
        {
            return false;
        }

        /// <summary>
        /// Gets the display text of the disabled tag DB controller option.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Use Tag DB Controller")]
        [Category("DataSource")]
        [Description("Enables the Link to Tag DB")]
        [PropertyOrder(30)]
        public string SourceUseTagDBHardwareDisabled
        {
            // The text is always empty. It only fills the controller option slot in the grid.
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceUseTagDBHardwareDisabled()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceUpdateInterval()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceIsIndirect()
        {
            return false;
        }

        [System.ComponentModel.Browsable(true)]
        [DisplayName("Pointer")]
        [Category("DataSource")]
        [Description("Address of Source is a pointer")]
        [PropertyOrder(32)]
        public bool SourceIsIndirectDisabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // This mirrors SourceIsIndirect without a setter, so the grid shows the pointer
                // flag read-only.
                return this.SourceIsIndirect;
            }
        }
        /// <summary>
        /// Determines whether to serialize the source is indirect disabled.
        /// </summary>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceIsIndirectDisabled()
        {
            return false;
        }
      
        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceMin()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceMax()
        {
            return false;
        }
        
        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceVarTypeString()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceVarLocalizationString()
        {
            return false;
        }

        /// <summary>
        /// The pick list comes from GetValuesCollection with the key "LocalizationColl".
        /// </summary>
        [Browsable(true)]
        [DisplayName("Localization")]
        [Category("DataSource")]
        [Description("Localization")]
        [PropertyOrder(36)]
        [PropertyJetTypeList("LocalizationColl", "ToString")]
        [TypeConverter(typeof(JetTypeListConverter))]
        public string SourceVarLocalizationStringReadOnly
        {
            get
            {
                return this.SourceVarLocalizationString;
            }
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceVarLocalizationStringReadOnly()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceNumber()
        {
            return false;
        }

        /// <summary>
        /// Gets the source address from tag database.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Address")]
        [Category("DataSource")]
        [Description("Address of Source")]
        [PropertyOrder(38)]
        public string SourceAddressFromTagDB
        {
            get
            {
                using (AutoLock myLock = new AutoLock(_syncObject))
                {
                    

                    // Reads the cached linked item, so the address only changes after
                    // CreateManagedProperties or a tag database reload updates it.
                    if (SourceUseTagDBLink == false)
                        return "";

                    String tagDBLink = SourceTagDBLink;

                    if (string.IsNullOrEmpty(tagDBLink))
                        return "";
                    
                    // _stxBaseItem can still be null here when the lookup found nothing. It is
                    // passed on as it is.
                    return TagDBHelper.GetItemAddressString(_stxBaseItem);
                }
            }
        }

        /// <summary>
        /// Reports if the values should be serialized
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceAddressFromTagDB()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceBitNumber()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceOffset()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceSize()
        {
            return false;
        }

        [Browsable(true)]
        [DisplayName("Size")]
        [Category("DataSource")]
        [Description("Array-Size of Source is disabled if Dimensions are defined")]
        [PropertyOrder(41)]
        public int SourceSizeDisabled
        {
            get
            {
                // Always 0. The grid shows the size as disabled.
                return 0;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceSizeDisabled()
        {
            return false;
        }

        /// <summary>
        /// Reports if the values should be serialized 
        /// </summary>
        /// <returns>True if value should be serialized, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceDimensions()
        {
            return false;
        }

        [Browsable(true)]
        [DisplayName("Dimensions")]
        [Description("Dimensions is disabled if Size > 0")]
        [Category("DataSource")]
        [PropertyOrder(42)]
        public string SourceDimensionsDisabled
        {
            get
            {
                // Always empty. The grid shows the dimensions as disabled.
                return "";
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeSourceDimensionsDisabled()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the GUID of the project.
        /// </summary>
        [Browsable(false)]
        public virtual Guid ProjectGuid
        {
            get
            {
                using (AutoLock myLock = new AutoLock(_syncObject))
                {
                    // If the guid is invalid an the object pool is valid ...
                    if ((_guidProject == Guid.Empty) && (_objectPool != null))
                    {
                        // ... get it again.
                        _guidProject = _objectPool.GetProjectGuid();
                    }

                    return _guidProject;
                }
            }
            set
            {
                using (AutoLock myLock = new AutoLock(_syncObject))
                {
                    // A value set here is used as it is. Setting Guid.Empty makes the next read
                    // fetch the guid from the pool again.
                    _guidProject = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the resource ID.
        /// </summary>
        [Browsable(false)]
        public virtual string ResourceID
        {
            get
            {
                // The resource ID is fixed and the setter ignores any value.
                return ResXML.RESOURCE_NULL_NONE;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets informations about the linked item (source) in the TagDB.
        /// </summary>
        [Browsable(false)]
        public StxBaseItem StxBaseItemFromTagDB
        {
            get { return _stxBaseItem; }
            private set
            {
                // Assigning the same item again returns at once, so the BeforeReloaded handler is
                // never attached twice to one tag database file.
                if (_stxBaseItem != value)
                {
                    // The handler is detached from the old item's file before the field is
                    // replaced, so a reload of a file that is no longer linked does not call back
                    // into this item.
                    if (_stxBaseItem != null)
                    {
                        if (_stxBaseItem.TagDBFile != null)
                        {
                            _stxBaseItem.TagDBFile.BeforeReloaded -= new EventHandler<EventArgs>(OnTagDBFileReloaded);
                        }
                    }

                    _stxBaseItem = value;

                    if (_stxBaseItem != null)
                    {
                        if (_stxBaseItem.TagDBFile != null)
                        {
                            // This subscription keeps this item reachable from the tag database
                            // file until it is detached again here or in OnDispose.
                            _stxBaseItem.TagDBFile.BeforeReloaded += new EventHandler<EventArgs>(OnTagDBFileReloaded);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// get project namespace of referenced
        /// </summary>
        /// <returns></returns>
        public string GetSourceTagDBProjectNamespace()
        {
            using (AutoLock myLock = new AutoLock(_syncObject))
            {
                // Do not load or return default if the object pool is not initialized.
                if (_objectPool == null)
                {
                    return "";
                }

                return TagDBHelper.GetProjectNamespaceFromTagDBLink(ProjectGuid, SourceTagDBLink);
            }
        }

        #endregion

        #region Internals

        /// <summary>
        /// Sets the hardware enum.
        /// </summary>
        /// <param name="dictHardware">The dictionary with hardware.</param>
        public void SetHardwareEnum(Dictionary<Guid, string> dictHardware)
        {
            // A copy is stored so that later changes to the caller's dictionary do not change the
            // pick list. A null argument throws ArgumentNullException.
            _dictHardwareEnum = new Dictionary<Guid, string>(dictHardware);
        }

        /// <summary>
        /// Sets the OPC UA connection enum
        /// </summary>
        /// <param name="dictOpcUaConnections"></param>
        public void SetOpcUaConnectionEnum(Dictionary<string, string> dictOpcUaConnections)
        {
            // This is copied in the same way as the hardware dictionary, and a null argument
            // throws as well.
            _dictOpcUaConnectionEnum = new Dictionary<string, string>(dictOpcUaConnections);
        }

        /// <summary>
        /// Gets a list of all possible values of the specified property.
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public virtual TypeConverter.StandardValuesCollection GetValuesCollection(string strName)
        {
            // The key strings must match the names in the PropertyJetTypeList attributes. An
            // unknown key returns null.
            if (strName == "Hardware")
            {
                // Null, and not an empty list, is returned until SetHardwareEnum has been called.
                if (_dictHardwareEnum == null)
                {
                    return null;
                }

                ArrayList myList = new ArrayList();

                // Only the display texts are listed. HardwareStringToGuid maps a chosen text back
                // to its guid, so the texts should be unique.
                foreach (Guid guidHardware in _dictHardwareEnum.Keys)
                {
                    string strDisplayValue = _dictHardwareEnum[guidHardware];
                    myList.Add(strDisplayValue);
                }
                
                return new TypeConverter.StandardValuesCollection(myList);
            }
            else if (strName == "OpcUaConnections")
            {
                if (_dictOpcUaConnectionEnum == null)
                {
                    return null;
                }

                ArrayList myList = new ArrayList();

                foreach (string scopeName in _dictOpcUaConnectionEnum.Keys)
                {
                    myList.Add(scopeName);
                }

                return new TypeConverter.StandardValuesCollection(myList);
            }
            else if (strName == "Group")
            {
                ArrayList myList = new ArrayList();

                // Without a pool the result is an empty sorted list, not null.
                if ((_objectPool != null))
                {
                    Collection<ObjectPoolItem> collection = _objectPool.GetAll();

                    foreach (ObjectPoolItem substance in collection)
                    {
                        // Only variable-like objects are scanned for groups. Any other pool entry
                        // is skipped even if it is a VariableItem.
                        if (substance.Type == NativeObjectType.JC_OB_VARIABLE ||
                            substance.Type == NativeObjectType.JC_OB_VARIABLE_POINTER ||
                            substance.Type == NativeObjectType.JC_OB_SYMBOL ||
                            substance.Type == NativeObjectType.JC_OB_PARAMETER ||
                            substance.Type == NativeObjectType.JC_OB_IEC_TAG)
                        {
                            VariableItem varItem = substance as VariableItem;
                            if (varItem != null)
                            {
                                String strGroup = varItem.Group;

                                // Empty groups and duplicates are dropped. For example, the groups
                                // "B", "A", "B" and "" give the list A, B after sorting.
                                if ((!string.IsNullOrEmpty(strGroup)) && (!myList.Contains(strGroup)))
                                {
                                    myList.Add(strGroup);
                                }
                            }
                        }
                    }
                }

                // Every entry is a string, so ArrayList.Sort uses the default string comparison.
                myList.Sort();

                return new TypeConverter.StandardValuesCollection(myList);
            }
            else if (strName == "LocalizationColl")
            {
                ArrayList myList = new ArrayList();
                // The localization choices are fixed strings.
                myList.Add("%VL");
                myList.Add("%RL");
                return new TypeConverter.StandardValuesCollection(myList);
            }
            else if (strName == "LocationColl")
            {
                ArrayList myList = new ArrayList();
                // The order here, Local, Remote and then Controller, is the order shown in the
                // list.
                myList.Add(JVConvert.ToEnumDescription(DataSourceLocation.Local));
                myList.Add(JVConvert.ToEnumDescription(DataSourceLocation.Remote));
                myList.Add(JVConvert.ToEnumDescription(DataSourceLocation.Controller));

                return new TypeConverter.StandardValuesCollection(myList);
            }

            return null;
        }

        #endregion

        #region Privates
        
        /// <summary>
        /// Gets the display text of a hardware for a specified GUID.
        /// </summary>
        /// <param name="guidHardware">The guid of the hardware, stored in la_id of the structure in tbd_hardware.</param>
        /// <returns>The text to display, "" if no information is available.</returns>
        protected string GuidToHardwareString(Guid guidHardware)
        {
            // Without a hardware dictionary every guid maps to "", so the caller cannot tell this
            // case apart from an unknown guid.
            if (_dictHardwareEnum == null)
            {
                return "";
            }

            // Matches keys with a linear scan. An unknown guid gives "".
            foreach (Guid guidKeyHardware in _dictHardwareEnum.Keys)
            {
                if (guidHardware == guidKeyHardware)
                {
                    return _dictHardwareEnum[guidKeyHardware];
                }
            }

            return "";
        }

        /// <summary>
        /// Gets the corresponding GUID to the displayed value.
        /// </summary>
        /// <param name="sHardware">The text displayed in grid control.</param>
        /// <returns>The corresponding GUID, Guid.Empty if not available.</returns>
        protected Guid HardwareStringToGuid(string sHardware)
        {
            if (_dictHardwareEnum == null)
            {
                return Guid.Empty;
            }

            // Returns the first key whose text matches. If two hardware entries share a display
            // text, the later ones can never be chosen.
            foreach (Guid guidKeyHardware in _dictHardwareEnum.Keys)
            {
                if (_dictHardwareEnum[guidKeyHardware] == sHardware)
                {
                    return guidKeyHardware;
                }
            }

            // Null input or an unknown text gives Guid.Empty.
            return Guid.Empty;
        }

        /// <summary>
        /// Called when [tag database file reloaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void OnTagDBFileReloaded(object sender, EventArgs eventArgs)
        {
            string strTagDb = null;

            // Do nothing ...
            if ((_stxBaseItem != null) && (_stxBaseItem.TagDBFile != sender))
            {
                return;
            }

            // When the tag DB link is switched off, the link text is treated as empty, so the
            // linked item is left as it is rather than looked up again.
            strTagDb = SourceUseTagDBLink ? SourceTagDBLink : string.Empty;

            if (string.IsNullOrEmpty(strTagDb) == false)
            {
                Guid guidProject = ProjectGuid;

                // The item is fetched again because the reload replaces the old one. Going through
                // the property setter moves the reload handler to the new item's file, and a
                // failed lookup stores null.
                this.StxBaseItemFromTagDB = TagDBHelper.GetTagDBItem(guidProject, strTagDb) as StxBaseItem;
            }
        }
        #endregion
    }
}
