/*
 * Runs the workspace controller's project commands: adding a new or existing project, picking the
 * active project, mask, extended mask or communication service, choosing which languages to
 * deploy, exporting and importing resources as CSV, and adding masks. Each command takes the
 * calling view, which owns any dialog it shows and is redrawn or told about new items. Changes go
 * through the Model.Instance singleton; views learn of them through OnItemAdded, UpdateItem,
 * UpdateViews or the COM sink. AddProject is the longest path: add dialog, optional conversion of
 * an older project file, Model AddProject, view notifications, optional start page, default
 * notification styles on JVER Linux platforms, then save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
 
using Solnolia.Common;
using Solnolia.JVWorkspaceView;
using Solnolia.JVWorkspaceView.Dialogs;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceView.Properties;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView;
using Solnolia.JVWorkspaceModel;
using DevExpress.Skins;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceView.ResourceView;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    public partial class JVWorkspaceController : Solnolia.Common.COM.ComObjectLoader, IJVWorkspaceControllerCOM
        {

            #region Methods
            private void AddProject(IJVView view)
            {
                // The dialog class depends on the ISO designer environment flag; both satisfy
                // IDlgAddProject, so the rest of the method treats them the same way.
                IDlgAddProject dlg;
                if (Solnolia.Common.Contracts.Environment.JVEnvironment.IsISODesigner)
                    dlg = new DlgAddISOProject();
                else
                    dlg = new DlgAddProject();

                
                // Nothing changes unless the user confirms; Cancel leaves the workspace as it was.
                if (dlg.ShowDialog(view) == DialogResult.OK)
                {
                    
                    // When the project should not go into the current workspace, a new workspace
                    // is created at the chosen path and loaded only if creation returns true.
                    if (! dlg.AddToCurrentWorkspace
                      && Model.Instance.CreateNewWorkspace(dlg.WorkspacePath))
                    {
                        Model.Instance.LoadWorkspace(dlg.WorkspacePath, false, true);
                    }
                    // If creation failed and no workspace was loaded before, there is nothing to
                    // add the project to, so the command ends without a message.
                    if (Model.Instance.WorkspaceItem == null)
                        return;


                    // True for new projects, false for imports; it is passed to AddProject and
                    // also gates the start page below.
                    bool bNewProject = !dlg.AddExisting;

                    // Declared outside the try so the code after the catch can use them; the catch
                    // always returns, so newProject is assigned whenever that code runs.
                    JVProjectItem newProject;
                    IJVView workspaceTreeView;
                    IJVView workspaceProjectView;
                    JVWorkspaceItemBase selectItem;
                    
                    try
                    {
                        // Starts as the path from the dialog and is replaced by the conversion
                        // destination when an imported project gets converted.
                        var projectPath = dlg.ProjectPath;
                        // only import could require a conversion 
                        if (dlg.AddExisting)
                        {
                            // check if conversion is needed 
                            CJVERProjectConverter converter = new CJVERProjectConverter();
                            // Only a placeholder; IsConversionNeeded overwrites it through the out
                            // parameter.
                            Solnolia.Common.DataTypes.JetViewSystem.ConversionType resultType = new Solnolia.Common.DataTypes.JetViewSystem.ConversionType();
                            bool resultValueConversion = converter.IsConversionNeeded(dlg.ProjectPath, out resultType);
                            bool hasPlatformsUnsupportedInRRFDesigner = false;
                            // When no conversion is needed, the existing project is added straight
                            // from its own path.
                            if (true == resultValueConversion)
                            {
                                // Fallback text for the message when the project file has no root
                                // element.
                                string oldVersion = "unknown";
                                XmlDocument doc = new XmlDocument();
                                // Reads the project file as XML only to get its old version; a
                                // load or parse error goes to the catch below and is shown as an
                                // add-project error.
                                doc.Load(dlg.ProjectPath);
                                if (doc.DocumentElement != null)
                                {
                                    oldVersion = doc.DocumentElement.GetAttribute("ProductVersion");
                                }

                                // Builds the prompt from the file's ProductVersion attribute and
                                // the running product version in four parts, for example 1.2.3.4.
                                string message = string.Format(converter.GetResourceString("CONVERSION_MESSAGE"), oldVersion, Solnolia.Common.Contracts.ProductVersionInfo.ProductInfo.Current.Version.ToString(4));
                                string caption = converter.GetResourceString("CONVERSION_CAPTION");
                                // Projects that need the runtime update get their own confirmation
                                // first; Cancel ends the import.
                                if (resultType.HasFlag(Solnolia.Common.DataTypes.JetViewSystem.ConversionType.NEED_RT_UPDATE_40))
                                {
                                    message = converter.GetResourceString("CONVERSION_NEED_RT_UPDATE_40");
                                    if (DialogResult.OK != MessageBox.Show(view, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                                    {
                                        return;
                                    }
                                }
                                // Second confirmation. message holds the runtime-update text if
                                // the branch above ran, and the version text otherwise; anything
                                // but OK ends the import.
                                if (DialogResult.OK != MessageBox.Show(view, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
                                {
                                    return;
                                }
                                // Default destination is the project's own folder, which is used
                                // when the NEEDED flag is not set.
                                string newValueConversionDestination = Path.GetDirectoryName(projectPath);
                                // With NEEDED set, the user must choose a separate destination
                                // folder that exists and is empty.
                                if (resultType.HasFlag(Solnolia.Common.DataTypes.JetViewSystem.ConversionType.NEEDED))
                                {
                                    // Asked before the folder choice; Yes is recorded so the same
                                    // question is not asked again after conversion.
                                    if (resultType.HasFlag(Solnolia.Common.DataTypes.JetViewSystem.ConversionType.UNSUPPORTED_PLATFORMS_PROJECT))
                                    {
                                        message = converter.GetResourceString("CONVERSION_UNSUPPORTED_PLATFORMS_PROJECT");
                                        if (DialogResult.Yes != MessageBox.Show(view, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                        {
                                            return;
                                        }
                                        hasPlatformsUnsupportedInRRFDesigner = true;
                                    }
                                    FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                                    folderBrowserDialog.Description = converter.GetResourceString("SELECT_CONVERSION_FOLDER");
                                    folderBrowserDialog.ShowNewFolderButton = true;
                                    // Closing the folder browser without OK aborts the import.
                                    if (DialogResult.OK != folderBrowserDialog.ShowDialog(view))
                                    {
                                        return;
                                    }
                                    newValueConversionDestination = folderBrowserDialog.SelectedPath;
                                    DirectoryInfo di = new DirectoryInfo(newValueConversionDestination);
                                    // A path that does not exist stops the conversion with a fixed
                                    // English message.
                                    if (!di.Exists)
                                    {
                                        message = "Directory does not exist \nConversion stopped";
                                        MessageBox.Show(view, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return;
                                    }
                                    // Any file or subdirectory in the chosen folder stops the
                                    // conversion, so converted output never mixes with existing
                                    // content.
                                    if (((di.GetFiles().Length != 0)
                                      || (di.GetDirectories().Length != 0)))
                                    {
                                        message = converter.GetResourceString("CONVERSION_FOLDER_NOT_EMPTY");
                                        MessageBox.Show(view, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return;
                                    }
                                }
                                // do the conversion
                                bool resultIsSuccessful = converter.DoConvert(false, dlg.ProjectPath, ref newValueConversionDestination, resultType);
                                // DoConvert may change the destination through its ref argument.
                                // The XOR flips NEEDED: set before means cleared now, and cleared
                                // before means set now.
                                resultType = resultType ^ Solnolia.Common.DataTypes.JetViewSystem.ConversionType.NEEDED;
                                // Worked case: flags NEEDED|UNSUPPORTED_PLATFORMS_PROJECT become
                                // UNSUPPORTED_PLATFORMS_PROJECT after the XOR, so this is true.
                                // UNSUPPORTED_PLATFORMS_PROJECT alone gains NEEDED, so this is
                                // false.
                                bool hasPlatformsUnsupportedInJBTDesigner = resultType.HasFlag(Solnolia.Common.DataTypes.JetViewSystem.ConversionType.UNSUPPORTED_PLATFORMS_PROJECT) && (!resultType.HasFlag(Solnolia.Common.DataTypes.JetViewSystem.ConversionType.NEEDED));
                                // Asks about unsupported platforms only after a successful
                                // conversion, and only if the user was not asked already before
                                // the folder choice.
                                if ((true == resultIsSuccessful)
                                        && (true == hasPlatformsUnsupportedInJBTDesigner)
                                        && (false == hasPlatformsUnsupportedInRRFDesigner))
                                {
                                    message = converter.GetResourceString("CONVERSION_UNSUPPORTED_PLATFORMS_PROJECT");
                                    if (DialogResult.Yes != MessageBox.Show(view, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                    {
                                        return;
                                    }
                                    // The && short-circuits, so the unsupported-platform pass runs
                                    // only when the earlier conversion succeeded; No ends the
                                    // import without showing the log.
                                    resultIsSuccessful = resultIsSuccessful && converter.DoConvertUnsupportedPlatforms(dlg.ProjectPath, true, false);
                                }
                                // The conversion log is shown for success and failure alike; a
                                // failure then ends the import.
                                converter.ShowConversionLog(resultIsSuccessful);
                                if (true != resultIsSuccessful)
                                {
                                    return;
                                }
                                // The project is added from whatever destination DoConvert left in
                                // the ref variable, not from the original file.
                                projectPath = newValueConversionDestination;
                            }
                        }
                        // Hands every dialog choice to the workspace model. A null result is
                        // reported below; an exception goes to the catch.
                        newProject = Model.Instance.WorkspaceItem.AddProject(projectPath,
                        dlg.PlatformType,
                        dlg.DisplayTemplate,
                        dlg.DisplayName,
                        dlg.AddExisting,
                        bNewProject,
                        dlg.CreateWorkingSet,
                        dlg.AddStartPage);
                    }
                    catch (Exception ex)
                    {
                        // Joins the whole InnerException chain; an outer "A" wrapping an inner "B"
                        // gives "A \nB".
                        var strMessage = ex.Message;
                        while (ex.InnerException != null)
                        {
                            ex = ex.InnerException;
                            strMessage = strMessage + " \n" + ex.Message;
                        }
                        
                        // The trace entry replaces newlines with spaces so it stays on one line,
                        // while the message box keeps them.
                        Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddProject_Error_adding_a_new_project + ": " + strMessage.Replace("\n", " "));

                        MessageBox.Show(view, strMessage, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddProject_Error_adding_a_new_project, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // A null project means the model refused to add it without throwing; the user
                    // gets the generic cannot-add message.
                    if (newProject == null)
                    {
                        MessageBox.Show(view, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddProject_Cannot_add_project, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddProject_Error_adding_a_new_project, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    else
                    {
                        // Starts with the project as selection; the visu folder and each opened
                        // file replace it in turn, so the last opened file ends up selected.
                        selectItem = newProject;
                        // Both views are fetched for every branch, because the project view is
                        // expanded below whatever path was taken.
                        workspaceTreeView = GetView(ViewType.WorkspaceTreeView);
                        workspaceProjectView = GetView(ViewType.WorkspaceProjectView);

                        // Three cases: a new project in the current workspace gets item-by-item
                        // notifications, an imported project is reloaded through the COM sink, and
                        // a new project in a new workspace refreshes all views.
                        if (dlg.AddToCurrentWorkspace && !dlg.AddExisting)
                        {
                            workspaceTreeView.OnItemAdded(newProject);
                            workspaceProjectView.OnItemAdded(newProject);
                            // The hardware view may be absent, hence the null-conditional call.
                            GetView(ViewType.HardwareView)?.OnItemAdded(newProject);

                            // The visu folder becomes the selection if the project has one.
                            if (newProject.VisuFolderItem != null)
                            {
                                workspaceTreeView.OnItemAdded(newProject.VisuFolderItem);
                                selectItem = newProject.VisuFolderItem;
                            }

                            List<JVWorkspaceItemBase> lstItems = new List<JVWorkspaceItemBase>();
                            // Collects the project's file items into lstItems so each one can be
                            // shown and opened.
                            newProject.FindChildItems(WorkspaceItemType.FileItem, true, lstItems);
                            foreach (var item in lstItems)
                            {
                                workspaceTreeView.OnItemAdded(item);
                                var fileItem = item as JVFileItem;
                                // Every file is added to the tree. All are opened except the
                                // global visu error dialog mask of a JVER-platform project, which
                                // stays closed and never becomes the selection.
                                if ((fileItem == null)
                                    || (fileItem.MaskType != MaskType.GlobalVisuErrorDialog)
                                    || (!PlatformIdentification.IsJVERPlatform(newProject.Platform)))
                                {
                                    Open(item);
                                    selectItem = item;
                                }
                            }
                            workspaceTreeView.SelectItem(selectItem);
                        }
                        else if (dlg.AddExisting)
                        {
                            // Imported projects reach the views only through the COM sink; without
                            // a sink this branch refreshes nothing.
                            if (ComSink != null)
                            {
                                ComSink.OnLoadObjectPool(newProject.Guid, ViewUpdateHint.ProjectChanged);
                            } 
                        }
                        else
                        {
                            // The workspace is new, so all views are rebuilt first and the files
                            // are then added and opened as in the first branch.
                            UpdateViews(ViewUpdateHint.ProjectChanged);
                            
                            List<JVWorkspaceItemBase> lstItems = new List<JVWorkspaceItemBase>();
                            newProject.FindChildItems(WorkspaceItemType.FileItem, true, lstItems);
                            foreach (var item in lstItems)
                            {
                                workspaceTreeView.OnItemAdded(item);
                                var fileItem = item as JVFileItem;
                                if ((fileItem == null)
                                    || (fileItem.MaskType != MaskType.GlobalVisuErrorDialog)
                                    || (!PlatformIdentification.IsJVERPlatform(newProject.Platform)))
                                {
                                    Open(item);
                                    selectItem = item;
                                }
                            }
                            workspaceTreeView.SelectItem(selectItem);
                        }

                        // Runs for all three cases so the new project is shown expanded in the
                        // project view.
                        workspaceProjectView.Expand(newProject, true);

                        // create a new start page for new projects only
                        if (bNewProject && dlg.AddStartPage)
                        {
                            // Runs only for new projects when the dialog asked for a start page;
                            // the mask dialog is owned by the tree view, and a created mask is
                            // added, opened and selected.
                            JVFileItem newMask;
                            DialogResult dialogResult = AddMaskWithDialog(workspaceTreeView, newProject, out newMask);
                            if (dialogResult == DialogResult.OK)
                            {
                                workspaceTreeView.OnItemAdded(newMask);
                                Open(newMask);
                                workspaceTreeView.SelectItem(newMask);
                            }
                        }
                        // JVER Linux projects get default fill, line and font objects for the
                        // notification alarm window, created in the project's object pool.
                        if (PlatformIdentification.IsJVERLinuxPlatform(newProject.Platform))
                        {
                            // Create the notification default style objects and assign it
                            var fillStyle = (Solnolia.JetComponentFactory.Managed.FillStyleItem)newProject.ObjectPool.CreateNewObject(NativeObjectType.FillStyleItem, false);
                            // The object's ObjectId goes into the name, so an object with id 17 is
                            // named NotificationsAlarmWindowFill_17.
                            fillStyle.Name = "NotificationsAlarmWindowFill_" + (fillStyle as Solnolia.JetComponentFactory.Managed.ObjectPoolItem).ObjectId;
                            fillStyle.Color = Color.LightYellow;
                            var lineStyle = (Solnolia.JetComponentFactory.Managed.LineStyleItem)newProject.ObjectPool.CreateNewObject(NativeObjectType.LineStyleItem, false);
                            lineStyle.Name = "NotificationsAlarmWindowLine_" + (lineStyle as Solnolia.JetComponentFactory.Managed.ObjectPoolItem).ObjectId;
                            lineStyle.Color = Color.Gray;
                            var fontStyle = (Solnolia.JetComponentFactory.Managed.FontItem)newProject.ObjectPool.CreateNewObject(NativeObjectType.FontItem, false);
                            fontStyle.Name = "NotificationsAlarmWindowFont_" + (fontStyle as Solnolia.JetComponentFactory.Managed.ObjectPoolItem).ObjectId;

                            // Without a settings service, a temporary one is built with a no-op
                            // callback; it stores default settings whose dialog part uses the
                            // three new styles.
                            if (newProject.NotificationSettingsService == null)
                            {
                                var settings = new NotificationPolicy_Impl.ViewModels.VMNotificatonSettingsService(new NotificationPolicy_Impl.ViewModels.VMFileReadWriteService(), newProject, newProject.ObjectPool, (guid, b) => { });
                                var generalSettings = settings.GetDefaultGeneralSettings();
                                var dialogSettings = settings.GetDefaultDialogSettings();
                                dialogSettings.FillAttribute = fillStyle;
                                dialogSettings.LineAttribute = lineStyle;
                                dialogSettings.FontAttribute = fontStyle;
                                var newSettings = new NotificationPolicy_Impl.Models.NotificationSettings(generalSettings, dialogSettings);
                                settings.SetNotificationSettings(newSettings);
                            }
                            else
                            {
                                // With a service present, the dialog settings it returns are given
                                // the new styles directly, without calling
                                // SetNotificationSettings.
                                var settings = newProject.NotificationSettingsService.GetNotificationSettings();
                                settings.DialogSettings.FillAttribute = fillStyle;
                                settings.DialogSettings.LineAttribute = lineStyle;
                                settings.DialogSettings.FontAttribute = fontStyle;
                            }
                        }

                        // Saves after all additions, including the style objects, then signals
                        // that object pools are loaded.
                        newProject.Save(true, true, false);
                        Model.Instance.FireOnObjectPoolsLoaded();
                    }
                }
            }

            private void ImportISOFile(IJVView view)
            {
                // Passes an empty path, so the ISO import handles the file choice itself.
                ImportISOObjectFile(view, "");
            }

            /// <summary>
            /// Silently does nothing unless the item is a project that is not yet active and whose
            /// parent is a workspace item.
            /// </summary>
            private void SetActiveProject(IJVView view, JVItemBase item)
            {
                if (item == null)
                    return;

                JVProjectItem prj = item as JVProjectItem;
                if (prj == null)
                    return;

                if (prj.IsActiveProject)
                    return;

                var workspaceItem = prj.Parent as JVWorkspaceItem;
                if (workspaceItem == null)
                    return;

                // Setting ActiveProject on the parent workspace is the only change; a null view
                // skips the redraw.
                workspaceItem.ActiveProject = prj;
                if (view != null)
                {
                    view.Redraw();
                }
            }

            private void SetActiveMask(IJVView view, JVItemBase item)
            {
                if (item == null)
                    return;

                JVFileItem mask = item as JVFileItem;
                if (mask == null)
                    return;

                // Any file item is accepted here; the model decides what making it the active mask
                // means.
                Model.Instance.SetActiveMask(mask);
                if (view != null)
                {
                    view.Redraw();
                }
            }
            private void SetActiveExtendedMask(IJVView view, JVItemBase item)
            {
                if (item == null)
                    return;

                JVFileItem mask = item as JVFileItem;
                if (mask == null)
                    return;

                // Same guards as SetActiveMask, but the change goes to the extended-mask setting
                // in the model.
                Model.Instance.SetActiveExtendedMask(mask);
                if (view != null)
                {
                    view.Redraw();
                }
            }
            private void SetActiveCommService(IJVView view, JVItemBase item)
            {
                // A null item fails the cast, so no separate null check is needed.
                JVFileItem commserv = item as JVFileItem;
                if (commserv == null)
                    return;

                // Only communication service files can be made active; other file items are
                // ignored.
                if (commserv.ItemType != WorkspaceItemType.CommServiceFile)
                    return;
                // The current service is read before the change so its display can be refreshed
                // after it loses the active state.
                JVFileItem oldCommServ = (commserv.Parent as JVWorkspaceItemBase)?.CommServiceFile;

                try
                {
                    // If the model throws, the message is shown and no item is refreshed.
                    Model.Instance.SetActiceCommService(commserv);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(view, ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_SetActiveCommService_Set_Active_Communication_Service_failed, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Refreshes the old service, the new service and the project so all active markers
                // match the new state.
                UpdateItem(oldCommServ);
                UpdateItem(commserv);
                UpdateItem(commserv.Project);
            }

            private void SelectDeployLanguages(IJVView view, JVItemBase item)
            {
                // Works for any workspace item; the languages belong to the project that contains
                // it.
                JVWorkspaceItemBase workspaceItem = item as JVWorkspaceItemBase;
                if (workspaceItem == null)
                {
                    return;
                }
                JVProjectItem projectItem = workspaceItem.Project;
                if (projectItem != null)
                {
                    // Projects without user options or deployment options show no dialog.
                    Solnolia.Common.JetViewSystem.Deployment.DeploymentOptions deploymentOptions = projectItem.ProjectUserOptions?.DeploymentOptions;
                    if (deploymentOptions != null)
                    {
                        // The dialog receives all project languages and the current exclusion
                        // value; the user picks which languages to leave out.
                        var dlg = new JVDotNetApplications.Dialogs.Properties.DlgLanguagesToDeploy(projectItem.GetProjectLanguages(), deploymentOptions.GetLanguagesNotToDeploy());
                        if (dlg.ShowDialog(view) == DialogResult.OK)
                        {
                            string localNotToDeploy = dlg.GetLanguagesNotToDeploy();
                            // The model is written only when the returned value differs from the
                            // stored one, so confirming without changes modifies nothing.
                            if (deploymentOptions.GetLanguagesNotToDeploy() != localNotToDeploy)
                            {
                                Model.Instance.SetLanguagesNotToDeploy(projectItem.Guid, localNotToDeploy);
                            }
                        }
                    }
                }
            }

            private void ExportResourceToCSV(IJVView view, JVItemBase item)
            {
                var resourceItem = item as JVResourceItem;
                // A selected item that is not a resource, or a resource with no project, gets an
                // error message instead of the export.
                if (resourceItem == null || resourceItem.Project == null)
                {
                    MessageBox.Show(view, ResResourceManagement.CSVEXPORT_PLEASE_SELECT_A_VALID_RESOURCE, Solnolia.JVWorkspaceView.Properties.Resources.Text_ExportResourceToCSV, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var languagesNotToExport = new List<string>();
                // The dialog receives the empty list; the checks below depend on what it holds
                // once the dialog closes.
                var dlg = new DlgResourceLanguageHandling(resourceItem, languagesNotToExport, ResourceLanguageHandlingContext.workspaceTreeExportCsv);
                if (dlg.ShowDialog(view) != DialogResult.OK)
                {
                    return;
                }
                // A missing file name, a path without a directory or a directory that does not
                // exist ends the export without a message.
                if (dlg.CsvFile == null)
                {
                    return;
                }
                var directory = Path.GetDirectoryName(dlg.CsvFile);
                if (directory == null)
                {
                    return;
                }
                if (Directory.Exists(directory) == false)
                {
                    return;
                }
                // With no entries in the list the export stops silently; only a non-empty list
                // reaches the resource manager.
                if (languagesNotToExport.Count.Equals(0))
                {
                    return;
                }

                string outMessage;
                // The resource manager writes the CSV and returns a text that is shown whether it
                // worked or not.
                bool success = resourceItem.Project.ResourceManager.ResourceExportToCsv(resourceItem.Guid, languagesNotToExport, dlg.CsvFile, out outMessage);
                // The caption format gets Succeeded or Failed; success shows no icon and failure
                // shows the error icon.
                string captionFormatString = String.Format(Solnolia.JVWorkspaceView.Properties.Resources.Caption_Export_Format_String, (success ? Solnolia.JVWorkspaceView.Properties.Resources.Text_Succeeded : Solnolia.JVWorkspaceView.Properties.Resources.Text_Failed));
                MessageBoxIcon messageBoxIcon = (success ? MessageBoxIcon.None : MessageBoxIcon.Error);
                MessageBox.Show(view, outMessage, captionFormatString, MessageBoxButtons.OK, messageBoxIcon);
            }

            private void ImportResourceFromCsv(IJVView view, JVItemBase item)
            {
                var resourceItem = item as JVResourceItem;
                // Same validation and error text as the CSV export.
                if (resourceItem == null || resourceItem.Project == null)
                {
                    MessageBox.Show(view, ResResourceManagement.CSVEXPORT_PLEASE_SELECT_A_VALID_RESOURCE, Solnolia.JVWorkspaceView.Properties.Resources.Text_ExportResourceToCSV, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The dialog starts at the shared current folder and accepts only existing files.
                var openFileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    AddExtension = true,
                    Filter = ResFile.FILTER_CSV,
                    Title = ResResourceManagement.IMPORT_RESOURCE_FROM_CSV,
                    CheckFileExists = true,
                    InitialDirectory = JVEnvironment.ActualFolder
                };
                if (openFileDialog.ShowDialog(view) != DialogResult.OK)
                {
                    return;
                }
                // Remembers the chosen folder so the next file dialog opens there.
                JVEnvironment.ActualFolder = Path.GetDirectoryName(openFileDialog.FileName);

                string outMessage;


                var manager = resourceItem.Project.ResourceManager;
                // Shows a wait cursor during the import and resets it afterwards.
                Cursor.Current = Cursors.WaitCursor;
                bool success = manager.ResourceImportFromCsv(resourceItem.Guid, openFileDialog.FileName, out outMessage);
                Cursor.Current = Cursors.Default;

                // After a successful import, open resource grids are refreshed through the COM
                // sink, and the project and resource are marked modified so the change gets saved.
                if (success)
                {
                    //resource  has been changed from outside therefore update all associated editors
                    ComSink.OnRefreshResourceGrid(resourceItem.Project.Guid, resourceItem.Guid);
                    resourceItem.Project.IsModified = true;
                    var resource = manager.GetResource(resourceItem.Guid, false);
                    if (resource != null)
                        resource.IsModified = true;
                }
                // The result text and caption are built in the same way as for the export.
                string captionFormatString = String.Format(Solnolia.JVWorkspaceView.Properties.Resources.Caption_Import_Format_String, (success ? Solnolia.JVWorkspaceView.Properties.Resources.Text_Succeeded : Solnolia.JVWorkspaceView.Properties.Resources.Text_Failed));
                MessageBoxIcon messageBoxIcon = (success ? MessageBoxIcon.None : MessageBoxIcon.Error);
                MessageBox.Show(view, outMessage, captionFormatString, MessageBoxButtons.OK, messageBoxIcon);
            }

            /// <summary>
            /// The calling view both owns the mask dialog and receives the new mask, which it adds
            /// and selects; the mask is not opened here.
            /// </summary>
            private void AddMask(IJVView view, JVItemBase item)
            {
                JVFileItem newMask;
                DialogResult dialogResult = AddMaskWithDialog(view, item, out newMask);
                if (dialogResult == DialogResult.OK)
                {
                    view.OnItemAdded(newMask);
                    view.SelectItem(newMask);
                }
            }
            #endregion
        }
    }
