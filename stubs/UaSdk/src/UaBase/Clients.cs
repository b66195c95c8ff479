// Stand-in for the service clients of the OPC UA SDK base (NormeTra.UaBase): EndpointConfiguration, ClientBase,
// TransportChannel, SessionClient and DiscoveryClient. Written from the calls in NormeTra.UaClient.
//
// There is no OPC UA server here and this stand-in does not rebuild the transport (secure channel, binary encoding
// over TCP). So:
// - DiscoveryClient answers FindServers, GetEndpoints and FindServersOnNetwork from the servers registered in the
//   file "UaServers.xml" next to this assembly (see DiscoveryRegistry), the way a local discovery server answers from
//   its registrations. A URL that no registered server has fails with BadCommunicationError, as for a host where no
//   server listens.
// - SessionClient has no transport: every service call completes with BadCommunicationError.
// The application (NormeTra.UaBase ApplicationInstance) is passed as object: NormeTra.UaBase references this assembly, not the other way round.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using NormeTra.UaSchema;

namespace NormeTra.UaBase
{
    /// <summary>Settings of a secure channel and its message encoding.</summary>
    public class EndpointConfiguration
    {
        public EndpointConfiguration() { SetDefaults(); }

        public EndpointConfiguration(EndpointConfiguration template)
        {
            if (template == null) { SetDefaults(); return; }
            OperationTimeout = template.OperationTimeout;
            ChannelLifetime = template.ChannelLifetime;
            SecurityTokenLifetime = template.SecurityTokenLifetime;
            MaxMessageSize = template.MaxMessageSize;
            MaxArrayLength = template.MaxArrayLength;
            MaxStringLength = template.MaxStringLength;
            MaxByteStringLength = template.MaxByteStringLength;
            UseBinaryEncoding = template.UseBinaryEncoding;
        }

        public int OperationTimeout { get; set; }
        public int ChannelLifetime { get; set; }
        public int SecurityTokenLifetime { get; set; }
        public int MaxMessageSize { get; set; }
        public int MaxArrayLength { get; set; }
        public int MaxStringLength { get; set; }
        public int MaxByteStringLength { get; set; }
        public bool UseBinaryEncoding { get; set; }

        /// <summary>The default limits: 2 min operations, 5 min channel lifetime, 1 h tokens, 4 MB messages.</summary>
        public void SetDefaults()
        {
            OperationTimeout = 120000;
            ChannelLifetime = 300000;
            SecurityTokenLifetime = 3600000;
            MaxMessageSize = 4 * 1024 * 1024;
            MaxArrayLength = UInt16.MaxValue;
            MaxStringLength = UInt16.MaxValue;
            MaxByteStringLength = UInt16.MaxValue;
            UseBinaryEncoding = true;
        }

        /// <summary>Takes the limits that the transport settings give (non-zero values).</summary>
        public void Update(TransportSettings settings)
        {
            if (settings == null) return;
            if (settings.MaxMessageSize != 0) MaxMessageSize = (int)settings.MaxMessageSize;
            if (settings.MaxArrayLength != 0) MaxArrayLength = (int)settings.MaxArrayLength;
            if (settings.MaxStringLength != 0) MaxStringLength = (int)settings.MaxStringLength;
            if (settings.MaxByteStringLength != 0) MaxByteStringLength = (int)settings.MaxByteStringLength;
        }
    }

    /// <summary>A connection to an endpoint.</summary>
    public class TransportChannel
    {
        public TransportChannel(EndpointDescription endpoint, EndpointConfiguration configuration)
        {
            EndpointDescription = endpoint;
            EndpointConfiguration = configuration;
        }

        public EndpointDescription EndpointDescription { get; private set; }
        public EndpointConfiguration EndpointConfiguration { get; private set; }
    }

