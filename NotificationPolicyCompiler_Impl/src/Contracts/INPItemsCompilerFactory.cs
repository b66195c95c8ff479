/*
 * Builds an items compiler from project and output paths plus a validator and message and image
 * handlers. The runtime model, item, trigger and dynamic value factories, the read/write service
 * factory and the file system are optional and default to null.
 */
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.FileUtils;

namespace NotificationPolicyCompiler_Contracts
{
    public interface INPItemsCompilerFactory
    {
        INPItemsCompiler Create(string projectFilePath, string outputPath, IObjectValidator validator,
            IMessageHandler messageHandler, IImageHandler imageHandler,
            INPRuntimeModelFactory runtimeModelFactory = null,
            INPRuntimeItemFactory runtimeItemFactory = null,
            INPRuntimeItemTriggerFactory runtimeItemTriggerFactory = null,
            INPDynamicValueFactory dynamicValueFactory = null,
            INPCompilerReadWriteServiceFactory readWriteServiceFactory = null, IFileSystem fileSystem = null);
    }
}
