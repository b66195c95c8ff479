// Stand-in for the OPC Binary schema classes of the OPC UA SDK (NormeTra.OpcBinary): the XmlSerializer root of an
// OPC Binary type dictionary (OPC UA specification, Part 3 Annex C) with the types it defines. Written from the calls
// in NormeTra.UaClient DataTypeManager and in the BinarySchemaBuilder of this stand-in.
using System;
using System.Xml;
using System.Xml.Serialization;

namespace NormeTra.OpcBinary
{
    public static class Namespaces
    {
        public const string OpcBinarySchema = "http://opcfoundation.org/BinarySchema/";
    }

    [XmlRoot("TypeDictionary", Namespace = Namespaces.OpcBinarySchema)]
    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class TypeDictionary
    {
        [XmlAttribute] public string TargetNamespace { get; set; }
        [XmlAttribute] public string DefaultByteOrder { get; set; }

        [XmlElement("Import")] public ImportDirective[] Import { get; set; }

        [XmlElement("StructuredType", typeof(StructuredType))]
        [XmlElement("EnumeratedType", typeof(EnumeratedType))]
        [XmlElement("OpaqueType", typeof(OpaqueType))]
        public TypeDescription[] Items { get; set; }
    }

    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class ImportDirective
    {
        [XmlAttribute] public string Namespace { get; set; }
        [XmlAttribute] public string Location { get; set; }
    }

    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class TypeDescription
    {
        [XmlAttribute] public string Name { get; set; }
    }

    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class OpaqueType : TypeDescription
    {
        [XmlAttribute] public int LengthInBits { get; set; }
    }

    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class EnumeratedType : OpaqueType
    {
        [XmlElement("EnumeratedValue")] public EnumeratedValue[] EnumeratedValue { get; set; }
    }

    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class EnumeratedValue
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public int Value { get; set; }
    }

    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class StructuredType : TypeDescription
    {
        [XmlAttribute] public XmlQualifiedName BaseType { get; set; }
        [XmlElement("Field")] public FieldType[] Field { get; set; }
    }

    /// <summary>
    /// The OPC Binary schema also gives a field the attributes Length, IsLengthInBytes,
    /// SwitchValue, SwitchOperand and Terminator, and gives types and fields a Documentation
    /// element. These classes do not map any of them, and XmlSerializer skips unmapped attributes
    /// and elements when reading, so a dictionary read through these classes loses them.
    /// </summary>
    [XmlType(Namespace = Namespaces.OpcBinarySchema)]
    public class FieldType
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public XmlQualifiedName TypeName { get; set; }
        [XmlAttribute] public string LengthField { get; set; }
        [XmlAttribute] public string SwitchField { get; set; }
    }
}
