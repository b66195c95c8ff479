/*
 * Represents an output entry that reports type Output, a byte size of 1 and a size of 1, whatever
 * its access type.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [ComVisible(false)]
    public class StxOutputItem : StxBaseItem
    {
        public StxOutputItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile) : base(tagDBFile)
        {
        }

        public override object Clone()
        {
            // Clone carries over only the tag database file.
            return new StxOutputItem(TagDBFile);
        }

        public override StxItemType StxType
        {
            get { return StxItemType.Output; }
        }

        public override int ByteSize
        {
            get { return 1;}
        }

        public override int Size
        {
            get {return 1;}
        }
    }
}
