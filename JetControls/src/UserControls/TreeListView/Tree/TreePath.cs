using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// The model objects from the top of the tree down to one node. The root's tag, when the tree
	/// has one, is the first element.
	/// </summary>
	[ComVisible(false)]
	public class TreePath
	{
		public static readonly TreePath Empty = new TreePath();

		private readonly object[] _path;

		public object[] FullPath
		{
			get { return _path; }
		}

		public object FirstNode
		{
			get { return _path.Length > 0 ? _path[0] : null; }
		}

		public object LastNode
		{
			get { return _path.Length > 0 ? _path[_path.Length - 1] : null; }
		}

		public TreePath()
		{
			_path = new object[0];
		}

		public TreePath(object[] path)
		{
			_path = path ?? new object[0];
		}

		public bool IsEmpty()
		{
			return _path.Length == 0;
		}
	}
}
