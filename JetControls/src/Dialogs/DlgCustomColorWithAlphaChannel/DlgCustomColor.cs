/*
 * Interop layouts for a color dialog. ChooseColor follows the Win32 CHOOSECOLOR field order, with
 * a hook delegate, and POINT and RECT mirror their Win32 structures.
 */
using System;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.DlgCustomColorWithAlphaChannel
{
    internal delegate IntPtr CCHookProc(IntPtr hWnd, ushort msg, int wParam, int lParam);

    internal struct ChooseColor
    {
        public int lStructSize;
        public IntPtr hwndOwner;
        public IntPtr hInstance;
        public uint rgbResult;
        public IntPtr lpCustColors;
        public int Flags;
        public IntPtr lCustData;
        public CCHookProc lpfnHook;
        public IntPtr lpTemplateName;
    }

    internal struct POINT
    {
        public int X;
        public int Y;
    }

    internal struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Inside this namespace, EventHandler resolves to this delegate rather than
    /// System.EventHandler.
    /// </summary>
    public delegate void EventHandler(object sender, EventArgs e);
}
