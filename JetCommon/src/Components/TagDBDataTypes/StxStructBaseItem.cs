/*
 * Base class for struct-like composite tag items that works out their size from their children and
 * their absolute register address from their parent. ByteSize returns a value set from the tag DB
 * when one exists; otherwise it lays the children out with alignment padding. Size instead sums
 * the child sizes for items with no access. Children are kept ordered by relative address whenever
 * CheckChildrenListForSorting triggers a sort.
 */
using System;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Common.Contracts.TagDB;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.TagDBDataTypes
{
	[ComVisible(false)]
	public abstract class StxStructBaseItem : StxCompositeBaseItem
	{
		#region Attributes

		protected int? _byteSizeFromTagDB;

		#endregion

		protected StxStructBaseItem(TagDBFile tagDBFile) : base(tagDBFile) {}

		public override Int32 Size
		{
			get
			{
				// For an item with no access, Size is the unpadded sum of the child Size values
				// rather than the aligned ByteSize.
				if (StxAccessType == StxAccessType.ecNoAccess)
				{
					var tempSize = 0;
					foreach (var child in Children)
						tempSize += child.Size;
					return tempSize;
				}
				return ByteSize;
			}
		}

		public override void Sort(bool sortRecursive)
		{
			// Only the direct children are sorted, under SyncObject.
			lock(SyncObject)
				Children.Sort(StxItemComparer.RelativeAddressSorter);
		}

		protected override void CheckChildrenListForSorting()
		{
			Sort(false);
		}

		#region Size

		public override int ByteSize
		{
			get
			{
				// A size set through SetByteSize takes precedence over the computed layout.
				if (_byteSizeFromTagDB != null)
					return (int)_byteSizeFromTagDB;
				int size = 0;
				foreach (StxBaseItem item in Children)
				{
					// Strings are aligned to 4 bytes both before and after. Example: at size 3, a
					// 5-byte string pads to 4, adds 5 to reach 9, then pads to 12.
					if (item is StxStringItem)
					{
						size += (size % 4 != 0 ? 4 - size % 4 : 0);//Check for alligned arrays
						size += (item as StxStringItem).ByteSize;
						size += (size % 4 != 0 ? 4 - size % 4 : 0);
					}
					else
					{
						// Other items align to their own size, except 8-byte items, which get only
						// 4-byte alignment. Example: at size 6, a 4-byte item pads to 8 and then
						// adds 4, giving 12. Sizes other than 1, 2, 4 and 8 add nothing.
						switch (item.ByteSize)
						{
							case 1:
								size += item.ByteSize;
								break;
							case 2:
								size += size % 2 != 0 ? 2 - size % 2 : 0;
								size += item.ByteSize;
								break;
							case 4:
								size += size % 4 != 0 ? 4 - size % 4 : 0;
								size += item.ByteSize;
								break;
							case 8:
								size += size % 4 != 0 ? 4 - size % 4 : 0;
								size += item.ByteSize;
								break;
							default:
								// item kommen über .ByteSize jetzt auch noch Strings dazu. Der Fall muss extra abgefangen werden, da weiter oben bereits eine Ergänzung des Strings erfolgt.
								break;
						}
					}
				}
				// The total is rounded up to a multiple of 4; for example, 13 becomes 16.
				size += (size % 4 != 0 ? 4 - size % 4 : 0);
				return size;
			}
		}

		public void SetByteSize(int nSize)
		{
			_byteSizeFromTagDB = nSize;
		}
		#endregion

		#region CalculationItem
		public override bool ComputeRegisterAddress()
		{
			if (AbsoluteRegisterAddressComputed)
				return true;
			// Top-level items, and items directly under a scope, use their relative address as
			// their absolute address.
			if ((Parent == null) || (Parent is StxScopeItem))
				_absoluteRegisterAddress = _relativeRegisterAddress;
			else
			{
				var parentAbsoluteRegisterAddress = Parent.AbsoluteRegisterAddress;
				// A negative parent address means the parent is not resolved yet. Returning false
				// leaves the computed flag unset, so a later call tries again.
				if (parentAbsoluteRegisterAddress < 0)
					return false;
				//Im T-Code gibt es -666 als invalid R.A. -> Das hier ist Grenzwertig
				_absoluteRegisterAddress = (_relativeRegisterAddress < 0? parentAbsoluteRegisterAddress: parentAbsoluteRegisterAddress + _relativeRegisterAddress);
			}
			AbsoluteRegisterAddressComputed = true;
			return true;
		}
		#endregion
	}
}
