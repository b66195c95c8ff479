/*
 * Drives the client side of subscription create, modify, delete and publishing-mode requests, and
 * finishes a session reactivation. Each Begin method checks that the session is Connected. It then
 * builds a request header and an async result that captures the current inner m_session and the
 * requested values, and sends the request with a matching completion handler as the callback. The
 * handler ends the inner call and faults with BadOperationAbandoned if m_session has been
 * replaced. Otherwise it stores the revised values or results and completes the request, and the
 * End method waits on it and copies the values onto the Subscription. m_lock guards
 * m_subscriptions, keyed by subscription id, and the reactivation state.
 */
using System;
using System.Collections.Generic;

using NormeTra.UaBase;
#pragma warning disable 1591

namespace NormeTra.UaClient
{
    /// <summary>
    /// Represents a connection to a UA Server.
    /// </summary>
    public partial class Session : IDisposable, IMapperContext
    {
        #region Private Methods
        /// <summary>
        /// Completes the reactivate.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnReactivateComplete(IAsyncResult result)
        {
            // Completion callback that only reports failure. A successful wait does nothing beyond
            // tracing, and a failed one is logged and then either swallowed or escalated,
            // depending on ReconnectRequired.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.OnReactivateComplete(SessionId={0})", m_sessionId);
            }

