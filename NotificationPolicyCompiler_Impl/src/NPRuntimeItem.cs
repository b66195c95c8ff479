/*
 * Runtime form of one notification item, serialized under the element name Notification with its
 * members in the given Order. The constructor copies the display and behaviour fields from a
 * source item. The three resource ids start at 0 and NPItemsCompiler.ValidateItem sets them once
 * the validator resolves them. TriggerItems starts empty and ValidateTrigger fills it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NotificationPolicy_Contracts.Models;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

[DataContract(Name = "Notification", Namespace = "")]
public class NPRuntimeItem : INPRuntimeItem
{
    [DataMember(Name = "RID", Order = 1)]
    public Guid RID { get; set; }

    [DataMember(Name = "NameResourceId", Order = 2)]
    public int NameResourceId { get; set; }

    [DataMember(Name = "Name", Order = 3)]
    public string? Name { get; set; }

    [DataMember(Name = "Type", Order = 4)]
    public NotificationType Type { get; set; }

    [DataMember(Name = "DescriptionResourceId", Order = 5)]
    public int DescriptionResourceId { get; set; }

    [DataMember(Name = "Description", Order = 6)]
    public string? Description { get; set; }

    [DataMember(Name = "ModuleResourceId", Order = 7)]
    public int ModuleResourceId { get; set; }

    [DataMember(Name = "Module", Order = 8)]
    public string? Module { get; set; }

    [DataMember(Name = "PictureID", Order = 9)]
    public uint PictureID { get; set; }

    [DataMember(Name = "Active", Order = 10)]
    public bool Active { get; set; }

    [DataMember(Name = "Delay", Order = 11)]
    public uint Delay { get; set; }

    [DataMember(Name = "AckUserLevel", Order = 13)]
    public uint AckUserLevel { get; set; }

    [DataMember(Name = "EnableLogEntry", Order = 13)]
    public bool EnableLogEntry { get; set; }

    [DataMember(Name = "Triggers", Order = 14)]
    public IList<INPRuntimeItemTrigger> TriggerItems { get; set; }


    /// <summary>
    /// With no source item the fields get neutral defaults: empty strings, Error type, inactive, no
    /// delay, and PictureID UInt32.MaxValue, which makes the items compiler skip icon checks.
    /// </summary>
    public NPRuntimeItem(INotificationItem? item = null)
    {
        if (item == null)
        {
            RID = Guid.Empty;
            NameResourceId = 0;
            Name = "";
            Type = NotificationType.Error;
            DescriptionResourceId = 0;
            Description = "";
            ModuleResourceId = 0;
            Module = "";
            PictureID = UInt32.MaxValue;
            Active = false;
            Delay = 0;
            AckUserLevel = 0;
            TriggerItems = new List<INPRuntimeItemTrigger>();
            EnableLogEntry = false;
        }
        else
        {
            // RID takes the source item's ID, so each runtime notification keeps the identity it
            // has in the jnp file.
            RID = item.ID;
            NameResourceId = 0;
            Name = item.Name;
            Type = item.Type;
            DescriptionResourceId = 0;
            Description = item.Description;
            ModuleResourceId = 0;
            Module = item.Module;
            PictureID = item.PictureID;
            Active = item.Active;
            Delay = item.Delay;
            AckUserLevel = item.AckUserLevel;
            // A new empty list is created instead of copying the source triggers, which must first
            // be resolved into dynamic values.
            TriggerItems = new List<INPRuntimeItemTrigger>();
            EnableLogEntry = item.EnableLogEntry;
        }
    }
}
