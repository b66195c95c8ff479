/*
 * Keeps an OPC UA client session alive and restores it when the server stops answering. A watchdog
 * cycle reads four server-status variables asynchronously. Its completion callback counts
 * consecutive failures, warns on the first one, and then either starts a reconnect cycle or closes
 * the session and deletes its subscriptions, depending on AutomaticReconnect. The reconnect cycle
 * reactivates the session while an authentication token is held; otherwise it builds a reconnect
 * request with fresh endpoint and certificate data. m_state, m_watchdogReadPending,
 * m_watchdogsFailedCount and m_connectCounter are shared and guarded by m_lock, and a shutdown
 * timer forces a reconnect after a server-announced shutdown.
 */
using System;
using System.Threading;
using System.Collections.Generic;

using System.IdentityModel.Tokens;

using NormeTra.UaBase;

#pragma warning disable 1591
namespace NormeTra.UaClient {
    /// <summary>
    /// A wrapper class of SessionClient that is holding an open session with an OPC UA Server.
    /// </summary>
    public partial class Session : IDisposable, IMapperContext {
        /// <summary>
        /// Reconnect timer call back
        /// </summary>
        /// <param name="data">asynchronous data.</param>
        private void OnReconnectCycle(object data)
        {
            if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("=> Session.OnReconnectCycle(SessionId={0})",
                m_sessionId);

            try
            {
                // request stays null until one of the two branches below fills it, and reactivate
                // records which Begin call to make once the lock has been released.
                AsyncResultBase request = null;
                bool reactivate = false;

                // block to protect subscription data
                lock (m_lock)
                {
                    // A session that was closed while the callback was pending gets no new
                    // attempt.
                    if (m_state == State.Disconnected)
                    {
                        return;
                    }

                    // check if a reconnect/reactivate operation is already
                    if (m_currentReconnectRequest != null && !Object.ReferenceEquals(m_currentReconnectRequest, request))
                    {
                        // request is still null at this point, so any recorded
                        // m_currentReconnectRequest ends this cycle; only one reconnect or
                        // reactivate attempt proceeds at a time.
                        if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("Waiting for a previous Reconnect/Reactivate to complete.");
                        return;
                    }

                    // reactivate the current session if this is not a retry of a previous reconnect attempt.
                    if (!NodeId.IsNull(m_authenticationToken))
                    {
                        // A non-null authentication token means the session is reactivated instead
                        // of creating a new one. The header's TimeoutHint becomes the timeout of
                        // the async result.
                        RequestHeader header = GetRequestHeader(null);
                        header.AuthenticationToken = m_authenticationToken;

                        ReactivateAsyncResult reactivateRequest;
                        reactivateRequest = new ReactivateAsyncResult(
                            new AsyncCallback(OnReactivateComplete),
                            null,
                            (int)header.TimeoutHint);

                        reactivateRequest.Endpoint = EndpointDescription;
                        reactivateRequest.SessionId = m_sessionId;
                        reactivateRequest.AuthenticationToken = m_authenticationToken;
                        reactivateRequest.ServerNonce = m_serverNonce;
                        reactivateRequest.ServerCertificate = m_serverCertificate;
                        reactivateRequest.ServerCertificateChain = m_serverCertificateChain;
                        // Each attempt takes a new connect counter value. OnWatchdogCycle compares
                        // its callback data against m_connectCounter and exits when they differ.
                        reactivateRequest.ConnectCounter = Interlocked.Increment(ref m_connectCounter);
                        // The attempt uses ReconnectTimeout as its operation timeout, while the
                        // diagnostics masks and the per-request operation limit come from
                        // DefaultRequestSettings.
                        reactivateRequest.RequestSettings = new RequestSettings
                        {
                            DiagnosticsMasks = DefaultRequestSettings.DiagnosticsMasks,
                            MaxOperationsPerRequest = DefaultRequestSettings.MaxOperationsPerRequest,
                            OperationTimeout = (int)ReconnectTimeout
                        };
                        request = reactivateRequest;
                        reactivate = true;
                    }

                    else {
                        // start a new connection.
                        ConnectAsyncResult connectRequest = data as ConnectAsyncResult;

                        // determine which endpoint description to use.
                        if (connectRequest != null)
                        {
                            // A completed connect result is not restarted. Its security flag,
                            // retry option, settings and subscription list are carried into a new
                            // ReconnectAsyncResult whose completion goes to OnReconnectComplete.
                            if (connectRequest.IsCompleted)
                            {
                                EndpointDescription endpoint = GetEndpointForReconnect(connectRequest.EndpointUrl);

                                // The constructor timeout still comes from the original request's
                                // OperationTimeout, although RequestSettings is replaced further
                                // down with one built on ReconnectTimeout.
                                ReconnectAsyncResult reconnectRequest = new ReconnectAsyncResult(
                                    new AsyncCallback(OnReconnectComplete),
                                    null,
                                    connectRequest.RequestSettings.OperationTimeout);

                                reconnectRequest.Endpoint = endpoint;
                                reconnectRequest.UseSecurity = connectRequest.UseSecurity;
                                reconnectRequest.RetryInitialConnect = connectRequest.RetryInitialConnect;
                                reconnectRequest.RequestSettings = connectRequest.RequestSettings;
                                reconnectRequest.ServerCertificate = m_serverCertificate;
                                reconnectRequest.ServerCertificateChain = m_serverCertificateChain;
                                reconnectRequest.Subscriptions = connectRequest.Subscriptions;
                                reconnectRequest.NamespaceUris = m_currentNamespaceTable;

                                // load certificate chain.
                                if (endpoint.ServerCertificate != null)
                                {
                                    // When the freshly looked-up endpoint carries a server
                                    // certificate, it replaces the stored certificate and chain
                                    // that were copied just above.
                                    reconnectRequest.ServerCertificate = (UaBase.SecurityUtils.LoadCertificate(endpoint.ServerCertificate));
                                    reconnectRequest.ServerCertificateChain = (UaBase.SecurityUtils.LoadCertificateChain(endpoint.ServerCertificate));
                                }

                                // This overwrites the settings copied from connectRequest a few
                                // lines earlier, so only the timeout, diagnostics masks and
                                // operation limit set here reach the reconnect.
                                reconnectRequest.RequestSettings = new RequestSettings
                                {
                                    DiagnosticsMasks = DefaultRequestSettings.DiagnosticsMasks,
                                    MaxOperationsPerRequest = DefaultRequestSettings.MaxOperationsPerRequest,
                                    OperationTimeout = (int)ReconnectTimeout
                                };

                                connectRequest = reconnectRequest;
                            }

                            // only need to reload the endpoint description.
                            else
                            {
                                // A connect that is still running keeps its own settings and
                                // subscriptions; only its endpoint description is looked up again
                                // from its URL.
                                connectRequest.Endpoint = GetEndpointForReconnect(connectRequest.EndpointUrl);
                            }
                        }

                        // need to construct a completely new set of parameters.
                        else
                        {
                            // When the callback data is not a connect result, every parameter is
                            // rebuilt from current session state, and GetEndpointForReconnect
                            // receives null instead of a URL.
                            RequestHeader requestHeader = GetRequestHeader(DefaultRequestSettings);
                            EndpointDescription endpoint = GetEndpointForReconnect(null);

                            connectRequest =
                                new ReconnectAsyncResult(
                                    new AsyncCallback(OnReconnectComplete),
                                    null,
                                    (int)requestHeader.TimeoutHint);

                            connectRequest.Endpoint = endpoint;
                            connectRequest.RequestSettings = DefaultRequestSettings;
                            connectRequest.ServerCertificate = m_serverCertificate;
                            connectRequest.ServerCertificateChain = m_serverCertificateChain;
                            ((ReconnectAsyncResult)connectRequest).NamespaceUris = m_currentNamespaceTable;

                            // load certificate chain.
                            if (endpoint.ServerCertificate != null)
                            {
                                connectRequest.ServerCertificate = UaBase.SecurityUtils.LoadCertificate(endpoint.ServerCertificate);
                                connectRequest.ServerCertificateChain = SecurityUtils.LoadCertificateChain(endpoint.ServerCertificate);
                            }

                            lock (m_lock)
                            {
                                // m_lock is already held at this point, and Monitor locks are
                                // reentrant, so this nested lock does not block. The subscription
                                // values are copied into a new list owned by the request.
                                connectRequest.Subscriptions = new List<Subscription>(m_subscriptions.Values);
                            }

                            connectRequest.RequestSettings = new RequestSettings
                            {
                                DiagnosticsMasks = DefaultRequestSettings.DiagnosticsMasks,
                                MaxOperationsPerRequest = DefaultRequestSettings.MaxOperationsPerRequest,
                                OperationTimeout = (int)ReconnectTimeout
                            };
                        }

                        // Both the retry path and the fresh-request path take one new counter
                        // value per cycle, as the reactivate path does.
                        connectRequest.ConnectCounter = Interlocked.Increment(ref m_connectCounter);

                        // do not use the endpoint description after the reconnect. use plain connect instead.
                        // because the server seems to be offline more connects could be tried until a new server is found.
                        if (connectRequest.Endpoint != null)
                        {
                            // EndpointUrl is refreshed from the endpoint description. Example: an
                            // endpoint whose SecurityPolicyUri is null is dropped, so the attempt
                            // runs as a plain connect to that URL instead of using a fixed
                            // endpoint description.
                            connectRequest.EndpointUrl = new Uri(connectRequest.Endpoint.EndpointUrl);

                            if (connectRequest.Endpoint.SecurityPolicyUri == null)
                            {
                                connectRequest.Endpoint = null;
                            }
                        }

                        request = connectRequest;
                    }
                }

                // begin the reconnect/reactivate operation.
                if (reactivate)
                {
                    // The Begin calls run after m_lock has been released, so starting the
                    // asynchronous operation does not happen under the session lock.
                    TraceClient.Info("REACTIVATE Starting: {0}", ((ReactivateAsyncResult)request).Endpoint.EndpointUrl);
                    BeginReactivate((ReactivateAsyncResult)request);
                }
                else
                {
                    TraceClient.Info("RECONNECT Starting: {0}", ((ConnectAsyncResult)request).EndpointUrl);
                    BeginReconnect((ConnectAsyncResult)request);
                }
            }
            catch (Exception e)
            {
                // Any failure while preparing or starting the attempt is traced and not rethrown
                // out of the callback.
                TraceClient.Error(e, "Unexpected error during reconnect cycle.");
            }
            finally
            {
                if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("<= Session.OnReconnectCycle");
            }
        }

