/*
 * Each Size member's value equals the number in its name and label, e.g. Size14 is 14.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.DataTypes.Properties;
/// <summary>
/// Define Font Size for Login Window Dialog
/// </summary>
public enum UserManagmentDialogSize
{
  [EnumDescription("Fontsize 8")]
  Size8 = 8,

  [EnumDescription("Fontsize 10")]
  Size10 = 10,

  [EnumDescription("Fontsize 12")]
  Size12 = 12,

  [EnumDescription("Fontsize 14")]
  Size14 = 14,

  [EnumDescription("Fontsize 16")]
  Size16 = 16,

  [EnumDescription("Fontsize 18")]
  Size18 = 18,

  /// <summary>
  /// Value 19 follows Size18 but carries no EnumDescription and no font number.
  /// </summary>
  Size800x480 = 19
};
