/*
 * Describes a key code: its name, numeric value, extra flag bits, an ignore-flags switch, an Fn
 * marker and an optional link. An instance is built either from explicit values or from an XML
 * element. Reset gives the empty state, which IsValid treats as invalid.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Common.JetViewSystem.Platforms
{

    public class JVKeyCode
    {

        public string Name
        { get; private set; }
        public int Value
        { get; private set; }
        public int AdditionalFlags
        { get; private set; }
        public bool IgnoreFlags
        { get; private set; }
        public bool IsFnFlag
        { get; private set; }
        
        public JVKeyCodeLink KeyCodeLink
        {
            get;
            private set;
        }

        public JVKeyCode()
        {
            Reset();
        }

        public JVKeyCode(string sName, int nValue, int nAditionalFlags, bool bIgnoreFlags, bool bIsFnFlag, JVKeyCodeLink link)
        {
            Name = sName;
            Value = nValue;
            AdditionalFlags = nAditionalFlags;
            IgnoreFlags = bIgnoreFlags;
            IsFnFlag = bIsFnFlag;
            KeyCodeLink = link;
        }
                
        public JVKeyCode(bool bIsFnFlag, XmlElement node)
        {
            // Resetting first means a null element yields an empty, invalid key code.
            Reset();

            if (node == null)
            {
                return;
            }

            IsFnFlag = bIsFnFlag;
            // GetAttribute returns an empty string for a missing attribute, so an element without
            // a name also gives an invalid key code.
            Name = node.GetAttribute("Name");
            Value = JVConvert.toInt(node.GetAttribute("Value"));

            // AdditionalFlags is taken only from a Link child whose Name attribute is KeyFlag;
            // without one it stays 0.
            XmlElement keyFlagLinkNode = node.SelectSingleNode("Link[@Name='KeyFlag']") as XmlElement;
            if (keyFlagLinkNode != null)
            {
                AdditionalFlags = JVConvert.toInt(keyFlagLinkNode.GetAttribute("Value"));
            }

            IgnoreFlags = JVConvert.toBool(node.GetAttribute("IgnoreFlags"));
            
            // The link is built from the first child node, whatever kind of node it is;
            // JVKeyCodeLink keeps empty values when that node has no attributes.
            if(node.FirstChild != null)
            {
                KeyCodeLink = new JVKeyCodeLink(node.FirstChild);
            }
        }
        
        protected void Reset()
        {
            Name = "";
            Value = 0;
            AdditionalFlags = 0;
            IgnoreFlags = false;
            IsFnFlag = false;
            KeyCodeLink = null;
        }

        /// <summary>
        /// Only the name decides validity, so a Value of 0 is accepted.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return false;
                }

                return true;
            }
        }

    }
}
