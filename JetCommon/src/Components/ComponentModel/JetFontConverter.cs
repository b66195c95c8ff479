/*
 * Builds the display string of a font property from its face name and the sibling properties in
 * the same category of the edited object. ConvertFrom passes values through unchanged. ConvertTo
 * turns the value into text and delegates to DoConvert. DoConvert walks the instance's custom
 * property descriptors and appends size, color and style parts according to each one's
 * JetObjectPropertyAttribute kind.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;
  using System.ComponentModel ;
  using System.Globalization ;

  using Contracts.Color ;
  using Contracts.Conversion ;

  public class JetFontConverter : TypeConverter
  {
    public override bool CanConvertFrom ( ITypeDescriptorContext context , Type sourceType )
    {
      if ( sourceType == typeof ( string ) )
        return true ;

      return base.CanConvertFrom ( context , sourceType ) ;
    }

    public override object ConvertFrom ( ITypeDescriptorContext context , CultureInfo culture , object value )
    {
      return value ;
    }

    public override bool CanConvertTo ( ITypeDescriptorContext context , Type destinationType )
    {
      if ( destinationType == typeof ( string ) )
        return true ;

      return base.CanConvertTo ( context , destinationType ) ;
    }

    public override object ConvertTo ( ITypeDescriptorContext context , CultureInfo culture , object value ,
      Type destinationType )
    {
      return DoConvert ( context , JVConvert.toString ( value ) ) ;
    }

    public static string DoConvert ( ITypeDescriptorContext context , string sValue )
    {
      // Without a property descriptor there is no category to match, so the text is returned as
      // given.
      if ( context?.PropertyDescriptor == null )
        return sValue ;

      int hasLineBreak = sValue.IndexOf ( ';' ) ;

      // Only the face name before the first ';' is kept, so a built string such as "Arial; 12pt;
      // bold" shrinks to "Arial" before parts are appended again. A ';' at index 0 keeps the whole
      // text.
      if ( hasLineBreak > 0 )
        sValue = sValue.Substring ( 0 , hasLineBreak ) ;

      var sFontString = sValue ;
      string sCategory = context.PropertyDescriptor.Category ;

      ICustomTypeDescriptor customTypeDescriptor = context.Instance as ICustomTypeDescriptor ;
      // An instance without custom descriptors yields a fixed default string, and the face name is
      // dropped.
      if ( customTypeDescriptor == null )
        return "Arial; 10pt; RGB(0,0,0)" ;

      PropertyDescriptorCollection propertyDescriptors = customTypeDescriptor.GetProperties ( null ) ;

      // Parts appear in the order the descriptors are returned; for example, face "Arial", size 12
      // and bold true give "Arial; 12pt; bold".
      foreach ( PropertyDescriptor propertyDescriptor in propertyDescriptors )
      {
        var objectPropertyAttribute =
          ( JetObjectPropertyAttribute )propertyDescriptor.Attributes
            [ typeof ( JetObjectPropertyAttribute ) ] ;
        if ( objectPropertyAttribute != null && propertyDescriptor.Category == sCategory )
          switch ( objectPropertyAttribute.eObjectProperties )
          {
            case ObjectProperties.FONT_POINTSIZE:
              sFontString += string.Format ( "; {0}pt" , Convert.ToDouble ( propertyDescriptor.GetValue ( customTypeDescriptor ) ) ) ;
              break ;
            case ObjectProperties.FONT_COLOR:
              // A color value that is not a JetColor falls back to black.
              if ( propertyDescriptor.GetValue ( customTypeDescriptor ) is JetColor jetColor )
                sFontString += string.Format ( "; {0}" , jetColor ) ;
              else
                sFontString += "; RGB(0,0,0)" ;
              break ;
            case ObjectProperties.FONT_BOLD:
              if ( Convert.ToBoolean ( propertyDescriptor.GetValue ( customTypeDescriptor ) ) )
                sFontString += "; bold" ;
              break ;
            case ObjectProperties.FONT_UNDERLINE:
              if ( Convert.ToBoolean ( propertyDescriptor.GetValue ( customTypeDescriptor ) ) )
                sFontString += "; underline" ;
              break ;
            case ObjectProperties.FONT_ITALIC:
              if ( Convert.ToBoolean ( propertyDescriptor.GetValue ( customTypeDescriptor ) ) )
                sFontString += "; italic" ;
              break ;
            case ObjectProperties.FONT_CROSSEDOUT:
              if ( Convert.ToBoolean ( propertyDescriptor.GetValue ( customTypeDescriptor ) ) )
                sFontString += "; strikeout" ;
              break ;
          }
      }

      return sFontString ;
    }
  }
}
