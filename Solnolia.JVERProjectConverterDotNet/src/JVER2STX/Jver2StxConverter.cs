/*
 * Upgrades a project on disk for an STX or STX vector target by rewriting its XML files in place
 * and then running CJVERProjectConverter. The three conversion methods share one order of steps:
 * check that the project file and its .jop file exist, start the shared logger in the project
 * folder, upgrade the project file, event nodes, macros and mask files, stop logging, and call
 * DoConvert with extra ConversionType flags. Each private step loads one XML file, changes it, and
 * saves it only when something changed and the file is not write-protected.
 * DoUpdateJverSystemResource separately merges new template resources into the project's resource
 * file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.ProductVersionInfo;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System.Xml;
using System.Xml.Linq;

namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
    /// <summary>
    /// Holds the project path and target platform given to the constructor, and reuses them in
    /// every upgrade step.
    /// </summary>
    class Jver2StxConverter
    {
        /// <summary>
        /// Comes from CJVConversionLogger.Instance(), so each method here writes to the same logger
        /// that other converters use.
        /// </summary>
        private readonly CJVConversionLogger _conversionLogger;

        #region Properties

        /// <summary>
        /// Target platform. Its numeric value is written into the project file, and it picks the
        /// event parameters taken from JVPlatformMgr.
        /// </summary>
        private PlatformType Platform { get; set; }
        private string ProjectFullFileName { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// When no platform is given, Platform stays Undefined, and UpgradeProjectFile writes the
        /// numeric value of Undefined into the project.
        /// </summary>
        internal Jver2StxConverter(string strProjectFullFileName, PlatformType newPlatform = PlatformType.Undefined)
        {
            ProjectFullFileName = strProjectFullFileName;
            Platform = newPlatform;

            _conversionLogger = CJVConversionLogger.Instance();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the plain STX upgrade; it returns false when the project or .jop file is missing,
        /// and true otherwise.
        /// </summary>
        public bool DoConvertJver2Stx()
        {
            if (!File.Exists(ProjectFullFileName))
                return false;

            //get project solution path as working directory
            string sWorkingDir = Path.GetDirectoryName(ProjectFullFileName);
            // Logging starts before the .jop check, so a missing .jop returns false while the
            // logging session is still open.
            _conversionLogger.StartLogging(sWorkingDir);
            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, "JVER2STX"));

            //1. update *.jop
            string sJopFullFileName = Path.ChangeExtension(ProjectFullFileName, ResFile.EXT_JOP);
            // The .jop path is the project path with its extension swapped, so both files must sit
            // side by side in one folder.
            if (!File.Exists(sJopFullFileName))
                return false;

            // Communication services are upgraded only here; the vector methods skip this step.
            UpgradeCommServices();
            UpgradeProjectFile();
            UpgradeEventNodes(sJopFullFileName);
            UpgradeMaskFiles(Path.GetDirectoryName(ProjectFullFileName));

            //6. set conversion flags
            _conversionLogger.StopLogging(true);

            // The logger is stopped before DoConvert runs, so the steps above are logged
            // separately from what the project converter does itself.
            CJVERProjectConverter jvConverter = new CJVERProjectConverter();
            ConversionType eConvType;

            // eConvType gets the flags the converter finds for this project, and the extra flags
            // below are ORed on top of them.
            jvConverter.IsConversionNeeded(ProjectFullFileName, out eConvType);

            //set potential unsupported display informations
            eConvType |= ConversionType.UNSUPPORTED_DISPLAYS;

            string sPortPath = Path.GetDirectoryName(ProjectFullFileName);

            // sPortPath starts as the project folder and is passed by ref, so DoConvert may change
            // it; it is not read again here.
            jvConverter.DoConvert(false, ProjectFullFileName, ref sPortPath, eConvType);

            return true;
        }

        /// <summary>
        /// Chains the STX upgrade with the vector upgrade and stops at the first failure. The
        /// project, event and mask steps run twice, both times with the same Platform.
        /// </summary>
        public bool DoConvertJver2StxVector()
        {
            if (!DoConvertJver2Stx())
                return false;

            return DoConvertJverstx2StxVector();
        }

        /// <summary>
        /// Upgrades a project that is already STX to STX vector. The steps match DoConvertJver2Stx,
        /// except that communication services are left alone and other flags are set.
        /// </summary>
        public bool DoConvertJverstx2StxVector()
        {
            if (!File.Exists(ProjectFullFileName))
                return false;

            //get project solution path as working directory
            string sWorkingDir = Path.GetDirectoryName(ProjectFullFileName);
            _conversionLogger.StartLogging(sWorkingDir);
            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, "JVERSTX2STXVECTOR"));

            //1. update *.jop
            string sJopFullFileName = Path.ChangeExtension(ProjectFullFileName, ResFile.EXT_JOP);
            if (!File.Exists(sJopFullFileName))
                return false;

            // Rewrites PLATFORMID with the current Platform, so the caller is expected to have
            // built this object with the vector platform.
            UpgradeProjectFile();
            UpgradeEventNodes(sJopFullFileName);
            UpgradeMaskFiles(Path.GetDirectoryName(ProjectFullFileName));

            //6. set conversion flags
            _conversionLogger.StopLogging(true);

            CJVERProjectConverter jvConverter = new CJVERProjectConverter();
            ConversionType eConvType;

            jvConverter.IsConversionNeeded(ProjectFullFileName, out eConvType);

            //set events and unsupported data aggregation flags
            eConvType = eConvType | ConversionType.EVENTS | ConversionType.UNSUPPORTED_DATA_AGGREGATION;

            //set potential unsupported dpd mode mask types in indication messages flag
            eConvType |= ConversionType.UNSUPPORTED_DPD_MODE_IN_INDICATION_MSG;

            string sPortPath = Path.GetDirectoryName(ProjectFullFileName);

            //update stxvector project
            jvConverter.DoConvert(false, ProjectFullFileName, ref sPortPath, eConvType);

            return true;
        }

        /// <summary>
        /// Upgrades an STX vector project to the multidisplay form. Compared with
        /// DoConvertJverstx2StxVector, it also logs unsupported displays and adds the display type
        /// argument to macro commands.
        /// </summary>
        public bool DoConvertJverstxVector2StxVectorMultidisplay()
        {
            if (!File.Exists(ProjectFullFileName))
                return false;

            //get project solution path as working directory
            string sWorkingDir = Path.GetDirectoryName(ProjectFullFileName);
            _conversionLogger.StartLogging(sWorkingDir);
            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, "JVERSTXVECTOR2STXVECTORMULTIDISPLAY"));

            //1. update *.jop
            string sJopFullFileName = Path.ChangeExtension(ProjectFullFileName, ResFile.EXT_JOP);
            if (!File.Exists(sJopFullFileName))
                return false;

            //update unsupported displays
            LogUnsupportedDisplays(PlatformType.STX_VECTOR);

            UpgradeProjectFile();
            UpgradeEventNodes(sJopFullFileName);
            // Must run on the .jop after the event upgrade, because both steps load and save the
            // same file one after the other.
            UpgradeMacroCommands(sJopFullFileName);
            UpgradeMaskFiles(Path.GetDirectoryName(ProjectFullFileName));

            //6. set conversion flags
            _conversionLogger.StopLogging(true);

            CJVERProjectConverter jvConverter = new CJVERProjectConverter();
            ConversionType eConvType;

            jvConverter.IsConversionNeeded(ProjectFullFileName, out eConvType);

            //set events and unsupported data aggregation flags
            eConvType |= ConversionType.EVENTS | ConversionType.UNSUPPORTED_DATA_AGGREGATION;

            //set potential unsupported dpd mode mask types in indication messages flag
            eConvType |= ConversionType.UNSUPPORTED_DPD_MODE_IN_INDICATION_MSG;

            string sPortPath = Path.GetDirectoryName(ProjectFullFileName);

            //update stxvector project
            jvConverter.DoConvert(false, ProjectFullFileName, ref sPortPath, eConvType);

            return true;
        }

        /// <summary>
        /// Adds resources from the template JVER resource file that the project's JVER resource
        /// file lacks. It returns true only when at least one resource was added. The caller reads
        /// showInformationDialog only in that case.
        /// </summary>
        public bool DoUpdateJverSystemResource(out bool showInformationDialog)
        {
            showInformationDialog = false;

            //project exists
            if (!File.Exists(ProjectFullFileName))
                return false;

            // The template comes from the templates special folder; without that folder there is
            // nothing to merge against.
            string jverFolder = new JetSpecialFolder().GetFolder(FolderID.TEMPLATES);

            if (string.IsNullOrEmpty(jverFolder))
                return false;

            // The template is loaded before the project file is checked, so a missing template
            // throws here even when the project has no resource file.
            XDocument JVERSystemResource = XDocument.Load(Path.Combine(jverFolder, "JVER" + ResFile.EXT_JRC));

            string projectFolder = Path.GetDirectoryName(ProjectFullFileName);

            string projectResourcePath = Path.Combine(projectFolder, "JVER" + ResFile.EXT_JRC);

            //file exists
            if (!File.Exists(projectResourcePath))
                return false;
            
            bool somethingNew = false;

            XDocument projectLanguageFile = XDocument.Load(projectResourcePath);

            // Compares the project file's product version with the upper bound. A result of zero
            // or more means the project is already at or above that bound and is left as it is.
            int comparisonResult = VersionMgr.CompareVersionString(projectLanguageFile.Root.Attribute(ResXML.PRODUCTVERSION).Value, ResProductVersions.UPDATESYSTEMRESOURCE_UPPER);

            if (comparisonResult >= 0)
                return false;

            _conversionLogger.StartLogging(projectFolder);
            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, string.Format(ResMsg.CURRENT_CONVERSIONTYPE, "SystemResourceUpdate"));

            var jverResources = JVERSystemResource.Root.Element(ResXML.RESOURCES).Elements(ResXML.RESOURCE);
            var projectResources = projectLanguageFile.Root.Element(ResXML.RESOURCES).Elements(ResXML.RESOURCE);

            // A placeholder inserted as the first resource, used as the insertion anchor. New
            // resources that come before any matching ID go to the top, in template order.
            XElement tempElement = new XElement(ResXML.RESOURCE);

            projectLanguageFile.Root.Element(ResXML.RESOURCES).AddFirst(tempElement);
            XElement previousResource = tempElement;

            // Keeps template order for new entries. For example, template IDs A, B, C against
            // project IDs B: A goes in after the placeholder (first), B moves the anchor to the
            // existing B, and C goes in right after B.
            foreach (XElement currentJVERResource in jverResources)
            {
                XAttribute jverTemplateAttribute = currentJVERResource.Attribute(ResXML.ID);
                // projectResources is a lazy query, so each lookup also sees resources added
                // earlier in this loop. A template ID listed twice is therefore added only once.
                XAttribute foundProjectAttribute = projectResources.Attributes(ResXML.ID).FirstOrDefault(element => element.Value.Equals(jverTemplateAttribute.Value));

                if (foundProjectAttribute != null)
                {
                    //id already exists in project resource files
                    previousResource = foundProjectAttribute.Parent;
                }
                else
                {
                    //id not exists in project resource files
                    somethingNew = true;
                    // Copies the template element, so the template document is never changed.
                    XElement newElement = new XElement(currentJVERResource);
                    previousResource.AddAfterSelf(newElement);
                    previousResource = newElement;
                }
            }

            // The placeholder must be removed before saving, or an empty resource would be written
            // into the project file.
            tempElement.Remove();

            if (somethingNew)
            {
                // The dialog is requested only when the project has more than two languages.
                showInformationDialog = projectLanguageFile.Root.Element(ResXML.LANGUAGES).Elements(ResXML.LANGUAGE).Count() > 2;
                // The new product version is set only when resources were added, so a file with
                // nothing new keeps its old version and is checked again on the next call.
                projectLanguageFile.Root.Attribute(ResXML.PRODUCTVERSION).SetValue("5.7.2.7013");
                if (!JetFileUtils.IsFileWriteProtected(projectResourcePath, true, false))
                    projectLanguageFile.Save(projectResourcePath);
            }
                
            _conversionLogger.StopLogging(true);

            return somethingNew;
        }
         

        //Update Communication Services
        private void UpgradeCommServices()
        {
            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, "Upgrade Communication Services");

            CommServicesConverter converter = new CommServicesConverter(ProjectFullFileName);
            converter.ConvertTags();
            converter.Save();
        }

        //Update Project-File
        private void UpgradeProjectFile()
        {
            // Sets the platform ID on the project's root element. A file that fails to load is
            // traced and skipped without logging a conversion message.
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(ProjectFullFileName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return;
            }

            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, string.Format("Upgrade Project File: {0}", ProjectFullFileName));

            int iPlatformId = (int)Platform;

            XmlNode attribNode = xmlDoc.DocumentElement.Attributes.GetNamedItem(ResXML.PLATFORMID);
            // Creates the attribute when it is missing and overwrites it otherwise. Invariant
            // culture keeps the number free of culture-specific formatting.
            if (attribNode == null)
                XmlUtils.AddNodeAttribute(xmlDoc.DocumentElement, ResXML.PLATFORMID, iPlatformId.ToString(CultureInfo.InvariantCulture));
            else
                attribNode.Value = iPlatformId.ToString(CultureInfo.InvariantCulture);

            // This check also guards every other save in this class; a write-protected file is
            // left unchanged without an error.
            if (!JetFileUtils.IsFileWriteProtected(ProjectFullFileName, true, false))
                XmlUtils.SaveFormatted(xmlDoc, ProjectFullFileName);  
        }

        //Update Mask-Files
        private void UpgradeMaskFiles(string sFolder)
        {
            //search masks in this folder

            string[] oFiles = Directory.GetFiles(sFolder, "*" + ResFile.EXT_JVI);
            foreach(string sFile in oFiles)
            {
                _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, string.Format("Upgrade Mask File: {0}", sFile));
                UpgradeEventNodes(sFile);
            }

            //search masks in subfolders

            string[] oFolders = Directory.GetDirectories(sFolder);
            foreach(string sSubFolder in oFolders)
            {
                UpgradeMaskFiles(sSubFolder);
            }
        }

        //Upgrade Event Nodes
        private void UpgradeEventNodes(string sFile)
        {
            // Sets event parameters in one file. A file that cannot be parsed is traced and left
            // unchanged.
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(sFile);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return;
            }

            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, "Upgrade Event Nodes");

            string xPath = string.Format("//{0}/{1}", ResXML.EVENTS, ResXML.EVENT);
            // The first path covers top-level events; the second covers events nested under an
            // event's sub-events. The file is saved if either pass changed something.
            bool bModified = UpgradeEventNodes(xmlDoc, xPath);

            xPath = string.Format("//{0}/{1}/{2}/{3}", ResXML.EVENTS, ResXML.EVENT, ResXML.SUBEVENTS, ResXML.EVENT);
            bModified |= UpgradeEventNodes(xmlDoc, xPath);

            if (bModified)
                if (!JetFileUtils.IsFileWriteProtected(sFile, true, false))
                    XmlUtils.SaveFormatted(xmlDoc, sFile);
        }

        /// <summary>
        /// Returns true when at least one event node got a new parameter value.
        /// </summary>
        private bool UpgradeEventNodes(XmlDocument xmlDoc, string xPath)
        {
            bool bModified = false;

            XmlNodeList eventNodes = xmlDoc.DocumentElement.SelectNodes(xPath);

            foreach (XmlNode node in eventNodes)
            {
                string sValue = XmlUtils.GetPropertyValue(node, ResXML.ID);

                if (string.IsNullOrEmpty(sValue))
                    continue;

                // A non-numeric ID makes Convert.ToInt32 throw a FormatException, which this
                // method does not catch.
                int id = Convert.ToInt32(sValue);
                
                // Events for which the platform has no parameter keep their current value.
                string paramValue = JVPlatformMgr.GetEventParameter(Platform, id);

                if (string.IsNullOrEmpty(paramValue))
                    continue;

                bool bHasParameterNode = XmlUtils.PropertyExists(node, ResXML.PARAM);
                
                // Only events that already have a parameter property are updated; no new parameter
                // property is created.
                if (bHasParameterNode)
                {
                    XmlUtils.SetPropertyValue(node, ResXML.PARAM, paramValue, true);
                    bModified = true;
                }
            }

            return bModified;
        }

        /// <summary>
        /// Adds a "DefaultDisplay" argument to macro commands whose platform definition has a
        /// display type parameter. The macro code is stored Base64-encoded as UTF-16 text in the
        /// code property of the macros object.
        /// </summary>
        private void UpgradeMacroCommands(string sFile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(sFile);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return;
            }

            if (xmlDoc.DocumentElement == null)
                return;

            _conversionLogger.Log(JVConversionItem.JVER2STX, JVMessagetype.Message, "Upgrade Macro Commands");

            string sValueComponent = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + JVConvert.GetClassNameFromType(ObjectType.MACROS) + "']/" +
                ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.MACROS + "']/" +
                ResXML.PROPERTY + "[@" + ResXML.NAME + "='" + ResXML.CODE + "']";

            bool bModified = false;

            /* load macro commands of the specific platform */
            XmlNodeList oPlatformCommands = JVPlatformMgr.GetPlatformTemplate(PlatformType.STX_VECTOR).XmlRoot.SelectNodes("//" + ResXML.COMMANDS + "/" + ResXML.COMMAND);

            if (oPlatformCommands == null || oPlatformCommands.Count < 1)
                return;

            List<string> commandsWithDisplayTypeParameter = new List<string>();

            foreach (XmlNode oCommand in oPlatformCommands)
            {
                // Commands marked disabled are skipped, so their calls in macros stay unchanged.
                bool isCommandEnabled = !JVConvert.toBool(((XmlElement)oCommand).GetAttribute("disabled"));

                if (!isCommandEnabled)
                    continue;

                XmlNode oParamNode = oCommand.SelectSingleNode(ResXML.PARAMETERS + "/" + ResXML.PARAMETER + "[@" + ResXML.NAME + "='" + ResXML.DISPLAYTYPE + "']");

                if (oParamNode == null)
                    continue;

                // Names are lower-cased here and below, so matching command names ignores case.
                commandsWithDisplayTypeParameter.Add(((XmlElement)oCommand).GetAttribute(ResXML.NAME).ToLower());
            }

            /* retrieve all macro code and update if needed */
            XmlNodeList oCodeNodes = xmlDoc.DocumentElement.SelectNodes(sValueComponent);

            if (oCodeNodes != null)
            {
                foreach (XmlNode oCodeNode in oCodeNodes)
                {
                    string sCode = Encoding.Unicode.GetString(Convert.FromBase64String(oCodeNode.InnerText));

                    // Code that already contains "DefaultDisplay" anywhere, in any case, is
                    // skipped as a whole, so running this twice does not add the argument twice.
                    if (sCode.IndexOf("DefaultDisplay", StringComparison.OrdinalIgnoreCase) <= -1)
                    {
                        bool changed = false;
                        string updatedCode = "";

                        /* extract macro commands into raw string entries */
                        string[] codeLines = sCode.Split(new[] { "\n\n" }, StringSplitOptions.None);

                        foreach(string sCodeLine in codeLines)
                        {
                            string sCodeLineTemp = sCodeLine;
                            string prefix = "";

                            //check if the command is Commented-Out
                            int firstNewLineIndex = sCodeLine.IndexOf('\n');

                            if (firstNewLineIndex > -1)
                            {
                                if (firstNewLineIndex > 0)
                                    prefix = sCodeLine.Substring(0, firstNewLineIndex);

                                sCodeLineTemp = sCodeLine.Substring(firstNewLineIndex + 1);
                            }

                            // An entry with no '(' gives an empty name and is copied through
                            // unchanged.
                            string commandName = ExtractCommandName(sCodeLineTemp).ToLower();

                            //found a command name, which we look for?
                            if (!string.IsNullOrEmpty(commandName) && commandsWithDisplayTypeParameter.Contains(commandName))
                            {
                                //find parameter code in macro command
                                int openParenIndex = sCodeLineTemp.LastIndexOf('(');
						        int closeParenIndex = sCodeLineTemp.LastIndexOf(')');

                                // openParenIndex > 0 requires at least one character before the last '('
                                // on the line. A missing or misordered pair of parentheses leaves
                                // the line unchanged.
                                if (openParenIndex > 0 && closeParenIndex > openParenIndex)
                                {
                                    string parameter = "";

                                    // When the parentheses are adjacent, as in "Cmd ()", parameter
                                    // stays empty, so no comma is added and the result is "Cmd
                                    // ("DefaultDisplay")".
                                    if ((closeParenIndex - openParenIndex) > 1)
                                    {
                                        //get parameter content
                                        parameter = sCodeLineTemp.Substring(openParenIndex + 1, (closeParenIndex - openParenIndex)).Trim();
                                    }

                                    string addString = "\"DefaultDisplay\"";

                                    if (!string.IsNullOrEmpty(parameter))
                                        addString = ", " + addString;

                                    changed = true;

                                    //insert the new parameter
                                    sCodeLineTemp = sCodeLineTemp.Substring(0, closeParenIndex) + addString + sCodeLineTemp.Substring(closeParenIndex);
                                }
                            }

                            // Every entry is rebuilt as prefix, line break, command, blank line,
                            // whether or not it changed. The rebuilt text is written back only
                            // when at least one command changed.
                            updatedCode += prefix + "\n" + sCodeLineTemp + "\n\n";
                        }

                        if (changed)
                        {
                            bModified = true;
                            Encoding oEnc = Encoding.Unicode;
                            // Re-encodes with the same UTF-16 and Base64 steps used for reading,
                            // so the stored format stays the same.
                            oCodeNode.InnerText = Convert.ToBase64String(oEnc.GetBytes(updatedCode));
                        }
                    }
                }
            }

            if (bModified)
                if (!JetFileUtils.IsFileWriteProtected(sFile, true, false))
                    XmlUtils.SaveFormatted(xmlDoc, sFile);
        }

        /// <summary>
        /// extracts the command name of a macro command inside a single code line
        /// example:
        /// "Command (P1, ID, Type, ...)" => "Command"
        /// </summary>
        public static string ExtractCommandName(string sCode)
	    {
		    // Returns an empty string for null or empty input, or when the code has no '('. Spaces
		    // around the name are trimmed, so "  Show  (x)" gives "Show".
		    string sCommandName = "";
		
		    if(string.IsNullOrEmpty(sCode))
			    return sCommandName;

            //Command starts with the command name, then a parametrized list is  following
            int startIndex = sCode.IndexOf("(", StringComparison.OrdinalIgnoreCase);

            if (startIndex < 0)
                return sCommandName;

            //extract command name
            sCommandName = sCode.Substring(0, startIndex).Trim();

            return sCommandName;
	    }

        /// <summary>
        /// Determine displays with an address that is not supported by a logic device 
        /// and log these warnings
        /// Note: Display file must exist
        /// </summary>
        private void LogUnsupportedDisplays(PlatformType platformType)
        {
            // The display list comes from the project's .jvd file. If that file is missing, or has
            // no root, nothing is logged.
            string sDisplayFile = Path.ChangeExtension(ProjectFullFileName, ResFile.EXT_JVD);

            if (!File.Exists(sDisplayFile))
                return;

            XDocument xDataDoc = XDocument.Load(sDisplayFile);

            if (xDataDoc.Root == null)
                return;

            // Each display's service ID names a logic device file with the .jld extension in the
            // devices folder.
            foreach (XElement xDisplay in xDataDoc.Root.Elements(ResXML.ISO_DEVICE))
            {
                if (xDisplay != null && xDisplay.Attribute(ResXML.SERVICEID) != null)
                {
                    string sLogicDevicePath = JVSpecialFolder.DevicesPath;
                    string sLogicDeviceFile = Path.Combine(sLogicDevicePath,
                        Path.ChangeExtension(xDisplay.Attribute(ResXML.SERVICEID).Value, ResFile.EXT_JLD));

                    // A display whose logic device file is missing cannot be checked and is skipped,
                    // so the conversion goes on.
                    if (!File.Exists(sLogicDeviceFile))
                        continue;

                    XDocument xLogicDeviceDoc = XDocument.Load(sLogicDeviceFile);

                    bool bIsSupported = true;

                    // Goes through the platforms listed in the logic device file. A platform ID
                    // that cannot be parsed becomes 0 through TryParse.
                    foreach (XElement xPlatform in xLogicDeviceDoc.Root.Element(ResXML.ISO_DEVICE).Element(ResXML.SUPPORTEDPLATFORMS).Elements(ResXML.PLATFORM))
                    {
                        if (xPlatform != null && xPlatform.Attribute(ResXML.PLATFORMID) != null)
                        {
                            uint iPlatformId;
                            uint.TryParse(xPlatform.Attribute(ResXML.PLATFORMID).Value, out iPlatformId);
                            if (iPlatformId == (uint)(int)platformType)
                            {
                                bIsSupported = false;
                                break;
                            }
                        }
                    }

                    // The warning is logged only when the loop ends without finding a platform ID
                    // equal to platformType's numeric value, which leaves bIsSupported true.
                    if (bIsSupported)
                    {
                        string sDisplayName = xDisplay.Attribute(ResXML.NAME).Value;
                        string sWarnMessage = string.Format(ResWarnMsg.DISPLAY_NOT_SUPPORTED_ON_PLATFORM, sDisplayName, 
                            platformType.ToEnumDescription());

                        _conversionLogger.Log(JVConversionItem.JVER2STX,
                            JVMessagetype.Warning,
                            sWarnMessage);
                    }
                }
            }
        }
        #endregion

    }
}