        /// <summary>
        /// Watchdog timer call back
        /// </summary>
        /// <param name="data">asynchronous data.</param>
        private void OnWatchdogCycle(object data)
        {
            if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("=> Session.OnWatchdogCycle(SessionId={0})",
                m_sessionId);
            try
            {
                // can't use server time as this will cause the session/secure channel to be renewed prematurely.
                // important to ensure that the session/secure channel stays alive if the server is timing them out.
                bool reconnect = false;
                bool watchdogReadPending = false;
                int watchdogsFailed = 0;
                State currentState = State.Disconnected;

                lock (m_lock)
                {
                    // The callback data is compared with the current connect counter. A watchdog
                    // armed for an earlier connect attempt carries a different value and exits
                    // here without reading.
                    if (!m_connectCounter.Equals(data))
                    {
                        return;
                    }

                    // The shared fields are copied under the lock and evaluated after it is
                    // released, so the read request below is not issued while m_lock is held.
                    watchdogReadPending = m_watchdogReadPending;
                    watchdogsFailed = m_watchdogsFailedCount;
                    currentState = m_state;
                }

                // abort if already closed.
                if (currentState == State.Disconnected)
                {
                    return;
                }

                // Only a Connected session is probed; any other state skips the read.
                if (currentState == State.Connected)
                {
                    // check if there is already a read operation pending
                    if (watchdogReadPending)
                    {
                        // At most one watchdog read is outstanding. If the previous read has not
                        // completed yet, this cycle only logs.
                        if (TraceClient.IncludeInfo) TraceClient.Info("WatchdogRead pending.");
                    }
                    else
                    {
                        // read whatever attributes are necessary.
                        ReadValueIdCollection watchdog = new ReadValueIdCollection();

                        // always read the current time.
                        watchdog.Add(new ReadValueId()
                        {
                            NodeId = VariableIds.Server_ServerStatus_CurrentTime,
                            AttributeId = Attributes.Value
                        });

                        // always read the state
                        watchdog.Add(new ReadValueId()
                        {
                            NodeId = VariableIds.Server_ServerStatus_State,
                            AttributeId = Attributes.Value
                        });
                        // always read the secondsTilShutdown and shutdown reason
                        watchdog.Add(new ReadValueId()
                        {
                            NodeId = VariableIds.Server_ServerStatus_SecondsTillShutdown,
                            AttributeId = Attributes.Value
                        });
                        // always read the secondsTilShutdown and shutdown reason
                        watchdog.Add(new ReadValueId()
                        {
                            NodeId = VariableIds.Server_ServerStatus_ShutdownReason,
                            AttributeId = Attributes.Value
                        });

                        try
                        {
                            // The probe gets WatchdogTimeout as its operation timeout and requests
                            // no diagnostics.
                            RequestSettings settings = new RequestSettings();
                            settings.OperationTimeout = (int)WatchdogTimeout;
                            settings.DiagnosticsMasks = DiagnosticsMasks.None;

                            // now set the watchdog pending status to true and initiate the async read via SessionClient.
                            lock (m_lock)
                            {
                                // The flag is set before BeginRead so that a cycle firing while
                                // the read is in flight sees it. OnWatchdogReadComplete clears the
                                // flag.
                                m_watchdogReadPending = true;
                            }
                            // The read uses maxAge 0 and no timestamps. m_session is passed as
                            // async state so that the completion can tell whether the session was
                            // replaced in the meantime.
                            BeginRead(
                                watchdog,
                                0,
                                TimestampsToReturn.Neither,
                                settings,
                                new AsyncCallback(OnWatchdogReadComplete),
                                m_session);
                        }
                        catch (ApplicationLicenseException ale)
                        {
                            // A license failure disconnects at once, regardless of
                            // AutomaticReconnect, and the subscriptions are not cleaned up on this
                            // path.
                            RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.LicenseExpired,
                                new StatusCode(StatusCodes.BadSessionClosed, ale.Message));
                            TraceClient.Info("CONNECTION STATUS CHANGED: LicenseExpired (OnWatchdogCycle)");
                            // disconnect immediately if the license has expired.
                            ChangeSessionState(State.Disconnected);
                            return;
                        }
                        catch (Exception e)
                        {
                            // Any other failure to start the read counts as a connection error
                            // immediately, without the one-failure grace that the completion
                            // callback grants.
                            if (AutomaticReconnect)
                            {
                                RaiseConnectionStatusUpdateEvent(
                                    ServerConnectionStatus.ConnectionErrorClientReconnect,
                                    new StatusCode(e));
                                TraceClient.Info("CONNECTION STATUS CHANGED: ConnectionErrorClientReconnect (OnWatchdogCycle) " + e.Message);
                                reconnect = true;
                            }

                            else
                            {
                                // Without automatic reconnect, the session is closed and its
                                // subscriptions are deleted.
                                RaiseConnectionStatusUpdateEvent(
                                    ServerConnectionStatus.Disconnected,
                                    new StatusCode(StatusCodes.BadSessionClosed, e.Message));
                                TraceClient.Info("CONNECTION STATUS CHANGED: Disconnected (OnWatchdogCycle), WatchdogRead failed");
                                ChangeSessionState(State.Disconnected);
                                ChangeSubscriptionStatusAfterDisconnect(SubscriptionCleanupPolicy.Delete);
                            }
                        }
                    }
                }

                // m_state is read again, outside the lock, so a session that was closed meanwhile
                // is not sent into a reconnect cycle.
                if (reconnect && m_state != State.Disconnected)
                {
                    BeginReconnectCycle(null, true);
                }

            }
            catch (Exception e)
            {
                TraceClient.Error(e, "Unexpected error during watchdog cycle.");
            }
            finally
            {
                if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("<= Session.OnWatchdogCycle");
            }
        }

