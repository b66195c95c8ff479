/*
 * Represents one project in the workspace tree: it builds a new project on disk in Create, or
 * reads an existing project file in the constructor and then Load, and keeps the project's child
 * items (hardware, visualisation, resources, languages, tag databases). Save writes the project
 * file and each child's file. Both Create and Load run VerifySystemFiles, which copies missing
 * system, language, device and resource files from install folders into the project folder and
 * merges new system resources. The item also owns the resource-language tables, start-page
 * references, deployment user options, the alarm service file and the user management data.
 * IsModified is set by child property changes and shown as a star on Name.
 */
using Solnolia.Common;
using Solnolia.Common.Components.Conversion;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.ObjectPool;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Common.ProductVersionInfo;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.VersionCompatibility;
using Solnolia.JVWorkspaceModel.WorkspaceEventArgs;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using NotificationPolicy_Contracts.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Text;

namespace Solnolia.JVWorkspaceModel.Workspace.Project
{
    public class JVProjectItem : JVWorkspaceItemBase, IJVProjectItem
    {
        #region JV-Workspace 

        /// <summary>
        /// Searches the whole tree below the project, recursively through FindChildItems, for
        /// TYPE_FILE_JVC items and keeps those that are JVFileItem. With bJustActiveOnes set, items
        /// whose IsActive is false are dropped. A new list is returned on each call, and it is
        /// empty when nothing matches.
        /// </summary>
        public List<JVFileItem> GetCSFiles(bool bJustActiveOnes = false)
        {
            List<JVFileItem> csFiles = new List<JVFileItem>();

            List<JVWorkspaceItemBase> listCSFile = new List<JVWorkspaceItemBase>();
		    FindChildItems(WorkspaceItemType.TYPE_FILE_JVC, true, listCSFile);
		    foreach (JVWorkspaceItemBase jvWorkspaceItem in listCSFile)
		    {
			    var csFile = jvWorkspaceItem as JVFileItem;
			    if (csFile == null)
				    continue;
			    if (bJustActiveOnes && !csFile.IsActive)
				    continue;
			    csFiles.Add(csFile);
		    }
		    return csFiles;
        }
     
        /// <summary>
        /// Collects every TYPE_FILE_JVI item below the project whose CommServiceFile equals the
        /// given item under the == operator. RemoveFileItem clears these same references when a
        /// TYPE_FILE_JVC file is removed.
        /// </summary>
        public List<JVFileItem> GetCSMaskReferences(JVFileItem fileItemCS)
        {
            List<JVFileItem> retList = new List<JVFileItem>();

            List<JVWorkspaceItemBase> listMask = new List<JVWorkspaceItemBase>();
		    FindChildItems(WorkspaceItemType.TYPE_FILE_JVI, true, listMask);
		    foreach (JVWorkspaceItemBase jvWorkspaceItem in listMask)
		    {
			    var maskFile = jvWorkspaceItem as JVFileItem;
			    if (maskFile == null)
				    continue;
			    if (jvWorkspaceItem.CommServiceFile == fileItemCS)
			    {
				    retList.Add(maskFile);
			    }
		    }
		    return retList;
        }

        #endregion JV-Workspace 

        #region NonExistingFileItems

        /// <summary>
        /// Holds files the project refers to but which are absent on disk; OnAfterOpenProject
        /// reports them. The property hands out the live list, so callers see later additions.
        /// </summary>
        public List<JVFileItem> NotExistingFiles { get { return m_listNotExistingFiles; } }
        protected List<JVFileItem> m_listNotExistingFiles = new List<JVFileItem>();
        
        /// <summary>
        /// An item with a null or empty ItemPath is ignored. An item already in the list, by
        /// List.Contains and so by Equals, is not added twice.
        /// </summary>
        public void AddNotExistingFile( JVFileItem file )
        {
            if (string.IsNullOrEmpty(file.ItemPath))
                return;

            if (!m_listNotExistingFiles.Contains(file))
                m_listNotExistingFiles.Add(file);
        }

        #endregion NonExistingFileItems

        #region Create

        /// <summary>
        /// Builds a new project in a fixed order: object pool, project directory, hardware item
        /// with one display from displayTemplate, the languages, resources and visualisation
        /// folders, optionally the platform's required masks, then user management, system files,
        /// deployment options, resources and the alarm service file. Failures in the early steps
        /// are rethrown with the cause attached. The hardware item must exist before
        /// VerifySystemFiles, which reads HardwareItem for the device and hardware-resource files.
        /// </summary>
        public void Create(PlatformType platform, JVDisplayTemplate displayTemplate, string displayName,  bool addNeededMasks)
        {
            // Written to the field and not through the Platform setter, which would run
            // VerifySystemFiles at once, before the project folder and items exist.
            _platform = platform;

            // Create object pool
            try
            {
                // A false result from the sink and an exception thrown inside it both end as an
                // ApplicationException. The throw for the false case is itself caught by the catch
                // below and wrapped a second time.
                if (!Model.Instance.ModelSink.OnCreateNewObjectPool(Guid, displayTemplate.ServiceID_RelativePath, displayName))
                    throw new ApplicationException("Error cannot add a new objectpool");
            }
            catch (Exception ex)
            {
                throw new ApplicationException("(2) Error cannot add a new objectpool", ex);
            }

            // Create project directory
            try
            {
                // CreateDirectory does nothing when the folder already exists, so creating a
                // project in an existing folder is not an error here.
                Directory.CreateDirectory(_projectPath);
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, "Cannot create new project directory");
                throw new Exception("Cannot create project directory", ex);
            }

            // Create hardware item first
            HardwareItem = new JVHardwareItem(this, null);
            try
            {
                HardwareItem.Create();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creating new hardware.", ex);
            }
            Items.Add(HardwareItem);

            // Add a default display to hardware
            try
            {


                JVDisplayItem displayItem;
                // AddDisplayDirectly hands the new display back through the out parameter, and
                // that display then writes its keyboard layout into the JVER system file.
                HardwareItem.DisplayListItem.AddDisplayDirectly(displayTemplate, displayName, JVDisplayType.ORIGINAL, out displayItem);
                displayItem.UpdateJVERSystemFileWithKeyboardLayout();

            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creating new display for hardware. ", ex);
            }
            

            // Create languages folder
            if (LanguagesFolderItem == null)
            {
                // Each folder item is created only while its property is still null, so folders
                // that already exist are kept and are not added to Items a second time.
                LanguagesFolderItem = new JVLanguagesFolderItem(this, null);
                Items.Add(LanguagesFolderItem);
            }

            // Create resources folder
            if (ResourcesFolderItem == null)
            {
                ResourcesFolderItem = new JVResourcesFolderItem(this, null);
                Items.Add(ResourcesFolderItem);
            }

            // Ends up as VisuFolderItem, because that folder is created just below when missing;
            // mask files are therefore placed beside the visualisation folder's item path.
            JVWorkspaceItemBase parentOfNewMask = this;

            // Create visualisation folder
            if (VisuFolderItem == null)
            {
                VisuFolderItem = new JVVisuFolderItem(this, null);
                Items.Add(VisuFolderItem);
            }
            if (VisuFolderItem != null)
                parentOfNewMask = VisuFolderItem;

            
            // Mask selection, for each MaskInfo of the platform template: a mask is added only if
            // MustExist is set; a mask that is AllowedAsStartPage is skipped when NeedsStartPage
            // is false; the DefaultWorkingsetMask type is skipped when NeedsWorkingSet is false.
            // For example, with NeedsWorkingSet false, a required working-set mask is left out but
            // a required ordinary mask is still created.
            if (addNeededMasks)
            {
                JVPlatformTemplate t = JVPlatformMgr.GetPlatformTemplate(platform);
                List<MaskType> addedMasksToProject = new List<MaskType>();

                foreach (Common.DataTypes.JetViewSystem.MaskInfo mi in t.MaskInfoList)
                {
                    if (mi.MustExist)
                    {
                        if (NeedsStartPage || !mi.AllowedAsStartPage)
                        {
                            if (NeedsWorkingSet || mi.MaskType != MaskType.DefaultWorkingsetMask)
                            {
                                string maskName;
                                int maskSizeX;
                                // If the model supplies no name and width for a new mask, Create
                                // traces an error and returns at this point. In that case user
                                // management, VerifySystemFiles, the deployment options and the
                                // alarm service file are not set up.
                                if (!Model.Instance.GetNewMaskInfo(this.Guid, mi.MaskType, out maskName, out maskSizeX))
                                {
                                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, "Cannot create a new mask.");
                                    return;
                                }
                                // The mask file goes in the directory of the parent's ItemPath.
                                // For example, a parent path "C:\P\Visu\V" and a mask name "Main"
                                // give "C:\P\Visu\Main" followed by EXT_JVI.
                                string sMaskFile = Path.GetDirectoryName(parentOfNewMask.ItemPath) + "\\" + maskName + ResFile.EXT_JVI;

                                if (Model.Instance.AddNewMask(this, parentOfNewMask, sMaskFile, mi.MaskType, maskName, maskSizeX, JVDisplayType.ORIGINAL) == null)
                                    throw new ApplicationException("Error adding new mask to project.");

                                addedMasksToProject.Add(mi.MaskType);
                            }
                        }
                    }
                }

                this.HardwareItem.DisplayListItem.ActiveDisplayChanged += DisplayListItem_ActiveDisplayChanged;
            }

            // The constructor takes the project file path, and LoadData reads the user and level
            // data for it; GetGuestIJetLevel relies on this having run.
            JetUserManagement = new JetUserManagement(ItemPath);
            JetUserManagement.LoadData();

            // Verify files
            VerifySystemFiles();

            if (ProjectUserOptions!= null && ProjectUserOptions.DeploymentOptions!=null)
            {
                // The listed JVER platforms get CAN as their deployment target, and every other
                // platform gets FTP.
                switch (platform)
                {
                    case PlatformType.JVERPC:
                    case PlatformType.JVERCE:
                    case PlatformType.JVERLINUX:
                    case PlatformType.JVERISO:
                    case PlatformType.JVERCELITE:
                    case PlatformType.JVERPROFISAFE:
                    case PlatformType.JVERPROFISAFECELITE:

                        ProjectUserOptions.DeploymentOptions.TargetType = DeploymentTargetType.CAN;
                        break;
                    default:
                        ProjectUserOptions.DeploymentOptions.TargetType = DeploymentTargetType.FTP;
                        break;
                }

                ProjectUserOptions.DeploymentOptions.SystemRoot = displayTemplate.DeploymentSystemRoot;
                ProjectUserOptions.DeploymentOptions.DefaultFolder = displayTemplate.DeploymentDefaultFolder;
                // Local paths are SystemRoot + DefaultFolder + project name + backslash, with the
                // star that Name adds for unsaved projects removed. For example, root "R:\",
                // folder "app\" and Name "Demo*" give FTPLocalPath and CANLocalPath "R:\app\Demo\"
                // and FilesystemPath "Demo\".
                string trimmedName = Name.TrimEnd(new[] { '*' }) + "\\";
                string fullPath = ProjectUserOptions.DeploymentOptions.SystemRoot + ProjectUserOptions.DeploymentOptions.DefaultFolder;
                ProjectUserOptions.DeploymentOptions.FTPLocalPath = fullPath + trimmedName;
                ProjectUserOptions.DeploymentOptions.CANLocalPath = fullPath + trimmedName;
                ProjectUserOptions.DeploymentOptions.FilesystemPath = trimmedName;
            }

            // Resources are read only now, after VerifySystemFiles has created and loaded the
            // system and hardware resource items for the platform.
            ResourceManager.ReadResources();

