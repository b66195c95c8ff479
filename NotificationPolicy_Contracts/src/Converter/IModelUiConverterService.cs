/*
 * Converts between the stored notification model and its UI counterpart in both directions, either
 * for a whole model or for a single item. The model-to-UI direction needs an object pool, the
 * project item, a variable-changed action, a uint-to-IJetLevel lookup and the policy callback. The
 * UI-to-model direction takes only the UI object.
 */
using Solnolia.Common.Contracts.ObjectPool;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Delegates;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using System;

namespace NotificationPolicy_Contracts.Converter
{
    public interface IModelUiConverterService
    {
        /// <summary>
        /// Unlike the item overload, it also takes setModifiedTrueAction, which matches the
        /// SetModifiedTrue member of IUiNotificationModel.
        /// </summary>
        IUiNotificationModel ConvertModel2Ui(IObjectPool objectPool,
                                             INotificationModel model,
                                             Action setModifiedTrueAction,
                                             IJVProjectItem projectItem,
                                             Action<string, string> variableChanged,
                                             FuncWithOut<uint, IJetLevel, bool> tryGetIJetLevel,
                                             INotificationPolicyCallback callback);

        IUiNotificationItem ConvertItemModel2Ui(IObjectPool objectPool,
                                                INotificationItem item,
                                                IJVProjectItem projectItem,
                                                Action<string, string> variableChanged,
                                                FuncWithOut<uint, IJetLevel, bool> tryGetIJetLevel,
                                                INotificationPolicyCallback callback);

        /// <summary>
        /// The reverse direction takes no pool, project or lookup context.
        /// </summary>
        INotificationModel ConvertUi2Model(IUiNotificationModel uiModel);

        INotificationItem ConvertItemUi2Model(IUiNotificationItem uiItem);
    }
}
