/*
 * Internal factory that builds an IPropertyUiNotificationItem around an IUiNotificationItem. It is
 * supplied with a trigger factory, a Guid-taking modified callback, a two-string variable-changed
 * callback, a log-disabled flag and a policy callback.
 */
using System;
using Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels;
using Solnolia.JetUserManagementDotNet;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.UiModels;

namespace Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels
{
    internal interface IPropertyUiNotificationItemFactory
    {
        IPropertyUiNotificationItem Create(
            IUiNotificationItem item,
            IUiNotificationItemTriggerFactory itemTriggerFactory,
            Action<Guid> setModifiedTrue, 
            Action<string, string> variableChanged,
            bool logFileDisabled,
            INotificationPolicyCallback callback
        );
    }
}
