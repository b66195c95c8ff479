namespace Solnolia.Common.Components.CompilerUtils
{
  using System.Runtime.InteropServices ;

  /// <summary>
  /// COM interface of StxConformTokenString.
  /// </summary>
  [ComVisible ( true )]
  public interface IStxConformTokenString
  {
    string Build ( string unformatted ) ;
  }
}
