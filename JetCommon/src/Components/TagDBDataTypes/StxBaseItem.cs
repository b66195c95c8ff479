/*
 * Models one node of a tag-database item tree. Each item knows its Parent, and from that chain it
 * derives a dotted link and full name, an object path, and an absolute register address built by
 * adding relative addresses up the chain. Most of these derived values are computed on first
 * request and kept in fields, so Name, Parent and relative addresses should be in place before
 * they are read. Overridable leaf defaults (no children, Size -1) meet GetChildren, which feeds
 * the type checks for graphs and grids, the column layout built by GetDynamicMetaInfo and the
 * index path built from an arrow-separated member path. All items share one static comparer that
 * sets the sort order.
 */
namespace Solnolia.Common.Components.TagDBDataTypes
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;

	using Contracts.Conversion;
	using Contracts.Extensions;
	using Contracts.Enum;
	using Contracts.TagDB;

	using DataTypes.JetViewSystem;

	using Generics;

	using JetViewSystem.TagDbFile;

	/// <summary>
	/// Base of all tag-database items; the constructor is protected, so only derived item classes
	/// create instances, and each is bound to the TagDBFile passed in.
	/// </summary>
	[DebuggerDisplay("StxItemType: {StxType}, FullName: {FullName}")]
	public class StxBaseItem :
		IDisposable,
		ICloneable,
		IJvTextFragmentSearchable,
		IComparable<StxBaseItem>,
		IEquatable<StxBaseItem>,
		IStxBaseItem
	{
		#region TagDBFile

		/// <summary>
		///     <see cref="TagDBFile">TagDBFile</see> from which this item is descended.
		/// </summary>
		public TagDBFile TagDBFile { get; private set; }

		#endregion TagDBItem

		#region constructor

		protected StxBaseItem(TagDBFile tagDBFile)
		{
			// The file is fixed here; no member outside the constructor can replace it.
			this.TagDBFile = tagDBFile;
			StxAccessType = StxAccessType.Undefined;
			IsCustomResidentItem = false;
			// -1 marks that no resident byte offset has been assigned yet.
			this.ResidentByteOffset = -1;
		}

		#endregion constructor

		/// <summary>
		/// Two items match when Name, StxType and the scope-qualified link from GetSearchString
		/// agree, so two separate instances at the same tree position with the same type count as
		/// equal.
		/// </summary>
		public virtual bool Equals(StxBaseItem other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// GetSearchString is cached per item after its first non-empty result, so this
			// comparison reflects the tree as it was at that first call.
			return Equals(other.Name, Name)
				&& Equals(other.StxType, StxType)
				&& GetSearchString().Equals(other.GetSearchString());
		}

		public override bool Equals(Object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Only an argument whose runtime type is exactly StxBaseItem reaches the typed
			// comparison; an instance of a derived class returns false here unless it is the same
			// reference.
			if (obj.GetType() != typeof(StxBaseItem))
			{
				return false;
			}

			return Equals((StxBaseItem)obj);
		}

		/// <summary>
		/// Combines the same three values used by Equals, so equal items hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int result = Name != null ? Name.GetHashCode() : 0;
				result = (result * 397) ^ StxType.GetHashCode();
				// ObjectPath starts as an empty array, so the search string is left out of the
				// hash only if ObjectPath has been set to null.
				result = (result * 397) ^ (_objectPath != null ? GetSearchString().GetHashCode() : 0);
				return result;
			}
		}

		/// <summary>
		/// Comparer is static, so this changes the sort order for every item, not just this one.
		/// </summary>
		public void SetSorter(
			SortingParameter sorting,
			bool sortAscending)
		{
			// The scope is flagged only when SetComparer returns true, so its children are
			// re-sorted on the next use; an item with no scope ancestor only updates the shared
			// comparer.
			if (Comparer.SetComparer(sorting, sortAscending)
			    && Scope != null)
			{
				Scope.ChildrenUnsorted = true;
			}
		}

		public virtual int CompareTo(StxBaseItem other)
		{
			// Delegates to whichever comparison the shared Comparer currently has active after the
			// last SetSorter call.
			return Comparer.ActiveComparer(this, other);
		}

		private bool _disposed;

		/// <summary>
		/// Only records that Dispose ran; the base class holds nothing to release.
		/// </summary>
		public virtual void Dispose()
		{
			if (!this._disposed)
			{
				this._disposed = true;
			}
		}

		public virtual object Clone()
		{
			// The base class returns null; a derived item must override this to produce a real
			// copy.
			return null;
		}

		/// <summary>
		/// The search string is the link that includes the scope name, as used by Equals and
		/// GetHashCode.
		/// </summary>
		public string GetSearchString()
		{
			return GetTagDBLink(true);
		}

		#region attribute items

		/// <summary>
		/// Builds the dotted path of named items from the root down to this item, caching it
		/// separately for the with-scope and without-scope forms. For scope S, struct T and leaf x
		/// it yields S.T.x with the scope name and T.x without it.
		/// </summary>
		public string GetTagDBLink(bool addScopeName)
		{
			if (addScopeName)
			{
				// An empty cache means not yet built, so an empty result is rebuilt on each call
				// rather than reused.
				if (!String.IsNullOrEmpty(this.m_TagDBLinkWithScope))
				{
					return this.m_TagDBLinkWithScope;
				}
			}
			else
			{
				if (!String.IsNullOrEmpty(this.m_TagDBLinkWith))
				{
					return this.m_TagDBLinkWith;
				}
			}

			var tagDBLink = new StringBuilder(50);

			var tempStack = new Stack<IStxBaseItem>();
			var tempItem = this as IStxBaseItem;
			// Items with an empty Name are skipped entirely, so they add neither text nor a
			// separator.
			for (; tempItem != null; tempItem = tempItem.Parent)
			{
				if (!String.IsNullOrEmpty(tempItem.Name))
				{
					tempStack.Push(tempItem);
				}
			}

			if (tempStack.Count > 0)
			{
				tempItem = tempStack.Pop();
				// The outermost named item gets its name into the link only when the caller asks
				// for the scope name, if it is a StxScopeItem.
				if (tempItem is StxScopeItem)
				{
					if (addScopeName)
					{
						tagDBLink.Append(tempItem.Name);
						tagDBLink.Append(TreeSeparator);
					}
				}
				else
				{
					tagDBLink.Append(tempItem.Name);
					// Array names are not followed by the separator, so the next name is written
					// directly after the array's name.
					if (!(tempItem is StxArrayItem))
					{
						tagDBLink.Append(TreeSeparator);
					}
				}

				while (tempStack.Count > 0)
				{
					tempItem = tempStack.Pop();
					tagDBLink.Append(tempItem.Name);
					if (!(tempItem is StxArrayItem))
					{
						tagDBLink.Append(TreeSeparator);
					}
				}
			}

			// Here tempItem is the last item popped, normally this item. Its trailing separator is
			// cut off, but only when it is not an array, because an array never got one. An empty
			// builder is left alone.
			if (!(tempItem is StxArrayItem)
			    && tagDBLink.Length > 0)
			{
				// Remove final ".".
				tagDBLink.Length--;
			}

			if (addScopeName)
			{
				this.m_TagDBLinkWithScope = tagDBLink.ToString();
				return this.m_TagDBLinkWithScope;
			}

			this.m_TagDBLinkWith = tagDBLink.ToString();
			return this.m_TagDBLinkWith;
		}

		public virtual IStxBaseItem CopyMembersTo(
			IStxBaseItem other)
		{
			if (other == null)
			{
				return null;
			}

			// Copies only descriptive data and the relative address; Parent, cached names and the
			// absolute address of the target are not touched.
			other.Name = Name;
			other.StxType = StxType;
			other.Description = Description;

			// Goes through the target's RelativeRegisterAddress property, which in this class also
			// marks its absolute address for recomputation.
			other.RelativeRegisterAddress = this._relativeRegisterAddress;

			other.StxAccessType = StxAccessType;
			return other;
		}

		public override string ToString()
		{
			// Returns only the type name; the DebuggerDisplay attribute shows FullName as well.
			return StxType.ToString();
		}

		protected readonly object SyncObject = new object();
		/// <summary>
		/// Separator used by GetTagDBLink; FullName and ObjectPath-based code write a literal '.'
		/// instead.
		/// </summary>
		internal const char TreeSeparator = '.';

		protected static readonly StxItemComparer Comparer = new StxItemComparer();

		private string m_TagDBLinkWith = "";
		private string m_TagDBLinkWithScope = "";

		#endregion attribute items

		#region methods of IStxBaseItem

		#region Name

		/// <summary>
		///     Gets / sets name of item.
		/// </summary>
		public String Name { get; set; }

		#endregion

		#region Description

		/// <summary>
		///     Gets / sets description of item in tag database.
		/// </summary>
		public String Description { get; set; }

		#endregion

		#region DisplayName

		/// <summary>
		///     Gets name of item for display in table browser.
		/// </summary>
		public virtual string DisplayName
		{
			// Defaults to Name; derived items can override it, which affects FullName,
			// GetDynamicMetaInfo and GetStructureItemAccessPath matching.
			get { return Name; }
		}

		public virtual string GetDisplayName()
		{
			return DisplayName;
		}

		#endregion

		#region FullName

		/// <summary>
		/// Cache for FullName; empty means not yet built.
		/// </summary>
		private string m_Fullname = "";
		/// <summary>
		///     Gets full tree name of item.
		/// </summary>
		public string FullName
		{
			get
			{
				// Once built, the cached name is returned even if Name or Parent change later.
				if (string.IsNullOrEmpty(this.m_Fullname) == false)
				{
					return this.m_Fullname;
				}
				String sTempFullname = DisplayName;
				for (IStxBaseItem tempItem = Parent; tempItem != null; tempItem = tempItem.Parent)
				{
					// Unlike GetTagDBLink, every ancestor is included, scope items too, and empty
					// display names still add a dot.
					sTempFullname = tempItem.DisplayName + "." + sTempFullname;
				}
				// Only leading dots are removed, so a nameless root turns .T.x into T.x, while an
				// empty name in the middle leaves a double dot.
				this.m_Fullname = sTempFullname.TrimStart(new Char[] { '.' });
				return this.m_Fullname;
			}
		}

		#endregion

		#region TypeName

		public virtual string TypeName
		{
			get
			{
				return JVConvert.ToEnumDescription(StxType);
			}
		}

		#endregion TypeName

		#region ObjectPath

		private object[] _objectPath = new object[] { };

		/// <summary>
		/// Lists the objects from the nearest scope ancestor down to this item, scope first and
		/// this item last.
		/// </summary>
		public object[] ObjectPath
		{
			get
			{
				if (_objectPath == null
						|| _objectPath.Length < 1)
				{
					// Without a Parent nothing is built and the empty array is returned, so the
					// build is retried on the next read.
					if (Parent != null)
					{
						var stack = new Stack<object>();
						IStxBaseItem tempItem = this;
						// Climbs until the first IStxScopeItem, so items above that scope are
						// never part of the path.
						while (tempItem != null && !(tempItem is IStxScopeItem))
						{
							stack.Push(tempItem);
							tempItem = tempItem.Parent;
						}
						if (tempItem != null)
						{
							stack.Push(tempItem);
						}
						// Stack.ToArray returns items in pop order, so the last pushed scope lands
						// at index 0.
						_objectPath = stack.ToArray();
					}
				}
				return _objectPath;
			}
			set
			{
				_objectPath = value;
			}
		}

		#endregion ObjectPath

		#region RelativeRegisterAddress

		/// <summary>
		/// -1 means no relative address; ComputeRegisterAddress then places the item at its
		/// parent's start.
		/// </summary>
		protected int _relativeRegisterAddress = -1;

		public int RelativeRegisterAddress
		{
			get
			{
				return this._relativeRegisterAddress;
			}
			set
			{
				this._relativeRegisterAddress = value;
				// Only this item's absolute address is marked stale; children that already
				// computed theirs keep their cached values.
				this.AbsoluteRegisterAddressComputed = false;
			}
		}

		#endregion RelativeRegisterAddress

		#region RegisterAddressString

		public virtual string RegisterAddressString
		{
			get
			{
				// Formats with the invariant culture, so an unresolved address appears as -1.
				return this.AbsoluteRegisterAddress.ToString(CultureInfo.InvariantCulture);
			}
		}

		public string GetRegisterAddressString()
		{
			return this.RegisterAddressString;
		}

		#endregion RegisterAddressString

		#region AbsoluteRegisterAddress

		protected bool AbsoluteRegisterAddressComputed = false;
		protected int _absoluteRegisterAddress = -1;

		/// <summary>
		/// Returns the cached or newly computed absolute address, or -1 when it cannot be resolved.
		/// </summary>
		public int AbsoluteRegisterAddress
		{
			get
			{
				// With computation disabled the stored field is returned as is, even if it still
				// holds its initial -1.
				if (this.DisableComputeRegisterAddress)
				{
					return this._absoluteRegisterAddress;
				}

				if (ComputeRegisterAddress()) 
				{ 
					return this._absoluteRegisterAddress;
				}
				return -1;
			}
			set
			{
				// Values of zero or less are ignored, so 0 can never be stored this way; a
				// positive value is marked as computed and stops any later computation from the
				// parent chain.
				if (value > 0)
				{
					this._absoluteRegisterAddress = value;
					this.AbsoluteRegisterAddressComputed = true;
				}
			}
		}

		public bool SetRelativeRegisterAddress(
			string registerAddressString)
		{
			// The parse writes straight into the relative address field. In the base
			// SetAddressString a failed parse sets it to -1, while the computed flag is reset only
			// on success.
			if (SetAddressString(registerAddressString, out this._relativeRegisterAddress))
			{
				this.AbsoluteRegisterAddressComputed = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Base parse: null or empty gives false, otherwise Int32.TryParse in the current culture,
		/// so 12 gives 12 and 0x10 fails and leaves -1.
		/// </summary>
		protected virtual bool SetAddressString(
			String registerAddressString,
			out int address)
		{
			address = -1;

			if (String.IsNullOrEmpty(registerAddressString))
			{
				return false;
			}

			if (Int32.TryParse(registerAddressString, out address))
			{
				return true;
			}

			return false;
		}

		#endregion AbsoluteRegisterAddress

		#region DisableComputeRegisterAddress

		/// <summary>
		///     Property controls the behaviour of register address computation.
		///     True: Use only relative address.
		///     False (default): Compute absolute address.
		/// </summary>
		public bool DisableComputeRegisterAddress { get; set; }

		#endregion DisableComputeRegisterAddress

		#region ComputeRegisterAddress

		/// <summary>
		///     Computes the absolute register address from the parent's address and the relative address.
		/// </summary>
		/// <returns>true if the absolute address is available, else false.</returns>
		public virtual bool ComputeRegisterAddress()
		{
			// A stored result is reused; only setting a relative address or a positive absolute
			// address changes the flag.
			if (!this.AbsoluteRegisterAddressComputed)
			{
				// Top-level items and direct children of a scope use their relative address as
				// absolute, even when it is -1, and still count as computed.
				if (Parent == null || Parent is IStxScopeItem)
				{
					this._absoluteRegisterAddress = this._relativeRegisterAddress;
				}
				else
				{
					IStxBaseItem parentItem = Parent;
					// Reading the parent's address recursively resolves the whole chain up to the
					// scope.
					int parentAddress = parentItem.AbsoluteRegisterAddress;
					// An unresolved parent returns false without setting the flag, so the next
					// call tries again.
					if (parentAddress < 0)
					{
						return false;
					}

					if (this._relativeRegisterAddress < 0)
					{
						this._absoluteRegisterAddress = parentAddress;
					}
					else
					{
						// For example, a parent at 100 and a relative address of 4 give 104.
						this._absoluteRegisterAddress = parentAddress + this._relativeRegisterAddress;
					}
				}
				this.AbsoluteRegisterAddressComputed = true;
			}
			return this.AbsoluteRegisterAddressComputed;
		}

		#endregion ComputeRegisterAddress

		#region Size

		/// <summary>
		/// -1 signals that the base item has no known size; derived items override it.
		/// </summary>
		public virtual int Size
		{
			get
			{
				return -1;
			}
		}

		#endregion

		#region ByteSize

		public virtual int ByteSize
		{
			get
			{
				return 0;
			}
		}

		#endregion ByteSize

		#region RegisterSize

		public virtual int RegisterSize
		{
			// Defaults to Size, so the base item reports -1 here too.
			get { return Size; }
		}

		#endregion

		#region StxType

		public virtual StxItemType StxType { get; set; }

		public void ChangeStxType(StxItemType newType)
		{
			StxType = newType;
		}

		#endregion StxType

		#region Scope

		/// <summary>
		///     Gets scope (folder item) of parent.
		/// </summary>
		public IStxScopeItem Scope
		{
			get
			{
				// Looks for the nearest StxScopeItem, starting with this item itself, then its
				// ancestors.
				return GetTypedAncestor<StxScopeItem>();
			}
		}

		private TItemType GetTypedAncestor<TItemType>()
			where TItemType : StxCompositeBaseItem
		{
			var tempItem = this as IStxBaseItem;
			while (tempItem != null)
			{
				// Items that are not of the requested type cast to null, which fails the IsDefault
				// test, and the walk moves to the parent.
				var tItem = tempItem as TItemType;
				if (tItem.IsDefault() == false)
				{
					return tItem;
				}
				tempItem = tempItem.Parent;
			}

			// Reached when no item on the chain matches, giving null for these reference types.
			return default(TItemType);
		}

		#region Parent

		public virtual IStxCompositeBaseItem Parent { get; set; }

		#endregion

		#endregion

		#region IsCustomResidentItem

		public bool IsCustomResidentItem { get; set; }

		#endregion IsCustomResidentItem

		#region ResidentByteOffset

		public int ResidentByteOffset { get; set; }

		#endregion ResidentByteOffset

		#region IsLeaf

		public virtual bool IsLeaf()
		{
			return true;
		}

		#endregion

		#region GetChildren

		/// <summary>
		/// The base item is a leaf, so it returns a fresh empty list on each call.
		/// </summary>
		public virtual List<IStxBaseItem> GetChildren()
		{
			return new List<IStxBaseItem>();
		}

		#endregion

		#region FirstChild

		/// <summary>
		///     If this item has children, gets first child. Otherwise null.
		/// </summary>
		public virtual IStxBaseItem FirstChild
		{
			get
			{
				// Builds the full child list just to read its first entry.
				var children = GetChildren();
				if (children.Count > 0)
				{
					return children[0];
				}
				return null;
			}
		}

		#endregion

		#region GetNextSibling

		/// <summary>
		///     Gets sibling with item from parent with next increment of actual item.
		///     If no in or no further siblings 'this' is in, returns null.
		/// </summary>
		public IStxBaseItem GetNextSibling()
		{
			if (Parent == null || Parent.HasChildren() == false)
			{
				return null;
			}

			// An index of -1 (not found) or the last position gives null.
			int thisIndex = Parent.GetIndexOfChild(this);
			if (thisIndex >= 0 && thisIndex < Parent.ChildrenCount() - 1)
			{
				return Parent.GetChildWithIndex(thisIndex + 1);
			}

			return null;
		}

		#endregion

		#region ComputeItem

		/// <summary>
		///  Method is called from TagDB item loader thread quite often to notify
		///  the structure that is should do some housekeeping.
		/// </summary>
		/// <returns>true if was not already computed, else false</returns>
		public virtual bool ComputeItem()
		{
			// The base item has no housekeeping and always reports true.
			return true;
		}

		public virtual void SetItemComputed()
		{
		}

		#endregion ComputeItem

		#region IsJet32BasicType

		/// <summary>
		/// The three lists below hold the same types, except that the array list leaves out Double.
		/// </summary>
		private static readonly List<StxItemType> _listScalarTypes = new List<StxItemType> { StxItemType.Int, StxItemType.Long, StxItemType.Bit, StxItemType.SmallInt, StxItemType.Char, StxItemType.Float, StxItemType.StefeFloat, StxItemType.StefeDouble, StxItemType.Double, StxItemType.UInt, StxItemType.SmallUInt, StxItemType.LongUInt, StxItemType.TinyInt, StxItemType.String, StxItemType.AsciiString, StxItemType.USmallInt, StxItemType.UTinyInt, StxItemType.Pointer };

		private static readonly List<StxItemType> _listJet32BasicTypes = new List<StxItemType> { StxItemType.Float, StxItemType.StefeFloat, StxItemType.TinyInt, StxItemType.SmallInt, StxItemType.Int, StxItemType.Long, StxItemType.Char, StxItemType.String, StxItemType.AsciiString, StxItemType.SmallUInt, StxItemType.UInt, StxItemType.LongUInt, StxItemType.USmallInt, StxItemType.UTinyInt, StxItemType.Bit, StxItemType.Double, StxItemType.StefeDouble, StxItemType.Pointer };

		private static readonly List<StxItemType> _listJet32ArrayBasicTypes = new List<StxItemType>
		{
			StxItemType.Int,
			StxItemType.Long,
			StxItemType.Bit,
			StxItemType.SmallInt,
			StxItemType.Char,
			StxItemType.Float,
			StxItemType.StefeFloat,
			StxItemType.StefeDouble,
			StxItemType.UInt,
			StxItemType.SmallUInt,
			StxItemType.LongUInt,
			StxItemType.TinyInt,
			StxItemType.String,
			StxItemType.AsciiString,
			StxItemType.USmallInt,
			StxItemType.UTinyInt,
			StxItemType.Pointer
		};

		/// <summary>
		/// True for the scalar and string types in the list; arrays, structs, scope and None give
		/// false.
		/// </summary>
		public bool IsJet32BasicType()
		{
			return _listJet32BasicTypes.Contains(StxType);
		}

		/// <summary>
		/// True only for a StxArrayItem whose children all have types from the array list, so an
		/// array of Double gives false and an array with no children gives true.
		/// </summary>
		public bool IsJet32ArrayOfBasicTypes()
		{
			var rootArrayItem = this as StxArrayItem;
			if (rootArrayItem == null)
			{
				return false;
			}

			bool allChildrenIsScalarTypes = true;
			foreach (IStxBaseItem iter in rootArrayItem.Children)
			{
				if (_listJet32ArrayBasicTypes.Contains(iter.StxType) == false)
				{
					allChildrenIsScalarTypes = false;
					break;
				}
			}
			return allChildrenIsScalarTypes;
		}

		/// <summary>
		/// Lookup used by toJet32Type for everything except StxStringItem instances; types missing
		/// from the table map to Invalid.
		/// </summary>
		private static readonly Dictionary<StxItemType, Jet32DataTypes> _dictMapStxTypeToJet32DataType = new Dictionary<StxItemType, Jet32DataTypes>{
									{ StxItemType.StefeFloat, Jet32DataTypes.TSP_SingleAsDouble },
									{ StxItemType.TinyInt, Jet32DataTypes.ANSI_I1 },
									{ StxItemType.Double, Jet32DataTypes.ANSI_R8 },
									{ StxItemType.Float, Jet32DataTypes.ANSI_R4 },
									{ StxItemType.Bit, Jet32DataTypes.TSP_Bit },
									{ StxItemType.Int, Jet32DataTypes.ANSI_UI4 },
									{ StxItemType.StefeDouble, Jet32DataTypes.TSP_SingleAsDouble },
									{ StxItemType.Char, Jet32DataTypes.ANSI_BLOB },
									{ StxItemType.LongUInt, Jet32DataTypes.ANSI_UI8 },
									{ StxItemType.SmallInt, Jet32DataTypes.ANSI_UI2 },
									{ StxItemType.UTinyInt, Jet32DataTypes.ANSI_I1 },
									{ StxItemType.UInt, Jet32DataTypes.TSP_I4 },
									{ StxItemType.SmallUInt, Jet32DataTypes.TSP_I2 },
									{ StxItemType.AsciiString, Jet32DataTypes.Blob_AsciiString },
									{ StxItemType.String, Jet32DataTypes.TSP_Blob_RegStr },
									{ StxItemType.Long, Jet32DataTypes.TSP_I8 },
									{ StxItemType.USmallInt, Jet32DataTypes.TSP_USER },
									{ StxItemType.Array, Jet32DataTypes.TSP_Array },
									{ StxItemType.Struct, Jet32DataTypes.TSP_Struct },
									{ StxItemType.Pointer, Jet32DataTypes.ANSI_UI2 },
									{ StxItemType.Scope, Jet32DataTypes.Invalid },
									{ StxItemType.None, Jet32DataTypes.Invalid },
									{ StxItemType.Structref, Jet32DataTypes.TSP_Struct }
								};

		/// <summary>
		///     Tries to convert item to <see cref="Jet32DataTypes">Jet32BasicType</see>.
		///     If not possible Jet32BasicType.Invalid is returned.
		/// </summary>
		/// <returns>Casted enum value of <see cref="Jet32DataTypes">Jet32BasicType</see>.</returns>
		public Jet32DataTypes toJet32Type()
		{
			// Special handling of string that doesn't enter default case because of inheritance.
			if (this as StxStringItem != null)
			{
				// For strings only the access type decides, and the table is not consulted. Abs
				// gives Blob_AsciiString, Ind gives TSP_Blob_RegStr for a register string and
				// TSP_StrRef otherwise, and any other access type, including the constructor's
				// Undefined, gives Invalid.
				var s = this as StxStringItem;
				switch (s.StxAccessType)
				{
					case StxAccessType.Abs:
						return Jet32DataTypes.Blob_AsciiString;
					case StxAccessType.Ind:
						return s.IsRegString == false ? Jet32DataTypes.TSP_StrRef : Jet32DataTypes.TSP_Blob_RegStr;
				}
				return Jet32DataTypes.Invalid;
			}

			Jet32DataTypes j32;
			if (_dictMapStxTypeToJet32DataType.TryGetValue(StxType, out j32))
			{
				return j32;
			}
			else
			{
				return Jet32DataTypes.Invalid;
			}
		}

		#endregion IsJet32BasicType

		#region IsScalarType

		public Boolean IsScalarType
		{
			get
			{
				return _listScalarTypes.Contains(StxType);
			}
		}

		#endregion IsScalarType

		#region GetArrayFieldType

		/// <summary>
		/// Reports the type of the first element only, on the assumption that all elements share
		/// it. A non-array or an array without children gives Invalid.
		/// </summary>
		public Jet32DataTypes GetArrayFieldType()
		{
			if (StxType != StxItemType.Array)
			{
				return Jet32DataTypes.Invalid;
			}
			var stasItem = this as StxArrayItem;
			if (stasItem == null)
			{
				return Jet32DataTypes.Invalid;
			}
			var tempItem = stasItem.FirstChild;

			if (tempItem != null)
			{
				return tempItem.toJet32Type();
			}
			return Jet32DataTypes.Invalid;
		}

		#endregion GetArrayFieldType

		#region IsXYGraphCompatible

		/// <summary>
		/// Numeric types allowed for each X and Y value of a graph point.
		/// </summary>
		private static readonly List<StxItemType> _listValidXYGraphDataTypes = new List<StxItemType> { StxItemType.Double, StxItemType.TinyInt, StxItemType.USmallInt, StxItemType.Float, StxItemType.Int, StxItemType.SmallInt, StxItemType.SmallUInt, StxItemType.UInt, StxItemType.UTinyInt, StxItemType.Long };

		/// <summary>
		/// Accepts an array whose first element is a struct, structref or array with exactly two
		/// members, both with types in the XY list; later elements are not checked. An array of
		/// structs with a Double and an Int passes, and one with three members fails.
		/// </summary>
		public bool IsXYGraphCompatible()
		{
			if (StxType != StxItemType.Array)
			{
				return false;
			}

			var children = GetChildren();
			if (children.Count < 1)
			{
				return false;
			}

			var firstChild = children[0];
			if (firstChild == null)
			{
				return false;
			}

			if (firstChild.StxType == StxItemType.Struct ||
					firstChild.StxType == StxItemType.Structref)
			{
				var structChildren = firstChild.GetChildren();
				if (structChildren.Count != 2)
				{
					return false;
				}

				var structChildX = structChildren[0];
				var structChildY = structChildren[1];
				if (_listValidXYGraphDataTypes.Contains(structChildX.StxType)
						&& _listValidXYGraphDataTypes.Contains(structChildY.StxType))
				{
					return true;
				}

				return false;
			}

			if (firstChild.StxType == StxItemType.Array)
			{
				var arrayChildren = firstChild.GetChildren();
				if (arrayChildren.Count != 2)
				{
					return false;
				}

				var arrayChildX = arrayChildren[0];
				var arrayChildY = arrayChildren[1];
				if (_listValidXYGraphDataTypes.Contains(arrayChildX.StxType)
						&& _listValidXYGraphDataTypes.Contains(arrayChildY.StxType))
				{
					return true;
				}
			}
			return false;
		}

		#endregion IsXYGraphCompatible

		#region IsGridCompatibleArray

		public bool IsGridCompatibleArray(
			JVGridRange gridRange)
		{
			// An empty range (no columns or no rows) is accepted for any item, array or not.
			if (gridRange.ColCount < 1 || gridRange.RowCount < 1)
			{
				return true;
			}

			if (StxType != StxItemType.Array)
			{
				return false;
			}

			var children = GetChildren();

			var jetTypesOnly = true;
			// A null child or any non-basic child switches to the nested-array check below.
			foreach (var child in children)
			{
				if (child == null || child.IsJet32BasicType() == false)
				{
					jetTypesOnly = false;
					break;
				}
			}

			if (jetTypesOnly)
			{
				// Array contains jet basic types only. Are there enough fields?
				if (gridRange.CellCount > children.Count)
				{
					return false;
				}
				return true;
			}
			else
			{
				// Are there enough array lines?
				var stxArrayItem = this as StxArrayItem;
				// Nested case: Length must cover the rows, and each element must be an array with
				// at least ColCount basic-type elements.
				if (stxArrayItem != null
						&& stxArrayItem.Length < gridRange.RowCount)
				{
					return false;
				}

				int childCount = 0;
				foreach (var child in children)
				{
					// Check array on top level
					if (child.StxType != StxItemType.Array)
					{
						return false;
					}

					if (child.GetChildren().Count < gridRange.ColCount)
					{
						return false;
					}

					// Check second level
					childCount++;
					var innerArrayChildren = child.GetChildren();
					foreach (var innerChild in innerArrayChildren)
					{
						if (innerChild.IsJet32BasicType() == false)
						{
							return false;
						}
						childCount++;
					}
				}

				if (childCount >= gridRange.CellCount)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks if the item is an array of structs containing scalar types.
		/// </summary>
		public bool IsArrayOfStructAndIsGridCompatible(
			JVGridRange gridRange)
		{
			// As in IsGridCompatibleArray, an empty range is accepted without checks.
			if (gridRange.ColCount < 1 || gridRange.RowCount < 1)
			{
				return true;
			}

			var stxArrayItem = this as StxArrayItem;
			if (stxArrayItem != null)
			{
				if (stxArrayItem.Length < gridRange.RowCount)
				{
					return false;
				}

				if (stxArrayItem.ChildrenCount() < 1)
				{
					return false;
				}

				// Every row must be a struct or structref; a single other element rejects the
				// array.
				foreach (var child in stxArrayItem.Children)
				{
					if (child.StxType != StxItemType.Struct && 
						child.StxType != StxItemType.Structref)
					{
						return false;
					}
				}

				// Only the first row's members are checked for column count and scalar types, on
				// the assumption that all rows share one layout.
				var structRow = stxArrayItem.Children[0] as StxStructBaseItem;
				if (structRow == null)
				{
					return false;
				}

				if (structRow.ChildrenCount() < gridRange.ColCount)
				{
					return false;
				}

				var isValid = true;
				// The loop does not stop at the first non-scalar member, but any one of them makes
				// the result false.
				foreach (var structItem in structRow.Children)
				{
					if (_listScalarTypes.Contains(structItem.StxType) == false)
					{
						isValid = false;
					}
				}

				return isValid;
			}
			return false;
		}

		#endregion IsGridCompatibleArray

		#region GetSortedChildren

		/// <summary>
		/// Orders by absolute register address; an unresolved address is -1, so such items sort
		/// first, and a null on either side counts as equal.
		/// </summary>
		public int AddressComparer(IStxBaseItem item1,
			IStxBaseItem item2)
		{
			if (item1 == null || item2 == null)
			{
				return 0;
			}

			return item1.AbsoluteRegisterAddress - item2.AbsoluteRegisterAddress;
		}

		public List<IStxBaseItem> GetSortedChildren()
		{
			var childrenSorted = new List<IStxBaseItem>(GetChildren());
			// Sorts a copy, so GetChildren order is untouched; List.Sort is not stable, so
			// children with equal addresses may come out in any order.
			childrenSorted.Sort(this.AddressComparer);
			return childrenSorted;
		}

		#endregion GetSortedChildren

		#region helper method: GetChildViewIndex

		/// <summary>
		/// Gives the position of childItem in declaration order, matched with Equals, or -1 when
		/// absent. GetDynamicMetaInfo uses it to keep each column's view position apart from its
		/// address order.
		/// </summary>
		protected int GetChildViewIndex(
			IStxBaseItem childItem)
		{
			int childViewIndex = 0;
			foreach (IStxBaseItem iter in GetChildren())
			{
				if (iter.Equals(childItem))
				{
					return childViewIndex;
				}
				childViewIndex++;
			}
			return -1;
		}

		#endregion

		#region Helper

		private static String replaceRawTextArraySizeWithEmptyBrackets(String innerText)
		{
			// Matches a bracketed number after a word character, so Data[10] becomes Data[], while
			// a bracket at the start or after another bracket stays: a[1][2] becomes a[][2].
			var regex = @"(?<=\w)\[\d+\]";
			var noSizeArraytext = Regex.Replace(innerText, regex, "[]");
			return noSizeArraytext;
		}

		#endregion // Helper

		#region GetDynamicMetaInfo

		/// <summary>
		/// With a non-blank endpoint, walks down the children one arrow-separated segment at a
		/// time. Recipes[20]-&gt;Steps finds the child shown as Recipes[] and then asks it for
		/// Steps. When the path ends it describes this item as a table, and an unmatched segment
		/// returns null.
		/// </summary>
		public IStxDynamicMetaInfo GetDynamicMetaInfo(
			string sEndpoint)
		{

			if (string.IsNullOrEmpty(sEndpoint) == false && string.IsNullOrEmpty(sEndpoint.Trim()) == false)
			{
				var sElementToDisplay = sEndpoint;
				sElementToDisplay = replaceRawTextArraySizeWithEmptyBrackets(sElementToDisplay);

				var sNextEndpoint = "";

				sEndpoint = sEndpoint.Trim();
				var iImAt = sEndpoint.IndexOf("->", StringComparison.Ordinal);
				if (iImAt > -1)
				{
					sElementToDisplay = sEndpoint.Substring(0, iImAt);
					sElementToDisplay = replaceRawTextArraySizeWithEmptyBrackets(sElementToDisplay);

					// The rest after the first arrow is passed to the child; when nothing is left,
					// the child builds its own meta info.
					sNextEndpoint = sEndpoint.Substring(iImAt + 2).Trim();
				}

				foreach (var child in GetChildren())
				{
					// Matching is case-insensitive and takes the first child whose display name
					// fits.
					if (child.DisplayName.Equals(sElementToDisplay,
						StringComparison.OrdinalIgnoreCase))
					{
						return child.GetDynamicMetaInfo(sNextEndpoint);
					}
				}

				return null;
			}

			var meta = new StxDynamicMetaInfo();

			// Try to find out if it's a value array or an struct.
			var arrayItem = this as StxArrayItem;

			// Check if array item is present!			
			if ((arrayItem == null) || (arrayItem.Length < 1))
			{
				return meta;
			}

			// Start address, total size and row count are set before the layout is known; the
			// branches below fill in columns and mark the result valid.
			meta.StartAddress = arrayItem.AbsoluteRegisterAddress;
			meta.WholeBlockSize = arrayItem.Size;
			meta.RowCount = arrayItem.ChildrenCount();

			if (arrayItem.ChildrenCount() < 1)
			{
				return meta;
			}

			//Struct Array
			if (arrayItem.FirstChild is StxStructBaseItem)
			{
				var structChild = arrayItem.FirstChild as StxStructBaseItem;

				// Check array children (2nd child child) amount and struct type items
				var childAmount = arrayItem.GetChildren().Count;

				var structChildAmount = structChild.ChildrenCount();
				if ((childAmount < 1) || (structChildAmount < 1))
				{
					return meta;
				}

				meta.StartAddress = arrayItem.AbsoluteRegisterAddress;
				meta.RowCount = childAmount;
				meta.ColCount = structChildAmount;
				meta.RowOffset = structChild.Size;

				int currentColIndex = 0;

				foreach (var child in structChild.GetSortedChildren())
				{
					int tempOffset = child.RelativeRegisterAddress;
					int tempSize = child.Size;
					int tempLength = 0;

					var stringStructItem = child as StxStringItem;
					if (stringStructItem != null)
					{
						tempLength = stringStructItem.Length;
					}

					meta.AddColType(currentColIndex++,
						structChild.GetChildViewIndex(child),
						child.StxType,
						tempOffset,
						tempSize,
						tempLength);
				}

				meta.IsValid = true;
				return meta;
			}

			//Array Array
			var arrayChild = arrayItem.Children[0] as StxArrayItem;
			// Array of arrays with Abs access: columns follow the first inner array in declaration
			// order, use relative addresses as offsets, and RowOffset is the sum of their register
			// sizes.
			if (arrayChild != null
					&& arrayChild.ChildrenCount() > 0
					&& arrayItem.StxAccessType == StxAccessType.Abs)
			{
				meta.RowCount = arrayItem.GetChildren().Count;
				meta.ColCount = arrayChild.ChildrenCount();

				int colIndex = 0;
				foreach (var child in arrayChild.Children)
				{
					int tempOffset = child.RelativeRegisterAddress;
					int tempSize = child.Size;
					int tempLength = 0;

					var stringStructItem = child as StxStringItem;
					if (stringStructItem != null)
					{
						tempLength = stringStructItem.Length;
					}

					meta.AddColType(colIndex, colIndex,
						child.StxType,
						tempOffset,
						tempSize,
						tempLength);
					colIndex++;

					meta.RowOffset += child.RegisterSize;
				}

				meta.IsValid = true;
				return meta;
			}

			// Actual Array
			arrayChild = arrayItem.Children[0] as StxArrayItem;
			// Same shape with Ind access. Sizes are in bytes, and each offset is taken from the
			// array start, so an outer array at 200 with an element at 208 gives offset 8.
			if (arrayChild != null
					&& arrayChild.ChildrenCount() > 0
					&& arrayItem.StxAccessType == StxAccessType.Ind)
			{
				meta.RowCount = arrayItem.GetChildren().Count;
				meta.ColCount = arrayChild.ChildrenCount();

				int colIndex = 0;
				foreach (var child in arrayChild.Children)
				{
					int tempSize = child.ByteSize;
					int tempLength = 0;
					var stringStructItem = child as StxStringItem;
					if (stringStructItem != null)
					{
						tempLength = stringStructItem.Length;
					}

					meta.AddColType(colIndex, colIndex,
						child.StxType,
						child.AbsoluteRegisterAddress - arrayItem.AbsoluteRegisterAddress,
						tempSize,
						tempLength);
					colIndex++;

					meta.RowOffset += child.ByteSize;
				}

				meta.IsValid = true;
				return meta;
			}

			// Special handling of string arrays!!!
			if (arrayItem.FirstChild is StxStringItem
					&& arrayItem.StxAccessType == StxAccessType.Abs)
			{
				meta.RowCount = arrayItem.GetChildren().Count;
				meta.ColCount = 1;
				var stxStringItem = arrayItem.FirstChild as StxStringItem;
				meta.AddColType(0,
						0,
						stxStringItem.StxType,
						stxStringItem.RelativeRegisterAddress,
						stxStringItem.Size,
						stxStringItem.Length);
				meta.RowOffset = stxStringItem.RegisterSize;

				meta.IsValid = true;
				return meta;
			}

			// Array of basic types !!!!!!
			var arrChild = arrayItem.FirstChild;
			// Array of scalars, where the element itself must have Ind access: one column at
			// offset 0, and each row spans one element's Size.
			if (arrChild != null && arrChild.IsScalarType && arrChild.StxAccessType == StxAccessType.Ind)
			{
				var childrenCount = arrayItem.GetChildren().Count;
				if (childrenCount < 1)
				{
					return meta;
				}

				meta.StartAddress = arrayItem.AbsoluteRegisterAddress;
				meta.RowCount = childrenCount;
				meta.ColCount = 1;
				meta.RowOffset = arrChild.Size;
				meta.AddColType(0, 0, arrChild.StxType, 0, arrChild.Size, 0);

				meta.IsValid = true;
				return meta;
			}

			// Any other layout returns the meta info as set above, without marking it valid.
			return meta;
		}

		#endregion // GetDynamicMetaInfo

		#region GetJVSVarType

		/// <summary>
		/// Maps the item type onto the view variable kind; None and any type not listed give None.
		/// </summary>
		public JVSVarType GetJVSVarType()
		{
			switch (StxType)
			{
				case StxItemType.None: break;
				case StxItemType.Bit:
				case StxItemType.StefeFloat:
				case StxItemType.StefeDouble:
				case StxItemType.Char:
				case StxItemType.LongUInt:
					return JVSVarType.Text;

				case StxItemType.SmallInt:
				case StxItemType.Int:
				case StxItemType.Pointer:
				case StxItemType.Double:
				case StxItemType.Float:
				case StxItemType.Long:
				case StxItemType.UTinyInt:
				case StxItemType.UInt:
				case StxItemType.SmallUInt:
				case StxItemType.USmallInt:
					return JVSVarType.Scalar;

				case StxItemType.AsciiString:
				case StxItemType.TinyInt:
				case StxItemType.String:
					return JVSVarType.String;

				case StxItemType.Array:
					return JVSVarType.Array;
				case StxItemType.Struct:
				case StxItemType.Structref:
					return JVSVarType.Cluster;
				default:
					return JVSVarType.None;
			}
			return JVSVarType.None;
		}

		#endregion GetJVSVarType

		#region StxAccessType

		public StxAccessType StxAccessType { get; set; }

		#endregion StxAccessType

		#region GetResidentItem

		private IStxBaseItem _residentItem;
		private bool _residentItemComputed;

		/// <summary>
		/// Items with Ind access are their own resident item. For any other item the lookup runs
		/// once, through the memory item of the given file, and its outcome, null included, is
		/// cached for later calls whatever file is passed then.
		/// </summary>
		public IStxBaseItem GetResidentItem(
			ITagDBFile tagDBFile)
		{
			if (StxAccessType == StxAccessType.Ind)
			{
				return this;
			}

			if (this._residentItemComputed)
			{
				return this._residentItem;
			}

			// The flag is set before the lookup, so a missing scope or memory item also leaves
			// null cached for good.
			this._residentItemComputed = true;

			var scope = Scope;
			if (scope == null)
			{
				return null;
			}

			if (tagDBFile.StxMemoryItem != null)
			{
				this._residentItem = tagDBFile.StxMemoryItem.GetItemsResidentItem(this);
				if (this._residentItem != null)
				{
					return this._residentItem;
				}
			}
			return null;
		}

		#endregion GetResidentItem

		#region IsPointer

		protected bool m_isPointer = false;

		/// <summary>
		/// The base value is false until a derived class sets it through the protected setter.
		/// </summary>
		public virtual bool IsPointer
		{
			get 
			{
				return m_isPointer;
			}
			protected set { m_isPointer = value; }
		}

		public virtual bool CanBeIndirect
		{
			// The base item never allows indirect access; derived items may override this.
			get { return false; }
		}

		#endregion

		#region GetStructureItemAccessPath

		/// <summary>
		/// Build a structure access path out of a structure path name. (e.g. ".1.1").
		/// </summary>
		/// <param name="sEndpoint">Path name of a structure, e.g. "MyStructure->mIndex1->mIndex2"</param>
		/// <returns>Access path, e.g. ".1.1"</returns>
		public String GetStructureItemAccessPath(
			string sEndpoint)
		{

			// Returns the dotted child positions for an arrow-separated member path. With A at
			// position 2 among this item's children and B at position 0 in A, the path A->B gives
			// 2.0.
			if (string.IsNullOrEmpty(sEndpoint) || (string.IsNullOrEmpty(sEndpoint.Trim())))
			{
				return "";
			}

			var sElementToDisplay = sEndpoint;

			var sNextEndpoint = "";

			sEndpoint = sEndpoint.Trim();
			var iImAt = sEndpoint.IndexOf("->", StringComparison.Ordinal);
			if (iImAt > -1)
			{
				// Unlike GetDynamicMetaInfo, array sizes are not stripped here, so segments must
				// match display names exactly apart from case.
				sElementToDisplay = sEndpoint.Substring(0, iImAt);
				sNextEndpoint = sEndpoint.Substring(iImAt + 2).Trim();
			}

			var childCount = 0;
			foreach (var child in GetChildren())
			{
				if (child.DisplayName.Equals(sElementToDisplay, StringComparison.OrdinalIgnoreCase))
				{
					// A bit member ends the path with its register bit instead of its own
					// position, so the caller's prefix gives results such as 1.<Bit>:3.
					if (child is StxBitItem)
					{
						var reg_bit = ((child as StxBitItem).RegisterBit);
						return "<Bit>:" + reg_bit;
					}

					var tmpChildEndpoint = child.GetStructureItemAccessPath(sNextEndpoint);
					if (string.IsNullOrEmpty(tmpChildEndpoint) == false)
					{
						return childCount + "." + tmpChildEndpoint;
					}
					else
					{
						// An empty result from the child (a leaf, or a later segment that did not
						// match) leaves just this position.
						return childCount.ToString();
					}
				}
				// Counts every child, matched or not, so the number is the position in GetChildren
				// order.
				childCount++;
			}
			return "";
		}

		#endregion //GetStructureItemAccessPath

		#region Helper

		/// <summary>
		/// Convenience method: return the first found child of a given type
		/// </summary>
		public IStxBaseItem GetFirstChildOfType(StxItemType itemType)
		{
			// Checks children in GetChildren order and returns null when none has the given type.
			foreach (var child in GetChildren())
			{
				if (child.StxType == itemType) { return child; }
			}
			return null;
		}

		#endregion

		#endregion methods of IStxBaseItem
	}
}
