using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// A click on a column header, with any mouse button.
	/// </summary>
	[ComVisible(false)]
	public class TreeColumnClickedEventArgs : EventArgs
	{
		public TreeColumn Column { get; private set; }

		public MouseEventArgs MouseArgs { get; private set; }

		public TreeColumnClickedEventArgs(TreeColumn column, MouseEventArgs mouseArgs)
		{
			Column = column;
			MouseArgs = mouseArgs;
		}
	}
}
