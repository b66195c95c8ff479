namespace Solnolia.JetComponentFactory.Managed
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing.Design;
	using System.Linq;
	using System.Runtime.ExceptionServices;
	using System.Runtime.Serialization;
	using System.Runtime.InteropServices;
	using System.Xml.Serialization;

	using Solnolia.Common;
	using Solnolia.Common.Components.ComponentModel;
	using Solnolia.Common.Contracts.Enum;
	using Solnolia.Common.DataTypes;
	using Solnolia.Common.DataTypes.JetViewSystem;
	using Solnolia.Common.DataTypes.Resources;
	using Solnolia.JetComponentFactory.Native;

	/// <summary>
	/// <see cref="ObjectVarString"/> is the managed representation of <see cref="INativeVarString"/> class in
	/// native object LIB.
	/// </summary>
	public class StringVariableItem : VariableItem, IEquatable<StringVariableItem>, IJetTypeListConverterConformable
	{
		#region Consts
		#endregion
		#region Fields
		#endregion
		#region Constructor

		/// <summary>
		/// Constructor of a <see cref="ObjectVarString"/> - called by <see cref="ObjectPool"/>.
		/// </summary>
		/// <remarks>
		/// <c>Ctor</c> is called by <see cref="ObjectPool.CreateObjectPoolItem"/>()!
		/// </remarks>
		/// <param name="pNativeBoolVariable">
		/// Native Pointer of <see cref="INativeVarString"/> (from GetPointer())
		/// </param>
		/// <param name="objectPool">
		/// Reference to <see cref="ObjectPool"/> - instance.
		/// </param>
		public unsafe StringVariableItem (INativeStringVariable* pNativeBoolVariable, ObjectPool objectPool) 
			: base((INativeVariable*)pNativeBoolVariable, objectPool)
		{
		}
		#endregion
		#region Dtor/Finalizer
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

		/// <summary>
		/// Get <see cref="StringVariableItem"/> specified by its <see cref="ProxyId"/> from <see cref="ObjectPool"/>.
		/// </summary>
		/// <param name="id"><see cref="ProxyId"/> of <see cref="StringVariableItem"/>item to find.</param>
		/// <param name="objectPool"><see cref="ObjectPool"/> to look for.</param>
		/// <returns><see cref="StringVariableItem"/> with specified <see cref="ObjectPoolItem.ProxyId"/> or <see cref="StringVariableItem.Empty"/>, if not found.</returns>
		public static StringVariableItem Get (uint id, ObjectPool objectPool)
		{
			StringVariableItem res = null;

			// The id is unsigned, so this matches only 0, which is the null id and gives Empty
			// rather than a lookup.
			if (id < 1)
			{
				// VarString(NULL) recognized
				res = Empty;
			}
			else if (objectPool == null)
			{
				// ObjectPool not valid
				res = Empty;
			}
			else
			{
				// A pool that fails to load gives null, not Empty, so callers have to handle both.
				// A found item of another type also gives null because of the "as" cast.
				if (objectPool.WaitUntilLoaded () == true)
				{
					res = objectPool.GetObjectPoolItemById (id)
						as StringVariableItem;
				}
				else
				{
					// ObjectPool not loaded
					res = null;
				}
			}

			return res;
		}

		#region Additional JET-Methods
		/// <summary>
		/// IsEqual of two objects of <see cref="ObjectVarString"/> Type.
		/// </summary>
		/// <param name="other">Other <see cref="ObjectVarString"/>-Object</param>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals (StringVariableItem other)
		{
			return base.Equals (other);
		}

		/// <summary>
		/// Copies project relevant properties from the NATIVE objects to the managed properties.
		/// </summary>
		public override unsafe void CreateManagedProperties()
		{
			// The base properties are read under the same lock that the property getters take.
			using (var _lock = new msclr.@lock(_syncObject))
			{
				// first base class properties
				base.CreateManagedProperties();

				// get native pointer
				INativeStringVariable* pNative = NativeStringVariable;
			}
		}

		#region ISerializable
		/// <summary>
		/// Check, whether property should be serialized or not.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeResourceID()
		{
			return false;
		}

        /// <summary>
        /// Check, whether property should be serialized or not.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ShouldSerializeValue()
        {
            return false;
        }
		#endregion ISerializable
		#endregion Additional JET-Methods
		#endregion Interface

		#region Properties
		#region ReadOnly Properties

		/// <summary>
		/// Property to work with single instance <see cref="ValueDisabled"/> property to disable it.
		/// </summary>
		[Description("Current Value of variable.")]
		[DisplayName("Value")]
		[Browsable(true)]
		[PropertyOrder (10)]
		[Category("General")]
		public string ValueDisabled
		{
			get
			{
				// The property always returns an empty string; it only provides a read-only
				// "Value" row in the property grid.
				return "";
			}
		}

		/// <summary>
		/// Check, whether property should be serialized or not.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeValueDisabled()
		{
			return false;
		}
		#endregion ReadOnly Properties

		#region Visible Properties
		/// <summary>
		/// Read <see cref="ValueFromResource"/> from matching <see cref="ResourceID"/> in <see cref="ProxyVarString.cs"/>
		/// and write string value back to <see cref="ResourceID"/>: Work-Around using <see cref="UITypeEditor"/>.
		/// </summary>
		[Category("General")]
		[PropertyOrder(11)]
		#region Attributes
		[Editor("Solnolia.Controls.JetUITypeEditor.JetCustomPropertyUITypeEditor, JetControls, Culture=neutral, PublicKeyToken=cd64764ccc3693ee",
			typeof(UITypeEditor))]
		[DisplayName("Value")]
		[Description("Current Value of variable.")]
		[Browsable(true)]
		#endregion
		public string ValueFromResource
		{
			// The editor changes the value itself; reading gives the variable's text.
			get
			{
				return Value;
			}
			set
			{
				// Write Only: Does nothing, only needed to write back to ProxyDataObject.ResourceID
				// ProxyDataObject.ResourceID is changed in the called TypeEditor dialog (with new resourceID)
			}
		}

		/// <summary>
		/// Check, whether property should be serialized or not.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeValueFromResource()
		{
			return false;
		}

		/// <summary>
		/// Property to work with <see cref="DataSourceLocation"/> and <see cref="JetResourceData"/>,  
		/// depending on <see cref="SourceLocation"/>.
		/// </summary>
		[Description("Current length of value.")]
		[Category("General")]
		[DisplayName("Length")]
		#region Attributes
		[PropertyOrder(12)]
		[Browsable(true)]
		#endregion
		public int Length
		{
			get
			{
				int res;

				using (var _lock = new msclr.@lock(_syncObject))
				{
					//if string is defined inside the variable, complete string from value is returnd
					if (this.SourceLocation == DataSourceLocation.VL_LOCAL_DATA)
					{
						// Local data always reports 0 here.
						res = 0; // the local length will be set with ValueLocal.set()
					}
					//if string is imported from resource and resource is not empty, complete string from resource is returned
					else
					{
						// A blank or RESOURCE_NULL_NONE id counts as having no resource, so the
						// length comes from Value instead.
						if (!string.IsNullOrEmpty(this.ResourceID.Trim()) 
							&& ResourceID != ResXML.RESOURCE_NULL_NONE)
						{
							res = ValueFromResource.Length;
						}
						// if string is imported from resource and resply is empty, empty prompt is returned.
						else
						{
							res = Value.Length;
						}
					}
				}

				return res;
			}
		}

		/// <summary>
		/// Check, whether property should be serialized or not.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeLength()
		{
			return false;
		}

		/// <summary>
		/// Current text of the variable.
		/// </summary>
		[Browsable(false)]
		public string Value
		{
			get { return GetNativeValue<string>("Value", ""); }
			set { SetNativeValue("Value", value); }
		}

		/// <summary>
		/// Maximum length of the source string.
		/// </summary>
		[Category("DataSource")]
		[DisplayName("Max. length")]
		[Description("Maximum length of the source string.")]
		[PropertyOrder(43)]
		[Browsable(true)]
		public int SourceMaxLen
		{
			get { return GetNativeValue<int>("SourceMaxLen", 0); }
			set { SetNativeValue("SourceMaxLen", value); }
		}

		/// <summary>
		/// Check, whether property should be serialized or not.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ShouldSerializeSourceMaxLen()
		{
			return false;
		}
		#endregion Visible Properties
		#endregion Properties

		#region Global variables

		[Browsable(false)]
		public unsafe INativeStringVariable* NativeStringVariable
		{
			get { return (INativeStringVariable*)NativeObjectPtr; }
		}

		/// <summary>
		/// Static variable to mark an empty <see cref="StringVariableItem"/>.
		/// </summary>
		public static unsafe StringVariableItem Empty = new StringVariableItem(null, null);
		#endregion Global variables

		#region Events
		#endregion

		#region static Methods
		#endregion static Methods

		/// <summary>
		/// returns values collection acc. to property type
		/// </summary>
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetValuesCollection (string strName)
		{
			ArrayList typeValueList;
			System.ComponentModel.TypeConverter.StandardValuesCollection res;
			System.ComponentModel.TypeConverter.StandardValuesCollection	 baseColl = null;

			typeValueList = null;

			// get the base class attributes for values list
			baseColl = base.GetValuesCollection (strName);
			// A list from the base class takes precedence; this class only adds the data-type
			// choices.
			if (baseColl != null)
				{
				res = baseColl;
			}
			else if (strName == "Jet32DataTypesColl")
			{
				typeValueList = new ArrayList();

				// Check for current setting and limit the list
				if (this.SourceVarLocalization == Jet32Localization.LNG_RESOURCE_DATA)
				{
					typeValueList.Add (Jet32DataTypes.VAR_STRING);
					typeValueList.Add (Jet32DataTypes.VAR_CSTRING);
				}
				else
				{
					typeValueList.Add(Jet32DataTypes.VAR_STRING_LOCAL);
				}

				res = new System.ComponentModel.TypeConverter.StandardValuesCollection (typeValueList);
			}
			else
			{
				// An unknown name gives null, which callers have to handle.
				res = null;
			}

			return res;
		}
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
