// Stand-in for the DevExpress UI library (XtraTreeList): a tree with columns. Its nodes come from a
// root object that lists its children itself (IVirtualTreeListData) or from a list of rows linked
// by KeyFieldName and ParentFieldName; it is shown as an owner-drawn tree view under a header.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Localization;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// The tree list is drawn on a WinForms TreeView under a custom header. LoadNodes reads the
    /// root records from DataSource. Those come either from an IVirtualTreeListData root, or from
    /// rows whose ParentFieldName value matches no row's KeyFieldName value. Each TreeListNode
    /// reads its child records only when its Nodes list is first used. Its view node gets a
    /// placeholder child until BeforeExpand fills in the real ones. Sorting uses the first sorted
    /// column by SortIndex and lets CompareNodeValues override each result. The syncing flag keeps
    /// view selection changes made in code from being reported back as user focus changes.
    /// </summary>
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public enum FilterMode { Default, Standard, Smart, Extended, ParentBranch, EntireBranch }

    public enum HitInfoType { None, Cell, Column, BehindColumn, Button, SelectImage, StateImage, Empty, RowIndicator, Row, ColumnEdge }

    public enum TreeListMenuType { Column, Node, User, Summary }

    public class VirtualTreeGetChildNodesInfo
    {
        internal VirtualTreeGetChildNodesInfo(object node)
        {
            Node = node;
        }

        public object Node { get; }
        public IList Children { get; set; }
    }

    public class VirtualTreeGetCellValueInfo
    {
        internal VirtualTreeGetCellValueInfo(object node, TreeListColumn column)
        {
            Node = node;
            Column = column;
        }

        public object Node { get; }
        public TreeListColumn Column { get; }
        public object CellData { get; set; }
    }

    public class VirtualTreeSetCellValueInfo
    {
        internal VirtualTreeSetCellValueInfo(object node, TreeListColumn column, object oldCellData, object newCellData)
        {
            Node = node;
            Column = column;
            OldCellData = oldCellData;
            NewCellData = newCellData;
        }

        public object Node { get; }
        public TreeListColumn Column { get; }
        public object OldCellData { get; }
        public object NewCellData { get; }
        public bool Cancel { get; set; }
    }

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node)
        {
            OldNode = oldNode;
            Node = node;
        }

        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public class GetSelectImageEventArgs : NodeEventArgs
    {
        public GetSelectImageEventArgs(TreeListNode node, int nodeImageIndex, bool focused) : base(node)
        {
            NodeImageIndex = nodeImageIndex;
            Focused = focused;
        }

        public int NodeImageIndex { get; set; }
        public bool Focused { get; }
    }

    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);

    public class CompareNodeValuesEventArgs : EventArgs
    {
        public CompareNodeValuesEventArgs(TreeListNode node1, TreeListNode node2, object nodeValue1, object nodeValue2, TreeListColumn column, SortOrder sortOrder)
        {
            Node1 = node1;
            Node2 = node2;
            NodeValue1 = nodeValue1;
            NodeValue2 = nodeValue2;
            Column = column;
            SortOrder = sortOrder;
        }

        public TreeListNode Node1 { get; }
        public TreeListNode Node2 { get; }
        public object NodeValue1 { get; }
        public object NodeValue2 { get; }
        public TreeListColumn Column { get; }
        public SortOrder SortOrder { get; }
        public int Result { get; set; }
    }

    public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; internal set; }
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public Point MousePoint { get; internal set; }
    }

    public class TreeListMenu : DXPopupMenu
    {
        public TreeListMenu(TreeList treeList)
        {
            TreeList = treeList;
        }

        public TreeList TreeList { get; }
    }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(TreeListMenu menu, TreeListMenuType menuType, Point point, TreeListHitInfo hitInfo)
        {
            Menu = menu;
            MenuType = menuType;
            Point = point;
            HitInfo = hitInfo;
        }

        public TreeListMenu Menu { get; set; }
        public TreeListMenuType MenuType { get; }
        public Point Point { get; }
        public TreeListHitInfo HitInfo { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>
    /// Of these view options, this stub reads only ShowColumns, AutoWidth and ShowBandsMode. The
    /// indicator, buttons, auto-filter row, filter panel and even/odd row appearances change
    /// nothing, while DevExpress draws them.
    /// </summary>
    public class TreeListOptionsView
    {
        public bool ShowColumns { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool ShowButtons { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public DefaultBoolean ShowBandsMode { get; set; }
        public bool AutoWidth { get; set; } = true;
    }

    /// <summary>
    /// These behavior options are only stored. This stub never opens cell editors, filters or
    /// searches incrementally, while DevExpress acts on these settings.
    /// </summary>
    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool EnableFiltering { get; set; }
        public bool AllowIncrementalSearch { get; set; }
        public bool ExpandNodesOnIncrementalSearch { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool UseIndicatorForSelection { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    /// <summary>
    /// The filter options are only stored and no filtering takes place in this stub, while
    /// DevExpress filters nodes by them.
    /// </summary>
    public class TreeListOptionsFilter
    {
        public FilterMode FilterMode { get; set; }
        public bool ExpandNodesOnFiltering { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
    }

    public class TreeListOptionsLayout
    {
        public bool AddNewColumns { get; set; } = true;
        public bool RemoveOldColumns { get; set; } = true;
        public bool StoreAppearance { get; set; }
        public bool StoreAllOptions { get; set; }
    }

    public class TreeListOptionsClipboard
    {
        public DefaultBoolean CopyColumnHeaders { get; set; }
        public DefaultBoolean CopyNodeHierarchy { get; set; }
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableNodeMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    public class TreeListBand
    {
        public string Caption { get; set; } = "";
    }

    public class TreeListBandCollection : Collection<TreeListBand>
    {
    }

    /// <summary>
    /// These appearances are never read when drawing. Rows use the tree view's colors and system
    /// highlight colors in this stub, while DevExpress paints rows and headers with these objects.
    /// </summary>
    public class TreeListAppearanceCollection
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedNode { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    /// <summary>
    /// A tree with columns. Nodes are read from DataSource when it is set (or on ForceInitialize);
    /// children of a node are read when it is first expanded.
    /// </summary>
    [DesignerCategory("code")]
    public partial class TreeList : Control, ISupportInitialize
    {
        /// <summary>A data object that lists its own children and cell values.</summary>
        public interface IVirtualTreeListData
        {
            void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info);
            void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info);
            void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info);
        }

        private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, DrawMode = TreeViewDrawMode.OwnerDrawText, BorderStyle = BorderStyle.None };
        private readonly HeaderPanel header;
        private object dataSource;
        private TreeListNode focusedNode;
        private object selectImageList;
        private bool syncing;
        private bool loaded;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            header = new HeaderPanel(this) { Dock = DockStyle.Top };
            Controls.Add(tree);
            Controls.Add(header);
            tree.DrawNode += OnDrawNode;
            tree.BeforeExpand += (s, e) => (e.Node.Tag as TreeListNode)?.FillView();
            tree.AfterExpand += (s, e) => (e.Node.Tag as TreeListNode)?.SetExpandedFromView(true);
            tree.AfterCollapse += (s, e) => (e.Node.Tag as TreeListNode)?.SetExpandedFromView(false);
            tree.AfterSelect += (s, e) =>
            {
                if (!syncing)
                    SetFocusedNode(e.Node?.Tag as TreeListNode, false);
            };
            tree.KeyDown += (s, e) => OnKeyDown(e);
            tree.KeyUp += (s, e) => OnKeyUp(e);
            tree.KeyPress += (s, e) => OnKeyPress(e);
            tree.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Right)
                {
                    var node = tree.GetNodeAt(e.Location);
                    if (node != null)
                        tree.SelectedNode = node;
                }
                OnMouseDown(Translate(e));
            };
            tree.MouseUp += (s, e) =>
            {
                OnMouseUp(Translate(e));
                if (e.Button == MouseButtons.Right)
                    ShowMenu(Translate(e).Location);
            };
            tree.MouseMove += (s, e) => OnMouseMove(Translate(e));
            tree.Click += (s, e) => OnClick(e);
            tree.DoubleClick += (s, e) => OnDoubleClick(e);
            tree.GotFocus += (s, e) => OnGotFocus(e);
            tree.LostFocus += (s, e) => OnLostFocus(e);
            tree.DragEnter += (s, e) => OnDragEnter(e);
            tree.DragOver += (s, e) => OnDragOver(e);
            tree.DragDrop += (s, e) => OnDragDrop(e);
            tree.DragLeave += (s, e) => OnDragLeave(e);
            Size = new Size(200, 150);
        }

        private MouseEventArgs Translate(MouseEventArgs e) => new MouseEventArgs(e.Button, e.Clicks, e.X + tree.Left, e.Y + tree.Top, e.Delta);

        public TreeListColumnCollection Columns { get; }

        public TreeListNodes Nodes { get; }

        public TreeListBandCollection Bands { get; } = new TreeListBandCollection();

        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public TreeListOptionsLayout OptionsLayout { get; } = new TreeListOptionsLayout();
        public TreeListOptionsClipboard OptionsClipboard { get; } = new TreeListOptionsClipboard();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();

        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public string DataMember { get; set; } = "";
        public bool EnableDynamicLoading { get; set; } = true;

        /// <summary>An ImageList or ImageCollection for the node images GetSelectImage picks.</summary>
        public object SelectImageList
        {
            get => selectImageList;
            set
            {
                selectImageList = value;
                tree.ImageList = value as ImageList ?? (value as ImageCollection)?.ToImageList();
                if (tree.ImageList != null)
                {
                    tree.ImageIndex = -1;
                    tree.SelectedImageIndex = -1;
                }
            }
        }

        /// <summary>
        /// The state image list is only stored and never handed to the tree view, so no state
        /// images are shown in this stub, unlike DevExpress.
        /// </summary>
        public object StateImageList { get; set; }

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                loaded = false;
                if (IsHandleCreated || value == null)
                    LoadNodes();
            }
        }

        public TreeListNode FocusedNode
        {
            get => focusedNode;
            set => SetFocusedNode(value, true);
        }

        public TreeListColumn FocusedColumn { get; set; }

        /// <summary>
        /// This holds at most the focused node, even when OptionsSelection.MultiSelect is set. In
        /// DevExpress the selection can hold many nodes.
        /// </summary>
        public IList<TreeListNode> Selection => focusedNode == null || focusedNode.IsAutoFilterNode ? new List<TreeListNode>() : new List<TreeListNode> { focusedNode };

        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                tree.BackColor = value;
            }
        }

        public override bool AllowDrop
        {
            get => base.AllowDrop;
            set
            {
                base.AllowDrop = value;
                tree.AllowDrop = value;
            }
        }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event GetSelectImageEventHandler GetSelectImage;
        public event CompareNodeValuesEventHandler CompareNodeValues;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event NodeEventHandler AfterExpand;
        public event NodeEventHandler AfterCollapse;

        // ----- nodes -----

        /// <summary>Reads the nodes from DataSource again.</summary>
        public void RefreshDataSource() => LoadNodes();

        public void ForceInitialize()
        {
            if (!loaded)
                LoadNodes();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!loaded)
                LoadNodes();
        }

        private void LoadNodes()
        {
            loaded = true;
            var old = focusedNode;
            syncing = true;
            try
            {
                tree.BeginUpdate();
                tree.Nodes.Clear();
                Nodes.ClearInternal();
                foreach (var record in GetRootRecords())
                    Nodes.AddInternal(new TreeListNode(this, record, null));
                SortNodes(Nodes);
                foreach (var node in Nodes)
                    tree.Nodes.Add(node.CreateViewNode());
                tree.EndUpdate();
            }
            finally
            {
                syncing = false;
            }
            focusedNode = null;
            var first = Nodes.FirstOrDefault();
            if (first != null)
                SetFocusedNode(first, true);
            else if (old != null)
                FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, null));
        }

        private IEnumerable<object> GetRootRecords()
        {
            if (dataSource == null)
                return Enumerable.Empty<object>();
            if (dataSource is IVirtualTreeListData root)
                return GetChildRecords(root, null);
            var rows = DevExpress.Data.ListHelper.GetList(dataSource, DataMember)?.Cast<object>().ToList() ?? new List<object>();
            if (string.IsNullOrEmpty(ParentFieldName))
                return rows;
            var keys = new HashSet<object>(rows.Select(r => GetMember(r, KeyFieldName)).Where(k => k != null));
            return rows.Where(r => !keys.Contains(GetMember(r, ParentFieldName) ?? DBNull.Value));
        }

        /// <summary>The child records of <paramref name="record"/>.</summary>
        internal IList<object> GetChildRecords(object record, TreeListNode node)
        {
            if (record is IVirtualTreeListData data)
            {
                var info = new VirtualTreeGetChildNodesInfo(record);
                data.VirtualTreeGetChildNodes(info);
                return info.Children?.Cast<object>().ToList() ?? new List<object>();
            }
            if (node == null || dataSource is IVirtualTreeListData || string.IsNullOrEmpty(ParentFieldName))
                return new List<object>();
            var key = GetMember(record, KeyFieldName);
            var rows = DevExpress.Data.ListHelper.GetList(dataSource, DataMember)?.Cast<object>() ?? Enumerable.Empty<object>();
            return key == null ? new List<object>() : rows.Where(r => Equals(GetMember(r, ParentFieldName), key)).ToList();
        }

        internal static object GetMember(object record, string member)
        {
            if (record == null || string.IsNullOrEmpty(member))
                return null;
            var property = TypeDescriptor.GetProperties(record).Find(member, true);
            var value = property?.GetValue(record);
            return value == DBNull.Value ? null : value;
        }

        internal object GetCellValue(object record, TreeListColumn column)
        {
            if (column == null)
                return null;
            if (record is IVirtualTreeListData data)
            {
                var info = new VirtualTreeGetCellValueInfo(record, column);
                data.VirtualTreeGetCellValue(info);
                return info.CellData;
            }
            return GetMember(record, column.FieldName);
        }

        internal void SetCellValue(object record, TreeListColumn column, object value)
        {
            if (record is IVirtualTreeListData data)
                data.VirtualTreeSetCellValue(new VirtualTreeSetCellValueInfo(record, column, GetCellValue(record, column), value));
            else
            {
                var property = TypeDescriptor.GetProperties(record).Find(column.FieldName, true);
                if (property != null && !property.IsReadOnly)
                    property.SetValue(record, value);
            }
            tree.Invalidate();
        }

        internal void SortNodes(TreeListNodes nodes)
        {
            var column = Columns.Where(c => c.SortOrder != SortOrder.None).OrderBy(c => c.SortIndex).FirstOrDefault();
            if (column == null)
                return;
            nodes.SortInternal((a, b) =>
            {
                var va = a.GetValue(column);
                var vb = b.GetValue(column);
                var e = new CompareNodeValuesEventArgs(a, b, va, vb, column, column.SortOrder);
                e.Result = Compare(va, vb);
                CompareNodeValues?.Invoke(this, e);
                return column.SortOrder == SortOrder.Descending ? -e.Result : e.Result;
            });
        }

        private static int Compare(object a, object b)
        {
            if (a == null)
                return b == null ? 0 : -1;
            if (b == null)
                return 1;
            if (a is IComparable c && a.GetType() == b.GetType())
                return c.CompareTo(b);
            return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCulture);
        }

        internal void OnSortChanged()
        {
            if (loaded)
                LoadNodes();
            header.Invalidate();
        }

        internal void OnColumnsChanged()
        {
            header.Invalidate();
            tree.Invalidate();
        }

        internal int GetImageIndex(TreeListNode node)
        {
            var e = new GetSelectImageEventArgs(node, -1, node == focusedNode);
            GetSelectImage?.Invoke(this, e);
            return e.NodeImageIndex;
        }

        internal void RaiseAfterExpand(TreeListNode node, bool expanded)
        {
            if (expanded)
                AfterExpand?.Invoke(this, new NodeEventArgs(node));
            else
                AfterCollapse?.Invoke(this, new NodeEventArgs(node));
        }

        private void SetFocusedNode(TreeListNode node, bool select)
        {
            if (node == focusedNode)
                return;
            var old = focusedNode;
            focusedNode = node;
            if (select)
            {
                syncing = true;
                try
                {
                    node?.EnsureInView();
                    tree.SelectedNode = node?.ViewNode;
                }
                finally
                {
                    syncing = false;
                }
            }
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
        }

        public object GetDataRecordByNode(TreeListNode node) => node?.Record;

        public TreeListNode FindNodeByFieldValue(string fieldName, object value) => Nodes.All().FirstOrDefault(n => Equals(n.GetValue(fieldName), value));

        public void ExpandAll()
        {
            foreach (var node in Nodes.ToList())
                node.ExpandAll();
        }

        public void CollapseAll() => tree.CollapseAll();

        public void BeginUpdate() => tree.BeginUpdate();

        public void EndUpdate() => tree.EndUpdate();

        public new void Focus() => tree.Focus();

        public override void Refresh()
        {
            base.Refresh();
            tree.Invalidate();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            header.Invalidate();
        }

        // ----- display -----

        internal TreeView TreeView => tree;

        internal IList<TreeListColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();

        /// <summary>Left edge and width of each visible column; the first one starts at the tree's left.</summary>
        internal IList<KeyValuePair<TreeListColumn, Rectangle>> ColumnBounds(int height)
        {
            var result = new List<KeyValuePair<TreeListColumn, Rectangle>>();
            var columns = VisibleColumns;
            int total = Math.Max(1, columns.Sum(c => Math.Max(1, c.Width)));
            int available = tree.ClientSize.Width;
            int x = 0;
            for (int i = 0; i < columns.Count; i++)
            {
                int width = OptionsView.AutoWidth ? (i == columns.Count - 1 ? available - x : available * Math.Max(1, columns[i].Width) / total) : columns[i].Width;
                result.Add(new KeyValuePair<TreeListColumn, Rectangle>(columns[i], new Rectangle(x, 0, Math.Max(0, width), height)));
                x += width;
            }
            return result;
        }

        private void OnDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            var node = e.Node.Tag as TreeListNode;
            if (node == null || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                return;
            }
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            var fore = selected && tree.Focused ? SystemColors.HighlightText : tree.ForeColor;
            var columns = ColumnBounds(e.Bounds.Height);
            var rowBounds = new Rectangle(e.Bounds.X, e.Bounds.Y, tree.ClientSize.Width - e.Bounds.X, e.Bounds.Height);
            using (var back = new SolidBrush(selected ? (tree.Focused ? SystemColors.Highlight : SystemColors.Control) : tree.BackColor))
                e.Graphics.FillRectangle(back, rowBounds);
            for (int i = 0; i < columns.Count; i++)
            {
                var bounds = columns[i].Value;
                int left = i == 0 ? e.Bounds.X : bounds.X;
                var cell = new Rectangle(left, e.Bounds.Y, Math.Max(0, bounds.Right - left), e.Bounds.Height);
                var column = columns[i].Key;
                var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
                if (column.AppearanceCell.Options.UseTextOptions && column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Center)
                    flags |= TextFormatFlags.HorizontalCenter;
                else if (column.AppearanceCell.Options.UseTextOptions && column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Far)
                    flags |= TextFormatFlags.Right;
                TextRenderer.DrawText(e.Graphics, node.GetDisplayText(column), tree.Font, cell, fore, flags);
            }
        }

        private void ShowMenu(Point point)
        {
            var hitInfo = CalcHitInfo(point);
            var menu = new TreeListMenu(this);
            TreeListMenuType type;
            if (hitInfo.HitInfoType == HitInfoType.Column || hitInfo.HitInfoType == HitInfoType.BehindColumn)
            {
                if (!OptionsMenu.EnableColumnMenu)
                    return;
                type = TreeListMenuType.Column;
                var loc = TreeListLocalizer.Active;
                if (hitInfo.Column != null)
                {
                    var column = hitInfo.Column;
                    menu.Items.Add(new DXMenuItem(loc.GetLocalizedString(TreeListStringId.MenuColumnSortAscending), (s, e) => SortBy(column, SortOrder.Ascending)) { Tag = TreeListStringId.MenuColumnSortAscending });
                    menu.Items.Add(new DXMenuItem(loc.GetLocalizedString(TreeListStringId.MenuColumnSortDescending), (s, e) => SortBy(column, SortOrder.Descending)) { Tag = TreeListStringId.MenuColumnSortDescending });
                }
                var id = OptionsView.ShowBandsMode == DefaultBoolean.True || (OptionsView.ShowBandsMode == DefaultBoolean.Default && Bands.Count > 0)
                    ? TreeListStringId.MenuColumnBandCustomization : TreeListStringId.MenuColumnColumnCustomization;
                menu.Items.Add(new DXMenuItem(loc.GetLocalizedString(id), (s, e) => ColumnsCustomization()) { Tag = id, BeginGroup = true });
            }
            else
            {
                if (!OptionsMenu.EnableNodeMenu)
                    return;
                type = hitInfo.Node != null ? TreeListMenuType.Node : TreeListMenuType.User;
            }
            var args = new PopupMenuShowingEventArgs(menu, type, point, hitInfo);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Allow && args.Menu != null)
                args.Menu.ShowPopup(this, point);
        }

        private void SortBy(TreeListColumn column, SortOrder order)
        {
            foreach (var other in Columns.Where(c => c != column))
                other.SortOrderInternal = SortOrder.None;
            column.SortOrder = order;
        }

        /// <summary>Opens a window that shows or hides columns.</summary>
        public void ColumnsCustomization()
        {
            var form = new Form { Text = "Customization", FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Size = new Size(200, 260), StartPosition = FormStartPosition.CenterParent };
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
            foreach (var column in Columns.Where(c => c.OptionsColumn.ShowInCustomizationForm))
                list.Items.Add(column, column.Visible);
            list.ItemCheck += (s, e) => ((TreeListColumn)list.Items[e.Index]).Visible = e.NewValue == CheckState.Checked;
            form.Controls.Add(list);
            form.Show(FindForm());
        }

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            var info = new TreeListHitInfo { MousePoint = point };
            if (header.Visible && header.Bounds.Contains(point))
            {
                var column = ColumnBounds(header.Height).FirstOrDefault(c => c.Value.Contains(new Point(point.X, 1))).Key;
                info.Column = column;
                info.HitInfoType = column != null ? HitInfoType.Column : HitInfoType.BehindColumn;
                return info;
            }
            var treePoint = new Point(point.X - tree.Left, point.Y - tree.Top);
            var hit = tree.HitTest(treePoint);
            if (hit.Node == null)
            {
                info.HitInfoType = tree.ClientRectangle.Contains(treePoint) ? HitInfoType.Empty : HitInfoType.None;
                return info;
            }
            info.Node = hit.Node.Tag as TreeListNode;
            info.Column = ColumnBounds(1).FirstOrDefault(c => treePoint.X >= c.Value.Left && treePoint.X < c.Value.Right).Key;
            switch (hit.Location)
            {
                case TreeViewHitTestLocations.PlusMinus: info.HitInfoType = HitInfoType.Button; break;
                case TreeViewHitTestLocations.Image: info.HitInfoType = HitInfoType.SelectImage; break;
                case TreeViewHitTestLocations.StateImage: info.HitInfoType = HitInfoType.StateImage; break;
                default: info.HitInfoType = HitInfoType.Cell; break;
            }
            return info;
        }

        // ----- layout -----

        public void SaveLayoutToStream(Stream stream)
        {
            // Only each column's name, field, visibility, index, width and sort order are written.
            // OptionsLayout is ignored, whereas DevExpress also stores the options and appearances
            // it asks for.
            new XElement("XtraSerializer", new XAttribute("version", "1"), new XAttribute("application", "TreeList"),
                Columns.Select(c => new XElement("Column",
                    new XAttribute("Name", c.Name ?? ""), new XAttribute("FieldName", c.FieldName ?? ""),
                    new XAttribute("Visible", c.Visible), new XAttribute("VisibleIndex", c.VisibleIndex),
                    new XAttribute("Width", c.Width), new XAttribute("SortOrder", c.SortOrder)))).Save(stream);
        }

        /// <summary>
        /// AddNewColumns and RemoveOldColumns are ignored. Columns missing from the stream stay as
        /// they are, and saved columns with no match by name or field name are skipped.
        /// </summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            var root = XElement.Load(stream);
            foreach (var element in root.Elements("Column"))
            {
                var name = (string)element.Attribute("Name");
                var column = (string.IsNullOrEmpty(name) ? null : Columns.ColumnByName(name)) ?? Columns.ColumnByFieldName((string)element.Attribute("FieldName"));
                if (column == null)
                    continue;
                column.Width = (int?)element.Attribute("Width") ?? column.Width;
                column.VisibleIndex = (bool?)element.Attribute("Visible") == false ? -1 : (int?)element.Attribute("VisibleIndex") ?? column.VisibleIndex;
                if (Enum.TryParse((string)element.Attribute("SortOrder"), out SortOrder order))
                    column.SortOrderInternal = order;
            }
            OnSortChanged();
        }

        /// <summary>The column captions over the tree; a click sorts by the column.</summary>
        private sealed class HeaderPanel : Control
        {
            private readonly TreeList owner;

            public HeaderPanel(TreeList owner)
            {
                this.owner = owner;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
                Height = Font.Height + 8;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Visible = owner.OptionsView.ShowColumns;
                e.Graphics.Clear(SystemColors.Control);
                foreach (var pair in owner.ColumnBounds(Height))
                {
                    var r = pair.Value;
                    ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Etched, Border3DSide.Right | Border3DSide.Bottom);
                    var text = pair.Key.GetCaption() + (pair.Key.SortOrder == SortOrder.Ascending ? " \u25B4" : pair.Key.SortOrder == SortOrder.Descending ? " \u25BE" : "");
                    TextRenderer.DrawText(e.Graphics, text, Font, Rectangle.Inflate(r, -3, 0), SystemColors.ControlText,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                var point = new Point(e.X + Left, e.Y + Top);
                if (e.Button == MouseButtons.Right)
                {
                    owner.ShowMenu(point);
                    return;
                }
                var column = owner.CalcHitInfo(point).Column;
                if (e.Button == MouseButtons.Left && column != null && column.OptionsColumn.AllowSort)
                    owner.SortBy(column, column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
            }
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    using DevExpress.XtraTreeList.Columns;

    /// <summary>A node of a TreeList: the data record it shows and its child nodes, read when first needed.</summary>
    public class TreeListNode
    {
        private readonly TreeList treeList;
        private TreeListNodes nodes;
        private TreeNode viewNode;
        private bool viewFilled;
        private bool expanded;

        internal TreeListNode(TreeList treeList, object record, TreeListNode parent)
        {
            this.treeList = treeList;
            Record = record;
            ParentNode = parent;
        }

        internal object Record { get; }

        internal TreeNode ViewNode => viewNode;

        internal virtual bool IsAutoFilterNode => false;

        public TreeList TreeList => treeList;

        public TreeListNode ParentNode { get; }

        public object Tag { get; set; }

        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;

        public int Id => treeList.Nodes.All().ToList().IndexOf(this);

        public TreeListNodes Nodes
        {
            get
            {
                if (nodes == null)
                {
                    nodes = new TreeListNodes(treeList, this);
                    if (Record != null)
                        foreach (var child in treeList.GetChildRecords(Record, this))
                            nodes.AddInternal(new TreeListNode(treeList, child, this));
                    treeList.SortNodes(nodes);
                }
                return nodes;
            }
        }

        public bool HasChildren => Nodes.Count > 0;

        public TreeListNode FirstNode => Nodes.FirstOrDefault();

        public bool Expanded
        {
            get => expanded;
            set
            {
                if (value == expanded)
                    return;
                if (viewNode == null)
                    EnsureInView();
                if (viewNode == null)
                {
                    expanded = value;
                    return;
                }
                if (value)
                    viewNode.Expand();
                else
                    viewNode.Collapse();
            }
        }

        public bool IsExpanded => Expanded;

        public bool Focused => treeList.FocusedNode == this;

        public bool Selected
        {
            get => Focused;
            set
            {
                if (value)
                    treeList.FocusedNode = this;
            }
        }

        /// <summary>
        /// A node's visibility is only stored, and a hidden node is still drawn in this stub, while
        /// DevExpress hides it.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// The checked state is only stored, and this stub never draws a check box for it.
        /// </summary>
        public bool Checked { get; set; }

        public object GetValue(TreeListColumn column) => treeList.GetCellValue(Record, column);

        public object GetValue(string fieldName)
        {
            var column = treeList.Columns.ColumnByFieldName(fieldName);
            return column != null ? GetValue(column) : TreeList.GetMember(Record, fieldName);
        }

        public object GetValue(int columnIndex) => GetValue(treeList.Columns[columnIndex]);

        public string GetDisplayText(TreeListColumn column)
        {
            var value = GetValue(column);
            return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public string GetDisplayText(string fieldName)
        {
            var value = GetValue(fieldName);
            return value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public void SetValue(TreeListColumn column, object value) => treeList.SetCellValue(Record, column, value);

        public void SetValue(string fieldName, object value) => SetValue(treeList.Columns.ColumnByFieldName(fieldName), value);

        public void ExpandAll()
        {
            Expanded = true;
            foreach (var child in Nodes.ToList())
                child.ExpandAll();
        }

        internal TreeNode CreateViewNode()
        {
            var column = treeList.VisibleColumns.FirstOrDefault();
            int image = treeList.GetImageIndex(this);
            viewNode = new TreeNode(column == null ? "" : GetDisplayText(column)) { Tag = this, ImageIndex = image, SelectedImageIndex = image };
            viewFilled = false;
            if (HasChildren)
                viewNode.Nodes.Add(new TreeNode());
            return viewNode;
        }

        /// <summary>Puts the child nodes into the tree view before the node opens.</summary>
        internal void FillView()
        {
            if (viewNode == null || viewFilled)
                return;
            viewFilled = true;
            viewNode.Nodes.Clear();
            foreach (var child in Nodes)
                viewNode.Nodes.Add(child.CreateViewNode());
        }

        internal void SetExpandedFromView(bool value)
        {
            expanded = value;
            treeList.RaiseAfterExpand(this, value);
        }

        /// <summary>Makes sure the node has a tree view node, opening its parents for that.</summary>
        internal void EnsureInView()
        {
            if (viewNode != null || ParentNode == null)
                return;
            ParentNode.EnsureInView();
            ParentNode.FillView();
        }
    }

    internal sealed class TreeListAutoFilterNode : TreeListNode
    {
        public TreeListAutoFilterNode(TreeList treeList) : base(treeList, null, null)
        {
        }

        internal override bool IsAutoFilterNode => true;
    }

    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();
        private readonly TreeList treeList;
        private TreeListNode autoFilterNode;

        internal TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            this.treeList = treeList;
            ParentNode = parentNode;
        }

        public TreeListNode ParentNode { get; }

        public int Count => nodes.Count;

        public TreeListNode this[int index] => nodes[index];

        public TreeListNode FirstNode => nodes.FirstOrDefault();

        public TreeListNode LastNode => nodes.LastOrDefault();

        /// <summary>The auto-filter row; focusing it leaves no data node focused.</summary>
        public TreeListNode AutoFilterNode => autoFilterNode ?? (autoFilterNode = new TreeListAutoFilterNode(treeList));

        public int IndexOf(TreeListNode node) => nodes.IndexOf(node);

        internal void AddInternal(TreeListNode node) => nodes.Add(node);

        internal void ClearInternal() => nodes.Clear();

        internal void SortInternal(Comparison<TreeListNode> comparison)
        {
            var sorted = nodes.Select((n, i) => new { n, i }).ToList();
            sorted.Sort((a, b) =>
            {
                int r = comparison(a.n, b.n);
                return r != 0 ? r : a.i.CompareTo(b.i);
            });
            nodes.Clear();
            nodes.AddRange(sorted.Select(x => x.n));
        }

        /// <summary>This level and all levels below it.</summary>
        internal IEnumerable<TreeListNode> All()
        {
            foreach (var node in nodes)
            {
                yield return node;
                foreach (var child in node.Nodes.All())
                    yield return child;
            }
        }

        public IEnumerator<TreeListNode> GetEnumerator() => nodes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith, EndsWith }

    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool ShowInExpressionEditor { get; set; } = true;
        public bool FixedWidth { get; set; }
    }

    public class TreeListOptionsColumnFilter
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowAutoFilter { get; set; } = true;
        public AutoFilterCondition AutoFilterCondition { get; set; }
    }

    public class TreeListColumn
    {
        private bool visible;
        private int visibleIndex = -1;
        private int width = 50;
        private SortOrder sortOrder;

        public string Name { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Caption { get; set; } = "";
        public object Tag { get; set; }
        /// <summary>
        /// MinWidth is not enforced: the Width setter takes any value, while DevExpress keeps a
        /// column at least this wide.
        /// </summary>
        public int MinWidth { get; set; } = 20;
        public int SortIndex { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public ColumnFilterMode FilterMode { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();
        public TreeListOptionsColumnFilter OptionsFilter { get; } = new TreeListOptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        /// <summary>
        /// The editor assigned here is never used for showing or editing cells in this stub.
        /// DevExpress uses it as the column's in-place editor.
        /// </summary>
        public DevExpress.XtraEditors.Repository.RepositoryItem ColumnEdit { get; set; }

        public TreeList TreeList { get; internal set; }

        public int AbsoluteIndex => TreeList?.Columns.IndexOf(this) ?? -1;

        public string GetCaption() => string.IsNullOrEmpty(Caption) ? FieldName : Caption;

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                if (value && visibleIndex < 0)
                    visibleIndex = TreeList?.Columns.Count(c => c != this && c.Visible) ?? 0;
                if (!value)
                    visibleIndex = -1;
                TreeList?.OnColumnsChanged();
            }
        }

        public int VisibleIndex
        {
            get => visibleIndex;
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                TreeList?.OnColumnsChanged();
            }
        }

        public int Width
        {
            get => width;
            set
            {
                width = value;
                TreeList?.OnColumnsChanged();
            }
        }

        public SortOrder SortOrder
        {
            get => sortOrder;
            set
            {
                sortOrder = value;
                TreeList?.OnSortChanged();
            }
        }

        internal SortOrder SortOrderInternal
        {
            set => sortOrder = value;
        }

        /// <summary>
        /// BestFit does nothing in this stub, unlike DevExpress, where it resizes the column to fit
        /// its contents.
        /// </summary>
        public void BestFit()
        {
        }

        public override string ToString() => GetCaption();
    }

    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        private readonly TreeList treeList;

        internal TreeListColumnCollection(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public TreeListColumn this[string fieldName] => ColumnByFieldName(fieldName);

        public TreeListColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

        public TreeListColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);

        public void AddRange(TreeListColumn[] columns)
        {
            foreach (var column in columns)
                Add(column);
        }

        public TreeListColumn AddField(string fieldName)
        {
            var column = new TreeListColumn { FieldName = fieldName, Caption = fieldName };
            Add(column);
            return column;
        }

        protected override void InsertItem(int index, TreeListColumn item)
        {
            item.TreeList = treeList;
            base.InsertItem(index, item);
            treeList.OnColumnsChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].TreeList = null;
            base.RemoveItem(index);
            treeList.OnColumnsChanged();
        }
    }
}

namespace DevExpress.XtraTreeList.Localization
{
    public enum TreeListStringId
    {
        None, MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnColumnCustomization, MenuColumnBandCustomization,
        MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnFilterEditor, MenuColumnFindFilterShow, MenuColumnFindFilterHide
    }

    public class TreeListLocalizer : XtraLocalizer<TreeListStringId>
    {
        private static TreeListLocalizer active = new TreeListLocalizer();

        public static TreeListLocalizer Active
        {
            get => active;
            set => active = value ?? new TreeListLocalizer();
        }

        protected override void PopulateStringTable()
        {
            AddString(TreeListStringId.MenuColumnColumnCustomization, "Column Chooser");
            AddString(TreeListStringId.MenuColumnBandCustomization, "Column/Band Chooser");
            AddString(TreeListStringId.MenuColumnBestFitAllColumns, "Best Fit (all columns)");
        }
    }
}
