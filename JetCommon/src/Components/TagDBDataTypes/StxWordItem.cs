/*
 * Represents a word tag of 2 bytes; its Size is 2 under word access and 1 under any other access
 * type.
 */
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    public class StxWordItem : StxBaseItem
    {
        public StxWordItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile) : base(tagDBFile)
        {
        }

        public override object Clone()
        {
            // Clone carries over only the tag database file.
            return new StxWordItem(TagDBFile);
        }

        public override StxItemType StxType
        {
            get { return StxItemType.Word; }
        }

        public override int ByteSize
        {
            get { return 2; }
        }

        public override int Size
        {
            get { return StxAccessType != StxAccessType.word ? (1) : 2; }
        }
    }
}
