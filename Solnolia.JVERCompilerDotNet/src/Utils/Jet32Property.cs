namespace Solnolia.JVERCompilerDotNet.Utils
{
    /// <summary>
    /// Members after Unknown are numbered implicitly, so inserting one shifts every later value.
    /// </summary>
    public enum Jet32Property : int
    {
        Unknown = 0,
        Type,
        SerialPort,
        Baudrate,
        ForceOldProtocol, // only for Jet45: 0 => automatic protocol handling; 1 => old protocol
        IPAdresse,
        PortNumberSend,
        PortNumberReceive,
        PortNumberTCPSend,
        ControllerType,  // only for Jet45: modbus slave address; default is 0 (ProtocolTypes.USE_SLAVEADDRESS_FROM_CONTROLLERDEF)
        Timeout,
        ReconnectInterval,
        TryTCP,
    }
}
