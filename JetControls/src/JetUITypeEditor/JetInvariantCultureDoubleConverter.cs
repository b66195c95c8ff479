using System;
using System.ComponentModel;
using System.Globalization;

namespace Solnolia.Controls.JetUITypeEditor
{
    /// <summary>
    /// Double converter that reads and writes with the invariant culture, so grid values do not
    /// depend on the machine's locale.
    /// </summary>
    public class JetInvariantCultureDoubleConverter : DoubleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, CultureInfo.InvariantCulture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, CultureInfo.InvariantCulture, value, destinationType);
        }
    }
}
