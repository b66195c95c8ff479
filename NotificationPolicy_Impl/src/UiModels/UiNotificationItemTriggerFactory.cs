/*
 * Creates a UI trigger by forwarding every argument to the full constructor. variableChanged
 * defaults to null, which gives a trigger whose setters notify no callback.
 */
using System;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;

namespace NotificationPolicy_Impl.UiModels
{
	public class UiNotificationItemTriggerFactory : IUiNotificationItemTriggerFactory
	{
        public IUiNotificationItemTrigger Create(
			NotificationTriggerType type,
			string sourceVariable,
			NotificationTriggerComparer comparer,
			string threshold,
			string threshold2,
			Action<string, string> variableChanged = null)
		{
	        return new UiNotificationItemTrigger(type, sourceVariable, comparer, threshold, threshold2, variableChanged);
        }
	}
}
