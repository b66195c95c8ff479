/*
 * Gives read-only access to deployment settings through getter methods. These cover the target
 * type, auto-deploy, version and excluded languages, plus the file system, FTP and CAN connection
 * details such as host, credentials, timeouts, node id, baud rate, interrupt and port.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Contracts.Deployment
{
    /// <summary>
    /// Exposed to COM as a dual interface under a fixed GUID, so vtable and IDispatch clients share
    /// one layout. Changing member order or signatures changes that COM contract.
    /// </summary>
    [ComVisible(true)]
    [Guid("e6fb0359-dc86-45cc-bb12-015243dcd1df")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IDeploymentOptions
    {
        // Methods
        DeploymentTargetType GetTargetType();
        bool GetAutoDeploy();
        bool GetProjectAsStartupProject();
        string GetVersion();
        string GetLanguagesNotToDeploy();
        string GetFilesystem_Path();
        bool GetFTP_Anonymous();
        bool GetFTP_PassiveMode();
        string GetFTP_HostName();
        string GetFTP_UserID();
        string GetFTP_Password();
        string GetFTP_LocalPath();
        long GetFTP_TimeoutInMilliseconds();
        uint GetCAN_NodeId();
        uint GetCAN_TimeoutInMilliseconds();
        uint GetCAN_Baudrate();
        string GetCAN_LocalPath();
        uint GetCAN_DeviceId  ();
        uint GetCAN_InterfaceId ();
        ushort GetCAN_Interrupt ();
        ushort GetCAN_Port ();
    }
}
