/*
 * Builds an INotificationPolicyCallback from the two delegates that it then exposes through its
 * read-only properties.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.Delegates;
using System;

namespace NotificationPolicy_Contracts.Callback
{
    public interface INotificationPolicyCallbackFactory
    {
        INotificationPolicyCallback Create(FuncWithOut<string, string, bool> getResourceTextValueTrimmedById,
                                           Func<IObjectPoolItem> getObjectPoolItemNull);
    }
}
