/*
 * Exposes two delegates as read-only properties: a lookup taking a string and returning a string
 * through an out value, and a supplier of IObjectPoolItem.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.Delegates;
using System;

namespace NotificationPolicy_Contracts.Callback
{
    public interface INotificationPolicyCallback
    {
        FuncWithOut<string, string, bool> GetResourceTextValueTrimmedById { get; }

        Func<IObjectPoolItem> GetObjectPoolItemNull { get; }
    }
}
