using System.Globalization;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet.Utils
{
    /// <summary>
    /// Object nodes of an object pool document (Objects/Object).
    /// </summary>
    internal static class XmlHelper
    {
        /// <summary>
        /// A new, not yet appended Object node with the attributes in the order the object pool
        /// writer uses: Class, Name, ObjectName, Pinned, JVS-ID.
        /// </summary>
        internal static XmlNode CreateObjectNode(XmlDocument xmlDocument, string strClassName, string strName, string strObjectName, bool bPinned, uint uiObjectID)
        {
            XmlNode xmlObjectNode = xmlDocument.CreateElement(ResXML.OBJECT);
            XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.CLASS, strClassName);
            XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.NAME, strName);
            XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.OBJECTNAME, strObjectName);
            XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.PINNED, bPinned ? ResXML.TRUE : ResXML.FALSE);
            XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.JVSID, uiObjectID.ToString(CultureInfo.InvariantCulture));
            return xmlObjectNode;
        }

        /// <summary>
        /// The first object of the given class in the document's object list, or null.
        /// </summary>
        internal static XmlNode SelectFirstObjectNodeByClassName(XmlDocument xmlDocument, string strClassName)
        {
            if (xmlDocument.DocumentElement == null)
            {
                return null;
            }
            return xmlDocument.DocumentElement.SelectSingleNode(string.Format("{0}/{1}[@{2}='{3}']", ResXML.OBJECTS, ResXML.OBJECT, ResXML.CLASS, strClassName));
        }
    }
}
