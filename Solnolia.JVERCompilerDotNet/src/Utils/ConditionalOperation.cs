/*
 * Comparison operators numbered 1 to 6, with None as 0.
 */
namespace Solnolia.JVERCompilerDotNet.Utils
{
	public enum ConditionalOperation
	{
		None = 0,
		Equal = 1,
		NotEqual = 2,
		LessThan = 3,
		GreaterThan = 4,
		LessOrEqualThan = 5,
		GreaterOrEqualThan = 6
   };
}
