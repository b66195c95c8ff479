/*
 * Declares the callbacks through which workspace and project events, edits and queries reach their
 * handler. Projects and masks are identified by Guid, and native objects, events and proxies by
 * IntPtr. Results come back as bool returns or out parameters. Unlike the COM-facing contracts
 * next to it, this interface has no COM attributes, so it declares no fixed interface identity for
 * COM.
 */
using Solnolia.Common.Contracts.Enum;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solnolia.Common.Contracts.Workspace
{
    public interface IJVWorkspaceModelSink
    {
        /// <summary>
        /// Implementations must assign both out values on every return path, because C# requires
        /// out parameters to be set before the method returns.
        /// </summary>
        void GetNewMaskInfo(Guid guidProject, MaskType maskType, out string sNewMaskName, out int nNewMaskObjectID);
        void OnProjectModifiedChanged(Guid guidProject, bool bModifiedFlag);
        void OnAfterOpenWorkspace(string sWorkspacePath, bool bForceRefreshViews);
        void OnAfterCloseWorkspace();
        bool OnCreateNewObjectPool(Guid guidProject, string serviceID_RelativePath, string newDisplayName);
        bool OnCreateNewMaskFile(Guid guidProject, string fullFileName, MaskType maskType, string objectName, int objectID, Guid newMaskGuid, JVDisplayType displayType);
        void OnCreateNewDocument(Guid guidProject, string documentFile);
        bool OnSaveObjectPoolAndMasks(Guid guidProject, bool silent);
        bool OnActiveMaskChanged(Guid guidProject, Guid guidActiveMask);
        bool OnActiveExtendedMaskChanged(Guid guidProject, Guid guidActiveMask);
        void OnActiveProjectChanged(Guid guidActiveProject);
        void OnDrawBoundaryLinesInwardsChanged(Guid guidProject, bool newValue);
        void OnBuildAllProjects();
        void OnCompile(Guid guidProject);
        void OnDeploy(Guid guidProject);
        void OnImportISOObjectPool(Guid guidProject, string isoObjectpoolFullFileName, bool renumberObjectsAfterImport);
        void OnRemoveObjectPool(Guid guidProject, bool bRemoveFromDisk);
        void OnCloseDocument(string filePath);
        void OnRemoveMaskFromPool(Guid guidProject, string maskFileName);
        /// <summary>
        /// Native objects, events and parent proxies are passed as raw IntPtr values. The interface
        /// states no ownership or release rule for these pointers, so a handler cannot tell from
        /// here whether it may keep them after the call.
        /// </summary>
        void OnRemoveEventFromObjectItem(Guid guidProject, IntPtr objectPrt, IntPtr eventPtr);
        void OnRemoveEventFromMaskItem(Guid guidProject, Guid guidMask, IntPtr eventPtr);
        bool OnRemoveMacroFromEvent(Guid guidProject, IntPtr objectPtr, IntPtr eventPtr, int macroIdx);
        bool OnRemoveObjectFromParentItem(IntPtr parentPtr, IntPtr proxyPtr);
        void GetDragDropInfoXML(Guid guidProject, IntPtr objectPtr, out string dragDropXml, out int bitmapHandle);
        /// <summary>
        /// The multi-object variant takes a non-generic IEnumerator, so each item arrives as object
        /// and the implementation has to cast it. An enumerator can be walked forward only once
        /// unless it is reset.
        /// </summary>
        void GetMultiDragDropInfoXML(Guid guidProject, IEnumerator objects, out string strDragDropXML, out int lBitmapHandle);
        void GetCompEditorBackgroundSettings(out uint colorForeground, out uint colorBackground, out int gridWidth, out int gridHeight);
        IntPtr GetTooltipRawImage(Guid guidProject, IntPtr objectPtr);
        IntPtr GetMetafileHandleForObject(Guid guidProject, IntPtr objectPtr, IntPtr rowBackgroundColor);
        void UpdateResources(Guid guidProject);
        /// <summary>
        /// The validation, naming and ID members share one shape: a bool result together with an
        /// out errorMessage. The message must be assigned even when the call succeeds, because out
        /// parameters have no default value.
        /// </summary>
        bool IsValidObjectName(Guid guidProject, IntPtr objectPtr, string newObjectName, out string errorMessage);
        bool SetObjectName(Guid guidProject, IntPtr objectPtr, string newObjectName, out string errorMessage);
        bool SetObjectID(Guid guidProject, IntPtr objectPtr, uint newObjectID, out string errorMessage);
        bool SetMaskName(Guid guidProject, Guid guidMask, string newObjectName, out string errorMessage);
        bool SetMaskID(Guid guidProject, Guid guidMask, uint newObjectID, out string errorMessage);
        void OnFileMoved(Guid projectGuid, string sourceFilePath, string targetFilePath);
        void NewDisplayAdded(Guid guidProject, string serviceID_RelativePath, string newDisplayName, JVDisplayType displayType);
        void SetActiveDisplay(Guid guidProject, string activeDisplayName);
        void SetExtendedDisplay(Guid guidProject, string activeDisplayName);
        void DeleteDisplay(Guid guidProject, string deletedDisplayName);
        void SaveDisplays(Guid guidProject);
        bool SetDisplayName(Guid guidProject, string oldName, string newName, out string errorMessage);
        /// <summary>
        /// The new index places an item within its parent's order, but the interface sets no range
        /// for it, so bounds checks fall to the implementation.
        /// </summary>
        bool ChangeObjectZOrder(Guid guiProject, IntPtr proxyPtr, int newZOrderIdx);
        /// <summary>
        /// The source and the target are each given as a holder, an event and an index. A macro can
        /// therefore move between two different events as well as within one, for example from
        /// position 2 of one event to position 0 of another.
        /// </summary>
        bool ChangeMacroOrder(Guid guidProject, IntPtr oldEventHolderPtr, IntPtr oldEventPtr, int oldMacroIdx, IntPtr newEventHolderPtr, IntPtr newEventPtr, int newMacroIdx);
        void AddLibMgrControl(Guid guidProject, Guid guidMask, string controlXml, int newZOrderIdx);
        string AddLibMgrMaskToFolder(Guid guidProject, Guid guidMask, string folderPath, string controlXml);
        void AddNewVariable(Guid guidProject, JVSVarType varType, bool bSelectIntoPropGrid);
        bool IsCopyImagesToLocalProjectEnabled(out string localPath);
        bool DoesEventExists(Guid guidProject, IntPtr eventHolder, string eventName);
        string GetUserLanguagesTemplateDefaultLoaction();
        void ReferencedObjectForAlarmChanged(Guid guidProject, IntPtr addedObjectPoolItemPtr, IntPtr removedObjectPoolItemPtr);
        void WriteToDeploymentMessageWindow(string newLine);
        void WriteToBuildMessageWindow(string newLine);
        void AlarmColumnHeaderFontChanged(Guid guidProject, IntPtr changedColumnHeaderFont);
        void ScrollbarSizeInPercentChanged(Guid guidProject, int scrollbarSizeInPercent, int scrollbarArrowSizeInPercent);
        bool IsCameraItemInUse(Guid guidProject, string camaraConfigurationName);
        void OnCameraItemNameChanged(Guid guidProject, string oldName, string newName);
        /// <summary>
        /// bRenameDirectory decides whether the containing folder is renamed together with the
        /// file. The project variant also receives the workspace file name.
        /// </summary>
        void RenameWorkspace(string strOldWorkspaceFullFileName, string strNewWorkspaceFileName, bool bRenameDirectory);
        void RenameProject(string strOldProjectFullFileName, string strNewProjectFileName, string strWorkspaceFullFileName, bool bRenameDirectory);
        void OpenObjectInComponentEditor(Guid guidProject, IntPtr objectPtr);

        /// <summary>
        /// The three FTP deployment members form a reporting channel: text messages, progress given
        /// as a total, current and error file count (for example 10, 4 and 1), and a bool query
        /// whose answer the deploying code can read to stop early.
        /// </summary>
        void OnDeployByFTP_Message(string message);
        void OnDeployByFTP_Progress(int countAllFiles, int countCurrentFiles, int countError);
        bool OnDeployByFTP_ShouldAbort();
    }
}
