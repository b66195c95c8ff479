/*
 * Builds a temporary tree of Stx items that mirrors a source array variable: one nested
 * StxArrayItem per dimension and one leaf item per element. The static entry point creates a
 * single-use instance whose two counters, _nextAddress and _nextResidentByteOffset, advance as
 * leaves are created depth-first, so element order decides the addresses. Flag, integer, float and
 * real-string types get consecutive register addresses starting at the source number. Resident
 * types get consecutive byte offsets from zero, converted to register offsets in steps of four
 * bytes. Unsupported types or unusable dimensions yield null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;

namespace Solnolia.Common.JetViewSystem.TagDbFile
{
    public class TempStxItemCreator
    {
        #region --- Static Methods ---

        /// <summary>
        /// Each call uses a fresh instance, so both counters start again. The result is null when
        /// Create rejects the type or the dimensions.
        /// </summary>
        public static StxBaseItem CreateTempTagDBArraySource(string sName, int nSourceSize, string sSourceDimensions, int nSourceNumber, Jet32DataTypes sourceVarType, int nStringLenght = -1)
        {
            var tempStxItemCreator = new TempStxItemCreator(sName, nSourceSize, sSourceDimensions, nSourceNumber, sourceVarType, nStringLenght);
            return tempStxItemCreator.Create();
        }

        #endregion

        #region --- Constructor ---

        /// <summary>
        /// A positive nSourceSize overrides sSourceDimensions with a single dimension, e.g. 12
        /// gives "[12]".
        /// </summary>
        private TempStxItemCreator(string name, int nSourceSize, string sSourceDimensions, int sourceNumber, Jet32DataTypes sourceVarType, int stringLenght = -1)
        {
            _name = name;
            if (nSourceSize > 0)
            {
                _sourceDimensions = '[' + nSourceSize.ToString() + ']';
            }
            else
            {
                // For RealString only a positive nSourceSize makes an array: its dimension string
                // is ignored and _sourceDimensions stays null, so Create returns null.
                if (sourceVarType != Jet32DataTypes.RealString)
                {
                    _sourceDimensions = sSourceDimensions;
                }
            }
            _sourceNumber = sourceNumber;
            _sourceVarType = sourceVarType;
            _stringLenght = stringLenght;
            // Both counters start at zero. Create resets _nextAddress to the source number before
            // any leaf is built, while resident byte offsets really count from 0.
            _nextAddress = 0;
            _nextResidentByteOffset = 0;
        }

        #endregion

        #region --- Member ---

        /// <summary>
        /// TagDB-Name von erstellen StxArrayItem
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Dimensionen der Ursprungsvariable, z.B. "[10][5]"
        /// </summary>
        private readonly string _sourceDimensions;
        /// <summary>
        /// Ursprungsnummer des Symbols/Variable
        /// </summary>
        private readonly int _sourceNumber;
        /// <summary>
        /// Variablentyp von ursprünglicher Variable/Symbol
        /// </summary>
        private readonly Jet32DataTypes _sourceVarType;
        /// <summary>
        /// Länge des Strings, falls es sich um eine Stringvariable handelt
        /// </summary>
        private readonly int _stringLenght;
        /// <summary>
        /// Die Register-Adresse der nächster Eigenschaft, welches von dieser Klasse anzulegen ist
        /// </summary>
        private int _nextAddress;
        /// <summary>
        /// Der Resident-Offset der nächster Eigenschaft, welches von dieser Klasse anzulegen ist
        /// </summary>
        private int _nextResidentByteOffset;

        #endregion

        #region --- Private Methods ---

        /// <summary>
        /// Erstellt eine neue Instanz um alle Properties einer Array-Variable zu füllen.
        /// </summary>
        private StxBaseItem Create()
        {
            // Covers a RealString without a positive size and an empty or null dimension string.
            if (string.IsNullOrEmpty(_sourceDimensions))
            {
                return null;
            }

            // Only the types in these two lists are handled, and any other type falls through to
            // the final null. The list decides the layout: ReadWrite with sequential register
            // addresses, or Direct with byte offsets.
            var listVarTypesNonResisent = new List<Jet32DataTypes>
            {
                Jet32DataTypes.BooleanField,
                Jet32DataTypes.Integer,
                Jet32DataTypes.Float,
                Jet32DataTypes.RealString
            };
            var listVarTypesResisent = new List<Jet32DataTypes>
            {
                Jet32DataTypes.ResidentBool,
                Jet32DataTypes.ResidentByte,
                Jet32DataTypes.ResidentDouble,
                Jet32DataTypes.ResidentDWord,
                Jet32DataTypes.ResidentFloat,
                Jet32DataTypes.ResidentInt8,
                Jet32DataTypes.ResidentInt16,
                Jet32DataTypes.ResidentInteger,
                Jet32DataTypes.ResidentWord,
                Jet32DataTypes.ResidentString,
                Jet32DataTypes.ResidentWString
            };

            if (listVarTypesNonResisent.Contains(_sourceVarType))
            {
                // Root array of a plain variable; the source number is formatted with the
                // invariant culture so the address string holds plain digits.
                var arrayItem = new StxArrayItem(null) { StxType = StxItemType.Array, Name = _name, StxAccessType = StxAccessType.ReadWrite };
                arrayItem.SetRelativeRegisterAddress(_sourceNumber.ToString(CultureInfo.InvariantCulture));
                arrayItem.StartIndex = 0;
                var listDimensions = new List<int>();
                // Splitting "[10][5]" on ']' gives "[10", "[5" and "", which trim to 10, 5 and an
                // empty string that ends the loop, so dimensions are listed outermost first.
                var arrSplitDimensions = _sourceDimensions.Split(']');
                foreach (var sDim in arrSplitDimensions)
                {
                    // Beginne an der ersten '['
                    var sDim2 = sDim.TrimStart('[').Trim();
                    // The first empty piece ends parsing, e.g. in "[10][][5]" the "[5]" is never
                    // read.
                    if (string.IsNullOrEmpty(sDim2))
                    {
                        break;
                    }
                    var nDim = JVConvert.toInt(sDim2);
                    // A zero or negative size rejects the whole variable; it is not skipped.
                    if (nDim < 1)
                    {
                        // Ungültige Dimension
                        return null;
                    }
                    listDimensions.Add(nDim);
                }
                // Leaf register addresses count from the source number, e.g. source 100 with
                // Integer "[2][3]" gives leaves 100 to 105 in row order.
                _nextAddress = _sourceNumber;
                // Recursion starts at level 0 with the root, which receives the outermost
                // dimension.
                AddSourceHelper(arrayItem, listDimensions, 0, _sourceVarType, _stringLenght);
                return arrayItem;
            }
            else if (listVarTypesResisent.Contains(_sourceVarType))
            {
                // Same parsing and tree building as the plain branch, but the root is Direct and
                // flagged as a custom resident item.
                var arrayItem = new StxArrayItem(null) { StxType = StxItemType.Array, Name = _name, StxAccessType = StxAccessType.Direct, IsCustomResidentItem = true };
                arrayItem.SetRelativeRegisterAddress(_sourceNumber.ToString(CultureInfo.InvariantCulture));
                arrayItem.StartIndex = 0;
                var listDimensions = new List<int>();
                var arrSplitDimensions = _sourceDimensions.Split(']');
                foreach (var sDim in arrSplitDimensions)
                {
                    // Beginne an der ersten '['
                    var sDim2 = sDim.TrimStart('[').Trim();
                    if (string.IsNullOrEmpty(sDim2))
                    {
                        break;
                    }
                    var nDim = JVConvert.toInt(sDim2);
                    if (nDim < 1)
                    {
                        // Ungültige Dimension
                        return null;
                    }
                    listDimensions.Add(nDim);
                }
                // Set as in the plain branch, though resident leaves compute their addresses from
                // _sourceNumber and byte offsets, not from this counter.
                _nextAddress = _sourceNumber;
                AddSourceHelper(arrayItem, listDimensions, 0, _sourceVarType, _stringLenght);
                return arrayItem;
            }
            return null;
        }

        /// <summary>
        /// Liefert die nächste Registeradresse, welche für die Eigenschaft genutzt werden soll.
        /// </summary>
        private int GetNextAddress(StxBaseItem item, int nInkrement = 1)
        {
            // Returns the address before advancing, so the first leaf gets the start value.
            // StxArrayItem nodes never consume addresses, and leaves advance by nInkrement, which
            // is the item's Size for real strings.
            var nNew = _nextAddress;
            if (!(item is StxArrayItem))
            {
                _nextAddress += nInkrement;
            }
            return nNew;
        }

        /// <summary>
        /// Liefert die nächste Residentadresse, welche für die Eigenschaft genutzt werden soll.
        /// </summary>
        private int GetNextResidentByteOffset(StxBaseItem item, int nStringLen = 0)
        {
            // Returns the offset before advancing by the element's byte width: 1 for Flag, Bool,
            // Byte and SByte, 2 for Int16 and Word, 4 for Int, UInt, Float, DWord and Register, 8
            // for Double. Any other StxType leaves the offset unchanged. E.g. three Double
            // elements get offsets 0, 8 and 16.
            var nNew = _nextResidentByteOffset;
            switch (item.StxType)
            {
                case StxItemType.Flag:
                    _nextResidentByteOffset++;
                    break;
                case StxItemType.Int:
                case StxItemType.UInt:
                    _nextResidentByteOffset += 4;
                    break;
                case StxItemType.Float:
                    _nextResidentByteOffset += 4;
                    break;
                case StxItemType.Bool:
                    _nextResidentByteOffset++;
                    break;
                case StxItemType.Byte:
                    _nextResidentByteOffset++;
                    break;
                case StxItemType.SByte:
                    _nextResidentByteOffset++;
                    break;
                case StxItemType.Int16:
                    _nextResidentByteOffset += 2;
                    break;
                case StxItemType.Word:
                    // Steuerung stellt immer short-Werte zur Verfügung.
                    _nextResidentByteOffset += 2;
                    break;
                case StxItemType.DWord:
                    _nextResidentByteOffset += 4;
                    break;
                case StxItemType.Register:
                    _nextResidentByteOffset += 4;
                    break;
                case StxItemType.Double:
                    _nextResidentByteOffset += 8;
                    break;
                case StxItemType.String:
                    // A String takes nStringLen plus one extra byte, e.g. length 10 advances by
                    // 11. A WString advances by exactly nStringLen, which its caller passes as the
                    // item's ByteSize.
                    _nextResidentByteOffset += nStringLen + 1;
                    break;
                case StxItemType.WString:
                    _nextResidentByteOffset += nStringLen;
                    break;
            }
            return nNew;
        }

        /// <summary>
        /// Berechnet die relative Adresse bzgl. der übergebenen StxArrayItem.
        /// </summary>
        private int CalculateRelativeAddress(IStxBaseItem item)
        {
            // Walks up the Parent links to the item with no parent, the root array, and returns
            // the item's absolute address minus the root's. Parent and AbsoluteRegisterAddress
            // must be set before the call. A null item gives 0.
            IStxBaseItem temp = item;
            while (temp != null)
            {
                var previous = temp;
                temp = temp.Parent;
                if (temp == null)
                {
                    temp = previous;
                    break;
                }
            }

            if (temp != null)
            {
                // E.g. a root at 100 and a leaf at 104 give 4.
                return item.AbsoluteRegisterAddress - temp.AbsoluteRegisterAddress;
            }
            return 0;
        }

        /// <summary>
        /// Diese Hilfsmethode ist Rekursiv.
        /// </summary>
        private void AddSourceHelper(StxArrayItem parentArray, List<int> listDimensions, int nLevel, Jet32DataTypes sourceVarType, int nStringLength)
        {
            // Ends the recursion past the last dimension; a null parent also ends it.
            if (parentArray == null || nLevel >= listDimensions.Count)
            {
                return;
            }

            // Each level sets its own index range from its dimension, e.g. "[10][5]" gives 0..9 at
            // level 0 and 0..4 at level 1. StartIndex is reset because the leaf loop below starts
            // from it.
            var dimension = listDimensions[nLevel];
            parentArray.StartIndex = 0;
            parentArray.EndIndex = dimension - 1;

            // Wenn noch nicht die letzte dimension bearbeitet wurde, ist es noch ein StxArrayItem
            if (nLevel + 1 < listDimensions.Count)
            {
                // Inner levels create one child array per index, named like the leaves, e.g.
                // "[3]". Each child is recursed into before the next sibling, so the leaves under
                // child [0] are numbered before those under child [1].
                for (int i = 0; i < dimension; i++)
                {
                    var newItem = new StxArrayItem(null) { StxType = StxItemType.Array, Name = '[' + i.ToString() + ']' };
                    parentArray.Add(newItem);
                    // Parent is set before the recursive call so that CalculateRelativeAddress on
                    // the leaves can climb to the root.
                    newItem.Parent = parentArray;
                    newItem.StxAccessType = parentArray.StxAccessType;
                    newItem.StartIndex = 0;
                    // The recursive call overwrites this range with the next level's dimension.
                    newItem.EndIndex = dimension - 1;
                    AddSourceHelper(newItem, listDimensions, nLevel + 1, sourceVarType, nStringLength);

                    // Setze die Register-Adresse
                    var firstChild = newItem.FirstChild;
                    if (firstChild != null)
                    {
                        newItem.AbsoluteRegisterAddress = firstChild.AbsoluteRegisterAddress;
                    }
                }
            }
            else
            {
                // Ansonsten muss Item für die Variable dem Array hinzugefügt werden
                for (var index = parentArray.StartIndex; index <= parentArray.EndIndex; index++)
                {
                    StxBaseItem itemArray = null;
                    switch (sourceVarType)
                    {
                        case Jet32DataTypes.BooleanField:
                            // Plain leaves turn off automatic address computation and take the
                            // next sequential register address. The absolute address must be set
                            // before the relative one, because CalculateRelativeAddress reads it.
                            itemArray = new StxFlagItem(null) { StxAccessType = StxAccessType.ReadWrite, StxType = StxItemType.Flag, Parent = parentArray, DisableComputeRegisterAddress = true };
                            itemArray.AbsoluteRegisterAddress = GetNextAddress(itemArray);
                            itemArray.RelativeRegisterAddress = CalculateRelativeAddress(itemArray);
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.Integer:
                            itemArray = new StxIntItem(null, false) { StxAccessType = StxAccessType.ReadWrite, StxType = StxItemType.Int, Parent = parentArray, DisableComputeRegisterAddress = true };
                            itemArray.AbsoluteRegisterAddress = GetNextAddress(itemArray);
                            itemArray.RelativeRegisterAddress = CalculateRelativeAddress(itemArray);
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.Float:
                            itemArray = new StxFloatItem(null, false) { StxAccessType = StxAccessType.ReadWrite, StxType = StxItemType.Float, Parent = parentArray, DisableComputeRegisterAddress = true };
                            itemArray.AbsoluteRegisterAddress = GetNextAddress(itemArray);
                            itemArray.RelativeRegisterAddress = CalculateRelativeAddress(itemArray);
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.RealString:
                            itemArray = new StxStringItem(null, true, false) { StxAccessType = StxAccessType.ReadWrite, StxType = StxItemType.String, Parent = parentArray, DisableComputeRegisterAddress = true, Length = nStringLength };
                            // Real strings advance the counter by the item's Size instead of one.
                            // Length is assigned in the initializer, before Size is read.
                            itemArray.AbsoluteRegisterAddress = GetNextAddress(itemArray, itemArray.Size);
                            itemArray.RelativeRegisterAddress = CalculateRelativeAddress(itemArray);
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentBool:
                            // Resident leaves take a byte offset from zero and map it onto 4-byte
                            // registers relative to the source number. E.g. ResidentInt16 elements
                            // at offsets 0, 2, 4 and 6 get relative addresses 0, 0, 1 and 1.
                            itemArray = new StxBoolItem(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Bool, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            // The absolute address comes from _sourceNumber, not _nextAddress, so
                            // the resident leaves of all sub-arrays share one contiguous byte
                            // range that starts at the source register.
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentByte:
                            itemArray = new StxByteItem(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Byte, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentInt8:
                            itemArray = new StxInt8Item(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.SByte, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentInt16:
                            itemArray = new StxInt16Item(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Int16, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentInteger:
                            itemArray = new StxIntItem(null, false) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Int, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentWord:
                            itemArray = new StxWordItem(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Word, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentDWord:
                            itemArray = new StxDWordItem(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.DWord, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentFloat:
                            itemArray = new StxFloatItem(null, false) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Float, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentDouble:
                            itemArray = new StxDoubleItem(null) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.Double, Parent = parentArray, IsCustomResidentItem = true };
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentString:
                            itemArray = new StxStringItem(null, false, false) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.String, Parent = parentArray, Length = nStringLength, IsCustomResidentItem = true };
                            // Passes Length as nStringLen, so each element consumes Length + 1
                            // bytes.
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray, nStringLength);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                        case Jet32DataTypes.ResidentWString:
                            itemArray = new StxStringItem(null, true, false) { StxAccessType = StxAccessType.Direct, StxType = StxItemType.WString, Parent = parentArray, Length = nStringLength, IsCustomResidentItem = true };
                            // A wide string passes its ByteSize and consumes exactly that many
                            // bytes, with no extra byte.
                            itemArray.ResidentByteOffset = GetNextResidentByteOffset(itemArray, itemArray.ByteSize);
                            itemArray.RelativeRegisterAddress = itemArray.ResidentByteOffset > 0 ? itemArray.ResidentByteOffset / 4 : 0;
                            itemArray.AbsoluteRegisterAddress = _sourceNumber + itemArray.RelativeRegisterAddress;
                            itemArray.Name = '[' + index.ToString() + ']';
                            break;
                    }

                    // itemArray stays null only for a type without a case here, and neither of
                    // Create's lists contains such a type.
                    if (itemArray != null)
                    {
                        parentArray.Add(itemArray);
                        // The first leaf copies its access type to the parent array, so the array
                        // matches its elements: ReadWrite or Direct.
                        if (parentArray.Children.Count == 1)
                        {
                            parentArray.StxAccessType = itemArray.StxAccessType;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
