/*
 * Path and file-existence queries behind an interface, so different implementations can supply
 * them.
 */
namespace Solnolia.Common.Contracts.FileUtils
{
    public interface IFileSystem
    {
        bool FileExists(string path);
        string GetFileName(string path);
        string GetDirectoryName(string path);
        bool HasExtension(string path);
        string GetExtension(string path);
        string ChangeExtension(string path, string extension);
    }
}
