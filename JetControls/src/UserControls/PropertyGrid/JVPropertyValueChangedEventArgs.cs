/*
 * Carries the descriptor of a changed property along with its new and previous values, all fixed
 * by the constructor and read-only afterwards.
 */
using System;
using System.ComponentModel;

namespace Solnolia.Controls.UserControls.PropertyGrid
{
    public class JVPropertyValueChangedEventArgs : EventArgs 
    {
        public PropertyDescriptor PropertyDescriptor { get; private set; }
		public object Value { get; private set; }
        public object OldValue { get; private set; }

		public JVPropertyValueChangedEventArgs(PropertyDescriptor descriptor, object value, object oldValue)
		{
            PropertyDescriptor = descriptor;
            Value = value;
			OldValue = oldValue;
		}
	}
}
