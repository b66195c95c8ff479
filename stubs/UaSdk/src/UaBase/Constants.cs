// Stand-in for the enumerations and well-known node ids of the OPC UA SDK base (NormeTra.UaBase) that NormeTra.UaBase/NormeTra.UaClient/JetControls
// use, with the values of the OPC UA specification, and the product attributes of the SDK assemblies.
using System;

namespace NormeTra.UaBase
{
    public enum ApplicationType { Server = 0, Client = 1, ClientAndServer = 2, DiscoveryServer = 3 }
    public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }
    public enum UserTokenType { Anonymous = 0, UserName = 1, Certificate = 2, IssuedToken = 3 }
    public enum NodeClass { Unspecified = 0, Object = 1, Variable = 2, Method = 4, ObjectType = 8, VariableType = 16, ReferenceType = 32, DataType = 64, View = 128 }
    /// <summary>
    /// The OPC UA specification also defines Invalid = 3 for browse directions, which this stub
    /// lacks.
    /// </summary>
    public enum BrowseDirection { Forward = 0, Inverse = 1, Both = 2 }
    public enum TimestampsToReturn { Source = 0, Server = 1, Both = 2, Neither = 3 }
    public enum ServerState { Running = 0, Failed = 1, NoConfiguration = 2, Suspended = 3, Shutdown = 4, Test = 5, CommunicationFault = 6, Unknown = 7 }
    public enum MonitoringMode { Disabled = 0, Sampling = 1, Reporting = 2 }
    public enum DeadbandType { None = 0, Absolute = 1, Percent = 2 }
    public enum DataChangeTrigger { Status = 0, StatusValue = 1, StatusValueTimestamp = 2 }

    public enum FilterOperator
    {
        Equals = 0, IsNull = 1, GreaterThan = 2, LessThan = 3, GreaterThanOrEqual = 4, LessThanOrEqual = 5, Like = 6, Not = 7,
        Between = 8, InList = 9, And = 10, Or = 11, Cast = 12, InView = 13, OfType = 14, RelatedTo = 15, BitwiseAnd = 16, BitwiseOr = 17
    }

    [Flags]
    public enum BrowseResultMask : uint
    {
        None = 0, ReferenceTypeId = 1, IsForward = 2, NodeClass = 4, BrowseName = 8, DisplayName = 16, TypeDefinition = 32,
        All = 63, ReferenceTypeInfo = 3, TargetInfo = 60
    }

    [Flags]
    public enum DiagnosticsMasks : uint
    {
        None = 0, ServiceSymbolicId = 1, ServiceLocalizedText = 2, ServiceAdditionalInfo = 4, ServiceInnerStatusCode = 8, ServiceInnerDiagnostics = 16,
        ServiceSymbolicIdAndText = 3, ServiceAll = 31, OperationSymbolicId = 32, OperationLocalizedText = 64, OperationAdditionalInfo = 128,
        OperationInnerStatusCode = 256, OperationInnerDiagnostics = 512, OperationSymbolicIdAndText = 96, OperationAll = 992,
        SymbolicId = 33, SymbolicIdAndText = 99, All = 1023
    }

    /// <summary>Attribute ids.</summary>
    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint WriteMask = 6;
        public const uint UserWriteMask = 7;
        public const uint IsAbstract = 8;
        public const uint Symmetric = 9;
        public const uint InverseName = 10;
        public const uint ContainsNoLoops = 11;
        public const uint EventNotifier = 12;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
        public const uint ArrayDimensions = 16;
        public const uint AccessLevel = 17;
        public const uint UserAccessLevel = 18;
        public const uint MinimumSamplingInterval = 19;
        public const uint Historizing = 20;
        public const uint Executable = 21;
        public const uint UserExecutable = 22;

        /// <summary>The name of an attribute id ("DisplayName"), or its number for an unknown id.</summary>
        public static string GetDisplayText(uint attributeId)
        {
            // Only the constants declared above are found, so attribute ids the OPC UA
            // specification defines after 22 (23 for DataTypeDefinition up to 27 for
            // AccessLevelEx) come back as their number, such as "23", rather than as a name.
            foreach (System.Reflection.FieldInfo field in typeof(Attributes).GetFields())
            {
                if (field.IsLiteral && (uint)field.GetValue(null) == attributeId) return field.Name;
            }
            return attributeId.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Access level bits.</summary>
    public static class AccessLevels
    {
        public const byte None = 0;
        public const byte CurrentRead = 1;
        /// <summary>
        /// Only the read and write bits exist in this stub, while the OPC UA specification also
        /// defines HistoryRead = 4, HistoryWrite = 8, SemanticChange = 16, StatusWrite = 32 and
        /// TimestampWrite = 64.
        /// </summary>
        public const byte CurrentWrite = 2;
    }

    /// <summary>Numeric ids of object types (namespace 0).</summary>
    public static class ObjectTypes
    {
        public const uint FolderType = 61;
    }

    /// <summary>Numeric ids of reference types (namespace 0).</summary>
    public static class ReferenceTypes
    {
        public const uint References = 31;
        public const uint HierarchicalReferences = 33;
        public const uint HasModellingRule = 37;
        public const uint HasEncoding = 38;
        public const uint HasDescription = 39;
        public const uint HasSubtype = 45;
        public const uint HasProperty = 46;
        public const uint HasComponent = 47;
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = new NodeId(ReferenceTypes.References);
        public static readonly NodeId HierarchicalReferences = new NodeId(ReferenceTypes.HierarchicalReferences);
        public static readonly NodeId HasModellingRule = new NodeId(ReferenceTypes.HasModellingRule);
        public static readonly NodeId HasEncoding = new NodeId(ReferenceTypes.HasEncoding);
        public static readonly NodeId HasDescription = new NodeId(ReferenceTypes.HasDescription);
        public static readonly NodeId HasSubtype = new NodeId(ReferenceTypes.HasSubtype);
        public static readonly NodeId HasProperty = new NodeId(ReferenceTypes.HasProperty);
        public static readonly NodeId HasComponent = new NodeId(ReferenceTypes.HasComponent);
    }

    public static class ObjectIds
    {
        public static readonly NodeId ModellingRule_Mandatory = new NodeId(78);
        public static readonly NodeId ModellingRule_Optional = new NodeId(80);
        public static readonly NodeId XmlSchema_TypeSystem = new NodeId(92);
        public static readonly NodeId OPCBinarySchema_TypeSystem = new NodeId(93);
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId DataTypeSystemType = new NodeId(75);
        public static readonly NodeId RsaMinApplicationCertificateType = new NodeId(12557);
        public static readonly NodeId RsaSha256ApplicationCertificateType = new NodeId(12558);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId PropertyType = new NodeId(68);
    }

    public static class VariableIds
    {
        public static readonly NodeId Server_ServerArray = new NodeId(2254);
        public static readonly NodeId Server_NamespaceArray = new NodeId(2255);
        public static readonly NodeId Server_ServerStatus_CurrentTime = new NodeId(2258);
        public static readonly NodeId Server_ServerStatus_State = new NodeId(2259);
        public static readonly NodeId Server_ServerStatus_SecondsTillShutdown = new NodeId(2992);
        public static readonly NodeId Server_ServerStatus_ShutdownReason = new NodeId(2993);
    }

    /// <summary>Texts of the SDK assemblies' attributes.</summary>
    public static class AssemblyProduct { public const string UaDotNetSdk = "OPC UA .NET SDK"; }
    public static class AssemblyDescription { public const string UaDotNetSdk = "OPC UA .NET SDK"; }
    public static class AssemblyCompany { public const string NormeTra = "NormeTra"; }
    public static class AssemblyCopyright { public const string NormeTra = "Copyright NormeTra"; }
    public static class AssemblyVersion { public const string UaDotNetSdk = "2.0.0.0"; }

    /// <summary>Marks an assembly as part of the SDK product.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class UaProductAttribute : Attribute
    {
        public UaProductAttribute(string product, string version, int build)
        {
            Product = product;
            Version = version;
            Build = build;
        }

        public string Product { get; private set; }
        public string Version { get; private set; }
        public int Build { get; private set; }
    }
}
