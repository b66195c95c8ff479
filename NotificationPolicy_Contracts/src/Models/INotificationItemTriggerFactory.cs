/*
 * Creates a stored trigger from one argument per property, in declaration order; the thresholds
 * stay strings.
 */
namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationItemTriggerFactory
    {
        INotificationItemTrigger Create(NotificationTriggerType type,
                                        string sourceVariable,
                                        NotificationTriggerComparer comparer,
                                        string threshold,
                                        string threshold2);
    }
}
