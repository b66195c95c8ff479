#region Using Directives
using System;
using System.Text;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Diagnostics.CodeAnalysis;

using NormeTra.UaBase;
#endregion

namespace NormeTra.UaClient
{
    /// <summary>
    /// Manages a session with an UA server.
    /// </summary>
    public partial class Session : IDisposable, IMapperContext
    {
        #region Public Methods
        /// <summary>
        /// Creates the user identity token for the endpoint.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <param name="endpoint">The endpoint to use to check.</param>
        /// <param name="serverCertificate">This is  Certificate for the Server that
        ///     will receive the user identity token. It is used to encrypt sensitive
        ///     data like passwords.</param>
        /// <param name="serverNonce">This is the server Nonce and it is used to
        ///     encrypt sensitive data like passwords.</param>
        /// <param name="tokenSignature">The token signature.</param>
        /// <exception cref="StatusException">StatusCodes.BadNotSupported, if the specified user token is not supported by the endpoint provided.</exception>
        /// <exception cref="StatusException">StatusCodes.BadSecurityPolicyRejected, if the server does not provide a certificate to encrypt the credentials</exception>
        private UserIdentityToken GetUserIdentityToken(
            UserIdentity identity,
            EndpointDescription endpoint,
            ICertificate serverCertificate,
            byte[] serverNonce,
            out SignatureData tokenSignature)
        {
            tokenSignature = null;

            UserTokenPolicy policy = null;

            // A null endpoint or token list leaves policy null, and only the anonymous fallback at
            // the end can then succeed.
            if (endpoint != null && endpoint.UserIdentityTokens != null)
            {
                // Policies are searched in the endpoint's order, and the first match wins even if
                // a later policy of the same type is stronger.
                foreach (UserTokenPolicy userTokenPolicy in endpoint.UserIdentityTokens)
                {
                    // select the first policy matching the user identity.
                    if (identity == null && userTokenPolicy.TokenType == UserTokenType.Anonymous)
                    {
                        policy = userTokenPolicy;
                        break;
                    }

                    if (identity != null && identity.IdentityType == UserIdentityType.Anonymous && userTokenPolicy.TokenType == UserTokenType.Anonymous)
                    {
                        policy = userTokenPolicy;
                        break;
                    }

                    if (identity != null && identity.IdentityType == UserIdentityType.UserName && userTokenPolicy.TokenType == UserTokenType.UserName)
                    {
                        policy = userTokenPolicy;
                        break;
                    }

                    if (identity != null && identity.IdentityType == UserIdentityType.Certificate && userTokenPolicy.TokenType == UserTokenType.Certificate)
                    {
                        policy = userTokenPolicy;
                        break;
                    }

                    // Issued tokens match only when the identity's XmlTokenType is equal to the
                    // policy's IssuedTokenType.
                    if (identity != null && identity.IdentityType == UserIdentityType.XmlToken && userTokenPolicy.TokenType == UserTokenType.IssuedToken && identity.XmlTokenType == userTokenPolicy.IssuedTokenType)
                    {
                        policy = userTokenPolicy;
                        break;
                    }
                }
            }

            // check for valid token.
            if (policy != null)
            {
                TraceBase<TraceClientModuleInfo>.Info("GetUserIdentityToken: TokenType={0} SecurityPolicyUri={1}", policy.TokenType, policy.SecurityPolicyUri);

                // A policy's own SecurityPolicyUri takes precedence. An empty value falls back to
                // the endpoint's policy, which then selects the encryption or signing algorithm
                // below.
                string effectiveSecurityPolicyUri = policy.SecurityPolicyUri;

                if (endpoint != null && String.IsNullOrEmpty(effectiveSecurityPolicyUri))
                {
                    effectiveSecurityPolicyUri = endpoint.SecurityPolicyUri;
                }

                // anonymous has no token.
                if (policy.TokenType == UserTokenType.Anonymous)
                {
                    // create anonymous identity token.
                    AnonymousIdentityToken anonymousToken = new AnonymousIdentityToken();

                    // policy must be specified.
                    anonymousToken.PolicyId = policy.PolicyId;

                    // empty signature for anonymous.
                    tokenSignature = new SignatureData();

                    // all done.
                    return anonymousToken;
                }

                // check for username token.
                if (policy.TokenType == UserTokenType.UserName)
                {
                    UserNameIdentityToken token = new UserNameIdentityToken();

                    // policy must be specified.
                    token.PolicyId = policy.PolicyId;

                    // specify the unencrypted password and encoding.
                    token.UserName = identity.UserName;
                    // The plain password is kept in DecryptedPassword. Password is set here only
                    // in the plaintext branch; in the other branches it is left to Encrypt.
                    token.DecryptedPassword = identity.Password;

                    // encrypt the user name and password.
                    if (serverCertificate != null)
                    {
                        TraceBase<TraceClientModuleInfo>.Info("Encypting UserName: Certificate={0} Nonce={1} Policy={2}", serverCertificate.Thumbprint, ((ByteString)serverNonce).ToString(), effectiveSecurityPolicyUri);

                        token.Encrypt(serverCertificate.InternalCertificate, serverNonce, effectiveSecurityPolicyUri);

                        // A null EncryptionAlgorithm after Encrypt means the effective policy did
                        // not encrypt. CheckAllowInsecureCredentials is consulted before the
                        // password goes out in plaintext.
                        if (token.EncryptionAlgorithm == null)
                        {
                            CheckAllowInsecureCredentials("The UserToken SecurityPolicy provided by the Server allows unencrypted passwords", null, serverNonce, StatusCodes.BadSecurityModeInsufficient);
                            TraceBase<TraceClientModuleInfo>.Error("Sending Plaintext UserName/Password because of security policy {0}!", effectiveSecurityPolicyUri);
                        }
                        else if (serverNonce == null || serverNonce.Length < 32)
                        {
                            CheckAllowInsecureCredentials("The Server did not provide enough random data to use for encryption", token.EncryptionAlgorithm, serverNonce, StatusCodes.BadNonceInvalid);
                            TraceBase<TraceClientModuleInfo>.Error(StatusCodes.BadNonceInvalid, "The serverNonce is not valid for encrypting a password: {0}", serverNonce);
                        }
                    }
                    else if (HasUserTokenWithUsernameAndPolicyNone(endpoint))
                    {
                        // reject unencrypted passwords.
                        CheckAllowInsecureCredentials("The Server does not have a Certificate available for the selected Endpoint", token.EncryptionAlgorithm, serverNonce, StatusCodes.BadSecurityModeInsufficient);
                        TraceBase<TraceClientModuleInfo>.Error("Sending Plaintext UserName/Password!");

                        // the UTF8 encoding fo the decrypted password is always sent.
                        token.Password = TypeUtils.UTF8.GetBytes(token.DecryptedPassword);
                    }
                    else
                    {
                        // the endpoint and the user token policiy for the username token 
                        // indicates that the password must be encrypted.
                        throw new StatusException(StatusCodes.BadSecurityPolicyRejected, "Cannot send user credentials over an insecure connection [The server does not provide a certificate which is required for encryption the password].");
                    }
                    // Username tokens are never signed; an empty signature is returned with them.
                    tokenSignature = new SignatureData();
                    return token;
                }

                // check for a certificate token.
                if (policy.TokenType == UserTokenType.Certificate)
                {
                    // A missing client certificate is reported as a configuration error, before
                    // any token is built.
                    if (identity.Certificate == null)
                    {
                        throw new StatusException(StatusCodes.BadConfigurationError, "IdentityType.Certificate is selected, but Certificate is not set at the UserIdentity.");
                    }

                    X509IdentityToken token = new X509IdentityToken();
                    token.PolicyId = policy.PolicyId;
                    token.Certificate = identity.Certificate;
                    token.CertificateData = identity.Certificate.GetRawData();

                    // create the thumbprint signiture.
                    if (serverCertificate != null)
                    {
                        // The signed data is the server certificate followed by the server nonce.
                        // This ties the signature to this server and this nonce.
                        byte[] dataToSign = SecurityUtils.Concat(serverCertificate.GetRawData(), serverNonce);
                        tokenSignature = token.Sign(dataToSign, effectiveSecurityPolicyUri);
                    }
                    else
                    {
                        tokenSignature = new SignatureData();
                    }
                    return token;
                }

                // check for a encrypted issued token.
                if (policy.TokenType == UserTokenType.IssuedToken)
                {
                    IssuedIdentityToken token = new IssuedIdentityToken();
                    token.PolicyId = policy.PolicyId;
                    // The XML token is encoded as UTF-8 before it is encrypted or sent.
                    token.DecryptedTokenData = Encoding.UTF8.GetBytes(identity.XmlToken);

                    if (serverCertificate != null)
                    {
                        TraceBase<TraceClientModuleInfo>.Info("Encypting IssuedToken: Certificate={0} Nonce={1} Policy={2}", serverCertificate.Thumbprint, ((ByteString)serverNonce).ToString(), effectiveSecurityPolicyUri);

                        token.Encrypt(serverCertificate.InternalCertificate, serverNonce, effectiveSecurityPolicyUri);

                        // The issued token is checked for encryption and nonce length the same way
                        // as the username password above.
                        if (token.EncryptionAlgorithm == null)
                        {
                            CheckAllowInsecureCredentials("The UserToken SecurityPolicy provided by the Server allows unencrypted passwords", token.EncryptionAlgorithm, serverNonce, StatusCodes.BadSecurityModeInsufficient);
                            TraceBase<TraceClientModuleInfo>.Error("Sending Plaintext UserName/Password because of security policy {0}!", effectiveSecurityPolicyUri);
                        }
                        else if (serverNonce == null || serverNonce.Length < 32)
                        {
                            CheckAllowInsecureCredentials("The Server did not provide enough random data to use for encryption", token.EncryptionAlgorithm, serverNonce, StatusCodes.BadNonceInvalid);
                            TraceBase<TraceClientModuleInfo>.Error(StatusCodes.BadNonceInvalid, "The serverNonce is not valid for encrypting a password: {0}", serverNonce);
                        }
                    }
                    else if (HasUserTokenWithUsernameAndPolicyNone(endpoint))
                    {
                        // reject unencrypted token data.
                        CheckAllowInsecureCredentials("The Server does not have a Certificate available for the selected Endpoint", token.EncryptionAlgorithm, serverNonce, StatusCodes.BadSecurityModeInsufficient);
                        TraceBase<TraceClientModuleInfo>.Error("Sending Plaintext IssuedToken!");

                        // the unencrypted token data is sent.
                        token.TokenData = token.DecryptedTokenData;
                    }
                    else
                    {
                        // the endpoint and the user token policiy for the username token 
                        // indicates that the password must be encrypted.
                        throw new StatusException(StatusCodes.BadSecurityPolicyRejected, "Cannot send user credentials over an insecure connection [The server does not provide a certificate which is required for encryption the IssuedToken].");
                    }

                    tokenSignature = new SignatureData();
                    return token;
                }
            }

            // check for anonymous user identity token.
            if (identity == null || identity.IdentityType == UserIdentityType.Anonymous)
            {
                AnonymousIdentityToken anonymousToken = new AnonymousIdentityToken();
                tokenSignature = new SignatureData();
                return anonymousToken;
            }
            else
            {
                throw new StatusException(StatusCodes.BadNotSupported, "The current endpoint does not support the specified user identity token.");
            }
        }

