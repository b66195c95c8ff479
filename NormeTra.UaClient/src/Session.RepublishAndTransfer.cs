/*
 * Completes SetTriggering calls and implements Republish and several ways of transferring
 * subscriptions onto a session, each as a Begin/End pair around an async-result object. Each Begin
 * records the current m_session in its async result and sends the request on that object. The
 * matching completion callback ends the call on that recorded object, then faults with
 * BadOperationAbandoned if m_session has since been replaced; otherwise it fills in the results
 * and signals completion. The synchronous wrappers call Begin and then End, and End blocks in
 * AsyncResultBase.WaitForComplete. Transfers either take subscriptions from a disconnected
 * session, send caller-supplied ids in batches sized by MaxOperationsPerRequest, or re-attach a
 * subscription list with initial values, recreating failed ones at once or later on a one-shot
 * timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
	public partial class Session : IDisposable, IMapperContext
	{
		/// <summary>
		/// Completion callback for a SetTriggering request; the SetTriggeringAsyncResult arrives as
		/// AsyncState. It ends the call before checking the session, so the pending operation is
		/// finished in every case, and then copies the add and remove status codes, in server
		/// order, into the Result lists.
		/// </summary>
		private void OnSetTriggeringComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnSetTriggeringComplete(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			Session.SetTriggeringAsyncResult setTriggeringAsyncResult = (Session.SetTriggeringAsyncResult)result.AsyncState;
			try
			{
				StatusCodeCollection addResults;
				DiagnosticInfoCollection addDiagnosticInfos;
				StatusCodeCollection removeResults;
				DiagnosticInfoCollection removeDiagnosticInfos;
				ResponseHeader responseHeader = setTriggeringAsyncResult.Session.EndSetTriggering(result, out addResults, out addDiagnosticInfos, out removeResults, out removeDiagnosticInfos);
				// If m_session no longer refers to the object the request went out on, the
				// response belongs to a stale channel, so the operation is abandoned instead of
				// reporting it.
				if (!object.ReferenceEquals(setTriggeringAsyncResult.Session, this.m_session))
				{
					setTriggeringAsyncResult.Fault(StatusCodes.BadOperationAbandoned);
				}
				else
				{
					for (int i = 0; i < addResults.Count; i++)
					{
						if (addResults[i] != StatusCodes.Good)
						{
							// A non-Good code is rebuilt with the diagnostic entry at the same
							// index i, resolved against the response string table; Good codes are
							// copied unchanged.
							addResults[i] = new StatusCode(addResults[i], i, addDiagnosticInfos, responseHeader.StringTable);
						}
						setTriggeringAsyncResult.Result.AddResults.Add(addResults[i]);
					}
					for (int j = 0; j < removeResults.Count; j++)
					{
						if (removeResults[j] != StatusCodes.Good)
						{
							removeResults[j] = new StatusCode(removeResults[j], j, removeDiagnosticInfos, responseHeader.StringTable);
						}
						setTriggeringAsyncResult.Result.RemoveResults.Add(removeResults[j]);
					}
					// Signals completion only after both lists are filled, so a waiter in an End
					// method never sees partial results.
					setTriggeringAsyncResult.OperationCompleted();
				}
			}
			catch (Exception exception)
			{
				// Any failure, including one thrown by EndSetTriggering, is recorded on the async
				// result through Fault instead of escaping the callback thread.
				setTriggeringAsyncResult.Fault(exception);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnSetTriggeringComplete", new object[0]);
				}
			}
		}

		/// <summary>
		/// Asks the server to resend the notification with retransmitSequenceNumber for the given
		/// subscription. The session must be Connected, or CheckSessionState stops the call before
		/// anything is sent. GetRequestHeader receives settings as passed, while the stored
		/// RequestSettings fall back to DefaultRequestSettings when settings is null.
		/// </summary>
		internal IAsyncResult BeginRepublish(Subscription subscription, uint retransmitSequenceNumber, RequestSettings settings, AsyncCallback callback, object userData)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginRepublish(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			IAsyncResult result;
			try
			{
				this.CheckSessionState(Session.State.Connected);
				RequestHeader requestHeader = this.GetRequestHeader(settings);
				// The header's TimeoutHint is cast to int and becomes the async result's timeout.
				// Storing m_session here lets OnRepublishComplete detect a replaced session.
				Session.RepublishAsyncResult republishAsyncResult = new Session.RepublishAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = this.m_session,
					RequestSettings = ((settings == null) ? this.DefaultRequestSettings : settings),
					Subscription = subscription
				};
				republishAsyncResult.Session.BeginRepublish(requestHeader, republishAsyncResult.Subscription.SubscriptionId, retransmitSequenceNumber, new AsyncCallback(this.OnRepublishComplete), republishAsyncResult);
				result = republishAsyncResult;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginRepublish", new object[0]);
				}
			}
			return result;
		}

		/// <summary>
		/// Blocks until OnRepublishComplete has completed or faulted the operation, then hands out
		/// the message it stored. The cast requires an IAsyncResult returned by BeginRepublish.
		/// </summary>
		internal void EndRepublish(IAsyncResult result, out NotificationMessage notificationMessage)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndRepublish(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			try
			{
				AsyncResultBase.WaitForComplete(result);
				Session.RepublishAsyncResult republishAsyncResult = (Session.RepublishAsyncResult)result;
				notificationMessage = republishAsyncResult.NotificationMessage;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndRepublish", new object[0]);
				}
			}
		}

		/// <summary>
		/// Completion callback for Republish; it follows the same end, check the session, then
		/// complete-or-fault sequence as the SetTriggering callback.
		/// </summary>
		private void OnRepublishComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnRepublishComplete(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			Session.RepublishAsyncResult republishAsyncResult = (Session.RepublishAsyncResult)result.AsyncState;
			try
			{
				NotificationMessage notificationMessage;
				// The call is ended on the session recorded in the async result, not on m_session,
				// because only that object owns the pending request.
				republishAsyncResult.Session.EndRepublish(result, out notificationMessage);
				if (!object.ReferenceEquals(republishAsyncResult.Session, this.m_session))
				{
					republishAsyncResult.Fault(StatusCodes.BadOperationAbandoned);
				}
				else
				{
					// The message is stored before OperationCompleted so EndRepublish reads it
					// once the wait returns.
					republishAsyncResult.NotificationMessage = notificationMessage;
					republishAsyncResult.OperationCompleted();
				}
			}
			catch (Exception exception)
			{
				republishAsyncResult.Fault(exception);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnRepublishComplete", new object[0]);
				}
			}
		}

		/// <summary>
		/// Synchronous form: starts the transfer with no callback or user data and blocks in
		/// EndTransferFromSession for the per-subscription results.
		/// </summary>
		public List<TransferFromSessionResult> TransferFromSession(Session sourceSession, bool sendInitialValues, RequestSettings settings)
		{
			IAsyncResult asyncResult = this.BeginTransferFromSession(sourceSession, sendInitialValues, settings, null, null);
			return this.EndTransferFromSession(asyncResult);
		}

		/// <summary>
		/// Moves every subscription of sourceSession onto this session. Checks run in a fixed
		/// order: a null argument throws ArgumentNullException, this session must be Connected, and
		/// the source must report Disconnected or InvalidOperationException is thrown. No server
		/// request is made until all three pass.
		/// </summary>
		public IAsyncResult BeginTransferFromSession(Session sourceSession, bool sendInitialValues, RequestSettings settings, AsyncCallback callback, object userData)
		{
			object lockObject;
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginTransferFromSession(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			IAsyncResult result;
			try
			{
				if (sourceSession == null)
				{
					throw new ArgumentNullException("sourceSession");
				}
				this.CheckSessionState(Session.State.Connected);
				if (sourceSession.ConnectionStatus != ServerConnectionStatus.Disconnected)
				{
					throw new InvalidOperationException("Cannot transfer subscriptions from sessions that have not been disconnected.");
				}
				UInt32Collection subscriptionIds = new UInt32Collection();
				List<TransferFromSessionResult> list = new List<TransferFromSessionResult>();
				// Under the source session's lock, each subscription is re-pointed to this session
				// and removed from the source map before the server is asked. The ids and result
				// entries are built in the same order, so index i of the later response matches
				// list[i].
				Monitor.Enter(lockObject = sourceSession.m_lock);
				try
				{
					// Copying Values into a new list lets the loop remove entries from the
					// dictionary it would otherwise be enumerating.
					List<Subscription> sourceSubscriptions = new List<Subscription>(sourceSession.m_subscriptions.Values);
					foreach (Subscription current in sourceSubscriptions)
					{
						subscriptionIds.Add(current.SubscriptionId);
						list.Add(new TransferFromSessionResult
						{
							Subscription = current
						});
						current.ChangeSession(this);
						sourceSession.m_subscriptions.Remove(current.SubscriptionId);
					}
				}
				finally
				{
					Monitor.Exit(lockObject);
				}
				RequestHeader requestHeader = this.GetRequestHeader(settings);
				Session.TransferFromSessionAsyncResult transferFromSessionAsyncResult = new Session.TransferFromSessionAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = this.m_session,
					SourceSession = sourceSession,
					RequestSettings = ((settings == null) ? this.DefaultRequestSettings : settings),
					Results = list
				};
				// A source with no subscriptions completes at once without a request; End then
				// returns an empty list.
				if (list.Count == 0)
				{
					transferFromSessionAsyncResult.OperationCompleted();
					result = transferFromSessionAsyncResult;
				}
				else
				{
					transferFromSessionAsyncResult.Session.BeginTransferSubscriptions(requestHeader, subscriptionIds, sendInitialValues, new AsyncCallback(this.OnTransferFromSessionComplete), transferFromSessionAsyncResult);
					result = transferFromSessionAsyncResult;
				}
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginTransferFromSession", new object[0]);
				}
			}
			return result;
		}

		/// <summary>
		/// Waits for OnTransferFromSessionComplete and returns the list built in
		/// BeginTransferFromSession, with StatusCode and AvailableSequenceNumbers filled in per
		/// subscription once the server has answered.
		/// </summary>
		public List<TransferFromSessionResult> EndTransferFromSession(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginTransferFromSession(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			List<TransferFromSessionResult> results;
			try
			{
				AsyncResultBase.WaitForComplete(result);
				Session.TransferFromSessionAsyncResult transferFromSessionAsyncResult = (Session.TransferFromSessionAsyncResult)result;
				results = transferFromSessionAsyncResult.Results;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginTransferFromSession", new object[0]);
				}
			}
			return results;
		}

		/// <summary>
		/// Completion callback for TransferFromSession: copies each server result onto its matching
		/// TransferFromSessionResult and registers the successfully transferred subscriptions in
		/// this session.
		/// </summary>
		private void OnTransferFromSessionComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnTransferFromSessionComplete(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			Session.TransferFromSessionAsyncResult transferFromSessionAsyncResult = (Session.TransferFromSessionAsyncResult)result.AsyncState;
			try
			{
				TransferResultCollection transferResultCollection = null;
				DiagnosticInfoCollection diagnosticInfoCollection = null;
				transferFromSessionAsyncResult.Session.EndTransferSubscriptions(result, out transferResultCollection, out diagnosticInfoCollection);
				if (!object.ReferenceEquals(transferFromSessionAsyncResult.Session, this.m_session))
				{
					transferFromSessionAsyncResult.Fault(StatusCodes.BadOperationAbandoned);
				}
				else
				{
					// Results holds one entry per requested id in request order; the two checks
					// compare the response with that list before it is indexed by position below.
					ClientBase.ValidateResponse(transferResultCollection, transferFromSessionAsyncResult.Results);
					ClientBase.ValidateDiagnosticInfos(diagnosticInfoCollection, transferFromSessionAsyncResult.Results);
					object lockObject;
					// The subscription map is updated under this session's lock. Only
					// subscriptions whose status is Good are added, keyed by SubscriptionId, and
					// StartPublishing runs for each of them.
					Monitor.Enter(lockObject = this.m_lock);
					try
					{
						for (int i = 0; i < transferResultCollection.Count; i++)
						{
							TransferFromSessionResult transferFromSessionResult = transferFromSessionAsyncResult.Results[i];
							transferFromSessionResult.StatusCode = transferResultCollection[i].StatusCode;
							transferFromSessionResult.AvailableSequenceNumbers = transferResultCollection[i].AvailableSequenceNumbers;
							if (transferFromSessionResult.StatusCode.IsGood())
							{
								this.m_subscriptions[transferFromSessionResult.Subscription.SubscriptionId] = transferFromSessionResult.Subscription;
								this.StartPublishing();
							}
						}
					}
					finally
					{
						Monitor.Exit(lockObject);
					}
					// Completion is signalled after the lock is released and every result entry is
					// filled.
					transferFromSessionAsyncResult.OperationCompleted();
				}
			}
			catch (Exception exception)
			{
				transferFromSessionAsyncResult.Fault(exception);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnTransferFromSessionComplete", new object[0]);
				}
			}
		}

		/// <summary>
		/// Synchronous form of the batched transfer; returns one TransferResult per requested id,
		/// in the order given.
		/// </summary>
		public List<TransferResult> InternalTransferSubscriptions(IList<uint> subscriptionsToTransfer, bool sendInitialValues, RequestSettings settings)
		{
			IAsyncResult asyncResult = this.BeginInternalTransferSubscriptions(subscriptionsToTransfer, sendInitialValues, settings, null, null);
			return this.EndInternalTransferSubscriptions(asyncResult);
		}

		/// <summary>
		/// Sets up the shared state for a batched transfer: the full id list, an empty Results list
		/// sized for it, and a reusable batch collection. It then sends the first batch through the
		/// private overload, which OnTransferSubscriptionsComplete calls again until every id has
		/// been sent.
		/// </summary>
		public IAsyncResult BeginInternalTransferSubscriptions(IList<uint> subscriptionsToTransfer, bool sendInitialValues, RequestSettings settings, AsyncCallback callback, object userData)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginInternalTransferSubscriptions(Count={0}, SessionId={1})", new object[]
				{
					subscriptionsToTransfer.Count,
					this.m_sessionId
				});
			}
			IAsyncResult result;
			try
			{
				this.CheckSessionState(Session.State.Connected);
				if (subscriptionsToTransfer == null)
				{
					throw new ArgumentNullException("subscriptionsToTransfer");
				}
				RequestHeader requestHeader = this.GetRequestHeader(settings);
				Session.TransferSubscriptionsAsyncResult transferSubscriptionsAsyncResult = new Session.TransferSubscriptionsAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = this.m_session,
					SendInitialValues = sendInitialValues,
					RequestSettings = ((settings == null) ? this.DefaultRequestSettings : settings),
					SubscriptionsToTransfer = subscriptionsToTransfer,
					Results = new List<TransferResult>(subscriptionsToTransfer.Count),
					CurrentSubscriptionsToTransfer = new UInt32Collection()
				};
				this.BeginInternalTransferSubscriptions(transferSubscriptionsAsyncResult);
				result = transferSubscriptionsAsyncResult;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginInternalTransferSubscriptions", new object[0]);
				}
			}
			return result;
		}

		public List<TransferResult> EndInternalTransferSubscriptions(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndTransferSubscriptions(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			List<TransferResult> results;
			try
			{
				AsyncResultBase.WaitForComplete(result);
				Session.TransferSubscriptionsAsyncResult transferSubscriptionsAsyncResult = (Session.TransferSubscriptionsAsyncResult)result;
				results = transferSubscriptionsAsyncResult.Results;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndTransferSubscriptions", new object[0]);
				}
			}
			return results;
		}

		/// <summary>
		/// Builds and sends the next batch. The batch collection is cleared and refilled from
		/// CurrentIndex onward, stopping when it holds MaxOperationsPerRequest ids; a limit of 0
		/// means no limit. Example: 5 ids with a limit of 2 give batches [0 - 1], [2 - 3] and [4].
		/// </summary>
		private void BeginInternalTransferSubscriptions(Session.TransferSubscriptionsAsyncResult ar)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginInternalTransferSubscriptions(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			try
			{
				ar.CurrentSubscriptionsToTransfer.Clear();
				int i = ar.CurrentIndex;
				while (i < ar.SubscriptionsToTransfer.Count)
				{
					// The limit is checked before adding, so a batch never exceeds
					// MaxOperationsPerRequest entries.
					if (ar.RequestSettings.MaxOperationsPerRequest != 0u && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentSubscriptionsToTransfer.Count)
					{
						break;
					}
					ar.CurrentSubscriptionsToTransfer.Add(ar.SubscriptionsToTransfer[i]);
					// CurrentIndex moves forward with i, so the next call resumes right after the
					// last id sent.
					ar.CurrentIndex++;
					i++;
				}
				RequestHeader requestHeader = this.GetRequestHeader(ar.RequestSettings);
				if (TraceBase<TraceClientModuleInfo>.IncludeData)
				{
					// The logged range is derived from the batch: first index = CurrentIndex -
					// count, last = CurrentIndex - 1.
					TraceBase<TraceClientModuleInfo>.Data("-- Transfer {0} subscriptions [{1} - {2}]", new object[]
					{
						ar.CurrentSubscriptionsToTransfer.Count,
						ar.CurrentIndex - ar.CurrentSubscriptionsToTransfer.Count,
						ar.CurrentIndex - 1
					});
				}
				ar.Session.BeginTransferSubscriptions(requestHeader, ar.CurrentSubscriptionsToTransfer, ar.SendInitialValues, new AsyncCallback(this.OnTransferSubscriptionsComplete), ar);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginInternalTransferSubscriptions", new object[0]);
				}
			}
		}

		/// <summary>
		/// Completion callback for one batch. It appends this batch's results to the shared Results
		/// list and either finishes or starts the next batch from this callback.
		/// </summary>
		private void OnTransferSubscriptionsComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnTransferSubscriptionsComplete(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			Session.TransferSubscriptionsAsyncResult transferSubscriptionsAsyncResult = (Session.TransferSubscriptionsAsyncResult)result.AsyncState;
			try
			{
				TransferResultCollection transferResultCollection = null;
				DiagnosticInfoCollection diagnosticInfoCollection = null;
				ResponseHeader responseHeader = transferSubscriptionsAsyncResult.Session.EndTransferSubscriptions(result, out transferResultCollection, out diagnosticInfoCollection);
				if (!object.ReferenceEquals(transferSubscriptionsAsyncResult.Session, this.m_session))
				{
					transferSubscriptionsAsyncResult.Fault(StatusCodes.BadOperationAbandoned);
				}
				else
				{
					// Checked against the ids of this batch only, since the response covers just
					// the current request.
					ClientBase.ValidateResponse(transferResultCollection, transferSubscriptionsAsyncResult.CurrentSubscriptionsToTransfer);
					ClientBase.ValidateDiagnosticInfos(diagnosticInfoCollection, transferSubscriptionsAsyncResult.CurrentSubscriptionsToTransfer);
					for (int i = 0; i < transferResultCollection.Count; i++)
					{
						// Zero is the Good status code; any other code is rebuilt with the
						// diagnostic entry at the same index and the response string table.
						if (transferResultCollection[i].StatusCode != 0u)
						{
							transferResultCollection[i].StatusCode = new StatusCode(transferResultCollection[i].StatusCode, i, diagnosticInfoCollection, responseHeader.StringTable);
						}
						transferSubscriptionsAsyncResult.Results.Add(transferResultCollection[i]);
					}
					// Done once Results holds as many entries as ids were requested. In the 5-id,
					// limit-2 example this happens after the third callback, with 2 + 2 + 1
					// results.
					if (transferSubscriptionsAsyncResult.Results.Count >= transferSubscriptionsAsyncResult.SubscriptionsToTransfer.Count)
					{
						transferSubscriptionsAsyncResult.OperationCompleted();
					}
					else
					{
						this.BeginInternalTransferSubscriptions(transferSubscriptionsAsyncResult);
					}
				}
			}
			catch (Exception exception)
			{
				transferSubscriptionsAsyncResult.Fault(exception);
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnTransferSubscriptionsComplete", new object[0]);
				}
			}
		}

		/// <summary>
		/// Transfer used with a ReconnectAsyncResult: re-attaches the given subscriptions with
		/// initial values always requested (true). A null or empty list throws ArgumentException
		/// before the state check. The async result has no callback or user data; reconnectResult
		/// is kept as InnerResult, which supplies the namespace table for recreation.
		/// </summary>
		private IAsyncResult BeginInternalTransferSubscriptions(RequestSettings settings, List<Subscription> subscriptions, Session.ReconnectAsyncResult reconnectResult)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
			{
				TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginInternalTransferSubscriptions(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			IAsyncResult result;
			try
			{
				if (subscriptions == null || subscriptions.Count == 0)
				{
					throw new ArgumentException("One or more subscriptions must be specified.", "subscriptions");
				}
				this.CheckSessionState(Session.State.Connected);
				RequestHeader requestHeader = this.GetRequestHeader(settings);
				Session.TransferSubscriptionAsyncResult ar = new Session.TransferSubscriptionAsyncResult(null, null, (int)requestHeader.TimeoutHint)
				{
					Session = this.m_session,
					RequestSettings = ((settings == null) ? this.DefaultRequestSettings : settings),
					Subscriptions = subscriptions,
					InnerResult = reconnectResult
				};
				// Ids are collected in list order so that response index i maps back to
				// Subscriptions[i].
				UInt32Collection subscriptionIds = new UInt32Collection();
				foreach (Subscription current in subscriptions)
				{
					subscriptionIds.Add(current.SubscriptionId);
				}
				ar.Session.BeginTransferSubscriptions(requestHeader, subscriptionIds, true, new AsyncCallback(this.OnTransferSubscriptionComplete), ar);
				result = ar;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
				{
					TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginInternalTransferSubscriptions", new object[0]);
				}
			}
			return result;
		}

		/// <summary>
		/// Handles the reconnect transfer. A Good result calls Transfer on the matching
		/// subscription with its available sequence numbers. A bad one recreates the subscription
		/// at once when ReconnectCreateSubscriptionsDelay is 0, or queues it for a delayed
		/// recreation. When the session has been replaced, the response is ignored.
		/// </summary>
		private void OnTransferSubscriptionComplete(IAsyncResult result)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnTransferSubscriptionComplete(SessionId={0})", new object[]
				{
					this.m_sessionId
				});
			}
			Session.TransferSubscriptionAsyncResult transferSubscriptionAsyncResult = (Session.TransferSubscriptionAsyncResult)result.AsyncState;
			try
			{
				TransferResultCollection transferResultCollection;
				DiagnosticInfoCollection diagnosticInfoCollection;
				transferSubscriptionAsyncResult.Session.EndTransferSubscriptions(result, out transferResultCollection, out diagnosticInfoCollection);
				if (object.ReferenceEquals(transferSubscriptionAsyncResult.Session, this.m_session))
				{
					List<Session.TransferSubscriptionData> list = null;
					for (int i = 0; i < transferResultCollection.Count; i++)
					{
						if (StatusCode.IsBad(transferResultCollection[i].StatusCode))
						{
							// The namespace table comes from the reconnect operation held in
							// InnerResult and is passed to Recreate.
							NamespaceTable namespaceTable = (transferSubscriptionAsyncResult.InnerResult as Session.ReconnectAsyncResult).NamespaceUris;
							if (this.ReconnectCreateSubscriptionsDelay != 0u)
							{
								if (list == null)
								{
									list = new List<Session.TransferSubscriptionData>();
								}
								list.Add(new Session.TransferSubscriptionData
								{
									Subscription = transferSubscriptionAsyncResult.Subscriptions[i],
									NamespaceTable = namespaceTable,
									RequestSettings = transferSubscriptionAsyncResult.RequestSettings
								});
								TraceBase<TraceClientModuleInfo>.Info("Subscription #{0} transfer failed! Recreating in {1} msecs.", new object[]
								{
									transferSubscriptionAsyncResult.Subscriptions[i].SubscriptionId,
									this.ReconnectCreateSubscriptionsDelay
								});
							}
							else
							{
								TraceBase<TraceClientModuleInfo>.Info("Subscription #{0} transfer failed! Recreating.", new object[]
								{
									transferSubscriptionAsyncResult.Subscriptions[i].SubscriptionId
								});
								transferSubscriptionAsyncResult.Subscriptions[i].Recreate(namespaceTable, transferSubscriptionAsyncResult.RequestSettings);
							}
						}
						else
						{
							transferSubscriptionAsyncResult.Subscriptions[i].Transfer(transferSubscriptionAsyncResult.Subscriptions[i].SubscriptionId, transferResultCollection[i].AvailableSequenceNumbers, transferSubscriptionAsyncResult.RequestSettings);
							TraceBase<TraceClientModuleInfo>.Info("Subscription #{0} transfer succeeded.", new object[]
							{
								transferSubscriptionAsyncResult.Subscriptions[i].SubscriptionId
							});
						}
					}
					if (list != null)
					{
						// Every subscription queued in this callback shares one timer. A period of
						// -1 means it fires once after the delay, with the list as its state;
						// OnRecreateSubscriptions disposes it afterwards.
						this.m_recreateSubscriptionsTimer = new Timer(new TimerCallback(this.OnRecreateSubscriptions), list, (int)this.ReconnectCreateSubscriptionsDelay, -1);
					}
					// Publishing restarts after every subscription has been either transferred,
					// recreated or queued.
					this.StartPublishing();
				}
			}
			catch (Exception ex)
			{
				// Errors are acted on only while the same session is still current. If it is
				// Connected, every subscription in the request is recreated through
				// RecreateSubscriptions, including any already handled in the loop.
				if (object.ReferenceEquals(transferSubscriptionAsyncResult.Session, this.m_session))
				{
					TraceBase<TraceClientModuleInfo>.Error(ex, "Unexpected error while transferring subscriptions.", new object[0]);
					if (this.m_state == Session.State.Connected)
					{
						this.RecreateSubscriptions(transferSubscriptionAsyncResult);
					}
				}
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnTransferSubscriptionComplete", new object[0]);
				}
			}
		}

		/// <summary>
		/// Recreates all subscriptions of a failed transfer. A delay of 0 recreates each one
		/// synchronously. Any other delay queues them together for one one-shot timer, and nothing
		/// is scheduled for an empty list.
		/// </summary>
		private void RecreateSubscriptions(Session.TransferSubscriptionAsyncResult ar)
		{
			if (this.ReconnectCreateSubscriptionsDelay == 0u)
			{
				for (int i = 0; i < ar.Subscriptions.Count; i++)
				{
					NamespaceTable namespaceTable = (ar.InnerResult as Session.ReconnectAsyncResult).NamespaceUris;
					ar.Subscriptions[i].Recreate(namespaceTable, ar.RequestSettings);
				}
				return;
			}
			if (ar.Subscriptions.Count > 0)
			{
				List<Session.TransferSubscriptionData> list = new List<Session.TransferSubscriptionData>();
				for (int j = 0; j < ar.Subscriptions.Count; j++)
				{
					NamespaceTable namespaceTable = (ar.InnerResult as Session.ReconnectAsyncResult).NamespaceUris;
					list.Add(new Session.TransferSubscriptionData
					{
						Subscription = ar.Subscriptions[j],
						NamespaceTable = namespaceTable,
						RequestSettings = ar.RequestSettings
					});
				}
				this.m_recreateSubscriptionsTimer = new Timer(new TimerCallback(this.OnRecreateSubscriptions), list, (int)this.ReconnectCreateSubscriptionsDelay, -1);
			}
		}

		/// <summary>
		/// Timer callback for delayed recreation; the state is the list built when the timer was
		/// created.
		/// </summary>
		private void OnRecreateSubscriptions(object state)
		{
			if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnRecreateSubscriptions", new object[0]);
			}
			try
			{
				List<Session.TransferSubscriptionData> list = state as List<Session.TransferSubscriptionData>;
				foreach (Session.TransferSubscriptionData current in list)
				{
					// Each Recreate has its own try, so one failing subscription is logged without
					// stopping the rest of the list.
					try
					{
						current.Subscription.Recreate(current.NamespaceTable, current.RequestSettings);
					}
					catch (Exception ex)
					{
						TraceBase<TraceClientModuleInfo>.Error(ex, "Unexpected error while recreating subscriptions.", new object[0]);
					}
				}
				// The timer is released only after recreation has been attempted for every queued subscription.
				this.m_recreateSubscriptionsTimer.Dispose();
				this.m_recreateSubscriptionsTimer = null;
			}
			finally
			{
				if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnRecreateSubscriptions", new object[0]);
				}
			}
		}

		/// <summary>
		/// Transfers all subscriptions of this session using default settings. When
		/// SubscriptionCount is 0, it returns an empty list without starting a request.
		/// </summary>
		public List<StatusCode> TransferSubscriptions()
		{
			if (this.SubscriptionCount == 0)
			{
				return new List<StatusCode>();
			}
			IAsyncResult asyncResult = this.BeginTransferSubscriptions(this.Subscriptions, null, null, null);
			return this.EndTransferSubscriptions(asyncResult);
		}

		/// <summary>
		/// Transfers the given subscriptions with null settings, no callback and no user data,
		/// blocking until the results are available.
		/// </summary>
		public List<StatusCode> TransferSubscriptions(List<Subscription> subscriptions)
		{
			IAsyncResult asyncResult = this.BeginTransferSubscriptions(subscriptions, null, null, null);
			return this.EndTransferSubscriptions(asyncResult);
		}

		/// <summary>
		/// Same as the overload above, but passes the caller's settings through to
		/// BeginTransferSubscriptions.
		/// </summary>
		public List<StatusCode> TransferSubscriptions(List<Subscription> subscriptions, RequestSettings settings)
		{
			IAsyncResult asyncResult = this.BeginTransferSubscriptions(subscriptions, settings, null, null);
			return this.EndTransferSubscriptions(asyncResult);
		}
	}
}
