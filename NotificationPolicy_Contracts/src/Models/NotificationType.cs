/*
 * Notification severity levels; Error is an alias for Alarm, with value 2.
 */
namespace NotificationPolicy_Contracts.Models
{
    public enum NotificationType
    {
        Information,

        Warning,

        Alarm,

        Error = Alarm
    }
}
