/*
 * Represents one OPC-UA connection and keeps three strings: the endpoint description as text, the
 * endpoint URL and the discovery URL. The item is filled either by InitNew from a discovered
 * EndpointDescription or by Load from its own connection element. DoSave writes the same three
 * values back as Property/Value pairs, in the form Load reads. Setters raise change notifications
 * for property-grid editing. Static helpers rebuild an endpoint URL by taking the host from the
 * discovery URL and the port and path from the endpoint URL. GetReferencedVariables scans the
 * project's object pool for variables bound to this endpoint and scope name.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel.Workspace;
using NormeTra.UaBase;
using Trace = System.Diagnostics.Trace;
using System.Collections.Generic;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Base;
using System.ComponentModel;
using Solnolia.Common.Components.ComponentModel;
using System.Drawing.Design;
using Solnolia.Common.DataTypes.Resources;
using System.Diagnostics;


namespace Solnolia.JVWorkspaceModel.Hardware
{
	/// <summary>
	/// Workspace item class for OPC-UA endpoint item.
	/// </summary>
	public sealed class JVOpcUaEndpointItem : JVWorkspaceItemBase
	{
		#region Private members
		/// <summary>
		/// Only InitNew sets this; Load restores just the string fields below.
		/// </summary>
		private EndpointDescription _rawEndpoint;

		// decoded EndpointDescription can be saved as string with 'endpoint.ToString()'
		// Attn: ToString() is overwritten (see below)
		private string _endpoint;

		// base endpoint adresss which can be used in CreateSession request
		// this value is not available in the EndpointDescription structure
		private string _endpointUrl;

		// the Discovery URL string where the endpoint has been discovered
		private string _DiscoveryUrl;

		#endregion Private members



		#region Constructor
		public JVOpcUaEndpointItem(JVWorkspaceItemBase parent, System.Xml.XmlElement parentXmlNode)
			: base(parent, "", parentXmlNode, WorkspaceItemType.None)
		{
			// Placeholder name; InitNew or Load replaces it.
			Name = Properties.Resources.OpcUaItemTypeName;

			_endpoint = "";
			_endpointUrl = "";
			_DiscoveryUrl = "";
		}
		#endregion Constructor

		/// <summary>
		/// handles a new OPC-UA connection 
		/// </summary>
		public void InitNew(string scopeName, string sDiscoveryUrl, EndpointDescription endpoint)
		{
			Name = scopeName;
			_rawEndpoint = endpoint;
			_DiscoveryUrl = sDiscoveryUrl;

			// In release builds a null endpoint leaves _endpoint and _endpointUrl at their
			// previous values, which are empty strings right after construction.
			Debug.Assert(null != _rawEndpoint);
			if (_rawEndpoint != null)
			{
				_endpoint = _rawEndpoint.ToString();
				_endpointUrl = _rawEndpoint.EndpointUrl;
			}
		}

		#region Load / Save from/to xml

		public void Load()
		{
			// Load only reads the element the item was built with and throws unless that element
			// is named OPC_UA_CONNECTION.
			if (ParentXmlNode == null || ParentXmlNode.Name != ResXML.OPC_UA_CONNECTION)
				throw new ApplicationException("Invalid OPC-UA Connection node");

			// read 'Name' and 'Guid' attributes of 'OPCConnection' element

			Name = XmlUtils.ReadAttribute(ParentXmlNode, ResXML.NAME);
			Guid guid;
			// A missing or unparsable GUID attribute gets a fresh random GUID, which is persisted
			// on the next DoSave.
			if (false == Guid.TryParse(XmlUtils.ReadAttribute(ParentXmlNode, ResXML.GUID), out guid))
				guid = System.Guid.NewGuid();		// reading 'OPCConnection.Guid' attribute failed
			Guid = guid;

			// we only need OPC-UA connection properties

			System.Xml.XmlNode propertiesNode = ParentXmlNode.SelectSingleNode(ResXML.PROPERTIES);
			if (propertiesNode == null)		// no properties found
				return;

			System.Xml.XmlNodeList itemNodes = propertiesNode.SelectNodes("Property");
			if (itemNodes == null)          // no properties inside 'OPCConnection'
				return;

			foreach (System.Xml.XmlNode item in itemNodes)
			{
				// Properties with names other than the three handled below are ignored.
				string sPropName = XmlUtils.ReadAttribute(item, "Name");

				System.Xml.XmlNode value = item.SelectSingleNode("Value");
				// A Property without a Value child loads as an empty string.
				string sValue = "";
				if (value != null)
					sValue = value.InnerText;

				// we only need OPC-UA connection properties
				if (sPropName.Equals(ResXML.OPC_UA_ENDPOINT))
				{
					_endpoint = sValue;
				}
                else if (sPropName.Equals(ResXML.OPC_UA_ENDPOINT_URL))
                {
                    _endpointUrl = sValue;
                }
                else if (sPropName.Equals(ResXML.OPC_UA_DISCOVERY_URL))
                {
                    _DiscoveryUrl = sValue;
                }
            }
		}

		#endregion Load / Save from/to xml

		#region DoSave
		public void DoSave(System.Xml.XmlNode parentNode)
		{
			if (parentNode == null)
				return;

			try
			{
				XmlUtils.WriteAttribute(parentNode, ResXML.NAME, Name);
				XmlUtils.WriteAttribute(parentNode, ResXML.GUID, Guid.ToString());

				// An existing properties element is emptied and reused, so repeated saves never
				// duplicate Property entries. RemoveAll also clears its attributes.
				XmlNode nodeProperties = parentNode.SelectSingleNode(ResXML.PROPERTIES);
				if (nodeProperties != null)
				{
					nodeProperties.RemoveAll();
				}
				else
				{
					if (parentNode.OwnerDocument == null)
						return;

					nodeProperties = parentNode.OwnerDocument.CreateElement(ResXML.PROPERTIES);
					parentNode.AppendChild(nodeProperties);
				}

				// With a null endpoint the name and GUID are still written, but the properties
				// element is left empty.
				if (_endpoint == null)
					return;
				AddPropertyNode(nodeProperties, ResXML.OPC_UA_ENDPOINT, _endpoint);
                AddPropertyNode(nodeProperties, ResXML.OPC_UA_ENDPOINT_URL, _endpointUrl);
                AddPropertyNode(nodeProperties, ResXML.OPC_UA_DISCOVERY_URL, _DiscoveryUrl);
            }
			catch (Exception Exc)
			{
				Trace.TraceError($"Error saving OPC UA Connection '{Name}'\nErrorMsg: {Exc.Message}");
			}
		}

		#endregion DoSave

		#region GetReferencedVariables
		public List<VariableItem> GetReferencedVariables()
		{
			List<VariableItem> otherVariablesList = new List<VariableItem>();

			ObjectPoolManager objPoolMgr = NativeComponents.GetObjectPoolMgr();
			if (objPoolMgr == null)
				return otherVariablesList;

			// Each project has its own pool, keyed by the project GUID.
			ObjectPool pool = objPoolMgr.GetProjectObjectPool(this.Project.Guid);
			if (pool == null)
				return otherVariablesList;

			foreach (Solnolia.JetComponentFactory.Managed.ObjectPoolItem objItem in pool.GetAllVariables(false))
			{
				if (objItem == null)
					continue;

				// A variable matches only when both its endpoint string and its scope name equal
				// this item's values under case-sensitive comparison.
				Solnolia.JetComponentFactory.Managed.VariableItem var = objItem as Solnolia.JetComponentFactory.Managed.VariableItem;
				if (var == null)
					continue;
				// compare enpoint AND name of OPC UA Endpoint here
				if (var.SourceOpcUaEndpoint.Equals(this.Endpoint) && var.SourceOpcUaScopeName.Equals(this.ScopeName))
					otherVariablesList.Add(var);
			}
			return otherVariablesList;
		}

		#endregion GetReferencedVariables

		#region Helper
		static string InternalGetRawEndpointUrl(string sEndpointUrl, string sDiscoveryUrl)
		{
			string sProtocoll = "opc.tcp://";
			string sFixedEndpointUrlPort = "";

			string sTemp = sEndpointUrl;
			int iPos = sTemp.IndexOf(sProtocoll, StringComparison.OrdinalIgnoreCase);
			if (iPos > -1)
				sTemp = sTemp.Substring(iPos + sProtocoll.Length);

			iPos = sTemp.IndexOf(":", StringComparison.OrdinalIgnoreCase);
			if (iPos > -1)
				sFixedEndpointUrlPort = sTemp.Substring(iPos);

			// Backslashes are turned into slashes so a discovery URL typed with them still splits
			// the same way.
			string sNewEndpoint = sDiscoveryUrl.Replace(@"\", "/");

			iPos = sNewEndpoint.IndexOf(sProtocoll, StringComparison.OrdinalIgnoreCase);
			if (iPos > -1)
				sNewEndpoint = sNewEndpoint.Substring(iPos + sProtocoll.Length);

			iPos = sNewEndpoint.IndexOf(":", StringComparison.OrdinalIgnoreCase);
			if (iPos > -1)
				sNewEndpoint = sNewEndpoint.Substring(0, iPos);

			return sProtocoll + sNewEndpoint + sFixedEndpointUrlPort;
		}

		/// <returns>
		/// a new Endpoint with the adjusted EndpointUrl
		/// </returns>
		static public EndpointDescription AdjustEndpoint(EndpointDescription endpoint, string sDiscoveryUrl)
		{
			// Changes EndpointUrl on the object passed in and returns that same object.
			if (endpoint == null)
				return null;

			endpoint.EndpointUrl = InternalGetRawEndpointUrl(endpoint.EndpointUrl, sDiscoveryUrl);
			return endpoint;
		}

		/// <returns>
		/// the adjusted EndpointUrl, e.g.: 'opc.tcp://opcserver.example:4840';
		/// </returns>
		public string GetRawEndpointUrl()
		{
			// Reads the current property values, so the result follows later edits to either URL.
			return InternalGetRawEndpointUrl(this.EndpointUrl, this.DiscoveryUrl);
		}

		static private void AddPropertyNode(XmlNode nodeProperties, string sName, string sValue)
		{
			// If there is no owner document, nothing is added.
			XmlDocument doc = nodeProperties.OwnerDocument;
			if (doc == null)
				return;

			// The element and attribute names match the ones Load looks for.
			XmlElement nodeProp = doc.CreateElement("Property");
			XmlUtils.AddNodeAttribute(nodeProp, "Name", sName);

			XmlNode nodeValue = doc.CreateElement("Value");
			nodeValue.InnerText = sValue;

			nodeProp.AppendChild(nodeValue);
			nodeProperties.AppendChild(nodeProp);
		}
		#endregion Helper

		#region Properties
		[Browsable(true), ReadOnly(false), Category("General"), DisplayName("Name")]
		[PropertyOrder(101), Description("Name of OPC-UA Connection")]
		public string ScopeName
		{
			// ScopeName is an alias of Name, so the setter raises both names and bindings to
			// either one refresh.
			get { return Name; }
			set
			{
				// Only an equal non-null value skips the update. Assigning null always assigns and
				// raises notifications, even when the name is already null.
				if (Name != null && value != null && Name == value)
					return;
				Name = value;
				RaisePropertyChanged("Name");
				RaisePropertyChanged("ScopeName");
			}
		}

		[Browsable(false), ReadOnly(false), Category("OPC-UA"), DisplayName("DiscoveryUrl")]
		[PropertyOrder(102), Description("OPC-UA Discovery Url")]
		public string DiscoveryUrl
		{
			get { return _DiscoveryUrl; }
			set
			{
				if (_DiscoveryUrl != null && value != null && _DiscoveryUrl == value)
					return;
				_DiscoveryUrl = value;
				RaisePropertyChanged("DiscoveryUrl");
			}
		}

		[Browsable(false), ReadOnly(true), Category("OPC-UA"), DisplayName("EndpointUrl")]
		[PropertyOrder(103), Description("OPC-UA Endpoint Url")]
		public string EndpointUrl
		{
			get { return _endpointUrl; }
			set
			{
				if (_endpointUrl != null && value != null && _endpointUrl == value)
					return;
				_endpointUrl = value;
				RaisePropertyChanged("EndpointUrl");
			}
		}

		[Browsable(true), ReadOnly(true), Category("OPC-UA"), DisplayName("Server")]
		[PropertyOrder(104), Description("OPC-UA Server")]
		public string ServerUrl
		{
			get
			{
				if (string.IsNullOrEmpty(this._DiscoveryUrl))
					return "";
				string sReturn = this._DiscoveryUrl;

				int pos = this._DiscoveryUrl.LastIndexOfAny(new char[] { '/', '\\' });
				if (pos > -1)
					sReturn = this._DiscoveryUrl.Substring(pos + 1);

				// If there is no colon, the last segment is returned unchanged.
				string[] splits = sReturn.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
				if (splits.Length > 1)
					sReturn = "Address: " + splits[0] + " / Port " + splits[1];
				return sReturn;
			}
		}

		/// <summary>
		/// gets or sets the OPCUA endpoint description as string
		/// </summary>
		[Browsable(true), ReadOnly(false), Category("OPC-UA"), DisplayName("Endpoint"), PropertyOrder(105)]
		[Editor("Solnolia.Controls.JetUITypeEditor.JetSelectOpcUaEnpointUITypeEditor, JetControls, Culture=neutral, PublicKeyToken=cd64764ccc3693ee", typeof(UITypeEditor))]
		[MergableProperty(false), Description("OPC-UA Endpoint Description")]
		public string Endpoint
		{
			get { return _endpoint; }
			set
			{
				if (_endpoint != null && value != null && _endpoint == value)
					return;
				_endpoint = value;
				RaisePropertyChanged("Endpoint");
			}
		}
		#endregion Properties
	}	//JVOpcUaEndpointItem
}
