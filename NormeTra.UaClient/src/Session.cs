using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    public partial class Session : IDisposable, IMapperContext
    {
        #region Public Members

        #region Public properties
        /// <summary>
        /// Gets the application manager.
        /// </summary>
        /// <value>The application.</value>
        public ApplicationInstance Application { get; private set; }
        
        /// <summary>
        /// Gets the session id.
        /// </summary>
        /// <value>The session id.</value>
        public NodeId SessionId
        {
            get
            {
                return m_sessionId;
            }
        }

        /// <summary>
        /// Gets or sets the Cache control.
        /// </summary>
        /// <value>The cache control.</value>
        public CacheManager Cache { get; private set; }

        /// <summary>
        /// Gets or sets the Model control.
        /// </summary>
        /// <value>The model control.</value>
        public ModelManager Model { get; private set; }

        /// <summary>
        /// Gets or sets the application defined context data for this session.
        /// </summary>
        /// <value>The user data.</value>
        public object UserData { get; set; }

        /// <summary>
        /// Gets or sets the DefaultRequestSettings.
        /// </summary>
        /// <value>The default request settings.</value>
        public RequestSettings DefaultRequestSettings { get; set; }
        
        /// <summary>
        /// Gets or sets the name for the session assigned by the client.
        /// </summary>
        /// <value>The name of the session.</value>
        public string SessionName { get; set; }

        /// <summary>
        /// Gets the current identity used for the session.
        /// </summary>
        /// <value>The user identity.</value>
        public UserIdentity UserIdentity { get; set; }
        
        /// <summary>
        /// Gets or sets the list of preferred locales.
        /// </summary>
        /// <value>The preferred locales.</value>
        public IList<string> PreferredLocales { get; set; }

        /// <summary>
        /// Gets or sets the lifetime of a secure channel in seconds.
        /// </summary>
        /// <value>The secure channel lifetime.</value>
        public int SecureChannelLifetime { get; set; }
        
        /// <summary>
        /// Gets or sets the secure channel timeout.
        /// </summary>
        /// <value>The secure channel timeout.</value>
        public int SecureChannelTimeout { get; set; }

        /// <summary>
        /// Gets or sets the session timeout.
        /// </summary>
        /// <value>The session timeout.</value>
        public int SessionTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the revised session timeout.
        /// </summary>
        /// <value>The reviced session timeout.</value>
        public double RevicedSessionTimeout
        {
            get
            {
                return m_revisedSessionTimeout;
            }
        }

        /// <summary>
        /// Gets or sets the time to wait between sending pings to the server. 
        /// </summary>
        /// <value>The watchdog cycle time.</value>
        public uint WatchdogCycleTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time to wait for a response to a watchdog ping.
        /// </summary>
        /// <value>The watchdog timeout.</value>
        public uint WatchdogTimeout {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic reconnect].
        /// </summary>
        /// <value><c>true</c> if [automatic reconnect]; otherwise, <c>false</c>.</value>
        public bool AutomaticReconnect {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [retry initial connect].
        /// </summary>
        /// <value><c>true</c> if [retry initial connect]; otherwise, <c>false</c>.</value>
        public RetryInitialConnect RetryInitialConnect
		{
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the delay before attempting to reconnect the session after a disconnect.
        /// </summary>
        /// <value>The reconnect delay.</value>
        public uint ReconnectDelay {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time to wait before giving up on a reconnect operation.
        /// </summary>
        /// <value>The reconnect timeout.</value>
        public uint ReconnectTimeout {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ReconnectCreateSubscriptionsDelay.
        /// </summary>
        /// <value>The reconnect create subscriptions delay.</value>
        public uint ReconnectCreateSubscriptionsDelay
		{
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the publish pipeline depth.
        /// </summary>
        /// <value>The publish pipeline depth.</value>
        public uint PublishPipelineDepth
		{
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the publish timeout.
        /// </summary>
        /// <value>The publish timeout.</value>
        public int PublishTimeout
		{
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value indicating whether the server's dns-name and port provided in the discovery-url should be used.
        /// </summary>
        /// <value>
        /// If <c>true</c>, the server's dns-name and port provided in the discovery-url are used.
        /// If <c>false</c>, the information in the resolved endpoint-url is used.
        /// </value>
        public bool UseDnsNameAndPortFromDiscoveryUrl
		{
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether credentials are sent over an insecure connection.
        /// </summary>
        /// <value><c>true</c> if [allow insecure credentials]; otherwise, <c>false</c>.</value>
        public bool AllowInsecureCredentials {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the endpoint descriptions received from the server if at least one Discovery service method was called.
        /// </summary>
        /// <value>The server endpoints.</value>
        public UaBase.EndpointDescription EndpointDescription {
            get;
            set;
        }

        /// <summary>
        /// Gets the connection status.
        /// </summary>
        /// <value>The connection status.</value>
        public ServerConnectionStatus ConnectionStatus { get; private set; }
        
        /// <summary>
        /// Gets or sets the alternit endpoint urls.
        /// </summary>
        /// <value>The alternative endpoint urls.</value>
        public IList<string> AlternativeEndpointUrls { get; set; }
        
        /// <summary>
        /// Gets or sets the Default timestamp to return.
        /// </summary>
        /// <value>The default timestamps to return.</value>
        public TimestampsToReturn DefaultTimestampToReturn
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the context used when serializing/deserializing messages.
        /// </summary>
        /// <value>The message context.</value>
        public MessageContext MessageContext
        {
            get
            {
                // There is no message context until an underlying SessionClient exists. Before
                // connecting, this and the related table properties return null.
                if (m_session != null) {
                    return m_session.MessageContext;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the table containing the namespaces imported from the server.
        /// </summary>
        /// <value>The namespace uris.</value>
        public NamespaceTable NamespaceUris
        {
            get
            {
                if (m_session != null && m_session.MessageContext != null) {
                    return m_session.MessageContext.NamespaceUris;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the table containing the server uris imported from the server.
        /// </summary>
        /// <value>The server uris.</value>
        public StringTable ServerUris
        {
            get
            {
                if (m_session != null && m_session.MessageContext != null) {
                    return m_session.MessageContext.ServerUris;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the factory.
        /// </summary>
        /// <value>The factory.</value>
        public EncodeableFactory Factory
        {
            get
            {
                if (m_session != null && m_session.MessageContext != null) {
                    return m_session.MessageContext.Factory;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the internal session.
        /// </summary>
        /// <value>The internal session.</value>
        protected SessionClient InternalSession
        {
            get
            {
                return m_session;
            }
        }

        /// <summary>
        /// Gets the subscription count.
        /// </summary>
        /// <value>The subscription count.</value>
        public int SubscriptionCount
        {
            get
            {
                // 0 is reported instead of failing when the dictionary is missing.
                if (m_subscriptions != null) {
                    return m_subscriptions.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the subscriptions.
        /// </summary>
        /// <value>The subscriptions.</value>
        public List<Subscription> Subscriptions
        {
            get
            {
                // Return a copy of the values so that callers can iterate while the session adds
                // or removes subscriptions. The copy does not follow later changes.
                return new List<Subscription>(m_subscriptions.Values);
            }
        }

        /// <summary>
        /// Gets the publish request count.
        /// </summary>
        /// <value>The publish request count.</value>
        public int PublishRequestCount
        {
            get
            {
                if (m_publishRequests != null)
                {
                    return m_publishRequests.Count;
                }

                return 0;
            }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Allows the user to get connection status change notifications.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Connection status changes can occur when the connection to the server status changes or the endpoint url
        /// is changed by a UpdateEndpoint event handler.
        /// </para>
        /// </remarks>
        public event ServerConnectionStatusUpdateEventHandler ConnectionStatusUpdate {
            add
            {
                ServerConnectionStatusUpdateEventHandler handler = m_ServerConnectionStatusUpdate;
                ServerConnectionStatusUpdateEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    ServerConnectionStatusUpdateEventHandler newHandler = (ServerConnectionStatusUpdateEventHandler)Delegate.Combine(originalHandler, value);
                    // Lock-free subscribe. If another thread replaced the delegate between the
                    // read and the CompareExchange, the returned value differs from
                    // originalHandler and the combine is retried on the newer list, so no
                    // concurrent add or remove is lost.
                    handler = Interlocked.CompareExchange(ref m_ServerConnectionStatusUpdate, newHandler, originalHandler);
                } while (handler != originalHandler);
            }

            remove
            {
                ServerConnectionStatusUpdateEventHandler handler = m_ServerConnectionStatusUpdate;
                ServerConnectionStatusUpdateEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    // Same compare-and-swap retry as the add accessor. Delegate.Remove returns the
                    // list unchanged when the handler was never added, so removing an unknown
                    // handler does nothing.
                    ServerConnectionStatusUpdateEventHandler newHandler = (ServerConnectionStatusUpdateEventHandler)Delegate.Remove(originalHandler, value);
                    handler = Interlocked.CompareExchange(ref m_ServerConnectionStatusUpdate, newHandler, originalHandler);
                } while (handler != originalHandler);
            }
        }

        /// <summary>
        /// Raised when an error occurs trying to validate the server when connecting.
        /// </summary>
        /// <remarks>
        ///     <p> Errors reported by this event are now reported by the 
        /// Application.UntrustedCertificate event instead. This event is obsolete.
        ///     </p>
        /// </remarks>
        [Obsolete("Errors reported by this event are now reported by the Application.UntrustedCertificate event instead.")]
        public event SessionValidationEventHandler SessionValidationError {
             add 
            {
                SessionValidationEventHandler handler = m_SessionValidationEventHandler;
                SessionValidationEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    SessionValidationEventHandler newHandler = (SessionValidationEventHandler)Delegate.Combine(originalHandler, value);
                    // Same lock-free combine-and-retry pattern as ConnectionStatusUpdate.
                    handler = Interlocked.CompareExchange(ref m_SessionValidationEventHandler, newHandler, originalHandler);
                } while (handler != originalHandler);
            }

            remove 
            {
                SessionValidationEventHandler handler = m_SessionValidationEventHandler;
                SessionValidationEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    SessionValidationEventHandler newHandler = (SessionValidationEventHandler)Delegate.Remove(originalHandler, value);
                    handler = Interlocked.CompareExchange(ref m_SessionValidationEventHandler, newHandler, originalHandler);
                } while (handler != originalHandler);
            }
        }

        /// <summary>
        /// Provides access to the update endpoint event handler. This event handler is raised when the
        /// Session.Connect method is called and can be used to update the endpoint for the connection.
        /// </summary>
        public event UpdateEndpointEventHandler UpdateEndpoint{
            add 
            {
                UpdateEndpointEventHandler handler = m_UpdateEndpointEventHandler;
                UpdateEndpointEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    UpdateEndpointEventHandler newHandler = (UpdateEndpointEventHandler)Delegate.Combine(originalHandler, value);
                    // Same lock-free combine-and-retry pattern. The handler list is written only
                    // through CompareExchange, so it is never observed half-updated.
                    handler = Interlocked.CompareExchange(ref m_UpdateEndpointEventHandler, newHandler, originalHandler);
                } while (handler != originalHandler);
            }

            remove 
            {
                UpdateEndpointEventHandler handler = m_UpdateEndpointEventHandler;
                UpdateEndpointEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    UpdateEndpointEventHandler newHandler = (UpdateEndpointEventHandler)Delegate.Remove(originalHandler, value);
                    handler = Interlocked.CompareExchange(ref m_UpdateEndpointEventHandler, newHandler, originalHandler);
                } while (handler != originalHandler);
            }
        }

        /// <summary>
        /// Raised when attempting to send unencrypted credentials to the server.
        /// </summary>
        public event InsecureCredentialsEventHandler InsecureCredentials{
             add 
            {
                InsecureCredentialsEventHandler handler = m_InsecureCredentialsEventHandler;
                InsecureCredentialsEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    InsecureCredentialsEventHandler newHandler = (InsecureCredentialsEventHandler)Delegate.Combine(originalHandler, value);
                    // Same lock-free combine-and-retry pattern. Whether this field is null affects
                    // certificate validation in BeginConnect(endpoint, ...).
                    handler = Interlocked.CompareExchange(ref m_InsecureCredentialsEventHandler, newHandler, originalHandler);
                } while (handler != originalHandler);
            }

            remove 
            {
                InsecureCredentialsEventHandler handler = m_InsecureCredentialsEventHandler;
                InsecureCredentialsEventHandler originalHandler;
                do {
                    originalHandler = handler;
                    InsecureCredentialsEventHandler newHandler = (InsecureCredentialsEventHandler)Delegate.Remove(originalHandler, value);
                    handler = Interlocked.CompareExchange(ref m_InsecureCredentialsEventHandler, newHandler, originalHandler);
                } while (handler != originalHandler);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Connects using the EndpointDescription selected using the specified SecuritySelection.
        /// </summary>
        /// <param name="discoveryUrl">The URL for the Discovery Endpoint.</param>
        /// <param name="securitySelection">The security selection strategy.</param>
        public void Connect(
            string discoveryUrl,
            SecuritySelection securitySelection)
        {
            IAsyncResult result = BeginConnect(
                discoveryUrl,
                securitySelection,
                null,
                RetryInitialConnect,
                null,
                null,
                null);

            EndConnect(result);
        }

        /// <summary>
        /// Connects using the EndpointDescription selected using the specified SecuritySelection.
        /// </summary>
        /// <param name="discoveryUrl">The URL for the Discovery Endpoint.</param>
        /// <param name="securitySelection">The security selection strategy.</param>
        /// <param name="settings">The settings.</param>
        public void Connect(
            string discoveryUrl,
            SecuritySelection securitySelection,
            RequestSettings settings)
        {
            IAsyncResult result = BeginConnect(
                discoveryUrl,
                securitySelection,
                null,
                RetryInitialConnect,
                settings,
                null,
                null);

            EndConnect(result);
        }

        /// <summary>
        /// Connects using the EndpointDescription selected using the specified SecuritySelection.
        /// </summary>
        /// <param name="discoveryUrl">The URL for the Discovery Endpoint.</param>
        /// <param name="securitySelection">The security selection strategy.</param>
        /// <param name="transportProfileUri">The type of the transport profile.</param>
        /// <param name="retryInitialConnect">Specifies if the initial connect should be retried.</param>
        /// <param name="settings">The settings.</param>
        public void Connect(
            string discoveryUrl,
            SecuritySelection securitySelection,
            string transportProfileUri,
            RetryInitialConnect retryInitialConnect,
            RequestSettings settings)
        {
            IAsyncResult result = BeginConnect(
                discoveryUrl,
                securitySelection,
                transportProfileUri,
                retryInitialConnect,
                settings,
                null,
                null);

            EndConnect(result);
        }
        
        /// <summary>
        /// Begins the connect.
        /// </summary>
        /// <param name="discoveryUrl">The discovery URL for the Server.</param>
        /// <param name="securitySelection">The security selection.</param>
        /// <param name="transportProfileUri">The transport profile URI.</param>
        /// <param name="retryInitialConnect">Specifies if the initial connect should be retried.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback invoked when BeginInvoke completes.</param>
        /// <param name="userData">Some user provided context object.</param>
        /// <returns>Returns an IAsyncResult that can be passed to the EndConnect method.</returns>
        public IAsyncResult BeginConnect(
            string discoveryUrl,
            SecuritySelection securitySelection,
            string transportProfileUri,
            RetryInitialConnect retryInitialConnect,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall(
                    "=> Session.BeginConnect(EndpointUrl={0}, SecuritySelection={1}, TransportProfileUri={2})",
                    discoveryUrl,
                    securitySelection,
                    transportProfileUri);
            }

            #region Argument checking
            if (discoveryUrl == null)
            {
                throw new ArgumentException("The discoveryUrl url must not be null.", "discoveryUrl");
            }
            // Uri.IsWellFormedUriString with UriKind.Absolute rejects relative paths and unescaped
            // text before the Uri constructor runs. A Uri constructor failure here would raise
            // UriFormatException instead of ArgumentException.
            if (!Uri.IsWellFormedUriString(discoveryUrl, UriKind.Absolute))
            {
                throw new ArgumentException("The discoveryUrl url must be a syntatically valid URL.", "discoveryUrl");
            }

            System.Uri discoveryUri = new System.Uri(discoveryUrl);

            // An absolute URI without a host (for example, a file-style URI) passes the
            // well-formed check, so the host is tested separately.
            if (String.IsNullOrEmpty(discoveryUri.DnsSafeHost))
            {
                throw new ArgumentException("The discoveryUrl url does not have a valid domain (syntax problem?): " + discoveryUrl, "discoveryUrl");
            }
            #endregion

            // check the that session is in a valid state to do a connect.
            CheckSessionState(State.Disconnected);
            // notify connect in progress.
            RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Connecting, StatusCodes.Good);
            TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Connecting {0}", discoveryUrl);

            ConnectAsyncResult result = null;
            try
            {
                // mark the session as connecting.
                ChangeSessionState(State.Connecting);

                // convert to URI object.
                Uri url = new Uri(discoveryUrl);

                // create an initial discovery client.
                DiscoveryClient discovery = DiscoveryClient.Create(
                    Application,
                    GetEndpointConfiguration(settings),
                    GetDiscoveryUrlFromUrl(url, transportProfileUri),
                    transportProfileUri,
                    m_threadPool);

                RequestHeader requestHeader = GetRequestHeader(settings);

                result = new ConnectAsyncResult(
                    callback,
                    userData,
                    (int)requestHeader.TimeoutHint)
                {
                    Discovery = discovery,
                    EndpointUrl = url,
                    UseSecurity = (securitySelection == SecuritySelection.BestAvailable),
                    TransportProfileUri = transportProfileUri,
                    RetryInitialConnect = (retryInitialConnect == RetryInitialConnect.Yes),
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings,
                    ConnectCounter = Interlocked.Increment(ref m_connectCounter),
                    Subscriptions = null
                };

                // fetch the endpoints from the server.
                result.InnerResult = discovery.BeginGetEndpoints(
                    requestHeader,
                    discoveryUrl.ToString(),
                    (PreferredLocales != null) ? new StringCollection(PreferredLocales) : new StringCollection(),
                    new StringCollection(),
                    OnGetEndpointsComplete,
                    result);

                return result;
            }
            catch (Exception e)
            {
                // A higher m_connectCounter means another connect started after this one. The
                // stale attempt hands back its result and leaves the session state and status
                // events to the newer attempt.
                if (result != null && result.ConnectCounter < m_connectCounter)
                {
                    return result;
                }

                TraceBase<TraceClientModuleInfo>.Error(e, "Error during BeginConnect.");
                // A failure that calls for a reconnect does not surface as an exception. The
                // caller receives the result while the reconnect cycle keeps running. This needs a
                // result, so it only applies once the ConnectAsyncResult has been built.
                if (ReconnectRequired(e, result) && result != null)
                {
                    BeginReconnectCycle(result, false);

                    return result;
                }

                // Every other failure undoes the Connecting state and notification raised above
                // before rethrowing, so the session can be connected again.
                ChangeSessionState(State.Disconnected);
                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Disconnected");
                throw;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginConnect");
                }
            }
        }

        /// <summary>
        /// Connects to the specified endpoint.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        public void Connect(UaBase.EndpointDescription endpoint)
        {
            Connect(endpoint, (RequestSettings)null);
        }

        /// <summary>
        /// Connects to the specified endpoint.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="settings">The settings.</param>
        public void Connect(
            UaBase.EndpointDescription endpoint,
            RequestSettings settings)
        {
            IAsyncResult result = BeginConnect(
                endpoint,
                this.RetryInitialConnect,
                settings,
                null,
                null);

            EndConnect(result);
        }

        /// <summary>
        /// Connects to the specified endpoint.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="retryInitialConnect">Specifies if the initial connect should be retried.</param>
        /// <param name="settings">The settings.</param>
        public void Connect(
            UaBase.EndpointDescription endpoint,
            RetryInitialConnect retryInitialConnect,
            RequestSettings settings)
        {
            IAsyncResult result = BeginConnect(
                endpoint,
                retryInitialConnect,
                settings,
                null,
                null);

            EndConnect(result);
        }

        /// <summary>
        /// Begins the connect.
        /// </summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <param name="retryInitialConnect">Specifies if the initial connect should be retried.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback invoked when BeginInvoke completes.</param>
        /// <param name="userData">Some user provided context object.</param>
        /// <returns>Returns an IAsyncResult that can be passed to the EndConnect method.</returns>
        public IAsyncResult BeginConnect(
            UaBase.EndpointDescription endpoint,
            RetryInitialConnect retryInitialConnect,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall(
                    "=> Session.BeginConnect(EndpointUrl={0})",
                    endpoint != null ? endpoint.EndpointUrl : null);
            }
            #region Argument checking and initial setup
            if (endpoint == null)
            {
                throw new ArgumentException("The endpoint must not be null.", "endpoint");
            }
            if (endpoint.EndpointUrl == null)
            {
                throw new ArgumentException("The EndpointUrl must not be null.", "endpointUrl");
            }
            if (!Uri.IsWellFormedUriString(endpoint.EndpointUrl, UriKind.Absolute))
            {
                throw new ArgumentException("The endpoint url must be a syntatically valid URL.", "endpointUrl");
            }

            System.Uri endpointUri = new System.Uri(endpoint.EndpointUrl);

            // Same host test as the discovery variant. The endpoint URL must name a host to
            // connect to.
            if (String.IsNullOrEmpty(endpointUri.DnsSafeHost))
            {
                throw new ArgumentException("The endpoint url does not have a valid domain (syntax problem?): " + endpoint.EndpointUrl, "endpointUrl");
            }
            if (Application.ApplicationCertificate != null)
            {
                // Reject an endpoint whose SecurityPolicyUri cannot be used with the client's own
                // certificate before any network traffic. This is skipped when the application has
                // no certificate.
                if (!SecurityUtils.DoesCertificateSupportSecurityPolicy(Application.ApplicationCertificate, endpoint.SecurityPolicyUri))
                {
                    throw new ArgumentException("The client does not support the SecurityPolicy provided by the selected endpoint (" + endpoint.SecurityPolicyUri + ")");
                }
            }

            string serverUri = null;
            if (endpoint.Server != null)
            {
                serverUri = endpoint.Server.ApplicationUri;

                // An empty ApplicationUri is accepted, except when a GatewayServerUri is given. In
                // that case the ApplicationUri identifies the target server behind the gateway.
                if (String.IsNullOrEmpty(serverUri))
                {
                    if (!String.IsNullOrEmpty(endpoint.Server.GatewayServerUri))
                    {
                        throw new ArgumentException("The Server.ApplicationUri must not be null when Server.GatewayServerUri is specified.", "endpointUrl");
                    }
                }
            }
            #endregion

            // check the that session is in a valid state to do a connect.
            CheckSessionState(State.Disconnected);

            // load the certificate to use for the secure channel.
            ICertificate serverCertificate = SecurityUtils.LoadCertificate(endpoint.ServerCertificate);
            // The chain is loaded from the same ServerCertificate blob, so that the full chain is
            // passed to validation together with the leaf.
            ICertificate[] serverCertificateChain = SecurityUtils.LoadCertificateChain(endpoint.ServerCertificate);

            // verify the server whenever a certificate is available or this is user name security
            if (endpoint.SecurityMode != MessageSecurityMode.None
                || (UserIdentity != null && UserIdentity.IdentityType == UserIdentityType.UserName))
            {
                // Any secured mode requires a server certificate. Only the None mode with a
                // user-name identity may arrive here without one.
                if (serverCertificate == null && endpoint.SecurityMode != MessageSecurityMode.None)
                {
                    throw new ArgumentException("The endpoint must have a certificate if using security.", "endpoint");
                }

                // validate unless insecure credentials are allowed or handled by the application.
                if (serverCertificate != null || (!AllowInsecureCredentials && m_InsecureCredentialsEventHandler == null))
                {
                    // This runs before the state changes to Connecting. A validation exception
                    // therefore leaves the session Disconnected, and no Connecting event is
                    // raised.
                    ValidateCertificate(serverCertificate, serverCertificateChain, serverUri, endpoint.EndpointUrl, endpoint.SecurityMode != MessageSecurityMode.None);
                }
            }

            ConnectAsyncResult result = null;

            try
            {
                // mark the session as connecting.
                ChangeSessionState(State.Connecting);

                // notify connect in progress by raising the event
                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Connecting, StatusCodes.Good);
                TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Connecting {0}", endpoint.EndpointUrl);

                // save the endpoint.
                EndpointDescription = endpoint;

                // create a session object.
                RequestHeader requestHeader = GetRequestHeader(settings);

                result = new ConnectAsyncResult(
                    callback,
                    userData,
                    (int)requestHeader.TimeoutHint)
                {
                    Discovery = null,
                    EndpointUrl = new System.Uri(endpoint.EndpointUrl),
                    Endpoint = endpoint,
                    UseSecurity = (endpoint.SecurityMode != MessageSecurityMode.None) ? true : false,
                    RetryInitialConnect = (retryInitialConnect == RetryInitialConnect.Yes),
                    TransportProfileUri = null,
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings,
                    ServerCertificate = serverCertificate,
                    ConnectCounter = Interlocked.Increment(ref m_connectCounter),
                    Subscriptions = null
                };

                // create the communication stack for the session.
                SessionClient session = result.Session = SessionClient.Create(
                    Application,
                    endpoint,
                    GetEndpointConfiguration(settings),
                    m_threadPool);

                // create session.
                result.ClientNonce = SecurityUtils.GetNonce(32);

                ApplicationDescription ad = GetApplicationDescription();
                // Run the product URI check on the description before it is sent in CreateSession.
                // An exception here goes through the catch below like any other connect failure.
                ApplicationLicenseManager.CheckProductUri(ad);

                // MaxMessageSize is an int in the endpoint configuration and is sent to the server
                // as an unsigned request size limit.
                uint maxRequestMessageSize = (uint)session.EndpointConfiguration.MaxMessageSize;

                session.BeginCreateSession(
                    requestHeader,
                    ad,
                    serverUri,
                    endpoint.EndpointUrl,
                    SessionName,
                    result.ClientNonce,
                    Application.ApplicationCertificate != null ?
                    Application.ApplicationCertificate.GetRawData() : null,
                    SessionTimeout != 0 ? SessionTimeout : 300000,
                    maxRequestMessageSize,
                    OnCreateSessionComplete,
                    result);

                return result;
            }
            catch (Exception e)
            {
                // Superseded by a newer connect (see m_connectCounter). Return without touching
                // the state that the newer attempt now owns.
                if (result != null && result.ConnectCounter < m_connectCounter)
                {
                    return result;
                }

                TraceBase<TraceClientModuleInfo>.Error(e, "Error during BeginConnect.");

                // Unlike the discovery variant, this one completes the async result first. Anyone
                // already waiting on its handle is released before the reconnect cycle takes over.
                if (ReconnectRequired(e, result) && result != null)
                {
                    // lowest level handling, breaks any wait handles
                    result.OperationCompleted();

                    BeginReconnectCycle(result, false);

                    return result;
                }

                // Undo the Connecting state so that a later BeginConnect passes
                // CheckSessionState(State.Disconnected) again.
                ChangeSessionState(State.Disconnected);
                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Disconnected {0}", endpoint.EndpointUrl);

                throw;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginConnect");
                }
            }

        }

        /// <summary>
        /// Ends an asynchronous Connect operation.
        /// </summary>
        /// <param name="result">An IAsyncResult returned by the BeginConnect call.</param>
        public void EndConnect(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndConnect(SessionId={0})", m_sessionId);
            }

            // The cast assumes the IAsyncResult came from one of this class's BeginConnect
            // methods. Any other implementation throws InvalidCastException.
            ConnectAsyncResult connectResult = (ConnectAsyncResult)result;

            try
            {
                try
                {
                    // WaitForComplete rethrows the failure of the asynchronous operation here,
                    // which is why the catch blocks below own the final state change.
                    AsyncResultBase.WaitForComplete(result);
                }
                catch (TimeoutException)
                {
                    // A timeout is rethrown only if the session has connected before or this call
                    // did not ask for initial retries. Otherwise it is swallowed and EndConnect
                    // returns without an exception.
                    if (m_connectedOnce || !connectResult.RetryInitialConnect)
                    {
                        ChangeSessionState(State.Disconnected);
                        RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                        TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Disconnected (Timeout) {0}", connectResult.EndpointUrl);
                        throw;
                    }
                }
                catch (Exception e)
                {
                    TraceBase<TraceClientModuleInfo>.Error(e, "Error during EndConnect.");

                    // Any other failure leaves the session Disconnected. The status carries the
                    // server's StatusCode when one is available, and otherwise
                    // BadCommunicationError.
                    ChangeSessionState(State.Disconnected);
                    StatusException statusException = e as StatusException;

                    // update status.
                    RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, (statusException != null) ? statusException.StatusCode : StatusCodes.BadCommunicationError);
                    TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Disconnected {0}", connectResult.EndpointUrl);

                    throw;
                }
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndConnect");
                }
            }
        }
        #endregion

        #endregion

        #region Private Fields

        /// <summary>
        /// The handlers for connection status updates.
        /// </summary>
        private ServerConnectionStatusUpdateEventHandler m_ServerConnectionStatusUpdate;

        /// <summary>
        /// The handlers for session validation errors.
        /// </summary>
        private SessionValidationEventHandler m_SessionValidationEventHandler;

        /// <summary>
        /// The handlers for endpoint updates.
        /// </summary>
        private UpdateEndpointEventHandler m_UpdateEndpointEventHandler;

        /// <summary>
        /// The handlers for insecure credentials confirmations.
        /// </summary>
        private InsecureCredentialsEventHandler m_InsecureCredentialsEventHandler;

        /// <summary>
        /// Observed states of a Session.
        /// </summary>
        private State m_state;
        
        /// <summary>
        /// Stores the object used to synchronize access to the session.
        /// </summary>
        private Object m_lock = new Object();

        /// <summary>
        /// The sequence number to use for request headers.
        /// </summary>
        private int m_requestCounter;

        /// <summary>
        /// Session Identifier.
        /// </summary>
        private NodeId m_sessionId;

        /// <summary>
        /// Authentication token.
        /// </summary>
        private NodeId m_authenticationToken;

        /// <summary>
        /// Revised session timeout value in milliseconds.
        /// </summary>
        private double m_revisedSessionTimeout;

        /// <summary>
        /// Server's challenge.
        /// </summary>
        private byte[] m_serverNonce;

        /// <summary>
        /// Server's X509 certificate.
        /// </summary>
        private ICertificate m_serverCertificate;

        /// <summary>
        /// Server's X509 certificate chain.
        /// </summary>
        private ICertificate[] m_serverCertificateChain;

        /// <summary>
        /// The endpoints supported by the server.
        /// </summary>
        private EndpointDescriptionCollection m_serverEndpoints;

        /// <summary>
        /// Software certificates owned by the server.
        /// </summary>
        private SignedSoftwareCertificateCollection m_serverSoftwareCertificates;

        /// <summary>
        /// The namespace table at the time the namespaces were imported.
        /// </summary>
        private NamespaceTable m_currentNamespaceTable;

        /// <summary>
        /// The maximum message size in bytes.
        /// </summary>
        private uint m_maxRequestMessageSize;

        /// <summary>
        /// The underlying session object.
        /// </summary>
        private SessionClient m_session;

        /// <summary>
        /// The timer used to perform the watchdog function.
        /// </summary>
        private Timer m_watchdogTimer;

        /// <summary>
        /// Whether a read operation is pending on the watchdog
        /// </summary>
        private Boolean m_watchdogReadPending;

        /// <summary>
        /// The time the watchdog read operation was triggered
        /// </summary>
        private long m_watchdogReadTime;

        /// <summary>
        /// The watchdog ping is failed counter 
        /// </summary>
        private int m_watchdogsFailedCount;

        /// <summary>
        /// The timer used to periodically attempt to reconnect.
        /// </summary>
        private Timer m_reconnectTimer;

        /// <summary>
        /// The recreate subscriptions timer
        /// </summary>
        private Timer m_recreateSubscriptionsTimer;

        /// <summary>
        /// The server shutdown timer.
        /// </summary>
        private Timer m_serverShutDownTimer;

        /// <summary>
        /// The current reconnect request
        /// </summary>
        private AsyncResultBase m_currentReconnectRequest;

        /// <summary>
        /// The outstanding publish requests sent to the server.
        /// </summary>
        private Dictionary<uint, PublishAsyncResult> m_publishRequests;

        /// <summary>
        /// Subscriptions by subscription id.
        /// </summary>
        private Dictionary<uint, Subscription> m_subscriptions;

        /// <summary>
        /// The number of times connect has been called. Used to invalidate outstanding connect operations.
        /// </summary>
        private int m_connectCounter;

        /// <summary>
        /// The last observed state
        /// </summary>
        private ServerState m_lastServerState;

        /// <summary>
        /// true when connected once, false otherwise
        /// </summary> 
        private bool m_connectedOnce;

        /// <summary>
        /// The thread pool used to send requests and receive responses.
        /// </summary>
        private ApplicationThreadPool m_threadPool;

        /// <summary>
        /// Whether the publish thread is active or not.
        /// </summary>
        private Boolean m_publishThreadActive;

        /// <summary>
        /// Queue for deferred post processing of publish requests.
        /// </summary>
        private Queue<Session.QueuePublishReponse> m_publishQueue;

        /// <summary>
        /// Current target for number of sent publish requests
        /// </summary>
        private int m_maxPublishCount;

        /// <summary>
        /// The set point based number of publish requests
        /// </summary>
        private int m_setPointPublishCount;

        /// <summary>
        /// The decrease amount for m_maxPublishCount when BadTooManyPublishRequests is received
        /// </summary>
        private int m_maxPublishDecrement;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new session.
        /// </summary>
        public Session()
        {
            Application = ApplicationInstance.Default;
            if (!Application.IsStarted)
            {
                // Any application passed in is started on demand, because session setup reads its
                // configuration extensions, certificate and thread pool.
                Application.Start(null, null);
            }

            this.Initialize();
        }

        /// <summary>
        /// Initializes the session with the application to use.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <exception cref="System.ArgumentNullException">application</exception>
        public Session(ApplicationInstance application)
		{
			if (application == null)
            {
                // A null application is rejected up front. Initialize dereferences it immediately.
                throw new ArgumentNullException("application");
            }

            Application = application;
            if (!Application.IsStarted)
            {
                Application.Start(null, null);
            }

            this.Initialize();
		}

        /// <summary>
        /// Initializes the new session instance.
        /// </summary>
        private void Initialize()
        {
            // load the settings.
            UaSchema.ClientSettings settings = Application.GetConfigurationExtension<UaSchema.ClientSettings>(true);

            // Missing client settings fall back to a default ClientSettings. Each zero value below
            // then picks its built-in default.
            if (settings == null)
            {
                settings = new UaSchema.ClientSettings();
            }

            UaSchema.TransportSettings transportSettings = Application.GetConfigurationExtension<UaSchema.TransportSettings>(true);
            
            if (transportSettings == null)
            {
                transportSettings = new UaSchema.TransportSettings();
            }
            
            // initialize configuration data.
            this.DefaultRequestSettings = new RequestSettings();
            this.DefaultRequestSettings.DiagnosticsMasks = (DiagnosticsMasks)settings.DiagnosticsMasks;
            // A RequestTimeout of 0 means "unset" and becomes 30000 ms.
            this.DefaultRequestSettings.OperationTimeout = (int)((settings.RequestTimeout != 0) ? settings.RequestTimeout : 30000);
            this.DefaultRequestSettings.RequestId = 0;
            // Fallback chain: MaxOperationsPerRequest, then the transport's MaxArrayLength, then
            // 65535. For example, 0 and 0 give 65535, and 0 and 1000 give 1000.
            this.DefaultRequestSettings.MaxOperationsPerRequest = (settings.MaxOperationsPerRequest != 0) ? settings.MaxOperationsPerRequest : (transportSettings.MaxArrayLength != 0) ? transportSettings.MaxArrayLength : 65535;
            
            this.SecureChannelLifetime = Application.DefaultEndpointConfiguration.ChannelLifetime;
            this.SecureChannelTimeout = Application.DefaultEndpointConfiguration.OperationTimeout;
            // A SessionTimeout of 0 in the configuration becomes 600000 ms (10 minutes).
            this.SessionTimeout = (int)((settings.SessionTimeout != 0) ? settings.SessionTimeout : 600000);
            // A watchdog ping every 5000 ms and a 10000 ms response wait unless configured. The
            // defaults allow a ping to take two cycles before it counts as late.
            this.WatchdogCycleTime = (uint)((settings.WatchdogCycleTime != 0) ? settings.WatchdogCycleTime : 5000);
            this.WatchdogTimeout = (uint)((settings.WatchdogTimeout != 0) ? settings.WatchdogTimeout : 10000);
            this.AutomaticReconnect = settings.AutomaticReconnect;
            this.RetryInitialConnect = settings.RetryInitialConnect ? RetryInitialConnect.Yes : RetryInitialConnect.No;
            this.ReconnectDelay = (uint)((settings.ReconnectDelay != 0) ? settings.ReconnectDelay : 10000);
            // The default reconnect timeout is half the reconnect delay. With the 10000 ms default
            // delay it is 5000 ms, so an attempt gives up before the next one is due.
            this.ReconnectTimeout = (settings.ReconnectTimeout != 0) ? settings.ReconnectTimeout : this.ReconnectDelay / 2;
            this.ReconnectCreateSubscriptionsDelay = settings.ReconnectCreateSubscriptionsDelay;
            // Starting target for outstanding publish requests. It is lowered by
            // m_maxPublishDecrement when the server reports too many.
            this.m_maxPublishCount = 100;
            this.ConnectionStatus = ServerConnectionStatus.Disconnected;
            this.DefaultTimestampToReturn = UaBase.TimestampsToReturn.Both;

            // create object containers.
            this.m_publishRequests = new Dictionary<uint, PublishAsyncResult>();
            this.m_subscriptions = new Dictionary<uint, Subscription>();
            this.m_publishQueue = new Queue<QueuePublishReponse>();

            if (Debugger.IsAttached)
            {
                // With a debugger attached, operations get 10 minutes so that stepping through
                // code does not time requests out. This overrides the configured RequestTimeout.
                this.DefaultRequestSettings.OperationTimeout = 10*60*1000; //10 minutes
            }

            // get the thread pool
            m_threadPool = Application.ThreadPool;

            // Use the application's shared pool when one exists. Only a pool created here is owned
            // by the session (see Dispose).
            if (m_threadPool == null)
            {
                uint minThreadCount = 10;
                uint maxRequestCount = 10000;

                UaSchema.ThreadPoolSettings threadPoolSettings = Application.GetConfigurationExtension<UaSchema.ThreadPoolSettings>(true);
                if (threadPoolSettings != null)
                {
                    // Configured values are raised to a floor: a MinThreadCount of 4 becomes 10,
                    // and a MaxRequestCount of 50 becomes 100. A 0 keeps the defaults of 10 and
                    // 10000.
                    minThreadCount = (threadPoolSettings.MinThreadCount != 0) ? Math.Max(threadPoolSettings.MinThreadCount, 10) : minThreadCount;
                    maxRequestCount = (threadPoolSettings.MaxRequestCount != 0) ? Math.Max(threadPoolSettings.MaxRequestCount, 100) : maxRequestCount;
                }

                // ensure reasonable limits.
                maxRequestCount = System.Math.Max(maxRequestCount, 10);

                m_threadPool = new ApplicationThreadPool((int)minThreadCount, (int)maxRequestCount);
                m_threadPool.PoolName = Application.ApplicationName;
            }

            // Created last because both managers receive this session and may read the settings
            // set above.
            this.Cache = new CacheManager(this);
            this.Model = new ModelManager(this);
        }

        #endregion
        #region Destructor
        /// <summary>
        /// Frees any unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Disposal releases the timers, the underlying session, publish requests and any pool
            // created by this session. No finalizer calls the false branch.
            Dispose(true);
        }
        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // nothing to do if already disposed.
            if (m_state != State.Disposed)
            {
                // release managed resources.
                if (disposing)
                {
                    // Each member is read into a local and cleared before disposal. Any later
                    // access to the field then sees null rather than a disposed timer or session.
                    Timer watchdogTimer = m_watchdogTimer;
                    m_watchdogTimer = null;

                    if (watchdogTimer != null)
                    {
                        watchdogTimer.Dispose();
                    }

                    Timer reconnectTimer = m_reconnectTimer;
                    m_reconnectTimer = null;

                    if (reconnectTimer != null)
                    {
                        reconnectTimer.Dispose();
                    }

                    SessionClient session = m_session;
                    m_session = null;

                    if (session != null)
                    {
                        session.Dispose();
                    }

                    // free the active publish requests.
                    if (m_publishRequests != null)
                    {
                        // Outstanding publish requests are disposed but left in the dictionary.
                        foreach (KeyValuePair<UInt32, PublishAsyncResult> request in m_publishRequests)
                        {
                            request.Value.Dispose();
                        }
                    }

                    ApplicationThreadPool threadPool = m_threadPool;
                    if (threadPool != null)
                    {
                        // The pool is disposed only if it is not the application's shared pool.
                        // The shared pool belongs to the application and other sessions may still
                        // use it.
                        if (Application == null || !Object.ReferenceEquals(threadPool, Application.ThreadPool))
                        {
                            threadPool.Dispose();
                        }
                    }
                }

                // Marking Disposed makes a second Dispose call a no-op.
                m_state = State.Disposed;
            }
        }
        #endregion
    }
}
