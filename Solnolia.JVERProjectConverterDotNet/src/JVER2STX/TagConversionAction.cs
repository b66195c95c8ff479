/*
 * Lists the two actions for a tag: delete or rename.
 */
namespace Solnolia.JVERProjectConverterDotNet.JVER2STX
{
    internal enum TagConversionAction
    {
        deleteTag,
        renameTag
    }
}
