/*
 * Stored notification definition: resource ids next to literal texts, a type, the picture and
 * acknowledge level as plain uint ids, a delay, and a trigger list.
 */
using System;
using System.Collections.Generic;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationItem
    {
        Guid ID { get; set; }

        string NameResourceId { get; set; }

        string Name { get; set; }

        NotificationType Type { get; set; }

        string DescriptionResourceId { get; set; }

        string Description { get; set; }

        string ModuleResourceId { get; set; }

        string Module { get; set; }

        uint PictureID { get; set; }

        bool Active { get; set; }

        /// <summary>
        /// Stored as a uint here, whereas IUiNotificationItem holds a resolved IJetLevel.
        /// </summary>
        uint AckUserLevel { get; set; }

        uint Delay { get; set; }

        IList<INotificationItemTrigger> TriggerItems { get; set; }

        bool EnableLogEntry { get; set; }
    }
}
