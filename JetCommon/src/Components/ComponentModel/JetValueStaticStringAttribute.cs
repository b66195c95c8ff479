namespace Solnolia.Common.Components.ComponentModel
{
  using System ;

  /// <summary>
  /// Attribute holding a known static string value
  /// </summary>
  public class JetValueStaticStringAttribute : Attribute
  {
    /// <summary>
    /// Known static string such as ResXML.RESOURCE_NULL_UNDEFINED
    /// </summary>
    public string ValueStaticString { get ; set ; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="valueStaticString">static string</param>
    public JetValueStaticStringAttribute ( string valueStaticString ) { ValueStaticString = valueStaticString ; }
  }
}
