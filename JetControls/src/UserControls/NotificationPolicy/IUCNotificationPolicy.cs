using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.NotificationPolicy
{
    /// <summary>
    /// COM interface of UCNotificationPolicy; the host only creates and docks the control.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUCNotificationPolicy
    {
    }
}
