/*
 * Marker interface with no members for runtime item triggers.
 */
namespace NotificationPolicyCompiler_Contracts
{
    public interface INPRuntimeItemTrigger
    {
    }
}
