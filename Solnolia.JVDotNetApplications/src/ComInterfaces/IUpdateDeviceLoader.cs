/*
 * Declares a COM interface that creates a .NET dialog under a native parent window handle and
 * returns an int. Initialize and Dispose are redeclared with new so this interface declares them
 * itself.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.COM;
using Solnolia.Common.Contracts.COM;
using Solnolia.Controls.GuiThread;

namespace Solnolia.JVDotNetApplications.ComInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0E13F19B-90C8-494d-B782-40617732034B")]
    public interface IUpdateDeviceLoader : IWindowFormsLoader, IComObjectLoader, IDisposable
    {
        int CreateAndShowDotNetDialog(IntPtr parentHwnd);
        new void Initialize();
        new void Dispose();
    }
}
