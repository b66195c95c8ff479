/*
 * Compiles a project's notification policy by running an items compiler and a settings compiler,
 * each made by an injected or default factory. Execute first asks the items compiler whether there
 * is anything to compile. Only then does it compile the settings and hand their dialog settings to
 * the items compiler before compiling the items. Both compilers share the same project path,
 * output path, validator and message handler.
 */
using Solnolia.Common.Contracts.Compiler;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl
{
    public class NPCompilerFactory : INPCompilerFactory
    {
        public INPCompiler Create(string projectFilePath, string outputPath, IObjectValidator validator, IMessageHandler messageHandler, IImageHandler imageHandler, INPSettingsCompilerFactory settingsCompilerFactory = null, INPItemsCompilerFactory itemsCompilerFactory = null)
        {
            return new NPCompiler(projectFilePath, outputPath, validator, messageHandler, imageHandler, settingsCompilerFactory, itemsCompilerFactory);
        }
    }

    public class NPCompiler : INPCompiler
    {
        private string ProjectFilePath { get; }
        private string OutputPath { get; }

        private IObjectValidator Validator { get; }
        private IMessageHandler MessageHandler { get; }
        private IImageHandler ImageHandler { get; }
        private INPSettingsCompilerFactory SettingsCompilerFactory { get; }
        private INPItemsCompilerFactory ItemsCompilerFactory { get; }

        public NPCompiler(string projectFilePath, string outputPath, IObjectValidator validator, IMessageHandler messageHandler, IImageHandler imageHandler, INPSettingsCompilerFactory settingsCompilerFactory = null, INPItemsCompilerFactory itemsCompilerFactory = null)
        {
            ProjectFilePath = projectFilePath;
            OutputPath = outputPath;
            Validator = validator;
            MessageHandler = messageHandler;
            ImageHandler = imageHandler;
            // A null factory falls back to the default implementation, so callers may pass only
            // the factories they want to replace.
            SettingsCompilerFactory = settingsCompilerFactory ?? new NPSettingsCompilerFactory();
            ItemsCompilerFactory = itemsCompilerFactory ?? new NPItemsCompilerFactory();
        }

        public bool Execute()
        {
            var itemsCompiler = ItemsCompilerFactory.Create(ProjectFilePath, OutputPath, Validator, MessageHandler, ImageHandler);
            // With no items, the settings compiler is never created and the run counts as a
            // success.
            if (!itemsCompiler.HasItems()) return true;

            var settingsCompiler = SettingsCompilerFactory.Create(ProjectFilePath, OutputPath, Validator, MessageHandler);
            var settingsResult = settingsCompiler.Execute();

            // GetSettings may return null, in which case null dialog settings reach Init; a failed
            // settings result does not stop item compilation.
            var settings = settingsCompiler.GetSettings()?.DialogSettings;

            // Init has to run before Execute so the items compiler sees the dialog settings.
            itemsCompiler.Init(settings);
            var itemsResult = itemsCompiler.Execute();

            // The run succeeds only if both parts succeed; for example, settings true and items
            // false gives false.
            return settingsResult && itemsResult;
        }
    }
}
