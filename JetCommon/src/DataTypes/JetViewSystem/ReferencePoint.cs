/*
 * Five anchor points, each with a compact Description name and a spaced EnumDescription label;
 * corners run TopLeft 0 to BottomLeft 3, then Center is 4.
 */
using Solnolia.Common.Contracts.Enum;
using System.ComponentModel;

namespace Solnolia.Common.DataTypes.JetViewSystem;

public enum ReferencePoint
{
  [Description("TopLeft")]
  [EnumDescription("Top Left")]
  TopLeft,

  [Description("TopRight")]
  [EnumDescription("Top Right")]
  TopRight,

  [Description("BottomRight")]
  [EnumDescription("Bottom Right")]
  BottomRight,

  [Description("BottomLeft")]
  [EnumDescription("Bottom Left")]
  BottomLeft,

  [Description("Center")]
  [EnumDescription("Center")]
  Center
};
