namespace Solnolia.Common.Contracts.TagDB
{
    /// <summary>
    /// Dieses Interface ergibt sich unmittelbar aus "JVTagDBHardwareItem" aus dem TagDB. Es enthält Informationen zur
    /// konkreten Hardware-Anbindung.
    /// </summary>
    public interface IJVTagDBHardwareItem
    {
        /// <summary>
        /// Network fields (IPAddress, TryTCP) and serial fields (COMPort, Baudrate) sit side by
        /// side in one item.
        /// </summary>
        string TagDBHardwareLink { get; set; }
        int ControllerType { get; set; }
        int Version { get; set; }
        bool OldProtocol { get; set; }
        bool TryTCP { get; set; }
        string InterfaceName { get; set; }
        int InterfaceType { get; set; }
        string IPAddress { get; set; }
        int Timeout { get; set; }
        string PortAddress { get; set; }
        int COMPort { get; set; }
        int Baudrate { get; set; }
        /// <summary>
        /// The only read-only member; check it before using the settable fields.
        /// </summary>
        bool IsValid { get; }
    }
}
