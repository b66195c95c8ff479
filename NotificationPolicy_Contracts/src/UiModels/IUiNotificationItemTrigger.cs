/*
 * Deep-copyable UI trigger that mirrors the five properties of INotificationItemTrigger, with the
 * same types.
 */
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Contracts.UiModels
{
    public interface IUiNotificationItemTrigger : ITypedCloneable<IUiNotificationItemTrigger>
    {
        NotificationTriggerType Type { get; set; }

        string SourceVariable { get; set; }

        NotificationTriggerComparer Comparer { get; set; }

        string Threshold { get; set; }

        string Threshold2 { get; set; }
    }
}
