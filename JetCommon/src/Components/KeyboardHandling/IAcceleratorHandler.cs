/*
 * COM-visible IUnknown interface with two calls: send a key string, and test a window handle
 * passed as an int.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.KeyboardHandling;

[ComVisible(true)]
[Guid("A65E12F4-D9DD-4840-BE2C-A7BCF58CA785")]
[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
public interface IAcceleratorHandler
{
  void SendKeys(string sKeys);
  bool IsDotNetWnd(int nHandle);
}
