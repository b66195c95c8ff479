/*
 * Forwards each call unchanged to System.IO File and Path, so code that takes an IFileSystem, such
 * as VMFileReadWriteService, can be given another implementation.
 */
using Solnolia.Common.Contracts.FileUtils;
using System.IO;

namespace NotificationPolicy_Impl.Utils
{
	public class FileSystem : IFileSystem
	{
		/// <summary>
		/// As with File.Exists, null, empty, invalid or inaccessible paths give false rather than
		/// an exception.
		/// </summary>
		public bool FileExists(string path)
		{
			return File.Exists(path);
		}

        public string GetFileName(string path)
        {
			return Path.GetFileName(path);
        }

        public string GetDirectoryName(string path)
        {
			return Path.GetDirectoryName(path);
        }

        public bool HasExtension(string path)
        {
			return Path.HasExtension(path);
		}

        public string GetExtension(string path)
        {
			return Path.GetExtension(path);
		}

        public string ChangeExtension(string path, string extension)
        {
			return Path.ChangeExtension(path, extension);
        }
    }
}
