/*
 * Loads, holds and saves the notification item model of one project item. ReadNotificationItems
 * deserialises the item file, converts it to a UI model and wires callbacks for modification and
 * variable changes into that model. SetNotificationItems converts the UI model back and writes the
 * same file, refusing to overwrite a file that existed but could not be read. GetNotificationItems
 * and GetReferencedObjectPoolItems both use the UI model set by the last read, so a read must come
 * first.
 */
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Converter;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using NotificationPolicy_Contracts.ViewModels;
using NotificationPolicy_Impl.Models;
using System;
using System.Collections.Generic;
using System.IO;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Delegates;

namespace NotificationPolicy_Impl.ViewModels
{
	public class VMNotificationItemsService : IVMNotificationItemsService
	{
		private readonly IVMFileReadWriteService _fileService;
		private IUiNotificationModel _uiNotificationModel;
		private readonly IModelUiConverterService _modelUiConverter;
		private readonly Action<Guid> _setModifiedTrue;
		private readonly Func<string, uint> _getObjectIdWithVarString;
		private readonly FuncWithOut<uint, IJetLevel, bool> _tryGetIJetLevel;
		private readonly INotificationPolicyCallback _callback;
		/// <summary>
		/// Set only by ReadNotificationItems and kept until the next read; SetNotificationItems
		/// uses it to refuse an overwrite.
		/// </summary>
		private bool _itemsFileUnreadable;

		private IJVProjectItem ProjectItem { get; set; }

		private IObjectPool ObjectPool { get; set; }

		/// <summary>
		/// Concrete classes the serializer may create when reading or writing the interface-typed
		/// model.
		/// </summary>
		private readonly Type[] _dataContractKnownTypes = { typeof(NotificationModel), typeof(NotificationItem), typeof(NotificationItemTrigger) };

		#region constructor and initialization

		public VMNotificationItemsService(IVMFileReadWriteService fileService, IJVProjectItem project, IObjectPool objectPool, IModelUiConverterService modelUiConverter, Action<Guid> setModifiedTrue, Func<string, uint> getObjectIdWithVarString, FuncWithOut<uint, IJetLevel, bool> tryGetIJetLevel, INotificationPolicyCallback callback)
		{
			this._fileService = fileService;
			this.ProjectItem = project;
			this.ObjectPool = objectPool;
			this._modelUiConverter = modelUiConverter;
			this._setModifiedTrue = setModifiedTrue;
			this._getObjectIdWithVarString = getObjectIdWithVarString;
			this._tryGetIJetLevel = tryGetIJetLevel;
			_callback = callback;
		}

		#endregion

		#region Public methods

		public void ReadNotificationItems()
		{
			string notificationItemsFilePath = this.GetItemsFileName();
			// A missing or unreadable file gives an empty model instead of null; an unreadable one is
			// not overwritten by SetNotificationItems.
			INotificationModel model = this._fileService.ReadObjectFromFile<INotificationModel>(notificationItemsFilePath, _dataContractKnownTypes);
			// File.Exists tells a missing file, which is allowed, from a present file whose read
			// returned null.
			this._itemsFileUnreadable = model == null && File.Exists(notificationItemsFilePath);
			model = model ?? new NotificationModel();

			IUiNotificationModel uiModel = this._modelUiConverter.ConvertModel2Ui(this.ObjectPool, model, SetModifiedTrueAction, this.ProjectItem, this.VariableChanged, this._tryGetIJetLevel, this._callback);

			this._uiNotificationModel = uiModel;
		}

