#region Using Directives

using NormeTra.UaBase;

// disable warnings missing XML comments
#pragma warning disable 1591
#endregion

namespace NormeTra.UaClient
{
    /// <summary>
    /// Stores a custom data type dictionary.
    /// </summary>
    public class DataTypeDictionary
    {
        /// <summary>
        /// Gets or sets the ID of the dictionary.
        /// </summary>
        public ExpandedNodeId DictionaryId
        {
            get
            {
                return m_dictionaryId; 
            }
            set
            {
                m_dictionaryId = value;		
            }
        }

        /// <summary>
        /// Gets or sets the ID of the type system that the dictionary belongs to.
        /// </summary>
        public NodeId TypeSystemId
        {
            get
            {
                return m_typeSystemId; 
            }
            set
            {
                m_typeSystemId = value;		
            }
        }

        /// <summary>
        /// Gets or sets the schema data.
        /// </summary>
        public byte[] SchemaData
		{
			get
			{
				return m_schemaData; 
			}
			set
			{
				m_schemaData = value; 
			}
		}

		/// <summary>
		/// Gets or sets the namespace URI defined in the dictionary.
		/// </summary>
		public string NamespaceUri
		{
			get
			{
				return m_namespaceUri;
			}
			set
			{
				m_namespaceUri = value;
			}
		}

        /// <summary>
        /// Gets or sets the parsed schema that is used during encoding and decoding.
        /// </summary>
        public object Schema
        {
            get
            {
                return m_schema; 
            }
            set
            {
                m_schema = value; 
            }
        }

        /// <summary>
        /// Gets or sets the user data.
        /// </summary>
        public object UserData
        {
            get
            {
                return m_userData; 
            }
            set
            {
                m_userData = value;		
            }
        }

        #region Private Fields
        /// <summary>
        /// The dictionary only stores these values and never checks that they agree with one
        /// another.
        /// </summary>
        private ExpandedNodeId m_dictionaryId;
        private NodeId m_typeSystemId;
        /// <summary>
        /// Raw schema bytes and the parsed Schema object are set independently; replacing one does
        /// not update the other.
        /// </summary>
        private byte[] m_schemaData;
        private string m_namespaceUri;
        private object m_schema;
        /// <summary>
        /// UserData is never read by this class, so the caller decides what it holds.
        /// </summary>
        private object m_userData;
        #endregion
    }

    /// <summary>
    /// Stores the type description used by the UaClientApplication.
    /// </summary>
    public class DataTypeDescription
    {
        /// <summary>
        /// Gets the ID of the type.
        /// </summary>
        public NodeId DataTypeId
        {
            get
            {
                return m_dataTypeId; 
            }
            // DataTypeId, EncodingId, TypeName and Dictionary can only be set inside the library,
            // so outside callers see them as read-only.
            internal set
            {
                m_dataTypeId = value;		
            }
        }

        /// <summary>
        /// Gets the binary encoding id for the type.
        /// </summary>
        public NodeId EncodingId
        {
            get
            {
                return m_encodingId; 
            }
            internal set
            {
                m_encodingId = value;		
            }
        }

        /// <summary>
        /// Gets the QName for the type.
        /// </summary>
        public string TypeName
        {
            get
            {
                return m_typeName; 
            }
            internal set
            {
                m_typeName = value;		
            }
        }

        /// <summary>
        /// Gets the custom data type dictionary.
        /// </summary>
        public DataTypeDictionary Dictionary
        {
            get
            {
                return m_dictionary; 
            }
            internal set
            {
                m_dictionary = value;		
            }
        }

        /// <summary>
        /// Gets or sets the user data.
        /// </summary>
        public object UserData
        {
            get
            {
                return m_userData; 
            }
            set
            {
                m_userData = value;		
            }
        }

        #region Private Fields
        /// <summary>
        /// DataTypeId and EncodingId are separate ids: the first names the type and the second
        /// names its binary encoding.
        /// </summary>
        private NodeId m_dataTypeId;
        private NodeId m_encodingId;
        private string m_typeName;
        /// <summary>
        /// Several descriptions may point at one shared dictionary instance; the reference is held,
        /// not copied.
        /// </summary>
        private DataTypeDictionary m_dictionary;
        private object m_userData;
        #endregion
    }
}
#pragma warning restore 1591
