/*
 * A form wrapper exposing its Form, a kind value and HWND creation. Through this interface GetType
 * returns ApplicationBaseFormTypes, not object.GetType.
 */
using System;
using System.Windows.Forms;

namespace Solnolia.Controls.GuiThread
{
	[System.Runtime.InteropServices.ComVisible(false)]
    public interface IJVApplicationBaseForm : IDisposable
    {
        Form GetWindowsForm();
        ApplicationBaseFormTypes GetType();
        IntPtr CreateHWND(bool show);
        bool SendUnhandledShortcutsToParent { get; set; }

        event Action DoUserWorkEvent;
    }
}
