/*
 * Switches a project to a chosen platform by writing the platform's integer value into an
 * attribute on the root element of the project's XML file. DoConvert requires the project file and
 * a same-named file with a second extension to both exist, starts the shared conversion log in the
 * project's folder, runs the upgrade, then stops logging. The upgrade loads the XML, sets or adds
 * the attribute, and saves only when the file is not write-protected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Solnolia.Common;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVWorkspaceModel;

namespace Solnolia.JVERProjectConverterDotNet.VG2Linux {
    internal class VG2LinuxConverter {
        /// <summary>
        /// Taken from the shared Instance(), so log output goes to the same logger other callers
        /// use.
        /// </summary>
        private readonly CJVConversionLogger _conversionLogger;

        private PlatformType Platform { get; set; }

        private String ProjectFullFileName { get; set; }


        internal VG2LinuxConverter(String strProjectFullFileName, PlatformType newPlatform) {
            ProjectFullFileName = strProjectFullFileName;
            Platform = newPlatform;
            _conversionLogger = CJVConversionLogger.Instance();
        }

        public Boolean DoConvert() {
            if (!File.Exists(ProjectFullFileName)) { return false; }

            // Init conversion logging
            _conversionLogger.StartLogging(Path.GetDirectoryName(ProjectFullFileName));
            _conversionLogger.Log(JVConversionItem.VG2Linux, JVMessagetype.Message,
                                  String.Format(ResMsg.CURRENT_CONVERSIONTYPE, "VG2LINUX"));


            // Path.ChangeExtension replaces the project's extension, so this checks for a sibling
            // file with the same base name.
            if (!File.Exists(Path.ChangeExtension(ProjectFullFileName, ResFile.EXT_JOP))) { return false; }

            // Change Platform
            UpgradeProjectFile();

            _conversionLogger.StopLogging(false);

            return true;
        }

        /// <summary>
        /// Upgrade the given project file.
        /// </summary>
        private void UpgradeProjectFile() {
            // Create Xmlfile
            var projectXml = new System.Xml.XmlDocument();
            try {
                projectXml.Load(ProjectFullFileName);
            } catch (Exception e) {
                Trace.WriteLine(e.ToString());
                return;
            }

            _conversionLogger.Log(JVConversionItem.VG2Linux, JVMessagetype.Message,
                                  String.Format("Upgrade Project File: {0}", ProjectFullFileName));

            // Set platform
            var iPlatform = (int)Platform;
            var platformAttribute = projectXml.DocumentElement.Attributes.GetNamedItem(ResXML.PLATFORMID);
            if (platformAttribute == null) {
                XmlUtils.AddNodeAttribute(projectXml.DocumentElement, ResXML.PLATFORMID,
                                          iPlatform.ToString(CultureInfo.InvariantCulture));
            }
            else { platformAttribute.Value = iPlatform.ToString(CultureInfo.InvariantCulture); }

            // Save project File
            if (!JetFileUtils.IsFileWriteProtected(ProjectFullFileName, true, false)) {
                // Overwrites the loaded project file in place.
                XmlUtils.SaveFormatted(projectXml, ProjectFullFileName);
            }
        }
    }
}
