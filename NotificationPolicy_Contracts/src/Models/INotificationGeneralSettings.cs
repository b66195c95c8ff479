/*
 * Deep-copyable general settings: a log-file switch, name and delete time, plus one JetColor for
 * each of the three notification types.
 */
using Solnolia.Common.Contracts.Color;
using NotificationPolicy_Contracts.Cloneable;

namespace NotificationPolicy_Contracts.Models
{
    public interface INotificationGeneralSettings: ITypedCloneable<INotificationGeneralSettings>
    {
        bool LogFileEnabled { get; set; }

        string LogFileName { get; set; }

        int LogFileDeleteTime { get; set; }

        JetColor ColorAlarms { get; set; }

        JetColor ColorWarnings { get; set; }

        JetColor ColorInformations { get; set; }
    }
}
