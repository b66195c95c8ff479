/*
 * Represents one trigger condition of a notification as a data contract: the trigger type, the
 * source variable, the comparer, and up to two threshold values stored as strings.
 */
using System.Runtime.Serialization;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	[DataContract(Name = "Trigger", Namespace = "")]
	public class NotificationItemTrigger : INotificationItemTrigger
	{
		[DataMember(Name = "Type", Order = 1)]
		public NotificationTriggerType Type { get; set; }

		[DataMember(Name = "SourceVariable", Order = 2)]
		public string SourceVariable { get; set; }

		[DataMember(Name = "Comparer", Order = 3)]
		public NotificationTriggerComparer Comparer { get; set; }

		[DataMember(Name = "Threshold", Order = 4)]
		public string Threshold { get; set; }

		[DataMember(Name = "Threshold2", Order = 5)]
		public string Threshold2 { get; set; }

		/// <summary>
		/// The defaults use empty strings rather than null, with the SourceValue type and the Equal
		/// comparer; the UI trigger's parameterless constructor uses null strings instead.
		/// </summary>
		public NotificationItemTrigger()
		{
			this.Type = NotificationTriggerType.SourceValue;
			this.SourceVariable = string.Empty;
			this.Comparer = NotificationTriggerComparer.Equal;
			this.Threshold = string.Empty;
			this.Threshold2 = string.Empty;
		}

		/// <summary>
		/// Stores the arguments as given, without checks.
		/// </summary>
		public NotificationItemTrigger(
			NotificationTriggerType type,
			string sourceVariable,
			NotificationTriggerComparer comparer,
			string threshold,
			string threshold2)
		{
			this.Type = type;
			this.SourceVariable = sourceVariable;
			this.Comparer = comparer;
			this.Threshold = threshold;
			this.Threshold2 = threshold2;
		}
	}
}
