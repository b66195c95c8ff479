/*
 * Editable, bindable form of one notification for the UI. Every setter raises PropertyChanged, and
 * setters whose value feeds a derived display property also raise an event for that property. The
 * display properties look up name, description and module through the policy callback's resource
 * lookup and fall back to the literal text; the type goes through a per-instance converter.
 * Changing the picture reports the new and old pool items to the project item. The project item
 * and the callback come only from the full constructor and cannot change afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.Resources;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Cloneable;
using NotificationPolicy_Contracts.Converter;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;

namespace NotificationPolicy_Impl.UiModels
{
	public class UiNotificationItem : IUiNotificationItem
	{
		public Guid ID
		{
			get { return _id; }
			set
			{
				_id = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Also raises events for Name and NameDisplay, so views bound to either one re-read it
		/// when the resource ID changes; the description and module resource IDs follow the same
		/// pattern.
		/// </summary>
		public string NameResourceId
		{
			get { return _nameResourceId; }
			set
			{
				_nameResourceId = value;
				OnPropertyChanged();
				OnPropertyChanged("Name");
				OnPropertyChanged("NameDisplay");
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged();
				OnPropertyChanged("NameDisplay");
			}
		}

		public NotificationType Type
		{
			get { return _type; }
			set
			{
				_type = value; 
				OnPropertyChanged();
				OnPropertyChanged("TypeDisplay");
			}
		}

		public string DescriptionResourceId
		{
			get { return _descriptionResourceId; }
			set
			{
				_descriptionResourceId = value; 
				OnPropertyChanged();
				OnPropertyChanged("Description");
				OnPropertyChanged("DescriptionDisplay");
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				OnPropertyChanged();
				OnPropertyChanged("DescriptionDisplay");
			}
		}

		public string ModuleResourceId
		{
			get { return _moduleResourceId; }
			set
			{
				_moduleResourceId = value; 
				OnPropertyChanged();
				OnPropertyChanged("Module");
				OnPropertyChanged("ModuleDisplay");
			}
		}

		public string Module
		{
			get { return _module; }
			set
			{
				_module = value;
				OnPropertyChanged();
				OnPropertyChanged("ModuleDisplay");
			}
		}

		public IObjectPoolItem Picture
		{
			get { return _picture; }
			set
			{
				// Only a real change is reported, with the new item first and the old one second,
				// and the report happens before _picture is updated. When there is no project
				// item, as after the parameterless constructor, no report is made.
				if (!Equals(_picture, value))
				{
					ProjectItem?.NotificationPolicy_ObjectPoolItemReferenceChanged(value,_picture);
				}
				_picture = value; 
				OnPropertyChanged();
			}
		}

		public bool Active
		{
			get { return _active; }
			set
			{
				_active = value; 
				OnPropertyChanged();
			}
		}

		public uint Delay
		{
			get { return _delay; }
			set
			{
				_delay = value; 
				OnPropertyChanged();
			}
		}

		public IJetLevel AcknowledgeUserLevel
		{
			get { return _ackUserLevel; }
			set
			{
				_ackUserLevel = value;
				OnPropertyChanged();
			}
		}

		public IList<IUiNotificationItemTrigger> TriggerItems
		{
			get { return _triggerItems; }
			set
			{
				_triggerItems = value; 
				OnPropertyChanged();
			}
		}

		public bool EnableLogEntry
		{
			get { return _enableLogEntry; }
			set
			{
				_enableLogEntry = value; 
				OnPropertyChanged();
			}
		}
		
		public IJVProjectItem ProjectItem => _projectItem;

		/// <summary>
		/// If the callback finds trimmed text for the resource ID, that text is shown; otherwise
		/// the literal Name is shown. For example, when the lookup returns false for an item whose
		/// Name is "Pump", this returns "Pump". Reading it needs _callback, which only the full
		/// constructor sets.
		/// </summary>
		public string NameDisplay =>
			_callback.GetResourceTextValueTrimmedById(NameResourceId, out var resourceName)
				? resourceName
				: Name;

		public string DescriptionDisplay =>
			_callback.GetResourceTextValueTrimmedById(DescriptionResourceId, out var resourceDescription)
				? resourceDescription
				: Description;

		public string ModuleDisplay =>
			_callback.GetResourceTextValueTrimmedById(ModuleResourceId, out var resourceModule)
				? resourceModule
				: Module;

		/// <summary>
		/// Recomputed on every read from the current Type and project item.
		/// </summary>
		public string TypeDisplay => _typeConverter.GetTypeDisplayValue(Type, ProjectItem);

		/// <summary>
		/// One converter per item, built for the NotificationType enum.
		/// </summary>
		private readonly NotificationTypeToViewConverter _typeConverter =
			new NotificationTypeToViewConverter(typeof(NotificationType));

		/// <summary>
		/// Defaults for a new UI entry. No project item or callback is set, so the display
		/// properties have no callback to query, and the events raised here have no subscribers
		/// yet.
		/// </summary>
		public UiNotificationItem()
		{
			ID = Guid.NewGuid();
			NameResourceId = ResXML.RESOURCE_NULL_NONE;
			Name = "";
			Type = NotificationType.Alarm;
			DescriptionResourceId = ResXML.RESOURCE_NULL_NONE;
			Description = "";
			ModuleResourceId = ResXML.RESOURCE_NULL_NONE;
			Module = "";
			Picture = null;
			Active = false;
			Delay = 0;
			AcknowledgeUserLevel = null;
			TriggerItems = null;
			EnableLogEntry = false;
		}

		public UiNotificationItem(
			Guid id,
			string nameResourceId, 
			string name, 
			NotificationType type,
			string descriptionResourceId,
			string description,
			string moduleResourceId,
			string module,
			IObjectPoolItem picture,
			bool active,
			uint delay,
			IJetLevel ackUserLevel,
			IList<IUiNotificationItemTrigger> triggerItems,
			bool enableLogEntry,
			IJVProjectItem projectItem,
			INotificationPolicyCallback callback
		) {
			ID = id;
			NameResourceId = nameResourceId;
			Name = name;
			Type = type;
			DescriptionResourceId = descriptionResourceId;
			Description = description;
			ModuleResourceId = moduleResourceId;
			Module = module;
			// ProjectItem is still null at this point because _projectItem is assigned below, so
			// the initial picture is not reported to the project item.
			Picture = picture;
			Active = active;
			Delay = delay;
			AcknowledgeUserLevel = ackUserLevel;
			TriggerItems = triggerItems;
			EnableLogEntry = enableLogEntry;
			_projectItem = projectItem;
			_callback = callback;
		}

		/// <summary>
		/// Raises change events for all four display properties so bound views read them again, for
		/// example after resource texts change, because none of these values is cached.
		/// </summary>
		public void UpdateResourceValues()
		{
			OnPropertyChanged("NameDisplay");
			OnPropertyChanged("TypeDisplay");
			OnPropertyChanged("DescriptionDisplay");
			OnPropertyChanged("ModuleDisplay");

		}

		/// <summary>
		/// CallerMemberName supplies the calling property's name, so setters call this without an
		/// argument.
		/// </summary>
		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// MemberwiseClone shares the picture, acknowledgement level, project item and callback
		/// with the original. Only the trigger list is rebuilt, as a new List of trigger copies,
		/// and a null list stays null.
		/// </summary>
		public IUiNotificationItem CreateDeepCopy()
		{
			var clone = (IUiNotificationItem) this.MemberwiseClone();

			clone.TriggerItems = TriggerItems?.Select(triggerItem => triggerItem.CreateDeepCopy()).ToList();

			return clone;
		}

		private Guid _id;
		private string _nameResourceId;
		private string _name;
		private NotificationType _type;
		private string _descriptionResourceId;
		private string _description;
		private string _moduleResourceId;
		private string _module;
		private IObjectPoolItem _picture;
		private bool _active;
		private IJetLevel _ackUserLevel;
		private uint _delay;
		private IList<IUiNotificationItemTrigger> _triggerItems;
		private bool _enableLogEntry;

		private readonly IJVProjectItem _projectItem;
		private readonly INotificationPolicyCallback _callback;
	}
}
