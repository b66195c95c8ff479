/*
 * Shows a caller-owned list of palette entries to a TreeViewAdv as a flat tree, one row per
 * ColorPaletteData. The list is kept by reference, so entries added to or changed in it later are
 * seen by the next GetChildren call. The event raisers only pass on the change notices a caller
 * gives them.
 */
using System.Collections;
using System.Collections.Generic;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.Controls.UserControls.ColorPalette
{
    public class ColorPaletteModel : ITreeModel
    {
        private TreeViewAdv _treeView;
        private List<ColorPaletteData> _colorPalette;

        public ColorPaletteModel(TreeViewAdv treeView, List<ColorPaletteData> colorPalette)
        {
            _treeView = treeView;
            _colorPalette = colorPalette;
        }

        public TreeViewAdv TreeView
        {
            get { return _treeView; }
        }

        #region ITreeModel Members

        /// <summary>
        /// The path is ignored, and each call walks the list lazily in its current order.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            foreach (ColorPaletteData colorPaletteData in _colorPalette)
            {
                yield return colorPaletteData;
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            return _treeView != null;
        }

        /// <summary>
        /// Each raiser fires its event only when a handler is attached, with this model as sender.
        /// </summary>
        public event System.EventHandler<TreeModelEventArgs> NodesChanged;
        public void OnNodesChanged(TreeModelEventArgs args)
        {
            if (NodesChanged != null)
                NodesChanged(this, args);
        }

        public event System.EventHandler<TreeModelEventArgs> NodesInserted;
        public void OnNodesInserted(TreeModelEventArgs args)
        {
            if (NodesInserted != null)
                NodesInserted(this, args);
        }

        public event System.EventHandler<TreeModelEventArgs> NodesRemoved;
        public void OnNodesRemoved(TreeModelEventArgs args)
        {
            if (NodesRemoved != null)
                NodesRemoved(this, args);
        }

        public event System.EventHandler<TreePathEventArgs> StructureChanged;
        public void OnStructureChanged(TreeModelEventArgs args)
        {
            if (StructureChanged != null)
                StructureChanged(this, args);
        }
        #endregion
    }
}
