/*
 * Maps StxItemType values to new item objects bound to a given tag database file, and maps type
 * names back to StxItemType values. Create picks the concrete class and the flags passed to its
 * constructor. Any type without a case, Unknown included, yields null. Feeding FromNameToType
 * output into Create therefore gives null for empty, unrecognized or "Pointer" names.
 */
using System;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Common.Components.TagDBDataTypes
{
    public class StxItemFactory
    {
        public static StxBaseItem Create(StxItemType type, Solnolia.Common.JetViewSystem.TagDbFile.TagDBFile tagDBFile)
        {
            switch (type)
            {
                case StxItemType.Flag:
                    return new StxFlagItem(tagDBFile);
                case StxItemType.Bool:
                    return new StxBoolItem(tagDBFile);
                case StxItemType.Bit:
                    return new StxBitItem(tagDBFile);
                case StxItemType.Int16:
                    // Int16 and the 32-bit names share StxIntItem and differ only by this flag, so
                    // Int and Int32 produce identical objects; Int16Native uses its own class
                    // below.
                    return new StxIntItem(tagDBFile, true);
                case StxItemType.Int:
                case StxItemType.Int32:
                    return new StxIntItem(tagDBFile, false);
                case StxItemType.Float16:
                    return new StxFloatItem(tagDBFile, true);
                case StxItemType.Float:
                    return new StxFloatItem(tagDBFile, false);
                // The string flags are (is register string, is pointer): PString is a pointer
                // string, String a plain one and RegString a register string. A PString item still
                // reports StxType String.
                case StxItemType.PString:
                    return new StxStringItem(tagDBFile, false, true);
                case StxItemType.String:
                    return new StxStringItem(tagDBFile, false, false);
                case StxItemType.RegString:
                    return new StxStringItem(tagDBFile, true, false);
                case StxItemType.Input:
                    return new StxInputItem(tagDBFile);
                case StxItemType.Output:
                    return new StxOutputItem(tagDBFile);
                case StxItemType.Scope:
                    return new StxScopeItem(tagDBFile);
                case StxItemType.Array:
                    return new StxArrayItem(tagDBFile);
                case StxItemType.Struct:
                    return new StxStructItem(tagDBFile);
                case StxItemType.Object:
                    return new StxObjectItem(tagDBFile);
                case StxItemType.FlagsList:
                    return new StxBitsList(tagDBFile);
                case StxItemType.Memory:
                    return new StxMemoryItem(tagDBFile);
                case StxItemType.Byte:
                    return new StxByteItem(tagDBFile);
                case StxItemType.Double:
                    return new StxDoubleItem(tagDBFile);
                case StxItemType.Word:
                    return new StxWordItem(tagDBFile);
                case StxItemType.Char:
                    return new StxCharItem(tagDBFile);
                case StxItemType.Int8:
                    return new StxInt8Item(tagDBFile);
                case StxItemType.Int16Native:
                    return new StxInt16Item(tagDBFile);
                case StxItemType.DWord:
                    return new StxDWordItem(tagDBFile);
            }
            return null;
        }

        public static StxItemType FromNameToType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return StxItemType.Unknown;

            // "Pointer" maps to Unknown, before the name lookup, which also knows the name.
            if (typeName.Equals("Pointer",StringComparison.OrdinalIgnoreCase))
            {
                 return StxItemType.Unknown;
            }

            StxItemType type;
            // TryParse ignores case and also accepts numeric text and comma-separated names, so
            // "5" yields the value 5 even if no member has it.
            if(System.Enum.TryParse<StxItemType>(typeName, true, out type))
                return type;
            
            return StxItemType.Unknown;
        }
    }
}
