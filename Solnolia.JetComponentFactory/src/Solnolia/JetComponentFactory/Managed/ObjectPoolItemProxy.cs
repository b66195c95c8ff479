namespace Solnolia.JetComponentFactory.Managed
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Xml.Serialization;
	using System.Runtime.Serialization;

	using Solnolia.Common;
	using Solnolia.Common.Components.ComponentModel;
	using Solnolia.Common.DataTypes.JetViewSystem;
	using Solnolia.JetComponentFactory.Native;

	/// <summary>
	/// <see cref="ObjectPoolItemProxy"/> is the managed representation of <see cref="INativeProxy"/> class in
	/// native object LIB.
	/// </summary>
	public class ObjectPoolItemProxy : ObjectPoolItem
	{
		#region Consts
		#endregion
		#region Fields
		/// <summary>
		/// Id of the proxy.
		/// </summary>
		protected uint _proxyId;

		/// <summary>
		/// Pointer of the proxy.
		/// </summary>
		protected IntPtr _proxyPtr;

		/// <summary>
		/// Position of the proxy.
		/// </summary>
		protected JVPoint _position;

		/// <summary>
		/// Soft key slot number of the proxy.
		/// </summary>
		protected int _softKeySlotNo;

		/// <summary>
		/// Parent item of the proxy.
		/// </summary>
		protected ObjectPoolItem _parentItem;

		/// <summary>
		/// Stub item of the proxy.
		/// </summary>
		protected ObjectPoolItem _stubItem;
		#endregion
		#region Constructor

		/// <summary>
		/// Constructor of a <see cref="ObjectPoolItemProxy"/> - called by <see cref="ObjectPool"/>.
		/// </summary>
		/// <remarks>
		/// <c>Ctor</c> is called by <see cref="ObjectPool.CreateObjectPoolItem"/>()!
		/// </remarks>
		/// <param name="pNativeProxy">
		/// Native Pointer of <see cref="INativeProxy"/> (from GetPointer())
		/// </param>
		/// <param name="objectPool">
		/// Reference to <see cref="ObjectPool"/> - instance.
		/// </param>
		public unsafe ObjectPoolItemProxy (INativeProxy* pNativeProxy, ObjectPool objectPool)
			: base ((INativeBaseObject*)pNativeProxy, objectPool)
		{
			// If the body throws, the base is disposed before the exception reaches ObjectPool.
			bool bOk = false;

			try
			{
				// no soft key slot assigned yet
				_softKeySlotNo = -1;

				// pass sucessfull CTor
				bOk = true;
			}
			finally
			{
				if (!bOk)
				{
					// failure - if not done yet, clean up all references resources (similar to Dtor)
					base.Dispose (true);
				}
			}
		}

		/// <summary>
		/// Destrcutor 
		/// </summary>
        private void MMMDtor()
        {
        }
        /// <summary>
        /// Finalizer
        /// </summary>
        private void MMMFinalizer()
        {
        }
		#endregion
		#region Interface

		#region additional
        #region ISerializable
        #endregion ISerializable
		#endregion additional
		#endregion Interface

		#region Properties

		/// <summary>
		/// Read-Only Property to get the values of <see cref="ObjectPoolItemProxy"/>-Objects. Member is protected.
		/// </summary>
		public uint ProxyId
		{
			get
			{
				uint res;

				// Every getter reads under _syncObject, so values are consistent with writes made
				// under the same lock.
				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value
					res = _proxyId;
				}

				return res;
			}
		}

		/// <summary>
		/// Read-Only Property to get the values of <see cref="ObjectPoolItemProxy"/>-Objects. Member is protected.
		/// </summary>
		public IntPtr ProxyPtr
		{
			get
			{
				IntPtr res;

				// The IntPtr is returned as stored; this class does not release or own what it
				// points to.
				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value
					res = _proxyPtr;
				}

				return res;
			}
		}

		/// <summary>
		/// Read-Only Property to get the values of <see cref="ObjectPoolItemProxy"/>-Objects. Member is protected.
		/// </summary>
		public JVPoint Position
		{
			get
			{
				JVPoint res;

				// JVPoint is returned as a copy of the stored value taken under the lock.
				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value
					res = _position;
				}

				return res;
			}
		}

		/// <summary>
		/// Read-Only Property to get the values of <see cref="ObjectPoolItemProxy"/>-Objects. Member is protected.
		/// </summary>
		public int SoftKeySlotNo
		{
			get
			{
				int res;

				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value
					res = _softKeySlotNo;
				}

				return res;
			}
		}

		/// <summary>
		/// Read-Only Property to get the values of <see cref="ObjectPoolItemProxy"/>-Objects. Member is protected.
		/// </summary>
		public ObjectPoolItem Parent
		{
			get
			{
				ObjectPoolItem res;

				// Parent and Stub stay null unless something outside this class assigns them.
				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value
					res = _parentItem;
				}

				return res;
			}
		}

		/// <summary>
		/// Read-Only Property to get the values of <see cref="ObjectPoolItemProxy"/>-Objects. Member is protected.
		/// </summary>
		public ObjectPoolItem Stub
		{
			get
			{
				ObjectPoolItem res;

				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value
					res = _stubItem;
				}

				return res;
			}
		}
		#endregion Properties

		#region Dtor
		/// <summary>
		/// Common dispose routine, so dtor and finalize can call the same code.
		/// The method handles two cases:
		/// 1. That it is called by the dtor.
		/// 2. That is is called by the finalizer.
		/// </summary>
		/// <param name="disposing">
		/// True, if dtor is called. 
		/// </param>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]
	bool disposing)
		{
			if (disposing)
			{
				try
				{
					// MMMDtor is empty here, but the finally block still guarantees that
					// base.Dispose(true) runs.
					MMMDtor();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					MMMFinalizer();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		#endregion
	}
}
