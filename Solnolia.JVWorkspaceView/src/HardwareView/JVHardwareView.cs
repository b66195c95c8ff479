/*
 * Shows the workspace hierarchy (workspace, projects, hardware, controllers, displays, cameras,
 * resources, data sources and OPC-UA endpoints) in a TreeViewAdv and passes user actions on to the
 * JVWorkspaceController singleton. The public methods the controller calls (UpdateView,
 * RedrawItem, SelectItem, OnItemAdded, OnItemRemoved, collapse and expand) first move to the GUI
 * thread with BeginInvoke, then work on the tree. Each selection change picks one of the context
 * menus built in InitializeComponent from the type of the selected node's tag, and binds a
 * matching object into the main frame's property grid. Menu clicks and double clicks become string
 * commands, read from menu item Tags, and go to OnCommand. Before that, the selected node's
 * neighbours are recorded so the controller can read them through GetContextPrevItem and
 * GetContextNextItem. Larger changes replace the whole tree model, and the old model's SaveState
 * and the new model's RestoreState run around each swap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using Solnolia.Common.Contracts.Workspace;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.WorkspaceController;
using System.Diagnostics;
using Solnolia.JVWorkspaceView.Properties;

namespace Solnolia.JVWorkspaceView.HardwareView
{
  [ComVisible(true)]
  [ProgId("JVWorkspaceView.JVHardwareView")]
  [Guid("704565A8-81F5-47F1-B62C-CEBFEA4EAB6D")]
  [ClassInterface(ClassInterfaceType.None)]
  public partial class JVHardwareView : UserControl, IJVHardwareView
  {
    // ---------------
    // Nested
    // ---------------

    // ---------------
    // Ctor
    // ---------------
    public JVHardwareView()
    {
      // InitializeComponent must run first, because every later line subscribes to controls it
      // creates.
      InitializeComponent();
      // The view registers with the controller only when the singleton already exists; otherwise
      // this constructor does not register it.
      if (JVWorkspaceController.Instance != null)
      {
        JVWorkspaceController.Instance.AddView(this); // <- not called automatically
      }

      // The root node's tag is supplied on demand by TreeViewRootNodeTagCreation, so the root maps
      // to Model.Instance.
      m_TreeView.RootNodeTagCreation += TreeViewRootNodeTagCreation;

      // Built once from the tree's font family and size; OnNodeName_DrawText uses it for the
      // active project and for active or extended displays.
      _boldFont = new Font(m_TreeView.Font.FontFamily, m_TreeView.Font.Size, FontStyle.Bold);

      // In virtual mode the name box keeps no text of its own: it asks ValueNeeded on each draw
      // and reports edits through ValuePushed, so the item objects hold the names.
      _NodeName.VirtualMode = true;
      _NodeName.ValuePushed += OnNodeName_ValuePushed;
      _NodeName.ValueNeeded += OnNodeName_ValueNeeded;
      _NodeName.DrawText += OnNodeName_DrawText;

      // These hooks wrap every assignment to m_TreeView.Model, including the ones in UpdateView
      // and OnItemRemoved.
      m_TreeView.BeforeModelChanged += TreeViewBeforeModelChanged;
      m_TreeView.AfterModelChanged += TreeViewAfterModelChanged;

      // The tree stays hidden until a model is assigned; TreeViewAfterModelChanged shows it once
      // the new model is non-null.
      m_TreeView.Visible = false;
    }

    /// <summary>
    /// Runs before the tree drops its current model, so the old model can save its state from the
    /// tree while the old nodes still exist.
    /// </summary>
    void TreeViewBeforeModelChanged(object sender, TreeViewAdvEventArgs e)
    {
      if (e.OldModel is JVHardwareViewTreeModel)
      {
        (e.OldModel as JVHardwareViewTreeModel).SaveState(m_TreeView);
      }
    }

    /// <summary>
    /// Restores state into the newly assigned model; this works only when the model is a
    /// JVHardwareViewTreeModel.
    /// </summary>
    void TreeViewAfterModelChanged(object sender, TreeViewAdvEventArgs e)
    {
      if (e.NewModel is JVHardwareViewTreeModel)
      {
        (e.NewModel as JVHardwareViewTreeModel).RestoreState(m_TreeView);
      }
      // Visibility follows the model, so WorkspaceClosed, which sets the model to null, hides the
      // tree.
      m_TreeView.Visible = e.NewModel != null;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns the context menu strips that InitializeComponent creates with it, so they
      // are disposed here.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    // ---------------
    // Members
    // ---------------

    private readonly Font _boldFont;
    /// <summary>
    /// The neighbours of the selected node, captured on each context menu click and reset to null
    /// at the start of every click.
    /// </summary>
    private IJVItemBase _contextPrevTreeItem;
    private IJVItemBase _contextNextTreeItem;
    private TraceSource _traceSource;

    /// <summary>
    /// Supplies the root node's tag; the whole tree hangs below the model singleton.
    /// </summary>
    protected object TreeViewRootNodeTagCreation(TreeViewAdv treeView)
    {
      return Model.Instance;
    }

    public TraceSource TraceSource
    {
      get
      {
        // Created on first access; later calls return the same source, with level All and the
        // shared TraceLoggerListener attached.
        if (_traceSource == null)
        {
          _traceSource = new TraceSource("HardwareView");
          _traceSource.Switch.Level = SourceLevels.All;
          _traceSource.Listeners.Add(TraceLoggerListener.Instance);
        }
        return _traceSource;
      }
    }

    void OnNodeName_ValueNeeded(object sender, NodeControlValueEventArgs e)
    {
      // the next time the control is drawn...
      // supply the value in virtual mode
      JVWorkspaceItemBase item = e.GetNodeTag<JVWorkspaceItemBase>();
      // A node whose tag is not a JVWorkspaceItemBase shows an empty label.
      e.Value = item != null ? item.Name : "";
    }

    /// <summary>
    /// Applies a finished label edit by item type: controllers, displays and OPC-UA endpoints are
    /// handled, and an edit on any other type changes nothing.
    /// </summary>
    void OnNodeName_ValuePushed(object sender, NodeControlValueEventArgs e)
    {
      // the value stored in the control has changed...
      JVWorkspaceItemBase item = e.GetNodeTag<JVWorkspaceItemBase>();
      if (item == null)
      {
        return;
      }
      JVControllerItem controllerItem = item as JVControllerItem;
      JVControllerListItem controllerListItem;
      if (controllerItem != null)
      {
        controllerListItem = controllerItem.Parent as JVControllerListItem;
        // A controller is renamed only when its parent is a JVControllerListItem; otherwise the
        // edit is dropped.
        if (controllerListItem != null)
        {
          // The name must be unique within the list. GetByName may return the item itself, so
          // keeping the current name passes the check.
          JVControllerItem existingControllerItem = controllerListItem.GetByName(e.Value.ToString());
          if (existingControllerItem != null && existingControllerItem != controllerItem)
          {
            MessageBox.Show(this, Resources.JVHardwareView_MessageBox_Text_Another_controller_with_the_same_name_already_exists,
              Resources.JVHardwareView_MessageBox_Title_Cannot_change_the_controller_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Returning leaves the item's name unchanged; because the box is virtual, the next
            // ValueNeeded shows the old name again.
            return;
          }
          controllerItem.Name = e.Value.ToString();
          JVPropertyGridControl propCtrl = JVPropertyGridControl.InstanceOfMainFrameWithSink;
          // For controllers the grid is bound to ControllerData (see OnSelectionChanged), so the
          // refresh check compares against that object and not against the item.
          if (propCtrl.PropGridSelectedObject == controllerItem.ControllerData)
          {
            propCtrl.RefreshPropertyGrid();
          }
        }
      }
      else
      {
        JVDisplayItem displayItem = item as JVDisplayItem;
        string msg;
        EditableControl edCtrl;
        if (displayItem != null)
        {
          string displayName = e.Value.ToString();
          // The model checks the new name first; when it rejects it, msg carries the reason shown
          // in the message box.
          if (!JVWorkspaceModel.Model.Instance.SetDisplayName(displayItem, displayName, out msg))
          {
            // display name not accepted
            e.Value = displayItem.Name;
            edCtrl = sender as EditableControl;
            if (edCtrl != null)
            {
              // EndEdit(false) closes the editor without applying, so the rejected text is not
              // pushed again.
              edCtrl.EndEdit(false);
            }
            MessageBox.Show(this, msg, Resources.JVHardwareView_MessageBox_Title_Cannot_change_the_display_name, MessageBoxButtons.OK,
              MessageBoxIcon.Warning);
            return;
          }
          // Only an accepted name is set on the item; the sink is then told to select the display
          // by the project Guid and the new name.
          displayItem.SetDisplayName(displayName);
          JVWorkspaceController.Instance.ComSink.OnDisplaySelected(displayItem.Project.Guid, displayName);
        }
        else
        {
          JVOpcUaEndpointItem opcUaEndpointItem = item as JVOpcUaEndpointItem;
          if (opcUaEndpointItem != null)
          {
            JVOpcUaEndpointListItem opcUaEndpointListItem = opcUaEndpointItem.Parent as JVOpcUaEndpointListItem;
            if (opcUaEndpointListItem != null)
            {
              // Same uniqueness rule as for controllers, within the parent endpoint list.
              JVOpcUaEndpointItem existingControllerItem = opcUaEndpointListItem.GetByName(e.Value.ToString());
              if (existingControllerItem != null && existingControllerItem != opcUaEndpointItem)
              {
                MessageBox.Show(this, Resources.JVHardwareView_MessageBox_Text_Another_OPC_Connection_with_the_same_name_already_exists,
                  Resources.JVHardwareView_MessageBox_Title_Cannot_change_the_OPC_Connection_name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
              }
              opcUaEndpointItem.Name = e.Value.ToString();
              JVPropertyGridControl propCtrl = JVPropertyGridControl.InstanceOfMainFrameWithSink;
              // Endpoints are bound to the grid as the item itself through the generic branch of
              // OnSelectionChanged, so the item is compared directly.
              if (propCtrl.PropGridSelectedObject == opcUaEndpointItem)
              {
                propCtrl.RefreshPropertyGrid();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Only projects and displays get a chosen font; every other node keeps the font already set in
    /// the event arguments.
    /// </summary>
    void OnNodeName_DrawText(object sender, DrawEventArgs e)
    {
      JVProjectItem projectItem = e.GetNodeTag<JVProjectItem>();
      if (projectItem != null)
      {
        e.Font = projectItem.IsActiveProject ? _boldFont : m_TreeView.Font;
        return;
      }

      JVDisplayItem displayItem = e.GetNodeTag<JVDisplayItem>();
      if (displayItem != null)
      {
        // A display is drawn bold when it is either the active or the extended display.
        e.Font = displayItem.IsActiveDisplay || displayItem.IsExtendedDisplay ? _boldFont : m_TreeView.Font;
      }
    }


    /// <summary>
    /// Redraws the View completely
    /// </summary>
    /// <param name="hint">open or close workspace</param>
    public void UpdateView(ViewUpdateHint hint)
    {
      // A call from another thread is posted to the GUI thread and returns at once; the posted
      // call comes back here with InvokeRequired false.
      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action<ViewUpdateHint>(UpdateView), hint);
        return;
      }

      // Hint values other than these three are ignored.
      switch (hint)
      {
        case ViewUpdateHint.RedrawAll:
          // Replacing the model fires BeforeModelChanged and AfterModelChanged, so tree state is
          // saved and restored around the rebuild.
          m_TreeView.Model = new JVHardwareViewTreeModel(m_TreeView);
          break;
        case ViewUpdateHint.WorkspaceClosed:
          m_TreeView.Model = null;
          break;
        case ViewUpdateHint.WorkspaceOpened:
          // The selected item is captured before the swap; SelectNode then finds it among the new
          // nodes, or selects the root when it is null or missing.
          JVItemBase selectedItem = m_TreeView.SelectedNode?.Tag as JVItemBase;
          m_TreeView.Model = new JVHardwareViewTreeModel(m_TreeView);
          SelectNode(selectedItem);
          break;
      }
    }

    /// <summary>
    /// Redraws the Tree Node of the item and its sub nodes 
    /// </summary>
    /// <param name="item">node to redraw</param>
    public void RedrawItem(IJVItemBase item)
    {
      if (InvokeRequired) // Not in Gui thread?
      {
        BeginInvoke(new Action<IJVItemBase>(RedrawItem), item);
        return;
      }
      // Nothing is redrawn while no hardware model is loaded, for example after the workspace is
      // closed.
      JVHardwareViewTreeModel jVHardwareViewTreeModel = m_TreeView.Model as JVHardwareViewTreeModel;
      if (jVHardwareViewTreeModel == null)
      {
        return;
      }
      // An item can appear under several nodes, and all of them are reported as changed.
      List<TreeNodeAdv> nodes = m_TreeView.FindNodesByTag(item);
      jVHardwareViewTreeModel.OnNodesChanged(nodes);
    }

    /// <summary>
    /// Selects the Tree Node of the item
    /// </summary>
    /// <param name="item">item to select</param>
    public void SelectItem(IJVItemBase item)
    {
      // The null check comes before the thread check, so a null item is never posted.
      if (item == null)
      {
        return;
      }

      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action<IJVItemBase>(SelectItem), item);
        return;
      }

      // Deselect
      m_TreeView.SelectedNode = null;

      // The selection is cleared, then set to each matching node in turn, so the last match stays
      // selected; afterwards OnSelectionChanged refreshes the context menu and the property grid.
      List<TreeNodeAdv> nodes = m_TreeView.FindNodesByTag(item);
      foreach (TreeNodeAdv node in nodes)
      {
        m_TreeView.SelectedNode = node;
      }

      // Update other views and Properties
      OnSelectionChanged(null, null);
    }
    /// <summary>
    /// Redraws the Tree of the HardwareView
    /// </summary>
    public void Redraw()
    {
      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action(Redraw));
        return;
      }
      // Refresh only repaints; the model and the nodes stay as they are.
      m_TreeView.Refresh();
    }

    /// <summary>
    /// Informs the Controller that an item was added while editing 
    /// </summary>
    /// <param name="item">item added</param>
    public void OnItemAdded(IJVItemBase item)
    {
      // Only a JVItemBase exposes Parent, so any other implementation is ignored.
      JVItemBase child = item as JVItemBase;
      if (child == null)
      {
        return;
      }

      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action<IJVItemBase>(OnItemAdded), item);
        return;
      }

      // First find new parent node and send command refresh children, then continue the node to be selected
      TreeNodeAdv newAddedNode = null;

      // Every node of the parent reloads its children so the new item gets nodes. newAddedNode
      // keeps the first node found after the last reload; for a parent shown twice, both reload
      // and the item's first node is then selected.
      List<TreeNodeAdv> nodesNt = m_TreeView.FindNodesByTag(child.Parent);
      foreach (TreeNodeAdv ntNode in nodesNt)
      {
        m_TreeView.ClearSelection();

        // Refresh the children to receive the new one
        m_TreeView.ReloadChildren(ntNode);

        // Continue with node to be selected
        List<TreeNodeAdv> nodes = m_TreeView.FindNodesByTag(item);
        if (nodes.Count > 0)
        {
          newAddedNode = nodes[0];
        }
      }

      if (newAddedNode != null)
      {
        m_TreeView.SelectedNode = newAddedNode;
      }

      // Focus goes back to the tree control so the new selection shows as active.
      Focus();
    }

    /// <summary>
    /// A depth-first, pre-order search over created child nodes; it returns the first node whose
    /// item Guid matches, or null.
    /// </summary>
    TreeNodeAdv FindNodeByGuid(TreeNodeAdv node, Guid guid)
    {
      JVWorkspaceItemBase item = node.Tag as JVWorkspaceItemBase;
      if ((item != null) && (item.Guid == guid))
      {
        return node;
      }

      foreach (TreeNodeAdv subNode in node.Children)
      { // ReSharper disable once TailRecursiveCall
        TreeNodeAdv returnNode = FindNodeByGuid(subNode, guid);
        if (returnNode != null)
        {
          return returnNode;
        }
      }

      return null;
    }

    public void RefreshObject2(Guid guidObject, ViewUpdateHint hint)
    {
      JVHardwareViewTreeModel jVHardwareViewTreeModel = m_TreeView.Model as JVHardwareViewTreeModel;
      if (jVHardwareViewTreeModel == null)
      {
        return;
      }
      // The target is found by Guid from the root and not by tag, so the caller needs only the
      // object's Guid.
      var targetNode = FindNodeByGuid(m_TreeView.Root, guidObject);
      if (targetNode == null)
      {
        return;
      }

      // Hints other than these two are ignored.
      switch (hint)
      {
        case ViewUpdateHint.ObjectRefreshChildren:
          // After the children reload, OnNodeChanged also redraws the node's own label and icon.
          m_TreeView.ReloadChildren(targetNode); // sends OnStructureChanged 
          jVHardwareViewTreeModel.OnNodeChanged(targetNode);
          break;
        case ViewUpdateHint.ObjectUpdateUI:
          jVHardwareViewTreeModel.OnNodeChanged(targetNode);
          break;
      }
    }

    /// <summary>
    /// Refesh Object Ui or Childs
    /// </summary>
    /// <param name="ptrObject">Pointer to the Object which should be refreshed</param>
    /// <param name="hint">See ViewUpdateHint for more information</param>
    public void RefreshObject(IntPtr ptrObject, ViewUpdateHint hint)
    {
      // NOT USED
    }

    // Select node by item or null 
    protected void AsyncSelectNode(IJVItemBase itemNewSelection, IJVItemBase itemParent = null, int nDelay = 250)
    {
      // A WinForms Timer ticks on the GUI thread; it disables itself on the first tick, so
      // SelectNode runs once, nDelay milliseconds later (250 by default).
      Timer tmr = new Timer() { Interval = nDelay, Enabled = true };
      tmr.Tick += (s, e) =>
      {
        tmr.Enabled = false;
        SelectNode(itemNewSelection, itemParent);
      };
    }

    // Select node by item or null
    protected void SelectNode(IJVItemBase itemNewSelection, IJVItemBase itemParent = null)
    {
      // Has itemNewSelection to select?
      if (itemNewSelection == null)
      {
        // No... use parent
        itemNewSelection = itemParent;
      }
      // Fallback order is the item, then the parent, then the root. For example, a missing item
      // with parent P found selects P's first node; with P not found either, the root.
      if (itemNewSelection == null)
      {
        // re-select root node
        m_TreeView.SelectedNode = m_TreeView.Root;
        return;
      }

      // Try selection itemNewSelection
      List<TreeNodeAdv> nodes = m_TreeView.FindNodesByTag(itemNewSelection);
      if (nodes.Count > 0)
      {
        m_TreeView.SelectedNode = nodes[0];
      }
      else if (itemParent != null)
      {
        // Otherwise selection parent
        nodes = m_TreeView.FindNodesByTag(itemParent);
        m_TreeView.SelectedNode = nodes.Count > 0 ? nodes[0] : m_TreeView.Root;
      }
      else
      {
        m_TreeView.SelectedNode = m_TreeView.Root;
      }

      // Focus is taken only after a real tag lookup; the two root fallbacks above return or skip
      // past it accordingly.
      Focus();
    }

    /// <summary>
    /// Informs the Controller that an item was removed while editing 
    /// </summary>
    /// <param name="itemParent">parent item</param>
    /// <param name="itemNewSelection">item which should be selected</param>
    public void OnItemRemoved(IJVItemBase itemParent, IJVItemBase itemNewSelection)
    {
      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action<IJVItemBase, IJVItemBase>(OnItemRemoved), itemParent, itemNewSelection);
        return;
      }

      // On removal the whole model is rebuilt rather than one node removed; selection is deferred
      // through AsyncSelectNode until after this call returns.
      m_TreeView.Model = new JVHardwareViewTreeModel(m_TreeView);

      AsyncSelectNode(itemNewSelection, itemParent);
    }

    public void OnCollapseAll()
    {
      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action(OnCollapseAll));
        return;
      }

      // Everything is collapsed, then only the first root child is expanded again, and only when
      // it is a workspace item.
      m_TreeView.CollapseAll();

      // Expand the first level
      if (m_TreeView.Root != null && m_TreeView.Root.Children.Count > 0)
      {
        // Only a workspace item in the first position is expanded.
        TreeNodeAdv newNode = m_TreeView.Root.Children[0];
        if (newNode.Tag is JVWorkspaceItem)
        {
          newNode.Expand();
        }
      }
    }

    /// <summary>
    /// Collapses the tree, then expands the first node whose tag is the sender together with all
    /// its ancestors, so only that path stays open.
    /// </summary>
    public void OnCollapseAllButThis(IJVItemBase sender)
    {
      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action<IJVItemBase>(OnCollapseAllButThis), sender);
        return;
      }

      JVItemBase senderItem = sender as JVItemBase;
      if (senderItem == null)
      {
        return;
      }

      m_TreeView.CollapseAll();
      foreach (TreeNodeAdv node in m_TreeView.AllNodes)
      {
        JVItemBase item = node.Tag as JVItemBase;
        if (item != null && item == senderItem)
        {
          // Expand tree nodes
          node.Expand();
          TreeNodeAdv parentNode = node.Parent;
          while (parentNode != null)
          {
            parentNode.Expand();
            parentNode = parentNode.Parent;
          }
          // Only the first matching node is expanded, even when the item appears under several
          // nodes.
          break;
        }
      }
    }

    /// <summary>
    /// With bComplete the node's whole subtree is expanded; otherwise only the node itself, one
    /// level deep.
    /// </summary>
    public void Expand(IJVItemBase sender, bool bComplete)
    {
      if (InvokeRequired) // Not in Gui thread?
      {
        m_TreeView.BeginInvoke(new Action<IJVItemBase, bool>(Expand), sender, bComplete);
        return;
      }

      JVItemBase senderItem = sender as JVItemBase;
      if (senderItem == null)
      {
        return;
      }

      foreach (TreeNodeAdv node in m_TreeView.AllNodes)
      {
        JVItemBase item = node.Tag as JVItemBase;
        if (item != null && item == senderItem)
        {
          if (bComplete)
          {
            node.ExpandAll();
          }
          else
          {
            node.Expand();
          }
          break;
        }
      }
    }

    public void SetShowTooltip(bool value)
    {
    }

    public bool GetShowTooltip()
    {
      return false;
    }

    /// <summary>
    /// Runs from the tree's SelectionChanged, from SelectItem and from TreeViewNodeMouseClick.
    /// </summary>
    private void OnSelectionChanged(object sender, EventArgs e)
    {
      // The menu is set before the early returns, so with no selection the tree gets no context
      // menu, because GetContextMenuStrip returns null.
      m_TreeView.ContextMenuStrip = GetContextMenuStrip(); // <- always update ContextStrip (selection has changed)

      JVPropertyGridControl propGrid = JVPropertyGridControl.InstanceOfMainFrameWithSink;

      TreeNodeAdv selectedNode = m_TreeView.SelectedNode;
      if (selectedNode == null)
      {
        return;
      }

      JVWorkspaceItemBase item = m_TreeView.SelectedNode.Tag as JVWorkspaceItemBase;
      if (item == null)
      {
        return;
      }

      // Binding is tried in order (display, then controller, then the generic item), and the first
      // that applies sets wasAssigned so later branches are skipped.
      bool wasAssigned = false;
      JVDisplayItem displayItem = item as JVDisplayItem;
      if (displayItem != null && displayItem.Project != null)
      {
        // A display clears the grid instead of binding itself. A failure in the sink is logged
        // through the model's trace and not rethrown, and the display still counts as assigned.
        propGrid.PropGridSetObject(null); // clear property grit
        // switch display stencil
        try
        {
          JVWorkspaceController.Instance.ComSink.OnDisplaySelected(displayItem.Project.Guid, displayItem.Name);
        }
        catch (Exception ex)
        {
          Model.Instance.TraceEvent(JVTraceEventType.Error, 0,
            $"Failed to select display '{displayItem.Name}' {ex}");
        }

        wasAssigned = true;
      }

      if (!wasAssigned)
      {
        // Special handling for controller: rebind PropertyGrid control to controller.ControllerData for online variables support.
        JVControllerItem controllerItem = selectedNode.Tag as JVControllerItem;
        if (controllerItem != null)
        {
          // ControllerData is notified before it is bound, so the grid reads its state after
          // OnUseTagDBChanged has run.
          controllerItem.ControllerData.OnUseTagDBChanged();
          propGrid.PropGridSetObject(controllerItem.ControllerData);
          wasAssigned = true;
        }
      }

      // The workspace item itself is never bound; the grid keeps whatever it showed before.
      if (!wasAssigned && item.ItemType != WorkspaceItemType.WorkspaceItem)
      {
        // The property filter is set up before the item goes into the grid.
        item.InitPropFilter();
        propGrid.PropGridSetObject(item);
        wasAssigned = true;
      }

      if (wasAssigned)
      {
        propGrid.PropGridShow(true);
        propGrid.PropGridEnabled(true);
      }
    }

    /// <summary>
    /// Checks run in this order and the first matching tag type wins; a JVFileItem gets a menu only
    /// when IsHardwareResource is true, and any other file falls through to null.
    /// </summary>
    private ContextMenuStrip GetContextMenuStrip()
    {
      if (m_TreeView.SelectedNode == null)
      {
        return null;
      }
      if (m_TreeView.SelectedNode.Tag is JVWorkspaceItem)
      {
        return contextMSWorkspace;
      }
      if (m_TreeView.SelectedNode.Tag is JVProjectItem)
      {
        return contextMSProject;
      }
      if (m_TreeView.SelectedNode.Tag is JVHardwareItem)
      {
        return contextMSHardware;
      }

      // ReSharper disable once MergeIntoPattern
      JVFileItem fileItem = m_TreeView.SelectedNode.Tag as JVFileItem;
      if (fileItem != null && fileItem.IsHardwareResource)
      {
        return contextMSHardwareResource;
      }

      if (m_TreeView.SelectedNode.Tag is JVControllerListItem)
      {
        return contextMSControllerList;
      }
      if (m_TreeView.SelectedNode.Tag is JVControllerItem)
      {
        return contextMSControllerItem;
      }
      if (m_TreeView.SelectedNode.Tag is JVDisplayListItem)
      {
        return contextMSDisplayList;
      }
      if (m_TreeView.SelectedNode.Tag is JVDisplayItem)
      {
        // Displays on multi-display platforms get the menu with default and extended display
        // entries, chosen by the project's PlatformType.
        if (PlatformIdentification.IsMultiDisplayPlatform((m_TreeView.SelectedNode.Tag as JVDisplayItem).Project.PlatformType))
        {
          return contextMSDisplayItemMulti;
        }
        return contextMSDisplayItem;
      }
      if (m_TreeView.SelectedNode.Tag is JVCameraListItem)
      {
        return contextMSCameraList;
      }
      if (m_TreeView.SelectedNode.Tag is JVCameraItem)
      {
        return contextMSCameraItem;
      }
      if (m_TreeView.SelectedNode.Tag is JVDataSourceListItem)
      {
        return contextMSDataSources;
      }
      if (m_TreeView.SelectedNode.Tag is JVOpcUaEndpointListItem)
      {
        // The OPC-UA list offers its menu only when the platform enables it; otherwise the node
        // has no context menu.
        if ((m_TreeView.SelectedNode.Tag as JVOpcUaEndpointListItem).IsEnabledByPlatform)
        {
          return contextMSOpcUaConnectionList;
        }
        return null;
      }
      if (m_TreeView.SelectedNode.Tag is JVOpcUaEndpointItem)
      {
        return contextMSOpcUaConnection;
      }
      return null; // Nothing found
    }

    /// <summary>
    /// Click event for the context menus - processes commands
    /// </summary>
    private void OnContextMenu_Click(object sender, EventArgs e)
    {
      // Both neighbours are cleared on every click, so values from an earlier click are never
      // returned.
      _contextPrevTreeItem = null;
      _contextNextTreeItem = null;

      // Valid selection made?
      if (m_TreeView.SelectedNode != null &&
          m_TreeView.SelectedNode.Tag != null &&
          JVWorkspaceController.Instance != null)
      {
        JVItemBase item = m_TreeView.SelectedNode.Tag as JVItemBase;

        if (item != null)
        {
          // The command is the clicked entry's Tag string; a sender that is neither a
          // ToolStripMenuItem nor a MenuItem leaves it empty.
          string sCommand = "";
          ToolStripMenuItem menuEntry = sender as ToolStripMenuItem;
          if (menuEntry == null)
          {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
              sCommand = menuItem.Tag as string;
            }
          }
          else
          {
            sCommand = menuEntry.Tag as string;
          }

          // Check for neighbouring items
          if (m_TreeView.SelectedNode.PrevoiusNode != null)
          {
            // The neighbours are stored before OnCommand runs, so the controller can read them
            // through GetContextPrevItem and GetContextNextItem while the command runs.
            _contextPrevTreeItem = m_TreeView.SelectedNode.PrevoiusNode.Tag as IJVItemBase;
          }
          if (m_TreeView.SelectedNode.NextNode != null)
          {
            _contextNextTreeItem = m_TreeView.SelectedNode.NextNode.Tag as IJVItemBase;
          }

          // Add Activity for Undo/Redo using JVActionStack
          JVWorkspaceController.Instance.OnCommand(this, item, sCommand);
        }
      }
    }

    // Now adjust activation of menu entries (enabled, visible, ...) and select item before update (what comes right after this)
    private void OnContextMenuOpening(object sender, CancelEventArgs e)
    {
      // The strip passed in is the one OnSelectionChanged assigned for the current node; the
      // controller enables or hides its entries before it appears.
      if (m_TreeView.SelectedNode != null && m_TreeView.SelectedNode.Tag != null && JVWorkspaceController.Instance != null)
      {
        JVWorkspaceController.Instance.AdjustContextMenu(m_TreeView.ContextMenuStrip, m_TreeView.SelectedNode);
      }
    }

    // Handle Left Button Click
    private void TreeViewNodeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
    {
      // Acts only on a click on an already selected node; a click that changes the selection goes
      // through SelectionChanged instead.
      if (e.Node.IsSelected)
      {
        // The selection logic reruns only when the grid is not already showing this node's tag.
        if (JVPropertyGridControl.InstanceOfMainFrameWithSink.PropGridSelectedObject != e.Node.Tag)
        {
          // Only call selection if it has changed
          OnSelectionChanged(this, new EventArgs());
        }
      }
    }

    // Handle Double Click
    private void TreeViewNodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
    {
      if (m_TreeView.SelectedNode != null && m_TreeView.SelectedNode.Tag != null && JVWorkspaceController.Instance != null)
      {
        JVItemBase item = m_TreeView.SelectedNode.Tag as JVItemBase;

        // Open a view for a valid item
        if (item != null)
        {
          // Exact GetType comparisons, so subclasses of these types do not match: containers open
          // their folder, files and resources open, the controller list adds a controller, and all
          // other items are left unhandled.
          if (item.GetType() == typeof(JVWorkspaceItem) ||
              item.GetType() == typeof(JVProjectItem) ||
              item.GetType() == typeof(JVHardwareItem))
          {
            JVWorkspaceController.Instance.OnCommand(this, item, "OpenFolder");
            e.Handled = true;
          }
          else if (item.GetType() == typeof(JVFileItem) ||
                   item.GetType() == typeof(JVResourceItem))
          {
            JVWorkspaceController.Instance.OnCommand(this, item, "Open");
            e.Handled = true;
          }
          else if (item.GetType() == typeof(JVControllerListItem))
          {
            JVWorkspaceController.Instance.OnCommand(this, item, "AddController");
            e.Handled = true;
          }
        }
      }
    }

    public ViewType GetViewType() { return ViewType.HardwareView; }
    /// <summary>
    /// Get the selected item
    /// </summary>
    /// <returns>the selected item</returns>
    public IJVItemBase GetSelectedItem()
    {
      // Returns null when nothing is selected or the tag is not a JVItemBase.
      return m_TreeView.SelectedNode?.Tag as JVItemBase;
    }
    /// <summary>
    /// Test for the visibility of the Tree
    /// </summary>
    /// <returns>true if the tree was visible</returns>
    public bool IsVisible()
    {
      return true;
    }

    /// <summary>
    /// Get the Index of the selected node
    /// </summary>
    public int GetSelectItemNodeIndex()
    {
      if (m_TreeView.SelectedNode == null)
      {
        // -1 means no node is selected; otherwise the selected node's Index is returned.
        return -1;
      }
      return m_TreeView.SelectedNode.Index;
    }
    /// <summary>
    /// Get next Item to the context menu
    /// </summary>
    public IJVItemBase GetContextNextItem()
    {
      // The value from the latest context menu click; null before any click or when the node had
      // no next neighbour.
      return _contextNextTreeItem;
    }

    /// <summary>
    /// Get the prvious node to the selected node 
    /// </summary>
    public IJVItemBase GetContextPrevItem()
    {
      // The value from the latest context menu click; null before any click or when the node had
      // no previous neighbour.
      return _contextPrevTreeItem;
    }


  }
}
