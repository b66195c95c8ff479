namespace Solnolia.JetComponentFactory.Managed
{
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Design;
	using System.Xml.Serialization;
	using System.Runtime.ExceptionServices;
	using System.Runtime.Serialization;
	using System.Runtime.InteropServices;

	using Solnolia.Common;
	using Solnolia.Common.Components.ComponentModel;
	using Solnolia.Common.DataTypes.JetViewSystem;
	using Solnolia.JetComponentFactory.Native;

	/// <summary>
	/// <see cref="ObjectPoolButton"/> is the managed representation of <see cref="INativeButton"/> class in
	/// native object LIB.
	/// </summary>
	public class ObjectPoolButton : ObjectPoolItem
	{
		#region Consts
		#endregion
		#region Fields
		/// <summary>
		/// Hot key of the button.
		/// </summary>
		protected int _hotKey;
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor of a <see cref="ObjectPoolButton"/> - called by <see cref="ObjectPool"/>.
		/// </summary>
		/// <remarks>
		/// <c>Ctor</c> is called by <see cref="ObjectPool.CreateObjectPoolItem"/>()!
		/// </remarks>
		/// <param name="pNative">
		/// Native Pointer of <see cref="INativeButton"/> (from GetPointer())
		/// </param>
		/// <param name="objectPool">
		/// Reference to <see cref="ObjectPool"/> - instance.
		/// </param>
		public unsafe ObjectPoolButton (INativeButton* pNative, ObjectPool objectPool)
			: base ((INativeBaseObject*)pNative, objectPool)
		{
			// This follows the same pattern as the other items: the finally block disposes the
			// base if the body fails before the flag is set.
			bool bOk = false;

			try
			{
				// init hot key
				_hotKey = 0;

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
		/// Read-Only Property to get the values of <see cref="ObjectPoolButton"/>-Objects. Member is protected.
		/// </summary>
		public int HotKey
		{
			get
			{
				int res;

				// The read happens under the object's lock so it matches the locking of the other
				// accessors.
				using (var _lock = new msclr.@lock(_syncObject))
				{
					// get value: the native object's, which the host sets
					res = GetNativeValue<int>("HotKey", _hotKey);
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
					// The finally block ensures base disposal runs even if MMMDtor throws.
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
