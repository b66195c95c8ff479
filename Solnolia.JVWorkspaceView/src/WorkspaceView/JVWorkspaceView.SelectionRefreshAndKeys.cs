/*
 * The partial class keeps the workspace tree, the main property grid and the controller's COM sink
 * in step. Selection changes in the tree are reported to the sink and shown in the property grid.
 * Refresh calls from outside find the matching tree nodes by guid, raw object pointer or event
 * variable, then reload or repaint them. Calls that may arrive off the UI thread are queued onto
 * it with BeginInvoke before they touch the tree. SelectObjectContext sets _lockOnSelectionChange
 * while it selects a node, so OnSelectionChanged does not report that selection back to the sink.
 * The Enter key works only when ProcessCmdKey has set _bKeyEnterIsDown before OnKeyUp runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.JetViewSystem.Compiler;
using Solnolia.Common.JetViewSystem.Deployment;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVDotNetApplications.Dialogs.Properties;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.WorkspaceController;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
   public partial class JVWorkspaceView : UserControl, IJVWorkspaceView
   {
      /// <summary>
      /// Collapses the whole tree, then expands the first node whose tag is the same instance as
      /// sender. If no node matches, the tree is left fully collapsed.
      /// </summary>
      public void OnCollapseAllButThis(IJVItemBase sender)
      {
         if (InvokeRequired)
         {
            // BeginInvoke queues the call on the UI thread and returns at once, so the caller does
            // not wait for the tree to change.
            _treeView.BeginInvoke(new Action<IJVItemBase>(OnCollapseAllButThis), sender);
            return;
         }

         _treeView.CollapseAll();

         foreach (TreeNodeAdv node in _treeView.AllNodes)
         {
            JVItemBase item = node.Tag as JVItemBase;
            if (item != null && item == sender as JVItemBase)
            {
               node.Expand();
               // Expanding only the node would leave it hidden under collapsed ancestors, so every
               // parent up to the root is expanded too.
               for (TreeNodeAdv parent = node.Parent; parent != null; parent = parent.Parent)
               {
                  parent.Expand();
               }
               break;
            }
         }
      }

      /// <summary>
      /// Expands the first node whose tag is the same instance as sender. When bComplete is true
      /// the whole subtree is expanded; otherwise only one level is. A sender that is not a
      /// JVItemBase, or is not in the tree, changes nothing.
      /// </summary>
      public void Expand(IJVItemBase sender, bool bComplete)
      {
         if (InvokeRequired)
         {
            _treeView.BeginInvoke(new Action<IJVItemBase, bool>(Expand), sender, bComplete);
            return;
         }

         JVItemBase senderObject = sender as JVItemBase;
         if (senderObject == null)
         {
            return;
         }

         foreach (TreeNodeAdv node in _treeView.AllNodes)
         {
            JVItemBase item = node.Tag as JVItemBase;
            if (item != null && item == senderObject)
            {
               if (bComplete)
                  node.ExpandAll();
               else
                  node.Expand();
               break;
            }
         }
      }

      /// <summary>
      /// The context menu is replaced before the lock check, so it follows the selection even when
      /// SelectObjectContext is the one selecting. The object-item branch, or for other workspace
      /// items the workspace-item branch, then updates the sink and the grid. A node with neither
      /// kind of tag only gets the menu update.
      /// </summary>
      private void OnSelectionChanged(object sender, EventArgs e)
      {
         // Dynamically changing the contextmenus
         _treeView.ContextMenuStrip = GetContextMenuStrip();

         // SelectObjectContext sets this flag while it assigns SelectedNode, so a selection that
         // came from the sink is not reported back to it.
         if (_lockOnSelectionChange) { return; }

         var propertyGrid = JVPropertyGridControl.InstanceOfMainFrameWithSink;
         var node = _treeView.SelectedNode;
         var selectedItem = node?.Tag as JVObjectItem;

         // A tag can match both casts. selectedItem is tested first, so any JVObjectItem takes the
         // object branch.
         var selectedWorkspaceItem = node?.Tag as JVWorkspaceItemBase;

         bool updateProperties = false;
         if (selectedItem != null)
         {
            // Several nodes under the same parent can be selected only for objects directly under
            // a DLL file item. Any other object forces single selection.
            if (node.Parent != null
               && node.Parent.Tag is JVFileItem
               && ((JVFileItem)node.Parent.Tag).ItemType == WorkspaceItemType.WorkspaceItemDll)
            {
               _treeView.SelectionMode = TreeSelectionMode.MultiSameParent;
            }
            else
            {
               _treeView.SelectionMode = TreeSelectionMode.Single;
            }

            // The count also takes this path when it is zero.
            if (_treeView.SelectedNodes.Count <= 1)
            {
               // Unregistered external objects force single selection even when they sit under a
               // DLL.
               if (selectedItem.ObjectType == NativeObjectType.UnRegisteredExternalObject
                    || selectedItem.ObjectType == NativeObjectType.UnRegisteredExternalLinkObject)
               {
                  _treeView.SelectionMode = TreeSelectionMode.Single;
               }

               // If the item has no project or no mask, Guid.Empty is sent in its place.
               JVWorkspaceController.Instance.ComSink.OnObjectSelectionChanged(
                selectedItem.Project != null ? selectedItem.Project.Guid : Guid.Empty,
                selectedItem.Mask != null ? selectedItem.Mask.Guid : Guid.Empty,
                selectedItem.Context.GetEnumerator());
            }
            // Multi Selection
            else
            {
               // Collects the native raw pointer of every selected node that holds a JVObjectItem
               // and skips nodes with other tags. The project and mask guids sent with the list
               // come only from the primary selected item.
               var listToReturn = new ArrayList();

               foreach (TreeNodeAdv currentSelectedNodes in _treeView.SelectedNodes)
               {
                  JVObjectItem objItem = currentSelectedNodes.Tag as JVObjectItem;
                  if (objItem == null)
                  {
                     continue;
                  }
                  else
                  {
                     listToReturn.Add(objItem.NativeObjectPoolItem.RawObjectPtr);
                  }
               }

               JVWorkspaceController.Instance.ComSink.OnObjectMultiSelectionChanged(
                  selectedItem.Project != null ? selectedItem.Project.Guid : Guid.Empty,
                  selectedItem.Mask != null ? selectedItem.Mask.Guid : Guid.Empty,
                  listToReturn.GetEnumerator());
            }

            updateProperties = true;
         }
         else if (selectedWorkspaceItem != null)
         {
            // A DLL item clears the property grid and reports its project guid and its own guid
            // with an empty context. updateProperties stays false here, so the grid is not forced
            // to show or enable.
            if (selectedWorkspaceItem.ItemType == WorkspaceItemType.WorkspaceItemDll)
            {
               propertyGrid.PropGridSetObject(null);

               if (JVWorkspaceController.Instance != null)
               {
                  JVWorkspaceController.Instance.ComSink.OnObjectSelectionChanged(
                     selectedWorkspaceItem.Project.Guid, selectedWorkspaceItem.Guid,
                     new ArrayList().GetEnumerator());
               }
            }
            else
            {
               // For other workspace items the sink gets empty guids. The property filter is
               // initialised before the item is handed to the grid.
               JVWorkspaceController.Instance.ComSink.OnObjectSelectionChanged(Guid.Empty, Guid.Empty,
                  new ArrayList().GetEnumerator());
               selectedWorkspaceItem.InitPropFilter();
               propertyGrid.PropGridSetObject(selectedWorkspaceItem);
               updateProperties = true;
            }
         }

         if (updateProperties)
         {
            propertyGrid.PropGridShow(true);
            propertyGrid.PropGridEnabled(true);
         }
      }

      #region IJVView Members

      public ViewType GetViewType()
      {
         return ViewType.ViewTypeWorkspace;
      }

      /// <summary>
      /// Returns null when nothing is selected or when the selected tag is not a JVItemBase.
      /// </summary>
      public IJVItemBase GetSelectedItem()
      {
         return _treeView.SelectedNode != null ? _treeView.SelectedNode.Tag as JVItemBase : null;
      }

      /// <summary>
      /// Returns true every time, whatever the control's real visibility.
      /// </summary>
      public bool IsVisible()
      {
         return true;
      }

      /// <summary>
      /// Finds the node by the guid of its workspace item. If there is no such node, or the model
      /// is not a JVWorkspaceViewTreeModel, nothing happens. Only ReInitObjectNodes and
      /// UpdateProperties are handled; any other hint is ignored.
      /// </summary>
      public void RefreshObject2(Guid guidObject, ViewUpdateHint hint)
      {
         if (InvokeRequired)
         {
            _treeView.BeginInvoke(new Action<Guid, ViewUpdateHint>(RefreshObject2), guidObject, hint);
            return;
         }

         TreeNodeAdv node = FindNodeByGuid(_treeView.Root, guidObject);
         if (node == null)
            return;

         JVWorkspaceViewTreeModel model = _treeView.Model as JVWorkspaceViewTreeModel;
         if (model == null)
            return;

         JVWorkspaceItemBase item = node.Tag as JVWorkspaceItemBase;
         switch (hint)
         {
            case ViewUpdateHint.ReInitObjectNodes:
               if (item != null)
               {
                  if (item.ItemType == WorkspaceItemType.WorkspaceItemProject
                     || item.ItemType == WorkspaceItemType.WorkspaceItemVisualizationData)
                  {
                     // For project or visualization-data items, both model item caches are cleared
                     // before the children are reloaded in the steps that follow.
                     model.ResetMaskObjectsItemCache();
                     model.ResetObjectsItemCache();
                  }
               }

               _treeView.ReloadChildren(node);
               model.OnNodeChanged(node);
               break;
            case ViewUpdateHint.UpdateProperties:
               // For DLL items under UpdateProperties, the icon is set to null before the node is
               // reported as changed.
               if (item != null && item.ItemType == WorkspaceItemType.WorkspaceItemDll)
               {
                  item.Icon = null;
               }

               model.OnNodeChanged(node);
               break;
         }
      }

      /// <summary>
      /// The pointer is first tried as a mask through the model; if a mask item is found, only that
      /// mask's node is refreshed. Otherwise the pointer is treated as an object, which may appear
      /// in several nodes of the tree.
      /// </summary>
      public void RefreshObject(IntPtr ptrObject, ViewUpdateHint hint)
      {
         if (InvokeRequired)
         {
            _treeView.BeginInvoke(new Action<IntPtr, ViewUpdateHint>(RefreshObject), ptrObject, hint);
            return;
         }

         JVWorkspaceViewTreeModel model = _treeView.Model as JVWorkspaceViewTreeModel;
         if (model == null)
            return;

         //	try to find the mask
         JVFileItem maskItem = model.GetMaskItemFromObjectPointer(ptrObject);
         if (maskItem != null)
         {
            var node = _treeView.FindNodeByTag(maskItem);
            // A mask the model knows but the tree has no node for is ignored.
            if (node is null)
               return;
            switch (hint)
            {
               case ViewUpdateHint.ReInitObjectNodes:
                  _treeView.ReloadChildren(node);
                  model.OnNodeChanged(node);
                  break;

               case ViewUpdateHint.UpdateProperties:
                  model.OnNodeChanged(node);
                  break;
            }
         }
         else
         {
            switch (hint)
            {
               case ViewUpdateHint.ReInitObjectNodes:
                  // Collects every node whose object item has this raw pointer, not just the first
                  // one.
                  var nodeList = FindNodeByRawObjectPtr(_treeView.Root, ptrObject);
                  foreach (TreeNodeAdv node in nodeList)
                  {
                        // When the view does not mark the node as a leaf but the model reports its
                        // path as a leaf, ReadChildren runs before ReloadChildren.
                        if (!node.IsLeaf && _treeView.Model.IsLeaf(_treeView.GetPath(node)))
                        {
                           _treeView.ReadChildren(node);
                        }
                        _treeView.ReloadChildren(node);
                  }
                  // A single change notification covers all the nodes found. It is raised even
                  // when the list is empty.
                  model.OnNodesChanged(nodeList);
                  break;

               case ViewUpdateHint.UpdateProperties:
                  // UpdateProperties gets the object items from the model instead of walking the
                  // tree, then repaints every node tagged with each of those items.
                  var objectItemList = model.GetObjectItems(ptrObject);
                  foreach (JVObjectItem objectItem in objectItemList)
                  {
                     model.OnNodesChanged(_treeView.FindNodesByTag(objectItem));
                  }

                  break;
            }
         }
      }

      /// <summary>
      /// Repaints every node whose event item uses varItem's raw pointer as its condition variable.
      /// </summary>
      public void RefreshViewEventItem(VariableItem varItem)
      {
         if (InvokeRequired)
         {
            _treeView.BeginInvoke(new Action<VariableItem>(RefreshViewEventItem), varItem);
            return;
         }

         JVWorkspaceViewTreeModel model = _treeView.Model as JVWorkspaceViewTreeModel;
         if (model == null)
            return;

         List<TreeNodeAdv> refobj = FindNodeByEventVariable(_treeView.Root, varItem);
         model.OnNodesChanged(refobj);
      }

      public void SetShowTooltip(bool value)
      {
         EnableTooltip = value;
      }

      public bool GetShowTooltip()
      {
         return EnableTooltip;
      }

      #endregion IJVView Members

      /// <summary>
      /// A depth-first, pre-order walk from node that collects every match, not only the first. The
      /// whole subtree is always visited.
      /// </summary>
      private List<TreeNodeAdv> FindNodeByRawObjectPtr(TreeNodeAdv node, IntPtr rawObjectPtr)
      {
         List<TreeNodeAdv> nodelist = new List<TreeNodeAdv>();

         JVObjectItem item = node.Tag as JVObjectItem;
         if ((item != null) && (item.RawObjectPtr == rawObjectPtr))
         {
            nodelist.Add(node);
         }

         foreach (TreeNodeAdv child in node.Children)
         {
            nodelist.AddRange(FindNodeByRawObjectPtr(child, rawObjectPtr));
         }

         return nodelist;
      }

      private List<TreeNodeAdv> FindNodeByEventVariable(TreeNodeAdv node, VariableItem varItem)
      {
         var nodelist = new List<TreeNodeAdv>();

         var item = node.Tag as JVObjectItem;
         // Only nodes whose native pool item is an EventItem are compared. For those, the event's
         // condition-variable pointer is checked against varItem.
         if (item != null && item.NativeObjectPoolItem is EventItem eventItem &&
             eventItem.GetConditionVariable() == varItem.RawObjectPtr)
         {
            nodelist.Add(node);
         }

         foreach (TreeNodeAdv child in node.Children)
         {
            nodelist.AddRange(FindNodeByEventVariable(child, varItem));
         }

         return nodelist;
      }

      /// <summary>
      /// A depth-first search that returns the first node whose workspace item guid matches, so an
      /// ancestor wins over its descendants. Returns null when nothing matches.
      /// </summary>
      private TreeNodeAdv FindNodeByGuid(TreeNodeAdv node, Guid guid)
      {
         JVWorkspaceItemBase item = node.Tag as JVWorkspaceItemBase;
         if (item != null)
         {
            if (item.Guid == guid)
            {
               return node;
            }
         }

         foreach (TreeNodeAdv child in node.Children)
         {
            var n = FindNodeByGuid(child, guid);
            if (n != null)
               return n;
         }

         return null;
      }

      /// <summary>
      /// Clicking a node that is already selected raises no selection change. If the grid is
      /// showing some object other than this node's tag (compared by reference), OnSelectionChanged
      /// runs again to bring the grid and sink back in step.
      /// </summary>
      private void TreeViewNodeMouseClick(object sender,
         TreeNodeAdvMouseEventArgs e)
      {
         if (e.Node.IsSelected)
         {
            if (JVPropertyGridControl.InstanceOfMainFrameWithSink.PropGridSelectedObject != e.Node.Tag)
            {
               OnSelectionChanged(this, new EventArgs());
            }
         }
      }

      /// <summary>
      /// Handled is true only when a command was actually sent.
      /// </summary>
      private void TreeViewNodeMouseDoubleClick(object sender,
         TreeNodeAdvMouseEventArgs e)
      {
         // Fire "Edit" command when double clicking jv objects in workspace
         e.Handled = DoubleClickOrKeyUpAction(false);
      }

      #region  Properties Dialog

      /// <summary>
      /// Returns -1 when nothing is selected; otherwise the selected node's Index.
      /// </summary>
      public int GetSelectItemNodeIndex()
      {
         if (_treeView.SelectedNode == null)
         {
            return -1;
         }
         return _treeView.SelectedNode.Index;
      }

      /// <summary>
      /// The null check comes before InvokeRequired, so a null item is never queued. Items without
      /// a project, or projects missing either options object, return without showing anything.
      /// </summary>
      public void ShowPropertiesDlg(JVWorkspaceItemBase item)
      {
         if (item == null)
            return;

         if (InvokeRequired)
         {
            _treeView.BeginInvoke(new Action<JVWorkspaceItemBase>(ShowPropertiesDlg), item);
            return;
         }

         JVProjectItem project = item.Project;
         if (project == null)
         {
            return;
         }

         PropertiesDotNetParameter pdnParams = new PropertiesDotNetParameter(project.Guid)
         {
            DocType = item.ItemType,
            PlatformID = item.PlatformType,
            ItemPath = item.ItemPath,
            ProjectPath = project.ItemPath
         };

         // The working-set option is shown only for project items on an ISO platform. In that case
         // its value comes from the project.
         if (item.ItemType == WorkspaceItemType.WorkspaceItemProject && PlatformIdentification.IsISOPlatform(item.PlatformType, false))
         {
            pdnParams.ProjectNeedsAWorkingSetIsVisible = true;
            pdnParams.ProjectNeedsAWorkingSet = project.NeedsWorkingSet;
         }
         else
         {
            pdnParams.ProjectNeedsAWorkingSetIsVisible = false;
            pdnParams.ProjectNeedsAWorkingSet = true; // default
         }
         // The dialog is given these project option objects directly. After the dialog closes with
         // OK, the same deployment object is passed to the sink.
         DeploymentOptions deploymentOpt = project.ProjectUserOptions.DeploymentOptions;
         CompilerOptions compilerOpt = project.ProjectUserOptions.CompilerOptions;
         if (deploymentOpt != null && compilerOpt != null)
         {
            DlgUCProperties dialog = new DlgUCProperties(pdnParams, deploymentOpt, compilerOpt);
            // Cancelling the dialog sends nothing to the sink.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
               JVWorkspaceController.Instance.ComSink.OnDeploymentOptionsChanged(deploymentOpt);
            }
         }
      }

      #endregion

      /// <summary>
      /// context is a path of pointers. The first entry is a mask's RawObjectPtr, and each later
      /// entry picks one child level down. Matched entries are removed, so the caller's list is
      /// changed. Example: [maskPtr, groupPtr, itemPtr] selects the mask, then its child groupPtr,
      /// then itemPtr; if itemPtr is missing, the group node is selected.
      /// </summary>
      public void SelectObjectContext(JVProjectItem project, List<IntPtr> context)
      {
         if (InvokeRequired)
         {
            // Unlike the other methods here, this call is queued through the control itself rather
            // than through the tree.
            BeginInvoke(new Action<JVProjectItem, List<IntPtr>>(SelectObjectContext), project, context);
            return;
         }

         // An empty path clears the selection. A project with no node in the tree clears it as
         // well.
         if (context.Count == 0)
         {
            _treeView.SelectedNode = null;
            return;
         }

         // seach for project node
         TreeNodeAdv projectNode = _treeView.FindNodeByTag(project);
         if (projectNode == null)
         {
            _treeView.SelectedNode = null;
            return;
         }

         // Nodes never expanded are read here so that their child nodes exist for the
         // FindNodeByTag lookups that follow.
         if (!projectNode.IsExpandedOnce)
            _treeView.ReadChildren(projectNode);

         if (project.VisuFolderItem != null)
         {
            TreeNodeAdv visuNode = _treeView.FindNodeByTag(project.VisuFolderItem);
            if (visuNode != null && !visuNode.IsExpandedOnce)
               _treeView.ReadChildren(visuNode);
         }

         TreeNodeAdv current = null;
         // Each mask node visited is read before it is compared. The loop stops at the first mask
         // whose pointer equals the head of the path.
         foreach (JVFileItem maskItem in project.GetAllMasks())
         {
            TreeNodeAdv maskNode = _treeView.FindNodeByTag(maskItem);
            if (maskNode != null && !maskNode.IsExpandedOnce)
               _treeView.ReadChildren(maskNode);

            if (maskItem.RawObjectPtr == context[0])
            {
               context.RemoveAt(0);
               current = _treeView.FindNodeByTag(maskItem);
               break;
            }
         }
         // If no mask matches, the current selection is left unchanged.
         if (current == null)
            return;

         // The loop ends when the path is used up or when no child matches the next entry. In
         // either case the deepest node reached is the one selected.
         while (current != null && context.Count > 0)
         {
            if (!current.IsExpandedOnce)
               _treeView.ReadChildren(current);

            bool bFound = false;
            foreach (TreeNodeAdv child in current.Children)
            {
               JVObjectItem objectItem = child.Tag as JVObjectItem;
               if (objectItem == null)
               {
                  // Children that are not object items can still match, but only when they are
                  // file items and only through RawObjectPtr.
                  JVFileItem fileItem = child.Tag as JVFileItem;
                  if (fileItem != null && fileItem.RawObjectPtr == context[0])
                  {
                     context.RemoveAt(0);
                     current = child;
                     bFound = true;
                     break;
                  }
                  else
                     continue;
               }

               // For object items, ProxyPtr is tested before RawObjectPtr.
               if (objectItem.ProxyPtr == context[0])
               {
                  context.RemoveAt(0);
                  current = child;
                  bFound = true;
                  break;
               }

               if ((objectItem.RawObjectPtr == context[0]))
               {
                  context.RemoveAt(0);
                  current = child;
                  bFound = true;
                  break;
               }
            }
            if (!bFound)
               break;
         }
         // The lock makes OnSelectionChanged skip the sink and the grid for this assignment; the
         // context menu is still updated.
         _lockOnSelectionChange = true;
         _treeView.SelectedNode = current;
         _lockOnSelectionChange = false;
      }

      /// <summary>
      /// Any character key pressed while the tree has focus sends Edit for the selected object, but
      /// only for the listed object types. Events from any other sender are ignored.
      /// </summary>
      private void OnKeyPress(object sender, KeyPressEventArgs e)
      {
         if (_treeView != sender)
            return;

         TreeNodeAdv node = _treeView.SelectedNode;
         if (node == null)
            return;

         JVObjectItem item = node.Tag as JVObjectItem;
         if (item != null)
         {
            var type = item.ObjectType;
            if (type == NativeObjectType.UnRegisteredExternalLinkObject
                || type == NativeObjectType.PageInterface
                || type == NativeObjectType.PopInterface
                || type == NativeObjectType.MacroInterface
                || type == NativeObjectType.ExternalObject)
            {
               JVWorkspaceController.Instance.OnCommand(this, item, "Edit");
            }
         }
      }

      /// <summary>
      /// Records that Enter went down. The key is still passed to the base class, so normal
      /// handling goes on.
      /// </summary>
      protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
         // Get the state of Enter-Key to differ between opening a complete project or just a mask
         if (keyData == Keys.Return)
         {
            _bKeyEnterIsDown = true;
         }
         return base.ProcessCmdKey(ref msg, keyData);
      }

      /// <summary>
      /// An Enter key-up acts only if ProcessCmdKey recorded the press. The flag is cleared after
      /// every Enter key-up, so each press triggers at most one action.
      /// </summary>
      private void OnKeyUp(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Return)
         {
            // Only if Enter key is pressed we handle the event
            if (_bKeyEnterIsDown)
            {
               e.Handled = DoubleClickOrKeyUpAction(true);
            }

            _bKeyEnterIsDown = false;
         }
      }

      /// <summary>
      /// Returns true when a command was sent to the controller. From the keyboard, the folder
      /// check for the listed types is skipped, so those items go on to the later checks.
      /// </summary>
      private bool DoubleClickOrKeyUpAction(bool firedFromKeyboard = false)
      {
         if (_treeView.SelectedNode != null && _treeView.SelectedNode.Tag != null && JVWorkspaceController.Instance != null)
         {
            JVItemBase item = _treeView.SelectedNode.Tag as JVItemBase;
            if (item != null)
            {
               // Available actions depend on the current item type.
               // Use the matching JVWorkspaceController.Instance.OnCommand method.
               if (!firedFromKeyboard)
               {
                  // GetType() equality matches only these exact types; subclasses fall through to
                  // the later checks.
                  if (item.GetType() == typeof(JVWorkspaceItem)
                     || item.GetType() == typeof(JVProjectItem)
                     || item.GetType() == typeof(JVVisuFolderItem)
                     || item.GetType() == typeof(JVResourcesFolderItem)
                     || item.GetType() == typeof(JVLanguagesFolderItem))
                  {
                     JVWorkspaceController.Instance.OnCommand(this, item, "OpenFolder");
                     return true;
                  }
               }

               // Visualization-data files open as folders, and every other file item opens with
               // Open.
               if (item is JVFileItem)
               {
                  if ((item as JVFileItem).ItemType == WorkspaceItemType.WorkspaceItemVisualizationData)
                  {
                     JVWorkspaceController.Instance.OnCommand(this, item, "OpenFolder");
                  }
                  else
                  {
                     JVWorkspaceController.Instance.OnCommand(this, item, "Open");
                  }
                  return true;
               }

               // Only the exact JVObjectItem type gets Edit; a subclass returns false.
               if (item.GetType() == typeof(JVObjectItem))
               {
                  JVWorkspaceController.Instance.OnCommand(this, item, "Edit");
                  return true;
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Invoke runs synchronously, so a background caller waits until the message box is closed. A
      /// null exception shows only the generic text; otherwise the exception message is added on a
      /// new line.
      /// </summary>
      internal void ShowMessageBoxSearchFailed(Exception exeption)
      {
         if (InvokeRequired)
         {
            Invoke(new Action<Exception>(ShowMessageBoxSearchFailed), exeption);
            return;
         }
         if (exeption == null)
         {
            MessageBox.Show(this, "Search by name failed. Please try again", JVEnvironment.AppName);
         }
         else
         {
            MessageBox.Show(this, "Search by name failed. Please try again\n" + exeption.Message, JVEnvironment.AppName);
         }
      }
   }
}
