/*
 * Handles the workspace tree's context-menu commands: deleting masks, saving projects, opening
 * folders, showing properties, collapsing the tree, managing resource languages and namespaces,
 * and adding or deleting hardware controllers and cameras. Most handlers take the view that raised
 * the command and the clicked item, cast the item to the type they need, and return without a
 * message if the cast fails. Changes go through Model.Instance or the project item. The handler
 * then marks the project modified and tells the view through OnItemAdded, OnItemRemoved or
 * UpdateView. The find-by-name and go-to-ID dialogs live in the fields _dlgFindObjectByName and
 * _dlgGotoObjectId. They are created on first use, recreated after disposal and otherwise reused,
 * and their FindNext events call back into this controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.COM;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Dialogs.FindObject;
using Solnolia.JVWorkspaceView.HardwareView;
using Solnolia.JVWorkspaceView.ResourceView;
using Resources = Solnolia.JVWorkspaceView.Properties.Resources;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    public partial class JVWorkspaceController : ComObjectLoader, IJVWorkspaceControllerCOM
    {
        #region ToolTip menu operations
        /// <summary>
        /// Deletes a mask file from its project after several guards: the item must belong to a
        /// project, a unique working-set mask and the start page stay when the project needs a
        /// working set, and the user must confirm. The project is saved before the model removes
        /// the mask and saved again afterwards.
        /// </summary>
        private void DeleteMask(IJVView view, JVFileItem fileItem)
        {
            var projItem = fileItem.Project;
            if (projItem == null)
            {
                Model.Instance.TraceEvent(JVTraceEventType.Error, 0,
                    string.Format("Cannot delete {0}, it doesn't belong to a project",
                        fileItem.ItemPath));
                return;
            }
            var platformTemplate = JVPlatformMgr.GetPlatformTemplate(projItem.Platform);
            // Only the first mask info whose type matches is examined, because break ends the
            // search. A unique WorkingSet mask in a project with NeedsWorkingSet aborts before any
            // dialog is shown. Any other match just leaves the loop.
            foreach (var maskInfo in platformTemplate.MaskInfoList)
            {
                if (maskInfo.MaskType == fileItem.MaskType)
                {
                    if (maskInfo.IsUnique == true && maskInfo.MaskType == MaskType.WorkingSet &&
                        projItem.NeedsWorkingSet == true)
                        return;
                    else
                        break;
                }
                    
            }
            // The start page is protected only while the project needs a working set; otherwise it
            // can be deleted like any other mask.
            if (fileItem == projItem.StartPage && projItem.NeedsWorkingSet)
            {
                return;
            }

            // Only Cancel stops the deletion here; any other result continues.
            var result = DlgDontShowMeAgain.Show(
                (IWin32Window) GetView(ViewType.MainFrame),
                "Delete mask",
                string.Format("Do You really want to delete '{0}' ?",
                    Path.GetFileName(fileItem.ItemPath)), JVEnvironment.AppName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Cancel)
                return;

            // Short-circuit chain: it returns only when the project is modified, the user answers
            // Yes and the save then fails. If the user answers No, deletion goes ahead with the
            // changes still unsaved.
            if (projItem.IsModified &&
                DialogResult.Yes == MessageBox.Show(
                    (IWin32Window) GetView(ViewType.MainFrame),
                    string.Format("You must save your changes before deleting a mask \nSave project '{0}' now?",
                        projItem.Name.Trim('*')), JVEnvironment.AppName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) &&
                !projItem.Save(true, true, false))
                return;

            // If the model refuses the removal, the method returns before the view is touched, so
            // the tree stays as it was.
            if (!Model.Instance.RemoveMask(fileItem.Project, fileItem))
                return;
            // Both arguments are the mask's parent folder.
            view.OnItemRemoved(fileItem.Parent, fileItem.Parent);

            // The project is saved again so the removal is persisted. Redraw, reselection of the
            // parent, the trace message and focus happen only when this save succeeds.
            if (projItem.Save(true, true, false))
            {
                view.Redraw();
                view.SelectItem(fileItem.Parent);
                Model.Instance.TraceEvent(JVTraceEventType.Information, 0,
                    string.Format("Mask {0} deleted from project {1}", fileItem.Name,
                        projItem.Name.Trim('*')));

                // IJVView is an interface, so focus is given only when the view is also a WinForms
                // Control.
                Control control = view as Control;
                if (control != null)
                {
                    control.Focus();
                }
                
            }
        }

        /// <summary>
        /// Saves only project items, passing bSilent as the first Save argument. Any other item
        /// type produces the "project not found" message box instead.
        /// </summary>
        private void Save(IJVView view, JVItemBase item, bool bSilent)
        {
            var projItem = item as JVProjectItem;
            if (projItem != null)
            {
                projItem.Save(bSilent, true, false); //here we must force the saving. The user has pressed the save button and is awaiting the result
                //force update of the tooltip with menu
                UpdateItem(projItem);
                return;
            }

            MessageBox.Show(view, Resources.JVWorkspaceController_Save_Project_not_found);
        }

        /// <summary>
        /// Opens the containing directory for a file path, or the path itself for a directory. If
        /// the path exists as neither, nothing happens.
        /// </summary>
        private void OpenFolder(JVItemBase item)
        {
            var wsItem = item as JVWorkspaceItemBase;
            if (wsItem == null)
                return;

            var path = wsItem.ItemPath;

            if (File.Exists(path))
            {
                JetFileUtils.OpenFolder(Path.GetDirectoryName(path));
            }
            else if (Directory.Exists(path))
            {
                JetFileUtils.OpenFolder(path);
            }
        }

        /// <summary>
        /// Properties are looked up by the item's Guid; items that are not workspace items are
        /// ignored.
        /// </summary>
        private void Properties(JVItemBase item)
        {
            var wsItem = item as JVWorkspaceItemBase;
            if (wsItem != null)
            {
                ShowProperties(wsItem.Guid);
            }
        }
        #endregion

        #region Expanding/Collapsing project tree
        /// <summary>
        /// A null view is ignored here and in CollapseAllButThis.
        /// </summary>
        private void CollapseAll(IJVView view)
        {
            if (view != null)
            {
                view.OnCollapseAll();
            }
        }

        private void CollapseAllButThis(IJVView view, JVItemBase item)
        {
            if (view != null)
            {
                view.OnCollapseAllButThis(item);
            }
        }
        #endregion

        /// <summary>
        /// Adds resource languages to the project through the language dialog. The empty list is
        /// passed to the dialog, and whatever it holds after OK is added to the languages folder.
        /// </summary>
        private void AddProjectLanguage(IJVView view, JVItemBase item)
        {
            var languagesView = item as JVLanguagesFolderItem;
            if (languagesView != null)
            {
                List<ResourceLanguage> projectLanguages = new List<ResourceLanguage>();

                DlgResourceLanguageHandling dialog = new DlgResourceLanguageHandling(
                    languagesView.Project,
                    projectLanguages, 
                    null,
                    ResourceLanguageHandlingContext.workspaceTreeAdd, null);

                dialog.ShowDialog(view);
                // Anything but OK leaves the folder and project untouched.
                if (dialog.DialogResult.Equals(DialogResult.OK))
                {
                    foreach (ResourceLanguage language in projectLanguages)
                    {
                        // A tree item is created for each chosen language directly under the
                        // languages folder.
                        languagesView.Items.Add(new JVLanguageItem(languagesView, language));
                    }

                    // The project is marked modified and the view refreshed only when at least one
                    // language was chosen, so OK with an empty selection changes nothing.
                    if (projectLanguages.Count > 0)
                    {
                        languagesView.Project.IsModified = true;
                        view.UpdateView(ViewUpdateHint.ViewUpdateHint_Resource);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of AddProjectLanguage: the same dialog runs in the workspaceTreeRemove context,
        /// and every language left in the list is removed from the folder.
        /// </summary>
        private void DeleteProjectLanguage(IJVView view, JVItemBase item)
        {
            var languagesView = item as JVLanguagesFolderItem;
            if (languagesView == null)
            {
                return;
            }

            List<ResourceLanguage> projectLanguages = new List<ResourceLanguage>();
            DlgResourceLanguageHandling dialog = new DlgResourceLanguageHandling(
                languagesView.Project,
                projectLanguages,
                null,
                ResourceLanguageHandlingContext.workspaceTreeRemove,
                null);

            dialog.ShowDialog(view);
            if (!dialog.DialogResult.Equals(DialogResult.OK))
            {
                return;
            }

            foreach (ResourceLanguage language in projectLanguages)
            {
                //removes JVLanguageItem from its parent collection of JVLanguageItems (from JVLanguagesFolderItem)
                languagesView.RemoveLanguageItem(language);
            }

            // Reached after the loop; with an empty list the loop removed nothing, so the project
            // keeps its unmodified state.
            if (projectLanguages.Count <= 0)
            {
                //nothings changed
                return;
            }

            languagesView.Project.IsModified = true;
            // Language icons are reset only after at least one removal, before the view refresh.
            languagesView.ResetLangugeIcons();
            view.UpdateView(ViewUpdateHint.ViewUpdateHint_Resource);
        }

        /// <summary>
        /// Makes the clicked language the project's default resource language, marks the project
        /// modified and refreshes the resource view. Items that are not JVLanguageItem are ignored.
        /// </summary>
        private void SetAsActiveResourceLanguage(IJVView view, JVItemBase item)
        {
            JVLanguageItem languageView = item as JVLanguageItem;
            if (languageView == null)
            {
                return;
            }

            languageView.Project.ChangeDefaultResourceLanguage(languageView.ResourceLanguage);
            languageView.Project.IsModified = true;
            view.UpdateView(ViewUpdateHint.ViewUpdateHint_Resource);
        }

        #region Hardware
        /// <summary>
        /// Collects every variable of the controller's project that takes its data from this
        /// controller and passes them to the COM sink together with the controller's display name
        /// and both guids.
        /// </summary>
        private void ShowReferences(JVItemBase item)
        {
            JVControllerItem controllerItem = item as JVControllerItem;
            if (controllerItem == null)
                return;

            var projectGuid = controllerItem.Project.Guid;
            var contollerItemGuid = controllerItem.Guid;
            var hardwareName = controllerItem.DisplayNameEx;
            var referencingVariables = new ArrayList();

            // GetAllVariables returns untyped objects, so each is cast and non-variables are
            // skipped.
            var variables = controllerItem.Project.ObjectPool.GetAllVariables();
            foreach (var obj in variables)
            {
                var variable = obj as VariableItem;
                if (variable != null)
                {
                    // A direct source guid is checked first. The Guid.Empty test means a variable
                    // with no direct hardware never matches on this branch.
                    if (variable.SourceHardwareGuid != Guid.Empty &&
                        variable.SourceHardwareGuid == controllerItem.Guid)
                    {
                        // The raw COM pointer is stored rather than the managed wrapper, because
                        // the list is handed to the COM sink below.
                        referencingVariables.Add(variable.RawObjectPtr);
                    }
                    else if (variable.SourceUseTagDBHardware &&
                             variable.SourceHardwareGuidFromTagDB == controllerItem.Guid)
                    {
                        referencingVariables.Add(variable.RawObjectPtr);
                    }
                }
            }

            // The ArrayList is passed as an enumerator; it is empty when no variable references
            // the controller.
            ComSink.OnShowHardwareVariableReferences(hardwareName, contollerItemGuid, projectGuid, referencingVariables.GetEnumerator());
        }
        #endregion


        /// <summary>
        /// Swaps resource namespaces between the clicked resource and the sibling that holds the
        /// namespace chosen in the dialog. Example: the clicked item has A and the user picks B;
        /// the sibling with B gets A, then the clicked item gets B.
        /// </summary>
        private void ExchangeResourceNamespaces(IJVView view, JVItemBase item)
        {
            var res = item as JVResourceItem;

            if (res == null)
                return;

            ResourceManager rm = res.Project.ResourceManager;
            // The current namespace is read from the resource manager, not from the tree item,
            // before the dialog opens.
            var currentResNamespace = rm.GetResource(res.Guid, false).ResourceNamespace;

            var dlg = new DlgExchangeResourceNamespaces(rm, currentResNamespace);

            if (dlg.ShowDialog(view) != DialogResult.OK)
                return;
            // Every sibling is cast to JVResourceItem by the foreach. Only the first sibling with
            // the chosen namespace is changed. If none has it, only the clicked item changes.
            foreach (JVResourceItem resourceItem in res.Parent.Items)
            {
                if (resourceItem.ResourceNamespace == dlg.ExchangeWithNamespace)
                {
                    resourceItem.SetResourceNamespaceWithoutAnyCheck(currentResNamespace);
                    break;
                }

            }

            // The clicked item is updated after the sibling. The project is then marked modified,
            // and both the view and the model's resources for this project are refreshed.
            res.SetResourceNamespaceWithoutAnyCheck(dlg.ExchangeWithNamespace);
            res.Project.IsModified = true;
            view.UpdateView(ViewUpdateHint.ViewUpdateHint_Resource);
            Model.Instance.UpdateResources(res.Project.Guid);
        }

        #region Find object by name

        /// <summary>
        /// Shows the find by name dialog.
        /// </summary>
        public void ShowFindByNameDialog(FindDialogSearchIn searchIn)
        {
            // The dialog is created again only when missing or disposed. FindNext is subscribed
            // only at creation, so a reused dialog never gets the handler twice.
            if (_dlgFindObjectByName == null || _dlgFindObjectByName.IsDisposed)
            {
                _dlgFindObjectByName = new DlgFindObjectByName();
                _dlgFindObjectByName.FindNext += OnFindNextByName;
            }

            // The search scope is written before the dialog is shown so MarkComboboxSearchIn below
            // can reflect it in the combo box.
            _dlgFindObjectByName.FindObjectByNameData.FindDialogSearchIn = searchIn;

            // A dialog that has already been created is just made visible again; the first time it
            // is shown with the main frame as owner.
            if (_dlgFindObjectByName.Created)
            {
                _dlgFindObjectByName.Visible = true;
            }
            else
            {
                _dlgFindObjectByName.Show(GetView(ViewType.MainFrame));
            }
            _dlgFindObjectByName.MarkComboboxSearchIn();
        }

        /// <summary>
        /// The menu entry always opens the dialog with the project as search scope.
        /// </summary>
        private void FindObjectByName()
        {
            ShowFindByNameDialog(FindDialogSearchIn.Project);
        }

        /// <summary>
        /// Performs a search for the next (next or prev) item with the given name in the input field.
        /// </summary>
        /// <param name="searchDirection">The search direction.</param>
        public void FindByName(FindDialogSearchDirection searchDirection)
        {
            // Without a live dialog there are no search settings to use, so the call does nothing.
            if (_dlgFindObjectByName == null || _dlgFindObjectByName.IsDisposed)
            {
                return;
            }

            JVFindObjectByNameData findObjectByNameData = _dlgFindObjectByName.FindObjectByNameData;
            FindDialogSearchDirection oldSearchDirection = findObjectByNameData.FindDialogSearchDirection;

            // The direction is overridden only for this one search. Because DoFindNextByName
            // catches its own exceptions, the restore below always runs, and the direction the
            // dialog holds stays as it was.
            findObjectByNameData.FindDialogSearchDirection = searchDirection;
            DoFindNextByName(findObjectByNameData);

            // restore old search direction
            findObjectByNameData.FindDialogSearchDirection = oldSearchDirection;
        }

        /// <summary>
        /// Called by the dialog's FindNext event; searches with the dialog's current settings.
        /// </summary>
        private void OnFindNextByName(object sender, EventArgs e)
        {
            if (_dlgFindObjectByName == null)
            {
                return;
            }
            DoFindNextByName(_dlgFindObjectByName.FindObjectByNameData);
        }

        private void DoFindNextByName(JVFindObjectByNameData findObjectByNameData)
        {
            try
            {
                // Tag-file and start/sensor-file searches are delegated to the COM sink, and
                // project searches to the main-frame workspace view. Any other scope value does
                // nothing.
                switch (findObjectByNameData.FindDialogSearchIn)
                {
                    case FindDialogSearchIn.Tagfile:
                    case FindDialogSearchIn.StartAndSensorfile:
                        ComSink.OnFindObjectByName(findObjectByNameData);
                        break;
                    case FindDialogSearchIn.Project:
                    {
                        // If the main frame is not a JVWorkspaceView, the project search is
                        // silently skipped.
                        JVWorkspaceView.WorkspaceView.JVWorkspaceView jvWorkspaceView = GetView(ViewType.MainFrame) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;

                        if (jvWorkspaceView != null)
                        {
                            jvWorkspaceView.FindObjectByName(findObjectByNameData);
                        }
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                ShowMessageBoxSearchFailed(exception);
            }
        }

        /// <summary>
        /// The failure box is shown only when the main frame is a JVWorkspaceView; otherwise the
        /// exception is dropped.
        /// </summary>
        internal void ShowMessageBoxSearchFailed(Exception exeption)
        {
            JVWorkspaceView.WorkspaceView.JVWorkspaceView jvWorkspaceView = GetView(ViewType.MainFrame) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
            if (jvWorkspaceView != null)
            {
                jvWorkspaceView.ShowMessageBoxSearchFailed(exeption);
            }
        }

        #endregion

        #region Go to object by ID

        /// <summary>
        /// Opens the go-to-ID dialog, owned by the given workspace view. The call must run on that
        /// view's UI thread.
        /// </summary>
        private void GotoObjectById(IJVView view, JVItemBase item)
        {
            JVWorkspaceView.WorkspaceView.JVWorkspaceView jvWorkspaceView = view as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
            if (jvWorkspaceView == null || jvWorkspaceView.IsDisposed)
            {
                return;
            }

            // When called from another thread, the method re-queues itself with the same arguments
            // through BeginInvoke and returns. The queued call passes the checks above again.
            if (jvWorkspaceView.InvokeRequired)
            {
                jvWorkspaceView.BeginInvoke(new Action<IJVView, JVItemBase>(GotoObjectById), view, item);
                return;
            }

            // The dialog is created, subscribed and shown only once. Later calls make the existing
            // dialog visible instead of creating a second one.
            if (_dlgGotoObjectId == null || _dlgGotoObjectId.IsDisposed)
            {
                _dlgGotoObjectId = new DlgGotoObjectId();
                _dlgGotoObjectId.FindNext += OnGotoObjectId;
                _dlgGotoObjectId.Show(jvWorkspaceView);
            }
            else
            {
                _dlgGotoObjectId.Visible = true;
            }
        }

        /// <summary>
        /// Every workspace view in _listViews receives the dialog and performs the go-to, not only
        /// the view that opened it.
        /// </summary>
        private void OnGotoObjectId(object sender, EventArgs e)
        {
            foreach (var view in _listViews)
            {
                var jvWorkspaceView = view as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
                if (jvWorkspaceView != null)
                {
                    jvWorkspaceView.GotoObjectId(_dlgGotoObjectId);
                }
            }
        }
        
        #endregion

        #region AddController
        /// <summary>
        /// Adds a new hardware controller to the project with the given guid
        /// </summary>
        /// <param name="guidParent">the guid of the project</param>
        public void AddController(Guid guidParent)
        {
            // Looks up the item by guid in the whole workspace and uses the first hardware view in
            // _listViews to add the controller. If the item is not found, an error is traced; if
            // no hardware view exists, nothing happens.
            var projItem = Model.Instance.WorkspaceItem.FindItemFromGuid(guidParent);

            if (projItem == null)
            {
                Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                    "Project not found. Cannot add hardware controller");
                return;
            }

            foreach (var view in _listViews)
            {
                var hardwareView = view as JVHardwareView;
                if (hardwareView != null)
                {
                    AddController(hardwareView, projItem);
                    return;
                }
            }
        }

        /// <summary>
        /// Adds a controller to the project that owns the given item. The project's hardware,
        /// data-source list and controller list must all exist, or the method returns without a
        /// message.
        /// </summary>
        private void AddController(IJVView view, JVItemBase item)
        {
            // get the controller list
            var wsItem = item as JVWorkspaceItemBase;
            if (wsItem == null)
                return;

            var projItem = wsItem.Project;
            if (projItem == null)
                return;

            if (projItem.HardwareItem == null ||
                projItem.HardwareItem.DataSourceListItem == null ||
                projItem.HardwareItem.DataSourceListItem.ControllerListItem == null)
                return;

            var controllerList = projItem.HardwareItem.DataSourceListItem.ControllerListItem;

            try
            {
                // The names of the existing controllers are passed to the dialog.
                List<string> listControllerNames = new List<string>();
                foreach (var controller in controllerList.Items)
                {
                    listControllerNames.Add(controller.Name);
                }

                DlgAddNewHardwareController dlgNewController = new DlgAddNewHardwareController(listControllerNames);
                if (dlgNewController.ShowDialog(view) == DialogResult.OK)
                {
                    string newControllerName;
                    JVCommServiceTemplate pNewTemplate;
                    // When the dialog returns OK but yields no name and template, nothing is
                    // added.
                    if (dlgNewController.TryGetNewController(out newControllerName, out pNewTemplate))
                    {
                        // The model creates the controller; the view is then told about the new
                        // item, and the project is updated.
                        var pNewController = Model.Instance.AddHardwareController(projItem, newControllerName, pNewTemplate);
                        view.OnItemAdded(pNewController);
                        //Update the item to force redraw of tooltip with menu
                        UpdateItem(projItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog or the model are shown as an error box, not rethrown.
                MessageBox.Show(view, string.Format(Resources.JVWorkspaceController_AddController_0, ex.Message), Resources.JVWorkspaceController_AddController_Add_Controller_Failed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region DeleteController
        /// <summary>
        /// Deletes a hardware controller. When variables reference it, a Yes/No warning replaces
        /// the normal confirmation and the references are cleared before deletion.
        /// </summary>
        private void DeleteController(IJVView view, JVItemBase item)
        {
            var pControllerItem = item as JVControllerItem;
            if (pControllerItem == null)
                return;

            // delete the hardware controller
            bool askForDeletion = true;

            List<VariableItem> referencedVariables = pControllerItem.GetReferencedVariables();
            if (referencedVariables.Count > 0)
            {
                var result = MessageBox.Show(view,
                    Resources.JVWorkspaceController_DeleteController_There_is_at_least_one_Variable__which_uses_this_controller__Do_You_want_to_delete_the_controller_anyway,
                    Resources.JVWorkspaceController_DeleteController_Delete_Controller + pControllerItem.Name,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.No)
                    return;

                askForDeletion = false;
                // Each referencing variable loses both its direct hardware guid and its
                // tag-database hardware flag, so neither match used in ShowReferences applies any
                // more. This runs before the model deletion below.
                foreach (var variableItem in referencedVariables)
                {
                    variableItem.SourceHardwareGuid = Guid.Empty;
                    variableItem.SourceUseTagDBHardware = false;
                }
            }

            // Only reached with the flag still true when no variable referenced the controller.
            if (askForDeletion == true)
            {
                var result = DlgDontShowMeAgain.Show(view, "Delete controller",
                    Resources.JVWorkspaceController_DeleteController_Do_you_really_want_to_delete_the_selected_Controller,
                    Resources.JVWorkspaceController_DeleteController_Delete_Controller + pControllerItem.Name,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                    return;
            }

            try
            {
                // The parent is read before the model deletes the controller. The view is notified
                // only when this parent is a JVControllerListItem.
                var parentListItem = pControllerItem.Parent as JVControllerListItem;

                Model.Instance.DeleteHardwareController(pControllerItem);

                // tell the view that the item is to be removed
                if (parentListItem != null)
                {
                    // The first remaining controller is passed as the second argument, or null
                    // when the list is now empty.
                    JVItemBase lastItem = null;
                    if (parentListItem.Items.Count > 0)
                    {
                        lastItem = parentListItem.Items[0];
                    }
                    view.OnItemRemoved(parentListItem, lastItem);
                    //Update the item to force redraw of tooltip with menu
                    UpdateItem(parentListItem);
                    // The main frame's property grid is cleared and hidden after the deletion.
                    JVPropertyGridControl propGridControl = JVPropertyGridControl.InstanceOfMainFrameWithSink;
                    propGridControl.PropGridSetObject(null);
                    propGridControl.PropGridShow(false);
                }
            }
            catch (Exception ex)
            {
                // The format puts the controller name in {1} and the exception message in {0}.
                MessageBox.Show(view,
                    string.Format("Cannot delete Controller '{1}':\n{0}", ex.Message, pControllerItem.Name),
                    Resources.JVWorkspaceController_DeleteController_Delete_Controller_Failed,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion


        #region Camera
        /// <summary>
        /// Adds a camera with the next free name to the project of the given item
        /// </summary>
        private void AddCamera(IJVView view, JVItemBase item)
        {
            // get the hardwareview

            var wsItem = item as JVWorkspaceItemBase;
            // Like AddController, the item is walked up to its project, and the hardware and
            // camera list must exist.
            if (wsItem == null)
                return;

            var projItem = wsItem.Project;
            if (projItem == null)
                return;

            if (projItem.HardwareItem == null || projItem.HardwareItem.CameraListItem == null)
                return;

            var cameraView = projItem.HardwareItem.CameraListItem;

            //now we want to look for the next available name:
            List<string> cameraNames = new List<string>();
            foreach (var camera in cameraView.Items)
            {
                cameraNames.Add(camera.Name);
            }

            // Picks the lowest free number starting at 1. Example: with Camera1 and Camera2
            // present the loop ends at Camera3; with only Camera2 present, Camera1 is used at
            // once.
            string name = "Camera1";
            int i = 1;
            while (cameraNames.Contains(name))
            {
                i++;
                name = "Camera" + i;
            }

            JVCameraItem newCamera;
            // The model creates the camera and returns the new item through the out parameter,
            // which is then announced to the calling view only.
            Model.Instance.AddNewCamera(projItem, name, out newCamera);

            view.OnItemAdded(newCamera);
        }


        /// <summary>
        /// Deletes the given camera, asking first if it is in use
        /// </summary>
        private void DeleteCamera(IJVView view, JVItemBase itemBase)
        {
            JVCameraItem cameraItem = itemBase as JVCameraItem;
            if (cameraItem == null)
                return;

            // Use is checked by project guid and camera name. A camera that is not in use is
            // deleted without any confirmation.
            bool isCameraInUse = Model.Instance.IsCameraItemInUse(cameraItem.Project.Guid, cameraItem.Name);
            if (isCameraInUse == true)
            {
                var result = DlgDontShowMeAgain.Show(
                    (IWin32Window)GetView(ViewType.MainFrame), @"Delete camera",
                    string.Format("The camera '{0}' is in use.\nDo you really want to delete camera?",
                        cameraItem.Name), Resources.JVWorkspaceController_DeleteCamera_Delete_Camera_Failed, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                    return;
                // On Yes, the model is told that the camera's name changed to an empty string
                // before the camera is deleted.
                Model.Instance.OnCameraItemNameChanged(cameraItem.Project.Guid, cameraItem.Name, "");
            }

            Model.Instance.DeleteCamera(cameraItem);
            // Every view is refreshed with the resource hint, unlike AddCamera, which notifies
            // only the calling view.
            UpdateViews(ViewUpdateHint.ViewUpdateHint_Resource);
        }
        #endregion
        
    }
}
