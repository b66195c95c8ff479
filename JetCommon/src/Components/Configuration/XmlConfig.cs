namespace Solnolia.Common.Components.Configuration
{
  using System ;
  using System.Diagnostics ;
  using System.IO ;
  using System.Text ;
  using System.Xml ;
  using System.Xml.Linq ;
  using System.Xml.Serialization ;
  using Contracts.Environment ;

  using Contracts.FileUtils ;

  /// <summary>
  /// Class for storing and loading *.ini like config files.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.Guid("025A71CC-4F78-41A0-8C95-82DE51FE1DFD")]
  public class XmlConfig : IXmlConfig
  {
    #region data

    /// <summary>
    /// XML config root element.
    /// </summary>
    private XElement XmlRoot { get; set; }

    /// <summary>
    /// XML config XML writer settings.
    /// </summary>
    private static XmlWriterSettings XmlWriterSettings { get; set; }

    /// <summary>
    /// XML config XML writer namespaces.
    /// </summary>
    private static XmlSerializerNamespaces XmlSerializerNamespaces { get; set; }

    #endregion

    #region static

    /// <summary>
    /// Static XML writer settings.
    /// </summary>
    static XmlConfig()
    {
      // Settings shared by file saves and string serialization: no XML declaration, so serialized
      // fragments can be parsed by XElement.Parse and nested under the root.
      XmlWriterSettings = new ()
      {
        OmitXmlDeclaration = true,
        Indent = true,
        NewLineChars = Environment.NewLine,
      } ;

      // An empty namespace entry suppresses the default xsi/xsd declarations on every serialized
      // element.
      XmlSerializerNamespaces = new (new [] { XmlQualifiedName.Empty }) ;
    }

    #endregion

    private static readonly object StaticSyncObj = new object () ;
    private static XmlConfig _dialogInstance ;

    /// <summary>
    /// If possible, an instance of <see cref="XmlConfig"/> is returned, otherwise the value of the static property is null.
    /// In case the XML configuration file does not yet exist, an empty file will be generated.
    /// </summary>
    public static XmlConfig Dialogs
    {
      get
      {
        // The lock makes concurrent first calls create a single instance per process.
        lock ( StaticSyncObj )
        {
          if ( _dialogInstance != null )
            return _dialogInstance ;

          // A failure while building the path or loading leaves the instance null, and the next
          // access tries again.
          try
          {
            _dialogInstance = new ( Path.Combine ( JVEnvironment.UserAppDataDirectory.FullName , "Dialogs.config" ) ) ;
          }
          catch ( Exception e )
          {
            Trace.WriteLine (e) ;
          }

          return _dialogInstance ;
        }
      }
    }

    /// <summary>
    /// Uses the same per-user file as Dialogs but creates a separate instance with its own
    /// in-memory tree.
    /// </summary>
    public XmlConfig ()
    {
      XmlFilePath = Path.Combine ( JVEnvironment.UserAppDataDirectory.FullName , "Dialogs.config" ) ;

      Load () ;
    }

    /// <summary>
    /// Creates a new XML config instance.
    /// </summary>
    /// <param name="configFileFullPath">Full file path of the config file to open or generate</param>
    private XmlConfig ( string configFileFullPath )
    {
      XmlFilePath = configFileFullPath ;

      Load () ;
    }

    /// <summary>
    /// Configuration xml file to load from.
    /// </summary>
    private string XmlFilePath { get ; set ; }

    /// <summary>
    /// Loads the XML from the setup file.
    /// </summary>
    private void Load ()
    {
      // A missing file is not an error; XmlRoot keeps its previous value and is replaced only when
      // the load succeeds.
      try
      {
        if ( File.Exists ( XmlFilePath ) )
          XmlRoot = XElement.Load ( XmlFilePath ) ;
      }
      catch ( Exception e )
      {
        Trace.WriteLine (e) ;
        Trace.WriteLine ("XmlConfig.Load: Create new Xml") ;
        // An unreadable or malformed file is discarded in memory; it is overwritten on the next
        // Save.
        XmlRoot = null ;
      }

      // Guarantees XmlRoot is never null after Load, which GetElement and Save rely on.
      if ( XmlRoot == null )
        XmlRoot = new ("StorableTypes") ; // the configs xml
    }

    /// <summary>
    /// Reloads the ini file settings to ensure that all sets are accounted for..
    /// </summary>
    public void Reload ()
    {
      Load () ;
    }

    /// <summary>
    /// Saves the ini file settings.
    /// </summary>
    public void Save ()
    {
      // A write-protected file is skipped silently, so in-memory changes are lost without notice.
      if ( JetFileUtils.IsFileWriteProtected ( XmlFilePath , true , false ) )
        return ;

      using ( XmlWriter writer = XmlWriter.Create ( XmlFilePath , XmlWriterSettings ) )
        XmlRoot.Save ( writer ) ;
    }

    /// <summary>
    /// Reset is generating a new empty configuration file
    /// </summary>
    public void Reset ()
    {
      // After deletion the file no longer exists, so the in-memory tree is dropped and Load
      // creates an empty one.
      if ( File.Exists ( XmlFilePath ) )
        File.Delete ( XmlFilePath ) ;

      XmlRoot = null ;

      Load () ;
    }

    /// <summary>
    /// Gets the specified <paramref name="xmlElementName"/> sub XML element.
    /// In case of erroraneous data, a new element object will be returned.
    /// </summary>
    /// <param name="xmlElementName">XML element name</param>
    /// <returns>An XML element (never null)</returns>
    private XElement GetElement ( string xmlElementName )
    {
      if ( string.IsNullOrWhiteSpace ( xmlElementName ) )
        throw new NullReferenceException ( "XmlElementName" ) ;

      // Only the first child with this name is used; duplicates stay in the file untouched.
      var element = XmlRoot.Element ( xmlElementName ) ;

      if ( element == null )
      {
        // Missing sections are created on read as well, so a Deserialize call adds an empty
        // section that a later Save writes out.
        element = new (xmlElementName) ;

        XmlRoot.Add ( element ) ;
      }

      return element ;
    }

    #region deserialize

    /// <summary>
    /// Deserializes an element of with the specified type/name <paramref name="xmlElementName"/>.
    /// </summary>
    /// <typeparam name="TObjectType">Type of object to deserialize</typeparam>
    /// <param name="xmlElementName">XML element name</param>
    /// <returns>deserialized object, on error null</returns>
    public TObjectType Deserialize<TObjectType> ( string xmlElementName )
    {
      // Objects are keyed by the serializer's root element name, so two types with the same root
      // name share one slot.
      var mapping = new XmlReflectionImporter ().ImportTypeMapping ( typeof( TObjectType ) ) ;
      var element = GetElement ( xmlElementName ).Element ( XName.Get ( mapping.ElementName , mapping.Namespace ?? "" ) ) ;

      if ( element != null )
        return XmlDeserialize<TObjectType> ( element + "" ) ;

      return default ;
    }

    #endregion

    #region serialize

    /// <summary>
    /// Serializes the specified object as an XML element, then
    /// replaces the current sub XML element value with the generated value.
    /// </summary>
    /// <param name="xmlElementName">XML element name</param>
    /// <param name="obj">Object to serialize</param>
    public void Serialize ( string xmlElementName , object obj )
    {
      // Throws on a null obj because the serialized text is parsed before any check.
      var element = GetElement ( xmlElementName ).Element ( XElement.Parse ( XmlSerialize ( obj ) ).Name ) ;

      if ( element == null )
        GetElement ( xmlElementName ).Add ( XElement.Parse ( XmlSerialize ( obj ) ) ) ;
      else
        element.ReplaceWith ( XElement.Parse ( XmlSerialize ( obj ) ) ) ;
    }

    #endregion

    #region static functions

    /// <summary>
    /// Serializes an object to xml.
    /// </summary>
    public static string XmlSerialize ( object obj )
    {
      if ( obj == null )
        return null ;

      StringBuilder sb = new StringBuilder () ;

      // Disposing the writer flushes it into the builder before the string is read.
      using ( var writer = XmlWriter.Create ( sb , XmlWriterSettings ) )
        new XmlSerializer ( obj.GetType () ).Serialize ( writer , obj , XmlSerializerNamespaces ) ;

      return sb.ToString () ;
    }

    /// <summary>
    /// Deserializes an xml into an object of type T
    /// </summary>
    public static TObjectType XmlDeserialize < TObjectType > ( string elementData )
    {
      // Null or whitespace data yields the type default rather than an exception.
      if ( string.IsNullOrWhiteSpace ( elementData ) )
        return default ;

      return ( TObjectType )new XmlSerializer ( typeof( TObjectType ) ).Deserialize ( new StringReader ( elementData ) ) ;
    }

    #endregion
  }
}
