/*
 * Builds a settings compiler from project and output paths, a validator and a message handler.
 */
using Solnolia.Common.Contracts.Compiler;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPSettingsCompilerFactory
    {
        INPSettingsCompiler Create(string projectFilePath, string outputPath, IObjectValidator validator, IMessageHandler messageHandler);
    }
}
