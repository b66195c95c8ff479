/*
 * Builds a data-source description for one variable, either from explicit address settings in its
 * XML property sheet or by resolving a tag database link to an Stx item. The first constructor
 * reads the sheet, fills the properties and, through InitFromTagDB and InitItem, takes the
 * address, Jet32 type, size and an encoded resident data-type string from the resolved item.
 * Problems are recorded in Error and reported through the error and warning loggers with the
 * parent variable's RID. GetEndpointSource derives cached child sources by walking a path below
 * the resolved item with FindEndpoint. InitLinuxEndpoint and InitLinuxDataSource later copy the
 * collected settings into Linux endpoint objects, the latter packing them into a
 * semicolon-delimited NodeId string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Hardware;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    /// <summary>
    /// Holds one variable's data-source settings, with the address, type and size taken either from
    /// the property sheet or from a resolved tag database item; Error tells whether that resolution
    /// succeeded.
    /// </summary>
    public class VariableTagSource : Contracts.IVariableDataSource
    {
        #region Private Members

        /// <summary>
        /// Owning variable, used for its RID in log calls and for the ArrayVariable check that
        /// selects the temporary array item path; derived endpoint sources share it.
        /// </summary>
        private VariableBase m_parentVariable;
        /// <summary>
        /// Per-instance cache of derived endpoint sources, keyed by the endpoint string after
        /// GetEndpointSource drops its last dotted segment. Keys are compared case-sensitively with
        /// the default string comparer.
        /// </summary>
        private readonly Dictionary<String, VariableTagSource> _dictSourceCache = new Dictionary<string, VariableTagSource>();

        #endregion

        #region ErrorInfo Enum

        /// <summary>
        /// Reasons a source is unusable; only None counts as valid through IsValid.
        /// </summary>
        public enum ErrorInfo
        {
            None = 0,
            EmptyTagDBLink = 1,
            InvalidTagDBLink = 2,
            InvalidJet32Type = 3,
            StructNoAllowed = 4,
            InvalidConversionOfStringArrayJet32Type = 5,
            ResidentArrayNotAllowed = 6
        }

        #endregion

        #region Properties (JVER gui relevant)

        /// <summary>
        /// Set while constructing and while resolving items, and reset by InitLinuxDataSource; the
        /// constructor maps most values to logged error codes.
        /// </summary>
        public ErrorInfo Error { get; private set; }

        #endregion

        #region Properties (implementation of Contracts.IVariableDataSource)

        /// <summary>
        /// Resolved tag database item, or a temporary array item built from the sheet; stays null
        /// when nothing was resolved.
        /// </summary>
        private IStxBaseItem _tagDbItem;
        public IStxBaseItem TagDBItem { get { return _tagDbItem; } }
        /// <summary>
        /// Constant; every instance reports the Linux soft PLC location no matter what the sheet
        /// holds.
        /// </summary>
        public DataSourceLocation ComType { get { return DataSourceLocation.LinuxSoftPlc; } }
        public string NodeId { get; set; }
        public Guid HardwareGuid { get; set; }
        public int UpdateInterval { get; set; }
        public Boolean Indirect { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string TagDBLink { get; set; }
        public Boolean UseTagDBLink { get; set; }
        public Boolean UseTagDBHardware { get; set; }
        public Jet32DataTypes Jet32Type { get; set; }
        public int Number { get; set; }
        public int BitNumber { get; set; }
        public int Offset { get; set; }
        public int Size { get; set; }
        /// <summary>
        /// For the three string types, returns the resolved item's length when it is an
        /// StxStringItem, falls back to Max when no item is resolved, and returns 0 for a resolved
        /// item of another class or for any non-string type.
        /// </summary>
        public int StringLen { get { if (Jet32Type == Jet32DataTypes.DT_STRING || Jet32Type == Jet32DataTypes.DT_WSTRING || Jet32Type == Jet32DataTypes.DT_RSTRING) {if (_tagDbItem != null) { var ti = _tagDbItem as StxStringItem; if (ti != null) { return ti.Length; } } else { return (int)Max; }} return 0; } }
        public List<int> Dimensions { get; set; }
        public String ResidentDataTypeString { get; set; }
        public int ResidentDataTypeStringRID { get; set; }
        public Boolean IsReadOnly { get; set; }
        /// <summary>
        /// Derived only from Error; the setter ignores assignments, so validity changes only
        /// through Error.
        /// </summary>
        public bool IsValid { get { return Error == ErrorInfo.None; } set { } }
        public int SourceTagRID { get; set; }
        /// <summary>
        /// Depends on the numeric order of Jet32DataTypes: any value from DT_RBOOL through
        /// DT_RESIDENTDATA inclusive counts as an RL type.
        /// </summary>
        public bool IsRLType { get { return (int)Jet32Type >= (int)Jet32DataTypes.DT_RBOOL && (int)Jet32Type <= (int)Jet32DataTypes.DT_RESIDENTDATA; } }
        /// <summary>
        /// Equivalent to !IsRLType || !UseTagDBLink, so it is false only for an RL type that came
        /// from a tag database link.
        /// </summary>
        public Boolean UseAbsoluteRLAddress { get { return (!IsRLType || (IsRLType && !UseTagDBLink)); } }

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Starts from defaults in which Min and Max hold Double.MinValue and Double.MaxValue as
        /// "not set" markers, then reads the sheet only when its Location matches the Linux soft
        /// PLC; otherwise the object keeps its defaults with Error None and nothing is logged.
        /// </summary>
        public VariableTagSource(VariableBase parent, XmlNode nodePropertySheet)
        {
            m_parentVariable = parent;

            Error = ErrorInfo.None;
            HardwareGuid = Guid.Empty;
            UpdateInterval = 0;
            Indirect = false;
            Min = Double.MinValue;
            Max = Double.MaxValue;
            TagDBLink = "";
            UseTagDBLink = false;
            UseTagDBHardware = false;
            Jet32Type = Jet32DataTypes.UNKNOWN;
            Number = 0;
            BitNumber = 0;
            Offset = 0;
            Size = 0;
            IsReadOnly = false;
            Dimensions = new List<int>();
            ResidentDataTypeString = "";
            ResidentDataTypeStringRID = 0;

            // A missing or empty Location returns early here, before any sheet value or tag item
            // is read.
            var sLocation = XmlUtils.GetXmlProperty(nodePropertySheet, "", "Location");
            if (String.IsNullOrEmpty(sLocation) || JVConvert.toInt(sLocation) != (int)(DataSourceLocation.LinuxSoftPlc))
            {
                return;
            }

            if (ComType == DataSourceLocation.Unknown)
            {
                return;
            }

            // UseTagDBLink decides which branch below supplies the address and type; the shared
            // settings are read first so both branches see them.
            UseTagDBLink = XmlUtils.GetXmlPropertyAsBool(nodePropertySheet, "", "UseTagDBLink");
            HardwareGuid = XmlUtils.GetXmlPropertyAsGuid(nodePropertySheet, "", "HardwareGuid");

            UpdateInterval = XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "UpdateInterval");
            Indirect = XmlUtils.GetXmlPropertyAsBool(nodePropertySheet, "", "Indirect");
            // Min and Max are only replaced when the sheet has a non-empty value, so an absent
            // entry keeps the sentinel extremes that later code treats as unset.
            if (!String.IsNullOrEmpty(XmlUtils.GetXmlProperty(nodePropertySheet, "", "Min")))
            {
                Min = XmlUtils.GetXmlPropertyAsDouble(nodePropertySheet, "", "Min");
            }
            if (!String.IsNullOrEmpty(XmlUtils.GetXmlProperty(nodePropertySheet, "", "Max")))
            {
                Max = XmlUtils.GetXmlPropertyAsDouble(nodePropertySheet, "", "Max");
            }
            IsReadOnly = XmlUtils.GetXmlPropertyAsBool(nodePropertySheet, "", "IsReadOnly");

            // Explicit-address branch: type, register number, bit, offset and size come straight
            // from the sheet.
            if (!UseTagDBLink)
            {
                Jet32Type = (Jet32DataTypes)XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "Type");
                Number = XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "Number");
                BitNumber = XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "BitNumber");
                Offset = XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "Offset");
                Size = XmlUtils.GetXmlPropertyAsInt(nodePropertySheet, "", "Size");
                // A negative size is logged and clamped to 0, so later code can treat Size as
                // non-negative.
                if (Size < 0)
                {
                    Singletons.ErrorLogger.Log(2416, parent.RID);
                    Size = 0;
                }

                var sDimensions = XmlUtils.GetXmlProperty(nodePropertySheet, "", "Dimensions");
                if (!String.IsNullOrEmpty(sDimensions))
                {
                    // Turns a text such as "[3][4]" into numbers: removing "[" gives "3]4]",
                    // splitting on "]" gives "3", "4" and "", and the empty piece is skipped. On a
                    // Linux project the list becomes [3, 4]; otherwise each value is inserted at
                    // the front, giving [4, 3].
                    foreach (var dim in sDimensions.Replace("[", "").Split(new[] { ']' }))
                    {
                        if (!String.IsNullOrEmpty(dim.Trim()))
                        {
                            if (Singletons.ProjectMgr.Instance.IsJVERLinux)
                            {
                                Dimensions.Add(JVConvert.toInt(dim));
                            }
                            else
                            {
                                Dimensions.Insert(0, JVConvert.toInt(dim));
                            }
                        }
                    }
                }

                // Array variables get a temporary array item built from the sheet values, so they
                // pass through the same InitItem path as linked items.
                if (m_parentVariable is ArrayVariable)
                {
                    int maxStrLen = -1;
                    // Max is passed as the string length only when it was set, that is when it
                    // differs from Double.MaxValue; otherwise -1 is passed.
                    if (Math.Abs(Max - Double.MaxValue) > 0.1)
                    {
                        maxStrLen = JVConvert.toInt(Max);
                    }
                    // InitItem may overwrite Size from the temporary item, so the sheet value is
                    // kept here and restored on Linux projects when absolute addressing applies.
                    var tempSize = Size;
                    _tagDbItem = TempStxItemCreator.CreateTempTagDBArraySource("Array", Size, sDimensions, Number, Jet32Type, maxStrLen);
                    if (_tagDbItem != null)
                    {
                        InitItem(_tagDbItem);
                        if (Singletons.ProjectMgr.Instance.IsJVERLinux)
                        {
                            if (UseAbsoluteRLAddress == true)
                            {
                                Size = tempSize;
                            }
                        }
                        // Once the item supplies a size above 1, the parsed dimensions are
                        // dropped, so the size-and-dimensions warning at the end does not fire for
                        // that case.
                        if (Size > 1)
                        {
                            Dimensions.Clear();
                        }
                    }
                    else
                    {
                        Error = ErrorInfo.InvalidTagDBLink;
                    }
                }
            }
            else
            {
                // Tag database branch: with UseTagDBHardware set, hardware found by the link text
                // replaces the HardwareGuid read from the sheet; if none is found the sheet value
                // stays.
                UseTagDBHardware = XmlUtils.GetXmlPropertyAsBool(nodePropertySheet, "", "UseTagDBHardware");
                TagDBLink = XmlUtils.GetXmlProperty(nodePropertySheet, "", "TagDBLink");
                if (UseTagDBHardware && !string.IsNullOrEmpty(TagDBLink))
                {
                    var hw = Model.Instance.GetHardware(TagDBLink, Singletons.ProjectMgr.Instance.GuidProject);
                    if (hw != null)
                    {
                        HardwareGuid = hw.Guid;
                    }
                }
                // Resolves the link and fills the address and type, setting Error when the link is
                // empty or cannot be resolved.
                InitFromTagDB(TagDBLink);
            }

            // Reports the recorded error once. The StructNoAllowed and ResidentArrayNotAllowed
            // cases return at once and skip the hardware, address, type and size checks below;
            // every other value falls through to them.
            switch (Error)
            {
                case ErrorInfo.EmptyTagDBLink:
                    Singletons.ErrorLogger.Log(2411, parent.RID);
                    break;
                case ErrorInfo.InvalidTagDBLink:
                    Singletons.ErrorLogger.Log(2410, parent.RID, TagDBLink);
                    break;
                case ErrorInfo.InvalidJet32Type:
                    Singletons.ErrorLogger.Log(2412, parent.RID, parent.Name);
                    break;
                case ErrorInfo.InvalidConversionOfStringArrayJet32Type:
                    Singletons.ErrorLogger.Log(2418, parent.RID, parent.Name);
                    break;
                case ErrorInfo.StructNoAllowed:
                    Singletons.ErrorLogger.Log(2417, parent.RID);
                    return;
                case ErrorInfo.ResidentArrayNotAllowed:
                    Singletons.ErrorLogger.Log(2419, parent.RID);
                    return;
            }
            // An empty hardware GUID is logged whichever branch was taken, including when the link
            // lookup did not find hardware.
            if (HardwareGuid == Guid.Empty)
            {
                Singletons.ErrorLogger.Log(2414, parent.RID);
            }
            // A source counts as read-only when it is an RL type or its resolved item is ReadOnly
            // or NoAccess; this only relaxes the zero-address check below.
            var isreadonly = IsRLType;
            if (!isreadonly && _tagDbItem != null)
            {
                if (_tagDbItem.StxAccessType == StxAccessType.ReadOnly || _tagDbItem.StxAccessType == StxAccessType.NoAccess)
                {
                    isreadonly = true;
                }
            }
            // Address 0 is reported only for writable sources, while a negative address is
            // reported always.
            if (Number == 0) //warning if zero address
            {
                if (!isreadonly)
                {
                    Singletons.ErrorLogger.Log(2415, parent.RID, Number);
                }
            }
            else if (Number < 0)
            {
                Singletons.ErrorLogger.Log(2415, parent.RID, Number);
            }
            // Struct variables may legitimately keep an UNKNOWN type; any other variable is
            // reported.
            if (Jet32Type == Jet32DataTypes.UNKNOWN && !(parent is StructVariable))
            {
                Singletons.ErrorLogger.Log(2412, parent.RID, parent.Name); //invalid DataType
            }
            if (Jet32Type == Jet32DataTypes.PROGRAM_ARRAY)
            {
                Singletons.ErrorLogger.Log(2418, parent.RID, parent.Name);
            }
            // Both dimensions and a non-zero size were given; the raw Dimensions text is read
            // again so the warning can show it as written.
            if (Dimensions.Count > 0 && Size != 0)
            {
                var sDimensions = XmlUtils.GetXmlProperty(nodePropertySheet, "", "Dimensions");
                Singletons.WarningLogger.Log(1060, parent.RID, Size, sDimensions); //warning about size and dimension settings
            }
        }

        /// <summary>
        /// Derives a source for a sub-element named by sEndpoint. Settings are copied from the
        /// source, but Size, the item and Dimensions start empty and the cache is new, so only
        /// InitItem on the found endpoint refills them.
        /// </summary>
        public VariableTagSource(VariableTagSource source, String sEndpoint)
        {
            m_parentVariable = source.m_parentVariable;

            // The trimmed path is used both for the early-exit test and for FindEndpoint.
            var sT = sEndpoint.Trim();

            Error = source.Error;
            HardwareGuid = source.HardwareGuid;
            UpdateInterval = source.UpdateInterval;
            Indirect = source.Indirect;
            Min = source.Min;
            Max = source.Max;
            TagDBLink = source.TagDBLink;
            UseTagDBLink = source.UseTagDBLink;
            UseTagDBHardware = source.UseTagDBHardware;
            IsReadOnly = source.IsReadOnly;
            Jet32Type = source.Jet32Type;
            Number = source.Number;
            BitNumber = source.BitNumber;
            Offset = source.Offset;
            Size = 0;
            _tagDbItem = null;
            Dimensions = new List<int>();
            ResidentDataTypeString = source.ResidentDataTypeString;
            ResidentDataTypeStringRID = source.ResidentDataTypeStringRID;

            // With an empty path and no tag link there is nothing to walk, so the copy keeps the
            // source's settings apart from the cleared size and dimensions.
            if (String.IsNullOrEmpty(sT) && !UseTagDBLink)
            {
                return;
            }

            // Without a resolved parent item no path can be followed, and the copy keeps Error
            // from the source.
            if (source._tagDbItem == null)
            {
                return;
            }
            _tagDbItem = FindEndpoint(sT, source._tagDbItem);
            // A read-write pointer endpoint is read indirectly; InitItem may also set Indirect for
            // NoAccess items.
            if (_tagDbItem != null && _tagDbItem.StxAccessType == StxAccessType.ReadWrite && _tagDbItem.IsPointer)
            {
                Indirect = true;
            }
            // If FindEndpoint returned null, InitItem records InvalidTagDBLink, replacing the
            // copied Error.
            InitItem(_tagDbItem);
        }


        /// <summary>
        /// Walks one path segment at a time, matching child display names without regard to case,
        /// and recurses for the rest of the path; returns null as soon as a segment matches no
        /// child. Segments are split at "-&gt;", and a leading index such as "[2]" is a segment of
        /// its own.
        /// </summary>
        protected StxBaseItem FindEndpoint(String sEndpoint, IStxBaseItem parent)
        {
            var sTagNode = "";

            // An index segment starts at position 0. Example: "[2]->x" collects "[", "2", "]" and
            // stops at "-", so the node is "[2]" and the rest is "->x"; adjacent indexes such as
            // "[2][3]" are collected as the single node "[2][3]".
            var idx = sEndpoint.IndexOf("[", StringComparison.Ordinal);
            if (idx == 0)
            {
                int i = 0;
                foreach (var c in sEndpoint.ToCharArray())
                {
                    if (!Char.IsDigit(c) && c != ']' && c != '[')
                        break;

                    sTagNode += c.ToString();
                    i++;
                }


                // i counts the collected characters, so the rest of the path starts right after
                // the index.
                sEndpoint = sEndpoint.Substring(i).Trim();

                // Only a separator directly after the index is removed, so "->x" and ".x" both
                // leave "x" to match in the child.
                idx = sEndpoint.IndexOf("->", StringComparison.Ordinal);
                if (idx == 0)
                {
                    sEndpoint = sEndpoint.Substring(idx + 2);
                }

                idx = sEndpoint.IndexOf(".", StringComparison.Ordinal);
                if (idx == 0)
                {
                    sEndpoint = sEndpoint.Substring(idx + 1);
                }
            }
            else
            {
                // Named segment: "a->b->c" gives node "a" and rest "b->c"; without "->" the whole
                // text is the node and the walk ends at the matching child.
                idx = sEndpoint.IndexOf("->", StringComparison.Ordinal);
                if (idx > -1)
                {
                    sTagNode = sEndpoint.Substring(0, idx);
                    sEndpoint = sEndpoint.Substring(idx + 2);
                }
                else
                {
                    sTagNode = sEndpoint;
                    sEndpoint = "";
                }
            }

            // The first child whose display name matches is used; later children with the same
            // name are never reached.
            foreach (StxBaseItem item in parent.GetChildren())
            {
                var sItemName = item.GetDisplayName();
                if (sTagNode.Equals(sItemName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!String.IsNullOrEmpty(sEndpoint))
                    {
                        return FindEndpoint(sEndpoint, item);
                    }
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty link sets EmptyTagDBLink and returns without a lookup; a link that resolves to
        /// null reaches InitItem, which sets InvalidTagDBLink.
        /// </summary>
        protected void InitFromTagDB(String sTagDBLink)
        {
            if (String.IsNullOrEmpty(sTagDBLink))
            {
                Error = ErrorInfo.EmptyTagDBLink;
                return;
            }

            // The lookup is scoped to the current project's GUID.
            _tagDbItem = TagDBHelper.GetTagDBItem(Singletons.ProjectMgr.Instance.GuidProject, sTagDBLink);

            InitItem(_tagDbItem);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Copies addressing and typing from a resolved item: Number from its register address,
        /// Indirect for NoAccess items, then Jet32Type, Size, Max and the resident data-type string
        /// by item kind. A null item only sets InvalidTagDBLink.
        /// </summary>
        protected void InitItem(IStxBaseItem item)
        {
            if (item == null)
            {
                Error = ErrorInfo.InvalidTagDBLink;
                return;
            }

            // For a custom resident item the loop climbs parents until the next parent is null or
            // a scope item, and the address is taken from the last item below that scope. Example:
            // for scope > struct > field, scopeChild ends on struct, so Number is the struct's
            // address.
            if (item.IsCustomResidentItem)
            {
                var parentscope = item;
                IStxBaseItem scopeChild;
                do
                {
                    scopeChild = parentscope;
                    parentscope = parentscope.Parent;
                } while (parentscope != null && !(parentscope is StxScopeItem));
                Number = scopeChild.AbsoluteRegisterAddress;
            }
            else
            {
                Number = item.AbsoluteRegisterAddress;
            }
            // Items with no access are marked indirect regardless of their type.
            if (item.StxAccessType == StxAccessType.NoAccess)
            {
                Indirect = true;
            }

            // Pointer and custom resident items are typed by access alone: read-write becomes
            // DT_PVOID, any other access DT_RESIDENTDATA; the encoded layout string is only built
            // on Linux projects.
            if (item.StxType == StxItemType.Pointer || item.StxType == StxItemType.CustomResident)
            {
                if (Singletons.ProjectMgr.Instance.IsJVERLinux)
                {
                    ResidentDataTypeString = CreateResidentDataTypeString(item as StxBaseItem);
                    ResidentDataTypeStringRID = Singletons.StringMgr.GetRID(ResidentDataTypeString);
                }
                Jet32Type = item.StxAccessType == StxAccessType.ReadWrite ? Jet32DataTypes.DT_PVOID : Jet32DataTypes.DT_RESIDENTDATA;
            }
            else if (item is StxArrayItem)
            {
                // Array items are typed by their element type; curitem.Size and ChildrenCount feed
                // Size differently per case below.
                var curitem = item as StxArrayItem;
                var type = curitem.GetArrayItemType();
                switch (type)
                {
                    case StxItemType.Pointer:
                    case StxItemType.CustomResident:
                        // Only the first child's access decides the case, so all elements are
                        // treated like the first one.
                        var firstStxItem = ((StxCompositeBaseItem)curitem).Children[0];
                        if (firstStxItem.StxAccessType == StxAccessType.WriteOnly)
                        {
                            ResidentDataTypeString = CreateResidentDataTypeString(curitem);
                            ResidentDataTypeStringRID = Singletons.StringMgr.GetRID(ResidentDataTypeString);
                            Jet32Type = Jet32DataTypes.DT_RESIDENTDATA;
                            Size = curitem.Size;
                        }
                        else
                        {
                            if (Singletons.ProjectMgr.Instance.IsJVERLinux)
                            {
                                ResidentDataTypeString = CreateResidentDataTypeString(curitem);
                                ResidentDataTypeStringRID = Singletons.StringMgr.GetRID(ResidentDataTypeString);
                            }
                            Jet32Type = Jet32DataTypes.DT_PVOID;
                            Size = curitem.Size;
                        }
                        break;
                    case StxItemType.String:
                    case StxItemType.ResidentString:
                        // A string array counts only when its first element is an StxStringItem.
                        // Write-only elements become resident data; read-write elements become
                        // DT_STRING with Size set to the element count and Max to the element
                        // length. Other access leaves the type as it was.
                        if (curitem.GetFirstArrayItem() is StxStringItem)
                        {
                            if ((curitem.GetFirstArrayItem() as StxStringItem).StxAccessType == StxAccessType.WriteOnly)
                            {
                                ResidentDataTypeString = CreateResidentDataTypeString(curitem);
                                ResidentDataTypeStringRID = Singletons.StringMgr.GetRID(ResidentDataTypeString);
                                Jet32Type = Jet32DataTypes.DT_RESIDENTDATA;
                                Size = curitem.Size;
                            }
                            else if ((curitem.GetFirstArrayItem() as StxStringItem).StxAccessType == StxAccessType.ReadWrite)
                            {
                                Size = curitem.ChildrenCount();
                                Max = (double)(curitem.GetFirstArrayItem() as StxStringItem).Length;
                                Jet32Type = Jet32DataTypes.DT_STRING;
                            }
                        }
                        break;
                    default:
                        // Other element types are mapped using the array's own access type, not
                        // the element's.
                        Jet32Type = Jet32DataTypeFromStxItemType(type, curitem.StxAccessType);
                        if (Jet32Type == Jet32DataTypes.UNKNOWN)
                        {
                            Error = ErrorInfo.InvalidJet32Type;
                            return;
                        }
                        // UseAbsoluteRLAddress is evaluated after Jet32Type was just assigned, so
                        // the mapped type decides whether the array is treated as one
                        // resident-data block of Size 1 or keeps the array's Size.
                        if (Jet32Type == Jet32DataTypes.PROGRAM_ARRAY)
                        {
                            Error = ErrorInfo.InvalidConversionOfStringArrayJet32Type;
                            return;
                        }
                        else if (UseAbsoluteRLAddress == false || curitem.StxAccessType == StxAccessType.WriteOnly)
                        {
                            ResidentDataTypeString = CreateResidentDataTypeString(curitem);
                            ResidentDataTypeStringRID = Singletons.StringMgr.GetRID(ResidentDataTypeString);
                            Jet32Type = Jet32DataTypes.DT_RESIDENTDATA;
                            Size = 1;
                        }
                        else
                        {
                            Size = curitem.Size;
                        }
                        break;
                }
            }
            else
            {
                // Scalar items: a bool item's register bit is copied only when it is not negative,
                // otherwise BitNumber keeps its previous value.
                var bitItem = item as StxBoolItem;
                if (bitItem != null)
                {
                    if (bitItem.RegisterBit > -1)
                    {
                        BitNumber = bitItem.RegisterBit;
                    }
                }

                // Errors in this branch do not return, so the WSTRING length and the PROGRAM_ARRAY
                // check still run after an UNKNOWN type.
                Jet32Type = Jet32DataTypeFromStxItemType(item.StxType, item.StxAccessType);
                if (Jet32Type == Jet32DataTypes.UNKNOWN)
                {
                    Error = ErrorInfo.InvalidJet32Type;
                }
                // DT_WSTRING comes only from a String item type, and Max then holds its length,
                // which StringLen and the Length token of the NodeId use.
                if (Jet32Type == Jet32DataTypes.DT_WSTRING)
                {
                    Max = ((StxStringItem)item).Length;
                }
                if (Jet32Type == Jet32DataTypes.PROGRAM_ARRAY)
                {
                    Error = ErrorInfo.InvalidConversionOfStringArrayJet32Type;
                }
            }
        }

        /// <summary>
        /// Maps an item type plus access to a Jet32 type. WriteOnly usually gives the DT_R…
        /// variant, ReadOnly or NoAccess the DT_P… variant, and other access the plain type;
        /// combinations without a case return UNKNOWN.
        /// </summary>
        private static Jet32DataTypes Jet32DataTypeFromStxItemType(StxItemType stxItemType, StxAccessType accessType)
        {
            // Bool and SByte with plain access both give DT_INT8, and SByte write-only reuses
            // DT_RBYTE.
            switch (stxItemType)
            {
                case StxItemType.Byte:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RBYTE;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PBYTE;
                    }
                    return Jet32DataTypes.DT_BYTE;
                case StxItemType.SByte:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RBYTE;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PBYTE;
                    }
                    return Jet32DataTypes.DT_INT8;
                case StxItemType.Bool:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RBOOL;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PBYTE;
                    }
                    return Jet32DataTypes.DT_INT8;
                case StxItemType.Int32:
                case StxItemType.EnumBase32:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RINT32;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PINT32;
                    }
                    return Jet32DataTypes.DT_INT;
                case StxItemType.Double:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RDOUBLE;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PDOUBLE;
                    }
                    return Jet32DataTypes.DT_DOUBLE;
                // String and resident string types have no read-only variant, so ReadOnly or
                // NoAccess gives UNKNOWN.
                case StxItemType.String:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_WSTRING;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.UNKNOWN;
                    }
                    return Jet32DataTypes.DT_STRING;
                case StxItemType.ResidentString:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RSTRING;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.UNKNOWN;
                    }
                    return Jet32DataTypes.DT_STRING;
                // Float and Int64 are supported only with plain access; any other access gives
                // UNKNOWN.
                case StxItemType.Float:
                    if (accessType == StxAccessType.WriteOnly || accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.UNKNOWN;
                    }
                    return Jet32DataTypes.DT_FLOAT;
                case StxItemType.Int64:
                    if (accessType == StxAccessType.WriteOnly || accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.UNKNOWN;
                    }
                    return Jet32DataTypes.DT_INT64;
                // From here down to LargePLCPointer the types only have DT_R… and DT_P… variants;
                // plain access breaks out of the switch and ends as UNKNOWN.
                case StxItemType.Int16:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RINT16;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PINT16;
                    }
                    break;
                case StxItemType.SmallPLCPointer:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RPLCPTR16;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PPLCPTR16;
                    }
                    break;
                case StxItemType.EnumBase16:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RENUM16;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PENUM16;
                    }
                    break;
                case StxItemType.SmallResidentPointer:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RUINT32;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PUINT32;
                    }
                    break;
                case StxItemType.UInt32:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RUINT32;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PUINT32;
                    }
                    break;
                case StxItemType.UInt16:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RUINT16;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PUINT16;
                    }
                    break;
                case StxItemType.LargePLCPointer:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RPLCPTR32;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PPLCPTR32;
                    }
                    break;
                // Undefined items are typed as large PLC pointers for write-only or read-only
                // access and as DT_INT otherwise.
                case StxItemType.Undefined:
                    if (accessType == StxAccessType.WriteOnly)
                    {
                        return Jet32DataTypes.DT_RPLCPTR32;
                    }
                    else if (accessType == StxAccessType.ReadOnly || accessType == StxAccessType.NoAccess)
                    {
                        return Jet32DataTypes.DT_PPLCPTR32;
                    }
                    return Jet32DataTypes.DT_INT;
            }

            // Reached by the break cases above and by any item type the switch does not list.
            return Jet32DataTypes.UNKNOWN;
        }

        /// <summary>
        /// Returns this instance for an empty path, otherwise a derived source built once and then
        /// reused from the cache, so repeated lookups of the same path return the same object.
        /// </summary>
        public VariableTagSource GetEndpointSource(String sEndpoint)
        {
            if (String.IsNullOrEmpty(sEndpoint))
            {
                return this;
            }
            //interface requested source only is valid for RL types where dots are invalid chars for source link
            var i = sEndpoint.LastIndexOf('.');
            // Drops the last dotted segment: "a->b.c" becomes "a->b", a path without dots is kept
            // whole, and ".c" becomes empty and returns this instance.
            if (i > -1)
            {
                sEndpoint = sEndpoint.Substring(0, i);
            }

            if (String.IsNullOrEmpty(sEndpoint))
            {
                return this;
            }

            if (_dictSourceCache.ContainsKey(sEndpoint))
            {
                return _dictSourceCache[sEndpoint];
            }
            else
            {
                var src = new VariableTagSource(this, sEndpoint);
                _dictSourceCache[sEndpoint] = src;
                return src;
            }
        }

        /// <summary>
        /// Recursively encodes an item's memory layout: a type letter, a "+n" padding token when
        /// bytes follow before the next sibling, and then the encodings of the children in sorted
        /// order. Arrays encode only their first child. Examples: an Int32 at register 10 with
        /// ByteSize 4 and next sibling at 16 gives "i+2"; a three-element array whose first child
        /// encodes as "i" gives "a3[i]".
        /// </summary>
        protected String CreateResidentDataTypeString(StxBaseItem item)
        {
            #region Comments to individual tokens
            /*
             #pragma pack(n)
             ResidentDataTypeString = "dp;1;sp;n1;2;1;sp;n2;2;2;sp;n3;4;;;"
             where
             dp = Data Element Pack
             n = n-alignment
             sp = Struct Pack
             n1 = 1. Struct name
             2 = Number of Elements in struct n1
             1 = 1. struct element byteoffset aligned
             sp = Struct Pack
             n2 = 2. Struct name
             2 = Number of Elements in struct n2
             2 = 1. struct element byteoffset aligned
             2 = 2. struct element byteoffset aligned
             sp = Struct Pack
             n3 = 3. Struct name
             4 = Number of Elements in struct n3
             ;  = end
             */
            #endregion Comments to individual tokens
            var retStr = "";

            // Only write-only items, or read-write items with a positive size, are encoded; any
            // other item, and its whole subtree, contributes an empty string.
            if (!((item.StxAccessType == StxAccessType.WriteOnly) || (item.StxAccessType == StxAccessType.ReadWrite && item.Size > 0)))
            {
                return "";
            }

            // Padding is only computed for items inside a parent where neither the parent nor the
            // item is a Class, and it stays 0 otherwise.
            var paddingcount = 0;

            if (item.Parent != null && item.Parent.StxType != StxItemType.Class && item.StxType != StxItemType.Class)
            {
                IStxBaseItem mindiff = null;

                // Finds the sibling with the lowest register address above this item, that is the
                // next item in memory.
                foreach (var sibling in item.Parent.GetSortedChildren())
                {
                    if (sibling.AbsoluteRegisterAddress > item.AbsoluteRegisterAddress)
                    {
                        if (mindiff == null)
                        {
                            mindiff = sibling;
                        }
                        else if (mindiff.AbsoluteRegisterAddress > sibling.AbsoluteRegisterAddress)
                        {
                            mindiff = sibling;
                        }
                    }
                }

                // Custom resident items measure padding against the second sorted sibling's
                // resident byte offset minus this item's offset and byte size, whatever this
                // item's own position is.
                if (item.IsCustomResidentItem)
                {
                    if (item.Parent.GetSortedChildren().Count > 1)
                    {
                        var sibling = item.Parent.GetSortedChildren()[1];
                        if (sibling != null)
                        {
                            paddingcount = sibling.ResidentByteOffset - item.ResidentByteOffset - item.ByteSize;
                        }
                    }
                }
                else
                {
                    // Padding runs to the next sibling, or when none exists to the end of the
                    // parent (its address plus its size).
                    int astart;
                    if (mindiff != null)
                    {
                        astart = mindiff.AbsoluteRegisterAddress;
                    }
                    else
                    {
                        astart = item.Parent.AbsoluteRegisterAddress + item.Parent.Size;
                    }

                    // String items are measured as Length + 1 instead of their byte size.
                    var compreferencesize = item.ByteSize;
                    if (item is StxStringItem)
                    {
                        compreferencesize = ((StxStringItem)item).Length + 1;
                    }
                    paddingcount = astart - item.AbsoluteRegisterAddress - compreferencesize;
                }
            }

            // Most encoded types drop their padding when the parent is an array; resident strings
            // never pad, and unlisted types such as Float, Int64 or Class add no letter but keep
            // their padding and children.
            switch (item.StxType)
            {
                case StxItemType.Byte:
                case StxItemType.SByte:
                    retStr += "b";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.SmallResidentPointer:
                    retStr += "c"; //C 16bit unsigned
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.SmallPLCPointer:
                case StxItemType.Int16:
                    retStr += "d"; //D 16bit signed
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.Double:
                    retStr += "f";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.Bool:
                    retStr += "b";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.Int32:
                case StxItemType.EnumBase32:
                    retStr += "i";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.UInt32:
                    retStr += "n";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.UInt16:
                    retStr += "h";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.String:
                    var str = item as StxStringItem;
                    retStr += ("s" + str.Length.ToString(CultureInfo.InvariantCulture));
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.ResidentString:
                    {
                        // A resident string is still encoded when a Linux connection string is
                        // present, but error 3703 is logged against the parent variable.
                        if (!String.IsNullOrEmpty(LinuxConnectionString))
                        {
                            Singletons.ErrorLogger.Log(3703, m_parentVariable.RID);
                        }

                        var residentString = item as StxStringItem;
                        retStr += ("r" + residentString.Length.ToString(CultureInfo.InvariantCulture));
                        paddingcount = 0;
                        break;
                    }
                case StxItemType.EnumBase16:
                    retStr += "w";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                case StxItemType.LargePLCPointer:
                    retStr += "u";
                    paddingcount = item.Parent is StxArrayItem ? 0 : paddingcount;
                    break;
                // Array header with the child count; the element layout and closing bracket are
                // added below.
                case StxItemType.Array:
                    retStr += ("a" + item.GetChildren().Count.ToString() + "[");
                    break;
                case StxItemType.CustomResident:
                    break;
            }

            // The array's layout is represented by its first child alone, and its padding follows
            // the closing bracket.
            if (item.StxType == StxItemType.Array)
            {
                retStr += CreateResidentDataTypeString(item.FirstChild as StxBaseItem);
                retStr += ("]");
                if (paddingcount > 0)
                {
                    retStr += ("+" + paddingcount);
                }
                return retStr;
            }

            // Only positive padding is written; zero or negative results add nothing.
            if (paddingcount > 0)
            {
                retStr += ("+" + paddingcount);
            }

            // Struct-like items, including custom resident ones that add no letter, are encoded as
            // the concatenation of their sorted children.
            foreach (StxBaseItem child in item.GetSortedChildren())
            {
                retStr += CreateResidentDataTypeString(child);
            }

            return retStr;
        }

        /// <summary>
        /// Gives the resolved item's resident byte offset only for custom resident items that are
        /// not arrays; 0 otherwise, including when nothing was resolved.
        /// </summary>
        public int GetResidentByteOffset()
        {
            if (TagDBItem == null || !TagDBItem.IsCustomResidentItem || TagDBItem is StxArrayItem)
            {
                return 0;
            }
            return TagDBItem.ResidentByteOffset;
        }

        /// <summary>
        /// Gives the element byte size for array items only; 0 for anything else or when nothing
        /// was resolved.
        /// </summary>
        public int GetResidentItemByteSize()
        {
            if (TagDBItem == null || !(TagDBItem is StxArrayItem))
            {
                return 0;
            }
            return (TagDBItem as StxArrayItem).GetArrayItemByteSize();
        }

        /// <summary>
        /// Without a resolved item, RL types count as custom resident; otherwise the item decides.
        /// </summary>
        public bool IsCustomResidentItem
        {
            get
            {
                if (TagDBItem == null)
                {
                    return IsRLType;
                }

                return TagDBItem.IsCustomResidentItem;
            }
        }

        /// <summary>
        /// Lazily filled cache for LinuxConnectionString; it is also publicly writable, and a
        /// non-empty value set here is returned as is.
        /// </summary>
        public String m_LinuxConnectionString;
        /// <summary>
        /// Returns "" outside Linux projects. Otherwise it builds the string from the hardware
        /// found by HardwareGuid on first use and keeps it; when no hardware is found the field is
        /// returned unchanged and the lookup is retried on the next call.
        /// </summary>
        public String LinuxConnectionString
        {
            get
            {
                if (!Singletons.ProjectMgr.Instance.IsJVERLinux)
                {
                    return "";
                }

                if (!String.IsNullOrEmpty(m_LinuxConnectionString))
                {
                    return m_LinuxConnectionString;
                }
                var hwItem = Model.Instance.GetHardware(HardwareGuid);
                if (hwItem != null)
                {
                    m_LinuxConnectionString = hwItem.CreateConnectionString();
                }
                return m_LinuxConnectionString;
            }
        }

        /// <summary>
        /// Fills an endpoint with the fixed location and the connection string; a null endpoint
        /// gives null.
        /// </summary>
        public Contracts.ILinuxEndpoint InitLinuxEndpoint(Contracts.ILinuxEndpoint iEndpoint)
        {
            if (iEndpoint == null)
            {
                return null;
            }

            iEndpoint.ComType = DataSourceLocation.LinuxSoftPlc;
            iEndpoint.ConnectionString = LinuxConnectionString;

            return iEndpoint;
        }

        /// <summary>
        /// Resets Error and then rejects DT_RSTRING with InvalidJet32Type, error 3704 and a null
        /// result. Otherwise it writes the update interval, limits and validity and encodes the
        /// address settings into NodeId.
        /// </summary>
        public Contracts.ILinuxDataSource InitLinuxDataSource(Contracts.ILinuxDataSource iDataSource)
        {
            if (iDataSource == null)
            {
                return null;
            }

            // Errors recorded during construction are cleared here, so IsValid afterwards reflects
            // only this check.
            Error = ErrorInfo.None;

            if (Jet32Type == Jet32DataTypes.DT_RSTRING)
            {
                Error = ErrorInfo.InvalidJet32Type;
                Singletons.ErrorLogger.Log(3704, 0, iDataSource.VariableObjectId, 0);
                return null;
            }

            iDataSource.ComType = DataSourceLocation.LinuxSoftPlc;
            iDataSource.UpdateInterval = UpdateInterval;

            // Each optional token ends with ";" and is left out entirely when its value is at its
            // default.
            var str_bitnr = "";
            if (BitNumber != 0)
            {
                str_bitnr = "BitNumber:" + BitNumber + ";";
            }

            var str_min = "";
            var str_max = "";
            var str_maxlen = "";

            // Min and Max still at their sentinel extremes (within 1) count as unset; set values
            // are formatted with the current culture.
            if (Math.Abs(Min - Double.MinValue) > 1)
            {
                str_min = Min.ToString(CultureInfo.CurrentCulture);
            }

            // For string types a set Max is a length and is written as a rounded "Length:" token,
            // for example 20.0 gives "Length:20;"; for other types it becomes the Max limit.
            if (Math.Abs(Max - Double.MaxValue) > 1)
            {
                if (Jet32Type == Jet32DataTypes.DT_STRING || Jet32Type == Jet32DataTypes.DT_RSTRING || Jet32Type == Jet32DataTypes.DT_WSTRING)
                {
                    str_maxlen = "Length:" + Math.Round(Max).ToString(CultureInfo.CurrentCulture) + ";";
                }
                else
                {
                    str_max = Max.ToString(CultureInfo.CurrentCulture);
                }
            }

            var str_minmax = "";
            // Both keys are written whenever either limit is set, so a lone Min of 5 gives
            // "Min:5;Max:;".
            if (!String.IsNullOrEmpty(str_min) || !String.IsNullOrEmpty(str_max))
            {
                str_minmax = "Min:" + str_min + ";Max:" + str_max + ";";
            }

            var str_dimension = "";
            // Explicit dimensions win over Size; with no dimensions a positive Size is written as
            // a single dimension, for example "Dimensions:10;".
            if (Dimensions.Count > 0 || Size > 0)
            {
                str_dimension = "Dimensions:" + ((Dimensions.Count > 0) ? JVConvert.toString(Dimensions) : (Size).ToString(CultureInfo.InvariantCulture)) + ";";
            }

            var str_residentstring = "";
            if (!String.IsNullOrEmpty(ResidentDataTypeString))
            {
                str_residentstring = "DataTypeEx:" + ResidentDataTypeString + ";";
            }

            var str_absoluteAddress = "";
            // The absolute-address flag comes from the data source's own VariableDataSource, not
            // from this instance.
            if (iDataSource.VariableDataSource != null && iDataSource.VariableDataSource.UseAbsoluteRLAddress)
            {
                str_absoluteAddress = "IsAbsoluteAddress:1;";
            }

            var str_addr = "Address:" + Number + ";";
            var str_type = "DataType:" + ((int)Jet32Type) + ";";
            // Offset 0 and a false Indirect or IsReadOnly write no token.
            var str_offset = (Offset == 0 ? "" : "Offset:" + Offset + ";");
            var str_indir = (Indirect ? "Indirect:1;" : "");
            var str_readonly = (IsReadOnly ? "ReadOnly:1;" : "");
            // Tokens follow a fixed order. Example: Number 100, BitNumber 3 and everything else at
            // its default give "Address:100;BitNumber:3;DataType:n;", where n is the integer value
            // of Jet32Type.
            iDataSource.NodeId = str_addr + str_bitnr + str_absoluteAddress + str_offset + str_indir + str_dimension + str_minmax + str_readonly + str_type + str_maxlen + str_residentstring;
            // The description uses this object's NodeId property, not the string just built for
            // the data source.
            iDataSource.Description = "Connect to PLCCom with NodeId " + NodeId;
            iDataSource.Min = Min;
            iDataSource.Max = Max;
            iDataSource.IsValid = true;

            return iDataSource;
        }

        #endregion
    }
}
