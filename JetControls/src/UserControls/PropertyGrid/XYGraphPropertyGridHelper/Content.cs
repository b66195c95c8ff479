/*
 * Holds the settings of an XY graph for the property grid: a PropertyTable tied to its helper and
 * level, and per-series data read from XML. GraphDataItem builds its name, id, tag, two GraphAxis
 * objects and a GraphLine from an XmlElement's attributes, or from defaults. Settings that may
 * name a variable are stored as TagOrValue. One ObjectPool is passed down from the item to each of
 * them, and they use it once, at construction, to resolve tags.
 */
namespace Solnolia.Controls.UserControls.PropertyGrid.XYGraphPropertyGridHelper
{
    using Solnolia.Controls.UserControls.PropertyGrid.DynamicProperties;
    using Solnolia.Common.Components.CommunicationService;
    using Solnolia.Common.Contracts.Color;
    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.JetComponentFactory.Managed;
    using System.Diagnostics;
    using System.Drawing.Design;
    using System.Xml;

    /// <summary>
    /// The derived PropertyTable which links properties to VALUES defined by the user of the PropertyGridControl.
    /// </summary>
    public class XYGraphPropertyTable : PropertyTable
    {
        /// <summary>
        /// Create a property table for an XY graph helper on the given level.
        /// </summary>
        /// <param name="instance">The XY graph helper this table belongs to.</param>
        /// <param name="level">The property level of the table.</param>
        public XYGraphPropertyTable(XYGraphPropertyHelper instance, XYGraphPropLevel level)
        {
            XYGraphInstance = instance;
            PropLevel = level;
        }

        public XYGraphPropLevel PropLevel { get; internal set; }
        public XYGraphPropertyHelper XYGraphInstance { get; set; }

        /// <summary>
        /// Name to display in the compontent tray (standard for components, not a necessary override).
        /// </summary>
        /// <returns>Short string for naming this object.</returns>
        public override string ToString()
        {
            return "";
        }
    }

    /// <summary>
    /// Range and scaling of one axis; each of the four settings may be a literal number or a tag,
    /// resolved against the pool given to the constructor.
    /// </summary>
    [DebuggerDisplay("Min: {Min}, Max: {Max}, Factor: {Factor}, Offset: {Offset}")]
    public class GraphAxis
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ObjectPool m_objectPool;

        public TagOrValue Min { get; set; }
        public TagOrValue Max { get; set; }
        public TagOrValue Factor { get; set; }
        public TagOrValue Offset { get; set; }

