using System;
using System.ComponentModel;
using System.Globalization;
using Solnolia.Common.Contracts.Extensions;

// Its callers import this namespace of JetCommon (next to JetTypeListConverter); only Solnolia.JVWorkspaceModel uses it.
namespace Solnolia.Common.Components.ComponentModel
{
    /// <summary>
    /// Shows an enum value in the property grid by its description.
    /// </summary>
    public class JetEnumTypeConverter : EnumConverter
    {
        public JetEnumTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
                return value.ToDescription();

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
