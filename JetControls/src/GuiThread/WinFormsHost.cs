/*
 * Places a Windows Forms control inside a native parent window by nesting it in a WPF
 * WindowsFormsHost, which a WpfHost then attaches as a child HwndSource. Set NativeParentHwnd and
 * View, then call Create; Dispose releases both hosts and does nothing on later calls.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Solnolia.Controls.GuiThread
{
    /// <summary>
    /// Class for testing child window on application.MainWindowHandle for docking tests!!
    /// </summary>
    public class WinFormsHost : IInteropHost
    {
        public IntPtr NativeParentHwnd { get; set; }
        public Control View { get; set; }

        public WpfHost WpfHost { get; private set; }
        public WindowsFormsHost Host { get; private set; }

        public IntPtr Create()
        {
            if (NativeParentHwnd.Equals(IntPtr.Zero))
            {
                throw new NullReferenceException("NativeParentHwnd");
            }

            if (View == null)
            {
                throw new NullReferenceException("View");
            }

            // Windows Forms interop is enabled only when the view is a whole Form.
            if (View is Form)
            {
                WindowsFormsHost.EnableWindowsFormsInterop();
            }

            View.Dock = DockStyle.Fill;
            Host = new WindowsFormsHost
            {
                Child = View,
                Visibility = System.Windows.Visibility.Visible,
                ClipToBounds = true
            };

            Host.BringIntoView();
            WpfHost = new WpfHost
            {
                NativeParentHwnd = NativeParentHwnd,
                View = Host
            };
            // The handle returned is the HwndSource child window made by WpfHost, not the View's
            // own handle.
            return WpfHost.Create();
        }

        public bool Disposed { get; private set; }

        public void Dispose()
        {
            if (Disposed)
            {
                return;
            }
            Disposed = true;

            NativeParentHwnd = IntPtr.Zero;
            View = null;
            // The WPF host is disposed before the WindowsFormsHost it displays.
            if (WpfHost != null)
            {
                WpfHost.Dispose();
                WpfHost = null;
            }

            if (Host != null)
            {
                Host.Dispose();
                Host = null;
            }
        }
    }
}
