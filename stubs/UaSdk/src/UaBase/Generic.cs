// Stand-in for the generic data types of the OPC UA SDK base (NormeTra.UaBase): GenericDataTypeClass,
// GenericDataType, GenericStructureDataType, GenericEncodeableObject and the builders that make them from an OPC
// Binary type dictionary or an XML schema. Written from the calls in NormeTra.UaClient DataTypeManager: a structure is described
// by its fields of built-in types, in the order they are encoded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using NormeTra.OpcBinary;

namespace NormeTra.UaBase
{
    public enum GenericDataTypeClass
    {
        Simple,
        Structured,
        Union,
        Enumerated
    }

    /// <summary>A field of a generic structure: its name and built-in type, scalar or array.</summary>
    public class GenericField
    {
        public string Name { get; set; }
        public BuiltInType BuiltInType { get; set; }
        public bool IsArray { get; set; }

        /// <summary>Converts the XML text of a value to the field's type.</summary>
        internal static object Parse(BuiltInType type, string text)
        {
            switch (type)
            {
                case BuiltInType.Boolean: return XmlConvert.ToBoolean(text);
                case BuiltInType.SByte: return XmlConvert.ToSByte(text);
                case BuiltInType.Byte: return XmlConvert.ToByte(text);
                case BuiltInType.Int16: return XmlConvert.ToInt16(text);
                case BuiltInType.UInt16: return XmlConvert.ToUInt16(text);
                case BuiltInType.Int32: return XmlConvert.ToInt32(text);
                case BuiltInType.UInt32: return XmlConvert.ToUInt32(text);
                case BuiltInType.Int64: return XmlConvert.ToInt64(text);
                case BuiltInType.UInt64: return XmlConvert.ToUInt64(text);
                case BuiltInType.Float: return XmlConvert.ToSingle(text);
                case BuiltInType.Double: return XmlConvert.ToDouble(text);
                case BuiltInType.DateTime: return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc);
                case BuiltInType.Guid: return new Guid(text);
                case BuiltInType.ByteString: return Convert.FromBase64String(text);
                case BuiltInType.StatusCode: return new StatusCode(XmlConvert.ToUInt32(text));
                case BuiltInType.NodeId: return NodeId.Parse(text.Trim());
                case BuiltInType.ExpandedNodeId: return ExpandedNodeId.Parse(text.Trim());
                case BuiltInType.QualifiedName: return QualifiedName.Parse(text.Trim());
                case BuiltInType.LocalizedText: return new LocalizedText(text);
            }
            return text;
        }

