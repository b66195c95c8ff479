/*
 * Creates a UI trigger from its five values; the optional two-string variableChanged action
 * defaults to null and has no matching property on the trigger.
 */
using NotificationPolicy_Contracts.Models;
using System;

namespace NotificationPolicy_Contracts.UiModels
{
    public interface IUiNotificationItemTriggerFactory
    {
        IUiNotificationItemTrigger Create(NotificationTriggerType type,
                                          string sourceVariable,
                                          NotificationTriggerComparer comparer,
                                          string threshold,
                                          string threshold2,
                                          Action<string, string> variableChanged = null);
    }
}
