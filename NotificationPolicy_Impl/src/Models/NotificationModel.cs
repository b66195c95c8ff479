/*
 * Root data contract for the stored notification list, written as NotificationsPolicy with the
 * items under Notifications. The constructor starts it with an empty list, so a new model's Items
 * is not null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	[DataContract(Name = "NotificationsPolicy", Namespace = "")]
	public class NotificationModel : INotificationModel
	{
		[DataMember(Name = "Notifications")]
		public IEnumerable<INotificationItem> Items { get; set; }

		public NotificationModel()
		{
			Items = new List<INotificationItem>();
		}
	}
}
