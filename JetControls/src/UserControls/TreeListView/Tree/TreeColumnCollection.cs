/*
 * Holds the columns of one tree and keeps each column's Owner pointing at this collection while it
 * is a member. Every insert, remove, replace or clear, and every change a column reports, ends in
 * the tree's OnColumnsChanged. Null columns are rejected.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// The columns of one tree; any change of a column redraws the tree.
	/// </summary>
	[ComVisible(false)]
	public class TreeColumnCollection : Collection<TreeColumn>
	{
		private readonly TreeViewAdv _treeView;

		public TreeColumnCollection(TreeViewAdv treeView)
		{
			_treeView = treeView;
		}

		protected override void InsertItem(int index, TreeColumn item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			base.InsertItem(index, item);
			// Owner is set only after the base insert succeeds.
			item.Owner = this;
			OnColumnChanged();
		}

		protected override void RemoveItem(int index)
		{
			// Owner is cleared before removal. Moving a column by Remove and then Insert notifies
			// the tree twice.
			this[index].Owner = null;
			base.RemoveItem(index);
			OnColumnChanged();
		}

		protected override void SetItem(int index, TreeColumn item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			// The replaced column is detached so its later changes no longer reach this tree.
			this[index].Owner = null;
			base.SetItem(index, item);
			item.Owner = this;
			OnColumnChanged();
		}

		protected override void ClearItems()
		{
			foreach (TreeColumn column in this)
				column.Owner = null;
			base.ClearItems();
			OnColumnChanged();
		}

		internal void OnColumnChanged()
		{
			_treeView.OnColumnsChanged();
		}
	}
}
