/*
 * Corner positions 0 to 3; BottomLeft is 2 here but 3 in ReferencePoint, so convert by name.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("8B2E1A16-D0DF-40F6-B401-C17515396DD0")]
public enum SoftkeyOrder
{
  TopLeft,
  TopRight,
  BottomLeft,
  BottomRight
};
