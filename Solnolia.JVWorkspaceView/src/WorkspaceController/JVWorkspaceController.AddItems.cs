/*
 * Implements the controller's "add" commands for masks, resources, plain files, tag DB files and
 * events, each opened from a workspace view. Each command follows the same pattern: check the
 * target item, show one or more dialogs, resolve file paths, call the workspace model or a helper
 * to create the item, and then notify the view and refresh the affected project. Failures are
 * written to the model's trace source and usually shown in a message box, and the command then
 * stops without adding anything. Resource adding can call itself again, silently, for extra
 * resource files produced by converting an older resource file, and every pass shares one
 * old-to-new resource id map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.COM;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.IsoLanguageManagement;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Dialogs;
using Solnolia.JVWorkspaceView.Dialogs.AddNewMask;
using Solnolia.JVWorkspaceView.WorkspaceView;
using Solnolia.Controls.Dialogs.AddEventISO;
using Solnolia.Controls.UserControls.AddEvent;
using Solnolia.Controls.Dialogs.DlgOverrideOrUseExistingFile;
using Solnolia.Controls.Utilities;

namespace Solnolia.JVWorkspaceView.WorkspaceController
{
    /// <summary>
    /// Controller class which synchronized the data (workspace objects COM objects) and the views
    /// </summary>
    public partial class JVWorkspaceController : ComObjectLoader, Solnolia.Common.Contracts.Workspace.IJVWorkspaceController, IJVWorkspaceControllerCOM
    {
        /// <summary>
        /// adds a new mask without the guid which is used within the ethernet-interface
        /// </summary>
        /// <param name="view">Reference to the workspace view, which called this method</param>
        /// <param name="item">Item (project, visu folder) where the new mask should be stored</param>
        /// <param name="newMask">new Mask</param>
        /// <returns>Result of the Dialog</returns>
        DialogResult AddMaskWithDialog(Solnolia.Common.Contracts.Workspace.IJVView view, JVItemBase item, out JVFileItem newMask)
        {
            newMask = null;
            DlgAddMaskBase dlgAdd;
            // The multi-display dialog is used only when the target is a workspace item whose
            // project platform is multi-display. Any other item, including one that is not a
            // workspace item, gets the plain mask dialog.
            if (item is JVWorkspaceItemBase workspaceItem && PlatformIdentification.IsMultiDisplayPlatform(workspaceItem.Project.PlatformType))
            {
                dlgAdd = new DlgAddMaskMultiDisplay(item);
            }
            else
            {
                dlgAdd = new DlgAddMask(item);
            }
            if (dlgAdd.ShowDialog(view as IWin32Window) == DialogResult.OK)
            {
                // The following three checks choose the folder that receives the mask in priority
                // order: a project item, then a visu folder item, then a file item that is a
                // folder. Each later check runs only if no earlier one has matched.
                string itemPath = "";
                JVWorkspaceItemBase maskFolderItem = null;
                if (item is JVProjectItem projectItem)
                {
                    // For a project, the mask is attached to the project's visu folder if there is
                    // one, but the file path always comes from the project file's directory. So a
                    // project at C:/Proj/a.jvp with name "Main" gives C:\Proj\Main plus the JVI
                    // extension, even when a visu folder is used.
                    if (projectItem.VisuFolderItem != null)
                    {
                        maskFolderItem = projectItem.VisuFolderItem;
                    }
                    else
                    {
                        maskFolderItem = projectItem;
                    }
                    itemPath = Path.GetDirectoryName(projectItem.ItemPath);
                }

                if (maskFolderItem == null)
                {
                    if (item is JVVisuFolderItem visuFolderItem)
                    {
                        maskFolderItem = visuFolderItem;
                        itemPath = Path.GetDirectoryName(visuFolderItem.ItemPath);
                    }
                }

                if (maskFolderItem == null)
                {
                    // A file item counts only when it is a folder. Its item path is already the
                    // directory, so no GetDirectoryName is applied.
                    if (item is JVFileItem fileItem)
                    {
                        if (fileItem.ItemType == WorkspaceItemType.Folder)
                        {
                            maskFolderItem = fileItem;
                            itemPath = fileItem.ItemPath;
                        }
                    }
                }

                // Items of any other kind, or a folder whose path is empty, end the command as if
                // the user had cancelled. No message is shown.
                if (maskFolderItem == null || string.IsNullOrEmpty(itemPath))
                {
                    return DialogResult.Cancel;
                }

                // The separator is normalised and a trailing backslash ensured, so the mask name
                // can be appended directly. For example, "C:/Proj" becomes "C:\Proj\".
                itemPath = itemPath.Replace("/", "\\"); // system uses / where we want \
                if (!itemPath.EndsWith("\\"))
                {
                    itemPath += "\\";
                }

                var project = maskFolderItem.Project;
                string pathToNewFile = itemPath + dlgAdd.MaskName + ResFile.EXT_JVI;

                // The model creates the mask file and its workspace item. A null result means
                // creation failed, and the code below then shows an error and returns None.
                newMask = JVWorkspaceModel.Model.Instance.AddNewMask(project, maskFolderItem, pathToNewFile,
                    dlgAdd.MaskType, dlgAdd.MaskName, dlgAdd.ObjectID, dlgAdd.DisplayType);

                if (newMask != null)
                {
                    // A controller-type display is registered as the active extended mask. Every
                    // other display type is registered as the active mask. Neither happens unless
                    // the user ticked the start-page option.
                    if (dlgAdd.IsSetAsStartPage)
                    {
                        if (dlgAdd.DisplayType == JVDisplayType.JVDISPLAY_CONTROLLER)
                        {
                            JVWorkspaceModel.Model.Instance.SetActiveExtendedMask(newMask);
                        }
                        else
                            JVWorkspaceModel.Model.Instance.SetActiveMask(newMask);
                    }
                    Open(newMask);
                    return DialogResult.OK;
                }

                // The dialog is hidden and pending window messages are processed before the error
                // box appears, so the box is not shown over the still-visible add dialog.
                dlgAdd.Hide();
                Application.DoEvents();
                MessageBox.Show(view as IWin32Window, 
                    Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddMaskWithDialog, Solnolia.Common.Contracts.Environment.JVEnvironment.AppName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                // None, rather than Cancel, tells the caller that the user confirmed the dialog
                // but the model could not create the mask.
                return DialogResult.None;
            }

            return DialogResult.Cancel;
        }

        /// <summary>
        /// adds a resource item to a project
        /// </summary>
        /// <param name="guidProject">guid of the project where the resource should be added</param>
        public void AddResource(Guid guidProject)
        {
            // The guid is looked up across the whole workspace tree, so the guid of any item, not
            // only a project, can match.
            JVItemBase jvNode = JVWorkspaceModel.Model.Instance.WorkspaceItem.FindItemFromGuid(guidProject);
            if (jvNode == null)
            {
                JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                    "Project not found. Cannot add resource");
                return;
            }

            // Only the first view in the registered list that is a workspace view is used. If no
            // such view is registered, nothing is added and nothing is reported.
            foreach (Solnolia.Common.Contracts.Workspace.IJVView view in _listViews)
            {
                if (view is JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView)
                {
                    AddResource(workspaceView, jvNode);
                    break;
                }
            }
        }

        /// <summary>
        /// With silent false, the file name comes from the add-resource dialog. With silent true,
        /// it is taken from the file argument, as in the recursive calls made for converted
        /// resources. The id map is created once at the top-level call and then passed down, so
        /// every nested conversion adds to the same map.
        /// </summary>
        private void AddResource(Solnolia.Common.Contracts.Workspace.IJVView view, JVItemBase item, bool silent = false, string file = null, Dictionary<string, string> oldToNewResourceIds = null, bool copyToProjectFolder = false)
        {
            if (oldToNewResourceIds == null)
            {
                oldToNewResourceIds = new Dictionary<string, string>();
            }

            if (!(item is JVWorkspaceItemBase workspaceItem))
            {
                return;
            }

            // Resources are stored in the owning project's resources folder, so an item with no
            // project cannot receive one.
            if (workspaceItem.Project == null)
            {
                return;
            }

            string newFileName = file;

            if (!silent)
            {
                var dlgAddResource = new DlgAddResource(workspaceItem);
                if (dlgAddResource.ShowDialog(view as IWin32Window) == DialogResult.OK)
                {
                    // The dialog may return a path relative to the project, so it is made absolute
                    // against the project path. The copy option counts only if its check box is
                    // both checked and enabled.
                    newFileName = JetFileUtils.MakeAbsolutePath(
                        workspaceItem.Project.ProjectPath,
                        dlgAddResource.NewFileName);
                    copyToProjectFolder = dlgAddResource._checkEditCopyToProjectFolder.Checked &&
                                          dlgAddResource._checkEditCopyToProjectFolder.Enabled;
                }
            }

            // This covers a cancelled dialog and a silent call without a file name. Both end
            // without a message.
            if (string.IsNullOrEmpty(newFileName))
            {
                return;
            }

            var fileInfo = new FileInfo(newFileName);
            // The extension is compared without regard to case, and any other extension is
            // replaced. For example, C:\R\texts.xml becomes C:\R\texts plus the JRC extension, and
            // that name is used from here on.
            if (string.Compare(fileInfo.Extension, ResFile.EXT_JRC, StringComparison.OrdinalIgnoreCase) != 0)
            {
                newFileName = JetFileUtils.ReplaceFileExtension(newFileName, ResFile.EXT_JRC);
            }

            var fileCollection = new List<JVFileItem>();
            workspaceItem.Project.ResourcesFolderItem.GetFileItems(false, fileCollection);

            // Duplicates are detected by base file name alone, without regard to case or folder,
            // among the file items of the project's resources folder. This check and its warning
            // also run in silent recursive calls, so a converted resource whose name is already
            // present is skipped with a warning.
            if (fileCollection.Any(jvFileItem => string.Compare(Path.GetFileNameWithoutExtension(jvFileItem.ItemPath), Path.GetFileNameWithoutExtension(newFileName), StringComparison.OrdinalIgnoreCase) == 0))
            {
                MessageBox.Show(ResFile.Message_A_Ressource_with_the_same_name_already_exists_in_workspace, ResFile.Caption_file_already_exists, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var jverConverter = new CJVERProjectConverter();
            ConversionType conversionType = default;
            string actualReturnPath = null;
            // When the converter reports that the file needs converting, it writes the converted
            // resource and returns its path. It also fills a list of further resource paths that
            // must be added in turn, and updates the shared id map.
            if (jverConverter.IsResourceFileConversionNeeded(newFileName, out conversionType))
            {
                var resources = new List<string>();

                string converterStdOut = string.Empty;

                if (!jverConverter.DoConvertResourceFile(workspaceItem.Project.ItemPath,
                        workspaceItem.Project.IsoLanguagesManager, newFileName,
                        out actualReturnPath, ref converterStdOut, resources,
                        conversionType, oldToNewResourceIds))
                {
                    return;
                }

                string dirPath = Path.GetDirectoryName(newFileName);

                if (dirPath == null)
                {
                    return;
                }
                // The returned path is combined with the source file's directory. If the converter
                // returns a rooted path, Path.Combine returns that path unchanged.
                newFileName = Path.Combine(dirPath, actualReturnPath);

                string convertedFileName = Path.GetFileName(newFileName);
                // The copy is skipped when source and target resolve to the same full path.
                // File.Copy does not overwrite, so an existing file of that name in the project
                // folder makes it fail; the add then ends with the error shown to the user.
                if (copyToProjectFolder && !string.IsNullOrEmpty(convertedFileName))
                {
                    actualReturnPath = Path.Combine(workspaceItem.Project.ProjectPath, convertedFileName);

                    // The full paths are compared with ordinal, case-sensitive equality. Paths
                    // that differ only in case therefore count as different and go through the
                    // copy.
                    if (!Path.GetFullPath(actualReturnPath).Equals(Path.GetFullPath(newFileName)))
                    {
                        if (!CopyResourceFile(view, newFileName, actualReturnPath))
                        {
                            return;
                        }
                    }

                    // After a successful copy, or when the file is already in place, the
                    // project-folder path becomes the file that is registered.
                    newFileName = actualReturnPath;
                }

                // Each extra resource from the conversion is added by a silent recursive call. Its
                // file name is built from the conversion name format using the resource's base
                // name and the JRC extension, placed in that resource's own directory. The copy
                // choice and the id map are passed on unchanged.
                foreach (string rscPath in resources)
                {
                    string postbuildResourcePath =
                        string.Format(ResXML.RESOURCECONVERSION2012,
                            Path.GetFileNameWithoutExtension(rscPath),
                            ResFile.EXT_JRC);

                    dirPath = Path.GetDirectoryName(rscPath);
                    if (dirPath != null)
                    {
                        AddResource(view, item, true, Path.Combine(dirPath, postbuildResourcePath), oldToNewResourceIds, copyToProjectFolder);
                    }
                }
            }
            else if (copyToProjectFolder)
            {
                // A resource that needs no conversion follows the same copy rules, but here the
                // target is built directly from the file name.
                string nameOnly = Path.GetFileName(newFileName);
                if (string.IsNullOrEmpty(nameOnly))
                {
                    return;
                }

                string projectPath = Path.Combine(workspaceItem.Project.ProjectPath, nameOnly);
                if (!Path.GetFullPath(projectPath).Equals(Path.GetFullPath(newFileName)))
                {
                    if (!CopyResourceFile(view, newFileName, projectPath))
                    {
                        return;
                    }
                }

                newFileName = projectPath;
            }

            // Whether the file exists is checked only inside the try block. That decides whether
            // an existing document is opened or a new one is created from the template.
            var newFileInfo = new FileInfo(newFileName);

            var newResourceItem = new JVResourceItem(workspaceItem, newFileName);
            newResourceItem.ResourceFileType = ResourceFileType.JVRESOURCE;

            //add to Resource item ResourceItem.Resources on JVResourceFileWrapper
            var projectItem = workspaceItem.Project;
            // The project is marked modified before the steps that can fail, and the catch block
            // does not reset the flag.
            projectItem.IsModified = true;
            projectItem.ResourcesFolderItem.Items.Add(newResourceItem); // this automatically adds it to the C++ wrapper

            try
            {
                if (newFileInfo.Exists)
                {
                    // An existing file is reported to the controller's own COM sink as opened. A
                    // new file is written from the template first and then reported to the model's
                    // sink as a new document.
                    ComSink.OnOpenDocument(workspaceItem.Project.Guid, newFileName);
                }
                else
                {
                    // new resource file
                    CreateResourceFileFromTemplate(newFileName);
                    Model.Instance.ComSink.OnCreateNewDocument(workspaceItem.Project.Guid, newFileName);
                }

                // enhance Language item ResourceItem.Languages in JVResourceFileWrapper
                // and update icons
                foreach (IsoLanguage resourceLanguage in newResourceItem.UsedIsoLanguages)
                {
                    // Each ISO language used by the resource that the project does not yet know
                    // gets a language item. Only a language added while the project has no active
                    // resource language receives true as its constructor flag.
                    if (projectItem.GetProjectLanguageByName(resourceLanguage.Name) == null)
                    {
                        bool isFirstResourceLanguage = projectItem.ActiveResourceLanguage == null;
                        ResourceLanguage newResourceLanguage = new ResourceLanguage(resourceLanguage,
                            isFirstResourceLanguage);
                        JVLanguageItem newLanguageItem = new JVLanguageItem(projectItem.LanguagesFolderItem,
                            newResourceLanguage);
                        projectItem.LanguagesFolderItem.Items.Add(newLanguageItem);
                    }
                }

                projectItem.LanguagesFolderItem.ResetLangugeIcons();

                if (IsViewVisible(ViewType.PROJECT_VIEW))
                {
                    GetView(ViewType.PROJECT_VIEW).UpdateView(ViewUpdateHint.UPDATE_ALL);
                }
            }
            catch (Exception exception)
            {
                // Any failure while opening, creating or adding languages takes the resource item
                // out of the resources folder again. The user sees an error, and the view is not
                // notified.
                JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                    "Cannot create or load resource-file: " + exception.Message);
                projectItem.ResourcesFolderItem.Items.Remove(newResourceItem);
                MessageBox.Show(view as IWin32Window,
                    Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddResource_Cannot_create_or_load_resource_file,
                    Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddResource_Error_creating_or_loading_file, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            // The view learns of the new item only after the file and its languages have been
            // handled without error.
            view.OnItemAdded(newResourceItem);
        }

        /// <summary>
        /// Copies a resource file into the project folder. File.Copy does not overwrite, so a
        /// file of that name there (or any other IO error) is traced and shown, and false is
        /// returned.
        /// </summary>
        private static bool CopyResourceFile(Solnolia.Common.Contracts.Workspace.IJVView view, string sourceFileName, string targetFileName)
        {
            try
            {
                // The target must not already exist, or the call throws. Only IOException is
                // caught here, so other exceptions reach the caller.
                File.Copy(sourceFileName, targetFileName);
                return true;
            }
            catch (IOException exception)
            {
                JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                    "Cannot copy resource-file: " + exception.Message);
                MessageBox.Show(view as IWin32Window, exception.Message,
                    Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddResource_Error_creating_or_loading_file, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private void CreateResourceFileFromTemplate(string fileName)
        {
            // A new resource file is a copy of the standard resource template from the
            // resource-template folder, with its product version attribute set to the literal
            // below if the attribute is present.
            string standardTemplate = Path.Combine(JetFileUtils.JVGetPath(FolderID.JVRESOURCETEMPLATES), ResFile.STANDARD_RESOURCE_TEMPLATE);
            var jvrcDoc = new XmlDocument();
            jvrcDoc.Load(standardTemplate);
            if (jvrcDoc.DocumentElement != null)
            {
                XmlAttribute attr = jvrcDoc.DocumentElement.Attributes.GetNamedItem(ResXML.PRODUCTVERSION) as XmlAttribute;
                if (attr != null)
                {
                    attr.Value = "5.7.2.7013";
                }
            }

            // If the target file is write-protected, nothing is saved and no error is raised here.
            if (!JetFileUtils.IsFileWriteProtected(fileName, true, false))
            {
                // make sure that jvrc document is pretty printed
                XmlUtils.SaveFormatted(jvrcDoc, fileName);
            }
        }

        /// <summary>
        /// A multi-select file dialog opens in the model's current folder. The chosen files are
        /// then handed to the shared add-file helper, which attaches them under a workspace item.
        /// </summary>
        private void AddFiles(Solnolia.Common.Contracts.Workspace.IJVView view, JVItemBase item)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = ResFile.FILTER_ALL_FILES;
            openFileDlg.Title = Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Open_File;
            openFileDlg.Multiselect = true;
            openFileDlg.CheckFileExists = true;
            openFileDlg.InitialDirectory = JVWorkspaceModel.Model.Instance.GetActualFolder();

            if (openFileDlg.ShowDialog(view as IWin32Window) == DialogResult.OK)
            {
                // The dialog is shown before the item type is checked, so a user who picks files
                // for an unsuitable item sees the error only afterwards.
                if (!(item is JVWorkspaceItemBase parentItem))
                {
                    JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Add_File, "Cannot add a file to this item");
                    MessageBox.Show(view as IWin32Window, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Cannot_add_a_file_to_this_item, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Add_File, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    if (openFileDlg.FileNames == null || openFileDlg.FileNames.Count() == 0)
                    {
                        MessageBox.Show(view as IWin32Window, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Please_enter_a_valid_filename, openFileDlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    // Every selected name is checked before anything is added. An empty name stops
                    // the whole add with a prompt.
                    foreach (string filename in openFileDlg.FileNames)
                    {

                        if (string.IsNullOrEmpty(filename))
                        {
                            MessageBox.Show(view as IWin32Window, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Please_enter_a_valid_filename, openFileDlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }

                        // The extension is lower-cased and stripped of dots before comparison. If
                        // any selected file is a tag DB file, the whole selection is dropped
                        // without a message, and nothing is added.
                        string ext = Path.GetExtension(filename);
                        if (!string.IsNullOrEmpty(ext)
                            && ext.ToLower().Trim(new[] { '.' }).Equals(ResFile.EXT_JDE.Trim(new[] { '.' }), StringComparison.InvariantCulture))
                        {
                            return;
                        }
                    }

                    List<JVFileItem> fileItem;
                    // The helper receives the dialog itself, so it reads the selected names from
                    // it. The new file items come back through the out list, which is not used
                    // here. The parent node is expanded afterwards so the added files are visible.
                    AddFilesToWorkspaceItemBase.AddFile((IWin32Window)view, openFileDlg, parentItem, false, out fileItem);
                    view.Expand(parentItem, false);
                }
                catch (Exception ex)
                {
                    JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Add_File, ex.Message);
                    MessageBox.Show(view as IWin32Window,
                        ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Add_File, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void AddTagDb(Solnolia.Common.Contracts.Workspace.IJVView view, JVItemBase item)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.Filter = ResFile.FILTER_JDE;
            openFileDlg.Title = Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_Open_Tag_DB_File;
            openFileDlg.Multiselect = false;
            openFileDlg.CheckFileExists = true;
            openFileDlg.InitialDirectory = JVEnvironment.ActualFolder;

            if (openFileDlg.ShowDialog(view as IWin32Window) == DialogResult.OK)
            {
                // The chosen file's folder is remembered as the environment's current folder
                // before any check, so it is kept even if the add fails.
                JVEnvironment.ActualFolder = Path.GetDirectoryName(openFileDlg.FileName);
                string fileName = openFileDlg.FileName;
                var parentItem = item as JVWorkspaceItemBase;
                if (parentItem == null)
                {
                    JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_Add_Tag_DB_File + ": ",
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_This_item_cannot_get_a_Tag_DB_File);
                    MessageBox.Show(view as IWin32Window,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_This_item_cannot_get_a_Tag_DB_File, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_Add_Tag_DB_File, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    if (string.IsNullOrEmpty(fileName))
                    {
                        MessageBox.Show(view as IWin32Window, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddFile_Please_enter_a_valid_filename, openFileDlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    JVProjectItem project = parentItem.Project;
                    if (project == null)
                    {
                        return;
                    }

                    // Prüfen, ob der Projektnamespace bereits in einer anderen Tag-DB-Datei vorhanden ist
                    JVTagDbFileItem tagDbFileItem;
                    // Namespace uniqueness is checked only for a file that already exists. On a
                    // conflict, the returned tag DB item supplies the namespace and the name of
                    // the item that already uses it for the warning.
                    if (File.Exists(fileName) && !project.CheckTagDBFileForUniqueNameSpace(fileName, out tagDbFileItem))
                    {
                        string str = String.Format("The namespace '{0}' in Tag DB-file '{1}' is already used by '{2}'",
                            tagDbFileItem.TagDBFile.JetSymProjectNamespace, Path.GetFileName(fileName),
                            tagDbFileItem.DisplayName);
                        MessageBox.Show(view as IWin32Window, str, openFileDlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    FileInfo fileInfo = new FileInfo(fileName);
                    FileInfo projectFileInfo = new FileInfo(parentItem.Project.ProjectPath);

                    bool doNotShowAsConfigFile;
                    // A file in the same directory as the project file is always added as a linked
                    // config file. For a file elsewhere, the user decides: copying sets the flag
                    // that keeps it from being shown as a config file, linking clears it, and
                    // closing the dialog stops the add.
                    if (fileInfo.DirectoryName == projectFileInfo.DirectoryName)
                    {
                        doNotShowAsConfigFile = false;
                    }
                    else
                    {
                        using (DlgLinkOrCopyTagDbFile dlgLinkOrCopyTagDbFile = new DlgLinkOrCopyTagDbFile())
                        {
                            if (dlgLinkOrCopyTagDbFile.ShowDialog(view as IWin32Window) != DialogResult.OK)
                            {
                                return;
                            }

                            doNotShowAsConfigFile =
                                dlgLinkOrCopyTagDbFile.Result ==
                                DlgLinkOrCopyTagDbFile.EnumResult.copy;
                        }
                    }

                    if (doNotShowAsConfigFile)
                    {
                        string parentPath;
                        // A copy goes into the visu folder's own directory when the target is a
                        // visu folder. For any other item, it goes into the directory that
                        // contains the item's file.
                        if (parentItem is JVFileItem fileItem
                            && fileItem.ItemType == WorkspaceItemType.JVFolder_VISU)
                        {
                            parentPath = parentItem.ItemPath;
                        }
                        else
                        {
                            parentPath = Path.GetDirectoryName(parentItem.ItemPath);
                        }
                        var conflictingFile = JetFileUtils.MakeAbsolutePath(parentPath, Path.GetFileName(fileName));

                        // The target and source paths are compared lower-cased and with forward
                        // slashes changed to backslashes. If they name the same file, no conflict
                        // prompt is shown.
                        bool isSilent = conflictingFile.ToLower().Replace("/", "\\") == fileName.ToLower().Replace("/", "\\");
                        if (File.Exists(conflictingFile) && (!isSilent))
                        {
                            // if the file already exists, ask the user how to continue
                            using (DlgOverrideOrUseExistingFile existingFileDialog = new DlgOverrideOrUseExistingFile())
                            {
                                existingFileDialog.ShowDialog(view as IWin32Window);

                                // Override deletes the file already at the target, so the copy can
                                // proceed. UseExisting switches to that file and adds it as a
                                // config file. Any result not listed continues with the copy
                                // unchanged.
                                switch (existingFileDialog.DlgOverrideOrUseExistingFileResult)
                                {
                                    case DlgOverrideOrUseExistingFileResult.
                                        Override:
                                        // force overwrite existing file by deleting it
                                        File.Delete(conflictingFile);
                                        break;
                                    case DlgOverrideOrUseExistingFileResult.
                                        UseExisting:
                                        // use the existing tag db file and add it as a config file
                                        fileName = conflictingFile;
                                        doNotShowAsConfigFile = false;
                                        break;
                                    case DlgOverrideOrUseExistingFileResult.
                                        Cancel:
                                        // cancel adding the tag db file
                                        return;
                                }
                            }
                        }
                    }

                    // On success the project node is refreshed as well as the view.
                    JVFileItem newItem = JVWorkspaceModel.Model.Instance.AddTagDBFile(parentItem, fileName, doNotShowAsConfigFile);

                    // A null result from the model means no item was created, and then neither the
                    // view nor the project node is updated.
                    if (newItem != null)
                    {
                        view.OnItemAdded(newItem);
                        UpdateItem(newItem.Project);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the file checks, the dialogs, the delete or the model all
                    // end here. They are traced with the message, which is also shown to the user.
                    JVWorkspaceModel.Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
                        Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_Add_Tag_DB_File + ": ", ex.Message);
                    MessageBox.Show(view as IWin32Window, ex.Message, Solnolia.JVWorkspaceView.Properties.Resources.JVWorkspaceController_AddTagDB_Add_Tag_DB_File, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void AddEvent(Solnolia.Common.Contracts.Workspace.IJVView view, JVItemBase item)
        {
            // The menu item can be a native object or a mask file. Display objects, and objects
            // without a live native pointer, cannot receive events.
            JVObjectItem objectItem = item as JVObjectItem;
            JVFileItem fileItem = item as JVFileItem;

            ObjectPoolItem objectPoolItem = null;
            // For objects, the pool entry comes from the native object. For mask files, it is the
            // file's own object pool entry. In every other case the method returns without doing
            // anything.
            if (objectItem != null && objectItem.Project != null &&
                objectItem.ObjectType != NativeObjectType.JVDISPLAYOBJECT && objectItem.RawObjectPtr != IntPtr.Zero)
            {
                objectPoolItem = objectItem.NativeObjectPoolItem;
            }
            else if (fileItem != null && fileItem.ItemType == WorkspaceItemType.MaskFile && fileItem.Project != null)
            {
                objectPoolItem = fileItem.ObjectPoolItem;
            }

            if (objectPoolItem == null)
            {
                return;
            }

            ObjectPoolItem newEvent;
            AddEvent(view, objectPoolItem, out newEvent);
        }

        /// <summary>
        /// Adds a new event to the given ObjectPoolItem. The method checks if the related project is an ISO platform and routes
        /// the call to the appropriate dialog.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="objectPoolItem"></param>
        /// <param name="newEvent"></param>
        public void AddEvent(Solnolia.Common.Contracts.Workspace.IJVView view, ObjectPoolItem objectPoolItem, out ObjectPoolItem newEvent)
        {
            newEvent = null;

            // The project is found from the guid stored in the pool item's object pool. Without a
            // project, no dialog is shown and newEvent stays null.
            var projectItem = Solnolia.JVWorkspaceModel.Model.Instance.GetProjectFromGuid(objectPoolItem.ObjectPool_.GetProjectGuid());
            if (projectItem == null)
            {
                return;
            }

            // A proxy is replaced by its stub before the dialogs run. The stub is the item the
            // dialogs edit, and its native pointer is the one refreshed at the end.
            if (objectPoolItem is ObjectPoolItemProxy @poolItemProxy)
            {
                objectPoolItem = poolItemProxy.Stub;
            }

            // ISO projects, as judged by the platform check with true as its second argument, use
            // the ISO event dialog, and its new event is taken whatever way the dialog closed.
            // Other platforms use the STX dialog, whose result is taken only when it was not
            // cancelled.
            if (PlatformIdentification.IsISOPlatform(projectItem.PlatformType, true))
            {
                var isoAddEvent = new DlgISOAddEvent(objectPoolItem);
                isoAddEvent.ShowDialog(view as IWin32Window);
                newEvent = isoAddEvent.NewEvent;
            }
            else
            {
                var dlgStxAddEvent = new DlgStxAddEvent(objectPoolItem);
                dlgStxAddEvent.ShowDialog(view as IWin32Window);
                if (!dlgStxAddEvent.Canceled)
                {
                    newEvent = dlgStxAddEvent.NewEvent;
                }
            }

            // Only a created event marks the project modified, updates its node and reinitialises
            // the object nodes under the pool item's native pointer.
            if (newEvent != null)
            {
                projectItem.IsModified = true;
                UpdateItem(projectItem);
                RefreshViewItem(objectPoolItem.RawObjectPtr, ViewUpdateHint.ReInitObjectNodes);
            }
        }

        /// <summary>
        /// This entry point is called with native pointers. It returns the new event's native
        /// pointer, or zero when the project is unknown, the holder pointer is zero, the pointer
        /// has no pool item, or no event was created.
        /// </summary>
        public IntPtr AddEvent(Guid guidProject, IntPtr ptrEventHolder)
        {
            JVProjectItem item = Solnolia.JVWorkspaceModel.Model.Instance.GetProjectFromGuid(guidProject);
            if (item == null || ptrEventHolder == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            var objectPoolItem = item.ObjectPool.GetObjectPoolItem(ptrEventHolder);
            if (objectPoolItem == null)
            {
                return IntPtr.Zero;
            }

            ObjectPoolItem newEvent;
            // The project view is used as the dialog owner, because no calling view is given.
            AddEvent(GetView(ViewType.PROJECT_VIEW), objectPoolItem, out newEvent);

            if (newEvent != null)
            {
                return newEvent.RawObjectPtr;
            }

            return IntPtr.Zero;
        }

    }
}
