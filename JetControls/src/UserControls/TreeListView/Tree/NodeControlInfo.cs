using System.Drawing;
using System.Runtime.InteropServices;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// The node and node control at a point; Bounds are in tree coordinates.
	/// </summary>
	[ComVisible(false)]
	public struct NodeControlInfo
	{
		public static readonly NodeControlInfo Empty = new NodeControlInfo(null, Rectangle.Empty, null);

		public NodeControl Control { get; private set; }

		public Rectangle Bounds { get; private set; }

		public TreeNodeAdv Node { get; private set; }

		public NodeControlInfo(NodeControl control, Rectangle bounds, TreeNodeAdv node)
			: this()
		{
			Control = control;
			Bounds = bounds;
			Node = node;
		}
	}
}
