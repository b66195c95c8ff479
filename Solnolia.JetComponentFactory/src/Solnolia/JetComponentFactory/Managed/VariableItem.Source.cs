/*
 * Defines a variable's data source settings as properties that read and write native values by
 * name, plus setters for the OPC UA connection and a visibility filter for the property grid.
 * FilterProperties decides which names from _sourcePropertyNames are shown. It works from the
 * location it is given and the current values of SourceUseTagDBLink, SourceUseTagDBHardware,
 * SourceDimensions and SourceSize. None of the setters here call the filter, so the grid follows a
 * change of those values only after FilterProperties runs again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JetComponentFactory.Native;

namespace Solnolia.JetComponentFactory.Managed
{
    public partial class VariableItem
    {
        /// <summary>
        /// The source properties that FilterProperties shows or hides.
        /// </summary>
        private static readonly string[] _sourcePropertyNames =
        {
            "SourceOpcUaScopeName", "SourceOpcUaEndpoint", "SourceOpcUaNodeId", "SourceUseTagDBLink", "SourceTagDBLink",
            "SourceTagDBLinkDisabled", "SourceHardwareFromTagDB", "SourceUseTagDBHardware", "SourceUseTagDBHardwareDisabled",
            "SourceUpdateInterval", "SourceIsIndirect", "SourceIsIndirectDisabled", "SourceMin", "SourceMax",
            "SourceVarLocalizationString", "SourceVarLocalizationStringReadOnly", "SourceNumber", "SourceAddressFromTagDB",
            "SourceBitNumber", "SourceOffset", "SourceSize", "SourceSizeDisabled", "SourceDimensions", "SourceDimensionsDisabled",
        };

        [Browsable(false)]
        public unsafe INativeVariable* NativeVariable
        {
            get { return (INativeVariable*)NativeObjectPtr; }
        }

        [Browsable(true)]
        [DisplayName("Group")]
        [Category("General")]
        [Description("Group of the variable")]
        [PropertyOrder(5)]
        [PropertyJetTypeList("Group", "ToString")]
        [TypeConverter(typeof(JetTypeListConverter))]
        public string Group
        {
            get { return GetNativeValue<string>("Group", ""); }
            set { SetNativeValue("Group", value); }
        }

        /// <summary>
        /// The identifier under which the variable is saved and addressed: its name.
        /// </summary>
        [Browsable(false)]
        public string Identifier
        {
            // Read-only and always equal to Name, so renaming the variable changes its identifier.
            get { return Name; }
        }

        [Browsable(false)]
        public DataSourceLocation SourceLocation
        {
            // FilterProperties takes the location as an argument rather than reading this
            // property, so the caller decides which location the grid is filtered for.
            get { return GetNativeValue<DataSourceLocation>("SourceLocation", DataSourceLocation.Unknown); }
            set { SetNativeValue("SourceLocation", value); }
        }

        [Browsable(false)]
        public Jet32DataTypes SourceVarType
        {
            get { return GetNativeValue<Jet32DataTypes>("SourceVarType", default(Jet32DataTypes)); }
            set { SetNativeValue("SourceVarType", value); }
        }

        [Browsable(false)]
        public Jet32Localization SourceVarLocalization
        {
            get { return GetNativeValue<Jet32Localization>("SourceVarLocalization", default(Jet32Localization)); }
            set { SetNativeValue("SourceVarLocalization", value); }
        }

        /// <summary>
        /// SourceVarLocalization as its description ("%VL", "%RL", ...).
        /// </summary>
        [Browsable(true)]
        [DisplayName("Localization")]
        [Category("DataSource")]
        [Description("Localization")]
        [PropertyOrder(36)]
        [PropertyJetTypeList("LocalizationColl", "ToString")]
        [TypeConverter(typeof(JetTypeListConverter))]
        public string SourceVarLocalizationString
        {
            // Shown as the description text. Unlike TypeOfNumVarString, the setter accepts
            // descriptions only, and it ignores an unknown string.
            get { return JVConvert.ToEnumDescription(SourceVarLocalization); }
            set
            {
                foreach (Jet32Localization localization in Enum.GetValues(typeof(Jet32Localization)))
                {
                    if (JVConvert.ToEnumDescription(localization) == value)
                    {
                        SourceVarLocalization = localization;
                        return;
                    }
                }
            }
        }

        [Browsable(true)]
        [DisplayName("Use Tag DB")]
        [Category("DataSource")]
        [Description("Enables the Link to Tag DB")]
        [PropertyOrder(25)]
        public bool SourceUseTagDBLink
        {
            // Turning this on or off changes which controller fields FilterProperties shows, but
            // this setter does not refilter.
            get { return GetNativeValue<bool>("SourceUseTagDBLink", false); }
            set { SetNativeValue("SourceUseTagDBLink", value); }
        }

        [Browsable(true)]
        [DisplayName("Tag DB link")]
        [Category("DataSource")]
        [Description("Link to Tag DB")]
        [PropertyOrder(26)]
        public string SourceTagDBLink
        {
            get { return GetNativeValue<string>("SourceTagDBLink", ""); }
            set { SetNativeValue("SourceTagDBLink", value); }
        }

        [Browsable(true)]
        [DisplayName("Use Tag DB Controller")]
        [Category("DataSource")]
        [Description("The controller comes from the Tag DB")]
        [PropertyOrder(30)]
        public bool SourceUseTagDBHardware
        {
            // Only matters while SourceUseTagDBLink is on; then a false value also hides
            // SourceHardwareFromTagDB.
            get { return GetNativeValue<bool>("SourceUseTagDBHardware", false); }
            set { SetNativeValue("SourceUseTagDBHardware", value); }
        }

        /// <summary>
        /// The hardware (controller or OPC UA connection) of the source.
        /// </summary>
        [Browsable(false)]
        public Guid SourceHardwareGuid
        {
            // Written by SetOpcUaHardwareGuid as well as directly. Guid.Empty is the fallback
            // passed for the read.
            get { return GetNativeValue<Guid>("SourceHardwareGuid", Guid.Empty); }
            set { SetNativeValue("SourceHardwareGuid", value); }
        }

        [Browsable(true)]
        [DisplayName("Update interval")]
        [Category("DataSource")]
        [Description("Update interval of the source")]
        [PropertyOrder(31)]
        public int SourceUpdateInterval
        {
            get { return GetNativeValue<int>("SourceUpdateInterval", 0); }
            set { SetNativeValue("SourceUpdateInterval", value); }
        }

        [Browsable(true)]
        [DisplayName("Pointer")]
        [Category("DataSource")]
        [Description("Address of Source is a pointer")]
        [PropertyOrder(32)]
        public bool SourceIsIndirect
        {
            get { return GetNativeValue<bool>("SourceIsIndirect", false); }
            set { SetNativeValue("SourceIsIndirect", value); }
        }

        /// <summary>
        /// double.MinValue stands for no limit.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Min")]
        [Category("DataSource")]
        [Description("Minimum value of Source")]
        [PropertyOrder(33)]
        public double SourceMin
        {
            get { return GetNativeValue<double>("SourceMin", double.MinValue); }
            set { SetNativeValue("SourceMin", value); }
        }

        /// <summary>
        /// double.MaxValue stands for no limit.
        /// </summary>
        [Browsable(true)]
        [DisplayName("Max")]
        [Category("DataSource")]
        [Description("Maximum value of Source")]
        [PropertyOrder(34)]
        public double SourceMax
        {
            get { return GetNativeValue<double>("SourceMax", double.MaxValue); }
            set { SetNativeValue("SourceMax", value); }
        }

        [Browsable(true)]
        [DisplayName("Number")]
        [Category("DataSource")]
        [Description("Address of Source")]
        [PropertyOrder(37)]
        public int SourceNumber
        {
            get { return GetNativeValue<int>("SourceNumber", 0); }
            set { SetNativeValue("SourceNumber", value); }
        }

        [Browsable(true)]
        [DisplayName("Bit")]
        [Category("DataSource")]
        [Description("Bit number of Source")]
        [PropertyOrder(39)]
        public int SourceBitNumber
        {
            get { return GetNativeValue<int>("SourceBitNumber", 0); }
            set { SetNativeValue("SourceBitNumber", value); }
        }

        [Browsable(true)]
        [DisplayName("Offset")]
        [Category("DataSource")]
        [Description("Offset of Source")]
        [PropertyOrder(40)]
        public int SourceOffset
        {
            get { return GetNativeValue<int>("SourceOffset", 0); }
            set { SetNativeValue("SourceOffset", value); }
        }

        [Browsable(true)]
        [DisplayName("Size")]
        [Category("DataSource")]
        [Description("Array-Size of Source")]
        [PropertyOrder(41)]
        public int SourceSize
        {
            // In FilterProperties a positive size hides SourceDimensions and shows its disabled
            // twin.
            get { return GetNativeValue<int>("SourceSize", 0); }
            set { SetNativeValue("SourceSize", value); }
        }

        /// <summary>
        /// Array dimensions of the source, e.g. "[3][4]".
        /// </summary>
        [Browsable(true)]
        [DisplayName("Dimensions")]
        [Category("DataSource")]
        [Description("Dimensions of Source")]
        [PropertyOrder(42)]
        public string SourceDimensions
        {
            // In FilterProperties a non-empty value hides SourceSize and shows SourceSizeDisabled.
            get { return GetNativeValue<string>("SourceDimensions", ""); }
            set { SetNativeValue("SourceDimensions", value); }
        }

        [Browsable(false)]
        public string SourceDisplayText
        {
            get { return GetNativeValue<string>("SourceDisplayText", ""); }
        }

        [Browsable(true)]
        [DisplayName("OPC-UA Endpoint")]
        [Category("DataSource")]
        [Description("Endpoint of the OPC-UA Connection")]
        [PropertyOrder(22)]
        public string SourceOpcUaEndpoint
        {
            // Read-only in the grid. The only writer here is SetOpcScopeName, which takes the
            // endpoint from the connection list.
            get { return GetNativeValue<string>("SourceOpcUaEndpoint", ""); }
        }

        [Browsable(true)]
        [DisplayName("OPC-UA Node")]
        [Category("DataSource")]
        [Description("Node id of the OPC-UA variable")]
        [PropertyOrder(23)]
        public string SourceOpcUaNodeId
        {
            get { return GetNativeValue<string>("SourceOpcUaNodeId", ""); }
            set { SetNativeValue("SourceOpcUaNodeId", value); }
        }

        [Browsable(false)]
        public string SourceOpcUaFullname
        {
            get { return GetNativeValue<string>("SourceOpcUaFullname", ""); }
        }

        /// <summary>
        /// Sets the OPC UA connection by its scope name; the endpoint comes from the list given to
        /// SetOpcUaConnectionEnum.
        /// </summary>
        public void SetOpcScopeName(string scopeName)
        {
            // Starts empty, so a null scope name or a missing connection list stores an empty
            // endpoint.
            string endpoint = "";
            if (scopeName != null && _dictOpcUaConnectionEnum != null)
            {
                // On a miss TryGetValue sets endpoint to null, which the ?? below turns into an
                // empty string.
                _dictOpcUaConnectionEnum.TryGetValue(scopeName, out endpoint);
            }
            // Scope name and endpoint are always written together here, so the stored endpoint
            // belongs to the stored scope name.
            SetNativeValue("SourceOpcUaScopeName", scopeName ?? "");
            SetNativeValue("SourceOpcUaEndpoint", endpoint ?? "");
        }

        public void SetOpcUaHardwareGuid(Guid guidHardware)
        {
            SourceHardwareGuid = guidHardware;
        }

        public void SetOpcDataType(string dataType)
        {
            // The data type and the full name are stored as given, null included, unlike
            // SetOpcScopeName, which replaces null with an empty string.
            SetNativeValue("SourceOpcUaDataType", dataType);
        }

        public void SetOpcFullname(string fullname)
        {
            SetNativeValue("SourceOpcUaFullname", fullname);
        }

        /// <summary>
        /// Shows the source properties that apply to the location and the current settings and
        /// hides the others: none for a local variable, the OPC UA ones for an OPC UA source, and
        /// for a controller either the tag DB ones or the direct address ones, each with its
        /// disabled twin where the other setting rules it out.
        /// </summary>
        public virtual void FilterProperties(DataSourceLocation location)
        {
            // The whole computation and the show/hide pass run under the lock on _syncObject, so
            // another holder of that lock cannot interleave with them.
            using (AutoLock myLock = new AutoLock(_syncObject))
            {
                List<string> hidden = new List<string>();
                if (location == DataSourceLocation.Unknown)
                {
                    // The Unknown location hides every source property.
                    hidden.AddRange(_sourcePropertyNames);
                }
                else if (location == DataSourceLocation.OpcUa)
                {
                    hidden.AddRange(_sourcePropertyNames);
                    // Only the three SourceOpcUa names and SourceUpdateInterval stay visible; all
                    // the others remain hidden.
                    hidden.RemoveAll(name => name.StartsWith("SourceOpcUa") || name == "SourceUpdateInterval");
                }
                else
                {
                    // Any other location gets the controller layout: the OPC UA fields are always
                    // hidden, and the rest depends on the current settings.
                    hidden.AddRange(new[] { "SourceOpcUaScopeName", "SourceOpcUaEndpoint", "SourceOpcUaNodeId" });
                    // Example: link on, controller switch off, size 0 and no dimensions. The shown
                    // fields are then the link switch, link, controller switch, update interval,
                    // disabled pointer, min, max, read-only localization, address from DB, offset,
                    // size and dimensions.
                    if (SourceUseTagDBLink)
                    {
                        // With a link, the direct address fields (pointer, localization, number,
                        // bit) are hidden, along with the disabled twins of the link and
                        // controller switches.
                        hidden.AddRange(new[] { "SourceTagDBLinkDisabled", "SourceUseTagDBHardwareDisabled", "SourceIsIndirect",
                            "SourceVarLocalizationString", "SourceNumber", "SourceBitNumber" });
                        if (!SourceUseTagDBHardware)
                        {
                            // SourceHardwareFromTagDB is shown only when both tag DB switches are
                            // on.
                            hidden.Add("SourceHardwareFromTagDB");
                        }
                    }
                    else
                    {
                        // Without a link, the tag DB fields are hidden, along with the disabled or
                        // read-only twins of the pointer and the localization, leaving the
                        // editable direct address fields.
                        hidden.AddRange(new[] { "SourceTagDBLink", "SourceHardwareFromTagDB", "SourceUseTagDBHardware",
                            "SourceIsIndirectDisabled", "SourceVarLocalizationStringReadOnly", "SourceAddressFromTagDB" });
                    }
                    // Size and dimensions exclude each other. Size 0 with empty dimensions shows
                    // SourceSize and SourceDimensions, both editable. Size 4 with "[2][2]" shows
                    // only their two disabled twins.
                    hidden.Add(string.IsNullOrEmpty(SourceDimensions) ? "SourceSizeDisabled" : "SourceSize");
                    hidden.Add(SourceSize > 0 ? "SourceDimensions" : "SourceDimensionsDisabled");
                }

                // Every listed name is set explicitly on each call, so nothing hidden for an
                // earlier location or setting stays hidden.
                foreach (string name in _sourcePropertyNames)
                {
                    if (hidden.Contains(name))
                    {
                        HideProperty(name);
                    }
                    else
                    {
                        ShowProperty(name);
                    }
                }
            }
        }
    }
}
