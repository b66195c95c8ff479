/*
 * Declares a COM interface, identified by a fixed GUID, for creating, showing, raising and
 * disposing a .NET window and for saving its configuration. It extends IComWindowLoader.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Controls.GuiThread;
using Solnolia.JVDotNetApplications.CommonUtilities;

namespace Solnolia.JVDotNetApplications.ComInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("A44B25F7-AB7C-4f29-BC72-1116C02F559B")]
    public interface ILibMgrClientConfigLoader : IComWindowLoader
    {
        IntPtr CreateAndShowDotNetWindow();
        void DisposeDotNetWindow();
        void BringWindowToFront();
        void SaveConfiguration();
    }
}
