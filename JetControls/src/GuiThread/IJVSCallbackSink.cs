using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.COM
{
    /// <summary>
    /// Callback interface of the native host, handed to GuiThread.SetJvsCallbackSink as IUnknown.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IJVSCallbackSink
    {
        /// <summary>
        /// Takes the drag/drop description as BSTR and returns the component stream as a new BSTR,
        /// which the caller frees; IntPtr.Zero on failure.
        /// </summary>
        IntPtr getComponentStream(IntPtr dragDropStreamBstr);

        /// <summary>
        /// Text parameter of the dialog the host opened through DlgLoader, and its result.
        /// </summary>
        string GetDlgParam();
        void SetDlgParam(string param);
        void OnDlgLoaded();
        void OnDlgClose(int result);

        // Device access over the host's telnet connection (device updater).
        bool CanUpdateDeviceByEthernet(string ipAddress);
        bool IsJVERAvailable(string ipAddress);
        ulong GetAvailableStorageSpace(string ipAddress, string root);
        bool ExecuteApp(string ipAddress, string path, string parameters);
        void CloseTelnetConnection();
    }
}
