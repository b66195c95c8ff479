/*
 * Creates a runtime model; Create takes no arguments.
 */
namespace NotificationPolicyCompiler_Contracts
{
    public interface INPRuntimeModelFactory
    {
        INPRuntimeModel Create();
    }
}
