/*
 * Resolves a project's tag database files through the workspace project item and answers lookups
 * against them: it merges items per namespace, finds the file or hardware item whose namespace
 * starts a dotted link, fetches a single item by link, and formats an item's register address as
 * text. Nearly every lookup starts from GetTagDbFiles, which yields null when no project matches
 * the guid. Link matching appends a trailing dot to the link and does a case-insensitive ordinal
 * prefix test against the namespace plus a dot, so the first file in list order wins. Items found
 * by GetTagDBItem are stored in a static dictionary shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;


using Solnolia.Common.Components;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.Workspace;

namespace Solnolia.Common.JetViewSystem.TagDbFile
{
  public class TagDBHelper
  {
    static bool _useItemCaching;
    /// <summary>
    /// Keyed by "projectGuid|link" and filled by GetTagDBItem on each successful lookup; stays null
    /// until the first hit and is cleared and dropped when UseItemCaching is set to false.
    /// </summary>
    static Dictionary<string, IStxBaseItem> _dictItemCache;

    /// <summary>
    /// Returns whatever list the project item provides, or null when no project matches the guid;
    /// callers here treat null and an empty list alike.
    /// </summary>
    public static List<ITagDBFile> GetTagDbFiles( Guid guidProject )
    {
      var project = JVWorkspaceItemDelegates.GetJVProjectItem( guidProject );
      if ( null == project )
      {
        return ( null );
      }

      return ( project.GetTagDBFiles() );
    }

    /// <summary>
    /// Returns null when the project has no files, but an empty dictionary when every file is
    /// skipped for not existing on disk, lacking a namespace or failing to deliver its items.
    /// </summary>
    public static Dictionary<string, Dictionary<string, IStxBaseItem>> GetProjectTagDbItems( Guid guidProject )
    {
      List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );

      if ( null == tagDbFiles || tagDbFiles.Count <= 0 )
      {
        return ( null );
      }

      //No need to synchronize. Existing files are not changed
      var dict = new Dictionary<string, Dictionary<string, IStxBaseItem>>( tagDbFiles.Count );

      foreach ( var file in tagDbFiles )
      {
        if ( null == file || !file.FileExists )
        {
          continue;
        }

        string nameSpace = file.JetSymProjectNamespace;
        if ( string.IsNullOrEmpty( nameSpace ) )
        {
          continue;
        }

        Dictionary<string, IStxBaseItem> dictItem;
        if ( !file.GetTagDBFileItemsDict( out dictItem ) )
        {
          continue;
        }

        Dictionary<string, IStxBaseItem> dictExisting;
        if ( !dict.TryGetValue( nameSpace, out dictExisting ) )
        {
          // The dictionary returned by the first file of a namespace is stored as is, so the items
          // of later files with the same namespace are added into that same object.
          dict.Add( nameSpace, dictItem );
          continue;
        }

        //namespace must be unique. In case of namespace duplicates, only add does not exist items
        foreach ( var item in dictItem )
        {
          if ( !dictExisting.ContainsKey( item.Key ) )
          {
            dictExisting.Add( item.Key, item.Value );
          }
        }
      }

      return ( dict );
    }

    public static IJVTagDBHardwareItem GetTagDbHardware( Guid guidProject, string sNamespace )
    {
      List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );

      if ( null == tagDbFiles )
      {
        return ( null );
      }

      // sNamespace must not be null. The added dot stops partial-name matches: "Project.X." does
      // not start with "Proj.", so namespace "Proj" does not match it, while "Proj.X." does.
      if ( !sNamespace.EndsWith( "." ) )
      {
        sNamespace += ".";
      }

      // Each element is cast to TagDBFile by the foreach, so an ITagDBFile of another class throws
      // InvalidCastException here.
      foreach ( TagDBFile file in tagDbFiles )
      {
        if ( null == file || !file.FileExists )
        {
          continue;
        }
        string sProjNamespace = JVConvert.toString( file.JetSymProjectNamespace );
        if ( sNamespace.IndexOf( ( sProjNamespace + "." ), StringComparison.OrdinalIgnoreCase ) == 0 )
        {
          return ( file.JVTagDBHardwareItem );
        }
      }

      return ( null );
    }

    /// <summary>
    /// Yields the fixed text "Wrong configuration" rather than null when the project is not found;
    /// otherwise the project item decides the text.
    /// </summary>
    public static string GetTagDbHardwareDisplayText( Guid guidProject, string jetSymNamespace )
    {
      var project = JVWorkspaceItemDelegates.GetJVProjectItem( guidProject );
      if ( null == project )
      {
        return "Wrong configuration";
      }

      return ( project.GetTagDbHardwareDisplayText( jetSymNamespace ) );
    }

    /// <summary>
    /// Yields Guid.Empty when the project is not found.
    /// </summary>
    public static Guid GetTagDbHardwareGuid( Guid guidProject, string jetSymNamespace )
    {
      var project = JVWorkspaceItemDelegates.GetJVProjectItem( guidProject );
      if ( null == project )
      {
        return Guid.Empty;
      }

      return ( project.GetTagDbHardwareGuid( jetSymNamespace ) );
    }

    /// <summary>
    /// Same prefix match as GetTagDbHardware, but returns the matching file itself; null when there
    /// are no files or none matches.
    /// </summary>
    protected static TagDBFile GetTagDBFile( Guid guidProject, string sTagDBLink )
    {
      List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );

      if ( null == tagDbFiles || tagDbFiles.Count < 1 )
        return ( null );

      if ( !sTagDBLink.EndsWith( "." ) )
      {
        sTagDBLink += ".";
      }

      foreach ( TagDBFile file in tagDbFiles )
      {
        if ( null == file || !file.FileExists )
          continue;

        string sProjNamespace = JVConvert.toString( file.JetSymProjectNamespace );
        if ( sTagDBLink.IndexOf( ( sProjNamespace + "." ), StringComparison.OrdinalIgnoreCase ) == 0 )
        {
          return ( file );
        }
      }

      return ( null );
    }

    public static bool UseItemCaching
    {
      get
      {
        return false;
      }
      // Turning caching off clears and discards the shared cache; turning it on only records the
      // flag.
      set
      {
        _useItemCaching = value;
        if ( !_useItemCaching )
        {
          if ( null != _dictItemCache )
          {
            _dictItemCache.Clear();
            _dictItemCache = null;
          }
        }
      }
    }

    public static IStxBaseItem GetTagDBItem( Guid guidProject, string sTagDBLink )
    {
      if ( UseItemCaching && ( _dictItemCache != null ) )
      {
        var key = guidProject.ToString() + "|" + sTagDBLink;
        IStxBaseItem result;
        if ( _dictItemCache.TryGetValue( key, out result ) )
        {
          return ( result );
        }
      }

      // GetTagDBFile appends its dot to its own copy of the string, so sTagDBLink here is still
      // the caller's link.
      var tagDbFile = GetTagDBFile( guidProject, sTagDBLink );
      if ( null == tagDbFile || !tagDbFile.FileExists )
      {
        return ( null );
      }

      // The link starts with the namespace, which GetTagDBFile's prefix match guarantees; a bare
      // namespace has no item key. The rest after the dot is the item key, e.g. "Proj.Motor.Speed"
      // with namespace "Proj" gives "Motor.Speed".
      if ( sTagDBLink.Length <= tagDbFile.JetSymProjectNamespace.Length )
      {
        return ( null );
      }
      var sName = sTagDBLink.Substring( tagDbFile.JetSymProjectNamespace.Length + 1 );
      Dictionary<string, IStxBaseItem> dictItem;
      IStxBaseItem item;
      // A failed item-dictionary load, a missing key and a null entry all end in the same null
      // result.
      if ( tagDbFile.GetTagDBFileItemsDict( out dictItem ) && dictItem.TryGetValue( sName, out item ) && ( null != item ) )
      {
        if ( null == _dictItemCache )
        {
          _dictItemCache = new Dictionary<string, IStxBaseItem>();
        }

        string key = guidProject.ToString() + "|" + sTagDBLink;
        // The indexer replaces an entry already stored under the same key instead of throwing.
        _dictItemCache[ key ] = item;

        return ( item );
      }
      return ( null );
    }

    /// <summary>
    /// Returns "" for null. The first matching type test decides the text, so branch order matters
    /// if one of these types derives from another. Example: a bool item at register 100 with bit 3
    /// gives "bool at 100.3".
    /// </summary>
    public static string GetItemAddressString( StxBaseItem stxBaseItem )
    {
      if ( null == stxBaseItem )
      {
        return ( "" );
      }

      int iAddress = GetItemAddress( stxBaseItem );

      //AccessType is not relevant for bit -1 detection
      int iBitNo = GetBitNumber( stxBaseItem );

      if ( stxBaseItem is StxBitItem )
      {
        // iBitNo is above -1 only when this item is also a StxBoolItem, since GetBitNumber reads
        // bits from that type alone.
        return ( iBitNo > -1 ? "regbit at " + iAddress + "." + iBitNo : "regbit at " + iAddress );
      }
      if ( stxBaseItem is StxFlagItem )
      {
        return "flag at " + iAddress;
      }
      if ( stxBaseItem is StxInputItem )
      {
        return "input at " + iAddress;
      }
      if ( stxBaseItem is StxOutputItem )
      {
        return "output at " + iAddress;
      }
      if ( stxBaseItem is StxBoolItem )
      {
        return ( iBitNo > -1 ? "bool at " + iAddress + "." + iBitNo : "bool at " + iAddress );
      }
      if ( stxBaseItem is StxIntItem )
      {
        return "int at " + iAddress;
      }
      if ( stxBaseItem is StxInt16Item )
      {
        return "int at " + iAddress;
      }
      if ( stxBaseItem is StxFloatItem )
      {
        return "float at " + iAddress;
      }
      if ( stxBaseItem is StxStringItem )
      {
        return "string at " + iAddress + ", length=" + ( stxBaseItem as StxStringItem ).Size.ToString( CultureInfo.InvariantCulture );
      }
      if ( stxBaseItem is StxArrayItem )
      {
        return "array at " + iAddress;
      }
      if ( stxBaseItem is StxStructItem )
      {
        return "struct at " + iAddress;
      }
      if ( stxBaseItem is StxObjectItem )
      {
        return "object at " + iAddress;
      }
      if ( stxBaseItem is StxBitsList )
      {
        return "bits at " + iAddress;
      }

      // Any other item type falls back to the bare address, formatted with invariant culture.
      return ( iAddress.ToString( CultureInfo.InvariantCulture ) );
    }

    /// <summary>
    /// Returns -1 for null. Starts from AbsoluteRegisterAddress; for variable-type items the file's
    /// memory item converts the memory address, and because address is passed as an out argument,
    /// the converted value always replaces it.
    /// </summary>
    public static int GetItemAddress( StxBaseItem stxBaseItem )
    {
      if ( null == stxBaseItem )
      {
        return ( -1 );
      }

      int address = stxBaseItem.AbsoluteRegisterAddress;

      //handle variable items
      if ( stxBaseItem.StxAccessType == StxAccessType.TypeVariable )
      {
        var tagDbFile = stxBaseItem.TagDBFile;
        var stxMemoryItem = tagDbFile.StxMemoryItem;
        if ( null != stxMemoryItem )
        {
          stxMemoryItem.CalcAbsoluteMemoryToRegisterAddress( stxBaseItem, out address );
        }
      }

      return ( address );
    }

    /// <summary>
    /// -1 means no bit number: it is returned for null and for any item that is not a StxBoolItem.
    /// </summary>
    public static int GetBitNumber( StxBaseItem stxBaseItem )
    {
      if ( null == stxBaseItem )
      {
        return ( -1 );
      }

      var boolItem = stxBaseItem as StxBoolItem;
      if ( null == boolItem )
      {
        return ( -1 );
      }

      return ( boolItem.RegisterBit );
    }

    /// <summary>
    /// Returns null when there are no files but an empty list when no file has a hardware item;
    /// unlike the namespace lookups, files are not checked for existence on disk.
    /// </summary>
    public static List<IJVTagDBHardwareItem> GetTagDbHardwareList( Guid guidProject )
    {
      List<IJVTagDBHardwareItem> list = new List<IJVTagDBHardwareItem>();

      List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );
      if ( null == tagDbFiles || tagDbFiles.Count < 1 )
        return ( null );

      foreach ( ITagDBFile file in tagDbFiles )
      {
        if ( null == file || null == file.JVTagDBHardwareItem )
          continue;

        list.Add( file.JVTagDBHardwareItem );
      }

      return ( list );
    }

    /// <summary>
    /// Unlike the other link lookups, this one does not check FileExists and skips only files
    /// without a namespace. Any exception, such as from a null link, is written to the trace, and
    /// the method then returns an empty string.
    /// </summary>
    public static string GetProjectNamespaceFromTagDBLink( Guid guidProject, string tagDBLink )
    {
      try
      {
        List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );
        if ( null == tagDbFiles || tagDbFiles.Count < 1 )
          return ( String.Empty );

        if ( !tagDBLink.EndsWith( "." ) )
        {
          tagDBLink += ".";
        }

        foreach ( TagDBFile file in tagDbFiles )
        {
          if ( null == file || null == file.JetSymProjectNamespace )
          {
            continue;
          }

          if ( tagDBLink.IndexOf( ( file.JetSymProjectNamespace + "." ), StringComparison.OrdinalIgnoreCase ) == 0 )
          {
            return ( file.JetSymProjectNamespace );
          }
        }
      }
      catch ( Exception e )
      {
        System.Diagnostics.Trace.WriteLine( e.ToString() );
      }

      return ( String.Empty );
    }

    /// <summary>
    /// True as soon as the project lists any tag database file, whether or not it exists on disk.
    /// </summary>
    public static bool HasJDEFile( Guid guidProject )
    {
      List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );

      return ( tagDbFiles != null && tagDbFiles.Count > 0 );
    }

    /// <summary>
    /// A blank path yields null without consulting the project. Otherwise each file is asked in
    /// list order, and the first result that SkipDefault lets through is returned, or null when
    /// none does.
    /// </summary>
    public static IStxBaseItem FindTagDbItemFromPath( Guid guidProject, string tagPath )
    {
      if ( string.IsNullOrWhiteSpace( tagPath ) )
        return null;

      List<ITagDBFile> tagDbFiles = GetTagDbFiles( guidProject );

      if ( tagDbFiles == null )
        return null;

      return
        tagDbFiles.Select( file => file.FindItemByPath( tagPath ) )
                  .SkipDefault()
                  .FirstOrDefault();
    }
  }
}
