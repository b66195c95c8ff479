/*
 * Creates general settings by forwarding all six arguments unchanged to the
 * NotificationGeneralSettings constructor and returns the result as the interface, without
 * checking them.
 */
using Solnolia.Common.Contracts.Color;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	public class NotificationGeneralSettingsFactory : INotificationGeneralSettingsFactory
	{
		public INotificationGeneralSettings Create(bool logFileEnabled, string logFileName, int logFileDeleteTime, JetColor colorAlarms, JetColor colorWarnings, JetColor colorInformations)
		{
			return new NotificationGeneralSettings(logFileEnabled, logFileName, logFileDeleteTime, colorAlarms, colorWarnings, colorInformations);
		}
	}
}
