/*
 * Groups the general and dialog settings into one data contract, writing General first and Dialog
 * second, and copies both as a unit.
 */
using System.Runtime.Serialization;
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	[DataContract(Name = "NotificationSettings", Namespace = "")]
	public class NotificationSettings : INotificationSettings
	{
		public NotificationSettings(INotificationGeneralSettings generalSettings, INotificationDialogSettings dialogSettings)
		{
			GeneralSettings = generalSettings;
			DialogSettings = dialogSettings;
		}

		[DataMember(Name = "General", Order = 1)]
		public INotificationGeneralSettings GeneralSettings { get; set; }
		
		[DataMember(Name = "Dialog", Order = 2)]
		public INotificationDialogSettings DialogSettings { get; set; }

		/// <summary>
		/// Clones this object, then replaces both references with each part's own CreateDeepCopy,
		/// so the copy does not share the settings objects. Both parts must be non-null, or the
		/// call throws NullReferenceException.
		/// </summary>
		public INotificationSettings CreateDeepCopy()
		{
			var clone = (INotificationSettings) this.MemberwiseClone();
			clone.GeneralSettings = GeneralSettings.CreateDeepCopy();
			clone.DialogSettings = DialogSettings.CreateDeepCopy();
			return clone;
		}
	}
}
