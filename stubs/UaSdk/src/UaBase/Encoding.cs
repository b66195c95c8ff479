// Stand-in for the encoding part of the OPC UA SDK base (NormeTra.UaBase): IEncoder, IDecoder, BinaryEncoder,
// BinaryDecoder (the OPC UA binary encoding of the specification), XmlDecoder, EncodeableFactory, MessageContext.
// Written from the calls in NormeTra.UaClient (saving and loading subscriptions, monitored items and event filters; decoding
// structures with a generic data type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace NormeTra.UaBase
{
    /// <summary>Writes values; the field names are used by text encodings only.</summary>
    public interface IEncoder
    {
        void PushNamespace(string namespaceUri);
        void PopNamespace();
        void WriteBoolean(string fieldName, bool value);
        void WriteByte(string fieldName, byte value);
        void WriteInt32(string fieldName, int value);
        void WriteUInt32(string fieldName, uint value);
        void WriteDouble(string fieldName, double value);
        void WriteString(string fieldName, string value);
        void WriteNodeId(string fieldName, NodeId value);
        void WriteStatusCode(string fieldName, StatusCode value);
        void WriteQualifiedName(string fieldName, QualifiedName value);
        void WriteVariant(string fieldName, Variant value);
        void WriteExtensionObject(string fieldName, ExtensionObject value);
        void WriteDiagnosticInfo(string fieldName, DiagnosticInfo value);
        void WriteStringArray(string fieldName, IList<string> values);
        void WriteEncodeable(string fieldName, IEncodeable value, Type systemType);
        void WriteEncodeableArray(string fieldName, IList<IEncodeable> values, Type systemType);
    }

    /// <summary>Reads values in the order they were written.</summary>
    public interface IDecoder
    {
        void PushNamespace(string namespaceUri);
        void PopNamespace();
        bool ReadBoolean(string fieldName);
        byte ReadByte(string fieldName);
        int ReadInt32(string fieldName);
        uint ReadUInt32(string fieldName);
        double ReadDouble(string fieldName);
        string ReadString(string fieldName);
        NodeId ReadNodeId(string fieldName);
        StatusCode ReadStatusCode(string fieldName);
        QualifiedName ReadQualifiedName(string fieldName);
        Variant ReadVariant(string fieldName);
        ExtensionObject ReadExtensionObject(string fieldName);
        DiagnosticInfo ReadDiagnosticInfo(string fieldName);
        StringCollection ReadStringArray(string fieldName);
        IEncodeable ReadEncodeable(string fieldName, Type systemType);
        Array ReadEncodeableArray(string fieldName, Type systemType);
    }

    /// <summary>Maps encoding ids to the types that decode them.</summary>
    public class EncodeableFactory
    {
        private readonly Dictionary<ExpandedNodeId, Type> m_types = new Dictionary<ExpandedNodeId, Type>();

        private static readonly EncodeableFactory s_globalFactory = CreateGlobalFactory();

        public static EncodeableFactory GlobalFactory { get { return s_globalFactory; } }

        private static EncodeableFactory CreateGlobalFactory()
        {
            EncodeableFactory factory = new EncodeableFactory();
            foreach (Type type in new Type[] { typeof(ElementOperand), typeof(LiteralOperand), typeof(AttributeOperand), typeof(SimpleAttributeOperand) })
            {
                factory.AddEncodeableType(type);
            }
            return factory;
        }

        public void AddEncodeableType(Type type)
        {
            IEncodeable instance = (IEncodeable)Activator.CreateInstance(type);
            lock (m_types) m_types[instance.TypeId] = type;
        }

        public Type GetSystemType(ExpandedNodeId typeId)
        {
            Type type;
            lock (m_types) return typeId != null && m_types.TryGetValue(typeId, out type) ? type : null;
        }
    }

    /// <summary>The tables used while encoding: namespace URIs, server URIs and the type factory.</summary>
    public class MessageContext
    {
        private static readonly MessageContext s_globalContext = new MessageContext(null);

        public MessageContext(EndpointConfiguration configuration)
        {
            NamespaceUris = new NamespaceTable();
            ServerUris = new StringTable();
            Factory = EncodeableFactory.GlobalFactory;
            MaxArrayLength = configuration != null ? configuration.MaxArrayLength : 0;
            MaxStringLength = configuration != null ? configuration.MaxStringLength : 0;
        }

        public static MessageContext GlobalContext { get { return s_globalContext; } }

        public NamespaceTable NamespaceUris { get; set; }
        public StringTable ServerUris { get; set; }
        public EncodeableFactory Factory { get; set; }
        public int MaxArrayLength { get; set; }
        public int MaxStringLength { get; set; }
    }

    /// <summary>Writes the OPC UA binary encoding.</summary>
    public class BinaryEncoder : IEncoder, IDisposable
    {
        private readonly BinaryWriter m_writer;
        private readonly MemoryStream m_buffer;

        public BinaryEncoder(MessageContext context) : this(new MemoryStream(), context) { }

        public BinaryEncoder(Stream stream, MessageContext context)
        {
            m_buffer = stream as MemoryStream;
            m_writer = new BinaryWriter(stream, new UTF8Encoding(false), true);
            Context = context ?? MessageContext.GlobalContext;
        }

        public MessageContext Context { get; private set; }

        /// <summary>The bytes written so far (for an encoder created without a stream).</summary>
        public byte[] CloseAndReturnBuffer()
        {
            m_writer.Flush();
            return m_buffer != null ? m_buffer.ToArray() : null;
        }

        public void PushNamespace(string namespaceUri) { }
        public void PopNamespace() { }
        public void WriteBoolean(string fieldName, bool value) { m_writer.Write(value); }
        public void WriteSByte(string fieldName, sbyte value) { m_writer.Write(value); }
        public void WriteByte(string fieldName, byte value) { m_writer.Write(value); }
        public void WriteInt16(string fieldName, short value) { m_writer.Write(value); }
        public void WriteUInt16(string fieldName, ushort value) { m_writer.Write(value); }
        public void WriteInt32(string fieldName, int value) { m_writer.Write(value); }
        public void WriteUInt32(string fieldName, uint value) { m_writer.Write(value); }
        public void WriteInt64(string fieldName, long value) { m_writer.Write(value); }
        public void WriteUInt64(string fieldName, ulong value) { m_writer.Write(value); }
        public void WriteFloat(string fieldName, float value) { m_writer.Write(value); }
        public void WriteDouble(string fieldName, double value) { m_writer.Write(value); }
        public void WriteStatusCode(string fieldName, StatusCode value) { m_writer.Write(value.Code); }
        public void WriteGuid(string fieldName, Guid value) { m_writer.Write(value.ToByteArray()); }

        public void WriteDateTime(string fieldName, DateTime value)
        {
            // Dates before 1601 become 0, as the OPC UA specification requires, but there is no
            // upper clamp. The specification encodes dates at or after the end of year 9999 as
            // Int64.MaxValue, while this stub writes the file time of the value itself. So
            // DateTime.MaxValue is not written as the reserved maximum.
            long ticks = value.Year < 1601 ? 0 : value.ToUniversalTime().ToFileTimeUtc();
            m_writer.Write(ticks);
        }

        public void WriteString(string fieldName, string value)
        {
            WriteByteString(fieldName, value != null ? Encoding.UTF8.GetBytes(value) : null);
        }

        public void WriteByteString(string fieldName, byte[] value)
        {
            if (value == null) { m_writer.Write(-1); return; }
            m_writer.Write(value.Length);
            m_writer.Write(value);
        }

        public void WriteNodeId(string fieldName, NodeId value) { WriteNodeId(value, 0); }

        private void WriteNodeId(NodeId value, byte flags)
        {
            if (value == null) value = NodeId.Null;
            ushort ns = value.NamespaceIndex;
            switch (value.IdType)
            {
                case IdType.Numeric:
                    uint id = Convert.ToUInt32(value.Identifier ?? 0u);
                    if (ns == 0 && id <= Byte.MaxValue) { m_writer.Write((byte)(0x00 | flags)); m_writer.Write((byte)id); }
                    else if (ns <= Byte.MaxValue && id <= UInt16.MaxValue) { m_writer.Write((byte)(0x01 | flags)); m_writer.Write((byte)ns); m_writer.Write((ushort)id); }
                    else { m_writer.Write((byte)(0x02 | flags)); m_writer.Write(ns); m_writer.Write(id); }
                    break;
                case IdType.String: m_writer.Write((byte)(0x03 | flags)); m_writer.Write(ns); WriteString(null, (string)value.Identifier); break;
                case IdType.Guid: m_writer.Write((byte)(0x04 | flags)); m_writer.Write(ns); WriteGuid(null, (Guid)value.Identifier); break;
                default: m_writer.Write((byte)(0x05 | flags)); m_writer.Write(ns); WriteByteString(null, (byte[])value.Identifier); break;
            }
        }

        public void WriteExpandedNodeId(string fieldName, ExpandedNodeId value)
        {
            if (value == null) value = ExpandedNodeId.Null;
            byte flags = 0;
            if (value.IsAbsolute) flags |= 0x80;
            if (value.ServerIndex != 0) flags |= 0x40;
            WriteNodeId(new NodeId(value.IdType, value.Identifier, value.IsAbsolute ? (ushort)0 : value.NamespaceIndex), flags);
            if (value.IsAbsolute) WriteString(null, value.NamespaceUri);
            if (value.ServerIndex != 0) m_writer.Write(value.ServerIndex);
        }

        public void WriteQualifiedName(string fieldName, QualifiedName value)
        {
            m_writer.Write(value != null ? value.NamespaceIndex : (ushort)0);
            WriteString(null, value != null ? value.Name : null);
        }

        public void WriteLocalizedText(string fieldName, LocalizedText value)
        {
            byte mask = 0;
            if (value != null && value.Locale != null) mask |= 0x01;
            if (value != null && value.Text != null) mask |= 0x02;
            m_writer.Write(mask);
            if ((mask & 0x01) != 0) WriteString(null, value.Locale);
            if ((mask & 0x02) != 0) WriteString(null, value.Text);
        }

        /// <summary>An extension object: the type id, then the body as bytes (encodeable or byte[]) or XML.</summary>
        public void WriteExtensionObject(string fieldName, ExtensionObject value)
        {
            object body = value != null ? value.Body : null;
            IEncodeable encodeable = body as IEncodeable;
            ExpandedNodeId typeId = encodeable != null ? encodeable.TypeId : (value != null ? value.TypeId : null);
            WriteExpandedNodeIdAsNodeId(typeId);

            if (body == null) { m_writer.Write((byte)0x00); return; }
            XmlElement xml = body as XmlElement;
            if (xml != null) { m_writer.Write((byte)0x02); WriteString(null, xml.OuterXml); return; }

            byte[] bytes = body as byte[];
            if (encodeable != null)
            {
                using (BinaryEncoder nested = new BinaryEncoder(Context))
                {
                    encodeable.Encode(nested);
                    bytes = nested.CloseAndReturnBuffer();
                }
            }
            if (bytes == null) throw new StatusException(StatusCodes.BadEncodingError, "Cannot encode an extension object body of type {0}.", body.GetType().Name);
            m_writer.Write((byte)0x01);
            WriteByteString(null, bytes);
        }

        private void WriteExpandedNodeIdAsNodeId(ExpandedNodeId typeId)
        {
            NodeId nodeId = typeId != null ? typeId.ToNodeId(Context.NamespaceUris) : null;
            WriteNodeId(null, nodeId ?? NodeId.Null);
        }

        /// <summary>A variant: the built-in type (with the array bit) then the value or the array.</summary>
        public void WriteVariant(string fieldName, Variant value)
        {
            object data = value.Value;
            if (data == null) { m_writer.Write((byte)0); return; }
            BuiltInType type = value.TypeInfo.BuiltInType;
            if (type == BuiltInType.Enumeration) type = BuiltInType.Int32;
            // Every IList except a byte[] (which is a ByteString scalar) is written as a
            // one-dimensional array. The specification writes a multi-dimensional array with its
            // dimensions and sets the 0x40 bit. This stub never sets that bit and flattens a
            // matrix, so a 2x3 array goes out as length 6 with no dimensions.
            IList list = data is byte[] ? null : data as IList;
            if (list == null)
            {
                m_writer.Write((byte)type);
                WriteScalar(type, data);
                return;
            }
            m_writer.Write((byte)((byte)type | 0x80));
            m_writer.Write(list.Count);
            foreach (object item in list) WriteScalar(type, item);
        }

        private void WriteScalar(BuiltInType type, object value)
        {
            switch (type)
            {
                case BuiltInType.Boolean: m_writer.Write((bool)value); break;
                case BuiltInType.SByte: m_writer.Write((sbyte)value); break;
                case BuiltInType.Byte: m_writer.Write((byte)value); break;
                case BuiltInType.Int16: m_writer.Write((short)value); break;
                case BuiltInType.UInt16: m_writer.Write((ushort)value); break;
                case BuiltInType.Int32: m_writer.Write(Convert.ToInt32(value)); break;
                case BuiltInType.UInt32: m_writer.Write((uint)value); break;
                case BuiltInType.Int64: m_writer.Write((long)value); break;
                case BuiltInType.UInt64: m_writer.Write((ulong)value); break;
                case BuiltInType.Float: m_writer.Write((float)value); break;
                case BuiltInType.Double: m_writer.Write((double)value); break;
                case BuiltInType.String: WriteString(null, (string)value); break;
                case BuiltInType.DateTime: WriteDateTime(null, (DateTime)value); break;
                case BuiltInType.Guid: WriteGuid(null, (Guid)value); break;
                case BuiltInType.ByteString: WriteByteString(null, (byte[])value); break;
                case BuiltInType.XmlElement: WriteString(null, ((XmlElement)value).OuterXml); break;
                case BuiltInType.NodeId: WriteNodeId(null, (NodeId)value); break;
                case BuiltInType.ExpandedNodeId: WriteExpandedNodeId(null, (ExpandedNodeId)value); break;
                case BuiltInType.StatusCode: m_writer.Write(((StatusCode)value).Code); break;
                case BuiltInType.QualifiedName: WriteQualifiedName(null, (QualifiedName)value); break;
                case BuiltInType.LocalizedText: WriteLocalizedText(null, (LocalizedText)value); break;
                case BuiltInType.ExtensionObject: WriteExtensionObject(null, value as ExtensionObject ?? new ExtensionObject(value)); break;
                case BuiltInType.Variant: WriteVariant(null, (Variant)value); break;
                default: throw new StatusException(StatusCodes.BadEncodingError, "Cannot encode values of type {0}.", type);
            }
        }

        /// <summary>A diagnostic info: a mask of the fields present, then the fields.</summary>
        public void WriteDiagnosticInfo(string fieldName, DiagnosticInfo value)
        {
            byte mask = 0;
            if (value != null)
            {
                if (value.SymbolicId >= 0) mask |= 0x01;
                if (value.NamespaceUri >= 0) mask |= 0x02;
                if (value.LocalizedText >= 0) mask |= 0x04;
                if (value.Locale >= 0) mask |= 0x08;
                if (value.AdditionalInfo != null) mask |= 0x10;
                if (value.InnerStatusCode.Code != 0) mask |= 0x20;
                if (value.InnerDiagnosticInfo != null) mask |= 0x40;
            }
            m_writer.Write(mask);
            if ((mask & 0x01) != 0) m_writer.Write(value.SymbolicId);
            if ((mask & 0x02) != 0) m_writer.Write(value.NamespaceUri);
            if ((mask & 0x08) != 0) m_writer.Write(value.Locale);
            if ((mask & 0x04) != 0) m_writer.Write(value.LocalizedText);
            if ((mask & 0x10) != 0) WriteString(null, value.AdditionalInfo);
            if ((mask & 0x20) != 0) m_writer.Write(value.InnerStatusCode.Code);
            if ((mask & 0x40) != 0) WriteDiagnosticInfo(null, value.InnerDiagnosticInfo);
        }

        public void WriteStringArray(string fieldName, IList<string> values)
        {
            if (values == null) { m_writer.Write(-1); return; }
            m_writer.Write(values.Count);
            foreach (string value in values) WriteString(null, value);
        }

        public void WriteEncodeable(string fieldName, IEncodeable value, Type systemType)
        {
            if (value == null) value = (IEncodeable)Activator.CreateInstance(systemType);
            value.Encode(this);
        }

        public void WriteEncodeableArray(string fieldName, IList<IEncodeable> values, Type systemType)
        {
            if (values == null) { m_writer.Write(-1); return; }
            m_writer.Write(values.Count);
            foreach (IEncodeable value in values) WriteEncodeable(null, value, systemType);
        }

        public void Dispose() { m_writer.Flush(); }
    }

    /// <summary>Reads the OPC UA binary encoding.</summary>
    public class BinaryDecoder : IDecoder, IDisposable
    {
        private readonly BinaryReader m_reader;

        public BinaryDecoder(byte[] buffer, MessageContext context) : this(new MemoryStream(buffer ?? new byte[0], false), context) { }

        public BinaryDecoder(Stream stream, MessageContext context)
        {
            m_reader = new BinaryReader(stream, new UTF8Encoding(false), true);
            Context = context ?? MessageContext.GlobalContext;
        }

        public MessageContext Context { get; private set; }

        public void PushNamespace(string namespaceUri) { }
        public void PopNamespace() { }
        public bool ReadBoolean(string fieldName) { return m_reader.ReadBoolean(); }
        public sbyte ReadSByte(string fieldName) { return m_reader.ReadSByte(); }
        public byte ReadByte(string fieldName) { return m_reader.ReadByte(); }
        public short ReadInt16(string fieldName) { return m_reader.ReadInt16(); }
        public ushort ReadUInt16(string fieldName) { return m_reader.ReadUInt16(); }
        public int ReadInt32(string fieldName) { return m_reader.ReadInt32(); }
        public uint ReadUInt32(string fieldName) { return m_reader.ReadUInt32(); }
        public long ReadInt64(string fieldName) { return m_reader.ReadInt64(); }
        public ulong ReadUInt64(string fieldName) { return m_reader.ReadUInt64(); }
        public float ReadFloat(string fieldName) { return m_reader.ReadSingle(); }
        public double ReadDouble(string fieldName) { return m_reader.ReadDouble(); }
        public StatusCode ReadStatusCode(string fieldName) { return new StatusCode(m_reader.ReadUInt32()); }
        public Guid ReadGuid(string fieldName) { return new Guid(m_reader.ReadBytes(16)); }

        public DateTime ReadDateTime(string fieldName)
        {
            long ticks = m_reader.ReadInt64();
            // Zero or negative ticks give DateTime.MinValue, as in the specification. Unlike the
            // specification, Int64.MaxValue is not mapped to DateTime.MaxValue here. It is passed
            // to DateTime.FromFileTimeUtc, which throws ArgumentOutOfRangeException for any value
            // past the latest representable date.
            return ticks <= 0 ? DateTime.MinValue : DateTime.FromFileTimeUtc(ticks);
        }

        public byte[] ReadByteString(string fieldName)
        {
            int length = m_reader.ReadInt32();
            if (length < 0) return null;
            if (Context.MaxStringLength > 0 && length > Context.MaxStringLength) throw new StatusException(StatusCodes.BadDecodingError, "String length {0} exceeds the limit.", length);
            return m_reader.ReadBytes(length);
        }

        public string ReadString(string fieldName)
        {
            byte[] bytes = ReadByteString(fieldName);
            return bytes != null ? Encoding.UTF8.GetString(bytes) : null;
        }

        public NodeId ReadNodeId(string fieldName)
        {
            byte flags;
            return ReadNodeId(out flags);
        }

        private NodeId ReadNodeId(out byte flags)
        {
            byte encoding = m_reader.ReadByte();
            flags = (byte)(encoding & 0xC0);
            switch (encoding & 0x3F)
            {
                case 0x00: return new NodeId(m_reader.ReadByte(), 0);
                case 0x01: { ushort ns = m_reader.ReadByte(); return new NodeId(m_reader.ReadUInt16(), ns); }
                case 0x02: { ushort ns = m_reader.ReadUInt16(); return new NodeId(m_reader.ReadUInt32(), ns); }
                case 0x03: { ushort ns = m_reader.ReadUInt16(); return new NodeId(ReadString(null), ns); }
                case 0x04: { ushort ns = m_reader.ReadUInt16(); return new NodeId(ReadGuid(null), ns); }
                case 0x05: { ushort ns = m_reader.ReadUInt16(); return new NodeId(ReadByteString(null), ns); }
            }
            throw new StatusException(StatusCodes.BadDecodingError, "Invalid NodeId encoding byte 0x{0:X2}.", encoding);
        }

        public ExpandedNodeId ReadExpandedNodeId(string fieldName)
        {
            byte flags;
            NodeId nodeId = ReadNodeId(out flags);
            string uri = (flags & 0x80) != 0 ? ReadString(null) : null;
            uint server = (flags & 0x40) != 0 ? m_reader.ReadUInt32() : 0;
            return new ExpandedNodeId(nodeId, uri, server);
        }

        public QualifiedName ReadQualifiedName(string fieldName)
        {
            ushort ns = m_reader.ReadUInt16();
            return new QualifiedName(ReadString(null), ns);
        }

        public LocalizedText ReadLocalizedText(string fieldName)
        {
            byte mask = m_reader.ReadByte();
            LocalizedText text = new LocalizedText();
            if ((mask & 0x01) != 0) text.Locale = ReadString(null);
            if ((mask & 0x02) != 0) text.Text = ReadString(null);
            return text;
        }

        /// <summary>An extension object; a body whose type the factory knows is decoded, other bodies stay bytes.</summary>
        public ExtensionObject ReadExtensionObject(string fieldName)
        {
            NodeId typeId = ReadNodeId(null);
            byte encoding = m_reader.ReadByte();
            ExtensionObject value = new ExtensionObject(new ExpandedNodeId(typeId), null);
            if (encoding == 0x02)
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(ReadString(null));
                value.Body = document.DocumentElement;
            }
            else if (encoding == 0x01)
            {
                byte[] bytes = ReadByteString(null);
                Type type = Context.Factory != null ? Context.Factory.GetSystemType(new ExpandedNodeId(typeId)) : null;
                if (type != null)
                {
                    IEncodeable body = (IEncodeable)Activator.CreateInstance(type);
                    using (BinaryDecoder nested = new BinaryDecoder(bytes, Context)) body.Decode(nested);
                    value.Body = body;
                }
                else
                {
                    value.Body = bytes;
                }
            }
            return value;
        }

        public Variant ReadVariant(string fieldName)
        {
            byte encoding = m_reader.ReadByte();
            BuiltInType type = (BuiltInType)(encoding & 0x3F);
            if (type == BuiltInType.Null) return Variant.Null;
            if ((encoding & 0x80) == 0) return new Variant(ReadScalar(type));

            int length = m_reader.ReadInt32();
            Type elementType = GetSystemType(type);
            // A negative length gives an empty array here, whereas the specification reads -1 as a
            // null array, so a null array and an empty one decode the same.
            Array array = Array.CreateInstance(elementType, Math.Max(length, 0));
            for (int ii = 0; ii < length; ii++) array.SetValue(ReadScalar(type), ii);
            // The dimensions that follow when the 0x40 bit is set are read only to keep the stream
            // position right, and then dropped. The specification decodes them into a
            // multi-dimensional value, but this stub always returns the flat array.
            if ((encoding & 0x40) != 0)
            {
                int count = m_reader.ReadInt32();
                for (int ii = 0; ii < count; ii++) m_reader.ReadInt32();
            }
            return new Variant(array);
        }

        private static Type GetSystemType(BuiltInType type)
        {
            switch (type)
            {
                case BuiltInType.Boolean: return typeof(bool);
                case BuiltInType.SByte: return typeof(sbyte);
                case BuiltInType.Byte: return typeof(byte);
                case BuiltInType.Int16: return typeof(short);
                case BuiltInType.UInt16: return typeof(ushort);
                case BuiltInType.Int32: return typeof(int);
                case BuiltInType.UInt32: return typeof(uint);
                case BuiltInType.Int64: return typeof(long);
                case BuiltInType.UInt64: return typeof(ulong);
                case BuiltInType.Float: return typeof(float);
                case BuiltInType.Double: return typeof(double);
                case BuiltInType.String: return typeof(string);
                case BuiltInType.DateTime: return typeof(DateTime);
                case BuiltInType.Guid: return typeof(Guid);
                case BuiltInType.ByteString: return typeof(byte[]);
                case BuiltInType.XmlElement: return typeof(XmlElement);
                case BuiltInType.NodeId: return typeof(NodeId);
                case BuiltInType.ExpandedNodeId: return typeof(ExpandedNodeId);
                case BuiltInType.StatusCode: return typeof(StatusCode);
                case BuiltInType.QualifiedName: return typeof(QualifiedName);
                case BuiltInType.LocalizedText: return typeof(LocalizedText);
                case BuiltInType.ExtensionObject: return typeof(ExtensionObject);
                case BuiltInType.Variant: return typeof(Variant);
            }
            throw new StatusException(StatusCodes.BadDecodingError, "Cannot decode values of type {0}.", type);
        }

        private object ReadScalar(BuiltInType type)
        {
            switch (type)
            {
                case BuiltInType.Boolean: return m_reader.ReadBoolean();
                case BuiltInType.SByte: return m_reader.ReadSByte();
                case BuiltInType.Byte: return m_reader.ReadByte();
                case BuiltInType.Int16: return m_reader.ReadInt16();
                case BuiltInType.UInt16: return m_reader.ReadUInt16();
                case BuiltInType.Int32: return m_reader.ReadInt32();
                case BuiltInType.UInt32: return m_reader.ReadUInt32();
                case BuiltInType.Int64: return m_reader.ReadInt64();
                case BuiltInType.UInt64: return m_reader.ReadUInt64();
                case BuiltInType.Float: return m_reader.ReadSingle();
                case BuiltInType.Double: return m_reader.ReadDouble();
                case BuiltInType.String: return ReadString(null);
                case BuiltInType.DateTime: return ReadDateTime(null);
                case BuiltInType.Guid: return ReadGuid(null);
                case BuiltInType.ByteString: return ReadByteString(null);
                case BuiltInType.XmlElement: { XmlDocument document = new XmlDocument(); document.LoadXml(ReadString(null)); return document.DocumentElement; }
                case BuiltInType.NodeId: return ReadNodeId(null);
                case BuiltInType.ExpandedNodeId: return ReadExpandedNodeId(null);
                case BuiltInType.StatusCode: return ReadStatusCode(null);
                case BuiltInType.QualifiedName: return ReadQualifiedName(null);
                case BuiltInType.LocalizedText: return ReadLocalizedText(null);
                case BuiltInType.ExtensionObject: return ReadExtensionObject(null);
                case BuiltInType.Variant: return ReadVariant(null);
            }
            throw new StatusException(StatusCodes.BadDecodingError, "Cannot decode values of type {0}.", type);
        }

        public DiagnosticInfo ReadDiagnosticInfo(string fieldName)
        {
            byte mask = m_reader.ReadByte();
            if (mask == 0) return null;
            DiagnosticInfo value = new DiagnosticInfo();
            if ((mask & 0x01) != 0) value.SymbolicId = m_reader.ReadInt32();
            if ((mask & 0x02) != 0) value.NamespaceUri = m_reader.ReadInt32();
            if ((mask & 0x08) != 0) value.Locale = m_reader.ReadInt32();
            if ((mask & 0x04) != 0) value.LocalizedText = m_reader.ReadInt32();
            if ((mask & 0x10) != 0) value.AdditionalInfo = ReadString(null);
            if ((mask & 0x20) != 0) value.InnerStatusCode = new StatusCode(m_reader.ReadUInt32());
            if ((mask & 0x40) != 0) value.InnerDiagnosticInfo = ReadDiagnosticInfo(null);
            return value;
        }

        public StringCollection ReadStringArray(string fieldName)
        {
            int length = m_reader.ReadInt32();
            if (length < 0) return null;
            StringCollection values = new StringCollection(length);
            for (int ii = 0; ii < length; ii++) values.Add(ReadString(null));
            return values;
        }

        public IEncodeable ReadEncodeable(string fieldName, Type systemType)
        {
            IEncodeable value = (IEncodeable)Activator.CreateInstance(systemType);
            value.Decode(this);
            return value;
        }

        public Array ReadEncodeableArray(string fieldName, Type systemType)
        {
            int length = m_reader.ReadInt32();
            // As in ReadVariant, a negative length gives an empty array, where the specification
            // decodes -1 as a null array.
            Array values = Array.CreateInstance(systemType, Math.Max(length, 0));
            for (int ii = 0; ii < length; ii++) values.SetValue(ReadEncodeable(null, systemType), ii);
            return values;
        }

        /// <summary>Reads a structure whose layout the generic data type describes: its fields in order.</summary>
        public IEncodeable ReadGenericEncodeable(string fieldName, GenericStructureDataType dataType)
        {
            GenericEncodeableObject value = new GenericEncodeableObject(dataType);
            if (dataType.TypeClass == GenericDataTypeClass.Enumerated)
            {
                value.Values.Add(m_reader.ReadInt32());
                return value;
            }

            uint switchValue = 0;
            for (int ii = 0; ii < dataType.Fields.Count; ii++)
            {
                GenericField field = dataType.Fields[ii];
                if (dataType.TypeClass == GenericDataTypeClass.Union)
                {
                    if (ii == 0) { switchValue = m_reader.ReadUInt32(); value.Values.Add(switchValue); continue; }
                    if (switchValue != ii) { value.Values.Add(null); continue; }
                }
                if (field.IsArray)
                {
                    int length = m_reader.ReadInt32();
                    Array array = Array.CreateInstance(GetSystemType(field.BuiltInType), Math.Max(length, 0));
                    for (int jj = 0; jj < length; jj++) array.SetValue(ReadScalar(field.BuiltInType), jj);
                    value.Values.Add(length < 0 ? null : array);
                }
                else
                {
                    value.Values.Add(ReadScalar(field.BuiltInType));
                }
            }
            return value;
        }

        public void Dispose() { }
    }

    /// <summary>Reads the OPC UA XML encoding of a structure.</summary>
    public class XmlDecoder : IDisposable
    {
        private readonly XmlElement m_element;

        public XmlDecoder(XmlElement element, MessageContext context)
        {
            m_element = element;
            Context = context ?? MessageContext.GlobalContext;
        }

        public MessageContext Context { get; private set; }

        /// <summary>Reads the child elements named after the fields of the generic data type, as text converted to the field type.</summary>
        public IEncodeable ReadGenericEncodeable(string fieldName, GenericStructureDataType dataType)
        {
            GenericEncodeableObject value = new GenericEncodeableObject(dataType);
            if (dataType.TypeClass == GenericDataTypeClass.Enumerated)
            {
                string text = m_element.InnerText;
                int index = text.LastIndexOf('_');
                value.Values.Add(Int32.Parse(index >= 0 ? text.Substring(index + 1) : text, System.Globalization.CultureInfo.InvariantCulture));
                return value;
            }

            foreach (GenericField field in dataType.Fields)
            {
                XmlElement child = null;
                foreach (XmlNode node in m_element.ChildNodes)
                {
                    if (node is XmlElement && node.LocalName == field.Name) { child = (XmlElement)node; break; }
                }
                if (child == null) { value.Values.Add(null); continue; }
                if (field.IsArray)
                {
                    List<object> items = new List<object>();
                    foreach (XmlNode node in child.ChildNodes) if (node is XmlElement) items.Add(GenericField.Parse(field.BuiltInType, node.InnerText));
                    value.Values.Add(items.ToArray());
                }
                else
                {
                    value.Values.Add(GenericField.Parse(field.BuiltInType, child.InnerText));
                }
            }
            return value;
        }

        public void Dispose() { }
    }
}
