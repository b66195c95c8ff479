/*
 * Collects a grid's cell ranges and cell keys from one XML node and writes them as a
 * grid-cell-range object. The constructor reads numbered Range attributes and a '|'-separated key
 * list. Save opens an object record, writes the keys and then the ranges, and closes the record.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// Grid cell range item, writes the cell keys and ranges of a grid
    /// </summary>
    public class GridCellRangeItem : ISerialize
    {
        protected List<Range> m_listRanges = new List<Range>();
        protected List<int> m_listKeys = new List<int>();

        protected int m_nRID;

        protected XmlNode m_xmlNode;

        public GridCellRangeItem(int nRID, XmlNode node, ObjectsBase parent)
        {
            m_nRID = nRID;
            m_xmlNode = node;
            // A null node leaves both lists empty, so Save still writes an object with empty
            // collections.
            if (m_xmlNode == null) return;

            int i = 1;

            while (true)
            {
                // Reads Range1, Range2 and so on, stopping at the first empty attribute. A range
                // that fails IsValid is dropped, but the numbering goes on.
                var s = Common.Contracts.Xml.XmlUtils.GetXmlNodeAttribute(m_xmlNode, "Range" + (i++).ToString());
                if (s.Length < 1) break;

                var r = new Range(s, parent);
                if (r.IsValid) m_listRanges.Add(r);
            }

            // For example, "3|7|12" gives keys 3, 7 and 12. Empty inner text still yields one
            // entry.
            foreach (var sIndex in node.InnerText.Split(new[] { '|' }))
            {
                m_listKeys.Add(JVConvert.toInt(sIndex));
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            ObjectWriter oWriter = new ObjectWriter(writer, ItemType.GridCellRange, m_nRID);

            // TemplateKeys..............

            CollectionWriter cItems = new CollectionWriter(writer);

            cItems.WriteRIDList(m_listKeys, CollectionType.GridCellKeys, false);
            cItems.WriteRanges(m_listRanges, CollectionType.GridCellRanges);

            oWriter.Close();
        }
    }
}
