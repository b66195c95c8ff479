/*
 * Maps double and int property values to editor text in which the type's extreme value appears as
 * an empty string. The extreme is chosen by a JetCustomAttribute of "MinDouble", "MaxDouble",
 * "MinInt" or "MaxInt". ConvertFrom turns text back into numbers, filling empty text with that
 * extreme, and also formats raw numbers. ConvertTo formats or casts, and both directions use
 * IsEmptyStringValue for the sentinel check.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;
  using System.ComponentModel ;
  using System.Globalization ;

  using Contracts.Conversion ;

  public class JetMinMaxDoubleConverter : TypeConverter
  {
    public override bool CanConvertFrom ( ITypeDescriptorContext context , Type sourceType )
    {
      if ( sourceType == typeof ( string ) || sourceType == typeof ( double ) || sourceType == typeof ( int ) )
        return true ;

      return base.CanConvertFrom ( context , sourceType ) ;
    }

    public override object ConvertFrom ( ITypeDescriptorContext context , CultureInfo culture , object value )
    {
      if ( value != null )
      {
        if ( value is string && context?.PropertyDescriptor != null )
        {
          var customAttribute =
            ( JetCustomAttribute )context.PropertyDescriptor.Attributes[ typeof ( JetCustomAttribute ) ] ;
          if ( customAttribute != null )
          {
            // Empty text becomes the attribute's extreme; for example, "" under "MaxInt" gives
            // int.MaxValue. Other attribute values, and properties without one, fall through, and
            // text then reaches the base converter.
            if ( customAttribute.Value == "MinDouble" )
              return string.IsNullOrEmpty ( value.ToString () ) ? double.MinValue : JVConvert.toDouble ( value ) ;
            else if ( customAttribute.Value == "MaxDouble" )
              return string.IsNullOrEmpty ( value.ToString () ) ? double.MaxValue : JVConvert.toDouble ( value ) ;
            else if ( customAttribute.Value == "MinInt" )
              return string.IsNullOrEmpty ( value.ToString () ) ? int.MinValue : JVConvert.toInt ( value ) ;
            else if ( customAttribute.Value == "MaxInt" )
              return string.IsNullOrEmpty ( value.ToString () ) ? int.MaxValue : JVConvert.toInt ( value ) ;
          }
        }

        if ( value is double )
        {
          if ( IsEmptyStringValue ( context , value ) )
            return string.Empty ;

          // Ten fixed decimals are trimmed of trailing zeros and then of a trailing separator, so
          // 2.5 gives "2.5" and 3 gives "3". A trailing ',' is trimmed too because the current
          // culture may use it as the separator.
          string retValStr = $"{( double )value:f10}" ;
          retValStr = retValStr.TrimEnd ( '0' ).TrimEnd ( '.' ).TrimEnd ( ',' ) ;

          return retValStr ;
        }

        if ( value is int )
        {
          if ( IsEmptyStringValue ( context , value ) )
            return string.Empty ;
          // Ints are written with the invariant culture, unlike the double branch, which uses the
          // current culture.
          return JVConvert.toInt ( value ).ToString ( CultureInfo.InvariantCulture ) ;
        }
      }

      return base.ConvertFrom ( context , culture , value ) ;
    }

    public override bool CanConvertTo ( ITypeDescriptorContext context , Type destinationType )
    {
      if ( destinationType == typeof ( string ) || destinationType == typeof ( double ) || destinationType == typeof ( int ) )
        return true ;

      return base.CanConvertTo ( context , destinationType ) ;
    }

    public override object ConvertTo ( ITypeDescriptorContext context , CultureInfo culture , object value , Type destinationType )
    {
      // Converted before the null checks, so every branch below uses the same double, and the int
      // result is also derived from it.
      double dValue = JVConvert.toDouble ( value ) ;
      if ( destinationType == typeof ( string ) && value != null )
      {
        if ( IsEmptyStringValue ( context , value ) )
          return string.Empty ;

        string retValStr = $"{dValue:f10}" ;
        retValStr = retValStr.TrimEnd ( '0' ).TrimEnd ( '.' ).TrimEnd ( ',' ) ;

        return retValStr ;
      }
      else if ( destinationType == typeof ( double ) && value != null )
      {
        return dValue ;
      }
      else if ( destinationType == typeof ( int ) && value != null )
      {
        return JVConvert.toInt ( dValue ) ;
      }

      return base.ConvertTo ( context , culture , value , destinationType ) ;
    }

    protected bool IsEmptyStringValue ( ITypeDescriptorContext context , object value )
    {
      if ( value == null )
        return false ;

      // Empty text counts as the empty sentinel whatever the attribute says.
      if ( value is string && string.IsNullOrEmpty ( value.ToString () ) ) // empty string returns NULL value
        return true ;

      if ( value is double || value is int || value is string )
      {
        if ( context?.PropertyDescriptor != null )
        {
          var customAttribute =
            ( JetCustomAttribute )context.PropertyDescriptor.Attributes[ typeof ( JetCustomAttribute ) ] ;
          if ( customAttribute != null )
          {
            // The double comparisons against double.Epsilon amount to exact equality with the
            // extreme, while ints compare directly. For example, 2147483647 under "MaxInt" is
            // shown as empty text.
            if ( customAttribute.Value == "MinDouble" )
              return Math.Abs ( JVConvert.toDouble ( value ) - double.MinValue ) < double.Epsilon ;
            else if ( customAttribute.Value == "MaxDouble" )
              return Math.Abs ( JVConvert.toDouble ( value ) - double.MaxValue ) < double.Epsilon ;
            else if ( customAttribute.Value == "MinInt" )
              return JVConvert.toInt ( value ) == int.MinValue ;
            else if ( customAttribute.Value == "MaxInt" )
              return JVConvert.toInt ( value ) == int.MaxValue ;
          }
        }
      }

      // Values of other types, and properties without a matching attribute, are never treated as
      // empty.
      return false ;
    }
  }
}
