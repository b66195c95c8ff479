/*
 * Compiles notification items from the project's jnp file into a runtime model and writes that
 * model to the output path. Execute checks its dependencies and paths, and GetFilePath derives the
 * jnp path from the jvp project path. Execute then reads the source model and runs ValidateItem on
 * each item. ValidateItem copies the item into a runtime item, checks its icon, user level and
 * resource ids, and calls ValidateTrigger for each trigger to turn the source and threshold texts
 * into dynamic values. Init must supply the dialog settings before Execute. Failures are shown
 * through the message handler and end in a false return.
 */
using System;
using System.IO;
using System.Linq;
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.FileUtils;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Impl.Models;
using NotificationPolicy_Impl.Utils;
using NotificationPolicyCompiler_Contracts;

namespace NotificationPolicyCompiler_Impl;

public class NPItemsCompiler : INPItemsCompiler
{
    private string ProjectFilePath { get; }
    private string OutputPath { get; }
    private IObjectValidator Validator { get; }
    private IMessageHandler MessageHandler { get; }
    private IImageHandler ImageHandler { get; }
    private INPRuntimeModelFactory RuntimeModelFactory { get; }
    private INPRuntimeItemFactory RuntimeItemFactory { get; }
    private INPRuntimeItemTriggerFactory RuntimeItemTriggerFactory { get; }
    private INPDynamicValueFactory DynamicValueFactory { get; }
    private INPCompilerReadWriteServiceFactory ReadWriteServiceFactory { get; }
    /// <summary>
    /// Stays null until Init is called. Execute stops with error 5025 while it is null, and
    /// ValidateItem reads its IconSize.
    /// </summary>
    private INotificationDialogSettings? _dialogSettings;
    private INotificationDialogSettings? DialogSettings => _dialogSettings;
    private IFileSystem FileSystem { get; }


    /// <summary>
    /// Any factory or file system left null is replaced with the default implementation, so callers
    /// pass one only to substitute it.
    /// </summary>
    public NPItemsCompiler(string projectFilePath, string outputPath, IObjectValidator validator,
        IMessageHandler messageHandler, IImageHandler imageHandler,
        INPRuntimeModelFactory? runtimeModelFactory = null,
        INPRuntimeItemFactory? runtimeItemFactory = null,
        INPRuntimeItemTriggerFactory? runtimeItemTriggerFactory = null,
        INPDynamicValueFactory? dynamicValueFactory = null,
        INPCompilerReadWriteServiceFactory? readWriteServiceFactory = null, IFileSystem? fileSystem = null)
    {
        ProjectFilePath = projectFilePath;
        OutputPath = outputPath;
        Validator = validator;
        MessageHandler = messageHandler;
        ImageHandler = imageHandler;

        RuntimeModelFactory = runtimeModelFactory ?? new NPRuntimeModelFactory();
        RuntimeItemFactory = runtimeItemFactory ?? new NPRuntimeItemFactory();
        RuntimeItemTriggerFactory = runtimeItemTriggerFactory ?? new NPRuntimeItemTriggerFactory();
        DynamicValueFactory = dynamicValueFactory ?? new NPDynamicValueFactory();
        ReadWriteServiceFactory = readWriteServiceFactory ?? new NPCompilerReadWriteServiceFactoy();
        FileSystem = fileSystem ?? new FileSystem();
    }

    /// <summary>
    /// Must be called before Execute, or Execute stops with error 5025.
    /// </summary>
    public void Init(INotificationDialogSettings dialogSettings)
    {
        _dialogSettings = dialogSettings;
    }


    /// <summary>
    /// Gives false when the project extension is wrong (GetFilePath shows 5008) or when the jnp
    /// file is missing (no message). It also gives false with error 5012 when the file cannot be
    /// read. Otherwise it is true only if the file holds at least one item.
    /// </summary>
    public bool HasItems()
    {
        if (MessageHandler == null)
        {
            return false;
        }

        var itemsFilePath = GetFilePath();

        if (string.IsNullOrEmpty(itemsFilePath))
        {
            return false;
        }

        var model = ReadFromFile(itemsFilePath);

        if (model == null)
        {
            MessageHandler.ShowError(5012); // 5012: Read file failed.

            return false;
        }

        return model.Items.Any();
    }

