/*
 * Maps a library name to its .jlib file and guards every access to it with a named mutex shared
 * across processes. The file lives in the current library folder and has companion working,
 * decompressed and backup copies. Reads unzip compressed files into the decompressed copy first.
 * Writes always go to the working file; CopyWorkingFile then optionally backs up the current file
 * and copies the working file over it, zipped when compression is on. Equality depends only on the
 * file name, so two instances match even if LibraryFolder changed between their uses.
 */
using Solnolia.Common.Components.Keywords;
using Solnolia.Common.Components.TreePath;
using Solnolia.Common.Components.Zip;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;

namespace Solnolia.Common.JetViewSystem.Library.DataClasses
{
    public class LibraryFileInfo : IEquatable<LibraryFileInfo>
    {
        #region ConstField

        /// <summary>
        /// Maximum wait for another holder of a file's mutex: 20 seconds.
        /// </summary>
        private const int DefaultMutexWaitIntervalMs = 20000;
        private const string DefaultCommonAppDataPathExt = @"\JetWeb\JetLibraries";
        private const string DecompressedLibraryNameExtension = @"Decompressed_";
        internal const string LibraryFileExtension = ".jlib";
        public const string LibraryFileSearchPattern = "*" + LibraryFileExtension;
        public const string DefaultLibraryName = "Custom";
        public const string DefaultComponentPathDelimiter = @"\";

        #endregion
        #region StaticField
        /// <summary>
        /// Runs once on first use of the type and sets the path delimiter for every TreePath of
        /// JVLibComponent. It creates the default, temp-based working and backup folders; if a
        /// directory cannot be created, the type fails to initialize. Example:
        /// DefaultLibraryFileName becomes "Custom.jlib".
        /// </summary>
        static LibraryFileInfo()
        {
            TreePath<JVLibComponent>.PathDelimiter = DefaultComponentPathDelimiter;
            DefaultLibraryFileName = Path.ChangeExtension(DefaultLibraryName, LibraryFileExtension);
            DefaultLibraryFolder = Contracts.FileUtils.IOPath.GetDirectoryPath(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)) + DefaultCommonAppDataPathExt;
            if (!Directory.Exists(DefaultLibraryFolder))
                Directory.CreateDirectory(DefaultLibraryFolder);
            WorkingFolder = Contracts.FileUtils.IOPath.GetDirectoryPath(Path.GetTempPath()) + DefaultCommonAppDataPathExt;
            if (!Directory.Exists(WorkingFolder))
                Directory.CreateDirectory(WorkingFolder);
            BackupFolder = DefaultLibraryFolder + @"\Backup";
            if (!Directory.Exists(BackupFolder))
                Directory.CreateDirectory(BackupFolder);
            LibraryFolder = DefaultLibraryFolder;
        }
        private static string WorkingFolder { get; set; }
        private static string BackupFolder { get; set; }
        public static string LibraryFolder { get; private set; }
        /// <summary>
        /// Whitespace and invalid path characters are stripped only from both ends. A null or blank
        /// value, a drive that is not Fixed, or any exception while checking or creating the folder
        /// all fall back to the default folder. Only the first character of the path is used as the
        /// drive name.
        /// </summary>
        public static void SetUserLibraryFolder(string userFolder)
        {
            if (userFolder != null)
            {
                userFolder = userFolder.Trim();
                userFolder = userFolder.Trim(Path.GetInvalidPathChars());
                userFolder = userFolder.Trim();
            }
            if (string.IsNullOrWhiteSpace(userFolder))
            {
                LibraryFolder = DefaultLibraryFolder;
                return;
            }
            _userLibraryFolder = Contracts.FileUtils.IOPath.GetDirectoryPath(userFolder);
            try
            {
                DriveInfo driveInfo = new DriveInfo(_userLibraryFolder[0].ToString(CultureInfo.InvariantCulture));
                if (driveInfo.DriveType != DriveType.Fixed)
                {
                    LibraryFolder = DefaultLibraryFolder;
                    return;
                }
                if (!Directory.Exists(_userLibraryFolder))
                {
                    Directory.CreateDirectory(_userLibraryFolder);
                }
            }
            catch (Exception)
            {
                Trace.WriteLine("Cannot create userdefined libraryfolder!");
                LibraryFolder = DefaultLibraryFolder;
                return;
            }
            LibraryFolder = _userLibraryFolder;
        }
        private static string _userLibraryFolder;
        /// <summary>
        /// Follows the current LibraryFolder, which can be the user folder, not the default one.
        /// </summary>
        public static string DefaultLibraryFilePathName
        {
            get { return LibraryFolder + @"\" + DefaultLibraryFileName; }
        }
        private static readonly string DefaultLibraryFileName;
        private static readonly string DefaultLibraryFolder;
        private static DirectoryInfo LibraryFolderInfo
        {
            get { return new DirectoryInfo(LibraryFolder); }
        }
        /// <summary>
        /// Reads the folder again on every access and lists only top-level files matching *.jlib.
        /// </summary>
        public static IEnumerable<FileInfo> LibraryFiles
        {
            get { return LibraryFolderInfo.GetFiles(LibraryFileSearchPattern, SearchOption.TopDirectoryOnly); }
        }
        #endregion
        /// <summary>
        /// A blank name leaves FileName null. Otherwise the extension is replaced and any directory
        /// removed; for example "C:\x\Lib1.xml" becomes "Lib1.jlib".
        /// </summary>
        internal LibraryFileInfo(string fileName)
        {
            if (String.IsNullOrWhiteSpace(fileName))
                return;
            FileName = Path.GetFileName(Path.ChangeExtension(fileName, LibraryFileExtension));
        }
        #region IEquatable
        public bool Equals(LibraryFileInfo other)
        {
            if (other == null)
                return false;
            if (this == other)
                return true;
            // Compares file names ordinally and case-sensitively, ignoring the folder.
            return Equals(other.FileName, FileName);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this == obj)
                return true;
            // An exact type check, so an instance of a derived type never equals a
            // LibraryFileInfo.
            if (obj.GetType() != typeof(LibraryFileInfo))
                return false;
            return Equals((LibraryFileInfo) obj);
        }
        public override int GetHashCode()
        {
            if (FileName == null)
                return 0;
            return FileName.GetHashCode();
        }
        #endregion
        #region Property
        internal string FileName { get; private set; }
        internal string FileNameWithoutExtension
        {
            get { return Path.GetFileNameWithoutExtension(FileName); }
        }
        /// <summary>
        /// Recomputed on each call, so SetUserLibraryFolder redirects every existing instance.
        /// </summary>
        public string FilePathName
        {
            get { return Path.Combine(LibraryFolder, FileName); }
        }
        private string WorkingPathName
        {
            get { return Path.Combine(WorkingFolder, FileName); }
        }
        private string BackupPathName
        {
            get { return Path.Combine(BackupFolder, FileName); }
        }
        private string DecompressedFilePathName
        {
            get { return Path.Combine(WorkingFolder, DecompressedLibraryNameExtension + FileName); }
        }

