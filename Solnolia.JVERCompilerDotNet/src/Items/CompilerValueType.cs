/*
 * Value type codes: plain types use 0 to 15, Unknown sits at int.MaxValue, and the kinds from
 * Property on are single bits at 0x10000 and above, clear of the low range.
 */
namespace Solnolia.JVERCompilerDotNet.Items
{
	public enum CompilerValueType
	{
		Unknown = int.MaxValue,
		Any = 0,
		Bool = 1,
		Int = 2,
		Float = 3,
		String = 4,
		Void = 5,
		Short = 6,
		Long = 7,
		DWord = 8, //DWORD
		Word = 9, //WORD
		Double = 10,
		Byte = 11, //BYTE
		character = 12,
		IPAdress = 13, //CIPAdress
		Mask = 14, //CMask
		STXVarType = 15,
         Property = 0x10000,
		Tag = 0x20000,
		Empty = 0x40000,
		Resource = 0x80000,
		LocalVar = 0x100000,
		EventParam = 0x200000,
		OPVariable = 0x400000,
		Direction = 0x800000,
		DisplayType = 0x1000000,
		ObjectID = 0x2000000,
		ReferencePoint = 0x4000000
	}
}
