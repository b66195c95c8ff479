namespace Solnolia.Common.Components.ComponentModel
{
  using System ;
  using System.ComponentModel ;
  using System.Globalization ;

  using Common.DataTypes.Resources ;

  /// <summary>
  /// TypeConverter
  /// This type converter is used to convert the resource id
  /// of a resource string object to a or within a stx string
  /// conform representation.
  /// Usage: <c>[TypeConverter(typeof(JetResourceIdConverter))]</c>
  /// </summary>
  public class JetResourceIdConverter : TypeConverter
  {
    /// <summary>
    /// Read-only in a property grid; edits are never converted back.
    /// </summary>
    public override bool CanConvertFrom ( ITypeDescriptorContext context , Type sourceType )
    {
      return false ;
    }

    /// <summary>
    /// TypeConvert to String.
    /// This converter removes the namespace prefix from the string
    /// returned to the PropertyGrid.
    /// </summary>
    public override object ConvertTo ( ITypeDescriptorContext context , CultureInfo culture , object value , Type destinationType )
    {
      return GetResourceIdWithoutNamespace ( value as string ) ;
    }

    /// <summary>
    /// GetResourceIdWithoutNamespace
    /// </summary>
    private string GetResourceIdWithoutNamespace ( string value )
    {
      if ( ! string.IsNullOrEmpty ( value ) )
      {
        // "::" separates namespace and id, e.g. "Ns::Id" gives "Id". With three or more parts only
        // the second is returned.
        var res = value.Split ( new[] { "::" } , StringSplitOptions.RemoveEmptyEntries ) ;

        if ( res.Length >= 2 )
          return res [ 1 ] ;
      }

      // Empty values and ids without "::" both show as the null resource.
      return ResXML.RESOURCE_NULL_NONE ; // default should be a null resource
    }
  }
}
