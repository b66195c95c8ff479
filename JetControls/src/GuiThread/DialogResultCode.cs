/*
 * Values match the Win32 dialog and message box return IDs, from IDOK = 1 to IDHELP = 9.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.GuiThread
{
    [ComVisible(false)]
    public enum DialogResultCode
    {
        IDOK = 1,
        IDCANCEL = 2,
        IDABORT = 3,
        IDRETRY = 4,
        IDIGNORE = 5,
        IDYES = 6,
        IDNO = 7,
        IDCLOSE = 8,
        IDHELP = 9
    }
}
