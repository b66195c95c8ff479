/*
 * Stored trigger condition: trigger type, source variable name, comparer and two thresholds kept
 * as strings.
 */
namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationItemTrigger
    {
        NotificationTriggerType Type { get; set; }

        string SourceVariable { get; set; }

        NotificationTriggerComparer Comparer { get; set; }

        string Threshold { get; set; }

        string Threshold2 { get; set; }
    }
}
