/*
 * Creates general settings from one argument per settable property, in the same order as
 * INotificationGeneralSettings declares them.
 */
using Solnolia.Common.Contracts.Color;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationGeneralSettingsFactory
    {
        INotificationGeneralSettings Create(bool logFileEnabled,
                                            string logFileName,
                                            int logFileDeleteTime,
                                            JetColor colorAlarms,
                                            JetColor colorWarnings,
                                            JetColor colorInformations);
    }
}
