using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using NormeTra.UaSchema;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
	/// <summary>
	/// A class that represents a OPC UA session.
	/// </summary>
	public partial class Session : IDisposable, IMapperContext
	{
		#region Delete Nodes

		private void BeginDeleteNodes(DeleteNodesAsyncResult ar)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.BeginDeleteNodes(SessionId={0})", m_sessionId);
			}
			
			// NOTE: No locks are required here since the SessionClient object is thread safe.
			// Also: No locks before calls to ClientBase - it is not thread safe and locks must be held during a call.
			try
			{
				// fill request.
				ar.CurrentNodesToDelete.Clear();

				// Copies the next slice starting at CurrentIndex into the reused request list.
				// MaxOperationsPerRequest of 0 means no cap. With a cap of 100 and 250 nodes, the
				// requests cover [0-99], [100-199] and [200-249]. CurrentIndex advances only for
				// items actually added, so the next call resumes exactly where this slice ended.
				for (int ii = ar.CurrentIndex; ii < ar.NodesToDelete.Count; ii++)
				{
					if (ar.RequestSettings.MaxOperationsPerRequest != 0 &&
						ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToDelete.Count)
					{
						break;
					}

					ar.CurrentNodesToDelete.Add(ar.NodesToDelete[ii]);
					ar.CurrentIndex++;
				}

				RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

				if (TraceClientModuleInfo.IncludeData)
				{
					// CurrentIndex already points past the slice, so the first index is
					// CurrentIndex minus the slice count, and the last is CurrentIndex - 1.
					TraceClientModuleInfo.Data("-- Delete {0} nodes [{1} - {2}]", ar.CurrentNodesToDelete.Count, ar.CurrentIndex - ar.CurrentNodesToDelete.Count, ar.CurrentIndex - 1);
				}

				ar.Session.BeginDeleteNodes(
					requestHeader,
					ar.CurrentNodesToDelete,
					OnDeleteNodesComplete,
					ar);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.BeginDeleteNodes");
				}
			}
		}

		private void OnDeleteNodesComplete(IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.OnDeleteNodesComplete(SessionId={0})", m_sessionId);
			}
			
			DeleteNodesAsyncResult ar = (DeleteNodesAsyncResult)result.AsyncState;

			try
			{
				StatusCodeCollection results;
				DiagnosticInfoCollection diagnosticInfos;

				ResponseHeader responseHeader = ar.Session.EndDeleteNodes(
					result,
					out results,
					out diagnosticInfos);
					
				// check if session was closed.
				if (!Object.ReferenceEquals(ar.Session, m_session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// validate results.
				ClientBase.ValidateResponse(results, ar.CurrentNodesToDelete);
				ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentNodesToDelete);

				// process response.
				for (int ii = 0; ii < results.Count; ii++)
				{
					// Only bad codes are expanded with diagnostic text, using the string table
					// from this response; index ii refers to the current slice, not to the whole
					// input list.
					if (results[ii] != StatusCodes.Good)
					{
						results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, responseHeader.StringTable);
					}

					ar.Results.Add(results[ii]);
				}

				// check if done.
				if (ar.Results.Count >= ar.NodesToDelete.Count)
				{
					ar.OperationCompleted();
					return;
				}

				// delete the rest of the nodes.
				BeginDeleteNodes(ar);
			}
			catch (Exception e)
			{
				// Any error, including validation mismatch, faults the whole operation; results
				// already gathered from earlier batches are not returned separately.
				ar.Fault(e);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.OnDeleteNodesComplete");
				}
			}
		}
		#endregion
		
		#region Delete References

		/// <summary>
		/// Removes the references from the server's address space.
		/// </summary>
		/// <param name="referencesToDelete">The references to delete.</param>
		/// <param name="settings">The settings (e.g. timeout or request handle) for the service request (can be null).</param>
		/// <returns>A list of result codes.</returns>
		public List<StatusCode> DeleteReferences(
			IList<DeleteReferencesItem> referencesToDelete,
			RequestSettings settings)
		{
			// The synchronous form blocks in EndDeleteReferences until every batch has finished or
			// the operation faulted.
			IAsyncResult result = BeginDeleteReferences(referencesToDelete, settings, null, null);

			return EndDeleteReferences(result);
		}

		/// <summary>
		/// Begins an asynchronous operation to remove the references from the server's address space.
		/// </summary>
		/// <param name="referencesToDelete">The references to delete.</param>
		/// <param name="settings">The settings (e.g. timeout or request handle) for the service request (can be null).</param>
		/// <param name="callback">The callable object that will be notified when the operation completes.</param>
		/// <param name="userData">The user data which can be tested in the callback.</param>
		public IAsyncResult BeginDeleteReferences(
			IList<DeleteReferencesItem> referencesToDelete,
			RequestSettings settings,
			AsyncCallback callback,
			object userData)
		{
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				// referencesToDelete.Count is read here before the null check below, so the trace
				// itself would throw on null input when interface tracing is enabled.
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginDeleteReferences(Count={0}, SessionId={1})", referencesToDelete.Count, m_sessionId);
			}

			try
			{
				CheckSessionState(State.Connected);

				// check params
				if (referencesToDelete == null) { throw new ArgumentNullException(nameof(referencesToDelete)); }

				// fill request
				RequestHeader requestHeader = GetRequestHeader(settings);

				// The operation is bound to the current m_session; completions compare against it
				// to detect a session swap. When settings is null, DefaultRequestSettings supplies
				// the per-request cap.
				var ar = new DeleteReferencesAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = m_session,
					RequestSettings = settings == null ? DefaultRequestSettings : settings,
					ReferencesToDelete = referencesToDelete,
					CurrentReferencesToDelete = new DeleteReferencesItemCollection(),
					Results = new List<StatusCode>(referencesToDelete.Count)
				};

				// begin operation.
				BeginDeleteReferences(ar);
				
				// return async result.
				return ar;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginDeleteReferences");
				}
			}
		}

		/// <summary>
		/// Finishes an asynchronous operation to delete references.
		/// </summary>
		/// <param name="result">The result returned by the asynchronous operation.</param>
		public List<StatusCode> EndDeleteReferences(
			IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndDeleteReferences(SessionId={0})", m_sessionId);
			}

			try
			{
				// Blocks until completion; a faulted operation is expected to surface its error
				// here before the cast and the Results read.
				AsyncResultBase.WaitForComplete(result);

				// wait for completion.
				DeleteReferencesAsyncResult ar = (DeleteReferencesAsyncResult)result;
				return ar.Results;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndDeleteReferences");
				}
			}
		}

		/// <summary>
		/// Begins an asynchronous operation to delete references from the address space.
		/// </summary>
		/// <param name="ar">The async result.</param>
		private void BeginDeleteReferences(DeleteReferencesAsyncResult ar)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.BeginDeleteReferences(SessionId={0})", m_sessionId);
			}
			
			// NOTE: No locks are required here since the SessionClient object is thread safe.
			// Also: No locks before calls to ClientBase - it is not thread safe and locks must be held during a call.
			try
			{
				// fill request.
				ar.CurrentReferencesToDelete.Clear();

				for (int ii = ar.CurrentIndex; ii < ar.ReferencesToDelete.Count; ii++)
				{
					if (ar.RequestSettings.MaxOperationsPerRequest != 0 &&
						ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentReferencesToDelete.Count)
					{
						break;
					}

					ar.CurrentReferencesToDelete.Add(ar.ReferencesToDelete[ii]);
					ar.CurrentIndex++;
				}

				RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

				if (TraceClientModuleInfo.IncludeData)
				{
					TraceClientModuleInfo.Data("-- Delete {0} references [{1} - {2}]", ar.CurrentReferencesToDelete.Count, ar.CurrentIndex - ar.CurrentReferencesToDelete.Count, ar.CurrentIndex - 1);
				}

				// CurrentReferencesToDelete is one list reused for every batch, so it must not be
				// cleared again until this request's completion has been validated against it.
				ar.Session.BeginDeleteReferences(
					requestHeader,
					ar.CurrentReferencesToDelete,
					OnDeleteReferencesComplete,
					ar);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.BeginDeleteReferences");
				}
			}
		}

		/// <summary>
		/// Handles the completion of an asynchronous operation to delete references from the address space.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnDeleteReferencesComplete(IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.OnDeleteReferencesComplete(SessionId={0})", m_sessionId);
			}
			
			DeleteReferencesAsyncResult ar = (DeleteReferencesAsyncResult)result.AsyncState;

			try
			{
				StatusCodeCollection results;
				DiagnosticInfoCollection diagnosticInfos;

				ResponseHeader responseHeader = ar.Session.EndDeleteReferences(
					result,
					out results,
					out diagnosticInfos);
					
				// check if session was closed.
				if (!Object.ReferenceEquals(ar.Session, m_session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// validate results.
				ClientBase.ValidateResponse(results, ar.CurrentReferencesToDelete);
				ClientBase.ValidateDiagnosticInfos(diagnosticInfos, ar.CurrentReferencesToDelete);

				// process response.
				for (int ii = 0; ii < results.Count; ii++)
				{
					if (results[ii] != StatusCodes.Good)
					{
						results[ii] = new StatusCode(results[ii], ii, diagnosticInfos, responseHeader.StringTable);
					}
					
					ar.Results.Add(results[ii]);
				}

				// check if done.
				if (ar.Results.Count >= ar.ReferencesToDelete.Count)
				{
					ar.OperationCompleted();
					return;
				}

				// delete the rest of the references.
				BeginDeleteReferences(ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.OnDeleteReferencesComplete");
				}
			}
		}
		#endregion

		#region Node Registration

		/// <summary>
		/// Registers the nodes.
		/// </summary>
		/// <param name="nodesToRegister">The nodes to register.</param>
		/// <param name="settings">The settings (e.g. timeout or request handle) for the service request (can be null).</param>
		/// <returns>A list of node identifiers that should be used for the registered nodes.</returns>
		public List<NodeId> RegisterNodes(
			IList<NodeId> nodesToRegister,
			RequestSettings settings)
		{
			IAsyncResult result = BeginRegisterNodes(nodesToRegister, settings, null, null);

			return EndRegisterNodes(result);
		}

		/// <summary>
		/// Begins an asynchronous operation to register nodes.
		/// </summary>
		/// <param name="nodesToRegister">The nodes to register.</param>
		/// <param name="settings">The settings (e.g. timeout or request handle) for the service request (can be null).</param>
		/// <param name="callback">The callable object that will be notified when the operation completes.</param>
		/// <param name="userData">The user data which can be tested in the callback.</param>
		public IAsyncResult BeginRegisterNodes(
			IList<NodeId> nodesToRegister,
			RequestSettings settings,
			AsyncCallback callback,
			object userData)
		{
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginRegisterNodes(Count={0}, SessionId={1})", nodesToRegister.Count, m_sessionId);
			}

			try
			{
				CheckSessionState(State.Connected);

				// check params
				if (nodesToRegister == null) { throw new ArgumentNullException(nameof(nodesToRegister)); }

				// fill request
				RequestHeader requestHeader = GetRequestHeader(settings);

				var ar = new RegisterNodesAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = m_session,
					RequestSettings = settings == null ? DefaultRequestSettings : settings,
					NodesToRegister = nodesToRegister,
					CurrentNodesToAdd = new NodeIdCollection(),
					Results = new List<NodeId>(nodesToRegister.Count)
				};

				// begin operation.
				BeginRegisterNodes(ar);
				
				// return async result.
				return ar;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginRegisterNodes");
				}
			}
		}

		/// <summary>
		/// Finishes an asynchronous operation to register nodes.
		/// </summary>
		/// <param name="result">The result returned by the asynchronous operation.</param>
		public List<NodeId> EndRegisterNodes(
			IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndRegisterNodes(SessionId={0})", m_sessionId);
			}

			try
			{
				AsyncResultBase.WaitForComplete(result);

				// wait for completion.
				RegisterNodesAsyncResult ar = (RegisterNodesAsyncResult)result;
				return ar.Results;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndRegisterNodes");
				}
			}
		}

		/// <summary>
		/// Begins an asynchronous operation to register nodes.
		/// </summary>
		/// <param name="ar">The async result.</param>
		private void BeginRegisterNodes(RegisterNodesAsyncResult ar)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.BeginRegisterNodes(SessionId={0})", m_sessionId);
			}
			
			// NOTE: No locks are required here since the SessionClient object is thread safe.
			// Also: No locks before calls to ClientBase - it is not thread safe and locks must be held during a call.
			try
			{
				// fill request.
				ar.CurrentNodesToAdd.Clear();

				for (int ii = ar.CurrentIndex; ii < ar.NodesToRegister.Count; ii++)
				{
					if (ar.RequestSettings.MaxOperationsPerRequest != 0 &&
						ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToAdd.Count)
					{
						break;
					}

					ar.CurrentNodesToAdd.Add(ar.NodesToRegister[ii]);
					ar.CurrentIndex++;
				}

				RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);

				if (TraceClientModuleInfo.IncludeData)
				{
					TraceClientModuleInfo.Data("-- Register {0} nodes [{1} - {2}]", ar.CurrentNodesToAdd.Count, ar.CurrentIndex - ar.CurrentNodesToAdd.Count, ar.CurrentIndex - 1);
				}

				ar.Session.BeginRegisterNodes(
					requestHeader,
					ar.CurrentNodesToAdd,
					OnRegisterNodesComplete,
					ar);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.BeginRegisterNodes");
				}
			}
		}

		/// <summary>
		/// Handles the completion of an asynchronous operation to register nodes.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnRegisterNodesComplete(IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.OnRegisterNodesComplete(SessionId={0})", m_sessionId);
			}
			
			RegisterNodesAsyncResult ar = (RegisterNodesAsyncResult)result.AsyncState;

			try
			{
				NodeIdCollection registeredNodeIds;

				ar.Session.EndRegisterNodes(
					result,
					out registeredNodeIds);
					
				// check if session was closed.
				if (!Object.ReferenceEquals(ar.Session, m_session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// validate response.
				ClientBase.ValidateResponse(registeredNodeIds, ar.CurrentNodesToAdd);

				// create objects.
				for (int ii = 0; ii < registeredNodeIds.Count; ii++)
				{
					// The returned ids are appended in request order, so Results[i] is the id to
					// use in place of NodesToRegister[i].
					ar.Results.Add(registeredNodeIds[ii]);
				}

				// check if done.
				if (ar.Results.Count >= ar.NodesToRegister.Count)
				{
					ar.OperationCompleted();
					return;
				}

				// register the rest of the nodes.
				BeginRegisterNodes(ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.OnRegisterNodesComplete");
				}
			}
		}

		/// <summary>
		/// Unregisters the nodes.
		/// </summary>
		/// <param name="nodesToUnregister">The nodes to unregister.</param>
		/// <param name="settings">The settings (e.g. timeout or request handle) for the service request (can be null).</param>
		public void UnregisterNodes(
			IList<NodeId> nodesToUnregister,
			RequestSettings settings)
		{
			IAsyncResult result = BeginUnregisterNodes(nodesToUnregister, settings, null, null);
			EndUnregisterNodes(result);
		}

		/// <summary>
		/// Begins an asynchronous operation to unregister nodes.
		/// </summary>
		/// <param name="nodesToUnregister">The nodes to unregister.</param>
		/// <param name="settings">The settings (e.g. timeout or request handle) for the service request (can be null).</param>
		/// <param name="callback">The callable object that will be notified when the operation completes.</param>
		/// <param name="userData">The user data which can be tested in the callback.</param>
		public IAsyncResult BeginUnregisterNodes(
			IList<NodeId> nodesToUnregister,
			RequestSettings settings,
			AsyncCallback callback,
			object userData)
		{
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.BeginUnregisterNodes(Count={0}, SessionId={1})", nodesToUnregister.Count, m_sessionId);
			}

			try
			{
				CheckSessionState(State.Connected);

				// check params
				if (nodesToUnregister == null) { throw new ArgumentNullException(nameof(nodesToUnregister)); }

				// fill request
				RequestHeader requestHeader = GetRequestHeader(settings);

				var ar = new UnregisterNodesAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
				{
					Session = m_session,
					RequestSettings = settings == null ? DefaultRequestSettings : settings,
					NodesToUnregister = nodesToUnregister,
					CurrentNodesToUnregister = new NodeIdCollection(),
					Results = new List<StatusCode>(nodesToUnregister.Count)
				};

				// begin operation.
				BeginUnregisterNodes(ar);
				
				// return async result.
				return ar;
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.BeginUnregisterNodes");
				}
			}
		}

		/// <summary>
		/// Finishes an asynchronous operation to unregister nodes.
		/// </summary>
		/// <param name="result">The result returned by the asynchronous operation.</param>
		public void EndUnregisterNodes(
			IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeInterfaceCall)
			{
				TraceClientModuleInfo.InterfaceCall("=> Session.EndUnregisterNodes(SessionId={0})", m_sessionId);
			}

			try
			{
				AsyncResultBase.WaitForComplete(result);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeInterfaceCall)
				{
					TraceClientModuleInfo.InterfaceCall("<= Session.EndUnregisterNodes");
				}
			}
		}

		/// <summary>
		/// Begins an asynchronous operation to unregister nodes.
		/// </summary>
		/// <param name="ar">The async result.</param>
		private void BeginUnregisterNodes(UnregisterNodesAsyncResult ar)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.BeginUnregisterNodes(SessionId={0})", m_sessionId);
			}
			
			// NOTE: No locks are required here since the SessionClient object is thread safe.
			// Also: No locks before calls to ClientBase - it is not thread safe and locks must be held during a call.
			try
			{
				// fill request.
				ar.CurrentNodesToUnregister.Clear();

				for (int ii = ar.CurrentIndex; ii < ar.NodesToUnregister.Count; ii++)
				{
					if (ar.RequestSettings.MaxOperationsPerRequest != 0 &&
						ar.RequestSettings.MaxOperationsPerRequest <= ar.CurrentNodesToUnregister.Count)
					{
						break;
					}

					ar.CurrentNodesToUnregister.Add(ar.NodesToUnregister[ii]);
					ar.CurrentIndex++;
				}

				RequestHeader requestHeader = GetRequestHeader(ar.RequestSettings);
				
				if (TraceClientModuleInfo.IncludeData)
				{
					TraceClientModuleInfo.Data("-- Unregister {0} nodes [{1} - {2}]", ar.CurrentNodesToUnregister.Count, ar.CurrentIndex - ar.CurrentNodesToUnregister.Count, ar.CurrentIndex - 1);
				}

				ar.Session.BeginUnregisterNodes(
					requestHeader,
					ar.CurrentNodesToUnregister,
					OnUnregisterNodesComplete,
					ar);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.BeginUnregisterNodes");
				}
			}
		}

		/// <summary>
		/// Handles the completion of an asynchronous operation to unregister nodes.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnUnregisterNodesComplete(IAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow("=> Session.OnUnregisterNodesComplete(SessionId={0})", m_sessionId);
			}
			
			UnregisterNodesAsyncResult ar = (UnregisterNodesAsyncResult)result.AsyncState;

			try
			{
				ar.Session.EndUnregisterNodes(result);
					
				// check if session was closed.
				if (!Object.ReferenceEquals(ar.Session, m_session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// create objects.
				for (int ii = 0; ii < ar.CurrentNodesToUnregister.Count; ii++)
				{
					ar.Results.Add(StatusCodes.Good);
				}

				// check if done.
				if (ar.Results.Count >= ar.NodesToUnregister.Count)
				{
					ar.OperationCompleted();
					return;
				}

				// unregister the rest of the nodes.
				BeginUnregisterNodes(ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.OnUnregisterNodesComplete");
				}
			}
		}
		#endregion

		#region Session Reactivation

		/// <summary>
		/// Re-creates the server channel for a lost session and starts ActivateSession on it.
		/// Completion is reported through OnReactivateSessionComplete, or through Fault when the
		/// setup itself throws and no retry is wanted.
		/// </summary>
		private void BeginReactivate(ReactivateAsyncResult result)
		{
			if (TraceClientModuleInfo.IncludeProgramFlow)
			{
				TraceClientModuleInfo.ProgramFlow(
					"=> Session.BeginReactivate(ConnectCounter={1}, SessionId={0})",
					m_sessionId,
					result.ConnectCounter);
			}

			// NOTE: No locks are required here since the SessionClient object is thread safe.
			// Also: No locks before calls to ClientBase - it is not thread safe and locks must be held during a call.
			try
			{
				// Tears down the current session and publish state under m_lock so no other thread
				// can issue a request on the old channel once it is being replaced. Recording this
				// attempt as m_currentReconnectRequest lets the failure path clear it only if no
				// newer attempt has replaced it.
				lock (m_lock)
				{
					// drop existing session.
					if (m_session != null)
					{
						m_session.Dispose();
						m_session = null;
					}

					// Pending publish requests belong to the dropped channel. They are discarded
					// and the publish loop is flagged inactive so publishing can be restarted
					// after reactivation.
					m_publishRequests.Clear();
					m_publishQueue.Clear();
					m_publishThreadActive = false;
					m_currentReconnectRequest = result;
				}

				// create a session on the server
				result.Session = SessionClient.Create(
					Application,
					result.Endpoint,
					GetEndpointConfiguration(result.RequestSettings),
					m_threadPool);

				// set up client challenge using server certificate from the version sent during create session
				SignatureData clientSignature = null;

				// A client signature is built only on secured endpoints; with
				// MessageSecurityMode.None, null is sent. It signs with the server certificate and
				// nonce carried on the reactivate result, so these must match the ones the server
				// issued for this session.
				if (result.Endpoint.SecurityMode != MessageSecurityMode.None)
				{
					clientSignature = GetClientSignature(
						result.Endpoint.SecurityPolicyUri,
						result.ServerCertificate,
						result.ServerNonce);
				}

				SignatureData userIdentitySignature = null;
				// The identity token and its signature are regenerated from the current
				// UserIdentity and the same server nonce, so reactivation always sends fresh
				// credentials rather than reusing the ones from the earlier activation.
				UserIdentityToken userIdentityToken = GetUserIdentityToken(
					UserIdentity,
					result.Endpoint,
					result.ServerCertificate,
					result.ServerNonce,
					out userIdentitySignature);

				// get the request header.
				RequestHeader requestHeader = GetRequestHeader(result.RequestSettings);

				// activate session.
				result.Session.BeginActivateSession(
					requestHeader,
					clientSignature,
					new SignedSoftwareCertificateCollection(),
					PreferredLocales != null ? new StringCollection(PreferredLocales) : new StringCollection(),
					new ExtensionObject(userIdentityToken),
					userIdentitySignature,
					OnReactivateSessionComplete,
					result);
			}
			catch (Exception e)
			{
				// ignore errors for old attempts.
				if (result.ConnectCounter < m_connectCounter)
				{
					result.Fault(e);
					return;
				}

				// report the failure.
				TraceClientModuleInfo.Error(e, "Error during BeginReactivate.");

				// remove current reconnect operation.
				lock (m_lock)
				{
					// Cleared only when this attempt is still the registered one, so a newer
					// reconnect that started meanwhile is not dropped.
					if (Object.ReferenceEquals(m_currentReconnectRequest, result))
					{
						m_currentReconnectRequest = null;
					}
				}

				// check if reconnect allowed.
				if (!ReconnectRequired(e, null))
				{
					result.Fault(e);
					return;
				}
			}
			finally
			{
				if (TraceClientModuleInfo.IncludeProgramFlow)
				{
					TraceClientModuleInfo.ProgramFlow("<= Session.BeginReactivate");
				}
			}
		}
		#endregion
	}
}