    /// <summary>The base of the service clients: checks of responses and the completion of calls.</summary>
    public class ClientBase : IDisposable
    {
        protected ClientBase(TransportChannel channel)
        {
            TransportChannel = channel;
            MessageContext = new MessageContext(channel != null ? channel.EndpointConfiguration : null);
            DefaultOperationTimeout = channel != null && channel.EndpointConfiguration != null ? channel.EndpointConfiguration.OperationTimeout : 120000;
        }

        public TransportChannel TransportChannel { get; private set; }
        public MessageContext MessageContext { get; private set; }
        public int DefaultOperationTimeout { get; set; }

        /// <summary>Throws BadUnknownResponse unless the response has one result per request.</summary>
        public static void ValidateResponse(IList response, IList request)
        {
            if (response == null || request == null || response.Count != request.Count)
            {
                throw new StatusException(StatusCodes.BadUnknownResponse, "The server returned a list without the expected number of elements.");
            }
        }

        /// <summary>Throws BadUnknownResponse if the diagnostics are present but not one per request.</summary>
        public static void ValidateDiagnosticInfos(DiagnosticInfoCollection response, IList request)
        {
            if (response != null && response.Count > 0 && (request == null || response.Count != request.Count))
            {
                throw new StatusException(StatusCodes.BadUnknownResponse, "The server forgot to fill in the DiagnosticInfos array correctly.");
            }
        }

        /// <summary>Completes a call on a pool thread, with the answer of the function or its exception.</summary>
        protected IAsyncResult Complete(Func<object> answer, AsyncCallback callback, object callbackData)
        {
            ServiceAsyncResult result = new ServiceAsyncResult(callback, callbackData, DefaultOperationTimeout);
            ThreadPool.QueueUserWorkItem(state =>
            {
                try { result.Response = answer(); }
                catch (Exception e) { result.Fault(e); return; }
                result.OperationCompleted();
            });
            return result;
        }

        /// <summary>Waits for a call and returns its answer; throws its fault.</summary>
        protected static T End<T>(IAsyncResult result) where T : class
        {
            AsyncResultBase.WaitForComplete(result);
            ServiceAsyncResult ar = result as ServiceAsyncResult;
            return ar != null ? ar.Response as T : null;
        }

        public virtual void Close() { }

        public void Dispose() { Close(); }

        /// <summary>The state of one service call.</summary>
        protected class ServiceAsyncResult : AsyncResultBase
        {
            public ServiceAsyncResult(AsyncCallback callback, object callbackData, int timeout) : base(callback, callbackData, timeout) { }
            public object Response { get; set; }
        }
    }

    /// <summary>The client of the discovery services, answering from the registered servers (see DiscoveryRegistry).</summary>
    public class DiscoveryClient : ClientBase
    {
        private readonly Uri m_url;

        private DiscoveryClient(Uri url, TransportChannel channel) : base(channel) { m_url = url; }

        /// <summary>
        /// The application and threadPool arguments are ignored, and no connection is opened. The
        /// channel only records an unsecured endpoint at discoveryUrl, with SecurityMode None and
        /// SecurityPolicies.None.
        /// </summary>
        public static DiscoveryClient Create(object application, EndpointConfiguration configuration, Uri discoveryUrl, string transportProfileUri, ApplicationThreadPool threadPool)
        {
            if (discoveryUrl == null) throw new ArgumentNullException("discoveryUrl");
            EndpointDescription endpoint = new EndpointDescription() { EndpointUrl = discoveryUrl.ToString(), SecurityMode = MessageSecurityMode.None, SecurityPolicyUri = SecurityPolicies.None, TransportProfileUri = transportProfileUri };
            return new DiscoveryClient(discoveryUrl, new TransportChannel(endpoint, configuration ?? new EndpointConfiguration()));
        }

        /// <summary>
        /// The endpointUrl and localeIds arguments are ignored, and the descriptions come back
        /// exactly as registered. An OPC UA server uses localeIds to pick the language of the names
        /// it returns, and endpointUrl to decide which URLs it answers with.
        /// </summary>
        public IAsyncResult BeginFindServers(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection serverUris, AsyncCallback callback, object callbackData)
        {
            return Complete(() => DiscoveryRegistry.FindServers(m_url, serverUris), callback, callbackData);
        }

