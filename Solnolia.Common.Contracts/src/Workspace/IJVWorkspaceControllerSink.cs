/*
 * Callbacks from the workspace controller to its host. Most carry the project Guid first, pass
 * objects as raw IntPtr pointers, and deliver collections as untyped IEnumerator. Besides
 * notifications for opened documents, selection changes and added projects, IsViewDocked is the
 * one member that returns a value to the controller.
 */
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ResourceManagement;
using System;
using System.Collections;

namespace Solnolia.Common.Contracts.Workspace
{
    public interface IJVWorkspaceControllerSink
    {
        void OnDisplaySelected(Guid guidProject, string selecteDisplayName);
        void OnOpenDocument(Guid guidProject, string documentFile);
        void OnOpenTagDBFile(Guid guidProject, Guid guidTagDBItem);


        /// <summary>
        /// The platform arrives as a plain int id, and a flag says whether a new workspace is to be
        /// created.
        /// </summary>
        void OnAddNewProject(string projectFullFileName, string sDisplayTemplate, int platformId, bool bCreateNewWorkspace);

        /// <summary>
        /// The context enumerator identifies the object within the mask; the multi-selection
        /// callback below passes the selected objects instead.
        /// </summary>
        void OnObjectSelectionChanged(Guid guidProject, Guid guidMask, IEnumerator context);
        void OnEditObjectItem(Guid guidProject, Guid guidMask, IEnumerator context);

        void OnAddMacroToEvent(Guid guidProject, IntPtr objectPtr, IntPtr eventPtr);

        void OnLoadObjectPool(Guid guidProject, ViewUpdateHint hint);

        void OnShowDockingWindow( DockWndType dockWndType, bool bShow );

        void OnMouseOverObjectItem(Guid guidProject, IntPtr objectPtr);

        void OnShowResourceIdUsage(Guid guidProject, Guid guidResource, string resourceNamspaceAndId, IEnumerator objectPoolItems);

        void OnRefreshResourceGrid(Guid guidProject, Guid guidResource);

        void OnRefreshMacroEditors(IntPtr macroPtr);

        bool IsViewDocked( ViewType vt );

        /// <summary>
        /// The hardware is identified both by name and by Guid, and its references arrive as an
        /// enumerator.
        /// </summary>
        void OnShowHardwareVariableReferences(string hardwareName, Guid guidHardware, Guid guidProject, IEnumerator references);

        /// <summary>
        /// Mask, object, proxy and variable cross as four raw pointers, alongside the dynamic type
        /// and endpoint string.
        /// </summary>
        void OnAddDynamicToComponent(Guid guidProject, IntPtr MaskPtr, IntPtr ObjectPtr, IntPtr ProxyPtr, IntPtr VariablePtr, DynamicType dynType, string EndPoint);

        void OnFindObjectByName( IJVFindObjectByNameData findObjectByNameData);

        void OnDeploymentOptionsChanged( IDeploymentOptions options );

        /// <summary>
        /// The edited hotkeys come back as an XML string.
        /// </summary>
        void OnFinishedEditProjectHotkeys(Guid guidProject, string sXMLResult);

        void OnObjectMultiSelectionChanged( Guid guidProject, Guid guidMask, IEnumerator selectedObjects);
        /// <summary>
        /// Takes the new name before the old one, the reverse of
        /// IResourceManagerSink.OnRenameResourceNamespace.
        /// </summary>
        void OnFolderNameChanged(Guid guidProject, string sNewFolderName, string sOldFolderName);
    }
}
