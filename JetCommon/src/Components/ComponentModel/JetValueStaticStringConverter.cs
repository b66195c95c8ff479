/*
 * Type converter that replaces a property's value with a fixed label in both directions. The label
 * comes from the property's JetValueStaticStringAttribute, or is "<Edit...>" when there is none.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Solnolia.Common.Components.ComponentModel
{
  public class JetValueStaticStringConverter : TypeConverter
  {

    /// <summary>
    /// The default label is used without a context or when the property has no
    /// JetValueStaticStringAttribute.
    /// </summary>
    private string GetValueStaticString(ITypeDescriptorContext context)
    {
      if (context?.PropertyDescriptor != null)
      {
        JetValueStaticStringAttribute attribute = context.PropertyDescriptor.Attributes[typeof(JetValueStaticStringAttribute)] as JetValueStaticStringAttribute;
        if (attribute != null)
        {
          return attribute.ValueStaticString;
        }
      }

      return "<Edit...>";
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // The incoming value is ignored here too, so converting from any input also yields the label
      // and not the value.
      return GetValueStaticString(context);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      return GetValueStaticString(context);
    }

  }

}
