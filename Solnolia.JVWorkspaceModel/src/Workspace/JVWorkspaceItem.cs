/*
 * Holds the open workspace: the list of loaded projects, the active project and a guid-indexed
 * lookup over every project and item beneath them. Load reads the workspace XML, builds and loads
 * each listed project, and then picks the active one. Save rebuilds that XML from the in-memory
 * project list. Most other public methods take a project or item guid, resolve it through
 * GetFromItemCache, and then read from or forward to the matching JVProjectItem. All lookups share
 * `_lock` and `_dictItemCache`, so any method that removes projects has to clear the cache
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Solnolia.Common;
using Solnolia.Common.Components.Conversion;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System.Xml;
using System.Windows.Forms;
namespace Solnolia.JVWorkspaceModel.Workspace {
    public class JVWorkspaceItem : JVWorkspaceItemBase {
        /// <summary>
        /// Guards `_dictItemCache` and the project lookups. The lookups nest, with
        /// FindProjectByGuid locking and then calling GetFromItemCache, which locks again; this
        /// works because C# `lock` is re-entrant on the same thread.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Counter behind GetNextUniqueItemIndex. It starts at 1, so the first index handed out is
        /// 1.
        /// </summary>
        private int _nextUniqueItemIndex = 1;
        private string _productVersion;
        /// <summary>
        /// Cache filled lazily by GetFromItemCache, mapping a guid to a project or to any item
        /// found inside one. Entries are never removed one by one, and RemoveProject clears the
        /// whole cache.
        /// </summary>
        private readonly Dictionary<Guid, JVWorkspaceItemBase> _dictItemCache = new Dictionary<Guid, JVWorkspaceItemBase>();
        private JVProjectItem _activeProject;
        public event Action<JVProjectItem> ActiveProjectChanged;
        /// <summary>
        /// Starts one hour in the past so that the first call to OnShowNotExistingFilesInfo is
        /// never throttled.
        /// </summary>
        private DateTime _lastNotExistingFilesInfo = DateTime.Now.AddHours( -1 );

        public JVWorkspaceItem() {
        }

        public JVWorkspaceItem( string sWorkspaceFile )
            : base( null, sWorkspaceFile ) {
            // Publishes this workspace's guid-to-project lookup through a static delegate. Each
            // workspace built with this constructor replaces the delegate, so it always points at
            // the most recently constructed one. The parameterless constructor does not register
            // it.
            JVWorkspaceItemDelegates.GetJVProjectItem = (guid) => FindProjectByGuid( guid );
        }

        public bool IsModified {
            get;
            set;
        }

        public string WorkspacePath
        {
            get {
                return ItemPath;
            }
        }

        public string ProductVersion
        {
            get {
                if ( !string.IsNullOrEmpty( _productVersion ) ) {
                    return _productVersion;
                }

                _productVersion = string.Empty;

                if ( !GetWspAttribute( "ProductVersion", out _productVersion ) ) {
                    _productVersion = "0.0.0.0";
                }

                return _productVersion;
            }
        }

        public JVProjectItem ActiveProject
        {
            get {
                return _activeProject;
            }

            // Compares by reference, so assigning the project that is already active raises
            // nothing. On a real change, PropertyChanged fires first and then
            // ActiveProjectChanged.
            set {
                if ( !ReferenceEquals( _activeProject, value ) ) {
                    _activeProject = value;
                    RaisePropertyChanged( "ActiveProject" );
                    OnActiveProjectChanged();
                }
            }
        }

        /// <summary>
        /// Reads an attribute of the workspace root element. A missing attribute and an empty one
        /// are treated the same: GetAttribute returns an empty string for both, so the method
        /// reports false and `sValue` is empty.
        /// </summary>
        protected bool GetWspAttribute( string sName, out string sValue ) {
            sValue = string.Empty;

            if ( XmlDoc == null || XmlDoc.DocumentElement == null ) {
                return false;
            }

            sValue = XmlDoc.DocumentElement.GetAttribute( sName );

            if ( string.IsNullOrEmpty( sValue ) ) {
                sValue = string.Empty;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the workspace file, then creates and loads one JVProjectItem per `Project`
        /// element, resolving each element's Path against the workspace directory. Projects that
        /// fail are logged and skipped. The result is Error only when no project counted and at
        /// least one failed. For example, two entries with one missing file give a warning but
        /// still Succeeded, while two missing files give Error.
        /// </summary>
        public JVOpenResult Load() {
            XmlDoc = new XmlDocument();

            try {
                XmlDoc.Load( ItemPath );
            }
            catch ( Exception ex ) {
                // Clearing ItemPath on a parse failure makes Name report a temporary workspace and
                // makes Save skip writing the workspace file.
                Trace.TraceError( "JVWorkspaceItem.LoadWorkspace:" + ex.Message + "\n" );
                ItemPath = string.Empty;

                return JVOpenResult.Cancel;
            }

            if ( XmlDoc == null || XmlDoc.DocumentElement == null ) {
                ItemPath = string.Empty;

                return JVOpenResult.Cancel;
            }

            var sWspPath = Path.GetDirectoryName( ItemPath );
            string sActiveProject;

            // The stored ActiveProject path is relative to the workspace. It is made absolute and
            // canonical, then lowercased with forward slashes, so that it can be compared with
            // each loaded project's ItemPath normalised the same way.
            if ( GetWspAttribute( "ActiveProject", out sActiveProject ) && WorkspacePath != null && sActiveProject != null ) {
                var sWspDirectory = Path.GetDirectoryName( WorkspacePath );

                if ( sWspDirectory != null ) {
                    sActiveProject = ( JVPath.Canonicalize( Path.Combine( sWspDirectory, sActiveProject ) ) ).ToLower()
                                                                                                              .Replace( @"\", "/" );
                }
            }

            var bFailed = false;
            var nNbProjects = 0;

            var xmlProjectList = XmlDoc.DocumentElement.SelectNodes( "Project" );

            if ( xmlProjectList != null ) {
                foreach ( var nodeProject in xmlProjectList ) {
                    var xmlElement = nodeProject as XmlElement;

                    if ( xmlElement != null && sWspPath != null ) {
                        var sProjectAbsolutePath = JVPath.Canonicalize( Path.Combine( sWspPath, xmlElement.GetAttribute( "Path" ) ) );

                        if ( string.IsNullOrEmpty( sProjectAbsolutePath ) ) {
                            continue;
                        }

                        // The project guid comes from the element through GetOrCreateGuid before
                        // the file-existence check, so an entry is given a guid even when its file
                        // turns out to be missing.
                        Guid projectGuid = JVWorkspaceItemBase.GetOrCreateGuid( xmlElement );

                        if ( !File.Exists( sProjectAbsolutePath ) ) {
                            Model.Instance.TraceSource.TraceEvent( TraceEventType.Error, 0, string.Format( "Cannot open Project, file not found {0}.", sProjectAbsolutePath ) );
                            bFailed = true;

                            continue;
                        }

                        var projectItem = new JVProjectItem( this, sProjectAbsolutePath, projectGuid );

                        if ( !projectItem.IsValid ) {
                            Model.Instance.TraceSource.TraceEvent( TraceEventType.Error, 0, string.Format( "Cannot open Project {0}.", sProjectAbsolutePath ) );
                            bFailed = true;

                            continue;
                        }

                        try {
                            var openResult = projectItem.Load();

                            // Both Succeeded and Convert count as a usable project; any other
                            // result leaves the project out of Items.
                            if ( openResult == JVOpenResult.Succeeded || openResult == JVOpenResult.Convert ) {
                                Items.Add( projectItem );
                            }
                            else {
                                // On a supported platform, a failed load is routed into the catch
                                // below so that it is logged as "Cannot open Project". On an
                                // unsupported platform, the failure is only recorded in bFailed,
                                // with no trace entry.
                                if ( JVPlatformMgr.SupportPlatform( projectItem.Platform ) ) {
                                    throw new Exception( string.Empty );
                                }

                                bFailed = true;

                                continue;
                            }
                        }
                        catch ( Exception ) {
                            Model.Instance.TraceSource.TraceEvent( TraceEventType.Error, 0, string.Format( "Cannot open Project {0}.", sProjectAbsolutePath ) );
                            bFailed = true;

                            continue;
                        }

                        var sPath = projectItem.ItemPath;

                        // Projects loaded after the matching one can no longer change the choice
                        // unless their path also matches. If nothing matches, the first loaded
                        // project becomes active further down.
                        if ( sPath.ToLower().Replace( @"\", "/" ).Equals( sActiveProject ) ) {
                            ActiveProject = projectItem;
                        }
                    }

                    // Only reached by entries that did not hit a `continue`: successfully loaded
                    // projects, and elements skipped because they were not XmlElements or had no
                    // workspace directory.
                    nNbProjects++;
                }
            }

            if ( bFailed ) {
                Model.Instance.TraceSource.TraceEvent( TraceEventType.Warning, 0, "One or more Project(s) couldn't be loaded!" );
            }

            // fail at least if no project loaded
            if ( ( nNbProjects < 1 ) & bFailed ) {
                return JVOpenResult.Error;
            }

            if ( ActiveProject == null && Items.Count > 0 ) {
                ActiveProject = Items[ 0 ] as JVProjectItem;
            }

            IsModified = false;

            // Check all Projects must saved
            foreach ( JVProjectItem project in Items ) {
                project.IsModified = project.NeedToSaveAfterLoading;
            }

            return JVOpenResult.Succeeded;
        }

        /// <summary>
        /// Opens a single project without a workspace file. It gets a fresh guid each time, becomes
        /// the active project and is marked unmodified. A project that fails to load is dropped,
        /// with a trace entry written only for the invalid case.
        /// </summary>
        public void LoadTemporary( string sProjectFullPath ) {
            if ( string.IsNullOrEmpty( sProjectFullPath ) ) {
                return;
            }

            var projectGuid = Guid.NewGuid();
            var projectItem = new JVProjectItem( this, sProjectFullPath, projectGuid );

            if ( !projectItem.IsValid ) {
                Model.Instance.TraceSource.TraceEvent( TraceEventType.Error, 0, string.Format( "Cannot open Project {0}. Invalid project.", sProjectFullPath ) );

                return;
            }

            var openResult = projectItem.Load();

            if ( openResult == JVOpenResult.Succeeded || openResult == JVOpenResult.Convert ) {
                Items.Add( projectItem );
            }
            else {
                return;
            }

            ActiveProject = projectItem;
            IsModified = false;
            projectItem.IsModified = false;
        }

        public override string Name
        {
            // Builds the label from the file name without extension and the project count. For
            // example, ItemPath `C:\ws\Plant.ext` with 3 projects gives `Workspace "Plant": 3
            // Project(s)`. An empty ItemPath uses the temporary-workspace label.
            get {
                string sName;

                if ( string.IsNullOrEmpty( ItemPath ) ) {
                    sName = string.Format( "Workspace \"Temporary Workspace\": {0} Project(s)", Items.Count );
                }
                else {
                    sName = string.Format( "Workspace \"{0}\": {1} Project(s)", Path.GetFileNameWithoutExtension( ItemPath ), Items.Count );
                }

                return sName;
            }

            // The name is always derived, so assigned values are ignored.
            set {
            }
        }

        /// <summary>
        /// Writes the workspace file only when ItemPath is set. It then optionally saves every
        /// project, stopping at the first project save that fails. IsModified is reset only when
        /// everything requested succeeded, so any false return leaves it unchanged.
        /// </summary>
        public bool Save( bool bSaveAllProjects, bool bSilent ) {
            if ( !String.IsNullOrEmpty( ItemPath ) ) {
                var sWspPath = Path.GetDirectoryName( ItemPath );

                try {
                    // Makes sure the target directory exists and clears a read-only flag before
                    // writing. Failures here are deliberately swallowed, and the later write
                    // decides the result.
                    if ( sWspPath != null && !Directory.Exists( sWspPath ) ) {
                        Directory.CreateDirectory( sWspPath );
                    }

                    if ( File.Exists( ItemPath ) ) {
                        var fiWsp = new FileInfo( ItemPath );

                        if ( fiWsp.IsReadOnly ) {
                            fiWsp.IsReadOnly = false;
                        }
                    }
                }
                catch ( Exception ) {
                    // Silently continue, cannot use the Trace Control here because trace control caches the Workspace. For the first time a workspace must be saved.
                }

                if ( XmlDoc == null ) {
                    XmlDoc = new XmlDocument();
                }

                // Replaces the whole document content, so the saved file holds only what is
                // rebuilt below. Any other attribute or element read by Load is not carried over.
                XmlDoc.LoadXml( "<?xml version=\"1.0\"?><JetView-Workspace></JetView-Workspace>" );

                if ( XmlDoc.DocumentElement != null ) {
                    XmlDoc.DocumentElement.SetAttribute( "ProductVersion", "5.7.2.7013" );

                    if ( ActiveProject != null ) {
                        // Paths are stored relative to the workspace directory; Load resolves them
                        // back against that same directory.
                        var sActiveProjectFile = JetFileUtils.RelativePathTo( sWspPath, ActiveProject.ItemPath );

                        XmlDoc.DocumentElement.SetAttribute( "ActiveProject", sActiveProjectFile );
                    }

                    XmlDoc.DocumentElement.SetAttribute( "Flags", "0" );

                    foreach ( var projectItem in Items ) {
                        var elemProject = XmlDoc.CreateElement( "Project" );
                        var projectFile = JetFileUtils.RelativePathTo( sWspPath, ( (JVProjectItem)projectItem ).ItemPath );
                        elemProject.SetAttribute( "Path", projectFile );
                        // The guid is written next to the path so that Load can give the project
                        // the same guid again.
                        elemProject.SetAttribute( "guid", ( (JVProjectItem)projectItem ).Guid.ToString() );

                        if ( XmlDoc.DocumentElement != null ) {
                            XmlDoc.DocumentElement.AppendChild( elemProject );
                        }
                    }
                }

                try {
                    // A write-protected file is skipped without error, but OnSave is still
                    // notified and the method carries on.
                    if ( !JetFileUtils.IsFileWriteProtected( ItemPath, true, false ) ) {
                        XmlUtils.SaveFormatted( XmlDoc, ItemPath );
                    }

                    Model.Instance.OnSave( this );
                }
                catch ( Exception ) {
                    // Cannot use the Trace Control here because trace control caches the Workspace. For the first time a workspace must be saved.
                    return false;
                }
            }

            if ( bSaveAllProjects ) {
                foreach ( var child in Items ) {
                    if ( !( (JVProjectItem)child ).Save( bSilent, true, false ) ) {
                        return false;
                    }
                }
            }

            IsModified = false;

            return true;
        }

        /// <summary>
        /// Looks the project up by guid and forwards the three flags unchanged. An unknown guid
        /// returns false without saving anything.
        /// </summary>
        public bool SaveProject( Guid guidProject, bool bSilent, bool saveNativeItems, bool isAutoSave ) {
            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem == null ) {
                return false;
            }

            return projectItem.Save( bSilent,saveNativeItems,isAutoSave );
        }

        /// <summary>
        /// Checks the cache first, then walks the projects in order. For each project it tests the
        /// project's own guid and then searches its items through FindItemFromGuid. Whatever is
        /// found first is cached under its own guid, and a miss is not cached. Guid.Empty returns
        /// null at once, without a search.
        /// </summary>
        public JVWorkspaceItemBase GetFromItemCache( Guid guidItem ) {
            if ( guidItem == Guid.Empty ) {
                return null;
            }

            lock ( _lock ) {
                if ( _dictItemCache.ContainsKey( guidItem ) ) {
                    return _dictItemCache[ guidItem ];
                }

                foreach ( JVProjectItem projekt in Items ) {
                    if ( projekt.Guid == guidItem ) {
                        _dictItemCache[ projekt.Guid ] = projekt;

                        return projekt;
                    }

                    var item = projekt.FindItemFromGuid( guidItem );

                    if ( item != null ) {
                        _dictItemCache[ item.Guid ] = item;

                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the same result as FindProjectByGuid. The extra lock only wraps the lookup, and
        /// null means the guid is unknown or does not belong to a project.
        /// </summary>
        public JVProjectItem GetProjectFromGuid( Guid guidProject ) {
            lock ( _lock ) {
                var projectItem = FindProjectByGuid( guidProject );

                if ( projectItem != null ) {
                    return projectItem;
                }
            }

            return null;
        }

        public string GetProjectPath( Guid guidProject ) {
            lock ( _lock ) {
                var projectItem = FindProjectByGuid( guidProject );

                if ( projectItem != null ) {
                    return projectItem.ItemPath;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// An unknown project guid yields the default PlatformType value rather than an error, so
        /// callers cannot tell a missing project from a real default platform.
        /// </summary>
        public PlatformType GetProjectPlatform( Guid guidProject ) {
            lock ( _lock ) {
                var projectItem = FindProjectByGuid( guidProject );

                if ( projectItem != null ) {
                    return projectItem.Platform;
                }
            }

            return default( PlatformType );
        }

        public void SetProjectPlatform( Guid guidProject, PlatformType platform ) {
            lock ( _lock ) {
                var projectItem = FindProjectByGuid( guidProject );

                if ( projectItem != null ) {
                    projectItem.Platform = platform;
                }
            }
        }

        public Guid GetActiveProjectGuid() {
            lock ( _lock ) {
                if ( ActiveProject != null ) {
                    return ActiveProject.Guid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Resolves through the item cache, so only guids of JVFileItem entries give a result. A
        /// project guid or an unknown guid returns Guid.Empty.
        /// </summary>
        public Guid GetProjectGuidFromChildGuid( Guid guidChild ) {
            var item = GetFileItemFromGuid( guidChild );

            if ( item != null ) {
                return item.Project.Guid;
            }
            return Guid.Empty;
        }

        public bool IsProjectModified( Guid guidProject ) {
            lock ( _lock ) {
                var projectItem = FindProjectByGuid( guidProject );

                if ( projectItem != null ) {
                    return projectItem.IsModified;
                }
            }

            return false;
        }

        /// <summary>
        /// Clearing the flag on a project that still has NeedToSaveAfterLoading set keeps it
        /// modified and only clears NeedToSaveAfterLoading. A second clear then really resets it.
        /// The explorer is refreshed only when the requested value differed from the old one and
        /// the project is not loading.
        /// </summary>
        public void SetProjectModified( Guid guidProject, bool bModified ) {
            lock ( _lock ) {
                var projectItem = FindProjectByGuid( guidProject );

                if ( projectItem != null ) {
                    var bUpdateView = ( projectItem.IsModified != bModified );

                    if ( !bModified && projectItem.NeedToSaveAfterLoading ) {
                        projectItem.IsModified = true;
                        projectItem.NeedToSaveAfterLoading = false;
                    }
                    else {
                        projectItem.IsModified = bModified;
                    }

                    if ( bUpdateView && !projectItem.IsLoading ) {
                        Model.Instance.UpdateItemView( this, projectItem, ViewUpdateHint.UpdateWorkspaceExplorer );
                    }
                }
            }
        }

        public Guid GetGuidFromProjectPath( string sProjectPath ) {
            JVProjectItem projectItem = FindProjectByPath( sProjectPath );

            if ( projectItem != null ) {
                return projectItem.Guid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Returns an empty list rather than null when the project is unknown. Matching masks are
        /// collected by FindChildItems with its boolean argument set to true.
        /// </summary>
        public List<JVWorkspaceItemBase> GetMasksFromProject( Guid guidProject ) {
            var listMasks = new List<JVWorkspaceItemBase>();

            var project = FindProjectByGuid( guidProject );

            if ( project == null ) {
                return listMasks;
            }

            project.FindChildItems( WorkspaceItemType.Mask, true, listMasks );

            return listMasks;
        }

        public List<JVFileItem> GetFileItemsFromProject( Guid guidProject, bool recursive ) {
            var listFileItems = new List<JVFileItem>();

            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem == null ) {
                return listFileItems;
            }

            projectItem.GetFileItems( recursive, listFileItems );


            return listFileItems;
        }

        /// <summary>
        /// Collects the project's file items and keeps only those whose ItemType equals `ft`
        /// exactly. A null project gives an empty list.
        /// </summary>
        public List<JVFileItem> GetFileItemsByType( JVProjectItem projectItem, WorkspaceItemType ft,
                                                    bool recursive ) {
            if ( projectItem == null ) {
                return new List<JVFileItem>();
            }

            var filteredFileItems = new List<JVFileItem>();
            var fileItemList = new List<JVFileItem>();
            projectItem.GetFileItems( recursive, fileItemList );

            foreach ( var fileItem in fileItemList ) {
                if ( fileItem.ItemType == ft ) {
                    filteredFileItems.Add( fileItem );
                }
            }

            return filteredFileItems;
        }

        /// <summary>
        /// Post-increment, so calls return 1, 2, 3 and so on for the lifetime of this instance.
        /// </summary>
        public int GetNextUniqueItemIndex() {
            return _nextUniqueItemIndex++;
        }

        /// <summary>
        /// A guid that resolves to a non-project item gives null here, because of the `as` cast.
        /// </summary>
        public JVProjectItem FindProjectByGuid( Guid guid ) {
            lock ( _lock ) {
                return GetFromItemCache( guid ) as JVProjectItem;
            }
        }

        /// <summary>
        /// The comparison ignores case and slash direction by normalising both sides to lowercase
        /// with backslashes. For example, `C:/Work/Demo` matches a project at `c:\work\demo`. The
        /// paths are not made canonical, so relative and absolute forms of the same file do not
        /// match.
        /// </summary>
        public JVProjectItem FindProjectByPath( string sPath ) {
            if ( string.IsNullOrEmpty( sPath ) ) {
                return null;
            }

            lock ( _lock ) {
                sPath = sPath.Replace( "/", "\\" ).ToLower();

                foreach ( var child in Items ) {
                    var projectItem = (JVProjectItem)child;

                    var sProjectPath = projectItem.ItemPath;
                    sProjectPath = sProjectPath.Replace( "/", "\\" ).ToLower();

                    if ( sPath.Equals( sProjectPath ) ) {
                        return projectItem;
                    }
                }
            }

            return null;
        }

        public JVFileItem GetFileItemFromGuid( Guid guidItem ) {
            if ( guidItem == Guid.Empty ) {
                return null;
            }

            return GetFromItemCache( guidItem ) as JVFileItem;
        }

        /// <summary>
        /// With a project guid, only that project is searched, and an unknown guid returns
        /// Guid.Empty without looking elsewhere. With Guid.Empty as the project guid, every project
        /// is searched in order and the first non-empty match wins.
        /// </summary>
        public Guid GetGuidFromPath( Guid guidProject, string sFilePath ) {
            if ( string.IsNullOrEmpty( sFilePath ) ) {
                return Guid.Empty;
            }

            lock ( _lock ) {
                if ( guidProject != Guid.Empty ) {
                    var projectItem = FindProjectByGuid( guidProject );

                    if ( projectItem != null ) {
                        return projectItem.FindItemGuidFromPath( sFilePath );
                    }

                    return Guid.Empty;
                }

                foreach ( JVProjectItem projectItem in Items ) {
                    var guidItem = projectItem.FindItemGuidFromPath( sFilePath );

                    if ( guidItem != Guid.Empty ) {
                        return guidItem;
                    }
                }

                return Guid.Empty;
            }
        }

        public string GetPathFromGuid( Guid guidItem ) {
            if ( guidItem == Guid.Empty ) {
                return string.Empty;
            }

            var item = GetFromItemCache( guidItem );

            if ( item == null ) {
                return string.Empty;
            }

            return item.ItemPath;
        }

        public Guid GetStartPage( Guid guidProject ) {
            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem != null ) {
                if ( projectItem.StartPage != null ) {
                    return projectItem.StartPage.Guid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// The item must belong to the given project and be a JVFileItem, otherwise false is
        /// returned and the current start page stays as it was.
        /// </summary>
        public bool SetStartPage( Guid guidProject, Guid guidItem ) {
            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem == null ) {
                return false;
            }

            var item = projectItem.FindItemFromGuid( guidItem ) as JVFileItem;

            if ( item == null ) {
                return false;
            }

            projectItem.StartPage = item;

            return true;
        }

        public bool SetStartPageExtended( Guid guidProject, Guid guidItem ) {
            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem == null ) {
                return false;
            }

            var item = projectItem.FindItemFromGuid( guidItem ) as JVFileItem;

            if ( item == null ) {
                return false;
            }

            projectItem.StartPageExtended = item;

            return true;
        }

        public List<Guid> GetAllProjectGuids() {
            var ret = new List<Guid>();

            foreach ( var child in Items ) {
                var projectItem = (JVProjectItem)child;
                ret.Add( projectItem.Guid );
            }

            return ret;
        }

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from the returned list does not
        /// change the workspace.
        /// </summary>
        public List<JVProjectItem> Projects
        {
            get {
                var ret = new List<JVProjectItem>();

                foreach ( var child in Items ) {
                    var projectItem = (JVProjectItem)child;
                    ret.Add( projectItem );
                }

                return ret;
            }
        }

        public string GetProjectOutputFolder( Guid guidProject ) {
            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem == null ) {
                return string.Empty;
            }

            return projectItem.OutputFolder;
        }

        /// <summary>
        /// `WSPChildFlags.None` asks whether the item has any children, and `CommService` asks
        /// whether it has a comm-service file. Any other flag value, or an unknown guid, returns
        /// false.
        /// </summary>
        public bool HasChildItems( Guid guidParent, WSPChildFlags flags ) {
            var pi = GetFromItemCache( guidParent );

            if ( pi == null ) {
                return false;
            }

            switch ( flags ) {
                case WSPChildFlags.None:
                    return pi.HasChildren;

                case WSPChildFlags.CommService:
                    return pi.CommServiceFile != null;

                default:
                    return false;
            }
        }

        public Guid GetMaskCommService( Guid guidMask ) {
            var pi = GetFromItemCache( guidMask );

            if ( pi == null ) {
                return Guid.Empty;
            }

            var item = pi.CommServiceFile;
            if ( item != null ) {
                return item.Guid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// The parent is found by its tree identifier within the project. A child is created only
        /// when its extension matches ResFile.EXT_JVI, ignoring case, and in every other case null
        /// is returned. The item gets a new guid and is attached to the parent. This method neither
        /// marks the project modified nor refreshes any view.
        /// </summary>
        public JVWorkspaceItemBase InsertItem( Guid guidProject, long nParentTreeItemIdentifier,
                                               string sChildItemPath ) {
            var projectItem = FindProjectByGuid( guidProject );

            if ( projectItem == null ) {
                return null;
            }

            JVWorkspaceItemBase insertedItem = null;

            var itemParent = projectItem.FindItemByUniqueIdentifier( nParentTreeItemIdentifier );

            if ( itemParent != null && sChildItemPath != null ) {
                // Only mask files can be inserted
                var sExtension = Path.GetExtension( sChildItemPath );

                if ( sExtension != null && sExtension.Equals( ResFile.EXT_JVI, StringComparison.OrdinalIgnoreCase ) ) {
                    // Inserting directly under the project node is redirected into the project's
                    // VisuFolderItem.
                    if ( ReferenceEquals( itemParent, projectItem ) ) {
                        itemParent = projectItem.VisuFolderItem;
                    }

                    var item = new JVFileItem( itemParent, sChildItemPath, null, WorkspaceItemType.Invalid );
                    item.Guid = Guid.NewGuid();
                    itemParent.Items.Add( item );
                    insertedItem = item;
                }
            }

            return insertedItem;
        }

        /// <summary>
        /// Copies the file into the directory chosen from parentItem and registers it. Folder items
        /// use their own path, file items use their containing directory, other parents use their
        /// full path, and a null parent uses the project directory. The new item is always added
        /// directly to the project's Items, whichever parent was given.
        /// </summary>
        public void AddFile( JVProjectItem projectItem, JVWorkspaceItemBase parentItem, string fileName ) {
            if ( projectItem == null || string.IsNullOrEmpty(fileName) ) {
                return;
            }

            string path = Path.GetDirectoryName(Path.GetFullPath(projectItem.ItemPath));

            if ( parentItem != null ) {
                JVFileItem fileItem = parentItem as JVFileItem;

                if ( fileItem != null ) {
                    if ( fileItem.ItemType == WorkspaceItemType.Folder ) {
                        path = fileItem.ItemPath;
                    }
                    else {
                        path = Path.GetDirectoryName(Path.GetFullPath(fileItem.ItemPath));
                    }
                }
                else {
                    path = Path.GetFullPath(parentItem.ItemPath);
                }
            }

            path = path.Replace( "/", "\\" );

            if ( !path.EndsWith( "\\" ) ) {
                path = path + "\\";
            }

            var fileOrigin = fileName;
            var fileTarget = path + Path.GetFileName( fileName );

            fileOrigin = fileOrigin.Replace( "/", "\\" ).ToLower();
            fileTarget = fileTarget.Replace( "/", "\\" ).ToLower();

            // The lowercased comparison avoids copying a file onto itself when only case or slash
            // direction differs. File.Copy without an overwrite flag throws if the target already
            // exists, so the item is not added in that case.
            if ( fileOrigin != fileTarget ) {
                File.Copy( fileOrigin, fileTarget );
            }

            JVFileItem item = new JVFileItem( projectItem, path + Path.GetFileName( fileName ), null, WorkspaceItemType.Invalid );
            projectItem.Items.Add( item );

            Model.Instance.UpdateItemView( this, projectItem, ViewUpdateHint.UpdateWorkspaceExplorer );
            Model.Instance.OnItemLoaded( item );
        }

        /// <summary>
        /// Creates, or reuses when useExistingFolder is set, a folder under the parent, and adds a
        /// Folder item for it. Adding to a project puts the folder into its VisuFolderItem. Errors
        /// are reported through the trace, and `newFolderItem` stays null unless a folder item
        /// exists or was created.
        /// </summary>
        public void AddFolder( JVWorkspaceItemBase parentItem, string folderName, bool useExistingFolder,
                               out JVFileItem newFolderItem ) {
            newFolderItem = null;

            if ( parentItem == null || string.IsNullOrEmpty( folderName ) ) {
                return;
            }

            var projectItem = parentItem as JVProjectItem;

            if ( projectItem != null ) {
                parentItem = projectItem.VisuFolderItem;
            }

            var sPath = Path.GetFullPath( parentItem.ItemPath );

            sPath = sPath.Replace( "/", "\\" );

            if ( !sPath.EndsWith( "\\" ) ) {
                sPath = sPath + "\\";
            }

            var sNewFolder = sPath + folderName;

            if ( Directory.Exists( sNewFolder ) && !useExistingFolder ) {
                Model.Instance.TraceEvent( JVTraceEventType.Error, 0,string.Format( "Cannot create folder '{0}', a folder with the name already exists", folderName ) );

                return;
            }

            try {
                if ( !useExistingFolder ) {
                    Directory.CreateDirectory( sNewFolder );
                }

                // A child with the same name, ignoring case, makes the call stop and hands that
                // child back through `newFolderItem`. This happens after the directory creation
                // above.
                foreach ( JVItemBase item in parentItem.Items ) {
                    if ( item.Name.ToLower() == folderName.ToLower() ) {
                        newFolderItem = item as JVFileItem;

                        Model.Instance.TraceEvent( JVTraceEventType.Error, 0, string.Format( "Cannot create folder '{0}', the name is already in use.", folderName ) );

                        return;
                    }
                }

                newFolderItem = new JVFileItem( parentItem, sNewFolder, null, WorkspaceItemType.Folder );
                parentItem.Items.Add( newFolderItem );

                Model.Instance.UpdateItemView( this, parentItem, ViewUpdateHint.RebuildWorkspaceExplorer );

                // The owning project is marked modified so that the new folder is written when the
                // project is next saved.
                if ( parentItem.Project != null ) {
                    parentItem.Project.IsModified = true;
                }
            }
            catch ( Exception ex ) {
                Model.Instance.TraceEvent( JVTraceEventType.Error, 0, string.Format( "Cannot add new folder '{0}'\n {1}", sNewFolder, ex.Message ) );
            }
        }


        /// <summary>
        /// Only the project whose ItemPath equals `projectFullFileName` exactly (case-sensitive) is
        /// used. The display is renamed both on the item and in the project's ResourceManager. When
        /// the new name already exists the loop ends without renaming, so the result is false and
        /// `changedItem` stays null.
        /// </summary>
        public bool ChangeDisplayName( string projectFullFileName, string oldName, string newName,
                                       out JVWorkspaceItemBase changedItem ) {
            var renamed = false;

            changedItem = null;

            foreach ( var item in Items ) {
                var projectItem = item as JVProjectItem;

                if ( projectItem != null && projectItem.ItemPath == projectFullFileName ) {
                    var displayItem = projectItem.HardwareItem.DisplayListItem.FindDisplayByName( oldName );

                    if ( displayItem != null ) {
                        var other = projectItem.HardwareItem.DisplayListItem.FindDisplayByName( newName );

                        if ( other != null ) {
                            break;
                        }

                        displayItem.Name = newName;

                        projectItem.ResourceManager.RenameDisplay( displayItem );

                        changedItem = displayItem;

                        renamed = true;
                    }
                }
            }

            return renamed;
        }

        public WorkspaceItemType GetItemType( Guid guidFile ) {
            var file = GetFromItemCache( guidFile );

            if ( file != null ) {
                return file.ItemType;
            }

            return WorkspaceItemType.Invalid;
        }

        /// <summary>
        /// Only JVFileItem entries carry a mask type. Other items and unknown guids return
        /// MaskType.Invalid.
        /// </summary>
        public MaskType GetMaskType( Guid guidFile ) {
            var file = GetFromItemCache( guidFile ) as JVFileItem;

            if ( file != null ) {
                return file.MaskType;
            }

            return MaskType.Invalid;
        }

        /// <summary>
        /// Setting the icon to null on every mask of the project, including nested ones.
        /// </summary>
        public void ResetMaskIcons( JVProjectItem projectItem ) {
            foreach ( JVFileItem maskItem in GetMasksFromProject( projectItem.Guid ) ) {
                maskItem.Icon = null;
            }
        }

        /// <summary>
        /// With addExisting, the file must exist and load with a result other than Cancel or Error.
        /// Otherwise the project is removed again and null is returned. Without it, a new project
        /// is created and saved, and any exception removes it and is rethrown. A successful add
        /// ends by saving the workspace file only, notifying OnItemLoaded and making the project
        /// active.
        /// </summary>
        public JVProjectItem AddProject( string projectPath, PlatformType platformType, JVDisplayTemplate displayTemplate, string displayName, bool addExisting, bool addNeededMasks, bool needsWorkingSet, bool needsStartPage ) {
            var projectItem = new JVProjectItem( this, projectPath, Guid.NewGuid() );

            if ( addExisting ) {
                var fileInfo = new FileInfo( projectPath );
                if ( !fileInfo.Exists ) {
                    return null;
                }

                var oldModified = IsModified;
                Items.Add( projectItem );

                var openResult = projectItem.Load();

                if ( openResult == JVOpenResult.Cancel || openResult == JVOpenResult.Error ) {
                    Items.Remove( projectItem );

                    // If the workspace was unmodified before the attempt, it is put back to
                    // unmodified, so a failed add leaves no pending change.
                    if ( !oldModified ) {
                        IsModified = false;
                    }
                    return null;
                }
            }
            else {
                try {
                    Items.Add( projectItem );

                    projectItem.NeedsWorkingSet = needsWorkingSet;
                    projectItem.NeedsStartPage = needsStartPage;

                    projectItem.Create( platformType, displayTemplate, displayName, addNeededMasks );
                    projectItem.Save(true,true,false);
                }
                catch ( Exception ex ) {
                    Trace.WriteLine( ex );
                    Items.Remove( projectItem );

                    throw;
                }
            }

            Save( false, true );

            Model.Instance.OnItemLoaded( projectItem );

            ActiveProject = projectItem;

            return projectItem;
        }

        /// <summary>
        /// The project is resolved straight from the item cache. An unknown guid, or one belonging
        /// to a non-project item, is traced and returns false.
        /// </summary>
        public bool CleanOutput( Guid guidProject ) {
            var projectItem = GetFromItemCache( guidProject ) as JVProjectItem;

            if ( projectItem != null ) {
                return projectItem.CleanOutput();
            }

            Model.Instance.TraceEvent( JVTraceEventType.Error, 0, "Cannot clean output path, project not found" );

            return false;
        }

        /// <summary>
        /// Compares only project names, ignoring case. For example, "Main" is refused when a
        /// project named "MAIN" already exists.
        /// </summary>
        public bool CanAddProject( string sName, string sFullPath ) {
            foreach ( JVProjectItem projectItem in Items ) {
                if ( projectItem.Name.Equals( sName, StringComparison.OrdinalIgnoreCase ) ) {
                    return false;
                }
            }

            return true;
        }

        public bool RemoveProject( JVProjectItem project, bool bRemoveFromDisk ) {
            if ( project == null ) {
                return false;
            }

            // When the removed project is active, the first other project in Items takes over. If
            // there is none, ActiveProject stays null.
            if ( ActiveProject != null && ReferenceEquals( ActiveProject, project ) ) {
                ActiveProject = null;

                foreach ( JVProjectItem item in Items ) {
                    if ( !ReferenceEquals( item, project ) ) {
                        ActiveProject = item;
                        break;
                    }
                }
            }

            RemoveChild( project, bRemoveFromDisk );
            // The whole cache is cleared so no entry of the removed project or its children stays.
            // The cache is keyed by guid, so a stale entry would still return a removed item.
            lock ( _lock ) {
                _dictItemCache.Clear();
            }

            Model.Instance.UpdateItemView( this, this, ViewUpdateHint.RebuildWorkspaceExplorer );
            // Only the workspace file is rewritten, so it no longer lists the project; project
            // files are not saved here.
            Save( false, true );

            return true;
        }

        /// <summary>
        /// Throttles the notification to at most once every 20 seconds. For example, calls at 0 s,
        /// 15 s and 25 s notify at 0 s and 25 s only, because the 15 s call returns without
        /// updating the timestamp.
        /// </summary>
        public void OnShowNotExistingFilesInfo() {
            if ( DateTime.Now - _lastNotExistingFilesInfo < new TimeSpan( 0, 0, 20 ) ) {
                return;
            }

            _lastNotExistingFilesInfo = DateTime.Now;

            Model.Instance.OnShowNotExistingFilesInfo();
        }

        /// <summary>
        /// Succeeds only when the guid resolves to a project that has a hardware item; the out
        /// value is null otherwise.
        /// </summary>
        private bool TryGetHardwareItem( Guid guidProject, out JVHardwareItem hardwareItem ) {
            var projectItem = GetFromItemCache( guidProject ) as JVProjectItem;
            hardwareItem = projectItem != null ? projectItem.HardwareItem : null;
            return hardwareItem != null;
        }

        /// <summary>
        /// An unknown project, or one without hardware, gives an empty list rather than null.
        /// </summary>
        public List<string> GetControllerNames( Guid guidProject, bool serviceMustBeEnabled ) {
            JVHardwareItem hardwareItem;
            if ( TryGetHardwareItem( guidProject, out hardwareItem ) ) {
                return hardwareItem.GetControllerNames( serviceMustBeEnabled );
            }
            return new List<string>();
        }

        /// <summary>
        /// Short-circuits to false when the project or its hardware item cannot be found.
        /// </summary>
        public bool IsCommServiceOfControllerEnabled( Guid guidProject, string controllerName ) {
            JVHardwareItem hardwareItem;
            return TryGetHardwareItem( guidProject, out hardwareItem ) && hardwareItem.IsCommServiceOfControllerEnabled( controllerName );
        }

        /// <summary>
        /// Returns an empty string when the project or its hardware item is missing, otherwise
        /// whatever the hardware item reports.
        /// </summary>
        public string GetControllerServiceID( Guid guidProject, string controllerName ) {
            JVHardwareItem hardwareItem;
            if ( TryGetHardwareItem( guidProject, out hardwareItem ) ) {
                return hardwareItem.GetControllerServiceID( controllerName );
            }

            return string.Empty;
        }

        /// <summary>
        /// Called from the ActiveProject setter after PropertyChanged. Subscribers receive the new
        /// value, which can be null.
        /// </summary>
        protected virtual void OnActiveProjectChanged() {
            if ( ActiveProjectChanged != null ) {
                ActiveProjectChanged(ActiveProject);
            }
        }
    }
}
