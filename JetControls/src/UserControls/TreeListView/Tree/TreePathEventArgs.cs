using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Names the node, by its path, whose children the model changed.
	/// </summary>
	[ComVisible(false)]
	public class TreePathEventArgs : EventArgs
	{
		private readonly TreePath _path;

		public TreePath Path
		{
			get { return _path; }
		}

		public TreePathEventArgs(TreePath path)
		{
			_path = path ?? TreePath.Empty;
		}
	}
}
