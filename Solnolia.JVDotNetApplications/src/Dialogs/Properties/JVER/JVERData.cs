/*
 * Backs a property-grid page for the settings kept in a JVER.xml file next to the project file.
 * LoadData parses that file and caches one element per section in XmlDataNodes. It then fills
 * struct fields and two class containers, mostly through the public property setters, builds the
 * drop-down value lists, and finally hides properties by platform and interface through the
 * PropertyFilter base. The grid reads and writes the public properties, and most setters update
 * memory and report a qualified change name to PropertyChangedNotifier when one is attached.
 * SaveData copies every section back as attributes onto the cached elements, updates the
 * aspect-ratio value and writes the document to the path LoadData used, so LoadData must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Components.Jet32Connection;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVDotNetApplications.Dialogs.Properties.Deployment;
using Solnolia.JVWorkspaceModel;
using System.Net;
using System.Globalization;
using System.Reflection;
using System.Linq;
using System.IO;
using StandardValuesCollection = System.ComponentModel.TypeConverter.StandardValuesCollection;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties.JVER
{
	/// <summary>
	/// The PropertyOrder values on the public properties are grouped by hundreds per category: 1 to
	/// 8 for Components, 101 to 110 for Controller Settings, 201 to 203 for Dynamic IO, 301 to 307
	/// for General, 401 to 407 for Key Settings, 501 to 507 for LED Driver, 601 to 605 for Rotary
	/// Encoder, 701 to 706 for Window Behavior and 801 to 807 for Window Layout. A new property
	/// should take a free number in its category's range. GetValuesCollection answers the keys
	/// named in the PropertyJetTypeList and PropertyJetStringList attributes.
	/// </summary>
	[ComVisible(false)]
    [TypeConverter(typeof(PropertySorter))]
    class JVERData : PropertyFilter, IJetTypeListConverterConformable
    {
        #region Data Nodes

        /// <summary>
        /// Caches the section elements found by LoadDataNodes, so every Load and Save method works
        /// on the same XmlElement objects. These objects belong to m_xmlDocument, so SaveData's
        /// attribute writes land in the document that is then saved. A null member means the
        /// section was absent, and both its load and its save are skipped. The struct lives in the
        /// field m_xmlDataNodes and is assigned member by member there, so no copy is involved.
        /// </summary>
        private struct XmlDataNodes
        {
            // Controller
            public XmlElement ControllerElement { get; set; }

            // Dynamic IO
            public XmlElement DynamicIoElement { get; set; }

            // General
            public XmlElement GeneralElement { get; set; }

            // Components
            public XmlElement ComponentsElement { get; set; }

            // XY-Graph
            public XmlElement XyGraphElement { get; set; }

            // Grid
            public XmlElement GridElement { get; set; }

            // AlarmService
            public XmlElement AlarmServiceElement { get; set; }
            
            // Combobox
            public XmlElement ComboboxElement { get; set; }

            // Rotary Encoder            
            public XmlElement RotaryEncoderElement { get; set; }

            // LED Driver
            public XmlElement LedDriverElement { get; set; }
            /// <summary>
            /// Found only when LedDriverElement exists. LoadLEDSettings reads its LED children, and
            /// SaveLEDSettings clears and rewrites them.
            /// </summary>
            public XmlElement LedListElement { get; set; }

            // Window Settings
            public XmlElement WindowSettingsElement { get; set; }
            /// <summary>
            /// WindowBehaviorElement and WindowLayoutElement are looked up only when
            /// WindowSettingsElement exists. Each may be missing on its own, which switches off
            /// just that one section.
            /// </summary>
            public XmlElement WindowBehaviorElement { get; set; }
            public XmlElement WindowLayoutElement { get; set; }
        }

        #endregion

        #region Public Classes

        /// <summary>
        /// Holds the Components section: the flat flags and percentages plus the four nested
        /// objects. JVERData creates one instance in InitializeDataContainer, exposes it live
        /// through ComponentsDataValue and routes the outer Components properties through it, so
        /// the grid and SaveComponentsData see the same object.
        /// </summary>
        [Browsable(false)]
        public class ComponentsData
        {
            #region ctor

            /// <summary>
            /// Creating the nested objects here lets the Load helpers write into them directly. The
            /// values set here also stay in place when the Components element is missing: 100 for
            /// both scrollbar percentages and HideFocusFrame false.
            /// </summary>
            public ComponentsData()
            {
                ComboboxData = new ComboboxData();

                GridData = new GridData();

                XYGraphData = new XYGraphData();

                AlarmServiceData = new AlarmServiceData();

                ScrollbarSizeInPercent = 100;

                ScrollbarSliderArrowInPercent = 100;

                HideFocusFrame = false;
            }

            #endregion

            #region Public properties

            /// <summary>
            /// A public field that stays null until LoadComponentsData assigns the outer notifier.
            /// Of the flat members, only DrawBoundaryLinesInwards reports through it.
            /// HideFocusFrame and the two percentages are auto-properties, and their change events
            /// come from the outer JVERData setters instead.
            /// </summary>
            public PropertyChangedNotifier PropertyChangedNotifier;

            // Components
            public bool DrawBoundaryLinesInwards
            {
                get
                {
                    return _drawBoundaryLinesInwards;
                }

                set
                {
                    // Reporting only real changes keeps an assignment of the current value silent,
                    // so the outer property can forward without raising an extra event.
                    if (_drawBoundaryLinesInwards != value)
                    {
                        _drawBoundaryLinesInwards = value;
                        if (PropertyChangedNotifier != null)
                        {
                            // The reported name is the bare "DrawBoundaryLinesInwards", with no
                            // "JVERData." prefix, unlike the names the nested data classes send.
                            PropertyChangedNotifier.OnPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4)); // substring 4 because we want to remove "set_" from the current method name
                        }
                    }
                }
            }

            public bool HideFocusFrame { get; set; }

            /// <summary>
            /// No lower bound is kept here. The outer ScrollbarSizeInPercent setter raises values
            /// below 1, but LoadComponentsGeneralData writes straight into this property, so a 0
            /// read from the file is held as 0.
            /// </summary>
            public int ScrollbarSizeInPercent { get; set; }

            public int ScrollbarSliderArrowInPercent { get; set; }

            // Combobox
            public ComboboxData ComboboxData { get; set; }

            // AlarmService
            public AlarmServiceData AlarmServiceData { get; set; }

            // Grid Control
            public GridData GridData { get; set; }

            // XY-Graph
            public XYGraphData XYGraphData { get; set; }

            #endregion

            #region Private members

            private Boolean _drawBoundaryLinesInwards;

            #endregion            

        } // ComponentsData

        /// <summary>
        /// Each nested data class follows the same pattern: one private field per value, a setter
        /// that reports a fully qualified "JVERData.Class.Member" name on every assignment, and a
        /// notifier that JVERData attaches only after loading, so loaded values raise no events.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        public class ComboboxData : IPropertiesDataStruct
        {
            private Boolean _bDropdownOnDownArrowKey;

            [PropertyOrder(1)]
            [Browsable(true)]
            [DefaultValue(false)]
            [DisplayName("Drop Down on Down Arrow Key")]
            [Description("Drop Down on Down Arrow Key")]
            public Boolean DropdownOnDownArrowKey
            {
                get
                {
                    return _bDropdownOnDownArrowKey;
                }

                set
                {
                    // Unlike DrawBoundaryLinesInwards in ComponentsData, this setter does not
                    // compare with the old value. Assigning the same value still raises a change
                    // event once a notifier is set.
                    _bDropdownOnDownArrowKey = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.ComboboxData.DropdownOnDownArrowKey");
                    }
                }
            }

            #region IPropertiesDataStruct Members

            /// <summary>
            /// Returns an empty string. Among the data types in this class, only LEDSettingsData
            /// returns non-empty DisplayText.
            /// </summary>
            public String DisplayText()
            {
                return String.Empty;
            }

            [Browsable(false)]
            public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

            #endregion

        } // ComboboxData


        /// <summary>
        /// All three members are Browsable(false), and FilterComponentsProperties also hides the
        /// Grid row itself. LoadGridDataData and SaveGridDataData still read and write them as 0/1
        /// attributes of the Grid element, so values set in the file survive a save.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        public class GridData : IPropertiesDataStruct
        {
            private Boolean _bEnableSelection;
            private Boolean _bEnableColumnResize;
            private Boolean _bEnableRowResize;

            [PropertyOrder(1)]
            [Browsable(false)]
            [DefaultValue(false)]
            [DisplayName("Drop Down on Down Arrow Key")]
            [Description("Drop Down on Down Arrow Key")]
            public Boolean EnableSelection
            {
                get
                {
                    return _bEnableSelection;
                }

                set
                {
                    // Notifies on every assignment, even when the value is unchanged. The other
                    // two grid flags behave the same way.
                    _bEnableSelection = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.GridData.EnableSelection");
                    }
                }
            }

            [PropertyOrder(2)]
            [Browsable(false)]
            [DefaultValue(false)]
            [DisplayName("Resizable Columns")]
            [Description("Resizable Columns")]
            public Boolean EnableColumnResize
            {
                get
                {
                    return _bEnableColumnResize;
                }

                set
                {
                    _bEnableColumnResize = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.GridData.EnableColumnResize");
                    }
                }
            }

            [PropertyOrder(3)]
            [Browsable(false)]
            [DefaultValue(false)]
            [DisplayName("Resizable Rows")]
            [Description("Resizable Rows")]
            public Boolean EnableRowResize
            {
                get
                {
                    return _bEnableRowResize;
                }

                set
                {
                    _bEnableRowResize = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.GridData.EnableRowResize");
                    }
                }
            }


            #region IPropertiesDataStruct Members

            public String DisplayText()
            {
                return String.Empty;
            }

            [Browsable(false)]
            public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

            #endregion

        } // GridData



        /// <summary>
        /// Holds one unsigned interval. SaveXYGraphData writes it as decimal text, and
        /// LoadXYGraphData reads it back with ReadAttributeAsUInt.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        public class XYGraphData : IPropertiesDataStruct
        {
            private uint m_nMinRefreshInterval;

            [PropertyOrder(1)]
            [Browsable(true)]
            [DefaultValue(typeof(uint), "1000")]
            [DisplayName("Min. Refresh Interval")]
            [Description("Min. Refresh Interval")]
            public uint MinRefreshInterval
            {
                get
                {
                    return m_nMinRefreshInterval;
                }

                set
                {
                    m_nMinRefreshInterval = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.XYGraphData.MinRefreshInterval");
                    }
                }
            }


            #region IPropertiesDataStruct Members

            public String DisplayText()
            {
                return String.Empty;
            }

            [Browsable(false)]
            public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

            #endregion

        } // XYGraphData


        /// <summary>
        /// The field initializer makes a fresh instance sort descending before anything is loaded.
        /// A file without an AlarmService element therefore behaves the same as one whose attribute
        /// is missing.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        public class AlarmServiceData : IPropertiesDataStruct
        {
            private Boolean m_bSortAlarmsDesc = true;

            [PropertyOrder(1)]
            [Browsable(true)]
            [DefaultValue(false)]
            [DisplayName("Sort Alarms Descending")]
            [Description("Sort Direction of Alarm Lists")]
            public Boolean SortAlarmsDesc
            {
                get
                {
                    return m_bSortAlarmsDesc;
                }

                set
                {
                    m_bSortAlarmsDesc = value;
                    if (null != PropertyChangedNotifier)
                    {
                        // The name reported here uses the XML attribute spelling "SortAlarmsDESC",
                        // not the property name, so a listener must match that exact text.
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.AlarmServiceData.SortAlarmsDESC");
                    }
                }
            }

            #region IPropertiesDataStruct Members

            public String DisplayText()
            {
                return String.Empty;
            }

            [Browsable(false)]
            public PropertyChangedNotifier PropertyChangedNotifier { get; set; }

            #endregion

        } // AlarmServiceData

        // Dynamic IO
        public class DynamicIOData
        {
            #region Ctor
            /// <summary>
            /// Creates the Edit and Listbox objects so LoadEditData and LoadListboxData can fill
            /// them in place. EnableEventsDuringOnLoad starts false. JVERData makes a new instance
            /// on each LoadData through InitializeDataContainer.
            /// </summary>
            public DynamicIOData()
            {
                EditData = new EditData();
                ListboxData = new ListboxData();
            }

            #endregion

            public Boolean EnableEventsDuringOnLoad { get; set; }

            public EditData EditData { get; set; }

            public ListboxData ListboxData { get; set; }
        }

        /// <summary>
        /// The three flags are not stored in a child element. LoadEditData and SaveEditData use
        /// attributes directly on the DynIO element, next to the Listbox flags and
        /// EnableEventsDuringOnLoad. PropertyOrder 10 to 12 sorts them within the Edit row.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        public class EditData : IPropertiesDataStruct
        {
            private Boolean m_bEnableEditWriteOnKillFocus;
            private Boolean m_bEnableEditWriteOnReturn;
            private Boolean m_bEnableEditMoveFocusOnRetur;

            private PropertyChangedNotifier m_propertyChangedNotifier;

            [PropertyOrder(10)]
            [Browsable(true)]
            [DefaultValue(true)]
            [DisplayName("Write On Kill Focus")]
            [Description("Write On Kill Focus")]
            public Boolean EnableEditWriteOnKillFocus
            {
                get { return m_bEnableEditWriteOnKillFocus; }
                set
                {
                    // Stores first and then notifies, without comparing to the old value, like
                    // every setter in this class.
                    m_bEnableEditWriteOnKillFocus = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.EditData.EnableEditWriteOnKillFocus");
                    }
                }
            }

            [PropertyOrder(11)]
            [Browsable(true)]
            [DefaultValue(true)]
            [DisplayName("Write On Return")]
            [Description("Write On Return")]
            public Boolean EnableEditWriteOnReturn
            {
                get { return m_bEnableEditWriteOnReturn; }
                set
                {
                    m_bEnableEditWriteOnReturn = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.EditData.EnableEditWriteOnReturn");
                    }
                }
            }

            [PropertyOrder(12)]
            [Browsable(true)]
            [DefaultValue(true)]
            [DisplayName("Move Focus On Return")]
            [Description("Move Focus On Return")]
            public Boolean EnableEditMoveFocusOnReturn
            {
                get { return m_bEnableEditMoveFocusOnRetur; }
                set
                {
                    m_bEnableEditMoveFocusOnRetur = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.EditData.EnableEditMoveFocusOnReturn");
                    }
                }
            }

            #region IPropertiesDataStruct Members
            public String DisplayText()
            {
                return String.Empty;
            }

            [Browsable(false)]
            public PropertyChangedNotifier PropertyChangedNotifier
            {
                get { return m_propertyChangedNotifier; }
                set { m_propertyChangedNotifier = value; }
            }
            #endregion

        } // EditData

        /// <summary>
        /// Stored the same way as EditData: the three flags are attributes of the DynIO element, so
        /// their names must not clash with the Edit attribute names. PropertyOrder 20 to 22 places
        /// them after the Edit flags.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        public class ListboxData : IPropertiesDataStruct
        {
            private Boolean m_bEnableListboxWriteOnKillFocus;
            private Boolean m_bEnableListboxWriteOnReturn;
            private Boolean m_bEnableListboxWriteOnSelChanged;

            private PropertyChangedNotifier m_propertyChangedNotifier;

            [PropertyOrder(20)]
            [Browsable(true)]
            [DefaultValue(true)]
            [DisplayName("Write On Kill Focus")]
            [Description("Write On Kill Focus")]
            public Boolean EnableListboxWriteOnKillFocus
            {
                get { return m_bEnableListboxWriteOnKillFocus; }
                set
                {
                    m_bEnableListboxWriteOnKillFocus = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.ListboxData.EnableEditWriteOnKillFocus");
                    }
                }
            }

            [PropertyOrder(21)]
            [Browsable(true)]
            [DefaultValue(true)]
            [DisplayName("Write On Return")]
            [Description("Write On Return")]
            public Boolean EnableListboxWriteOnReturn
            {
                get { return m_bEnableListboxWriteOnReturn; }
                set
                {
                    m_bEnableListboxWriteOnReturn = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.ListboxData.EnableListboxWriteOnReturn");
                    }
                }
            }

            [PropertyOrder(22)]
            [Browsable(true)]
            [DefaultValue(true)]
            [DisplayName("Write On Selection Changed")]
            [Description("Write On Selelection Changed")]
            public Boolean EnableListboxWriteOnSelChanged
            {
                get { return m_bEnableListboxWriteOnSelChanged; }
                set
                {
                    m_bEnableListboxWriteOnSelChanged = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.ListboxData.EnableListboxWriteOnSelChanged");
                    }
                }
            }

            #region IPropertiesDataStruct Members
            public String DisplayText()
            {
                return String.Empty;
            }

            [Browsable(false)]
            public PropertyChangedNotifier PropertyChangedNotifier
            {
                get { return m_propertyChangedNotifier; }
                set { m_propertyChangedNotifier = value; }
            }
            #endregion

        } // ListboxData

        /// <summary>
        /// A value type that carries a reference to the LED list. Copies of the struct share one
        /// List, so adding or removing entries through any copy, including the one the LEDS getter
        /// returns, changes the list JVERData saves. IsDirty, by contrast, belongs to each copy.
        /// The editor named in the Editor attribute edits the struct as a whole, and the LEDS
        /// setter accepts a returned value only when IsDirty is set.
        /// </summary>
        [TypeConverter(typeof(PropertiesStructConverter))]
        [Editor(typeof(JVERDataLEDSettingsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [PropertiesSupported(false)]
        public struct LEDSettingsData : IPropertiesDataStruct
        {
            public List<LEDData> m_LEDDataList;
            public Boolean m_bIsDirty;

            [Browsable(false)]
            public List<LEDData> LEDDataList
            {
                get { return m_LEDDataList; }
                set { m_LEDDataList = value; }
            }

            [Browsable(false)]
            public Boolean IsDirty
            {
                get { return m_bIsDirty; }
                set { m_bIsDirty = value; }
            }

            /// <summary>
            /// Returns the same fixed text whatever the list holds, including when it is empty or
            /// null.
            /// </summary>
            public String DisplayText()
            {
                return "(List Of LED Settings)";
            }
        } // LEDSettingsData

        #endregion

        #region Data Structs

        // Controller
        public struct ControllerData
        {
            // Common Setting
            public Boolean m_bUseThisController;

            // Ethernet TCP
            public System.Net.IPAddress m_IPAddress;

            // Jet32 Driver
            public uint m_nControllerType;

            // Interface
            public InterfaceType m_eInterface;

            // Deprecated (STX3x) for (VD)JV[ER] use instead of above
            public EnumType<COMPortType> m_eInterfaceNo;

            // Ethernet UDP
            public uint m_nPortSend;
            /// <summary>
            /// Port numbers and the timeout are kept as raw uint values. Neither LoadControllerData
            /// nor the setters check a range, so any number in the file is carried through to the
            /// next save.
            /// </summary>
            public uint m_nPortReceive;

            // Timeout
            public uint m_nTimeout;

            // Baudrate
            public EnumType<BaudrateTypeSerial> m_eBaudrate;

            // Force Old Port
            public Boolean m_bForceOldProtocol;
        }

        // General
        public struct GeneralData
        {
            /// <summary>
            /// Plain public fields, wrapped by the General properties that raise change events.
            /// LoadGeneralData writes ExitUserLevel and EnablePinchGesture into the fields directly
            /// and bypasses those setters.
            /// </summary>
            public Boolean ShowInvalidNavigation;
            public Boolean EnableShutdownWithKeybord;
            public Boolean EnableLogging;
            public Boolean ShowInvalidImages;
            public Boolean SupressSplashScreen;
            public Boolean EnablePinchGesture;
            /// <summary>
            /// Holds the numeric level. The ExitUserLevel property turns it into the combo text of
            /// a JetLevel and parses that text back to the number.
            /// </summary>
            public uint ExitUserLevel;
        }

        // KeySettings
        public struct KeySettingsData
        {
            /// <summary>
            /// Each flag maps to a 0/1 attribute of the General element named like the field
            /// without its m_b prefix, for example m_bDisableAltF4Key to "DisableAltF4Key".
            /// </summary>
            public Boolean m_bDisableAltTabKey;
            public Boolean m_bDisableAltESCKey;
            public Boolean m_bDisableAltF4Key;
            public Boolean m_bDisableCtrlF4Key;
            public Boolean m_bDisableCtrlEscKey;
            public Boolean m_bDisableWinStartKey;
            public Boolean m_bDisableAltSpaceKey;
        }

        // RotaryEncoder 
        public struct RotaryEncoderData
        {
            // Timeout
            public uint m_nInputTimeout;
            public uint m_nFocusTimeout;

            // Default Color of Input Cell
            public JetColor m_crInputBackColor;
            /// <summary>
            /// JetColor is compared with null in the color setters. These two fields stay null
            /// until LoadRotaryEncoderData runs with a RotaryEncoder element present, because that
            /// is their only assignment during load.
            /// </summary>
            public JetColor m_crInputFrameColor;

            // Confirm Write Tag
            public Boolean m_bConfirmWriteTag;
        }
        
        // LED Driver
        public struct LEDData
        {
            /// <summary>
            /// Loaded entries keep the Number stored in the file. Entries added by the
            /// LEDDriverLEDCount setter get the list length at the moment they are added.
            /// </summary>
            public uint m_nNumber;
            public EnumType<LEDWriteAccessType> m_eSource;
        }

        /// <summary>
        /// m_sLEDSettingsData is a struct inside a struct field, so its IsDirty flag and list
        /// reference must be changed through m_sLEDDriverData itself. Changing them on the copy the
        /// LEDS getter returns does not stick, although changes to the shared list's contents do.
        /// </summary>
        public struct LEDDriverData
        {
            // Common Setting
            public Boolean m_bLEDDriverDisabled;
            /// <summary>
            /// Holds a hardware Name taken from the JHW file. The drop-down offers the names
            /// LoadLEDDriverUseControllerColl collected, but the setter accepts and saves any
            /// string.
            /// </summary>
            public string m_strLEDDriverUseController;

            // Settings
            public uint m_nLEDDriverStartRegister;
            /// <summary>
            /// The LEDDriverLEDCount setter resizes the LED list to this value every time it is
            /// set, including during load.
            /// </summary>
            public uint m_nLEDDriverLEDCount;
            public uint m_nLEDDriverPollFrequency;
            public uint m_nLEDDriverOnComError;

            // List of LED Settings
            public LEDSettingsData m_sLEDSettingsData;
        }
        
        // Window Settings
        public struct WindowBehavior
        {
            public Boolean m_bEnableOnlyFullScreen;
            public Boolean m_bEnableAlwaysOnTop;
            public Boolean m_bEnableMovableWindow;
            public Boolean m_bEnableResizableWindow;
            public Boolean m_bEnableCenterWindowAtStart;
            public Boolean m_bEnableFullScreenAtStart;
        }
        
        public struct WindowLayout
        {
            /// <summary>
            /// The drop-down offers only NORMAL and DIALOG, and LoadWindowLayoutData lowers any
            /// larger stored number to DIALOG. After a load this therefore holds a value no higher
            /// than DIALOG.
            /// </summary>
            public EnumType<BorderType> m_eSetBorderType;

            public Boolean m_bEnableTitleBar;
            public Boolean m_bEnableSystemMenu;
            public Boolean m_bEnableMinButton;
            public Boolean m_bEnableMaxButton;
            public Boolean m_bEnableStatusBar;
            public Boolean m_bEnableScrollBars;
        }

        #endregion

        #region Private members

        /// <summary>
        /// Replaced by a new instance on every LoadData. A reference obtained from
        /// ComponentsDataValue before a reload points to the discarded object.
        /// </summary>
        private ComponentsData _componentsData;

        /// <summary>
        /// Fixed for the lifetime of the object. It is the only input the platform checks in the
        /// Filter methods use.
        /// </summary>
        private readonly PlatformType m_ePlatformType;
        /// <summary>
        /// Used only by SaveComponentsGeneralData to find the workspace project that receives the
        /// scrollbar sizes.
        /// </summary>
        private readonly Guid m_guidProject;
        /// <summary>
        /// May be null. In that case FilterGeneralProperties hides ExitUserLevel, and
        /// LoadJetLevelColl leaves JetLevelColl null.
        /// </summary>
        private readonly JetUserManagement m_jetUserManagement;
        /// <summary>
        /// Created and parsed in LoadData. Every node cached in m_xmlDataNodes belongs to this
        /// document, and SaveData writes it back in full.
        /// </summary>
        private XmlDocument m_xmlDocument;
        private XmlDataNodes m_xmlDataNodes;

        /// <summary>
        /// Set by LoadData and reused unchanged by SaveData, so saving always targets the file that
        /// was read.
        /// </summary>
        private String m_strDataPath;
        /// <summary>
        /// Its folder locates JVER.xml. The same path with its extension changed locates the
        /// hardware file read for the LED controller list.
        /// </summary>
        private readonly String m_strProjectPath;

        /// <summary>
        /// Each drop-down list stays null until its section's load fills it. GetValuesCollection
        /// hands out whatever reference is current.
        /// </summary>
        private StandardValuesCollection m_ledDriverUseControllerColl;
        private StandardValuesCollection m_setBorderTypeColl;      
        private StandardValuesCollection m_jet32InterfaceColl;
        private StandardValuesCollection m_jet32ControllerColl;
        private StandardValuesCollection m_comPortColl;
        private StandardValuesCollection m_baudrateCollSerial;        
        private StandardValuesCollection m_jetLevelColl;

        /// <summary>
        /// These maps translate a Description shown in a drop-down back into the enum wrapper for
        /// the string-typed grid properties. They are created once in the constructor, then cleared
        /// and refilled by each matching Load*Coll method.
        /// </summary>
        private readonly Dictionary<String, EnumType<BorderType>> m_setBorderTypeValuesMap;
        private readonly Dictionary<String, EnumType<COMPortType>> m_comPortValuesMap;        
        private readonly Dictionary<String, EnumType<BaudrateTypeSerial>> m_baudrateValuesMapSerial;

        // Controller Settings
        private ControllerData m_sControllerData;

        // Dynamic IO
        private DynamicIOData m_dynamicIOData;

        // General
        private GeneralData _sGeneralData;

        // KeySettings
        private KeySettingsData m_sKeySettingsData;

        // LED Driver
        private LEDDriverData m_sLEDDriverData;

        // Rotary Encoder 
        private RotaryEncoderData _sRotaryEncoderData;

        // Window Behavior
        private WindowBehavior _sWindowBehavior;

        // Window Layout
        private WindowLayout m_sWindowLayout;

        #endregion

        #region ComponentsData
    
        /// <summary>
        /// Runs after InitializeDataContainer, so the objects it fills are new and their notifiers
        /// are null. Each nested object is loaded by a helper that receives it as a parameter, and
        /// it gets the notifier right after, one object at a time.
        /// </summary>
        private void LoadComponentsData()
        {
            LoadComponentsGeneralData();

            // The parent gets the notifier only after LoadComponentsGeneralData has run. The
            // DrawBoundaryLinesInwards assignment during load therefore raises no change event.
            _componentsData.PropertyChangedNotifier = PropertyChangedNotifier;

            // filled with data by the reference ctor
            LoadComboboxData(_componentsData.ComboboxData);
            // Attached only after loading because DropdownOnDownArrowKey reports on every
            // assignment, even when the value read equals the initial one.
            _componentsData.ComboboxData.PropertyChangedNotifier = PropertyChangedNotifier;

            LoadGridDataData(_componentsData.GridData);
            _componentsData.GridData.PropertyChangedNotifier = PropertyChangedNotifier;

            LoadXYGraphData(_componentsData.XYGraphData);
            _componentsData.XYGraphData.PropertyChangedNotifier = PropertyChangedNotifier;

            LoadAlarmServiceData(_componentsData.AlarmServiceData);
            _componentsData.AlarmServiceData.PropertyChangedNotifier = PropertyChangedNotifier;
        }

        void FilterComponentsProperties()
        {
            // Vector platforms hide the border-line option. All others hide the scrollbar size,
            // arrow size and focus-frame options, so each platform sees only one of the two
            // groups.
            if (PlatformIdentification.IsJVERSTXVectorPlatform(m_ePlatformType))
            {
                AddPropertyToFilter("DrawBoundaryLinesInwards");
            }
            else
            {
                AddPropertyToFilter("ScrollbarSizeInPercent");
                // The filter uses the outer property name "ScrollbarArrowSizeInPercent", not the
                // ComponentsData member "ScrollbarSliderArrowInPercent".
                AddPropertyToFilter("ScrollbarArrowSizeInPercent");
                AddPropertyToFilter("HideFocusFrame");
            }

            if (PlatformIdentification.IsJVERLinuxPlatform(m_ePlatformType))
            {
                // Linux platforms hide the whole Alarm Service row. LoadAlarmServiceData and
                // SaveAlarmServiceData still run, so the stored value is kept across saves.
                AddPropertyToFilter("AlarmService");
            }

            // Grid is hidden on every platform, and its nested properties are also marked
            // Browsable(false).
            AddPropertyToFilter("Grid");
        }

        /// <summary>
        /// Missing attributes fall back to the same values the ComponentsData constructor sets
        /// (false, 100, 100, false). A file without these attributes and a file without the
        /// Components element therefore load alike.
        /// </summary>
        private void LoadComponentsGeneralData()
        {
            XmlNode componentNode = m_xmlDataNodes.ComponentsElement;
            if (componentNode != null)
            {
                // This flag is stored as an integer 0/1, while HideFocusFrame below is read as a
                // plain boolean. The reader has to match the format each attribute is written in.
                _componentsData.DrawBoundaryLinesInwards = (componentNode.ReadIntegerAttributeAsBool(ResXML.JVER_COMPONENTS_DRAWBORDERLINEINWARDS, false));
                _componentsData.ScrollbarSizeInPercent = componentNode.ReadAttributeAsInt(ResXML.SCROLLBARSIZEINPERCENT, 100);
                _componentsData.ScrollbarSliderArrowInPercent = componentNode.ReadAttributeAsInt(ResXML.SCROLLBARARROWSIZEINPERCENT, 100);
                _componentsData.HideFocusFrame = componentNode.ReadAttributeAsBool(ResXML.HIDEFOCUSFRAME, false);
            }
        }

        /// <summary>
        /// Reads a 0/1 integer attribute. A missing attribute gives false, the same as a new
        /// ComboboxData.
        /// </summary>
        private void LoadComboboxData(ComboboxData comboboxData)
        {
            XmlNode comboboxNode = m_xmlDataNodes.ComboboxElement;
            if (comboboxNode != null)
            {
                comboboxData.DropdownOnDownArrowKey = (comboboxNode.ReadIntegerAttributeAsBool("DropdownOnDownArrowKey", false));
            }
        }

        /// <summary>
        /// Reads three 0/1 attributes of the Grid element, each false when missing. The Grid row
        /// stays hidden whatever they hold.
        /// </summary>
        private void LoadGridDataData(GridData gridData)
        {
            XmlNode gridNode = m_xmlDataNodes.GridElement;
            if (gridNode != null)
            {
                gridData.EnableSelection = (gridNode.ReadIntegerAttributeAsBool("EnableSelection", false));
                gridData.EnableColumnResize = (gridNode.ReadIntegerAttributeAsBool("EnableColumnResize", false));
                gridData.EnableRowResize = (gridNode.ReadIntegerAttributeAsBool("EnableRowResize", false));
            }
        }

        /// <summary>
        /// Writes through the SortAlarmsDesc setter while the object's notifier is still null, so
        /// the assignment raises no event. The fallback true matches the field initializer of
        /// AlarmServiceData.
        /// </summary>
        private void LoadAlarmServiceData(AlarmServiceData alarmData)
        {
            XmlNode alarmServiceNode = m_xmlDataNodes.AlarmServiceElement;
            if (alarmServiceNode != null)
            {
                alarmData.SortAlarmsDesc = (alarmServiceNode.ReadIntegerAttributeAsBool("SortAlarmsDESC", true));
            }
        }

        /// <summary>
        /// Runs only when an XY-Graph element was found under a Components element. Otherwise the
        /// interval keeps the uint default 0 of the new XYGraphData.
        /// </summary>
        private void LoadXYGraphData(XYGraphData xyGraphData)
        {
            XmlNode xyGraphNode = m_xmlDataNodes.XyGraphElement;
            if (xyGraphNode != null)
            {
                // No default is passed. A missing attribute gives whatever ReadAttributeAsUInt
                // returns, not the 1000 in the DefaultValue.
                xyGraphData.MinRefreshInterval = (xyGraphNode.ReadAttributeAsUInt("MinRefreshInterval"));
            }
        }

        /// <summary>
        /// Saves the same five groups LoadComponentsData read. Each helper returns without writing
        /// when its cached element is null, so saving never creates a missing Components element or
        /// child.
        /// </summary>
        private void SaveComponentsData()
        {
            SaveComponentsGeneralData();
            SaveComboboxData();
            SaveGridDataData();
            SaveXYGraphData();
            SaveAlarmServiceData();
        }
        
        /// <summary>
        /// Writes each value in the form its loader reads: the boundary flag through
        /// JVConvert.ToIntegerString for ReadIntegerAttributeAsBool, and the percentages as decimal
        /// text for ReadAttributeAsInt.
        /// </summary>
        private void SaveComponentsGeneralData()
        {
            XmlElement componentNode = m_xmlDataNodes.ComponentsElement;
            if (componentNode != null)
            {
                componentNode.SetAttribute(ResXML.JVER_COMPONENTS_DRAWBORDERLINEINWARDS, JVConvert.ToIntegerString(_componentsData.DrawBoundaryLinesInwards));
                componentNode.SetAttribute(ResXML.SCROLLBARSIZEINPERCENT, _componentsData.ScrollbarSizeInPercent.ToString());
                componentNode.SetAttribute(ResXML.SCROLLBARARROWSIZEINPERCENT, _componentsData.ScrollbarSliderArrowInPercent.ToString());
                // Written as bool.ToString(), so "True" or "False" rather than 0/1, which matches
                // the ReadAttributeAsBool on load.
                componentNode.SetAttribute(ResXML.HIDEFOCUSFRAME, _componentsData.HideFocusFrame.ToString());

                // The scrollbar sizes are also pushed to the workspace project model, so they take
                // effect there without reloading this file.
                var jetScreenHandlingSetting = Model.Instance.GetProjectFromGuid(m_guidProject);
                // Runs only when the Components element exists. Without it, the project model
                // keeps its previous sizes even if the grid values changed.
                jetScreenHandlingSetting.SetScrollbarSizeAndArrowSizeInPercent(_componentsData.ScrollbarSizeInPercent, _componentsData.ScrollbarSliderArrowInPercent);                    
            }
        } // SaveComponentsGeneralData

        /// <summary>
        /// ToIntegerValue turns the flag into an integer. It is written as text for
        /// ReadIntegerAttributeAsBool to read back.
        /// </summary>
        private void SaveComboboxData()
        {
            XmlElement comboboxNode = m_xmlDataNodes.ComboboxElement;
            if (comboboxNode != null)
            {
                var comboboxData = _componentsData.ComboboxData;

                comboboxNode.SetAttribute("DropdownOnDownArrowKey", comboboxData.DropdownOnDownArrowKey.ToIntegerValue().ToString());
            }
        }

        private void SaveGridDataData()
        {
            XmlElement gridNode = m_xmlDataNodes.GridElement;
            if (gridNode != null)
            {
                var gridData = _componentsData.GridData;

                // All three grid flags use the same integer form, matching the
                // ReadIntegerAttributeAsBool calls in LoadGridDataData.
                gridNode.SetAttribute("EnableSelection", gridData.EnableSelection.ToIntegerValue().ToString());
                gridNode.SetAttribute("EnableColumnResize", gridData.EnableColumnResize.ToIntegerValue().ToString());
                gridNode.SetAttribute("EnableRowResize", gridData.EnableRowResize.ToIntegerValue().ToString());
            }
        }



        private void SaveAlarmServiceData()
        {
            XmlElement alarmServiceNode = m_xmlDataNodes.AlarmServiceElement;
            if (alarmServiceNode != null)
            {
                var alarmData = _componentsData.AlarmServiceData;

                // The attribute name "SortAlarmsDESC" must match the name used in
                // LoadAlarmServiceData. Unlike the other flags, a missing value loads as true.
                alarmServiceNode.SetAttribute("SortAlarmsDESC", alarmData.SortAlarmsDesc ? "1" : "0");
            }
        }

        /// <summary>
        /// The interval is written as decimal text, which ReadAttributeAsUInt reads back on the
        /// next LoadData.
        /// </summary>
        private void SaveXYGraphData()
        {
            XmlElement xyGraphNode = m_xmlDataNodes.XyGraphElement;
            if (xyGraphNode != null)
            {
                var xyGraphData = _componentsData.XYGraphData;

                xyGraphNode.SetAttribute("MinRefreshInterval", xyGraphData.MinRefreshInterval.ToString());
            }
        }

        #endregion


        #region Components

        // Components
        [PropertyOrder(1)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Components")]
        [DisplayName("Draw Border Line Inwards")]
        [Description("Lines are expected to grow inwards and must not go beyond object boundaries")]
        public Boolean DrawBoundaryLinesInwards
        {
            get
            {
                return _componentsData.DrawBoundaryLinesInwards;
            }

            set
            {
                // The inner ComponentsData setter repeats this check and raises the change event
                // itself, reporting "DrawBoundaryLinesInwards" through the notifier attached at
                // load. This outer setter raises no event of its own.
                if (_componentsData.DrawBoundaryLinesInwards != value)
                {
                    _componentsData.DrawBoundaryLinesInwards = value;
                }
            }
        }

        // Combobox
        [PropertyOrder(2)]
        [Browsable(true)]
        [Category("Components")]
        [DisplayName("Combobox")]
        [Description("Combobox")] 
        public ComboboxData Combobox
        {
            get { return _componentsData.ComboboxData; }
            set
            {
                // The new object is stored as given, and this setter attaches no notifier to it.
                // Its own member changes report only if it already carries a notifier. The same
                // holds for AlarmService, Grid and XYGraph below.
                _componentsData.ComboboxData = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Combobox");
                }
            }
        }

        // AlarmService
        [PropertyOrder(3)]
        [Browsable(true)]
        [Category("Components")]
        [DisplayName("Alarm Service")]
        [Description("Alarm Service")] 
        public AlarmServiceData AlarmService
        {
            get { return _componentsData.AlarmServiceData; }
            set
            {
                _componentsData.AlarmServiceData = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.AlarmService");
                }
            }
        }

        // Grid
        [PropertyOrder(4)]
        [Browsable(true)]
        [Category("Components")]
        [DisplayName("Grid")]
        [Description("Grid")]
        public GridData Grid
        {
            get { return _componentsData.GridData; }
            set
            {
                _componentsData.GridData = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Grid");
                }
            }
        }

        // XY-Graph
        [PropertyOrder(5)]
        [Browsable(true)]
        [Category("Components")]
        [DisplayName("XY Graph")]
        [Description("XY Graph")]
        public XYGraphData XYGraph
        {
            get { return _componentsData.XYGraphData; }
            set
            {
                _componentsData.XYGraphData = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.XYGraph");
                }
            }
        }
     

        [PropertyOrder(6)]
        [Browsable(true)]
        [DefaultValue(100)]
        [JetAllowResetByProperyGrid(true)]
        [TypeConverter(typeof(JetValueWithPercentSignConverter))]
        [Category("Components")]
        [DisplayName("Scrollbar Size")]
        [Description("Scrollbar size in Percent")]
        public Int32 ScrollbarSizeInPercent
        {
            get
            {
                return _componentsData.ScrollbarSizeInPercent;
            }

            set
            {
                // Example: with 100 stored, entering -5 differs, so -5 is stored, raised to 1 and
                // reported. Entering -5 again compares -5 with the stored 1, differs again, and
                // the value is set to 1 with another change event.
                if (_componentsData.ScrollbarSizeInPercent != value)
                {
                    _componentsData.ScrollbarSizeInPercent = value;
                    // Values of zero or below are raised to 1, so the stored percentage is always
                    // at least 1. The change check above still compares against the raw input.
                    if (_componentsData.ScrollbarSizeInPercent <= 0) { _componentsData.ScrollbarSizeInPercent = 1; }
                    if (null != PropertyChangedNotifier)
                    {
                        // GetCurrentMethod returns "set_ScrollbarSizeInPercent", so dropping 4
                        // characters leaves the bare property name. Unlike the other setters, no
                        // "JVERData." prefix is added.
                        PropertyChangedNotifier.OnPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4)); // substring 4 because we want to remove "set_" from the current method name
                    }
                }
            }
        }

        [PropertyOrder(7)]
        [Browsable(true)]
        [DefaultValue(100)]
        [JetAllowResetByProperyGrid(true)]
        [TypeConverter(typeof(JetValueWithPercentSignConverter))]
        [Category("Components")]
        [DisplayName("Scrollbar Arrow Size")]
        [Description("Scrollbar arrow size in Percent")]
        public Int32 ScrollbarArrowSizeInPercent
        {
            get
            {
                // The outer name ScrollbarArrowSizeInPercent maps to the ComponentsData member
                // ScrollbarSliderArrowInPercent. The XML attribute comes from
                // ResXML.SCROLLBARARROWSIZEINPERCENT.
                return _componentsData.ScrollbarSliderArrowInPercent;
            }

            set
            {
                if (_componentsData.ScrollbarSliderArrowInPercent != value)
                {
                    _componentsData.ScrollbarSliderArrowInPercent = value;
                    // Same lower bound of 1 as the scrollbar size.
                    if (_componentsData.ScrollbarSliderArrowInPercent <= 0) { _componentsData.ScrollbarSliderArrowInPercent = 1; }
                    if (null != PropertyChangedNotifier)
                    {
                        // GetCurrentMethod here returns "set_ScrollbarArrowSizeInPercent", so the
                        // reported name is the outer property name. That is the same name
                        // FilterComponentsProperties hides, not the ComponentsData member name.
                        PropertyChangedNotifier.OnPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4)); // substring 4 because we want to remove "set_" from the current method name
                    }
                }
            }
        }

        [PropertyOrder(8)]
        [Browsable(true)]
        [JetAllowResetByProperyGrid(true)]
        [Category("Components")]
        [DisplayName("Hide Focus Frame")]
        [Description("Hide Focus Frame")]
        public Boolean HideFocusFrame
        {
            get
            {
                return _componentsData.HideFocusFrame;
            }

            set
            {
                // Only a real change is stored and reported, under the bare name "HideFocusFrame"
                // taken from the setter's method name.
                if (_componentsData.HideFocusFrame != value)
                {
                    _componentsData.HideFocusFrame = value;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged(MethodInfo.GetCurrentMethod().Name.Substring(4)); // substring 4 because we want to remove "set_" from the current method name
                    }
                }
            }
        }

        #endregion             


        #region Properties captured by SettingsForm

        /// <summary>
        /// Returns the live instance, not a copy, so changes made through it affect what SaveData
        /// writes.
        /// </summary>
        public ComponentsData ComponentsDataValue { get { return _componentsData; } }

        #endregion

        #region ctor / dtor

        /// <summary>
        /// The constructor only stores its arguments and creates the value maps. No file is read
        /// until LoadData, and the collections stay null until then.
        /// </summary>
        public JVERData(PlatformType ePlatformType, String strProjectPath, Guid guidProject, JetUserManagement jetUserManagement)
        {
            m_ePlatformType = ePlatformType;
            this.m_strProjectPath = strProjectPath;
            m_guidProject = guidProject;
            // Null is allowed here. The General filter and LoadJetLevelColl check for it.
            m_jetUserManagement = jetUserManagement;
            m_setBorderTypeValuesMap = new Dictionary<String, EnumType<BorderType>>();
            m_comPortValuesMap = new Dictionary<String, EnumType<COMPortType>>();
            m_baudrateValuesMapSerial = new Dictionary<String, EnumType<BaudrateTypeSerial>>();
        }

        #endregion
        
        #region Load/save/get Document

        public void LoadData()
        {
            // The data file is always "JVER.xml" in the folder that holds the project file.
            // XmlDocument.Load throws if the file is missing or malformed, and nothing here
            // catches it, so LoadData leaves the object half set up on failure.
            m_strDataPath = Path.GetDirectoryName(m_strProjectPath) + "\\JVER.xml";
            // For a project path such as C:\proj\app.prj, the line above gives C:\proj\JVER.xml. A
            // path with no folder part yields an empty directory, and the file is then looked for
            // at "\JVER.xml". The new XmlDocument replaces any earlier one, so nodes cached by a
            // previous load no longer belong to the saved document until LoadDataNodes runs.
            m_xmlDocument = new XmlDocument();
            m_xmlDocument.Load(m_strDataPath);
            // Runs right after Load so the XPath queries see the new document. Every Load* call
            // below depends on these cached nodes.
            LoadDataNodes();

            // The two reference-type containers must be created after the nodes are cached and
            // before any Load* call. Each Load* writes into these objects, and a second LoadData
            // gets fresh instances rather than reusing the old ones.
            InitializeDataContainer();

            // Most loads assign through the public setters. If the owner attached
            // PropertyChangedNotifier before calling LoadData, these assignments report change
            // events. LoadGeneralData and LoadKeySettingsData both read the General element but
            // different attributes, so their order relative to each other does not matter.
            LoadControllerData();
            LoadDynamicIOData();
            LoadGeneralData();
            LoadKeySettingsData();
            LoadComponentsData();
            LoadRotaryEncoderData();        
            LoadLEDDriverData();
            LoadWindowBehaviorData();
            LoadWindowLayoutData();
            
            // Filtering runs last because FilterControllerProperties switches on the interface
            // read by LoadControllerData. Run earlier, it would see the default interface value.
            FilterProperties();
        }
        /// <summary>
        /// Only the two class-type containers are created here. The struct fields are not reset:
        /// apart from the LED list, which LoadLEDDriverData always recreates, a section missing
        /// from the file keeps the values of a previous LoadData, or the type defaults on the first
        /// one.
        /// </summary>
        private void InitializeDataContainer()
        {
            // Fresh objects also drop the notifiers attached by an earlier load.
            // LoadComponentsData and LoadDynamicIOData attach them again.
            _componentsData = new ComponentsData();
            m_dynamicIOData = new DynamicIOData();
        }

        /// <summary>
        /// Applies each section's platform rules to the PropertyFilter base. Only
        /// FilterControllerProperties removes names before adding them. The other filters only add
        /// names, and their input, the readonly platform type, does not change between calls.
        /// </summary>
        void FilterProperties()
        {
            // controller data
            FilterControllerProperties();

            // dynamic io data
            FilterDynamicIOProperties();

            // general data
            FilterGeneralProperties();

            // key settings data
            FilterKeySettingsProperties();

            // components
            FilterComponentsProperties();

            // rotary encoder
            FilterRotaryEncoderProperties();
            
            // LED Driver
            FilterLEDDriverProperties();
        
            // Window behavior
            FilterWindowBehaviorProperties();
        
            // Window layout
            FilterWindowLayoutProperties();
        }

        /// <summary>
        /// Finds each section with a descendant:: query, so an element can sit at any depth and the
        /// first match in document order wins. The as-cast turns a missing node into null. Values
        /// already in m_xmlDataNodes are overwritten only by the queries that actually run.
        /// </summary>
        private void LoadDataNodes()
        {
            // ControllerElement
            m_xmlDataNodes.ControllerElement = m_xmlDocument.SelectSingleNode("descendant::Controller") as XmlElement;

            // DynamicIOElement
            m_xmlDataNodes.DynamicIoElement = m_xmlDocument.SelectSingleNode("descendant::DynIO") as XmlElement;

            // GeneralElement
            m_xmlDataNodes.GeneralElement = m_xmlDocument.SelectSingleNode("descendant::General") as XmlElement;

            // ComponentsElement
            m_xmlDataNodes.ComponentsElement = m_xmlDocument.SelectSingleNode("descendant::Components") as XmlElement;
            // Child elements are looked up only when the parent exists. If Components is absent,
            // XyGraphElement, GridElement, ComboboxElement and AlarmServiceElement stay null, and
            // every load and save of those sections is skipped.
            if (m_xmlDataNodes.ComponentsElement != null)
            {
                // "descendant::Components/XY-Graph" matches an XY-Graph under any Components
                // element in the document, not only under ComponentsElement. SelectSingleNode
                // returns the first match in document order.
                m_xmlDataNodes.XyGraphElement = m_xmlDocument.SelectSingleNode("descendant::Components/XY-Graph") as XmlElement;
                m_xmlDataNodes.GridElement = m_xmlDocument.SelectSingleNode("descendant::Components/Grid") as XmlElement;
                m_xmlDataNodes.ComboboxElement = m_xmlDocument.SelectSingleNode("descendant::Components/Combobox") as XmlElement;
                m_xmlDataNodes.AlarmServiceElement = m_xmlDocument.SelectSingleNode("descendant::Components/AlarmService") as XmlElement;
            }

            // RotaryEncoderElement
            m_xmlDataNodes.RotaryEncoderElement = m_xmlDocument.SelectSingleNode("descendant::RotaryEncoder") as XmlElement;

            // LedDriverElement
            m_xmlDataNodes.LedDriverElement = m_xmlDocument.SelectSingleNode("descendant::LED-Driver") as XmlElement;
            // The LEDs element is searched only when an LED-Driver element exists. Like the
            // Components children, the path matches under any LED-Driver element in the document.
            if (m_xmlDataNodes.LedDriverElement != null)
            {
                m_xmlDataNodes.LedListElement = m_xmlDocument.SelectSingleNode("descendant::LED-Driver/LEDs") as XmlElement;
            }

            // WindowSettingsElement
            m_xmlDataNodes.WindowSettingsElement = m_xmlDocument.SelectSingleNode("descendant::WindowSettings") as XmlElement;
            // Follows the same parent-first pattern as the Components and LED-Driver children,
            // matching under any WindowSettings element.
            if (m_xmlDataNodes.WindowSettingsElement != null)
            {
                m_xmlDataNodes.WindowBehaviorElement = m_xmlDocument.SelectSingleNode("descendant::WindowSettings/Behavior") as XmlElement;
                m_xmlDataNodes.WindowLayoutElement = m_xmlDocument.SelectSingleNode("descendant::WindowSettings/Layout") as XmlElement;
            }
        } // LoadDataNodes


        /// <summary>
        /// Saves the sections in the order they were loaded and writes only into elements that
        /// existed at load time. The aspect-ratio element is the one node this method may create.
        /// propertiesDeployment may be null, and then an existing aspect-ratio value is kept.
        /// </summary>
        public void SaveData(PropertiesDeployment propertiesDeployment)
        {
            SaveControllerData();
            SaveDynamicIOData();
            SaveGeneralData();
            SaveKeySettingsData();
            SaveComponentsData();
            SaveRotaryEncoderData();
            SaveLEDDriverData();
            SaveWindowBehaviorData();
            SaveWindowLayoutData();

            // This runs after every section is written, so the aspect-ratio node is the last
            // change before the file is written to disk.
            SaveScalingAspectRatioMode(propertiesDeployment);

            // The file is rewritten in place at the path set by LoadData. SaveData therefore
            // requires LoadData to have run first.
            XmlUtils.SaveFormatted(m_xmlDocument, m_strDataPath);
        }

        /// <summary>
        /// The keys must match the names in the PropertyJetTypeList and PropertyJetStringList
        /// attributes on the properties. An unknown name returns null, and so does a known name
        /// whose collection was never loaded because its XML section was missing.
        /// </summary>
        public StandardValuesCollection GetValuesCollection(String strName)
        {
            // LED Driver
            if (strName.Equals("LEDDriverUseControllerColl"))
            {
                // Filled only when an LED-Driver element exists, by reading the hardware file.
                return m_ledDriverUseControllerColl;
            }

            // Window Settings
            else if (strName.Equals("SetBorderTypeColl"))
            {            
                return m_setBorderTypeColl;
            }            
            else if (strName.Equals("Jet32InterfaceColl"))
            {
                // Built by LoadControllerData, so it exists only when the file has a Controller
                // element.
                return m_jet32InterfaceColl;
            }
            else if (strName.Equals("Jet32ControllerColl"))
            {
                // Replaced whenever the Interface setter reloads the controller list. A converter
                // asking again after an interface change gets that interface's controllers.
                return m_jet32ControllerColl;
            }
            else if (strName.Equals("COMPortColl"))
            {
                // Built together with the baud-rate list by LoadControllerData, and absent without
                // a Controller element.
                return m_comPortColl;
            }
            else if (strName.Equals("BaudrateCollSerial"))
            {
                return m_baudrateCollSerial;
            }
            else if (strName.Equals("JetLevelColl"))
            {
                // Null when no user management object was passed to the constructor or the file
                // has no General element.
                return m_jetLevelColl;
            }

            // String.Equals with one string argument is ordinal and case-sensitive, so
            // "jetlevelcoll" also ends here with null. A null strName throws at the first Equals
            // call.
            return null;
        }

        #endregion

        #region IJetTypeListConverterConformable Members

        /// <summary>
        /// Set by the owner. LoadData copies this reference into the nested Components, Edit and
        /// Listbox objects. A notifier assigned only after LoadData therefore reaches the outer
        /// properties, but not those nested members until the next load.
        /// </summary>
        [Browsable(false)]
        public PropertyChangedNotifier PropertyChangedNotifier { get; set; }
    
        #endregion

        #region Scaling Aspect Ratio

        /// <summary>
        /// The aspect-ratio value lives outside the sections cached in XmlDataNodes, so this method
        /// finds or creates its element itself. The element and parent names come from ResXML, and
        /// the value comes from the deployment data or the AspectRatio member.
        /// </summary>
        private void SaveScalingAspectRatioMode(PropertiesDeployment propertiesDeployment)
        {
            // Get the Settings Node            
            string strSelectStr = ResXML.DISPLAYSETTINGS + "/" + ResXML.MAGNIFICATION_ASPECT_RATIO_MODE;
            
            // A document with no root element is left unchanged.
            if (this.m_xmlDocument.DocumentElement == null) { return; }

            // The relative path finds the element only as a child of a display-settings element
            // directly under the root. The fallback below searches for display settings at any
            // depth.
            XmlNode scalingAspectRatioModeNode = this.m_xmlDocument.DocumentElement.SelectSingleNode(strSelectStr);
            // If the aspect-ratio element is missing, it is created under the first
            // display-settings element found anywhere in the document. If there is no
            // display-settings element either, nothing is written.
            if (scalingAspectRatioModeNode == null)
            {
                // Append the ASPECTRATIO
                XmlNode settingsNode = this.m_xmlDocument.SelectSingleNode("descendant::" + ResXML.DISPLAYSETTINGS);
                if (settingsNode == null) { return; }

                // CreateNode with an empty namespace URI makes an element in no namespace.
                // AppendChild below places it as the last child of the settings element.
                scalingAspectRatioModeNode = this.m_xmlDocument.CreateNode(XmlNodeType.Element, ResXML.MAGNIFICATION_ASPECT_RATIO_MODE, string.Empty);
                settingsNode.AppendChild(scalingAspectRatioModeNode);
            }

            // A new or empty element gets a text node. It takes the deployment value when one is
            // given, otherwise the AspectRatio default.
            if (scalingAspectRatioModeNode.FirstChild == null)
            {
                if (null != propertiesDeployment)
                {
                    // The mode is cast to Int32, so the file holds its number rather than its
                    // name.
                    scalingAspectRatioModeNode.AppendChild(this.m_xmlDocument.CreateTextNode(JVConvert.toString((Int32)propertiesDeployment.Data.GetScalingAspectRatioMode())));
                }
                else
                {
                    scalingAspectRatioModeNode.AppendChild(this.m_xmlDocument.CreateTextNode(JVConvert.toString(ScalingAspectRatioMode.AspectRatio)));
                }
                // Returning here keeps the text node just created from being overwritten a second
                // time below.
                return;
            }

            // An existing value is replaced only when a deployment object is supplied. With null,
            // the value already in the file is kept.
            if (null != propertiesDeployment)
            {
                // Replaces the value of the first child only. With the usual single text node,
                // this is the whole content of the element.
                scalingAspectRatioModeNode.FirstChild.Value = JVConvert.toString((Int32)propertiesDeployment.Data.GetScalingAspectRatioMode());
            }
        } // SaveScalingAspectRatioMode

        #endregion
        
        #region Controller Settings

        // Controller
        private void LoadControllerData()
        {
            XmlElement controllerElement = m_xmlDataNodes.ControllerElement;
            if (controllerElement != null)
            {
                UseThisController = controllerElement.ReadIntegerAttributeAsBool("UseThisController", false);
                // Assigning through the IP_Address setter means an empty or unparsable
                // "IP-Address" attribute throws ArgumentException and aborts LoadData.
                // GetAttribute returns an empty string for a missing attribute, so a missing
                // attribute throws too.
                IP_Address = controllerElement.GetAttribute("IP-Address", controllerElement.NamespaceURI);
                // Stored raw here. LoadJet32ControllerColl below may replace it with the first
                // controller of the interface when this ID and its name match no listed
                // controller.
                m_sControllerData.m_nControllerType = controllerElement.ReadAttributeAsUInt("ControllerType");

                // The raw number is cast straight to InterfaceType. A value with no matching
                // member is kept as is, and no filter case matches it.
                uint eInterface = controllerElement.ReadAttributeAsUInt("Interface");
                m_sControllerData.m_eInterface = (InterfaceType)eInterface;

                uint eInterfaceno = controllerElement.ReadAttributeAsUInt("InterfaceNo");
                // The COM port number, and further down the baud rate number, are also cast to
                // their enums without a range check and wrapped in EnumType.
                m_sControllerData.m_eInterfaceNo = new EnumType<COMPortType>((COMPortType)eInterfaceno);
                // PortSend, PortReceive and Timeout go through their setters, which store any uint
                // and notify if a notifier is attached.
                PortSend = controllerElement.ReadAttributeAsUInt("PortSend");
                PortReceive = controllerElement.ReadAttributeAsUInt("PortReceive");
                Timeout = controllerElement.ReadAttributeAsUInt("Timeout");
                uint eBaudrate = controllerElement.ReadAttributeAsUInt("Baudrate");
                m_sControllerData.m_eBaudrate = new EnumType<BaudrateTypeSerial>((BaudrateTypeSerial)eBaudrate);
                ForceOldProtocol = controllerElement.ReadIntegerAttributeAsBool("ForceOldProtocol", false);

                // The controller list depends on the Interface property, so m_eInterface must
                // already be set before this call.
                LoadJet32InterfaceColl();
                // Its match check compares m_nControllerType, set above, with the controllers
                // listed for m_eInterface, so both assignments must come first.
                LoadJet32ControllerColl();
                // The serial port and baud rate lists are fixed and do not depend on the file.
                // Because they are built here, they and their maps exist only when a Controller
                // element was loaded.
                LoadCOMPortColl();
                LoadBaudrateColl();
            }
        }

        // Controller
        void FilterControllerProperties()
        {
            // The filter is rebuilt from scratch on every call, because the Interface setter calls
            // this method again. Without these removals, properties hidden for a previous
            // interface would stay hidden.
            base.RemovePropertyFromFilter("IP_Address");
            base.RemovePropertyFromFilter("InterfaceNo");
            base.RemovePropertyFromFilter("PortSend");
            base.RemovePropertyFromFilter("PortReceive");
            // Timeout is cleared here and never added below, so it shows for every interface.
            base.RemovePropertyFromFilter("Timeout");
            base.RemovePropertyFromFilter("Baudrate");
            base.RemovePropertyFromFilter("ForceOldProtocol");

            // A name added here is hidden from the grid, going by how the component filter uses
            // AddPropertyToFilter. Local hides the network fields, UDP hides IP, ports and the
            // old-protocol flag, RS232 hides the serial port, baud rate and flag, and RS485 hides
            // the receive port, baud rate and flag. Any other interface shows everything that was
            // cleared above.
            switch (m_sControllerData.m_eInterface)
            {
                // Example: switching from UDP to RS232 first clears all seven names, then hides
                // InterfaceNo, Baudrate and ForceOldProtocol. IP_Address, PortSend, PortReceive
                // and Timeout are shown again.
                case InterfaceType.LOCAL_INTERFACE:                    
                    base.AddPropertyToFilter("IP_Address");
                    base.AddPropertyToFilter("PortSend");
                    base.AddPropertyToFilter("PortReceive");
                    break;

                case InterfaceType.UDP_INTERFACE:
                    base.AddPropertyToFilter("IP_Address");
                    base.RemovePropertyFromFilter("InterfaceNo");
                    base.AddPropertyToFilter("PortSend");
                    base.AddPropertyToFilter("PortReceive");
                    base.AddPropertyToFilter("ForceOldProtocol");
                    break;

                case InterfaceType.RS232_INTERFACE:                                        
                    base.AddPropertyToFilter("InterfaceNo");
                    base.AddPropertyToFilter("Baudrate");
                    base.AddPropertyToFilter("ForceOldProtocol");
                    break;

                case InterfaceType.RS485_INTERFACE:
                    base.RemovePropertyFromFilter("InterfaceNo");
                    base.AddPropertyToFilter("PortReceive");
                    base.AddPropertyToFilter("Baudrate");
                    base.AddPropertyToFilter("ForceOldProtocol");
                    break;
            }
        }
        
        // Controller
        private void SaveControllerData()
        {
            // Writes the controller type, interface, serial port and baud rate as raw numbers, the
            // same forms LoadControllerData casts back to enums.
            XmlElement controllerElement = m_xmlDataNodes.ControllerElement;
            if (controllerElement == null) { return; }

            // UseThisController and ForceOldProtocol are written as integers for
            // ReadIntegerAttributeAsBool to read back.
            controllerElement.SetAttribute("UseThisController", this.UseThisController.ToIntegerValue().ToString());
            // Written through the getter, so the file receives the text IPAddress.ToString
            // produces. That text may differ in form from the text originally read.
            controllerElement.SetAttribute("IP-Address", IP_Address);
            controllerElement.SetAttribute("ControllerType", this.m_sControllerData.m_nControllerType.ToString());
            controllerElement.SetAttribute("Interface", ((UInt32)this.m_sControllerData.m_eInterface).ToString());
            controllerElement.SetAttribute("InterfaceNo", ((UInt32)this.m_sControllerData.m_eInterfaceNo.EnumValue).ToString());
            controllerElement.SetAttribute("PortSend", PortSend.ToString());
            controllerElement.SetAttribute("PortReceive", PortReceive.ToString());
            controllerElement.SetAttribute("Timeout", Timeout.ToString());
            controllerElement.SetAttribute("Baudrate", ((UInt32)this.m_sControllerData.m_eBaudrate.EnumValue).ToString());
            controllerElement.SetAttribute("ForceOldProtocol", this.ForceOldProtocol.ToIntegerValue().ToString());
        }

        /// <summary>
        /// Takes the interface list from Jet32Ex2DotNet and keeps every entry except TCP, WEBVIP
        /// and PLC. A new collection replaces the old one on each controller load.
        /// </summary>
        private void LoadJet32InterfaceColl()
        {
            List<Jet32Interface> interfaceList = Jet32Ex2DotNet.GetJet32InfoInterfaceList();
            List<Jet32Interface> removableInterfaces = new List<Jet32Interface>();

            // Matching items are gathered into a second list and removed afterwards, because
            // removing from interfaceList inside its own foreach would throw
            // InvalidOperationException.
            foreach (var interfaceItem in interfaceList)
            {
                // The ID is compared after a cast to InterfaceType, so an ID outside the enum is
                // simply kept in the list.
                InterfaceType eInterfaceId = (InterfaceType)interfaceItem.InterfaceID;
                // interfaces not offered for JVER
                if (eInterfaceId == InterfaceType.TCP_INTERFACE ||
                    eInterfaceId == InterfaceType.WEBVIP_INTERFACE ||
                    eInterfaceId == InterfaceType.PLC_INTERFACE)
                {
                    removableInterfaces.Add(interfaceItem);
                }
            }

            foreach (var removableInterface in removableInterfaces)
            {
                interfaceList.Remove(removableInterface);
            }

            m_jet32InterfaceColl = new StandardValuesCollection(interfaceList);
        }

        /// <summary>
        /// Fetches the controllers for the interface the Interface getter names, so m_eInterface
        /// must already hold the wanted value. The stored controller is kept only when one entry
        /// has both its ID and the name ControllerType returns for that ID. Otherwise the first
        /// listed controller is chosen, or an empty name when the list is empty.
        /// </summary>
        private void LoadJet32ControllerColl()
        {
            List<Jet32Controller> controllerList = Jet32Ex2DotNet.GetJet32InfoControllerList(this.Interface);

            // default: take first item
            if (controllerList.Where((controller) => controller.ControllerID.Equals(m_sControllerData.m_nControllerType) && controller.ControllerName.Equals(this.ControllerType)).Count() == 0)
            {
                if (controllerList.Count > 0)
                {
                    // Goes through the ControllerType setter, which maps the name back to an ID
                    // and reports a change when a notifier is attached.
                    this.ControllerType = controllerList[0].ControllerName;
                }
                else
                {
                    this.ControllerType = String.Empty;
                }
            }
            
            // The grid's drop-down is rebuilt with the controllers for the current interface.
            m_jet32ControllerColl = new StandardValuesCollection(controllerList);
        }

        /// <summary>
        /// Offers four fixed members, from JC_BAUDRATE_SER_9600 to JC_BAUDRATE_SER_115200, in that
        /// drop-down order. A rate loaded from the file outside these is kept and saved as loaded,
        /// although the list does not offer it.
        /// </summary>
        private void LoadBaudrateColl()
        {
            var typesList = new List<EnumType<BaudrateTypeSerial>>();
            m_baudrateValuesMapSerial.Clear();

            var eBaudrate = new EnumType<BaudrateTypeSerial>(BaudrateTypeSerial.JC_BAUDRATE_SER_9600);
            typesList.Add(eBaudrate);
            // Descriptions become dictionary keys, and Add throws ArgumentException on a duplicate
            // key. The map is created once in the constructor, so every Load*Coll that fills a
            // map clears it first.
            m_baudrateValuesMapSerial.Add(eBaudrate.Description, eBaudrate);

            eBaudrate = new EnumType<BaudrateTypeSerial>(BaudrateTypeSerial.JC_BAUDRATE_SER_19200);
            typesList.Add(eBaudrate);
            m_baudrateValuesMapSerial.Add(eBaudrate.Description, eBaudrate);

            eBaudrate = new EnumType<BaudrateTypeSerial>(BaudrateTypeSerial.JC_BAUDRATE_SER_38400);
            typesList.Add(eBaudrate);
            m_baudrateValuesMapSerial.Add(eBaudrate.Description, eBaudrate);

            eBaudrate = new EnumType<BaudrateTypeSerial>(BaudrateTypeSerial.JC_BAUDRATE_SER_115200);
            typesList.Add(eBaudrate);
            m_baudrateValuesMapSerial.Add(eBaudrate.Description, eBaudrate);

            m_baudrateCollSerial = new StandardValuesCollection(typesList);
        }

        /// <summary>
        /// Same pattern with JC_COM1 to JC_COM4. A port number from the file outside these is kept
        /// and saved as loaded, but the drop-down lists only these four.
        /// </summary>
        private void LoadCOMPortColl()
        {
            var typesList = new List<EnumType<COMPortType>>();
            m_comPortValuesMap.Clear();

            var eCOMPortNo = new EnumType<COMPortType>(COMPortType.JC_COM1);
            typesList.Add(eCOMPortNo);
            m_comPortValuesMap.Add(eCOMPortNo.Description, eCOMPortNo);

            eCOMPortNo = new EnumType<COMPortType>(COMPortType.JC_COM2);
            typesList.Add(eCOMPortNo);
            m_comPortValuesMap.Add(eCOMPortNo.Description, eCOMPortNo);

            eCOMPortNo = new EnumType<COMPortType>(COMPortType.JC_COM3);
            typesList.Add(eCOMPortNo);
            m_comPortValuesMap.Add(eCOMPortNo.Description, eCOMPortNo);

            eCOMPortNo = new EnumType<COMPortType>(COMPortType.JC_COM4);
            typesList.Add(eCOMPortNo);
            m_comPortValuesMap.Add(eCOMPortNo.Description, eCOMPortNo);

            m_comPortColl = new StandardValuesCollection(typesList);
        }

        // Controller
        [PropertyOrder(101)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Controller Settings")]
        [DisplayName("Use These Settings")]
        [Description("Use These Settings")]
        public Boolean UseThisController
        {
            get { return m_sControllerData.m_bUseThisController; }
            set
            {
                m_sControllerData.m_bUseThisController = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.UseThisController");
                }
            }
        }

        [PropertyOrder(102)]
        [Browsable(true)]        
        [Category("Controller Settings")]
        [DisplayName("Interface")]
        [Description("Interface")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("Jet32InterfaceColl", "ToString")]
        public String Interface
        {
            get
            {
                // Converts the stored enum to a display name through Jet32Ex2DotNet. The
                // Jet32InterfaceColl items are named with ToString, per the PropertyJetTypeList
                // attribute.
                return Jet32Ex2DotNet.GetJet32InterfaceName((UInt32)m_sControllerData.m_eInterface);
            }
            // Changing the interface reloads the controller list, which may reset ControllerType
            // to the first entry. It then updates which fields are shown. Both must run in this
            // order, because the filter reads the new m_eInterface.
            set
            {
                // The reverse of the getter: the name picked in the grid is turned back into a
                // numeric interface ID.
                m_sControllerData.m_eInterface = (InterfaceType)Jet32Ex2DotNet.GetJet32InterfaceID(value);
                LoadJet32ControllerColl();
                FilterControllerProperties();
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Interface");
                }
            }
        }
        /// <summary>
        /// The DefaultValueAttribute does not appear to work on properties
        /// of type Enum. It keeps getting set as the first element in the
        /// enumeration. So, I have to add explicit Boolean functions to
        /// determine whether the default values have changed, and to set
        /// the property back to its default value.
        /// </summary>
        /// <returns></returns>
        public Boolean ShouldSerializeInterface()
        {
            // A value differing from RS232 is shown in bold as changed. RS232 counts as the
            // default here.
            return (m_sControllerData.m_eInterface != InterfaceType.RS232_INTERFACE);
        }
     

        [PropertyOrder(103)]
        [Browsable(true)]
        [Category("Controller Settings")]
        [DisplayName("Controller Type")]
        [Description("Controller Type")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("Jet32ControllerColl", "ToString")]
        public String ControllerType
        {
            get
            {
                // The name comes from Jet32Ex2DotNet for the stored ID. LoadJet32ControllerColl
                // compares this text with the listed controller names.
                return Jet32Ex2DotNet.GetJet32ControllerName(m_sControllerData.m_nControllerType);
            }
            set
            {
                // The name is turned into an ID without checking it against the current
                // interface's list. LoadJet32ControllerColl settles a mismatch only when the list
                // is rebuilt.
                m_sControllerData.m_nControllerType = Jet32Ex2DotNet.GetJet32ControllerID(value);
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.ControllerType");
                }
            }
        }
        /// <summary>
        /// The DefaultValueAttribute does not appear to work on properties
        /// of type Enum. It keeps getting set as the first element in the
        /// enumeration. So, I have to add explicit Boolean functions to
        /// determine whether the default values have changed, and to set
        /// the property back to its default value.
        /// </summary>
        /// <returns></returns>
        public Boolean ShouldSerializeControllerType()
        {
            // Controller type ID 9 is the value treated as the default.
            return (m_sControllerData.m_nControllerType != 9);
        }


        [PropertyOrder(104)]
        [Browsable(true)]
        [DefaultValue("0.0.0.0")]
        [Category("Controller Settings")]
        [DisplayName("IP Address")]
        [Description("IP Address")]
        public String IP_Address
        {
            get
            {
                // m_IPAddress is null until a Controller element has been loaded, so before that
                // this getter throws NullReferenceException.
                return m_sControllerData.m_IPAddress.ToString();
            }
            set
            {
                // Null, empty and whitespace-only input is rejected before parsing. The property
                // grid then reports the exception to the user and keeps the old address.
                if (value == null || String.IsNullOrWhiteSpace(value.Trim()))
                {
                    throw new ArgumentException("Invalid IP Address!");
                }

                IPAddress ipAddress;
                // The input is trimmed first, so surrounding spaces in the file or in grid input
                // do not count as invalid.
                if (IPAddress.TryParse(value.Trim(), out ipAddress))
                {
                    // TryParse accepts both IPv4 and IPv6 text, so either family can be stored and
                    // saved.
                    m_sControllerData.m_IPAddress = ipAddress;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.IP_Address");
                    }
                }
                else
                {
                    throw new ArgumentException("Invalid IP Address!");
                }
            }
        }


        // Deprecated (STX3x) for (VD)JV[ER] use string attribute method instead 
        [PropertyOrder(105)]
        [Browsable(true)]        
        [Category("Controller Settings")]
        [DisplayName("Serial Port")]
        [Description("Serial Port")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("COMPortColl", "Description")]
        public String InterfaceNo
        {
            get
            {
                // Shows the wrapper's ToString. The setter looks the chosen text up in
                // m_comPortValuesMap, which is keyed by Description and filled by LoadCOMPortColl.
                return m_sControllerData.m_eInterfaceNo.ToString();
            }
            set
            {
                // The value must be a Description from COMPortColl. Any other string throws
                // KeyNotFoundException from the dictionary.
                m_sControllerData.m_eInterfaceNo = m_comPortValuesMap[value];
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.InterfaceNo");
                }
            }
        }
        /// <summary>
        /// The DefaultValueAttribute does not appear to work on properties
        /// of type Enum. It keeps getting set as the first element in the
        /// enumeration. So, I have to add explicit Boolean functions to
        /// determine whether the default values have changed, and to set
        /// the property back to its default value.
        /// </summary>
        /// <returns></returns>
        public Boolean ShouldSerializeInterfaceNo()
        {
            // JC_COM1, the first entry of COMPortColl, counts as the default, so only other ports
            // show as changed.
            return (m_sControllerData.m_eInterfaceNo.EnumValue != COMPortType.JC_COM1);
        }


        [PropertyOrder(106)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "0")]
        [Category("Controller Settings")]
        [DisplayName("Send Port")]
        [Description("Send Port")]
        public UInt32 PortSend
        {
            get { return m_sControllerData.m_nPortSend; }
            set
            {
                m_sControllerData.m_nPortSend = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.PortSend");
                }
            }
        }


        [PropertyOrder(107)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "0")]
        [Category("Controller Settings")]
        [DisplayName("Receive Port")]
        [Description("Receive Port")]
        public UInt32 PortReceive
        {
            get { return m_sControllerData.m_nPortReceive; }
            set
            {
                m_sControllerData.m_nPortReceive = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.PortReceive");
                }
            }
        }


        [PropertyOrder(108)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "2000")]
        [Category("Controller Settings")]
        [DisplayName("Timeout")]
        [Description("Timeout")]
        public UInt32 Timeout
        {
            get { return m_sControllerData.m_nTimeout; }
            set
            {
                m_sControllerData.m_nTimeout = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Timeout");
                }
            }
        }


        [PropertyOrder(109)]
        [Browsable(true)]        
        [Category("Controller Settings")]
        [DisplayName("Baud Rate")]
        [Description("Baud Rate")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("BaudrateCollSerial", "Description")]
        public String Baudrate
        {
            get
            {
                return m_sControllerData.m_eBaudrate.ToString();
            }
            set
            {
                // The value must be a Description from BaudrateCollSerial, otherwise
                // KeyNotFoundException is thrown.
                m_sControllerData.m_eBaudrate = m_baudrateValuesMapSerial[value];
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Baudrate");
                }
            }
        }
        /// <summary>
        /// The DefaultValueAttribute does not appear to work on properties
        /// of type Enum. It keeps getting set as the first element in the
        /// enumeration. So, I have to add explicit Boolean functions to
        /// determine whether the default values have changed, and to set
        /// the property back to its default value.
        /// </summary>
        /// <returns></returns>
        public Boolean ShouldSerializeBaudrate()
        {
            // JC_BAUDRATE_SER_9600, the first entry of BaudrateCollSerial, counts as the default.
            return (m_sControllerData.m_eBaudrate.EnumValue != BaudrateTypeSerial.JC_BAUDRATE_SER_9600);
        }


        [PropertyOrder(110)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Controller Settings")]
        [DisplayName("Force Use Of Old Protocol")]
        [Description("Force Use Of Old Protocol")]
        public Boolean ForceOldProtocol
        {
            get { return m_sControllerData.m_bForceOldProtocol; }
            set
            {
                m_sControllerData.m_bForceOldProtocol = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.ForceOldProtocol");
                }
            }
        }
        #endregion

        #region Dynamic IO

        // Dynamic IO
        private void LoadDynamicIOData()
        {
            // EnableEventsDuringOnLoad goes through the outer setter, which reports a change if
            // the outer notifier is attached. The Edit and Listbox objects are filled while their
            // own notifiers are still null.
            LoadGeneralDynamicIOData();

            // Edit
            LoadEditData(m_dynamicIOData.EditData);
            // The notifier is handed to the nested object after loading. Setters called during
            // loading therefore raise no nested change events, as long as the object is new, which
            // InitializeDataContainer ensures.
            Edit.PropertyChangedNotifier = PropertyChangedNotifier;

            // Listbox
            LoadListboxData(m_dynamicIOData.ListboxData);
            // The Listbox getter returns m_dynamicIOData.ListboxData, so this attaches the
            // notifier to the object just filled.
            Listbox.PropertyChangedNotifier = PropertyChangedNotifier;

        }

        // Dynamic IO
        private void LoadGeneralDynamicIOData()
        {
            XmlNode dynamicIoNode = m_xmlDataNodes.DynamicIoElement;
            if (dynamicIoNode != null)
            {
                EnableEventsDuringOnLoad = dynamicIoNode.ReadIntegerAttributeAsBool("EnableEventsDuringOnLoad", false);
            }
        }


        // Dynamic IO Edit
        private void LoadEditData(EditData editData)
        {
            XmlNode dynamicIoNode = m_xmlDataNodes.DynamicIoElement;
            if (dynamicIoNode != null)
            {
                // A missing attribute loads as false. The property declares DefaultValue(true), so
                // the grid marks such a value as differing from its default.
                editData.EnableEditWriteOnKillFocus = dynamicIoNode.ReadIntegerAttributeAsBool("EnableEditWriteOnKillFocus", false);
                editData.EnableEditWriteOnReturn = dynamicIoNode.ReadIntegerAttributeAsBool("EnableEditWriteOnReturn", false);
                editData.EnableEditMoveFocusOnReturn = dynamicIoNode.ReadIntegerAttributeAsBool("EnableEditMoveFocusOnReturn", false);
            }
        }

        // Dynamic IO Listbox
        private void LoadListboxData(ListboxData listboxData)
        {
            XmlNode dynamicIoNode = m_xmlDataNodes.DynamicIoElement;
            if (dynamicIoNode != null)
            {
                listboxData.EnableListboxWriteOnKillFocus = dynamicIoNode.ReadIntegerAttributeAsBool("EnableListboxWriteOnKillFocus", false);
                listboxData.EnableListboxWriteOnReturn = dynamicIoNode.ReadIntegerAttributeAsBool("EnableListboxWriteOnReturn", false);
                listboxData.EnableListboxWriteOnSelChanged = dynamicIoNode.ReadIntegerAttributeAsBool("EnableListboxWriteOnSelChanged", false);

            }
        }

        private void FilterDynamicIOProperties()
        {
            // EnableEventsDuringOnLoad is hidden unless IsSTXJVERPlatform, called with false as
            // its second argument, returns true for this platform.
            if (!PlatformIdentification.IsSTXJVERPlatform(m_ePlatformType, false))
            {
                AddPropertyToFilter("EnableEventsDuringOnLoad");
            }
        }

        // Dynamic IO
        private void SaveDynamicIOData()
        {
            // The three helpers write to the same DynIO element, so their attribute names must
            // stay distinct from one another.
            SaveGeneralDynamicIOData();
            SaveEditData();
            SaveListboxData();
        }

        // Dynamic IO
        private void SaveGeneralDynamicIOData()
        {
            XmlElement dynamicIoNode = m_xmlDataNodes.DynamicIoElement;
            if (dynamicIoNode != null)
            {
                // Written as an integer on the DynIO element, next to the Edit and Listbox flags.
                dynamicIoNode.SetAttribute("EnableEventsDuringOnLoad", EnableEventsDuringOnLoad.ToIntegerValue().ToString());
            }
        }
        // Dynamic IO
        private void SaveEditData()
        {
            XmlElement dynamicIoNode = m_xmlDataNodes.DynamicIoElement;
            if (dynamicIoNode != null)
            {
                var editData = m_dynamicIOData.EditData;

                dynamicIoNode.SetAttribute("EnableEditWriteOnKillFocus", editData.EnableEditWriteOnKillFocus.ToIntegerValue().ToString());
                dynamicIoNode.SetAttribute("EnableEditWriteOnReturn", editData.EnableEditWriteOnReturn.ToIntegerValue().ToString());
                dynamicIoNode.SetAttribute("EnableEditMoveFocusOnReturn", editData.EnableEditMoveFocusOnReturn.ToIntegerValue().ToString());
            }
        }

        // Dynamic IO
        private void SaveListboxData()
        {
            XmlElement dynamicIoNode = m_xmlDataNodes.DynamicIoElement;
            if (dynamicIoNode != null)
            {
                var listboxData = m_dynamicIOData.ListboxData;

                dynamicIoNode.SetAttribute("EnableListboxWriteOnKillFocus", listboxData.EnableListboxWriteOnKillFocus.ToIntegerValue().ToString());
                dynamicIoNode.SetAttribute("EnableListboxWriteOnReturn", listboxData.EnableListboxWriteOnReturn.ToIntegerValue().ToString());
                dynamicIoNode.SetAttribute("EnableListboxWriteOnSelChanged", listboxData.EnableListboxWriteOnSelChanged.ToIntegerValue().ToString());
            }
        }


        #endregion

        #region Dynamic IO

        [PropertyOrder(201)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Dynamic IO")]
        [DisplayName("Enable Events During On Load")]
        [Description("Enable Events During On Load")]
        public Boolean EnableEventsDuringOnLoad
        {
            get { return m_dynamicIOData.EnableEventsDuringOnLoad; }

            set
            {
                m_dynamicIOData.EnableEventsDuringOnLoad = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableEventsDuringOnLoad");
                }
            }
        }

        [PropertyOrder(202)]
        [Browsable(true)]
        [Category("Dynamic IO")]
        [DisplayName("Edit")]
        public EditData Edit
        {
            get { return m_dynamicIOData.EditData; }

            set
            {
                // The new object is stored without a notifier being attached. SaveEditData reads
                // whatever object is current at save time.
                m_dynamicIOData.EditData = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Edit");
                }
            }
        }

        [PropertyOrder(203)]
        [Browsable(true)]
        [Category("Dynamic IO")]
        [DisplayName("Listbox / Combobox")]
        public ListboxData Listbox
        {
            get { return m_dynamicIOData.ListboxData; }

            set
            {
                m_dynamicIOData.ListboxData = value;
                if (null != PropertyChangedNotifier)
                {
                    // This raises the "JVERData.Edit" name, the same as the Edit property, not a
                    // name of its own.
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.Edit");
                }
            }
        }

        #endregion
        
        #region General
        
        // General
        private void LoadGeneralData()
        {
            XmlNode generalNode = m_xmlDataNodes.GeneralElement;
            if (generalNode != null)
            {
                // Each of these five flags goes through its setter, is stored as a 0/1 integer
                // attribute and is false when the attribute is missing.
                ShowInvalidNavigation = generalNode.ReadIntegerAttributeAsBool("ShowInvalidNavigation", false);
                EnableShutdownWithKeybord = generalNode.ReadIntegerAttributeAsBool("EnableShutdownWithKeybord", false);
                EnableLogging = generalNode.ReadIntegerAttributeAsBool("EnableLogging", false);
                ShowInvalidImages = generalNode.ReadIntegerAttributeAsBool("ShowInvalidImages", false);
                SupressSplashScreen = generalNode.ReadIntegerAttributeAsBool("SupressSplashScreen", false);

                // A missing "ExitUserLevel" attribute falls back to 255, the same value
                // ShouldSerializeExitUserLevel and the DefaultValue treat as the default.
                _sGeneralData.ExitUserLevel = (UInt32)(generalNode.Attributes.GetNamedItem("ExitUserLevel") != null ? (Int32)generalNode.ReadAttributeAsUInt("ExitUserLevel") : 255);
                // A missing attribute gives false. This is the same default ReadAttributeAsBool is
                // given, so the presence check does not change the result.
                _sGeneralData.EnablePinchGesture = generalNode.Attributes.GetNamedItem("EnablePinchGesture") != null ? generalNode.ReadAttributeAsBool("EnablePinchGesture", false) : false;
                
                // The level list is filled only when a General element exists and user management
                // is available. Otherwise m_jetLevelColl stays null.
                LoadJetLevelColl();
            }
        }
        
        // General
        private void FilterGeneralProperties()
        {
            // Without user management there is no level list for the ExitUserLevel drop-down, so
            // the row is hidden.
            if (m_jetUserManagement == null)
            {
                AddPropertyToFilter("ExitUserLevel");
            }

            // Pinch gesture is shown only on vector platforms, the reverse of
            // DrawBoundaryLinesInwards, which vector platforms hide.
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(m_ePlatformType))
            {
                AddPropertyToFilter("EnablePinchGesture");
            }
        }
        
        // General
        private void SaveGeneralData()
        {
            XmlElement generalNode = m_xmlDataNodes.GeneralElement;
            if (generalNode != null)
            {
                generalNode.SetAttribute("ShowInvalidNavigation", ShowInvalidNavigation.ToIntegerValue().ToString());
                generalNode.SetAttribute("EnableShutdownWithKeybord", EnableShutdownWithKeybord.ToIntegerValue().ToString());
                generalNode.SetAttribute("EnableLogging", EnableLogging.ToIntegerValue().ToString());
                generalNode.SetAttribute("ShowInvalidImages", ShowInvalidImages.ToIntegerValue().ToString());
                generalNode.SetAttribute("SupressSplashScreen", SupressSplashScreen.ToIntegerValue().ToString());
                generalNode.SetAttribute("EnablePinchGesture", EnablePinchGesture.ToIntegerValue().ToString());
                // Saves the raw level number. The combo text the property shows is never stored.
                generalNode.SetAttribute("ExitUserLevel", _sGeneralData.ExitUserLevel.ToString());
            }
        }
        
        // General
        private void LoadJetLevelColl()
        {
            if (m_jetUserManagement != null)
            {
                // The items are JetLevel objects. The property's PropertyJetTypeList attribute
                // names ComboDescription for them, the same text the ExitUserLevel getter returns.
                m_jetLevelColl = new StandardValuesCollection(m_jetUserManagement.JetLevelList.LevelList);
            }
        }

        #endregion
        #region General

        // General

        [PropertyOrder(301)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("General")]
        [DisplayName("Show Invalid Navigation")]
        [Description("Show Invalid Navigation")]
        public Boolean ShowInvalidNavigation
        {
            get { return _sGeneralData.ShowInvalidNavigation; }

            set
            {
                _sGeneralData.ShowInvalidNavigation = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.ShowInvalidNavigation");
                }
            }
        }


        [PropertyOrder(302)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("General")]
        [DisplayName("Enable Shut Down With Ctrl+End")]
        [Description("Enable Shut Down With Ctrl+End")]
        public Boolean EnableShutdownWithKeybord
        {
            get
            {
                return _sGeneralData.EnableShutdownWithKeybord;
            }

            set
            {
                _sGeneralData.EnableShutdownWithKeybord = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableShutdownWithKeybord");
                }
            }
        }


        /// <summary>
        /// Browsable(false) hides this from the grid, but LoadGeneralData and SaveGeneralData still
        /// read and write it, so a value in the file is kept.
        /// </summary>
        [PropertyOrder(303)]
        [Browsable(false)]
        [DefaultValue(false)]
        [Category("General")]        
        [DisplayName("Enable Logging")]
        [Description("Enable Logging")]
        public Boolean EnableLogging
        {
            get
            {
                return _sGeneralData.EnableLogging;
            }

            set
            {
                _sGeneralData.EnableLogging = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableLogging");
                }
            }
        }


        [PropertyOrder(304)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("General")]
        [DisplayName("Show Invalid Images")]
        [Description("Show Invalid Images")]
        public Boolean ShowInvalidImages
        {
            get 
            { 
                return _sGeneralData.ShowInvalidImages;
            }

            set
            {
                _sGeneralData.ShowInvalidImages = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.ShowInvalidImages");
                }
            }
        }


        [PropertyOrder(305)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("General")]
        [DisplayName("Suppress Splash Screen")]
        [Description("Suppress Splash Screen")]
        public Boolean SupressSplashScreen
        {
            get 
            { 
                return _sGeneralData.SupressSplashScreen;
            }

            set
            {
                _sGeneralData.SupressSplashScreen = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.SupressSplashScreen");
                }
            }
        }

        [PropertyOrder(306)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("General")]
        [DisplayName("Enable Pinch Gesture")]
        [Description("Enable Pinch Gesture")]
        public Boolean EnablePinchGesture
        {
            get
            {
                return _sGeneralData.EnablePinchGesture;
            }

            set
            {
                _sGeneralData.EnablePinchGesture = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnablePinchGesture");
                }
            }
        }

        [PropertyOrder(307)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "255")]
        [Category("General")]
        [DisplayName("Min. User Level To Exit")]
        [Description("Min. User Level To Exit")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("JetLevelColl", "ComboDescription")]
        public String ExitUserLevel
        {
            get
            {
                JetLevel jetLevel;
                // m_jetUserManagement is used without a null check. With no user management, this
                // getter throws even though ExitUserLevel is filtered out of the grid.
                if (m_jetUserManagement.GetLevel(_sGeneralData.ExitUserLevel, out jetLevel))
                {
                    return jetLevel.ComboDescription;
                }
                else
                {
                    // An unknown level number yields an empty string. The grid shows a blank value
                    // while the number is kept and saved unchanged.
                    return String.Empty;
                }
            }
            set
            {
                // The text before the first " - " is parsed as the level number, for example "3 -
                // Operator" gives 3. Input without a leading number is ignored silently, and no
                // change event is raised.
                string[] words = value.Split(new string[] {" - "}, StringSplitOptions.RemoveEmptyEntries);

                UInt32 level;
                // Examples: "12" without a separator parses as 12. " - 3" splits into an empty
                // entry and "3", the empty entry is dropped, and the result is 3. "Admin - 5"
                // fails because "Admin" is not a number. A null value throws at Split.
                if (words.Length > 0 && UInt32.TryParse(words[0], out level))
                {
                    _sGeneralData.ExitUserLevel = level;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.ExitUserLevel");
                    }
                }
            }
        }
        /// <summary>
        /// The DefaultValueAttribute does not appear to work on properties
        /// of type Enum. It keeps getting set as the first element in the
        /// enumeration. So, I have to add explicit Boolean functions to
        /// determine whether the default values have changed, and to set
        /// the property back to its default value.
        /// </summary>
        /// <returns></returns>
        public Boolean ShouldSerializeExitUserLevel()
        {
            return (_sGeneralData.ExitUserLevel != 255);
        }
        #endregion
        #region Key Settings

        // Key Settings
        private void LoadKeySettingsData()
        {
            // The key flags are stored as attributes of the General element, not in a separate
            // section.
            XmlNode generalNode = m_xmlDataNodes.GeneralElement;
            if (generalNode != null)
            {
                // Each key flag is false when its attribute is missing. The properties declare
                // DefaultValue(true), which affects only how the grid marks and resets them.
                DisableAltTabKey = generalNode.ReadIntegerAttributeAsBool("DisableAltTabKey", false);
                DisableAltESCKey = generalNode.ReadIntegerAttributeAsBool("DisableAltESCKey", false);
                DisableAltF4Key = generalNode.ReadIntegerAttributeAsBool("DisableAltF4Key", false);
                DisableCtrlF4Key = generalNode.ReadIntegerAttributeAsBool("DisableCtrlF4Key", false);
                DisableCtrlEscKey = generalNode.ReadIntegerAttributeAsBool("DisableCtrlEscKey", false);
                DisableWinStartKey = generalNode.ReadIntegerAttributeAsBool("DisableWinStartKey", false);
                DisableAltSpaceKey = generalNode.ReadIntegerAttributeAsBool("DisableAltSpaceKey", false);
            }
        }
        /// <summary>
        /// Hides key settings properties depending on platform
        /// </summary>
        private void FilterKeySettingsProperties()
        {
            // On CE platforms four of the seven key options are hidden. Alt+Tab, Alt+Esc and the
            // Windows keys stay visible.
            if (PlatformIdentification.IsJVERCEPlatform(m_ePlatformType, false))
            {
                AddPropertyToFilter("DisableAltF4Key");
                AddPropertyToFilter("DisableCtrlF4Key");
                AddPropertyToFilter("DisableCtrlEscKey");
                AddPropertyToFilter("DisableAltSpaceKey");
            }
        }

        // Key Settings
        private void SaveKeySettingsData()
        {
            // Writes into the same General element as SaveGeneralData. The two savers use
            // different attribute names, so their order does not matter.
            XmlElement generalNode = m_xmlDataNodes.GeneralElement;
            if (generalNode != null)
            {
                generalNode.SetAttribute("DisableAltTabKey", DisableAltTabKey.ToIntegerValue().ToString());
                generalNode.SetAttribute("DisableAltESCKey", DisableAltESCKey.ToIntegerValue().ToString());
                generalNode.SetAttribute("DisableAltF4Key", DisableAltF4Key.ToIntegerValue().ToString());
                generalNode.SetAttribute("DisableCtrlF4Key", DisableCtrlF4Key.ToIntegerValue().ToString());
                generalNode.SetAttribute("DisableCtrlEscKey", DisableCtrlEscKey.ToIntegerValue().ToString());

                generalNode.SetAttribute("DisableWinStartKey", DisableWinStartKey.ToIntegerValue().ToString());
                generalNode.SetAttribute("DisableAltSpaceKey", DisableAltSpaceKey.ToIntegerValue().ToString());
            }
        }

        #endregion

        #region Key Settings

        // Key Settings

        [PropertyOrder(401)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable ALT+(SHIFT)+TAB")]
        [Description("Disable ALT+(SHIFT)+TAB")]
        public Boolean DisableAltTabKey
        {
            get { return m_sKeySettingsData.m_bDisableAltTabKey; }
            set
            {
                m_sKeySettingsData.m_bDisableAltTabKey = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableAltTabKey");
                }
            }
        }


        [PropertyOrder(402)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable ALT+ESC")]
        [Description("Disable ALT+ESC")]
        public Boolean DisableAltESCKey
        {
            get { return m_sKeySettingsData.m_bDisableAltESCKey; }
            set
            {
                m_sKeySettingsData.m_bDisableAltESCKey = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableAltESCKey");
                }
            }
        }


        [PropertyOrder(403)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable ALT+F4")]
        [Description("Disable ALT+F4")]
        public Boolean DisableAltF4Key
        {
            get { return m_sKeySettingsData.m_bDisableAltF4Key; }
            set
            {
                m_sKeySettingsData.m_bDisableAltF4Key = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableAltF4Key");
                }
            }
        }


        [PropertyOrder(404)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable CTRL+F4")]
        [Description("Disable CTRL+F4")]
        public Boolean DisableCtrlF4Key
        {
            get { return m_sKeySettingsData.m_bDisableCtrlF4Key; }
            set
            {
                m_sKeySettingsData.m_bDisableCtrlF4Key = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableCtrlF4Key");
                }
            }
        }


        [PropertyOrder(405)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable CTRL+ESC")]
        [Description("Disable CTRL+ESC")]
        public Boolean DisableCtrlEscKey
        {
            get { return m_sKeySettingsData.m_bDisableCtrlEscKey; }
            set
            {
                m_sKeySettingsData.m_bDisableCtrlEscKey = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableCtrlEscKey");
                }
            }
        }


        [PropertyOrder(406)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable Windows Keys")]
        [Description("Disable Windows Keys")]
        public Boolean DisableWinStartKey
        {
            get { return m_sKeySettingsData.m_bDisableWinStartKey; }
            set
            {
                m_sKeySettingsData.m_bDisableWinStartKey = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableWinStartKey");
                }
            }
        }


        [PropertyOrder(407)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Key Settings")]
        [DisplayName("Disable ALT+SPACE")]
        [Description("Disable ALT+SPACE")]
        public Boolean DisableAltSpaceKey
        {
            get { return m_sKeySettingsData.m_bDisableAltSpaceKey; }
            set
            {
                m_sKeySettingsData.m_bDisableAltSpaceKey = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.DisableAltSpaceKey");
                }
            }
        }

        #endregion

        #region LED Driver

        // LED Driver
        private void LoadLEDDriverData()
        {
            // The LED list is recreated on every load, even without an LED-Driver element.
            // LEDDriverLEDCount and SaveLEDSettings can then rely on a non-null list.
            m_sLEDDriverData.m_sLEDSettingsData.LEDDataList = new List<LEDData>();
            // IsDirty starts false, so the LEDS setter takes a new value only when an editor later
            // returns one with the flag set.
            m_sLEDDriverData.m_sLEDSettingsData.IsDirty = false;
            XmlNode ledDriverNode = m_xmlDataNodes.LedDriverElement;
            if (ledDriverNode != null)
            {
                // The LED entries are loaded before LEDDriverLEDCount is set. The count setter
                // then trims or pads this list to the stored count, rather than starting from an
                // empty list.
                LoadLEDSettings();

                LEDDriverDisabled = ledDriverNode.ReadIntegerAttributeAsBool("LEDDriverDisabled", false);
                // GetNamedItem returns null when the attribute is missing, so a missing
                // "LEDDriverUseController" throws NullReferenceException here.
                LEDDriverUseController = ledDriverNode.Attributes.GetNamedItem("LEDDriverUseController").Value;
                LEDDriverStartRegister = ledDriverNode.ReadAttributeAsUInt("LEDDriverStartRegister");
                // Setting the count resizes the list just loaded. For example, 5 loaded LEDs with
                // a count of 8 adds 3 entries numbered 5, 6 and 7, and with a count of 3 drops the
                // last 2.
                LEDDriverLEDCount = ledDriverNode.ReadAttributeAsUInt("LEDDriverLEDCount");
                LEDDriverPollFrequency = ledDriverNode.ReadAttributeAsUInt("LEDDriverPollFrequency");
                LEDDriverOnComError = ledDriverNode.ReadAttributeAsUInt("LEDDriverOnComError");

                // Reads the hardware file on every load that has an LED-Driver element. Without
                // that element the file is never opened.
                LoadLEDDriverUseControllerColl();
            }
        }

        // LED Driver
        private void FilterLEDDriverProperties()
        {
        }

        // LED Driver
        private void SaveLEDDriverData()
        {
            XmlElement ledDriverNode = m_xmlDataNodes.LedDriverElement;
            if (ledDriverNode != null)
            {
                ledDriverNode.SetAttribute("LEDDriverDisabled", LEDDriverDisabled.ToIntegerValue().ToString());
                ledDriverNode.SetAttribute("LEDDriverUseController", LEDDriverUseController);
                ledDriverNode.SetAttribute("LEDDriverStartRegister", LEDDriverStartRegister.ToString());
                ledDriverNode.SetAttribute("LEDDriverLEDCount", LEDDriverLEDCount.ToString());
                ledDriverNode.SetAttribute("LEDDriverPollFrequency", LEDDriverPollFrequency.ToString());
                ledDriverNode.SetAttribute("LEDDriverOnComError", LEDDriverOnComError.ToString());

                // SaveLEDSettings writes one LED element per list entry, after the driver
                // attributes above.
                SaveLEDSettings();
            }
        }

        // LED Driver
        private void LoadLEDSettings()
        {
            XmlNode ledListNode = m_xmlDataNodes.LedListElement;
            if (ledListNode != null)
            {
                // SelectNodes("LED") takes only the direct LED children of the LEDs element, in
                // document order, which becomes the list order.
                XmlNodeList ledNodes = ledListNode.SelectNodes("LED");
                if (ledNodes != null)
                {
                    foreach (XmlNode ledNode in ledNodes)
                    {
                        LEDData ledData = new LEDData();
                        // Source is read unsigned and cast through Int32 to the enum. Number keeps
                        // the stored value rather than being renumbered by position.
                        Int32 nSource = (Int32)ledNode.ReadAttributeAsUInt("Source");
                        ledData.m_eSource = new EnumType<LEDWriteAccessType>((LEDWriteAccessType)nSource);
                        ledData.m_nNumber = ledNode.ReadAttributeAsUInt("Number");
                        // LEDS returns the struct by value, but LEDDataList is a List reference.
                        // Add therefore changes the list held in m_sLEDDriverData.
                        LEDS.LEDDataList.Add(ledData);
                    }
                }
            }
        }

        // LED Driver
        private void SaveLEDSettings()
        {
            XmlElement ledListNode = m_xmlDataNodes.LedListElement;
            if (ledListNode == null) { return; }

            // RemoveAll also removes the attributes of the LEDs element, not only its children,
            // and each LED is then written again from the list.
            ledListNode.RemoveAll();

            // Entries are written in list order under the attribute names LoadLEDSettings reads:
            // Number first, then Source as its integer value.
            foreach (LEDData ledData in LEDS.LEDDataList)
            {
                XmlElement ledNode = m_xmlDocument.CreateElement("LED");
                ledNode.SetAttribute("Number", ledData.m_nNumber.ToString());
                ledNode.SetAttribute("Source", ((UInt32)ledData.m_eSource.EnumValue).ToString());
                ledListNode.AppendChild(ledNode);
            }
        }

        // LED Driver
        private void LoadLEDDriverUseControllerColl()
        {
            // StringCollection keeps duplicates and insertion order, so two hardware entries with
            // the same Name both appear, in file order.
            var collection = new StringCollection();

            // The hardware file sits next to the project file with the JHW extension.
            // XPathDocument throws if the file is missing, and then LoadData fails.
            XPathDocument jhwXml = new XPathDocument(Path.ChangeExtension(m_strProjectPath, ResFile.EXT_JHW));

            if (jhwXml != null)
            {
                XPathNavigator jhwNavigator = jhwXml.CreateNavigator();

                if (jhwNavigator != null)
                {
                    XPathNodeIterator hardwareNodes = jhwNavigator.Select("descendant::HardwareList/Hardware");

                    if ((hardwareNodes != null) && (hardwareNodes.Count > 0))
                    {
                        while (hardwareNodes.MoveNext())
                        {
                            // XPathNavigator.GetAttribute returns an empty string when the
                            // attribute is absent, so a hardware entry without a Name adds an
                            // empty entry.
                            String name = hardwareNodes.Current.GetAttribute("Name", hardwareNodes.Current.NamespaceURI);
                            // descendant::Property counts Property elements at any depth below the
                            // Hardware element, not only direct children.
                            XPathNodeIterator properties = hardwareNodes.Current.Select("descendant::Property");

                            if ((properties != null) && (properties.Count > 0))
                            {
                                // Only hardware entries that have at least one Property descendant
                                // are offered as controllers.
                                collection.Add(name);
                            }
                        }
                    }
                }
            }
            m_ledDriverUseControllerColl = new StandardValuesCollection(collection);
        }

        #endregion

        #region LED Driver

        // LED Driver
        [PropertyOrder(501)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("LED Driver")]
        [DisplayName("Disabled")]
        [Description("Disabled")]
        public Boolean LEDDriverDisabled
        {
            get { return m_sLEDDriverData.m_bLEDDriverDisabled; }

            set
            {
                m_sLEDDriverData.m_bLEDDriverDisabled = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDDriverDisabled");
                }
            }
        }


        [PropertyOrder(502)]
        [Browsable(true)]
        [Category("LED Driver")]
        [DisplayName("Use Controller")]
        [Description("Use Controller")]
        [TypeConverter(typeof(JetStringListConverter))]
        [PropertyJetStringList("LEDDriverUseControllerColl")]
        public String LEDDriverUseController
        {
            get { return m_sLEDDriverData.m_strLEDDriverUseController; }

            set
            {
                m_sLEDDriverData.m_strLEDDriverUseController = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDDriverUseController");
                }
            }
        }

        public bool ShouldSerializeLEDDriverUseController()
        {
            // Always false, so the grid never shows this value as changed from a default.
            return false;
        }
        // LED Driver
        [PropertyOrder(503)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "1000")]
        [Category("LED Driver")]
        [DisplayName("Start Register")]
        [Description("Start Register")]
        public UInt32 LEDDriverStartRegister
        {
            get { return m_sLEDDriverData.m_nLEDDriverStartRegister; }

            set
            {
                m_sLEDDriverData.m_nLEDDriverStartRegister = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDDriverStartRegister");
                }
            }
        }

        // LED Driver
        [PropertyOrder(504)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "8")]
        [Category("LED Driver")]
        [DisplayName("LED Count")]
        [Description("LED Count")]
        public UInt32 LEDDriverLEDCount
        {
            get { return m_sLEDDriverData.m_nLEDDriverLEDCount; }
            set
            {
                m_sLEDDriverData.m_nLEDDriverLEDCount = value;
                LEDData newLED;
                // The difference is computed in signed Int32, so lowering the count gives a
                // negative value. A count above Int32.MaxValue would wrap when cast.
                Int32 nDiff = (Int32)value - LEDS.LEDDataList.Count;

                if (nDiff < 0)
                {
                    // Removal takes the surplus from the end. For example, 8 entries and a new
                    // count of 5 removes the range starting at 5 with length 3.
                    LEDS.LEDDataList.RemoveRange(LEDS.LEDDataList.Count + nDiff, -1 * nDiff);
                }
                else if (nDiff > 0)
                {
                    for (Int32 i = 0; i < nDiff; i++)
                    {
                        newLED = new LEDData();

                        // add new elements
                        newLED.m_nNumber = (UInt32)LEDS.LEDDataList.Count;
                        newLED.m_eSource = new EnumType<LEDWriteAccessType>(LEDWriteAccessType.JC_LED_WRITE_NO);

                        LEDS.LEDDataList.Add(newLED);
                    }
                }

                // Reports a change even when the count was the same and the list was left alone.
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDDriverLEDCount");
                }
            }
        }

        // LED Driver
        [PropertyOrder(505)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "100")]
        [Category("LED Driver")]
        [DisplayName("Poll Frequency (ms)")]
        [Description("Poll Frequency (ms)")]
        public UInt32 LEDDriverPollFrequency
        {
            get { return m_sLEDDriverData.m_nLEDDriverPollFrequency; }

            set
            {
                m_sLEDDriverData.m_nLEDDriverPollFrequency = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDDriverPollFrequency");
                }
            }
        }

        // LED Driver
        [PropertyOrder(506)]
        [Browsable(true)]
        [DefaultValue(typeof(UInt32), "255")]
        [Category("LED Driver")]
        [DisplayName("On Communication Error")]
        [Description("On Communication Error")]
        public UInt32 LEDDriverOnComError
        {
            get { return m_sLEDDriverData.m_nLEDDriverOnComError; }

            set
            {
                m_sLEDDriverData.m_nLEDDriverOnComError = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDDriverOnComError");
                }
            }
        }


        // Led Driver
        [PropertyOrder(507)]
        [Browsable(true)]        
        [Category("LED Driver")]
        [DisplayName("LED Settings")]
        [Description("LED Settings")]
        public LEDSettingsData LEDS
        {
            get { return m_sLEDDriverData.m_sLEDSettingsData; }

            set
            {
                // Only a value whose editor marked it dirty is taken over, and the stored copy is
                // cleared again. A value that is not dirty, such as the grid writing back an
                // unchanged struct, is ignored.
                if (value.IsDirty)
                {
                    m_sLEDDriverData.m_sLEDSettingsData = value;
                    m_sLEDDriverData.m_sLEDSettingsData.IsDirty = false;
                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.LEDS");
                    }
                }
            }
        }

        /// <summary>
        /// Always false, so the LED list is never shown in bold and has no reset to default.
        /// </summary>
        public bool ShouldSerializeLEDS()
        {
            return false;
        }
        #endregion

        #region Rotary Encoder 

        // Rotary Encoder 
        [PropertyOrder(601)]
        [Browsable(true)]
        [DefaultValue(typeof(uint), "2500")]
        [Category("Rotary Encoder")]
        [DisplayName("Timeout After Canceling Input")]
        [Description("Timeout After Canceling Input")]
        public UInt32 InputTimeout
        {
            get
            {
                return _sRotaryEncoderData.m_nInputTimeout;
            }

            set
            {
                _sRotaryEncoderData.m_nInputTimeout = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.InputTimeout");
                }
            }
        }


        [PropertyOrder(602)]
        [Browsable(true)]
        [DefaultValue(typeof(uint), "2500")]
        [Category("Rotary Encoder")]
        [DisplayName("Timeout After Leaving Grid Focus")]
        [Description("Timeout After Leaving Grid Focus")]
        public UInt32 FocusTimeout
        {
            get
            {
                return _sRotaryEncoderData.m_nFocusTimeout;
            }

            set
            {
                _sRotaryEncoderData.m_nFocusTimeout = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.FocusTimeout");
                }
            }
        }


        [PropertyOrder(603)]
        [Browsable(true)]
        [Category("Rotary Encoder")]
        [DisplayName("Active Input Cell Background Color")]
        [Description("Active Input Cell Background Color")]
        [Editor(typeof(JetStandardColorUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(JetColorConverter))]
        public JetColor InputBackColor
        {
            get
            {
                return _sRotaryEncoderData.m_crInputBackColor;
            }

            set
            {
                // A null value is accepted when no color is stored yet. Once a color is stored,
                // ToString is called on the new value before any assignment.
                Boolean bChanged = false;
                // JetColor is compared as a class reference, so the stored color can still be null
                // before the first load.
                if (_sRotaryEncoderData.m_crInputBackColor != null)
                {
                    // Two colors count as equal when their text forms match, so setting an equal
                    // color raises no event.
                    bChanged = !value.ToString().Equals(_sRotaryEncoderData.m_crInputBackColor.ToString());
                }
                else
                {
                    bChanged = true;
                }

                if (bChanged)
                {
                    _sRotaryEncoderData.m_crInputBackColor = value;

                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.InputBackColor");
                    }
                }
            }
        }

        public Boolean ShouldSerializeInputBackColor()
        {
            // The color is compared with the load default (255, 255, 100). This throws if no color
            // was ever loaded, because the field is then null.
            return (_sRotaryEncoderData.m_crInputBackColor.GetColor() != Color.FromArgb(255, 255, 100));
        }

        [PropertyOrder(604)]
        [Browsable(true)]
        [Category("Rotary Encoder")]
        [DisplayName("Active Grid Frame Color")]
        [Description("Active Grid Frame Color")]
        [Editor(typeof(JetStandardColorUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(JetColorConverter))]
        public JetColor InputFrameColor
        {
            get
            {
                return _sRotaryEncoderData.m_crInputFrameColor;
            }

            set
            {
                Boolean bChanged = false;
                if (_sRotaryEncoderData.m_crInputFrameColor != null)
                {
                    bChanged = !value.ToString().Equals(_sRotaryEncoderData.m_crInputFrameColor.ToString());
                }
                else
                {
                    bChanged = true;
                }

                if (bChanged)
                {
                    _sRotaryEncoderData.m_crInputFrameColor = value;

                    if (null != PropertyChangedNotifier)
                    {
                        PropertyChangedNotifier.OnPropertyChanged("JVERData.InputFrameColor");
                    }
                }
            }
        }

        public Boolean ShouldSerializeInputFrameColor()
        {
            // (0, 0, 255) is the fallback LoadRotaryEncoderData uses for InputFrameColor, so a
            // file without that attribute shows no change.
            return (_sRotaryEncoderData.m_crInputFrameColor.GetColor() != Color.FromArgb (0, 0, 255));
        }

        /// <summary>
        /// Nothing is written to the file until SaveData is called. Setters change only memory.
        /// </summary>
        [PropertyOrder(605)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Rotary Encoder")]
        [DisplayName("Confirm Write Tag")]
        [Description("Confirm Write Tag")]
        public Boolean ConfirmWriteTag
        {
            get
            {
                return _sRotaryEncoderData.m_bConfirmWriteTag;
            }

            set
            {
                _sRotaryEncoderData.m_bConfirmWriteTag = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.ConfirmWriteTag");
                }
            }
        }
    
        // Rotary Encoder 
        private void LoadRotaryEncoderData()
        {
            XmlNode rotaryNode = m_xmlDataNodes.RotaryEncoderElement;
            if (rotaryNode != null)
            {
                // No fallback is passed for the two timeouts, so a missing attribute gives
                // whatever ReadAttributeAsUInt returns. The 2500 on the properties affects only
                // the grid.
                InputTimeout = (rotaryNode.ReadAttributeAsUInt("InputTimeout"));
                FocusTimeout = (rotaryNode.ReadAttributeAsUInt("FocusTimeout"));
                // When the attribute is missing, the color falls back to (255, 255, 100).
                // ShouldSerializeInputBackColor treats that same color as the default.
                InputBackColor = (rotaryNode.ReadAttributeAsJVColor("InputBackColor", new JetColor(255, 255, 100)));
                InputFrameColor = (rotaryNode.ReadAttributeAsJVColor("InputFrameColor", new JetColor(0, 0, 255)));
                ConfirmWriteTag = (rotaryNode.ReadIntegerAttributeAsBool("ConfirmWriteTag", false));
            }
        }

        // Rotary Encoder 
        private void FilterRotaryEncoderProperties()
        {
        }

        // Rotary Encoder 
        private void SaveRotaryEncoderData()
        {
            XmlElement rotaryNode = m_xmlDataNodes.RotaryEncoderElement;
            if (rotaryNode != null)
            {
                rotaryNode.SetAttribute("InputTimeout", InputTimeout.ToString());
                rotaryNode.SetAttribute("FocusTimeout", FocusTimeout.ToString());
                // Colors are written as a single RGB integer, the form ReadAttributeAsJVColor is
                // expected to read back.
                rotaryNode.SetAttribute("InputBackColor", InputBackColor.GetRgbInt32().ToString());
                rotaryNode.SetAttribute("InputFrameColor", InputFrameColor.GetRgbInt32().ToString());
                rotaryNode.SetAttribute("ConfirmWriteTag", ConfirmWriteTag.ToIntegerValue().ToString());
            }
        }

        #endregion


        #region Window Behavior Settings

        // Window Behavior Settings
        [PropertyOrder(701)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Behavior")]
        [DisplayName("Only Full Screen Modus")]
        [Description("Only Full Screen Modus")]
        public Boolean EnableOnlyFullScreen
        {
            get
            {
                return _sWindowBehavior.m_bEnableOnlyFullScreen;
            }

            set
            {
                _sWindowBehavior.m_bEnableOnlyFullScreen = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableOnlyFullScreen");
                }
            }
        }


        [PropertyOrder(702)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Behavior")]
        [DisplayName("Window Always On Top")]
        [Description("Window Always On Top")]
        public Boolean EnableAlwaysOnTop
        {
            get
            {
                return _sWindowBehavior.m_bEnableAlwaysOnTop;
            }

            set
            {
                _sWindowBehavior.m_bEnableAlwaysOnTop = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableAlwaysOnTop");
                }
            }
        }


        [PropertyOrder(703)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Behavior")]
        [DisplayName("Movable Window")]
        [Description("Movable Window")]
        public Boolean EnableMovableWindow
        {
            get
            {
                return _sWindowBehavior.m_bEnableMovableWindow;
            }

            set
            {
                _sWindowBehavior.m_bEnableMovableWindow = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableMovableWindow");
                }
            }
        }


        [PropertyOrder(704)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Behavior")]
        [DisplayName("Resizable Window")]
        [Description("Resizable Window")]
        public Boolean EnableResizableWindow
        {
            get
            {
                return _sWindowBehavior.m_bEnableResizableWindow;
            }

            set
            {
                _sWindowBehavior.m_bEnableResizableWindow = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableResizableWindow");
                }
            }
        }


        [PropertyOrder(705)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Behavior")]
        [DisplayName("Center Window At Start")]
        [Description("Center Window At Start")]
        public Boolean EnableCenterWindowAtStart
        {
            get
            {
                return _sWindowBehavior.m_bEnableCenterWindowAtStart;
            }

            set
            {
                _sWindowBehavior.m_bEnableCenterWindowAtStart = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableCenterWindowAtStart");
                }
            }
        }


        [PropertyOrder(706)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Behavior")]
        [DisplayName("Full Screen At Start")]
        [Description("Full Screen At Start")]
        public Boolean EnableFullScreenAtStart
        {
            get
            {
                return _sWindowBehavior.m_bEnableFullScreenAtStart;
            }

            set
            {
                _sWindowBehavior.m_bEnableFullScreenAtStart = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableFullScreenAtStart");
                }
            }
        }

        /// <summary>
        /// Reads six 0/1 flags from the Behavior element, each false when missing. They go through
        /// setters that report changes if a notifier is attached.
        /// </summary>
        private void LoadWindowBehaviorData()
        {
            XmlNode windowBehaviorNode = m_xmlDataNodes.WindowBehaviorElement;
            if (windowBehaviorNode != null)
            {
                EnableOnlyFullScreen = windowBehaviorNode.ReadIntegerAttributeAsBool("EnableOnlyFullScreen", false);
                EnableAlwaysOnTop = windowBehaviorNode.ReadIntegerAttributeAsBool("EnableAlwaysOnTop", false);
                EnableMovableWindow = windowBehaviorNode.ReadIntegerAttributeAsBool("EnableMovableWindow", false);
                EnableResizableWindow = windowBehaviorNode.ReadIntegerAttributeAsBool("EnableResizableWindow", false);
                EnableCenterWindowAtStart = windowBehaviorNode.ReadIntegerAttributeAsBool("EnableCenterWindowAtStart", false);
                EnableFullScreenAtStart = windowBehaviorNode.ReadIntegerAttributeAsBool("EnableFullScreenAtStart", false);
            }
        }


        // Window Behavior Settings
        private void FilterWindowBehaviorProperties()
        {
            // On CE platforms five of the six behavior options are hidden, leaving only
            // EnableAlwaysOnTop.
            if (PlatformIdentification.IsJVERCEPlatform(m_ePlatformType, false))
            {
                AddPropertyToFilter("EnableOnlyFullScreen");
                AddPropertyToFilter("EnableMovableWindow");
                AddPropertyToFilter("EnableResizableWindow");
                AddPropertyToFilter("EnableCenterWindowAtStart");
                AddPropertyToFilter("EnableFullScreenAtStart");
            }
        }


        /// <summary>
        /// Returns early when Behavior was missing, so saving never creates that element.
        /// </summary>
        private void SaveWindowBehaviorData()
        {
            // Window Behaviour
            XmlElement windowBehaviorNode = m_xmlDataNodes.WindowBehaviorElement;
            if (windowBehaviorNode == null) { return; }

            // InvariantCulture keeps the digits culture-independent. The other sections use the
            // current culture, which produces the same digits for 0 and 1.
            windowBehaviorNode.SetAttribute("EnableOnlyFullScreen", EnableOnlyFullScreen.ToIntegerValue().ToString(CultureInfo.InvariantCulture));
            windowBehaviorNode.SetAttribute("EnableAlwaysOnTop", EnableAlwaysOnTop.ToIntegerValue().ToString(CultureInfo.InvariantCulture));
            windowBehaviorNode.SetAttribute("EnableMovableWindow", EnableMovableWindow.ToIntegerValue().ToString(CultureInfo.InvariantCulture));
            windowBehaviorNode.SetAttribute("EnableResizableWindow", EnableResizableWindow.ToIntegerValue().ToString(CultureInfo.InvariantCulture));
            windowBehaviorNode.SetAttribute("EnableCenterWindowAtStart", EnableCenterWindowAtStart.ToIntegerValue().ToString(CultureInfo.InvariantCulture));
            windowBehaviorNode.SetAttribute("EnableFullScreenAtStart", EnableFullScreenAtStart.ToIntegerValue().ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Window Layout

        // Window Layout
        [PropertyOrder(801)]
        [Browsable(true)]
        [Category("Window Layout")]
        [DisplayName("Window Border Type")]
        [Description("Window Border Type")]
        [TypeConverter(typeof(JetTypeListConverter))]
        [PropertyJetTypeList("SetBorderTypeColl", "Description")]
        public String SetBorderType
        {
            get
            {
                // Shows the stored wrapper's ToString. The setter's map is keyed by Description,
                // which is the member the drop-down uses, per the attribute.
                return m_sWindowLayout.m_eSetBorderType.ToString();                
            }
            set
            {
                // The value must be a Description from SetBorderTypeColl, otherwise
                // KeyNotFoundException is thrown.
                m_sWindowLayout.m_eSetBorderType = m_setBorderTypeValuesMap[value];
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.SetBorderType");
                }
            }
        }
        /// <summary>
        /// The DefaultValueAttribute does not appear to work on properties
        /// of type Enum. It keeps getting set as the first element in the
        /// enumeration. So, I have to add explicit Boolean functions to
        /// determine whether the default values have changed, and to set
        /// the property back to its default value.
        /// </summary>
        /// <returns></returns>
        public Boolean ShouldSerializeSetBorderType()
        {
            // DIALOG, the highest value LoadWindowLayoutData keeps, counts as the default.
            return (m_sWindowLayout.m_eSetBorderType.EnumValue != BorderType.BORDERTYPE_DIALOG);
        }


        [PropertyOrder(802)]
        [Browsable(true)]
        [DefaultValue(true)]
        [Category("Window Layout")]
        [DisplayName("Show Title Bar")]
        [Description("Show Title Bar")]
        public Boolean EnableTitleBar
        {
            get
            {
                return m_sWindowLayout.m_bEnableTitleBar;
            }

            set
            {
                m_sWindowLayout.m_bEnableTitleBar = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableTitleBar");
                }
            }
        }


        [PropertyOrder(803)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Layout")]
        [DisplayName("Show System Menu")]
        [Description("Show System Menu")]
        public Boolean EnableSystemMenu
        {
            get
            {
                return m_sWindowLayout.m_bEnableSystemMenu;
            }

            set
            {
                m_sWindowLayout.m_bEnableSystemMenu = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableSystemMenu");
                }
            }
        }


        [PropertyOrder(804)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Layout")]
        [DisplayName("Show Minimize Button")]
        [Description("Show Minimize Button")]
        public Boolean EnableMinButton
        {
            get
            {
                return m_sWindowLayout.m_bEnableMinButton;
            }

            set
            {
                m_sWindowLayout.m_bEnableMinButton = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableMinButton");
                }
            }
        }


        [PropertyOrder(805)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("Window Layout")]
        [DisplayName("Show Maximize Button")]
        [Description("Show Maximize Button")]
        public Boolean EnableMaxButton
        {
            get
            {
                return m_sWindowLayout.m_bEnableMaxButton;
            }

            set
            {
                m_sWindowLayout.m_bEnableMaxButton = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableMaxButton");
                }
            }
        }


        /// <summary>
        /// Hidden from the grid like EnableScrollBars, yet loaded, saved and listed in the CE
        /// layout filter.
        /// </summary>
        [PropertyOrder(806)]
        [Browsable(false)]
        [DefaultValue(false)]
        [Category("Window Layout")]
        [DisplayName("Show Status Bar")]
        [Description("Show Status Bar")]
        public Boolean EnableStatusBar
        {
            get
            {
                return m_sWindowLayout.m_bEnableStatusBar;
            }

            set
            {
                m_sWindowLayout.m_bEnableStatusBar = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableStatusBar");
                }
            }
        }


        [PropertyOrder(807)]
        [Browsable(false)]
        [DefaultValue(false)]
        [Category("Window Layout")]
        [DisplayName("Show Scroll Bars")]
        [Description("Show Scroll Bars")]
        public Boolean EnableScrollBars
        {
            get
            {
                return m_sWindowLayout.m_bEnableScrollBars;
            }

            set
            {
                m_sWindowLayout.m_bEnableScrollBars = value;
                if (null != PropertyChangedNotifier)
                {
                    PropertyChangedNotifier.OnPropertyChanged("JVERData.EnableScrollBars");
                }
            }
        }


        // Window Layout
        private void LoadWindowLayoutData()
        {
            XmlNode windowLayoutNode = m_xmlDataNodes.WindowLayoutElement;
            if (windowLayoutNode != null)
            {
                // Any stored number above DIALOG's is replaced by DIALOG's, so the next save
                // writes the lowered number and the original value is not kept.
                UInt32 nBorderType = windowLayoutNode.ReadAttributeAsUInt("SetBorderType");

                // Upgrade JC_BORDERTYPE_TOOL (JVWIN1.4) to JC_BORDERTYPE_DIALOG 
                if (nBorderType > (UInt32)BorderType.BORDERTYPE_DIALOG)
                {
                    nBorderType = (UInt32)BorderType.BORDERTYPE_DIALOG;
                }
                m_sWindowLayout.m_eSetBorderType = new EnumType<BorderType>((BorderType)nBorderType);

                EnableTitleBar = windowLayoutNode.ReadIntegerAttributeAsBool("EnableTitleBar", false);
                EnableSystemMenu = windowLayoutNode.ReadIntegerAttributeAsBool("EnableSystemMenu", false);
                EnableMinButton = windowLayoutNode.ReadIntegerAttributeAsBool("EnableMinButton", false);
                EnableMaxButton = windowLayoutNode.ReadIntegerAttributeAsBool("EnableMaxButton", false);
                EnableStatusBar = windowLayoutNode.ReadIntegerAttributeAsBool("EnableStatusBar", false);
                EnableScrollBars = windowLayoutNode.ReadIntegerAttributeAsBool("EnableScrollBars", false); 

                // Loaded only when the Layout element exists. Without it the collection stays
                // null, and GetValuesCollection returns null for "SetBorderTypeColl".
                LoadSetBorderTypeColl();
            }
        }

        // Window Layout
        private void FilterWindowLayoutProperties()
        {
            // On CE platforms all seven Window Layout properties are hidden, which empties the
            // category.
            if (PlatformIdentification.IsJVERCEPlatform(m_ePlatformType, false))
            {
                AddPropertyToFilter("SetBorderType");
                AddPropertyToFilter("EnableTitleBar");
                AddPropertyToFilter("EnableSystemMenu");
                AddPropertyToFilter("EnableMinButton");
                AddPropertyToFilter("EnableMaxButton");
                AddPropertyToFilter("EnableStatusBar");
                AddPropertyToFilter("EnableScrollBars");
            }
        }
  
        // Window Layout
        private void SaveWindowLayoutData()
        {
            XmlElement windowLayoutNode = m_xmlDataNodes.WindowLayoutElement;
            if (windowLayoutNode == null) { return; }

            // The border type is saved as its number, which LoadWindowLayoutData reads back with
            // ReadAttributeAsUInt and caps again.
            windowLayoutNode.SetAttribute("SetBorderType", ((UInt32)m_sWindowLayout.m_eSetBorderType.EnumValue).ToString());
            windowLayoutNode.SetAttribute("EnableTitleBar", EnableTitleBar.ToIntegerValue().ToString());
            windowLayoutNode.SetAttribute("EnableSystemMenu", EnableSystemMenu.ToIntegerValue().ToString());
            windowLayoutNode.SetAttribute("EnableMinButton", EnableMinButton.ToIntegerValue().ToString());
            windowLayoutNode.SetAttribute("EnableMaxButton", EnableMaxButton.ToIntegerValue().ToString());

            windowLayoutNode.SetAttribute("EnableStatusBar", EnableStatusBar.ToIntegerValue().ToString());
            windowLayoutNode.SetAttribute("EnableScrollBars", EnableScrollBars.ToIntegerValue().ToString());
        }

        // Window Layout
        private void LoadSetBorderTypeColl()
        {
            // Two entries, NORMAL then DIALOG, set the drop-down order. The map lets the
            // SetBorderType setter turn the chosen Description back into the enum.
            var typesList = new List<EnumType<BorderType>>();
            m_setBorderTypeValuesMap.Clear();

            var eBorderType = new EnumType<BorderType>(BorderType.BORDERTYPE_NORMAL);
            typesList.Add(eBorderType);
            m_setBorderTypeValuesMap.Add(eBorderType.Description, eBorderType);

            eBorderType = new EnumType<BorderType>(BorderType.BORDERTYPE_DIALOG);
            typesList.Add(eBorderType);
            m_setBorderTypeValuesMap.Add(eBorderType.Description, eBorderType);

            m_setBorderTypeColl = new StandardValuesCollection(typesList);
        }

        #endregion
    }
}
