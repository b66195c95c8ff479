/*
 * Internal contract that maps row numbers to bounds and points back to rows, with page counts and
 * a clearable cache.
 */
using System.Runtime.InteropServices;
using System.Drawing;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	[ComVisible(false)]
	internal interface IRowLayout
	{
		int PreferredRowHeight
		{
			get;
			set;
		}

		int PageRowCount
		{
			get;
		}

		int CurrentPageSize
		{
			get;
		}

		Rectangle GetRowBounds(int rowNo);
		int GetRowAt(Point point);

		int GetFirstRow(int lastPageRow);

		void ClearCache();
	}
}
