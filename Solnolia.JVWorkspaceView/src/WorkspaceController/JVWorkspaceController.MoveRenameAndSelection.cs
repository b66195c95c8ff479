/*
 * Part of the workspace controller that turns requests from the host or from the views into
 * changes on the model held by Model.Instance and then refreshes the views. MoveFile re-parents a
 * file item in the workspace tree and can also move the file on disk. ChangeObjectName renames an
 * object and can rename its file too, undoing the name change if the file step fails. Most other
 * methods loop over the registered views in _listViews, filtered by ViewType, to query or save the
 * selection, forward bookmark and tooltip commands, or show dialogs.
 * _dictShowCompatibilityInfoHistory keeps, for each project, the last time its compatibility
 * dialog was shown, so the dialog is not opened again within five seconds.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common;
using Solnolia.Common.COM;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Dialogs;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    /// <summary>
    /// Central controller class of the control library for motion system description models.
    /// The library implements the view of the model part MVC pattern and acts as a GUI for
    /// data coming from JVWorkspaceModel.
    /// </summary>
    public partial class JVWorkspaceController : ComObjectLoader, IJVWorkspaceControllerCOM
    {
        /// <summary>
        /// workspace item to move to another item
        /// </summary>
        /// <param name="fileItem"> item to move</param>
        /// <param name="targetItem"> item to move into</param>
        public void MoveFile(JVFileItem fileItem, JVWorkspaceItemBase targetItem)
        {
            // Null input is silently ignored. No dialog is shown and nothing changes.
            if (fileItem == null || targetItem == null)
                return;

            // The source parent must be a workspace item, because RemoveChild and
            // ResetCommServiceIcons are called on it further down.
            JVWorkspaceItemBase sourceFolder = fileItem.Parent as JVWorkspaceItemBase;
            if (sourceFolder == null)
                return;

            // With unsaved changes the user must confirm first. Cancel aborts the whole move. OK
            // goes on, and the project is written by the Save call near the end of the method.
            if(fileItem.Project.IsModified)
            {
                if(MessageBox.Show(
                        GetView(ViewType.WorkspaceView),
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MoveFile_The_project_must_be_saved_before_moving_a_file_to_another_location_ + Environment.NewLine + Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_Do_you_want_to_save_now_and_proceed,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MessageBoxTitle_Move_File,
                        MessageBoxButtons.OKCancel, 
                        MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return;
                }
            }

            // Both folder strings are normalized to forward slashes with a trailing slash so they
            // can be compared as plain strings. For example, "C:\P\a.msk" gives "C:/P/". A null
            // directory, as for a root path, aborts the move.
            string sourceFolderStr = Path.GetDirectoryName(fileItem.ItemPath);
            if (sourceFolderStr == null)
                return;
            sourceFolderStr = sourceFolderStr.Replace('\\', '/');
            if (!sourceFolderStr.EndsWith("/"))
                sourceFolderStr += "/";

            string targetFolder;
            // A project's or a folder's path is used as the folder itself; for any other target the
            // folder holding its file is used.
            if (targetItem.ItemType == WorkspaceItemType.Project || targetItem.ItemType == WorkspaceItemType.Folder)
            {
                targetFolder = targetItem.ItemPath.Replace('\\', '/');
            }
            else
            {
                string folderTmp = Path.GetDirectoryName(targetItem.ItemPath);
                if (folderTmp == null)
                    return;
                targetFolder = folderTmp.Replace('\\', '/');
            }

            // The target is normalized the same way as the source, so "C:\P\Sub" becomes
            // "C:/P/Sub/" and a file name can be appended to it directly.
            if (!targetFolder.EndsWith("/"))
                targetFolder += "/";

            // Linked files, and moves inside the same folder (compared without regard to case),
            // never touch the disk and skip the question.
            bool moveFileOnFileSystem = false;
            if (!fileItem.IsLink && !sourceFolderStr.Equals(targetFolder, StringComparison.OrdinalIgnoreCase))
            {
                DialogResult result = MessageBox.Show(
                    GetView(ViewType.WorkspaceView),
                    Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MoveFile_Do_you_want_to_move_the_file_to_the_new_location,
                    Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MessageBox_Title_Move_file,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);
                // Cancel aborts everything. No keeps the file where it is on disk and only
                // re-parents the item in the tree. Yes also moves the physical file.
                if (result == DialogResult.Cancel)
                    return;

                if (result == DialogResult.Yes) // No => only move in workspace
                    moveFileOnFileSystem = true;
            }

            //Move file
            if (moveFileOnFileSystem)
            {
                // The new path is the normalized target folder plus the original file name. For
                // example, "C:/P/Sub/" plus "a.msk" gives "C:/P/Sub/a.msk".
                string filePath = fileItem.ItemPath;
                string targetFile = targetFolder + Path.GetFileName(fileItem.ItemPath);

                // The move is refused when a file of that name already exists at the target while
                // the source file still exists, so no file is overwritten.
                if (File.Exists(targetFile) && File.Exists(filePath))
                {
                    MessageBox.Show(
                        GetView(ViewType.WorkspaceView),
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MoveFile_Cannot_move_file__because_a_file_with_the_same_name_exists_already_at_the_target_location,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MessageBox_Title_Move_file,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                    return;
                }

                 // A tag database item must stop reloading before its file moves. If StopReloding
                 // returns true, the file is loaded from the new path and watching restarts
                 // afterwards.
                 var tagDbFileItem = fileItem as JVTagDbFileItem;
                    bool isStopReloadNeeded = false;
                try
                {
                    // If the source file no longer exists, no disk move happens, but the item path
                    // and the model are still switched to the target path below.
                    if (!File.Exists(targetFile) && File.Exists(filePath))
                    {
                        if(tagDbFileItem != null)
                        {
                           isStopReloadNeeded = tagDbFileItem.TagDBFile.StopReloding();
                        }
                        File.Move(filePath, targetFile);

                        //Reload
                        if (isStopReloadNeeded)
                        {
                            tagDbFileItem.TagDBFile.Load(targetFile);
                            tagDbFileItem.TagDBFile.StartWatchingForFileChanges();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure, watching is restarted on the old file if it was stopped, the
                    // error is reported and traced, and the workspace tree is left unchanged.
                    if (isStopReloadNeeded)
                        tagDbFileItem.TagDBFile.StartWatchingForFileChanges();

                    MessageBox.Show(
                        GetView(ViewType.WorkspaceView),
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MoveFile_Move_operation_failed,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_MessageBox_Title_Move_file,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );

                    Trace.TraceError(ex.Message);
                    return;
                }

                // The item takes the new path first. Model.ChangeFileName then gets the old path
                // so the model can map the old file name to the new one.
                fileItem.ItemPath = targetFile;
                Model.Instance.ChangeFileName(fileItem, filePath);
            }

            //Move in workspace
            sourceFolder.RemoveChild(fileItem, false);
            // The item is removed from the old parent without the flag that RemoveChild takes,
            // added to the target's Items, and only then given the target as its Parent, so both
            // sides of the link agree.
            targetItem.Items.Add(fileItem);
            fileItem.Parent = targetItem;

            // A new parent can change how an item is shown. A mask file's icon is cleared, and its
            // comm service file recalculates its link state and clears its icon. A SCADA or
            // visualization file instead resets the comm service icons under both the old and the
            // new folder.
            switch (fileItem.ItemType)
            {
                case WorkspaceItemType.MaskFile:
                    fileItem.Icon = null;
                    if (fileItem.CommServiceFile != null)
                    {
                        fileItem.CommServiceFile.RecalcIsLink();
                        fileItem.CommServiceFile.Icon = null;
                    }
                    break;
                case WorkspaceItemType.ScadaOrVisualizationFile:
                    targetItem.ResetCommServiceIcons();
                    sourceFolder.ResetCommServiceIcons();
                    break;
                default:
                    fileItem.Icon = null;
                    break;
            }

            //Update Workspace
            GetView(ViewType.WorkspaceView).RefreshObject2(sourceFolder.Guid, ViewUpdateHint.Structure);
            GetView(ViewType.WorkspaceView).RefreshObject2(targetItem.Guid, ViewUpdateHint.Structure);
            GetView(ViewType.WorkspaceView).SelectItem(fileItem);

            //Do not change version number
            fileItem.Project.Save(true, true, false);

            // The redraw comes after the save so the view shows the state after saving.
            GetView(ViewType.WorkspaceView).Redraw();
        }

        /// <summary>
        ///     Shows the properties-dialog for specified Workspace- or Dafcon-Item.
        /// </summary>
        /// <param name="guidItem">Guid of Workspace- or Dafcon-Item.</param>
        public void ShowProperties(Guid guidItem)
        {
            // With no workspace loaded there is nothing to show.
            if (Model.Instance.WorkspaceItem == null)
                return;

            // An unknown guid falls back to the workspace root only when it is Guid.Empty. Any
            // other guid not found in the item cache returns without showing a dialog.
            var curItem = Model.Instance.WorkspaceItem.GetFromItemCache(guidItem);
            if (curItem == null)
            {
                // no special item was selected, just use workspace item
                if (guidItem == Guid.Empty)
                    curItem = Model.Instance.WorkspaceItem;
                if (curItem == null)
                    return;
            }

            // Every workspace-type view in the list is asked to show the dialog. Views of other
            // types are skipped.
            foreach (IJVView view in _listViews)
            {
                JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView = view as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
                workspaceView?.ShowPropertiesDlg(curItem);
            }
        }

        /// <summary>
        ///     Checks whether a file save is possible.
        /// </summary>
        /// <param name="vt">Type of the View.</param>
        public bool CheckFileSaveEnabled(ViewType vt)
        {
            // ViewType.All matches every view. The result is true as soon as one matching view has
            // a selection whose runtime type is exactly JVProjectItem. Derived types do not match,
            // because the test compares the types.
            foreach (IJVView view in _listViews)
            {
                if (vt != ViewType.All && view.GetViewType() != vt)
                    continue;

                JVWorkspaceItemBase selectedItem = view.GetSelectedItem() as JVWorkspaceItemBase;
                if (selectedItem != null && selectedItem.GetType() == typeof(JVProjectItem))
                    return true;
            }
            return false;
        }

        /// <summary>
        ///     Gets the guid of the currently selected file-item in the workspace tree.
        /// </summary>
        /// <param name="vt">Type of the View.</param>
        /// <returns>Returns the guid of the selected file-item or an empty guid (if a project or no item was selected).</returns>
        public Guid GetSelectedFileItem(ViewType vt)
        {
            // The first matching view whose selection is exactly of type JVProjectItem supplies
            // the guid. Any other selection is passed over and the search goes on with the next
            // view. Guid.Empty means no view matched.
            foreach (IJVView view in _listViews)
            {
                if (vt != ViewType.All && view.GetViewType() != vt)
                    continue;

                JVWorkspaceItemBase selectedItem = view.GetSelectedItem() as JVWorkspaceItemBase;
                if (selectedItem != null && selectedItem.GetType() == typeof(JVProjectItem))
                    return selectedItem.Guid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the raw native pointer of the first selected JVObjectItem among the views
        /// matching vt. ViewType.All matches every view. If no matching view has such a selection,
        /// IntPtr.Zero is returned.
        /// </summary>
        public IntPtr GetSelectedObjectItem(ViewType vt)
        {
            foreach (IJVView view in _listViews)
            {
                if (vt != ViewType.All && view.GetViewType() != vt)
                    continue;

                JVObjectItem selectedItem = view.GetSelectedItem() as JVObjectItem;
                if (selectedItem != null)
                    return selectedItem.RawObjectPtr;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        ///     Saves the currently selected file-item in the workspace tree.
        /// </summary>
        /// <param name="vt">Type of the View.</param>
        public void SaveSelectedFileItem(ViewType vt)
        {
            // Each matching view is handled on its own. A view on another thread is saved
            // asynchronously, so the call can return before the save has run.
            foreach (IJVView view in _listViews)
            {
                if (vt != ViewType.All && view.GetViewType() != vt)
                    continue;

                InternalSaveSelectedItem(view);
            }
        }

        /// <summary>
        /// The selection is read on the thread that owns the view's control. When called from
        /// another thread, the method posts itself to that thread with BeginInvoke and returns at
        /// once. Views that are not a Control, or that are already disposed, are skipped.
        /// </summary>
        private void InternalSaveSelectedItem(IJVView view)
        {
            var controlToInvoke = view as System.Windows.Forms.Control;
            if (controlToInvoke == null || controlToInvoke.IsDisposed)
                return;

            if (controlToInvoke.InvokeRequired)
            {
                controlToInvoke.BeginInvoke(new Action<IJVView>(InternalSaveSelectedItem), view);
                return;
            }

            JVWorkspaceItemBase selectedItem = null;
            // A failure to read the selection is only traced. selectedItem stays null, so nothing
            // is saved.
            try
            {
                selectedItem = view.GetSelectedItem() as JVWorkspaceItemBase;
            }
            catch (Exception ex)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Save failed: Cannot find selected Item. \n" + ex.Message);
            }
            // Only project items are saved. The "is" test also accepts types derived from
            // JVProjectItem.
            if (selectedItem is JVProjectItem)
                selectedItem.SaveToFile(true);
        }

        /// <summary>
        ///     Checks whether a view is currently visible.
        /// </summary>
        /// <param name="vt">Type of the view.</param>
        /// <returns>Returns a bool-value indicating whether a view is currently visible.</returns>
        public bool IsViewVisible(ViewType vt)
        {
            // For any other view type, the result is the OR of IsVisible over the views of that
            // type, or over all views for ViewType.All. No matching view gives false.
            bool returnValue = false;
            foreach (IJVView view in _listViews)
            {
                if (vt == ViewType.Editor && !view.IsVisible())
                    return false;
                if (view.GetViewType() == vt || vt == ViewType.All)
                    returnValue |= view.IsVisible();
            }
            return returnValue;
        }

        /// <summary>
        ///     Builds a new document compatibility info dialog and shows it.
        /// </summary>
        /// <param name="guidItem">The guid of the root workspace item to show the info for.</param>
        public void ShowDocumentCompatibilityInfo(Guid guidItem)
        {
            // get the information whether we have anything to show
            JVProjectItem selectedProject = Model.Instance.GetProjectFromGuid(guidItem);
            if (selectedProject == null || !selectedProject.CompatibilityHandler.HasItems)
                return;

            if (!selectedProject.CompatibilityHandler.HasItems)
                return;

            // A project never shown before gets a time one hour back, so it passes the five-second
            // test below.
            DateTime lastShownTime = DateTime.Now.AddHours(-1);
            if (_dictShowCompatibilityInfoHistory.ContainsKey(selectedProject.Guid))
            {
                lastShownTime = _dictShowCompatibilityInfoHistory[selectedProject.Guid];
            }

            // Throttles the dialog per project. A second request within five seconds of the last
            // one is dropped.
            if (DateTime.Now - lastShownTime < new TimeSpan(0, 0, 5))
                return;

            // The time is recorded before the modal dialog opens, so requests that arrive while it
            // is open are also dropped for five seconds.
            _dictShowCompatibilityInfoHistory[selectedProject.Guid] = DateTime.Now;

            var dlg = new Dialogs.DlgShowCompatibilityInfo(selectedProject);
            dlg.ShowDialog(GetView(ViewType.WorkspaceView));
        }

        /// <summary>
        /// Only the first workspace view in the list is asked. The result is false when the list
        /// has no such view.
        /// </summary>
        public bool HasBookmarks()
        {
            foreach (IJVView view in _listViews)
            {
                if (view is JVWorkspaceView.WorkspaceView.JVWorkspaceView)
                {
                    return (view as JVWorkspaceView.WorkspaceView.JVWorkspaceView).HasBookmarks();
                }
            }

            return false;
        }

        /// <summary>
        /// The toggle is forwarded to every workspace view in the list. Views of other types ignore
        /// it.
        /// </summary>
        public void DoBookmarkToggle()
        {
            foreach (IJVView view in _listViews)
            {
                if (view is JVWorkspaceView.WorkspaceView.JVWorkspaceView)
                {
                    (view as JVWorkspaceView.WorkspaceView.JVWorkspaceView).DoBookmarkToggle();
                }
            }
        }

        /// <summary>
        /// bDown is passed through unchanged to each workspace view, which picks the direction of
        /// the jump.
        /// </summary>
        public void DoBookmarkNext(bool bDown)
        {
            foreach (IJVView view in _listViews)
            {
                if (view is JVWorkspaceView.WorkspaceView.JVWorkspaceView)
                {
                    (view as JVWorkspaceView.WorkspaceView.JVWorkspaceView).DoBookmarkNext(bDown);
                }
            }
        }

        /// <summary>
        /// Each workspace view in the list deletes its own bookmarks.
        /// </summary>
        public void DoDeleteAllBookmarks()
        {
            foreach (IJVView view in _listViews)
            {
                if (view is JVWorkspaceView.WorkspaceView.JVWorkspaceView)
                {
                    (view as JVWorkspaceView.WorkspaceView.JVWorkspaceView).DoDeleteAllBookmarks();
                }
            }
        }

        /// <summary>
        /// Inverts the view's current tooltip flag. Errors are caught, so a view that cannot change
        /// the flag does not stop the caller.
        /// </summary>
        internal void ToggleShowTooltip(IJVView view)
        {
            try
            {
                bool currentValue = view.GetShowTooltip();
                view.SetShowTooltip(!currentValue);

                return;
            }
            catch (Exception ex)
            {
                // Only an exception of exactly type NotImplementedException is ignored without a
                // trace. Derived exceptions and all others are traced as warnings.
                if (ex.GetType() == typeof(NotImplementedException))
                {
                    // This exception is expected to be thrown when using the observer view. 
                }
                else
                {
                    Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "cannot change tooltip flag " + ex.Message);
                }
            }
        }

        /// <summary>
        /// If no view of that type exists, the call does nothing.
        /// </summary>
        public void SetShowTooltip(ViewType vt, bool value)
        {
            IJVView view = GetView(vt);
            if (view != null)
            {
                view.SetShowTooltip(value);
            }
        }

        /// <summary>
        /// Returns false when no view of that type exists, the same result as a view whose tooltips
        /// are switched off.
        /// </summary>
        public bool GetShowTooltip(ViewType vt)
        {
            IJVView view = GetView(vt);
            if (view != null)
            {
                return view.GetShowTooltip();
            }

            return false;
        }

        /// <summary>
        /// Each int in the context becomes an IntPtr, keeping the order. A null context throws
        /// here, before the view is looked up.
        /// </summary>
        public void SelectObjectContext(Guid guiProject, int[] context)
        {
            var ptrContext = context.Select(i => new IntPtr(i)).ToList();

            var workspaceView = GetView(ViewType.WorkspaceView) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
            if (workspaceView == null)
                return;
            // The project is looked up through the workspace item and handed to the view as found,
            // which may be null.
            var project = Model.Instance.WorkspaceItem.GetProjectFromGuid(guiProject);
            workspaceView.SelectObjectContext(project, ptrContext);
        }

        /// <summary>
        /// change the object identifier of the item with the given guid. If the object is a mask, ask the user if the file name should also be changed.
        /// </summary>
        /// <param name="guidProject">The guid of the project, to be used for object identification.</param>
        /// <param name="guidMask">The guid of the item which object identifier should be changed.</param>
        /// <param name="newFileNameWithoutExtension">The new object identifier.</param>
        /// <returns>True if the operation was successful, false if not</returns>
        public bool ChangeMaskObjectName(Guid guidProject, Guid guidMask, string newFileNameWithoutExtension)
        {
            // Each failed check traces a warning and returns false without showing a dialog. The
            // project must exist, the guid must resolve inside it, and the item must be a mask
            // file.
            JVProjectItem project = Model.Instance.GetProjectFromGuid(guidProject);
            if (project == null)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Cannot change mask name: Project not found.");
                return false;
            }

            JVItemBase item = project.FindItemFromGuid(guidMask);
            if (item == null)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Cannot change mask file name: Mask not found.");
                return false;
            }
            JVFileItem fileItem = item as JVFileItem;

            if (fileItem == null || fileItem.ItemType != WorkspaceItemType.MaskFile)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Invalid operation, item to change the name must be a mask object.");
                return false;
            }

            // The actual rename, including the question about the file name, runs against the
            // workspace view.
            return ChangeObjectName(GetView(ViewType.WorkspaceView), project, item, newFileNameWithoutExtension);
        }

        /// <summary>
        /// Returns true both on success and when nothing changed: editing is not enabled, or the
        /// user cancels. False means an error was reported. Every exception ends up in the outer
        /// catch as an internal error message.
        /// </summary>
        internal bool ChangeObjectName(IJVView view, JVProjectItem project, JVItemBase baseItem, string newObjectName)
        {
            try
            {
                // If the model does not allow editing this item's ID or name, the method changes
                // nothing and still returns true.
                if (Model.Instance.ChangingObjectIDorNameIsEditEnabled(baseItem))
                {
                    JVFileItem fileItem = baseItem as JVFileItem;
                    bool syncFilename = false;
                    // Only file items are offered a matching file rename. Other items go straight
                    // to SetObjectName.
                    if (fileItem != null)
                    {
                        string str = Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Do_you_want_to_change_the_file_name_too;
                        if (fileItem.Project.IsModified)
                        {
                            str += Environment.NewLine + Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_If_you_want_to_change_the_file_names__the_project_is_automatically_saved_;
                        }

                        string fileExt;
                        // The extension for the item type is needed to build the name of the
                        // renamed file for the collision check. An unknown type aborts the rename
                        // with an error.
                        if (!JVTypes.TryGetExtensionFromWorkspaceItemType(fileItem.ItemType, out fileExt))
                        {
                            MessageBox.Show(view, "Unknown item type", Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_NodeName_ValuePushed_Error_changing_mask_file_name);
                            return false;
                        }

                        DialogResult dlgResult = MessageBox.Show(
                            view,
                            str,
                            Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Changing_Object_Name,
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Question);

                        switch (dlgResult)
                        {
                            //not sync
                            case DialogResult.No:
                                break;
                            //sync
                            case DialogResult.Yes:

                                // The candidate path keeps the current folder, removes any
                                // extension from the new name and adds the type's extension. For
                                // example, "C:\P\old.x" and the new name "Pump.v2" are checked as
                                // "C:\P\Pump.<type extension>".
                                if (File.Exists(Path.GetDirectoryName(fileItem.ItemPath) + "\\" + Path.GetFileNameWithoutExtension(newObjectName) + "." + fileExt))
                                {
                                    MessageBox.Show(view, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Cannot_rename_mask_file__because_a_file_with_the_same_name_exists_already_at_the_target_location_, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Changing_Object_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                                }
                                // A modified project is saved before anything is renamed. If that
                                // save fails, the rename is aborted.
                                if (fileItem.Project.IsModified && !fileItem.Project.Save(true, true, false))
                                {
                                    MessageBox.Show(view, string.Format(Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_Cannot_save_project_0, fileItem.Project.Name), Solnolia.Controls.Properties.Resources.MessageBox_Error);
                                    return false;
                                }
                                syncFilename = true;
                                break;
                            //abort renaming
                            case DialogResult.Cancel:
                                // Cancel leaves everything unchanged, yet counts as success.
                                return true;
                            default:
                                // Any other dialog result throws. The outer catch turns that into
                                // an internal error message and returns false.
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    // The old name is kept so it can be restored if the later file rename fails.
                    var oldObjectName = baseItem.ObjectName;
                    string error;
                    // When the model rejects the name, its error text is shown and nothing else is
                    // changed.
                    if (!Model.Instance.SetObjectName(baseItem, newObjectName, out error))
                    {
                        MessageBox.Show(error, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Cannot_change_the_Object_Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // The object name is already changed at this point. The file is renamed to the
                    // new base name and the project is saved.
                    try
                    {
                        if (fileItem != null && syncFilename)
                        {
                            string newBaseFileNameWithoutExtension = Path.GetFileNameWithoutExtension(newObjectName);
                            Model.Instance.SetBaseFileNameWithoutExtension(fileItem, newBaseFileNameWithoutExtension);
                            fileItem.Project.Save(true, true, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Rollback: the old object name is set back, but the result of that call
                        // is not checked. The error is then traced, written to the console and
                        // shown, and false is returned.
                        Model.Instance.SetObjectName(baseItem, oldObjectName, out error);//try to setback the object name
                        Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Error changing mask file name: " + ex.Message);
                        Console.WriteLine(ex);
                        MessageBox.Show(view, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_NodeName_ValuePushed_Error_changing_mask_file_name + ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_NodeName_ValuePushed_Changing_mask_file_name
                            , MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(view, ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceView_MessageBox_Title_Internal_error_while_changing_the_ObjectName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Without a COM sink the request is dropped. Otherwise only each pool item's raw native
        /// pointer is collected, in the order given, and the sink receives an enumerator over that
        /// list.
        /// </summary>
        public void ShowResourceIdUsage(Guid guidProject, Guid guidResource, string resourceNamespaceAndId, IEnumerable<ObjectPoolItem> objectPoolItems)
        {
            if (ComSink == null)
                return;

            var usages = new ArrayList();
            foreach (var poolItem in objectPoolItems)
                usages.Add(poolItem.RawObjectPtr);

            ComSink.OnShowResourceIdUsage(guidProject, guidResource, resourceNamespaceAndId, usages.GetEnumerator());
        }

        /// <summary>
        /// An unknown guid is ignored. Otherwise the item's property filter is set up before it is
        /// handed to the main frame's property grid, which is then shown and enabled.
        /// </summary>
        public void SelectWorkspaceItemForPropertyGrid(Guid guidDocument)
        {
            JVWorkspaceItemBase workspaceItemTmp = Model.Instance.GetItemFromGuid(guidDocument);
            if (workspaceItemTmp == null)
                return;
            workspaceItemTmp.InitPropFilter();

            Controls.UserControls.PropertyGrid.JVPropertyGridControl propCtrl = Controls.UserControls.PropertyGrid.JVPropertyGridControl.InstanceOfMainFrameWithSink;
            propCtrl.PropGridSetObject(workspaceItemTmp);
            propCtrl.PropGridShow(true);
            propCtrl.PropGridEnabled(true);
        }
    }
}
