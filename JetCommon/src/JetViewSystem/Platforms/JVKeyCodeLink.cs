/*
 * Reads a link's name, value and operation from the attributes of an XML node.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Common.JetViewSystem.Platforms
{

    public class JVKeyCodeLink
    {

        public string Name
        { get; private set; }
        public int Value
        { get; private set; }
        public string Operation
        { get; private set; }

        public JVKeyCodeLink(XmlNode node)
        {
            Name = "";
            Value = 0;
            Operation = "";

            // Nodes without an attribute collection, such as text nodes, keep the empty defaults;
            // an element must carry all three attributes.
            if (node == null || node.Attributes == null)
            {
                return;
            }

            Name = JVConvert.toString(node.Attributes["Name"].Value);
            Value = JVConvert.toInt(node.Attributes["Value"].Value);
            Operation = JVConvert.toString(node.Attributes["Operation"].Value);
        }

    }
}
