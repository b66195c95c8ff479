/*
 * Sets each visited vertical grid row's expanded state from a PropertyGridInitialExpandedAttribute
 * declared on the runtime type of that row's value.
 */
using Solnolia.Common.Components.ComponentModel;
using DevExpress.XtraVerticalGrid.Rows;

namespace Solnolia.Controls.DevExpressExtensions.XtraVerticalGrid
{
    /// <summary>
    /// This class implements special Rowoperation, which expands attributes that have the PropertyGridInitialExpandedAttribute.
    /// </summary>
    public class ExpandItemWithInitialExpandedAttribute : RowOperation
    {        
        public override void Execute(BaseRow row)
        {
            if (row.Properties.Value == null)
                return;

            // Inherit is false, so only attributes declared directly on the value's type count,
            // and the first match decides Expanded.
            var initialAttributes = row.Properties.Value.GetType().GetCustomAttributes(typeof(PropertyGridInitialExpandedAttribute), false);
            if (initialAttributes.Length > 0 && initialAttributes[0] is PropertyGridInitialExpandedAttribute)
            {
                row.Expanded = (initialAttributes[0] as PropertyGridInitialExpandedAttribute).InitialExpanded;
            }
        }

        public override bool NeedsFullIteration => false;
    }    
}
