/*
 * Handles the workspace tree's commands for displays, bookmarks, OPC-UA endpoints, renaming,
 * folder moves and FTP deployment. Most actions take the view and the selected item, and return
 * silently when the item is not of the expected kind or its project and hardware chain is
 * incomplete. Otherwise they ask the user through dialogs, change the shared Model.Instance, and
 * then refresh the view or notify the COM host through ComSink or Model.Instance.ComSink. Renaming
 * a folder runs in a fixed order: move the directory on disk, rewrite the stored paths of the
 * subtree, save the project, then tell the host.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraVerticalGrid;
using Solnolia.Common.Components.FtpClient;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.COM;
using Solnolia.Common.DataTypes.JetViewSystem.SystemStressFlag;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Dialogs.ButtonHotKeys;
using Solnolia.Controls.Dialogs.DeviceUpdater;
using Solnolia.Controls.UserControls;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.WinFormsDialog;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Dialogs;
using Solnolia.JVWorkspaceView.WorkspaceView;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    public partial class JVWorkspaceController : ComObjectLoader, IJVWorkspaceControllerCOM
    {
        #region Events

        /// <summary>
        /// Add a new display to the workspace. Open a dialog to enter a name and display dimensions
        /// </summary>
        /// <param name="view">The view should connect with this action</param>
        /// <param name="item">Selected item</param>
        private void AddDisplay(IJVView view, JVItemBase item)
        {
            // The pattern match both filters and casts. A display is added to the project that
            // owns the selected item, so any workspace item with a project can start this action.
            if (!(item is JVWorkspaceItemBase workspaceItemBase))
                return;
            var projectItem = workspaceItemBase.Project;
            if (projectItem == null)
                return;
            // Both links must exist because the new display is attached to the hardware's display
            // list. A project without hardware gets no display and no message.
            if (projectItem.HardwareItem == null || projectItem.HardwareItem.DisplayListItem == null)
                return;
            
            var displayListItem = projectItem.HardwareItem.DisplayListItem;
            
            try
            {
                // Exist all other Displays
                List<string> displayNames = new List<string>();
                // Every existing display name is handed to the dialog together with the project's
                // platform.
                foreach (JVItemBase displayItem in displayListItem.Items)
                    displayNames.Add(displayItem.Name);

                // The dialog is created before the try body shows it, so a failure while building
                // it is also caught and reported below.
                var dlgAddDisplay = new DlgAddNewHardwareDisplay(displayNames, projectItem.Platform);
                
                // New Display
                var result = dlgAddDisplay.ShowDialog(view as UserControl);
                
                // The model changes only when the dialog closes with OK and TryGetNewDisplay
                // yields a name, template and type. A cancel or a failed TryGetNewDisplay leaves
                // everything as it was.
                if (result == DialogResult.OK && dlgAddDisplay.TryGetNewDisplay(out var name, out var jVDisplayTemplate, out var displayType))
                {
                    // When the stress flag is set, 100 extra displays named test_d0 through
                    // test_d99 are added before the requested one, using the same template. They
                    // keep the dialog's display type because the override to Main below runs after
                    // this loop.
                    if (new JVSystemStressFlag().GetStressFlag())
                    {
                        for (int i = 0; i < 100; ++i)
                        {
                            // Formatting with the invariant culture keeps the generated names
                            // independent of the current culture.
                            string testName = "test_d" + i.ToString(CultureInfo.InvariantCulture);
                            // The created item is discarded, so the view is not told about these
                            // extra displays.
                            Model.Instance.AddNewDisplay(projectItem, jVDisplayTemplate, testName, displayType, out _);                            
                        }
                    }
                    
                    // On platforms that cannot show several displays, the type chosen in the
                    // dialog is dropped and the display is added as Main.
                    if (!PlatformIdentification.IsMultiDisplayPlatform(projectItem.PlatformType))
                        displayType = JVDisplayType.Main;
                    // Add Display
                    Model.Instance.AddNewDisplay(projectItem, jVDisplayTemplate, name, displayType, out var displayItem);
                    
                    // AddNewDisplay returns the created item through its out parameter. The view
                    // is told only when an item came back, but SelectItem receives the value
                    // either way.
                    if (displayItem != null)
                        view.OnItemAdded(displayItem);
                    SelectItem(displayItem);
                }
            }
            catch(Exception e)
            {
                // Any exception from the dialog or the model is shown with its message after a
                // line break and is not rethrown.
                MessageBox.Show(view, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddDisplay_Cannot_add_new_Display + Environment.NewLine + e.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddDisplay_Add_Display_Failed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Delete selected Display
        /// </summary>
        /// <param name="item"></param>
        private void DeleteDisplay(JVItemBase item)
        {
            // Only display items are handled; any other item makes this a no-op.
            var displayItem = item as JVDisplayItem;
            if (displayItem == null)
                return;

            // Only a Cancel result aborts; any other result continues with the delete. The display
            // name is appended to the resource text.
            if (DlgDontShowMeAgain.Show((IWin32Window)GetView(ViewType.Workspace), @"Delete display", Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteDisplay_Do_you_really_want_to_delete_the_selected_display, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteDisplay_Delete_Display + displayItem.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                return;
            }

            Model.Instance.DeleteDisplay(displayItem);

            // A full update is requested after removal instead of a single-item refresh.
            UpdateViews(ViewUpdateHint.UpdateComplete);
        }

        /// <summary>
        /// Set selected display as active (visible only on IPCe or local on PC) and raise OnDisplaySelected event
        /// </summary>
        /// <param name="view"></param>
        /// <param name="item"></param>
        private void SetActiveDisplay(IJVView view, JVItemBase item)
        {
            // Non-display items are ignored.
            if (!(item is JVDisplayItem displayItem))
                return;

            try
            {
                // The model change runs first, and the host is notified with the project Guid and
                // display name only if it succeeds.
                Model.Instance.SetActiveDisplay(displayItem);
                ComSink.OnDisplaySelected(displayItem.Project.Guid, displayItem.Name);
            }
            catch (Exception ex)
            {
                string displayText = "active display";
                // On failure, the trace text calls it "active display" by default and "Main" on
                // multi-display platforms. The error goes only to the trace, and the view is not
                // redrawn.
                if (PlatformIdentification.IsMultiDisplayPlatform(displayItem.Project.Platform))
                    displayText = JVDisplayType.Main.ToString();
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Cannot change the " + displayText + ": " + ex.Message);
                return;
            }

            // The view may be null, in which case only the model and the host are updated.
            view?.Redraw();
        }

        /// <summary>
        /// Set selected display as extended (visible only on IPCe or local on PC) and raise OnDisplaySelected event
        /// </summary>
        /// <param name="view"></param>
        /// <param name="item"></param>
        private void SetExtendedDisplay(IJVView view, JVItemBase item)
        {
            if (!(item is JVDisplayItem displayItem))
                return;

            try
            {
                // Follows the same order as SetActiveDisplay: model change first, then the same
                // OnDisplaySelected notification. A failure in either step is traced, and the
                // redraw is skipped.
                Model.Instance.SetExtendedDisplay(displayItem);
                ComSink.OnDisplaySelected(displayItem.Project.Guid, displayItem.Name);
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Cannot change the extended display " + ex.Message);
                return;
            }

            view?.Redraw();
        }

        /// <summary>
        /// Toggles bookmark at the currently focused row
        /// </summary>
        /// <param name="view"></param>
        private void BookmarkToggle(IJVView view)
        {
            // Bookmark commands apply only to the concrete workspace view. Any other view, or
            // null, makes the call a no-op.
            if (view is not JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView)
                return;
            // The bookmark state and the focused row are both kept by the view itself.
            workspaceView.OnBookmarkToggle();
        }

        /// <summary>
        /// Jump to next bookmark
        /// </summary>
        /// <param name="view"></param>
        private void BookmarkNext(IJVView view)
        {
            // Uses the same guard as BookmarkToggle, and the search for the next bookmark lives in
            // the view.
            if (view is not JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView)
                return;
            workspaceView.OnBookmarkNext();
        }

        /// <summary>
        /// Jump to previous bookmark
        /// </summary>
        /// <param name="view"></param>
        private void BookmarkPrevious(IJVView view)
        {
            // Uses the same guard, and moves backwards through the view's bookmarks.
            if (view is not JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView)
                return;
            workspaceView.OnBookmarkPrevious();
        }

        /// <summary>
        /// Remove all bookmarks from the grid
        /// </summary>
        /// <param name="view"></param>
        private void BookmarkClear(IJVView view)
        {
            // Uses the same guard, and clearing is done entirely by the view.
            if (view is not JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView)
                return;
            workspaceView.OnBookmarkClear();
        }

        /// <summary>
        /// Add OPC-UA-Connection item to a device and refresh the view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="item"></param>
        private void AddOpcUaConnection(IJVView view, JVItemBase item)
        {
            // The type check is repeated by the cast below. Items without a project return
            // silently.
            if (!(item is JVWorkspaceItemBase))
                return;
            var projectItem = ((JVWorkspaceItemBase)item).Project;
            if (projectItem == null)
                return;
            // The whole chain of project, hardware, data source list and endpoint list must be
            // present. If any link is missing, nothing happens and no message appears.
            if (projectItem.HardwareItem == null || projectItem.HardwareItem.DataSourceListItem == null || projectItem.HardwareItem.DataSourceListItem.OpcUaEndpointListItem == null)
                return;

            var opcUaEndpointList = projectItem.HardwareItem.DataSourceListItem.OpcUaEndpointListItem;
            
            try
            {
                // Existing OPC-UA-Connections
                List<JVOpcUaEndpointItem> opcUaConnectionItems = new List<JVOpcUaEndpointItem>();
                // Only JVOpcUaEndpointItem children are collected, so other child kinds in the
                // list are not passed to the dialog.
                foreach(JVItemBase opcUaConnectionItem in opcUaEndpointList.Items)
                {
                    if(opcUaConnectionItem is JVOpcUaEndpointItem)
                        opcUaConnectionItems.Add((JVOpcUaEndpointItem)opcUaConnectionItem);
                }

                // New OpcUaConnection
                var dlgAddOpcUaConnection = new DlgAddOpcUaConnection(opcUaConnectionItems);
                // Unlike the display dialog, this one is shown without an owner window.
                var result = dlgAddOpcUaConnection.ShowDialog();
                if (result != DialogResult.OK)
                    return;
            
                // The model builds the endpoint from the scope name, discovery URL and endpoint
                // entered in the dialog. The view is told about the new item before the project
                // node is refreshed.
                JVOpcUaEndpointItem opcUaConnectionItemNew = Model.Instance.AddOpcUaConnection(projectItem, dlgAddOpcUaConnection.ScopeName, dlgAddOpcUaConnection.DiscoveryUrl, dlgAddOpcUaConnection.Endpoint);
                view.OnItemAdded(opcUaConnectionItemNew);
                UpdateItem(projectItem);
            }
            catch (Exception ex)
            {
                // The exception message fills the {0} placeholder of the resource text.
                MessageBox.Show(view, string.Format(Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_OpcUaEndpoint_0, ex.Message), Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddController_Add_OpcUaEndpoint_Failed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Delete OPC-UA-Connection and refresh the view
        /// </summary>
        /// <param name="view"></param>
        /// <param name="item"></param>
        private void DeleteOpcUaConnection(IJVView view, JVItemBase item)
        {
            // Only endpoint items can be deleted here.
            var opcUaEndpointItem = item as JVOpcUaEndpointItem;
            if (opcUaEndpointItem == null)
                return;

            // Check if any variable uses the connection
            bool warningShown = true;
            // Whether any variables reference this endpoint decides which confirmation the user
            // sees.
            List<VariableItem> variableItems = opcUaEndpointItem.GetReferencedVariables();
            if (variableItems.Count > 0)
            {
                // When variables use the endpoint, a Yes/No box asks first, and No aborts before
                // anything is changed.
                if (MessageBox.Show(view, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteOpcUa_There_is_at_least_one_Variable__which_uses_this_connection__Do_You_want_to_delete_the_connection_anyway, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteOpcUa_Delete_Connection + opcUaEndpointItem.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                // After Yes, the flag is cleared so the second, don't-show-again confirmation is
                // skipped. Either way the user is asked exactly once.
                warningShown = false;
                foreach (VariableItem variableItem in variableItems)
                {
                    // Each referencing variable is detached by clearing its source hardware Guid
                    // and its TagDB flag. These changes happen before the model deletion and are
                    // not undone if that deletion throws.
                    variableItem.SourceHardwareGuid = Guid.Empty;
                    variableItem.SourceUseTagDBHardware = false;
                }
            }

            // Show messagebox for security
            if (warningShown && DlgDontShowMeAgain.Show((IWin32Window)view, "Delete OPC-UA Connection", Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteOpcUa_Do_you_really_want_to_delete_the_selected_Connection, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteOpcUa_Delete_Connection + opcUaEndpointItem.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                // Cancel on the second confirmation ends the action before the model is touched.
                return;
            }


            // The deletion and the view updates share one try block, so a model failure leaves the
            // view unchanged and shows an error naming the endpoint.
            try
            {
                Model.Instance.DeleteOpcUaConnection(opcUaEndpointItem);

                // The parent is read after the model deletion. If it is not an endpoint list, the
                // view, tree and property grid are left as they are.
                JVOpcUaEndpointListItem opcUaEndpointListItem = opcUaEndpointItem.Parent as JVOpcUaEndpointListItem;
                if (opcUaEndpointListItem != null)
                {
                    JVItemBase siblingItem = null;
                    // The first remaining endpoint is passed to the view as the sibling item. When
                    // the list is empty, null is passed instead.
                    if (opcUaEndpointListItem.Items.Count > 0)
                        siblingItem = opcUaEndpointListItem.Items[0];
                    view.OnItemRemoved(opcUaEndpointListItem, siblingItem);
                    UpdateItem(opcUaEndpointListItem);

                    // Clear PropertyGrid
                    JVPropertyGridControl propertyGrid = JVPropertyGridControl.InstanceOfMainFrameWithSink;
                    // The grid is emptied and hidden so it no longer holds the deleted endpoint
                    // object.
                    propertyGrid.PropGridSetObject(null);
                    propertyGrid.PropGridShow(false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(view, $"Cannot delete Controller '{opcUaEndpointItem.Name}':\n{ex.Message}", Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_DeleteController_Delete_Controller_Failed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rename item (Workspace)
        /// </summary>
        /// <param name="item"></param>
        private void RenameWorkspace(JVItemBase item)
        {
            // Only workspace items are handled.
            var workspaceItem = item as JVWorkspaceItem;
            if (workspaceItem == null)
                return;


            var newProject = false;
            var projectName = string.Empty;
            // The converter's dialog fills projectName and newProject through ref parameters. When
            // it returns false, the rename is dropped.
            var converter = new JVERProjectConverterDotNet.CJVERProjectConverter();
            
            if (!converter.ShowDlgRenameWorkspaceOrProject(workspaceItem.ItemPath, ref projectName, ref newProject))
                return;

            // The name is validated after the dialog, and the validator shows its own message box.
            // An invalid name ends the action.
            if (!NewProjectHelper.ValidateWorkspaceNameWithMessageBox(projectName))
                return;

            // Rename workspace in model and write it back to disk
            if (Model.Instance.ComSink != null)
                Model.Instance.ComSink.RenameWorkspace(workspaceItem.ItemPath, projectName, newProject);
        }

        /// <summary>
        /// Rename item (project)
        /// </summary>
        /// <param name="item"></param>
        private void RenameProject(JVItemBase item)
        {
            // Only project items are handled.
            var projectItem = item as JVProjectItem;
            if (projectItem == null)
                return;
            // The project must sit directly under a workspace, because the workspace path is
            // passed to the host.
            if (!(projectItem.Parent is JVWorkspaceItem workspaceItem))
                return;

            var createSubFolder = false;
            var projectName = string.Empty;
            var converter = new JVERProjectConverterDotNet.CJVERProjectConverter();
            // The same dialog as for workspaces is used, and its ref flag here means
            // createSubFolder.
            if (!converter.ShowDlgRenameWorkspaceOrProject(projectItem.ItemPath, ref projectName, ref createSubFolder))
                return;
            // Project names are validated against the project's platform type.
            if (!NewProjectHelper.ValidateProjectNameWithMessageBox(projectName, projectItem.PlatformType))
                return;

            // Rename project in model and write it back to disk
            if (Model.Instance.ComSink != null)
                Model.Instance.ComSink.RenameProject(projectItem.ItemPath, projectName, workspaceItem.ItemPath, createSubFolder);
        }

        /// <summary>
        /// Reloads the dialog configuration.
        /// </summary>
        public void ReloadDialogConfiguration()
        {
            // Delegates straight to the shared XML configuration's dialog section.
            Solnolia.Common.Components.Configuration.XmlConfig.Dialogs.Reload();
        }

        /// <summary>
        /// Shows the device updater modally, owned by the main view. The unmanaged sink pointer is
        /// handed to the dialog unchanged.
        /// </summary>
        public void UpdateDevice(IntPtr iUnknownSinkPtr)
        {
            var updater = new DlgDeviceUpdater(iUnknownSinkPtr);
            updater.ShowDialog((IWin32Window)GetView(ViewType.Main));
        }

        /// <summary>
        /// Open button-hotkey-editor for current project, which updates the cache after modifying
        /// </summary>
        /// <param name="guidProject"></param>
        public void EditProjectHotkeys(Guid guidProject)
        {
            // The result stays empty unless the dialog returns OK, so on cancel the host receives
            // an empty string.
            string result = "";

            var dialogEditProjectHotkeys = new DlgEditProjectHotkeys(guidProject);
            if (dialogEditProjectHotkeys.ShowDialog() == DialogResult.OK)
            {
                result = dialogEditProjectHotkeys.GetResult();
            }

            // The host is notified after both OK and cancel, but only when a sink exists.
            if (ComSink != null)
            {
                ComSink.OnFinishedEditProjectHotkeys(guidProject, result);
            }
        }

        /// <summary>
        /// Change the file name and refresh the folder path
        /// </summary>
        /// <param name="folderItem">the folder item</param>
        /// <param name="sNewFolderName">the new folder name (only file/folder name without path)</param>
        /// <returns></returns>
        public string ChangeFolderName(JVFileItem folderItem, string sNewFolderName)
        {
            // Returns the new folder name on success and an empty string in every failure case, so
            // callers must treat an empty string as failure. Only directory items are accepted.
            if (folderItem == null || folderItem.ItemType != WorkspaceItemType.Directory)
                return "";
            // The main workspace view serves as owner for all message boxes. Without a live view,
            // nothing is done and nothing is shown.
            var workspaceView = GetView(ViewType.Main) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
            if (workspaceView == null || workspaceView.IsDisposed)
                return "";

            // Names that are empty or consist only of whitespace are rejected.
            if (string.IsNullOrEmpty(sNewFolderName) || sNewFolderName.Trim().Length < 1)
            {
                MessageBox.Show(workspaceView, @"Rename Folder", @"Error: The new name ist not a valid!");
                return "";
            }

            // The invalid path characters are extended with the characters Windows forbids within
            // a single name, including both slashes. This keeps the new name from introducing a
            // subdirectory.
            var invalidParamChars = Path.GetInvalidPathChars().ToList();
            invalidParamChars.AddRange(new List<char> { '<', '>', ':', '"', '/', '|', '?', '*', '\\' });

            // Any of those characters anywhere in the name rejects it.
            if (sNewFolderName.IndexOfAny(invalidParamChars.ToArray()) >= 0)
            {
                MessageBox.Show(workspaceView, @"Rename Folder", @"Error: The new name contains invalid characters!");
                return "";
            }

            // The folder being renamed must still exist on disk.
            if (!Directory.Exists(folderItem.ItemPath))
            {
                MessageBox.Show(workspaceView, @"Rename Folder", @"Error: The folder doesn't exits!");
                return "";
            }

            // Forward slashes are normalized so the last backslash splits the parent path from the
            // folder name. For example, C:/Proj/Images becomes C:\Proj\Images with the split at
            // index 7. The new name Icons then yields C:\Proj\Icons.
            var sOldFolderPath = folderItem.ItemPath.Replace('/', '\\');
            var slashIndex = sOldFolderPath.LastIndexOf('\\');
            // A path without any separator cannot be split. It returns an empty string without a
            // message.
            if (slashIndex < 0)
                return "";

            var sNewFolderPath = sOldFolderPath.Substring(0, slashIndex + 1) + sNewFolderName;

            // The full new path is checked again, this time only against Path.GetInvalidPathChars,
            // so separators and the drive colon pass.
            if (!IsValidFileOrFolderName(sNewFolderPath))
            {
                MessageBox.Show(workspaceView, @"Rename Folder", @"Error: The new name is invalid!");
                return "";
            }

            // An existing target is refused beforehand; Directory.Move would throw on it.
            if (Directory.Exists(sNewFolderPath))
            {
                MessageBox.Show(workspaceView, @"Rename Folder", @"Error: A folder with that name exits already!");
                return "";
            }

            try
            {
                // The move happens on disk first. The item's path and name change only after the
                // directory is confirmed at its new location.
                Directory.Move(sOldFolderPath, sNewFolderPath);

                if (!Directory.Exists(sNewFolderPath))
                {
                    MessageBox.Show(workspaceView, @"Rename Folder", @"Error: Cannot change folder name!");
                    return "";
                }

                // The folder item must be updated before its children, because each child's new
                // path is built from its parent's ItemPath.
                folderItem.ItemPath = sNewFolderPath;
                folderItem.Name = sNewFolderName;

                // Change folderpath of all children
                RefreshFolderPathForAllChildren(folderItem);

                // Save Converter File
                folderItem.Project.Save(true, false, false);

                // Reload Project in Model
                Instance.ComSink?.OnFolderNameChanged(folderItem.Project.Guid, sNewFolderPath, sOldFolderPath);

                // This is reached only after the move, the path rewrite, the save and the host
                // notification.
                return sNewFolderName;
            }
            catch (Exception exception)
            {
                // An exception thrown after the move, for example while saving, is only reported;
                // the directory on disk stays renamed.
                MessageBox.Show(workspaceView, @"Rename Folder", @"Error: " + exception.Message);
            }

            return "";
        }

        /// <summary>
        /// Checks if a file or folder name ist valid
        /// </summary>
        /// <param name="testName"></param>
        /// <returns></returns>
        private bool IsValidFileOrFolderName(string testName)
        {
            // Builds a regex character class from the escaped invalid path characters. Any single
            // match makes the name invalid.
            var r = new System.Text.RegularExpressions.Regex("[" + System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidPathChars())) + "]");
            if (r.IsMatch(testName))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the paths of all Children
        /// </summary>
        /// <param name="fileItem">target item</param>
        private void RefreshFolderPathForAllChildrenHelper(JVFileItem fileItem)
        {
            // Rebuilds one item's path from its parent's path plus its own name. For example,
            // parent C:\Proj\Icons and child a.png give C:\Proj\Icons\a.png.
            if (fileItem == null)
                return;

            // Parent-Item not a Folder
            if (!(fileItem.Parent is JVFileItem parentItem) || parentItem.ItemType != WorkspaceItemType.Directory || string.IsNullOrEmpty(parentItem.ItemPath))
                return;

            // This is reached only when the parent is a directory item with a non-empty path.
            // Otherwise the item keeps its old path.
            var filePath = parentItem.ItemPath;

            // Maybe old Project Version
            filePath = filePath.Replace('/', '\\');
            // A separator is added only when missing, so a parent path that already ends in a
            // backslash does not get a doubled one.
            if (!filePath.EndsWith("\\"))
                filePath += "\\";
            filePath += fileItem.Name;

            fileItem.ItemPath = filePath;
        }

        /// <summary>
        /// Replaces the paths of all Children
        /// </summary>
        /// <param name="fileItem">target item</param>
        private void RefreshFolderPathForAllChildren(JVFileItem fileItem)
        {
            // A recursive walk that rewrites an item's path only when its stored path no longer
            // exists on disk. After a rename this holds for the items under the moved folder. Null
            // items, including children that are not JVFileItem, stop here.
            if (fileItem == null)
                return;

            // Folder
            if (fileItem.ItemType == WorkspaceItemType.Directory)
            {
                // Folder doesn't exits
                if (!Directory.Exists(fileItem.ItemPath))
                {
                    // A folder's own path is rewritten before its children are visited, so each
                    // child reads its parent's updated path.
                    RefreshFolderPathForAllChildrenHelper(fileItem);
                }
                // Children are walked even when the folder itself still exists, because deeper
                // items may still be stale.
                foreach (var item in fileItem.Items)
                {
                    RefreshFolderPathForAllChildren(item as JVFileItem);
                }
            }
            // File
            else
            {
                // File not exits
                if (!fileItem.IsLink && !File.Exists(fileItem.ItemPath))
                {
                    // Link items are never rewritten. Other files are rewritten only when their
                    // stored path is missing.
                    RefreshFolderPathForAllChildrenHelper(fileItem);
                }
            }
        }

        /// <summary>
        /// Update Device via FTP
        /// </summary>
        public void DepolyFolderByFTP(string hostName, string userName, string password, bool passiveMode, int timeout, bool useSsl, string sourcePath, string targetPath, string excludeFilter)
        {
            // This overload forwards with anonymous set to false.
            DepolyFolderByFTP(hostName, userName, password, passiveMode, false, timeout, useSsl, sourcePath, targetPath, excludeFilter);
        }

        /// <summary>
        /// Update Device via FTP
        /// </summary>
        public void DepolyFolderByFTP(string hostName, string userName, string password, bool passiveMode, bool anonymous, int timeout, bool useSsl, string sourcePath, string targetPath, string excludeFilter)
        {
            // A new client is created on every call from the given connection settings.
            var client = new FluentFTPClient(hostName, userName, password, anonymous, timeout, useSsl, passiveMode);
            // DoExecute receives three callbacks: an abort question asked of the host, message
            // forwarding and progress forwarding. Each callback checks the sink when it is called,
            // so without a sink the deployment never aborts and reports nothing. The exclude
            // filter is passed last.
            client.DoExecute(sourcePath, targetPath, () => Model.Instance.ComSink != null && Model.Instance.ComSink.OnDeployByFTP_ShouldAbort(), message =>
            {
                if (Model.Instance.ComSink != null)
                    Model.Instance.ComSink.OnDeployByFTP_Message(message);
            }, (countAllFiles, countCurrentFiles, countError) =>
            {
                // The total, current and error counts are forwarded to the host unchanged.
                if (Model.Instance.ComSink != null)
                    Model.Instance.ComSink.OnDeployByFTP_Progress(countAllFiles, countCurrentFiles, countError);
            }, excludeFilter);
        }

        /// <summary>
        /// Update Device via FTP with single file
        /// </summary>
        public bool DepolySingleFileByFTP(string hostName, string userName, string password, bool passiveMode, bool anonymous, int timeout, bool useSsl, string sourceFilePath, string targetFilePath)
        {
            // Uses the same client setup as the folder deployment, but without an exclude filter.
            var client = new FluentFTPClient(hostName, userName, password, anonymous, timeout, useSsl, passiveMode);
            // The client's boolean result is returned to the caller as is. The abort and message
            // callbacks are wired to the host as in the folder deployment.
            return client.DoExecuteSingleFile(sourceFilePath, targetFilePath, () => Model.Instance.ComSink != null && Model.Instance.ComSink.OnDeployByFTP_ShouldAbort(), message =>
            {
                if (Model.Instance.ComSink != null)
                    Model.Instance.ComSink.OnDeployByFTP_Message(message);
            }, (countAllFiles, countCurrentFiles, countError) =>
            {
                // Progress counts are forwarded unchanged, in the same order as for folders.
                if (Model.Instance.ComSink != null)
                    Model.Instance.ComSink.OnDeployByFTP_Progress(countAllFiles, countCurrentFiles, countError);
            });
        }
        
        #endregion

        /// <summary>
        /// Window show commands
        /// </summary>
        public enum ShowCommands : int
        {
            /// <summary>
            /// The values match the Win32 ShowWindow command constants. Several names are aliases
            /// that share one value, such as SW_NORMAL and SW_SHOWNORMAL at 1, or SW_MAXIMIZE and
            /// SW_SHOWMAXIMIZED at 3.
            /// </summary>
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            /// <summary>
            /// SW_MAX marks the highest value and equals SW_FORCEMINIMIZE.
            /// </summary>
            SW_MAX = 11
        }
    }
}
