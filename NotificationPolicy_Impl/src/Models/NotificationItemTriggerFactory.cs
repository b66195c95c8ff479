/*
 * Creates a stored trigger by forwarding all five arguments unchanged to the
 * NotificationItemTrigger constructor and returns it as the interface.
 */
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	public class NotificationItemTriggerFactory : INotificationItemTriggerFactory
	{
		public INotificationItemTrigger Create(NotificationTriggerType type,
			string sourceVariable,
			NotificationTriggerComparer comparer,
			string threshold,
			string threshold2)
		{
			return new NotificationItemTrigger(type, sourceVariable, comparer, threshold, threshold2);
		}
	}
}