        /// <summary>
        /// checkOwnCertificate makes the client insist on having its own certificate before the
        /// server certificate is checked. Without one, secured connections cannot be made.
        /// </summary>
        private void ValidateCertificate(ICertificate certificate, ICertificate[] chain, string applicationUri, string endpointUrl, bool checkOwnCertificate)
        {
            if (checkOwnCertificate && Application.ApplicationCertificate == null)
            {
                throw new StatusException(StatusCodes.BadCertificateInvalid, "The client application does not have a certificate assigned. Secured connections are not possible.");
            }

            Application.CertificateValidator.Validate(certificate, chain, applicationUri, endpointUrl);
        }

        /// <summary>
        /// Validates the session state.
        /// </summary>
        /// <param name="state">The state.</param>
        protected void CheckSessionState(State state)
        {
            // Callers use this to reject an operation unless the session is in exactly the
            // expected state. Any other state throws InvalidOperationException and names the
            // current state in the message.
            if (m_state != state)
            {
                throw new InvalidOperationException("The operation is not available because the session is in the '" + m_state.ToString() + "' state.");
            }
        }

        private void AdaptWatchDogTimes()
        {
            // The watchdog has to run at least twice per session timeout, or the session could
            // expire between two checks. For example, a revised timeout of 10000 ms with a 15000
            // ms cycle lowers the cycle to 5000 ms.
            if (WatchdogCycleTime > RevicedSessionTimeout / 2)
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInfo)
                {
                    TraceBase<TraceClientModuleInfo>.Info("Overriding WatchdogCycleTime to {0}.", ((uint)RevicedSessionTimeout) / 2);
                }

