/*
 * Lays out rows that all share one height, so that row n starts at n * PreferredRowHeight, and
 * turns client points and page sizes into row numbers using the tree's header height, first
 * visible row and row count. No per-row measurement is kept, so ClearCache has nothing to clear.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Every row is RowHeight high; row n lies at n * RowHeight in tree coordinates.
	/// </summary>
	[ComVisible(false)]
	internal class FixedRowHeightLayout : IRowLayout
	{
		private readonly TreeViewAdv _treeView;

		public FixedRowHeightLayout(TreeViewAdv treeView, int rowHeight)
		{
			_treeView = treeView;
			PreferredRowHeight = rowHeight;
		}

		public int PreferredRowHeight { get; set; }

		public int PageRowCount
		{
			get
			{
				// Only the part below the column header holds rows. The division counts whole rows
				// only, and PreferredRowHeight must be positive. Example: display height 220,
				// header 20 and row height 18 give 200 / 18 = 11 rows.
				int height = _treeView.DisplayRectangle.Height - _treeView.ColumnHeaderHeight;
				return Math.Max(height / PreferredRowHeight, 0);
			}
		}

		public int CurrentPageSize
		{
			// Near the end of the list the page is shorter. With 11 rows per page, 50 rows and
			// first visible row 45, the page holds 5 rows.
			get { return Math.Max(Math.Min(PageRowCount, _treeView.RowCount - _treeView.FirstVisibleRow), 0); }
		}

		public Rectangle GetRowBounds(int rowNo)
		{
			// X and width are left at 0 here; TreeViewAdv.GetRowBounds fills in the width.
			return new Rectangle(0, rowNo * PreferredRowHeight, 0, PreferredRowHeight);
		}

		public int GetRowAt(Point point)
		{
			// Turns client y into an offset inside the row area. Example: y 65 with header 20
			// gives 45, so 45 / 18 = 2, and with first visible row 10 the result is row 12.
			int y = point.Y - _treeView.ColumnHeaderHeight;
			if (y < 0)
				return -1;
			int row = _treeView.FirstVisibleRow + y / PreferredRowHeight;
			return row < _treeView.RowCount ? row : -1;
		}

		public int GetFirstRow(int lastPageRow)
		{
			// Finds the first row of a page that ends at lastPageRow. A page of at least one row
			// is assumed even when nothing fits. Example: last row 30 with 11 rows per page gives
			// 20.
			return Math.Max(lastPageRow - Math.Max(PageRowCount, 1) + 1, 0);
		}

		public void ClearCache()
		{
		}
	}
}
