/*
 * Builds the compiler's record of one controller that serves as a variable source. The constructor
 * registers a RID and a VarSourceService, then parses the controller's XML from the workspace
 * model. It fills a list of HWProperty objects either from that XML or from a linked tag database
 * entry, chosen by ID_USETAGDBLINK. Both loaders first call CreatePropertyList, which fixes the
 * interface type and which properties exist, and then Init each property against the XML root.
 * Afterwards, hidden values from the Caesar communication-service template overwrite matching
 * properties, and Save writes the RID, the interface type and the property collection.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Common.JetViewSystem.TagDbFile;
using static Solnolia.Jet32DotNet.Jet32;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables;

public class VarSourceHardware : ISerialize
{
    /// <summary>
    /// Stays null when the model returns no XML; IsValid also requires a root element, so both
    /// cases stop the constructor before any property is loaded.
    /// </summary>
    protected XmlDocument m_xmlHardwareDoc = null;
    /// <summary>
    /// Filled only by CreatePropertyList and written by Save in insertion order, so the order of
    /// the Add calls is the order in the output.
    /// </summary>
    protected List<ISerialize> m_listProperties = new List<ISerialize>();

    public VarSourceHardware(Guid guidProject, Guid guidHardware)
    {
        GuidProject = guidProject;
        GuidHardware = guidHardware;
        // GuidHardware must already be set here and on the next line, because the service
        // constructor registers itself by Hardware.GuidHardware and both RID lookups key on
        // KeyName, which is built from that GUID.
        Service = new VarSourceService(this);
        // Default that stays in place when CreatePropertyList never runs or meets an unknown type;
        // Save then writes this value with an empty property list.
        Jet32InterfaceType = JET32INTERFACEDotNet.Jet32none;
        // The manager hands back the same RID for the same GUID, so constructing the same hardware
        // twice yields one RID.
        RID = VarTagSourceMgr.GetHardwareRID(this);

        // A null or empty result leaves m_xmlHardwareDoc null, so IsValid is false and the
        // constructor returns early with Name unset and no properties.
        String szHardwareXML = Model.Instance.GetControllerXmlNode(ProjectMgr.Instance.GuidProject, GuidHardware);
        if (!String.IsNullOrEmpty(szHardwareXML))
        {
            m_xmlHardwareDoc = new XmlDocument();
            try
            {
                m_xmlHardwareDoc.LoadXml(szHardwareXML);
            }
            catch
            {
                // A parse failure is only logged (code 3307 with the hardware GUID); construction
                // goes on, and the IsValid check below decides whether loading happens.
                ErrorLogger.Log(3307, 0, GuidHardware.ToString());
            }
        }

        if (!IsValid)
            return;

        // The link flag is read from the controller XML, so a valid document is required before
        // either loader runs.
        if (JVConvert.toBool(GetPropertyByDispId("ID_USETAGDBLINK")))
        {
            LoadPropertiesFromTagDb();
        }
        else
        {
            LoadProperties();
        }

        // Read only on the valid path, from the NAME attribute of the document's first child node.
        Name = XmlUtils.GetXmlNodeAttribute(m_xmlHardwareDoc.FirstChild, ResXML.NAME);

        // Some interfaces need some properties
        // because of this we overwrite a properties
        if (
          JVCommServiceTemplates.GetCommunicationServiceTemplate(
            Jet32InterfaceType, out JVCommServiceTemplate commServiceTemplate
          ) &&
          commServiceTemplate != null &&
          commServiceTemplate.TryGetCommServiceTemplates(JVCommServiceTemplate.eCSSubType.Caesar, out Dictionary<string, JVHardwareProperty> allPropertysticsOfHardware) &&
          allPropertysticsOfHardware != null)
        {
            // Runs after loading, so a Hidden template value always wins over the XML or tag
            // database value; template entries that are not Hidden, and properties whose DISPID is
            // absent from the template, keep their loaded values.
            foreach (ISerialize iSerialize in m_listProperties)
            {
                if (iSerialize is HWProperty hwProperty &&
                    allPropertysticsOfHardware.TryGetValue(hwProperty.DISPID, out JVHardwareProperty hwPropertyCas) &&
                    hwPropertyCas != null &&
                    hwPropertyCas.Hidden)
                {
                    hwProperty.SetValue(hwPropertyCas.Value);
                }
            }
        }
    }

    public bool IsValid
    {
        // False both when no XML was supplied and when the parsed document has no root element;
        // GetPropertyByDispId and the constructor both rely on it.
        get { return m_xmlHardwareDoc != null && m_xmlHardwareDoc.DocumentElement != null; }
    }

    public int RID { get; private set; }

    public string KeyName
    {
        get
        {
            // Used by VarTagSourceMgr.GetHardwareRID as its dictionary key, so two instances for
            // one GUID share a RID.
            return "Hardware_" + GuidHardware.ToString();
        }
    }

    public Guid GuidProject { get; private set; }

    public Guid GuidHardware { get; private set; }

    public VarSourceService Service { get; private set; }

    public string Name { get; private set; }

    public JET32INTERFACEDotNet Jet32InterfaceType { get; private set; }

    /// <summary>
    /// Returns null on an invalid document instead of touching the XML; otherwise the lookup
    /// searches under the root element.
    /// </summary>
    public string GetPropertyByDispId(string sDispId)
    {
        if (!IsValid)
            return null;

        return XmlUtils.GetXmlPropertyValueByDispId(m_xmlHardwareDoc.DocumentElement, sDispId);
    }

    /// <summary>
    /// Sets the interface type and appends the properties for it without clearing the list. Any
    /// other string, including the empty string from an unmapped tag database type, logs 3308 and
    /// adds nothing.
    /// </summary>
    protected void CreatePropertyList(string szInterfaceType)
    {
        switch (szInterfaceType)
        {
            case "Jet32IP":
                Jet32InterfaceType = JET32INTERFACEDotNet.Jet32i;
                m_listProperties.Add(new HWProperty("ID_IPADDRESS", HWProperty.ValueType.IPAdress)); // IP Address
                m_listProperties.Add(new HWProperty("ID_TIMEOUT")); // Timeout
                m_listProperties.Add(new HWProperty("ID_PORT_NUMBER_SEND")); // Port Number Send
                m_listProperties.Add(new HWProperty("ID_PORT_NUMBER_RECEIVE")); // Port Number Receive
                m_listProperties.Add(new HWProperty("ID_CONTROLLER_TYP")); // ControllerType
                m_listProperties.Add(new HWProperty("ID_RECONNECT_INTERVAL")); // Reconnect Interval
                m_listProperties.Add(new HWProperty("ID_USE_TCP")); // TryTCP
                break;
            case "Jet32STX":
                Jet32InterfaceType = JET32INTERFACEDotNet.Jet32stx;
                m_listProperties.Add(new HWProperty("ID_IPADDRESS", HWProperty.ValueType.IPAdress)); // IP Address
                m_listProperties.Add(new HWProperty("ID_TIMEOUT")); // Timeout
                m_listProperties.Add(new HWProperty("ID_CONTROLLER_TYP")); // ControllerType
                m_listProperties.Add(new HWProperty("ID_RECONNECT_INTERVAL")); // Reconnect Interval
                m_listProperties.Add(new HWProperty("ID_PORT_NUMBER_TCPSEND")); // Port Number TCP Send
                m_listProperties.Add(new HWProperty("ID_USE_TCP")); // TryTCP
                break;
            case "Jet32COM":
                Jet32InterfaceType = JET32INTERFACEDotNet.Jet32cs;
                m_listProperties.Add(new HWProperty("ID_SERIAL_PORT")); // COM Port
                m_listProperties.Add(new HWProperty("ID_TIMEOUT")); // Timeout
                m_listProperties.Add(new HWProperty("ID_BAUDRATE")); // Baudrate
                m_listProperties.Add(new HWProperty("ID_CONTROLLER_TYP")); // ControllerType
                m_listProperties.Add(new HWProperty("ID_FORCE_OLD_PROTOCOL")); // ForceOldProtocol
                m_listProperties.Add(new HWProperty("ID_RECONNECT_INTERVAL")); // Reconnect Interval
                break;
            default:
                ErrorLogger.Log(3308, 0, szInterfaceType);
                break;
        }
    }

    protected void LoadProperties()
    {
        // ID_TYPE holds one of the interface strings that CreatePropertyList recognizes.
        string szType = GetPropertyByDispId("ID_TYPE");
        CreatePropertyList(szType);
        foreach (ISerialize property in m_listProperties)
        {
            HWProperty hwProperty = property as HWProperty;
            if (hwProperty != null)
            {
                hwProperty.Init(m_xmlHardwareDoc.DocumentElement);
                // The controller type is forced regardless of the XML: 253 for the STX interface
                // and 254 for the IP and COM interfaces.
                if (hwProperty.PropId == Jet32Property.ControllerType)
                {
                    hwProperty.SetValue(Jet32InterfaceType == JET32INTERFACEDotNet.Jet32stx ? "253" : "254");
                }
            }
        }
    }

    /// <summary>
    /// Maps a DISPID string to its Jet32Property; an unrecognized string logs 3309 with that string
    /// and returns Unknown.
    /// </summary>
    public static Jet32Property GetHardwarePropertyID(string sDispID)
    {
        Jet32Property propID = Jet32Property.Unknown;
        switch (sDispID)
        {
            case "ID_IPADDRESS":
                propID = Jet32Property.IPAdresse;
                break;
            case "ID_TIMEOUT":
                propID = Jet32Property.Timeout;
                break;
            case "ID_PORT_NUMBER_SEND":
                propID = Jet32Property.PortNumberSend;
                break;
            case "ID_PORT_NUMBER_RECEIVE":
                propID = Jet32Property.PortNumberReceive;
                break;
            case "ID_PORT_NUMBER_TCPSEND":
                propID = Jet32Property.PortNumberTCPSend;
                break;
            case "ID_CONTROLLER_TYP":
                propID = Jet32Property.ControllerType;
                break;
            case "ID_RECONNECT_INTERVAL":
                propID = Jet32Property.ReconnectInterval;
                break;
            case "ID_SERIAL_PORT":
                propID = Jet32Property.SerialPort;
                break;
            case "ID_BAUDRATE":
                propID = Jet32Property.Baudrate;
                break;
            case "ID_FORCE_OLD_PROTOCOL":
                propID = Jet32Property.ForceOldProtocol;
                break;
            case "ID_USE_TCP":
                propID = Jet32Property.TryTCP;
                break;
            default:
                ErrorLogger.Log(3309, 0, sDispID);
                break;
        }
        return propID;
    }

    protected void LoadPropertiesFromTagDb()
    {
        // ID_TAGDBLINK names the tag database hardware entry. When it is missing, the method logs
        // 3311 and returns, leaving the list empty and the interface at Jet32none.
        string szHardwareName = GetPropertyByDispId("ID_TAGDBLINK");
        if (String.IsNullOrEmpty(szHardwareName))
        {
            ErrorLogger.Log(3311, 0);
            return;
        }
        // Uses an "as" cast, so a lookup result of another type is treated like a missing entry
        // and logs 3312.
        JVTagDBHardwareItem hardware = TagDBHelper.GetTagDbHardware(GuidProject, szHardwareName) as JVTagDBHardwareItem;
        if (hardware == null)
        {
            ErrorLogger.Log(3312, 0, szHardwareName);
            return;
        }

        // Stays empty for interface types not listed below, which CreatePropertyList then logs as
        // unknown.
        String sType = "";
        InterfaceType eInterfaceType = (InterfaceType) hardware.InterfaceType;
        switch (eInterfaceType)
        {
            case InterfaceType.COM:
                sType = "Jet32COM";
                break;
            case InterfaceType.IP:
                sType = "Jet32IP";
                break;
            case InterfaceType.JetSTX:
                sType = "Jet32STX";
                break;
        }

        CreatePropertyList(sType);

        foreach (ISerialize property in m_listProperties)
        {
            HWProperty hwProperty = property as HWProperty;
            if (hwProperty != null)
            {
                // Init from the XML comes first, so properties with no case below (for example
                // ReconnectInterval) keep their XML values, while the listed ones are overwritten
                // from the tag database.
                hwProperty.Init(m_xmlHardwareDoc.DocumentElement);

                // Numbers are formatted with the invariant culture, so a baud rate of 19200 is
                // written as "19200" on every locale; booleans become "1" or "0".
                switch (hwProperty.PropId)
                {
                    case Jet32Property.ControllerType:
                        hwProperty.SetValue(Jet32InterfaceType == JET32INTERFACEDotNet.Jet32stx ? "253" : "254");
                        break;
                    case Jet32Property.TryTCP:
                        hwProperty.SetValue(hardware.TryTCP ? "1" : "0");
                        break;
                    case Jet32Property.SerialPort:
                        hwProperty.SetValue(hardware.COMPort.ToString(CultureInfo.InvariantCulture));
                        break;
                    case Jet32Property.Baudrate:
                        hwProperty.SetValue(hardware.Baudrate.ToString(CultureInfo.InvariantCulture));
                        break;
                    case Jet32Property.ForceOldProtocol:
                        hwProperty.SetValue(hardware.OldProtocol ? "1" : "0");
                        break;
                    case Jet32Property.IPAdresse:
                        hwProperty.SetValue(hardware.IPAddress);
                        break;
                    case Jet32Property.PortNumberSend:
                        // The same PortAddress feeds the send, receive and TCP send ports, so
                        // under a tag database link these never differ.
                        hwProperty.SetValue(hardware.PortAddress);
                        break;
                    case Jet32Property.PortNumberReceive:
                        hwProperty.SetValue(hardware.PortAddress);
                        break;
                    case Jet32Property.PortNumberTCPSend:
                        hwProperty.SetValue(hardware.PortAddress);
                        break;
                    case Jet32Property.Timeout:
                        hwProperty.SetValue(hardware.Timeout.ToString(CultureInfo.InvariantCulture));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The layout is fixed: an ObjectWriter header with type and RID, the interface type as an int,
    /// the property collection, then Close. A reader depends on this order.
    /// </summary>
    public void Save(CompilerStreamWriter writer)
    {
        ObjectWriter wr = new ObjectWriter(writer, ItemType.Hardware, RID);

        writer.Write((int)Jet32InterfaceType);

        CollectionWriter cw = new CollectionWriter(writer);
        cw.WriteItems(m_listProperties, CollectionType.PropertyItems);

        wr.Close();
    }
}
