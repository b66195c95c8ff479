/*
 * Describes one tag by wrapping its XML node together with the controller and group it was built
 * with; name, source and active state are read from the node on each access. The parameterless
 * constructor makes an empty tag whose text properties all return empty strings and which prints
 * as <Any>.
 */
using System.Xml;
using Solnolia.JVWorkspaceModel.Hardware;

namespace Solnolia.JVWorkspaceModel.Workspace.TagDbItems
{
    public class JVTag
    {
        private XmlNode _xmlNode;
        private JVControllerItem _hardware;
        private JVGroup _group;

        public JVControllerItem Hardware
        {
            get { return _hardware; }
        }

        public JVGroup Group
        {
            get { return _group; }
        }

        public JVTag()
        {
            _xmlNode = null;
            _hardware = null;
            _group = null;
        }

        public JVTag(XmlNode xmlNode, JVControllerItem hardware, JVGroup group)
        {
            _xmlNode = xmlNode;
            _hardware = hardware;
            _group = group;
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

        public string Source
        {
            get
            {
                if (_xmlNode == null)
                {
                    return "";
                }

                // Unlike group properties, tag Property elements are looked up as direct children
                // of the tag node, with no Properties wrapper in between.
                XmlNode prop = _xmlNode.SelectSingleNode("Property[@DISPID='ID_TAG_SOURCE']/Value");
                if (prop != null)
                {
                    return prop.InnerText;
                }

                return "";
            }
        }

        public string Active
        {
            get
            {
                if (_xmlNode == null)
                {
                    return "";
                }

                // The active state is returned as the raw Value text, not converted to bool as in
                // JVGroup.Active.
                XmlNode prop = _xmlNode.SelectSingleNode("Property[@DISPID='ID_TAG_ACTIVE']/Value");
                if (prop != null)
                {
                    return prop.InnerText;
                }

                return "";
            }
        }

        public override string ToString()
        {
            // An empty name, including that of a tag with no node, displays as <Any>.
            if (string.IsNullOrEmpty(Name))
            {
                return "<Any>";
            }
            return Name;
        }
    }
}
