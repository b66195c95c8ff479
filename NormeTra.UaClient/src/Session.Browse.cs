using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
   /// <summary>
   /// Provides methods to communicate with an OPC UA server.
   /// </summary>
   /// <remarks>
   /// The session class is the main entry point for client/server communication. 
   /// The SessionFactory class provides methods to create a session. 
   /// </remarks>
   public partial class Session : IDisposable, IMapperContext
   {
      #region ChangeUser
      /// <summary>
      /// Handles the complete event for an asynchronous ActivateSession operation.
      /// </summary>
      private void OnChangeUserComplete(IAsyncResult result)
      {
         if (TraceClientModule.IncludeProgramFlow)
         {
            TraceClientModule.ProgramFlow("=> Session.OnChangeUserComplete(SessionId={0})", m_sessionId);
         }
            
         // AsyncState carries the operation object passed to BeginActivateSession. Its Session is
         // used to finish the call, so the channel that started it is the one that completes it.
         ChangeUserAsyncResult operation = (ChangeUserAsyncResult)result.AsyncState;

         try
         {
            byte[] serverNonce;
            StatusCodeCollection results;
            DiagnosticInfoCollection diagnosticInfos;

            // EndActivateSession runs before the state check, so the pending service call is
            // always completed. A failure there reaches the catch block and faults the operation.
            operation.Session.EndActivateSession(
                result,
                out serverNonce,
                out results,
                out diagnosticInfos);

            // check for potential race conditions.
            if (m_state != State.Connected || operation.IsCompleted)
            {
                // The reply is discarded if the session has left the Connected state or the
                // operation has already finished. This stops a late reply from changing the user
                // of a session that is closing or has been reset.
                operation.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            // The identity and the nonce are updated together under the lock. Other code that
            // takes m_lock therefore never sees a new user with an old nonce.
            lock (m_lock)
            {
                this.UserIdentity = operation.UserIdentity;
                // The new server nonce is stored on the session for later requests and also copied
                // to the operation for the caller.
                m_serverNonce = operation.ServerNonce = serverNonce;
            }

            operation.OperationCompleted();
         }
         catch (Exception e)
         {
            operation.Fault(e);
         }
         finally
         {
            if (TraceClientModule.IncludeProgramFlow)
            {
               TraceClientModule.ProgramFlow("<= Session.OnChangeUserComplete");
            }
         }
      }
      #endregion

      #region Browse
      /// <summary>
      /// Conducts a synchronous browse operation.
      /// </summary>
      /// <param name="nodeToBrowse">The node to browse.</param>
      /// <param name="browseContext">The context describing what to browse.</param>
      /// <param name="settings">The settings to use when sending the request.</param>
      /// <param name="continuationPoint">Connects multiple calls to Browse().</param>
      /// <returns>The returned references.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<ReferenceDescription> Browse(
          NodeId nodeToBrowse,
          BrowseContext browseContext,
          RequestSettings settings,
          out byte[] continuationPoint)
      {
          var result = BeginBrowse(nodeToBrowse, browseContext, settings, null, null);
          return EndBrowse(result, out continuationPoint);
      }

      /// <summary>
      /// Conducts a synchronous browse operation.
      /// </summary>
      /// <param name="nodeToBrowse">The node to browse.</param>
      /// <param name="browseContext">The context describing what to browse.</param>
      /// <param name="continuationPoint">Connects multiple calls to Browse().</param>
      /// <returns>The returned references.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<ReferenceDescription> Browse(
          NodeId nodeToBrowse,
          BrowseContext browseContext,
          out byte[] continuationPoint)
      {
          var result = BeginBrowse(nodeToBrowse, browseContext, null, null, null);
          return EndBrowse(result, out continuationPoint);
      }

      /// <summary>
      /// Conducts a synchronous browse operation.
      /// </summary>
      /// <param name="nodeToBrowse">The node to browse.</param>
      /// <param name="continuationPoint">Connects multiple calls to Browse().</param>
      /// <returns>The returned references.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<ReferenceDescription> Browse(
          NodeId nodeToBrowse,
          out byte[] continuationPoint
          )
      {
          // Default browse: forward hierarchical references including subtypes.
          // MaxReferencesToReturn 0 puts no client limit on the count, NodeClassMask 0 allows
          // every node class, and all result fields are requested.
          var browseContext = new BrowseContext {
              ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
              BrowseDirection = BrowseDirection.Forward,
              IncludeSubtypes = true,
              MaxReferencesToReturn = 0,
              NodeClassMask = 0,
              ResultMask = (uint)(BrowseResultMask.All)
          };
          var result = BeginBrowse(nodeToBrowse, browseContext, null, null, null);
          return EndBrowse(result, out continuationPoint);
      }

      /// <summary>
      /// Begins an asynchronous browse operation.
      /// </summary>
      /// <param name="nodeToBrowse">The node to browse.</param>
      /// <param name="callback">The callback to used when the operation completes.</param>
      /// <param name="userData">The user supplied state data.</param>
      /// <returns>The IAsyncResult which is used to identify the operation on the session during subsequent calls.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public IAsyncResult BeginBrowse(
          NodeId nodeToBrowse,
          AsyncCallback callback,
          object userData)
      {
          // Same defaults as the synchronous overload, so the sync and async forms browse the same
          // way.
          var browseContext = new BrowseContext {
              ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
              BrowseDirection = BrowseDirection.Forward,
              IncludeSubtypes = true,
              MaxReferencesToReturn = 0,
              NodeClassMask = 0,
              ResultMask = (uint)(BrowseResultMask.All)
          };
          return BeginBrowse(nodeToBrowse, browseContext, null, callback, userData);
      }

      /// <summary>
      /// Begins an asynchronous browse operation.
      /// </summary>
      /// <param name="nodeToBrowse">The node to browse.</param>
      /// <param name="browseContext">The context describing what to browse.</param>
      /// <param name="callback">The callback to used when the operation completes.</param>
      /// <param name="userData">The user supplied state data.</param>
      /// <returns>The IAsyncResult which is used to identify the operation on the session during subsequent calls.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public IAsyncResult BeginBrowse(
          NodeId nodeToBrowse,
          BrowseContext browseContext,
          AsyncCallback callback,
          object userData)
      {
          return BeginBrowse(nodeToBrowse, browseContext, null, callback, userData);
      }


      /// <summary>
      /// Begins an asynchronous browse operation.
      /// </summary>
      /// <param name="nodeToBrowse">The node to browse.</param>
      /// <param name="browseContext">The context describing what to browse.</param>
      /// <param name="settings">The settings to use when sending the request.</param>
      /// <param name="callback">The callback to used when the operation completes.</param>
      /// <param name="userData">The user supplied state data.</param>
      /// <returns>The IAsyncResult which is used to identify the operation on the session during subsequent calls.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public IAsyncResult BeginBrowse(
          NodeId nodeToBrowse, BrowseContext browseContext,
         RequestSettings settings,
         AsyncCallback callback,
         object userData)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
             TraceClientModule.InterfaceCall("=> Session.BeginBrowse(SessionId={0})", m_sessionId);
         }

         try
         {
            CheckSessionState(State.Connected);

            // create request.
            RequestHeader requestHeader = GetRequestHeader(settings);

            // A null context falls back to a default BrowseContext, so the call still sends a
            // valid request.
            if (browseContext == null)
            {
                browseContext = new BrowseContext();
            }

            // create async result.
            BrowseAsyncResult result = new BrowseAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
            result.Session = m_session;
            // The settings that were in use are kept on the result, so later requests built from
            // this operation use the same defaults.
            result.RequestSettings = settings == null ? DefaultRequestSettings : settings;

            // prepare nodes to browse.
            result.NodesToBrowse = new BrowseDescriptionCollection();

            // Exactly one node is sent. The completion handler reads only results[0], which relies
            // on that single entry.
            result.NodesToBrowse.Add(
               new BrowseDescription()
               {
                   NodeId = nodeToBrowse,
                   BrowseDirection = browseContext.BrowseDirection,
                   ReferenceTypeId = browseContext.ReferenceTypeId,
                   IncludeSubtypes = browseContext.IncludeSubtypes,
                   NodeClassMask = browseContext.NodeClassMask,
                   ResultMask = browseContext.ResultMask
               }
            );

            // call service.
            result.Session.BeginBrowse(
               requestHeader,
                browseContext.View,
                browseContext.MaxReferencesToReturn,
               result.NodesToBrowse,
               OnBrowseComplete,
               result);

            return result;
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("<= Session.BeginBrowse");
            }
         }
      }

      /// <summary>
      /// Completes an asynchronous browse operation.
      /// </summary>
      /// <param name="result">The IAsyncResult returned by a previous call to BeginBrowse().</param>
      /// <param name="continuationPoint">Connects multiple calls to Browse().</param>
      /// <returns>The returned references.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<ReferenceDescription> EndBrowse(IAsyncResult result, out byte[] continuationPoint)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
             TraceClientModule.InterfaceCall("=> Session.EndBrowse(SessionId={0})", m_sessionId);
         }

         try
         {
            // wait for the request to complete.
            AsyncResultBase.WaitForComplete(result);

            // The cast fails if the IAsyncResult did not come from BeginBrowse or BeginBrowseNext.
            // Both of those create a BrowseAsyncResult.
            BrowseAsyncResult operation = (BrowseAsyncResult)result;

            // pass back results.
            continuationPoint = operation.ContinuationPoint;

            return operation.Results;
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("<= Session.EndBrowse");
            }
         }
      }

      /// <summary>
      /// Handles the Complete event for an asynchronous Browse operation.
      /// </summary>
      private void OnBrowseComplete(IAsyncResult result)
      {
         if (TraceClientModule.IncludeProgramFlow)
         {
             TraceClientModule.ProgramFlow("=> Session.OnBrowseComplete(SessionId={0})", m_sessionId);
         }

         BrowseAsyncResult operation = (BrowseAsyncResult)result.AsyncState;

         try
         {
            BrowseResultCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;

            ResponseHeader responseHeader = operation.Session.EndBrowse(
               result,
               out results,
               out diagnosticInfos);

            // check for error.
            if (!Object.ReferenceEquals(operation.Session, m_session))
            {
                operation.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            // check that the correct number of results were returned.
            ClientBase.ValidateResponse(results, operation.NodesToBrowse);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, operation.NodesToBrowse);

            // raise an exception if any operation failed.
            for (int ii = 0; ii < results.Count; ii++)
            {
               // This comparison is strict equality with Good, so even uncertain or other
               // good-with-info codes count as failures here.
               if (results[ii].StatusCode != StatusCodes.Good)
               {
                  throw new StatusException(new StatusCode(
                      results[ii].StatusCode,
                      ii,
                      diagnosticInfos,
                      responseHeader.StringTable));
               }
            }

            operation.ContinuationPoint = results[0].ContinuationPoint;
            // The references are copied into a new list, so the caller does not share the
            // collection decoded from the response.
            operation.Results = new List<ReferenceDescription>(results[0].References);

            operation.OperationCompleted();
         }
         catch (Exception e)
         {
             operation.Fault(e);
         }
         finally
         {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("<= Session.OnBrowseComplete");
            }
         }
      }
      #endregion

      #region BrowseNext
      /// <summary>
      /// Continues a browse operation with an optional requested MaxReferencesToReturn.
      /// </summary>
      /// <param name="continuationPoint">Identifies the browse operation/position.</param>
      /// <returns>The returned references.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<ReferenceDescription> BrowseNext(ref byte[] continuationPoint)
      {
         // begin the async operation.
         IAsyncResult result = BeginBrowseNext(continuationPoint, null, null, null);

         // wait for the request to complete.
         return EndBrowse(result, out continuationPoint);
      }

      /// <summary>
      /// Continues a browse operation with an optional requested MaxReferencesToReturn.
      /// </summary>
      /// <param name="settings">The settings to use when sending the request.</param>
      /// <param name="continuationPoint">Identifies the browse operation/position.</param>
      /// <returns>The returned references.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<ReferenceDescription> BrowseNext(RequestSettings settings, ref byte[] continuationPoint)
      {
         // begin the async operation.
         IAsyncResult result = BeginBrowseNext(continuationPoint, settings, null, null);

         // wait for the request to complete.
         return EndBrowse(result, out continuationPoint);
      }

      /// <summary>
      /// Begins an asynchronous browse operation.
      /// </summary>
      /// <param name="callback">The callback to used when the operation completes.</param>
      /// <param name="userData">The user supplied state data.</param>
      /// <param name="continuationPoint">Identifies the browse operation/position.</param>
      /// <returns>The IAsyncResult which is used to identify the operation on the session during subsequent calls.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public IAsyncResult BeginBrowseNext(
         byte[] continuationPoint,
         AsyncCallback callback,
         object userData)
      {
         return BeginBrowseNext(continuationPoint, null, callback, userData);
      }

      /// <summary>
      /// Begins an asynchronous browse operation.
      /// </summary>
      /// <param name="callback">The callback to used when the operation completes.</param>
      /// <param name="continuationPoint">Identifies the browse operation/position.</param>
      /// <param name="userData">The user supplied state data.</param>
      /// <param name="settings">The settings to use when sending the request.</param>
      /// <returns>The IAsyncResult which is used to identify the operation on the session during subsequent calls.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public IAsyncResult BeginBrowseNext(
         byte[] continuationPoint,
         RequestSettings settings,
         AsyncCallback callback,
         object userData)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
             TraceClientModule.InterfaceCall("=> Session.BeginBrowseNext(SessionId={0})", m_sessionId);
         }

         try
         {
            CheckSessionState(State.Connected);

            // create request.
            RequestHeader requestHeader = GetRequestHeader(settings);

            // create async result.
            BrowseAsyncResult result = new BrowseAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
            result.Session = m_session;
            result.RequestSettings = settings == null ? DefaultRequestSettings : settings;

            // prepare continuation points.
            result.ContinuationPoints = new ByteStringCollection();

            // One continuation point per request, so results[0] in the handler matches it.
            result.ContinuationPoints.Add(continuationPoint);

            // call service.
            result.Session.BeginBrowseNext(
               requestHeader,
               false,
               result.ContinuationPoints,
               OnBrowseNextComplete,
               result);

            return result;
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("<= Session.BeginBrowseNext");
            }
         }
      }

      /// <summary>
      /// Handles the Complete event for an asynchronous Browse operation.
      /// </summary>
      private void OnBrowseNextComplete(IAsyncResult result)
      {
         if (TraceClientModule.IncludeProgramFlow)
         {
            TraceClientModule.ProgramFlow("=> Session.OnBrowseNextComplete(SessionId={0})", m_sessionId);
         }

         BrowseAsyncResult operation = (BrowseAsyncResult)result.AsyncState;

         try
         {
            BrowseResultCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;

            ResponseHeader responseHeader = operation.Session.EndBrowseNext(
               result,
               out results,
               out diagnosticInfos);

            // check for error.
            if (!Object.ReferenceEquals(operation.Session, m_session))
            {
                operation.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            // check that the correct number of results were returned.
            ClientBase.ValidateResponse(results, operation.ContinuationPoints);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, operation.ContinuationPoints);

            // raise an exception if any operation failed.
            for (int ii = 0; ii < results.Count; ii++)
            {
               if (results[ii].StatusCode != StatusCodes.Good)
               {
                  throw new StatusException(new StatusCode(
                      results[ii].StatusCode,
                      ii,
                      diagnosticInfos,
                      responseHeader.StringTable));
               }
            }

            operation.ContinuationPoint = results[0].ContinuationPoint;
            operation.Results = new List<ReferenceDescription>(results[0].References);

            operation.OperationCompleted();
         }
         catch (Exception e)
         {
            operation.Fault(e);
         }
         finally
         {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("<= Session.OnBrowseNextComplete");
            }
         }
      }
      #endregion

      #region BrowseList
      /// <summary>
      /// Browses the next references for a collection of nodes.
      /// </summary>
      /// <param name="nodesToBrowse">The nodes to browse.</param>
      /// <returns>The browse results.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<List<ReferenceDescription>> BrowseList(List<BrowseDescription> nodesToBrowse)
      {
         // begin operation.
         IAsyncResult result = BeginBrowseList(null, nodesToBrowse, 0, null, null, null);

         // wait for completion.
         return EndBrowseList(result);
      }

      /// <summary>
      /// Browses the next references for a collection of nodes.
      /// </summary>
      /// <param name="view">The view in which to browse.</param>
      /// <param name="nodesToBrowse">The nodes to browse.</param>
      /// <param name="maxReferencesPerBrowse">The maximum number of references to return.</param>
      /// <param name="settings">The request parameters.</param>
      /// <returns>The browse results.</returns>
      /// <exception cref="ServiceResultException">Thrown if any communication or data error occurs.</exception>
      public List<List<ReferenceDescription>> BrowseList(ViewDescription view, List<BrowseDescription> nodesToBrowse, uint maxReferencesPerBrowse, RequestSettings settings)
      {
         // begin operation.
         IAsyncResult result = BeginBrowseList(view, nodesToBrowse, maxReferencesPerBrowse, settings, null, null);

         // wait for completion.
         return EndBrowseList(result);
      }

      /// <summary>
      /// Begins calling Browse/BrowseNext for a list of browse descriptions.
      /// The caller will receive a callback when the operation is completed.
      /// Any exceptions are reported when EndBrowseList() is invoked.
      /// </summary>
      /// <param name="nodesToBrowse">The nodes to browse.</param>
      /// <param name="callback">The callback to invoke when the operation completes.</param>
      /// <param name="userData">Data provided by the caller which is returned when the callback is invoked.</param>
      /// <returns>
      /// An object which can be used to track the progress of the request. 
      /// </returns>
      /// <remarks>
      /// To get the results of the operation the caller must invoke EndBrowseList() with the object
      /// returned by this method.
      /// </remarks>
      public IAsyncResult BeginBrowseList(List<BrowseDescription> nodesToBrowse, AsyncCallback callback, object userData)
      {
          return BeginBrowseList(null, nodesToBrowse, 0, null, callback, userData);
      }

      /// <summary>
      /// Begins calling Browse/BrowseNext for a list of browse descriptions.
      /// The caller will receive a callback when the operation is completed.
      /// Any exceptions are reported when EndBrowseList() is invoked.
      /// </summary>
      /// <param name="view">The view in which to browse.</param>
      /// <param name="nodesToBrowse">The nodes to browse.</param>
      /// <param name="maxReferencesPerBrowse">The maximum number of references to return.</param>
      /// <param name="settings">The request parameters.</param>
      /// <param name="callback">The callback to invoke when the operation completes.</param>
      /// <param name="userData">Data provided by the caller which is returned when the callback is invoked.</param>
      /// <returns>
      /// An object which can be used to track the progress of the request. 
      /// </returns>
      /// <remarks>
      /// To get the results of the operation the caller must invoke EndBrowseList() with the object
      /// returned by this method.
      /// </remarks>
      public IAsyncResult BeginBrowseList(
         ViewDescription view,
         List<BrowseDescription> nodesToBrowse,
         uint maxReferencesPerBrowse,
         RequestSettings settings,
         AsyncCallback callback,
         object userData)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
            TraceClientModule.InterfaceCall(
               "=> Session.BeginBrowseList(Count={0}, SessionId={1})",
               nodesToBrowse.Count,
               m_sessionId);
         }

         try
         {
            CheckSessionState(State.Connected);

            // create request.
            RequestHeader requestHeader = GetRequestHeader(settings);

            // create async result.
            BrowseListAsyncResult result = new BrowseListAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
            // The channel is captured now. Every follow-up request in the callback chain is sent
            // on this same object, and a channel swap aborts the chain.
            result.Session = m_session;
            // The view passed to the service is never null. An empty ViewDescription stands in
            // when the caller gives none.
            result.View = view == null ? new ViewDescription() : view; // request may have null view.
            result.NodesToBrowse = nodesToBrowse;
            result.NodesToReBrowse = new BrowseDescriptionCollection();
            result.NodesToReBrowseIndex = new List<int>();
            result.ContinuationPoints = new ByteStringCollection();
            result.MaxReferencesPerBrowse = maxReferencesPerBrowse;
            result.RequestSettings = settings == null ? DefaultRequestSettings : settings;

            // create empty collections to point to all of the references.
            result.CurrentNodesToBrowse = new BrowseDescriptionCollection();
            result.CurrentNodesToBrowseIndex = new List<int>();

            result.References = new List<List<ReferenceDescription>>();

            // One null slot is added per input node, so References always has the same count as
            // the caller's list, and results can be found by the input index. An empty input list
            // sends a Browse with no nodes.
            for (int ii = 0; ii < result.NodesToBrowse.Count; ii++)
            {
               result.References.Add(null);

               // A MaxOperationsPerRequest of 0 means no limit. Otherwise only the first
               // MaxOperationsPerRequest nodes go in the first request. For example, with 10 nodes
               // and a limit of 4, nodes 0 to 3 are sent and CurrentIndex becomes 4.
               if (result.RequestSettings.MaxOperationsPerRequest == 0 || ii < result.RequestSettings.MaxOperationsPerRequest)
               {
                  result.CurrentNodesToBrowse.Add(result.NodesToBrowse[ii]);
                  result.CurrentNodesToBrowseIndex.Add(ii);
               }
            }

            // CurrentIndex is the first input node not yet sent. The completion callback uses it
            // to decide whether more batches are needed.
            result.CurrentIndex = result.CurrentNodesToBrowse.Count;

            // call service.
            result.Session.BeginBrowse(
               requestHeader,
               result.View,
               maxReferencesPerBrowse,
               result.CurrentNodesToBrowse,
               OnBrowseListComplete,
               result);

            // return result.
            return result;
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
               TraceClientModule.InterfaceCall("<= Session.BeginBrowseList");
            }
         }
      }

      /// <summary>
      /// Completes an asynchronous call to browse a list of nodes.
      /// </summary>
      /// <param name="result">The result object returned when the operation was invoked.</param>
      /// <returns>The results for each node.</returns>
      /// <exception cref="ServiceResultException">Thrown if the operation fails.</exception>
      /// <remarks>
      /// This method blocks until the operation completes. It throws an exception if the operation failed.
      /// </remarks>
      public List<List<ReferenceDescription>> EndBrowseList(IAsyncResult result)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
            TraceClientModule.InterfaceCall(
               "=> Session.EndBrowseList(SessionId={0})",
               m_sessionId);
         }

         try
         {
            // wait for the request to complete.
            AsyncResultBase.WaitForComplete(result);

            // References holds one entry per input node, in input order. An entry is null when
            // that node failed.
            BrowseListAsyncResult operation = (BrowseListAsyncResult)result;

            return operation.References;
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
               TraceClientModule.InterfaceCall("<= Session.EndBrowseList");
            }
         }
      }

      /// <summary>
      /// Called when a call to Browse or BrowseNext compleetes.
      /// </summary>
      private void OnBrowseListComplete(IAsyncResult result)
      {
         if (TraceClientModule.IncludeProgramFlow)
         {
            TraceClientModule.ProgramFlow(
               "=> Session.OnBrowseListComplete(SessionId={0})",
               m_sessionId);
         }

         BrowseListAsyncResult operation = (BrowseListAsyncResult)result.AsyncState;

         try
         {
            BrowseResultCollection results = null;
            DiagnosticInfoCollection diagnosticInfos = null;

            // The same callback finishes both Browse and BrowseNext requests. The request is told
            // apart by whether ContinuationPoints is empty. BeginBrowseList and the branch that
            // starts a new Browse both leave it empty, and only the BrowseNext branch fills it. A
            // change to either branch must keep this rule, or the wrong End method will be called
            // on the result.
            if (operation.ContinuationPoints.Count > 0)
            {
                ResponseHeader responseHeader = operation.Session.EndBrowseNext(
                   result,
                   out results,
                   out diagnosticInfos);
            }
            else
            {
                ResponseHeader responseHeader = operation.Session.EndBrowse(
                   result,
                   out results,
                   out diagnosticInfos);
            }

            // check for error.
            if (!Object.ReferenceEquals(operation.Session, m_session))
            {
                operation.Fault(StatusCodes.BadOperationAbandoned);
                return;
            }

            // check that the correct number of results were returned.
            ClientBase.ValidateResponse(results, operation.CurrentNodesToBrowse);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, operation.CurrentNodesToBrowse);

            // check each result for an error.
            BrowseDescriptionCollection nodesToBrowse = new BrowseDescriptionCollection();
            List<int> nodesToBrowseIndex = new List<int>();
            ByteStringCollection continuationPoints = new ByteStringCollection();

            // prepare to start another request.
            for (int ii = 0; ii < operation.CurrentNodesToBrowse.Count; ii++)
            {
               // Results line up by position with CurrentNodesToBrowse. CurrentNodesToBrowseIndex
               // maps each position back to the slot in the caller's list, so pages for the same
               // node build up in one list.
               List<ReferenceDescription> references = operation.References[operation.CurrentNodesToBrowseIndex[ii]];

               // A node whose entry is null has not been browsed yet in this pass. It gets an
               // empty list here, so a node with no references ends up as an empty list, not null.
               if (references == null)
               {
                  operation.References[operation.CurrentNodesToBrowseIndex[ii]] = references = new List<ReferenceDescription>();
               }

               // check for an operation level error.
               if (results[ii].StatusCode == StatusCodes.BadNoContinuationPoints)
               {
                  // mark result so that the node will be browsed again.
                  operation.References[operation.CurrentNodesToBrowseIndex[ii]] = null;

                  // add the node to retry.
                  operation.NodesToReBrowse.Add(operation.CurrentNodesToBrowse[ii]);
                  operation.NodesToReBrowseIndex.Add(operation.CurrentNodesToBrowseIndex[ii]);
                  continue;
               }

               // operation failed.
               if (StatusCode.IsBad(results[ii].StatusCode))
               {
                  operation.References[operation.CurrentNodesToBrowseIndex[ii]] = null;
                  continue;
               }
               
               // save the references.
               references.AddRange(results[ii].References);

               // check if more references.
               if (!ByteString.IsNull(results[ii].ContinuationPoint))
               {
                  // add the node to retry.
                  nodesToBrowse.Add(operation.CurrentNodesToBrowse[ii]);
                  nodesToBrowseIndex.Add(operation.CurrentNodesToBrowseIndex[ii]);
                  continuationPoints.Add(results[ii].ContinuationPoint);
               }
            }

            // create request.
            RequestHeader requestHeader = GetRequestHeader(operation.RequestSettings);

            // check if another browse operation required.
            if (continuationPoints.Count > 0)
            {
               operation.CurrentNodesToBrowse = nodesToBrowse;
               operation.CurrentNodesToBrowseIndex = nodesToBrowseIndex;
               operation.ContinuationPoints = continuationPoints;

               // call service.
               operation.Session.BeginBrowseNext(
                  requestHeader,
                  false,
                  continuationPoints,
                  OnBrowseListComplete,
                  operation);
            }
            else if (operation.CurrentIndex < operation.NodesToBrowse.Count || operation.NodesToReBrowse.Count > 0)
            {
               operation.CurrentNodesToBrowse = new BrowseDescriptionCollection();
               operation.CurrentNodesToBrowseIndex = new List<int>();
               operation.ContinuationPoints = new ByteStringCollection();

               // try the nodes that previously could not be browsed.
               if (operation.NodesToReBrowse.Count > 0)
               {
                  operation.CurrentNodesToBrowse.AddRange(operation.NodesToReBrowse);
                  operation.CurrentNodesToBrowseIndex.AddRange(operation.NodesToReBrowseIndex);
                  operation.NodesToReBrowse.Clear();
                  operation.NodesToReBrowseIndex.Clear();
               }

               // Fills the next batch after any retried nodes, so a retried node counts toward
               // MaxBrowsesPerRequest. CurrentIndex moves only for nodes taken here, and the next
               // pass resumes from that point. With MaxBrowsesPerRequest 0, every remaining node
               // goes in one request. The first batch in BeginBrowseList is capped by
               // RequestSettings.MaxOperationsPerRequest instead.
               for (int ii = operation.CurrentIndex; (operation.MaxBrowsesPerRequest == 0 || operation.CurrentNodesToBrowse.Count < operation.MaxBrowsesPerRequest) && ii < operation.NodesToBrowse.Count; ii++)
               {
                  operation.CurrentNodesToBrowse.Add(operation.NodesToBrowse[ii]);
                  operation.CurrentNodesToBrowseIndex.Add(ii);
                  operation.CurrentIndex++;
               }

               // call service.
               operation.Session.BeginBrowse(
                  requestHeader,
                  operation.View,
                  0,
                  operation.CurrentNodesToBrowse,
                  OnBrowseListComplete,
                  operation);
            }
            else
            {
               // operation completed.
               operation.OperationCompleted();
            }
         }
         catch (Exception e)
         {
             operation.Fault(e);
         }
         finally
         {
            if (TraceClientModule.IncludeProgramFlow)
            {
                TraceClientModule.ProgramFlow("<= Session.OnBrowseListComplete");
            }
         }
      }
      #endregion

      #region ReleaseBrowseContinuationPoints
      /// <summary>
      /// Releases a continuation point which has not been released.
      /// </summary>
      /// <param name="continuationPoint">
      /// The byte string which contains the continuation point of a 
      /// call to an browse operation which has not been released yet.
      /// </param>
      /// <exception cref="ServiceResultException">Thrown if the operation fails.</exception>
      /// <remarks>
      /// This method blocks until the operation completes. 
      /// It throws an exception if the operation failed.
      /// </remarks>
      public void ReleaseBrowseContinuationPoint(byte[] continuationPoint)
      {
         // begin the async operation.
         IAsyncResult result = BeginReleaseBrowseContinuationPoint(continuationPoint, null, null, null);

         // wait for the request to complete.
         EndReleaseBrowseContinuationPoint(result);
      }

      /// <summary>
      /// Releases a continuation point which has not been released.
      /// </summary>
      /// <param name="continuationPoint">
      /// The byte string which contains the continuation point of a 
      /// call to an browse operation which has not been released yet.
      /// </param>
      /// <param name="settings">The settings to use when sending the request.</param>
      /// <exception cref="ServiceResultException">Thrown if the operation fails.</exception>
      /// <remarks>
      /// This method blocks until the operation completes. 
      /// It throws an exception if the operation failed.
      /// </remarks>
      public void ReleaseBrowseContinuationPoint(byte[] continuationPoint, RequestSettings settings)
      {
         // begin the async operation.
         IAsyncResult result = BeginReleaseBrowseContinuationPoint(continuationPoint, settings, null, null);

         // wait for the request to complete.
         EndReleaseBrowseContinuationPoint(result);
      }

      /// <summary>
      /// Begins releasing a continuation point which has not been released.
      /// </summary>
      /// <param name="continuationPoint">
      /// The byte string which contains the continuation point of a 
      /// call to an browse operation which has not been released yet.
      /// </param>
      /// <param name="callback">
      /// An optional callback function which may be supplied by the caller. 
      /// If present, the based function is called once the release operation completes.
      /// </param>
      /// <param name="userData">The user supplied state data.</param>
      /// <returns>
      /// An Object that references the browse request and can be passed to the EndReleaseBrowseContinuationPoints function 
      /// to retrieve response values of the request.
      /// </returns>
      /// <exception cref="ServiceResultException">Thrown if the operation fails.</exception>
      public IAsyncResult BeginReleaseBrowseContinuationPoint(byte[] continuationPoint, AsyncCallback callback, object userData)
      {
         return BeginReleaseBrowseContinuationPoint(continuationPoint, null, callback, userData);
      }

      /// <summary>
      /// Begins releasing a continuation point which has not been released.
      /// </summary>
      /// <param name="continuationPoint">
      /// The byte string which contains the continuation point of a 
      /// call to an browse operation which has not been released yet.
      /// </param>
      /// <param name="callback">
      /// An optional callback function which may be supplied by the caller. 
      /// If present, the based function is called once the release operation completes.
      /// </param>
      /// <param name="userData">The user supplied state data.</param>
      /// <param name="settings">The settings to use when sending the request.</param>
      /// <returns>
      /// An Object that references the browse request and can be passed to the EndReleaseBrowseContinuationPoints function 
      /// to retrieve response values of the request.
      /// </returns>
      /// <exception cref="ServiceResultException">Thrown if the operation fails.</exception>
      public IAsyncResult BeginReleaseBrowseContinuationPoint(byte[] continuationPoint, RequestSettings settings, AsyncCallback callback, object userData)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
             TraceClientModule.InterfaceCall(
                 "=> Session.BeginReleaseBrowseContinuationPoint(SessionId={0})",
                 m_sessionId);
         }

         try
         {
            CheckSessionState(State.Connected);

            // create request.
            RequestHeader requestHeader = GetRequestHeader(settings);

            // create async result.
            BrowseAsyncResult result = new BrowseAsyncResult(callback, userData, (int)requestHeader.TimeoutHint);
            result.Session = m_session;
            result.RequestSettings = settings == null ? DefaultRequestSettings : settings;

            // prepare continuation points.
            result.ContinuationPoints = new ByteStringCollection();

            result.ContinuationPoints.Add(continuationPoint);

            // call service.
            result.Session.BeginBrowseNext(
               requestHeader,
               true,
               result.ContinuationPoints,
               OnBrowseNextComplete,
               result);

            return result;
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
                TraceClientModule.InterfaceCall("<= Session.BeginReleaseBrowseContinuationPoint");
            }
         }
      }

      /// <summary>
      /// Completes an asynchronous operation releasing a continuation point which has not been released.
      /// </summary>
      /// <param name="result">The result object returned when the operation was invoked.</param>
      /// <exception cref="ServiceResultException">Thrown if the operation fails.</exception>
      /// <remarks>
      /// This method blocks until the operation completes. 
      /// It throws an exception if the operation failed.
      /// </remarks>
      public void EndReleaseBrowseContinuationPoint(IAsyncResult result)
      {
         if (TraceClientModule.IncludeInterfaceCall)
         {
            TraceClientModule.InterfaceCall(
               "=> Session.EndReleaseBrowseContinuationPoint(SessionId={0})",
               m_sessionId);
         }

         try
         {
            // wait for the request to complete.
            AsyncResultBase.WaitForComplete(result);
         }
         finally
         {
            if (TraceClientModule.IncludeInterfaceCall)
            {
               TraceClientModule.InterfaceCall("<= Session.EndReleaseBrowseContinuationPoint");
            }
         }
      }
      #endregion
   }
}
