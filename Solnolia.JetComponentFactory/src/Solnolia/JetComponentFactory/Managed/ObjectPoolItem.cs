/*
 * Base class for managed wrappers of native objects held in an ObjectPool. It keeps the native
 * pointer and cached copies of name, id, type and size, and every cached read except InstanceId
 * and ObjectPool_ happens under a lock on _syncObject. The Name and ObjectId setters first ask the
 * native side to apply the change. Only on success do they update the cache and raise
 * ObjectNameChanged or ObjectIDChanged, and PropertyChanged follows either way. Hashing and
 * equality come from the native pointer address. Every disposal path ends in Dissolve, which marks
 * the item disposed once, clears the pointer and raises Disposed, so the pointer getters then
 * return zero or null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Diagnostics;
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
using System.Xml.Linq;
using Solnolia.JetComponentFactory.Native;
namespace Solnolia.JetComponentFactory.Managed
{
[TypeConverter(typeof(PropertySorter))]
[DebuggerDisplay("{Name} - {ObjectId} {InstanceId} typeof {TypeName}")]
public partial class ObjectPoolItem : PropertyFilter, IEquatable<ObjectPoolItem>, INotifyPropertyChanged, IObjectPoolItem, IDisposable
{
	/// <summary>
	/// Backing delegates for the hand-written event accessors below, each combined or removed under
	/// the accessor's lock.
	/// </summary>
	private PropertyChangedEventHandler _PropertyChanged;
	private System.Action ChangedHandler;
	private System.Action DisposedHandler;
	private System.Action<ObjectPoolItem, string, string> ObjectNameChangedHandler;
	private System.Action<ObjectPoolItem, uint, uint> ObjectIDChangedHandler;
	/// <summary>
	/// Set only by Dissolve and never reset. The pointer getters check it under the lock.
	/// </summary>
	protected bool _disposed;
	protected object _syncObject;
	protected ObjectPool _objectPool;
	/// <summary>
	/// Cleared to null by Dissolve. GetHashCode, and therefore equality, is derived from this
	/// address.
	/// </summary>
	protected unsafe INativeBaseObject* _pNativeBaseObjectPtr;
	protected IntPtr _rawVoidPtr;
	/// <summary>
	/// Filled by LoadReferencedObjects from the pool and handed out as the same instance by
	/// ReferencedObjects.
	/// </summary>
	protected Collection<ObjectPoolItem> _referencedObjects;
	protected int _instanceId;
	protected string _name;
	protected uint _objectId;
	protected bool _markedToDelete;
	protected bool _isExcludeFromCompile;
	protected NativeObjectType _Type;
	protected string _TypeName;
	protected string _VisuName;
	protected JVSize _Size;
	protected uint _IconHandle;
	protected bool _HasDimension;
	protected bool _HasPosition;

	#region PropertyChanged muss "hand-coded" sein, sonst gibt es "lost custom event errors" aka Extended C++/CLI Error wenn die Klasse 2x in C++/CLI "property changed" abfangen möchte: //
	/// <summary>
	/// MethodImplOptions.Synchronized on these instance accessors locks on this object, not on
	/// _syncObject.
	/// </summary>
	public virtual event PropertyChangedEventHandler PropertyChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			_PropertyChanged = (PropertyChangedEventHandler)Delegate.Combine(_PropertyChanged,value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			_PropertyChanged = (PropertyChangedEventHandler)Delegate.Remove(_PropertyChanged,value);
		}
	}

	[SpecialName]
	protected virtual void raise_PropertyChanged(Object sender, PropertyChangedEventArgs e)
	{
		PropertyChangedEventHandler propertyChanged = null;
		// Copying the delegate into a local first means a concurrent remove between the check and
		// the call cannot leave a null to invoke.
		if((propertyChanged = _PropertyChanged) != null)
		{
			propertyChanged(sender, e);
		}
	}

	public void OnPropertyChanged(string info)
	{
		this.raise_PropertyChanged(this,new PropertyChangedEventArgs(info));
	}
	#endregion

	private void DisposeManagedResources()
	{
		this.Dissolve();
	}

	/// <summary>
	/// This is static and cannot be overridden. It asserts in debug builds and returns null, so
	/// derived types are expected to declare their own.
	/// </summary>
	public static ObjectPoolItem CreateNewObject(ObjectPool objectPool, [MarshalAs(UnmanagedType.U1)] bool openEditor)
	{
		Debug.Assert(false, "Must be 'overwritten' in specialized classes");
		return null;
	}

	/// <summary>
	/// Two distinct items are equal when their hash codes match, that is, when the low 32 bits of
	/// their native pointers match.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public virtual bool Equals(ObjectPoolItem other)
	{
		bool result=false;
		if(Object.ReferenceEquals(null,other))
		{
			result = false;
		}
		else if(Object.ReferenceEquals(this,other))
		{
			result = true;
		}
		else
		{
			bool hashEquals;
			if(this.GetHashCode()==other.GetHashCode())
				hashEquals = true;
			else
				hashEquals = false;
			result = hashEquals;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public override bool Equals(object obj)
	{
		bool result=false;
		if(Object.ReferenceEquals(null,obj))
		{
			result = false;
		}
		else if(Object.ReferenceEquals(this,obj))
		{
			result = true;
		}
		else
		{
			Type objType = obj.GetType();
			Type itemType = typeof(ObjectPoolItem);
			if(!(objType.Equals(itemType)))
			{
				result = false;
			}
			else {
				result = Equals((ObjectPoolItem) obj);
			}
		}
		return result;
	}

	/// <summary>
	/// Example: a pointer of 0x0000000123456780 gives 0x23456780. The pointer is read without the
	/// lock, so after Dissolve the hash is 0.
	/// </summary>
	public override int GetHashCode()
	{
		int result;
		unsafe
		{
			var nativePtr = new IntPtr(_pNativeBaseObjectPtr);
			// The pointer value is cut to its low 32 bits, which works on 32-bit and 64-bit
			// processes.
			result = unchecked((int)nativePtr.ToInt64());
		}
		return result;
	}

	/// <summary>
	/// Returns IntPtr.Zero once the item is disposed, so callers must check for zero before using
	/// it.
	/// </summary>
	[Browsable(false)]
	public virtual unsafe IntPtr ObjectPtr
	{
		get
		{
			IntPtr result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				if (_disposed)
				{
					result = IntPtr.Zero;
				}
				else
				{
					result = (IntPtr) _pNativeBaseObjectPtr;
				}
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual unsafe INativeBaseObject* NativeObjectPtr
	{
		get
		{
			INativeBaseObject* result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				if(_disposed)
				{
					result = null;
				}
				else
				{
					result = _pNativeBaseObjectPtr;
				}
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual bool IsDisposed
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			bool result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _disposed;
			}
			return result;
		}
	}

	[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId="Name")]
	public virtual string Name
	{
		get
		{
			string result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _name;
			}
			return result;
		}
		// The old name is captured before the native rename. If SetNativeObjectName returns false,
		// the cached name stays and ObjectNameChanged is not raised, but PropertyChanged("Name")
		// still fires. All handlers run while the lock is held.
		set {
			string oldName = null;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				oldName = _name;
				if(this.SetNativeObjectName(oldName, value))
				{
					_name = value;
					raise_ObjectNameChanged(this, oldName, value);
				}
				OnPropertyChanged("Name");
			}
		}
	}

	/// <summary>
	/// By the ComponentModel ShouldSerialize convention, returning false keeps Name out of designer
	/// serialization.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public bool ShouldSerializeName()
	{
		return false;
	}

	public virtual uint ObjectId
	{
		get
		{
			uint result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _objectId;
			}
			return result;
		}
		// Works like the Name setter. The old id is read only after SetNativeObjectId succeeds,
		// and on failure only PropertyChanged("ObjectId") fires.
		set {
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				if(this.SetNativeObjectId(_objectId, value))
				{
					uint oldId = _objectId;
					_objectId = value;
					raise_ObjectIDChanged(this, oldId, value);
				}
				OnPropertyChanged("ObjectId");
			}
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool ShouldSerializeObjectId()
	{
		return false;
	}

	[Browsable(false)]
	public virtual bool MarkedToDelete
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			bool result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _markedToDelete;
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual bool IsExcludeFromCompile
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			bool result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _isExcludeFromCompile;
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual string TypeName
	{
		get
		{
			string result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _TypeName;
			}
			return result;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public bool ShouldSerializeTypeName()
	{
		return false;
	}

	[Category("Object")]
	[Browsable(true)]
	[Description("Type of Object")]
	[PropertyOrder(0)]
	[DisplayName("Type")]
	public virtual string VisuName
	{
		get
		{
			string result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _VisuName;
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual IntPtr RawObjectPtr
	{
		get
		{
			IntPtr result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _rawVoidPtr;
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual uint IconHandle
	{
		get
		{
			uint result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _IconHandle;
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual bool HasDimension
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			bool result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _HasDimension;
			}
			return result;
		}
	}

	[Browsable(false)]
	public virtual JVSize Dimension
	{
		get
		{
			JVSize result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _Size;
			}
			return result;
		}
	}

	/// <summary>
	/// Read without the lock, unlike the other cached values.
	/// </summary>
	[Browsable(false)]
	public virtual int InstanceId
	{
		get
		{
			return _instanceId;
		}
	}

	/// <summary>
	/// Returns the stored collection itself, so callers share and can modify the instance held by
	/// this item. It stays null until LoadReferencedObjects has run.
	/// </summary>
	[Browsable(false)]
	public virtual Collection<ObjectPoolItem> ReferencedObjects
	{
		get
		{
			Collection<ObjectPoolItem> result;
			using(msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				result = _referencedObjects;
			}
			return result;
		}
	}

	[Browsable(false)]
	public ObjectPool ObjectPool_
	{
		get
		{
			return _objectPool;
		}
	}

	/// <summary>
	/// The Changed, Disposed, ObjectNameChanged and ObjectIDChanged accessors all follow the
	/// pattern of PropertyChanged: read the field, combine or remove, write back, under a lock on
	/// this object.
	/// </summary>
	public virtual event System.Action Changed
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			System.Action fieldValue;
			fieldValue = this.ChangedHandler;
			fieldValue = (System.Action)Delegate.Combine(fieldValue,value);
			this.ChangedHandler = fieldValue;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			System.Action fieldValue;
			fieldValue = this.ChangedHandler;
			fieldValue = (System.Action)Delegate.Remove(fieldValue,value);
			this.ChangedHandler = fieldValue;
		}
	}

	[SpecialName]
	protected virtual void raise_Changed()
	{
		System.Action changedHandler = null;
		if((changedHandler=this.ChangedHandler) != null)
		{
			changedHandler();
		}
	}
	public virtual event System.Action Disposed
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			System.Action fieldValue;
			fieldValue = this.DisposedHandler;
			fieldValue = (System.Action)Delegate.Combine(fieldValue,value);
			this.DisposedHandler = fieldValue;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			System.Action fieldValue;
			fieldValue = this.DisposedHandler;
			fieldValue = (System.Action)Delegate.Remove(fieldValue,value);
			this.DisposedHandler = fieldValue;
		}
	}

	[SpecialName]
	protected virtual void raise_Disposed()
	{
		System.Action disposedHandler = null;
		if((disposedHandler=this.DisposedHandler) != null)
		{
			disposedHandler();
		}
	}
	public virtual event System.Action<ObjectPoolItem, string, string> ObjectNameChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			System.Action<ObjectPoolItem, string, string> fieldValue;
			fieldValue = this.ObjectNameChangedHandler;
			fieldValue = (System.Action<ObjectPoolItem, string, string>)Delegate.Combine(fieldValue,value);
			this.ObjectNameChangedHandler = fieldValue;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			System.Action<ObjectPoolItem, string, string> fieldValue;
			fieldValue = this.ObjectNameChangedHandler;
			fieldValue = (System.Action<ObjectPoolItem, string, string>)Delegate.Remove(fieldValue,value);
			this.ObjectNameChangedHandler = fieldValue;
		}
	}

	[SpecialName]
	protected virtual void raise_ObjectNameChanged(ObjectPoolItem item, string oldName, string newName)
	{
		System.Action<ObjectPoolItem, string, string> objectNameChangedHandler = null;
		if((objectNameChangedHandler=this.ObjectNameChangedHandler) != null)
		{
			objectNameChangedHandler(item, oldName, newName);
		}
	}
	public virtual event System.Action<ObjectPoolItem, uint, uint> ObjectIDChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			System.Action<ObjectPoolItem, uint, uint> fieldValue;
			fieldValue = this.ObjectIDChangedHandler;
			fieldValue = (System.Action<ObjectPoolItem, uint, uint>)Delegate.Combine(fieldValue,value);
			this.ObjectIDChangedHandler = fieldValue;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			System.Action<ObjectPoolItem, uint, uint> fieldValue;
			fieldValue = this.ObjectIDChangedHandler;
			fieldValue = (System.Action<ObjectPoolItem, uint, uint>)Delegate.Remove(fieldValue,value);
			this.ObjectIDChangedHandler = fieldValue;
		}
	}

	[SpecialName]
	protected virtual void raise_ObjectIDChanged(ObjectPoolItem item, uint oldId, uint newId)
	{
		System.Action<ObjectPoolItem, uint, uint> objectIDChangedHandler = null;
		if((objectIDChangedHandler=this.ObjectIDChangedHandler) != null)
		{
			objectIDChangedHandler(item, oldId, newId);
		}
	}


	/// <summary>
	/// CreateManagedProperties runs before Changed is raised, so handlers see the rebuilt
	/// properties. Both steps happen under _syncObject.
	/// </summary>
	public virtual void OnChange()
	{
		using(msclr.@lock _lock = new msclr.@lock(_syncObject))
		{
			CreateManagedProperties();
			raise_Changed();
		}
	}

	[SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
	public virtual void OnDispose()
	{
		this.Dissolve();
	}

	/// <summary>
	/// Falls back to the base ToString when Name is null, empty or whitespace.
	/// </summary>
	public override string ToString()
	{
		string result = null;
		result = this.Name;
		string defaultStr;
		if (String.IsNullOrWhiteSpace(result))
		{
			defaultStr = base.ToString();
		}
		else
		{
			defaultStr = result;
		}
		return defaultStr;
	}

	/// <summary>
	/// Replaces the collection without taking the lock.
	/// </summary>
	public virtual void LoadReferencedObjects()
	{
		_referencedObjects = _objectPool.GetNativeChildObjects(this);
	}

	/// <summary>
	/// Unlike the Name setter, this only overwrites the cached field: no native call, no lock and
	/// no events.
	/// </summary>
	public virtual void ChangeName(string sNewName)
	{
		_name = sNewName;
	}

	public virtual void ChangeObjectId(uint nObjectId)
	{
		_objectId = nObjectId;
	}

	/// <summary>
	/// The base version asserts in debug builds and returns an empty string. The sibling virtuals
	/// below return null or -1 in the same way.
	/// </summary>
	public virtual string GetItemXmlData()
	{
		Debug.Assert(false,"Should be overridden for each class");
		return "";
	}

	public virtual Collection<ObjectPoolItem> GetDependingObjects(FlagsGetDependingObjects flags)
	{
		Debug.Assert(false, "Should be overridden for each class");
		return null;
	}

	public virtual Collection<ObjectPoolItem> GetObjectChildItemsForTree()
	{
		return null;
	}

	public virtual int RemoveAllChildReferences(ObjectPoolItem childItem)
	{
		Debug.Assert(false, "Should be overridden for each class");
		return -1;
	}

	protected static int _count;

	/// <summary>
	/// Idempotent: only the first call sets _disposed, clears the native pointer and raises
	/// Disposed, and later calls return at once. Disposed handlers run while _syncObject is held.
	/// </summary>
	private unsafe void Dissolve()
	{
		using(msclr.@lock _lock = new msclr.@lock(_syncObject))
		{
			if(_disposed)
			{
				return;
			}
			_disposed = true;
			_pNativeBaseObjectPtr = null;
			raise_Disposed();
		}
	}

	/// <summary>
	/// Both branches end in Dissolve. The true branch reaches it through DisposeManagedResources.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", MessageId="Solnolia.JetComponentFactory.Managed.ObjectPoolItem._rawVoidPtr")]
	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose(
			[MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if(disposing == true)
		{
			DisposeManagedResources();
		}
		else
		{
			this.Dissolve();
		}
	}

	/// <summary>
	/// Sealed, so derived types change disposal only through Dispose(bool). SuppressFinalize keeps
	/// the finalizer from running again after an explicit dispose.
	/// </summary>
	public sealed override void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

}
