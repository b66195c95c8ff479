using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ResourceManagement;
using System;
using System.Collections;

namespace Solnolia.Common.Contracts.Workspace
{
    /// <summary>
    /// Dispose is redeclared, so one public Dispose meets both this interface and IDisposable. The
    /// sink arrives as a raw IUnknown pointer.
    /// </summary>
    public interface IJVWorkspaceModel : IComObjectLoader, IDisposable
    {
        void Initialize();
        void SetComSink( IntPtr iUnknownSinkPtr );
        void Dispose();

        /// <summary>
        /// CreateWorkspace returns nothing, while LoadWorkspace reports success, so only the load
        /// result can be checked by the caller.
        /// </summary>
        void CreateWorkspace( string sWorkspaceFile );

        bool LoadWorkspace( string sWorkspaceFile, bool bForceRefreshViews );

        void FireOnObjectPoolsLoaded();

        void CloseWorkspace();

        bool SaveWorkspace( bool bSaveAllProjects, bool bSilent );

        /// <summary>
        /// Three bools follow the Guid. Pass them by name (bSilent:, saveNativeItems:, isAutoSave:)
        /// so they cannot be swapped unnoticed.
        /// </summary>
        bool SaveProject( System.Guid guidProject, bool bSilent , bool saveNativeItems, bool isAutoSave);

        void InitAllProjectMasks( System.Guid guidProject );

        /// <summary>Liefert den kompletten Pfad zum Workspace</summary>
        string GetWorkspacePath();


        /// <summary>
        /// Identifies the project by its full file name, unlike most members here, which take a
        /// Guid. GetProjectPath and GetGuidFromProjectPath convert between the two. AddDisplay does
        /// the same.
        /// </summary>
        void ChangeDisplayName( string projectFullFileName, string oldName, string newName );
        void AddDisplay( string projectFullFileName, string newServiceID_RelativePath, string newDisplayName, JVDisplayType displayType);


        /// <summary>
        /// Fügt Hardware-Controller anhand der aktuell geladenen TagDB-Datei hinzu.
        /// Wird in der Anwendung aufgerufen, sobald TagDB-Node ins Workspace über gezogen wird. In der Komponente ist dies bereits im OnTagDBFileChanged implementiert
        /// </summary>
        /// <param name="sTagDBLink">TagDB Variablenlink, wird in Komponente benötigt</param>
        /// <returns>true</returns>
        bool AddHardwareControllerFromTagDB(string sTagDBLink, Guid guidProject);
        /// <summary>
        /// Non-generic enumerator: each element is object and needs a cast, e.g. (Guid)e.Current.
        /// The other IEnumerator results here work the same way.
        /// </summary>
        IEnumerator GetAllProjectGuids();
        /// <summary>
        /// The signature has no failure flag, so check the result against Guid.Empty before use.
        /// </summary>
        Guid GetGuidFromProjectPath( string sProjectPath);

        IEnumerator GetMasksFromProject( Guid guidProject);

        /// <summary>
        /// With recursive false, only the project's direct file items are returned.
        /// </summary>
        IEnumerator GetFileItemsFromProject( Guid guidProject, bool recursive);

        /// <summary>Returns true, if valid workspace is loaded (one project at least is loaded)</summary>
        bool IsValidWorkspace();

        string GetProjectPath( Guid guidProject);
        /// <summary>
        ///  Kann auch die Guids von Requirements einer Komponente liefern (also die Guid einer JVP), diese
        /// haben als ServicID nur einen Projektpfad(ohne Ordner), dieser kommt in JVIDocEx.FindController
        /// aber gar nicht vor, da eine JVP ihre XML-Wurzel selbst im Pfadnamen trägt. 
        /// Daher können auch die XML-Suchknoten der Komponenten Requirements ("JVSPROJ_REQ:Component1")
        /// an JVIDocEx übergeben werden. 
        /// Wenn der Projektname die Hardware-Identifier "ISO5" oder "JVS7" nicht enthält, 
        /// wird JVS7 (Jet350) angenommen.
        /// </summary>
        PlatformType GetProjectPlatform( Guid guidProject);

        /// <summary>
        /// Text form of the platform that GetProjectPlatform returns for the same project.
        /// </summary>
        string GetProjectPlatformName( Guid guidProject);

