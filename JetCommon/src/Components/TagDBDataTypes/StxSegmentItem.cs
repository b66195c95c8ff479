/*
 * Describes one memory segment: an inclusive register range Start to End, plus the byte Offset
 * where it begins inside its StxMemoryItem. StxMemoryItem uses these values for overlap checks and
 * address conversion.
 */
using System.Diagnostics;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [DebuggerDisplay("Start {Start}, End {End}, Offset {Offset}")]
    public class StxSegmentItem : StxBaseItem
    {
        private const int StxMemorySize = 4;
        public StxSegmentItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile) : base(tagDBFile)
        {
            AbsoluteRegisterAddressComputed = true;//always TRUE, the memory has no register. It's a Exception of the Rule.
        }

        public int Start { get; set; }
        public int End { get; set; }
        public int Offset { get; set; }
        /// <summary>
        /// Four bytes per register, with both ends counted: Start 0 and End 3 give 4 registers, 16
        /// bytes; End below Start gives zero or a negative size.
        /// </summary>
        public int MemorySize { get { return ((End - Start) + 1) * 4; } }

        public override object Clone()
        {
            return new StxSegmentItem(TagDBFile);
        }

        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            if (other == null) return null;
            StxSegmentItem item = other as StxSegmentItem;
            if (item == null)
                return null;
            item.Start = Start;
            item.End = End;
            item.Offset = Offset;
            return base.CopyMembersTo(other);
        }
    }
}
