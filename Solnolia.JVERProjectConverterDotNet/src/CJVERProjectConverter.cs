/*
 * Converts projects and workspaces from older formats and between platforms, renames them, and
 * reports the results through a conversion log. IsConversionNeeded reads the file's product
 * version and platform and returns a set of ConversionType flags. Before it does, it upgrades the
 * device and config XML files beside each project from templates. The product version it reads is
 * cached in OldProductVersion, and DoConvert later hands that cached value to the internal
 * converter. The cache is cleared once DoConvert finishes. Every converting entry point first zips
 * the project's directory as a backup and then delegates to a specialised converter class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using ICSharpCode.SharpZipLib.Zip;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.ProductVersionInfo;
using Solnolia.JVERProjectConverterDotNet.JVER2STX;
using Solnolia.JVERProjectConverterDotNet.XMLConverter;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.VG2Linux;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;

namespace Solnolia.JVERProjectConverterDotNet
{
    public class CJVERProjectConverter : IJverProjectConverterDotNet
    {
        /// <summary>
        /// Together with OldProductVersion, this flag caches the product version of the first file
        /// checked. IsConversionNeeded and IsResourceFileConversionNeeded only store a version
        /// while the flag is false. DoConvert clears the flag, so the next check reads the version
        /// afresh. Until then, every check compares against the cached value, even when it is
        /// looking at a different file.
        /// </summary>
        internal bool OldProductVersionSet { get; set; }
        private string OldProductVersion { get; set; }

        public bool DoConvert(bool bIsWorkspace, string strOldProjectFullFileName, ref string strNewWorkingDirectory, ConversionType eConversionType)
        {
            // The old workspace directory is the folder that holds the file being converted. For
            // C:\P\A.jvp that is C:\P, and Name is A.jvp. The new workspace directory is the
            // target supplied by the caller.
            XMLConverter.SJVConverterInitialData sJVConverterInitialData = new XMLConverter.SJVConverterInitialData
            {
                ConversionType = eConversionType,
                JVSProductVersion = "5.7.2.7013",
                Name = System.IO.Path.GetFileName(strOldProjectFullFileName),
                OldWorkspaceDir = System.IO.Path.GetDirectoryName(strOldProjectFullFileName),
                NewWorkspaceDir = strNewWorkingDirectory
            };
            // The working directories mirror the workspace directories, and the mask, start page
            // and resource fields start empty. The internal converter therefore begins at step 0
            // with only the two directories filled in.
            sJVConverterInitialData.OldWorkingDir = sJVConverterInitialData.OldWorkspaceDir;
            sJVConverterInitialData.NewWorkingDir = sJVConverterInitialData.NewWorkspaceDir;
            sJVConverterInitialData.OldMaskDir = string.Empty;
            sJVConverterInitialData.NewMaskDir = string.Empty;
            sJVConverterInitialData.StartPage = string.Empty;
            sJVConverterInitialData.OldResourcePath = string.Empty;
            sJVConverterInitialData.ConversionStep = 0;
            sJVConverterInitialData.ProjectConverterDotNet = this;
            // This carries the version cached by an earlier IsConversionNeeded call. If no check
            // ran since the last reset, it is whatever value was last stored, or null if nothing
            // was ever stored.
            sJVConverterInitialData.OldProductVersion = OldProductVersion;
            // The backup zip is written before the internal converter touches anything, so a
            // failed conversion still leaves an archive of the original folder.
            CreateBackupZip(strOldProjectFullFileName);
            CJVERProjectConverterInternal cJVERProjectConverterInternal = new CJVERProjectConverterInternal(sJVConverterInitialData);
            var bConverted = cJVERProjectConverterInternal.Convert(bIsWorkspace);
            // After the conversion, the ref argument is turned into the full path of the converted
            // file inside the new directory. For example, D:\Out combined with A.jvp gives
            // D:\Out\A.jvp.
            strNewWorkingDirectory = System.IO.Path.Combine(strNewWorkingDirectory, System.IO.Path.GetFileName(strOldProjectFullFileName));
            // Resetting the flag lets the next IsConversionNeeded call capture the product version
            // of the next file.
            OldProductVersionSet = false;
            return bConverted;
        }

        public bool DoConvertJVER2STX(string strProjectFullFileName, PlatformType newPlatform)
        {
            // The target must be a non-vector STX JVER platform. Vector targets are rejected here
            // because they use the separate vector methods below.
            if (!PlatformIdentification.IsSTXJVERPlatform(newPlatform, false) || PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new Jver2StxConverter(strProjectFullFileName, newPlatform);
            return converter.DoConvertJver2Stx();
        }

        public bool DoConvertJVER2STXVector(string strProjectFullFileName, PlatformType newPlatform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new Jver2StxConverter(strProjectFullFileName, newPlatform);
            // The non-short-circuit & makes both steps run even when the first one fails. The
            // result is true only if both succeed.
            return converter.DoConvertJver2StxVector() & DoConvertAddAnimationParameterForCmd(strProjectFullFileName, newPlatform);
        }

        public bool DoConvertJVER2STXVectorMultidisplay(string strProjectFullFileName, PlatformType newPlatform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new Jver2StxConverter(strProjectFullFileName, newPlatform);
            // All three steps always run, in this order: vector conversion, animation parameter
            // update, then multidisplay conversion. Any single failure makes the combined result
            // false.
            return converter.DoConvertJver2StxVector() & DoConvertAddAnimationParameterForCmd(strProjectFullFileName, newPlatform) & converter.DoConvertJverstxVector2StxVectorMultidisplay();
        }

        public bool DoConvertJVERSTX2STXVector(string strProjectFullFileName, PlatformType newPlatform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new Jver2StxConverter(strProjectFullFileName, newPlatform);
            // This differs from DoConvertJVER2STXVector only in its first step, which starts from
            // an STX-based project rather than a plain JVER one.
            return converter.DoConvertJverstx2StxVector() & DoConvertAddAnimationParameterForCmd(strProjectFullFileName, newPlatform);
        }

        public bool DoConvertJVERSTX2STXVectorMultidisplay(string strProjectFullFileName, PlatformType newPlatform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new Jver2StxConverter(strProjectFullFileName, newPlatform);
            return converter.DoConvertJverstx2StxVector() & DoConvertAddAnimationParameterForCmd(strProjectFullFileName, newPlatform) & converter.DoConvertJverstxVector2StxVectorMultidisplay();
        }

        public bool DoConvertJVERSTXVector2STXVectorMultidisplay(string strProjectFullFileName, PlatformType newPlatform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new Jver2StxConverter(strProjectFullFileName, newPlatform);
            // The project is assumed to be a vector project already, so only the animation
            // parameter update and the multidisplay step run. Both always execute.
            return DoConvertAddAnimationParameterForCmd(strProjectFullFileName, newPlatform) & converter.DoConvertJverstxVector2StxVectorMultidisplay();
        }

        public bool DoConvertVG2Linux(string strProjectFullFileName, PlatformType newPlatform)
        {
            if (!PlatformIdentification.IsJVERSTXVectorPlatform(newPlatform))
            {
                return false;
            }

            CreateBackupZip(strProjectFullFileName);
            var converter = new VG2LinuxConverter(strProjectFullFileName, newPlatform);
            // Only vector STX targets are accepted. The actual work is done by VG2LinuxConverter
            // after the backup.
            return converter.DoConvert();
        }

        /// <summary>
        /// This step calls IsConversionNeeded, which may upgrade config files on disk, cache the
        /// product version and show a dialog. It returns true, meaning nothing failed, when no
        /// conversion or no animation update is needed.
        /// </summary>
        private bool DoConvertAddAnimationParameterForCmd(string strProjectFullFileName, PlatformType platform)
        {
            if (!IsConversionNeeded(strProjectFullFileName, out var eConversionType))
            {
                return true;
            }

            if (!eConversionType.HasFlag(ConversionType.UPDATEANIMATIONPARAMETER))
            {
                // Nothing to do here
                return true;
            }

            // Only the name and working directory are filled in, because the object pool converter
            // needs nothing more for this single update.
            var sJVConverterInitialData = new SJVConverterInitialData
            {
                ConversionType = ConversionType.UPDATEANIMATIONPARAMETER,
                JVSProductVersion = "5.7.2.7013",
                Name = System.IO.Path.GetFileName(strProjectFullFileName),
                NewWorkingDir = System.IO.Path.GetDirectoryName(strProjectFullFileName)
            };

            // The object pool file sits next to the project file under the same base name with the
            // object pool extension. For example, A.jvp becomes A plus that extension.
            sJVConverterInitialData.Name = System.IO.Path.ChangeExtension(sJVConverterInitialData.Name, ResFile.EXT_JOP);

            var cJVObjectPoolConverter = new JVObjectPoolConverter(sJVConverterInitialData);
            return cJVObjectPoolConverter.ConvertAddAnimationParameterForCmd(platform);
        }

        /// <summary>
        /// For a workspace, this converts or removes the projects on unsupported platforms and
        /// returns the combined result. For a single project, it returns false both when nothing
        /// was eligible and when converting was declined. A false result therefore does not always
        /// mean failure.
        /// </summary>
        public bool DoConvertUnsupportedPlatforms(string strProjectOrWorkspaceFullFileName, bool bConverUnsupportedProjects, bool bIsWorkspace)
        {
            if (!System.IO.File.Exists(strProjectOrWorkspaceFullFileName))
            {
                return false;
            }

            PlatformType projectPlatform;
            if (bIsWorkspace)
            {
                var hasProjectsNotConvertable = false;
                var result = true;

                // Elements are collected here and removed after the loop, because removing them
                // while the lazy Elements enumeration is still running would disturb it.
                List<System.Xml.Linq.XElement> elementsToRemove = new List<System.Xml.Linq.XElement>();
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(strProjectOrWorkspaceFullFileName);
                if (doc.Root != null)
                {
                    foreach (var el in doc.Root.Elements(ResXML.PROJECT))
                    {
                        // Project paths in the workspace are relative to the workspace file's
                        // folder. A missing project file reads as UNDEFINED and is then skipped by
                        // the platform check.
                        projectPlatform = ReadPlatformTypeFromProjectFile(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strProjectOrWorkspaceFullFileName), el.Attribute(ResXML.PATH).Value));

                        if (!PlatformIdentification.IsNonSTXJVERPlatform(projectPlatform))
                        {
                            continue;
                        }

                        if (bConverUnsupportedProjects)
                        {
                            var projectPath = el.Attribute(ResXML.PATH).Value;
                            // The results are combined with &=, so one failed project makes the
                            // overall result false while the remaining projects are still
                            // attempted.
                            result &= ConvertUnsupportedProject(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strProjectOrWorkspaceFullFileName), projectPath), projectPlatform);
                        }
                        else
                        {
                            // When conversion is declined, the project is removed from the
                            // workspace instead. Only this branch leads to the workspace file
                            // being saved.
                            hasProjectsNotConvertable = true;
                            elementsToRemove.Add(el);
                        }
                    }

                    while (elementsToRemove.Count > 0)
                    {
                        var elementToRemove = elementsToRemove[0];
                        elementsToRemove.Remove(elementToRemove);

                        elementToRemove.Remove();
                    }
                }

                // The workspace file is rewritten only if projects were removed and it is not
                // write-protected. Conversions alone leave it unchanged.
                if (hasProjectsNotConvertable && !JetFileUtils.IsFileWriteProtected(strProjectOrWorkspaceFullFileName, true))
                {
                    doc.Save(strProjectOrWorkspaceFullFileName);
                }

                return result;
            }

            projectPlatform = ReadPlatformTypeFromProjectFile(strProjectOrWorkspaceFullFileName);
            if (!PlatformIdentification.IsNonSTXJVERPlatform(projectPlatform))
            {
                return false;
            }

            if (!bConverUnsupportedProjects)
            {
                return false;
            }

            var convertedSuccessfully = ConvertUnsupportedProject(strProjectOrWorkspaceFullFileName, projectPlatform);
            return convertedSuccessfully;
        }

        public bool DoConvertResourceFile(string strProjectFullFileName, IsoLanguagesManager isoLanguagesManager, string oldResourceFileName, out string newResourceFileName, ref string defaultLanguageName, List<string> includedResources, ConversionType eConversionType, Dictionary<string, string> oldToNewResourceIds)
        {
            // The test is Equals rather than HasFlag, so a value that combines this flag with any
            // other takes the false path.
            if (eConversionType.Equals(ConversionType.UPDATERESOURCEFORMAT2012))
            {
                var initialData = new SJVConverterInitialData
                {
                    Name = System.IO.Path.GetFileName(oldResourceFileName),
                    OldWorkingDir = System.IO.Path.GetDirectoryName(oldResourceFileName),
                    NewWorkingDir = System.IO.Path.GetDirectoryName(oldResourceFileName), //Will be the same directory since only one File will be changed.
                    ProjectConverterDotNet = this,
                    ConversionType = eConversionType,
                    JVSProductVersion = "5.7.2.7013"
                };

                // Logging is directed to the project's folder, so the warning and error counters
                // read later by GetMessageCountersStatic reflect this resource conversion.
                CJVConversionLogger.Instance().StartLogging(System.IO.Path.GetDirectoryName(strProjectFullFileName));

                var converter = new CJVResourceConverter(initialData, isoLanguagesManager);
                converter.ConvertToResourceFormat2012(includedResources, null, ResourceFileType.VisionManagement, null, ref defaultLanguageName);

                // The new name is built from the format resource, the old base name and the
                // resource extension. It is computed from the name alone, not read back from the
                // converter.
                newResourceFileName = string.Format(ResXML.RESOURCECONVERSION2012, System.IO.Path.GetFileNameWithoutExtension(initialData.Name), ResFile.EXT_JRC);

                CJVConversionLogger.Instance().StopLogging();

                // True is reported whenever this branch runs. The outcome of the conversion is
                // only visible through the logger counters.
                return true;
            }

            newResourceFileName = string.Empty;
            return false;
        }

        public bool DoCompressObjectPool(string strObjectPoolFullFileName)
        {
            if (System.IO.File.Exists(strObjectPoolFullFileName))
            {
                var objectPoolCompressor = new ObjectPoolCompressor.JVObjectPoolCompressor();
                if (!objectPoolCompressor.Equals(null))
                {
                    // The object pool files are archived before compression changes them.
                    // CreateObjectPoolBackupZip covers only the pool file types in this folder.
                    CreateObjectPoolBackupZip(strObjectPoolFullFileName);
                    objectPoolCompressor.CompressObjectPool(strObjectPoolFullFileName);
                    return true;
                }
            }

            // False means the given object pool file does not exist.
            return false;
        }

        /// <summary>
        /// The flags are built up with |= from several independent checks. The result is true
        /// whenever any flag is set. Calling this has side effects: it upgrades config XML on disk,
        /// may rewrite system resources, may show a dialog, and may cache the product version.
        /// </summary>
        public bool IsConversionNeeded(string strOldProjectFullFileName, out ConversionType eConversionType)
        {
            CheckAndUpgradeDeviceAndJverConfigFiles(strOldProjectFullFileName);

            eConversionType = ConversionType.NOCONVERSIONNEEDED;
            var fileInfo = new System.IO.FileInfo(strOldProjectFullFileName);
            if (fileInfo.Exists)
            {
                // This extension comparison is case-sensitive, unlike the one in
                // CheckAndUpgradeDeviceAndJverConfigFiles.
                var isWorkspace = fileInfo.Extension.Equals(ResFile.EXT_JVW);
                var xmlDocument = new XmlDocument();
                try
                {
                    xmlDocument.Load(strOldProjectFullFileName);
                }
                catch (Exception)
                {
                    // On a load failure the flag is replaced rather than combined, and the checks
                    // below, which need the document, are skipped.
                    eConversionType = ConversionType.XMLEXCEPTION;
                    // Here an unreadable file counts as needing conversion.
                    // IsResourceFileConversionNeeded returns false in the same situation.
                    return true;
                }

                var updatesDoneInSystemResources = false;
                if (isWorkspace)
                {
                    var xPath = string.Format("//{0}", ResXML.PROJECT);
                    var projectList = xmlDocument.DocumentElement.SelectNodes(xPath);
                    if (projectList != null && projectList.Count > 0)
                    {
                        foreach (XmlNode project in projectList)
                        {
                            var updateDone = false;
                            // Each project's path is read relative to the workspace folder. The
                            // unsupported-platform, mask and system resource checks all run for
                            // every listed project.
                            var projectPath = project.Attributes.GetNamedItem(ResXML.PATH).Value;
                            var projectFullFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strOldProjectFullFileName), projectPath);
                            CheckForUnsupportedPlatform(projectFullFileName, ref eConversionType);

                            CJVProjectConverter.CheckForNeededMasks(projectFullFileName, ref eConversionType);

                            var converter = new Jver2StxConverter(projectFullFileName);
                            converter.DoUpdateJverSystemResource(out updateDone);
                            // The update results are ORed together, so the notification dialog
                            // below appears at most once per call, even when several projects were
                            // updated.
                            updatesDoneInSystemResources |= updateDone;
                        }
                    }
                }
                else
                {
                    var converter = new Jver2StxConverter(strOldProjectFullFileName);
                    converter.DoUpdateJverSystemResource(out updatesDoneInSystemResources);
                    // For a single project, the system resources are updated before the platform
                    // check. For a workspace, the order is reversed, but both steps still run for
                    // each project.
                    CheckForUnsupportedPlatform(strOldProjectFullFileName, ref eConversionType);
                }

                if (updatesDoneInSystemResources)
                {
                    var form = new DlgSystemResourceUpdated();
                    form.ShowDialog();
                }

                // Version-based flags are only set when the root element carries a product version
                // attribute. Without one, only the platform and mask flags can be set.
                var nmJVVersion = xmlDocument.DocumentElement.Attributes.GetNamedItem(ResXML.PRODUCTVERSION) as XmlAttribute;
                if (nmJVVersion != null)
                {
                    if (OldProductVersionSet.Equals(false))
                    {
                        OldProductVersionSet = true;
                        OldProductVersion = nmJVVersion.Value;
                    }

                    // Each range check treats LOWER as inclusive and UPPER as exclusive. A version
                    // equal to LOWER gives a compare result of 0 or more against LOWER and below 0
                    // against UPPER, so it is flagged. A version equal to UPPER is not.
                    int nCompareResult = VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.NONEOOPROJECTSTOOOPROJECTS_UPPER);
                    int nCompareResultLo = VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.NONEOOPROJECTSTOOOPROJECTS_LOWER);
                    if (nCompareResult < 0 && nCompareResultLo >= 0)
                    {
                        // OldProduct version "smaller" than the transition version
                        eConversionType |= ConversionType.NONOOPROJECTSTOOOPROJECTS;

                        // Because of this early return, none of the later version flags are added
                        // when this transition applies.
                        return true; // conversion mandatory, so there is no need to check with the following checks                        
                    }

                    nCompareResult = VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.REMOVEDEPLOYMENTFROMPROJECTFILE_UPPER);
                    nCompareResultLo = VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.REMOVEDEPLOYMENTFROMPROJECTFILE_LOWER);
                    if (nCompareResult < 0 && nCompareResultLo >= 0)
                    {
                        // OldProduct version "smaller" than the transition version
                        eConversionType |= ConversionType.REMOVEDEPLOYMENTFROMPROJECTFILE;
                    }


                    nCompareResult = VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATEISODEVICECONFIGURATION_UPPER);
                    nCompareResultLo = VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATEISODEVICECONFIGURATION_LOWER);
                    if (nCompareResult < 0 && nCompareResultLo >= 0)
                    {
                        // OldProduct version "smaller" than the transition version
                        eConversionType |= ConversionType.ISODEVICECONFIGURATION;
                    }

                    // The checks from here on have only an upper bound, so every version older
                    // than the bound gets the flag, however old it is.
                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATEISOPOLYGONANDLINEPOINTS_UPPER) < 0)
                    {
                        // OldProductVersion "smaller" than the end of the update.
                        eConversionType |= ConversionType.ISOPOLYGONANDLINEPOINTS;
                    }

                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATERESOURCEFORMAT2012_UPPER) < 0)
                    {
                        eConversionType |= ConversionType.UPDATERESOURCEFORMAT2012;
                    }

                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATEPROJECTCHILDS2012_UPPER) < 0)
                    {
                        eConversionType |= ConversionType.UPDATEPROJECTCHILDS;
                    }

                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATE_REMOVE_TAGDB_ARRAYSIZE) < 0)
                    {
                        eConversionType |= ConversionType.UPDATE_REMOVE_TAGDB_ARRAYSIZE;
                    }

                    // The communication update applies only to STX JVER projects. For a workspace,
                    // one qualifying project is enough. Any exception while reading the files
                    // leaves this flag unset and does not stop the remaining checks.
                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATECOMMUNICATION2012_UPPER) < 0)
                    {
                        try
                        {
                            if (System.IO.Path.GetExtension(strOldProjectFullFileName).Equals(Solnolia.Common.DataTypes.Resources.ResFile.EXT_JVP))
                            {
                                var document = new XmlDocument();
                                document.Load(strOldProjectFullFileName);

                                if (document.DocumentElement != null && PlatformIdentification.IsSTXJVERPlatform((PlatformType)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(document.DocumentElement, ResXML.PLATFORMID)), false))
                                {
                                    eConversionType |= ConversionType.UPDATECOMMUNICATION2012;
                                }
                            }
                            else if (System.IO.Path.GetExtension(strOldProjectFullFileName).Equals(Solnolia.Common.DataTypes.Resources.ResFile.EXT_JVW))
                            {
                                var document = new XmlDocument();
                                document.Load(strOldProjectFullFileName);

                                if (document.DocumentElement != null)
                                {
                                    var projectNodeList = document.DocumentElement.SelectNodes("Project");
                                    if (projectNodeList != null)
                                    {
                                        foreach (var projectNode in projectNodeList)
                                        {
                                            if (projectNode is XmlElement projectElement)
                                            {
                                                var relativeProjPath = projectElement.GetAttribute(Solnolia.Common.DataTypes.Resources.ResXML.PATH);
                                                var absoluteProjPath = Path.Combine(Path.GetDirectoryName(strOldProjectFullFileName), relativeProjPath);
                                                if (File.Exists(absoluteProjPath))
                                                {
                                                    var tmpDocument = new XmlDocument();
                                                    tmpDocument.Load(absoluteProjPath);
                                                    if (tmpDocument.DocumentElement != null && PlatformIdentification.IsSTXJVERPlatform((PlatformType)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(tmpDocument.DocumentElement, ResXML.PLATFORMID)), false))
                                                    {
                                                        eConversionType |= ConversionType.UPDATECOMMUNICATION2012;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATE_CMD_CLEARALARMDLG) < 0)
                    {
                        eConversionType |= ConversionType.UPDATE_CMD_CLEARALARMDLG;
                    }

                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATEANIMATIONPARAMETER_UPPER) < 0)
                    {
                        eConversionType |= ConversionType.UPDATEANIMATIONPARAMETER;
                    }

                    // The line style updates also require a vector platform. For a workspace, one
                    // existing vector project is enough.
                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATE_LISTBOX_LINESTYLE) < 0 && IsVectorPlatform(strOldProjectFullFileName))
                    {
                        eConversionType |= ConversionType.UPDATE_LISTBOX_LINESTYLE;
                    }

                    if (VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATE_CHECKBOX_LINESTYLE) < 0 && IsVectorPlatform(strOldProjectFullFileName))
                    {
                        eConversionType |= ConversionType.UPDATE_CHECKBOX_LINESTYLE;
                    }
                }
            }
            return !eConversionType.Equals(ConversionType.NOCONVERSIONNEEDED);
        }

        /// <summary>
        /// A project file is judged by its own platform ID. A workspace counts as vector if any
        /// existing project it lists is a vector project. Any other extension gives false.
        /// </summary>
        private bool IsVectorPlatform(string sWorkspaceOrProjectFilePath)
        {
            if (Path.GetExtension(sWorkspaceOrProjectFilePath).Equals(ResFile.EXT_JVP))
            {
                return PlatformIdentification.IsJVERSTXVectorPlatform(GetPlatformFromFile(sWorkspaceOrProjectFilePath));
            }
            if (Path.GetExtension(sWorkspaceOrProjectFilePath).Equals(ResFile.EXT_JVW))
            {
                XmlDocument document = new XmlDocument();
                document.Load(sWorkspaceOrProjectFilePath);

                if (document.DocumentElement != null)
                {
                    var projectNodeList = document.DocumentElement.SelectNodes("Project");
                    if (projectNodeList != null)
                    {
                        foreach (var projectNode in projectNodeList)
                        {
                            if (projectNode is XmlElement projectElement)
                            {
                                var relativeProjPath = projectElement.GetAttribute(Solnolia.Common.DataTypes.Resources.ResXML.PATH);
                                var absoluteProjPath = Path.Combine(Path.GetDirectoryName(sWorkspaceOrProjectFilePath), relativeProjPath);
                                if (File.Exists(absoluteProjPath) && PlatformIdentification.IsJVERSTXVectorPlatform(GetPlatformFromFile(absoluteProjPath)))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Null or empty paths and documents without a root both give UNDEFINED. Otherwise the
        /// platform ID attribute of the root is converted to an integer and cast to PlatformType.
        /// </summary>
        private PlatformType GetPlatformFromFile(string sFilePath)
        {
            if (string.IsNullOrEmpty(sFilePath))
            {
                return PlatformType.UNDEFINED;
            }
            XmlDocument document = new XmlDocument();
            document.Load(sFilePath);
            if (document.DocumentElement != null)
            {
                return (PlatformType)JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(document.DocumentElement, ResXML.PLATFORMID));
            }
            return PlatformType.UNDEFINED;
        }

        /// <summary>
        /// Unlike RenameProject, this neither checks that the file exists nor creates a backup.
        /// Everything is handled by CJVWorkspaceConverter.
        /// </summary>
        public bool RenameWorkspace(string strOldWorkspaceFullFileName, string strNewWorkspaceFileName, bool bRenameDirectory, ref string strNewWorkspaceFullFileName)
        {
            var xmlConverter = new CJVWorkspaceConverter(new SJVConverterInitialRenamingData
            {
                RenameDirectory = bRenameDirectory,
                ConversionType = ConversionType.RENAMEWORKSPACE,
                NewFileName = strNewWorkspaceFileName,
                OldFullFileName = strOldWorkspaceFullFileName
            });
            return xmlConverter.RenameWorkspace(ref strNewWorkspaceFullFileName);
        }

        public bool RenameProject(string strOldProjectFullFileName, string strNewProjectFileName, string strWorkspaceFullFileName, bool bRenameDirectory, ref string strNewProjectFullFileName)
        {
            if (!System.IO.File.Exists(strOldProjectFullFileName))
            {
                return false;
            }

            // The backup is made only after the existence check passes, and before
            // CJVProjectConverter renames anything.
            CreateBackupZip(strOldProjectFullFileName);

            var xmlConverter = new CJVProjectConverter(new SJVConverterInitialRenamingData
            {
                RenameDirectory = bRenameDirectory,
                ConversionType = ConversionType.RENAMEPROJECT,
                NewFileName = strNewProjectFileName,
                OldFullFileName = strOldProjectFullFileName,
                WorkspaceDir = strWorkspaceFullFileName
            });
            return xmlConverter.RenameProject(ref strNewProjectFullFileName);
        }

        /// <summary>
        /// The ref arguments are only overwritten when the dialog is confirmed. On Cancel, they
        /// keep the caller's values and the method returns false.
        /// </summary>
        public bool ShowDlgRenameWorkspaceOrProject(string strOldWorkspaceOrProjectFullFileName, ref string strNewWorkspaceOrProjectName, ref bool bRenameDirectory)
        {
            var dlgRenameWorkspaceOrProject = new DlgRenameWorkspaceOrProject(strOldWorkspaceOrProjectFullFileName);
            if (DialogResult.Cancel == dlgRenameWorkspaceOrProject.ShowDialog())
            {
                return false;
            }
            strNewWorkspaceOrProjectName = dlgRenameWorkspaceOrProject.NewName;
            bRenameDirectory = dlgRenameWorkspaceOrProject.RenameDirectory;
            return true;
        }

        public bool IsResourceFileConversionNeeded(string resourceFileName, out ConversionType eConversionType)
        {
            eConversionType = ConversionType.NOCONVERSIONNEEDED;

            var resourceFileInfo = new FileInfo(resourceFileName);
            if (resourceFileInfo.Exists)
            {
                var xmlDocument = new XmlDocument();

                try
                {
                    xmlDocument.Load(resourceFileName);
                }
                catch (Exception)
                {
                    eConversionType = ConversionType.XMLEXCEPTION;
                    return false;
                }

                // The newer product version attribute is preferred. If it is absent, the older
                // resource attribute is used, and if neither exists, no flag is set.
                var nmJVResourceVersion = xmlDocument.DocumentElement.Attributes.GetNamedItem(ResXML.PRODUCTVERSION) as XmlAttribute ?? xmlDocument.DocumentElement.Attributes.GetNamedItem(ResXML.JVRESOURCE) as XmlAttribute; //since V5.1.0.xxxx the new resource format, which is identified by a root-node attribute "Product Version" would be delivered, replacing the old one "JVResouce"
                if (nmJVResourceVersion != null)
                {
                    if (OldProductVersionSet.Equals(false))
                    {
                        OldProductVersionSet = true;
                        OldProductVersion = nmJVResourceVersion.Value;
                    }

                    // Layout elements force the update regardless of version. A resource file with
                    // a current version that still contains Layout tags is therefore flagged.
                    if ((VersionMgr.CompareVersionString(OldProductVersion, ResProductVersions.UPDATERESOURCEFORMAT2012_UPPER) < 0) || (xmlDocument.DocumentElement.GetElementsByTagName(ResXML.LAYOUT).Count > 0))
                    {
                        // 1) OldProductVersion is "smaller" than the end of the update. or
                        // 2) There are Layout-Tags inside the ResourceFile -> Update is needed..
                        eConversionType |= ConversionType.UPDATERESOURCEFORMAT2012;
                    }
                }
            }

            return !eConversionType.Equals(ConversionType.NOCONVERSIONNEEDED);
        }

        public void ShowConversionLog(bool converted)
        {
            ShowConversionLogStatic(converted);
        }

        [SuppressMessage("ReSharper", "LocalizableElement")]
        public static void ShowConversionLogStatic(bool converted)
        {
            int nWarnings;
            int nErrors;
            int nExceptions;
            string logFileFullFilePath;
            GetMessageCountersStatic(out nWarnings, out nErrors, out nExceptions, out logFileFullFilePath);

            // Placeholders {0} and {1} are filled in later by string.Format. Exceptions are added
            // into the error figure, but the attention line depends on errors alone. For example,
            // 2 warnings, 0 errors and 3 exceptions show "3 error(s)" without the attention line.
            var sMessage = converted ? "Project conversion completed with:\n\n" : "Project conversion failed with:\n\n";
            sMessage += "\t{0} warning(s)\n";
            sMessage += "\t{1} error(s)\n\n";
            if (nErrors > 0)
            {
                sMessage += "Attention: Please have a closer look to the occurred error(s) and fix them before you will compile and deploy the project!\n\n";
            }

            sMessage += "Show conversion log?";
            if (MessageBox.Show(string.Format(sMessage, nWarnings, nErrors + nExceptions), "Project Converter", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Answering Yes opens the log file from the shared logger in Notepad. Any other answer
            // just returns.
            Process.Start("notepad.exe", logFileFullFilePath);
        }

        public string GetResourceString(string strResourceID)
        {
            return ResJVS.ResourceManager.GetString(strResourceID);
        }

        public void GetMessageCounters(out int nWarnings, out int nErrors, out int nExceptions, out string logFileFullFilePath)
        {
            GetMessageCountersStatic(out nWarnings, out nErrors, out nExceptions, out logFileFullFilePath);
        }

        /// <summary>
        /// All counters come from the singleton conversion logger, so they cover everything logged
        /// since it was last started.
        /// </summary>
        public static void GetMessageCountersStatic(out int nWarnings, out int nErrors, out int nExceptions, out string logFileFullFilePath)
        {
            var conversionLogger = CJVConversionLogger.Instance();
            nWarnings = conversionLogger.WarningCount;
            nErrors = conversionLogger.ErrorCount;
            nExceptions = conversionLogger.ExceptionCount;
            logFileFullFilePath = conversionLogger.LogFileFullFilePath;
        }

        /// <summary>
        /// A workspace is recognised here by a case-insensitive extension match, and each listed
        /// project's folder is upgraded. Failures in the workspace branch are swallowed. The single
        /// project branch has no such guard.
        /// </summary>
        private void CheckAndUpgradeDeviceAndJverConfigFiles(string strOldProjectFullFileName)
        {
            var extension = System.IO.Path.GetExtension(strOldProjectFullFileName);
            if (ResFile.EXT_JVW.Equals(extension, StringComparison.OrdinalIgnoreCase))
            {
                var xmlDocument = new XmlDocument();

                try
                {
                    xmlDocument.Load(strOldProjectFullFileName);

                    if (xmlDocument.DocumentElement != null)
                    {
                        foreach (XmlNode projectNode in xmlDocument.GetElementsByTagName(ResXML.PROJECT))
                        {
                            var pathAttibute = projectNode.Attributes.GetNamedItem(ResXML.PATH) as XmlAttribute;
                            if (pathAttibute != null)
                            {
                                var project = pathAttibute.Value;
                                project = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strOldProjectFullFileName), project);
                                CheckAndUpgradeDeviceXml(project);
                                CheckAndUpgradeJVERConfigXml(project);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                CheckAndUpgradeDeviceXml(strOldProjectFullFileName);
                CheckAndUpgradeJVERConfigXml(strOldProjectFullFileName);
            }
        }

        private void CheckAndUpgradeDeviceXml(string strOldProjectFullFileName)
        {
            // The device file name is fixed here, so the upgrade always targets the same device
            // XML in the project's folder.
            CheckAndUpgradeDeviceXml(strOldProjectFullFileName, ResFile.JVER_DEVICE_CE);
        }

        /// <summary>
        /// The project's config file is brought up to the template version in the template folder.
        /// Nothing happens when either file is missing, when the template lacks a version, or when
        /// the project's version is already equal or higher.
        /// </summary>
        private void CheckAndUpgradeJVERConfigXml(string strOldProjectFullFileName)
        {
            var strProject = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strOldProjectFullFileName), ResFile.JVER_FILE);
            if (System.IO.File.Exists(strProject))
            {
                var document = new XmlDocument();
                var file = System.IO.Path.Combine(JVSpecialFolder.JVERTemplatePath, ResFile.JVER_FILE);
                if (System.IO.File.Exists(file))
                {
                    document.Load(file);
                    if ((document.DocumentElement == null) || (document.DocumentElement.Attributes[ResXML.VERSION] == null))
                    {
                        return;
                    }

                    var jConfigConfigVersion = JVConvert.toDecimal(document.DocumentElement.Attributes[ResXML.VERSION].Value);
                    var documentProject = new XmlDocument();
                    documentProject.Load(strProject);
                    if (documentProject.DocumentElement == null)
                    {
                        return;
                    }

                    if ((documentProject.DocumentElement.Attributes[ResXML.VERSION] != null) && JVConvert.toDecimal(documentProject.DocumentElement.Attributes[ResXML.VERSION].Value) >= jConfigConfigVersion)
                    {
                        return;
                    }

                    // The alarm service component is copied from the template only when the
                    // project lacks it. If the project has no Components element, nothing is
                    // added, but the version is still raised below.
                    if (documentProject.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", ResXML.COMPONENTS, ResXML.ALARMSERVICE)) == null)
                    {
                        var alarmServiceNode = document.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", ResXML.COMPONENTS, ResXML.ALARMSERVICE));
                        if (alarmServiceNode != null)
                        {
                            var componentsNode = documentProject.DocumentElement.SelectSingleNode(ResXML.COMPONENTS);
                            componentsNode?.AppendChild(documentProject.ImportNode(alarmServiceNode, true));
                        }
                    }

                    // The template version is written with one decimal place, and any comma
                    // becomes a dot so the file does not depend on the culture. For example, 2
                    // becomes "2,0" under a comma culture and is stored as "2.0".
                    documentProject.DocumentElement.SetAttribute(ResXML.VERSION, string.Format("{0:f1}", jConfigConfigVersion).Replace(",", "."));
                    try
                    {
                        var fileInfo = new System.IO.FileInfo(strProject);
                        // The read-only attribute is cleared before saving. Any failure here is
                        // only traced, and the write-protection check below decides whether the
                        // save happens.
                        if (fileInfo.IsReadOnly)
                        {
                            fileInfo.IsReadOnly = false;
                        }
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception.ToString());
                    }

                    if (!JetFileUtils.IsFileWriteProtected(strProject, true))
                    {
                        XmlUtils.SaveFormatted(documentProject, strProject);
                    }
                }
            }
        }

        /// <summary>
        /// The device XML is upgraded from the template copy by merging in numpad and keyboard
        /// layouts that the project lacks. The same version gate and save rules as the config
        /// upgrade apply.
        /// </summary>
        private void CheckAndUpgradeDeviceXml(string strOldProjectFullFileName, string strDeviceXml)
        {
            var strProject = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strOldProjectFullFileName), strDeviceXml);
            if (System.IO.File.Exists(strProject))
            {
                var document = new XmlDocument();
                var file = System.IO.Path.Combine(JVSpecialFolder.JVERTemplatePath, strDeviceXml);
                if (System.IO.File.Exists(file))
                {
                    document.Load(file);
                    if ((document.DocumentElement == null) || (document.DocumentElement.Attributes[ResXML.VERSION] == null))
                    {
                        return;
                    }

                    var jConfigConfigVersion = JVConvert.toDecimal(document.DocumentElement.Attributes[ResXML.VERSION].Value);
                    var documentProject = new XmlDocument();
                    documentProject.Load(strProject);
                    if (documentProject.DocumentElement == null)
                    {
                        return;
                    }

                    if ((documentProject.DocumentElement.Attributes[ResXML.VERSION] != null) && JVConvert.toDecimal(documentProject.DocumentElement.Attributes[ResXML.VERSION].Value) >= jConfigConfigVersion)
                    {
                        return;
                    }

                    // The Layouts container is created if missing and appended under the NumPad
                    // element when that element exists.
                    var teachPadLayoutsNode = documentProject.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", ResXML.NUMPAD, ResXML.LAYOUTS));
                    if (teachPadLayoutsNode == null)
                    {
                        teachPadLayoutsNode = documentProject.CreateElement(ResXML.LAYOUTS);
                        var numPadNode = documentProject.DocumentElement.SelectSingleNode(ResXML.NUMPAD);
                        numPadNode?.AppendChild(teachPadLayoutsNode);
                    }

                    // The format is built in two stages: the inner "{0}" survives the first Format
                    // and is filled with the layout index later. For index 3, the path selects the
                    // Layout child whose ID equals 3.
                    var teachPadLayoutPath = string.Format("{0}[@{1}={2}]", ResXML.LAYOUT, ResXML.ID, "{0}");
                    foreach (XmlNode teachPadLayout in document.DocumentElement.SelectNodes(string.Format("{0}/{1}/{2}", ResXML.NUMPAD, ResXML.LAYOUTS, ResXML.LAYOUT)))
                    {
                        var layoutIndex = JVConvert.toInt(teachPadLayout.Attributes[ResXML.ID].Value);
                        // Only template layouts whose ID is absent from the project are imported.
                        // Layouts already in the project are kept unchanged, even if they differ
                        // from the template.
                        if (teachPadLayoutsNode.SelectSingleNode(string.Format(teachPadLayoutPath, layoutIndex)) == null)
                        {
                            teachPadLayoutsNode.AppendChild(documentProject.ImportNode(teachPadLayout, true));
                        }
                    }

                    var alphaPadLayoutsNode = documentProject.DocumentElement.SelectSingleNode(string.Format("{0}/{1}", ResXML.KEYBOARD, ResXML.LAYOUTS));
                    if (alphaPadLayoutsNode == null)
                    {
                        alphaPadLayoutsNode = documentProject.CreateElement(ResXML.LAYOUTS);
                        var alphaPadNode = documentProject.DocumentElement.SelectSingleNode(ResXML.KEYBOARD);
                        alphaPadNode?.AppendChild(alphaPadLayoutsNode);
                    }

                    foreach (XmlNode alphaPadLayout in document.DocumentElement.SelectNodes(string.Format("{0}/{1}/{2}", ResXML.KEYBOARD, ResXML.LAYOUTS, ResXML.LAYOUT)))
                    {
                        var layoutIndex = JVConvert.toInt(alphaPadLayout.Attributes[ResXML.ID].Value);
                        // The same ID path pattern is reused for keyboard layouts, because both
                        // sections use the same Layout and ID element names.
                        if (alphaPadLayoutsNode.SelectSingleNode(string.Format(teachPadLayoutPath, layoutIndex)) == null)
                        {
                            alphaPadLayoutsNode.AppendChild(documentProject.ImportNode(alphaPadLayout, true));
                        }
                    }

                    documentProject.DocumentElement.SetAttribute(ResXML.VERSION, string.Format("{0:f1}", jConfigConfigVersion).Replace(",", "."));
                    try
                    {
                        var fileInfo = new System.IO.FileInfo(strProject);
                        if (fileInfo.IsReadOnly)
                        {
                            fileInfo.IsReadOnly = false;
                        }
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception.ToString());
                    }

                    if (!JetFileUtils.IsFileWriteProtected(strProject, true))
                    {
                        XmlUtils.SaveFormatted(documentProject, strProject);
                    }
                }
            }
        }

        /// <summary>
        /// The whole folder of the given file is zipped, including subfolders. The archive is
        /// written one level up, next to that folder, under a timestamped name. For C:\P\A\A.jvp,
        /// this gives C:\P\A\..\A_Backup_&lt;timestamp&gt;.zip.
        /// </summary>
        private void CreateBackupZip(string strFullFileName)
        {
            var backupFileName = System.IO.Path.GetFileNameWithoutExtension(strFullFileName);
            var path = System.IO.Path.GetDirectoryName(strFullFileName);
            // The timestamp includes fractions of a second, so calls in quick succession produce
            // different archive names.
            var filename = string.Format("{0}_Backup_{1}.zip", backupFileName, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ffff"));
            var zip = new FastZip();
            zip.CreateZip(System.IO.Path.Combine(path + @"\..", filename), path, true, string.Empty);
        }

        private void CreateObjectPoolBackupZip(string strObjectPoolFullFileName)
        {
            var objectPoolBackupFileName = System.IO.Path.GetFileNameWithoutExtension(strObjectPoolFullFileName);
            var path = System.IO.Path.GetDirectoryName(strObjectPoolFullFileName);
            var filename = string.Format("{0}_ObjectPoolBackup_{1}.zip", objectPoolBackupFileName, DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ffff"));
            var zip = new FastZip();
            // The regular expression keeps only files ending in the object pool or object pool
            // data extension. The leading dots are trimmed from the constants so the pattern
            // matches on the bare extensions.
            var filter = @".*\.(" + Solnolia.Common.DataTypes.Resources.ResFile.EXT_JOP.TrimStart('.') + @"|" + Solnolia.Common.DataTypes.Resources.ResFile.EXT_JOD.TrimStart('.') + @")$";
            // Unlike CreateBackupZip, this archive is not recursive and is written into the same
            // folder as the pool file.
            zip.CreateZip(System.IO.Path.Combine(path, filename), path, false, filter);
        }

        /// <summary>
        /// Only STX430 and STX630 set the unsupported-platform flag. Missing files read as
        /// UNDEFINED and add nothing.
        /// </summary>
        private void CheckForUnsupportedPlatform(string projectPath, ref ConversionType eConversionType)
        {
            var projectPlatform = ReadPlatformTypeFromProjectFile(projectPath);

            if (projectPlatform == PlatformType.STX430 || projectPlatform == PlatformType.STX630)
            {
                eConversionType |= ConversionType.UNSUPPORTEDPLATFORM;
            }
        }

        /// <summary>
        /// XDocument is used here, whereas GetPlatformFromFile uses XmlDocument. The platform ID
        /// attribute is converted directly to the enum.
        /// </summary>
        private PlatformType ReadPlatformTypeFromProjectFile(string projectPath)
        {
            if (!File.Exists(projectPath))
            {
                return PlatformType.UNDEFINED;
            }

            var projectDoc = System.Xml.Linq.XDocument.Load(projectPath);
            if (projectDoc.Root == null)
            {
                return PlatformType.UNDEFINED;
            }

            return JVConvert.ConvertTo<PlatformType>(projectDoc.Root.Attribute(Solnolia.Common.DataTypes.Resources.ResXML.PLATFORMID).Value);
        }

        /// <summary>
        /// Each unsupported platform maps to its STX successor through DoConvertJVER2STX, which
        /// also creates its own backup. Any other platform is left untouched and reported as
        /// success.
        /// </summary>
        private bool ConvertUnsupportedProject(string strProjectFullFileName, PlatformType platformType)
        {
            var convertedSuccessfully = true;
            switch (platformType)
            {
                case PlatformType.STX430:
                    convertedSuccessfully = DoConvertJVER2STX(strProjectFullFileName, PlatformType.STX430_5_7);
                    break;
                case PlatformType.STX630:
                    convertedSuccessfully = DoConvertJVER2STX(strProjectFullFileName, PlatformType.STX630_5_7);
                    break;
            }

            return convertedSuccessfully;
        }
    }
}
