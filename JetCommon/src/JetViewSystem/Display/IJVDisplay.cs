/*
 * COM-visible IUnknown display queries that take a SoftkeyOrientation: whether it is vertical, and
 * its softkey line count as a ushort.
 */
using Solnolia.Common.DataTypes.JetViewSystem;
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.JetViewSystem.Display;

[ComVisible(true)]
[Guid("D0A4B155-756F-4A8D-9264-2184B4AE54EE")]
[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
public interface IJVDisplay
{
  bool IsOrientationVertical(SoftkeyOrientation orientation);
  ushort GetSoftkeyLineCount(SoftkeyOrientation orientation);
}
