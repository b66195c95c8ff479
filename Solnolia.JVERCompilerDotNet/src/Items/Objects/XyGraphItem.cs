/*
 * Holds one plot line of an XYGraph, read from the attributes of an Items/Item node: its tag, X
 * and Y axis minimum, maximum, factor and offset, and line color, style, width and visibility. The
 * constructor reports each value that comes out String-typed against the parent's RID and the
 * item's name, but keeps it. Save writes all values in a fixed order inside an object block. That
 * block's RID is this item's 1-based position in the parent's list, so the item must be held in
 * that list when it is saved.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Dynamics;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// Implements ISerialize so that the parent's CollectionWriter can write it among the XYGraph
    /// items.
    /// </summary>
    public class XyGraphItem : ISerialize
    {
        #region attributes

        /// <summary>
        /// Assigned only when the node is non-null; Save uses it to look up this item's RID.
        /// </summary>
        private readonly XYGraph _parent;
        private readonly string _name = "";
        private readonly XmlNode _xmlNode;
        private readonly DynTag _tag;
        private readonly DynValue _minX;
        private readonly DynValue _maxX;
        private readonly DynValue _factorX;
        private readonly DynValue _offsetX;
        private readonly DynValue _minY;
        private readonly DynValue _maxY;
        private readonly DynValue _factoryY;
        private readonly DynValue _offsetY;
        private readonly int _lineStyle;
        private readonly int _lineWidth;
        /// <summary>
        /// The only value that is not read-only; the constructor always gives it a value once node
        /// and parent are present.
        /// </summary>
        protected DynValue LineVisibility;
        private readonly System.Drawing.Color _lineColor = System.Drawing.Color.Empty;

        #endregion

        #region ctors

        /// <summary>
        /// default ctor
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parent"></param>
        public XyGraphItem(XmlNode node, XYGraph parent)
        {
            _xmlNode = node;

            // With a null node, or the null parent below, the constructor stops early: every value
            // stays unset and nothing is logged.
            if (_xmlNode == null) return;

            _parent = parent;

            if (_parent == null) return;

            _name = XmlUtils.GetXmlNodeAttribute(_xmlNode, "Name");

            // TAG
            _tag = new DynTag(XmlUtils.GetXmlNodeAttribute(_xmlNode, "Tag"), _parent, true);
            // A VarID below 1 means no variable was resolved for the tag; error 3502 names the
            // item and "Tag".
            if (_tag.VarID < 1)
            {
                ErrorLogger.Log(3502, parent.RID, _name, "Tag");
            }

            // MIN_X
            _minX = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "MinX"), JVConvert.MIN_FLOAT, _parent);
            // Minimum values pass JVConvert.MIN_FLOAT to DynValue and maximum values pass
            // JVConvert.MAX_FLOAT. A String-typed result logs 3501 with the axis and field name.
            if (_minX.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "X-Axis", "Min. Value");
            }

            // MAX_X
            _maxX = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "MaxX"), JVConvert.MAX_FLOAT, _parent);
            if (_maxX.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "X-Axis", "Max. Value");
            }

            // FACTOR_X
            _factorX = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "FactorX"), _parent);
            // Factor and offset pass no extra bound value, unlike min and max.
            if (_factorX.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "X-Axis", "Factor");
            }

            // OFFSET_X
            _offsetX = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "OffsetX"), _parent);
            if (_offsetX.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "X-Axis", "Offset");
            }

            // MIN_Y
            _minY = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "MinY"), JVConvert.MIN_FLOAT, _parent);
            if (_minY.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "Y-Axis", "Min. Value");
            }

            // MAX_Y
            _maxY = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "MaxY"), JVConvert.MAX_FLOAT, _parent);
            if (_maxY.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "Y-Axis", "Max. Value");
            }

            // FACTOR_Y
            _factoryY = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "FactorY"), _parent);
            if (_factoryY.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "Y-Axis", "Factor");
            }

            // OFFSET_Y
            _offsetY = new DynValue(null, XmlUtils.GetXmlNodeAttribute(_xmlNode, "OffsetY"), _parent);
            if (_offsetY.Type == CompilerValueType.String)
            {
                ErrorLogger.Log(3501, parent.RID, _name, "Y-Axis", "Offset");
            }

            // line color
            _lineColor = XmlUtils.GetXmlNodeAttribute(_xmlNode, "LineColor").toColor();

            // line style
            _lineStyle = XmlUtils.GetXmlNodeAttribute(_xmlNode, "LineStyle").toInt();

            // line width
            _lineWidth = XmlUtils.GetXmlNodeAttribute(_xmlNode, "LineWidth").toInt();

            // line visible (optional attribute existing since V5.0)
            string sLineVisibility = XmlUtils.GetXmlNodeAttribute(_xmlNode, "LineVisibility");
            // A missing or empty attribute falls back to "true", so files without it still give a
            // visible line.
            if (string.IsNullOrEmpty(sLineVisibility)) 
            {
                sLineVisibility = "true";
            }

            LineVisibility = new DynValue(null, sLineVisibility, _parent);
            // Only a String-typed value that cannot be read as a bool is an error. "false" passes,
            // while "maybe" logs 3502 for "Visibility".
            if (LineVisibility.Type == CompilerValueType.String && !sLineVisibility.CanConvertToBool())
            {
                ErrorLogger.Log(3502, parent.RID, _name, "Visibility");
            }
        }
        #endregion

        #region ISerialize

        /// <summary>
        /// write this item to a stream
        /// </summary>
        /// <param name="writer"></param>
        public void Save(CompilerStreamWriter writer)
        {
            // Opens the item's object block with its type, its position in the parent as RID, and
            // version 1. Everything up to Close lands inside it.
            ObjectWriter objWriter = new ObjectWriter(writer, ItemType.XYGraphItem, _parent.GetGraphItemRid(this), 1);

            // tag
            _tag.Save(writer);

            // X-Axis
            _minX.Save(writer);
            // Each axis is written as min, max, factor, offset, X before Y; a reader depends on
            // this order.
            _maxX.Save(writer);
            _factorX.Save(writer);
            _offsetX.Save(writer);

            // Y-Axis
            _minY.Save(writer);
            _maxY.Save(writer);
            _factoryY.Save(writer);
            _offsetY.Save(writer);

            // others
            writer.Write(_lineColor.toColorRef());
            // Style and width are raw ints written after the color ref, and before the visibility
            // value.
            writer.Write(_lineStyle);
            writer.Write(_lineWidth);
            LineVisibility.Save(writer);

            // save newer version specific properties
            OnSaveNewerProperties(writer);

            // Close comes after OnSaveNewerProperties so that any newer properties end up inside
            // this item's block.
            objWriter.Close();
        }

        /// <summary>
        /// save newer version specific properties
        /// </summary>
        /// <param name="writer"></param>
        public void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
        }
        #endregion
    }
}
