/*
 * Models a memory area made of segments. Each segment maps an inclusive register range Start to
 * End onto a byte window beginning at Offset. AddSegment keeps the register ranges free of
 * overlap. The address conversion finds the segment whose byte window holds an address and turns
 * the byte position into a register number. Children are expected to be scope items whose own
 * children can be matched by display name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [DebuggerDisplay("FullName: {FullName}, Name: {MemoryName}, Type: {MemoryType}, No of Segments: {Segments.Count}")]
    public class StxMemoryItem : StxCompositeBaseItem, IStxMemoryItem
    {
        private readonly List<StxSegmentItem> _segments;
        public StxMemoryItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile) : base(tagDBFile)
        {
            AbsoluteRegisterAddressComputed = true; //always TRUE, the memory has no register. It's a Exception of the Rule.
            _segments = new List<StxSegmentItem>();
            // Segments is a read-only live view over _segments, so callers see later additions but
            // can only add through AddSegment.
            Segments = new ReadOnlyCollection<StxSegmentItem>(_segments);
        }

        public string MemoryName { get; set; }
        public string MemoryType { get; set; }
        public ReadOnlyCollection<StxSegmentItem> Segments { get; private set; }

        public override object Clone()
        {
            // Clone returns an empty memory item with no names or segments; this CopyMembersTo
            // override copies only MemoryName and MemoryType before the base copy.
            return new StxMemoryItem(TagDBFile);
        }

        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            if (other == null) return null;
            StxMemoryItem item = other as StxMemoryItem;
            if (item == null)
                return null;
            item.MemoryName = MemoryName;
            item.MemoryType = MemoryType;
            return base.CopyMembersTo(other);
        }

        public bool Overlap(StxSegmentItem segment)
        {
            return Overlap(segment.Start, segment.End);
        }

        public bool Overlap(int start, int end)
        {
            var segs = _segments;
            foreach (StxSegmentItem seg in segs)
            {
                // Ranges are inclusive. The new range overlaps if either end lies inside a segment
                // or it strictly encloses one; for example, an existing 10 to 20 rejects 20 to 30
                // (shared 20) and 5 to 25 (encloses it).
                if (((seg.Start <= start) && (seg.End >= start)) || ((seg.Start <= end) && (seg.End >= end)) || ((seg.Start > start) && (seg.End < end)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects reversed ranges (Start beyond End) and any range touching
        /// an existing segment. Returns false instead of throwing.
        /// </summary>
        public bool AddSegment(StxSegmentItem segment)
        {
            if (segment.Start > segment.End) return false;
            if (Overlap(segment.Start, segment.End))
                return false;
            _segments.Add(segment);
            return true;
        }

        private StxSegmentItem FindSegmentByAddress(int address)
        {
            var segs = _segments;
            foreach (StxSegmentItem seg in segs)
            {
                // Byte windows are checked in insertion order and the first hit wins; AddSegment
                // compares only register ranges, not these windows.
                if ((seg.Offset <= address) && (seg.Offset + seg.MemorySize > address))
                    return seg;
            }
            return null;
        }

        private int CalcAbsoluteMemoryToRegisterAddress(int address)
        {
            StxSegmentItem segment = FindSegmentByAddress(address);
            if (segment != null)
            {
                // Each register spans 4 bytes. With Start 100, End 109 and Offset 0 (40 bytes),
                // address 13 gives 100 + 13/4 = 103; address 40 finds no segment and gives -1.
                return segment.Start + ((address - segment.Offset) / 4);
            }
            return -1;
        }

        public bool CalcAbsoluteMemoryToRegisterAddress(IStxBaseItem item, out int address)
        {
            // The item's AbsoluteRegisterAddress is used here as a byte address within the memory.
            // A result of -1 is reported as failure.
            address = CalcAbsoluteMemoryToRegisterAddress(item.AbsoluteRegisterAddress);
            return address >= 0;
        }

        public IStxBaseItem GetItemsResidentItem(IStxBaseItem itemInRegister)
        {
            foreach (IStxBaseItem st in Children)
            {
                var scope = st as StxScopeItem;
                // The first child that is not a scope ends the whole search with null, even if
                // later children are scopes.
                if (scope == null) return null;
                foreach (IStxBaseItem item in scope.GetChildren())
                {
                    string name = item.GetDisplayName();
                    string name1 = itemInRegister.GetDisplayName();
                    // Names compare ordinally; only direct children of scopes are searched, and
                    // the first match is returned.
                    if (name == name1)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }
}
