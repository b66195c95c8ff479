/*
 * Registers the grid view under the name JVGridView and creates a JVGridView for a grid control
 * whenever that registrator is asked for a view.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;

namespace Solnolia.Controls.DevExpressExtensions.XtraGrid.Registrator
{
    public class JVGridInfoRegistrator : GridInfoRegistrator
    {
        public override string ViewName => nameof(JVGridView);

        public override BaseView CreateView(GridControl grid)
        {
            return new JVGridView(grid);
        }
    }
}
