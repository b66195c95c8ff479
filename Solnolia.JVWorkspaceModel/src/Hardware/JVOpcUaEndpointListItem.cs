using System;
using Solnolia.JVWorkspaceModel.Workspace;
using System.Xml;
using Solnolia.Common.JetViewSystem.Platforms;
using NormeTra.UaBase;
using System.Runtime.InteropServices;
using Solnolia.Common.JetViewSystem;
using System.Diagnostics;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Enum;


namespace Solnolia.JVWorkspaceModel.Hardware
{
	/// <summary>
	/// Workspace item class for OPC-UA endpoint list item.
	/// </summary>
	[ComVisible(false)]
	public class JVOpcUaEndpointListItem : JVWorkspaceItemBase
	{
		/// <summary>
		/// Null until the platform template has been found; it is cached after the first successful
		/// lookup.
		/// </summary>
		private bool? m_isEnabledByPlatform = null;

		#region Properties
		/// <summary>
		/// gets the workspace-item display name
		/// </summary>
		public override string Name
		{
			// The setter is empty, so this item always shows the fixed resource name.
			get
			{
				return Properties.Resources.OpcUaListItemTypeName;
			}
			set { }
		}

		public bool IsEnabledByPlatform
		{
			get
			{
				if (m_isEnabledByPlatform == null && Project != null)
				{
					JVPlatformTemplate template = JVPlatformMgr.GetPlatformTemplate(Project.PlatformType);
					if (template != null)
						m_isEnabledByPlatform = template.IsOpcUaClientEnabled;
				}
				// Reports false while there is no project or template; the lookup is tried again
				// on the next call.
				return m_isEnabledByPlatform == null ? false : (bool)m_isEnabledByPlatform;
			}
		}
		#endregion Properties

		#region Constructor
		public JVOpcUaEndpointListItem(JVWorkspaceItemBase parent, System.Xml.XmlElement parentXmlNode)
			: 	base(parent, "", parentXmlNode, WorkspaceItemType.None)
		{
		}
		#endregion Constructor

		#region Modify Opc-Ua-Connections-List

		public JVOpcUaEndpointItem AddItem(string sScopeName, string sDiscoveryUrl, EndpointDescription endpoint)
		{
			// On platforms without an OPC-UA client nothing is created and null is returned. A
			// missing owner document also gives null.
			if (false == IsEnabledByPlatform)
				return null;

			XmlDocument doc = ParentXmlNode.OwnerDocument;
			if (doc != null)
			{
				XmlElement itemNode = doc.CreateElement(ResXML.OPC_UA_CONNECTION);
				// The XML node and the list entry are added before saving, so the catch block must
				// undo both.
				ParentXmlNode.AppendChild(itemNode);

				JVOpcUaEndpointItem item = new JVOpcUaEndpointItem(this, itemNode);
				item.InitNew(sScopeName, sDiscoveryUrl, endpoint);
				this.Items.Add(item);

				try
				{
					item.DoSave(itemNode);

					Model.Instance.OnItemLoaded(item);
				}
				catch (Exception Exc)
				{
					// Remove if something is wrong
					this.Items.Remove(item);
					ParentXmlNode.RemoveChild(itemNode);
					Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
						string.Format("Cannot add OPC-UA Connection '{0}'", sScopeName));
					// Rethrows after rollback, so callers see a failure with no half-added
					// connection left behind.
					throw new System.Exception("Error adding new  OPC-UA Connection", Exc);
				}
				return item;
			}
			return null;
		}

		public void DeleteItem(JVOpcUaEndpointItem opcItem)
		{
			if (false == IsEnabledByPlatform)
				return;

			if (opcItem == null)
				return;     //Invalid call process

			// Checks run before anything is removed, so a rejected delete leaves both the XML and
			// the list unchanged.
			if (!this.Items.Contains(opcItem))
				throw new ApplicationException(string.Format("OPC-UA Connection '{0}' is not in list of Connections.", opcItem.Name));

			XmlNode node = opcItem.ParentXmlNode;
			if (node == null)
				throw new ApplicationException(string.Format("OPC-UA Connection '{0}' has no root-node.", opcItem.Name));

			// The item's node must be a direct child of this list's connections element; otherwise
			// it is rejected and not removed from some other place.
			if (node.ParentNode != this.ParentXmlNode)
				throw new ApplicationException(string.Format("Invalid XML-Document in ExternalDataSources '{0}' is not element of OpcUaConnections.", opcItem.Name));

			if (ParentXmlNode != null)
				ParentXmlNode.RemoveChild(node);
			Items.Remove(opcItem);
		}
		#endregion Modify OpcUaEndpoint-List

		#region Find Helpers
		/// <summary>
		/// Search a 'JVOpcUaEndpointItem' by given string
		/// </summary>
		/// <param name="sName">
		/// The string to search, search is not case-sensitive
		/// </param>
		/// <returns>
		/// 'null' if not found;
		/// otherwise an item with equal name
		/// </returns>
		public JVOpcUaEndpointItem GetByName(string sName)
		{
			// Casts every item without a type check, and returns null when the first name match is
			// not an endpoint item, even if a later item would match.
			foreach (JVItemBase item in this.Items)
				if (item.Name.Equals(sName, StringComparison.OrdinalIgnoreCase))
					return item as JVOpcUaEndpointItem;
			return null;
		}

		/// <summary>
		/// Search a 'JVOpcUaEndpointItem' by 'Guid'
		/// </summary>
		/// <param name="guid"> The 'Guid' to search	</param>
		/// <returns>
		///	'null' if not found;
		/// otherwise an item with equal 'Guid'
		/// </returns>
		public JVOpcUaEndpointItem GetByGuid(Guid guid)
		{
			foreach (JVItemBase item in this.Items)
			{
				JVOpcUaEndpointItem i = item as JVOpcUaEndpointItem;
				if (i != null)
				{
					if (i.Guid.Equals(guid))
						return i;
				}
			}
			return null;
		}

		/// <summary>
		/// Search a 'JVOpcUaEndpointItem' by given ScopeName
		/// </summary>
		/// <param name="sScopeName">
		/// The ScopeName to search for, search is not case-sensitive
		/// </param>
		/// <returns>
		/// 'null' if not found;
		/// otherwise an item with equal name
		/// </returns>
		public JVOpcUaEndpointItem GetByScopeName(string sScopeName)
		{
			foreach (JVItemBase item in this.Items)
			{
				JVOpcUaEndpointItem opcItem = item as JVOpcUaEndpointItem;
				// Only the first match is returned; scope names are not checked for uniqueness
				// when added.
				if (opcItem != null && opcItem.ScopeName.Equals(sScopeName, StringComparison.OrdinalIgnoreCase))
					return opcItem;
			}
			return null;
		}
		#endregion Find Helpers
	}	//JVOpcUaEndpointListItem
}
