/*
 * Parses short text encodings of drawing data and writes them through CollectionWriter.
 * PainterPath and Points split strings of parenthesized tuples such as "(x,y,type)" or "(x,y)".
 * Transform reads single parenthesized numbers. UserLevel gathers enable and visible items from a
 * UserLevel property sheet and numbers them by position. PropertySheet and Property bind named
 * property templates to XML nodes and read their text.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items
{
    ///////////////////////////////////////////////////////////////////////////// 
    // PainterPath
    ///////////////////////////////////////////////////////////////////////////// 

    public class PainterPath
    {
        /// <summary>
        /// One path point: its coordinates plus an integer element type taken from the tuple's
        /// third field.
        /// </summary>
        public class PathElement
        {
            public double X;
            public double Y;
            public int Type;
        }

        private readonly List<PathElement> _elements;

        public PainterPath(string sValues)
        {
            _elements = new List<PathElement>();

            // Splitting on ')' leaves pieces like "(x,y,type" and a trailing empty piece, which is
            // skipped. For example, "(1,2,0)(3,4,1)" gives two elements.
            var splits = sValues.Split(new[] { ')' });

            foreach (var sPath in splits)
            {
                if (sPath.Length < 1) continue;

                var subSplits = sPath.TrimStart(new[] { '(' }).Split(new[] { ',' });

                // A tuple with any other field count is not added. The whole input string is
                // traced as an error, and parsing continues with the next tuple.
                if (subSplits.Length == 3)
                {
                    var pathElement = new PathElement
                    {
                        X = JVConvert.toDouble(subSplits[0]),
                        Y = JVConvert.toDouble(subSplits[1]),
                        Type = JVConvert.toInt(subSplits[2])
                    };
                    _elements.Add(pathElement);
                }
                else
                {
                    Trace.TraceError("Invalid path: " + sValues);
                }
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            // Elements are written as one collection in the order they appeared in the string.
            var cWrite = new CollectionWriter(writer);
            cWrite.WritePathElements(_elements);
        }
    }

    ///////////////////////////////////////////////////////////////////////////// 
    // Points
    ///////////////////////////////////////////////////////////////////////////// 

    [DebuggerDisplay("Points={_listPoints}")]
    public class Points
    {
        private readonly List<Common.DataTypes.JetViewSystem.JVPoint> _listPoints;

        public Points(string sPoints)
        {
            _listPoints = new List<Common.DataTypes.JetViewSystem.JVPoint>();

            // Same tuple format as PainterPath but with two fields; for example, "(0,0)(10,5)"
            // yields points (0,0) and (10,5).
            var splits = sPoints.Split(new[] { ')' });

            foreach (var sPoint in splits)
            {
                if (sPoint.Length < 1) continue;

                var subsplits = sPoint.TrimStart(new[] { '(' }).Split(new[] { ',' });

                // Tuples without exactly two fields are traced and dropped, so the list can hold
                // fewer points than the string names.
                if (subsplits.Length == 2)
                {
                    _listPoints.Add(new Common.DataTypes.JetViewSystem.JVPoint(
                        JVConvert.toDouble(subsplits[0]),
                        JVConvert.toDouble(subsplits[1])));
                }
                else
                {
                    Trace.TraceError("Invalid points: " + sPoints);
                }
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            var cWrite = new CollectionWriter(writer);
            cWrite.WritePoints(_listPoints);
        }
    }

    ///////////////////////////////////////////////////////////////////////////// 
    // PropertySheet
    ///////////////////////////////////////////////////////////////////////////// 

    public class PropertySheet : ISerialize
    {
        protected Objects.Mask m_Mask;
        protected string m_sName = "";

        protected List<Property> m_listProperties = new List<Property>();
        /// <summary>
        /// The list keeps insertion order for Init. The dictionary, keyed by lower-case name, backs
        /// the case-insensitive duplicate check.
        /// </summary>
        protected Dictionary<string, Property> m_dictProperties = new Dictionary<string, Property>();

        public PropertySheet(string sName, Objects.Mask mask)
        {
            m_sName = sName;
            m_Mask = mask;
        }

        public string Name => m_sName;

        public void AddPropertyTemplate(string sName, System.Type type, string sDefault)
        {
            // Names differing only in case count as the same, so "Width" after "width" is traced
            // and rejected, and the first template stays.
            if (m_dictProperties.ContainsKey(sName.ToLower()))
            {
                Trace.TraceError("Property " + sName + " exists already!");
                return;
            }

            var prop = new Property(sName, type, this);

            m_dictProperties[sName.ToLower()] = prop;
            m_listProperties.Add(prop);
        }

        /// <summary>
        /// Call this after all templates are added, because only properties already in the list get
        /// bound to a node.
        /// </summary>
        public void Init(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                Trace.TraceError("Cannot load PropertySheet " + m_sName + "!");
                return;
            }

            foreach (var prop in m_listProperties)
            {
                // Looks under the given node for the sheet with this sheet's name, then for the
                // property with this property's exact name. Unlike the duplicate check, this XPath
                // match is case-sensitive.
                var n = node.SelectSingleNode("PropertySheet[@Name='" + m_sName + "']/Property[@Name='" + prop.Name + "']");
                if (n == null)
                {
                    // A property that is not found keeps a null node, so its Value later reads
                    // "Invalid!".
                    Trace.TraceError("Cannot find Property " + prop.Name + "!");
                }
                else
                {
                    prop.Init(n);
                }
            }

        }

        public void Save(CompilerStreamWriter writer)
        {
        }

    }

    ///////////////////////////////////////////////////////////////////////////// 
    // Property
    ///////////////////////////////////////////////////////////////////////////// 

    public class Property : ISerialize
    {
        protected PropertySheet m_Parent;

        protected System.Xml.XmlNode m_xmlNode;

        protected object m_oValue;
        protected System.Type m_ValueType = typeof(object);

        protected string m_sName = "";
        protected string m_sValue = "";

        public Property(string sName, System.Type type, PropertySheet parent)
        {
            m_sName = sName;
            m_ValueType = type;

            m_Parent = parent;
        }

        public void Init(System.Xml.XmlNode node)
        {
            m_xmlNode = node;
        }

        /// <summary>
        /// Valid only when bound to a node that has at least one child; that child's text is the
        /// value.
        /// </summary>
        public bool IsValid => m_xmlNode != null && m_xmlNode.FirstChild != null;

        public string Name => m_sName;
        public string Value
        {
            get
            {
                if (!IsValid)
                {
                    return "Invalid!";
                }

                return m_xmlNode.FirstChild.InnerText;
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
        }
    }

    ///////////////////////////////////////////////////////////////////////////// 
    // Transform
    ///////////////////////////////////////////////////////////////////////////// 

    public class Transform
    {
        private readonly List<double> _listValues;

        public Transform(string sValues)
        {
            if (sValues.Length == 0)
            {
                // An empty string is replaced by six default values before parsing.
                sValues = "(1)(0)(0)(0)(1)(0)";
            }
            _listValues = new List<double>();

            var splits = sValues.Split(new[] { ')' });

            foreach (var s in splits)
            {
                // Each piece before a ')' becomes one number after its '(' is stripped; for
                // example, "(2)(0)(5)" gives 2, 0 and 5.
                if (s.Length < 1) continue;

                var t = s.TrimStart(new[] { '(' });
                _listValues.Add(JVConvert.toDouble(t));
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            var cWrite = new CollectionWriter(writer);
            // The values are written as a RealValues collection in parse order.
            cWrite.WriteItems(_listValues, CollectionType.RealValues);
        }
    }

    ///////////////////////////////////////////////////////////////////////////// 
    // UserLevel
    ///////////////////////////////////////////////////////////////////////////// 

    public class UserLevel : ISerialize
    {

        protected System.Xml.XmlNode m_XmlNode;

        protected List<UserLevelItem> m_listItems = new List<UserLevelItem>();

        /// <summary>
        /// Items come from the Property children of the node's UserLevel property sheet. A null
        /// node or a missing sheet leaves the list empty and the object invalid.
        /// </summary>
        public UserLevel(System.Xml.XmlNode node)
        {
            m_XmlNode = node;
            if (m_XmlNode == null) return;

            var propsheetNode = m_XmlNode.SelectSingleNode("PropertySheet[@Name='UserLevel']");
            if (propsheetNode == null) return;

            foreach (System.Xml.XmlNode subNode in propsheetNode.SelectNodes("Property"))
            {
                var item = new UserLevelItem(subNode, this);
                // Properties named neither enable nor visible fail IsValid and are left out, which
                // also keeps them out of the numbering.
                if (item.IsValid) m_listItems.Add(item);
            }

        }

        /// <summary>
        /// Returns the item's 1-based position in the list, compared by reference. For example, the
        /// second kept item gets 2, and an item not in the list gets 0.
        /// </summary>
        public int GetUserLevelItemRID(UserLevelItem item)
        {
            var i = 1;
            foreach (var listItem in m_listItems)
            {
                if (listItem == item) return i;
                i++;
            }

            return 0;
        }

        public bool IsValid => m_listItems.Count > 0;

        /// <summary>
        /// Copies the items into a new List&lt;ISerialize&gt;, the element type WriteItems takes
        /// here.
        /// </summary>
        protected List<ISerialize> SerializeItems
        {
            get
            {
                var l = new List<ISerialize>();

                foreach (var item in m_listItems)
                {
                    l.Add(item);
                }

                return l;
            }
        }

        public void Save(CompilerStreamWriter writer)
        {
            // Nothing at all is written when no items were kept, not even an empty collection.
            if (!IsValid) return;

            var cWrite = new CollectionWriter(writer);
            cWrite.WriteItems(SerializeItems, CollectionType.UserLevelItems);
        }
    }

    ///////////////////////////////////////////////////////////////////////////// 
    // UserLevelItem
    ///////////////////////////////////////////////////////////////////////////// 

    public class UserLevelItem : ISerialize
    {
        protected UserLevel m_Parent;
        protected UserLevelType m_Type;
        protected int m_nValue;

        protected System.Xml.XmlNode m_NodeProperty;

        public UserLevelItem(System.Xml.XmlNode nodeProperty, UserLevel parent)
        {
            m_Parent = parent;
            m_NodeProperty = nodeProperty;
            if (m_NodeProperty == null) return;

            var sProperty = Common.Contracts.Xml.XmlUtils.GetXmlNodeAttribute(nodeProperty, "Name");

            // The name is matched case-insensitively. Any other name leaves m_Type at its default
            // value, which IsValid compares with Undefined.
            switch (sProperty.ToLower())
            {
                case "enable":
                    m_Type = UserLevelType.Enable;
                    break;

                case "visible":
                    m_Type = UserLevelType.Visible;
                    break;
            }

            // The value is looked up on the parent node, the property sheet, under the same
            // property name, then converted with JVConvert.toInt.
            m_nValue = JVConvert.toInt(Common.Contracts.Xml.XmlUtils.GetXmlProperty(nodeProperty.ParentNode, sProperty));
        }

        public bool IsValid => m_Type != UserLevelType.Undefined;

        public void Save(CompilerStreamWriter writer)
        {
            // The RID is the item's position in its parent, so an item the parent did not keep is
            // written with RID 0.
            var objWriter = new ObjectWriter(writer, ItemType.UserLevelItem, m_Parent.GetUserLevelItemRID(this));

            // Type
            writer.Write((int)m_Type);

            // Value
            writer.Write(m_nValue);

            objWriter.Close();
        }
    }
}