        public ResponseHeader EndFindServers(IAsyncResult result, out ApplicationDescriptionCollection servers)
        {
            servers = End<ApplicationDescriptionCollection>(result);
            // The response header is always a new, empty one rather than a server's answer. Its
            // timestamp, request handle and service result are never filled.
            return new ResponseHeader();
        }

        /// <summary>
        /// As in FindServers, endpointUrl and localeIds are ignored. Only profileUris filters the
        /// registered endpoints.
        /// </summary>
        public IAsyncResult BeginGetEndpoints(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection profileUris, AsyncCallback callback, object callbackData)
        {
            return Complete(() => DiscoveryRegistry.GetEndpoints(m_url, profileUris), callback, callbackData);
        }

        public ResponseHeader EndGetEndpoints(IAsyncResult result, out EndpointDescriptionCollection endpoints)
        {
            endpoints = End<EndpointDescriptionCollection>(result);
            return new ResponseHeader();
        }

        /// <summary>
        /// The serverCapabilityFilter argument is ignored, so every registered discovery URL is
        /// returned. In OPC UA, only servers that have all the listed capabilities would be
        /// returned.
        /// </summary>
        public IAsyncResult BeginFindServersOnNetwork(RequestHeader requestHeader, uint startingRecordId, uint maxRecordsToReturn, StringCollection serverCapabilityFilter, AsyncCallback callback, object callbackData)
        {
            return Complete(() => DiscoveryRegistry.FindServersOnNetwork(m_url, startingRecordId, maxRecordsToReturn), callback, callbackData);
        }

        public ResponseHeader EndFindServersOnNetwork(IAsyncResult result, out DateTime lastCounterResetTime, out ServerOnNetworkCollection servers)
        {
            servers = End<ServerOnNetworkCollection>(result);
            // This value is not a server's record-counter reset time. It is the last write time of
            // UaServers.xml, or DateTime.MinValue when the file is missing. Record IDs are
            // renumbered from 1 on every call, so they stay stable only while the file is
            // unchanged.
            lastCounterResetTime = DiscoveryRegistry.LastChangeTime;
            return new ResponseHeader();
        }
    }

    /// <summary>
    /// The servers known to the discovery stand-in, read from "UaServers.xml" in the directory of this assembly:
    /// <code>
    /// &lt;Servers&gt;
    ///   &lt;Server ApplicationUri="urn:plc:Demo" ApplicationName="Demo" ProductUri="urn:demo" DiscoveryUrl="opc.tcp://plc:4840"&gt;
    ///     &lt;Endpoint EndpointUrl="opc.tcp://plc:4840" SecurityMode="None" SecurityPolicyUri="http://opcfoundation.org/UA/SecurityPolicy#None" SecurityLevel="0" /&gt;
    ///   &lt;/Server&gt;
    /// &lt;/Servers&gt;
    /// </code>
    /// An Endpoint without TransportProfileUri uses UA TCP; each endpoint accepts anonymous users.
    /// </summary>
    public static class DiscoveryRegistry
    {
        public const string FileName = "UaServers.xml";

