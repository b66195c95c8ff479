using System;
using System.Text;
using System.Security;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using NormeTra.UaBase;
using NormeTra.OpcBinary;
using ExpandedNodeId = NormeTra.UaBase.ExpandedNodeId;
using XmlSchema = System.Xml.Schema.XmlSchema;
using XmlQualifiedName = System.Xml.XmlQualifiedName;
using TypeDictionary = NormeTra.OpcBinary.TypeDictionary;

namespace NormeTra.UaClient
{   
	#region DataTypeManager Class
	
	/// <summary>
    /// Loads and caches DataType Dictionaries and DataType Descriptions from a server.
    /// </summary>
    /// <remarks>
    /// The cached information is used to create generic structure types and to decode
    /// encoded structure values.
    /// </remarks>
    public class DataTypeManager : SessionMethodHelper
    {
		#region Private Fields
		private Dictionary<ExpandedNodeId, DataTypeDictionary> m_dictionaries;
		private Dictionary<ExpandedNodeId, DataTypeDescription> m_descriptions;
		private Dictionary<ExpandedNodeId, DataTypeDescription> m_encodings;
		private object m_lock = new object();
		#endregion
		#region Public Properties
		
		/// <summary>
		/// Gets the block size used when reading DataType Dictionary.
		/// </summary>
        /// <value>The block size.</value>
		public int BlockSize { get; set; }
		#endregion
		#region Constructors
		/// <summary>
		/// Creates an instance of a DataTypeManager for a Session.
		/// </summary>
		/// <param name="application">The associated application.</param>
        public DataTypeManager(ApplicationInstance application)
            :
            base(application)
        {
            m_dictionaries = new Dictionary<ExpandedNodeId, DataTypeDictionary>();
            m_descriptions = new System.Collections.Generic.Dictionary<ExpandedNodeId, DataTypeDescription>();
            m_encodings = new System.Collections.Generic.Dictionary<ExpandedNodeId, DataTypeDescription>();
        }

