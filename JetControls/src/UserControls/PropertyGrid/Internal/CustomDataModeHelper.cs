/*
 * Data-mode helper that keeps the base property-grid behaviour except that IsBound always returns
 * false, whatever data source it was given.
 */
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Data;

namespace Solnolia.Controls.UserControls.PropertyGrid.Internal
{
    internal class CustomDataModeHelper : PGridDataModeHelper
    {
        public CustomDataModeHelper(PGridDataManager dataManager, object[] dataSource, PropertyGridControl propertyGrid)
            : base(dataManager, dataSource, propertyGrid)
        {
        }

        public override bool IsBound
        {
            get { return false; }
        }
    }
}