        public GraphAxis(ObjectPool objectPool, string sMin, string sMax, string sFactor, string sOffset)
        {
            m_objectPool = objectPool;
            Min = new TagOrValue(m_objectPool, sMin);
            Max = new TagOrValue(m_objectPool, sMax);
            Factor = new TagOrValue(m_objectPool, sFactor);
            Offset = new TagOrValue(m_objectPool, sOffset);
        }
    }

    public class GraphDataItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ObjectPool m_objectPool;

        public int SortID;
        public string Name { get; set; }
        public System.Guid UniqeId { get; set; }
        public TagOrValue Tag { get; set; }
        public GraphAxis XAxis { get; set; }
        public GraphAxis YAxis { get; set; }
        public GraphLine Line { get; set; }

        /// <summary>
        /// Any node that is not an XmlElement, null included, produces the default series below
        /// instead of reading attributes.
        /// </summary>
        public GraphDataItem(ObjectPool objectPool, XmlNode node = null)
        {
            m_objectPool = objectPool;
            UniqeId = System.Guid.NewGuid();

            if (node is XmlElement element)
            {
                // GetAttribute returns an empty string for an absent attribute, so missing
                // settings reach the axis, line and tag constructors as empty strings, never null.
                XAxis = new GraphAxis(m_objectPool, element.GetAttribute("MinX"), element.GetAttribute("MaxX"), element.GetAttribute("FactorX"), element.GetAttribute("OffsetX"));
                YAxis = new GraphAxis(m_objectPool, element.GetAttribute("MinY"), element.GetAttribute("MaxY"), element.GetAttribute("FactorY"), element.GetAttribute("OffsetY"));
                Line = new GraphLine(m_objectPool, element.GetAttribute("LineColor"), element.GetAttribute("LineWidth"), element.GetAttribute("LineStyle"), element.GetAttribute("LineVisibility"));
                var uniqeIdString = element.GetAttribute("UniqeId");
                // When UniqeId is missing or not a valid Guid, the Guid made above is kept, so
                // such a series gets a new id on every load.
                if (!string.IsNullOrEmpty(uniqeIdString) && System.Guid.TryParse(uniqeIdString, out var guid)) UniqeId = guid;
                Name = element.GetAttribute("Name");
                Tag = new TagOrValue(m_objectPool, element.GetAttribute("Tag"));
            }
            else
            {
                // The default axes run from 0 to 100 with factor 1.0 and offset 0.
                XAxis = new GraphAxis(m_objectPool, "0", "100", "1.0", "0");
                YAxis = new GraphAxis(m_objectPool, "0", "100", "1.0", "0");
                // The line colour is passed as the RGB integer of red in text form, because
                // GraphLine parses colour from a string; the width is "1", the style is "0" (which
                // gives LineStyle.Line) and visibility is empty.
                Line = new GraphLine(m_objectPool, new JetColor(System.Drawing.Color.Red.ToArgb()).GetRgbInt32().ToString(), "1", "0", "");
                Name = "Graph1";
                Tag = new TagOrValue(m_objectPool, "");
            }
        }
    }

    /// <summary>
    /// Colour, style and width are parsed once into plain values; only Visibility can stay a tag.
    /// </summary>
    [DebuggerDisplay("Color: {Color}, Style: {Style}, Width: {Width}, Visibility: {Visibility}")]
    public class GraphLine
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ObjectPool m_objectPool;

        public JetColor Color { get; set; }
        public LineStyle Style { get; set; }
        public int Width { get; set; }
        public TagOrValue Visibility { get; set; }

        public GraphLine(ObjectPool objectPool, string sLineColor, string sLineWidth, string sLineStyle, string sLineVisibility)
        {
            m_objectPool = objectPool;

            Color = new JetColor(sLineColor);
            // Only a style that converts to 1 gives Point; every other string, for example "0" or
            // "2", gives Line.
            Style = JVConvert.toInt(sLineStyle) == 1 ? LineStyle.Point : LineStyle.Line;
            Width = JVConvert.toInt(sLineWidth);
            Visibility = new TagOrValue(m_objectPool, sLineVisibility);
        }
    }

    /// <summary>
    /// A string that is either a literal or a variable tag; only the constructor taking a pool
    /// resolves tags, while the other two keep the string as given.
    /// </summary>
    [DebuggerDisplay("Value: {Value}")]
    public class TagOrValue
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected ObjectPool m_objectPool;

        public TagOrValue()
        {
            m_objectPool = null;
            Value = "";
        }

        public TagOrValue(string sValue)
        {
            m_objectPool = null;
            Value = sValue;
        }

        public TagOrValue(ObjectPool objectPool, string sValue)
        {
            m_objectPool = objectPool;
            Value = GetValueOrVarItem(objectPool, sValue);
        }

        /// <summary>
        /// Looks up the variable pointer found in the tag string in the pool. A live VariableItem
        /// has its pointer rewritten to object id and name, and one marked for deletion yields an
        /// empty string. Anything else, including a null pool, returns the input unchanged.
        /// </summary>
        protected string GetValueOrVarItem(ObjectPool objectPool, string sValue)
        {
            if (objectPool == null)
            {
                return sValue;
            }

            var csu = CommunicationServiceUtils.Instance;
            var varPointer = new System.IntPtr(csu.GetVarPointerFromTagString(sValue));
            if (objectPool.GetObjectPoolItemByRawPtr(varPointer) is VariableItem varItem)
            {
                if (!varItem.MarkedToDelete)
                {
                    return csu.ReplaceVarPointerWithObjectIDAndName(sValue, varItem.ObjectId, varItem.Name);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return sValue;
            }
        }

        /// <summary>
        /// The value. This may be a tag or a value. The tag is a string in the following form: "{101}:{LNM102_encoder_position}"
        /// </summary>
        public string Value { get; set; }
    }
}
