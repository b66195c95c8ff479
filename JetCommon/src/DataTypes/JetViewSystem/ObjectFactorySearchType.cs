using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// Diese Enumeration wird beim Suchen von Objekten im Workspace verwendet.
/// </summary>
[ComVisible(true)]
[Guid("789975E5-4335-49AE-BA5B-48A1438A179C")]
public enum ObjectFactorySearchType
{
  /// <summary>
  /// All is 0. New search kinds go at the end to keep the existing ordinals.
  /// </summary>
  All,
  Container,
  PictureObject,
  ListInput,
  Mask,
  SoftkeyMask,
  AlarmMask,
  WorkingSet,
  ChildObjects,
  ListInputChild,
  Macro,
  Polygon,
  StringVariable,
  LineAttributes,
  FillAttributes,
  FontAttributes,
  Drawable,
  GraphicsRepresentation,
  ObjectNone,
  ObjectDynamic,
  ObjectVariableBool,
  ObjectVariableString = StringVariable
};
