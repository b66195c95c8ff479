/*
 * Data source contract for TreeViewAdv. Children and leaf status are requested per TreePath, and
 * four events signal node changes, insertions, removals and structure changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	[ComVisible(false)]
	public interface ITreeModel
	{
		IEnumerable GetChildren(TreePath treePath);

		bool IsLeaf(TreePath treePath);

		TreeViewAdv TreeView { get; }

		event EventHandler<TreeModelEventArgs> NodesChanged;

		event EventHandler<TreeModelEventArgs> NodesInserted;

		event EventHandler<TreeModelEventArgs> NodesRemoved;

		event EventHandler<TreePathEventArgs> StructureChanged;
	}
}
