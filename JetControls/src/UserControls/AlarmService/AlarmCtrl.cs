/*
 * Provides a COM-visible user control that edits a project's alarm service file on three tabs: the
 * alarm tree, dialog properties and service properties. It follows the workspace. Loading a
 * workspace subscribes to active-project changes, and each change calls SetEventService, which
 * detaches from the previous file's user-management and object pool events, builds or takes an
 * EventViewModel, binds it to the tree and attaches again. The object pool change and removal
 * callbacks and the user-management reload go through BeginInvoke when called off the UI thread,
 * and do nothing before the window handle exists. Font combo boxes and service settings are
 * refilled from the file when it or the object pool changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Extensions;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.Dialogs.AlarmService;
using Solnolia.Controls.Properties;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.WorkspaceEventArgs;
using WorkspaceModel = Solnolia.JVWorkspaceModel.Model;

namespace Solnolia.Controls.UserControls.AlarmService
{
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("JetControls.AlarmCtrl")]
    [Guid("A28B774C-FF18-4178-A8A5-82EC1519DA5A")]
    [ComVisible(true)]
    public partial class AlarmCtrl : UserControl, IAlarmCtrl
    {
        #region internal classes
        /// <summary>
        /// Combo box entry that wraps a font object pool item. A null item stands for the default
        /// font and is always the first entry.
        /// </summary>
        private class ComboboxObjectPoolItem
        {
            public ObjectPoolItem ObjectPoolItem{get; private set;}

             /// <summary>
             /// The shown text is &lt;default Font&gt; for null, otherwise id and name. Example:
             /// object 12 named Arial shows as 12 - Arial.
             /// </summary>
             public override string ToString()
             {
                 if (ObjectPoolItem == null)
                     return "<default Font>";
                 return ObjectPoolItem.ObjectId + " - " + ObjectPoolItem.Name;
             }

             public ComboboxObjectPoolItem(ObjectPoolItem objectPoolItem)
            {
                ObjectPoolItem = objectPoolItem;
            }
        }

        #endregion internal classes

        /// <summary>
        /// The alarm service file now shown, or null when none is bound. SetEventService sets it
        /// and ClearMembers clears it.
        /// </summary>
        private AlarmServiceFile _alarmServiceFile;
        /// <summary>
        /// Reset by ClearMembers whenever the view is cleared.
        /// </summary>
        private readonly ManualResetEvent _viewInitialized = new ManualResetEvent(false);
        /// <summary>
        /// Guards Dispose so its cleanup runs once.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// True when the stored paste nodes come from Cut, so paste moves them instead of cloning.
        /// </summary>
        private bool _lastNodesCutted;
        private List<TreeNodeAdv> _nodesToPaste;
        /// <summary>
        /// Hover timer for expanding nodes during a drag. Together with
        /// _dndExpandingNodeTimerElapsed and _lastDndDropNode it holds the hover state.
        /// </summary>
        private readonly System.Windows.Forms.Timer _dndExpandNodeTimer;
        private bool _dndExpandingNodeTimerElapsed;
        private TreeNodeAdv _lastDndDropNode;
        /// <summary>
        /// Level list of the project's user management, used by the acknowledge user-level column.
        /// It stays null until user management is known.
        /// </summary>
        private IJetLevelList _userLeveList;

        /// <summary>
        /// Builds the designer UI and wires the tree editors. It creates a 2000 ms hover timer,
        /// gives the three color buttons their color and text callbacks, and subscribes to
        /// workspace load and close on the global model instance.
        /// </summary>
        public AlarmCtrl()
        {
            InitializeComponent();
            InitializeEventViewTapPage();

            _dndExpandNodeTimer = new System.Windows.Forms.Timer();
            _dndExpandNodeTimer.Tick += DndExpandNodeTimerTick;
            _dndExpandNodeTimer.Interval = 2000;

            nodeEventActiveColor.RetrieveColor = GetItemColor;
            nodeEventActiveColor.RetrieveText = GetItemText;
            nodeEventInactiveColor.RetrieveColor = GetItemColor;
            nodeEventInactiveColor.RetrieveText = GetItemText;
            nodeEventAckColor.RetrieveColor = GetItemColor;
            nodeEventAckColor.RetrieveText = GetItemText;

            WorkspaceModel.Instance.ItemLoaded += OnWorkspaceLoaded;
            WorkspaceModel.Instance.OnCloseWorkspace += OnWorkspaceClosed;
            nodeTextBoxName.IsEditEnabledValueNeeded += NodeTextBoxNameIsEditEnabledValueNeeded;
        }

        /// <summary>
        /// Stores the sink through which macros are opened for editing. Without one, EditMacroItem
        /// does nothing.
        /// </summary>
        public void SetSink(IAlarmCtrlSink sink)
        {
            AlarmCtrlSink = sink;
        }

        public IAlarmCtrlSink AlarmCtrlSink { get; private set; }
        /// <summary>
        /// Swatch color for the color buttons: the fill style's color, or the tree's back color
        /// when the value is not a FillStyleItem.
        /// </summary>
        private Color GetItemColor(object obj)
        {
            var fillStyleColorObj = obj as FillStyleItem;
            if (fillStyleColorObj != null)
            {
                return fillStyleColorObj.Color;
            }
            return treeListViewEventView.BackColor;
        }

        /// <summary>
        /// Returns the active project of the open workspace, or null when there is no workspace or
        /// no active project.
        /// </summary>
        private JVProjectItem GetActiveProjectItem()
        {
            if (WorkspaceModel.Instance.WorkspaceItem == null)
                return null;
            if (WorkspaceModel.Instance.WorkspaceItem.ActiveProject == null)
                return null;
            return WorkspaceModel.Instance.WorkspaceItem.ActiveProject;
        }

        /// <summary>
        /// Text for the color buttons: the object pool item's name, or an empty string.
        /// </summary>
        private static string GetItemText(object obj)
        {
            var macroObj = obj as ObjectPoolItem;
            if (macroObj != null) return macroObj.Name;
            return string.Empty;
        }

        /// <summary>
        /// Sets drop-down contents and defaults for the tree's combo boxes and hooks the value
        /// handlers the designer does not wire. It runs right after InitializeComponent because it
        /// uses the controls created there.
        /// </summary>
        private void InitializeEventViewTapPage()
        {
            // The drop-down holds enum names, and new entries default to Equals.
            nodeComboBoxTriggerComparer.DropDownItems = Enum.GetNames(typeof(TriggerComparerType));
            nodeComboBoxTriggerComparer.DefaultObj = TriggerComparerType.Equals;

            nodeComboBoxDialogMode.DropDownItems = new[]
                                                       {
                                                           AlarmServiceConstantValues.DialogMode.ModalDlg.ToDescription(),
                                                           AlarmServiceConstantValues.DialogMode.NonModalDlg.ToDescription(),
                                                           AlarmServiceConstantValues.DialogMode.None.ToDescription()
                                                       };
            // New dialog mode values default to NonModalDlg, and priorities default to the empty
            // priority.
            nodeComboBoxDialogMode.DefaultObj = AlarmServiceConstantValues.DialogMode.NonModalDlg;
            nodeComboBoxPriority.DefaultObj = Priority.EmptyPriority;

            treeListViewEventView.DefaultToolTipProvider = new EventViewItemToolTipPrivider();
            treeListViewEventView.RootNodeTagCreation += TreeListViewEventViewRootNodeTagCreation;

            nodeComboBoxPriority.EditorShowing += NodeComboBoxPriorityEditorShowing;
            nodeComboBoxPriority.EditObjectList += NodeComboBoxPriorityEditObjectList;


            nodeTextBoxName.AfterMouseDown += NodeTextBoxNameAfterMouseDown;

            nodeComboBoxAckUserLevel.IsVisibleValueNeeded += NodeComboBoxUserLevelIsVisibleValueNeeded;
            nodeComboBoxAckUserLevel.ValueNeeded += NodeComboBoxUserLevelValueNeeded;
            nodeComboBoxAckUserLevel.ValuePushed += NodeComboBoxUserLevelValuePushed;

            nodeComboBoxTriggerComparer.ValueNeeded += NodeComboBoxTriggerComparerValueNeeded;
            nodeComboBoxTriggerComparer.ValuePushed += NodeComboBoxTriggerComparerValuePushed;

            nodeCheckBoxTriggerCompareNoCase.ValueNeeded += NodeCheckBoxTriggerCompareNoCaseValueNeeded;
            nodeCheckBoxTriggerCompareNoCase.ValuePushed += NodeCheckBoxTriggerCompareNoCaseValuePushed;

            nodeCheckBoxTriggerAutoReset.ValueNeeded += NodeCheckBoxTriggerAutoResetValueNeeded;
            nodeCheckBoxTriggerAutoReset.ValuePushed += NodeCheckBoxTriggerAutoResetValuePushed;
        }

        /// <summary>
        /// Drops the references to the current file, model and level list and unbinds the tree
        /// model. Dispose uses it, and so does SetEventService when no file is bound.
        /// </summary>
        private void ClearMembers()
        {
            nodeComboBoxPriority.DropDownItems = null;

            if (TreeListView != null)
                TreeListView.Model = null;
            _alarmServiceFile = null;
            Model = null;
            _userLeveList = null;
            if (_viewInitialized != null)
                _viewInitialized.Reset();
        }

        #region TreeListView Helper

        /// <summary>
        /// Set in OnLoad from the tree's menu and disposed in Dispose.
        /// </summary>
        internal ContextMenuStrip TreeContextMenuStrip { get; private set; }

        /// <summary>
        /// Passes the node's item to the model to update the context menu entries, or null when
        /// there is no node. Does nothing unless the tree's model is an EventViewModel.
        /// </summary>
        private void SetContextMenuVisibility(TreeNodeAdv node)
        {
            var model = treeListViewEventView.Model as EventViewModel;
            if (model == null)
                return;

            if (node == null)
            {
                model.SetContextMenuVisibility(null);
                return;
            }
            model.SetContextMenuVisibility(node.Tag as TreeBaseItem);
        }

        #endregion TreeListView Helper

        /// <summary>
        /// Created in OnLoad. The icon's ValueNeeded handler reads from it.
        /// </summary>
        private TreeItemIcons IconHandler { get; set; }

        /// <summary>
        /// Creates the icon handler with this control's back color and keeps the tree's context
        /// menu for Dispose. It wires the color and macro buttons, then hides all content and
        /// disables the font boxes until a file is bound.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            IconHandler = new TreeItemIcons
            {
                BackColor = BackColor
            };

            // Dispose disposes this reference and sets it to null.
            TreeContextMenuStrip = TreeListView.ContextMenuStrip;

            nodeEventActiveColor.ButtonPressed += NodeEventColorButtonPressed;
            nodeEventAckColor.ButtonPressed += NodeEventColorButtonPressed;
            nodeEventInactiveColor.ButtonPressed += NodeEventColorButtonPressed;
            nodeTextBoxActiveMacro.ButtonPressed += NodeTextBoxAnyMacroButtonPressed;
            nodeTextBoxInactiveMacro.ButtonPressed += NodeTextBoxAnyMacroButtonPressed;
            nodeTextBoxAckMacro.ButtonPressed += NodeTextBoxAnyMacroButtonPressed;

            HideControl();
            EnableFontComboboxes(false);
            RefreshFontComboboxes();
        }

        /// <summary>
        /// Hides each direct child. The tab control is the only one, so this hides the whole
        /// editor.
        /// </summary>
        private void HideControl()
        {
            Controls.OfType<Control>().Execute(ctrl => ctrl.Hide());
        }

        private void ShowControl()
        {
            Controls.OfType<Control>().Execute(ctrl => ctrl.Show());
        }

        /// <summary>
        /// Lets the user pick a macro for an alarm event from the object pool, skipping macros
        /// marked for deletion. The list offers a NULL entry and an add button. Editing a macro
        /// goes through the sink, with the alarm service event parameters of the project's
        /// platform. On OK the chosen macro becomes e.NewValue; on cancel, or when the project
        /// cannot be found, the value stays unchanged.
        /// </summary>
        private void NodeTextBoxAnyMacroButtonPressed(object sender, ButtonEventArgs e)
        {
            var listDlg = new SelectFromList<MacroItem>();
            listDlg.Text = Resources.AlarmCtrl_Select_a_macro;
            listDlg.Columns = new[]
                                  {
                                      new ColumnHeader
                                          {
                                              Text = Resources.Object_ID,
                                              Width = 75
                                          },
                                      new ColumnHeader
                                          {
                                              Text = Resources.Object_Name,
                                              Width = 150
                                          }
                                  };

            listDlg.Items = ObjectPool.GetAllMacros().Cast<MacroItem>().Where(item => !item.MarkedToDelete);
            listDlg.RetrieveNullObjectColumnData = () => new object[] { "NULL", "none" };
            listDlg.RetrieveColumnData = item => new object[]
                                                     {
                                                         item.ObjectId.ToString(CultureInfo.InvariantCulture),
                                                         item.Name
                                                     };
            listDlg.SelectedItem = e.OldValue as MacroItem;
            listDlg.ShowAddNewButton = true;
            listDlg.AddNewFunction = () => AddMacroItem(listDlg, false);

            if (ObjectPool == null)
                return;

            // The project is found by the object pool's GUID to get its platform. That platform's
            // template gives the event parameters passed to the macro editor.
            var project = WorkspaceModel.Instance.GetProjectFromGuid(ObjectPool.GetProjectGuid());
            if (project == null)
                return;
            JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(project.Platform);
            string eventParams = platformTemplate.GetEventParameter(JVPlatformMgr.AlarmServiceEventID);

            listDlg.EditItemFunction = macroItem => EditMacroItem(macroItem, eventParams);

            var returnValue = listDlg.ShowDialog(this);
            if (returnValue != DialogResult.OK)
                return;

            e.NewValue = listDlg.SelectedItem;
        }

        /// <summary>
        /// Creates a macro in the object pool and refreshes the list's items so the new macro can
        /// be selected. Returns null when no MacroItem is created.
        /// </summary>
        private MacroItem AddMacroItem(SelectFromList<MacroItem> selectFromList, bool openEditor)
        {
            // ReSharper disable once PossibleInvalidCastException
            var macroItem = MacroItem.CreateNewObject(ObjectPool, openEditor) as MacroItem;

            if (macroItem == null)
                return null;

            selectFromList.Items = ObjectPool.GetAllMacros().Cast<MacroItem>().Where(item => !item.MarkedToDelete);
            return macroItem;
        }

        /// <summary>
        /// Passes the macro's native pointer and the event parameters to the sink. Without a macro
        /// or a sink it does nothing.
        /// </summary>
        private void EditMacroItem(MacroItem macroItem, string eventParams)
        {
            if (macroItem == null || AlarmCtrlSink == null)
                return;

            AlarmCtrlSink.EditMacro(macroItem.RawObjectPtr, eventParams);
        }

        /// <summary>
        /// Picks a fill style for a color column from a list showing id, name and color. The add
        /// button creates a new one with its editor open. On OK the selection becomes e.NewValue.
        /// </summary>
        private void NodeEventColorButtonPressed(object sender, ButtonEventArgs e)
        {
            var listDlg = new SelectFromList<FillStyleItem>();
            listDlg.Text = Resources.AlarmCtrl_SelectFillStyleDialogTitle_Select_a_Fill_Style;
            listDlg.Columns = new[]
                                  {
                                      new ColumnHeader
                                          {
                                              Text = Resources.Object_ID,
                                              Width = 75
                                          },
                                      new ColumnHeader
                                          {
                                              Text = Resources.Object_Name,
                                              Width = 150
                                          },
                                      new ColumnHeader
                                          {
                                              Text = Resources.Color
                                          }
                                  };

            listDlg.Items = ObjectPool.GetAllFillStyles().Cast<FillStyleItem>().Where(item => !item.MarkedToDelete);
            listDlg.RetrieveColumnData = item => new object[]
                                                     {
                                                         item.ObjectId,
                                                         item.Name,
                                                         item.Color
                                                     };
            listDlg.SelectedItem = e.OldValue as FillStyleItem;
            listDlg.ShowAddNewButton = true;
            listDlg.AddNewFunction = () => AddFillStyle(listDlg, true);

            var returnValue = listDlg.ShowDialog(this);
            if (returnValue != DialogResult.OK)
                return;

            e.NewValue = listDlg.SelectedItem;
        }

        private FillStyleItem AddFillStyle(SelectFromList<FillStyleItem> dlg, bool openEditor)
        {
            // ReSharper disable once PossibleInvalidCastException
            var fillStyle = FillStyleItem.CreateNewObject(ObjectPool, openEditor) as FillStyleItem;
            if (fillStyle == null)
                return null;
            dlg.Items = ObjectPool.GetAllFillStyles().Cast<FillStyleItem>().Where(item => !item.MarkedToDelete);
            return fillStyle;
        }

        /// <summary>
        /// Model bound to the tree. It stays null until SetEventService binds a file.
        /// </summary>
        private EventViewModel Model { get; set; }

        /// <summary>
        /// Exposes the tree to other classes in the assembly. ClearMembers unbinds its model
        /// through this property.
        /// </summary>
        internal TreeViewAdv TreeListView
        {
            get { return treeListViewEventView; }
        }

        /// <summary>
        /// Asks the model to show the columns that apply to the node's item, or passes null when
        /// there is no node. Does nothing without a model.
        /// </summary>
        private void SetColumnsVisibility(TreeNodeAdv node)
        {
            if (Model == null)
                return;

            if (node == null)
            {
                Model.SetColumnVisibility(null);
                return;
            }

            Model.SetColumnVisibility(node.Tag as TreeBaseItem);
        }

        /// <summary>
        /// Selected nodes whose item priority is below the priority of TItemType. The evaluator is
        /// PrioGreater with the type priority first, so it tests type priority &gt; item priority.
        /// </summary>
        private List<TreeNodeAdv> GetSelectedNodesWithPrioGreaterThen<TItemType>()
        {
            return GetSelectedNodesWithPrio<TItemType>(true, false);
        }

        /// <summary>
        /// Selected nodes whose item priority equals the priority of TItemType.
        /// </summary>
        private List<TreeNodeAdv> GetSelectedNodesWithPrioEqualsTo<TItemType>()
        {
            return GetSelectedNodesWithPrio<TItemType>(null, true);
        }

        /// <summary>
        /// Chooses a comparison from two flags. greater == null gives == or !=, true gives &gt; or
        /// &gt;=, and false gives &lt; or &lt;=; the second form applies when equals is set.
        /// Example: (true, false) gives PrioGreater.
        /// </summary>
        private static Func<int, int, bool> GetPrioEvaluator(bool? greater, bool equals)
        {
            if (greater == null)
            {
                if (equals)
                    return PrioEquals;
                return PrioNotEquals;
            }
            if (greater.Value)
            {
                if (equals)
                    return PrioGreaterEquals;
                return PrioGreater;
            }
            if (equals)
                return PrioSmallerEquals;
            return PrioSmaller;
        }
        private static bool PrioEquals(int firstPrio, int secondPrio)
        {
            return firstPrio == secondPrio;
        }

        private static bool PrioNotEquals(int firstPrio, int secondPrio)
        {
            return firstPrio != secondPrio;
        }

        private static bool PrioGreater(int firstPrio, int secondPrio)
        {
            return firstPrio > secondPrio;
        }

        private static bool PrioSmaller(int firstPrio, int secondPrio)
        {
            return firstPrio < secondPrio;
        }

        private static bool PrioGreaterEquals(int firstPrio, int secondPrio)
        {
            return firstPrio >= secondPrio;
        }

        private static bool PrioSmallerEquals(int firstPrio, int secondPrio)
        {
            return firstPrio <= secondPrio;
        }

        /// <summary>
        /// Filters the selection by comparing TItemType's priority with each item's ItemPriority,
        /// type priority first. Returns null when nothing is selected or the type priority is
        /// negative. Nodes without a TreeBaseItem tag are skipped. Example: a type priority of 2
        /// with PrioGreater keeps items of priority 0 and 1.
        /// </summary>
        private List<TreeNodeAdv> GetSelectedNodesWithPrio<TItemType>(bool? greater, bool equals)
        {
            var selectedNodes = treeListViewEventView.SelectedNodes;
            if (selectedNodes == null || selectedNodes.Count < 1)
                return null;

            var resolvedNodes = new List<TreeNodeAdv>(selectedNodes.Count);

            var selectedTypePrio = TreeBaseItem.GetPrioFromType(typeof(TItemType));
            if (selectedTypePrio < 0)
                return null;
            var evaluator = GetPrioEvaluator(greater, equals);
            if (evaluator == null)
                return null;

            resolvedNodes.AddRange(selectedNodes.Select(node => new {node, item = node.Tag as TreeBaseItem}).
                Where(a => a.item != null).
                Where(a => evaluator(selectedTypePrio, a.item.ItemPriority)).
                Select(a => a.node));
            return resolvedNodes;
        }

        /// <summary>
        /// Marks the bound file as changed. Does nothing when no file is bound.
        /// </summary>
        private void SetAlarmServiceFileModified()
        {
            if (_alarmServiceFile != null)
                _alarmServiceFile.Modified = true;
        }

        /// <summary>
        /// Binds a file and model to the control, or unbinds on null. Calls made before the handle
        /// exists are ignored, and calls from other threads are posted to the UI thread. Binding
        /// first detaches the previous file's handlers, then shows the UI, uses the given model or
        /// a new EventViewModel, attaches events, and loads user levels and service settings.
        /// Exceptions are traced and reported to the workspace instead of being thrown.
        /// </summary>
        internal void SetEventService(AlarmServiceFile eventService, EventViewModel model)
        {
            if (IsHandleCreated == false)
                return;

            if (InvokeRequired)
            {
                this.BeginInvoke(new Action<AlarmServiceFile, EventViewModel>(SetEventService), eventService, model);
            }
            else
            {
                try
                {
                    if (eventService == null)
                    {
                        // detach from previous event service
                        if (_alarmServiceFile != null)
                            DetachFromEventServiceEvents();
                        ClearMembers();
                        HideControl();
                        return;
                    }
                    // detach from previous event service
                    if (_alarmServiceFile != null)
                        DetachFromEventServiceEvents();
                    ShowControl();
                    _alarmServiceFile = eventService;
                    // A null model means the control builds its own model for the file.
                    Model = model ?? new EventViewModel(this, _alarmServiceFile);
                    treeListViewEventView.Model = Model;
                    AttachToEventServiceEvents();

                    // Loads the acknowledge user levels right away, since
                    // JetUserManagementReloaded only covers later reloads.
                    if (_alarmServiceFile.Project.JetUserManagement != null)
                    {
                        ProjectUserManagementAfterItemReloaded(_alarmServiceFile.Project.JetUserManagement);
                    }

                    UpdateServiceView();
                    SetColumnsVisibility(treeListViewEventView.SelectedNode);
                    SetContextMenuVisibility(treeListViewEventView.SelectedNode);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                    WorkspaceModel.Instance.TraceEvent(JVTraceEventType.Error, 0, "Failed to create Alarmservice View" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Repaints the tree, because cells draw colors and macros from the object pool. The font
        /// lists are refreshed when the removed item is a font.
        /// </summary>
        private void ObjectPoolItemDisposed(ObjectPoolItem obj)
        {
            if (IsHandleCreated == false)
                return;

            if (InvokeRequired)
            {
                this.BeginInvoke(new Action<ObjectPoolItem>(ObjectPoolItemDisposed), obj);
            }
            else
            {
                treeListViewEventView.Invalidate(true);
                if (obj.Type == NativeObjectType.Font)
                {
                    RefreshFontComboboxes();
                }
            }
        }

        private void ObjectPoolItemChanged(ObjectPoolItem obj)
        {
            if (IsHandleCreated == false)
                return;

            if (InvokeRequired)
            {
                this.BeginInvoke(new Action<ObjectPoolItem>(ObjectPoolItemChanged), obj);
            }
            else
            {
                treeListViewEventView.Invalidate(true);
                if (obj.Type == NativeObjectType.Font)
                {
                    RefreshFontComboboxes();
                }
            }
        }

        /// <summary>
        /// Unlike the change and removal handlers, this one has no handle check or thread
        /// marshalling. It only refreshes the font lists.
        /// </summary>
        private void ObjectPoolItemAdded(ObjectPoolItem obj)
        {
            if (obj.Type == NativeObjectType.Font)
            {
                RefreshFontComboboxes();
            }
        }

        /// <summary>
        /// Subscribes to the bound file's user-management reload and to object pool add, change and
        /// removal events. It must be paired with DetachFromEventServiceEvents on the same file.
        /// </summary>
        private void AttachToEventServiceEvents()
        {
            if (_alarmServiceFile.Project.JetUserManagement != null)
            {
                _alarmServiceFile.Project.JetUserManagement.JetUserManagementReloaded += JetUserManagementReloaded;
            }

            _alarmServiceFile.Project.ObjectPool.ItemChanged += ObjectPoolItemChanged;
            _alarmServiceFile.Project.ObjectPool.ItemDisposed += ObjectPoolItemDisposed;
            _alarmServiceFile.Project.ObjectPool.ItemAdded += ObjectPoolItemAdded;
        }

        /// <summary>
        /// Reads _alarmServiceFile, so it must run before that field is replaced or cleared.
        /// </summary>
        private void DetachFromEventServiceEvents()
        {
            if (_alarmServiceFile.Project.JetUserManagement != null)
            {
                _alarmServiceFile.Project.JetUserManagement.JetUserManagementReloaded -= JetUserManagementReloaded;
            }

            _alarmServiceFile.Project.ObjectPool.ItemChanged -= ObjectPoolItemChanged;
            _alarmServiceFile.Project.ObjectPool.ItemDisposed -= ObjectPoolItemDisposed;
            _alarmServiceFile.Project.ObjectPool.ItemAdded -= ObjectPoolItemAdded;
        }

        /// <summary>
        /// When a workspace loads, starts following active-project changes and applies the current
        /// active project at once.
        /// </summary>
        private void OnWorkspaceLoaded(JVItemBase itemBase)
        {
            var workspaceItem = itemBase as JVWorkspaceItem;
            if (workspaceItem == null)
                return;
            WorkspaceModel.Instance.ActiveProjectChanged += OnActiveProjectChanged;
            OnActiveProjectChanged(GetActiveProjectItem());
        }

        /// <summary>
        /// Stops following projects, unbinds the file and disables the font boxes.
        /// </summary>
        private void OnWorkspaceClosed(object sender, EventArgs e)
        {
            WorkspaceModel.Instance.ActiveProjectChanged -= OnActiveProjectChanged;
            SetEventService(null, null);
            comboBoxFontGeneral.Enabled = false;
            comboBoxColumnHeaderFont.Enabled = false;
            EnableFontComboboxes(false);
        }

        /// <summary>
        /// Hides the editor when there is no project or the platform is JVERLinux. Otherwise binds
        /// the project's alarm file if it has one, and enables the font boxes only on JVERSTXVector
        /// platforms.
        /// </summary>
        private void OnActiveProjectChanged(JVProjectItem projectItem)
        {
            if (projectItem == null)
            {
                HideControl();
                return;
            }
            if (PlatformIdentification.IsJVERLinuxPlatform(projectItem.Platform))
            {
                HideControl();
                return;
            }
            if (projectItem.AlarmServiceFile != null)
            {
                SetEventService(projectItem.AlarmServiceFile, null);
            }
            EnableFontComboboxes(PlatformIdentification.IsJVERSTXVectorPlatform(projectItem.Platform));
            RefreshFontComboboxes();
        }

        private void JetUserManagementReloaded(object sender, EventArgs e)
        {
            ProjectUserManagementAfterItemReloaded(_alarmServiceFile.Project.JetUserManagement);
        }

        /// <summary>
        /// Takes the level list from user management and fills the acknowledge combo box with it. A
        /// null user management clears the list. Like the other callbacks, it is posted to the UI
        /// thread when needed.
        /// </summary>
        private void ProjectUserManagementAfterItemReloaded(JetUserManagement userManagement)
        {
            if (IsHandleCreated == false)
                return;

            if (InvokeRequired)
            {
                this.BeginInvoke(new Action<JetUserManagement>(ProjectUserManagementAfterItemReloaded), userManagement);
            }
            else
            {
                if (userManagement == null)
                {
                    _userLeveList = null;
                    return;
                }

                _userLeveList = userManagement.JetLevelList;

                // An empty level list is treated as not yet loaded, so LoadData runs before the
                // list is given to the combo box.
                if (_userLeveList.LevelList.Count < 1)
                {
                    userManagement.LoadData();
                }

                nodeComboBoxAckUserLevel.DropDownItems = _userLeveList.LevelList;
            }
        }

        /// <summary>
        /// Copies each service setting into its control, then calls the matching CheckedChanged
        /// handler directly with null arguments. This updates dependent controls even when Checked
        /// did not change and no event fired.
        /// </summary>
        private void UpdateServiceView()
        {
            if (_alarmServiceFile == null)
                return;

            checkBoxFixedInternalBuffer.Checked = _alarmServiceFile.Service.UseFixedInternalBufferSize;
            numericUpDownInternalBufferSize.Value = _alarmServiceFile.Service.FixedInternalBufferSize;
            CheckBoxFixedInternalBufferCheckedChanged(null, null);

            checkBoxLogEvents.Checked = _alarmServiceFile.Service.LogEvents;
            textBoxEventFilePath.Text = _alarmServiceFile.Service.EventLoggingFilePath;
            CheckBoxLogEventsCheckedChanged(null, null);

            checkBoxUseWriteBuffer.Checked = _alarmServiceFile.Service.UseWriteBufferSize;
            numericUpDownWriteBufferSize.Value = _alarmServiceFile.Service.WriteBufferSize;
            CheckBoxUseWriteBufferCheckedChanged(null, null);

            checkBoxTimeInterval.Checked = _alarmServiceFile.Service.UseTimeInterval;
            numericUpDownTimeInterval.Value = _alarmServiceFile.Service.TimeInterval;
            CheckBoxTimeIntervalCheckedChanged(null, null);

            checkBoxMaxFilesize.Checked = _alarmServiceFile.Service.UseMaxFileSize;
            numericUpDownMaxFileSize.Value = _alarmServiceFile.Service.MaxFileSize;
            CheckBoxMaxFilesizeCheckedChanged(null, null);

            checkBoxAllowMultipleFiles.Checked = _alarmServiceFile.Service.AllowMultipleLogFiles;
        }

        /// <summary>
        /// Object pool of the bound file's project, or null if any link in that chain is missing.
        /// </summary>
        private ObjectPool ObjectPool
        {
            get
            {
                if (Model == null)
                    return null;

                if (Model.AlarmFile == null)
                    return null;
                if (Model.AlarmFile.Project == null)
                    return null;
                return Model.AlarmFile.Project.ObjectPool;
            }
        }

        private void EnableFontComboboxes(bool enable)
        {
            comboBoxFontGeneral.Enabled = enable;
            comboBoxColumnHeaderFont.Enabled = enable;
        }

        /// <summary>
        /// Refills both font boxes, selecting the service's fonts when a file is bound and
        /// otherwise only the default entry.
        /// </summary>
        private void RefreshFontComboboxes()
        {
            if (Model != null && Model.AlarmFile != null && Model.AlarmFile.Service != null)
            {
                RefreshFontCombobox(comboBoxFontGeneral, Model.AlarmFile.Service.FontGeneral);
                RefreshFontCombobox(comboBoxColumnHeaderFont, Model.AlarmFile.Service.FontColumnHeader);
            }
            else
            {
                RefreshFontCombobox(comboBoxFontGeneral, null);
                RefreshFontCombobox(comboBoxColumnHeaderFont, null);
            }

        }

        /// <summary>
        /// Rebuilds the list with the default entry first, then each font not marked for deletion.
        /// The entry equal to selectItem is selected, or the default when none matches or
        /// selectItem is null. Setting the selection can raise SelectedIndexChanged, which writes
        /// it back to the active project's service.
        /// </summary>
        private void RefreshFontCombobox(ComboBox combobox, ObjectPoolItem selectItem)
        {
            combobox.Items.Clear();
            if (ObjectPool == null)
            {
                combobox.Items.Add(new ComboboxObjectPoolItem(null));
                combobox.SelectedIndex = 0;
                return;
            }
            combobox.Items.Add(new ComboboxObjectPoolItem(null));
            ComboboxObjectPoolItem selectCmbItem = null;
            foreach (var item in ObjectPool.GetAllOfType(NativeObjectType.Font))
            {
                if (item.MarkedToDelete)
                    continue;

                var cmbItem = new ComboboxObjectPoolItem(item);
                combobox.Items.Add(cmbItem);
                if (selectItem != null && cmbItem.ObjectPoolItem.Equals(selectItem))
                {
                    selectCmbItem = cmbItem;
                }
            }
            if (selectCmbItem != null)
            {
                combobox.SelectedItem = selectCmbItem;
            }
            else
            {
                combobox.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Writes the chosen font into the active project's alarm service, or null for the default
        /// entry. It targets the active project, not necessarily the bound file.
        /// </summary>
        private void ComboBoxFontGeneralSelectedIndexChanged(object sender, EventArgs e)
        {
            var cmbItem = comboBoxFontGeneral.SelectedItem as ComboboxObjectPoolItem;
            var activeProject = GetActiveProjectItem();
            if (activeProject != null && activeProject.AlarmServiceFile != null)
            {
                activeProject.AlarmServiceFile.Service.FontGeneral = cmbItem != null ? cmbItem.ObjectPoolItem : null;
            }
        }

        private void ComboBoxColumnHeaderFontSelectedIndexChanged(object sender, EventArgs e)
        {
            var cmbItem = comboBoxColumnHeaderFont.SelectedItem as ComboboxObjectPoolItem;
            var activeProject = GetActiveProjectItem();
            if (activeProject != null && activeProject.AlarmServiceFile != null)
            {
                activeProject.AlarmServiceFile.Service.FontColumnHeader = cmbItem != null ? cmbItem.ObjectPoolItem : null;
            }
        }

        #region nodeTextBoxName events

        /// <summary>
        /// The name can be edited on every node except the root, which has no parent. A null node
        /// is not editable.
        /// </summary>
        private void NodeTextBoxNameIsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = false;
            if (e.Node == null)
                return;
            // ReSharper disable PossibleNullReferenceException
            e.Value = e.Node.Parent != null;
            // ReSharper restore PossibleNullReferenceException
        }

        #endregion nodeTextBoxName events
    }
}
