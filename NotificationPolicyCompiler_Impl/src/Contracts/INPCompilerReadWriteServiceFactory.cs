/*
 * Creates instances of the compiler read/write service; Create takes no arguments.
 */
namespace NotificationPolicyCompiler_Contracts
{
    public interface INPCompilerReadWriteServiceFactory
    {
        INPCompilerReadWriteService Create();
    }
}
