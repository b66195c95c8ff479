/*
 * Reads one ISO device's default properties from its XML property sheet node: the record ID, the
 * nested soft key mask settings, and the set of fonts not flagged as disabled. Fonts are stored
 * under their lower-cased name, so IsFontAvailable matches names without regard to case. An empty
 * font set means no restriction, and every name passes. Save writes only the soft key mask block
 * and then calls the newer-properties hook, which adds nothing here.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Items.Objects;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Collections.Generic;
using System.Xml;

namespace Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr
{
    public class DefaultISODeviceProperties : ObjectsBase
    {
        public SoftKeyMaskProperties SoftKeyMaskProperties { get; private set; }
        /// <summary>
        /// Maps a lower-cased font name to its spelling as found in the XML; a later entry with the
        /// same lower-cased name overwrites the earlier one.
        /// </summary>
        private Dictionary<string, string> AvailableFonts { get; set; }

        public DefaultISODeviceProperties(XmlNode xmlNode) : base(xmlNode)
        {
            Version = 1;
            m_strXmlPropSheetName = "DeviceProperties";
            m_xmlNode = xmlNode;
            m_nRID = m_xmlNode.GetXmlNodeAttribute("JVS-ID").toInt();
            UserLevel = null;
            SoftKeyMaskProperties = new SoftKeyMaskProperties(m_xmlNode);

            AvailableFonts = new Dictionary<string, string>();
            var xmlSoftKeys = m_xmlNode.SelectSingleNode(@"Propertysheet[@Name='SoftKeyMaskProperties']");
            var xmlFonts = xmlNode.SelectSingleNode("Propertysheet[@Name='DeviceProperties']/Propertysheet[@Name='AvailableFonts']");
            if (xmlFonts != null)
            {
                foreach (XmlNode xmlFont in xmlFonts)
                {
                    var bDisabled = xmlFont.GetXmlNodeAttribute("disabled").toBool();
                    if (bDisabled == false)
                    {
                        var fontName = xmlFont.FirstChild.InnerText;
                        AvailableFonts[fontName.ToLower()] = fontName;
                    }
                }
            }
        }

        public bool IsFontAvailable(string sFont)
        {
            // No enabled fonts were listed, so any font is accepted rather than all being
            // rejected.
            if (AvailableFonts.Count < 1)
            {
                return true;
            }
            return AvailableFonts.ContainsKey(sFont.ToLower());
        }

        public override void Save(CompilerStreamWriter writer)
        {
            SoftKeyMaskProperties.Save(writer);
            OnSaveNewerProperties(writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {

        }
    }
}
