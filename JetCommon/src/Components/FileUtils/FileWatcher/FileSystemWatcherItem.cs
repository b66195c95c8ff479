/*
 * Watches one existing file with a FileSystemWatcher whose Path is the file's directory and whose
 * Filter is its file name, and keeps the items registered on that file together with the handler
 * each one brought. The first AddItem creates the watcher; every non-null handler's methods are
 * subscribed to its events, and RemoveItem unsubscribes them. The item follows a rename by
 * repointing Path and Filter. It disposes itself when the file is deleted, when the watcher is
 * disposed, when a renamed file fails CheckFile, or when the last registration is removed. Events
 * are raised only after EnableObserving is set to true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.Common.Components.FileUtils.FileWatcher
{
    public class FileSystemWatcherItem : IDisposable
    {
        /// <summary>
        /// Read when each watcher is created, so changing it affects only watchers created
        /// afterwards.
        /// </summary>
        public static NotifyFilters DefaultNotifyFilter = NotifyFilters.FileName
            | NotifyFilters.DirectoryName
            | NotifyFilters.LastWrite
            | NotifyFilters.CreationTime
            | NotifyFilters.Security;

        #region public static methods

        /// <summary>
        /// Succeeds only when the file exists and both its name and its directory from
        /// IOPath.GetDirectoryPath are non-blank; each failure is traced and returns false.
        /// </summary>
        public static bool CheckFile(string filePath, out string fileName, out string fileDirectory) {
            fileName = null;
            fileDirectory = null;

            if (String.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath)) {
                System.Diagnostics.Trace.WriteLine("CheckFile: filePath is null or empty or file don't exists!");
                return false;
            }

            fileName = Path.GetFileName(filePath);
            if (String.IsNullOrWhiteSpace(fileName)) {
                System.Diagnostics.Trace.WriteLine("CheckFile: Invalid Filepath: Cannot extract Filename from Filepath: " + filePath);
                return false;
            }

            fileDirectory = IOPath.GetDirectoryPath(filePath);
            if (String.IsNullOrWhiteSpace(fileDirectory)) {
                System.Diagnostics.Trace.WriteLine("CheckFile: Invalid Filepath: Cannot extract Directorypath from Filepath: " + filePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the runtime type lacks the attribute; a missing or mismatched
        /// extension throws instead. For C:\in\a.TXT an attribute of ".txt" passes, since case is
        /// ignored.
        /// </summary>
        public static bool CheckFileExtension(IFilePathItem newFile, out string fileExtension, out FileSystemWatcherAttribute attribute) {
            attribute = null;
            fileExtension = null;

            if (newFile == null) {
                throw new NullReferenceException("IFilepath: newFile");
            }

            // Attribute.GetCustomAttribute also searches base classes here, which matches
            // Inherited = true on the attribute.
            attribute = Attribute.GetCustomAttribute(newFile.GetType(), typeof(FileSystemWatcherAttribute)) as FileSystemWatcherAttribute;
            if (attribute == null) {
                System.Diagnostics.Trace.WriteLine("Missing Attribute for filetype: " + newFile.GetType()?.ToString());
                return false;
            }

            fileExtension = Path.GetExtension(newFile.FilePath);
            if (String.IsNullOrWhiteSpace(fileExtension)) {
                throw new ArgumentException("Invalid Filepath: Cannot extract Fileextension from Filepath: " + newFile.FilePath);
            }

            if (!fileExtension.Equals(attribute.FileExtension, StringComparison.OrdinalIgnoreCase)) {
                throw new ArgumentException("SystemWatcherAttribute was not set for filetype of file: " + newFile.FilePath);
            }

            return true;
        }
        #endregion public static methods

        #region constructor, destructor

        private FileSystemWatcher _fileWatcher;
        /// <summary>
        /// Keys use the items' own Equals and GetHashCode; a null handler is allowed and can later
        /// be replaced by a real one.
        /// </summary>
        private Dictionary<IFilePathItem, IFileEventHandler> _items;
        private bool _disposed;

        private FileSystemWatcherItem() : base() {
            _items = new Dictionary<IFilePathItem, IFileEventHandler>();
        }

        /// <summary>
        /// If AddItem fails here, no watcher exists and Count stays 0, which
        /// FileSystemWatcherHandler checks before keeping the item.
        /// </summary>
        public FileSystemWatcherItem(IFilePathItem item, IFileEventHandler fileEventHandler) : this()
        {
            AddItem(item, fileEventHandler);
        }

        #region public Dispose

        public void Dispose() {
            // The flag is set first because disposing the watcher raises its Disposed event, which
            // calls back into Dispose and must find the work already done.
            if (!_disposed) {
                _disposed = true;
                if (_fileWatcher != null) {
                    // Events stop before disposal; afterwards Count throws because _items is null,
                    // while Disposed and FilePath still answer.
                    _fileWatcher.EnableRaisingEvents = false;
                    _fileWatcher.Dispose();
                    _fileWatcher = null;
                }

                _items.Clear();
                _items = null;
            }
        }

        #endregion public Dispose
        #endregion constructor, destructor

        #region private methods

        private void CreateFileSystemWatcher(string directoryPath, string filefilter, bool includeSubDirectories) {
            if (String.IsNullOrWhiteSpace(directoryPath)) {
                throw new NullReferenceException("DirectoryPath");
            }

            if (String.IsNullOrWhiteSpace(filefilter)) {
                filefilter = "*.*";
            }

            if (!Directory.Exists(directoryPath)) {
                throw new DirectoryNotFoundException("DirectoryPath");
            }

            // The watcher starts with EnableRaisingEvents false, its default, until
            // EnableObserving turns it on.
            _fileWatcher = new FileSystemWatcher
            {
                IncludeSubdirectories = includeSubDirectories, Path = directoryPath, Filter = filefilter
                , NotifyFilter = DefaultNotifyFilter
            };

            _fileWatcher.Renamed += FileWatcherRenamed;
            _fileWatcher.Disposed += FileWatcherDisposed;
            _fileWatcher.Deleted += FileWatcherDeleted;          
        }
        #endregion private methods

        private void FileWatcherDeleted(object sender, FileSystemEventArgs e) {
            // Ignores events from any watcher other than the current one, and deletions of other
            // paths, comparing without regard to case.
            if (_fileWatcher == null || !Object.ReferenceEquals(_fileWatcher, sender)) {
                return;
            }

            if (!e.FullPath.Equals(this.FilePath, StringComparison.OrdinalIgnoreCase)) {
                return;
            }

            Dispose();
        }

        private void FileWatcherDisposed(object sender, EventArgs e) {
            Dispose();
        }

        private void FileWatcherRenamed(object sender, RenamedEventArgs e) {
            if (_fileWatcher == null || !Object.ReferenceEquals(_fileWatcher, sender)) {
                return;
            }

            if (!e.OldFullPath.Equals(this.FilePath, StringComparison.OrdinalIgnoreCase)) {
                return;
            }

            string fileName, fileDirectory;
            // The renamed file must still exist; if it does not, the item disposes itself as if
            // the watcher had been disposed.
            if (!CheckFile(e.FullPath, out fileName, out fileDirectory)) {
                FileWatcherDisposed(sender, e);
                return;
            }

            // Renaming C:\in\a.txt to C:\in\b.txt sets Filter to b.txt, so FilePath becomes
            // C:\in\b.txt and later events for the new name match.
            _fileWatcher.Filter = fileName;
            _fileWatcher.Path = fileDirectory;
        }

        #region public methods

        public bool AddItem(IFilePathItem item, IFileEventHandler fileEventHandler) {
            if (item == null) {
                return false;
            }

            // Only the first successful call reads item.FilePath; later calls reuse the watcher
            // without comparing paths, leaving that to the caller's map lookup.
            if (_fileWatcher == null) {
                string fileName, fileDirectory;
                if (!CheckFile(item.FilePath, out fileName, out fileDirectory)) {
                    return false;
                }

                // Can throw DirectoryNotFoundException if the directory vanished after CheckFile;
                // nothing is caught here.
                CreateFileSystemWatcher(fileDirectory, fileName, false);

                if (_fileWatcher == null) {
                    return false;
                }
            }


            IFileEventHandler foundHandler;
            // An item already stored with a handler is a duplicate and returns false; an item
            // stored with a null handler gets the new handler.
            if (_items.TryGetValue(item, out foundHandler)) {
                if (foundHandler == null) {
                    _items[item] = fileEventHandler;
                }
                else {
                    return false;
                }
            }
            else {
                _items.Add(item, fileEventHandler);
            }

            // A handler shared by two items is subscribed twice and so receives each event twice.
            if (fileEventHandler != null) {
                _fileWatcher.Changed += fileEventHandler.AfterFileChanged;
                _fileWatcher.Deleted += fileEventHandler.AfterFileDeleted;
                _fileWatcher.Renamed += fileEventHandler.AfterFileRenamed;
                _fileWatcher.Error += fileEventHandler.OnFileEventHandlerError;
                _fileWatcher.Disposed += fileEventHandler.OnFileEventHandlerDisposed;
            }

            return true;
        }

        public bool RemoveItem(IFilePathItem item) {
            string fileName, fileDirectory;
            // The file must still exist on disk; otherwise the registration is kept and false is
            // returned.
            if (!CheckFile(item.FilePath, out fileName, out fileDirectory)) {
                return false;
            }

            IFileEventHandler foundHandler;
            if (!_items.TryGetValue(item, out foundHandler)) {
                return false;
            }

            // Unsubscribes the same five methods that AddItem subscribed, so a removed handler
            // gets no further events.
            if (foundHandler != null) {
                _fileWatcher.Changed -= foundHandler.AfterFileChanged;
                _fileWatcher.Deleted -= foundHandler.AfterFileDeleted;
                _fileWatcher.Renamed -= foundHandler.AfterFileRenamed;
                _fileWatcher.Error -= foundHandler.OnFileEventHandlerError;
                _fileWatcher.Disposed -= foundHandler.OnFileEventHandlerDisposed;
            }

            if (_items.Remove(item)) {
                // Removing the last registration disposes the item, which FileSystemWatcherHandler
                // sees through Disposed before dropping the path.
                if (this.Count < 1) {
                    Dispose();
                }
                return true;
            }
            else {
                return false;
            }            
        }

        #endregion public methods

        #region public properties

        public int Count
        {
            get {
                return _items.Count;
            }
        }

        public bool Disposed
        {
            get {
                return _disposed;
            }
        }

        public string FilePath
        {
            get {
                // Joins directory, separator and file name, so C:\in and a.txt give C:\in\a.txt;
                // the result is empty once no watcher exists.
                return (_fileWatcher != null) ? _fileWatcher.Path + Path.DirectorySeparatorChar + _fileWatcher.Filter : String.Empty;
            }
        }

        public bool EnableObserving
        {
            get {
                return (_fileWatcher != null) ? _fileWatcher.EnableRaisingEvents : false;
            }
            set {
                if (_fileWatcher != null) {
                    _fileWatcher.EnableRaisingEvents = value;
                }
            }
        }
        #endregion public properties
    }
}