        void SetProjectPlatform( Guid guidProject, PlatformType platform);

        Guid GetActiveProjectGuid();

        /// <summary>
        /// Maps any child item Guid up to its project; use the result wherever a guidProject is
        /// expected.
        /// </summary>
        Guid GetProjectGuidFromChildGuid( Guid guidChild);


        /// <summary>Wird vom CWorkspaceController sofort nach dem Öffnen oder Anlegen eines neuen Projektes abgerufen (empfängt seit JET-13008 wieder InvalidGuid). 
        /// Gibt die Guid zurück, die inmitten eines Workspaces zur MetaInfo eines einzelnen Projekts gehört
        /// </summary>
        Guid GetVisuNodeGuid( Guid guidProject);

        void VerifySystemFiles( Guid guidProject);

        /// <summary>
        /// True means a file was saved after the last compile, so the compiled output may be out of
        /// date.
        /// </summary>
        bool HasFilesSavedAfterLastCompile( Guid guidProject);
        /// <summary>Sollte wohl nur vom CWorkspaceController aus Überprüfungen am Schluss des Builds vorgenommen werden (und sonst evutl. nirgendwo)</summary>
        bool IsProjectModified( Guid guidProject );
        void SetProjectModified( Guid guidProject, bool bModified );

        /// <summary>
        /// Kept apart from the project's modified flag; this interface does not define setting one
        /// to set the other.
        /// </summary>
        bool IsAlarmServiceModified( Guid guidProject );

        void SetAlarmServiceModified( Guid guidProject, bool bModified );

        /// <summary>
        /// liefert nur es sungmacro.my, welches  glücklicher weise immer in ././SungMacro/SungMacro-iso... dasselbe Verzeichnis liegt
        /// wie die (visu)/Node-Verzeichnis!
        /// </summary>
        Guid GetGuidFromPath( Guid guidProject, string sFilePath);

        /// <summary>
        /// Unlike GetGuidFromPath, no project is given, so an item Guid alone must identify the
        /// item across the workspace.
        /// </summary>
        string GetPathFromGuid( Guid guidItem);

        Guid GetStartPage( Guid guidProject);

        /// <summary>
        /// SetStartPageExtended has the same signature, and both report success as bool.
        /// </summary>
        bool SetStartPage( Guid guidProject, Guid guidItem);
        bool SetStartPageExtended( Guid guidProject, Guid guidItem);

        bool HasChildren( Guid guidParent, WSPChildFlags flags);

        /// <summary>Returns either the GUID of the internal COMM-service of a mask or, if tryParentIfNotAvailable is true and not avaialable, that one of the project including that mask</summary>
        Guid GetMaskCommService( Guid guidMask, bool tryParentIfNotAvailable);

        string GetControllerXmlNode( Guid guidProject, string controllerName);

        string GetProjectOutputFolder(Guid guidProject);
        /// <summary>Returns the WorkspaceItemType enumeration value for a file GUID</summary>
        WorkspaceItemType GetItemType( Guid guidFile);
        /// <summary>Returns the MaskType for a file (Graphic, Text, Alphanumeric, ...)</summary>
        MaskType GetMaskType( Guid guidFile);

        /// <summary>Liests alle names der Hardwarecontroller eines Projektes aus</summary>
        IEnumerator GetControllerNames(Guid guidProject, bool serviceMustBeEnabled);

        /// <summary>
        /// controllerName should come from GetControllerNames. Pass serviceMustBeEnabled false
        /// there to list controllers whose service is off as well.
        /// </summary>
        bool IsCommServiceOfControllerEnabled(Guid guidProject, string controllerName);
        string GetControllerServiceID(Guid guidProject, string controllerName);

        /// <summary>
        /// Returns the deployment settings of a project.
        /// </summary>
        /// <param name="guidProject">Valid project guid.</param>
        IDeploymentOptions GetDeploymentSettings(Guid guidProject);

        /// <summary>
        /// Sets the languages, which will not to be deployed.
        /// </summary>
        /// <param name="guidProject">The current project</param>
        /// <param name="languageIDsNotToDeploy">language IDs, seperated by ";"</param>
        /// <returns>True, if the operation was successful.</returns>
        bool SetLanguagesNotToDeploy(Guid guidProject, string languageIDsNotToDeploy);

