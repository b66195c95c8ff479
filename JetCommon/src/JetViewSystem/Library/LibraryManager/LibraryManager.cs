/*
 * Keeps one process-wide set of library objects, keyed by library file path, and routes every
 * library edit through CommandHandler commands. Some commands run at once under the instance lock,
 * and others are queued as transactions. Initialize loads each library file from the user library
 * folder and creates a "Custom" default library when none exists. It then starts a two-second
 * timer that polls the folder's last-write times and raises OnLibraryChanged for files whose time
 * moved. Component add, remove, change and rename notifications are passed on to an observer
 * keyword set and to the most recently requested keyword set. Callers get the object from Instance
 * and must call Initialize before lookups that wait on Initialized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Solnolia.Common.Components;
using Solnolia.Common.Components.CommandTaskHandler;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.Keywords;
using Solnolia.Common.DataTypes.Jvs;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Library.Commands;
using Solnolia.Common.JetViewSystem.Library.DataClasses;

namespace Solnolia.Common.JetViewSystem.Library.LibraryManager
{
    /// <summary>
    /// This service should be instantiated as a singleton object only one file accessed by multiple processes
    /// 
    /// Responsible for finding libraries from configuration and creating these libraries if
    /// not already existing.
    /// 
    /// LibraryManager can find any component inside of the libraries including subfolders by their complete name.
    /// </summary>
    public sealed class LibraryManager : IDisposable
    {
        /// <summary>
        /// Shared trace source named "Library", internal so other library classes can log through
        /// it; its level comes from ConfigManager.LoggingLevel.
        /// </summary>
        internal static readonly TraceSource LibTracer;

        /// <summary>
        /// Created lazily by Instance while holding StaticSyncObject, so concurrent first calls
        /// still produce one object.
        /// </summary>
        private static LibraryManager _libMgrServerInstance;
        private static readonly object StaticSyncObject;

        /// <summary>
        /// Polling timer, null until Initialize calls CreateLibraryFileWatcher;
        /// OnLibraryFileChangedByWriter uses null-conditional calls so it also works before then.
        /// </summary>
        private static System.Timers.Timer _libraryFileWatcherTimer;
        /// <summary>
        /// Baseline of last-write times by full file path, which the poll compares against; it is
        /// shared by the timer thread and writer callers.
        /// </summary>
        private Dictionary<string, DateTime> _lastWrittenLibraries;



        /// <summary>
        /// Raised by FireRequestCopyAction so a handler can choose how a copy proceeds by setting
        /// CopyAction and CanceledByUser on the arguments.
        /// </summary>
        public event EventHandler<LibraryManagerRequestCopyActionEventArgs> OnLibraryManagerRequestCopyAction;

        /// <summary>
        /// Runs once before the class is first used; the log file listener is only attached when
        /// logging is not switched off, so no log file is opened when tracing is disabled.
        /// </summary>
        static LibraryManager()
        {
            StaticSyncObject = new object();

            LibTracer = new TraceSource("Library")
            {
                Switch = { Level = ConfigManager.LoggingLevel }
            };

            if (!LibTracer.Switch.Level.Equals(SourceLevels.Off))
            {
                // Trace.AutoFlush makes trace sources flush their listeners after each event, so
                // log lines reach the file as they are written.
                Trace.AutoFlush = true;
                LibTracer.Listeners.Add(new TextWriterTraceListener(ConfigManager.LogFilePath, "Library Logfile"));
            }
        }

        /// <summary>
        /// The lock makes creation happen once; the constructor only reads configuration, so
        /// Initialize must still be called before libraries exist.
        /// </summary>
        public static LibraryManager Instance
        {
            get
            {
                lock (StaticSyncObject)
                {
                    return _libMgrServerInstance ?? (_libMgrServerInstance = new LibraryManager());
                }
            }
        }

        /// <summary>
        /// Returns the actual library server state
        /// </summary>
        internal static LibraryManagerState ServerState => Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance;

        /// <summary>
        /// Created by Initialize with a null keyword and fed every component notification; null
        /// before Initialize, which is why the notification methods test it.
        /// </summary>
        public KeywordSet LibraryMgrObserver { get; private set; }
        /// <summary>
        /// Replaced on each GetKeywordSet call, so only the latest keyword set keeps receiving
        /// notifications.
        /// </summary>
        private KeywordSet ActiveKeywordset { get; set; }
        /// <summary>
        /// Keyed by library.File.FilePathName; Dictionary.Add throws when a second library maps to
        /// the same path.
        /// </summary>
        private Dictionary<string, Solnolia.Common.JetViewSystem.Library.DataClasses.Library> LibraryDict { get; set; }
        /// <summary>
        /// Each call builds and sorts a fresh copy, so callers may enumerate it outside the lock.
        /// Adding to or removing from the returned list does not change the registered libraries.
        /// </summary>
        public List<Solnolia.Common.JetViewSystem.Library.DataClasses.Library> Libraries
        {
            get
            {
                lock (Gate)
                {
                    var list = LibraryDict.Values.ToList();
                    list.Sort(JVLibComponent.Compare); // sorting is needed to ensure the default order in the library view
                    return list;
                }
            }
        }

        /// <summary>
        /// Looks up by file path key, not by display name, and returns null when no library is
        /// registered under that path.
        /// </summary>
        public Solnolia.Common.JetViewSystem.Library.DataClasses.Library GetLibrary(string fullPath)
        {

            Solnolia.Common.JetViewSystem.Library.DataClasses.Library result;
            LibraryDict.TryGetValue(fullPath, out result);
            return result;

        }

        /// <summary>
        /// Rebuilds the list in the same sorted order as Libraries, so the index matches that
        /// order; List.BinarySearch returns a negative number when the library is not found.
        /// </summary>
        public int GetLibraryIndex(Solnolia.Common.JetViewSystem.Library.DataClasses.Library library)
        {
            lock (Gate)
            {
                var list = LibraryDict.Values.ToList();
                list.Sort(JVLibComponent.Compare); // sorting is needed to ensure the default order in the library view
                return list.BinarySearch(library);
            }
        }

        /// <summary>
        /// Matches the name "Custom" ignoring case and yields null when no such library exists;
        /// Monitor locks are re-entrant, so taking Gate again inside Libraries does not block.
        /// </summary>
        public Solnolia.Common.JetViewSystem.Library.DataClasses.Library DefaultLibrary
        {
            get
            {
                lock (Gate)
                {
                    return Libraries.FirstOrDefault(library => string.Equals("Custom", library.Name, StringComparison.OrdinalIgnoreCase));
                }
            }
        }

        /// <summary>
        /// As an iterator, this does nothing until the result is enumerated. The lock is then held
        /// from the first MoveNext until enumeration ends or the enumerator is disposed. It yields
        /// exactly one item: whatever DefaultLibrary returns after any creation.
        /// </summary>
        public IEnumerable<Solnolia.Common.JetViewSystem.Library.DataClasses.Library> GetOrCreateDefaultLibrary()
        {
            lock (Gate)
            {
                var defaultLibrary = DefaultLibrary;
                if (defaultLibrary == null)
                {
                    CreateDefaultLibrary();
                    defaultLibrary = DefaultLibrary;
                }
                yield return defaultLibrary;
            }
        }

        /// <summary>
        /// Registers the new library, then queues one transaction that writes it before loading it,
        /// so a file exists when the load runs. Registering throws if a library with the same file
        /// path is already present.
        /// </summary>
        private void CreateDefaultLibrary()
        {
            lock (Gate)
            {
                var library = new Solnolia.Common.JetViewSystem.Library.DataClasses.Library
                {
                    Name = LibraryFileInfo.DefaultLibraryFilePathName
                };
                LibraryDict.Add(library.File.FilePathName, library);

                System.Threading.Tasks.Task.Factory.CreateTransaction(library, CommandHandler.Write(library), CommandHandler.Load(library, false));
            }
        }

        /// <summary>
        /// Names are copied into a HashSet with the default case-sensitive comparer, so exact
        /// duplicate names collapse into one entry.
        /// </summary>
        internal HashSet<string> LibraryNames
        {
            get
            {
                lock (Gate)
                {
                    return new HashSet<string>(Libraries.Select(lib => lib.Name));
                }
            }
        }

        /// <summary>
        /// Starts the search on the task scheduler and returns at once; the result only reaches the
        /// caller through resultAction, because the task itself is not returned.
        /// </summary>
        public static void FindComponent<TType>(string[] splittedfullPathName, Action<TType> resultAction, TimeSpan waitForinitializationTime) where TType : JVLibComponent
        {
            Task<TType>.Factory.StartNew(CommandHandler.FindComponent(splittedfullPathName, resultAction, waitForinitializationTime));
        }

        /// <summary>
        /// Splits on backslashes, so "LibA\Folder\Item" becomes three segments, then blocks until
        /// the search finishes. TimeSpan.Zero and a null callback mean no wait for initialization
        /// and a result through the return value only; a failure in the task surfaces from Wait as
        /// an AggregateException.
        /// </summary>
        public static JVLibComponent FindComponent(string fullPathName)
        {
            var task = Task<JVLibComponent>.Factory.StartNew(CommandHandler.FindComponent<JVLibComponent>(fullPathName.Split("\\".ToCharArray()), null, TimeSpan.Zero));
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Copies configuration values into the shared LibraryManagerState. If one read throws, the
        /// later ones are skipped and keep their previous values, and the failure is only traced.
        /// </summary>
        private LibraryManager()
        {
            Gate = new object();
            LibraryDict = new Dictionary<string, Solnolia.Common.JetViewSystem.Library.DataClasses.Library>();
            try
            {
                Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.BackupLibraries = ConfigManager.BackupLibraries;
                Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.CompressLibraries = ConfigManager.CompressLibraries;
                Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.UserLibraryPath = ConfigManager.UserLibraryPath;
                Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.MaxSupportedLibraryVersion = ConfigManager.LibraryVersion;
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Information, 10, "Cannot load one or more Library properties from the ConfigFile." + Environment.NewLine + "Using default values!");
                LibTracer.TraceEvent(TraceEventType.Information, 10, "Inner Exception!" + Environment.NewLine + exc);
            }
            finally
            {
                // Forces a minimum version of 1.0: a missing version, or one such as 0.9 whose
                // Major is 0, is replaced by 1.0.
                if (Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.MaxSupportedLibraryVersion == null || Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.MaxSupportedLibraryVersion.Major < 1)
                {
                    Solnolia.Common.JetViewSystem.Library.DataClasses.LibraryManagerState.Instance.MaxSupportedLibraryVersion = new Version(1, 0);
                }
            }

            // Starts unsignaled and is set only at the end of a successful Initialize.
            Initialized = new ManualResetEvent(initialState: false);
        }

        /// <summary>
        /// Once set, a ManualResetEvent stays set and releases all current and future waiters, such
        /// as GetLibrary with a timeout.
        /// </summary>
        public ManualResetEvent Initialized { get; private set; }

        /// <summary>
        /// A zero timeout tests the event without blocking, so repeat calls return at once. If
        /// InitLibraries throws, the event is never set and waiters time out.
        /// </summary>
        public void Initialize()
        {
            lock (Gate)
            {
                if (Initialized.WaitOne(millisecondsTimeout: 0))
                {
                    return;
                }
                if (Disposed)
                {
                    return; // If Library Manager was disposed, do not process the init
                }
                // The baseline dictionary is built before the timer is created, because the
                // timer's handler reads and locks it.
                CreateLastWrittenLibrariesDictionary();
                InitLibraries();
                CreateLibraryFileWatcher();

                // Created after the load transactions are queued; notifications that arrive before
                // this line skip it through the null checks.
                LibraryMgrObserver = new KeywordSet(keyword: null);
                Initialized.Set();
            }
        }

        /// <summary>
        /// Points LibraryFileInfo at the configured folder and registers one library per file,
        /// named by its full path. Loads are queued as transactions and not awaited, so Initialize
        /// can return before loading finishes. A null file list ends initialization with an
        /// ApplicationException.
        /// </summary>
        private void InitLibraries()
        {
            LibraryFileInfo.SetUserLibraryFolder(ServerState.UserLibraryPath);

            var libraryFiles = LibraryFileInfo.LibraryFiles;
            if (libraryFiles == null)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Cannot get or create library folder path. Path not available!");
                throw new ApplicationException("No library path was selected in the config file! " + Environment.NewLine
                    + "Cannot get or create library folder path. Path not available!");
            }

            foreach (var fileInfo in libraryFiles)
            {
                var library = new Solnolia.Common.JetViewSystem.Library.DataClasses.Library
                {
                    Name = fileInfo.FullName
                };
                LibraryDict.Add(library.File.FilePathName, library);
                System.Threading.Tasks.Task.Factory.CreateTransaction(library, CommandHandler.Load(library, false));
            }

            // A "Custom" library is created only when none of the loaded files produced one.
            if (DefaultLibrary == null)
            {
                CreateDefaultLibrary();
            }
        }

        /// <summary>
        /// Raised from the timer's Elapsed handler, which System.Timers.Timer runs on a thread-pool
        /// thread, so UI handlers must marshal to their own thread.
        /// </summary>
        public event FileSystemEventHandler OnLibraryChanged;
        /// <summary>
        /// Records only the top-level files of the library folder whose names end with
        /// ResFile.EXT_JLIB; subfolders are not scanned.
        /// </summary>
        private void CreateLastWrittenLibrariesDictionary()
        {
            _lastWrittenLibraries = new Dictionary<string, DateTime>();
            var directoryInfo = new DirectoryInfo(LibraryFileInfo.LibraryFolder);
            var files = directoryInfo.GetFiles();
            foreach (var file in files)
            {
                if (file.FullName.EndsWith(ResFile.EXT_JLIB))
                {
                    _lastWrittenLibraries.Add(file.FullName, file.LastWriteTime);
                }
            }
        }
        /// <summary>
        /// An interval of 2000 ms with AutoReset repeats the tick every two seconds, and Enabled
        /// set to true starts it immediately.
        /// </summary>
        private void CreateLibraryFileWatcher()
        {
            _libraryFileWatcherTimer = new System.Timers.Timer(2000)
            {
                AutoReset = true,
                Enabled = true
            };
            _libraryFileWatcherTimer.Elapsed += OnLibraryFileHasChanged;
        }

        /// <summary>
        /// Polling is paused while the writer's timestamp replaces the recorded one, so the next
        /// poll compares against that timestamp and does not report the writer's own save. Files
        /// without the library extension are ignored.
        /// </summary>
        public void OnLibraryFileChangedByWriter(string libraryFile)
        {
            // Writers on several threads (caller, queued transactions) and the timer's poll share
            // the dictionary, so every access to it takes its lock.
            _libraryFileWatcherTimer?.Stop();
            var fi = new FileInfo(libraryFile);
            lock (_lastWrittenLibraries)
            if (fi.FullName.EndsWith(ResFile.EXT_JLIB))
            {
                if (_lastWrittenLibraries.ContainsKey(libraryFile))
                {
                    _lastWrittenLibraries.Remove(fi.FullName);
                }
                _lastWrittenLibraries.Add(libraryFile, fi.LastWriteTime);
            }
            _libraryFileWatcherTimer?.Start();
        }

        /// <summary>
        /// Each tick checks every top-level file in the folder. A file not yet known is recorded
        /// silently. A known file whose time differs raises OnLibraryChanged once, then its new
        /// time is stored: a file recorded at time T1 and saved elsewhere at T2 is reported on the
        /// next tick and not again.
        /// </summary>
        private void OnLibraryFileHasChanged(object sender, System.Timers.ElapsedEventArgs e)
        {
            var directoryInfo = new DirectoryInfo(LibraryFileInfo.LibraryFolder);
            var files = directoryInfo.GetFiles();
            foreach (var file in files)
            {
                DateTime lastWriteTime;
                bool known;
                // The lock covers only the lookup and insert, so event handlers run without
                // holding it. Unlike the initial snapshot, files of any extension are added here.
                lock (_lastWrittenLibraries)
                    if (!(known = _lastWrittenLibraries.TryGetValue(file.FullName, out lastWriteTime)))
                        _lastWrittenLibraries.Add(file.FullName, file.LastWriteTime);
                if (known)
                {
                    if (file.LastWriteTime != lastWriteTime)
                    {
                        // Stopping the timer keeps new ticks from starting while handlers run.
                        _libraryFileWatcherTimer.Stop();

                        OnLibraryChanged?.Invoke(this,
                            new FileSystemEventArgs(WatcherChangeTypes.Changed, LibraryFileInfo.LibraryFolder, file.Name));

                        // A new FileInfo reads the current time after the handlers return, so a
                        // write made by a handler is absorbed instead of being reported on the
                        // next tick.
                        var fi = new FileInfo(file.FullName);
                        lock (_lastWrittenLibraries)
                            _lastWrittenLibraries[file.FullName] = fi.LastWriteTime;
                        _libraryFileWatcherTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Set once by Dispose; most operations check it under Gate and return early afterward.
        /// </summary>
        private bool Disposed { get; set; }
        /// <summary>
        /// Instance lock guarding LibraryDict, the keyword sets and the Disposed flag; being a
        /// Monitor lock, it may be re-entered by the same thread.
        /// </summary>
        private object Gate { get; set; }
        /// <summary>
        /// Only the first call acts. It queues dispose transactions for the current libraries and
        /// then clears the dictionary at once; Libraries returns a copy, so the queued work still
        /// holds its library references.
        /// </summary>
        public void Dispose()
        {
            lock (Gate)
            {
                if (!Disposed)
                {
                    Disposed = true;
                    Libraries.Execute(library => System.Threading.Tasks.Task.Factory.CreateTransaction(library, CommandHandler.Dispose(library)));
                    LibraryDict.Clear();
                }
            }
        }

        /// <summary>
        /// A null collection is ignored. Holding Gate keeps GetKeywordSet from swapping the active
        /// keyword set halfway through forwarding to both sets.
        /// </summary>
        internal void OnComponentsAdded(ICollection<JVLibComponent> components)
        {
            if (components == null)
            {
                return;
            }

            lock (Gate)
            {
                if (LibraryMgrObserver != null)
                {
                    LibraryMgrObserver.OnComponentsAdded(components);
                }
                if (ActiveKeywordset != null)
                {
                    ActiveKeywordset.OnComponentsAdded(components);
                }
            }
        }

        /// <summary>
        /// Same forwarding as OnComponentsAdded for removals; DeleteLibrary passes the deleted
        /// library itself.
        /// </summary>
        internal void OnComponentsRemoved(ICollection<JVLibComponent> components)
        {
            if (components == null)
            {
                return;
            }

            lock (Gate)
            {
                if (LibraryMgrObserver != null)
                {
                    LibraryMgrObserver.OnComponentsRemoved(components);
                }
                if (ActiveKeywordset != null)
                {
                    ActiveKeywordset.OnComponentsRemoved(components);
                }
            }
        }

        /// <summary>
        /// Same forwarding as OnComponentsAdded, for changed components.
        /// </summary>
        internal void OnComponentsChanged(ICollection<JVLibComponent> components)
        {
            if (components == null)
            {
                return;
            }

            lock (Gate)
            {
                if (LibraryMgrObserver != null)
                {
                    LibraryMgrObserver.OnComponentsChanged(components);
                }
                if (ActiveKeywordset != null)
                {
                    ActiveKeywordset.OnComponentsChanged(components);
                }
            }
        }

        /// <summary>
        /// Same forwarding as OnComponentsAdded, for renamed components.
        /// </summary>
        internal void OnComponentsRenamed(ICollection<JVLibComponent> components)
        {
            if (components == null)
            {
                return;
            }

            lock (Gate)
            {
                if (LibraryMgrObserver != null)
                {
                    LibraryMgrObserver.OnComponentsRenamed(components);
                }
                if (ActiveKeywordset != null)
                {
                    ActiveKeywordset.OnComponentsRenamed(components);
                }
            }
        }

        /// <summary>
        /// A null context throws before the try block. After that, a disposed manager, an empty
        /// name or any exception gives false, and exceptions are only logged. The children are
        /// added, then the library is written and loaded, in that order and synchronously under the
        /// lock.
        /// </summary>
        public bool CreateNewLibrary(string newLibraryName, JvsContext context, Control parentControl, List<JVLibComponent> children = null)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return false;
                    }
                    if (string.IsNullOrEmpty(newLibraryName))
                    {
                        return false;
                    }

                    var library = new Solnolia.Common.JetViewSystem.Library.DataClasses.Library
                    {
                        Name = newLibraryName,
                        Author = context.Author,
                        Company = context.Company
                    };

                    LibraryDict.Add(library.File.FilePathName, library);
                    CommandHandler.AddComponents(library, children, false).Execute();
                    CommandHandler.Write(library).Execute();
                    CommandHandler.Load(library, false).Execute();
                    return true;
                }
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in CreateNewLibrary - Inner Error:" + Environment.NewLine + exc);
                return false;
            }
        }

        /// <summary>
        /// Adds the new directory under parent and then writes the parent's library so the
        /// directory is saved; any exception is logged and reported as false.
        /// </summary>
        public bool CreateNewDirectory(string newDirectoryName, JvsContext context, JVLibComposite parent, Control parentControl)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return false;
                    }

                    var newDirectory = new JVLibDirectory
                    {
                        Name = newDirectoryName,
                        Parent = parent,
                        Author = context.Author,
                        Company = context.Company
                    };

                    CommandHandler.AddComponents(parent, new List<JVLibComponent>(1) { newDirectory }, false).Execute();
                    CommandHandler.Write(parent.Library).Execute();
                    return true;
                }

            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in CreateNewDirectory - Inner Error:" + Environment.NewLine + exc);
                return false;
            }
        }

        /// <summary>
        /// Builds the control with its data, picture and author details but does not attach or save
        /// it; AddControlAndSaveLibrary does that. Null or empty componentData, or a disposed
        /// manager, gives null.
        /// </summary>
        public JVLibControl CreateNewControl(JvsContext context, JVLibComposite parent, string componentData, byte[] imageData, Control parentControl)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (componentData == null || componentData.Length <= 0)
            {
                return null;
            }

            lock (Gate)
            {
                if (Disposed)
                {
                    return null;
                }
                var newControl = new JVLibControl
                {
                    Parent = parent,
                    Author = context.Author,
                    Company = context.Company,
                    PictureData = imageData,
                    ControlData = componentData
                };

                return newControl;
            }
        }

        /// <summary>
        /// Adds the control to its parent and saves the changes to file
        /// </summary>
        public void AddControlAndSaveLibrary(JVLibComposite parent, string componentData, byte[] imageData, Control parentControl, JVLibControl newControl)
        {
            // Unlike the other editing methods, exceptions from these commands are not caught here
            // and reach the caller.
            CommandHandler.AddComponents(parent, new List<JVLibComponent>(1) { newControl }, false).Execute();
            CommandHandler.Write(parent.Library).Execute();
        }

        /// <summary>
        /// Components already under parent are taken out of the caller's own list first, since
        /// copying them there has no effect. For example, with three components where one is
        /// already a child, two are passed on; if all three are, it returns true without writing.
        /// </summary>
        private bool CopyOrMoveComponents(JVLibComposite parent, List<JVLibComponent> components, bool moveComponents)
        {
            if (parent == null || components == null)
            {
                return false;
            }

            var componentsUnderParent = new List<JVLibComponent>();
            foreach (var current in components)
            {
                if (current.Parent.Equals(parent))
                {
                    componentsUnderParent.Add(current);
                }
            }

            foreach (var componentUnderParent in componentsUnderParent)
            {
                components.Remove(componentUnderParent);
            }

            if (components.Count == 0)
            {
                return true;
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return false;
                    }

                    // After the add, only the target library is written, which saves the
                    // components in their new place.
                    CommandHandler.AddComponents(parent, components, moveComponents).Execute();
                    CommandHandler.Write(parent.Library).Execute();
                    return true;
                }
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in CopyComponents - Inner Error:" + Environment.NewLine + exc);
                return false;
            }
        }

        /// <summary>
        /// Copy leaves the sources in place, because false is passed as the move flag.
        /// </summary>
        public bool Copy(JVLibComposite parent, List<JVLibComponent> components)
        {
            return CopyOrMoveComponents(parent, components, false);
        }

        /// <summary>
        /// Passes true as the move flag, so the components are moved rather than duplicated.
        /// </summary>
        public bool Move(JVLibComposite parent, List<JVLibComponent> components)
        {
            return CopyOrMoveComponents(parent, components, true);
        }

        /// <summary>
        /// A null list gives false and an empty list gives true without running a command.
        /// Exceptions are logged and end in the false at the bottom.
        /// </summary>
        public bool Remove(JvsContext context, List<JVLibComponent> components)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (components == null)
            {
                return false;
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return false;
                    }
                    var componentCount = components.Count();
                    if (componentCount < 1)
                    {
                        return true;
                    }
                    CommandHandler.Remove(components).Execute();
                    return true;
                }
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in Remove - Inner Error:" + Environment.NewLine + exc);
            }
            return false;
        }

        /// <summary>
        /// The library is written before the export so the exported file matches its current state;
        /// a null library or a blank path gives false.
        /// </summary>
        public bool ExportLibrary(Solnolia.Common.JetViewSystem.Library.DataClasses.Library library, string exportfilePath)
        {
            if (library == null)
            {
                return false;
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return false;
                    }
                    if (string.IsNullOrWhiteSpace(exportfilePath))
                    {
                        return false;
                    }

                    CommandHandler.Write(library).Execute();
                    CommandHandler.Export(library, exportfilePath).Execute();
                    return true;
                }
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in ExportLibrary - Inner Error:" + Environment.NewLine + exc);
                return false;
            }
        }

        /// <summary>
        /// The new library's name decides its file path key. If that path is already registered, a
        /// message box names the existing library and the method returns false; a missing source
        /// file also gives false. Import, load, rename and write are queued as one transaction, so
        /// true means queued, not finished.
        /// </summary>
        public bool ImportLibrary(string libFilePathToImport, string newLibraryName, JvsContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return false;
                    }
                    var library = new Solnolia.Common.JetViewSystem.Library.DataClasses.Library
                    {
                        Name = newLibraryName
                    };

                    if (File.Exists(libFilePathToImport))
                    {
                        if (LibraryDict.TryGetValue(library.File.FilePathName, out var existingLibrary))
                        {
                            MessageBox.Show($"This library file was already imported as: '{existingLibrary.Name}'.", "Import library failed");
                            return false;
                        }

                        LibraryDict.Add(library.File.FilePathName, library);
                        System.Threading.Tasks.Task.Factory.CreateTransaction(library, CommandHandler.Import(library, libFilePathToImport), CommandHandler.Load(library, false),
                            CommandHandler.ChangeName(library, newLibraryName), CommandHandler.Write(library));
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in ImportLibrary - Inner Error:" + Environment.NewLine + exc);
                return false;
            }
        }

        /// <summary>
        /// Renames the component and then writes its owning library; there is no return value, and
        /// failures only show in the log.
        /// </summary>
        public void ChangeComponentName(JvsContext context, JVLibComponent component, string newName)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            try
            {
                lock (Gate)
                {
                    if (Disposed)
                    {
                        return;
                    }
                    CommandHandler.ChangeName(component, newName).Execute();
                    CommandHandler.Write(component.Library).Execute();
                }
            }
            catch (Exception exc)
            {
                LibTracer.TraceEvent(TraceEventType.Error, 0, "Error in ImportLibrary - Inner Error:" + Environment.NewLine + exc);
            }
        }

        /// <summary>
        /// Each call creates a new set and replaces the previous one, which from then on receives
        /// no further notifications.
        /// </summary>
        public KeywordSet GetKeywordSet(string keyword)
        {
            lock (Gate)
            {
                if (Disposed)
                {
                    return null;
                }
                ActiveKeywordset = new KeywordSet(keyword);
                return ActiveKeywordset;
            }
        }

        /// <summary>
        /// A registered library with the same path that is a different object raises an
        /// ApplicationException, which is not caught. Otherwise it is removed from the dictionary,
        /// observers are notified, and then its file is deleted and the object disposed, in that
        /// order. An unregistered library is ignored.
        /// </summary>
        internal void DeleteLibrary(Solnolia.Common.JetViewSystem.Library.DataClasses.Library library)
        {
            if (library == null || library.File == null)
            {
                return;
            }

            lock (Gate)
            {
                if (Disposed)
                {
                    return;
                }
                if (LibraryDict.TryGetValue(library.File.FilePathName, out var foundLibrary))
                {
                    if (!ReferenceEquals(foundLibrary, library))
                    {
                        throw new ApplicationException(
                            "Found libraries with the same path, but with different IDs!");
                    }
                    if (LibraryDict.Remove(library.File.FilePathName))
                    {
                        OnComponentsRemoved(new[] { library });
                        library.File.DeleteLibrary();
                        library.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Blocks for up to waitForInitialization until Initialize has finished and returns null on
        /// timeout. The name match ignores case under the current culture, and the first match in
        /// sorted order wins.
        /// </summary>
        internal Solnolia.Common.JetViewSystem.Library.DataClasses.Library GetLibrary(string libraryName, TimeSpan waitForInitialization)
        {
            if (string.IsNullOrWhiteSpace(libraryName))
            {
                return null;
            }

            if (!Initialized.WaitOne(waitForInitialization))
            {
                return null;
            }

            lock (Gate)
            {
                if (Disposed || Libraries == null)
                {
                    return null;
                }
                return Libraries.Where(library => library.Name.Equals(libraryName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            }
        }

        /// <summary>
        /// With no subscriber the copy is cancelled. Because the arguments start out cancelled, a
        /// handler must set CanceledByUser to false for its CopyAction to be used.
        /// </summary>
        internal CopyAction FireRequestCopyAction(JVLibComposite libComposite, JVLibComponent libComponent)
        {
            var handler = OnLibraryManagerRequestCopyAction;
            if (handler == null)
            {
                return CopyAction.CancelCopy;
            }

            var args = new LibraryManagerRequestCopyActionEventArgs(libComposite, libComponent);
            handler(this, args);

            if (args.CanceledByUser)
            {
                return CopyAction.CancelCopy;
            }
            return args.CopyAction;
        }

        /// <summary>
        /// Runs a depth-first search across libraries in sorted order and returns the first
        /// composite whose full path equals the name. The replace turns each pair of backslashes
        /// into one, so "Lib\\Dir" becomes "Lib\Dir".
        /// </summary>
        public JVLibComposite FindCompositeByFullPathName(string name)
        {
            // fix for double ModulePathFilterControl entry in library for the AD8 CANCiA
            name = name.Replace(@"\\", "\\");
            // fix for double ModulePathFilterControl entry in library ---end
            foreach (var library in Libraries)
            {
                var returnValue = FindCompositeByFullPathName(library, name);
                if (returnValue != null)
                {
                    return returnValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Children that are not composites become null through the as cast and end that branch.
        /// The path comparison uses string equality, so it is exact and case-sensitive.
        /// </summary>
        private JVLibComposite FindCompositeByFullPathName(JVLibComposite libComposite, string name)
        {
            if (libComposite == null)
            {
                return null;
            }
            if (libComposite.Path.GetFullPath() == name)
            {
                return libComposite;
            }

            foreach (var component in libComposite.Children)
            {
                var returnValue = FindCompositeByFullPathName(component as JVLibComposite, name);
                if (returnValue != null)
                {
                    return returnValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Carries the copy source and target to OnLibraryManagerRequestCopyAction handlers and
        /// takes back their decision.
        /// </summary>
        public class LibraryManagerRequestCopyActionEventArgs : EventArgs
        {
            public bool CanceledByUser { get; set; }
            public CopyAction CopyAction { get; set; }
            public JVLibComposite LibComposite { get; private set; }
            public JVLibComponent LibComponent { get; private set; }

            public LibraryManagerRequestCopyActionEventArgs(JVLibComposite libComposite, JVLibComponent libComponent)
            {
                // Defaults are chosen so that a handler that changes nothing still leads to
                // CancelCopy.
                CanceledByUser = true;
                CopyAction = CopyAction.CancelCopy;

                LibComposite = libComposite;
                LibComponent = libComponent;
            }
        }
    }
}
