/*
 * Supplies default folder and leaf icons for nodes whose bound value gives no image. It chooses
 * among them by whether the node is a leaf and whether it is expanded.
 */
#region

using System.Drawing;
using System.Runtime.InteropServices;

#endregion

namespace Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls
{
    [ComVisible(false)]
    public class NodeStateIcon : NodeIcon
    {
        #region Fields

        private Image _leaf;
        private Image _opened;
        private Image _closed;

        #endregion

        #region Constructor

        public NodeStateIcon()
        {
            _leaf = MakeTransparent(Resources.Resources.Leaf);
            _opened = MakeTransparent(Resources.Resources.Folder);
            _closed = MakeTransparent(Resources.Resources.FolderClosed);
        }

        private static Image MakeTransparent(Bitmap bitmap)
        {
            // Uses the colour of the top-left pixel as the transparent colour, changing the given
            // bitmap itself.
            bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
            return bitmap;
        }

        #endregion

        protected override Image GetIcon(TreeNodeAdv node)
        {
            // A bound image always wins; an expandable but collapsed node gets the closed folder.
            Image img = base.GetIcon(node);
            if (img != null)
                return img;
            else if (node.IsLeaf)
                return _leaf;
            else if (node.CanExpand && node.IsExpanded)
                return _opened;
            else
                return _closed;
        }
    }
}
