/*
 * Validates the project's Notifications.xml settings and copies them to the output when every
 * check passes. Execute checks its dependencies and the project path, then looks for
 * Notifications.xml in the project file's directory and reads it through ReadFromFile. It then
 * checks the log settings and the dialog window, attribute, font, corner and icon values, and
 * shows each failure through the message handler without stopping. The settings read are kept in
 * NotificationSettings even when validation fails, so GetSettings returns them after Execute.
 */
using System;
using NotificationPolicy_Contracts.Models;
using Solnolia.Common.Contracts.Compiler;
using Solnolia.Common.Contracts.FileUtils;
using NotificationPolicy_Impl.Models;
using NotificationPolicy_Impl.Utils;
using NotificationPolicyCompiler_Contracts;



namespace NotificationPolicyCompiler_Impl;

public class NPSettingsCompiler : INPSettingsCompiler
{
	private string ProjectFilePath { get; }
	private string OutputPath { get; }
	private IObjectValidator Validator { get; }
	private IMessageHandler MessageHandler { get; }
	private INotificationSettings NotificationSettings { get; set; }
	private INPCompilerReadWriteServiceFactory ReadWriteServiceFactory { get; }
	private IFileSystem FileSystem { get; }


	public NPSettingsCompiler(string projectFilePath, string outputPath, IObjectValidator validator,
		IMessageHandler messageHandler, INPCompilerReadWriteServiceFactory? readWriteServiceFactory = null, IFileSystem? fileSystem = null)
	{
		ProjectFilePath = projectFilePath;
		OutputPath = outputPath;
		Validator = validator;
		MessageHandler = messageHandler;
		NotificationSettings = null;
		ReadWriteServiceFactory = readWriteServiceFactory ?? new NPCompilerReadWriteServiceFactoy();
		FileSystem = fileSystem ?? new FileSystem();
    }

