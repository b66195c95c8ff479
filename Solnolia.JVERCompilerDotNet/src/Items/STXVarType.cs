/*
 * Type codes with -1 for unknown and 1 to 3 for long, double and string reference.
 */
namespace Solnolia.JVERCompilerDotNet.Items
{
	public enum STXVarType
	{
		STXTypeUnknown = -1,
		STXTypeLong = 1,
		STXTypeDouble = 2,
		STXTypeRefString = 3
	}
}
