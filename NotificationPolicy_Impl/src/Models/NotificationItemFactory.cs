/*
 * Builds a NotificationItem by passing all fourteen arguments, in the same order, to its full
 * constructor and returns it as INotificationItem. No argument is checked, so null strings or a
 * null trigger list pass through unchanged, and the caller supplies the ID instead of getting a
 * new Guid.
 */
using System;
using System.Collections.Generic;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	public class NotificationItemFactory : INotificationItemFactory
	{
		public INotificationItem Create(
			Guid id, 
			string nameResourceId, 
			string name, 
			NotificationType type,
			string descriptionResourceId, 
			string description, 
			string moduleResourceId,
			string module, 
			uint pictureID, 
			bool active, 
			uint delay, 
			uint ackUserLevel, 
			IList<INotificationItemTrigger> triggerItems,
			bool enableLogEntry)
		{
			return new NotificationItem(id, nameResourceId, name, type, descriptionResourceId, description, moduleResourceId, module, pictureID, active, delay, ackUserLevel, triggerItems, enableLogEntry);
		}
	}
}
