/*
 * Routes command strings from the views to handler methods, keeps the registered views, and passes
 * refreshes, redraws, insertions and selections on to each of them. Several COM-exported entry
 * points may be called off the UI thread, so they look up the workspace view and re-post
 * themselves through BeginInvoke before they show any dialog. Dialogs collect the user's input,
 * the Model singleton (or the COM sink) makes the workspace or project change, and the views are
 * then told about new items through OnItemAdded. Views only receive these broadcasts after they
 * have been registered with AddView.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceView.WorkspaceController;

public partial class JVWorkspaceController : Solnolia.Common.COM.ComObjectLoader, IJVWorkspaceControllerCOM, IJVWorkspaceController
{
    #region Public Methods

    /// <summary>
    /// Dispatches on an exact, case-sensitive match of sCommand. A string with no case does
    /// nothing. Handlers receive only the arguments they need, so some ignore view, item or both.
    /// </summary>
    public void OnCommand(IJVView view, JVItemBase item, string sCommand)
    {
        Trace.Write("JVWorkspaceController::OnContextMenuCommand(sCommand=" + sCommand + ")\n");
        switch (sCommand)
        {
            case "AddProject":
                AddProject(view);
                break;
            case "ImportISOFile":
                ImportISOFile(view);
                break;
            case "SetActiveProject":
                SetActiveProject(view, item);
                break;
            case "SetActiveMask":
                SetActiveMask(view, item);
                break;
            case "SetActiveExtendedMask":
                SetActiveExtendedMask(view, item);
                break;
            case "SetActiveCommService":
                SetActiveCommService(view, item);
                break;
            case "SelectDeployLanguages":
                SelectDeployLanguages(view, item);
                break;
            case "ExportResourceToCSV":
                ExportResourceToCSV(view, item);
                break;
            case "ImportResourceFromCSV":
                ImportResourceFromCsv(view, item);
                break;
            case "AddMask":
                AddMask(view, item);
                break;
            case "AddFolder":
                AddFolder(view, item);
                break;
            case "AddResource":
                AddResource(view, item);
                break;
            case "AddTagDB":
            // Both the plain and the project-prefixed command key run the same tag database
            // handler.
            case "Project.AddTagDB":
                AddTagDb(view, item);
                break;
            case "AddFiles":
                AddFiles(view, item);
                break;
            case "AddEvent":
                AddEvent(view, item);
                break;
            case "RemoveEvent":
                RemoveEvent(item);
                break;
            case "BuildAll":
                BuildAll();
                break;
            case "Build":
                Build(item);
                break;
            case "CleanOutput":
                CleanOutput(item);
                break;
            case "Deploy":
                Deploy(item);
                break;
            case "Copy":
                Copy(item);
                break;
            case "Edit":
                Edit(item);
                break;
            case "Open":
                Open(item);
                break;
            case "Delete":
                Delete(view, item);
                break;
            case "Save":
                // Save from a command always passes false as its third argument.
                Save(view, item, false);
                break;
            case "OpenFolder":
                OpenFolder(item);
                break;
            case "Properties":
                Properties(item);
                break;
            case "Find":
                // Find uses neither the view nor the item it was called with.
                FindObjectByName();
                break;
            case "GotoObject":
                GotoObjectById(view, item);
                break;
            case "AddController":
                AddController(view, item);
                break;
            case "DeleteController":
                DeleteController(view, item);
                break;
            case "AddCamera":
                AddCamera(view, item);
                break;
            case "DeleteCamera":
                DeleteCamera(view, item);
                break;
            case "DeleteDisplay":
                DeleteDisplay(item);
                break;
            case "AddDisplay":
                AddDisplay(view, item);
                break;
            case "SetActiveDisplay":
                SetActiveDisplay(view, item);
                break;
            case "SetExtendedDisplay":
                SetExtendedDisplay(view, item);
                break;
            case "AddMacro":
                AddMacro(view, item);
                break;
            case "RemoveMacro":
                RemoveMacro(view, item);
                break;
            case "RemoveObject":
                RemoveObject(view, item);
                break;
            case "BookmarkToggle":
                BookmarkToggle(view);
                break;
            case "BookmarkNext":
                BookmarkNext(view);
                break;
            case "BookmarkPrevious":
                BookmarkPrevious(view);
                break;
            case "BookmarkClear":
                BookmarkClear(view);
                break;
            case "EnableTooltips":
                ToggleShowTooltip(view);
                break;
            case "CollapseAll":
                CollapseAll(view);
                break;
            case "CollapseAllButThis":
                CollapseAllButThis(view, item);
                break;
            case "AddProjectLanguage":
                AddProjectLanguage(view, item);
                break;
            case "DeleteProjectLanguage":
                DeleteProjectLanguage(view, item);
                break;
            case "SetAsActiveProjectLanguage":
                // The command key and the handler name differ here, so renaming either side must
                // keep this mapping.
                SetAsActiveResourceLanguage(view, item);
                break;
            case "ShowReferences":
                ShowReferences(item);
                break;
            case "ExchangeResourceNamespaces":
                ExchangeResourceNamespaces(view, item);
                break;
            case "AddOpcUaConnection":
                AddOpcUaConnection(view, item);
                break;
            case "DeleteOpcUaConnection":
                DeleteOpcUaConnection(view, item);
                break;
            case "RenameProject":
                RenameProject(item);
                break;
            case "RenameWorkspace":
                RenameWorkspace(item);
                break;
        }
    }

    /// <summary>
    /// Adds the view to the list
    /// </summary>
    public void AddView(IJVView view)
    {
        // Null views are dropped, so the broadcast loops below never meet a null entry. Duplicates
        // are not filtered, so a view added twice gets every broadcast twice.
        if (view != null)
        {
            _listViews.Add(view);
        }
    }

    /// <summary>
    /// Returns the first registered view of the requested type, so registration order decides when
    /// two views share a type. Returns null when none matches, and callers check for that.
    /// </summary>
    public IJVView GetView(ViewType vt)
    {
        foreach (IJVView view in _listViews)
        {
            if (view.GetViewType() == vt)
            {
                return view;
            }
        }

        return null;
    }

    public void UpdateViews(ViewUpdateHint hint)
    {
        foreach (IJVView view in _listViews)
        {
            view.UpdateView(hint);
        }
    }

    /// <summary>
    /// A null item means a full redraw of each view instead of redrawing a single item.
    /// </summary>
    public void UpdateItem(IJVItemBase item)
    {
        foreach (IJVView view in _listViews)
        {
            if (item == null)
            {
                view.Redraw();
            }
            else
            {
                view.RedrawItem(item);
            }
        }
    }

    /// <summary>
    /// Returns quietly when no workspace is loaded, because the insertion is delegated to the
    /// workspace item.
    /// </summary>
    public void InsertItem(Guid guidProject, long nParentTreeItemIdentifier, string sChildItemPath)
    {
        Model model = Model.Instance;
        if (model.WorkspaceItem == null)
        {
            return;
        }

        JVItemBase item = Model.Instance.WorkspaceItem.InsertItem(guidProject, nParentTreeItemIdentifier, sChildItemPath);

        // Views are notified only when the model actually created an item. A null result leaves
        // every view unchanged.
        if (item != null)
        {
            foreach (IJVView view in _listViews)
            {
                view.OnItemAdded(item);
            }
        }
    }

    public void SelectItem(JVItemBase item)
    {
        foreach (IJVView view in _listViews)
        {
            view.SelectItem(item);
        }
    }

    #endregion

    #region COMExportedMethods

    /// <summary>
    /// The pointer identifies the object for the views. The zero pointer sent by native callers
    /// means there is no specific object, so every view gets a general update with the same hint.
    /// </summary>
    public void RefreshViewItem(IntPtr ptrObject, ViewUpdateHint hint)
    {
        // when called from native it is null (0)
        if (ptrObject == IntPtr.Zero)
        {
            UpdateViews(hint);
        }
        else
        {
            foreach (IJVView view in _listViews)
            {
                view.RefreshObject(ptrObject, hint);
            }
        }
    }

    /// <summary>
    /// Guid-based twin of RefreshViewItem: Guid.Empty falls back to a general update of each view,
    /// and any other Guid is resolved by each view.
    /// </summary>
    public void RefreshViewItem2(Guid guidObject, ViewUpdateHint hint)
    {
        // when called from native it is null (0)
        if (guidObject == Guid.Empty)
        {
            UpdateViews(hint);
        }
        else
        {
            foreach (IJVView view in _listViews)
            {
                view.RefreshObject2(guidObject, hint);
            }
        }
    }

    /// <summary>
    /// Only the concrete workspace view handles event item refreshes. If that view is missing or of
    /// another type, the call does nothing.
    /// </summary>
    public void RefreshViewEventItem(VariableItem varItem)
    {
        //when called from native code. 
        JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView = GetView(ViewType.Workspace) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
        if (workspaceView == null)
        {
            return;
        }

        workspaceView.RefreshViewEventItem(varItem);
    }

    /// <summary>
    /// A new workspace may only be created while the model exists and no valid workspace is loaded.
    /// </summary>
    public bool CanCreateNewWorkspace()
    {
        return Model.Instance != null && !Model.Instance.IsValidWorkspace();
    }

    /// <summary>
    /// The check runs again after marshaling, because the re-posted call re-enters this method from
    /// the top on the UI thread.
    /// </summary>
    public void CreateNewWorkspace()
    {
        if (!CanCreateNewWorkspace())
        {
            return;
        }

        JVWorkspaceView.WorkspaceView.JVWorkspaceView view =
            GetView(ViewType.Workspace) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
        if (view == null)
        {
            return;
        }

        // Without this re-post, the modal dialog below would be shown from the calling thread. The
        // return stops the original call after queuing.
        if (view.InvokeRequired)
        {
            view.BeginInvoke(new Action(CreateNewWorkspace));
            return;
        }

        JVWorkspaceView.Dialogs.DlgCreateWorkspace dlg = new JVWorkspaceView.Dialogs.DlgCreateWorkspace();
        if (dlg.ShowDialog(view) == DialogResult.OK)
        {
            // The workspace is loaded only if creation succeeded. A failed creation leaves the
            // current state as it was.
            if (Model.Instance.CreateNewWorkspace(dlg.FullPath))
            {
                Model.Instance.LoadWorkspace(dlg.FullPath, true);
            }
        }
    }

    public bool CanAddNewProject()
    {
        return Model.Instance != null;
    }

    /// <summary>
    /// Public entry point. It checks that the workspace view still exists and is not disposed, then
    /// runs the private overload on the UI thread. That overload always receives a null owner view.
    /// </summary>
    public void ImportISOObjectFile(string isoObjectFile)
    {
        JVWorkspaceView.WorkspaceView.JVWorkspaceView view =
            GetView(ViewType.Workspace) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
        if (view == null || view.IsDisposed)
        {
            return;
        }

        if (view.InvokeRequired)
        {
            view.BeginInvoke(new Action<IJVView, string>(ImportISOObjectFile), null, isoObjectFile);
            return;
        }

        ImportISOObjectFile(null, isoObjectFile);
    }

    /// <summary>
    /// Shows the import dialog. Depending on the user's choice it creates a new workspace first,
    /// then adds a project and hands the object pool file to the COM sink for the actual import.
    /// </summary>
    private void ImportISOObjectFile(IJVView view, string isoObjectFile)
    {
        JVWorkspaceView.Dialogs.DlgImportISOObjectPool dlg =
            new JVWorkspaceView.Dialogs.DlgImportISOObjectPool
            { ISOObjectpoolFullFileName = isoObjectFile };
        if (dlg.ShowDialog(view) == DialogResult.OK)
        {
            // If creating the new workspace fails, nothing is loaded. The project is then added to
            // whatever workspace is already loaded, or the method stops at the next check.
            if (!dlg.AddToCurrentWorkspace)
            {
                if (Model.Instance.CreateNewWorkspace(dlg.WorkspacePath))
                {
                    Model.Instance.LoadWorkspace(dlg.WorkspacePath, true, false);
                }
            }

            if (Model.Instance.WorkspaceItem == null)
            {
                return;
            }

            JVProjectItem newItem = Model.Instance.WorkspaceItem.AddProject(dlg.ProjectPath,
                dlg.PlatformType, dlg.DisplayTemplate,
                dlg.DisplayName,
                dlg.AddExisting, false, true,
                true);

            if (newItem == null)
            {
                return;
            }

            bool renumberObjects = dlg.RenumberObjectsAfterImport;
            // The import is keyed by the new project's Guid, so it can only happen after
            // AddProject has returned a project item.
            Model.Instance.ComSink.OnImportISOObjectPool(newItem.Guid, dlg.ISOObjectpoolFullFileName, renumberObjects);
        }
    }

    /// <summary>
    /// Resolves project, object pool item and macro type in that order. Each failure is traced as
    /// an error and returns false. On success it delegates to the overload with the project's
    /// platform type.
    /// </summary>
    public bool EditMacro(Guid guidProject, IntPtr ptrMacro)
    {
        JVProjectItem project = Model.Instance.GetProjectFromGuid(guidProject);
        if (project == null)
        {
            Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Edit macro failed, project not found");
            return false;
        }

        ObjectPoolItem objItem = project.ObjectPool.GetObjectPoolItem(ptrMacro);
        if (objItem == null)
        {
            Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Edit macro failed, macro not found");
            return false;
        }

        MacroItem macroItem = objItem as MacroItem;
        if (macroItem == null)
        {
            Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Edit macro failed, not a macro");
            return false;
        }

        return EditMacro(macroItem, project.PlatformType);
    }

    /// <summary>
    /// Follows the same guard, lookup and UI-thread re-post sequence as CreateNewWorkspace before
    /// opening the add-project flow.
    /// </summary>
    public void AddNewProject()
    {
        if (!CanAddNewProject())
        {
            return;
        }

        JVWorkspaceView.WorkspaceView.JVWorkspaceView view =
            GetView(ViewType.Workspace) as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
        if (view == null)
        {
            return;
        }

        if (view.InvokeRequired)
        {
            view.BeginInvoke(new Action(AddNewProject));
            return;
        }

        AddProject(view);
    }

    /// <summary>
    /// After the model opens the project, the COM sink is told to load the active project's object
    /// pool. This happens only if a sink is attached, the workspace is valid and an active project
    /// exists.
    /// </summary>
    public void ShellOpenProject(string sNewProjectName)
    {
        Model.Instance.ShellOpenProject(sNewProjectName);
        if (ComSink != null && Model.Instance.IsValidWorkspace() && Model.Instance.WorkspaceItem.ActiveProject != null)
        {
            ComSink.OnLoadObjectPool(Model.Instance.WorkspaceItem.ActiveProject.Guid, ViewUpdateHint.UpdateStatusBar);
        }
    }

    public void ShowDockWnd(DockWndType type, bool bShow)
    {
        if (ComSink != null)
        {
            ComSink.OnShowDockingWindow(type, bShow);
        }
    }

    #endregion

    #region ExportedMethods_new

    /// <summary>
    /// Re-posts itself to the UI thread only when the view is a Control. A view that is not a
    /// Control runs the rest of the method on the calling thread.
    /// </summary>
    public void AddFolder(IJVView view, JVItemBase item)
    {
        Control viewAsControl = view as Control;
        if (viewAsControl != null && viewAsControl.InvokeRequired)
        {
            viewAsControl.BeginInvoke(new Action<IJVView, JVItemBase>(AddFolder), view, item);
            return;
        }

        JVWorkspaceItemBase workspaceItem = item as JVWorkspaceItemBase;
        if (workspaceItem == null)
        {
            return;
        }

        // The new folder is created beside the selected item, in the directory that contains the
        // item's path. Path.GetDirectoryName returns null for a root path, which ends the method
        // below.
        string folderPath = Path.GetDirectoryName(workspaceItem.ItemPath);
        if (folderPath != null && !Directory.Exists(folderPath))
        {
            return;
        }

        if (folderPath == null)
        {
            return;
        }

        Solnolia.Controls.Dialogs.DlgAddFolder dlg = new Solnolia.Controls.Dialogs.DlgAddFolder(item);
        // Only Cancel aborts. Any other dialog result continues with the entered folder name.
        if (dlg.ShowDialog(view) == DialogResult.Cancel)
        {
            return;
        }

        //Is the new folder already existing?? Ask the user if he wants to add this folder...
        folderPath = folderPath.Replace("/", "\\");
        if (!folderPath.EndsWith("\\"))
        {
            folderPath = folderPath + "\\";
        }

        bool existing = false;
        if (Directory.Exists(folderPath + dlg.FolderName))
        {
            // Ask the user ...
            string msg = string.Format(JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFolder_The_folder___0___already_exists__Do_you_want_to_add_this_folder_to_the_project, dlg.FolderName);
            if (DialogResult.No == MessageBox.Show(view, msg, dlg.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }
            // An existing directory is passed on to the model only after the user confirms with
            // Yes. Answering No ends the method without changes.
            existing = true;
        }

        JVFileItem newMaskitem;
        Model.Instance.AddFolder(workspaceItem, dlg.FolderName, existing, out newMaskitem);
        // Only the calling view is told about the new item, not every registered view.
        if (newMaskitem != null)
            view.OnItemAdded(newMaskitem);
    }

    /// <summary>
    /// Prefers the folder currently selected in the workspace view. Any other selection falls back
    /// to the project's visual folder item found by the given Guid.
    /// </summary>
    public void AddFolder(Guid guidProject)
    {
        JVFileItem item = GetView(ViewType.Workspace).GetSelectedItem() as JVFileItem;
        if (item != null)
        {
            if (item.ItemType.Equals(WorkspaceItemType.Folder))
            {
                AddFolder(GetView(ViewType.Workspace), item);
                return;
            }
        }

        JVVisuFolderItem visuFolderItem = Model.Instance.GetProjectFromGuid(guidProject).VisuFolderItem;
        if (visuFolderItem == null)
        {
            return;
        }

        AddFolder(GetView(ViewType.Workspace), visuFolderItem);
    }

    /// <summary>
    /// Uses the workspace view as the dialog owner, and re-posts itself with the same Guid when
    /// called off the UI thread. A missing or disposed view ends the call.
    /// </summary>
    public void AddPage(Guid guidParent)
    {
        IJVView view = GetView(ViewType.Workspace);

        JVWorkspaceView.WorkspaceView.JVWorkspaceView viewAsControl = view as JVWorkspaceView.WorkspaceView.JVWorkspaceView;
        if (viewAsControl == null || viewAsControl.IsDisposed)
        {
            return;
        }
        if (viewAsControl.InvokeRequired)
        {
            viewAsControl.BeginInvoke(new Action<Guid>(AddPage), guidParent);
            return;
        }

        JVWorkspaceItemBase item = Model.Instance.GetItemFromGuid(guidParent);
        if (item == null)
        {
            return;
        }

        JVFileItem newItem;
        DialogResult res = AddMaskWithDialog(view, item, out newItem);
        // Only an OK result adds the new page to the workspace view and selects it. Other results
        // leave the view as it was.
        if (res == DialogResult.OK)
        {
            view.OnItemAdded(newItem);
            view.SelectItem(newItem);
        }
    }

    public void RemoveFile(Guid guidFileItem)
    {
        return;
    }

    #endregion
}
