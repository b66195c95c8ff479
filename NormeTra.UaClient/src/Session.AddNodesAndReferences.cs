using System;
using System.Net.Security;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;


namespace NormeTra.UaClient
{
    /// <summary>
    /// Represents a connection to a UA server.
    /// </summary>
    public partial class Session : IDisposable, IMapperContext
    {
        #region Updating History Event
        /// <summary>
        /// Waits for the asynchronous update node history results for the UpdateHistoryEvent method called.
        /// </summary>
        /// <param name="result"></param>
        public List<HistoryEventUpdateResult> EndHistoryUpdateEvent(IAsyncResult result)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndHistoryUpdateEvent(SessionId={0})", m_sessionId);
            }

            try
            {
                // This blocks until every batch has completed or the operation has faulted.
                AsyncResultBase.WaitForComplete(result);

                // The cast requires the handle returned by BeginHistoryDeleteEvent on this class.
                // Results is the list filled across all batches, in input order.
                HistoryUpdateEventAsyncResult ar = (HistoryUpdateEventAsyncResult)result;

                return ar.Results;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndHistoryUpdateEvent");
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous request to update the history results of the specified nodes.
        /// </summary>
        /// <param name="ar"></param>
        private void BeginHistoryUpdateEvent(HistoryUpdateEventAsyncResult ar)
        {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.BeginHistoryUpdateData(SessionId={0})", m_sessionId);
            }

            try
            {
                ar.CurrentNodesToUpdate.Clear();

                int ii = ar.CurrentIndex;

                // This resumes at the first node not yet sent. CurrentIndex advances only when a
                // node is added, so after the loop it always points one past the last node in this
                // batch. A MaxOperationsPerRequest of zero means no limit, so every remaining node
                // goes into one request.
                for (; ii < ar.NodesToUpdate.Count; ii++)
                {
                    // restrict the number of operations per request.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.CurrentNodesToUpdate.Count >= ar.RequestSettings.MaxOperationsPerRequest)
                    {
                        break;
                    }

                    ar.CurrentNodesToUpdate.Add(ar.NodesToUpdate[ii]);
                    ar.CurrentIndex++;
                }

                // send the request.
                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceClientModule.IncludeData)
                {
                    // The range is derived from the index after the batch was filled. For example,
                    // with 250 nodes and a limit of 100, the second batch logs "100 nodes [100 -
                    // 199]".
                    TraceClientModule.Data("-- Update event history of {0} nodes [{1} - {2}]", ar.CurrentNodesToUpdate.Count, ar.CurrentIndex - ar.CurrentNodesToUpdate.Count, ar.CurrentIndex - 1);
                }

                ar.Session.BeginHistoryUpdate(
                    requestHeader,
                    ar.CurrentNodesToUpdate,
                    OnHistoryUpdateEventComplete,
                    ar);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.BeginHistoryUpdateData");
                }
            }
        }

        private void OnHistoryUpdateEventComplete(IAsyncResult result)
        {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnHistoryUpdateEventComplete(SessionId={0})", m_sessionId);
            }

            // get the context.
            HistoryUpdateEventAsyncResult ar = (HistoryUpdateEventAsyncResult)result.AsyncState;

            try
            {
                HistoryUpdateResultCollection results;
                DiagnosticInfoCollection diagnosticInfos;

                ResponseHeader responseHeader = ar.Session.EndHistoryUpdate(
                    result,
                    out results,
                    out diagnosticInfos);

                // ignore stale requests.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadSessionNotActivated);
                    return;
                }

                // These checks tie the reply to CurrentNodesToUpdate, which still holds the batch
                // just sent. Each results[ii] and diagnosticInfos[ii] can then be matched by
                // position to the request, and results are appended to ar.Results in the same
                // order as the caller's list.
                ClientBase.ValidateResponse(results, ar.CurrentNodesToUpdate);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToUpdate);

                // process results.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    if (StatusCode.IsBad(results[ii].StatusCode))
                    {
                        // Only bad codes are rebuilt. This adds the diagnostic entry at the same
                        // index and resolves its strings from the response string table, so the
                        // caller sees the server's explanation with the status.
                        results[ii].StatusCode = new StatusCode(results[ii].StatusCode, ii, diagnosticInfos, responseHeader.StringTable);
                    }

                    HistoryEventUpdateResult historyEventUpdateResult = new HistoryEventUpdateResult();

                    historyEventUpdateResult.StatusCode = results[ii].StatusCode;
                    // The list is created even when the server returns no operation results, so
                    // callers never get null here.
                    historyEventUpdateResult.OperationResults = new List<StatusCode>();

                    if (results[ii].OperationResults != null)
                    {
                        IList<StatusCode> operationResults = results[ii].OperationResults;
                        IList<DiagnosticInfo> operationDiagnosticInfos = results[ii].DiagnosticInfos;

                        // Each per-operation code is paired with the diagnostics of its own node
                        // result, operationDiagnosticInfos, not with the response-level collection. The
                        // indexes jj refer to operations within one node.
                        for (int jj = 0; jj < operationResults.Count; jj++)
                        {
                            if (StatusCode.IsBad(operationResults[jj]))
                            {
                                operationResults[jj] = new StatusCode(operationResults[jj], jj, operationDiagnosticInfos, responseHeader.StringTable);
                            }

                            historyEventUpdateResult.OperationResults.Add(operationResults[jj]);
                        }
                    }

                    ar.Results.Add(historyEventUpdateResult);
                }

                // check if the request is complete.
                if (ar.Results.Count >= ar.NodesToUpdate.Count)
                {
                    ar.OperationCompleted();
                    return;
                }

                // send the next request.
                BeginHistoryUpdateEvent(ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.OnHistoryUpdateEventComplete");
                }
            }
        }
        #endregion

        #region HistoryDeleteEvent
        /// <summary>
        /// Deletes events from the history of the specified nodes.
        /// </summary>
        /// <param name="nodesToUpdate"></param>
        public List<HistoryEventUpdateResult> HistoryDeleteEvent(IList<DeleteEventDetails> nodesToUpdate)
        {
            // This is a blocking wrapper. The end call waits on the handle created by the begin
            // call, and with no settings given, DefaultRequestSettings applies.
            IAsyncResult ar = BeginHistoryDeleteEvent(nodesToUpdate, null, null, null); return EndHistoryDeleteEvent(ar);
        }

        /// <summary>
        /// Deletes events from the history of the specified nodes.
        /// </summary>
        /// <param name="nodesToUpdate"></param>
        /// <param name="settings"></param>
        public List<HistoryEventUpdateResult> HistoryDeleteEvent(IList<DeleteEventDetails> nodesToUpdate, RequestSettings settings)
        {
            IAsyncResult ar = BeginHistoryDeleteEvent(nodesToUpdate, settings, null, null); return EndHistoryDeleteEvent(ar);
        }

        /// <summary>
        /// Begins an asynchronous request to delete events from the history of the specified nodes.
        /// </summary>
        /// <param name="nodesToUpdate"></param>
        /// <param name="settings"></param>
        /// <param name="callback">A callback to invoke when the update is complete.</param>
        /// <param name="userData">Data to store in the result.</param>
        /// <returns>The result of the operation.</returns>
        public IAsyncResult BeginHistoryDeleteEvent(
            IList<DeleteEventDetails> nodesToUpdate,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginHistoryDeleteEvent(Count={0}, SessionId={1})",
                    nodesToUpdate.Count,
                    m_sessionId);
            }

            try
            {
                // The connection state is checked before the input is validated, so a disconnected
                // session fails first even when the arguments are bad.
                CheckSessionState(State.Connected);

                // check input.
                if (nodesToUpdate == null || nodesToUpdate.Count == 0)
                {
                    throw new ArgumentNullException("nodesToUpdate");
                }

                // The effective settings are fixed before the async result is built. The operation
                // timeout and the batch limit therefore come from the same settings for the whole
                // operation.
                settings = settings == null ? DefaultRequestSettings : settings;

                // create async result. 
                HistoryUpdateEventAsyncResult ar = new HistoryUpdateEventAsyncResult(
                    callback,
                    userData,
                    settings.OperationTimeout)
                {
                    Session = m_session,
                    RequestSettings = settings,
                    NodesToUpdate = new List<ExtensionObject>(),
                    CurrentNodesToUpdate = new ExtensionObjectCollection(),
                    Results = new List<HistoryEventUpdateResult>(),
                };

                // Each details object is wrapped once up front. Later batches then slice this list
                // by index instead of re-encoding the caller's items.
                foreach (DeleteEventDetails nodeToUpdate in nodesToUpdate)
                {
                    ar.NodesToUpdate.Add(new ExtensionObject(nodeToUpdate));
                }

                // send request.
                BeginHistoryUpdateEvent(ar);

                // return async result.
                return ar;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginHistoryDeleteEvent");
                }
            }
        }

        /// <summary>
        /// Waits for the asynchronous update node history results for the BeginHistoryDeleteEvent method called.
        /// </summary>
        /// <param name="result"></param>
        public List<HistoryEventUpdateResult> EndHistoryDeleteEvent(IAsyncResult result)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndHistoryDeleteEvent(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                HistoryUpdateEventAsyncResult ar = (HistoryUpdateEventAsyncResult)result;

                return ar.Results;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndHistoryDeleteEvent");
                }
            }
        }
        #endregion

        #region AddNodes
        /// <summary>
        /// Adds one or more nodes to the server address space with references to the specified parent.
        /// </summary>
        /// <param name="nodesToAdd"></param>
        /// <param name="settings"></param>
        public List<AddNodesResult> AddNodes(IList<AddNodesItem> nodesToAdd, RequestSettings settings)
        {
            IAsyncResult ar = BeginAddNodes(nodesToAdd, settings, null, null); return EndAddNodes(ar);
        }

        /// <summary>
        /// Begins an asynchronous request to add a list of nodes to the server address space.
        /// </summary>
        /// <param name="nodesToAdd"></param>
        /// <param name="settings"></param>
        /// <param name="callback">A callback to invoke when the update is complete.</param>
        /// <param name="userData">Data to store in the result.</param>
        /// <returns>The result of the operation.</returns>
        public IAsyncResult BeginAddNodes(
            IList<AddNodesItem> nodesToAdd,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginAddNodes(SessionId={0})", m_sessionId);
            }

            try
            {
                CheckSessionState(State.Connected);

                // check input.
                if (nodesToAdd == null)
                {
                    throw new ArgumentNullException("nodesToAdd");
                }

                // get request header
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create async result.
                AddNodesAsyncResult ar = new AddNodesAsyncResult(
                    callback,
                    userData,
                    (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = settings == null ? DefaultRequestSettings : settings,
                    NodesToAdd = nodesToAdd,
                    CurrentNodesToAdd = new AddNodesItemCollection(),
                    Results = new List<AddNodesResult>(nodesToAdd.Count)
                };

                // send the initial request.
                BeginAddNodes(ar);

                // return the operation result.
                return ar;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginAddNodes");
                }
            }
        }

        /// <summary>
        /// Finishes an asynchronous request to add nodes to the server address space.
        /// </summary>
        /// <param name="result"></param>
        public List<AddNodesResult> EndAddNodes(IAsyncResult result)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndAddNodes(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                AddNodesAsyncResult ar = (AddNodesAsyncResult)result;

                return ar.Results;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndAddNodes");
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous request to add the next batch of nodes.
        /// </summary>
        /// <param name="ar"></param>
        private void BeginAddNodes(AddNodesAsyncResult ar)
        {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.BeginAddNodes(SessionId={0})", m_sessionId);
            }

            try
            {
                ar.CurrentNodesToAdd.Clear();

                int ii = ar.CurrentIndex;

                // This uses the same batching rule as the history path. A limit of zero sends
                // everything at once, and otherwise each request carries at most
                // MaxOperationsPerRequest items starting at CurrentIndex.
                for (; ii < ar.NodesToAdd.Count; ii++)
                {
                    // restrict the number of operations per request.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.CurrentNodesToAdd.Count >= ar.RequestSettings.MaxOperationsPerRequest)
                    {
                        break;
                    }

                    ar.CurrentNodesToAdd.Add(ar.NodesToAdd[ii]);
                    ar.CurrentIndex++;
                }

                // send the request.
                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceClientModule.IncludeData)
                {
                    TraceClientModule.Data(
                        "-- Add {0} nodes [{1} - {2}]",
                        ar.CurrentNodesToAdd.Count,
                        ar.CurrentIndex - ar.CurrentNodesToAdd.Count,
                        ar.CurrentIndex - 1);
                }

                ar.Session.BeginAddNodes(
                    requestHeader,
                    ar.CurrentNodesToAdd,
                    OnAddNodesComplete,
                    ar);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.BeginAddNodes");
                }
            }
        }

        private void OnAddNodesComplete(IAsyncResult result)
        {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnAddNodesComplete(SessionId={0})", m_sessionId);
            }

            // get the context.
            AddNodesAsyncResult ar = (AddNodesAsyncResult)result.AsyncState;

            try
            {
                AddNodesResultCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;

                ResponseHeader responseHeader = ar.Session.EndAddNodes(result, out results, out diagnosticInfos);

                // ignore stale requests.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadSessionNotActivated);
                    return;
                }

                // The results correspond by position to CurrentNodesToAdd. Appending them keeps
                // ar.Results aligned with the caller's NodesToAdd.
                ClientBase.ValidateResponse(results, ar.CurrentNodesToAdd);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToAdd);

                // process results.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    // Unlike the history path, any status that is not exactly Good gets
                    // diagnostics attached, which includes uncertain codes.
                    if (results[ii].StatusCode != StatusCodes.Good)
                    {
                        results[ii].StatusCode = new StatusCode(results[ii].StatusCode, ii, diagnosticInfos, responseHeader.StringTable);
                    }

                    ar.Results.Add(results[ii]);
                }

                // check if the request is complete.
                if (ar.Results.Count >= ar.NodesToAdd.Count)
                {
                    ar.OperationCompleted();
                    return;
                }

                // send the next request.
                BeginAddNodes(ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.OnAddNodesComplete");
                }
            }
        }
        #endregion

        #region AddReferences
        /// <summary>
        /// Adds one or more references to the server address space.
        /// </summary>
        /// <param name="referencesToAdd"></param>
        /// <param name="settings"></param>
        public List<StatusCode> AddReferences(IList<AddReferencesItem> referencesToAdd, RequestSettings settings)
        {
            IAsyncResult ar = BeginAddReferences(referencesToAdd, settings, null, null); return EndAddReferences(ar);
        }

        /// <summary>
        /// Begins an asynchronous request to add a list of references to the server address space.
        /// </summary>
        /// <param name="referencesToAdd"></param>
        /// <param name="settings"></param>
        /// <param name="callback">A callback to invoke when the update is complete.</param>
        /// <param name="userData">Data to store in the result.</param>
        /// <returns>The result of the operation.</returns>
        public IAsyncResult BeginAddReferences(
            IList<AddReferencesItem> referencesToAdd,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginAddReferences(SessionId={0})", m_sessionId);
            }

            try
            {
                CheckSessionState(State.Connected);

                // check input.
                if (referencesToAdd == null)
                {
                    throw new ArgumentNullException("referencesToAdd");
                }

                // get request header
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create async result.
                AddReferencesAsyncResult ar = new AddReferencesAsyncResult(
                    callback,
                    userData,
                    (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = settings == null ? DefaultRequestSettings : settings,
                    ReferencesToAdd = referencesToAdd,
                    CurrentReferencesToAdd = new AddReferencesItemCollection(),
                    Results = new List<StatusCode>(referencesToAdd.Count)
                };

                // send the initial request.
                BeginAddReferences(ar);

                // return the operation result.
                return ar;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginAddReferences");
                }
            }
        }

        /// <summary>
        /// Finishes an asynchronous request to add references to the server address space.
        /// </summary>
        /// <param name="result"></param>
        public List<StatusCode> EndAddReferences(IAsyncResult result)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndAddReferences(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                AddReferencesAsyncResult ar = (AddReferencesAsyncResult)result;

                return ar.Results;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndAddReferences");
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous request to add the next batch of references.
        /// </summary>
        /// <param name="ar"></param>
        private void BeginAddReferences(AddReferencesAsyncResult ar)
        {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.BeginAddReferences(SessionId={0})", m_sessionId);
            }

            try
            {
                ar.CurrentReferencesToAdd.Clear();

                int ii = ar.CurrentIndex;

                // CurrentIndex always ends one past the last reference placed in this batch. The
                // log range below relies on that.
                for (; ii < ar.ReferencesToAdd.Count; ii++)
                {
                    // restrict the number of operations per request.
                    if (ar.RequestSettings.MaxOperationsPerRequest != 0 && ar.CurrentReferencesToAdd.Count >= ar.RequestSettings.MaxOperationsPerRequest)
                    {
                        break;
                    }

                    ar.CurrentReferencesToAdd.Add(ar.ReferencesToAdd[ii]);
                    ar.CurrentIndex++;
                }

                // send the request.
                RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

                if (TraceClientModule.IncludeData)
                {
                    TraceClientModule.Data(
                        "-- Add {0} references [{1} - {2}]",
                        ar.CurrentReferencesToAdd.Count,
                        ar.CurrentIndex - ar.CurrentReferencesToAdd.Count,
                        ar.CurrentIndex - 1);
                }

                ar.Session.BeginAddReferences(
                    requestHeader,
                    ar.CurrentReferencesToAdd,
                    OnAddReferencesComplete,
                    ar);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.BeginAddReferences");
                }
            }
        }

        private void OnAddReferencesComplete(IAsyncResult result)
        {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("=> Session.OnAddReferencesComplete(SessionId={0})", m_sessionId);
            }

            // get the context.
            AddReferencesAsyncResult ar = (AddReferencesAsyncResult)result.AsyncState;

            try
            {
                StatusCodeCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;

                ResponseHeader responseHeader = ar.Session.EndAddReferences(result, out results, out diagnosticInfos);

                // ignore stale requests.
                if (!Object.ReferenceEquals(ar.Session, m_session))
                {
                    ar.Fault(StatusCodes.BadSessionNotActivated);
                    return;
                }

                // Each status is matched by position to CurrentReferencesToAdd, so the combined
                // Results list follows the input order.
                ClientBase.ValidateResponse(results, ar.CurrentReferencesToAdd);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentReferencesToAdd);

                // process results.
                for (int ii = 0; ii < results.Count; ii++)
                {
                    // Any code other than Good is rebuilt with its positional diagnostic entry and
                    // the response string table.
                    if (results[ii] != StatusCodes.Good)
                    {
                        results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, responseHeader.StringTable);
                    }

                    ar.Results.Add(results[ii]);
                }

                // check if the request is complete.
                if (ar.Results.Count >= ar.ReferencesToAdd.Count)
                {
                    ar.OperationCompleted();
                    return;
                }

                // send the next request.
                BeginAddReferences(ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
            finally
            {
                if (TraceClientModule.IncludeProgramFlow)
                {
                    TraceClientModule.ProgramFlow("<= Session.OnAddReferencesComplete");
                }
            }
        }
        #endregion

        #region DeleteNodes
        /// <summary>
        /// Deletes one or more nodes from the server address space.
        /// </summary>
        /// <param name="nodesToDelete"></param>
        /// <param name="settings"></param>
        public List<StatusCode> DeleteNodes(IList<DeleteNodesItem> nodesToDelete, RequestSettings settings)
        {
            // This is a blocking wrapper. A null settings value falls back to
            // DefaultRequestSettings inside the begin call.
            IAsyncResult ar = BeginDeleteNodes(nodesToDelete, settings, null, null); return EndDeleteNodes(ar);
        }

        /// <summary>
        /// Begins an asynchronous request to delete a list of nodes from the server address space.
        /// </summary>
        /// <param name="nodesToDelete"></param>
        /// <param name="settings"></param>
        /// <param name="callback">A callback to invoke when the update is complete.</param>
        /// <param name="userData">Data to store in the result.</param>
        /// <returns>The result of the operation.</returns>
        public IAsyncResult BeginDeleteNodes(
            IList<DeleteNodesItem> nodesToDelete,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.BeginDeleteNodes(Count={0}, SessionId={1})",
                    nodesToDelete.Count,
                    m_sessionId);
            }

            try
            {
                CheckSessionState(State.Connected);

                // check input.
                if (nodesToDelete == null)
                {
                    throw new ArgumentNullException("nodesToDelete");
                }

                // get request header
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create async result.
                DeleteNodesAsyncResult ar = new DeleteNodesAsyncResult(
                    callback,
                    userData,
                    (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = settings == null ? DefaultRequestSettings : settings,
                    NodesToDelete = nodesToDelete,
                    CurrentNodesToDelete = new DeleteNodesItemCollection(),
                    Results = new List<StatusCode>(nodesToDelete.Count)
                };

                // send the initial request.
                BeginDeleteNodes(ar);

                // return the operation result.
                return ar;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.BeginDeleteNodes");
                }
            }
        }

        /// <summary>
        /// Finishes an asynchronous request to delete nodes from the server address space.
        /// </summary>
        /// <param name="result"></param>
        public List<StatusCode> EndDeleteNodes(IAsyncResult result)
        {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("=> Session.EndDeleteNodes(SessionId={0})", m_sessionId);
            }

            try
            {
                // This blocks until all batches finish or the operation faults. The statuses come
                // back in the same order as nodesToDelete.
                AsyncResultBase.WaitForComplete(result);

                DeleteNodesAsyncResult ar = (DeleteNodesAsyncResult)result;

                return ar.Results;
            }
            finally
            {
                if (TraceClientModule.IncludeInterfaceCall)
                {
                    TraceClientModule.InterfaceCall("<= Session.EndDeleteNodes");
                }
            }
        }
        #endregion
    }
}
