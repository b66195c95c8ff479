using Solnolia.Controls.GuiThread;

namespace Solnolia.Controls.Utilities.Library
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Common.Contracts.Environment;
    using Common.DataTypes.JetViewSystem;
    using Common.DataTypes.Jvs;
    using Common.JetViewSystem.Library.DataClasses;
    using Common.JetViewSystem.Library.LibraryManager;
    using Common.JetViewSystem.Library.Xml;
    using ViewClasses;

    /// <summary>
    /// State for browser controls of Solnolia.Controls.* (browser controls derive from JVLibViewBase)
    /// Will store standard view and shortcut configuration and provide methods to change those settings and fire related events.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public sealed class LibMgrViewState
    {
        /// <summary>
        /// Fires, when the client state changes.
        /// </summary>
        public event Action<LibMgrViewState> ActualStateChanged;

        /// <summary>
        /// Fires, when the JetViewSystem license status of the browser changes.
        /// </summary>
        public event Action<LibMgrViewState> JVSLicenceChanged;

        /// <summary>
        /// The State, which is actually used by the library manager
        /// </summary>
        private JvClientState _actState = null;

        /// <summary>
        /// Guards only _isDemoVersion; the active state and the search history are not locked by
        /// it.
        /// </summary>
        private readonly object _syncObj = new object();

        /// <summary>
        /// Starts in demo mode, so saving and copying stay limited until DemoVersion is set to
        /// false.
        /// </summary>
        private bool _isDemoVersion = true;

        /// <summary>
        /// Only cut, copy and paste get default shortcuts; every other shortcut property stays null
        /// until assigned.
        /// </summary>
        public LibMgrViewState()
        {
            PasteKey = new JVShortcut(Keys.Control | Keys.V);
            CopyKey = new JVShortcut(Keys.Control | Keys.C);
            CutKey = new JVShortcut(Keys.Control | Keys.X);

            // Upper bound on search history entries, kept by AddSearchForKeyword.
            SearchForComboBoxItemsCounter = 10;

            Company = string.Empty;
            Author = string.Empty;

            SearchForComboBoxItems = new List<string>();
        }

        public string Author { get; set; }

        public string Company { get; set; }

        public bool OpenControlConfigAutomatically { get; set; }

        public ushort SearchForComboBoxItemsCounter { get; set; }

        public List<string> SearchForComboBoxItems { get; set; }

        public int PreviewSizeSelection { get; set; }

        public JVShortcut ControlConfigurationKey { get; set; }

        public JVShortcut DeleteKey { get; set; }

        public JVShortcut ViewSelectionKey { get; set; }

        public JVShortcut CreateNewDirectoryKey { get; set; }

        public JVShortcut CreateNewLibraryKey { get; set; }

        public JVShortcut CreateNewStdLibraryKey { get; set; }

        public JVShortcut ExportLibraryKey { get; set; }

        public JVShortcut ImportLibraryKey { get; set; }

        public JVShortcut ExportToNewLibKey { get; set; }

        public JVShortcut CutKey { get; set; }

        public JVShortcut CopyKey { get; set; }

        public JVShortcut PasteKey { get; set; }

        /// <summary>
        /// The State, which is actually used by the library manager
        /// </summary>
        public JvClientState ActualUsedState
        {
            // Returns null until SetActualState has been called; callers such as CreateContext
            // dereference the result.
            get
            {
                JvClientState state;

                if (_actState != null)
                {
                    // The lock is taken on the state object itself, only around reading the field,
                    // so it does not stop a concurrent SetActualState.
                    lock (_actState)
                    {
                        state = _actState;
                    }
                }
                else
                {
                    return null;
                }

                return state;
            }
        }

        public bool DemoVersion
        {
            get { lock (_syncObj) { return _isDemoVersion; } }
            set
            {
                // The event fires while _syncObj is held, so handlers run inside the lock and
                // should not wait on another thread that reads DemoVersion.
                lock (_syncObj)
                {
                    // Fires only on a real change; setting the same value again raises nothing.
                    if (_isDemoVersion != value)
                    {
                        _isDemoVersion = value;
                        FireJVSLicenceChanged();
                    }
                }
            }
        }

        public void FireJVSLicenceChanged()
        {
            // Copies the delegate first so that a handler unsubscribing between the null check and
            // the call cannot cause a null reference.
            var licenceChanged = JVSLicenceChanged;
            licenceChanged?.Invoke(this);
        }

        public void SetActualState(JvClientState newState)
        {
            // A null argument installs a fresh default state, so ActualUsedState is never null
            // after this call.
            _actState = newState ?? new JvClientState();

            // Makes sure SortingOrder is never null for listeners of ActualStateChanged.
            if (_actState.SortingOrder == null)
            {
                _actState.SortingOrder = new JVSortingOrder();
            }

            if (ActualStateChanged != null)
            {
                ActualStateChanged(this);
            }
        }

        /// <summary>
        /// Returns false only for null, empty or whitespace input; an existing keyword returns true
        /// and is left in place, so no duplicates are added.
        /// </summary>
        public bool AddSearchForKeyword(string keyword)
        {
            if (string.IsNullOrWhiteSpace(keyword))
            {
                return false;
            }

            int indexOf = SearchForComboBoxItems.IndexOf(keyword);
            if (indexOf >= 0)
            {
                return true;
            }

            // Trims from the end down to SearchForComboBoxItemsCounter entries, before inserting.
            // With a limit of 10 and 12 items, indexes 11 and 10 are removed, and the insert
            // brings the count back to 11.
            for (int i = SearchForComboBoxItems.Count - 1; i >= SearchForComboBoxItemsCounter; i--)
            {
                SearchForComboBoxItems.RemoveAt(i);
            }
               
            // Inserts at index 1, not 0, so the first entry (the "empty" placeholder) keeps its
            // place; an empty list takes the keyword at index 0.
            SearchForComboBoxItems.Insert(Math.Min(1, SearchForComboBoxItems.Count), keyword);

            return true;
        }

        /// <summary>
        /// Called by libr clients to ask for permission to create another components. This way, the demo mode can be controlled.
        /// </summary>
        /// <param name="parent">The future parent of the component to be created.</param>
        /// <param name="componentDataStr">The component to be created (xml parsable!)</param>
        /// <returns></returns>
        public bool AllowDemoVersionCreation(JVLibComponent parent, string componentDataStr)
        {
            // Without demo mode every creation is allowed, and the parent and the data are not
            // inspected.
            if (DemoVersion == false)
            {
                return true;
            }

            // In demo mode, objects may only be stored in the default library, compared by library
            // name.
            if (LibraryManager.Instance.DefaultLibrary.Name.Equals(parent.Library.Name) == false)
            {
                // Shows the message through the GUI thread and waits for it before returning
                // false.
                GuiThread.GuiThread.Instance.WaitForExecuteRequest<string>(ShowDemoMessageBox(),
                    "It is not allowed to save objects in another library then " +
                    LibraryManager.Instance.DefaultLibrary.Name);
                return false;
            }

            // Passes maxSaves as the counting limit to both counts, so counting can stop once the
            // limit is reached.
            int maxSaves = JVEnvironment.MaxNumberOfObjectsInDemoMode;
            int newComponentCount = JvsDataXmlParser.CountJvsObjects(componentDataStr, maxSaves, delayAccessedString: true);
            // Rejects when the new data alone, or the new data plus the parent's existing objects,
            // reaches maxSaves. With a maximum of 20, 5 existing and 15 new are rejected.
            if (maxSaves <= newComponentCount || maxSaves <= parent.CountJvsObjects(maxSaves) + newComponentCount)
            {
                GuiThread.GuiThread.Instance.WaitForExecuteRequest<string>(ShowDemoMessageBox(), "Maximum savable objects reached!");
                return false;
            }
            return true;
        }

        private static Action<string> ShowDemoMessageBox()
        {
            // The message box is built as a delegate so that it runs on the GUI thread.
            return msg => MessageBox.Show("This software runs in demo mode." + Environment.NewLine +
                    msg,
                    "Information!", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        /// <summary>
        /// Called by libr clients to ask for permission to copy another components. This way, the demo mode can be controlled.
        /// </summary>
        /// <param name="newParent">The future parent of the component(s) to be copied.</param>
        /// <returns>True if apropriate which means within the limits of the demo mode.</returns>
        public bool AllowDemoVersionCopy(JVLibComposite newParent, IList<JVLibComponent> componentsToCopy)
        {
            if (DemoVersion == false)
            {
                return true;
            }

            if (LibraryManager.Instance.DefaultLibrary.Name.Equals(newParent.Library.Name) == false)
            {
                GuiThread.GuiThread.Instance.WaitForExecuteRequest<string>(ShowDemoMessageBox(),
                    "It is not allowed to save objects in another library then " +
                    LibraryManager.Instance.DefaultLibrary.Name);
                return false;
            }

            int maxSaves = JVEnvironment.MaxNumberOfObjectsInDemoMode;
            int newComponentCount = 0;
                
            // Null entries are skipped. An entry that descends from an earlier entry is not
            // counted again, because it is already included in that ancestor's count.
            for (int i = 0; i < componentsToCopy.Count; ++i)
            {
                if (componentsToCopy[i] != null)
                {
                    bool hasParent = false;
                    for (int j = 0; j < i; ++j)
                    {
                        if (componentsToCopy[i].IsDescendantOfComponent(componentsToCopy[j] as JVLibComposite))
                        {
                            hasParent = true;
                            break;
                        }
                    }

                    if (hasParent == false)
                    {
                        newComponentCount += componentsToCopy[i].CountJvsObjects(maxSaves);
                        // Stops early once the running total exceeds the limit. Unlike creation,
                        // this check uses <, so reaching exactly maxSaves is still allowed.
                        if (maxSaves < newComponentCount)
                        {
                            GuiThread.GuiThread.Instance.WaitForExecuteRequest<string>(ShowDemoMessageBox(),
                                "Maximum savable objects reached!");
                            return false;
                        }
                    }
                }
            }

            // Adds the target parent's existing objects last. For example, 8 copied plus 12
            // existing gives 20, which passes when the maximum is 20.
            newComponentCount += newParent.CountJvsObjects(maxSaves);
            if (maxSaves < newComponentCount)
            {
                GuiThread.GuiThread.Instance.WaitForExecuteRequest<string>(ShowDemoMessageBox(),
                    "Maximum savable objects reached!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs SetActualState to have run first, since ActualUsedState is null before that.
        /// </summary>
        public JvsContext CreateContext()
        {
            JvsContext context = new JvsContext
            {
                Author = Author,
                Company = Company,
                PathSeparator = ActualUsedState.PathDelimiter
            };
            return context;
        }
    }
}
