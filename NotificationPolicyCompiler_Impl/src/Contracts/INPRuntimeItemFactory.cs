/*
 * Creates a runtime item from a notification item model.
 */
using NotificationPolicy_Contracts.Models;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPRuntimeItemFactory
    {
        INPRuntimeItem Create(INotificationItem item);
    }
}
