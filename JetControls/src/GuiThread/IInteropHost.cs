/*
 * A disposable host whose Create method returns an IntPtr to the caller.
 */
using System;

namespace Solnolia.Controls.GuiThread
{
	public interface IInteropHost : IDisposable
	{
		IntPtr Create();
	}
}
