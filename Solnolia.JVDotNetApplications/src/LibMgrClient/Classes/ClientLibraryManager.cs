/*
 * Connects a library manager view to the shared LibraryManager.Instance and to the application
 * settings. The constructor builds a LibMgrViewState from Settings.Default and subscribes to
 * settings saves and to the manager's copy requests. Assigning LibraryClientView then creates the
 * clipboard and drag-and-drop handlers over that state. Component XML is fetched from the COM
 * callback sink as BSTRs and turned into new controls through a configuration dialog, while
 * library edits go to the singleton with a fresh context each time. Dispose saves the state,
 * releases the handlers and detaches both event subscriptions.
 */
using System.Windows.Forms;
using System.Diagnostics;
using Solnolia.Common.JetViewSystem.Library.DataClasses;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Common.COM;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Jvs;
using Solnolia.JVDotNetApplications.Properties;
using Solnolia.Controls.GuiThread;
using Solnolia.Controls.Dialogs.Library;
using Solnolia.Controls.Utilities.Library;
using Solnolia.JVDotNetApplications.LibMgrClient.Commands;
using Solnolia.Common.Components.Keywords;

namespace Solnolia.JVDotNetApplications.LibMgrClient.Classes
{
    [ComVisible(false)]
    internal sealed class ClientLibraryManager : IDisposable
    {
        private LibraryClientView _libraryClientView;
        /// <summary>
        /// Lock object taken only by Dispose.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Placeholder that is kept as the first entry of the in-memory search list. It is stripped
        /// before the list is written to settings and added again on every read, so it appears
        /// once.
        /// </summary>
        internal const string EmptyKeywordsText = "empty";

        private bool Disposed { get; set; }

        public LibraryClientView LibraryClientView
        {
            get { return _libraryClientView; }
            // The handlers are built over the current ClientState, which the constructor has
            // already created. Assigning null keeps whatever handlers already exist.
            internal set
            {
                _libraryClientView = value;
                if (_libraryClientView != null)
                {
                    ClipboardHandler = new ClipboardHandler(ClientState);
                    DnDHandler = new DragNDropHandler(ClientState);
                }
            }
        }

        internal JvsContext CreateContext()
        {
            return ClientState.CreateContext();
        }

        internal IJVSCallbackSink ComSink { get; set; }

        internal LibMgrViewState ClientState { get; private set; }

        internal ClipboardHandler ClipboardHandler { get; private set; }

        internal DragNDropHandler DnDHandler { get; private set; }

        internal static KeywordSet TreeViewKeywordSet
        {
            get { return LibraryManager.Instance.LibraryMgrObserver; }
        }

        public ClientLibraryManager()
        {
            // ComSink is taken from GuiThread before any COM call can use it. Dispose clears it
            // again, after which GetJvsComponentXml returns null.
            ComSink = GuiThread.JVSCallbackSink;
            CreateAndLoadClientState();
            // Subscribing here means every settings save reloads ClientState from
            // Settings.Default; Dispose detaches these handlers.
            Settings.Default.SettingsSaving += DefaultOnSettingsSaving;
            LibraryManager.Instance.OnLibraryManagerRequestCopyAction += OnLibraryManagerRequestCopyAction;
        }

        /// <summary>
        /// Reloads ClientState from Settings.Default while holding a lock on the current used
        /// state, and does nothing when there is no used state. Because SaveClientState calls
        /// Settings.Default.Save, which raises SettingsSaving, this also runs on this class's own
        /// saves and re-reads the values just written.
        /// </summary>
        private void DefaultOnSettingsSaving(object sender, System.ComponentModel.CancelEventArgs cancelEventArgs)
        {
            if (ClientState.ActualUsedState != null)
            {
                lock (ClientState.ActualUsedState)
                {
                    GetConfiguration();
                }
            }
        }
      
        /// <summary>
        /// A new state object is created before it is filled, so GetConfiguration never runs
        /// against a null ClientState during construction.
        /// </summary>
        private void CreateAndLoadClientState()
        {
            ClientState = new LibMgrViewState();
            GetConfiguration();
        }

