/*
 * Extends each grid cell range item, an 18-field pipe-separated string, with five 1-based indexes
 * into a per-grid Strings list: factor, offset, format, min and max. For each grid Data node,
 * Convert makes sure a Strings child exists. It then reads field 13 of each item as a 1-based
 * index into the Dynamics children and takes the five values from the first dynamic part whose
 * target property is 0 or 1. Those values are stripped from every dynamic part. GetStringIndex
 * removes duplicates from the Strings list and appends new entries, so equal texts share one
 * index.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.JVERProjectConverterDotNet.Utils;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    public class JVCommGridConverter : JVCommBaseConverter
    {
        public static void DoConvert(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform)
        {
            JVCommGridConverter converter = new JVCommGridConverter(parent, xmlDoc, dictVariables, listVariables, ePlatform);
            converter.Convert();
        }
        public JVCommGridConverter(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform)
            :base(parent, xmlDoc, dictVariables, listVariables, ePlatform)
        {
        }

        protected void Convert()
        {
            if (Document == null || Document.DocumentElement == null)
                return;

            // Selects the Data node of the grid property sheet under every object whose class is
            // the grid control.
            string sXPath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + ResXML.CGRIDCONTROL + "']/" +
                ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.ERTGRID + "']/" + ResXML.DATA;

            var listNode = Document.DocumentElement.SelectNodes(sXPath);
            if (listNode == null)
                return;
            foreach (XmlNode node in listNode)
            {
                XmlNode nodeStrings = node.SelectSingleNode(ResXML.STRINGS);
                // The element is created when missing so that GetStringIndex always has a list to
                // search and extend.
                if (nodeStrings == null)
                {
                    nodeStrings = Document.CreateElement(ResXML.STRINGS);
                    node.AppendChild(nodeStrings);
                }
                var listchild = node.SelectNodes(ResXML.CELLRANGEITEMS + "/" + ResXML.CELLRANGEITEM);
                if (listchild == null)
                    continue;
                foreach (XmlNode nodeChild in listchild)
                {
                    string[] arrParts = nodeChild.InnerText.Split('|');
                    // Items without exactly 18 fields are skipped. Because a converted item has 23
                    // fields, an item that was already extended is not extended again on a second
                    // run.
                    if (arrParts.Length != 18)
                        continue;
                    int nStrFactorID = 0;
                    int nStrOffsetID = 0;
                    int nStrFormatID = 0;
                    int nStrMinID = 0;
                    int nStrMaxID = 0;
                    // Field 13 holds the 1-based position of the item's dynamic in the Dynamics
                    // node; a value below 1 means the item has no dynamic.
                    int nDynIndex = JVConvert.toInt(arrParts[13]);
                    if (nDynIndex < 1)
                    {
                        // The defaults are factor "1.0" and offset "0.0", with format, min and max
                        // set to 0. With an empty Strings list, "1.0" becomes index 1 and "0.0"
                        // index 2, so "|1|2|0|0|0" is appended.
                        nStrFactorID = GetStringIndex("1.0", nodeStrings);
                        nStrOffsetID = GetStringIndex("0.0", nodeStrings);
                        nodeChild.InnerText += "|" + nStrFactorID.ToString() + "|" + nStrOffsetID.ToString() + "|0|0|0";
                        continue;
                    }

                    XmlNode nodeDyn = GetDynIONode(nDynIndex, node);
                    // An index beyond the Dynamics children, or a dynamic with no children, leaves
                    // the item at 18 fields.
                    if (nodeDyn == null || nodeDyn.FirstChild == null)
                        continue;

                    bool bIsPropSearched = false;
                    // The parts are the children of the dynamic's first child, not of the dynamic
                    // itself.
                    foreach (XmlNode nodeDynPart in nodeDyn.FirstChild.ChildNodes)
                    {
                        int nTargetProp = XmlUtils.GetXmlPropertyAsInt(nodeDynPart, "",  ResXML.TARGETPROPERTYJVER);
                        // Only the first part targeting property 0 or 1 supplies the values; later
                        // matching parts are ignored for the indexes but are still cleaned below.
                        if (bIsPropSearched == false && (nTargetProp == 0 || nTargetProp == 1))
                        {
                            nStrFactorID = GetStringIndex(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.FACTOR), nodeStrings);
                            nStrOffsetID = GetStringIndex(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.OFFSET), nodeStrings);
                            nStrFormatID = GetStringIndex(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.FORMAT), nodeStrings);
                            nStrMinID = GetStringIndex(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.MIN), nodeStrings);
                            nStrMaxID = GetStringIndex(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.MAX), nodeStrings);
                            bIsPropSearched = true;
                        }

                        // Empty target-property and input-dialog entries and a read-only value of
                        // 0 are dropped. Factor, offset, format, min and max are removed from
                        // every part, since their values now live in the Strings list.
                        if (string.IsNullOrEmpty(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.TARGETPROPERTY)))
                            XmlUtils.RemoveProperty(nodeDynPart, ResXML.TARGETPROPERTY);
                        if (string.IsNullOrEmpty(XmlUtils.GetXmlProperty(nodeDynPart, ResXML.INPUT_DIALOG)))
                            XmlUtils.RemoveProperty(nodeDynPart, ResXML.INPUT_DIALOG);
                        if (XmlUtils.GetXmlPropertyAsInt(nodeDynPart, "", ResXML.READONLY) == 0)
                            XmlUtils.RemoveProperty(nodeDynPart, ResXML.READONLY);
                        XmlUtils.RemoveProperty(nodeDynPart, ResXML.FACTOR);
                        XmlUtils.RemoveProperty(nodeDynPart, ResXML.OFFSET);
                        XmlUtils.RemoveProperty(nodeDynPart, ResXML.FORMAT);
                        XmlUtils.RemoveProperty(nodeDynPart, ResXML.MIN);
                        XmlUtils.RemoveProperty(nodeDynPart, ResXML.MAX);

                    }
                    // No part targeted property 0 or 1, so the same defaults are used as for an
                    // item without a dynamic.
                    if (bIsPropSearched == false)
                    {
                        nStrFactorID = GetStringIndex("1.0", nodeStrings);
                        nStrOffsetID = GetStringIndex("0.0", nodeStrings);
                        nStrFormatID = 0;
                        nStrMinID = 0;
                        nStrMaxID = 0;
                    }

                    // The order of the five appended indexes is fixed: factor, offset, format,
                    // min, max.
                    nodeChild.InnerText += "|" + nStrFactorID.ToString() + "|" + nStrOffsetID.ToString() + "|" + nStrFormatID.ToString() + "|" + nStrMinID.ToString() + "|" + nStrMaxID.ToString();
                }
            }
        }


        /// <summary>
        /// Performs an ordinal linear search and returns the 1-based position of the match. The
        /// count includes every child node, not only String elements. When there is no match, a
        /// CDATA String element is appended and the new child count is returned as its index. For
        /// example, with "1.0" and "0.0" present, "0.0" returns 2 and a new "5" returns 3. Texts
        /// that CommunicationServiceUtils recognises as object-ID strings are flagged as variables.
        /// </summary>
        protected int GetStringIndex(string sText, XmlNode nodeStrings)
        {
            if (nodeStrings == null)
                return 0;

            int nIndex = 0;
            foreach (XmlNode node in nodeStrings.ChildNodes)
            {
                ++nIndex;
                if (node.InnerText.Equals(sText, System.StringComparison.Ordinal))
                    return nIndex;
            }

            CommunicationServiceUtils cu = new CommunicationServiceUtils();
            XmlElement elStr = nodeStrings.OwnerDocument.CreateElement(ResXML.STRING);
            if (cu.IsObjectIDString(sText))
                elStr.SetAttribute(ResXML.ISVARIABLE, "1");
            elStr.AppendChild(nodeStrings.OwnerDocument.CreateCDataSection(sText));
            nodeStrings.AppendChild(elStr);

            return nodeStrings.ChildNodes.Count;
        }

        /// <summary>
        /// Converts the 1-based index to a child of the Dynamics node, so index 1 gives the first
        /// child; 0 or an index past the last child gives null.
        /// </summary>
        protected XmlNode GetDynIONode(int nIndex, XmlNode nodeData)
        {
            if (nIndex < 1)
                return null;

            XmlNode nodeDyn = nodeData.SelectSingleNode(ResXML.DYNAMICS);
            if (nodeDyn.ChildNodes.Count > 0 && nIndex <= nodeDyn.ChildNodes.Count)
                return nodeDyn.ChildNodes[nIndex - 1];

            return null;
        }

    }
}
