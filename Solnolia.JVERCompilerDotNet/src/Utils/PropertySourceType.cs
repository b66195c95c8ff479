/*
 * Where a property value comes from, numbered 1 to 6, with 0 for unknown.
 */
namespace Solnolia.JVERCompilerDotNet.Utils
{
	public enum PropertySourceType
	{
		Unknown = 0,
		Local = 1,
		String = 2,
		Value = 3,
		Tag = 4,
		OPVariable = 5,
		IntValue = 6
	}
}
