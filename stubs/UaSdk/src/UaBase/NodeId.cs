// Stand-in for the node identifier types of the OPC UA SDK base (NormeTra.UaBase): IdType, NodeId, ExpandedNodeId,
// QualifiedName, LocalizedText, NamespaceTable, StringTable, ByteString. Written from the calls in NormeTra.UaBase/NormeTra.UaClient/JetControls/Solnolia.JVWorkspaceModel;
// the text forms ("ns=1;i=84", "nsu=uri;s=x", "1:Name") are those of the OPC UA specification.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace NormeTra.UaBase
{
    /// <summary>The kind of identifier held by a NodeId.</summary>
    public enum IdType
    {
        Numeric = 0,
        String = 1,
        Guid = 2,
        Opaque = 3
    }

    /// <summary>Identifies a node in a server address space: a namespace index and an identifier.</summary>
    [Serializable]
    public class NodeId
    {
        private ushort m_namespaceIndex;
        private IdType m_idType;
        private object m_identifier;

        public NodeId() { m_identifier = 0u; }
        public NodeId(uint value) : this(value, 0) { }
        public NodeId(uint value, ushort namespaceIndex) { m_idType = IdType.Numeric; m_identifier = value; m_namespaceIndex = namespaceIndex; }
        public NodeId(string value, ushort namespaceIndex) { m_idType = IdType.String; m_identifier = value; m_namespaceIndex = namespaceIndex; }
        public NodeId(Guid value, ushort namespaceIndex) { m_idType = IdType.Guid; m_identifier = value; m_namespaceIndex = namespaceIndex; }
        public NodeId(byte[] value, ushort namespaceIndex) { m_idType = IdType.Opaque; m_identifier = value; m_namespaceIndex = namespaceIndex; }

        public NodeId(IdType idType, object identifier, ushort namespaceIndex)
        {
            m_idType = idType;
            m_identifier = identifier;
            m_namespaceIndex = namespaceIndex;
        }

        public NodeId(NodeId nodeId)
        {
            if (nodeId != null)
            {
                m_idType = nodeId.m_idType;
                m_identifier = nodeId.m_identifier;
                m_namespaceIndex = nodeId.m_namespaceIndex;
            }
            else
            {
                m_identifier = 0u;
            }
        }

        /// <summary>The null NodeId (ns=0;i=0).</summary>
        public static NodeId Null { get { return new NodeId(); } }

        public ushort NamespaceIndex { get { return m_namespaceIndex; } }
        public IdType IdType { get { return m_idType; } }
        public object Identifier { get { return m_identifier; } }

        /// <summary>True for a NodeId in namespace 0 whose identifier is empty (0, "", the empty Guid or no bytes).</summary>
        public bool IsNullNodeId
        {
            get
            {
                if (m_namespaceIndex != 0) return false;
                switch (m_idType)
                {
                    case IdType.Numeric: return m_identifier == null || Convert.ToUInt32(m_identifier, CultureInfo.InvariantCulture) == 0;
                    case IdType.String: return String.IsNullOrEmpty(m_identifier as string);
                    case IdType.Guid: return m_identifier == null || (Guid)m_identifier == Guid.Empty;
                    default: return m_identifier == null || ((byte[])m_identifier).Length == 0;
                }
            }
        }

        public static bool IsNull(NodeId nodeId) { return (object)nodeId == null || nodeId.IsNullNodeId; }
        public static bool IsNull(ExpandedNodeId nodeId) { return ExpandedNodeId.IsNull(nodeId); }

        /// <summary>Converts a NodeId to an ExpandedNodeId that names its namespace by URI.</summary>
        public static ExpandedNodeId ToAbsoluteNodeId(NodeId nodeId, NamespaceTable namespaceUris)
        {
            if (nodeId == null) return null;
            if (namespaceUris == null) throw new ArgumentNullException("namespaceUris");
            string uri = namespaceUris.GetString(nodeId.NamespaceIndex);
            if (uri == null) throw new StatusException(StatusCodes.BadNodeIdInvalid, "NamespaceIndex {0} is not in the namespace table.", nodeId.NamespaceIndex);
            return new ExpandedNodeId(nodeId.IdType, nodeId.Identifier, uri);
        }

        /// <summary>Parses the text form "ns=1;i=84", "i=84", "s=Name", "g=Guid" or "b=Base64".</summary>
        public static NodeId Parse(string text)
        {
            if (String.IsNullOrEmpty(text)) return Null;
            ushort ns = 0;
            if (text.StartsWith("ns=", StringComparison.Ordinal))
            {
                int index = text.IndexOf(';');
                if (index < 0) throw new FormatException("Invalid NodeId: " + text);
                ns = UInt16.Parse(text.Substring(3, index - 3), CultureInfo.InvariantCulture);
                text = text.Substring(index + 1);
            }
            return ParseIdentifier(text, ns);
        }

        internal static NodeId ParseIdentifier(string text, ushort ns)
        {
            if (text.Length < 2 || text[1] != '=') throw new FormatException("Invalid NodeId identifier: " + text);
            string value = text.Substring(2);
            switch (text[0])
            {
                case 'i': return new NodeId(UInt32.Parse(value, CultureInfo.InvariantCulture), ns);
                case 's': return new NodeId(value, ns);
                case 'g': return new NodeId(new Guid(value), ns);
                case 'b': return new NodeId(Convert.FromBase64String(value), ns);
            }
            throw new FormatException("Invalid NodeId identifier: " + text);
        }

        internal static string FormatIdentifier(IdType idType, object identifier)
        {
            switch (idType)
            {
                case IdType.Numeric: return "i=" + Convert.ToString(identifier ?? 0u, CultureInfo.InvariantCulture);
                case IdType.String: return "s=" + identifier;
                case IdType.Guid: return "g=" + identifier;
                default: return "b=" + (identifier != null ? Convert.ToBase64String((byte[])identifier) : "");
            }
        }

        public override string ToString()
        {
            string id = FormatIdentifier(m_idType, m_identifier);
            return m_namespaceIndex != 0 ? "ns=" + m_namespaceIndex.ToString(CultureInfo.InvariantCulture) + ";" + id : id;
        }

        public static implicit operator NodeId(uint value) { return new NodeId(value); }

        public override bool Equals(object obj)
        {
            NodeId other = obj as NodeId;
            if (other == null)
            {
                ExpandedNodeId expanded = obj as ExpandedNodeId;
                if (expanded == null || expanded.IsAbsolute || expanded.ServerIndex != 0) return false;
                other = expanded.InnerNodeId;
            }
            if (IsNullNodeId && other.IsNullNodeId) return true;
            return m_namespaceIndex == other.m_namespaceIndex && m_idType == other.m_idType && IdentifierEquals(m_identifier, other.m_identifier);
        }

        internal static bool IdentifierEquals(object a, object b)
        {
            byte[] ba = a as byte[], bb = b as byte[];
            if (ba != null || bb != null)
            {
                if (ba == null || bb == null || ba.Length != bb.Length) return false;
                for (int ii = 0; ii < ba.Length; ii++) if (ba[ii] != bb[ii]) return false;
                return true;
            }
            if (a is uint || b is uint)
            {
                return a != null && b != null && Convert.ToUInt32(a, CultureInfo.InvariantCulture) == Convert.ToUInt32(b, CultureInfo.InvariantCulture);
            }
            return Object.Equals(a, b);
        }

        public override int GetHashCode()
        {
            if (IsNullNodeId) return 0;
            return ToString().GetHashCode();
        }

        public static bool operator ==(NodeId a, NodeId b)
        {
            if ((object)a == null) return (object)b == null || b.IsNullNodeId;
            if ((object)b == null) return a.IsNullNodeId;
            return a.Equals(b);
        }

        public static bool operator !=(NodeId a, NodeId b) { return !(a == b); }
    }

    /// <summary>A NodeId that may name its namespace by URI and the server that holds it.</summary>
    [Serializable]
    public class ExpandedNodeId
    {
        private NodeId m_nodeId;
        private string m_namespaceUri;
        private uint m_serverIndex;

        public ExpandedNodeId() { m_nodeId = new NodeId(); }
        public ExpandedNodeId(NodeId nodeId) { m_nodeId = nodeId ?? new NodeId(); }
        public ExpandedNodeId(uint value) { m_nodeId = new NodeId(value); }

        public ExpandedNodeId(IdType idType, object identifier, string namespaceUri)
        {
            m_nodeId = new NodeId(idType, identifier, 0);
            m_namespaceUri = namespaceUri;
        }

        public ExpandedNodeId(NodeId nodeId, string namespaceUri, uint serverIndex)
        {
            m_nodeId = nodeId ?? new NodeId();
            m_namespaceUri = namespaceUri;
            m_serverIndex = serverIndex;
        }

        public static ExpandedNodeId Null { get { return new ExpandedNodeId(); } }

        internal NodeId InnerNodeId { get { return m_nodeId; } }
        public ushort NamespaceIndex { get { return m_nodeId.NamespaceIndex; } }
        public string NamespaceUri { get { return m_namespaceUri; } }
        public uint ServerIndex { get { return m_serverIndex; } }
        public IdType IdType { get { return m_nodeId.IdType; } }
        public object Identifier { get { return m_nodeId.Identifier; } }

        /// <summary>True when the namespace is given by URI rather than by index.</summary>
        public bool IsAbsolute { get { return !String.IsNullOrEmpty(m_namespaceUri); } }

        public bool IsNullNodeId { get { return m_nodeId.IsNullNodeId && !IsAbsolute; } }

        public static bool IsNull(ExpandedNodeId nodeId) { return (object)nodeId == null || nodeId.IsNullNodeId; }

        /// <summary>Returns the local NodeId, mapping a namespace URI to its index in the table; null if the URI is not in the table or the node is on another server.</summary>
        public NodeId ToNodeId(NamespaceTable namespaceUris)
        {
            if (m_serverIndex != 0) return null;
            if (!IsAbsolute) return m_nodeId;
            if (namespaceUris == null) return null;
            int index = namespaceUris.GetIndex(m_namespaceUri);
            if (index < 0) return null;
            return new NodeId(m_nodeId.IdType, m_nodeId.Identifier, (ushort)index);
        }

        public static NodeId ToNodeId(ExpandedNodeId nodeId, NamespaceTable namespaceUris)
        {
            return (object)nodeId == null ? null : nodeId.ToNodeId(namespaceUris);
        }

        /// <summary>Parses "svr=1;nsu=uri;i=84", "nsu=uri;s=Name" or any NodeId text.</summary>
        public static ExpandedNodeId Parse(string text)
        {
            if (String.IsNullOrEmpty(text)) return Null;
            uint server = 0;
            if (text.StartsWith("svr=", StringComparison.Ordinal))
            {
                int index = text.IndexOf(';');
                server = UInt32.Parse(text.Substring(4, index - 4), CultureInfo.InvariantCulture);
                text = text.Substring(index + 1);
            }
            if (text.StartsWith("nsu=", StringComparison.Ordinal))
            {
                // the URI ends at the last ';' that is followed by an identifier prefix.
                int index = text.LastIndexOf(';');
                string uri = Uri.UnescapeDataString(text.Substring(4, index - 4));
                return new ExpandedNodeId(NodeId.ParseIdentifier(text.Substring(index + 1), 0), uri, server);
            }
            return new ExpandedNodeId(NodeId.Parse(text), null, server);
        }

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            if (m_serverIndex != 0) buffer.Append("svr=").Append(m_serverIndex.ToString(CultureInfo.InvariantCulture)).Append(';');
            if (IsAbsolute)
            {
                buffer.Append("nsu=").Append(Uri.EscapeDataString(m_namespaceUri)).Append(';');
                buffer.Append(NodeId.FormatIdentifier(m_nodeId.IdType, m_nodeId.Identifier));
            }
            else
            {
                buffer.Append(m_nodeId.ToString());
            }
            return buffer.ToString();
        }

        public static implicit operator ExpandedNodeId(NodeId nodeId) { return (object)nodeId == null ? null : new ExpandedNodeId(nodeId); }
        public static implicit operator ExpandedNodeId(uint value) { return new ExpandedNodeId(value); }

        public static explicit operator NodeId(ExpandedNodeId nodeId)
        {
            if ((object)nodeId == null) return null;
            if (nodeId.IsAbsolute || nodeId.m_serverIndex != 0) throw new InvalidCastException("An absolute ExpandedNodeId cannot be cast to a NodeId: " + nodeId);
            return nodeId.m_nodeId;
        }

        public override bool Equals(object obj)
        {
            ExpandedNodeId other = obj as ExpandedNodeId;
            if (other == null)
            {
                NodeId nodeId = obj as NodeId;
                return nodeId != null && !IsAbsolute && m_serverIndex == 0 && m_nodeId.Equals(nodeId);
            }
            if (IsNullNodeId && other.IsNullNodeId) return true;
            return m_serverIndex == other.m_serverIndex
                && String.Equals(m_namespaceUri ?? "", other.m_namespaceUri ?? "", StringComparison.Ordinal)
                && m_nodeId.Equals(other.m_nodeId);
        }

        public override int GetHashCode() { return IsNullNodeId ? 0 : ToString().GetHashCode(); }

        public static bool operator ==(ExpandedNodeId a, ExpandedNodeId b)
        {
            if ((object)a == null) return (object)b == null || b.IsNullNodeId;
            if ((object)b == null) return a.IsNullNodeId;
            return a.Equals(b);
        }

        public static bool operator !=(ExpandedNodeId a, ExpandedNodeId b) { return !(a == b); }
    }

    /// <summary>A name qualified by a namespace index; text form "1:Name" (index 0 is left out).</summary>
    [Serializable]
    public class QualifiedName
    {
        public QualifiedName() { Name = null; }
        public QualifiedName(string name) : this(name, 0) { }
        public QualifiedName(string name, ushort namespaceIndex) { Name = name; NamespaceIndex = namespaceIndex; }

        public string Name { get; private set; }
        public ushort NamespaceIndex { get; private set; }

        public static QualifiedName Null { get { return new QualifiedName(); } }

        public static bool IsNull(QualifiedName value) { return (object)value == null || (value.NamespaceIndex == 0 && String.IsNullOrEmpty(value.Name)); }

        public static QualifiedName Parse(string text)
        {
            if (String.IsNullOrEmpty(text)) return Null;
            int index = text.IndexOf(':');
            ushort ns;
            if (index > 0 && UInt16.TryParse(text.Substring(0, index), NumberStyles.None, CultureInfo.InvariantCulture, out ns))
            {
                return new QualifiedName(text.Substring(index + 1), ns);
            }
            return new QualifiedName(text);
        }

        public override string ToString()
        {
            return NamespaceIndex != 0 ? NamespaceIndex.ToString(CultureInfo.InvariantCulture) + ":" + Name : (Name ?? String.Empty);
        }

        public static implicit operator QualifiedName(string name) { return new QualifiedName(name); }

        public override bool Equals(object obj)
        {
            QualifiedName other = obj as QualifiedName;
            if (other == null) return false;
            return NamespaceIndex == other.NamespaceIndex && String.Equals(Name ?? "", other.Name ?? "", StringComparison.Ordinal);
        }

        public override int GetHashCode() { return ToString().GetHashCode(); }

        public static bool operator ==(QualifiedName a, QualifiedName b)
        {
            if ((object)a == null) return IsNull(b);
            if ((object)b == null) return IsNull(a);
            return a.Equals(b);
        }

        public static bool operator !=(QualifiedName a, QualifiedName b) { return !(a == b); }
    }

    /// <summary>A text with the locale it is written in.</summary>
    [Serializable]
    public class LocalizedText
    {
        public LocalizedText() { }
        public LocalizedText(string text) { Text = text; }
        public LocalizedText(string locale, string text) { Locale = locale; Text = text; }

        public string Locale { get; set; }
        public string Text { get; set; }

        public override string ToString() { return Text ?? String.Empty; }

        public static implicit operator LocalizedText(string text) { return new LocalizedText(text); }

        public override bool Equals(object obj)
        {
            LocalizedText other = obj as LocalizedText;
            return other != null && String.Equals(Locale ?? "", other.Locale ?? "") && String.Equals(Text ?? "", other.Text ?? "");
        }

        public override int GetHashCode() { return (Text ?? "").GetHashCode(); }
    }

    /// <summary>A table of strings addressed by index (server URIs, the string table of a response).</summary>
    [Serializable]
    public class StringTable
    {
        private readonly List<string> m_strings = new List<string>();

        public StringTable() { }

        public StringTable(IEnumerable<string> strings)
        {
            if (strings != null) m_strings.AddRange(strings);
        }

        public int Count { get { lock (m_strings) return m_strings.Count; } }

        public string this[int index] { get { return GetString((uint)index); } }

        public string GetString(uint index)
        {
            lock (m_strings) return index < m_strings.Count ? m_strings[(int)index] : null;
        }

        public int GetIndex(string value)
        {
            lock (m_strings) return m_strings.IndexOf(value);
        }

        public int IndexOf(string value) { return GetIndex(value); }

        /// <summary>Adds a string and returns its index; a string already in the table keeps its index.</summary>
        public int Add(string value)
        {
            lock (m_strings)
            {
                int index = m_strings.IndexOf(value);
                if (index >= 0) return index;
                m_strings.Add(value);
                return m_strings.Count - 1;
            }
        }

        public string[] ToArray() { lock (m_strings) return m_strings.ToArray(); }

        /// <summary>
        /// Returns for each index of the other table the index of the same string in this table; a string that is
        /// missing here is added when updateTable is set, otherwise it maps to UInt16.MaxValue.
        /// </summary>
        public ushort[] CreateMapping(StringTable source, bool updateTable)
        {
            if (source == null) return null;
            string[] strings = source.ToArray();
            ushort[] mapping = new ushort[strings.Length];
            for (int ii = 0; ii < strings.Length; ii++)
            {
                int index = GetIndex(strings[ii]);
                if (index < 0 && updateTable) index = Add(strings[ii]);
                mapping[ii] = index < 0 ? UInt16.MaxValue : (ushort)index;
            }
            return mapping;
        }

        public override bool Equals(object obj)
        {
            StringTable other = obj as StringTable;
            if (other == null) return false;
            string[] a = ToArray(), b = other.ToArray();
            if (a.Length != b.Length) return false;
            for (int ii = 0; ii < a.Length; ii++) if (!String.Equals(a[ii], b[ii], StringComparison.Ordinal)) return false;
            return true;
        }

        public override int GetHashCode() { return Count; }
    }

    /// <summary>The namespace URIs of a server; index 0 is always the OPC UA namespace.</summary>
    [Serializable]
    public class NamespaceTable : StringTable
    {
        public const string OpcUaNamespaceUri = "http://opcfoundation.org/UA/";

        public NamespaceTable() { Add(OpcUaNamespaceUri); }
        /// <summary>
        /// Unlike the parameterless constructor, this one takes the list as given and adds no OPC
        /// UA namespace URI, so index 0 holds whatever string comes first, while in OPC UA index 0
        /// always names that namespace.
        /// </summary>
        public NamespaceTable(IEnumerable<string> namespaceUris) : base(namespaceUris) { }
    }

    /// <summary>A byte string; the wrapper gives byte arrays a readable text form.</summary>
    public struct ByteString
    {
        private byte[] m_value;

        public ByteString(byte[] value) { m_value = value; }

        public byte[] Value { get { return m_value; } }

        public static bool IsNull(byte[] value) { return value == null || value.Length == 0; }

        public static implicit operator ByteString(byte[] value) { return new ByteString(value); }
        public static implicit operator byte[](ByteString value) { return value.m_value; }

        public override string ToString()
        {
            if (m_value == null) return "(null)";
            StringBuilder buffer = new StringBuilder(m_value.Length * 2);
            foreach (byte b in m_value) buffer.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return buffer.ToString();
        }
    }
}
