/*
 * Feeds a TreeViewAdv with the hardware tree by turning tree paths into child item lists and leaf
 * answers, and tells the view about changes through its node events. A one-node path holding the
 * Model yields the workspace item. Project and hardware items yield their data source, display
 * and, on matching platforms, camera list items. Other items yield their filtered sub-items,
 * sorted, and GetChildren hooks name, tag-database and scope-name changes so the workspace
 * controller and property grid refresh. Expansion state is saved and restored under the "Hardware"
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.TreeViewBase;
using Solnolia.JVWorkspaceView.WorkspaceController;

namespace Solnolia.JVWorkspaceView.HardwareView
{
  public class JVHardwareViewTreeModel : IJVTreeModel
  {
    /// <summary>
    /// Set by the first Dispose call, so a later call returns at once.
    /// </summary>
    private bool _disposed;

    #region Construction

    public JVHardwareViewTreeModel(TreeViewAdv view)
    {
      TreeView = view;
    }

    #endregion

    #region Interface ITreeModel

    public IEnumerable GetChildren(TreePath treePath)
    {
      // A null or empty path gives null rather than an empty list.
      if (treePath == null || treePath.IsEmpty())
        return null;

      // The root path holds only the Model, whose single child is the workspace item.
      if ((treePath.FullPath.Length == 1) && (treePath.FirstNode is Model))
      {
        var list = new List<JVItemBase>();
        var m = treePath.FirstNode as Model;
        list.Add(m.WorkspaceItem);
        return list;

      }
      else
      {
        var list = new List<JVItemBase>();
        var item = treePath.LastNode as JVItemBase;
        // A last node that is not a JVItemBase, such as a Model deeper in the path, gives null.
        if (item == null)
          return null;

        var projectItem = item as JVProjectItem;

        // A project item without hardware falls through and returns an empty list.
        if (projectItem != null)
        {
          if (projectItem.HardwareItem != null)
          {
            list.Add(projectItem.HardwareItem.DataSourceListItem);
            list.Add(projectItem.HardwareItem.DisplayListItem);
            // In this branch the camera list is added only when the project's own platform passes
            // the vector-platform check.
            if (PlatformIdentification.IsJVERSTXVectorPlatform(projectItem.Platform))
              list.Add(projectItem.HardwareItem.CameraListItem);
          }
        }
        else if (item is JVHardwareItem hardwareItem)
        {
          list.Add(hardwareItem.DataSourceListItem);
          list.Add(hardwareItem.DisplayListItem);

          // Here the platform check runs on the hardware item's project platform, not on a project
          // item.
          if (PlatformIdentification.IsSTXJVERPlatform(hardwareItem.Project.Platform))
            list.Add(hardwareItem.CameraListItem);
        }
        else
        {
          foreach (var controller in item.Items)
          {
            // Sink OPC UA endpoint scope name changes to update the item
            if (!JVEnvironment.IsISODesigner && controller is JVOpcUaEndpointItem)
            {
              controller.PropertyChanged += delegate (object sender, PropertyChangedEventArgs args)
              {
                if(args.PropertyName.Equals("ScopeName"))
                  JVWorkspaceController.Instance.UpdateItem(sender as JVOpcUaEndpointItem);
              };
            }

            // Since && binds tighter than ||, items that are neither a controller list nor a
            // controller always pass. Controller items need CanAddControllersNode, so in the
            // designer a JVControllerItem is skipped.
            if (!(controller is JVControllerListItem) && !(controller is JVControllerItem) || CanAddControllersNode(controller))
            {
              // OPC UA endpoint lists appear only when their platform enables them.
              if (!(controller is JVOpcUaEndpointListItem) || (controller as JVOpcUaEndpointListItem).IsEnabledByPlatform)
              {
                if (controller is JVCameraItem)
                {
                  var cameraProject = ((JVCameraItem)controller).Project;
                  // A camera whose project is missing or not on an STX-JVER platform type is left
                  // out of the list.
                  if (cameraProject == null || !PlatformIdentification.IsSTXJVERPlatform(cameraProject.PlatformType))
                    continue;
                }

                list.Add(controller);

                // The controller item stays in the returned list, so it is not disposed here.
                var controllerItem = controller as JVControllerItem;
                if (controllerItem != null)
                {
                  // Each GetChildren call attaches the handlers again; detaching them first keeps
                  // one invocation per event.
                  controllerItem.ItemNameChangedEvent -= controller_ItemNameChangedEvent;
                  controllerItem.ItemNameChangedEvent += controller_ItemNameChangedEvent;
                  controllerItem.ItemUseTagDBChangedEvent -= controller_ItemUseTagDBChangedEvent;
                  controllerItem.ItemUseTagDBChangedEvent += controller_ItemUseTagDBChangedEvent;
                }
              }
            }
          }

          // Only this branch sorts; the project and hardware branches keep their fixed data
          // source, display, camera order.
          list.Sort(new JVTreeItemComparer());
        }

        return list;
      }
    }

    /// <summary>
    /// Refreshes the main frame's property grid when a controller's tag-database use changes;
    /// without a grid nothing happens.
    /// </summary>
    private void controller_ItemUseTagDBChangedEvent(JVWorkspaceItemBase obj)
    {
      var grid = JVPropertyGridControl.InstanceOfMainFrameWithSink;
      if (grid != null)
        grid.RefreshPropertyGrid();
    }

    protected bool CanAddControllersNode(JVItemBase item)
    {
      // Makes no sense in the designer.
      if (JVEnvironment.IsISODesigner)
        return false;

      var workspaceItem = item as JVWorkspaceItemBase;

      // True when the item is not a workspace item or has no project. Otherwise true only if the
      // project's platform does not enable the DisableCommunicationServices feature.
      return workspaceItem?.Project == null
             || !JVPlatformMgr.IsEnabled(workspaceItem.Project.PlatformType,
               "General/Feature[@Name='DisableCommunicationServices']");
    }

    private void controller_ItemNameChangedEvent(JVItemBase obj)
    {
      JVWorkspaceController.Instance.UpdateItem(obj);
    }

    /// <summary>
    /// Adds only the data source and display lists; unlike GetChildren it never adds the camera
    /// list.
    /// </summary>
    internal void AddHardwareItemChildren(JVHardwareItem hardwareItem, List<JVItemBase> items)
    {
      items.Add(hardwareItem.DataSourceListItem);
      items.Add(hardwareItem.DisplayListItem);
    }

    public bool IsLeaf(TreePath treePath)
    {
      if (treePath != null)
      {
        var item = treePath.LastNode as JVItemBase;
        // An item is a leaf exactly when it reports no children.
        if (item != null)
          return !item.HasChildren;

        var model = treePath.LastNode as Model;
        if (model != null)
          return model.WorkspaceItem == null;
      }

      // A null path or an unknown node type counts as expandable.
      return false;
    }

    public void SaveState(TreeViewAdv tree)
    {
      // SaveState and RestoreState must pass the same key for restored state to match.
      JVTreeViewItemStateSerializer.SaveState(tree, "Hardware");
    }

    public void RestoreState(TreeViewAdv tree)
    {
      JVTreeViewItemStateSerializer.RestoreState(tree, "Hardware");
    }

    #endregion

    public TreeViewAdv TreeView { get; private set; }

    public event EventHandler<TreeModelEventArgs> NodesChanged;
    public event EventHandler<TreeModelEventArgs> NodesInserted;
    public event EventHandler<TreeModelEventArgs> NodesRemoved;
    public event EventHandler<TreePathEventArgs> StructureChanged;

    public void OnNodeChanged(TreeNodeAdv node)
    {
      if (TreeView == null || node == null)
        return;

      // The update bracket keeps the view from redrawing until the change event has been handled.
      TreeView.BeginUpdate();

      // The changed child is the node's Tag, reported under the node's own path.
      var args = new TreeModelEventArgs(TreeView.GetPath(node), null, new object[] { node.Tag });
      // Call event
      NodesChanged?.Invoke(this, args);

      TreeView.EndUpdate();
    }

    public void OnNodesChanged(List<TreeNodeAdv> nodes)
    {
      // Null or empty input returns before BeginUpdate, so no update bracket is left open.
      if (TreeView == null || nodes == null || nodes.Count < 1)
        return;

      TreeView.BeginUpdate();

      // Raises one NodesChanged per node within a single update bracket.
      foreach (var node in nodes)
      {
        var args = new TreeModelEventArgs(TreeView.GetPath(node), null, new[] { node.Tag });
        // Call event
        NodesChanged?.Invoke(this, args);
      }

      TreeView.EndUpdate();
    }

    public void Dispose()
    {
      if (_disposed)
        return;

      _disposed = true;
    }
  }
}
