// Stands in for the native main window's sink of the alarm service editor (IAlarmCtrlSink, handed to JetControls's
// AlarmCtrl; that program is not in this repository): it records the calls and returns.
using System;
using System.Collections.Generic;
using Solnolia.Controls.UserControls.AlarmService;

namespace WorkspaceHost
{
    public class HostAlarmCtrlSink : IAlarmCtrlSink
    {
        /// <summary>The names of the calls the alarm editor made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        public void EditMacro(IntPtr nativeMacroPtr, string eventParams) { Calls.Add("EditMacro"); }
    }
}
