/*
 * View model for one tab of the external data reference view, wrapping either a tag database model
 * or an OPC UA model. The constructor copies display data from the model and subscribes to its
 * callbacks for reloads, selection changes, added nodes, saving state and load completion. Making
 * the tab active restores the model's expanded nodes after a short delay and re-raises the node
 * collection and selection. Commands and events expose refresh, offline saving, node clicks and
 * the Return key to the view. A template selector chooses the tab's content template from the
 * model type.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.Hardwaretree.ViewModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using Solnolia.JVWorkspaceModel.Workspace;
using NormeTra.UaClient;
using Action = System.Action;
using DataTemplate = System.Windows.DataTemplate;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels
{
    /// <summary>
    /// DevExpress POCO view model; lambda-based RaisePropertyChanged calls below notify bindings of
    /// values computed from the model or replaced outside their own setters.
    /// </summary>
    [POCOViewModel]
    public class ExternalDataReferenceItem
    {
        /// <summary>
        /// Receives the model's wait-cursor requests, which the constructor forwards here.
        /// </summary>
        public Action<bool> ShowWaitCursor;

        private bool m_isActiveTab = false;
        private readonly BaseDataModel m_dataModel;
        private readonly RelayCommand m_RefreshCommand;
        private readonly RelayCommand m_SaveOfflineCommand;
        /// <summary>
        /// Re-entrancy guard for OnPreviewKeyUp.
        /// </summary>
        private bool m_isInEvent = false;

        public virtual int Id { get; set; }

        public virtual string Name { get; set; }
        public virtual string Namespace { get; set; }

        public virtual string Configuration { get; set; }

        public virtual int IconIndex { get; set; }

        public virtual string HeaderInfo { get; set; }

        public virtual bool IsActiveTab
        {
            get => m_isActiveTab;
            set
            {
                if (m_isActiveTab == value)
                {
                    return;
                }

                m_isActiveTab = value;
                // Header text contains the active flag, so it is rebuilt on every change.
                UpdateHeaderInfo();
                if (m_isActiveTab && Model != null) 
                {
                    // start a timer, that the model is fully loaded before the selection of the active tab is set
                    var t = new System.Windows.Threading.DispatcherTimer
                    {
                        Interval = TimeSpan.FromMilliseconds(50),
                        IsEnabled = true
                    };
                    // Runs once because the timer stops on its first tick, then restores expanded
                    // nodes and re-raises the node collection and the selection for the newly
                    // shown tab.
                    t.Tick += (sender, args) =>
                    {
                        t.Stop();
                        m_dataModel.LoadViewState();
                        if (m_dataModel is TagDbDataModel)
                        {
                            this.RaisePropertyChanged(x => x.TagDbNodes);
                        }
                        else if (m_dataModel is OpcUaDataModel)
                        {
                            this.RaisePropertyChanged(x => x.OpcUaNodes);
                        }

                        this.RaisePropertyChanged(x => x.CurrentDataNode);
                    };
                    t.Start();
                }
            }
        }

        /// <summary>
        /// An OPC UA tab counts as usable when connected or when an offline file is loaded; other
        /// models depend on IsConnected alone.
        /// </summary>
        public virtual bool IsConnectedOrOfflineFileLoaded 
        {
            get
            {
                if (Model is OpcUaDataModel)
                {
                    return IsConnected || (Model as OpcUaDataModel).OfflineFileLoaded;
                }
                return IsConnected;
            }
        }

        public virtual bool IsConnected { set; get; }

        public virtual bool CanSaveOfflineFile
        {
            // Only OPC UA models that are connected and not currently saving can save;
            // OnOpcUaIsSavingOfflineFileChanged re-raises this when saving starts or ends.
            get { return m_dataModel != null && m_dataModel is OpcUaDataModel && !((OpcUaDataModel)m_dataModel).IsSavingOfflineLine && IsConnected; }
        }

        public virtual bool CanRefresh { get; set; }

        public BaseDataModel Model
        {
            get { return m_dataModel; }
        }

        public virtual List<TagDbDataNode> TagDbNodes { set; get; }

        public virtual ObservableCollection<OpcUaDataNode> OpcUaNodes { set; get; }

        public virtual BaseDataNode CurrentDataNode { set; get; }

        public virtual string OpcConnectionInfo { set; get; }

        public virtual string OpcErrorInfo { set; get; }

        public virtual bool ShowOpcError { get; set; }

        public virtual string FilePath { set; get; }

        public virtual string LastChange { set; get; }

        public virtual bool IsOpcLoading { set; get; }

        /// <summary>
        /// Pass-through to the OPC UA model; for other or missing models a set is ignored and the
        /// getter returns false.
        /// </summary>
        public virtual bool AutoRefreshValues
        {
            set
            {
                if (Model != null && Model is OpcUaDataModel)
                {
                    ((OpcUaDataModel)Model).AutoRefreshValues = value;
                }
            }
            get
            {
                return Model != null && Model is OpcUaDataModel && ((OpcUaDataModel)Model).AutoRefreshValues;
            }
        }

        public ExternalDataReferenceItem(BaseDataModel dataModel, bool canRefresh)
        {
            Name = "";
            IconIndex = 0;
            Namespace = "";
            Configuration = "";

            OpcConnectionInfo = "-";
            IsOpcLoading = false;
            FilePath = "";
            LastChange = "";
            // These defaults are assigned before m_dataModel is stored, so this set finds no model
            // and does nothing, and IsActiveTab = false below returns early because the flag is
            // already false.
            AutoRefreshValues = false;
            IsConnected = false;
            CanRefresh = canRefresh;
            PreviewKeyUp = new DelegateCommand<KeyEventArgs>(OnPreviewKeyUp);

            IsActiveTab = false;
            CurrentDataNode = null;

            m_dataModel = dataModel;
            // With no model the constructor ends here, leaving defaults, no selected node, and
            // RefreshCommand and SaveOfflineCommand null.
            if (m_dataModel == null)
            {
                return;
            }

            // The handler reads ShowWaitCursor when invoked, so a subscriber attached after
            // construction still receives the requests.
            m_dataModel.ShowWaitCursor += (show) =>
            {
                if (ShowWaitCursor != null)
                {
                    ShowWaitCursor(show);
                }
            };

            TagDbDataModel tagDbDataModel = m_dataModel as TagDbDataModel;
            if (tagDbDataModel != null)
            {
                Name = m_dataModel.Name;
                IconIndex = m_dataModel.TabIconIndex;
                FilePath = tagDbDataModel.TagDbFile.FullFilePath;
                FileInfo fileInfo = new FileInfo(FilePath);
                // LastChange shows the tag database file's last write time formatted for the
                // current culture.
                LastChange = fileInfo.LastWriteTime.ToString(CultureInfo.CurrentCulture);
                TagDbNodes = tagDbDataModel.TagDBNodes;

                // Only tag database models get RequestReload wired here; OPC UA models report
                // completion through LoadingFinished instead.
                m_dataModel.RequestReload += RequestReload;
                m_dataModel.ChangeSelectedNode += OnChangeSelectedNode;

            }

            OpcUaDataModel opcDataModel = m_dataModel as OpcUaDataModel;
            if (opcDataModel != null)
            {
                Name = opcDataModel.JetOpcEndpointItem.Name;
                // The tab is renamed when the endpoint's ScopeName changes; the initial name comes
                // from the endpoint's Name.
                opcDataModel.JetOpcEndpointItem.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName.Equals("ScopeName"))
                    {
                        Name = ((OpcUaDataModel) m_dataModel).JetOpcEndpointItem.ScopeName;
                        UpdateHeaderInfo();
                    }
                };

                IconIndex = m_dataModel.TabIconIndex;
                OpcConnectionInfo = opcDataModel.ConnectionInfo;
                IsOpcLoading = opcDataModel.IsLoading;

                // NodesAdded appends nodes to OpcUaNodes piece by piece, while LoadingFinished
                // replaces the whole collection.
                opcDataModel.ChangeSelectedNode += OnChangeSelectedNode;
                opcDataModel.NodesAdded += OnNewNodesAdded;
                opcDataModel.IsSavingOfflineFileChanged += OnOpcUaIsSavingOfflineFileChanged;

                // The tab always listens for the finish event, so later reloads update it; if the
                // model is not loading, the finished state is applied now, reported as a success.
                opcDataModel.LoadingFinished += OnOpcUaLoadingFinished;
                if (!opcDataModel.IsLoading)
                {
                    OnOpcUaLoadingFinished(true, "", "", null);
                }
            }

            // Whichever branch ran above, the constructor ends with the model's first root child
            // selected.
            SelectFirstDataNode();
            UpdateHeaderInfo();

            // Refresh is enabled by CanRefresh, seeded from the constructor argument and
            // overwritten with the connection state after each OPC UA load.
            m_RefreshCommand = new RelayCommand(DoRefresh, () => CanRefresh);
            m_SaveOfflineCommand = new RelayCommand(DoSaveOffline, ()=>true);
        }

        private void OnChangeSelectedNode(BaseDataNode selectedNode)
        {
            CurrentDataNode = selectedNode;
        }

        protected void OnNewNodesAdded(List<BaseDataNode> nodes)
        {
            if (OpcUaNodes == null)
            {
                return;
            }

            // Renumbering starts above the highest existing Id: existing Ids 1 and 5 give nMaxId
            // 6, so incoming nodes with Ids 0 and 3 become 6 and 7, while an incoming node at or
            // above nMaxId keeps its Id; an empty collection leaves nMaxId at 1.
            int nMaxId = 1;
            foreach (OpcUaDataNode opcDataNode in OpcUaNodes)
            {
                if (nMaxId <= opcDataNode.Id)
                {
                    nMaxId = opcDataNode.Id + 1;
                }
            }

            foreach (BaseDataNode node in nodes)
            {
                // Nodes that are not OpcUaDataNode are skipped.
                var opcNode = node as OpcUaDataNode;
                if (opcNode != null)
                {
                    try
                    {
                        if (opcNode.Id < nMaxId)
                        {
                            opcNode.Id = nMaxId++;
                        }

                        OpcUaNodes.Add(opcNode);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Applies an OPC UA load result by rebuilding OpcUaNodes from the model, choosing the
        /// selection and refreshing connection-dependent state; a non-empty selectedFullname wins
        /// over selectedNode, and if neither yields a node the first root child is selected.
        /// </summary>
        private void OnOpcUaLoadingFinished(bool succeeded, string sErrorInfo, string selectedFullname, BaseDataNode selectedNode)
        {
            IsOpcLoading = false;
            // Error text is kept only on failure, so a success clears any earlier error.
            OpcErrorInfo = succeeded ? "" : sErrorInfo;
            OpcUaDataModel opcDataModel = m_dataModel as OpcUaDataModel;
            if (opcDataModel == null)
            {
                return;
            }

            OpcUaNodes = new ObservableCollection<OpcUaDataNode>(opcDataModel.OpcUaNodes);
            if (!string.IsNullOrEmpty(selectedFullname))
            {
                selectedNode = opcDataModel.FindNodeByFullname(selectedFullname);
            }

            if (selectedNode != null)
            {
                CurrentDataNode = selectedNode;
            }
            else
            {
                SelectFirstDataNode();
            }

            this.RaisePropertyChanged(x => x.OpcUaNodes);
            // Connected only when a session exists and reports Connected status.
            IsConnected = opcDataModel.OpcSession != null && opcDataModel.OpcSession.ConnectionStatus == ServerConnectionStatus.Connected;

            // Re-raises CanSaveOfflineFile, which depends on the IsConnected value just set.
            OnOpcUaIsSavingOfflineFileChanged(false);

            OpcConnectionInfo = opcDataModel.ConnectionInfo;
            this.RaisePropertyChanged(x => x.OpcConnectionInfo);
            CanRefresh = IsConnected;
            this.RaisePropertyChanged(x => x.CanRefresh);
            this.RaisePropertyChanged(x => x.IsConnectedOrOfflineFileLoaded);

            // Expanded nodes are restored only while connected.
            if (CanRefresh)
            {
                opcDataModel.LoadViewState();
            }
        }

        private void RequestReload()
        {
            // Posted to the main view model's synchronization context, so the reload runs later on
            // that context rather than inside the model's callback.
            MainViewModel.Instance.SynContext.Post(state =>
            {
                {
                    TagDbDataModel tagModel = m_dataModel as TagDbDataModel;
                    if (tagModel != null)
                    {
                        // Passes the current node to the reload, then refreshes the file
                        // timestamp, header and node list and restores expansion.
                        tagModel.DoReload(CurrentDataNode);
                        FileInfo fileInfo = new FileInfo(FilePath);
                        LastChange = fileInfo.LastWriteTime.ToString(CultureInfo.InvariantCulture);
                        UpdateHeaderInfo();
                        TagDbNodes = tagModel.TagDBNodes;
                        this.RaisePropertyChanged(x => x.TagDbNodes);

                        tagModel.LoadViewState();
                    }
                }
            }, null);
        }

        private void SelectFirstDataNode()
        {
            if (m_dataModel == null)
            {
                CurrentDataNode = null;
                return;
            }

            CurrentDataNode = m_dataModel.FirstChildOfRootNode;
        }

        private void UpdateHeaderInfo()
        {
            // Pipe-separated name, icon index and active flag, e.g. name Tags, icon 3, active
            // gives "Tags|3|1".
            HeaderInfo = Name + "|" + IconIndex + "|" + (IsActiveTab ? "1" : "0");
        }

        private void OnOpcUaIsSavingOfflineFileChanged(bool newValue)
        {
            this.RaisePropertyChanged(x => x.CanSaveOfflineFile);
        }

        public event Action<BaseDataNode> ClickedNode;

        /// <summary>
        /// ClickNode and DoubleClickNode only raise events; CanClickNode and CanDoubleClickNode
        /// reject null nodes.
        /// </summary>
        public void ClickNode(BaseDataNode node)
        {
            if (ClickedNode != null)
            {
                ClickedNode(node);
            }
        }

        public bool CanClickNode(BaseDataNode node)
        {
            return node != null;
        }

        public event Action<BaseDataNode> DoubleClickedNode;

        public void DoubleClickNode(BaseDataNode node)
        {
            if (DoubleClickedNode != null)
            {
                DoubleClickedNode(node);
            }
        }

        public bool CanDoubleClickNode(BaseDataNode node)
        {
            return node != null;
        }

        public ICommand RefreshCommand
        {
            get { return m_RefreshCommand; }
        }

        /// <summary>
        /// Only OPC UA models reload here; IsOpcLoading shows whether loading is still running when
        /// DoReload returns, and the LoadingFinished handler sets it back to false.
        /// </summary>
        private void DoRefresh()
        {
            OpcUaDataModel opcDataModel = m_dataModel as OpcUaDataModel;
            if (opcDataModel == null)
            {
                return;
            }

            opcDataModel.DoReload(CurrentDataNode);
            IsOpcLoading = opcDataModel.IsLoading;
        }

        public ICommand SaveOfflineCommand
        {
            get { return m_SaveOfflineCommand; }
        }

        /// <summary>
        /// Always executable; non-OPC UA models are ignored.
        /// </summary>
        private void DoSaveOffline()
        {
            OpcUaDataModel opcDataModel = m_dataModel as OpcUaDataModel;
            if (opcDataModel == null)
            {
                return;
            }

            opcDataModel.DoSaveToOfflineFile();
        }

        public event Action<BaseDataNode> EnterPressed;

        public ICommand PreviewKeyUp { get; set; }

        /// <summary>
        /// The flag stops a key-up arriving while EnterPressed handlers run from firing
        /// EnterPressed again; Return reports the current node, and other keys do nothing.
        /// </summary>
        private void OnPreviewKeyUp(KeyEventArgs obj)
        {
            if (m_isInEvent)
            {
                return;
            }

            m_isInEvent = true;
            if (obj.Key == Key.Return)
            {
                if (EnterPressed != null)
                {
                    EnterPressed(CurrentDataNode);
                }
            }

            m_isInEvent = false;
        }
    }

    /// <summary>
    /// Picks the tab content template by model type; items that are not ExternalDataReferenceItem,
    /// or whose model is neither type or null, get EmptyDataTemplate.
    /// </summary>
    public class TabItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TagDbDataTemplate { get; set; }

        public DataTemplate OpcUaDataTemplate { get; set; }

        public DataTemplate EmptyDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var dataitem = item as ExternalDataReferenceItem;
            if (dataitem != null)
            {
                if (dataitem.Model is TagDbDataModel)
                {
                    return TagDbDataTemplate;
                }

                if (dataitem.Model is OpcUaDataModel)
                {
                    return OpcUaDataTemplate;
                }
            }

            return EmptyDataTemplate;
        }
    }
}
