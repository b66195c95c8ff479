/*
 * Describes a string tag that is plain, a register string or a pointer, and derives its register
 * count and byte size from Length and those flags. StxType reports only String or RegString, and
 * pointers show only through the "p" prefix on TypeName.
 */
using System;
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    [ComVisible(false)]
    public class StxStringItem : StxBaseItem
    {
        public StxStringItem(Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile, bool bIsRegString, bool isPointer) : base(tagDBFile)
        {
            IsRegString = bIsRegString;
            IsPointer = isPointer;
        }

        public bool IsRegString { get; set; }

        public override StxItemType StxType
        {
            get { return IsRegString ? StxItemType.RegString : StxItemType.String; }
        }

        public override object Clone()
        {
            return new StxStringItem(TagDBFile, IsRegString, IsPointer);
        }

        public override IStxBaseItem CopyMembersTo(IStxBaseItem other)
        {
            if (other == null) return null;
            StxStringItem item = other as StxStringItem;
            if (item == null)
                return null;
            item.Length = Length;
            item.IsRegString = IsRegString;
            item.IsPointer = IsPointer;
            return base.CopyMembersTo(other);
        }

        public override string TypeName
        {
            get { return IsPointer ? "p" + JVConvert.ToEnumDescription(StxType) : JVConvert.ToEnumDescription(StxType); }
        }

        public override int Size
        {
            get
            {
                // Reading Size changes state: a bit-access string in a scope whose language is
                // Get32CPP is switched to no access type before counting.
                if (StxAccessType == StxAccessType.bit)
                {
                    var scope = Scope;
                    if ((scope != null) && (scope.TagDBFileLanguage == TagDBFileLanguage.Get32CPP))
                    {
                        StxAccessType = StxAccessType.none;
                    }
                }

                int uSize = 0;
                switch (StxAccessType)
                {
                    case StxAccessType.none:
                        // Plain strings take one register for the first character and one for each
                        // further three: Length 7 gives 1 + ceil(6/3) = 3, and Length 0 or 1 gives
                        // 1. Access types other than none and word give 0.
                        if (IsPointer)
                            uSize = 1;
                        else
                            uSize = 1 + (int)Math.Ceiling(((double)Length - 1) / 3);
                       break;
                    case StxAccessType.word:
                        uSize = ByteSize;
                        break;
               }
                return uSize;
            }
        }

        public override int ByteSize
        {
            get
            {
                if (IsPointer) return 4;
                // Register strings fill whole 4-byte registers, so Length 7 gives 3 × 4 = 12
                // bytes, while a plain string of Length 7 gives Length + 1 = 8.
                if (IsRegString)
                    return (1 + (int)Math.Ceiling(((double)Length - 1) / 3)) * 4;
                return (Length + 1);
            }
        }

        public int Length { get; set; }
    }
}
