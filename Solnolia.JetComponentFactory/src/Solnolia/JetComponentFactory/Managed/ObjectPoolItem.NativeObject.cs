using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
public partial class ObjectPoolItem
{
	/// <summary>
	/// Binds the wrapper to a native object of a pool; both may be null (the Empty items).
	/// </summary>
	public unsafe ObjectPoolItem(INativeBaseObject* pNativeBaseObject, ObjectPool objectPool)
	{
		_syncObject = new object();
		_disposed = false;
		_objectPool = objectPool;
		_pNativeBaseObjectPtr = pNativeBaseObject;
		_rawVoidPtr = (pNativeBaseObject == null) ? IntPtr.Zero : pNativeBaseObject->GetRawObjectPtr();
		_referencedObjects = new System.Collections.ObjectModel.Collection<ObjectPoolItem>();
		_instanceId = Interlocked.Increment(ref _count);
		_name = "";
		_TypeName = "";
		_VisuName = "";
	}

	public unsafe ObjectPoolItem(IntPtr pNativeObject, ObjectPool objectPool)
		: this((INativeBaseObject*)pNativeObject.ToPointer(), objectPool)
	{
	}

	/// <summary>
	/// Builds the wrapper class that matches the native object type.
	/// </summary>
	public static unsafe ObjectPoolItem FromNative(INativeBaseObject* pObject, ObjectPool objectPool)
	{
		if (pObject == null)
		{
			return null;
		}

		switch ((NativeObjectType)pObject->GetObjectType())
		{
			case NativeObjectType.AlarmControl:
				return new AlarmControlItem((INativeAlarmControlObject*)pObject, objectPool);
			case NativeObjectType.Event:
				return new EventItem((IntPtr)pObject, objectPool);
			case NativeObjectType.Macro:
				return new MacroItem((INativeMacro*)pObject, objectPool);
			case NativeObjectType.FillStyle:
				return new FillStyleItem((IntPtr)pObject, objectPool);
			case NativeObjectType.LineStyle:
				return new LineStyleItem((IntPtr)pObject, objectPool);
			case NativeObjectType.Font:
				return new FontItem((IntPtr)pObject, objectPool);
			case NativeObjectType.Mask:
				return new MaskItem((INativeMask*)pObject, objectPool);
			case NativeObjectType.Proxy:
				return new ObjectPoolItemProxy((INativeProxy*)pObject, objectPool);
			case NativeObjectType.Button:
				return new ObjectPoolButton((INativeButton*)pObject, objectPool);
			case NativeObjectType.SoftKey:
				return new ObjectPoolSoftkey((INativeButton*)pObject, objectPool);
			case NativeObjectType.NumberVariable:
				return new NumberVariableItem((INativeNumberVariable*)pObject, objectPool);
			case NativeObjectType.BoolVariable:
				return new BoolVariableItem((INativeBoolVariable*)pObject, objectPool);
			case NativeObjectType.StringVariable:
				return new StringVariableItem((INativeStringVariable*)pObject, objectPool);
			case NativeObjectType.ArrayVariable:
				return new ArrayVariableItem((INativeArrayVariable*)pObject, objectPool);
			case NativeObjectType.StructVariable:
				return new StructVariableItem((INativeVariable*)pObject, objectPool);
			case NativeObjectType.XYGraph:
				return new XYGraphItem(pObject, objectPool);
			case NativeObjectType.ObjectLabelReferenceList:
				return new ObjectLabelReferenceList((INativeObjectLabelReferenceList*)pObject, objectPool);
			default:
				return new ObjectPoolItem(pObject, objectPool);
		}
	}

