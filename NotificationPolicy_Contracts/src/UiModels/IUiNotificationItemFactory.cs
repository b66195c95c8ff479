/*
 * Creates a UI notification item from resolved values plus the project item and the policy
 * callback.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Models;
using System;
using System.Collections.Generic;

namespace NotificationPolicy_Contracts.UiModels
{
    public interface IUiNotificationItemFactory
    {
        /// <summary>
        /// Takes one argument per settable property, plus the read-only ProjectItem and a callback
        /// that IUiNotificationItem does not expose. As in INotificationItemFactory, delay comes
        /// before ackUserLevel. The triggers passed in are already UI triggers.
        /// </summary>
        IUiNotificationItem Create(Guid id,
                                   string nameResourceId,
                                   string name,
                                   NotificationType type,
                                   string descriptionResourceId,
                                   string description,
                                   string moduleResourceId,
                                   string module,
                                   IObjectPoolItem picture,
                                   bool active,
                                   uint delay,
                                   IJetLevel ackUserLevel,
                                   IList<IUiNotificationItemTrigger> triggerItems,
                                   bool enableLogEntry,
                                   IJVProjectItem projectItem,
                                   INotificationPolicyCallback callback);
    }
}
