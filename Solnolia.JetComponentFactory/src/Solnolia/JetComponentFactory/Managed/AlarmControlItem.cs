/*
 * Wraps a native alarm control object as an item of an object pool. The constructor hands the
 * native pointer to the base class as a base-object pointer. Get looks an item up by id in a pool.
 * SetColumnsXml passes column settings to the native side through SetNativeValue. Equality and
 * disposal defer to ObjectPoolItem, and both resource hooks here are empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing.Design;
using msclr;
using Microsoft.Win32;
using Microsoft.CSharp;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.JetComponentFactory.Native;
namespace Solnolia.JetComponentFactory.Managed
{
public class AlarmControlItem : ObjectPoolItem, IEquatable<AlarmControlItem>
{
	#region Constructor/Destructor:
	public unsafe AlarmControlItem(INativeAlarmControlObject* pNativeAlarmControl, ObjectPool objectPool)
			: base((INativeBaseObject*) pNativeAlarmControl, objectPool)
	{


	}

	private void DisposeManagedResources()
	{

	}

	/// <summary>
	/// Returns null when id is 0 (the only UInt32 below 1), when the pool is null, when the pool
	/// does not finish loading, when the id is unknown, or when the pooled item is not an
	/// AlarmControlItem.
	/// </summary>
	public static AlarmControlItem Get(UInt32 id, ObjectPool objectPool)
	{
		AlarmControlItem result;

		if (id < 1)
		{
			result = null;
		}
		else if (objectPool == null)
		{
			result = null;
		}
		else if (objectPool.WaitUntilLoaded() && objectPool.IsObjectAvailable(id))
		{
			// The as cast yields null rather than throwing when the id belongs to an item of
			// another type.
			result = objectPool.GetObjectPoolItemById(id) as AlarmControlItem;
		}
		else
		{
			result = null;
		}

		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool Equals(AlarmControlItem other)
	{
		// Equality comes from the base comparison, which matches items by the hash of their native
		// pointer.
		return base.Equals((ObjectPoolItem) other);
	}

	/// <summary>
	/// Stores the column settings of the alarm control (XML) in the native object.
	/// </summary>
	public void SetColumnsXml(string columnsXml)
	{
		SetNativeValue("ColumnsXml", columnsXml);
	}

	private void InitManagedResources()
	{

	}

	#endregion
	[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", MessageId="Solnolia.JetComponentFactory.Managed.AlarmControlItem._rawVoidPtr")]
	[HandleProcessCorruptedStateExceptions]
	protected override void Dispose(
			[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if(disposing == true)
		{
			try
			{
				DisposeManagedResources();
			}
			finally
			{
				// Running the base disposal in finally makes Dissolve run even if the hook throws.
				base.Dispose(true);
			}
		}
		else
		{
			try
			{
				InitManagedResources();
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}

}