        /// <summary>
        /// Removes all service DataService.VERSION files from the Output files list,
        /// so that they will not be deployed anymore.
        /// </summary>
        /// <returns>True if all such files could be removed.</returns>
        bool CleanOutput(System.Guid guidProject);

        /// <summary>
        /// AddExistingMask and AddNewFile return only success, not the new item's Guid, so look the
        /// item up afterwards with GetGuidFromPath.
        /// </summary>
        bool AddExistingMask( System.Guid guidParent, string filePath, MaskType mt);

        bool AddNewFile( System.Guid guidParent, string filePath, WorkspaceItemType ft);

        /// <summary>
        /// eventType, id and message form one trace entry; SaveTraceEventsToFile writes trace
        /// events to a file.
        /// </summary>
        void TraceEvent(JVTraceEventType eventType, int id, string message);

        /// <summary>
        /// Adds an Information for file format compatibility or a missing file
        /// </summary>
        /// <param name="guidProject">Guid of the workspace project with this file, null if it is not included in a project folder</param>
        /// <param name="sFileName">File name without path</param>
        /// <param name="nKey">Additional Key for specific information purposes, -1 if neveruse</param>
        /// <param name="nRelevance">Semantic meaning (approach: port of CFileFormatChecker.Version)</param>
        /// <param name="xPath">Involved node in an XML - document</param>
        void AddDocFormatCompatibilityInfo(Guid guidProject, string sFileName, int nKey, int nRelevance, string xPath);
        /// <summary>
        /// Checks all files in a project for compatibility with the jetViewer. It adds all files
        /// which are incompatible or imply related incompatibilities of other (linked) files to the
        /// Compatibility Info by means of AddDocFormatCompatibilityInfo.
        /// </summary>
        /// <param name="guidProject">Guid of the workspace project with this file</param>
        void ScanAllProjectFilesForCompatibilityInfo(System.Guid guidProject);

        void SaveTraceEventsToFile(string filePath);

        bool DrawBoundaryLinesInwardsIsSet(Guid guidProject);

        /// <summary>
        /// Liefert die Anzeige zur Hardware; vermutlich im Hintergrund .
        /// Null wenn keine Hardware gesetzt ist.
        /// </summary>
        string GetHardwareDisplayText( Guid guidHardware);

        /// <summary>
        /// ptrVariable is a raw native pointer and has to belong to the project given by
        /// guidProject.
        /// </summary>
        string GetHardwareDisplayTextForVariable( Guid guidProject, IntPtr ptrVariable);

        string GetSourceAddressForVariable( Guid guidProject, IntPtr ptrVariable);

        /// <summary>
        /// There is one resource manager per project, found by the project Guid.
        /// </summary>
        IResourceManager GetResourceManager( Guid guidProject);

        /// <summary>
        /// Strings are immutable, so the converted macro code is the return value and strCode stays
        /// as it was. ConvertMacroCodeToObjectID works the same way.
        /// </summary>
        string ConvertMacroCodeToPointer( string strCode, Guid guidProject);

        string ConvertMacroCodeToObjectID( string strCode, Guid guidProject);

        /// <summary>
        /// Setter of the flag that GetProjectNeedsWorkingSet reads; GetProjectNeedsStartPage below
        /// has no setter here.
        /// </summary>
        void SetProjectNeedsWorkingSet( Guid guidProject, bool needsWorkingSet);

        bool GetProjectNeedsWorkingSet( Guid guidProject);

        bool GetProjectNeedsStartPage(Guid guidProject);
        /// <summary>
        /// Uses Guids if one or two entries are set as dependent on the args bSkipJVER and bSkipJVID. 
        /// Yet another IF used only for the login dialog that has no other solution.
        /// </summary>
        IEnumerator GetResourceAndJverIdPaths(Guid guidProject);

        /// <summary>
        /// AddVariableToComponent
        /// </summary>
        void AddVariableToComponent( string xmlData);
        /// <summary>
        /// UpdateVariableList
        /// </summary>
        void OnVariablesAddedFromExternalDataItems( string xmlData);

