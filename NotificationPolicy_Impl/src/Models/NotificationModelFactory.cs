/*
 * Returns a new, empty notification model each time it is called.
 */
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
    public class NotificationModelFactory : INotificationModelFactory
    {
        public INotificationModel Create()
        {
            return new NotificationModel();
        }
    }
}
