/*
 * Builds UI notification items by handing every argument unchanged to the UiNotificationItem
 * constructor. Callers such as VMMain depend only on IUiNotificationItemFactory, so they never
 * name the concrete item class.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Delegates;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using System;
using System.Collections.Generic;

namespace NotificationPolicy_Impl.UiModels
{
    public class UiNotificationItemFactory : IUiNotificationItemFactory
    {
        /// <summary>
        /// No argument is checked or defaulted here. Null values reach the new item as given, as
        /// when VMMain passes a null user level, project item and callback while it has no model.
        /// </summary>
        public IUiNotificationItem Create(Guid id, string nameResourceId, string name, NotificationType type, string descriptionResourceId, string description, string moduleResourceId, string module, IObjectPoolItem picture, bool active, uint delay, IJetLevel ackUserLevel, IList<IUiNotificationItemTrigger> triggerItems, bool enableLogEntry, IJVProjectItem projectItem, INotificationPolicyCallback callback)
        {
            return new UiNotificationItem(id, nameResourceId, name, type, descriptionResourceId, description, moduleResourceId, module, picture, active, delay, ackUserLevel, triggerItems, enableLogEntry, projectItem, callback);
        }
    }
}
