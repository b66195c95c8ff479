/*
 * Finds every XY graph in the document's object list and hands a fixed set of attributes, of the
 * graph and of each of its items, to the inherited ConvertAttribute. DoConvert is the entry point:
 * it builds a converter over the given document, variable dictionaries and platform, and runs
 * Convert once.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter.Communication
{
    /// <summary>
    /// Replaces the tags in the XY graphs of the object pool (refresh tag, grid line counts and,
    /// per graph item, the tag and the axis values) by references to the communication variables.
    /// </summary>
    public class JVCommXYGraphConverter : JVCommBaseConverter
    {
        public static void DoConvert(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform)
        {
            JVCommXYGraphConverter converter = new JVCommXYGraphConverter(parent, xmlDoc, dictVariables, listVariables, ePlatform);
            converter.Convert();
        }

        public JVCommXYGraphConverter(object parent, XmlDocument xmlDoc, Dictionary<string, VariableItem> dictVariables, Dictionary<uint, string> listVariables, PlatformType ePlatform)
            : base(parent, xmlDoc, dictVariables, listVariables, ePlatform)
        {
        }

        protected void Convert()
        {
            // With no document or no root element there is nothing to search, so the call returns
            // quietly and leaves the document untouched.
            if (Document == null || Document.DocumentElement == null)
                return;

            // The path selects, under the root, each object whose class attribute is the XY-graph
            // class, then that object's property sheet with the XY-graph name, then the XY-graph
            // element inside it.
            string sXPath = ResXML.OBJECTS + "/" + ResXML.OBJECT + "[@" + ResXML.CLASS + "='" + ResXML.CXYGRAPH + "']/" +
                ResXML.PROPERTYSHEET + "[@" + ResXML.NAME + "='" + ResXML.XYGRAPH + "']/" + ResXML.XYGRAPH;

            foreach (XmlNode node in Document.DocumentElement.SelectNodes(sXPath))
            {
                // The graph-level attributes are handed over before the items, and the same three
                // are passed for every graph.
                ConvertAttribute(node, ResXML.REFRESHTAG);
                ConvertAttribute(node, ResXML.NUMBEROFVERTICALLINES);
                ConvertAttribute(node, ResXML.NUMBEROFHORIZONTALLINES);

                // Items are searched relative to the current graph element, so only that graph's
                // items are converted. A graph with no items only gets its own three attributes
                // passed on.
                foreach (XmlNode item in node.SelectNodes(ResXML.ITEMS + "/" + ResXML.ITEM))
                {
                    ConvertAttribute(item, ResXML.TAG);
                    ConvertAttribute(item, ResXML.MINX);
                    ConvertAttribute(item, ResXML.MAXX);
                    ConvertAttribute(item, ResXML.FACTORX);
                    ConvertAttribute(item, ResXML.OFFSETX);
                    ConvertAttribute(item, ResXML.MINY);
                    ConvertAttribute(item, ResXML.MAXY);
                    ConvertAttribute(item, ResXML.FACTORY);
                    ConvertAttribute(item, ResXML.OFFSETY);
                }
            }
        }
    }
}
