// Stand-in for the controller communication library (the native Jet32 DLL and its .NET wrapper
// Solnolia.Jet32DotNet.Jet32). It knows the interface and controller type tables and answers the
// info calls from them; no controller is reachable from here, so a connect or a CAN scan fails
// with an error that Jet32GetLastError/Jet32GetErrorDescriptionW report.
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Solnolia.Jet32DotNet
{
    public static class Jet32
    {
        /// <summary>Interface ids; serial is 0 and the ids follow the order of JetCommon's InterfaceType.</summary>
        public enum JET32INTERFACEDotNet
        {
            JET32INTERFACE_COM = 0,
            JET32_INTERFACE_SERIAL = JET32INTERFACE_COM,
            INTF_SERIAL = JET32INTERFACE_COM,
            Jet32cs = JET32INTERFACE_COM,
            JET32INTERFACE_TCPIP_LEGACY = 3,
            JET32_INTERFACE_IP = JET32INTERFACE_TCPIP_LEGACY,
            INTERFACE_JETIP = JET32INTERFACE_TCPIP_LEGACY,
            Jet32i = JET32INTERFACE_TCPIP_LEGACY,
            JET32INTERFACE_TCPIP_STX = 4,
            JET32_INTERFACE_JETSTX = JET32INTERFACE_TCPIP_STX,
            INTERFACE_JETSTX = JET32INTERFACE_TCPIP_STX,
            Jet32stx = JET32INTERFACE_TCPIP_STX,
            JET32INTERFACE_TAG_DATA = 9,
            Jet32none = 255,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CONNECTPARAMDotNet
        {
            public uint dwSize;
            public uint dwBaudrate;
            public uint dwTimeout;
            public int bForceOldProtocol;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct INTERFACEPARAMWDotNet
        {
            public uint dwStructSize;
            public JET32INTERFACEDotNet jet32Interface;
            public int bUseTcpIp;
            public uint ulIPAddress;
            public ushort wPortAddress;
            public ushort wSendPortNo;
            public ushort wRecvPortNo;
            public ushort wTCPSendPortNo;
            public int nControllerType;
            public CONNECTPARAMDotNet connectParam;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct CONNECTINFODotNet
        {
            public uint dwSize;
            public int idController;
        }

        private const uint JET32_ERR_BASE = 0x20000000 + 0x1000;
        public const uint JET32_ERR_INVALID_IPADDRESS = JET32_ERR_BASE + 1;
        public const uint JET32_ERR_NO_CONNECTION = JET32_ERR_BASE + 2;
        public const uint JET32_ERR_INVALID_HANDLE = JET32_ERR_BASE + 3;
        public const uint JET32_ERR_NO_CAN_DEVICE = JET32_ERR_BASE + 4;

        private static readonly Dictionary<uint, string> _errors = new Dictionary<uint, string>
        {
            { JET32_ERR_INVALID_IPADDRESS, "Invalid IP address" },
            { JET32_ERR_NO_CONNECTION, "No controller answers on this interface" },
            { JET32_ERR_INVALID_HANDLE, "Invalid connection handle" },
            { JET32_ERR_NO_CAN_DEVICE, "No CAN device found" },
        };

        private static readonly SortedDictionary<int, string> _interfaces = new SortedDictionary<int, string>
        {
            { 0, "Serial" }, { 1, "JetWay" }, { 2, "PCPPLC" }, { 3, "JetIP" }, { 4, "JetSTX" },
            { 5, "JetIPSOAP" }, { 6, "JetSTXSOAP" },
        };

        // controller type id -> name, big endian; STX interfaces (4, 6) list the STX type
        private static readonly SortedDictionary<int, KeyValuePair<string, bool>> _controllers = new SortedDictionary<int, KeyValuePair<string, bool>>
        {
            { 253, new KeyValuePair<string, bool>("STX Controller", true) },
            { 254, new KeyValuePair<string, bool>("Controller", true) },
        };

        [ThreadStatic]
        private static uint _lastError;

        private static IEnumerable<int> ControllersOf(int interfaceId)
        {
            yield return interfaceId == 4 || interfaceId == 6 ? 253 : 254;
        }

        private static int Fill(StringBuilder sb, string text)
        {
            sb.Clear();
            sb.Append(text);
            return text.Length;
        }

        public static int Jet32InfoInterfaceList(ref StringBuilder xml, ref short size)
        {
            var sb = new StringBuilder("<Jet32Ex2IntList>");
            foreach (var kvp in _interfaces)
                sb.AppendFormat("<Interface Name=\"{0}\" ID=\"{1}\"/>", kvp.Value, kvp.Key);
            sb.Append("</Jet32Ex2IntList>");
            xml = sb;
            size = (short)sb.Length;
            return 1;
        }

        public static int Jet32InfoControllerList(string interfaceName, ref StringBuilder xml, ref short size)
        {
            int interfaceId = Jet32GetInterfaceType(interfaceName);
            if (interfaceId < 0)
                return 0;
            var sb = new StringBuilder("<Jet32Ex2CtrlList>");
            foreach (int id in ControllersOf(interfaceId))
                sb.AppendFormat("<Controller Name=\"{0}\" ID=\"{1}\"/>", _controllers[id].Key, id);
            sb.Append("</Jet32Ex2CtrlList>");
            xml = sb;
            size = (short)sb.Length;
            return 1;
        }

        public static int Jet32GetInterfaceName(int interfaceType, StringBuilder name)
        {
            string s;
            return _interfaces.TryGetValue(interfaceType, out s) ? Fill(name, s) : Fill(name, String.Empty);
        }

        public static int Jet32GetControllerName(int controllerType, StringBuilder name)
        {
            KeyValuePair<string, bool> c;
            return _controllers.TryGetValue(controllerType, out c) ? Fill(name, c.Key) : Fill(name, String.Empty);
        }

        public static int Jet32GetControllerNameExW(int controllerType, StringBuilder name, int flags)
        {
            return Jet32GetControllerName(controllerType, name);
        }

        /// <summary>Interface id of a name, -1 when unknown.</summary>
        public static int Jet32GetInterfaceType(string interfaceName)
        {
            foreach (var kvp in _interfaces)
                if (String.Equals(kvp.Value, interfaceName, StringComparison.OrdinalIgnoreCase))
                    return kvp.Key;
            return -1;
        }

        /// <summary>Controller type id of a name, -1 when unknown.</summary>
        public static int Jet32GetControllerTypeId(string controllerName)
        {
            foreach (var kvp in _controllers)
                if (String.Equals(kvp.Value.Key, controllerName, StringComparison.OrdinalIgnoreCase))
                    return kvp.Key;
            return -1;
        }

        public static int Jet32IsBigEndian(int controllerType)
        {
            KeyValuePair<string, bool> c;
            return _controllers.TryGetValue(controllerType, out c) && c.Value ? 1 : 0;
        }

        /// <summary>Dotted IPv4 text to the address in network byte order; 0 on failure.</summary>
        public static int Jet32ConvertIPAddressW(string ipAddress, ref uint address)
        {
            IPAddress ip;
            if (ipAddress == null || !IPAddress.TryParse(ipAddress.Trim(), out ip) || ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                _lastError = JET32_ERR_INVALID_IPADDRESS;
                return 0;
            }
            address = BitConverter.ToUInt32(ip.GetAddressBytes(), 0);
            return 1;
        }

        public static int Jet32ConnectExW(ref INTERFACEPARAMWDotNet interfaceParam, ref int connection, ref CONNECTINFODotNet connectInfo)
        {
            connection = 0;
            _lastError = JET32_ERR_NO_CONNECTION;
            return 0;
        }

        /// <summary>
        /// Every handle is refused here because this stub never hands out a connection, whereas the
        /// real library closes a connection that it opened.
        /// </summary>
        public static int Jet32Disconnect(int connection)
        {
            _lastError = JET32_ERR_INVALID_HANDLE;
            return 0;
        }

        public static int Jet32ScanAndSelectCanDeviceEx(ref int refDeviceIdCount, ref int refDeviceId, ref int refInterfaceId, IntPtr ownerWindow)
        {
            refDeviceIdCount = 0;
            _lastError = JET32_ERR_NO_CAN_DEVICE;
            return 0;
        }

        public static int Jet32ScanAndSelectCanControllerEx(int canBoxId, int baudrate, uint port, ushort interrupt, int memAddr,
                                                           ref int refNodeIdCount, ref int refNodeId, IntPtr ownerWindow)
        {
            refNodeIdCount = 0;
            _lastError = JET32_ERR_NO_CAN_DEVICE;
            return 0;
        }

        public static uint Jet32GetLastError()
        {
            return _lastError;
        }

        public static int Jet32GetErrorDescriptionW(uint error, StringBuilder description)
        {
            string s;
            return _errors.TryGetValue(error, out s) ? Fill(description, s) : Fill(description, String.Empty);
        }
    }
}
