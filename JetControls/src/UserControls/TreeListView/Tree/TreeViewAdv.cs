/*
 * Holds the tree of TreeNodeAdv objects that mirrors an ITreeModel, and lays the expanded nodes
 * out as a flat list of rows for scrolling, hit-testing and selection. Model events are resolved
 * to nodes through FindNode, then nodes are read, inserted or detached, and FullUpdate marks the
 * row map dirty. EnsureRowMap rebuilds the map lazily when any row query next needs it.
 * BeginUpdate/EndUpdate collapse many changes into one rebuild, and
 * BeginSelectionUpdate/EndSelectionUpdate collapse many selection steps into one SelectionChanged.
 * Scroll state is counted in rows vertically and in pixels horizontally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Tree with optional columns that shows the objects of an ITreeModel. Each row is drawn by
	/// the NodeControls (text, icons, check boxes ...) in the column each names; editable controls
	/// open their editor over the cell.
	///
	/// The root node is not shown; its Tag comes from RootNodeTagCreation (null without a
	/// handler), and its children are the model's children of GetPath(Root).
	/// </summary>
	[ComVisible(false)]
	public partial class TreeViewAdv : Control
	{
		private const int BookmarkGutterWidth = NodeBookmark.BookmarkWidth;

		private readonly TreeColumnCollection _columns;
		private readonly NodeControlsCollection _controls;
		/// <summary>
		/// Selected nodes in the order they were selected. Each node's IsSelectedInternal mirrors
		/// membership, and every method changes both together.
		/// </summary>
		private readonly List<TreeNodeAdv> _selection = new List<TreeNodeAdv>();
		/// <summary>
		/// A read-only view over _selection for SelectedNodes; it follows the live list.
		/// </summary>
		private readonly ReadOnlyCollection<TreeNodeAdv> _readOnlySelection;
		/// <summary>
		/// The visible nodes in display order; the index is the row number and each node caches it
		/// in Row. It is only valid while _rowMapDirty is false.
		/// </summary>
		private readonly List<TreeNodeAdv> _rowMap = new List<TreeNodeAdv>();
		private readonly IRowLayout _rowLayout;
		private readonly NodePlusMinus _plusMinus = new NodePlusMinus();
		private readonly VScrollBar _vScrollBar = new VScrollBar();
		private readonly HScrollBar _hScrollBar = new HScrollBar();
		/// <summary>
		/// A 1×1 bitmap that gives a Graphics for measuring without needing a window handle.
		/// </summary>
		private readonly Bitmap _measureBitmap = new Bitmap(1, 1);

		private ITreeModel _model;
		private TreeNodeAdv _root;
		private TreeNodeAdv _currentNode;
		private TreeNodeAdv _selectionAnchor;
		private NodeBookmark _nodeBookmark;
		private bool _rowMapDirty = true;
		/// <summary>
		/// The sum of the visible column widths, or the widest row without columns. EnsureRowMap
		/// sets it, and it sizes the horizontal scroll bar.
		/// </summary>
		private int _contentWidth;
		/// <summary>
		/// Depth of nested BeginUpdate calls; redraws wait until it returns to 0.
		/// </summary>
		private int _updateCount;
		private int _selectionUpdateCount;
		/// <summary>
		/// Records that the selection changed during a selection batch, so EndSelectionUpdate
		/// raises the event once.
		/// </summary>
		private bool _selectionChanged;
		/// <summary>
		/// Index into _rowMap of the row drawn at the top.
		/// </summary>
		private int _firstVisibleRow;
		private int _columnHeaderHeight = 20;
		private int _indent = 19;
		private bool _useColumns;
		private bool _showLines = true;
		private bool _showPlusMinus = true;
		private bool _showBookmarks;
		private BorderStyle _borderStyle = BorderStyle.Fixed3D;
		private GridLineStyle _gridLineStyle = GridLineStyle.None;

		public TreeViewAdv()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.UserPaint | ControlStyles.Selectable, true);
			_columns = new TreeColumnCollection(this);
			_controls = new NodeControlsCollection(this);
			_readOnlySelection = new ReadOnlyCollection<TreeNodeAdv>(_selection);
			// 16 matches the RowHeight default.
			_rowLayout = new FixedRowHeightLayout(this, 16);
			_plusMinus.AssignParent(this);
			_input = new NormalInputState(this);

			_vScrollBar.Visible = false;
			_hScrollBar.Visible = false;
			_vScrollBar.ValueChanged += VScrollBarValueChanged;
			_hScrollBar.ValueChanged += HScrollBarValueChanged;
			Controls.Add(_vScrollBar);
			Controls.Add(_hScrollBar);

			BackColor = SystemColors.Window;
			LineColor = SystemColors.ControlDark;
			DragDropMarkColor = Color.Black;
			DragDropMarkWidth = 3f;
			HighlightDropPosition = true;
			// A root exists even before a model is set; its tag is null.
			_root = new TreeNodeAdv(this, null);
			_root.IsExpandedInternal = true;
			UpdateColumnHeaderHeight();
		}

		#region Properties

		[Browsable(false)]
		public TreeNodeAdv Root
		{
			get { return _root; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITreeModel Model
		{
			get { return _model; }
			set
			{
				// Setting the same model again does nothing and does not reload the tree.
				if (_model == value)
					return;
				// The editor is dropped without applying, since its node belongs to the old model.
				HideEditor(false);
				ITreeModel oldModel = _model;
				BeforeModelChanged?.Invoke(this, new TreeViewAdvEventArgs(oldModel, value));
				if (oldModel != null)
					UnbindModelEvents(oldModel);
				_model = value;
				if (_model != null)
					BindModelEvents(_model);

				// The old selection is cleared without an event per node; one SelectionChanged is
				// raised after the rebuild, and only if something had been selected.
				bool hadSelection = _selection.Count > 0;
				foreach (TreeNodeAdv node in _selection)
					node.IsSelectedInternal = false;
				_selection.Clear();
				_currentNode = null;
				_selectionAnchor = null;
				_hotInfo = NodeControlInfo.Empty;
				// A new root is made every time; its tag comes from the handler only when there is
				// a model.
				_root = new TreeNodeAdv(this, _model != null && RootNodeTagCreation != null ? RootNodeTagCreation(this) : null);
				_root.IsExpandedInternal = true;
				_firstVisibleRow = 0;
				// Batched so the FullUpdate calls inside the recursive ReadChildren turn into one
				// rebuild at EndUpdate.
				BeginUpdate();
				try
				{
					if (_model != null)
						ReadChildren(_root);
				}
				finally
				{
					EndUpdate();
				}
				if (hadSelection)
					OnSelectionChanged();
				AfterModelChanged?.Invoke(this, new TreeViewAdvEventArgs(oldModel, value));
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TreeColumnCollection Columns
		{
			get { return _columns; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor(typeof(NodeControlCollectionEditor), typeof(UITypeEditor))]
		public Collection<NodeControl> NodeControls
		{
			get { return _controls; }
		}

		/// <summary>
		/// The bookmark marks drawn in the gutter left of the rows, made when ShowBookmarks is set.
		/// Its values come from its ValueNeeded/ValuePushed handlers.
		/// </summary>
		[Browsable(false)]
		public NodeBookmark NodeBookmark
		{
			get { return _nodeBookmark; }
		}

		[DefaultValue(false)]
		public bool ShowBookmarks
		{
			get { return _showBookmarks; }
			set
			{
				_showBookmarks = value;
				// The bookmark is made once and kept when ShowBookmarks is turned off again.
				if (value && _nodeBookmark == null)
				{
					_nodeBookmark = new NodeBookmark();
					_nodeBookmark.AssignParent(this);
				}
				FullUpdate();
			}
		}

		[DefaultValue(false)]
		public bool UseColumns
		{
			get { return _useColumns; }
			set { _useColumns = value; FullUpdate(); }
		}

		[DefaultValue(true)]
		public bool ShowLines
		{
			get { return _showLines; }
			set { _showLines = value; Invalidate(); }
		}

		[DefaultValue(true)]
		public bool ShowPlusMinus
		{
			get { return _showPlusMinus; }
			set { _showPlusMinus = value; FullUpdate(); }
		}

		[DefaultValue(19)]
		public int Indent
		{
			get { return _indent; }
			// Negative values are clamped to 0.
			set { _indent = Math.Max(value, 0); FullUpdate(); }
		}

		[DefaultValue(16)]
		public int RowHeight
		{
			get { return _rowLayout.PreferredRowHeight; }
			set
			{
				// Must be positive, because row counts are computed by dividing by it.
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value");
				_rowLayout.PreferredRowHeight = value;
				FullUpdate();
			}
		}

		[Browsable(false)]
		public int ColumnHeaderHeight
		{
			// 0 without columns, so layout code can subtract it in every case.
			get { return UseColumns ? _columnHeaderHeight : 0; }
		}

		[DefaultValue(GridLineStyle.None)]
		public GridLineStyle GridLineStyle
		{
			get { return _gridLineStyle; }
			set { _gridLineStyle = value; Invalidate(); }
		}

		public Color LineColor { get; set; }

		public Color DragDropMarkColor { get; set; }

		[DefaultValue(3f)]
		public float DragDropMarkWidth { get; set; }

		[DefaultValue(true)]
		public bool HighlightDropPosition { get; set; }

		/// <summary>
		/// Stored for the designer; dragging shows the system cursor only.
		/// </summary>
		[DefaultValue(false)]
		public bool DisplayDraggingNodes { get; set; }

		[DefaultValue(false)]
		public bool AllowColumnReorder { get; set; }

		[DefaultValue(false)]
		public bool FullRowSelect { get; set; }

		[DefaultValue(false)]
		public bool HideSelection { get; set; }

		[DefaultValue(TreeSelectionMode.Single)]
		public TreeSelectionMode SelectionMode { get; set; }

		/// <summary>
		/// With LoadOnDemand a node's children are read when it is first expanded, otherwise
		/// together with the node.
		/// </summary>
		[DefaultValue(false)]
		public bool LoadOnDemand { get; set; }

		/// <summary>
		/// When the children of a node are read again (StructureChanged, ReloadChildren,
		/// ReloadTree), children whose object is still there keep their node, and so stay
		/// expanded and selected.
		/// </summary>
		[DefaultValue(false)]
		public bool KeepNodesExpanded { get; set; }

		[DefaultValue(false)]
		public bool ShowNodeToolTips { get; set; }

		[DefaultValue(null)]
		public IToolTipProvider DefaultToolTipProvider { get; set; }

		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle == value)
					return;
				_borderStyle = value;
				UpdateStyles();
				if (IsHandleCreated)
					RecreateHandle();
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams createParams = base.CreateParams;
				// Win32 border styles; changing BorderStyle recreates the handle so these take
				// effect.
				if (_borderStyle == BorderStyle.FixedSingle)
					createParams.Style |= 0x00800000; // WS_BORDER
				else if (_borderStyle == BorderStyle.Fixed3D)
					createParams.ExStyle |= 0x00000200; // WS_EX_CLIENTEDGE
				return createParams;
			}
		}

		/// <summary>
		/// The client area less the scroll bars.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Size size = ClientSize;
				int width = size.Width - (_vScrollBar.Visible ? _vScrollBar.Width : 0);
				int height = size.Height - (_hScrollBar.Visible ? _hScrollBar.Height : 0);
				// Clamped at 0 when the scroll bars are wider or taller than the client area.
				return new Rectangle(0, 0, Math.Max(width, 0), Math.Max(height, 0));
			}
		}

		/// <summary>
		/// Horizontal scroll offset in pixels.
		/// </summary>
		[Browsable(false)]
		public int OffsetX
		{
			get { return _hScrollBar.Visible ? _hScrollBar.Value : 0; }
		}

		/// <summary>
		/// The first visible row.
		/// </summary>
		[Browsable(false)]
		public int OffsetY
		{
			get { return FirstVisibleRow; }
		}

		internal int FirstVisibleRow
		{
			get { return _firstVisibleRow; }
		}

		internal int RowCount
		{
			get
			{
				EnsureRowMap();
				return _rowMap.Count;
			}
		}

		/// <summary>
		/// X: horizontal offset in pixels, Y: first visible row.
		/// </summary>
		public Point ScrollPosition
		{
			get { return new Point(OffsetX, FirstVisibleRow); }
			set
			{
				// Done first, so the scroll bar's visibility and range match the current content
				// before the X value is clamped.
				UpdateScrollBars();
				if (_hScrollBar.Visible)
					_hScrollBar.Value = Math.Max(_hScrollBar.Minimum, Math.Min(value.X, MaxHorizontalValue));
				SetFirstVisibleRow(value.Y);
			}
		}

		/// <summary>
		/// The node with the focus mark; it stays when the selection is cleared.
		/// </summary>
		[Browsable(false)]
		public TreeNodeAdv CurrentNode
		{
			get { return _currentNode; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TreeNodeAdv SelectedNode
		{
			get
			{
				// Prefers the current node when it is selected, and otherwise the earliest
				// selected node.
				if (_currentNode != null && _currentNode.IsSelected)
					return _currentNode;
				return _selection.Count > 0 ? _selection[0] : null;
			}
			set
			{
				// null clears the selection but leaves the current node in place.
				if (value == null)
				{
					ClearSelection();
					return;
				}
				// Batched so the removals and addition in SelectOnly raise a single
				// SelectionChanged.
				BeginSelectionUpdate();
				try
				{
					SelectOnly(value);
				}
				finally
				{
					EndSelectionUpdate();
				}
				EnsureVisible(value);
			}
		}

		[Browsable(false)]
		public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
		{
			get { return _readOnlySelection; }
		}

		/// <summary>
		/// All nodes read so far, root excluded, parents before their children.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<TreeNodeAdv> AllNodes
		{
			get
			{
				// A new list on every call, built depth-first with parents before their children.
				List<TreeNodeAdv> nodes = new List<TreeNodeAdv>();
				CollectNodes(_root, nodes);
				return nodes;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Asked for the Tag of a new root node when a model is set.
		/// </summary>
		public event Func<TreeViewAdv, object> RootNodeTagCreation;

		public event EventHandler<TreeViewAdvEventArgs> BeforeModelChanged;
		public event EventHandler<TreeViewAdvEventArgs> AfterModelChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseClick;
		public event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

		/// <summary>
		/// A click below the last row.
		/// </summary>
		public event EventHandler<TreeNodeAdvMouseEventArgs> BeyondTreeMouseClick;

		public event EventHandler<TreeColumnClickedEventArgs> ColumnClicked;
		public event ItemDragEventHandler ItemDrag;

		protected virtual void OnSelectionChanged()
		{
			// During a selection batch the change is only recorded.
			if (_selectionUpdateCount > 0)
			{
				_selectionChanged = true;
				return;
			}
			Invalidate();
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnNodeMouseClick(TreeNodeAdvMouseEventArgs args)
		{
			NodeMouseClick?.Invoke(this, args);
		}

		internal void OnNodeMouseDoubleClick(TreeNodeAdvMouseEventArgs args)
		{
			NodeMouseDoubleClick?.Invoke(this, args);
		}

		internal void OnBeyondTreeMouseClick(TreeNodeAdvMouseEventArgs args)
		{
			BeyondTreeMouseClick?.Invoke(this, args);
		}

		internal void OnColumnClicked(TreeColumn column, MouseEventArgs args)
		{
			ColumnClicked?.Invoke(this, new TreeColumnClickedEventArgs(column, args));
		}

		internal void OnItemDrag(MouseButtons buttons)
		{
			// The nodes are passed as an array copied in selection order.
			ItemDrag?.Invoke(this, new ItemDragEventArgs(buttons, new List<TreeNodeAdv>(_selection).ToArray()));
		}

		#endregion

		#region Updates

		public void BeginUpdate()
		{
			_updateCount++;
		}

		public void EndUpdate()
		{
			// An extra EndUpdate does not drive the count below 0, but it still runs FullUpdate.
			if (_updateCount > 0)
				_updateCount--;
			if (_updateCount == 0)
				FullUpdate();
		}

		/// <summary>
		/// Rebuilds the visible rows, the scroll bars and redraws.
		/// </summary>
		public void FullUpdate()
		{
			// The map is marked dirty even during an update batch; the rebuild waits for the next
			// row query.
			_rowMapDirty = true;
			if (_updateCount > 0)
				return;
			UpdateScrollBars();
			Invalidate();
		}

		public void RedrawNode(TreeNodeAdv node)
		{
			Invalidate();
		}

		internal void OnColumnsChanged()
		{
			FullUpdate();
		}

		private void EnsureRowMap()
		{
			// Rebuilt only when dirty, by the first caller of RowCount, GetRowOf, GetNodeInRow or
			// UpdateScrollBars.
			if (!_rowMapDirty)
				return;
			_rowMapDirty = false;
			_rowMap.Clear();
			AddVisibleRows(_root);
			// The width is recomputed here because, without columns, it depends on which rows are
			// visible.
			_contentWidth = UseColumns ? GetColumnsWidth() : MeasureRowsWidth();
		}

		private void AddVisibleRows(TreeNodeAdv parent)
		{
			foreach (TreeNodeAdv node in parent.Nodes)
			{
				node.Row = _rowMap.Count;
				_rowMap.Add(node);
				// Preorder walk: a node's expanded children follow it directly. Example: A is
				// expanded with children A1 and A2, then comes B, giving rows A=0, A1=1, A2=2,
				// B=3.
				if (node.IsExpanded)
					AddVisibleRows(node);
			}
		}

		private int GetColumnsWidth()
		{
			int width = 0;
			foreach (TreeColumn column in _columns)
				if (column.IsVisible)
					width += column.Width;
			return width;
		}

		private int MeasureRowsWidth()
		{
			int width = 0;
			DrawContext context = CreateMeasureContext();
			foreach (TreeNodeAdv node in _rowMap)
			{
				// Starts at the x of the node's first control and adds the margin and measured
				// width of each control visible for that node.
				int x = GetFirstControlX(node);
				foreach (NodeControl control in _controls)
					if (control.IsVisible(node))
						x += control.LeftMargin + control.MeasureSize(node, context).Width;
				width = Math.Max(width, x);
			}
			context.Graphics.Dispose();
			return width;
		}

		internal int GetRowOf(TreeNodeAdv node)
		{
			EnsureRowMap();
			// Collapsed or removed nodes keep a stale Row, so the map entry at that index must be
			// this node; otherwise the result is -1.
			if (node == null || node.Row < 0 || node.Row >= _rowMap.Count || _rowMap[node.Row] != node)
				return -1;
			return node.Row;
		}

		internal TreeNodeAdv GetNodeInRow(int row)
		{
			EnsureRowMap();
			return row >= 0 && row < _rowMap.Count ? _rowMap[row] : null;
		}

		#endregion

		#region Scrolling

		private int MaxHorizontalValue
		{
			// The highest value a user can scroll to is Maximum − LargeChange + 1. Example:
			// Maximum 500 and LargeChange 200 give 301.
			get { return Math.Max(_hScrollBar.Maximum - _hScrollBar.LargeChange + 1, 0); }
		}

		public void UpdateScrollBars()
		{
			EnsureRowMap();
			Size client = ClientSize;
			int rowHeight = RowHeight;
			bool vertical = false;
			bool horizontal = false;
			// Two passes, because each bar takes space from the other. A horizontal bar lowers the
			// height, which can make the vertical bar necessary, which narrows the width, and so
			// horizontal is checked again.
			for (int pass = 0; pass < 2; pass++)
			{
				int width = client.Width - (vertical ? _vScrollBar.Width : 0);
				int height = client.Height - (horizontal ? _hScrollBar.Height : 0) - ColumnHeaderHeight;
				// Example: 100 px of height at 16 px per row fits 6 rows, so 7 or more rows need
				// the vertical bar.
				vertical = _rowMap.Count > Math.Max(height, 0) / rowHeight;
				horizontal = _contentWidth > width;
			}

			int displayWidth = Math.Max(client.Width - (vertical ? _vScrollBar.Width : 0), 0);
			int displayHeight = Math.Max(client.Height - (horizontal ? _hScrollBar.Height : 0), 0);
			int pageRows = Math.Max((displayHeight - ColumnHeaderHeight) / rowHeight, 1);

			_vScrollBar.Visible = vertical;
			_hScrollBar.Visible = horizontal;
			if (vertical)
			{
				_vScrollBar.Bounds = new Rectangle(displayWidth, 0, _vScrollBar.Width, displayHeight);
				_vScrollBar.Minimum = 0;
				// With Maximum = rows − 1 and LargeChange = page rows, the reachable values are 0
				// to rows − pageRows. Example: 50 rows with 10 per page scroll from 0 to 40.
				_vScrollBar.Maximum = Math.Max(_rowMap.Count - 1, 0);
				_vScrollBar.LargeChange = pageRows;
				_vScrollBar.SmallChange = 1;
			}
			if (horizontal)
			{
				_hScrollBar.Bounds = new Rectangle(0, displayHeight, displayWidth, _hScrollBar.Height);
				_hScrollBar.Minimum = 0;
				_hScrollBar.Maximum = _contentWidth;
				_hScrollBar.LargeChange = Math.Max(displayWidth, 1);
				_hScrollBar.SmallChange = 5;
				// Pulls the value back when the content has become narrower.
				if (_hScrollBar.Value > MaxHorizontalValue)
					_hScrollBar.Value = MaxHorizontalValue;
			}
			// Clamps the top row into the new range.
			SetFirstVisibleRow(_firstVisibleRow);
		}

		private void SetFirstVisibleRow(int row)
		{
			int pageRows = Math.Max(_rowLayout.PageRowCount, 1);
			// Keeps the last page full. Example: 50 rows with a page of 10 allow a top row of at
			// most 40.
			int maxRow = Math.Max(RowCount - pageRows, 0);
			row = Math.Max(0, Math.Min(row, maxRow));
			// Without a vertical bar every row fits, so the top row is 0.
			if (!_vScrollBar.Visible)
				row = 0;
			_firstVisibleRow = row;
			if (_vScrollBar.Visible && _vScrollBar.Value != row)
				_vScrollBar.Value = Math.Min(row, _vScrollBar.Maximum);
			Invalidate();
		}

		private void VScrollBarValueChanged(object sender, EventArgs e)
		{
			if (_firstVisibleRow == _vScrollBar.Value)
				return;
			// The editor's bounds were set for the old scroll position, so it is applied and
			// closed before the view moves.
			HideEditor(true);
			_firstVisibleRow = _vScrollBar.Value;
			Invalidate();
		}

		private void HScrollBarValueChanged(object sender, EventArgs e)
		{
			HideEditor(true);
			Invalidate();
		}

		/// <summary>
		/// Expands the node's parents and scrolls the node into view.
		/// </summary>
		public void EnsureVisible(TreeNodeAdv node)
		{
			if (node == null || node == _root)
				return;
			// Batched so expanding several ancestors causes one row rebuild, and the row is looked
			// up only after it.
			BeginUpdate();
			try
			{
				for (TreeNodeAdv parent = node.Parent; parent != null && parent != _root; parent = parent.Parent)
					if (!parent.IsExpanded)
						parent.IsExpanded = true;
			}
			finally
			{
				EndUpdate();
			}
			ScrollTo(node);
		}

		internal void ScrollTo(TreeNodeAdv node)
		{
			int row = GetRowOf(node);
			if (row < 0)
				return;
			int pageRows = Math.Max(_rowLayout.PageRowCount, 1);
			// Scrolls only when the row is off the page: above the page it becomes the top row,
			// below the page the layout's GetFirstRow picks the top row.
			if (row < _firstVisibleRow)
				SetFirstVisibleRow(row);
			else if (row >= _firstVisibleRow + pageRows)
				SetFirstVisibleRow(_rowLayout.GetFirstRow(row));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!_vScrollBar.Visible)
				return;
			int lines = SystemInformation.MouseWheelScrollLines;
			// One wheel notch has a Delta of 120, and a positive delta scrolls up, hence the minus
			// sign. A setting of 0 or less scrolls a page per notch. Example: Delta 120 with 3
			// lines moves the top row up 3 rows.
			int rows = lines > 0 ? -e.Delta / 120 * lines : -e.Delta / 120 * _rowLayout.PageRowCount;
			HideEditor(true);
			SetFirstVisibleRow(_firstVisibleRow + rows);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			HideEditor(true);
			FullUpdate();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			UpdateColumnHeaderHeight();
			FullUpdate();
		}

		private void UpdateColumnHeaderHeight()
		{
			// At least 20 px, or the font height plus 6 px when that is larger.
			_columnHeaderHeight = Math.Max(20, Font.Height + 6);
		}

		#endregion

		#region Model and nodes

		private void BindModelEvents(ITreeModel model)
		{
			model.NodesChanged += ModelNodesChanged;
			model.NodesInserted += ModelNodesInserted;
			model.NodesRemoved += ModelNodesRemoved;
			model.StructureChanged += ModelStructureChanged;
		}

		private void UnbindModelEvents(ITreeModel model)
		{
			model.NodesChanged -= ModelNodesChanged;
			model.NodesInserted -= ModelNodesInserted;
			model.NodesRemoved -= ModelNodesRemoved;
			model.StructureChanged -= ModelStructureChanged;
		}

		/// <summary>
		/// The tags from the top down to node; the root's tag is part of it when it has one.
		/// </summary>
		public TreePath GetPath(TreeNodeAdv node)
		{
			if (node == null)
				return TreePath.Empty;
			List<object> path = new List<object>();
			for (TreeNodeAdv current = node; current != null; current = current.Parent)
			{
				// The root is only part of the path when it has a tag; inserting at the front
				// gives top-down order.
				if (current == _root && current.Tag == null)
					break;
				path.Insert(0, current.Tag);
			}
			return new TreePath(path.ToArray());
		}

		/// <summary>
		/// The read node at path; the empty path is the root.
		/// </summary>
		internal TreeNodeAdv FindNode(TreePath path)
		{
			if (path == null || path.IsEmpty())
				return _root;
			object[] fullPath = path.FullPath;
			// A path may start with the root's tag or leave it out; a matching first element is
			// skipped. Example: root tag R and path [R, a, b] walk a then b.
			int start = _root.Tag != null && Equals(fullPath[0], _root.Tag) ? 1 : 0;
			TreeNodeAdv node = _root;
			// Stops with null at the first step that has no read child, so nodes whose parent has
			// not been read yet cannot be found.
			for (int i = start; i < fullPath.Length && node != null; i++)
				node = FindChild(node, fullPath[i]);
			return node;
		}

		private static TreeNodeAdv FindChild(TreeNodeAdv parent, object tag)
		{
			// Linear search by Equals; when tags repeat, the first child wins.
			foreach (TreeNodeAdv child in parent.Nodes)
				if (Equals(child.Tag, tag))
					return child;
			return null;
		}

		public TreeNodeAdv FindNodeByTag(object tag)
		{
			List<TreeNodeAdv> nodes = FindNodesByTag(tag);
			return nodes.Count > 0 ? nodes[0] : null;
		}

		/// <summary>
		/// All read nodes (root included) whose Tag equals tag.
		/// </summary>
		public List<TreeNodeAdv> FindNodesByTag(object tag)
		{
			List<TreeNodeAdv> result = new List<TreeNodeAdv>();
			// The root counts only when tag is non-null, since a null root tag means the root has
			// no object.
			if (Equals(_root.Tag, tag) && tag != null)
				result.Add(_root);
			foreach (TreeNodeAdv node in AllNodes)
				if (Equals(node.Tag, tag))
					result.Add(node);
			return result;
		}

		private static void CollectNodes(TreeNodeAdv parent, List<TreeNodeAdv> nodes)
		{
			foreach (TreeNodeAdv node in parent.Nodes)
			{
				nodes.Add(node);
				CollectNodes(node, nodes);
			}
		}

		/// <summary>
		/// Reads the children of node from the model (again).
		/// </summary>
		public void ReadChildren(TreeNodeAdv parent)
		{
			if (parent == null || _model == null)
				return;
			// A busy repaint is only done for a node that has been given a row and when some
			// control is an ExpandingIcon.
			bool showBusy = parent.Row >= 0 && HasExpandingIcon();
			parent.IsExpandingNow = true;
			if (showBusy && IsHandleCreated)
			{
				Invalidate();
				// Update paints at once, so the busy state shows before the model is read.
				Update();
			}
			try
			{
				// The old children are set aside. With KeepNodesExpanded, those whose tag comes
				// back are reused; the rest are detached at the end.
				List<TreeNodeAdv> oldNodes = new List<TreeNodeAdv>(parent.Nodes);
				parent.Nodes.Clear();
				IEnumerable children = _model.GetChildren(GetPath(parent));
				if (children != null)
				{
					foreach (object tag in children)
					{
						TreeNodeAdv child = null;
						if (KeepNodesExpanded)
						{
							// Matching is by Equals on the tag. A reused node is taken out of
							// oldNodes, so each old node is reused at most once.
							int index = oldNodes.FindIndex(n => Equals(n.Tag, tag));
							if (index >= 0)
							{
								child = oldNodes[index];
								oldNodes.RemoveAt(index);
							}
						}
						if (child == null)
							child = new TreeNodeAdv(this, tag);
						child.Parent = parent;
						parent.Nodes.Add(child);
						child.IsLeaf = _model.IsLeaf(GetPath(child));
						// Without LoadOnDemand the whole subtree is read eagerly; reused nodes
						// whose children were already read are skipped.
						if (!LoadOnDemand && !child.IsLeaf && !child.IsExpandedOnce)
							ReadChildren(child);
					}
				}
				// The parent counts as read even when the model returned null children.
				parent.IsExpandedOnce = true;
				// Detached only after the new list is built, which clears selection, focus and
				// editing on nodes that are gone.
				foreach (TreeNodeAdv removed in oldNodes)
					Detach(removed);
			}
			finally
			{
				// The busy flag is cleared even if the model throws.
				parent.IsExpandingNow = false;
			}
			// Inside a BeginUpdate batch this only marks the rows dirty.
			FullUpdate();
		}

		private bool HasExpandingIcon()
		{
			foreach (NodeControl control in _controls)
				if (control is ExpandingIcon)
					return true;
			return false;
		}

		/// <summary>
		/// Reads the children of node again, and of every child read before.
		/// </summary>
		public void ReloadChildren(TreeNodeAdv node)
		{
			if (node == null)
				return;
			BeginUpdate();
			try
			{
				ReloadNode(node);
			}
			finally
			{
				EndUpdate();
			}
		}

		public void ReloadTree()
		{
			ReloadChildren(_root);
		}

		private void ReloadNode(TreeNodeAdv node)
		{
			ReadChildren(node);
			// Only children that were read before are reloaded; unread ones stay unread until
			// expanded.
			foreach (TreeNodeAdv child in new List<TreeNodeAdv>(node.Nodes))
				if (child.IsExpandedOnce)
					ReloadNode(child);
		}

		/// <summary>
		/// Takes a removed node with its subtree out of selection, focus and editing.
		/// </summary>
		private void Detach(TreeNodeAdv node)
		{
			// The whole subtree is walked, because selected, current or edited nodes below the
			// removed one are gone too.
			node.Parent = null;
			List<TreeNodeAdv> subtree = new List<TreeNodeAdv> { node };
			CollectNodes(node, subtree);
			bool selectionChanged = false;
			foreach (TreeNodeAdv removed in subtree)
			{
				if (removed.IsSelectedInternal)
				{
					removed.IsSelectedInternal = false;
					_selection.Remove(removed);
					selectionChanged = true;
				}
				if (removed == _currentNode)
					_currentNode = null;
				if (removed == _selectionAnchor)
					_selectionAnchor = null;
				if (removed == _editingNode)
					HideEditor(false);
				if (removed == _hotInfo.Node)
					_hotInfo = NodeControlInfo.Empty;
			}
			// Raises one SelectionChanged for the whole subtree, subject to any selection batch.
			if (selectionChanged)
				OnSelectionChanged();
		}

		private int GetModelIndex(TreeNodeAdv parent, object tag)
		{
			// Finds the tag's position by scanning the model's children; -1 when it is absent.
			IEnumerable children = _model.GetChildren(GetPath(parent));
			if (children == null)
				return -1;
			int index = 0;
			foreach (object child in children)
			{
				if (Equals(child, tag))
					return index;
				index++;
			}
			return -1;
		}

		private void ModelNodesInserted(object sender, TreeModelEventArgs e)
		{
			TreeNodeAdv parent = FindNode(e.Path);
			if (parent == null)
				return;
			parent.IsLeaf = false;
			// Children are only inserted where the parent's children were already read, or under
			// the root; any other parent reads them on its first expand.
			if (parent.IsExpandedOnce || parent == _root)
			{
				for (int i = 0; i < e.Children.Length; i++)
				{
					object tag = e.Children[i];
					// Tags that are already present are skipped, so a repeated event does not add
					// a node twice.
					if (FindChild(parent, tag) != null)
						continue;
					int index = e.Indices != null && i < e.Indices.Length ? e.Indices[i] : GetModelIndex(parent, tag);
					// A missing or out-of-range index appends. Example: a parent with 2 nodes
					// given index 5 inserts at 2.
					if (index < 0 || index > parent.Nodes.Count)
						index = parent.Nodes.Count;
					TreeNodeAdv child = new TreeNodeAdv(this, tag);
					child.Parent = parent;
					parent.Nodes.Insert(index, child);
					child.IsLeaf = _model.IsLeaf(GetPath(child));
					if (!LoadOnDemand && !child.IsLeaf)
						ReadChildren(child);
				}
				parent.IsExpandedOnce = true;
			}
			FullUpdate();
		}

		private void ModelNodesRemoved(object sender, TreeModelEventArgs e)
		{
			TreeNodeAdv parent = FindNode(e.Path);
			if (parent == null)
				return;
			List<TreeNodeAdv> removed = new List<TreeNodeAdv>();
			// All nodes are collected before any is removed, so the indices, which refer to the
			// list before removal, do not shift under each other.
			if (e.Indices != null)
			{
				foreach (int index in e.Indices)
					if (index >= 0 && index < parent.Nodes.Count)
						removed.Add(parent.Nodes[index]);
			}
			else
			{
				foreach (object tag in e.Children)
				{
					TreeNodeAdv child = FindChild(parent, tag);
					if (child != null)
						removed.Add(child);
				}
			}
			foreach (TreeNodeAdv child in removed)
			{
				parent.Nodes.Remove(child);
				Detach(child);
			}
			FullUpdate();
		}

		private void ModelNodesChanged(object sender, TreeModelEventArgs e)
		{
			TreeNodeAdv parent = FindNode(e.Path);
			if (parent != null)
			{
				foreach (object tag in e.Children)
				{
					TreeNodeAdv child = FindChild(parent, tag);
					// Only nodes whose children have not been read yet get IsLeaf asked again.
					if (child != null && !child.IsExpandedOnce)
						child.IsLeaf = _model.IsLeaf(GetPath(child));
				}
			}
			FullUpdate();
		}

		private void ModelStructureChanged(object sender, TreePathEventArgs e)
		{
			TreeNodeAdv node = FindNode(e.Path);
			if (node == null)
				return;
			// The root and nodes already read are read again; unread nodes only have their leaf
			// state refreshed.
			if (node == _root || node.IsExpandedOnce)
				ReadChildren(node);
			else
				node.IsLeaf = _model.IsLeaf(GetPath(node));
			FullUpdate();
		}

		/// <summary>
		/// Expands (reading children the first time) or collapses node, with all its read
		/// descendants when all is set. The root stays expanded. A collapse that hides selected
		/// nodes selects the collapsed node instead.
		/// </summary>
		internal void SetExpanded(TreeNodeAdv node, bool value, bool all)
		{
			BeginUpdate();
			try
			{
				SetExpandedRecursive(node, value, all);
				if (!value && node != _root)
				{
					foreach (TreeNodeAdv selected in _selection)
					{
						// If any selected node lies inside the collapsed subtree, the whole
						// selection is replaced by the collapsed node. The break is needed because
						// SelectedNode changes _selection while it is being enumerated.
						if (IsDescendant(selected, node))
						{
							SelectedNode = node;
							break;
						}
					}
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		private void SetExpandedRecursive(TreeNodeAdv node, bool value, bool all)
		{
			if (value)
			{
				// Children are read on the first expand.
				if (!node.IsExpandedOnce)
					ReadChildren(node);
				node.IsExpandedInternal = true;
			}
			else if (node != _root)
			{
				node.IsExpandedInternal = false;
			}
			if (all)
				foreach (TreeNodeAdv child in new List<TreeNodeAdv>(node.Nodes))
					SetExpandedRecursive(child, value, true);
			// Only marks the rows dirty; the rebuild happens at SetExpanded's EndUpdate.
			_rowMapDirty = true;
		}

		private static bool IsDescendant(TreeNodeAdv node, TreeNodeAdv ancestor)
		{
			// Strict test: a node is not its own descendant.
			for (TreeNodeAdv parent = node.Parent; parent != null; parent = parent.Parent)
				if (parent == ancestor)
					return true;
			return false;
		}

		public void CollapseAll()
		{
			SetExpanded(_root, false, true);
		}

		#endregion

		#region Selection

		private void BeginSelectionUpdate()
		{
			_selectionUpdateCount++;
		}

		private void EndSelectionUpdate()
		{
			// The event fires only when the outermost batch ends and something changed in it.
			if (--_selectionUpdateCount == 0 && _selectionChanged)
			{
				_selectionChanged = false;
				OnSelectionChanged();
			}
		}

		public void ClearSelection()
		{
			// An empty selection raises no event. The current node and the anchor are kept.
			if (_selection.Count == 0)
				return;
			foreach (TreeNodeAdv node in _selection)
				node.IsSelectedInternal = false;
			_selection.Clear();
			OnSelectionChanged();
		}

		internal void SetCurrentNode(TreeNodeAdv node)
		{
			_currentNode = node;
			Invalidate();
		}

		/// <summary>
		/// Makes node the only selected node and the current one.
		/// </summary>
		internal void SelectOnly(TreeNodeAdv node)
		{
			BeginSelectionUpdate();
			try
			{
				// Iterates over a copy because RemoveFromSelection changes the list. The node
				// itself is skipped, so an already selected node is not removed and added again.
				foreach (TreeNodeAdv selected in _selection.ToArray())
					if (selected != node)
						RemoveFromSelection(selected);
				AddToSelectionInternal(node);
				_selectionAnchor = node;
				SetCurrentNode(node);
			}
			finally
			{
				EndSelectionUpdate();
			}
		}

		internal void AddToSelection(TreeNodeAdv node)
		{
			// In MultiSameParent mode, adding a node whose parent differs from the first selected
			// node's parent replaces the selection with that node.
			if (SelectionMode == TreeSelectionMode.Single
				|| (SelectionMode == TreeSelectionMode.MultiSameParent && _selection.Count > 0 && _selection[0].Parent != node.Parent))
				SelectOnly(node);
			else
				AddToSelectionInternal(node);
		}

		private void AddToSelectionInternal(TreeNodeAdv node)
		{
			if (node.IsSelectedInternal)
				return;
			node.IsSelectedInternal = true;
			_selection.Add(node);
			OnSelectionChanged();
		}

		internal void RemoveFromSelection(TreeNodeAdv node)
		{
			if (!node.IsSelectedInternal)
				return;
			node.IsSelectedInternal = false;
			_selection.Remove(node);
			OnSelectionChanged();
		}

		/// <summary>
		/// Selects the visible rows from the anchor to node (only siblings of the anchor in
		/// MultiSameParent mode).
		/// </summary>
		internal void SelectRange(TreeNodeAdv node)
		{
			// The range starts at the anchor, else the current node, else the node itself.
			TreeNodeAdv anchor = _selectionAnchor ?? _currentNode ?? node;
			int from = GetRowOf(anchor);
			int to = GetRowOf(node);
			// If either end is not in the visible rows, the press falls back to a plain selection.
			if (from < 0 || to < 0 || SelectionMode == TreeSelectionMode.Single)
			{
				SelectOnly(node);
				return;
			}
			BeginSelectionUpdate();
			try
			{
				foreach (TreeNodeAdv selected in _selection.ToArray())
					RemoveFromSelection(selected);
				// The range is inclusive in either direction. Example: anchor in row 5 and node in
				// row 2 select rows 2 to 5.
				for (int row = Math.Min(from, to); row <= Math.Max(from, to); row++)
				{
					TreeNodeAdv rowNode = _rowMap[row];
					if (SelectionMode != TreeSelectionMode.MultiSameParent || rowNode.Parent == anchor.Parent)
						AddToSelectionInternal(rowNode);
				}
				// The anchor is left as it is, so further Shift-presses extend from the same
				// start.
				SetCurrentNode(node);
			}
			finally
			{
				EndSelectionUpdate();
			}
		}

		#endregion

		#region Drawing helpers for node controls

		/// <summary>
		/// A context for drawing outside OnPaint; without a graphics one is made for the control,
		/// which the caller disposes.
		/// </summary>
		public DrawContext CreateContext(Graphics graphics)
		{
			DrawContext context = new DrawContext();
			context.Graphics = graphics ?? CreateGraphics();
			context.Font = Font;
			context.Enabled = Enabled;
			context.CurrentEditorOwner = _currentEditorOwner;
			return context;
		}

		private DrawContext CreateMeasureContext()
		{
			DrawContext context = new DrawContext();
			// Measures against the bitmap and never sets CurrentEditorOwner; callers dispose the
			// Graphics.
			context.Graphics = Graphics.FromImage(_measureBitmap);
			context.Font = Font;
			context.Enabled = Enabled;
			return context;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooks the model's events so the model no longer holds references to this tree.
				if (_model != null)
					UnbindModelEvents(_model);
				_toolTip?.Dispose();
				_measureBitmap.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
