/*
 * Deep-copyable UI counterpart of INotificationItem. It holds resolved objects, a picture item and
 * an IJetLevel, where the stored model holds uint ids. It also exposes the owning project item and
 * read-only display texts.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;
using System;
using System.Collections.Generic;

namespace NotificationPolicy_Contracts.UiModels
{
    public interface IUiNotificationItem : ITypedCloneable<IUiNotificationItem>
    {
        Guid ID { get; set; }

        string NameResourceId { get; set; }

        string Name { get; set; }

        NotificationType Type { get; set; }

        string DescriptionResourceId { get; set; }

        string Description { get; set; }

        string ModuleResourceId { get; set; }

        string Module { get; set; }

        IObjectPoolItem Picture { get; set; }

        bool Active { get; set; }

        uint Delay { get; set; }

        IJetLevel AcknowledgeUserLevel { get; set; }

        IList<IUiNotificationItemTrigger> TriggerItems { get; set; }

        bool EnableLogEntry { get; set; }
        
        /// <summary>
        /// Read-only here, but supplied through the factory together with a policy callback that
        /// this interface does not expose.
        /// </summary>
        IJVProjectItem ProjectItem { get; }

        string NameDisplay { get; }

        string DescriptionDisplay { get; }

        string ModuleDisplay { get; }

        string TypeDisplay { get; }

        void UpdateResourceValues();
    }
}