		/// <summary>
		/// Creates an instance of a DataTypeManager for a Session.
		/// </summary>
		/// <param name="session">The session.</param>
		public DataTypeManager(Session session)
			:
				base(session)
		{
			m_dictionaries = new Dictionary<ExpandedNodeId, DataTypeDictionary>();
			m_descriptions = new System.Collections.Generic.Dictionary<ExpandedNodeId, DataTypeDescription>();
			m_encodings    = new System.Collections.Generic.Dictionary<ExpandedNodeId, DataTypeDescription>();
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Loads a DataType Dictionary into the cache.
		/// </summary>
		/// <param name="typeSystemId">The node id of the type system.</param>
		/// <param name="dictionaryId">The dictionary id.</param>
		/// <param name="schemaData">Schema data of the dictionary.</param>
		/// <returns>
		/// A DataType Dictionary.
		/// </returns>
		public DataTypeDictionary AddDictionaryToCache(NodeId typeSystemId, ExpandedNodeId dictionaryId, byte[] schemaData)
        {
			#region Check Parameters

			if (NodeId.IsNull(typeSystemId))
			{
				throw new ArgumentNullException("typeSystemId");
			}

			if (NodeId.IsNull(dictionaryId))
			{
				throw new ArgumentNullException("dictionaryId");
			}

			if (schemaData == null || schemaData.Length == 0)
			{
				throw new ArgumentNullException("schemaData");
			}

			#endregion

			DataTypeDictionary dictionary = new DataTypeDictionary();

			dictionary.TypeSystemId = typeSystemId;
			dictionary.DictionaryId = dictionaryId;
			dictionary.SchemaData   = schemaData;

			// This string is not used below; the bytes themselves are parsed through istrm.
			string schemaText = Encoding.UTF8.GetString(dictionary.SchemaData);

			MemoryStream istrm = new MemoryStream(dictionary.SchemaData);

			XmlReaderSettings settings = new XmlReaderSettings();
			// DTDs are prohibited and no resolver is set, so the schema bytes that come from the
			// server cannot pull in external content while they are parsed.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;

			using (istrm)
			{
				// Only the OPC Binary and XML Schema type systems are understood. Any other type
				// system throws, and nothing is cached.
				if (dictionary.TypeSystemId == ObjectIds.OPCBinarySchema_TypeSystem)
				{
					XmlSerializer serializer = new XmlSerializer(typeof(TypeDictionary));
					TypeDictionary schema = (TypeDictionary)serializer.Deserialize(XmlReader.Create(istrm, settings));

					dictionary.NamespaceUri = schema.TargetNamespace;
					dictionary.Schema = schema;
                }
                else if (dictionary.TypeSystemId == ObjectIds.XmlSchema_TypeSystem)
                {
					XmlSchema schema = XmlSchema.Read(XmlReader.Create(istrm, settings), null);

					dictionary.NamespaceUri = schema.TargetNamespace;
					dictionary.Schema = schema;
				}
                else
                {
                    throw new ArgumentException("The type system is not supported.", "typeSystemId");
                }
            }

			lock (m_lock)
			{
				// Relative ids are rewritten to carry the namespace URI before they become keys,
				// so the same node always maps to one cache entry whichever form the caller passes
				// in.
				if (dictionaryId.NamespaceIndex != 0 && !dictionaryId.IsAbsolute)
				{
					// A relative id can be resolved only while a session is present whose
					// namespace table covers its index; otherwise the key would be ambiguous.
					if (Session == null || Session.NamespaceUris.Count <= dictionaryId.NamespaceIndex)
					{
						throw new ArgumentException("Cannot add a relative NodeId if there is no active Session.", "nodeId");
					}

					dictionaryId = new ExpandedNodeId(dictionaryId.IdType, dictionaryId.Identifier, Session.NamespaceUris[dictionaryId.NamespaceIndex]);
				}

				// An existing entry for the same id is overwritten, so reloading a dictionary
				// replaces the older copy.
				m_dictionaries[dictionaryId] = dictionary;
			}

            return dictionary;
		}
		
		/// <summary>
		/// Loads a DataType Description into the cache.
		/// </summary>
		/// <param name="nodeId">The id of the Encoding or DataType node described.</param>
		/// <param name="description">The DataType Description.</param>
		private void AddDescriptionToCache(ExpandedNodeId nodeId, DataTypeDescription description)
        {
			#region Check Parameters

			if (NodeId.IsNull(nodeId))
			{
				throw new ArgumentNullException("descriptionId");
			}
			
			if (description == null)
			{
				throw new ArgumentNullException("description");
			}

            #endregion

            lock (m_lock)
			{
				if (nodeId.NamespaceIndex != 0 && !nodeId.IsAbsolute)
				{
					if (Session == null || Session.NamespaceUris.Count <= nodeId.NamespaceIndex)
					{
						throw new ArgumentException("Cannot add a relative NodeId if there is no active Session.", "nodeId");
					}

					nodeId = new ExpandedNodeId(nodeId.IdType, nodeId.Identifier, Session.NamespaceUris[nodeId.NamespaceIndex]);
				}

				m_descriptions[nodeId] = description;
            }
		}

		/// <summary>
		/// Looks up a DataType Dictionary in the cache.
		/// </summary>
		/// <param name="dictionaryId">The node id of the DataType Dictionary.</param>
		/// <returns> The DataType Dictionary or null.</returns>
		public DataTypeDictionary FindDictionaryInCache(ExpandedNodeId dictionaryId)
        {
			if (NodeId.IsNull(dictionaryId))
			{
				return null;
			}

			DataTypeDictionary dictionary = null;

			lock (m_lock)
			{
				// A lookup uses the same key normalization as the add methods. If the id cannot be
				// resolved, it is reported as a cache miss instead of throwing.
				if (dictionaryId.NamespaceIndex != 0 && !dictionaryId.IsAbsolute)
				{
					if (this.Session == null || Session.NamespaceUris.Count <= dictionaryId.NamespaceIndex)
					{
						return null;
					}

					dictionaryId = new ExpandedNodeId(dictionaryId.IdType, dictionaryId.Identifier, Session.NamespaceUris[dictionaryId.NamespaceIndex]);
				}

				if (!m_dictionaries.TryGetValue(dictionaryId, out dictionary))
				{
					return null;
				}
			}

			return dictionary;
		}

		/// <summary>
		/// Looks up a DataType Description in the cache.
		/// </summary>
		/// <param name="descriptionId">The node id of the DataType Description.</param>
		/// <returns> The DataType Description or null.</returns>
		public DataTypeDescription FindDescriptionInCache(ExpandedNodeId descriptionId)
        {
			if (NodeId.IsNull(descriptionId))
			{
				return null;
			}

			DataTypeDescription description = null;

			lock (m_lock)
			{
				if (descriptionId.NamespaceIndex != 0 && !descriptionId.IsAbsolute)
				{
					if (this.Session == null || Session.NamespaceUris.Count <= descriptionId.NamespaceIndex)
					{
						return null;
					}

					descriptionId = new ExpandedNodeId(descriptionId.IdType, descriptionId.Identifier, Session.NamespaceUris[descriptionId.NamespaceIndex]);
				}

				if (!m_descriptions.TryGetValue(descriptionId, out description))
				{
					return null;
				}
			}

			return description;
		}

		/// <summary>
		/// Looks up a DataType Description from its encoding in the cache.
		/// </summary>
		/// <param name="encodingId">The node id of the DataType Encoding.</param>
		/// <returns> The DataType Description or null.</returns>
		public DataTypeDescription FindEncodingInCache(ExpandedNodeId encodingId)
        {
			if (NodeId.IsNull(encodingId))
			{
				return null;
			}

			DataTypeDescription description = null;

			lock (m_lock)
			{
				if (encodingId.NamespaceIndex != 0 && !encodingId.IsAbsolute)
				{
					if (Session == null || Session.NamespaceUris.Count <= encodingId.NamespaceIndex)
					{
						return null;
					}

					encodingId = new ExpandedNodeId(encodingId.IdType, encodingId.Identifier, Session.NamespaceUris[encodingId.NamespaceIndex]);
				}

				if (!m_descriptions.TryGetValue(encodingId, out description))
				{
					return null;
				}
			}

			return description;
		}
		
		/// <summary>
		/// Creates a type that can be encoded/decoded created from a DataType Description.
		/// </summary>
		/// <param name="dataTypeId">The DataType node id.</param>
		/// <param name="encodingName">The browse name of the encoding to use.</param>
		/// <param name="doNotUseCache">if set to <c>true</c>  the cache is not used.</param>
        /// <returns>The newly created <see cref="GenericDataType"/> object.</returns>
        public GenericStructureDataType NewTypeFromDataType(
			ExpandedNodeId dataTypeId,
			QualifiedName encodingName,
			bool          doNotUseCache)
        {
			if (NodeId.IsNull(dataTypeId))
			{
				throw new ArgumentNullException("dataTypeId");
			}

            if (QualifiedName.IsNull(encodingName))
            {
                // "Default Binary" is used when no encoding name is given, so a null name selects
                // the binary encoding.
                encodingName = new QualifiedName("Default Binary");
            }

            DataTypeDescription description = GetDescriptionFromDataType(dataTypeId, encodingName, doNotUseCache);

			return NewTypeFromDescription(description);
        }
        
		/// <summary>
		/// Creates a type that can be encoded/decoded created from a DataType Description.
		/// </summary>
		/// <param name="encodingId">The Encoding ID.</param>
		/// <param name="doNotUseCache">if set to <c>true</c>  the cache is not used.</param>
        /// <returns>The newly created <see cref="GenericDataType"/> object.</returns>
        public GenericStructureDataType NewTypeFromEncoding(
			ExpandedNodeId encodingId,
			bool           doNotUseCache)
        {
			if (NodeId.IsNull(encodingId))
			{
				throw new ArgumentNullException("encodingId");
			}

            DataTypeDescription description = GetDescriptionFromEncoding(encodingId, doNotUseCache);

			return NewTypeFromDescription(description);
        }

		/// <summary>
		/// Creates a type that can be encoded/decoded created from a DataType Description.
		/// </summary>
		/// <param name="description">The DataType Description.</param>
        /// <returns>The newly created <see cref="GenericDataType"/> object.</returns>
        private GenericStructureDataType NewTypeFromDescription(DataTypeDescription description)
        {
			#region Binary Type System

			if (description.Dictionary.TypeSystemId == ObjectIds.OPCBinarySchema_TypeSystem)
            {
				GenericDataType dataType = null;
				TypeDictionary dictionary = description.Dictionary.Schema as TypeDictionary;

				if (dictionary != null)
				{
					BinarySchemaBuilder builder = new BinarySchemaBuilder(dictionary);
					dataType = builder.NewTypeFromDictionary(new XmlQualifiedName(description.TypeName, description.Dictionary.NamespaceUri));
				}
                
                // assumes the type is a structure.
				if (dataType == null || (dataType.TypeClass != GenericDataTypeClass.Structured && dataType.TypeClass != GenericDataTypeClass.Union && dataType.TypeClass != GenericDataTypeClass.Enumerated))
				{
					throw new StatusException(StatusCodes.BadDecodingError, "The type cannot be mapped to a known structure.");
				}

				GenericStructureDataType structureDataType = (GenericStructureDataType)dataType;

				structureDataType.DataTypeId = description.DataTypeId;
				structureDataType.BinaryEncodingNodeId = description.EncodingId;
				
				return structureDataType;
            }

			#endregion
			#region Xml Type System

			if (description.Dictionary.TypeSystemId == ObjectIds.XmlSchema_TypeSystem)
            {
				GenericDataType dataType = null;
				XmlSchema schema = description.Dictionary.Schema as XmlSchema;

				if (schema != null)
				{
					XmlSchemaBuilder builder = new XmlSchemaBuilder(schema);
					dataType = builder.NewTypeFromDictionary(new XmlQualifiedName(description.TypeName, description.Dictionary.NamespaceUri));
				}
                
                // assumes the type is a structure.
				if (dataType == null || (dataType.TypeClass != GenericDataTypeClass.Structured && dataType.TypeClass != GenericDataTypeClass.Union && dataType.TypeClass != GenericDataTypeClass.Enumerated))
				{
					throw new StatusException(StatusCodes.BadDecodingError, "The type cannot be mapped to a known structure.");
				}

				GenericStructureDataType structureDataType = (GenericStructureDataType)dataType;

				structureDataType.DataTypeId = description.DataTypeId;
				structureDataType.XmlEncodingNodeId = description.EncodingId;
            
				return structureDataType;
            }

			#endregion

			throw new StatusException(StatusCodes.BadDecodingError, "TypeSystem is not supported.");
        }
        #endregion
		#region Public Async Methods
		/// <summary>
		/// Loads the specified DataType Dictionary.
		/// </summary>
		/// <param name="dictionaryId">The node id of the DataType Dictionary.</param>
		public DataTypeDictionary GetDictionary(ExpandedNodeId dictionaryId)
        {
			IAsyncResult result = BeginGetDictionary(dictionaryId, null, null);
			return EndGetDictionary(result);
        }

		/// <summary>
		/// Loads the specified DataType Dictionary.
		/// </summary>
		/// <param name="dictionaryId">The node id of the DataType Dictionary.</param>
		/// <param name="callback">A callback when the operation completes.</param>
		/// <param name="callbackData">The callback data to pass to the callback.</param>
		/// <returns> An object which can be used to wait for the operation to complete.</returns>
        public IAsyncResult BeginGetDictionary(
			ExpandedNodeId dictionaryId,
			AsyncCallback  callback,
			object         callbackData)
        {
			if (NodeId.IsNull(dictionaryId))
			{
				throw new ArgumentNullException("dictionaryId");
			}

			GetDictionaryAsyncState result = new GetDictionaryAsyncState(callback, callbackData, DefaultTimeout);

			result.Session = Session;
			result.DictionaryId = dictionaryId;

            // When not connected, the browse starts from the connect callback instead. The session
            // is read again after BeginConnect because connecting can replace it, and the
            // callbacks compare against the session stored here.
            if (!IsConnected)
            {
                BeginConnect(
                    OnGetDictionaryConnectComplete,
                    result);

                result.Session = Session;
                return result;
            }
				
			// fetch the description.
			try
			{
				// fetch the type system.
				BrowseDescription nodeToBrowse = new BrowseDescription();

                nodeToBrowse.NodeId = result.DictionaryId.ToNodeId(Session.NamespaceUris);
				nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasComponent;
				nodeToBrowse.IncludeSubtypes = false;
				// An inverse HasComponent browse from the dictionary node yields its parent, which
				// should be the type system node.
				nodeToBrowse.BrowseDirection = BrowseDirection.Inverse;
				nodeToBrowse.NodeClassMask   = 0;
				nodeToBrowse.ResultMask      = (uint)BrowseResultMask.TypeDefinition;

                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);

				// begin the request.
				result.Session.BeginBrowseList(
					null,
					nodesToBrowse,
					0,
					DefaultRequestSettings,
					OnGetDictionaryBrowseTypeSystemComplete,
					result);
			}
			catch (Exception e)
			{
				result.Fault(e);
			}

			return result;
        }
		
