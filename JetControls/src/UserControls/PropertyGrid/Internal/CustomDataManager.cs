/*
 * Replaces the grid's data-mode helper with one that reports the grid as unbound, and otherwise
 * keeps the base manager's behaviour.
 */
using DevExpress.XtraVerticalGrid.Data;

namespace Solnolia.Controls.UserControls.PropertyGrid.Internal
{
    using DevExpress.XtraVerticalGrid;

    public class CustomDataManager : PGridDataManager
    {
        private readonly PropertyGridControl _propertyGrid;

        public CustomDataManager(PropertyGridControl propertyGrid)
            : base(propertyGrid)
        {
            _propertyGrid = propertyGrid;
        }

        protected override DataModeHelper CreateDataModeHelper(object dataSource)
        {
            // The cast assumes the data source is an object array, so any other non-null source
            // throws InvalidCastException.
            return new CustomDataModeHelper(this, (object[])dataSource, _propertyGrid);
        }
    }
}
