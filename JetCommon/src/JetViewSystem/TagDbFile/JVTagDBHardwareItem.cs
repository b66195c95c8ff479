using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.JetViewSystem.TagDbFile
{
    /// <summary>
    /// Controller and interface settings that a tag database file declares (Controller and
    /// Interface elements of the export).
    /// </summary>
    [ComVisible(false)]
    public class JVTagDBHardwareItem : IJVTagDBHardwareItem
    {
        public string TagDBHardwareLink { get; set; }
        public int ControllerType { get; set; }
        public int Version { get; set; }
        public bool OldProtocol { get; set; }
        public bool TryTCP { get; set; }
        public string InterfaceName { get; set; }
        public int InterfaceType { get; set; }
        public string IPAddress { get; set; }
        public int Timeout { get; set; }
        public string PortAddress { get; set; }
        public int COMPort { get; set; }
        public int Baudrate { get; set; }

        /// <summary>
        /// True once the interface of the controller has been read.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(InterfaceName);
    }
}
