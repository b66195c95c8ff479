using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.Properties;

/// <summary>
/// A dynamic defined in a display running on a JetView device is able to switch the color table, even if the attached project is no 16-colors project.
/// The display's property displayColorTable can set the color table used for rendering the images of the objects in a display. If this property 
/// is set to "All Colors", the project's colors are directly used, otherwise all colors in the project are mapped to the nearest colors of the defined 
/// method.
/// Note that each display can have it's own property displayColorTable. Within a data mask, the current displayColorTable is used.
/// </summary>
public enum ColorTableType
{
  /// <summary>
  /// Numbering starts at 1: eAllColors is 1 and eCustomColors is 5. A zero-initialised value
  /// matches no member.
  /// </summary>
  [EnumDescription("All colors")]
  eAllColors = 1,

  [EnumDescription("256 colors")]
  eISOColors256,

  [EnumDescription("16 colors")]
  eISOColors16,

  [EnumDescription("2 colors")]
  eISOColorsMono,

  [EnumDescription("Custom")]
  eCustomColors
};
