/*
 * Creates NPItemsCompiler instances behind the factory interface and forwards every argument
 * unchanged. The compiler's constructor replaces optional factories and a file system left null
 * with defaults.
 */
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.FileUtils;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPItemsCompilerFactory : INPItemsCompilerFactory
{
    /// <summary>
    /// The returned compiler still needs Init with dialog settings before Execute will run.
    /// </summary>
    public INPItemsCompiler Create(string projectFilePath, string outputPath, IObjectValidator validator,
        IMessageHandler messageHandler, IImageHandler imageHandler,
        INPRuntimeModelFactory? runtimeModelFactory = null,
        INPRuntimeItemFactory? runtimeItemFactory = null,
        INPRuntimeItemTriggerFactory? runtimeItemTriggerFactory = null,
        INPDynamicValueFactory? dynamicValueFactory = null,
        INPCompilerReadWriteServiceFactory? readWriteServiceFactory = null, IFileSystem? fileSystem = null)
    {
        return new NPItemsCompiler(projectFilePath, outputPath, validator, messageHandler, imageHandler,
            runtimeModelFactory, runtimeItemFactory, runtimeItemTriggerFactory,
            dynamicValueFactory, readWriteServiceFactory, fileSystem);
    }
}
