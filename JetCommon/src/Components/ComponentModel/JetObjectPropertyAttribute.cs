namespace Solnolia.Common.Components.ComponentModel
{
  using System ;

  /// <summary>
  /// Attribute marking a property with its object property kind
  /// </summary>
  public class JetObjectPropertyAttribute : Attribute
  {
    private ObjectProperties _objectProperty ;

    /// <summary>
    /// The kind JetFontConverter uses to pick which part of the font string a property supplies.
    /// </summary>
    public ObjectProperties eObjectProperties => _objectProperty ;

    /// <summary>
    /// Sets attribute value to "ObjectProperty"
    /// </summary>
    /// <param name="objectProperty">Object property kind</param>
    public JetObjectPropertyAttribute ( ObjectProperties objectProperty )
    {
      _objectProperty = objectProperty ;
    }
  }
}
