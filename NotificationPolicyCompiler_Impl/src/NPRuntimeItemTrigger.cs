/*
 * Runtime form of one trigger, serialized under the element name Trigger. It pairs the source
 * trigger's type and comparer with the dynamic values resolved for its source variable and
 * thresholds.
 */
using System.Runtime.Serialization;
using NotificationPolicy_Contracts.Models;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

[DataContract(Name = "Trigger", Namespace = "")]
public class NPRuntimeItemTrigger : INPRuntimeItemTrigger
{
    [DataMember(Name = "Type", Order = 1)]
    public NotificationTriggerType Type { get; set; }

    [DataMember(Name = "SourceVariable", Order = 2)]
    public INPDynamicValue? SourceVariable { get; set; }

    [DataMember(Name = "Comparer", Order = 3)]
    public NotificationTriggerComparer Comparer { get; set; }

    [DataMember(Name = "Threshold", Order = 4)]
    public INPDynamicValue? Threshold { get; set; }

    [DataMember(Name = "Threshold2", Order = 5)]
    public INPDynamicValue? Threshold2 { get; set; }


    public NPRuntimeItemTrigger()
    {
        Type = 0;
        SourceVariable = null;
        Comparer = 0;
        Threshold = null;
        Threshold2 = null;
    }

    /// <summary>
    /// When trigger is null every field stays 0 or null and the given dynamic values are ignored.
    /// Otherwise the values are stored as given, with Threshold2 null when no second threshold was
    /// configured.
    /// </summary>
    public NPRuntimeItemTrigger(INotificationItemTrigger? trigger,
                                INPDynamicValue? rtDynamicValue,
                                INPDynamicValue? rtThresholdDynamicValue,
                                INPDynamicValue? rtThreshold2DynamicValue)
    {
        Type = trigger != null ? trigger.Type : 0;
        SourceVariable = trigger != null ? rtDynamicValue : null;
        Comparer = trigger != null ? trigger.Comparer : 0;
        Threshold = trigger != null ? rtThresholdDynamicValue : null;
        Threshold2 = trigger != null ? rtThreshold2DynamicValue : null;
    }
}
