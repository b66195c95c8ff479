/*
 * COM-visible softkey placements numbered implicitly from Top at 0 to VerticalLeftMaxiDouble at
 * 14; IJVDisplay takes these in both of its queries.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("3C51B5C0-9CA7-4C27-8FA8-55CF4CE43D38")]
public enum SoftkeyOrientation
{
  Top,
  Bottom,
  Left,
  Right,
  LeftLeft,
  LeftRight,
  RightRight,
  TopTop,
  TopBottom,
  BottomBottom,
  VerticalLeftSingle,
  VerticalRightSingle,
  VerticalLeftDouble,
  VerticalRightDouble,
  VerticalLeftMaxiDouble
};
