/*
 * Holds a column's header text, width limits, visibility, alignment and sort state. Each visible
 * change goes to the owning TreeColumnCollection, which tells the tree to redraw. Width stays
 * within MinColumnWidth and, when set, MaxColumnWidth. SortOrder changes notify the owner first
 * and then raise SortOrderChanged, where the owner is expected to sort.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// A column of the tree. Node controls name their column in ParentColumn; a hidden column hides
	/// its controls.
	/// </summary>
	[ComVisible(false), ToolboxItem(false), DesignTimeVisible(false)]
	public class TreeColumn : Component
	{
		private string _header = string.Empty;
		private int _width = 50;
		private int _minColumnWidth;
		private int _maxColumnWidth;
		private bool _isVisible = true;
		private SortOrder _sortOrder = SortOrder.None;
		private HorizontalAlignment _textAlign = HorizontalAlignment.Left;

		/// <summary>
		/// Set and cleared by TreeColumnCollection; null while the column belongs to no collection,
		/// which makes OnChanged a no-op.
		/// </summary>
		internal TreeColumnCollection Owner { get; set; }

		[Localizable(true)]
		public string Header
		{
			get { return _header; }
			// Null is stored as an empty string.
			set { _header = value ?? string.Empty; OnChanged(); }
		}

		[Localizable(true)]
		public string TooltipText { get; set; }

		[DefaultValue(50), Localizable(true)]
		public int Width
		{
			get { return _width; }
			set
			{
				// A MaxColumnWidth of 0 means there is no upper limit. With min 20 and max 100,
				// setting 150 gives 100 and setting 10 gives 20. When the clamped width matches
				// the current one, nothing is notified.
				int width = Math.Max(value, Math.Max(_minColumnWidth, 0));
				if (_maxColumnWidth > 0)
					width = Math.Min(width, _maxColumnWidth);
				if (_width == width)
					return;
				_width = width;
				OnChanged();
			}
		}

		[DefaultValue(0)]
		public int MinColumnWidth
		{
			get { return _minColumnWidth; }
			// Re-applies the current width, so a new minimum or maximum takes effect at once.
			set { _minColumnWidth = Math.Max(value, 0); Width = _width; }
		}

		[DefaultValue(0)]
		public int MaxColumnWidth
		{
			get { return _maxColumnWidth; }
			set { _maxColumnWidth = Math.Max(value, 0); Width = _width; }
		}

		[DefaultValue(true)]
		public bool IsVisible
		{
			get { return _isVisible; }
			set { _isVisible = value; OnChanged(); }
		}

		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set { _textAlign = value; OnChanged(); }
		}

		/// <summary>
		/// When true, a left click on the header turns the sort order Ascending -> Descending ->
		/// Ascending; the owner sorts in SortOrderChanged.
		/// </summary>
		[DefaultValue(false)]
		public bool Sortable { get; set; }

		[DefaultValue(SortOrder.None)]
		public SortOrder SortOrder
		{
			get { return _sortOrder; }
			set
			{
				// Setting the same order does nothing. A change redraws first and then raises
				// SortOrderChanged.
				if (_sortOrder == value)
					return;
				_sortOrder = value;
				OnChanged();
				SortOrderChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler SortOrderChanged;

		private void OnChanged()
		{
			Owner?.OnColumnChanged();
		}

		public override string ToString()
		{
			return string.IsNullOrEmpty(Header) ? GetType().Name : Header;
		}
	}
}
