// Stand-in for the data structures of the OPC UA services in the SDK base (NormeTra.UaBase): request and response
// headers, descriptions of applications and endpoints, the parameters and results of the services and their
// collections. Plain data holders with the fields of the OPC UA specification that NormeTra.UaBase/NormeTra.UaClient/JetControls use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace NormeTra.UaBase
{
    /// <summary>A structure that can be encoded.</summary>
    public interface IEncodeable
    {
        ExpandedNodeId TypeId { get; }
        void Encode(IEncoder encoder);
        void Decode(IDecoder decoder);
    }

    #region Collections
    public class StringCollection : List<string> { public StringCollection() { } public StringCollection(IEnumerable<string> items) : base(items) { } public StringCollection(int capacity) : base(capacity) { } }
    public class UInt32Collection : List<uint> { public UInt32Collection() { } public UInt32Collection(IEnumerable<uint> items) : base(items) { } public UInt32Collection(int capacity) : base(capacity) { } }
    public class ByteStringCollection : List<byte[]> { public ByteStringCollection() { } public ByteStringCollection(IEnumerable<byte[]> items) : base(items) { } public ByteStringCollection(int capacity) : base(capacity) { } }
    public class NodeIdCollection : List<NodeId> { public NodeIdCollection() { } public NodeIdCollection(IEnumerable<NodeId> items) : base(items) { } public NodeIdCollection(int capacity) : base(capacity) { } }
    public class StatusCodeCollection : List<StatusCode> { public StatusCodeCollection() { } public StatusCodeCollection(IEnumerable<StatusCode> items) : base(items) { } public StatusCodeCollection(int capacity) : base(capacity) { } }
    public class DiagnosticInfoCollection : List<DiagnosticInfo> { public DiagnosticInfoCollection() { } public DiagnosticInfoCollection(IEnumerable<DiagnosticInfo> items) : base(items) { } public DiagnosticInfoCollection(int capacity) : base(capacity) { } }
    public class VariantCollection : List<Variant> { public VariantCollection() { } public VariantCollection(IEnumerable<Variant> items) : base(items) { } public VariantCollection(int capacity) : base(capacity) { } }
    public class DataValueCollection : List<DataValue> { public DataValueCollection() { } public DataValueCollection(IEnumerable<DataValue> items) : base(items) { } public DataValueCollection(int capacity) : base(capacity) { } }
    public class ExtensionObjectCollection : List<ExtensionObject> { public ExtensionObjectCollection() { } public ExtensionObjectCollection(IEnumerable<ExtensionObject> items) : base(items) { } public ExtensionObjectCollection(int capacity) : base(capacity) { } }
    public class ApplicationDescriptionCollection : List<ApplicationDescription> { public ApplicationDescriptionCollection() { } public ApplicationDescriptionCollection(IEnumerable<ApplicationDescription> items) : base(items) { } }
    public class EndpointDescriptionCollection : List<EndpointDescription> { public EndpointDescriptionCollection() { } public EndpointDescriptionCollection(IEnumerable<EndpointDescription> items) : base(items) { } }
    public class UserTokenPolicyCollection : List<UserTokenPolicy> { public UserTokenPolicyCollection() { } public UserTokenPolicyCollection(IEnumerable<UserTokenPolicy> items) : base(items) { } }
    public class ServerOnNetworkCollection : List<ServerOnNetwork> { public ServerOnNetworkCollection() { } public ServerOnNetworkCollection(IEnumerable<ServerOnNetwork> items) : base(items) { } }
    public class SignedSoftwareCertificateCollection : List<SignedSoftwareCertificate> { }
    public class ReadValueIdCollection : List<ReadValueId> { public ReadValueIdCollection() { } public ReadValueIdCollection(IEnumerable<ReadValueId> items) : base(items) { } }
    public class WriteValueCollection : List<WriteValue> { public WriteValueCollection() { } public WriteValueCollection(IEnumerable<WriteValue> items) : base(items) { } }
    public class BrowseDescriptionCollection : List<BrowseDescription> { public BrowseDescriptionCollection() { } public BrowseDescriptionCollection(IEnumerable<BrowseDescription> items) : base(items) { } }
    public class ReferenceDescriptionCollection : List<ReferenceDescription> { public ReferenceDescriptionCollection() { } public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> items) : base(items) { } }
    public class BrowseResultCollection : List<BrowseResult> { }
    public class BrowsePathCollection : List<BrowsePath> { public BrowsePathCollection() { } public BrowsePathCollection(IEnumerable<BrowsePath> items) : base(items) { } }
    public class BrowsePathResultCollection : List<BrowsePathResult> { }
    public class BrowsePathTargetCollection : List<BrowsePathTarget> { }
    public class RelativePathElementCollection : List<RelativePathElement> { public RelativePathElementCollection() { } public RelativePathElementCollection(IEnumerable<RelativePathElement> items) : base(items) { } }
    public class CallMethodRequestCollection : List<CallMethodRequest> { }
    public class CallMethodResultCollection : List<CallMethodResult> { }
    public class HistoryReadValueIdCollection : List<HistoryReadValueId> { }
    public class HistoryReadResultCollection : List<HistoryReadResult> { }
    public class HistoryUpdateResultCollection : List<HistoryUpdateResult> { }
    public class HistoryEventFieldListCollection : List<HistoryEventFieldList> { }
    public class ModificationInfoCollection : List<ModificationInfo> { }
    public class AddNodesItemCollection : List<AddNodesItem> { }
    public class AddNodesResultCollection : List<AddNodesResult> { }
    public class AddReferencesItemCollection : List<AddReferencesItem> { }
    public class DeleteNodesItemCollection : List<DeleteNodesItem> { }
    public class DeleteReferencesItemCollection : List<DeleteReferencesItem> { }
    public class MonitoredItemCreateRequestCollection : List<MonitoredItemCreateRequest> { }
    public class MonitoredItemCreateResultCollection : List<MonitoredItemCreateResult> { }
    public class MonitoredItemModifyRequestCollection : List<MonitoredItemModifyRequest> { }
    public class MonitoredItemModifyResultCollection : List<MonitoredItemModifyResult> { }
    public class MonitoredItemNotificationCollection : List<MonitoredItemNotification> { }
    public class EventFieldListCollection : List<EventFieldList> { }
    public class SubscriptionAcknowledgementCollection : List<SubscriptionAcknowledgement> { }
    public class TransferResultCollection : List<TransferResult> { }
    public class ContentFilterElementCollection : List<ContentFilterElement> { }
    public class ContentFilterElementResultCollection : List<ContentFilterElementResult> { }
    public class SimpleAttributeOperandCollection : List<SimpleAttributeOperand> { }
    public class QualifiedNameCollection : List<QualifiedName> { public QualifiedNameCollection() { } public QualifiedNameCollection(IEnumerable<QualifiedName> items) : base(items) { } }
    public class NodeTypeDescriptionCollection : List<NodeTypeDescription> { public NodeTypeDescriptionCollection() { } public NodeTypeDescriptionCollection(IEnumerable<NodeTypeDescription> items) : base(items) { } }
    public class QueryDataDescriptionCollection : List<QueryDataDescription> { }
    public class QueryDataSetCollection : List<QueryDataSet> { }
    public class ParsingResultCollection : List<ParsingResult> { }
    #endregion

    #region Headers
    public class RequestHeader
    {
        public RequestHeader() { Timestamp = DateTime.UtcNow; }
        public NodeId AuthenticationToken { get; set; }
        public DateTime Timestamp { get; set; }
        public uint RequestHandle { get; set; }
        public uint ReturnDiagnostics { get; set; }
        public string AuditEntryId { get; set; }
        public uint TimeoutHint { get; set; }
        public ExtensionObject AdditionalHeader { get; set; }
    }

    public class ResponseHeader
    {
        public ResponseHeader() { StringTable = new StringCollection(); }
        public DateTime Timestamp { get; set; }
        public uint RequestHandle { get; set; }
        public StatusCode ServiceResult { get; set; }
        public DiagnosticInfo ServiceDiagnostics { get; set; }
        public StringCollection StringTable { get; set; }
    }
    #endregion

    #region Discovery
    /// <summary>Describes an application (server or client).</summary>
    public class ApplicationDescription
    {
        public ApplicationDescription() { DiscoveryUrls = new StringCollection(); }
        public string ApplicationUri { get; set; }
        public string ProductUri { get; set; }
        public LocalizedText ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string GatewayServerUri { get; set; }
        public string DiscoveryProfileUri { get; set; }
        public StringCollection DiscoveryUrls { get; set; }

        public override string ToString() { return ApplicationName != null ? ApplicationName.Text : ApplicationUri; }
    }

    /// <summary>A way to connect to a server: URL, security and user token policies.</summary>
    public class EndpointDescription
    {
        public EndpointDescription() { UserIdentityTokens = new UserTokenPolicyCollection(); }
        public string EndpointUrl { get; set; }
        public ApplicationDescription Server { get; set; }
        public byte[] ServerCertificate { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
        public UserTokenPolicyCollection UserIdentityTokens { get; set; }
        public string TransportProfileUri { get; set; }
        public byte SecurityLevel { get; set; }

        /// <summary>Data the application keeps with the endpoint (not part of the description).</summary>
        public object UserData { get; set; }

        public object Clone()
        {
            EndpointDescription copy = (EndpointDescription)MemberwiseClone();
            copy.UserIdentityTokens = new UserTokenPolicyCollection();
            if (UserIdentityTokens != null) foreach (UserTokenPolicy policy in UserIdentityTokens) copy.UserIdentityTokens.Add((UserTokenPolicy)policy.Clone());
            return copy;
        }

        /// <summary>
        /// The text that identifies the endpoint: "&lt;EndpointUrl&gt; [&lt;SecurityMode&gt;, &lt;policy name&gt;, &lt;transport profile name&gt;]",
        /// e.g. "opc.tcp://host:4840 [None, None, uatcp-uasc-uabinary]". Applications store it and find the endpoint again
        /// by comparing it with the text of the endpoints a server returns.
        /// </summary>
        public override string ToString()
        {
            string transport = TransportProfileUri ?? String.Empty;
            int index = transport.LastIndexOf('/');
            if (index >= 0) transport = transport.Substring(index + 1);
            return String.Format(CultureInfo.InvariantCulture, "{0} [{1}, {2}, {3}]", EndpointUrl, SecurityMode, SecurityProfiles.GetDisplayName(SecurityPolicyUri), transport);
        }
    }

    public class UserTokenPolicy
    {
        public string PolicyId { get; set; }
        public UserTokenType TokenType { get; set; }
        public string IssuedTokenType { get; set; }
        public string IssuerEndpointUrl { get; set; }
        public string SecurityPolicyUri { get; set; }
        public object Clone() { return MemberwiseClone(); }
    }

    /// <summary>A server found by a multicast discovery.</summary>
    public class ServerOnNetwork
    {
        public ServerOnNetwork() { ServerCapabilities = new StringCollection(); }
        public uint RecordId { get; set; }
        public string ServerName { get; set; }
        public string DiscoveryUrl { get; set; }
        public StringCollection ServerCapabilities { get; set; }
    }

    public class SignedSoftwareCertificate
    {
        public byte[] CertificateData { get; set; }
        public byte[] Signature { get; set; }
    }
    #endregion

    #region User identity tokens
    public class UserIdentityToken
    {
        public string PolicyId { get; set; }
    }

    public class AnonymousIdentityToken : UserIdentityToken { }

    /// <summary>A user name with its password; the password is sent encrypted for the server as the security policy asks.</summary>
    public class UserNameIdentityToken : UserIdentityToken
    {
        public string UserName { get; set; }
        public byte[] Password { get; set; }
        public string EncryptionAlgorithm { get; set; }

        /// <summary>The password before encryption.</summary>
        public string DecryptedPassword { get; set; }

        /// <summary>Encrypts the password with the server nonce (length, password, nonce) for the server certificate; None leaves it plain.</summary>
        public void Encrypt(X509Certificate2 certificate, byte[] senderNonce, string securityPolicyUri)
        {
            byte[] password = TypeUtils.UTF8.GetBytes(DecryptedPassword ?? String.Empty);
            if (certificate == null || String.IsNullOrEmpty(securityPolicyUri) || securityPolicyUri == SecurityPolicies.None)
            {
                Password = password;
                EncryptionAlgorithm = null;
                return;
            }
            string algorithm;
            Password = SecurityUtils.Encrypt(certificate, securityPolicyUri, LengthPrefixed(password, senderNonce), out algorithm);
            EncryptionAlgorithm = algorithm;
        }

        internal static byte[] LengthPrefixed(byte[] secret, byte[] nonce)
        {
            int length = secret.Length + (nonce != null ? nonce.Length : 0);
            return SecurityUtils.Concat(BitConverter.GetBytes(length), secret, nonce);
        }
    }

    public class X509IdentityToken : UserIdentityToken
    {
        public byte[] CertificateData { get; set; }
        public ICertificate Certificate { get; set; }

        /// <summary>Signs the data with the private key of the user certificate.</summary>
        public SignatureData Sign(byte[] dataToSign, string securityPolicyUri)
        {
            if (Certificate == null) throw new StatusException(StatusCodes.BadIdentityTokenInvalid, "No user certificate.");
            return SecurityUtils.Sign(Certificate.InternalCertificate, String.IsNullOrEmpty(securityPolicyUri) || securityPolicyUri == SecurityPolicies.None ? SecurityPolicies.Basic256Sha256 : securityPolicyUri, dataToSign);
        }
    }

    public class IssuedIdentityToken : UserIdentityToken
    {
        public byte[] TokenData { get; set; }
        public string EncryptionAlgorithm { get; set; }
        public byte[] DecryptedTokenData { get; set; }

        public void Encrypt(X509Certificate2 certificate, byte[] senderNonce, string securityPolicyUri)
        {
            byte[] data = DecryptedTokenData ?? new byte[0];
            if (certificate == null || String.IsNullOrEmpty(securityPolicyUri) || securityPolicyUri == SecurityPolicies.None)
            {
                TokenData = data;
                EncryptionAlgorithm = null;
                return;
            }
            string algorithm;
            TokenData = SecurityUtils.Encrypt(certificate, securityPolicyUri, UserNameIdentityToken.LengthPrefixed(data, senderNonce), out algorithm);
            EncryptionAlgorithm = algorithm;
        }
    }
    #endregion

    #region Attribute services
    public class ReadValueId
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
        public object UserData { get; set; }
    }

    public class WriteValue
    {
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
        public DataValue Value { get; set; }
        public object UserData { get; set; }
    }

    public class HistoryReadValueId
    {
        public NodeId NodeId { get; set; }
        public string IndexRange { get; set; }
        public QualifiedName DataEncoding { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public object UserData { get; set; }
    }

    public class HistoryReadResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ExtensionObject HistoryData { get; set; }
    }

    public class HistoryReadDetails { }

    public class ReadRawModifiedDetails : HistoryReadDetails
    {
        public bool IsReadModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public uint NumValuesPerNode { get; set; }
        public bool ReturnBounds { get; set; }
    }

    public class ReadEventDetails : HistoryReadDetails
    {
        public uint NumValuesPerNode { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public EventFilter Filter { get; set; }
    }

    public class ReadProcessedDetails : HistoryReadDetails
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public double ProcessingInterval { get; set; }
        public NodeIdCollection AggregateType { get; set; }
    }

    public class ReadAtTimeDetails : HistoryReadDetails
    {
        public List<DateTime> ReqTimes { get; set; }
        public bool UseSimpleBounds { get; set; }
    }

    public class HistoryData { public DataValueCollection DataValues { get; set; } }

    public class ModificationInfo
    {
        public DateTime ModificationTime { get; set; }
        public uint UpdateType { get; set; }
        public string UserName { get; set; }
    }

    public class HistoryModifiedData : HistoryData { public ModificationInfoCollection ModificationInfos { get; set; } }

    public class HistoryEventFieldList { public VariantCollection EventFields { get; set; } }

    public class HistoryEvent { public HistoryEventFieldListCollection Events { get; set; } }

    public class HistoryUpdateDetails { public NodeId NodeId { get; set; } }

    public class UpdateDataDetails : HistoryUpdateDetails
    {
        public uint PerformInsertReplace { get; set; }
        public DataValueCollection UpdateValues { get; set; }
    }

    public class UpdateStructureDataDetails : HistoryUpdateDetails
    {
        public uint PerformInsertReplace { get; set; }
        public DataValueCollection UpdateValues { get; set; }
    }

    public class UpdateEventDetails : HistoryUpdateDetails
    {
        public uint PerformInsertReplace { get; set; }
        public EventFilter Filter { get; set; }
        public HistoryEventFieldListCollection EventData { get; set; }
    }

    public class DeleteRawModifiedDetails : HistoryUpdateDetails
    {
        public bool IsDeleteModified { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

    public class DeleteAtTimeDetails : HistoryUpdateDetails { public List<DateTime> ReqTimes { get; set; } }

    public class DeleteEventDetails : HistoryUpdateDetails { public ByteStringCollection EventIds { get; set; } }

    public class HistoryUpdateResult
    {
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection OperationResults { get; set; }
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }
    #endregion

    #region View services
    public class ViewDescription
    {
        public NodeId ViewId { get; set; }
        public DateTime Timestamp { get; set; }
        public uint ViewVersion { get; set; }
    }

    public class BrowseDescription
    {
        public NodeId NodeId { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; }
        public object UserData { get; set; }
    }

    /// <summary>A reference from a browsed node to a target node.</summary>
    public class ReferenceDescription
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }

        public override string ToString() { return DisplayName != null ? DisplayName.Text : Convert.ToString(NodeId, CultureInfo.InvariantCulture); }
    }

    public class BrowseResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ReferenceDescriptionCollection References { get; set; }
    }

    public class RelativePathElement
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsInverse { get; set; }
        public bool IncludeSubtypes { get; set; }
        public QualifiedName TargetName { get; set; }
    }

    public class RelativePath
    {
        public RelativePath() { Elements = new RelativePathElementCollection(); }
        public RelativePathElementCollection Elements { get; set; }
    }

    public class BrowsePath
    {
        public NodeId StartingNode { get; set; }
        public RelativePath RelativePath { get; set; }
        public object UserData { get; set; }
    }

    public class BrowsePathTarget
    {
        public ExpandedNodeId TargetId { get; set; }
        public uint RemainingPathIndex { get; set; }
    }

    public class BrowsePathResult
    {
        public StatusCode StatusCode { get; set; }
        public BrowsePathTargetCollection Targets { get; set; }
    }
    #endregion

    #region Method services
    public class Argument
    {
        public string Name { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; }
        public LocalizedText Description { get; set; }
    }

    public class EnumValueType
    {
        public long Value { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
    }

    public class CallMethodRequest
    {
        public NodeId ObjectId { get; set; }
        public NodeId MethodId { get; set; }
        public VariantCollection InputArguments { get; set; }
    }

    public class CallMethodResult
    {
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection InputArgumentResults { get; set; }
        public DiagnosticInfoCollection InputArgumentDiagnosticInfos { get; set; }
        public VariantCollection OutputArguments { get; set; }
    }
    #endregion

    #region Node management services
    public class AddNodesItem
    {
        public ExpandedNodeId ParentNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public ExpandedNodeId RequestedNewNodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExtensionObject NodeAttributes { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }
    }

    public class AddNodesResult
    {
        public StatusCode StatusCode { get; set; }
        public NodeId AddedNodeId { get; set; }
    }

    public class AddReferencesItem
    {
        public NodeId SourceNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public string TargetServerUri { get; set; }
        public ExpandedNodeId TargetNodeId { get; set; }
        public NodeClass TargetNodeClass { get; set; }
    }

    public class DeleteNodesItem
    {
        public NodeId NodeId { get; set; }
        public bool DeleteTargetReferences { get; set; }
    }

    public class DeleteReferencesItem
    {
        public NodeId SourceNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId TargetNodeId { get; set; }
        public bool DeleteBidirectional { get; set; }
    }
    #endregion

    #region Filters
    public class FilterOperand
    {
        public virtual object Clone() { return MemberwiseClone(); }
    }

    public partial class ElementOperand : FilterOperand
    {
        public ElementOperand() { }
        public ElementOperand(uint index) { Index = index; }
        public uint Index { get; set; }
        public override string ToString() { return "Element[" + Index.ToString(CultureInfo.InvariantCulture) + "]"; }
    }

    public partial class LiteralOperand : FilterOperand
    {
        public LiteralOperand() { }
        public LiteralOperand(object value) { Value = new Variant(value); }
        public Variant Value { get; set; }
        public override string ToString() { return Value.ToString(); }
    }

    public partial class AttributeOperand : FilterOperand
    {
        public NodeId NodeId { get; set; }
        public string Alias { get; set; }
        public RelativePath BrowsePath { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
    }

    public partial class SimpleAttributeOperand : FilterOperand
    {
        public SimpleAttributeOperand() { BrowsePath = new QualifiedNameCollection(); AttributeId = Attributes.Value; }
        public NodeId TypeDefinitionId { get; set; }
        public QualifiedNameCollection BrowsePath { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }

        public override object Clone()
        {
            SimpleAttributeOperand copy = (SimpleAttributeOperand)MemberwiseClone();
            copy.BrowsePath = new QualifiedNameCollection(BrowsePath ?? new QualifiedNameCollection());
            return copy;
        }
    }

    public partial class ContentFilterElement
    {
        public ContentFilterElement() { FilterOperands = new ExtensionObjectCollection(); }
        public FilterOperator FilterOperator { get; set; }
        public ExtensionObjectCollection FilterOperands { get; set; }

        public object Clone()
        {
            ContentFilterElement copy = new ContentFilterElement() { FilterOperator = FilterOperator };
            foreach (ExtensionObject operand in FilterOperands)
            {
                FilterOperand body = operand != null ? operand.Body as FilterOperand : null;
                copy.FilterOperands.Add(body != null ? new ExtensionObject(body.Clone()) : operand);
            }
            return copy;
        }

        public override string ToString()
        {
            List<string> operands = new List<string>();
            foreach (ExtensionObject operand in FilterOperands) operands.Add(Convert.ToString(operand, CultureInfo.InvariantCulture));
            return FilterOperator + "(" + String.Join(", ", operands.ToArray()) + ")";
        }
    }

    public class ContentFilter
    {
        public ContentFilter() { Elements = new ContentFilterElementCollection(); }
        public ContentFilterElementCollection Elements { get; set; }
    }

    public class ContentFilterElementResult
    {
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection OperandStatusCodes { get; set; }
        public DiagnosticInfoCollection OperandDiagnosticInfos { get; set; }
    }

    public class ContentFilterResult
    {
        public ContentFilterElementResultCollection ElementResults { get; set; }
        public DiagnosticInfoCollection ElementDiagnosticInfos { get; set; }
    }

    /// <summary>The result of a monitoring filter; the base has no fields.</summary>
    public class MonitoringFilterResult : IEncodeable
    {
        public virtual ExpandedNodeId TypeId { get { return new ExpandedNodeId(731u); } }
        public virtual void Encode(IEncoder encoder) { }
        public virtual void Decode(IDecoder decoder) { }
    }

    public partial class EventFilterResult : MonitoringFilterResult
    {
        /// <summary>
        /// EventFilterResult overrides none of TypeId, Encode and Decode, so in this stub it
        /// reports the same type id as MonitoringFilterResult and encodes and decodes none of its
        /// three fields. In OPC UA, EventFilterResult is a data type of its own with its own id,
        /// and an encoder writes its select clause results, their diagnostics and the where clause
        /// result.
        /// </summary>
        public StatusCodeCollection SelectClauseResults { get; set; }
        public DiagnosticInfoCollection SelectClauseDiagnosticInfos { get; set; }
        public ContentFilterResult WhereClauseResult { get; set; }
    }

    public class MonitoringFilter { }

    public class DataChangeFilter : MonitoringFilter
    {
        public DataChangeTrigger Trigger { get; set; }
        public uint DeadbandType { get; set; }
        public double DeadbandValue { get; set; }
    }

    public class EventFilter : MonitoringFilter
    {
        public EventFilter() { SelectClauses = new SimpleAttributeOperandCollection(); WhereClause = new ContentFilter(); }
        public SimpleAttributeOperandCollection SelectClauses { get; set; }
        public ContentFilter WhereClause { get; set; }
    }
    #endregion

    #region Subscription services
    public class MonitoringParameters
    {
        public uint ClientHandle { get; set; }
        public double SamplingInterval { get; set; }
        public ExtensionObject Filter { get; set; }
        public uint QueueSize { get; set; }
        public bool DiscardOldest { get; set; }
    }

    public class MonitoredItemCreateRequest
    {
        public ReadValueId ItemToMonitor { get; set; }
        public MonitoringMode MonitoringMode { get; set; }
        public MonitoringParameters RequestedParameters { get; set; }
    }

    public class MonitoredItemCreateResult
    {
        public StatusCode StatusCode { get; set; }
        public uint MonitoredItemId { get; set; }
        public double RevisedSamplingInterval { get; set; }
        public uint RevisedQueueSize { get; set; }
        public ExtensionObject FilterResult { get; set; }
    }

    public class MonitoredItemModifyRequest
    {
        public uint MonitoredItemId { get; set; }
        public MonitoringParameters RequestedParameters { get; set; }
    }

    public class MonitoredItemModifyResult
    {
        public StatusCode StatusCode { get; set; }
        public double RevisedSamplingInterval { get; set; }
        public uint RevisedQueueSize { get; set; }
        public ExtensionObject FilterResult { get; set; }
    }

    public class NotificationMessage
    {
        public uint SequenceNumber { get; set; }
        public DateTime PublishTime { get; set; }
        public ExtensionObjectCollection NotificationData { get; set; }
    }

    public class NotificationData { }

    public class MonitoredItemNotification
    {
        public uint ClientHandle { get; set; }
        public DataValue Value { get; set; }
    }

    public class DataChangeNotification : NotificationData
    {
        public MonitoredItemNotificationCollection MonitoredItems { get; set; }
        public DiagnosticInfoCollection DiagnosticInfos { get; set; }
    }

    public class EventFieldList
    {
        public uint ClientHandle { get; set; }
        public VariantCollection EventFields { get; set; }
    }

    public class EventNotificationList : NotificationData { public EventFieldListCollection Events { get; set; } }

    public class StatusChangeNotification : NotificationData
    {
        public StatusCode Status { get; set; }
        public DiagnosticInfo DiagnosticInfo { get; set; }
    }

    public class SubscriptionAcknowledgement
    {
        public uint SubscriptionId { get; set; }
        public uint SequenceNumber { get; set; }
    }

    public class TransferResult
    {
        public StatusCode StatusCode { get; set; }
        public UInt32Collection AvailableSequenceNumbers { get; set; }
    }
    #endregion

    #region Query services
    public class NodeTypeDescription
    {
        public ExpandedNodeId TypeDefinitionNode { get; set; }
        public bool IncludeSubTypes { get; set; }
        public QueryDataDescriptionCollection DataToReturn { get; set; }
    }

    public class QueryDataDescription
    {
        public RelativePath RelativePath { get; set; }
        public uint AttributeId { get; set; }
        public string IndexRange { get; set; }
    }

    public class QueryDataSet
    {
        public ExpandedNodeId NodeId { get; set; }
        public ExpandedNodeId TypeDefinitionNode { get; set; }
        public VariantCollection Values { get; set; }
    }

    public class ParsingResult
    {
        public StatusCode StatusCode { get; set; }
        public StatusCodeCollection DataStatusCodes { get; set; }
        public DiagnosticInfoCollection DataDiagnosticInfos { get; set; }
    }
    #endregion
}
