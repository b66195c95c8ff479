/*
 * Base class for loaders that hold a single COM sink object and announce their lifecycle through
 * static events shared by every loader. Construction registers the instance with ComObjectHandler.
 * Dispose releases the sink, unregisters the loader and raises Disposed. Initialize and SetComSink
 * throw ObjectDisposedException once the loader is disposed.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.COM;

namespace Solnolia.Common.COM
{
	[ComVisible(false)]
	public abstract class ComObjectLoader : IComObjectLoader, IDisposable
	{
		protected readonly object _gate = new object();
		protected bool _disposed;
		protected Object _comSink;

		public static event Action<ComObjectLoader> Initialized;
		public static event Action<ComObjectLoader> Disposed;
		public static event Action<ComObjectLoader> ComSinkChanged;

		protected ComObjectLoader()
		{
			// The base constructor runs before any derived constructor body, so the instance is in
			// the shared list before the subclass finishes initialising.
			ComObjectHandler.Instance.LoaderList.Add(this);
		}

		protected void HandleDisposed()
		{
			lock(_gate)
			{
				if(_disposed)
					throw new ObjectDisposedException(GetType().Name);
			}
		}

		public virtual void Dispose()
		{
			lock(_gate)
			{
				if (_disposed)
					return;

				_disposed = true;

				// The sink is released under the same lock that guards _disposed, and Disposed
				// handlers also run inside that lock.
				ReleaseComSink();

				ComObjectHandler.Instance.LoaderList.Remove(this);

				if (ComObjectLoader.Disposed != null)
					ComObjectLoader.Disposed(this);
			}
		}

		public virtual void Initialize()
		{
			HandleDisposed();

			if (Initialized != null)
				Initialized(this);
		}

		public virtual void SetComSink(IntPtr iUnknownSinkPtr)
		{
			HandleDisposed();

			// The old sink is released before the new pointer is wrapped. Passing IntPtr.Zero
			// therefore only clears the sink, and ComSinkChanged still fires.
			ReleaseComSink();

			CreateComSink(iUnknownSinkPtr);

			if (ComSinkChanged != null)
				ComSinkChanged(this);
		}

		private void CreateComSink(IntPtr iUnknownSinkPtr)
		{
			// Zero means no sink, so _comSink stays null after the release done in SetComSink.
			if (iUnknownSinkPtr.Equals(IntPtr.Zero))
				return;
			_comSink = Marshal.GetObjectForIUnknown(iUnknownSinkPtr);
		}

		private void ReleaseComSink()
		{
			if (_comSink == null)
				return;

			// Drops the runtime callable wrapper reference so the COM object can be released; a
			// managed sink has no such wrapper.
			if (Marshal.IsComObject(_comSink))
				Marshal.ReleaseComObject(_comSink);
			_comSink = null;
		}
	}
}
