using System.Drawing;
using System.Runtime.InteropServices;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// What a node control needs to draw itself: the graphics, the font, its cell and how the row
	/// is selected.
	/// </summary>
	[ComVisible(false)]
	public struct DrawContext
	{
		public Graphics Graphics { get; set; }

		public Font Font { get; set; }

		public Rectangle Bounds { get; set; }

		public bool Enabled { get; set; }

		public DrawSelectionMode DrawSelection { get; set; }

		public bool DrawFocus { get; set; }

		public EditableControl CurrentEditorOwner { get; set; }
	}
}
