/*
 * Creates a WPF HwndSource as a child window of a native parent and shows View as its root visual,
 * returning the new window handle. Create needs both View and NativeParentHwnd set; Dispose clears
 * them and the source, and later calls do nothing.
 */
using System;
using System.Windows.Interop;
using System.Windows.Media;


namespace Solnolia.Controls.GuiThread
{
    public class WpfHost : IInteropHost
    {
        private const int WmUpdateDotnetcontrol = 1025;

        public IntPtr NativeParentHwnd { get; set; }
        public Visual View { get; set; }

        public HwndSource Host { get; private set; }
        /// <summary>
        /// Zero before Create and after Dispose, since Host is null then.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                if (Host != null)
                {
                    return Host.Handle;
                }

                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// The 300 by 300 size is only a start value. The child style makes the source a child of
        /// nativeParent, and the clip styles keep its painting out of its children's and siblings'
        /// areas.
        /// </summary>
        private static HwndSourceParameters CreateHwndParams(IntPtr nativeParent)
        {
            return new HwndSourceParameters("WPF-Interop")
            {
                ParentWindow = nativeParent,
                Width = 300,
                Height = 300,
                WindowStyle = (int)(WindowStyles.WsChild | WindowStyles.WsClipchildren | WindowStyles.WsClipsiblings)
            };
        }

        public IntPtr Create()
        {
            if (View == null)
            {
                throw new NullReferenceException("View");
            }

            if (NativeParentHwnd.Equals(IntPtr.Zero))
            {
                throw new NullReferenceException("NativeParentHwnd");
            }

            Host = new HwndSource(CreateHwndParams(NativeParentHwnd)){RootVisual = View};
            return Host.Handle;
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

            if (Host != null)
            {
                Host.Dispose();
                Host = null;
            }
        }

        /// <summary>
        /// Matches the HwndSource hook shape but never marks a message handled and always returns
        /// Zero; for a window other than Host it sets handled to false.
        /// </summary>
        public IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (!Host.Handle.Equals(hwnd))
            {
                // no handle is needed
                handled = false;
                return IntPtr.Zero;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Win32 window style bits, combined with bitwise OR in CreateHwndParams.
        /// </summary>
        [Flags]
        private enum WindowStyles : int
        {
            None = 0,
            WsChild = 0x40000000,
            WsBorder = 0x00800000,
            WsClipchildren = 0x02000000,
            WsClipsiblings = 0x04000000,
            WsTabstop = 0x00010000
        }
    }
}
