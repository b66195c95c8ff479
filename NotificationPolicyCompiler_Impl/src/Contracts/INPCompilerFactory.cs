/*
 * Builds an INPCompiler for a project file and output path; the settings and items compiler
 * factories are optional and default to null.
 */
using Solnolia.Common.Contracts.Compiler;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPCompilerFactory
    {
        INPCompiler Create(string projectFilePath, string outputPath, IObjectValidator validator, IMessageHandler messageHandler, IImageHandler imageHandler, INPSettingsCompilerFactory settingsCompilerFactory = null, INPItemsCompilerFactory itemsCompilerFactory = null);
    }
}
