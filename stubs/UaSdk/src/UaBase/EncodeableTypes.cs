// Stand-in for the encodeable service structures of the OPC UA SDK base (NormeTra.UaBase): the filter operands,
// content filter elements and event filter results that NormeTra.UaClient saves and loads, encoded field by field as the OPC UA
// specification lays them out, with their binary encoding ids.
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    internal static class ArrayCodec
    {
        public static void Write<T>(IEncoder encoder, IList<T> values, Action<T> write)
        {
            if (values == null) { encoder.WriteInt32(null, -1); return; }
            encoder.WriteInt32(null, values.Count);
            foreach (T value in values) write(value);
        }

        public static List<T> Read<T>(IDecoder decoder, Func<T> read)
        {
            int length = decoder.ReadInt32(null);
            if (length < 0) return null;
            List<T> values = new List<T>(length);
            for (int ii = 0; ii < length; ii++) values.Add(read());
            return values;
        }
    }

    public partial class ElementOperand : IEncodeable
    {
        public ExpandedNodeId TypeId { get { return new ExpandedNodeId(594u); } }
        public void Encode(IEncoder encoder) { encoder.WriteUInt32("Index", Index); }
        public void Decode(IDecoder decoder) { Index = decoder.ReadUInt32("Index"); }
    }

    public partial class LiteralOperand : IEncodeable
    {
        public ExpandedNodeId TypeId { get { return new ExpandedNodeId(597u); } }
        public void Encode(IEncoder encoder) { encoder.WriteVariant("Value", Value); }
        public void Decode(IDecoder decoder) { Value = decoder.ReadVariant("Value"); }
    }

    public partial class AttributeOperand : IEncodeable
    {
        public ExpandedNodeId TypeId { get { return new ExpandedNodeId(600u); } }

        public void Encode(IEncoder encoder)
        {
            encoder.WriteNodeId("NodeId", NodeId);
            encoder.WriteString("Alias", Alias);
            ArrayCodec.Write(encoder, BrowsePath != null ? BrowsePath.Elements : null, e =>
            {
                encoder.WriteNodeId("ReferenceTypeId", e.ReferenceTypeId);
                encoder.WriteBoolean("IsInverse", e.IsInverse);
                encoder.WriteBoolean("IncludeSubtypes", e.IncludeSubtypes);
                encoder.WriteQualifiedName("TargetName", e.TargetName);
            });
            encoder.WriteUInt32("AttributeId", AttributeId);
            encoder.WriteString("IndexRange", IndexRange);
        }

        public void Decode(IDecoder decoder)
        {
            NodeId = decoder.ReadNodeId("NodeId");
            Alias = decoder.ReadString("Alias");
            List<RelativePathElement> elements = ArrayCodec.Read(decoder, () => new RelativePathElement()
            {
                ReferenceTypeId = decoder.ReadNodeId("ReferenceTypeId"),
                IsInverse = decoder.ReadBoolean("IsInverse"),
                IncludeSubtypes = decoder.ReadBoolean("IncludeSubtypes"),
                TargetName = decoder.ReadQualifiedName("TargetName")
            });
            BrowsePath = new RelativePath() { Elements = new RelativePathElementCollection(elements ?? new List<RelativePathElement>()) };
            AttributeId = decoder.ReadUInt32("AttributeId");
            IndexRange = decoder.ReadString("IndexRange");
        }
    }

    public partial class SimpleAttributeOperand : IEncodeable
    {
        public ExpandedNodeId TypeId { get { return new ExpandedNodeId(603u); } }

        public void Encode(IEncoder encoder)
        {
            encoder.WriteNodeId("TypeDefinitionId", TypeDefinitionId);
            ArrayCodec.Write(encoder, BrowsePath, name => encoder.WriteQualifiedName("QualifiedName", name));
            encoder.WriteUInt32("AttributeId", AttributeId);
            encoder.WriteString("IndexRange", IndexRange);
        }

        public void Decode(IDecoder decoder)
        {
            TypeDefinitionId = decoder.ReadNodeId("TypeDefinitionId");
            List<QualifiedName> path = ArrayCodec.Read(decoder, () => decoder.ReadQualifiedName("QualifiedName"));
            BrowsePath = new QualifiedNameCollection(path ?? new List<QualifiedName>());
            AttributeId = decoder.ReadUInt32("AttributeId");
            IndexRange = decoder.ReadString("IndexRange");
        }
    }

    public partial class ContentFilterElement : IEncodeable
    {
        public ExpandedNodeId TypeId { get { return new ExpandedNodeId(585u); } }

        public void Encode(IEncoder encoder)
        {
            encoder.WriteInt32("FilterOperator", (int)FilterOperator);
            ArrayCodec.Write(encoder, FilterOperands, operand => encoder.WriteExtensionObject("ExtensionObject", operand));
        }

        public void Decode(IDecoder decoder)
        {
            FilterOperator = (FilterOperator)decoder.ReadInt32("FilterOperator");
            List<ExtensionObject> operands = ArrayCodec.Read(decoder, () => decoder.ReadExtensionObject("ExtensionObject"));
            FilterOperands = new ExtensionObjectCollection(operands ?? new List<ExtensionObject>());
        }
    }

    public partial class EventFilterResult
    {
        public override ExpandedNodeId TypeId { get { return new ExpandedNodeId(736u); } }

        public override void Encode(IEncoder encoder)
        {
            ArrayCodec.Write(encoder, SelectClauseResults, code => encoder.WriteStatusCode("StatusCode", code));
            ArrayCodec.Write(encoder, SelectClauseDiagnosticInfos, info => encoder.WriteDiagnosticInfo("DiagnosticInfo", info));
            ContentFilterResult where = WhereClauseResult ?? new ContentFilterResult();
            ArrayCodec.Write(encoder, where.ElementResults, result =>
            {
                encoder.WriteStatusCode("StatusCode", result.StatusCode);
                ArrayCodec.Write(encoder, result.OperandStatusCodes, code => encoder.WriteStatusCode("StatusCode", code));
                ArrayCodec.Write(encoder, result.OperandDiagnosticInfos, info => encoder.WriteDiagnosticInfo("DiagnosticInfo", info));
            });
            ArrayCodec.Write(encoder, where.ElementDiagnosticInfos, info => encoder.WriteDiagnosticInfo("DiagnosticInfo", info));
        }

        public override void Decode(IDecoder decoder)
        {
            List<StatusCode> codes = ArrayCodec.Read(decoder, () => decoder.ReadStatusCode("StatusCode"));
            SelectClauseResults = codes != null ? new StatusCodeCollection(codes) : null;
            List<DiagnosticInfo> infos = ArrayCodec.Read(decoder, () => decoder.ReadDiagnosticInfo("DiagnosticInfo"));
            SelectClauseDiagnosticInfos = infos != null ? new DiagnosticInfoCollection(infos) : null;

            List<ContentFilterElementResult> results = ArrayCodec.Read(decoder, () =>
            {
                ContentFilterElementResult result = new ContentFilterElementResult() { StatusCode = decoder.ReadStatusCode("StatusCode") };
                List<StatusCode> operandCodes = ArrayCodec.Read(decoder, () => decoder.ReadStatusCode("StatusCode"));
                result.OperandStatusCodes = operandCodes != null ? new StatusCodeCollection(operandCodes) : null;
                List<DiagnosticInfo> operandInfos = ArrayCodec.Read(decoder, () => decoder.ReadDiagnosticInfo("DiagnosticInfo"));
                result.OperandDiagnosticInfos = operandInfos != null ? new DiagnosticInfoCollection(operandInfos) : null;
                return result;
            });
            List<DiagnosticInfo> elementInfos = ArrayCodec.Read(decoder, () => decoder.ReadDiagnosticInfo("DiagnosticInfo"));
            WhereClauseResult = new ContentFilterResult();
            if (results != null) { WhereClauseResult.ElementResults = new ContentFilterElementResultCollection(); WhereClauseResult.ElementResults.AddRange(results); }
            WhereClauseResult.ElementDiagnosticInfos = elementInfos != null ? new DiagnosticInfoCollection(elementInfos) : null;
        }
    }

    /// <summary>The select clauses of an event filter; a clause is found by the event type and browse path it selects.</summary>
    public class SelectClauseCollection : List<SimpleAttributeOperand>
    {
        /// <summary>The BaseEventType, whose fields a clause added by name selects.</summary>
        public static readonly NodeId BaseEventType = new NodeId(2041);

        public SelectClauseCollection() { NamespaceUris = new NamespaceTable(); }
        public SelectClauseCollection(StringTable namespaceUris) { NamespaceUris = namespaceUris ?? new NamespaceTable(); }

        public StringTable NamespaceUris { get; private set; }

        /// <summary>Adds a clause selecting the field with the browse name ("1:Name" names namespace 1) of the BaseEventType.</summary>
        public void Add(string browseName)
        {
            SimpleAttributeOperand clause = new SimpleAttributeOperand() { TypeDefinitionId = BaseEventType, AttributeId = Attributes.Value };
            clause.BrowsePath.Add(QualifiedName.Parse(browseName));
            Add(clause);
        }

        public int Find(ExpandedNodeId typeId, QualifiedName browseName)
        {
            return Find(typeId, new QualifiedName[] { browseName });
        }

        /// <summary>The index of the first clause with the browse path (and the type, when one is given); -1 if there is none.</summary>
        public int Find(ExpandedNodeId typeId, QualifiedName[] browsePath)
        {
            for (int ii = 0; ii < Count; ii++)
            {
                SimpleAttributeOperand clause = this[ii];
                if (!ExpandedNodeId.IsNull(typeId) && !typeId.Equals(clause.TypeDefinitionId)) continue;
                if (clause.BrowsePath == null || browsePath == null || clause.BrowsePath.Count != browsePath.Length) continue;
                bool match = true;
                for (int jj = 0; jj < browsePath.Length && match; jj++) match = clause.BrowsePath[jj] == browsePath[jj];
                if (match) return ii;
            }
            return -1;
        }
    }

    /// <summary>The where clause of an event filter with the namespace table its node ids refer to.</summary>
    public class WhereClauseCollection : List<ContentFilterElement>
    {
        private readonly StringTable m_namespaceUris;

        public WhereClauseCollection() { m_namespaceUris = new NamespaceTable(); }
        public WhereClauseCollection(StringTable namespaceUris) { m_namespaceUris = namespaceUris ?? new NamespaceTable(); }

        public StringCollection NamespaceUris { get { return new StringCollection(m_namespaceUris.ToArray()); } }
    }
}