    /// <summary>
    /// Returns true only when the source file has at least one item, every item and its triggers
    /// validate, and the runtime model is written.
    /// </summary>
    public bool Execute()
    {
        if (MessageHandler == null)
        {
            return false;
        }

        // Check Validator.
        if (Validator == null)
        {
            MessageHandler.ShowError(5013);
            return false;
        }

        // Check ImageHandler.
        if (ImageHandler == null)
        {
            MessageHandler.ShowError(5014);
            return false;
        }

        // Check ProjectFilePath.
        if (ProjectFilePath == null || ProjectFilePath.Trim().Length < 1)
        {
            MessageHandler.ShowError(5008);
            return false;
        }

        // Check OutputPath.
        if (OutputPath == null || OutputPath.Trim().Length < 1)
        {
            MessageHandler.ShowError(5020);
            return false;
        }

        // Check DialogSettings.
        if (DialogSettings == null)
        {
            MessageHandler.ShowError(5025);
            return false;
        }

        // Get file path.
        var itemsFilePath = GetFilePath();

        // A missing jnp file ends here without a message of its own. A wrong project extension has
        // already shown 5008 inside GetFilePath.
        if (string.IsNullOrEmpty(itemsFilePath))
        {
            return false;
        }

        // Read from file.
        var model = ReadFromFile(itemsFilePath);

        if (model == null)
        {
            MessageHandler.ShowError(5012); // 5012: Read file failed.

            return false;
        }

        // A fresh, empty runtime model collects only the items that pass validation.
        var rtModel = RuntimeModelFactory.Create();

        // Validate items.
        var compilerResult = model.Items.Any();

        // Every item is validated even after one fails, so all errors show in one run. Failing
        // items are simply left out of rtModel.
        foreach (var item in model.Items)
        {
            if (!ValidateItem(item, rtModel))
            {
                compilerResult = false;
            }
        }

        // Write to output.
        if (compilerResult && !WriteToFile(rtModel))
        {
            MessageHandler.ShowError(5019); // 5019: Write to file failed.

            compilerResult = false;
        }

        return compilerResult;
    }

    /// <summary>
    /// Maps the project file to its sibling items file by changing the extension to jnp, e.g.
    /// Plant.jvp to Plant.jnp. The extension test is a lower-cased substring match, so .JVP passes.
    /// Returns null after showing 5008 when the test fails, and returns null silently when the jnp
    /// file does not exist.
    /// </summary>
    private string GetFilePath()
    {
        var extension = FileSystem.GetExtension(ProjectFilePath);

        if (extension.Length < 1 || !extension.ToLower().Contains("jvp"))
        {
            MessageHandler.ShowError(5008);
            return null;
        }

        var filePath = FileSystem.ChangeExtension(ProjectFilePath, "jnp");

        if (!FileSystem.FileExists(filePath))
        {
            return null;
        }

        return filePath;
    }

    private INotificationModel? ReadFromFile(string filePath)
    {
        var readWriteService = ReadWriteServiceFactory.Create();

        // These concrete classes stand behind the model interfaces and are handed to the read
        // service so it can deserialize into them.
        var extraTypes = new[] { typeof(NotificationModel), typeof(NotificationItem), typeof(NotificationItemTrigger)
        };

        return readWriteService.ReadObjectFromFile<INotificationModel>(filePath, extraTypes);
    }

    private bool WriteToFile(INPRuntimeModel rtModel)
    {
        // Every concrete runtime class is listed, including NPDynamicValue, because the model
        // exposes them only through interfaces.
        var extraTypes = new[] { typeof(NPRuntimeModel), typeof(NPRuntimeItem), typeof(NPRuntimeItemTrigger), typeof(NPDynamicValue) };
        // OutputPath and the jnp file name are joined by plain concatenation, so OutputPath needs
        // its own trailing separator, e.g. out\ plus Plant.jnp gives out\Plant.jnp.
        var fileName = OutputPath + FileSystem.GetFileName(GetFilePath());

        return ReadWriteServiceFactory.Create().WriteObjectToFile(rtModel, fileName, extraTypes);
    }

    /// <summary>
    /// Builds the runtime item for one source item and fills in the resolved resource ids and
    /// triggers. Every check runs even after one fails, so each error is shown. The item is added
    /// to rtModel only when all checks pass. If the runtime item factory returns null, the method
    /// returns false without a message.
    /// </summary>
    private bool ValidateItem(INotificationItem? item, INPRuntimeModel rtModel)
    {
        var compilerResult = true;
        var runtimeItem = RuntimeItemFactory.Create(item);

        if (runtimeItem == null)
        {
            return false;
        }

        // Validate Icon configuration.
        if (item.PictureID != UInt32.MaxValue && item.PictureID > 0)
        {
            var validatorResult = Validator.Validate(ValidatorType.ErrorImageFile, item.PictureID);

            if (validatorResult.ErrorCode != 0)
            {
                MessageHandler.ShowError(validatorResult.ErrorCode, item.PictureID);
                compilerResult = false;
            }

            // The resized copy at the dialog icon size is attempted even when the image validation
            // has already failed.
            if (ImageHandler != null)
            {
                if (!ImageHandler.CreateResizedCopyOfImage(item.PictureID, DialogSettings.IconSize))
                {
                    compilerResult = false;
                    MessageHandler.ShowError(5015, item.PictureID); // 5015: Resize icon failed.
                }
            }
        }

        // An AckUserLevel of 0 is not validated.
        if (item.AckUserLevel > 0)
        {
            var validatorResult = Validator.ValidateJetLevel(item.AckUserLevel);

            if (validatorResult.ErrorCode != 0)
            {
                MessageHandler.ShowError(validatorResult.ErrorCode, item.AckUserLevel);
                compilerResult = false;
            }
        }

        // Each resource id is resolved to an int. On success it replaces the 0 that
        // NPRuntimeItem's constructor set; on failure it stays 0, and the label Name, Description
        // or Module is passed with the error.
        var itemResult = Validator.ValidateResourceId(item.NameResourceId, out var nameResourceId);

        if (itemResult.ErrorCode != 0)
        {
            MessageHandler.ShowError(itemResult.ErrorCode, "Name", item.NameResourceId);
            compilerResult = false;
        }
        else
        {
            runtimeItem.NameResourceId = nameResourceId;
        }

        itemResult = Validator.ValidateResourceId(item.DescriptionResourceId, out var descriptionResourceId);

        if (itemResult.ErrorCode != 0)
        {
            MessageHandler.ShowError(itemResult.ErrorCode, "Description", item.DescriptionResourceId);
            compilerResult = false;
        }
        else
        {
            runtimeItem.DescriptionResourceId = descriptionResourceId;
        }

        itemResult = Validator.ValidateResourceId(item.ModuleResourceId, out var moduleResourceId);

        if (itemResult.ErrorCode != 0)
        {
            MessageHandler.ShowError(itemResult.ErrorCode, "Module", item.ModuleResourceId);
            compilerResult = false;
        }
        else
        {
            runtimeItem.ModuleResourceId = moduleResourceId;
        }

        // Validate triggers.
        foreach (var trigger in item.TriggerItems)
        {
            if (!ValidateTrigger(runtimeItem, trigger))
            {
                compilerResult = false;
            }
        }

        // Add run time item to model.
        if (compilerResult)
        {
            rtModel.Items.Add(runtimeItem);
        }

        return compilerResult;
    }

