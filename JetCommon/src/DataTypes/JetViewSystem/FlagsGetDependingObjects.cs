using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.DataTypes.JetViewSystem;

/// <summary>
/// Bit flags that may be combined, for example Recursive | ReturnWhenFoundOne = 0x5.
/// </summary>
[ComVisible(true)]
[Guid("8CD6A648-8829-49DC-A6B4-594A0D902B1B")]
[FlagsAttribute]
public enum FlagsGetDependingObjects
{
  None = 0x0,

  /// <summary>
  /// Do not search only in first recursion level but right recursively as 
  /// long as a dependence is found
  /// </summary>
  Recursive = 0x1,

  /// <summary>
  /// Include unused objects in search
  /// </summary>
  ChipUnused = 0x2,

  /// <summary>
  /// Stops the search once a single dependency has been found.
  /// </summary>
  ReturnWhenFoundOne = 0x4,
  BreakAfterFirstFind = ReturnWhenFoundOne,
  ConfigurationMode = 0x8
};
