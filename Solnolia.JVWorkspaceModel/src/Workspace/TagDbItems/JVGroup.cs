/*
 * Exposes a group's name, update interval and active flag by reading them from the wrapped XML
 * node each time a property is read. Nothing is cached, so later edits to the node show up in
 * later reads. A null node, or a missing property element, gives an empty name, 0 or false.
 */
using System.Xml;

namespace Solnolia.JVWorkspaceModel.Workspace.TagDbItems
{
    public class JVGroup
    {
        private XmlNode _xmlNode;

        public JVGroup(XmlNode node)
        {
            _xmlNode = node;
        }

        public string Name
        {
            get
            {
                if (_xmlNode == null || _xmlNode.Attributes == null)
                {
                    return "";
                }
                return _xmlNode.Attributes["Name"].InnerText;
            }
        }


        public int Interval
        {
            get
            {
                if (_xmlNode == null)
                {
                    return 0;
                }

                int iInterval = 0;
                // The value sits in the Value child of the Property element under Properties whose
                // DISPID is ID_GROUP_UPDATE_INTERVAL; no match leaves the 0 default.
                XmlNode prop = _xmlNode.SelectSingleNode("Properties/Property[@DISPID='ID_GROUP_UPDATE_INTERVAL']/Value");
                if (prop != null)
                {
                    iInterval = Solnolia.Common.Contracts.Conversion.JVConvert.toInt(prop.InnerText);
                }

                return iInterval;
            }
        }

        public bool Active
        {
            get
            {
                if (_xmlNode == null)
                {
                    return false;
                }

                bool bActive = false;
                XmlNode prop = _xmlNode.SelectSingleNode("Properties/Property[@DISPID='ID_GROUP_ACTIVE']/Value");
                if (prop != null)
                {
                    bActive = Solnolia.Common.Contracts.Conversion.JVConvert.toBool(prop.InnerText);
                }

                return bActive;
            }
        }
    }
}