		/// <summary>
		/// Resolves the added and removed variable names to object IDs, with 0 for a blank name,
		/// and reports the change to the project only when the two IDs differ. A blank-for-blank
		/// change, or a swap between names with the same ID, reports nothing. An ID of 0 or
		/// uint.MaxValue is not looked up, so that side is passed as null.
		/// </summary>
		private void VariableChanged(string varAdded, string varRemoved)
		{
			uint objectIdAdded = 0;
			uint objectIdRemoved = 0;
			if (!string.IsNullOrWhiteSpace(varAdded))
			{
				objectIdAdded = this._getObjectIdWithVarString(varAdded);
			}

			if (!string.IsNullOrWhiteSpace(varRemoved))
			{
				objectIdRemoved = this._getObjectIdWithVarString(varRemoved);
			}

			if (objectIdAdded != objectIdRemoved)
			{
				IObjectPoolItem itemAdded = null;
				IObjectPoolItem itemRemoved = null;

				if (objectIdAdded != 0 && objectIdAdded != uint.MaxValue)
				{
					itemAdded = this.ProjectItem.ObjectPoolInterface.GetInterfaceObjectPoolItemById(objectIdAdded);
				}

				if (objectIdRemoved != 0 && objectIdRemoved != uint.MaxValue)
				{
					itemRemoved = this.ProjectItem.ObjectPoolInterface.GetInterfaceObjectPoolItemById(objectIdRemoved);
				}

				this.ProjectItem.NotificationPolicy_ObjectPoolItemReferenceChanged(itemAdded, itemRemoved);
			}
		}

		private void SetModifiedTrueAction()
		{
			this._setModifiedTrue(this.ProjectItem.Guid);
		}


		public IUiNotificationModel GetNotificationItems()
		{
			return this._uiNotificationModel;
		}

		public void SetNotificationItems()
		{
			// The UI model is converted before the overwrite guard, so a conversion failure throws
			// before the file is examined.
			INotificationModel model = this._modelUiConverter.ConvertUi2Model(this._uiNotificationModel);

			var fileName = this.GetItemsFileName();

			if (this._itemsFileUnreadable && File.Exists(fileName))
			{
				throw new IOException("The notification items could not be read from " + fileName + ", so it is not overwritten.");
			}

			if (!this._fileService.WriteObjectToFile(model, fileName, _dataContractKnownTypes))
			{
				throw new IOException("The notification items could not be written to " + fileName + ".");
			}
		}

		private string GetItemsFileName()
		{
			// Uses the project item's path with its extension replaced, for example Alarms.item
			// becomes Alarms.jnp; a path with no extension gets .jnp appended.
			return Path.ChangeExtension(this.ProjectItem.ItemPath, ".jnp");
		}

		/// <summary>
		/// Dereferences the UI model without a null check, so ReadNotificationItems must run first.
		/// Each trigger contributes up to three pool items, looked up in ObjectPool rather than
		/// ProjectItem.ObjectPoolInterface. Duplicates are kept.
		/// </summary>
		public List<IObjectPoolItem> GetReferencedObjectPoolItems()
		{
			var resultList = new List<IObjectPoolItem>();
			
			foreach (var ui in this._uiNotificationModel.Items)
			{
				// A picture is reported only when its pool type name is exactly Image.
				if (ui.Picture != null && ui.Picture.TypeName == "Image")
				{
					resultList.Add(ui.Picture);
				}

				if (ui.TriggerItems == null) { continue; }

				foreach (var trigger in ui.TriggerItems)
				{
					if (!string.IsNullOrWhiteSpace(trigger.SourceVariable))
					{
						var objectId = this._getObjectIdWithVarString(trigger.SourceVariable);
						// Zero and uint.MaxValue are not looked up, and IDs with no pool item are
						// skipped.
						if (objectId != 0 && objectId != uint.MaxValue)
						{
							var item = this.ObjectPool.GetInterfaceObjectPoolItemById(objectId);
							if (item != null)
							{
								resultList.Add(item);
							}
						}
					}

					if (!string.IsNullOrWhiteSpace(trigger.Threshold))
					{
						var objectId = this._getObjectIdWithVarString(trigger.Threshold);
						if (objectId != 0 && objectId != uint.MaxValue)
						{
							var item = this.ObjectPool.GetInterfaceObjectPoolItemById(objectId);
							if (item != null)
							{
								resultList.Add(item);
							}
						}
					}

					if (!string.IsNullOrWhiteSpace(trigger.Threshold2))
					{
						var objectId = this._getObjectIdWithVarString(trigger.Threshold2);
						if (objectId != 0 && objectId != uint.MaxValue)
						{
							var item = this.ObjectPool.GetInterfaceObjectPoolItemById(objectId);
							if (item != null)
							{
								resultList.Add(item);
							}
						}
					}
				}
			}

			return resultList;
		}

		#endregion
	}
}
