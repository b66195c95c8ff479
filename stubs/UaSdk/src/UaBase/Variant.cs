// Stand-in for the value types of the OPC UA SDK base (NormeTra.UaBase): BuiltInType, TypeInfo, Variant, DataValue,
// ExtensionObject, DiagnosticInfo. Written from the calls in NormeTra.UaBase/NormeTra.UaClient/JetControls; the type numbers are those of the OPC UA
// specification.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace NormeTra.UaBase
{
    /// <summary>The built-in data types of OPC UA.</summary>
    public enum BuiltInType
    {
        Null = 0,
        Boolean = 1,
        SByte = 2,
        Byte = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Float = 10,
        Double = 11,
        String = 12,
        DateTime = 13,
        Guid = 14,
        ByteString = 15,
        XmlElement = 16,
        NodeId = 17,
        ExpandedNodeId = 18,
        StatusCode = 19,
        QualifiedName = 20,
        LocalizedText = 21,
        ExtensionObject = 22,
        DataValue = 23,
        Variant = 24,
        DiagnosticInfo = 25,
        Number = 26,
        Integer = 27,
        UInteger = 28,
        Enumeration = 29
    }

    /// <summary>The built-in type and value rank of a value.</summary>
    public class TypeInfo
    {
        public TypeInfo(BuiltInType builtInType, int valueRank)
        {
            BuiltInType = builtInType;
            ValueRank = valueRank;
        }

        public BuiltInType BuiltInType { get; private set; }
        public int ValueRank { get; private set; }

        /// <summary>Scalar type infos.</summary>
        public static class Scalars
        {
            public static readonly TypeInfo NodeId = new TypeInfo(BuiltInType.NodeId, ValueRanks.Scalar);
        }

        /// <summary>Determines the type info of a .NET value.</summary>
        public static TypeInfo Construct(object value)
        {
            if (value == null) return new TypeInfo(BuiltInType.Null, ValueRanks.Scalar);
            if (value is byte[]) return new TypeInfo(BuiltInType.ByteString, ValueRanks.Scalar);
            Array array = value as Array;
            if (array != null)
            {
                return new TypeInfo(GetBuiltInType(value.GetType().GetElementType()), array.Rank == 1 ? ValueRanks.OneDimension : array.Rank);
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                return new TypeInfo(GetBuiltInType(value.GetType().GetGenericArguments()[0]), ValueRanks.OneDimension);
            }
            return new TypeInfo(GetBuiltInType(value.GetType()), ValueRanks.Scalar);
        }

        /// <summary>Maps a .NET type to the built-in type that holds it.</summary>
        public static BuiltInType GetBuiltInType(Type type)
        {
            if (type == null) return BuiltInType.Null;
            if (type.IsEnum) return BuiltInType.Enumeration;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return BuiltInType.Boolean;
                case TypeCode.SByte: return BuiltInType.SByte;
                case TypeCode.Byte: return BuiltInType.Byte;
                case TypeCode.Int16: return BuiltInType.Int16;
                case TypeCode.UInt16: return BuiltInType.UInt16;
                case TypeCode.Int32: return BuiltInType.Int32;
                case TypeCode.UInt32: return BuiltInType.UInt32;
                case TypeCode.Int64: return BuiltInType.Int64;
                case TypeCode.UInt64: return BuiltInType.UInt64;
                case TypeCode.Single: return BuiltInType.Float;
                case TypeCode.Double: return BuiltInType.Double;
                case TypeCode.String: return BuiltInType.String;
                case TypeCode.DateTime: return BuiltInType.DateTime;
            }
            if (type == typeof(Guid)) return BuiltInType.Guid;
            if (type == typeof(byte[])) return BuiltInType.ByteString;
            if (typeof(XmlElement).IsAssignableFrom(type)) return BuiltInType.XmlElement;
            if (typeof(NodeId).IsAssignableFrom(type)) return BuiltInType.NodeId;
            if (typeof(ExpandedNodeId).IsAssignableFrom(type)) return BuiltInType.ExpandedNodeId;
            if (type == typeof(StatusCode)) return BuiltInType.StatusCode;
            if (typeof(QualifiedName).IsAssignableFrom(type)) return BuiltInType.QualifiedName;
            if (typeof(LocalizedText).IsAssignableFrom(type)) return BuiltInType.LocalizedText;
            if (typeof(DataValue).IsAssignableFrom(type)) return BuiltInType.DataValue;
            if (type == typeof(Variant)) return BuiltInType.Variant;
            if (typeof(DiagnosticInfo).IsAssignableFrom(type)) return BuiltInType.DiagnosticInfo;
            return BuiltInType.ExtensionObject;
        }
    }

    /// <summary>Value ranks.</summary>
    public static class ValueRanks
    {
        public const int Scalar = -1;
        public const int OneDimension = 1;
    }

    /// <summary>A value of any built-in type, scalar, array or matrix.</summary>
    public struct Variant
    {
        private object m_value;
        private TypeInfo m_typeInfo;

        public Variant(object value)
        {
            m_value = value is Variant ? ((Variant)value).Value : value;
            m_typeInfo = TypeInfo.Construct(m_value);
        }

        public Variant(object value, TypeInfo typeInfo)
        {
            m_value = value;
            m_typeInfo = typeInfo ?? TypeInfo.Construct(value);
        }

        public static readonly Variant Null = new Variant();

        public object Value { get { return m_value; } }
        public TypeInfo TypeInfo { get { return m_typeInfo ?? TypeInfo.Construct(m_value); } }
        public BuiltInType DataType { get { return TypeInfo.BuiltInType; } }
        public bool IsArray { get { return TypeInfo.ValueRank == ValueRanks.OneDimension; } }
        public bool IsMatrix { get { return TypeInfo.ValueRank > ValueRanks.OneDimension; } }

        /// <summary>The length of each dimension; empty for a scalar.</summary>
        public int[] Dimensions
        {
            get
            {
                Array array = m_value as Array;
                if (array != null && !(m_value is byte[]))
                {
                    int[] dimensions = new int[array.Rank];
                    for (int ii = 0; ii < array.Rank; ii++) dimensions[ii] = array.GetLength(ii);
                    return dimensions;
                }
                ICollection list = m_value as ICollection;
                if (list != null && IsArray) return new int[] { list.Count };
                return new int[0];
            }
        }

        /// <summary>Returns the value as T (see DataValue.GetValue); the default when it is of another type.</summary>
        public T GetValue<T>(T defaultValue)
        {
            object converted;
            return DataValue.TryConvert(m_value, typeof(T), out converted) ? (T)converted : defaultValue;
        }

        /// <summary>The value as a local NodeId; null if it is not a NodeId or a local ExpandedNodeId.</summary>
        public NodeId ToNodeId()
        {
            ExpandedNodeId expanded = m_value as ExpandedNodeId;
            if (expanded != null) return expanded.IsAbsolute || expanded.ServerIndex != 0 ? null : (NodeId)expanded;
            return m_value as NodeId;
        }

        public override string ToString() { return Format(m_value); }

        internal static string Format(object value)
        {
            if (value == null) return String.Empty;
            if (value is byte[]) return new ByteString((byte[])value).ToString();
            XmlElement element = value as XmlElement;
            if (element != null) return element.OuterXml;
            if (value is string) return (string)value;
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                StringBuilder buffer = new StringBuilder("{");
                foreach (object item in list)
                {
                    if (buffer.Length > 1) buffer.Append('|');
                    buffer.Append(Format(item));
                }
                return buffer.Append('}').ToString();
            }
            IFormattable formattable = value as IFormattable;
            if (formattable != null) return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }

        public override bool Equals(object obj)
        {
            object other = obj is Variant ? ((Variant)obj).m_value : obj;
            if (m_value == null || other == null) return m_value == other;
            if (m_value is ICollection || other is ICollection) return Format(m_value) == Format(other);
            return m_value.Equals(other);
        }

        public override int GetHashCode() { return m_value == null ? 0 : m_value.GetHashCode(); }
    }

    /// <summary>A value with its status and timestamps.</summary>
    public class DataValue
    {
        public DataValue() { }
        public DataValue(Variant value) { WrappedValue = value; }
        public DataValue(Variant value, StatusCode statusCode) { WrappedValue = value; StatusCode = statusCode; }

        public Variant WrappedValue { get; set; }
        public object Value { get { return WrappedValue.Value; } set { WrappedValue = new Variant(value); } }
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public ushort SourcePicoseconds { get; set; }
        public DateTime ServerTimestamp { get; set; }
        public ushort ServerPicoseconds { get; set; }

        /// <summary>Returns the value as T: the value itself, the body of an extension object, an array converted element by element or a converted number; the default when the value is of another type.</summary>
        public T GetValue<T>(T defaultValue)
        {
            object converted;
            return TryConvert(Value, typeof(T), out converted) ? (T)converted : defaultValue;
        }

        internal static bool TryConvert(object value, Type target, out object result)
        {
            result = null;
            if (value == null) return false;
            if (target.IsInstanceOfType(value)) { result = value; return true; }

            ExtensionObject extension = value as ExtensionObject;
            if (extension != null) return TryConvert(extension.Body, target, out result);

            if (target.IsArray && value is IList && !(value is byte[]))
            {
                IList list = (IList)value;
                Type elementType = target.GetElementType();
                Array array = Array.CreateInstance(elementType, list.Count);
                for (int ii = 0; ii < list.Count; ii++)
                {
                    object element;
                    if (list[ii] == null) continue;
                    if (!TryConvert(list[ii], elementType, out element)) return false;
                    array.SetValue(element, ii);
                }
                result = array;
                return true;
            }

            Type underlying = target.IsEnum ? Enum.GetUnderlyingType(target) : target;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying) && underlying != typeof(string))
            {
                try
                {
                    object number = Convert.ChangeType(value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture) : value, underlying, CultureInfo.InvariantCulture);
                    result = target.IsEnum ? Enum.ToObject(target, number) : number;
                    return true;
                }
                catch (Exception) { return false; }
            }
            return false;
        }

        public override string ToString() { return WrappedValue.ToString(); }
    }

    /// <summary>A structure value carried with the id of its type.</summary>
    public class ExtensionObject
    {
        public ExtensionObject() { TypeId = ExpandedNodeId.Null; }
        public ExtensionObject(object body) { Body = body; TypeId = ExpandedNodeId.Null; }
        public ExtensionObject(ExpandedNodeId typeId, object body) { TypeId = typeId; Body = body; }

        public ExpandedNodeId TypeId { get; set; }
        public object Body { get; set; }

        public static bool IsNull(ExtensionObject value) { return value == null || value.Body == null; }

        /// <summary>Returns the body as T, or null when there is none of that type.</summary>
        public static T GetObject<T>(ExtensionObject value) where T : class
        {
            return value != null ? value.Body as T : null;
        }

        public override string ToString() { return Body != null ? Body.ToString() : String.Empty; }
    }

    /// <summary>Diagnostics of a service or operation; the texts are indexes into the string table of the response.</summary>
    public class DiagnosticInfo
    {
        public DiagnosticInfo() { SymbolicId = -1; NamespaceUri = -1; Locale = -1; LocalizedText = -1; }

        public int SymbolicId { get; set; }
        public int NamespaceUri { get; set; }
        public int Locale { get; set; }
        public int LocalizedText { get; set; }
        public string AdditionalInfo { get; set; }
        public StatusCode InnerStatusCode { get; set; }
        public DiagnosticInfo InnerDiagnosticInfo { get; set; }

        /// <summary>The localized text, else the symbolic id, else the additional info.</summary>
        public string GetText(IList<string> stringTable)
        {
            if (stringTable != null)
            {
                if (LocalizedText >= 0 && LocalizedText < stringTable.Count) return stringTable[LocalizedText];
                if (SymbolicId >= 0 && SymbolicId < stringTable.Count) return stringTable[SymbolicId];
            }
            return AdditionalInfo;
        }
    }
}
