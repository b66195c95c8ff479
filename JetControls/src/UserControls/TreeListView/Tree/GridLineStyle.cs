/*
 * Flags enum whose HorizontalAndVertical value is the bitwise OR 1 | 2 = 3.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	[ComVisible(false), Flags()]
	public enum GridLineStyle
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		HorizontalAndVertical = Horizontal | Vertical,
	}
}
