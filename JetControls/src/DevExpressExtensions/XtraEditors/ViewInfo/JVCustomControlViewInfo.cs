/*
 * Gives the custom repository item a height-adaptable view info: the height is zero for other item
 * types, the minimum editor height when no control type is set, and otherwise the height of the
 * item's drawing control.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;

namespace Solnolia.Controls.DevExpressExtensions.XtraEditors.ViewInfo
{
    class JVCustomControlViewInfo : BaseEditViewInfo, IHeightAdaptable
    {
        public JVCustomControlViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        int IHeightAdaptable.CalcHeight(GraphicsCache cache, int width)
        {
            var repositoryItem = Item as JVCustomRepositoryItem;
            if (repositoryItem == null) return 0;
            return repositoryItem.ControlType == null 
                ? CalcMinHeight(cache.Graphics) : repositoryItem.DrawControl.Height;
        }
    }
}