            try
            {
                // throws exception if the call failed.
                AsyncResultBase.WaitForComplete(result);
            }
            catch (Exception e)
            {
                TraceClientModule.Error(e, "Error during EndReactivate.");

                // For an error that ReconnectRequired does not accept, the session drops to
                // Disconnected and a Disconnected status event goes out with a Good code. The
                // exception is then rethrown from this callback. An error it accepts is only
                // logged, and the method returns normally.
                if (!ReconnectRequired(e, null))
                {
                    this.ChangeSessionState(State.Disconnected);
                    RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                    TraceClientModule.Info("CONNECTION STATUS CHANGED: Disconnected (ReactivateComplete)");
                    // A bare throw keeps the original exception and stack trace, and the finally
                    // block still writes the exit trace before it leaves.
                    throw;
                }
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndReactivate");
                }
            }
        }

        /// <summary>
        /// Handles the completion of the reactivate session.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnReactivateSessionComplete(IAsyncResult result)
        {
            // Finishes the ActivateSession sent for a reactivation. On success it adopts the new
            // session details, returns to Connected, reactivates the registered subscriptions,
            // completes the request and starts a read of the namespace and server arrays. On
            // failure it disposes the inner session and then faults the request, starts a full
            // reconnect or just disposes the request.
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnReactivateSessionComplete(SessionId={0})", m_sessionId);
            }

            // The request object travels as the AsyncState of the inner activate call. This cast
            // runs before the try block, so a state of any other type throws InvalidCastException
            // out of the callback without reaching the catch.
            ReactivateAsyncResult asyncResult = (ReactivateAsyncResult)result.AsyncState;

            try
            {
                // get the results.
                byte[] serverNonce;

                StatusCodeCollection results;
                DiagnosticInfoCollection diagnosticInfos;

                // fetch the results for the activate session operation.
                asyncResult.Session.EndActivateSession(
                    result,
                    out serverNonce,
                    out results,
                    out diagnosticInfos);

                // The activation counts as stale when the state has left Reactivating, the request
                // has already completed, or Connect has raised m_connectCounter since the request
                // was made. For example, a request stamped 3 while the counter is now 4 is stale.
                // Throwing BadOperationAbandoned sends control to the catch, which disposes the
                // session just activated instead of adopting it.
                lock (m_lock)
                {
                    // check if a reconnect request was received while we were trying to activate the session.
                    if (m_state != State.Reactivating || asyncResult.IsCompleted || asyncResult.ConnectCounter < m_connectCounter)
                    {
                        throw new StatusException((StatusCode)StatusCodes.BadOperationAbandoned);
                    }

                    // update the current request.
                    if (Object.ReferenceEquals(m_currentReconnectRequest, asyncResult))
                    {
                        // The pending request is cleared only if it is still this one, so a newer
                        // reconnect request stored in the field is kept.
                        m_currentReconnectRequest = null;
                    }

                    // update session state.
                    m_authenticationToken = asyncResult.AuthenticationToken;
                    // These fields are replaced together, under the lock and after the staleness
                    // check, so a stale activation never overwrites them. The server nonce is also
                    // stored back on the request object.
                    m_sessionId = asyncResult.SessionId;
                    m_serverNonce = asyncResult.ServerNonce = serverNonce;
                    m_serverCertificate = asyncResult.ServerCertificate;
                    m_serverCertificateChain = asyncResult.ServerCertificateChain;
                    // From here on, Begin methods capture this inner session. Completion handlers
                    // for requests sent on the previous one see a different m_session and fault
                    // with BadOperationAbandoned.
                    m_session = asyncResult.Session;

                    // The adopted identity, token, nonce and certificate are written as one
                    // grouped data trace block.
                    if (TraceClientModule.IncludeData)
                    {
                        TraceBlock block = TraceClientModule.StartDataBlock();
                        if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "-- Session.Reactivated {"); }
                        if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    SessionId={0}", m_sessionId); }
                        if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    AuthenticationToken={0}", m_authenticationToken); }
                        if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    ServerNonce={0}", (ByteString)m_serverNonce); }
                        if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    ServerCertificate={0}", m_serverCertificate); }
                        if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "-- } Session.Reactivated"); }
                        TraceClientModule.EndDataBlock(block);
                    }
                }

                // update connection status.
                this.ChangeSessionState(State.Connected);

                // Subscriptions are copied out under the lock and reactivated after it is
                // released. This way the dictionary is not enumerated while other callers change
                // it, and m_lock is not held during each Reactivate call.
                List<Subscription> subscriptions = null;

                lock (m_lock)
                {
                    subscriptions = new List<Subscription>(m_subscriptions.Values);
                }

                foreach (Subscription subscription in subscriptions)
                {
                    // Each subscription is reactivated with the request settings of this
                    // reactivation. If one throws, the rest are skipped and the catch below
                    // handles the error, although the state is already Connected.
                    subscription.Reactivate(asyncResult.RequestSettings);
                }
                
                // update the client, server session state.
                asyncResult.OperationCompleted();
                
                // Fetch the namespace array from server before notifying through ConnectionStatusUpdateEvent
                // so that user can utilize it inside the event given as needed
                ReadValueIdCollection nodesToRead = new ReadValueIdCollection();
                // The reactivation result is completed before this read is sent, so anyone waiting
                // on it resumes without waiting for the read. The namespace array is added first
                // and the server array second, and the read continuation receives the same request
                // object as its state.
                nodesToRead.Add(new ReadValueId() { NodeId = VariableIds.Server_NamespaceArray, AttributeId = Attributes.Value });
                // Read the server array
                nodesToRead.Add(new ReadValueId() { NodeId = VariableIds.Server_ServerArray, AttributeId = Attributes.Value });

                // A maxAge of 0 asks the server for current values rather than cached ones, and no
                // timestamps are requested.
                this.BeginRead(nodesToRead, 0, TimestampsToReturn.Neither, null, OnReadNamespaceArrayComplete, asyncResult); 
            }
            catch (Exception e)
            {
                // dispose of the session object since someone should be holding a lock on it.
                asyncResult.Session.Dispose();
                // Every error reaching this catch disposes the session held by the request and
                // clears that reference. This covers errors from the activate call, the staleness
                // check, a subscription reactivation or the follow-up read.
                asyncResult.Session = null;

                // abandon operation if connect has since been called again.
                if (asyncResult.ConnectCounter < m_connectCounter)
                {
                    // A request overtaken by a later Connect is faulted without logging, without
                    // touching m_currentReconnectRequest and without any state change.
                    asyncResult.Fault(e);
                    return;
                }

                TraceClientModule.Error(e, "Error during OnReactivateSessionComplete.");

                lock (m_lock)
                {
                    // check if a reconnect request was received while we were trying to activate the session.
                    if (Object.ReferenceEquals(m_currentReconnectRequest, asyncResult))
                    {
                        // As on the success path, the pending request is cleared only when it
                        // still refers to this request object.
                        m_currentReconnectRequest = null;
                    }
                }

                // check for errors that invalidate the session completely and that 
                // require the client to switch to a new one.
                if (!ReconnectRequired(e, null))
                {
                    // Errors that ReconnectRequired rejects end here: the request is faulted with
                    // the original exception and the session state is left as it is.
                    asyncResult.Fault(e);
                    return;
                }

                // Only a StatusException whose code bits are BadSessionIdInvalid, BadSessionClosed
                // or BadApplicationSignatureInvalid escalates to a full reconnect. Any other
                // recoverable error, including exceptions that are not a StatusException, falls
                // through to the dispose path below.
                StatusException serviceResultException = e as StatusException;

                if (serviceResultException != null)
                {
                    switch (serviceResultException.StatusCode.CodeBits)
                    {
                        case StatusCodes.BadSessionIdInvalid:
                        case StatusCodes.BadSessionClosed:
                        case StatusCodes.BadApplicationSignatureInvalid:
                        {
                            // The rejected session's id and authentication token are cleared and
                            // the state moves to Connecting. The reconnect cycle then starts with
                            // this same request object, which is therefore not disposed here.
                            TraceClientModule.Error(e, "Could not reactivate session. Attempting to reconnect.");

                            this.m_sessionId = null;
                            this.m_authenticationToken = null;

                            ChangeSessionState(State.Connecting);

                            BeginReconnectCycle(asyncResult, true);                            
                            return;
                        }
                    }
                }

                // just dispose of the request. watchdog timer will retry.
                asyncResult.Dispose();

                // The request is disposed rather than faulted, so no exception is set on it here,
                // and the session state is left unchanged.
                TraceClientModule.Error(e, "Could not reactivate session. Watchdog will try again.");
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("=> Session.OnReactivateSessionComplete");
                }
            }
        }

        /// <summary>
        /// Begins the issuing create subscription request to the server.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>An object that can be used to wait for and retrieve the result of the request.</returns>
        internal IAsyncResult BeginCreateSubscription(
            Subscription subscription,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            // Sends CreateSubscription on the inner session and returns at once. The returned
            // object is passed to EndCreateSubscription, which blocks until
            // OnCreateSubscriptionComplete has completed or faulted it.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginCreateSubscription(SessionId={0})", m_sessionId);
            }

            try
            {
                // The Connected check runs before the header or request object is built, so if it
                // throws, no request reaches the server.
                CheckSessionState(State.Connected);

                // issue the request.
                RequestHeader header = GetRequestHeader(settings);

                // create the async handler.
                CreateSubscriptionAsyncResult result = new CreateSubscriptionAsyncResult(callback, userData, (int)header.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = (settings == null)?DefaultRequestSettings:settings,
                    Subscription = subscription,
                    Priority = subscription.Priority,
                    MaxNotificationsPerPublish = subscription.MaxNotificationsPerPublish,
                    PublishingEnabled = subscription.PublishingEnabled,
                };

                // The request object snapshots Priority, MaxNotificationsPerPublish and
                // PublishingEnabled, so EndCreateSubscription records the values actually sent
                // even if the Subscription's properties change meanwhile. A null settings argument
                // is replaced by DefaultRequestSettings. The two counts start at 0, but the out
                // parameters below must assign them.
                uint lifetimeCount = 0;
                uint maxKeepAliveCount = 0;

                // Derives the keep-alive and lifetime counts sent to the server from the
                // subscription's publishing interval, max keep-alive time and lifetime.
                AdjustSubscriptionIntervals(
                    subscription.PublishingInterval, 
                    subscription.MaxKeepAliveTime, 
                    subscription.Lifetime, 
                    out maxKeepAliveCount, 
                    out lifetimeCount);

                // send the request.
                result.Session.BeginCreateSubscription(
                    header,
                    subscription.PublishingInterval,
                    lifetimeCount,
                    maxKeepAliveCount,
                    subscription.MaxNotificationsPerPublish,
                    subscription.PublishingEnabled,
                    subscription.Priority,
                    OnCreateSubscriptionComplete,
                    result);

                // return result.
                return result;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginCreateSubscription");
                }
            }
        }

        /// <summary>
        /// Completes the create subscription request.
        /// </summary>
        /// <param name="result">The result.</param>
        internal void EndCreateSubscription(IAsyncResult result)
        {
            // WaitForComplete blocks until the handler finishes the request and throws if it was
            // faulted, so the copies below happen only on success. The server-assigned id and
            // revised timings come from the handler. Priority, notifications per publish and
            // publishing enabled are the values captured when the request was sent.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndCreateSubscription(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                // everything is go.
                CreateSubscriptionAsyncResult asyncResult = (CreateSubscriptionAsyncResult)result;
                // The completion handler has already registered the subscription in
                // m_subscriptions under this id. Until this assignment, the dictionary key and
                // Subscription.SubscriptionId can differ.
                asyncResult.Subscription.SubscriptionId = asyncResult.SubscriptionId;
                asyncResult.Subscription.CurrentPublishingInterval = asyncResult.RevisedPublishingInterval;
                asyncResult.Subscription.CurrentLifetime = asyncResult.RevisedLifetime;
                asyncResult.Subscription.CurrentMaxKeepAliveTime = asyncResult.RevisedMaxKeepAliveTime;
                asyncResult.Subscription.CurrentPriority = asyncResult.Priority;
                asyncResult.Subscription.CurrentMaxNotificationsPerPublish = asyncResult.MaxNotificationsPerPublish;
                asyncResult.Subscription.CurrentPublishingEnabled = asyncResult.PublishingEnabled;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndCreateSubscription");
                }
            }
        }

        /// <summary>
        /// Handles the completion of the create subscription request.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnCreateSubscriptionComplete(IAsyncResult result)
        {
            // Runs as the inner session's callback, with the CreateSubscriptionAsyncResult
            // recovered from AsyncState. Inside the try block, each path either completes or
            // faults that request, which releases EndCreateSubscription.
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnCreateSubscriptionComplete(SessionId={0})", m_sessionId);
            }

            CreateSubscriptionAsyncResult asyncResult = (CreateSubscriptionAsyncResult)result.AsyncState;

            try
            {
                uint subscriptionId;
                double revisedPublishingInterval;
                uint revisedLifetimeCount;
                uint revisedMaxKeepAliveCount;

                // end the operation.
                asyncResult.Session.EndCreateSubscription(
                    result,
                    out subscriptionId,
                    out revisedPublishingInterval,
                    out revisedLifetimeCount,
                    out revisedMaxKeepAliveCount);

                // check if the session was closed while the async create was executing.
                if (!Object.ReferenceEquals(asyncResult.Session, m_session))
                {
                    // When m_session has been replaced since the request was sent, for example by
                    // a reactivation, the request is faulted with BadOperationAbandoned. In that
                    // case the id the server returned is not added to m_subscriptions.
                    asyncResult.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }
                
                TraceClientModule.Info("SUBSCRIPTION CREATED: [{0}] #{1}", m_sessionId, subscriptionId);
                
                asyncResult.SubscriptionId = subscriptionId;
                asyncResult.RevisedPublishingInterval = revisedPublishingInterval;
                // The server returns revised counts, which are turned back into times by
                // multiplying by the revised publishing interval. An interval of 500 with a
                // lifetime count of 30 and a keep-alive count of 10 gives a lifetime of 15000 and
                // a keep-alive time of 5000, in the interval's unit. The uint count is promoted to
                // double, so the product cannot wrap.
                asyncResult.RevisedLifetime = revisedLifetimeCount * revisedPublishingInterval;
                asyncResult.RevisedMaxKeepAliveTime = revisedMaxKeepAliveCount * revisedPublishingInterval;
                 
                // update the return values.
                lock (m_lock)
                {
                    // The subscription is registered under the server-assigned id before the
                    // request completes, so it is already in the map when EndCreateSubscription
                    // returns. Indexer assignment replaces any entry with the same id instead of
                    // throwing.
                    m_subscriptions[asyncResult.SubscriptionId] = asyncResult.Subscription;
                }

                asyncResult.OperationCompleted();
            }
            catch (Exception e)
            {
                // raise an exception if there was a problem calling end create subscription.
                asyncResult.Fault(e);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.OnCreateSubscriptionComplete");
                }
            }
        }

        /// <summary>
        /// Begins an issue of the modify subscription request to the server.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>An object that can be used to wait for and retrieve the result of the request.</returns>
        internal IAsyncResult BeginModifySubscription(
            Subscription subscription,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            // Mirrors BeginCreateSubscription for an existing subscription. It sends the
            // subscription's current SubscriptionId with recomputed keep-alive and lifetime
            // counts, but publishing-enabled is neither captured nor sent.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginModifySubscription(SessionId={0})", m_sessionId);
            }

            try
            {
                // As with create, the Connected check comes before the header and request object
                // are built.
                CheckSessionState(State.Connected);

                // issue the request.
                RequestHeader header = GetRequestHeader(settings);

                // create the async handler.
                ModifySubscriptionAsyncResult result = new ModifySubscriptionAsyncResult(callback, userData, (int)header.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = (settings == null)?DefaultRequestSettings:settings,
                    Subscription = subscription,
                    Priority = subscription.Priority,
                    MaxNotificationsPerPublish = subscription.MaxNotificationsPerPublish
                };

                // Priority and MaxNotificationsPerPublish are snapshotted on the request object,
                // so EndModifySubscription applies the values that were actually sent.
                uint lifetimeCount = 0;
                uint maxKeepAliveCount = 0;

                AdjustSubscriptionIntervals(
                    subscription.PublishingInterval,
                    subscription.MaxKeepAliveTime,
                    subscription.Lifetime,
                    out maxKeepAliveCount,
                    out lifetimeCount);
                
                // send the request.
                result.Session.BeginModifySubscription(
                    header,
                    subscription.SubscriptionId,
                    subscription.PublishingInterval,
                    lifetimeCount,
                    maxKeepAliveCount,
                    subscription.MaxNotificationsPerPublish,
                    subscription.Priority,
                    OnModifySubscriptionComplete,
                    result);

                // return result.
                return result;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginModifySubscription");
                }
            }
        }

        /// <summary>
        /// Completes the modify subscription request.
        /// </summary>
        /// <param name="result">The result.</param>
        internal void EndModifySubscription(IAsyncResult result)
        {
            // After a successful wait, the revised timings and the captured priority and
            // notification limit become the subscription's current values. SubscriptionId and
            // CurrentPublishingEnabled are left untouched.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndModifySubscription(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                ModifySubscriptionAsyncResult asyncResult = (ModifySubscriptionAsyncResult)result;

                // everything is go.
                asyncResult.Subscription.CurrentPublishingInterval = asyncResult.RevisedPublishingInterval;
                asyncResult.Subscription.CurrentLifetime = asyncResult.RevisedLifetime;
                asyncResult.Subscription.CurrentMaxKeepAliveTime = asyncResult.RevisedMaxKeepAliveTime;
                asyncResult.Subscription.CurrentPriority = asyncResult.Priority;
                asyncResult.Subscription.CurrentMaxNotificationsPerPublish = asyncResult.MaxNotificationsPerPublish;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndModifySubscription");
                }
            }
        }

        /// <summary>
        /// Handles the completion of the modify subscription request.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnModifySubscriptionComplete(IAsyncResult result)
        {
            // Unlike the create handler, this one does not touch m_subscriptions. After the
            // stale-session check it only stores the revised values for EndModifySubscription.
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnModifySubscriptionComplete(SessionId={0})", m_sessionId);
            }

            ModifySubscriptionAsyncResult asyncResult = (ModifySubscriptionAsyncResult)result.AsyncState;
            
            try
            {
                double revisedPublishingInterval;
                uint revisedLifetimeCount;
                uint revisedMaxKeepAliveCount;

                // end the operation.
                asyncResult.Session.EndModifySubscription(
                    result,
                    out revisedPublishingInterval,
                    out revisedLifetimeCount,
                    out revisedMaxKeepAliveCount);

                // check if the session was closed while the async modify was executing.
                if (!Object.ReferenceEquals(asyncResult.Session, m_session))
                {
                    // As with create, a reply that arrives after m_session was replaced faults the
                    // request with BadOperationAbandoned.
                    asyncResult.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // The raw counts returned by the server are traced before they are converted to
                // times below.
                if (TraceClientModule.IncludeData)
                {
                    TraceBlock block = TraceClientModule.StartDataBlock();
                    if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "-- EndModifySubscription {"); }
                    if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    RevisedPublishingInterval={0}", revisedPublishingInterval); }
                    if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    RevisedLifetimeCount={0}", revisedLifetimeCount); }
                    if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "--    RevisedMaxKeepAliveCount={0}", revisedMaxKeepAliveCount); }
                    if (TraceClientModule.IncludeData) { TraceClientModule.Data(block, "-- } EndModifySubscription"); }
                    TraceClientModule.EndDataBlock(block);
                }

                asyncResult.RevisedPublishingInterval = revisedPublishingInterval;
                // Uses the same conversion as create: a revised interval of 1000 with a lifetime
                // count of 60 yields a RevisedLifetime of 60000.
                asyncResult.RevisedLifetime = revisedLifetimeCount * revisedPublishingInterval;
                asyncResult.RevisedMaxKeepAliveTime = revisedMaxKeepAliveCount * revisedPublishingInterval;

                // update the return values.
                asyncResult.OperationCompleted();
            }
            catch (Exception e)
            {
                // raise an exception if there was a problem calling end modify subscription.
                asyncResult.Fault(e);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.OnModifySubscriptionComplete");
                }
            }
        }

        /// <summary>
        /// Begins an issue of the delete subscription request to the server.
        /// </summary>
        /// <param name="subscriptionId">The subscription id.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>An object that can be used to wait for and retrieve the result of the request.</returns>
        internal IAsyncResult BeginDeleteSubscription(
            uint subscriptionId,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            // Deletes one subscription by id. The local registration is dropped before the request
            // goes out and is not restored if the server later reports a failure. The log entry is
            // written when the request is sent, not when the server confirms it.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginDeleteSubscription(SessionId={0})", m_sessionId);
            }

            try
            {
                // If this check throws, the subscription has not yet been removed locally and
                // stays in m_subscriptions.
                CheckSessionState(State.Connected);

                // issue the request.
                RequestHeader header = GetRequestHeader(settings);

                // create the async handler.
                DeleteSubscriptionAsyncResult result = new DeleteSubscriptionAsyncResult(callback, userData, (int)header.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = (settings == null)?DefaultRequestSettings:settings,
                };
                
                TraceClientModule.Info("SUBSCRIPTION DELETED [{0}] {1}", m_sessionId, subscriptionId);

                RemoveSubscription(subscriptionId);

                // The request carries a single id, and EndDeleteSubscription depends on that by
                // requiring exactly one result.
                result.Session.BeginDeleteSubscriptions(
                    header,
                    new UInt32Collection(new uint[] { subscriptionId }),
                    OnDeleteSubscriptionComplete,
                    result);

                return result;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginDeleteSubscription");
                }
            }
        }

        /// <summary>
        /// Completes the delete subscription operation.
        /// </summary>
        /// <param name="result">The result.</param>
        internal void EndDeleteSubscription(IAsyncResult result)
        {
            // Waiting rethrows a fault first, and a completed request must then hold exactly one
            // status code. A null result list or a list of two codes gives BadUnknownResponse. A
            // single Bad code is thrown as a StatusException carrying the diagnostic details added
            // by the completion handler.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndDeleteSubscription(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                DeleteSubscriptionAsyncResult asyncResult = (DeleteSubscriptionAsyncResult)result;

                if (asyncResult.Results == null || asyncResult.Results.Count != 1)
                {
                    throw new StatusException((StatusCode)StatusCodes.BadUnknownResponse);
                }

                if (StatusCode.IsBad(asyncResult.Results[0]))
                {
                    throw new StatusException(asyncResult.Results[0]);
                }
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndDeleteSubscription");
                }
            }
        }

        /// <summary>
        /// Removes the subscription from the session.
        /// </summary>
        internal void RemoveSubscription(uint subscriptionId)
        {
            // The removal and its log line both happen inside the lock, and the log line is
            // written whether or not the id was registered.
            lock (m_lock)
            {
                TraceClientModule.Info("REMOVE SUBSCRIPTION: #{0}", subscriptionId);
                m_subscriptions.Remove(subscriptionId);
            }
        }

        /// <summary>
        /// Adds the subscription to the session.
        /// </summary>
        internal void AddSubscription(Subscription subscription)
        {
            // The subscription is keyed by its SubscriptionId at the time of the call, so a later
            // change of that id does not move the entry. An existing entry with the same id is
            // replaced.
            lock (m_lock)
            {
                if (TraceClientModule.IncludeInfo)
                {
                    TraceClientModule.Info("ADD SUBSCRIPTION: #{0}", subscription.SubscriptionId);
                }

                m_subscriptions[subscription.SubscriptionId] = subscription;
            }
        }

        /// <summary>
        /// Handles the completion of the delete subscription request.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnDeleteSubscriptionComplete(IAsyncResult result)
        {
            // Collects the per-id results of the delete for EndDeleteSubscription, after the same
            // stale-session check as the other handlers.
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnDeleteSubscriptionComplete(SessionId={0})", m_sessionId);
            }

            DeleteSubscriptionAsyncResult asyncResult = (DeleteSubscriptionAsyncResult)result.AsyncState;

            try
            {
                // update the results.
                StatusCodeCollection results;
                DiagnosticInfoCollection diagnosticInfos; 

                ResponseHeader header = asyncResult.Session.EndDeleteSubscriptions(
                    result,
                    out results,
                    out diagnosticInfos);

                // check if the session was closed while the async delete was executing.
                if (!Object.ReferenceEquals(asyncResult.Session, m_session))
                {
                    asyncResult.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // convert to detailed status codes.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    // Only Bad codes are rebuilt, using the diagnostic info at the same index and
                    // the response's string table so a thrown exception can carry details. Codes
                    // that are not Bad stay as returned.
                    if (StatusCode.IsBad(results[ii]))
                    {
                        results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, header.StringTable);
                    }
                }

                // Results is stored before OperationCompleted, so it is already set when the wait
                // in EndDeleteSubscription returns.
                asyncResult.Results = results;
                asyncResult.OperationCompleted();
            }
            catch (Exception e)
            {
                // raise an exception if there was a problem calling end delete subscription.
                asyncResult.Fault(e);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.OnDeleteSubscriptionComplete");
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Begins an issue of the SetPublishingMode request to the server.
        /// </summary>
        /// <param name="subscription">The subscription to modify.</param>
        /// <param name="publishingEnabled">if set to <c>true</c> then publishing, i.e. sending NotificationMessages, is enabled.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>An object that can be used to wait for and retrieve the result of the request.</returns>
        internal IAsyncResult BeginSetPublishingMode(
            Subscription subscription,
            bool publishingEnabled,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            // Sends SetPublishingMode for one subscription, identified by its SubscriptionId at
            // send time. The requested flag is kept on the request object and applied to
            // CurrentPublishingEnabled only in EndSetPublishingMode.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginSetPublishingMode(SessionId={0})", m_sessionId);
            }

            try
            {
                CheckSessionState(State.Connected);

                // issue the request.
                RequestHeader header = GetRequestHeader(settings);

                // create the async handler.
                SetPublishingModeAsyncResult result = new SetPublishingModeAsyncResult(callback, userData, (int)header.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = (settings == null)?DefaultRequestSettings:settings,
                    Subscription = subscription,
                    PublishingEnabled = publishingEnabled
                };

                // m_session is read again here; it is the same object just stored in
                // result.Session.
                m_session.BeginSetPublishingMode(
                    header,
                    result.PublishingEnabled,
                    new UInt32Collection(new uint[] { result.Subscription.SubscriptionId }),
                    OnSetPublishingModeComplete,
                    result);

                return result;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginSetPublishingMode");
                }
            }
        }

        /// <summary>
        /// Completes an issue of the SetPublishingMode request to the server.
        /// </summary>
        /// <param name="result">The result.</param>
        internal void EndSetPublishingMode(IAsyncResult result)
        {
            // Results must hold exactly one code, matching the single id sent. A missing or
            // differently sized list gives BadUnknownResponse and a Bad code is thrown, so
            // CurrentPublishingEnabled changes only when that one code is not Bad.
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndSetPublishingMode(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                SetPublishingModeAsyncResult asyncResult = (SetPublishingModeAsyncResult)result;

                if (asyncResult.Results == null || asyncResult.Results.Count != 1)
                {
                    throw new StatusException((StatusCode)StatusCodes.BadUnknownResponse);
                }

                if (StatusCode.IsBad(asyncResult.Results[0]))
                {
                    throw new StatusException(asyncResult.Results[0]);
                }

                asyncResult.Subscription.CurrentPublishingEnabled = asyncResult.PublishingEnabled;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndSetPublishingMode");
                }
            }
        }
        #endregion
    }
}
#pragma warning disable 1591
