/*
 * Defines a workspace item of type WorkspaceItemType.Sim whose name starts as a placeholder until
 * something assigns a real one.
 */
#region Using Directives

using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Hardware;

#endregion

namespace Solnolia.JVWorkspaceModel.Hardware
{
	#region Class JVSimulationItem
    public class JVSimulationItem : JVWorkspaceItemBase
    {


        public JVSimulationItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement ParentXmlNode)
			: base(parent, sFilePath, ParentXmlNode, WorkspaceItemType.Sim)
		{
            Name = "<unknown display name>";
		}
	}
	#endregion

}
