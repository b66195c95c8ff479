using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.MessageLogger
{
    /// <summary>
    /// COM interface of MessageLoggerCtrl; the host only creates and docks the control.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMessageLoggerCtrl
    {
    }
}
