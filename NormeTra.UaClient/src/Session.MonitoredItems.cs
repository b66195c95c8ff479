/*
 * Splits monitored-item modify, delete and set-monitoring-mode calls on a subscription into
 * batches and sends them asynchronously over the current session object; set-triggering goes out
 * as a single request. Each internal Begin method checks the session state, builds an async result
 * holding every per-item request in input order, and starts the first batch. A private Begin
 * overload then sends the next slice, sized by MaxOperationsPerRequest. The matching completion
 * callback appends that slice's results and calls the private overload again until the results
 * cover every request, then completes the async result. The matching End method waits for
 * completion and, for modify and monitoring mode, copies accepted values back onto the
 * MonitoredItem objects by index.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;

#endregion

namespace NormeTra.UaClient
{
    public partial class Session : IDisposable, IMapperContext
    {
        #region ModifyMonitoredItems Async
        /// <summary>
        /// Builds one MonitoredItemModifyRequest per item, in input order, so that index i in
        /// ModifyRequests, MonitoredItems and the accumulated Results all refer to the same item.
        /// The first batch is sent before the async result is returned, and callback and userData
        /// are handed to that result for signalling when every batch has finished.
        /// </summary>
        internal IAsyncResult BeginModifyMonitoredItems(
            Subscription subscription,
            IList<MonitoredItem> monitoredItems,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginModifyMonitoredItems(Count={0}, SessionId={1})", monitoredItems.Count, m_sessionId);
            }

            try
            {
                // Runs before any request is built or sent, so no async result exists yet if the
                // session is not in the Connected state.
                CheckSessionState(State.Connected);

                // This header is used here only to read TimeoutHint for the async result's
                // timeout; each batch later gets its own header from the private Begin overload.
                RequestHeader requestHeader = GetRequestHeader(settings);
                ModifyMonitoredItemsAsyncResult ar = new ModifyMonitoredItemsAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
                ar.Session                      = m_session;
                // A null settings argument falls back to DefaultRequestSettings, which then
                // supplies MaxOperationsPerRequest for every batch of this call.
                ar.RequestSettings              = (settings != null) ? settings : DefaultRequestSettings;
                ar.Subscription                 = subscription;
                ar.MonitoredItems               = monitoredItems;
                ar.TimestampsToReturn           = timestampsToReturn;
                // ModifyRequests holds the full set of requests, CurrentModifyRequests is one
                // buffer reused for each batch, and Results grows across batches until it matches
                // ModifyRequests in count.
                ar.ModifyRequests               = new List<MonitoredItemModifyRequest>();
                ar.CurrentModifyRequests        = new MonitoredItemModifyRequestCollection();
                ar.Results                      = new List<MonitoredItemModifyResult>();

                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    MonitoredItemModifyRequest modifyRequest = new MonitoredItemModifyRequest();
                    // The server handle selects which item the server changes; the requested
                    // parameters come from the item's desired settings, not from its Current
                    // values.
                    modifyRequest.MonitoredItemId            = monitoredItem.ServerHandle;
                    modifyRequest.RequestedParameters        = new MonitoringParameters();
                    modifyRequest.RequestedParameters.ClientHandle      = monitoredItem.ClientHandle;
                    modifyRequest.RequestedParameters.DiscardOldest     = monitoredItem.DiscardOldest;
                    modifyRequest.RequestedParameters.QueueSize         = monitoredItem.QueueSize;
                    modifyRequest.RequestedParameters.SamplingInterval  = monitoredItem.SamplingInterval;

                    DataMonitoredItem dataItem = monitoredItem as DataMonitoredItem;
                    if (dataItem != null)
                    {
                        // A DataChangeFilter is sent only when the item asks for a deadband or a
                        // trigger other than StatusValue; with DeadbandType None and trigger
                        // StatusValue the Filter stays unset.
                        if (dataItem.DeadbandType != DeadbandType.None || dataItem.DataChangeTrigger != DataChangeTrigger.StatusValue)
                        {
                            DataChangeFilter filter = new DataChangeFilter();
                            filter.DeadbandType = (uint)dataItem.DeadbandType;
                            filter.DeadbandValue = dataItem.Deadband;
                            filter.Trigger = dataItem.DataChangeTrigger;

                            modifyRequest.RequestedParameters.Filter = new ExtensionObject(filter);
                        }
                    }

                    // An event item always gets an EventFilter rebuilt from its own select and
                    // where clauses, so the filter sent matches the item's current Filter
                    // contents.
                    EventMonitoredItem eventItem = monitoredItem as EventMonitoredItem;
                    if (eventItem != null)
                    {
                        EventFilter filter = new EventFilter();
                        filter.SelectClauses.AddRange(eventItem.Filter.SelectClauses);
                        filter.WhereClause.Elements.AddRange(eventItem.Filter.WhereClauses);
                        modifyRequest.RequestedParameters.Filter = new ExtensionObject(filter);
                    }

                    ar.ModifyRequests.Add(modifyRequest);
                }

                // Starts the first batch; later batches are chained from
                // OnModifyMonitoredItemsComplete, so this method returns while requests may still
                // be outstanding.
                BeginModifyMonitoredItems(ar);

                return ar;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginModifyMonitoredItems");
                }
            }
        }

        /// <summary>
        /// Blocks until the batches have finished and returns one status per result received.
        /// Because batches go out and are appended in order, Results[i] belongs to
        /// MonitoredItems[i].
        /// </summary>
        internal List<StatusCode> EndModifyMonitoredItems(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndModifyMonitoredItems(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                ModifyMonitoredItemsAsyncResult ar = (ModifyMonitoredItemsAsyncResult)result;

                List<StatusCode> errors = new List<StatusCode>();
                for (int ii = 0; ii < ar.Results.Count; ii++)
                {
                    MonitoredItem monitoredItem = ar.MonitoredItems[ii];

                    // Only a good result updates the Current values: sampling interval and queue
                    // size take the server's revised values, while discard-oldest and the deadband
                    // and trigger settings are copied from the item's requested values.
                    if (StatusCode.IsGood(ar.Results[ii].StatusCode))
                    {
                        monitoredItem.CurrentSamplingInterval = ar.Results[ii].RevisedSamplingInterval;
                        monitoredItem.CurrentQueueSize = ar.Results[ii].RevisedQueueSize;
                        monitoredItem.CurrentDiscardOldest = monitoredItem.DiscardOldest;

                        DataMonitoredItem dataItem = monitoredItem as DataMonitoredItem;
                        if (dataItem != null)
                        {
                            dataItem.CurrentDeadbandType = dataItem.DeadbandType;
                            dataItem.CurrentDeadband = dataItem.Deadband;
                            dataItem.CurrentDataChangeTrigger = dataItem.DataChangeTrigger;
                        }
                    }

                    // LastError, LastFilterError and the returned list are set for every result,
                    // good or bad, overwriting what an earlier call left on the item.
                    monitoredItem.LastError = ar.Results[ii].StatusCode;
                    monitoredItem.LastFilterError = ExtensionObject.GetObject<MonitoringFilterResult>(ar.Results[ii].FilterResult);
                    errors.Add(ar.Results[ii].StatusCode);
                }

                return errors;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndModifyMonitoredItems");
                }
            }
        }

        /// <summary>
        /// Sends the next slice of ModifyRequests starting at CurrentIndex. With 250 requests and
        /// MaxOperationsPerRequest 100, successive calls send [0-99], [100-199] and [200-249]; a
        /// limit of 0 sends all 250 in one request.
        /// </summary>
        private void BeginModifyMonitoredItems(ModifyMonitoredItemsAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginModifyMonitoredItems(SessionId={0})", m_sessionId);
            }

            try
            {
                // The buffer is reused for every batch; a new batch is only built from the
                // completion callback, after the previous request on it has returned.
                ar.CurrentModifyRequests.Clear();

                // CurrentIndex is advanced alongside ii, so the next call resumes right after the
                // last request queued here.
                int ii = ar.CurrentIndex;
                for (; ii < ar.ModifyRequests.Count; ii++)
                {
                    // The limit is checked before adding, so a batch holds at most
                    // MaxOperationsPerRequest entries.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentModifyRequests.Count)
                    {
                        break;
                    }

                    ar.CurrentModifyRequests.Add(ar.ModifyRequests[ii]);
                    ar.CurrentIndex++;
                }

                // Each batch gets a new request header built from the stored settings.
                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    // The traced range is derived from the advanced index; with CurrentIndex 200
                    // and 100 queued requests it reads [100 - 199].
                    TraceBase<TraceClientModuleInfo>.Data("-- Modify {0} monitored items [{1} - {2}]", ar.CurrentModifyRequests.Count, ar.CurrentIndex - ar.CurrentModifyRequests.Count, ar.CurrentIndex - 1);
                }

                ar.Session.BeginModifyMonitoredItems(
                    requestHeader,
                    ar.Subscription.SubscriptionId,
                    ar.TimestampsToReturn,
                    ar.CurrentModifyRequests,
                    OnModifyMonitoredItemsComplete,
                    ar);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginModifyMonitoredItems");
                }
            }
        }

        /// <summary>
        /// Runs when the server answers one batch; AsyncState is the async result passed as state
        /// in the private Begin overload, which carries all progress between batches.
        /// </summary>
        private void OnModifyMonitoredItemsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnModifyMonitoredItemsComplete(SessionId={0})", m_sessionId);
            }

            ModifyMonitoredItemsAsyncResult ar = (ModifyMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                MonitoredItemModifyResultCollection results;
                DiagnosticInfoCollection diagnosticInfos;

                ResponseHeader responseHeader = ar.Session.EndModifyMonitoredItems(
                    result,
                    out results,
                    out diagnosticInfos);

                // If m_session now refers to a different object than the one this batch was sent
                // on, the results are dropped and the whole operation is faulted with
                // BadOperationAbandoned instead of sending further batches.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // The index ii counts within this batch, matching the positions of this response's
                // diagnosticInfos, so non-Good codes are rebuilt with diagnostics and the string
                // table using that local index.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    ar.Results.Add(results[ii]);

                    if (results[ii].StatusCode != StatusCodes.Good)
                    {
                        results[ii].StatusCode = new StatusCode(
                            results[ii].StatusCode,
                            ii,
                            diagnosticInfos,
                            responseHeader.StringTable);

                        // ar.Results.Count - 1 is the position of this result across all batches,
                        // which maps back to the monitored item; in the second batch of 100, ii =
                        // 5 gives index 105.
                        UpdateFilterResult(ar.MonitoredItems[ar.Results.Count - 1], results[ii].FilterResult, diagnosticInfos, responseHeader.StringTable);
                    }
                }

                // Once results cover every request the operation completes; otherwise the next
                // batch is sent from this callback.
                if (ar.Results.Count >= ar.ModifyRequests.Count)
                {
                    ar.OperationCompleted();
                    return;
                }

                BeginModifyMonitoredItems(ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnModifyMonitoredItemsComplete");
                }
            }
        }
        #endregion

        #region DeleteMonitoredItems Async
        /// <summary>
        /// Only each item's server handle is needed, collected in input order so Results[i]
        /// corresponds to MonitoredItems[i].
        /// </summary>
        internal IAsyncResult BeginDeleteMonitoredItems(
            Subscription subscription,
            IList<MonitoredItem> monitoredItems,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginDeleteMonitoredItems(Count={0}, SessionId={1})", monitoredItems.Count, m_sessionId);
            }

            try
            {
                // Runs before any request is built or sent, as in the modify path.
                CheckSessionState(State.Connected);

                RequestHeader requestHeader = GetRequestHeader(settings);
                // TimeoutHint from this header sets the async result's timeout; batches build
                // their own headers.
                DeleteMonitoredItemsAsyncResult ar = new DeleteMonitoredItemsAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
                ar.Session              = m_session;
                // Null settings fall back to DefaultRequestSettings, whose MaxOperationsPerRequest
                // sizes each delete batch.
                ar.RequestSettings      = (settings != null) ? settings : DefaultRequestSettings;
                ar.Subscription         = subscription;
                ar.MonitoredItems       = monitoredItems;
                ar.DeleteRequests       = new List<uint>();
                ar.CurrentDeleteRequests = new UInt32Collection();
                ar.Results              = new List<StatusCode>();

                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    ar.DeleteRequests.Add(monitoredItem.ServerHandle);
                }

                BeginDeleteMonitoredItems(ar);

                return ar;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginDeleteMonitoredItems");
                }
            }
        }

        /// <summary>
        /// Waits for completion and returns the collected status list as is; unlike modify, no
        /// state on the MonitoredItem objects is changed here.
        /// </summary>
        internal List<StatusCode> EndDeleteMonitoredItems(
            IAsyncResult result
            )
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndDeleteMonitoredItems(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                DeleteMonitoredItemsAsyncResult ar = (DeleteMonitoredItemsAsyncResult)result;

                return ar.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndDeleteMonitoredItems");
                }
            }
        }

        /// <summary>
        /// Same slicing as the modify path: requests from CurrentIndex up to
        /// MaxOperationsPerRequest of them, or all remaining when the limit is 0.
        /// </summary>
        private void BeginDeleteMonitoredItems(DeleteMonitoredItemsAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginDeleteMonitoredItems(SessionId={0})", m_sessionId);
            }

            try
            {
                // Reused per batch; cleared only once the previous batch's response has been
                // handled.
                ar.CurrentDeleteRequests.Clear();

                int ii = ar.CurrentIndex;
                for (; ii < ar.DeleteRequests.Count; ii++)
                {
                    // The limit is checked before adding, capping each batch at
                    // MaxOperationsPerRequest entries.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentDeleteRequests.Count)
                    {
                        break;
                    }

                    ar.CurrentDeleteRequests.Add(ar.DeleteRequests[ii]);
                    ar.CurrentIndex++;
                }

                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    // The range shows overall indices, e.g. CurrentIndex 100 with 100 queued
                    // requests reads [0 - 99].
                    TraceBase<TraceClientModuleInfo>.Data("-- Delete {0} monitored items [{1} - {2}]", ar.CurrentDeleteRequests.Count, ar.CurrentIndex - ar.CurrentDeleteRequests.Count, ar.CurrentIndex - 1);
                }

                ar.Session.BeginDeleteMonitoredItems(
                    requestHeader,
                    ar.Subscription.SubscriptionId,
                    ar.CurrentDeleteRequests,
                    OnDeleteMonitoredItemsComplete,
                    ar);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginDeleteMonitoredItems");
                }
            }
        }

        /// <summary>
        /// Handles one delete batch response and either completes the operation or sends the next
        /// batch.
        /// </summary>
        private void OnDeleteMonitoredItemsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnDeleteMonitoredItemsComplete(SessionId={0})", m_sessionId);
            }

            DeleteMonitoredItemsAsyncResult ar = (DeleteMonitoredItemsAsyncResult)result.AsyncState;

            try
            {
                StatusCodeCollection results;
                DiagnosticInfoCollection diagnosticInfos;

                ResponseHeader responseHeader = ar.Session.EndDeleteMonitoredItems(
                    result,
                    out results,
                    out diagnosticInfos);

                // A changed m_session means this response belongs to a session object no longer in
                // use, so the operation is abandoned.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                for (int ii = 0; ii < results.Count; ii++)
                {
                    // Non-Good codes are rebuilt with diagnostics looked up by the batch-local
                    // index ii before being appended, so the stored status carries that detail.
                    if (results[ii] != StatusCodes.Good)
                    {
                        results[ii] = new StatusCode(
                            results[ii],
                            ii,
                            diagnosticInfos,
                            responseHeader.StringTable);
                    }

                    ar.Results.Add(results[ii]);
                }

                // Completes when results cover every delete request; otherwise continues with the
                // next slice.
                if (ar.Results.Count >= ar.DeleteRequests.Count)
                {
                    ar.OperationCompleted();
                    return;
                }

                BeginDeleteMonitoredItems(ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnDeleteMonitoredItemsComplete");
                }
            }
        }
        #endregion

        #region SetMonitoringMode Async
        /// <summary>
        /// The single MonitoringMode value applies to every listed item; the server handles are
        /// gathered in input order so results line up with MonitoredItems.
        /// </summary>
        internal IAsyncResult BeginSetMonitoringMode(
            Subscription subscription,
            MonitoringMode monitoringMode,
            IList<MonitoredItem> monitoredItems,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginSetMonitoringMode(SessionId={0})", m_sessionId);
            }

            try
            {
                // Runs before any request is built or sent.
                CheckSessionState(State.Connected);

                RequestHeader requestHeader = GetRequestHeader(settings);
                SetMonitoringModeAsyncResult ar = new SetMonitoringModeAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
                ar.Session              = m_session;
                // Null settings fall back to DefaultRequestSettings for batching and headers.
                ar.RequestSettings      = (settings != null) ? settings : DefaultRequestSettings;
                ar.Subscription         = subscription;
                ar.MonitoredItems       = monitoredItems;
                ar.MonitoringMode       = monitoringMode;
                ar.ModifyRequests       = new List<uint>();
                ar.CurrentModifyRequests = new UInt32Collection();
                ar.Results              = new List<StatusCode>();

                foreach (MonitoredItem monitoredItem in monitoredItems)
                {
                    ar.ModifyRequests.Add(monitoredItem.ServerHandle);
                }

                BeginSetMonitoringMode(ar);

                return ar;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginSetMonitoringMode");
                }
            }
        }

        /// <summary>
        /// After waiting, sets CurrentMonitoringMode only on items whose result is good, and
        /// returns every status in item order.
        /// </summary>
        internal List<StatusCode> EndSetMonitoringMode(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndSetMonitoringMode(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                SetMonitoringModeAsyncResult ar = (SetMonitoringModeAsyncResult)result;

                List<StatusCode> errors = new List<StatusCode>();

                for (int ii = 0; ii < ar.Results.Count; ii++)
                {
                    MonitoredItem monitoredItem = ar.MonitoredItems[ii];

                    if (StatusCode.IsGood(ar.Results[ii]))
                    {
                        monitoredItem.CurrentMonitoringMode = ar.MonitoringMode;
                    }

                    errors.Add(ar.Results[ii]);
                }

                return errors;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndSetMonitoringMode");
                }
            }
        }

        /// <summary>
        /// Sends the next slice of handles with the stored MonitoringMode, using the same
        /// MaxOperationsPerRequest batching as delete.
        /// </summary>
        private void BeginSetMonitoringMode(SetMonitoringModeAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginSetMonitoringMode(SessionId={0})", m_sessionId);
            }

            try
            {
                // Reused per batch and cleared only after the previous response has been handled.
                ar.CurrentModifyRequests.Clear();

                int ii = ar.CurrentIndex;
                for (; ii < ar.ModifyRequests.Count; ii++)
                {
                    // Checked before adding, so each batch holds at most MaxOperationsPerRequest
                    // handles, or all remaining when the limit is 0.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentModifyRequests.Count)
                    {
                        break;
                    }

                    ar.CurrentModifyRequests.Add(ar.ModifyRequests[ii]);
                    ar.CurrentIndex++;
                }

                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBase<TraceClientModuleInfo>.Data("-- Set MonitoringMode of {0} monitored items [{1} - {2}]", ar.CurrentModifyRequests.Count, ar.CurrentIndex - ar.CurrentModifyRequests.Count, ar.CurrentIndex - 1);
                }
                
                ar.Session.BeginSetMonitoringMode(
                    requestHeader,
                    ar.Subscription.SubscriptionId,
                    ar.MonitoringMode,
                    ar.CurrentModifyRequests,
                    OnSetMonitoringModeComplete,
                    ar);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginSetMonitoringMode");
                }
            }
        }

        /// <summary>
        /// Handles one set-monitoring-mode batch response and either completes the operation or
        /// sends the next slice.
        /// </summary>
        private void OnSetMonitoringModeComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnSetMonitoringModeComplete(SessionId={0})", m_sessionId);
            }

            SetMonitoringModeAsyncResult ar = (SetMonitoringModeAsyncResult)result.AsyncState;

            try
            {
                StatusCodeCollection results;
                DiagnosticInfoCollection diagnosticInfos;

                ResponseHeader responseHeader = ar.Session.EndSetMonitoringMode(
                    result,
                    out results,
                    out diagnosticInfos);

                // A replaced m_session abandons the operation rather than applying results from a
                // different session object.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                for (int ii = 0; ii < results.Count; ii++)
                {
                    // Diagnostics are looked up by ii, the position within this batch's response.
                    if (results[ii] != StatusCodes.Good)
                    {
                        results[ii] = new StatusCode(
                            results[ii],
                            ii,
                            diagnosticInfos,
                            responseHeader.StringTable);
                    }

                    ar.Results.Add(results[ii]);
                }

                // Completes once results cover every handle; otherwise sends the next batch.
                if (ar.Results.Count >= ar.ModifyRequests.Count)
                {
                    ar.OperationCompleted();
                    return;
                }

                BeginSetMonitoringMode(ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnSetMonitoringModeComplete");
                }
            }
        }
        #endregion

        #region SetTriggering Async
        /// <summary>
        /// Links one triggering item to items to add and remove as triggered links. Null lists
        /// count as empty, while triggeringItem is dereferenced for its server handle. Unlike the
        /// other operations the request is never split, whatever MaxOperationsPerRequest says, and
        /// completion is handled by OnSetTriggeringComplete.
        /// </summary>
        internal IAsyncResult BeginSetTriggering(
            Subscription subscription,
            MonitoredItem triggeringItem,
            IList<MonitoredItem> linksToAdd,
            IList<MonitoredItem> linksToRemove,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginSetTriggering(SessionId={0})", m_sessionId);
            }

            try
            {
                // Checked before the async result is created or anything is sent.
                CheckSessionState(State.Connected);

                RequestHeader requestHeader = GetRequestHeader(settings);
                SetTriggeringAsyncResult ar = new SetTriggeringAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
                ar.Session                  = m_session;
                ar.RequestSettings          = (settings != null) ? settings : DefaultRequestSettings;
                ar.Subscription             = subscription;
                ar.AddRequests              = new UInt32Collection();
                ar.RemoveRequests           = new UInt32Collection();
                // The result object and both of its lists exist from the start, so the result
                // returned by EndSetTriggering is never null.
                ar.Result                   = new SetTriggeringResult();
                ar.Result.AddResults        = new List<StatusCode>();
                ar.Result.RemoveResults     = new List<StatusCode>();

                if (linksToAdd != null)
                {
                    foreach (MonitoredItem monitoredItem in linksToAdd)
                    {
                        ar.AddRequests.Add(monitoredItem.ServerHandle);
                    }
                }

                if (linksToRemove != null)
                {
                    foreach (MonitoredItem monitoredItem in linksToRemove)
                    {
                        ar.RemoveRequests.Add(monitoredItem.ServerHandle);
                    }
                }

                // Note: Sends as one request
                ar.Session.BeginSetTriggering(
                    requestHeader,
                    ar.Subscription.SubscriptionId,
                    triggeringItem.ServerHandle,
                    ar.AddRequests,
                    ar.RemoveRequests,
                    OnSetTriggeringComplete,
                    ar);

                return ar;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginSetTriggering");
                }
            }
        }

        /// <summary>
        /// Waits for completion and returns the SetTriggeringResult created in BeginSetTriggering,
        /// holding whatever the completion path stored in its add and remove lists.
        /// </summary>
        internal SetTriggeringResult EndSetTriggering(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndSetTriggering(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                SetTriggeringAsyncResult ar = (SetTriggeringAsyncResult)result;

                return ar.Result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndSetTriggering");
                }
            }
        }
        #endregion
    }
}
