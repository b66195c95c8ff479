/*
 * Loads, holds and saves the notification settings stored in one XML file in the project's
 * directory. The file keeps the dialog's fill, line and font attributes as object IDs. Reading
 * turns those IDs back into object pool items, and writing copies the current items' IDs into the
 * ID fields before serialising. SetNotificationSettings takes new settings, reports attribute
 * changes to the project and writes them at once. A read or set must come before
 * WriteNotificationSettings, which dereferences the stored settings.
 */
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.ViewModels;
using NotificationPolicy_Impl.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace NotificationPolicy_Impl.ViewModels
{
	public class VMNotificatonSettingsService : IVMNotificationSettingsService
	{
		private readonly IVMFileReadWriteService _fileService;

		private INotificationSettings _notificationSettings;

		private IJVProjectItem ProjectItem { get; set; }

		private IObjectPool ObjectPool { get; set; }

		public Action<Guid, bool> NotificationItemsSetReadOnlyAttributeEnableLogEntry { get; }

		private readonly Type[] _dataContractKnownTypes = { typeof(NotificationSettings), typeof(NotificationGeneralSettings), typeof(NotificationDialogSettings) };

		#region constructor and initialization

		public VMNotificatonSettingsService(IVMFileReadWriteService fileService, IJVProjectItem project, IObjectPool objectPool, Action<Guid, bool> notificationItemsSetReadOnlyAttributeEnableLogEntry)
		{
			this._fileService = fileService;
			this.ProjectItem = project;
			this.ObjectPool = objectPool;
			this.NotificationItemsSetReadOnlyAttributeEnableLogEntry = notificationItemsSetReadOnlyAttributeEnableLogEntry;
		}

		#endregion

		#region Public methods

		public void ReadNotificationSettings()
		{
			string notificationSettingsFilePath = this.GetSettingsFileName();

			// A missing or unreadable file falls back to freshly built defaults, so the stored
			// settings are never null after a read.
			INotificationSettings dataContractObject = this._fileService.ReadObjectFromFile<INotificationSettings>(notificationSettingsFilePath, _dataContractKnownTypes) ?? new NotificationSettings(this.GetDefaultGeneralSettings(), this.GetDefaultDialogSettings());
			// Load ObjectPoolItems trough the PreloadMethod because the Load of the ObjectPoolItems is called after the Load of the Projects. 
			try
			{
				// Each attribute is attached only if IsDefault is false for its ID, the pool holds
				// an item with that ID, and the item's type name contains the expected word;
				// otherwise the attribute stays as deserialised.
				if (!dataContractObject.DialogSettings.FillAttributeID.IsDefault())
				{
					var result = this.ObjectPool.GetInterfaceObjectPoolItemById(dataContractObject.DialogSettings.FillAttributeID);
					if (result != null)
					{
						if (result.TypeName.Contains("Fill"))
						{
							dataContractObject.DialogSettings.FillAttribute = (IFillStyleItem)result;
						}
					}
				}


				if (!dataContractObject.DialogSettings.LineAttributeID.IsDefault())
				{
					var result = this.ObjectPool.GetInterfaceObjectPoolItemById(dataContractObject.DialogSettings.LineAttributeID);
					if (result != null)
					{
						if (result.TypeName.Contains("Line"))
						{
							dataContractObject.DialogSettings.LineAttribute = (ILineStyleItem)result;
						}
					}
				}


				if (!dataContractObject.DialogSettings.FontAttributeID.IsDefault())
				{
					var result = this.ObjectPool.GetInterfaceObjectPoolItemById(dataContractObject.DialogSettings.FontAttributeID);
					if (result != null)
					{
						if (result.TypeName.Contains("Font"))
						{
							dataContractObject.DialogSettings.FontAttribute = (IFontItem)result;
						}
					}
				}
			}

			catch (Exception)
			{
			}

			// Exceptions from the lookups above are swallowed, so attributes already resolved
			// before a failure are kept.
			this._notificationSettings = dataContractObject;
		}

		public INotificationSettings GetNotificationSettings()
		{
			return this._notificationSettings;
		}

		/// <summary>
		/// Builds a new object on every call, so callers can change the result without affecting
		/// later defaults.
		/// </summary>
		public INotificationGeneralSettings GetDefaultGeneralSettings()
		{
			INotificationGeneralSettingsFactory notificationGeneralSettingsFactory = new NotificationGeneralSettingsFactory();
			return notificationGeneralSettingsFactory.Create(true, @"\systems\NotificationLog.csv", 30, new JetColor(207, 42, 39), new JetColor(191, 144, 0), new JetColor(204, 204, 204));
		}

		public INotificationDialogSettings GetDefaultDialogSettings()
		{
			INotificationDialogSettingsFactory notificationDialogSettingsFactory = new NotificationDialogSettingsFactory();
			return notificationDialogSettingsFactory.Create(new Size(400, 200), 0u, 0u, 0u, 100u, 0u, new Size(75, 75));
		}

		/// <summary>
		/// On the first call the whole argument is deep-copied; later calls keep the stored object
		/// and deep-copy only its two parts. The previous attribute items are captured before
		/// replacement so each can be reported alongside its new value. On the first call the
		/// previous items are null.
		/// </summary>
		public virtual void SetNotificationSettings(INotificationSettings notificationSettings)
		{
			IObjectPoolItem fillAttributeItem = null;

			IObjectPoolItem lineAttributeItem = null;

			IObjectPoolItem fontAttributeItem = null;		

		

			if (this._notificationSettings == null)
			{
				this._notificationSettings = notificationSettings.CreateDeepCopy();
			}
			else
			{
				fillAttributeItem = this._notificationSettings.DialogSettings.FillAttribute;
				lineAttributeItem = this._notificationSettings.DialogSettings.LineAttribute;
				fontAttributeItem = this._notificationSettings.DialogSettings.FontAttribute;

				//Keep the same object because it will be used in the JetTreeViewerEventHandler
				this._notificationSettings.GeneralSettings = notificationSettings.GeneralSettings.CreateDeepCopy();
				this._notificationSettings.DialogSettings = notificationSettings.DialogSettings.CreateDeepCopy();
			}
			
			//Send to the Project, that the ObjectPoolItem has been changed
			this.ProjectItem.NotificationPolicy_ObjectPoolItemReferenceChanged(notificationSettings.DialogSettings.FillAttribute, fillAttributeItem);
			this.ProjectItem.NotificationPolicy_ObjectPoolItemReferenceChanged(notificationSettings.DialogSettings.LineAttribute, lineAttributeItem);
			this.ProjectItem.NotificationPolicy_ObjectPoolItemReferenceChanged(notificationSettings.DialogSettings.FontAttribute, fontAttributeItem);

			this.WriteNotificationSettings();
		}

		public virtual void WriteNotificationSettings()
		{
			// Refreshes the ID fields from the attached items, with 0 when none is attached, so
			// the file holds IDs that ReadNotificationSettings can resolve again.
			this._notificationSettings.DialogSettings.FillAttributeID = this._notificationSettings.DialogSettings.FillAttribute != null ? this._notificationSettings.DialogSettings.FillAttribute.ObjectId : 0;
			this._notificationSettings.DialogSettings.LineAttributeID = this._notificationSettings.DialogSettings.LineAttribute != null ? this._notificationSettings.DialogSettings.LineAttribute.ObjectId : 0;
			this._notificationSettings.DialogSettings.FontAttributeID = this._notificationSettings.DialogSettings.FontAttribute != null ? this._notificationSettings.DialogSettings.FontAttribute.ObjectId : 0;


			var fileName = this.GetSettingsFileName();

			this._fileService.WriteObjectToFile(this._notificationSettings, fileName, _dataContractKnownTypes);
		}

		private string GetSettingsFileName()
		{
			// The file name ignores the project item, so every item of a project shares
			// proj\Notifications.xml when the project path is proj\Plant.prj.
			return $"{Path.GetDirectoryName(this.ProjectItem.ProjectPath)}\\Notifications.xml";
		}

		/// <summary>
		/// Null-safe at each level: before any settings exist it returns an empty list, and
		/// otherwise up to three items.
		/// </summary>
		public List<IObjectPoolItem> GetReferencedObjectPoolItems()
		{
			var resultList = new List<IObjectPoolItem>();

			if (this._notificationSettings?.DialogSettings?.FillAttribute != null)
			{
				resultList.Add(this._notificationSettings.DialogSettings.FillAttribute);
			}

			if (this._notificationSettings?.DialogSettings?.LineAttribute != null)
			{
				resultList.Add(this._notificationSettings.DialogSettings.LineAttribute);
			}

			if (this._notificationSettings?.DialogSettings?.FontAttribute != null)
			{
				resultList.Add(this._notificationSettings.DialogSettings.FontAttribute);
			}

			return resultList;
		}

		#endregion
	}
}
