/*
 * Markers in the top byte (127 << 24, 126 << 24), above every CollectionType value, whose largest
 * is 80 << 20 = 5 << 24.
 */
namespace Solnolia.JVERCompilerDotNet.Utils
{
	public enum SerializerToken
	{
		CollectionStart = 127 << 24,
		TextStart = 126 << 24
	}
}
