/*
 * COM callers get four configuration operations here: reload, save, reset, and serializing an
 * object under a given XML element name.
 */
namespace Solnolia.Common.Components.Configuration
{
  /// <summary>
  /// COM interface of XmlConfig.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public interface IXmlConfig
  {
    void Reload () ;

    void Save () ;

    void Reset () ;

    void Serialize ( string xmlElementName , object obj ) ;
  }
}
