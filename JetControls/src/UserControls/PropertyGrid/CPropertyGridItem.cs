using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.PropertyGrid
{
    #region propertyTypeEnum
    /// <summary>
    /// Numeric values are shared with native code; gaps at 1 and 6 are deliberate, so never
    /// renumber.
    /// </summary>
    [ComVisibleAttribute(true), GuidAttribute("6DB982F6-639A-4C89-AED9-2CE2C5219C4D")]
    public enum PropertyType
    {
        /// <summary>
        /// Marks a category row rather than an editable value.
        /// </summary>
        TYPE_CATEGORY = -1,
        TYPE_TEXT = 0,
        TYPE_REAL = 2,
        TYPE_BOOL = 3,
        TYPE_COLOR = 4,
        TYPE_FONT = 5,
        TYPE_HEX = 7,
        TYPE_DATE = 8,
        TYPE_ENUM = 9,
        TYPE_TAG_SELECT = 10,
        TYPE_COLORLIMITS = 11,
        TYPE_CUSTOM = 12,
        TYPE_EVENT = 13,
        TYPE_TEXT_MULTILINE = 14,
        TYPE_TEXT_TAG_SELECT = 15,
        TYPE_TEXT_DISABLED = 16,
        TYPE_16_BIT_LINESTYLE = 17,
        TYPE_COLOR_MAPPING_256TO16 = 18,
        TYPE_COLOR_MAPPING_256TO2 = 19,
        TYPE_EXPANDABLE_BOOL_OBJECT = 20,
        TYPE_POINT_LIST = 21,
        TYPE_CALLBACKBUTTON = 22,
        /// <summary>
        /// Hands editing of this row to managed code; the name stays as it stands because COM
        /// exposes it.
        /// </summary>
        ManagedPropery = 23,
        TYPE_ISOLANGUAGE = 24,
        TYPE_DYNIOOVERVIEW = 25,
        TYPE_SOFTKEYMASK_ORIENTATION = 26,
        TYPE_SOFTKEYMASK_ORDER = 27,
        TYPE_INT32 = 28,
        TYPE_UINT32 = 29,
        TYPE_UINT16 = 30,
        TYPE_INT16 = 31,
        TYPE_BYTE = 32,
        TYPE_HOTKEY = 33,
        TYPE_ENUM_OBJECTS = 34,
        TYPE_RESOURCEID = 35,

        TYPE_LIST_CODEPLANES_OF_CHARACTERRANGES = 36, // dynio codeplane/characterrange list

        /// <summary>
        /// Special property for color cell in Jetdraw. Color-Tags will be pasted automaticly.
        /// </summary>
        TYPE_COLOR_MAPPING_DEPENDS_ON_MAPPING_ENTRIES = 37,

        /// <summary>
        /// Special property for Variables RefValue and RefMacro in 
        /// macro editor.
        /// Disables edit box and shows a button which enables opening
        /// select referencables dialog.
        /// </summary>
        TYPE_REFERENCABLE_OBJECT = 38,

        /// <summary>
        /// Special property type for XYGraph.
        /// </summary>
        TYPE_XY_GRAPH = 39,

        /// <summary>
        /// Special property type for Jetwidgets. Grid-Fonts will be pasted automaticly.
        /// </summary>
        TYPE_GRID_FONT = 40,

        /// <summary>
        /// Special property type for XYGraph.
        /// </summary>
        TYPE_EXPANDABLE_XYGRAPH_ITEM_LIST = 41,

        /// <summary>
        /// Special property type for XYGraph.
        /// </summary>
        TYPE_EXPANDABLE_XYGRAPH_ITEM = 42,

        /// <summary>
        /// A combined language-code and ancountry-code list, e.g. Language:Speaker-code
        /// </summary>
        TYPE_ISOLANGUAGE_AND_COUNTRYCODE = 43,

        /// <summary>
        /// Plain integer; PropertyTableBuilder treats it as TYPE_INT32.
        /// </summary>
        TYPE_INT = 44
    };
    #endregion


    #region propertyFlagsEnum
	/// <summary>
	/// Bit flags combined with OR, for example FLAG_READONLY | FLAG_MULTISELECT = 129; the 0x8000
	/// bit is unused.
	/// </summary>
	[ComVisibleAttribute(true), FlagsAttribute(), GuidAttribute("3D0BCDF1-EC34-4B95-9192-5F09CA6386C0")]
	public enum PropertyFlags
	{
		FLAG_NONE                 = 0,
		FLAG_READONLY             = 1,
		FLAG_ENUM_AS_TEXT         = 2,
		FLAG_PATH_MODE            = 4,
		FLAG_REAL_ONLY            = 8,
		FLAG_LONG_ONLY            = 16,
		FLAG_TEXT_ONLY            = 32,
		FLAG_USE_INDIRECT_CHAR    = 64,
		FLAG_MULTISELECT          = 128,
		FLAG_ENUM_HAS_MENU        = 256,
		FLAG_DECIMALSEPISPOINT    = 512,
		/// <summary>
		/// The colour flags pick which palettes the colour editor offers.
		/// </summary>
		FLAG_COLOR_ALL            = 0x400,   //1024 
		FLAG_COLOR_CUSTOM         = 0x800,   //2048
		FLAG_COLOR_ISO_MONO       = 0x1000,  //4096
		FLAG_COLOR_ISO_16         = 0x2000,  //8192
		FLAG_COLOR_ISO_256        = 0x4000,  //16384
		/// <summary>
		/// Hides the row from the grid.
		/// </summary>
		FLAG_NONE_BROWSABLE       = 0x10000,
		/// <summary>
		/// Excludes the row when several objects are selected and merged.
		/// </summary>
		FLAG_NONE_MERGEABLE       = 0x20000
	}
    #endregion
}

