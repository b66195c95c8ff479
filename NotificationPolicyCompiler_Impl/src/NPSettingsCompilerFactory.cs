/*
 * Creates NPSettingsCompiler instances with only the required arguments, so each compiler falls
 * back to its default read-write service factory and file system.
 */
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.FileUtils;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPSettingsCompilerFactory : INPSettingsCompilerFactory
{
    public INPSettingsCompiler Create(string projectFilePath, string outputPath, IObjectValidator validator, IMessageHandler messageHandler)
    {
        return new NPSettingsCompiler(projectFilePath, outputPath, validator, messageHandler);
    }
}
