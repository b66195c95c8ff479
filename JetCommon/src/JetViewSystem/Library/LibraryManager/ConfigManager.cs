/*
 * Exposes library settings read from JetCommon.dll.config in the program's bin folder, each
 * falling back to the matching Settings.Default value. The document is loaded once, when the class
 * is first used, but every property getter searches it again. Both lookup helpers walk from
 * applicationSettings to the Solnolia.Common.Properties.Settings section, then to the setting
 * whose name equals the key. The generic helper converts that setting's value text and the string
 * helper returns it as is.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Properties;

namespace Solnolia.Common.JetViewSystem.Library.LibraryManager
{
    public static class ConfigManager
    {
        private static readonly XDocument _configSettings = XDocument.Load(Path.Combine(Contracts.FileUtils.JVSpecialFolder.BinPath, "JetCommon.dll.config"));

        /// <summary>
        /// A bool default selects the generic overload, which converts the setting text with
        /// JVConvert.ConvertTo.
        /// </summary>
        public static bool BackupLibraries => GetConfigProperty("BackupLibraries", Settings.Default.BackupLibraries);

        public static bool CompressLibraries => GetConfigProperty("CompressLibraries", Settings.Default.CompressLibraries);

        /// <summary>
        /// When the default is a string, C# picks the non-generic overload over the generic one, so
        /// the text comes back unconverted.
        /// </summary>
        public static string UserLibraryPath => GetConfigProperty("UserLibraryPath", Settings.Default.UserLibraryPath);

        /// <summary>
        /// The Version constructor runs outside the helper's try block, so a malformed version
        /// string throws from this getter.
        /// </summary>
        public static Version LibraryVersion => new Version(GetConfigProperty("LibraryVersion", Settings.Default.LibraryVersion));

        public static string LogFilePath => GetConfigProperty("LogFilePath", Settings.Default.LogFilePath);

        public static SourceLevels LoggingLevel => GetConfigProperty<SourceLevels>("LoggingLevel", Settings.Default.LoggingLevel);

        private static TPropType GetConfigProperty<TPropType>(this string key, TPropType defaultValue = default)
        {
            if (_configSettings is null) { return defaultValue; }
            try
            {
                if (_configSettings.Root != null)
                {
                    var appSettingsElements = _configSettings.Root.Element("applicationSettings");
                    if (appSettingsElements != null)
                    {
                        var settingsElements = appSettingsElements.Element("Solnolia.Common.Properties.Settings");
                        if (settingsElements != null)
                        {
                            // The key comparison is ordinal and case-sensitive. First throws when
                            // no setting has that name, and a setting without a name attribute or
                            // value element also throws; the catch traces each of these and
                            // returns the default.
                            var customSetting = (from a in settingsElements.Elements("setting")
                                                 where a.Attribute("name").Value.Equals(key)
                                                 select a.Element("value")).First();
                            return JVConvert.ConvertTo<TPropType>(customSetting.Value, defaultValue);
                        }
                    }
                }
            }
            catch (Exception exc) { Trace.WriteLine(exc.ToString()); }
            return defaultValue;
        }

        private static string GetConfigProperty(this string key, string defaultValue)
        {
            if (_configSettings is null) { return defaultValue; }
            try
            {
                if (_configSettings.Root != null)
                {
                    var appSettingsElements = _configSettings.Root.Element("applicationSettings");
                    if (appSettingsElements != null)
                    {
                        var settingsElements = appSettingsElements.Element("Solnolia.Common.Properties.Settings");
                        if (settingsElements != null)
                        {
                            var customSetting = (from a in settingsElements.Elements("setting")
                                                 where a.Attribute("name").Value.Equals(key)
                                                 select a.Element("value")).First();
                            return customSetting.Value;
                        }
                    }
                }
            }
            catch (Exception exc) { Trace.WriteLine(exc.ToString()); }
            return defaultValue;
        }
    }
}
