/*
 * Swipe directions with explicit values; Any is 0 and the default, then Down, Left, Up and Right
 * take 1 to 4.
 */
using System.ComponentModel;

namespace Solnolia.Common.DataTypes.JetViewSystem;

public enum SwipeDirections
{
  [Description("Any")]
  Any = 0,

  [Description("Down")]
  Down = 1,

  [Description("Left")]
  Left = 2,

  [Description("Up")]
  Up = 3,

  [Description("Right")]
  Right = 4,
}
