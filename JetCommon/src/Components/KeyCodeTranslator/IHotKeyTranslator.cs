using Solnolia.Common.Contracts.Enum;
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.KeyCodeTranslator;

/// <summary>
/// COM-visible IUnknown interface. The Guid and the member order form the COM contract, so neither
/// may change without updating the native callers.
/// </summary>
[ComVisible(true)]
[Guid("92843C44-F10E-4946-BC2D-477A0FF26059")]
[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
public interface IHotKeyTranslator
{
  /// <summary>
  /// translate from nHotKey to sHotKey
  /// </summary>
  string FromKeyCodeToName(PlatformType platform, int nHotKey);

  /// <summary>
  /// translate from sHotKey to nHotKey
  /// </summary>
  int FromNameToKeyCode(PlatformType platform, string sHotkey);
}
