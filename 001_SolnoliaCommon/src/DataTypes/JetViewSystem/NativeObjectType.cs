using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// The values are sequential from None = 0 up to XYGraph = 16. OtherType is fixed at 255, which
/// leaves room for new types below it.
/// </summary>
[ComVisible(true)]
[Guid("EFA8F930-6AF5-49DC-B9B6-B02E2F3B6049")]
public enum NativeObjectType
{
  None,
  AlarmControl,
  Event,
  Macro,
  FillStyle,
  LineStyle,
  Font,
  Mask,
  Proxy,
  Button,
  SoftKey,
  NumberVariable,
  BoolVariable,
  StringVariable,
  ArrayVariable,
  StructVariable,
  XYGraph,
  OtherType = 255,
}
