using System;
using System.Collections.Generic;
using System.Threading;
using System.IdentityModel.Tokens;
using System.IdentityModel.Selectors;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
/// <summary>
/// A class used to create UA client services.
/// </summary>
public partial class Session : IDisposable, IMapperContext
{   
    #region Session Management Operations

        #region End Disconnect
    /// <summary>
    /// Finishes the asynchronous disconnect operation.
    /// </summary>
    /// <param name="result">The result.</param>
    public void EndDisconnect(IAsyncResult result)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.EndDisconnect(SessionId={0})", m_sessionId);
        // The cast throws if the result did not come from BeginDisconnect, before any wait starts.
        DisconnectAsyncResult ar = (DisconnectAsyncResult)result;
        try
        {
            // Blocks until OnCloseSessionComplete completes or faults the result; a fault is
            // thrown to the caller here.
            AsyncResultBase.WaitForComplete(result);
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.EndDisconnect");
        }
    }

    /// <summary>
    /// Handles the close session complete.
    /// </summary>
    /// <param name="result">The result.</param>
    private void OnCloseSessionComplete(IAsyncResult result)
    {
        if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("=> Session.OnCloseSessionComplete(SessionId={0})", m_sessionId);
        Exception exception = null;
        bool staleConnection = false;
        DisconnectAsyncResult ar = (DisconnectAsyncResult)result.AsyncState;
        try
        {
            try
            {
                ar.Session.EndCloseSession(result);
                ar.Session.Close();
                ChangeSessionState(State.Disconnected);
                RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, StatusCodes.Good);
                TraceClientModule.Info("CONNECTION STATUS CHANGED: Disconnected (CloseSession)");
            }
            catch (Exception e)
            {
                // An older disconnect finished after a reconnect had already started, so
                // m_connectCounter has moved on. Only this async result is faulted; the session
                // state and status event belong to the newer connection and are left alone. The
                // finally block only disposes the old channel and keeps the session fields.
                if (ar.ConnectCounter < m_connectCounter)
                {
                    staleConnection = true;
                    ar.Fault(e);
                    return;
                }
                // Even when CloseSession fails, the session is treated as disconnected; the
                // failing status code, or Bad for other exceptions, is carried in the status
                // event.
                this.ChangeSessionState(Session.State.Disconnected);
                StatusException se = e as StatusException;
                this.RaiseConnectionStatusUpdateEvent(ServerConnectionStatus.Disconnected, (se != null) ? se.StatusCode : StatusCodes.Bad);
                TraceClientModule.Info("CONNECTION STATUS CHANGED: Disconnected (CloseSession) " + e.Message);
                exception = e;
            }
        }
        finally
        {
            // The cleanup runs on success and on failure, so a later connect always starts from an
            // empty state: no token, nonce, certificate or message size limit is left over from
            // the old session.
            lock (m_lock)
            {
                if (ar.Session != null)
                {
                    ar.Session.Dispose();
                    ar.Session = null;
                }

                if (!staleConnection)
                {
                    m_session = null;
                    m_authenticationToken = null;
                    m_sessionId = null;
                    m_revisedSessionTimeout = 0;
                    m_serverNonce = null;
                    m_serverCertificate = null;
                    m_serverCertificateChain = null;
                    m_serverEndpoints = null;
                    m_serverSoftwareCertificates = null;
                    m_maxRequestMessageSize = 0;
                    m_state = State.Disconnected;
                }
            }

            // The caller is completed only after the fields are cleared, so code waiting in
            // EndDisconnect never sees half-reset session state.
            if (exception != null)
            {
                ar.Fault(exception);
            }
            else if (!staleConnection)
            {
                ar.OperationCompleted();
            }

            if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("<= Session.OnCloseSessionComplete");
        }
    }
        #endregion
    #endregion

    #region Sessionless Service Set

        #region Cancel
    /// <summary>
    /// Cancels the outstanding service calls.
    /// </summary>
    /// <param name="requestHandle">The request handle.</param>
    /// <param name="settings">The request settings.</param>
    /// <returns>Returns the number of operations that were cancelled.</returns>
    public UInt32 Cancel(UInt32 requestHandle, RequestSettings settings)
    {
        IAsyncResult result = BeginCancel(requestHandle, settings, null, null);
        return EndCancel(result);
    }

    /// <summary>
    /// Begins an asynchronous cancel operation.
    /// </summary>
    /// <param name="requestHandle">The request handle.</param>
    /// <param name="settings">The request settings.</param>
    /// <param name="callback">The callback to be called when the operation completes.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>An object that can be used to wait for the asynchronous operation to complete.</returns>
    public IAsyncResult BeginCancel(UInt32 requestHandle, RequestSettings settings, AsyncCallback callback, object userData)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.BeginCancel(SessionId={0})", m_sessionId);
        try
        {
            // validate session state.
            CheckSessionState(Session.State.Connected);

            RequestHeader requestHeader = GetRequestHeader(settings);

            // TimeoutHint is cast to Int32 as the wait limit for this async result, so hints above
            // Int32.MaxValue would wrap around.
            CancelAsyncResult ar = new CancelAsyncResult(callback, userData, (Int32)requestHeader.TimeoutHint);
            ar.Session = m_session;
            // Null settings fall back to DefaultRequestSettings, so the batching and header code
            // later on always has a settings object.
            ar.RequestSettings = (settings == null) ? DefaultRequestSettings : settings;

            ar.Session.BeginCancel(requestHeader, requestHandle, OnCancelComplete, ar);

            return ar;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.BeginCancel");
        }
    }

    /// <summary>
    /// Finishes an asynchronous cancel operation.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <returns>The number of operations that were cancelled.</returns>
    public UInt32 EndCancel(IAsyncResult result)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.EndCancel(SessionId={0})", m_sessionId);

        try
        {
            // The cast comes after the wait so that a faulted cancel throws its own error instead
            // of returning a count.
            AsyncResultBase.WaitForComplete(result);

            CancelAsyncResult ar = (CancelAsyncResult)result;

            return ar.CancelCount;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.EndCancel");
        }
    }

    /// <summary>
    /// Handles the cancel complete.
    /// </summary>
    /// <param name="result">The result.</param>
    private void OnCancelComplete(IAsyncResult result)
    {
        if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("=> Session.OnCancelComplete(SessionId={0})", m_sessionId);
        CancelAsyncResult ar = (CancelAsyncResult)result.AsyncState;
        try
        {
            UInt32 cancelCount = 0;
            ar.Session.EndCancel(result, out cancelCount);

            // A reply can arrive after the session was replaced by a reconnect. A result from the
            // old channel is then reported as abandoned, not as the current session's result. The
            // read and write handlers use the same check.
            if (!object.ReferenceEquals(ar.Session, m_session))
            {
                ar.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            ar.CancelCount = cancelCount;
            ar.OperationCompleted();
        }
        catch (Exception e)
        {
            ar.Fault(e);
        }
        finally
        {
            if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("<= Session.OnCancelComplete");
        }
    }
        #endregion
    #endregion

    #region Attribute Service Set
    /// <summary>
    /// Read the values of one or more nodes.
    /// </summary>
    /// <param name="nodesToRead">The nodes to read.</param>
    /// <param name="maxAge">The maximum age of the values to be read in milliseconds.</param>
    /// <param name="timestampsToReturn">The timestamps to be returned for each requested dataValue.</param>
    /// <param name="settings">The request settings.</param>
    /// <returns>The values for each attribute requested.</returns>
    public List<DataValue> Read(IList<ReadValueId> nodesToRead, UInt32 maxAge, TimestampsToReturn timestampsToReturn, RequestSettings settings)
    {
        IAsyncResult ar = BeginRead(nodesToRead, maxAge, timestampsToReturn, settings, null, null);
        return EndRead(ar);
    }

    /// <summary>
    /// Read the values of one or more nodes.
    /// </summary>
    /// <param name="nodesToRead">The nodes to read.</param>
    /// <param name="maxAge">The maximum age of the values to be read in milliseconds.</param>
    /// <param name="timestampsToReturn">The timestamps to be returned for each requested dataValue.</param>
    /// <returns>The values for each attribute requested.</returns>
    public List<DataValue> Read(IList<ReadValueId> nodesToRead, UInt32 maxAge, TimestampsToReturn timestampsToReturn)
    {
        return Read(nodesToRead, maxAge, timestampsToReturn, null);
    }

    /// <summary>
    /// Read the values of one or more nodes.
    /// </summary>
    /// <param name="nodesToRead">The nodes to read.</param>
    /// <returns>The array of read values for each attribute requested.</returns>
    public List<DataValue> Read(IList<ReadValueId> nodesToRead)
    {
        // maxAge of zero asks the server for a fresh value instead of a cached one.
        IAsyncResult ar = BeginRead(nodesToRead, 0, DefaultTimestampToReturn, null, null, null);
        return EndRead(ar);
    }

    /// <summary>
    /// Begins an asynchronous read operation.
    /// </summary>
    /// <param name="nodesToRead">The nodes to read.</param>
    /// <param name="maxAge">The maximum age of the values to be read in milliseconds.</param>
    /// <param name="timestampsToReturn">The timestamps to be returned for each requested dataValue.</param>
    /// <param name="settings">The request settings.</param>
    /// <param name="callback">The callback to be called when the operation completes.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>An object that can be used to wait for the asynchronous operation to complete.</returns>
    public IAsyncResult BeginRead(IList<ReadValueId> nodesToRead, UInt32 maxAge, TimestampsToReturn timestampsToReturn, RequestSettings settings, AsyncCallback callback, object userData)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.BeginRead(Count={0}, SessionId={1})", nodesToRead.Count, this.SessionId);
        if (TraceClientModule.IncludeData)
        {
            TraceBlock block = TraceClientModule.StartDataBlock();
            for (int i = 0; i < nodesToRead.Count; i++)
            {
                ReadValueId value = nodesToRead[i];
                TraceClientModule.Data(block, "--  Node[{0}] NodeId={1} AtrId={2}", i, value.NodeId.ToString(), value.AttributeId);
            }
            TraceClientModule.EndDataBlock(block);
        }

        try
        {
            // validate session state.
            CheckSessionState(Session.State.Connected);

            RequestHeader requestHeader = GetRequestHeader(settings);

            // create the async result.
            ReadAsyncResult ar = new ReadAsyncResult(callback, userData, (Int32)requestHeader.TimeoutHint);
            ar.Session = m_session;
            ar.RequestSettings = (settings == null) ? DefaultRequestSettings : settings;
            ar.NodesToRead = nodesToRead;
            ar.MaxAge = maxAge;
            ar.TimestampsToReturn = timestampsToReturn;
            ar.CurrentNodesToRead = new ReadValueIdCollection();
            ar.Results = new List<DataValue>();

            BeginRead(ar);
            return ar;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.BeginRead");
        }
    }
    /// <summary>
    /// Begins an asynchronous read operation.
    /// </summary>
    /// <param name="nodesToRead">The nodes to read.</param>
    /// <param name="maxAge">The maximum age of the values to be read in milliseconds.</param>
    /// <param name="timestampsToReturn">The timestamps to be returned for each requested dataValue.</param>
    /// <param name="callback">The callback to be called when the operation completes.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>An object that can be used to wait for the asynchronous operation to complete.</returns>
    public IAsyncResult BeginRead(IList<ReadValueId> nodesToRead, UInt32 maxAge, TimestampsToReturn timestampsToReturn, AsyncCallback callback, object userData)
    {
        return BeginRead(nodesToRead, maxAge, timestampsToReturn, null, callback, userData);
    }
    /// <summary>
    /// Begins an asynchronous read operation.
    /// </summary>
    /// <param name="nodesToRead">The nodes to read.</param>
    /// <param name="maxAge">The maximum age of the values to be read in milliseconds.</param>
    /// <param name="callback">The callback to be called when the operation completes.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>An object that can be used to wait for the asynchronous operation to complete.</returns>
    public IAsyncResult BeginRead(IList<ReadValueId> nodesToRead, UInt32 maxAge, AsyncCallback callback, object userData)
    {
        return BeginRead(nodesToRead, maxAge, DefaultTimestampToReturn, null, callback, userData);
    }

    /// <summary>
    /// Finishes an asynchronous read operation.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <returns>The values for each attribute requested.</returns>
    public List<DataValue> EndRead(IAsyncResult result)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.EndRead(SessionId={0})", m_sessionId);

        try
        {
            AsyncResultBase.WaitForComplete(result);

            ReadAsyncResult ar = (ReadAsyncResult)result;

            // The list is built across all batches and is only complete once the wait returns.
            return ar.Results;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.EndRead");
        }
    }

    /// <summary>
    /// Begins the read.
    /// </summary>
    /// <param name="ar">The ar.</param>
    private void BeginRead(ReadAsyncResult ar)
    {
        if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("=> Session.BeginRead(SessionId={0})", m_sessionId);
        try
        {
            ar.CurrentNodesToRead.Clear();

            // Each pass takes up to MaxOperationsPerRequest items, starting at CurrentIndex; zero
            // means no limit. For example, 250 nodes with a limit of 100 are sent as batches of
            // 100, 100 and 50.
            for (Int32 ii = ar.CurrentIndex; ii < ar.NodesToRead.Count; ii++)
            {
                // check if the maximum number of operations have been reached.
                if (ar.RequestSettings.MaxOperationsPerRequest != 0)
                {
                    if (ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToRead.Count)
                    {
                        break;
                    }
                }

                ar.CurrentNodesToRead.Add(ar.NodesToRead[ii]);
                // CurrentIndex moves forward with each item taken, so the next batch resumes
                // exactly after the last node sent.
                ar.CurrentIndex++;
            }

            RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

            // If the session is gone, the operation faults here without sending. A chained batch
            // still holds the session it started with, so a reconnect is caught by the reference
            // check in OnReadComplete, not here.
            if (ar.Session == null)
            {
                ar.Fault(new StatusException(StatusCodes.BadOperationAbandoned));
                return;
            }

            if (TraceClientModule.IncludeData)
            {
                // The logged range is the zero-based span of this batch in the caller's list; for
                // the second batch of 100 it is 100 to 199.
                TraceClientModule.Data("-- Read {0} nodes [{1} - {2}]",
                                       ar.CurrentNodesToRead.Count,
                                       ar.CurrentIndex - ar.CurrentNodesToRead.Count,
                                       ar.CurrentIndex - 1);
            }

            ar.Session.BeginRead(requestHeader, ar.MaxAge, ar.TimestampsToReturn, ar.CurrentNodesToRead, OnReadComplete, ar);
        }
        finally
        {
            if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("<= Session.BeginRead");
        }
    }

    /// <summary>
    /// Handles the read complete.
    /// </summary>
    /// <param name="result">The result.</param>
    private void OnReadComplete(IAsyncResult result)
    {
        if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("=> Session.OnReadComplete(SessionId={0})", m_sessionId);
        ReadAsyncResult ar = (ReadAsyncResult)result.AsyncState;
        try
        {
            DataValueCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;

            ResponseHeader responseHeader = ar.Session.EndRead(result, out results, out diagnosticInfos);

            if (!object.ReferenceEquals(ar.Session, m_session))
            {
                ar.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            // Validation ensures the server returned one result per node sent before the results
            // are indexed below; a count mismatch throws and faults the whole operation.
            ClientBase.ValidateResponse(results, ar.CurrentNodesToRead);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToRead);

            for (int ii = 0; ii < results.Count; ii++)
            {
                // process the results from previous operation.
                if (results[ii].StatusCode != StatusCodes.Good)
                {
                    // A non-Good status is rebuilt with its diagnostic info and string table so
                    // the caller gets readable detail; Good values are passed through unchanged.
                    results[ii].StatusCode = new StatusCode(results[ii].StatusCode, ii, diagnosticInfos, responseHeader.StringTable);
                }

                // save the read result.
                ar.Results.Add(results[ii]);
            }

            // start next batch or complete.
            if (ar.Results.Count >= ar.NodesToRead.Count)
            {
                ar.OperationCompleted();
                return;
            }

            // issue next batch of read requests.
            BeginRead(ar);
        }
        catch (Exception e)
        {
            ar.Fault(e);
        }
        finally
        {
            if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("<= Session.OnReadComplete");
        }
    }

    /// <summary>
    /// Write values to one or more nodes.
    /// </summary>
    /// <param name="nodesToWrite">The nodes to write.</param>
    /// <param name="settings">The request settings.</param>
    /// <returns>The status code for each nodes to write.</returns>
    public List<StatusCode> Write(IList<WriteValue> nodesToWrite, RequestSettings settings)
    {
        IAsyncResult result = BeginWrite(nodesToWrite, settings, null, null);
        return EndWrite(result);
    }

    /// <summary>
    /// Write values to one or more nodes.
    /// </summary>
    /// <param name="nodesToWrite">The nodes to write.</param>
    /// <returns>An array of write results for each node written.</returns>
    public List<StatusCode> Write(IList<WriteValue> nodesToWrite)
    {
        return Write(nodesToWrite, null);
    }

    /// <summary>
    /// Begins an asynchronous write operation.
    /// </summary>
    /// <param name="nodesToWrite">The nodes to write.</param>
    /// <param name="settings">The request settings.</param>
    /// <param name="callback">The callback to be called when the operation completes.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>An object that can be used to wait for the asynchronous operation to complete.</returns>
    public IAsyncResult BeginWrite(IList<WriteValue> nodesToWrite, RequestSettings settings, AsyncCallback callback, object userData)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.BeginWrite(Count={0}, SessionId={1})", nodesToWrite.Count, m_sessionId);

        try
        {
            // validate session state.
            CheckSessionState(Session.State.Connected);

            RequestHeader requestHeader = GetRequestHeader(settings);

            // create the async result.
            WriteAsyncResult ar = new WriteAsyncResult(callback, userData, (Int32)requestHeader.TimeoutHint);
            ar.Session = m_session;
            ar.RequestSettings = (settings == null) ? DefaultRequestSettings : settings;
            ar.NodesToWrite = nodesToWrite;
            ar.CurrentNodesToWrite = new WriteValueCollection();
            ar.Results = new List<StatusCode>();

            BeginWrite(ar);
            return ar;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.BeginWrite");
        }
    }

    /// <summary>
    /// Begins an asynchronous write operation.
    /// </summary>
    /// <param name="nodesToWrite">The nodes to write.</param>
    /// <param name="callback">The callback to be called when the operation completes.</param>
    /// <param name="userData">The user data.</param>
    /// <returns>An object that can be used to wait for the asynchronous operation to complete.</returns>
    public IAsyncResult BeginWrite(IList<WriteValue> nodesToWrite, AsyncCallback callback, object userData)
    {
        return BeginWrite(nodesToWrite, null, callback, userData);
    }

    /// <summary>
    /// Finishes an asynchronous write operation.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <returns>The status code for each nodes to write.</returns>
    public List<StatusCode> EndWrite(IAsyncResult result)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.EndWrite(SessionId={0})", m_sessionId);

        try
        {
            AsyncResultBase.WaitForComplete(result);

            WriteAsyncResult ar = (WriteAsyncResult)result;

            return ar.Results;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.EndWrite");
        }
    }

    /// <summary>
    /// Begins the write.
    /// </summary>
    /// <param name="ar">The ar.</param>
    private void BeginWrite(WriteAsyncResult ar)
    {
        if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("=> Session.BeginWrite(SessionId={0})", m_sessionId);

        try
        {
            ar.CurrentNodesToWrite.Clear();

            // Batching works as in the private BeginRead: MaxOperationsPerRequest of zero sends
            // all writes in one request.
            for (Int32 ii = ar.CurrentIndex; ii < ar.NodesToWrite.Count; ii++)
            {
                // check if the maximum number of operations have been reached.
                if (ar.RequestSettings.MaxOperationsPerRequest != 0)
                {
                    if (ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToWrite.Count)
                    {
                        break;
                    }
                }

                ar.CurrentNodesToWrite.Add(ar.NodesToWrite[ii]);
                ar.CurrentIndex++;
            }

            RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

            if (TraceClientModule.IncludeData)
            {
                TraceClientModule.Data("-- Write {0} nodes [{1} - {2}]",
                                       ar.CurrentNodesToWrite.Count,
                                       ar.CurrentIndex - ar.CurrentNodesToWrite.Count,
                                       ar.CurrentIndex - 1);
            }

            // Unlike reads, there is no null-session check here. A replaced session is caught by
            // the reference check in OnWriteComplete.
            ar.Session.BeginWrite(requestHeader, ar.CurrentNodesToWrite, OnWriteComplete, ar);
        }
        finally
        {
            if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("<= Session.BeginWrite");
        }
    }

    /// <summary>
    /// Handles the write complete.
    /// </summary>
    /// <param name="result">The result.</param>
    private void OnWriteComplete(IAsyncResult result)
    {
        if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("=> Session.OnWriteComplete(SessionId={0})", m_sessionId);
        WriteAsyncResult ar = (WriteAsyncResult)result.AsyncState;
        try
        {
            StatusCodeCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;


            ResponseHeader responseHeader = ar.Session.EndWrite(result, out results, out diagnosticInfos);

            if (!object.ReferenceEquals(ar.Session, m_session))
            {
                ar.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            ClientBase.ValidateResponse(results, ar.CurrentNodesToWrite);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToWrite);

            for (int ii = 0; ii < results.Count; ii++)
            {
                // Only failing codes are rebuilt with diagnostics, so the i-th result stays
                // matched to the i-th write.
                if (results[ii] != StatusCodes.Good)
                {
                    results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, responseHeader.StringTable);
                }

                ar.Results.Add(results[ii]);
            }

            // start next batch or complete.
            if (ar.Results.Count >= ar.NodesToWrite.Count)
            {
                ar.OperationCompleted();
                return;
            }

            // issue next batch of write requests.
            BeginWrite(ar);
        }
        catch (Exception e)
        {
            ar.Fault(e);
        }
        finally
        {
            if (TraceClientModule.IncludeProgramFlow) TraceClientModule.ProgramFlow("<= Session.OnWriteComplete");
        }
    }
    #endregion

    #region SessionManagement Service Set
    /// <summary>
    /// Changes the user identity associated with a session.
    /// </summary>
    /// <param name="userIdentity">The new user identity.</param>
    /// <param name="settings">The settings.</param>
    public void ChangeUser(UserIdentity userIdentity, RequestSettings settings)
    {
        IAsyncResult result = BeginChangeUser(userIdentity, settings, null, null);
        EndChangeUser(result);
    }

    /// <summary>
    /// Changes the user identity associated with a session.
    /// </summary>
    public void ChangeUser()
    {
        // Re-activates the session with the current UserIdentity, for example after the server
        // asked for the session to be activated again.
        ChangeUser(UserIdentity, null);
    }

    /// <summary>
    /// Changes the user identity associated with a session.
    /// </summary>
    /// <param name="userIdentity">The user identity.</param>
    public void ChangeUser(UserIdentity userIdentity)
    {
        ChangeUser(userIdentity, null);
    }

    /// <summary>
    /// Changes the user identity associated with a session.
    /// </summary>
    /// <param name="callback">The callback.</param>
    /// <param name="userData">The user data.</param>
    /// <returns></returns>
    public IAsyncResult BeginChangeUser(AsyncCallback callback, object userData)
    {
        return BeginChangeUser(UserIdentity, null, callback, userData);
    }

    /// <summary>
    /// Changes the user identity associated with a session.
    /// </summary>
    /// <param name="userIdentity">The new user identity.</param>
    /// <param name="settings">The settings.</param>
    /// <param name="callback">The callback.</param>
    /// <param name="userData">The user data.</param>
    /// <returns></returns>
    public IAsyncResult BeginChangeUser(UserIdentity userIdentity, RequestSettings settings, AsyncCallback callback, object userData)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.BeginChangeUser(UserIdentity={0}, SessionId={1})", userIdentity, m_sessionId);

        try
        {
            // validate session state.
            CheckSessionState(Session.State.Connected);

            RequestHeader requestHeader = GetRequestHeader(settings);
            ChangeUserAsyncResult ar = new ChangeUserAsyncResult(callback, userData, (Int32)requestHeader.TimeoutHint);
            ar.Session = m_session;
            ar.RequestSettings = (settings == null) ? DefaultRequestSettings : settings;
            ar.UserIdentity = userIdentity;

            SignatureData clientSignature = null;
            UserIdentityToken userIdentityToken = null;
            SignatureData userTokenSignature = null;

            // check if the server certificate should be verified before sending credentials.
            if (EndpointDescription.SecurityMode == MessageSecurityMode.None && userIdentity != null && userIdentity.IdentityType == UserIdentityType.UserName)
            {
                ICertificate serverCertificate = SecurityUtils.LoadCertificate(this.EndpointDescription.ServerCertificate);
                ICertificate[] serverCertificateChain = SecurityUtils.LoadCertificateChain(this.EndpointDescription.ServerCertificate);

                String serverApplicationUri = null;
                if (this.EndpointDescription.Server != null)
                {
                    serverApplicationUri = this.EndpointDescription.Server.ApplicationUri;

                    // An empty ApplicationUri is accepted on its own, but not together with a
                    // gateway URI; that combination throws before any request is sent, so the
                    // caller sees an ArgumentException rather than a faulted async result.
                    if (String.IsNullOrEmpty(serverApplicationUri) && !String.IsNullOrEmpty(this.EndpointDescription.Server.GatewayServerUri))
                    {
                        throw new ArgumentException("The Server.ApplicationUri must not be null when Server.GatewayServerUri is specified.", "EndpointDescription");
                    }
                }

                // Verify whenever the endpoint supplies a certificate. With no certificate,
                // verification still runs unless AllowInsecureCredentials is set or an InsecureCredentials handler is set;
                // otherwise the password would go out over a channel whose server identity was
                // never checked.
                if (serverCertificate != null || (!AllowInsecureCredentials && m_InsecureCredentialsEventHandler == null))
                {
                    // verify the server certificate.
                    ValidateCertificate(serverCertificate, serverCertificateChain, serverApplicationUri, this.EndpointDescription.EndpointUrl, false);
                }
            }

            // create the client signature.
            bool lockTaken = false;
            try
            {
                // The server certificate and nonce are read under the session lock so the
                // signature and the user token are built from the same pair, not from values that
                // a concurrent disconnect clears halfway through.
                Monitor.Enter(m_lock, ref lockTaken);

                // The client signature covers the server certificate and nonce, so it has to be
                // recomputed for every activation; a signature from an earlier activation would
                // not match the server's current nonce.
                clientSignature = GetClientSignature(
                    EndpointDescription.SecurityPolicyUri, 
                    m_serverCertificate, 
                    m_serverNonce);

                // create the user identity token.
                userIdentityToken = GetUserIdentityToken(
                    userIdentity,
                    this.EndpointDescription,
                    m_serverCertificate,
                    m_serverNonce,
                    out userTokenSignature);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(m_lock);
            }

            // ChangeUser is carried out as an ActivateSession on the existing session, with an
            // empty software certificate list and the preferred locales if any were set.
            ar.Session.BeginActivateSession(
                requestHeader,
                clientSignature,
                new SignedSoftwareCertificateCollection(),
                (PreferredLocales != null) ? new StringCollection(PreferredLocales) : new StringCollection(),
                new ExtensionObject(userIdentityToken),
                userTokenSignature,
                OnChangeUserComplete,
                ar);

            return ar;
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.BeginChangeUser");
        }
    }

    /// <summary>
    /// Finishes an asynchronous change of user operation.
    /// </summary>
    /// <param name="result">The result.</param>
    public void EndChangeUser(IAsyncResult result)
    {
        if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("=> Session.EndChangeUser(SessionId={0})", m_sessionId);

        try
        {
            AsyncResultBase.WaitForComplete(result);
        }
        finally
        {
            if (TraceClientModule.IncludeInterfaceCall) TraceClientModule.InterfaceCall("<= Session.EndChangeUser");
        }
    }
    #endregion
}
}
