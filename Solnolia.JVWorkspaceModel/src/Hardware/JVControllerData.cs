/*
 * Holds one controller's settings as a dictionary of hardware properties keyed by DISPID. It
 * exposes them as typed properties that all read and write through GetValue and SetValue. InitNew
 * fills the dictionary from a communication-service template, while Load and Save move it to and
 * from XML Property elements; one of them must run before the values mean anything. Setters raise
 * PropertyChanged with the grid property's name. Setters that touch the TagDB link recompute the
 * cached TagDB hardware item read by the TagDB_* getters, and that item is also loaded on first
 * use while the cache is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.TagDbFile;
using static Solnolia.Jet32DotNet.Jet32;

// Its callers (Solnolia.JVWorkspaceModel, JetControls) and its event-args class (JVControllerDataEventArgs, JetCommon) name this
// namespace, and it uses only JetCommon/Solnolia.Common.Contracts types: it belongs in JetCommon next to JVCommServiceTemplate.
namespace Solnolia.Common.JetViewSystem.Hardware
{
    /// <summary>
    /// The settings of one controller, as the property grid shows them. They are the properties of
    /// the controller's communication-service template (Service part), keyed by DISPID, plus the
    /// TagDB link. In the hardware file they are the Properties child of the controller's Hardware
    /// element: Property elements with Name and DISPID attributes and a Value child (DefaultValue
    /// child when the template gives one), the form the compiler reads with
    /// XmlUtils.GetXmlPropertyValueByDispId. With UseTagDBLink the connection values come from the
    /// hardware item of the linked TagDB file (TagDB_*).
    /// </summary>
    public class JVControllerData : INotifyPropertyChanged
    {
        /// <summary>
        /// These category names group the browsable properties in the property grid.
        /// </summary>
        private const string CategoryController = "Controller";
        private const string CategoryConnection = "Connection";

        /// <summary>
        /// Keyed by DISPID. SetValue adds an entry when its DISPID is missing, so Save also writes
        /// properties the template did not have.
        /// </summary>
        private readonly Dictionary<string, JVHardwareProperty> _properties = new Dictionary<string, JVHardwareProperty>();
        private string _controllerName = string.Empty;
        /// <summary>
        /// Null means either not looked up yet or no linked hardware found, so TagDbHardware
        /// repeats the lookup on every read while it stays null.
        /// </summary>
        private IJVTagDBHardwareItem _tagDbHardware;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action ControllerNameChangedEvent;

        /// <summary>
        /// Asked before the controller type is changed: only a platform that can use any controller
        /// lets it change (Result true).
        /// </summary>
        public event EventHandler<JVControllerDataEventArgs> OnCanUseAnyController;

        /// <summary>
        /// Used together with TagDBLink to find the linked TagDB hardware, so it must be set before
        /// the first TagDB_* read.
        /// </summary>
        [Browsable(false)]
        public Guid ProjectGuid { get; set; }

        [Browsable(false)]
        public PlatformType Platform { get; set; }

        /// <summary>
        /// With true, a value set to "Default" reads as the property's default value.
        /// </summary>
        [Browsable(false)]
        public bool ShowDefaultValueInProperties { get; set; }

        /// <summary>
        /// Set from the template's relative file name by InitNew, or from the ServiceID attribute
        /// of the Hardware element by Load. Save does not write it.
        /// </summary>
        [Browsable(false)]
        public string ServiceID_RelativePath { get; private set; }

        [Category(CategoryController)]
        [DisplayName("Name")]
        public string ControllerName
        {
            get { return _controllerName; }
            set
            {
                // Assigning the same name again raises neither PropertyChanged nor
                // ControllerNameChangedEvent.
                if (_controllerName == value)
                    return;
                _controllerName = value;
                RaisePropertyChanged("ControllerName");
                ControllerNameChangedEvent?.Invoke();
            }
        }

        [Category(CategoryController)]
        [DisplayName("Interface")]
        [ReadOnly(true)]
        [Editor("Solnolia.Controls.JetUITypeEditor.JetJet32TestConnectionUITypeEditor, JetControls", typeof(UITypeEditor))]
        public string Interface
        {
            get
            {
                var name = new StringBuilder();
                // The native call fills the builder with the name for the numeric interface id
                // that InterfaceTypeID reads.
                Jet32GetInterfaceName((int)InterfaceTypeID, name);
                return name.ToString();
            }
        }

        [Browsable(false)]
        public JET32INTERFACEDotNet InterfaceTypeID
        {
            get
            {
                var value = GetValue("ID_INTERFACE_TYP");
                // A missing or empty value maps to Jet32none. Otherwise the text goes through
                // JVConvert.ToUInt and is cast via int to the enum, so "3" gives the member whose
                // value is 3.
                return string.IsNullOrEmpty(value) ? JET32INTERFACEDotNet.Jet32none : (JET32INTERFACEDotNet)(int)JVConvert.ToUInt(value);
            }
        }

        [Category(CategoryController)]
        [DisplayName("Controller type")]
        public string ControllerType
        {
            get { return GetValue("ID_CONTROLLER_TYP"); }
            set
            {
                // With no subscriber the args stay as constructed, so Result's initial value
                // decides. A refused change is dropped without PropertyChanged.
                var e = new JVControllerDataEventArgs();
                OnCanUseAnyController?.Invoke(this, e);
                if (e.Result)
                    SetValue("ID_CONTROLLER_TYP", value, "ControllerType");
            }
        }

        [Category(CategoryController)]
        [DisplayName("Use TagDB link")]
        public bool UseTagDBLink
        {
            get { return JVConvert.toBool(GetValue("ID_USETAGDBLINK")); }
            set
            {
                // Stored as "1" or "0". The refresh runs even when SetValue made no change, so the
                // cache always matches the current flag and link.
                SetValue("ID_USETAGDBLINK", value ? "1" : "0", "UseTagDBLink");
                RefreshCurrentHardwareTagDBLink();
            }
        }

        [Category(CategoryController)]
        [DisplayName("TagDB link")]
        [Editor("Solnolia.Controls.JetUITypeEditor.JetSelectTagDBLinkUITypeEditor, JetControls", typeof(UITypeEditor))]
        public string TagDBLink
        {
            get { return GetValue("ID_TAGDBLINK"); }
            set
            {
                // A new link invalidates the cached TagDB hardware, so the refresh follows the
                // store.
                SetValue("ID_TAGDBLINK", value, "TagDBLink");
                RefreshCurrentHardwareTagDBLink();
            }
        }

        [Category(CategoryConnection)]
        [DisplayName("IP address")]
        public string IPAddress
        {
            // This is the grid-facing name for the hidden IP_Address. Both write ID_IPADDRESS and
            // raise PropertyChanged as "IPAddress".
            get { return IP_Address; }
            set { IP_Address = value; }
        }

        [Browsable(false)]
        public string IP_Address
        {
            get { return GetValue("ID_IPADDRESS"); }
            set { SetValue("ID_IPADDRESS", value, "IPAddress"); }
        }

        /// <summary>
        /// The send port; STX templates have only the TCP send port.
        /// </summary>
        [Category(CategoryConnection)]
        [DisplayName("Port send")]
        public string PortSend
        {
            get { return GetValue(SendPortDispId); }
            set { SetValue(SendPortDispId, value, "PortSend"); }
        }

        private string SendPortDispId
        {
            // Uses ID_PORT_NUMBER_SEND when it exists or when neither key exists. Uses
            // ID_PORT_NUMBER_TCPSEND only when that key is present alone, so a template holding
            // only the TCP key reads and writes that entry.
            get { return _properties.ContainsKey("ID_PORT_NUMBER_SEND") || !_properties.ContainsKey("ID_PORT_NUMBER_TCPSEND") ? "ID_PORT_NUMBER_SEND" : "ID_PORT_NUMBER_TCPSEND"; }
        }

        [Category(CategoryConnection)]
        [DisplayName("Port receive")]
        public string PortReceive
        {
            get { return GetValue("ID_PORT_NUMBER_RECEIVE"); }
            set { SetValue("ID_PORT_NUMBER_RECEIVE", value, "PortReceive"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Use TCP")]
        public bool UseTCP
        {
            get { return JVConvert.toBool(GetValue("ID_USE_TCP")); }
            set { SetValue("ID_USE_TCP", value ? "1" : "0", "UseTCP"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Serial port")]
        public string COMPort
        {
            get { return GetValue("ID_SERIAL_PORT"); }
            set { SetValue("ID_SERIAL_PORT", value, "COMPort"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Baudrate")]
        public string Baudrate
        {
            get { return GetValue("ID_BAUDRATE"); }
            set { SetValue("ID_BAUDRATE", value, "Baudrate"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Force old protocol")]
        public bool ForceOldProtocol
        {
            get { return JVConvert.toBool(GetValue("ID_FORCE_OLD_PROTOCOL")); }
            set { SetValue("ID_FORCE_OLD_PROTOCOL", value ? "1" : "0", "ForceOldProtocol"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Timeout")]
        public string Timeout
        {
            get { return GetValue("ID_TIMEOUT"); }
            set { SetValue("ID_TIMEOUT", value, "Timeout"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Reconnect interval")]
        public string ReconnectInterval
        {
            get { return GetValue("ID_RECONNECT_INTERVAL"); }
            set { SetValue("ID_RECONNECT_INTERVAL", value, "ReconnectInterval"); }
        }

        [Category(CategoryConnection)]
        [DisplayName("Segment base address")]
        public string SegmentBaseAddress
        {
            get { return GetValue("ID_SEGMENT_BASE_ADDRESS"); }
            set { SetValue("ID_SEGMENT_BASE_ADDRESS", value, "SegmentBaseAddress"); }
        }

        #region TagDB hardware

        private IJVTagDBHardwareItem TagDbHardware
        {
            get
            {
                // While the link is off or the lookup finds nothing, each read runs
                // RefreshCurrentHardwareTagDBLink again. A getter that reads this property twice
                // may look up twice.
                if (_tagDbHardware == null)
                    RefreshCurrentHardwareTagDBLink();
                return _tagDbHardware;
            }
        }

        [Browsable(false)]
        public JET32INTERFACEDotNet TagDB_InterfaceTypeID
        {
            // Without linked hardware, each TagDB_* getter falls back to Jet32none, an empty
            // string or false.
            get { return TagDbHardware != null ? (JET32INTERFACEDotNet)TagDbHardware.InterfaceType : JET32INTERFACEDotNet.Jet32none; }
        }

        [Browsable(false)]
        public string TagDB_Interface
        {
            get { return TagDbHardware != null ? TagDbHardware.InterfaceName : string.Empty; }
        }

        [Browsable(false)]
        public string TagDB_IP_Address
        {
            get { return TagDbHardware != null ? TagDbHardware.IPAddress : string.Empty; }
        }

        [Browsable(false)]
        public string TagDB_PortSend
        {
            get { return TagDbHardware != null ? TagDbHardware.PortAddress : string.Empty; }
        }

        [Browsable(false)]
        public string TagDB_PortReceive
        {
            // Reads the same PortAddress as TagDB_PortSend, so both ports show one value.
            get { return TagDbHardware != null ? TagDbHardware.PortAddress : string.Empty; }
        }

        [Browsable(false)]
        public string TagDB_COMPort
        {
            get { return TagDbHardware != null ? JVConvert.toString(TagDbHardware.COMPort) : string.Empty; }
        }

        [Browsable(false)]
        public string TagDB_Baudrate
        {
            get { return TagDbHardware != null ? JVConvert.toString(TagDbHardware.Baudrate) : string.Empty; }
        }

        [Browsable(false)]
        public bool TagDB_UseTCP
        {
            get { return TagDbHardware != null && TagDbHardware.TryTCP; }
        }

        [Browsable(false)]
        public bool TagDB_ForceOldProtocol
        {
            get { return TagDbHardware != null && TagDbHardware.OldProtocol; }
        }

        [Browsable(false)]
        public string TagDB_ControllerTypeName
        {
            get
            {
                // Checked first because the native call needs a controller type from the linked
                // hardware.
                if (TagDbHardware == null)
                    return string.Empty;
                var name = new StringBuilder();
                Jet32GetControllerName(TagDbHardware.ControllerType, name);
                return name.ToString();
            }
        }

        /// <summary>
        /// Looks up the hardware item of the TagDB file the link points to (none without link).
        /// </summary>
        public void RefreshCurrentHardwareTagDBLink()
        {
            // Both the flag and a non-empty link are required. For example, UseTagDBLink true with
            // an empty TagDBLink clears the cache to null without any lookup.
            _tagDbHardware = UseTagDBLink && !string.IsNullOrEmpty(TagDBLink)
                ? TagDBHelper.GetTagDbHardware(ProjectGuid, TagDBLink)
                : null;
        }

        /// <summary>
        /// Unlike the UseTagDBLink setter, this stores nothing. It only reloads the cached hardware
        /// and tells listeners that UseTagDBLink changed.
        /// </summary>
        public void OnUseTagDBChanged()
        {
            RefreshCurrentHardwareTagDBLink();
            RaisePropertyChanged("UseTagDBLink");
        }

        #endregion

        /// <summary>
        /// Takes the properties of the template's Service part, as copies, and its file as service id.
        /// </summary>
        public void InitNew(JVCommServiceTemplate commServiceTemplate, string controllerName)
        {
            // Clearing first makes InitNew replace the whole set. A template without a Service
            // part leaves the dictionary empty.
            _properties.Clear();
            Dictionary<string, JVHardwareProperty> templateProperties;
            if (commServiceTemplate.TryGetCommServiceTemplates(JVCommServiceTemplate.eCSSubType.TypeService, out templateProperties))
            {
                foreach (var property in templateProperties.Values)
                    _properties[property.DispID] = new JVHardwareProperty(property);
            }
            ServiceID_RelativePath = commServiceTemplate.RelativeFileName;
            // The backing field is set directly, so neither PropertyChanged nor
            // ControllerNameChangedEvent fires, and the TagDB cache is reset for the new setup.
            _controllerName = controllerName;
            _tagDbHardware = null;
        }

        /// <param name="propertiesNode">the Properties element of the controller's Hardware element</param>
        public void Load(XmlNode propertiesNode)
        {
            _properties.Clear();
            _tagDbHardware = null;
            // The ServiceID attribute is read from the parent Hardware element, not from the
            // Properties element itself.
            ServiceID_RelativePath = XmlUtils.ReadAttribute(propertiesNode.ParentNode, ResXML.SERVICEID);
            foreach (XmlNode node in propertiesNode.SelectNodes(ResXML.PROPERTY))
            {
                var dispId = XmlUtils.ReadAttribute(node, ResXML.DISPID);
                // Property elements without a DISPID are skipped, and a repeated DISPID keeps the
                // last element read.
                if (string.IsNullOrEmpty(dispId))
                    continue;
                var valueNode = node.SelectSingleNode(ResXML.VALUE);
                var defaultNode = node.SelectSingleNode("DefaultValue");
                // Every loaded value is typed as a string, and a missing Value or DefaultValue
                // child becomes empty. No PropertyChanged is raised while loading.
                _properties[dispId] = new JVHardwareProperty(XmlUtils.ReadAttribute(node, ResXML.NAME), dispId,
                    valueNode != null ? valueNode.InnerText : string.Empty, defaultNode != null ? defaultNode.InnerText : string.Empty,
                    JVHardwareProperty.eValueType.ValTypeString, false, false, string.Empty, false);
            }
        }

        /// <param name="propertiesNode">the (empty) Properties element to write into</param>
        public void Save(XmlNode propertiesNode)
        {
            // A null Name falls back to the DISPID and a null Value to empty. DefaultValue is
            // written only when non-empty, which Load reads back as empty anyway.
            var doc = propertiesNode.OwnerDocument;
            foreach (var property in _properties.Values)
            {
                var node = (XmlElement)propertiesNode.AppendChild(doc.CreateElement(ResXML.PROPERTY));
                node.SetAttribute(ResXML.NAME, property.Name ?? property.DispID);
                node.SetAttribute(ResXML.DISPID, property.DispID);
                node.AppendChild(doc.CreateElement(ResXML.VALUE)).InnerText = property.Value ?? string.Empty;
                if (!string.IsNullOrEmpty(property.DefaultValue))
                    node.AppendChild(doc.CreateElement("DefaultValue")).InnerText = property.DefaultValue;
            }
        }

        private string GetValue(string dispId)
        {
            JVHardwareProperty property;
            // A missing entry or a null value reads as an empty string.
            if (!_properties.TryGetValue(dispId, out property) || property.Value == null)
                return string.Empty;

            // "Default" in any letter case is replaced by DefaultValue only while
            // ShowDefaultValueInProperties is set. For example, Value "DEFAULT" with DefaultValue
            // "500" reads "500".
            if (ShowDefaultValueInProperties && property.Value.Equals("default", StringComparison.OrdinalIgnoreCase))
                return property.DefaultValue;
            return property.Value;
        }

        private void SetValue(string dispId, string value, string propertyName)
        {
            JVHardwareProperty property;
            // An unknown DISPID gets a new string property named after the grid property and
            // always raises PropertyChanged. A known one raises it only when the value differs.
            if (!_properties.TryGetValue(dispId, out property))
            {
                property = new JVHardwareProperty(propertyName, dispId, value, string.Empty,
                    JVHardwareProperty.eValueType.ValTypeString, false, false, string.Empty, false);
                _properties.Add(dispId, property);
            }
            else if (property.Value == value)
                return;

            property.Value = value;
            RaisePropertyChanged(propertyName);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
