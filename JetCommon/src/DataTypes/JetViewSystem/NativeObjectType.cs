/*
 * Numbers each kind of native object and exposes the enum to COM under a fixed GUID. Most names
 * count up implicitly from None at 0, and the later block reuses earlier numbers as aliases.
 */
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
  /// <summary>
  /// Implicit numbering continues past XYGraph, so Container is 17 and ObjectLabelReferenceList is
  /// 40. Inserting a member shifts every later one.
  /// </summary>
  Container,
  EventHandler,
  ExternalObject,
  Ignore,
  Item,
  JC_OB_IEC_TAG,
  JC_OB_PARAMETER,
  JC_OB_SYMBOL,
  JC_OB_VARIABLE,
  JC_OB_VARIABLE_POINTER,
  JVDISPLAYOBJECT,
  LuaScript,
  MacroInterface,
  ObjectPool,
  PageInterface,
  PopInterface,
  Sequence,
  UnRegisteredExternalLinkObject,
  UnRegisteredExternalObject,
  UserAreaDisplay,
  UserAreaPanel,
  UserAreaWindow,
  Variable,
  ObjectLabelReferenceList,
  /// <summary>
  /// Each alias shares its target's value, so eFillStyle equals 4.
  /// </summary>
  eAlarmControls = AlarmControl,
  MACRO = Macro,
  eMacroFigure = Macro,
  FillStyleItem = FillStyle,
  FillStyles = FillStyle,
  eFillStyle = FillStyle,
  LineStyleItem = LineStyle,
  LineStyles = LineStyle,
  eLineStyle = LineStyle,
  FontItem = Font,
  Fonts = Font,
  eFontStyle = Font,
  OtherType = 255,
}
