/*
 * Reads an XY graph definition from the object's XML node into read-only fields and a list of
 * XyGraphItem, one per Items/Item child, and writes them to the compiler stream. The constructor
 * checks the refresh tag and both grid line counts, logging errors or warnings but still building
 * the object. OnSave writes size, refresh tag, line counts, border and grid settings, then the
 * item collection. Each item's own Save asks GetGraphItemRid for its position, so the list order
 * fixes the item RIDs. OnSaveNewerProperties then adds a single int for the disabled state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class XYGraph : ObjectsBase
    {
        #region attributes

        /// <summary>
        /// Null when the XYGraph property sheet is missing; OnSave then writes an empty tag in its
        /// place. Otherwise it also feeds the text I/O dynamic built at the end of the constructor.
        /// </summary>
        private readonly DynTag _refreshTag;
        /// <summary>
        /// Null when the sheet is missing; OnSave then writes an empty int value instead, so the
        /// stream layout stays the same.
        /// </summary>
        private readonly DynValue _numberOfVerticalLines;
        private readonly DynValue _numberOfHorizontalLines;
        private readonly int _borderStyle;
        /// <summary>
        /// Keeps Color.Empty only if the node is null; the constructor assigns it on both other
        /// paths.
        /// </summary>
        private readonly Color _gridLineColor = Color.Empty;
        private readonly int _gridLineStyle;
        private readonly int _gridLineWidth;
        /// <summary>
        /// The position in this list, counted from 1, is the RID each item is saved under.
        /// </summary>
        private readonly List<XyGraphItem> _listItems = new List<XyGraphItem>();

        #endregion

        #region ctors

        /// <summary>
        /// default ctor
        /// </summary>
        /// <param name="node"></param>
        public XYGraph(XmlNode node)
            : base(node)
        {
            Version = 2;                       // V7.4 SP2

            m_strXmlPropSheetName = "XYGraph";

            // With no node, every field keeps its initial value: tag and line counts null, ints
            // zero, color Empty, no items and no text I/O dynamic.
            if (m_xmlNode == null) return;

            // find details
            XmlNode xmlXYGraph = m_xmlNode.SelectSingleNode("PropertySheet[@Name='XYGraph']/XYGraph");
            // A missing sheet is only a warning. Defaults are a dark gray grid of width 1, and no
            // items, no 1009 warning and no text I/O dynamic are added.
            if (xmlXYGraph == null)
            {
                WarningLogger.Log(1008, RID);
                _refreshTag = null;
                _numberOfVerticalLines = null;
                _numberOfHorizontalLines = null;
                _borderStyle = 0;
                _gridLineColor = Color.DarkGray;
                _gridLineStyle = 0;
                _gridLineWidth = 1;
                return;
            }

            // REFREH TAG
            _refreshTag = new DynTag(XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "RefreshTag"), this);
            // A VarID below 1 means the tag resolved to no variable. The error is logged, but the
            // tag is kept and still saved.
            if (_refreshTag.VarID < 1)
            {
                ErrorLogger.Log(3503, RID, "Refresh-Variable");
            }

            // NUMBER OF VERTICAL LINES
            _numberOfVerticalLines = new DynValue(null, XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "NumberOfVerticalLines"), this);
            // Only a String-typed value that cannot be parsed as an int is an error. For example,
            // "8" passes and "abc" logs 3503.
            if (_numberOfVerticalLines.Type == CompilerValueType.String && !_numberOfVerticalLines.StringValue.CanConvertToInt())
            {
                ErrorLogger.Log(3503, RID, "Number of vertical Gridlines");
            }

            // NUMBER OF HORIZONTAL LINES
            _numberOfHorizontalLines = new DynValue(null, XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "NumberOfHorizontalLines"), this);
            if (_numberOfHorizontalLines.Type == CompilerValueType.String && !_numberOfHorizontalLines.StringValue.CanConvertToInt())
            {
                ErrorLogger.Log(3503, RID, "Number of horizontal Gridlines");
            }

            // BORDER STYLE
            _borderStyle = XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "BorderStyle").toInt();

            // GRID COLOR
            _gridLineColor = XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "GridLineColor").toColor();

            // GRID STYLE
            _gridLineStyle = XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "GridLineStyle").toInt();

            // GRID WIDTH
            _gridLineWidth = XmlUtils.GetXmlNodeAttribute(xmlXYGraph, "GridLineWidth").toInt();

            // GRAPH ITEMS
            XmlNodeList xmlItemList = xmlXYGraph.SelectNodes("Items/Item");
            if (xmlItemList != null)
            {
                foreach (XmlNode xmlItem in xmlItemList)
                {
                    _listItems.Add(new XyGraphItem(xmlItem, this));
                }
            }
            // An empty item list is only a warning; the graph is still saved, with an empty item
            // collection.
            if (_listItems.Count == 0)
            {
               
                // add warning
                WarningLogger.Log(1009, RID, "XY-Graph: no graphs defined");
            }

            // I/O
            m_dynTextIO = new DynTextIO(new DynTextIOItem(_refreshTag, this, 1), this);
            // The refresh tag is wrapped as a text I/O item and registered in m_listDynamics with
            // the object's other dynamics.
            m_listDynamics.Add(m_dynTextIO);
        }

        /// <summary>
        /// returns the RID of the given graph
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int GetGraphItemRid(XyGraphItem item)
        {
            // Counts from 1 and compares by reference. For the third item in the list it returns
            // 3; for an item not in the list it returns 0.
            int nCount = 1;     // first item has RID 1
            foreach (XyGraphItem graphItem in _listItems)
            {
                if (graphItem == item) return nCount;

                ++nCount;
            }

            return 0;
        }
        #endregion

        #region properties

        /// <summary>
        /// returns all items serializable
        /// </summary>
        protected List<ISerialize> SerializeItems
        {
            get
            {
                // Builds a new list on each call, in the same order as _listItems, so that
                // CollectionWriter can take the items as ISerialize.
                List<ISerialize> listSerializeItems = new List<ISerialize>();

                foreach (XyGraphItem item in _listItems)
                {
                    listSerializeItems.Add(item);
                }

                return listSerializeItems;
            }
        }
        #endregion

        #region V5.0 saving

        /// <summary>
        /// saving this items content to a stream
        /// </summary>
        /// <param name="writer"></param>
        public override void OnSave(CompilerStreamWriter writer)
        {
            // properties
            WriteNumericValue(GetPropertyString("Width"), writer);
            // The write order from here to the item collection is the stream layout; changing it
            // changes what a reader of the stream sees.
            WriteNumericValue(GetPropertyString("Height"), writer);

            // refresh
            if (_refreshTag != null)
            {
                _refreshTag.Save(writer);
            }
            else
            {
                // Keeps the slot for the refresh tag when the property sheet was missing.
                DynTag.SaveEmpty(writer);
            }

            //// number of vertical lines
            if (_numberOfVerticalLines != null)
            {
                _numberOfVerticalLines.Save(writer);
            }
            else
            {
                DynValue.SaveEmpty(writer, 5, CompilerValueType.Int);    // 5 == Dyn_XYGraph
            }

            // number of horizontal lines
            if (_numberOfHorizontalLines != null)
            {
                _numberOfHorizontalLines.Save(writer);
            }
            else
            {
                DynValue.SaveEmpty(writer, 5, CompilerValueType.Int);    // 5 == Dyn_XYGraph
            }
            // Written as raw ints and a color ref. When the sheet was missing these are the
            // defaults: border 0, dark gray, style 0, width 1.
            writer.Write(_borderStyle);
            writer.Write(_gridLineColor.toColorRef());
            writer.Write(_gridLineStyle);
            writer.Write(_gridLineWidth);

            // write graph items
            CollectionWriter collWriter = new CollectionWriter(writer);
            // Each item writes its own object block, using the RID from GetGraphItemRid.
            collWriter.WriteItems(SerializeItems, CollectionType.XYGraphItems);
        }
        #endregion

        #region V7.4 SP2

        /// <summary>
        /// override the saving of properties introduced 
        /// in newer versions
        /// </summary>
        /// <param name="writer"></param>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // The feature is off unless the platform enables it. In that case 0 is written, so the
            // stream always holds this int.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }
        }
        #endregion
    }
}
