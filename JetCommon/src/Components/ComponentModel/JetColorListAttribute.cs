/*
 * Tags a property with a named color list: either one of the ISO color tables or a caller-supplied
 * custom list. The attribute stores only the name, the kind and any custom list. GetColorList
 * resolves the kind at call time: ISO kinds are mapped onto ISOColorTable's own enum and fetched
 * from it, the custom kind returns the stored list, and other kinds return null.
 */
namespace Solnolia.Common.Components.ComponentModel
{
  using System ;
  using System.Collections.Generic ;

  using Common.DataTypes.JetViewSystem ;

  using Contracts.Color ;

  [AttributeUsage ( AttributeTargets.Property )]
  public class JetColorListAttribute : Attribute
  {
    private string _sName ;
    private eColorType _colorType ;
    /// <summary>
    /// Null unless the custom-list constructor was used; it is never read for any other kind.
    /// </summary>
    private List < JetColor > _CustomColors ;

    public JetColorListAttribute ( string sName , eColorType colorType )
    {
      _sName = sName ;
      _CustomColors = null ;
      _colorType = colorType ;
    }

    /// <summary>
    /// Custom lists always set eCustomColors; the list is kept as passed, not copied.
    /// </summary>
    public JetColorListAttribute ( string sName , List < JetColor > customColors )
    {
      _sName = sName ;
      _CustomColors = customColors ;
      _colorType = eColorType.eCustomColors ;
    }

    public string Name { get { return _sName ; } }

    public eColorType ColorType { get { return _colorType ; } }

    public List < JetColor > GetColorList ()
    {
      // eAllColors and any unknown value get null, so callers must handle a missing list.
      if ( _colorType == eColorType.eISOColors256 || _colorType == eColorType.eISOColors16 || _colorType == eColorType.eISOColorsMono )
      {
        ISOColorTable.ColorType iso_colorType ;
        // Converts between the attribute's enum and ISOColorTable.ColorType.
        switch ( _colorType )
        {
          case eColorType.eISOColors256:
            iso_colorType = ISOColorTable.ColorType.ISOColors256 ;
            break ;
          case eColorType.eISOColors16:
            iso_colorType = ISOColorTable.ColorType.ISOColors16 ;
            break ;
          case eColorType.eISOColorsMono:
            iso_colorType = ISOColorTable.ColorType.ISOColorsMono ;
            break ;
          default:
            return null ;
        }

        return ISOColorTable.GetISOColorTable ( iso_colorType ) ;
      }
      else if ( _colorType == eColorType.eCustomColors )
      {
        return _CustomColors ;
      }

      return null ;
    }

    public enum eColorType
    {
      eAllColors,
      eISOColors256,
      eISOColors16,
      eISOColorsMono,
      eCustomColors,
      Continuous,
      /// <summary>
      /// These later names are aliases sharing the earlier values, e.g. Manual equals
      /// eCustomColors, so both spellings take the same branch in GetColorList.
      /// </summary>
      Default = eAllColors,
      Indexed256 = eISOColors256,
      Indexed16 = eISOColors16,
      IndexedMono = eISOColorsMono,
      Manual = eCustomColors
    }
  }
}
