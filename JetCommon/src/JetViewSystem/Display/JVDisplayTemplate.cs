namespace Solnolia.Common.JetViewSystem.Display
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;

    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.FileUtils;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.DataTypes.Resources;

    /// <summary>
    /// Parsed description of a display type: its platforms, command switches, keyboard and numpad
    /// layouts and deployment settings.
    /// </summary>
    [DebuggerDisplay("Name={Name}, defaultPlatform={_defaultPlatform.ToString()}")]
    public class JVDisplayTemplate
    {
        public string FullFileName { get; set; }

        /// <summary>
        /// the supported platform types
        /// </summary>
        public List<PlatformType> SupportedPlatformTypes { get; private set; }

        /// <summary>
        /// Maps a command name to its enabled flag. Commands not in the map count as supported.
        /// </summary>
        private Dictionary<string, bool> SupportedCommands { get; set; }

        /// <summary>
        /// Stays at the enum's default value when no platform is marked Default.
        /// </summary>
        private PlatformType _defaultPlatform;
        
        /// <summary>
        /// returns the default platform of the display
        /// </summary>
        public PlatformType DefaultPlatform
        {
            get { return _defaultPlatform; }
        }

        /// <summary>
        /// returns the deployment key in the suggest jvd file of the display
        /// </summary>
        public string DeploymentSystemRoot { get; private set; }

        /// <summary>
        /// returns the deployment default folder in the suggest jvd file of the display
        /// </summary>
        public string DeploymentDefaultFolder { get; private set; }

        /// <summary>
        /// returns the layout id of the keyboard layout
        /// </summary>
        public int KeyboardLayoutID { get; private set; }

        /// <summary>
        /// returns the layout id of the numpad layout
        /// </summary>
        public int NumpadLayoutID { get; private set; }

        private XmlDocument _xmlDoc;

        /// <summary>
        /// The collections start empty so lookups work even before Load.
        /// </summary>
        public JVDisplayTemplate()
        {
            SupportedPlatformTypes = new List<PlatformType>();
            SupportedCommands = new Dictionary<string, bool>();
        }

        /// <summary>
        /// returns a copy
        /// </summary>
        /// <param name="copyFrom">source</param>
        /// <returns></returns>
        public static JVDisplayTemplate Copy(JVDisplayTemplate copyFrom)
        {
            var copy = new JVDisplayTemplate();
            // The copy reads the source's file again instead of copying its fields, so it reflects
            // the file as it is now.
            copy.Load(copyFrom.FullFileName);

            return copy;
        }

        /// <summary>
        /// returns true, if the template supports the platform type, otherwise false
        /// </summary>
        /// <param name="pt">the platform to check</param>
        /// <returns>true, if the template supports the platform type, otherwise false</returns>
        public bool DoesSupportPlatform(PlatformType pt)
        {
            return SupportedPlatformTypes.Contains(pt);
        }

        /// <summary>
        /// loads the template from the associated template file
        /// </summary>
        /// <param name="fullFileName">to load the template from the specified file</param>
        public void Load(string fullFileName)
        {
            // Load adds to the existing collections and does not clear them, so a second Load on
            // the same instance merges both files.
            FullFileName = fullFileName;

            _xmlDoc = new XmlDocument();
            _xmlDoc.Load(FullFileName);

            if (_xmlDoc.DocumentElement == null)
            {
                throw new Exception($"not document element found for template '{Path.GetFileName(FullFileName)}'");
            }

            XmlNode xmlRoot = _xmlDoc.DocumentElement;
            // The root must be named JVS-ISO-Device-Manager. Data is read only from its first
            // ISO-Device child.
            if (xmlRoot == null || xmlRoot.Name != "JVS-ISO-Device-Manager" || _xmlDoc.DocumentElement == null)
            {
                throw new ApplicationException($"{FullFileName} is not an valid Display-Template");
            }

            XmlNode isoDeviceNode = _xmlDoc.DocumentElement.SelectSingleNode("ISO-Device");
            if (isoDeviceNode == null)
            {
                throw new ApplicationException($"{FullFileName} is not an valid Display-Template, ISO-Device node not found");
            }

            XmlNodeList platformNodes = isoDeviceNode.SelectNodes("SupportedPlatforms/Platform");
            if (platformNodes != null)
            {
                foreach (XmlNode platformNode in platformNodes)
                {
                    PlatformType pt = (PlatformType) platformNode.ReadAttributeAsInt("PlatformID");
                    // INVALID entries are skipped, and duplicates are added only once.
                    if (pt != PlatformType.INVALID)
                    {
                        if (!SupportedPlatformTypes.Contains(pt))
                        {
                            SupportedPlatformTypes.Add(pt);
                        }

                        bool Default = platformNode.ReadAttributeAsBool("Default", false);
                        if (Default)
                        {
                            // When several platforms are marked Default, the last one wins.
                            _defaultPlatform = pt;
                        }
                    }
                }
            }

            XmlNodeList commandNodes = isoDeviceNode.SelectNodes($"{ResXML.COMMANDS}/{ResXML.COMMAND}");
            if (commandNodes != null)
            {
                foreach (XmlNode commandNode in commandNodes)
                {
                    string cmd = commandNode.ReadAttribute(ResXML.NAME);
                    bool enabled = commandNode.ReadAttributeAsBool(ResXML.ENABLED, false);
                    // When a command appears twice, its first entry wins.
                    if (!SupportedCommands.ContainsKey(cmd))
                    {
                        SupportedCommands.Add(cmd, enabled);
                    }
                }
            }

            var keyboardLayoutNode = isoDeviceNode.SelectSingleNode(ResXML.KEYBOARD);
            if (keyboardLayoutNode != null)
            {
                KeyboardLayoutID = JVConvert.toInt(keyboardLayoutNode.GetXmlNodeAttribute(ResXML.LAYOUTID));
            }
            else
            {
                // -1 means the template has no keyboard node. The numpad uses the same rule.
                KeyboardLayoutID = -1;
            }
            var numpadLayoutNode = isoDeviceNode.SelectSingleNode(ResXML.NUMPAD);
            if (numpadLayoutNode != null)
            {
                NumpadLayoutID = JVConvert.toInt(numpadLayoutNode.GetXmlNodeAttribute(ResXML.LAYOUTID));
            }
            else
            {
                NumpadLayoutID = -1;
            }

            var deploymentNode = isoDeviceNode.SelectSingleNode(ResXML.DEPLOYMENT);
            if (deploymentNode != null)
            {
                // Without a deployment node, both deployment values stay null.
                DeploymentSystemRoot = JVConvert.toString(deploymentNode.GetXmlNodeAttribute(ResXML.SYSTEMROOT));
                DeploymentDefaultFolder = JVConvert.toString(deploymentNode.GetXmlNodeAttribute(ResXML.DEFAULTFOLDER));
            }
        }

        private string ReadAttributeFromISODeviceNode(string attributeName)
        {
            // Called before Load, _xmlDoc is null and this throws. After Load it reads the first
            // ISO-Device again each time.
            if( _xmlDoc.DocumentElement == null)
            {
                return string.Empty;
            }
            XmlNode isoDeviceNode = _xmlDoc.DocumentElement.SelectSingleNode("ISO-Device");
            return XmlUtils.ReadAttribute(isoDeviceNode, attributeName);
        }

        /// <summary>
        /// returns the name from the attribute with key "Name"
        /// </summary>
        public string Name
        {
            get { return ReadAttributeFromISODeviceNode("Name"); }
        }

        /// <summary>
        /// returns the name from the attribute with key "DisplayName"
        /// </summary>
        public string DisplayName
        { 
            get { return ReadAttributeFromISODeviceNode("DisplayName"); }
        }

        /// <summary>
        /// returns the name from the attribute with key "Description"
        /// </summary>
        public string Description        
        {
            get { return ReadAttributeFromISODeviceNode("Description"); }
        }

        /// <summary>
        /// returns the name from the attribute with key "LargeIconName"
        /// </summary>
        public string LargeIconName
        {
            get { return ReadAttributeFromISODeviceNode("LargeIconName"); }
        }

        /// <summary>
        /// Unique ServiceID for the display.
        /// Is relative to the jvDevices App-Data path.
        /// Can be used for JVDevices.wcf service invocations.
        /// </summary>
        public string ServiceID_RelativePath
        {
            // Computed from FullFileName relative to the devices folder, so it matches what
            // JVDisplay looks up only if the file is under that folder.
            get { return JetFileUtils.RelativePathTo(JVSpecialFolder.DevicesPath, FullFileName); }
        }

        /// <summary>
        /// returns if the given command is supported or not.
        /// For unsupported commands, the buttons usually stays hidden
        /// </summary>
        /// <param name="commandName">the command of the ButtonAction</param>
        /// <returns>true for supported commands</returns>
        public bool SupportsCommand(string commandName)
        {
            bool somethingELse;
            if (SupportedCommands.TryGetValue(commandName, out somethingELse))
            {
                return somethingELse;
            }

            // Unknown commands are supported by default. Only a listed command with Enabled false
            // returns false.
            return true;
        }
    }
}
