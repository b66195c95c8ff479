/*
 * Turns workspace context-menu commands into model, dialog and COM-sink calls: build, clean and
 * deploy a project, remove events, macros and objects, and copy, edit, open or delete items. Each
 * command first narrows the generic JVItemBase to the concrete item kind it handles and returns
 * quietly for other kinds. Copy and drag use one path: the native side returns drag-info XML and
 * an optional thumbnail bitmap handle. Both go into a DataObject under several clipboard formats,
 * and the managed item object is added alongside for single selections. Failures show a message
 * box or write to the model's trace source instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Solnolia.Common.COM;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.COM;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Dialogs.ISOMacroEditor;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Properties;
using Solnolia.JVWorkspaceView.WorkspaceView;

namespace Solnolia.JVWorkspaceView.WorkspaceController;

public partial class JVWorkspaceController : ComObjectLoader, IJVWorkspaceControllerCOM
{
    private void RemoveEvent(JVItemBase item)
    {
        JVObjectItem comObject = item as JVObjectItem;

        // Only event items are handled, and only when they belong to a project and carry a native
        // pointer; without both, the sink would have no project or object to act on.
        if (comObject is { ObjectType: NativeObjectType.Event })
        {
            if ((comObject.Project != null) && (comObject.RawObjectPtr != IntPtr.Zero))
            {
                // An event can hang below an object item or directly under a mask. The object-item
                // parent is tried first, and the sink call that detaches from an object needs that
                // parent's native pointer.
                JVObjectItem parentObject = comObject.Parent as JVObjectItem;
                if (parentObject != null)
                {
                    Model.Instance.ComSink.OnRemoveEventFromObjectItem(comObject.Project.Guid, parentObject.RawObjectPtr, comObject.RawObjectPtr);
                }
                else
                {
                    JVObjectsItem items = comObject.Parent as JVObjectsItem;
                    JVFileItem parentMaskItem;
                    // A mask's events can sit inside an intermediate objects collection, so the
                    // file item is looked up one level higher in that case. Events under any file
                    // type other than VCMask are left untouched.
                    if (items != null)
                    {
                        parentMaskItem = items.Parent as JVFileItem;
                    }
                    else
                    {
                        parentMaskItem = comObject.Parent as JVFileItem;
                    }
                    if ((parentMaskItem != null) && (parentMaskItem.ItemType == WorkspaceItemType.VCMask))
                    {
                        Model.Instance.ComSink.OnRemoveEventFromMaskItem(comObject.Project.Guid, parentMaskItem.Guid, comObject.RawObjectPtr);
                    }
                }
            }
        }
    }

    private void AddMacro(IJVView? view, JVItemBase item)
    {
        JVObjectItem comObject = item as JVObjectItem;

        if ((comObject is not { ObjectType: NativeObjectType.Event }) || (comObject.Project == null))
        {
            return;
        }

        // The last two context entries are read as the parent and target native pointers; each
        // must be a boxed IntPtr or the casts throw. A list with fewer than two entries cannot
        // supply both, which is why the user is told to assign the event first.
        ArrayList context = comObject.ContextWithMask;
        if (context.Count < 2)
        {
            MessageBox.Show(view, Resources.JVWorkspaceController_AddMacro_Cannot_Add_Macro__the_event_must_be_assigned_to_a_mask_or_objectpool_object, Resources.JVWorkspaceController_AddMacro_Error_add_macro, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }

        IntPtr parentRawObject = (IntPtr)context[context.Count - 2];
        IntPtr newMacroItemRawObject = (IntPtr)context[context.Count - 1];
        ComSink.OnAddMacroToEvent(comObject.Project.Guid, parentRawObject, newMacroItemRawObject);
    }

    private void RemoveMacro(IJVView? view, JVItemBase item)
    {
        JVObjectItem comObject = item as JVObjectItem;
        // The selected node index comes from the concrete tree view, so any other view type ends
        // the command before anything is removed.
        JVWorkspaceView.WorkspaceView.JVWorkspaceView workspaceView = view as JVWorkspaceView.WorkspaceView.JVWorkspaceView;

        if (workspaceView == null)
        {
            return;
        }

        int index = workspaceView.GetSelectItemNodeIndex();

        // The index is passed with the macro, so the model can tell which node position to remove
        // from the event. A false result from the model is the only case that produces the error
        // message.
        if ((comObject is { ObjectType: NativeObjectType.Macro }) && (comObject.Project != null) && (!Model.Instance.RemoveMacroFomEvent(comObject, index)))
        {
            MessageBox.Show(view, Resources.JVWorkspaceController_RemoveMacro_Cannot_remove_Macro, Resources.JVWorkspaceController_RemoveMacro_Error_removing_macro, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void RemoveObject(IJVView? view, JVItemBase item)
    {
        JVObjectItem comObject = item as JVObjectItem;

        try
        {
            // Any exception from the model, including one for an item that is not a JVObjectItem
            // and so arrives as null, is shown as its message and not rethrown.
            Model.Instance.RemoveObjectFromParentItem(comObject);
        }
        catch (Exception ex)
        {
            MessageBox.Show(view, ex.Message, Resources.JVWorkspaceController_RemoveObject_Error_removing_object, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void Build(JVItemBase item)
    {
        // The project is found from either workspace items or pool object items; any other item
        // kind leaves it null and the build does nothing.
        JVProjectItem project = null;
        if (item is JVWorkspaceItemBase)
        {
            project = (item as JVWorkspaceItemBase)!.Project;
        }
        else if (item is JVObjectItem)
        {
            project = (item as JVObjectItem)!.Project;
        }

        if (project == null)
        {
            return;
        }

        Model.Instance.Compile(project);
    }

    private void BuildAll()
    {
        // Without a loaded workspace there is nothing to build, so an information box is shown
        // instead of calling the model.
        if (Model.Instance.WorkspaceItem == null)
        {
            MessageBox.Show(Resources.JVWorkspaceController_BuildAll_Node_workspace_loaded, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        Model.Instance.BuildAll();
    }

    private void CleanOutput(JVItemBase item)
    {
        JVProjectItem project = null;
        if (item is JVWorkspaceItemBase)
        {
            project = (item as JVWorkspaceItemBase)!.Project;
        }
        else if (item is JVObjectItem)
        {
            project = (item as JVObjectItem)!.Project;
        }

        if (project == null)
        {
            return;
        }

        string error;
        // The output folder is emptied except for the entries in the protected list; on failure
        // the utility's error text is appended to the message.
        if (!JetFileUtils.CleanDirectory(project.OutputFolder, JetFileUtils.ProtectedFilesAndFolders, out error))
        {
            MessageBox.Show(Resources.JVWorkspaceController_CleanOutput_Clean_output_folder_failed + " " + error, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    private void Deploy(JVItemBase item)
    {
        JVProjectItem project = null;
        // Same project lookup as Build and CleanOutput, using direct casts, which are safe after
        // the type tests.
        if (item is JVWorkspaceItemBase)
        {
            project = ((JVWorkspaceItemBase)item).Project;
        }
        else if (item is JVObjectItem)
        {
            project = ((JVObjectItem)item).Project;
        }

        if (project == null)
        {
            return;
        }

        Model.Instance.Deploy(project);
    }

    private void Copy(JVItemBase item)
    {
        // A null data object, for an unsupported item, leaves the clipboard contents unchanged.
        DataObject dataObject = PrepareDataObject(item);
        if (dataObject == null)
        {
            return;
        }

        Clipboard.SetDataObject(dataObject);
    }

    /// <summary>
    /// Builds the transfer object for one item, shared by clipboard copy and drag and drop. It
    /// returns null for null input, for object types outside the list below, for items that are
    /// neither objects nor files, and when the native side throws.
    /// </summary>
    public DataObject? PrepareDataObject(JVItemBase? item)
    {
        if (item == null)
        {
            return null;
        }

        JVObjectItem objectItem = item as JVObjectItem;
        if (objectItem != null)
        {
            // Only these pool object types can be transferred; any other type, such as an event,
            // yields no data object at all.
            switch (objectItem.ObjectType)
            {
                case NativeObjectType.ObjectPool:
                case NativeObjectType.Mask:
                case NativeObjectType.Macro:
                case NativeObjectType.Item:
                case NativeObjectType.Variable:
                case NativeObjectType.Container:
                case NativeObjectType.EventHandler:
                case NativeObjectType.LuaScript:
                    break;
                default:
                    return null;
            }

            DataObject dataObject = new DataObject();

            try
            {
                AddNativeObjectPoolItemDragDropInfo(objectItem.Project.Guid, objectItem.NativeObjectPoolItem, ref dataObject);
            }
            catch (Exception ex)
            {
                Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, "Exception during drag/drop" + ex);
                return null;
            }

            // DataFormats.GetFormat registers the name on first use, so the same string must be
            // used by the drop side. The item itself is stored as managed data next to the native
            // XML.
            var dragInfoFormat = DataFormats.GetFormat("JetViewSoft-DragInfo-Workspace-ItemBase");
            dataObject.SetData(dragInfoFormat.Name, objectItem); //managed data representation

            return dataObject;
        }

        var managedFileItem = item as JVFileItem;
        if (managedFileItem != null)
        {
            DataObject dataObject = new DataObject();

            // Only mask files have a native object pool to describe; other file items carry just
            // the managed item under the workspace format.
            if (managedFileItem.ItemType == WorkspaceItemType.VCMask)
            {
                try
                {
                    AddNativeObjectPoolItemDragDropInfo(managedFileItem.Project.Guid, managedFileItem.ObjectPoolItem, ref dataObject);
                }
                catch (Exception ex)
                {
                    Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, "Exception during drag/drop" + ex.Message);
                    return null;
                }
            }

            var dragInfoFormat = DataFormats.GetFormat("JetViewSoft-DragInfo-Workspace-ItemBase");
            dataObject.SetData(dragInfoFormat.Name, managedFileItem); //managed data representation

            return dataObject;
        }

        return null;
    }

    /// <summary>
    /// Collects native pointers for every selected pool object and asks the sink for a single
    /// combined drag-info XML and thumbnail. Non-object items are skipped, but one object of an
    /// unlisted type makes the whole method return null.
    /// </summary>
    public DataObject PrepareDataObjectForMultiselection(List<JVItemBase> items)
    {
        DataObject dataObject = new DataObject();
        List<IntPtr> itemPointerList = new List<IntPtr>();
        Guid projectGuid = Guid.Empty;
        foreach (JVItemBase item in items)
        {
            var objectItem = item as JVObjectItem;

            if (objectItem == null)
            {
                continue;
            }

            switch (objectItem.ObjectType)
            {
                case NativeObjectType.ObjectPool:
                case NativeObjectType.Mask:
                case NativeObjectType.Macro:
                case NativeObjectType.Item:
                case NativeObjectType.Variable:
                case NativeObjectType.Container:
                case NativeObjectType.LuaScript:
                case NativeObjectType.EventHandler:
                    break;
                default:
                    return null;
            }

            itemPointerList.Add(objectItem.RawObjectPtr);

            // The project GUID is taken from the first object item only, and all pointers are sent
            // under that project. If the selection holds no object items, the GUID stays
            // Guid.Empty and an empty list is sent.
            if (projectGuid == Guid.Empty)
            {
                projectGuid = objectItem.Project.Guid;
            }
        }

        try
        {
            // Get all available DragInfos at once
            Model.Instance.ComSink.GetMultiDragDropInfoXML(projectGuid, (IEnumerator)itemPointerList.GetEnumerator(), out string dragInfoXML, out int hBitmapThumb);

            var dragInfoFormat = DataFormats.GetFormat("JetViewSoft-DragInfo-XML");
            var managedDragInfoFormat = DataFormats.GetFormat("JetViewSoft-DragInfo-Managed-XML");

            // The same XML is stored under both custom formats and as plain text, so targets that
            // only read text still receive it.
            dataObject.SetData(managedDragInfoFormat.Name, dragInfoXML);
            dataObject.SetData(dragInfoFormat.Name, dragInfoXML);
            dataObject.SetText(dragInfoXML);

            //Add thumbnail
            if ((IntPtr)hBitmapThumb == IntPtr.Zero)
            {
                return dataObject;
            }

            // Image.FromHbitmap makes a GDI+ copy of the bitmap, so the native handle can be
            // released right after; the copy goes in as an image and as a PNG stream.
            using (Bitmap bitmap = Image.FromHbitmap((IntPtr)hBitmapThumb))
            {
                DeleteObject((IntPtr)hBitmapThumb);
                dataObject.SetImage(bitmap);

                //save PNG image to the stream
                MemoryStream stream = new MemoryStream();
                bitmap.Save(stream, ImageFormat.Png);
                // The stream is not disposed here because the data object keeps a reference to it
                // after the bitmap is gone.
                dataObject.SetData("PngMemoryStream", stream);
            }
        }
        catch (Exception ex)
        {
            Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, "Exception during drag/drop" + ex);
            return null;
        }

        return dataObject;
    }

    /// <summary>
    /// Fills an existing data object with one native item's drag-info XML and optional thumbnail.
    /// Exceptions from the sink are not caught here; both callers catch them and return null.
    /// </summary>
    private void AddNativeObjectPoolItemDragDropInfo(Guid projectGuid, ObjectPoolItem item, ref DataObject dataObject)
    {
        string dragInfoXml;
        int hBitmapThumb;
        Model.Instance.ComSink.GetDragDropInfoXML(projectGuid, item.RawObjectPtr, out dragInfoXml, out hBitmapThumb);

        var dragInfoFormat = DataFormats.GetFormat("JetViewSoft-DragInfo-XML");
        var managedDragInfoFormat = DataFormats.GetFormat("JetViewSoft-DragInfo-Managed-XML");

        dataObject.SetData(managedDragInfoFormat.Name, dragInfoXml);
        dataObject.SetData(dragInfoFormat.Name, dragInfoXml);
        dataObject.SetText(dragInfoXml);

        //Add thumbnail
        if ((IntPtr)hBitmapThumb == IntPtr.Zero)
        {
            return;
        }

        using (Bitmap bitmap = Image.FromHbitmap((IntPtr)hBitmapThumb))
        {
            DeleteObject((IntPtr)hBitmapThumb);
            dataObject.SetImage(bitmap);

            //save PNG image to the stream
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, ImageFormat.Png);
            dataObject.SetData("PngMemoryStream", stream);
        }
    }

    private void Edit(JVItemBase item)
    {
        var fileItem = item as JVFileItem;
        // Plain workspace files are passed to the shell "edit" verb with SW_SHOWNOACTIVATE, so the
        // editor opens without taking focus from the workspace window.
        if ((fileItem != null) && (fileItem.ItemType == WorkspaceItemType.File))
        {
            ShellExecute(IntPtr.Zero, "edit", fileItem.ItemPath, "", "", ShowCommands.SW_SHOWNOACTIVATE);
            return;
        }

        var comObject = item as JVObjectItem;
        if (comObject != null)
        {
            // Events have no editor of their own; their macros are edited through their macro
            // items instead.
            if (comObject.ObjectType == NativeObjectType.Event)
            {
                return;
            }

            // On ISO platforms macros open the managed macro dialog. Every other object, and
            // macros on other platforms, goes to the sink with the project and mask GUIDs, or
            // Guid.Empty when either is missing, plus the item's context path.
            if ((comObject.ObjectType == NativeObjectType.Macro) && (comObject.Project != null) && PlatformIdentification.IsISOPlatform(comObject.Project.PlatformType, true))
            {
                EditMacro(comObject.NativeObjectPoolItem as MacroItem, comObject.Project.PlatformType);
                return;
            }

            ComSink.OnEditObjectItem((comObject.Project != null) ? comObject.Project.Guid : Guid.Empty, (comObject.Mask != null) ? comObject.Mask.Guid : Guid.Empty, comObject.Context.GetEnumerator());
        }
    }

    private bool EditMacro(MacroItem macroItem, PlatformType platformType)
    {
        // A missing or empty code string is replaced by the literal below, so the comparison later
        // works on a non-empty string.
        string code = macroItem.Code;

        if (string.IsNullOrEmpty(code))
        {
            code = "<Macro><Commands/><Macro/>"; //empty dom string
        }

        if (PlatformIdentification.IsISOPlatform(platformType, true))
        {
            DlgMacroEditorISO editDialog = new DlgMacroEditorISO(macroItem);
            // Cancelling the dialog still reports true, since the platform was handled; only
            // non-ISO platforms return false.
            if (editDialog.ShowDialog(GetView(ViewType.WorkspaceView)) != DialogResult.OK)
            {
                return true;
            }

            // Line breaks and tabs are stripped from the code copy taken before the dialog, then
            // compared with macroItem.Code as read after the dialog closed.
            code = code.Replace("\n", String.Empty);
            code = code.Replace("\r", String.Empty);
            code = code.Replace("\t", String.Empty);

            // Any difference refreshes open macro editors for this native object and flags the
            // owning object pool as modified, so a later save writes the change.
            if (!code.Equals(macroItem.Code))
            {
                ComSink.OnRefreshMacroEditors(macroItem.RawObjectPtr);
                macroItem.ObjectPool_.Modified = true;
            }

            return true;
        }

        return false;
    }

    private void Open(JVItemBase item)
    {
        // Only workspace items can be opened; pool objects return without any message.
        if (!(item is JVWorkspaceItemBase))
        {
            return;
        }

        var documentItem = item as JVFileItem;
        if (documentItem != null)
        {
            // Plain files and certificates open through the file utility. Masks, legacy masks and
            // resources open as documents in the native side, and tag databases are opened by item
            // GUID.
            switch (documentItem.ItemType)
            {
                case WorkspaceItemType.File:
                case WorkspaceItemType.Certificate:
                    JetFileUtils.OpenFile(documentItem.ItemPath);
                    break;
                case WorkspaceItemType.VCMask:
                case WorkspaceItemType.Legacy_VT_Mask:
                case WorkspaceItemType.Resource:
                    ComSink.OnOpenDocument(documentItem.Project.Guid, documentItem.ItemPath);
                    break;
                case WorkspaceItemType.TAGDB:
                    ComSink.OnOpenTagDBFile(documentItem.Project.Guid, documentItem.Guid);
                    break;
                default:
                    {
                        var parentWorkspaceObject = item.Parent as JVWorkspaceItemBase;
                        if (parentWorkspaceObject != null)
                        {
                            // Other file item types open only when their parent is a file folder;
                            // anywhere else the open request is ignored.
                            switch (parentWorkspaceObject.ItemType)
                            {
                                case WorkspaceItemType.FileFolder:
                                    JetFileUtils.OpenFile(documentItem.ItemPath);
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
        else
        {
            MessageBox.Show("Not implemented yet!");
        }
    }

    private void Delete(IJVView view, JVItemBase item)
    {
        //remove the project front the workspace
        if (item is JVProjectItem)
        {
            JVProjectItem project = item as JVProjectItem;

            DlgDeleteItem dlg = new DlgDeleteItem(Resources.JVWorkspaceController_Delete_Remove_Dialog_Title + project.Name, "Do You really want to delete the selected project ?", true);

            // Only Cancel stops the removal; any other dialog result continues with the dialog's
            // remove-from-disk choice.
            if (dlg.ShowDialog(view) == DialogResult.Cancel)
            {
                return;
            }

            // Unsaved changes are saved before the project is dropped, but only when its files
            // stay on disk; when they are deleted too, saving first would be wasted work.
            if (project.IsModified)
            {
                if (!dlg.RemoveFromDisk)
                {
                    project.Save(true, true, false);
                }
            }

            // Every registered view moves its selection to the workspace root first, so none is
            // left on a node of the project being removed.
            foreach (IJVView jView in _listViews)
            {
                jView.SelectItem(Model.Instance.WorkspaceItem);
            }

            Model.Instance.RemoveProject(project, dlg.RemoveFromDisk);
            return;
        }

        var documentItem = item as JVFileItem;
        if (documentItem != null)
        {
            if (documentItem.ItemType == WorkspaceItemType.VCMask)
            {
                DeleteMask(view, documentItem);
                return;
            }

            if (documentItem.ItemType == WorkspaceItemType.FileFolder)
            {
                // The folder is removed only after confirmation, and a false result from the model
                // is reported to the user.
                if (DlgDontShowMeAgain.Show(view, "Remove folder", string.Format(Resources.JVWorkspaceController_Delete_Do_you_really_want_to_delete_the_folder, documentItem.Name), JVEnvironment.AppName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (!Model.Instance.RemoveFolder(documentItem))
                    {
                        MessageBox.Show(view, Resources.JVWorkspaceController_Delete_The_folder_could_not_be_removed, JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            else
            {
                JVItemBase parent = documentItem.Parent;
                // The position is captured before removal, so the selection can move to the
                // neighbour that takes the file's place.
                int index = parent.Items.IndexOf(documentItem);

                // Linked files default to keeping the disk copy, and other files default to
                // deleting it; the dialog may change this choice through the ref argument.
                bool removeFromDisk = !documentItem.IsLink;
                if (DlgDeleteFileItem.Show(view, "Remove file from folder", Resources.JVWorkspaceController_Delete_Remove_Dialog_Title + documentItem.Name, Resources.JVWorkspaceController_Delete_Do_you_really_want_to_delete_the_selected_file, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, ref removeFromDisk) == DialogResult.OK)
                {
                    Model.Instance.RemoveFile(documentItem, removeFromDisk);
                }

                //refresh selection
                if (index > -1)
                {
                    if (parent.Items.Count > 0)
                    {
                        view.OnItemRemoved(parent, index < parent.Items.Count ? parent.Items[index] : parent.Items[parent.Items.Count - 1]);
                    }
                    else
                    {
                        view.OnItemRemoved(parent, parent);
                    }
                }
            }
        }
        else
        {
            JVLanguageItem languageItem = item as JVLanguageItem;
            if (languageItem != null)
            {
                JVLanguagesFolderItem folderItem = item.Parent as JVLanguagesFolderItem;
                if (folderItem != null)
                {
                    // The language is removed from the tree, and the icons are recalculated for
                    // the remaining entries. It is then removed from the project resources, and
                    // the project is marked modified so the removal is saved.
                    folderItem.Items.Remove(languageItem);
                    folderItem.ResetLangugeIcons();
                    languageItem.Project.RemoveLanguage(languageItem.ResourceLanguage);
                    languageItem.Project.IsModified = true;

                    // The selection moves to the next context item if there is one, otherwise to
                    // the previous one, and then the explorer is redrawn.
                    if (view.GetContextNextItem() != null)
                    {
                        view.SelectItem(view.GetContextNextItem());
                    }
                    else if (view.GetContextPrevItem() != null)
                    {
                        view.SelectItem(view.GetContextPrevItem());
                    }

                    view.UpdateView(ViewUpdateHint.UpdateExplorer);
                }
            }
            else
            {
                //no project either a document selected
                MessageBox.Show(view, "Not implemented yet!");
            }
        }
    }
}
