/*
 * Extracts zip archives with SharpZipLib into a folder under the system temp path and removes such
 * folders later. UnzipToTempFolder picks a folder name that is free, then ExtractZipFile writes
 * each file entry whose resolved path stays inside the output folder. CleanUpTempFolder deletes
 * every temp folder whose name starts with the given prefix.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using Solnolia.Common.Contracts.Environment;

namespace Solnolia.Common.Components.Zip
{
	public class ZipHelper
	{
		public static String UnzipToTempFolder(string sFilePath, string sTempSubFolder)
		{
			if (string.IsNullOrEmpty(sTempSubFolder))
			{
				// Falls back to the application name as the folder name.
				sTempSubFolder = Solnolia.Common.Contracts.Environment.JVEnvironment.AppName;

			}
			String tempDirectory = Path.GetTempPath() + sTempSubFolder + "/";
			int i = 1;
			// A non-recursive Directory.Delete removes only an empty folder. If it fails, numbered
			// names such as Sub1 and Sub2 are tried until one does not exist.
			while (Directory.Exists(tempDirectory))
			{
				try
				{
					Directory.Delete(tempDirectory);
				}
				catch(Exception)
				{
					tempDirectory = Path.GetTempPath() + sTempSubFolder + i.ToString() + "/";
					i++;
				}

			}
			// An empty password means none is set; ExtractZipFile creates any missing subfolders
			// as it goes.
			ExtractZipFile(sFilePath, "", tempDirectory);
			return tempDirectory;
		}

		public static void CleanUpTempFolder(string sTempSubFolder)
		{
			if (string.IsNullOrEmpty(sTempSubFolder))
			{
				return;
			}
			DirectoryInfo tempDirectory = new DirectoryInfo(Path.GetTempPath());
			// The prefix* pattern also matches the numbered folders created by UnzipToTempFolder
			// and any other folder sharing the prefix; failed deletions are ignored.
			DirectoryInfo[] folders = tempDirectory.GetDirectories(sTempSubFolder + "*");
			
			foreach(DirectoryInfo folder in folders)
			{
				try{
					folder.Delete(true);

				}catch(Exception){}
			}
		}

		public static void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
		{
			ZipFile zf = null;
			try
			{
				FileStream fs = File.OpenRead(archiveFilenameIn);
				zf = new ZipFile(fs);
				if (!String.IsNullOrEmpty(password))
				{
					zf.Password = password;
				}
				foreach (ZipEntry zipEntry in zf)
				{
					if (!zipEntry.IsFile)
					{
						continue;           // Ignore directories
					}
					String entryFileName = zipEntry.Name;

					String fullZipToPath = Path.GetFullPath(Path.Combine(outFolder, entryFileName));
					// Entries whose combined path resolves outside outFolder, for example names
					// containing ".." segments, are skipped.
					if (!IsInsideFolder(fullZipToPath, outFolder))
					{
						continue;           // Ignore entries outside the output folder
					}

					byte[] buffer = new byte[4096];
					Stream zipStream = zf.GetInputStream(zipEntry);

					string directoryName = Path.GetDirectoryName(fullZipToPath);
					if (!String.IsNullOrEmpty(directoryName))
					{
						Directory.CreateDirectory(directoryName);
					}

					using (FileStream streamWriter = File.Create(fullZipToPath))
					{
						StreamUtils.Copy(zipStream, streamWriter, buffer);
					}
				}
			}
			finally
			{
				if (zf != null)
				{
					zf.IsStreamOwner = true; // Makes close also shut the underlying stream
					zf.Close(); // Ensure we release resources
				}
			}
		}

		private static bool IsInsideFolder(string fullPath, string folder)
		{
			// A trailing separator is added so that a sibling such as Temp/App2 does not count as
			// inside Temp/App; the comparison ignores case.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}
	}
}
