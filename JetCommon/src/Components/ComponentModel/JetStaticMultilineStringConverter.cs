/*
 * Type converter that passes incoming values through unchanged and displays only the first line of
 * a value.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Solnolia.Common.Contracts.Conversion;


namespace Solnolia.Common.Components.ComponentModel
{

  public class JetStaticMultilineStringConverter : TypeConverter
  {

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      return value;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      string sDisplayText = JVConvert.toString(value);

      // Cuts at the first CR or LF and appends an ellipsis, so "Line1\r\nLine2" displays as
      // "Line1..."; destinationType is not consulted.
      int nIndex = sDisplayText.IndexOfAny("\r\n".ToCharArray());
      if (nIndex > -1)
      {
        sDisplayText = sDisplayText.Substring(0, nIndex) + "...";
      }

      return sDisplayText;
    }

  }

}
