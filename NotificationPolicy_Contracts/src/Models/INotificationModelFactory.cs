/*
 * Parameterless factory for INotificationModel; items are assigned later through its settable
 * Items property.
 */
namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationModelFactory
    {
        INotificationModel Create();
    }
}
