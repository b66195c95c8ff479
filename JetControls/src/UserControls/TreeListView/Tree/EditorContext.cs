using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// The editor being placed: its node, owner and the cell it covers (client coordinates).
	/// </summary>
	[ComVisible(false)]
	public struct EditorContext
	{
		public TreeNodeAdv CurrentNode { get; set; }

		public Control Editor { get; set; }

		public EditableControl Owner { get; set; }

		public Rectangle Bounds { get; set; }

		public DrawContext DrawContext { get; set; }
	}
}
