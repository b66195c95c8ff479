/*
 * Contract for a compiler that runs through Execute, which returns a boolean result.
 */
namespace NotificationPolicyCompiler_Contracts
{
    public interface INPCompiler
    {
        bool Execute();
    }
}
