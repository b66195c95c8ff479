/*
 * Adds float copies of grid cell indexes to CGridControl objects in an object-pool document,
 * during the Resource2012 conversion. For each ERTGrid property sheet Data node, it ensures there
 * is a RealValues child. It then rewrites every CellRangeItem so that its first two '|' fields,
 * row and column, become 1-based positions in that RealValues list. A RealValue entry is appended
 * the first time a given number is seen. The static DoConvert builds an instance and runs it. The
 * document is changed in place and not saved here, and Parent and Platform are only stored.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Xml;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    public class JVGridControlConverter
    {
        public object Parent { get; set; }
        public XmlDocument Document { get; set; }
        public PlatformType Platform { get; set; }

        /// <summary>
        /// This function converts during Resource2012 to Resource2022 and later.
        /// </summary>
        public static void DoConvert(object parent, XmlDocument xmlDoc, PlatformType ePlatform)
        {
            JVGridControlConverter convertGridControl = new JVGridControlConverter(parent, xmlDoc, ePlatform);
            convertGridControl.Convert();
        }

        public JVGridControlConverter(object parent, XmlDocument xmlDoc, PlatformType ePlatform)
        {
            Parent = parent;
            Document = xmlDoc;
            Platform = ePlatform;
        }

        /// <summary>
        /// Returns without change when there is no document or root element.
        /// </summary>
        protected void Convert()
        {
            if ((Document == null) || (Document.DocumentElement == null))
                return;

            // select all JetView-ObjectPool/Objects/Object with Class = CGridControl inside ERTGrid Property Sheet
            // and add a new node with the real values (to reproduce the alignment and justification)
            string strXPath = ResXML.OBJECTS + "/"
                              + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + ResXML.CGRIDCONTROL + "']/"
                              + ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.ERTGRID + "']/"
                              + ResXML.DATA;

            // The path is evaluated from the document element, so only Objects elements directly
            // under the root are searched.
            foreach (XmlNode ertGridDataItem in Document.DocumentElement.SelectNodes(strXPath))
            {
                // An existing RealValues element is reused, and its current children count toward
                // the new positions: with two children already present, the first new value gets
                // index 3.
                XmlNode xRealValues = ertGridDataItem.SelectSingleNode(ResXML.REALVALUES);

                if (xRealValues == null)
                {
                    xRealValues = Document.CreateElement(ResXML.REALVALUES);
                    ertGridDataItem.AppendChild(xRealValues);
                }

                // Built fresh per Data node and shared by rows and columns, so row 5 and column 5
                // map to the same RealValue entry.
                Dictionary<int, int> dictIndexMapping = new Dictionary<int, int>();

                // First fetch a complete mapping float index to string index, which also defines the order
                foreach (XmlNode xItem in ertGridDataItem.SelectNodes(ResXML.CELLRANGEITEMS + "/" + ResXML.CELLRANGEITEM))
                {
                    // Items with fewer than two fields are left unchanged.
                    string[] strArrayCellRange = xItem.InnerText.Split('|');
                    if (strArrayCellRange.Length >= 2)
                    {
                        int nRow = JVConvert.toInt(strArrayCellRange[0]);
                        if (!dictIndexMapping.TryGetValue(nRow, out int nMappingRow))
                        {
                            XmlNode xRealValue = Document.CreateElement(ResXML.REALVALUE);
                            // Formatting the double gives plain text such as "5" for row 5.
                            xRealValue.InnerText = string.Format("{0}", (double)nRow); // Row as float!
                            xRealValues.AppendChild(xRealValue);
                            // The child count right after appending is the 1-based position of the
                            // new entry.
                            nMappingRow = xRealValues.ChildNodes.Count;
                            dictIndexMapping[nRow] = nMappingRow;
                        }

                        int nCol = JVConvert.toInt(strArrayCellRange[1]);
                        if (!dictIndexMapping.TryGetValue(nCol, out int nMappingCol))
                        {
                            XmlNode xRealValue = Document.CreateElement(ResXML.REALVALUE);
                            xRealValue.InnerText = string.Format("{0}", (double)nCol); // Col as float!
                            xRealValues.AppendChild(xRealValue);
                            nMappingCol = xRealValues.ChildNodes.Count;
                            dictIndexMapping[nCol] = nMappingCol;
                        }

                        // Prepend new indexes at the beginning
                        string sNewIndexes = nMappingRow.ToString() + "|" + nMappingCol.ToString();
                        // Else add the rest 1:1
                        for (int i = 0; i < strArrayCellRange.Length; i++)
                        {
                            // Fields from the third onward are copied unchanged after the two new
                            // indexes.
                            if (i >= 2)
                                sNewIndexes = sNewIndexes + "|" + strArrayCellRange[i];
                        }
                        xItem.InnerText = sNewIndexes;
                    }
                }
            }
        }
    }
}