            // The native pool created at the start of Create is looked up by the project Guid and
            // marked loaded. A missing pool is skipped without an error.
            ObjectPool pool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(Guid);

            if (pool != null)
                pool.SetLoaded();

            // The alarm file keeps the project file's folder and base name and takes the EXT_JAS
            // extension. Here it is created as a new file for every platform, whereas
            // LoadWorkspaceItems opens it only for STX JVER platforms.
            AlarmServiceFile = new AlarmServiceFile(this, Path.ChangeExtension(ItemPath, ResFile.EXT_JAS), null, platform);
            AlarmServiceFile.CreateEventListControls();
            AlarmServiceFile.CreateNewFile();
            // Reference changes in the alarm tree reach Model.ReferencedObjectForAlarmChanged
            // through Alarm_ObjectPoolItemRefernceChanged.
            AlarmServiceFile.Root.ObjectPoolItemRefernceChanged += Alarm_ObjectPoolItemRefernceChanged;
            HardwareItem.DisplayListItem.ActiveDisplayChanged += DisplayListItem_ActiveDisplayChanged;
        }

        #endregion

        #region Compatibility

        /// <summary>
        /// Created on first use by the CompatibilityHandler property and kept for the lifetime of
        /// the project item.
        /// </summary>
        protected FileFormatCompatibilityHandler m_CompatibilityHandler;

        /// <summary>
        /// Handler class for jver and project DocXmlFormatCompatibilityInfo.
        /// </summary>
        public FileFormatCompatibilityHandler CompatibilityHandler
        {
            get
            {
                return m_CompatibilityHandler ?? (m_CompatibilityHandler = new FileFormatCompatibilityHandler(this));
            }
        }
        /// <summary>
        /// To be used in after workspace load. Afterwards there is nobody listening to the events...
        /// </summary>
        /// <param name="sFileName">a file contained in the project as project item or project folder item it does not care</param>
        public void AddDocFormatCompatibilityInfo(string sFileName, int nKey, int nRelevance, string xPath)
        {
            CompatibilityHandler.AddKey(sFileName, nKey, nRelevance, xPath);
        }
        /// <summary>
        /// To be used in after workspace load. Afterwards there is nobody listening to the events...
        /// </summary>
        public void ScanAllProjectFilesForCompatibilityInfo()
        {
            CompatibilityHandler.ScanAllFiles();
        }

        #endregion Compatibility

        #region Resources

        /// <summary>
        /// Moves the deployment SystemRoot along with a display change, but only when it was not
        /// changed by hand: the stored root must equal the old template's root and differ from the
        /// new one. A missing old display, template or options only traces a warning and returns.
        /// For example, old root "A:\", new root "B:\", stored root "A:\" and FTPLocalPath
        /// "A:\app\Demo\" become "B:\" and "B:\app\Demo\". A stored root "C:\" is left alone.
        /// </summary>
        private void DisplayListItem_ActiveDisplayChanged(object sender, ChangeActiveDisplayEventArgs e)
        {
            JVDisplayTemplate oldDisplayTemplate = null;
            JVDisplayTemplate newDisplayTemplate;
            bool exceptionOccur = false;
            // The first display set (none before, e.g. after loading) has no old template either.
            if(e.OldDisplay == null || !JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(e.OldDisplay.ServiceID_RelativePath, out oldDisplayTemplate))
            {
                Model.Instance.TraceEvent(JVTraceEventType.WARNING, 0, "Cannot load old display template");
                exceptionOccur = true;
            }
            if (!JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(e.NewDisplay.ServiceID_RelativePath, out newDisplayTemplate))
            {
                Model.Instance.TraceEvent(JVTraceEventType.WARNING, 0, "Cannot load new display template");
                exceptionOccur = true;
            }

            // Loads ProjectUserOptions if they were never loaded, so the null check below applies
            // to real data.
            VerifyProjectUserOptions();

            if (ProjectUserOptions == null || ProjectUserOptions.DeploymentOptions == null)
            {
                Model.Instance.TraceEvent(JVTraceEventType.WARNING, 0, "Cannot get user options for deployment");
                exceptionOccur = true;
            }

            if (exceptionOccur)
                return;

            if (ProjectUserOptions.DeploymentOptions.SystemRoot != oldDisplayTemplate.DeploymentSystemRoot)
            {
                //If user has changed one we don't have to update for him
                return;
            }

            if (ProjectUserOptions.DeploymentOptions.SystemRoot == newDisplayTemplate.DeploymentSystemRoot)
            {   //nothing changed
                return;
            }


            // The root is replaced before the local paths. DefaultFolder and FilesystemPath stay
            // unchanged, and the options are written back only when the project file is not
            // write-protected.
            ProjectUserOptions.DeploymentOptions.SystemRoot = newDisplayTemplate.DeploymentSystemRoot;
            ReplaceSystemRoot(ref ProjectUserOptions.DeploymentOptions.FTPLocalPath, newDisplayTemplate.DeploymentSystemRoot, oldDisplayTemplate.DeploymentSystemRoot);
            ReplaceSystemRoot(ref ProjectUserOptions.DeploymentOptions.CANLocalPath, newDisplayTemplate.DeploymentSystemRoot, oldDisplayTemplate.DeploymentSystemRoot);


            if (!JetFileUtils.IsFileWriteProtected(ItemPath, true))
            {
                ProjectUserOptions.Save(ItemPath, this.Platform);
            }
        }

        /// <summary>
        /// Swaps oldSystemRoot for newSystemRoot only as a leading prefix, using StartsWith with
        /// the current culture's case-sensitive comparison; any other path is left untouched. For
        /// example, "R:\app\Demo\" with old "R:\" and new "S:\data\" becomes "S:\data\app\Demo\".
        /// </summary>
        internal void ReplaceSystemRoot(ref string path, string newSystemRoot, string oldSystemRoot)
        {
            if (path.StartsWith(oldSystemRoot))
            {
                path = newSystemRoot + path.Remove(0, oldSystemRoot.Length);
            }
        }

        #region ResourceMangement

        /// <summary>
        /// Created in the constructor that takes a path, and null for items built with the
        /// parameterless constructor or with an empty path.
        /// </summary>
        public IsoLanguagesManager IsoLanguagesManager { get; private set; }

        /// <summary>
        /// Points at the language that is flagged IsDefault. AddLanguage, RemoveLanguage and
        /// ChangeDefaultResourceLanguage keep this property and that flag in step.
        /// </summary>
        public ResourceLanguage ActiveResourceLanguage { get; set; }

        /// <summary>
        /// Stores the resource languages in a dictionary with the unique language name as key
        /// </summary>
        private readonly SortedDictionary<string, ResourceLanguage> _languageName2ResourceLanguage = new SortedDictionary<string, ResourceLanguage>();

        /// <summary>
        /// Stores the resource languages in a dictionary with the unique localeId as key
        /// </summary>
        private readonly Dictionary<uint, ResourceLanguage> _localeId2ResourceLanguage = new Dictionary<uint, ResourceLanguage>();

        /// <summary>
        /// Wraps the current values of the name-sorted dictionary in a new collection on each read,
        /// so the order follows the language names.
        /// </summary>
        public TypeConverter.StandardValuesCollection ProjectLanguages
        {
            get { return new TypeConverter.StandardValuesCollection(_languageName2ResourceLanguage.Values); }
        }

        /// <summary>
        /// Gives other classes in the assembly direct access to the live name table, with no copy
        /// made.
        /// </summary>
        internal SortedDictionary<string, ResourceLanguage> LanguageName2ResourceLanguage
        {
            get { return _languageName2ResourceLanguage; }
        }

        /// <summary>
        /// Raised by UpdateResources with this project as the argument.
        /// </summary>
        public event Action<JVProjectItem> OnUpdateResources;

        /// <summary>
        /// Registers a language under its Name and its LocaleId. A name that is already present is
        /// ignored, with no other change. The LocaleId is raised one at a time until it is free and
        /// is written back into the object: with 1031 and 1032 taken, a requested 1031 becomes
        /// 1033. When the owning Project is not loading and no language is active yet, this
        /// language becomes the default. Any language flagged IsDefault becomes the active one.
        /// </summary>
        public void AddLanguage(ResourceLanguage resourceLanguage)
        {
            if (_languageName2ResourceLanguage.ContainsKey(resourceLanguage.Name))
                return;

            _languageName2ResourceLanguage.Add(resourceLanguage.Name, resourceLanguage);

            while (IsLocaleIdAvailable(resourceLanguage.LocaleId).Equals(false))
            {
                resourceLanguage.LocaleId++;
            }

            _localeId2ResourceLanguage.Add(resourceLanguage.LocaleId, resourceLanguage);

            // If there is no active language yet, we have to add the default language here
            if (!this.Project.IsLoading && ActiveResourceLanguage == null)
            {
                resourceLanguage.IsDefault = true;
            }

            if (resourceLanguage.IsDefault)
            {
                ActiveResourceLanguage = resourceLanguage;
            }
        }

        /// <summary>
        /// Removes the language from both tables, skipping keys that are absent. When the removed
        /// language was the default, the first remaining language in the dictionary's sorted key
        /// order becomes the default and the active language; with none left,
        /// ActiveResourceLanguage stays null. Model.UpdateResources runs only in the default case;
        /// otherwise only the not-to-deploy list is filtered again.
        /// </summary>
        public void RemoveLanguage(ResourceLanguage resourceLanguage)
        {
            if (_languageName2ResourceLanguage.ContainsKey(resourceLanguage.Name))
                _languageName2ResourceLanguage.Remove(resourceLanguage.Name);

            if (_localeId2ResourceLanguage.ContainsKey(resourceLanguage.LocaleId))
                _localeId2ResourceLanguage.Remove(resourceLanguage.LocaleId);

            if (resourceLanguage.IsDefault)
            {
                ActiveResourceLanguage = null;

                var enumerator = _languageName2ResourceLanguage.GetEnumerator();

                if (enumerator.MoveNext())
                {
                    enumerator.Current.Value.IsDefault = true;
                    ActiveResourceLanguage = enumerator.Current.Value;
                    VerifyLanguagesNotToDeployToProjectUserOptions();

                    Model.Instance.UpdateResources(Guid);
                    return;
                }

                Model.Instance.UpdateResources(Guid);
            }
            else
            {
                VerifyLanguagesNotToDeployToProjectUserOptions();
            }
        }

        /// <summary>
        /// Returns false, with no change, when newLocaleId is already in use, which includes
        /// passing the language's current id. The old key is removed before the id changes, because
        /// the table is keyed by the id value stored at insertion; the other order would leave a
        /// stale entry. Afterwards the not-to-deploy list is filtered against the new set of ids.
        /// </summary>
        public bool ChangeLocaleId(ResourceLanguage resourceLanguage, uint newLocaleId)
        {
            if (_localeId2ResourceLanguage.ContainsKey(newLocaleId))
                return false;

            _localeId2ResourceLanguage.Remove(resourceLanguage.LocaleId);
            resourceLanguage.LocaleId = newLocaleId;
            _localeId2ResourceLanguage.Add(resourceLanguage.LocaleId, resourceLanguage);

            VerifyLanguagesNotToDeployToProjectUserOptions();

            return true;
        }

        private readonly char[] _splitSeperator = new[] { ';' };

        /// <summary>
        /// Uses only the first non-empty part before a ';', so "German;x" selects the language
        /// named "German". An empty string, an unknown name, or the language that is already active
        /// returns false.
        /// </summary>
        public bool ChangeDefaultResourceLanguage(string name)
        {
            var splittedName = name.Split(_splitSeperator, StringSplitOptions.RemoveEmptyEntries);

            if (splittedName.Length > 0 && _languageName2ResourceLanguage.ContainsKey(splittedName[0]) && ChangeDefaultResourceLanguage(_languageName2ResourceLanguage[splittedName[0]]))
                return true;

            return false;
        }

        /// <summary>
        /// Requires ActiveResourceLanguage to be set, since its Name is read first. Returns false
        /// when the language is already active, comparing by Name. Otherwise it marks the project
        /// modified, moves the IsDefault flag, resets the language icons, rebuilds the column XML
        /// of each alarm control's pool object, and asks the model to refresh the node text and the
        /// resources.
        /// </summary>
        public bool ChangeDefaultResourceLanguage(ResourceLanguage resourceLanguage)
        {
            if (resourceLanguage.Name.Equals(ActiveResourceLanguage.Name))
                return false;

            IsModified = true;

            ActiveResourceLanguage.IsDefault = false;
            ActiveResourceLanguage = resourceLanguage;
            ActiveResourceLanguage.IsDefault = true;

            // If language has changed, we have to reset all language icons
            LanguagesFolderItem.ResetLangugeIcons();

            // upt alarm display since language has changed
            if (AlarmServiceFile != null && AlarmServiceFile.AlarmControls != null)
            {
                foreach (var alarmCtrl in AlarmServiceFile.AlarmControls)
                {
                    var alarmCtrlItem = alarmCtrl.ObjectPoolObject;
                    if(alarmCtrlItem!=null)
                        alarmCtrlItem.SetColumnsXml(alarmCtrl.CreateColumnXmlElement().ToString());
                }
            }

            Model.Instance.UpdateItemView(this, Parent, ViewUpdateHint.FORCE_NODE_TO_TEXT_UPDATE);
            Model.Instance.UpdateResources(Guid);

            return true;
        }

        /// <summary>
        /// Due to copy-paste operation we want to test if the LocaleId is already existent
        /// Because of this an ID must already be assigned
        /// </summary>
        public bool IsLocaleIdAvailable(uint localeId)
        {
            return _localeId2ResourceLanguage.ContainsKey(localeId).Equals(false);

        }

        /// <summary>
        /// Returns a copy of the languages in name order, so callers may change the list without
        /// touching the tables.
        /// </summary>
        public List<ResourceLanguage> GetProjectLanguages()
        {
            return new List<ResourceLanguage>(_languageName2ResourceLanguage.Values);
        }

        /// <summary>
        /// Exact key lookup by language name; returns null when the name is unknown.
        /// </summary>
        public ResourceLanguage GetProjectLanguageByName(string name)
        {
            return _languageName2ResourceLanguage.ContainsKey(name) ? _languageName2ResourceLanguage[name] : null;
        }

        /// <summary>
        /// Matches IsoLanguage.Code without regard to case, going through languages in name order;
        /// the first match wins, and null is returned when none matches.
        /// </summary>
        public ResourceLanguage GetProjectLanguageByCode(string code)
        {
            return _languageName2ResourceLanguage.Values.FirstOrDefault(value => value.IsoLanguage.Code.Equals(code, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Moves startId past every id already in use, stores it back through ref and also returns
        /// it. For example, a start of 5 with 5 and 6 taken gives 7 in both places. The id is not
        /// reserved; AddLanguage claims it later.
        /// </summary>
        public uint GetNextFreeLocaleId(ref uint startId)
        {
            while (_localeId2ResourceLanguage.ContainsKey(startId))
                startId++;

            return startId;
        }

        /// <summary>
        /// Set only around the LoadItems call inside Load. While it is set,
        /// VerifyProjectUserOptions skips filtering the languages that are not to be deployed.
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// Load copies this into IsModified while ReadResources runs and clears IsModified right
        /// afterwards.
        /// </summary>
        public bool NeedToSaveAfterLoading { get; set; }
        

        #endregion

        #endregion

        #region Load data

        /// <summary>
        /// Loads a project whose XML the constructor has already parsed. Cancel or Error from the
        /// pre-open checks returns without loading; Convert and Succeeded both go on and are
        /// returned to the caller. Items are loaded while IsLoading is set. Then the JVER border
        /// setting is parsed, missing files are handled, and resources are read while IsModified
        /// equals NeedToSaveAfterLoading. IsModified ends as false.
        /// </summary>
        public JVOpenResult Load()
        {
            var openResult = OnBeforeOpenProject();

            if (openResult == JVOpenResult.Cancel || openResult == JVOpenResult.Error)
                return openResult;

            IsLoading = true;

            LoadItems();

            IsLoading = false;

            // Parse project specific keys
            ParseDrawBoundaryLinesInwards();

            OnAfterOpenProject();

            IsModified = NeedToSaveAfterLoading;
            ResourceManager.ReadResources();
            IsModified = false;

            HardwareItem.DisplayListItem.ActiveDisplayChanged += DisplayListItem_ActiveDisplayChanged;

            return openResult;
        }

        // Load all items in project file (project level)
        private void LoadItems()
        {
            // Load all hardware
            LoadHardwareItems();

            // Load visualisation items (masks, workingset, language folder, resource folder)
            LoadWorkspaceItems();
        }

        // Load all hardware folder files (project level)
        private void LoadHardwareItems()
        {
            // Hardware is built from the root project element before the folders, so HardwareItem
            // and its display list exist when later steps and VerifySystemFiles use them.
            HardwareItem = new JVHardwareItem(this, ParentXmlNode);
            HardwareItem.Load();

            Items.Add(HardwareItem);
            HardwareItem.DisplayListItem.ActiveDisplayChanged += DisplayListItem_ActiveDisplayChanged;
        }

        // Load fixed project files (project level)
        // e.g. workingset, mask primary, start page, mask active alarms, mask active messages
        private void LoadWorkspaceItems()
        {
            // Without a parsed project file nothing below runs, so the start page, folders, alarm
            // service file and user management are not set up.
            if (ParentXmlNode == null)
                return;

            // Standard masks
            string sStartPageRelativePath = ParentXmlNode.GetAttribute(ResXML.STARTPAGE);
            if (!string.IsNullOrEmpty(sStartPageRelativePath))
            {
                // Stored canonical, in lower case and with forward slashes, so that
                // IsStartPagePath can compare paths written in different cases or with
                // backslashes. For example, "Visu\Main" under "C:/P/" becomes "c:/p/visu/main".
                _startPagePath = JVPath.Canonicalize(Path.Combine(ProjectPath, sStartPageRelativePath)).ToLower().Replace("\\", "/");
            }


            // Unlike the start page, a missing extended start page resets the field to an empty
            // string.
            string sStartPageExtendedRelativePath = ParentXmlNode.GetAttribute(ResXML.STARTPAGEEXTENDED);
            if (string.IsNullOrEmpty(sStartPageExtendedRelativePath))
            {
                _startPageExtendedPath = string.Empty;
            }
            else
            {
                _startPageExtendedPath = JVPath.Canonicalize(Path.Combine(ProjectPath, sStartPageExtendedRelativePath)).ToLower().Replace("\\", "/");
            }

            // NeedsWorkingSet is read before NeedsStartPage because its setter also copies the
            // value into NeedsStartPage; reading NeedsStartPage second lets its own attribute win.
            // The current value is passed to JVConvert.toBool as the fallback.
            string sNeedsWorkingSet = ParentXmlNode.GetAttribute(ResXML.NEEDSWORKINGSET);
            if (!string.IsNullOrEmpty(sNeedsWorkingSet))
            {
                NeedsWorkingSet = JVConvert.toBool(sNeedsWorkingSet, NeedsWorkingSet);
            }

            string sNeedsStartPage = ParentXmlNode.GetAttribute(ResXML.NEEDSSTARTPAGE);
            if (!string.IsNullOrEmpty(sNeedsStartPage))
            {
                NeedsStartPage = JVConvert.toBool(sNeedsStartPage, NeedsStartPage);
            }

            // Others as masks and language folder and resource folder
            XmlNodeList listItems = ParentXmlNode.SelectNodes(ResXML.ITEM);
            if (listItems == null)
                return;

            // An ITEM node with a NODENAME attribute becomes the visualisation, resources or
            // languages folder, and other node names are ignored. A node without that attribute
            // names a file by a PATH relative to the project, and only TYPE_TAGDB_JDE files become
            // items here.
            foreach (var entry in listItems)
            {
                var element = entry as XmlElement;
                if (element == null)
                    continue;

                if (element.HasAttribute(ResXML.NODENAME))
                {
                    string nodeName = element.GetAttribute(ResXML.NODENAME);
                    if (nodeName.Equals(ResXML.VISUALISATION))
                    {
                        VisuFolderItem = new JVVisuFolderItem(this, element);
                        Items.Add(VisuFolderItem);
                    }
                    else if (nodeName.Equals(ResXML.RESOURCES))
                    {
                        ResourcesFolderItem = new JVResourcesFolderItem(this, element);
                        Items.Add(ResourcesFolderItem);
                    }
                    else if (nodeName.Equals(ResXML.LANGUAGES))
                    {
                        LanguagesFolderItem = new JVLanguagesFolderItem(this, element);
                        Items.Add(LanguagesFolderItem);
                    }
                }
                else
                {
                    string itemPath = element.GetAttribute(ResXML.PATH);
                    string fileName = "";

                    if (!string.IsNullOrEmpty(itemPath))
                    {
                        // Unlike the start page paths, file paths keep their case; only the
                        // separators become forward slashes. An empty PATH leaves fileName empty,
                        // and that empty name is passed to GetFileTypeFromPath.
                        fileName = JVPath.Canonicalize(Path.Combine(ProjectPath, itemPath)).Replace("\\", "/");
                    }

                    var type = JVTypes.GetFileTypeFromPath(fileName);
                    switch (type)
                    {
                        case WorkspaceItemType.TYPE_TAGDB_JDE:
                            var tagDbFile = new JVTagDbFileItem(this, fileName);
                            Items.Add(tagDbFile);
                            break;
                    }
                }
            }

            // Add fixed items to visu folder and let them load itself
            foreach (JVWorkspaceItemBase item in Items)
            {
                // Every item in Items, including the HardwareItem added earlier, then reads its
                // own part of the project file from the node it was built with.
                item.LoadFromProjectFile(item.ParentXmlNode);
            }

            // The alarm file is opened only for STX JVER platforms, and unlike Create,
            // CreateNewFile is not called here.
            if (PlatformIdentification.IsSTXJVERPlatform(Platform))
            {
                AlarmServiceFile = new AlarmServiceFile(this, Path.ChangeExtension(ItemPath, ResFile.EXT_JAS), null, Platform);
                AlarmServiceFile.CreateEventListControls();
                AlarmServiceFile.Root.ObjectPoolItemRefernceChanged += Alarm_ObjectPoolItemRefernceChanged;
            }
                

            // Creates the UserGroups xml next to the project
            JetUserManagement = new JetUserManagement(ItemPath);
            JetUserManagement.LoadData();
        }
        #region ProjectOpenMethods

        /// <summary>
        /// In this method we want to check, if it is allowed to open the given project
        /// </summary>
        private JVOpenResult OnBeforeOpenProject()
        {
            // The checks run in order. An unsupported platform cancels, while NOT_SPECIFIED
            // passes. A ProductVersion below the first threshold cancels, with a message that
            // depends on JVEnvironment.IsISODesigner. An ItemPath that is not valid as an XML
            // attribute value only warns. A version below the second threshold gives Convert, and
            // anything else gives Succeeded.
            if(Platform != PlatformType.NOT_SPECIFIED && !JVPlatformMgr.SupportPlatform(Platform))
            {
                // The platform is printed as its integer id with invariant formatting, and the
                // newline is removed before the message is traced.
                var message = $"Cannot open project '{ItemPath}'\nbecause it was created with an unsupported platform (id {((int)Platform).ToString(CultureInfo.InvariantCulture)})";
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, message.Replace("\n", ""));
                return JVOpenResult.Cancel;
            }

            // Version check for project
            if (VersionMgr.CompareVersionString(ProductVersion, "2.3.0.974") < 0)
            {
                if (Common.Contracts.Environment.JVEnvironment.IsISODesigner)
                {
                    string message = string.Format("The project '{0}' is not a valid ISO-Designer project.", ItemPath);
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, message.Replace("\n", ""));
                    return JVOpenResult.Cancel;
                }
                else
                {
                    string message = string.Format("The project '{0}' was created with an older version of the software.", ItemPath);
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, message.Replace("\n", ""));
                    return JVOpenResult.Cancel;
                }
            }

            if (!XmlUtils.IsValidForAttributeValue(ItemPath))
            {
                string message = string.Format("The project location '{0}' contains invalid characters. Some functions may not work as expected!", ItemPath);
                Model.Instance.TraceEvent(JVTraceEventType.WARNING, 0, message.Replace("\n", ""));
            }

            if (VersionMgr.CompareVersionString(ProductVersion, "3.0.1.1868") < 0)
            {
                //for a convert
                return JVOpenResult.Convert;
            }

            return JVOpenResult.Succeeded;
        }

        /// <summary>
        /// In this method we want to do everything which is needed after loading 
        /// the project
        /// </summary>
        private void OnAfterOpenProject()
        {
            // Verify system files
            VerifySystemFiles();

            // Only mask files, whose extension matches EXT_JVI without regard to case, are removed
            // from the project; other missing files stay in the project with a warning.
            // RemoveFileItem receives File.Exists as removeFromDisk, so it deletes from disk only
            // if the file exists by then.
            foreach (JVFileItem jvFileItem in NotExistingFiles)
            {
                if (String.Compare(jvFileItem.FileExtension, ResFile.EXT_JVI, StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    string sMessage = "The file \"" + jvFileItem.ItemPath.Replace('/', '\\') + "\" does not exits!";
                    Model.Instance.TraceEvent(JVTraceEventType.WARNING, 33, sMessage);
                }
                else
                {
                    string sMessage = "The file \"" + jvFileItem.ItemPath.Replace('/', '\\') + "\" does not exits and was removed from project!";
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 33, sMessage);
                    RemoveFileItem(jvFileItem, File.Exists(jvFileItem.ItemPath));
                }
            }

            // The parent workspace shows its missing-files information once, after the whole list
            // has been handled.
            if (NotExistingFiles.Count > 0)
            {
                JVWorkspaceItem item = Parent as JVWorkspaceItem;
                if (item != null)
                    item.OnShowNotExistingFilesInfo();
            }
        }

        #endregion
        /// <summary>
        /// Reads the first Components element anywhere in the JVER file next to the project and
        /// takes its integer DrawBorderLineInwards attribute as a bool, defaulting to false. The
        /// field is written directly, so the DrawBoundaryLinesInwards setter does not notify the
        /// model. A missing file leaves the value unchanged; a file that cannot be loaded is
        /// traced.
        /// </summary>
        private void ParseDrawBoundaryLinesInwards()
        {
            string filePath = Path.GetDirectoryName(ItemPath) + "\\" + ResFile.JVER_FILE;
            if (!File.Exists(filePath))
                return;

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(filePath);
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot open \"{0}\" {1}", filePath, ex.Message));
                return;
            }

            XmlNode xmlComponents = doc.SelectSingleNode("descendant::Components");
            _drawBoundaryLinesInwards = XmlUtils.ReadIntegerAttributeAsBool(xmlComponents, "DrawBorderLineInwards", false);
        }

        public void UpdateResources()
        {
            // The event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot lead to invoking null.
            var handler = OnUpdateResources;
            if (handler != null) handler(this);
        }

        /// <summary>
        /// Set by VerifyJverSystemResourceLoaded for JVER platforms and null on other platforms.
        /// </summary>
        public JVResourceItem SystemResource { get; internal set; }

        public IJVResourceItem SystemResourceInterface { get { return SystemResource; } }

        /// <summary>
        /// Set once by VerifyHardwareResourceLoaded for ISO platforms.
        /// </summary>
        public JVResourceItem HardwareResource { get; internal set; }

        /// <summary>
        /// Created in the constructor that takes a path. Create and Load call ReadResources on it,
        /// and Save calls WriteResources.
        /// </summary>
        public ResourceManager ResourceManager { get; private set; }

        public IResourceManager ResourceManagerInterface
        {
            get { return ResourceManager; }
        }

        /// <summary>
        /// Built from HARDWARE_RESOURCE_FORMAT_STRING and the base name of the Project's file,
        /// placed in ProjectPath with forward slashes; empty when Project is null. The same name is
        /// used both to copy the template and to load the resource.
        /// </summary>
        public string HardwareResourceFileName
        {
            get
            {
                if (Project == null)
                    return string.Empty;

                var resName = string.Format(ResFile.HARDWARE_RESOURCE_FORMAT_STRING, Path.GetFileNameWithoutExtension(Project.ItemPath));
                return JVPath.Canonicalize(Path.Combine(Project.ProjectPath, resName)).Replace("\\", "/");
            }
        }

        #endregion

        #region Save Data

        /// <summary>
        /// Blocks a second Save from starting while one is running, and is set back to false before
        /// each return in Save.
        /// </summary>
        private bool _isSaving;

        /// <summary>
        /// Saves only when the project is modified and no save is running; that no-op case returns
        /// true. A write-protected project returns false, and the check is told to report it when
        /// bSilent is false. Unless bSilent is set, a Yes/No/Cancel prompt is shown: Cancel returns
        /// false, and No returns true and leaves IsModified set. IsModified is cleared only after
        /// every later step has succeeded.
        /// </summary>
        public bool Save(bool bSilent, bool saveNativeObjects, bool isAutoSave)
        {
            if (_isSaving || !IsModified)
                return true;

            _isSaving = true;

            // If project path is read-only we cannot save any of those files
            if (!OnBeforeSaveProject())
            {
                _isSaving = false;
                return false;
            }

            if (JetFileUtils.IsFileWriteProtected(ItemPath, !bSilent))
            {
                _isSaving = false;
                return false;
            }

            if (!bSilent)
            {
                DialogResult result = MessageBox.Show(
                    string.Format("Do you want to save changes made to project <{0}>?", base.Name), Common.Contracts.Environment.JVEnvironment.AppName,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                
                if (result == DialogResult.Cancel)
                {
                    _isSaving = false;
                    return false;
                }
                if (result == DialogResult.No)
                {
                    _isSaving = false;
                    return true;
                }             
            }

            try
            {
                // A missing project folder is created again and a read-only project file is made
                // writable before writing; any failure here ends the save with false.
                if (!Directory.Exists(ProjectPath))
                {
                    Directory.CreateDirectory(ProjectPath);
                }
                if (File.Exists(ItemPath))
                {
                    FileInfo fi = new FileInfo(ItemPath);
                    if(fi.IsReadOnly)
                    {
                        //Force to remove read-only flag
                        fi.IsReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot save project {0} {1}", Name.Trim(new[] { '*' }), ex.Message));
                _isSaving = false;
                return false;
            }

            // A new document is built instead of changing XmlDoc, so only the attributes and child
            // nodes written below end up in the project file.
            var projectXmlDoc = new XmlDocument();
            projectXmlDoc.LoadXml("<?xml version=\"1.0\"?><JetView-Project></JetView-Project>");

            if (projectXmlDoc.DocumentElement != null)
            {
                // ProductVersion gets the fixed string in this line, not the value read by the
                // ProductVersion property, and the platform is stored as its integer id.
                projectXmlDoc.DocumentElement.SetAttribute("ProductVersion", "5.7.2.7013");
                projectXmlDoc.DocumentElement.SetAttribute("PlatformID", ((int) Platform).ToString(CultureInfo.InvariantCulture));
                projectXmlDoc.DocumentElement.SetAttribute("Flags", "0");

                // Save pagepath if available
                if (StartPage != null)
                {
                    // Start pages are stored relative to ProjectPath. A missing one is written as
                    // an empty attribute, which LoadWorkspaceItems treats as having no start page.
                    string relPath = JetFileUtils.RelativePathTo(ProjectPath, StartPage.ItemPath);
                    projectXmlDoc.DocumentElement.SetAttribute(ResXML.STARTPAGE, relPath);
                }
                else
                {
                    projectXmlDoc.DocumentElement.SetAttribute(ResXML.STARTPAGE, "");
                }

                // Save pagepath extended if available
                if (StartPageExtended != null)
                {
                    string relPath = JetFileUtils.RelativePathTo(ProjectPath, StartPageExtended.ItemPath);
                    projectXmlDoc.DocumentElement.SetAttribute(ResXML.STARTPAGEEXTENDED, relPath);
                }
                else
                {
                    projectXmlDoc.DocumentElement.SetAttribute(ResXML.STARTPAGEEXTENDED, "");
                }

                // Flags are written as "1" or "0", and LoadWorkspaceItems turns them back into
                // bools through JVConvert.toBool.
                projectXmlDoc.DocumentElement.SetAttribute(ResXML.NEEDSWORKINGSET, NeedsWorkingSet ? "1" : "0");
                projectXmlDoc.DocumentElement.SetAttribute(ResXML.NEEDSSTARTPAGE, NeedsStartPage ? "1" : "0");

                // Save commserv if available
                if (CommServiceFile != null)
                {
                    // The comm service path is written only when a comm service file is set, so a
                    // project without one has no such attribute.
                    string relPath = JetFileUtils.RelativePathTo(ProjectPath, CommServiceFile.ItemPath);
                    projectXmlDoc.DocumentElement.SetAttribute("CommServicesPath", relPath);
                }

                // Save managed child items to xml and save to file
                foreach (JVWorkspaceItemBase item in Items)
                {
                    // Each non-null child first adds its node to the new document and then saves
                    // its own file. The project document itself is written only after all
                    // children.
                    if (item != null)
                    {
                        item.SaveToProjectFile(projectXmlDoc.DocumentElement, this);
                        item.SaveToFile(saveNativeObjects);
                    }
                }
            }

            // Save project file
            try
            {
                // The project file is written before this item's own SaveToFile and before the
                // resource, alarm and pool data, so a later failure still leaves the new project
                // file on disk.
                projectXmlDoc.SaveFormatted(ItemPath);
                SaveToFile(saveNativeObjects);
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot save project {0} {1}", Name.Trim(new[] { '*' }), ex.Message));
                _isSaving = false;
                return false;
            }
            // isAutoSave is used here only, passed on to WriteResources.
            ResourceManager.WriteResources(isAutoSave);

            try
            {
                // The alarm file is saved only when it reports changes, while notification items
                // are set again on every save.
                if (AlarmServiceFile != null && AlarmServiceFile.Modified)
                    AlarmServiceFile.Save();

                if (NotificationItemsService != null)
                    NotificationItemsService.SetNotificationItems();
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot save project {0} {1}", Name.Trim(new[] { '*' }), ex.Message));
                _isSaving = false;
                return false;
            }

            if(NotificationSettingsService != null)
                NotificationSettingsService.WriteNotificationSettings();

            // The native object pool and masks are saved last, through the COM sink. A failure
            // there returns false and keeps IsModified set.
            if (saveNativeObjects)
            {
                try
                {
                    // Save object pool
                    Model.Instance.ComSink.OnSaveObjectPoolAndMasks(Guid, bSilent);
                }
                catch (Exception)
                {
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot save project {0}", ItemPath));
                    _isSaving = false;
                    return false;
                }
            }

            IsModified = false;
            _isSaving = false;
            return true;
        }

        protected bool OnBeforeSaveProject()
        {
            return true;
        }

        protected void OnAfterSaveProject()
        {
        }

        #endregion

        #region Start page

        /// <summary>
        /// The two path fields hold the lower-case, forward-slash paths read from the project file
        /// and are used only by the path comparisons below. The JVFileItem fields hold the resolved
        /// items that Save writes.
        /// </summary>
        private string _startPagePath;
        private string _startPageExtendedPath;
        private JVFileItem _startPage;
        private JVFileItem _startPageExtended;

        /// <summary>
        /// Normalises the argument the same way as the stored path, except for canonicalising, so
        /// "C:\P\Main" matches a stored "c:/p/main" but a relative or dotted form does not. Empty
        /// input, or no stored path, gives false.
        /// </summary>
        public bool IsStartPagePath(string sFilePath)
        {
            if (string.IsNullOrEmpty(_startPagePath) || string.IsNullOrEmpty(sFilePath))
                return false;
            
            return _startPagePath.Equals(sFilePath.ToLower().Replace("\\", "/"));
        }

        /// <summary>
        /// Compares the normalised argument with the stored extended start page path, in the same
        /// way as IsStartPagePath.
        /// </summary>
        public bool IsStartPageExtendedPath(string sFilePath)
        {
            if (string.IsNullOrEmpty(_startPagePath) || string.IsNullOrEmpty(sFilePath))
                return false;

            return _startPageExtendedPath.Equals(sFilePath.ToLower().Replace("\\", "/"));
        }
        #region Startpage changed

        /// <summary>
        /// Assigning the same instance does nothing; a different item, including null, raises a
        /// StartPage change notification.
        /// </summary>
        public JVFileItem StartPage
        {
            get { return _startPage; }
            set
            {
                if (ReferenceEquals(_startPage, value))
                    return;

                _startPage = value;
                RaisePropertyChanged("StartPage");
            }
        }

        /// <summary>
        /// Compares identity, so a different JVFileItem object for the same file is not treated as
        /// the start page.
        /// </summary>
        public bool IsStartPage(JVFileItem item)
        {
            if (item == null || StartPage == null)
                return false;

            return ReferenceEquals( item, StartPage);
        }

        public JVFileItem StartPageExtended
        {
            get { return _startPageExtended; }
            set
            {
                if (ReferenceEquals(_startPageExtended, value))
                    return;

                _startPageExtended = value;
                RaisePropertyChanged("StartPageExtended");
            }
        }

        public bool IsStartPageExtended(JVFileItem item)
        {
            if (item == null || StartPageExtended == null)
                return false;

            return ReferenceEquals(item, StartPageExtended);
        }

        #endregion

        #endregion

        #region Verify save

        /// <summary>
        /// The order matters. The system resource merge reports through reload whether an already
        /// loaded SystemResource must be loaded again, and each resource file is checked for
        /// existence before it is loaded. Platform checks inside each step make the JVER-only and
        /// ISO-only parts return early. CheckXmlLoad failures leave this method as exceptions.
        /// </summary>
        public void VerifySystemFiles()
        {
            // Check for language file
            VerifyIsoLanguages();

            // Check for system project resource file
            VerifySystemJver();

            VerifyProjectUserOptions();

            // Check for system compatibility info
            VerifySystemCompatibilityInfo();

            // Check for jver device file
            VerifyJverDevices();

            // Check for jver system resource file
            bool reload;
            VerifyJverSystemResourceExists(out reload);
            VerifyJverSystemResourceLoaded(reload);

            // Check for hardware resource file
            VerifyHardwareResourceExists();
            VerifyHardwareResourceLoaded();
        }

        /// <summary>
        /// Copies the ISO language list from the install's language folder, and the user language
        /// template from the location the COM sink supplies, each only when the project copy is
        /// missing. An empty ItemPath, a path without a directory or a missing sink throws instead.
        /// </summary>
        internal void VerifyIsoLanguages()
        {
            if (string.IsNullOrEmpty(ItemPath))
                throw new Exception("Invalid project path");

            var projectPath = Path.GetDirectoryName(ItemPath);

            if (projectPath == null)
                throw new Exception("Cannot get project path");

            if (Model.Instance.ComSink == null)
                throw new Exception("Sink must not be null!");

            CopyIsoLanguageTemplateFile(projectPath, ResFile.ISO_LANGUAGES_FILE, JetFileUtils.JVGetPath(FolderID.ISO_LANGUAGES_FOLDER));
            CopyIsoLanguageTemplateFile(projectPath, ResFile.USER_LANGUAGES_FILE, Model.Instance.ComSink.GetUserLanguagesTemplateDefaultLoaction());
        }

        /// <summary>
        /// A missing template is skipped without a message. Copy failures are traced but not
        /// thrown, and a copied read-only file is made writable so later saves can overwrite it.
        /// </summary>
        private void CopyIsoLanguageTemplateFile(string targetPath, string templateName, string templatePath)
        {
            var targetFilePath = Path.Combine(targetPath, templateName);
            var templateFilePath = Path.Combine(templatePath, templateName);
            if (!File.Exists(targetFilePath))
            {
                try
                {
                    if (!File.Exists(templateFilePath))
                        return;

                    File.Copy(templateFilePath, targetFilePath);

                    var fi = new FileInfo(targetFilePath);
                    if (fi.Exists && fi.IsReadOnly)
                        fi.IsReadOnly = false;
                }
                catch (Exception ex)
                {
                    Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                        string.Format("Cannot copy system-file '{0}'.", templateName));
                    Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.Message);
                }
            }
        }

        /// <summary>
        /// Copies the JVER file from the OS resources folder when the project has none, tracing
        /// errors without throwing. It then always test-loads the file with CheckXmlLoad, which
        /// throws if the file is still missing or is not well-formed XML.
        /// </summary>
        internal void VerifySystemJver()
        {
            var projectPath = Path.GetDirectoryName(ItemPath);

            if (projectPath == null)
                throw new Exception("Cannot get project path");

            var jverFilePath = Path.Combine(projectPath, ResFile.JVER_FILE);
            var jverTemplateFilePath = Path.Combine(JetFileUtils.JVGetPath(FolderID.OS_RESOURCES_FOLDER), ResFile.JVER_FILE);

            if (!File.Exists(jverFilePath))
            {
                try
                {
                    // Copy new file from system
                    File.Copy(jverTemplateFilePath, jverFilePath);

                    var fi = new FileInfo(jverFilePath);
                    if (fi.Exists && fi.IsReadOnly)
                        fi.IsReadOnly = false;
                }
                catch (Exception ex)
                {
                    Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, string.Format("Cannot copy system-file '{0}'.", ResFile.JVER_FILE));
                    Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, ex.Message);
                }
            }
            CheckXmlLoad(jverFilePath);
        }

        /// <summary>
        /// Creates and loads the options from the project path once; later calls keep the same
        /// instance. Outside of loading, each call also filters the not-to-deploy language list
        /// again and saves it.
        /// </summary>
        internal void VerifyProjectUserOptions()
        {
            if (ProjectUserOptions == null)
            {
                ProjectUserOptions = new ProjectUserOptions();
                ProjectUserOptions.Load(ItemPath, Platform);
            }
            if (!IsLoading)
            {
                VerifyLanguagesNotToDeployToProjectUserOptions();
            }
        }

        /// <summary>
        /// Copies the CompatibilityInfo template from the version templates folder into the project
        /// folder when the project has no copy, when its copy cannot be read, or when it records an
        /// older version. The copy is stamped with this project's ProductVersion before it is
        /// saved. Every failure is traced, not thrown.
        /// </summary>
        internal void VerifySystemCompatibilityInfo()
        {
            string copyFile = Path.Combine(JVSpecialFolder.TemplatesPath, ResXML.VERSION, ResFile.COMPATIBILITYINFO_FILE);
            if (File.Exists(copyFile))
            {
                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    xmlDoc.Load(copyFile);

                    if (xmlDoc.DocumentElement == null)
                        throw new Exception("Invalid xml-document");

                    var bUpdateCompatibilityInfo = true;

                    // _projectPath ends in a slash, so GetDirectoryName returns the project folder
                    // itself: "C:/P/" gives "C:\P".
                    var projectPath = Path.GetDirectoryName(_projectPath);
                    if (projectPath == null)
                        throw new Exception("Cannot get project path");

                    string destFile = Path.Combine(projectPath, ResFile.COMPATIBILITYINFO_FILE);
                    if (File.Exists(destFile))
                    {
                        XmlDocument tmpXmlDoc = new XmlDocument();

                        try
                        {
                            tmpXmlDoc.Load(destFile);
                            if (tmpXmlDoc.DocumentElement != null)
                            {
                                var projectProductVersion = tmpXmlDoc.DocumentElement.GetAttribute(ResXML.PRODUCTVERSION);

                                // A result of zero or less keeps the existing file, so it is
                                // replaced only when this project's version compares higher than
                                // the recorded one.
                                if (VersionMgr.CompareVersionString(ProductVersion, projectProductVersion) <= 0)
                                    bUpdateCompatibilityInfo = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot read Productversion from project-file {0} {1}", destFile, ex.Message));
                        }
                    }

                    if (bUpdateCompatibilityInfo)
                    {
                        // The old file is deleted first. A failure to delete is only traced, and
                        // the save below is still attempted.
                        try
                        {
                            // Delete CompatibilityInfo.xml
                            if (File.Exists(destFile))
                                File.Delete(destFile);
                        }
                        catch (Exception ex)
                        {
                            var fi = new FileInfo(destFile);
                            Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot replace {0} for project {1} {2}", fi.Name, Name, ex.Message));
                        }

                        xmlDoc.DocumentElement.SetAttribute(ResXML.PRODUCTVERSION, this.ProductVersion);

                        if(!JetFileUtils.IsFileWriteProtected(destFile, true))
                            xmlDoc.SaveFormatted(destFile);

                    }
                }
                catch (Exception ex)
                {
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, "Cannot copy CompatibilityInfo.xml to project folder! " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Only JVER CE and PC platforms have a device file; other JVER platforms and non-JVER
        /// platforms return without any check. After a new copy, the active display writes its
        /// keyboard layout into the JVER system file. The device file is then always test-loaded,
        /// and a broken file throws.
        /// </summary>
        internal void VerifyJverDevices()
        {
            if (!PlatformIdentification.IsJVERPlatform(Platform))
                return;

            var jverDevice = string.Empty;
            if(PlatformIdentification.IsJVERCEPlatform(Platform) || PlatformIdentification.IsJVERPCPlatform(Platform))
            {
                jverDevice = ResFile.JVER_DEVICE_CE;
            }   

            if (string.IsNullOrEmpty(jverDevice))
                return;

            if (!string.IsNullOrEmpty(jverDevice))
            {
                var projectPath = Path.GetDirectoryName(ItemPath);
                if (projectPath == null)
                    throw new Exception("Cannot get project path (VerifyJVERDevices)");

                var destFile = Path.Combine(projectPath, jverDevice);
                if (!File.Exists(destFile))
                {
                    var sourceFile = Path.Combine(JetFileUtils.JVGetPath(FolderID.OS_RESOURCES_FOLDER), jverDevice);

                    try
                    {
                        File.Copy(sourceFile, destFile);
                        var fi = new FileInfo(destFile);
                        if (fi.Exists && fi.IsReadOnly)
                            fi.IsReadOnly = false;

                        if (HardwareItem != null && HardwareItem.DisplayListItem != null && HardwareItem.DisplayListItem.ActiveDisplay != null)
                        {
                            HardwareItem.DisplayListItem.ActiveDisplay.UpdateJVERSystemFileWithKeyboardLayout();
                        }
                    }
                    catch (Exception ex)
                    {
                        Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot copy system-file '{0}'.", jverDevice));
                        Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, ex.Message);
                    }
                }

                CheckXmlLoad(destFile);
            }
        }

        /// <summary>
        /// For JVER platforms, copies the system resource file when the project has none. When the
        /// project already has one, every RESOURCE in the system copy whose ID is absent from the
        /// project copy is appended under the project's RESOURCES node, and the file is saved.
        /// reload becomes true only when something was added and written, which makes
        /// VerifyJverSystemResourceLoaded load the file again.
        /// </summary>
        internal void VerifyJverSystemResourceExists(out bool reload)
        {
            reload = false;

            if (!PlatformIdentification.IsJVERPlatform(Platform))
                return;

            var projectPath = Path.GetDirectoryName(ItemPath);
            if (projectPath == null)
                throw new Exception("Cannot get project path (VerifyJVERSystemResourceExists)");

            var destFile = Path.Combine(projectPath, ResFile.JVER_SYSTEM_RESOURCE_FILE);
            var sourceFile = Path.Combine(JetFileUtils.JVGetPath(FolderID.OS_RESOURCES_FOLDER), ResFile.JVER_SYSTEM_RESOURCE_FILE);

            if (!File.Exists(destFile))
            {
                try
                {
                    // Copy new file from system
                    File.Copy(sourceFile, destFile);

                    var fi = new FileInfo(destFile);
                    if (fi.Exists && fi.IsReadOnly)
                        fi.IsReadOnly = false;
                }
                catch (Exception ex)
                {
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot copy system-resource-file '{0}'.", ResFile.JVER_SYSTEM_RESOURCE_FILE));
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, ex.Message);
                }
            }
            else
            {
                // Open file in project and open file in JetView system dir and test for elements which does not exist in project but in system...
                XmlDocument systemResourceDoc = new XmlDocument();
                systemResourceDoc.Load(sourceFile);

                XmlDocument projectResourceDoc = new XmlDocument();
                projectResourceDoc.Load(destFile);

                XmlNode sourceNode = null;
                if (projectResourceDoc.DocumentElement != null)
                    sourceNode = projectResourceDoc.DocumentElement.SelectSingleNode(ResXML.RESOURCES);

                if (sourceNode != null && systemResourceDoc.DocumentElement != null)
                {
                    bool bAdded = false;
                    // Matching uses the exact ID text: system ids a, b, c against project ids a, c
                    // append only b. Resources without an ID are never copied.
                    string xpath = string.Format("{0}/{1}", ResXML.RESOURCES, ResXML.RESOURCE);
                    XmlNodeList newNodes = systemResourceDoc.DocumentElement.SelectNodes(xpath);
                    if (newNodes == null)
                        return;

                    foreach (XmlElement newNode in newNodes)
                    {
                        string resId = newNode.GetAttribute(ResXML.ID);
                        if (!string.IsNullOrEmpty(resId) && projectResourceDoc.DocumentElement != null)
                        {
                            xpath = string.Format("{0}/{1}[@{2}='{3}']", ResXML.RESOURCES, ResXML.RESOURCE, ResXML.ID, resId);
                            if (projectResourceDoc.DocumentElement.SelectSingleNode(xpath) == null)
                            {
                                var importNode = projectResourceDoc.ImportNode(newNode, true);
                                sourceNode.AppendChild(importNode);
                                bAdded = true;
                            }
                        }
                    }

                    if (bAdded && !JetFileUtils.IsFileWriteProtected(destFile, true))
                    {
                        projectResourceDoc.SaveFormatted(destFile);
                        reload = true;
                    }
                }
            }
        }

        /// <summary>
        /// The first call creates the SystemResource item under the resources folder, loads it,
        /// records it in the project file's RESOURCES item node and adds it to the folder. Later
        /// calls load it again and tell the ResourceManager to reload it, only when reload is true.
        /// </summary>
        internal void VerifyJverSystemResourceLoaded(bool reload)
        {
            if (!PlatformIdentification.IsJVERPlatform(Platform))
                return;

            if (SystemResource != null && !reload)
                return;

            if (SystemResource == null)
            {
                var projectPath = Path.GetDirectoryName(ItemPath);
                if (projectPath == null)
                    throw new Exception("Cannot get project path (VerifyJVERSystemResourceLoaded)");

                var resFile = Path.Combine(projectPath, ResFile.JVER_SYSTEM_RESOURCE_FILE);

                // ResourceNamespace comes from the JVER file's base name, not from the system
                // resource file's name.
                SystemResource = new JVResourceItem(ResourcesFolderItem, resFile)
                                     {
                                         ResourceNamespace = Path.GetFileNameWithoutExtension(ResFile.JVER_FILE),
                                         ResourceFileType = ResourceFileType.FIXED_RESOURCE_PROJECT_SYSTEM
                                     };

                SystemResource.Load();

                // Save data to managed project file
                string node = string.Format("{0}[@{1}='{2}']", ResXML.ITEM, ResXML.NODENAME, ResXML.RESOURCES);

                // The project XML is written back at once unless it is write-protected, so the
                // resource entry reaches the file without a Save.
                if (XmlDoc != null)
                {
                    if (XmlDoc.DocumentElement != null)
                    {
                        var element = XmlDoc.DocumentElement.SelectSingleNode(node) as XmlElement;

                        // Save resource to managed project file
                        SystemResource.SaveToProjectFile(element, ResourcesFolderItem);
                    }

                    if (!JetFileUtils.IsFileWriteProtected(ItemPath, true))
                        XmlDoc.SaveFormatted(ItemPath);
                }

                ResourcesFolderItem.Items.Add(SystemResource);
                return;
            }
                
            SystemResource.Load();
            ResourceManager.ReloadResourceFile(SystemResource.Guid);
        }

        /// <summary>
        /// Runs for ISO platforms only, as judged by IsISOPlatform with true. A missing hardware
        /// resource file is copied from the template and stamped with this project's
        /// ProductVersion, and its ISODEVICES list is rebuilt with one ISODEVICE per display, each
        /// carrying only that display's Guid. Failures are traced; an existing file is left as it
        /// is.
        /// </summary>
        internal void VerifyHardwareResourceExists()
        {
            if (!PlatformIdentification.IsISOPlatform(Platform, true))
                return;

            var projectPath = Path.GetDirectoryName(ItemPath);
            if (projectPath == null)
                throw new Exception("Cannot get project path (VerifyHardwareResourceExists)");

            var sourceFile = Path.Combine(JetFileUtils.JVGetPath(FolderID.RESOURCE_FOLDER), ResFile.HARDWARE_RESOURCE_TEMPLATE);

            if (!File.Exists(HardwareResourceFileName))
            {
                try
                {
                    // Copy new file from system
                    File.Copy(sourceFile, HardwareResourceFileName);

                    var fi = new FileInfo(HardwareResourceFileName);
                    if (fi.Exists && fi.IsReadOnly)
                        fi.IsReadOnly = false;

                    XDocument xDoc = XDocument.Load(HardwareResourceFileName);

                    if(xDoc.Root != null)
                    {
                        xDoc.Root.SetAttributeValue(ResXML.PRODUCTVERSION, ProductVersion);

                        var iso_devices = xDoc.Root.Element(ResXML.ISODEVICES);

                        if(iso_devices != null)
                        {
                            // Clear all childs
                            iso_devices.Elements(ResXML.ISODEVICE).Remove();

                            // Creates "empty" (without GUID) xml-nodes for synchronisation with pool and resources versions
                            foreach (JVDisplayItem display in HardwareItem.DisplayListItem.Items)
                            {
                                // create element
                                XElement deviceElement = new XElement(ResXML.ISODEVICE);
                                deviceElement.SetAttributeValue(ResXML.GUID, display.Guid);
                                iso_devices.Add(deviceElement);
                            }
                        }

                        if (!JetFileUtils.IsFileWriteProtected(HardwareResourceFileName, true))
                            xDoc.SaveFormatted(HardwareResourceFileName);
                    }

                }
                catch (Exception ex)
                {
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot copy hardware-resource-file '{0}'.", ResFile.HARDWARE_RESOURCE_TEMPLATE));
                    Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, ex.Message);
                }
            }
        } 
        
        /// <summary>
        /// Creates and loads HardwareResource once, with the file's base name as its namespace. It
        /// records the resource in the project file the same way as the system resource and adds it
        /// to the resources folder; later calls return at once.
        /// </summary>
        internal void VerifyHardwareResourceLoaded()
        {
            if (!PlatformIdentification.IsISOPlatform(Platform, true))
                return;

            if (HardwareResource != null)
                return;

            var projectPath = Path.GetDirectoryName(ItemPath);
            if (projectPath == null)
                throw new Exception("Cannot get project path (VerifyHardwareResourceLoaded)");

            HardwareResource = new JVResourceItem(ResourcesFolderItem, HardwareResourceFileName)
            {
                ResourceNamespace = Path.GetFileNameWithoutExtension(HardwareResourceFileName),
                ResourceFileType = ResourceFileType.FIXED_RESOURCE_PROJECT_SYSTEM_HARDWARE
            };

            HardwareResource.Load();

            // Save data to managed project file
            string node = string.Format("{0}[@{1}='{2}']", ResXML.ITEM, ResXML.NODENAME, ResXML.RESOURCES);

            if (XmlDoc != null)
            {
                if (XmlDoc.DocumentElement != null)
                {
                    var element = XmlDoc.DocumentElement.SelectSingleNode(node) as XmlElement;

                    // Save resource to managed project file
                    HardwareResource.SaveToProjectFile(element, ResourcesFolderItem);
                }

                if (!JetFileUtils.IsFileWriteProtected(ItemPath, true))
                    XmlDoc.SaveFormatted(ItemPath);
            }

            ResourcesFolderItem.Items.Add(HardwareResource);

        }

        /// <summary>
        /// Keeps only those comma-separated ids that belong to a project language which is not the
        /// default, then stores the result and saves the options. For example, "5,,7,9" with
        /// languages 5 (the default) and 7 gives "7". Nothing is done when the options were never
        /// created.
        /// </summary>
        internal void VerifyLanguagesNotToDeployToProjectUserOptions()
        {
            if (ProjectUserOptions == null)
                return;

            var languages = new StringBuilder();
            foreach (var s in ProjectUserOptions.DeploymentOptions.LanguagesNotToDeploy.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var locale = JVConvert.ConvertTo<uint>(s);
                if (_localeId2ResourceLanguage.ContainsKey(locale) && !_localeId2ResourceLanguage[locale].IsDefault)
                {
                    languages.Append(s);
                    languages.Append(',');
                }

            }

            // TrimEnd removes the comma appended after the last kept id; an empty result stays
            // empty.
            ProjectUserOptions.SetLanguagesNotToDeploy(languages.ToString().TrimEnd(','), true);

            if (!JetFileUtils.IsFileWriteProtected(ItemPath, true))
            {
                ProjectUserOptions.Save(ItemPath, this.Platform);
            }
        }

        /// <summary>
        /// Loads the file only to prove that it is readable XML. On failure it traces a hint and
        /// rethrows the original exception, which stops the caller's verification.
        /// </summary>
        internal void CheckXmlLoad(string fileName)
        {
            try
            {
                // Verify read file
                var doc = new XmlDocument();
                doc.Load(fileName);
            }
            catch (Exception)
            {
                Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, string.Format("Cannot load {0}. Check file content or delete the file, it will be created automatically.", fileName));
                throw;
            }
        }
        #endregion

        #region Common attributes

        private bool _isModified;
        /// <summary>
        /// Setting false also clears the alarm file's own Modified flag, which Save checks; setting
        /// true leaves that flag as it is.
        /// </summary>
        public bool IsModified
        {
            get { return _isModified; }
            set
            {
                _isModified = value;
                if (!value && AlarmServiceFile != null)
                    AlarmServiceFile.Modified = false;
            }
        }

        /// <summary>
        /// True only when the parent workspace's ActiveProject is this exact instance.
        /// </summary>
        public bool IsActiveProject
        {
            get
            {
                var workspaceItem = Parent as JVWorkspaceItem;
                if (workspaceItem == null || workspaceItem.ActiveProject == null)
                    return false;

                return ReferenceEquals(this, workspaceItem.ActiveProject);
            }
        }

        /// <summary>
        /// Requires a project path and a loaded project XML; a missing or malformed file leaves
        /// XmlDoc null after the constructor.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(ItemPath) || XmlDoc == null)
                    return false;

                return true;
            }
        }

        private string _productVersion;
        public string ProductVersion
        {
            get
            {
                if (!string.IsNullOrEmpty(_productVersion))
                    return _productVersion;

                _productVersion = "";

                if (ParentXmlNode == null)
                    _productVersion = "0.0.0.0";
                else
                {
                    _productVersion = ParentXmlNode.GetAttribute("ProductVersion");
                    if (string.IsNullOrEmpty(_productVersion))
                        _productVersion = "0.0.0.0";
                }
                return _productVersion;
            }
        }

        // Outputfolder for jar file
        private string _sOutputFolder;
        public string OutputFolder
        {
            get
            {
                // An explicit value, including one from the setter, wins. Otherwise the relative
                // "OutputFolder" attribute is made absolute, and if it is absent the default is
                // "<ProjectPath>output", the folder the compiler (Solnolia.JVERCompilerDotNet) writes.
                if (_sOutputFolder != null)
                    return _sOutputFolder;

                if (ParentXmlNode != null)
                {
                    string sOutputFolder = ParentXmlNode.GetAttribute("OutputFolder");
                    if (!string.IsNullOrEmpty(sOutputFolder))
                        _sOutputFolder = JetFileUtils.MakeAbsolutePath(ProjectPath, sOutputFolder);

                }

                return _sOutputFolder ?? (_sOutputFolder = ProjectPath + "output");
            }
            set { _sOutputFolder = value; }
        }

        public IObjectPool ObjectPoolInterface { get { return ObjectPool; } }
        /// <summary>
        /// Not stored in this item: each read asks the Model for the pool that belongs to this
        /// project.
        /// </summary>
        public ObjectPool ObjectPool
        {
            get { return Model.Instance.GetObjectPool(this); }
        }

        public JVVisuFolderItem VisuFolderItem
        {
            get;
            
            protected set;
        }

        public JVResourcesFolderItem ResourcesFolderItem
        {
            get;
            
            protected set;
        }

        public JVLanguagesFolderItem LanguagesFolderItem
        {
            get;
            
            protected set;
        }

        private PlatformType _platform = PlatformType.NOT_SPECIFIED;
        /// <summary>
        /// The value is cached once it is known. While it is NOT_SPECIFIED, each read parses the
        /// root's PlatformID attribute again. A parse failure is traced and leaves NOT_SPECIFIED,
        /// so the next read tries again.
        /// </summary>
        public PlatformType Platform
        {
            get
            {
                if (_platform != PlatformType.NOT_SPECIFIED)
                    return _platform;

                if (ParentXmlNode == null)
                    return PlatformType.NOT_SPECIFIED;

                try
                {
                    _platform = (PlatformType) JVConvert.toInt(ParentXmlNode.GetAttribute("PlatformID"));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.ToString());
                }
                return _platform;
            }
            // NOT_SPECIFIED is ignored. The current value is first resolved from the file so the
            // compatibility check compares against the real platform. An incompatible value is
            // dropped without a message; a compatible one is stored and the system files are
            // verified for it.
            set
            {
                if (value == PlatformType.NOT_SPECIFIED)
                    return;

                if (_platform == PlatformType.NOT_SPECIFIED)
                    _platform = Platform;

                if (JVPlatformMgr.ArePlatformsCompatible(_platform, value))
                {
                    _platform = value;
                    //change files with system support
                    VerifySystemFiles();
                }
            }
        }
        private readonly string _projectPath = string.Empty;
        public string ProjectPath
        {
            get { return _projectPath; }
        }

        private bool _drawBoundaryLinesInwards;

        /// <summary>
        /// The model is notified only when the value actually changes.
        /// </summary>
        public bool DrawBoundaryLinesInwards
        {
            get { return _drawBoundaryLinesInwards; }
            set
            {
                if (_drawBoundaryLinesInwards != value)
                {
                    _drawBoundaryLinesInwards = value;
                    Model.Instance.OnDrawBoundaryLinesInwardsChanged(this);
                }
            }
        }

        public JVHardwareItem HardwareItem { get; private set; }

        public ProjectUserOptions ProjectUserOptions { get; private set; }

        #endregion

        #region JetUserManagement
        public JetUserManagement JetUserManagement { get; private set; }

        /// <summary>
        /// Looks up the guest level in the user management that Create or LoadWorkspaceItems
        /// loaded, and returns whatever GetLevel passes back through its out parameter.
        /// </summary>
        public IJetLevel GetGuestIJetLevel()
        {
            JetLevel guest;
            JetUserManagement.GetLevel(JetLevel.m_nGuestLevel, out guest);
            return guest;
        }

        #endregion JetUserManagement

        #region AlarmService

        public AlarmServiceFile AlarmServiceFile { get; private set; }

        #endregion AlarmService

        #region NotificationService

        public IVMNotificationItemsService NotificationItemsService { get; set; }

        public IVMNotificationSettingsService NotificationSettingsService { get; set; }

        #endregion NotificationService

        private bool m_bNeedsWorkingSet;
        /// <summary>
        /// A change also copies the value into NeedsStartPage and marks the project modified; an
        /// unchanged value does nothing. NeedsStartPage can still be set on its own afterwards.
        /// </summary>
        public bool NeedsWorkingSet
        {
            get { return m_bNeedsWorkingSet; }
            set
            {
                if (m_bNeedsWorkingSet == value) 
                    return;

                m_bNeedsWorkingSet = value;
                NeedsStartPage = value;
                IsModified = true;
            }
        }

        public bool NeedsStartPage { get; set; }


        #region Scrollbars

        private int _scrollbarSizeInPercent;

        private int _scrollbarArrowSizeInPercent;

        public int ScrollbarSizeInPercent => _scrollbarSizeInPercent;

        public int ScrollbarArrowSizeInPercent => _scrollbarArrowSizeInPercent;

        /// <summary>
        /// Both values are always stored, but the model is notified only when at least one of them
        /// differs from the value it replaces.
        /// </summary>
        public void SetScrollbarSizeAndArrowSizeInPercent(int scrollbarSizeInPercent, int scrollbarArrowSizeInPercent)
        {
            var scollbarInPerentChanged = scrollbarSizeInPercent != _scrollbarSizeInPercent || !(_scrollbarArrowSizeInPercent == scrollbarArrowSizeInPercent);

            _scrollbarSizeInPercent = scrollbarSizeInPercent;
            _scrollbarArrowSizeInPercent = scrollbarArrowSizeInPercent;

            if (scollbarInPerentChanged)
                Model.Instance.OnScrollbarInPercentChanged(this);
        }

        #endregion


        #region Constructor & init
        /// <summary>
        /// Leaves the managers, the paths and the XML unset.
        /// </summary>
        public JVProjectItem()
            : base()
        {

        }
        /// <summary>
        /// With an empty file path only the base constructor runs. Otherwise it sets the Guid,
        /// creates the language and resource managers and applies defaults. Setting NeedsWorkingSet
        /// to true goes through its setter, so NeedsStartPage is set and the item starts out
        /// modified. The project file is then parsed if it exists; a parse error is traced and
        /// leaves XmlDoc null and ParentXmlNode unset.
        /// </summary>
        public JVProjectItem(JVWorkspaceItemBase parent, string sProjectFile, Guid guid)
            : base(parent, sProjectFile)
        {
            if (string.IsNullOrEmpty( sProjectFile))
                return;

            Guid = guid;
            IsoLanguagesManager = new IsoLanguagesManager(this);
            ResourceManager = new ResourceManager(this);

            //default values
            NeedsWorkingSet = true;
            NeedsStartPage = true;
            
            _scrollbarSizeInPercent = 100;
            _scrollbarArrowSizeInPercent = 100;

            // ProjectPath always ends in "/" and uses forward slashes, for example "C:\Proj\A.jvp"
            // gives "C:/Proj/"; OutputFolder appends "output" directly and relies on that trailing
            // slash.
            var path = Path.GetDirectoryName(ItemPath);
            if (path != null)
                _projectPath = path.Replace("\\", "/") + "/";


            if (!File.Exists(ItemPath))
                return;

            XmlDoc = new XmlDocument();
            try
            {
                XmlDoc.Load(ItemPath);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                XmlDoc = null;
                return;
            }
            ParentXmlNode = XmlDoc.DocumentElement;
        }
        #endregion

        #region IPropertyChanged

        /// <summary>
        /// Any property change except Icon marks the project modified. An EditableName change on a
        /// TYPE_FILE_JDS file is raised again here with the same sender, so listeners on the
        /// project see the new tag database name.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Icon")
                IsModified = true;

            // Project name (EditableName) of tag db may have changed, because hardware name has changed
            var jvFileItem = sender as JVFileItem;
            if (jvFileItem != null && jvFileItem.ItemType == WorkspaceItemType.TYPE_FILE_JDS && e.PropertyName.Equals("EditableName"))
            {
                 RaisePropertyChanged(sender, "EditableName");
            }
        }
        #endregion

        #region JVWorkspaceItemBase

        /// <summary>
        /// UI shows a star if unsaved changes detected...
        /// </summary>
        public override string Name
        {
            // Code that needs the bare name trims the star, as Create and Save do.
            get { return IsModified ? base.Name + "*" : base.Name; }
        }

        #endregion

        #region RemoveFileItem

        /// <summary>
        /// Removes the child from the tree first. Only if that succeeds is the file deleted from
        /// disk, with its read-only flag cleared and errors traced, and the project marked
        /// modified. References to the removed item are then cleared on the project, on the
        /// visualisation folder and, for TYPE_FILE_JVC files, on every mask. Returns false for null
        /// or when the child was not removed.
        /// </summary>
        public bool RemoveFileItem(JVFileItem fileItem, bool removeFromDisk)
        {
            if (fileItem == null)
                return false;

            if (RemoveChild(fileItem, removeFromDisk))
            {
                if (removeFromDisk)
                {
                    try
                    {
                        //remove from disk, save remove action is done in IProject
                        var fileInfo = new FileInfo(fileItem.ItemPath);
                        if (fileInfo.Exists)
                        {
                            if (fileInfo.IsReadOnly)
                            {
                                fileInfo.IsReadOnly = false;
                            }
                            File.Delete(fileItem.ItemPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                }
                IsModified = true;

                //set comm serv to null
                if (Project.CommServiceFile == fileItem)
                    Project.CommServiceFile = null;

                if (VisuFolderItem.CommServiceFile == fileItem)
                    VisuFolderItem.CommServiceFile = null;

                if (fileItem.ItemType == WorkspaceItemType.TYPE_FILE_JVC) //Used for Global CommService
                {
                    foreach (JVFileItem maskItem in GetAllMasks())
                    {
                        if (maskItem.CommServiceFile == fileItem)
                            maskItem.CommServiceFile = null;
                    }
                }                

                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Recursive search for TYPE_FILE_JVI items that keeps those which are JVFileItem; the
        /// Select returns each item unchanged.
        /// </summary>
        public List<JVFileItem> GetAllMasks()
        {
            var list = new List<JVWorkspaceItemBase>();
            FindChildItems(WorkspaceItemType.TYPE_FILE_JVI, true, list);
            return list.OfType<JVFileItem>().Select(item => item).ToList();
        }

        /// <summary>
        /// Deletes all folders and files except the protected ones in output folder.
        /// </summary>
        public bool CleanOutput()
        {
            // Empties OutputFolder except for JetFileUtils.ProtectedFilesAndFolders. On failure
            // the message from CleanDirectory is traced and false is returned.
            string sMessage;
            if (JetFileUtils.CleanDirectory(OutputFolder, JetFileUtils.ProtectedFilesAndFolders, out sMessage))
                return true;

            Model.Instance.TraceEvent(JVTraceEventType.ERROR, 0, "Cannot clean output folder. " + sMessage);
            return false;
        }

        private void Alarm_ObjectPoolItemRefernceChanged(object sender, ObjectPoolItemReferenceChangedEventArgs e)
        {
            Model.Instance.ReferencedObjectForAlarmChanged(this, e.ItemAdded, e.ItemRemoved);
        }

        public void NotificationPolicy_ObjectPoolItemReferenceChanged(IObjectPoolItem itemAdded, IObjectPoolItem itemRemoved)
        {
            // Same forwarding for notification policy changes. Items that are not ObjectPoolItem
            // reach the model as null because of the as casts.
            Model.Instance.ReferencedObjectForAlarmChanged(this, itemAdded as ObjectPoolItem, itemRemoved as ObjectPoolItem);
        }

        /// <summary>
        /// JVER Linux projects collect references from whichever of the two notification services
        /// are set. Other platforms walk the alarm service tree and return an empty list when there
        /// is no alarm file.
        /// </summary>
        public List<ObjectPoolItem> GetReferencedObjectsForAlarm()
        {
            var referenced = new List<ObjectPoolItem>();


            if (PlatformIdentification.IsJVERLinuxPlatform(this.Platform))
            {
                if (NotificationSettingsService != null)
                    referenced.AddRange(NotificationSettingsService.GetReferencedObjectPoolItems().Select(item => (ObjectPoolItem)item));

                if (NotificationItemsService != null)
                    referenced.AddRange(NotificationItemsService.GetReferencedObjectPoolItems().Select(item => (ObjectPoolItem)item));
            }
            else
            {
                if (AlarmServiceFile == null)
                    return new List<ObjectPoolItem>();

                AlarmServiceFile.Root.GetReferencedObjectPoolItems(referenced, true);
            }
            return referenced;
        }

        /// <summary>
        /// Update project UserOptions
        /// </summary>
        private void DisplayListItem_ActiveDisplayChanged(object sender, EventArgs e)
        {
            // Unlike the handler that takes ChangeActiveDisplayEventArgs, this one always copies
            // SystemRoot and DefaultFolder from the active display's template and leaves the local
            // paths alone. An unknown template changes nothing.
            VerifyProjectUserOptions();

            // Update deployment properties with current display
            if (ProjectUserOptions == null || ProjectUserOptions.DeploymentOptions == null)
                return;

            JVDisplayTemplate template;
            if (JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(HardwareItem.DisplayListItem.ActiveDisplay.ServiceID_RelativePath, out template) && template!=null)
            {
                ProjectUserOptions.DeploymentOptions.SystemRoot = template.DeploymentSystemRoot;
                ProjectUserOptions.DeploymentOptions.DefaultFolder = template.DeploymentDefaultFolder;
            }
        }

        /// <summary>
        /// Recursive search for tag database items that leaves out those whose TagDBFile is null;
        /// the order follows FindChildItems.
        /// </summary>
        public List<ITagDBFile> GetTagDBFiles()
        {
            var tagDBFiles = new List<ITagDBFile>();
            var listTagDBFiles = new List<JVWorkspaceItemBase>();
            FindChildItems(WorkspaceItemType.TYPE_TAGDB_JDE, true, listTagDBFiles);
            foreach (JVWorkspaceItemBase jvWorkspaceItem in listTagDBFiles)
            {
                JVTagDbFileItem tagDbFile = jvWorkspaceItem as JVTagDbFileItem;
                if (tagDbFile == null)
                    continue;

                if (tagDbFile.TagDBFile != null)
                    tagDBFiles.Add(tagDbFile.TagDBFile);
            }
            return tagDBFiles;
        }

        /// <summary>
        /// Finds the tag database whose namespace is a prefix of jetSymNamespace and returns the
        /// display name of the controller linked to it. A dot is appended first so that prefixes
        /// match only at segment borders: "Plant.Line" becomes "Plant.Line." and matches "Plant" or
        /// "Plant.Line" but not "Pla". The first match in list order wins. No database or no match
        /// gives one fixed text, and no linked controller gives another.
        /// </summary>
        public string GetTagDbHardwareDisplayText(string jetSymNamespace)
        {
            var tagDbHardwareTempList = GetTagDBFiles();
            if (tagDbHardwareTempList.Count < 1)
                return "No hardware available";

            var itemTagDb = (IJVTagDBHardwareItem)null;
            var hwNamespace = "";

            if (!jetSymNamespace.EndsWith("."))
                jetSymNamespace += ".";

            foreach (var currentTagDbFile in tagDbHardwareTempList)
            {
                if (currentTagDbFile == null)
                    continue;
                var tagDbNameSpace = Solnolia.Common.Contracts.Conversion.JVConvert.toString(currentTagDbFile.JetSymProjectNamespace);
                if (jetSymNamespace.IndexOf(tagDbNameSpace + ".", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    itemTagDb = currentTagDbFile.JVTagDBHardwareItem;
                    hwNamespace = currentTagDbFile.JetSymProjectNamespace;
                    break;
                }
            }

            if (itemTagDb == null)
                return "No hardware available";

            // find controller with matching jds name
            foreach (JVControllerItem jvControllerItem in HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                if (jvControllerItem.ControllerData.UseTagDBLink)
                {
                    // Only controllers that use a tag database link count, and the link must equal
                    // the matched namespace without regard to case.
                    if (jvControllerItem.ControllerData.TagDBLink.Equals(hwNamespace, StringComparison.OrdinalIgnoreCase))
                        return jvControllerItem.DisplayNameEx;
                }
            }
            return "Cannot find hardware";
        }

        /// <summary>
        /// Same lookup as GetTagDbHardwareDisplayText, returning the linked controller's Guid, or
        /// Guid.Empty in every case where no controller is found.
        /// </summary>
        public System.Guid GetTagDbHardwareGuid(string jetSymNamespace)
        {
            var tagDbHardwareTempList = GetTagDBFiles();
            if (tagDbHardwareTempList.Count < 1)
                return System.Guid.Empty;

            var itemTagDb = (IJVTagDBHardwareItem)null;
            var hwNamespace = "";

            if (!jetSymNamespace.EndsWith("."))
                jetSymNamespace += ".";

            foreach (var currentTagDbFile in tagDbHardwareTempList)
            {
                if (currentTagDbFile == null)
                    continue;
                var tagDbNameSpace = Solnolia.Common.Contracts.Conversion.JVConvert.toString(currentTagDbFile.JetSymProjectNamespace);
                if (jetSymNamespace.IndexOf(tagDbNameSpace + ".", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    itemTagDb = currentTagDbFile.JVTagDBHardwareItem;
                    hwNamespace = currentTagDbFile.JetSymProjectNamespace;
                    break;
                }
            }

            if (itemTagDb == null)
                return System.Guid.Empty;

            // find controller with matching jds name
            foreach (JVControllerItem jvControllerItem in HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                if (jvControllerItem.ControllerData.UseTagDBLink)
                {
                    if (jvControllerItem.ControllerData.TagDBLink.Equals(hwNamespace, StringComparison.OrdinalIgnoreCase))
                        return jvControllerItem.Guid;
                }
            }
            return System.Guid.Empty;
        }


        

        /// <summary>
        /// Same lookup again. True only when a tag database matches the namespace but no controller
        /// links to it yet; false when no database matches or a link already exists.
        /// </summary>
        public bool NeedToAddTagDBHardwareProjectHardwareList(string jetSymNamespace)
        {
            var tagDbHardwareTempList = GetTagDBFiles();
            if (tagDbHardwareTempList.Count < 1)
                return false;

            var itemTagDb = (IJVTagDBHardwareItem)null;
            var hwNamespace = "";

            if (!jetSymNamespace.EndsWith("."))
                jetSymNamespace += ".";

            foreach (var currentTagDbFile in tagDbHardwareTempList)
            {
                if (currentTagDbFile == null)
                    continue;
                var tagDbNameSpace = Solnolia.Common.Contracts.Conversion.JVConvert.toString(currentTagDbFile.JetSymProjectNamespace);
                if (jetSymNamespace.IndexOf(tagDbNameSpace + ".", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    itemTagDb = currentTagDbFile.JVTagDBHardwareItem;
                    hwNamespace = currentTagDbFile.JetSymProjectNamespace;
                    break;
                }
            }

            if (itemTagDb == null)
                return false;

            // find controller with matching jds name
            foreach (JVControllerItem jvControllerItem in HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                if (jvControllerItem.ControllerData.UseTagDBLink)
                {
                    if (jvControllerItem.ControllerData.TagDBLink.Equals(hwNamespace, StringComparison.OrdinalIgnoreCase))
                        return false;
                }
            }

            
            return true;
        }


        /// <summary>
        /// Blank paths return null. Otherwise each tag database is asked for the path in list
        /// order, and the first result that SkipDefault keeps is returned.
        /// </summary>
        public IStxBaseItem FindTagDbItemFromPath(string tagPath)
        {
            var tagDbFiles = this.GetTagDBFiles();
            if (tagDbFiles == null )
                return null;
            if (string.IsNullOrWhiteSpace(tagPath) == true)
                return null;

            return tagDbFiles.Select(file => file.FindItemByPath(tagPath)).SkipDefault().FirstOrDefault();
        }

        /// <summary>
        /// Reads the namespace from the file under test and returns false when it cannot be read or
        /// when a tag database in the project already has the same namespace; that database is
        /// passed out. The comparison here is exact and case-sensitive.
        /// </summary>
        public bool CheckTagDBFileForUniqueNameSpace(string jdeFileNameToTest, out JVTagDbFileItem otherContainingSameNamespace)
        {
            otherContainingSameNamespace = null;
            string sNameSpace = TagDBFile.GetNamespaceFromFile(jdeFileNameToTest);
            if (string.IsNullOrEmpty(sNameSpace))
                return false;

            List<JVWorkspaceItemBase> listTagDBFiles = new List<JVWorkspaceItemBase>();
            FindChildItems(WorkspaceItemType.TYPE_TAGDB_JDE, true, listTagDBFiles);
            foreach (JVWorkspaceItemBase jvWorkspaceItem in listTagDBFiles)
            {
                JVTagDbFileItem tagDbFile = jvWorkspaceItem as JVTagDbFileItem;
                if (tagDbFile == null || tagDbFile.TagDBFile == null)
                    continue;
                if (tagDbFile.TagDBFile.JetSymProjectNamespace == sNameSpace)
                {
                    otherContainingSameNamespace = tagDbFile;
                    return false;
                }
            }

            return true;
        }
    }
}
