/*
 * Carries out the history services (updating structure data, deleting raw values and deleting at
 * given times, reading events, updating events) for the client session, each as a public Begin/End
 * pair plus blocking wrappers that call Begin and then End. Begin validates input, fills an async
 * result object with the session, settings and work list, and starts the first batch. Each batch
 * is a slice of the work list bounded by MaxOperationsPerRequest; its completion callback converts
 * the server results, appends them to the shared Results list, and either completes the operation
 * or starts the next batch from CurrentIndex. End blocks until the callbacks have finished and
 * returns that Results list.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;

namespace NormeTra.UaClient
{
	/// <summary>
	///	Defines the public operations for a Session object.
	/// </summary>
	public partial class Session: IDisposable, IMapperContext
	{
		#region HistoryUpdateData
        /// <summary>
        /// Builds and sends the next batch for any of the data update and delete operations, since
        /// all of them store their details as ExtensionObjects in a HistoryUpdateDataAsyncResult.
        /// It is called once from each public Begin method and again from
        /// OnHistoryUpdateDataComplete after each batch that does not finish the work.
        /// </summary>
        private void BeginHistoryUpdateData(HistoryUpdateDataAsyncResult ar)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.BeginHistoryUpdateData(SessionId={0})", m_sessionId);
            }

            try
            {
                // The same collection is reused for every batch, so it must be emptied first or
                // entries from the previous batch would be sent again and would no longer match
                // results by index.
                ar.CurrentNodesToUpdate.Clear();

                // Walks forward from CurrentIndex, which persists across batches. With 5 entries
                // and MaxOperationsPerRequest 2 the batches hold entries 0–1, 2–3 and then 4.
                for (int ii = ar.CurrentIndex; ii < ar.NodesToUpdate.Count; ii++)
                {
                    // A limit of 0 means no limit, so the whole remainder goes in one request;
                    // otherwise the loop stops once the batch has reached the limit.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToUpdate.Count)
                    {
                        break;
                    }

                    ar.CurrentNodesToUpdate.Add(ar.NodesToUpdate[ii]);
                    // CurrentIndex advances only for entries actually taken, so the next call
                    // resumes at the first entry not yet sent.
                    ar.CurrentIndex++;
                }

                // A fresh request header is built for each batch from the same stored settings.
                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceClientModuleInfo.IncludeData)
                {
                    // The logged range is derived after the loop: with CurrentIndex 4 and a batch
                    // of 2 it prints entries 2 to 3.
                    TraceClientModuleInfo.Data("-- Update data history of {0} nodes [{1} - {2}]", ar.CurrentNodesToUpdate.Count, ar.CurrentIndex - ar.CurrentNodesToUpdate.Count, ar.CurrentIndex-1);
                }

                // The request goes to the session object captured when the operation began, not to
                // whatever m_session holds now. The callback receives the async result as its
                // state.
                ar.Session.BeginHistoryUpdate(
                    requestHeader,
                    ar.CurrentNodesToUpdate,
                    OnHistoryUpdateDataComplete,
                    ar);
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.BeginHistoryUpdateData");
                }
            }
        }

        /// <summary>
        /// Runs when one batch's HistoryUpdate response arrives. It either finishes the operation,
        /// starts the next batch, or faults the async result; exceptions from any of these steps
        /// end up in Fault.
        /// </summary>
        private void OnHistoryUpdateDataComplete(IAsyncResult result)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.OnHistoryUpdateDataComplete(SessionId={0})", m_sessionId);
            }

            // The state passed to BeginHistoryUpdate is always the HistoryUpdateDataAsyncResult,
            // so this cast recovers the operation's shared state.
            HistoryUpdateDataAsyncResult ar = (HistoryUpdateDataAsyncResult)result.AsyncState;

            try
            {
                HistoryUpdateResultCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;

                // The call is completed on the session captured in the async result, the same
                // object the request was begun on.
                ResponseHeader responseHeader = ar.Session.EndHistoryUpdate(
                    result,
                    out results,
                    out diagnosticInfos);

                // If m_session has been replaced by another object since the operation started,
                // the results are discarded and the whole operation fails with
                // BadOperationAbandoned rather than continuing on the new session.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // validates the response.
                ClientBase.ValidateResponse(results, ar.CurrentNodesToUpdate);
                // From here on results[ii] and diagnosticInfos[ii] are treated as belonging to
                // CurrentNodesToUpdate[ii], the ii-th entry of this batch.
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToUpdate);

                // process the results.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    // check for error.
                    if (StatusCode.IsBad(results[ii].StatusCode))
                    {
                        // A bad code is rebuilt with its index into the diagnostics and the
                        // response string table, so the caller sees the per-entry diagnostic
                        // detail attached to the status.
                        results[ii].StatusCode = new StatusCode(results[ii].StatusCode, ii, diagnosticInfos, responseHeader.StringTable);
                    }

                    HistoryDataUpdateResult historyDataUpdateResult = new HistoryDataUpdateResult();
                    historyDataUpdateResult.StatusCode = results[ii].StatusCode;
                    // OperationResults is always a list, possibly empty, even when the server
                    // returned none for this entry.
                    historyDataUpdateResult.OperationResults = new List<StatusCode>();

                    if (results[ii].OperationResults != null)
                    {
                        // These are the per-value outcomes within one entry; their diagnostics are
                        // indexed by jj within that entry, not by the batch index.
                        IList<StatusCode> operationResults = results[ii].OperationResults;
                        IList<DiagnosticInfo> operationDiagnosticInfos = results[ii].DiagnosticInfos;

                        for (int jj = 0; jj < operationResults.Count; jj++)
                        {
                            if (StatusCode.IsBad(operationResults[jj]))
                            {
                                // The converted code is written back into the server's list as
                                // well as copied below.
                                operationResults[jj] = new StatusCode(operationResults[jj], jj, operationDiagnosticInfos, responseHeader.StringTable);
                            }

                            historyDataUpdateResult.OperationResults.Add(operationResults[jj]);
                        }
                    }

                    // Results are appended in send order, so across batches Results[k] corresponds
                    // to the k-th entry of the caller's input list.
                    ar.Results.Add(historyDataUpdateResult);
                }
                                
                // checnk if done
                if (ar.Results.Count >= ar.NodesToUpdate.Count)
                {
                    // Completion is decided by counting results against the full work list, so the
                    // last batch completes the operation and nothing more is sent.
                    ar.OperationCompleted();
                    return;
                }

                // continue past the nodes that have already been processed.
                BeginHistoryUpdateData(ar);
            }
            catch (Exception e)
            {
                // Any exception, including one thrown while starting the next batch, faults the
                // operation so a waiting End call does not block indefinitely.
                ar.Fault(e);
                return;
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.OnHistoryUpdateDataComplete");
                }
            }
        }

		/// <summary>
		/// Updates historical data.
		/// </summary>
		public List<HistoryDataUpdateResult> HistoryUpdateStructureData(
			IList<UpdateStructureDataDetails>	nodesToUpdate
			)
		{
			// Blocking form: no callback or user data, settings default inside Begin, and End
			// waits for every batch.
			IAsyncResult result = BeginHistoryUpdateStructureData(
				nodesToUpdate,
				null,
				null,
				null);

			return EndHistoryUpdateStructureData(result);
		}

		/// <summary>
		/// Updates historical data.
		/// </summary>
		public List<HistoryDataUpdateResult> HistoryUpdateStructureData(
			IList<UpdateStructureDataDetails>	nodesToUpdate,
			RequestSettings       				settings
			)
		{
			// Same as the overload above but with caller-supplied settings, for example a
			// different MaxOperationsPerRequest or timeout.
			IAsyncResult result = BeginHistoryUpdateStructureData(
				nodesToUpdate,
				settings,
				null,
				null);

			return EndHistoryUpdateStructureData(result);
		}

		/// <summary>
		/// Begins an asynchronous history update.
		/// </summary>
		public IAsyncResult BeginHistoryUpdateStructureData(
			IList<UpdateStructureDataDetails>	nodesToUpdate,
			RequestSettings       				settings,
			AsyncCallback         				callback,
			object                				userData
		)
		{
			// Begins updating structure data; the work is wrapped as ExtensionObjects and sent in
			// batches by BeginHistoryUpdateData.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginHistoryUpdateStructureData(Count={0}, SessionId={1})", nodesToUpdate.Count, m_sessionId);
			}

			try
			{
				// Check the validity of the session
				CheckSessionState(Session.State.Connected);

				// do some validation.
				if (nodesToUpdate == null || nodesToUpdate.Count == 0)
				{
					// An empty list is rejected with the same exception as a null one.
					throw new ArgumentNullException("nodesToUpdate");
				}

				// use default settings,
				settings = ((settings == null)?DefaultRequestSettings:settings);

				// create the async request.
				HistoryUpdateDataAsyncResult result = new HistoryUpdateDataAsyncResult(callback, userData, settings.OperationTimeout);

				// The current session object is captured here; the completion callback compares
				// against it to detect that the session was replaced mid-operation.
				result.Session = m_session;
				result.RequestSettings = settings;
				// Each details object is wrapped in a new list, so later changes to the caller's
				// list do not alter the batches.
				result.NodesToUpdate = new List<ExtensionObject>();
				// This reusable batch buffer is cleared and refilled by every
				// BeginHistoryUpdateData call.
				result.CurrentNodesToUpdate = new ExtensionObjectCollection();				
				result.Results = new List<HistoryDataUpdateResult>();

				foreach (UpdateStructureDataDetails nodeToUpdate in nodesToUpdate)
				{
					result.NodesToUpdate.Add(new ExtensionObject(nodeToUpdate));
				}

				// Only the first batch is started here; later ones are chained from the completion
				// callback. An exception while starting it propagates to the caller instead of
				// faulting the result.
				BeginHistoryUpdateData(result);
				
				// The returned object is the one End expects; it completes after the last batch or
				// on a fault.
				return result;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginHistoryUpdateStructureData");
				}
			}
		}


		/// <summary>
		/// Finishes processing a request.
		/// </summary>
		public List<HistoryDataUpdateResult> EndHistoryUpdateStructureData(
			IAsyncResult	result
		)
		{
			// Must be given the IAsyncResult returned by BeginHistoryUpdateStructureData; any
			// other type fails the cast below.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndHistoryUpdateStructureData(SessionId={0})", m_sessionId);
			}

			try
			{
				// wait for the results to become available.
				AsyncResultBase.WaitForComplete(result);

				// collect the results.
				HistoryUpdateDataAsyncResult request = (HistoryUpdateDataAsyncResult)result;
				// Returns the same list the callbacks filled, with one entry per input entry in
				// input order.
				return request.Results;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndHistoryUpdateStructureData");
				}
			}
		}

		#endregion

		#region HistoryDeleteRaw
		/// <summary>
		/// Deletes one or more raw data values or time periods.
		/// </summary>
		public List<HistoryDataUpdateResult> HistoryDeleteRaw(
			IList<DeleteRawModifiedDetails> nodesToDelete)
		{
			// Blocking delete of raw or modified values with default settings.
			IAsyncResult result = BeginHistoryDeleteRaw(
				nodesToDelete,
				null,
				null,
				null);

			// Returns one HistoryDataUpdateResult per entry in nodesToDelete.
			return EndHistoryDeleteRaw(result);
		}

		/// <summary>
		/// Deletes <see cref="UaClient.HistoryData"/> based on the details provided.
		/// </summary>
		public List<HistoryDataUpdateResult> HistoryDeleteRaw(
			IList<DeleteRawModifiedDetails> nodesToDelete,
			RequestSettings       settings
			)
		{
			// Blocking form with explicit request settings.
			IAsyncResult result = BeginHistoryDeleteRaw(
				nodesToDelete,
				settings,
				null,
				null);

			return EndHistoryDeleteRaw(result);
		}

		/// <summary>
		/// Begins an asynchronous HistoryDeleteRaw.
		/// </summary>
		public IAsyncResult BeginHistoryDeleteRaw(
			IList<DeleteRawModifiedDetails> nodesToDelete,
			RequestSettings       settings,
			AsyncCallback         callback,
			object                userData
		)
		{
			// Follows the same path as structure data updates: the delete details are wrapped as
			// ExtensionObjects and sent through BeginHistoryUpdateData, so the results have the
			// same shape.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginHistoryDeleteRaw(Count={0}, SessionId={1})", nodesToDelete.Count, m_sessionId);
			}

			try
			{
				// Check the validity of the session
				CheckSessionState(Session.State.Connected);

				// do some validation.
				if (nodesToDelete == null || nodesToDelete.Count == 0)
				{
					// Null and empty input are both rejected before any request is built.
					throw new ArgumentNullException("nodesToDelete");
				}

				// use default settings,
				settings = ((settings == null)?DefaultRequestSettings:settings);

				// create the async request.
				HistoryUpdateDataAsyncResult result = new HistoryUpdateDataAsyncResult(callback, userData, settings.OperationTimeout);

				// Session, settings and fresh collections are set before the first batch, because
				// the batch code and the callback read all of them.
				result.Session = m_session;
				result.RequestSettings = settings;
				result.NodesToUpdate = new List<ExtensionObject>();
				result.CurrentNodesToUpdate = new ExtensionObjectCollection();				
				result.Results = new List<HistoryDataUpdateResult>();

				// Wrapping is what allows these delete details to travel through the shared
				// HistoryUpdate path.
				foreach (DeleteRawModifiedDetails nodeToDelete in nodesToDelete)
				{
					result.NodesToUpdate.Add(new ExtensionObject(nodeToDelete));
				}

				// Starts batching at CurrentIndex 0; a failure starting the first batch throws to
				// the caller.
				BeginHistoryUpdateData(result);
				
				return result;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginHistoryDeleteRaw");
				}
			}
		}

		/// <summary>
		/// Finishes processing a HistoryDeleteRaw request.
		/// </summary>
		public List<HistoryDataUpdateResult> EndHistoryDeleteRaw(
			IAsyncResult  result
		)
		{
			// Accepts only a result from BeginHistoryDeleteRaw or the other data update Begins,
			// since all of them create HistoryUpdateDataAsyncResult.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndHistoryDeleteRaw(SessionId={0})", m_sessionId);
			}

			try
			{
				// wait for the results to become available.
				AsyncResultBase.WaitForComplete(result);

				// collect the results.
				HistoryUpdateDataAsyncResult request = (HistoryUpdateDataAsyncResult)result;
				// Per-entry status and per-value operation results, in input order.
				return request.Results;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndHistoryDeleteRaw");
				}
			}
		}

		#endregion

		#region HistoryDeleteAtTime
		/// <summary>
		/// Deletes <see cref="UaClient.HistoryData"/> based on the details provided.
		/// </summary>
		public List<HistoryDataUpdateResult> HistoryDeleteAtTime(
			IList<DeleteAtTimeDetails> nodesToDelete)
		{
			// Blocking delete at specific timestamps using the default request settings.
			IAsyncResult result = BeginHistoryDeleteAtTime(
				nodesToDelete,
				null,
				null,
				null);

			return EndHistoryDeleteAtTime(result);
		}

		/// <summary>
		/// Deletes <see cref="UaClient.HistoryData"/> based on the details provided.
		/// </summary>
		public List<HistoryDataUpdateResult> HistoryDeleteAtTime(
			IList<DeleteAtTimeDetails> nodesToDelete,
			RequestSettings       settings
			)
		{
			// Blocking form with explicit request settings.
			IAsyncResult result = BeginHistoryDeleteAtTime(
				nodesToDelete,
				settings,
				null,
				null);

			return EndHistoryDeleteAtTime(result);
		}

		/// <summary>
		/// Begins an asynchronous HistoryDeleteAtTime.
		/// </summary>
		public IAsyncResult BeginHistoryDeleteAtTime(
			IList<DeleteAtTimeDetails> nodesToDelete,
			RequestSettings       settings,
			AsyncCallback         callback,
			object                userData
		)
		{
			// Same flow as the raw delete, only with DeleteAtTimeDetails as the wrapped payload.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginHistoryDeleteAtTime(Count={0}, SessionId={1})", nodesToDelete.Count, m_sessionId);
			}
			try
			{
				// Check the validity of the session
				CheckSessionState(Session.State.Connected);

				// do some validation.
				if (nodesToDelete == null || nodesToDelete.Count == 0)
				{
					// Null and empty lists are treated the same way.
					throw new ArgumentNullException("nodesToDelete");
				}

				// use default settings,
				settings = ((settings == null)?DefaultRequestSettings:settings);

				// create the async request.
				HistoryUpdateDataAsyncResult result = new HistoryUpdateDataAsyncResult(callback, userData, settings.OperationTimeout);

				// The captured session lets the callback abandon the operation if the session
				// object changes before the response arrives.
				result.Session = m_session;
				result.RequestSettings = settings;
				result.NodesToUpdate = new List<ExtensionObject>();
				result.CurrentNodesToUpdate = new ExtensionObjectCollection();				
				result.Results = new List<HistoryDataUpdateResult>();

				// Each details object becomes one entry of the shared HistoryUpdate request list.
				foreach (DeleteAtTimeDetails nodeToDelete in nodesToDelete)
				{
					result.NodesToUpdate.Add(new ExtensionObject(nodeToDelete));
				}

				// Later batches are started from OnHistoryUpdateDataComplete until every entry has
				// a result.
				BeginHistoryUpdateData(result);
				
				return result;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginHistoryDeleteAtTime");
				}
			}
		}

		/// <summary>
		/// Finishes processing a asynchronous HistoryDeleteAtTime.
		/// </summary>
		public List<HistoryDataUpdateResult> EndHistoryDeleteAtTime(
			IAsyncResult  result
		)
		{
			// Waits for all batches of a HistoryDeleteAtTime started with
			// BeginHistoryDeleteAtTime.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndHistoryDeleteAtTime(SessionId={0})", m_sessionId);
			}

			try
			{
				// wait for the results to become available.
				AsyncResultBase.WaitForComplete(result);

				// collect the results.
				HistoryUpdateDataAsyncResult request = (HistoryUpdateDataAsyncResult)result;
				// One result per input entry, each with its status and any per-timestamp operation
				// results.
				return request.Results;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndHistoryDeleteAtTime");
				}
			}
		}
		#endregion

		#region HistoryReadEvent

		/// <summary>
		/// Reads and EventData
		/// </summary>
        public List<HistoryEventReadResult> HistoryReadEvent(
            IList<HistoryReadValueId>   nodesToRead,
            ReadEventDetails            details)
        {
            // Blocking event history read with default settings and no callback.
            IAsyncResult result = BeginHistoryReadEvent(
                nodesToRead,
                details,
                null,
                null,
                null);

            return EndHistoryReadEvent(result);
        }

        /// <summary>
        /// Reads and EventData
        /// </summary>
        public List<HistoryEventReadResult> HistoryReadEvent(
            IList<HistoryReadValueId>   nodesToRead,
            ReadEventDetails            details,
			RequestSettings       settings
			)
        {
            // Blocking form with explicit request settings.
            IAsyncResult result = BeginHistoryReadEvent(
                nodesToRead,
                details,
                settings,
                null,
                null);

            return EndHistoryReadEvent(result);
        }

        /// <summary>
		/// Begins an asynchronous HistoryReadEvent.
		/// </summary>
        public IAsyncResult BeginHistoryReadEvent(
            IList<HistoryReadValueId>   nodesToRead,
            ReadEventDetails            details,
			AsyncCallback         callback,
			object                userData
		)
        {
            // Convenience overload that passes null settings, which the full overload replaces
            // with DefaultRequestSettings.
            return BeginHistoryReadEvent(nodesToRead, details, null, callback, userData);
        }

        /// <summary>
		/// Begins an asynchronous HistoryReadEvent.
		/// </summary>
        public IAsyncResult BeginHistoryReadEvent(
            IList<HistoryReadValueId>   nodesToRead,
            ReadEventDetails            details,
			RequestSettings       settings,
			AsyncCallback         callback,
			object                userData
		)
		{
			// Begins an event history read; the same details object applies to every node, and the
			// nodes are read in batches.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginHistoryReadEvent(Count={0}, SessionId={1})", nodesToRead.Count, m_sessionId);
			}

			try
			{
				// Check the validity of the session
				CheckSessionState(Session.State.Connected);

				// do some validation.
				if (nodesToRead == null || nodesToRead.Count == 0)
				{
					throw new ArgumentNullException("nodesToRead");
				}

                // do some validation.
                if (details == null)
                {
                    // The details are required because they are wrapped and sent with every batch.
                    throw new ArgumentNullException("details");
                }

				// use default settings,
				settings = ((settings == null)?DefaultRequestSettings:settings);

				// create the async request.
                HistoryReadEventAsyncResult result = new HistoryReadEventAsyncResult(callback, userData, settings.OperationTimeout);

				// Shared state for all batches: session, settings, details, the input list and a
				// reusable batch buffer.
				result.Session                     = m_session;
				result.RequestSettings             = settings;
                result.Details                     = details;
                // Continuation points are never released by this operation, so the server may
                // return them for further reads.
                result.ReleaseContinuationPoints   = false;
				// The caller's list is stored as given rather than copied, so it is read again for
				// every later batch.
				result.NodesToRead                 = nodesToRead;
				result.CurrentNodesToRead          = new HistoryReadValueIdCollection();
				result.Results                     = new List<HistoryEventReadResult>();

                // Starts the first batch; the private overload and its callback chain the rest.
                BeginHistoryReadEvent(result);
				
				return result;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginHistoryReadEvent");
				}
			}
		}

        /// <summary>
		/// Finishes processing a asynchronous HistoryReadEvent.
		/// </summary>
        public List<HistoryEventReadResult> EndHistoryReadEvent(
			IAsyncResult  result
		)
		{
			// Waits for all batches of an event read begun with BeginHistoryReadEvent.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndHistoryReadEvent(SessionId={0})", m_sessionId);
			}

			try
			{
				// wait for the results to become available.
				AsyncResultBase.WaitForComplete(result);

				// collect the results.
                HistoryReadEventAsyncResult request = (HistoryReadEventAsyncResult)result;
				// One HistoryEventReadResult per requested node, in request order.
				return request.Results;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndHistoryReadEvent");
				}
			}
		}

        /// <summary>
        /// Sends the next slice of NodesToRead, limited by MaxOperationsPerRequest where 0 means no
        /// limit, and advances CurrentIndex past the entries sent, as BeginHistoryUpdateData does
        /// for updates.
        /// </summary>
        private void BeginHistoryReadEvent(HistoryReadEventAsyncResult ar)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.BeginHistoryReadEvent(SessionId={0})", m_sessionId);
            }

            try
            {
                // Cleared so each request holds only this batch and results line up with it by
                // index.
                ar.CurrentNodesToRead.Clear();

                for (int ii = ar.CurrentIndex; ii < ar.NodesToRead.Count; ii++)
                {
                    // With 7 nodes and a limit of 3 the reads go out as 0–2, 3–5 and 6.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToRead.Count)
                    {
                        break;
                    }

                    ar.CurrentNodesToRead.Add(ar.NodesToRead[ii]);
                    ar.CurrentIndex++;
                }

                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceClientModuleInfo.IncludeData)
                {
                    // The logged range is recomputed from the advanced index: CurrentIndex 6 with
                    // 3 nodes prints 3 to 5.
                    TraceClientModuleInfo.Data("-- Read event history of {0} nodes [{1} - {2}]", ar.CurrentNodesToRead.Count, ar.CurrentIndex - ar.CurrentNodesToRead.Count, ar.CurrentIndex-1);
                }

                // read the event history.
                ar.Session.BeginHistoryRead(
                    requestHeader,
                    new ExtensionObject(ar.Details),
                    TimestampsToReturn.Both,
                    ar.ReleaseContinuationPoints,
                    ar.CurrentNodesToRead,
					OnHistoryReadEventComplete,
					ar);
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.BeginHistoryReadEvent");
                }
            }
        }

        /// <summary>
        /// Handles one event read response, turning each node's result into a
        /// HistoryEventReadResult, then completes, continues with the next batch, or faults.
        /// </summary>
        private void OnHistoryReadEventComplete(IAsyncResult result)
        {
            if (TraceClientModuleInfo.IncludeProgramFlow)
            {
                TraceClientModuleInfo.ProgramFlow("=> Session.OnHistoryReadEventComplete(SessionId={0})", m_sessionId);
            }

			// The state passed to BeginHistoryRead, holding the operation's progress.
			HistoryReadEventAsyncResult ar = (HistoryReadEventAsyncResult)result.AsyncState;

            try
            {
                HistoryReadResultCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;

                // Completed on the captured session, the one the read was begun on.
                ResponseHeader responseHeader = ar.Session.EndHistoryRead(
                    result,
                    out results,
                    out diagnosticInfos);

                // A session replaced during the read abandons the entire operation with
                // BadOperationAbandoned.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // validates the response.
                ClientBase.ValidateResponse(results, ar.CurrentNodesToRead);
                // Afterwards results[ii] is treated as belonging to CurrentNodesToRead[ii].
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToRead);

                // process the results.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    // check for error.
                    if (StatusCode.IsBad(results[ii].StatusCode))
                    {
                        // A bad status gets its diagnostics and string table text attached using
                        // the batch index ii.
                        results[ii].StatusCode = new StatusCode(results[ii].StatusCode, ii, diagnosticInfos, responseHeader.StringTable);
                    }

                    HistoryEventReadResult historyEventReadResult = new HistoryEventReadResult();
                    historyEventReadResult.StatusCode = results[ii].StatusCode;
                    // The continuation point is passed through to the caller unchanged; nothing
                    // here follows it.
                    historyEventReadResult.ContinuationPoint = results[ii].ContinuationPoint;

                    if (results[ii].HistoryData != null)
                    {
                        // Events are set only when the body is a HistoryEvent; for any other body
                        // type, or no data, Events keeps its default value.
                        HistoryEvent body = results[ii].HistoryData.Body as HistoryEvent;

                        if (body != null)
                        {
                            historyEventReadResult.Events = body.Events;
                        }
                    }
                    
                    // Appending in order keeps Results aligned with the caller's NodesToRead
                    // across batches.
                    ar.Results.Add(historyEventReadResult);
                }
                                
                // checnk if done
                if (ar.Results.Count >= ar.NodesToRead.Count)
                {
                    // All nodes have a result, so the operation is marked complete and no further
                    // batch is sent.
                    ar.OperationCompleted();
                    return;
                }

                // continue past the nodes that have already been processed.
                BeginHistoryReadEvent(ar);
            }
            catch (Exception e)
            {
                // Any exception, including one raised while sending the next batch, faults the
                // operation for the waiting End call.
                ar.Fault(e);
            }
            finally
            {
                if (TraceClientModuleInfo.IncludeProgramFlow)
                {
                    TraceClientModuleInfo.ProgramFlow("<= Session.OnHistoryReadEventComplete");
                }
            }
        }
        #endregion

		#region HistoryUpdateEvent

		/// <summary>
		/// Updates historical events.
		/// </summary>
		public List<HistoryEventUpdateResult> HistoryUpdateEvent(
			IList<UpdateEventDetails>	nodesToUpdate
			)
		{
			// Blocking event history update with default settings.
			IAsyncResult result = BeginHistoryUpdateEvent(
				nodesToUpdate,
				null,
				null,
				null);

			return EndHistoryUpdateEvent(result);
		}

		/// <summary>
		/// Updates historical events.
		/// </summary>
		public List<HistoryEventUpdateResult> HistoryUpdateEvent(
			IList<UpdateEventDetails>	nodesToUpdate,
			RequestSettings       				settings
			)
		{
			// Blocking form with explicit request settings.
			IAsyncResult result = BeginHistoryUpdateEvent(
				nodesToUpdate,
				settings,
				null,
				null);

			return EndHistoryUpdateEvent(result);
		}

		/// <summary>
		/// Begins an asynchronous HistoryUpdateEvent.
		/// </summary>
		public IAsyncResult BeginHistoryUpdateEvent(
			IList<UpdateEventDetails>	    nodesToUpdate,
			RequestSettings       			settings,
			AsyncCallback         			callback,
			object                			userData
		)
		{
			// Begins updating events; like data updates, the details are wrapped as
			// ExtensionObjects, but the results are HistoryEventUpdateResult held in a
			// HistoryUpdateEventAsyncResult.
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginHistoryUpdateEvent(Count={0}, SessionId={1})", nodesToUpdate.Count, m_sessionId);
			}

			try
			{
				// Check the validity of the session
				CheckSessionState(Session.State.Connected);

				// do some validation.
				if (nodesToUpdate == null || nodesToUpdate.Count == 0)
				{
					// Null and empty input are rejected the same way.
					throw new ArgumentNullException("nodesToUpdate");
				}

				// use default settings,
				settings = ((settings == null)?DefaultRequestSettings:settings);

				// create the async request.
                HistoryUpdateEventAsyncResult result = new HistoryUpdateEventAsyncResult(callback, userData, settings.OperationTimeout);

				// Captures the current session and the settings before the first batch.
				result.Session = m_session;
				result.RequestSettings = settings;
				// The caller's details are copied into new wrapper objects, so the caller's list
				// is not read again after this point.
				result.NodesToUpdate = new List<ExtensionObject>();
                result.CurrentNodesToUpdate = new ExtensionObjectCollection();
                result.Results = new List<HistoryEventUpdateResult>();

				foreach (UpdateEventDetails nodeToUpdate in nodesToUpdate)
				{
                    result.NodesToUpdate.Add(new ExtensionObject(nodeToUpdate));
				}

				// Hands the prepared state to the overload that takes the
				// HistoryUpdateEventAsyncResult; the same object is returned for use with the
				// matching End call.
				BeginHistoryUpdateEvent(result);
				
				return result;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginHistoryUpdateEvent");
				}
			}
		}
		#endregion
	}
}
