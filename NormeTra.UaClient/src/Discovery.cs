#region Using Directives

using System;
using NormeTra.UaBase;
using ThreadPoolSettings = NormeTra.UaSchema.ThreadPoolSettings;

#endregion

namespace NormeTra.UaClient
{
    #region Discovery Class

    /// <summary>
    /// Client wrapper for OPC UA discovery client.
    /// </summary>
    public class Discovery : IDisposable
    {
        #region Constructors, Destructor, Initialization

        /// <summary>
        /// Initializes a discovery using the default application instance
        /// </summary>
        /// <remarks>
        /// The default application instance is started if it is not running yet.
        /// </remarks>
        public Discovery()
        {
            Application = ApplicationInstance.Default;

            // Start is called only when the instance is not already started. An application that
            // is already running is reused as is.
            if (!Application.IsStarted)
            {
                Application.Start(null, null);
            }

            // Initialize must run after Application is set and started, because it reads the
            // application's thread pool and configuration.
            Initialize();
        }

        /// <summary>
        /// Initializes a discovery using the specified application instance.
        /// </summary>
        /// <param name="application">The application.</param>
        public Discovery(ApplicationInstance application)
        {
            Application = application;

            // The cast to Object forces a reference null check, so no user-defined equality
            // operator on ApplicationInstance is involved. A null application falls back to the
            // default instance.
            if ((Object)Application == null)
            {
                Application = ApplicationInstance.Default;
            }

            if (!Application.IsStarted)
            {
                // This follows the same rule as the default constructor: start only if the
                // instance is not running yet.
                Application.Start(null, null);
            }

            Initialize();
        }