		/// <summary>
		/// Finishes the get data type dictionary operation.
		/// </summary>
		/// <param name="result">The result from the corresponding begin call.</param>
		/// <returns> The dictionary associated with the specified id.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="result" /> is null.</exception>
        public DataTypeDictionary EndGetDictionary(IAsyncResult result)
        {
            // Any result that is not this operation's state type, including null, is rejected as a
            // null argument.
            GetDictionaryAsyncState ar = result as GetDictionaryAsyncState;

            if (ar == null)
            {
                throw new ArgumentNullException("result");
            }

            // This blocks until the operation completes or faults; how a fault surfaces depends on
            // WaitForComplete.
            AsyncResultBase.WaitForComplete(result);

            return ar.Dictionary;
		}

		/// <summary>
		/// Handles a completion for an asynchronous connect operation.
		/// </summary>
		/// <param name="result">The result.</param>
        private void OnGetDictionaryConnectComplete(IAsyncResult result)
        {
			GetDictionaryAsyncState ar = (GetDictionaryAsyncState)result.AsyncState;

			try
			{
				// check for completion.
				ar.Session.EndConnect(result);
				
				// The manager's session may have been replaced while the connect was pending;
				// results that belong to an old session are abandoned rather than mixed into the
				// current cache.
				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// fetch the type system.
				BrowseDescription nodeToBrowse = new BrowseDescription();

                nodeToBrowse.NodeId = ar.DictionaryId.ToNodeId(Session.NamespaceUris);
				nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasComponent;
				nodeToBrowse.IncludeSubtypes = false;
				nodeToBrowse.BrowseDirection = BrowseDirection.Inverse;
				nodeToBrowse.NodeClassMask   = 0;
				nodeToBrowse.ResultMask      = (uint)BrowseResultMask.TypeDefinition;
                
                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);

				// begin the request.
				ar.Session.BeginBrowseList(
					null,
					nodesToBrowse,
					0,
					DefaultRequestSettings,
					OnGetDictionaryBrowseTypeSystemComplete,
					ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}

		/// <summary>
		/// Handles a completion for an asynchronous Browse operation.
		/// </summary>
		/// <param name="result">The result.</param>
        private void OnGetDictionaryBrowseTypeSystemComplete(IAsyncResult result)
        {
			GetDictionaryAsyncState ar = (GetDictionaryAsyncState)result.AsyncState;

			try
			{
				List<List<ReferenceDescription>> referenceLists= ar.Session.EndBrowseList(result);

				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// check for results.
				if (referenceLists == null || referenceLists.Count < 1)
				{
					ar.Fault(StatusCodes.BadUnknownResponse);
					return;
				}

				NodeId typeSystemId = null;

				// Only local, non-absolute targets are considered. The first parent whose type
				// definition is DataTypeSystemType is taken as the dictionary's type system.
				foreach (ReferenceDescription target in referenceLists[0])
				{
					if (!target.NodeId.IsAbsolute)
					{
						if (target.TypeDefinition == ObjectTypeIds.DataTypeSystemType)
						{
							typeSystemId = (NodeId)target.NodeId;
							break;
						}
					}
				}

				if (typeSystemId == null)
				{
					ar.Fault(new StatusCode(StatusCodes.BadNodeIdUnknown, "The DataType does not have TypeSystem."));
					return;
				}

				ar.TypeSystemId = typeSystemId;
				
				BeginGetDictionaryReadData(ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}

        /// <summary>
        /// Reads the data type dictionary.
        /// </summary>
        /// <param name="ar">The async state.</param>
        private void BeginGetDictionaryReadData(GetDictionaryAsyncState ar)
        {
            try
            {

                // The stream is created only on the first pass; later passes through this method
                // reuse it and keep appending, so Index and BlockSize stay fixed for the whole
                // operation.
                if (ar.Stream == null)
                {
                    ar.BlockSize = BlockSize;

                    // A zero BlockSize means the property was never set; 65535 is then used both
                    // as the range width and as the stream's starting capacity.
                    if (ar.BlockSize == 0)
                    {
                        ar.BlockSize = 65535;
                    }

                    ar.Stream = new System.IO.MemoryStream(ar.BlockSize);
                    ar.Index = 0;
                }

                List<ReadValueId> nodesToRead = new List<ReadValueId>();
                ReadValueId nodeToRead = new ReadValueId();

                nodeToRead.NodeId = ar.DictionaryId.ToNodeId(Session.NamespaceUris);
                nodeToRead.AttributeId = Attributes.Value;
                // The index range is inclusive at both ends, so a block size of 65535 starting at
                // index 0 asks for "0:65534", and the next request starts at 65535 and asks for
                // "65535:131069".
                nodeToRead.IndexRange = String.Format("{0}:{1}", ar.Index, ar.Index + ar.BlockSize - 1);
                nodesToRead.Add(nodeToRead);

                // read as much of the file as possible.
                ar.Session.BeginRead(
                    nodesToRead,
                    0,
                    OnGetDictionaryReadDataComplete,
                    ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
        }
        /// <summary>
        /// Reads the data type dictionary.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnGetDictionaryReadDataComplete(IAsyncResult result)
        {
            GetDictionaryAsyncState ar = (GetDictionaryAsyncState)result.AsyncState;

            try
            {
                List<DataValue> values = ar.Session.EndRead(result);

                if (!Object.ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                if (values == null || values.Count < 1)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                byte[] buffer = values[0].GetValue<byte[]>(null);

                // read chunks until we read nothing.
                if (buffer != null && buffer.Length > 0)
                {
                    ar.Stream.Write(buffer, 0, buffer.Length);
                    // The index moves by the number of bytes received, so each request starts
                    // right after the last byte actually read.
                    ar.Index += buffer.Length;

                    // send another request
                    BeginGetDictionaryReadData(ar);

                    return;
                }

                // done - add to cached.
                ar.Stream.Close();
                buffer = ar.Stream.ToArray();

                // Adding to the cache also parses the schema, so a malformed or unsupported
                // dictionary faults the operation here rather than when the bytes arrive.
                ar.Dictionary = AddDictionaryToCache(ar.TypeSystemId, ar.DictionaryId, buffer);

                ar.OperationCompleted();
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
        }

        #region GetDescriptionFromEncoding

        /// <summary>
        /// Fetches the data type description from an encoding.
        /// </summary>
        /// <param name="encodingId">The id of the Encoding object in the server.</param>
		/// <param name="doNotUseCache">if set to <c>true</c>  the cache is not used.</param>
        /// <returns>The DataType Description.</returns>
        public DataTypeDescription GetDescriptionFromEncoding(ExpandedNodeId encodingId, bool doNotUseCache)
        {
			IAsyncResult result = BeginGetDescriptionFromEncoding(encodingId, doNotUseCache, null, null);
            return EndGetDescriptionFromEncoding(result);
        }

		/// <summary>
		/// Begins an asynchronous operation that fetches the data type description from an encoding.
		/// </summary>
		/// <param name="encodingId">The id of the Encoding object in the server.</param>
		/// <param name="doNotUseCache">if set to <c>true</c>  the cache is not used.</param>
		/// <param name="callback">A callback when the operation completes.</param>
		/// <param name="callbackData">The callback data to pass to the callback.</param>
		/// <returns> An object which can be used to wait for the operation to complete.</returns>
		public IAsyncResult BeginGetDescriptionFromEncoding(
			ExpandedNodeId encodingId,
			bool           doNotUseCache,
			AsyncCallback  callback,
			object         callbackData)
        {
			if (NodeId.IsNull(encodingId))
			{
				throw new ArgumentNullException("dataTypeId");
			}

	        GetDescriptionFromEncodingAsyncState result = new GetDescriptionFromEncodingAsyncState(callback, callbackData, DefaultTimeout);

			result.Session       = Session;
			result.DoNotUseCache = doNotUseCache;
			result.EncodingId    = encodingId;
			
			// check for previous look up.
			if (!doNotUseCache)
			{
                result.Description = FindEncodingInCache(encodingId);

                if (result.Description != null)
				{
					result.OperationCompleted();
					return result;
				}
			}

			// check if connected.
			if (!IsConnected)
			{
				BeginConnect(OnGetDescriptionFromEncodingConnectComplete, result);

				result.Session = Session;
				return result;					
			}

			// fetch the description.
			try
			{
				// fetch the encoding type.
				BrowseDescription nodeToBrowse = new BrowseDescription();

                nodeToBrowse.NodeId = encodingId.ToNodeId(Session.NamespaceUris);
				nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasDescription;
				nodeToBrowse.IncludeSubtypes = false;
				nodeToBrowse.BrowseDirection = BrowseDirection.Forward;
				nodeToBrowse.NodeClassMask   = 0;
				nodeToBrowse.ResultMask      = 0;

                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);

				result.Session.BeginBrowseList(
					null, // use default view.
					nodesToBrowse,
					0,
					DefaultRequestSettings,
                    OnGetDescriptionFromEncodingBrowseDescriptionComplete,
                    result);
			}
			catch (Exception e)
			{
				result.Fault(e);
			}

			return result;
        }

		/// <summary>
		/// Finishes an asynchronous operation that fetches the data type description from an encoding.
		/// </summary>
		/// <param name="result">The result from the corresponding begin call.</param>
		/// <returns> A DataType Description.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="result" /> is null.</exception>
        public DataTypeDescription EndGetDescriptionFromEncoding(IAsyncResult result)
        {
            GetDescriptionFromEncodingAsyncState ar = result as GetDescriptionFromEncodingAsyncState;

            if (ar == null)
            {
                throw new ArgumentNullException("result");
            }

            AsyncResultBase.WaitForComplete(result);

            return ar.Description;
        }

		/// <summary>
		/// Handles a completion for an asynchronous connect operation.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnGetDescriptionFromEncodingConnectComplete(IAsyncResult result)
		{
			GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

			try
			{
				// check for completion.
				ar.Session.EndConnect(result);
				
				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}
			
				// fetch the encoding type.
				BrowseDescription nodeToBrowse = new BrowseDescription();

                nodeToBrowse.NodeId = ar.EncodingId.ToNodeId(Session.NamespaceUris);
				nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasDescription;
				nodeToBrowse.IncludeSubtypes = false;
				nodeToBrowse.BrowseDirection = BrowseDirection.Forward;
				nodeToBrowse.NodeClassMask   = 0;
				nodeToBrowse.ResultMask      = 0;

                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);

				ar.Session.BeginBrowseList(
					null, // use default view.
					nodesToBrowse,
					0,
					DefaultRequestSettings,
					OnGetDescriptionFromEncodingBrowseDescriptionComplete,
					ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}

		/// <summary>
		/// Handles a completion for an asynchronous Browse description operation.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnGetDescriptionFromEncodingBrowseDescriptionComplete(IAsyncResult result)
		{
			GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

			try
			{
				List<List<ReferenceDescription>> referenceLists= ar.Session.EndBrowseList(result);
				
				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// check for results.
				if (referenceLists == null || referenceLists.Count < 1)
				{
					ar.Fault(StatusCodes.BadUnknownResponse);
					return;
				}

				NodeId descriptionId = null;

				// The first local target of HasDescription is taken. Any further descriptions, and
				// targets on other servers, are ignored.
				foreach (ReferenceDescription target in referenceLists[0])
				{
					if (!target.NodeId.IsAbsolute)
					{
						descriptionId = (NodeId)target.NodeId;
						break;
					}
				}

				if (descriptionId == null)
				{
					ar.Fault(new StatusCode(StatusCodes.BadNodeIdUnknown, "The Encoding does not have a DataType Description."));
					return;
				}

				ar.DescriptionId = descriptionId;
				
				// check for previous look up.
				if (!ar.DoNotUseCache)
				{
					ar.Description = FindDescriptionInCache((ExpandedNodeId)ar.DescriptionId);

					if (ar.Description != null)
					{
						ar.Dictionary = ar.Description.Dictionary;

						// A hit on the description id is also stored under the encoding id, so the
						// next lookup by this encoding is answered straight from the cache.
						AddDescriptionToCache(ar.EncodingId, ar.Description);
						ar.OperationCompleted();
						return;
					}
				}

				// fetch the dictionary.
				BrowseDescription nodeToBrowse = new BrowseDescription();

                // An inverse HasComponent browse from the description node finds the dictionary
                // that contains it.
                nodeToBrowse.NodeId = descriptionId;
				nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasComponent;
				nodeToBrowse.IncludeSubtypes = false;
				nodeToBrowse.BrowseDirection = BrowseDirection.Inverse;
				nodeToBrowse.NodeClassMask   = 0;
				nodeToBrowse.ResultMask      = 0;

                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);
				
				ar.Session.BeginBrowseList(
					null, // use default view.
					nodesToBrowse,
					0,
					DefaultRequestSettings,
					OnGetDescriptionFromEncodingBrowseDictionaryComplete,
					ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}

		/// <summary>
		/// Handles a completion for an asynchronous Browse dictionary operation.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnGetDescriptionFromEncodingBrowseDictionaryComplete(IAsyncResult result)
        {
			GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

			try
			{
				List<List<ReferenceDescription>> referenceLists= ar.Session.EndBrowseList(result);

				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				// check for results.
				if (referenceLists == null || referenceLists.Count < 1)
				{
					ar.Fault(StatusCodes.BadUnknownResponse);
					return;
				}

				NodeId dictionaryId = null;

				foreach (ReferenceDescription target in referenceLists[0])
				{
					if (!target.NodeId.IsAbsolute)
					{
						dictionaryId = (NodeId)target.NodeId;
						break;
					}
				}

				if (dictionaryId == null)
				{
					ar.Fault(new StatusCode(StatusCodes.BadNodeIdUnknown, "The DataType Description does not have a DataType Dictionary."));
					return;
				}

				ar.DictionaryId = dictionaryId;

				// fetch the schema.
				ReadValueId nodeToRead = new ReadValueId();

                nodeToRead.NodeId = ar.DescriptionId;
				nodeToRead.AttributeId = Attributes.Value;

                List<ReadValueId> nodesToRead = new List<ReadValueId>();
                nodesToRead.Add(nodeToRead);

				ar.Session.BeginRead(
                    nodesToRead,
                    0,
					TimestampsToReturn.Neither,
					DefaultRequestSettings,
					OnGetDescriptionFromEncodingReadDescriptionComplete,
					ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}

		/// <summary>
		/// Handles a completion for an asynchronous Read dictionary operation.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnGetDescriptionFromEncodingReadDescriptionComplete(IAsyncResult result)
		{
			GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

			try
			{
				IList<DataValue> values = ar.Session.EndRead(result);

				if (!Object.ReferenceEquals(ar.Session, Session))
				{
                    ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				if (values == null || values.Count < 1)
				{
					ar.Fault(StatusCodes.BadUnknownResponse);
					return;
				}

				if (values[0].StatusCode.IsBad())
				{
					ar.Fault(new StatusCode(values[0].StatusCode.Code, "Could not read the DataType Description value."));
					return;
				}

				string name = values[0].GetValue<string>(null);

				// DataType Description is only an XML fragment so the type name must be extracted.										   
				if (String.IsNullOrEmpty(name))
				{
					ar.Fault(new StatusCode(StatusCodes.BadUnexpectedError, "The DataType Description value is NULL."));
					return;
				}

				// The description value is an XML fragment such as "//xs:element[@name='Foo']", so
				// the type name is cut out of the text rather than parsed as XML. If no "@name" is
				// found, or no matching closing quote follows it, the whole value is used as the
				// type name.
				int index = name.IndexOf("@name");

				// The check is index > 0, so "@name" at the very start of the value is not treated
				// as a match.
				if (index > 0)
				{
					string attribute = name.Substring(index+5).Trim();

					for (int ii = 0; ii < attribute.Length; ii++)
					{
						if (attribute[ii] == '=')
						{
							// Whatever follows the first '=' after "@name" is expected to start
							// with the quote character; for "= 'Foo']" the name becomes "Foo".
							attribute = attribute.Substring(ii+1).Trim();

							// next character should be a quote.
							char quote = attribute[0];

							for (int jj = 1; jj < attribute.Length; jj++)
							{
								if (attribute[jj] == quote)
								{
									name = attribute.Substring(1, jj-1);
									break;
								}
							}

							break;
						}
					}
				}

				// convert from relative to absolute id.
				ExpandedNodeId encodingId = ar.EncodingId;

				// Relative ids with a nonzero namespace index are made absolute so the description
				// stays valid if the session's namespace table changes.
				if (encodingId.NamespaceIndex != 0 && !encodingId.IsAbsolute)
				{
                    encodingId = NodeId.ToAbsoluteNodeId((NodeId)encodingId, Session.NamespaceUris);
				}

                ar.Description = new DataTypeDescription()
                {
                    DataTypeId = ar.DataTypeId == null ? null : ar.DataTypeId.ToNodeId(Session.NamespaceUris),
                    EncodingId = encodingId.ToNodeId(Session.NamespaceUris),
                    TypeName = name
                };
				
				// check for previous look up.
				if (!ar.DoNotUseCache)
				{
					// The description is always built from a fresh read; the cache is skipped only
					// for the dictionary, which is the expensive part to fetch.
					ar.Dictionary = FindDictionaryInCache((ExpandedNodeId)ar.DictionaryId);

					if (ar.Dictionary != null)
					{					
						ar.Description.Dictionary = ar.Dictionary;

						// The description is cached under both the encoding id and the description
						// node id, so a later lookup by either one skips the browse and read
						// steps.
						AddDescriptionToCache(ar.EncodingId,                   ar.Description);
						AddDescriptionToCache((ExpandedNodeId)ar.DescriptionId, ar.Description);

						ar.OperationCompleted();
						return;
					}
				}

				// begin request.
				BeginGetDictionary(
					(ExpandedNodeId)ar.DictionaryId,
					OnGetDescriptionFromEncodingGetDictionaryComplete,
					ar);
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}

		/// <summary>
		/// Handles a completion for an asynchronous GetDictionary operation.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnGetDescriptionFromEncodingGetDictionaryComplete(IAsyncResult result)
		{
			GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

			try
			{
				ar.Dictionary = EndGetDictionary(result);

				if (ar.Dictionary == null)
				{
					ar.Fault(StatusCodes.BadUnknownResponse);
					return;
				}
				
				ar.Description.Dictionary = ar.Dictionary;

				// add to cache.
				AddDescriptionToCache(ar.EncodingId,                   ar.Description);
				AddDescriptionToCache((ExpandedNodeId)ar.DescriptionId, ar.Description);

				// signal completion.
				ar.OperationCompleted();
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}
        #endregion

        #region GetDescriptionFromDataType
        /// <summary>
        /// Fetches the data type description from a DataType.
        /// </summary>
        /// <param name="dataTypeId">The id of the DataType object in the server.</param>
        /// <param name="encodingName">The browse name of the encoding to use.</param>
        /// <param name="doNotUseCache">if set to <c>true</c>  the cache is not used.</param>
        /// <returns>The DataType Description.</returns>
        public DataTypeDescription GetDescriptionFromDataType(
			ExpandedNodeId dataTypeId,
			QualifiedName  encodingName,
            bool           doNotUseCache)
        {
			IAsyncResult result = BeginGetDescriptionFromDataType(dataTypeId, encodingName, doNotUseCache, null, null);
			return EndGetDescriptionFromDataType(result);
        }

		/// <summary>
		/// Begins an asynchronous operation that fetches the data type description from a DataType.
		/// </summary>
        /// <param name="dataTypeId">The id of the DataType object in the server.</param>
        /// <param name="encodingName">The browse name of the encoding to use.</param>
		/// <param name="doNotUseCache">if set to <c>true</c>  the cache is not used.</param>
		/// <param name="callback">A callback when the operation completes.</param>
		/// <param name="callbackData">The callback data to pass to the callback.</param>
		/// <returns> An object which can be used to wait for the operation to complete.</returns>
		public IAsyncResult BeginGetDescriptionFromDataType(
            ExpandedNodeId dataTypeId,
            QualifiedName  encodingName,
			bool           doNotUseCache,
			AsyncCallback  callback,
			object         callbackData)
        {
			if (NodeId.IsNull(dataTypeId))
			{
				throw new ArgumentNullException("dataTypeId");
            }

            GetDescriptionFromEncodingAsyncState result = new GetDescriptionFromEncodingAsyncState(callback, callbackData, DefaultTimeout);

            result.Session = Session;
            result.DoNotUseCache = doNotUseCache;
            result.DataTypeId = dataTypeId;
            result.EncodingName = QualifiedName.IsNull(encodingName) ? new QualifiedName("Default Binary") : encodingName;

			// check if connected.
			if (!IsConnected)
			{
				BeginConnect(OnGetDescriptionFromDataTypeConnectComplete, result);

				result.Session = Session;
				return result;					
			}

            try
            {
                // find and read the encodings.
                BrowseDescription nodeToBrowse = new BrowseDescription();

                nodeToBrowse.NodeId = dataTypeId.ToNodeId(Session.NamespaceUris);
                nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasEncoding;
                nodeToBrowse.IncludeSubtypes = false;
                nodeToBrowse.BrowseDirection = BrowseDirection.Forward;
                nodeToBrowse.NodeClassMask   = 0;
                nodeToBrowse.ResultMask      = (uint)BrowseResultMask.BrowseName;

                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);

                // fetch available encodings
                result.Session.BeginBrowseList(
                    null,
                    nodesToBrowse,
                    0,
                    DefaultRequestSettings,
                    OnGetDescriptionFromDataTypeBrowseEncodingComplete,
                    result);
            }
            catch (Exception e)
            {
                result.Fault(e);
            }
            return result;
        }

		/// <summary>
		/// Finishes an asynchronous operation that fetches the data type description from a DataType.
		/// </summary>
		/// <param name="result">The result from the corresponding begin call.</param>
		/// <returns> A DataType Description.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="result" /> is null.</exception>
        public DataTypeDescription EndGetDescriptionFromDataType(IAsyncResult result)
        {
            GetDescriptionFromEncodingAsyncState ar = result as GetDescriptionFromEncodingAsyncState;

            if (ar == null)
            {
                throw new ArgumentNullException("result");
            }

            AsyncResultBase.WaitForComplete(result);

            // convert from relative to absolute id.
            ar.Description.DataTypeId = ar.DataTypeId.ToNodeId(Session.NamespaceUris);

            return ar.Description;
        }

        /// <summary>
        /// Handles a completion for an asynchronous connect operation.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnGetDescriptionFromDataTypeConnectComplete(IAsyncResult result)
        {
            GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

            try
            {
                // check for completion.
                ar.Session.EndConnect(result);

                if (!Object.ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // find and read the encodings.
                BrowseDescription nodeToBrowse = new BrowseDescription();

                nodeToBrowse.NodeId = ar.DataTypeId.ToNodeId(Session.NamespaceUris);
                nodeToBrowse.ReferenceTypeId = ReferenceTypeIds.HasEncoding;
                nodeToBrowse.IncludeSubtypes = false;
                nodeToBrowse.BrowseDirection = BrowseDirection.Forward;
                nodeToBrowse.NodeClassMask   = 0;
                nodeToBrowse.ResultMask      = (uint)BrowseResultMask.BrowseName;

                List<BrowseDescription> nodesToBrowse = new List<BrowseDescription>();
                nodesToBrowse.Add(nodeToBrowse);

                ar.Session.BeginBrowseList(
                    null, // use default View.
                    nodesToBrowse,
                    0,
                    DefaultRequestSettings,
                    OnGetDescriptionFromDataTypeBrowseEncodingComplete,
                    ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
        }

        /// <summary>
        /// Handles a completion for an asynchronous Browse Encoding operation.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnGetDescriptionFromDataTypeBrowseEncodingComplete(IAsyncResult result)
        {
            GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

            try
            {
                List<List<ReferenceDescription>> referenceLists = ar.Session.EndBrowseList(result);

                if (!Object.ReferenceEquals(ar.Session, Session))
                {
                    ar.Fault(StatusCodes.BadOperationAbandoned);
                    return;
                }

                // check if the encodings were returned.
                if (referenceLists == null || referenceLists.Count < 1 ||
                    referenceLists[0] == null)
                {
                    ar.Fault(StatusCodes.BadUnknownResponse);
                    return;
                }

                NodeId encodingId = null;

                foreach (ReferenceDescription target in referenceLists[0])
                {
                    if (!target.NodeId.IsAbsolute)
                    {
                        // The encoding is chosen by browse name, which defaults to "Default
                        // Binary" when none is given.
                        if (target.BrowseName == ar.EncodingName)
                        {
                            encodingId = (NodeId)target.NodeId;
                            break;
                        }
                    }
                }

                if (encodingId == null)
                {
                    ar.Fault(new StatusCode(StatusCodes.BadNodeIdUnknown, "The DataType does not have a DefaultBinary Encoding."));
                    return;
                }

                ar.EncodingId = encodingId;

                // The rest of the lookup is delegated to the by-encoding path, which checks the
                // cache again for this encoding.
                BeginGetDescriptionFromEncoding(encodingId, ar.DoNotUseCache, OnGetDescriptionFromDataTypeGetDescriptionFromEncodingComplete, ar);
            }
            catch (Exception e)
            {
                ar.Fault(e);
            }
        }

		/// <summary>
		/// Handles a completion for an asynchronous GetDescriptionFromEncoding operation.
		/// </summary>
		/// <param name="result">The result.</param>
        private void OnGetDescriptionFromDataTypeGetDescriptionFromEncodingComplete(IAsyncResult result)
        {
            GetDescriptionFromEncodingAsyncState ar = (GetDescriptionFromEncodingAsyncState)result.AsyncState;

            try
            {
				DataTypeDescription dataTypeDescription = EndGetDescriptionFromEncoding(result);

				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}
				
				ar.Description = dataTypeDescription;

                ar.OperationCompleted();
			}
			catch (Exception e)
			{
                ar.Fault(e);
			}
        }
        #endregion
		#endregion
		#region Parse Method

		/// <summary>
		/// Converts a byte array into a value using its encodable type information.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns> The parsed value.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="value" /> is null.</exception>
        public GenericEncodeableObject ParseValue(ExtensionObject value)
        {
			IAsyncResult result = BeginParseValue(value, null, null);
            return EndParseValue(result);
        }

		/// <summary>
		/// Begins an asynchronous operation that converts a byte array into a value using its encodable type information.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="callback">A callback when the operation completes.</param>
		/// <param name="callbackData">The callback data to pass to the callback.</param>
		/// <returns> An object which can be used to wait for the operation to complete.</returns>
		public IAsyncResult BeginParseValue(ExtensionObject value, AsyncCallback callback, object callbackData)
        {
			if (ExtensionObject.IsNull(value))
			{
				throw new ArgumentNullException("value");
			}

			ParseValueAsyncState result = new ParseValueAsyncState(callback, callbackData, DefaultTimeout);

			result.Session = Session;
			result.Value = value;

			// find the data type description.
			DataTypeDescription description = null;

			lock (m_lock)
			{
				// The lookup is done directly by the raw TypeId; a relative id that was cached in
				// absolute form misses here and goes through the server lookup instead.
				if (!m_descriptions.TryGetValue(value.TypeId, out description))
				{
					description = null;
				}
			}

			result.Description = description;
            
            if (description == null)
			{
				// Once the description has been fetched, decoding continues in
				// OnParseValueGetDescriptionComplete; this method returns before the operation
				// completes.
				BeginGetDescriptionFromEncoding(value.TypeId, false, OnParseValueGetDescriptionComplete, result);
				return result;
			}
			
			try
			{
                // Parsing runs under the cache lock, so decodes are serialized with every cache
                // update.
                lock (m_lock)
                {
                    result.Result = Parse(result.Description, result.Value);
                }

				// signal completion.
				result.OperationCompleted();
			}
			catch (Exception e)
			{
				result.Fault(e);
			}

			return result;
        }

		/// <summary>
		/// Finishes an asynchronous operation that converts a byte array into a value using its encodable type information.
		/// </summary>
		/// <param name="result">The result from the corresponding begin call.</param>
		/// <returns> The parsed value.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="result" /> is null.</exception>
        public GenericEncodeableObject EndParseValue(IAsyncResult result)
        {
            ParseValueAsyncState ar = result as ParseValueAsyncState;

            if (ar == null)
            {
                throw new ArgumentNullException("result");
            }

            AsyncResultBase.WaitForComplete(result);

            return ar.Result;
        }
		
		/// <summary>
		/// Handles a completion for an asynchronous GetDescriptionFromEncoding operation.
		/// </summary>
		/// <param name="result">The result.</param>
		private void OnParseValueGetDescriptionComplete(IAsyncResult result)
		{
			ParseValueAsyncState ar = (ParseValueAsyncState)result.AsyncState;

			try
			{
				DataTypeDescription description = EndGetDescriptionFromEncoding(result);

				if (!Object.ReferenceEquals(ar.Session, Session))
				{
					ar.Fault(StatusCodes.BadOperationAbandoned);
					return;
				}

				ar.Description = description;

                lock (m_lock)
                {
                    ar.Result = Parse(ar.Description, ar.Value);
                }

				// signal completion.
				ar.OperationCompleted();
			}
			catch (Exception e)
			{
				ar.Fault(e);
			}
		}
		
		/// <summary>
		/// Decodes an encoded value using the specified DataType Description.
		/// </summary>
		/// <param name="description">The DataType Description.</param>
		/// <param name="value">The encoded value.</param>
		/// <returns>
		/// A decoded value.
		/// </returns>
        private GenericEncodeableObject Parse(DataTypeDescription description, ExtensionObject value)
        {
			if (ExtensionObject.IsNull(value))
			{
				throw new ArgumentNullException("value");
			}

			// A body that has already been decoded is returned as it is, without checking it
			// against the description.
			if (value.Body is GenericEncodeableObject)
			{
                return (GenericEncodeableObject)value.Body;
			}

			#region Binary Type System

			if (description.Dictionary.TypeSystemId == ObjectIds.OPCBinarySchema_TypeSystem)
			{
				byte[] data = value.Body as byte[];

				if (data == null)
				{
					throw new StatusException(StatusCodes.BadDecodingError, "Cannot decode am OPC Binary value which is not a byte[].");
				}

				GenericDataType dataType = null;
				TypeDictionary dictionary = description.Dictionary.Schema as TypeDictionary;

				if (dictionary != null)
				{
					BinarySchemaBuilder builder = new BinarySchemaBuilder(dictionary);
					dataType = builder.NewTypeFromDictionary(new XmlQualifiedName(description.TypeName, description.Dictionary.NamespaceUri));
				}
				
				// assumes the type is a structure.
				if (dataType == null || (dataType.TypeClass != GenericDataTypeClass.Structured && dataType.TypeClass != GenericDataTypeClass.Union && dataType.TypeClass != GenericDataTypeClass.Enumerated))
				{
					throw new StatusException(StatusCodes.BadDecodingError, "The type cannot be mapped to a known structure.");
				}

				GenericStructureDataType structureDataType = (GenericStructureDataType)dataType;

                // The decoded type takes its encoding id from the value being decoded, not from
                // the cached description.
                structureDataType.BinaryEncodingNodeId = value.TypeId as ExpandedNodeId;

				using (BinaryDecoder decoder = new BinaryDecoder(data, MessageContext.GlobalContext))
				{
					return (GenericEncodeableObject)decoder.ReadGenericEncodeable(null, structureDataType);
				}
			}

			#endregion
			#region Xml Type System

			if (description.Dictionary.TypeSystemId == ObjectIds.XmlSchema_TypeSystem)
			{
				XmlElement data = value.Body as XmlElement;

				if (data == null)
				{
					throw new StatusException(StatusCodes.BadDecodingError, "Cannot decode am XML value which is not a XmlElement.");
				}

				GenericDataType dataType = null;
				XmlSchema schema = description.Dictionary.Schema as XmlSchema;

				if (schema != null)
				{
					XmlSchemaBuilder builder = new XmlSchemaBuilder(schema);
					dataType = builder.NewTypeFromDictionary(new XmlQualifiedName(description.TypeName, description.Dictionary.NamespaceUri));
				}
				
				// assumes the type is a structure.
				if (dataType == null || (dataType.TypeClass != GenericDataTypeClass.Structured && dataType.TypeClass != GenericDataTypeClass.Union && dataType.TypeClass != GenericDataTypeClass.Enumerated))
				{
					throw new StatusException(StatusCodes.BadDecodingError, "The type cannot be mapped to a known structure.");
				}

				GenericStructureDataType structureDataType = (GenericStructureDataType)dataType;

				structureDataType.XmlEncodingNodeId = value.TypeId as ExpandedNodeId;

				using (XmlDecoder decoder = new XmlDecoder(data, MessageContext.GlobalContext))
				{
					return (GenericEncodeableObject)decoder.ReadGenericEncodeable(null, structureDataType);
				}
			}

			#endregion

			throw new StatusException(StatusCodes.BadDecodingError, "TypeSystem is not supported.");
        }
		#endregion
		#region Private Classes
		/// <summary>
		/// Stores the state information for an asynchronous operation.
		/// </summary>
		private class GetDictionaryAsyncState : AsyncResultBase
		{
			public Session      Session;
			public ExpandedNodeId DictionaryId;
			public NodeId       TypeSystemId;
			public MemoryStream Stream;
			public int          Index;
			public int          BlockSize;
			public DataTypeDictionary Dictionary;
			
			public GetDictionaryAsyncState(AsyncCallback callback, object callbackData, int timeout)
			:
				base(callback, callbackData, timeout)
			{
			}
		}

		/// <summary>
		/// Stores the state information for an asynchronous operation.
		/// </summary>
		private class GetDescriptionFromEncodingAsyncState : AsyncResultBase
		{
			public Session          Session;
			public bool             DoNotUseCache;
            public ExpandedNodeId DataTypeId;
            public QualifiedName    EncodingName;
            public ExpandedNodeId EncodingId;
            public NodeId DescriptionId;
            public NodeId DictionaryId;
			public DataTypeDictionary   Dictionary;
			public DataTypeDescription  Description;
			
			public GetDescriptionFromEncodingAsyncState(AsyncCallback callback, object callbackData, int timeout)
			:
				base(callback, callbackData, timeout)
			{
			}
		}

		/// <summary>
		/// Stores the state information for an asynchronous operation.
		/// </summary>
		private class ParseValueAsyncState : AsyncResultBase
		{
			public Session Session;
            public ExtensionObject Value;
			public DataTypeDescription Description;
            public GenericEncodeableObject Result;
			
			public ParseValueAsyncState(AsyncCallback callback, object callbackData, int timeout)
			:
				base(callback, callbackData, timeout)
			{
			}
		}
		#endregion
    }
	#endregion
}
