/*
 * Holds two delegates supplied at construction and hands them back unchanged through read-only
 * properties; the class itself never invokes either one.
 */
using Solnolia.Common.Contracts.ObjectPoolItems;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Delegates;
using System;

namespace NotificationPolicy_Impl.Callback
{
    class NotificationPolicyCallback : INotificationPolicyCallback
    {
        public NotificationPolicyCallback(FuncWithOut<string, string, bool> getResourceTextValueTrimmedById,
            Func<IObjectPoolItem> getObjectPoolItemNull)
        {
            GetResourceTextValueTrimmedById = getResourceTextValueTrimmedById;
            GetObjectPoolItemNull = getObjectPoolItemNull;
        }

        public FuncWithOut<string, string, bool> GetResourceTextValueTrimmedById { get; }
        /// <summary>
        /// ModelUiConverterService.ConvertItemModel2Ui calls this whenever an item ends up without
        /// a usable picture.
        /// </summary>
        public Func<IObjectPoolItem> GetObjectPoolItemNull { get; }
    }
}
