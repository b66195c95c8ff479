/*
 * Presents one OPC UA server endpoint of a project as a browsable tree of nodes, with an offline
 * fallback and a periodic value refresh. A background thread running LoadAsync finds the endpoint
 * through discovery, connects a session, and browses the server's root folder page by page into a
 * list of nodes. OnLoadingFinished then runs on the UI context, swaps in the new session and node
 * list, and restores expansion and selection. If the server cannot be reached, nodes are taken
 * from the project's offline XML file, and a two-second timer retries the connection. While the
 * server is connected the same tree can be written back to that file. A one-second DispatcherTimer
 * refreshes the values of registered nodes while the model stays visible.
 */
#region Using Directives

using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.ProductVersionInfo;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.Views;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.ViewModels;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.RepositoryView.Driver;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using NormeTra.UaBase;
using NormeTra.UaClient;

#endregion

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
    /// <summary>
    /// Owns at most one live Session at a time, in OpcSession. Every replacement of that session
    /// goes through OnLoadingFinished or ShutDown, which unhook, disconnect and dispose the
    /// previous one.
    /// </summary>
    public sealed class OpcUaDataModel : BaseDataModel
    {
        #region Delegates

        /// <summary>
        /// Raised on the UI context once per load result: success flag, error text (empty on
        /// success), the pending SelectedFullname, and the node to select (the "Objects" node when
        /// levels were auto-expanded, else null).
        /// </summary>
        public event Action<bool, string, string, BaseDataNode> LoadingFinished;
        /// <summary>
        /// Raised from OnAddNewNodes, so subscribers learn about nodes that are added after the
        /// initial browse.
        /// </summary>
        public event Action<List<BaseDataNode>> NodesAdded;
        /// <summary>
        /// Carries whether data is usable: true when the session reports Connected or when the
        /// nodes came from the offline file.
        /// </summary>
        public event Action<bool> ConnectionOrOfflineFileLoadedChanged;
        /// <summary>
        /// Raised only from OnSavingOfflineFileChanged, with the current IsSavingOfflineLine value.
        /// </summary>
        public event Action<bool> IsSavingOfflineFileChanged;

        #endregion

        #region Variables

        /// <summary>
        /// Static, so the lock in LoadAsync lets only one model in the process connect and browse
        /// at a time; other loads wait on it.
        /// </summary>
        private static readonly object             m_lockLoading          = new object();
        /// <summary>
        /// Browses forward along hierarchical references and their subtypes, with no node-class
        /// filter (mask 0). Each call returns at most 100 references; the rest come back through
        /// continuation points and BrowseNext.
        /// </summary>
        public static readonly  BrowseContext      BrowseContext          =
            new BrowseContext
            {
                BrowseDirection  = BrowseDirection.Forward,
                ReferenceTypeId  = ReferenceTypeIds.HierarchicalReferences,
                IncludeSubtypes  = true,
                NodeClassMask    = 0,
                ResultMask       =     ( uint ) ( BrowseResultMask.NodeClass        |
                                                  BrowseResultMask.DisplayName        |
                                                  BrowseResultMask.IsForward          |
                                                  BrowseResultMask.ReferenceTypeId    |
                                                  BrowseResultMask.TargetInfo),
                MaxReferencesToReturn = 100,
            };

        /// <summary>
        /// Models whose load is in progress; LoadAsync adds the model while it holds m_lockLoading
        /// and removes it in its finally block.
        /// </summary>
        private static readonly List<BaseDataModel> m_currentLoadingModel = new List<BaseDataModel>();


        /// <summary>
        /// Non-null while a load thread runs or is about to run; CanRefreshModel and DoReload use
        /// it to avoid starting a second load. LoadAsync and OnLoadingFinished reset it.
        /// </summary>
        private Thread                 m_loadingThread;
        private DispatcherTimer        m_timerAutoRefresh;
        private List<OpcUaDataNode>    m_opcUaNodes = new List<OpcUaDataNode>();
        /// <summary>
        /// Unique ids of the nodes that were expanded when DoReload ran. OnLoadingFinished
        /// re-expands those nodes and then sets this to null, and null also turns on the default
        /// expansion of the top levels.
        /// </summary>
        private List<string>           m_listPreviosExpandedNodes;
        /// <summary>
        /// Unique id of the node that was selected before a reload; OnInitOpcNodeId selects the
        /// matching new node once and then clears it.
        /// </summary>
        private string                 m_previousSelectedNodeId;
        /// <summary>
        /// Nodes whose values the auto-refresh timer updates; guarded by m_lockAutoUpdateNodes
        /// because both registration and the timer tick touch it.
        /// </summary>
        private readonly List<OpcUaDataNode> m_opcUaAutoUpdateNodes = new List<OpcUaDataNode>();
        private readonly object        m_lockAutoUpdateNodes      = new object();
        private bool                   m_loadedFromOfflineFile;
        /// <summary>
        /// Null until the first ConnectionStatusUpdate arrives, so that first update always raises
        /// ConnectionOrOfflineFileLoadedChanged.
        /// </summary>
        private bool?                  m_isConnected;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with IsLoading true, so DoReload does nothing until the first load, started by
        /// BeginLoad, has finished.
        /// </summary>
        public OpcUaDataModel( JVProjectItem project, JVOpcUaEndpointItem opcEndpoint )
            : base(project, DriverNames.OPCUA)
        {
            IsDataLoaded        = false;
            IsLoading           = true;
            AutoRefreshValues   = false;
            JetOpcEndpointItem  = opcEndpoint;
            Name                = opcEndpoint.ScopeName;
            FirstChildOfRootNode  = null;
            OpcSession          = null;
            SelectedFullname    = "";
            m_loadingThread     = null;

            if ( JetOpcEndpointItem != null )
                JetOpcEndpointItem.PropertyChanged +=
                    ( sender, args ) =>
                    {
                        // A new endpoint address triggers a reload with no selection to restore;
                        // DoReload still ignores it while a load is running.
                        if ( args.PropertyName.Equals(nameof(JetOpcEndpointItem.Endpoint)))
                            DoReload(null);

                    };
        } // ctor
        

        /// <summary>
        /// Builds a copy that shares the source's session and node objects. The two lists are new
        /// List instances, so adding or removing nodes in one model does not change the other. The
        /// copy also subscribes to the shared session's status updates. IsLoading stays at its
        /// default of false, so a copy can reload at once.
        /// </summary>
        public OpcUaDataModel( OpcUaDataModel modelSource )
            : base( modelSource.JVProjectItem, DriverNames.OPCUA )
        {
            IsDataLoaded        = false;
            AutoRefreshValues   = false;
            SelectedFullname    = "";
            m_loadingThread     = null;
            JetOpcEndpointItem  = modelSource.JetOpcEndpointItem;
            Name                = modelSource.JetOpcEndpointItem.ScopeName;
            FirstChildOfRootNode  = null;
            OpcUaNodes          = new List<OpcUaDataNode>(modelSource.OpcUaNodes);
            m_opcUaAutoUpdateNodes=new List<OpcUaDataNode>(modelSource.m_opcUaAutoUpdateNodes);
            OpcSession          = modelSource.OpcSession;
            if (OpcSession!=null)
            {
                OpcSession.ConnectionStatusUpdate += OnConnectionStatusUpdate;
            }

        } // ctor

        #endregion

        #region Properties

        public List<OpcUaDataNode> OpcUaNodes
        {
            get => m_opcUaNodes;
            private set => m_opcUaNodes = value;
        }

        public Session OpcSession { get; private set; }

        public JVOpcUaEndpointItem   JetOpcEndpointItem { get; private set; }

        public string ConnectionInfo
        {
            get
            {
                if ( JetOpcEndpointItem == null )
                    return "-";
                else
                {
                    var info = OpcSession != null
                        ? (OpcSession.EndpointDescription ).ToString()
                        : JetOpcEndpointItem.Endpoint;

                    if ( info.EndsWith(@"\") || info.EndsWith("/") )
                        info = info.Substring(0, info.Length - 1);

                    return info;
                }
            }
        } // ConnectionInfo

        public bool IsLoading           { get; private set; }
        public bool AutoRefreshValues   { get; set; }

        /// <summary>
        /// Turns refreshing off at once. With nTime of 1 or more, a one-shot timer turns it back on
        /// after that many milliseconds; for example, 500 re-enables it after half a second. With
        /// nTime below 1 it stays off until set again.
        /// </summary>
        public void SuspendAutoRefresh( int nTime )
        {
            AutoRefreshValues = false;
            if ( nTime < 1 )
                return;

            DispatcherTimer t =
                new DispatcherTimer
                {
                    Interval  = TimeSpan.FromMilliseconds(nTime),
                    IsEnabled = true,
                };

            t.Tick += (sender, args) =>
                      {
                          t.Stop();
                          AutoRefreshValues = true;
                      };
            t.Start();
        }

        public string SelectedFullname { get; set; }

        #endregion

        /// <summary>
        /// Reports false until a status update has been received.
        /// </summary>
        public bool IsConnected => m_isConnected ?? false;

        public bool OfflineFileLoaded => m_loadedFromOfflineFile;

        #region Dataloading

        /// <summary>
        /// Starts a load unconditionally, without the CanRefreshModel check that DoReload applies.
        /// The model itself is passed as the thread's argument, because LoadAsync is static.
        /// </summary>
        public void BeginLoad()
        {
            m_loadingThread = new Thread( LoadAsync )
                              {
                                  IsBackground = true,
                                  Priority     = ThreadPriority.Highest,
                              };
            m_loadingThread.Start( this );
        } // BeginLoad

        public OpcUaDataModel Clone()
        {
            return new OpcUaDataModel( this );
        }

        /// <summary>
        /// Adds a node once; repeat registrations are ignored. The first registration while no
        /// timer exists creates a one-second timer. After shutdown the list is emptied and nothing
        /// is registered.
        /// </summary>
        public void RegisterRefreshNode(OpcUaDataNode node)
        {
            lock( m_lockAutoUpdateNodes )
            {
                if ( WasShutDown )          // deadlock fixing
                {
                    m_opcUaAutoUpdateNodes.Clear();
                    return;
                }

                if ( m_opcUaAutoUpdateNodes.Contains(node) )
                    return;

                m_opcUaAutoUpdateNodes.Add(node);
                if ( m_opcUaAutoUpdateNodes.Count > 0  &&  m_timerAutoRefresh == null )
                {
                    m_timerAutoRefresh        = new DispatcherTimer();
                    m_timerAutoRefresh.Interval  = new TimeSpan(0, 0, 0, 1);
                    m_timerAutoRefresh.IsEnabled = true;
                    m_timerAutoRefresh.Tick    += OnAutoRefresh_Tick;
                    m_timerAutoRefresh.Start();
                }
            }
        } // RegisterRefreshNode

        /// <summary>
        /// The timer is stopped during the tick so that slow RefreshValue calls cannot overlap. If
        /// the model is not visible, the timer is dropped and the list cleared, so the timer
        /// restarts only when a node is registered again. Values are read only while
        /// AutoRefreshValues is true, but the timer keeps running as long as nodes are registered.
        /// </summary>
        private void OnAutoRefresh_Tick( object          sender,
                                         EventArgs e )
        {
            if ( m_timerAutoRefresh != null )
                m_timerAutoRefresh.Stop();
            if ( WasShutDown )    // deadlock fixing
                return;
            if ( !MainViewModel.Instance.IsVisibleModel(this) )
            {
                lock( m_lockAutoUpdateNodes )
                {
                    if ( m_timerAutoRefresh != null )
                        m_timerAutoRefresh.IsEnabled = false;
                    m_timerAutoRefresh        = null;
                    m_opcUaAutoUpdateNodes.Clear();
                }
            }
            lock( m_lockAutoUpdateNodes )
            {
                if ( m_opcUaAutoUpdateNodes.Count > 0 )
                {
                    foreach ( OpcUaDataNode node in m_opcUaAutoUpdateNodes )
                    {
                        if ( WasShutDown )    // deadlock fixing
                            break;

                        if ( AutoRefreshValues )
                            node.RefreshValue();
                    }

                    if (m_timerAutoRefresh != null)
                        m_timerAutoRefresh.Start();
                }
            }
        } // OnAutoRefresh_Tick


        /// <summary>
        /// Builds a key of the form "&lt;project guid&gt;|&lt;endpoint&gt;", or returns null if
        /// either argument is missing.
        /// </summary>
        public static string CreateKey( JVProjectItem project, JVOpcUaEndpointItem opcEndpoint )
        {
            if ( project == null  ||  opcEndpoint == null )
                return null;

            return project.Guid.ToString() + "|" + opcEndpoint.Endpoint;
        } // CreateKey


        /// <summary>
        /// Runs on a background thread. It reports every outcome through OnLoadingFinished, which
        /// posts to the UI context, so this method does not change the UI-visible state directly.
        /// </summary>
        private static void LoadAsync( object context )
        {
            OpcUaDataModel opcModel = context as OpcUaDataModel;
            if ( opcModel == null )
                return;

            List<OpcUaDataNode> listNodes = new List<OpcUaDataNode>();

            lock ( m_lockLoading )
            {
                // Returns before the try block, so the finally cleanup does not run on this path.
                if ( m_currentLoadingModel.Contains(opcModel) )
                    return;

                try
                {
                    m_currentLoadingModel.Add(opcModel);

                    // Both URLs are needed: discovery runs against the discovery URL, and the
                    // endpoint URL selects one of the endpoints the server announces.
                    string discoveryUrl =
                        opcModel.JetOpcEndpointItem != null
                        ? opcModel.JetOpcEndpointItem.DiscoveryUrl
                        : "";
                    string endpointUrl =
                        opcModel.JetOpcEndpointItem != null
                        ? opcModel.JetOpcEndpointItem.Endpoint
                        : "";
                    if ( string.IsNullOrEmpty(discoveryUrl) ||
                         string.IsNullOrEmpty(endpointUrl) )
                    {
                        opcModel.OnLoadingFinished(false,
                                                   null,
                                                   listNodes,
                                                   "Invalid connection settings.");
                        return;
                    }

                    Session opcSession;
                    using( var discovery = new Discovery() )
                    {
                        try
                        {
                            EndpointDescription selectedEndpoint = null;
                            var applications =
                                discovery.FindServers(discoveryUrl);

                            // For each server found, the endpoints listed at the discovery URL are
                            // compared case-insensitively by their text with the configured
                            // endpoint URL. The first match in each list is taken.
                            foreach( var a in applications )
                            {
                                if( a != null )
                                {
                                    var endpoints = discovery.GetEndpoints(discoveryUrl);
                                    foreach( var e in endpoints )
                                    {
                                        if( e.ToString()
                                                .Equals(endpointUrl,
                                                        StringComparison.OrdinalIgnoreCase) )
                                        {
                                            selectedEndpoint = e;
                                            break;
                                        }
                                    }
                                }
                            }
                            if( selectedEndpoint==null )
                            {
                                opcModel.OnLoadingFinished(false,
                                                           null,
                                                           listNodes,
                                                           "OPC-UA Server doesn't support this Endpoint.");
                                return;
                            }

                            // UseDnsNameAndPortFromDiscoveryUrl and AdjustEndpoint both make the
                            // connection use the discovery URL's address rather than what the
                            // server announces.
                            opcSession = new Session(DataRepository.Instance.OpcUaApplicationInstance)
                            {
                                UseDnsNameAndPortFromDiscoveryUrl = true,
                            };

                            selectedEndpoint = JVOpcUaEndpointItem.AdjustEndpoint(selectedEndpoint, discoveryUrl);
                            opcSession.Connect(selectedEndpoint);


                            // root folder of the server address space
                            var nodeId = new NodeId(84u, 0);


                            // browse
                            byte[]                   browseContinuationPoint;
                            // Only top-level targets are added to listNodes here; listNodes is
                            // also passed by ref to each OpcUaDataNode constructor.
                            var browseResult =
                                opcSession.Browse(nodeId,
                                                  BrowseContext,
                                                  out browseContinuationPoint);
                            // Restarts node id numbering before the new tree is built.
                            opcModel.ResetNextId();
                            do
                            {
                                foreach( var target in browseResult )
                                {
                                    if (opcModel.WasShutDown)    // deadlock fixing
                                        break;

                                    OpcUaDataNode childNode =
                                        new OpcUaDataNode(null, 0, target, opcModel, opcSession, true, ref listNodes);
                                    // Targets for which the node reports IsValid false are left
                                    // out of the tree.
                                    if (childNode.IsValid)
                                        listNodes.Add(childNode);
                                }

                                if (opcModel.WasShutDown)    // deadlock fixing
                                    break;

                                // call BrowseNext if necessary
                                if( browseContinuationPoint != null )
                                    browseResult =
                                        opcSession.BrowseNext(ref browseContinuationPoint);
                            }
                            while( browseContinuationPoint != null );
                        }
                        catch( NormeTra.UaBase.StatusException err )
                        {
                            // Bad and BadUnexpectedError are reported as an unreachable server and
                            // leave the model running, so OnLoadingFinished schedules a retry. Any
                            // other status code shuts the model down before the error is reported,
                            // which stops that retry.
                            if (err.StatusCode.Code == StatusCodes.Bad ||
                                err.StatusCode.Code == StatusCodes.BadUnexpectedError)
                            {
                                opcModel.OnLoadingFinished(false,
                                                           null,
                                                           listNodes, 
                                                           "Server is not available");
                                return;

                            }

                            opcModel.ShutDown();
                            opcModel.OnLoadingFinished(false, null, listNodes, err.Message);
                            return;

                        }
                        catch(Exception e)
                        {
                            opcModel.OnLoadingFinished(false, null, listNodes, e.Message);
                            return;
                        }
                    }

                    // A shutdown during browsing still passes the session along, so that
                    // OnLoadingFinished disconnects and disposes it.
                    if (opcModel.WasShutDown)    // deadlock fixing
                    {
                        listNodes.Clear();
                        opcModel.OnLoadingFinished(false, opcSession, listNodes, "");
                    }
                    else
                        opcModel.OnLoadingFinished(true, opcSession, listNodes, "" );
                }
                finally
                {
                    if (opcModel != null)
                    {
                        opcModel.m_loadingThread = null;
                        m_currentLoadingModel.Remove(opcModel);
                    }
                }
            }
        } // LoadAsync

        #endregion

        #region BaseDataModel members

        /// <summary>
        /// Remembers the expanded node ids and the selected node's unique id before collapsing the
        /// tree, so OnLoadingFinished and OnInitOpcNodeId can restore them after the new browse.
        /// For a null selection, an empty id is stored, which matches nothing.
        /// </summary>
        public override void DoReload( BaseDataNode currentSelectedDataNode )
        {
            if ( !CanRefreshModel )
                return;

            IsLoading            = true;
            IsDataLoaded         = false;
            m_listPreviosExpandedNodes = GetExpandedNodeIdList();
            m_previousSelectedNodeId = currentSelectedDataNode != null
                                       ? currentSelectedDataNode.UniqeId
                                       : "";

            ResetExpandedNodes();

            if ( m_loadingThread != null )
            {
                IsLoading        = false;
                return;
            }

            m_loadingThread = new Thread( LoadAsync )
                              {
                                  IsBackground = true,
                                  Priority     = ThreadPriority.Highest,
                              };
            m_loadingThread.Start( this );
        }

        /// <summary>
        /// Splits the name on dots and drops empty parts, so "Objects..Server" gives
        /// ["Objects","Server"]. The search starts at the first node without a parent and goes down
        /// one part per level.
        /// </summary>
        public OpcUaDataNode FindNodeByFullname( string sFullname )
        {
            if ( string.IsNullOrEmpty(sFullname) )
                return null;

            string[] names =
                sFullname.Split( new[] { '.' },
                                 StringSplitOptions.RemoveEmptyEntries );

            if ( names.Length < 1 )
                return null;

            OpcUaDataNode node = null;
            foreach( OpcUaDataNode n in m_opcUaNodes )
            {
                if ( n.ParentNode == null )
                {
                    node = n;
                    break;
                }
            }

            if ( node == null )
                return null;

            return node.FindNodeByFullname(names, 0);
        }

        /// <summary>
        /// The base shutdown runs first, before the session is disconnected and disposed.
        /// Subscriptions are kept on disconnect.
        /// </summary>
        public override void ShutDown()
        {
            base.ShutDown();

            if ( OpcSession == null )
                return;

            OpcSession.Disconnect( SubscriptionCleanupPolicy.Keep);
            OpcSession.Dispose();
            OpcSession = null;
        }

        /// <summary>
        /// Called as nodes get their node id. A node matching the id saved by DoReload takes
        /// priority over one matching SelectedFullname. Each match fires ChangeSelectedNode once
        /// and then clears its criterion, so later nodes are not selected again.
        /// </summary>
        public void OnInitOpcNodeId( OpcUaDataNode node, string sNodeId)
        {
            if ( !string.IsNullOrEmpty(m_previousSelectedNodeId) &&
                 m_previousSelectedNodeId == sNodeId ) // select this item
            {
                m_previousSelectedNodeId = null;
                if ( ChangeSelectedNode != null )
                    ChangeSelectedNode(node);
            }
            else if ( !string.IsNullOrEmpty(SelectedFullname)  &&
                    node.FullName.Equals(SelectedFullname) ) // select this item
            {
                SelectedFullname = "" ;
                if ( ChangeSelectedNode != null )
                    ChangeSelectedNode(node);
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Reloading is allowed only when neither a load flag nor a load thread is active.
        /// </summary>
        private bool CanRefreshModel
        {
            get
            {
                return !IsLoading && m_loadingThread == null;
            } // get
        }


        public void OnAddNewNodes( List<BaseDataNode> childNodes )
        {
            if ( NodesAdded != null )
                NodesAdded(childNodes);
        }

        /// <summary>
        /// Writes one root element carrying the current process id, the project's name, path and
        /// guid, the product version, and the scope name as CDATA. It then adds one entry per OPC
        /// UA node. Nodes of other types are skipped. The result is an empty string if the input is
        /// empty, if no node wrote anything, or if writing threw.
        /// </summary>
        public override string CreateDragDropData( List<BaseDataNode> nodes )
        {
            if ( nodes == null || nodes.Count < 1 )
                return "";

            bool elementAdded = false;

            string dataString;

                using( StringWriter writer = new StringWriter() )
                using( XmlTextWriter xmlWriter = new XmlTextWriter(writer) )
                {
                    try
                    {
                        xmlWriter.WriteStartElement(ResXML.OPCUAITEM_ROOT);
                        xmlWriter
                            .WriteAttributeString(ResXML.PROCESSID,
                                                  Process.GetCurrentProcess()
                                                         .Id.ToString(CultureInfo
                                                                          .InvariantCulture));
                        JVProjectItem project = JVProjectItem;
                        if (project != null)
                        {
                            string pName = Path.GetFileNameWithoutExtension(project.ItemPath);
                            xmlWriter.WriteAttributeString(
                                                           ResXML.JVSPROJECTNAME,
                                                           pName ?? string.Empty );
                            xmlWriter.WriteAttributeString(
                                                           ResXML.JVSPROJECTFULLPATH,
                                                           project.ItemPath);
                            xmlWriter.WriteAttributeString(
                                                           ResXML.JVSPROJECTGUID,
                                                           project.Guid.ToString());
                        }

                        xmlWriter
                            .WriteAttributeString(ResXML.VERSION,
                                                  ProductInfo.Current.VersionString(2));

                        xmlWriter.WriteStartElement(ResXML.SCOPENAME);
                        xmlWriter.WriteCData(JetOpcEndpointItem.Name);
                        xmlWriter.WriteEndElement();

                        foreach (BaseDataNode node in nodes)
                        {
                            OpcUaDataNode opcNode = node as OpcUaDataNode;

                            if (opcNode != null && opcNode.WriteDragDropData(xmlWriter))
                                elementAdded = true;

                        }
                        xmlWriter.WriteEndElement();

                        xmlWriter.Flush();

                        dataString = writer.ToString();
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                        dataString = "";
                    }
                    finally
                    {
                        xmlWriter.Close();
                    }
                }

            if (!elementAdded)
                return "";

            return dataString;
        } // CreateDragDropData



        /// <summary>
        /// Orders by ascending Level, so that parents come before their descendants when expansion
        /// is restored.
        /// </summary>
        private int CompareByLevel( OpcUaDataNode node1, OpcUaDataNode node2 )
        {
            return node1.Level.CompareTo( node2.Level );
        }

        /// <summary>
        /// Posted to the UI synchronization context, so all session swaps, list changes and events
        /// happen on that thread. The order is: discard on shutdown, swap the session, choose the
        /// nodes (live, kept offline, or freshly loaded offline), notify, then either schedule a
        /// retry or restore expansion.
        /// </summary>
        private void OnLoadingFinished(bool succeded, Session session,  List<OpcUaDataNode> listNodes, string sErrorInfo)
        {
            MainViewModel.Instance.SynContext.Post(state =>
            {
                IsLoading = false;
                m_loadingThread = null;

                if (WasShutDown) // deadlock fixing
                {
                    if ( session!=null)
                    {
                        session.Disconnect(SubscriptionCleanupPolicy.Keep);
                        session.Dispose();
                        session = null;
                    }
                    return;
                }
                // When the session is different, the old one is unhooked before it is disposed, so
                // no status updates from it reach this model.
                if (OpcSession != null && OpcSession != session)
                {
                    OpcSession.ConnectionStatusUpdate -= OnConnectionStatusUpdate;
                    OpcSession.Disconnect(SubscriptionCleanupPolicy.Keep);
                    OpcSession.Dispose();
                }
                OpcSession = session;
                if (OpcSession!=null)
                {
                    OpcSession.ConnectionStatusUpdate += OnConnectionStatusUpdate;
                }
                BaseDataNode selectedNode = null;

                // With no saved expansion state, levels 0 and 1 are expanded and the first node
                // named "Objects" (any case) is chosen for selection.
                if (m_listPreviosExpandedNodes == null) // Expanded only first time IoModel is loaded
                {
                    foreach (OpcUaDataNode node in listNodes)
                    {
                        if (node.Level < 2)
                            node.IsExpanded = true;

                        if (selectedNode == null && node.Name.Equals("Objects", StringComparison.OrdinalIgnoreCase))
                            selectedNode = node;
                    }
                }
                // Success takes the new list. Failure keeps the current nodes if they came from
                // the offline file, and otherwise starts from an empty list.
                OpcUaNodes   = succeded ? listNodes : m_loadedFromOfflineFile ? OpcUaNodes : new List<OpcUaDataNode>();

                bool loadedFromOfflineFile = false;
                if (succeded)
                {
                    m_loadedFromOfflineFile = false;
                }

                else if (!m_loadedFromOfflineFile && LoadFromOfflineFile(OfflineFilePath))
                {
                    foreach (OpcUaDataNode node in m_opcUaNodes)
                    {
                        if (node.Level < 2)
                            node.IsExpanded = true;
                        if (selectedNode == null && node.Name.Equals("Objects", StringComparison.OrdinalIgnoreCase))
                            selectedNode = node;
                    }

                    succeded = true;
                    loadedFromOfflineFile = true;
                }

                // Repeated failures while offline data is shown raise no event. Trace: first
                // failure with a file gives succeeded true, the flag is then stored as true, and
                // the next failed retry is silent. A later real success has already reset the
                // flag, so it is reported.
                if (LoadingFinished != null && !m_loadedFromOfflineFile)
                {
                    m_loadedFromOfflineFile = loadedFromOfflineFile;
                    LoadingFinished(succeded, sErrorInfo, SelectedFullname, selectedNode);
                    ConnectionOrOfflineFileLoadedChanged?.Invoke((m_isConnected ?? false) || m_loadedFromOfflineFile);
                }

                IsDataLoaded     = true;
                // Not connected and not shut down: a one-shot two-second timer starts another load
                // at lowest priority, and restoring expansion waits for a connected result.
                if (!WasShutDown && (OpcSession == null || OpcSession.ConnectionStatus != ServerConnectionStatus.Connected) )
                {
                    DispatcherTimer t =
                        new DispatcherTimer
                        {
                            Interval = new TimeSpan(0, 0, 0, 2)
                        };

                    t.Tick += (sender, args) =>
                              {
                                  t.IsEnabled = false;
                                  m_loadingThread = new Thread(LoadAsync)
                                                    {
                                                        IsBackground = true,
                                                        Priority     = ThreadPriority.Lowest
                                                    };
                                  m_loadingThread.Start(this);
                              };

                    t.Start();
                    return;
                }

                // The list is sorted by level before ExpandFullPath is called, so outer nodes are
                // expanded before inner ones. The saved ids are then discarded.
                if ( OpcUaNodes != null && OpcUaNodes.Count > 0 )
                {
                    OpcUaNodes.Sort( CompareByLevel );
                    if ( m_listPreviosExpandedNodes != null )
                    {
                        foreach( OpcUaDataNode node in OpcUaNodes )
                        {
                            if ( m_listPreviosExpandedNodes.Contains( node.UniqeId ) )
                                node.ExpandFullPath();
                        }
                        m_listPreviosExpandedNodes = null;
                    }
                }

            }, null);
        }

        #endregion

        #region Offline Data
        /// <summary>
        /// The offline file sits next to the project file, with the project's extension replaced.
        /// </summary>
        string OfflineFilePath =>
            Path.ChangeExtension(JVProjectItem.ItemPath, ResFile.EXT_OPCUA_OFFLINE_DATA);

        /// <summary>
        /// Clears the current nodes first, so every false result leaves an empty list. No external
        /// XML resources are resolved. Only the connection element whose endpoint URL attribute
        /// equals this endpoint's URL is read. It returns true even when that connection holds no
        /// items.
        /// </summary>
        private bool LoadFromOfflineFile(string fileName)
        {
            m_opcUaNodes.Clear();
            
            if (!File.Exists(fileName)) 
                return false;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);
            }
            catch (XmlException e)
            {
                Trace.WriteLine(e.ToString());
                return false;
            }
            
            XmlNode rootNode = doc.SelectSingleNode(ResXML.OPC_UA_CONNECTIONS);
            if (rootNode == null)
                return false;

            XmlNode connectionNode = rootNode.SelectSingleNode($"{ResXML.OPC_UA_CONNECTION}[@{ResXML.OPC_UA_ENDPOINT_URL}='{JetOpcEndpointItem.EndpointUrl}']");
            if (connectionNode == null)
                return false;

            XmlNodeList nodes = connectionNode.SelectNodes($"{ResXML.OPCUAITEMS}/{ResXML.OPCUAITEM}");
            if (nodes == null)
                return false;

            foreach (XmlNode node in nodes)
            {
                // Each item becomes a level-0 node bound to the current session, which may be
                // null. If loading an item throws, the exception is written to the console and the
                // node stays in the list.
                OpcUaDataNode dataNode = new OpcUaDataNode(null, 0, this, OpcSession );
                m_opcUaNodes.Add(dataNode);
                try
                {
                    dataNode.Load(node );
                }
                catch( Exception e )
                {
                    Console.WriteLine(e);
                }
            }

            return true;
        }

        /// <summary>
        /// True while SaveToOfflineFile is running; both the starter method and the worker return
        /// early while it is set.
        /// </summary>
        public bool IsSavingOfflineLine { get; private set; }

        public void DoSaveToOfflineFile() 
        {
            if (IsSavingOfflineLine)
                return;
            
            // Saving runs on a separate foreground thread, so the process waits for it before
            // exiting.
            Thread t = new Thread(SaveToOfflineFile) { Name = "OpcUADataModell: SaveToOfflineFile" };
            t.Start();
        }

        public void OnSavingOfflineFileChanged()
        {
            IsSavingOfflineFileChanged?.Invoke( IsSavingOfflineLine );
        }

        /// <summary>
        /// Starts from the first level-0 node and does nothing if there is none. PrepareOfflineData
        /// collects the tree, starting with the root, into one list, which is then filtered before
        /// it is written.
        /// </summary>
        private void SaveToOfflineFile()
        {
            if (IsSavingOfflineLine)
                return;
            IsSavingOfflineLine = true;

            OpcUaDataNode rootNode = null;
            foreach (OpcUaDataNode node in m_opcUaNodes)
            {
                if (node.Level == 0)
                {
                    rootNode = node;
                    break;
                }
            }

            if (rootNode == null)
            {
                IsSavingOfflineLine = false;
                return;
            }

            List<OpcUaDataNode> tempList = new List<OpcUaDataNode> { rootNode };
            rootNode.PrepareOfflineData(0, ref tempList);

            List<OpcUaDataNode> list = new List<OpcUaDataNode>();
            Dictionary<int, OpcUaDataNode> dictionary = new Dictionary<int, OpcUaDataNode>();

            // Filter missed nodes
            foreach (OpcUaDataNode node1 in tempList)
            {
                if (node1.Name != OpcUaDataNode.UnknownName)
                {
                    if (!dictionary.ContainsKey(node1.Id))
                    {
                        list.Add(node1);
                        dictionary.Add(node1.Id, node1);
                    }
                }
                else
                {
                    OpcUaDataNode parentNode;
                    if (!dictionary.TryGetValue(node1.ParentId, out parentNode))
                        parentNode = rootNode;

                    OpcUaDataNode opcUaDataNode = parentNode.FindNamedChildById(node1.Id);
                    if (opcUaDataNode != null && !dictionary.ContainsKey(opcUaDataNode.Id))
                    {
                        list.Add(opcUaDataNode);
                        dictionary.Add(opcUaDataNode.Id, opcUaDataNode);
                    }
                }
            }
            

            try
            {
                // The document is built from scratch, so the written file holds only this
                // endpoint's connection element with the filtered items.
                XmlDocument doc = new XmlDocument();
                var connectionsNode = doc.AppendChild(doc.CreateElement(ResXML.OPC_UA_CONNECTIONS));
                var connectionNode = connectionsNode.SelectSingleNode($"{ResXML.OPC_UA_CONNECTION}[@{ResXML.OPC_UA_ENDPOINT_URL}='{JetOpcEndpointItem.EndpointUrl}']");
                if (connectionNode == null)
                {
                    connectionNode = connectionsNode.AppendChild(doc.CreateElement(ResXML.OPC_UA_CONNECTION));
                    connectionNode.AddNodeAttribute(ResXML.OPC_UA_ENDPOINT_URL, JetOpcEndpointItem.EndpointUrl);
                }

                var lastSaved = connectionNode.SelectSingleNode( ResXML.OPCUAITEMS);
                if ( lastSaved != null )
                    connectionNode.RemoveChild( lastSaved );

                var nodesNode = connectionNode.AppendChild(doc.CreateElement(ResXML.OPCUAITEMS));

                foreach ( var node in list )
                    node.Save(nodesNode);

                // Any existing file is deleted and then rewritten. Errors are only traced, and the
                // saving flag is reset in every case.
                string path = OfflineFilePath;
                if (File.Exists(path))
                    File.Delete(path);
                doc.Save( path);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }

            IsSavingOfflineLine = false;
        }
    
#endregion
        /// <summary>
        /// The first update always sets the state and notifies subscribers. Later updates notify
        /// only when the connected state changes, so repeated identical statuses raise nothing.
        /// </summary>
        private void OnConnectionStatusUpdate(Session sender, ServerConnectionStatusUpdateEventArgs e)
        {
            if (!m_isConnected.HasValue)
            {
                m_isConnected = sender.ConnectionStatus == ServerConnectionStatus.Connected;
                ConnectionOrOfflineFileLoadedChanged?.Invoke((m_isConnected ?? false) || m_loadedFromOfflineFile);
                return;
            }

            var isConnected = sender.ConnectionStatus == ServerConnectionStatus.Connected;
            if (isConnected != m_isConnected)
            {
                m_isConnected = isConnected;
                ConnectionOrOfflineFileLoadedChanged?.Invoke((m_isConnected ?? false) || m_loadedFromOfflineFile);
                return;
            }


        }


    } // OpcUaDataModel
} // namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
