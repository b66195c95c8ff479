// Stand-in for the configuration classes of the OPC UA SDK (NormeTra.UaSchema): the application settings
// (SecuredApplication) and the extensions kept in it. Written from the calls in NormeTra.UaBase/NormeTra.UaClient; they load and save as XML
// through the DataContractSerializer that NormeTra.UaBase ApplicationInstance uses.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace NormeTra.UaSchema
{
    /// <summary>The XML namespace of the configuration schema.</summary>
    public static class Namespaces
    {
        public const string UaSchema = "urn:NormeTra:UaSchema";
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public enum ApplicationType
    {
        [EnumMember] Server = 0,
        [EnumMember] Client = 1,
        [EnumMember] ClientAndServer = 2,
        [EnumMember] DiscoveryServer = 3
    }

    /// <summary>Trace levels, each one including those above it.</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public enum TraceLevel
    {
        [EnumMember] None = 0,
        [EnumMember] Error = 1,
        [EnumMember] Warning = 2,
        [EnumMember] Info = 3,
        [EnumMember] InterfaceCall = 4,
        [EnumMember] ProgramFlow = 5,
        [EnumMember] Data = 6
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public enum ServiceStartMode
    {
        [EnumMember] Manual = 0,
        [EnumMember] Auto = 1,
        [EnumMember] Disabled = 2
    }

    /// <summary>Where a certificate store is (a directory, or a Windows store such as "LocalMachine\My").</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class CertificateStoreIdentifier
    {
        [DataMember(Order = 1)] public string StoreType { get; set; }
        [DataMember(Order = 2)] public string StorePath { get; set; }
    }

    /// <summary>A certificate in a store, found by subject name or thumbprint.</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class CertificateIdentifier : CertificateStoreIdentifier
    {
        [DataMember(Order = 3)] public string SubjectName { get; set; }
        [DataMember(Order = 4)] public string Thumbprint { get; set; }
    }

    [CollectionDataContract(Namespace = Namespaces.UaSchema, ItemName = "BaseAddress")]
    public class ListOfBaseAddresses : List<string> { }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class SecurityProfile
    {
        [DataMember(Order = 1)] public string ProfileUri { get; set; }
        [DataMember(Order = 2)] public bool Enabled { get; set; }
    }

    [CollectionDataContract(Namespace = Namespaces.UaSchema, ItemName = "SecurityProfile")]
    public class ListOfSecurityProfiles : List<SecurityProfile> { }

    /// <summary>The extensions of the application settings, each one the XML of a settings class.</summary>
    [CollectionDataContract(Namespace = Namespaces.UaSchema, ItemName = "Extension")]
    public class ListOfExtensions : List<XmlElement> { }

    /// <summary>The configuration of an application.</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class SecuredApplication
    {
        [DataMember(Order = 1)] public string ApplicationName { get; set; }
        [DataMember(Order = 2)] public string ApplicationUri { get; set; }
        [DataMember(Order = 3)] public ApplicationType ApplicationType { get; set; }
        [DataMember(Order = 4)] public string ProductName { get; set; }
        [DataMember(Order = 5)] public string ExecutableFile { get; set; }
        [DataMember(Order = 6)] public CertificateIdentifier ApplicationCertificate { get; set; }
        [DataMember(Order = 7)] public CertificateStoreIdentifier TrustedCertificateStore { get; set; }
        [DataMember(Order = 8)] public CertificateStoreIdentifier IssuerCertificateStore { get; set; }
        [DataMember(Order = 9)] public CertificateStoreIdentifier RejectedCertificatesStore { get; set; }
        [DataMember(Order = 10)] public ListOfBaseAddresses BaseAddresses { get; set; }
        [DataMember(Order = 11)] public ListOfSecurityProfiles SecurityProfiles { get; set; }
        [DataMember(Order = 12)] public ListOfExtensions Extensions { get; set; }

        /// <summary>Returns the extension of type T, or null if there is none.</summary>
        public T Get<T>() where T : class
        {
            return NormeTra.UaBase.Utils.ParseExtension<T>(Extensions, null);
        }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class ModuleTraceSettings
    {
        public ModuleTraceSettings() { TraceEnabled = true; TraceLevel = TraceLevel.Info; }

        [DataMember(Order = 1)] public string ModuleName { get; set; }
        [DataMember(Order = 2)] public bool TraceEnabled { get; set; }
        [DataMember(Order = 3)] public TraceLevel TraceLevel { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class TraceSettings
    {
        [DataMember(Order = 1)] public bool MasterTraceEnabled { get; set; }
        [DataMember(Order = 2)] public TraceLevel DefaultTraceLevel { get; set; }
        [DataMember(Order = 3)] public string TraceFile { get; set; }
        [DataMember(Order = 4)] public int MaxLogFileBackups { get; set; }
        [DataMember(Order = 5)] public ModuleTraceSettings[] ModuleSettings { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class ClientSettings
    {
        [DataMember(Order = 1)] public string ProductUri { get; set; }
        [DataMember(Order = 2)] public uint DiagnosticsMasks { get; set; }
        [DataMember(Order = 3)] public uint RequestTimeout { get; set; }
        [DataMember(Order = 4)] public uint MaxOperationsPerRequest { get; set; }
        [DataMember(Order = 5)] public uint SessionTimeout { get; set; }
        [DataMember(Order = 6)] public uint WatchdogCycleTime { get; set; }
        [DataMember(Order = 7)] public uint WatchdogTimeout { get; set; }
        [DataMember(Order = 8)] public bool AutomaticReconnect { get; set; }
        [DataMember(Order = 9)] public bool RetryInitialConnect { get; set; }
        [DataMember(Order = 10)] public uint ReconnectDelay { get; set; }
        [DataMember(Order = 11)] public uint ReconnectTimeout { get; set; }
        [DataMember(Order = 12)] public uint ReconnectCreateSubscriptionsDelay { get; set; }
        [DataMember(Order = 13)] public bool DisableIncludeChains { get; set; }
    }

    /// <summary>Limits of the message encoding; zero keeps the default.</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class TransportSettings
    {
        [DataMember(Order = 1)] public uint MaxMessageSize { get; set; }
        [DataMember(Order = 2)] public uint MaxArrayLength { get; set; }
        [DataMember(Order = 3)] public uint MaxStringLength { get; set; }
        [DataMember(Order = 4)] public uint MaxByteStringLength { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class ThreadPoolSettings
    {
        [DataMember(Order = 1)] public uint MinThreadCount { get; set; }
        [DataMember(Order = 2)] public uint MaxRequestCount { get; set; }
    }

    /// <summary>Key and hash sizes of an endpoint certificate (0 = not specified).</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class CertificateConfiguration
    {
        [DataMember(Order = 1)] public ushort KeySize { get; set; }
        [DataMember(Order = 2)] public ushort HashSize { get; set; }
    }

    /// <summary>The configuration of one server endpoint (base address), with the stores and certificate found for it at run time.</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class EndpointConfiguration
    {
        [DataMember(Order = 1)] public string EndpointUrl { get; set; }
        [DataMember(Order = 2)] public string ApplicationCertificateStore { get; set; }
        [DataMember(Order = 3)] public string ApplicationCertificateSubjectName { get; set; }
        [DataMember(Order = 4)] public string ApplicationCertificateThumbprint { get; set; }
        [DataMember(Order = 5)] public string TrustedCertificateStore { get; set; }
        [DataMember(Order = 6)] public string IssuerCertificateStore { get; set; }
        [DataMember(Order = 7)] public CertificateConfiguration CertificateConfiguration { get; set; }
        [DataMember(Order = 8)] public bool DisableIncludeChains { get; set; }
        [DataMember(Order = 9)] public bool DisableSignAndEncrypt { get; set; }
        [DataMember(Order = 10)] public bool EnableSignOnly { get; set; }
        [DataMember(Order = 11)] public bool DisableNoSecurity { get; set; }
        [DataMember(Order = 12)] public bool EnableXmlEncoding { get; set; }

        public NormeTra.UaBase.ICertificate Certificate { get; set; }
        public NormeTra.UaBase.ICertificateStore TrustedStore { get; set; }
        public NormeTra.UaBase.ICertificateStore IssuerStore { get; set; }
        public NormeTra.UaBase.CertificateValidator CertificateValidator { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class EndpointSettings
    {
        [DataMember(Order = 1)] public EndpointConfiguration[] Endpoint { get; set; }
    }

    /// <summary>Certificate validation errors that are not reported (given by status code name, e.g. "BadCertificateTimeInvalid").</summary>
    [DataContract(Namespace = Namespaces.UaSchema)]
    public class CertificateCheckSettings
    {
        private HashSet<uint> m_index = new HashSet<uint>();

        [DataMember(Order = 1)] public string[] SuppressedErrors { get; set; }

        /// <summary>Builds the lookup used by IsSuppressed from SuppressedErrors.</summary>
        public void BuildIndex()
        {
            HashSet<uint> index = new HashSet<uint>();
            if (SuppressedErrors != null)
            {
                foreach (string name in SuppressedErrors)
                {
                    System.Reflection.FieldInfo field = typeof(NormeTra.UaBase.StatusCodes).GetField(name ?? "");
                    if (field != null && field.IsLiteral) index.Add((uint)field.GetValue(null));
                }
            }
            m_index = index;
        }

        public bool IsSuppressed(uint code) { return m_index != null && m_index.Contains(code & 0xFFFF0000); }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) { m_index = new HashSet<uint>(); }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class IssuedTokenSettings
    {
        [DataMember(Order = 1)] public string PolicyId { get; set; }
        [DataMember(Order = 2)] public string TokenType { get; set; }
        [DataMember(Order = 3)] public string EndpointUrl { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class UserIdentitySettings
    {
        [DataMember(Order = 1)] public bool EnableAnonymous { get; set; }
        [DataMember(Order = 2)] public bool EnableUserName { get; set; }
        [DataMember(Order = 3)] public bool EnableCertificate { get; set; }
        [DataMember(Order = 4)] public IssuedTokenSettings[] IssuedToken { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class ServerSettings
    {
        [DataMember(Order = 1)] public string ProductUri { get; set; }
        [DataMember(Order = 2)] public UserIdentitySettings UserIdentity { get; set; }
        [DataMember(Order = 3)] public bool AllowDepreciatedPolicies { get; set; }
    }

    [DataContract(Namespace = Namespaces.UaSchema)]
    public class InstallationSettings
    {
        [DataMember(Order = 1)] public bool GenerateCertificateIfNone { get; set; }
        [DataMember(Order = 2)] public ushort CertificateKeyLength { get; set; }
        [DataMember(Order = 3)] public string CertificateHashAlgorithm { get; set; }
        [DataMember(Order = 4)] public bool DeleteCertificateOnUninstall { get; set; }
        [DataMember(Order = 5)] public bool InstallAsService { get; set; }
        [DataMember(Order = 6)] public string ServiceName { get; set; }
        [DataMember(Order = 7)] public string ServiceDescription { get; set; }
        [DataMember(Order = 8)] public ServiceStartMode ServiceStartMode { get; set; }
        [DataMember(Order = 9)] public bool ConfigureFirewall { get; set; }
        [DataMember(Order = 10)] public bool ConfigureHttpAccess { get; set; }
        [DataMember(Order = 11)] public bool DisableSetFilePermissions { get; set; }
        [DataMember(Order = 12)] public string AdministratorsGroup { get; set; }
        [DataMember(Order = 13)] public string UsersGroup { get; set; }
        [DataMember(Order = 14)] public bool DisableLdsCertificateExchange { get; set; }
        [DataMember(Order = 15)] public string LdsTrustedCertificateStore { get; set; }
        [DataMember(Order = 16)] public string LdsApplicationCertificateFile { get; set; }
    }
}
