/*
 * Declares a COM interface that shows a .NET dialog chosen by type name under a native parent
 * handle and returns an int. The three overloads differ only in their extra argument: none, a raw
 * COM data pointer, or an item Guid.
 */
using System.Runtime.InteropServices;

namespace Solnolia.JVDotNetApplications.Dialogs.Base
{
    #region IDlgLoader

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1EEA77BC-17D9-40d4-BB81-3339258119CD")]
    public interface IDlgLoader
    {
        int CreateAndShowDotNetDialog(string dlgTypeName, System.IntPtr parentHwnd);
        int CreateAndShowDotNetDialogWithComDataPtr(string dlgTypeName, System.IntPtr parentHwnd, System.IntPtr comDataPtr);
        int CreateAndShowDotNetDialogWithItemGuid(string dlgTypeName, System.IntPtr parentHwnd, System.Guid itemGuid);
    }

    #endregion IDlgLoader
}