	/// <summary>
	/// Copies the native name, id, type and state into the managed fields.
	/// </summary>
	public virtual unsafe void CreateManagedProperties()
	{
		using (msclr.@lock _lock = new msclr.@lock(_syncObject))
		{
			INativeBaseObject* pObject = NativeObjectPtr;
			if (pObject == null)
			{
				return;
			}

			_name = pObject->GetName();
			_objectId = pObject->GetObjectId();
			_Type = (NativeObjectType)pObject->GetObjectType();
			_TypeName = pObject->GetTypeName();
			_VisuName = _TypeName;
			_markedToDelete = pObject->IsMarkedToDelete();
			_isExcludeFromCompile = pObject->IsExcludeFromCompile();
		}
	}

	[Browsable(false)]
	public virtual NativeObjectType Type
	{
		get
		{
			using (msclr.@lock _lock = new msclr.@lock(_syncObject))
			{
				return _Type;
			}
		}
	}

	/// <summary>
	/// The XPath of this object's node in the platform template; its events are listed there.
	/// </summary>
	[Browsable(false)]
	public virtual string PlatformManagerEventQuery
	{
		get { return GetNativeValue<string>("PlatformManagerEventQuery", ""); }
	}

	/// <returns>True when the native object took the new name.</returns>
	[return: MarshalAs(UnmanagedType.U1)]
	protected unsafe bool SetNativeObjectName(string oldName, string newName)
	{
		INativeBaseObject* pObject = NativeObjectPtr;
		return pObject != null && pObject->SetName(newName);
	}

	/// <returns>True when the native object took the new id.</returns>
	[return: MarshalAs(UnmanagedType.U1)]
	protected unsafe bool SetNativeObjectId(uint oldId, uint newId)
	{
		INativeBaseObject* pObject = NativeObjectPtr;
		return pObject != null && pObject->SetObjectId(newId);
	}

	/// <summary>
	/// Adds an event to this object; a macro id other than uint.MaxValue names the macro it runs,
	/// uint.MaxValue ("&lt;Create new Macro&gt;" in the add-event dialogs) gives it a new macro.
	/// </summary>
	/// <returns>The new event, null when the item has no native object.</returns>
	public unsafe ObjectPoolItem AddEvent(int eventId, Dictionary<string, string> eventParameters, uint macroId)
	{
		INativeBaseObject* pObject = NativeObjectPtr;
		if (pObject == null || _objectPool == null || _objectPool.GetNativeObjectPool() == null)
		{
			return null;
		}

		INativeBaseObject* pEvent = _objectPool.GetNativeObjectPool()->CreateNewObject((int)NativeObjectType.Event, "Event");
		pEvent->SetProperty("ID", eventId);
		pEvent->SetProperty("Parameters", (eventParameters == null) ? "" : string.Join(",", eventParameters.Keys));
		INativeBaseObject* pMacro = (macroId != uint.MaxValue) ? _objectPool.GetNativeObjectPool()->FindObjectById(macroId)
			: (INativeBaseObject*)MacroItem.CreateNewObject(_objectPool, false).RawObjectPtr;
		if (pMacro != null)
		{
			pEvent->AddChild(pMacro);
		}
		pObject->AddChild(pEvent);
		return _objectPool.GetObjectPoolItem(pEvent);
	}

	/// <summary>
	/// A native property of this object, or defaultValue when it is unset or of another type.
	/// </summary>
	protected unsafe T GetNativeValue<T>(string name, T defaultValue)
	{
		using (msclr.@lock _lock = new msclr.@lock(_syncObject))
		{
			INativeBaseObject* pObject = NativeObjectPtr;
			object value = (pObject == null) ? null : pObject->GetProperty(name);
			return (value is T) ? (T)value : defaultValue;
		}
	}

	/// <summary>
	/// Writes a native property of this object and raises PropertyChanged with its name.
	/// </summary>
	protected unsafe void SetNativeValue(string name, object value)
	{
		using (msclr.@lock _lock = new msclr.@lock(_syncObject))
		{
			INativeBaseObject* pObject = NativeObjectPtr;
			if (pObject == null)
			{
				return;
			}
			pObject->SetProperty(name, value);
		}
		OnPropertyChanged(name);
	}
}
}
