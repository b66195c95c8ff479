/*
 * Deep-copyable container that joins the general and dialog settings, each of which is
 * deep-copyable itself.
 */
using NotificationPolicy_Contracts.Cloneable;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationSettings : ITypedCloneable<INotificationSettings>
    {
        INotificationGeneralSettings GeneralSettings { get; set; }

        INotificationDialogSettings DialogSettings { get; set; }
    }
}
