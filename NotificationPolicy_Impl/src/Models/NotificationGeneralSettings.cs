/*
 * Holds the general notification options as a data contract: whether a log file is written, its
 * name and delete time, and one JetColor each for alarms, warnings and informations. The factory
 * builds it through the constructor, and CreateDeepCopy produces an independent member copy for
 * editing.
 */
using System.Runtime.Serialization;
using Solnolia.Common.Contracts.Color;
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	[DataContract(Name = "General", Namespace = "")]
	public class NotificationGeneralSettings : INotificationGeneralSettings
	{
		[DataMember(Name = "LogFileEnabled", Order = 1)]
		public bool LogFileEnabled { get; set; }

		[DataMember(Name = "LogFileName", Order = 2)]
		public string LogFileName { get; set; }

		[DataMember(Name = "LogFileDeleteTime", Order = 3)]
		public int LogFileDeleteTime { get; set; }

		[DataMember(Name = "ColorAlarms", Order = 4)]
		public JetColor ColorAlarms { get; set; }

		[DataMember(Name = "ColorWarnings", Order = 5)]
		public JetColor ColorWarnings { get; set; }

		[DataMember(Name = "ColorInformations", Order = 6)]
		public JetColor ColorInformations { get; set; }

		/// <summary>
		/// DataContractSerializer does not run this constructor when it reads stored data, so
		/// members missing from a file are not filled from here.
		/// </summary>
		public NotificationGeneralSettings(bool logFileEnabled, string logFileName, int logFileDeleteTime, JetColor colorAlarms, JetColor colorWarnings, JetColor colorInformations)
		{
			LogFileEnabled = logFileEnabled;
			LogFileName = logFileName;
			LogFileDeleteTime = logFileDeleteTime;
			ColorAlarms = colorAlarms;
			ColorWarnings = colorWarnings;
			ColorInformations = colorInformations;
		}

		/// <summary>
		/// MemberwiseClone copies each field. The bool and int values are copied, and the strings
		/// can be shared because strings are immutable; the JetColor fields carry over whatever
		/// values they hold.
		/// </summary>
		public INotificationGeneralSettings CreateDeepCopy()
		{
			var clone = (INotificationGeneralSettings) this.MemberwiseClone();
			return clone;
		}
	}
}
