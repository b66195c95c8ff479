/*
 * Wraps one candidate device-update source given as a path and works out the folder that holds the
 * update files. A .zip path is unpacked into a shared temp subfolder, which is then searched
 * depth-first for a folder holding the full required file set. A .cab path uses its containing
 * directory, and a path without an extension is taken as the folder itself. The constructor then
 * normalizes the paths, builds a FileInfo for the cab path and reads a version string from a text
 * file in that folder. Instances compare and test equal by that folder, and the static
 * CleanUpTempFolder removes the temp subfolder shared by every zip-based instance.
 */
using System;
using System.IO;
using Solnolia.Common;
using Solnolia.Common.Components.Zip;

namespace Solnolia.Controls.Dialogs.DeviceUpdater
{
    public class CabFile : IComparable<CabFile>, IEquatable<CabFile>
    {
        /// <summary>
        /// Records how the source path was read; unknow covers any extension other than .zip or
        /// .cab, which IsValid then rejects.
        /// </summary>
        protected enum Type
        {
            unknow, folder, zip
        }

        public static string CabfileName = "JVSetup.cab";

        private readonly Type _type;
        private readonly string _folder;
        private readonly string _zipFile;
        private readonly string _version;
        private readonly string _tempFolder;
        /// <summary>
        /// Subfolder name shared by UnzipToTempFolder and CleanUpTempFolder, so cleanup removes
        /// what every zip-based instance extracted.
        /// </summary>
        private const string TempSubFolderName = "JVSDeviceUpdate"; 

        public static string AutoRunExe = "AutoRun.exe";
        public static string AutoRunDat = "AutoRun.dat";
        public static string OpenNetcfDll = "OpenNETCF.dll";
        public static string OpenNetcfConfigurationDll = "OpenNETCF.Configuration.dll";

