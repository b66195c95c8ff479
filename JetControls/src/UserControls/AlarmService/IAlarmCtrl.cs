/*
 * A pair of COM dual interfaces: the control receives its sink through SetSink, and the sink takes
 * EditMacro calls carrying a native pointer and an event parameter string.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.AlarmService
{
    [ComVisible(true), Guid("9FAC26EB-EF33-48FC-8BDA-2D4ED7CDFB86")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAlarmCtrl
    {
        void SetSink(IAlarmCtrlSink sink);
    }

    [ComVisible(true), Guid("0CABD612-74EA-4759-9F20-1BCFDB8590AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAlarmCtrlSink
    {
        void EditMacro(IntPtr nativeMacroPtr, string eventParams);
    }
}
