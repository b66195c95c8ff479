/*
 * Declares the COM-visible contract of the workspace model. IJVWorkspaceModelCOM covers workspace
 * and project lifecycle, saving, and per-project queries, mostly keyed by project or item Guid.
 * IJVWorkspaceModelSinkCOM declares a second set of members: notifications named On…, plus queries
 * that return names, IDs, drag-and-drop XML and native handles. Native objects cross the boundary
 * as raw IntPtr values, and sequences cross as IEnumerator. SetComSink receives a sink only as an
 * IntPtr. JVOpenResult is kept out of the COM type library.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.COM;

namespace Solnolia.JVWorkspaceModel
{
    #region Interface IJVWorkspaceModelCOM
    /// <summary>
    /// The GUID is the interface ID that COM clients bind to. InterfaceIsDual exposes the members
    /// both through the vtable and through IDispatch. Vtable slots follow declaration order, so
    /// changing the GUID, or inserting or reordering members, breaks clients built against the
    /// current layout.
    /// </summary>
    [Guid("A5D41F4F-DD90-41FB-ABB1-3DC4547DCD86")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
    public interface IJVWorkspaceModelCOM : Solnolia.Common.Contracts.Workspace.IJVWorkspaceModel, IComObjectLoader, IDisposable
	{
        void Initialize();
		/// <summary>
		/// The pointer is passed as a plain IntPtr. The interop marshaller does no conversion or
		/// reference counting for it, so the implementation decides how to interpret and hold it.
		/// </summary>
		void SetComSink(IntPtr iUnknownSinkPtr);

		/// <summary>
		/// Hides IDisposable.Dispose in C#. A single public Dispose method on the implementing
		/// class satisfies both declarations.
		/// </summary>
		void Dispose();
        void CreateWorkspace(string sWorkspaceFile);
		/// <summary>
		/// Has the same pair of parameters (workspace file and force-refresh flag) as
		/// OnAfterOpenWorkspace on the sink interface.
		/// </summary>
		bool LoadWorkspace(string sWorkspaceFile, bool bForceRefreshViews);
		void FireOnObjectPoolsLoaded();
		void CloseWorkspace();
		bool SaveWorkspace(bool bSaveAllProjects, bool bSilent);
		/// <summary>
		/// Four booleans are passed by position. Their order must match on both sides of the COM
		/// boundary, because the names carry no meaning there.
		/// </summary>
		bool SaveProject(Guid guidProject, bool bSilent, bool saveNativeItems, bool isAutoSave);

		void InitAllProjectMasks(Guid guidProject);

        string GetWorkspacePath();

        void ChangeDisplayName(string projectFullFileName, string oldName, string newName);
        void AddDisplay(string projectFullFileName, string newServiceID_RelativePath, string newDisplayName, JVDisplayType displayType);
	    
        bool AddHardwareControllerFromTagDB(string sTagDBLink, Guid guidProject);

        /// <summary>
        /// IEnumerator members are marshalled to COM as IEnumVARIANT, so native callers receive
        /// each element as a VARIANT.
        /// </summary>
        IEnumerator GetAllProjectGuids();
		Guid GetGuidFromProjectPath(string sProjectPath);
		IEnumerator GetMasksFromProject(Guid guidProject);
		IEnumerator GetFileItemsFromProject(Guid guidProject, bool recursive);

        bool IsValidWorkspace();

        string GetProjectPath(Guid guidProject);

		PlatformType GetProjectPlatform(Guid guidProject);
		string GetProjectPlatformName(Guid guidProject);
		void SetProjectPlatform(Guid guidProject, PlatformType platform);

		Guid GetActiveProjectGuid();
		Guid GetProjectGuidFromChildGuid(Guid guidChild);
		Guid GetVisuNodeGuid(Guid guidProject);

		void VerifySystemFiles(Guid guidProject);
	    bool HasFilesSavedAfterLastCompile(Guid guidProject);

        bool IsProjectModified(Guid guidProject);
		void SetProjectModified(Guid guidProject, bool bModified);

        bool IsAlarmServiceModified(Guid guidProject);
        void SetAlarmServiceModified(Guid guidProject, bool bModified);

	    Guid GetGuidFromPath(Guid guidProject, string sFilePath);
		string GetPathFromGuid(Guid guidItem);


	    Guid GetStartPage(Guid guidProject);
		bool SetStartPage(Guid guidProject, Guid guidItem);

        bool SetStartPageExtended(Guid guidProject, Guid guidItem);

		/// <summary>
		/// Which kinds of children are counted is chosen by WSPChildFlags.
		/// </summary>
		bool HasChildren(Guid guidParent, WSPChildFlags flags);
		/// <summary>
		/// The flag allows the lookup to fall back to the mask's parent when the mask itself has no
		/// communication service.
		/// </summary>
		Guid GetMaskCommService(Guid guidMask, bool tryParentIfNotAvailable);
		string GetControllerXmlNode(Guid guidProject, string controllerName);
		string GetProjectOutputFolder(Guid guidProject);
		WorkspaceItemType GetItemType(Guid guidFile);
		MaskType GetMaskType(Guid guidFile);

        /// <summary>
        /// These three members have the same names and parameters as the JVHardwareItem controller
        /// queries, plus a project Guid to select the project.
        /// </summary>
        IEnumerator GetControllerNames(Guid guidProject, bool serviceMustBeEnabled);
        bool IsCommServiceOfControllerEnabled(Guid guidProject, string controllerName);
        string GetControllerServiceID(Guid guidProject, string controllerName);

        IDeploymentOptions GetDeploymentSettings(Guid guidProject);

        bool SetLanguagesNotToDeploy(Guid guidProject, string languageIDsNotToDeploy);

        bool CleanOutput(Guid guidProject);

		bool AddExistingMask(Guid guidParent, string filePath, MaskType mt);
		bool AddNewFile(Guid guidParent, string filePath, WorkspaceItemType ft);

        void TraceEvent(JVTraceEventType eventType, int id, string message);

        void AddDocFormatCompatibilityInfo(Guid guidProject, string sFileName, int nKey, int nRelevance, string xPath);
        void ScanAllProjectFilesForCompatibilityInfo(Guid guidProject);

        void SaveTraceEventsToFile(string filePath);

        bool DrawBoundaryLinesInwardsIsSet(Guid guidProject);

        string GetHardwareDisplayText(Guid guidHardware);

        /// <summary>
        /// ptrVariable is a raw native pointer with no type or lifetime information. The caller
        /// must keep the object it points to alive for the length of the call.
        /// </summary>
        string GetHardwareDisplayTextForVariable(Guid guidProject, IntPtr ptrVariable);

        string GetSourceAddressForVariable(Guid guidProject, IntPtr ptrVariable);

        IResourceManager GetResourceManager(
            Guid guidProject);

        string ConvertMacroCodeToPointer(
            string strCode,
            Guid guidProject);

        string ConvertMacroCodeToObjectID(
            string strCode,
            Guid guidProject);

        void SetProjectNeedsWorkingSet(
            Guid guidProject,
            bool needsWorkingSet);

        bool GetProjectNeedsWorkingSet(
            Guid guidProject);

        bool GetProjectNeedsStartPage(
            Guid guidProject);

        /// <summary>
        /// Like the other IEnumerator members, this reaches COM callers as an IEnumVARIANT.
        /// </summary>
        IEnumerator GetResourceAndJverIdPaths(
            Guid guidProject);

        void AddVariableToComponent(
            string xmlData);

        void OnVariablesAddedFromExternalDataItems(
            string xmlData);

        IEnumerator GetReferencedObjectsForAlarm(
            Guid guidProject);

        bool ChangeDefaultResourceLanguage(
            Guid guidProject,
            string newDefaultResourceLanguage);

        string GetObjectSizeFormatStringForTree(
            PlatformType platformType);

        string GetObjectPositionFormatStringForTree(
            PlatformType platformType);

        void StartPostDeployment(
            Guid guidProject);

        void StartPostBuild(
            Guid guidProject);

        bool WriteStartProjectToJVERDeviceXml(
            Guid guidProject);

        string GetUserLevelListEnum(
            Guid guidProject);

        bool GetCompileUnicodeStrings(
            Guid guidProject);

        bool GetStxSUseDejaVuSansMono(
            Guid guidProject);

        bool GetIsoCompilerAddCommand17(
            Guid guidProject);

        /// <summary>
        /// Each alarm-control pointer is paired with the Guid of its own project, so source and
        /// target may belong to different projects.
        /// </summary>
        void CopyAlarmControlProperties(
            Guid guidSourceProject,
            IntPtr sourceAlarmControl,
            Guid guidTargetProject,
            IntPtr targetAlarmControl);

        IntPtr GetAlarmControlColumnHeaderFont(
            Guid guidProject);

        int GetScrollbarSizeInPercent(
            Guid guidProject);

        int GetScrollbarArrowSizeInPercent(
            Guid guidProject);

	    string GetActiveMaskId(
            Guid guidProject);

        string GetActiveExtendedMaskId(
            Guid guidProject);

        IEnumerator GetCameraNames(
            Guid guidProject);

        // WORKSPACE OPC UA SCOPES

        string GetHardwareOpcUaScopeName(
	        Guid guidHardware);

        string GetHardwareOpcUaEndpoint(
            Guid guidHardware);

        string GetHardwareOpcUaEndpointUrl(
            Guid guidHardware);

        Guid GetHardwareGuidFromOpcUaScopeName(
            string sScopeName);
	}
	#endregion

    #region Interface IJVWorkspaceModelSinkCOM
    /// <summary>
    /// Has its own interface ID, separate from the model interface. The same rules on dual layout
    /// and member order apply.
    /// </summary>
    [Guid("A1FB3193-D33A-4135-BE1D-B5E9D2B0C40F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[ComVisible(true)]
    public interface IJVWorkspaceModelSinkCOM : Solnolia.Common.Contracts.Workspace.IJVWorkspaceModelSink
	{
        /// <summary>
        /// Both results come back through out parameters. The string is marshalled as an output
        /// BSTR.
        /// </summary>
        void GetNewMaskInfo(Guid guidProject,
                            MaskType maskType,
                            out string sNewMaskName,
                            out int nNewMaskObjectID);
        void OnProjectModifiedChanged(Guid guidProject, bool bModifiedFlag);

		void OnAfterOpenWorkspace(string sWorkspaceFile, bool bForceRefreshViews);
		void OnAfterCloseWorkspace();

        bool OnCreateNewObjectPool(Guid guidProject, string serviceID_RelativePath, string newDisplayName);
        /// <summary>
        /// Carries every detail of the new mask in one call: file, type, object name and ID, Guid
        /// and display type.
        /// </summary>
        bool OnCreateNewMaskFile(Guid guidProject,
                                 string fullFileName,
                                 MaskType maskType,
                                 string objectName,
                                 int objectID,
                                 Guid newMaskGuid,
                                 JVDisplayType displayType);
        void OnCreateNewDocument(Guid guidProject, string documentFile);
        bool OnSaveObjectPoolAndMasks(Guid guidProject, bool silent);
        bool OnActiveMaskChanged(Guid guidProject, Guid guidActiveMask);
        bool OnActiveExtendedMaskChanged(Guid guidProject, Guid guidActiveMask);
        void OnActiveProjectChanged(Guid guidActiveProject);
        void OnDrawBoundaryLinesInwardsChanged(Guid guidProject, bool newValue);

        void OnBuildAllProjects();
        void OnCompile(
            Guid guidProject);
        void OnDeploy(Guid guidProject);

        void OnImportISOObjectPool(
            Guid guidProject,
            string isoObjectpoolFullFileName,
            bool renumberObjectsAfterImport);

        void OnRemoveObjectPool(Guid guidProject, bool removeFromDisk);
        void OnCloseDocument(string filePath);
        void OnRemoveMaskFromPool(Guid guidProject, string maskFileName);
        void OnRemoveEventFromObjectItem(Guid guidProject, IntPtr objectPrt, IntPtr eventPtr);
        void OnRemoveEventFromMaskItem(Guid guidProject, Guid guidMask, IntPtr eventPtr);
        bool OnRemoveMacroFromEvent(Guid guidProject, IntPtr objectPtr, IntPtr eventPtr, int macroIdx);
        bool OnRemoveObjectFromParentItem(IntPtr parentPtr, IntPtr proxyPtr);

        IntPtr GetTooltipRawImage(Guid guidProject, IntPtr objectPtr);
        IntPtr GetMetafileHandleForObject(Guid guidProject, IntPtr objectPtr, IntPtr rowBackgroundColor);

        /// <summary>
        /// Returns its results through out parameters, an XML string and a bitmap handle typed as
        /// int. The multi-object variant below takes its objects as an IEnumerator.
        /// </summary>
        void GetDragDropInfoXML(Guid guidProject, IntPtr objectPtr, out string dragDropXML, out int bitmapHandle);
        void GetMultiDragDropInfoXML(Guid guidProject, IEnumerator objects, out string strDragDropXML, out int lBitmapHandle);
        void GetCompEditorBackgroundSettings(out uint colorForeground, out uint colorBackground, out int gridWidth, out int gridHeight);

        void UpdateResources(Guid guidProject);

        bool IsValidObjectName(Guid guidProject, IntPtr objectPtr, string newObjectName, out string errorMessage);
        bool SetObjectName(Guid guidProject, IntPtr objectPtr, string newObjectName, out string errorMessage);
        bool SetObjectID(Guid guidProject, IntPtr objectPtr, uint newObjectID, out string errorMessage);

        bool SetMaskName(Guid guidProject, Guid guidMask, string newObjectName, out string errorMessage);
        bool SetMaskID(Guid guidProject, Guid guidMask, uint newObjectID, out string errorMessage);

        void OnFileMoved(Guid projectGuid, string sourceFilePath, string targetFilePath);

        void NewDisplayAdded(Guid guidProject, string serviceID_RelativePath, string newDisplayName, JVDisplayType newDisplayType);
        void SetActiveDisplay(Guid guidProject, string activeDisplayName);
        void SetExtendedDisplay(Guid guidProject, string activeDisplayName);
        void DeleteDisplay(Guid guidProject, string deletedDisplayName);
        void SaveDisplays(Guid guidProject);
        bool SetDisplayName(Guid guidProject, string oldName, string newName, out string errorMessage);
        bool ChangeObjectZOrder(Guid guidProject, IntPtr proxyPtr, int newZOrderIdx);
        /// <summary>
        /// The first three arguments after the project locate the macro before the move, as an
        /// event holder, an event and an index. The last three give its new location in the same
        /// form.
        /// </summary>
        bool ChangeMacroOrder(Guid guidProject, IntPtr oldEventHolderPtr, IntPtr oldEventPtr, int oldMacroIdx, IntPtr newEventHolderPtr, IntPtr newEventPtr, int newMacroIdx);
        void AddLibMgrControl(Guid guidProject, Guid guidMask, string controlXml, int newZOrderIdx);
        string AddLibMgrMaskToFolder(Guid guidProject, Guid guidMask, string folderPath, string controlXml);
        /// <summary>
        /// The flag says whether the new variable is also selected into the property grid.
        /// </summary>
        void AddNewVariable(Guid guidProject, JVSVarType varType, bool bSelectIntoPropGrid);

        bool IsCopyImagesToLocalProjectEnabled(out string localPath);

        bool DoesEventExists(Guid guidProject, IntPtr eventHolder, string eventName);

        string GetUserLanguagesTemplateDefaultLoaction();

        void ReferencedObjectForAlarmChanged(
            Guid guidProject,
            IntPtr addedObjectPoolItemPtr,
            IntPtr removedObjectPoolItemPtr);

        void WriteToDeploymentMessageWindow(
            string newLine);

        void WriteToBuildMessageWindow(
            string newLine);

        void AlarmColumnHeaderFontChanged(
            Guid guidProject,
            IntPtr changedColumnHeaderFont);

        void ScrollbarSizeInPercentChanged(
            Guid guidProject,
            int scrollbarSizeInPercent,
            int scrollbarArrowSizeInPercent);

        // CAMERA CONFIGURATION

        bool IsCameraItemInUse(
            Guid guidProject,
            string camaraConfigurationName);

        void OnCameraItemNameChanged(
            Guid guidProject,
            string oldName,
            string newName);

        // Rename workspace & projects
        void RenameWorkspace(string strOldWorkspaceFullFileName, string strNewWorkspaceFileName, bool bRenameDirectory);
        void RenameProject(string strOldProjectFullFileName, string strNewProjectFileName, string strWorkspaceFullFileName, bool bRenameDirectory);

        void OpenObjectInComponentEditor(
            Guid guidProject,
            IntPtr objectPtr);

        // DEPLOY BY FTP

        void OnDeployByFTP_Message(
            string message);

        /// <summary>
        /// Reports the total file count, the count processed so far and the error count. Each is a
        /// separate int.
        /// </summary>
        void OnDeployByFTP_Progress(
            int countAllFiles,
            int countCurrentFiles,
            int countError);

        /// <summary>
        /// The only member in the FTP deployment group that returns a value.
        /// </summary>
        bool OnDeployByFTP_ShouldAbort();
	}
    #endregion

    #region Enum JVOpenResult
	/// <summary>
	/// ComVisible(false) keeps this enum out of the COM type library. Error is the only negative
	/// value and Succeeded is zero.
	/// </summary>
	[ComVisible(false)]
    public enum JVOpenResult
    {
        Error = -1,
        Succeeded = 0,
        Cancel = 1,
		Convert = 2,
    }
    #endregion
}
