/*
 * Reads one communication-service template XML file into per-section property tables and exposes
 * the interface type the template declares. The constructor only stores the path. Load must run
 * before TryGetCommServiceTemplates or InterfaceType report anything from the file, because Load
 * fills the section dictionary and sets the interface field. Load checks the root element and
 * passes each Service, Group or Tag child to ReadAllProperties, which builds a table keyed by
 * DISPID; it then reads ID_INTERFACE_TYP from the Service table. The path is also offered relative
 * to the comm-services folder.
 */
using Solnolia.Common.Contracts.Conversion;
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using static Solnolia.Jet32DotNet.Jet32;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.Common.JetViewSystem.Hardware
{
    /// <summary>Eine CS-Schablone</summary>
    public class JVCommServiceTemplate
    {
        /// <summary>Subtypen von HW-Service-Schablonen</summary>
        public enum eCSSubType
        {
            TypeService = 1,
            TypeGroup = 2,
            typeTag = 3,
            /// <summary>
            /// These two members share the value 1 with TypeService, so looking up either of them
            /// returns the Service table; only three distinct sections exist.
            /// </summary>
            eCSSubTypeProperty = TypeService,
            Caesar = TypeService,
        }

        /// <summary>Sammlung mit Dictionary mit Hardware-Eigenschaften</summary>
        private Dictionary<eCSSubType, Dictionary<string, JVHardwareProperty>> _dictCSSubType2DictPropes = new Dictionary<eCSSubType, Dictionary<string, JVHardwareProperty>>();

        /// <summary>Die Schnittstelle</summary>
        private JET32INTERFACEDotNet _jet32InterfaceType = (JET32INTERFACEDotNet)255;

        /// <summary>Dateiname mit Pfad</summary>
        private string _fullFileName;


        /// <summary>Ctor</summary>
        /// <param name="FullFileName">Dateiname mit Pfad</param>
        public JVCommServiceTemplate(string FullFileName)
        {
            // No file access happens here; a missing or broken file only shows up when Load
            // throws.
            _fullFileName = FullFileName;
            
        }

        /// <summary>
        ///     Lädt die CommServiceXML-Datei
        /// </summary>
        public void Load()
        {
            // Check for valid file
            if (!System.IO.File.Exists(_fullFileName))
                throw new ApplicationException(string.Format("Communication-Service Template File {0} doesn't exist", _fullFileName));

            // Load file
            var xmlDoc = new XmlDocument();
            XmlNode nodeSchablone;
            try
            {
                // Any read or parse failure is rethrown as ApplicationException with the path and
                // the original message, the same exception type used for a missing file.
                xmlDoc.Load(_fullFileName);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Cannot load CS-Template XML-file " + _fullFileName + "\n" + ex.Message);
            }

            // Check sub classid
            nodeSchablone = xmlDoc.DocumentElement;
            // The root name is compared exactly and case-sensitively, and any other XML document
            // is rejected before a section is stored.
            if (nodeSchablone.Name != "JetView-Communication-Service")
                throw new ApplicationException(string.Format("{0} is not an valid CommunicationService-Template", _fullFileName));

            // Load always passes false, so ReadAllProperties reads the full InnerText of Value and
            // Default and never applies its CDATA-only IP_ADDRESS rule.
            var bUseCDATA = false;
            foreach (XmlNode xmlChild in nodeSchablone.ChildNodes)
            {
                // Children with other names, as well as comments and text nodes, fall through the
                // switch unused. Dictionary.Add throws on a repeated key, so a second Service,
                // Group or Tag element ends in ArgumentException. Calling Load again after a
                // section was stored does the same.
                switch (xmlChild.Name)
                {
                    case "Service":
                        _dictCSSubType2DictPropes.Add(eCSSubType.TypeService, ReadAllProperties(xmlChild, bUseCDATA));
                        break;
                    case "Group":
                        _dictCSSubType2DictPropes.Add(eCSSubType.TypeGroup, ReadAllProperties(xmlChild, bUseCDATA));
                        break;
                    case "Tag":
                        _dictCSSubType2DictPropes.Add(eCSSubType.typeTag, ReadAllProperties(xmlChild, bUseCDATA));
                        break;
                }
            }

            // Determine Interface Id
            Dictionary<string, JVHardwareProperty> dictDispId2HardwareProps = null;
            // Without a Service section or an ID_INTERFACE_TYP entry, InterfaceType keeps its
            // initial value, the enum cast of 255.
            if (_dictCSSubType2DictPropes.TryGetValue(eCSSubType.TypeService, out dictDispId2HardwareProps))
            {
                JVHardwareProperty hwProp = null;
                if (dictDispId2HardwareProps.TryGetValue("ID_INTERFACE_TYP", out hwProp))
                {
                    // The text is converted to an unsigned number, then cast through int to the
                    // enum.
                    _jet32InterfaceType = (JET32INTERFACEDotNet)(int)JVConvert.ToUInt(hwProp.Value);
                }
            }

        }

        /// <summary>
        /// Gets the Dictionary with property list for specific CS-Type
        /// </summary>
        /// <param name="CSSubType">CSSubType</param>
        /// <param name="dictDispID2HardwareProps">PropertyDictionary (HWDispatch-ID=> Hardware-Property)</param>
        /// <returns>True if found</returns>
        public bool TryGetCommServiceTemplates(eCSSubType CSSubType, out Dictionary<string, JVHardwareProperty> dictDispID2HardwareProps)
        {
            // Gives false and a null table for a section the file did not contain, and for every
            // section before Load has run.
            return _dictCSSubType2DictPropes.TryGetValue(CSSubType, out dictDispID2HardwareProps);
        }


        /// <summary>
        ///     Liest alle Properties aus einem XML-Knoten aus
        /// </summary>
        /// <param name="xmlChild">XmlNode</param>
        /// <param name="bUseCDATA">UseCData</param>
        /// <returns>Liste von JVHardware-Properties</returns>
        protected static Dictionary<string, JVHardwareProperty> ReadAllProperties(XmlNode xmlChild, bool bUseCDATA)
        {
            Dictionary<string, JVHardwareProperty> dictDispId2HardwareProps = new Dictionary<string, JVHardwareProperty>();

            // Only Property elements that are direct children of the section node are read.
            var nlProperties = xmlChild.SelectNodes("Property");
            foreach (XmlNode xmlEntry in nlProperties)
            {
                // read attributes

                var name = XmlUtils.ReadAttribute(xmlEntry, "Name");
                var dispId = XmlUtils.ReadAttribute(xmlEntry, "DISPID");

                var value = "";
                XmlNode nlValue = xmlEntry.SelectSingleNode("Value");
                if (nlValue != null)
                {
                    // In CDATA mode only the first child node counts: for
                    // <Value><![CDATA[a]]>b</Value> the value is a, whereas InnerText would give
                    // ab. An empty or missing Value element leaves the empty string.
                    if (bUseCDATA)
                    {
                        if (nlValue.FirstChild != null)
                            value = nlValue.FirstChild.InnerText;
                    }
                    else
                    {
                        value = nlValue.InnerText;
                    }
                }

                // Default is read by the same rules as Value.
                var sDefault = "";
                XmlNode nlDefault = xmlEntry.SelectSingleNode("Default");
                if (nlDefault != null)
                {
                    if (bUseCDATA)
                    {
                        if (nlDefault.FirstChild != null)
                            sDefault = nlDefault.FirstChild.InnerText;
                    }
                    else
                    {
                        sDefault = nlDefault.InnerText;
                    }
                }

                var readOnly = XmlUtils.ReadAttributeAsBool(xmlEntry, "ReadOnly", false);
                var hidden = XmlUtils.ReadAttributeAsBool(xmlEntry, "Hidden", false);
                var choiceList = XmlUtils.ReadAttribute(xmlEntry, "ChoiceList");
                JVHardwareProperty.eValueType type;
                var sValType = XmlUtils.ReadAttribute(xmlEntry, "ValueType");
                // Matching is exact and case-sensitive; any other text gives a string property.
                switch (sValType)
                {
                    case "LONG":
                        type = JVHardwareProperty.eValueType.ValTypeLong;
                        break;
                    case "BOOL":
                        type = JVHardwareProperty.eValueType.ValTypeBool;
                        break;
                    case "IPADDRESS":
                        type = JVHardwareProperty.eValueType.ValTypeIPAddress;
                        break;
                    case "INTEGER":
                        type = JVHardwareProperty.eValueType.ValTypeInteger;
                        break;
                    default:
                        type = JVHardwareProperty.eValueType.ValTypeString;
                        // Only in CDATA mode does a property with DISPID IP_ADDRESS and an empty
                        // ValueType become an IP address property.
                        if (bUseCDATA && sValType == "" && dispId == "IP_ADDRESS")
                        {
                            type = JVHardwareProperty.eValueType.ValTypeIPAddress;
                        }
                        break;
                }

                // For a repeated DISPID the first Property is kept and later ones are dropped.
                if (!dictDispId2HardwareProps.ContainsKey(dispId))
                {
                    dictDispId2HardwareProps.Add(dispId, new JVHardwareProperty(name, dispId, value, sDefault, type, readOnly, hidden, choiceList, true));
                }
            }

            return dictDispId2HardwareProps;
        }


        /// <summary>Returns the Interface</summary>
        public JET32INTERFACEDotNet InterfaceType => _jet32InterfaceType;

        /// <summary>Gets a full filename</summary>
        public string FullFileName => _fullFileName;

        /// <summary>Gets a relative filename</summary>
        public string RelativeFileName => JetFileUtils.RelativePathTo(JVSpecialFolder.CommServicesPath, FullFileName);
    }
}
