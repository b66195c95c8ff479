/*
 * Creates a UI model from its context values; Items is not a parameter, only a settable property
 * of the result.
 */
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using System;

namespace NotificationPolicy_Contracts.UiModels
{
    public interface IUiNotificationModelFactory
    {
        IUiNotificationModel Create(Action setModifiedTrueAction,
                                    IJVProjectItem projectItem,
                                    Action<string, string> variableChanged,
                                    INotificationPolicyCallback callback);
    }
}
