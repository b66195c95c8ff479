/*
 * Holds one designator read from an XML node. Its number and virtual flag come from attributes
 * when it is constructed, while its position and size are looked up only when Save runs. Save
 * writes seven ints in a fixed order: version, number, virtual as 1 or 0, then left, top, width
 * and height.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr
{
    public class DesignatorProperties
    {
        /// <summary>
        /// Static, so every instance writes the same version value.
        /// </summary>
        protected static int m_nVersion = 1;
        protected XmlNode m_xmlNode;
        protected int m_nNumber = -1;
        protected bool m_bVirtual = false; 

        public DesignatorProperties(XmlNode xmlNode)
        {
            m_xmlNode = xmlNode;
            m_nNumber = xmlNode.GetXmlNodeAttribute("Number").toInt();
            m_bVirtual = xmlNode.GetXmlNodeAttribute("Virtual").toBool();
        }

        protected int GetPropertyIntLc(string strProp)
        {
            return m_xmlNode.GetXmlProperty(strProp).toInt();
        }

        public void Save(CompilerStreamWriter writer)
        {
            writer.Write(m_nVersion);
            writer.Write(m_nNumber);
            writer.Write(m_bVirtual ? 1 : 0);
            writer.Write(GetPropertyIntLc("Left"));
            writer.Write(GetPropertyIntLc("Top"));
            writer.Write(GetPropertyIntLc("Width"));
            writer.Write(GetPropertyIntLc("Height"));
        }
    }
}