        IEnumerator GetReferencedObjectsForAlarm(Guid guidProject);

        bool ChangeDefaultResourceLanguage(Guid guidProject, string newDefaultResourceLanguage);

        /// <summary>
        /// The format strings differ by platform, so size and position text in the tree can look
        /// different from one platform to another.
        /// </summary>
        string GetObjectSizeFormatStringForTree(PlatformType platformType);

        string GetObjectPositionFormatStringForTree(PlatformType platformType);

        void StartPostDeployment(Guid guidProject);

        void StartPostBuild(Guid guidProject);

        bool WriteStartProjectToJVERDeviceXml(Guid guidProject);
        string GetUserLevelListEnum(Guid guidProject);

        /// <summary>
        /// Per-project compiler switches that are only read here; this interface has no matching
        /// setter.
        /// </summary>
        bool GetCompileUnicodeStrings(Guid guidProject);

        bool GetStxSUseDejaVuSansMono(Guid guidProject);

        bool GetIsoCompilerAddCommand17(Guid guidProject);

        /// <summary> 
        /// Copies some properties of the AlarmViewControl that are important for the preparation 
        /// and building of the AlarmExport-Macro to another AlarmViewControl by the same ID 
        /// </summary>
        void CopyAlarmControlProperties(Guid guidSourceProject, IntPtr sourceAlarmControl, Guid guidTargetProject, IntPtr targetAlarmControl);

        /// <summary>
        /// Returns the font object for the Column header of an AlarmViewControl in a project.
        /// </summary>
        /// <param name="guidProject">Guid of the project</param>
        /// <returns>JVFont instance</returns>
        IntPtr GetAlarmControlColumnHeaderFont(Guid guidProject);

        /// <summary>
        /// Returns the scrollbar size in percent. 100 means standard size.
        /// </summary>
        /// <param name="guidProject">Guid of the project</param>
        int GetScrollbarSizeInPercent(Guid guidProject);

        /// <summary>
        /// Returns the scrollbar arrow size in percent. 100 means standard size. 
        /// </summary>
        /// <param name="guidProject">Guid of the project</param>
        int GetScrollbarArrowSizeInPercent(Guid guidProject);

        /// <summary>
        /// GetActiveMaskId returns the Id of the first visible mask in the Project with the given project guid.
        /// If there is no mask visible, the return value is an empty string.
        /// </summary>
        /// <param name="guidProject">Guid of the project</param>
        string GetActiveMaskId(Guid guidProject);

        /// <summary>
        /// GetActiveExtendedMaskId returns the Id of the first visible mask in the Project with the given project guid.
        /// If there is no mask visible the return value is an empty string.
        /// </summary>
        /// <param name="guidProject">Guid of the project</param>
        string GetActiveExtendedMaskId(Guid guidProject);

        /// <summary>
        /// GetCameraNames returns a list of all JVCameraS7Control in a Project.
        /// </summary>
        IEnumerator GetCameraNames(Guid guidProject);
        /// <summary>
        /// GetHardwareOpcUaScopeName returns the name of the OPC UA Scope for a Hardware or an Empty if the guid is not a GUID from a Hardware
        /// </summary>
        string GetHardwareOpcUaScopeName(Guid guidHardware);

        /// <summary>
        /// GetHardwareOpcUaEndpoint returns the OPC UA Endpoint without Adress of a Hardware or an Empty if the guid is not a GUID from a Hardware
        /// </summary>
        string GetHardwareOpcUaEndpoint(Guid guidHardware);

        /// <summary>
        /// GetHardwareOpcUaEndpoint returns the OPC UA Endpoint with Url and Adress of a Hardware or an Empty if the guid is not a GUID from a Hardware
        /// </summary>
        string GetHardwareOpcUaEndpointUrl(Guid guidHardware);

        /// <summary>
        /// GetHardwareGuidFromOpcUaScopeName returns the guid of an Opc UA Scope Name.
        /// If the name is not a Opc UA Scope name, an empty guid is returned.
        /// If the name does not exist, an InvalidOpcUaScopeName exception is thrown.
        /// </summary>
        Guid GetHardwareGuidFromOpcUaScopeName(string sScopeName);
    }
}
