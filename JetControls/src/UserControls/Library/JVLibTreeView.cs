/*
 * Displays the libraries managed by LibraryManager as a lazily filled folder tree and keeps that
 * tree, a ComboBoxTree's text and a shared LibMgrViewState in step. A node is tagged with its
 * library component, and it gets a placeholder child whenever the component has child composites.
 * BeforeExpand swaps the placeholder for real child nodes, and FindNode expands every node on a
 * component's path to reach it. User actions (selection, label edit, context-menu commands, drag
 * and drop, clipboard) are passed on to LibraryManager, DragNDropHandler and ClipboardHandler.
 * KeywordSet change events arrive on any thread and are posted to the UI thread, where matching
 * nodes are inserted, refreshed, removed or rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.Keywords;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Controls.Dialogs.DockWndLibrary;
using Solnolia.Controls.Dialogs.Library;
using Solnolia.Controls.Properties;
using Solnolia.Controls.Utilities.Library;

namespace Solnolia.Controls.UserControls.Library
{
    using Library = Solnolia.Common.JetViewSystem.Library.DataClasses.Library;

    /// <summary>
    /// Selections made here are written to the view state and the combo box text, then raised to
    /// listeners through OnShowLibCompositeContent.
    /// </summary>
    public sealed class JVLibTreeView : UserControl
    {
        #region JVTreeViewSelectedItemEventArgs

        /// <summary>
        /// Carries the composite that was selected. It is the node tag cast with "as", so it can be
        /// null when the tag is not a composite.
        /// </summary>
        public class JVTreeViewSelectedItemEventArgs : EventArgs
        {
            public JVLibComposite SelectedLibComsite { get; private set; }

            public JVTreeViewSelectedItemEventArgs(JVLibComposite libComposite)
            {
                SelectedLibComsite = libComposite;
            }
        }

        #endregion

        #region Constructor, m_Destructor

        /// <summary>
        /// Expands the node hovered during a drag once it has stayed the selected node for one
        /// Interval; it is restarted each time the hovered node changes.
        /// </summary>
        private readonly Timer _expandTreeWhileDndTimer = new Timer();

        //constructor
        internal JVLibTreeView(ComboBoxTree comboboxTree,
                               LibMgrViewState libMgrViewState,
                               Control mostBottomControl,
                               DragNDropHandler dragNDropHandler,
                               ClipboardHandler clipboardHandler,
                               KeywordSet keywordSet,
                               bool runsInLibControlConfigDialog)
        {
            // InitializeComponent creates _tree, so it has to run before any of the event wiring
            // below touches the tree.
            InitializeComponent();
            Gate = new object();
            _mostBottomControl = mostBottomControl;
            _comboboxTree = comboboxTree;
            _dragNDropHandler = dragNDropHandler;
            _clipboardHandler = clipboardHandler;
            KeywordSet = keywordSet;
            _runsInLibControlConfigDialog = runsInLibControlConfigDialog;
            _libMgrViewState = libMgrViewState;
            _tree.BeforeExpand += TreeBeforeExpand;
            _tree.AfterCollapse += TreeAfterCollapse;
            _tree.AfterExpand += TreeAfterExpand;
            _tree.Sorted = false;
            _tree.ShowNodeToolTips = true;
            _tree.AllowDrop = true;
            _tree.ItemDrag += TreeItemDrag;
            _tree.DragDrop += TreeDragDrop;
            _tree.DragEnter += TreeDragEnter;
            _tree.DragLeave += TreeDragLeave;
            _tree.DragOver += TreeDragOver;
            _tree.QueryContinueDrag += TreeQueryContinueDrag;
            _tree.NodeMouseDoubleClick += TreeNodeMouseDoubleClick;
            _tree.VisibleChanged += TreeVisibleChanged;
            _tree.AfterSelect += TreeAfterSelect;
            _tree.BeforeLabelEdit += TreeBeforeLabelEdit;
            _tree.AfterLabelEdit += TreeAfterLabelEdit;
            GotFocus += JvTreeViewGotFocus;
            _tree.KeyDown += TreeKeyDown;
            _tree.PreviewKeyDown += TreePreviewKeyDown;
            _tree.NodeMouseClick += TreeNodeMouseClick;

            // The order of insertion fixes the image indices used throughout: 0 closed folder, 1
            // open folder, 2 closed library, 3 open library, and 4 to 7 the same four in "cut"
            // form. A cut icon's index is therefore always its normal index plus 4.
            var images = new ImageList();
            images.Images.Add(Resources.closedfolder16);
            images.Images.Add(Resources.openfolder16);
            images.Images.Add(Resources.closedlibrary32);
            images.Images.Add(Resources.openlibrary32);
            images.Images.Add(CreateCuttedIcon(Resources.closedfolder16));
            images.Images.Add(CreateCuttedIcon(Resources.openfolder16));
            images.Images.Add(CreateCuttedIcon(Resources.closedlibrary32));
            images.Images.Add(CreateCuttedIcon(Resources.openlibrary32));
            _tree.ImageList = images;

            // The tree's PathSeparator follows the view state's path delimiter from the start, and
            // again after every state change through SetConfigParameters.
            _libMgrViewState.ActualStateChanged += ClientViewStateActualStateChanged;
            _tree.PathSeparator = _libMgrViewState.ActualUsedState.PathDelimiter;

            _expandTreeWhileDndTimer.Tick += ExpandTreeWhileDndTimerTick;
            // A node being hovered during a drag expands after 1000 ms (one second).
            _expandTreeWhileDndTimer.Interval = 1000;

            // This has to run before anything calls SetToolStripMenuItemShortcuts or
            // CalculateContextMenuStrip, because both dereference JvContextMenuStrip without a
            // null check.
            CreateAndInitContextMenu();

            _libMgrViewState.JVSLicenceChanged += ClientViewStateJvsLicenceChanged;
        }

        /// <summary>
        /// Lock shared by the KeywordSet subscription in OnLoad and the four KeywordSet handlers,
        /// so a change notification cannot be handled while the subscription is still being set up.
        /// </summary>
        private object Gate { get; set; }
        private KeywordSet KeywordSet { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // KeywordSet events are subscribed only once the control loads, and unsubscribed in
            // Dispose. A null KeywordSet leaves the tree without live updates and skips the final
            // _tree.Update.
            lock (Gate)
            {
                if (KeywordSet == null)
                    return;
                KeywordSet.ComponentsAdded += KeywordSetComponentsAdded;
                KeywordSet.ComponentsRemoved += KeywordSetComponentsRemoved;
                KeywordSet.ComponentsChanged += KeywordSetComponentsChanged;
                KeywordSet.ComponentsRenamed += KeywordSetComponentsRenamed;
            }

            _tree.Update();
        }

        private void OnComponentSelected(TreeNode node)
        {
            if (node == null)
                return;
            SelectComposite(node.Tag as JVLibComposite);
        }

        /// <summary>
        /// Stores the composite's full path string as the selected tree component and mirrors it
        /// into the combo box text. A null composite clears both to an empty string.
        /// </summary>
        public void SelectComposite(JVLibComposite composite)
        {
            _libMgrViewState.ActualUsedState.SelectedTreeComponent = composite == null ? string.Empty : composite.Path.GetFullPath();
            _comboboxTree.Text = _libMgrViewState.ActualUsedState.SelectedTreeComponent;
        }

        /// <summary>
        /// Makes sure a window handle exists even while hidden. The KeywordSet and view-state
        /// handlers do nothing without one, and they need it for BeginInvoke.
        /// </summary>
        private void TreeViewLoad(object sender, EventArgs e)
        {
            if (Visible)
                CreateControl();
            else
                CreateHandle();
        }

        /// <summary>
        /// Drag start is fully delegated; a null component is passed because the dragged item is
        /// taken from the event arguments.
        /// </summary>
        private void TreeItemDrag(object sender, ItemDragEventArgs e)
        {
            if (!_dragNDropHandler.HandleItemDrag(sender, e, null))
                Trace.WriteLine("Tree view: Cannot handle ItemDragEvent!!");
        }

        private void TreeDragEnter(object sender, DragEventArgs e)
        {
            // While this flag is set, TreeAfterSelect does not propagate selections, so nodes
            // highlighted during the drag do not change the combo box or raise the selection
            // event.
            _onDragDrop = true;
            if (!_dragNDropHandler.HandleDragEnter(sender, e))
                Trace.WriteLine("Tree view: Cannot handle DragEnter-Event!!");
        }

        /// <summary>
        /// Leaving the tree ends drag mode and cancels any pending auto-expand.
        /// </summary>
        private void TreeDragLeave(object sender, EventArgs e)
        {
            _dragNDropHandler.HandleDragLeave(sender, e);
            _onDragDrop = false;
            _expandTreeWhileDndTimer.Stop();
        }

        /// <summary>
        /// Drag mode and the auto-expand timer are reset only when the handler reports it cannot
        /// continue.
        /// </summary>
        private void TreeQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (!_dragNDropHandler.HandleQueryContinueDrag(sender, e))
            {
                _expandTreeWhileDndTimer.Stop();
                _onDragDrop = false;
            }
        }

        /// <summary>
        /// The drop target is taken from the currently selected node, not from the mouse position,
        /// so nothing happens when no node is selected.
        /// </summary>
        private void TreeDragOver(object sender, DragEventArgs e)
        {
            JVLibComponent component;
            if (_tree.SelectedNode != null)
                component = _tree.SelectedNode.Tag as JVLibComponent;
            else
                return;
            
            if (_dragNDropHandler.HandleDragOver(sender, e, component))
            {
                // Example: hovering over node A starts the timer; moving to node B within the
                // second stops it, records B, and restarts it, so only B can expand, one second
                // later.
                if (_dndLastSelectedNode == null)
                    _dndLastSelectedNode = _tree.SelectedNode;
                else if (_dndLastSelectedNode != _tree.SelectedNode)
                {
                    _expandTreeWhileDndTimer.Stop();
                    _dndLastSelectedNode = _tree.SelectedNode;
                }
                // Starting only when disabled keeps repeated DragOver events from resetting the
                // one-second countdown.
                if (!_expandTreeWhileDndTimer.Enabled)
                    _expandTreeWhileDndTimer.Start();
            }
        }

        private void TreeDragDrop(object sender, DragEventArgs e)
        {
            // Timer and drag flag are reset before the target is checked, so a drop with no
            // selected node still ends drag mode.
            _expandTreeWhileDndTimer.Stop();
            _onDragDrop = false;
            JVLibComposite comp;
            if (_tree.SelectedNode != null)
                comp = _tree.SelectedNode.Tag as JVLibComposite;
            else
                return;

            // The event arguments are passed by reference so the handler can replace them; this
            // control is passed as the owner for any dialogs.
            if (!_dragNDropHandler.HandleDragDrop(sender, ref e, comp, this))
                Trace.WriteLine("Tree view: Cannot handle DragDrop-Event!!");
        }

        private void TreeVisibleChanged(object sender, EventArgs e)
        {
            // The tree takes part in tab order only while it is visible.
            _tree.TabStop = _tree.Visible;
        }

        /// <summary>
        /// Rebuilds the menu's enabled states for the clicked node and then selects it. A right
        /// click does not change a WinForms TreeView selection by itself, and the menu commands all
        /// act on _tree.SelectedNode.
        /// </summary>
        private void TreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            CalculateContextMenuStrip(e.Node);
            if (!e.Node.IsSelected)
                _tree.SelectedNode = e.Node;
        }

        private void TreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (_disposed)
                return;
            // Only mouse and programmatic selections (SelectItem and DeleteClick set SelectedNode,
            // which reports Unknown) are propagated; keyboard navigation waits for Enter in
            // TreeKeyDown.
            if (e.Action == TreeViewAction.ByMouse ||
                e.Action == TreeViewAction.Unknown)
            {
                if (!_onDragDrop)
                {
                    OnComponentSelected(e.Node);
                    FireTreeViewSelectedItemEventArgs(e.Node.Tag as JVLibComposite);
                }
            }
        }

        /// <summary>
        /// A left double click commits the node as the choice and closes the drop-down tree; other
        /// buttons are ignored.
        /// </summary>
        private void TreeNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            OnComponentSelected(e.Node);
            FireTreeViewSelectedItemEventArgs(e.Node.Tag as JVLibComposite);
            HideTreeView();
        }

        /// <summary>
        /// Lazy loading happens here. The placeholder child is removed, then a node is added for
        /// each child composite whose name is not yet a key in the node's collection. Node names
        /// equal composite names, so nodes that are already present are not duplicated.
        /// </summary>
        private void TreeBeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Action != TreeViewAction.Expand)
                return;
            var lComposite = e.Node.Tag as JVLibComposite;
            if (lComposite == null)
                return;
            // A node that is already expanded is not filled again.
            if (e.Node.IsExpanded)
                return;
            RemoveDummy(e.Node);
            // The composite's own lock is held while its children are enumerated, against
            // concurrent changes to the library.
            lock (lComposite.Gate)
            {
                foreach (JVLibComposite lChildComposite in lComposite.GetEnumerableChildren().OfType<JVLibComposite>().Where(lChildComposite => !e.Node.Nodes.ContainsKey(lChildComposite.Name)))
                    e.Node.Nodes.Add(CreateTreeNode(lChildComposite));
            }
            // The tree is repainted only when the expanded node is on screen.
            if (e.Node.IsVisible)
                _tree.Update();
        }

        /// <summary>
        /// Switches the icon to its open form: index 3 for a library, 1 for a directory. A node
        /// that currently shows a cut icon (4 to 7) is overwritten here as well.
        /// </summary>
        private static void TreeAfterExpand(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Expand)
                return;
            var lLib = e.Node.Tag as Library;
            if (lLib != null)
            {
                e.Node.ImageIndex = 3;
                e.Node.SelectedImageIndex = 3;
            }
            var lDir = e.Node.Tag as JVLibDirectory;
            if (lDir != null)
            {
                e.Node.ImageIndex = 1;
                e.Node.SelectedImageIndex = 1;
            }
        }

        /// <summary>
        /// Mirror of TreeAfterExpand: a collapsed library shows index 2 and a collapsed directory
        /// shows index 0.
        /// </summary>
        private static void TreeAfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Collapse)
                return;
            var lLib = e.Node.Tag as Library;
            if (lLib != null)
            {
                e.Node.ImageIndex = 2;
                e.Node.SelectedImageIndex = 2;
            }
            var lDir = e.Node.Tag as JVLibDirectory;
            if (lDir != null)
            {
                e.Node.ImageIndex = 0;
                e.Node.SelectedImageIndex = 0;
            }
        }

        /// <summary>
        /// Marks Tab as an input key so it reaches TreeKeyDown instead of being used for normal
        /// focus moves.
        /// </summary>
        private static void TreePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
                e.IsInputKey = true;
        }

        /// <summary>
        /// Only directory nodes can be renamed; libraries and anything else cancel the edit. While
        /// a directory edit is running, the context menu's command keys are switched off; they are
        /// switched back on at each exit path of TreeAfterLabelEdit.
        /// </summary>
        private void TreeBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Node.Tag is JVLibDirectory)
                JvContextMenuStrip.DisableCmdKeys();
            else
            {
                e.CancelEdit = true;
                JvContextMenuStrip.EnableCmdKeys();
            }
        }

        private void TreeAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            var lMessageText = string.Empty;
            // The edit is cancelled when the label is null (the user aborted), blank, the same as
            // the current text ignoring case (so a change of case alone is also rejected), or
            // refused by ComponentNameHandler. Only the last case can produce a message to show.
            if (string.IsNullOrWhiteSpace(e.Label) ||
                e.Label.Equals(e.Node.Text, StringComparison.CurrentCultureIgnoreCase) ||
                !ComponentNameHandler.IsValidComponentName(e.Label, out lMessageText))
            {
                if (!string.IsNullOrEmpty(lMessageText))
                    MessageBox.Show(this, lMessageText, "Attention", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.CancelEdit = true;
                JvContextMenuStrip.EnableCmdKeys();
                return;
            }
            var lComponent = e.Node.Tag as JVLibComponent;
            // The rename goes through LibraryManager with a context built from the view state; the
            // edit is not cancelled, so the node keeps the typed text.
            LibraryManager.Instance.ChangeComponentName(_libMgrViewState.CreateContext(), lComponent, e.Label);
            JvContextMenuStrip.EnableCmdKeys();
        }

        /// <summary>
        /// Closes an open context menu when the tree loses focus.
        /// </summary>
        private void TreeLostFocus(object sender, EventArgs e)
        {
            if (_tree.ContextMenuStrip != null && _tree.ContextMenuStrip.Visible)
                _tree.ContextMenuStrip.Hide();
        }

        /// <summary>
        /// Raises the selection event with the given composite, which may be null; this happens
        /// only when there are subscribers.
        /// </summary>
        private void FireTreeViewSelectedItemEventArgs(JVLibComposite libComposite)
        {
            if (OnShowLibCompositeContent != null)
                OnShowLibCompositeContent(this, new JVTreeViewSelectedItemEventArgs(libComposite));
        }

        private void TreeKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Enter:
                    // OnComponentSelected accepts null, so Enter with no selection leaves the view
                    // state unchanged but still closes the tree.
                    OnComponentSelected(_tree.SelectedNode);
                    // Enter with no selected node reports nothing.
                    if (_tree.SelectedNode != null)
                        FireTreeViewSelectedItemEventArgs(_tree.SelectedNode.Tag as JVLibComposite);
                    HideTreeView();
                    break;
                // Tab closes the combo's drop-down form and moves focus to the control given as
                // the most bottom one. Both steps are skipped when their reference is null.
                case Keys.Tab:
                    if (_comboboxTree != null)
                        _comboboxTree.CloseTreeViewForm();
                    if (_mostBottomControl != null)
                        _mostBottomControl.Focus();
                    break;
                // F2 starts a label edit on the selection, which TreeBeforeLabelEdit then allows
                // only for directories.
                case Keys.F2:
                    TreeNode lSelectedNode = _tree.SelectedNode;
                    if (lSelectedNode != null && !lSelectedNode.IsEditing)
                        lSelectedNode.BeginEdit();
                    break;
            }
        }

        /// <summary>
        /// Refreshes a node only when its tag is this exact composite instance. Name and text are
        /// reset and the children are thrown away; a placeholder is added back if children exist,
        /// and the node is collapsed, so the next expand rebuilds its children from the model.
        /// </summary>
        private static void UpdateNodeProperties(TreeNode node, JVLibComposite composite)
        {
            if (node == null || composite == null)
                return;
            if (node.Tag == composite)
            {
                node.Name = composite.Name;
                node.Text = composite.Name;
                node.Nodes.Clear();
                if (composite.HasChildComposite)
                    AddDummy(node);
                node.Collapse();
            }
        }

        /// <summary>
        /// Builds a collapsed node for a composite: the tag is set first, so the identity check in
        /// UpdateNodeProperties passes. Libraries get icon 2, directories icon 0, and any other
        /// composite keeps the default. Returns null for a null composite or when building throws.
        /// </summary>
        internal static TreeNode CreateTreeNode(JVLibComposite composite)
        {
            if (composite == null)
                return null;
            try
            {
                var node = new TreeNode
                    {
                        Tag = composite
                    };
                UpdateNodeProperties(node, composite);
                var lLib = composite as Library;
                if (lLib != null)
                {
                    node.ImageIndex = 2;
                    node.SelectedImageIndex = 2;
                }
                var lDir = composite as JVLibDirectory;
                if (lDir != null)
                {
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                }
                return node;
            }
            catch (Exception lEx)
            {
                Trace.WriteLine("Error!!" + Environment.NewLine + lEx);
            }
            return null;
        }

        /// <summary>
        /// The placeholder is an unnamed node. It gives a node with unloaded children an expand
        /// glyph.
        /// </summary>
        private static void AddDummy(TreeNode node)
        {
            node.Nodes.Add(new TreeNode());
        }

        private static void RemoveDummy(TreeNode node)
        {
            if (node == null)
                return;
            // Recognised as exactly one child whose Name is empty; any other child list is left as
            // it is.
            if (node.Nodes.Count == 1 && node.Nodes[0].Name.Equals(string.Empty))
                node.Nodes.RemoveAt(0);
        }

        /// <summary>
        /// Forces handles for this control and the inner tree, so handle-guarded handlers and
        /// BeginInvoke work before the control is first shown.
        /// </summary>
        internal void InitTreeView()
        {
            if (!IsHandleCreated)
                CreateHandle();
            if (!_tree.IsHandleCreated)
                _tree.CreateControl();
        }

        /// <summary>
        /// Rebuilds all root nodes when the licence state changes. Calls from other threads are
        /// posted back to the UI thread. If any root fails to build, the config refresh and
        /// first-node selection are skipped.
        /// </summary>
        private void ClientViewStateJvsLicenceChanged(LibMgrViewState newState)
        {
            if (!IsHandleCreated)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action<LibMgrViewState>(ClientViewStateJvsLicenceChanged), new object[] { newState });
                return;
            }
            _tree.Nodes.Clear();
            try
            {
                Libraries.Execute(library => _tree.Nodes.Add(CreateTreeNode(library)));
            }
            catch (Exception lEx)
            {
                Trace.WriteLine("Error!!" + Environment.NewLine + lEx);
                return;
            }
            if (newState == null)
                return;
            SetConfigParameters(newState);
            // Selecting the first root goes through SelectItem, which updates the combo text as a
            // programmatic selection.
            if (_tree.Nodes.Count > 0 && _tree.Nodes[0] != null)
                SelectItem(_tree.Nodes[0].Tag as JVLibComposite);
        }

        /// <summary>
        /// In the demo version only the default library, created on demand, is listed; otherwise
        /// all libraries from LibraryManager are listed.
        /// </summary>
        private IEnumerable<Library> Libraries
        {
            get
            {
                return _libMgrViewState.DemoVersion
                           ? LibraryManager.Instance.GetOrCreateDefaultLibrary()
                           : LibraryManager.Instance.Libraries;
            }
        }

        /// <summary>
        /// Root node collection of the inner tree.
        /// </summary>
        internal TreeNodeCollection Nodes
        {
            get { return _tree.Nodes; }
        }

        /// <summary>
        /// A null composite clears the selection. Otherwise the node is located, expanding its
        /// ancestors, and selected; the tree reports that as an Unknown action, so TreeAfterSelect
        /// also updates the combo box and raises the event. A composite that cannot be found leaves
        /// the selection unchanged.
        /// </summary>
        public void SelectItem(JVLibComposite composite)
        {
            if (composite == null)
            {
                _tree.SelectedNode = null;
                return;
            }

            TreeNode node = FindNode(composite);
            if (node != null)
                _tree.SelectedNode = node;
        }

        private static TreeNode FindNodeInList(TreeNodeCollection nodeList, JVLibComponent comp)
        {
            if (nodeList == null)
                return null;
            if (comp == null)
                return null;
            try
            {
                // Matches by the component's Equals on the node tag. SingleOrDefault throws when
                // two nodes match, and the catch turns that, like any other failure, into null.
                return nodeList.Cast<TreeNode>().SingleOrDefault(node => comp.Equals(node.Tag as JVLibComponent));
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Walks the composite's path from its library down, matching one level at a time and
        /// expanding each match so its children are loaded before the next lookup. Example:
        /// Lib/DirA/DirB finds and expands Lib, then DirA, then DirB, and returns the DirB node.
        /// Any missing step returns null, leaving the steps already expanded open.
        /// </summary>
        private TreeNode FindNode(JVLibComposite composite)
        {
            if (composite == null)
                return null;
            TreeNodeCollection childCollection = _tree.Nodes;
            TreeNode node = null;
            foreach (JVLibComponent lPathComp in composite.Path.FullPath)
            {
                node = FindNodeInList(childCollection, lPathComp);
                if (node == null)
                    return null;
                node.Expand();
                childCollection = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// Closing goes through the combo's toggle, with this control as sender.
        /// </summary>
        private void HideTreeView()
        {
            _comboboxTree.ToggleTreeView(this, null);
        }

        /// <summary>
        /// Focus given to the user control is forwarded to the inner tree, which handles the keys.
        /// </summary>
        private void JvTreeViewGotFocus(object sender, EventArgs e)
        {
            if (_tree != null)
                _tree.Focus();
        }

        #endregion

        #region Event-Handling

        public event EventHandler<JVTreeViewSelectedItemEventArgs> OnShowLibCompositeContent;

        #endregion

        #region Destructor

        /// <summary>
        /// Set at the start of disposal; TreeAfterSelect checks it so selection changes raised
        /// while the tree is being torn down are ignored.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Runs disposal once, guarded by _disposed.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
                Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The flag is set before anything is released, so events raised during the release
                // below already see it.
                _disposed = true;
                if (_libMgrViewState != null)
                {
                    _libMgrViewState.ActualStateChanged -= ClientViewStateActualStateChanged;
                    if (KeywordSet != null)
                    {
                        KeywordSet.ComponentsAdded -= KeywordSetComponentsAdded;
                        KeywordSet.ComponentsRemoved -= KeywordSetComponentsRemoved;
                        KeywordSet.ComponentsChanged -= KeywordSetComponentsChanged;
                        KeywordSet.ComponentsRenamed -= KeywordSetComponentsRenamed;
                    }
                    if (JvContextMenu != null)
                    {
                        JvContextMenu.Dispose();
                        JvContextMenu = null;
                    }
                    if (JvContextMenuStrip != null)
                    {
                        JvContextMenuStrip.Dispose();
                        JvContextMenuStrip = null;
                    }
                }

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Shortcut and delimiter updates are always posted to the UI thread, even when called on
        /// it, and are dropped when the control has no handle yet.
        /// </summary>
        private void ClientViewStateActualStateChanged(LibMgrViewState newState)
        {
            if (IsHandleCreated)
                BeginInvoke(new Action<LibMgrViewState>(SetConfigParameters), new object[] {newState});
        }

        /// <summary>
        /// Makes a copy of the icon with every other pixel turned white in a checkerboard, used as
        /// the faded "cut" look.
        /// </summary>
        private static Bitmap CreateCuttedIcon(Icon icon)
        {
            var newImage = (Bitmap) icon.ToBitmap().Clone();
            int height = newImage.Height;
            int width = newImage.Width;
            bool setPixel = true;
            // The flag toggles once per pixel down a column. For a 16 by 16 icon each column has
            // an even count, so the flag would start each column the same way; the extra toggle
            // when the width is even shifts the next column by one pixel. Column 0 then whitens
            // rows 1, 3, 5 and so on, and column 1 whitens rows 0, 2, 4 and so on.
            bool invertPixel = width%2 == 0;
            for (int currentW = 0; currentW < width; currentW++)
            {
                for (int currentH = 0; currentH < height; currentH++)
                {
                    setPixel = !setPixel;
                    if (setPixel)
                        newImage.SetPixel(currentW, currentH, Color.White);
                }
                if (invertPixel)
                    setPixel = !setPixel;
            }
            return newImage;
        }

        /// <summary>
        /// Fires one second after hovering starts. It expands the hovered node, scrolls it into
        /// view and stops, so each hover expands the node only once.
        /// </summary>
        private void ExpandTreeWhileDndTimerTick(object sender, EventArgs e)
        {
            if (_dndLastSelectedNode != null)
            {
                _dndLastSelectedNode.Expand();
                _dndLastSelectedNode.EnsureVisible();
                _expandTreeWhileDndTimer.Stop();
            }
        }

        #region ToolStrip

        /// <summary>
        /// Context menu strip shown by the tree; its items are enabled per node in
        /// CalculateContextMenuStrip.
        /// </summary>
        private JvContextMenuTreeView JvContextMenuStrip { get; set; }
        /// <summary>
        /// Classic menu built from the strip at startup and disposed with the control.
        /// </summary>
        private ContextMenu JvContextMenu { get; set; }

        private void CreateAndInitContextMenu()
        {
            try
            {
                JvContextMenuStrip = new JvContextMenuTreeView(this);
                JvContextMenuStrip.LostFocus += ContextMenuStripLostFocus;
                _tree.ContextMenuStrip = JvContextMenuStrip;
                _tree.LostFocus += TreeLostFocus;
                // SetConfigParameters needs JvContextMenuStrip to be assigned, because it applies
                // the shortcut keys to its items. Any failure here is only traced, which leaves
                // the menu properties null.
                SetConfigParameters();
                JvContextMenu = JvContextMenuStrip.CreateContextMenu();
            }
            catch (Exception lEx)
            {
                Trace.WriteLine(lEx.ToString());
            }
        }

        /// <summary>
        /// First resets every item to the baseline: creation, delete and export off, import, cut,
        /// copy and paste on.
        /// </summary>
        private void CalculateContextMenuStrip(TreeNode node)
        {
            JvContextMenuStrip.NewLibrary.Enabled = false;
            JvContextMenuStrip.NewDirectory.Enabled = false;
            JvContextMenuStrip.Delete.Enabled = false;
            JvContextMenuStrip.ExportToNewLib.Enabled = false;

            JvContextMenuStrip.ToolStripSeparator3.Visible = true;
            JvContextMenuStrip.ImportLib.Enabled = true;
            JvContextMenuStrip.ExportLib.Enabled = false;

            JvContextMenuStrip.ToolStripSeparator2.Visible = true;
            JvContextMenuStrip.Cut.Enabled = true;
            JvContextMenuStrip.Copy.Enabled = true;
            JvContextMenuStrip.Paste.Enabled = true;

            // With no node only New Library stays on. A library node enables new library, both
            // exports, and directory creation, delete, cut and paste unless it is read-only. A
            // directory node follows the library rules except Export Library, with read-only taken
            // from its owning library. Any other tag keeps the baseline.
            if (node == null)
                JvContextMenuStrip.NewLibrary.Enabled = true;
            else
            {
                if (node.Tag is Library)
                {
                    Library lLib = node.Tag as Library;
                    bool readOnly = lLib.IsReadOnly;
                    JvContextMenuStrip.NewLibrary.Enabled = true;
                    JvContextMenuStrip.NewDirectory.Enabled = !readOnly;
                    JvContextMenuStrip.Delete.Enabled = !readOnly;

                    JvContextMenuStrip.ExportLib.Enabled = true;
                    JvContextMenuStrip.ExportToNewLib.Enabled = true;

                    JvContextMenuStrip.Cut.Enabled = !readOnly;
                    JvContextMenuStrip.Paste.Enabled = !readOnly;
                }
                else if (node.Tag is JVLibDirectory)
                {
                    var lDir = node.Tag as JVLibDirectory;
                    bool readOnly = lDir.Library.IsReadOnly;
                    JvContextMenuStrip.NewLibrary.Enabled = true;
                    JvContextMenuStrip.NewDirectory.Enabled = !readOnly;
                    JvContextMenuStrip.Delete.Enabled = !readOnly;

                    JvContextMenuStrip.ExportToNewLib.Enabled = true;

                    JvContextMenuStrip.Cut.Enabled = !readOnly;
                    JvContextMenuStrip.Paste.Enabled = !readOnly;
                }
            }

            JvContextMenuStrip.UpdateContextMenu();
        }

        /// <summary>
        /// Uses the given state, or the control's own state when none is given. It updates the path
        /// separator only when the delimiter differs, then re-applies the menu shortcuts.
        /// </summary>
        private void SetConfigParameters(LibMgrViewState newState = null)
        {
            LibMgrViewState state = newState ?? _libMgrViewState;
            if (state == null)
                return;
            if (!_tree.PathSeparator.Equals(state.ActualUsedState.PathDelimiter))
            {
                lock (_tree.PathSeparator)
                    _tree.PathSeparator = state.ActualUsedState.PathDelimiter;
            }

            SetToolStripMenuItemShortcuts(state);
        }

        /// <summary>
        /// Copies each command's key binding from the view state to the matching menu item, along
        /// with its display text. Import Library gets keys but no display text. An open menu is
        /// refreshed so the new shortcuts show at once.
        /// </summary>
        private void SetToolStripMenuItemShortcuts(LibMgrViewState newState)
        {
            LibMgrViewState state = newState ?? _libMgrViewState;
            if (state == null)
                return;
            JvContextMenuStrip.NewLibrary.ShortcutKeys = state.CreateNewLibraryKey.GetKeys();
            JvContextMenuStrip.NewLibrary.ShortcutKeyDisplayString = state.CreateNewLibraryKey.ToString();
            JvContextMenuStrip.NewDirectory.ShortcutKeys = state.CreateNewDirectoryKey.GetKeys();
            JvContextMenuStrip.NewDirectory.ShortcutKeyDisplayString = state.CreateNewDirectoryKey.ToString();
            JvContextMenuStrip.Delete.ShortcutKeys = state.DeleteKey.GetKeys();
            JvContextMenuStrip.Delete.ShortcutKeyDisplayString = state.DeleteKey.ToString();
            JvContextMenuStrip.ExportToNewLib.ShortcutKeys = state.ExportToNewLibKey.GetKeys();
            JvContextMenuStrip.ExportToNewLib.ShortcutKeyDisplayString = state.ExportToNewLibKey.ToString();
            JvContextMenuStrip.ImportLib.ShortcutKeys = state.ImportLibraryKey.GetKeys();
            JvContextMenuStrip.ExportLib.ShortcutKeys = state.ExportLibraryKey.GetKeys();
            JvContextMenuStrip.ExportLib.ShortcutKeyDisplayString = state.ExportLibraryKey.ToString();
            JvContextMenuStrip.UpdateContextMenu();
            if (_tree.ContextMenuStrip != null && _tree.ContextMenuStrip.Visible)
                _tree.ContextMenuStrip.Refresh();
        }

        /// <summary>
        /// Hides the strip when it loses focus.
        /// </summary>
        private static void ContextMenuStripLostFocus(object sender, EventArgs e)
        {
            var lThis = sender as JvContextMenuTreeView;
            if (lThis != null)
                lThis.Hide();
        }

        #region Private members

        /// <summary>
        /// Names of all listed libraries are handed to the name dialog. Creation is left to
        /// LibraryManager.
        /// </summary>
        internal void NewLibraryClick(object sender, EventArgs e)
        {
            var lNewDlg = new EnterLibraryOrDirectoryName
                {
                    Title = "Create New Library",
                    IsLibraryOrDirectory = EnterLibraryOrDirectoryName.ShowType.Library
                };
            foreach (Library l in Libraries)
                lNewDlg.ExistingNames.Add(l.Name);
            lNewDlg.ShowDialog(this);
            if (lNewDlg.DialogResult != DialogResult.OK)
                return;
            LibraryManager.Instance.CreateNewLibrary(lNewDlg.ShownName, _libMgrViewState.CreateContext(), this);
            // Only in the config dialog does this control refresh and select the library with the
            // new name itself, by matching names.
            if (_runsInLibControlConfigDialog)
            {
                foreach (Library l in Libraries)
                {
                    if(l.Name == lNewDlg.ShownName)
                    {
                        ReloadLibrary(l);
                        SelectItem(l);
                    }
                }
            }
        }

        internal void NewDirectoryClick(object sender, EventArgs e)
        {
            TreeNode node = _tree.SelectedNode;
            if (node == null)
                return;
            var composite = node.Tag as JVLibComposite;
            if (composite == null)
                return;

            var lNewDlg = new EnterLibraryOrDirectoryName
                {
                    Title = "Create New Directory",
                    IsLibraryOrDirectory = EnterLibraryOrDirectoryName.ShowType.Directory
                };
            // The dialog gets the names of the sibling directories under the selected composite.
            foreach (JVLibDirectory lDir in composite.GetEnumerableChildren().OfType<JVLibDirectory>())
                lNewDlg.ExistingNames.Add(lDir.Name);

            if (lNewDlg.ShowDialog(this) != DialogResult.OK)
                return;

            var lSelComp = _tree.SelectedNode.Tag as JVLibComposite;
            // Nothing else happens when LibraryManager reports that no directory was created.
            if (!LibraryManager.Instance.CreateNewDirectory(lNewDlg.ShownName, _libMgrViewState.CreateContext(), lSelComp, this))
                return;
            if (_runsInLibControlConfigDialog)
            {
                // In the config dialog the new directory's node is inserted right away by matching
                // its name among the composite's children.
                foreach (JVLibDirectory lDir in composite.GetEnumerableChildren().OfType<JVLibDirectory>())
                    if (lDir.Name == lNewDlg.ShownName)
                        InternalAddDirectory(lDir);
            }
            // Collapsing and expanding again makes BeforeExpand add any child that has no node
            // yet, so the new directory shows up.
            _tree.SelectedNode.Collapse(true);
            _tree.SelectedNode.Expand();
        }

        /// <summary>
        /// Deletes the selected component through LibraryManager. On success the selection moves to
        /// the next sibling, otherwise to the parent, otherwise to the previous sibling, and the
        /// combo box is told about the new selection.
        /// </summary>
        internal void DeleteClick(object sender, EventArgs e)
        {
            TreeNode node = _tree.SelectedNode;
            if (node == null)
                return;
            var component = node.Tag as JVLibComponent;
            if (component == null)
                return;

            var lComponents = new List<JVLibComponent> {component};
            if (LibraryManager.Instance.Remove(_libMgrViewState.CreateContext(), lComponents))
            {
                var lTmpNode = node.NextNode ?? node.Parent ?? node.PrevNode;
                _tree.SelectedNode = lTmpNode;
                _comboboxTree.Select(_tree.SelectedNode == null ? null : _tree.SelectedNode.Tag as JVLibComposite);
                if (_tree.SelectedNode != null)
                    FireTreeViewSelectedItemEventArgs(_tree.SelectedNode.Tag as JVLibComposite);
            }

            // In the config dialog the node is removed here directly; RemoveComposite ignores
            // components that are not composites.
            if (_runsInLibControlConfigDialog)
                RemoveComposite(component as JVLibComposite);
        }

        /// <summary>
        /// The file's folder is stored as the current folder for the next dialog. The wait blocks
        /// until LibraryManager is initialized, so the name list given to the dialog contains every
        /// library.
        /// </summary>
        internal void ImportLibClick(object sender, EventArgs e)
        {
            var openDlg = new OpenFileDialog {FileName = null, InitialDirectory = JVEnvironment.ActualFolder};
            DialogResult lResult = openDlg.ShowDialog(this);
            if (lResult != DialogResult.OK)
                return;
            JVEnvironment.ActualFolder = Path.GetDirectoryName(openDlg.FileName);
            var lNewDlg = new EnterLibraryOrDirectoryName
                {
                    Title = "Import library",
                    IsLibraryOrDirectory = EnterLibraryOrDirectoryName.ShowType.Library
                };
            LibraryManager.Instance.Initialized.WaitOne();
            foreach (Library l in Libraries)
                lNewDlg.ExistingNames.Add(l.Name);
            if (lNewDlg.ShowDialog(this) != DialogResult.OK)
                return;
            LibraryManager.Instance.ImportLibrary(openDlg.FileName, lNewDlg.ShownName, _libMgrViewState.CreateContext());
        }

        /// <summary>
        /// Exports the whole library that owns the selection, even when a directory is selected.
        /// The destination is whatever the export dialog returns.
        /// </summary>
        internal void ExportLibClick(object sender, EventArgs e)
        {
            if (_tree.SelectedNode == null)
                return;
            var lSelection = _tree.SelectedNode.Tag as JVLibComposite;
            if (lSelection != null)
            {
                string lDestination = DlgHandler.ShowExportLibraryDlg(this);
                LibraryManager.Instance.ExportLibrary(lSelection.Library, lDestination);
            }
        }

        /// <summary>
        /// Creates a new library whose initial content is the selected composite; the name dialog
        /// is still shown when the selection is not a composite.
        /// </summary>
        internal void ExportToNewLibClick(object sender, EventArgs e)
        {
            if (_tree.SelectedNode == null)
                return;
            var selection = _tree.SelectedNode.Tag as JVLibComposite;
            var lNewDlg = new EnterLibraryOrDirectoryName
                {
                    Title = "Export to new library",
                    IsLibraryOrDirectory = EnterLibraryOrDirectoryName.ShowType.Library
                };
// ReSharper disable LoopCanBeConvertedToQuery
            foreach (Library l in Libraries)
// ReSharper restore LoopCanBeConvertedToQuery
                lNewDlg.ExistingNames.Add(l.Name);
            lNewDlg.ShowDialog(this);

            if (lNewDlg.DialogResult != DialogResult.OK)
                return;

            if (selection != null)
                LibraryManager.Instance.CreateNewLibrary(lNewDlg.ShownName, _libMgrViewState.CreateContext(), this, new List<JVLibComponent> {selection});
        }

        /// <summary>
        /// The clipboard entry is marked as a cut. On success the node switches to its cut icon by
        /// adding 4 (for example closed library 2 becomes 6) and is remembered for PasteClick.
        /// Invalidating and updating its bounds repaints it immediately.
        /// </summary>
        internal void CutClick(object sender, EventArgs e)
        {
            if (_tree.SelectedNode == null)
                return;
            var component = _tree.SelectedNode.Tag as JVLibComposite;
            if (component == null)
                return;
            if (!_clipboardHandler.SetClipboardDataObject(new List<JVLibComponent> {component}, true))
            {
                Trace.WriteLine("Cannot copy Components to Clipboard!!");
                return;
            }
            _tree.SelectedNode.ImageIndex = _tree.SelectedNode.ImageIndex + 4;
            _tree.SelectedNode.SelectedImageIndex = _tree.SelectedNode.ImageIndex;
            _cuttedNode = _tree.SelectedNode;
            _tree.Invalidate(_tree.SelectedNode.Bounds);
            _tree.Update();
        }

        /// <summary>
        /// Same as CutClick but marked as a copy, with no icon change.
        /// </summary>
        internal void CopyClick(object sender, EventArgs e)
        {
            if (_tree.SelectedNode == null)
                return;
            var lCopiedComponent = _tree.SelectedNode.Tag as JVLibComposite;
            if (lCopiedComponent == null)
                return;
            if (!_clipboardHandler.SetClipboardDataObject(new List<JVLibComponent> {lCopiedComponent}, false))
                Trace.WriteLine("Cannot copy Components to Clipboard!!");
        }

        /// <summary>
        /// The clipboard content is pasted under the selected composite, with this control passed
        /// to the handler.
        /// </summary>
        internal void PasteClick(object sender, EventArgs e)
        {
            if (_tree.SelectedNode == null)
                return;
            var lNewParentComp = _tree.SelectedNode.Tag as JVLibComposite;
            if (lNewParentComp == null)
                return;
            try
            {
                if (!_clipboardHandler.GetClipboardDataObject(lNewParentComp, this))
                {
                    Trace.WriteLine("Cannot receive Components from Clipboard!!");
                    return;
                }
                // After a successful paste the remembered cut node gets its normal icon back by
                // subtracting 4 (6 back to 2), and the mark is cleared.
                if (_cuttedNode != null)
                {
                    _cuttedNode.ImageIndex = _cuttedNode.ImageIndex-4;
                    _tree.Invalidate(_cuttedNode.Bounds, true);
                    _tree.Update();
                    _cuttedNode = null;
                }
            }
            catch (Exception lEx)
            {
                Trace.WriteLine(lEx.ToString());
            }
        }

        #endregion

        #endregion

        #region ComponentManager event-handling

        /// <summary>
        /// Like the other three KeywordSet handlers: it ignores calls before the handle exists,
        /// takes Gate, keeps only composites, and runs the tree update for each one, posting it to
        /// the UI thread when called from another thread.
        /// </summary>
        private void KeywordSetComponentsRenamed(KeywordSet kwSet, IEnumerable<IComponent> componentList)
        {
            if (!IsHandleCreated)
                return;
            lock (Gate)
            {
                foreach (JVLibComposite lComposite in componentList.OfType<JVLibComposite>())
                {
                    if (InvokeRequired)
                        BeginInvoke(new Action<JVLibComposite>(RenameComposite), new object[] {lComposite});
                    else
                        RenameComposite(lComposite);
                }
            }
        }

        private void KeywordSetComponentsRemoved(KeywordSet kwSet, IEnumerable<IComponent> componentList)
        {
            if (!IsHandleCreated)
                return;
            lock (Gate)
            {
                foreach (JVLibComposite lComposite in componentList.OfType<JVLibComposite>())
                {
                    if (InvokeRequired)
                        BeginInvoke(new Action<JVLibComposite>(RemoveComposite), new object[] {lComposite});
                    else
                        RemoveComposite(lComposite);
                }
            }
        }

        private void KeywordSetComponentsChanged(KeywordSet kwSet, IEnumerable<IComponent> componentList)
        {
            if (!IsHandleCreated)
                return;
            lock (Gate)
            {
                foreach (JVLibComposite lComposite in componentList.OfType<JVLibComposite>())
                {
                    if (InvokeRequired)
                        BeginInvoke(new Action<JVLibComposite>(UpdateComposite), new object[] {lComposite});
                    else
                        UpdateComposite(lComposite);
                }
            }
        }

        private void KeywordSetComponentsAdded(KeywordSet kwSet, IEnumerable<IComponent> componentList)
        {
            if (!IsHandleCreated)
                return;
            lock (Gate)
            {
                foreach (JVLibComposite lComposite in componentList.OfType<JVLibComposite>())
                {
                    if (InvokeRequired)
                        BeginInvoke(new Action<JVLibComposite>(InsertComposite), new object[] {lComposite});
                    else
                        InsertComposite(lComposite);
                }
            }
        }

        /// <summary>
        /// A renamed library has its root node rebuilt. Other composites are located by path and
        /// refreshed; nothing changes when the node cannot be found.
        /// </summary>
        private void RenameComposite(JVLibComposite composite)
        {
            if (composite == null)
                return;
            if (composite is Library)
            {
                ReloadLibrary(composite as Library);
                return;
            }
            TreeNode node = FindNode(composite);
            UpdateNodeProperties(node, composite);
        }

        /// <summary>
        /// Same handling as RenameComposite: library roots are rebuilt, and other nodes are
        /// refreshed and collapsed.
        /// </summary>
        private void UpdateComposite(JVLibComposite composite)
        {
            if (composite == null)
                return;
            if (composite is Library)
            {
                ReloadLibrary(composite as Library);
                return;
            }
            TreeNode node = FindNode(composite);
            UpdateNodeProperties(node, composite);
        }

        /// <summary>
        /// Removes the composite's node from the tree.
        /// </summary>
        private void RemoveComposite(JVLibComposite composite)
        {
            if (composite == null)
                return;
            TreeNode node = FindNode(composite);
            if (node == null)
            {
                // When the node cannot be located, ReloadLibrary(null) matches no root and so
                // rebuilds every root node.
                ReloadLibrary(null);
                return;
            }
            // A library is a root node and is simply removed.
            if (composite is Library)
            {
                _tree.Nodes.Remove(node);
                return;
            }
            // The node is removed from its parent's collection. The parent is then collapsed, or
            // the whole tree when the node was a root.
            var childCollection    = (node.Parent == null) ? _tree.Nodes : node.Parent.Nodes;
            var lParentLibComposite = node.Parent;
            childCollection.Remove(node);
            if (lParentLibComposite == null)
                _tree.CollapseAll();
            else 
                lParentLibComposite.Collapse();
        }

        /// <summary>
        /// A new library rebuilds its root node and becomes the selection; a new directory is
        /// inserted under its parent. Other composite types are ignored.
        /// </summary>
        private void InsertComposite(JVLibComposite composite)
        {
            if (composite == null)
                return;
            if (composite is Library)
            {
                ReloadLibrary(composite as Library);
                SelectItem(composite);
                return;
            }
            var directory = composite as JVLibDirectory;
            if (directory != null)
                InternalAddDirectory(directory);
        }

        /// <summary>
        /// Finds the parent's node by path, expanding the parents along the way. It returns without
        /// change when the parent cannot be found.
        /// </summary>
        private void InternalAddDirectory(JVLibDirectory libDirectory)
        {
            TreeNodeCollection childCollection = null;
            TreeNode parentNode = FindNode(libDirectory.Parent);
            if (parentNode != null)
                childCollection = parentNode.Nodes;
            if (childCollection == null)
                return;

            // A node that already exists under the same name is replaced at the same position, so
            // no second node is added.
            int ind = childCollection.IndexOfKey(libDirectory.Name);
            if (ind >= 0)
            {
                childCollection.RemoveAt(ind);
                childCollection.Insert(ind, CreateTreeNode(libDirectory));
            }
            else
            {
                // Otherwise the node goes at the directory's index among the parent's children in
                // the model, or at the end when that index is negative.
                ind = libDirectory.Parent.GetChildIndex(libDirectory);
                if (ind >= 0)
                    childCollection.Insert(ind, CreateTreeNode(libDirectory));
                else
                    childCollection.Add(CreateTreeNode(libDirectory));
            }

            // Toggle to collapse-state to view new node...
            parentNode.Collapse();
        }

        /// <summary>
        /// Rebuilds the root node of one library.
        /// </summary>
        private void ReloadLibrary(Library library)
        {
            int lIndex = -1;
// ReSharper disable LoopCanBeConvertedToQuery
            foreach (TreeNode n in _tree.Nodes.Cast<TreeNode>())
// ReSharper restore LoopCanBeConvertedToQuery
            {
                if (n.Tag.Equals(library))
                {
                    lIndex = n.Index;
                    break;
                }
            }
            // No matching root, including when library is null, means the whole root list is
            // rebuilt from Libraries.
            if (lIndex < 0)
            {
                _tree.Nodes.Clear();
                Libraries.Execute(lib => _tree.Nodes.Add(CreateTreeNode(lib)));
                return;
            }
            // The old node is replaced by a fresh, collapsed one. The tree is sorted afterwards
            // because Add appends at the end and Sorted is off. When the new node cannot be built,
            // the library is left without a node.
            _tree.Nodes.RemoveAt(lIndex);
            var newNode = CreateTreeNode(library);
            if (newNode == null)
                return;
            _tree.Nodes.Add(newNode);
            _tree.Sort();
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Builds the inner tree filling the whole control, with label editing and drop on, and
        /// hooks TreeViewLoad to Load.
        /// </summary>
        private void InitializeComponent()
        {
            _tree = new System.Windows.Forms.TreeView();
            SuspendLayout();
            //
            // _tree
            //
            _tree.AllowDrop = true;
            _tree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            _tree.Dock = System.Windows.Forms.DockStyle.Fill;
            _tree.HideSelection = false;
            _tree.LabelEdit = true;
            _tree.Location = new System.Drawing.Point(0, 0);
            _tree.Name = "_tree";
            _tree.ShowNodeToolTips = true;
            _tree.Size = new System.Drawing.Size(198, 98);
            _tree.TabIndex = 0;
            //
            // TreeView
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            CausesValidation = false;
            Controls.Add(_tree);
            Name = "TreeView";
            Size = new System.Drawing.Size(198, 98);
            Load += TreeViewLoad;
            ResumeLayout(false);
        }

        #endregion

        #region Dataelements

        /// <summary>
        /// Combo box that hosts this tree as its drop-down; it receives selected paths and close
        /// requests.
        /// </summary>
        private readonly ComboBoxTree _comboboxTree;
// ReSharper disable InconsistentNaming
        public System.Windows.Forms.TreeView _tree;

// ReSharper restore InconsistentNaming
        private readonly DragNDropHandler _dragNDropHandler;
        /// <summary>
        /// Reads and writes library components on the clipboard for cut, copy and paste.
        /// </summary>
        private readonly ClipboardHandler _clipboardHandler;
        /// <summary>
        /// Shared view state: path delimiter, key bindings, demo flag, selected path and the
        /// context for LibraryManager calls.
        /// </summary>
        private readonly LibMgrViewState _libMgrViewState;
        /// <summary>
        /// Control that receives focus when Tab leaves the tree.
        /// </summary>
        private readonly Control _mostBottomControl;
        /// <summary>
        /// Node the drag auto-expand timer will expand.
        /// </summary>
        private TreeNode _dndLastSelectedNode;
        /// <summary>
        /// True from DragEnter until a drop, leave or stopped drag; it blocks selection
        /// propagation.
        /// </summary>
        private bool _onDragDrop;
        /// <summary>
        /// True when hosted in the library control config dialog, where create and delete update
        /// the tree directly.
        /// </summary>
        private bool _runsInLibControlConfigDialog;
        /// <summary>
        /// Node currently showing a cut icon, waiting for a paste to restore it.
        /// </summary>
        private TreeNode _cuttedNode;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
