/*
 * Extension helpers for an XML layout in which property sheets hold property elements; each
 * property carries a name attribute, sometimes a DISPID attribute, and a value child whose text is
 * its value, with the element and attribute names taken from ResXML constants. Lookups fill
 * precomputed XPath templates. Where a null check or try block covers the case, they return null,
 * an empty string or the caller's default instead of throwing, and caught exceptions are traced.
 * Writers create nodes through the owner document and skip creation when there is none. Saves run
 * under per-type locks and indent only when a per-user registry flag says so.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.FileUtils;
using System.IO;
using Solnolia.Common.Contracts.Resources;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.RegistryUtils;
using Solnolia.Common.Contracts.Environment;
using Microsoft.Win32;
using System.Linq;
using System.Diagnostics;
using System.Globalization;

namespace Solnolia.Common.Contracts.Xml
{
    public static class XmlUtils
    {
        private static readonly string
            _xPathPropertySheet_Name = string.Format("descendant::{0}[@{1}='{2}']",
                                                ResXML.PROPERTYSHEET,
                                                ResXML.NAME,
                                                "{0}");

        /// <summary>
        /// The same two-stage template for property elements matched by name, used by
        /// PropertyExists, GetPropertyValue, SetPropertyValue and RemoveProperty. Because of
        /// descendant::, a match nested at any depth counts, and only the first one in document
        /// order is used.
        /// </summary>
        private static readonly string
            _xPathProperty_Name = string.Format("descendant::{0}[@{1}='{2}']",
                                                ResXML.PROPERTY,
                                                ResXML.NAME,
                                                "{0}");

        /// <summary>
        /// Matches property elements by DISPID at any depth. Only GetPropertyValueByDispId uses it;
        /// the other DISPID lookups require the property to sit under a direct properties child.
        /// </summary>
        private static readonly string
          _xPathProperty_DISPID = string.Format("descendant::{0}[@{1}='{2}']",
                                                ResXML.PROPERTY,
                                                ResXML.DISPID,
                                                "{0}");

        /// <summary>
        /// Each save overload has its own lock. An XmlDocument save and an XDocument save can
        /// therefore run at the same time, but two saves of the same kind wait for each other, even
        /// when they target different files.
        /// </summary>
        private static readonly object _gateXmlDoc = new object();
        private static readonly object _gateXDoc = new object();
        private static readonly object _gateXElement = new object();

        #region PropertySheets

        /// <summary>
        /// Returns the first descendant sheet whose name attribute equals the argument. A null
        /// parent or no match gives null.
        /// </summary>
        public static XmlNode? GetPropertySheet(this XmlNode? nodeParent, string strPorpertySheetName)
        {
            XmlNode? xnReturn = null;

            if (nodeParent != null)
            {
                string strXPath = String.Format(_xPathPropertySheet_Name,
                                               strPorpertySheetName);

                xnReturn = nodeParent.SelectSingleNode(strXPath);
            }
            return xnReturn;
        }

        /// <summary>
        /// The sheet is attached before its name attribute is added. A parent with no owner
        /// document, such as an XmlDocument itself, gives null and nothing is created.
        /// </summary>
        public static XmlNode? CreateAndAppendPropertySheet(this XmlNode parentNode, string strAttributeName)
        {
            XmlDocument? ownerDoc = parentNode.OwnerDocument;
            if (ownerDoc == null)
            {
                return null;
            }

            XmlNode xnSheet = ownerDoc.CreateElement(ResXML.PROPERTYSHEET);
            parentNode.AppendChild(xnSheet);

            XmlUtils.AddNodeAttribute(xnSheet, ResXML.NAME, strAttributeName);

            return xnSheet;
        }

        /// <summary>
        /// Inserts the sheet as the parent's first child, so it precedes every existing sibling and
        /// their subtrees; a later descendant lookup for a duplicate name therefore finds this
        /// sheet first.
        /// </summary>
        public static XmlNode? CreateAndPrependPropertySheet(this XmlNode parentNode, string strAttributeName)
        {
            XmlDocument? ownerDoc = parentNode.OwnerDocument;
            if (ownerDoc == null)
            {
                return null;
            }

            XmlNode xnSheet = ownerDoc.CreateElement(ResXML.PROPERTYSHEET);
            parentNode.PrependChild(xnSheet);

            XmlUtils.AddNodeAttribute(xnSheet, ResXML.NAME, strAttributeName);

            return xnSheet;
        }

        #endregion PropertySheets

        #region Property

        /// <summary>
        /// Returns true when the helper finds no character that is invalid in attribute text. A new
        /// helper is created on every call.
        /// </summary>
        public static bool IsValidForAttributeValue(string sContent)
        {
            XmlUtilHelper helper = new XmlUtilHelper();
            return !helper.ContainsInvalidCharsForAttributes(sContent);
        }

        /// <summary>
        /// Builds the property element with its name attribute and an empty value child, then
        /// passes it to the single-node SetPropertyValue, which adds a text or CDATA child. No
        /// check is made for an existing property of the same name, so a repeated call adds a
        /// duplicate, and name lookups then return the first one.
        /// </summary>
        public static XmlNode? CreateAndAppendProperty(this XmlNode parentNode, string strAttributeName, string strValue, bool bUseCdataSection = false)
        {
            XmlDocument? ownerDoc = parentNode.OwnerDocument;
            if (ownerDoc == null)
                return null;

            XmlNode xnProperty = ownerDoc.CreateElement(ResXML.PROPERTY);
            parentNode.AppendChild(xnProperty);

            AddNodeAttribute(xnProperty, ResXML.NAME, strAttributeName);

            XmlNode? xnValue = ownerDoc.CreateElement(ResXML.VALUE);
            xnProperty.AppendChild(xnValue);

            // This must come after the value element is created, because the single-node
            // SetPropertyValue returns without writing when no value child exists.
            SetPropertyValue(xnProperty, strValue, bUseCdataSection);

            return xnProperty;
        }

        /// <summary>
        /// True when any descendant property has the name, not only a direct child.
        /// </summary>
        public static bool PropertyExists(this XmlNode? nodeParent, string strPropertyName)
        {
            if (nodeParent != null)
            {
                string strXPath = String.Format(_xPathProperty_Name,
                                               strPropertyName);
                if (nodeParent.SelectSingleNode(strXPath) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads only the first child of the first value element. A missing value element or one
        /// with no children gives an empty string, and if the text is split across several child
        /// nodes, only the first piece comes back. Exceptions from the inner lookup are traced and
        /// also give an empty string.
        /// </summary>
        public static string GetPropertyValue(this XmlNode? nodeParent, string strPropertyName)
        {
            if (nodeParent != null)
            {
                string strXPath = String.Format(_xPathProperty_Name,
                                               strPropertyName);
                XmlNode? xnProperty = nodeParent.SelectSingleNode(strXPath);

                if (xnProperty != null)
                {
                    try
                    {
                        XmlNode? xnValue = xnProperty.SelectSingleNode(ResXML.VALUE);
                        if (xnValue == null)
                            return string.Empty;

                        if (xnValue.FirstChild != null)
                            return xnValue.FirstChild.Value;
                    }
                    catch (Exception execp)
                    {
                        System.Diagnostics.Trace.WriteLine(execp.ToString());
                    }
                }

            }
            return String.Empty;
        }

        /// <summary>
        /// Reads from a node that is itself a property element; a node with any other name gives an
        /// empty string. The return type admits null because an element first child has a null
        /// Value.
        /// </summary>
        public static string? GetPropertyValue(this XmlNode node)
        {
            if (node.Name == ResXML.PROPERTY)
            {
                try
                {
                    XmlNode? xnValue = node.SelectSingleNode(ResXML.VALUE);
                    if (xnValue == null)
                        return string.Empty;

                    if (xnValue.FirstChild != null)
                        return xnValue.FirstChild.Value;
                }
                catch (Exception execp)
                {
                    System.Diagnostics.Trace.WriteLine(execp.ToString());
                }
            }
            return "";
        }

        /// <summary>
        /// a bit slower and probably less robust than GetPropertyValue()
        /// </summary>
        public static string GetPropertyValueByDispId(this XmlNode? nodeParent, string strDispId)
        {
            if (nodeParent != null)
            {
                // Unlike GetXmlPropertyNodeByDispId, this searches all descendants rather than
                // only properties under a direct properties child.
                string strXPath = string.Format(_xPathProperty_DISPID,
                                               strDispId);
                XmlNode? xnProperty = nodeParent.SelectSingleNode(strXPath);

                if (xnProperty != null)
                {
                    try
                    {
                        XmlNode? xnValue = xnProperty.SelectSingleNode(ResXML.VALUE);
                        if (xnValue == null)
                            return string.Empty;

                        if (xnValue.FirstChild != null)
                            return xnValue.FirstChild.Value;
                    }
                    catch (Exception execp)
                    {
                        System.Diagnostics.Trace.WriteLine(execp.ToString());
                    }
                }

            }
            return String.Empty;
        }

        /// <summary>
        /// Finds the first descendant property with the name, or creates one under the parent, and
        /// then makes sure it has a value child before writing. An existing first child has its
        /// text overwritten in place, or is replaced by a new CDATA node when bUseCdataSection is
        /// set. Any further children of the value element are left as they are.
        /// </summary>
        public static void SetPropertyValue(this XmlNode? nodeParent, string strPropertyName, string strValue, bool bUseCdataSection)
        {
            try
            {
                if (nodeParent == null)
                    return;

                string strXPath = String.Format(_xPathProperty_Name,
                                                strPropertyName);

                XmlNode? xnProperty = nodeParent.SelectSingleNode(strXPath);

                // Creation needs the parent's owner document. For a parent without one, such as an
                // XmlDocument, only an existing property is updated; otherwise the method returns
                // at the next check.
                if (xnProperty == null && nodeParent.OwnerDocument != null)
                {
                    // An empty namespace URI makes the element unqualified, which is what the
                    // unprefixed XPath name test matches on later lookups.
                    xnProperty = nodeParent.OwnerDocument.CreateNode(XmlNodeType.Element, ResXML.PROPERTY,"");
                    if (xnProperty.OwnerDocument != null)
                    {
                        XmlAttribute name = xnProperty.OwnerDocument.CreateAttribute(ResXML.NAME);
                        if(xnProperty.Attributes != null)
                        {
                            name.Value = strPropertyName;
                            xnProperty.Attributes.Append(name);
                        }
                    }
                    nodeParent.AppendChild(xnProperty);
                }

                if (xnProperty == null)
                    return;

                XmlNode? xnValue = xnProperty.SelectSingleNode(ResXML.VALUE);

                if (xnValue == null && xnProperty.OwnerDocument != null)
                {
                    xnValue = xnProperty.OwnerDocument.CreateNode(XmlNodeType.Element, ResXML.VALUE, "");
                    xnProperty.AppendChild(xnValue);
                }

                if (xnProperty.OwnerDocument == null || xnValue == null)
                    return;

                // Example: with bUseCdataSection false and an existing CDATA child, that node
                // keeps its CDATA type and only its text changes, because the else branch just
                // assigns Value.
                if (xnValue.FirstChild == null)
                {
                    if (bUseCdataSection)
                        xnValue.AppendChild(xnProperty.OwnerDocument.CreateCDataSection(strValue));
                    else
                        xnValue.AppendChild(xnProperty.OwnerDocument.CreateTextNode(strValue));
                }
                else
                {
                    if (bUseCdataSection)
                        xnValue.ReplaceChild(xnProperty.OwnerDocument.CreateCDataSection(strValue), xnValue.FirstChild);
                    else
                        xnValue.FirstChild.Value = strValue;
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
        }

        /// <summary>
        /// Writes only into an existing value child of a property element and never creates one, so
        /// the node must already have one, as CreateAndAppendProperty provides. Nodes with any
        /// other name are ignored.
        /// </summary>
        public static void SetPropertyValue(this XmlNode? node, string strValue, bool bUseCdataSection)
        {
            if (node.Name == ResXML.PROPERTY)
            {
                try
                {
                    XmlNode? xnValue = node.SelectSingleNode(ResXML.VALUE);

                    if (xnValue == null || node.OwnerDocument == null)
                        return;

                    if (xnValue.FirstChild == null)
                    {
                        if (bUseCdataSection)
                            xnValue.AppendChild(node.OwnerDocument.CreateCDataSection(strValue));
                        else
                            xnValue.AppendChild(node.OwnerDocument.CreateTextNode(strValue));
                    }
                    else
                    {
                        if (bUseCdataSection)
                            xnValue.ReplaceChild(node.OwnerDocument.CreateCDataSection(strValue), xnValue.FirstChild);
                        else
                            xnValue.FirstChild.Value = strValue;
                    }
                }
                catch (Exception execp)
                {
                    System.Diagnostics.Trace.WriteLine(execp.ToString());
                }
            }
        }

        /// <summary>
        /// Removes only the first match, whether it is a direct child or nested deeper below the
        /// parent.
        /// </summary>
        public static void RemoveProperty(this XmlNode? nodeParent, string strPropertyName)
        {
            if (nodeParent == null)
                return;

            string strXPath = String.Format(_xPathProperty_Name,
                                            strPropertyName);

            XmlNode? nodeProperty = nodeParent.SelectSingleNode(strXPath);

            if (nodeProperty != null)
            {
                // RemoveChild is called on the match's own parent rather than on nodeParent, which
                // would throw for a nested match. The null-conditional skips a match that has no
                // parent.
                nodeProperty.ParentNode?.RemoveChild(nodeProperty);
            }
        }


        /// <summary>
        /// Replaces the first-child value of each direct child with Base64 of its UTF-16LE bytes,
        /// e.g. "A" becomes bytes 41 00 and then "QQA=". A child with no first child is skipped, and
        /// a second call encodes the result again.
        /// </summary>
        public static void ConvertPropertyValuesToBase64(this XmlNode xmlSourceNode)
        {
            foreach (XmlNode node in xmlSourceNode.ChildNodes)
            {
                Encoding encoding = Encoding.Unicode;
                
                // Value is checked as well because element children have a null Value. Such
                // children are skipped, and the text inside them is left unencoded.
                if (node.FirstChild != null && node.FirstChild.Value != null)
                    node.FirstChild.Value = System.Convert.ToBase64String(encoding.GetBytes(node.FirstChild.Value));
            }
        }

        /// <summary>
        /// Appends an element with one text child. A null parent, or a parent without an owner
        /// document, changes nothing. Because the value goes through CreateTextNode, markup
        /// characters in it are escaped on save rather than parsed.
        /// </summary>
        public static void AppendNamedNodeWithValue(this XmlNode? parentNode, string nodeName, string nodeValue)
        {
            XmlDocument? xmlDoc = parentNode == null ? null : parentNode.OwnerDocument;
            if (xmlDoc == null)
                return;

            XmlNode newChild = xmlDoc.CreateNode(XmlNodeType.Element,
                                                nodeName,
                                                string.Empty);
            newChild.AppendChild(xmlDoc.CreateTextNode(nodeValue));
            parentNode.AppendChild(newChild);
        }

        /// <summary>
        /// Finds a property that is a direct child of the named sheet anywhere below the source,
        /// deep-imports it into the target's document, appends it to the target and returns the
        /// copy; the source node stays where it is. The result is null when the target has no owner
        /// document, nothing matches, or an exception is traced, which includes a null source.
        /// </summary>
        public static XmlNode? ImportAndAppendProperty(this XmlNode? xmlSourceNode, XmlNode xmlTargetNode,
                                                        string strPropertySheetName, string strPropertyName)
        {
            try
            {
                XmlDocument? xmlDoc = xmlTargetNode.OwnerDocument;
                if (xmlDoc == null)
                    return null;

                string
                strSourceNodeSelector = string.Format("descendant::{0}[@{1}='{2}']/{3}[@{1}='{4}']",
                                            ResXML.PROPERTYSHEET,
                                            ResXML.NAME,
                                            strPropertySheetName,
                                            ResXML.PROPERTY,
                                            strPropertyName);

                XmlNode? xmlSourceValueNode = xmlSourceNode.SelectSingleNode(strSourceNodeSelector);

                if (xmlSourceValueNode != null)
                {
                    // ImportNode is needed because a node from another document cannot be appended
                    // directly. The deep flag copies the property's attributes and value child as
                    // well.
                    XmlNode importedValueNode = xmlDoc.ImportNode(xmlSourceValueNode, /*deepcopy*/ true);
                    xmlTargetNode.AppendChild(importedValueNode);
                    return importedValueNode;
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return null;
        }

        /// <summary>
        /// Matches only properties whose properties parent is a direct child of nodeRoot. A null
        /// root or an empty DISPID gives null without running any XPath.
        /// </summary>
        public static XmlNode? GetXmlPropertyNodeByDispId(this XmlNode? nodeRoot, string sDispId)
        {
            if (nodeRoot == null || string.IsNullOrEmpty(sDispId))
                return null;

            string strXPath = String.Format(@"{0}/{1}[@{2}='{3}']",
                                               ResXML.PROPERTIES,
                                               ResXML.PROPERTY,
                                               ResXML.DISPID,
                                               sDispId);
            return nodeRoot.SelectSingleNode(strXPath);

        }

        public static string GetXmlProperty(this XmlNode? node, string sAdditionalPath, string sName)
        {
            try
            {
                if (node == null)
                    return "";

                string strXPath = String.Format("{0}{1}[@{2}='{3}']/{4}",
                                                sAdditionalPath,
                                               ResXML.PROPERTY,
                                               ResXML.NAME,
                                               sName,
                                               ResXML.VALUE);
                XmlNode? nodeValue = node.SelectSingleNode(strXPath);
                if (nodeValue == null)
                    return "";
                return nodeValue.InnerText;
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return "";
        }
        
        /// <summary>
        /// Each typed reader passes the string from GetXmlProperty to JVConvert, so a missing
        /// property arrives there as an empty string, and JVConvert decides the result.
        /// </summary>
        public static bool GetXmlPropertyAsBool(this XmlNode node, string sAdditionalPath, string sName)
        {
            return JVConvert.toBool(GetXmlProperty(node, sAdditionalPath, sName));
        }

        public static int GetXmlPropertyAsInt(this XmlNode node, string sAdditionalPath, string sName, int defaultValue)
        {
            return JVConvert.toInt(GetXmlProperty(node, sAdditionalPath, sName), defaultValue);
        }
        
        public static int GetXmlPropertyAsInt(this XmlNode node, string sAdditionalPath, string sName)
        {
            return JVConvert.toInt(GetXmlProperty(node, sAdditionalPath, sName));
        }

        public static double GetXmlPropertyAsDouble(this XmlNode node, string sAdditionalPath, string sName)
        {
            return JVConvert.toDouble(GetXmlProperty(node, sAdditionalPath, sName));
        }

        public static Guid GetXmlPropertyAsGuid(this XmlNode node, string sAdditionalPath, string sName)
        {
            return JVConvert.toGuid(GetXmlProperty(node, sAdditionalPath, sName));
        }
       
        /// <summary>
        /// Uses an empty additional path, so only direct property children of node are searched.
        /// </summary>
        public static string GetXmlProperty(this XmlNode node, string sName)
        {
            return GetXmlProperty(node, "", sName);
        }

        /// <summary>
        /// Returns the value text of the property with the DISPID under a direct properties child,
        /// or null when the root, the DISPID or the match is missing. Example: a value of "Default"
        /// (matched in any letter case) becomes the text of a DefaultValue sibling if there is one;
        /// otherwise the word itself is returned.
        /// </summary>
        public static string? GetXmlPropertyValueByDispId(this XmlNode? nodeRoot, string sDispId)
        {
            if (nodeRoot == null || string.IsNullOrEmpty(sDispId))
                return null;

            string strXPath = String.Format("{0}/{1}[@{2}='{3}']/{4}",
                                               ResXML.PROPERTIES,
                                               ResXML.PROPERTY,
                                               ResXML.DISPID,
                                               sDispId, 
                                               ResXML.VALUE);
            // The cast holds because the final value step of the path selects only elements.
            XmlElement? xeValue = (XmlElement?)nodeRoot.SelectSingleNode(strXPath);

            if (xeValue == null)
            {
                return null;
            }

            string strValue = xeValue.InnerText;
            if (strValue.ToLower() == "default")
            {
                // the value was set to "default": use the DefaultValue node next to the value instead
                // this only works for nodes that have a default property
                if (xeValue.ParentNode != null)
                {
                    XmlNode? xnDefault = xeValue.ParentNode.SelectSingleNode("DefaultValue");
                    if (xnDefault != null)
                    {
                        strValue = xnDefault.InnerText;
                    }
                }
            }

            return strValue;
        }
        
        #endregion Property

        #region Node Attributes

        /// <summary>
        /// The attribute is attached before its value is set. Append on a collection that already
        /// holds that name replaces the old attribute, so a repeated call overwrites rather than
        /// duplicates. A node without an attribute collection gets nothing attached.
        /// </summary>
        public static void AddNodeAttribute(this XmlNode xmlNodeObject, string strAttributeName, string strAttributeValue)
        {
            try
            {
                if (xmlNodeObject.OwnerDocument == null)
                    return;

                XmlAttribute attSave = xmlNodeObject.OwnerDocument.CreateAttribute(strAttributeName);

                if (xmlNodeObject.Attributes != null)
                    xmlNodeObject.Attributes.Append(attSave);

                attSave.Value = strAttributeValue;
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
        }

        /// <summary>
        /// Returns the named attribute's value, or an empty string when the node has no attribute
        /// collection or no such attribute.
        /// </summary>
        public static string ReadAttribute(this XmlNode node, string strAttributeName)
        {
            try
            {
                if (node.Attributes == null)
                    return String.Empty;

                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);

                if (attrNode != null)
                    return attrNode.Value;
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return String.Empty;
        }

        /// <summary>
        /// The default is returned only when it is non-empty, so an empty default gives the same
        /// empty string as the one-argument overload.
        /// </summary>
        public static string ReadAttribute(this XmlNode node, string strAttributeName, string defaultValue)
        {
            try
            {

                if (node.Attributes == null)
                    return String.Empty;

                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);

                if (attrNode != null)
                    return attrNode.Value;

                if (!String.IsNullOrEmpty(defaultValue))
                    return defaultValue;
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return String.Empty;
        }

        /// <summary>
        /// Parses the attribute as an unsigned integer: "0" gives false and any other number, such
        /// as "2", gives true. Text such as "true", a negative number or a missing attribute falls
        /// back to bDefault.
        /// </summary>
        public static bool ReadIntegerAttributeAsBool(this XmlNode node, string strAttributeName, bool bDefault)
        {
            try
            {
                if (node.Attributes == null)
                    return bDefault;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null)
                    {
                        uint uiTemp = 0;
                        if (uint.TryParse(attrNode.Value, out uiTemp))
                            return Convert.ToBoolean(uiTemp);
                    }
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return bDefault;
        }

        /// <summary>
        /// A missing attribute, unparsable text or a number above UInt32.MaxValue all give 0, which
        /// cannot be told apart from a stored 0.
        /// </summary>
        public static UInt32 ReadAttributeAsUInt(this XmlNode node, string strAttributeName)
        {
            try
            {
                if (node.Attributes == null)
                    return 0;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null)
                    {
                        UInt32 uiTemp = 0;
                        if (UInt32.TryParse(attrNode.Value, out uiTemp))
                            return uiTemp;
                    }
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return 0;
        }

        /// <summary>
        /// Parses with int.TryParse in the current culture, so "-5" gives -5, while "4.0" or a
        /// missing attribute gives defaultValue.
        /// </summary>
        public static int ReadAttributeAsInt(this XmlNode node, string strAttributeName, int defaultValue)
        {
            try
            {
                if (node.Attributes == null)
                    return defaultValue;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null)
                    {
                        int iTemp = 0;
                        if (int.TryParse(attrNode.Value, out iTemp))
                            return iTemp;
                    }
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return defaultValue;
        }

        /// <summary>
        /// Same parsing as the overload above, with 0 as the fallback.
        /// </summary>
        public static int ReadAttributeAsInt(this XmlNode node, string strAttributeName)
        {
            try
            {
                if (node.Attributes == null)
                    return 0;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null)
                    {                        
                        int iTemp = 0;
                        if (int.TryParse(attrNode.Value, out iTemp))
                            return iTemp;
                    }
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return 0;
        }

        /// <summary>
        /// Parses in the invariant culture and allows only a leading sign and a decimal point. So
        /// "1.5" gives 1.5 in every locale, while "1,5", "1e3" and " 2" with a leading space all
        /// give defaultValue. The float default is widened to double.
        /// </summary>
        public static double ReadAttributeAsDouble(this XmlNode node, string strAttributeName, float defaultValue)
        {
            NumberStyles style = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
            CultureInfo culture = CultureInfo.InvariantCulture;
            try
            {
                if (node.Attributes == null)
                    return defaultValue;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null)
                    {
                        double dTemp = 0.0d;
                        if (double.TryParse(attrNode.Value, style, culture, out dTemp))
                            return dTemp;
                        else
                            return defaultValue;
                    }
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return defaultValue;
        }

        /// <summary>
        /// Same parsing rules as ReadAttributeAsDouble, at float precision, so "0.1" gives the
        /// nearest float.
        /// </summary>
        public static float ReadAttributeAsFloat(this XmlNode node, string strAttributeName, float defaultValue)
        {
            NumberStyles style = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;
            CultureInfo culture = CultureInfo.InvariantCulture;
            try
            {
                if (node.Attributes == null)
                    return defaultValue;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null)
                    {
                        float fTemp = 0.0f;
                        if (float.TryParse(attrNode.Value, style, culture, out fTemp))
                            return fTemp;
                        else
                            return defaultValue;
                    }
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return defaultValue;
        }

        /// <summary>
        /// A missing or empty attribute gives defaultColor. Non-empty text goes to the JetColor
        /// constructor, and if that throws, the exception is traced and defaultColor is returned.
        /// </summary>
        public static Solnolia.Common.Contracts.Color.JetColor ReadAttributeAsJVColor(this XmlNode node, string strAttributeName, Solnolia.Common.Contracts.Color.JetColor defaultColor)
        {
            try
            {
                if (node.Attributes == null)
                    return defaultColor;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode != null && attrNode.Value.Length > 0)
                        return new JetColor(attrNode.Value);
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
            return defaultColor;
        }

        /// <summary>
        /// An empty attribute skips conversion and returns defaultValue. Non-empty text goes to
        /// JVConvert.toBool, which receives defaultValue as its fallback.
        /// </summary>
        public static bool ReadAttributeAsBool(this XmlNode node, string strAttributeName, bool defaultValue)
        {
            try
            {
                if (node.Attributes == null)
                    return defaultValue;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                if (attrNode != null && attrNode.Value.Length > 0)
                {
                    return JVConvert.toBool(attrNode.Value,defaultValue);
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return defaultValue;
        }

        /// <summary>
        /// Reuses the existing attribute of that name, or creates and appends one, before setting
        /// the value. A node without an attribute collection or an owner document is left
        /// unchanged.
        /// </summary>
        public static void WriteAttribute(this XmlNode node, string strAttributeName, string sValue)
        {
            try
            {
                if (node.Attributes == null || node.OwnerDocument == null)
                    return;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode == null)
                    {
                        attrNode = node.OwnerDocument.CreateAttribute(strAttributeName);
                        node.Attributes.Append((XmlAttribute)attrNode);
                    }
                    attrNode.Value = sValue;
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
        }

        /// <summary>
        /// Stores "1" or "0", the form that ReadIntegerAttributeAsBool reads back.
        /// </summary>
        public static void WriteBoolAsIntegerAttribute(this XmlNode node, string strAttributeName, bool bValue)
        {
            try
            {
                if (node.Attributes == null || node.OwnerDocument == null)
                    return;
                XmlNode? attrNode = node.Attributes.GetNamedItem(strAttributeName);
                {
                    if (attrNode == null)
                    {
                        attrNode = node.OwnerDocument.CreateAttribute(strAttributeName);
                        node.Attributes.Append((XmlAttribute)attrNode);
                    }
                    if (bValue)
                        attrNode.Value = "1";
                    else
                        attrNode.Value = "0";
                }
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
        }

        #endregion Node Attribute

        #region XmlNode


        /// <summary>
        /// Because extension methods can be called on a null receiver, a null node reaches this
        /// check and gives false. The indexer matches the attribute by qualified name.
        /// </summary>
        public static bool HasXmlNodeAttribute(this XmlNode node, string sName)
        {
            try
            {
                if (node == null || node.Attributes == null)
                    return false;

                if (node.Attributes[sName] == null)
                    return false;

                return true;
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return false;
        }

        /// <summary>
        /// An attribute's InnerText is its value. A null node, a missing attribute collection or a
        /// missing attribute each give an empty string.
        /// </summary>
        public static string GetXmlNodeAttribute(this XmlNode? node, string sName)
        {
            try
            {
                if (node == null || node.Attributes == null)
                    return "";

                XmlAttribute? xa = node.Attributes[sName];
                if (xa == null)
                    return "";

                return xa.InnerText;
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }

            return "";
        }

        /// <summary>
        /// SetAttribute creates the attribute or overwrites it. For a node that is not an element,
        /// the cast throws, the exception is caught and traced, and the node is left unchanged.
        /// </summary>
        public static void SetXmlNodeAttribute(this XmlNode node, string sName, string sValue)
        {
            try
            {
                if (node == null)
                    return;

                ((XmlElement)node).SetAttribute(sName, sValue);
            }
            catch (Exception execp)
            {
                System.Diagnostics.Trace.WriteLine(execp.ToString());
            }
        }
       

        #endregion XmlNode

        #region Xml Document

        /// <summary>
        /// Holds the lock for the whole check-and-write. The save is skipped when JetFileUtils
        /// reports the path as write-protected or the document has no root element. Only
        /// XmlException is caught; other failures, such as file access errors while creating the
        /// writer, propagate to the caller.
        /// </summary>
        public static void SaveFormatted(this XmlDocument xmlDoc, string sFilePath)
        {
            lock (_gateXmlDoc)
            {
                if (JetFileUtils.IsFileWriteProtected(sFilePath, true, false))
                    return;

                if (xmlDoc == null || xmlDoc.DocumentElement == null)
                    return;

                // Null settings make XmlWriter.Create use its defaults, which do not indent.
                XmlWriterSettings? settings = null;
                if (ShouldSaveFormatted())
                    settings = new XmlWriterSettings { Indent = true, NewLineChars = System.Environment.NewLine };

                // The using block closes the writer and its file even when Save throws.
                using (var xtw = XmlWriter.Create(sFilePath, settings))
                {
                    try
                    {
                        xmlDoc.Save(xtw);
                    }
                    catch (XmlException execp)
                    {
                        // MessageBox.Show blocks until the user responds, and the lock is still
                        // held during that time.
                        System.Windows.Forms.MessageBox.Show(String.Format("Could not save '{0}'", sFilePath), "Error",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        
                        System.Diagnostics.Trace.WriteLine(execp.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same flow as the XmlDocument overload under its own lock, but checks only
        /// for null, not for a root element.
        /// </summary>
        public static void SaveFormatted(this XDocument xmlDoc, string sFilePath)
        {
            lock (_gateXDoc)
            {
                if (JetFileUtils.IsFileWriteProtected(sFilePath, true, false))
                    return;

                if (xmlDoc == null)
                    return;

                XmlWriterSettings? settings = null;
                if (ShouldSaveFormatted())
                    settings = new XmlWriterSettings { Indent = true, NewLineChars = System.Environment.NewLine };

                using (var xtw = XmlWriter.Create(sFilePath, settings))
                {
                    try
                    {
                        xmlDoc.Save(xtw);
                    }
                    catch (XmlException execp)
                    {
                        System.Windows.Forms.MessageBox.Show(String.Format("Could not save '{0}'", sFilePath), "Error", 
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                        System.Diagnostics.Trace.WriteLine(execp.ToString());
                    }
                }
            }
        }
        #endregion Xml Document

        #region Xml Element

        /// <summary>
        /// Saves the element and its subtree under the XElement lock, with the same protection
        /// check, formatting choice and error handling as the document overloads.
        /// </summary>
        public static void SaveFormatted(this XElement xNode, string sFilePath)
        {
            lock (_gateXElement)
            {
                if (JetFileUtils.IsFileWriteProtected(sFilePath, true, false))
                    return;

                if (xNode == null)
                    return;

                XmlWriterSettings? settings = null;
                if (ShouldSaveFormatted())
                    settings = new XmlWriterSettings { Indent = true, NewLineChars = System.Environment.NewLine };

                using (var xtw = XmlWriter.Create(sFilePath, settings))
                {
                    try
                    {
                        xNode.Save(xtw);
                    }
                    catch (XmlException execp)
                    {
                        System.Windows.Forms.MessageBox.Show(string.Format("Could not save '{0}'", sFilePath), "Error", 
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

                        System.Diagnostics.Trace.WriteLine(execp.ToString());
                    }
                }
            }
        }
        #endregion Xml Element

        /// <summary>
        /// Reads FormatXmlBeforeSaving under HKEY_CURRENT_USER, along a path built from the
        /// registry base, a fixed key, the product version and Workspace. If only the value is
        /// missing, GetValue returns the supplied "false"; if the key is missing, it returns null.
        /// JVConvert.toBool makes the final decision in both cases, and the registry is read again
        /// on every save.
        /// </summary>
        private static bool ShouldSaveFormatted()
        {

            return JVConvert.toBool(Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER" + '\\' +
                                                                                                    RegistryUtils.RegistryUtils.RegistryEntryBase + '\\' +
                                                                                                    "JetViewSoft"                 + '\\' +
                                                                                                    JVEnvironment.ProductVersionForRegistry         + '\\' +
                                                                                                    "Workspace",
                                                                                                    "FormatXmlBeforeSaving", "false"));
        }

    }
}
