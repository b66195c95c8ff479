using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
    /// <summary>
    /// Exposed to COM with a fixed GUID. Native clients use the member order as numeric values, so
    /// new members go at the end.
    /// </summary>
    [ComVisible(true)]
    [Guid("A079B873-0CB2-4805-9BBB-9F543DF3FFEE")]
    public enum ViewUpdateHint
    {
        /// <summary>
        /// Workspace was loaded
        /// </summary>
        [ComVisible(true)]
        WorkspaceLoaded,
        /// <summary>
        /// Workspace was closed
        /// </summary>
        [ComVisible(true)]
        WorkspaceClosed,
        /// <summary>
        /// Just rebuild those nodes that need to be rebuild
        /// </summary>
        [ComVisible(true)]
        Refresh,
        /// <summary>
        /// Rebuild all children of a given node
        /// </summary>
        [ComVisible(true)]
        RefreshChildren,
        /// <summary>
        /// the whole caption text asssociated with the node needs to be rebuild.
        /// the node itself needs to stay the same.
        /// </summary>
        [ComVisible(true)]
        RefreshWholeCaption,

        WorkspaceOpened = WorkspaceLoaded,
        ProjectViewCreateNew = WorkspaceLoaded,
        CloseWorkspace = WorkspaceClosed,
        ReInitObjectNodes = RefreshChildren,
        ObjectRefreshChildren = RefreshChildren,
        Add = RefreshChildren,
        TreeViewItemInsert = RefreshChildren,
        Structure = RefreshChildren,
        UpdateProperties = RefreshWholeCaption,
        ObjectUpdateUI = RefreshWholeCaption,
        FORCE_NODE_TO_TEXT_UPDATE = RefreshWholeCaption,
        ItemChanged = RefreshWholeCaption,
        Modified = RefreshWholeCaption,

        /// <summary>
        /// The whole tree is built anew; the selected item is kept where it still exists.
        /// </summary>
        RedrawAll,
        UpdateExplorer = RedrawAll,
        UpdateComplete = RedrawAll,
        ProjectChanged = RedrawAll,
        ViewUpdateHint_Resource = RedrawAll,
        UPDATE_ALL = RedrawAll,
        ApplicationUpdate = RedrawAll,
        RebuildWorkspaceExplorer = RedrawAll,
        UpdateWorkspaceExplorer = RedrawAll,

        /// <summary>
        /// A value shown in the views changed.
        /// </summary>
        UpdateValue,
        UpdateStatusBar,
        Other
    };
}