    /// <summary>
    /// Returns true only when the settings file is read, every check passes and the output is
    /// written. Once the file is read, every check runs even after one fails, so each problem gets
    /// its own message.
    /// </summary>
    public bool Execute()
    {
        if (MessageHandler == null || FileSystem == null)
        {
            return false;
        }

        // Check Validator.
        if (Validator == null)
        {
            MessageHandler.ShowError(5013); // 5013: Validator not available.

            return false;
        }

        // Check ProjectFilePath.
        if (ProjectFilePath == null || ProjectFilePath.Trim().Length < 1)
        {
            MessageHandler.ShowError(5008); // 5008: Project file not found.

            return false;
        }

        // Check if 'Notifications.xml' file exist.
        var projectDirPath = FileSystem.GetDirectoryName(ProjectFilePath);

        if (string.IsNullOrEmpty(projectDirPath))
        {
            MessageHandler.ShowError(5008); // 5008: Project file not found.

            return false;
        }

        // Adds a separator only when none ends the directory, so C:\Proj becomes C:\Proj\ and the
        // settings path becomes C:\Proj\Notifications.xml.
        if (!projectDirPath.EndsWith(@"\") && !projectDirPath.EndsWith(@"/"))
        {
            projectDirPath += @"\";
        }

        var settingsFilePath = projectDirPath + "Notifications.xml";

        if (!FileSystem.FileExists(settingsFilePath))
        {
            MessageHandler.ShowError(5010); // 5010: Settings file not found.

            return false;
        }

        // Read from file.
        NotificationSettings = ReadFromFile(settingsFilePath);

        if (NotificationSettings == null)
        {
            MessageHandler.ShowError(5011); // 5011: Read settings from file failed

            return false;
        }
        // Validate settings.
        var compilerResult = true;

        // General setting validation.
        if (NotificationSettings.GeneralSettings.LogFileEnabled)
        {
            if (NotificationSettings.GeneralSettings.LogFileName == null ||
                NotificationSettings.GeneralSettings.LogFileName.Trim().Length < 1)
            {
                MessageHandler.ShowError(5000); // 5000: Invalid or missing log file name.

                compilerResult = false;
            }

            if (NotificationSettings.GeneralSettings.LogFileDeleteTime < 0)
            {
                MessageHandler.ShowError(5001); // 5001: Invalid log file removal time.

                compilerResult = false;
            }
        }

        // Dialog setting validation.

        // "Application.Height" and "Application.Width"
        // Max value of these is 10000, defined in Config/Notifications.xsd.
        if ((NotificationSettings.DialogSettings.WindowSize.Width < 1) ||
            (NotificationSettings.DialogSettings.WindowSize.Width > 10000) ||
            (NotificationSettings.DialogSettings.WindowSize.Height < 1) ||
            (NotificationSettings.DialogSettings.WindowSize.Height > 10000))
        {
            MessageHandler.ShowError(5002); // 5002: Invalid application window size.

            compilerResult = false;
        }

        // The line, fill and font attribute ids are each passed to the validator. A nonzero
        // ErrorCode is shown together with the id that failed.
        var attributeResult = Validator.Validate(ValidatorType.Line, NotificationSettings.DialogSettings.LineAttributeID);

        if (attributeResult.ErrorCode != 0)
        {
            MessageHandler.ShowError(attributeResult.ErrorCode,
                NotificationSettings.DialogSettings.LineAttributeID);

            compilerResult = false;
        }

        attributeResult =
            Validator.Validate(ValidatorType.Fill, NotificationSettings.DialogSettings.FillAttributeID);

        if (attributeResult.ErrorCode != 0)
        {
            MessageHandler.ShowError(attributeResult.ErrorCode,
                NotificationSettings.DialogSettings.FillAttributeID);

            compilerResult = false;
        }

        attributeResult =
            Validator.Validate(ValidatorType.Font, NotificationSettings.DialogSettings.FontAttributeID);

        if (attributeResult.ErrorCode != 0)
        {
            MessageHandler.ShowError(attributeResult.ErrorCode,
                NotificationSettings.DialogSettings.FontAttributeID);

            compilerResult = false;
        }

        // The factor must lie in 1 to 1000 inclusive, so 0 and 1001 both give 5006.
        if (NotificationSettings.DialogSettings.FontSizeScaleFactor < 1 ||
            NotificationSettings.DialogSettings.FontSizeScaleFactor > 1000)
        {
            MessageHandler.ShowError(5006); // 5006: Invalid font size factor

            compilerResult = false;
        }

        // Only an upper bound is checked for the corner diameter.
        if (NotificationSettings.DialogSettings.CornerDiameter > 10000)
        {
            MessageHandler.ShowError(5007); // 5007: Invalid corner diameter

            compilerResult = false;
        }

        // Max value of icon size sizes is 2000, defined in Config/Notifications.xsd.
        if ((NotificationSettings.DialogSettings.IconSize.Width < 1) ||
            (NotificationSettings.DialogSettings.IconSize.Width > 2000) ||
            (NotificationSettings.DialogSettings.IconSize.Height < 1) ||
            (NotificationSettings.DialogSettings.IconSize.Height > 2000))
        {
            MessageHandler.ShowError(5016); // 5016: Invalid icon size.

            compilerResult = false;
        }

        // Write to output.
        if (compilerResult)
        {
            // An OutputPath with an extension is used as the full file name. Otherwise
            // Notifications.xml is appended directly, so a folder path must end in a separator,
            // e.g. out\ gives out\Notifications.xml.
            var fileName = OutputPath;

            if (!FileSystem.HasExtension(OutputPath))
            {
                fileName = fileName + "Notifications.xml";
            }

            if (!WriteToOutput(NotificationSettings, fileName))
            {
                MessageHandler.ShowError(5018); // 5018: Write to temp file failed.

                compilerResult = false;
            }
        }

        return compilerResult;
    }

    /// <summary>
    /// Public, so callers can read a settings file directly. Returns null when the read service
    /// produces nothing.
    /// </summary>
    public INotificationSettings? ReadFromFile(string filePath)
    {
        var readWriteService = ReadWriteServiceFactory.Create();
        var extraTypes = new[] { typeof(NotificationSettings), typeof(NotificationGeneralSettings), typeof(NotificationDialogSettings)
        };
            
        return readWriteService.ReadObjectFromFile<INotificationSettings>(filePath, extraTypes);
    }

    /// <summary>
    /// Writes the settings unchanged, using the same concrete types that ReadFromFile uses.
    /// </summary>
    public bool WriteToOutput(INotificationSettings model, string filePath)
    {
        var readWriteService = ReadWriteServiceFactory.Create();
        var extraTypes = new[] { typeof(NotificationSettings), typeof(NotificationGeneralSettings), typeof(NotificationDialogSettings)
        };
            
        return readWriteService.WriteObjectToFile(model, filePath, extraTypes);
    }

    /// <summary>
    /// Holds what the last read in Execute produced, even if validation then failed. It is null
    /// before any read or when that read failed.
    /// </summary>
    public INotificationSettings? GetSettings()
    {
        return NotificationSettings;
    }
}
