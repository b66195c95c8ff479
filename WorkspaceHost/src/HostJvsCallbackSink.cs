// Stands in for the native main window's JVS callback sink (IJVSCallbackSink, handed to Solnolia.JVDotNetApplications's CCWProjectMgr at
// start-up; that program is not in this repository): it keeps the parameter of the dialog the host opens and
// hands it back, and answers the device calls for this machine's address as a device there would; the other
// calls it records and returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Solnolia.Common.COM;

namespace WorkspaceHost
{
    public class HostJvsCallbackSink : IJVSCallbackSink
    {
        /// <summary>The names of the calls the .NET side made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        /// <summary>The text parameter of the open dialog: set by the host before, by the dialog on closing.</summary>
        public string DlgParam { get; set; } = string.Empty;

        /// <summary>The result the dialog closed with; null while none closed.</summary>
        public int? DlgResult { get; private set; }

        /// <summary>The applications started on the device, as "address path parameters".</summary>
        public List<string> ExecutedApps { get; } = new List<string>();

        private void Record(string name)
        {
            Calls.Add(name);
        }

        /// <summary>The device is this machine: its loopback or one of its own addresses.</summary>
        private static bool IsThisMachine(string ipAddress)
        {
            if (!IPAddress.TryParse(ipAddress, out IPAddress address))
                return false;
            return IPAddress.IsLoopback(address) || Dns.GetHostAddresses(Dns.GetHostName()).Contains(address);
        }

        public IntPtr getComponentStream(IntPtr dragDropStreamBstr) { Record("getComponentStream"); return IntPtr.Zero; }

        public string GetDlgParam()
        {
            Record("GetDlgParam");
            return DlgParam;
        }

        public void SetDlgParam(string param)
        {
            Record("SetDlgParam");
            DlgParam = param;
        }

        public void OnDlgLoaded()
        {
            Record("OnDlgLoaded");
            DlgResult = null;
        }

        public void OnDlgClose(int result)
        {
            Record("OnDlgClose");
            DlgResult = result;
        }

        public bool CanUpdateDeviceByEthernet(string ipAddress)
        {
            Record("CanUpdateDeviceByEthernet");
            return IsThisMachine(ipAddress);
        }

        public bool IsJVERAvailable(string ipAddress)
        {
            Record("IsJVERAvailable");
            return IsThisMachine(ipAddress);
        }

        /// <summary>The free space of this machine's temporary folder's drive; 0 (not reachable) for other devices.</summary>
        public ulong GetAvailableStorageSpace(string ipAddress, string root)
        {
            Record("GetAvailableStorageSpace");
            if (!IsThisMachine(ipAddress))
                return 0;
            return (ulong)new DriveInfo(Path.GetPathRoot(Path.GetTempPath())).AvailableFreeSpace;
        }

        public bool ExecuteApp(string ipAddress, string path, string parameters)
        {
            Record("ExecuteApp");
            if (!IsThisMachine(ipAddress))
                return false;
            ExecutedApps.Add(ipAddress + " " + path + " " + parameters);
            return true;
        }

        public void CloseTelnetConnection() { Record("CloseTelnetConnection"); }
    }
}
