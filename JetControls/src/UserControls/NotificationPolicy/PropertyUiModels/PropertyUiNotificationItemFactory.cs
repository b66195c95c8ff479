/*
 * Creates PropertyUiNotificationItem instances behind the factory interface. It passes every
 * argument straight to the constructor, so the trigger set-up and attribute set-up run inside
 * Create.
 */
using System;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.UiModels;

namespace Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels
{
  /// <inheritdoc />
  public class PropertyUiNotificationItemFactory : IPropertyUiNotificationItemFactory
  {
    /// <inheritdoc />
    public IPropertyUiNotificationItem Create(IUiNotificationItem model, IUiNotificationItemTriggerFactory itemTriggerFactory, Action<Guid> setModifiedTrue, Action<string, string> variableChanged, bool logFileDisabled, INotificationPolicyCallback callback)
    {
      return new PropertyUiNotificationItem(model, itemTriggerFactory, setModifiedTrue, variableChanged, logFileDisabled, callback);
    }
  }
}
