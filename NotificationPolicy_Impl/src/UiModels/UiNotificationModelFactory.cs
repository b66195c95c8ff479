/*
 * Creates a UI model by passing the modified-action, project item, variable callback and policy
 * callback unchanged to the UiNotificationModel constructor.
 */
using System;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.UiModels;

namespace NotificationPolicy_Impl.UiModels
{
	public class UiNotificationModelFactory : IUiNotificationModelFactory
	{
		public IUiNotificationModel Create(Action setModifiedTrueAction, IJVProjectItem projectItem, Action<string, string> variableChanged, INotificationPolicyCallback callback)
		{
			return new UiNotificationModel(setModifiedTrueAction, projectItem, variableChanged, callback);
		}
	}
}