namespace Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper
{
	/// <summary>
	/// Nesting level of a row in the XY graph property tree.
	/// </summary>
	public enum XYGraphPropLevel {Unknown, Items, SubItems, Properties}
	
	/// <summary>
	/// Dispids start at 1000, which keeps them clear of the ordinary property dispids.
	/// </summary>
	[ComVisibleAttribute(true), GuidAttribute("08E2B954-1966-4F34-B59D-5E96988A727F")]
	public enum XYGraphDispid
	{
		RefreshTag              = 1000,
		NumberOfVerticalLines   = 1001,
		NumberOfHorizontalLines = 1002,
		BorderStyle             = 1003,
		Items                   = 1004		
	}

	/// <summary>
	/// The numeric value leads each description, so the text must change together with the value.
	/// </summary>
	public enum BorderStyle
	{
		[System.ComponentModel.Description("0 - None")]
		[Solnolia.Common.Contracts.Enum.EnumDescription("0 - None")]
		None = 0,

		[System.ComponentModel.Description("1 - Flat")]
		[Solnolia.Common.Contracts.Enum.EnumDescription("1 - Flat")]
		Flat = 1,

		[System.ComponentModel.Description("2 - 3D-Sunken")]
		[Solnolia.Common.Contracts.Enum.EnumDescription("2 - 3D-Sunken")]
		Sunken3D = 2,

		[System.ComponentModel.Description("3 - 3D-Raised")]
		[Solnolia.Common.Contracts.Enum.EnumDescription("3 - 3D-Raised")]
		Raised3D = 3
	}

    /// <summary>
    /// The descriptions carry the numeric value in the same way as BorderStyle.
    /// </summary>
    public enum LineStyle
    {
        [System.ComponentModel.Description("0 - Solid")]
        solid = 0,

        [System.ComponentModel.Description("1 - Dashed")]
        dashed = 1,

        /// <summary>
        /// Names the XY graph line content uses for the same two values.
        /// </summary>
        [System.ComponentModel.Description("0 - Solid")]
        Line = solid,

        [System.ComponentModel.Description("1 - Dashed")]
        Point = dashed
    }
}
