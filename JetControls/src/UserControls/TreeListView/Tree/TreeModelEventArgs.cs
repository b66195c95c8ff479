using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Children of the node at Path that were inserted, removed or changed. Indices may be null;
	/// the tree then finds the children by the objects themselves.
	/// </summary>
	[ComVisible(false)]
	public class TreeModelEventArgs : TreePathEventArgs
	{
		private readonly object[] _children;
		private readonly int[] _indices;

		public object[] Children
		{
			get { return _children; }
		}

		public int[] Indices
		{
			get { return _indices; }
		}

		public TreeModelEventArgs(TreePath parent, object[] children)
			: this(parent, null, children)
		{
		}

		public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
			: base(parent)
		{
			_children = children ?? new object[0];
			_indices = indices;
		}
	}
}