                // The cast to uint happens before the division. A negative revised timeout would
                // wrap to a huge value here.
                WatchdogCycleTime = ((uint)RevicedSessionTimeout) / 2;
            }
        }

        private void ChangeSessionState(State state)
        {
            // Every state transition and its timer changes happen under m_lock, so concurrent
            // transitions cannot leave a timer running for a state that is no longer current.
            lock (m_lock)
            {
                // This block only writes trace output and has no effect on the state change
                // itself.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBlock block = TraceBase<TraceClientModuleInfo>.StartDataBlock();

                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(block, "-- Session.State {");
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(block, "--    OldState={0}", this.m_state);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(block, "--    NewState={0}", state);
                    if (TraceBase<TraceClientModuleInfo>.IncludeData) TraceBase<TraceClientModuleInfo>.Data(block, "-- } Session.State");

                    TraceBase<TraceClientModuleInfo>.EndDataBlock(block);
                }

                if (state == State.Connected)
                {
                    // The timer is created only once per connected period. A repeated Connected
                    // transition keeps the existing timer and its schedule.
                    if (m_watchdogTimer == null)
                    {
                        // adapt the watchdog time to the session timeout.
                        AdaptWatchDogTimes();

                        m_watchdogReadPending = false;
                        // The first watchdog read is scheduled one full cycle after connecting.
                        m_watchdogReadTime = Utils.GetTickCount() + WatchdogCycleTime;
                        // The connect counter is passed as the timer state, so a callback can tell
                        // which connection it was started for.
                        m_watchdogTimer = new Timer(new TimerCallback(OnWatchdogCycle), m_connectCounter, WatchdogCycleTime, WatchdogCycleTime);
                    }
                }
                else
                {
                    // Any state other than Connected stops the watchdog and clears a pending read.
                    // The next Connected transition then starts with fresh timing.
                    if (m_watchdogTimer != null)
                    {
                        m_watchdogReadPending = false;
                        m_watchdogReadTime = Utils.GetTickCount();
                        m_watchdogTimer.Dispose();
                        m_watchdogTimer = null;
                    }
                }

                // Reaching either Connected or Disconnected ends a reconnect attempt, so the
                // reconnect timer is released in both cases.
                if (state == State.Connected || state == State.Disconnected)
                {
                    if (m_reconnectTimer != null)
                    {
                        m_reconnectTimer.Dispose();
                        m_reconnectTimer = null;
                    }
                }

                // Disconnected is the only state that drops the underlying session and the publish
                // bookkeeping. Other non-connected states keep them for a possible reconnect.
                if (state == State.Disconnected)
                {
                    if (m_session != null)
                    {
                        m_session.Dispose();
                        m_session = null;
                    }

                    m_publishRequests.Clear();
                    m_publishQueue.Clear();
                    m_publishThreadActive = false;
                    m_connectedOnce = false;
                }

                // The last known server state is only meaningful while connected and is reset on
                // every other transition.
                if (state != State.Connected)
                {
                    m_lastServerState = ServerState.Unknown;
                }

                // The new state is stored last, still inside the lock. The trace output above can
                // therefore still show the old state, and other threads never see the new state
                // before the timers match it.
                this.m_state = state;
            }
        }

        /// <summary>
        /// Gets the header to use for a request.
        /// </summary>
        protected RequestHeader GetRequestHeader(RequestSettings settings)
        {
            // A null settings argument falls back to DefaultRequestSettings, so the fields below
            // are always read from a non-null object.
            if (settings == null) settings = DefaultRequestSettings;

            RequestHeader header = new RequestHeader();

            header.RequestHandle = settings.RequestId;
            header.Timestamp = DateTime.UtcNow;
            header.AuditEntryId = null;
            // Every request carries the current session's authentication token; before activation
            // this is whatever m_authenticationToken holds at that moment.
            header.AuthenticationToken = m_authenticationToken;
            header.ReturnDiagnostics = (uint)settings.DiagnosticsMasks; 
            // The int-to-uint cast turns a negative OperationTimeout into a very large value,
            // which the cap below then limits to SecureChannelTimeout.
            header.TimeoutHint = (uint)settings.OperationTimeout;

            // A RequestId of zero in the settings means "assign one"; any nonzero value is sent
            // unchanged and the counter is not touched.
            if (header.RequestHandle == 0)
            {
                int requestId = Utils.IncrementIdentifier(ref m_requestCounter);

                // Request handles below 1000000 are never used when the handle is assigned here; a
                // counter that wraps or starts low is pushed up to 1000000, so this range stays
                // clear of the handles a caller sets in RequestSettings.RequestId.
                if (requestId < 1000000)
                    m_requestCounter = requestId = 1000000;

                header.RequestHandle = (uint)requestId;
            }

            // adjust the timeout to the security timeout.
            if (header.TimeoutHint > SecureChannelTimeout)
            {
                header.TimeoutHint = (uint)SecureChannelTimeout;
            }

            return header;
        }

        private Uri GetDiscoveryUrlFromUrl(Uri endpointUrl, string transportProfileUri)
        {
            // only the SOAP/HTTP transport profiles use a separate discovery url.
            if (!String.IsNullOrEmpty(transportProfileUri))
            {
                // Only the two SOAP/HTTP profiles go on to the suffix logic. Every other non-empty
                // profile uses the endpoint URL unchanged as the discovery URL.
                switch (transportProfileUri)
                {
                    case "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml":
                    case "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml-uabinary":
                    {
                        break;
                    }

                    default:
                    {
                        return endpointUrl;
                    }
                }
            }

            // append the '/discovery' suffix for these schemes.
            UriBuilder discoveryUri = new UriBuilder(endpointUrl);

            // The suffix is added only for http, net.pipe and net.tcp. Other schemes, such as
            // https, are returned unchanged.
            switch (discoveryUri.Scheme)
            {
                case "http":
                case "net.pipe":
                case "net.tcp":
                {
                    // The check keeps "/discovery" from being appended twice when the URL already
                    // ends with it.
                    if (!endpointUrl.PathAndQuery.EndsWith("/discovery"))
                    {
                        discoveryUri.Path += "/discovery";
                    }

                    break;
                }
            }

            return discoveryUri.Uri;
        }

        private void AdjustSubscriptionIntervals(
            double requestedPublishingInterval,
            double requestedMaxKeepAliveTime,
            double requestedLifetime,
            out uint requestedMaxKeepAliveCount,
            out uint requestedLifetimeCount)
        {
            // must prevent divide by 0.
            if (requestedPublishingInterval <= 0)
            {
                requestedPublishingInterval = 100;
            }

            // pick an count which ensures that the maxKeepAliveTimeout is exceeded.
            requestedMaxKeepAliveCount = (uint)(requestedMaxKeepAliveTime / requestedPublishingInterval);

            if (requestedMaxKeepAliveCount < 1)
            {
                requestedMaxKeepAliveCount = 1;
            }

            // pick an count which ensures that the lifetime is exceeded.
            requestedLifetimeCount = (uint)(requestedLifetime / requestedPublishingInterval);

            if (requestedLifetimeCount < 1) requestedLifetimeCount = 1;
            // The lifetime count is kept at three or more times the keep-alive count. For example,
            // interval 1000, keep-alive 10000 and lifetime 20000 give a keep-alive count of 10 and
            // a lifetime count of 20, which is raised to 30.
            if (requestedLifetimeCount < requestedMaxKeepAliveCount*3)
            {
                requestedLifetimeCount = requestedMaxKeepAliveCount*3;
            }
        }
        #endregion
        private void RaiseConnectionStatusUpdateEvent(ServerConnectionStatus status, StatusCode error)
        {
            // The current ConnectionStatus is taken as the previous status before the overload
            // replaces it.
            RaiseConnectionStatusUpdateEvent(status, ConnectionStatus, error);
        }
        private void RaiseConnectionStatusUpdateEvent(ServerConnectionStatus status, ServerConnectionStatus previousStatus, StatusCode error)
        {
            // The status is stored before handlers run, so a handler that reads ConnectionStatus
            // sees the new value.
            ConnectionStatus = status;

            // The handler is copied to a local first, so the null check and the call use the same
            // delegate even if subscribers change in between.
            ServerConnectionStatusUpdateEventHandler callback = m_ServerConnectionStatusUpdate;

            if (callback != null)
            {
                ServerConnectionStatusUpdateEventArgs value = new ServerConnectionStatusUpdateEventArgs(status, previousStatus, error);
                try
                {
                    callback(this, value);
                }
                catch (Exception e)
                {
                    TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error raising ConnectionStatusUpdate event.");
                }
            }
        }
        private void UpdateFilterResult(
            MonitoredItem monitoredItem,
            ExtensionObject result,
            DiagnosticInfoCollection diagnosticInfos,
            IList<string> stringTable)
        {
            // Only event monitored items carry filter results. Data items pass through this method
            // unchanged.
            EventMonitoredItem eventMonitoredItem = monitoredItem as EventMonitoredItem;

            if (eventMonitoredItem != null)
            {
                if (result != null)
                {
                    // A result body that is not an EventFilterResult leaves FilterErrors null.
                    eventMonitoredItem.FilterErrors = result.Body as EventFilterResult;
                }

                else
                {
                    eventMonitoredItem.FilterErrors = null;
                }

                if (eventMonitoredItem.FilterErrors != null)
                {
                    // update the select clause results
                    if (eventMonitoredItem.FilterErrors.SelectClauseResults != null && eventMonitoredItem.FilterErrors.SelectClauseDiagnosticInfos != null)
                    {
                        StatusCodeCollection results = eventMonitoredItem.FilterErrors.SelectClauseResults;

                        for (int ii = 0; ii < eventMonitoredItem.FilterErrors.SelectClauseResults.Count; ii++)
                        {
                            // Each status code is merged with the diagnostic info at the same
                            // index and the shared string table. The diagnostics list is then
                            // cleared so it cannot be applied a second time.
                            results[ii] = new StatusCode(results[ii], ii, eventMonitoredItem.FilterErrors.SelectClauseDiagnosticInfos, stringTable);
                        }

                        eventMonitoredItem.FilterErrors.SelectClauseDiagnosticInfos = null;
                    }

                    // update the where clause results.
                    if (eventMonitoredItem.FilterErrors.WhereClauseResult != null)
                    {
                        ContentFilterResult filterResult = eventMonitoredItem.FilterErrors.WhereClauseResult;

                        if (filterResult.ElementResults != null && filterResult.ElementDiagnosticInfos != null)
                        {
                            for (int ii = 0; ii < filterResult.ElementResults.Count; ii++)
                            {
                                // Element and operand results are resolved with their own
                                // diagnostic lists. Each list is cleared once its results have
                                // been resolved.
                                filterResult.ElementResults[ii].StatusCode = new StatusCode(filterResult.ElementResults[ii].StatusCode, ii, filterResult.ElementDiagnosticInfos, stringTable);

                                if (filterResult.ElementResults[ii].OperandStatusCodes != null && filterResult.ElementResults[ii].OperandDiagnosticInfos != null)
                                {
                                    for (int jj = 0; jj < filterResult.ElementResults[ii].OperandStatusCodes.Count; jj++)
                                    {
                                        filterResult.ElementResults[ii].OperandStatusCodes[jj] = new StatusCode(filterResult.ElementResults[ii].OperandStatusCodes[jj], jj, filterResult.ElementResults[ii].OperandDiagnosticInfos, stringTable);
                                    }

                                    filterResult.ElementResults[ii].OperandDiagnosticInfos = null;
                                }
                            }

                            filterResult.ElementDiagnosticInfos = null;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Operation execution status
        /// </summary>
        protected class SessionAsyncResult : AsyncResultBase
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public SessionAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Properties
            /// <summary>
            /// Gets or sets the Session.
            /// </summary>
            /// <value>The Session.</value>
            public SessionClient Session { get; set; }

            /// <summary>
            /// Gets or sets the request settings.
            /// </summary>
            /// <value>The request settings.</value>
            public RequestSettings RequestSettings { get; set; }
            #endregion
        }

        /// <summary>
        /// Connect operation status.
        /// </summary>
        private class ConnectAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public ConnectAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            #region Public Properties
            /// <summary>
            /// The connect counter when the connect was queued.
            /// </summary>
            /// <value>The connect counter.</value>
            public int ConnectCounter { get; set; }
            /// <summary>
            /// Gets or sets the endpoint URL.
            /// </summary>
            /// <value>The endpoint URL.</value>
            public Uri EndpointUrl { get; set; }

            /// <summary>
            /// Gets or sets the endpoint.
            /// </summary>
            /// <value>The endpoint.</value>
            public EndpointDescription Endpoint { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the connection should be secured.
            /// </summary>
            /// <value><c>true</c> if security; otherwise, <c>false</c>.</value>
            public bool UseSecurity { get; set; }

            /// <summary>
            /// Gets or sets the transport profile URI.
            /// </summary>
            /// <value>The transport profile URI.</value>
            public string TransportProfileUri { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the connect operation should keep retrying in case of an error.
            /// </summary>
            /// <value><c>true</c> if retry initial connect; otherwise, <c>false</c>.</value>
            public bool RetryInitialConnect { get; set; }

            /// <summary>
            /// Gets or sets the discovery.
            /// </summary>
            /// <value>The discovery.</value>
            public DiscoveryClient Discovery { get; set; }

            /// <summary>
            /// Gets or sets the client nonce.
            /// </summary>
            /// <value>The client nonce.</value>
            public byte[] ClientNonce { get; set; }

            /// <summary>
            /// Gets or sets the session id.
            /// </summary>
            /// <value>The session id.</value>
            public NodeId SessionId { get; set; }

            /// <summary>
            /// Gets or sets the authentication token.
            /// </summary>
            /// <value>The authentication token.</value>
            public NodeId AuthenticationToken { get; set; }

            /// <summary>
            /// Gets or sets the revised session timeout.
            /// </summary>
            /// <value>The revised session timeout.</value>
            public double RevisedSessionTimeout { get; set; }

            /// <summary>
            /// Gets or sets the server nonce.
            /// </summary>
            /// <value>The server nonce.</value>
            public byte[] ServerNonce { get; set; }

            /// <summary>
            /// Gets or sets the server certificate.
            /// </summary>
            /// <value>The server certificate.</value>
            public ICertificate ServerCertificate { get; set; }

            /// <summary>
            /// Gets or sets the server certificate chain.
            /// </summary>
            /// <value>The server certificate chain.</value>
            public ICertificate[] ServerCertificateChain { get; set; }

            /// <summary>
            /// Gets or sets the server endpoints.
            /// </summary>
            /// <value>The server endpoints.</value>
            public EndpointDescriptionCollection ServerEndpoints { get; set; }

            /// <summary>
            /// Gets or sets the server software certificates.
            /// </summary>
            /// <value>The server software certificates.</value>
            public SignedSoftwareCertificateCollection ServerSoftwareCertificates { get; set; }

            /// <summary>
            /// Gets or sets the max request message size to set at the internalClient the new connection object.
            /// </summary>
            /// <value>The max request message size.</value>
            public uint MaxRequestMessageSize { get; set; }

            /// <summary>
            /// The Subscriptions to transfer.
            /// </summary>
            /// <value>The subscriptions to transfer.</value>
            public List<Subscription> Subscriptions { get; set; }
            
            #endregion
        }

        /// <summary>
        /// Reconnect operation status.
        /// </summary>
        private class ReconnectAsyncResult : ConnectAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public ReconnectAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the namespace uris to use after the reconnect
            /// </summary>
            /// <value>The namespace uris.</value>
            public NamespaceTable NamespaceUris { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous Disconnect operation.
        /// </summary>
        private class DisconnectAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public DisconnectAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// The connect counter at the time the disconnect was requested.
            /// </summary>
            /// <value>The connect counter.</value>
            public int ConnectCounter { get; set; }
        }
        /// <summary>
        /// Contains the parameters for an asynchronous Cancel operation.
        /// </summary>
        private class CancelAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public CancelAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the cancel count.
            /// </summary>
            /// <value>The cancel count.</value>
            public uint CancelCount { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous Read operation.
        /// </summary>
        private class ReadAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public ReadAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the nodes to read.
            /// </summary>
            /// <value>The nodes to read.</value>
            public IList<ReadValueId> NodesToRead { get; set; }

            /// <summary>
            /// Gets or sets the max age.
            /// </summary>
            /// <value>The max age.</value>
            public uint MaxAge { get; set; }

            /// <summary>
            /// Gets or sets the timestamps to return.
            /// </summary>
            /// <value>The timestamps to return.</value>
            public TimestampsToReturn TimestampsToReturn { get; set; }

            /// <summary>
            /// Gets or sets the current nodes to read.
            /// </summary>
            /// <value>The current nodes to read.</value>
            public ReadValueIdCollection CurrentNodesToRead { get; set; }

            /// <summary>
            /// Gets or sets the current index.
            /// </summary>
            /// <value>The current index.</value>
            public int CurrentIndex { get; set; }

            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public List<DataValue> Results { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous Write operation.
        /// </summary>
        private class WriteAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public WriteAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the nodes to write.
            /// </summary>
            /// <value>The nodes to write.</value>
            public IList<WriteValue> NodesToWrite { get; set; }

            /// <summary>
            /// Gets or sets the current nodes to write.
            /// </summary>
            /// <value>The current nodes to write.</value>
            public WriteValueCollection CurrentNodesToWrite { get; set; }

            /// <summary>
            /// Gets or sets the current index.
            /// </summary>
            /// <value>The current index.</value>
            public int CurrentIndex { get; set; }

            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public List<StatusCode> Results { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous Change User operation.
        /// </summary>
        private class ChangeUserAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public ChangeUserAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the user identity.
            /// </summary>
            /// <value>The user identity.</value>
            public UserIdentity UserIdentity { get; set; }

            /// <summary>
            /// Gets or sets the server nonce.
            /// </summary>
            /// <value>The server nonce.</value>
            public byte[] ServerNonce { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous Browse operation.
        /// </summary>
        private class BrowseAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public BrowseAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the nodes to browse.
            /// </summary>
            /// <value>The nodes to browse.</value>
            public BrowseDescriptionCollection NodesToBrowse { get; set; }

            /// <summary>
            /// Gets or sets the continuation points.
            /// </summary>
            /// <value>The continuation points.</value>
            public ByteStringCollection ContinuationPoints { get; set; }

            /// <summary>
            /// Gets or sets the continuation point.
            /// </summary>
            /// <value>The continuation point.</value>
            public byte[] ContinuationPoint { get; set; }

            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public List<ReferenceDescription> Results { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous BrowseList operation.
        /// </summary>
        private class BrowseListAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public BrowseListAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the view.
            /// </summary>
            /// <value>The view.</value>
            public ViewDescription View { get; set; }

            /// <summary>
            /// Gets or sets the nodes to browse.
            /// </summary>
            /// <value>The nodes to browse.</value>
            public List<BrowseDescription> NodesToBrowse { get; set; }

            /// <summary>
            /// Gets or sets the max references per browse.
            /// </summary>
            /// <value>The max references per browse.</value>
            public uint MaxReferencesPerBrowse { get; set; }

            /// <summary>
            /// Gets or sets the max browses per request.
            /// </summary>
            /// <value>The max browses per request.</value>
            public int MaxBrowsesPerRequest { get; set; }

            /// <summary>
            /// Gets or sets the current index.
            /// </summary>
            /// <value>The current index.</value>
            public int CurrentIndex { get; set; }

            /// <summary>
            /// Gets or sets the nodes to re-browse.
            /// </summary>
            /// <value>The nodes to re-browse.</value>
            public BrowseDescriptionCollection NodesToReBrowse { get; set; }

            /// <summary>
            /// Gets or sets the nodes to re-browse index.
            /// </summary>
            /// <value>The nodes to re-browse index.</value>
            public List<int> NodesToReBrowseIndex { get; set; }

            /// <summary>
            /// Gets or sets the current nodes to browse.
            /// </summary>
            /// <value>The current nodes to browse.</value>
            public BrowseDescriptionCollection CurrentNodesToBrowse { get; set; }

            /// <summary>
            /// Gets or sets the current nodes to browse index.
            /// </summary>
            /// <value>The current nodes to browse index.</value>
            public List<int> CurrentNodesToBrowseIndex { get; set; }

            /// <summary>
            /// Gets or sets the continuation points.
            /// </summary>
            /// <value>The continuation points.</value>
            public ByteStringCollection ContinuationPoints { get; set; }

            /// <summary>
            /// Gets or sets the references.
            /// </summary>
            /// <value>The references.</value>
            public List<List<ReferenceDescription>> References { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous TranslateBrowsePaths operation.
        /// </summary>
        private class TranslateBrowsePathAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public TranslateBrowsePathAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the paths to translate.
            /// </summary>
            /// <value>The paths to translate.</value>
            public List<BrowsePath> PathsToTranslate { get; set; }

            /// <summary>
            /// Gets or sets the current paths to translate.
            /// </summary>
            /// <value>The current paths to translate.</value>
            public BrowsePathCollection CurrentPathsToTranslate { get; set; }

            /// <summary>
            /// Gets or sets the current index.
            /// </summary>
            /// <value>The current index.</value>
            public int CurrentIndex { get; set; }

            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public List<BrowsePathResult> Results { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous CallList operation.
        /// </summary>
        private class CallListAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public CallListAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the methods to call.
            /// </summary>
            /// <value>The methods to call.</value>
            public IList<CallMethodRequest> MethodsToCall { get; set; }

            /// <summary>
            /// Gets or sets the current methods to call.
            /// </summary>
            /// <value>The current methods to call.</value>
            public CallMethodRequestCollection CurrentMethodsToCall { get; set; }

            /// <summary>
            /// Gets or sets the current index.
            /// </summary>
            /// <value>The current index.</value>
            public int CurrentIndex { get; set; }

            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public List<CallMethodResult> Results { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous HistoryReadData operation.
        /// </summary>
        private class HistoryReadDataAsyncResult : SessionAsyncResult
        {
            #region Contructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public HistoryReadDataAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion

            /// <summary>
            /// Gets or sets the timestamps to return.
            /// </summary>
            /// <value>The timestamps to return.</value>
            public TimestampsToReturn TimestampsToReturn { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether to release continuation points.
            /// </summary>
            /// <value><c>true</c> if release continuation points; otherwise, <c>false</c>.</value>
            public bool ReleaseContinuationPoints { get; set; }

            /// <summary>
            /// Gets or sets the details.
            /// </summary>
            /// <value>The details.</value>
            public HistoryReadDetails Details { get; set; }

            /// <summary>
            /// Gets or sets the nodes to read.
            /// </summary>
            /// <value>The nodes to read.</value>
            public IList<HistoryReadValueId> NodesToRead { get; set; }

            /// <summary>
            /// Gets or sets the current nodes to read.
            /// </summary>
            /// <value>The current nodes to read.</value>
            public HistoryReadValueIdCollection CurrentNodesToRead { get; set; }

            /// <summary>
            /// Gets or sets the current index.
            /// </summary>
            /// <value>The current index.</value>
            public int CurrentIndex { get; set; }

            /// <summary>
            /// Gets or sets the results.
            /// </summary>
            /// <value>The results.</value>
            public List<HistoryDataReadResult> Results { get; set; }
        }

        /// <summary>
        /// Contains the parameters for an asynchronous HistoryUpdateData operation.
        /// </summary>
        private partial class HistoryUpdateDataAsyncResult : SessionAsyncResult
        {
            #region Constructors
            /// <summary>
            /// Initializes the object with the callback specified.
            /// </summary>
            /// <param name="callback">The callback.</param>
            /// <param name="userData">The user data.</param>
            /// <param name="timeout">The timeout.</param>
            public HistoryUpdateDataAsyncResult(AsyncCallback callback, object userData, int timeout)
                : base(callback, userData, timeout)
            {
            }
            #endregion
            /// <summary>
            /// Gets or sets the nodes to update.
            /// </summary>
            /// <value>The nodes to update.</value>
            public IList<ExtensionObject> NodesToUpdate { get; set; }
        }
    }
}