        #endregion
        #region Method

        public override string ToString()
        {
            return FilePathName;
        }
        #endregion
        #region LibraryWriteAndRead

        /// <summary>
        /// A new settings object is built on each access; CloseOutput makes disposing the XmlWriter
        /// also close the underlying stream.
        /// </summary>
        private static XmlWriterSettings XmlWriterSettings
        {
            get
            {
                return new XmlWriterSettings()
                {
                    CloseOutput = true,
                    Indent = true,
                    NewLineChars = Environment.NewLine
                };
            }
        }
        private static XmlReaderSettings XmlReaderSettings
        {
            get
            {
                return new XmlReaderSettings()
                {
                    CloseInput = true,
                };
            }
        }
        /// <summary>
        /// Deletes the library file and its temporary files if they exist
        /// </summary>
        public void DeleteLibrary()
        {
            try
            {
                // Temporary copies are removed first; if the mutex for the main file times out,
                // the main file stays and no error is reported.
                DeleteTemporaryFiles();
                UseSafeFile(FilePathName, (filePathName) =>
                {
                    if (File.Exists(filePathName))
                        File.Delete(filePathName);
                });
            }
            catch (Exception e)
            {
                LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Warning, (int) TraceEvents.Error, "Failed to delete Libraryfile - Inner Exception:" + Environment.NewLine + e);
            }

        }
        /// <summary>
        /// Returns false when no backup exists or the copy fails.
        /// </summary>
        public bool RestoreBackup()
        {
            if (!File.Exists(BackupPathName))
                return false;
            try
            {
                // Copies the backup over the library file; any exception thrown by CopyFile turns
                // into a false result.
                CopyFile(BackupPathName, FilePathName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each temporary file is deleted under its own mutex, and failures are logged only as
        /// warnings.
        /// </summary>
        internal void DeleteTemporaryFiles()
        {
            try
            {
                UseSafeFile(WorkingPathName, (filePathName) =>
                {
                    if (File.Exists(filePathName))
                        File.Delete(filePathName);
                });
                UseSafeFile(DecompressedFilePathName, (filePathName) =>
                {
                    if (File.Exists(filePathName))
                        File.Delete(filePathName);
                });
            }
            catch (Exception e)
            {
                LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Warning, (int)TraceEvents.Error, "Failed to delete Workingfile - Inner Exception:" + Environment.NewLine + e);
            }
        }
        private Stream GetReadFileStream()
        {
            string pathToBeRead;

            // A compressed library is unzipped into the decompressed copy and read from there; an
            // uncompressed one is opened directly. The handle is exclusive.
            if (SingleFileZip.IsFileCompressed(FilePathName))
            {
                if (!SingleFileZip.Unzip(FilePathName, DecompressedFilePathName,true))
                    throw new ApplicationException("Cannot decompress library from file: " + Environment.NewLine + FilePathName);
                pathToBeRead = DecompressedFilePathName;
            }
            else
            {
                pathToBeRead = FilePathName;
            }
            return new FileStream(pathToBeRead, FileMode.Open, FileAccess.Read, FileShare.None);
           
        }
        private Stream GetWriteFileStream()
        {
            // Writes never touch the library file directly; Create truncates any previous working
            // file.
            return new FileStream(WorkingPathName, FileMode.Create, FileAccess.Write, FileShare.None);
        }
        public static void UseSafeFile(string filePathName, Action<string> action)
        {
            if (string.IsNullOrWhiteSpace(filePathName))
                return;
            FileInfo fileInfo = new FileInfo(filePathName);
            // The mutex name is the full path with separators replaced, for example
            // "C:\Lib\Custom.jlib" becomes "C:_Lib_Custom.jlib", so every process using that path
            // shares one mutex.
            string mutexId = fileInfo.FullName.Replace(Path.DirectorySeparatorChar, '_');
            mutexId = mutexId.Replace(Path.AltDirectorySeparatorChar, '_');
            if (string.IsNullOrWhiteSpace(mutexId))
                return;
            // Creating the mutex with initial ownership already owns it when it is new. Otherwise
            // the code waits up to 20 seconds and, on timeout, returns without running the action
            // and without telling the caller. An abandoned mutex still gives ownership, so the
            // action runs.
            using (Mutex mutex = new Mutex(true, mutexId, out bool createdNew))
            {
                try
                {
                    if (!createdNew)
                    {
                        try
                        {
                            if (!mutex.WaitOne(DefaultMutexWaitIntervalMs, true))
                                return;
                        }
                        catch (AbandonedMutexException aEx)
                        {
                            // The mutex is now owned by this thread, so continue and release it.
                            Trace.WriteLine(aEx);
                        }
                    }
                    try
                    {
                        action(fileInfo.FullName);
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
                catch (AbandonedMutexException aEx)
                {
                    Trace.WriteLine(aEx);
                }
            }
        }
        /// <summary>
        /// The flag turns a silent mutex timeout in UseSafeFile into a TimeoutException. The lock
        /// is always on FilePathName, even when the stream is the working or decompressed file, so
        /// every read and write of one library is serialized.
        /// </summary>
        private void UseSafeStream(Func<Stream> streamCreator, Action<Stream> action)
        {
            bool actionRun = false;
            UseSafeFile(FilePathName, (filePathName) =>
            {
                actionRun = true;
                using (Stream stream = streamCreator())
                {
                    action(stream);
                }
            });
            if (!actionRun)
                throw new TimeoutException("Cannot get access to library file: " + FilePathName);
        }
        /// <summary>
        /// Returns false for a null action, a timeout or any exception from reading or from the
        /// action, which is traced.
        /// </summary>
        internal bool ReadLibrary(Action<XmlReader> action)
        {
            if (action == null)
                return false;
            try
            {
                UseSafeStream(GetReadFileStream, stream =>
                {
                    using (XmlReader xmlReader = XmlReader.Create(stream,XmlReaderSettings))
                    {
                        action(xmlReader);
                    }
                });
                return true;
            }
            catch (Exception e)
            {
                LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, (int)TraceEvents.Error, "Failed to read library - Inner Exception:" + Environment.NewLine + e);
                return false;
            }
        }
        internal bool WriteLibrary(Action<XmlWriter> action)
        {
            if (action == null)
                return false;
            try
            {
                UseSafeStream(GetWriteFileStream, stream =>
                {
                    // Disposing the writer closes the working file before CopyWorkingFile opens
                    // it; the exclusive handle would otherwise block that copy.
                    using (XmlWriter writer = XmlWriter.Create(stream, XmlWriterSettings))
                    {
                        action(writer);
                    }
                    CopyWorkingFile();
                });
                return true;
            }
            catch (Exception e)
            {
                LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, (int)TraceEvents.Error, "Failed to write library - Inner Exception:" + Environment.NewLine + e);
                return false;
            }
        }
        
        #endregion
        
        /// <summary>
        /// Reads the whole file as text, hands it to func, and writes the result through the
        /// working file. The inner UseSafeStream takes the same mutex again, which works because a
        /// Mutex can be re-acquired by the thread that owns it. The read stream is closed before
        /// writing starts. Failures are only traced.
        /// </summary>
        public void ImportLibrary(Func<StringBuilder,StringBuilder> func)
        {
            if (func == null)
                return;
            try
            {
                UseSafeStream(GetReadFileStream, reader =>
                {
                    StringBuilder oldContent;
                    using (StreamReader sr = new StreamReader(reader))
                    {
                        oldContent = new StringBuilder(sr.ReadToEnd());
                    }
                    UseSafeStream(GetWriteFileStream, writer =>
                    {
                        using (StreamWriter sw = new StreamWriter(writer))
                        {
                            sw.Write(func(oldContent));
                        }
                        CopyWorkingFile();
                    });
                });
            }
            catch (Exception e)
            {
                LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, (int)TraceEvents.Error, "Failed to read hole library - Inner Exception:" + Environment.NewLine + e);
            }
        }
        /// <summary>
        /// Does nothing if both paths resolve to the same file or the target is write-protected.
        /// The source mutex is taken before the target mutex. With no action it does a plain
        /// overwrite; otherwise the action receives both streams. A mutex timeout skips the copy
        /// without error, while exceptions are traced and rethrown.
        /// </summary>
        public void CopyFile(string sourceFilePath, string targetFilePath, Action<Stream,Stream> action = null)
        {
            if (Path.GetFullPath(sourceFilePath).Equals(Path.GetFullPath(targetFilePath)))
                return; 
            if (JetFileUtils.IsFileWriteProtected(Path.GetFullPath(targetFilePath), true, false))
                return;
            
            try
            {
                UseSafeFile(sourceFilePath, mySourceFilePath =>
                {
                    UseSafeFile(targetFilePath, myTargetFilePath =>
                    {
                        if (action == null)
                            File.Copy(mySourceFilePath, myTargetFilePath, true);
                        else
                        {
                            using (FileStream reader = new FileStream(mySourceFilePath,FileMode.Open,FileAccess.Read,FileShare.None))
                            {
                                // Create truncates an existing target, so no old bytes remain at
                                // the end.
                                using (FileStream writer = new FileStream(myTargetFilePath,FileMode.Create,FileAccess.Write,FileShare.None))
                                {
                                    action(reader, writer);
                                }
                                
                            }
                        }
                    });
                });
            }
            catch (Exception e)
            {
                LibraryManager.LibraryManager.LibTracer.TraceEvent(TraceEventType.Error, (int)TraceEvents.Error, "Failed to read hole library - Inner Exception:" + Environment.NewLine + e);
                throw;
            }
        }

        /// <summary>
        /// The backup is taken before the library file is overwritten, so it holds the previous
        /// version, and only when backups are enabled and the file exists. This runs inside the
        /// FilePathName mutex, which CopyFile takes again through re-entry.
        /// </summary>
        private void CopyWorkingFile()
        {
            if (LibraryManagerState.Instance.BackupLibraries && File.Exists(FilePathName))
                CopyFile(FilePathName, BackupPathName);
            if (LibraryManagerState.Instance.CompressLibraries)
                CopyFile(WorkingPathName, FilePathName,
                    (reader, writer) => SingleFileZip.Zip(reader, writer));
            else
                CopyFile(WorkingPathName, FilePathName);

        }
    }
}