        /// <summary>
        /// Callback for watchdog read operation.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnWatchdogReadComplete(IAsyncResult result)
        {
            if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("=> Session.OnWatchdogReadComplete(SessionId={0})", m_sessionId);
            try
            {
                bool reconnect = false;
                int watchdogsFailed = 0;
                // The pending flag is cleared first, even for a result from a replaced session, so
                // the next watchdog cycle may issue a new read.
                lock (m_lock)
                {
                    // indicate watchdog read is no longer pending
                    m_watchdogReadPending = false;
                    // watchdogsFailed is a snapshot taken before this result is judged. The
                    // branches below compare it with 0 to tell a first failure from a repeated
                    // one.
                    watchdogsFailed = m_watchdogsFailedCount;

                    if (TraceClient.IncludeInfo) TraceClient.Info("Reset m_watchdogReadPending");
                }

                // make sure session has not changed since operation started.
                if (!Object.ReferenceEquals(m_session, result.AsyncState))
                {
                    // A result that belongs to a replaced session is ignored, apart from the flag
                    // reset above.
                    return;
                }

                // read completed successfully.
                List<DataValue> results = null;

                try
                {
                    // A failed read surfaces here as an exception and is handled by the catch
                    // blocks below.
                    results = EndRead(result);

                    // A success after one or more failures resets the counter and reports
                    // Connected again. A success with no earlier failure raises no event.
                    if (watchdogsFailed > 0)
                    {
                        lock (m_lock)
                        {
                            m_watchdogsFailedCount = 0;
                        }
                        RaiseConnectionStatusUpdateEvent(
                            ServerConnectionStatus.Connected,
                            StatusCodes.Good);
                        TraceClient.Info("CONNECTION STATUS CHANGED: Connected (OnWatchdogReadComplete)");
                    }
                }
                catch (StatusException se)
                {
                    // Failures are counted only while the result still belongs to the current
                    // session.
                    if (Object.ReferenceEquals(m_session, result.AsyncState))
                    {
                        lock (m_lock)
                        {
                            m_watchdogsFailedCount++;
                        }

                        // One failure is tolerated. Example: with a snapshot of 0, the count
                        // becomes 1 and only a watchdog warning is raised; the next failing read
                        // sees 1 and triggers a reconnect or a disconnect.
                        if (watchdogsFailed == 0)
                        {
                            // No warning is raised while the last known server state is Shutdown.
                            if (m_lastServerState != ServerState.Shutdown)
                            {
                                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.ConnectionWarningWatchdogTimeout, se.StatusCode);
                                TraceClient.Info("CONNECTION STATUS CHANGED: ConnectionWarningWatchdogTimeout (StatusCode {0}) (OnWatchdogReadComplete)",
                                    se.StatusCode);
                            }

                            return;
                        }

                        // With automatic reconnect, the flag is set and the reconnect starts after
                        // the catch blocks. Otherwise the session is closed and its subscriptions
                        // are deleted here.
                        if (AutomaticReconnect)
                        {
                            if (m_lastServerState != ServerState.Shutdown)
                            {
                                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.ConnectionErrorClientReconnect, se.StatusCode);
                                TraceClient.Info("CONNECTION STATUS CHANGED: ConnectionErrorClientReconnect (StatusCode {0}) (OnWatchdogReadComplete)",
                                    se.StatusCode);
                            }
                            reconnect = true;
                        }

                        else
                        {
                            RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, se.StatusCode);
                            TraceClient.Info("CONNECTION STATUS CHANGED: Disconnected (OnWatchdogCycle), WatchdogRead failed with StatusCode {0}",
                                se.StatusCode);
                            ChangeSessionState(State.Disconnected);
                            ChangeSubscriptionStatusAfterDisconnect(SubscriptionCleanupPolicy.Delete);
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    if (Object.ReferenceEquals(m_session, result.AsyncState))
                    {
                        lock (m_lock)
                        {
                            m_watchdogsFailedCount++;
                        }

                        // Timeouts get the same one-failure grace as status errors, but they
                        // report a status code built from 0 instead of a code from the server.
                        if (e is TimeoutException)
                        {
                            if (watchdogsFailed == 0)
                            {
                                if (m_lastServerState != ServerState.Shutdown)
                                {
                                    RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.ConnectionWarningWatchdogTimeout, new StatusCode(0));
                                    TraceClient.Info("CONNECTION STATUS CHANGED: ConnectionWarningWatchdogTimeout (OnWatchdogReadComplete)");
                                }

                                return;
                            }

                            if (AutomaticReconnect)
                            {
                                if (m_lastServerState != ServerState.Shutdown)
                                {
                                    RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.ConnectionErrorClientReconnect, new StatusCode(0));
                                    TraceClient.Info("CONNECTION STATUS CHANGED: ConnectionErrorClientReconnect (OnWatchdogReadComplete)");
                                }

                                reconnect = true;
                            }

                            else
                            {
                                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, new StatusCode(StatusCodes.BadTimeout));
                                TraceClient.Info("CONNECTION STATUS CHANGED: Disconnected (OnWatchdogCycle), WatchdogRead timed out");
                                ChangeSessionState(State.Disconnected);
                                ChangeSubscriptionStatusAfterDisconnect(SubscriptionCleanupPolicy.Delete);
                                return;
                            }
                        }

