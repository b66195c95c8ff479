/*
 * Hosts a trace logger control that fills the whole area and is anchored on all sides, and exposes
 * it through COM as IMessageLoggerCtrl.
 */
#region

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Solnolia.Controls.ViewClasses.Tracing;

#endregion

namespace Solnolia.Controls.UserControls.MessageLogger
{
    /// <summary> 
    /// Nachrichten anzeigen.
    /// </summary>
    [ProgId("JetControls.MessageLoggerCtrl")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("70ECA959-4950-4888-95DA-72FB9A26C3C5")]
    [ComVisible(true)]
    public partial class MessageLoggerCtrl : UserControl, IMessageLoggerCtrl
    {
        /// <summary> 
        /// Konstruktor.
        /// </summary>
        public MessageLoggerCtrl()
        {
            // Creates the trace logger child and sets its anchoring.
            InitializeComponent();
        }
    }
}
