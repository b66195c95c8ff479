/*
 * Turns a frame element of the XML project into a binary record. It reads the "Frame" property
 * sheet and writes four values: a string resource ID for its source, a border integer, then width
 * and height through WriteNumericValue. No extended fields are written.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Frame : ObjectsBase
    {
        public Frame(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 1;
            m_strXmlPropSheetName = "Frame";
        }

        /// <summary>
        /// The fields follow a fixed order with nothing between them, so moving one write changes
        /// the record layout.
        /// </summary>
        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(Source);
            writer.Write(Border);
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
        }
        
        protected int Source
        {
            get
            {
                // The Source text is passed to StringMgr.GetRID together with this object's RID,
                // which gives back an integer resource ID.
                return StringMgr.GetRID(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Source"), m_nRID);
            }
        }

        protected int Border
        {
            get
            {
                return (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Border")));
            }
        }
    }
}
