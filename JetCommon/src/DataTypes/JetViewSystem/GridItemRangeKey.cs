/*
 * COM-visible grid item keys numbered implicitly from Height at 0 to DynMax at 22, so list order
 * fixes each value.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

[ComVisible(true)]
[Guid("4AD73F8D-62CE-4776-ABCF-4A47FA90E01E")]
public enum GridItemRangeKey
{
  Height,
  Width,
  Type,
  Font,
  Text,
  Resource,
  BackColor,
  TextColor,
  Format,
  Checked,
  ListItemsLink,
  ListIndex,
  ReadOnly,
  DynIO,
  DynColorChange,
  DynVisible,
  InputDialogProperties,
  UserLevelEnable,
  DynFactor,
  DynOffset,
  DynFormat,
  DynMin,
  DynMax
};
