/*
 * Wraps the NPRuntimeItem constructor so the items compiler can use a substitute factory; a null
 * item yields the defaults.
 */
using NotificationPolicy_Contracts.Models;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPRuntimeItemFactory : INPRuntimeItemFactory
{
    public INPRuntimeItem Create(INotificationItem? item)
    {
        return new NPRuntimeItem(item);
    }
}
