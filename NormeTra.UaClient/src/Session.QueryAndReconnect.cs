using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
	/// <summary>
	/// Provides a local representation of a remote server session.
	/// </summary>
	public partial class Session : IDisposable, IMapperContext
	{		
		#region Public Members - Methods - Subscriptions and Events
		/// <summary>
		/// Begins an asynchronous operation to transfer a set of subscriptions.
		/// </summary>
		/// <param name="subscriptions">The subscriptions to transfer.</param>
		/// <param name="settings">The request settings.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="userData">The user data.</param>
		/// <returns>
		/// The result.
		/// </returns>
		public IAsyncResult BeginTransferSubscriptions(IList<Subscription> subscriptions, RequestSettings settings, AsyncCallback callback, object userData)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginTransferSubscriptions(SessionId={0})", m_sessionId);
			}

			try
			{
				// A null or empty list is rejected before the session state is checked.
				if (subscriptions == null || subscriptions.Count == 0)
				{
					throw new ArgumentException("One or more subscriptions must be specified.", nameof(subscriptions));
				}
				CheckSessionState(State.Connected);

				foreach (Subscription subscription in subscriptions)
				{
					// A subscription may come from another session only when that session is
					// Disconnected; subscriptions already owned by this session are accepted.
					if (!ReferenceEquals(subscription.Session, this))
					{
						if (subscription.Session.ConnectionStatus != ServerConnectionStatus.Disconnected)
						{
							throw new ArgumentException($"Transfering from a connected session");
						}
					}
				}

				// get request header.
				RequestHeader requestHeader = GetRequestHeader(settings);

				// start the async operation.
				TransferSubscriptionAsyncResult result = new TransferSubscriptionAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = m_session,
					RequestSettings = settings == null ? DefaultRequestSettings : settings,
					Subscriptions = subscriptions,
				};
				UInt32Collection subscriptionIds = new UInt32Collection();

				foreach (Subscription subscription in subscriptions)
				{
					subscriptionIds.Add(subscription.SubscriptionId);
				}

				// The final argument asks the server to resend initial values for the transferred
				// subscriptions.
				result.Session.BeginTransferSubscriptions(requestHeader, subscriptionIds, true, OnTransferComplete, result);
				return result;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginTransferSubscriptions", new Object[0]);
				}
			}
		}

        /// <summary>
        /// Ends a transfer asynchronous operation.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>
        /// Status of transfer of the subscriptions.
        /// </returns>
        public List<StatusCode> EndTransferSubscriptions(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndTransferSubscriptions(SessionId={0})", m_sessionId);
			}

			try
			{
				// wait for the method to complete.
				AsyncResultBase.WaitForComplete(result);

				// extract the result.
				TransferSubscriptionAsyncResult uaResult = (TransferSubscriptionAsyncResult)result;
				List<StatusCode> results = new List<StatusCode>();
				// One status is returned per subscription in the same order as the request, which
				// is why the single-subscription wrappers read index 0.
				foreach (TransferResult transferResult in uaResult.Results)
				{
					results.Add(transferResult.StatusCode);
				}
				return results;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndTransferSubscriptions(SessionId={0})", m_sessionId);
				}
			}
		}

		/// <summary>
		/// Called when a transfer subscription operation completes.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnTransferComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnTransferComplete(SessionId={0})", m_sessionId);
			}

			TransferSubscriptionAsyncResult asyncResult = (TransferSubscriptionAsyncResult)result.AsyncState;

			try
			{
				TransferResultCollection results;
				DiagnosticInfoCollection diagnosticInfos;

				asyncResult.Session.EndTransferSubscriptions(result, out results, out diagnosticInfos);

				// Results are matched to subscriptions by position, so a count mismatch would pair
				// a status with the wrong subscription and is treated as an error.
				if (results == null || results.Count != asyncResult.Subscriptions.Count)
				{
					throw new StatusException(StatusCodes.BadUnexpectedError, "The server returned a result without the expected number of elements.");
				}

				ClientBase.ValidateDiagnosticInfos(diagnosticInfos, results);

				// the session may have been closed and reopened during a lengthy
				// call with a different session id. clients can still access
				// the async result after the session has been closed to get the
				// results for an asynchronous call.
				if (!ReferenceEquals(asyncResult.Session, m_session))
				{
					asyncResult.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// save results.
				asyncResult.Results = results;

				for (int ii = 0; ii < asyncResult.Subscriptions.Count; ii++)
				{
					Subscription subscription;
					// process transfered subscriptions
					if (results[ii].StatusCode.IsGood())
					{
						// claim subscription
						subscription = asyncResult.Subscriptions[ii];
						// The subscription is moved to this session and added to m_subscriptions
						// before Transfer runs, so notifications for it can be routed here.
						subscription.ChangeSession(this);
						m_subscriptions[subscription.SubscriptionId] = subscription;

						// AvailableSequenceNumbers from the server tell the subscription which
						// notifications can still be republished after the move.
						subscription.Transfer(subscription.SubscriptionId, results[ii].AvailableSequenceNumbers, asyncResult.RequestSettings);
                        asyncResult.Results = results;
						// Publishing is started for each transferred subscription so this session
						// keeps sending publish requests for it.
						StartPublishing();
						if (TraceBase<TraceClientModuleInfo>.IncludeInfo)
						{
							TraceBase<TraceClientModuleInfo>.Info("Subscription #{0} transfer succeeded.", subscription.SubscriptionId);
						}
					}
					else if (TraceBase<TraceClientModuleInfo>.IncludeInfo)
					{
						TraceBase<TraceClientModuleInfo>.Info("Subscription #{0} transfer failed.", asyncResult.Subscriptions[ii].SubscriptionId);
					}
				}

				asyncResult.OperationCompleted();
			}
			catch (Exception e)
			{
				asyncResult.Fault(e);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnTransferComplete");
				}
			}
		}

		/// <summary>
		/// Transfers specified subscription.
		/// </summary>
		/// <param name="subscription">The subscription which should be transfered.</param>
		/// <returns>Transfer status of subscription.</returns>
		public StatusCode TransferSingleSubscription(Subscription subscription)
		{
            var subscriptions = new List<Subscription>()
			{
				subscription
			};
			IAsyncResult result = BeginTransferSubscriptions(subscriptions, null, null, null);
            List<StatusCode> results = EndTransferSubscriptions(result);
			// Exactly one subscription was sent, so exactly one status comes back.
			return results[0];
		}

		/// <summary>
		/// Transfers specified subscription.
		/// </summary>
		/// <param name="subscription">The subscription which should be transfered.</param>
		/// <param name="settings">The request settings.</param>
		/// <returns>Transfer status of subscription.</returns>
		public StatusCode TransferSingleSubscription(Subscription subscription, RequestSettings settings)
		{
            var subscriptions = new List<Subscription>()
			{
				subscription
			};
			IAsyncResult result = BeginTransferSubscriptions(subscriptions, settings, null, null);
            List<StatusCode> results = EndTransferSubscriptions(result);
			return results[0];
		}

		/// <summary>
		/// Begins an asynchronous operation to transfer a subscription.
		/// </summary>
		/// <param name="subscription">The subscription to transfer.</param>
		/// <param name="settings">The request settings.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="userData">The user data.</param>
		/// <returns></returns>
		public IAsyncResult BeginTransferSingleSubscription(Subscription subscription,
            RequestSettings settings, AsyncCallback callback, object userData)
		{
            var subscriptions = new List<Subscription>()
			{
				subscription
			};
			return BeginTransferSubscriptions(subscriptions, settings, callback, userData);
		}

		/// <summary>
		/// Ends a async operation to transfer a subscription
		/// </summary>
		/// <param name="result">The async result to an operation called by BeginTransferSubscription.</param>
		/// <returns>Transfer status of the subscription.</returns>
		public StatusCode EndTransferSingleSubscription(IAsyncResult result)
		{
            List<StatusCode> results = EndTransferSubscriptions(result);
			return results[0];
		}
		#endregion

        #region Public Members - Methods - Query Service
        /// <summary>
        /// Executes a query.
        /// </summary>
        /// <param name="queryContext">The parameters for the query.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="continuationPoint">The continuation point.</param>
        /// <param name="validationResult">The validation result.</param>
        /// <returns>
        /// The results of the query.
        /// </returns>
        public List<QueryDataSet> Query(QueryContext queryContext, RequestSettings settings, 
            out byte[] continuationPoint, out QueryValidationResult validationResult)
        {
            IAsyncResult result = BeginQuery(queryContext, settings, null, null);
            return EndQuery(result, out continuationPoint, out validationResult);
        }

        /// <summary>
        /// Begins an asynchronous operation to execute a query.
        /// </summary>
        /// <param name="queryContext">The parameters for the query.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns></returns>
        public IAsyncResult BeginQuery(
            QueryContext queryContext,
            RequestSettings settings, 
            AsyncCallback callback, 
            object userData)
        {
			TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginQuery(SessionId={0})", m_sessionId);

            try
			{
                CheckSessionState(State.Connected);

                // get the request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // A null context is replaced by an empty one, so the request goes out with default
                // view, node types and filter.
                if (queryContext == null)
                {
                    queryContext = new QueryContext();
                }

                // start the async operation.
                QueryAsyncResult result = new QueryAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = settings == null ? DefaultRequestSettings : settings,
                    View = queryContext.View,
                    NodesToQuery = new NodeTypeDescriptionCollection(queryContext.NodeTypes),
                    ContentFilter = queryContext.ContentFilter
                };

                result.Session.BeginQueryFirst(
                    requestHeader,
                    result.View,
                    result.NodesToQuery,
                    result.ContentFilter,
                    queryContext.MaxNumberOfDataSets,
                    queryContext.MaxNumberOfReferences,
                    OnQueryComplete,
                    result);

                return result;
            }
            finally
            {
				TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginQuery", new Object[0]);
            }
        }

        /// <summary>
        /// Ends a query asynchronous operation.
        /// </summary>
        /// <param name="result">The async result.</param>
        /// <param name="continuationPoint">The continuation point.</param>
        /// <param name="validationResult">The validation result.</param>
        /// <returns>
        /// The list of query data sets.
        /// </returns>
        public List<QueryDataSet> EndQuery(IAsyncResult result, out byte[] continuationPoint, out QueryValidationResult validationResult)
        {
			TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndQuery(SessionId={0})", m_sessionId);

			try
			{
                // wait for the method to complete.
                AsyncResultBase.WaitForComplete(result);

                // extract the result.
                QueryAsyncResult uaResult = (QueryAsyncResult)result;

				continuationPoint = uaResult.ContinuationPoint;
                validationResult = uaResult.ValidationResult;

                return uaResult.DataSets;
            }
            finally
            {
				TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndQuery", new Object[0]);
            }
        }

        /// <summary>
        /// Called when a query operation completes.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnQueryComplete(IAsyncResult result)
        {
			TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnQueryComplete(SessionId={0})", m_sessionId);

            QueryAsyncResult asyncResult = (QueryAsyncResult)result.AsyncState;

            try
            {
                QueryDataSetCollection dataSets = null;
                byte[] continuationPoint = null;

                ParsingResultCollection parsingResults = null;
                DiagnosticInfoCollection diagnosticInfos = null;
                ContentFilterResult filterResult = null;

                ResponseHeader responseHeader = asyncResult.Session.EndQueryFirst(
                    result, 
                    out dataSets, 
                    out continuationPoint,
                    out parsingResults,
                    out diagnosticInfos,
                    out filterResult);
                
                // the session may have been closed and reopened during a lengthy
                // call with a different session id. clients can still access
                // the async result after the session has been closed to get the
                // results for an asynchronous call.
                if (!ReferenceEquals(asyncResult.Session, m_session))
                {
                    asyncResult.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // Codes that are not Good are rebuilt with their diagnostics and the string table,
                // and the raw diagnostic lists are then cleared because the status codes now hold
                // that information.
                if (parsingResults != null)
                {
                    for (int ii = 0; ii < parsingResults.Count; ii++)
                    {
                        // The index ii selects this entry's diagnostic info within
                        // diagnosticInfos, which is in the same order as parsingResults.
                        if (parsingResults[ii].StatusCode != StatusCodes.Good)
                        {
                            parsingResults[ii].StatusCode = new StatusCode(
                                parsingResults[ii].StatusCode,
                                ii,
                                diagnosticInfos,
                                responseHeader.StringTable);
                        }

                        StatusCodeCollection codes = parsingResults[ii].DataStatusCodes;

                        if (codes != null)
                        {
                            for (int jj = 0; jj < codes.Count; jj++)
                            {
                                if (codes[jj] != StatusCodes.Good)
                                {
                                    codes[jj] = new StatusCode(
                                        codes[jj],
                                        jj,
                                        parsingResults[ii].DataDiagnosticInfos,
                                        responseHeader.StringTable);
                                }
                            }
                        }

                        parsingResults[ii].DataDiagnosticInfos = null;
                    }
                }
                
                if (filterResult != null)
                {
                    ContentFilterElementResultCollection elementResults = filterResult.ElementResults;

                    if (elementResults != null)
                    {
                        for (int ii = 0; ii < elementResults.Count; ii++)
                        {
                            if (elementResults[ii].StatusCode != StatusCodes.Good)
                            {
                                elementResults[ii].StatusCode = new StatusCode(
                                    elementResults[ii].StatusCode,
                                    ii,
                                    filterResult.ElementDiagnosticInfos,
                                    responseHeader.StringTable);
                            }

                            StatusCodeCollection codes = elementResults[ii].OperandStatusCodes;

                            if (codes != null)
                            {
                                for (int jj = 0; jj < codes.Count; jj++)
                                {
                                    if (codes[jj] != StatusCodes.Good)
                                    {
                                        codes[jj] = new StatusCode(
                                            codes[jj],
                                            jj,
                                            elementResults[ii].OperandDiagnosticInfos,
                                            responseHeader.StringTable);
                                    }
                                }
                            }

                            elementResults[ii].OperandDiagnosticInfos = null;
                        }
                    }

                    // Element diagnostics have been folded into the element status codes above, so
                    // the list is dropped.
                    filterResult.ElementDiagnosticInfos = null;
                }

                asyncResult.ValidationResult = new QueryValidationResult
                {
                    Results = parsingResults,
                    FilterResult = filterResult
                };

                // save results.
                asyncResult.ContinuationPoint = continuationPoint;
                // A non-null continuation point means more data sets remain and can be fetched
                // with QueryNext.
                asyncResult.DataSets = dataSets;
                asyncResult.OperationCompleted();
            }
            catch (Exception e)
            {
                asyncResult.Fault(e);
            }
            finally
            {
				TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnQueryComplete");
            }
        }

        /// <summary>
        /// Continues a query or releases continuation point.
        /// </summary>
        /// <param name="continuationPoint">The continuation point.</param>
        /// <param name="releaseContinuationPoint">if set to <c>true</c> [release continuation point].</param>
        /// <param name="settings">The settings.</param>
        /// <param name="revisedContinuationPoint">The revised continuation point.</param>
        /// <returns>
        /// The list of query results.
        /// </returns>
        public List<QueryDataSet> QueryNext(
            byte[] continuationPoint, 
            bool releaseContinuationPoint, 
            RequestSettings settings,
            out byte[] revisedContinuationPoint)
        {
            // Passing releaseContinuationPoint as true frees the server-side point instead of
            // fetching the next page.
            IAsyncResult result = BeginQueryNext(
                continuationPoint, 
                releaseContinuationPoint,
                settings,
                null,
                null);

            return EndQueryNext(result, out revisedContinuationPoint);
        }

        /// <summary>
        /// Begins the query next.
        /// </summary>
        /// <param name="continuationPoint">The continuation point.</param>
        /// <param name="releaseContinuationPoint">if set to <c>true</c> [release continuation point].</param>
        /// <param name="settings">The settings.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns></returns>
        public IAsyncResult BeginQueryNext(
            byte[] continuationPoint,
            bool releaseContinuationPoint,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
			TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginQueryNext(SessionId={0})", m_sessionId);

            try
			{
                CheckSessionState(State.Connected);

                // get the request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // start the async operation.
                QueryAsyncResult result = new QueryAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = settings == null ? DefaultRequestSettings : settings
                };

                result.Session.BeginQueryNext(
                    requestHeader,
                    releaseContinuationPoint,
                    continuationPoint,
                    OnQueryNextComplete,
                    result);

                return result;
            }
            finally
            {
				TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginQueryNext", new Object[0]);
            }
        }

        /// <summary>
        /// Ends the query next.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="revisedContinuationPoint">The revised continuation point.</param>
        /// <returns>
        /// The datasets.
        /// </returns>
        public List<QueryDataSet> EndQueryNext(IAsyncResult result, out byte[] revisedContinuationPoint)
        {
			TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndQueryNext(SessionId={0})", m_sessionId);

			try
			{
                // wait for the method to complete.
                AsyncResultBase.WaitForComplete(result);

                // extract the result.
                QueryAsyncResult uaResult = (QueryAsyncResult)result;
                // A null revised point means the query has no further pages.
                revisedContinuationPoint = uaResult.ContinuationPoint;
                return uaResult.DataSets;
            }
            finally
            {
				TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndQueryNext", new Object[0]);
            }
        }

        /// <summary>
        /// Called when a query next operation completes.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnQueryNextComplete(IAsyncResult result)
        {
			TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnQueryNextComplete(SessionId={0})", m_sessionId);

            QueryAsyncResult asyncResult = (QueryAsyncResult)result.AsyncState;

            try
            {
                QueryDataSetCollection dataSets = null;
                byte[] continuationPoint = null;

                asyncResult.Session.EndQueryNext(result, out dataSets, out continuationPoint);

                // the session may have been closed and reopened during a lengthy
                // call with a different session id. clients can still access
                // the async result after the session has been closed to get the
                // results for an asynchronous call.
                if (!ReferenceEquals(asyncResult.Session, m_session))
                {
                    asyncResult.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // save results.
                asyncResult.ContinuationPoint = continuationPoint;
                asyncResult.DataSets = dataSets;
                asyncResult.OperationCompleted();
            }
            catch (Exception e)
            {
                asyncResult.Fault(e);
            }
            finally
            {
				TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnQueryNextComplete");
            }
        }
        #endregion

        #region Private Methods - Session Management
		/// <summary>
		/// Begins an asynchronous cycle of connect, reconnect or reactivate a session.
		/// </summary>
		/// <param name="result"></param>
		private void BeginReconnect(ConnectAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginReconnect(ConnectCounter={0}, SessionId={1})", result.ConnectCounter, m_sessionId);
			}

			try
			{
				// stop subscription publishing and channel. 
				lock (m_lock)
				{
					// The old channel is disposed and the publish state is cleared under the lock,
					// so a publish response that arrives late cannot be handled against the
					// session being replaced.
					if (m_session != null)
					{
						m_session.Dispose();
						m_session = null;
					}
					m_publishRequests.Clear();

					// Clear all currently queued publish responses from the queue
					m_publishQueue.Clear();
					m_publishThreadActive = false;

					// set the connect result.
					m_currentReconnectRequest = result;
				}

				// start by getting the endpoint.
				RequestHeader requestHeader = GetRequestHeader(result.RequestSettings);

				// Without a known transport profile the endpoint has to be discovered first;
				// session creation then continues from OnGetEndpointsComplete.
				if (result.Endpoint == null || string.IsNullOrEmpty(result.Endpoint.TransportProfileUri))
				{
					// create the discovery client.
					result.Discovery = DiscoveryClient.Create(Application, null, GetDiscoveryUrlFromUrl(result.EndpointUrl, result.TransportProfileUri), result.TransportProfileUri, m_threadPool);

					result.Discovery.BeginGetEndpoints(
						requestHeader,
						result.EndpointUrl.ToString(),
						PreferredLocales != null ? new StringCollection(PreferredLocales) : new StringCollection(),
						new StringCollection(),
						OnGetEndpointsComplete,
						result);
				}
				else
				{
					// create new session.
					result.Session = SessionClient.Create(Application, result.Endpoint, GetEndpointConfiguration(result.RequestSettings), m_threadPool);

					// generate client nonce.
					result.ClientNonce = SecurityUtils.GetNonce(32);

					// create session.
					ApplicationDescription clientDescription = GetApplicationDescription();

					// check that the client is licensed to use the product URI
					ApplicationLicenseManager.CheckProductUri(clientDescription);

					result.Session.BeginCreateSession(
						requestHeader,
						clientDescription,
						result.Endpoint.Server.ApplicationUri,
						result.Endpoint.EndpointUrl,
						SessionName,
						result.ClientNonce,
						Application.ApplicationCertificate != null ? Application.ApplicationCertificate.GetRawData() : null,
						SessionTimeout != 0 ? SessionTimeout : 300000,
						(uint)result.Session.EndpointConfiguration.MaxMessageSize,
						OnCreateSessionComplete,
						result);
				}
			}
			catch (Exception e)
			{
				// The request is cleared only when it is still the current one, so a newer attempt
				// started meanwhile is not dropped.
				lock (m_lock)
				{
					if (Object.ReferenceEquals(m_currentReconnectRequest, result))
					{
						m_currentReconnectRequest = null;
					}
				}

				// cancel the operation if the counter has changed. 
				if (result.ConnectCounter < m_connectCounter)
				{
					result.Fault(e);
					return;
				}

				TraceBase<TraceClientModuleInfo>.Error(e, "Error during BeginReconnect.");

				// decide if the error is terminal or not.
				if (ReconnectRequired(e, result))
				{
					return;
				}
				result.Fault(e);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginReconnect");
				}
			}
		}

		/// <summary>
		/// Called when a reconnect completes.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnReconnectComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnReconnectComplete(SessionId={0})", m_sessionId);
			}

			try
			{
				ConnectAsyncResult connectAsyncResult = (ConnectAsyncResult)result;

				TraceBase<TraceClientModuleInfo>.Info("Reconnect completed for ({0}) ConnectCounter={1}", connectAsyncResult.EndpointUrl, connectAsyncResult.ConnectCounter);

				try
				{
					// wait for method to complete.
					AsyncResultBase.WaitForComplete(result);
				}
				catch (TimeoutException)
				{
				}
				catch (Exception ex)
				{
					TraceBase<TraceClientModuleInfo>.Error(ex, "Error during EndConnect during Reconnect.");

					// Any other failure moves the session to Disconnected and reports the server
					// status code when one is available, or BadCommunicationError otherwise,
					// before the exception is passed to the outer handler.
					ChangeSessionState(State.Disconnected);
					RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, (ex is StatusException) ? ((StatusException)ex).StatusCode : StatusCodes.BadCommunicationError);
					TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: Disconnected");
					throw;
				}

				// set state.
				if (m_state == State.Connected)
				{
					lock (m_lock)
					{
						if (m_currentReconnectRequest != null)
						{
							m_currentReconnectRequest = null;
						}
					}

					// event
					RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.SessionAutomaticallyRecreated, StatusCodes.Good);
					TraceBase<TraceClientModuleInfo>.Info("CONNECTION STATUS CHANGED: SessionAutomaticallyRecreated (ReconnectComplete)");

					// Reclaim any subscriptions
					if (connectAsyncResult.Subscriptions != null && connectAsyncResult.Subscriptions.Count > 0)
					{
						BeginInternalTransferSubscriptions(connectAsyncResult.RequestSettings, connectAsyncResult.Subscriptions, connectAsyncResult as ReconnectAsyncResult);
					}
				}
			}
			catch (Exception e)
			{
				// Errors are only logged here, because this runs as a completion callback and no
				// caller is waiting to receive the exception.
				TraceBase<TraceClientModuleInfo>.Error("{0} during Reconnect. '{1}'.", e.GetType(), e.Message);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnReconnectComplete");
				}
			}
		}

		/// <summary>
		/// Initiates reconnect timer.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <param name="immediate">if set to <c>true</c> execute immediately.</param>
		private void BeginReconnectCycle(IAsyncResult result, bool immediate)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginReconnectCycle(SessionId={0})", m_sessionId);
			}

			try
			{
				lock (m_lock)
				{
					// update state.
					if (!NodeId.IsNull(m_authenticationToken))
					{
						ChangeSessionState(State.Reactivating);
					}
					else
					{
						ChangeSessionState(State.Reconnecting);
					}

					// Only one reconnect timer may run at a time, so any earlier timer is disposed
					// before the new one is created.
					if (m_reconnectTimer != null)
					{
						m_reconnectTimer.Dispose();
						m_reconnectTimer = null;
					}

					// enforce a minimum reconnect delay.
					uint reconnectDelay = ReconnectDelay;

					// ReconnectDelay values below 10000 are raised to 10000, so a configured 2000
					// still gives a 10000 ms period and a configured 15000 stays 15000.
					if (reconnectDelay < 10000u)
					{
						reconnectDelay = 10000u;
					}

					// Watchdog counters are reset here so failures counted before the connection
					// loss do not count against the new cycle.
					m_watchdogsFailedCount = 0;
					m_watchdogReadPending = false;
					// The first callback fires at once when immediate is set, otherwise after one
					// delay, and then repeats every delay until the timer is disposed; the same
					// result object is handed to every tick.
					m_reconnectTimer = new Timer(OnReconnectCycle, result, (immediate) ? 0 : reconnectDelay, reconnectDelay);

					if (reconnectDelay != 0)
					{
						TraceBase<TraceClientModuleInfo>.Info("SESSION ({0}) Reconnecting in {1}s", SessionName, reconnectDelay);
					}
				}
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginReconnectCycle");
				}
			}
		}
		#endregion

		#region Private Methods - Servers
		/// <summary>
		/// Gets the endpoint to use when reconnecting.
		/// </summary>
		private EndpointDescription GetEndpointForReconnect(Uri endpointUrl)
		{
			EndpointDescription endpointDescription = null;

			// use the endpoint that the session connected to.
			if (EndpointDescription != null)
			{
				// The connected endpoint is cloned so that changing the url below does not alter
				// the description held by the session.
				endpointDescription = (EndpointDescription)EndpointDescription.Clone();
			}
			// create a minimal copy.
			else
			{
				endpointDescription = new EndpointDescription();
			}

			// update the endpoint url.
			if (endpointUrl != null)
			{
				endpointDescription.EndpointUrl = endpointUrl.ToString();
			}

			// use the alternative endpoint urls if availablel
			if (AlternativeEndpointUrls != null && AlternativeEndpointUrls.Count > 0)
			{
				// once the current url is found, the next usable url is taken
				bool useNextUrl = false;

				// save the first entry in case we need to cycle around
				string firstAlternative = null;

				foreach (var alternativeEndpointUrl in AlternativeEndpointUrls)
				{
					// Relative or malformed entries are skipped and never become the first
					// alternative.
					if (!Uri.IsWellFormedUriString(alternativeEndpointUrl, UriKind.Absolute))
					{
						TraceBase<TraceClientModuleInfo>.Warning("Ignoring invalid AlternativeEndpointUrl={0}", alternativeEndpointUrl);
						continue;
					}

					var alternativeUrl = new Uri(alternativeEndpointUrl);

					// protocol mismatch, ignore.
					if (alternativeUrl.Scheme != endpointUrl.Scheme)
					{
						TraceBase<TraceClientModuleInfo>.Warning("Ignoring AlternativeEndpointUrl={0} dur to scheme mismatch.", alternativeEndpointUrl);
						continue;
					}

					if (firstAlternative == null)
					{
						firstAlternative = alternativeEndpointUrl;
					}

					// we have passed the current url, use this as the next alternative
					if (useNextUrl)
					{
						// Once the current url has been seen, the next usable entry replaces the
						// wrap-around choice. If the current url is last or not listed, the first
						// usable entry is taken instead. For example, with list A, B, C and
						// current B the result is C; with current C it is A.
						firstAlternative = alternativeEndpointUrl;
						break;
					}

					// it is the same so use the next ones.
					if (String.Compare(alternativeEndpointUrl, endpointDescription.EndpointUrl, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						useNextUrl = true;
					}
				}

				if (firstAlternative != null)
				{
					endpointDescription.EndpointUrl = firstAlternative;
				}
			}

			return endpointDescription;
		}
		#endregion
	}
}
