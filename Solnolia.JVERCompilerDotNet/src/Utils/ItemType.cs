/*
 * Item type codes written as n << 8; HotKey's 1 << 9 equals 2 << 8 and fills that slot, and
 * OpcUaItem's 1 << 16 equals 256 << 8, above all the others.
 */
namespace Solnolia.JVERCompilerDotNet.Utils
{
	public enum ItemType
	{
		Event = 1 << 8,
		HotKey = 1 << 9,
		MacroCmd = 3 << 8,
		MacroCmdParam = 4 << 8,
		XYGraphItem = 5 << 8,
		UserLevelItem = 6 << 8,
		ObjectHashTableItem = 7 << 8,
		FileItem = 8 << 8,
		ResourceMgr = 9 << 8,
		ResourceItem = 10 << 8,
		TagMgr = 11 << 8,
		TagItem = 12 << 8,
		TagGroup = 13 << 8,
		TagService = 14 << 8,
		DynamicItem = 16 << 8,
		Hardware = 32 << 8,
		Property = 48 << 8,
		ColorChangeLimit = 64 << 8,
		ISODevice_Default = 80 << 8,
		GridCellRange = 96 << 8,
		GridInputDlgItem = 112 << 8,
        DataColMetaInfo = 128 << 8,
        OpcUaItem = 1 << 16
    }
}
