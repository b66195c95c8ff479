/*
 * Root of the compiled items output, serialized as NotificationsPolicy with a Notifications list
 * that starts empty and receives only the items that passed validation.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

[DataContract(Name = "NotificationsPolicy", Namespace = "")]
public class NPRuntimeModel : INPRuntimeModel
{
    [DataMember(Name = "Notifications")]
    public IList<INPRuntimeItem> Items { get; set; }

    public NPRuntimeModel()
    {
        Items = new List<INPRuntimeItem>();
    }
}
