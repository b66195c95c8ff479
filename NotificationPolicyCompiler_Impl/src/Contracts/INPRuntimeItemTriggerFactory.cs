/*
 * Creates a runtime trigger from a notification item trigger plus three dynamic values: a main
 * value and two threshold values.
 */
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPRuntimeItemTriggerFactory
    {
        INPRuntimeItemTrigger Create(INotificationItemTrigger trigger, INPDynamicValue rtDynamicValue, INPDynamicValue rtThresholdDynamicValue, INPDynamicValue rtThreshold2DynamicValue);
    }
}
