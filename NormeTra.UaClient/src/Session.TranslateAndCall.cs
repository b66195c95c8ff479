/*
 * Extends the session with blocking and Begin/End forms of three server operations: translating
 * browse paths to node ids, calling methods, and starting a raw history read. Each public
 * synchronous overload calls its Begin form and then its End form at once, so the caller is
 * blocked until the operation finishes. The public Begin forms check that the session is
 * connected. They then pack the inputs, the request settings and an empty result list into an
 * async result object. A private Begin form sends the inputs in chunks no larger than
 * MaxOperationsPerRequest. Its completion callback appends each chunk's results and sends the next
 * chunk until every input has a result, and the End forms wait for completion and return the
 * accumulated list in input order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    public partial class Session : IDisposable, IMapperContext
    {
        /// <summary>
        /// Blocks until every path has been translated, using default settings since none are
        /// passed; the returned list has one entry per path, in the same order.
        /// </summary>
        public List<BrowsePathResult> TranslateBrowsePath(
            IList<BrowsePath> pathsToTranslate
            )
        {
            IAsyncResult result = BeginTranslateBrowsePath(
                pathsToTranslate,
                null,
                null,
                null);

            return EndTranslateBrowsePath(result);
        }

        /// <summary>
        /// Same as the overload above but with caller-supplied settings; null settings are replaced
        /// by DefaultRequestSettings further down.
        /// </summary>
        public List<BrowsePathResult> TranslateBrowsePath(
            IList<BrowsePath> pathsToTranslate,
            RequestSettings settings)
        {
            IAsyncResult result = BeginTranslateBrowsePath(
                pathsToTranslate,
                settings,
                null,
                null);

            return EndTranslateBrowsePath(result);
        }

        /// <summary>
        /// Translates string paths relative to one starting node without any namespace remapping,
        /// because no namespace table is passed.
        /// </summary>
        public List<BrowsePathResult> TranslateBrowsePath(
            NodeId startingNodeId,
            IList<string> browsePaths)
        {
            IAsyncResult result = BeginTranslateBrowsePath(
                startingNodeId,
                browsePaths,
                null,
                null,
                null,
                null);

            return EndTranslateBrowsePath(result);
        }

        /// <summary>
        /// With a namespaceUris table, the namespace indexes inside the path strings are read
        /// against that table and rewritten to the session's own indexes before sending.
        /// </summary>
        public List<BrowsePathResult> TranslateBrowsePath(
            NodeId startingNodeId,
            IList<string> browsePaths,
            NamespaceTable namespaceUris,
            RequestSettings settings)
        {
            IAsyncResult result = BeginTranslateBrowsePath(
                startingNodeId,
                browsePaths,
                namespaceUris,
                settings,
                null,
                null);

            return EndTranslateBrowsePath(result);
        }

        /// <summary>
        /// Passes null settings, which the list-based overload replaces with
        /// DefaultRequestSettings.
        /// </summary>
        public IAsyncResult BeginTranslateBrowsePath(
            IList<BrowsePath> pathsToTranslate,
            AsyncCallback callback,
            object userData
            )
        {
            return BeginTranslateBrowsePath(
                pathsToTranslate,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// String-path form without namespace remapping or settings; forwards to the full overload
        /// below.
        /// </summary>
        public IAsyncResult BeginTranslateBrowsePath(
            NodeId startingNodeId,
            IList<string> browsePaths,
            AsyncCallback callback,
            object userData
            )
        {
            return BeginTranslateBrowsePath(
                startingNodeId,
                browsePaths,
                null,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// Converts each string path into a BrowsePath that starts at startingNodeId and follows,
        /// element by element, a reference to a target with the given browse name. It then hands
        /// the built list to the list-based Begin form. Null arguments throw before anything is
        /// sent.
        /// </summary>
        public IAsyncResult BeginTranslateBrowsePath(
            NodeId startingNodeId,
            IList<string> browsePaths,
            NamespaceTable namespaceUris,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (startingNodeId == null)
            {
                throw new ArgumentNullException("startingNodeId");
            }

            if (browsePaths == null)
            {
                throw new ArgumentNullException("browsePaths");
            }

            // One BrowsePath is built per input string, in the same order, so the results line up
            // with browsePaths.
            List<BrowsePath> pathsToTranslate = new List<BrowsePath>();

            foreach (string path in browsePaths)
            {
                // The string is split into qualified names, and each name becomes one step of the
                // relative path.
                QualifiedName[] elements = AbsoluteName.ToQualifiedNames(path);

                BrowsePath pathToTranslate = new BrowsePath();
                pathToTranslate.StartingNode = startingNodeId;

                foreach (QualifiedName element in elements)
                {
                    // Defaults to the name exactly as parsed, which is what is sent when no
                    // remapping applies.
                    QualifiedName browseName = element;

                    // adjust the namespace index as required.
                    if (namespaceUris != null && element.NamespaceIndex > 0 && element.NamespaceIndex < namespaceUris.Count)
                    {
                        // Remapping only runs for indexes from 1 up to namespaceUris.Count - 1;
                        // index 0 and indexes outside the caller's table keep their value
                        // unchanged. The URI is looked up in the session's NamespaceUris. For
                        // example, if the caller's table holds a URI at 2 and the session table
                        // holds it at 5, a parsed name with index 2 is sent with index 5.
                        string uri = namespaceUris[element.NamespaceIndex];
                        int index = NamespaceUris.IndexOf(uri);

                        if (index != -1)
                        {
                            browseName = new QualifiedName(element.Name, (ushort)index);
                        }
                        else
                        {
                            // A URI the session table does not contain gets UInt16.MaxValue
                            // instead of keeping the caller's index, which in the session table
                            // could name a different namespace.
                            browseName = new QualifiedName(element.Name, UInt16.MaxValue);
                        }
                    }

                    // Every step uses HierarchicalReferences with IncludeSubtypes true and
                    // IsInverse false, so any forward hierarchical reference can lead to the named
                    // target.
                    pathToTranslate.RelativePath.Elements.Add(new RelativePathElement()
                    {
                        ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                        IncludeSubtypes = true,
                        IsInverse = false,
                        TargetName = browseName,
                    });
                }

                pathsToTranslate.Add(pathToTranslate);
            }

            return BeginTranslateBrowsePath(
                pathsToTranslate,
                settings,
                callback,
                userData);
        }


        /// <summary>
        /// All translate overloads end in this list-based Begin form. It checks that the session is
        /// connected and the list is not null. It builds a request header only to take its
        /// TimeoutHint for the async result, records the session object current at this moment, and
        /// starts the first chunk.
        /// </summary>
        public IAsyncResult BeginTranslateBrowsePath(
            IList<BrowsePath> pathsToTranslate,
            RequestSettings settings,
            AsyncCallback callback,
            object userData
            )
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginTranslateBrowsePath(Count={0}, SessionId={1})", pathsToTranslate.Count, SessionId);
            }

            try
            {
                // validate context.
                CheckSessionState(Session.State.Connected);

                if (pathsToTranslate == null)
                {
                    throw new ArgumentNullException("pathsToTranslate");
                }

                // create a request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create an async result.
                TranslateBrowsePathAsyncResult result = new TranslateBrowsePathAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings,
                    PathsToTranslate = new BrowsePathCollection(pathsToTranslate),
                    CurrentPathsToTranslate = new BrowsePathCollection(),
                    Results = new List<BrowsePathResult>()
                };

                // Sends the first chunk from CurrentIndex zero; later chunks are sent from
                // OnTranslateBrowsePathComplete. The captured Session lets that callback tell
                // whether m_session was replaced while a request was outstanding.
                BeginTranslateBrowsePath(result);

                // return the result.
                return result;

            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginTranslateBrowsePath");
                }
            }
        }

        /// <summary>
        /// Blocks in WaitForComplete until the operation has completed or faulted, then returns the
        /// accumulated list. The IAsyncResult must come from a BeginTranslateBrowsePath call,
        /// otherwise the cast throws InvalidCastException.
        /// </summary>
        public List<BrowsePathResult> EndTranslateBrowsePath(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndTranslateBrowsePath(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                TranslateBrowsePathAsyncResult tb_result = (TranslateBrowsePathAsyncResult)result;

                return tb_result.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndTranslateBrowsePath");
                }
            }
        }

        /// <summary>
        /// Sends the next chunk of paths, starting at result.CurrentIndex. The chunk buffer is
        /// cleared first because the same collection object is reused for every round.
        /// </summary>
        private void BeginTranslateBrowsePath(
            TranslateBrowsePathAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginTranslateBrowsePath(SessionId={0})", m_sessionId);
            }

            try
            {
                result.CurrentPathsToTranslate.Clear();

                // chunk up the array of path to translate.
                int ii = result.CurrentIndex;

                // Stops once the chunk holds MaxOperationsPerRequest paths; zero means no limit,
                // so everything left goes in one request. With a limit of 100 and 250 paths, three
                // rounds send 100, 100 and 50, and CurrentIndex moves 0, 100, 200, 250.
                for (; ii < result.PathsToTranslate.Count; ii++)
                {
                    if (result.RequestSettings.MaxOperationsPerRequest != 0 &&
                        result.RequestSettings.MaxOperationsPerRequest <= result.CurrentPathsToTranslate.Count)
                    {
                        break;
                    }

                    result.CurrentPathsToTranslate.Add(result.PathsToTranslate[ii]);
                    // CurrentIndex advances once per added path, so it always marks the first path
                    // not yet sent, which the next round resumes from.
                    result.CurrentIndex++;
                }

                // create a header.
                RequestHeader requestHeader = GetRequestHeader(result.RequestSettings);

                // call service.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    // The logged range runs from CurrentIndex minus the chunk size through
                    // CurrentIndex - 1, for example [100 - 199] for the second chunk of 100.
                    TraceBase<TraceClientModuleInfo>.Data("-- Translate {0} nodes [{1} - {2}]", result.CurrentPathsToTranslate.Count, result.CurrentIndex - result.CurrentPathsToTranslate.Count, result.CurrentIndex - 1);
                }

                // The async result is passed as state so OnTranslateBrowsePathComplete can recover
                // it from AsyncState.
                result.Session.BeginTranslateBrowsePathsToNodeIds(
                    requestHeader,
                    result.CurrentPathsToTranslate,
                    OnTranslateBrowsePathComplete,
                    result);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginTranslateBrowsePath");
                }
            }
        }

        /// <summary>
        /// Runs when one chunk's response arrives. It ends the service call, appends this chunk's
        /// results, and either sends the next chunk or marks the whole operation complete. Any
        /// exception from ending the call, from validation or from sending the next chunk faults
        /// the async result instead of escaping from the callback.
        /// </summary>
        private void OnTranslateBrowsePathComplete(IAsyncResult call_result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnTranslateBrowsePathComplete(SessionId={0})", m_sessionId);
            }

            // extract async state.
            TranslateBrowsePathAsyncResult result = (TranslateBrowsePathAsyncResult)call_result.AsyncState;

            try
            {
                // complete the request - check if it was completed asynchronously.
                BrowsePathResultCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;

                // The response header is kept for its StringTable, which is used below to build
                // detailed status codes.
                ResponseHeader response = result.Session.EndTranslateBrowsePathsToNodeIds(
                    call_result,
                    out results,
                    out diagnosticInfos);

                // If m_session no longer refers to the session object that sent this chunk, the
                // operation is faulted with BadOperationAbandoned and no further chunks are sent.
                if (!Object.ReferenceEquals(result.Session, m_session))
                {
                    result.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check the response results.
                ClientBase.ValidateResponse(results, result.CurrentPathsToTranslate);
                // Both checks compare against CurrentPathsToTranslate, the chunk just sent, not
                // the full list, since each response covers only its own chunk.
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, result.CurrentPathsToTranslate);

                for (int ii = 0; ii < results.Count; ii++)
                {
                    // Only non-Good codes are rebuilt; ii is the index within this chunk, which
                    // matches the positions in this response's diagnosticInfos.
                    if (results[ii].StatusCode != StatusCodes.Good)
                    {
                        results[ii].StatusCode = new StatusCode(
                            results[ii].StatusCode,
                            ii,
                            diagnosticInfos,
                            response.StringTable);
                    }

                    // Results are appended in response order, so once every chunk is done the list
                    // follows the order of PathsToTranslate.
                    result.Results.Add(results[ii]);
                }

                // check if its necessary to invoke service again.
                if (result.Results.Count < result.PathsToTranslate.Count)
                {
                    // The result count decides whether another round is needed: with 250 paths and
                    // 200 results so far, the next chunk starts at CurrentIndex 200.
                    BeginTranslateBrowsePath(result);
                    return;
                }

                // signal that the operation completed.
                result.OperationCompleted();
            }
            catch (Exception e)
            {
                // complete the request, which could include logging an error.
                result.Fault(e);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnTranslateBrowsePathComplete");
                }
            }
        }

        /// <summary>
        /// Calls one method with no input arguments and default settings, returning its output
        /// arguments. A bad status throws StatusException, and the input argument errors are
        /// dropped.
        /// </summary>
        public List<Variant> Call(
            NodeId objectToCall,
            NodeId methodToCall)
        {
            List<StatusCode> inputArgumentErrors;
            List<Variant> outputArguments;

            var result = Call(objectToCall, methodToCall, null, null, out inputArgumentErrors, out outputArguments);

            if (StatusCode.IsBad(result))
            {
                throw new StatusException(result);
            }

            return outputArguments;
        }

        /// <summary>
        /// Forwards with null settings, meaning DefaultRequestSettings.
        /// </summary>
        public StatusCode Call(
            NodeId objectToCall,
            NodeId methodToCall,
            List<Variant> inputArguments,
            out List<StatusCode> inputArgumentErrors,
            out List<Variant> outputArguments)
        {
            return Call(
                objectToCall,
                methodToCall,
                inputArguments,
                null,
                out inputArgumentErrors,
                out outputArguments);
        }

        /// <summary>
        /// Wraps the single call in a one-element list and runs it through BeginCallList and
        /// EndCallList, so results[0] is the result for this call. A null inputArguments is sent as
        /// an empty collection. The method status is returned rather than thrown, and the argument
        /// errors and outputs come from that same result.
        /// </summary>
        public StatusCode Call(
            NodeId objectToCall,
            NodeId methodToCall,
            List<Variant> inputArguments,
            RequestSettings settings,
            out List<StatusCode> inputArgumentErrors,
            out List<Variant> outputArguments)
        {
            // create request.
            List<CallMethodRequest> methodsToCall = new List<CallMethodRequest>();
            

            methodsToCall.Add(new CallMethodRequest()
            {
                ObjectId = objectToCall,
                MethodId = methodToCall,
                InputArguments = (inputArguments != null) ? new VariantCollection(inputArguments) : new VariantCollection()
            });

            // call the service.
            var result = BeginCallList(methodsToCall, settings, null, null);
            var results = EndCallList(result);
            inputArgumentErrors = results[0].InputArgumentResults;
            outputArguments = results[0].OutputArguments;

            return results[0].StatusCode;
        }

        /// <summary>
        /// Asynchronous form of the single call; either EndCall overload reads the first entry of
        /// the list result it produces.
        /// </summary>
        public IAsyncResult BeginCall(
            NodeId objectToCall,
            NodeId methodToCall,
            List<Variant> inputArguments,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            // create request.
            List<CallMethodRequest> methodsToCall = new List<CallMethodRequest>();

            methodsToCall.Add(new CallMethodRequest()
            {
                ObjectId = objectToCall,
                MethodId = methodToCall,
                InputArguments = (inputArguments != null) ? new VariantCollection(inputArguments) : new VariantCollection()
            });

            // call the service.
            return BeginCallList(methodsToCall, settings, callback, userData);
        }

        /// <summary>
        /// Returns only the output arguments; the call's status and input argument errors are not
        /// returned by this overload, and the overload with out parameters exposes them.
        /// </summary>
        public List<Variant> EndCall(
            IAsyncResult result)
        {
            var results = EndCallList(result);
            return results[0].OutputArguments;
        }

        /// <summary>
        /// Returns the method status together with the argument details, matching the synchronous
        /// Call overload.
        /// </summary>
        public StatusCode EndCall(
            IAsyncResult result,
            out List<StatusCode> inputArgumentErrors,
            out List<Variant> outputArguments)
        {
            var results = EndCallList(result);
            inputArgumentErrors = results[0].InputArgumentResults;
            outputArguments = results[0].OutputArguments;

            return results[0].StatusCode;
        }

        /// <summary>
        /// Blocking form for any number of calls; the list has one result per request, in the same
        /// order.
        /// </summary>
        public List<CallMethodResult> CallList(
            IList<CallMethodRequest> methodsToCall,
            RequestSettings settings)
        {
            // call the service.
            IAsyncResult result = BeginCallList(methodsToCall, settings, null, null);

            // return the results.
            return EndCallList(result);
        }

        /// <summary>
        /// Checks that the session is connected and the list is not null, takes the timeout from
        /// the request header built from settings, and starts the first chunk. Unlike the translate
        /// form, MethodsToCall stores methodsToCall as given rather than a new collection.
        /// </summary>
        public IAsyncResult BeginCallList(
            IList<CallMethodRequest> methodsToCall,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginCall(Count={0}, SessionId={1})", methodsToCall.Count, m_sessionId);
            }

            try
            {
                // validate context.
                CheckSessionState(Session.State.Connected);

                if (methodsToCall == null)
                {
                    throw new ArgumentNullException("methodsToCall");
                }

                // create a request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create an async result.
                CallListAsyncResult result = new CallListAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Session = m_session,
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings,
                    MethodsToCall = methodsToCall,
                    CurrentMethodsToCall = new CallMethodRequestCollection(),
                    Results = new List<CallMethodResult>()
                };

                // Later chunks are sent from OnCallListComplete until every request has a result.
                BeginCallList(result);

                // return the result.
                return result;

            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginCall");
                }
            }
        }

        /// <summary>
        /// Waits for completion or fault, then returns the accumulated results; the IAsyncResult
        /// must come from BeginCallList or BeginCall, or the cast throws.
        /// </summary>
        public List<CallMethodResult> EndCallList(
            IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.EndCallList(SessionId={0})", m_sessionId);
            }

            try
            {
                AsyncResultBase.WaitForComplete(result);

                CallListAsyncResult cm_result = (CallListAsyncResult)result;

                return cm_result.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.EndCall");
                }
            }
        }

        /// <summary>
        /// Uses the same chunking as the translate path. It clears the reused chunk and takes up to
        /// MaxOperationsPerRequest requests from CurrentIndex, or all remaining requests if the
        /// limit is zero. It then sends them with OnCallListComplete as the callback.
        /// </summary>
        private void BeginCallList(
            CallListAsyncResult result
            )
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.BeginCallList(SessionId={0})", m_sessionId);
            }

            try
            {
                result.CurrentMethodsToCall.Clear();

                // chunk up the array.
                int ii = result.CurrentIndex;

                for (; ii < result.MethodsToCall.Count; ii++)
                {
                    if (result.RequestSettings.MaxOperationsPerRequest != 0 &&
                        result.RequestSettings.MaxOperationsPerRequest <= result.CurrentMethodsToCall.Count)
                    {
                        break;
                    }

                    result.CurrentMethodsToCall.Add(result.MethodsToCall[ii]);
                    // CurrentIndex marks the first request not yet sent, where the next round
                    // resumes.
                    result.CurrentIndex++;
                }

                // create a header.
                RequestHeader requestHeader = GetRequestHeader(result.RequestSettings);

                // call service.
                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBase<TraceClientModuleInfo>.Data("-- Call {0} methods [{1} - {2}]", result.CurrentMethodsToCall.Count, result.CurrentIndex - result.CurrentMethodsToCall.Count, result.CurrentIndex - 1);
                }

                result.Session.BeginCall(
                    requestHeader,
                    result.CurrentMethodsToCall,
                    OnCallListComplete,
                    result);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.BeginCallList");
                }
            }
        }

        /// <summary>
        /// Completion callback for one chunk of calls. It ends the service call and faults with
        /// BadOperationAbandoned if the session was replaced. Otherwise it validates against the
        /// chunk just sent, rebuilds non-Good status codes, and either sends the next chunk or
        /// completes.
        /// </summary>
        private void OnCallListComplete(IAsyncResult call_result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Session.OnCallListComplete(SessionId={0})", m_sessionId);
            }

            // extract async state.
            CallListAsyncResult result = (CallListAsyncResult)call_result.AsyncState;

            try
            {
                // complete the request - check if it was completed asynchronously.
                CallMethodResultCollection results = null;
                DiagnosticInfoCollection diagnosticInfos = null;

                ResponseHeader response = result.Session.EndCall(
                    call_result,
                    out results,
                    out diagnosticInfos);

                if (!Object.ReferenceEquals(result.Session, m_session))
                {
                    result.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check the response results.
                ClientBase.ValidateResponse(results, result.CurrentMethodsToCall);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, result.CurrentMethodsToCall);

                for (int ii = 0; ii < results.Count; ii++)
                {
                    if (results[ii].StatusCode != StatusCodes.Good)
                    {
                        results[ii].StatusCode = new StatusCode(
                            results[ii].StatusCode,
                            ii,
                            diagnosticInfos,
                            response.StringTable);

                        // When the call itself is not Good, each non-Good input argument result is
                        // also rebuilt. It uses its own position jj and the call's
                        // InputArgumentDiagnosticInfos rather than the response-level diagnostics.
                        // Input argument results of a Good call are left as received.
                        if (results[ii].InputArgumentResults != null)
                        {
                            for (int jj = 0; jj < results[ii].InputArgumentResults.Count; jj++)
                            {
                                if (results[ii].InputArgumentResults[jj] != StatusCodes.Good)
                                {
                                    results[ii].InputArgumentResults[jj] = new StatusCode(
                                        results[ii].InputArgumentResults[jj],
                                        jj,
                                        results[ii].InputArgumentDiagnosticInfos,
                                        response.StringTable);
                                }
                            }
                        }
                    }

                    result.Results.Add(results[ii]);
                }

                // check if its necessary to invoke service again.
                if (result.Results.Count < result.MethodsToCall.Count)
                {
                    // Continues with the next chunk while there are fewer results than requests;
                    // with a limit of 10 and 25 calls, rounds of 10, 10 and 5 run before
                    // completion.
                    BeginCallList(result);
                    return;
                }

                // signal that the operation completed.
                result.OperationCompleted();
            }
            catch (Exception e)
            {
                // complete the request, which could include logging an error.
                result.Fault(e);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Session.OnCallListComplete");
                }
            }
        }

        /// <summary>
        /// Blocking raw history read with default settings; it passes TimestampsToReturn.Neither,
        /// which the Begin form turns into Source.
        /// </summary>
        public List<HistoryDataReadResult> HistoryReadRaw(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details)
        {
            IAsyncResult result = BeginHistoryReadRaw(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                null,
                null);

            return EndHistoryReadRaw(result);
        }

        /// <summary>
        /// Blocking form that takes the caller's timestamps choice and settings.
        /// </summary>
        public List<HistoryDataReadResult> HistoryReadRaw(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings)
        {
            IAsyncResult result = BeginHistoryReadRaw(
                nodesToRead,
                details,
                timestampsToReturn,
                settings,
                null,
                null);

            return EndHistoryReadRaw(result);
        }

        public IAsyncResult BeginHistoryReadRaw(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details,
            AsyncCallback callback,
            object userData
            )
        {
            return BeginHistoryReadRaw(
                nodesToRead,
                details,
                TimestampsToReturn.Neither,
                null,
                callback,
                userData);
        }

        /// <summary>
        /// Validates that the session is connected, that nodesToRead has at least one entry and
        /// that details is given. An empty list throws ArgumentNullException just as null does. It
        /// then builds the async result and starts the read.
        /// </summary>
        public IAsyncResult BeginHistoryReadRaw(
            IList<HistoryReadValueId> nodesToRead,
            ReadRawModifiedDetails details,
            TimestampsToReturn timestampsToReturn,
            RequestSettings settings,
            AsyncCallback callback,
            object userData
            )
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Session.BeginHistoryReadRaw(Count={0}, SessionId={1})", nodesToRead.Count, m_sessionId);
            }

            try
            {
                // validate context.
                CheckSessionState(Session.State.Connected);

                if (nodesToRead == null || nodesToRead.Count == 0)
                {
                    throw new ArgumentNullException("nodesToRead");
                }

                if (details == null)
                {
                    throw new ArgumentNullException("details");
                }

                // initialize settings.
                settings = (settings == null) ? DefaultRequestSettings : settings;

                // create an async result.
                HistoryReadDataAsyncResult result = new HistoryReadDataAsyncResult(callback, userData, settings.OperationTimeout)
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

                // Unlike translate and call, this async result's timeout is
                // settings.OperationTimeout, not a request header TimeoutHint.
                // TimestampsToReturn.Neither has been replaced by Source, and
                // ReleaseContinuationPoints starts false before BeginHistoryReadData sends the
                // read.
                BeginHistoryReadData(result);

                // return the result.
                return result;

            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Session.BeginHistoryReadRaw");
                }
            }
        }
    }
}
