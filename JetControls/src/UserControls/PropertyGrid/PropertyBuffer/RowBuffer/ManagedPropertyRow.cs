/*
 * Marks a row as a managed property bound to a reflected property and a data object; such a row
 * sends no native change event.
 */
using System;
using System.Reflection;

namespace Solnolia.Controls.UserControls.PropertyGrid.PropertyBuffer.RowBuffer
{
    public class ManagedPropertyRow : Row
    {
        public ManagedPropertyRow()
        {
            // This type sends the row to CreateManagedPropertyType in PropertyTableBuilder.AddRow.
            Type = PropertyType.ManagedPropery;
            SendNativeChangeEvent = false;
        }

        public Type ConverterType { get; set; }
        public PropertyInfo Property { get; set; }
        public object DataObject { get; set; }
    }
}
