using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// A mouse event on a node. Location is in client coordinates; ViewLocation and ControlBounds
	/// are in tree coordinates (not scrolled, below the column header), where row n starts at
	/// n * RowHeight.
	/// </summary>
	[ComVisible(false)]
	public class TreeNodeAdvMouseEventArgs : MouseEventArgs
	{
		public TreeNodeAdv Node { get; internal set; }

		public NodeControl Control { get; internal set; }

		public Point ViewLocation { get; internal set; }

		public Rectangle ControlBounds { get; internal set; }

		public Keys ModifierKeys { get; internal set; }

		public bool Handled { get; set; }

		/// <summary>
		/// True when the node was already the only selected node before the button went down.
		/// </summary>
		internal bool NodeWasSelected { get; set; }

		public TreeNodeAdvMouseEventArgs(MouseEventArgs args)
			: base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
		{
		}
	}
}
