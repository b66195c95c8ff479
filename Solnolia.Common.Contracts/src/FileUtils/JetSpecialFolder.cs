///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/FileUtils/JetSpecialFolder.cs
//
// summary:	Implements the jet special folder class
///////////////////////////////////////////////////////////////////////////////////////////////////
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.FileUtils
{
	/// <summary>	A jet special folder. </summary>
	[Guid("63BB307D-348D-41CD-A3F8-7E24796BD70D")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class JetSpecialFolder : IJetSpecialFolder
    {
		/// <summary>	Gets the folder. </summary>
		///
		/// <param name="folderID">	Identifier for the folder.</param>
		///
		/// <returns>	The folder.</returns>
        public string GetFolder(Solnolia.Common.Contracts.Enum.FolderID folderID)
        {
            return JetFileUtils.JVGetPath(folderID);
        }

		/// <summary>	Gets the actual folder. </summary>
		///
		/// <returns>	The actual folder.</returns>
        public string GetActualFolder()
        {
            return Solnolia.Common.Contracts.Environment.JVEnvironment.ActualFolder;
        }

		/// <summary>	Set the actual folder. </summary>
		///
		/// <param name="sFolder">	Pathname of the folder.</param>
		/// <param name="bCreate">	true to create.</param>
        public void SetActualFolder(string sFolder, bool bCreate)
        {
            // sFolder can be a file
            if (!string.IsNullOrEmpty(Path.GetExtension(sFolder)))
            {
                // Any path that has an extension is treated as a file, so a folder such as
                // "Project.v2" is cut back to its parent folder. GetDirectoryName returns null for
                // a root path, and that null is then stored.
                sFolder = Path.GetDirectoryName(sFolder);
            }
            // The folder is stored before the create attempt, so it stays the actual folder even
            // if it cannot be created.
            Solnolia.Common.Contracts.Environment.JVEnvironment.ActualFolder = sFolder;
            if (bCreate && !Directory.Exists(sFolder))
            {
                // A failed create is swallowed, so callers must not assume the folder exists after
                // this call.
                try
                {
                    Directory.CreateDirectory(sFolder);
                }
                catch { }
            }
        }

		/// <summary>	Is actual folder restricted to project folder. </summary>
		///
		/// <returns>	<c>true</c> if actual folder restricted to project folder, <c>false</c> if not.</returns>
        public bool IsActualFolderRestrictedToProjectFolder()
        {
            return Solnolia.Common.Contracts.Environment.JVEnvironment.IsActualFolderRestrictedToProjectFolder;
        }

		/// <summary>	Set the actual folder restricted to project folder. </summary>
		///
		/// <param name="bValue">	true to value.</param>
        public void SetActualFolderRestrictedToProjectFolder(bool bValue)
        {
            Solnolia.Common.Contracts.Environment.JVEnvironment.IsActualFolderRestrictedToProjectFolder = bValue;
        }
    }

}


// <summary>	JetViewSoft Special Folders. </summary>
namespace Solnolia.Common.Contracts.FileUtils
{
	/// <summary>	A jv special folder. </summary>
	public class JVSpecialFolder
    {
		/// <summary>	Full pathname of the test fake module file. </summary>
		public static string TestFakeModuleFileName = null;

		/// <summary>	Filename of the templates directory. </summary>
		public static string TemplatesShortDirname = "Templates";

		/// <summary>	Dirctory name of the common services short. </summary>
		public static string CommServicesShortDirname = "CommServices";

		/// <summary>	Dirctory name of the devices short. </summary>
		public static string DevicesShortDirname = "Devices";

		/// <summary>	Dirctory name of the JVER template short. </summary>
		public static string JVERTemplateShortDirname = "JVER";

		/// <summary>	Dirctory name of the platforms short. </summary>
		public static string PlatformsShortDirname = "Platforms";

		/// <summary>	Dirctory name of the STX short. </summary>
		public static string STXShortDirname = "STX";

		/// <summary>	Pathname of the exe full file. </summary>
		private static string _exeFullFileName = "";

		/// <summary>	Pathname of the bin. </summary>
		private static string _binPath = "";

		/// <summary>	Pathname of the templates. </summary>
		private static string _templatesPath = "";

		/// <summary>	Pathname of the common services. </summary>
		private static string _commServicesPath = "";

		/// <summary>	Pathname of the devices. </summary>
		private static string _devicesPath = "";

		/// <summary>	Pathname of the JVER template. </summary>
		private static string _JVERTemplatePath = "";

		/// <summary>	Pathname of the platforms. </summary>
		private static string _platformsPath = "";

		/// <summary>	Pathname of the STX. </summary>
		private static string _STXPath = "";

		/// <summary>	Gets the full pathname of the exe full file. </summary>
		///
		/// <value>	The full pathname of the exe full file.</value>
		public static string ExeFullFileName
		{
			get
			{
				// A test module name always wins and overwrites the cache on every read. Clearing
				// it later leaves the last test name cached.
				if (!string.IsNullOrEmpty(TestFakeModuleFileName))
				{
					_exeFullFileName = TestFakeModuleFileName;
				}
				else if (string.IsNullOrEmpty(_exeFullFileName))
				{
					// MainModule can be null, and then the result is null. That keeps the cache
					// empty, so the next read tries again.
					_exeFullFileName = Process.GetCurrentProcess().MainModule?.FileName;
				}
				return _exeFullFileName;
			}
		}

		/// <summary>	Gets the full pathname of the bin file. </summary>
		///
		/// <value>	The full pathname of the bin file.</value>
		public static string BinPath
		{
			get
			{
				if (string.IsNullOrEmpty(_binPath))
				{
					// FileInfo throws on a null or empty name, so BinPath fails if the module name
					// could not be found.
					FileInfo fileInfo = new FileInfo(ExeFullFileName);
					_binPath = fileInfo.DirectoryName;
				}
				return _binPath;
			}
		}

		/// <summary>	Gets the full pathname of the templates file. </summary>
		///
		/// <value>	The full pathname of the templates file.</value>
		public static string TemplatesPath
		{
			get
			{
				if (string.IsNullOrEmpty(_templatesPath))
				{
					// The lookup first tries a Templates folder beside the bin folder, then one
					// inside it. If neither exists the cache stays empty and the search runs again
					// on the next read.
					DirectoryInfo di = new DirectoryInfo(BinPath);
					// Parent is null when the bin folder is a drive root, and the call then
					// throws.
					DirectoryInfo[] subDirs = di.Parent.GetDirectories(TemplatesShortDirname);
					if (subDirs.Length == 1)
					{
						_templatesPath = subDirs[0].FullName;
					}
					else if (Directory.Exists(di.FullName + @"\" + TemplatesShortDirname))
                    {
                        _templatesPath = di.FullName + @"\" + TemplatesShortDirname;
                    }
				}
                return _templatesPath;
			}
		}

		/// <summary>	Gets the full pathname of the comm services file. </summary>
		///
		/// <value>	The full pathname of the comm services file.</value>
		public static string CommServicesPath
		{
			get
			{
				if (string.IsNullOrEmpty(_commServicesPath))
				{
					// An empty result is not kept, so a missing subfolder is searched for again on
					// every read. The same holds for the other template subfolder properties.
					_commServicesPath = TemplateSubFolder(CommServicesShortDirname);
				}

				return _commServicesPath;
			}
		}

		/// <summary>	Gets the full pathname of the devices file. </summary>
		///
		/// <value>	The full pathname of the devices file.</value>
		public static string DevicesPath
		{
			get
			{
				if (string.IsNullOrEmpty(_devicesPath))
				{
					_devicesPath = TemplateSubFolder(DevicesShortDirname);
				}

				return _devicesPath;
			}
		}

		/// <summary>	Gets the full pathname of the JVER template file. </summary>
		///
		/// <value>	The full pathname of the JVER template file.</value>
		public static string JVERTemplatePath
		{
			get
			{
				if (string.IsNullOrEmpty(_JVERTemplatePath))
				{
					_JVERTemplatePath = TemplateSubFolder(JVERTemplateShortDirname);
				}

				return _JVERTemplatePath;
			}
		}

		/// <summary>	Gets the full pathname of the platforms file. </summary>
		///
		/// <value>	The full pathname of the platforms file.</value>
		public static string PlatformsPath
		{
			get
			{
				if (string.IsNullOrEmpty(_platformsPath))
				{
					_platformsPath = TemplateSubFolder(PlatformsShortDirname);
				}

				return _platformsPath;
			}
		}

		/// <summary>	Gets the full pathname of the STX file. </summary>
		///
		/// <value>	The full pathname of the STX file.</value>
		public static string STXPath
		{
			get
			{
				if (string.IsNullOrEmpty(_STXPath))
				{
					_STXPath = TemplateSubFolder(STXShortDirname);
				}

				return _STXPath;
			}
		}

		/// <summary>	Template subfolder. </summary>
		///
		/// <param name="childFolder">	Pathname of the child folder.</param>
		///
		/// <returns>	The found template subfolder.</returns>
		private static string TemplateSubFolder(string childFolder)
		{
			// If TemplatesPath is empty, DirectoryInfo throws, so this only works once a Templates
			// folder has been found.
			DirectoryInfo di = new DirectoryInfo(TemplatesPath);
			DirectoryInfo[] subDirs = di.GetDirectories(childFolder);
			// A name match without wildcards gives zero or one entry, so a single hit means the
			// child folder exists.
			if (subDirs.Length == 1)
			{
				return subDirs[0].FullName;
			}
			else if (Directory.Exists(di.FullName + @"\" + TemplatesShortDirname))
			{
				// When the child folder is missing, this branch looks for a Templates folder
				// inside the Templates folder rather than for the child folder.
				return di.FullName + @"\" + TemplatesShortDirname;
			}
			return "";
		}
	}

}
