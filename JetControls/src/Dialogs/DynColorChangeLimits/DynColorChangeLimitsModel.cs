/*
 * Presents a DynColorChangeLimitList as a flat tree model. GetChildren returns every row whatever
 * path is passed, and every non-null path is a leaf, so no row expands. The constructor parses the
 * limit string and pads it with empty rows, and ToString hands back the list's own serialisation.
 * Only NodesChanged is ever raised, through OnNodesChanged.
 */
using Solnolia.Controls.UserControls.TreeListView.Tree;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solnolia.Controls.Dialogs.DynColorChangeLimits
{
    internal class DynColorChangeLimitsModel : ITreeModel
    {
        private readonly DynColorChangeLimitList _dynColorChangeDataList;
        private readonly TreeViewAdv _tree;

        public DynColorChangeLimitsModel(string limits, TreeViewAdv tree)
        {
            _tree = tree;
            _dynColorChangeDataList = DynColorChangeLimitList.Parse(limits);

            // With three parsed limits, three empty rows are added; a list that already has six or
            // more rows gets none.
            for (var i = _dynColorChangeDataList.Count; i < 6; i++)
            {
                var e = new DynColorChangeLimit();
                _dynColorChangeDataList.Add(e);
            }
        }

        public override string ToString()
        {
            return _dynColorChangeDataList.ToString();
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            foreach (DynColorChangeLimit item in _dynColorChangeDataList)
            {
                yield return item;
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            if (treePath == null) return false;

            return true;
        }

        public TreeViewAdv TreeView => _tree;

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public void OnNodesChanged(TreeModelEventArgs args)
        {
            NodesChanged?.Invoke(this, args);
        }

        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;
    }
}