        /// <summary>
        /// Called when the object is initialized.
        /// </summary>
        private void Initialize()
        {
            // assign default settings.
            SecureChannelTimeout = 120000;
            // The defaults are 30000 ms for operations and 120000 ms for the secure channel. The
            // request hint therefore stays below the cap unless one of the two is changed.
            DefaultRequestSettings = new RequestSettings();
            DefaultRequestSettings.DiagnosticsMasks = DiagnosticsMasks.ServiceAll;
            // Raising OperationTimeout above SecureChannelTimeout has no effect, because
            // GetRequestHeader caps the hint at SecureChannelTimeout.
            DefaultRequestSettings.OperationTimeout = 30000;
            DefaultRequestSettings.RequestId = 0;

            // create a private threadpool for the discovery object.
            m_threadPool = Application.ThreadPool;

            // A private pool is created only when the application has none. Dispose applies the
            // same test, so a pool owned by the application is never disposed here.
            if ((Object)m_threadPool == null)
            {
                uint minThreads = 10;
                uint maxConcurrent = 100;

                ThreadPoolSettings threadPoolSettings = Application.GetConfigurationExtension<ThreadPoolSettings>(true);

                if ((Object)threadPoolSettings != null)
                {
                    // A configured count above 0 is raised to at least 10; 0 keeps the default.
                    // MinThreadCount 4 gives 10, and 20 gives 20.
                    minThreads = (threadPoolSettings.MinThreadCount > 0) ? Math.Max(threadPoolSettings.MinThreadCount, 10) : minThreads;
                    // A configured count above 0 is raised to at least 100; 0 keeps the default.
                    // MaxRequestCount 50 gives 100, and 500 gives 500.
                    maxConcurrent = (threadPoolSettings.MaxRequestCount > 0) ? Math.Max(threadPoolSettings.MaxRequestCount, 100) : maxConcurrent;
                }

                maxConcurrent = Math.Max(maxConcurrent, 10);

                // create the discovery thread pool.
                m_threadPool = new ApplicationThreadPool((int)minThreads, (int)maxConcurrent);
                // The pool is named after the application so that its threads can be told apart
                // from those of other pools.
                m_threadPool.PoolName = Application.ApplicationName;
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases all managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is shown. Dispose(false) releases nothing, so suppressing finalization
            // only skips any finalizer a subclass may add.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Overridable method to release all managed resources.
        /// </summary>
        /// <param name="disposing">
        /// Set to <c>true</c> if called by Dispose, <c>false</c> if called by Finalizer.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The pool is released only when the application still has no pool of its own.
                // That is the only case in which Initialize created a private one.
                if ((Object)Application.ThreadPool == null)
                {
                    if ((Object)m_threadPool != null)
                    {
                        m_threadPool.Dispose();
                        m_threadPool = null;
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the application that is making the call.
        /// </summary>
        public ApplicationInstance Application { get; private set; }

        /// <summary>
        /// Gets or sets the default request settings.
        /// </summary>
        public RequestSettings DefaultRequestSettings { get; set; }

        /// <summary>
        /// Gets or sets the secure channel timeout.
        /// </summary>
        public int SecureChannelTimeout { get; set; }

        #endregion

        #region FindServers

        /// <summary>
        /// Returns a list of application descriptions supported by the discovery server.
        /// </summary>
        /// <param name="discoveryUrl">The discovery endpoint for the server.</param>
        public System.Collections.Generic.List<ApplicationDescription> FindServers(string discoveryUrl)
        {
            // This is a synchronous wrapper. It starts the request without a callback and blocks
            // in EndFindServers until completion or timeout.
            IAsyncResult result = BeginFindServers(
                discoveryUrl,
                null, // transportProfileUri
                null, // localeIds
                null, // applicationUris
                null, // settings
                null, // callback,
                null);

            return EndFindServers(result);
        }

        /// <summary>
        /// Returns a list of application descriptions supported by the discovery server.
        /// </summary>
        /// <param name="discoveryUrl">The discovery endpoint for the server.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="applicationUris">The application uris to search for.</param>
        /// <param name="settings">The settings to use when making the request.</param>
        public System.Collections.Generic.List<ApplicationDescription> FindServers(
            string discoveryUrl,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> applicationUris,
            RequestSettings settings)
        {
            IAsyncResult result = BeginFindServers(
                discoveryUrl,
                null, // transportProfileUri
                localeIds,
                applicationUris,
                settings,
                null, // callback,
                null);

            return EndFindServers(result);
        }


        /// <summary>
        /// Returns a list of application descriptions supported by the discovery server.
        /// </summary>
        /// <param name="discoveryUrl">The discovery endpoint for the server.</param>
        /// <param name="transportProfileUri">The transport profile to use.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="applicationUris">The application uris to search for.</param>
        /// <param name="settings">The settings to use when making the request.</param>
        public System.Collections.Generic.List<ApplicationDescription> FindServers(
            string discoveryUrl,
            string transportProfileUri,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> applicationUris,
            RequestSettings settings)
        {
            IAsyncResult result = BeginFindServers(
                discoveryUrl,
                transportProfileUri,
                localeIds,
                applicationUris,
                settings,
                null, // callback,
                null);

            return EndFindServers(result);
        }

        /// <summary>
        /// Begins an asynchronous call to find the application descriptions supported by a server.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="applicationUris">The application uris.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginFindServers(
            string discoveryUrl,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> applicationUris,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            return BeginFindServers(
                discoveryUrl,
                null, // tranportProfileUri
                localeIds,
                applicationUris,
                settings,
                callback,
                userData);
        }

        /// <summary>
        /// Begins an asynchronous call to find the application descriptions supported by a server.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="transportProfileUri">The transport profile to use.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="applicationUris">The application uris.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginFindServers(
            string discoveryUrl,
            string transportProfileUri,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> applicationUris,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.BeginFindServers(DiscoveryUrl={0})", discoveryUrl);
            }

            try
            {
                // Relative and null URLs are rejected before any client is created.
                // Uri.IsWellFormedUriString returns false for null, so a null URL also raises
                // ArgumentException.
                if (!Uri.IsWellFormedUriString(discoveryUrl, UriKind.Absolute))
                {
                    throw new ArgumentException("URL does not appear to be valid.", "discoveryUrl");
                }

                // create the request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create the discovery client.
                DiscoveryClient client = DiscoveryClient.Create(
                    Application,
                    GetEndpointConfiguration(settings),
                    GetDiscoveryUrlFromUrl(new Uri(discoveryUrl), transportProfileUri),
                    transportProfileUri,
                    m_threadPool);

                // The async result's timeout is the same capped hint that goes to the server, so
                // the client-side wait and the server-side hint agree. The request body gets the
                // caller's discoveryUrl string, not the adjusted discovery endpoint used to open
                // the connection.
                FindServersAsyncResult result = new FindServersAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Client = client,
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings
                };

                // start the asynchronous call.
                result.Client.BeginFindServers(
                    requestHeader,
                    discoveryUrl,
                    (localeIds != null) ? new StringCollection(localeIds) : new StringCollection(),
                    (applicationUris != null) ? new StringCollection(applicationUris) : new StringCollection(),
                    OnFindServersComplete,
                    result);

                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.BeginFindServers");
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous call to find the application descriptions supported by a server.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginFindServers(
            string discoveryUrl,
            AsyncCallback callback,
            object userData)
        {
            return BeginFindServers(
                discoveryUrl,
                null, // localeIds
                null, // applicationUris
                null, // settings
                callback,
                userData);
        }

        /// <summary>
        /// Called when the results of an asynchronous call is available.
        /// </summary>
        /// <param name="result">The async result.</param>
        private void OnFindServersComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Discovery.OnFindServersComplete()");
            }

            // AsyncState is the tracking object passed as state to Client.BeginFindServers. It is
            // not the result returned to the caller of this class.
            FindServersAsyncResult e = (FindServersAsyncResult)result.AsyncState;

            try
            {
                // get the results from the stack.
                ApplicationDescriptionCollection results = null;

                e.Client.EndFindServers(result, out results);

                // invoke the callback registered with the request object.
                e.Results = results;
                e.OperationCompleted();
            }
            catch (Exception exception)
            {
                // Every failure in the completion path, including a failed EndFindServers, is
                // handed to Fault instead of escaping on the completion thread.
                e.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Discovery.OnFindServersComplete");
                }
            }
        }

        /// <summary>
        /// Called when an asynchronous call is completed.
        /// </summary>
        /// <param name="result">The result.</param>
        public System.Collections.Generic.List<ApplicationDescription> EndFindServers(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.EndFindServers()");
            }

