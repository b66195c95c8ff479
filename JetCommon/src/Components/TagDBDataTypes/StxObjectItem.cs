/*
 * A struct-like tag item whose type is reported as ecObject; sizing, child sorting and address
 * resolution come from StxStructBaseItem.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.TagDbFile;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Components.TagDBDataTypes
{
	[ComVisible(false)]
	public class StxObjectItem : StxStructBaseItem
	{
        public StxObjectItem(TagDBFile tagDBFile) : base(tagDBFile) { }

		public override StxItemType StxType
		{
			get
			{
				return StxItemType.ecObject;
			}
		}

		/// <summary>
		/// Only the file reference and a byte size taken from the tag DB are copied; children are
		/// not cloned.
		/// </summary>
		public override object Clone()
		{
			StxObjectItem clone = new StxObjectItem(TagDBFile);

			if (_byteSizeFromTagDB != null)
				clone.SetByteSize((int)_byteSizeFromTagDB);

			return clone;
		}
	}
}
