/*
 * Converts one project XML document and the files around it from an older layout to a newer one.
 * Convert picks a single routine by ConversionType; most routines wrap a helper in try/catch, log
 * any exception and save the project document in a finally block. Many helpers derive a sibling
 * file (object pool, hardware, device, alarm service, id file) by changing the project file's
 * extension and hand it to a dedicated converter. ResolveLinkedItems rewrites item paths to the
 * new working directory, copying files that are missing there, and registers resource files that
 * later feed a generated main resource file. The 2012 resource conversion regroups resource items
 * under a resources folder, builds the project language list and an active-resource map that it
 * passes to the object pool and alarm service converters; the second constructor serves
 * RenameProject, which renames sibling files and updates the workspace file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication;
using Solnolia.JVERProjectConverterDotNet.XMLWriter;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal partial class CJVProjectConverter : CJVBaseConverter
    {
        /// <summary>
        /// Read once at construction from the root's platform attribute; drives template selection,
        /// the platform number in the main resource template and IsProjectPlatformSupported.
        /// </summary>
        private readonly PlatformType _platformType;
        /// <summary>
        /// Cleared at the start of each ResolveItemPaths pass.
        /// </summary>
        private readonly List<string> _stringListItems;
        /// <summary>
        /// Resource items in first-seen document order, one per distinct path string; filled by
        /// ResolveItemPaths and read by ResolveDocumentRoot (only to test for any) and
        /// ReorderResourceNodes.
        /// </summary>
        private readonly List<XmlNode> _xmlNodeListResources;
        /// <summary>
        /// Items whose resource path repeats one already registered; ReorderResourceNodes detaches
        /// them from the document.
        /// </summary>
        private readonly List<XmlNode> _xmlNodeListResourcesToRemove;
        /// <summary>
        /// Keyed by the raw path attribute with the default ordinal comparer, so "Res\a" and
        /// "res\a" are two separate entries and neither is treated as a duplicate.
        /// </summary>
        private readonly Dictionary<string, XmlNode> _xmlNodeDictionaryResources;
        /// <summary>
        /// Maps a converted relative resource path to its namespace name; cleared and rebuilt by
        /// ConvertToResourceFormat2012 and handed to the object pool and alarm service converters.
        /// </summary>
        private readonly Dictionary<string, string> _activeResourcesDictionary;
        private readonly CJVConversionDataManager _conversionDataManager;
        private readonly CJVObjectTemplateManager _objectTemplateManager;
        private IsoLanguagesManager _isoLanguagesManager;
        /// <summary>
        /// Both separators are listed so a path written with either slash splits into the same
        /// segments.
        /// </summary>
        private static readonly char[] splitCharsPath = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        /// <summary>
        /// Reset to false on every ResolvePathAndCopyItem call and set to true only on its link
        /// branch; ResolveResourcePath reads it immediately after its own call, so no other
        /// resolution may run in between.
        /// </summary>
        private bool _isLastResolvedPathALink;

        /// <summary>
        /// The platform comes from PlatformID, which parses the Document root, so this relies on
        /// the base constructor having loaded the project document; a missing or unparsable
        /// platform yields Undefined.
        /// </summary>
        internal CJVProjectConverter(SJVConverterInitialData initialData)
            : base(initialData, JVConversionItem.Project, PlatformType.Undefined)
        {
            _isLastResolvedPathALink = false;
            _platformType = PlatformID;
            _stringListItems = new List<string>();
            _xmlNodeListResources = new List<XmlNode>();
            _xmlNodeListResourcesToRemove = new List<XmlNode>();
            _xmlNodeDictionaryResources = new Dictionary<string, XmlNode>();
            _activeResourcesDictionary = new Dictionary<string, string>();
            _conversionDataManager = CJVConversionDataManager.InstanceReseted();
            // The template manager is bound to the new project file name; PrepareForMaskConversion
            // later activates templates for _platformType on it.
            _objectTemplateManager = CJVObjectTemplateManager.InstanceReseted(NewFullFileName);
        }

        /// <summary>
        /// Renaming constructor: it assigns no fields, so the collections, both managers and
        /// _platformType stay at their defaults and IsProjectPlatformSupported returns false;
        /// RenameProject reads only InitialRenamingData.
        /// </summary>
        internal CJVProjectConverter(SJVConverterInitialRenamingData intialRenamingData) : base(intialRenamingData)
        {

        }

        /// <summary>
        /// Dispatches on ConversionType; the two communication types share one handler, and any
        /// type not listed leaves the result false while Start and Stop are still logged.
        /// </summary>
        internal override bool Convert()
        {
            var bResult = false;

            Log(JVMessagetype.Start);

            switch (ConversionType)
            {
                case ConversionType.NoneOO_ProjectsToOO_Projects:
                    bResult = NoneOoProjectsToOoProjectsConversion();
                    break;
                case ConversionType.Deployment:
                    bResult = DeploymentConversion();
                    break;
                case ConversionType.ISODevice:
                    bResult = ISODeviceConversion();
                    break;
                case ConversionType.ISOPolygonAndLinePoints:
                    bResult = ISOPolygonAndLinePointsConversion();
                    break;
                case ConversionType.ListBoxLineStyle:
                    bResult = ListboxLineStyleConversion();
                    break;
                case ConversionType.CheckBoxStyles:
                    bResult = CheckboxStylesConversion();
                    break;
                case ConversionType.MoveProjectChildsToVisuFolder:
                    bResult = MoveProjectChildsToVisuFolder();
                    break;
                case ConversionType.ResourceFormat2012:
                    bResult = ResourceFormat2012Conversion();
                    break;
                case ConversionType.JvpCommunication:
                case ConversionType.JvpCommunication535:
                    bResult = Communication2012Conversion();
                    break;
                case ConversionType.MacroCmdClearAlarmDlg:
                    bResult = MacroCmdClearAlarmDlgConversion();
                    break;
                case ConversionType.Grid2Vector:
                    bResult = Grid2VectorConversion();
                    break;
                case ConversionType.NeededWorkingsetConversion:
                    bResult = AddNeededWorkingsetConversion();
                    break;
                case ConversionType.AddAnimationParameterForCmdConversion:
                    bResult = AddAnimationParameterForCmdConversion();
                    break;
            }

            Log(JVMessagetype.Stop);

            return bResult;
        }

        /// <summary>
        /// The project document is saved in finally so the removal of the deployment node is
        /// written even when building the user options throws; the result is true only when no
        /// exception escaped.
        /// </summary>
        private bool DeploymentConversion()
        {
            var bResult = false;

            try
            {
                ConvertDeploymentSettings();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        /// <summary>
        /// The device file is converted by its own converter; ConvertISODevicesFile already catches
        /// and logs, so this result is true unless SaveDocument-independent code before it throws.
        /// </summary>
        private bool ISODeviceConversion()
        {
            var bResult = false;

            try
            {
                ConvertISODevicesFile();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        /// <summary>
        /// Vertices are converted before masks; on a non-ISO platform nothing changes yet the
        /// result is true and the document is still saved.
        /// </summary>
        private bool ISOPolygonAndLinePointsConversion()
        {
            var bResult = false;

            try
            {
                if (PlatformIdentification.IsISOPlatform(Platform))
                {
                    ConvertVerticesForIsoPlatforms();
                    ConvertMasks();
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        /// <summary>
        /// Unlike most wrappers, this one and CheckboxStylesConversion do not call SaveDocument;
        /// the listbox converter works on the object pool sibling file.
        /// </summary>
        private bool ListboxLineStyleConversion()
        {
            var bResult = false;

            try
            {
                ConvertListbox();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }

            return bResult;
        }

        private bool CheckboxStylesConversion()
        {
            var bResult = false;

            try
            {
                ConvertCheckbox();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }

            return bResult;
        }

        /// <summary>
        /// Macros are converted only when IsSTXJVERPlatform accepts the platform; on any other
        /// platform the result is true with no change.
        /// </summary>
        private bool MacroCmdClearAlarmDlgConversion()
        {
            var bResult = false;

            try
            {
                if (PlatformIdentification.IsSTXJVERPlatform(Platform))
                {
                    ConvertMacros();
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }


        /// <summary>
        /// Moves communication and device items under the visualisation folder and saves the
        /// project whether or not the move threw.
        /// </summary>
        private bool MoveProjectChildsToVisuFolder()
        {
            var bResult = false;

            try
            {
                ConvertMoveProjectChildsToVisuFolder();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        private bool ResourceFormat2012Conversion()
        {
            var bResult = false;

            try
            {
                ConvertToResourceFormat2012();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        private bool Communication2012Conversion()
        {
            var bResult = false;

            try
            {
                ConvertToCommunication2012();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        private bool Grid2VectorConversion()
        {
            var bResult = false;

            try
            {
                ConvertGrid2Vector();

                bResult = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                SaveDocument();
            }

            return bResult;
        }

        /// <summary>
        /// ResolveItemPaths must run first: ResolveDocumentRoot only rewrites the root resource
        /// path when _xmlNodeListResources was filled by that pass.
        /// </summary>
        protected override void ResolveLinkedItems()
        {
            ResolveItemPaths();
            ResolveDocumentRoot();
        }

        /// <summary>
        /// For every item with a path: registers resource files, resolves the path against the new
        /// working directory (copying missing files), converts communication service includes and
        /// mask images when the path moved, and then resolves the item's own resource and
        /// comm-services paths.
        /// </summary>
        private void ResolveItemPaths()
        {
            if (_stringListItems != null)
            {
                _stringListItems.Clear();

                try
                {
                    // GetElementsByTagName returns matching elements at every depth, so items
                    // nested inside folder items are processed too.
                    foreach (XmlNode xmlNode in Document.GetElementsByTagName(ResXML.ITEM))
                    {
                        if (xmlNode.Attributes != null)
                        {
                            var xmlAttributePath = (XmlAttribute)xmlNode.Attributes.GetNamedItem(ResXML.PATH);
                            if (xmlAttributePath != null)
                            {
                                var strPathValue = xmlAttributePath.Value;

                                if (strPathValue != null)
                                {
                                    var strResourceExtension = Path.GetExtension(strPathValue);
                                    // The extension comparison ignores case, so a resource file
                                    // registers whatever the case of its extension.
                                    if (strResourceExtension != null && strResourceExtension.Equals(ResFile.EXT_JRC, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The first item naming a path is kept; each later item
                                        // with the same exact string is queued for removal rather
                                        // than registered again.
                                        if (!_xmlNodeDictionaryResources.ContainsKey(strPathValue))
                                        {
                                            _xmlNodeDictionaryResources.Add(strPathValue, xmlNode);
                                            _xmlNodeListResources.Add(xmlNode);
                                        }
                                        else
                                        {
                                            _xmlNodeListResourcesToRemove.Add(xmlNode);
                                        }
                                    }

                                    // The original value is kept because both
                                    // ResolveCommServiceIncludes and ResolveMask need the old and
                                    // the new path; a null result leaves the attribute unchanged.
                                    var strResolvedPath = ResolvePathAndCopyItem(strPathValue);
                                    var strOriginPath = strPathValue;
                                    if (strResolvedPath != null)
                                    {
                                        xmlAttributePath.Value = strResolvedPath;
                                    }

                                    ResolveCommServiceIncludes(strOriginPath, strResolvedPath);

                                    // ResolveMask compares the original with the attribute value
                                    // just written, so it acts only when resolution actually
                                    // changed the path.
                                    ResolveMask(strOriginPath, xmlAttributePath);

                                    // Built from the attribute after rewriting, so the existence
                                    // check looks at where the item now lives.
                                    var strNewItemPath = Path.Combine(NewWorkingDirectory, xmlAttributePath.Value);

                                    // File.Exists is false for directories, so folder paths never
                                    // reach the resource and comm-services resolution below.
                                    if (File.Exists(strNewItemPath))
                                    {
                                        if (!File.GetAttributes(strNewItemPath).Equals(FileAttributes.Directory))
                                        {
                                            ResolveResourcePath(xmlNode);
                                            ResolveCommServicesPath(xmlNode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The catch sits outside the loop: one exception ends the pass and all later
                    // items keep their unresolved paths.
                    Log(JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Points the root at the main resource file when any resource item was found, keeping a
        /// previous value in OLDRESOURCEPATH, then resolves the root's comm-services path and its
        /// start page the same way item paths are resolved.
        /// </summary>
        private void ResolveDocumentRoot()
        {
            if (_xmlNodeListResources.Count > 0 && Document.DocumentElement != null)
            {
                var xmlAttributeResourcePath = (XmlAttribute)Document.DocumentElement.Attributes.GetNamedItem(ResXML.RESOURCEPATH);

                if (xmlAttributeResourcePath == null)
                {
                    // No previous resource path means there is nothing to preserve, so only the
                    // main resource value is written.
                    XmlUtils.AddNodeAttribute(Document.DocumentElement, ResXML.RESOURCEPATH, ResXML.MAINJRC);
                }
                else
                {
                    XmlUtils.AddNodeAttribute(Document.DocumentElement, ResXML.OLDRESOURCEPATH, xmlAttributeResourcePath.Value);
                    xmlAttributeResourcePath.Value = ResXML.MAINJRC;
                }
            }

            ResolveCommServicesPath(Document.DocumentElement);

            if (Document.DocumentElement != null)
            {
                var attributeStartpage = (XmlAttribute)Document.DocumentElement.Attributes.GetNamedItem(ResXML.STARTPAGE);
                if (attributeStartpage != null)
                {
                    // The start page is resolved and, if it moved, its mask images are converted
                    // through ResolveMask just like a mask item.
                    var strResolvedPath = ResolvePathAndCopyItem(attributeStartpage.Value);
                    var strOriginPath = attributeStartpage.Value;
                    if (strResolvedPath != null)
                    {
                        attributeStartpage.Value = strResolvedPath;
                    }

                    ResolveMask(strOriginPath, attributeStartpage);
                }
            }
        }

        /// <summary>
        /// Resolves a node's resource path, registers the resulting file with the conversion data
        /// manager, stores the resolved relative path in OLDRESOURCEPATH and redirects the node to
        /// the main resource file; nodes without that attribute or with an unresolvable path are
        /// left alone.
        /// </summary>
        private void ResolveResourcePath(XmlNode node)
        {
            if (node.Attributes == null)
            {
                return;
            }

            var attributeResourcepath = (XmlAttribute)node.Attributes.GetNamedItem(ResXML.RESOURCEPATH);
            if (attributeResourcepath == null)
            {
                return;
            }

            var strResourcePath = ResolvePathAndCopyItem(attributeResourcepath.Value);
            if (strResourcePath == null)
            {
                return;
            }

            // The full new path is always registered as an include; AddMainResourceFileIncludes
            // later turns it back into a path relative to the new working directory.
            var strNewResourceFile = Path.GetFullPath(Path.Combine(NewWorkingDirectory, strResourcePath));
            _conversionDataManager.AddResourceFileToInclude(strNewResourceFile);

            // A link into the old workspace has no separate copy of its own, so only non-link
            // resources get a new-to-old file pairing.
            if (!_isLastResolvedPathALink)
            {
                var strOldResourceFile = Path.GetFullPath(Path.Combine(OldWorkingDirectory, attributeResourcepath.Value));
                _conversionDataManager.AddResourceFile(strNewResourceFile, strOldResourceFile);
            }

            // OLDRESOURCEPATH receives the resolved path, not the original one; ConvertMasks later
            // passes it on as the mask's old resource path.
            XmlUtils.AddNodeAttribute(node, ResXML.OLDRESOURCEPATH, strResourcePath);

            attributeResourcepath.Value = ResXML.MAINJRC;
        }

        /// <summary>
        /// Only rewrites the comm-services path when resolution returns a value; a node without the
        /// attribute is untouched.
        /// </summary>
        private void ResolveCommServicesPath(XmlNode node)
        {
            if (node.Attributes == null)
            {
                return;
            }

            var attributeResourcepath = (XmlAttribute)node.Attributes.GetNamedItem(ResXML.COMMSERVICESPATH);
            if (attributeResourcepath != null)
            {
                var strResolvedPath = ResolvePathAndCopyItem(attributeResourcepath.Value);
                if (strResolvedPath != null)
                {
                    attributeResourcepath.Value = strResolvedPath;
                }
            }
        }

        /// <summary>
        /// Runs the communication service converter on a resolved service file; the extension test
        /// is an ordinal, case-sensitive comparison, and the old and new mask directories come from
        /// the directory parts of the original and resolved paths.
        /// </summary>
        private void ResolveCommServiceIncludes(string strOldItemPath, string strNewItemPath)
        {
            var strExtension = Path.GetExtension(strNewItemPath);
            if (strExtension != null && strExtension.Equals(ResFile.EXT_JCS))
            {
                var initialData = InitialData;

                initialData.Name = Path.GetFileName(strNewItemPath);
                initialData.OldMaskDir = Path.Combine(initialData.OldWorkingDir, Path.GetDirectoryName(strOldItemPath));
                initialData.NewMaskDir = Path.Combine(initialData.NewWorkingDir, Path.GetDirectoryName(strNewItemPath));

                // A fresh empty dictionary is passed, so nothing is shared between the service
                // files converted this way.
                new JVCommServiceConverter(initialData, new Dictionary<string, int>()).Convert();
            }
        }

        /// <summary>
        /// Returns the path an item should use below the new working directory: unchanged when it
        /// already exists there, rewritten when it points into the old workspace, or a copy
        /// location when the file must be copied from the old working directory.
        /// </summary>
        private string ResolvePathAndCopyItem(string strRelativePath)
        {
            var strNewAbsolutePath = Path.Combine(NewWorkingDirectory, strRelativePath);
            _isLastResolvedPathALink = false;
            // Checks both files and directories, so folder items that already exist are returned
            // as they are.
            if (File.Exists(strNewAbsolutePath) || Directory.Exists(strNewAbsolutePath))
            {
                return strRelativePath;
            }

            var strAbsoluteTargetItem = Path.GetFullPath(Path.Combine(NewWorkingDirectory, strRelativePath));
            var strNewDirectory = Path.GetDirectoryName(strAbsoluteTargetItem);
            var strFileName = Path.GetFileName(strRelativePath);

            if (!string.IsNullOrEmpty(strFileName))
            {
                // Accepts the path when the target lies directly in the new working directory and
                // exactly one file there matches the name, which GetFiles compares as a search
                // pattern.
                if (strNewDirectory != null && strNewDirectory.Equals(NewWorkingDirectory, StringComparison.OrdinalIgnoreCase) &&
                    new DirectoryInfo(strNewDirectory).GetFiles(strFileName, SearchOption.TopDirectoryOnly).Length == 1)
                {
                    return strRelativePath;
                }
                // Same test one level down: the target's directory must be an immediate
                // subdirectory of the new working directory, compared by exact full name.
                foreach (var dir in new DirectoryInfo(NewWorkingDirectory).GetDirectories())
                    if (dir.FullName == strNewDirectory && dir.GetFiles(strFileName, SearchOption.TopDirectoryOnly).Length == 1)
                        return strRelativePath;
            }


            // Resolved against the old working directory so the source of a possible copy is
            // known.
            var strAbsoluteOriginalItem = Path.GetFullPath(Path.Combine(OldWorkingDirectory, strRelativePath));
            // Mask files are never treated as workspace links; they always go through the copy
            // branch below.
            var bProcessMissing = strAbsoluteOriginalItem.EndsWith(ResFile.EXT_JVI, StringComparison.OrdinalIgnoreCase);
            // The containment test is a case-insensitive substring test on upper-cased paths, not
            // a check on directory boundaries.
            if (!bProcessMissing && strAbsoluteOriginalItem.ToUpper().Contains(OldWorkspaceDirectory.ToUpper()))
            {
                _isLastResolvedPathALink = true;

                if (!string.IsNullOrEmpty(strFileName))
                {

                    var directoryWorkspaceRoot = new DirectoryInfo(NewWorkspaceDirectory);

                    // The first segment that is neither "." nor ".." becomes the directory search
                    // pattern; with only dot segments the pattern stays "*" and every top-level
                    // workspace directory is tried.
                    var relativePathArray = strRelativePath.Split(splitCharsPath, StringSplitOptions.RemoveEmptyEntries);
                    var firstAvailableRelativePathDepth = "*";
                    foreach (var s in relativePathArray)
                    {
                        if (!string.IsNullOrEmpty(s) && ((!s.Equals(".")) && (!s.Equals(".."))))
                        {
                            firstAvailableRelativePathDepth = s;
                            break;
                        }
                    }

                    var wherePatternDirectoryInfos = directoryWorkspaceRoot.GetDirectories(firstAvailableRelativePathDepth, SearchOption.TopDirectoryOnly);
                    foreach (var workspaceSubDir in wherePatternDirectoryInfos)
                    {
                        var strDirectoryname = Path.GetDirectoryName(strRelativePath);
                        if (strDirectoryname != null)
                        {
                            // Example: "..\Shared\img\a.png" with a workspace folder "Shared"
                            // gives segments "..", "Shared", "img"; "Shared" matches, the path is
                            // cut at index 3 to "Shared\img\a.png", then prefixed with the first
                            // segment, giving "..\Shared\img\a.png".
                            var strArray = strDirectoryname.Split(splitCharsPath, StringSplitOptions.RemoveEmptyEntries);
                            var strMatchedValue = strArray[0];
                            foreach (var s in strArray)
                            {
                                if (string.CompareOrdinal(s, workspaceSubDir.Name).Equals(0))
                                {
                                    var stringComparison = strRelativePath.IndexOf(workspaceSubDir.Name, StringComparison.OrdinalIgnoreCase);
                                    strRelativePath = strRelativePath.Substring(stringComparison);
                                    // The separator is a literal backslash regardless of the
                                    // platform's own separator.
                                    strRelativePath = string.Format(@"{0}\{1}", strMatchedValue, strRelativePath);

                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no file name the path names a folder: its parent directory under the
                    // new working directory is created if needed and the path becomes relative to
                    // the new working directory.
                    var directoryInfo = new FileInfo(strAbsoluteTargetItem);

                    if (directoryInfo.Directory != null && !directoryInfo.Directory.Exists)
                    {
                        directoryInfo.Directory.Create();
                    }

                    strRelativePath = JetFileUtils.RelativePathTo(NewWorkingDirectory, directoryInfo.Directory.FullName);
                }
            }
            else
            {
                // Paths outside the old workspace are handled like masks, by copying from the old
                // working directory.
                bProcessMissing = true;
            }

            if (bProcessMissing)
            {
                // When the source exists it is copied into the first new-working-directory
                // subfolder whose name matches a segment of the source path.
                var absoluteOriginFileInfo = new FileInfo(strAbsoluteOriginalItem);
                if (absoluteOriginFileInfo.Exists)
                {
                    var bDirectoryFound = false;
                    DirectoryInfo targetDirectoryInfo = null;

                    // Example: source "C:\Old\Proj\Masks\m.jvi" and a new subfolder "Masks" give
                    // the segments "C:", "Old", "Proj", "Masks", "m.jvi" tested in order; a new
                    // subfolder named "Proj" would win over "Masks" because earlier segments are
                    // tested first.
                    var allDirectories = new DirectoryInfo(NewWorkingDirectory).GetDirectories("*", SearchOption.AllDirectories);
                    foreach (var s in strAbsoluteOriginalItem.Split('\\'))
                    {
                        foreach (var directoryInfo in allDirectories)
                        {
                            if (directoryInfo.Name.Equals(s, StringComparison.OrdinalIgnoreCase))
                            {
                                targetDirectoryInfo = directoryInfo;
                                bDirectoryFound = true;
                                break;
                            }
                        }

                        if (bDirectoryFound)
                        {
                            break;
                        }
                    }

                    // Without any matching folder the copy lands directly in the new working
                    // directory.
                    var strTargetDir = (targetDirectoryInfo == null) ? NewWorkingDirectory : targetDirectoryInfo.FullName;
                    var strDestinationFile = Path.Combine(strTargetDir, absoluteOriginFileInfo.Name);
                    var directoryNewProjectRoot = new FileInfo(strDestinationFile);


                    // An existing destination file is overwritten.
                    File.Copy(strAbsoluteOriginalItem, strDestinationFile, true);

                    strRelativePath = JetFileUtils.RelativePathTo(NewWorkingDirectory, directoryNewProjectRoot.FullName);

                    Log(JVMessagetype.Message,
                        string.Format(Resources.ResMsg.COPY_FILE_TO_NEW_WORKINGDIR,
                            strAbsoluteOriginalItem,
                            directoryNewProjectRoot.FullName));
                }
                else
                {
                    // DirectoryName is absolute, so Path.Combine returns it unchanged and the
                    // folder created is the source file's own folder; the returned path is
                    // relative from the new working directory to it.
                    var directoryForFile = new DirectoryInfo(Path.Combine(NewWorkingDirectory, absoluteOriginFileInfo.DirectoryName));
                    if (!directoryForFile.Exists)
                    {
                        directoryForFile.Create();
                    }

                    strRelativePath = JetFileUtils.RelativePathTo(NewWorkingDirectory, directoryForFile.FullName);
                }
            }

            return strRelativePath;
        }

        /// <summary>
        /// Adds an item for the main resource file and generates that file, then moves each
        /// registered resource item to the end of the root so they follow it, and detaches the
        /// duplicates.
        /// </summary>
        private void ReorderResourceNodes()
        {
            if (_xmlNodeListResources.Count > 0)
            {
                var xmlNode = Document.CreateElement(ResXML.ITEM);

                XmlUtils.AddNodeAttribute(xmlNode, ResXML.PATH, ResXML.MAINJRC);
                XmlUtils.AddNodeAttribute(xmlNode, ResXML.FLAGS, @"0x0");
                XmlUtils.AddNodeAttribute(xmlNode, ResXML.ISMODIFIED, @"1");

                // Appended to the root, so the main resource item ends up before the resource
                // items that are re-appended next.
                Document.DocumentElement.AppendChild(xmlNode);

                CreateMainResourceFile();
            }

            foreach (var xmlNode in _xmlNodeListResources)
            {
                xmlNode.ParentNode.RemoveChild(xmlNode);
                Document.DocumentElement.AppendChild(xmlNode);

                // The resource converter gets only the item path and the new working directory.
                var initialData = new SJVConverterInitialData()
                {
                    Name = xmlNode.Attributes.GetNamedItem(ResXML.PATH).Value,
                    NewWorkingDir = InitialData.NewWorkingDir
                };

                var newResourceXmlConverter = new CJVResourceConverter(initialData);
                newResourceXmlConverter.ReplaceAllMutatedVowels(true);
            }

            // Duplicates are detached last, after the kept items have been moved.
            foreach (var xmlNode in _xmlNodeListResourcesToRemove)
            {
                xmlNode.ParentNode.RemoveChild(xmlNode);
            }
        }

        /// <summary>
        /// Builds the main resource document from the template, fills languages and includes, and
        /// writes it into the new working directory unless the target is write-protected;
        /// exceptions are logged, not rethrown.
        /// </summary>
        private void CreateMainResourceFile()
        {
            var strResourceData = CreateMainResourceFileXmlTemplate();

            if (strResourceData != null)
            {
                try
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(strResourceData);

                    AddMainResourceFileLanguages(xmlDocument);
                    AddMainResourceFileIncludes(xmlDocument);

                    var strResourceFile = Path.Combine(NewWorkingDirectory, ResFile.FILE_MAINJRC);

                    if (!JetFileUtils.IsFileWriteProtected(strResourceFile))
                    {
                        XmlUtils.SaveFormatted(xmlDocument, strResourceFile);
                    }
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Produces the skeleton of the main resource file: root with product version and platform,
        /// a layout with default column width 150 and row height 20, a languages node with default
        /// 0, and empty resources and includes nodes.
        /// </summary>
        private string CreateMainResourceFileXmlTemplate()
        {
            var sb = new System.Text.StringBuilder();

            // The platform is written as its numeric enum value, so a platform whose value is 3
            // appears as "3".
            var strAttribute = string.Format(@"{0}=""{1}"" {2}=""{3}""", ResXML.PRODUCTVERSION, InitialData.JVSProductVersion, ResXML.PLATFORM, (int)_platformType);

            sb.AppendLine(string.Format(@"<{0} {1}>", ResXML.JVRESOURCE, strAttribute));

            sb.AppendLine(string.Format(@"<{0}>", ResXML.LAYOUT));

            strAttribute = string.Format(@"{0}=""150""", ResXML.DEFAULTWIDTH);
            sb.AppendLine(string.Format(@"<{0} {1}>", ResXML.COLS, strAttribute));
            sb.AppendLine(string.Format(@"</{0}>", ResXML.COLS));

            strAttribute = string.Format(@"{0}=""20""", ResXML.DEFAULTHEIGHT);
            sb.AppendLine(string.Format(@"<{0} {1}>", ResXML.ROWS, strAttribute));
            sb.AppendLine(string.Format(@"</{0}>", ResXML.ROWS));

            sb.AppendLine(string.Format(@"</{0}>", ResXML.LAYOUT));

            strAttribute = string.Format(@"{0}=""0""", ResXML.DEFAULT);
            sb.AppendLine(string.Format(@"<{0} {1}>", ResXML.LANGUAGES, strAttribute));
            sb.AppendLine(string.Format(@"</{0}>", ResXML.LANGUAGES));

            sb.AppendLine(string.Format(@"<{0}>", ResXML.RESOURCES));
            sb.AppendLine(string.Format(@"</{0}>", ResXML.RESOURCES));

            sb.AppendLine(string.Format(@"<{0}>", ResXML.INCLUDES));
            sb.AppendLine(string.Format(@"</{0}>", ResXML.INCLUDES));

            sb.AppendLine(string.Format(@"</{0}>", ResXML.JVRESOURCE));

            return sb.ToString();
        }

        /// <summary>
        /// Copies the default language and language list from the first registered include; when
        /// none is registered the languages node keeps its template default of "0" and gets no
        /// children.
        /// </summary>
        private void AddMainResourceFileLanguages(XmlDocument xmlResourceDocument)
        {
            var strFirstResourceFile = _conversionDataManager.GetFirstResourceFileToInclude();
            if (!string.IsNullOrEmpty(strFirstResourceFile))
            {
                var initialData = InitialData;

                initialData.Name = Path.GetFileName(strFirstResourceFile);
                // The working directory is set to the resource file's own folder so the converter
                // opens it by bare file name.
                initialData.NewWorkingDir = Path.GetDirectoryName(Path.Combine(NewWorkingDirectory, strFirstResourceFile));
                var firstResourceFile = new CJVResourceConverter(initialData);
                var iDefaultLanguage = firstResourceFile.DefaultLanguage;

                var xmlNodeResourceLanguages = xmlResourceDocument.DocumentElement.SelectSingleNode(ResXML.LANGUAGES);
                if (xmlNodeResourceLanguages != null)
                {
                    xmlNodeResourceLanguages.Attributes.GetNamedItem(ResXML.DEFAULT).Value = iDefaultLanguage.ToString();

                    foreach (var sResourceLanguage in firstResourceFile.Languages)
                    {
                        var xmlNodeLanguage = xmlResourceDocument.CreateElement(ResXML.LANGUAGE);
                        XmlUtils.AddNodeAttribute(xmlNodeLanguage, ResXML.NAME, sResourceLanguage.m_strLanguageName);
                        XmlUtils.AddNodeAttribute(xmlNodeLanguage, ResXML.LOCALEID, sResourceLanguage.m_strLocaleID);

                        xmlNodeResourceLanguages.AppendChild(xmlNodeLanguage);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one include per registered resource file, each as a path node holding a CDATA
        /// section with the path relative to the new working directory.
        /// </summary>
        private void AddMainResourceFileIncludes(XmlDocument xmlResourceDocument)
        {
            var xmlNodeResourceIncludes = xmlResourceDocument.DocumentElement.SelectSingleNode(ResXML.INCLUDES);
            if (xmlNodeResourceIncludes != null)
            {
                foreach (var strFullAbsoluteResourceFile in _conversionDataManager.NewResourceFilesToInclude)
                {
                    var xmlNodeResourceInclude = xmlResourceDocument.CreateElement(ResXML.INCLUDE);
                    xmlNodeResourceIncludes.AppendChild(xmlNodeResourceInclude);

                    var xmlNodeResourceIncludePath = xmlResourceDocument.CreateElement(ResXML.PATH);
                    xmlNodeResourceInclude.AppendChild(xmlNodeResourceIncludePath);

                    var strRelativeResourcePath = JetFileUtils.RelativePathTo(NewWorkingDirectory, strFullAbsoluteResourceFile);
                    XmlNode xmlCDataRessourcePath = xmlResourceDocument.CreateCDataSection(strRelativeResourcePath);
                    xmlNodeResourceIncludePath.AppendChild(xmlCDataRessourcePath);
                }
            }
        }

        /// <summary>
        /// Moves the deployment settings out of the project into a separate user-options document
        /// saved next to the new project file.
        /// </summary>
        private void ConvertDeploymentSettings()
        {
            // A single empty entry means an absent deployment node yields empty strings and the
            // given defaults for every setting.
            var strDeploymentValues = new[] { "" };

            var xmlNodeDeployment = Document.DocumentElement.SelectSingleNode(ResXML.DEPLOYMENT);
            if (xmlNodeDeployment != null)
            {
                // The node's first child text is a ';'-separated list of "key:value" entries; the
                // node is then removed from the project document.
                strDeploymentValues = xmlNodeDeployment.FirstChild.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                xmlNodeDeployment.ParentNode.RemoveChild(xmlNodeDeployment);
            }

            var documentDeployment = new XmlDocument();

            var xmlNode = documentDeployment.CreateElement(ResXML.JETVIEW_PROJECTUSEROPTIONS);
            documentDeployment.AppendChild(xmlNode);

            XmlUtils.AddNodeAttribute(xmlNode, ResXML.VERSION, @"1.0");
            XmlUtils.AddNodeAttribute(xmlNode, ResXML.PLATFORMID, ((int)PlatformID).ToString());
            XmlUtils.AddNodeAttribute(xmlNode, ResXML.PRODUCTVERSION, string.Empty);
            SetProduktVersion(xmlNode);

            var xmlNodeDeploy = XmlUtils.CreateAndAppendPropertySheet(xmlNode, ResXML.DEPLOYMENT);

            // Each setting is looked up by its key; unmatched keys give an empty string, or the
            // passed default for flags.
            var strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.DEPLOY_DOT + ResXML.VERSION);
            XmlUtils.CreateAndAppendProperty(xmlNodeDeploy, ResXML.VERSION, strValue, true);

            var bValue = GetBoolAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.AUTODEPLOY, false);
            XmlUtils.CreateAndAppendProperty(xmlNodeDeploy, ResXML.AUTODEPLOY, bValue.ToString(), true);

            bValue = GetBoolAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.DEPLOY_DOT + ResXML.SETPROJECTASSTARTUPPROJECT, true);
            XmlUtils.CreateAndAppendProperty(xmlNodeDeploy, ResXML.SETPROJECTASSTARTUPPROJECT, bValue.ToString(), true);

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.LANGUAGESNOTTODEPLOY);
            XmlUtils.CreateAndAppendProperty(xmlNodeDeploy, ResXML.LANGUAGESNOTTODEPLOY, strValue, true);

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.TARGETTYPE);
            XmlUtils.CreateAndAppendProperty(xmlNodeDeploy, ResXML.TARGETTYPE, strValue, true);

            // The file-system and FTP sheets are tagged with target types 0 and 2.
            var xmlNodeFileSystem = XmlUtils.CreateAndAppendPropertySheet(xmlNodeDeploy, ResXML.FILESYSTEM);
            XmlUtils.AddNodeAttribute(xmlNodeFileSystem, ResXML.TARGETTYPE, @"0");

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.PATH);
            XmlUtils.CreateAndAppendProperty(xmlNodeFileSystem, ResXML.PATH, strValue, true);

            var xmlNodeFtp = XmlUtils.CreateAndAppendPropertySheet(xmlNodeDeploy, ResXML.FTP);
            XmlUtils.AddNodeAttribute(xmlNodeFtp, ResXML.TARGETTYPE, @"2");

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.FTP_DOT + ResXML.HOSTNAME);
            XmlUtils.CreateAndAppendProperty(xmlNodeFtp, ResXML.HOSTNAME, strValue, true);

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.FTP_DOT + ResXML.USERID);
            XmlUtils.CreateAndAppendProperty(xmlNodeFtp, ResXML.USERID, strValue, true);

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.FTP_DOT + ResXML.PASSWORD);
            XmlUtils.CreateAndAppendProperty(xmlNodeFtp, ResXML.PASSWORD, strValue, true);

            strValue = GetSringAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.FTP_DOT + ResXML.LOCALPATH);
            XmlUtils.CreateAndAppendProperty(xmlNodeFtp, ResXML.LOCALPATH, strValue, true);

            bValue = GetBoolAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.FTP_DOT + ResXML.ANONYMOUS, false);
            XmlUtils.CreateAndAppendProperty(xmlNodeFtp, ResXML.ANONYMOUS, bValue.ToString(), true);

            bValue = GetBoolAttributeFromDeploymentStringArray(strDeploymentValues, ResXML.FTP_DOT + ResXML.PASSIVEMODE, true);
            XmlUtils.CreateAndAppendProperty(xmlNodeFtp, ResXML.PASSIVEMODE, bValue.ToString(), true);

            try
            {
                // The options file shares the project's name with its extension replaced.
                var strFileName = Path.ChangeExtension(NewFullFileName, ResFile.EXT_JPUO);

                if (!JetFileUtils.IsFileWriteProtected(strFileName))
                {
                    XmlUtils.SaveFormatted(documentDeployment, strFileName);
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Runs the device converter on the project's sibling device file; failures are logged
        /// without tracing and never reach the caller.
        /// </summary>
        private void ConvertISODevicesFile()
        {
            var initialData = InitialData;

            try
            {
                initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JVD);

                var jvConverter = new CJVISODeviceConverter(initialData);
                jvConverter.Convert();
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern for a device file with a fixed name rather than one derived from the
        /// project name.
        /// </summary>
        private void ConvertJVERDeviceFiles()
        {
            var initialData = InitialData;

            try
            {
                initialData.Name = ResFile.JVER_DEVICE_CE;

                var jvConverter = new CJVJVERDeviceConverter(initialData);
                jvConverter.Convert();
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
            }
        }

        /// <summary>
        /// Returns the text after the first ':' of the first entry whose key matches exactly;
        /// "Key:a:b" gives "a:b", and when nothing matches the result is empty.
        /// </summary>
        private static string GetSringAttributeFromDeploymentStringArray(IEnumerable<string> strDeploymentValues, string strAttributeName)
        {
            foreach (var s in strDeploymentValues)
            {
                var attributes = s.Split(new[] { ':' });
                if (attributes[0].Equals(strAttributeName))
                {
                    return s.Substring(attributes[0].Length + 1, s.Length - attributes[0].Length - 1);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses the text after the first ':' as an integer: "Key:0" gives false, "Key:7" true; an
        /// entry that matches but doesn't parse, such as "Key:x", is skipped and the search
        /// continues before falling back to the default.
        /// </summary>
        private static bool GetBoolAttributeFromDeploymentStringArray(IEnumerable<string> strDeploymentValues, string strAttributeName, bool bDefaultValue)
        {
            foreach (var s in strDeploymentValues)
            {
                var attributes = s.Split(new[] { ':' });
                int iValue;
                if (attributes[0].Equals(strAttributeName) && int.TryParse(s.Substring(attributes[0].Length + 1, s.Length - attributes[0].Length - 1), out iValue))
                {
                    if (iValue.Equals(0))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return bDefaultValue;
        }

        /// <summary>
        /// Creates one object pool writer and a mask converter per mask item sharing it; masks are
        /// converted and the pool saved only when the conversion type is not
        /// ISOPolygonAndLinePoints.
        /// </summary>
        private void ConvertMasks()
        {
            var objectPoolWriter = PrepareForMaskConversion();

            if (objectPoolWriter != null)
            {
                foreach (XmlNode xmlNode in Document.GetElementsByTagName(ResXML.ITEM))
                {
                    var xmlAttributePath = (XmlAttribute)xmlNode.Attributes.GetNamedItem(ResXML.PATH);
                    // The test is a substring match on the lower-cased path, not an extension
                    // check.
                    if (xmlAttributePath != null && xmlAttributePath.Value.ToLower().Contains(ResFile.EXT_JVI))
                    {
                        var initialData = InitialData;

                        var attributeOldresourcepath = xmlNode.Attributes.GetNamedItem(ResXML.OLDRESOURCEPATH);
                        if (attributeOldresourcepath != null)
                        {
                            initialData.OldResourcePath = attributeOldresourcepath.Value;
                        }

                        initialData.NewMaskDir = Path.GetDirectoryName(Path.Combine(NewWorkingDirectory, xmlAttributePath.Value));
                        initialData.OldMaskDir = Path.GetDirectoryName(Path.Combine(OldWorkingDirectory, xmlAttributePath.Value));
                        initialData.Name = Path.GetFileName(xmlAttributePath.Value);

                        var jvConverter = new CJVMaskConverter(initialData, objectPoolWriter);

                        // The writer's initial data is read, changed and assigned back so the
                        // shared writer uses the current mask's directories and conversion item.
                        var initialDataObjectPoolWriter = objectPoolWriter.ConverterInitialData;
                        initialDataObjectPoolWriter.NewMaskDir = jvConverter.InitialData.NewMaskDir;
                        initialDataObjectPoolWriter.OldMaskDir = jvConverter.InitialData.OldMaskDir;
                        initialDataObjectPoolWriter.ConversionItem = jvConverter.InitialData.ConversionItem;
                        objectPoolWriter.ConverterInitialData = initialDataObjectPoolWriter;

                        // Under ISOPolygonAndLinePoints, which calls this method, converters are
                        // created but none converts and the pool is not saved.
                        if (!ConversionType.Equals(ConversionType.ISOPolygonAndLinePoints))
                        {
                            jvConverter.Convert();
                        }
                    }
                }

                if (!ConversionType.Equals(ConversionType.ISOPolygonAndLinePoints))
                {
                    objectPoolWriter.SaveDocument();
                }
            }
        }

        /// <summary>
        /// Activates the object templates for the project's platform before creating the writer for
        /// the object pool sibling file.
        /// </summary>
        private CJVObjectPoolWriter PrepareForMaskConversion()
        {
            _objectTemplateManager.SetActiveObjectTemplatesForPlatform(_platformType);

            var initialData = InitialData;

            initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JOP);

            return new CJVObjectPoolWriter(initialData);
        }

        /// <summary>
        /// The vertex converter gets the project path with its extension replaced by the object
        /// pool extension, so "Demo" plus any extension becomes "Demo" plus EXT_JOP in the same
        /// folder.
        /// </summary>
        private void ConvertVerticesForIsoPlatforms()
        {
            var initialData = InitialData;

            initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JOP);

            var jvConverter = new JVVertexConverter(initialData);
            jvConverter.Convert();
        }

        private void ConvertMacros()
        {
            var initialData = InitialData;

            initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JOP);

            var jvConverter = new JVMacroConverter(initialData);
            jvConverter.Convert();
        }

        private void ConvertListbox()
        {
            var initialData = InitialData;

            initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JOP);

            var listBoxConverter = new JVListBoxConverter(initialData, Platform);
            listBoxConverter.Convert();
        }

        private void ConvertCheckbox()
        {
            var initialData = InitialData;

            initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JOP);

            var checkBoxConverter = new JVCheckboxConverter(initialData, Platform);
            checkBoxConverter.Convert();
        }

        /// <summary>
        /// Moves top-level communication-service and device items into the visualisation folder and
        /// transfers the root's comm-services path to that folder; without a visualisation folder
        /// nothing changes.
        /// </summary>
        private void ConvertMoveProjectChildsToVisuFolder()
        {
            var xmlNodeVisuFolder = Document.DocumentElement.SelectSingleNode(ResXML.ITEM + "[@" + ResXML.NODENAME + "='" + ResXML.VISUALISATION + "']");
            if (xmlNodeVisuFolder == null)
            {
                return;
            }

            var xmlNodesProjectItems = Document.DocumentElement.SelectNodes(ResXML.ITEM);
            if (xmlNodesProjectItems == null)
            {
                return;
            }

            // The root's path is normalised to backslashes before the comparison below and then
            // removed from the root.
            var csIncludesPath = XmlUtils.GetXmlNodeAttribute(Document.DocumentElement, ResXML.COMMSERVICESPATH).Replace('/', '\\');
            Document.DocumentElement.RemoveAttribute(ResXML.COMMSERVICESPATH);

            foreach (XmlNode xmlNodeProjectItem in xmlNodesProjectItems)
            {
                var strPath = XmlUtils.GetXmlNodeAttribute(xmlNodeProjectItem, ResXML.PATH);
                // An extension needs a dot at index 1 or later, so "a.jcs" qualifies while a path
                // like ".jcs" or one without a dot is skipped; the visualisation folder itself has
                // no path of that kind.
                var lastIndex = strPath.LastIndexOf('.');

                if (lastIndex >= 1)
                {
                    var strExtension = strPath.Substring(lastIndex);

                    if (strExtension.Equals(ResFile.EXT_JCS, StringComparison.OrdinalIgnoreCase) || strExtension.Equals(ResFile.EXT_JDE, StringComparison.OrdinalIgnoreCase))
                    {
                        // The folder takes over the root's comm-services path only if the moved
                        // item is that file and the folder has no value yet.
                        if (strPath.Equals(csIncludesPath, StringComparison.OrdinalIgnoreCase) &&
                            string.IsNullOrEmpty(XmlUtils.GetXmlNodeAttribute(xmlNodeVisuFolder, ResXML.COMMSERVICESPATH)))
                        {
                            XmlUtils.SetXmlNodeAttribute(xmlNodeVisuFolder, ResXML.COMMSERVICESPATH, strPath);
                        }

                        Document.DocumentElement.RemoveChild(xmlNodeProjectItem);
                        xmlNodeVisuFolder.AppendChild(xmlNodeProjectItem);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the project to the 2012 resource layout: hardware ids first, then resource
        /// items regrouped under a resources folder, project languages built, system and hardware
        /// resources added, and finally the object pool, alarm service and id files converted with
        /// the resulting maps.
        /// </summary>
        private void ConvertToResourceFormat2012()
        {
            RemoveSystemResourceNodeFromProject();

            // first update hardware id to guid in .jhw
            // second update custom widget ids in .jop file
            var initialData = InitialData;

            // The hardware converter must run first because its HardwareNameToGuid map is needed
            // for the hardware resource later on.
            initialData.Name = Path.ChangeExtension(initialData.Name, ResFile.EXT_JHW);

            var jvHardwareConverter = new JVHardwareConverter(initialData);
            jvHardwareConverter.ConversionType = ConversionType.JvpResourceFormat2012;
            jvHardwareConverter.Convert();

            _activeResourcesDictionary.Clear();
            var activeResource = null as string;
            // The root's active resource path is lower-cased and removed; it only drives the
            // grouping below.
            var activeResourceAttribute = Document.DocumentElement.Attributes.GetNamedItem(ResXML.RESOURCEPATH) as XmlAttribute;
            if (activeResourceAttribute != null)
            {
                activeResource = activeResourceAttribute.Value.ToLower();
                Document.DocumentElement.Attributes.Remove(activeResourceAttribute);
            }
            // The resources and languages folders are searched at any depth and created on the
            // root when absent, and both always receive a GUID.
            var xpathProjectResources = string.Format(@"descendant::{0}[@{1}='{2}']", ResXML.ITEM, ResXML.NODENAME, ResXML.RESOURCES);
            var projectResourcesNode = Document.DocumentElement.SelectSingleNode(xpathProjectResources);

            if (projectResourcesNode == null)
            {
                projectResourcesNode = Document.CreateElement(ResXML.ITEM);
                Document.DocumentElement.AppendChild(projectResourcesNode);

                var attributeNodeName = Document.CreateAttribute(ResXML.NODENAME);
                attributeNodeName.Value = ResXML.RESOURCES;
                projectResourcesNode.Attributes.Append(attributeNodeName);
            }

            AppendGuidToNode(projectResourcesNode);

            var xpathProjectLanguages = string.Format(@"descendant::{0}[@{1}='{2}']", ResXML.ITEM, ResXML.NODENAME, ResXML.LANGUAGES);
            var projectLanguagesNode = Document.DocumentElement.SelectSingleNode(xpathProjectLanguages);

            if (projectLanguagesNode == null)
            {
                projectLanguagesNode = Document.CreateElement(ResXML.ITEM);
                Document.DocumentElement.AppendChild(projectLanguagesNode);

                var attributeNodeName = Document.CreateAttribute(ResXML.NODENAME);
                attributeNodeName.Value = ResXML.LANGUAGES;
                projectLanguagesNode.Attributes.Append(attributeNodeName);
            }

            AppendGuidToNode(projectLanguagesNode);

            var resourcesPath = new List<string>();
            var includedResources = new List<string>();
            var resourcesToAdd = new List<string>();
            var defaultLanguageName = string.Empty;
            var projectLanguages = new Dictionary<string, ResourceLanguage>();
            var projectIageFonts = new Dictionary<string, string>();

            // Without an active resource, no resource items are moved and the active branch adds
            // nothing.
            if (activeResource != null)
            {
                // Collects every resource item's lower-cased path, renames the items and moves
                // them under the resources folder; the active one is then taken out of
                // resourcesPath.
                MoveProjectResourceNodes(resourcesPath, projectResourcesNode, activeResource, ResourceFileType.User);
                includedResources.Add(activeResource);
                resourcesPath.Remove(activeResource);

                resourcesToAdd.Add(activeResource);
                // Converting the active resource appends its includes to resourcesToAdd and fills
                // the languages, the id map and the default language; the active file itself is
                // then removed so only its includes remain.
                RetrieveResourceIncludes(includedResources, resourcesToAdd, projectLanguages, projectIageFonts, ref defaultLanguageName);
                resourcesToAdd.Remove(activeResource);
            }

            // Both lists are keyed by full path so different spellings of one file meet in the
            // intersection.
            var filePathDictionary = new Dictionary<string, string>();
            foreach (var resourcePath in resourcesPath)
            {
                var fileInfo = new FileInfo(JetFileUtils.MakeAbsolutePath(InitialData.NewWorkingDir, resourcePath));
                if (!filePathDictionary.ContainsKey(fileInfo.FullName))
                {
                    filePathDictionary.Add(fileInfo.FullName, resourcePath);
                }
            }
            var includePathDictionary = new Dictionary<string, string>();
            foreach (var includePath in resourcesToAdd)
            {
                var fileInfo = new FileInfo(JetFileUtils.MakeAbsolutePath(InitialData.NewWorkingDir, includePath));
                if (!includePathDictionary.ContainsKey(fileInfo.FullName))
                {
                    includePathDictionary.Add(fileInfo.FullName, includePath);
                }
            }

            // A file listed both in the project and as an include of the active resource, such as
            // "res\a.jrc" and ".\res\a.jrc", is dropped from both lists and registered as active
            // under its converted name.
            foreach (var key in filePathDictionary.Keys.Intersect(includePathDictionary.Keys))
            {
                resourcesPath.Remove(filePathDictionary[key]);
                resourcesToAdd.Remove(includePathDictionary[key]);

                var fileName = Path.GetFileNameWithoutExtension(key);
                var directoryName = Path.GetDirectoryName(key);
                var newResource = Path.Combine(directoryName, string.Format(ResXML.RESOURCECONVERSION2012, fileName, ResFile.EXT_JRC));
                _activeResourcesDictionary.Add(JetFileUtils.RelativePathTo(NewWorkingDirectory, newResource), Path.GetFileNameWithoutExtension(newResource));
            }

            // The remaining includes of the active resource become active resource items; entries
            // already registered are skipped there.
            AddProjectResourceNodes(resourcesToAdd, projectResourcesNode, true, ResourceFileType.User);
            resourcesToAdd.Clear();

            AddResourceLanguagesToProject(projectLanguagesNode, projectLanguages, defaultLanguageName);

            // The project resources are copied in front of resourcesToAdd so their includes are
            // appended after them; RemoveRange then assumes the first resourcesPath.Count entries
            // are still those copies, leaving only newly found includes.
            resourcesToAdd.AddRange(resourcesPath);
            RetrieveResourceIncludes(resourcesPath, resourcesToAdd, projectLanguages, projectIageFonts, ref defaultLanguageName);
            resourcesToAdd.RemoveRange(0, resourcesPath.Count);
            AddProjectResourceNodes(resourcesToAdd, projectResourcesNode, false, ResourceFileType.User);

            // projectIageFonts serves as the old-to-new resource id map filled during resource
            // conversion, and the same dictionary goes to the hardware resource and the id
            // converter.
            ConvertNonStandardResourcesToResourceFormat2012(projectResourcesNode, ref defaultLanguageName, jvHardwareConverter.HardwareNameToGuid, projectIageFonts);

            initialData = InitialData;
            initialData.Name = Path.ChangeExtension(initialData.Name, ResFile.EXT_JOP);

            var jvConverter = new JVObjectPoolConverter(initialData);
            jvConverter.ConvertToResourceFormat2012(_activeResourcesDictionary);

            try
            {
                // The alarm service is converted only for STX JVER platforms and not as part of a
                // NoneOO_ProjectsToOO_Projects conversion.
                if (InitialData.ConversionType != ConversionType.NoneOO_ProjectsToOO_Projects && PlatformIdentification.IsSTXJVERPlatform(Platform, false))
                {
                    initialData = InitialData;
                    initialData.Name = Path.ChangeExtension(initialData.Name, ResFile.EXT_JAS);

                    var jvAlarmServiceConverter = new JVAlarmServiceConverter(initialData);
                    jvAlarmServiceConverter.ConvertToResourceFormat2012(_activeResourcesDictionary);
                }

                if (PlatformIdentification.IsJVERPlatform(Platform, false))
                {
                    initialData = InitialData;
                    initialData.Name = Path.ChangeExtension(initialData.Name, ResFile.EXT_JFI);

                    var jverIdConverter = new JVJverIdConverter(initialData, projectIageFonts);
                    jverIdConverter.Convert();
                }
            }
            catch (FileNotFoundException ex)
            {
                // A missing sibling file is reported as a warning naming the file; other failures
                // are warnings too, so neither aborts the conversion.
                var strWarning = string.Format(Resources.ResWarnMsg.FILE_DOES_NOT_EXIST, ex.FileName);
                Log(JVMessagetype.Warning, strWarning);
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Warning, ex.ToString());
            }
        }

        /// <summary>
        /// Removes comm-services references and service items from the project, collects every
        /// service include and device file, lets the object pool converter rewrite communication
        /// with those lists, then deletes the collected include files; only STX JVER platforms are
        /// handled.
        /// </summary>
        private void ConvertToCommunication2012()
        {
            if (!PlatformIdentification.IsSTXJVERPlatform(Platform, false))
            {
                return;
            }

            // The XPath "//" selects items at every depth.
            var strPath = string.Format(@"//{0}", ResXML.ITEM);
            var xmlNodeList = Document.DocumentElement.SelectNodes(strPath);
            if (xmlNodeList == null)
            {
                return;
            }

            if (Document.DocumentElement.HasAttribute(ResXML.COMMSERVICESPATH))
            {
                Document.DocumentElement.RemoveAttribute((ResXML.COMMSERVICESPATH));
            }

            var listCsfiles = new List<string>();
            var listcsIncludeFiles = new List<string>();

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                var strItemPath = ((XmlElement)xmlNode).GetAttribute(ResXML.PATH).ToLower();
                // The item path is lower-cased first, so the extension tests compare against the
                // constants as written.
                if (strItemPath.EndsWith(ResFile.EXT_JVI))
                {
                    var strAbsCsIncludePath = ((XmlElement)xmlNode).GetAttribute(ResXML.COMMSERVICESPATH);

                    if (!string.IsNullOrEmpty(strAbsCsIncludePath))
                    {
                        // Paths are made absolute, backslashed, lower-cased and trimmed so the
                        // Contains checks find duplicates regardless of spelling.
                        strAbsCsIncludePath = JetFileUtils.MakeAbsolutePath(InitialData.NewWorkingDir, strAbsCsIncludePath).Replace('/', '\\').ToLower().Trim();

                        if (!string.IsNullOrEmpty(strAbsCsIncludePath) && !listcsIncludeFiles.Contains(strAbsCsIncludePath))
                        {
                            listcsIncludeFiles.Add(strAbsCsIncludePath);
                            AddCSIncludes(strAbsCsIncludePath, listcsIncludeFiles);
                        }
                    }
                }
                if (strItemPath.EndsWith(ResFile.EXT_JDE))
                {
                    var strDeviceFile = JetFileUtils.MakeAbsolutePath(InitialData.NewWorkingDir, strItemPath).Replace('/', '\\').ToLower().Trim();
                    if (!listCsfiles.Contains(strDeviceFile))
                    {
                        listCsfiles.Add(strDeviceFile);
                    }
                }
                if (((XmlElement)xmlNode).HasAttribute(ResXML.COMMSERVICESPATH))
                {
                    ((XmlElement)xmlNode).RemoveAttribute(ResXML.COMMSERVICESPATH);
                }
                // Service items are detached from their parent after their attributes were read.
                if (strItemPath.EndsWith(ResFile.EXT_JCS))
                {
                    // remove the project's csc file
                    xmlNode.ParentNode.RemoveChild(xmlNode);
                }
            }

            var initialData = InitialData;
            initialData.Name = Path.ChangeExtension(initialData.Name, ResFile.EXT_JOP);

            var opdConverter = new JVObjectPoolConverter(initialData);
            opdConverter.ConvertToCommunication2012(listcsIncludeFiles, listCsfiles, Platform);

            // Only files that still exist are deleted; a failed deletion is a warning and the
            // other files are still tried.
            foreach (var file in listcsIncludeFiles)
            {
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch (Exception ex)
                    {
                        Log(JVMessagetype.Warning, ex.ToString());
                    }
                }
            }
        }

        private void ConvertGrid2Vector()
        {
            if (!PlatformIdentification.IsSTXJVERPlatform(Platform, false))
            {
                return;
            }

            var initialData = InitialData;
            initialData.Name = Path.ChangeExtension(initialData.Name, ResFile.EXT_JOP);

            var opdConverter = new JVObjectPoolConverter(initialData);
            opdConverter.ConvertGrid2Vector(Platform);
        }

        /// <summary>
        /// Depth-first collection of a service file's includes; each path is added before
        /// recursing, so a cycle A includes B includes A stops when B sees A already listed.
        /// </summary>
        protected void AddCSIncludes(string sCsFile, List<string> listCsFiles)
        {
            if (!File.Exists(sCsFile))
            {
                // A missing file is only a warning, yet its path stays in the caller's list.
                Log(JVMessagetype.Warning, string.Format(Resources.ResWarnMsg.CANNOT_FIND_CS_FILE, sCsFile));
                return;
            }

            var xmlDocument = new XmlDocument();

            try
            {
                xmlDocument.Load(sCsFile);

                if (xmlDocument.DocumentElement == null)
                {
                    Log(JVMessagetype.Error, string.Format(Resources.ResErrMsg.INVALID_CS_FILE, sCsFile));
                    return;
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Warning, ex.ToString());
                return;
            }

            var xmlNodeList = xmlDocument.DocumentElement.SelectNodes(string.Format(@"{0}/{1}", ResXML.INCLUDES, ResXML.PATH));
            if (xmlNodeList == null)
            {
                return;
            }

            foreach (XmlNode xmlNode in xmlNodeList)
            {
                // Include paths are relative to the including file and normalised the same way as
                // the caller's entries so Contains matches them.
                var strAbsCsIncludePath = JetFileUtils.MakeAbsolutePath(sCsFile, xmlNode.InnerText).Replace('/', '\\').ToLower().Trim();

                if (!listCsFiles.Contains(strAbsCsIncludePath))
                {
                    listCsFiles.Add(strAbsCsIncludePath);
                    AddCSIncludes(strAbsCsIncludePath, listCsFiles);
                }
            }
        }

        /// <summary>
        /// Writes the project languages; with none collected it adds one default language named by
        /// defaultLanguageName, or English when that is empty.
        /// </summary>
        private void AddResourceLanguagesToProject(XmlNode languagesNode, Dictionary<string, ResourceLanguage> projectLanguages, string defaultLanguageName)
        {
            if (projectLanguages.Count == 0)
            {
                if (string.IsNullOrEmpty(defaultLanguageName))
                {
                    defaultLanguageName = ResResourceManagement.ENGLISH;
                }
                var language = new ResourceLanguage(IsoLanguagesManager.GetIsoLanguageByName(defaultLanguageName), 0, true);
                AddResourceLanguageToProject(languagesNode, language);
                return;
            }

            // If the default name is empty or unknown, the first key in the dictionary's
            // enumeration order is marked default.
            if (string.IsNullOrEmpty(defaultLanguageName) || !projectLanguages.ContainsKey(defaultLanguageName))
            {
                var enumerator = projectLanguages.Keys.GetEnumerator();
                enumerator.MoveNext();
                projectLanguages[enumerator.Current].IsDefault = true;
            }

            foreach (var resourceLanguage in projectLanguages.Values)
            {
                AddResourceLanguageToProject(languagesNode, resourceLanguage);
            }
        }

        /// <summary>
        /// Each language item carries name, code, locale id, image-font flag, image-font name,
        /// default flag and a GUID.
        /// </summary>
        private void AddResourceLanguageToProject(XmlNode languagesNode, ResourceLanguage resourceLanguage)
        {
            var languageNode = Document.CreateElement(ResXML.ITEM);
            var attribute = Document.CreateAttribute(ResXML.NAME);
            attribute.Value = resourceLanguage.Name;
            languageNode.Attributes.Append(attribute);
            attribute = Document.CreateAttribute(ResXML.CODE);
            attribute.Value = resourceLanguage.Code;
            languageNode.Attributes.Append(attribute);
            attribute = Document.CreateAttribute(ResXML.LOCALEID);
            attribute.Value = resourceLanguage.LocaleId.ToString();
            languageNode.Attributes.Append(attribute);
            attribute = Document.CreateAttribute(ResXML.CREATEIMAGES);
            attribute.Value = resourceLanguage.IsImageFont.ToString();
            languageNode.Attributes.Append(attribute);
            attribute = Document.CreateAttribute(ResXML.IMAGEFONT);
            // Without an image font the attribute is still written, with an empty value.
            if (resourceLanguage.ImageFont != null)
            {
                attribute.Value = resourceLanguage.ImageFont.Name;
            }
            languageNode.Attributes.Append(attribute);
            attribute = Document.CreateAttribute(ResXML.DEFAULT);
            attribute.Value = resourceLanguage.IsDefault.ToString();
            languageNode.Attributes.Append(attribute);

            AppendGuidToNode(languageNode);

            languagesNode.AppendChild(languageNode);
        }

        /// <summary>
        /// Removes the first item whose path contains the system resource file name; the XPath
        /// lower-cases only A–Z before the substring test, so matching ignores case for plain
        /// letters only.
        /// </summary>
        private void RemoveSystemResourceNodeFromProject()
        {
            var xpath = string.Format(@"descendant::{0}[contains(translate(@{1}, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz'), '{2}')]", ResXML.ITEM, ResXML.PATH, ResFile.JVER_SYSTEM_RESOURCE_FILE.ToLower());
            var systemResourceNode = Document.DocumentElement.SelectSingleNode(xpath);

            if (systemResourceNode != null)
            {
                systemResourceNode.ParentNode.RemoveChild(systemResourceNode);
            }
        }

        /// <summary>
        /// Converts the system resource file and the project's hardware resource file from the old
        /// working directory; only the hardware one receives the hardware GUID map and id map, and
        /// both can update the default language through ref.
        /// </summary>
        private void ConvertNonStandardResourcesToResourceFormat2012(XmlNode resourcesNode, ref string defaultLanguageName, Dictionary<string, Guid> hardwareNameToGuid, Dictionary<string, string> oldToNewResourceId)
        {
            var fullFileName = Path.Combine(InitialData.OldWorkingDir, ResFile.JVER_SYSTEM_RESOURCE_FILE);
            ConvertNonStandardResourceToResourceFormat2012(resourcesNode, ref defaultLanguageName, fullFileName, ResourceFileType.System, null, null);

            var name = Path.GetFileNameWithoutExtension(InitialData.Name);
            // The hardware resource name is built from the project name without extension through
            // the format string.
            fullFileName = Path.Combine(InitialData.OldWorkingDir, string.Format(ResFile.HARDWARE_RESOURCE_FORMAT_STRING, name));
            ConvertNonStandardResourceToResourceFormat2012(resourcesNode, ref defaultLanguageName, fullFileName, ResourceFileType.Hardware, hardwareNameToGuid, oldToNewResourceId);
        }

        /// <summary>
        /// Does nothing when the file doesn't exist; otherwise the list starts with the file's path
        /// relative to the old working directory, the converter may append to it, and every entry
        /// becomes a non-active resource item of the given type.
        /// </summary>
        private void ConvertNonStandardResourceToResourceFormat2012(XmlNode resourcesNode, ref string defaultLanguageName, string fullfileName, ResourceFileType resourceFileType, Dictionary<string, Guid> hardwareNameToGuid, Dictionary<string, string> oldToNewResourceId)
        {
            if (File.Exists(fullfileName))
            {
                var resourcesToAdd = new List<string>
                {
                    JetFileUtils.RelativePathTo(InitialData.OldWorkingDir, fullfileName)
                };

                var initialData = InitialData;
                initialData.Name = Path.GetFileName(fullfileName);

                var resourceConverter = new CJVResourceConverter(initialData, IsoLanguagesManager);
                resourceConverter.ConvertToResourceFormat2012(resourcesToAdd, null, resourceFileType, oldToNewResourceId, ref defaultLanguageName, hardwareNameToGuid);

                AddProjectResourceNodes(resourcesToAdd, resourcesNode, false, resourceFileType);
            }
        }

        /// <summary>
        /// Adds a fresh GUID only when the node has none, so calling it again keeps existing ids
        /// stable.
        /// </summary>
        private void AppendGuidToNode(XmlNode node)
        {
            var attribute = node.Attributes.GetNamedItem(ResXML.GUID) as XmlAttribute;
            if (attribute == null)
            {
                attribute = Document.CreateAttribute(ResXML.GUID);
                attribute.Value = Guid.NewGuid().ToString();
                node.Attributes.Append(attribute);
            }
        }

        /// <summary>
        /// The namespace is stored upper-cased and never overwritten once present.
        /// </summary>
        private void AppendResourceNamespaceToNode(XmlNode node, string namespaceName)
        {
            var attribute = node.Attributes.GetNamedItem(ResXML.RESOURCENAMESPACE) as XmlAttribute;
            if (attribute != null)
            {
                return;
            }

            attribute = Document.CreateAttribute(ResXML.RESOURCENAMESPACE);
            attribute.Value = namespaceName.ToUpper();
            node.Attributes.Append(attribute);
        }

        /// <summary>
        /// The type is written as its description text and likewise never overwritten.
        /// </summary>
        private void AppendResourceFileTypeToNode(XmlNode node, ResourceFileType resourceFileType)
        {
            var attribute = node.Attributes.GetNamedItem(ResXML.RESOURCEFILETYPE) as XmlAttribute;
            if (attribute != null)
            {
                return;
            }

            attribute = Document.CreateAttribute(ResXML.RESOURCEFILETYPE);
            attribute.Value = resourceFileType.ToDescription();
            node.Attributes.Append(attribute);
        }

        /// <summary>
        /// Renames every resource item anywhere in the project to its 2012 file name, adds GUID,
        /// namespace and file type, records the active one, and moves all of them under the
        /// resources node.
        /// </summary>
        private void MoveProjectResourceNodes(List<string> resourcesPath, XmlNode resourcesNode, string activeResource, ResourceFileType resourceFileType)
        {
            var xpathProjectResources = string.Format(@"descendant::{0}", ResXML.ITEM);
            var nodesToRemove = Document.DocumentElement.SelectNodes(xpathProjectResources);
            var nodes = new List<XmlNode>();

            foreach (XmlNode node in nodesToRemove)
            {
                var attribute = node.Attributes.GetNamedItem(ResXML.PATH) as XmlAttribute;

                if (attribute != null && Path.GetExtension(attribute.Value).Equals(ResFile.EXT_JRC, StringComparison.OrdinalIgnoreCase))
                {
                    resourcesPath.Add(attribute.Value.ToLower());
                    var directory = Path.GetDirectoryName(attribute.Value);
                    // Example: "res\a.jrc" keeps directory "res" and gets a file name formatted
                    // from "a" and the resource extension; the namespace is that name without
                    // extension, upper-cased.
                    var fileName = string.Format(ResXML.RESOURCECONVERSION2012, Path.GetFileNameWithoutExtension(attribute.Value), ResFile.EXT_JRC);
                    AppendGuidToNode(node);
                    AppendResourceNamespaceToNode(node, Path.GetFileNameWithoutExtension(fileName));
                    AppendResourceFileTypeToNode(node, resourceFileType);

                    // The active resource is recognised by a case-insensitive comparison with the
                    // original path, before it is rewritten.
                    if (activeResource.Equals(attribute.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        _activeResourcesDictionary.Add(Path.Combine(directory, fileName), Path.GetFileNameWithoutExtension(fileName));
                    }

                    attribute.Value = Path.Combine(directory, fileName);

                    nodes.Add(node);
                }
            }

            // The nodes are collected first and moved afterwards; each is cloned with its
            // children, the clone appended to the resources node and the original detached.
            while (nodes.Count > 0)
            {
                var node = nodes[0];
                nodes.Remove(node);

                resourcesNode.AppendChild(node.Clone());
                node.ParentNode.RemoveChild(node);
            }
        }

        /// <summary>
        /// Converts each listed resource with the working directories set to that resource's own
        /// folder, so its relative includes resolve from there, and the converter appends found
        /// includes and languages to the shared collections.
        /// </summary>
        private void RetrieveResourceIncludes(List<string> projectResources, List<string> includedResources, Dictionary<string, ResourceLanguage> projectLanguages, Dictionary<string, string> oldToNewResourceIds, ref string defaultLanguageName)
        {
            foreach (var resource in projectResources)
            {
                var initialData = InitialData;
                initialData.Name = Path.GetFileName(resource);
                initialData.OldWorkingDir = Path.GetDirectoryName(Path.Combine(initialData.OldWorkingDir, resource));
                initialData.NewWorkingDir = Path.GetDirectoryName(Path.Combine(initialData.NewWorkingDir, resource));

                var resourceConverter = new CJVResourceConverter(initialData, IsoLanguagesManager);
                resourceConverter.ConvertToResourceFormat2012(includedResources, projectLanguages, ResourceFileType.User, oldToNewResourceIds, ref defaultLanguageName);
            }
        }

        /// <summary>
        /// Creates a resource item per path, with GUID, namespace and file type; user resources get
        /// their 2012 file name while system and hardware resources keep their original name.
        /// </summary>
        private void AddProjectResourceNodes(IEnumerable<string> resourcesPath, XmlNode resourcesNode, bool activeResources, ResourceFileType resourceFileType)
        {
            foreach (var resource in resourcesPath)
            {
                var resourceFileName = string.Format(ResXML.RESOURCECONVERSION2012, Path.GetFileNameWithoutExtension(resource), ResFile.EXT_JRC);
                if (resourceFileType.Equals(ResourceFileType.System) || resourceFileType.Equals(ResourceFileType.Hardware))
                {
                    resourceFileName = Path.GetFileName(resource);
                }
                var relativePath = JetFileUtils.RelativePathTo(NewWorkingDirectory, Path.Combine(Path.GetDirectoryName(resource), resourceFileName));

                // For active resources, paths already in the active map are skipped, which avoids
                // duplicate items and a duplicate key in the map.
                if (!activeResources || !_activeResourcesDictionary.ContainsKey(relativePath))
                {
                    var resourceNode = Document.CreateElement(ResXML.ITEM);
                    resourcesNode.AppendChild(resourceNode);

                    var attribute = Document.CreateAttribute(ResXML.PATH);
                    attribute.Value = relativePath;
                    resourceNode.Attributes.Append(attribute);

                    AppendGuidToNode(resourceNode);
                    AppendResourceNamespaceToNode(resourceNode, Path.GetFileNameWithoutExtension(resourceFileName));
                    AppendResourceFileTypeToNode(resourceNode, resourceFileType);

                    if (activeResources)
                    {
                        // Active entries map the new relative path to the original base name of
                        // the resource.
                        _activeResourcesDictionary.Add(attribute.Value, Path.GetFileNameWithoutExtension(resource));
                    }

                    attribute = Document.CreateAttribute(ResXML.FLAGS);
                    attribute.Value = @"0";
                }
            }
        }

        /// <summary>
        /// Renames the project's sibling files, optionally its folder, and updates the workspace
        /// file; returns false when the old project file is missing or the folder rename fails.
        /// </summary>
        internal bool RenameProject(ref string newFullFileName)
        {
            if (!File.Exists(InitialRenamingData.OldFullFileName))
            {
                return false;
            }

            // The workspace-derived file is deleted and any error is ignored.
            var stringResult = Path.ChangeExtension(InitialRenamingData.WorkspaceDir, ResFile.EXT_JVO);
            try
            {
                File.Delete(stringResult);
            }
            catch (Exception)
            { }

            // Only after a successful rename is the renamed file's related object pool attribute
            // pointed to ".\" plus the new name plus the object pool extension.
            if (RenameFile(ResFile.EXT_JOD, ref newFullFileName))
            {
                XDocument doc = XDocument.Load(newFullFileName);
                doc.Root.Attribute(ResXML.RELATEDOBJECTPOOL).Value = string.Format(@".\{0}{1}", InitialRenamingData.NewFileName, ResFile.EXT_JOP);
                doc.Save(newFullFileName);
            }
            // Each call passes newFullFileName by ref; whatever the last call leaves in it is what
            // the folder and workspace steps below use.
            RenameFile(ResFile.EXT_JPUO, ref newFullFileName);
            RenameFile(ResFile.EXT_JOPS, ref newFullFileName);
            RenameFile(ResFile.EXT_JVD, ref newFullFileName);
            RenameFile(ResFile.EXT_JTL, ref newFullFileName);
            RenameFile(ResFile.EXT_JSR, ref newFullFileName);
            RenameFile(ResFile.EXT_JOT, ref newFullFileName);
            RenameFile(ResFile.EXT_JOP, ref newFullFileName);
            RenameFile(ResFile.EXT_JHW, ref newFullFileName);
            RenameFile(ResFile.EXT_JFI, ref newFullFileName);
            RenameFile(ResFile.EXT_JAS, ref newFullFileName);
            RenameFile(ResFile.EXT_SIM, ref newFullFileName);
            RenameFile(ResFile.EXT_JVP, ref newFullFileName);

            var workspaceFileName = InitialRenamingData.WorkspaceDir;
            // After a folder rename the new file path is moved into the renamed folder, and a
            // workspace file that sat beside the old project moves with it.
            if (InitialRenamingData.RenameDirectory)
            {
                var targetPath = string.Empty;
                if (!JetFileUtils.RenameDirectory(InitialRenamingData.OldFullFileName, InitialRenamingData.NewFileName, ref targetPath))
                {
                    return false;
                }
                newFullFileName = Path.Combine(targetPath, Path.GetFileName(newFullFileName));

                //if the old workspace is within the old project folder, move it to the new folder
                if (Path.GetDirectoryName(InitialRenamingData.OldFullFileName) == Path.GetDirectoryName(workspaceFileName))
                {
                    workspaceFileName = Path.Combine(Path.GetDirectoryName(newFullFileName), Path.GetFileName(workspaceFileName));
                }
            }

            var oFileName = Path.GetFileName(InitialRenamingData.OldFullFileName);
            // The new path is written relative to the workspace file.
            var nFileName = JetFileUtils.RelativePathToDirectory(workspaceFileName, false, newFullFileName);

            var xDoc = XDocument.Load(workspaceFileName);
            // Active project and project paths are matched with a substring test on the old file
            // name and replaced by the new relative path.
            if (xDoc.Root.Attribute(ResXML.ACTIVEPROJECT).Value.Contains(oFileName))
            {
                xDoc.Root.Attribute(ResXML.ACTIVEPROJECT).Value = nFileName;
            }
            foreach (var element in xDoc.Root.Elements(ResXML.PROJECT))
            {
                if (element.Attribute(ResXML.PATH).Value.Contains(oFileName))
                {
                    element.Attribute(ResXML.PATH).Value = nFileName;
                }
            }
            xDoc.Save(workspaceFileName);

            return true;
        }

        /// <summary>
        /// Deployment and output folders are removed only for a supported platform; the obj folder
        /// is removed in every case.
        /// </summary>
        private void RemoveObsoleteDirectories()
        {
            Log(JVMessagetype.Message, Resources.ResMsg.REMOVE_OBSOLETE_DIRECTORIES);

            if (IsProjectPlatformSupported)
            {
                CJVFileUtils.RemoveDirectory(NewFullFilePath, ResFile.FILE_DEPLOYMENT, _conversionItem);
                CJVFileUtils.RemoveDirectory(NewFullFilePath, ResFile.FILE_OUTPUT, _conversionItem);
            }

            CJVFileUtils.RemoveDirectory(NewFullFilePath, ResFile.FILE_OBJ, _conversionItem);
        }

        #region Mask conversion if resolved path has changed

        /// <summary>
        /// When a mask's path changed during resolution, converts its images from the old to the
        /// new location; both directories are taken under the new working directory and no pool
        /// writer is used.
        /// </summary>
        private void ResolveMask(string strOldItemPath, XmlAttribute attributePath)
        {
            // The extension test is case-sensitive and the mask is handled only if the attribute
            // now differs from the original path.
            if (Path.GetExtension(strOldItemPath).Equals(ResFile.EXT_JVI) && !strOldItemPath.Equals(attributePath.Value))
            {
                var initialData = InitialData;

                initialData.OldMaskDir = Path.GetDirectoryName(Path.Combine(InitialData.NewWorkingDir, strOldItemPath));
                initialData.NewMaskDir = Path.GetDirectoryName(Path.Combine(InitialData.NewWorkingDir, attributePath.Value));
                initialData.Name = Path.GetFileName(strOldItemPath);

                var maskConverter = new CJVMaskConverter(initialData, null);
                maskConverter.ResolveImages();
            }
        }

        /// <summary>
        /// Renames the sibling of the old project file that has the given extension to the new file
        /// name.
        /// </summary>
        private bool RenameFile(string fileExtension, ref string newFullFileName)
        {
            return JetFileUtils.RenameFile(Path.ChangeExtension(InitialRenamingData.OldFullFileName, fileExtension), InitialRenamingData.NewFileName, ref newFullFileName);
        }

        /// <summary>
        /// False whenever no template manager exists, as on an instance made by the renaming
        /// constructor; otherwise the check depends on whether the NoneOO_ProjectsToOO_Projects
        /// flag is set.
        /// </summary>
        internal bool IsProjectPlatformSupported
        {
            get
            {
                if (_objectTemplateManager != null)
                {
                    if (InitialData.ConversionType.HasFlag(ConversionType.NoneOO_ProjectsToOO_Projects))
                    {
                        return CJVObjectTemplateManager.IsProjectPlatformSupported(_platformType);
                    }

                    return CJVObjectTemplateManager.IsProjectPlatformSupported2(_platformType);
                }
                return false;
            }
        }


        /// <summary>
        /// Enum.Parse ignores case and also accepts numeric strings; a missing attribute or
        /// unparsable value is logged and yields Undefined, and each access parses again.
        /// </summary>
        private PlatformType PlatformID
        {
            get
            {
                try
                {
                    var xmlAttribute = (XmlAttribute)Document.DocumentElement.Attributes.GetNamedItem(ResXML.PLATFORMID);
                    return (PlatformType)Enum.Parse(typeof(PlatformType), xmlAttribute.Value, true);
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    Trace.WriteLine(ex.ToString());
                }
                return PlatformType.Undefined;
            }
        }

        /// <summary>
        /// Created on first use for the new project folder and reused afterwards.
        /// </summary>
        private IsoLanguagesManager IsoLanguagesManager
        {
            get { return _isoLanguagesManager ?? (_isoLanguagesManager = new IsoLanguagesManager(NewFullFilePath)); }
        }
        #endregion

        /// <summary>
        /// Failures are logged and traced and return false; this routine does not call SaveDocument
        /// but writes its files itself.
        /// </summary>
        private bool AddNeededWorkingsetConversion()
        {
            var bResult = false;
            try
            {
                bResult = AddNeededWorkingsetConversionInternal();
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
            return bResult;
        }

        /// <summary>
        /// Adds an application mask to a non-ISO project without a working set: finds a free object
        /// id, creates the mask file, adds an application object to the object pool and an item
        /// under the visualisation folder.
        /// </summary>
        private bool AddNeededWorkingsetConversionInternal()
        {
            var eConversionType = ConversionType.None;
            CheckForNeededMasks(NewFullFileName, ref eConversionType);

            // Without the working-set flag there is nothing to add and the result is true.
            if (!(eConversionType & ConversionType.NeededWorkingsetConversion).Equals(ConversionType.NeededWorkingsetConversion))
            {
                return true;
            }

            var xDoc = XDocument.Load(NewFullFileName);
            if (xDoc.Root == null)
            {
                return false;
            }

            //scan und ObjectID ermitteln, die noch nicht benutzt wird
            var strObjectPoolFullFilename = JetFileUtils.ReplaceFileExtension(NewFullFileName, ResFile.EXT_JOP);
            var objectPool = new JVER2STX.ObjectPool(strObjectPoolFullFilename);

            // Starts at the template manager's next working-set id and counts up until no object
            // uses it; with 100 and 101 taken and 102 free, 102 is used.
            var uiNaweObjectID = JVConvert.ConvertTo<uint>(_objectTemplateManager.GetJVSNextObjectID("WorkingSet"));
            for (; uiNaweObjectID < UInt16.MaxValue; uiNaweObjectID++)
            {
                try
                {
                    if (objectPool.SelectObjectNodeByObjectId(uiNaweObjectID.ToString(CultureInfo.InvariantCulture)) == null)
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    // A failing lookup also ends the search and keeps the current id.
                    break;
                }
            }
            // The search stops below UInt16.MaxValue; reaching it is reported as an error and
            // nothing is written.
            if (uiNaweObjectID >= UInt16.MaxValue)
            {
                Log(JVMessagetype.Error, "Cannot find a free ObjectID");
                return false;
            }

            //scan for startMask id
            var strStartmaskPath = xDoc.Root != null ? xDoc.Root.Attribute(ResXML.STARTPAGE).Value : string.Empty;
            // The start page path from the project root must map to an object in the pool; its
            // JVSID becomes the application's start mask id.
            var startmaskNode = objectPool.SelectObjectNodeByPath(strStartmaskPath);
            if (startmaskNode == null)
            {
                Log(JVMessagetype.Error, "Cannot find start mask:" + strStartmaskPath);
                return false;
            }

            var uiStartMaskId = JVConvert.ToUInt(startmaskNode.Attribute(ResXML.JVSID).Value);


            string newApplicationObjectPath = JetFileUtils.ReplaceFileExtension(NewFileName, ResFile.EXT_JOP);
            // The new mask document is filled with the free object id, the application mask type
            // number, the object pool path and the start mask id.
            var strJopContent = string.Format(ResXML.NEW_MASK_DOCUMENT_TEMPLATE, "5.7.2.7013", uiNaweObjectID,
                ((int)MaskType.Application).ToString(CultureInfo.InvariantCulture), newApplicationObjectPath, uiStartMaskId);
            //des name for new Application file
            var newApplicationFileName = ResFile.FILE_APPLICATION + ResFile.EXT_JVI;
            var newApplicationFullFileName = Path.Combine(NewFullFilePath, newApplicationFileName);
            var iNaweApplicationNumber = 0;
            // Example: with the base application file taken the loop tries suffix _0, and with _0
            // taken as well it ends at _1.
            while (File.Exists(newApplicationFullFileName))
            {
                newApplicationFileName = ResFile.FILE_APPLICATION + "_" + iNaweApplicationNumber + ResFile.EXT_JVI;
                newApplicationFullFileName = Path.Combine(NewFullFilePath, newApplicationFileName);
                iNaweApplicationNumber++;
            }

            var xDocNewApplicationDocument = new XmlDocument();
            xDocNewApplicationDocument.LoadXml(strJopContent);

            var xDocOpd = new XmlDocument();
            xDocOpd.Load(strObjectPoolFullFilename);
            var xDocApp = new XmlDocument();
            xDocApp.Load(NewFullFileName);

            // The object node carries the mask type and the relative path of the new mask file.
            var xComment = XmlHelper.CreateObjectNode(xDocOpd, ResXML.CDATAMASK, string.Empty, ResXML.APPLICATION, false, uiNaweObjectID);
            var propertySheet = XmlUtils.CreateAndAppendPropertySheet(xComment, ResXML.MODEL);
            XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.MASKTYPE, ((int)MaskType.Application).ToString(CultureInfo.InvariantCulture), false);
            XmlUtils.CreateAndAppendProperty(propertySheet, ResXML.PATH, (@".\" + newApplicationFileName), false);

            if (xDocOpd.DocumentElement == null)
            {
                return false;
            }
            // Inserted before the first mask object; without one it is appended as child of the
            // first node matching Objects/Object.
            var xnFirstObject = XmlHelper.SelectFirstObjectNodeByClassName(xDocOpd, ResXML.CDATAMASK);
            if (xnFirstObject != null && xnFirstObject.ParentNode != null)
            {
                xnFirstObject.ParentNode.InsertBefore(xComment, xnFirstObject);
            }
            else
            {
                //no mask or lines or element availible, add at end
                var xnObjects = xDocOpd.DocumentElement.SelectSingleNode("Objects/Object");
                if (xnObjects != null)
                {
                    xnObjects.AppendChild(xComment);
                }
            }


            if (xDocApp.DocumentElement == null)
            {
                return false;
            }
            var xnItem = xDocApp.CreateElement(ResXML.ITEM);
            XmlUtils.AddNodeAttribute(xnItem, ResXML.PATH, (@".\" + newApplicationFileName));
            XmlUtils.AddNodeAttribute(xnItem, ResXML.GUID, Guid.NewGuid().ToString());
            XmlUtils.AddNodeAttribute(xnItem, ResXML.FLAGS, "0");

            if (xDocApp.DocumentElement == null)
            {
                return false;
            }
            // The visualisation folder is created on the root, with a GUID and an empty
            // comm-services path, when the project has none.
            var xnProjectViuTreeNode = xDocApp.DocumentElement.SelectSingleNode(string.Format(@"{0}[@{1}='{2}']", ResXML.ITEM, ResXML.NODENAME, ResXML.VISUALISATION));

            if (xnProjectViuTreeNode == null)
            {
                xnProjectViuTreeNode = xDocApp.CreateElement(ResXML.ITEM);

                XmlUtils.AddNodeAttribute(xnProjectViuTreeNode, ResXML.NODENAME, ResXML.VISUALISATION);
                XmlUtils.AddNodeAttribute(xnProjectViuTreeNode, ResXML.GUID, Guid.NewGuid().ToString());
                XmlUtils.AddNodeAttribute(xnProjectViuTreeNode, ResXML.COMMSERVICESPATH, string.Empty);

                if (xDocApp.DocumentElement != null)
                {
                    xDocApp.DocumentElement.AppendChild(xnProjectViuTreeNode);
                }
                else
                {
                    return false;
                }
            }

            xnProjectViuTreeNode.AppendChild(xnItem);

            // All three files are written only at the end, so an early return leaves every file
            // unchanged.
            if (!File.Exists(newApplicationFullFileName))
            {
                if (!JetFileUtils.IsFileWriteProtected(newApplicationFullFileName))
                {
                    XmlUtils.SaveFormatted(xDocNewApplicationDocument, newApplicationFullFileName);
                }
            }

            // Read-only attributes are cleared before the write-protection check so the object
            // pool and project can be saved.
            JetFileUtils.RemoveFileAttributeReadOnly(strObjectPoolFullFilename);
            if (!JetFileUtils.IsFileWriteProtected(strObjectPoolFullFilename))
            {
                XmlUtils.SaveFormatted(xDocOpd, strObjectPoolFullFilename);   
            }

            JetFileUtils.RemoveFileAttributeReadOnly(NewFullFileName);
            if (!JetFileUtils.IsFileWriteProtected(NewFullFileName))
            {
                XmlUtils.SaveFormatted(xDocApp, NewFullFileName);
            }

            Log(JVMessagetype.Message, "Successfully added a new Application object");
            
            return true;
        }

        /// <summary>
        /// Runs the object pool converter on the sibling pool file and returns its result;
        /// exceptions give false.
        /// </summary>
        private bool AddAnimationParameterForCmdConversion()
        {
            var bResult = false;

            try
            {
                var initialData = InitialData;
                initialData.Name = Path.ChangeExtension(InitialData.Name, ResFile.EXT_JOP);

                var objectPoolConverter = new JVObjectPoolConverter(initialData);
                bResult = objectPoolConverter.ConvertAddAnimationParameterForCmd(PlatformID);
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }

            return bResult;
        }

        /// <summary>
        /// Sets the working-set flag for a non-ISO project without an application mask; the flag is
        /// OR-ed in, so flags already set stay, and a missing project file changes nothing.
        /// </summary>
        public static void CheckForNeededMasks(string fullProjectPath, ref ConversionType eConversionType)
        {
            if (File.Exists(fullProjectPath))
            {
                var xDoc = XDocument.Load(fullProjectPath);
                if (PlatformIdentification.IsISOPlatform(xDoc.Root != null ? JVConvert.ConvertTo<PlatformType>(xDoc.Root.Attribute(ResXML.PLATFORMID).Value) : PlatformType.Undefined))
                {
                    return;
                }

                if (!HasWorkingsset(xDoc, fullProjectPath))
                {
                    eConversionType |= ConversionType.NeededWorkingsetConversion;
                }
            }
        }

        /// <summary>
        /// Scans the children of the visualisation folders: the first existing mask file without a
        /// mask type property gives false, an application mask gives true, other mask types
        /// continue, and no application mask gives false.
        /// </summary>
        public static bool HasWorkingsset(XDocument xDoc, string fullProjectPath)
        {
            if (xDoc.Root == null)
            {
                return false;
            }

            // A project without a visualisation folder (older projects) has no working set.
            foreach (var visualisationChild in xDoc.Root.Elements(ResXML.ITEM).Where(p => p.Attribute(ResXML.NODENAME) != null && p.Attribute(ResXML.NODENAME).Value.Equals(ResXML.VISUALISATION)).Elements())
            {
                //read the graphics.jvi file for screen type
                var path = visualisationChild.Attribute(ResXML.PATH).Value;
                var absolutePath = JetFileUtils.MakeAbsolutePath(fullProjectPath, path);
                if (File.Exists(absolutePath) && string.Compare(new FileInfo(absolutePath).Extension, ResFile.EXT_JVI, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    var xDTemp = XDocument.Load(absolutePath);
                    if (xDTemp.Root != null)
                    {
                        // The mask type is read from the property of that name in the general
                        // property sheet of the mask file.
                        var elements = xDTemp.Root.Elements(ResXML.PROPERTYSHEETS).Elements(ResXML.PROPERTYSHEET).Where(p => p.Attribute(ResXML.NAME).Value.Equals(ResXML.GENERAL)).Elements(ResXML.PROPERTY).Where(p => p.Attribute(ResXML.NAME).Value.Equals(ResXML.MASKTYPE));
                        if (!elements.Any())
                        {
                            return false;
                        }
                        if (JVConvert.ConvertTo<MaskType>(elements.First().Value) == MaskType.Application)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
