/*
 * COM-visible target properties, most with an EnumDescription display text, followed by alias
 * names that add no new values.
 */
using Solnolia.Common.Contracts.Enum;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("521C471E-15F5-4A69-9E38-8236D6D641C4")]
public enum DynamicTargetProperty
{
  Unknown = -1,
  Default = 0,

  /// <summary>
  /// Numbering runs on from Default, so Text is 1 and LineColorScale, counted down the list, is 16;
  /// inserting a member above it shifts that value.
  /// </summary>
  [EnumDescription("text")]
  Text,

  [EnumDescription("text color")]
  TextColor,

  [EnumDescription("fill color")]
  FillColor,

  [EnumDescription("line color")]
  LineColor,

  [EnumDescription("visible")]
  Visible,

  [EnumDescription("list index")]
  ListIndex,

  [EnumDescription("enabled")]
  Enabled,

  [EnumDescription("text list index")]
  TextListIndex,

  [EnumDescription("image list index")]
  ImageListIndex,

  [EnumDescription("checked")]
  Checked,

  [EnumDescription("refresh")]
  Refresh,

  [EnumDescription("invisible")]
  InVisible,

  [EnumDescription("disabled")]
  Disabled,

  [EnumDescription("list items")]
  ListItems,

  // Eingabe eines Wertes DD_InputValue        
  [EnumDescription ("value")]
  Value,

  /// <summary>
  /// Colorrange. NOTE: This ordinal must not be changed because is equal to JVFillColorArcObjectBase::LineColorScale
  /// </summary>
  [EnumDescription("line color scale")]
  LineColorScale,
  [EnumDescription("line color border")]
  LineColorBorder,
  [EnumDescription("unchecked")]
  Unchecked,
  [EnumDescription("Min")]
  Min,
  [EnumDescription("Max")]
  Max,
  /// <summary>
  /// UdpOutput carries no EnumDescription; by counting it is 21, the highest value.
  /// </summary>
  UdpOutput,
  /// <summary>
  /// Each name from here on reuses an existing value, e.g. Input equals Value at 15 and Index
  /// equals ListIndex at 6.
  /// </summary>
  Invalid = Unknown,
  None = Default,
  Input = Value,
  Index = ListIndex,
  IsChecked = Checked
};