            try
            {
                // This blocks until OnFindServersComplete has called OperationCompleted or Fault.
                // A fault recorded there comes out of this wait, not out of the callback.
                try
                {
                    AsyncResultBase.WaitForComplete(result);
                }
                catch
                {
                    ((FindServersAsyncResult)result).Client.Dispose();
                    throw;
                }

                // The async result is disposed on return. It must not be used again after this
                // call.
                using (FindServersAsyncResult e = (FindServersAsyncResult)result)
                {
                    // The client timeout is shortened to 2000 ms just before Close, so shutting
                    // the client down uses this short limit instead of the request timeouts.
                    e.Client.DefaultOperationTimeout = 2000;
                    e.Client.Close();
                    e.Client.Dispose();

                    return e.Results;
                }
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.EndFindServers");
                }
            }
        }

        /// <summary>
        /// An object used to keep track of a request invocation.
        /// </summary>
        private class FindServersAsyncResult : AsyncResultBase
        {
            public FindServersAsyncResult(AsyncCallback callback, object userData, int timeout)
            :
                base(callback, userData, timeout)
            {
            }

            public DiscoveryClient Client { get; set; }
            public RequestSettings RequestSettings { get; set; }
            public System.Collections.Generic.List<ApplicationDescription> Results { get; set; }
        }
        #endregion

        #region GetEndpoints
        /// <summary>
        /// Returns the endpoints supported by a discovery server.
        /// </summary>
        /// <param name="discoveryUrl">The discovery endpoint for the server.</param>
        public System.Collections.Generic.List<EndpointDescription> GetEndpoints(string discoveryUrl)
        {
            // This is a synchronous wrapper. It blocks in EndGetEndpoints, which also closes and
            // disposes the client.
            IAsyncResult result = BeginGetEndpoints(
                discoveryUrl,
                null, // transportProfileUri
                null, // localeIds
                null, // profileUris
                null, // settings,
                null, // callback,
                null);

            return EndGetEndpoints(result);
        }

        /// <summary>
        /// Returns the endpoints supported by a discovery server.
        /// </summary>
        /// <param name="discoveryUrl">The discovery endpoint for the server.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="profileUris">The profiles required.</param>
        /// <param name="settings">The settings to use when making the request.</param>
        public System.Collections.Generic.List<EndpointDescription> GetEndpoints(
            string discoveryUrl,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> profileUris,
            RequestSettings settings)
        {
            IAsyncResult result = BeginGetEndpoints(
                discoveryUrl,
                null, // transportProfileUri
                localeIds,
                profileUris,
                settings,
                null, // callback,
                null);

            return EndGetEndpoints(result);
        }

        /// <summary>
        /// Returns the endpoints supported by a discovery server.
        /// </summary>
        /// <param name="discoveryUrl">The discovery endpoint for the server.</param>
        /// <param name="transportProfileUri">The transport profile to use when making the request.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="profileUris">The profiles required.</param>
        /// <param name="settings">The settings to use when making the request.</param>
        public System.Collections.Generic.List<EndpointDescription> GetEndpoints(
            string discoveryUrl,
            string transportProfileUri,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> profileUris,
            RequestSettings settings)
        {
            IAsyncResult result = BeginGetEndpoints(
                discoveryUrl,
                transportProfileUri,
                localeIds,
                profileUris,
                settings,
                null, // callback,
                null);

            return EndGetEndpoints(result);
        }

        /// <summary>
        /// Begins an asynchronous request to return a server's endpoints.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="profileUris">The profiles required.</param>
        /// <param name="settings">The settings to use when making the request.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginGetEndpoints(
            string discoveryUrl,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> profileUris,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            return BeginGetEndpoints(
                discoveryUrl,
                null, // transportProfileUri
                localeIds,
                profileUris,
                settings,
                callback,
                userData);
        }

        /// <summary>
        /// Begins an asynchronous request to return a server's endpoints.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="transportProfileUri">The transport profile to use when making the request.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="profileUris">The profiles required.</param>
        /// <param name="settings">The settings to use when making the request.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginGetEndpoints(
            string discoveryUrl,
            string transportProfileUri,
            System.Collections.Generic.List<string> localeIds,
            System.Collections.Generic.List<string> profileUris,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.BeginGetEndpoints(DiscoveryUrl={0})", discoveryUrl);
            }

            try
            {
                // This applies the same validation as BeginFindServers. The Uri constructor below
                // is reached only for well-formed absolute URLs.
                if (!Uri.IsWellFormedUriString(discoveryUrl, UriKind.Absolute))
                {
                    throw new ArgumentException("URL does not appear to be valid.", "discoveryUrl");
                }

                // create the request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create the discovery client.
                Uri discoveryEndpoint = GetDiscoveryUrlFromUrl(new Uri(discoveryUrl), transportProfileUri);

                DiscoveryClient client = DiscoveryClient.Create(
                    Application,
                    GetEndpointConfiguration(settings),
                    discoveryEndpoint,
                    transportProfileUri,
                    m_threadPool);

                // DiscoveryUrl keeps the adjusted endpoint, with "/discovery" possibly appended,
                // not the caller's string. EndGetMostSecureEndpoint later compares candidate
                // endpoints against its scheme and port. The adjustment never changes scheme or
                // port, so the comparison gives the same answer as with the original URL.
                GetEndpointsAsyncResult result = new GetEndpointsAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Client = client,
                    DiscoveryUrl = discoveryEndpoint,
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings
                };

                // start the asynchronous call.
                result.Client.BeginGetEndpoints(
                    requestHeader,
                    discoveryUrl,
                    (localeIds != null) ? new StringCollection(localeIds) : new StringCollection(),
                    (profileUris != null) ? new StringCollection(profileUris) : new StringCollection(),
                    OnGetEndpointsComplete,
                    result);

                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.BeginGetEndpoints");
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous request to return a server's endpoints.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginGetEndpoints(
            string discoveryUrl,
            System.AsyncCallback callback,
            object userData)
        {
            return BeginGetEndpoints(
                discoveryUrl,
                null, // localeIds
                null, // profileUris
                null, // settings
                callback,
                userData);
        }

        /// <summary>
        /// Called when the results of an asynchronous call is available.
        /// </summary>
        /// <param name="result">The async result.</param>
        private void OnGetEndpointsComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Discovery.OnGetEndpointsComplete()");
            }

            GetEndpointsAsyncResult e = (GetEndpointsAsyncResult)result.AsyncState;

            try
            {
                // get the results from the stack.
                EndpointDescriptionCollection results = null;

                e.Client.EndGetEndpoints(result, out results);

                if (TraceBase<TraceClientModuleInfo>.IncludeData)
                {
                    TraceBase<TraceClientModuleInfo>.Data("Discovery.OnGetEndpointsComplete");
                }

                // A null results collection throws here and is routed to Fault. Each transport
                // profile is normalized before it is traced, so the trace and the returned list
                // show the same value.
                foreach (EndpointDescription endpoint in results)
                {
                    endpoint.TransportProfileUri = TransportProfiles.NormalizeUri(endpoint.TransportProfileUri);

                    // A block is started for every endpoint even when data tracing is off. Each
                    // StartDataBlock is paired with the EndDataBlock at the end of the loop.
                    TraceBlock block = TraceBase<TraceClientModuleInfo>.StartDataBlock();

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "-- Endpoint {");
                    }

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "--    EndpointUrl={0}", endpoint.EndpointUrl);
                    }

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "--    SecurityLevel={0}", endpoint.SecurityLevel);
                    }

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "--    SecurityMode={0}", endpoint.SecurityMode);
                    }

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "--    SecurityPolicyUri={0}", endpoint.SecurityPolicyUri);
                    }

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "--    TransportProfileUri={0}", endpoint.TransportProfileUri);
                    }

                    if (TraceBase<TraceClientModuleInfo>.IncludeData)
                    {
                        TraceBase<TraceClientModuleInfo>.Data(block, "-- } Endpoint");
                    }

                    TraceBase<TraceClientModuleInfo>.EndDataBlock(block);
                }


                // invoke the callback registered with the request object.
                e.Results = results;
                e.OperationCompleted();
            }
            catch (Exception exception)
            {
                // Failures from EndGetEndpoints or from the normalization loop end up here. The
                // caller then gets them from EndGetEndpoints.
                e.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Discovery.OnGetEndpointsComplete");
                }
            }
        }

        /// <summary>
        /// Called when an asynchronous call is completed.
        /// </summary>
        /// <param name="result">The result.</param>
        public System.Collections.Generic.List<EndpointDescription> EndGetEndpoints(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.EndGetEndpoints()");
            }

            try
            {
                // This blocks until OnGetEndpointsComplete has finished or faulted. The client is
                // closed only after that, so the callback never sees a disposed client.
                try
                {
                    AsyncResultBase.WaitForComplete(result);
                }
                catch
                {
                    ((GetEndpointsAsyncResult)result).Client.Dispose();
                    throw;
                }

                GetEndpointsAsyncResult e = (GetEndpointsAsyncResult)result;

                e.Client.DefaultOperationTimeout = 2000;
                e.Client.Close();
                e.Client.Dispose();

                return e.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.EndGetEndpoints");
                }
            }
        }

        /// <summary>
        /// An object used to keep track of a request invocation.
        /// </summary>
        private class GetEndpointsAsyncResult : AsyncResultBase
        {
            public GetEndpointsAsyncResult(AsyncCallback callback, object userData, int timeout)
            :
                base(callback, userData, timeout)
            {
            }

            public DiscoveryClient Client { get; set; }
            public RequestSettings RequestSettings { get; set; }
            /// <summary>
            /// This is the adjusted discovery endpoint. It is used only as the scheme and port
            /// reference for endpoint selection.
            /// </summary>
            public Uri DiscoveryUrl { get; set; }
            public System.Collections.Generic.List<EndpointDescription> Results { get; set; }
        }
        #endregion

        #region FindServersOnNetwork

        /// <summary>
        /// Returns a list of servers that are available on the network.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        public System.Collections.Generic.List<ServerOnNetwork> FindServersOnNetwork(string discoveryUrl)
        {
            DateTime lastCounterResetTime;

            // A startingRecordId of 0 starts from the first record. In the OPC UA
            // FindServersOnNetwork service, a maxRecordsToReturn of 0 sets no client-side limit.
            IAsyncResult result = BeginFindServersOnNetwork(
                discoveryUrl,
                null, // transportProfileUri
                0, // startingRecordId,
                0, // maxRecordsToReturn
                null, // serverCapabilityFilter
                null, // settings
                null, // callback,
                null);

            return EndFindServersOnNetwork(result, out lastCounterResetTime);
        }

        /// <summary>
        /// Returns a list of servers that are available on the network.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="startingRecordId">The starting record id.</param>
        /// <param name="maxRecordsToReturn">The max records to return.</param>
        /// <param name="serverCapabilityFilter">The server capability filter.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="lastCounterResetTime">The last counter reset time.</param>
        public System.Collections.Generic.List<ServerOnNetwork> FindServersOnNetwork(
            string discoveryUrl,
            uint startingRecordId,
            uint maxRecordsToReturn,
            System.Collections.Generic.IList<string> serverCapabilityFilter,
            RequestSettings settings,
            out DateTime lastCounterResetTime)
        {
            IAsyncResult result = BeginFindServersOnNetwork(
                discoveryUrl,
                null, // transportProfileUri
                startingRecordId,
                maxRecordsToReturn,
                serverCapabilityFilter,
                settings,
                null, // callback,
                null);

            return EndFindServersOnNetwork(result, out lastCounterResetTime);
        }

        /// <summary>
        /// Returns a list of servers that are available on the network.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="transportProfileUri">The transport profile to use when making the request.</param>
        /// <param name="startingRecordId">The starting record id.</param>
        /// <param name="maxRecordsToReturn">The max records to return.</param>
        /// <param name="serverCapabilityFilter">The server capability filter.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="lastCounterResetTime">The last counter reset time.</param>
        public System.Collections.Generic.List<ServerOnNetwork> FindServersOnNetwork(
            string discoveryUrl,
            string transportProfileUri,
            uint startingRecordId,
            uint maxRecordsToReturn,
            System.Collections.Generic.IList<string> serverCapabilityFilter,
            RequestSettings settings,
            out DateTime lastCounterResetTime)
        {
            IAsyncResult result = BeginFindServersOnNetwork(
                discoveryUrl,
                transportProfileUri,
                startingRecordId,
                maxRecordsToReturn,
                serverCapabilityFilter,
                settings,
                null, // callback,
                null);

            return EndFindServersOnNetwork(result, out lastCounterResetTime);
        }

        /// <summary>
        /// Returns a list of servers that are available on the network.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="startingRecordId">The starting record id.</param>
        /// <param name="maxRecordsToReturn">The max records to return.</param>
        /// <param name="serverCapabilityFilter">The server capability filter.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginFindServersOnNetwork(
            string discoveryUrl,
            uint startingRecordId,
            uint maxRecordsToReturn,
            System.Collections.Generic.IList<string> serverCapabilityFilter,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            return BeginFindServersOnNetwork(
                discoveryUrl,
                null, // transportProfileUri
                startingRecordId,
                maxRecordsToReturn,
                serverCapabilityFilter,
                settings,
                callback,
                userData);
        }

        /// <summary>
        /// Returns a list of servers that are available on the network.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="transportProfileUri">The transport profile to use when making the request.</param>
        /// <param name="startingRecordId">The starting record id.</param>
        /// <param name="maxRecordsToReturn">The max records to return.</param>
        /// <param name="serverCapabilityFilter">The server capability filter.</param>
        /// <param name="settings">The request settings.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginFindServersOnNetwork(
            string discoveryUrl,
            string transportProfileUri,
            uint startingRecordId,
            uint maxRecordsToReturn,
            System.Collections.Generic.IList<string> serverCapabilityFilter,
            RequestSettings settings,
            AsyncCallback callback,
            object userData)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.BeginFindServersOnNetwork(DiscoveryUrl={0})", discoveryUrl);
            }

            try
            {
                // This applies the same validation as the other Begin methods. Exceptions from
                // here, from client creation or from starting the call propagate directly; the
                // finally block only traces.
                if (!Uri.IsWellFormedUriString(discoveryUrl, UriKind.Absolute))
                {
                    throw new ArgumentException("URL does not appear to be valid.", "discoveryUrl");
                }

                // create the request header.
                RequestHeader requestHeader = GetRequestHeader(settings);

                // create the discovery client.
                DiscoveryClient client = DiscoveryClient.Create(
                    Application,
                    GetEndpointConfiguration(settings),
                    GetDiscoveryUrlFromUrl(new Uri(discoveryUrl), transportProfileUri),
                    transportProfileUri,
                    m_threadPool);

                FindServersOnNetworkAsyncResult result = new FindServersOnNetworkAsyncResult(callback, userData, (int)requestHeader.TimeoutHint)
                {
                    Client = client,
                    RequestSettings = (settings == null) ? DefaultRequestSettings : settings
                };

                // start the asynchronous call.
                result.Client.BeginFindServersOnNetwork(
                    requestHeader,
                    startingRecordId,
                    maxRecordsToReturn,
                    (serverCapabilityFilter != null) ? new StringCollection(serverCapabilityFilter) : new StringCollection(),
                    OnFindServersOnNetworkComplete,
                    result);

                return result;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.BeginFindServersOnNetwork");
                }
            }
        }

        /// <summary>
        /// Begins an asynchronous request to return the servers that are available on the network.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginFindServersOnNetwork(
            string discoveryUrl,
            System.AsyncCallback callback,
            object userData)
        {
            return BeginFindServersOnNetwork(
                discoveryUrl,
                null, // transportProfileUri
                0, // startingRecordId
                0, // maxRecordsToReturn
                null, // serverCapabilityFilter
                null, // settings
                callback,
                userData);
        }

        /// <summary>
        /// Called when the results of an asynchronous call is available.
        /// </summary>
        /// <param name="result">The async result.</param>
        private void OnFindServersOnNetworkComplete(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceClientModuleInfo>.ProgramFlow("=> Discovery.OnFindServersOnNetworkComplete()");
            }

            FindServersOnNetworkAsyncResult e = (FindServersOnNetworkAsyncResult)result.AsyncState;

            try
            {
                // get the results from the stack.
                DateTime lastCounterResetTime;
                ServerOnNetworkCollection results = null;

                // lastCounterResetTime is kept next to the records. Record ids given as
                // startingRecordId only stay meaningful while that reset time is unchanged.
                e.Client.EndFindServersOnNetwork(result, out lastCounterResetTime, out results);

                // invoke the callback registered with the request object.
                e.LastCounterResetTime = lastCounterResetTime;
                e.Results = results;
                e.OperationCompleted();
            }
            catch (Exception exception)
            {
                // Failures are recorded on the tracking object so that EndFindServersOnNetwork
                // reports them.
                e.Fault(exception);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceClientModuleInfo>.ProgramFlow("<= Discovery.OnFindServersOnNetworkComplete");
                }
            }
        }

        /// <summary>
        /// Called when an asynchronous call is completed.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="lastCounterResetTime">The last counter reset time.</param>
        public System.Collections.Generic.List<ServerOnNetwork> EndFindServersOnNetwork(
            IAsyncResult result,
            out DateTime lastCounterResetTime)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.EndFindServersOnNetwork()");
            }

            try
            {
                // This waits for completion before the client is closed and before
                // lastCounterResetTime is read. If the wait throws, the out value is never
                // assigned and the exception reaches the caller.
                try
                {
                    AsyncResultBase.WaitForComplete(result);
                }
                catch
                {
                    ((FindServersOnNetworkAsyncResult)result).Client.Dispose();
                    throw;
                }

                FindServersOnNetworkAsyncResult e = (FindServersOnNetworkAsyncResult)result;

                e.Client.DefaultOperationTimeout = 2000;
                e.Client.Close();
                e.Client.Dispose();

                // The out value is copied only after completion succeeded.
                lastCounterResetTime = e.LastCounterResetTime;

                return e.Results;
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.EndFindServersOnNetwork");
                }
            }
        }

        /// <summary>
        /// An object used to keep track of a request invocation.
        /// </summary>
        private class FindServersOnNetworkAsyncResult : AsyncResultBase
        {
            public FindServersOnNetworkAsyncResult(AsyncCallback callback, object userData, int timeout)
            :
                base(callback, userData, timeout)
            {
            }

            public DiscoveryClient Client { get; set; }
            public RequestSettings RequestSettings { get; set; }
            /// <summary>
            /// This stays at DateTime's default value until OnFindServersOnNetworkComplete assigns
            /// it on success.
            /// </summary>
            public System.DateTime LastCounterResetTime { get; set; }
            public System.Collections.Generic.List<ServerOnNetwork> Results { get; set; }
        }
        #endregion

        #region Convenience Methods
        /// <summary>
        /// Returns the endpoint with the highest security level known to the client.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        public EndpointDescription GetMostSecureEndpoint(string discoveryUrl)
        {
            // get all endpoints.
            IAsyncResult result = BeginGetMostSecureEndpoint(
                discoveryUrl,
                null,
                null);

            // This blocks until the endpoints arrive and returns null when no signed or encrypted
            // endpoint is usable.
            return EndGetMostSecureEndpoint(result);
        }

        /// <summary>
        /// Begins an asynchronous request to return a server's most secure endpoint.
        /// </summary>
        /// <param name="discoveryUrl">The URL of the discovery endpoint for the server.</param>
        /// <param name="callback">The asynchronous callback.</param>
        /// <param name="userData">User data to pass to the callback.</param>
        public IAsyncResult BeginGetMostSecureEndpoint(
            string discoveryUrl,
            AsyncCallback callback,
            object userData)
        {
            // get all endpoints.
            GetEndpointsAsyncResult result = (GetEndpointsAsyncResult)BeginGetEndpoints(
                discoveryUrl,
                callback,
                userData);

            // This is a plain GetEndpoints request. The callback fires when the endpoints arrive,
            // and the selection happens only in EndGetMostSecureEndpoint.
            return result;
        }

        /// <summary>
        /// Called when an asynchronous GetMostSecureEndpoint is completed.
        /// </summary>
        /// <param name="result">The result.</param>
        public EndpointDescription EndGetMostSecureEndpoint(IAsyncResult result)
        {
            if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceClientModuleInfo>.InterfaceCall("=> Discovery.GetMostSecureEndpoint()");
            }

            // The cast comes before EndGetEndpoints, which closes and disposes the client.
            // DiscoveryUrl is read from the result object afterwards, not from the client. A
            // result not created by BeginGetEndpoints or BeginGetMostSecureEndpoint fails this
            // cast with InvalidCastException.
            GetEndpointsAsyncResult e = (GetEndpointsAsyncResult)result;

            try
            {
                System.Collections.Generic.List<EndpointDescription> endpoints = EndGetEndpoints(result);
                // useSecurity is always true here, so this method never returns a None endpoint.
                // It returns null when no signed or encrypted endpoint is usable.
                return SelectEndpoint(Application, e.DiscoveryUrl, true, null, endpoints);
            }
            finally
            {
                if (TraceBase<TraceClientModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceClientModuleInfo>.InterfaceCall("<= Discovery.GetMostSecureEndpoint");
                }
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Selects the most appropriate endpoint from the collection.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="discoveryUrl">The discovery URL.</param>
        /// <param name="useSecurity">if set to <c>true</c> if security should be used.</param>
        /// <param name="transportProfileUri">The transport profile URI.</param>
        /// <param name="endpoints">The endpoints.</param>
        /// <returns>The most appropriate endpoints.</returns>
        /// <exception cref="System.UriFormatException">Cannot parse the Uri</exception>
        internal static EndpointDescription SelectEndpoint(
            ApplicationInstance application,
            Uri discoveryUrl,
            bool useSecurity,
            string transportProfileUri,
            System.Collections.Generic.List<EndpointDescription> endpoints)
        {
            EndpointDescription selectedEndpoint = null;

            TraceBase<TraceStackModuleInfo>.Info("Selecting URL for DiscoveryUrl={0}/UseSecurity={1}/transportProfileUri={2}", discoveryUrl, useSecurity, transportProfileUri);

            // A null endpoints list throws here, before any selection.
            for (int ii = 0; ii < endpoints.Count; ii++)
            {
                EndpointDescription endpoint = endpoints[ii];

                // validate the security mode.
                bool valid = false;

                // Only the three known modes are kept. Any other SecurityMode value is logged and
                // skipped.
                switch (endpoint.SecurityMode)
                {
                    case MessageSecurityMode.None:
                    case MessageSecurityMode.Sign:
                    case MessageSecurityMode.SignAndEncrypt:
                    {
                        valid = true;
                        break;
                    }
                }

                if (!valid)
                {
                    TraceBase<TraceStackModuleInfo>.Warning("Ignoring invalid endpoint returned from server with SecurityMode={0}", endpoint.SecurityMode);
                    continue;
                }

                // validate the security policy.
                valid = SecurityUtils.DoesCertificateSupportSecurityPolicy(application.ApplicationCertificate, endpoint.SecurityPolicyUri);

                if (!valid)
                {
                    TraceBase<TraceStackModuleInfo>.Warning("Ignoring invalid endpoint returned from server with SecurityPolicyUri={0}", endpoint.SecurityPolicyUri);
                    continue;
                }

                // validate the endpoint Url.
                if (!Uri.IsWellFormedUriString(endpoint.EndpointUrl, UriKind.Absolute))
                {
                    TraceBase<TraceStackModuleInfo>.Warning("Ignoring invalid endpoint returned from server with EndpointUrl={0}", endpoint.EndpointUrl);
                    continue;
                }

                // The constructor is reached only for well-formed absolute URLs, because of the
                // check just above.
                Uri endpointUrl = new Uri(endpoint.EndpointUrl);

                // check that scheme and port match the discovery service.
                if (endpointUrl.Scheme != discoveryUrl.Scheme)
                {
                    continue;
                }

                if (endpointUrl.Port != discoveryUrl.Port)
                {
                    continue;
                }

                // only unsecured endpoints if security not preferred.
                if (!useSecurity)
                {
                    if (endpoint.SecurityMode != MessageSecurityMode.None)
                    {
                        continue;
                    }
                }

                // only signed/encrypted endpoints if security required.
                else
                {
                    if (endpoint.SecurityMode == MessageSecurityMode.None)
                    {
                        continue;
                    }
                }

                // no further evaluation necessary if none.
                if (selectedEndpoint == null)
                {
                    // The first surviving candidate is taken as the baseline. The strict
                    // comparison below means ties keep the earlier endpoint: levels 1, 3, 3 select
                    // the first endpoint with level 3.
                    selectedEndpoint = endpoint;
                }

                // save the endpoint with the highest security level.
                if (endpoint.SecurityLevel > selectedEndpoint.SecurityLevel)
                {
                    selectedEndpoint = endpoint;
                }
            }

            // return the first usable endpoint if none match.
            if (selectedEndpoint == null)
            {
                // This fallback runs only when no endpoint passed the first pass. It ignores
                // scheme, port and URL validity. When useSecurity is false it takes the very first
                // endpoint in the list, whatever its mode. When useSecurity is true it takes the
                // first signed or encrypted endpoint whose policy the application certificate
                // supports.
                for (int ii = 0; ii < endpoints.Count; ii++)
                {
                    EndpointDescription endpoint = endpoints[ii];

                    // only signed/encrypted endpoints if security required.
                    if (useSecurity)
                    {
                        if (endpoint.SecurityMode != MessageSecurityMode.Sign && endpoint.SecurityMode != MessageSecurityMode.SignAndEncrypt)
                        {
                            continue;
                        }

                        if (!SecurityUtils.DoesCertificateSupportSecurityPolicy(application.ApplicationCertificate, endpoint.SecurityPolicyUri))
                        {
                            continue;
                        }
                    }

                    // The first matching entry wins, with no SecurityLevel comparison. The list
                    // order from the server decides.
                    selectedEndpoint = endpoint;

                    TraceBase<TraceStackModuleInfo>.Error("No match for DiscoveryUrl. Choosing default EndpointUrl={0}", selectedEndpoint.EndpointUrl);
                    break;
                }
            }

            // The result is null when the list is empty or nothing qualifies in either pass.
            // Otherwise the returned endpoint always carries a normalized transport profile,
            // whether or not the list already went through OnGetEndpointsComplete.
            if (selectedEndpoint != null)
            {
                selectedEndpoint.TransportProfileUri = TransportProfiles.NormalizeUri(selectedEndpoint.TransportProfileUri);
            }

            return selectedEndpoint;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Gets the endpoint configuration.
        /// </summary>
        private EndpointConfiguration GetEndpointConfiguration(RequestSettings settings)
        {
            // The operation timeout comes from SecureChannelTimeout, 120000 ms by default, not
            // from the request settings. Request-level timeouts travel only in the request header
            // hint.
            return new EndpointConfiguration(Application.DefaultEndpointConfiguration)
            {
                OperationTimeout = SecureChannelTimeout
            };
        }

        /// <summary>
        /// Adjusts the discovery URL depending on the tranport profile (scheme)
        /// </summary>
        /// <param name="endpointUrl">The endpoint url.</param>
        /// <param name="transportProfileUri">The transport profile URI.</param>
        /// <returns></returns>
        private Uri GetDiscoveryUrlFromUrl(Uri endpointUrl, string transportProfileUri)
        {
            // only the SOAP secure conversation profiles use a separate discovery path.
            if (!String.IsNullOrEmpty(transportProfileUri))
            {
                // A non-empty transportProfileUri skips the path rule unless it is one of the two
                // SOAP secure conversation profiles listed here. A null or empty profile falls
                // through, so only the scheme decides.
                switch (transportProfileUri)
                {
                    case "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml":
                    case "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml-uabinary":
                    {
                        break;
                    }

                    default:
                    {
                        return endpointUrl;
                    }
                }
            }

            UriBuilder builder = new UriBuilder(endpointUrl);

            switch (builder.Scheme)
            {
                case "http":
                case "net.pipe":
                case "net.tcp":
                {
                    if (!endpointUrl.PathAndQuery.EndsWith("/discovery"))
                    {
                        if (!endpointUrl.PathAndQuery.EndsWith("/"))
                        {
                            builder.Path += "/";
                        }

                        builder.Path += "discovery";
                    }

                    break;
                }
            }

            return builder.Uri;
        }

        /// <summary>
        /// Creates a RequestHeader for a service call.
        /// </summary>
        /// <param name="settings">The request settings.</param>
        /// <returns>A populated request header.</returns>
        private RequestHeader GetRequestHeader(RequestSettings settings)
        {
            // A null settings argument falls back to DefaultRequestSettings. If
            // DefaultRequestSettings has itself been set to null, the next lines throw.
            if (settings == null)
            {
                settings = DefaultRequestSettings;
            }

            RequestHeader header = new RequestHeader();

            // The timestamp is taken in UTC when the request is built, not when it is sent.
            header.Timestamp = DateTime.UtcNow;
            // The diagnostics mask is sent as its numeric flag value. ServiceAll is the default
            // set in Initialize.
            header.ReturnDiagnostics = (uint)settings.DiagnosticsMasks;
            header.TimeoutHint = (uint)settings.OperationTimeout;

            // The hint is capped at SecureChannelTimeout. With the defaults, 30000 ms against
            // 120000 ms, the hint stays 30000. If SecureChannelTimeout is set to 10000, the hint
            // becomes 10000. A negative OperationTimeout wraps to a large value when cast to uint,
            // and this cap then brings it down to SecureChannelTimeout.
            if (header.TimeoutHint > SecureChannelTimeout)
            {
                header.TimeoutHint = (uint)SecureChannelTimeout;
            }

            return header;
        }
        #endregion

        #region Private Members
        private ApplicationThreadPool m_threadPool;
        #endregion
    }
    #endregion
}
