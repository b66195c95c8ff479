/*
 * Keeps one process-wide registry mapping a file path to the FileSystemWatcherItem that watches
 * it, so several items and handlers for the same file share one watcher. The public static methods
 * forward to a private instance created on first use; DisposeSingleton disposes it, and the next
 * static call builds a new one with default state. Adding requires the item's class to carry a
 * FileSystemWatcherAttribute matching its extension. Starting or stopping events applies to every
 * registered watcher and to those added later. Instance members lock _syncObj, which is separate
 * from the static lock guarding creation and disposal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.Common.Components.FileUtils.FileWatcher
{
    public sealed class FileSystemWatcherHandler
    {
        // StaticSyncObj ist ein Object zur Synchronisation beim ersten Zugriff oder beim Abbau der statischen Variablen
        static readonly object StaticSyncObj = new object();  

        // _fileWatcherSingleton(Member der Singleton-Klasse für diverse File)
        static FileSystemWatcherHandler _fileWatcherSingleton = null;

        #region public singleton-methods

        /// <summary>
        /// Creation happens under StaticSyncObj, so concurrent first calls all get the same
        /// instance.
        /// </summary>
        static FileSystemWatcherHandler FileWatcherSingleton
        {
            get {
                lock (StaticSyncObj) {
                    return _fileWatcherSingleton ?? (_fileWatcherSingleton = new FileSystemWatcherHandler());
                }

            }
        }

        public static void DisposeSingleton() {
            lock (StaticSyncObj) {
                if (_fileWatcherSingleton != null) {
                    _fileWatcherSingleton.Dispose();
                    _fileWatcherSingleton = null;
                }

            }
        }

        /// <summary>
        /// Returns the assigned value, so Start always returns true and Stop always returns false,
        /// whatever happened to the watchers.
        /// </summary>
        public static bool StartWatchingFileSystem() {
            return FileWatcherSingleton.EnableRaisingEvents = true;
        }

        public static bool StopWatchingFileSystem() {
            return FileWatcherSingleton.EnableRaisingEvents = false;
        }

        public static bool AddFileWatcherToSingleton(IFilePathItem newFile, IFileEventHandler fileEventHandler) {
            return FileWatcherSingleton.AddItem(newFile, fileEventHandler);
        }

        public static bool RemoveFileWatcherFromSingleton(IFilePathItem fileToRemove) {
            return FileWatcherSingleton.RemoveItem(fileToRemove);
        }

        public static void TraceFileWatcherListFromSingleton() {
            FileWatcherSingleton.TraceFileWatcherList();
        }
        #endregion public singleton-methods

        readonly object _syncObj = new object();
        private bool _disposed;
        /// <summary>
        /// Starts true, so items registered before any Start call observe their file at once.
        /// </summary>
        private bool _enableRaisingEvents = true;
        /// <summary>
        /// Holds each accepted extension once, kept sorted so that BinarySearch can find it.
        /// </summary>
        private List<string> _fileExtList;
        /// <summary>
        /// Keyed by the path string with the default ordinal, case-sensitive comparison, so
        /// C:\a.txt and c:\A.txt make two entries.
        /// </summary>
        private Dictionary<string, FileSystemWatcherItem> _systemWatcherMap;

        #region constructor

        private FileSystemWatcherHandler() {
            _systemWatcherMap = new Dictionary<string, FileSystemWatcherItem>();
            _fileExtList = new List<string>();
        }

        #endregion constructor

        #region Destructor, Dispose

        /// <summary>
        /// The flag makes a second call do nothing; each watcher item is disposed, which stops its
        /// events, before the map is dropped.
        /// </summary>
        private void Dispose() {
            lock(_syncObj) { 
            if (!_disposed) {
                _disposed = true;
                _fileExtList.Clear();
                _fileExtList = null;

                    if (_systemWatcherMap != null) {
                        foreach (var watcher in _systemWatcherMap.Values) {
                            watcher.Dispose();
                        }
                        _systemWatcherMap.Clear();
                        _systemWatcherMap = null;
                    }
                }
            }
        }

        #endregion Destructor, Dispose

        /// <summary>
        /// Writes one Trace block listing each watched path with the number of items registered on
        /// it.
        /// </summary>
        private void TraceFileWatcherList() {
            var builder = new StringBuilder();

            builder.AppendLine("SystemFileWatcherList starts");
            foreach (var item in _systemWatcherMap.Values) {
                builder.AppendLine("   " + item.FilePath + " Watcher: " + item.Count);
            }
            builder.AppendLine("SystemFileWatcherList ends");

            Trace.WriteLine(builder.ToString());
        }

        #region private properties
        
        private bool EnableRaisingEvents
        { 
            get
            {
                return _enableRaisingEvents;
            }
            set
            {
                // Only a real change walks the watchers, setting each one's state under the
                // instance lock.
                if (_enableRaisingEvents != value) {
                    lock(_syncObj) { 
                        foreach (var watcher in _systemWatcherMap.Values) {
                            watcher.EnableObserving = value;
                        }
                        _enableRaisingEvents = value;
                    }
                }
            }
        }
        #endregion public properties

        #region private methods

        /// <summary>
        /// To add a FileSystemWatcher from a client (service/application) the file must extend from 
        /// IFilePathItem with an special attribute(FileSystemWatcherAttribute) set to this file type!
        /// Otherwise there will be no benefit of this filesystem handler for adding new files!
        /// </summary>            
        private bool AddItem(IFilePathItem fileItem, IFileEventHandler fileEventHandler) {
            try {
                lock (_syncObj) {
                    string fileExt;
                    FileSystemWatcherAttribute attribute;
                    // Returns false when the class has no FileSystemWatcherAttribute; a path with
                    // no extension or a different one throws, and the catch below turns that into
                    // false.
                    if (!FileSystemWatcherItem.CheckFileExtension(fileItem, out fileExt, out attribute)) {
                        return false;
                    }

                    // A negative result is the complement of the insertion point: with [".log",
                    // ".xml"], ".txt" yields -2, ~(-2) is 1, and inserting at 1 keeps the list
                    // sorted.
                    int index = _fileExtList.BinarySearch(fileExt);
                    if (index < 0) {
                        index = ~index;
                        _fileExtList.Insert(index, fileExt);
                    }

                    FileSystemWatcherItem item;
                    // A live item for the path takes the new registration on its existing watcher;
                    // an item that disposed itself, for example after its file was deleted, is
                    // replaced by a new one.
                    if (_systemWatcherMap.TryGetValue(fileItem.FilePath, out item) && (item == null || !item.Disposed)) {
                        if (item == null) {
                            return false;
                        }
                        return item.AddItem(fileItem, fileEventHandler);
                    } else {
                        item = new FileSystemWatcherItem(fileItem, fileEventHandler);
                        // The constructor's AddItem leaves the item empty, without a watcher, when
                        // the file cannot be watched, e.g. because it does not exist yet.
                        if (item.Count < 1) {
                            return false;
                        }
                        _systemWatcherMap[fileItem.FilePath] = item;
                        // The new watcher adopts the current start/stop state instead of
                        // FileSystemWatcher's default of raising no events.
                        item.EnableObserving = EnableRaisingEvents;

                        return true;
                    }
                }
            }
            catch(Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());

                return false;
            }
        }
        private bool RemoveItem(IFilePathItem fileItem) {
            // The null check sits outside the try, so this exception reaches the caller instead of
            // becoming false.
            if (fileItem == null) {
                throw new NullReferenceException("IFilepath: newFile");
            }

            try {
                lock (_syncObj) {
                    FileSystemWatcherItem item;
                    if (!_systemWatcherMap.TryGetValue(fileItem.FilePath, out item)) {
                        return false;
                    }

                    if (!item.RemoveItem(fileItem)) {
                        return false;
                    }

                    // The item disposes itself when its last registration goes; only then is its
                    // path removed from the map.
                    if (item.Disposed) {
                        if (!_systemWatcherMap.Remove(fileItem.FilePath)) {
                            return false;
                        }
                    }

                    return true;
                }
            } catch(Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                return false;
            }

        }
        #endregion private methods

    }
}