        /// <summary>
        /// Copies the stored settings into ClientState: author, company, the auto-open flag, the
        /// search history, each shortcut key, the preview size and finally the last used state. It
        /// runs at construction and again on every settings save.
        /// </summary>
        private void GetConfiguration()
        {
            ClientState.Author = Settings.Default.Author;
            ClientState.Company = Settings.Default.Company;
            ClientState.OpenControlConfigAutomatically = Settings.Default.OpenControlConfigAutomatically;

            ReadSearchForComboBoxItems();

            ClientState.ControlConfigurationKey = Settings.Default.ControlConfigurationKey;
            // Every shortcut follows this same pattern: a stored value that is null or rejected by
            // TestForValidShortcut is replaced by a default JVShortcut, so ClientState never holds
            // a null shortcut.
            if (ClientState.ControlConfigurationKey == null || !TestForValidShortcut(ClientState.ControlConfigurationKey))
            {
                ClientState.ControlConfigurationKey = new JVShortcut();
            }

            ClientState.DeleteKey = Settings.Default.DeleteKey;
            if (ClientState.DeleteKey == null || !TestForValidShortcut(ClientState.DeleteKey))
            {
                ClientState.DeleteKey = new JVShortcut();
            }

            ClientState.ViewSelectionKey = Settings.Default.ViewSelectionKey;
            if (ClientState.ViewSelectionKey == null || !TestForValidShortcut(ClientState.ViewSelectionKey))
            {
                ClientState.ViewSelectionKey = new JVShortcut();
            }

            ClientState.CreateNewDirectoryKey = Settings.Default.CreateNewDirectoryKey;
            if (ClientState.CreateNewDirectoryKey == null || !TestForValidShortcut(ClientState.CreateNewDirectoryKey))
            {
                ClientState.CreateNewDirectoryKey = new JVShortcut();
            }

            ClientState.CreateNewLibraryKey = Settings.Default.CreateNewLibraryKey;
            if (ClientState.CreateNewLibraryKey == null || !TestForValidShortcut(ClientState.CreateNewLibraryKey))
            {
                ClientState.CreateNewLibraryKey = new JVShortcut();
            }

            ClientState.CreateNewStdLibraryKey = Settings.Default.CreateNewStdLibraryKey;
            if (ClientState.CreateNewStdLibraryKey == null || !TestForValidShortcut(ClientState.CreateNewStdLibraryKey))
            {
                ClientState.CreateNewStdLibraryKey = new JVShortcut();
            }

            ClientState.ExportLibraryKey = Settings.Default.ExportLibraryKey;
            if (ClientState.ExportLibraryKey == null || !TestForValidShortcut(ClientState.ExportLibraryKey))
            {
                ClientState.ExportLibraryKey = new JVShortcut();
            }

            ClientState.ImportLibraryKey = Settings.Default.ImportLibraryKey;
            if (ClientState.ImportLibraryKey == null || !TestForValidShortcut(ClientState.ImportLibraryKey))
            {
                ClientState.ImportLibraryKey = new JVShortcut();
            }

            ClientState.ExportToNewLibKey = Settings.Default.ExportToNewLibKey;
            if (ClientState.ExportToNewLibKey == null || !TestForValidShortcut(ClientState.ExportToNewLibKey))
            {
                ClientState.ExportToNewLibKey = new JVShortcut();
            }

            ClientState.PreviewSizeSelection = Settings.Default.LibSelectionType;

            ClientState.SetActualState(Settings.Default.LastClientState);
        }

