using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    /// <summary>
    /// Session Object Class
    /// </summary>
    /// <exclude/>
    public partial class Session : IDisposable, IMapperContext
    {
        #region History ServiceSet
        /// <summary>
        /// Completes an asynchronous request to read the raw history.
        /// </summary>
        /// <param name="result">The result of the read operation.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> EndHistoryReadRaw(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndHistoryReadRaw(SessionId={0})", m_sessionId);
            }

            try
            {
                // This blocks until every batch has finished or the operation has faulted or timed
                // out, so the synchronous wrappers become full round trips.
                AsyncResultBase.WaitForComplete(result);
                var readResult = (HistoryReadDataAsyncResult)result;
                 
                // The list holds one entry per requested node, in request order, and may hold
                // continuation points that the caller must follow or release.
                return readResult.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndHistoryReadRaw");
                }
            }
        }
        
        /// <summary>
        /// Sends the next batch of the pending history read, taking nodes from CurrentIndex onward
        /// up to the per-request operation limit. It is called once to start and again from the
        /// completion callback until every node has been sent.
        /// </summary>
        private void BeginHistoryReadData(HistoryReadDataAsyncResult ar)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginHistoryReadData(SessionId={0})", m_sessionId);
            }

            try
            {
                // The batch collection is reused for every round trip and must be emptied first,
                // or nodes from the previous batch would be sent again.
                ar.CurrentNodesToRead.Clear();

                // limit the number of operations to the setting.
                for (int ii = ar.CurrentIndex; ii < ar.NodesToRead.Count; ii++)
                {
                    // A MaxOperationsPerRequest of zero means no limit, so the whole remaining
                    // list goes in one request. With a limit of 100 and 250 nodes, the batches
                    // cover nodes 0-99, 100-199 and 200-249.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToRead.Count)
                    {
                        break;
                    }

                    ar.CurrentNodesToRead.Add(ar.NodesToRead[ii]);
                    // CurrentIndex advances only for nodes actually added, so the next batch
                    // starts exactly at the first node that was not sent.
                    ar.CurrentIndex++;
                } 

                // initialize the request header.
                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                // send the request.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    // The range is rebuilt from the advanced index. After the second batch of 100,
                    // CurrentIndex is 200, so the trace shows nodes [100 - 199].
                    TraceBase<TraceClientModuleInfo>.Data("-- Read data history of {0} nodes [{1} - {2}]", ar.CurrentNodesToRead.Count, ar.CurrentIndex - ar.CurrentNodesToRead.Count, ar.CurrentIndex - 1);
                }

                // The same details, timestamp choice and release flag are sent with every batch,
                // so all nodes of one call are read with identical parameters.
                ar.Session.BeginHistoryRead(
                    requestHeader,
                    new ExtensionObject(ar.Details),
                    ar.TimestampsToReturn,
                    ar.ReleaseContinuationPoints,
                    ar.CurrentNodesToRead,
                    OnHistoryReadDataComplete,
                    ar);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginHistoryReadData");
                }
            }
        }

        /// <summary>
        /// Handles one batch reply: ends the service call, converts each per-node result, then
        /// either starts the next batch or completes the operation.
        /// </summary>
        private void OnHistoryReadDataComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnHistoryReadDataComplete(SessionId={0})", m_sessionId);
            }

            // The operation object travels as the async state, which lets every batch of the same
            // request share its index, settings and result list.
            var ar = (HistoryReadDataAsyncResult)result.AsyncState;

            try
            {
                // check that the session is still valid.
                HistoryReadResultCollection historyReadResults;
                DiagnosticInfoCollection diagnosticInfos;
                ResponseHeader responseHeader = ar.Session.EndHistoryRead(result, out historyReadResults, out diagnosticInfos);

                // The response is ended before this check so the pending call on the old channel
                // completes, but its results are discarded when the session was replaced in the
                // meantime, because they belong to a different connection.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }
                
                // Both checks compare the reply against the nodes of this batch only, not the full
                // list, because each response answers just the nodes sent in it.
                ClientBase.ValidateResponse(historyReadResults, ar.CurrentNodesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToRead);

                // process the results.
                for (int ii = 0; ii < historyReadResults.Count; ii++)
                {
                    // add context to diagnostic info.
                    if (StatusCode.IsBad(historyReadResults[ii].StatusCode))
                    {
                        // Bad codes are rebuilt with the diagnostic info and string table of this
                        // response, so the caller gets the server's detail text alongside the
                        // code.
                        historyReadResults[ii].StatusCode = new StatusCode(
                            historyReadResults[ii].StatusCode,
                            ii,
                            diagnosticInfos,
                            responseHeader.StringTable);
                    }

                    // One result is added per node even when the node failed or returned no data,
                    // which keeps results in the same order and count as the nodes that were
                    // requested.
                    HistoryDataReadResult historyDataReadResult = new HistoryDataReadResult()
                    {
                        StatusCode = historyReadResults[ii].StatusCode,
                        ContinuationPoint = historyReadResults[ii].ContinuationPoint
                    };

                    ar.Results.Add(historyDataReadResult);

                    // extract historydata from ExtensionObject
                    if (historyReadResults[ii].HistoryData != null)
                    {
                        // The body is tried as both types independently. Plain history data fills
                        // only DataValues, while modified history data may also carry
                        // ModificationInfos.
                        HistoryData historyData = historyReadResults[ii].HistoryData.Body as HistoryData;

                        if (historyData != null)
                        {
                            historyDataReadResult.DataValues = historyData.DataValues;
                        }

                        HistoryModifiedData historyModifiedData = historyReadResults[ii].HistoryData.Body as HistoryModifiedData;

                        if (historyModifiedData != null)
                        {
                            historyDataReadResult.ModificationInfo = historyModifiedData.ModificationInfos;
                        }
                    }
                }

                // continue reading results.
                if (ar.Results.Count < ar.NodesToRead.Count)
                {
                    // The return skips OperationCompleted, so the caller's End method keeps
                    // waiting until the last batch has been processed.
                    BeginHistoryReadData(ar);
                    return;
                }

                // report completion.
                ar.OperationCompleted();
            }
            catch (Exception e)
            {
                // Any exception raised while ending or processing the response faults the whole
                // operation, so results already gathered from earlier batches are not returned.
                ar.Fault(e);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnHistoryReadDataComplete");
                }
            }
        }

        /// <summary>
        /// Reads the history contained in the MODIFIED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> HistoryReadModified(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details)
        {
            // Passing Neither here means source timestamps are requested, since Neither is
            // replaced by Source when the operation is created.
            IAsyncResult result = BeginHistoryReadModified(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                null,
                null);

            // End blocks, so this overload waits until every batch of the read has completed.
            return EndHistoryReadModified(result);
        }

        /// <summary>
        /// Reads the history contained in the MODIFIED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="timestampsToReturn">Specifies which timestamps to return.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> HistoryReadModified(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings)
        {
            IAsyncResult result = BeginHistoryReadModified(
                nodesToRead,
                details,
                timestampsToReturn,
                settings,
                null,
                null);

            return EndHistoryReadModified(result);
        }

        /// <summary>
        /// Begins an asynchronous operation to read the history contained in the MODIFIED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginHistoryReadModified(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details,
            AsyncCallback callback,
            object userData)
        {
            return BeginHistoryReadModified(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// Begins an asynchronous operation to read the history contained in the MODIFIED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="timestampsToReturn">Specifies which timestamps to return.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginHistoryReadModified(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginHistoryReadModified(Count={0}, SessionId={1})", nodesToRead.Count, m_sessionId);
            }

            try
            {
                // The session must be connected before any request is built, otherwise no batch
                // could be sent.
                CheckSessionState(Session.State.Connected);

                // validate the parameters
                if (nodesToRead == null || nodesToRead.Count == 0)
                {
                    throw new ArgumentNullException("nodesToRead");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                // get the settings to use.
                settings = (settings == null) ? DefaultRequestSettings : settings;

                // create the asynchronous operation.
                var result = new HistoryReadDataAsyncResult(
                    callback,
                    userData,
                    settings.OperationTimeout)
                {
                    Session = m_session,
                    RequestSettings = settings,
                    Details = details,
                    TimestampsToReturn = (timestampsToReturn == TimestampsToReturn.Neither) ? TimestampsToReturn.Source : timestampsToReturn,
                    ReleaseContinuationPoints = false,
                    NodesToRead = nodesToRead,
                    CurrentNodesToRead = new HistoryReadValueIdCollection(),
                    Results = new List<HistoryDataReadResult>(),
                };

                // The first batch is sent before the caller gets the result object, and later
                // batches run in completion callbacks.
                BeginHistoryReadData(result);
                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginHistoryReadModified");
                }
            }
        }

        /// <summary>
        /// Completes an asynchronous request to read the history contained in the MODIFIED part of the historian.
        /// </summary>
        /// <param name="result">The result of the read operation.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> EndHistoryReadModified(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndHistoryReadModified(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                var readResult = (HistoryReadDataAsyncResult)result;

                return readResult.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndHistoryReadModified");
                }
            }
        }

        /// <summary>
        /// Reads the history contained in the PROCESSED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> HistoryReadProcessed(
            IList<HistoryReadValueId> nodesToRead,
            ReadProcessedDetails details)
        {
            IAsyncResult result = BeginHistoryReadProcessed(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                null,
                null);

            return EndHistoryReadProcessed(result);
        }

        /// <summary>
        /// Reads the history contained in the PROCESSED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="timestampsToReturn">Specifies which timestamps to return.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> HistoryReadProcessed(
            IList<HistoryReadValueId> nodesToRead,
            ReadProcessedDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings)
        {
            IAsyncResult result = BeginHistoryReadProcessed(
                nodesToRead,
                details,
                timestampsToReturn,
                settings,
                null,
                null);

            return EndHistoryReadProcessed(result);
        }

        /// <summary>
        /// Begins an asynchronous operation to read the history contained in the PROCESSED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginHistoryReadProcessed(
            IList<HistoryReadValueId> nodesToRead,
            ReadProcessedDetails details,
            AsyncCallback callback,
            object userData)
        {
            return BeginHistoryReadProcessed(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// Begins an asynchronous operation to read the history contained in the PROCESSED part of the historian.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="timestampsToReturn">Specifies which timestamps to return.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginHistoryReadProcessed(
            IList<HistoryReadValueId> nodesToRead,
            ReadProcessedDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginHistoryReadProcessed(Count={0}, SessionId={1})", nodesToRead.Count, m_sessionId);
            }

            try
            {
                CheckSessionState(Session.State.Connected);

                // validate the parameters
                if (nodesToRead == null || nodesToRead.Count == 0)
                {
                    throw new ArgumentNullException("nodesToRead");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                // get the settings to use.
                settings = (settings == null) ? DefaultRequestSettings : settings;

                // create the asynchronous operation.
                var result = new HistoryReadDataAsyncResult(
                    callback,
                    userData,
                    settings.OperationTimeout)
                {
                    Session = m_session,
                    RequestSettings = settings,
                    Details = details,
                    TimestampsToReturn = (timestampsToReturn == TimestampsToReturn.Neither) ? TimestampsToReturn.Source : timestampsToReturn,
                    ReleaseContinuationPoints = false,
                    NodesToRead = nodesToRead,
                    CurrentNodesToRead = new HistoryReadValueIdCollection(),
                    Results = new List<HistoryDataReadResult>(),
                };
                
                // Processed reads share the batching and result conversion of the raw and modified
                // reads.
                BeginHistoryReadData(result);
                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginHistoryReadProcessed");
                }
            }
        }

        /// <summary>
        /// Completes an asynchronous request to read the history contained in the PROCESSED part of the historian.
        /// </summary>
        /// <param name="result">The result of the read operation.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> EndHistoryReadProcessed(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndHistoryReadProcessed(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                var readResult = (HistoryReadDataAsyncResult)result;

                return readResult.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndHistoryReadProcessed");
                }
            }
        }

        /// <summary>
        /// Reads the history at the specified times.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> HistoryReadAtTime(
            IList<HistoryReadValueId> nodesToRead,
            ReadAtTimeDetails details)
        {
            IAsyncResult result = BeginHistoryReadAtTime(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                null,
                null);

            return EndHistoryReadAtTime(result);
        }

        /// <summary>
        /// Reads the history at the specified times.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="timestampsToReturn">Specifies which timestamps to return.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> HistoryReadAtTime(
            IList<HistoryReadValueId> nodesToRead,
            ReadAtTimeDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings)
        {
            IAsyncResult result = BeginHistoryReadAtTime(
                nodesToRead,
                details,
                timestampsToReturn,
                settings,
                null,
                null);

            return EndHistoryReadAtTime(result);
        }

        /// <summary>
        /// Begins an asynchronous operation to read the history contained at the specified times.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginHistoryReadAtTime(
            IList<HistoryReadValueId> nodesToRead,
            ReadAtTimeDetails details,
            AsyncCallback callback,
            object userData)
        {
            return BeginHistoryReadAtTime(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// Begins an asynchronous operation to read the history contained at the specified times.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="timestampsToReturn">Specifies which timestamps to return.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginHistoryReadAtTime(
            IList<HistoryReadValueId> nodesToRead,
            ReadAtTimeDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginHistoryReadAtTime(Count={0}, SessionId={1})", nodesToRead.Count, m_sessionId);
            }

            try
            {
                CheckSessionState(Session.State.Connected);

                // validate the parameters
                if (nodesToRead == null || nodesToRead.Count == 0)
                {
                    throw new ArgumentNullException("nodesToRead");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                // get the settings to use.
                settings = (settings == null) ? DefaultRequestSettings : settings;

                // create the asynchronous operation.
                var result = new HistoryReadDataAsyncResult(
                    callback,
                    userData,
                    settings.OperationTimeout)
                {
                    Session = m_session,
                    RequestSettings = settings,
                    Details = details,
                    TimestampsToReturn = (timestampsToReturn == TimestampsToReturn.Neither) ? TimestampsToReturn.Source : timestampsToReturn,
                    ReleaseContinuationPoints = false,
                    NodesToRead = nodesToRead,
                    CurrentNodesToRead = new HistoryReadValueIdCollection(),
                    Results = new List<HistoryDataReadResult>()
                };
                
                // At-time reads use the same batched path, with one result per requested node.
                BeginHistoryReadData(result);
                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginHistoryReadAtTime");
                }
            }
        }

        /// <summary>
        /// Completes an asynchronous request to read the history contained at the specified times.
        /// </summary>
        /// <param name="result">The result of the read operation.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> EndHistoryReadAtTime(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndHistoryReadAtTime(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);
                var readResult = (HistoryReadDataAsyncResult)result;

                return readResult.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndHistoryReadAtTime");
                }
            }
        }
        
        /// <summary>
        /// Releases the continuation point contained in the specifies nodesToRead.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> ReleaseHistoryContinuationPoints(
            IList<HistoryReadValueId> nodesToRead)
        {
            // With null details and settings, the defaults are used: raw-read details and the
            // session's request settings.
            IAsyncResult result = BeginReleaseHistoryContinuationPoints(
                nodesToRead,
                null,
                null,
                null,
                null);

            return EndReleaseHistoryContinuationPoints(result);
        }

        /// <summary>
        /// Releases the continuation point contained in the specifies nodesToRead.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> ReleaseHistoryContinuationPoints(
            IList<HistoryReadValueId> nodesToRead,
            HistoryReadDetails details,
            RequestSettings settings)
        {
            IAsyncResult result = BeginReleaseHistoryContinuationPoints(
                nodesToRead,
                details,
                settings,
                null,
                null);

            return EndReleaseHistoryContinuationPoints(result);
        }


        /// <summary>
        /// Begins an asynchronous operation to release history the continuation point contained in the specified nodesToRead.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginReleaseHistoryContinuationPoints(
            IList<HistoryReadValueId> nodesToRead,
            AsyncCallback callback,
            object userData)
        {
            return BeginReleaseHistoryContinuationPoints(
                nodesToRead,
                null,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// Begins an asynchronous operation to release history the continuation point contained in the specified nodesToRead.
        /// </summary>
        /// <param name="nodesToRead">The nodes to read.</param>
        /// <param name="details">The details containing the start/end times and the number of values per node.</param>
        /// <param name="settings">The settings to use when reading the history.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Read operations.</returns>
        public IAsyncResult BeginReleaseHistoryContinuationPoints(
            IList<HistoryReadValueId> nodesToRead,
            HistoryReadDetails details,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginReleaseHistoryContinuationPoints(Count={0}, SessionId={1})", nodesToRead.Count, m_sessionId);
            }

            try
            {
                CheckSessionState(Session.State.Connected);

                // validate the parameters
                if (nodesToRead == null || nodesToRead.Count == 0)
                {
                    throw new ArgumentNullException("nodesToRead");
                }

                // get the settings to use.
                settings = (settings == null) ? DefaultRequestSettings : settings;

                // create the asynchronous operation.
                var result = new HistoryReadDataAsyncResult(
                    callback,
                    userData,
                    settings.OperationTimeout)
                {
                    Session = m_session,
                    RequestSettings = settings,
                    Details = (details != null) ? details : new ReadRawModifiedDetails() { IsReadModified = false },
                    TimestampsToReturn = TimestampsToReturn.Source,
                    ReleaseContinuationPoints = true,
                    NodesToRead = nodesToRead,
                    CurrentNodesToRead = new HistoryReadValueIdCollection(),
                    Results = new List<HistoryDataReadResult>()
                };

                BeginHistoryReadData(result);
                return result; 
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginReleaseHistoryContinuationPoints");
                }
            }
        }

        /// <summary>
        /// Completes an asynchronous request to release the history the continuation point contained in the specifies nodesToRead.
        /// </summary>
        /// <param name="result">The result of the read operation.</param>
        /// <returns>The list of results from the Read operations.</returns>
        public List<HistoryDataReadResult> EndReleaseHistoryContinuationPoints(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndReleaseHistoryContinuationPoints(SessionId={0})", m_sessionId);
            }

            try
            {
                // Release runs through the same batched history read, so it also waits for every
                // batch before returning.
                AsyncResultBase.WaitForComplete(result);
                var readResult = (HistoryReadDataAsyncResult)result;

                return readResult.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndHistoryReadRaw");
                }
            }
        }


        /// <summary>
        /// Updates the history in the server.
        /// </summary>
        /// <param name="nodesToUpdate">The nodes to update.</param>
        /// <returns>The list of result from the Update operations.</returns>
        public List<HistoryDataUpdateResult> HistoryUpdateData(IList<UpdateDataDetails> nodesToUpdate)
        {
            IAsyncResult result = BeginHistoryUpdateData(
                nodesToUpdate,
                null,
                null,
                null);

            return EndHistoryUpdateData(result);
        }

        /// <summary>
        /// Updates the history in the server.
        /// </summary>
        /// <param name="nodesToUpdate">The nodes to update.</param>
        /// <param name="settings">The settings to use when updating the history.</param>
        /// <returns>The list of result from the Update operations.</returns>
        public List<HistoryDataUpdateResult> HistoryUpdateData(
            IList<UpdateDataDetails> nodesToUpdate,
            RequestSettings settings)
        {
            IAsyncResult result = BeginHistoryUpdateData(
                nodesToUpdate,
                settings,
                null,
                null);

            return EndHistoryUpdateData(result);
        }

        /// <summary>
        /// Begins an asynchronous operation to history the values for a list of nodes.
        /// </summary>
        /// <param name="nodesToUpdate">The nodes to update.</param>
        /// <param name="settings">The settings to use when updating the history.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        /// <returns>The results of the Update operations.</returns>
        public IAsyncResult BeginHistoryUpdateData(
            IList<UpdateDataDetails> nodesToUpdate,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginHistoryUpdateData(Count={0}, SessionId={1})", nodesToUpdate.Count, m_sessionId);
            }

            try
            {
                // The session must be connected before the update operation is created.
                CheckSessionState(Session.State.Connected);

                // validate the parameters
                if (nodesToUpdate == null || nodesToUpdate.Count == 0)
                {
                    throw new ArgumentNullException("nodesToUpdate");
                }

                // get the settings to use.
                settings = (settings == null) ? DefaultRequestSettings : settings;

                // create the asynchronous operation.
                var result = new HistoryUpdateDataAsyncResult(
                    callback,
                    userData,
                    settings.OperationTimeout)
                {
                    Session = m_session,
                    RequestSettings = settings,
                    NodesToUpdate = new List<ExtensionObject>(),
                    CurrentNodesToUpdate = new ExtensionObjectCollection(),
                    Results = new List<HistoryDataUpdateResult>()
                };

                foreach (UpdateDataDetails updateDetails in nodesToUpdate)
                {
                    // Each update is wrapped in an ExtensionObject up front, since the update
                    // service takes its details encoded in that form.
                    result.NodesToUpdate.Add(new ExtensionObject(updateDetails));
                }

                // The internal overload that takes the operation object sends the update request,
                // so this call does not recurse into the public method.
                BeginHistoryUpdateData(result);
                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginHistoryUpdateData");
                }
            }
        }

        /// <summary>
        /// Completes an asynchronous request to history the values for a list of nodes.
        /// </summary>
        /// <param name="result">The result of the read operation.</param>
        /// <returns>The list of results from the Update operations.</returns>
        public List<HistoryDataUpdateResult> EndHistoryUpdateData(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndHistoryUpdateData(SessionId={0})", m_sessionId);
            }

            try
            {
                // This waits until the update operation has completed or faulted before returning
                // the per-node results.
                AsyncResultBase.WaitForComplete(result);
                var updateResult = (HistoryUpdateDataAsyncResult)result;

                return updateResult.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndHistoryUpdateData");
                }
            }
        }
        #endregion
    }
}
