/*
 * Wires the workspace tree's context menu and drag-and-drop to the workspace controller and model.
 * A menu click records the selected node's neighbours, then passes the command ID from the menu
 * item's Tag to the controller. Opening the menu lets the controller adjust it and syncs the
 * tooltip check mark. Drag start packs the selected items into a DataObject, and the enter and
 * over handlers set the effect and drop highlight from the payload: either a workspace item under
 * a custom format or Unicode text containing "JVS-Control". OnDragDrop tries its handlers in a
 * fixed order, and the first one that returns true ends the drop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.WorkspaceController;

using DataFormats = System.Windows.Forms.DataFormats;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
  public partial class JVWorkspaceView : UserControl, IJVWorkspaceView
  {
    #region IJVWorkspaceView Members
    /// <summary>
    /// Returns the item tagged on the node before the selected one, as captured at the last context
    /// menu click. It is null if there was no such node or its Tag was not a JVItemBase.
    /// </summary>
    public IJVItemBase GetContextPrevItem()
    {
      return _contextPrevTreeItem;
    }
    #endregion

    #region Callbacks Menu

    private void OnContextMenu_Click(object sender, EventArgs e)
    {
      // Both neighbours are cleared before the early returns, so a click that never reaches the
      // controller leaves no neighbour from an earlier click.
      _contextPrevTreeItem = null;
      _contextNextTreeItem = null;

      if (_treeView.SelectedNode == null || _treeView.SelectedNode.Tag == null || JVWorkspaceController.Instance == null) return;

      JVItemBase jvItemBase = _treeView.SelectedNode.Tag as JVItemBase;
      if (jvItemBase == null) return;

      // Stays empty when the sender is neither menu type. It becomes null when the item's Tag is
      // not a string, because of the "as string" cast.
      string commandHandleID = string.Empty;

      ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
      if (menuItem != null)
      {
        commandHandleID = menuItem.Tag as string;
      }
      else
      {
        MenuItem menuXItem = sender as MenuItem;
        if (menuXItem != null)
        {
          commandHandleID = menuXItem.Tag as string;
        }
      }

      // The neighbours are captured before OnCommand runs, so they can be read through
      // GetContextPrevItem while the command executes.
      TreeNodeAdv prevNode = _treeView.SelectedNode.PrevoiusNode;
      if (prevNode != null)
      {
        _contextPrevTreeItem = prevNode.Tag as JVItemBase;
      }
      TreeNodeAdv nextNode = _treeView.SelectedNode.NextNode;
      if (nextNode != null)
      {
        _contextNextTreeItem = nextNode.Tag as JVItemBase;
      }

      JVWorkspaceController.Instance.OnCommand(this, jvItemBase, commandHandleID);
    }

    private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (_treeView.SelectedNode == null || _treeView.SelectedNode.Tag == null || JVWorkspaceController.Instance == null) return;

      JVWorkspaceController.Instance.AdjustContextMenu(_treeView.ContextMenuStrip, _treeView.SelectedNode);
      // Only top-level items are searched, and the loop stops at the first item tagged
      // "EnableTooltips". Its check state mirrors EnableTooltip in both the Checked and CheckState
      // properties.
      foreach (ToolStripItem item in _treeView.ContextMenuStrip.Items)
      {
        if (item is ToolStripMenuItem)
        {
          ToolStripMenuItem menuItem = item as ToolStripMenuItem;
          if ((menuItem.Tag != null) && (menuItem.Tag.ToString() == "EnableTooltips"))
          {
            menuItem.Checked = EnableTooltip;
            menuItem.CheckState = EnableTooltip ? CheckState.Checked : CheckState.Unchecked;
            return;
          }
        }
      }
    }
    #endregion

    #region Drag And Drop
    private void OnItemDrag(object sender, ItemDragEventArgs e)
    {
      // With several nodes selected, the multi-item path is used; it packages only JVObjectItem
      // tags.
      if (_treeView.SelectedNodes.Count > 1)
      {
        OnMultiItemsDrag(sender, e);
        return;
      }

      TreeNodeAdv item = _treeView.SelectedNode;
      DataObject data = null;

      if (item != null)
      {
        // A single object item is always packaged. A file item is packaged only if
        // CanDragDropFileItem allows it; any other tag leaves data null, so no drag starts.
        JVObjectItem objectItem = item.Tag as JVObjectItem;
        if (objectItem != null)
        {
          data = JVWorkspaceController.Instance.PrepareDataObject(objectItem);
        }
        else
        {
          JVFileItem fileItem = item.Tag as JVFileItem;
          if (CanDragDropFileItem(fileItem))
          {
            data = JVWorkspaceController.Instance.PrepareDataObject(fileItem);
          }
        }
      }

      DoDragDrop(sender, data);
    }

    private void OnMultiItemsDrag(object sender, ItemDragEventArgs e)
    {
      List<JVItemBase> dragItems = new List<JVItemBase>();
      foreach (TreeNodeAdv node in _treeView.SelectedNodes)
      {
        JVObjectItem jvItem = node.Tag as JVObjectItem;
        if (jvItem != null)
        {
          dragItems.Add(jvItem);
        }
      }

      // The list may be empty when no selected node holds a JVObjectItem; the controller's result
      // is passed on unchanged.
      DataObject data = JVWorkspaceController.Instance.PrepareDataObjectForMultiselection(dragItems);

      DoDragDrop(sender, data);
    }

    private void DoDragDrop(object sender, DataObject data)
    {
      // No drag starts when there is no payload or when the sender is not a Control.
      if (data == null)
      {
        return;
      }

      Control dragSource = sender as Control;
      if (dragSource == null)
      {
        return;
      }

      // Tooltips are off while the drag runs. Control.DoDragDrop blocks until the drop or cancel,
      // and exceptions are only logged, so EnableTooltip is always set back to true afterwards,
      // whatever it was before.
      EnableTooltip = false;
      try
      {
        dragSource.DoDragDrop(data, DragDropEffects.Move | DragDropEffects.Copy);
      }
      catch (Exception ex)
      {
        Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Error during drag-drop: " + ex.Message);
      }

      EnableTooltip = true;
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
      // Starts from None. An internal object item gets Copy at a valid library-control position, a
      // file item gets Move at a valid file target, and a drag with no workspace item gets Copy
      // when its text payload describes a mask.
      e.Effect = DragDropEffects.None;

      JVItemBase item = TryGetItemBase(sender, e);
      if (item is JVObjectItem)
      {
        if (IsValidLibrMgrControlDropPosition(sender, e))
        {
          e.Effect = DragDropEffects.Copy;
        }
      }
      else if (item is JVFileItem)
      {
        if (IsValidFileItemDropPosition(sender, e))
        {
          e.Effect = DragDropEffects.Move;
        }
      }
      else
      {
        if (DragInfoFromLibraryContainsMask(sender, e))
        {
          e.Effect = DragDropEffects.Copy;
        }
      }
    }

    /// <summary>
    /// Parses the library text and looks, relative to the document element, for an object element
    /// whose name attribute equals the ResXML model constant. That element is what marks the
    /// payload as a whole mask rather than a single control.
    /// </summary>
    private bool DragInfoFromLibraryContainsMask(object sender, DragEventArgs e)
    {
      string controlXml;
      if (!TryGetLibMgrControlXml(sender, e, out controlXml))
      {
        return false;
      }

      XmlDocument doc = new XmlDocument();
      doc.LoadXml(controlXml);
      string controlModelXPath = string.Format("{0}/{1}[@{2}='{3}']", ResXML.OBJECTS, ResXML.OBJECT, ResXML.NAME, ResXML.MODEL);
      return doc.DocumentElement != null && doc.DocumentElement.SelectSingleNode(controlModelXPath) != null;
    }

    private void OnDragOver(object sender, DragEventArgs e)
    {
      // Turned off only for a library mask drop, so that case is allowed (Copy) but shows no
      // drop-position marker.
      bool highlightOn = true;

      e.Effect = DragDropEffects.None;
      JVItemBase item = TryGetItemBase(sender, e);


      // File drags return early; Move is allowed only where TryGetDropNodeTargetForFile accepts
      // the node under the cursor.
      JVFileItem fileItem = item as JVFileItem;
      if (fileItem != null)
      {
        JVWorkspaceItemBase dropTarget;
        if (TryGetDropNodeTargetForFile(fileItem, out dropTarget))
        {
          e.Effect = DragDropEffects.Move;
        }
        _treeView.HighlightDropPosition = e.Effect != DragDropEffects.None;
        return;
      }

      ObjectPoolItemProxy dragProxy;
      ObjectPoolItemProxy dropProxy;
      // Priority: reorder a proxy among its siblings, then a library drop, then a macro object on
      // an ISO platform, which gets Move for reordering.
      if (TryGetDragAndDropProxy(sender, e, out dragProxy, out dropProxy))
      {
        e.Effect = DragDropEffects.Move; //mask and proxy will remain at their positions
      }
      else if (IsValidLibrMgrControlDropPosition(sender, e)) //drag drop control from library manager
      {
        if (DragInfoFromLibraryContainsMask(sender, e))
        {
          highlightOn = false;
        }
        e.Effect = DragDropEffects.Copy;
      }
      else //zorder within macro
      {
        JVObjectItem infoMask = item as JVObjectItem;
        if (infoMask != null && infoMask.NativeObjectPoolItem.Type == NativeObjectType.Macro && PlatformIdentification.IsISOPlatform(infoMask.Project.Platform, true))
        {
          e.Effect = DragDropEffects.Move;
        }
      }

      // The highlight appears only when some effect was allowed and highlightOn was not cleared.
      _treeView.HighlightDropPosition = e.Effect != DragDropEffects.None && highlightOn;
    }

    private void OnDragDrop(object sender, DragEventArgs e)
    {
      // The order matters. Each handler returns true only after it has performed the drop.
      // OnDragDropLibMgrControlXml declines mask payloads, so they fall through to
      // OnDragDropMaskFromLibMgr, which runs last.
      if (OnDragFile(sender, e))
      {
        return;
      }

      if (OnDragDropZOrder(sender, e))
      {
        return;
      }

      if (OnDragDropLibMgrControlXml(sender, e))
      {
        return;
      }

      if (OnDragDropMacro(sender, e))
      {
        return;
      }

      OnDragDropMaskFromLibMgr(sender, e);
    }

    private bool OnDragDropZOrder(object sender, DragEventArgs e)
    {
      ObjectPoolItemProxy dragProxy;
      ObjectPoolItemProxy dropProxy;
      if (!TryGetDragAndDropProxy(sender, e, out dragProxy, out dropProxy))
      {
        return false;
      }

      //Zorder of referenced NativeObjects within macro
      int position = dropProxy.Parent.ReferencedObjects.IndexOf(dropProxy);
      // The target index is the drop proxy's index in its parent's ReferencedObjects. For example,
      // a drop proxy at index 2 with the cursor after it gives 3; before it gives 2.
      if (_treeView.DropPosition.Position == NodePosition.After)
      {
        position++;
      }

      // TryGetDragAndDropProxy has already confirmed that the payload holds a JVObjectItem, so
      // this re-read yields the dragged item.
      JVObjectItem infoObject = TryGetItemBase(sender, e) as JVObjectItem;
      Model.Instance.ChangeObjectPoolItemZOrder(infoObject, position);

      return true;
    }

    private bool OnDragFile(object sender, DragEventArgs e)
    {
      // Non-file payloads and rejected targets return false so the next handler can try; the move
      // itself is delegated to the controller.
      JVFileItem sourceItem = TryGetItemBase(sender, e) as JVFileItem;
      if (sourceItem == null)
      {
        return false;
      }

      JVWorkspaceItemBase dropTarget;
      if (!TryGetDropNodeTargetForFile(sourceItem, out dropTarget))
      {
        return false;
      }

      JVWorkspaceController.Instance.MoveFile(sourceItem, dropTarget);
      return true;
    }

    internal JVItemBase TryGetItemBase(object sender, DragEventArgs e)
    {
      // Only drags whose sender is this view's tree and whose data carries this custom format give
      // an item, so text-only payloads such as library XML yield null. On a miss it also sets
      // e.Effect to None, so callers set the effect after calling.
      DataFormats.Format format = DataFormats.GetFormat("JetViewSoft-DragInfo-Workspace-ItemBase");

      if (sender != _treeView || e.Data == null || !e.Data.GetDataPresent(format.Name))
      {
        e.Effect = DragDropEffects.None;
        return null;
      }

      JVItemBase item = e.Data.GetData(format.Name) as JVItemBase;
      if (item == null)
      {
        e.Effect = DragDropEffects.None;
      }

      return item;
    }

    internal ObjectPoolItemProxy TryGetDropProxy()
    {
      // Yields null unless the node under the drop position holds a JVObjectItem whose native item
      // is a proxy with both Stub and Parent set. Callers can therefore use Parent without a null
      // check.
      TreeNodeAdv node = _treeView.DropPosition.Node;
      if (node == null)
      {
        return null;
      }

      JVObjectItem jvObject = node.Tag as JVObjectItem;
      if (jvObject == null)
      {
        return null;
      }

      ObjectPoolItemProxy dropProxy = jvObject.NativeObjectPoolItem as ObjectPoolItemProxy;
      if (dropProxy == null || dropProxy.Stub == null || dropProxy.Parent == null)
      {
        return null;
      }

      return dropProxy;
    }

    internal bool TryGetDragAndDropProxy(object sender, DragEventArgs e, out ObjectPoolItemProxy dragProxy, out ObjectPoolItemProxy dropProxy)
    {
      // True only when the dragged item and the drop node are distinct proxies with the same
      // parent and the drop is Before or After, not Inside. That combination is a sibling reorder.
      // It also resets e.Effect to None.
      dropProxy = null;
      dragProxy = null;

      e.Effect = DragDropEffects.None;
      JVObjectItem dragObject = TryGetItemBase(sender, e) as JVObjectItem;
      if (dragObject == null)
      {
        return false;
      }

      dragProxy = dragObject.NativeObjectPoolItem as ObjectPoolItemProxy;
      if (dragProxy == null || dragProxy.Stub == null || dragProxy.Parent == null)
      {
        return false;
      }

      dropProxy = TryGetDropProxy();
      if (dropProxy == null)
      {
        return false;
      }

      if (object.Equals(dragProxy, dropProxy))
      {
        return false;
      }

      if (!object.Equals(dragProxy.Parent, dropProxy.Parent))
      {
        return false;
      }

      if (_treeView.DropPosition.Position == NodePosition.Inside)
      {
        return false;
      }

      return true;
    }

    internal bool TryGetDropNodeMask(out JVWorkspaceItemBase dropMask)
    {
      dropMask = null;
      // Succeeds only when the node under the drop position is a workspace item of type File;
      // otherwise the out value stays null.
      TreeNodeAdv node = _treeView.DropPosition.Node;
      if (node == null)
      {
        return false;
      }

      JVWorkspaceItemBase dropTarget = node.Tag as JVWorkspaceItemBase;
      if (dropTarget != null)
      {
        if (dropTarget.ItemType != WorkspaceItemType.File)
        {
          return false;
        }

        dropMask = dropTarget;
        return true;
      }

      return false;
    }

    /// <summary>
    /// A bitmap dropped on a mask counts as a drop on that mask. Otherwise the target must be a
    /// VisuFolder, VisualisationFolder, Folder, SourceCodeFile or File. An item of type File may only
    /// move within its own project, into a VisualisationFolder or SourceCodeFile.
    /// </summary>
    internal bool TryGetDropNodeTargetForFile(JVFileItem fileItem, out JVWorkspaceItemBase dropTarget)
    {
      // For example, a BitmapFile over a File node returns that node at once. A File item over a
      // Folder in its own project passes the type list but then fails the special case, because
      // only VisualisationFolder and SourceCodeFile are allowed for it.
      dropTarget = null;
      TreeNodeAdv node = _treeView.DropPosition.Node;
      if (node == null)
      {
        return false;
      }

      JVWorkspaceItemBase nodeTarget = node.Tag as JVWorkspaceItemBase;
      if (nodeTarget != null)
      {
        //file drop on mask basically means folder drop to avoid problems when dropping e.g bmps on masks
        if (fileItem.ItemType == WorkspaceItemType.BitmapFile && nodeTarget.ItemType == WorkspaceItemType.File)
        {
          dropTarget = nodeTarget;
          return true;
        }
        else if (nodeTarget.ItemType != WorkspaceItemType.VisuFolder && nodeTarget.ItemType != WorkspaceItemType.VisualisationFolder && nodeTarget.ItemType != WorkspaceItemType.Folder
                                                                     && nodeTarget.ItemType != WorkspaceItemType.SourceCodeFile && nodeTarget.ItemType != WorkspaceItemType.File)
        {
          return false;
        }

        //Special case for ReflectionmasKs
        if (fileItem.ItemType == WorkspaceItemType.File)
        {
          // The project check comes first, so a File item can never cross projects, whatever the
          // target type.
          if (nodeTarget.Project != fileItem.Project)
          {
            return false;
          }
          else if (nodeTarget.ItemType != WorkspaceItemType.VisualisationFolder && nodeTarget.ItemType != WorkspaceItemType.SourceCodeFile)
          {
            return false;
          }
        }

        dropTarget = nodeTarget;
        return true;
      }

      return false;
    }

    internal bool IsValidLibrMgrControlDropPosition(object sender, DragEventArgs e)
    {
      string controlXml;
      // Without a library payload this is false. A mask payload needs a visualisation folder, file
      // or object node. A single control needs a File-type node, or a proxy whose parent is a
      // Mask.
      if (!TryGetLibMgrControlXml(sender, e, out controlXml))
      {
        return false;
      }

      if (DragInfoFromLibraryContainsMask(sender, e)) //drag drop mask from library manager -> drop position is important
      {
        if (_treeView.DropPosition.Node == null)
        {
          return false;
        }

        if (_treeView.DropPosition.Node.Tag is JVVisuFolderItem || _treeView.DropPosition.Node.Tag is JVFileItem
            || _treeView.DropPosition.Node.Tag is JVObjectItem)
        {
          return true;
        }

        return false;
      }

      //drop centre items into masks
      JVWorkspaceItemBase dropTarget;
      if (TryGetDropNodeMask(out dropTarget))
      {
        // TryGetDropNodeMask sets a non-null target whenever it returns true, so this branch
        // yields true.
        return dropTarget != null;
      }

      ObjectPoolItemProxy proxy = TryGetDropProxy();
      // TryGetDropProxy rejects proxies without a Parent, so Parent is non-null here.
      return proxy != null && proxy.Parent.Type == NativeObjectType.Mask;
    }

    internal bool IsValidFileItemDropPosition(object sender, DragEventArgs e)
    {
      // Combines the payload read and the target check for OnDragEnter.
      JVFileItem fileItem = TryGetItemBase(sender, e) as JVFileItem;
      if (fileItem == null)
      {
        return false;
      }

      JVWorkspaceItemBase dropTarget;
      return TryGetDropNodeTargetForFile(fileItem, out dropTarget) && dropTarget != null;
    }

    internal bool CanDragDropFileItem(JVFileItem fileItem)
    {
      if (fileItem == null)
      {
        return false;
      }

      // Among masks, only Header, Tooltip and Overlay types are draggable; other mask types break
      // out to false. The listed file kinds return true. SourceFile, JVProject and any unlisted
      // type return false.
      switch (fileItem.ItemType)
      {
        case WorkspaceItemType.Mask:
          if (fileItem.MaskType == MaskType.Header || fileItem.MaskType == MaskType.Tooltip || fileItem.MaskType == MaskType.Overlay)
          {
            return true;
          }
          break;
        case WorkspaceItemType.SourceFile: //sequence or something else
        case WorkspaceItemType.JVProject:
          return false;
        case WorkspaceItemType.MaskSourceFile:
        case WorkspaceItemType.BitmapFile:
        case WorkspaceItemType.VisualisationBaseFile:
        case WorkspaceItemType.ANSICFile:
        case WorkspaceItemType.IECFile:
        case WorkspaceItemType.JavaScriptFile:
        case WorkspaceItemType.HMLFile:
        case WorkspaceItemType.StyleSheetFile:
        case WorkspaceItemType.OpcUaNodeSetFile:
        case WorkspaceItemType.XmlFile:
          return true;
      }
      return false;
    }

    internal bool TryGetLibMgrControlXml(object sender, DragEventArgs e, out string controlXml)
    {
      // The payload is plain Unicode text. It counts as library XML only if it contains
      // "JVS-Control" (ordinal match); otherwise the output is reset to empty. The sender is not
      // checked, so drags from outside the tree qualify.
      controlXml = string.Empty;

      // JVControl drag from visulib, unattended actions for control library
      if (e.Data != null && e.Data.GetDataPresent(DataFormats.UnicodeText))
      {
        controlXml = (string)e.Data.GetData(DataFormats.UnicodeText);
        if (controlXml != null && controlXml.IndexOf("JVS-Control", StringComparison.Ordinal) >= 0)
        {
          return true;
        }

        controlXml = string.Empty;
        return false;
      }
      return false;
    }

    private bool OnDragDropLibMgrControlXml(object sender, DragEventArgs e)
    {
      string controlXml;
      if (!TryGetLibMgrControlXml(sender, e, out controlXml))
      {
        return false;
      }

      // Mask payloads are left for OnDragDropMaskFromLibMgr.
      if (DragInfoFromLibraryContainsMask(sender, e))
      {
        return false;
      }

      JVWorkspaceItemBase dropMask;
      ObjectPoolItemProxy dropProxy = null;
      // The target is either a File-type node, in which case pos stays 0 and the control goes
      // first, or a proxy node under the cursor.
      if (!TryGetDropNodeMask(out dropMask))
      {
        dropProxy = TryGetDropProxy();
        if (dropProxy == null)
        {
          return false;
        }
      }

      // find index if drag drop is at the same proxies' position
      int pos = 0;
      if (dropProxy != null)
      {
        // Finds the drop proxy among its siblings. The mask then becomes the tree parent of the
        // object item under the cursor, and that parent must be a File item. For example, proxy
        // index 1 with the cursor after it gives pos 2.
        int count = dropProxy.Parent.ReferencedObjects.Count;
        for (pos = 0; pos < count; pos++)
        {
          if (object.Equals(dropProxy, dropProxy.Parent.ReferencedObjects[pos]))
          {
            JVObjectItem jvObject = _treeView.DropPosition.Node.Tag as JVObjectItem;
            dropMask = jvObject != null ? jvObject.Parent as JVWorkspaceItemBase : null;
            if (dropMask == null || dropMask.ItemType != WorkspaceItemType.File)
            {
              return false;
            }

            if (_treeView.DropPosition.Position == NodePosition.After)
            {
              pos++;
            }
            break;
          }
        }
      }

      // The model receives the target mask, the raw control XML and the insert index.
      Model.Instance.AddLibMgrControl(dropMask, controlXml, pos);

      return true;
    }

    private bool OnDragDropMacro(object sender, DragEventArgs e)
    {
      JVObjectItem dragObject = TryGetItemBase(sender, e) as JVObjectItem;
      // Only a dragged Macro qualifies, and both the drag and drop nodes need JVObjectItem tree
      // parents, or the drop is passed on.
      if (dragObject == null || dragObject.NativeObjectPoolItem.Type != NativeObjectType.Macro)
      {
        return false;
      }

      TreeNodeAdv node = _treeView.DropPosition.Node;
      if (node == null)
      {
        return false;
      }

      JVObjectItem dropObject = node.Tag as JVObjectItem;
      if (dropObject == null)
      {
        return false;
      }

      JVObjectItem dropObjectParent = (dropObject as JVItemBase).Parent as JVObjectItem;
      JVObjectItem itemBaseParent = (dragObject as JVItemBase).Parent as JVObjectItem;
      if (dropObjectParent == null || itemBaseParent == null)
      {
        return false;
      }

      // The container pointer comes from the grandparent node, whether object or file item; it
      // stays IntPtr.Zero if the grandparent is neither.
      IntPtr dropObjectRawObjectPtr = IntPtr.Zero;
      if ((dropObjectParent as JVItemBase).Parent is JVObjectItem)
      {
        dropObjectRawObjectPtr = ((dropObjectParent as JVItemBase).Parent as JVObjectItem).RawObjectPtr;
      }
      else if ((dropObjectParent as JVItemBase).Parent is JVFileItem)
      {
        dropObjectRawObjectPtr = ((dropObjectParent as JVItemBase).Parent as JVFileItem).RawObjectPtr;
      }

      IntPtr itemBaseRawObjectPtr = IntPtr.Zero;
      if ((itemBaseParent as JVItemBase).Parent is JVObjectItem)
      {
        itemBaseRawObjectPtr = ((itemBaseParent as JVItemBase).Parent as JVObjectItem).RawObjectPtr;
      }
      else if ((itemBaseParent as JVItemBase).Parent is JVFileItem)
      {
        itemBaseRawObjectPtr = ((itemBaseParent as JVItemBase).Parent as JVFileItem).RawObjectPtr;
      }

      // For example, dragging the macro at index 0 and dropping after the macro at index 2 of
      // another parent gives dragPos 0 and dropPos 3. A drop on a Sequence inserts at 0; any other
      // drop type returns false.
      int dragPos = itemBaseParent.NativeObjectPoolItem.ReferencedObjects.IndexOf(dragObject.NativeObjectPoolItem);

      int dropPos;
      if (dropObject.NativeObjectPoolItem.Type == NativeObjectType.Macro)
      {
        dropPos = dropObjectParent.NativeObjectPoolItem.ReferencedObjects.IndexOf(dropObject.NativeObjectPoolItem);
        if (_treeView.DropPosition.Position == NodePosition.After)
        {
          dropPos++;
        }
      }
      else if (dropObject.NativeObjectPoolItem.Type == NativeObjectType.Sequence)
      {
        dropPos = 0;
      }
      else
      {
        return false;
      }

      // Whether the drop counts as handled depends only on ChangeMacroOrder's result, with both
      // nodes' parent and grandparent pointers passed.
      if (Model.Instance.ComSink.ChangeMacroOrder(dragObject.Project.Guid, itemBaseRawObjectPtr, itemBaseParent.RawObjectPtr, dragPos, dropObjectRawObjectPtr, dropObjectParent.RawObjectPtr, dropPos))
      {
        return true;
      }

      return false;
    }



    //drop mask from library manager
    private void OnDragDropMaskFromLibMgr(object sender, DragEventArgs e)
    {
      // Reached only after every earlier handler declined, and only acts on library payloads that
      // describe a mask.
      string controlXml;
      if (!TryGetLibMgrControlXml(sender, e, out controlXml))
      {
        return;
      }

      if (!DragInfoFromLibraryContainsMask(sender, e))
      {
        return;
      }

      // check (model!)-node of drag & drop object
      XmlDocument doc = new XmlDocument();
      // Malformed XML is traced and ends the drop without changes.
      try
      {
        doc.LoadXml(controlXml);
      }
      catch (Exception ex)
      {
        Trace.Write(ex.Message);
        return;
      }
      string controlModelXPath = string.Format("{0}/{1}[@{2}='{3}']", ResXML.OBJECTS, ResXML.OBJECT, ResXML.NAME, ResXML.MODEL);
      if (doc.DocumentElement != null)
      {
        doc.DocumentElement.SelectSingleNode(controlModelXPath);
      }

      // The target project comes from the node under the cursor, whether it holds an object item
      // or a workspace item; without one, nothing happens.
      TreeNodeAdv currentNode = _treeView.DropPosition.Node;
      if (currentNode == null)
      {
        return;
      }

      JVItemBase droppedItem = currentNode.Tag as JVItemBase;
      if (droppedItem == null)
      {
        return;
      }

      JVProjectItem dropProject = null;

      JVObjectItem objectItem = droppedItem as JVObjectItem;
      if (objectItem != null)
      {
        dropProject = objectItem.Project;
      }
      else
      {
        JVWorkspaceItemBase workspaceItem = droppedItem as JVWorkspaceItemBase;
        if (workspaceItem != null)
        {
          dropProject = workspaceItem.Project;
        }
      }


      if (dropProject == null)
      {
        return;
      }


      // A modified project must be saved before the mask is added. The user can cancel with the
      // OK/Cancel dialog, whose text uses the platform template's JVIName.
      if (dropProject.IsModified)
      {
        var projTmpl = JVPlatformMgr.GetPlatformTemplate(dropProject.Platform);

        if (MessageBox.Show(this, string.Format("Cannot create a new {0} from library. \nThe project must be saved before adding a {0}.\n\nSave project and procceed?", projTmpl.JVIName.ToLower()),
          string.Format("Add {0} from library", projTmpl.JVIName), MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
        {
          return;
        }
        dropProject.Save(true, true, false);
      }

      JVFileItem visuFolder;
      try
      {
        // FindValidDropFolderForMask picks the folder for the new mask. A null folder or a null
        // result from the model ends the drop silently.
        JVWorkspaceItemBase folder = FindValidDropFolderForMask(droppedItem);
        if (folder != null)
        {
          visuFolder = Model.Instance.AddLibMgrMaskToFolder(folder, controlXml);
        }
        else
        {
          return;
        }

        if (visuFolder == null)
        {
          return;
        }

        //the GUI-Tree must be notified from the model, otherwise the tree is not updated
        RefreshObject2(folder.Guid, ViewUpdateHint.Add);
      }
      catch (Exception ex)
      {
        // Failures while adding are logged as warnings, and the view is neither refreshed, opened
        // nor selected.
        Model.Instance.TraceEvent(JVTraceEventType.Warning, 0, "Drop mask from library failed: " + ex.Message);
        return;
      }

      // On success, the new item is refreshed into the tree, opened through the controller by
      // project Guid and item path, then selected and expanded.
      RefreshObject2(visuFolder.Guid, ViewUpdateHint.Add);
      //open logic
      JVWorkspaceController.Instance.ComSink.OnOpenDocument(visuFolder.Project.Guid, visuFolder.ItemPath);
      SelectItem(visuFolder);
      Expand(visuFolder, false);
    }

    #endregion
  }
}