        /// <summary>
        /// Rebuilds the in-memory search list from settings, with the placeholder first and at most
        /// SearchForComboBoxItemsCounter stored entries after it. Example: with counter 3 and
        /// stored ["a","empty","b","c","d"], "empty" is removed from the stored collection itself,
        /// leaving ["a","b","c","d"], and the list becomes ["empty","a","b","c"].
        /// </summary>
        private void ReadSearchForComboBoxItems()
        {
            ClientState.SearchForComboBoxItemsCounter = Settings.Default.SearchForComboBoxItemsCounter;
            // An existing list is cleared in place rather than replaced.
            if (ClientState.SearchForComboBoxItems == null)
            {
                ClientState.SearchForComboBoxItems = new List<string>();
            }
            else
            {
                ClientState.SearchForComboBoxItems.Clear();
            }
            StringCollection items = Settings.Default.SearchForComboBoxItems;
            if (items == null)
            {
                // A missing stored list is replaced by an empty one so later writes find a
                // collection; in memory only the placeholder is added.
                Settings.Default.SearchForComboBoxItems = new SerializableStringList();
                ClientState.SearchForComboBoxItems.Add(EmptyKeywordsText);
            }
            else
            {
                if (items.Count < 1)
                {
                    ClientState.SearchForComboBoxItems.Add(EmptyKeywordsText);
                }
                else
                {
                    // IndexOf finds only the first match, so only one stored placeholder is
                    // removed.
                    int index = items.IndexOf(EmptyKeywordsText);
                    if (index >= 0)
                    {
                        items.RemoveAt(index);
                    }
                    ClientState.SearchForComboBoxItems.Add(EmptyKeywordsText);
                    // A counter of zero or less copies nothing, leaving only the placeholder; the
                    // break stops the loop when fewer items are stored than the counter allows.
                    for (int i = 0; i < ClientState.SearchForComboBoxItemsCounter; i++)
                    {
                        if (i >= items.Count)
                        {
                            break;
                        }

                        ClientState.SearchForComboBoxItems.Add(items[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the search list and the current used state into settings, then saves. While
        /// ActualUsedState is set, Save raises SettingsSaving, and GetConfiguration then re-reads
        /// everything, which also puts back the placeholder that WriteSearchForComboBoxItems
        /// removed.
        /// </summary>
        public void SaveClientState()
        {
            WriteSearchForComboBoxItems();
            Settings.Default.LastClientState = ClientState.ActualUsedState;
            Settings.Default.Save();
        }

        /// <summary>
        /// Removes the first placeholder from the in-memory list, then clears and refills the
        /// stored collection from that list. Example: ["empty","a","b"] is stored as ["a","b"]. The
        /// in-memory list is modified as well, not just copied.
        /// </summary>
        private void WriteSearchForComboBoxItems()
        {
            int index = ClientState.SearchForComboBoxItems.IndexOf(EmptyKeywordsText);
            if (index >= 0)
            {
                ClientState.SearchForComboBoxItems.RemoveAt(index);
            }
            if (Settings.Default.SearchForComboBoxItems == null)
            {
                Settings.Default.SearchForComboBoxItems = new SerializableStringList();
            }
            SerializableStringList items = Settings.Default.SearchForComboBoxItems;
            items.Clear();
            foreach(string message in ClientState.SearchForComboBoxItems)
            {
                items.Add(message);
            }
            Settings.Default.SearchForComboBoxItems = items;
        }

        /// <summary>
        /// Checks a shortcut by assigning its keys to a hidden menu item.
        /// ToolStripMenuItem.ShortcutKeys throws InvalidEnumArgumentException for key combinations
        /// it rejects, and that exception is turned into false; any other exception type escapes to
        /// the caller.
        /// </summary>
        private bool TestForValidShortcut(JVShortcut shortcut)
        {
            try
            {
                TestItem.ShortcutKeys = shortcut.GetKeys();
                return true;
            }
            catch (System.ComponentModel.InvalidEnumArgumentException exc)
            {
                Console.WriteLine(exc.ToString());
                return false;
            }
        }

        #region IDisposable - Impl
        internal static readonly TraceSource Tracer = new TraceSource("LibraryClient");
        /// <summary>
        /// Static and shared by all instances; it is used only as the target of the shortcut check
        /// and is never shown.
        /// </summary>
        static readonly ToolStripMenuItem TestItem = new ToolStripMenuItem();

        /// <summary>
        /// Saving happens before ClientState is cleared, because SaveClientState reads it. The
        /// SettingsSaving handler is still attached at that point, so the reload runs during this
        /// save. A second call skips the save and the handler disposal because those references are
        /// already null, and removing the event handlers again has no effect.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                if (!Disposed)
                {
                    Disposed = true;
                }
                if (ClientState != null)
                {
                    SaveClientState();
                    ClientState = null;
                }
                if (ClipboardHandler != null)
                {
                    ClipboardHandler.Dispose();
                    ClipboardHandler = null;
                }
                if (DnDHandler != null)
                {
                    DnDHandler.Dispose();
                    DnDHandler = null;
                }
                Settings.Default.SettingsSaving -= DefaultOnSettingsSaving;
                LibraryManager.Instance.OnLibraryManagerRequestCopyAction -= OnLibraryManagerRequestCopyAction;
                _libraryClientView = null;
                ComSink = null;
            }
        }
        #endregion

        /// <summary>
        /// Sends the drag-and-drop text to the COM sink as a BSTR and receives the component XML as
        /// another BSTR, which is copied and then freed. The image is encoded as PNG bytes and both
        /// are passed to CreateNewControl. Any exception, including one from a null ComSink or
        /// image, is traced and swallowed, so the caller gets no result either way.
        /// </summary>
        public void CreateControl(string dragDropStream, Image image, JVLibComposite parent, Control parentControl)
        {
            try
            {
                IntPtr stream = ComSink.getComponentStream(Marshal.StringToBSTR(dragDropStream));
                if (stream.Equals(IntPtr.Zero))
                {
                    throw new ApplicationException("Cannot receive ComponentStream Pointer!");
                }
                // The BSTR has to be copied into a managed string before FreeBSTR releases it.
                string xml = Marshal.PtrToStringBSTR(stream);
                Marshal.FreeBSTR(stream);

                byte[] imageData;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                    imageData = memoryStream.ToArray();
                }

                CreateNewControl(parent, xml, imageData, parentControl);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Returns silently for a null parent, blank component data, a demo-version rejection or a
        /// component in a read-only library; a component whose Library is null still goes on to the
        /// dialog. On OK the component is moved to the parent chosen in the dialog and the library
        /// is saved; on any other dialog result nothing more is done here.
        /// </summary>
        private void CreateNewControl(JVLibComposite parent, string componentData, byte[] imageData, Control parentControl)
        {
            if (parent == null)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(componentData))
            {
                return;
            }

            try
            {
                if (!ClientState.AllowDemoVersionCreation(parent, componentData))
                {
                    return;
                }

                JVLibControl component = LibraryManager.Instance.CreateNewControl(CreateContext(), parent, componentData, imageData, parentControl);
                if (component.Library != null && component.Library.IsReadOnly)
                {
                    return;
                }

                JvLibControlConfiguration dlg = new JvLibControlConfiguration()
                                                {
                                                    LibMgrViewState = ClientState,
                                                    Component = component,
                                                    IsAddNewObjectToLibrary = true
                                                };
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    component.Parent = dlg.NewParent;
                    LibraryManager.Instance.AddControlAndSaveLibrary(dlg.NewParent, componentData, imageData, parentControl, component);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
        }

        /// <summary>
        /// Returns null when the sink or the stream is missing, an empty string when any step fails
        /// (the exception is traced), and the component XML otherwise. The stream is read as UTF-16
        /// (Encoding.Unicode). Disposing the StreamReader also closes the caller's MemoryStream.
        /// </summary>
        internal string GetJvsComponentXml(MemoryStream dragDropStream)
        {
            if (ComSink == null || dragDropStream == null)
            {
                return null;
            }

            // Both pointers start as Zero so that the finally block frees only what was actually
            // allocated, whether or not an exception occurred.
            IntPtr dragDropBstr = IntPtr.Zero;
            IntPtr componentBstr = IntPtr.Zero;
            StringBuilder retString = null;

            try
            {
                using (StreamReader reader = new StreamReader(dragDropStream, Encoding.Unicode))
                {
                    dragDropBstr = Marshal.StringToBSTR(reader.ReadToEnd());
                    if (dragDropBstr.Equals(IntPtr.Zero))
                    {
                        throw new ApplicationException("Cannot pin DragDropXMLString for Marshaling!");
                    }
                    componentBstr = ComSink.getComponentStream(dragDropBstr);
                    if (componentBstr.Equals(IntPtr.Zero))
                    {
                        throw new ApplicationException("Cannot recieve ComponentStream Pointer!");
                    }
                    // The XML is copied into managed memory here because the finally block frees
                    // componentBstr.
                    retString = new StringBuilder(Marshal.PtrToStringBSTR(componentBstr));
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.ToString());
            }
            finally
            {
                if (!componentBstr.Equals(IntPtr.Zero))
                {
                    Marshal.FreeBSTR(componentBstr);
                }
                if (!dragDropBstr.Equals(IntPtr.Zero))
                {
                    Marshal.FreeBSTR(dragDropBstr);
                }
            }

            if (retString != null)
            {
                return retString.ToString();
            }
            // Example: if getComponentStream returns Zero, the thrown exception is traced,
            // retString stays null, and the method returns "" rather than the null used for
            // missing inputs.
            return string.Empty;
        }

        public void CreateNewLibraryWithClones(string newLibraryName, List<JVLibComponent> componentsToClone, Control parentControl)
        {
            LibraryManager.Instance.CreateNewLibrary(newLibraryName, CreateContext(), parentControl, componentsToClone);
        }

        /// <summary>
        /// Same manager call as CreateNewLibraryWithClones, but with no components to clone.
        /// </summary>
        public bool CreateNewLibrary(string newLibrayName, Control parentControl)
        {
            return LibraryManager.Instance.CreateNewLibrary(newLibrayName, CreateContext(), parentControl, null);
        }

        /// <summary>
        /// Does nothing while the view is missing, its handle is not yet created, or composite is
        /// null. Otherwise it evaluates the keyword set for the search view's current keyword over
        /// the composite, records the composite and keyword in the used state, and saves the
        /// settings. Every call therefore writes the settings.
        /// </summary>
        public void CreateImageViewSelection(JVLibComposite composite)
        {
            if (_libraryClientView == null || !_libraryClientView.IsHandleCreated)
            {
                return;
            }

            if(composite == null)
            {
                return;
            }
            
            string keyword = _libraryClientView.SearchView.Keyword;

            new CmdEvaluateKeywordSet
            {
                LibraryManager = this,
                Root = composite,
                KeywordSet = LibraryManager.Instance.GetKeywordSet(keyword)
            }.Execute();

            ClientState.ActualUsedState.SetTreeComponent(composite);
            ClientState.ActualUsedState.Keyword = keyword;
            SaveClientState();
        }

        public bool Copy(JVLibComposite newParent, List<JVLibComponent> components)
        {
            return LibraryManager.Instance.Copy(newParent, components);
        }

        public bool Move(JVLibComposite newParent, List<JVLibComponent> components)
        {
            return LibraryManager.Instance.Move(newParent, components);
        }

        public void ChangeComponentName(JVLibComponent component, string newName)
        {
            LibraryManager.Instance.ChangeComponentName(CreateContext(), component, newName);
        }

        /// <summary>
        /// The path is split on each character of PathDelimiter, so every character in it acts as a
        /// separator. Example: with delimiter "/", "A/B/C" becomes ["A","B","C"].
        /// </summary>
        public void FindComponent<TType>(string fullPathName, Action<TType> resultAction, TimeSpan maxWait) where TType : JVLibComponent
        {
            LibraryManager.FindComponent(fullPathName.Split(ClientState.ActualUsedState.PathDelimiter.ToCharArray()), resultAction, maxWait);
        }

        /// <summary>
        /// A null list returns false without calling the manager; any other list is removed with a
        /// fresh context.
        /// </summary>
        public bool Remove(List<JVLibComponent> components)
        {
            if(components == null)
            {
                return false;
            }
            return LibraryManager.Instance.Remove(CreateContext(), components);
        }

        /// <summary>
        /// Returns -1 for a null library; otherwise the manager supplies the index.
        /// </summary>
        public static int GetLibraryIndex(Library library)
        {
            if(library == null)
            {
                return -1;
            }
            return LibraryManager.Instance.GetLibraryIndex(library);
        }

        /// <summary>
        /// Shows the copy dialog owned by the view. Only when the user confirms with OK does it set
        /// CanceledByUser to false and copy the chosen action into the event arguments; otherwise
        /// the arguments are left as they arrived. The using block disposes the dialog in both
        /// cases.
        /// </summary>
        private void OnLibraryManagerRequestCopyAction(object sender, LibraryManager.LibraryManagerRequestCopyActionEventArgs e)
        {
            using (DlgCopy copyDialog = new DlgCopy())
            {
                copyDialog.Target = e.LibComposite;
                copyDialog.Component = e.LibComponent;

                if (copyDialog.ShowDialog(_libraryClientView) != DialogResult.OK)
                    return;

                e.CanceledByUser = false;
                e.CopyAction = copyDialog.Result;
            }
        }
    }
}
