using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using NormeTra.UaBase;
using NormeTra.UaClient;
using Solnolia.JVWorkspaceModel.Hardware;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Solnolia.Controls.Properties;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.ViewModels
{
    /// <summary>
    /// a ViewModel to select an OPC UA connection or for editing an OPC UA connection
    /// </summary>
    public class SelectOpcUaServerViewModel : ViewModelBase
    {
        #region private variables
        /// <summary>
        /// if an item is set, we are in edit mode, otherwise in new-mode
        /// </summary>
        readonly JVOpcUaEndpointItem m_selectedItem;
        /// <summary>
        /// the current discovery url
        /// </summary>
        string m_discoveryUrl;
        /// <summary>
        /// the current selected node
        /// </summary>
        TreeNode m_CurrentNode;
        /// <summary>
        /// the current try connect command
        /// </summary>
        readonly RelayCommand m_tryConnectCommand;
        /// <summary>
        /// lock for some internal actions
        /// </summary>
        bool m_isInEvent;
        #endregion

        #region events
        /// <summary>
        /// event triggered to show or hide the wait cursor
        /// </summary>
        public event Action<bool> ShowWaitCursor;
        /// <summary>
        /// Raises ShowWaitCursor only when a handler is attached; with no subscriber, setting it
        /// does nothing.
        /// </summary>
        bool WaitCursor
        {
            set
            {
                if (ShowWaitCursor != null)
                    ShowWaitCursor(value);
            }
        }
        /// <summary>
        /// event triggered if we want to use the OPC UA configuration selection
        /// </summary>
        public event Action<string, EndpointDescription> RequestOk;
        #endregion

        #region constructors
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="selectedItem">optional selected item for editing</param>
        /// <param name="listExistingItems">reference list of item project names if a new item is created - needed to get a new ScopeName</param>
        public SelectOpcUaServerViewModel(JVOpcUaEndpointItem selectedItem, List<JVOpcUaEndpointItem> listExistingItems)
        {
            m_selectedItem = selectedItem;
            IsEditMode = m_selectedItem != null;

            CanConnect = true;
            // The command's CanExecute follows CanConnect, so the button is disabled while a
            // search is running.
            m_tryConnectCommand = new RelayCommand(DoConnect, () => { return CanConnect; });

            DiscoveryUrlHistory = new ObservableCollection<DiscoveryUrlItem>();
            if (Solnolia.Controls.Properties.Settings.Default.OpcUaConnectionHistory != null)
            {
                foreach (var url in Solnolia.Controls.Properties.Settings.Default.OpcUaConnectionHistory)
                {
                    // Skips history entries that contain "DiscoveryUrlItem" in any case, so such
                    // entries are never shown again in the list.
                    if (url.IndexOf("DiscoveryUrlItem", StringComparison.OrdinalIgnoreCase) > -1)
                        continue;
                    // Blank or whitespace-only entries are dropped; AddToDiscoveryUrlHistory
                    // always saves a leading empty entry.
                    if(!string.IsNullOrEmpty(url.Trim()))
                        DiscoveryUrlHistory.Add(new DiscoveryUrlItem() { Name = url });
                }
            }

            // Finds the lowest free default name; for example, with "OPC-UA Connection1" and
            // "OPC-UA Connection2" taken, the result is "OPC-UA Connection3". The name match
            // ignores case.
            int nSuffix = 1;
            if (listExistingItems != null)
            {
                while (true)
                {
                    bool bOk = false;
                    foreach (var a in listExistingItems)
                    {
                        if (a.Name.Equals("OPC-UA Connection" + nSuffix, StringComparison.OrdinalIgnoreCase))
                        {
                            bOk = true;
                            break;
                        }
                    }
                    if (bOk)
                        nSuffix++;
                    else
                        break;
                }
            }
            // In edit mode this default is overwritten below by the item's own scope name.
            ScopeName = "OPC-UA Connection" + nSuffix;

            // Assigning an empty string first makes m_discoveryUrl non-null, so the setter's
            // equality check works from here on.
            DiscoveryUrl = "";
            if (selectedItem != null)
            {
                ScopeName = selectedItem.ScopeName;
                DiscoveryUrl = selectedItem.DiscoveryUrl;

                // In edit mode the URL already in use is added to the history and saved, even
                // before a connect is tried.
                AddToDiscoveryUrlHistory(selectedItem.DiscoveryUrl);

                // Delays the automatic connect by 500 ms so it runs from the dispatcher after
                // construction; by then handlers such as ShowWaitCursor can be attached.
                var t = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(500)
                };
                t.Tick += delegate
                {
                    t.Stop();
                    DoConnect();
                };
                t.Start();
            }
            else
            {
                // In new mode the field is prefilled with the last URL that had a successful
                // discovery.
                if (!string.IsNullOrEmpty(Solnolia.Controls.Properties.Settings.Default.OpcUaLastUsedConnection))
                    DiscoveryUrl = Solnolia.Controls.Properties.Settings.Default.OpcUaLastUsedConnection;
            }

            PreviewKeyUp = new DelegateCommand<KeyEventArgs>(OnPreviewKeyUp);
        }
        #endregion

        #region properties
        /// <summary>
        /// gets/sets the current scope name (displayname under hardware)
        /// </summary>
        public string ScopeName { get; set; }

        /// <summary>
        /// gets if we view the ui for editing (true) or adding new (false)
        /// </summary>
        public bool IsEditMode { get; set; }

        /// <summary>
        /// the last history list
        /// </summary>
        public ObservableCollection<DiscoveryUrlItem> DiscoveryUrlHistory { get; set; }

        /// <summary>
        /// the current discovery url
        /// </summary>
        public string DiscoveryUrl
        {
            get { return m_discoveryUrl; }
            set
            {
                // Values are compared before trimming, so a value that differs only by whitespace
                // is still stored and resets Items.
                if (m_discoveryUrl != null && m_discoveryUrl.Equals(value))
                    return;
                m_discoveryUrl = value;
                if (m_discoveryUrl != null)
                    m_discoveryUrl = m_discoveryUrl.Trim();
                RaisePropertyChanged("DiscoveryUrl");

                // Any change of the URL clears the shown servers and endpoints, because they
                // belong to the old address.
                Items = null;
                RaisePropertyChanged("Items");
            }
        }

        bool m_canConnect = true;
        public bool CanConnect
        {
            get { return m_canConnect; }
            set
            {
                if (m_canConnect == value)
                    return;
                m_canConnect = value;
                RaisePropertyChanged("CanConnect");
            }
        }

        /// <summary>
        /// the first tree layer
        /// </summary>
        public ObservableCollection<TreeNode> Items { get; set; }
        /// <summary>
        /// the selected tree node
        /// </summary>
        public TreeNode CurrentNode
        {
            get { return m_CurrentNode; }
            set
            {
                // Reassigning the same node still raises the event while the current node is null.
                if (m_CurrentNode != null && m_CurrentNode == value)
                    return;
                m_CurrentNode = value;
                RaisePropertyChanged("CurrentNode");
            }
        }

        /// <summary>
        /// the try connect button command
        /// </summary>
        public ICommand TryConnectCommand
        {
            get { return m_tryConnectCommand; }
        }
        #endregion

        #region methods

        /// <summary>
        /// remember this discovery url and save it
        /// </summary>
        private void AddToDiscoveryUrlHistory(string sUrl)
        {
            // Throws when sUrl is null, because Trim is called before the emptiness check.
            if (string.IsNullOrEmpty(sUrl.Trim()) || DiscoveryUrlHistory == null)
                return;
            bool bOk = false;
            foreach (var a in DiscoveryUrlHistory)
            {
                // The duplicate check is ordinal and case-sensitive, so URLs that differ only in
                // case are stored twice.
                if (a.Name.Equals(sUrl))
                {
                    bOk = true;
                    break;
                }
            }
            if (bOk == false)
            {
                DiscoveryUrlHistory.Add(new DiscoveryUrlItem() { Name = sUrl });

                // Rewrites the whole saved list from DiscoveryUrlHistory with an empty first
                // entry, then saves the settings; the constructor skips that empty entry when
                // reading.
                Solnolia.Controls.Properties.Settings.Default.OpcUaConnectionHistory.Clear();
                Solnolia.Controls.Properties.Settings.Default.OpcUaConnectionHistory.Add("");

                foreach (var a in DiscoveryUrlHistory)
                {
                    Solnolia.Controls.Properties.Settings.Default.OpcUaConnectionHistory.Add(a.Name);
                }
                Solnolia.Controls.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// executes the search
        /// </summary>
        public void DoConnect()
        {
            CanConnect = false;
            WaitCursor = true;
            Items = null;
            // With an empty URL the method returns without setting WaitCursor back to false, so
            // the wait cursor stays on.
            if (string.IsNullOrEmpty(DiscoveryUrl))
            {
                RaisePropertyChanged("Items");
                CanConnect = true;
                return;
            }
            AddToDiscoveryUrlHistory(DiscoveryUrl);

            // Runs discovery after 100 ms from the dispatcher, so the disabled button and the wait
            // cursor can render before the blocking network calls.
            var t = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(100)
            };
            t.Tick += delegate
            {
                t.Stop();
                // The URL may have been cleared during the delay; this early return leaves
                // CanConnect false and the wait cursor on.
                if (string.IsNullOrEmpty(DiscoveryUrl))
                    return;

                using (var discovery = new Discovery())
                {
                    try
                    {
                        TreeNode lookFor = null;
                        var newItems = new ObservableCollection<TreeNode>();
                        var servers = discovery.FindServers(DiscoveryUrl);
                        foreach (var a in servers)
                        {
                            if (a == null)
                                continue;
                            var itemServer = new TreeNode(a);
                            newItems.Add(itemServer);

                            // Endpoints are queried at the discovery URL, not at the found
                            // server's own address, so every server node gets the same endpoint
                            // list.
                            var endpoints = discovery.GetEndpoints(DiscoveryUrl);
                            foreach (var b in endpoints)
                            {
                                var itemEndpoint = new TreeNode(DiscoveryUrl, b, itemServer.Id);
                                newItems.Add(itemEndpoint);

                                // Endpoints are matched by their ToString text; the first match
                                // becomes the selection, so the edited item is highlighted again.
                                if (lookFor == null && m_selectedItem != null && m_selectedItem.Endpoint.ToString() == itemEndpoint.EndpointDescription.ToString())
                                    lookFor = itemEndpoint;
                            }
                        }
                        Items = newItems;

                        // Stored only after discovery succeeds; it is saved to disk later,
                        // together with a history change.
                        Solnolia.Controls.Properties.Settings.Default.OpcUaLastUsedConnection = DiscoveryUrl;

                        if (lookFor != null)
                            CurrentNode = lookFor;
                    }
                    catch (StatusException)
                    {
                    }
                    catch (System.Exception)
                    {
                    }

                    // Runs in every case, so the UI is refreshed and the connect button is enabled
                    // again after both success and failure.
                    RaisePropertyChanged("Items");
                    WaitCursor = false;
                    CanConnect = true;
                }
            };
            t.Start();
        }

        /// <summary>
        /// request if we can double click this node and select it
        /// </summary>
        public bool CanDoubleClickNode(TreeNode node)
        {
            return node != null;
        }

        /// <summary>
        /// double click on selected node - if it is an endpoint we have selected it
        /// </summary>
        public void DoubleClickNode(TreeNode node)
        {
            // Only endpoint nodes complete the selection, and only when a scope name is set;
            // server nodes do nothing.
            if (RequestOk != null && node != null && node.IsEndPoint && !string.IsNullOrEmpty(ScopeName))
                RequestOk(ScopeName, node.EndpointDescription);
        }

        /// <summary>
        /// the key preview event on the endpoint list
        /// </summary>
        public ICommand PreviewKeyUp { get; set; }

        void OnPreviewKeyUp(KeyEventArgs obj)
        {
            // Guards against re-entry while the RequestOk handler is running, for example if it
            // raises key events again.
            if (m_isInEvent)
                return;

            m_isInEvent = true;
            if (obj.Key == Key.Return)
            {
                if (RequestOk != null && CurrentNode != null && CurrentNode.IsEndPoint && !string.IsNullOrEmpty(ScopeName))
                {
                    RequestOk(ScopeName, CurrentNode.EndpointDescription);
                }
            }
            m_isInEvent = false;
        }
        #endregion
    }

    /// <summary>
    /// the treenode to present a list option
    /// </summary>
    public class TreeNode
    {
        /// <summary>
        /// a static counter for a unique tree id
        /// </summary>
        static int _nextId = 1;
        /// <summary>
        /// the version independent image base path
        /// </summary>
        const string ImageBaseUri = "pack://application:,,,/JetControls;component/Resources/";

        /// <summary>
        /// displayed name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// individual ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// reference Id of the parent
        /// </summary>
        public int ParentId { get; set; }
        /// <summary>
        /// the server description
        /// </summary>
        public ApplicationDescription ServerDescription { get; set; }
        /// <summary>
        /// the endpoint description
        /// </summary>
        public EndpointDescription EndpointDescription { get; set; }
        /// <summary>
        /// the discovery url - only available in an endpoint node
        /// </summary>
        public string DiscoveryUrl { get; set; }
        /// <summary>
        /// the image item
        /// </summary>
        public ImageSource Icon { get; set; } = null;
        /// <summary>
        /// gets if this is an endpoint
        /// </summary>
        public bool IsEndPoint { get { return EndpointDescription != null; } }

        public TreeNode(string sName, int nParentId)
        {
            // Ids come from a static counter and are never reset, so they stay unique across all
            // dialogs in the process. The counter is not thread-safe.
            Id = _nextId++;
            ParentId = nParentId;
            Name = sName;
            ServerDescription = null;
            EndpointDescription = null;
            Icon = null;
        }

        public TreeNode(ApplicationDescription server)
        {
            Id = _nextId++;
            // A parent id of 0 marks a top-level server node; the counter starts at 1, so no node
            // has id 0.
            ParentId = 0;
            Name = server.ApplicationName.Text;
            ServerDescription = server;
            EndpointDescription = null;

            Icon = new BitmapImage(new Uri(ImageBaseUri + "OpcUaConfig_Server.png", UriKind.RelativeOrAbsolute));
        }

        public TreeNode(string sDiscoveryUrl, EndpointDescription endpoint, int nParentId)
        {
            Id = _nextId++;
            ParentId = nParentId;
            Name = endpoint.ToString();
            ServerDescription = null;
            EndpointDescription = endpoint;
            DiscoveryUrl = sDiscoveryUrl;
            Icon = endpoint.SecurityMode == MessageSecurityMode.None ? new BitmapImage(new Uri(ImageBaseUri + "OpcUaConfig_NoneSecurity.png", UriKind.RelativeOrAbsolute)) : new BitmapImage(new Uri(ImageBaseUri + "OpcUaConfig_WithSecurity.png", UriKind.RelativeOrAbsolute));
        }
    }
}
