using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet.Utils
{
    /// <summary>
    /// XML pieces that the mask converter and the object pool writer both build.
    /// </summary>
    internal static class CJVXmlUtils
    {
        /// <summary>
        /// A Proxy property sheet in xmlDocument with the position (Left, Top) and tab index that
        /// the old component keeps in its General sheet; null without a component.
        /// </summary>
        internal static XmlNode CreatePropertySheetProxy(XmlDocument xmlDocument, XmlNode xmlSourceNode)
        {
            if (xmlSourceNode == null)
            {
                return null;
            }

            XmlNode xmlPropertySheet = xmlDocument.CreateElement(ResXML.PROPERTYSHEET);
            XmlUtils.AddNodeAttribute(xmlPropertySheet, ResXML.NAME, ResXML.PROXY);
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlPropertySheet, ResXML.GENERAL, ResXML.LEFT);
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlPropertySheet, ResXML.GENERAL, ResXML.TOP);
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlPropertySheet, ResXML.GENERAL, ResXML.TABINDEX);
            return xmlPropertySheet;
        }

        /// <summary>
        /// Appends an Objects node listing the given JVS-IDs; nothing for an empty list.
        /// </summary>
        internal static void CreateAndAppendObjects(XmlNode xmlNode, List<string> listJVSIDs)
        {
            if (listJVSIDs == null || listJVSIDs.Count == 0)
            {
                return;
            }

            XmlNode xmlObjectsNode = xmlNode.OwnerDocument.CreateElement(ResXML.OBJECTS);
            foreach (string strJVSID in listJVSIDs)
            {
                XmlNode xmlObjectNode = xmlNode.OwnerDocument.CreateElement(ResXML.OBJECT);
                XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.JVSID, strJVSID);
                xmlObjectsNode.AppendChild(xmlObjectNode);
            }
            xmlNode.AppendChild(xmlObjectsNode);
        }
    }
}
