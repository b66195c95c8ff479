using System;

namespace Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties
{
    /// <summary>
    /// Event data for a PropertySpec change. Property is fixed at construction, but Value has a
    /// setter, so any handler can overwrite the value carried by the event.
    /// </summary>
    public class PropertySpecEventArgs : EventArgs
    {
        /// <summary>
        /// The PropertySpec associated with the event.
        /// </summary>
        PropertySpec property;

        /// <summary>
        /// Value of the property.
        /// </summary>
        object val;

        /// <summary>
        /// Initializes a new instance of the PropertySpecEventArgs class.
        /// </summary>
        /// <param name="property">The PropertySpec associated with the event.</param>
        /// <param name="val">Value of the property.</param>
        public PropertySpecEventArgs(PropertySpec property, object val)
        {
            this.property = property;
            this.val = val;
        }

        /// <summary>
        /// Gets the PropertySpec associated with the event.
        /// </summary>
        public PropertySpec Property
        {
            get { return property; }
        }

        /// <summary>
        /// Gets/Sets the Value of the Property.
        /// </summary>
        public object Value
        {
            get { return val; }
            set { val = value; }
        }
    }
}
