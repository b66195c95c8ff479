namespace Solnolia.Common.Components.ComponentModel
{
  using System.ComponentModel ;

  /// <summary>
  /// An object that supplies the value list of a PropertyJetTypeListAttribute property by name.
  /// </summary>
  public interface IJetTypeListConverterConformable
  {
    TypeConverter.StandardValuesCollection GetValuesCollection ( string strName ) ;
  }
}
