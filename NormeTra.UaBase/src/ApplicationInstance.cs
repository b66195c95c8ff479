/*
 * Drives the lifecycle of an OPC UA application process: it loads the settings, turns them into
 * certificates, certificate stores, validators and server endpoint descriptions, then either runs
 * install/uninstall steps or starts the server in-process or as a Windows service. Start and the
 * parameterless Install/Uninstall first parse switches into the CommandLine dictionary and load a
 * SecuredApplication from a file, app.config, an embedded resource or generated defaults.
 * CheckConfiguration fills in missing values, opens stores, loads or creates certificates and
 * builds the CertificateValidator, the Endpoints list for non-client types, and CertificateGroups.
 * Flags set while certificates are created or ports overridden decide whether ConfigurationChanged
 * is raised, and m_started blocks replacing the settings once Start has run. Certificate trust
 * questions reach the host through the UntrustedCertificate and static UntrustedHttpsCertificate
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.ServiceProcess;
using System.ServiceModel.Web;
using System.IdentityModel.Selectors;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NormeTra.UaSchema;

namespace NormeTra.UaBase
{
    /// <summary>
    /// A configured application instance.
    /// </summary>
    public class ApplicationInstance
    {
        #region Private Fields
        /// <summary>
        /// Guards m_endpointStatus; GetEndpointStatus and SetEndpointStatus are the only code that
        /// takes this lock.
        /// </summary>
        private object m_lock = new object();
        /// <summary>
        /// Set when a certificate is created, or when one is assigned by an event handler and
        /// written back into the settings. Start clears it before loading and raises
        /// ConfigurationChanged afterwards when it is set, so subscribers learn that the settings
        /// now differ from what was loaded.
        /// </summary>
        private bool m_applicationConfigurationChanged;
        /// <summary>
        /// Set only when the /opctcpport override actually changes a base address port. Start
        /// ignores it when raising ConfigurationChanged, because it passes onInstall false;
        /// Install(bool) does react to it.
        /// </summary>
        private bool m_installationConfigurationChanged;
        /// <summary>
        /// Set by Start once the configuration check has passed, and never cleared in this class;
        /// SetApplicationSettings throws while it is true.
        /// </summary>
        private bool m_started;
        /// <summary>
        /// Created at type initialization and separate from any instance made with new. The static
        /// HTTPS validation callback has no instance of its own, so it passes this one as the
        /// sender and owner of its event arguments.
        /// </summary>
        private static ApplicationInstance s_Default = new ApplicationInstance();

        /// <summary>
        /// XML namespace of the elements that StorePathAndDataFromXmlConfig reads from the LDS XML
        /// configuration file.
        /// </summary>
        private const string LdsConfigurationNamespace = "http://opcfoundation.org/UA/SDK/Configuration.xsd";
        /// <summary>
        /// The policy URIs are compared with plain string equality in InitializeServerEndpoints and
        /// GetEndpointDescription. A profile URI in the settings must therefore match these texts
        /// exactly, including case, to get a security level and certificate handling. None is the
        /// only policy that opens an endpoint without an application certificate.
        /// </summary>
        private const string SecurityPolicyNoneUri = "http://opcfoundation.org/UA/SecurityPolicy#None";
        /// <summary>
        /// Treated as deprecated: InitializeServerEndpoints throws if this profile is enabled and
        /// ServerSettings.AllowDepreciatedPolicies is not true.
        /// </summary>
        private const string SecurityPolicyBasic128Rsa15Uri = "http://opcfoundation.org/UA/SecurityPolicy#Basic128Rsa15";
        private const string SecurityPolicyBasic256Uri = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";
        /// <summary>
        /// Also set as the security policy of non-anonymous user token policies on the unsecured
        /// endpoint, and added by default for new servers.
        /// </summary>
        private const string SecurityPolicyBasic256Sha256Uri = "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256";
        #endregion

        #region Contructors
        /// <summary>
        /// Creates an instance of an application.
        /// </summary>
        public ApplicationInstance()
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the defult instance of the application.
        /// </summary>
        /// <value>The default.</value>
        public static ApplicationInstance Default
        {
            // Returns the instance created at type initialization; nothing in this class assigns a
            // different one later.
            get { return s_Default; }
        }

        /// <summary>
        /// Gets or sets the name of the application.
        /// </summary>
        /// <value>The name of the application.</value>
        public string ApplicationName { get; set; }

        /// <summary>
        /// Gets or sets the URI that uniquely identifies the application.
        /// </summary>
        /// <value>The application URI.</value>
        public string ApplicationUri { get; set; }

        /// <summary>
        /// Gets or sets the type of the application.
        /// </summary>
        /// <value>The type of the application.</value>
        public ApplicationType ApplicationType { get; set; }

        /// <summary>
        /// Gets or sets the name of the application product.
        /// </summary>
        /// <value>The product URI.</value>
        public string ProductUri { get; set; }

        /// <summary>
        /// Gets or sets the version of the application product.
        /// </summary>
        /// <value>The product version.</value>
        public string ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the certificate used by the application.
        /// </summary>
        /// <value>The application certificate.</value>
        public ICertificate ApplicationCertificate { get; set; }

        /// <summary>
        /// Gets or sets the store used to manager the certificates trusted by the application.
        /// </summary>
        /// <value>The trusted store.</value>
        public ICertificateStore TrustedStore { get; set; }

        /// <summary>
        /// Gets or sets the store used to manager the issuers used by the application.
        /// </summary>
        /// <value>The issuers store.</value>
        public ICertificateStore IssuerStore { get; set; }

        /// <summary>
        /// Gets or sets the store used to the certificates that were rejected by the application.
        /// </summary>
        /// <value>The rejects store.</value>
        public ICertificateStore RejectedStore { get; set; }

        /// <summary>
        /// Gets or sets the factory used to encode/decode the extension objects used by the application.
        /// </summary>
        /// <value>The known type factory.</value>
        public EncodeableFactory KnownTypeFactory { get; set; }

        /// <summary>
        /// Gets or sets the default endpoint settings used to the create new channels.
        /// </summary>
        /// <value>The default endpoint configuration.</value>
        public EndpointConfiguration DefaultEndpointConfiguration { get; set; }

        /// <summary>
        /// Gets or sets the certificate validator used by the default endpoint.
        /// </summary>
        /// <value>The certificate validator.</value>
        public CertificateValidator CertificateValidator { get; set; }

        /// <summary>
        /// The thread pool that is used by the application instance.
        /// </summary>
        public ApplicationThreadPool ThreadPool { get; set; }

        /// <summary>
        /// A list of certificate groups supported by the application.
        /// </summary>
        public IList<CertificateGroup> CertificateGroups { get; private set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Finds the certificate validator for the specified endpoint.
        /// </summary>
        public CertificateValidator FindCertificateValidator(string endpointUrl)
        {
            // Searches the endpoints whose UserData carries a configuration, matching the given
            // URL ignoring case. The match is against the configured URL, not
            // EndpointDescription.EndpointUrl, which GetEndpointDescription may have rewritten
            // with the host name or extra path segments. When nothing matches, or Endpoints is
            // null as it stays for clients, the application-wide validator is returned; that
            // validator is null until ValidateCertificate or CheckConfiguration creates one.
            if (this.Endpoints != null)
            {
                foreach (EndpointDescription endpoint in this.Endpoints)
                {
                    UaSchema.EndpointConfiguration configuration = endpoint.UserData as UaSchema.EndpointConfiguration;

                    if (configuration != null && String.Compare(configuration.EndpointUrl, endpointUrl, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // The first match wins. The SignAndEncrypt and Sign descriptions of one
                        // base address carry the same configuration object, so both return the
                        // same validator.
                        return configuration.CertificateValidator;
                    }
                }
            }

            return this.CertificateValidator;
        }

        /// <summary>
        /// Updates the certificate validator for the specified endpoint.
        /// </summary>
        /// <param name="endpointUrl">The endpoint URL.</param>
        /// <param name="validator">The new certificate validator.</param>
        /// <exception cref="System.ArgumentNullException">If the validator parameter is null.</exception>
        /// <exception cref="System.ArgumentException">If the endpoint does not exist.</exception>
        public void UpdateCertificateValidator(string endpointUrl, CertificateValidator validator)
        {
            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }

            // A null or empty URL replaces only the application-wide property.
            // InitializeEndpointConfiguration copied the previous reference into endpoints without
            // their own validator, and those copies keep the old validator.
            if (String.IsNullOrEmpty(endpointUrl))
            {
                this.CertificateValidator = validator; return;
            }

            if (this.Endpoints != null)
            {
                foreach (EndpointDescription endpoint in this.Endpoints)
                {
                    UaSchema.EndpointConfiguration configuration = endpoint.UserData as UaSchema.EndpointConfiguration;

                    // The configuration object is shared by every description built from the same
                    // base address, so setting it once changes the validator for all of them.
                    if (configuration != null && String.Compare(configuration.EndpointUrl, endpointUrl, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        configuration.CertificateValidator = validator; return;
                    }
                }
            }

            // Thrown both when no endpoint carries this URL and when Endpoints is null.
            throw new ArgumentException("No validator has been configured for the specified endpoint.", "endpointUrl");
        }

        /// <summary>
        /// Changes the server certificate.
        /// </summary>
        public void ChangeCertificate(ICertificate oldCertificate, ICertificate newCertificate)
        {
            // Replaces a certificate in three places: the application certificate with its
            // settings entry, each endpoint's configuration together with the chain published in
            // its EndpointDescription, and finally the certificate groups. The application
            // certificate is switched when none is loaded or when its thumbprint equals the old
            // one. In that case the settings entry is updated first, then the property, then the
            // validator is told about the new certificate.
            if (newCertificate == null) throw new ArgumentNullException("newCertificate");

            // check if application certificate needs to be replaced.
            if (this.ApplicationCertificate == null || this.ApplicationCertificate.Thumbprint == oldCertificate.Thumbprint)
            {
                this.ApplicationSettings.ApplicationCertificate.SubjectName = newCertificate.SubjectName;
                this.ApplicationSettings.ApplicationCertificate.Thumbprint = newCertificate.Thumbprint;
                this.ApplicationCertificate = newCertificate;

                this.CertificateValidator.ChangeApplicationCertificate(newCertificate);
            }

            // build a list of endpoints to update.
            bool configurationChanged = false;

            // Read non-silently, so a missing ApplicationSettings raises StatusException here.
            // This EndpointSettings object is edited in the loop and written back only when an
            // entry changed.
            EndpointSettings settings = GetConfigurationExtension<EndpointSettings>(false);

            if (this.Endpoints != null)
            {
                foreach (EndpointDescription endpoint in this.Endpoints)
                {
                    UaSchema.EndpointConfiguration configuration = endpoint.UserData as UaSchema.EndpointConfiguration;

                    // Starts true, so endpoints with no configuration, or whose configuration has
                    // no certificate of its own, always get the new chain. Endpoints with their
                    // own certificate are updated only when that certificate is the old one.
                    bool replaceCertificate = true;

                    if (configuration != null && configuration.Certificate != null)
                    {
                        // check if configuration needs to be replaced.
                        replaceCertificate = false;

                        // Thumbprints are compared as strings with ordinal equality, so a
                        // different letter case or spacing counts as a different certificate.
                        if (oldCertificate != null && configuration.Certificate.Thumbprint == oldCertificate.Thumbprint)
                        {
                            configuration.Certificate = newCertificate;

                            if (configuration.CertificateValidator != null)
                            {
                                configuration.CertificateValidator.ChangeApplicationCertificate(newCertificate);
                            }

                            // update configuration.
                            configuration.ApplicationCertificateSubjectName = newCertificate.SubjectName;
                            configuration.ApplicationCertificateThumbprint = newCertificate.Thumbprint;

                            // The persisted endpoint entry is matched by exact URL string, and
                            // only the first match is updated. configurationChanged records that
                            // the extension must be written back after the loop.
                            foreach (UaSchema.EndpointConfiguration endpointConfiguration in settings.Endpoint)
                            {
                                if (endpointConfiguration.EndpointUrl == configuration.EndpointUrl)
                                {
                                    endpointConfiguration.ApplicationCertificateSubjectName = newCertificate.SubjectName;
                                    endpointConfiguration.ApplicationCertificateThumbprint = newCertificate.Thumbprint;
                                    configurationChanged = true;
                                    break;
                                }
                            }

                            replaceCertificate = true;
                        }
                    }

                    // The published ServerCertificate is the new certificate's raw bytes followed
                    // by each issuer's raw bytes, joined by SecurityUtils.Concat. For example, a
                    // leaf with one intermediate issuer yields two DER blobs placed back to back.
                    if (replaceCertificate)
                    {
                        List<byte[]> bytes = new List<byte[]>();

                        // Only the leaf is published when the configuration sets
                        // DisableIncludeChains; otherwise its issuers follow, as found by a
                        // validator.
                        bytes.Add(newCertificate.GetRawData());

                        // append the new list of issuers to the certificate.
                        if (configuration == null || !configuration.DisableIncludeChains)
                        {
                            // check for evidence ti use an endpoint specific validator.
                            CertificateValidator validator = this.CertificateValidator;

                            // The endpoint's own validator is preferred because it was built for
                            // the endpoint's own trusted and issuer stores; otherwise the
                            // application-wide validator looks up the issuers.
                            if (configuration != null && configuration.CertificateValidator != null)
                            {
                                validator = configuration.CertificateValidator;
                            }

                            List<ICertificate> issuers = validator.GetIssuers(newCertificate);

                            foreach (ICertificate issuer in issuers)
                            {
                                bytes.Add(issuer.GetRawData());
                            }
                        }

                        endpoint.ServerCertificate = SecurityUtils.Concat(bytes.ToArray());
                    }
                }
            }

            // update configuration.
            if (configurationChanged)
            {
                // Updates only the in-memory settings; a later SaveConfiguration call is what
                // persists the new subject and thumbprint.
                this.SetConfigurationExtension<EndpointSettings>(settings);
            }

            // Rebuilt last so the groups read the new ApplicationCertificate thumbprint and the
            // updated endpoint settings.
            this.CreateCertificateGroups();
        }

        /// <summary>
        /// The endpoints supported by the application instance.
        /// </summary>
        /// <remarks>
        /// If the application is a server, one endpoint is typically created for each base address and
        /// security policy combination.
        /// </remarks>
        public IList<EndpointDescription> Endpoints { get; set; }

        /// <summary>
        /// Returns true if the application has been started.
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Gets or sets a flag indicating whether the application instance is allowed to create
        /// an application certificate if one did not already exist to automatically.
        /// </summary>
        /// <value><c>true</c> if [auto create certificate]; otherwise, <c>false</c>.</value>
        public bool AutoCreateCertificate { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating that the application should not startup as service
        /// even if UserInteractive=false.
        /// </summary>
        public bool NoAutoStartService { get; set; }

        /// <summary>
        /// If true command line processing will all be skipped.
        /// </summary>
        public bool DisableCommandLineProcessing { get; set; }

        /// <summary>
        /// Gets or sets the configuration file path.
        /// </summary>
        /// <value>The configuration file path.</value>
        public string ConfigurationFilePath { get; set; }

        /// <summary>
        /// If set the configuration is loaded from an embedded resource in the specified assembly.
        /// </summary>
        public string EmbeddedConfigurationAssemblyName
        {
            get { return m_embeddedConfigurationAssemblyName; }
            set { m_embeddedConfigurationAssemblyName = value; }
        }
        private string m_embeddedConfigurationAssemblyName = null;

        /// <summary>
        /// Gets the application settings.
        /// </summary>
        /// <value>The application settings.</value>
        public SecuredApplication ApplicationSettings { get; private set; }
        #endregion

        #region Public Events
        /// <summary>
        /// Raised when the application needs a new application certificate or load one from storage.
        /// </summary>
        /// <remarks>
        /// This event is raised when the application fails to locate a certificate in the configured location.
        /// The subscriber must create a new certificate or load one from alternate storage and pass it back
        /// to the event listener using the CreateCertificateEventArgs.
        /// </remarks>
        public event CreateCertificateEventHandler MissingApplicationCertificate
        {
            add { m_MissingApplicationCertificate += value; }
            remove { m_MissingApplicationCertificate -= value; }
        }
        /// <summary>
        /// Backing delegate of the event. CheckMissingApplicationCertificateHandler and
        /// CreateCertificate copy it to a local before testing for null, so a handler removed
        /// meanwhile does not lead to a call on null.
        /// </summary>
        private CreateCertificateEventHandler m_MissingApplicationCertificate;

        /// <summary>
        /// Raised when a certificate needs to be created for an HTTPS endpoint.
        /// </summary>
        /// <remarks>
        /// This event is raised when an HTTPS certificate binding needs to be updated.
        /// The subscriber can uses the CreateHttpsCertificateEventArgs to pass back the new certificate.
        /// If no certificate is assigned the binding will be to the server's application instance certificate.
        /// There is no requirement that the subscriber keep a copy of the new certificate it assigns.
        /// </remarks>
        public event CreateHttpsCertificateEventHandler MissingHttpsCertificate
        {
            add { m_MissingHttpsCertificate += value; }
            remove { m_MissingHttpsCertificate -= value; }
        }
        /// <summary>
        /// Raised only from InitializeServerEndpoints, for well-formed https base addresses whose
        /// binding check reports a bad status. Exceptions from handlers are traced and ignored.
        /// </summary>
        private CreateHttpsCertificateEventHandler m_MissingHttpsCertificate;

        /// <summary>
        /// Raised when an untrusted certificate is encountered.
        /// </summary>
        /// <remarks>
        /// This event is raised when an untrusted certificate is encountered.
        /// The subscriber must call Accept() to accept the certificate temporarily or Persist()
        /// to add the certificate to the list of trusted certificates.
        /// If neither method is called the validation of the certificate will fail with the
        /// specified validation error.
        /// </remarks>
        public event UntrustedCertificateEventHandler UntrustedCertificate
        {
            add { m_UntrustedCertificate += value; }
            remove { m_UntrustedCertificate -= value; }
        }
        /// <summary>
        /// Raised from CertificateValidator_CertificateValidation, which is attached to every
        /// validator created in this class.
        /// </summary>
        private UntrustedCertificateEventHandler m_UntrustedCertificate;

        /// <summary>
        /// Raised when an untrusted HTTPS certificate is encountered.
        /// </summary>
        /// <remarks>
        /// This event is raised when an untrusted certificate is encountered.
        /// The subscriber must use the event args to indicate whether to accept the certificate.
        /// If none of the subscribers call Accept() then the validation will fail with the
        /// specified validation error.
        /// </remarks>
        public static event UntrustedCertificateEventHandler UntrustedHttpsCertificate
        {
            // Each add also attaches the static callback to ServicePointManager, and each remove
            // detaches it once, so process-wide HTTPS validation runs through this class only
            // while handlers are attached. It then affects every HTTPS request made through
            // ServicePointManager in the process, not just those of this application.
            add { s_UntrustedHttpsCertificate += value; System.Net.ServicePointManager.ServerCertificateValidationCallback += HttpsCertificateValidationCallback; }
            remove { s_UntrustedHttpsCertificate -= value; System.Net.ServicePointManager.ServerCertificateValidationCallback -= HttpsCertificateValidationCallback; }
        }
        private static UntrustedCertificateEventHandler s_UntrustedHttpsCertificate;

        /// <summary>
        /// Best effort to verify if an HTTPS certificate has been accepted.
        /// </summary>
        private static List<string> s_AcceptedHttpsCertificates = new List<string>();

        /// <summary>
        /// The callback used to validate https certificates.
        /// </summary>
        private static bool HttpsCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Rebuilds the chain as ICertificate objects, checks the cache of accepted
            // thumbprints, maps the chain status to a status code and lets
            // UntrustedHttpsCertificate subscribers decide. sslPolicyErrors is not read. A
            // certificate is accepted only from the cache or when a subscriber sets Accept;
            // otherwise the result is false.
            ICertificate serverCertificate = null;
            List<ICertificate> issuers = new List<ICertificate>();

            // Element 0 of the chain is the server certificate and the remaining elements are its
            // issuers in chain order; a three-element chain, for example, yields one server
            // certificate and two issuers.
            for (int ii = 0; ii < chain.ChainElements.Count; ii++)
            {
                X509ChainElement element = chain.ChainElements[ii];

                if (ii == 0)
                {
                    serverCertificate = new Certificate(element.Certificate);
                }
                else
                {
                    issuers.Add(new Certificate(element.Certificate));
                }
            }

            // check for previously check certificates.
            if (s_AcceptedHttpsCertificates.Contains(serverCertificate.Thumbprint))
            {
                // Thumbprints accepted once are remembered in a static list for the life of the
                // process, so later connections to the same server skip the event entirely.
                return true;
            }

            // The code stays Good unless the chain reports an untrusted root or a partial chain.
            // Any other chain status reaches the subscribers with Good.
            StatusCode error = StatusCodes.Good;

            // check for some specific errors and map to a OPC UA status code.
            foreach (X509ChainStatus status in chain.ChainStatus)
            {
                switch (status.Status)
                {
                    // map certificates that cant validate to chain to untrusted.
                    case X509ChainStatusFlags.UntrustedRoot:
                    case X509ChainStatusFlags.PartialChain:
                    {
                        error = StatusCodes.BadCertificateUntrusted;
                        break;
                    }
                }
            }
             
            // Only the status, the server certificate and the issuers are supplied; the first
            // three arguments stay null for HTTPS checks.
            CertificateValidationEventArgs validationArgs = new CertificateValidationEventArgs(
                null,
                null,
                null,
                error,
                serverCertificate,
                issuers.ToArray());

            UntrustedCertificateEventArgs args = new UntrustedCertificateEventArgs(ApplicationInstance.Default, validationArgs);

            if (s_UntrustedHttpsCertificate != null)
            {
                s_UntrustedHttpsCertificate(ApplicationInstance.Default, args);

                // Only Accept is read from the subscribers, and a positive answer is cached by
                // thumbprint for later calls.
                if (args.Accept)
                {
                    s_AcceptedHttpsCertificates.Add(serverCertificate.Thumbprint);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raised when the application configuration changes.
        /// </summary>
        public event EventHandler ConfigurationChanged
        {
            add { m_ConfigurationChanged += value; }
            remove { m_ConfigurationChanged -= value; }
        }
        /// <summary>
        /// Raised by Start through CallConfigurationChangedEventHandler and by Install(bool) after
        /// its steps, and only when a change flag is set.
        /// </summary>
        private EventHandler m_ConfigurationChanged = null;
        #endregion

        #region Protected Members
        /// <summary>
        /// Gets the collection of commands passed on the command line.
        /// </summary>
        /// <value>The command line.</value>
        protected Dictionary<string, string> CommandLine { get { if (m_commandLine == null) { m_commandLine = new Dictionary<string, string>(); } return m_commandLine; } private set { m_commandLine = value; } }
        /// <summary>
        /// Backing field of CommandLine. The getter creates an empty dictionary on first use;
        /// ParseCommandLine, Install and Uninstall replace it with a new one, which discards any
        /// earlier switches.
        /// </summary>
        private Dictionary<string, string> m_commandLine = null;
        #endregion

        #region Private Members
        /// <summary>
        /// Gets the default X509 certificate issuer chain.
        /// </summary>
        /// <returns></returns>
        internal X509Certificate2[] GetDefaultCertificateChain()
        {
            // Read silently, so missing or unparsable ClientSettings count as null and the chain
            // is included. Returns null when ClientSettings disable chains, an empty array when no
            // application certificate is loaded, and otherwise the issuers that the
            // application-wide validator finds.
            ClientSettings settings = GetConfigurationExtension<ClientSettings>(true);

            if (settings != null && settings.DisableIncludeChains)
            {
                return null;
            }

            List<X509Certificate2> issuers = new List<X509Certificate2>();

            if (this.ApplicationCertificate != null)
            {
                List<ICertificate> icertificates = CertificateValidator.GetIssuers(this.ApplicationCertificate);

                if (icertificates != null)
                {
                    foreach (ICertificate certificate in icertificates)
                    {
                        // InternalCertificate supplies the X509Certificate2 behind each
                        // ICertificate, which is the element type this method returns.
                        issuers.Add(certificate.InternalCertificate);
                    }
                }
            }

            return issuers.ToArray();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the message context to use with a server application.
        /// </summary>
        /// <returns></returns>
        public MessageContext GetServerMessageContext()
        {
            // Relies on CheckConfiguration having run: LoadApplicationCertificate assigns
            // DefaultEndpointConfiguration and KnownTypeFactory, and CheckConfiguration sets
            // ApplicationUri. Each call builds a new context, so the two Add calls do not pile up
            // across calls.
            MessageContext messageContext = new MessageContext(this.DefaultEndpointConfiguration);
            messageContext.Factory = this.KnownTypeFactory;

            messageContext.NamespaceUris.Add(ApplicationUri);
            messageContext.ServerUris.Add(ApplicationUri);

            return messageContext;
        }

        /// <summary>
        /// Holds one status per entry of Endpoints, at the same index. It is created on the first
        /// SetEndpointStatus call, with the length Endpoints had at that moment.
        /// </summary>
        private List<StatusCode> m_endpointStatus = null;

        public StatusCode GetEndpointStatus(EndpointDescription endpoint)
        {
            // Matches the description by reference, not by value, so a copy with equal fields is
            // not found. BadNoData is returned when no status was ever set or when the endpoint is
            // not in the list.
            lock (m_lock)
            {
                if (m_endpointStatus != null)
                {
                    for (int ii = 0; ii < Endpoints.Count; ii++)
                    {
                        if (Object.ReferenceEquals(endpoint, Endpoints[ii]))
                        {
                            return m_endpointStatus[ii];
                        }
                    }
                }
            }

            return StatusCodes.BadNoData;
        }

        public void SetEndpointStatus(EndpointDescription endpoint, StatusCode status)
        {
            lock (m_lock)
            {
                // Created lazily from Endpoints and filled with Uncertain. Once any status has
                // been set, endpoints that were never set report Uncertain instead of BadNoData.
                if (m_endpointStatus == null)
                {
                    m_endpointStatus = new List<StatusCode>(Endpoints.Count);

                    for (int ii = 0; ii < Endpoints.Count; ii++)
                    {
                        m_endpointStatus.Add(StatusCodes.Uncertain);
                    }
                }

                for (int ii = 0; ii < Endpoints.Count; ii++)
                {
                    // Only the first reference match is updated; an endpoint that is not in the
                    // list is ignored without error.
                    if (Object.ReferenceEquals(endpoint, Endpoints[ii]))
                    {
                        m_endpointStatus[ii] = status; break;
                    }
                }
            }
        }

        /// <summary>
        /// Overrides the application settings.
        /// </summary>
        /// <param name="settings">The application settings.</param>
        /// <exception cref="System.InvalidOperationException">If called when the application is running.</exception>
        public virtual void SetApplicationSettings(SecuredApplication settings)
        {
            // check application state.
            if (m_started)
            {
                // Start has already built certificates, stores, validators and endpoints from the
                // current settings, and nothing in this class rebuilds them, so replacing the
                // settings afterwards is refused.
                throw new InvalidOperationException("This method cannot be called after Start() has been called.");
            }

            this.ApplicationSettings = settings;
            // Trace settings are applied at once, so logging follows the new settings before
            // CheckConfiguration runs.
            ApplyTraceSettings();
        }

        /// <summary>
        /// Gets the configuration extension.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SecuritySafeCritical]
        public T GetConfigurationExtension<T>(bool silent) where T : class
        {
            T extension = default(T);

            // In silent mode every exception is traced and turned into null, including the one
            // raised when ApplicationSettings is null, so callers must handle null. In non-silent
            // mode a missing ApplicationSettings raises BadConfigurationError, and parse errors
            // propagate.
            if (silent)
            {
                try
                {
                    extension = Utils.ParseExtension<T>(this.ApplicationSettings.Extensions, null);
                }
                catch (Exception e)
                {
                    Trace.Error(e, "Could not parse extension: " + typeof(T).FullName);
                    return default(T);
                }
            }
            else
            {
                if (this.ApplicationSettings == null)
                {
                    throw new StatusException(StatusCodes.BadConfigurationError, "Could not parse extension: {0}", typeof(T).FullName);
                }

                extension = Utils.ParseExtension<T>(this.ApplicationSettings.Extensions, null);
            }

            return extension;
        }

        /// <summary>
        /// Gets the configuration extension with the specified element name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns></returns>
        [SecuritySafeCritical]
        public T GetConfigurationExtension<T>(bool silent, XmlQualifiedName elementName) where T : class
        {
            T extension = default(T);

            // Same handling as the overload above, except that elementName is passed to
            // Utils.ParseExtension. In non-silent mode there is no separate check for a null
            // ApplicationSettings.
            if (silent)
            {
                try
                {
                    extension = Utils.ParseExtension<T>(this.ApplicationSettings.Extensions, elementName);
                }
                catch (Exception e)
                {
                    Trace.Error(e, "Could not parse extension: " + typeof(T).FullName);
                    return default(T);
                }
            }
            else
            {
                extension = Utils.ParseExtension<T>(this.ApplicationSettings.Extensions, elementName);
            }

            return extension;
        }

        /// <summary>
        /// Saves the configuration extension.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="extension">The extension.</param>
        [SecuritySafeCritical]
        public void SetConfigurationExtension<T>(T extension) where T : class
        {
            // The extension list is created on first use so settings loaded without extensions can
            // still take one; Utils.UpdateExtension then stores the value with a null element
            // name. Only the in-memory settings change; SaveConfiguration writes them to disk.
            if (this.ApplicationSettings.Extensions == null)
            {
                this.ApplicationSettings.Extensions = new ListOfExtensions();
            }

            Utils.UpdateExtension<T>(this.ApplicationSettings.Extensions, null, extension);
        }

        /// <summary>
        /// Validates the specified certificate.
        /// </summary>
        public virtual void ValidateCertificate(ICertificate certificate)
        {
            // Delegates with no application URI and no endpoint URL.
            ValidateCertificate(certificate, null, null);
        }

        /// <summary>
        /// Validates the specified certificate.
        /// </summary>
       [SecuritySafeCritical]
       public virtual void ValidateCertificate(ICertificate certificate, string applicationUri, string endpointUrl)
       {
            // Creates the application-wide validator on demand when this runs before
            // CheckConfiguration. CheckConfiguration later replaces it with a new one built the
            // same way.
            if (CertificateValidator == null)
            {
                // Read silently, so unparsable certificate check settings become null instead of
                // stopping validation. BuildIndex runs before the settings reach the validator.
                CertificateCheckSettings settings = GetConfigurationExtension<CertificateCheckSettings>(true);

                if (settings != null)
                {
                    settings.BuildIndex();
                }

                CertificateValidator = new CertificateValidator(this, null, settings);
                // Attached to the same handler as every other validator in this class, so
                // untrusted certificates reach UntrustedCertificate subscribers.
                CertificateValidator.CertificateValidation += new CertificateValidationEventHandler(CertificateValidator_CertificateValidation);
            }

            // Failures come out of Validate as exceptions; AddCertificateToTrustList tells them
            // apart by StatusException code.
            CertificateValidator.Validate(certificate, applicationUri, endpointUrl);
        }

        /// <summary>
        /// Adds a certificate to the application's trust list.
        /// </summary>
       [SecuritySafeCritical]
       public virtual void AddCertificateToTrustList(ICertificate certificate)
       {
            // check if an application specific validation is required.
            try
            {
                // validate certificate to ensure it passes all security checks.
                ValidateCertificate(certificate);
            }
            catch (StatusException se)
            {
                // BadCertificateUntrusted is expected for a certificate that is not trusted yet,
                // which is what is being added. Any other status code is rethrown and the
                // certificate is not added. Exceptions other than StatusException are not caught
                // here.
                if (se.StatusCode != StatusCodes.BadCertificateUntrusted)
                {
                    throw;
                }

                // ignore untrusted certificates.
            }

            // The store check comes after validation, so a failing certificate reports its
            // validation error even when no trust list exists.
            if (this.TrustedStore == null)
            {
                throw new StatusException(StatusCodes.BadConfigurationError, "The application does not have a trust list defined.");
            }

            this.TrustedStore.Add(certificate, true, false);
        }
        #endregion

        #region Public Methods - Installation
        /// <summary>
        /// Executes the install command line.
        /// </summary>
       [SecurityCritical]
       public void Install()
        {
            // Runs the install as if the process had been started with /install alone, whatever
            // the real command line holds. The simulated argument array starts with an empty
            // element because ParseCommandLine skips index 0, which normally holds the executable
            // path.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.Install"); }
            try
            {
                // parse command line.
                CommandLine = new Dictionary<string, string>();

                // load default application stettings if no configuration file was specified.
                if (ApplicationSettings == null)
                {
                    // Loaded silently first so trace settings are in effect before parsing; a
                    // failure here does not stop the install.
                    LoadConfiguration(true, false);
                }

                // parse command line arguments.

                ParseCommandLine(true, new string[] { String.Empty, BuiltInCommands.Install });

                // load application configuration from the expected place.

                if (ApplicationSettings == null)
                {
                    // Reached only when the silent load above left no settings. This attempt is
                    // not silent, so the same failure now throws.
                    LoadConfiguration(false, false);
                }

                // ProcessCommand is then given silent=false even when /silent was added for a
                // non-interactive session. Install(bool) therefore runs non-silently, and its
                // errors reach the caller.
                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("=> ApplicationInstance.Install"); }

                // process command line args.
                ProcessCommand(false, CommandLine);
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.Install"); }
            }
        }
        /// <summary>
        /// Executes the uninstall command line.
        /// </summary>
       [SecurityCritical]
       public void Uninstall()
        {
            // Mirrors Install() with /uninstall as the only simulated switch; the same load order
            // and non-silent command processing apply.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.Uninstall"); }
            try
            {
                // parse command line.
                CommandLine = new Dictionary<string, string>();

                // load default application stettings if no configuration file was specified.
                if (ApplicationSettings == null)
                {
                    LoadConfiguration(true, false);
                }

                // parse command line arguments.

                ParseCommandLine(true, new string[] { String.Empty, BuiltInCommands.Uninstall });

                // load application configuration from the expected place.

                if (ApplicationSettings == null)
                {
                    LoadConfiguration(false, false);
                }

                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("=> ApplicationInstance.Uninstall"); }

                // process command line args.
                ProcessCommand(false, CommandLine);
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.Uninstall"); }
            }
        }

        /// <summary>
        /// Installs the the application.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
       [SecurityCritical]
       public void Install(bool silent)
        {
            // Runs the steps in a fixed order: pre-hook, configuration check, LDS exchange,
            // firewall, HTTPS bindings, service, file permissions, change notification, post-hook.
            // The LDS exchange needs the certificate and Endpoints built by CheckConfiguration,
            // and the permission step needs the certificate's private key file, so the check must
            // come first.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.Install"); }
            try
            {
                // When the InstallationSettings extension is missing, a new InstallationSettings
                // instance supplies the flag values.
                InstallationSettings settings = GetConfigurationExtension<InstallationSettings>(silent);

                if (settings == null)
                {
                    settings = new InstallationSettings();
                }

                // allow for any custom setup prior to running the standard installation procedure.
                PreInstallProcessing(silent, settings);

                // check if certificates must be created if missing.

                AutoCreateCertificate = settings.GenerateCertificateIfNone;

                // AutoCreateCertificate is taken from GenerateCertificateIfNone after
                // PreInstallProcessing, so a derived class can still change that flag on the
                // settings object it receives. CheckConfiguration then creates a missing
                // certificate only if the flag is true.
                CheckConfiguration(silent);

                // run any default installation procedures.

                // exchange the certificate with the local discovery server.
                if (!settings.DisableLdsCertificateExchange)
                {
                    // ExchangeLdsCertificates returns early when there are no endpoints, so
                    // installs of client applications exchange nothing.
                    ExchangeLdsCertificates();
                }

                // create firewall entries.
                if (settings.ConfigureFirewall)
                {
                    // The firewall and HTTPS steps trace their errors instead of throwing, so a
                    // failure there does not stop the remaining steps.
                    OpenFirewallPorts(settings);
                }

                if (settings.ConfigureHttpAccess)
                {
                    CreateHttpsBindings(settings);
                }

                // install service.

                if (settings.InstallAsService)
                {
                    // Unlike the firewall and HTTPS steps, a service installation failure throws
                    // unless silent.
                    InstallService(silent, settings);
                }

                // set file permissions.

                if (!settings.DisableSetFilePermissions)
                {
                    SetFilePermissions(silent, settings);
                }

                // raise configuration changed event if applicable.
                if (m_applicationConfigurationChanged || m_installationConfigurationChanged)
                {
                    // Either flag raises the event here, matching
                    // CallConfigurationChangedEventHandler(true), so subscribers learn of a
                    // certificate created or a port changed during installation.
                    if (m_ConfigurationChanged != null)
                    {
                        m_ConfigurationChanged(this, new System.EventArgs());
                    }
                }

                // allow for any custom setup after running the standard installation procedure.

                PostInstallProcessing(silent, settings);
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.Install"); }
            }
        }

        private void CallConfigurationChangedEventHandler(bool onInstall)
        {
            // Start passes false, so only application changes, such as new or assigned
            // certificates, raise the event there. Installation changes such as a port override
            // count only when onInstall is true. The delegate is copied to a local before the null
            // check.
            if (m_applicationConfigurationChanged || (onInstall && m_installationConfigurationChanged))
            {
                EventHandler callback = m_ConfigurationChanged;

                if (callback != null)
                {
                    callback(this, new System.EventArgs());
                }
            }
        }

        /// <summary>
        /// Exchanges the certificates with the LDS.
        /// </summary>
       [SecurityCritical]
       protected virtual void ExchangeLdsCertificates()
        {
            // Sets up trust in both directions: this application's certificate goes into the LDS
            // trust list, and the LDS certificate found by FindCertificateForLDS goes into this
            // application's trusted store.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.ExchangeLdsCertificates"); }
            try
            {
                // there is no need to exchange keys with the LDS if there are no endpoints.

                if  (Endpoints == null || Endpoints.Count() <= 0)
                {
                    // Endpoints is filled only by InitializeServerEndpoints for non-client types,
                    // so clients return here.
                    return;
                }

                // check for application certificates that need to be installed in the LDS store.

                if (ApplicationCertificate != null)
                {
                    // The store returned by FindTrustedStoreForLDS is disposed after use. A null
                    // store means no path could be determined, and that direction is skipped.
                    using (ICertificateStore store = this.FindTrustedStoreForLDS())
                    {
                        if (store != null)
                        {
                            store.Add(ApplicationCertificate, true, false);
                        }
                    }
                }

                // check for an LDS certificate to install in the trusted store.
                if (TrustedStore != null)
                {
                    ICertificate certificate = FindCertificateForLDS();

                    if (certificate != null)
                    {
                        TrustedStore.Add(certificate, true, false);
                    }
                }
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.ExchangeLdsCertificates"); }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Allows any application specific installation procedure to run prior to running the standard procedures.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
       [SecuritySafeCritical]
       protected virtual void PreInstallProcessing(bool silent, InstallationSettings settings)
       {
            // for derived classes to implement.
        }

        /// <summary>
        /// Allows any application specific installation procedure to run after to running the standard procedures.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
       [SecuritySafeCritical]
       protected virtual void PostInstallProcessing(bool silent, InstallationSettings settings)
       {
            // for derived classes to implement.
        }

        /// <summary>
        /// Gets an ini file setting.
        /// </summary>
       [SecuritySafeCritical]
       private string GetIniSetting(string section, string key)
        {
            // Reads the LDS ini file line by line and returns the value of the first matching key
            // in the requested section, or null when the path cannot be resolved or the key is
            // absent. Lines before any header belong to a section named General, lines starting
            // with # are skipped, and a header is trimmed inside its brackets, e.g. [ PKI ]
            // selects section PKI.
            string value = null;
            string ldsIniPath = FilePathUtils.GetAbsoluteFilePath(@"%CommonApplicationData%\OPC Foundation\UA\Discovery\ualds.ini", new FilePathSettings() { SuppressExceptions = true });

            if (ldsIniPath != null)
            {
                using (TextReader reader = new StreamReader(ldsIniPath))
                {
                    string line = reader.ReadLine();

                    string currentSection = "General";

                    while (line != null)
                    {
                        line = line.Trim();

                        // skip comments
                        if (line.StartsWith("#"))
                        {
                            line = reader.ReadLine(); continue;
                        }

                        // check for section.
                        if (line.StartsWith("[") && line.EndsWith("]"))
                        {
                            currentSection = line.Substring(1, line.Length - 2).Trim();
                        }

                        // check for path setting.
                        else if (currentSection == section)
                        {
                            // Only lines with exactly one '=' are considered, so a value that
                            // itself contains '=' is never returned. Key and value are trimmed,
                            // e.g. "TrustListPath = C:\pki\trusted" gives key TrustListPath and
                            // value C:\pki\trusted. Keys are compared case-sensitively.
                            string[] fields = line.Split('=');

                            if (fields.Length == 2)
                            {
                                string lineKey = fields[0].Trim();

                                if (lineKey == key)
                                {
                                    // The loop stops at the first matching key, so a later
                                    // duplicate in the same section is ignored.
                                    value = fields[1].Trim(); break;
                                }
                            }
                        }

                        line = reader.ReadLine();
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the LDS store path from the ini file.
        /// </summary>
       [SecuritySafeCritical]
       private string StorePathAndDataFromXmlConfig(string storeName, out string subjectName, out string thumbprint)
        {
            // Reads the first element named storeName in the LDS XML configuration and returns its
            // StorePath child, passing back the SubjectName and Thumbprint children through the
            // out parameters when present. Any failure, including a missing element (First throws)
            // or a missing StorePath child, is traced and gives null, with both out values left
            // null.
            subjectName = null;
            thumbprint = null;

            string configPath = FilePathUtils.GetAbsoluteFilePath(@"%CommonApplicationData%\OPC Foundation\Config\Opc.Ua.DiscoveryServer.Config.xml", new FilePathSettings() { SuppressExceptions = true });

            if (configPath == null)
            {
                Trace.Warning("Could not find the LDS configuration file.");
                return null;
            }

            try
            {
                XElement root = XElement.Load(configPath);

                IEnumerable<XElement> elements
                    = from element in root.Descendants(XName.Get(storeName, LdsConfigurationNamespace))
                      select element;

                if (elements == null)
                {
                    Trace.Warning("Could not read the " + storeName + " element from LDS configuration file.");
                    return null;
                }

                // Descendants searches the whole document, so the store element may sit at any
                // depth.
                string storePath = elements.First().Element(XName.Get("StorePath", LdsConfigurationNamespace)).Value;

                XElement storeElement = elements.First();
                if (storeElement != null)
                {
                    XElement childElement = storeElement.Element(XName.Get("SubjectName", LdsConfigurationNamespace));
                    if (childElement != null)
                    {
                        subjectName = childElement.Value;
                    }

                    childElement = storeElement.Element(XName.Get("Thumbprint", LdsConfigurationNamespace));
                    if (childElement != null)
                    {
                        thumbprint = childElement.Value;
                    }
                }

                return storePath;
            }
            catch (Exception e)
            {
                Trace.Warning(e, "Could not parse LDS configuration file.");
                return null;
            }
        }

        /// <summary>
        /// Gets the LDS store path from the ini file.
        /// </summary>
       [SecuritySafeCritical]
       private string StorePathFromXmlConfig(string storeName)
        {
            // Discards the subject name and thumbprint and returns only the store path.
            string subjectName = null;
            string thumbprint = null;

            return StorePathAndDataFromXmlConfig(storeName, out subjectName, out thumbprint);
        }

        /// <summary>
        /// Finds the trusted store for the LDS.
        /// </summary>
       [SecurityCritical]
       protected ICertificateStore FindTrustedStoreForLDS()
        {
            // Tries four sources for the LDS trust list path, in order, stopping at the first
            // non-null one: InstallationSettings.LdsTrustedCertificateStore, the TrustListPath key
            // of the ini file's PKI section, the TrustedPeerCertificates element of the XML file,
            // and a fixed path under the common application data folder. The caller must dispose
            // the returned store.
            string trustedPath = null;

            // check if the certificate store is specified in the installation settings.
            InstallationSettings settings = GetConfigurationExtension<InstallationSettings>(true);

            if (settings != null && !String.IsNullOrEmpty(settings.LdsTrustedCertificateStore))
            {
                trustedPath = settings.LdsTrustedCertificateStore;

                // A trailing \certs folder (6 characters) is cut off, e.g. C:\pki\trusted\certs
                // becomes C:\pki\trusted; the ini-file path gets the same treatment.
                if (trustedPath.EndsWith(@"\certs")) trustedPath = trustedPath.Remove(trustedPath.Length - 6);

                if (Trace.IncludeData) Trace.Data("Found trusted store path for LDS in configuration: {0}", trustedPath);
            }

            // check if the LDS ini file has been created and contains the name of the store.
            if (trustedPath == null)
            {
                trustedPath = GetIniSetting("PKI", "TrustListPath");

                if (trustedPath != null)
                {
                    if (trustedPath.EndsWith(@"\certs")) trustedPath = trustedPath.Remove(trustedPath.Length - 6);

                    if (Trace.IncludeData) Trace.Data("Found trusted store path for LDS in ini file: {0}", trustedPath);
                }
            }

            // check the LDS XML config file in case the LDS is an unreleased version.
            if (trustedPath == null)
            {
                // Unlike the first two sources, a path found here is not stripped of \certs, and
                // it is logged as a warning rather than as trace data.
                trustedPath = StorePathFromXmlConfig("TrustedPeerCertificates");

                if (trustedPath != null)
                {
                    Trace.Warning("Found trusted store path for LDS in XML configuartion file: {0}", trustedPath);
                }
            }

            // assasume the default location for the current LDS.
            if (trustedPath == null)
            {
                // The default location is resolved with exceptions suppressed; if it still comes
                // back null, no store is returned.
                trustedPath = FilePathUtils.GetAbsoluteFilePath(@"%CommonApplicationData%\OPC Foundation\UA\pki\trusted", new FilePathSettings() { SuppressExceptions = true });

                if (Trace.IncludeData) Trace.Data("Use default location for trusted store path for LDS: {0}", trustedPath);
            }

            if (trustedPath != null)
            {
                return SecurityUtils.CreateStore(trustedPath, true);
            }

            return null;
        }

        /// <summary>
        /// Finds the certificate for the LDS.
        /// </summary>
       [SecurityCritical]
       protected ICertificate FindCertificateForLDS()
        {
            // Looks for the LDS certificate in order: the file named in InstallationSettings, the
            // CertificateFile key of the ini PKI section, the store and identity in the XML file's
            // ApplicationCertificate element, the default own store searched by a fixed subject
            // name, and finally a fixed default certificate file. Each source's errors are traced
            // as warnings and the search moves on; null is returned when all sources fail.
            ICertificate ldsCertificate = null;

            // check if the LDS ini file has been created and contains the name of the store.
            string ldsCertPath = null;
            InstallationSettings settings = GetConfigurationExtension<InstallationSettings>(true);

            if (settings != null && !String.IsNullOrEmpty(settings.LdsApplicationCertificateFile))
            {
                ldsCertPath = settings.LdsApplicationCertificateFile;

                // check if the certificate exists.
                try
                {
                    // A missing or unreadable file throws and is handled by the catch below, which
                    // leaves ldsCertificate null so the next source is tried.
                    byte[] bytes = File.ReadAllBytes(ldsCertPath);

                    ldsCertificate = SecurityUtils.LoadCertificate(bytes);

                    if (Trace.IncludeData) Trace.Data("Found certificate of LDS using configured file : {0}", ldsCertPath);
                }
                catch (Exception e)
                {
                    Trace.Warning(e, "Error when reading configured certificate file of LDS : {0}", ldsCertPath);
                }
            }

            if (ldsCertificate == null)
            {
                ldsCertPath = GetIniSetting("PKI", "CertificateFile");

                if (ldsCertPath != null)
                {
                    // check if the certificate exists.
                    try
                    {
                        byte[] bytes = File.ReadAllBytes(ldsCertPath);

                        ldsCertificate = SecurityUtils.LoadCertificate(bytes);

                        if (Trace.IncludeData) Trace.Data("Found certificate of LDS using ini file : {0}", ldsCertPath);
                    }
                    catch (Exception e)
                    {
                        Trace.Warning(e, "Error when reading certificate file of LDS configured in ini file.");
                    }
                }
            }

            // check the LDS XML config file in case the LDS is an unreleased version.
            if (ldsCertificate == null)
            {
                // Subject name and thumbprint come from the same XML element as the store path and
                // are used together to find the certificate.
                string subjectName;
                string thumbprint;
                string certStorePath = this.StorePathAndDataFromXmlConfig("ApplicationCertificate", out subjectName, out thumbprint);

                // check if the certificate exists.
                try
                {
                    using (ICertificateStore store = SecurityUtils.CreateStore(certStorePath, true))
                    {
                        ldsCertificate = store.Find(subjectName, thumbprint, false);

                        Trace.Warning("Found certificate of LDS using XML config file. Potentially unreleased beta version of LDS is used.");
                    }
                }
                catch (Exception e)
                {
                    Trace.Warning(e, "Error when reading certificate file of LDS configured in XML config file.");
                }
            }

            // use default locations for LDS
            if (ldsCertificate == null)
            {
                try
                {
                    // try searching for the LDS certificate in the default own certificate store.
                    string ldsOwnCertStore = FilePathUtils.GetAbsoluteFilePath(@"%CommonApplicationData%\OPC Foundation\UA\pki\own", new FilePathSettings() { SuppressExceptions = true });
                    if (ldsOwnCertStore != null)
                    {
                        using (ICertificateStore store = SecurityUtils.CreateStore(ldsOwnCertStore, true))
                        {
                            // Searched by subject name only, with no thumbprint.
                            ldsCertificate = store.Find("UA Local Discovery Server", null, false);

                            if (Trace.IncludeData) Trace.Data("Found certificate of LDS using default values : {0}", ldsOwnCertStore);
                        }
                    }

                    if (ldsCertificate == null)
                    {
                        // try the default certificate file of the LDS.
                        string ownCertStore = FilePathUtils.GetAbsoluteFilePath(@"%CommonApplicationData%\OPC Foundation\UA\Discovery\pki\own\ualdscert.der", new FilePathSettings() { SuppressExceptions = true });

                        // check if the certificate exists.
                        if (File.Exists(ownCertStore))
                        {
                            // File.Exists returns false for a null path, so a default path that
                            // could not be resolved is skipped without an exception.
                            byte[] bytes = File.ReadAllBytes(ownCertStore);

                            ldsCertificate = SecurityUtils.LoadCertificate(bytes);

                            if (Trace.IncludeData) Trace.Data("Found certificate of LDS using default values : {0}", ldsOwnCertStore);
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.Warning(e, "Error when reading certificate file of LDS using default values.");
                }
            }

            return ldsCertificate;
        }
        
        /// <summary>
        /// Installs the service.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
       [SecuritySafeCritical]
       protected virtual void InstallService(bool silent, InstallationSettings settings)
       {
            // Checks the service name and the executable path, maps the start mode and calls
            // ServiceInstaller.InstallService. Each failure is traced and thrown as
            // BadConfigurationError unless silent, in which case the method just returns.
            string serviceName = settings.ServiceName;

            if (String.IsNullOrEmpty(serviceName))
            {
                string error = "No ServiceName specified in the InstallationSettings.";
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(StatusCodes.BadConfigurationError, error);
                }

                return;
            }

            Trace.Info("Installing Service: {0}", serviceName);

            // Manual is the default; only the Auto and Disabled settings change it, so any other
            // start mode value installs a manual service.
            StartMode startMode = StartMode.Manual;

            switch (settings.ServiceStartMode)
            {
                case UaSchema.ServiceStartMode.Auto: startMode = StartMode.Auto; break;
                case UaSchema.ServiceStartMode.Disabled: startMode = StartMode.Disabled; break;
            }

            // locate Service Executable.
            string commandLine = ApplicationSettings.ExecutableFile;

            if (String.IsNullOrEmpty(commandLine))
            {
                // Falls back to the first command-line argument, which holds the program name of
                // the running process.
                commandLine = Environment.GetCommandLineArgs()[0];
            }

            FileInfo CompiledExe = new FileInfo(commandLine);

            // Checked before installing, so the error names the missing path instead of surfacing
            // from the installer.
            if (!CompiledExe.Exists)
            {
                string error = "Service Executable Not Found: " + CompiledExe.FullName;
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(StatusCodes.BadConfigurationError, error);
                }

                return;
            }

            // install the service.

            bool delayed = startMode == StartMode.Auto;

            // delayed is true exactly when the start mode is Auto, and it is passed by reference
            // so InstallService can change it; its value after the call is not read here.
            bool result = NormeTra.UaBase.ServiceInstaller.InstallService(
                CompiledExe.FullName,
                serviceName,
                ApplicationSettings.ApplicationName,
                settings.ServiceDescription,
                startMode,
                null,
                null,
                ref delayed);

            if (!result)
            {
                string error = "Install Service Failed: " + serviceName;
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(StatusCodes.BadConfigurationError, error);
                }

                return;
            }

            Trace.Info("Service Installed: {0} {1}", serviceName, startMode);
        }

        /// <summary>
        /// Returns the access rules required for the installation. 
        /// </summary>
        /// <param name="settings">The settings.</param>
        [SecuritySafeCritical]
        protected virtual List<AccessRule> GetAccessRules(InstallationSettings settings)
        {
            // get the users group.
            AccountInfo usersGroup = null;

            // Builds the rules used for HTTPS URL access. The users group gets Run and the
            // administrators group gets Administer, each falling back to a built-in group SID when
            // the configured name is empty or not found; the local system account gets Run when
            // installing as a service. Rule order is users, administrators, an optional extra
            // administrators rule, then system.
            if (!String.IsNullOrEmpty(settings.UsersGroup))
            {
                usersGroup = AccountInfo.Create(settings.UsersGroup);

                if (usersGroup == null)
                {
                    Trace.Warning("Windows account group/user does not exist: " + settings.UsersGroup);
                }
            }

            // default to users if the specified user does not exist.
            if (usersGroup == null)
            {
                // S-1-5-32-545 = Users.
                usersGroup = AccountInfo.Create("S-1-5-32-545");
            }

            // get the admin group.
            AccountInfo adminGroup = null;

            if (!String.IsNullOrEmpty(settings.AdministratorsGroup))
            {
                adminGroup = AccountInfo.Create(settings.AdministratorsGroup);

                if (adminGroup == null)
                {
                    Trace.Warning("Windows account group/user does not exist: " + settings.AdministratorsGroup);
                }
            }

            // default to users if the specified user does not exist.
            if (adminGroup == null)
            {
                // S-1-5-32-544 = Administrators.
                adminGroup = AccountInfo.Create("S-1-5-32-544");
            }

            // get the system account.
            AccountInfo systemAccount = null;

            if (settings.InstallAsService)
            {
                // S-1-5-18 = NT AUTHORITY\SYSTEM.
                systemAccount = AccountInfo.Create("S-1-5-18");
            }

            List<AccessRule> rules = new List<AccessRule>();

            // apply user access rules - user can be run the server.
            if (usersGroup != null)
            {
                rules.Add(new AccessRule() { Identity = usersGroup.GetIdentityReference(), Right = AccessRight.Run });
            }

            // apply admin permissions.
            if (adminGroup != null)
            {
                rules.Add(new AccessRule() { Identity = adminGroup.GetIdentityReference(), Right = AccessRight.Administer });
            }

            // auto-correct misconfigured application settings.
            if (adminGroup.Sid != "S-1-5-32-544")
            {
                // When the resolved administrators group is not the built-in one, the configured
                // name is looked up again and another Administer rule is appended for it.
                adminGroup = AccountInfo.Create(settings.AdministratorsGroup);
                rules.Add(new AccessRule() { Identity = adminGroup.GetIdentityReference(), Right = AccessRight.Administer });
            }

            // apply system permissions.
            if (systemAccount != null)
            {
                rules.Add(new AccessRule() { Identity = systemAccount.GetIdentityReference(), Right = AccessRight.Run });
            }

            return rules;
        }

        /// <summary>
        /// Updates the file permissions for the application.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
        /// <exception cref="StatusException">If the application installation folder could not be determined.</exception>
       [SecuritySafeCritical]
       protected virtual void SetFilePermissions(bool silent, InstallationSettings settings)
       {
            // Resolves the same principals as GetAccessRules, then grants the rules on the private
            // key file, the exe configuration file, ConfigurationFilePath, the executable, and the
            // trusted and issuer directories. Afterwards the users rule is raised from Run to
            // Administer before the rejected-certificates and trace directories are handled. The
            // list is mutated in place, so only those later targets get the wider right.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.SetFilePermissions"); }
            try
            {
                // get the users group.
                AccountInfo usersGroup = null;

                if (!String.IsNullOrEmpty(settings.UsersGroup))
                {
                    usersGroup = AccountInfo.Create(settings.UsersGroup);

                    if (usersGroup == null)
                    {
                        Trace.Warning("Windows account group/user does not exist: " + settings.UsersGroup);
                    }
                }

                // default to users if the specified user does not exist.
                if (usersGroup == null)
                {
                    // S-1-5-32-545 = Users.
                    usersGroup = AccountInfo.Create("S-1-5-32-545");
                }

                // get the admin group.
                AccountInfo adminGroup = null;

                if (!String.IsNullOrEmpty(settings.AdministratorsGroup))
                {
                    adminGroup = AccountInfo.Create(settings.AdministratorsGroup);

                    if (adminGroup == null)
                    {
                        Trace.Warning("Windows account group/user does not exist: " + settings.AdministratorsGroup);
                    }
                }

                // default to users if the specified user does not exist.
                if (adminGroup == null)
                {
                    // S-1-5-32-544 = Administrators.
                    adminGroup = AccountInfo.Create("S-1-5-32-544");
                }

                // get the system account.
                AccountInfo systemAccount = null;

                if (settings.InstallAsService)
                {
                    if (systemAccount == null)
                    {
                        // S-1-5-18 = NT AUTHORITY\SYSTEM.
                        systemAccount = AccountInfo.Create("S-1-5-18");
                    }
                }

                List<AccessRule> rules = new List<AccessRule>();

                // apply user access rules - user can be run the server.
                if (usersGroup != null)
                {
                    rules.Add(new AccessRule() { Identity = usersGroup.GetIdentityReference(), Right = AccessRight.Run });
                }

                // apply admin permissions.
                if (adminGroup != null)
                {
                    rules.Add(new AccessRule() { Identity = adminGroup.GetIdentityReference(), Right = AccessRight.Administer });
                }

                // auto-correct misconfigured application settings.
                if (adminGroup.Sid != "S-1-5-32-544")
                {
                    adminGroup = AccountInfo.Create(settings.AdministratorsGroup);
                    rules.Add(new AccessRule() { Identity = adminGroup.GetIdentityReference(), Right = AccessRight.Administer });
                }

                // apply system permissions.
                if (systemAccount != null)
                {
                    rules.Add(new AccessRule() { Identity = systemAccount.GetIdentityReference(), Right = AccessRight.Run });
                }

                // apply permissions to the server certificate's private key files.
                if (this.ApplicationCertificate != null)
                {
                    // Only the private key file is touched here; a certificate without a private
                    // key is logged and not treated as an error.
                    using (ICertificateStore store = SecurityUtils.CreateStore(ApplicationCertificate.StorePath, false))
                    {
                        string privateKeyFile = store.GetPrivateKeyFilePath(ApplicationCertificate.Thumbprint);

                        if (String.IsNullOrEmpty(privateKeyFile))
                        {
                            Trace.Warning("Application certificate does not have a private key! " + ApplicationCertificate.SubjectName);
                        }
                        else
                        {
                            SetFilePermissions(privateKeyFile, rules, silent);
                        }
                    }
                }

                // apply permissions to the config file.
                System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                // OpenExeConfiguration describes the running executable's .config file; HasFile is
                // false when no such file exists on disk.
                if (configuration.HasFile && !String.IsNullOrEmpty(configuration.FilePath))
                {
                    SetFilePermissions(configuration.FilePath, rules, silent);
                }

                // check if a streaming or external configuration file is in use.
                if (!String.IsNullOrEmpty(ConfigurationFilePath))
                {
                    SetFilePermissions(ConfigurationFilePath, rules, silent);
                }

                // ensure the user can execute the application.

                string executablePath = ApplicationSettings.ExecutableFile;

                if (String.IsNullOrEmpty(executablePath))
                {
                    executablePath = Environment.GetCommandLineArgs()[0];
                }

                SetFilePermissions(executablePath, rules, silent);

                // allow users to read/update the trusted certificates directory

                if (TrustedStore != null && TrustedStore.StoreType == "Directory")
                {
                    // Only stores of type Directory are handled; the type is compared as an exact
                    // string, and other store types keep their permissions.
                    string directoryPath = FilePathUtils.GetAbsoluteDirectoryPath(TrustedStore.StorePath, new FilePathSettings() { CreateAlways = true });
                    SetDirectoryPermissions(directoryPath, rules, silent);
                }

                // allow users to read/update the issuers certificates directory

                if (IssuerStore != null && IssuerStore.StoreType == "Directory")
                {
                    string directoryPath = FilePathUtils.GetAbsoluteDirectoryPath(IssuerStore.StorePath, new FilePathSettings() { CreateAlways = true });
                    SetDirectoryPermissions(directoryPath, rules, silent);
                }

                // ensure application can write to rejects directory.

                if (usersGroup != null)
                {
                    // rules[0] is the users rule, because it is added first whenever usersGroup is
                    // non-null, the same condition tested here. Replacing it upgrades users to
                    // Administer for the rejected store and the trace directory only.
                    rules[0] = new AccessRule() { Identity = usersGroup.GetIdentityReference(), Right = AccessRight.Administer };
                }

                // allow users to read/update the rejects certificates directory

                if (RejectedStore != null && RejectedStore.StoreType == "Directory")
                {
                    string directoryPath = FilePathUtils.GetAbsoluteDirectoryPath(RejectedStore.StorePath, new FilePathSettings() { CreateAlways = true });
                    SetDirectoryPermissions(directoryPath, rules, silent);
                }

                // ensure application can write to the trace file directory.

                TraceSettings traceSettings = GetConfigurationExtension<TraceSettings>(silent);

                // Read with the caller's silent flag, so a broken TraceSettings extension throws
                // only in non-silent mode.
                if (traceSettings != null && !String.IsNullOrEmpty(traceSettings.TraceFile))
                {
                    string directoryPath = traceSettings.TraceFile;

                    // The folder is the trace file path up to its last backslash, e.g.
                    // %LocalApplicationData%\Logs\App.log.txt gives %LocalApplicationData%\Logs; a
                    // path without a backslash is used whole.
                    int index = directoryPath.LastIndexOf('\\');

                    if (index >= 0)
                    {
                        directoryPath = directoryPath.Substring(0, index);
                    }

                    directoryPath = FilePathUtils.GetAbsoluteDirectoryPath(directoryPath, new FilePathSettings() { CreateAlways = true });

                    SetDirectoryPermissions(directoryPath, rules, silent);
                }
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.SetFilePermissions"); }
            }
        }

        /// <summary>
        /// Sets the directory permissions.
        /// </summary>
       [SecuritySafeCritical]
       private void SetDirectoryPermissions(string directoryPath, List<AccessRule> rules, bool silent)
        {
            // Errors are always traced. They become BadUserAccessDenied StatusExceptions wrapping
            // the original only when not silent, so silent installs continue past permission
            // failures.
            try
            {
                AccessUtils.SetAccessRules(directoryPath, rules, false);
            }
            catch (Exception e)
            {
                string error = "Could not set permissions on directory: " + directoryPath;
                Trace.Error(e, error);

                if (!silent)
                {
                    throw new StatusException(e, StatusCodes.BadUserAccessDenied, error);
                }
            }
        }

        /// <summary>
        /// Sets the file permissions.
        /// </summary>
       [SecuritySafeCritical]
       private void SetFilePermissions(string filePath, List<AccessRule> rules, bool silent)
        {
            // Same error handling as SetDirectoryPermissions; the two differ only in the last
            // argument passed to AccessUtils.SetAccessRules.
            try
            {
                AccessUtils.SetAccessRules(filePath, rules, true);
            }
            catch (Exception e)
            {
                string error = "Could not set permissions on file: " + filePath;
                Trace.Error(e, error);

                if (!silent)
                {
                    throw new StatusException(e, StatusCodes.BadUserAccessDenied, error);
                }
            }
        }

        /// <summary>
        /// Sets the access rules for an HTTPS endpoint.
        /// </summary>
       [SecuritySafeCritical]
       private void SetHttpsPermissions(Uri endpointUrl, List<AccessRule> rules, bool silent)
        {
            // Applies the rules to an HTTP URL through HttpAccessRule, with the same
            // trace-then-throw-unless-silent handling as the file and directory variants.
            try
            {
                HttpAccessRule.SetAccessRules(endpointUrl, rules, true);
            }
            catch (Exception e)
            {
                string error = "Could not set permissions on file: " + endpointUrl;
                Trace.Error(e, error);

                if (!silent)
                {
                    throw new StatusException(e, StatusCodes.BadUserAccessDenied, error);
                }
            }
        }

        /// <summary>
        /// Opens the firewall ports.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual void OpenFirewallPorts(InstallationSettings settings)
        {
            // Changes the firewall only when the check reports that the executable lacks access
            // for the base addresses. Every exception is traced and swallowed whatever the silent
            // mode, so firewall problems do not stop an install.
            try
            {
                if (!FirewallUtils.CheckFirewallAccess(ApplicationSettings.ExecutableFile, ApplicationSettings.BaseAddresses))
                {
                    FirewallUtils.SetFirewallAccess(ApplicationSettings.ApplicationName, ApplicationSettings.ExecutableFile, ApplicationSettings.BaseAddresses);
                }
            }
            catch (Exception e)
            {
                Trace.Error(e, "Unexpected error while checking or changing the firewall configuration.");
            }
        }

        /// <summary>
        /// Closes the firewall ports.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual void CloseFirewallPorts(InstallationSettings settings)
        {
            // Like OpenFirewallPorts, every exception is traced and swallowed, so uninstall
            // continues after a firewall failure.
            Trace.Info("Configuring firewall.");

            try
            {
                FirewallUtils.RemoveFirewallAccess(ApplicationSettings.ExecutableFile, ApplicationSettings.BaseAddresses);
            }
            catch (Exception e)
            {
                Trace.Error(e, "Unexpected error while removing firewall access.");
            }
        }

        /// <summary>
        /// Creates the HTTPS bindings.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual void CreateHttpsBindings(InstallationSettings settings)
        {
            // For each https endpoint, binds a certificate to the URL's port on all IP addresses
            // and grants the access rules on a localhost URL with that port. One application id is
            // generated per call and shared by every binding made in it.
            try
            {
                Guid guid = Guid.NewGuid();

                List<AccessRule> rules = GetAccessRules(settings);
                
                WindowsCertificateStore store = new WindowsCertificateStore("LocalMachine\\My");

                foreach (EndpointDescription endpoint in this.Endpoints)
                {
                    Uri endpointUrl = null;

                    if (Uri.IsWellFormedUriString(endpoint.EndpointUrl, UriKind.Absolute))
                    {
                        endpointUrl = new Uri(endpoint.EndpointUrl);
                    }

                    // no bindings needed for non-https endpoints.

                    if (endpointUrl == null || endpointUrl.Scheme != "https")
                    {
                        continue;
                    }

                    SslCertificateBinding binding = new SslCertificateBinding();

                    binding.ApplicationId = guid;
                    binding.IPAddress     = IPAddress.Any;
                    binding.Port          = (ushort)((endpointUrl.Port > 0)?endpointUrl.Port:443);

                    // Looks in the local machine's personal store by the URL's DNS host name, so
                    // endpoints on the same host name find the same certificate.
                    ICertificate found = store.Find(endpointUrl.DnsSafeHost, null, true);

                    if (found == null)
                    {
                        // When none is found, a certificate is created in that store with the host
                        // as its common name and as its only domain name.
                        CreateCertificateSettings certificateSettings = new CreateCertificateSettings() { CommonName = endpointUrl.DnsSafeHost };
                        certificateSettings.DomainNames = new string[] { certificateSettings.CommonName };

                        try
                        {
                            found = CertificateFactory.CreateCertificate(null, "LocalMachine\\My", certificateSettings);
                        }
                        catch (Exception e)
                        {
                            Trace.Error(e, "Error creating HTTPS certificate.");
                            // A creation failure returns from the whole method, so later https
                            // endpoints get no binding in this call.
                            return;
                        }
                    }

                    binding.Thumbprint = found.Thumbprint;

                    try
                    {
                        HttpAccessRule.SetSslCertificateBinding(binding);
                    }
                    catch (Exception e)
                    {
                        Trace.Error(e, "Error setting HTTPS certificate binding for URL: {0}", endpointUrl);
                    }

                    // apply permissions to the endpoint's URL.
                    try
                    {
                        HttpAccessRule.SetAccessRules(new Uri("https://localhost:" + binding.Port), rules, true);
                    }
                    catch (Exception e)
                    {
                        Trace.Error(e, "Error setting HTTPS access control for URL: {0}", endpointUrl);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Error(e, "Unexpected error while configurating HTTPS access.");
            }
        }

        /// <summary>
        /// Deletes the HTTPS bindings.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual void DeleteHttpsBindings(InstallationSettings settings)
        {
            try
            {
                // Undoes CreateHttpsBindings for each https endpoint: finds the binding for the
                // URL, deletes it by IP address and port, then clears the access rules by passing
                // null. Each step's failure is logged and the loop goes on; an endpoint with no
                // binding is skipped, and its access rules are left as they are.
                foreach (EndpointDescription endpoint in this.Endpoints)
                {
                    Uri endpointUrl = null;

                    if (Uri.IsWellFormedUriString(endpoint.EndpointUrl, UriKind.Absolute))
                    {
                        endpointUrl = new Uri(endpoint.EndpointUrl);
                    }

                    // no bindings needed for non-https endpoints.

                    if (endpointUrl == null || endpointUrl.Scheme != "https")
                    {
                        continue;
                    }

                    // query the bindings for the endpoint.

                    SslCertificateBinding binding = HttpAccessRule.FindSslCertificateBinding(endpointUrl);

                    if (binding == null)
                    {
                        continue;
                    }

                    try
                    {
                        HttpAccessRule.DeleteSslCertificateBinding(binding.IPAddress, binding.Port);
                    }
                    catch (Exception e)
                    {
                        Trace.Error(e, "Could not remove the HTTPS binding for URL {0}.", endpointUrl);
                    }

                    try
                    {
                        HttpAccessRule.SetAccessRules(endpointUrl, null, true);
                    }
                    catch (Exception e)
                    {
                        Trace.Error(e, "Could not remove the HTTPS access rules for URL {0}.", endpointUrl);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Error(e, "Unexpected error while removing firewall access.");
            }
        }

        /// <summary>
        /// Executes the uninstall command line with a flag to indicate whether the application is silent.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        public void Uninstall(bool silent)
        {
            // Removes what Install set up: service, firewall entries, HTTPS bindings, the LDS
            // trust entry, and optionally the application certificate from its own store and from
            // this application's trust list.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.Uninstall"); }
            try
            {
                // load default application stettings if no configuration file was specified.

                InstallationSettings settings = GetConfigurationExtension<InstallationSettings>(silent);

                if (settings == null)
                {
                    settings = new InstallationSettings();
                }

                // allow for any custom setup prior to running the standard uninstallation procedure.

                PreUninstallProcessing(silent, settings);

                // check if no certificates must be created if missing for the uninstall procedure.

                AutoCreateCertificate = false;

                // With AutoCreateCertificate false, the check only loads an existing certificate.
                // The LDS and deletion steps below work on that loaded certificate and skip their
                // work when none is found.
                CheckConfiguration(silent);

                // run any default installation procedures.

                // uninstall service.
                if (settings.InstallAsService)
                {
                    UninstallService(silent, settings);
                }

                // remove firewall entries.
                if (settings.ConfigureFirewall)
                {
                    CloseFirewallPorts(settings);
                }

                // remove HTTPS bindings.
                if (settings.ConfigureHttpAccess)
                {
                    DeleteHttpsBindings(settings);
                }

                // remove the certificate from the LDS.
                if (!settings.DisableLdsCertificateExchange)
                {
                    // Runs before the certificate is deleted, because it removes the LDS entry by
                    // the loaded certificate's thumbprint.
                    RemoveCertificateFromLds();
                }

                // delete the application certificate.
                if (settings.DeleteCertificateOnUninstall && this.ApplicationCertificate != null)
                {
                    // The application certificate's store is opened from its StorePath and the
                    // certificate removed by thumbprint; it is then also removed from the trusted
                    // store when one is configured.
                    using (ICertificateStore store = SecurityUtils.CreateStore(this.ApplicationCertificate.StorePath, false))
                    {
                        store.Remove(ApplicationCertificate.Thumbprint);
                        Trace.Info("Deleted Certificate: {0}", ApplicationCertificate.SubjectName);

                        if (TrustedStore != null)
                        {
                            TrustedStore.Remove(ApplicationCertificate.Thumbprint);
                            Trace.Info("Deleted Certificate from Trust List: {0}", ApplicationCertificate.SubjectName);
                        }
                    }
                }

                // allow for any custom setup after running the standard installation procedure.

                PostUninstallProcessing(silent, settings);
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.Uninstall"); }
            }
        }
       
        /// <summary>
        /// Removes the certificate from the LDC trusted cert store.
        /// </summary>
       [SecurityCritical]
       protected virtual void RemoveCertificateFromLds()
       {
            // Removes only this application's certificate from the LDS trust list; the LDS
            // certificate that ExchangeLdsCertificates added to this application's trusted store
            // stays there.
            if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("=> ApplicationInstance.RemoveCertificateFromLds"); }
            try
            {
                // there is no need to exchange keys with the LDS if there are no endpoints.

                if  (Endpoints == null || Endpoints.Count() <= 0)
                {
                    return;
                }

                // remove the certificate for this application from the LDS.

                if (ApplicationCertificate != null)
                {
                    using (ICertificateStore store = this.FindTrustedStoreForLDS())
                    {
                        if (store != null)
                        {
                            store.Remove(ApplicationCertificate.Thumbprint);
                        }
                    }
                }
            }
            finally
            {
                if (Trace.IncludeProgramFlow) { Trace.ProgramFlow("<= ApplicationInstance.RemoveCertificateFromLds"); }
            }
        }

        /// <summary>
        /// Allows any application specific installation procedure to run prior to running the standard procedures.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
       [SecuritySafeCritical]
       protected virtual void PreUninstallProcessing(bool silent, InstallationSettings settings)
       {
            // for derived classes to implement.
        }

        /// <summary>
        /// Allows any application specific installation procedure to run prior to running the standard procedures.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
       [SecuritySafeCritical]
       protected virtual void PostUninstallProcessing(bool silent, InstallationSettings settings)
       {
            // for derived classes to implement.
        }

        /// <summary>
        /// Uninstalls the service.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="settings">The settings.</param>
        [SecuritySafeCritical]
        protected virtual void UninstallService(bool silent, InstallationSettings settings)
        {
            // Mirrors InstallService: a missing name or a failed uninstall throws
            // BadConfigurationError unless silent. In silent mode a failed uninstall is traced and
            // the method goes on to its final trace line.
            string serviceName = settings.ServiceName;

            if (String.IsNullOrEmpty(serviceName))
            {
                string error = "No ServiceName specified in the InstallationSettings.";
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(StatusCodes.BadConfigurationError, error);
                }

                return;
            }

            Trace.Info("Uninstalling Service: {0}", serviceName);

            bool result = NormeTra.UaBase.ServiceInstaller.UnInstallService(serviceName);

            if (!result)
            {
                string error = "Uninstall Service Failed: " + serviceName;
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(StatusCodes.BadConfigurationError, error);
                }
            }

            Trace.Info("Service Uninstall: {0}", serviceName);
        }

        #endregion

        #region Startup
        /// <summary>
        /// Starts the application.
        /// </summary>
        public void Start()
        {
            // Starts without a server object, so only configuration, command processing, license
            // handling and service hosting take place.
            Start(null, null, null);
        }

        /// <summary>
        /// Starts the application with the specificed callback that is called once after the application
        /// has started.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        public void Start(WaitCallback callback, object userData)
        {
            // Same as Start() but calls the callback with userData once the application has
            // started, or from the service thread when running as a service.
            Start(null, callback, userData);
        }

        /// <summary>
        /// Starts the specified application.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userData">The user data.</param>
        [System.Security.SecuritySafeCritical]
        public void Start(ServerBase server, WaitCallback callback, object userData)
       {
            // Sequence: parse the command line, load settings if none are loaded, handle /service,
            // /install or /uninstall and stop if one was handled, check the configuration, raise
            // ConfigurationChanged, check the license, raise the minimum worker thread count, then
            // either hand over to the Windows service host or start the server in-process and call
            // the callback. The finally block writes the exit trace even when a step throws.
            if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("=> ApplicationInstance.Start"); }

            try
            {
                // parse command line.
                ParseCommandLine(true);

                // check if should be silent
                bool silent = CommandLine.ContainsKey(BuiltInCommands.Silent);

                // Both change flags are cleared before loading, so ConfigurationChanged reflects
                // only changes made during this call.
                m_applicationConfigurationChanged = false;
                m_installationConfigurationChanged = false;

                // load default application stettings if no configuration file was specified.
                if (ApplicationSettings == null)
                {
                    // isServer is true when a server object is passed, which selects server
                    // defaults if no configuration source exists.
                    LoadConfiguration(silent, (server != null));
                }

                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("=> ApplicationInstance.Start"); }

                // process command line args.
                if (ProcessCommand(silent, CommandLine))
                {
                    // A handled command ends Start without starting anything. This includes a
                    // command that failed in silent mode, because ProcessCommand then also returns
                    // true.
                    return;
                }

                // Some of its errors become trace entries in silent mode; others, such as an
                // invalid base address or no usable endpoints, throw either way.
                CheckConfiguration(silent);

                // raise configuration changed event if applicable.
                CallConfigurationChangedEventHandler(false);

                // Set before the license check and server start, so SetApplicationSettings is
                // refused from here on even if a later step throws.
                m_started = true;

                // process license.
                ApplicationLicense license = ApplicationLicenseManager.FindLicense("<LICENSE_CERTIFICATE>");

	            // A license that was found is dropped when it does not cover the side in use.
	            // Without a server it needs ClientSDK and, if it names a client product URI, a
	            // matching ProductUri. With a server it needs ServerSDK and a matching server
	            // product URI when one is set.
	            if (license != null)
	            {
		            if (server == null)
		            {
			            if (!license.ClientSDK)
			            {
				            Trace.Error("LICENSE NOT ENABLED for server side SDK");
				            license = null;
			            }
			            else if (!String.IsNullOrEmpty(license.ProductUriClient) && this.ProductUri != license.ProductUriClient)
			            {
				            Trace.Error("LICENSE NOT VALID for Client Product URI=" + this.ProductUri);
				            license = null;
			            }
		            }
		            else if (!license.ServerSDK)
		            {
			            Trace.Error("LICENSE NOT ENABLED for server side SDK");
			            license = null;
		            }
		            else if (!String.IsNullOrEmpty(license.ProductUriServer) && this.ProductUri != license.ProductUriServer)
		            {
			            Trace.Error("LICENSE NOT VALID for Server Product URI=" + this.ProductUri);
			            license = null;
		            }
	            }

                // show the license dialog.
                if (license == null || license.IsTrial || license.ExpiryDate != DateTime.MinValue)
                {
                    // The dialog is shown when no valid license remains, for trial licenses and
                    // for licenses with an expiry date. It is skipped under a debugger, in
                    // non-interactive sessions, and when the process path ends with one of the
                    // three listed executable paths.
                    if (!Debugger.IsAttached && Environment.UserInteractive)
                    {
                        using (Process process = Process.GetCurrentProcess())
                        {
                            string path = process.MainModule.FileName;

                            if  (!path.EndsWith(@"\Common7\IDE\devenv.exe", StringComparison.OrdinalIgnoreCase) &&
                                 !path.EndsWith(@"\Common7\IDE\XDesProc.exe", StringComparison.OrdinalIgnoreCase) &&
                                 !path.EndsWith(@"\Blend\XDesProc.exe", StringComparison.OrdinalIgnoreCase))
                            {
                                using (AboutDlg dialog = new AboutDlg(license))
                                {
                                    dialog.ShowDialog();
                                }
                            }
                        }
                    }
                }

                // bump up the number of worker threads.
                int minAsyncThreads;
                int minIoThreads;

                // The minimum worker thread count is raised to at least 25 and the I/O minimum is
                // kept, e.g. a minimum of 8 becomes 25 while 32 stays 32.
                System.Threading.ThreadPool.GetMinThreads(out minAsyncThreads, out minIoThreads);
                System.Threading.ThreadPool.SetMinThreads(Math.Max(minAsyncThreads, 25), minIoThreads);

                // check for service start mode.
                if (!NoAutoStartService && !Environment.UserInteractive)
                {
                    // In a non-interactive session without NoAutoStartService the process runs as
                    // a Windows service. ServiceBase.Run blocks until the service stops, the
                    // service starts the server and calls the callback itself, and IsStarted is
                    // not set on this path.
                    ServiceBase.Run(new WindowsService(server, this, callback, userData));
                    return;
                }

                // start the server.
                if (server != null)
                {
                    // The server is started with this instance only after the configuration check,
                    // so the endpoints and certificates built above are already in place.
                    server.Start(this);
                }

                // flag that the server is running.
                IsStarted = true;

                // call caller supplied callback.
                if (callback != null)
                {
                    // The callback runs on the calling thread after the server has started and
                    // IsStarted is set.
                    callback(userData);
                }
            }
            finally
            {
                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("<= ApplicationInstance.Start"); }
            }
        }

        /// <summary>
        /// Parses the command line.
        /// </summary>
        [SecuritySafeCritical]
        private void ParseCommandLine(bool ignoreUnknownArguments)
        {
            // Reads the process's own command line into a fresh CommandLine dictionary. The
            // dictionary is replaced before the DisableCommandLineProcessing check, so turning
            // processing off also clears any earlier switches.
            CommandLine = new Dictionary<string, string>();

            // user can turn off command line processing - useful for debugging if non standard VS arguments are required.
            if (this.DisableCommandLineProcessing)
            {
                Trace.Info("Processing Command Line skipped because DisableCommandLineProcessing=true");
                return;
            }

            // load default application settings if no configuration file was specified.
            if (ApplicationSettings == null)
            {
                // Settings are loaded silently when missing, so trace settings are in effect
                // before the command line is logged.
                LoadConfiguration(true, false);
            }

            // parse command line.
            string[] args = Environment.GetCommandLineArgs();

            Trace.Info("Processing Command Line: {0}", TypeUtils.Format(System.Globalization.CultureInfo.InvariantCulture, args));

            // Index 0 holds the program name, so parsing happens only when at least one argument
            // follows it.
            if (args.Length > 1)
            {
                ParseCommandLine(ignoreUnknownArguments, args);
            }
        }

        /// <summary>
        /// Parses the command line.
        /// </summary>
        [SecuritySafeCritical]
        private void ParseCommandLine(bool ignoreUnknownArguments, params string[] args)
        {
            // parse arguments
            for (int ii = 1; ii < args.Length; ii++)
            {
                // Splits each argument at its first colon into a lower-cased name and a value kept
                // as typed, e.g. /ConfigFile:C:\cfg\App.xml gives key /configfile and value
                // C:\cfg\App.xml, the drive colon staying in the value. Arguments with no colon, a
                // leading colon or a trailing colon are stored whole and lower-cased with an empty
                // value, so /Silent gives /silent and /opctcpport: stays /opctcpport:, which
                // matches no known name. A repeated name keeps its last value.
                string arg = args[ii];

                if (String.IsNullOrEmpty(arg)) continue;

                int index = args[ii].IndexOf(':');

                // a simple toggle - no value specified.
                if (index == -1 || index == 0 || index >= arg.Length - 1)
                {
                    CommandLine[arg.ToLower()] = String.Empty;
                    continue;
                }

                // name and value pair.
                CommandLine[arg.Substring(0, index).ToLower()] = arg.Substring(index + 1);
            }

            // force silent from text configurations or services.
            if (!Environment.UserInteractive)
            {
                // Non-interactive sessions, such as a service, get /silent stored with a null
                // value; elsewhere only its presence is tested.
                CommandLine[BuiltInCommands.Silent] = null;
            }

            bool silent = CommandLine.ContainsKey(BuiltInCommands.Silent);

            // validate arguments.
            string error = ValidateArguments(ignoreUnknownArguments, CommandLine);

            // /help also lands here, because ValidateArguments returns the help text as its
            // result. The text is traced as an error and, unless silent, thrown so that it reaches
            // the user.
            if (!String.IsNullOrEmpty(error))
            {
                Trace.Error(StatusCodes.BadInvalidArgument, error);

                if (!silent)
                {
                    throw new StatusException(StatusCodes.BadInvalidArgument, error);
                }

                // Returning here keeps CommandLine as parsed but skips the /configfile handling
                // below.
                return;
            }

            // reload configuration file if it is dynamic.
            string filePath = null;

            // A /configfile path that resolves clears ApplicationSettings, so the caller's next
            // LoadConfiguration reads that file, looking the switch up again in CommandLine. A
            // path that resolves to null leaves the current settings in place.
            if (CommandLine.TryGetValue(BuiltInCommands.ConfigFile, out filePath))
            {
                filePath = FilePathUtils.GetAbsoluteFilePath(filePath, new FilePathSettings() { SuppressExceptions = silent });

                if (filePath != null)
                {
                    ApplicationSettings = null;
                }
            }
        }

        /// <summary>
        /// Validates the arguments.
        /// </summary>
       [SecuritySafeCritical]
       protected virtual string ValidateArguments(bool ignoreUnknownArguments, Dictionary<string,string> args)
       {
            // Returns an empty string when the arguments are acceptable, otherwise the problems
            // joined by CRLF; /help short-circuits and returns the help text instead. Names are
            // matched ignoring case, unknown names are reported only when ignoreUnknownArguments
            // is false, and values are checked against ValueRequired and ValueAllowed, e.g.
            // /configfile alone yields "/configfile requires a value to be specified (syntax
            // /configfile:<value>)."
            CommandDescription[] commands = GetCommandDescriptions();

            if (args.ContainsKey(BuiltInCommands.Help))
            {
                return GetHelpString(commands);
            }

            StringBuilder buffer = new StringBuilder();

            foreach (KeyValuePair<string,string> arg in args)
            {
                CommandDescription command = null;

                for (int ii = 0; ii < commands.Length; ii++)
                {
                    if (String.Compare(commands[ii].Name, arg.Key, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        command = commands[ii]; break;
                    }
                }

                // ignore unknown arguments if allowed.
                if (command == null)
                {
                    if (!ignoreUnknownArguments)
                    {
                        if (buffer.Length > 0) buffer.Append("\r\n");
                        buffer.AppendFormat("Unrecognized argument: {0}", arg.Key);
                    }

                    continue;
                }

                // check if a value is required.
                if (command.ValueRequired)
                {
                    if (String.IsNullOrEmpty(arg.Value))
                    {
                        if (buffer.Length > 0) buffer.Append("\r\n");
                        buffer.AppendFormat("{0} requires a value to be specified (syntax {0}:<value>).", arg.Key);
                    }
                }

                // check if no value is allowed.
                if (!command.ValueAllowed)
                {
                    // The /silent entry added for non-interactive sessions has a null value, which
                    // counts as empty and passes this check.
                    if (!String.IsNullOrEmpty(arg.Value))
                    {
                        if (buffer.Length > 0) buffer.Append("\r\n");
                        buffer.AppendFormat("{0} does not allow a value to be specified.", arg.Key);
                    }
                }
            }

            return buffer.ToString();
        }

        /// <summary>
        /// Returns the command line descriptions used to validate the command line arguments.
        /// </summary>
       [SecuritySafeCritical]
       protected virtual CommandDescription[] GetCommandDescriptions()
       {
            // Derived classes can return a longer list to accept their own switches. The base list
            // has no /help entry because ValidateArguments handles /help before any lookup.
            return s_SupportedCommands;
        }

        /// <summary>
        /// Returns a formatted text block that describes the command line commands.
        /// </summary>
        /// <returns></returns>
        [SecuritySafeCritical]
        protected virtual string GetHelpString(CommandDescription[] commands)
        {
            // Writes one line per command, each preceded by CRLF, with syntax chosen from the
            // flags: /configfile, which requires a value, prints as "/configfile:<value> Specifies
            // the installation configuration file.". A command whose value is only allowed prints
            // as name[:<value>], and the rest as the bare name. ValueRequired is tested first, so
            // a command with both flags set shows the required form.
            StringBuilder buffer = new StringBuilder();

            buffer.Append("These are the supported arguments:\r\n");

            for (int ii = 0; ii < commands.Length; ii++)
            {
                CommandDescription command = commands[ii];

                buffer.Append("\r\n");

                if (command.ValueRequired)
                {
                    buffer.AppendFormat("{0}:<value> {1}", command.Name, command.Description);
                }
                else if (command.ValueAllowed)
                {
                    buffer.AppendFormat("{0}[:<value>] {1}", command.Name, command.Description);
                }
                else
                {
                    buffer.AppendFormat("{0} {1}", command.Name, command.Description);
                }
            }

            buffer.Append("\r\n");

            return buffer.ToString();
        }

        /// <summary>
        /// Processes the command line.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual bool ProcessCommand(bool silent, Dictionary<string,string> args)
        {
            // Handles at most one command, checked in the order /service, /install, /uninstall,
            // and returns true when one was handled so the caller stops. /service does not host
            // anything in this process. It asks ServiceInstaller to start the installed service
            // named in InstallationSettings, logs the outcome and returns true even if starting
            // failed.
            try
            {
                // check for start as service.

                if (CommandLine.ContainsKey(BuiltInCommands.Service))
                {
                    string serviceName = null;
                    InstallationSettings settings = GetConfigurationExtension<InstallationSettings>(silent);

                    if (settings != null)
                    {
                        serviceName = settings.ServiceName;
                    }

                    if (!String.IsNullOrEmpty(serviceName))
                    {
                        // start the service
                        if (ServiceInstaller.StartService(serviceName))
                        {
                            Trace.Info("Service started '{0}'.", serviceName);
                        }
                        else
                        {
                            Trace.Error("Could not start service: '{0}'.", serviceName);
                        }
                    }
                    else
                    {
                        Trace.Error("No ServiceName specified in the InstallationSettings.");
                    }

                    return true;
                }

                // check for install.

                if (CommandLine.ContainsKey(BuiltInCommands.Install))
                {
                    Install(silent); return true;
                }

                // check for uninstall.

                if (CommandLine.ContainsKey(BuiltInCommands.Uninstall))
                {
                    Uninstall(silent); return true;
                }

                // no commands processed.

                return false;
            }
            catch (Exception e)
            {
                // Any exception from the handlers becomes BadInvalidArgument wrapping the original
                // unless silent. In silent mode it is logged and true is returned, so Start does
                // not go on to run the application after a failed command.
                StringBuilder buffer = new StringBuilder();
                buffer.Append("Could not process the command line arguments. ");

                if (!silent)
                {
                    throw new StatusException(e, StatusCodes.BadInvalidArgument, buffer.ToString());
                }

                // no option but to log the error silently.
                Trace.Error(e, buffer.ToString());
                return true;
            }
        }

        /// <summary>
        /// The set of built-in command supported by application instances.
        /// </summary>
        protected static class BuiltInCommands
        {
            /// <summary>
            /// Starts the application as a service.
            /// </summary>
            public const string Service = "/service";

            /// <summary>
            /// Installs the application.
            /// </summary>
            public const string Install = "/install";

            /// <summary>
            /// Uninstalls the application.
            /// </summary>
            public const string Uninstall = "/uninstall";

            /// <summary>
            /// Forces the application to operate without prompting the user or reporting errors.
            /// </summary>
            public const string Silent = "/silent";

            /// <summary>
            /// Specifies the location of the installation config file.
            /// </summary>
            public const string ConfigFile = "/configfile";

            /// <summary>
            /// Overrides the port used for the first opc.tcp endpoint.
            /// </summary>
            public const string OpcTcpPort = "/opctcpport";

            /// <summary>
            /// Specifies the path to a certificate store that contains the server's application certificate.
            /// </summary>
            public const string ApplicationCertificateStore = "/ownstorepath";

            /// <summary>
            /// Displays help to standard output.
            /// </summary>
            public const string Help = "/help";
        }

        /// <summary>
        /// The supported command line arguments.
        /// </summary>
        protected class CommandDescription
        {
            /// <summary>
            /// Gets or sets the name of the command.
            /// </summary>
            /// <value>The name of the command.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the description.
            /// </summary>
            /// <value>The description.</value>
            public string Description { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether a value must be specified when the command is passed .
            /// </summary>
            /// <value><c>true</c> if value required; otherwise, <c>false</c>.</value>
            public bool ValueRequired { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether a value can be specified when the command is passed .
            /// </summary>
            /// <value><c>true</c> if value allowed; otherwise, <c>false</c>.</value>
            public bool ValueAllowed { get; set; }

            /// <summary>
            /// Creates a new instance.
            /// </summary>
            public CommandDescription(string name, bool valueRequired, bool valueAllowed, string description)
            {
                Name = name;
                ValueRequired = valueRequired;
                ValueAllowed = valueAllowed;
                Description = description;
            }
        }

        /// <summary>
        /// The set of built-in command supported by application instances.
        /// </summary>
        private static CommandDescription[] s_SupportedCommands = new CommandDescription[]
        {
            new CommandDescription(BuiltInCommands.Service, false, false, "Starts the application as a service (/service [/silent] [/configFile:<filepath>])."),
            new CommandDescription(BuiltInCommands.Install, false, false, "Installs the application (/install [/silent] [/configFile:<filepath>])."),
            new CommandDescription(BuiltInCommands.Uninstall, false, false, "Uninstalls the application (/uninstall [/silent] [/configFile:<filepath>])."),
            new CommandDescription(BuiltInCommands.Silent, false, false, "Performs operations without prompting user to confirm or displaying errors."),
            new CommandDescription(BuiltInCommands.ConfigFile, true, true, "Specifies the installation configuration file."),
            new CommandDescription(BuiltInCommands.OpcTcpPort, true, true, "Overrides the port used for the first opc.tcp endpoint."),
            new CommandDescription(BuiltInCommands.ApplicationCertificateStore, true, true, "Specifies the path to the certificate store containing the application certificate.")
        };
        #endregion

        #region Configuration Checks
        /// <summary>
        /// Forwards certificate validation errors to the subscribers of the UntrustedCertificate event.
        /// </summary>
        private void CertificateValidator_CertificateValidation(CertificateValidator sender, CertificateValidationEventArgs e)
        {
            // Forwards the CertificateValidation event of every validator in this class to
            // UntrustedCertificate. With no subscriber nothing changes and the validator's own
            // outcome stands. Otherwise the subscribers' Accept decision is copied back to the
            // validator's arguments, an accepted certificate is registered with the sending
            // validator, and with Persist the certificate goes into the trusted store and its
            // issuers into the issuer store, when those stores exist.
            UntrustedCertificateEventHandler callback = m_UntrustedCertificate;

            if (callback != null)
            {
                UntrustedCertificateEventArgs args = new UntrustedCertificateEventArgs(this, e);
                callback(this, args);

                e.Accept = args.Accept;

                if (args.Accept)
                {
                    sender.Accept(e.Certificate);

                    // add the certificate and its issuers to the trust list.
                    if (args.Persist && e.TrustedStore != null)
                    {
                        // args.Certificate and args.Issuers are what get stored, while the
                        // validator was told to accept e.Certificate.
                        e.TrustedStore.Add(args.Certificate, true, false);

                        if (e.IssuerStore != null && args.Issuers != null)
                        {
                            foreach (ICertificate issuer in args.Issuers)
                            {
                                e.IssuerStore.Add(issuer, true, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the default application name derived from the entry assembly.
        /// </summary>
        private string GetDefaultApplicationName()
        {
            // Prefers the entry assembly's title attribute, then the executable file name without
            // folder and extension, then a placeholder text, and always appends @localhost. For
            // example, C:\apps\MyServer.exe without a title gives MyServer@localhost, which
            // CheckConfiguration later turns into MyServer@HOST.
            string applicationName = null;

            if (Assembly.GetEntryAssembly() != null)
            {
                foreach (object attribute in Assembly.GetEntryAssembly().GetCustomAttributes(true))
                {
                    AssemblyTitleAttribute title = attribute as AssemblyTitleAttribute;

                    if (title != null)
                    {
                        applicationName = title.Title;
                        break;
                    }
                }
            }

            // use the executable name.
            if (String.IsNullOrEmpty(applicationName))
            {
                applicationName = Environment.GetCommandLineArgs()[0];

                int index = applicationName.LastIndexOf("\\");

                if (index >= 0)
                {
                    applicationName = applicationName.Substring(index + 1);
                }

                // Only the part after the last dot is removed, e.g. My.Server.exe becomes
                // My.Server.
                index = applicationName.LastIndexOf(".");

                if (index >= 0)
                {
                    applicationName = applicationName.Substring(0, index);
                }
            }

            if (String.IsNullOrEmpty(applicationName))
            {
                applicationName = "[Insert Application Name]";
            }

            applicationName += "@localhost";
            return applicationName;
        }

        /// <summary>
        /// Returns the default product name derived from the entry assembly.
        /// </summary>
        private string GetDefaultProductName()
        {
            // Uses the entry assembly's product attribute, else the default application name,
            // which then also carries the @localhost suffix.
            string productName = null;

            if (Assembly.GetEntryAssembly() != null)
            {
                foreach (object attribute in Assembly.GetEntryAssembly().GetCustomAttributes(true))
                {
                    AssemblyProductAttribute product = attribute as AssemblyProductAttribute;

                    if (product != null)
                    {
                        productName = product.Product;
                        break;
                    }
                }
            }

            if (String.IsNullOrEmpty(productName))
            {
                productName = GetDefaultApplicationName();
            }

            return productName;
        }

        /// <summary>
        /// Checks the configuration and initializes the certificates, stores and endpoints.
        /// </summary>
        [SecuritySafeCritical]
        protected virtual bool CheckConfiguration(bool silent)
        {
            // Turns the loaded settings into the runtime state used by the rest of the class, in
            // an order where later steps rely on earlier ones. Names and URIs come first, then
            // base addresses, profiles and discovery URLs, then certificate stores, the
            // application certificate, transport settings, the validator, server endpoints and
            // finally certificate groups. The only return value is false; problems either throw or
            // are traced and replaced with generated values, depending on silent and the step.
            if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("=> Application.CheckConfiguration"); }

            try
            {
                // The host name is read once and used for every localhost substitution below.
                string hostName = Dns.GetHostName();

                // fill in missing application settings.
                if (String.IsNullOrEmpty(ApplicationSettings.ApplicationName))
                {
                    ApplicationSettings.ApplicationName = GetDefaultApplicationName();
                }

                // Only names ending in @localhost are rewritten, but Replace then swaps every
                // occurrence of localhost in the name, e.g. MyServer@localhost becomes
                // MyServer@HOST.
                if (ApplicationSettings.ApplicationName.EndsWith("@localhost"))
                {
                    ApplicationSettings.ApplicationName = ApplicationSettings.ApplicationName.Replace("localhost", hostName);
                }

                if (String.IsNullOrEmpty(ApplicationSettings.ProductName))
                {
                    ApplicationSettings.ProductName = GetDefaultProductName();
                }

                if (String.IsNullOrEmpty(ApplicationSettings.ApplicationUri))
                {
                    // A missing URI is built from the host and the final name, e.g.
                    // urn:HOST:MyServer@HOST.
                    ApplicationSettings.ApplicationUri = "urn:" + hostName + ":" + ApplicationSettings.ApplicationName;
                }

                if (String.IsNullOrEmpty(ApplicationSettings.ExecutableFile))
                {
                    using (Process process = Process.GetCurrentProcess())
                    {
                        // MainModule.FileName is the full path of the running process image;
                        // InstallService and the firewall and permission steps use the stored
                        // value.
                        ApplicationSettings.ExecutableFile = process.MainModule.FileName;
                    }
                }

                // validate the application uri.
                if (!Uri.IsWellFormedUriString(ApplicationSettings.ApplicationUri, UriKind.Absolute))
                {
                    // An invalid URI throws unless silent; in silent mode it is replaced with the
                    // same generated form used for a missing one.
                    StatusCode error = new StatusCode(StatusCodes.BadConfigurationError, "Application URI is not a valid URI: {0}", ApplicationSettings.ApplicationUri);
                    Trace.Error(error);

                    if (!silent)
                    {
                        throw new StatusException(error);
                    }

                    ApplicationSettings.ApplicationUri = "urn:" + hostName + ":" + ApplicationSettings.ApplicationName;
                    Trace.Warning("Using auto-generated ApplicationUri: {0}", ApplicationSettings.ApplicationUri);
                }

                // replace localhost in the application uri.
                UriBuilder builder = new UriBuilder(ApplicationSettings.ApplicationUri);

                // localhost is replaced in the host for URL schemes, and at the start of the path
                // for urn URIs, which have no host. For example, urn:localhost:MyServer becomes
                // urn:host:MyServer with the host name lower-cased. A URI whose host is any other
                // name keeps its original text.
                if (String.IsNullOrEmpty(builder.Host) || SecurityUtils.AreDomainsEqual("localhost", builder.Host))
                {
                    if (builder.Scheme != "urn")
                    {
                        builder.Host = hostName.ToLowerInvariant();
                    }
                    else if (builder.Path.StartsWith("localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        string path = hostName.ToLowerInvariant();
                        path += builder.Path.Substring("localhost".Length);
                        builder.Path = path;
                    }

                    ApplicationSettings.ApplicationUri = builder.ToString();
                }

                // The instance properties are copied from the settings only after all adjustments,
                // so they match what ApplicationSettings now holds.
                ApplicationName = ApplicationSettings.ApplicationName;
                this.ApplicationType = (ApplicationType)ApplicationSettings.ApplicationType;
                ApplicationUri = ApplicationSettings.ApplicationUri;

                // determine the product uri.
                ClientSettings clientSettings = GetConfigurationExtension<ClientSettings>(silent);

                // ClientSettings and ServerSettings can both supply ProductUri; the server value
                // is applied second and wins. A malformed product URI only causes a warning.
                if (clientSettings != null && !String.IsNullOrEmpty(clientSettings.ProductUri))
                {
                    if (!Uri.IsWellFormedUriString(clientSettings.ProductUri, UriKind.Absolute))
                    {
                        Trace.Warning("ClientSettings.ProductUri is not a valid URI: " + clientSettings.ProductUri);
                    }

                    ProductUri = clientSettings.ProductUri;
                }

                ServerSettings serverSettings = GetConfigurationExtension<ServerSettings>(silent);

                if (serverSettings != null && !String.IsNullOrEmpty(serverSettings.ProductUri))
                {
                    if (!Uri.IsWellFormedUriString(serverSettings.ProductUri, UriKind.Absolute))
                    {
                        Trace.Warning("ServerSettings.ProductUri is not a valid URI: " + serverSettings.ProductUri);
                    }

                    if (clientSettings != null && !String.IsNullOrEmpty(clientSettings.ProductUri))
                    {
                        Trace.Warning("Using ServerSettings.ProductUri to override ClientSettings.ProductUri.");
                    }

                    ProductUri = serverSettings.ProductUri;
                }

                ApplicationDescription application = null;

                // For clients application stays null, which LoadApplicationCertificate tolerates,
                // and no server endpoints are built.
                if (this.ApplicationType != ApplicationType.Client)
                {
                    // add default base addresses.
                    if (ApplicationSettings.BaseAddresses == null || ApplicationSettings.BaseAddresses.Count == 0)
                    {
                        // Defaults are written into the settings object itself, so a later
                        // SaveConfiguration persists them.
                        ApplicationSettings.BaseAddresses = new ListOfBaseAddresses();
                        ApplicationSettings.BaseAddresses.Add("opc.tcp://localhost:" + DefaultPorts.UaTcp);
                    }

                    // add default security profiles.
                    if (ApplicationSettings.SecurityProfiles == null || ApplicationSettings.SecurityProfiles.Count == 0)
                    {
                        // Three profiles are added, all enabled: Basic256, Basic256Sha256 and
                        // None.
                        ApplicationSettings.SecurityProfiles = new ListOfSecurityProfiles();
                        ApplicationSettings.SecurityProfiles.Add(new UaSchema.SecurityProfile() { ProfileUri = SecurityPolicyBasic256Uri, Enabled = true });
                        ApplicationSettings.SecurityProfiles.Add(new UaSchema.SecurityProfile() { ProfileUri = SecurityPolicyBasic256Sha256Uri, Enabled = true });
                        ApplicationSettings.SecurityProfiles.Add(new UaSchema.SecurityProfile() { ProfileUri = SecurityPolicyNoneUri, Enabled = true });
                    }

                    // override the port of the first opc.tcp base address.
                    string port = null;

                    if (CommandLine.TryGetValue(BuiltInCommands.OpcTcpPort, out port))
                    {
                        try
                        {
                            ushort portNumber = Convert.ToUInt16(port);

                            string oldUrl = null;
                            string newUrl = null;

                            for (int ii = 0; ii < ApplicationSettings.BaseAddresses.Count; ii++)
                            {
                                oldUrl = ApplicationSettings.BaseAddresses[ii];

                                if (oldUrl.StartsWith("opc.tcp"))
                                {
                                    UriBuilder url = new UriBuilder(oldUrl);

                                    if (url.Port != portNumber)
                                    {
                                        url.Port = portNumber;
                                        m_installationConfigurationChanged = true;
                                    }

                                    newUrl = url.ToString();
                                    ApplicationSettings.BaseAddresses[ii] = newUrl;
                                    // Only the first opc.tcp address is changed; later ones keep
                                    // their ports.
                                    break;
                                }
                            }

                            // Fetched through ApplicationSettings.Get and written back with
                            // SetConfigurationExtension once the URLs are updated.
                            EndpointSettings endpointSettings = ApplicationSettings.Get<EndpointSettings>();

                            if (endpointSettings != null)
                            {
                                foreach (UaSchema.EndpointConfiguration endpoint in endpointSettings.Endpoint)
                                {
                                    if (newUrl != null && endpoint.EndpointUrl == oldUrl)
                                    {
                                        endpoint.EndpointUrl = newUrl;
                                    }
                                }

                                SetConfigurationExtension<EndpointSettings>(endpointSettings);
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.Error(e, "Could not parse {0} command line parameter: {1}.", BuiltInCommands.OpcTcpPort, port);
                        }
                    }

                    // build the discovery urls.
                    List<string> discoveryUrls = new List<string>();

                    // Every base address must be a well-formed absolute URI; an invalid one throws
                    // even in silent mode.
                    foreach (string baseAddress in ApplicationSettings.BaseAddresses)
                    {
                        if (!Uri.IsWellFormedUriString(baseAddress, UriKind.Absolute))
                        {
                            throw new StatusException(StatusCodes.BadConfigurationError, "Invalid URL in server configuration. " + baseAddress);
                        }

                        UriBuilder url = new UriBuilder(baseAddress);

                        if (SecurityUtils.AreDomainsEqual(url.Host, "localhost"))
                        {
                            url.Host = hostName;
                        }

                        if (baseAddress.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                        {
                            if (!baseAddress.EndsWith("/"))
                            {
                                url.Path += "/";
                            }

                            url.Path += "discovery";
                        }

                        discoveryUrls.Add(url.ToString());
                    }

                    // This description is set as the Server field of every endpoint built below,
                    // and LoadApplicationCertificate may still change its ApplicationUri.
                    application = new ApplicationDescription();
                    application.ApplicationName = (LocalizedText)ApplicationName;
                    application.ApplicationType = this.ApplicationType;
                    application.ApplicationUri = ApplicationUri;
                    application.ProductUri = ProductUri;
                    application.DiscoveryUrls = new StringCollection(discoveryUrls);
                }

                // open the certificate stores.
                if (TrustedStore != null)
                {
                    // Existing stores are disposed before reopening, so a repeated check, such as
                    // Install followed by Start, does not leave the earlier store objects
                    // undisposed. A store is reopened only when the settings name one; otherwise
                    // the property stays null.
                    TrustedStore.Dispose();
                    TrustedStore = null;
                }

                if (ApplicationSettings.TrustedCertificateStore != null)
                {
                    TrustedStore = SecurityUtils.CreateStore(ApplicationSettings.TrustedCertificateStore.StoreType, ApplicationSettings.TrustedCertificateStore.StorePath, true);
                }

                if (IssuerStore != null)
                {
                    IssuerStore.Dispose();
                    IssuerStore = null;
                }

                if (ApplicationSettings.IssuerCertificateStore != null)
                {
                    IssuerStore = SecurityUtils.CreateStore(ApplicationSettings.IssuerCertificateStore.StoreType, ApplicationSettings.IssuerCertificateStore.StorePath, true);
                }

                if (RejectedStore != null)
                {
                    RejectedStore.Dispose();
                    RejectedStore = null;
                }

                if (ApplicationSettings.RejectedCertificatesStore != null)
                {
                    RejectedStore = SecurityUtils.CreateStore(ApplicationSettings.RejectedCertificatesStore.StoreType, ApplicationSettings.RejectedCertificatesStore.StorePath, true);
                }

                // Runs after the trusted and issuer stores are opened and before the validator and
                // endpoints that use the certificate. It also creates DefaultEndpointConfiguration
                // and sets KnownTypeFactory.
                LoadApplicationCertificate(application, hostName, silent);

                // apply the transport settings.
                TransportSettings transportSettings = GetConfigurationExtension<TransportSettings>(silent);

                // DefaultEndpointConfiguration was just created with defaults in
                // LoadApplicationCertificate; transport settings are applied on top of those.
                if (transportSettings != null)
                {
                    DefaultEndpointConfiguration.Update(transportSettings);
                }

                // create the certificate validator.
                CertificateCheckSettings certificateCheckSettings = GetConfigurationExtension<CertificateCheckSettings>(true);

                if (certificateCheckSettings != null)
                {
                    certificateCheckSettings.BuildIndex();
                }

                // A new validator is made on every check and replaces any earlier one, including
                // one made lazily by ValidateCertificate. The endpoint configurations initialized
                // next may share this instance.
                CertificateValidator = new CertificateValidator(this, null, certificateCheckSettings);
                CertificateValidator.CertificateValidation += new CertificateValidationEventHandler(CertificateValidator_CertificateValidation);

                if (this.ApplicationType != ApplicationType.Client)
                {
                    InitializeServerEndpoints(application, certificateCheckSettings, serverSettings, silent);
                }

                // Groups are built last because they read the endpoint settings updated by
                // InitializeServerEndpoints and the loaded certificate thumbprint.
                CreateCertificateGroups();

                return false;
            }
            finally
            {
                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("<= Application.CheckConfiguration"); }
            }
        }

        /// <summary>
        /// Creates the certificate groups from the application and endpoint settings.
        /// </summary>
        public virtual void CreateCertificateGroups()
        {
            // Starts from the default group built from the application settings and adds one group
            // per configured endpoint. An endpoint with the same trusted location, certificate
            // store path and subject name as the default group instead copies its key and hash
            // algorithms into the default group, so when several endpoints match, the last one's
            // algorithms remain. The result replaces CertificateGroups as a whole.
            List<CertificateGroup> groups = new List<CertificateGroup>();

            CertificateGroup defaultGroup = CreateDefaultGroup();
            groups.Add(defaultGroup);

            // Read non-silently, so a missing ApplicationSettings throws here.
            EndpointSettings settings = GetConfigurationExtension<EndpointSettings>(false);

            if (settings != null)
            {
                foreach (UaSchema.EndpointConfiguration endpoint in settings.Endpoint)
                {
                    CertificateGroup group = CreateGroupFromEndpointSettings(endpoint);

                    // endpoints using the default certificate update the default group.
                    if (group.TrustedStoreLocation == defaultGroup.TrustedStoreLocation &&
                        group.CertificateTypes[0].StorePath == defaultGroup.CertificateTypes[0].StorePath &&
                        SecurityUtils.CompareDistinguishedName(group.CertificateTypes[0].SubjectName, defaultGroup.CertificateTypes[0].SubjectName))
                    {
                        defaultGroup.CertificateTypes[0].PublicKeyAlgorithm = group.CertificateTypes[0].PublicKeyAlgorithm;
                        defaultGroup.CertificateTypes[0].HashAlgorithm = group.CertificateTypes[0].HashAlgorithm;
                    }
                    else
                    {
                        groups.Add(group);
                    }
                }
            }

            CertificateGroups = groups;
        }

        /// <summary>
        /// Creates the default certificate group.
        /// </summary>
        private CertificateGroup CreateDefaultGroup()
        {
            // The default group has a single certificate type: the minimum RSA type with RSA2048
            // and SHA1, unless CreateCertificateGroups overwrites the algorithms. Store locations
            // and subject come from the settings, and the thumbprint from the loaded certificate,
            // when each exists.
            CertificateGroup group = new CertificateGroup();
            group.Name = "DefaultApplicationGroup";

            if (ApplicationSettings.TrustedCertificateStore != null)
            {
                group.TrustedStoreLocation = ApplicationSettings.TrustedCertificateStore.StorePath;
            }

            if (ApplicationSettings.IssuerCertificateStore != null)
            {
                group.IssuersStoreLocation = ApplicationSettings.IssuerCertificateStore.StorePath;
            }

            CertificateGroup.CertificateType certificateType = new CertificateGroup.CertificateType()
            {
                Id = ObjectTypeIds.RsaMinApplicationCertificateType,
                PublicKeyAlgorithm = PublicKeyAlgorithm.RSA2048,
                HashAlgorithm = HashAlgorithm.SHA1
            };

            if (ApplicationSettings.ApplicationCertificate != null)
            {
                certificateType.StorePath = ApplicationSettings.ApplicationCertificate.StorePath;
                certificateType.SubjectName = ApplicationSettings.ApplicationCertificate.SubjectName;

                if (ApplicationCertificate != null)
                {
                    certificateType.Thumbprint = ApplicationCertificate.Thumbprint;
                }
            }

            group.CertificateTypes = new CertificateGroup.CertificateType[] { certificateType };
            return group;
        }

        /// <summary>
        /// Creates a certificate group from the settings of an endpoint.
        /// </summary>
        private CertificateGroup CreateGroupFromEndpointSettings(UaSchema.EndpointConfiguration endpoint)
        {
            // Names the group after the endpoint URL and uses the endpoint's own store locations.
            // The application's trusted and issuer locations replace them only when the endpoint
            // has no trusted store, so an endpoint with its own trusted store but no issuer store
            // keeps an empty issuer location.
            CertificateGroup group = new CertificateGroup();
            group.Name = endpoint.EndpointUrl;
            group.TrustedStoreLocation = endpoint.TrustedCertificateStore;
            group.IssuersStoreLocation = endpoint.IssuerCertificateStore;

            if (String.IsNullOrEmpty(endpoint.TrustedCertificateStore))
            {
                if (ApplicationSettings.TrustedCertificateStore != null)
                {
                    group.TrustedStoreLocation = ApplicationSettings.TrustedCertificateStore.StorePath;
                }

                if (ApplicationSettings.IssuerCertificateStore != null)
                {
                    group.IssuersStoreLocation = ApplicationSettings.IssuerCertificateStore.StorePath;
                }
            }

            CertificateGroup.CertificateType certificateType = new CertificateGroup.CertificateType()
            {
                StorePath = endpoint.ApplicationCertificateStore,
                SubjectName = endpoint.ApplicationCertificateSubjectName,
                PublicKeyAlgorithm = PublicKeyAlgorithm.RSA2048,
                HashAlgorithm = HashAlgorithm.SHA1
            };

            // Without its own certificate store, the endpoint takes the application certificate's
            // identity. A certificate found through the endpoint's own subject or thumbprint then
            // supplies the thumbprint. LoadCertificateForEndpoint can throw here, and nothing in
            // this method catches it.
            if (String.IsNullOrEmpty(certificateType.StorePath) && ApplicationSettings.ApplicationCertificate != null)
            {
                certificateType.StorePath = ApplicationSettings.ApplicationCertificate.StorePath;
                certificateType.SubjectName = ApplicationSettings.ApplicationCertificate.SubjectName;
                certificateType.Thumbprint = ApplicationSettings.ApplicationCertificate.Thumbprint;

                using (ICertificateStore store = SecurityUtils.CreateStore(certificateType.StorePath))
                {
                    ICertificate certificate = LoadCertificateForEndpoint(endpoint, store);

                    if (certificate != null)
                    {
                        certificateType.Thumbprint = certificate.Thumbprint;
                    }
                }
            }

            // With a CertificateConfiguration, sizes map to algorithms and unlisted sizes fall
            // back: HashSize 160, 384 or 512 picks SHA1, SHA384 or SHA512, and anything else
            // SHA256. KeySize 1024, 3072 or 4096 picks that length, and anything else RSA2048.
            if (endpoint.CertificateConfiguration != null)
            {
                switch (endpoint.CertificateConfiguration.HashSize)
                {
                    case 160: certificateType.HashAlgorithm = HashAlgorithm.SHA1; break;
                    case 384: certificateType.HashAlgorithm = HashAlgorithm.SHA384; break;
                    case 512: certificateType.HashAlgorithm = HashAlgorithm.SHA512; break;
                    default: certificateType.HashAlgorithm = HashAlgorithm.SHA256; break;
                }

                switch (endpoint.CertificateConfiguration.KeySize)
                {
                    case 1024: certificateType.PublicKeyAlgorithm = PublicKeyAlgorithm.RSA1024; break;
                    case 3072: certificateType.PublicKeyAlgorithm = PublicKeyAlgorithm.RSA3072; break;
                    case 4096: certificateType.PublicKeyAlgorithm = PublicKeyAlgorithm.RSA4096; break;
                    default: certificateType.PublicKeyAlgorithm = PublicKeyAlgorithm.RSA2048; break;
                }
            }

            // SHA1 or a 1024-bit key gives the minimum RSA type; anything else gives the
            // RSA-SHA256 type. For example, a configuration with HashSize 0 and KeySize 0 gives
            // SHA256 and RSA2048, so RsaSha256ApplicationCertificateType, while no configuration
            // keeps SHA1 and gives RsaMinApplicationCertificateType.
            if (certificateType.HashAlgorithm == HashAlgorithm.SHA1 || certificateType.PublicKeyAlgorithm == PublicKeyAlgorithm.RSA1024)
            {
                certificateType.Id = ObjectTypeIds.RsaMinApplicationCertificateType;
            }
            else
            {
                certificateType.Id = ObjectTypeIds.RsaSha256ApplicationCertificateType;
            }

            group.CertificateTypes = new CertificateGroup.CertificateType[] { certificateType };
            return group;
        }

        /// <summary>
        /// Creates the endpoints for the server.
        /// </summary>
        private void InitializeServerEndpoints(ApplicationDescription application, CertificateCheckSettings certificateCheckSettings, ServerSettings settings, bool silent)
        {
            // build the list of user token policies.
            UserTokenPolicyCollection policies = new UserTokenPolicyCollection();

            // Builds the user token policies once, then one or more descriptions for every pair of
            // base address and security profile. Secured profiles get a SignAndEncrypt description
            // and optionally a Sign description; the None profile gets one unsecured description.
            // Endpoints is replaced only when at least one description was built; otherwise the
            // method throws.
            if (settings != null && settings.UserIdentity != null)
            {
                if (settings.UserIdentity.EnableAnonymous)
                {
                    // Policy ids are fixed per token type: 0 anonymous, 1 user name, 2
                    // certificate. Issued token policies take the ids from their settings.
                    policies.Add(new UserTokenPolicy() { PolicyId = "0", TokenType = UserTokenType.Anonymous });
                }

                if (settings.UserIdentity.EnableUserName)
                {
                    policies.Add(new UserTokenPolicy() { PolicyId = "1", TokenType = UserTokenType.UserName });
                }

                if (settings.UserIdentity.EnableCertificate)
                {
                    policies.Add(new UserTokenPolicy() { PolicyId = "2", TokenType = UserTokenType.Certificate });
                }

                if (settings.UserIdentity.IssuedToken != null && settings.UserIdentity.IssuedToken.Length > 0)
                {
                    foreach (IssuedTokenSettings token in settings.UserIdentity.IssuedToken)
                    {
                        policies.Add(new UserTokenPolicy()
                        {
                            PolicyId = token.PolicyId,
                            TokenType = UserTokenType.IssuedToken,
                            IssuedTokenType = token.TokenType,
                            IssuerEndpointUrl = token.EndpointUrl
                        });
                    }
                }
            }

            // With no user identity settings, or all kinds disabled, only anonymous access is
            // offered.
            if (policies.Count == 0)
            {
                policies.Add(new UserTokenPolicy() { PolicyId = "0", TokenType = UserTokenType.Anonymous });
            }

            // initialize the endpoint specific configurations.
            Dictionary<string, UaSchema.EndpointConfiguration> configurations = new Dictionary<string, UaSchema.EndpointConfiguration>();

            EndpointSettings endpointSettings = GetConfigurationExtension<EndpointSettings>(false);

            // Only configurations whose URL is literally one of the base addresses are used; each
            // is initialized and keyed by that URL, so a later duplicate replaces an earlier one.
            if (endpointSettings != null && endpointSettings.Endpoint != null)
            {
                foreach (UaSchema.EndpointConfiguration configuration in endpointSettings.Endpoint)
                {
                    if (ApplicationSettings.BaseAddresses.Contains(configuration.EndpointUrl))
                    {
                        InitializeEndpointConfiguration(configuration, certificateCheckSettings, silent);
                        configurations[configuration.EndpointUrl] = configuration;
                    }
                }
            }

            List<EndpointDescription> endpoints = new List<EndpointDescription>();

            foreach (string baseAddress in ApplicationSettings.BaseAddresses)
            {
                UaSchema.EndpointConfiguration configuration = null;

                if (!configurations.TryGetValue(baseAddress, out configuration))
                {
                    configuration = null;
                }

                // check for a missing HTTPS certificate.
                CreateHttpsCertificateEventHandler callback = m_MissingHttpsCertificate;

                // Raised only when a handler exists, the base address is a well-formed https URL
                // and the binding check reports a bad status; the endpoints are built afterwards
                // whatever the handler does.
                if (callback != null && Uri.IsWellFormedUriString(baseAddress, UriKind.Absolute))
                {
                    Uri url = new Uri(baseAddress);

                    if (url.Scheme == "https")
                    {
                        StatusCode error = HttpAccessRule.CheckForHttpsCertificate(null, url);

                        if (error.IsBad())
                        {
                            try
                            {
                                callback(this, new CreateHttpsCertificateEventArgs(this, url, error));
                            }
                            catch (Exception e)
                            {
                                Trace.Error(e, "Unexpected error raising MissingHttpsCertificate event.");
                            }
                        }
                    }
                }

                // Per profile, in order: a profile other than None is skipped when no application
                // certificate is loaded (this check runs before the Enabled check, so disabled
                // profiles are also reported); disabled profiles are skipped; Basic128Rsa15 throws
                // unless deprecated policies are allowed; and the chosen certificate must support
                // the policy.
                foreach (UaSchema.SecurityProfile profile in ApplicationSettings.SecurityProfiles)
                {
                    if (ApplicationCertificate == null && profile.ProfileUri != SecurityPolicyNoneUri)
                    {
                        Trace.Error("Cannot open endpoint with SecurityProfile {0} because an ApplicationInstance certificate is not available.", profile.ProfileUri);
                        continue;
                    }

                    if (!profile.Enabled)
                    {
                        continue;
                    }

                    if (settings == null || !settings.AllowDepreciatedPolicies)
                    {
                        if (profile.ProfileUri == SecurityPolicyBasic128Rsa15Uri)
                        {
                            throw new StatusException(StatusCodes.BadConfigurationError, "AllowDepreciatedPolicies is FALSE and the Server is configured to use a depreciated SecurityPolicy: {0}.", profile.ProfileUri);
                        }
                    }

                    EndpointDescription endpoint = null;

                    if (profile.ProfileUri != SecurityPolicyNoneUri)
                    {
                        // The endpoint configuration's certificate is preferred; otherwise the
                        // application certificate is checked.
                        ICertificate certificate = (configuration != null && configuration.Certificate != null) ? configuration.Certificate : ApplicationCertificate;

                        if (!SecurityUtils.DoesCertificateSupportSecurityPolicy(certificate, profile.ProfileUri))
                        {
                            Trace.Error("Cannot open endpoint with SecurityProfile {0} because the ApplicationInstance certificate does not support this security profile", profile.ProfileUri);
                            continue;
                        }

                        // SignAndEncrypt is on unless the configuration disables it, and Sign is
                        // off unless the configuration enables it. Example: one opc.tcp base
                        // address with the three default profiles and no endpoint configuration
                        // gives three descriptions: Basic256 and Basic256Sha256 with
                        // SignAndEncrypt, plus None.
                        if (configuration == null || !configuration.DisableSignAndEncrypt)
                        {
                            endpoint = GetEndpointDescription(baseAddress, configuration, profile.ProfileUri, MessageSecurityMode.SignAndEncrypt, application);
                            // All secured descriptions share this one policy collection instance.
                            endpoint.UserIdentityTokens = policies;
                            endpoints.Add(endpoint);
                            Trace.Info("Added Endpoint (SignAndEncrypt): {0}", endpoint);
                        }

                        if (configuration != null && configuration.EnableSignOnly)
                        {
                            endpoint = GetEndpointDescription(baseAddress, configuration, profile.ProfileUri, MessageSecurityMode.Sign, application);
                            endpoint.UserIdentityTokens = policies;
                            endpoint.UserData = configuration;
                            endpoints.Add(endpoint);
                            Trace.Info("Added Endpoint (Sign): {0}", endpoint);
                        }
                    }
                    else if (configuration == null || !configuration.DisableNoSecurity)
                    {
                        // The None description gets a separate collection, so the clones made
                        // below leave the secured descriptions' shared policies unchanged.
                        endpoint = GetEndpointDescription(baseAddress, configuration, profile.ProfileUri, MessageSecurityMode.None, application);
                        endpoint.UserIdentityTokens = new UserTokenPolicyCollection();

                        // user tokens other than anonymous must be secured on an unsecured endpoint.
                        for (int ii = 0; ii < policies.Count; ii++)
                        {
                            if (policies[ii].TokenType != UserTokenType.Anonymous)
                            {
                                UserTokenPolicy policy = (UserTokenPolicy)policies[ii].Clone();
                                policy.SecurityPolicyUri = SecurityPolicyBasic256Sha256Uri;
                                endpoint.UserIdentityTokens.Add(policy);
                            }
                            else
                            {
                                endpoint.UserIdentityTokens.Add(policies[ii]);
                            }
                        }

                        endpoints.Add(endpoint);
                        Trace.Info("Added Endpoint (None): {0}", endpoint);
                    }
                }
            }

            // An empty list throws even in silent mode, so Start cannot go on without endpoints.
            if (endpoints.Count == 0)
            {
                throw new StatusException(StatusCodes.BadConfigurationError, "Server has no endpoints available given the current configuration.");
            }

            Endpoints = endpoints;
        }

        /// <summary>
        /// Asks the subscribers of the MissingApplicationCertificate event for a certificate.
        /// </summary>
        private ICertificate CheckMissingApplicationCertificateHandler(string hostName, CertificateIdentifier cid, bool silent)
        {
            // Used when a certificate is missing and auto-creation is off. It offers the event
            // subscribers the base address domains and the configured identity, and returns the
            // certificate they supply, or null when nobody is subscribed or no certificate is
            // supplied.
            CreateCertificateEventHandler callback = m_MissingApplicationCertificate;

            if (callback != null)
            {
                List<string> domains = new List<string>();
                GetDomainsFromApplicationSettings(domains, hostName);
                return CallMissingApplicationCertificateEventHandler(null, cid, domains, callback, silent);
            }

            return null;
        }

        /// <summary>
        /// Loads the application certificate.
        /// </summary>
        private void LoadApplicationCertificate(ApplicationDescription application, string hostName, bool silent)
        {
            // Without an ApplicationCertificate entry in the settings, no certificate is loaded
            // and only the encoder factory and the default endpoint configuration are set up.
            if (ApplicationSettings.ApplicationCertificate != null)
            {
                // check for a store override on the command line.
                string ownStorePath = null;

                // /ownstorepath overrides the store in the settings themselves. A path that
                // SecurityUtils recognizes as a Windows store path gets store type Windows; any
                // other path gets Directory.
                if (CommandLine.TryGetValue(BuiltInCommands.ApplicationCertificateStore, out ownStorePath))
                {
                    ApplicationSettings.ApplicationCertificate.StoreType = SecurityUtils.IsWindowStorePath(ownStorePath) ? "Windows" : "Directory";
                    ApplicationSettings.ApplicationCertificate.StorePath = ownStorePath;
                }

                CertificateIdentifier id = ApplicationSettings.ApplicationCertificate;
                string subjectName = null;
                string storePath = id.StorePath;

                try
                {
                    subjectName = id.SubjectName;

                    if (subjectName != null)
                    {
                        // id is the object inside ApplicationSettings, so the substituted subject
                        // name is kept in the settings as well.
                        ReplaceLocalhostInSubjectName(ref subjectName, hostName);
                        id.SubjectName = subjectName;
                    }

                    using (ICertificateStore store = SecurityUtils.CreateStore(id.StoreType, id.StorePath, false))
                    {
                        // A configured thumbprint selects a single certificate through Find;
                        // without a thumbprint, every certificate with a matching distinguished
                        // name is a candidate.
                        if (!String.IsNullOrEmpty(id.Thumbprint))
                        {
                            ApplicationCertificate = store.Find(id.SubjectName, id.Thumbprint, true);
                        }
                        else
                        {
                            // select the best certificate with the subject name.
                            ICertificate bestMatch = null;

                            // Candidates without a private key are only reported. A later
                            // candidate replaces the current best on the first of these that
                            // holds: the best has expired and the candidate has not, the candidate
                            // has a larger hash, or it has a larger public key. An expired SHA256
                            // certificate followed by a valid SHA1 one gives the SHA1 one; of two
                            // valid certificates with the same hash size, the one with the larger
                            // key wins.
                            foreach (ICertificate certificate in store)
                            {
                                if (!SecurityUtils.CompareDistinguishedName(certificate.SubjectName, id.SubjectName))
                                {
                                    continue;
                                }

                                if (!certificate.HasPrivateKey)
                                {
                                    Trace.Warning("Certificate with SubjectName {0} does not have a private key.", certificate.SubjectName);
                                }
                                else if (bestMatch == null)
                                {
                                    bestMatch = certificate;
                                }
                                else if (bestMatch.ValidTo < DateTime.UtcNow && certificate.ValidTo > DateTime.UtcNow)
                                {
                                    bestMatch = certificate;
                                }
                                else if (SecurityUtils.GetHashSize(bestMatch) < SecurityUtils.GetHashSize(certificate))
                                {
                                    bestMatch = certificate;
                                }
                                else if (SecurityUtils.GetPublicKeySize(bestMatch) < SecurityUtils.GetPublicKeySize(certificate))
                                {
                                    bestMatch = certificate;
                                }
                            }

                            ApplicationCertificate = bestMatch;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A store or lookup failure throws unless silent; in silent mode the code
                    // falls through to the missing-certificate handling below.
                    StatusCode error = new StatusCode(e, StatusCodes.BadConfigurationError, "Could not load the application certificate.");
                    Trace.Error(error);

                    if (!silent)
                    {
                        throw new StatusException(error);
                    }
                }

                // With AutoCreateCertificate a certificate is created, and CreateCertificate asks
                // the event subscribers first; otherwise only the subscribers are asked.
                if (ApplicationCertificate == null)
                {
                    if (AutoCreateCertificate)
                    {
                        ApplicationCertificate = CreateCertificate(null, silent);
                    }
                    else
                    {
                        Trace.Warning("No application certificate available. SubjectName={0}, StorePath={1}", subjectName, storePath);
                        ApplicationCertificate = CheckMissingApplicationCertificateHandler(hostName, id, silent);
                    }
                }

                // check the application uri in the certificate.
                if (ApplicationCertificate != null)
                {
                    if (String.IsNullOrEmpty(ApplicationCertificate.ApplicationUri))
                    {
                        StatusCode error = new StatusCode(StatusCodes.BadConfigurationError, "Application certificate does not have an application URI: {0}", ApplicationCertificate.SubjectName);
                        Trace.Error(error);

                        if (!silent)
                        {
                            throw new StatusException(error);
                        }
                    }

                    // The certificate's URI wins over the configured one. The settings, the
                    // instance property and the shared application description all take the
                    // certificate's value, so the endpoints advertise a URI that matches the
                    // certificate.
                    if (ApplicationCertificate.ApplicationUri != ApplicationUri)
                    {
                        Trace.Error("ERROR: Overriding ApplicationUri ({0}) with URI from ApplicationCertificate ({1}).", ApplicationUri, ApplicationCertificate.ApplicationUri);
                        ApplicationSettings.ApplicationUri = ApplicationUri = ApplicationCertificate.ApplicationUri;

                        if (application != null)
                        {
                            application.ApplicationUri = ApplicationUri;
                        }
                    }
                }
            }

            // These run whether or not a certificate was loaded, so CheckConfiguration can apply
            // transport settings afterwards.
            KnownTypeFactory = EncodeableFactory.GlobalFactory;
            DefaultEndpointConfiguration = new EndpointConfiguration();
            DefaultEndpointConfiguration.SetDefaults();
        }

        /// <summary>
        /// Replaces localhost in the subject name with the host name.
        /// </summary>
        private void ReplaceLocalhostInSubjectName(ref string subjectName, string hostName)
        {
            // Performs two case-sensitive substitutions, one for a DC component and one for an @
            // suffix. For example, CN=MyServer/DC=localhost becomes CN=MyServer/DC=HOST and
            // MyServer@localhost becomes MyServer@HOST, while a spelling such as DC=LOCALHOST is
            // left unchanged.
            if (subjectName != null)
            {
                if (subjectName.Contains("DC=localhost"))
                {
                    subjectName = subjectName.Replace("DC=localhost", "DC=" + hostName);
                }

                if (subjectName.Contains("@localhost"))
                {
                    subjectName = subjectName.Replace("@localhost", "@" + hostName);
                }
            }
        }

        /// <summary>
        /// Loads the certificate configured for an endpoint.
        /// </summary>
        private ICertificate LoadCertificateForEndpoint(UaSchema.EndpointConfiguration endpoint, ICertificateStore store)
        {
            // Returns null when the endpoint names neither a subject nor a thumbprint. The first
            // Find passes true; if only the second Find, with false, succeeds, the result is the
            // no-private-key error, so the flag separates certificates with and without a usable
            // private key. Validity dates and mismatched hash or key sizes only produce warnings,
            // and the certificate is still returned.
            if (endpoint.ApplicationCertificateSubjectName == null && endpoint.ApplicationCertificateThumbprint == null)
            {
                return null;
            }

            ICertificate certificate = store.Find(endpoint.ApplicationCertificateSubjectName, endpoint.ApplicationCertificateThumbprint, true);

            if (certificate == null)
            {
                certificate = store.Find(endpoint.ApplicationCertificateSubjectName, endpoint.ApplicationCertificateThumbprint, false);

                if (certificate != null)
                {
                    // InitializeEndpointConfiguration catches this and traces it as a warning; in
                    // CreateGroupFromEndpointSettings it propagates to the caller.
                    throw new StatusException(
                        StatusCodes.BadCertificateInvalid,
                        "No private key available for certificate override for endpoint. Endpoint={0}, Store={1}, Subject={2}, Thumbprint={3}.",
                        endpoint.EndpointUrl,
                        endpoint.ApplicationCertificateStore,
                        endpoint.ApplicationCertificateSubjectName,
                        endpoint.ApplicationCertificateThumbprint);
                }

                return null;
            }

            if (certificate.ValidTo < DateTime.UtcNow)
            {
                Trace.Warning("Application Certificate for {1} expired on {0:yyyy-MM-dd}", certificate.ValidTo, endpoint.EndpointUrl);
            }

            if (certificate.ValidFrom > DateTime.UtcNow)
            {
                Trace.Warning("Application Certificate for {1} is not yet valid on {0:yyyy-MM-dd}", certificate.ValidFrom, endpoint.EndpointUrl);
            }

            if (endpoint.CertificateConfiguration != null)
            {
                // A size of zero in the configuration means no check; a HashSize of 256 against a
                // SHA1 certificate (160) logs a warning.
                if (endpoint.CertificateConfiguration.HashSize > 0 && SecurityUtils.GetHashSize(certificate) != endpoint.CertificateConfiguration.HashSize)
                {
                    Trace.Warning("Application Certificate for {2} has the wrong hash size. Expected:{1} Actual:{0}", SecurityUtils.GetHashSize(certificate), endpoint.CertificateConfiguration.HashSize, endpoint.EndpointUrl);
                }

                if (endpoint.CertificateConfiguration.KeySize > 0 && SecurityUtils.GetPublicKeySize(certificate) != endpoint.CertificateConfiguration.KeySize)
                {
                    Trace.Warning("Application Certificate for {2} has the wrong public key size. Expected:{1} Actual:{0}", SecurityUtils.GetPublicKeySize(certificate), endpoint.CertificateConfiguration.KeySize, endpoint.EndpointUrl);
                }
            }

            return certificate;
        }

        /// <summary>
        /// Finds the first certificate matching the subject name and the certificate configuration of an endpoint.
        /// </summary>
        private ICertificate LoadCertificateFromSubjectName(UaSchema.EndpointConfiguration endpoint, IEnumerable<ICertificate> store)
        {
            // Returns the first certificate whose distinguished name matches and whose hash and
            // key sizes fit the configuration, where a size of zero accepts any value. Unlike the
            // thumbprint path, a size mismatch skips the certificate. Expired or not-yet-valid
            // certificates are still returned with a warning, and the private key is not checked.
            foreach (ICertificate certificate in store)
            {
                if (!SecurityUtils.CompareDistinguishedName(certificate.SubjectName, endpoint.ApplicationCertificateSubjectName))
                {
                    continue;
                }

                if (endpoint.CertificateConfiguration != null)
                {
                    if (endpoint.CertificateConfiguration.HashSize > 0 && SecurityUtils.GetHashSize(certificate) != endpoint.CertificateConfiguration.HashSize)
                    {
                        continue;
                    }

                    if (endpoint.CertificateConfiguration.KeySize > 0 && SecurityUtils.GetPublicKeySize(certificate) != endpoint.CertificateConfiguration.KeySize)
                    {
                        continue;
                    }
                }

                if (certificate.ValidTo < DateTime.UtcNow)
                {
                    Trace.Warning("Application Certificate for {1} expired on {0:yyyy-MM-dd}", certificate.ValidTo, endpoint.EndpointUrl);
                }

                if (certificate.ValidFrom > DateTime.UtcNow)
                {
                    Trace.Warning("Application Certificate for {1} is not yet valid on {0:yyyy-MM-dd}", certificate.ValidFrom, endpoint.EndpointUrl);
                }

                return certificate;
            }

            return null;
        }

        /// <summary>
        /// Initializes the stores, certificate and validator of an endpoint configuration.
        /// </summary>
        private void InitializeEndpointConfiguration(UaSchema.EndpointConfiguration endpoint, CertificateCheckSettings settings, bool silent)
        {
            // Fills in an endpoint configuration in place: its stores (its own or the
            // application's), its certificate identity (defaulting to the application
            // certificate's store and subject), its certificate (found, created or the application
            // certificate) and its validator.
            if (endpoint == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(endpoint.TrustedCertificateStore))
            {
                endpoint.TrustedStore = SecurityUtils.CreateStore(endpoint.TrustedCertificateStore, true);
            }

            if (!String.IsNullOrEmpty(endpoint.IssuerCertificateStore))
            {
                endpoint.IssuerStore = SecurityUtils.CreateStore(endpoint.IssuerCertificateStore, true);
            }

            // Endpoints without their own stores share the application's store objects.
            if (endpoint.TrustedStore == null)
            {
                endpoint.TrustedStore = TrustedStore;
            }

            if (endpoint.IssuerStore == null)
            {
                endpoint.IssuerStore = IssuerStore;
            }

            CertificateIdentifier id = ApplicationSettings.ApplicationCertificate;

            if (String.IsNullOrEmpty(endpoint.ApplicationCertificateStore))
            {
                endpoint.ApplicationCertificateStore = id.StorePath;
            }

            // Subject defaults apply only when no thumbprint is set. A configured subject has
            // localhost replaced here; the default one already had it replaced in
            // LoadApplicationCertificate.
            if (String.IsNullOrEmpty(endpoint.ApplicationCertificateThumbprint))
            {
                if (String.IsNullOrEmpty(endpoint.ApplicationCertificateSubjectName))
                {
                    endpoint.ApplicationCertificateSubjectName = id.SubjectName;
                }
                else
                {
                    string subjectName = endpoint.ApplicationCertificateSubjectName;
                    ReplaceLocalhostInSubjectName(ref subjectName, Dns.GetHostName());
                    endpoint.ApplicationCertificateSubjectName = subjectName;
                }
            }

            ICertificate certificate = null;

            try
            {
                using (ICertificateStore store = SecurityUtils.CreateStore(endpoint.ApplicationCertificateStore, false))
                {
                    // A thumbprint selects the strict lookup, which requires a private key;
                    // otherwise the first subject match is taken.
                    if (!String.IsNullOrEmpty(endpoint.ApplicationCertificateThumbprint))
                    {
                        certificate = LoadCertificateForEndpoint(endpoint, store);
                    }
                    else
                    {
                        certificate = LoadCertificateFromSubjectName(endpoint, store);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.Warning(
                    e,
                    "Could not location certificate override for endpoint. Endpoint={0}, Store={1}, Subject={2}, Thumbprint={3}.",
                    endpoint.EndpointUrl,
                    endpoint.ApplicationCertificateStore,
                    endpoint.ApplicationCertificateSubjectName,
                    endpoint.ApplicationCertificateThumbprint);
            }

            // Creation runs only with AutoCreateCertificate on, and CreateCertificate also writes
            // the new identity back into this configuration.
            if (certificate == null && AutoCreateCertificate)
            {
                certificate = CreateCertificate(endpoint, silent);
            }

            if (certificate != null)
            {
                endpoint.Certificate = certificate;
            }

            // use an endpoint specific validator if the endpoint has its own stores or certificate.
            if (!String.IsNullOrEmpty(endpoint.TrustedCertificateStore) || !String.IsNullOrEmpty(endpoint.IssuerCertificateStore) || endpoint.Certificate != null)
            {
                // Checked before the application certificate is filled in below, so only an
                // endpoint with its own stores or its own certificate gets a separate validator.
                // The others share the application validator reference as it is at this moment.
                endpoint.CertificateValidator = new CertificateValidator(this, endpoint, settings);
                endpoint.CertificateValidator.CertificateValidation += new CertificateValidationEventHandler(CertificateValidator_CertificateValidation);
            }
            else
            {
                endpoint.CertificateValidator = this.CertificateValidator;
            }

            if (endpoint.Certificate == null)
            {
                // Each initialized endpoint ends up with a certificate unless the application has
                // none either.
                endpoint.Certificate = ApplicationCertificate;
            }
        }

        /// <summary>
        /// Creates a new certificate for the application or for an endpoint.
        /// </summary>
        private ICertificate CreateCertificate(UaSchema.EndpointConfiguration endpoint, bool silent)
        {
            // Creates a certificate for the application (endpoint null) or for one endpoint, after
            // first letting MissingApplicationCertificate subscribers supply one. On success the
            // identity is written back into the settings or the endpoint configuration, and
            // m_applicationConfigurationChanged is set so Start raises ConfigurationChanged.
            // Creation errors are traced and null is returned.
            if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("=> Application.CreateCertificate"); }

            ICertificate certificate = null;
            CertificateIdentifier id = ApplicationSettings.ApplicationCertificate;

            if (endpoint != null)
            {
                id = new CertificateIdentifier()
                {
                    StorePath = endpoint.ApplicationCertificateStore,
                    SubjectName = endpoint.ApplicationCertificateSubjectName,
                    Thumbprint = endpoint.ApplicationCertificateThumbprint
                };
            }

            // collect the domains for the certificate.
            List<string> domains = new List<string>();

            // Application certificates list every base address host, with localhost replaced and
            // duplicates removed; endpoint certificates list only the endpoint URL's host.
            if (endpoint == null)
            {
                string hostName = Dns.GetHostName();
                GetDomainsFromApplicationSettings(domains, hostName);
            }
            else if (Uri.IsWellFormedUriString(endpoint.EndpointUrl, UriKind.Absolute))
            {
                UriBuilder url = new UriBuilder(endpoint.EndpointUrl);
                domains.Add(url.Host);
            }

            // give the application a chance to provide the certificate.
            CreateCertificateEventHandler callback = m_MissingApplicationCertificate;

            if (callback != null)
            {
                certificate = CallMissingApplicationCertificateEventHandler(endpoint, id, domains, callback, silent);
            }

            if (certificate == null)
            {
                ushort keySize = 2048;
                ushort hashSize = 256;

                InstallationSettings installationSettings = GetConfigurationExtension<InstallationSettings>(true);

                if (installationSettings != null)
                {
                    // The key length from InstallationSettings is used only when it is a non-zero
                    // multiple of 1024 no greater than 4096, e.g. 3072 is taken while 1536 or 8192
                    // keep 2048. The hash text must be exactly sha1 or sha256; any other value
                    // keeps 256 bits.
                    if (installationSettings.CertificateKeyLength != 0 && installationSettings.CertificateKeyLength % 1024 == 0 && installationSettings.CertificateKeyLength <= 4096)
                    {
                        keySize = installationSettings.CertificateKeyLength;
                    }

                    if (!String.IsNullOrEmpty(installationSettings.CertificateHashAlgorithm))
                    {
                        switch (installationSettings.CertificateHashAlgorithm)
                        {
                            case "sha1": hashSize = 160; break;
                            case "sha256": hashSize = 256; break;
                        }
                    }
                }

                // A lifetime of 120 months gives ten years. The subject comes from the identity,
                // the common name and application URI from the settings.
                CreateCertificateSettings certificateSettings = new CreateCertificateSettings()
                {
                    CommonName = ApplicationSettings.ApplicationName,
                    ApplicationUri = ApplicationSettings.ApplicationUri,
                    SubjectName = id.SubjectName,
                    DomainNames = domains,
                    LifetimeInMonths = 120,
                    HashSizeInBits = hashSize,
                    KeySize = keySize
                };

                // An endpoint's certificate configuration overrides both sizes with the same
                // mapping as CreateGroupFromEndpointSettings. Unlisted sizes fall back to 256 and
                // 2048 bits even when InstallationSettings chose other values.
                if (endpoint != null && endpoint.CertificateConfiguration != null)
                {
                    switch (endpoint.CertificateConfiguration.HashSize)
                    {
                        case 160: certificateSettings.HashSizeInBits = 160; break;
                        case 384: certificateSettings.HashSizeInBits = 384; break;
                        case 512: certificateSettings.HashSizeInBits = 512; break;
                        default: certificateSettings.HashSizeInBits = 256; break;
                    }

                    switch (endpoint.CertificateConfiguration.KeySize)
                    {
                        case 1024: certificateSettings.KeySize = 1024; break;
                        case 3072: certificateSettings.KeySize = 3072; break;
                        case 4096: certificateSettings.KeySize = 4096; break;
                        default: certificateSettings.KeySize = 2048; break;
                    }
                }

                Trace.Info("Creating Certificate in Store: {0}", id.StorePath);

                try
                {
                    certificate = CertificateFactory.CreateCertificate(id.StoreType, id.StorePath, certificateSettings);
                    Trace.Info("Created Certificate: {0} {1}", certificate.SubjectName, certificate.Thumbprint);

                    if (endpoint == null)
                    {
                        ApplicationCertificate = certificate;

                        ApplicationSettings.ApplicationCertificate = new CertificateIdentifier()
                        {
                            StorePath = ApplicationCertificate.StorePath,
                            SubjectName = ApplicationCertificate.SubjectName,
                            Thumbprint = ApplicationCertificate.Thumbprint
                        };
                    }
                    else
                    {
                        endpoint.Certificate = certificate;
                        endpoint.ApplicationCertificateStore = certificate.StorePath;
                        endpoint.ApplicationCertificateSubjectName = certificate.SubjectName;
                        endpoint.ApplicationCertificateThumbprint = certificate.Thumbprint;
                    }

                    m_applicationConfigurationChanged = true;
                }
                catch (Exception e)
                {
                    Trace.Error(e, "Could not create a new certificate.");
                }
            }

            if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("<= Application.CreateCertificate"); }

            return certificate;
        }

        /// <summary>
        /// Raises the MissingApplicationCertificate event and applies the returned certificate.
        /// </summary>
        private ICertificate CallMissingApplicationCertificateEventHandler(
            UaSchema.EndpointConfiguration endpoint,
            CertificateIdentifier cid,
            List<string> domains,
            CreateCertificateEventHandler handler,
            bool silent)
        {
            // Calls the handler synchronously, and any exception it throws is traced and treated
            // as no certificate. A supplied certificate is returned. When the handler also sets
            // UpdateConfiguration, the identity is copied into the endpoint configuration or into
            // cid, which for the application is the identity inside ApplicationSettings, and the
            // application URI is taken from the certificate.
            ICertificate certificate = null;
            CreateCertificateEventArgs args = new CreateCertificateEventArgs(this, cid, domains, silent);
            string handlerName = "";

            if (Trace.IncludeInterfaceCall)
            {
                try
                {
                    // The method name is looked up only for the interface-call trace; if it cannot
                    // be read, the name stays empty.
                    handlerName = handler.Method.Name;
                }
                catch (Exception)
                {
                    // the name is only used for tracing.
                }
            }

            try
            {
                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("CALL MissingApplicationCertificate {0}", handlerName); }
                handler(this, args);
            }
            catch (Exception e)
            {
                Trace.Error(e, "Unexpected error raising MissingApplicationCertificate event.");
            }
            finally
            {
                if (Trace.IncludeInterfaceCall) { Trace.InterfaceCall("DONE MissingApplicationCertificate {0}", handlerName); }
            }

            if (args.NewCertificate != null)
            {
                certificate = args.NewCertificate;
                Trace.Info("Certificate Assigned: {0}", certificate.SubjectName);

                if (args.UpdateConfiguration)
                {
                    if (endpoint != null)
                    {
                        endpoint.ApplicationCertificateStore = certificate.StorePath;
                        endpoint.ApplicationCertificateSubjectName = certificate.SubjectName;
                        endpoint.ApplicationCertificateThumbprint = certificate.Thumbprint;
                    }
                    else
                    {
                        cid.StorePath = certificate.StorePath;
                        cid.SubjectName = certificate.SubjectName;
                        cid.Thumbprint = certificate.Thumbprint;
                        ApplicationSettings.ApplicationUri = certificate.ApplicationUri;
                    }

                    // Marks the settings as changed, so Start raises ConfigurationChanged.
                    m_applicationConfigurationChanged = true;
                }
            }
            else
            {
                Trace.Info("Certificate NOT created by MissingApplicationCertificate EventHandler");
            }

            return certificate;
        }

        /// <summary>
        /// Collects the domains used in the base addresses.
        /// </summary>
        private void GetDomainsFromApplicationSettings(List<string> domains, string hostName)
        {
            if (ApplicationSettings.BaseAddresses != null)
            {
                foreach (string baseAddress in ApplicationSettings.BaseAddresses)
                {
                    if (Uri.IsWellFormedUriString(baseAddress, UriKind.Absolute))
                    {
                        UriBuilder url = new UriBuilder(baseAddress);

                        if (SecurityUtils.AreDomainsEqual(url.Host, "localhost"))
                        {
                            url.Host = hostName;
                        }

                        if (!domains.Contains(url.Host))
                        {
                            domains.Add(url.Host);
                        }
                    }
                }
            }
            else
            {
                domains.Add(hostName);
            }
        }

        /// <summary>
        /// Creates the description of an endpoint.
        /// </summary>
        protected EndpointDescription GetEndpointDescription(
            string endpointUrl,
            UaSchema.EndpointConfiguration configuration,
            string securityProfileUri,
            MessageSecurityMode securityMode,
            ApplicationDescription application)
        {
            // Builds one description for a base address, policy and mode: the security mode and
            // level come from the policy, the URL gets localhost replaced and, for http, extra
            // path segments, the transport profile follows the scheme, and the server certificate
            // chain is attached. UserData carries the configuration, which
            // FindCertificateValidator and ChangeCertificate use to reach the endpoint's settings.
            EndpointDescription endpoint = new EndpointDescription();
            endpoint.SecurityPolicyUri = securityProfileUri;
            endpoint.Server = application;

            // set the security mode and level.
            switch (securityProfileUri)
            {
                // Security levels rank the policies: None 0, Basic128Rsa15 1, Basic256 2,
                // Basic256Sha256 3. The None policy forces mode None whatever was requested; a
                // policy not listed keeps the default mode and level of a new EndpointDescription.
                case SecurityPolicyNoneUri:
                    endpoint.SecurityMode = MessageSecurityMode.None;
                    endpoint.SecurityLevel = 0;
                    break;

                case SecurityPolicyBasic128Rsa15Uri:
                    endpoint.SecurityMode = securityMode;
                    endpoint.SecurityLevel = 1;
                    break;

                case SecurityPolicyBasic256Uri:
                    endpoint.SecurityMode = securityMode;
                    endpoint.SecurityLevel = 2;
                    break;

                case SecurityPolicyBasic256Sha256Uri:
                    endpoint.SecurityMode = securityMode;
                    endpoint.SecurityLevel = 3;
                    break;
            }

            UriBuilder url = new UriBuilder(endpointUrl);

            if (SecurityUtils.AreDomainsEqual(url.Host, "localhost"))
            {
                url.Host = Dns.GetHostName();
            }

            bool useXmlEncoding = configuration != null && configuration.EnableXmlEncoding;

            // set the transport profile.
            switch (url.Scheme)
            {
                case "http":
                {
                    endpoint.TransportProfileUri = "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml-uabinary";

                    if (securityProfileUri != SecurityPolicyBasic256Uri && ApplicationCertificate != null)
                    {
                        if (url.Path.Length == 0 || url.Path[url.Path.Length - 1] != '/')
                        {
                            url.Path += "/";
                        }

                        url.Path += SecurityProfiles.GetDisplayName(securityProfileUri);
                    }

                    if (endpoint.SecurityMode == MessageSecurityMode.Sign)
                    {
                        if (url.Path.Length == 0 || url.Path[url.Path.Length - 1] != '/')
                        {
                            url.Path += "/";
                        }

                        url.Path += "Sign";
                    }

                    break;
                }

                case "https":
                {
                    endpoint.TransportProfileUri = (useXmlEncoding) ? "http://opcfoundation.org/UA-Profile/Transport/https-uasoapxml" : "http://opcfoundation.org/UA-Profile/Transport/https-uabinary";
                    break;
                }

                case "opc.tcp":
                {
                    endpoint.TransportProfileUri = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary";
                    break;
                }

                case "nosecurityhttp":
                {
                    url.Scheme = "http";
                    endpoint.TransportProfileUri = (useXmlEncoding) ? "http://opcfoundation.org/UA-Profile/Transport/https-uasoapxml" : "http://opcfoundation.org/UA-Profile/Transport/https-uabinary";
                    break;
                }
            }

            // A configuration's certificate replaces the application certificate even when it is
            // null, in which case no ServerCertificate is set; InitializeEndpointConfiguration
            // normally fills it in beforehand.
            ICertificate certificate = ApplicationCertificate;

            if (configuration != null)
            {
                certificate = configuration.Certificate;
            }

            // A host name the certificate does not cover only produces a warning; the endpoint is
            // still built.
            if (certificate != null && !SecurityUtils.DoesUrlMatchCertificate(certificate.InternalCertificate, url.Uri))
            {
                Trace.Warning("Domain ({0}) used in URL does not match certificate ({1}).", url.Host, new Variant(certificate.DomainNames));
            }

            endpoint.EndpointUrl = url.ToString();
            endpoint.UserData = configuration;

            // ServerCertificate is the leaf's raw bytes followed by its issuers unless the
            // configuration disables chains; the issuers come from the endpoint's own validator
            // when it has one.
            if (certificate != null)
            {
                List<byte[]> bytes = new List<byte[]>();

                bytes.Add(certificate.GetRawData());

                // append the issuers to the certificate.
                if (configuration == null || !configuration.DisableIncludeChains)
                {
                    CertificateValidator validator = this.CertificateValidator;

                    if (configuration != null && configuration.CertificateValidator != null)
                    {
                        validator = configuration.CertificateValidator;
                    }

                    List<ICertificate> issuers = validator.GetIssuers(certificate);

                    foreach (ICertificate issuer in issuers)
                    {
                        bytes.Add(issuer.GetRawData());
                    }
                }

                endpoint.ServerCertificate = SecurityUtils.Concat(bytes.ToArray());
            }

            return endpoint;
        }
        #endregion

        #region Configuration Files
        /// <summary>
        /// Applies the trace settings from the configuration.
        /// </summary>
        protected void ApplyTraceSettings()
        {
            // Silent when /silent is on the command line, so a broken TraceSettings extension
            // throws only when not silent; global settings are applied only when the extension
            // parsed.
            TraceSettings settings = GetConfigurationExtension<TraceSettings>(CommandLine.ContainsKey(BuiltInCommands.Silent));

            if (settings != null)
            {
                TraceBase.ApplyGlobalSettings(settings, false);
            }
        }

        /// <summary>
        /// Loads the configuration from a file, the app.config, an embedded resource or the defaults.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        /// <param name="isServer">if set to <c>true</c> the defaults for a server are used.</param>
        public void LoadConfiguration(bool silent, bool isServer)
        {
            // Picks one source, in order: the /configfile switch, ConfigurationFilePath, the
            // app.config section, an embedded resource, then generated defaults.
            // ApplicationSettings is cleared first, so a source that fails silently leaves it
            // null.
            ApplicationSettings = null;

            Stream istrm = null;
            string filePath = null;

            if (!CommandLine.TryGetValue(BuiltInCommands.ConfigFile, out filePath))
            {
                filePath = null;
            }

            if (String.IsNullOrEmpty(filePath))
            {
                filePath = ConfigurationFilePath;
            }

            if (!String.IsNullOrEmpty(filePath))
            {
                // A resolved path also becomes ConfigurationFilePath, so SaveConfiguration writes
                // back to the same file. If the path resolves to null in silent mode, filePath
                // becomes null and the search goes on with app.config as if no file had been
                // named.
                filePath = FilePathUtils.GetAbsoluteFilePath(filePath, new FilePathSettings() { SuppressExceptions = silent });

                if (filePath != null)
                {
                    istrm = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    ConfigurationFilePath = filePath;
                }
            }

            // app.config is consulted only when no file path is in effect; when its section exists
            // and parses, it wins over embedded resources.
            if (String.IsNullOrEmpty(filePath) && LoadConfigurationFromAppConfig(silent))
            {
                Trace.Warning("Loaded application settings from app.config.");
                return;
            }

            string message = null;

            if (istrm != null)
            {
                message = "Loaded configuration from file: " + filePath;
            }

            // look for an embedded resource.
            if (String.IsNullOrEmpty(filePath))
            {
                // Resources are searched in the entry assembly, or in the assembly named by
                // EmbeddedConfigurationAssemblyName when set. The first resource whose name ends
                // with .ApplicationSettings.xml, ignoring case, is used.
                Assembly assembly = Assembly.GetEntryAssembly();

                if (!String.IsNullOrEmpty(EmbeddedConfigurationAssemblyName))
                {
                    assembly = Assembly.Load(EmbeddedConfigurationAssemblyName);
                }

                if (assembly != null)
                {
                    foreach (string resourceName in assembly.GetManifestResourceNames())
                    {
                        if (resourceName.EndsWith(".ApplicationSettings.xml", StringComparison.InvariantCultureIgnoreCase))
                        {
                            istrm = assembly.GetManifestResourceStream(resourceName);

                            if (istrm != null)
                            {
                                message = "Loaded configuration from resource: " + resourceName;
                            }

                            break;
                        }
                    }
                }
            }

            // Defaults are generated only when no stream was opened, and they follow the isServer
            // flag.
            if (istrm == null)
            {
                LoadConfigurationAsDefault(isServer);
                Trace.Warning("Generated default application settings.");
                return;
            }

            LoadConfiguration(istrm, silent);
            Trace.Info(message);
        }

        /// <summary>
        /// Loads the configuration from the app.config file.
        /// </summary>
        private bool LoadConfigurationFromAppConfig(bool silent)
        {
            try
            {
                // Returns false when the UaApplicationConfiguration section is absent or cannot be
                // read, letting LoadConfiguration try the next source; errors are only traced. The
                // first element child of the section, skipping whitespace and comment nodes, is
                // deserialized as SecuredApplication.
                System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                System.Configuration.ConfigurationSection section = configuration.GetSection("UaApplicationConfiguration");

                if (section == null)
                {
                    return false;
                }

                XmlDocument document = new XmlDocument();
                // With XmlResolver null, parsing the raw section XML does not fetch any external
                // resources.
                document.XmlResolver = null;
                document.InnerXml = section.SectionInformation.GetRawXml();

                // find the first element in the section.
                XmlNode element = document.DocumentElement.FirstChild;

                while (element != null && !(element is XmlElement))
                {
                    element = element.NextSibling;
                }

                using (XmlNodeReader reader = new XmlNodeReader(element))
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(SecuredApplication));
                    ApplicationSettings = serializer.ReadObject(reader) as SecuredApplication;
                    ApplyTraceSettings();
                }

                return true;
            }
            catch (Exception e)
            {
                StatusCode error = new StatusCode(e, StatusCodes.BadConfigurationError, "Application settings could not be loaded from app.config." + e.Message);
                Trace.Error(error);
                return false;
            }
        }

        /// <summary>
        /// Creates the default application settings.
        /// </summary>
        /// <param name="isServer">if set to <c>true</c> the defaults for a server are used.</param>
        protected virtual void LoadConfigurationAsDefault(bool isServer)
        {
            // Generates settings with Directory certificate stores under the common application
            // data folder, a subject equal to the default application name, an info-level trace
            // file under the local application data folder, and for servers a single opc.tcp base
            // address on localhost. The generated URI is well-formed, so CheckConfiguration keeps
            // it as is, while the name and subject keep @localhost until CheckConfiguration
            // replaces it.
            ApplicationSettings = new SecuredApplication();
            ApplicationSettings.ApplicationName = GetDefaultApplicationName();
            ApplicationSettings.ApplicationUri = "urn:InsertComputerName:InsertCompanyName:" + ApplicationSettings.ApplicationName;
            ApplicationSettings.ApplicationType = (isServer) ? UaSchema.ApplicationType.Server : UaSchema.ApplicationType.Client;
            ApplicationSettings.ProductName = GetDefaultProductName();

            ApplicationSettings.ApplicationCertificate = new CertificateIdentifier();
            ApplicationSettings.ApplicationCertificate.StoreType = "Directory";
            ApplicationSettings.ApplicationCertificate.StorePath = "%CommonApplicationData%\\NormeTra\\CertificateStores\\PrivateKeys";
            ApplicationSettings.ApplicationCertificate.SubjectName = ApplicationSettings.ApplicationName;

            ApplicationSettings.TrustedCertificateStore = new CertificateStoreIdentifier();
            ApplicationSettings.TrustedCertificateStore.StoreType = "Directory";
            ApplicationSettings.TrustedCertificateStore.StorePath = "%CommonApplicationData%\\NormeTra\\CertificateStores\\Trusted";

            ApplicationSettings.IssuerCertificateStore = new CertificateStoreIdentifier();
            ApplicationSettings.IssuerCertificateStore.StoreType = "Directory";
            ApplicationSettings.IssuerCertificateStore.StorePath = "%CommonApplicationData%\\NormeTra\\CertificateStores\\Issuers";

            ApplicationSettings.RejectedCertificatesStore = new CertificateStoreIdentifier();
            ApplicationSettings.RejectedCertificatesStore.StoreType = "Directory";
            ApplicationSettings.RejectedCertificatesStore.StorePath = "%CommonApplicationData%\\NormeTra\\CertificateStores\\Rejected";

            if (isServer)
            {
                ApplicationSettings.BaseAddresses = new ListOfBaseAddresses();
                ApplicationSettings.BaseAddresses.Add("opc.tcp://localhost:4840");
            }

            TraceSettings traceSettings = new TraceSettings();
            traceSettings.MasterTraceEnabled = true;
            traceSettings.DefaultTraceLevel = UaSchema.TraceLevel.Info;
            traceSettings.MaxLogFileBackups = 5;
            // MakeValidFileName turns the application name into text usable as a file name.
            traceSettings.TraceFile = "%LocalApplicationData%\\NormeTra\\Logs\\" + FilePathUtils.MakeValidFileName(ApplicationSettings.ApplicationName) + ".log.txt";
            traceSettings.ModuleSettings = new ModuleTraceSettings[] { new ModuleTraceSettings() { ModuleName = "NormeTra.Stack" } };

            // Stored as an extension and applied at once, so logging uses these defaults.
            SetConfigurationExtension<TraceSettings>(traceSettings);
            ApplyTraceSettings();
        }

        /// <summary>
        /// Loads the configuration from a stream.
        /// </summary>
        protected void LoadConfiguration(Stream istrm, bool silent)
        {
            // verifyObjectName false lets DataContractSerializer read the root element without
            // checking its name, and the reader has no XmlResolver. A failure throws unless
            // silent; in silent mode ApplicationSettings keeps its earlier value, which is null
            // when called from LoadConfiguration(bool, bool).
            XmlTextReader reader = new XmlTextReader(istrm);
            reader.XmlResolver = null;

            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(SecuredApplication));
                ApplicationSettings = serializer.ReadObject(reader, false) as SecuredApplication;
                ApplyTraceSettings();
            }
            catch (Exception e)
            {
                StatusCode error = new StatusCode(e, StatusCodes.BadConfigurationError, "Application settings could not be loaded from stream. " + e.Message);
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(error);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Saves the configuration to the app.config file.
        /// </summary>
        private bool SaveConfigurationToAppConfig(bool silent)
        {
            // Serializes the settings into the inner XML of the section's root element, keeping
            // that element itself, saves only modified sections, and refreshes the section so
            // later reads see the new content. A missing section throws unless silent; in silent
            // mode the method returns false.
            System.Configuration.Configuration configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            System.Configuration.ConfigurationSection section = configuration.GetSection("UaApplicationConfiguration");

            if (section == null)
            {
                StatusCode error = new StatusCode(StatusCodes.BadConfigurationError, "Configuration section was not found.");
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(error);
                }

                return false;
            }

            try
            {
                StringBuilder buffer = new StringBuilder();

                // The XML declaration is omitted because the output becomes the inner XML of an
                // existing element, where a declaration is not allowed.
                XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = true, NewLineHandling = NewLineHandling.Entitize });

                try
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(SecuredApplication));
                    serializer.WriteObject(writer, ApplicationSettings);
                }
                finally
                {
                    writer.Close();
                }

                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.InnerXml = section.SectionInformation.GetRawXml();
                document.DocumentElement.InnerXml = buffer.ToString();

                section.SectionInformation.SetRawXml(document.OuterXml);
                configuration.Save(ConfigurationSaveMode.Modified);
                System.Configuration.ConfigurationManager.RefreshSection("UaApplicationConfiguration");

                return true;
            }
            catch (Exception e)
            {
                StatusCode error = new StatusCode(e, StatusCodes.BadConfigurationError, "Application settings could not be saved to app.config." + e.Message);
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(error);
                }

                return false;
            }
        }

        /// <summary>
        /// Saves the configuration to the configuration file or the app.config file.
        /// </summary>
        /// <param name="silent">if set to <c>true</c> [silent].</param>
        public void SaveConfiguration(bool silent)
        {
            // Uses the same path order as LoadConfiguration: /configfile, then
            // ConfigurationFilePath, and app.config only when neither is set. FileMode.Create
            // truncates an existing file before writing. If no settings are loaded, defaults are
            // generated and saved, using server defaults unless ApplicationType is Client.
            Stream ostrm = null;
            string filePath = null;

            if (!CommandLine.TryGetValue(BuiltInCommands.ConfigFile, out filePath))
            {
                filePath = null;
            }

            if (String.IsNullOrEmpty(filePath))
            {
                filePath = ConfigurationFilePath;
            }

            if (String.IsNullOrEmpty(filePath) && SaveConfigurationToAppConfig(silent))
            {
                Trace.Warning("Saved application settings to app.config.");
                return;
            }

            if (!String.IsNullOrEmpty(filePath))
            {
                filePath = FilePathUtils.GetAbsoluteFilePath(filePath, new FilePathSettings() { CreateAlways = true, SuppressExceptions = silent });

                if (filePath != null)
                {
                    ostrm = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
                }
            }

            if (ostrm == null)
            {
                Trace.Warning("Could not open configuration file for writing.");

                if (!silent)
                {
                    throw new FileNotFoundException("Could not open configuration file for writing.");
                }

                return;
            }

            Trace.Info("Saving configuration to file: " + filePath);

            if (ApplicationSettings == null)
            {
                Trace.Warning("Saving default application settings.");
                LoadConfigurationAsDefault(this.ApplicationType != ApplicationType.Client);
            }

            try
            {
                SaveConfiguration(ostrm, silent);
            }
            finally
            {
                // The file is closed here. XmlWriter.Create leaves the output stream open by
                // default, so closing the writer in SaveConfiguration(Stream, bool) does not close
                // it.
                ostrm.Close();
            }
        }

        /// <summary>
        /// Saves the configuration to a stream.
        /// </summary>
        public virtual void SaveConfiguration(Stream ostrm, bool silent)
        {
            // Writes UTF-8 XML indented with four spaces. Serialization errors throw unless
            // silent, and the writer is closed in every case, which flushes whatever was written.
            XmlWriter writer = XmlWriter.Create(ostrm, new XmlWriterSettings() { Indent = true, IndentChars = "    ", Encoding = Encoding.UTF8 });

            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(SecuredApplication));
                serializer.WriteObject(writer, ApplicationSettings);
            }
            catch (Exception e)
            {
                StatusCode error = new StatusCode(e, StatusCodes.BadConfigurationError, "Application settings could not be saved to stream. " + e.Message);
                Trace.Error(error);

                if (!silent)
                {
                    throw new StatusException(error);
                }
            }
            finally
            {
                writer.Close();
            }
        }
        #endregion

        #region WindowsService Class
        /// <summary>
        /// Hosts the server as a windows service.
        /// </summary>
        protected class WindowsService : ServiceBase
        {
            #region Private Constructors
            /// <summary>
            /// Initializes the object.
            /// </summary>
            /// <param name="application">The application.</param>
            public WindowsService(ServerBase server, ApplicationInstance application, WaitCallback callback, object userData)
            {
                // Keeps the arguments for OnBackgroundStart and sets the event log source from the
                // application name made file-name safe, so entries name the application.
                if (application == null) throw new ArgumentNullException("application");

                m_application = application;
                m_server = server;
                m_callback = callback;
                m_userData = userData;

                this.EventLog.Source = "OPC UA [" + FilePathUtils.MakeValidFileName(m_application.ApplicationName) + "]";
            }
            #endregion
            
            #region Protected Members
            /// <summary>
            /// Called when the service is started.
            /// </summary>
            [SecuritySafeCritical]
            protected override void OnStart(string[] args)
           {
                // Starts the server on a background thread, so OnStart returns at once to the
                // service control manager. Errors during startup are reported through the event
                // log and trace instead of failing the start call.
                Thread starter = new Thread(OnBackgroundStart);
                starter.IsBackground = true;
                starter.Start(null);
            }

            /// <summary>
            /// Called when the service is stopped.
            /// </summary>
            protected override void OnStop()
           {
                // Stops the server when one was given; with no server there is nothing to stop.
                if (m_server != null)
                {
                    m_server.Stop();
                }
            }
            #endregion

            #region Private Methods
            /// <summary>
            /// Starts the service on a background thread.
            /// </summary>
            private void OnBackgroundStart(object state)
            {
                // Mirrors the in-process path of Start: start the server with the application,
                // write an event log entry, then call the caller's callback. Any exception,
                // including one thrown by the callback, is caught and written to the event log and
                // the trace.
                try
                {
                    // start the server.
                    if (m_server != null)
                    {
                        m_server.Start(m_application);
                    }

                    EventLog.WriteEntry("Started Service: " + FilePathUtils.MakeValidFileName(m_application.ApplicationName), EventLogEntryType.Information);

                    // call the caller supplied callback.
                    if (m_callback != null)
                    {
                        m_callback(m_userData);
                    }
                }
                catch (Exception e)
                {
                    StatusCode error = new StatusCode(e, StatusCodes.BadConfigurationError, "Could not start UA Service.");
                    EventLog.WriteEntry(error.Message, EventLogEntryType.Error);
                    Trace.Error(error);
                }
            }
            #endregion
           
            #region Private Fields
            /// <summary>
            /// Copied from the Start call that created the service.
            /// </summary>
            private ServerBase m_server;
            private ApplicationInstance m_application;
            private WaitCallback m_callback;
            private object m_userData;
            #endregion
        }
        #endregion
    }
}
