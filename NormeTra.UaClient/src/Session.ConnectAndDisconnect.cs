/*
 * Runs the asynchronous connect chain of a client session and the disconnect paths. When discovery
 * returns the endpoints, the code picks and checks one, creates the session, verifies the server's
 * signature, and activates the session with a client signature and identity token. It then reads
 * the namespace and server arrays and only then reports Connected. Each callback first checks that
 * the state is still Connecting or Reconnecting, that the operation is not completed, and that its
 * ConnectCounter is not older than m_connectCounter. On failure a callback clears
 * m_currentReconnectRequest under m_lock, then either starts a reconnect cycle or faults the
 * operation, as ReconnectRequired decides.
 */
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    public partial class Session : IDisposable, IMapperContext
    {
        /// <summary>
        /// Completion callback of the discovery GetEndpoints call; the ConnectAsyncResult travels
        /// in AsyncState, and on success this method hands over to OnCreateSessionComplete through
        /// BeginCreateSession.
        /// </summary>
        private void OnGetEndpointsComplete(IAsyncResult result)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.OnGetEndpointsComplete");
            }
            ConnectAsyncResult operation = (ConnectAsyncResult) result.AsyncState;
            try
            {
                EndpointDescriptionCollection endpoints = null;
                // With no discovery client left on the operation, the callback returns here
                // without completing or faulting the operation; only the finally trace runs.
                if (operation.Discovery == null)
                {
                    return;
                }
                operation.Discovery.EndGetEndpoints(result, out endpoints);
                // A stale attempt throws BadOperationAbandoned into the catch below. For example,
                // an operation started with ConnectCounter 3 after m_connectCounter has risen to 4
                // gives 3 < 4, so it is faulted directly and no reconnect starts.
                if ((m_state != State.Connecting && m_state != State.Reconnecting) || operation.IsCompleted||
                    operation.ConnectCounter < m_connectCounter)
                {
                    throw new StatusException(StatusCodes.BadOperationAbandoned);
                }
                // The discovery channel is not needed once endpoints are in hand; nulling it also
                // keeps ReconnectRequired from disposing it a second time.
                operation.Discovery.Close();
                operation.Discovery.Dispose();
                operation.Discovery = null;
                // The endpoint is chosen from the returned list by URL, by whether security is
                // wanted, and by transport profile.
                EndpointDescription endpoint = Discovery.SelectEndpoint(Application, operation.EndpointUrl,
                    operation.UseSecurity, operation.TransportProfileUri, endpoints);
                // The chosen endpoint must match UseSecurity both ways. When AutomaticReconnect is
                // set, ReconnectRequired treats the BadSecurityChecksFailed thrown here as not
                // retryable.
                if (operation.UseSecurity && endpoint.SecurityMode == MessageSecurityMode.None)
                {
                    throw new StatusException(StatusCodes.BadSecurityChecksFailed,
                        "Security was requested but the server does not have any secure endpoints.");
                }
                if (!operation.UseSecurity && endpoint.SecurityMode != MessageSecurityMode.None)
                {
                    throw new StatusException(StatusCodes.BadSecurityChecksFailed,
                        "Security was NOT requested but the server does not have any endpoints without security.");
                }
                // The certificate and its chain are both parsed from the same endpoint byte
                // string.
                operation.ServerCertificate = SecurityUtils.LoadCertificate(endpoint.ServerCertificate);
                operation.ServerCertificateChain = SecurityUtils.LoadCertificateChain(endpoint.ServerCertificate);
                // The 32-byte client nonce is what the server must sign, together with the client
                // certificate, in its CreateSession response; OnCreateSessionComplete checks that
                // signature.
                operation.ClientNonce = SecurityUtils.GetNonce(32);
                operation.Endpoint = endpoint;
                // The certificate is checked when the channel is secured, or when a user name
                // token is going to be sent, even over a channel with no security. With no
                // certificate it is still checked unless insecure credentials are allowed or an
                // InsecureCredentials handler is set.
                if ((endpoint.SecurityMode != MessageSecurityMode.None) ||
                    (UserIdentity != null && UserIdentity.IdentityType == UserIdentityType.UserName))
                {
                    if ((operation.ServerCertificate != null) || (!AllowInsecureCredentials && m_InsecureCredentialsEventHandler == null))
                    {
                        // The last argument is true only for a secured endpoint, so a
                        // user-name-only check over an unsecured channel is marked as such.
                        ValidateCertificate(operation.ServerCertificate, operation.ServerCertificateChain, endpoint.Server.ApplicationUri,
                            operation.EndpointUrl.ToString(), endpoint.SecurityMode != MessageSecurityMode.None);
                    }
                }
                // The property is set before the UpdateEndpoint handler runs, and the handler may
                // replace it below.
                EndpointDescription = endpoint;
                // The SessionClient is kept on the operation so that the later callbacks,
                // CloseSessionOnFailedActivate and ReconnectRequired can reach it.
                SessionClient session = operation.Session = SessionClient.Create(Application, endpoint,
                    GetEndpointConfiguration(operation.RequestSettings), m_threadPool);
                // With no application certificate the client certificate is sent as null in
                // CreateSession, and the signature checks in OnCreateSessionComplete are skipped.
                byte[] clientCertificate = null;
                if (Application.ApplicationCertificate != null)
                {
                    clientCertificate = Application.ApplicationCertificate.GetRawData();
                }
                // Copying the handler to a local means a concurrent unsubscribe cannot null it
                // between the check and the call.
                UpdateEndpointEventHandler cb = m_UpdateEndpointEventHandler;
                bool useDnsNameAndPortFromDiscoveryUrl = UseDnsNameAndPortFromDiscoveryUrl;
                if (cb != null)
                {
                    UpdateEndpointEventArgs args = new UpdateEndpointEventArgs(operation.EndpointUrl, endpoint, endpoints);
                    try
                    {
                        // An exception from the handler is only logged, and the connect goes on
                        // with whatever the handler put in args.
                        cb(this, args);
                    }
                    catch (Exception ex)
                    {
                        TraceClientModuleInfo.Error(ex, "Unexpected error raising UpdateEndpoint event.");
                    }
                    // A handler that clears SelectedEndpoint cancels the connect: the operation is
                    // faulted with BadOperationAbandoned, and reconnect handling is bypassed.
                    if (args.SelectedEndpoint == null)
                    {
                        operation.Fault(new StatusCode(StatusCodes.BadOperationAbandoned,
                            "Connect cancelled by application."));
                        return;
                    }
                    useDnsNameAndPortFromDiscoveryUrl = args.UseDnsNameAndPortFromDiscoveryUrl;
                    // The handler's choice replaces both the property and the local, so it is the
                    // endpoint used for CreateSession.
                    EndpointDescription = endpoint = args.SelectedEndpoint;
                }
                if (useDnsNameAndPortFromDiscoveryUrl)
                {
                    UriBuilder uri = new UriBuilder(endpoint.EndpointUrl);
                    if (String.Compare(operation.EndpointUrl.DnsSafeHost, uri.Host, StringComparison.OrdinalIgnoreCase) != 0)
                        TraceStackModuleInfo.Warning("Server returned URLs with the Domain='{0}'. Replacing with Domain={1}", uri.Host, operation.EndpointUrl.DnsSafeHost);
                    uri.Host = operation.EndpointUrl.DnsSafeHost;
                    uri.Port = operation.EndpointUrl.Port;
                    endpoint.EndpointUrl = uri.ToString();
                }

                ApplicationDescription ourDescription = GetApplicationDescription();
                // The product URI is checked before any session exists. An
                // ApplicationLicenseException that reaches the catch is never retried by
                // ReconnectRequired.
                ApplicationLicenseManager.CheckProductUri(ourDescription);
                // A SessionTimeout of 0 means a request for 300000 ms. The maximum message size
                // comes from the endpoint configuration the SessionClient was built with.
                session.BeginCreateSession(GetRequestHeader(operation.RequestSettings),
                    ourDescription,
                    endpoint.Server.ApplicationUri,
                    endpoint.EndpointUrl, SessionName, operation.ClientNonce, clientCertificate,
                    SessionTimeout != 0 ? SessionTimeout : (double)300000, (uint) session.EndpointConfiguration.MaxMessageSize,
                    OnCreateSessionComplete, operation);
            }
            catch (Exception e)
            {
                // A stale attempt is faulted without logging or reconnecting, so it cannot disturb
                // a newer attempt.
                if (operation.ConnectCounter < m_connectCounter)
                {
                    operation.Fault(e);
                    return;
                }
                TraceClientModuleInfo.Error(e, "Error during OnGetEndpointsComplete.");
                // The request is cleared only if it is this operation, so BeginDisconnect stops
                // seeing a reconnect in progress. Comparing by reference leaves a newer request
                // untouched.
                lock (m_lock)
                {
                    if (Object.ReferenceEquals(m_currentReconnectRequest, operation))
                    {
                        m_currentReconnectRequest = null;
                    }
                }
                // On retry this operation is first marked completed, and then a new cycle is begun
                // from it.
                if (ReconnectRequired(e, operation))
                {
                    operation.OperationCompleted();
                    BeginReconnectCycle(operation, false);
                }
                else
                {
                    operation.Fault(e);
                }
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.OnGetEndpointsComplete");
                }
            }
        }


        #region Private Methods
        /// <summary>
        /// Handles the completion of the create session call.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnCreateSessionComplete(IAsyncResult result)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.OnCreateSessionComplete");
            }
            ConnectAsyncResult operation = (ConnectAsyncResult) result.AsyncState;
            // The token is declared outside the try so the catch can close the server-side session
            // when CreateSession succeeded but a later step failed.
            NodeId authenticationToken = null;
            try
            {
                NodeId sessionId;
                double revisedSessionTimeout;
                byte[] serverNonce;
                byte[] serverCertificate;
                EndpointDescriptionCollection serverEndpoints;
                SignedSoftwareCertificateCollection serverSoftwareCertificates;
                SignatureData serverSignature;
                uint maxRequestMessageSize;

                operation.Session.EndCreateSession(result, out sessionId, out authenticationToken, out revisedSessionTimeout,
                    out serverNonce, out serverCertificate, out serverEndpoints, out serverSoftwareCertificates, out serverSignature,
                    out maxRequestMessageSize);

                // This is the same staleness check as in OnGetEndpointsComplete; it runs after
                // EndCreateSession, so the server session may already exist and is closed by the
                // catch.
                if ((m_state != State.Connecting && m_state != State.Reconnecting) || operation.IsCompleted||
                    operation.ConnectCounter < m_connectCounter)
                {
                    throw new StatusException(StatusCodes.BadOperationAbandoned);
                }
                // The results are held on the operation only. They are copied into the session's
                // fields in OnActivateSessionComplete, once activation succeeds.
                operation.SessionId = sessionId;
                operation.AuthenticationToken = authenticationToken;
                operation.RevisedSessionTimeout = revisedSessionTimeout;
                operation.ServerNonce = serverNonce;
                operation.ServerEndpoints = serverEndpoints;
                operation.ServerSoftwareCertificates = serverSoftwareCertificates;
                operation.MaxRequestMessageSize = maxRequestMessageSize;

                #region Verify Server Signature
                string securityPolicyUri = operation.Session.EndpointDescription.SecurityPolicyUri;
                // When the endpoint carries a certificate, the one in the CreateSession response
                // must match it byte for byte. An endpoint without a certificate skips this check.
                if ((!ByteString.IsNull(operation.Session.EndpointDescription.ServerCertificate)) &&
                    !TypeUtils.IsEqual(serverCertificate, operation.Session.EndpointDescription.ServerCertificate))
                {
                    throw new StatusException(StatusCodes.BadCertificateInvalid,
                        "The certificate returned in the CreateSession response does not match the certificate used to create the secure channel.");
                }
                // The server must have signed the client certificate bytes followed by the client
                // nonce, with the algorithm named by the security policy URI. The check runs only
                // when both sides have a certificate.
                if (Application.ApplicationCertificate != null && operation.ServerCertificate != null)
                {
                    byte[] dataToSign = SecurityUtils.Concat(Application.ApplicationCertificate.GetRawData(),
                        operation.ClientNonce);
                    if (!SecurityUtils.Verify(operation.ServerCertificate.InternalCertificate,
                        securityPolicyUri, dataToSign, serverSignature))
                    {
                        throw new StatusException(StatusCodes.BadApplicationSignatureInvalid,
                            "Server did not provide a correct signature for the nonce data provided by the client.");
                    }
                }
                #endregion
                #region Send ActivateSession
                SignatureData clientSignature = null;
                UserIdentityToken identityToken = null;
                SignatureData userTokenSignature = null;
                // The client signature and identity token are both derived from the server nonce
                // in this response, and they are built under m_lock together with the state they
                // read.
                lock (m_lock)
                {
                    clientSignature = GetClientSignature(securityPolicyUri, operation.ServerCertificate, serverNonce);

                    identityToken = GetUserIdentityToken(UserIdentity, operation.Endpoint, operation.ServerCertificate,
                        serverNonce, out userTokenSignature);
                }
                RequestHeader header = GetRequestHeader(operation.RequestSettings);
                // ActivateSession must carry the authentication token that CreateSession just
                // returned.
                header.AuthenticationToken = authenticationToken;
                // No software certificates are sent, the locale list is a copy of PreferredLocales
                // or empty, and the identity token is wrapped in an ExtensionObject.
                operation.Session.BeginActivateSession(header,
                    clientSignature, 
                    new SignedSoftwareCertificateCollection(),
                    PreferredLocales != null
                        ? new StringCollection(PreferredLocales)
                        : new StringCollection(),
                    new ExtensionObject(identityToken),
                    userTokenSignature,
                    OnActivateSessionComplete, operation);
                #endregion
            }
            catch (Exception e)
            {
                if (operation.ConnectCounter < m_connectCounter)
                {
                    operation.Fault(e);
                    return;
                }
                TraceClientModuleInfo.Error(e, "Error during OnCreateSessionComplete.");
                // A non-null token means the server created a session. It is closed, and the token
                // and nonce are cleared on both the operation and the session fields.
                if (authenticationToken != null)
                {
                    CloseSessionOnFailedActivate(operation.Session, authenticationToken);
                    m_authenticationToken = operation.AuthenticationToken = null;
                    m_serverNonce = operation.ServerNonce = null;
                }
                lock (m_lock)
                {
                    if (Object.ReferenceEquals(m_currentReconnectRequest, operation))
                    {
                        m_currentReconnectRequest = null;
                    }
                }
                if (ReconnectRequired(e, operation))
                {
                    operation.OperationCompleted();
                    BeginReconnectCycle(operation, false);
                }
                else
                {
                    operation.Fault(e);
                }
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.OnCreateSessionComplete");
                }
            }
        }
        /// <summary>
        /// Handles a completion of an ActivateSession call.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <exception cref="StatusException">with status Code <see cref="StatusCodes.BadOperationAbandoned"/> when the session is in an invalid state or the operation was cancelled.</exception>
        private void OnActivateSessionComplete(IAsyncResult result)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.OnActivateSessionComplete");
            }
            ConnectAsyncResult operation = (ConnectAsyncResult) result.AsyncState;
            // This stays true until activation and the staleness check pass, so an earlier failure
            // closes the server session in the catch. After that, a failure such as BeginRead
            // throwing does not close it.
            bool closeSession = true;
            try
            {
                byte[] serverNonce;
                StatusCodeCollection results;
                DiagnosticInfoCollection diagnosticInfos;
                operation.Session.EndActivateSession(result, out serverNonce, out results, out diagnosticInfos);

                if ((m_state != State.Connecting && m_state != State.Reconnecting) || operation.IsCompleted ||
                    operation.ConnectCounter < m_connectCounter)
                {
                    throw new StatusException(StatusCodes.BadOperationAbandoned);
                }
                closeSession = false;
                // From here on ReconnectRequired uses AutomaticReconnect rather than the
                // operation's RetryInitialConnect.
                m_connectedOnce = true;
                operation.ServerNonce = serverNonce;
                bool sessionCreated = false;
                lock (m_lock)
                {
                    // Session fields are replaced only when CreateSession produced a SessionId.
                    // Copying them under m_lock lets other locked readers see one consistent set.
                    sessionCreated = !NodeId.IsNull(operation.SessionId);
                    if (sessionCreated)
                    {
                        m_authenticationToken = operation.AuthenticationToken;
                        m_sessionId = operation.SessionId;
                        m_revisedSessionTimeout = operation.RevisedSessionTimeout;
                        m_serverNonce = operation.ServerNonce;
                        m_serverCertificate = operation.ServerCertificate;
                        m_serverCertificateChain = operation.ServerCertificateChain;
                        m_serverEndpoints = operation.ServerEndpoints;
                        m_serverSoftwareCertificates = operation.ServerSoftwareCertificates;
                        m_maxRequestMessageSize = operation.MaxRequestMessageSize;
                        m_session = operation.Session;
                        // The trace prints the session id, nonce and certificate, but it prints
                        // the authentication token only as "(null)" or "(hidden)".
                        if (TraceClientModuleInfo.IncludeData)
                        {
                            var trace = TraceClientModuleInfo.StartDataBlock();

                            if (TraceClientModuleInfo.IncludeData)
                            {
                                TraceClientModuleInfo.Data(trace, "-- Session.Connected {");
                            }

                            if (TraceClientModuleInfo.IncludeData)
                            {
                                TraceClientModuleInfo.Data(trace, "--    SessionId={0}", m_sessionId);
                            }

                            if (TraceClientModuleInfo.IncludeData)
                            {
                                TraceClientModuleInfo.Data(trace, "--    AuthenticationToken={0}", NodeId.IsNull(m_authenticationToken) ? "(null)" : "(hidden)");
                            }

                            if (TraceClientModuleInfo.IncludeData)
                            {
                                TraceClientModuleInfo.Data(trace, "--    ServerNonce={0}", m_serverNonce);
                            }

                            if (TraceClientModuleInfo.IncludeData)
                            {
                                TraceClientModuleInfo.Data(trace, "--    ServerCertificate={0}", m_serverCertificate);
                            }

                            if (TraceClientModuleInfo.IncludeData)
                            {
                                TraceClientModuleInfo.Data(trace, "-- } Session.Connected");
                            }

                            TraceClientModuleInfo.EndDataBlock(trace);
                        }
                    }
                }
                if (sessionCreated)
                {
                    // The state moves to Connected outside the lock, before the namespace read,
                    // but the connect operation is completed only in OnReadNamespaceArrayComplete.
                    ChangeSessionState(State.Connected);
                }
                #region fetch namespace array
                // The order of the reads matters: OnReadNamespaceArrayComplete takes values[0] as
                // the namespace array and values[1] as the server array.
                ReadValueIdCollection valuesToRead = new ReadValueIdCollection();
                valuesToRead.Add(new ReadValueId
                {
                    NodeId = VariableIds.Server_NamespaceArray,
                    AttributeId = Attributes.Value
                });
                valuesToRead.Add(new ReadValueId
                {
                    NodeId = VariableIds.Server_ServerArray,
                    AttributeId = Attributes.Value
                });
                // A max age of 0 and no timestamps are used. The connect operation is the state
                // object, so the read callback can complete it.
                BeginRead(valuesToRead, 0, TimestampsToReturn.Neither, null, OnReadNamespaceArrayComplete, operation);
                #endregion
            }
            catch (Exception e)
            {
                if (operation.ConnectCounter < m_connectCounter)
                {
                    operation.Fault(e);
                    return;
                }
                TraceClientModuleInfo.Error(e, "Error during OnActivateSessionComplete.");
                // Only a failure before activation was confirmed closes the server session and
                // clears the token and nonce.
                if (closeSession)
                {
                    CloseSessionOnFailedActivate(operation.Session, operation.AuthenticationToken);

                    m_authenticationToken = operation.AuthenticationToken = null;
                    m_serverNonce = operation.ServerNonce = null;
                }
                lock (m_lock)
                {
                    if (Object.ReferenceEquals(m_currentReconnectRequest, operation))
                    {
                        m_currentReconnectRequest = null;
                    }
                }
                if (ReconnectRequired(e, operation))
                {
                    operation.OperationCompleted();
                    BeginReconnectCycle(operation, false);
                }
                else
                {
                    operation.Fault(e);
                }
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.OnActivateSessionComplete");
                }
            }
        }
        
        /// <summary>
        /// Closes the session on failed activate.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="authenticationToken">The authentication token.</param>
        private void CloseSessionOnFailedActivate(SessionClient session, NodeId authenticationToken)
        {
            try
            {
                // The log shows the channel's endpoint URL, or "(unknown)" when the session,
                // channel or description is missing.
                TraceClientModuleInfo.Info ("CLOSE SESSION ON FAIL [{0}]",
                    (session != null && session.TransportChannel != null &&
                     session.TransportChannel.EndpointDescription != null)
                        ? session.TransportChannel.EndpointDescription.EndpointUrl
                        : "(unknown)");
                
                RequestHeader requestHeader = GetRequestHeader(DefaultRequestSettings);
                // A 5000 ms timeout hint bounds how long this best-effort close can wait.
                requestHeader.TimeoutHint = 5000;
                requestHeader.AuthenticationToken = authenticationToken;

                // If session is null this call throws. The catch swallows that along with any
                // other close error, so callers go on to their reconnect or fault handling.
                session.CloseSession(requestHeader, true);
            }
            catch (Exception)
            {
                // ignore errors - not much we can do to recover anyway.
            }
        }
        /// <summary>
        /// Handles a completion of a read operation made during the namespace array refreshment.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnReadNamespaceArrayComplete(IAsyncResult result)
        {

            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow(
                    "=> Session.OnReadNamespaceArrayComplete(SessionId={0})", m_sessionId);
            }
            // The IAsyncResult itself is the ReadAsyncResult. Its AsyncState holds either the
            // ConnectAsyncResult from OnActivateSessionComplete or a ReactivateAsyncResult.
            ReadAsyncResult operation = (ReadAsyncResult)result;
            ConnectAsyncResult connectAsyncResult = operation.AsyncState as ConnectAsyncResult;
            ReactivateAsyncResult reactivateAsyncResult = operation.AsyncState as ReactivateAsyncResult;
            try
            {
                #region Read namespace array
                List<DataValue> values = EndRead(result);
                // If m_session was replaced while the read was pending, the values are dropped.
                // The return still runs the finally block, so the status is set to Connected and a
                // connect operation is completed.
                if (connectAsyncResult != null)
                {
                    if (!Object.ReferenceEquals(m_session, connectAsyncResult.Session))
                    {
                        return;
                    }
                }
                else if (reactivateAsyncResult != null)
                {
                    if (!Object.ReferenceEquals(m_session, reactivateAsyncResult.Session))
                    {
                        return;
                    }
                }
                // A value that is not a string array gives null, and then the existing namespace
                // table is kept. m_currentNamespaceTable is refreshed from NamespaceUris in either
                // case.
                var namespaceArray = values[0].GetValue<string[]>(null);
                if (namespaceArray != null)
                {
                    m_session.MessageContext.NamespaceUris =
                        new NamespaceTable(namespaceArray);
                }
                m_currentNamespaceTable = NamespaceUris;

                // A missing or wrongly typed server array likewise leaves the current server URI
                // table in place.
                var serverArray = values[1].GetValue<string[]>(null);
                if (serverArray != null )
                {
                    m_session.MessageContext.ServerUris =
                        new StringTable(serverArray);
                }
                #endregion
            }
            catch (Exception e)
            {
                // A failed read for a session that is no longer current faults the read operation.
                // For the current session the failure is only logged, and the connection is still
                // reported as Connected by the finally block.
                if (!Object.ReferenceEquals(operation.Session, m_session))
                {
                    operation.Fault(e);
                    return;
                }
                TraceClientModuleInfo.Error(e, "Could not fetch namespace array from the server.");
            }
            finally
            {
                // The old status is captured before it is overwritten, so the event reports the
                // transition. A ReactivateAsyncResult is not completed here, only a
                // ConnectAsyncResult.
                ServerConnectionStatus oldStatus = ConnectionStatus;
                ConnectionStatus = ServerConnectionStatus.Connected;
                if (connectAsyncResult != null)
                {
                    connectAsyncResult.OperationCompleted();
                }
                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Connected, oldStatus, StatusCodes.Good);
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.OnReadNamespaceArrayComplete");
                }
            }
        }
        /// <summary>
        /// Determines whether reconnect is required on Exception e. Decides based on the status code whether the error is recoverable
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <returns>
        /// 	<c>true</c> if reconnect is required; otherwise, <c>false</c>.
        /// </returns>
        private bool ReconnectRequired(Exception e, ConnectAsyncResult result)
        {
            
            // License errors stop retrying whatever the other settings are.
            ApplicationLicenseException le = e as ApplicationLicenseException;
            if (le != null)
            {
                // application license errors should not be recovered
                return false;
            }
            bool reconnect = false;
            // The base decision: after a first successful activation, follow AutomaticReconnect;
            // before it, follow the operation's RetryInitialConnect, or retry when no operation is
            // given.
            if (m_connectedOnce)
            {
                reconnect = AutomaticReconnect;
            }
            else
            {
                reconnect = (result != null ? result.RetryInitialConnect : true);
            }
            // The listed codes force false only when AutomaticReconnect is set. For example, with
            // AutomaticReconnect false, no earlier connection and RetryInitialConnect true,
            // BadCertificateUntrusted still returns true and is retried.
            if (AutomaticReconnect)
            {
                StatusException se = e as StatusException;
                if (se != null)
                {
                    // The switch compares CodeBits, so a StatusException carries the codes listed
                    // below.
                    switch (se.StatusCode.CodeBits)
                    {
                        case StatusCodes.BadCertificateInvalid:
                        case StatusCodes.BadSecurityChecksFailed:
                        case StatusCodes.BadCertificateTimeInvalid:
                        case StatusCodes.BadCertificateHostNameInvalid:
                        case StatusCodes.BadCertificateUriInvalid:
                        case StatusCodes.BadCertificateUseNotAllowed:
                        case StatusCodes.BadCertificateIssuerTimeInvalid:
                        case StatusCodes.BadCertificateIssuerUseNotAllowed:
                        case StatusCodes.BadCertificateUntrusted:
                        case StatusCodes.BadCertificateRevocationUnknown:
                        case StatusCodes.BadCertificateIssuerRevocationUnknown:
                        case StatusCodes.BadCertificateRevoked:
                        case StatusCodes.BadCertificateIssuerRevoked:
                        case StatusCodes.BadUserAccessDenied:
                        case StatusCodes.BadIdentityTokenRejected:
                        case StatusCodes.BadIdentityTokenInvalid:
                        case StatusCodes.BadUserSignatureInvalid:
                        case StatusCodes.BadSecureChannelClosed:
                        case 0x80C60000:
                            reconnect = false;
                            break;
                    }
                }
            }

            // When no retry follows, the discovery client and SessionClient are disposed and
            // cleared before the caller faults the operation. Callers use the return value to
            // decide between BeginReconnectCycle and Fault.
            if (!reconnect && result != null)
            {
                if (result.Discovery != null)
                {
                    
                    result.Discovery.Dispose();
                    result.Discovery = null;
                }
                if (result.Session != null)
                { 
                    result.Session.Dispose();
                    result.Session = null;
                }
            }
            return reconnect;
        }
        #endregion
        
        /// <summary>
        /// Closes an open session. 
        /// An exception is thrown if an error occurs or the request times out.
        /// </summary>
        public void Disconnect()
        {
            // Blocks until EndDisconnect returns, deleting subscriptions by default. The other
            // synchronous overloads differ only in the policy and settings they pass.
            IAsyncResult asyncResult = BeginDisconnect(SubscriptionCleanupPolicy.Delete, null, null, null);
            EndDisconnect(asyncResult);
        }
        /// <summary>
        /// Closes an open session. If SubscriptionCleanupPolicy.Delete given, deletes all the subscription related to the session.
        /// An exception is thrown if an error occurs or the request times out.
        /// </summary>
        /// <param name="cleanupPolicy">if set to <see cref="SubscriptionCleanupPolicy.Delete"/> [cleanup policy].</param>
        public void Disconnect(SubscriptionCleanupPolicy cleanupPolicy)
        {
            IAsyncResult asyncResult = BeginDisconnect(cleanupPolicy, null, null, null);
            EndDisconnect(asyncResult);
        }
        /// <summary>
        /// Closes an open session. If SubscriptionCleanupPolicy.Delete given, deletes all the subscription related to the session.
        /// An exception is thrown if an error occurs or the request times out.
        /// </summary>
        /// <param name="cleanupPolicy">if set to <see cref="SubscriptionCleanupPolicy.Delete"/> [cleanup policy].</param>
        /// <param name="settings">The settings used for the request - should always be null.</param>
        public void Disconnect(SubscriptionCleanupPolicy cleanupPolicy, RequestSettings settings)
        {
            IAsyncResult asyncResult = BeginDisconnect(cleanupPolicy, settings, null, null);
            EndDisconnect(asyncResult);
        }
        /// <summary>
        /// Begins a closes the session.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>Returns an IAsyncResult that can be used to wait for the operation to complete.</returns>
        public IAsyncResult BeginDisconnect(AsyncCallback callback, Object userData)
        {
            // Asynchronous form with the Delete policy and default request settings.
            return BeginDisconnect(SubscriptionCleanupPolicy.Delete, null, callback, userData);
        }
        /// <summary>
        /// Begins a closes the session.
        /// </summary>
        /// <param name="cleanupPolicy">if set to <see cref="SubscriptionCleanupPolicy.Delete"/> [cleanup policy].</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>Returns an IAsyncResult that can be used to wait for the operation to complete.</returns>
        public IAsyncResult BeginDisconnect(SubscriptionCleanupPolicy cleanupPolicy, AsyncCallback callback, Object userData)
        {
            return BeginDisconnect(cleanupPolicy, null, callback, userData);
        }

        /// <summary>
        /// Begins a closes the session.
        /// </summary>
        /// <param name="cleanupPolicy">if set to <see cref="SubscriptionCleanupPolicy.Delete"/> [cleanup policy].</param>
        /// <param name="settings">The settings used for the request - should be null.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>Returns an IAsyncResult that can be used to wait for the operation to complete.</returns>
        public IAsyncResult BeginDisconnect(SubscriptionCleanupPolicy cleanupPolicy, RequestSettings settings, AsyncCallback callback, Object userData)
        {
            if (TraceClientModuleInfo.IncludeInterfaceCall)
            {
                TraceClientModuleInfo.InterfaceCall("=> Session.BeginDisconnect(SessionId={0})", m_sessionId);
            }

            try
            {
                // The request header's TimeoutHint also becomes the timeout of the
                // DisconnectAsyncResult.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // m_session is captured now; later checks use this snapshot.
                DisconnectAsyncResult result = new DisconnectAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = settings == null ? DefaultRequestSettings : settings
                };

                // Disconnecting an already disconnected session completes at once, with no event
                // and no change to subscriptions.
                if (m_state == State.Disconnected)
                {
                    result.OperationCompleted();
                    return result;
                }

                // With no session object there is nothing to close on the server, so only the
                // local state and the subscriptions are reset.
                if (result.Session == null)
                {
                    // we must be able to clean state information
                    ChangeSessionState(State.Disconnected);
                    RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                    TraceClientModuleInfo.Info ("CONNECTION STATUS CHANGED: Disconnected (BeginDisconnect)");
                    result.OperationCompleted();

                    // Change subscription status after the actual disconnection so that the real subscription status
                    // event is received by the application after the disconnection one.
                    ChangeSubscriptionStatusAfterDisconnect(cleanupPolicy);

                    return result;
                }

                bool completeNow = false;
                    
                // m_lock orders this check against the connect callbacks that set or clear
                // m_currentReconnectRequest.
                lock (m_lock)
                {
                    // abort any reconnection attempt
                    if (m_currentReconnectRequest != null)
                    {
                        // Faulting the pending reconnect with BadDisconnect ends that attempt. In
                        // this branch no state change or event is raised here, and subscriptions
                        // are not touched.
                        m_currentReconnectRequest.Fault(StatusCodes.BadDisconnect);
                        completeNow = true;
                    }
                    // If not in session ("Connected" is the only state in which we may have a session)
                    else if (m_state != State.Connected)
                    {
                        // Unusual cases that we handle without stopping execution : deferred termination state change from a background thread.
                        // or the client is still setting m_currentReconnectRequest right now (waiting on m_lock to be released).
                        ChangeSessionState(State.Disconnected);
                        RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                        TraceClientModuleInfo.Info ("CONNECTION STATUS CHANGED: Disconnected (BeginDisconnect)");
                        completeNow = true;
                    }
                }

                if (completeNow)
                {
                    result.OperationCompleted();
                    return result;
                }

                // The close is sent asynchronously, and OnCloseSessionComplete finishes the
                // returned result. The Delete policy becomes the server's delete-subscriptions
                // flag.
                result.Session.BeginCloseSession(requestHeader, cleanupPolicy == SubscriptionCleanupPolicy.Delete, OnCloseSessionComplete, result);

                // Subscriptions are invalidated right after the close request is issued, before
                // the server answers.
                ChangeSubscriptionStatusAfterDisconnect(cleanupPolicy);

                return result;
            }
            catch (Exception e)
            {
                // Any failure while starting the disconnect still leaves the session Disconnected.
                // The status event reports the exception's status code, or plain Bad for other
                // exceptions, and the exception is then rethrown.
                ChangeSessionState(State.Disconnected);
                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, e is StatusException ? ((StatusException)e).StatusCode : StatusCodes.Bad);
                TraceClientModuleInfo.Info("CONNECTION STATUS CHANGED: Disconnected (BeginDisconnect)");

                throw e;
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeInterfaceCall)
                {
                    TraceClientModuleInfo.InterfaceCall("<= Session.BeginDisconnect");
                }
            }
        }

        /// <summary>
        /// Invalidates the session's subscriptions and stops publishing once the session is gone or
        /// being closed.
        /// </summary>
        private void ChangeSubscriptionStatusAfterDisconnect(SubscriptionCleanupPolicy cleanupPolicy)
        {
            List<Subscription> subscriptionsToInvalidate = null;
            lock (m_lock)
            {
                // A snapshot is taken under the lock so the status updates below can run without
                // holding m_lock.
                subscriptionsToInvalidate = new List<Subscription>(m_subscriptions.Values);

                // Pending publish requests and queued publish work are dropped, and the publish
                // thread flag is cleared. This happens under every policy.
                m_publishRequests.Clear();
                m_publishQueue.Clear();
                m_publishThreadActive = false;
                // Under the Delete policy the subscriptions are removed from the session. Under
                // any other policy they stay registered, but they are still notified below.
                if (cleanupPolicy == SubscriptionCleanupPolicy.Delete)
                {
                    m_subscriptions.Clear();
                }
            }

            foreach (Subscription subscription in subscriptionsToInvalidate)
            {
                // Each subscription in the snapshot is marked Deleted with BadSessionClosed,
                // including any that were kept registered.
                subscription.UpdateStatus(SubscriptionConnectionStatus.Deleted, StatusCodes.BadSessionClosed);
            }
        }
    }
}
