using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Solnolia.Common.Contracts.Extensions;

namespace Solnolia.Common.Components.ComponentModel.Conversion
{
    /// <summary>
    /// Enum converter for the property grid that shows each member by its DisplayValue (or
    /// DisplayName) text and reads that text back; members sharing a value are listed once.
    /// </summary>
    public class EnumDisplayValueConverter : EnumConverter
    {
        public EnumDisplayValueConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && EnumType.IsInstanceOfType(value))
            {
                return value.ToDisplayName();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text != null)
            {
                return EnumType.CreateDefaultFieldValueFromDisplayName(text) ?? base.ConvertFrom(context, culture, value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Enum.GetValues(EnumType).Cast<object>().Distinct().ToArray());
        }
    }
}
