namespace Solnolia.Common.Components.CompilerUtils
{
  #region using

  using System ;
  using System.Collections.Generic ;
  using System.Runtime.InteropServices ;

  #endregion

  /// <summary>
  /// Converter, converting any string to an STX conform token string.
  /// </summary>
  [ComVisible ( true )]
  [Guid ( "421B2CAC-8A74-4820-8B22-607508ABBB50" )]
  [ClassInterface ( ClassInterfaceType.None )]
  public class StxConformTokenString : IStxConformTokenString
  {
    private static readonly Dictionary < string , string > ReplaceCharByString = new Dictionary < string , string >
    {
      { "ä" , "ae" },  { "ö" , "oe" },  { "ü" , "ue" }
      ,
      { "Ä" , "Ae" },  { "Ö" , "Oe" },  { "Ü" , "Ue" }
      ,
      { "ß" , "ss" }
    } ;

    /// <summary>
    /// True only when Build changes nothing, e.g. "Motor_1" passes and "1Motor" does not.
    /// </summary>
    public static bool IsStxConform ( string test )
    {
      Build ( test , out string result ) ;

      return test == result ;
    }

    /// <summary>
    /// Method converts a string to an STX conform token
    /// </summary>
    /// <param name="unformatted">unformatted string (i.e. with leading special characters or numbers, umlaute</param>
    /// <param name="stxConform">Formatted string (i.e. "string" or "String"</param>
    public static void Build ( string unformatted , out string stxConform )
    {
      // Only spaces are trimmed; tabs survive and are turned into underscores later. An empty or
      // all-space input becomes a single underscore.
      stxConform = unformatted.Trim ( ' ' ) ;
      if ( stxConform.Length == 0 )
      {
        stxConform = "_" ;
        return ;
      }

      char c = stxConform [ 0 ] ;
      var sarray = stxConform.ToCharArray () ;

      bool isValid ;
      if ( c == '_' )
        isValid = true ;
      else if ( c >= 'A' && c <= 'Z' )
        isValid = true ;
      else if ( c >= 'a' && c <= 'z' )
        isValid = true ;
      else
        isValid = false ;

      if ( ! isValid )
      {
        if ( c >= '0' && c <= '9' )
        {
          // A leading digit is kept and prefixed, e.g. "3Axis" becomes "_3Axis".
          stxConform = "_" + stxConform ;
          sarray = stxConform.ToCharArray () ;
        }
        else
        {
          sarray [ 0 ] = '_' ;
          if ( ! ReplaceCharByString.ContainsKey ( c.ToString () ) )
            stxConform = new string ( sarray ) ;
        }
      }

      // Replacement rebuilds sarray from the string, so it must run before the per-character pass.
      // A leading umlaut is replaced here rather than underscored, e.g. "Ärger" becomes "Aerger",
      // while "#Ärger" becomes "_Aerger".
      foreach ( var item in ReplaceCharByString )
        if ( stxConform.IndexOf ( item.Key , StringComparison.Ordinal ) != -1 )
        {
          stxConform = stxConform.Replace ( item.Key , item.Value ) ;
          sarray = stxConform.ToCharArray () ;
        }

      // Starts at 1 because the first character was handled above; the digit check is allowed only
      // from here on.
      for ( int i = 1 ; i < sarray.Length ; i++ )
      {
        char c1 = sarray [ i ] ;

        bool valid ;
        if ( c1 == '_' )
          valid = true ;
        else if ( c1 >= 'A' && c1 <= 'Z' )
          valid = true ;
        else if ( c1 >= 'a' && c1 <= 'z' )
          valid = true ;
        else if ( c1 >= '0' && c1 <= '9' )
          valid = true ;
        else
          valid = false ;

        if ( ! valid )
          sarray [ i ] = '_' ;
      }

      stxConform = new string ( sarray ) ;
    }

    /// <summary>
    /// Method converts a string to an STX conform token
    /// </summary>
    /// <param name="unformatted">unformatted string (i.e. with leading special characters or numbers, umlaute</param>
    /// <returns>Formatted string (i.e. "string" or "String"</returns>
    public string Build ( string unformatted )
    {
      Build ( unformatted , out string stxConformTokenString ) ;

      return stxConformTokenString ;
    }
  }
}
