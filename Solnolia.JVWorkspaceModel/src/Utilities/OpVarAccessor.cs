/*
 * Wraps one VariableItem and derives from it typed values and display strings: its data type,
 * address, value, limits, hardware and name. Most properties first check IsValid, which needs a
 * non-null item of one of the five known kinds, and otherwise return a neutral fallback such as 0,
 * an empty string, double.MinValue, double.MaxValue or a type of -1. Two things decide where a
 * value is read from: whether the variable has a source (SourceLocation other than Unknown), and
 * whether it uses its tag database link. VarType is the hub that the type strings, MinString,
 * MaxString and the CanChange flags all branch on. Address and string length are worked out once
 * and then cached in private fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVWorkspaceModel.Utilities
{
    public class OpVarAccessor
    {
        /// <summary>
        /// String length for string variables, 0 for every other kind; the first length found is
        /// cached and returned on every later call.
        /// </summary>
        public int StringLen
        {
            get
            {
                if (_cachedStringLen.HasValue)
                {
                    return _cachedStringLen.GetValueOrDefault();
                }
                // Fallback order: the item's own Length, then SourceSize, then the tag database
                // string item, then SourceMax. Each of the other sources is used only if it is
                // greater than zero.
                if (VariableItem is StringVariableItem strVarItem)
                {
                    if (strVarItem.Length > 0)
                    {
                        _cachedStringLen = strVarItem.Length;
                        return strVarItem.Length;
                    }
                    if (VariableItem.SourceSize > 0)
                    {
                        _cachedStringLen = VariableItem.SourceSize;
                        return VariableItem.SourceSize;
                    }
                    // Unlike the other branches, this one caches the tag database length even when
                    // it is 0.
                    if (VariableItem.StxBaseItemFromTagDB is StxStringItem strDbVarItem)
                    {
                        _cachedStringLen = strDbVarItem.Length;
                        return strDbVarItem.Length;
                    }
                    if (VariableItem.SourceMax > 0)
                    {
                        _cachedStringLen = VariableItem.SourceMax.toInt();
                        return _cachedStringLen.GetValueOrDefault();
                    }
                }
                // A zero result is not cached, so the lookup runs again on the next call.
                return 0;
            }
        }

        public string VarTypeString
        {
            get
            {
                // Bool and number variables show the source type only for process data. For
                // LocalHost and Unknown they show their local type.
                if (VariableItem is BoolVariableItem)
                {
                    switch (VariableItem.SourceLocation)
                    {
                        case DataSourceLocation.Processdata:
                            return VarType.Jet32DataTypeToString();
                        case DataSourceLocation.LocalHost:
                            return Jet32DataTypes.BOOL.Jet32DataTypeToString();
                        case DataSourceLocation.Unknown:
                        default:
                            return Jet32DataTypes.BOOL.Jet32DataTypeToString();
                    }
                }
                if (VariableItem is NumberVariableItem numVar)
                {
                    switch (VariableItem.SourceLocation)
                    {
                        case DataSourceLocation.Processdata:
                            return VarType.Jet32DataTypeToString();
                        case DataSourceLocation.LocalHost:
                            return numVar.TypeOfNumVarString;
                        case DataSourceLocation.Unknown:
                        default:
                            return numVar.TypeOfNumVarString;
                    }
                }
                if (VariableItem is StringVariableItem strlVar)
                {
                    // With an active source the string type comes from VarType, otherwise it is
                    // plain STRING; a known length is appended, e.g. StringLen 20 gives the STRING
                    // type text followed by " [20]".
                    string strType = (IsSourceActive ? VarType : Jet32DataTypes.STRING).Jet32DataTypeToString();
                    if (StringLen > 0)
                        strType += " ["+StringLen+"]";
                    switch (VariableItem.SourceLocation)
                    {
                        case DataSourceLocation.Processdata:
                            return strType;
                        case DataSourceLocation.LocalHost:
                            // LocalHost strings show only "string", without the length suffix
                            // built above.
                            return "string";
                        case DataSourceLocation.Unknown:
                        default:
                            return strType;
                    }
                }
                if (VariableItem is ArrayVariableItem)
                    return "array";
                if (VariableItem is StructVariableItem)
                    return "struct";
                return "unknown";
            }
        }

        public string SourceTypeString
        {
            get
            {
                // Empty unless a tag database link is both set and switched on.
                if (string.IsNullOrEmpty(TagDbLink) || !UseTagDbLink)
                    return string.Empty;
                if (VariableItem is BoolVariableItem)
                {
                    return VarType.Jet32DataTypeToString();
                }
                if (VariableItem is NumberVariableItem)
                {
                    return VarType.Jet32DataTypeToString();
                }
                if (VariableItem is StringVariableItem)
                {
                    return "string";
                }
                if (VariableItem is ArrayVariableItem)
                    return VarType.Jet32DataTypeToString();
                if (VariableItem is StructVariableItem)
                    return "struct";
                return "unknown";
            }
        }

        public string ValueString
        {
            get
            {
                // A variable with any source has no local value to show, so only local variables
                // get here (SourceLocation Unknown, or no item at all).
                if ((VariableItem != null) && (VariableItem.SourceLocation != DataSourceLocation.Unknown))
                    return string.Empty; // Values are only set in local variables
                if (VariableItem is BoolVariableItem boolVar)
                {
                    return boolVar.Value ? "1" : "0";
                }
                if (VariableItem is NumberVariableItem numVar)
                {
                    switch (numVar.TypeOfNumVar)
                    {
                        case NumberType.Int32:
                            return numVar.Value.toInt().ToString(CultureInfo.InvariantCulture);
                        case NumberType.Uint32:
                            return numVar.Value.toDWord().ToString(CultureInfo.InvariantCulture);
                        case NumberType.Float:
                            // f10 formats with the current culture, so the separator may be '.' or
                            // ','. Trailing zeros are trimmed and then the separator, so 1.5 gives
                            // "1.5" and 2.0 gives "2". Both separators are trimmed because either
                            // one may appear.
                            return string.Format("{0:f10}", numVar.Value).TrimEnd('0').TrimEnd('.').TrimEnd(',');
                        case NumberType.Double:
                            return string.Format("{0:f10}", numVar.Value).TrimEnd('0').TrimEnd('.').TrimEnd(',');
                        default:
                            return string.Empty;
                    }
                }
                if (VariableItem is StringVariableItem strlVar)
                {
                    return strlVar.Value;
                }
                if (VariableItem is ArrayVariableItem)
                    return string.Empty;
                if (VariableItem is StructVariableItem)
                    return string.Empty;
                // Also reached when VariableItem is null, since null matches none of the type
                // checks.
                return "unknown";
            }
        }
        
        public string HardwareString
        {
            get
            {
                // With tag database hardware in use, the text comes from the item's tag database
                // field instead of the lookup by HardwareGuid.
                if ((VariableItem != null) && VariableItem.SourceUseTagDBHardware)
                    return VariableItem.SourceHardwareFromTagDB;
                return Model.Instance.GetHardwareDisplayText(HardwareGuid);
            }
        }

        public string OffsetString
        {
            get
            {
                if (CanChangeOffset == false)
                    return string.Empty;
                // An offset of 0 is shown as an empty cell, not "0".
                return 0 == Offset ? "" : Offset.ToString(CultureInfo.InvariantCulture);
            }
        }
        
        public string MinString
        {
            get
            {
                // MinString shows text only for the numeric types that CanChangeMin also accepts;
                // every other type yields an empty string.
                if (CanChangeMin == false)
                    return string.Empty;
                var strMin = string.Empty;
                switch (VarType)
                {
                    case Jet32DataTypes.SINT32:
                    case Jet32DataTypes.SINT64:
                    case Jet32DataTypes.SINT16:
                    case Jet32DataTypes.SINT8:
                    case Jet32DataTypes.UINT8:
                    case Jet32DataTypes.UINT16:
                    case Jet32DataTypes.UINT64:
                    case Jet32DataTypes.UINT32:
                    case Jet32DataTypes.REAL32:
                    case Jet32DataTypes.REAL64:
                    case Jet32DataTypes.LREAL80:
                        // Min equal to double.MinValue, the fallback when the item is invalid,
                        // counts as "no minimum" and stays empty. For Min -10 the difference is
                        // huge, so it formats to "-10" with the same trimming as ValueString.
                        if (Math.Abs(Min - double.MinValue) > 0.01)
                        {
                            strMin = string.Format("{0:f10}", Min);
                            strMin = strMin.TrimEnd('0').TrimEnd('.').TrimEnd(',');
                        }
                        break;
                }
                return strMin;
            }
        }
        
        public string MaxString
        {
            get
            {
                if (CanChangeMax == false)
                    return string.Empty;
                var strMax = string.Empty;
                switch (VarType)
                {
                    case Jet32DataTypes.SINT32:
                    case Jet32DataTypes.SINT64:
                    case Jet32DataTypes.SINT16:
                    case Jet32DataTypes.SINT8:
                    case Jet32DataTypes.UINT8:
                    case Jet32DataTypes.UINT16:
                    case Jet32DataTypes.UINT64:
                    case Jet32DataTypes.UINT32:
                    case Jet32DataTypes.REAL32:
                    case Jet32DataTypes.REAL64:
                    case Jet32DataTypes.LREAL80:
                        // Mirrors MinString: Max equal to double.MaxValue means "no maximum" and
                        // gives an empty string.
                        if (Math.Abs(Max - double.MaxValue) > 0.01)
                        {
                            strMax = string.Format("{0:f10}", Max);
                            strMax = strMax.TrimEnd('0').TrimEnd('.').TrimEnd(',');
                        }
                        break;
                }
                return strMax;
            }
        }

        /// <summary>
        /// Caches for Address and StringLen; null means not yet computed.
        /// </summary>
        private int? _cachedAddress;
        private int? _cachedStringLen;
        
        /// <summary>
        /// The item must not be null, because its object pool is dereferenced here to find the
        /// owning project through Model.Instance.
        /// </summary>
        public OpVarAccessor(VariableItem item)
        {
            VariableItem = item;
            Project = Model.Instance.GetProjectFromGuid(item.ObjectPool_.GetProjectGuid());
        }
        public JVProjectItem Project { get; private set; }
        public VariableItem VariableItem { get; private set; }

        public string NewVarName { get; set; }

        /// <summary>
        /// Only the five handled item kinds count as valid; a null or other item makes most
        /// properties return their fallback.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return (VariableItem != null) &&
                       ((VariableItem is BoolVariableItem) ||
                        (VariableItem is NumberVariableItem) ||
                        (VariableItem is StringVariableItem) ||
                        (VariableItem is ArrayVariableItem) ||
                        (VariableItem is StructVariableItem));
            }
        }

        /// <summary>
        /// A variable counts as having a source when its location is anything but Unknown;
        /// otherwise it is local.
        /// </summary>
        public bool IsSourceActive => VariableItem != null && VariableItem.SourceLocation != DataSourceLocation.Unknown;

        public bool HasTagSource => !string.IsNullOrEmpty(TagDbLink);

        
        /// <summary>
        /// Returns the memory location in the opv. If the var is connected to
        /// taghandling then the cached address of the StxBaseItem is returned
        /// </summary>
        public int Address
        {
            // Local variables have address 0. With a tag link in use the address comes from the
            // tag database item, otherwise Number is the address.
            get
            {
                if (!IsSourceActive)
                    return 0;
                if (IsSourceActive && UseTagDbLink)
                {
                    // If the tag database item is not built yet, CreateManagedProperties is called
                    // first and the address is computed and cached at once.
                    if (VariableItem.StxBaseItemFromTagDB == null)
                    {
                        VariableItem.CreateManagedProperties(); // just to be sure
                        _cachedAddress = TagDBHelper.GetItemAddress(VariableItem.StxBaseItemFromTagDB);
                    }
                    // After the first computation the cached address is returned, even if the tag
                    // database item changes later.
                    if (_cachedAddress.HasValue)
                        return _cachedAddress.GetValueOrDefault();
                    _cachedAddress = TagDBHelper.GetItemAddress(VariableItem.StxBaseItemFromTagDB);
                    return _cachedAddress.GetValueOrDefault();
                }
                
                return Number;
            }
        }

        public string AdressString
        {
            get
            {
                // Local variables show "local" instead of a number.
                if (!IsSourceActive)
                    return "local";

                if (VariableItem.StxBaseItemFromTagDB is StxBoolItem boolItem)
                {
                    // A bool tag item with RegisterBit 0 or more is shown as address.bit, e.g.
                    // address 100 and bit 3 give "100.3"; a RegisterBit of -1 means no bit and
                    // falls through to the plain address.
                    if (boolItem.RegisterBit > -1)
                    {
                        return
                            Address.ToString(CultureInfo.InvariantCulture) + "." +
                            boolItem.RegisterBit.ToString(CultureInfo.InvariantCulture);
                    }
                }
                return Address.ToString(CultureInfo.InvariantCulture);
            }
        }
        
        /// <summary>
        /// If the variable is set to SourceLocation None than the NewVar
        /// will be used if set (for New Operation Variables for example)
        /// </summary>
        public string VarName
        {
            get
            {
                // NewVarName wins whenever it is set, whatever the source location; VarNameToSave
                // is stricter.
                if (!string.IsNullOrEmpty(NewVarName))
                    return NewVarName;
                return IsValid ? VariableItem.Identifier : string.Empty;
            }
        }

        /// <summary>
        /// Returns the name to save to the opv.
        /// If Source is set to SourceLocation None than the NewVar
        /// will be saved if set (for New Operation Variables for example)
        /// </summary>
        public string VarNameToSave
        {
            get
            {
                // Unlike VarName, NewVarName is used here only when the source location is
                // Unknown; an item with a source always saves its Identifier.
                if (VariableItem?.SourceLocation == DataSourceLocation.Unknown && !string.IsNullOrEmpty(NewVarName))
                    return NewVarName;
                return IsValid ? VariableItem.Identifier : string.Empty;
            }
        }

        public nint ObjectPtr
        {
            get
            {
                return IsValid ? VariableItem.ObjectPtr : IntPtr.Zero;
            }
        }

        public Guid HardwareGuid
        {
            get
            {
                return IsValid ? VariableItem.SourceHardwareGuid : Guid.Empty;
            }
        }

        public int UpdateInterval
        {
            get
            {
                return IsValid ? VariableItem.SourceUpdateInterval : 0;
            }
        }

        public string Group
        {
            get
            {
                return IsValid ? VariableItem.Group : string.Empty;
            }
        }

        public bool IsIndirect
        {
            get
            {
                return IsValid && VariableItem.SourceIsIndirect;
            }
        }

        public double Min
        {
            get
            {
                // double.MinValue here is the "no limit" marker that MinString checks for.
                return IsValid ? VariableItem.SourceMin : double.MinValue;
            }
        }

        public double Max
        {
            get
            {
                // double.MaxValue here is the "no limit" marker that MaxString checks for.
                return IsValid ? VariableItem.SourceMax : double.MaxValue;
            }
        }

        public int MaxLen
        {
            get
            {
                // Only string variables have a length limit; every other case reports
                // int.MaxValue, meaning unbounded.
                if (IsValid && VariableItem is StringVariableItem strVarItem)
                    return strVarItem.SourceMaxLen.toInt();
                return int.MaxValue;
            }
        }

        public string TagDbLink
        {
            get
            {
                return IsValid ? VariableItem.SourceTagDBLink : string.Empty;
            }
        }

        public bool UseTagDbLink
        {
            get
            {
                return IsValid && (VariableItem.SourceUseTagDBLink);
            }
        }

        public bool UseTagDbHardware
        {
            get
            {
                return IsValid && (VariableItem.SourceUseTagDBHardware);
            }
        }

        /// <summary>
        /// Returns the Jet32Type of the variable.
        /// </summary>
        /// <returns>
        /// Returns the data type of the Hardware/TagDB
        /// variable and if the variable is connected to TagDBLink
        /// </returns>
        /// <remarks>
        /// This is both the source type and the local type.
        /// If the variable is connected to a source than the type
        /// of the source is returned, otherwise the local type is returned.
        /// </remarks>
        public Jet32DataTypes VarType
        {
            get
            {
                // (Jet32DataTypes)(-1) stands for "no type" and matches none of the switch cases
                // that use VarType.
                if (!IsValid)
                    return (Jet32DataTypes)(-1);
                if (IsSourceActive)
                {
                    // A linked tag database item takes priority; without one the item's
                    // SourceVarType is used.
                    if (UseTagDbLink && VariableItem.StxBaseItemFromTagDB != null)
                        return VariableItem.StxBaseItemFromTagDB.toJet32Type();
                    return VariableItem.SourceVarType;
                }
                if (VariableItem is BoolVariableItem)
                {
                    return Jet32DataTypes.BOOL;
                }
                if (VariableItem is NumberVariableItem numVarItem)
                {
                    // Int32 and any unlisted number type both map to SINT32.
                    switch (numVarItem.TypeOfNumVar)
                    {
                        case NumberType.Uint32:
                            return Jet32DataTypes.UINT32;
                        case NumberType.Float:
                            return Jet32DataTypes.REAL32;
                        case NumberType.Double:
                            return Jet32DataTypes.REAL64;
                        case NumberType.Int32:
                        default:
                            return Jet32DataTypes.SINT32;
                    }
                }
                if (VariableItem is StringVariableItem)
                {
                    return Jet32DataTypes.STRING;
                }
                if (VariableItem is ArrayVariableItem)
                    return Jet32DataTypes.ARRAY_START;
                if (VariableItem is StructVariableItem)
                    return Jet32DataTypes.CLASS_START;
                return (Jet32DataTypes)(-1);
            }
        }

        public int Number
        {
            get
            {
                return IsValid ? VariableItem.SourceNumber : 0;
            }
        }

        public int BitNumber
        {
            get
            {
                return IsValid ? VariableItem.SourceBitNumber : 0;
            }
        }

        /// <summary>
        /// Returns the offset in hardware.
        /// </summary>
        public int Offset
        {
            get
            {
                return IsValid ? VariableItem.SourceOffset : 0;
            }
        }

        public int Size
        {
            get
            {
                return IsValid ? VariableItem.SourceSize : 0;
            }
        }

        public string Dimensions
        {
            get
            {
                return IsValid ? VariableItem.SourceDimensions : string.Empty;
            }
        }

        public string SourceDisplayText
        {
            get
            {
                return IsValid ? VariableItem.SourceDisplayText : string.Empty;
            }
        }

        /// <summary>
        /// Returns the variable resource id  which 
        /// belongs to the string variable
        /// </summary>
        public string ResourceId
        {
            get
            {
                return IsValid ? VariableItem.ResourceID :
                    ResXML.RESOURCE_NULL_NONE;
            }
        }

        /// <summary>
        /// Returns the JVSVarType of the variable.
        /// </summary>
        public JVSVarType RequiredVarType
        {
            get
            {
                // No IsValid check is needed: a null item matches no type test and ends at
                // UNKNOWN.
                if (VariableItem is BoolVariableItem)
                {
                    return JVSVarType.BOOL;
                }
                if (VariableItem is NumberVariableItem)
                {
                    return JVSVarType.NUMBER;
                }
                if (VariableItem is StringVariableItem)
                {
                    return JVSVarType.STRING;
                }
                if (VariableItem is ArrayVariableItem)
                    return JVSVarType.ARRAY;
                if (VariableItem is StructVariableItem)
                    return JVSVarType.STRUCT;
                return JVSVarType.UNKNOWN;
            }
        }

        public void SetHardwareEnum(Dictionary<Guid, string> dictEnum)
        {
            if(IsValid)
                VariableItem.SetHardwareEnum(dictEnum);
        }

        public bool CanChangeMin
        {
            get
            {
                if (!IsValid)
                    return false;
                // Arrays and structs are refused before VarType is checked, since an array or
                // struct with a source may report its element or source type.
                if ((VariableItem is ArrayVariableItem) || (VariableItem is StructVariableItem))
                    return false;
                // Because VarType follows the source type when a source is active, a bool or
                // string local variable bound to a numeric source becomes editable here.
                switch (VarType)
                {
                    case Jet32DataTypes.SINT32:
                    case Jet32DataTypes.SINT64:
                    case Jet32DataTypes.SINT16:
                    case Jet32DataTypes.SINT8:
                    case Jet32DataTypes.UINT8:
                    case Jet32DataTypes.UINT16:
                    case Jet32DataTypes.UINT64:
                    case Jet32DataTypes.UINT32:
                    case Jet32DataTypes.REAL32:
                    case Jet32DataTypes.REAL64:
                    case Jet32DataTypes.LREAL80:
                        return true;
                }
                return false;
            }
        }
        
        public bool CanChangeMax
        {
            get
            {
                if (!IsValid)
                    return false;
                if ((VariableItem is ArrayVariableItem) || (VariableItem is StructVariableItem))
                    return false;
                switch (VarType)
                {
                    case Jet32DataTypes.SINT32:
                    case Jet32DataTypes.SINT64:
                    case Jet32DataTypes.SINT16:
                    case Jet32DataTypes.SINT8:
                    case Jet32DataTypes.UINT8:
                    case Jet32DataTypes.UINT16:
                    case Jet32DataTypes.UINT64:
                    case Jet32DataTypes.UINT32:
                    case Jet32DataTypes.REAL32:
                    case Jet32DataTypes.REAL64:
                    case Jet32DataTypes.LREAL80:
                        return true;
                }
                return false;
            }
        }

        public bool CanChangeOffset
        {
            get
            {
                if (!IsValid)
                    return false;
                // Structs never take an offset; a variable using a tag database link takes its
                // location from the tag database, so its offset is fixed too.
                if ((VariableItem is StructVariableItem))
                    return false;
                if (UseTagDbLink)
                    return false;
                return true;
            }
        }
    }
}
