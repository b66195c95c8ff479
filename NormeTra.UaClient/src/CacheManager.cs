using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    /// <summary>
    /// Caches type hierarchy to improve interaction with a server.
    /// </summary>
    public class CacheManager : ITypeTable
    {
        #region Private Members

        private Session m_session;
        private object m_lock = new object();
        /// <summary>
        /// Keyed by node id; filled by Find on the first request for a node and never refreshed
        /// until Clear is called. Guarded by m_lock, like every other dictionary here.
        /// </summary>
        private Dictionary<NodeId, CacheItem> m_cache;
        /// <summary>
        /// Built lazily on the first FindReferenceType call by walking HasSubtype down from
        /// References; a null value means it has not been built yet.
        /// </summary>
        private Dictionary<QualifiedName, CacheItem> m_referenceTypeNames;
        /// <summary>
        /// Keyed by data type id, not by the variable id passed in, so every variable of one data
        /// type shares one entry.
        /// </summary>
        private Dictionary<NodeId, List<NodeId>> m_availableEncodings;
        /// <summary>
        /// Keyed by the EnumStrings or EnumValues property id. EnumStrings arrays are stored
        /// converted, with each index used as the value.
        /// </summary>
        private Dictionary<NodeId, EnumValueType[]> m_enumeratedValues;

        /// <summary>
        /// One cached node. Parent is filled on demand: the supertype for types, and the data type
        /// for encodings.
        /// </summary>
        private class CacheItem
        {
            public NodeId NodeId;
            public QualifiedName BrowseName;
            public string DisplayText;
            public bool IsType;
            public CacheItem Parent;
            /// <summary>
            /// Holds only the attributes the server answered with a Good status, so a missing key
            /// means the read failed or the attribute does not apply to the node class.
            /// </summary>
            public Dictionary<UInt32, Variant> AttributeValues { get; set; }
            /// <summary>
            /// Maps a joined browse path to its translated target. A null target is cached as well,
            /// so failed paths are not sent to the server again.
            /// </summary>
            public Dictionary<string, NodeId> BrowsePaths { get; set; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        public CacheManager(Session session)
        {
            m_session = session;

            m_cache = new Dictionary<NodeId, CacheItem>();

            // initialize default request settings.
            DefaultRequestSettings = new RequestSettings();
            // The cache needs no diagnostics, and a shorter timeout than the 30000 ms class
            // default keeps lookups from blocking callers for long.
            DefaultRequestSettings.DiagnosticsMasks = DiagnosticsMasks.None;
            DefaultRequestSettings.OperationTimeout = 5000;
            DefaultRequestSettings.RequestId = 0;
            // Zero here replaces the UInt16.MaxValue default; the cache does not read this value
            // itself.
            DefaultRequestSettings.MaxOperationsPerRequest = 0;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// The settings used to send requests to the server via the session object.
        /// </summary>
        /// <returns>The default settings.</returns>
        public RequestSettings DefaultRequestSettings { get; set; }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the display text for the node (browse or display name).
        /// </summary>
        /// <param name="nodeId">The node.</param>
        /// <returns>The display text.</returns>
        public string GetDisplayText(ExpandedNodeId nodeId)
        {
            if (NodeId.IsNull(nodeId))
            {
                return String.Empty;
            }

            // Absolute ids point at another server, which this cache never queries, so the id text
            // is returned as it stands.
            if (nodeId.IsAbsolute)
            {
                return nodeId.ToString();
            }

            return GetDisplayText((NodeId)nodeId);
        }

        /// <summary>
        /// Returns the display text for the node (browse or display name).
        /// </summary>
        /// <param name="nodeId">The node.</param>
        /// <returns>The display text.</returns>
        public string GetDisplayText(NodeId nodeId)
        {
            if (NodeId.IsNull(nodeId))
            {
                return String.Empty;
            }

            // access the cached value.
            CacheItem item = Find(nodeId);

            // error retrieving value - return the node identifier.
            if (item == null)
            {
                // If the read failed, the id text is returned so callers always get something they
                // can show.
                return nodeId.ToString();
            }

            // return the cached value.
            return item.DisplayText;
        }

        /// <summary>
        /// Return the target of a path.
        /// </summary>
        /// <param name="rootId">The starting node.</param>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>The target if found; null otherwise.</returns>
        public NodeId GetDisplayText(NodeId rootId, string browsePath)
        {
            return GetNodeId(rootId, AbsoluteName.ToQualifiedNames(browsePath));
        }

        /// <summary>
        /// Return the target of a path.
        /// </summary>
        /// <param name="rootId">The starting node.</param>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>The target if found; null otherwise.</returns>
        public NodeId GetNodeId(NodeId rootId, params QualifiedName[] browsePath)
        {
            if (NodeId.IsNull(rootId))
            {
                return null;
            }

            // look up the item.
            CacheItem item = FindTarget(rootId, browsePath);

            if (item == null)
            {
                return null;
            }

            return item.NodeId;
        }

        /// <summary>
        /// Returns the display text a node identifier corresponding to an enumerated value.
        /// </summary>
        /// <param name="nodeId">The node being represented by the value.</param>
        /// <param name="value">The value taken by a variable.</param>
        /// <returns>The enumerated value if found; null otherwise.</returns>
        public string GetEnumerationText(NodeId nodeId, DataValue value)
        {
            if (NodeId.IsNull(nodeId))
            {
                return null;
            }

            if (StatusCode.IsBad(value.StatusCode))
            {
                return value.ToString();
            }

            // A value that does not convert to int becomes -1; the text of the value is then used
            // when no entry matches.
            return GetEnumerationText(nodeId, value.GetValue<int>(-1), value.ToString());
        }

        /// <summary>
        /// Returns the display text corresponding to an enumerated value.
        /// </summary>
        /// <param name="nodeId">The node being represented by the value.</param>
        /// <param name="value">The value taken by a variable.</param>
        /// <returns>The enumerated value if found; null otherwise.</returns>
        public string GetEnumerationText(NodeId nodeId, Variant value)
        {
            if (NodeId.IsNull(nodeId))
            {
                return null;
            }

            return GetEnumerationText(nodeId, value.GetValue<int>(-1), value.ToString());
        }

        /// <summary>
        /// Returns the display text corresponding to an enumerated value.
        /// </summary>
        /// <param name="nodeId">The node being represented by the value.</param>
        /// <param name="enumValue">The enumeration value</param>
        /// <param name="defaultText">The text to return if no display text is defined for the enumeration value.</param>
        /// <returns>The enumerated value if found; null otherwise.</returns>
        public string GetEnumerationText(NodeId nodeId, int enumValue, string defaultText)
        {
            // Looks for EnumStrings or EnumValues on the node first, then on its DataType. It
            // returns null only when the node or its DataType attribute cannot be read; every
            // other miss returns defaultText.
            if (NodeId.IsNull(nodeId))
            {
                return null;
            }

            // get the cached item for the node.
            CacheItem item = Find(nodeId);

            // cannot access node.
            if (item == null)
            {
                return null;
            }

            NodeId propertyId = null;

            // check for enum strings browse path.
            propertyId = Translate(item, new QualifiedName("EnumStrings"));

            if (propertyId != null)
            {
                string text = GetEnumerationText(propertyId, enumValue);

                if (text == null)
                {
                    return defaultText;
                }

                return text;
            }

            // check for enum values browse path.
            propertyId = Translate(item, new QualifiedName("EnumValues"));

            // get the enumeration value.
            if (propertyId != null)
            {
                string text = GetEnumerationText(propertyId, enumValue);

                if (text == null)
                {
                    return defaultText;
                }

                return text;
            }

            // get the data type.
            Variant dataTypeValue;

            // Objects and other nodes without a DataType attribute end here with null, not with
            // defaultText.
            if (!item.AttributeValues.TryGetValue(Attributes.DataType, out dataTypeValue))
            {
                return null;
            }

            NodeId dataTypeId = dataTypeValue.GetValue<NodeId>(null);

            // no enumeration present.
            if (NodeId.IsNull(dataTypeId))
            {
                return defaultText;
            }

            // find the data type.
            item = Find(dataTypeId);

            // no enumeration present.
            if (item == null)
            {
                return defaultText;
            }

            // check for enum strings browse path.
            propertyId = Translate(item, new QualifiedName("EnumStrings"));

            // get the enumeration strings.
            if (propertyId != null)
            {
                string text = GetEnumerationText(propertyId, enumValue);

                if (text == null)
                {
                    return defaultText;
                }

                return text;
            }

            // check for enum values browse path.
            propertyId = Translate(item, new QualifiedName("EnumValues"));

            // get the enumeration values.
            if (propertyId != null)
            {
                string text = GetEnumerationText(propertyId, enumValue);

                if (text == null)
                {
                    return defaultText;
                }

                return text;
            }

            // no enumeration present.
            return defaultText;
        }

        /// <summary>
        /// Returns the encodings available for the specified data type.
        /// </summary>
        /// <param name="nodeId">The data type being read/written.</param>
        /// <returns>The list of encodings.</returns>
        public List<NodeId> GetAvailableDataEncodings(NodeId nodeId)
        {
            if (NodeId.IsNull(nodeId))
            {
                return null;
            }

            // get the cached item for the node.
            CacheItem item = Find(nodeId);

            // cannot access node.
            if (item == null)
            {
                return null;
            }

            // get the node class.
            Variant nodeClassValue;

            if (!item.AttributeValues.TryGetValue(Attributes.NodeClass, out nodeClassValue))
            {
                return null;
            }

            // Variables resolve to their DataType attribute, and DataType nodes use their own id.
            // Every other node class returns null.
            NodeId dataTypeId = null;

            // get the data type for a variable.
            if (nodeClassValue.GetValue<int>(0) == (int)NodeClass.Variable)
            {
                // get the data type.
                Variant dataTypeValue;

                if (!item.AttributeValues.TryGetValue(Attributes.DataType, out dataTypeValue))
                {
                    return null;
                }

                dataTypeId = dataTypeValue.GetValue<NodeId>(null);
            }

            // get the data type encoding.
            else if (nodeClassValue.GetValue<int>(0) == (int)NodeClass.DataType)
            {
                dataTypeId = item.NodeId;
            }

            // unknown node class.
            else
            {
                return null;
            }

            // no data type.
            if (NodeId.IsNull(dataTypeId))
            {
                return null;
            }

            // check if cached.
            List<NodeId> encodings = null;

            lock (m_lock)
            {
                // Returns the cached list instance, so a caller that changes it changes the cache
                // too.
                if (m_availableEncodings != null && m_availableEncodings.TryGetValue(dataTypeId, out encodings))
                {
                    return encodings;
                }
            }

            // construct a browse context.
            BrowseContext context = new BrowseContext();
            context.ReferenceTypeId = ReferenceTypeIds.HasEncoding;
            context.BrowseDirection = BrowseDirection.Forward;
            context.IncludeSubtypes = true;
            context.NodeClassMask = 0;
            context.ResultMask = 0;

            // The continuation point is ignored, so only the first page of encodings is kept. This
            // Browse call is not inside try/catch, so a server error reaches the caller.
            byte[] cpId = null;

            // browse.
            List<ReferenceDescription> references = m_session.Browse(
                dataTypeId,
                context,
                DefaultRequestSettings,
                out cpId);

            // convert to a list of node ids.
            encodings = new List<NodeId>();

            foreach (ReferenceDescription reference in references)
            {
                // Encodings on another server cannot be cast to a local NodeId, so they are left
                // out.
                if (!reference.NodeId.IsAbsolute)
                {
                    encodings.Add((NodeId)reference.NodeId);
                }
            }

            // store encodings in cache.
            lock (m_lock)
            {
                if (m_availableEncodings == null)
                {
                    m_availableEncodings = new Dictionary<NodeId, List<NodeId>>();
                }

                m_availableEncodings[dataTypeId] = encodings;
            }

            // return result.
            return encodings;
        }

        /// <summary>
        /// Returns the specified attribute if it is cached.
        /// </summary>
        /// <typeparam name="T">The type of the attribute.</typeparam>
        /// <param name="nodeId">The node id.</param>
        /// <param name="attributeId">The attribute id.</param>
        /// <param name="defaultValue">The default value to return.</param>
        /// <returns>The value of the attribute if found; the default otherwise.</returns>
        public T GetAttribute<T>(NodeId nodeId, uint attributeId, T defaultValue)
        {
            if (NodeId.IsNull(nodeId))
            {
                return defaultValue;
            }

            CacheItem item = Find(nodeId);

            if (item == null)
            {
                return defaultValue;
            }

            Variant value;

            if (item.AttributeValues.TryGetValue(attributeId, out value))
            {
                return value.GetValue<T>(defaultValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void Clear()
        {
            lock (m_lock)
            {
                if (m_cache != null)
                {
                    m_cache.Clear();
                }

                if (m_availableEncodings != null)
                {
                    m_availableEncodings.Clear();
                }

                if (m_enumeratedValues != null)
                {
                    m_enumeratedValues.Clear();
                }

                if (m_referenceTypeNames != null)
                {
                    m_referenceTypeNames = null;
                }
            }
        }

        /// <summary>
        /// Updates the cache with a new definition for the specified node.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        public void Clear(NodeId nodeId)
        {
            // A null id throws here, while most other public methods return a default value for
            // one.
            if (NodeId.IsNull(nodeId))
            {
                throw new ArgumentNullException("nodeId");
            }

            lock (m_lock)
            {
                // remove associated items.
                if (m_availableEncodings != null)
                {
                    m_availableEncodings.Remove(nodeId);
                }

                if (m_enumeratedValues != null)
                {
                    m_enumeratedValues.Remove(nodeId);
                }

                // remove reference type name entry.
                if (m_referenceTypeNames != null)
                {
                    CacheItem item = null;

                    // The item is looked up before it is removed, because the reference type name
                    // entry can only be found through its BrowseName.
                    if (m_cache.TryGetValue(nodeId, out item))
                    {
                        if (item != null && item.IsType)
                        {
                            m_referenceTypeNames = null;
                        }
                    }
                }

                // finally remove from main cache.
                if (m_cache != null)
                {
                    m_cache.Remove(nodeId);
                }
            }
        }
        #endregion
        #region ITypeTable Members

        /// <summary>
        /// Returns true if the type is already known.
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <returns>True if the type is known.</returns>
        public bool IsKnown(ExpandedNodeId typeId)
        {
            // Absolute ids refer to another server and are never treated as known.
            if (typeId == null || typeId.IsAbsolute)
            {
                return false;
            }

            return IsKnown((NodeId)typeId);
        }

        /// <summary>
        /// Returns true if the type is already known.
        /// </summary>
        /// <param name="typeId">The type id.</param>
        /// <returns>True if the type is known.</returns>
        public bool IsKnown(NodeId typeId)
        {
            // Find reads from the server on a cache miss, so this can block on the network even
            // for a type that is not known.
            CacheItem item = Find(typeId);

            if (item == null)
            {
                return false;
            }

            return item.IsType;
        }

        /// <summary>
        /// Gets the id of the supertype.
        /// </summary>
        /// <param name="typeId">Type id.</param>
        /// <returns>The super type; null if not found.</returns>
        public NodeId FindSuperType(ExpandedNodeId typeId)
        {
            if (typeId == null || typeId.IsAbsolute)
            {
                return null;
            }

            return FindSuperType((NodeId)typeId);
        }

        /// <summary>
        /// Gets the id of the supertype.
        /// </summary>
        /// <param name="typeId">Type id.</param>
        /// <returns>The super type; null if not found.</returns>
        public NodeId FindSuperType(NodeId typeId)
        {
            CacheItem item = Find(typeId);

            if (item == null || !item.IsType)
            {
                return null;
            }

            // The parent is cached on the item after one inverse HasSubtype browse, so later calls
            // use no network.
            if (item.Parent == null)
            {
                CacheItem parent = Find(typeId, ReferenceTypeIds.HasSubtype, true);

                if (parent == null)
                {
                    return null;
                }

                item.Parent = parent;
            }

            // Only the first inverse HasSubtype reference is followed; it is the one used as the
            // supertype.
            return item.Parent.NodeId;
        }

        /// <summary>
        /// Checks if the subType is the same type or subtype of the superType.
        /// </summary>
        /// <param name="subTypeId">The subtype.</param>
        /// <param name="superTypeId">The supertype.</param>
        /// <returns>True if the sub type is or is derived from the super type.</returns>
        public bool IsTypeOf(ExpandedNodeId subTypeId, ExpandedNodeId superTypeId)
        {
            if (subTypeId == null || subTypeId.IsAbsolute || superTypeId == null || superTypeId.IsAbsolute)
            {
                return false;
            }

            return IsTypeOf((NodeId)subTypeId, (NodeId)superTypeId);
        }

        /// <summary>
        /// Checks if the subType is the same type or subtype of the superType.
        /// </summary>
        /// <param name="subTypeId">The subtype.</param>
        /// <param name="superTypeId">The supertype.</param>
        /// <returns>True if the sub type is or is derived from the super type.</returns>
        public bool IsTypeOf(NodeId subTypeId, NodeId superTypeId)
        {
            // Walks up the supertype chain and caches each Parent link it finds. For example,
            // A→B→C with superTypeId C makes two browses the first time and none after that.
            CacheItem item = Find(subTypeId);

            if (item == null || !item.IsType)
            {
                return false;
            }

            while (true)
            {
                // Uses == on NodeId, so a match depends on how that operator compares ids.
                if (item.NodeId == superTypeId)
                {
                    return true;
                }

                if (item.Parent != null)
                {
                    item = item.Parent;
                    continue;
                }

                CacheItem subType = Find(item.NodeId, ReferenceTypeIds.HasSubtype, true);

                if (subType == null)
                {
                    break;
                }

                item.Parent = subType;
                item = subType;
            }

            return false;
        }

        /// <summary>
        /// Returns a the browse name for a reference type being used.
        /// </summary>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <returns>The browse name if found; QualifiedName.Null otherwise.</returns>
        public QualifiedName FindReferenceTypeName(NodeId referenceTypeId)
        {
            CacheItem item = Find(referenceTypeId);

            if (item == null || !item.IsType)
            {
                return QualifiedName.Null;
            }

            return item.BrowseName;
        }

        /// <summary>
        /// Returns a the id for a browse name being used.
        /// </summary>
        /// <param name="referenceTypeName">The reference type name.</param>
        /// <returns>The id if found; NodeId.Null otherwise.</returns>
        public NodeId FindReferenceType(QualifiedName referenceTypeName)
        {
            // The walk is done outside the lock, so several threads may each build a dictionary;
            // only the first one stored is kept.
            Dictionary<QualifiedName, CacheItem> referenceTypeNames = m_referenceTypeNames;

            if (referenceTypeNames == null)
            {
                referenceTypeNames = new Dictionary<QualifiedName, CacheItem>();
                // Recursively browses HasSubtype from References. Names that collide are
                // overwritten by whichever type is met last.
                FindReferenceTypes(referenceTypeNames, ReferenceTypeIds.References);
            }

            lock (m_lock)
            {
                if (m_referenceTypeNames == null)
                {
                    m_referenceTypeNames = referenceTypeNames;
                }

                CacheItem item;

                if (!m_referenceTypeNames.TryGetValue(referenceTypeName, out item))
                {
                    return null;
                }

                return item.NodeId;
            }
        }

        /// <summary>
        /// Returns a data type supported by an encoding.
        /// </summary>
        /// <param name="encodingId">The encoding id.</param>
        /// <returns>The data type id if found; NodeId.Null otherwise.</returns>
        public NodeId FindDataTypeId(ExpandedNodeId encodingId)
        {
            if (encodingId == null || encodingId.IsAbsolute)
            {
                return null;
            }

            return FindDataTypeId((NodeId)encodingId);
        }

        /// <summary>
        /// Returns a data type supported by an encoding.
        /// </summary>
        /// <param name="encodingId">The encoding id.</param>
        /// <returns>The data type id if found; NodeId.Null otherwise.</returns>
        public NodeId FindDataTypeId(NodeId encodingId)
        {
            CacheItem item = Find(encodingId);

            if (item == null)
            {
                return null;
            }

            // For an encoding node, Parent stores the data type found through an inverse
            // HasEncoding reference, not a supertype.
            if (item.Parent == null)
            {
                CacheItem parent = Find(encodingId, ReferenceTypeIds.HasEncoding, true);

                if (parent == null)
                {
                    return null;
                }

                item.Parent = parent;
            }

            return item.Parent.NodeId;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Returns the enuemration strings for the specified property.
        /// </summary>
        /// <param name="propertyId">The property id.</param>
        /// <param name="enumValue">The value to find.</param>
        /// <returns>The display text if found; null otherwise.</returns>
        private string GetEnumerationText(NodeId propertyId, int enumValue)
        {
            EnumValueType[] values = null;

            // lookup final enumeration strings.
            lock (m_lock)
            {
                // On a cache hit with no matching value, execution does not return here; it falls
                // through and reads the server again.
                if (m_enumeratedValues != null && m_enumeratedValues.TryGetValue(propertyId, out values))
                {
                    for (int ii = 0; ii < values.Length; ii++)
                    {
                        if (values[ii].Value == enumValue)
                        {
                            if (values[ii].DisplayName != null)
                            {
                                return values[ii].DisplayName.Text;
                            }
                        }
                    }
                }
            }

            // read from the server.
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection();

            nodesToRead.Add(new ReadValueId()
            {
                NodeId = propertyId,
                AttributeId = Attributes.Value
            });

            List<DataValue> results = null;

            try
            {
                results = m_session.Read(nodesToRead, 0, TimestampsToReturn.Neither, DefaultRequestSettings);
            }
            catch (Exception)
            {
                return null;
            }

            // Read errors return null above, but a Bad status result passes through here and
            // yields null values, which are then not cached.
            LocalizedText[] texts = results[0].GetValue<LocalizedText[]>(null);

            if (texts != null)
            {
                values = new EnumValueType[texts.Length];

                for (int ii = 0; ii < texts.Length; ii++)
                {
                    // An EnumStrings index is the enum value. For example, {"Off","On"} gives
                    // 0→Off and 1→On.
                    values[ii] = new EnumValueType()
                    {
                        DisplayName = texts[ii],
                        Value = ii
                    };
                }
            }
            else
            {
                values = results[0].GetValue<EnumValueType[]>(null);
            }

            // check if something was returned.
            if (values != null)
            {
                lock (m_lock)
                {
                    // cache value on success.
                    if (m_enumeratedValues == null)
                    {
                        m_enumeratedValues = new Dictionary<NodeId, EnumValueType[]>();
                    }

                    m_enumeratedValues[propertyId] = values;

                    for (int ii = 0; ii < values.Length; ii++)
                    {
                        if (values[ii].Value == enumValue)
                        {
                            if (values[ii].DisplayName != null)
                            {
                                return values[ii].DisplayName.Text;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Translates a browse path for the specified node.
        /// </summary>
        /// <param name="item">The item to translate from.</param>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>The target node; null if the path is not valid.</returns>
        private NodeId Translate(CacheItem item, params QualifiedName[] browsePath)
        {
            // check for null.
            if (item == null)
            {
                // Callers must pass a cached item. FindTarget checks Find's result for null before
                // passing it.
                throw new ArgumentNullException( "item");
            }

            // no target.
            if (browsePath == null || browsePath.Length == 0)
            {
                return item.NodeId;
            }

            NodeId targetId = null;

            // check cached paths.
            string key = AbsoluteName.ToString(browsePath);

            lock (m_lock)
            {
                if (item.BrowsePaths != null && item.BrowsePaths.TryGetValue(key, out targetId))
                {
                    return targetId;
                }
            }
            
            // translate path.
            targetId = Translate(item.NodeId, browsePath);

            // cache result.
            lock (m_lock)
            {
                if (item.BrowsePaths == null)
                {
                    item.BrowsePaths = new Dictionary<string, NodeId>();
                }

                item.BrowsePaths[key] = targetId;
            }

            // return result.
            return targetId;
        }

        /// <summary>
        /// Translates a browse path for the specified node.
        /// </summary>
        /// <param name="rootId">The root node id.</param>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>The target node; null if the path is not valid.</returns>
        private NodeId Translate(NodeId rootId, params QualifiedName[] browsePath)
        {
            // no target.
            if (browsePath == null || browsePath.Length == 0)
            {
                return rootId;
            }

            // build a browse path.
            List<BrowsePath> pathsToTranslate = new List<BrowsePath>();

            pathsToTranslate.Add(new BrowsePath()
            {
                StartingNode = rootId
            });

            for (int ii = 0; ii < browsePath.Length; ii++)
            {
                // Each step follows hierarchical references and their subtypes forward, matching
                // by browse name only.
                pathsToTranslate[0].RelativePath.Elements.Add(new RelativePathElement()
                {
                    ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences,
                    IsInverse = false,
                    IncludeSubtypes = true,
                    TargetName = browsePath[ii]
                });
            }

            List<BrowsePathResult> results = null;

            try
            {
                results = m_session.TranslateBrowsePath(pathsToTranslate, DefaultRequestSettings);
            }
            catch (Exception)
            {
                return null;
            }

            // check for bad paths.
            if (StatusCode.IsBad(results[0].StatusCode) || results[0].Targets.Count == 0)
            {
                return null;
            }

            // check if redirected to another server.
            if (results[0].Targets[0].RemainingPathIndex < (uint)Int32.MaxValue || results[0].Targets[0].TargetId.IsAbsolute)
            {
                return null;
            }

            // success.
            return (NodeId)results[0].Targets[0].TargetId;
        }

        /// <summary>
        /// Finds the specified target for the root node.
        /// </summary>
        /// <param name="rootId">The root id.</param>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>The target node if found; null otherwise.</returns>
        private CacheItem FindTarget(NodeId rootId, params QualifiedName[] browsePath)
        {
            // look up the value in the cache.
            CacheItem item = Find(rootId);

            if (item == null)
            {
                return null;
            }

            // translate the path.
            if (browsePath != null && browsePath.Length > 0)
            {
                NodeId targetId = Translate(item, browsePath);

                if (targetId == null)
                {
                    return null;
                }

                return Find(targetId);
            }

            return item;
        }

        /// <summary>
        /// Finds a node in the address space.
        /// </summary>
        /// <param name="nodeId">The node.</param>
        /// <returns>The node if found; null otherwise.</returns>
        private CacheItem Find(NodeId nodeId)
        {
            CacheItem item = null;

            lock (m_lock)
            {
                // A cached item is returned even if some of its attributes failed to read.
                // Clear(nodeId) forces a fresh read.
                if (m_cache.TryGetValue(nodeId, out item))
                {
                    return item;
                }
            }

            // construct a request.
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection();

            // Reads every attribute id from NodeId through 27 in one request. Attributes that do
            // not apply to the node class fail and are left out.
            for (uint ii = Attributes.NodeId; ii <= 27; ii++)
            {
                nodesToRead.Add(new ReadValueId()
                {
                    NodeId = nodeId,
                    AttributeId = ii
                });
            }

            // read from the server.
            List<DataValue> results = null;

            try
            {
                results = m_session.Read(nodesToRead,
                    0,
                    TimestampsToReturn.Neither,
                    DefaultRequestSettings);
            }
            catch (Exception)
            {
                return null;
            }

            // save results in cache.
            item = new CacheItem() { NodeId = nodeId };
            item.AttributeValues = new Dictionary<uint, Variant>();

            // save attribute values in cache.
            for (int ii = 0; ii < nodesToRead.Count; ii++)
            {
                // Results are matched to requests by index, which relies on the server answering
                // in request order.
                if (StatusCode.IsGood(results[ii].StatusCode))
                {
                    item.AttributeValues[nodesToRead[ii].AttributeId] = results[ii].WrappedValue;
                }
            }

            // update the browse name.
            Variant browseNameValue;

            if (item.AttributeValues.TryGetValue(Attributes.BrowseName, out browseNameValue))
            {
                item.BrowseName = browseNameValue.GetValue<QualifiedName>(QualifiedName.Null);
            }

            // update the display text.
            Variant displayNameValue;

            // With neither a DisplayName nor a BrowseName, the node id text is shown. With a
            // BrowseName but no DisplayName, the Variant is left at its default and its ToString
            // is used.
            if (!item.AttributeValues.TryGetValue(Attributes.DisplayName, out displayNameValue) && QualifiedName.IsNull(item.BrowseName))
            {
                displayNameValue = new Variant(nodeId, TypeInfo.Scalars.NodeId);
            }

            item.DisplayText = displayNameValue.ToString();

            // check for types.
            Variant nodeClassValue;

            if (item.AttributeValues.TryGetValue(Attributes.NodeClass, out nodeClassValue))
            {
                switch ((NodeClass)nodeClassValue.GetValue<int>(0))
                {
                    case NodeClass.ObjectType:
                    case NodeClass.ReferenceType:
                    case NodeClass.DataType:
                    case NodeClass.VariableType:
                    {
                        // Only these four node classes count as types for the ITypeTable methods.
                        item.IsType = true;
                        break;
                    }
                }
            }

            // save value in cache.
            lock (m_lock)
            {
                m_cache[nodeId] = item;
            }

            // return items.
            return item;
        }

        /// <summary>
        /// Finds the linked note in the address space.
        /// </summary>
        /// <param name="nodeId">The node.</param>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <param name="isInverse">True if the reference should be inverted.</param>
        /// <returns>The node if found; null otherwise.</returns>
        private CacheItem Find(NodeId nodeId, NodeId referenceTypeId, bool isInverse)
        {
            // construct a browse context.
            BrowseContext context = new BrowseContext();
            context.BrowseDirection = (isInverse)?BrowseDirection.Inverse:BrowseDirection.Forward;
            context.ReferenceTypeId = referenceTypeId;
            context.IncludeSubtypes = true;
            context.NodeClassMask = 0;
            context.ResultMask = 0;

            byte[] cpId = null;

            // browse.
            List<ReferenceDescription> references = null;
            
            try
            {
                references = m_session.Browse(
                    nodeId,
                    context,
                    DefaultRequestSettings,
                    out cpId);
            }
            catch (Exception)
            {
                // ignore errors.
                return null;
            }

            // Returns the first local target; any further references are ignored. The continuation
            // point is not followed.
            foreach (ReferenceDescription reference in references)
            {
                if (reference.NodeId != null && !reference.NodeId.IsAbsolute)
                {
                    return Find((NodeId)reference.NodeId);
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the linked note in the address space.
        /// </summary>
        /// <param name="nodeId">The node.</param>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <param name="isInverse">True if the reference should be inverted.</param>
        /// <returns>The node if found; null otherwise.</returns>
        private List<CacheItem> FindChildren(NodeId nodeId, NodeId referenceTypeId, bool isInverse)
        {
            // construct a browse context.
            BrowseContext context = new BrowseContext();
            context.BrowseDirection = (isInverse) ? BrowseDirection.Inverse : BrowseDirection.Forward;
            context.ReferenceTypeId = referenceTypeId;
            context.IncludeSubtypes = true;
            context.NodeClassMask = 0;
            context.ResultMask = 0;

            byte[] cpId = null;

            // browse.
            List<ReferenceDescription> references = null;

            try
            {
                references = m_session.Browse(
                    nodeId,
                    context,
                    DefaultRequestSettings,
                    out cpId);
            }
            catch (Exception)
            {
                // ignore errors.
                return null;
            }

            List<CacheItem> children = new List<CacheItem>();
            
            // Targets that cannot be read are skipped, so the list may be shorter than the browse
            // result.
            foreach (ReferenceDescription reference in references)
            {
                if (reference.NodeId != null && !reference.NodeId.IsAbsolute)
                {
                    CacheItem child = Find((NodeId)reference.NodeId); 
                    
                    if (child != null)
                    {
                        children.Add(child);
                    }
                }
            }

            return children;
        }

        /// <summary>
        /// Returns a dictionary of the reference type names and ids.
        /// </summary>
        /// <param name="referenceTypeNames">The reference type names.</param>
        /// <param name="parentId">The parent node id.</param>
        private void FindReferenceTypes(Dictionary<QualifiedName, CacheItem> referenceTypeNames, NodeId parentId)
        {
            List<CacheItem> children = FindChildren(parentId, ReferenceTypeIds.HasSubtype, false);

            if (children == null || children.Count == 0)
            {
                return;
            }

            foreach (CacheItem child in children)
            {
                // Keyed by browse name; duplicate names across namespaces replace each other.
                referenceTypeNames[child.BrowseName] = child;
                FindReferenceTypes(referenceTypeNames, child.NodeId);
            }
        }
        #endregion
    }
}
