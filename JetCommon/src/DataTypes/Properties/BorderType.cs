using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.Properties;

/// <summary>
/// One of the initial allocated mask attributes is the mask size and mask type
/// (a data mask or an alarm mask). Starting version 2, you can also choose a
/// string variable as data source. 
/// The new attribute background-color allows you to give the data mask a 
/// background colour. In addition, you can also attach a background and/or a 
/// border to alarm masks. This is analogue to the settings in the alarm window 
/// control XX-AWS.
/// </summary>
public enum BorderType
{
  /// <summary>
  /// eNone is 0 and is the default. The summary above concerns mask attributes, while the members
  /// here only choose between no border and a frame.
  /// </summary>
  [EnumDescription("NONE")]
  eNone,

  [EnumDescription("FRAME")]
  eFrame,
  [EnumDescription("NORMAL")]
  BORDERTYPE_NORMAL,
  [EnumDescription("DIALOG")]
  BORDERTYPE_DIALOG
};
