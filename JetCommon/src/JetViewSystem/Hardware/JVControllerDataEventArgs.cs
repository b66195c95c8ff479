/*
 * Event arguments carrying a single boolean Result, which starts false and is set by whoever
 * handles the event.
 */
#region Using Directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace Solnolia.Common.JetViewSystem.Hardware
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class JVControllerDataEventArgs : EventArgs
    {
        public JVControllerDataEventArgs(): base()
        {
            Result = false;
        }
        public bool Result { get; set; }
    }
}