    /// <summary>
    /// Resolves a trigger's source variable, threshold and optional second threshold through the
    /// validator into dynamic values, then appends the runtime trigger to runtimeItem. Returns
    /// false at the first failure and adds nothing in that case.
    /// </summary>
    private bool ValidateTrigger(INPRuntimeItem? runtimeItem, INotificationItemTrigger? trigger)
    {
        // A Value trigger with a blank source variable is accepted without adding a runtime
        // trigger. For every other type, a blank source gives error 5021 below.
        if (trigger.Type == NotificationTriggerType.Value)
        {
            if (string.IsNullOrEmpty(trigger.SourceVariable) || trigger.SourceVariable.Trim().Length < 1)
            {
                // do not check threshold, if 'sourceVariable = none', for trigger type = value
                return true;
            }
        }

        if (string.IsNullOrEmpty(trigger.SourceVariable) || trigger.SourceVariable.Trim().Length < 1)
        {
            MessageHandler.ShowError(5021, runtimeItem.Name);  // 5021: Item '{0}': No source variable configured.

            return false;
        }

        var valueResult = Validator.ValidateSourceValue(trigger.SourceVariable);

        if (!valueResult.Succeeded)
        {
            MessageHandler.ShowError(valueResult.ErrorCode, runtimeItem.Description);

            return false;
        }

        // The source value is built before the thresholds are checked, but it is used only if the
        // thresholds pass too.
        var rtDynamicValue = DynamicValueFactory.Create(isOPVariable: valueResult.IsOPVariable, value: valueResult.Value,
            bitMask: valueResult.BitMask, structureItemAccessPathRID: valueResult.StructureItemAccessPathRID);

        // The first threshold is required, and a blank one gives 5022.
        if (string.IsNullOrEmpty(trigger.Threshold) || trigger.Threshold.Trim().Length < 1)
        {
            MessageHandler.ShowError(5022, runtimeItem.Name); // 5022: Item '{0}': No threshold configured

            return false;
        }

        valueResult = Validator.ValidateSourceValue(trigger.Threshold);

        if (!valueResult.Succeeded)
        {
            MessageHandler.ShowError(valueResult.ErrorCode, runtimeItem.Name);

            return false;
        }

        var rtThresholdDynamicValue = DynamicValueFactory.Create(valueResult.IsOPVariable, valueResult.Value,
            valueResult.BitMask, valueResult.StructureItemAccessPathRID);

        // threshold2 is optionally
        INPDynamicValue? rtThreshold2DynamicValue = null;

        // Threshold2 is validated only when it is non-blank; otherwise the runtime trigger gets
        // null for it.
        if (!string.IsNullOrEmpty(trigger.Threshold2) && trigger.Threshold2.Trim().Length > 0)
        {
            valueResult = Validator.ValidateSourceValue(trigger.Threshold2);

            if (!valueResult.Succeeded)
            {
                MessageHandler.ShowError(valueResult.ErrorCode, runtimeItem.Description);

                return false;
            }

            rtThreshold2DynamicValue = DynamicValueFactory.Create(valueResult.IsOPVariable, valueResult.Value,
                valueResult.BitMask, valueResult.StructureItemAccessPathRID);
        }

        var rtItemTrigger = RuntimeItemTriggerFactory.Create(trigger, rtDynamicValue, rtThresholdDynamicValue,
            rtThreshold2DynamicValue);

        runtimeItem?.TriggerItems.Add(rtItemTrigger);

        return true;
    }
}
