/*
 * Holds one hardware connection setting, read from an XML property by its DISPID and written to
 * the compiler output as a single integer. A caller constructs it with a DISPID and a value type.
 * Init then looks up the XML value, converts it to IntValue through SetValue and maps the DISPID
 * to a Jet32Property code. Save emits an object record tagged with that code. Until Init runs,
 * PropId stays Unknown, so Save must follow Init for the record to carry a real property code.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;


namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    [System.Diagnostics.DebuggerDisplay("Name={Name}, DispID={DISPID}, Value={StringValue}, Type={Type}")]
    public class HWProperty : ISerialize
    {
        public string Name { get; set; }
        public string DISPID { get; set; }
        public Jet32Property PropId { get; private set; }
        public string StringValue { get; set; }
        public int IntValue { get; set; }

        public ValueType Type { get; set; }

        public HWProperty(string sName, string sDispId, string sValue, ValueType type)
        {
            Name = sName;
            DISPID = sDispId;
            StringValue = sValue;
            IntValue = 0;
            Type = type;
            PropId = Jet32Property.Unknown;
        }

        public HWProperty(string sDispId, ValueType type)
        {
            Name = "";
            DISPID = sDispId;            
            Type = type;
            PropId = Jet32Property.Unknown;
            StringValue = "";
            IntValue = 0;
        }

        /// <summary>
        /// Defaults the value type to Integer, so SetValue parses the text as a plain number.
        /// </summary>
        public HWProperty(string sDispId)
        {
            Name = "";
            DISPID = sDispId;
            Type = ValueType.Integer;
            PropId = Jet32Property.Unknown;
            StringValue = "";
            IntValue = 0;
        }

        public enum ValueType
        {
            Unknown = 0,
            Integer = 1,
            IPAdress = 2
        }

        /// <summary>
        /// Replaces both values. IntValue is reset to zero first, so an Unknown type, or an address
        /// without exactly four dot-separated parts, leaves it at zero.
        /// </summary>
        public void SetValue(string sValue)
        {
            StringValue = sValue;
            IntValue = 0;
            switch (Type)
            {
                case ValueType.Integer:
                    IntValue = JVConvert.toInt(StringValue);
                    break;
                case ValueType.IPAdress:
                    {
                        string[] split = StringValue.Split('.');
                        if (split.Length == 4)
                        {
                            IntValue |= JVConvert.toInt(split[3]);
                            IntValue <<= 8;
                            IntValue |= JVConvert.toInt(split[2]);
                            IntValue <<= 8;
                            IntValue |= JVConvert.toInt(split[1]);
                            IntValue <<= 8;
                            IntValue |= JVConvert.toInt(split[0]);
                        }
                        else
                        {
                            // The error is logged with the property name, and IntValue remains
                            // zero.
                            ErrorLogger.Log(3306, null, Name);
                        }
                    }
                    break;
            }
        }
        //Property DISPID="Name, ID_USE_TCP" NAME="Name, ID_USE_TCP" VALUE="1"> 
        public void Init(XmlNode node)
        {
            // Reads the value first, so conversion uses the Type set at construction; the property
            // code is resolved afterwards from the same DISPID.
            SetValue(XmlUtils.GetXmlPropertyValueByDispId(node, DISPID));
            PropId = GetHardwarePropertyId(DISPID);
        }

        public void Save(CompilerStreamWriter writer)
        {
            // Frames the record with PropId as its id and 1 as the last header argument, and the
            // only payload is IntValue. Close ends the frame, so it must come after the write.
            var varPropertyWriter = new ObjectWriter(writer, ItemType.Property, (int) PropId, 1);
            writer.Write(IntValue);
            varPropertyWriter.Close();
        }
        /// <summary>
        /// Maps a fixed set of DISPID strings to hardware property codes by exact, case-sensitive
        /// match. Any other DISPID is logged and yields Unknown, which Save then writes as the
        /// record id.
        /// </summary>
        protected Jet32Property GetHardwarePropertyId(string sDispId)
        {
            var iHardwareId = Jet32Property.Unknown;
            switch (sDispId)
            {
                case "ID_IPADDRESS":
                    iHardwareId = Jet32Property.IPAdresse;
                    break;
                case "ID_TIMEOUT":
                    iHardwareId = Jet32Property.Timeout;
                    break;
                case "ID_PORT_NUMBER_SEND":
                    iHardwareId = Jet32Property.PortNumberSend;
                    break;
                case "ID_PORT_NUMBER_RECEIVE":
                    iHardwareId = Jet32Property.PortNumberReceive;
                    break;
                case "ID_PORT_NUMBER_TCPSEND":
                    iHardwareId = Jet32Property.PortNumberTCPSend;
                    break;
                case "ID_CONTROLLER_TYP":
                    iHardwareId = Jet32Property.ControllerType;
                    break;
                case "ID_RECONNECT_INTERVAL":
                    iHardwareId = Jet32Property.ReconnectInterval;
                    break;
                case "ID_SERIAL_PORT":
                    iHardwareId = Jet32Property.SerialPort;
                    break;
                case "ID_BAUDRATE":
                    iHardwareId = Jet32Property.Baudrate;
                    break;
                case "ID_FORCE_OLD_PROTOCOL":
                    iHardwareId = Jet32Property.ForceOldProtocol;
                    break;
                case "ID_USE_TCP":
                    iHardwareId = Jet32Property.TryTCP;
                    break;
                default:
                    ErrorLogger.Log(3309, null, sDispId);
                    break;
            }
            return iHardwareId;
        }
    }
}
