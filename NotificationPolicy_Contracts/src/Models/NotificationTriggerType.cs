namespace NotificationPolicy_Contracts.Models
{
    public enum NotificationTriggerType
    {
        /// <summary>
        /// Default value when no role is set.
        /// </summary>
        Unknown,

        // Defines a trigger and thus the activation of a notification at the moment when the condition is met.
        Trigger,

        // Defines a trigger and thus the deactivation of a notification at the moment when the condition is met.
        Reset,

        None = Unknown,

        Set = Trigger,

        SourceValue = 3,

        Value = SourceValue
    }
}
