using System;

using System.Threading;


using System.Security.Authentication;

using NormeTra.UaBase;



namespace NormeTra.UaClient

{
	/// <summary>
	/// Invokes methods on a Session based on a connection that is created applicaiton is provided
	/// and managed as a connection to a GDS on a separate connection otherwise.
	/// </summary>
	public class SessionMethodHelper : IDisposable
	{
		#region Private Fields
		private ApplicationInstance m_application;
		private string              m_endpointUrl;
		private UserIdentity        m_adminCredentials;
		private Session             m_session;
		private ManualResetEvent    m_event;
		private bool                m_disposeSession;
		#endregion

		#region Public Functions
		/// <summary>
		/// Initializes the object with an application instance.
		/// </summary>
		public SessionMethodHelper(ApplicationInstance application)
		{
			if (application == null)
			{
				throw new ArgumentNullException("application");
			}
			
			m_application = application;
			m_event = new ManualResetEvent(false);
			// This helper creates its own sessions, so it owns them and must disconnect and
			// dispose them.
			m_disposeSession = true;

			DefaultRequestSettings = new RequestSettings() {
				OperationTimeout = 30000,
				DiagnosticsMasks = DiagnosticsMasks.SymbolicIdAndText,
			};
		}

		/// <summary>
		/// Initializes the object with a session.
		/// </summary>
		public SessionMethodHelper(Session session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			m_session = session;
			// The session belongs to the caller; Dispose only drops the reference and never
			// disconnects or disposes it.
			m_disposeSession = false;

			m_event = new ManualResetEvent(false);
			m_application = session.Application;
			// Status updates from the supplied session drive the connect event and
			// ServerStatusChanged, as for sessions built here.
			m_session.ConnectionStatusUpdate += Session_ConnectionStatusUpdate;

			// Copies the caller's timeout and batch limit so calls through this helper behave like
			// calls on that session.
			DefaultRequestSettings = new RequestSettings() {
				OperationTimeout = m_session.DefaultRequestSettings.OperationTimeout,
				MaxOperationsPerRequest = m_session.DefaultRequestSettings.MaxOperationsPerRequest,
				DiagnosticsMasks = DiagnosticsMasks.SymbolicIdAndText,
			};
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Frees any resources held by the object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// An overrideable version of the Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_session != null)
				{
					if (m_disposeSession)
					{
						try
						{
							// Short five second timeout so disposing does not hang on a server
							// that has stopped answering.
							m_session.Disconnect(SubscriptionCleanupPolicy.Delete, new RequestSettings() {OperationTimeout = 5000 });
						}
						catch (Exception)
						{
							// ignore error since that means server is not connected.
						}

						m_session.Dispose();
					}

					// Cleared in both branches so a session not owned here is no longer reachable
					// through this helper.
					m_session = null;
				}

				if (m_event != null)
				{
					m_event.Close();
					m_event = null;
				}
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the URL for the GDS endpoint.
		/// </summary>
		/// <value>The endpoint URL.</value>
		public string EndpointUrl 
		{
			get { return m_endpointUrl; }
			set { m_endpointUrl = value; }
		}

		/// <summary>
		/// The session used when calling service methods on the GDS.
		/// </summary>
		/// <value>The session.</value>
		public Session Session
		{
			get { return m_session; }
			private set { m_session = value; }
		}

		/// <summary>
		/// The default settings used when connecting to the server.
		/// </summary>
		public RequestSettings DefaultRequestSettings { get; set; }

		/// <summary>
		/// Gets the default timeout for operations performed on the GDS.
		/// </summary>
		/// <value>The default timeout in milliseoncds.</value>
		public int DefaultTimeout
		{
			get
			{
				if (DefaultRequestSettings != null)
				{
					return DefaultRequestSettings.OperationTimeout;
				}

				// Zero means no settings; Connect treats a zero timeout as wait forever.
				return 0;
			}
		}

		/// <summary>
		/// Gets or sets the administrative credentials to use when connecting to the GDS.
		/// </summary>
		/// <value>The administrative credentials.</value>
		public UserIdentity AdminCredentials
		{
			get { return m_adminCredentials; }
			set { m_adminCredentials = value; }
		}
		
		/// <summary>
		/// Whether the session is connected.
		/// </summary>
		/// <value>True if the session is in a connected state.</value>
		public bool IsConnected
		{ 
			get
			{
				if (m_session == null)
				{
					return false;
				}

				// A watchdog warning still counts as connected, since the session has not yet been
				// marked lost.
				return m_session.ConnectionStatus == ServerConnectionStatus.Connected ||
					   m_session.ConnectionStatus == ServerConnectionStatus.ConnectionWarningWatchdogTimeout;
			}
		}
		#endregion

		#region Public Events
		/// <summary>
		/// A event to receive notifications when the status of the session changes.
		/// </summary>
		/// <remarks>
		/// Any callbacks registered with this event must be prepared to be called on a worker thread.
		/// </remarks>
		public event EventHandler ServerStatusChanged;

		/// <summary>
		/// An event to receive notifications when administrator credentials are required.
		/// </summary>
		public event EventHandler<CredentialsRequiredEventArgs> AdminCredentialsRequired;
		#endregion

		#region Public Methods
		/// <summary>
		/// Connects to the server.
		/// </summary>
		/// <param name="timeout">The timeout.</param>
		public void Connect(int timeout)
		{
			// Reset before starting so a signal left from an earlier connect cannot end the wait
			// early.
			m_event.Reset();

			BeginConnect(null, null);
			
			if (timeout == 0)
			{ 
				// WaitOne takes -1 as an infinite wait, so zero means no limit rather than an
				// immediate timeout.
				timeout = -1;
			}

			if (!m_event.WaitOne(timeout, false))
			{
				// Tear down the pending session so a late completion does not leave a live
				// connection after the exception.
				Disconnect();
				throw new TimeoutException();
			}

			// The event fires on entering Connected or when the connect fails; this catches any
			// outcome other than Connected.
			if (!IsConnected)
			{
				Disconnect();
				throw new StatusException(StatusCodes.BadNotConnected, "A fatal error occurred when trying to connect to the GDS.");
			}
		}

		/// <summary>
		/// Begins an asynchronous operation to connect to the server.
		/// </summary>
		public void BeginConnect(
		    AsyncCallback     callback,
	        object            callbackData)
		{
			if (m_endpointUrl == null) throw new ArgumentNullException("endpoint", "An endpoint must be provided before connecting");

			// Any previous session is closed first so only one session is current and old status
			// events are filtered out.
			Disconnect();

			// the session to connect on.
			Session session = new Session(m_application);

			if (AdminCredentials == null)
			{
				// May return null when no handler is registered, giving a session with no user
				// identity; may also throw if the handler cancels.
				UserIdentity adminCredentials = RequestAdminCredentials();
				session.UserIdentity = adminCredentials;
			}
			else
			{ 
				session.UserIdentity = AdminCredentials;
			}
			
			// need to make some configuration changes to the default session settings.
			// the connect operation uses the "CreateSession" timeout for its default.
			session.UseDnsNameAndPortFromDiscoveryUrl = true;
			// One value sets both the secure channel timeout and the session's request timeout; a
			// non-positive setting falls back to 30000 ms.
			session.SecureChannelTimeout = session.DefaultRequestSettings.OperationTimeout = (DefaultRequestSettings.OperationTimeout > 0)?DefaultRequestSettings.OperationTimeout:30000;
			session.DefaultRequestSettings.DiagnosticsMasks = DiagnosticsMasks.SymbolicIdAndText;

			session.ConnectionStatusUpdate += Session_ConnectionStatusUpdate;

			// Stored before BeginConnect so status updates raised during the connect pass the
			// same-session check.
			m_session = session;

			// connect to the server.
			if (callback == null)
			{
				callback = OnConnectComplete;
				// With no caller callback, the session itself is passed as state so
				// OnConnectComplete can end the matching connect.
				callbackData = session;
			}

			session.BeginConnect(m_endpointUrl, SecuritySelection.BestAvailable, null, RetryInitialConnect.No, DefaultRequestSettings, callback, callbackData);
		}

		/// <summary>
		/// Disconnects from the server.
		/// </summary>
		public void Disconnect()
		{
			Session session = m_session;

			if (session != null)
			{
				session.Disconnect(SubscriptionCleanupPolicy.Delete);
				// Cleared after the disconnect call, so if it throws the reference is kept.
				m_session = null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the object should dispose the session when it closes it.
		/// </summary>
		/// <value>
		///   <c>true</c> if [dispose session]; otherwise, <c>false</c>.
		/// </value>
		protected bool MustCloseSession
		{
			get { return m_disposeSession; }
		}
		#endregion

		#region Protected Methods		

		/// <summary>
		/// Request the current administrator credentials.
		/// </summary>
		/// <returns>The credentials to use for the session.</returns>
		protected UserIdentity RequestAdminCredentials()
		{
			var handler = AdminCredentialsRequired;

			if (handler == null)
			{
				return null;
			}

			CredentialsRequiredEventArgs args = new CredentialsRequiredEventArgs(m_adminCredentials);
			handler(this, args);

			// Cancelling aborts the connect with BadOperationAbandoned before any credentials are
			// stored.
			if (args.CancelConnect)
			{
				throw new StatusException(StatusCodes.BadOperationAbandoned);
			}

			// Single-use credentials are handed to this session only and cleared, so the next
			// connect asks again.
			if (!args.SingleUse)
			{ 
				m_adminCredentials = args.Credentials;
			}
			else
			{
				m_adminCredentials = null;
			}

			return args.Credentials;
		}

		/// <summary>
		/// Called when the connect operation completes.
		/// </summary>
		private void OnConnectComplete(IAsyncResult result)
		{
			Session session = (Session)result.AsyncState;

			try
			{
				session.EndConnect(result);
			}
			catch (Exception e)
			{
				// Errors from a session that has since been replaced are expected and not traced.
				if (Object.ReferenceEquals(session, m_session))
				{
					TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error connecting to server.");
					m_event.Set();
				}
			}
		}

		/// <summary>
		/// Called when the disconnect operation completes.
		/// </summary>
		private void OnDisconnectComplete(IAsyncResult result)
		{
			Session session = (Session)result.AsyncState;

			try
			{
				session.EndDisconnect(result);
				// Not reached if EndDisconnect throws, so a failed disconnect leaves the session
				// undisposed.
				session.Dispose();
			}
			catch (Exception e)
			{
				if (Object.ReferenceEquals(session, m_session))
				{
					TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error disconnecting from server.");
				}
			}
		}

		/// <summary>
		/// Called when deleting a subscription has completed.
		/// </summary>
		/// <param name="result">The results.</param>
		private void OnDeleteSubscriptionComplete(IAsyncResult result)
		{
			Subscription subscription = (Subscription)result.AsyncState;

			try
			{
				subscription.EndDelete(result);
			}
			catch (Exception e)
			{
				if (Object.ReferenceEquals(subscription.Session, m_session))
				{
					TraceBase<TraceClientModuleInfo>.Error(e, "Unexpected error deleting subscription.");
				}
			}
		}
		
		/// <summary>
		/// Handles validation errors.
		/// </summary>
		private void Session_SessionValidationError(Session sender, SessionValidationEventArgs e)
		{
			if (!Object.ReferenceEquals(sender, this.Session))
			{
				return;
			}

			TraceBase<TraceClientModuleInfo>.Warning("A validation error occurred while connecting to the server. {0}.", e.Error.ToString(true));
			// Validation errors on the current session are logged and ignored so the connect can
			// continue.
			e.Ignore = true;
		}

		/// <summary>
		/// Called when the session changes connection state.
		/// </summary>
		private void Session_ConnectionStatusUpdate(Session sender, ServerConnectionStatusUpdateEventArgs e)
		{
			try
			{
				// Events from sessions that are no longer current are dropped so they cannot
				// signal a newer connect.
				if (!Object.ReferenceEquals(sender, this.Session))
				{
					return;
				}
			
				// Signals only on the transition into Connected, releasing a waiting Connect call.
				if (e.Status == ServerConnectionStatus.Connected && e.PreviousStatus != ServerConnectionStatus.Connected)
				{
					m_event.Set();
				}

				EventHandler callback = ServerStatusChanged;

				if (callback != null)
				{
					callback(this, new EventArgs());
				}
			}
			catch (Exception e2)
			{
				// Exceptions, including from ServerStatusChanged handlers, are traced here and
				// never reach the session's event thread.
				TraceBase<TraceClientModuleInfo>.Error(e2, "Unexpected error processing connection status update.");
			}
		}
		#endregion
	}
}
