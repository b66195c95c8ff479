/*
 * Builds the callback from the two host delegates; the concrete class has no access modifier and
 * so is internal, leaving this factory's interface as the way for other assemblies to create it.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Delegates;
using NotificationPolicy_Impl.Callback;
using System;

namespace NotificationPolicy_Impl.Callback
{
    public class NotificationPolicyCallbackFactory : INotificationPolicyCallbackFactory
    {
        public INotificationPolicyCallback Create
            (FuncWithOut<string, string, bool> getResourceTextValueTrimmedById,
            Func<IObjectPoolItem> getObjectPoolItemNull)
        {
            // Each call returns a new instance, with nothing cached and neither delegate checked.
            return new NotificationPolicyCallback(getResourceTextValueTrimmedById, getObjectPoolItemNull);
        }
    }
}