        /// <summary>
        /// A path with any other extension leaves _folder null, which CheckFileOrFolder turns into
        /// "", so IsValid fails.
        /// </summary>
        public CabFile(string sFileOrFolder)
        {
            _version = "";
            _tempFolder = "";
            _zipFile = "";
            _type = Type.unknow;

            if (Path.HasExtension(sFileOrFolder))
            {
                string ext = Path.GetExtension(sFileOrFolder);

                if (!string.IsNullOrEmpty(ext))
                {
                    if (ext.Equals(".zip", StringComparison.OrdinalIgnoreCase))
                    {
                        _zipFile = sFileOrFolder;
                        _type = Type.zip;
                        _tempFolder = ZipHelper.UnzipToTempFolder(sFileOrFolder, TempSubFolderName);

                        // If extraction yields no existing folder, _folder stays null here and
                        // becomes "" below.
                        if (!string.IsNullOrEmpty(_tempFolder) && Directory.Exists(_tempFolder))
                            _folder = FindUpdateFolder(_tempFolder);
                    }
                    else if (ext.Equals(".cab", StringComparison.OrdinalIgnoreCase))
                    {
                        _type = Type.folder;
                        _folder = Path.GetDirectoryName(sFileOrFolder);
                    }
                }
            }
            else
            {
                _type = Type.folder;
                _folder = sFileOrFolder;
            }

            // Normalization runs before CabFileFullPath is used, so the cab path is built from a
            // folder without a trailing separator.
            _folder = CheckFileOrFolder(_folder);
            _zipFile = CheckFileOrFolder(_zipFile);
            _tempFolder = CheckFileOrFolder(_tempFolder);

            // If building the FileInfo throws, CabFileInfo is null and IsValid fails.
            try
            {
                CabFileInfo = new FileInfo(CabFileFullPath);
            }
            catch
            {
                CabFileInfo = null;
            }

            // The version is read from the first *.txt file whose first line starts with
            // "Version:"; for example "Version:  X.Y " gives "X.Y". If no file matches, or any I/O
            // error occurs, _version stays "".
            if (_type != Type.unknow && !string.IsNullOrEmpty(_folder))
            {
                var dirInfo = new DirectoryInfo(_folder);

                try
                {
                    var filesInfo = dirInfo.GetFiles("*.txt");

                    foreach (var file in filesInfo)
                    {
                        using (StreamReader reader = new StreamReader(file.FullName))
                        {
                            var firstLine = reader.ReadLine();
                            if (firstLine == null || firstLine.IndexOf("Version:", StringComparison.Ordinal) != 0) continue;

                            _version = firstLine.Substring("Version:".Length).Trim();
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public bool IsValid
        {
            get
            {
                return _type != Type.unknow &&
                       !string.IsNullOrEmpty(_folder) &&
                       Directory.Exists(_folder) &&
                       CabFileInfo != null;
            }
        }

        protected string CheckFileOrFolder(string sFolder)
        {

            if (sFolder == null)
            {
                return "";
            }
            sFolder = sFolder.Replace('/', '\\');
            sFolder = sFolder.TrimEnd('\\');

            return sFolder;
        }

        /// <summary>
        /// For a zip source this shows the archive path the user chose, not the extracted temp
        /// folder.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (_type == Type.folder)
                    return _folder;
                if (_type == Type.zip) return _zipFile;
                return "<invalid item>";
            }
        }

        public string CabFileFullPath
        {
            get { return _folder + @"\" + CabfileName; }
        }

        public string CabFileName
        {
            get { return Path.GetFileName(CabFileFullPath); }
        }

        public FileInfo CabFileInfo { get; set; }

        public string Version
        {
            get
            {
                if (string.IsNullOrEmpty(_version)) return string.Empty;
                return _version;
            }
        }

        public string Folder
        {
            get { return _folder; }
        }

        public string VersionUpdateFolder
        {
            get
            {
                var path = new DirectoryInfo(_folder);
                return path.Name;
            }
        }

        /// <summary>
        /// Depth-first search: a folder that has all required files is returned before its
        /// subfolders are examined. Subfolders are tried in the order GetDirectories returns them,
        /// the first match wins, and "" means no match.
        /// </summary>
        protected string FindUpdateFolder(string sParentDir)
        {
            if (string.IsNullOrEmpty(sParentDir) || !Directory.Exists(sParentDir)) return string.Empty;

            if (ContainsAllRequiredFiles(sParentDir)) return sParentDir;

            var dirInfo = new DirectoryInfo(sParentDir);
            var foundDirInfos = dirInfo.GetDirectories();

            foreach (var foundDirInfo in foundDirInfos)
            {
                string sUpdateFolder = FindUpdateFolder(foundDirInfo.FullName);
                if (!string.IsNullOrEmpty(sUpdateFolder)) return sUpdateFolder;
            }

            return string.Empty;
        }

        /// <summary>
        /// With checkOnlyCabFile set, only the cab file has to exist; otherwise the AutoRun and
        /// OpenNETCF files must all be present beside it.
        /// </summary>
        public static bool ContainsAllRequiredFiles(string sFolder,
            bool checkOnlyCabFile = false)
        {
            if (string.IsNullOrEmpty(sFolder)) return false;

            DirectoryInfo dirInfo = new DirectoryInfo(sFolder);

            bool bCabFile = File.Exists(dirInfo.FullName + @"\" + CabfileName);

            if (checkOnlyCabFile) return bCabFile;

            bool bAutoRun = File.Exists(dirInfo.FullName + @"\" + AutoRunExe);
            bool bAutoRunDat = File.Exists(dirInfo.FullName + @"\" + AutoRunDat);
            bool bOpenNetcf = File.Exists(dirInfo.FullName + @"\" + OpenNetcfDll);
            bool bOpenNetcfConfiguration = File.Exists(dirInfo.FullName + @"\" +
                                                       OpenNetcfConfigurationDll);

            return bCabFile && bAutoRun && bAutoRunDat && bOpenNetcf && bOpenNetcfConfiguration;
        }

        public static void CleanUpTempFolder()
        {
            ZipHelper.CleanUpTempFolder(TempSubFolderName);
        }

        /// <summary>
        /// An empty folder sorts before any non-empty one, and two empty folders compare equal;
        /// otherwise folders are ordered ordinally and case-sensitively.
        /// </summary>
        public int CompareTo(CabFile other)
        {
            if (string.IsNullOrEmpty(_folder)) return string.IsNullOrEmpty(other._folder) ? 0 : -1;
            if (string.IsNullOrEmpty(other._folder)) return 1;

            return string.Compare(_folder, other._folder, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            int result = Folder != null ? Folder.GetHashCode() : 0;

            return result;
        }

        public bool Equals(CabFile other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            if (other._type != _type) return false;
            // Two different instances with an empty folder are never equal, even when both have
            // the same type.
            if (string.IsNullOrEmpty(_folder) || string.IsNullOrEmpty(other._folder)) return false;

            return _folder.Equals(other._folder, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a subclass never equals a CabFile through
            // this overload.
            if (obj.GetType() != typeof(CabFile)) return false;

            return Equals((CabFile) obj);
        }
    }
}
