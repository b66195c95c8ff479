/*
 * Loads the project's ISO device file and keeps the default properties of the active device and,
 * for multi-display projects, of the extended device. Load must run before the other members have
 * anything to use: IsFontAvailable, Save and the validation checks all read the properties it
 * sets. Validate compares those properties with the display recorded in the project's hardware
 * file and reports problems through the error and warning loggers. The instance is reached through
 * ProjectMgr, which owns it.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JVERCompilerDotNet.Utils;
using System.IO;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr
{
    public class ISODeviceMgr
    {
        #region Properties

        private DefaultISODeviceProperties DefaultISODeviceProperties { get; set; }
        /// <summary>
        /// Same type as the default properties, but filled only when the project is multi-display
        /// and an inactive device is marked as extended.
        /// </summary>
        private DefaultISODeviceProperties ExtendedISODeviceProperties { get; set; }

        public string ActiveDevice { get; private set; }
        public string ActiveExtendedDevice { get; private set; }
        #endregion

        #region Functions
        public static ISODeviceMgr Instance => ProjectMgr.Instance.ISODeviceMgr;

        /// <summary>
        /// Returns false when there is no project, the file is missing, the XML cannot be parsed or
        /// it has no root. It returns true otherwise, even when no active or extended device was
        /// found, in which case the properties stay as they were.
        /// </summary>
        public bool Load()
        {
            if (ProjectMgr.Instance == null)
            {
                return false;
            }

            var strFilePath = ProjectMgr.Instance.ISODeviceFile;
            if (File.Exists(strFilePath) == false)
            {
                return false;
            }

            XmlDocument xmlDocument = new XmlDocument();

            if (string.IsNullOrEmpty(strFilePath) == false)
            {
                try
                {
                    xmlDocument.Load(strFilePath);
                }
                catch
                {
                    return false;
                }
            }

            if (xmlDocument.DocumentElement == null)
            {
                return false;
            }

            // SelectSingleNode returns the first match, so if several devices are marked active
            // only the first is used.
            var xmlNode = xmlDocument.DocumentElement.SelectSingleNode(@"ISO-Device[@IsActive='1']/Propertysheet[@Name='DefaultProperties']");
            if (xmlNode != null)
            {
                DefaultISODeviceProperties = new DefaultISODeviceProperties(xmlNode);
            }

            var isoDeviceNode = xmlDocument.DocumentElement.SelectSingleNode("ISO-Device[@IsActive='1']");
            var isoDeviceName = isoDeviceNode?.Attributes?.GetNamedItem("Name");
            if (isoDeviceName != null)
            {
                ActiveDevice = isoDeviceName.Value;
            }

            if (ProjectMgr.Instance.IsJVERMultiDisplay == true)
            {
                // The extended device is identified as one that is not active but has IsExtended
                // set to 1.
                xmlNode = xmlDocument.DocumentElement.SelectSingleNode(@"ISO-Device[@IsActive='0' and @IsExtended='1']/Propertysheet[@Name='DefaultProperties']");
                if (xmlNode != null)
                {
                    ExtendedISODeviceProperties = new DefaultISODeviceProperties(xmlNode);
                }

                isoDeviceNode = xmlDocument.DocumentElement.SelectSingleNode("ISO-Device[@IsActive='0' and @IsExtended='1']");
                isoDeviceName = isoDeviceNode?.Attributes?.GetNamedItem("Name");
                if (isoDeviceName != null)
                {
                    ActiveExtendedDevice = isoDeviceName.Value;
                }
            }
            return true;
        }

        /// <summary>
        /// With no device properties loaded, no font is rejected.
        /// </summary>
        public bool IsFontAvailable(string sFont)
        {
            if (DefaultISODeviceProperties == null)
            {
                return true;
            }
            return DefaultISODeviceProperties.IsFontAvailable(sFont);
        }

        /// <summary>
        /// Writes the default device block wrapped by an ObjectWriter, whose Close ends the block
        /// after the properties have been written. When nothing was loaded, nothing is written. The
        /// result is true in every case.
        /// </summary>
        public bool Save(CompilerStreamWriter writer)
        {
            if (DefaultISODeviceProperties != null)
            {
                ObjectWriter objectWriter = new ObjectWriter(writer, ItemType.ISODevice_Default, 0, 1);
                DefaultISODeviceProperties.Save(writer);
                objectWriter.Close();
            }

            return true;
        }

        /// <summary>
        /// If the main display cannot be read, a warning is logged and the extended display is not
        /// checked either.
        /// </summary>
        public void Validate()
        {
            JVDisplay jvDisplay;
            try
            {
                jvDisplay = JVDisplay.GetActiveDisplayFromHardwareFile(ProjectMgr.Instance.ProjectFile, Solnolia.Common.Contracts.Enum.JVDisplayType.MainDisplay);
            }
            catch (System.Exception e)
            {
                WarningLogger.Log(0, -1, "Cannot validate display setting: " + e);
                return;
            }

            ValidateDisplaySettings(DefaultISODeviceProperties, jvDisplay);

            if (ProjectMgr.Instance.IsJVERMultiDisplay == true)
            {
                try
                {
                    jvDisplay = JVDisplay.GetActiveDisplayFromHardwareFile(ProjectMgr.Instance.ProjectFile, Solnolia.Common.Contracts.Enum.JVDisplayType.ExtendedDisplay);
                }
                catch (System.Exception e)
                {
                    WarningLogger.Log(0, -1, "Cannot validate extended display setting: " + e);
                    return;
                }
                ValidateDisplaySettings(ExtendedISODeviceProperties, jvDisplay);
            }
        }

        /// <summary>
        /// Checks run in order and each failing guard stops the rest: missing properties log 3600,
        /// a missing soft key mask logs 3601, and a platform the display template does not support
        /// logs 3606. Only then are the sizes compared.
        /// </summary>
        private void ValidateDisplaySettings(DefaultISODeviceProperties settings, JVDisplay display)
        {
            if (settings == null)
            {
                ErrorLogger.Log(3600);
                return;
            }

            if (settings.SoftKeyMaskProperties == null)
            {
                ErrorLogger.Log(3601);
                return;
            }

            if (!display.GetDisplayTemplate().SupportedPlatformTypes.Contains(ProjectMgr.Instance.Platform))
            {
                ErrorLogger.Log(3606, display.Name, ProjectMgr.Instance.Platform.GetEnumDescription());
                return;
            }

            var displaySize = settings.SoftKeyMaskProperties.DisplaySize;
            var datamaskSize = settings.SoftKeyMaskProperties.DatamaskSize;
            var designatorSize = settings.SoftKeyMaskProperties.DesignatorkSize;

            // When soft key masks are shown, the keys share the display with the data mask. In
            // vertical orientation, the widths of the key columns plus the data mask width must
            // fit the display width, and the heights must be equal. Otherwise the heights must fit
            // and the widths must be equal. When the masks are hidden, the data mask must match
            // the display exactly in both dimensions, or warning 1030 is logged.
            if (ProjectMgr.Instance.HideSoftKeyMasksInRuntime == false)
            {
                if (display.IsOrientationVertical())
                {
                    // Check if width of ISO main and data mask fits into device width.
                    if ((designatorSize.Width * display.GetSoftkeyLineCount()) + datamaskSize.Width > displaySize.Width)
                    {
                        // Example: a display 640 wide, a data mask 480 wide, keys 80 wide and 3
                        // lines give 240 + 480 = 720 > 640, so the warning reports 160 available
                        // against 240 needed.
                        var designatorWidth = displaySize.Width - datamaskSize.Width;
                        WarningLogger.Log(1034, -1, designatorWidth, display.GetSoftkeyLineCount(), designatorSize.Width, display.GetSoftkeyLineCount() * designatorSize.Width);
                    }
                    if (datamaskSize.Height != displaySize.Height)
                    {
                        WarningLogger.Log(1031, -1, displaySize.Height, datamaskSize.Height);
                    }
                }
                else
                {
                    // Check if height of ISO main and data mask fits into device height.
                    if ((designatorSize.Height * display.GetSoftkeyLineCount()) + datamaskSize.Height > displaySize.Height)
                    {
                        var designatorHeight = displaySize.Height - datamaskSize.Height;
                        WarningLogger.Log(1033, -1, designatorHeight, display.GetSoftkeyLineCount(), designatorSize.Height, display.GetSoftkeyLineCount() * designatorSize.Height);
                    }
                    if (datamaskSize.Width != displaySize.Width)
                    {
                        WarningLogger.Log(1032, -1, displaySize.Width, datamaskSize.Width);

                    }
                }
            }
            else if (datamaskSize.Width != displaySize.Width || datamaskSize.Height != displaySize.Height)
            {
                WarningLogger.Log(1030, -1, displaySize, datamaskSize);
            }
        }
        #endregion
    }
}
