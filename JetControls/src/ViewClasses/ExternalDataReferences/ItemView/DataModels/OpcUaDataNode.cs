/*
 * Represents one Object or Variable node of an OPC UA server's address space as a tree item,
 * wrapping the server's ReferenceDescription for it. Children are browsed through the session. A
 * child whose description is not yet resolved starts as a placeholder named UnknownName and is
 * filled in later by InitChildren from its parent's m_childDescriptions. Node attributes are read
 * lazily, under a lock, into a string dictionary that the Opc* properties, the compatibility
 * check, drag-and-drop XML and Save/Load all share. Load can restore that dictionary from XML, so
 * the node works without a connection.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace;
using NormeTra.UaBase;
using NormeTra.UaClient;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
	[DebuggerDisplay("Id={Id}, ParentId={ParentId}, Level={Level}, Name={FullName}, HasInitAttributes={m_hasInitAttributes}")]
	public class OpcUaDataNode : BaseDataNode
    {
	    /// <summary>
	    /// Name given to placeholder children until InitChildren resolves their description;
	    /// FindNamedChildById and Load test for it.
	    /// </summary>
	    internal static string UnknownName = "<unknown>";
		
		private const string ImageBaseUri = "pack://application:,,,/JetControls;component/Resources/";

		/// <summary>
		/// Stays null for nodes rejected by Init's validity checks; attribute reads and
		/// RefreshValue then return early.
		/// </summary>
		private NormeTra.UaClient.Session m_session;
		private ReferenceDescription m_refDescr;
		/// <summary>
		/// Set once attributes were read or loaded, even if the read failed, so InitAttributes
		/// never reads twice.
		/// </summary>
		private bool m_hasInitAttributes;
		/// <summary>
		/// Cached icon; GetIcon builds it once and never rebuilds it, even if IsCompatible changes
		/// afterwards.
		/// </summary>
		private ImageSource m_icon;

	    /// <summary>
	    /// Last node id reported to the model; starts empty, so the first non-empty id read
	    /// triggers OnInitOpcNodeId.
	    /// </summary>
	    private string m_opcNodeId = "";
	    /// <summary>
	    /// Keys are attribute display texts, plus the DataType key with ".DisplayName",
	    /// ".Dimensions" and ".DimensionsCount" suffixes that UpdateAttributeList derives from the
	    /// Value read.
	    /// </summary>
	    private readonly Dictionary<string, string> m_dictAttributes = new Dictionary<string, string>();
	    /// <summary>
	    /// Guards attribute loading and value refreshing; Monitor is reentrant, so property getters
	    /// called inside InitAttributes can re-enter it.
	    /// </summary>
	    private readonly object m_lock = new object();

		public OpcUaDataModel Model { get { return DataModel as OpcUaDataModel; } }
		public override string FullName
		{
			get
			{
				// The cache is reset to null by InitChildren when a placeholder gets its real
				// name.
				if (!string.IsNullOrEmpty(m_sFullName))
				{
					return m_sFullName;
				}

				m_sFullName = Name;
				var pParent = ParentNode;
				// Prefixes ancestor names with dots; for example, a node "Temp" under "Line1"
				// under "Objects" becomes "Objects.Line1.Temp".
				while (pParent != null)
				{
					m_sFullName = pParent.Name + "." + m_sFullName;
					pParent = pParent.ParentNode;
				}

				return m_sFullName ?? (m_sFullName = "");
			}
        }

	    public ImageSource Icon
	    {
	        get { return GetIcon(); }
	    }

	    public string OpcNodeId
	    {
	        get
	        {
	            InitAttributes();
                var sNodeIdAttr = Attributes.GetDisplayText(Attributes.NodeId);
	            // The NodeId attribute is stored as the Value variant's text, so this is the
	            // string form of the node id.
	            var isFound = m_dictAttributes.TryGetValue(sNodeIdAttr, out var sNodeId);
	            if (!isFound)
	            {
	                sNodeId = "";
	            }

	            // m_opcNodeId is only ever assigned strings, so this guard returns early only if a
	            // null value came from the dictionary.
	            if (m_opcNodeId == null)
	            {
	                return "";
	            }
	            // The model is notified only when the id changes, not on every read of the
	            // property.
	            var isDifferent = !m_opcNodeId.Equals(sNodeId);
	            m_opcNodeId = sNodeId;
	            if (isDifferent)
	            {
	                Model.OnInitOpcNodeId(this, m_opcNodeId);
	            }
	            return m_opcNodeId;
	        }
	    }

	    public override string UniqeId
        {
            get { return OpcNodeId; }
        }

	    public string OpcDescription
	    {
	        get
	        {
	            InitAttributes();
	            var sDescrAttr = Attributes.GetDisplayText(Attributes.Description);
	            var isFound = m_dictAttributes.TryGetValue(sDescrAttr, out var sNodeId);
	            if (!isFound)
	            {
	                return "";
	            }
	            return sNodeId;
	        }
	    }

	    public string OpcDataTypeDisplayName
	    {
	        get
	        {
	            InitAttributes();
                // Derived in UpdateAttributeList from the Value variant's type, for example "Int32
                // [10]"; empty for non-variables.
                var sDescrAttr = Attributes.GetDisplayText(Attributes.DataType) + ".DisplayName";
	            var isFound = m_dictAttributes.TryGetValue(sDescrAttr, out var sDisplayName);
	            if (!isFound)
	            {
	                return "";
	            }

	            return sDisplayName;
	        }
	    }

	    public BuiltInType OpcDataType
	    {
	        get
	        {
	            InitAttributes();
                var sDataTypeAttr = Attributes.GetDisplayText(Attributes.DataType);
	            var isFound = m_dictAttributes.TryGetValue(sDataTypeAttr, out var sDataTypeText);
	            if (!isFound)
	            {
	                // Zero means no data type is known; InitAttributes and Load treat it as
	                // incompatible.
	                return (BuiltInType) 0;
	            }
	            // The dictionary stores the BuiltInType as an integer string, which is converted
	            // back here.
	            return (BuiltInType) JVConvert.toInt(sDataTypeText);
	        }
	    }

        private string OpcDataTypeDimensions
	    {
	        get
	        {
	            InitAttributes();
	            // Holds the bracketed sizes, such as "[3][4]"; an empty string means a scalar or
	            // an array without reported sizes.
	            var sDataTypeAttr = Attributes.GetDisplayText(Attributes.DataType) + ".Dimensions";
	            var isFound = m_dictAttributes.TryGetValue(sDataTypeAttr, out var sDimensions);
	            if (!isFound)
	            {
	                return "";
	            }

	            return sDimensions;
	        }
	    }

        private int OpcDataTypeDimensionsCount
        {
            get
            {
                InitAttributes();
                var sDataTypeAttr = Attributes.GetDisplayText(Attributes.DataType) + ".DimensionsCount";
                var isFound = m_dictAttributes.TryGetValue(sDataTypeAttr, out var sDimensionsCount);
				// A missing key is passed as an empty string, so the result depends on how
				// JVConvert.toInt handles "".
				return JVConvert.toInt(isFound ? sDimensionsCount : "");
            }
        }

        public string OpcCurrentValue
        {
            get
            {
				// register myself for refreshing its value when user is not controlling it anymore
	            Model?.RegisterRefreshNode(this);

				// Only Variable nodes read a Value attribute, so other node classes fall through
				// to the empty result.
				InitAttributes();
                var sValueAttr = Attributes.GetDisplayText(Attributes.Value);
				if (!m_dictAttributes.TryGetValue(sValueAttr, out var attributeValue) || attributeValue == null)
				{
					return string.Empty;
				}

				// restrict length to cut off large data arrays
				if (attributeValue.Length > 200)
				{
					return attributeValue.Substring(0, 200) + "...";
				}

				return attributeValue;
            }
			set
			{
                // Refreshes are dropped entirely while the model is not auto-refreshing values.
                if (!Model.AutoRefreshValues)
                {
                    return;
                }
                // The comparison goes through the getter, so it registers the node again and
                // compares against text cut to 200 characters plus "..." for long values.
                if (OpcCurrentValue.Equals(value))
                {
                    return;
                }

                var sValueAttr = Attributes.GetDisplayText(Attributes.Value);
                // The raw, untruncated value is stored; only the getter cuts it.
                m_dictAttributes[sValueAttr] = value;
                OnPropertyChanged("OpcCurrentValue");
            }
        }

        public string OpcNodeClass
        {
            get
            {
                // The node class is reported only when the description has a non-null identifier,
                // so placeholders return "".
                if (m_refDescr != null && m_refDescr.NodeId != null && m_refDescr.NodeId.Identifier != null)
                {
                    return m_refDescr.NodeClass.ToString();
                }

                return "";
            }
        }

        public ReferenceDescription OpcItemNode { get { return m_refDescr; } }

        public bool IsValid { get; private set; }
        private bool IsCompatible { get; set; }	    

	    /// <summary>
	    /// Creates a placeholder child without browsing: m_refDescr stays null until InitChildren
	    /// looks up the description stored by the parent under this node's Id.
	    /// </summary>
	    public OpcUaDataNode(OpcUaDataNode parentNode, int nLevel, OpcUaDataModel model, NormeTra.UaClient.Session session) : base(model)
		{
            // Ids come from the model, so a child's Id is always allocated after its parent's Id.
            Id = model.GetNextId();
            ParentId = parentNode?.Id ?? 0;
            IsValid = false;
            IsCompatible = false;

			ParentNode = parentNode;
			m_session = session;
			m_refDescr = null;

			Level = nLevel;
			m_name = UnknownName;
			IsCompatible = false;
		}

		/// <summary>
		/// Creates a node from a known description and browses its children; valid descendants
		/// created with full initialisation are also appended to nodes.
		/// </summary>
		public OpcUaDataNode(OpcUaDataNode parentNode, int nLevel, ReferenceDescription refDescr, OpcUaDataModel model, NormeTra.UaClient.Session session, bool initChildren, ref List<OpcUaDataNode> nodes) : base(model)
        {
            Init(parentNode, nLevel, refDescr, model, session, initChildren, ref nodes);
		}

	    /// <summary>
	    /// Child descriptions keyed by child Id; a placeholder child resolves its own description
	    /// here through GetChildDescription.
	    /// </summary>
	    private readonly Dictionary<int, ReferenceDescription> m_childDescriptions = new Dictionary<int, ReferenceDescription>();
	    private readonly List<OpcUaDataNode> m_childNodes = new List<OpcUaDataNode>();

	    private void Init(OpcUaDataNode parentNode, int nLevel, ReferenceDescription refDescr, OpcUaDataModel model, NormeTra.UaClient.Session session, bool initChildren, ref List<OpcUaDataNode> nodes)
		{
			Id = model.GetNextId();
			ParentId = parentNode != null ? parentNode.Id : 0;
			ParentNode = parentNode;
			IsValid = false;
			IsCompatible = false;

			// Only Object and Variable nodes are kept; anything else leaves IsValid false, and the
			// parent does not add it.
			if (!IsValidNodeClass(refDescr))
			{
				return;
			}

			IsValid = true;
			// && binds tighter than ||, so "Types" is excluded only when nLevel is below 1, while
			// "Views" is excluded at every level.
			if (nLevel < 1 && refDescr.BrowseName.Name.Equals("Types") || refDescr.BrowseName.Name.Equals("Views"))
			{
				IsValid = false;
			    return;
			}

			m_session = session;
			m_refDescr = refDescr;

			Level = nLevel;
			m_name = refDescr.DisplayName.Text;

			IsCompatible = false;

			// Browse all children of the node
			var nodeId = ExpandedNodeId.ToNodeId(refDescr.NodeId, session.NamespaceUris);
			byte[] pContinuationPoint;
			// Browsing may return a continuation point; BrowseNext is called until it is null or
			// the model shuts down.
			var childNodes = session.Browse(nodeId, OpcUaDataModel.BrowseContext, out pContinuationPoint);
			while (pContinuationPoint != null)
			{
			    if (model.WasShutDown)
			    {
			        break;
			    }
                childNodes.AddRange(session.BrowseNext(ref pContinuationPoint));
			}


			// Add the children
			foreach (var childDescr in childNodes)
			{
			    if (model.WasShutDown)
			    {
			        return;
			    }
                if (IsValidNodeClass(childDescr))
				{
					// Full recursion stops below level 2. A root at level 0 fully creates level 1
					// and level 2 nodes, but level 2 nodes create only placeholders at level 3.
					if (nLevel > 1)
					{
						initChildren = false; // dont recursively browse all nodes
					}

					if (initChildren)
					{
						var childNode = new OpcUaDataNode(this, Level + 1, childDescr, model, session, true, ref nodes);
						// Invalid fully created children are dropped, while placeholders are
						// always kept because their validity is unknown until expanded.
						if (childNode.IsValid)
						{
							nodes.Add(childNode);
							m_childNodes.Add(childNode);
							m_childDescriptions[childNode.Id] = childDescr;
						}
					}
					else
					{
						var childNode = new OpcUaDataNode(this, Level + 1, model, session);
						nodes.Add(childNode);
						m_childNodes.Add(childNode);
						m_childDescriptions[childNode.Id] = childDescr;
					}
				}
			}
		}

        /// <summary>
        /// Returns null when no image matches the node, for example for a placeholder without a
        /// description.
        /// </summary>
        private ImageSource GetIcon()
        {
            if (m_icon != null)
            {
                return m_icon;
            }

            var sIconSource = GetIconSource();
            if (!string.IsNullOrEmpty(sIconSource))
            {
                m_icon = new BitmapImage(new System.Uri(ImageBaseUri + sIconSource, System.UriKind.RelativeOrAbsolute));
            }

            return m_icon;
        }

        private string GetIconSource()
        {
            if (m_refDescr == null)
            {
                return string.Empty;
            }

            var sIconSource = "";
            // The order of the checks matters: a folder type definition wins over a HasProperty
            // reference, which wins over the node class.
            if (ExpandedNodeId.ToNodeId(m_refDescr.TypeDefinition, m_session.NamespaceUris) == new NodeId(ObjectTypes.FolderType))
            {
                sIconSource = "opc_node_folder.png";
            }
            else if (ExpandedNodeId.ToNodeId(m_refDescr.ReferenceTypeId, m_session.NamespaceUris) == new NodeId(ReferenceTypes.HasProperty))
            {
                // IsCompatible is only set after InitAttributes, so an icon computed before
                // attributes are read shows the disabled variant.
                sIconSource = IsCompatible ? "opc_node_attribute.png" : "opc_node_attribute_disabled.png";
            }
            else if (m_refDescr.NodeClass == NodeClass.Object)
            {
                sIconSource = "opc_node_object.png";
            }
            else if (m_refDescr.NodeClass == NodeClass.Variable)
            {
                sIconSource = IsCompatible ? "opc_node_variable.png" : "opc_node_variable _disabled.png";
            }
            else if (m_refDescr.NodeClass == NodeClass.Method)
            {
                sIconSource = "opc_node_method.png";
            }
            else if (m_refDescr.NodeClass == NodeClass.ReferenceType
                || m_refDescr.NodeClass == NodeClass.DataType
                || m_refDescr.NodeClass == NodeClass.ObjectType
                || m_refDescr.NodeClass == NodeClass.VariableType)
            {
                sIconSource = "opc_node_datatype.png";
            }
            else if (m_refDescr.NodeClass == NodeClass.View)
            {
                sIconSource = "opc_node_view.png";
            }

            return sIconSource;
        }

		/// <summary>
		/// Reads NodeId, BrowseName, DisplayName and Description for every node, and also Value and
		/// DataType for Variables; returns null for placeholders.
		/// </summary>
		private ReadValueIdCollection BuildAttributeList()
		{
			if (m_refDescr == null)
			{
				return null;
			}

			var nodesToRead = new ReadValueIdCollection();
			AddAttribute(m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris), Attributes.NodeId, nodesToRead);
			AddAttribute(m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris), Attributes.BrowseName, nodesToRead);
            AddAttribute(m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris), Attributes.DisplayName, nodesToRead);
			AddAttribute(m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris), Attributes.Description, nodesToRead);
			if (m_refDescr.NodeClass == NodeClass.Variable)
			{
				AddAttribute(m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris), Attributes.Value, nodesToRead);
				AddAttribute(m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris), Attributes.DataType, nodesToRead);
			}
			return nodesToRead;
		}

		private void AddAttribute(NodeId node, uint attributeId, ReadValueIdCollection nodesToRead)
		{
			var readValue = new ReadValueId
			{
				NodeId = node,
				AttributeId = attributeId,
				UserData = Attributes.GetDisplayText(attributeId)
			};
			nodesToRead.Add(readValue);
		}

		private void UpdateAttributeList(ReadValueIdCollection nodesToRead, List<DataValue> results)
		{
			// Clearing first means a count mismatch or exception leaves an empty or partial
			// dictionary, with no attributes kept from before.
			m_dictAttributes.Clear();

			if (nodesToRead.Count != results.Count)
			{
				return;
			}
			try
			{
				for (var i = 0; i < nodesToRead.Count; i++)
				{
					// The server's DataType attribute is ignored; data type entries are built from
					// the Value variant below instead.
					if (nodesToRead[i].AttributeId == Attributes.DataType)
					{
					    continue;
					}
					var sAttributeName = (string)nodesToRead[i].UserData;
					var sAttributeValue = results[i].WrappedValue.ToString();
					m_dictAttributes[sAttributeName] = sAttributeValue;
						
					if (nodesToRead[i].AttributeId == Attributes.Value)
					{
						var sDataTypeText = results[i].WrappedValue.DataType.ToString();
						var sDimensionsText = "";
						var iDimensionsCount = 0;
						// For example, an Int32 array with Dimensions {5} gives "Int32 [5]", "[5]"
						// and a count of 1. With no reported sizes, a matrix gives "Int32 [][][]"
						// with count 3, and an array gives "Int32 []" with count 1.
						if (results[i].WrappedValue.IsArray || results[i].WrappedValue.IsMatrix)
						{
							if (results[i].WrappedValue.Dimensions.Length != 0)
							{
								sDataTypeText = sDataTypeText + " ";
								foreach (var nDim in results[i].WrappedValue.Dimensions)
								{
									sDataTypeText = sDataTypeText + "[" + nDim.ToString() + "]";
									sDimensionsText = sDimensionsText + "[" + nDim.ToString() + "]";
									iDimensionsCount++;
								}
							}
							else
							{
								if (results[i].WrappedValue.IsMatrix)
								{
								    sDataTypeText += " [][][]";
								    iDimensionsCount = 3;
								}
								else
								{
								    sDataTypeText += " []";
								    iDimensionsCount = 1;
                                }
							}

						}

                        var sDataTypeAttr = Attributes.GetDisplayText(Attributes.DataType);
						// The BuiltInType is stored as an integer so that OpcDataType can convert
						// it back.
						m_dictAttributes[sDataTypeAttr] = ((int)results[i].WrappedValue.DataType).ToString(System.Globalization.CultureInfo.CurrentCulture);
						m_dictAttributes[sDataTypeAttr + ".DisplayName"] = sDataTypeText;
						m_dictAttributes[sDataTypeAttr + ".Dimensions"] = sDimensionsText;
						m_dictAttributes[sDataTypeAttr + ".DimensionsCount"] = iDimensionsCount.ToString();
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Null descriptions are rejected, which lets callers pass browse results unchecked.
		/// </summary>
		private bool IsValidNodeClass(ReferenceDescription description)
		{
			if(description == null)
			{
				return false;
			};

			var nodeClass = description.NodeClass;
			if(nodeClass == NodeClass.Object || nodeClass == NodeClass.Variable)
			{
				return true;
			}

			return false;
		}

		private ReferenceDescription GetChildDescription(int id)
		{
		    return m_childDescriptions.TryGetValue(id, out var result) ? result : null;
		}

		/// <summary>
		/// Expands each direct child with UI feedback, which shows the wait cursor and reports new
		/// nodes to the model.
		/// </summary>
		protected override void OnInitChildren()
		{
			foreach(var childNode in m_childNodes)
			{
				childNode.InitChildren(this, false);
			}
		}

		private void InitChildren(OpcUaDataNode nodeParent, bool isSavingOfflineData)
        {
			// Returns without doing anything if the node already has a description (fully created
			// or already expanded) or if no parent is given.
			if (m_refDescr != null || nodeParent == null)
			{
              return;
			}

			m_refDescr = nodeParent.GetChildDescription(Id);

			if (m_refDescr == null)
			{
				return;
			}

            // In offline or search mode, the wait cursor and the model notification are both
            // skipped.
            if (!isSavingOfflineData)
            {
                Model.ShowWaitCursor(true);
            }

            m_name = m_refDescr.DisplayName.Text;
			// Resets the cached FullName, which may still contain UnknownName from before.
			m_sFullName = null;

			IsCompatible = false;

			// Browse all children of the node
			var nodeId = ExpandedNodeId.ToNodeId(m_refDescr.NodeId, m_session.NamespaceUris);
			byte[] pContinuationPoint;
			var childNodes = m_session.Browse(nodeId, OpcUaDataModel.BrowseContext, out pContinuationPoint);
			while (pContinuationPoint != null)
			{
                if (DataModel.WasShutDown)
                {
                    break;
                }
				childNodes.AddRange(m_session.BrowseNext(ref pContinuationPoint));
			}

			// filter children
			var children = new List<BaseDataNode>();
			foreach (var childDescr in childNodes)
			{
                if (DataModel.WasShutDown)
                {
                    break;
                }
                // Every new child is a placeholder; it gets its own children only when it is
                // expanded in turn.
                if (IsValidNodeClass(childDescr))
				{
					var childNode = new OpcUaDataNode(this, Level + 1, Model, m_session);
				    children.Add(childNode);
					m_childNodes.Add(childNode);
					m_childDescriptions[childNode.Id] = childDescr;
				}
			}
            if (!isSavingOfflineData)
            {
                if (children.Count > 0)
                {
                    ((OpcUaDataModel) DataModel).OnAddNewNodes(children);
                }
                Model.ShowWaitCursor(false);
            }
        }

        private void InitAttributes()
        {
            lock (m_lock)
            {
                if (m_hasInitAttributes)
                {
                    return;
                }

                if (m_refDescr == null)
                {
                    return;
                }

                // Returns before setting m_hasInitAttributes, so a later call after reconnecting
                // can still read.
                if (m_session == null || m_session.ConnectionStatus != ServerConnectionStatus.Connected)
                {
                    return;
                }

                if (Model == null || Model.WasShutDown)
                {
                    return;
                }

                var nodesToRead = BuildAttributeList();
                if (nodesToRead == null)
                {
                    return;
                }

                // Set before the read, so a read that fails or throws is never retried.
                m_hasInitAttributes = true;
                try
                {
                    var results = m_session.Read(nodesToRead, 0, TimestampsToReturn.Both);
                    UpdateAttributeList(nodesToRead, results);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    // Only StatusException causes are rethrown; other wrapped errors are ignored,
                    // and compatibility is still computed from whatever was stored.
                    if (e.InnerException is StatusException)
                    {
                        throw;
                    }
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex);
                    throw;
                }

                // Reading OpcDataType calls InitAttributes again; the lock is reentrant and the
                // flag is already set, so it returns at once. Compatible means a non-zero type
                // defined in JetOpcUaType with at most one dimension.
                IsCompatible = System.Enum.IsDefined(typeof(JetOpcUaType), (int)OpcDataType) && OpcDataType != 0;
                if (IsCompatible && OpcDataTypeDimensionsCount > 1)
                {
                    IsCompatible = false; // no multi-dimensional arrays possible
                }
            }
        }

        /// <summary>
        /// Matches path segments case-insensitively, starting with this node at nCurrentIndex. For
        /// example, ["Objects","Line1","Temp"] at a root named "Objects" searches children for
        /// "Line1" at index 1 and returns the "Temp" node at index 2.
        /// </summary>
        public OpcUaDataNode FindNodeByFullname(string[] asFullname, int nCurrentIndex)
		{
			if (asFullname == null) {
				return null;
			}
			if (asFullname.Length <= nCurrentIndex)
			{
				return null;
			}

			var sName = asFullname[nCurrentIndex];
			if (string.IsNullOrEmpty(sName))
			{
				return null;
			}

			if (Name == null || !Name.Equals(sName, System.StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}

			if (nCurrentIndex == asFullname.Length - 1)
			{
				return this;
			}

			foreach (var child in m_childNodes)
			{
				// Placeholder children are still named UnknownName, so each child is expanded
				// silently before its name is compared.
				child.InitChildren(this, true);
				var node = child.FindNodeByFullname(asFullname, nCurrentIndex + 1);
				if (node != null)
				{
					return node;
				}
			}

			return null;
		}

        public void RefreshValue()
        {
            if (m_session == null)
            {
                return;
            }
            if (m_refDescr == null)
            {
                return;
            }

            // Called outside the lock so that the attribute read happens before the single Value
            // read below.
            InitAttributes();
            lock (m_lock)
            {
                if (m_refDescr.NodeClass != NodeClass.Variable)
                {
                    return;
                }

                if (m_session.ConnectionStatus != ServerConnectionStatus.Connected)
                {
                    return;
                }

                var readValue = new ReadValueId
                {
                    NodeId = m_refDescr.NodeId.ToNodeId(m_session.NamespaceUris),
                    AttributeId = Attributes.Value
                };

                try
                {
					var results = m_session.Read(new List<ReadValueId> { readValue });
					if (results.Count > 0)
					{
			            // Goes through the setter, so the new value is discarded when auto refresh
			            // is off or the text is unchanged.
			            OpcCurrentValue = results[0].WrappedValue.ToString();
					}
				}
				catch
				{
				    // Any read failure clears the shown value, again subject to the setter's
				    // checks.
				    OpcCurrentValue = "";
				}
            }
        }

        private bool IsGridCompatibleArray(JVGridRange gridRange)
        {
            // A range with no rows or columns always counts as compatible.
            if (gridRange.ColCount < 1 || gridRange.RowCount < 1)
            {
                return true; // just get size information
            }

            if (string.IsNullOrEmpty(OpcDataTypeDimensions))
            {
                return false; // not an array
            }
            
            var dimensions = new List<int>();
            // "[3][4]" splits on ']' into "[3" and "[4", and trimming yields 3 and 4.
            var dimensionTokens = OpcDataTypeDimensions.Split(new[] {']'}, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (var pToken in dimensionTokens)
            {
                dimensions.Add(JVConvert.toInt(pToken.Trim(new[] { '[' }).Trim(new[] { ']' })));
            }

            if (dimensions.Count == 1)
            {
                // For one dimension, the range fits if its cell count is at most the array length;
                // for example, 6 cells fit into "[10]".
                if (gridRange.CellCount > dimensions[0])
                {
                    return false; // not enough elements
                }
                return true; // this is fine
            }

            var nCellsCount = 0;
            if (dimensions.Count == 2)
            {
                // For two dimensions, the product is compared; for example, "[3][4]" allows up to
                // 12 cells. More than two dimensions leaves the count at 0.
                nCellsCount = dimensions[0] * dimensions[1];
            }

            return nCellsCount >= gridRange.CellCount;
        }

		private bool IsXYGraphCompatible()
		{
			// only numbers allowed (int, double)
			if (!string.IsNullOrEmpty(OpcDataTypeDimensions)) {
				return false; // not a scalar
			}

			// Integer and floating-point built-in types, including the abstract Number, Integer
			// and UInteger.
			var allowedTypes = new List<BuiltInType> { BuiltInType.SByte, BuiltInType.Byte, BuiltInType.Int16, BuiltInType.UInt16, BuiltInType.Int32, BuiltInType.UInt32, BuiltInType.Int64, BuiltInType.UInt64, BuiltInType.Float, BuiltInType.Double, BuiltInType.Number, BuiltInType.Integer, BuiltInType.UInteger };
			if (!allowedTypes.Contains(OpcDataType))
			{
				return false;
			}

			// exactly 2 dimensions allowed
			var dimensions = new List<int>();
			var dimensionTokens = OpcDataTypeDimensions.Split(new[] { ']' }, System.StringSplitOptions.RemoveEmptyEntries);

			foreach (var pToken in dimensionTokens)
			{
				dimensions.Add(JVConvert.toInt(pToken.Trim(new[] { '[' }).Trim(new[] { ']' })));
			}

			if (dimensions.Count != 2)
			{
				return false;
			}

			// 2xn or nx2 arrays is what we wait for
			if (dimensions[0] < 1 && dimensions[1] != 2)
			{
				return false;
			}

			return true;
		}

		public bool WriteDragDropData(XmlTextWriter xmlTextWriter)
		{
			// Only compatible nodes can be dragged; the XML is not touched in that case.
			if (!IsCompatible)
			{
				return false;
			}

			try
			{
				xmlTextWriter.WriteStartElement(ResXML.OPCUAITEM);
				xmlTextWriter.WriteStartElement(ResXML.HARDWAREGUID);
				xmlTextWriter.WriteCData(Model.JetOpcEndpointItem.Guid.ToString());
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.NAME);
				xmlTextWriter.WriteCData(Name);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.ENDPOINT);
				xmlTextWriter.WriteCData(Model.ConnectionInfo);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.NODEID);
				// Reading OpcNodeId may trigger the attribute read and the model's OnInitOpcNodeId
				// notification.
				xmlTextWriter.WriteCData(OpcNodeId);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.FULLNAME);
				xmlTextWriter.WriteCData(FullName);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.DATATYPE);
				xmlTextWriter.WriteCData(((int)OpcDataType).ToString(System.Globalization.CultureInfo.CurrentCulture));
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.OPCUADATATYPEDISPLAYNAME);
				xmlTextWriter.WriteCData(OpcDataTypeDisplayName);
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteStartElement(ResXML.DIMENSIONS);
				xmlTextWriter.WriteCData(OpcDataTypeDimensions);
				xmlTextWriter.WriteEndElement();

				// Array capability flags are written only for nodes with reported dimension sizes.
				if (!string.IsNullOrEmpty(OpcDataTypeDimensions)) {
					var gridRange = new JVGridRange(0, 0, 1, 1);
					if (IsGridCompatibleArray(gridRange))
					{
						xmlTextWriter.WriteStartElement(ResXML.ISARRAYGRIDCOMPATIBLE);
						xmlTextWriter.WriteString("1");
						xmlTextWriter.WriteEndElement();

					}
					if (IsXYGraphCompatible()) 
					{
						xmlTextWriter.WriteStartElement(ResXML.ISARRAYXYGRAPHCOMPATIBLE);
						xmlTextWriter.WriteString("1");
						xmlTextWriter.WriteEndElement();
					}

				}
				xmlTextWriter.WriteEndElement();
			}
			catch (System.Exception pException)
			{
				Trace.WriteLine(pException.ToString());
				// After an exception, the writer may be left with open elements; the caller only
				// sees false.
				return false;
			}

			return true;
		}

		/// <summary>
		/// For example, children of a collapsed node are loaded at depth 1, but its grandchildren
		/// would reach depth 2 and are cut off.
		/// </summary>
		private int m_breakAtCollapsedDepth = 2; // means: if view is closed at a depth of >= 2 below the current node, then this is the last node which has to be loaded into the data structure

		internal void PrepareOfflineData(int maxExpandedDepth, ref List<OpcUaDataNode> recursiveAllChildren)
		{
			// The depth counts collapsed levels below the last expanded node and is reset to 0
			// under an expanded node.
			if (maxExpandedDepth >= m_breakAtCollapsedDepth)
			{
				return;
			}

			if (!m_hasInitAttributes)
			{
				InitAttributes(); // instead of saving all information we save memory by loading only what cannot be loaded without beeing connected
			}

			// Only nodes within the depth limit are collected, with their attributes loaded so
			// that Save can write them.
			recursiveAllChildren.Add(this);

			foreach (var childNode in m_childNodes)
			{
				try
				{
					// Children are expanded silently before recursing, so their names and
					// descriptions are available offline.
					childNode.InitChildren(this, true);
					childNode.PrepareOfflineData(IsExpanded ? 0 : maxExpandedDepth+1, ref recursiveAllChildren);
				}
				catch (System.Exception e)
				{
					// A failing child is logged and skipped, and the remaining siblings are still
					// processed.
					System.Console.WriteLine(e);
				}
			}		
		}

		/// <summary>
		/// Searches depth-first; a match that is still a placeholder is skipped, but its subtree is
		/// still searched.
		/// </summary>
		internal OpcUaDataNode FindNamedChildById(int childId)
		{
			foreach (var childNode in m_childNodes)
			{
				if (childNode.Id == childId && childNode.Name != UnknownName)
				{
					return childNode;
				}
				// try recursively
				var grandChildNode = childNode.FindNamedChildById(childId);
				if (grandChildNode != null)
				{
					return grandChildNode;
				}
			}
			return null;
		}

		internal void Save(XmlNode parentXmlNode)
		{
			if (parentXmlNode.OwnerDocument == null)
			{
				return;
			}
			var itemXmlNode = parentXmlNode.AppendChild(parentXmlNode.OwnerDocument.CreateElement(ResXML.OPCUAITEM));
			XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.ID, Id.ToString());
			XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.PARENTID, ParentId.ToString());
			XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.NAME, Name);
			// Uses the cached field directly, so the value is empty unless FullName was read
			// before or restored by Load.
			XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.FULLNAME, m_sFullName);
			XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.LEVEL, Level.ToString());
			XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.TYPE, OpcDataTypeDisplayName);
			var imageSourcestring = GetIconSource();
			if (imageSourcestring != null)
			{
				XmlUtils.AddNodeAttribute(itemXmlNode, ResXML.IMAGE, imageSourcestring);
			}

			if (itemXmlNode.OwnerDocument == null)
			{
				return;
			}
			var propertiesNode = itemXmlNode.AppendChild(itemXmlNode.OwnerDocument.CreateElement(ResXML.PROPERTIES));
			// Every dictionary entry, including derived data type keys, is written so that Load
			// can rebuild the node's state offline.
			foreach (var oAttribute in m_dictAttributes)
			{
				XmlUtils.CreateAndAppendProperty(propertiesNode, oAttribute.Key, oAttribute.Value, true);
			}
		}

		internal void Load(XmlNode itemNode)
        {
			// A node whose attributes are already read or loaded keeps its live state.
			if (m_hasInitAttributes)
			{
				return;
			}

			Id = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.ID));
			ParentId = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.PARENTID));
			Name = XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.NAME);
			m_sFullName = XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.FULLNAME);
			Level = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.LEVEL));
			// A saved placeholder is shown under its saved type display name instead of
			// UnknownName.
			if (Name == UnknownName)
			{
				Name = XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.TYPE);
			}

			var sImageSources = XmlUtils.GetXmlNodeAttribute(itemNode, ResXML.IMAGE);
			if (!string.IsNullOrEmpty(sImageSources))
			{
				// The image is rebuilt from the saved file name, since GetIconSource needs a
				// description that offline nodes lack.
				m_icon = new BitmapImage(new System.Uri(ImageBaseUri + sImageSources, System.UriKind.RelativeOrAbsolute));
			}


			IsValid = true;

			var propertiesNode = itemNode.SelectSingleNode(ResXML.PROPERTIES);
			if (propertiesNode == null)
			{
				return;
			}

			var properties = propertiesNode.SelectNodes(ResXML.PROPERTY);
			if (properties != null)
				foreach (XmlNode item in properties)
				{
					var key = XmlUtils.ReadAttribute(item, ResXML.NAME);
					var value = item.FirstChild.InnerText;
					// Add throws on a duplicate key, and each property node must have a child
					// holding the value text.
					m_dictAttributes.Add(key, value);
				}

			// Without a PROPERTIES element the method returns before this, so a later
			// InitAttributes can still read live data.
			m_hasInitAttributes = true;

			IsCompatible = System.Enum.IsDefined(typeof(JetOpcUaType), (int)OpcDataType) && OpcDataType != 0;
			if (IsCompatible && OpcDataTypeDimensionsCount > 1)
			{
				IsCompatible = false; // no multi-dimensional arrays possible
			}
		}
	}
}
