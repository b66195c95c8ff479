/*
 * Bridges hotkey values between strings, integer key codes and Hotkey objects for property
 * editing. The platform comes from a JetPlatformAttribute on the edited property. ConvertFrom
 * checks text or codes against that platform and normalizes them through a new Hotkey. ConvertTo
 * unpacks a Hotkey or, when the attribute is present, maps codes to names and back through the
 * platform template.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;
  using System.ComponentModel ;

  using Common.DataTypes.JetViewSystem ;

  using Common.JetViewSystem.Platforms ;

  using Contracts.Conversion ;
  using Contracts.Enum ;

  public class HotkeyConverter : TypeConverter
  {
    public override bool CanConvertFrom ( ITypeDescriptorContext context , Type sourceType )
    {
      if ( sourceType == typeof ( string ) )
        return true ;

      if ( sourceType == typeof ( int ) )
        return true ;

      if ( sourceType == typeof ( Hotkey ) )
        return true ;

      return base.CanConvertFrom ( context , sourceType ) ;
    }

    public override object ConvertFrom ( ITypeDescriptorContext context , System.Globalization.CultureInfo culture , object value )
    {
      // Without a context, a property descriptor or a JetPlatformAttribute, the platform stays
      // Undefined and validation runs against that value.
      var platform = PlatformType.Undefined ;

      var pDesc = context?.PropertyDescriptor ;
      var platformAttr = ( JetPlatformAttribute )pDesc?.Attributes[ typeof ( JetPlatformAttribute ) ] ;
      if ( platformAttr != null )
        platform = platformAttr.Platform ;

      if ( value.GetType () == typeof ( string ) )
      {
        var str = value.ToString ().Trim () ;
        // Empty text and "none" in any letter case skip the name check. The result is the Hotkey's
        // normalized Name string, not the Hotkey itself. Any other text that fails the check
        // throws a plain Exception.
        if ( str == "" || str.ToLower () == "none" || JVPlatformTemplate.IsValidHotkeyName ( platform , str ) )
          return new Hotkey ( str , platform ).Name ;
        else
          throw new Exception ( "Invalid hotkey" ) ;
      }

      if ( value.GetType () == typeof ( int ) )
      {
        // Zero skips the key-code check, and the result is the Hotkey's Value, so an int comes
        // back as an int.
        if ( JVConvert.toInt ( value ) == 0 || JVPlatformTemplate.IsValidKeyCode ( platform , JVConvert.toInt ( value ) ) )
          return new Hotkey ( JVConvert.toInt ( value ) , platform ).Value ;
        else
          throw new Exception ( "Invalid hotkey" ) ;
      }

      if ( value.GetType () == typeof ( Hotkey ) )
        return ( value as Hotkey )?.Name ;

      return base.ConvertFrom ( context , culture , value ) ;
    }

    public override bool CanConvertTo ( ITypeDescriptorContext context , Type destinationType )
    {
      if ( destinationType == typeof ( string ) )
        return true ;

      if ( destinationType == typeof ( int ) )
        return true ;

      if ( destinationType == typeof ( Hotkey ) )
        return true ;

      return base.CanConvertTo ( context , destinationType ) ;
    }

    public override object ConvertTo ( ITypeDescriptorContext context , System.Globalization.CultureInfo culture , object value , Type destinationType )
    {
      if ( value == null )
        return null ;

      // A Hotkey is answered directly for string and int. For any other destination it is returned
      // unchanged and never reaches the base converter.
      if ( value is Hotkey hotkey )
        return destinationType switch
        {
          Type stringType when stringType == typeof ( string ) => hotkey.Name ,
          Type intType when intType == typeof ( int ) => hotkey.Value ,
          _ => value ,
        } ;

      var pDesc = context?.PropertyDescriptor ;
      var platformAttr = ( JetPlatformAttribute )pDesc?.Attributes[ typeof ( JetPlatformAttribute ) ] ;

      // Raw ints and strings are translated only when the property names a platform; otherwise
      // they go to the base converter.
      if ( platformAttr != null )
      {
        if ( destinationType == typeof ( string ) && value.GetType () == typeof ( int ) )
          return JVPlatformTemplate.FromKeyCodeToName ( platformAttr.Platform , JVConvert.toInt ( value ) ) ;

        if ( destinationType == typeof ( int ) && value.GetType () == typeof ( string ) )
          return JVPlatformTemplate.FromNameToKeyCode ( platformAttr.Platform , JVConvert.toString ( value ) ) ;
      }

      return base.ConvertTo ( context , culture , value , destinationType ) ;
    }
  }

  /// <summary>
  /// Attribute assigning a platform to a property
  /// </summary>
  [AttributeUsage ( AttributeTargets.Property )]
  public class JetPlatformAttribute : Attribute
  {
    /// <summary>
    /// Platform fixed at construction and read by HotkeyConverter in both conversion directions.
    /// </summary>
    private PlatformType _Platform ;

    public PlatformType Platform => _Platform ;

    public JetPlatformAttribute ( PlatformType platform )
    {
      _Platform = platform ;
    }
  }
}
