using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Where a drag would drop: on, before or after Node. Node is null over empty space.
	/// </summary>
	[ComVisible(false)]
	public struct DropPosition
	{
		public TreeNodeAdv Node { get; set; }

		public NodePosition Position { get; set; }
	}
}
