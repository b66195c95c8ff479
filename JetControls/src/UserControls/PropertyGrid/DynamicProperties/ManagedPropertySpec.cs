/*
 * Adds a reflected PropertyInfo and an associated data object to a PropertySpec.
 */
using System.Reflection;

namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties
{
    public class ManagedPropertySpec : PropertySpec
    {
        public PropertyInfo Property { get; set; }
        public object DataObject { get; set; }
    }
}
