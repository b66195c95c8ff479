/*
 * Property attribute that carries a ColorMappingType, fixed at construction and exposed read-only
 * through MappingType to code that inspects the property's metadata.
 */
using System;
using Solnolia.Common.DataTypes.JetViewSystem;

namespace Solnolia.Common.Components.ComponentModel
{
  [AttributeUsageAttribute(AttributeTargets.Property)]
  public class JetColorMappingAttribute : Attribute
  {
    /// <summary>
    /// Set only by the constructor and without a setter, so the mapping cannot change once the
    /// attribute exists.
    /// </summary>
    private ColorMappingType _colorMappingType;


    //---------------------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="colorMappingType"></param>
    //---------------------------------------------------------------------
    public JetColorMappingAttribute(ColorMappingType colorMappingType)
    {
      _colorMappingType = colorMappingType;
    }

    //---------------------------------------------------------------------
    /// <summary>
    /// Property for mapping type
    /// </summary>
    //---------------------------------------------------------------------
    public ColorMappingType MappingType
    {
      get { return _colorMappingType; }
    }

  }
}
