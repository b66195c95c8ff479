/*
 * Settings compiler: Execute returns a boolean and GetSettings returns notification settings.
 */
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPSettingsCompiler
    {
        bool Execute();

        INotificationSettings GetSettings();
    }
}
