/*
 * Describes one configured notification as a data contract: its identity, three texts that are
 * each paired with a resource ID, its type, picture ID, activation, delay, acknowledgement level,
 * trigger list and log flag. Each text is stored twice, as a resource ID and as a literal string,
 * so stored data keeps both. The parameterless constructor builds a new entry with a fresh Guid
 * and placeholder resource IDs. The full constructor copies the values given by a caller such as
 * the factory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Solnolia.Common.Contracts.Resources;
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicy_Impl.Models
{
	[DataContract(Name = "Notification", Namespace = "")]
	public class NotificationItem : INotificationItem
	{
		[DataMember(Name = "ID", Order = 1)]
		public Guid ID { get; set; }

		[DataMember(Name = "NameResourceId", Order = 2)]
		public string NameResourceId { get; set; }

		[DataMember(Name = "Name", Order = 3)]
		public string Name { get; set; }

		[DataMember(Name = "Type", Order = 4)]
		public NotificationType Type { get; set; }

		[DataMember(Name = "DescriptionResourceId", Order = 5)]
		public string DescriptionResourceId { get; set; }

		[DataMember(Name = "Description", Order = 6)]
		public string Description { get; set; }

		[DataMember(Name = "ModuleResourceId", Order = 7)]
		public string ModuleResourceId { get; set; }

		[DataMember(Name = "Module", Order = 8)]
		public string Module { get; set; }

		[DataMember(Name = "PictureID", Order = 9)]
		public uint PictureID { get; set; }

		[DataMember(Name = "Active", Order = 10)]
		public bool Active { get; set; }

		[DataMember(Name = "Delay", Order = 11)]
		public uint Delay { get; set; }

		[DataMember(Name = "AckUserLevel", Order = 12)]
		public uint AckUserLevel { get; set; }

		[DataMember(Name = "Triggers", Order = 13)]
		public IList<INotificationItemTrigger> TriggerItems { get; set; }

		[DataMember(Name = "EnableLogEntry", Order = 14)]
		public bool EnableLogEntry { get; set; }

		/// <summary>
		/// Defaults for a newly created entry: the resource IDs use ResXML.RESOURCE_NULL_NONE, the
		/// texts are empty, the type is Alarm and the item is inactive. EnableLogEntry is not
		/// assigned here and stays false. DataContractSerializer does not call this constructor, so
		/// these defaults never fill in members that a file leaves out.
		/// </summary>
		public NotificationItem()
		{
			// Each item created this way gets its own new Guid.
			ID = Guid.NewGuid();
			NameResourceId = ResXML.RESOURCE_NULL_NONE;
			Name = "";
			Type = NotificationType.Alarm;
			DescriptionResourceId = ResXML.RESOURCE_NULL_NONE;
			Description = "";
			ModuleResourceId = ResXML.RESOURCE_NULL_NONE;
			Module = "";
			PictureID = 0;
			Active = false;
			Delay = 0;
			AckUserLevel = 0;
			// Null rather than an empty list, so code that reads TriggerItems must handle a
			// missing trigger list.
			TriggerItems = null;
		}

		/// <summary>
		/// Stores every argument as given, including a null triggerItems list; the picture argument
		/// goes into PictureID.
		/// </summary>
		public NotificationItem(
			Guid id,
			string nameResourceId, 
			string name, 
			NotificationType type, 
			string descriptionResourceId, 
			string description,
			string moduleResourceId,
			string module,
			uint picture,
			bool active,
			uint delay,
			uint ackUserLevel,
			IList<INotificationItemTrigger> triggerItems,
			bool enableLogEntry)
		{
			this.ID = id;
			this.NameResourceId = nameResourceId;
			this.Name = name;
			this.Type = type;
			this.DescriptionResourceId = descriptionResourceId;
			this.Description = description;
			this.ModuleResourceId = moduleResourceId;
			this.Module = module;
			this.PictureID = picture;
			this.Active = active;
			this.Delay = delay;
			this.AckUserLevel = ackUserLevel;
			this.TriggerItems = triggerItems;
			this.EnableLogEntry = enableLogEntry;
		}
	}
}
