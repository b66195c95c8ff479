using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Solnolia.Common.Contracts.Xml
{
    /// <summary>
    /// Two separate size formats are handled: an element form with Width and Height children, and
    /// an attribute form "width,height".
    /// </summary>
    public static class XmlConverter
    {
        /// <summary>
        /// Calculates a size from a serialized value in xml format.
        /// </summary>
        /// <param name="xml">The serialized value in xml format.</param>
        /// <returns>The size derived from the xml string.</returns>
        public static Size GetSizeFromSerializedSize(
            string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return Size.Empty;
            }

            // Malformed XML throws here instead of giving Size.Empty, unlike every other failure
            // in this method.
            var root = System.Xml.Linq.XElement.Parse(xml);

            // The root name is compared by local name and case-sensitively, so "size" or a
            // namespaced Size element are both handled by the local name only.
            if (!root.Name.LocalName.Equals("Size"))
            {
                return Size.Empty;
            }

            if (!root.HasElements)
            {
                return Size.Empty;
            }

            if (root.Element("Width") == null)
            {
                return Size.Empty;
            }

            if (root.Element("Height") == null)
            {
                return Size.Empty;
            }

            var widthStr = root.Element("Width").Value;
            var heightStr = root.Element("Height").Value;

            int width;
            // Values are parsed with the current culture; anything outside int range or
            // non-numeric gives Size.Empty.
            if (!int.TryParse(widthStr, out width))
            {
                return Size.Empty;
            }

            int height;
            if (!int.TryParse(heightStr, out height))
            {
                return Size.Empty;
            }

            // A valid "0 by 0" size is indistinguishable from the empty-result case.
            return new Size(width, height);
        }

        /// <summary>
        /// Appends an xml attribute with the size to the passed xml node
        /// </summary>
        /// <param name="node">The xml node to append an xml attribute.</param>
        /// <param name="size">The size to be added.</param>
        /// <param name="attributeName">Name of the attribute. Default "Size"</param>
        /// <returns></returns>
        public static bool AddSizeAttribute(
            this XmlNode node,
            Size size,
            string attributeName = "Size"
            )
        {
            if (node == null)
            {
                return false;
            }

            // A node without an owner document cannot create attributes, so the call fails with
            // false.
            if (node.OwnerDocument == null)
            {
                return false;
            }

            if (node.Attributes == null)
            {
                return false;
            }

            // Appending an attribute that already exists on the node replaces it. The format is
            // "width,height", e.g. 640 and 480 give "640,480", matching what GetSizeAttribute
            // reads back.
            node.Attributes.Append(node.OwnerDocument.CreateAttribute(attributeName)).Value =
                string.Format("{0},{1}", size.Width, size.Height);
            return true;
        }
        /// <summary>
        /// Extracts a size from a node.
        /// </summary>
        /// <param name="node">The xml node which contains the <param name="attributeName"> xml attribute</param></param>
        /// <param name="attributeName">Name of the attribute. Default "Size"</param>
        /// <returns>The size stored in the attribute or <see cref="Size"><code>Size.Empty</code></see></returns>
        public static Size GetSizeAttribute(
            this XmlNode node,
            string attributeName = "Size"
        )
        {
            if (node == null)
            {
                return Size.Empty;
            }

            if (node.OwnerDocument == null)
            {
                return Size.Empty;
            }

            if (node.Attributes == null)
            {
                return Size.Empty;
            }

            XmlAttribute attr = node.Attributes.GetNamedItem(attributeName) as XmlAttribute;
            if (attr == null)
            {
                return Size.Empty;
            }

            // Exactly two comma-separated parts are required; "640,480,1" or "640" give
            // Size.Empty.
            string[] arrParts = attr.Value.Split(',');
            if (arrParts.Length != 2)
            {
                return Size.Empty;
            }

            int iTempWidth;
            // Surrounding whitespace is accepted by int.TryParse, so "640, 480" still parses.
            if (!int.TryParse(arrParts[0], out iTempWidth))
            {
                return Size.Empty;
            }
            int iTempHeight;
            if (!int.TryParse(arrParts[1], out iTempHeight))
            {
                return Size.Empty;
            }
            return new Size(iTempWidth, iTempHeight);
        }
    }
}
