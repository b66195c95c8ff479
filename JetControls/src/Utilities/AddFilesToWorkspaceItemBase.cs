/*
 * Adds the files picked in an OpenFileDialog to a workspace item, sorting them into files that
 * already lie in the item's directory and files that live elsewhere. Names are validated first,
 * and unless overWriteSilent is set, a name clash with an existing file item ends the call. Files
 * from elsewhere are listed in a DlgAddFile dialog, and its answer picks the
 * Model.Instance.AddFile mode. In-directory files not yet registered are added with false after
 * the dialog unless it was cancelled. JVEnvironment.ActualFolder is switched to the picked files'
 * folder and restored in finally, even on early return or exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Properties;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.Controls.Utilities
{
    public class AddFilesToWorkspaceItemBase
    {
        /// <summary>
        /// newFileItems stays null unless an AddFile call in the Yes or No branch returns an item,
        /// so callers must check for null. Files that already lie in the target directory are never
        /// reported in it.
        /// </summary>
        public static void AddFile(IWin32Window win32WindowOwner, OpenFileDialog dlg, JVWorkspaceItemBase parentItem, bool overWriteSilent, out List<JVFileItem> newFileItems)
        {
            newFileItems = null;
            if (dlg.FileNames == null || dlg.FileNames.Length == 0)
            {
                MessageBox.Show(win32WindowOwner, ResFile.AddFilesToWorkspaceItemBase_AddFile_Please_enter_a_valid_filename, dlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // A single empty name among several rejects the whole selection before anything is
            // changed.
            foreach (string itm in dlg.FileNames)
            {
                if (string.IsNullOrEmpty(itm))
                {
                    MessageBox.Show(win32WindowOwner, ResFile.AddFilesToWorkspaceItemBase_AddFile_Please_enter_a_valid_filename, dlg.Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }

            // this should be the default directory in the filedialog
            string oldActualDirectoryInEnvironment = JVEnvironment.ActualFolder;
            // dlg.FileName is the first selected file, so that file's folder becomes the current
            // one.
            JVEnvironment.ActualFolder = Path.GetDirectoryName(dlg.FileName);

            try
            {
                // check if the user wants to overrite a control without warning
                if (!overWriteSilent)
                {
                    // Names are compared without their directory and ignoring case, so picking
                    // a.txt from any folder clashes with an existing item named A.TXT.
                    foreach (string filename in dlg.FileNames)
                    {
                        string fileName = Path.GetFileName(filename);

                        // check all items
                        foreach (JVWorkspaceItemBase item in parentItem.Items)
                        {
                            var fileItem = item as JVFileItem;
                            if (fileItem != null
                                && fileItem.Name.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                            {
                                MessageBox.Show(win32WindowOwner, Resources.A_file_with_the_same_name_already_exists, Resources.Cannot_add_file, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                JVEnvironment.ActualFolder = oldActualDirectoryInEnvironment;

                                return;
                            }
                        }
                    }
                }

                string directoryOfParentItem = Path.GetDirectoryName(parentItem.ItemPath);
                // For a ModelTemplate the item path itself is the target directory, and for every
                // other type it is the folder that contains the item path.
                if (parentItem.ItemType == WorkspaceItemType.ModelTemplate)
                {
                    directoryOfParentItem = parentItem.ItemPath;
                }

                // These item types, and a type whose numeric value equals ushort.MaxValue, end the
                // call here without adding anything, and the finally block still restores the
                // folder.
                if (parentItem.ItemType == WorkspaceItemType.ExtProject
                    || parentItem.ItemType == WorkspaceItemType.Plc
                    || parentItem.ItemType == WorkspaceItemType.ExtDtmPlatform
                    || parentItem.ItemType == WorkspaceItemType.ExtCharacteristicDataBase
                    || (int) parentItem.ItemType == ushort.MaxValue)
                {
                    return; // nothing to do
                }

                List<string> npList = new List<string>();
                List<string> filesList = new List<string>();
                List<string> existingFileListInTarget = new List<string>();

                foreach (var tmpDlgFileName in dlg.FileNames)
                {
                    // This lower-cased, backslash-only form is what npList stores, so it is also
                    // the source path handed to AddFile for files from outside the target.
                    string canonicalPath = tmpDlgFileName.ToLower().Replace("/", "\\");

                    string filename = Path.GetFileName(tmpDlgFileName);
                    if (filename == null)
                    {//Should never, ever happen
                        continue;
                    }
                    string directoryInWorkspace = directoryOfParentItem + "\\" + filename.Replace("/", "\\");

                    // Example: with target directory C:\Ws\Proj, picking C:/ws/proj/a.txt gives
                    // canonicalPath c:\ws\proj\a.txt and directoryInWorkspace C:\Ws\Proj\a.txt.
                    // These match when case is ignored, so the file already sits in the target
                    // directory.
                    if (canonicalPath.Equals(directoryInWorkspace, StringComparison.InvariantCultureIgnoreCase))
                    {// same files be added multiple times to a target
                        bool isItemAlreadyInWorkspace = false;
                        foreach (var workspaceItem in parentItem.Items)
                        {
                            JVFileItem fileItem = workspaceItem as JVFileItem;
                            if (fileItem != null && JetFileUtils.IsEqualPath(fileItem.ItemPath, directoryInWorkspace))
                            {
                                isItemAlreadyInWorkspace = true;
                                break;
                            }
                        }
                        // A file already in the directory is queued only if no file item of the
                        // parent has an equal path, so re-selecting a registered file adds
                        // nothing.
                        if (!isItemAlreadyInWorkspace)
                        {
                            existingFileListInTarget.Add(directoryInWorkspace);
                        }
                    }
                    else
                    {// Not the same files in target are not be added
                        // npList and filesList grow together, so index i in one matches index i in
                        // the other: a source path and its destination under the target directory.
                        npList.Add(canonicalPath);
                        filesList.Add(directoryInWorkspace);
                    }
                }

                // When no selected file comes from outside, no dialog is shown. The message
                // appears only if nothing at all is queued; otherwise the queued in-directory
                // files are added directly.
                if (npList.Count == 0)
                {
                    if (existingFileListInTarget.Count == 0)
                    {
                        MessageBox.Show("All files already added", "Add files", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    foreach (string fileToAdd in existingFileListInTarget)
                    {
                        Model.Instance.AddFile(parentItem, fileToAdd, false);
                    }
                    return;
                }

                // if the control already exists in the current directory a
                // window appears to notify about selected items..
                var dlgItems = new DlgAddFile(filesList, false);
                // The dialog sees only the destination paths, and its result picks a branch below
                // and decides whether the queued in-directory files are added afterwards.
                var resultItems = dlgItems.ShowDialog(win32WindowOwner);
                switch (resultItems)
                {
                    case DialogResult.Yes:
                        // When the dialog reports OneOrMoreFilesExitsAlready, Yes adds no outside
                        // files, but the in-directory files are still added after the switch.
                        if (!dlgItems.OneOrMoreFilesExitsAlready)
                        {
                            try
                            {
                                // The whole loop shares one try, so the first exception stops the
                                // remaining files and is only traced.
                                for (int i = 0; i < npList.Count; i++)
                                {
                                    string pathInProject = filesList[i];
                                    string itemPath = npList[i];

                                    // An existing destination file is deleted first, then AddFile
                                    // is called with true for the matching source path.
                                    if (File.Exists(pathInProject))
                                    {// Before we add a new one we remove the old one first
                                        File.Delete(pathInProject);
                                    }
                                    JVFileItem newItem = Model.Instance.AddFile(parentItem, itemPath, true);
                                    if (newItem != null)
                                    {
                                        if (newFileItems == null)
                                        {

                                            newFileItems = new List<JVFileItem>();
                                        }
                                        newFileItems.Add(newItem);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, ex.Message);
                            }
                        }
                        break;

                    // No adds each outside file with false, each inside its own try, so one
                    // failing file is traced and the rest still go through.
                    case DialogResult.No:
                        foreach (var item in npList)
                        {
                            try
                            {
                                JVFileItem newAddedFile = Model.Instance.AddFile(parentItem, item, false);
                                if (newAddedFile != null)
                                {
                                    if (newFileItems == null)
                                    {

                                        newFileItems = new List<JVFileItem>();
                                    }
                                    newFileItems.Add(newAddedFile);
                                }
                            }
                            catch (Exception ex)
                            {
                                Model.Instance.TraceEvent(JVTraceEventType.Error, 0, ex.Message);
                            }
                        }
                        break;

                    case DialogResult.Cancel:
                        existingFileListInTarget.Clear(); //ensure nothing happens
                        break;

                    default:
                        existingFileListInTarget.Clear(); //ensure nothing happens
                        break;
                }

                // Reached after Yes or No, and adds with false the in-directory files that are not
                // yet workspace items.
                foreach (string fileToAdd in existingFileListInTarget)
                {
                    Model.Instance.AddFile(parentItem, fileToAdd, false);
                }
            }
            catch (Exception ex)
            {
                // Any exception outside the per-file handlers is written to the trace and not
                // rethrown, so the caller sees a normal return.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // restore the old value, the dialog sets the actual directory..
                JVEnvironment.ActualFolder = oldActualDirectoryInEnvironment;
            }
        }
    }
}