        /// <summary>The built-in type named by a type name of an OPC Binary dictionary or an XML schema; null if it is not one.</summary>
        internal static BuiltInType? FromTypeName(string name)
        {
            switch (name)
            {
                case "boolean": return BuiltInType.Boolean;
                case "byte": return BuiltInType.SByte;
                case "unsignedByte": return BuiltInType.Byte;
                case "short": return BuiltInType.Int16;
                case "unsignedShort": return BuiltInType.UInt16;
                case "int": return BuiltInType.Int32;
                case "unsignedInt": return BuiltInType.UInt32;
                case "long": return BuiltInType.Int64;
                case "unsignedLong": return BuiltInType.UInt64;
                case "float": return BuiltInType.Float;
                case "double": return BuiltInType.Double;
                case "string": return BuiltInType.String;
                case "dateTime": return BuiltInType.DateTime;
                case "base64Binary": return BuiltInType.ByteString;
                case "CharArray": return BuiltInType.String;
            }
            BuiltInType type;
            if (Enum.TryParse(name, false, out type) && type != BuiltInType.Null && type <= BuiltInType.DiagnosticInfo) return type;
            return null;
        }
    }

    /// <summary>A data type known only from its description.</summary>
    public class GenericDataType
    {
        public GenericDataType(XmlQualifiedName name, GenericDataTypeClass typeClass)
        {
            Name = name;
            TypeClass = typeClass;
        }

        public XmlQualifiedName Name { get; private set; }
        public GenericDataTypeClass TypeClass { get; private set; }
    }

    /// <summary>A structure, union or enumeration known only from its description, with the ids of its type and encodings.</summary>
    public class GenericStructureDataType : GenericDataType
    {
        public GenericStructureDataType(XmlQualifiedName name, GenericDataTypeClass typeClass) : base(name, typeClass)
        {
            Fields = new List<GenericField>();
            EnumValues = new Dictionary<int, string>();
        }

        public ExpandedNodeId DataTypeId { get; set; }
        public ExpandedNodeId BinaryEncodingNodeId { get; set; }
        public ExpandedNodeId XmlEncodingNodeId { get; set; }
        public List<GenericField> Fields { get; private set; }
        public Dictionary<int, string> EnumValues { get; private set; }
    }

    /// <summary>A decoded value of a generic structure: one value per field (an enumeration holds its number).</summary>
    public class GenericEncodeableObject : IEncodeable
    {
        public GenericEncodeableObject(GenericStructureDataType typeDefinition)
        {
            TypeDefinition = typeDefinition;
            Values = new List<object>();
        }

        public GenericStructureDataType TypeDefinition { get; private set; }
        public List<object> Values { get; private set; }

        public ExpandedNodeId TypeId { get { return TypeDefinition.BinaryEncodingNodeId; } }

        /// <summary>The value of the named field.</summary>
        public object this[string fieldName]
        {
            get
            {
                int index = TypeDefinition.Fields.FindIndex(f => f.Name == fieldName);
                return index >= 0 && index < Values.Count ? Values[index] : null;
            }
        }

        public void Encode(IEncoder encoder)
        {
            throw new StatusException(StatusCodes.BadNotSupported, "Generic structures are only decoded.");
        }

        public void Decode(IDecoder decoder)
        {
            BinaryDecoder binary = decoder as BinaryDecoder;
            if (binary == null) throw new StatusException(StatusCodes.BadNotSupported, "Generic structures are decoded from the binary encoding only.");
            GenericEncodeableObject decoded = (GenericEncodeableObject)binary.ReadGenericEncodeable(null, TypeDefinition);
            Values.Clear();
            Values.AddRange(decoded.Values);
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            for (int ii = 0; ii < Values.Count && ii < TypeDefinition.Fields.Count; ii++) parts.Add(TypeDefinition.Fields[ii].Name + "=" + Variant.Format(Values[ii]));
            if (TypeDefinition.TypeClass == GenericDataTypeClass.Enumerated && Values.Count > 0) return Convert.ToString(Values[0], CultureInfo.InvariantCulture);
            return "{" + String.Join("; ", parts.ToArray()) + "}";
        }
    }

    /// <summary>Makes generic data types from an OPC Binary type dictionary.</summary>
    public class BinarySchemaBuilder
    {
        private readonly TypeDictionary m_dictionary;

        public BinarySchemaBuilder(TypeDictionary dictionary) { m_dictionary = dictionary; }

        /// <summary>The structure or enumeration with the name; null if the dictionary has none or a field is not of a built-in type.</summary>
        public GenericDataType NewTypeFromDictionary(XmlQualifiedName typeName)
        {
            if (m_dictionary == null || m_dictionary.Items == null || typeName == null) return null;
            if (!String.IsNullOrEmpty(typeName.Namespace) && typeName.Namespace != m_dictionary.TargetNamespace) return null;

            foreach (NormeTra.OpcBinary.TypeDescription item in m_dictionary.Items)
            {
                if (item == null || item.Name != typeName.Name) continue;

                EnumeratedType enumerated = item as EnumeratedType;
                if (enumerated != null)
                {
                    GenericStructureDataType type = new GenericStructureDataType(typeName, GenericDataTypeClass.Enumerated);
                    if (enumerated.EnumeratedValue != null) foreach (EnumeratedValue value in enumerated.EnumeratedValue) type.EnumValues[value.Value] = value.Name;
                    return type;
                }

                StructuredType structured = item as StructuredType;
                if (structured == null) return null;

                bool isUnion = false;
                List<string> lengthFields = new List<string>();
                if (structured.Field != null)
                {
                    foreach (FieldType field in structured.Field)
                    {
                        if (!String.IsNullOrEmpty(field.LengthField)) lengthFields.Add(field.LengthField);
                        if (!String.IsNullOrEmpty(field.SwitchField)) isUnion = true;
                    }
                }

                GenericStructureDataType result = new GenericStructureDataType(typeName, isUnion ? GenericDataTypeClass.Union : GenericDataTypeClass.Structured);
                if (structured.Field != null)
                {
                    foreach (FieldType field in structured.Field)
                    {
                        if (lengthFields.Contains(field.Name)) continue;
                        // A field type is looked up only among built-in type names. The OPC Binary
                        // schema also allows a field whose type is another structure or
                        // enumeration of the dictionary, and an opc:Bit field in the encoding mask
                        // of optional fields. In this stub either kind gives null for the whole
                        // structure.
                        BuiltInType? builtInType = field.TypeName != null ? GenericField.FromTypeName(field.TypeName.Name) : null;
                        if (builtInType == null) return null;
                        result.Fields.Add(new GenericField() { Name = field.Name, BuiltInType = builtInType.Value, IsArray = !String.IsNullOrEmpty(field.LengthField) });
                    }
                }
                return result;
            }
            return null;
        }
    }

    /// <summary>Makes generic data types from an XML schema of the OPC UA XML encoding.</summary>
    public class XmlSchemaBuilder
    {
        private readonly XmlSchema m_schema;

        public XmlSchemaBuilder(XmlSchema schema) { m_schema = schema; }

        /// <summary>The complex type (sequence of elements) or enumeration with the name; null if there is none or a field is not of a built-in type.</summary>
        public GenericDataType NewTypeFromDictionary(XmlQualifiedName typeName)
        {
            if (m_schema == null || typeName == null) return null;

            foreach (XmlSchemaObject item in m_schema.Items)
            {
                XmlSchemaSimpleType simple = item as XmlSchemaSimpleType;
                if (simple != null && simple.Name == typeName.Name)
                {
                    GenericStructureDataType type = new GenericStructureDataType(typeName, GenericDataTypeClass.Enumerated);
                    XmlSchemaSimpleTypeRestriction restriction = simple.Content as XmlSchemaSimpleTypeRestriction;
                    if (restriction != null)
                    {
                        foreach (XmlSchemaObject facet in restriction.Facets)
                        {
                            XmlSchemaEnumerationFacet value = facet as XmlSchemaEnumerationFacet;
                            if (value == null) continue;
                            int index = value.Value.LastIndexOf('_');
                            int number;
                            if (index >= 0 && Int32.TryParse(value.Value.Substring(index + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) type.EnumValues[number] = value.Value.Substring(0, index);
                        }
                    }
                    return type;
                }

                XmlSchemaComplexType complex = item as XmlSchemaComplexType;
                if (complex == null || complex.Name != typeName.Name) continue;

                GenericStructureDataType result = new GenericStructureDataType(typeName, complex.Particle is XmlSchemaChoice ? GenericDataTypeClass.Union : GenericDataTypeClass.Structured);
                XmlSchemaGroupBase group = complex.Particle as XmlSchemaGroupBase;
                if (group != null)
                {
                    foreach (XmlSchemaObject particle in group.Items)
                    {
                        XmlSchemaElement element = particle as XmlSchemaElement;
                        if (element == null) return null;
                        string name = element.SchemaTypeName.Name;
                        bool isArray = name.StartsWith("ListOf", StringComparison.Ordinal);
                        BuiltInType? builtInType = GenericField.FromTypeName(isArray ? name.Substring(6) : name);
                        if (builtInType == null) return null;
                        result.Fields.Add(new GenericField() { Name = element.Name, BuiltInType = builtInType.Value, IsArray = isArray });
                    }
                }
                return result;
            }
            return null;
        }
    }
}