        /// <summary>The registration file: "UaServers.xml" in the directory of this assembly (the program directory).</summary>
        public static string FilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(DiscoveryRegistry).Assembly.Location), FileName); }
        }

        public static DateTime LastChangeTime
        {
            get
            {
                return File.Exists(FilePath) ? File.GetLastWriteTimeUtc(FilePath) : DateTime.MinValue;
            }
        }

        private class Registration
        {
            public ApplicationDescription Server;
            public List<EndpointDescription> Endpoints = new List<EndpointDescription>();
        }

        private static List<Registration> Load()
        {
            List<Registration> servers = new List<Registration>();
            string path = FilePath;
            if (!File.Exists(path)) return servers;

            XmlDocument document = new XmlDocument() { XmlResolver = null };
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Server"))
            {
                Registration registration = new Registration();
                registration.Server = new ApplicationDescription()
                {
                    ApplicationUri = element.GetAttribute("ApplicationUri"),
                    ApplicationName = new LocalizedText(element.GetAttribute("ApplicationName")),
                    ProductUri = element.GetAttribute("ProductUri"),
                    ApplicationType = ApplicationType.Server
                };
                registration.Server.DiscoveryUrls.Add(element.GetAttribute("DiscoveryUrl"));

                foreach (XmlElement item in element.SelectNodes("Endpoint"))
                {
                    EndpointDescription endpoint = new EndpointDescription()
                    {
                        EndpointUrl = item.GetAttribute("EndpointUrl"),
                        SecurityMode = (MessageSecurityMode)Enum.Parse(typeof(MessageSecurityMode), item.GetAttribute("SecurityMode"), true),
                        SecurityPolicyUri = item.GetAttribute("SecurityPolicyUri"),
                        SecurityLevel = item.HasAttribute("SecurityLevel") ? Byte.Parse(item.GetAttribute("SecurityLevel"), CultureInfo.InvariantCulture) : (byte)0,
                        TransportProfileUri = item.HasAttribute("TransportProfileUri") ? item.GetAttribute("TransportProfileUri") : TransportProfiles.UaTcp,
                        Server = registration.Server
                    };
                    endpoint.UserIdentityTokens.Add(new UserTokenPolicy() { PolicyId = "0", TokenType = UserTokenType.Anonymous });
                    registration.Endpoints.Add(endpoint);
                }
                servers.Add(registration);
            }
            return servers;
        }

        /// <summary>True if both URLs name the same scheme, host (local names count as one), port and path.</summary>
        private static bool SameUrl(Uri url, string text)
        {
            Uri other;
            if (!Uri.TryCreate(text, UriKind.Absolute, out other)) return false;
            if (!String.Equals(url.Scheme, other.Scheme, StringComparison.OrdinalIgnoreCase) || url.Port != other.Port) return false;
            if (!SecurityUtils.AreDomainsEqual(url.DnsSafeHost, other.DnsSafeHost)) return false;
            return String.Equals(TrimPath(url.AbsolutePath), TrimPath(other.AbsolutePath), StringComparison.OrdinalIgnoreCase);
        }

        private static string TrimPath(string path)
        {
            path = path.TrimEnd('/');
            return path.EndsWith("/discovery", StringComparison.OrdinalIgnoreCase) ? path.Substring(0, path.Length - 10) : path;
        }

        /// <summary>The registrations whose discovery or endpoint URL is the URL; BadCommunicationError if there is none.</summary>
        private static List<Registration> Find(Uri url)
        {
            List<Registration> found = new List<Registration>();
            foreach (Registration registration in Load())
            {
                bool match = registration.Server.DiscoveryUrls.Exists(u => SameUrl(url, u)) || registration.Endpoints.Exists(e => SameUrl(url, e.EndpointUrl));
                if (match) found.Add(registration);
            }
            if (found.Count == 0) throw new StatusException(StatusCodes.BadCommunicationError, "No OPC UA server is known at {0}.", url);
            return found;
        }

        public static ApplicationDescriptionCollection FindServers(Uri url, IList<string> serverUris)
        {
            ApplicationDescriptionCollection servers = new ApplicationDescriptionCollection();
            foreach (Registration registration in Find(url))
            {
                if (serverUris != null && serverUris.Count > 0 && !serverUris.Contains(registration.Server.ApplicationUri)) continue;
                servers.Add(registration.Server);
            }
            return servers;
        }

        public static EndpointDescriptionCollection GetEndpoints(Uri url, IList<string> profileUris)
        {
            EndpointDescriptionCollection endpoints = new EndpointDescriptionCollection();
            foreach (Registration registration in Find(url))
            {
                foreach (EndpointDescription endpoint in registration.Endpoints)
                {
                    if (profileUris != null && profileUris.Count > 0 && !profileUris.Contains(endpoint.TransportProfileUri)) continue;
                    endpoints.Add(endpoint);
                }
            }
            return endpoints;
        }

        /// <summary>The discovery URLs of all registered servers, numbered in file order, when the URL is a registered one.</summary>
        public static ServerOnNetworkCollection FindServersOnNetwork(Uri url, uint startingRecordId, uint maxRecordsToReturn)
        {
            Find(url);
            ServerOnNetworkCollection servers = new ServerOnNetworkCollection();
            uint recordId = 0;
            foreach (Registration registration in Load())
            {
                foreach (string discoveryUrl in registration.Server.DiscoveryUrls)
                {
                    recordId++;
                    if (recordId < startingRecordId) continue;
                    if (maxRecordsToReturn != 0 && servers.Count >= maxRecordsToReturn) return servers;
                    servers.Add(new ServerOnNetwork() { RecordId = recordId, ServerName = registration.Server.ApplicationName.Text, DiscoveryUrl = discoveryUrl });
                }
            }
            return servers;
        }
    }

    /// <summary>
    /// The client of the session services. This stand-in has no OPC UA transport: every call completes with
    /// BadCommunicationError.
    /// </summary>
    public class SessionClient : ClientBase
    {
        private SessionClient(TransportChannel channel) : base(channel) { }

        public static SessionClient Create(object application, EndpointDescription endpoint, EndpointConfiguration configuration, ApplicationThreadPool threadPool)
        {
            if (endpoint == null) throw new ArgumentNullException("endpoint");
            return new SessionClient(new TransportChannel(endpoint, configuration ?? new EndpointConfiguration()));
        }

        public EndpointDescription EndpointDescription { get { return TransportChannel.EndpointDescription; } }
        public EndpointConfiguration EndpointConfiguration { get { return TransportChannel.EndpointConfiguration; } }

        private IAsyncResult NoTransport(AsyncCallback callback, object callbackData)
        {
            string url = EndpointDescription.EndpointUrl;
            return Complete(() => { throw new StatusException(StatusCodes.BadCommunicationError, "Cannot reach {0}: this SDK stand-in has no OPC UA transport.", url); }, callback, callbackData);
        }

        private static ResponseHeader NoResponse(IAsyncResult result)
        {
            End<object>(result);
            return new ResponseHeader();
        }

        public ResponseHeader CloseSession(RequestHeader requestHeader, bool deleteSubscriptions) { return NoResponse(BeginCloseSession(requestHeader, deleteSubscriptions, null, null)); }

        public IAsyncResult BeginCreateSession(RequestHeader requestHeader, ApplicationDescription clientDescription, string serverUri, string endpointUrl, string sessionName, byte[] clientNonce, byte[] clientCertificate, double requestedSessionTimeout, uint maxResponseMessageSize, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndCreateSession(IAsyncResult result, out NodeId sessionId, out NodeId authenticationToken, out double revisedSessionTimeout, out byte[] serverNonce, out byte[] serverCertificate, out EndpointDescriptionCollection serverEndpoints, out SignedSoftwareCertificateCollection serverSoftwareCertificates, out SignatureData serverSignature, out uint maxRequestMessageSize)
        {
            // These out values are never read by callers. NoResponse rethrows the
            // BadCommunicationError fault, so none of the values a server would fill in ever reach
            // the caller.
            sessionId = null; authenticationToken = null; revisedSessionTimeout = 0; serverNonce = null; serverCertificate = null; serverEndpoints = null; serverSoftwareCertificates = null; serverSignature = null; maxRequestMessageSize = 0;
            return NoResponse(result);
        }

        public IAsyncResult BeginActivateSession(RequestHeader requestHeader, SignatureData clientSignature, SignedSoftwareCertificateCollection clientSoftwareCertificates, StringCollection localeIds, ExtensionObject userIdentityToken, SignatureData userTokenSignature, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndActivateSession(IAsyncResult result, out byte[] serverNonce, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { serverNonce = null; results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginCloseSession(RequestHeader requestHeader, bool deleteSubscriptions, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndCloseSession(IAsyncResult result) { return NoResponse(result); }

        public IAsyncResult BeginCancel(RequestHeader requestHeader, uint requestHandle, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndCancel(IAsyncResult result, out uint cancelCount) { cancelCount = 0; return NoResponse(result); }

        public IAsyncResult BeginAddNodes(RequestHeader requestHeader, AddNodesItemCollection nodesToAdd, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndAddNodes(IAsyncResult result, out AddNodesResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginAddReferences(RequestHeader requestHeader, AddReferencesItemCollection referencesToAdd, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndAddReferences(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginDeleteNodes(RequestHeader requestHeader, DeleteNodesItemCollection nodesToDelete, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndDeleteNodes(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginDeleteReferences(RequestHeader requestHeader, DeleteReferencesItemCollection referencesToDelete, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndDeleteReferences(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginBrowse(RequestHeader requestHeader, ViewDescription view, uint requestedMaxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndBrowse(IAsyncResult result, out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginBrowseNext(RequestHeader requestHeader, bool releaseContinuationPoints, ByteStringCollection continuationPoints, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndBrowseNext(IAsyncResult result, out BrowseResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginTranslateBrowsePathsToNodeIds(RequestHeader requestHeader, BrowsePathCollection browsePaths, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndTranslateBrowsePathsToNodeIds(IAsyncResult result, out BrowsePathResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginRegisterNodes(RequestHeader requestHeader, NodeIdCollection nodesToRegister, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndRegisterNodes(IAsyncResult result, out NodeIdCollection registeredNodeIds) { registeredNodeIds = null; return NoResponse(result); }

        public IAsyncResult BeginUnregisterNodes(RequestHeader requestHeader, NodeIdCollection nodesToUnregister, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndUnregisterNodes(IAsyncResult result) { return NoResponse(result); }

        public IAsyncResult BeginQueryFirst(RequestHeader requestHeader, ViewDescription view, NodeTypeDescriptionCollection nodeTypes, ContentFilter filter, uint maxDataSetsToReturn, uint maxReferencesToReturn, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndQueryFirst(IAsyncResult result, out QueryDataSetCollection queryDataSets, out byte[] continuationPoint, out ParsingResultCollection parsingResults, out DiagnosticInfoCollection diagnosticInfos, out ContentFilterResult filterResult)
        {
            queryDataSets = null; continuationPoint = null; parsingResults = null; diagnosticInfos = null; filterResult = null;
            return NoResponse(result);
        }

        public IAsyncResult BeginQueryNext(RequestHeader requestHeader, bool releaseContinuationPoint, byte[] continuationPoint, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndQueryNext(IAsyncResult result, out QueryDataSetCollection queryDataSets, out byte[] revisedContinuationPoint) { queryDataSets = null; revisedContinuationPoint = null; return NoResponse(result); }

        public IAsyncResult BeginRead(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndRead(IAsyncResult result, out DataValueCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginHistoryRead(RequestHeader requestHeader, ExtensionObject historyReadDetails, TimestampsToReturn timestampsToReturn, bool releaseContinuationPoints, HistoryReadValueIdCollection nodesToRead, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndHistoryRead(IAsyncResult result, out HistoryReadResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginWrite(RequestHeader requestHeader, WriteValueCollection nodesToWrite, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndWrite(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginHistoryUpdate(RequestHeader requestHeader, ExtensionObjectCollection historyUpdateDetails, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndHistoryUpdate(IAsyncResult result, out HistoryUpdateResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginCall(RequestHeader requestHeader, CallMethodRequestCollection methodsToCall, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndCall(IAsyncResult result, out CallMethodResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginCreateMonitoredItems(RequestHeader requestHeader, uint subscriptionId, TimestampsToReturn timestampsToReturn, MonitoredItemCreateRequestCollection itemsToCreate, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndCreateMonitoredItems(IAsyncResult result, out MonitoredItemCreateResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginModifyMonitoredItems(RequestHeader requestHeader, uint subscriptionId, TimestampsToReturn timestampsToReturn, MonitoredItemModifyRequestCollection itemsToModify, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndModifyMonitoredItems(IAsyncResult result, out MonitoredItemModifyResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginSetMonitoringMode(RequestHeader requestHeader, uint subscriptionId, MonitoringMode monitoringMode, UInt32Collection monitoredItemIds, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndSetMonitoringMode(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginSetTriggering(RequestHeader requestHeader, uint subscriptionId, uint triggeringItemId, UInt32Collection linksToAdd, UInt32Collection linksToRemove, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndSetTriggering(IAsyncResult result, out StatusCodeCollection addResults, out DiagnosticInfoCollection addDiagnosticInfos, out StatusCodeCollection removeResults, out DiagnosticInfoCollection removeDiagnosticInfos)
        {
            addResults = null; addDiagnosticInfos = null; removeResults = null; removeDiagnosticInfos = null;
            return NoResponse(result);
        }

        public IAsyncResult BeginDeleteMonitoredItems(RequestHeader requestHeader, uint subscriptionId, UInt32Collection monitoredItemIds, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndDeleteMonitoredItems(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginCreateSubscription(RequestHeader requestHeader, double requestedPublishingInterval, uint requestedLifetimeCount, uint requestedMaxKeepAliveCount, uint maxNotificationsPerPublish, bool publishingEnabled, byte priority, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndCreateSubscription(IAsyncResult result, out uint subscriptionId, out double revisedPublishingInterval, out uint revisedLifetimeCount, out uint revisedMaxKeepAliveCount)
        {
            subscriptionId = 0; revisedPublishingInterval = 0; revisedLifetimeCount = 0; revisedMaxKeepAliveCount = 0;
            return NoResponse(result);
        }

        public IAsyncResult BeginModifySubscription(RequestHeader requestHeader, uint subscriptionId, double requestedPublishingInterval, uint requestedLifetimeCount, uint requestedMaxKeepAliveCount, uint maxNotificationsPerPublish, byte priority, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndModifySubscription(IAsyncResult result, out double revisedPublishingInterval, out uint revisedLifetimeCount, out uint revisedMaxKeepAliveCount)
        {
            revisedPublishingInterval = 0; revisedLifetimeCount = 0; revisedMaxKeepAliveCount = 0;
            return NoResponse(result);
        }

        public IAsyncResult BeginSetPublishingMode(RequestHeader requestHeader, bool publishingEnabled, UInt32Collection subscriptionIds, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndSetPublishingMode(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginPublish(RequestHeader requestHeader, SubscriptionAcknowledgementCollection subscriptionAcknowledgements, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndPublish(IAsyncResult result, out uint subscriptionId, out UInt32Collection availableSequenceNumbers, out bool moreNotifications, out NotificationMessage notificationMessage, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            subscriptionId = 0; availableSequenceNumbers = null; moreNotifications = false; notificationMessage = null; results = null; diagnosticInfos = null;
            return NoResponse(result);
        }

        public IAsyncResult BeginRepublish(RequestHeader requestHeader, uint subscriptionId, uint retransmitSequenceNumber, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndRepublish(IAsyncResult result, out NotificationMessage notificationMessage) { notificationMessage = null; return NoResponse(result); }

        public IAsyncResult BeginTransferSubscriptions(RequestHeader requestHeader, UInt32Collection subscriptionIds, bool sendInitialValues, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndTransferSubscriptions(IAsyncResult result, out TransferResultCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }

        public IAsyncResult BeginDeleteSubscriptions(RequestHeader requestHeader, UInt32Collection subscriptionIds, AsyncCallback callback, object callbackData) { return NoTransport(callback, callbackData); }
        public ResponseHeader EndDeleteSubscriptions(IAsyncResult result, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) { results = null; diagnosticInfos = null; return NoResponse(result); }
    }
}
