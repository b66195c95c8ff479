/*
 * Converts a single resource file to a newer XML format by editing the XML document held by the
 * base converter (Document), and prepares resource data for the rest of the migration. Convert
 * rewrites include paths against the new working directory, replaces umlauts in resource IDs, and
 * always saves. ConvertToResourceFormat2012 only runs for old product versions. It synchronizes
 * languages with the project-wide language dictionary and upgrades hardware display entries. It
 * then walks included files by creating one nested converter per include, strips includes, layout
 * and tab characters, saves, and records old-to-new resource ID mappings. The shared
 * includedResources list, language dictionary and ID mapping dictionary are passed by the caller
 * and filled in place across that recursion.
 */
namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    #region using
    using Common.Contracts.FileUtils;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.Environment;
    using Solnolia.Common.Contracts.Extensions;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.JVERProjectConverterDotNet.Resources;
    using Solnolia.JVERProjectConverterDotNet.Singletons;
    using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
    using Solnolia.JVWorkspaceModel.ResourceManagement;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;
    #endregion using

    /// <summary>
    /// Every public step works on the inherited Document and paths (OldWorkingDirectory,
    /// NewWorkingDirectory, InitialData), so the base class must have the resource file loaded
    /// before any method here is called.
    /// </summary>
    internal class CJVResourceConverter : CJVBaseConverter
    {
        /// <summary>
        /// Needed for language synchronization and ISO lookups; only the two-argument constructor
        /// sets it, and nested converters in ParseIncludeTree receive the same instance.
        /// </summary>
        private readonly IsoLanguagesManager _isoLanguagesManager;
        /// <summary>
        /// Absolute path, under the old working directory, of the file that may already hold a
        /// manually converted version; set in ConvertToResourceFormat2012 and read back by
        /// RetrieveAndSynchronizeResourceLanguages when that file exists.
        /// </summary>
        private string _converted2012ResourceFile;

        #region properties
        /// <summary>
        /// Builds a name/locale-ID pair from every LANGUAGE element anywhere in the document. If
        /// any element lacks either attribute, the exception is logged and null is returned instead
        /// of a partial list.
        /// </summary>
        internal List<SJVResourceLanguage> Languages
        {
            get
            {
                try
                {
                    List<SJVResourceLanguage> languages = new List<SJVResourceLanguage>();
                    foreach (XmlNode xmlNode in Document.GetElementsByTagName(Common.DataTypes.Resources.ResXML.LANGUAGE))
                    {
                        SJVResourceLanguage referenceList;

                        referenceList.m_strLanguageName = xmlNode.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.NAME).Value;
                        referenceList.m_strLocaleID = xmlNode.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.LOCALEID).Value;
                        languages.Add(referenceList);
                    }
                    return languages;
                }
                catch (Exception e)
                {
                    Log(JVMessagetype.Exception, e.ToString());
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                }
                return null;
            }
        }

        /// <summary>
        /// Parses the DEFAULT attribute of the LANGUAGES child of the root, for example "2" gives
        /// 2; a missing node or attribute, or text that is not an integer, is logged and yields 0,
        /// which is also the index of the first language.
        /// </summary>
        internal int DefaultLanguage
        {
            get
            {
                try
                {
                    return int.Parse(Document.DocumentElement.SelectSingleNode(Common.DataTypes.Resources.ResXML.LANGUAGES).Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.DEFAULT).Value);
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }
                return 0;
            }

            // Only overwrites an existing DEFAULT attribute; when the attribute or LANGUAGES node
            // is absent, the resulting exception is logged and nothing is added.
            set
            {
                try
                {
                    Document.DocumentElement.SelectSingleNode(Common.DataTypes.Resources.ResXML.LANGUAGES).Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.DEFAULT).Value = value.ToString();
                }
                catch (Exception e)
                {
                    Log(JVMessagetype.Exception, e.ToString());
                    System.Diagnostics.Trace.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// Shared singleton that maps converted resource file paths back to their old paths, used
        /// to redirect include paths to files that have already been converted.
        /// </summary>
        private CJVConversionDataManager ConversionDataManager { get; set; }

        /// <summary>
        ///     Resource sizes aren't needed anymore. The converted resource of the 2012 version is already existent and won't be converted again.
        ///     It should be faster to make this migration, because the sizes of the resources don't have to be computed.
        /// </summary>
        private bool Converted2012ResourceExists { get; set; }

        #endregion properties

        #region constructors

        /// <summary>
        /// Resource conversions use no platform type; the ISO language manager stays null with this
        /// constructor.
        /// </summary>
        internal CJVResourceConverter(SJVConverterInitialData initialData)
            : base(initialData, JVConversionItem.Resource, PlatformType.NONE)
        {
            ConversionDataManager = CJVConversionDataManager.Instance();
        }

        /// <summary>
        /// Use this constructor whenever language synchronization or ConvertToResourceFormat2012
        /// will run, because both need the ISO language manager.
        /// </summary>
        internal CJVResourceConverter(SJVConverterInitialData initialData, IsoLanguagesManager isoLanguagesManager)
            : this(initialData)
        {
            _isoLanguagesManager = isoLanguagesManager;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Returns true only when include resolution and umlaut replacement both finish without
        /// throwing; any exception is logged and turns the result into false.
        /// </summary>
        internal override bool Convert()
        {
            bool success = false;

            Log(JVMessagetype.Start);
            try
            {
                ResolveLinkedItems();
                ReplaceAllMutatedVowels(false);
                success = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Saving sits in finally so the document is written even after a failure, keeping
                // whatever include paths were already rewritten; ReplaceAllMutatedVowels is called
                // with false for that reason.
                SaveDocument();
            }
            Log(JVMessagetype.Stop);

            return success;
        }

        /// <summary>
        /// The file's own new and old names are seeded in upper invariant case, the same form the
        /// resolver writes, so the list starts with the file itself.
        /// </summary>
        protected override void ResolveLinkedItems()
        {
            List<string> listIncludedResources = new List<string>
                {
                    NewFullFileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture),
                    OldFullFileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture)
                };
            ResolveResourceIncludes(ref listIncludedResources);
        }

        /// <summary>
        /// For each INCLUDE element, the PATH text is turned into an absolute upper-case path under
        /// the old working directory and then redirected to a path relative to the new working
        /// directory. Each include is handled in its own try block, so one bad entry is logged and
        /// the rest still run; nothing happens when the list is null.
        /// </summary>
        private void ResolveResourceIncludes(ref List<string> listIncludedResources)
        {
            if (listIncludedResources != null)
            {
                foreach (XmlNode xmlNode in Document.GetElementsByTagName(Common.DataTypes.Resources.ResXML.INCLUDE))
                {
                    try
                    {
                        bool isResolved = false;
                        // The text of the PATH element's first child is the stored relative path;
                        // an include without PATH or without text throws here and is logged.
                        string path = xmlNode.SelectSingleNode(Common.DataTypes.Resources.ResXML.PATH).FirstChild.Value;

                        //First of all let us try to obtain a full absolute path
                        path = Path.GetFullPath(Path.Combine(OldWorkingDirectory, path)).ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                        //Let's see whether the Conversion Manager already knows a new path for the old path
                        foreach (string newIncludedFile in ConversionDataManager.NewResourceFiles)
                        {
                            // The comparison is ordinal and case sensitive, so it only matches
                            // when the manager stores the old path in the same upper-case absolute
                            // form as the path built above.
                            string newOldPath = ConversionDataManager.GetOldResourceFile(newIncludedFile);
                            if (newOldPath.Equals(path))
                            {
                                path = JetFileUtils.RelativePathTo(NewWorkingDirectory, newIncludedFile);
                                isResolved = true;
                                break;
                            }
                        }

                        //Maybe an already converted file uses the path we need, so let's have a look at it
                        if (!isResolved)
                        {
                            // Fallback lookup by bare file name in the top level of the new
                            // working directory only; subfolders are not searched.
                            DirectoryInfo dirInfo = new DirectoryInfo(NewWorkingDirectory);

                            FileInfo fileInfoPath = new FileInfo(path);
                            FileInfo[] fi = dirInfo.GetFiles(fileInfoPath.Name);

                            if (fi.Length != 0)
                            {
                                if (fi.Length == 1)
                                {
                                    // Exactly one match is rewritten to a path relative to the new
                                    // working directory.
                                    path = JetFileUtils.RelativePathTo(NewWorkingDirectory, fi[0].FullName);
                                }
                                else
                                {
                                    // Several matches are logged as unresolvable; in that case,
                                    // and when no file matches, the absolute upper-case old path
                                    // is kept.
                                    Log(JVMessagetype.Error, string.Format(ResErrMsg.CANNOT_RESLOVE_RESOURCE_INCLUDE, path));
                                }
                            }
                        }


                        // The path is written back whether or not it was resolved, so unresolved
                        // includes end up with an absolute path.
                        xmlNode.SelectSingleNode(Common.DataTypes.Resources.ResXML.PATH).FirstChild.Value = path;

                        // Duplicates are skipped, so each resolved path appears only once in the
                        // list.
                        if (!listIncludedResources.Contains(path))
                        {
                            listIncludedResources.Add(path);
                        }
                    }
                    catch (Exception e)
                    {
                        // Catches per include, so a failing include does not stop the loop.
                        Log(JVMessagetype.Exception, e.ToString());
                        System.Diagnostics.Trace.WriteLine(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        ///     Removes cyclic dependencies between the included resource files (store in it)
        ///     Right after the conversion of the main.jrc files is finished.
        /// </summary>
        internal static void RemoveFirstLevelCyclicDependencies(XmlDocument workspaceDocument, SJVConverterInitialData sInitialData)
        {
            // Works one project at a time. It takes the directory of the project's PATH attribute
            // under the new workspace, reads every include path of that directory's main file,
            // then opens each included file. From each one, it deletes the first INCLUDE whose
            // PATH text exactly matches any of the main file's include paths. For example, if main
            // includes a.jrc and b.jrc and a.jrc includes b.jrc, that entry is removed from a.jrc.
            // Projects without a main file are skipped.
            foreach (XmlNode xmlNode in workspaceDocument.GetElementsByTagName(Common.DataTypes.Resources.ResXML.PROJECT))
            {
                string listItemPath = Path.GetDirectoryName(xmlNode.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.PATH).Value);

                listItemPath = Path.Combine(sInitialData.NewWorkspaceDir, listItemPath);

                List<string> includes = new List<string>();
                string mainjrcFilepath = Path.Combine(listItemPath, Common.DataTypes.Resources.ResFile.FILE_MAINJRC);

                XmlDocument doc_mainJRC = new XmlDocument();

                if (File.Exists(mainjrcFilepath))
                {
                    doc_mainJRC.Load(mainjrcFilepath);

                    string simpleXPath = string.Format("descendant::{0}/{1}/{2}",
                        Common.DataTypes.Resources.ResXML.INCLUDES, Common.DataTypes.Resources.ResXML.INCLUDE, Common.DataTypes.Resources.ResXML.PATH);

                    foreach (XmlNode xml_inc_sp in doc_mainJRC.SelectNodes(simpleXPath))
                    {
                        includes.Add(xml_inc_sp.InnerText);
                    }

                    // Included paths are resolved against the project directory, and files that do
                    // not exist are skipped.
                    foreach (string include in includes)
                    {
                        XmlDocument docIncludeSp = new XmlDocument();
                        string filepath = Path.Combine(listItemPath, include);

                        if (File.Exists(filepath))
                        {
                            docIncludeSp.Load(filepath);

                            string xPathIncludes = string.Format("descendant::{0}/{1}",
                                Common.DataTypes.Resources.ResXML.INCLUDES,
                                Common.DataTypes.Resources.ResXML.INCLUDE);

                            // At most one INCLUDE is removed per main-file path. Matching is an
                            // exact string comparison, so the same file written with different
                            // case or separators is kept.
                            foreach (string path in includes)
                            {
                                XmlNode xml_inc_sp = null;
                                foreach (XmlNode includeNode in docIncludeSp.SelectNodes(xPathIncludes))
                                {
                                    XmlNode includePathNode = includeNode.SelectSingleNode(Common.DataTypes.Resources.ResXML.PATH);
                                    if (includePathNode != null && includePathNode.InnerText == path)
                                    {
                                        xml_inc_sp = includeNode;
                                        break;
                                    }
                                }

                                if (xml_inc_sp != null)
                                {
                                    xml_inc_sp.ParentNode.RemoveChild(xml_inc_sp);
                                }
                            }

                            // Each existing included file is saved again, even when nothing was
                            // removed, unless it is write protected.
                            if (!JetFileUtils.IsFileWriteProtected(filepath, true, false))
                            {
                                XmlUtils.SaveFormatted(docIncludeSp, filepath);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both cases map to upper-case pairs, for example "Größe" becomes "GrOESSe" and "ärger"
        /// becomes "AErger"; other characters are unchanged.
        /// </summary>
        internal static string ReplaceMutatedVowels(string resourceId)
        {
            StringBuilder result = new StringBuilder(resourceId);
            result.Replace("Ä", "AE");
            result.Replace("ä", "AE");
            result.Replace("Ö", "OE");
            result.Replace("ö", "OE");
            result.Replace("Ü", "UE");
            result.Replace("ü", "UE");
            result.Replace("ß", "SS");
            return result.ToString();
        }

        /// <summary>
        /// Only the ID attribute of RESOURCE elements inside RESOURCES is changed; resources
        /// without an ID are skipped.
        /// </summary>
        internal void ReplaceAllMutatedVowels(bool saveDocument)
        {
            string resourcesXPath = string.Format("descendant::{0}/{1}", Common.DataTypes.Resources.ResXML.RESOURCES, Common.DataTypes.Resources.ResXML.RESOURCE);
            foreach (XmlNode resourceNode in Document.SelectNodes(resourcesXPath))
            {
                XmlNode attributeNodeId = resourceNode.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.ID);

                if (attributeNodeId != null)
                {
                    attributeNodeId.Value = ReplaceMutatedVowels(attributeNodeId.Value);
                }
            }

            if (saveDocument)
            {
                SaveDocument();
            }
        }

        /// <summary>
        /// Does nothing unless the old product version is below the 2012 format threshold. Callers
        /// share includedResources, projectLanguages and oldToNewResourceIds across the whole
        /// include tree, and defaultLanguageName is overwritten whenever a default language is
        /// found. hardwareNameToGuid is only read for HARDWARE files and must then contain every
        /// display name found.
        /// </summary>
        internal void ConvertToResourceFormat2012(List<string> includedResources, Dictionary<string, ResourceLanguage> projectLanguages, ResourceFileType resourceFileType, Dictionary<string, string> oldToNewResourceIds, ref string defaultLanguageName, Dictionary<string, System.Guid> hardwareNameToGuid = null)
        {
            // Reset on every call, because the same instance could otherwise carry the flag over
            // from an earlier file.
            Converted2012ResourceExists = false;
            if (Common.ProductVersionInfo.VersionMgr.CompareVersionString(InitialData.OldProductVersion, ResProductVersions.UPDATERESOURCEFORMAT2012_UPPER) < 0)
            {
                if (resourceFileType.Equals(ResourceFileType.MAIN))
                {
                    // Main files have a manually converted counterpart under a formatted 2012
                    // name; other file types are looked up under their own name.
                    _converted2012ResourceFile = string.Format(Common.DataTypes.Resources.ResXML.RESOURCECONVERSION2012, Path.GetFileNameWithoutExtension(InitialData.Name), Common.DataTypes.Resources.ResFile.EXT_JRC);
                }
                else
                {
                    _converted2012ResourceFile = InitialData.Name;
                }

                _converted2012ResourceFile = Path.Combine(OldWorkingDirectory, _converted2012ResourceFile);

                // Only main files can be treated as already converted. For other types an existing
                // file of the same name is the file itself, so they always take the full path
                // below.
                if (File.Exists(_converted2012ResourceFile) && resourceFileType.Equals(ResourceFileType.MAIN))
                {
                    // The newly converted main.jrc does already exist thanks to the manual conversion to the 2012 format.
                    // Maybe it should be converted after all, but only in parts.
                    Converted2012ResourceExists = true;
                }
                else
                {
                    // Without a root element there is nothing to convert, so the method leaves
                    // before any language, include or mapping work.
                    if (Document.DocumentElement == null)
                    {
                        // error? Document element should be there...
                        return;
                    }

                    // remove attribute platform. This info is retrieaved from the hardware resource.
                    Document.DocumentElement.RemoveAttribute(Common.DataTypes.Resources.ResXML.PLATFORM);
                    // remove attribute isHardwareResource. This info is retrieaved from the hardware resource.
                    Document.DocumentElement.RemoveAttribute(Common.DataTypes.Resources.ResXML.ISISOHARDWARERESOURCE);
                    // set resource type
                    Document.DocumentElement.SetAttribute(Common.DataTypes.Resources.ResXML.RESOURCEFILETYPE, (resourceFileType as Enum).ToDescription());
                }

                // Add ISO devices and maximum string length for cells
                RetrieveAndSynchronizeResourceLanguages(projectLanguages, ref defaultLanguageName);

                //Resource sizes aren't needed anymore. The converted resource of the 2012 version is already existent and won't be converted again.
                //It should be faster to make this migration, because the sizes of the resources don't have to be computed.
                if (!Converted2012ResourceExists)
                {
                    // Display upgrades apply to hardware files only. AddDisplays must run before
                    // RemoveDeprecatedDisplayAttributes because it reads the NAME attributes that
                    // the second call deletes.
                    if (resourceFileType.Equals(ResourceFileType.HARDWARE))
                    {
                        AddDisplays(hardwareNameToGuid);
                        RemoveDeprecatedDisplayAttributes(hardwareNameToGuid);
                    }
                    AddNewResourceAttributes();
                }
                
                // parse include tree
                ParseIncludeTree(includedResources, projectLanguages, oldToNewResourceIds, ref defaultLanguageName);

                // This cleanup comes after the include tree was parsed, because ParseIncludeTree
                // reads the INCLUDES elements that RemoveIncludes deletes.
                if (!Converted2012ResourceExists)
                {
                    // remove includes and layout
                    RemoveIncludes();
                    RemoveLayout();
                    ReplaceTabs();
                }

                // The local initialData gets the 2012 name for main files, and the ID mappings
                // below use that name even when it is not stored back.
                SJVConverterInitialData initialData = InitialData;
                if (resourceFileType.Equals(ResourceFileType.MAIN))
                {
                    initialData.Name = string.Format(Common.DataTypes.Resources.ResXML.RESOURCECONVERSION2012, Path.GetFileNameWithoutExtension(InitialData.Name), Common.DataTypes.Resources.ResFile.EXT_JRC);
                    // If a file with the 2012 name already exists in the new working directory,
                    // InitialData is not switched and no save happens, so an existing converted
                    // file is not replaced. Otherwise the document is saved under the new name
                    // only when it was converted here.
                    if (File.Exists(Path.Combine(initialData.NewWorkingDir, initialData.Name)).Equals(false))
                    {
                        InitialData = initialData;
                        if (!Converted2012ResourceExists)
                        {
                            SaveDocument();
                        }
                    }
                }
                else
                {
                    // Non-main files are always saved under their unchanged name.
                    SaveDocument();
                }

                // Runs for every file that passed the version check, including main files whose
                // save was skipped.
                AddOldToNewResourceIdMappings(oldToNewResourceIds, initialData);
            }
        }

        /// <summary>
        /// Two paths. When a manually converted file exists, languages are read from it and only
        /// those missing from projectLanguages are added. Otherwise the current document's
        /// languages are mapped to ISO languages through a dialog and rewritten with name, code and
        /// default flag.
        /// </summary>
        private void RetrieveAndSynchronizeResourceLanguages(Dictionary<string, ResourceLanguage> projectLanguages, ref string defaultLanguageName)
        {
            if (Converted2012ResourceExists)
            {
                // Retrieve old resource languages, which maybe are not part of the project, but part of the 
                // converted version, that was created manually, and therfore defines new languages. They have
                // to be added to the old list.
                if (projectLanguages == null)
                {
                    // With no project dictionary to fill there is nothing to merge, so the
                    // converted file is not even loaded.
                    return;
                }
                // Languages are read from LANGUAGES/LANGUAGE directly under the root of the
                // converted file, not from the document held by this converter.
                XDocument resourceList2012 = XDocument.Load(_converted2012ResourceFile);
                IEnumerable<XElement> resourceLanguagesTag = resourceList2012.Root.Elements(Common.DataTypes.Resources.ResXML.LANGUAGES).Elements(Common.DataTypes.Resources.ResXML.LANGUAGE);
                foreach (XElement ele in resourceLanguagesTag)
                {
                    // The existence check uses the NAME attribute, but the entry is stored under
                    // the ISO language name that the manager returns for it.
                    if (!projectLanguages.ContainsKey(ele.Attribute(Common.DataTypes.Resources.ResXML.NAME).Value))
                    {
                        IsoLanguage iso = _isoLanguagesManager.GetIsoLanguageByName(ele.Attribute(Common.DataTypes.Resources.ResXML.NAME).Value);
                        // The default flag counts only when the attribute exists and converts to
                        // true; a true flag also replaces defaultLanguageName.
                        bool isDefault = ele.Attribute(Common.DataTypes.Resources.ResXML.DEFAULT) != null && JVConvert.toBool(ele.Attribute(Common.DataTypes.Resources.ResXML.DEFAULT).Value);
                        uint localeId = JVConvert.ToUInt(ele.Attribute(Common.DataTypes.Resources.ResXML.LOCALEID).Value);
                        projectLanguages.Add(iso.Name, new ResourceLanguage(iso, localeId, isDefault));
                        if (isDefault)
                        {
                            defaultLanguageName = iso.Name;
                        }
                    }
                }
            }
            else
            {
                // 1) For each language that was written in the resource file find the associated iso langugae with the
                // help of that ongui dialog.
                Dictionary<ResourceLanguage, XmlElement> languages = new Dictionary<ResourceLanguage, XmlElement>();
                // Each LANGUAGE element is paired with an empty ResourceLanguage, which serves as
                // the dictionary key; the dialog works on these pairs.
                string xpath = string.Format("descendant::{0}/{1}", Common.DataTypes.Resources.ResXML.LANGUAGES, Common.DataTypes.Resources.ResXML.LANGUAGE);
                foreach (XmlElement languageNode in Document.DocumentElement.SelectNodes(xpath))
                {
                    ResourceLanguage resourceLanguage = new ResourceLanguage();
                    languages.Add(resourceLanguage, languageNode);
                }

                // 2) Retrieve Default Language (0 is default if default language wasn't set)
                int defLanguage = 0;
                // The old DEFAULT attribute holds an index into the language list, is read from
                // the first LANGUAGES descendant, and is removed because the default is later
                // stored on each language instead.
                xpath = string.Format("descendant::{0}", Common.DataTypes.Resources.ResXML.LANGUAGES);
                XmlNode langNode = Document.DocumentElement.SelectSingleNode(xpath);
                XmlAttribute defaultAttr = langNode.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.DEFAULT) as XmlAttribute;
                if (defaultAttr != null)
                {
                    defLanguage = System.Convert.ToInt32(defaultAttr.Value);
                    langNode.Attributes.Remove(defaultAttr);
                }

                
                // In the Admin configuration the dialog and every step after it are skipped, so
                // the languages keep their old attributes while the index-based default has
                // already been removed.
                if (JVEnvironment.AppConfig != EnumAppConfig.Admin) //we never had the language synchronization dialog in admin, so don't pop it up.
                {
                    // 3) Handle GUI events until the user has finished the synchronization.
                    DlgSynchronizeLanguages dlgSynchLangs = new DlgSynchronizeLanguages(languages, _isoLanguagesManager, NewFullFileName);
                    // Modal call that blocks until the dialog closes; the code below reads
                    // IsoLanguage from every key, so each one must have been assigned by then.
                    dlgSynchLangs.ShowDialog();

                    // 4) Store all languages that were related to an ISO language in this project's resource file
                    int newDefLanguage = 0;
                    // newDefLanguage counts keys as they are visited and is compared with the old
                    // index. For example, with DEFAULT="2" the third language visited becomes the
                    // default and sets defaultLanguageName.
                    foreach (ResourceLanguage resourceLanguage in languages.Keys)
                    {
                        XmlElement element = languages[resourceLanguage];

                        // Only languages not yet in the project dictionary are added and get their
                        // locale ID and image font data; languages already known keep the existing
                        // project entry.
                        if (projectLanguages != null && !projectLanguages.ContainsKey(resourceLanguage.IsoLanguage.Name))
                        {
                            projectLanguages.Add(resourceLanguage.IsoLanguage.Name, resourceLanguage);
                            resourceLanguage.LocaleId = System.Convert.ToUInt32(element.GetAttribute(Common.DataTypes.Resources.ResXML.LOCALEID));

                            XmlAttribute createImages = element.GetAttributeNode(Common.DataTypes.Resources.ResXML.CREATEIMAGES);
                            // Image font use is true only when the CREATEIMAGES attribute exists
                            // and parses as true; the font is created at 11 points from the
                            // IMAGEFONT family name, or null without that attribute.
                            resourceLanguage.IsImageFont = createImages != null && System.Convert.ToBoolean(createImages.Value);
                            createImages = element.GetAttributeNode(Common.DataTypes.Resources.ResXML.IMAGEFONT);
                            resourceLanguage.ImageFont = createImages != null ? new Font(createImages.Value, 11f) : null;
                        }

                        element.SetAttribute(Common.DataTypes.Resources.ResXML.NAME, resourceLanguage.IsoLanguage.Name);
                        element.SetAttribute(Common.DataTypes.Resources.ResXML.CODE, resourceLanguage.IsoLanguage.Code);
                        if (newDefLanguage == defLanguage)
                        {
                            element.SetAttribute(Common.DataTypes.Resources.ResXML.DEFAULT, true.ToString());
                            defaultLanguageName = resourceLanguage.IsoLanguage.Name;
                            resourceLanguage.IsDefault = true;
                        }
                        else
                        {
                            element.SetAttribute(Common.DataTypes.Resources.ResXML.DEFAULT, false.ToString());
                        }
                        // Both old image attributes are removed from every language element,
                        // whether or not it was newly added to the project.
                        element.RemoveAttribute(Common.DataTypes.Resources.ResXML.CREATEIMAGES);
                        element.RemoveAttribute(Common.DataTypes.Resources.ResXML.IMAGEFONT);

                        newDefLanguage++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds an ISODEVICES element next to the languages and copies the display references of
        /// the first resource into it as GUIDs. A display name missing from hardwareNameToGuid, or
        /// a null dictionary, throws.
        /// </summary>
        private void AddDisplays(Dictionary<string, System.Guid> hardwareNameToGuid)
        {
            // Add ISODevices
            XmlElement isoDevices = Document.CreateElement(Common.DataTypes.Resources.ResXML.ISODEVICES);
            XmlNode languagesNode = Document.DocumentElement.SelectSingleNode(Common.DataTypes.Resources.ResXML.LANGUAGES);
            // When the root has no LANGUAGES child, the reference node is null and ISODEVICES is
            // inserted as the first child of the root.
            Document.DocumentElement.InsertAfter(isoDevices, languagesNode);

            // transfer iso devices from resources section to document element node
            string resourcesXPath = string.Format("descendant::{0}/{1}",
                Common.DataTypes.Resources.ResXML.RESOURCES,
                Common.DataTypes.Resources.ResXML.RESOURCE);
            // Only the first RESOURCE inside RESOURCES supplies displays; each ISODEVICE found
            // there produces one new element holding only the GUID.
            XmlNode resourcesNode = Document.DocumentElement.SelectSingleNode(resourcesXPath);
            if (resourcesNode != null)
            {
                foreach (XmlElement isoDevice in resourcesNode.SelectNodes(Common.DataTypes.Resources.ResXML.ISODEVICE))
                {
                    XmlElement newIsoDevice = Document.CreateElement(Common.DataTypes.Resources.ResXML.ISODEVICE);
                    newIsoDevice.SetAttribute(Common.DataTypes.Resources.ResXML.GUID,
                        hardwareNameToGuid[isoDevice.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.NAME).Value].ToString());
                    isoDevices.AppendChild(newIsoDevice);
                }
            }
        }

        /// <summary>
        /// Rewrites every ISODEVICE under every resource in place: the GUID is looked up by NAME,
        /// then NAME and ID are removed. The NAME must therefore still be present, and it must be a
        /// key in the dictionary, or the lookup throws.
        /// </summary>
        private void RemoveDeprecatedDisplayAttributes(Dictionary<string, System.Guid> hardwareNameToGuid)
        {
            string resourcesXPath = string.Format("descendant::{0}/{1}/{2}",
                Common.DataTypes.Resources.ResXML.RESOURCES,
                Common.DataTypes.Resources.ResXML.RESOURCE,
                Common.DataTypes.Resources.ResXML.ISODEVICE);
            XmlNodeList resourceDisplays = Document.DocumentElement.SelectNodes(resourcesXPath);

            if (resourceDisplays != null)
            {
                foreach (XmlElement isoDevice in resourceDisplays)
                {
                    isoDevice.SetAttribute(Common.DataTypes.Resources.ResXML.GUID,
                        hardwareNameToGuid[isoDevice.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.NAME).Value].ToString());
                    // Removal happens after the GUID lookup, because that lookup needs NAME.
                    isoDevice.Attributes.Remove(isoDevice.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.NAME) as XmlAttribute);
                    isoDevice.Attributes.Remove(isoDevice.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.ID) as XmlAttribute);
                }
            }
        }

        /// <summary>
        /// Existing MAXLENGTH values are kept; only resources without the attribute get it, with an
        /// empty value.
        /// </summary>
        private void AddNewResourceAttributes()
        {
            string resourcesXPath = string.Format("descendant::{0}/{1}",
               Common.DataTypes.Resources.ResXML.RESOURCES, Common.DataTypes.Resources.ResXML.RESOURCE);

            foreach (XmlElement resource in Document.DocumentElement.SelectNodes(resourcesXPath))
            {
                if (!resource.HasAttribute(Common.DataTypes.Resources.ResXML.MAXLENGTH))
                {
                    resource.SetAttribute(Common.DataTypes.Resources.ResXML.MAXLENGTH, string.Empty);
                }
            }
        }

        /// <summary>
        /// Converts each included file through a new converter for the include's directory, always
        /// as a MAIN resource and without hardware data. The shared includedResources list is
        /// extended before recursing, so a file that includes itself or an ancestor is not
        /// converted again and the recursion ends.
        /// </summary>
        private void ParseIncludeTree(List<string> includedResources, Dictionary<string, ResourceLanguage> projectLanguages, Dictionary<string, string> oldToNewResourceIds, ref string defaultLanguageName)
        {
            string xpath = string.Format("descendant::{0}/{1}/{2}",
                Common.DataTypes.Resources.ResXML.INCLUDES, Common.DataTypes.Resources.ResXML.INCLUDE, Common.DataTypes.Resources.ResXML.PATH);
            foreach (XmlNode pathNode in Document.DocumentElement.SelectNodes(xpath))
            {
                // The include path is lower-cased and made absolute against the new working
                // directory. The file is skipped if either form is already listed; the absolute
                // form is compared case-insensitively.
                string localIncludedResource = pathNode.InnerText.ToLower();
                string fullIncludedResource = JetFileUtils.MakeAbsolutePath(NewWorkingDirectory, localIncludedResource);

                if (!includedResources.Contains(localIncludedResource) && !includedResources.Any(r => string.Equals(r, fullIncludedResource, StringComparison.OrdinalIgnoreCase)))
                {
                    includedResources.Add(fullIncludedResource);

                    // The nested converter reuses this converter's settings except for the file
                    // name and both working directories, which point to the included file's
                    // directory.
                    SJVConverterInitialData newInitialData = InitialData;
                    newInitialData.Name = Path.GetFileName(localIncludedResource);
                    newInitialData.OldWorkingDir = Path.GetDirectoryName(fullIncludedResource);
                    newInitialData.NewWorkingDir = Path.GetDirectoryName(fullIncludedResource);

                    CJVResourceConverter converter = new CJVResourceConverter(newInitialData, _isoLanguagesManager);
                    // Passing the same dictionaries and defaultLanguageName by reference lets
                    // nested files add languages and ID mappings that this caller also sees.
                    converter.ConvertToResourceFormat2012(includedResources, projectLanguages, ResourceFileType.MAIN, oldToNewResourceIds, ref defaultLanguageName);
                }
            }
        }

        /// <summary>
        /// Only the first INCLUDES descendant is removed, together with all its INCLUDE children.
        /// </summary>
        private void RemoveIncludes()
        {
            // remove include tag and includes
            XmlNode includesNode = Document.DocumentElement.SelectSingleNode(string.Format("descendant::{0}",
              Common.DataTypes.Resources.ResXML.INCLUDES));
            if (includesNode != null)
            {
                includesNode.ParentNode.RemoveChild(includesNode);
            }
        }

        /// <summary>
        /// Only the first LAYOUT descendant is removed.
        /// </summary>
        private void RemoveLayout()
        {
            // remove layout tag
            XmlNode layoutNode = Document.DocumentElement.SelectSingleNode(string.Format("descendant::{0}",
              Common.DataTypes.Resources.ResXML.LAYOUT));
            if (layoutNode != null)
            {
                layoutNode.ParentNode.RemoveChild(layoutNode);
            }
        }

        /// <summary>
        /// Fills resourceID2Namespace with each resource ID and the namespace of this file. For
        /// duplicates the first namespace is kept and a warning is logged; resources without an ID
        /// are also reported as warnings.
        /// </summary>
        internal void GetResourceIds(Dictionary<string, string> resourceID2Namespace, string resourceNamespace)
        {
            string resourcesXPath = string.Format("descendant::{0}/{1}", Common.DataTypes.Resources.ResXML.RESOURCES, Common.DataTypes.Resources.ResXML.RESOURCE);
            foreach (XmlNode resource in Document.DocumentElement.SelectNodes(resourcesXPath))
            {
                XmlAttribute id = resource.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.ID) as XmlAttribute;
                if (id != null)
                {
                    // Duplicate IDs are also caught across files when the same dictionary is
                    // passed for several converters.
                    if (resourceID2Namespace.ContainsKey(id.Value))
                    {
                        Log(JVMessagetype.Warning, string.Format(ResWarnMsg.DUPLICATE_RESOURCE_ID_2012, id.Value));
                        // Duplicate ResourceIDs are not allowed within JetWorkspace. ResourceIDs must be unique throughout all resource files.
                    }
                    else
                    {
                        resourceID2Namespace.Add(id.Value, resourceNamespace);
                    }
                }
                else
                {
                    Log(JVMessagetype.Warning, ResWarnMsg.RESOURCE_WITHOUT_RESOURCE_ID);
                    // Resources without a resource id are not allowed. If this happens migration 2011 -> 2012 failed.
                }
            }
        }

        /// <summary>
        /// Each TEXT element of a resource has its literal backslash-r sequences removed and its
        /// literal backslash-n sequences turned into real line breaks; for example, the text a\r\nb
        /// becomes "a", a newline, then "b".
        /// </summary>
        private void NormalizeLinebreaksInResourceValues()
        {
            string resourcesXPath = string.Format("descendant::{0}/{1}/{2}", Common.DataTypes.Resources.ResXML.RESOURCES, Common.DataTypes.Resources.ResXML.RESOURCE, Common.DataTypes.Resources.ResXML.TEXT);
            foreach (XmlNode resource in Document.DocumentElement.SelectNodes(resourcesXPath))
            {
                StringBuilder result = new StringBuilder(resource.InnerText);
                result.Replace("\\r", string.Empty);
                result.Replace("\\n", Environment.NewLine);
                // RemoveAll clears the element's children and attributes, so the text is rebuilt
                // as a single CDATA section.
                resource.RemoveAll();
                resource.AppendChild(Document.CreateCDataSection(result.ToString()));
            }
        }

        /// <summary>
        /// Adds a mapping from each resource ID to the file name without extension plus "::" plus
        /// the ID, for example "strings.jrc" with "TXT_OK" gives "strings::TXT_OK". IDs already
        /// mapped keep their first mapping.
        /// </summary>
        private void AddOldToNewResourceIdMappings(Dictionary<string, string> oldToNewResourceIds, SJVConverterInitialData sInitialData)
        {
            if (oldToNewResourceIds == null)
            {
                return;
            }

            XmlNodeList resources = Document.SelectNodes(string.Format("descendant::{0}/{1}",
                Common.DataTypes.Resources.ResXML.RESOURCES, Common.DataTypes.Resources.ResXML.RESOURCE));
            if (resources == null)
            {
                return;
            }

            foreach (XmlNode resource in resources)
            {
                if (resource.Attributes != null)
                {
                    // A resource without an ID attribute throws here, because the value is read
                    // without a null check.
                    string id = resource.Attributes.GetNamedItem(Common.DataTypes.Resources.ResXML.ID).Value;
                    if (!oldToNewResourceIds.ContainsKey(id))
                    {
                        oldToNewResourceIds.Add(id, string.Format("{0}::{1}", Path.GetFileNameWithoutExtension(sInitialData.Name), id));
                    }
                }
            }
        }

        /// <summary>
        /// Real tab characters are turned into the two-character literal backslash-t; only the
        /// first child node of each text element is changed, and that node is assumed to hold text;
        /// text elements without child nodes are skipped.
        /// </summary>
        private void ReplaceTabs()
        {
            string xpath = string.Format("descendant::{0}/{1}/{2}",
                Common.DataTypes.Resources.ResXML.RESOURCES,
                Common.DataTypes.Resources.ResXML.RESOURCE,
                Common.DataTypes.Resources.ResXML.TEXT);
            XmlNodeList nodeList = Document.SelectNodes(xpath);
            if (nodeList == null)
            {
                return;
            }

            foreach (XmlNode node in nodeList)
            {
                if (node.ChildNodes.Count == 0)
                {
                    continue;
                }
                // Example: a text of A, tab, B becomes A, backslash, t, B; a first child that is
                // not a text node would have a null Value and throw.
                node.ChildNodes[0].Value = node.ChildNodes[0].Value.Replace("\t", "\\t");
            }
        }

        #endregion methods
    }
}