                        else if (AutomaticReconnect)
                        {
                            // Other exception types get no grace: the first one already leads to a
                            // reconnect or, without automatic reconnect, to a disconnect reported
                            // as BadTimeout.
                            RaiseConnectionStatusUpdateEvent(
                                ServerConnectionStatus.ConnectionErrorClientReconnect,
                                new StatusCode(0));
                            TraceClient.Info("CONNECTION STATUS CHANGED: ConnectionErrorClientReconnect (OnWatchdogCycle)");
                            reconnect = true;
                        }

                        else
                        {
                            RaiseConnectionStatusUpdateEvent(
                                ServerConnectionStatus.Disconnected,
                                new StatusCode(StatusCodes.BadTimeout));
                            TraceClient.Info("CONNECTION STATUS CHANGED: Disconnected (OnWatchdogCycle), WatchdogRead failed with message " + e.Message);
                            ChangeSessionState(State.Disconnected);
                            ChangeSubscriptionStatusAfterDisconnect(SubscriptionCleanupPolicy.Delete);
                            return;
                        }
                    }
                }

                if (reconnect)
                {
                    // A reconnect cycle starts only if the session is still open and no reconnect
                    // timer exists yet. In either case, the status values below are not evaluated
                    // for a failed read.
                    if (m_state != State.Disconnected && m_reconnectTimer == null)
                    {
                        BeginReconnectCycle(null, true);
                    }
                    return;
                }

                //Check if server is in shutdown process and create timer for reconnect when not already created
                lock (m_lock)
                {
                    // The arguments are the fallbacks handed to GetValue: -1 for the state, 0
                    // seconds and a null reason.
                    ServerState serverState           = (ServerState)results[1].GetValue<int>(-1);
                    uint secondsTillShutdown          = results[2].GetValue<uint>(0);
                    LocalizedText shutdownReason      = results[3].GetValue<LocalizedText>(null);

                    // Events fire only when the server state changes, so repeated Shutdown
                    // readings do not raise them again. A change to any other state just updates
                    // m_lastServerState.
                    if (m_lastServerState != serverState)
                    {
                        if (serverState == ServerState.Shutdown)
                        {
                            // Example: 30 seconds left reports ServerShutdownInProgress with the
                            // text "reason (30s)", while 0 seconds reports ServerShutdown with
                            // BadServerHalted.
                            if (secondsTillShutdown != 0)
                            {
                                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.ServerShutdownInProgress,
                                    new StatusCode(StatusCodes.BadShutdown, "{0} ({1}s)", shutdownReason, secondsTillShutdown));
                                TraceClient.Info("CONNECTION STATUS CHANGED: ServerShutdownInProgress (OnWatchdogReadComplete)");
                            }
                            else
                            {
                                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.ServerShutdown,
                                    new StatusCode(StatusCodes.BadServerHalted, "{0}", shutdownReason));
                                TraceClient.Info("CONNECTION STATUS CHANGED: ServerShutdown (OnWatchdogReadComplete)");
                            }
                        }
                        m_lastServerState = serverState;
                    }

                    // Shutdown handling runs only with AutomaticReconnect on. Without it, the
                    // watchdog keeps running and no reconnect is scheduled here.
                    if (serverState == ServerState.Shutdown && AutomaticReconnect)
                    {
                        // stop watchdog if shutdown time is up
                        if (secondsTillShutdown * 1000 < WatchdogCycleTime)
                        {
                            // Example: 3 seconds left and a WatchdogCycleTime of 5000 gives 3000 <
                            // 5000, so the watchdog timer is disposed before its next cycle.
                            if (TraceClient.IncludeInfo) TraceClient.Info("Stopping WatchDog timer (secondsTilShutdown {0} * 1000 < WatchdogCycleTime {1})",
                                secondsTillShutdown,
                                WatchdogCycleTime);
                            m_watchdogTimer.Dispose();
                            m_watchdogTimer = null;
                        }

                        if (m_serverShutDownTimer == null)
                        {
                            if (TraceClient.IncludeInfo) TraceClient.Info("Reconnecting in {0} seconds (SecondsTillShutdown {1})",
                                secondsTillShutdown + 2,
                                secondsTillShutdown);
                            // The one-shot timer is created once per shutdown, with a due time of
                            // the remaining seconds plus two. Example: 10 seconds gives 12000 ms,
                            // and Timeout.Infinite prevents repeats. OnServerShutDownTimer clears
                            // the field again.
                            m_serverShutDownTimer = new Timer(OnServerShutDownTimer, null,
                            (long)(secondsTillShutdown * 1000 + 2000),
                            System.Threading.Timeout.Infinite);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unexpected errors, including errors while reading the results, are traced only
                // when they belong to the current session.
                if (Object.ReferenceEquals(m_session, result.AsyncState))
                {
                    TraceClient.Error(e, "Unexpected error during Session.WatchdogRead.");
                }
            }
            finally
            {
                if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("<= Session.OnWatchdogReadComplete");
            }
        }

        /// <summary>
        /// Callback for timer event that indicates server has entered shutdown mode
        /// </summary>
        private void OnServerShutDownTimer(object state)
        {
            if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("=> Session.OnServerShutDownTimer");
            try
            {
                // The watchdog is stopped here unless the remaining-time check in
                // OnWatchdogReadComplete already disposed it.
                if (m_watchdogTimer != null)
                {
                    if (TraceClient.IncludeInfo) TraceClient.Info("Disposing WatchdogTimer (OnServerShutDownTimer)");
                    m_watchdogTimer.Dispose();
                    m_watchdogTimer = null;
                }
                // also try immediate reconnect
                BeginReconnectCycle(null, true);
                // Clearing the field lets a later shutdown announcement create a new timer,
                // because OnWatchdogReadComplete creates one only while the field is null.
                m_serverShutDownTimer.Dispose();
                m_serverShutDownTimer = null;
            }
            finally
            {
                if (TraceClient.IncludeProgramFlow) TraceClient.ProgramFlow("<= Session.OnServerShutDownTimer");
            }
        }

        /// <summary>
        /// Returns the information about the application.
        /// </summary>
        /// <returns>Application description.</returns>
        private ApplicationDescription GetApplicationDescription() {
            // Only the name, URI, type and product URI are taken from Application into a new
            // description.
            var description = new ApplicationDescription {
                ApplicationName = Application.ApplicationName,
                ApplicationUri = Application.ApplicationUri,
                ApplicationType = Application.ApplicationType,
                ProductUri = Application.ProductUri
            };
            return description;
        }

        /// <summary>
        /// Gets the default endpoint configuration.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns>The default endpoint configuration.</returns>
        private EndpointConfiguration GetEndpointConfiguration(RequestSettings settings) { return new EndpointConfiguration(Application.DefaultEndpointConfiguration) { ChannelLifetime = SecureChannelLifetime, OperationTimeout = SecureChannelTimeout }; }

        /// <summary>Creates the signature to use for the client nonce.</summary>
        /// <param name="securityPolicyUri">The security policy URI.</param>
        /// <param name="serverCertificate">The server certificate.</param>
        /// <param name="serverNonce">The server nonce.</param>
        /// <returns></returns>
        private SignatureData GetClientSignature(string securityPolicyUri, ICertificate serverCertificate, byte[] serverNonce) {
            // check if if there is nothing to do.
            if (Application.ApplicationCertificate != null && serverCertificate != null) {
                // generate signature.
                byte[] dataToSign = SecurityUtils.Concat(serverCertificate.GetRawData(), serverNonce);
                // The signed data is the server certificate's raw bytes followed by the server
                // nonce, signed with the application certificate under the given security policy.
                return SecurityUtils.Sign(Application.ApplicationCertificate.InternalCertificate, securityPolicyUri, dataToSign);
            }
            // Without an application certificate or a server certificate, an empty SignatureData
            // is returned instead of throwing.
            return new SignatureData();
        }

        /// <summary>
        /// Determines whether sending a user name and password is allowed.
        /// </summary>
        /// <param name="reason">Reason for which permission is required.</param>
        /// <param name="encryptionAlgorithm">The encryption algorithm being used.</param>
        /// <param name="serverNonce">The server nonce.</param>
        /// <param name="statusCode">The status code.</param>
        private void CheckAllowInsecureCredentials(string reason, string encryptionAlgorithm, byte[] serverNonce, StatusCode statusCode) {
            // The handler is copied to a local so it cannot become null between the check and the
            // call if a subscriber detaches on another thread.
            InsecureCredentialsEventHandler handler = m_InsecureCredentialsEventHandler;
            bool allow = AllowInsecureCredentials;
            // The event is consulted only when AllowInsecureCredentials is false; when the
            // property is true, the credentials are allowed without asking.
            if (handler != null && !allow) {
                InsecureCredentialsEventArgs e = new InsecureCredentialsEventArgs { EncryptionAlgorithm = encryptionAlgorithm, ServerNonce = serverNonce, StatusCode = statusCode };
                try {
                    handler(this, e);
                }
                catch (Exception ex) {
                    // A throwing handler is traced, and the decision then uses whatever
                    // AllowInsecureCredentials value the args hold afterwards.
                    TraceClient.Error(ex, "Unexpected error raising InsecureCredentials event.");
                }
                allow = e.AllowInsecureCredentials;
            }
            if (!allow) {
                // Refusal is signalled by throwing a StatusException with the supplied status code
                // and the reason text; there is no return value to check.
                throw new StatusException(statusCode.Code, "Cannot send user credentials over an insecure connection [{0}].", reason);
            }
        }

        /// <summary>Determines whether the endpoint has user tokens with the specified secret encryption algorithm and empty security policy.</summary>
        /// <param name="endpoint">The endpoint.</param>
        /// <returns>true if such a user token is found</returns>
        private bool HasUserTokenWithUsernameAndPolicyNone(EndpointDescription endpoint) {
            // Returns true at the first UserName policy whose SecurityPolicyUri equals
            // SecurityPolicies.None. Other token types are skipped, and an empty token list yields
            // false.
            foreach (UserTokenPolicy policy in endpoint.UserIdentityTokens) {
                if (policy.TokenType == UserTokenType.UserName && policy.SecurityPolicyUri == SecurityPolicies.None) {
                    return true;
                }
            }
            return false;
        }
    }
}
