/*
 * Converts a notification policy between its stored form and its editor form in both directions,
 * with injected factories at each level: model, item and trigger. ConvertModel2Ui builds the
 * editor model and passes each stored item through ConvertItemModel2Ui, which resolves the picture
 * from the object pool and the acknowledge level through the given lookup, and wires the change
 * handler and callback into items and triggers. ConvertUi2Model goes the other way through
 * ConvertItemUi2Model, dropping the handlers and reducing the picture and level objects to
 * numbers. Because the methods are virtual and the model-level methods call the item-level ones,
 * an override of an item method also changes whole-model conversion.
 */
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Converter;
using NotificationPolicy_Contracts.Delegates;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using System;
using System.Linq;

namespace NotificationPolicy_Impl.Converter
{
    public class ModelUiConverterService : IModelUiConverterService
    {
        /// <summary>
        /// The first three factories build stored models, items and triggers for the
        /// editor-to-stored direction; the last three build their editor counterparts.
        /// </summary>
        private readonly INotificationModelFactory _notificationModelFactory;
        private readonly INotificationItemFactory _notificationItemFactory;
        private readonly INotificationItemTriggerFactory _notificationItemTriggerFactory;
        private readonly IUiNotificationModelFactory _uiNotificationModelFactory;
        private readonly IUiNotificationItemFactory _uiNotificationItemFactory;
        private readonly IUiNotificationItemTriggerFactory _uiNotificationItemTriggerFactory;

        public ModelUiConverterService
            (INotificationModelFactory notificationModelFactory,
            INotificationItemFactory notificationItemFactory,
            INotificationItemTriggerFactory notificationItemTriggerFactory,
            IUiNotificationModelFactory uiNotificationModelFactory,
            IUiNotificationItemFactory uiNotificationItemFactory,
            IUiNotificationItemTriggerFactory uiNotificationItemTriggerFactory)
        {
            _notificationModelFactory = notificationModelFactory;
            _notificationItemFactory = notificationItemFactory;
            _notificationItemTriggerFactory = notificationItemTriggerFactory;
            _uiNotificationModelFactory = uiNotificationModelFactory;
            _uiNotificationItemFactory = uiNotificationItemFactory;
            _uiNotificationItemTriggerFactory = uiNotificationItemTriggerFactory;
        }

        public virtual IUiNotificationModel ConvertModel2Ui
            (IObjectPool objectPool,
            INotificationModel model,
            Action setModifiedTrueAction,
            IJVProjectItem projectItem,
            Action<string, string> variableChanged,
            FuncWithOut<uint, IJetLevel, bool> tryGetIJetLevel,
            INotificationPolicyCallback callback)
        {
            var uiModel = _uiNotificationModelFactory.Create(setModifiedTrueAction, projectItem, variableChanged, callback);

            // A null stored model yields an empty editor model. Items are converted once, so every
            // enumeration yields the same editor items.
            if (model != null)
                uiModel.Items = model.Items.Select(item => ConvertItemModel2Ui(objectPool, item, projectItem, variableChanged, tryGetIJetLevel, callback)).ToList();

            return uiModel;
        }

        public virtual IUiNotificationItem ConvertItemModel2Ui
            (IObjectPool objectPool,
            INotificationItem item,
            IJVProjectItem projectItem,
            Action<string, string> variableChanged,
            FuncWithOut<uint, IJetLevel, bool> tryGetIJetLevel,
            INotificationPolicyCallback callback)
        {
            IObjectPoolItem objectPoolItem = null;
            // uint.MaxValue means no picture, and ConvertItemUi2Model writes that same value for
            // an editor item without one, so such items round-trip unchanged.
            if (item.PictureID != uint.MaxValue)
            {
                // A failed lookup is swallowed and, like an entry whose TypeName is not "Image",
                // leaves the picture null so the fallback below applies.
                try
                {
                    var imageObject = objectPool.GetInterfaceObjectPoolItemById(item.PictureID);
                    if (imageObject?.TypeName == "Image")
                        objectPoolItem = imageObject;
                }
                catch (Exception)
                { }
            }

            // A missing, failed or non-image picture is replaced by the callback's placeholder.
            if (objectPoolItem == null)
                objectPoolItem = callback.GetObjectPoolItemNull();

            IJetLevel acknowlegeUserLevel = null;
            // When IsDefault reports the stored level as default, no lookup runs and the level
            // stays null. Otherwise a level that tryGetIJetLevel cannot find is replaced by the
            // project's guest level, so stored level 3 with no matching entry comes back as the
            // guest level.
            if (!item.AckUserLevel.IsDefault() && !tryGetIJetLevel(item.AckUserLevel, out acknowlegeUserLevel))
                acknowlegeUserLevel = projectItem.GetGuestIJetLevel();

            return _uiNotificationItemFactory.Create
                (item.ID,
                item.NameResourceId,
                item.Name,
                item.Type,
                item.DescriptionResourceId,
                item.Description,
                item.ModuleResourceId,
                item.Module,
                objectPoolItem,
                item.Active,
                item.Delay,
                acknowlegeUserLevel,
                item.TriggerItems.Select
                    (triggerItem => _uiNotificationItemTriggerFactory.Create
                    (triggerItem.Type, triggerItem.SourceVariable, triggerItem.Comparer, triggerItem.Threshold, triggerItem.Threshold2, variableChanged)).ToList(),
                item.EnableLogEntry,
                projectItem,
                callback);
        }

        public virtual INotificationModel ConvertUi2Model(IUiNotificationModel uiModel)
        {
            var model = _notificationModelFactory.Create();

            // This Select is not materialised, so each enumeration of model.Items calls
            // ConvertItemUi2Model again and reflects the editor list as it is at that moment.
            model.Items = uiModel.Items.Select(ConvertItemUi2Model);
            return model;
        }

        public virtual INotificationItem ConvertItemUi2Model(IUiNotificationItem uiItem)
        {
            // Only numeric ids of the picture and level are kept; the project item, handlers and
            // callback held by the editor item have no place in the stored item.
            return _notificationItemFactory.Create
                (uiItem.ID,
                uiItem.NameResourceId,
                uiItem.Name,
                uiItem.Type,
                uiItem.DescriptionResourceId,
                uiItem.Description,
                uiItem.ModuleResourceId,
                uiItem.Module,
                uiItem.Picture?.ObjectId ?? uint.MaxValue,
                uiItem.Active,
                uiItem.Delay,
                uiItem.AcknowledgeUserLevel?.Level ?? 0,
                uiItem.TriggerItems?.Select(triggerItem => _notificationItemTriggerFactory.Create(triggerItem.Type, triggerItem.SourceVariable, triggerItem.Comparer, triggerItem.Threshold, triggerItem.Threshold2)).ToList() ?? new System.Collections.Generic.List<INotificationItemTrigger>(),
                uiItem.EnableLogEntry);
        }
    }
}
