/*
 * Builds a runtime trigger from a source trigger and its resolved dynamic values through the
 * NPRuntimeItemTrigger constructor, so the items compiler can receive a substitute factory. A null
 * trigger yields an empty trigger.
 */
using NotificationPolicy_Contracts.Models;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPRuntimeItemTriggerFactory : INPRuntimeItemTriggerFactory
{
    public INPRuntimeItemTrigger Create(INotificationItemTrigger? trigger,
                                        INPDynamicValue? rtDynamicValue,
                                        INPDynamicValue? rtThresholdDynamicValue,
                                        INPDynamicValue? rtThreshold2DynamicValue)
    {
        return new NPRuntimeItemTrigger(trigger, rtDynamicValue, rtThresholdDynamicValue,
            rtThreshold2DynamicValue);
    }
}
