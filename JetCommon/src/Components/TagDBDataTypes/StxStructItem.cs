/*
 * Represents a struct tag. Clone builds a fresh struct on the same tag database file and copies
 * over only the byte size read from the tag database, when one is stored.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [ComVisible(false)]
    public class StxStructItem : StxStructBaseItem
    {
        public StxStructItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile) : base(tagDBFile)
        {
        }

        public override StxItemType StxType
        {
            get { return StxItemType.Struct; }
        }

        public override object Clone()
        {
            StxStructItem item = new StxStructItem(TagDBFile);
            if (_byteSizeFromTagDB.HasValue)
                item.SetByteSize(_byteSizeFromTagDB.GetValueOrDefault());
            return item;
        }
    }
}
