/*
 * Collection identifiers built by shifting a group number: styles, events, macros, controls and
 * similar use n << 16 up to 16 << 16, and the rest use n << 20. Related collections add a small
 * offset; for example, EventHiddenParams = (6 << 16) + 1 = 393217, one above EventParams, and
 * EventConditions sits 1 << 16 above StringVariables.
 */
namespace Solnolia.JVERCompilerDotNet.Utils
{
	public enum CollectionType
	{
		LineStyles = 1 << 16,
		FillStyles = 2 << 16,
		Fonts = 3 << 16,
		ObjectRefrences = 4 << 16,
		Events = 5 << 16,
		EventParams = 6 << 16,
		EventHiddenParams = (6 << 16) + 1,
		Macros = 7 << 16,
		MacroCmds = 8 << 16,
		MacroCmdParams = 9 << 16,
		Controls = 10 << 16,
		Points = 11 << 16,
		Images = 12 << 16,
		XYGraphItems = 13 << 16,
		UserLevelItems = 14 << 16,
		HotKeys = 15 << 16,
		HotKeyParams = 16 << 16,
		/// <summary>
		/// 1 &lt;&lt; 21 equals 2 &lt;&lt; 20 and fills that slot of the &lt;&lt; 20 series, as
		/// Strings (4 &lt;&lt; 20) and Dynamics (8 &lt;&lt; 20) do.
		/// </summary>
		ObjectHashTableItems = 1 << 21,
		Files = 3 << 20,
		SVGFiles = (3 << 20) + (1 << 16),
		Strings = 1 << 22,
		Resources = 5 << 20,
		Masks = 6 << 20,
		Proxies = 7 << 20,
		Dynamics = 1 << 23,
		LocaleIDs = 9 << 20,

		TagServices = 10 << 20,
		TagGroups = 11 << 20,
		TagItems = 12 << 20,
		HardwareItems = 13 << 20,
		PropertyItems = 14 << 20,
		Dimensions = 15 << 20,
		ColorChangeLimits = 16 << 20,
		NumberVariables = 32 << 20,
		StringVariables = 48 << 20,
		BoolVariables = (49 << 20) + (1 << 19),
		ArrayVariable = 50 << 20,
		StructVariable = 51 << 20,

		EventConditions = (48 << 20) + (1 << 16),
		SoftKeyMask = 64 << 20,
		ISODevice_DataMask = (64 << 20) + (1 << 16),
		ISODevice_SoftKeyMask = (64 << 20) + (2 << 16),
		SoftKeyProxies = (64 << 20) + (3 << 16),
		WorkingSet = (64 << 20) + (4 << 16),
		GridCellKeys = (64 << 20) + (5 << 16),
		GridCellRanges = (64 << 20) + (6 << 16),
		GridInputDlgItems = (64 << 20) + (7 << 16),
		VariableItems = 65 << 20,
		DynDataColMetaInfo = 66 << 20,
		RealValues = 68 << 20,
        PathElements = 69 << 20,
        OpcUaItems = 80 << 20
	}
}
