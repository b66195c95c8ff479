/*
 * Size units ordered ascending from Byte (0) to YB (8).
 */
namespace Solnolia.Common.Contracts.FileUtils
{
    public enum FileSizeUnit
    {
        Byte,
        KB,
        MB,
        GB,
        TB,
        PB,
        EB,
        ZB,
        YB
    }
}
