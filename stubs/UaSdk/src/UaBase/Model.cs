// Stand-in for the model mapping of the OPC UA SDK base (NormeTra.UaBase): ITypeTable, IMapperContext, AbsoluteName,
// UaInstanceDeclarationAttribute, ModelMapping, ModelHandle, ModelMapper. Written from the calls in NormeTra.UaClient ModelManager,
// CacheManager and Session: the public properties of a .NET object that carry UaInstanceDeclarationAttribute are
// mapped to the nodes found by their browse names below a root node.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace NormeTra.UaBase
{
    /// <summary>The type hierarchy of a server.</summary>
    public interface ITypeTable
    {
        bool IsKnown(ExpandedNodeId typeId);
        bool IsKnown(NodeId typeId);
        NodeId FindSuperType(ExpandedNodeId typeId);
        NodeId FindSuperType(NodeId typeId);
        bool IsTypeOf(ExpandedNodeId subTypeId, ExpandedNodeId superTypeId);
        bool IsTypeOf(NodeId subTypeId, NodeId superTypeId);
        QualifiedName FindReferenceTypeName(NodeId referenceTypeId);
        NodeId FindReferenceType(QualifiedName referenceTypeName);
        NodeId FindDataTypeId(ExpandedNodeId encodingId);
        NodeId FindDataTypeId(NodeId encodingId);
    }

    /// <summary>What the model mapper needs from a session: its namespace table.</summary>
    public interface IMapperContext
    {
        NamespaceTable NamespaceUris { get; }
    }

    /// <summary>Browse paths as text: names separated by '/', each "ns:Name" or "Name" (a '/' in a name is written "&amp;/").</summary>
    public static class AbsoluteName
    {
        public static string ToString(IEnumerable<QualifiedName> browsePath)
        {
            StringBuilder buffer = new StringBuilder();
            if (browsePath != null)
            {
                foreach (QualifiedName name in browsePath)
                {
                    buffer.Append('/');
                    if (name != null) buffer.Append(name.ToString().Replace("&", "&&").Replace("/", "&/"));
                }
            }
            return buffer.ToString();
        }

        public static QualifiedName[] ToQualifiedNames(string browsePath)
        {
            List<QualifiedName> names = new List<QualifiedName>();
            if (String.IsNullOrEmpty(browsePath)) return names.ToArray();
            StringBuilder current = null;
            for (int ii = 0; ii < browsePath.Length; ii++)
            {
                char ch = browsePath[ii];
                if (ch == '&' && ii + 1 < browsePath.Length) { (current = current ?? new StringBuilder()).Append(browsePath[++ii]); continue; }
                if (ch == '/')
                {
                    if (current != null) names.Add(QualifiedName.Parse(current.ToString()));
                    current = new StringBuilder();
                    continue;
                }
                (current = current ?? new StringBuilder()).Append(ch);
            }
            if (current != null) names.Add(QualifiedName.Parse(current.ToString()));
            return names.ToArray();
        }
    }

    /// <summary>Marks a property as the value of a node below the root: the node with the browse name (or the root itself with IsValue).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UaInstanceDeclarationAttribute : Attribute
    {
        public UaInstanceDeclarationAttribute() { AccessLevel = AccessLevels.CurrentRead | AccessLevels.CurrentWrite; }

        public string BrowseName { get; set; }
        public string NamespaceUri { get; set; }
        public bool IsValue { get; set; }
        public byte AccessLevel { get; set; }
    }

    /// <summary>One property mapped to an attribute of a node.</summary>
    public class ModelMapping
    {
        public IList<QualifiedName> BrowsePath { get; set; }
        public NodeId NodeId { get; set; }
        public uint AttributeId { get; set; }
        public byte AccessLevel { get; set; }
        public StatusCode StatusCode { get; set; }

        /// <summary>The PropertyDescriptor of the mapped property.</summary>
        public object MappingData { get; set; }

        /// <summary>The object whose property is mapped.</summary>
        internal object Instance { get; set; }
    }

    /// <summary>An object with its mappings and the results of the last operation on them.</summary>
    public class ModelHandle
    {
        public ModelHandle()
        {
            Mappings = new List<ModelMapping>();
            LastResults = new List<StatusCode>();
        }

        public object Instance { get; set; }
        public IModelMapper Mapper { get; set; }
        public List<ModelMapping> Mappings { get; private set; }
        public List<StatusCode> LastResults { get; private set; }
    }

    /// <summary>Maps the properties of an object to nodes.</summary>
    public interface IModelMapper
    {
        ModelHandle GetModelHandle(NamespaceTable namespaceUris, object instance);
    }

    /// <summary>Maps the properties of objects to nodes and moves values between them.</summary>
    public static class ModelMapper
    {
        /// <summary>The mappings of the instance's properties that carry UaInstanceDeclarationAttribute.</summary>
        public static ModelHandle GetModelHandle(NamespaceTable namespaceUris, object instance)
        {
            if (instance == null) throw new ArgumentNullException("instance");
            ModelHandle handle = new ModelHandle() { Instance = instance };

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(instance))
            {
                UaInstanceDeclarationAttribute declaration = property.Attributes[typeof(UaInstanceDeclarationAttribute)] as UaInstanceDeclarationAttribute;
                if (declaration == null) continue;

                List<QualifiedName> path = new List<QualifiedName>();
                if (!declaration.IsValue)
                {
                    ushort ns = 0;
                    if (!String.IsNullOrEmpty(declaration.NamespaceUri) && namespaceUris != null)
                    {
                        int index = namespaceUris.GetIndex(declaration.NamespaceUri);
                        if (index >= 0) ns = (ushort)index;
                    }
                    path.Add(new QualifiedName(declaration.BrowseName ?? property.Name, ns));
                }

                byte accessLevel = declaration.AccessLevel;
                if (property.IsReadOnly) accessLevel = (byte)(accessLevel & ~AccessLevels.CurrentRead);

                handle.Mappings.Add(new ModelMapping()
                {
                    BrowsePath = path,
                    AttributeId = Attributes.Value,
                    AccessLevel = accessLevel,
                    MappingData = property,
                    Instance = instance
                });
            }
            return handle;
        }

        /// <summary>Reads the mapped property into a value to write to the node.</summary>
        public static DataValue GetValue(IMapperContext context, ModelMapping mapping)
        {
            PropertyDescriptor property = mapping.MappingData as PropertyDescriptor;
            object instance = GetInstance(mapping);
            if (property == null || instance == null) return new DataValue(Variant.Null, StatusCodes.BadConfigurationError);
            return new DataValue(new Variant(property.GetValue(instance)));
        }

        /// <summary>Writes the value read from the node into the mapped property; the mapping keeps the status.</summary>
        public static void SetValue(IMapperContext context, ModelMapping mapping, DataValue value)
        {
            PropertyDescriptor property = mapping.MappingData as PropertyDescriptor;
            object instance = GetInstance(mapping);
            if (property == null || instance == null || value == null) { mapping.StatusCode = StatusCodes.BadConfigurationError; return; }

            mapping.StatusCode = value.StatusCode;
            if (StatusCode.IsBad(value.StatusCode)) return;

            object converted;
            if (value.Value == null) converted = null;
            else if (!DataValue.TryConvert(value.Value, property.PropertyType, out converted)) { mapping.StatusCode = StatusCodes.BadDecodingError; return; }
            property.SetValue(instance, converted);
        }

        private static object GetInstance(ModelMapping mapping) { return mapping.Instance; }
    }
}
