/*
 * Attaches to an existing native window by handle, and releases the handle once on Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.NativeWindows
{
	[ComVisible(false)]
	public abstract class NativeWindowBase : NativeWindow, IDisposable
	{
		public bool Disposed { get; protected set; }

		protected NativeWindowBase(IntPtr nativeHandle)
		{
			AssignHandle(nativeHandle);
		}

		public void Dispose()
		{
			if (!Disposed)
			{
				// The flag is set before the release, so a repeated Dispose does nothing.
				Disposed = true;
				ReleaseHandle();
			}
		}
	}
}
