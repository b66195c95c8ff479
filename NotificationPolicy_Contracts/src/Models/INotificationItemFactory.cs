/*
 * Creates a stored notification item from one argument per property.
 */
using System;
using System.Collections.Generic;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationItemFactory
    {
        /// <summary>
        /// Here delay comes before ackUserLevel, the reverse of INotificationItem's order; both are
        /// uint, so swapped arguments still compile.
        /// </summary>
        INotificationItem Create(Guid id,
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
                                 bool enableLogEntry);
    }
}
