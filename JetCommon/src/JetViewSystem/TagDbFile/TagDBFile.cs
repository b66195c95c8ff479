/*
 * Loads an XML tag-database export into a list of scope items, plus an optional hardware
 * description and memory section, and keeps that content in step with the file on disk. Load
 * resolves the full path and runs one check at once. StartWatchingForFileChanges repeats the same
 * check every second on a timer. Each check compares the file's last write time with the time of
 * the last successful load; on a change it clears everything, parses the file under _lock, and
 * raises Created, or BeforeReloaded then Reloaded, or Deleted when loading fails. Parsing picks
 * XML elements by name and depth, merges memory-section items into the matching scopes and sorts
 * them. Consumers then read through the cached link dictionary, path lookup and re-sorting, all of
 * which take the same lock as the reload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.Common.JetViewSystem.TagDbFile {
    public class TagDBFile : ITagDBFile {
        /// <summary>
        /// Counter and indentation are fields rather than locals so that the DoForeachItem callback
        /// can reach them while TraceTagdbMgr walks the tree.
        /// </summary>
        int _traceSubItemCounter = 0; 
        int _traceversatz = 0;
        private readonly StringBuilder _tracerStr = new StringBuilder();

        private Dictionary<string, StxBaseItem> _stxBaseItems;
        private decimal _version;

        /// <summary>
        /// DateTime.MinValue marks "not loaded": LastLoaded holds it before the first successful
        /// load and again after a failed one, and FileExists tests against it.
        /// </summary>
        private static readonly DateTime UnknownDate = DateTime.MinValue;
        private readonly object _lock;
        private Timer _timer;
        /// <summary>
        /// 1000 ms, used both as the watch timer period and as the wait step in StopReloding.
        /// </summary>
        private static readonly long MillisecondsForReloadingTimer = (long) TimeSpan.FromSeconds(1).TotalMilliseconds; // only watch 1 second for changes
        /// <summary>
        /// Set while a timer callback runs CheckReloading; StopReloding polls it before touching
        /// the timer.
        /// </summary>
        private bool _isInReloading;
        /// <summary>
        /// Link-to-item map built lazily by GetTagDBFileItemsDict; Clear drops it so the next call
        /// after a reload rebuilds it from the new content.
        /// </summary>
        private Dictionary<string, IStxBaseItem> _dictItems;

        /// <summary>
        /// Nothing is read here; content appears only after Load. The scope list is created once,
        /// and Clear only empties it in place.
        /// </summary>
        public TagDBFile(PlatformType platformType) {
            JDEScopeList = new List<StxScopeItem>();
            PlatformType = platformType;
            _lock = new object();
            LastLoaded = UnknownDate;
            Clear();
            _isInReloading = false;
        }

        /// <summary>
        /// Because of Conditional("TRACE"), calls to this method are removed unless TRACE is
        /// defined. It writes the file line, a "TagItems:" header, then every item numbered and
        /// indented below it.
        /// </summary>
        [Conditional("TRACE")]
        public void TraceTagdbMgr() {
            _tracerStr.Length = 0;
            _traceSubItemCounter = 1;
            _traceversatz = 0;
            TraceItem(_tracerStr,ref _traceversatz);
            // PadLeft to versatz plus the text length indents by exactly versatz spaces; with
            // versatz 0 there is no indent, and items are then written at a width of 2.
            _tracerStr.AppendLine("TagItems:".PadLeft(_traceversatz + ("TagItems:".Length)));
            _traceversatz += 2;
            ScopeRoot.DoForeachChild<object>(true,null, DoForeachItem); 
            Trace.WriteLine("*****TagDB Items*****");
            Trace.Write(_tracerStr.ToString());
            Trace.WriteLine("*****TagDB Items*****");
        }

        [Conditional("TRACE")]
        public virtual void TraceItem(StringBuilder strB,ref int versatz) {
            if (strB == null || (versatz < 0)) {
                return;
            }
            String strItem = ToString() + ": " + Name;
            strB.AppendLine(strItem.PadLeft(versatz+ strItem.Length));
        }

        private void DoForeachItem(StxBaseItem item,object context) {
            // PadLeft with only _traceversatz as total width adds spaces only to search strings
            // shorter than that width.
            _tracerStr.Append(_traceSubItemCounter);
            _tracerStr.Append(": ");
            string str = item.GetSearchString();
            _tracerStr.AppendLine(str.PadLeft(_traceversatz));
            _traceSubItemCounter++;
        }

        public Solnolia.Common.Contracts.Enum.PlatformType PlatformType { get; private set; }
        public String JetSymProjectName { get; private set; }
        public String JetSymProjectConfiguration { get; private set; }
        public String JetSymProjectNamespace { get; private set; }
        public IJVTagDBHardwareItem JVTagDBHardwareItem { get; private set; }
        public String FullFilePath { get; private set; }
        public String Name => System.IO.Path.GetFileNameWithoutExtension(FullFilePath);
        /// <summary>
        /// True only while the last check loaded the file successfully; it reads LastLoaded under
        /// the lock that the reload holds.
        /// </summary>
        public bool FileExists { get { lock (_lock) { return LastLoaded != UnknownDate; } } }
        /// <summary>
        /// Rounded to one decimal with the default to-even midpoint rule, e.g. 3.34 gives 3.3 and
        /// 3.25 gives 3.2.
        /// </summary>
        public decimal Version { get { return Math.Round(_version, 1); } }
        /// <summary>
        /// Files below 3.3 get only a warning for their memory section, and HandleStxMemoryItems
        /// does nothing for them.
        /// </summary>
        public bool StxMemoryStructsHaveSize { get { return Version >= 3.3M; } }

        public List<StxScopeItem> JDEScopeList { get; set; }
        /// <summary>
        /// Each read builds a new StxItemCollection over all current scopes, so repeated reads
        /// return separate instances. It is null only when the list itself is null.
        /// </summary>
        public StxCompositeBaseItem ScopeRoot {
            get {
                if (JDEScopeList == null) { return null; }
                StxItemCollection scopeItemCollection = new StxItemCollection(this);
                foreach (StxScopeItem stxScopeItem in JDEScopeList) {
                    scopeItemCollection.Insert(stxScopeItem);
                }
                return scopeItemCollection;
            }
        }
        public IStxMemoryItem StxMemoryItem { get; set; }
        private DateTime LastLoaded { get; set; }

        public event EventHandler<System.EventArgs> Created;
        public event EventHandler<System.EventArgs> BeforeReloaded;
        public event EventHandler<System.EventArgs> Reloaded;
        public event EventHandler<System.EventArgs> Deleted;
        public event EventHandler<System.EventArgs> SortingChanged;
        public event Action<string,JVTraceEventType> TraceNeeded;

        /// <summary>
        /// Resets only the parsed content. Path, version, project name, configuration, namespace
        /// and LastLoaded stay as they are. Called before each load, after each failed read attempt
        /// and on an XML reader error.
        /// </summary>
        public void Clear() {
            if (_dictItems != null) {
                _dictItems.Clear();
                _dictItems = null;
            }
            if (JDEScopeList != null) {
                JDEScopeList.Clear();
            }
            StxMemoryItem = null;
            if (_stxBaseItems != null) {
                _stxBaseItems.Clear();
                _stxBaseItems = null;
            }
            JVTagDBHardwareItem = null;
        }

        /// <summary>
        /// Returns false only when the path cannot be resolved. A missing file still returns true
        /// and simply leaves the content unloaded. The first check runs synchronously on the
        /// caller's thread, and the timer is not started here.
        /// </summary>
        public bool Load(String jdeFileName) {
            // Retrieving via path and name is only done once, when the the Tag DB file is added to the system.
            // The full path will be saved and used internally in the system, never the Name field.
            try {
                FullFilePath = Path.GetFullPath(jdeFileName);
            }
            catch (Exception e) {
                TraceLoggerListener.Instance.WriteToMessageWindow(TraceEventType.Error,0,"Error initializing Tag DB file: " + FullFilePath + e);
                return false;
            }
            OnTimerLookForFileChanges(null);
            return true;
        }

        /// <summary>
        /// Waits up to 20 steps of one second for any running check to end, then under the lock
        /// sets the timer to fire once after one second with no period. It returns false if a check
        /// was still running on every try. _timer is created only by StartWatchingForFileChanges,
        /// so that must have run first.
        /// </summary>
        public bool StopReloding() {
            for (int i = 0; i < 20; i++) {  // 20 retries with waits are max
                if (_isInReloading == false) {
                    lock (_lock) {
                        if (_isInReloading == false) {
                            _timer.Change((int)MillisecondsForReloadingTimer, -1);
                            return true;
                        }
                    }
                }
                Thread.Sleep((int)MillisecondsForReloadingTimer);
            }
            return false;
        }

        /// <summary>
        /// The first call creates the periodic timer; later calls restore periodic firing after
        /// StopReloding left it as a single shot.
        /// </summary>
        public void StartWatchingForFileChanges() {
            if (_timer == null) {
                _timer = new Timer(OnTimerLookForFileChanges, null, MillisecondsForReloadingTimer, MillisecondsForReloadingTimer);
            }
            else {
                _timer.Change((int) MillisecondsForReloadingTimer, (int) MillisecondsForReloadingTimer);
            }
        }

        /// <summary>
        /// Timer callbacks run on pool threads and can overlap when a check takes longer than the
        /// period; the flag makes an overlapping callback return at once.
        /// </summary>
        private void OnTimerLookForFileChanges(object o) {
            if (_isInReloading) {
                return;
            }
            if (_isInReloading) {
                return;
            }
            _isInReloading = true;
            CheckReloading();
            _isInReloading = false;
        }

        /// <summary>
        /// Decision: never loaded and no file does nothing; loaded with an unchanged write time
        /// does nothing; otherwise it reloads. Example: the file is deleted after a load, so
        /// actualDateTime becomes MinValue and differs from LastLoaded. DoLoadOrReload returns
        /// false, Deleted is raised, and LastLoaded is reset, so later ticks return early until the
        /// file reappears.
        /// </summary>
        private void CheckReloading() {
            bool fileExists = File.Exists(FullFilePath);
            var actualDateTime = fileExists ? File.GetLastWriteTime(FullFilePath) : UnknownDate;
            if (LastLoaded == UnknownDate && !fileExists) {
                return;
            }
            if (LastLoaded != UnknownDate) {
                if (LastLoaded.CompareTo(actualDateTime) == 0) { return; }
            }
            // is reloading
            if (DoLoadOrReload()) {
                // isNew must be read before LastLoaded is overwritten, because it decides between
                // Created and BeforeReloaded.
                bool isNew = LastLoaded == UnknownDate;
                LastLoaded = actualDateTime;
                if (isNew) {
                    FireFileCreated();
                } else {
                    // BeforeReloaded is raised after the new content is already in place, directly
                    // before Reloaded.
                    FireBeforeFileReloaded();
                }
                FireFileReloaded();
            } else {
                LastLoaded = UnknownDate;
                FireFileDeleted();
            }
        }

        /// <summary>
        /// Holding _lock across clear and parse keeps the other locked readers from seeing
        /// half-built content. Any exception, including one from the memory merge or the sort, is
        /// logged and reported as not loaded.
        /// </summary>
        private bool DoLoadOrReload() {
            lock (_lock) {
                try {
                    Clear();
                    if (File.Exists(FullFilePath)) {
                        ReadAndProcessFile(FullFilePath);
                        return true; // all ok: loaded
                    }
                }
                catch (Exception e) {
                    TraceLoggerListener.Instance.WriteToMessageWindow(TraceEventType.Error, 0, "Error loading Tag DB file: " + FullFilePath + e);
                }

                return false; // something went wrong: unloaded
            }
        }

        /// <summary>
        /// The file may still be in use by its writer, so reading is retried every 500 ms for up to
        /// two seconds, about four attempts. A failed attempt first clears any partial content.
        /// Malformed XML raises XmlException from the reader, so it also ends up in this retry
        /// path.
        /// </summary>
        private void ReadAndProcessFile(string jdeFullFilePath) {
            var after2Seconds = DateTime.Now.AddMilliseconds(2000);
            bool fileValid = false;
            while (after2Seconds > DateTime.Now) {
                try {
                    using (FileStream reader = File.OpenRead(jdeFullFilePath)) {
                        ReadJdeItems(reader);
                        fileValid = true;
                    }
                }
                catch {
                    Clear();
                    Thread.Sleep(500);
                    continue;
                }
                break;
            }
            // When no attempt succeeded, no merge or sort follows, the content stays empty, and
            // the caller still reports a successful load.
            if (fileValid == false) {return;}
            // handle memory items:
            if (StxMemoryItem != null) {
                HandleStxMemoryItems();
            }
            // Sorts by name ascending on this thread without raising SortingChanged. SortingItems
            // locks _lock again, which is allowed because the Monitor lock is re-entrant on the
            // same thread.
            StartSortingItems(SortingParameter.Name, true, false);
        }

        /// <summary>
        /// A forward-only walk in which each handled start element ends with continue, and every
        /// other node advances through the Read at the bottom. Expected depths: export root 0,
        /// Project 1, Controller, STXItems, Items and STXMemory 2, Interface 3.
        /// </summary>
        private void ReadJdeItems(Stream fReader) {
            XmlReader xmlReader = XmlReader.Create(fReader);
            bool foundScopeContent = false;
            var  language = TagDBFileLanguage.None;
            while (xmlReader.EOF == false) {
                // Parsing ends at the closing Project tag; anything after it is ignored.
                if ((xmlReader.NodeType == XmlNodeType.EndElement) && xmlReader.Name.Equals("Project")) { break; }
                if (xmlReader.IsStartElement()) {
                    // Language: a missing or empty attribute means HardwareConfig, "STX" in any
                    // case means STX, and any other value leaves None.
                    if (xmlReader.Name == "JetSym-DeclarationExport" && !xmlReader.IsEmptyElement && (xmlReader.Depth == 0)) {
                        SetJDEFileVersion(xmlReader.GetAttribute("FileVersion"));
                        string languageName = xmlReader.GetAttribute("Language");
                        if (string.IsNullOrEmpty(languageName)) {
                            language = TagDBFileLanguage.HardwareConfig;
                        }
                        else if (string.Compare(languageName, "STX", true, CultureInfo.InvariantCulture) == 0) {
                            language = TagDBFileLanguage.STX;
                        }
                        // Read, not Skip, so the reader steps into the element's children and
                        // reaches the nested elements.
                        xmlReader.Read();
                        continue;
                    }

                    else if (xmlReader.Name == "Project" && !xmlReader.IsEmptyElement && (xmlReader.Depth == 1)) {
                        // The namespace read here later names every scope and memory scope and
                        // becomes the hardware link, so FindItemByPath and the memory merge both
                        // depend on it.
                        JetSymProjectName = xmlReader.GetAttribute("Name");
                        JetSymProjectConfiguration = xmlReader.GetAttribute("Configuration");
                        JetSymProjectNamespace = xmlReader.GetAttribute("Namespace");
                        xmlReader.Read();
                        continue;
                    }

                    else if (xmlReader.Name == "Controller" && !xmlReader.IsEmptyElement && (xmlReader.Depth == 2)) {
                        // Attribute strings are converted with the toInt and toBool extensions.
                        JVTagDBHardwareItem = new JVTagDBHardwareItem {
                            TagDBHardwareLink = JetSymProjectNamespace,
                            ControllerType = xmlReader.GetAttribute("Type").toInt(),
                            Version = xmlReader.GetAttribute("Version").toInt(),
                            OldProtocol = xmlReader.GetAttribute("OldProtocol").toBool(),
                            TryTCP = xmlReader.GetAttribute("TryTCP").toBool()
                        };
                        xmlReader.Read();
                        continue;
                    }
                    else if (xmlReader.Name == "Interface" && (xmlReader.Depth == 3) && (JVTagDBHardwareItem != null)) {
                        JVTagDBHardwareItem.InterfaceName = xmlReader.GetAttribute("Name").toString();
                        JVTagDBHardwareItem.InterfaceType = xmlReader.GetAttribute("Type").toInt();
                        JVTagDBHardwareItem.IPAddress = xmlReader.GetAttribute("IPAddress").toString();
                        JVTagDBHardwareItem.Timeout = xmlReader.GetAttribute("Timeout").toInt();
                        JVTagDBHardwareItem.PortAddress = xmlReader.GetAttribute("PortAddress").toString();
                        JVTagDBHardwareItem.COMPort = xmlReader.GetAttribute("Number").toInt();
                        JVTagDBHardwareItem.Baudrate = xmlReader.GetAttribute("BaudrateHigh").toInt();
                        xmlReader.Read();
                        continue;
                    }
                    else if (!foundScopeContent && xmlReader.Name == "STXItems" && !xmlReader.IsEmptyElement && (xmlReader.Depth == 2)) {
                        // ReadSubtree confines the item parser to this element; the outer Skip
                        // then moves past its end.
                        using (XmlReader xmlSubTreeReader = xmlReader.ReadSubtree()) {
                            xmlSubTreeReader.Read();   // read STXItems node
                            StxScopeItem scope = JDEXmlParser.CreateItemFromXml<StxScopeItem>(xmlSubTreeReader, null, this);
                            if (scope != null) {
                                scope.Name = JetSymProjectNamespace;
                                scope.ComputeRegisterAddress();
                                scope.TagDBFileLanguage = language;
                                foundScopeContent = true;
                                JDEScopeList.Add(scope);
                            }
                            xmlSubTreeReader.Close();
                        }
                        xmlReader.Skip();
                        continue;
                    }
                    else if (!foundScopeContent && xmlReader.Name == "Items" && !xmlReader.IsEmptyElement && (xmlReader.Depth == 2)) {
                        // The older Items format goes through OldJDEXmlParser directly on the main
                        // reader.
                        var scope = OldJDEXmlParser.Parse(xmlReader, this);
                        if (scope != null) {
                            scope.Name = JetSymProjectNamespace;
                            foundScopeContent = true;
                            JDEScopeList.Add(scope);
                        }
                        xmlReader.Skip();
                        continue;
                    }
                    else if (xmlReader.Name == "STXMemory" && !xmlReader.IsEmptyElement && (xmlReader.Depth == 2) && JVPlatformMgr.TagDBSupportsMemoryItems(PlatformType)) {
                        if (!StxMemoryStructsHaveSize) {
                            TraceNeeded?.Invoke($"{(Name.Length > 0 ? Name + ": " : string.Empty)}Old version of Tag DB-File. No %RL-variables could be read. Please upgrade to {"JetSym"} version 5.1.1 or higher.", JVTraceEventType.Warning);
                        }else { 
                        // Steps to the first child; only a Memory start element there is parsed.
                        xmlReader.Read();  // Memory start
                        if (xmlReader.IsStartElement() && xmlReader.Name == "Memory") {
                            using (XmlReader xmlSubTreeReader = xmlReader.ReadSubtree()) {
                                xmlSubTreeReader.Read();   // read Memory node
                                StxMemoryItem stxMemory = JDEXmlParser.CreateItemFromXml<StxMemoryItem>(xmlSubTreeReader, null, this);
                                StxMemoryItem = stxMemory;
                                if (stxMemory != null) {
                                    // Each memory scope gets the namespace name so that
                                    // HandleStxMemoryItems can pair it with the main scope by
                                    // name.
                                    foreach (StxBaseItem baсkgroundScope in stxMemory.Children) {
                                        StxScopeItem memScope = baсkgroundScope as StxScopeItem;
                                        if (memScope != null) {
                                            memScope.Name = JetSymProjectNamespace;
                                        }
                                    }
                                }
                                xmlSubTreeReader.Close();
                            }
                            xmlReader.Skip();
                        }
                    }
                        // This Skip runs on every STXMemory path, both after a warning and after
                        // parsing.
                        xmlReader.Skip();   // skip configuration if valid or if not
                        continue;
                    }
                }
                // On reader error state the content is cleared and parsing stops, and TraceNeeded
                // reports the file.
                xmlReader.Read();
                if (xmlReader.ReadState == ReadState.Error) {
                    TraceNeeded?.Invoke($"Xml parser error in Tag DB file '{FullFilePath}'", JVTraceEventType.Error);
                    Clear();
                    return;
                }
            }
        }

        /// <summary>
        /// For each main scope, every child that has a resident item is replaced by it in place,
        /// reparented and has its ObjectPath reset. Then each child of the same-named memory scope
        /// that is not yet present is appended. Example: children A and B, where B has resident B',
        /// and memory scope children B' and C give A, B', C.
        /// </summary>
        private void HandleStxMemoryItems() {
            if (StxMemoryItem == null) { return; }
            if (StxMemoryStructsHaveSize == false) {
                return;
            }
            foreach (StxScopeItem scopeInStxItem in JDEScopeList) {
                List<IStxBaseItem> foundStxClassChildren = new List<IStxBaseItem>(); 
                int numberOfChildrensInArray = scopeInStxItem.Children.Count();
                // The count is taken before the loop, so children appended by the memory pass
                // below are not revisited here.
                for (int idx = 0; idx < numberOfChildrensInArray; idx++) { // loop by index so that we can alter the children list
                    IStxBaseItem child = scopeInStxItem.Children[idx].GetResidentItem(this);
                    if (child != null) {
                        child.Parent = scopeInStxItem;
                        scopeInStxItem.Children[idx] = child;
                        // The path is reset because the item now sits under a different parent.
                        child.ObjectPath = null;
                        foundStxClassChildren.Add(child);
                    }
                }
                // find related memory child (by name)
                StxScopeItem memScope = StxMemoryItem.Children.Find(baсkgroundScope => baсkgroundScope.Name == scopeInStxItem.Name) as StxScopeItem;
                if (memScope != null) {
                    foreach (IStxBaseItem child in memScope.Children) {
                        if (foundStxClassChildren.Contains(child) == false && scopeInStxItem.Children.Contains(child) == false) {
                            child.Parent = scopeInStxItem;
                            child.ObjectPath = null;
                            scopeInStxItem.Children.Add(child);
                        }
                    }
                }
            }
        }

        private void FireFileCreated() {
            // Copying the delegate to a local before the null test is the usual guard against a
            // handler being removed between test and call. These events fire on the timer thread,
            // or on Load's caller for the first check.
            EventHandler<System.EventArgs> createdEvent = Created;
            if (createdEvent != null) { createdEvent(this,new System.EventArgs()); }
        }

        private void FireFileReloaded() {
            EventHandler<System.EventArgs> reloadedEvent = Reloaded;
            if (reloadedEvent != null) { reloadedEvent(this, new System.EventArgs()); }
        }

        private void FireBeforeFileReloaded() {
            EventHandler<System.EventArgs> reloadingEvent = BeforeReloaded;
            if (reloadingEvent != null) { reloadingEvent(this, new System.EventArgs()); }
        }

        private void FireFileDeleted() {
            EventHandler<System.EventArgs> deletedEvent = Deleted;
            if (deletedEvent != null) { deletedEvent(this, new System.EventArgs()); }
        }

        /// <summary>
        /// A missing attribute leaves _version unchanged. A comma becomes the invariant decimal
        /// point, so "3,3" parses as 3.3. Unparsable text sets 0, which disables memory handling.
        /// </summary>
        private void SetJDEFileVersion(string versionString) {
            if (string.IsNullOrWhiteSpace(versionString)) {
                return;
            }
            versionString = versionString.Replace(@",", CultureInfo.InvariantCulture.NumberFormat.CurrencyDecimalSeparator);
            if (Decimal.TryParse(versionString, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out _version) == false) {
                _version = default(Decimal);
            }
        }

        /// <summary>
        /// Returns a copy of the cache, so callers may change it freely. The first call runs
        /// ComputeItem on the scope root, walks all descendants into a map with room for 1000
        /// entries, and caches it. It returns false, caching nothing, when there is no root or
        /// ComputeItem fails.
        /// </summary>
        public bool GetTagDBFileItemsDict(out Dictionary<string, IStxBaseItem> actDict) {
            lock(_lock) { 
            if (_dictItems != null) {
                actDict = new Dictionary<string, IStxBaseItem>(_dictItems);
                return true;
            }
                        actDict = new Dictionary<string, IStxBaseItem>(1000);
                        if (ScopeRoot == null) {
                            return false;
                        }
                        if (ScopeRoot.ComputeItem() == false) { return false; }
                        ScopeRoot.DoForeachChild(true, actDict, ForeachItem);
                        _dictItems = new Dictionary<string, IStxBaseItem>(actDict);
            }
            return true;
        }

        /// <summary>
        /// Items with an empty link are skipped; for duplicate links the first item visited is
        /// kept.
        /// </summary>
        private void ForeachItem(IStxBaseItem item, Dictionary<string, IStxBaseItem> dictionary) {
            if (item == null) { return; }
            string tagDBLink = item.GetTagDBLink(false);
            if (string.IsNullOrEmpty(tagDBLink)) { return; }
            if (!dictionary.ContainsKey(tagDBLink)) {
                dictionary.Add(tagDBLink,item);
            }
        }

        /// <summary>
        /// True once at least one scope has been parsed.
        /// </summary>
        public bool CanUseJDEItems() {
            lock(_lock) { 
            return JDEScopeList != null && JDEScopeList.Count > 0;
            }
        }

        /// <summary>
        /// The state array is [parameter, ascending, fire event]. With the event requested, sorting
        /// runs on the thread pool and SortingChanged is raised there; otherwise it runs on the
        /// caller's thread without the event.
        /// </summary>
        public void StartSortingItems(SortingParameter sortingParam, bool sortAscending, bool fireSortingChanged) {
            object[] state = { sortingParam, sortAscending, fireSortingChanged };
            if (fireSortingChanged) {
                ThreadPool.QueueUserWorkItem(SortingItems, state);
            }
            else {
                SortingItems(state);
            }
        }

        /// <summary>
        /// A first element that is not a SortingParameter falls back to Name; the second element is
        /// cast to bool. Sorting runs under _lock, so it never overlaps a reload.
        /// </summary>
        private void SortingItems(object state) {
            object[] sortingArgs = state as Object[];
            if ((sortingArgs == null) || (sortingArgs.Length < 2)) { return; }
            bool fireSortingChanged = true;
            if ((sortingArgs.Length >= 2) && (sortingArgs[2] is bool)) {
                fireSortingChanged = (bool)sortingArgs[2];
            }
            lock (_lock) {
                if (JDEScopeList == null) { return; }
                SortingParameter newParam = sortingArgs[0] is SortingParameter ? (SortingParameter)sortingArgs[0] : SortingParameter.Name;
                var newDir = (bool) sortingArgs[1];
                foreach (StxScopeItem scopeItem in JDEScopeList) {
                    scopeItem.SetSorter(newParam, newDir);
                    scopeItem.Sort(true);
                }
                if (fireSortingChanged) {
                    EventHandler<System.EventArgs> sortEvent = SortingChanged;
                    if (sortEvent != null) {
                        sortEvent(this, new System.EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// The path must start with the namespace. Only the first scope whose name prefixes the
        /// path is tried, and one separator character after the name is dropped: name "Prj" and
        /// path "Prj.Motor" give "Motor". A path equal to the scope name returns null.
        /// </summary>
        public IStxBaseItem FindItemByPath(string itemPath) {
            if (string.IsNullOrWhiteSpace(itemPath)) { return null; }
            if (!itemPath.StartsWith(JetSymProjectNamespace)) { return null; }
            foreach (StxScopeItem scope in JDEScopeList.Where(scope => itemPath.StartsWith(scope.Name))) {
                string restPath = itemPath.Length > scope.Name.Length ? itemPath.Substring(scope.Name.Length+1) : string.Empty;
                return string.IsNullOrWhiteSpace(restPath) ? null : scope.FindItem(restPath);
            }
            return null;
        }

        /// <summary>
        /// Reads just the Project namespace without loading the file; it returns null for an empty
        /// path, a missing file or no matching Project element.
        /// </summary>
        public static string GetNamespaceFromFile(string filePath) {
            if (string.IsNullOrEmpty(filePath)) { return null; }
            if (!File.Exists(filePath)) { return null; }
            using (FileStream fRead = File.OpenRead(filePath)) {
                using (XmlReader xmlReader = XmlReader.Create(fRead)) {
                    return ParseForNameSpaceOnly(xmlReader);
                }
            }
        }

        /// <summary>
        /// Stops at the first non-empty Project element at depth 1 and closes the reader before
        /// returning its namespace.
        /// </summary>
        private static string ParseForNameSpaceOnly(XmlReader reader) {
            if (reader == null) { return null; }
            while (!reader.EOF) { 
                if (reader.IsStartElement() && (reader.Name == "Project") && !reader.IsEmptyElement && (reader.Depth == 1)) {
                    string nameSpace = reader.GetAttribute("Namespace");
                    reader.Close();
                    return nameSpace;
                }
                reader.Read();
            }
            return null;
        }
    }
}
