/*
 * Connects the workspace model singleton to its views over COM. The constructor records itself as
 * the static instance and subscribes to model events. The handlers that show UI first move onto
 * the workspace view's thread, then show dialogs or refresh views. Dropping a variable onto a
 * component goes through a helper, and for external data items through a one-shot event round
 * trip, before a dynamic is added through the COM sink. Context menus for tree nodes are adjusted
 * in two passes: the first hides commands the node's platform lacks, the second enables or
 * disables commands by item type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.COM;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Dialogs.FindObject;
using Solnolia.JVWorkspaceView.VariableView;
using Solnolia.JVWorkspaceView.WorkspaceView;
using Microsoft.Win32;
using TreeListView = Solnolia.Controls.UserControls.TreeListView;
using WorkspaceEventArgs = Solnolia.JVWorkspaceModel.WorkspaceEventArgs;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    /// <summary>
    /// Summary description for COMGate.
    /// </summary>
    [ComVisible(true)]
    [Guid("FE89E513-7C30-4126-844C-FDB9EC3E4961")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class JVWorkspaceController : ComObjectLoader, IJVWorkspaceControllerCOM, IJVWorkspaceController
    {
        /// <summary>
        /// Views registered with this controller; OnNeedItemUpdate sends a Guid refresh to each of
        /// them when the model reports a value update.
        /// </summary>
        readonly List<IJVView> _listViews;
        /// <summary>
        /// Find-by-name dialog; it may be null or already disposed, and CloseDialogs checks both
        /// before using it.
        /// </summary>
        DlgFindObjectByName _dlgFindObjectByName;
        /// <summary>
        /// Go-to-id dialog; it may be null or disposed. CloseDialogs also uses it first to decide
        /// which thread to close on.
        /// </summary>
        DlgGotoObjectId _dlgGotoObjectId;
        /// <summary>
        /// Every constructor call assigns this, so it holds the most recently created controller
        /// and stays null until one exists.
        /// </summary>
        static JVWorkspaceController _instance;

        #region Shell

        /// <summary>
        /// Win32 call that performs a verb such as "open" on a file with parameters and a working
        /// directory; the last argument chooses how the window is shown.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern IntPtr ShellExecute(IntPtr hwnd, String lpOperation, String lpFile, String lpParameters, String lpDirectory, ShowCommands nShowCmd);

        /// <summary>
        /// Frees a GDI handle, such as an HBITMAP returned by Bitmap.GetHbitmap; the handle must
        /// not be used afterwards.
        /// </summary>
        [DllImport("GDI32.dll")]
        public static extern bool DeleteObject(IntPtr objectHandle);

        public static JVWorkspaceController Instance => _instance;

        #endregion

        readonly Dictionary<Guid, DateTime> _dictShowCompatibilityInfoHistory = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// Creates the com gate.
        /// </summary>
        public JVWorkspaceController()
        {

            // init window list
            _listViews = new List<IJVView>();

            // Instance returns this controller from here on; a later construction replaces it.
            _instance = this;
            // The handlers are attached to the model singleton, so they run for events raised by
            // any code using that model, possibly off the UI thread; the handlers that show UI
            // check InvokeRequired for that reason.
            JVWorkspaceModel.Model.Instance.OnCloseWorkspace += OnCloseWorkspace;
            JVWorkspaceModel.Model.Instance.OnNeedItemUpdate += OnNeedItemUpdate;
            JVWorkspaceModel.Model.Instance.OnGetIcon += OnGetTreeViewIcon;
            JVWorkspaceModel.Model.Instance.OnShowNotExistingFiles += OnShowNotExistingFiles;
            JVWorkspaceModel.Model.Instance.OnAddVariableToComponent += OnAddVariableToComponent;

        }

        /// <summary>
        /// Triggers the Filter Helper on drag & drop a variable to a dynamic
        /// </summary>
        protected void OnAddVariableToComponent(object sender, WorkspaceEventArgs.AddVariableToComponentEventArgs e)
        {
            // Nothing happens when the workspace view is missing or disposed; the view also serves
            // as the marshaling target and as the owner of the dialog.
            if (!(GetView(ViewType.WorkspaceView) is JVWorkspaceView.WorkspaceView.JVWorkspaceView theView) || theView.IsDisposed)
            {
                return;
            }

            // BeginInvoke reposts this same handler with the same arguments to the view's thread
            // and returns at once, so the raising thread never waits on the dialog.
            if (theView.InvokeRequired)
            {
                theView.BeginInvoke((Action<object, WorkspaceEventArgs.AddVariableToComponentEventArgs>)OnAddVariableToComponent, new object[] { sender, e });
                return;
            }

            var varDndHelper = new VariableDnDHelper(e.XMLData);

            // no need to show the dialog as user has a visual feedback if the variable is domain conform
            if ((varDndHelper.IsGridObject && varDndHelper.IsGridCompatibleVariable)
                || (varDndHelper.IsXyGraphObject && varDndHelper.IsXyGraphCompatibleVariable)
                || varDndHelper.IsArray)
            {
                varDndHelper.SelectDynamic = DynamicType.Data;
            }
            else
            {
                // Any other drop asks the user which dynamic to create; cancelling the dialog ends
                // the drop with nothing added.
                var dlg = new Solnolia.Controls.Dialogs.DlgAddVariableToComponent(varDndHelper);

                if (dlg.ShowDialog(theView) != DialogResult.OK)
                {
                    return;
                }

                varDndHelper.SelectDynamic = dlg.Selection;
            }

            // Reached with None only when the dialog returned OK without a selection; in that case
            // no dynamic is added.
            if (varDndHelper.SelectDynamic == DynamicType.None)
            {
                return;
            }

            // add component, create variable?
            // check variable endpoint and show filter dialog?
            if (varDndHelper.IsFromTagDb || varDndHelper.IsFromOpcUa)
            {
                // The handler is attached before the data is handed over, so it catches the event
                // even if the variable view raises it during the call below; the drop then
                // finishes in OnVariableAddedFromExternalDataItem.
                Solnolia.JVWorkspaceModel.Model.Instance.OnVariableAddedFromExternalDataItems += OnVariableAddedFromExternalDataItem;
                varDndHelper.SilentMode = true;
                JVWorkspaceView.VariableView.VariablenController.Instance.View.ComSink.OnDropFromExternalDataItems(varDndHelper.ProjectGuid, varDndHelper.XmlData);
            }
            else
            {
                // Other variables skip the variable view and go straight to the COM sink.
                AddDynamicToComponent(varDndHelper);
            }
        }
        
        protected void OnVariableAddedFromExternalDataItem(object sender, WorkspaceEventArgs.AddVariableToComponentEventArgs e)
        {
            // Detaching first makes the handler one-shot, so each subscription made in
            // OnAddVariableToComponent finishes at most one drop. The dynamic is then built from a
            // new helper parsed from the event's XML, not from the helper of the original drop.
            Solnolia.JVWorkspaceModel.Model.Instance.OnVariableAddedFromExternalDataItems -= OnVariableAddedFromExternalDataItem;
            AddDynamicToComponent(new VariableDnDHelper(e.XMLData));
        }

        protected void AddDynamicToComponent(VariableDnDHelper varDndHelper)
        {
            // When ComSink is null the add is skipped without any message.
            if (ComSink != null)
            {
                ComSink.OnAddDynamicToComponent(varDndHelper.ProjectGuid, varDndHelper.MaskPtr, varDndHelper.ObjectPtr, varDndHelper.ProxyPtr, varDndHelper.VariablePtr, varDndHelper.SelectDynamic, varDndHelper.VariableEndpoint);
            }
        }

        protected void OnShowNotExistingFiles(object sender, EventArgs e)
        {
            if (!(GetView(ViewType.WorkspaceView) is JVWorkspaceView.WorkspaceView.JVWorkspaceView theView) || theView.IsDisposed)
            {
                return;
            }

            if (theView.InvokeRequired)
            {
                theView.BeginInvoke((Action<object, EventArgs>)OnShowNotExistingFiles, new object[] { sender, e });
                return;
            }

            // The Error dock window opens before the modal warning, so the details the message
            // points to are already on screen when the user reads it.
            ShowDockWnd(DockWndType.Error, true);

            MessageBox.Show(theView, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_OnShowNotExistingFiles_Some_file_s__couldn_t_be_loaded__For_more_details_have_a_look_at_the_Messages_window, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

        }

        /// <summary>
        /// Called when [get tree view icon].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private Image OnGetTreeViewIcon(object sender, WorkspaceEventArgs.WorkspaceItemEventArgs e)
        {
            // The icon comes straight from TreeViewIconMgr for the model's item; no thread check
            // is made on this path.
            return TreeViewIconMgr.GetIcon(e.Item);
        }

        /// <summary>
        /// Called when [need item update].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected void OnNeedItemUpdate(object sender, WorkspaceEventArgs.WorkspaceItemEventArgs e)
        {
            // Value updates for workspace items go to every registered view as a Guid refresh. Any
            // other hint, and a value update for an item not derived from JVWorkspaceItemBase,
            // falls through to a full UpdateItem.
            if (e.Hint == ViewUpdateHint.UpdateValue)
            {
                if (e.Item is JVWorkspaceItemBase item)
                {
                    foreach (var theView in _listViews)
                    {
                        theView.RefreshObject2(item.Guid, e.Hint);
                    }
                    return;
                }
            }

            UpdateItem(e.Item);
        }

        /// <summary>
        /// Called when [close workspace].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void OnCloseWorkspace(object sender, WorkspaceEventArgs.WorkspaceCloseEventArgs e)
        {
            // Views get the CloseWorkspace hint first, and then the find and go-to dialogs are
            // closed.
            UpdateViews(ViewUpdateHint.CloseWorkspace);
            CloseDialogs();
        }

        protected void CloseDialogs()
        {
            // Whichever dialog is still alive is used only to test the thread; with neither alive
            // there is nothing to close, and the method returns.
            Control genericControl;
            if (_dlgGotoObjectId != null && !_dlgGotoObjectId.IsDisposed)
            {
                genericControl = _dlgGotoObjectId;
            }
            else if (_dlgFindObjectByName != null && !_dlgFindObjectByName.IsDisposed)
            {
                genericControl = _dlgFindObjectByName;
            }
            else return;

            // handle the invoke required: only one of both dialogs will ever be an issue... It's enough to have one little call that gets everything closed
            if (genericControl.InvokeRequired)
            {
                // The repost runs the whole method again on the dialog's thread, so the alive
                // checks are repeated there before anything is closed.
                genericControl.BeginInvoke((Action)CloseDialogs);
                return;
            }

            // let's close them
            if (_dlgGotoObjectId != null && !_dlgGotoObjectId.IsDisposed)
            {
                _dlgGotoObjectId.Close();
            }
            if (_dlgFindObjectByName != null && !_dlgFindObjectByName.IsDisposed)
            {
                _dlgFindObjectByName.Close();
            }
        }

        #region IJVWorkspaceControllerCOM Members

        /// <summary>
        /// Typed view of _comSink, cast with as: it is null when _comSink is unset or doesn't
        /// implement IJVWorkspaceControllerSinkCOM.
        /// </summary>
        public IJVWorkspaceControllerSinkCOM ComSink => _comSink as IJVWorkspaceControllerSinkCOM;

        #endregion

        #region context menu

        /// <summary>
        /// Sets visibility first, then enable state by item type. The exact GetType checks mean
        /// subclasses of those item types fall through to later checks, while display items match
        /// by is.
        /// </summary>
        public void AdjustContextMenu(ContextMenuStrip menu, TreeListView.Tree.TreeNodeAdv node)
        {
            if (menu == null || node == null || node.Tag == null)
            {
                return;
            }

            // Runs before the JVItemBase check, so nodes tagged with other types still get
            // platform-based visibility.
            HideUnsupportedCommands(menu, node);

            if (!(node.Tag is JVItemBase theItem))
            {
                return;
            }

            // AddEvent is set for every JVItemBase, including the kinds that return right after.
            SetToolStripItemEnabled(menu, "AddEvent", JVWorkspaceModel.Model.Instance.ItemCanAddEvents(theItem));

            // extra handling for window
            if (theItem.GetType() == typeof(JVWorkspaceItem) || theItem.GetType() == typeof(JVProjectItem)
                || theItem.GetType() == typeof(JVVisuFolderItem))
            {
                // Workspace, project and visualization folder items need nothing beyond AddEvent.
                return;
            }

            // extra handling for files
            if (theItem.GetType() == typeof(JVFileItem))
            {
                AdjustContextMenu_JVFileItem(menu, node);
                return;
            }

            // adjust display items
            if (theItem is JVDisplayItem displayItem)
            {
                // A display whose parent isn't a JVDisplayListItem keeps its menu as it is.
                var theList = theItem.Parent as JVDisplayListItem;
                if (theList == null)
                {
                    return;
                }

                var isActiveDisplay = theList.ActiveDisplay == theItem;
                var isExtendedDisplay = theList.ExtendedDisplay == theItem;
                // The reserved displays can't be made active or extended again, nor deleted. For
                // example, with display A active and B extended, all three commands are off for A
                // and B and on for any third display.
                var isReservedDisplay = isActiveDisplay || isExtendedDisplay;

                SetToolStripItemEnabled(menu, "SetActiveDisplay", !isReservedDisplay);
                SetToolStripItemEnabled(menu, "SetExtendedDisplay", !isReservedDisplay);
                SetToolStripItemEnabled(menu, "DeleteDisplay", !isReservedDisplay);

                return;
            }

            // adjust hardware
            if (theItem.GetType() == typeof(JVHardwareItem))
            {
                return;
            }

            // adjust object item
            if (theItem.GetType() == typeof(JVObjectItem))
            {
                if (node.Tag is JVObjectItem objectItem)
                {
                    // check list
                    var objectList = objectItem.Parent as JVWorkspaceItemBase;
                    // An object inside a group is judged by the group's parent. Object, then
                    // group, then mask enables RemoveObject; an object whose parent, after
                    // skipping one group, isn't a mask (for example, one nested two groups deep)
                    // gets it disabled.
                    if (objectList != null && objectList.ItemType == WorkspaceItemType.ObjectGroup)
                    {
                        objectList = objectList.Parent as JVWorkspaceItemBase;
                    }
                    var isInMask = objectList != null && objectList.ItemType == WorkspaceItemType.Mask;
                    SetToolStripItemEnabled(menu, "RemoveObject", isInMask);
                }

                return;
            }

            // adjust TagDB item
            // no adjustment needed

            if (theItem.GetType() == typeof(JVLanguagesFolderItem))
            {
                // Deleting a language is offered only when the folder holds at least one language
                // item.
                SetToolStripItemEnabled(menu, "DeleteResourceLanguage", theItem.Items.Count > 0);
                return;
            }

            if (theItem.GetType() == typeof(JVLanguageItem) && theItem is JVLanguageItem language)
            {
                // This flag is true when the language is not the active one, so
                // the command is offered only for non-active languages. The names are compared
                // with a case-sensitive ordinal Equals.
                var isInactive = !language.ResourceLanguage.Name.Equals(language.Project.ActiveResourceLanguage.Name);
                SetToolStripItemEnabled(menu, "SetAsActiveResourceLanguage", isInactive);
                return;
            }
            
            if (theItem.GetType() == typeof(JVOpcUaEndpointListItem) && theItem is JVOpcUaEndpointListItem endpointListItem)
            {
                // This is the last type check, so no return is needed after it.
                SetToolStripItemEnabled(menu, "AddOpcUaConnection", endpointListItem.IsEnabledByPlatform);
            }
        }

        /// <summary>
        /// Searches only the top-level items and stops at the first one whose Tag text equals tag.
        /// Items in submenus, and tags that no item carries, are left untouched.
        /// </summary>
        private void SetToolStripItemEnabled(ContextMenuStrip menu, string tag, bool enabled)
        {
            foreach (ToolStripItem menuItem in menu.Items)
            {
                if (menuItem.Tag != null && menuItem.Tag.ToString() == tag)
                {
                    menuItem.Enabled = enabled;
                    return;
                }
            }
        }

        /// <summary>
        /// The platform flags come from the node's project. With no project found they stay at JVER
        /// on, ISO off and STX off, with no template.
        /// </summary>
        internal void HideUnsupportedCommands(ContextMenuStrip contextMenuCleaned, TreeListView.Tree.TreeNodeAdv node)
        {
            if (contextMenuCleaned == null)
            {
                return;
            }
            bool isJVERPlatform = true, isISOPlatform = false, isSelxSTXPlatform = false;
            JVPlatformTemplate feature = null;

            // The JVObjectItem branch is tried only when the tag isn't a JVWorkspaceItemBase.
            if (node.Tag is JVWorkspaceItemBase)
            {
                var project = ((JVWorkspaceItemBase)node.Tag).Project;
                if (project != null)
                {
                    isJVERPlatform = PlatformIdentification.IsJVERPlatform(project.Platform, false);
                    isISOPlatform = PlatformIdentification.IsISOPlatform(project.Platform, true);
                    isSelxSTXPlatform = PlatformIdentification.IsSTXJVERPlatform(project.Platform, false);
                    feature = JVPlatformMgr.GetPlatformTemplate(project.Platform);
                }
            }
            else if (node.Tag is JVObjectItem item)
            {
                var project = item.Project;
                if (project != null)
                {
                    isJVERPlatform = PlatformIdentification.IsJVERPlatform(project.Platform, false);
                    isISOPlatform = PlatformIdentification.IsISOPlatform(project.Platform, true);
                    isSelxSTXPlatform = PlatformIdentification.IsSTXJVERPlatform(project.Platform, false);
                    feature = JVPlatformMgr.GetPlatformTemplate(project.Platform);
                }
            }

            // if isISODesigner or not non-JVER, isn't relevant
            if (JVEnvironment.IsISODesigner)
            {
                // In the ISO designer the JVER-only commands are hidden whatever the project is.
                isJVERPlatform = false;
            }

            // Every top-level entry has Visible set, and entries not listed get true, so nothing
            // hidden for an earlier node on the same menu stays hidden.
            foreach (ToolStripItem entry in contextMenuCleaned.Items)
            {
                var label = entry.Tag as string;
                // AddController, SetActiveCommService should be hidden if it's not a jvER project
                if (label == "AddController" || label == "DeleteController" || label == "SetActiveCommService" || label == "AddCommService")
                {
                    entry.Visible = isJVERPlatform;
                    if (isSelxSTXPlatform && label == "AddCommService")
                    {
                        // never allowed for these projects
                        entry.Visible = false;
                    }
                }
                // AddTagDB should be hidden if it isn't support by feature
                else if (label == "AddTagDB" || label == "Project.AddTagDB")
                {
                    // Both features are looked up in the platform template; with no template the
                    // entry is hidden.
                    entry.Visible = feature != null && feature.IsEnabled("ProjectMgr/Feature[@Name='AddTagDBFile']");
                }
                // AddFolder should be hidden if it isn't support by feature
                else if (label == "AddFolder")
                {
                    entry.Visible = feature != null && feature.IsEnabled("ProjectMgr/Feature[@Name='AddFolder']");
                }
                // AddMacro/RemoveMacro should be hidden if it isn't a ISO platform
                else if (label == "AddMacro")
                {
                    entry.Visible = isISOPlatform;
                }
                // RemoveMacro should be hidden if it isn't a ISO platform
                else if (label == "RemoveMacro")
                {
                    if (!isISOPlatform)
                    {
                        entry.Visible = false;
                    }
                    else
                    {
                        entry.Visible = true;
                        // The node's tag is used here as a JVItemBase, and only its Parent is
                        // checked.
                        var item = node.Tag as JVItemBase;

                        if (item.Parent is JVObjectItem)
                        {
                            var objectListItem = item.Parent as JVObjectItem;
                            // Fewer than two child objects under the parent hides RemoveMacro: one
                            // child means hidden, two means shown.
                            if (Solnolia.JVWorkspaceModel.Model.Instance.GetChildObjects(objectListItem.NativeObjectPoolItem).Count < 2)
                            {
                                entry.Visible = false;
                            }

                        }
                    }
                }
                else
                {
                    entry.Visible = true;
                }
            }
        }

        /// <summary>
        /// Each case changes only the commands it names; file items of other types leave the menu
        /// untouched.
        /// </summary>
        private void AdjustContextMenu_JVFileItem(ContextMenuStrip menu, TreeListView.Tree.TreeNodeAdv node)
        {
            if (menu == null || node == null || node.Tag == null)
            {
                return;
            }

            if (node.Tag is JVFileItem jvFileItem)
            {
                // enable disable delete item
                switch (jvFileItem.ItemType)
                {
                    case WorkspaceItemType.Mask:
                        // set disabled for start page
                        var isStartPage = jvFileItem.IsStartPage;
                        foreach (ToolStripItem menuItem in menu.Items)
                        {
                            if (menuItem.Tag != null)
                            {
                                if (menuItem.Tag.ToString() == "SetActiveMask")
                                {
                                    // The entry is disabled before the check, so a refusing or
                                    // throwing IsAllowedAsStartPage leaves it off. It is enabled
                                    // only when the mask is allowed and isn't already the start
                                    // page.
                                    menuItem.Enabled = false;
                                    try
                                    {
                                        if (Model.Instance.IsAllowedAsStartPage(jvFileItem))
                                        {
                                            menuItem.Enabled = !isStartPage;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else if (menuItem.Tag.ToString() == "SetActiveExtendedMask")
                                {
                                    // Same rule as SetActiveMask, but tested against
                                    // IsStartPageExtended.
                                    menuItem.Enabled = false;
                                    try
                                    {
                                        if (Model.Instance.IsAllowedAsStartPage(jvFileItem))
                                        {
                                            menuItem.Enabled = !jvFileItem.IsStartPageExtended;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                else if (menuItem.Tag.ToString() == "Delete")
                                {
                                    // Base rule: only the start page of a project that needs a
                                    // working set is undeletable. A start page with
                                    // NeedsWorkingSet true gets Delete off; with false, on.
                                    menuItem.Enabled = !(isStartPage) || !jvFileItem.Project.NeedsWorkingSet;

                                    // disable delete items of project window masks and systext/visuresource files
                                    var platformTemplate = JVPlatformMgr.GetPlatformTemplate(jvFileItem.PlatformType);
                                    // The platform template can override the base rule for mask
                                    // types that must exist. Working masks then follow
                                    // NeedsWorkingSet whether or not they are the start page, and
                                    // all other must-exist masks are never deletable.
                                    if (platformTemplate != null && platformTemplate.TryGetMaskInfo(jvFileItem.MaskType, out var maskInfo) == true && maskInfo.MustExist == true)
                                    {
                                        // not for working sets (the detour path for working set masks has a .jvm... extension)
                                        if (jvFileItem.MaskType == MaskType.Working)
                                        {
                                            menuItem.Enabled = !jvFileItem.Project.NeedsWorkingSet;
                                        }
                                        else
                                        {
                                            menuItem.Enabled = false;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case WorkspaceItemType.Folder:
                        // The folder is checked on disk each time the menu opens, so its contents
                        // at that moment decide.
                        if (Directory.Exists(jvFileItem.ItemPath))
                        {
                            var dirInfo = new DirectoryInfo(jvFileItem.ItemPath);
                            // A folder counts as empty only with no files and no subdirectories;
                            // Delete is enabled only then, and otherwise the tooltip explains why.
                            var directoryEmpty = (dirInfo.GetFiles().Length < 1 && dirInfo.GetDirectories().Length < 1);

                            foreach (ToolStripItem menuItem in menu.Items)
                            {
                                if (menuItem.Tag != null && menuItem.Tag.ToString() == "Delete")
                                {
                                    menuItem.Enabled = directoryEmpty;
                                    menuItem.ToolTipText = !directoryEmpty ? Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AdjustContextMenu_JVFileItem_Cannot_delete__because_the_folder_is_not_empty_ : string.Empty;
                                }
                            }
                        }
                        else
                        {   // if it doesn't exist (lagacy workspaces) it can be deleted
                            foreach (ToolStripItem menuItem in menu.Items)
                            {
                                if (menuItem.Tag != null && menuItem.Tag.ToString() == "Delete")
                                {
                                    menuItem.Enabled = true;
                                    // Clearing the tooltip keeps an earlier "not empty" message
                                    // from lingering on the entry.
                                    menuItem.ToolTipText = string.Empty;
                                }
                            }
                        }
                        break;

                    case WorkspaceItemType.ResourceFile:
                        // set disabled for standard resources
                        var isReferenceResource = jvFileItem.IsStandardResource;
                        foreach (ToolStripItem menuItem in menu.Items)
                        {
                            if (menuItem.Tag != null && menuItem.Tag.ToString() == "Delete")
                            {
                                // Standard resources can't be deleted; all other resource files
                                // can.
                                menuItem.Enabled = !isReferenceResource;
                            }
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
