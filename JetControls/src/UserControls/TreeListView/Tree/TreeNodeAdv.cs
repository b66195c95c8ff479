using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// One node of a TreeViewAdv, holding a model object in Tag. Nodes are made by the tree when
	/// it reads the model; children are read on the first expand (or at once without
	/// LoadOnDemand).
	/// </summary>
	[ComVisible(false)]
	public class TreeNodeAdv
	{
		private readonly TreeViewAdv _tree;
		private readonly object _tag;
		private readonly List<TreeNodeAdv> _nodes = new List<TreeNodeAdv>();
		private readonly ReadOnlyCollection<TreeNodeAdv> _children;
		private bool _isExpanded;
		private bool _isSelected;

		internal TreeNodeAdv(TreeViewAdv tree, object tag)
		{
			_tree = tree;
			_tag = tag;
			_children = new ReadOnlyCollection<TreeNodeAdv>(_nodes);
			Row = -1;
		}

		public TreeViewAdv Tree
		{
			get { return _tree; }
		}

		public object Tag
		{
			get { return _tag; }
		}

		public TreeNodeAdv Parent { get; internal set; }

		public ReadOnlyCollection<TreeNodeAdv> Children
		{
			get { return _children; }
		}

		internal List<TreeNodeAdv> Nodes
		{
			get { return _nodes; }
		}

		public int Index
		{
			get { return Parent != null ? Parent._nodes.IndexOf(this) : -1; }
		}

		/// <summary>
		/// The root has level 0, its children level 1.
		/// </summary>
		public int Level
		{
			get { return Parent == null ? 0 : Parent.Level + 1; }
		}

		/// <summary>
		/// The visible row of the node, -1 when it is collapsed away or is the root.
		/// </summary>
		internal int Row { get; set; }

		/// <summary>
		/// What the model said about the node when it was read: a leaf gets no expander.
		/// </summary>
		public bool IsLeaf { get; internal set; }

		public bool IsExpandedOnce { get; internal set; }

		/// <summary>
		/// Set while the tree reads the children of this node.
		/// </summary>
		public bool IsExpandingNow { get; internal set; }

		public bool CanExpand
		{
			get { return _nodes.Count > 0 || (!IsExpandedOnce && !IsLeaf); }
		}

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (value)
					Expand();
				else
					Collapse();
			}
		}

		internal bool IsExpandedInternal
		{
			get { return _isExpanded; }
			set { _isExpanded = value; }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected == value)
					return;
				if (value)
					_tree.AddToSelection(this);
				else
					_tree.RemoveFromSelection(this);
			}
		}

		internal bool IsSelectedInternal
		{
			get { return _isSelected; }
			set { _isSelected = value; }
		}

		public TreeNodeAdv NextSiblingNode
		{
			get
			{
				if (Parent == null)
					return null;
				int index = Index;
				return index + 1 < Parent._nodes.Count ? Parent._nodes[index + 1] : null;
			}
		}

		public TreeNodeAdv PreviousSiblingNode
		{
			get
			{
				if (Parent == null)
					return null;
				int index = Index;
				return index > 0 ? Parent._nodes[index - 1] : null;
			}
		}

		/// <summary>
		/// The node in the next visible row.
		/// </summary>
		public TreeNodeAdv NextNode
		{
			get { return _tree.GetNodeInRow(_tree.GetRowOf(this) + 1); }
		}

		/// <summary>
		/// The node in the previous visible row.
		/// </summary>
		public TreeNodeAdv PrevoiusNode
		{
			get
			{
				int row = _tree.GetRowOf(this);
				return row > 0 ? _tree.GetNodeInRow(row - 1) : null;
			}
		}

		public void Expand()
		{
			_tree.SetExpanded(this, true, false);
		}

		public void ExpandAll()
		{
			_tree.SetExpanded(this, true, true);
		}

		public void Collapse()
		{
			_tree.SetExpanded(this, false, false);
		}

		public override string ToString()
		{
			return _tag != null ? _tag.ToString() : base.ToString();
		}
	}
}
