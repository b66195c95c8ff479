/*
 * Wraps an existing native window handle as a NativeWindow and falls back to the current process's
 * main window when given zero. Dispose detaches the handle only once.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Common.Components
{
	[Serializable]
    [ComVisible(false)]
	public class WindowWrapper : NativeWindow, IDisposable
	{
		#region Attributes

		private bool _disposed;

		#endregion

		#region Constructors

		private WindowWrapper(){}
		public WindowWrapper(IntPtr nativeHandle)
		{
			if(nativeHandle == IntPtr.Zero)
				nativeHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			AssignHandle(nativeHandle);
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			if(!_disposed)
			{
				_disposed = true;
				// ReleaseHandle detaches the wrapper without destroying the window.
				ReleaseHandle();
			}
		}

		#endregion
	}
}
