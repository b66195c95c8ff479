/*
 * Static helpers for Windows file-system work: converting between relative and absolute paths,
 * canonicalizing paths through shlwapi, locating installation folders by FolderID, cleaning and
 * copying directory trees, renaming, checking names, and handling the read-only flag. Two lists of
 * protected names are loaded lazily from the application configuration XML by their property
 * getters: one of files and folders to keep, and one excluded from deployment. Each getter sets
 * the shared type selector just before calling the loader. CleanDirectory takes such a list and
 * spares matching names. SaveProtectedFilesAndFolder writes a list back after clearing the file's
 * read-only flag through IsFileWriteProtected. That method keeps a lock-guarded cache, so a
 * read-only file is reported at most once every five seconds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common.Components.FileUtils;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Resources;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Microsoft.Win32;

namespace Solnolia.Common.Contracts.FileUtils
{
	public static class JetFileUtils
	{
		/// <summary>
		/// Capacity of the StringBuilder buffers handed to the shlwapi path functions.
		/// </summary>
		private const int MaxPath = 260;

		/// <summary>
		/// Starts as null and is filled on the first read of ProtectedFilesAndFolders. Entry names
		/// are stored in lower case.
		/// </summary>
		private static List<JetProtectedFileOrFolder> _protectedFilesAndFolders;

		private static List<JetProtectedFileOrFolder> _excludeDeploymentFilesAndFolders;

		/// <summary>
		/// Tells LoadProtectedFilesAndFolder which list and XML section to fill. Each getter sets
		/// it immediately before calling the loader, because the loader takes no parameter.
		/// </summary>
		private static ProtectedFilesAndFoldersType _protectedFilesAndFoldersType;

		/// <summary>
		/// Maps a lower-cased, backslash-normalized path to the time until which a repeat check of
		/// that read-only file returns true without warning again.
		/// </summary>
		private static Dictionary<string, DateTime> m_dictFileWriteProtectionInfo = new Dictionary<string, DateTime>();

		private static object LockFileWriteProtectionInfo = new object();

		/// <summary>
		/// Holds '.' plus the platform's invalid file-name characters, so IsValidFileName rejects
		/// any name containing a dot.
		/// </summary>
		private static readonly char[] ForbiddenCharsInFileName = ("." + new string(Path.GetInvalidFileNameChars())).ToCharArray();

		public static readonly char[] ForbiddenCharsInFileNameHumanReadable = new char[7] { '.', '\\', '/', '*', '?', '<', '>' };

		public static List<JetProtectedFileOrFolder> ProtectedFilesAndFolders
		{
			get
			{
				// The list is created before loading. If loading fails, it stays empty but
				// non-null, so it is never loaded again.
				if (_protectedFilesAndFolders == null)
				{
					_protectedFilesAndFolders = new List<JetProtectedFileOrFolder>();
					_protectedFilesAndFoldersType = ProtectedFilesAndFoldersType.ProtectedFilesAndFolders;
					LoadProtectedFilesAndFolder();
				}
				return _protectedFilesAndFolders;
			}
			set
			{
				// Assignment is ignored until the getter has loaded the list once. Assigning null
				// after that makes the next read load it again.
				if (_protectedFilesAndFolders != null)
				{
					_protectedFilesAndFolders = value;
				}
			}
		}

		public static List<JetProtectedFileOrFolder> ExcludedDeploymentFilesAndFolders
		{
			get
			{
				// Same lazy load as ProtectedFilesAndFolders, but it selects the
				// excluded-deployment section of the configuration.
				if (_excludeDeploymentFilesAndFolders == null)
				{
					_excludeDeploymentFilesAndFolders = new List<JetProtectedFileOrFolder>();
					_protectedFilesAndFoldersType = ProtectedFilesAndFoldersType.ExcludedDeploymentFilesAndFolders;
					LoadProtectedFilesAndFolder();
				}
				return _excludeDeploymentFilesAndFolders;
			}
			set
			{
				if (_excludeDeploymentFilesAndFolders != null)
				{
					_excludeDeploymentFilesAndFolders = value;
				}
			}
		}

		/// <summary>
		/// Returns nonzero on success. An attribute value of 16 marks a path as a directory and 128
		/// marks it as a normal file.
		/// </summary>
		[DllImport("shlwapi.dll", EntryPoint = "PathRelativePathTo", SetLastError = true)]
		private static extern int PathRelativePathTo(StringBuilder pszPath, string pszFrom, int dwAttrFrom, string pszTo, int dwAttrTo);

		[DllImport("shlwapi", EntryPoint = "PathCanonicalize")]
		private static extern bool InternalPathCanonicalize(StringBuilder lpszDst, string lpszSrc);

		/// <summary>
		/// Returns a relative path to <paramref name="strToPath"/> from <paramref name="strFromDirectory"/>.
		/// </summary>
		/// <param name="strFromDirectory">The directory to assume as the current directory.</param>
		/// <param name="strToPath">The file or directory for which to obtain a path relative to <paramref name="strFromDirectory"/>.</param>
		/// <returns>A relative path to the targeted file or directory, or <paramref name="strToPath"/>
		/// if no relative path could be obtained.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="strFromDirectory"/> or
		/// <paramref name="strToPath"/> is <see langword="null" />.</exception>
		public static string RelativePathTo(this string strFromDirectory, string strToPath)
		{
			if (strFromDirectory == null)
			{
				throw new ArgumentNullException("strFromDirectory");
			}
			if (strToPath == null)
			{
				throw new ArgumentNullException("strToPath");
			}
			// Full paths are compared only when both are rooted. Paths on different roots (for
			// example C:\ and D:\) have no relative form, so the full target is returned.
			if (Path.IsPathRooted(strFromDirectory) && Path.IsPathRooted(strToPath))
			{
				strFromDirectory = Path.GetFullPath(strFromDirectory);
				strToPath = Path.GetFullPath(strToPath);
				if (string.Compare(Path.GetPathRoot(strFromDirectory), Path.GetPathRoot(strToPath), StringComparison.OrdinalIgnoreCase) != 0)
				{
					return strToPath;
				}
			}
			StringCollection stringCollection = new StringCollection();
			// Only Path.DirectorySeparatorChar splits segments, so '/' stays inside a segment.
			// Segments are compared case-insensitively.
			string[] fromSegments = strFromDirectory.Split(Path.DirectorySeparatorChar);
			string[] toSegments = strToPath.Split(Path.DirectorySeparatorChar);
			int segmentCount = Math.Min(fromSegments.Length, toSegments.Length);
			int lastCommonIndex = -1;
			for (int i = 0; i < segmentCount && string.Compare(fromSegments[i], toSegments[i], StringComparison.OrdinalIgnoreCase) == 0; i++)
			{
				lastCommonIndex = i;
			}
			// No common first segment. This happens only when neither path was rooted, and the
			// target is returned with ".\" in front.
			if (lastCommonIndex == -1)
			{
				strToPath = $".\\{strToPath}";
				return strToPath;
			}
			// Each remaining non-empty source segment adds one "..". The empty segment left by a
			// trailing separator is skipped. Example: from C:\A\B to C:\A\C\f.txt the common part
			// ends at "A", giving "..\C\f.txt".
			for (int j = lastCommonIndex + 1; j < fromSegments.Length; j++)
			{
				if (fromSegments[j].Length > 0)
				{
					stringCollection.Add("..");
				}
			}
			for (int k = lastCommonIndex + 1; k < toSegments.Length; k++)
			{
				stringCollection.Add(toSegments[k]);
			}
			string[] relativeSegments = new string[stringCollection.Count];
			stringCollection.CopyTo(relativeSegments, 0);
			string relativePath = string.Join(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture), relativeSegments);
			// A result that goes down from the source, such as "x.txt" for C:\A to C:\A\x.txt,
			// gets ".\" in front.
			if (!Path.IsPathRooted(relativePath) && !relativePath.StartsWith("."))
			{
				relativePath = ".\\" + relativePath;
			}
			return relativePath;
		}

		public static string RelativePathToDirectory(string fromPath, bool fromPathIsDirectory, string toDirectory)
		{
			// The source is flagged as a directory (16) or a file (128). The target is always
			// passed with 128.
			int attr = ((!fromPathIsDirectory) ? 128 : 16);
			StringBuilder stringBuilder = new StringBuilder(MaxPath);
			// When the API finds no relative path, the target is returned unchanged.
			if (PathRelativePathTo(stringBuilder, fromPath, attr, toDirectory, 128) == 0)
			{
				return toDirectory;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Makes an absolute path relativ to the path refering this path
		/// </summary>
		/// <param name="sRefPath">i.e. path to JVEdit-File</param>
		/// <param name="sFile">i.e. relative path to text file</param>
		/// <returns></returns>
		public static string MakeAbsolutePath(string sRefPath, string sFile)
		{
			return MakeAbsolutePath(sRefPath, sFile, bRefPathIsDir: false);
		}

		/// <summary>
		/// Makes an absolute path relativ to the path refering this path
		/// </summary>
		/// <param name="sRefPath">reference path, i.e. path to JetEdit-File</param>
		/// <param name="sFile">relative path to text file, i.e. "Inputs.txt"</param>
		/// <param name="bRefPathIsDir">true, if sRefPath is a directory (i.e. default project directory)</param>
		/// <returns></returns>
		public static string MakeAbsolutePath(string sRefPath, string sFile, bool bRefPathIsDir)
		{
			if (string.IsNullOrEmpty(sRefPath))
			{
				return sFile;
			}
			// sFile is the fallback result if anything below throws.
			string absolutePath = sFile;
			string currentDirectory = System.Environment.CurrentDirectory;
			try
			{
				// A reference path without an extension is treated as a directory. The trailing
				// backslash makes FileInfo.DirectoryName return the path itself rather than its
				// parent.
				if (string.IsNullOrEmpty(Path.GetExtension(sRefPath)))
				{
					if (!sRefPath.EndsWith("/") && !sRefPath.EndsWith("\\"))
					{
						sRefPath += "\\";
					}
				}
				else if (bRefPathIsDir)
				{
					sRefPath += "\\";
				}
				// Example: sRefPath C:\Proj\a.jvw and sFile Inputs.txt give the directory C:\Proj
				// and the result C:\Proj\Inputs.txt. An sFile that is already rooted comes back in
				// normalized form.
				FileInfo fileInfo = new FileInfo(sRefPath);
				if (fileInfo.DirectoryName != null)
				{
					// Path.GetFullPath resolves against the process-wide working directory, so the
					// reference directory is made current for that call.
					System.Environment.CurrentDirectory = fileInfo.DirectoryName;
				}
				absolutePath = Path.GetFullPath(sFile);
			}
			catch (Exception ex)
			{
				Trace.TraceError("MakeAbsolutePath: " + ex.Message);
			}
			// The saved working directory is restored whether or not the resolution threw.
			System.Environment.CurrentDirectory = currentDirectory;
			return absolutePath;
		}

		public static string GetBaseFilename(string sFileName)
		{
			if (string.IsNullOrEmpty(sFileName))
			{
				return string.Empty;
			}
			// Keeps only the text before the first dot, so "a.b.txt" gives "a", not "a.b".
			return new FileInfo(sFileName).Name.Split('.')[0];
		}

		public static string ReplaceFileExtension(string sFile, string sNewExtension)
		{
			// Leading and trailing dots are trimmed from the new extension, so "txt" and ".txt"
			// both turn C:\d\x.md into C:\d\x.txt.
			return Path.Combine(Path.GetDirectoryName(sFile), Path.GetFileNameWithoutExtension(sFile)) + "." + sNewExtension.Trim('.');
		}

		public static string PathCanonicalize(string sPath)
		{
			// Capacity and maximum capacity are both MaxPath. The native function resolves "." and
			// ".." segments as text, for example C:\X\..\ becomes C:\.
			StringBuilder stringBuilder = new StringBuilder(MaxPath, MaxPath);
			InternalPathCanonicalize(stringBuilder, sPath);
			return stringBuilder.ToString();
		}

		public static void OpenFolder(string directoryPath)
		{
			try
			{
				if (Directory.Exists(directoryPath))
				{
					// The "/e," switch opens the folder in Explorer.
					Process.Start("explorer.exe", "/e,\"" + directoryPath + "\"");
					return;
				}
				// A missing folder is reported through the workspace model if one exists.
				// Otherwise nothing is reported.
				IJVWorkspaceModel jVWorkspaceModel = JVWorkspaceItemDelegates.GetJVWorkspaceModel();
				jVWorkspaceModel?.TraceEvent(JVTraceEventType.Error, 0, "The directory '" + directoryPath + "' does not exist");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Open folder error: " + ex.Message);
				IJVWorkspaceModel jVWorkspaceModel = JVWorkspaceItemDelegates.GetJVWorkspaceModel();
				jVWorkspaceModel?.TraceEvent(JVTraceEventType.Error, 0, "Failed to open folder: " + ex.Message);
			}
		}

		public static void OpenFile(string fullFilePath)
		{
			try
			{
				if (File.Exists(fullFilePath))
				{
					// The "/open," switch lets Explorer open the file with its associated
					// application.
					Process.Start("explorer.exe", "/open,\"" + fullFilePath + "\"");
					return;
				}
				IJVWorkspaceModel jVWorkspaceModel = JVWorkspaceItemDelegates.GetJVWorkspaceModel();
				jVWorkspaceModel?.TraceEvent(JVTraceEventType.Error, 0, "The file '" + fullFilePath + "' does not exist.");
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Open file error: " + ex.Message);
				IJVWorkspaceModel jVWorkspaceModel = JVWorkspaceItemDelegates.GetJVWorkspaceModel();
				jVWorkspaceModel?.TraceEvent(JVTraceEventType.Error, 0, "Failed to open folder: " + ex.Message);
			}
		}

		public static MaskType GetMaskTypeFromJVIDoc(string sXmlFile)
		{
			XmlTextReader xmlTextReader = null;
			try
			{
				// A forward-only reader is used. Each nested loop carries on from where the outer
				// one stopped, so the elements must appear in document order: JETVIEWDOCUMENT,
				// then PROPERTYSHEETS, then the PROPERTYSHEET named GENERAL, then the PROPERTY
				// named MASKTYPE, then its VALUE.
				xmlTextReader = new XmlTextReader(sXmlFile);
				while (xmlTextReader.Read())
				{
					// Only node names are compared, so an end tag with the wanted name also counts
					// as a match.
					if (!xmlTextReader.Name.Equals(ResXML.JETVIEWDOCUMENT))
					{
						continue;
					}
					while (xmlTextReader.Read())
					{
						if (!xmlTextReader.Name.Equals(ResXML.PROPERTYSHEETS))
						{
							continue;
						}
						while (xmlTextReader.Read())
						{
							if (!xmlTextReader.Name.Equals(ResXML.PROPERTYSHEET) || !ResXML.GENERAL.Equals(xmlTextReader.GetAttribute(ResXML.NAME)))
							{
								continue;
							}
							// The property search does not stop at the end of the GENERAL sheet.
							// Any later PROPERTY named MASKTYPE is accepted.
							while (xmlTextReader.Read())
							{
								if (!xmlTextReader.Name.Equals(ResXML.PROPERTY) || !ResXML.MASKTYPE.Equals(xmlTextReader.GetAttribute(ResXML.NAME)))
								{
									continue;
								}
								while (xmlTextReader.Read())
								{
									if (!xmlTextReader.Name.Equals(ResXML.VALUE))
									{
										continue;
									}
									// The node after VALUE is expected to be its text, which must
									// parse as an integer. The number is cast to MaskType without
									// a range check.
									if (xmlTextReader.Read())
									{
										try
										{
											int intValue = Convert.ToInt32(xmlTextReader.Value);
											xmlTextReader.Close();
											return (MaskType)intValue;
										}
										catch
										{
											Trace.TraceError("GetMaskType(): Cannot retrieve MaskType from " + sXmlFile + ". Error: Invalid value " + xmlTextReader.Value);
										}
									}
									// Once a VALUE is found, the method returns here either way:
									// with Unknown if there is no next node or the text did not
									// parse.
									xmlTextReader.Close();
									return MaskType.Unknown;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError("GetMaskType(): Cannot retrieve MaskType from " + sXmlFile + ". Error: " + ex.Message);
			}
			// Reached when the reader runs out at any level, because every inner loop ends when
			// Read fails and the outer loops then fail too. It is also reached after an exception,
			// in which case two error traces are written.
			xmlTextReader?.Close();
			Trace.TraceError("GetMaskType(): Cannot retrieve MaskType from " + sXmlFile + ". Error: cannot find Property MaskTyp");
			return MaskType.Unknown;
		}

		public static string JVGetPath(this FolderID folderId)
		{
			string moduleFileName = Process.GetCurrentProcess().MainModule?.FileName;
			// A non-empty test override replaces the real executable path when deriving the
			// folders.
			if (!string.IsNullOrEmpty(JVSpecialFolder.TestFakeModuleFileName))
			{
				moduleFileName = JVSpecialFolder.TestFakeModuleFileName;
			}
			string exeDirectory = Path.GetDirectoryName(moduleFileName).Replace("/", "\\");
			if (string.IsNullOrEmpty(exeDirectory))
			{
				return string.Empty;
			}
			string rootPath = "";
			string rootParentPath = "";
			// This matches only when the executable sits below a "bin" folder under a "JetView"
			// folder. Example: C:\src\JetView\bin\Debug\app.exe makes the root
			// C:\src\JetView\bin\Debug\ and ROOT returns that. Other ids, such as TEMPLATE, fall
			// through to the shared switch and give C:\src\JetView\bin\Debug\Templates\.
			if (exeDirectory.IndexOf("\\JetView\\bin\\", StringComparison.OrdinalIgnoreCase) > -1)
			{
				rootPath = exeDirectory;
				if (!rootPath.EndsWith("\\") && !rootPath.EndsWith("/"))
				{
					rootPath += "\\";
				}
				switch (folderId)
				{
				case FolderID.BIN:
					return rootPath;
				// This layout has no sibling JVER installation, so these ids return an empty
				// string.
				case FolderID.JVER_BIN:
				case FolderID.JVER_BIN_LINUX:
					return "";
				}
			}
			else
			{
				// Otherwise the root is the parent of the executable folder, and rootParentPath is
				// one level above that. Example: for C:\X\Bin\app.exe, rootPath is C:\X\ and
				// rootParentPath is C:\.
				rootPath = Path.GetDirectoryName(exeDirectory);
				if (string.IsNullOrEmpty(rootPath))
				{
					return string.Empty;
				}
				rootPath = rootPath.Replace("/", "\\");
				if (!rootPath.EndsWith("\\"))
				{
					rootPath += "\\";
				}
				// rootParentPath is used only by the JVER_BIN ids.
				rootParentPath = PathCanonicalize(rootPath + "..\\");
			}
			switch (folderId)
			{
			case FolderID.ROOT:
				return rootPath;
			case FolderID.BIN:
				return rootPath + "Bin\\";
			case FolderID.HELP:
				return rootPath + "Help\\";
			case FolderID.TEMPLATE_SYNTAX_COLOR:
				return rootPath + "Templates\\SyntaxColoring\\";
			case FolderID.TEMPLATE_COMM_SERVICES:
				return rootPath + "Templates\\CommServices\\";
			case FolderID.TEMPLATE_PLATFORMS:
				return rootPath + "Templates\\Platforms\\";
			case FolderID.TEMPLATE_PATH_HTML:
				return rootPath + "Templates\\Html\\";
			case FolderID.TEMPLATE_SYSTEM_SCRIPT:
				return rootPath + "Templates\\Script\\";
			case FolderID.TEMPLATE:
				return rootPath + "Templates\\";
			case FolderID.TEMPLATE_BASETYPELIB:
				return rootPath + "Templates\\BaseTypeLib\\";
			case FolderID.USER_APPDATA:
				// Unlike the folders built from rootPath, these results are returned as the
				// environment gives them, with no trailing backslash added.
				return JVEnvironment.UserAppDataDirectory.FullName;
			case FolderID.DEFAULT_PROJECTFOLDER:
			{
				// A DefaultLocation value in the current user's registry wins. It is normalized to
				// backslashes with one trailing backslash. Without it, a JetViewSoftProjects
				// folder under the user's Documents is used.
				object value = Registry.GetValue("HKEY_CURRENT_USER\\Software\\" + JVEnvironment.RegistryPath + "\\General", "DefaultLocation", null);
				if (value != null)
				{
					string defaultLocation = JVConvert.toString(value).Replace('/', '\\');
					if (!defaultLocation.EndsWith("\\"))
					{
						defaultLocation += "\\";
					}
					return defaultLocation;
				}
				string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				documentsPath = documentsPath.Replace('/', '\\');
				if (!documentsPath.EndsWith("\\"))
				{
					documentsPath += "\\";
				}
				return documentsPath + "JetViewSoftProjects" + Path.DirectorySeparatorChar;
			}
			// Both version ids resolve to the same Templates\Version folder.
			case FolderID.TEMPLATE_RUNTIMEVERSION:
				return rootPath + "Templates\\Version\\";
			case FolderID.TEMPLATE_VERSION:
				return rootPath + "Templates\\Version\\";
			case FolderID.TEMPLATE_JVER:
				return rootPath + "Templates\\JVER\\";
			case FolderID.JVER_BIN:
				return rootParentPath + "JVER\\Bin\\";
			case FolderID.JVER_BIN_LINUX:
				return rootParentPath + "JVER\\Bin_Linux\\";
			case FolderID.SYSTEM32:
				return System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
			case FolderID.JVER_APPDATA:
				return JVEnvironment.UserAppDataDirectory.FullName + "\\JetWeb\\JetViewSoft\\Templates\\Components\\";
			case FolderID.TEMPLATE_DEVICES:
				return rootPath + "Templates\\Devices\\";
			case FolderID.TEMPLATE_USEROPTIONS:
				return rootPath + "Templates\\UserOptions\\";
			case FolderID.TEMPLATE_ISOLANGUAGES:
				return rootPath + "Templates\\Languages\\";
			case FolderID.TEMPLATE_RESOURCES:
				return rootPath + "Templates\\Resources\\";
			default:
				return string.Empty;
			}
		}

		public static bool CleanDirectory(string dir, List<JetProtectedFileOrFolder> listProtectedFilesAndFolder, out string errorMessage)
		{
			errorMessage = string.Empty;
			// A missing directory counts as already cleaned.
			if (!Directory.Exists(dir))
			{
				return true;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(dir);
			bool keepDirectory = false;
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				FileInfo localFileInfo = fileInfo;
				// Protected names match at any depth by bare name, not by path. The entry name is
				// lower-cased because stored names are lower case. Keeping a protected file also
				// keeps the directory that holds it.
				if (listProtectedFilesAndFolder.Any((JetProtectedFileOrFolder fileOrFolder) => fileOrFolder.Type == JetProtectedFileOrFolder.ProtectedType.File && fileOrFolder.Name == localFileInfo.Name.ToLower()))
				{
					keepDirectory = true;
					continue;
				}
				try
				{
					// The read-only flag is cleared first so Delete can remove the file. XOR
					// clears it here because the flag is known to be set.
					if (fileInfo.Attributes.HasFlag(FileAttributes.ReadOnly))
					{
						fileInfo.Attributes ^= FileAttributes.ReadOnly;
					}
					fileInfo.Delete();
				}
				catch (Exception ex)
				{
					// Processing stops at the first failure, so files deleted earlier stay
					// deleted.
					errorMessage = ex.Message;
					return false;
				}
			}
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			foreach (DirectoryInfo subDirectoryInfo in directories)
			{
				DirectoryInfo localDirectoryInfo = subDirectoryInfo;
				if (listProtectedFilesAndFolder.Any((JetProtectedFileOrFolder fileOrFolder) => fileOrFolder.Type == JetProtectedFileOrFolder.ProtectedType.Folder && fileOrFolder.Name == localDirectoryInfo.Name.ToLower()))
				{
					keepDirectory = true;
				}
				else if (!CleanDirectory(subDirectoryInfo.FullName, listProtectedFilesAndFolder, out errorMessage))
				{
					return false;
				}
				else if (Directory.Exists(subDirectoryInfo.FullName))
				{
					keepDirectory = true;
				}
			}
			try
			{
				// Directory.Delete without recursion succeeds only because every remaining entry
				// has been removed above.
				if (!keepDirectory)
				{
					directoryInfo.Delete();
				}
			}
			catch (Exception ex2)
			{
				errorMessage = ex2.Message;
				return false;
			}
			return true;
		}

		public static string FormatFileSize(ulong size)
		{
			// N2 formats the number with two decimals in the current culture and then appends the
			// unit name. Example: 1536 gives 1.50 followed by the name of unit 1.
			return $"{FormatFileSize(size, out var unit):N2}{unit}";
		}

		public static double FormatFileSize(ulong size, out FileSizeUnit unit)
		{
			double scaledSize = size;
			int unitIndex;
			// Divides by 1024 until the value is below 1024 and counts the steps. 1023 stays at
			// index 0, 1048576 gives 1.0 at index 2, and the largest ulong reaches index 6.
			for (unitIndex = 0; scaledSize >= 1024.0; scaledSize /= 1024.0)
			{
				unitIndex++;
			}
			unit = (FileSizeUnit)unitIndex;
			return scaledSize;
		}

		public static bool IsWorkspaceDoc(string sFilePath)
		{
			try
			{
				if (string.IsNullOrEmpty(sFilePath))
				{
					return false;
				}
				if (!File.Exists(sFilePath))
				{
					return false;
				}
				string extension = Path.GetExtension(sFilePath);
				if (string.IsNullOrEmpty(extension))
				{
					return false;
				}
				// A file counts only if it has the ResFile.EXT_JVW extension (case-insensitive)
				// and its XML root element is exactly "JetView-Workspace" (case-sensitive). Load
				// errors give false.
				if (!extension.Equals(ResFile.EXT_JVW, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(sFilePath);
				if (xmlDocument.DocumentElement == null)
				{
					return false;
				}
				if (!xmlDocument.DocumentElement.Name.Equals("JetView-Workspace"))
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine($"Error while checking workspace doc '{sFilePath}' \n{ex.Message}");
				return false;
			}
			return true;
		}

		public static void ResetFileWriteProtectionCache()
		{
			// Clearing the cache lets the next check of a read-only file warn again right away.
			lock (LockFileWriteProtectionInfo)
			{
				m_dictFileWriteProtectionInfo.Clear();
			}
		}

		public static bool IsFileWriteProtected(string sFilePath, bool showWarning = true, bool removeWriteProtection = false)
		{
			lock (LockFileWriteProtectionInfo)
			{
				try
				{
					if (string.IsNullOrEmpty(sFilePath))
					{
						return false;
					}
					if (!File.Exists(sFilePath))
					{
						return false;
					}
					// Files without an extension are never reported as protected.
					if (string.IsNullOrEmpty(Path.GetExtension(sFilePath)))
					{
						return false;
					}
					FileInfo fileInfo = new FileInfo(sFilePath);
					if (!fileInfo.IsReadOnly)
					{
						return false;
					}
					string cacheKey = sFilePath.Replace("/", "\\").ToLower();
					// Within five seconds of the previous report for the same file, true is
					// returned without warning or removing the flag again.
					if (m_dictFileWriteProtectionInfo.TryGetValue(cacheKey, out var value) && value > DateTime.Now)
					{
						return true;
					}
					m_dictFileWriteProtectionInfo[cacheKey] = DateTime.Now.AddSeconds(5.0);
					// If the flag is cleared successfully, the file is writable and false is
					// returned. If clearing it fails, the file is reported as protected below.
					if (removeWriteProtection)
					{
						try
						{
							RemoveFileAttribute(sFilePath, FileAttributes.ReadOnly);
							FileInfo refreshedFileInfo = new FileInfo(sFilePath);
							if (!refreshedFileInfo.IsReadOnly)
							{
								return false;
							}
						}
						catch (Exception ex)
						{
							Trace.WriteLine($"(1) Error while checking write protection for file '{sFilePath}' \n{ex.Message}");
						}
					}
					if (showWarning)
					{
						// In a compile run without a visible window, the warning goes to the
						// message window instead of a modal box.
						if (Environment.JVEnvironment.IsCompilingInvisible)
						{
							string message = Path.GetFileName(sFilePath) + ", failed to write file: access denied.";
							TraceLoggerListener.Instance.WriteToMessageWindow(TraceEventType.Warning, 0, message);
						}
						else
						{
							MessageBox.Show(Path.GetFileName(sFilePath) + "\nFailed to write file: access denied.", Environment.JVEnvironment.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
				}
				catch (Exception ex2)
				{
					Trace.WriteLine($"(2) Error while checking write protection for file '{sFilePath}' \n{ex2.Message}");
				}
				// Any exception in the check also ends here, so an error is reported as
				// write-protected.
				return true;
			}
		}

		public static string MakeComparablePath(string sPath)
		{
			if (string.IsNullOrEmpty(sPath))
			{
				return "";
			}
			// Normalizes only slash direction and case. Trailing separators and relative segments
			// are left as they are, so C:\a\ and C:\a still differ.
			return sPath.Replace('/', '\\').ToLower();
		}

		public static bool IsEqualPath(string sPath1, string sPath2)
		{
			// Either path being empty gives false, even when both are empty.
			if (string.IsNullOrEmpty(sPath1) || string.IsNullOrEmpty(sPath2))
			{
				return false;
			}
			return MakeComparablePath(sPath1) == MakeComparablePath(sPath2);
		}

		public static bool IsSystemDeviceName(string filePath)
		{
			// Only the name without directory and extension is tested, so C:\x\COM1.txt counts as
			// a device name.
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
			if (fileNameWithoutExtension == null)
			{
				return false;
			}
			// Only the port numbers 1 to 9 are checked for LPT and COM.
			for (int portNumber = 1; portNumber < 10; portNumber++)
			{
				if (fileNameWithoutExtension.Equals($"LPT{portNumber}", StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
				if (fileNameWithoutExtension.Equals($"COM{portNumber}", StringComparison.InvariantCultureIgnoreCase))
				{
					return true;
				}
			}
			if (fileNameWithoutExtension.Equals("CON", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			if (fileNameWithoutExtension.Equals("AUX", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			if (fileNameWithoutExtension.Equals("PRN", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			if (fileNameWithoutExtension.Equals("NUL", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// deep copy of complete directory including sub directories and files
		/// </summary>
		/// <param name="strSourceDirectory"></param>
		/// <param name="strTargetDirectory"></param>
		/// <param name="bOverwriteExisting"></param>
		public static void CopyDirectoryRecursive(string strSourceDirectory, string strTargetDirectory, bool bOverwriteExisting)
		{
			if (!Directory.Exists(strSourceDirectory))
			{
				return;
			}
			DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(strSourceDirectory);
			DirectoryInfo targetDirectoryInfo = new DirectoryInfo(strTargetDirectory);
			// Before copying, the read-only flag is cleared on every file and folder in the whole
			// source tree, so the source is changed and the copies are not read-only. All is used
			// only to force the lazy sequence to run. Its delegate always returns true, so no
			// entry is skipped.
			sourceDirectoryInfo.EnumerateFileSystemInfos("*", SearchOption.AllDirectories).Where((FileSystemInfo f) => f.Attributes.HasFlag(FileAttributes.ReadOnly)).All(delegate(FileSystemInfo f)
			{
				f.Attributes ^= FileAttributes.ReadOnly;
				return true;
			});
			try
			{
				if (!targetDirectoryInfo.Exists)
				{
					targetDirectoryInfo.Create();
				}
			}
			catch (SystemException ex)
			{
				Trace.WriteLine(ex.ToString());
				throw;
			}
			FileInfo[] files = sourceDirectoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				try
				{
					// If overwriting is not allowed, an existing target file throws an
					// IOException. It is traced and rethrown, so the copy stops partway.
					fileInfo.CopyTo(Path.Combine(targetDirectoryInfo.FullName, fileInfo.Name), bOverwriteExisting);
				}
				catch (IOException ex2)
				{
					Trace.WriteLine(ex2.ToString());
					throw;
				}
				catch (Exception ex3)
				{
					Trace.WriteLine(ex3.ToString());
					throw;
				}
			}
			DirectoryInfo[] directories = sourceDirectoryInfo.GetDirectories();
			foreach (DirectoryInfo subDirectoryInfo in directories)
			{
				string targetPath = targetDirectoryInfo.FullName.TrimEnd(Path.DirectorySeparatorChar);
				string subDirectoryPath = subDirectoryInfo.FullName.TrimEnd(Path.DirectorySeparatorChar);
				// A target inside the source is skipped so the copy does not copy into itself.
				// Example: source C:\A and target C:\A\Copy skip the subdirectory C:\A\Copy.
				if (!targetPath.Equals(subDirectoryPath, StringComparison.OrdinalIgnoreCase))
				{
					DirectoryInfo targetSubDirectoryInfo = targetDirectoryInfo.CreateSubdirectory(subDirectoryInfo.Name);
					CopyDirectoryRecursive(subDirectoryInfo.FullName, targetSubDirectoryInfo.FullName, bOverwriteExisting);
				}
			}
		}

		public static void RemoveFileAttributeReadOnly(string fullFileName)
		{
			RemoveFileAttribute(fullFileName, FileAttributes.ReadOnly);
		}

		/// <summary>
		/// removes all fileAttribute flags in fileAttributesToRemove 
		/// </summary>
		/// <param name="fullFileName"></param>
		/// <param name="fileAttributesToRemove"></param>
		public static void RemoveFileAttribute(string fullFileName, FileAttributes fileAttributesToRemove)
		{
			FileAttributes attributes = File.GetAttributes(fullFileName);
			// HasFlag is true only when every requested bit is set. Example: passing ReadOnly and
			// Hidden for a file that is only ReadOnly changes nothing.
			if (attributes.HasFlag(fileAttributesToRemove))
			{
				File.SetAttributes(fullFileName, attributes & ~fileAttributesToRemove);
			}
		}

		public static bool RenameFile(string oldFullFileName, string newFileName, ref string newFullFileName)
		{
			// Dots are forbidden in the new name, so only the base name can change. Example:
			// "report" turns C:\d\a.txt into C:\d\report.txt.
			if (!File.Exists(oldFullFileName) || string.IsNullOrEmpty(newFileName) || !IsValidFileName(newFileName))
			{
				return false;
			}
			string directoryName = Path.GetDirectoryName(oldFullFileName);
			if (string.IsNullOrEmpty(directoryName))
			{
				return false;
			}
			// newFullFileName is assigned before the move, so it holds the intended path even when
			// false is returned.
			newFullFileName = Path.Combine(directoryName, newFileName + Path.GetExtension(oldFullFileName));
			try
			{
				// An IOException, for example when the target already exists, gives false. Other
				// exceptions, such as access denied, propagate to the caller.
				File.Move(oldFullFileName, newFullFileName);
			}
			catch (IOException)
			{
				return false;
			}
			return true;
		}

		public static bool RenameDirectory(string oldDirectoryFullPathName, string newDirectoryName, ref string newDirectoryFullPathName)
		{
			// Path.GetDirectoryName strips only the last segment. The old path must end with a
			// separator for directoryName to be the directory being renamed. Example: C:\P\Old\
			// gives C:\P\Old, and the new path is C:\P\New.
			string directoryName = Path.GetDirectoryName(oldDirectoryFullPathName);
			if (string.IsNullOrEmpty(directoryName))
			{
				return false;
			}
			if (!Directory.Exists(directoryName) || string.IsNullOrEmpty(newDirectoryName) || !IsValidDirectoryName(newDirectoryName))
			{
				return false;
			}
			DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
			newDirectoryFullPathName = Path.Combine(directoryInfo.Parent.FullName, newDirectoryName);
			if (Directory.Exists(newDirectoryFullPathName))
			{
				return false;
			}
			try
			{
				Directory.Move(directoryName, newDirectoryFullPathName);
			}
			catch (IOException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Test if the Filename is valid by reg. expressions
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool IsValidFileName(string fileName)
		{
			// The regex character class is rebuilt on each call from the escaped forbidden
			// characters. Any one of them, including a dot, makes the name invalid.
			Regex regex = new Regex("[" + Regex.Escape(new string(ForbiddenCharsInFileName)) + "]");
			return !regex.IsMatch(fileName);
		}

		/// <summary>
		/// Test if the DirectoryName is valid by reg. expressions
		/// </summary>
		/// <param name="directoryName"></param>
		/// <returns></returns>
		public static bool IsValidDirectoryName(string directoryName)
		{
			// Only invalid path characters are rejected, so names containing separators pass.
			Regex regex = new Regex("[" + Regex.Escape(new string(Path.GetInvalidPathChars())) + "]");
			return !regex.IsMatch(directoryName);
		}

		private static void LoadProtectedFilesAndFolder()
		{
			string valueXmlTagName;
			List<JetProtectedFileOrFolder> list;
			// The shared selector set by the calling getter picks both the XML section and the
			// list that receives the entries.
			switch (_protectedFilesAndFoldersType)
			{
			case ProtectedFilesAndFoldersType.ProtectedFilesAndFolders:
				valueXmlTagName = ResXML.PROTECTEDFILESANDFOLDER;
				list = _protectedFilesAndFolders;
				break;
			case ProtectedFilesAndFoldersType.ExcludedDeploymentFilesAndFolders:
				valueXmlTagName = ResXML.EXCLUDEDDEPLOYMENTFILESANDFOLDER;
				list = _excludeDeploymentFilesAndFolders;
				break;
			default:
				return;
			}
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(Path.Combine(JVSpecialFolder.PlatformsPath, ResFile.Application_config));
			}
			catch (Exception ex)
			{
				// On a load failure the error goes to the message window, and the list stays empty
				// for the rest of the process.
				TraceLoggerListener.Instance.WriteToMessageWindow(TraceEventType.Error, 0, "Error loading configuration file: " + ResFile.Application_config + " " + ex);
				return;
			}
			XmlNode configNode = xmlDocument.SelectSingleNode(ResXML.APPLICATIONCONFIGURATION);
			if (configNode == null)
			{
				return;
			}
			XmlNode sectionNode = configNode.SelectSingleNode(valueXmlTagName);
			if (sectionNode == null)
			{
				return;
			}
			XmlNodeList xmlNodeList = sectionNode.SelectNodes(ResXML.PROTECTEDFILE);
			if (xmlNodeList == null)
			{
				return;
			}
			// Entries are stored in lower case, which CleanDirectory relies on when it compares
			// lower-cased entry names. Only the first child's value of each node is read.
			foreach (XmlNode fileNode in xmlNodeList)
			{
				if (fileNode != null && fileNode.FirstChild != null)
				{
					list.Add(new JetProtectedFileOrFolder(fileNode.FirstChild.Value.ToLower(), JetProtectedFileOrFolder.ProtectedType.File));
				}
			}
			xmlNodeList = sectionNode.SelectNodes(ResXML.PROTECTEDFOLDER);
			if (xmlNodeList == null)
			{
				return;
			}
			foreach (XmlNode folderNode in xmlNodeList)
			{
				if (folderNode != null && folderNode.FirstChild != null)
				{
					list.Add(new JetProtectedFileOrFolder(folderNode.FirstChild.Value.ToLower(), JetProtectedFileOrFolder.ProtectedType.Folder));
				}
			}
		}

		public static void SaveProtectedFilesAndFolder(ProtectedFilesAndFoldersType protectedFilesAndFoldersType)
		{
			string valueXmlTagName;
			List<JetProtectedFileOrFolder> list;
			// Reads the backing field directly, so the matching property must have been read
			// before saving or the list is null.
			switch (protectedFilesAndFoldersType)
			{
			default:
				return;
			case ProtectedFilesAndFoldersType.ProtectedFilesAndFolders:
				valueXmlTagName = ResXML.PROTECTEDFILESANDFOLDER;
				list = _protectedFilesAndFolders;
				break;
			case ProtectedFilesAndFoldersType.ExcludedDeploymentFilesAndFolders:
				valueXmlTagName = ResXML.EXCLUDEDDEPLOYMENTFILESANDFOLDER;
				list = _excludeDeploymentFilesAndFolders;
				break;
			}
			XmlDocument xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.Load(Path.Combine(JVSpecialFolder.PlatformsPath, ResFile.Application_config));
			}
			catch (Exception ex)
			{
				TraceLoggerListener.Instance.WriteToMessageWindow(TraceEventType.Error, 0, "Error loading configuration file: " + ResFile.Application_config + " " + ex);
				return;
			}
			XmlNode configNode = xmlDocument.SelectSingleNode(ResXML.APPLICATIONCONFIGURATION);
			if (configNode == null)
			{
				return;
			}
			XmlNode sectionNode = configNode.SelectSingleNode(valueXmlTagName);
			if (sectionNode == null)
			{
				return;
			}
			if (sectionNode.SelectNodes(ResXML.PROTECTEDFILE) == null)
			{
				return;
			}
			// RemoveAll empties the section before the list is written back, so entries in the
			// file that are not in the list are dropped.
			sectionNode.RemoveAll();
			if (sectionNode.SelectNodes(ResXML.PROTECTEDFOLDER) == null)
			{
				return;
			}
			sectionNode.RemoveAll();
			foreach (JetProtectedFileOrFolder item in list)
			{
				// Each item becomes a file or folder element whose text is the stored lower-case
				// name.
				XmlElement xmlElement = ((item.Type == JetProtectedFileOrFolder.ProtectedType.File) ? xmlDocument.CreateElement(ResXML.PROTECTEDFILE) : xmlDocument.CreateElement(ResXML.PROTECTEDFOLDER));
				xmlElement.InnerText = item.Name;
				sectionNode.AppendChild(xmlElement);
			}
			// Clears the read-only flag before writing, without a warning. If the same read-only
			// file was reported in the last five seconds, the cache returns early and the flag
			// stays set.
			IsFileWriteProtected(Path.Combine(JVSpecialFolder.PlatformsPath, ResFile.Application_config), showWarning: false, removeWriteProtection: true);
			XmlUtils.SaveFormatted(xmlDocument, Path.Combine(JVSpecialFolder.PlatformsPath, ResFile.Application_config));
		}
	}
}
