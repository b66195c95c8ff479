namespace Solnolia.JVERProjectConverterDotNet.XMLWriter
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Common.Contracts;
    using Common.Contracts.FileUtils;
    using Common.Contracts.Xml;
    using Common.DataTypes.Resources;
    using Common.JetViewSystem.Platforms;
    using Solnolia.JVERProjectConverterDotNet.Resources;
    using Solnolia.JVERProjectConverterDotNet.Singletons;
    using Solnolia.JVERProjectConverterDotNet.Utils;
    using Solnolia.JVERProjectConverterDotNet.XMLConverter;

    /// <summary>
    /// Class to handle all I/O-Actions on the objectpool.xml-File and it's related resources
    /// </summary>
    internal class CJVObjectPoolWriter
    {
        /// <summary>
        /// Char array used in Point conversion (SplitString)
        /// </summary>
        private static char[] splitChars = { '(', ')' };

        /// <summary>
        /// The objectpool XML document
        /// </summary>
        private XmlDocument m_xmlDocument;

        /// <summary>
        /// The objects node of the objectpool XML document
        /// </summary>
        private XmlNode m_xmlObjectsNode;

        /// <summary>
        /// <see cref="CJVObjectTemplateManager"/>
        /// </summary>
        private CJVObjectTemplateManager m_objectTemplateManager;

        /// <summary>
        /// <see cref="CJVConversionLogger"/>
        /// </summary>
        private CJVConversionLogger m_conversionLogger;
        private List<XmlNode> m_listMaskEventNodes;

        /// <summary>
        /// C'tor: Loads objectpool-XML-Template from xmlObjectPoolTemplate
        /// </summary>
        /// <param name="initialData">Object q=containing initial converter data as working directories and project informations</param>
        public CJVObjectPoolWriter(SJVConverterInitialData initialData)
        {
            ConverterInitialData = initialData;

            m_objectTemplateManager = CJVObjectTemplateManager.Instance();
            m_conversionLogger = CJVConversionLogger.Instance();

            m_xmlDocument = new XmlDocument();
            // The template must parse before the objects node can be found. It is built from the
            // initial data, so that data has to be assigned first.
            m_xmlDocument.LoadXml(XmlObjectPoolTemplate);
            m_listMaskEventNodes = null;

            // All top-level objects are appended under this node.
            m_xmlObjectsNode = m_xmlDocument.SelectSingleNode("//" + ResXML.OBJECTS);
        }

        /// <summary>
        /// Gets the FileName of the objectpool
        /// </summary>
        public string FileName
        {
            get
            {
                return ConverterInitialData.Name;
            }
        }

        /// <summary>
        /// Gets the XMLBasedConverterInitialData
        /// </summary>
        public SJVConverterInitialData ConverterInitialData { get; set; }

        /// <summary>
        /// Gets the objectpool template
        /// </summary>
        private string XmlObjectPoolTemplate
        {
            get
            {
                StringBuilder stringBuilderTemplate = new StringBuilder();

                if (stringBuilderTemplate != null)
                {
                    string formatTagBegin = "<{0} {1}>";
                    string formatTagOpen = "<{0}>";
                    string formatTagClose = "</{0}>";
                    // The pool version is a constant, while the product version comes from the
                    // initial data.
                    string strAttributes = string.Format(
                        "{0}=\"{1}\" {2}=\"{3}\"",
                        ResXML.VERSION,
                        ResXML.POOLVER,
                        ResXML.PRODUCTVERSION,
                        ConverterInitialData.JVSProductVersion);

                    stringBuilderTemplate.AppendLine(string.Format(formatTagBegin, ResXML.JVOBJECTPOOL, strAttributes));
                    stringBuilderTemplate.AppendLine(string.Format(formatTagOpen, ResXML.OBJECTS));
                    stringBuilderTemplate.AppendLine(string.Format(formatTagClose, ResXML.OBJECTS));
                    stringBuilderTemplate.AppendLine(string.Format(formatTagClose, ResXML.JVOBJECTPOOL));

                    return stringBuilderTemplate.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the full file name of the objectpool
        /// </summary>
        private string FullFileName
        {
            get
            {
                return Path.Combine(ConverterInitialData.NewWorkingDir, ConverterInitialData.Name);
            }
        }

        /// <summary>
        /// Reads all needed jviewsystem-object nodes from xmlSourceNode
        /// </summary>
        /// <param name="xmlSourceNode">Source node to be converted</param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        /// <param name="strMaskFileName">Name of mask file</param>
        /// <param name="listEventNodes">All event nodes, which are needed about the mask file</param>
        public void WriteMaskObject(XmlNode xmlSourceNode, string strJVSIDObject, string strMaskFileName, out List<XmlNode> listEventNodes)
        {
            // The out list stays null unless at least one event was collected, so callers must
            // check for null and cannot expect an empty list.
            listEventNodes = null;
            // Setting this list switches event collection on in CreateAndAppendEventNode for the
            // duration of this one mask write.
            m_listMaskEventNodes = new List<XmlNode>();
            CreateAndAppendMaskObjectNode(xmlSourceNode, JVClassType.ctDataMask, strJVSIDObject, strMaskFileName);

            if (m_listMaskEventNodes != null && m_listMaskEventNodes.Count > 0)
            {
                listEventNodes = m_listMaskEventNodes;
            }

            // Reset so that later non-mask writes do not add their events to this mask's list.
            m_listMaskEventNodes = null;
        }

        /// <summary>
        /// Reads all needed jviewsystem-object nodes from xmlSourceNode
        /// </summary>
        /// <param name="xmlSourceNode">Source node to be converted</param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        public void WriteMaskImageObject(XmlNode xmlSourceNode, string strJVSIDObject)
        {
            CreateAndAppendObjectNode(xmlSourceNode, JVClassType.ctImage, strJVSIDObject, null);
        }

        /// <summary>
        /// Reads all needed jviewsystem-object nodes from xmlSourceNode
        /// </summary>
        /// <param name="xmlSourceNode">Source node to be converted</param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        /// <param name="strJVSIDProxy">Generated Proxy-JVSID</param>
        /// <param name="bCreateProxy">Must a proxy be got?</param>
        public void WriteObject(XmlNode xmlSourceNode, string strJVSIDObject, string strJVSIDProxy, bool bCreateProxy)
        {
            List<string> listJVSIDGroupObjectChildren = new List<string>();

            if (listJVSIDGroupObjectChildren != null)
            {
                string oldClassName = xmlSourceNode.Attributes.GetNamedItem(ResXML.CLASS).Value;
                JVClassType eClassType = m_objectTemplateManager.GetClassType(oldClassName);

                // Group children are written before the group itself, so their proxies already
                // exist in the pool when the group's object list refers to them.
                ResolveGroup(xmlSourceNode, eClassType, ref listJVSIDGroupObjectChildren);

                string strJVSIDStyle = string.Empty;

                // The same ref variable is reused for all three styles. It is added only when
                // ResolveStyle returns true, so a stale value from an earlier style is never
                // added.
                if (ResolveStyle(xmlSourceNode, JVClassType.ctLineAttributes, ref strJVSIDStyle))
                {
                    listJVSIDGroupObjectChildren.Add(strJVSIDStyle);
                }

                if (ResolveStyle(xmlSourceNode, JVClassType.ctFillAttributes, ref strJVSIDStyle))
                {
                    listJVSIDGroupObjectChildren.Add(strJVSIDStyle);
                }

                if (ResolveStyle(xmlSourceNode, JVClassType.ctFontAttributes, ref strJVSIDStyle))
                {
                    listJVSIDGroupObjectChildren.Add(strJVSIDStyle);
                }

                // The proxy is appended after the object it wraps. Each proxy lists exactly one
                // child, the object's JVSID.
                CreateAndAppendObjectNode(xmlSourceNode, eClassType, strJVSIDObject, listJVSIDGroupObjectChildren);
                if (bCreateProxy)
                {
                    CreateAndAppendProxyNode(xmlSourceNode, eClassType, strJVSIDObject, strJVSIDProxy);
                }
            }
        }

        /// <summary>
        /// Resolves the group "information" from XML and copies group children (if any exist) from old pool to new pool
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <param name="strJVSIDResult">Contains the group children JVSIDs if any exist</param>
        private void ResolveGroup(XmlNode xmlSourceNode, JVClassType eClassType, ref List<string> strJVSIDResult)
        {
            if (eClassType.Equals(JVClassType.ctGroup) == true)
            {
                string xPath = string.Format("{0}/{1}", ResXML.COMPONENTS, ResXML.COMPONENT);
                XmlNodeList xmlListComponents = xmlSourceNode.SelectNodes(xPath);

                if (xmlListComponents != null &&
                    xmlListComponents.Count > 0)
                {
                    foreach (XmlNode xmlNodeComponent in xmlListComponents)
                    {
                        string oldClassName = xmlNodeComponent.Attributes.GetNamedItem(ResXML.CLASS).Value;
                        string strJVSIDGroupObjectChild = m_objectTemplateManager.GetJVSNextObjectID(oldClassName);
                        string strJVSIDProxy = m_objectTemplateManager.GetJVSNextObjectID(JVClassType.ctProxy);

                        // The group's object list holds the proxy JVSIDs, not the child object
                        // JVSIDs. Each child is reached through its proxy.
                        strJVSIDResult.Add(strJVSIDProxy);

                        // Recursive call: a nested group resolves its own components the same way
                        // and gets its own proxy.
                        WriteObject(xmlNodeComponent, strJVSIDGroupObjectChild, strJVSIDProxy, true);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the style "information" from XML and copies source style objects (if any exist) from old pool to new pool
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="eClassType">Style <see cref="JVClassType"/></param>
        /// <param name="strJVSID">Contains the JVSID of the created style object</param>
        /// <returns>true, if property poject contains style objects</returns>
        private bool ResolveStyle(XmlNode xmlSourceNode, JVClassType eClassType, ref string strJVSID)
        {
            bool bResult = false;
            string xPath = string.Empty;

            switch (eClassType)
            {
                case JVClassType.ctFontAttributes:
                    xPath = string.Format(
                        "descendant::{0}/{1}[@{2}='{3}']",
                        ResXML.PROPERTYSHEET,
                        ResXML.PROPERTIES,
                        ResXML.NAME,
                        ResXML.FONT);

                    break;

                case JVClassType.ctLineAttributes:
                    xPath = string.Format(
                        "descendant::{0}[@{1}='{2}']",
                        ResXML.PROPERTYSHEET,
                        ResXML.NAME,
                        ResXML.LINESTYLE);

                    break;

                case JVClassType.ctFillAttributes:
                    xPath = string.Format(
                        "descendant::{0}[@{1}='{2}']",
                        ResXML.PROPERTYSHEET,
                        ResXML.NAME,
                        ResXML.FILLSTYLE);

                    break;
            }

            XmlNode xmlNodeSource = xmlSourceNode.SelectSingleNode(xPath);

            if (xmlNodeSource != null)
            {
                XmlNode xmlNodeStyle = null;

                switch (eClassType)
                {
                    case JVClassType.ctFontAttributes:
                        XmlNode xmlNodePropertySheet = m_xmlDocument.CreateElement(ResXML.PROPERTYSHEET);
                        // The font properties are copied into a fresh property sheet, because the
                        // source match is a properties element and not a sheet that carries the
                        // name attribute.
                        xmlNodePropertySheet.InnerXml = xmlNodeSource.InnerXml;
                        XmlUtils.AddNodeAttribute(xmlNodePropertySheet, ResXML.NAME, ResXML.FONT);

                        xmlNodeStyle = xmlNodePropertySheet;
                        break;

                    case JVClassType.ctLineAttributes:
                    case JVClassType.ctFillAttributes:
                        xmlNodeStyle = xmlNodeSource;
                        break;
                }

                if (xmlNodeStyle != null)
                {
                    // Font sheets get their name attribute set just above. Line and fill sheets
                    // must already carry a name attribute in the source, or this lookup fails.
                    string strOldClassName = xmlNodeStyle.Attributes.GetNamedItem(ResXML.NAME).Value;

                    bResult = CreateAndAppendStyleObject(xmlNodeStyle, strOldClassName, eClassType, ref strJVSID);

                    if (bResult == true)
                    {
                        // The source style sheet is removed from the legacy document after a
                        // successful copy. Later descendant searches on the same source node will
                        // no longer find it, and a second call for the same node finds nothing.
                        xmlNodeSource.ParentNode.RemoveChild(xmlNodeSource);
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// Creates a style-node and sets all needed jviewsystem-jview-Object attributes
        /// </summary>
        /// <param name="xmlNodePropertySheet">Property sheet node</param>
        /// <param name="strOldClassName">Classname of the object in legacy pool</param>
        /// <param name="eClassType">Style <see cref="JVClassType"/></param>
        /// <param name="strJVSID">Generated JVSID</param>
        /// <returns>true, if source node is valid and creation was successfull</returns>
        private bool CreateAndAppendStyleObject(XmlNode xmlNodePropertySheet, string strOldClassName, JVClassType eClassType, ref string strJVSID)
        {
            bool bResult = false;

            XmlNode xmlNodeNewObject = m_xmlDocument.CreateElement(ResXML.OBJECT);
            if (xmlNodeNewObject != null)
            {
                try
                {
                    // The whole sheet, including its own element, becomes the content of the new
                    // object.
                    xmlNodeNewObject.InnerXml = xmlNodePropertySheet.OuterXml;
                    // The object is appended before its attributes are set, so an exception later
                    // in this block leaves a partially filled object in the pool while the method
                    // returns false.
                    m_xmlObjectsNode.AppendChild(xmlNodeNewObject);

                    if (eClassType.Equals(JVClassType.ctLineAttributes))
                    {
                        // in ACTconnect palette there is no direct linestyle property solid/dashed
                        string strXPath = string.Format(
                            "descendant::{0}[@{1}='{2}']",
                            ResXML.PROPERTY,
                            ResXML.NAME,
                            ResXML.STYLE);

                        XmlNode xmlNodeProperty = xmlNodeNewObject.SelectSingleNode(strXPath);
                        int iValue;
                        // Style value 1 maps to dashed. Any other integer maps to solid. A missing
                        // or non-numeric style adds no line-art property.
                        if (int.TryParse(XmlUtils.GetPropertyValue(xmlNodeProperty), out iValue) == true)
                        {
                            if (iValue.Equals(1))
                            {
                                XmlUtils.CreateAndAppendProperty(xmlNodeProperty.ParentNode, ResXML.LINEARTBITS, ResXML.DASHED, false);
                            }
                            else
                            {
                                XmlUtils.CreateAndAppendProperty(xmlNodeProperty.ParentNode, ResXML.LINEARTBITS, ResXML.SOLID, false);
                            }
                        }
                    }

                    string strNewClassName = m_objectTemplateManager.GetNewClassName(strOldClassName);
                    XmlUtils.AddNodeAttribute(xmlNodeNewObject, ResXML.CLASS, strNewClassName);

                    // The JVSID is taken from the legacy class name, and the object name is formed
                    // as template name, underscore, JVSID.
                    strJVSID = m_objectTemplateManager.GetJVSNextObjectID(strOldClassName);
                    XmlUtils.AddNodeAttribute(xmlNodeNewObject, ResXML.JVSID, strJVSID);

                    string strTemplateName = m_objectTemplateManager.GetTemplateName(strOldClassName);
                    string strNewObjectName = string.Format("{0}_{1}", strTemplateName, strJVSID);
                    XmlUtils.AddNodeAttribute(xmlNodeNewObject, ResXML.OBJECTNAME, strNewObjectName);

                    XmlUtils.AddNodeAttribute(xmlNodeNewObject, ResXML.PINNED, ResXML.FALSE);

                    bResult = true;
                }
                catch (Exception e)
                {
                    m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Exception, e.ToString());
                    Trace.WriteLine(e.ToString());
                }
            }

            return bResult;
        }

        /// <summary>
        /// Creates a mask-object-node and sets all needed jviewsystem-object attributes
        /// Calls the child-node creation methods
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        /// <param name="strMaskFileName">Name of mask file</param>
        private void CreateAndAppendMaskObjectNode(XmlNode xmlSourceNode, JVClassType eClassType, string strJVSIDObject, string strMaskFileName)
        {
            CreateAndAppendObjectNodeInternal(xmlSourceNode, eClassType, strJVSIDObject, strMaskFileName, null);
        }

        /// <summary>
        /// Creates a object-node and sets all needed jviewsystem-object attributes
        /// Calls the child-node creation methods
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        /// <param name="listJVSIDsObject">All JVSIDs which belongs to the object</param>
        /// <returns>The new node</returns>
        private XmlNode CreateAndAppendObjectNode(XmlNode xmlSourceNode, JVClassType eClassType, string strJVSIDObject, List<string> listJVSIDsObject)
        {
            return CreateAndAppendObjectNodeInternal(xmlSourceNode, eClassType, strJVSIDObject, string.Empty, listJVSIDsObject);
        }

        private XmlNode CreateAndAppendObjectNodeInternal(XmlNode xmlSourceNode, JVClassType eClassType, string strJVSIDObject, string strMaskFileName, List<string> listJVSIDsObject)
        {
            SJVClassInfo sClassInfo = m_objectTemplateManager.GetClassInfo(eClassType);

            XmlNode xmlNewObject = m_xmlDocument.CreateElement(ResXML.OBJECT);

            string strObjectName = string.Empty;
            // Data masks are named after the mask file without its extension. Every other object
            // gets its JVSID as a suffix, so names stay unique even when legacy names repeat.
            if (eClassType.Equals(JVClassType.ctDataMask))
            {
                strObjectName = Path.GetFileNameWithoutExtension(strMaskFileName);
            }
            else
            {
                if (xmlSourceNode != null)
                {
                    XmlNode xmlNode = xmlSourceNode.Attributes.GetNamedItem(ResXML.NAME);
                    if (xmlNode != null)
                    {
                        strObjectName = xmlNode.Value;
                    }
                }

                if (string.IsNullOrEmpty(strObjectName) == true)
                {
                    // use template name if an old object name does not exist
                    strObjectName = string.Format("{0}_{1}", sClassInfo.m_strTemplateName, strJVSIDObject);
                }
                else
                {
                    strObjectName = string.Format("{0}_{1}", strObjectName, strJVSIDObject);
                }
            }

            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.CLASS, sClassInfo.m_strNewClassName);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.NAME, sClassInfo.m_strTemplateName);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.OBJECTNAME, strObjectName);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.PINNED, ResXML.FALSE);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.JVSID, strJVSIDObject);

            // Property sheets, events and dynamics are added before the child object list, so in
            // the output the objects node is the last child of each object.
            CreateAndAppendObjectPropertySheets(xmlSourceNode, xmlNewObject, eClassType, strMaskFileName, strJVSIDObject);

            CreateAndAppendObjectsNode(xmlNewObject, listJVSIDsObject);

            // The object is appended to the pool only after it is fully built. Any objects created
            // while building it, such as images, macros or styles, come before it in the pool.
            m_xmlObjectsNode.AppendChild(xmlNewObject);

            return xmlNewObject;
        }

        /// <summary>
        /// Creates a proxy-object-node and sets all needed jviewsystem-object attributes
        /// Calls the child-node creation methods
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="eClassTypeObject"><see cref="JVClassType"/></param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        /// <param name="strJVSIDProxy">Generated JVSID for the proxy</param>
        private void CreateAndAppendProxyNode(XmlNode xmlSourceNode, JVClassType eClassTypeObject, string strJVSIDObject, string strJVSIDProxy)
        {
            SJVClassInfo sClassInfoProxy = m_objectTemplateManager.GetClassInfo(JVClassType.ctProxy);
            SJVClassInfo sClassInfoObject = m_objectTemplateManager.GetClassInfo(eClassTypeObject);

            XmlNode xmlNewObject = m_xmlDocument.CreateElement(ResXML.OBJECT);
            // Unlike normal objects, the proxy is appended first and filled in afterwards.
            m_xmlObjectsNode.AppendChild(xmlNewObject);

            // The proxy's name is built from the wrapped object's template name and JVSID, and its
            // object name is left empty.
            string strObjectName = string.Format("{0}_{1}", sClassInfoObject.m_strTemplateName, strJVSIDObject);

            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.CLASS, sClassInfoProxy.m_strNewClassName);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.NAME, strObjectName);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.OBJECTNAME, string.Empty);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.PINNED, ResXML.FALSE);
            XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.JVSID, strJVSIDProxy);

            XmlNode xmlPropertySheetsProxy = CJVXmlUtils.CreatePropertySheetProxy(m_xmlDocument, xmlSourceNode);
            if (xmlPropertySheetsProxy != null)
            {
                xmlNewObject.AppendChild(xmlPropertySheetsProxy);
            }

            List<string> listJVSIDsNewObjects = new List<string>();
            listJVSIDsNewObjects.Add(strJVSIDObject);

            CreateAndAppendObjectsNode(xmlNewObject, listJVSIDsNewObjects);
        }

        /// <summary>
        /// Creates all single property sheets which contains specific jview objects
        /// Uses specific import-methods or creation-methods
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlNewObject">XmlNode of the old pool jview object for import</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <param name="strMaskFileName">Name of mask file</param>
        /// <param name="strJVSIDObject">Generated JVSID</param>
        private void CreateAndAppendObjectPropertySheets(XmlNode xmlSourceNode, XmlNode xmlNewObject, JVClassType eClassType, string strMaskFileName, string strJVSIDObject)
        {
            SJVClassInfo sClassInfo = m_objectTemplateManager.GetClassInfo(eClassType);

            switch (eClassType)
            {
                case JVClassType.ctDataMask:
                    CreateAndAppendDatamaskPropertySheets(xmlSourceNode, xmlNewObject, strMaskFileName);
                    break;
                case JVClassType.ctLine:
                    CreateAndAppendLinePropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctRectangle:
                    CreateAndAppendRectanglePropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctEllipse:
                    CreateAndAppendEllipsePropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctPolygon:
                    CreateAndAppendPolygonPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctText:
                    CreateAndAppendTextPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo, strJVSIDObject);
                    break;
                case JVClassType.ctImage:
                    CreateAndAppendImagePropertySheets(xmlSourceNode, xmlNewObject, sClassInfo, strJVSIDObject);
                    break;
                case JVClassType.ctButton:
                    CreateAndAppendButtonPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo, strJVSIDObject);
                    break;
                case JVClassType.ctEdit:
                case JVClassType.ctCheckbox:
                case JVClassType.ctListbox:
                    CreateAndAppendHTMLControl(xmlSourceNode, xmlNewObject, eClassType, sClassInfo, strJVSIDObject);
                    break;
                case JVClassType.ctCombobox:
                    CreateAndAppendComboboxPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo, strJVSIDObject);
                    break;
                case JVClassType.ctGroup:
                    CreateAndAppendGroupPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctFrame:
                    CreateAndAppendFramePropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctXYGraph:
                    CreateAndAppendXYGraphPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctGrid:
                    CreateAndAppendGridPropertySheets(xmlSourceNode, xmlNewObject, strJVSIDObject);
                    break;
                case JVClassType.ctMeter:
                    CreateAndAppendMeterPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
                case JVClassType.ctArc:
                    CreateAndAppendArcPropertySheets(xmlSourceNode, xmlNewObject, sClassInfo);
                    break;
            }
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="strMaskFileName">Name of mask file</param>
        private void CreateAndAppendDatamaskPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, string strMaskFileName)
        {
            XmlNode xmlNodeModel = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, ResXML.MODEL);
            // The mask type is always written as "1" for data masks.
            XmlUtils.CreateAndAppendProperty(xmlNodeModel, ResXML.MASKTYPE, "1", false);

            // The mask path is stored relative to the new working directory. Example: with the
            // mask dir in a subfolder "Masks", the file a.jvi gives "Masks\a.jvi".
            string strRelativeMaskPath = Path.Combine(JetFileUtils.RelativePathTo(ConverterInitialData.NewWorkingDir, ConverterInitialData.NewMaskDir), strMaskFileName);

            XmlUtils.CreateAndAppendProperty(xmlNodeModel, ResXML.PATH, strRelativeMaskPath, false);

            // Mask events are read from the parent of the source node, not from the node itself.
            ImportAndAppendEvents(xmlSourceNode.ParentNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendLinePropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);
            CreateAndAppendPointsProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendRectanglePropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendEllipsePropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendPolygonPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);
            CreateAndAppendPointsProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendTextPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo, string strJVSIDObject)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            string strXPath = string.Format(
                "{0}[@{1}='{2}']",
                ResXML.PROPERTY,
                ResXML.NAME,
                ResXML.TEXT);

            XmlNode xmlNodeTextProperty = xmlNodePropertySheet.SelectSingleNode(strXPath);
            // The text property's value is copied into a separate value property, so both hold the
            // same content.
            if (xmlNodeTextProperty != null)
            {
                // in the value of the text property we also have the information about
                // the text contents. We can take this information to redefine the
                // text-value
                string strTextValue = XmlUtils.GetPropertyValue(xmlNodeTextProperty);
                XmlUtils.CreateAndAppendProperty(xmlNodePropertySheet, ResXML.VALUE, strTextValue, true);
                }

            strXPath = string.Format(
                "{0}[@{1}='{2}']",
                ResXML.PROPERTY,
                ResXML.NAME,
                ResXML.WORDBREAK);

            XmlNode xmlNodeProperty = xmlNodePropertySheet.SelectSingleNode(strXPath);
            if (xmlNodeProperty != null)
            {
                // Word break is always forced off, whatever the source held.
                XmlUtils.SetPropertyValue(xmlNodeProperty, "0", false);
            }

            CreateAndAppendResources(xmlSourceNode, xmlNodePropertySheet, JVClassType.ctText, null, strJVSIDObject);

            ImportAndAppendUserLevel(xmlSourceNode, xmlTargetNode);
            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendImagePropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo, string strJVSIDObject)
        {
            if (xmlSourceNode != null)
            {
                // A source that is itself a property sheet is a mask image. It is copied as it is,
                // and only its size is added from the image file.
                if (xmlSourceNode.Name.Equals(ResXML.PROPERTYSHEET) == true)
                {
                    // That's a Mask-Object
                    XmlNode xmlNodePropertySheet = xmlTargetNode.OwnerDocument.ImportNode(xmlSourceNode, true);
                    xmlTargetNode.AppendChild(xmlNodePropertySheet);
                    string strXPath = string.Format(
                        "{0}[@{1}='{2}']",
                        ResXML.PROPERTY,
                        ResXML.NAME,
                        ResXML.PATH);

                    XmlNode xmlNode = xmlNodePropertySheet.SelectSingleNode(strXPath);
                    if (xmlNode != null)
                    {
                        string strImagePath = XmlUtils.GetPropertyValue(xmlNode);
                        CreateAndAppendImageWidthAndHeightProperties(strImagePath, xmlNodePropertySheet);
                    }
                }
                else
                {
                    // This is a usual Image node
                    XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

                    XmlNode xmlNode = XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName, ResXML.PATH);
                    string strImagePath = XmlUtils.GetPropertyValue(xmlNode);
                    // The image is copied into the new project and the path is replaced by the one
                    // the copy helper returns.
                    strImagePath = CJVFileUtils.ResloveAndCopyImage(strImagePath, ConverterInitialData, JVConversionItem.ObjectpoolWriter);
                    XmlUtils.SetPropertyValue(xmlNode, strImagePath, true);

                    XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName, ResXML.CONTROLTYPE);

                    CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);
                    CreateAndAppendResources(xmlSourceNode, xmlNodePropertySheet, JVClassType.ctImage, null, strJVSIDObject);

                    ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
                    ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
                }
            }
            else
            {
                // Without a source node an empty sheet is created. The button and resource code
                // then add the path and resource ID to it themselves.
                XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);
            }
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendButtonPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo, string strJVSIDObject)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, ResXML.HTMLCONTROL);
            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            XmlNode xmlNodeImage = null;

            string strXPath = string.Format(
                "child::{0}[@{1}='{2}']",
                ResXML.PROPERTY,
                ResXML.NAME,
                ResXML.IMAGE);

            XmlNode xmlNodePropertyImage = xmlNodePropertySheet.SelectSingleNode(strXPath);
            if (xmlNodePropertyImage != null)
            {
                // beware: button picture also can be empty!
                string strJVSIDObjectToReference = string.Empty;
                string strImagePath = XmlUtils.GetPropertyValue(xmlNodePropertyImage);
                // An empty image path still rewrites the property with an empty JVSID and renames
                // it, so the button always ends up with an image-ID property.
                if (string.IsNullOrEmpty(strImagePath) == false)
                {
                    // JVSID and create and append empty image object
                    strJVSIDObjectToReference = m_objectTemplateManager.GetJVSNextObjectID(JVClassType.ctImage);
                    // The button image becomes a separate image object. The button keeps only the
                    // JVSID of that object.
                    xmlNodeImage = CreateAndAppendObjectNode(null, JVClassType.ctImage, strJVSIDObjectToReference, null);

                    XmlNode xmlProperty = xmlNodeImage.SelectSingleNode(ResXML.PROPERTYSHEET);
                    strImagePath = CJVFileUtils.ResloveAndCopyImage(strImagePath, ConverterInitialData, JVConversionItem.ObjectpoolWriter);
                    XmlUtils.CreateAndAppendProperty(xmlProperty, ResXML.PATH, strImagePath, true);

                    // The stored path stays relative. Only the size lookup uses the absolute path.
                    strImagePath = Path.Combine(ConverterInitialData.NewWorkingDir, strImagePath);
                    CreateAndAppendImageWidthAndHeightProperties(strImagePath, xmlProperty);
                    }


                // The image property now holds the image object's JVSID, or an empty string when
                // there is no picture.
                XmlUtils.SetPropertyValue(xmlNodePropertyImage, strJVSIDObjectToReference, false);

                // JVector ERT legacy fix
                xmlNodePropertyImage.Attributes.GetNamedItem(ResXML.NAME).Value = ResXML.IMAGEID;
            }

            // The image object created above is passed in, so an image resource ID goes to that
            // object instead of creating a second one.
            CreateAndAppendResources(xmlSourceNode, xmlNodePropertySheet, JVClassType.ctButton, xmlNodeImage, strJVSIDObject);

            ImportAndAppendUserLevel(xmlSourceNode, xmlTargetNode);
            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private static void CreateAndAppendGroupPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);
            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendFramePropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);
            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);
            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendXYGraphPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllSubNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendGridPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, string strJVSIDObject)
        {
            // The grid sheet name is fixed and not taken from the class info.
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, "ERTGrid");

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            string strXPath = string.Format(
                "descendant::{0}/{1}[@{2}='{3}']/{4}",
                ResXML.PROPERTYSHEETS,
                ResXML.PROPERTYSHEET,
                ResXML.NAME,
                ResXML.ERTGRID,
                ResXML.DATA);

            XmlNode xmlNodeSource = xmlSourceNode.SelectSingleNode(strXPath);

            XmlNode xmlNodeData = null;
            if (xmlNodeSource != null)
            {
                xmlNodeData = m_xmlDocument.ImportNode(xmlNodeSource, true);
                xmlNodePropertySheet.AppendChild(xmlNodeData);
            }

            // Grids are always flagged to need a new screenshot.
            XmlUtils.CreateAndAppendProperty(xmlNodePropertySheet, ResXML.NEEDNEWSREENSHOT, "1", false);

            ResolveGridResources(xmlNodePropertySheet, strJVSIDObject);
            // The input dialog step needs the imported data node. When the source has no grid data
            // this node is null.
            if (xmlNodeData != null)
            {
                ResolveInputDialogProperties(xmlNodeData, strJVSIDObject);
            }

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendMeterPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        private void CreateAndAppendArcPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="sClassInfo">Objects class info</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendComboboxPropertySheets(XmlNode xmlSourceNode, XmlNode xmlTargetNode, SJVClassInfo sClassInfo, string strJVSIDObject)
        {
            XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);

            ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, sClassInfo.m_strTemplateName);

            CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);
            CreateAndAppendResources(xmlSourceNode, xmlNodePropertySheet, JVClassType.ctText, null, strJVSIDObject);

            ImportAndAppendUserLevel(xmlSourceNode, xmlTargetNode);

            ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
            ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <param name="xmlNodeReferencedObject">XmlNode of referenced jview object</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendResources(XmlNode xmlSourceNode, XmlNode xmlTargetNode, JVClassType eClassType, XmlNode xmlNodeReferencedObject, string strJVSIDObject)
        {
            List<CJVResourceInfo> listResourceInfo = GetResourceInfos(xmlSourceNode, eClassType);

            if (listResourceInfo != null && listResourceInfo.Count > 0)
            {
                int iPropertyCount = 0;
                XmlNode xmlNodeInvalidTextImage = null;
                foreach (CJVResourceInfo resInfo in listResourceInfo)
                {
                    // Mutated vowels are replaced before the ambiguity check, so the duplicate map
                    // is looked up with the converted ID.
                    string strResourceID = CJVResourceConverter.ReplaceMutatedVowels(resInfo.ResourceID);

                    switch ((JVResourceKeyPropertyID)resInfo.KeyPropertyID)
                    {
                        case JVResourceKeyPropertyID.targetInpuDlgLabel:
                            InvalidateAmbigousResourceID(ref strResourceID, strJVSIDObject);
                            // The none marker is written in its canonical case. Every other ID is
                            // uppercased after the ambiguity check, so an invalidated ID is
                            // uppercased as well.
                            if (strResourceID.Equals(ResXML.RESOURCE_NULL_NONE, StringComparison.OrdinalIgnoreCase))
                            {
                                strResourceID = ResXML.RESOURCE_NULL_NONE;
                            }
                            else
                            {
                                strResourceID = strResourceID.ToUpper();
                            }

                            XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.INPUTDLGRESOURCEID, strResourceID, false);
                            break;

                        case JVResourceKeyPropertyID.keyTextImage:
                        case JVResourceKeyPropertyID.targetText:
                            // Edit boxes do not receive a resource-ID property from here.
                            if (eClassType.Equals(JVClassType.ctEdit) == false) // textboxes have their own resources property
                            {
                                // For buttons, only the last text or image resource ID is kept.
                                // Each new one removes the property written for the previous one.
                                if (iPropertyCount > 0 && eClassType.Equals(JVClassType.ctButton) == true)
                                {
                                    // we could have a image resourceid allready in the xml node,
                                    // but now we have to remove this resourceid as the image object will be
                                    // shown on top of the text
                                    xmlTargetNode.RemoveChild(xmlNodeInvalidTextImage);

                                }

                                InvalidateAmbigousResourceID(ref strResourceID, strJVSIDObject);
                                if (strResourceID.Equals(ResXML.RESOURCE_NULL_NONE, StringComparison.OrdinalIgnoreCase))
                                {
                                    strResourceID = ResXML.RESOURCE_NULL_NONE;
                                }
                                else
                                {
                                    strResourceID = strResourceID.ToUpper();
                                }

                                xmlNodeInvalidTextImage = XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.RESOURCEID, strResourceID, false);
                                iPropertyCount++;
                            }
                            break;

                        case JVResourceKeyPropertyID.targetImage:
                            // An empty image resource ID creates nothing.
                            if ((string.IsNullOrEmpty(strResourceID) == false))
                            {
                                XmlNode xmlNodeResources = null;

                                // With no referenced image, an empty-path image object is created
                                // for the resource ID. It is reused for any later image resource
                                // of the same object.
                                if (xmlNodeReferencedObject == null)
                                {
                                    string strJVSIDObjectImage = m_objectTemplateManager.GetJVSNextObjectID(JVClassType.ctImage);
                                    xmlNodeReferencedObject = CreateAndAppendObjectNode(null, JVClassType.ctImage, strJVSIDObjectImage, null);
                                    xmlNodeResources = xmlNodeReferencedObject.SelectSingleNode(ResXML.PROPERTYSHEET);

                                    XmlUtils.CreateAndAppendProperty(xmlNodeResources, ResXML.PATH, string.Empty, false);
                                }

                                if (xmlNodeResources == null)
                                {
                                    xmlNodeResources = xmlNodeReferencedObject.SelectSingleNode(ResXML.PROPERTYSHEET);
                                }

                                InvalidateAmbigousResourceID(ref strResourceID, strJVSIDObject);
                                if (strResourceID.Equals(ResXML.RESOURCE_NULL_NONE, StringComparison.OrdinalIgnoreCase))
                                {
                                    strResourceID = ResXML.RESOURCE_NULL_NONE;
                                }
                                else
                                {
                                    strResourceID = strResourceID.ToUpper();
                                }

                                XmlUtils.CreateAndAppendProperty(xmlNodeResources, ResXML.RESOURCEID, strResourceID, false);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a single jviewsystem-object node
        /// </summary>
        /// <param name="xmlNodeNewObject">XmlNode of the newly created jview object for creation</param>
        /// <param name="listJVSIDs">JVSIDs of referenced and new created nodes</param>
        private void CreateAndAppendObjectsNode(XmlNode xmlNodeNewObject, List<string> listJVSIDs)
        {
            if (listJVSIDs != null && listJVSIDs.Count > 0)
            {
                // Nothing is written for a null or empty list, so objects without children have no
                // objects node.
                XmlNode xmlObjectsNode = m_xmlDocument.CreateElement(ResXML.OBJECTS);
                if (xmlObjectsNode != null)
                {
                    foreach (string strJVSID in listJVSIDs)
                    {
                        XmlNode xmlObjectNode = m_xmlDocument.CreateElement(ResXML.OBJECT);
                        xmlObjectsNode.AppendChild(xmlObjectNode);

                        XmlUtils.AddNodeAttribute(xmlObjectNode, ResXML.JVSID, strJVSID);
                    }

                    xmlNodeNewObject.AppendChild(xmlObjectsNode);
                    }
                }
            }

        /// <summary>
        /// Resolves the oldSketchFile property nodes Points values and assigns them to the new Points property node
        /// Absoultes points are going to be converted into relative points
        /// E.g. Absolut points: Point1(x1=10, y1=20), Point2(x2=30, y2=40)
        ///      Relative points:  Point1(x=0,  y=0),  Point2(x=20, y=20)
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private static void CreateAndAppendPointsProperties(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            string strXPathFormatString = "descendant::{0}[@{1}='{2}']/{3}[@{1}='{4}']";
            string strXPath = string.Format(
                strXPathFormatString,
                ResXML.PROPERTYSHEET,
                ResXML.NAME,
                ResXML.GENERAL,
                ResXML.PROPERTY,
                ResXML.LEFT);

            // Left and top of the general sheet are the origin. Both must be present and integral,
            // or the conversion throws.
            int iOriginX = System.Convert.ToInt32(XmlUtils.GetPropertyValue(xmlSourceNode.SelectSingleNode(strXPath)), CultureInfo.InvariantCulture);

            strXPath = string.Format(
                strXPathFormatString,
                ResXML.PROPERTYSHEET,
                ResXML.NAME,
                ResXML.GENERAL,
                ResXML.PROPERTY,
                ResXML.TOP);

            int iOriginY = System.Convert.ToInt32(XmlUtils.GetPropertyValue(xmlSourceNode.SelectSingleNode(strXPath)), CultureInfo.InvariantCulture);

            strXPath = string.Format(
                strXPathFormatString,
                ResXML.PROPERTYSHEET,
                ResXML.NAME,
                ResXML.INTERNAL,
                ResXML.PROPERTY,
                ResXML.POINTS);

            // Splitting on parentheses and dropping empty entries turns "(10,20)(30,40)" into
            // "10,20" and "30,40". Text between pairs, such as a separator, would also become an
            // entry.
            string[] strSplittedSourcePoints = XmlUtils.GetPropertyValue(xmlSourceNode.SelectSingleNode(strXPath)).Split(splitChars, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder stringBuilderResult = new StringBuilder();

            foreach (string point in strSplittedSourcePoints)
            {
                string[] strSplittedPoint = point.Split(new[] { ',' });

                int iPointX = System.Convert.ToInt32(strSplittedPoint[0], CultureInfo.InvariantCulture);
                int iPointY = System.Convert.ToInt32(strSplittedPoint[1], CultureInfo.InvariantCulture);

                // Example: with origin (10,20), the source points (10,20)(30,40) become
                // (0,0)(20,20).
                stringBuilderResult.Append(string.Format("({0},{1})", (iPointX - iOriginX), (iPointY - iOriginY)));
            }

            // Points and original points start out identical.
            XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.POINTS, stringBuilderResult.ToString(), false);
            XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.ORIGINALPOINTS, stringBuilderResult.ToString(), false);
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private static void CreateAndAppendGeneralProperties(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlTargetNode, ResXML.GENERAL, ResXML.HEIGHT);
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlTargetNode, ResXML.GENERAL, ResXML.WIDTH);
        }

        private static void CreateAndAppendTopAndLeftProperties(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlTargetNode, ResXML.GENERAL, ResXML.TOP);
            XmlUtils.ImportAndAppendProperty(xmlSourceNode, xmlTargetNode, ResXML.GENERAL, ResXML.LEFT);
        }

        /// <summary>
        /// Reads the image to determine its dimensions
        /// </summary>
        /// <param name="strImagePath">Path for current Image</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private void CreateAndAppendImageWidthAndHeightProperties(string strImagePath, XmlNode xmlTargetNode)
        {
            if (strImagePath != null)
            {
                // The path is combined with the working directory. An already absolute path stays
                // as it is, because Path.Combine keeps a rooted second argument.
                using (Image image = Image.FromFile(Path.Combine(ConverterInitialData.NewWorkingDir, strImagePath)))
                {
                    if (image != null)
                    {
                        XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.WIDTH, image.Width.ToString(), false);
                        XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.HEIGHT, image.Height.ToString(), false);
                    }
                }
            }
        }

        /// <summary>
        /// Creates all single property nodes (and Sub-Nodes) which belongs to the property sheets
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <param name="sClassInfo">Objects class info</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void CreateAndAppendHTMLControl(XmlNode xmlSourceNode, XmlNode xmlTargetNode, JVClassType eClassType, SJVClassInfo sClassInfo, string strJVSIDObject)
        {
            XmlNode xmlNodePropertySheet = null;
            if (eClassType.Equals(JVClassType.ctEdit) == true)
            {
                // the editboxes will become "falsch HTML-inputs because of limitations in
                // embedded-world (ARM9 see T+P)
                xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, ResXML.EDITBOX);
            }
            else
            {
                xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlTargetNode, sClassInfo.m_strTemplateName);
            }

            if (xmlNodePropertySheet != null)
            {
                ImportAndAppendAllPropertyNodes(xmlSourceNode, xmlNodePropertySheet, ResXML.HTMLCONTROL);
                CreateAndAppendGeneralProperties(xmlSourceNode, xmlNodePropertySheet);

                CreateAndAppendResources(xmlSourceNode, xmlNodePropertySheet, eClassType, null, strJVSIDObject);

                ImportAndAppendUserLevel(xmlSourceNode, xmlTargetNode);
                ImportAndAppendDynamics(xmlSourceNode, xmlTargetNode);
                ImportAndAppendEvents(xmlSourceNode, xmlTargetNode);
            }
        }

        /// <summary>
        /// Creates all missing jview properties of Bargraphs
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private static void CreateAndAppendMissingBargraphProperties(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            string strXPath = string.Format(
                "descendant::{0}[@{1}='{2}']",
                ResXML.PROPERTY,
                ResXML.NAME,
                ResXML.NOOFTICKS);

            XmlNode xmlNodeProperty = xmlSourceNode.SelectSingleNode(strXPath);

            if (xmlNodeProperty != null)
            {
                string strPropertyValue = XmlUtils.GetPropertyValue(xmlNodeProperty);
                int iNoOfTicks;
                if (int.TryParse(strPropertyValue, out iNoOfTicks) == true)
                {
                    strPropertyValue = "0";
                    // Any positive number of ticks shows ticks, while zero or a negative number
                    // hides them. A non-numeric count adds no show-ticks property, but the border
                    // is always shown.
                    if (iNoOfTicks > 0)
                    {
                        strPropertyValue = "1";
                    }

                    XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.SHOWTICKS, strPropertyValue, false);
                }
            }

            XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.SHOWBORDER, "1", false);
        }

        /// <summary>
        /// Resolves the old source-event-nodes and gets the valide event/resources ids etc
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        /// <param name="strJVSIDObject"> Generated JVSID</param>
        /// <param name="mapAttributedNodes">MaskImages have more than one attributed event resources node</param>
        private void CreateAndAppendEventNode(XmlNode xmlSourceNode, XmlNode xmlTargetNode, string strJVSIDObject, ref Dictionary<string, XmlNode> mapAttributedNodes)
        {
            XmlNode xmlNodeEvent = m_xmlDocument.CreateElement(ResXML.EVENT);

            if (xmlNodeEvent != null)
            {
                string strOldEventName = xmlSourceNode.Attributes.GetNamedItem(ResXML.NAME).Value;
                CJVEvent jvEvent = m_objectTemplateManager.GetEvent(m_objectTemplateManager.Platform, strOldEventName);
                // Events unknown for the current platform are logged and skipped. No event node is
                // appended, but the macro object the caller already created stays in the pool.
                if (jvEvent == null)
                {
                    string msg = string.Format(ResErrMsg.EVENT_IS_NOT_DEFINED_FOR_PLATFORM, strOldEventName, m_objectTemplateManager.Platform.ToString());
                    m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Error, msg);

                    return;
                }

                XmlUtils.CreateAndAppendProperty(xmlNodeEvent, ResXML.ID, jvEvent.m_strEventID, true);
                XmlUtils.CreateAndAppendProperty(xmlNodeEvent, ResXML.NAME, strOldEventName, true);

                string strFormat = "descendant::{0}[@{1}='{2}']";
                XmlNode xmlNode = xmlSourceNode.SelectSingleNode(string.Format(strFormat, ResXML.PROPERTY, ResXML.NAME, ResXML.PARAMETER));
                string strParams;
                if (xmlNode != null)
                {
                    strParams = XmlUtils.GetPropertyValue(xmlNode);
                }
                else
                {
                    strParams = string.Empty;
                }

                // all STX-platforms use these properties as standard (double)
                if (PlatformIdentification.IsSTXJVERPlatform(m_objectTemplateManager.Platform, false))
                {
                    if (string.IsNullOrEmpty(strParams))
                    {
                        strParams = ResXML.SENDERID;
                    }
                    else
                    {
                        strParams = ResXML.SENDERID + "," + strParams;
                    }
                }

                XmlUtils.CreateAndAppendProperty(xmlNodeEvent, ResXML.PARAM, strParams, true);
                // Event nodes refer to their macro through its JVSID, not by name.
                XmlUtils.CreateAndAppendProperty(xmlNodeEvent, ResXML.MACROS, strJVSIDObject, true);

                string strConditions = string.Empty;
                bool bHasAttributes = false;

                xmlNode = xmlSourceNode.SelectSingleNode(string.Format(strFormat, ResXML.PROPERTY, ResXML.NAME, ResXML.ATTRIBUTES));
                if (xmlNode != null)
                {
                    string strAttributes = XmlUtils.GetPropertyValue(xmlNode);

                    if (string.IsNullOrEmpty(strAttributes) == false)
                    {
                        bHasAttributes = true;

                        string[] splitParams = strAttributes.Split(new char[] { ',' });
                        // The attribute list is positional. The nth comma-separated value belongs
                        // to the nth conditional parameter of the event definition, so the counts
                        // must be equal or the event is dropped.
                        if (splitParams.Length != jvEvent.m_listConditionalParam.Count)
                        {
                            string msg = string.Format(ResErrMsg.EVENT_IS_NOT_DEFINED_FOR_PLATFORM, strOldEventName, splitParams.Length.ToString(), jvEvent.m_listConditionalParam.Count.ToString());
                            m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Error, msg);

                            // Returning here leaves the event without any target node, although
                            // its macro object has already been appended to the pool by the
                            // caller.
                            return;
                        }

                        foreach (CJVConditionalParam param in jvEvent.m_listConditionalParam)
                        {
                            // IndexOf returns the first equal entry. The position holds only while
                            // the parameter list has no duplicate entries.
                            int iIndex = jvEvent.m_listConditionalParam.IndexOf(param);

                            string strParamValue = splitParams[iIndex];

                            // Example: parameters A and B with attributes "1,2" give the
                            // conditions "A=1,B=2".
                            string strCondition = param.m_strParamName + "=" + strParamValue;

                            if (string.IsNullOrEmpty(strConditions))
                            {
                                strConditions = strCondition;
                            }
                            else
                            {
                                strConditions = strConditions + "," + strCondition;
                            }
                        }
                    }
                }
                else
                {
                    // all STX-platforms in JV-ERT do not have the attribute properties (undefined position in VGA with DEVA)
                    // to avoid null values in jviewsystem conditions we set this property to empty
                    strConditions = string.Empty;
                }

                // The conditions property is always written, as an empty string when there are no
                // attributes, so no event node lacks it.
                XmlUtils.CreateAndAppendProperty(xmlNodeEvent, ResXML.CONDITIONS, strConditions, true);

                string strHotkey;
                xmlNode = xmlSourceNode.SelectSingleNode(string.Format(strFormat, ResXML.PROPERTY, ResXML.NAME, ResXML.HOTKEY));
                if (xmlNode != null)
                {
                    strHotkey = XmlUtils.GetPropertyValue(xmlNode);
                }
                else
                {
                    strHotkey = string.Empty;
                }

                // Hotkey is always written, empty when the source has none.
                XmlUtils.CreateAndAppendProperty(xmlNodeEvent, ResXML.HOTKEY, strHotkey, true);

                // Events with attributes are grouped under one parent event per legacy event name.
                // Each attributed variant becomes a sub-event, and the parent carries the ID, name
                // and params of the first variant seen.
                if (bHasAttributes)
                {
                    XmlNode xmlNodeParentAttributedEvent = null;
                    XmlNode xmlNodeAttributedSubEvents = null;
                    // The map is shared by every event of one source events node, so a second
                    // variant with the same name reuses the parent created for the first.
                    if (mapAttributedNodes.TryGetValue(strOldEventName, out xmlNodeParentAttributedEvent) == false)
                    {
                        xmlNodeParentAttributedEvent = m_xmlDocument.CreateElement(ResXML.EVENT);
                        XmlUtils.CreateAndAppendProperty(xmlNodeParentAttributedEvent, ResXML.ID, jvEvent.m_strEventID, true);
                        XmlUtils.CreateAndAppendProperty(xmlNodeParentAttributedEvent, ResXML.NAME, strOldEventName, true);
                        XmlUtils.CreateAndAppendProperty(xmlNodeParentAttributedEvent, ResXML.PARAM, strParams, true);

                        xmlNodeAttributedSubEvents = m_xmlDocument.CreateElement(ResXML.SUBEVENTS);
                        xmlNodeParentAttributedEvent.AppendChild(xmlNodeAttributedSubEvents);

                        mapAttributedNodes.Add(strOldEventName, xmlNodeParentAttributedEvent);
                        xmlTargetNode.AppendChild(xmlNodeParentAttributedEvent);
                    }
                    else
                    {
                        xmlNodeAttributedSubEvents = xmlNodeParentAttributedEvent.SelectSingleNode(ResXML.SUBEVENTS);
                    }

                    xmlNodeAttributedSubEvents.AppendChild(xmlNodeEvent);

                    // The parent is added to the mask event list once, even when it collects
                    // several sub-events.
                    if (m_listMaskEventNodes != null && !m_listMaskEventNodes.Contains(xmlNodeParentAttributedEvent))
                    {
                        m_listMaskEventNodes.Add(xmlNodeParentAttributedEvent);
                    }
                }
                else
                {
                    xmlTargetNode.AppendChild(xmlNodeEvent);

                    // The list is non-null only while a mask object is being written, so plain
                    // objects do not collect their events here.
                    if (m_listMaskEventNodes != null)
                    {
                        m_listMaskEventNodes.Add(xmlNodeEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Creates an object of jviewsystem-class Macros
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <returns>jviewsystem JVSID of the new macro object</returns>
        private string CreateAndAppendMacroObject(XmlNode xmlSourceNode)
        {
            string strJVSIDEventMacro = string.Empty;
            SJVClassInfo sClassInfo = m_objectTemplateManager.GetClassInfo(JVClassType.ctMacro);

            XmlNode xmlNewObject = m_xmlDocument.CreateElement(ResXML.OBJECT);
            if (xmlNewObject != null)
            {
                // The macro gets its own JVSID, and the caller stores that ID in the event's
                // macros property. The event and the macro object are linked only by this ID.
                strJVSIDEventMacro = m_objectTemplateManager.GetJVSNextObjectID(JVClassType.ctMacro);
                string strNewObjectName = string.Format("{0}_{1}", sClassInfo.m_strTemplateName, strJVSIDEventMacro);

                XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.CLASS, sClassInfo.m_strNewClassName);
                XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.JVSID, strJVSIDEventMacro);
                XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.OBJECTNAME, strNewObjectName);
                XmlUtils.AddNodeAttribute(xmlNewObject, ResXML.PINNED, ResXML.FALSE);

                XmlNode xmlNodePropertySheet = XmlUtils.CreateAndAppendPropertySheet(xmlNewObject, ResXML.MACROS);
                if (xmlNodePropertySheet != null)
                {
                    // The platform is stored as the integer value of the enum, not as its name.
                    string strValue = ((int)m_objectTemplateManager.Platform).ToString();
                    XmlUtils.CreateAndAppendProperty(xmlNodePropertySheet, ResXML.PLATFORM, strValue, false);

                    string strXPathFormat = "descendant::{0}[@{1}='{2}']";
                    XmlNode xmlNode = xmlSourceNode.SelectSingleNode(string.Format(strXPathFormat, ResXML.PROPERTY, ResXML.NAME, ResXML.LOCALS));
                    if (xmlNode != null)
                    {
                        strValue = XmlUtils.GetPropertyValue(xmlNode);
                    }
                    else
                    {
                        strValue = string.Empty;
                    }

                    XmlUtils.CreateAndAppendProperty(xmlNodePropertySheet, ResXML.LOCALVARS, strValue, false);

                    xmlNode = xmlSourceNode.SelectSingleNode(string.Format(strXPathFormat, ResXML.PROPERTY, ResXML.NAME, ResXML.NATIVECODE));
                    if (xmlNode != null)
                    {
                        strValue = XmlUtils.GetPropertyValue(xmlNode);
                    }
                    else
                    {
                        strValue = string.Empty;
                    }

                    // Carriage returns are stripped before the resource and path rewrites and
                    // before Base64 encoding, so the stored code uses LF-only line ends.
                    strValue = strValue.Replace("\r", string.Empty);

                    // Resource IDs are rewritten before mask paths. Both steps work on the plain
                    // text, which must still be unencoded at this point.
                    strValue = ResolveResourceInMacroCode(strValue, strJVSIDEventMacro);

                    strValue = ResolveMaskPathInMacroCode(strValue);

                    // The code value is Base64-encoded after every text rewrite. Any rewrite added
                    // after this call would act on encoded text and have no effect.
                    XmlUtils.ConvertPropertyValuesToBase64(
                        XmlUtils.CreateAndAppendProperty(xmlNodePropertySheet, ResXML.CODE, strValue, false));
                }

                m_xmlObjectsNode.AppendChild(xmlNewObject);
            }

            return strJVSIDEventMacro;
        }

        private string ResolveMaskPathInMacroCode(string strMacroCode)
        {
            StringBuilder sbMaskMacro = new StringBuilder(ResMacros.NAVIGATE);
            sbMaskMacro.Append(Regex.Escape("(\""));
            sbMaskMacro.Append("(?<groupPath>.*");
            sbMaskMacro.Append(Regex.Escape(ResFile.EXT_JVI));
            sbMaskMacro.Append(")");
            sbMaskMacro.Append(Regex.Escape("\")"));

            // Builds a pattern of the form NAVIGATE("<anything ending with the mask extension>").
            // The capture group holds the quoted path, and the greedy ".*" runs up to the last
            // mask extension followed by a closing quote and parenthesis.
            Regex regexNavigation = new Regex(sbMaskMacro.ToString());

            // Each match decides which mask file name to look for. The replacement below then
            // applies to the text of that match.
            foreach (Match match in regexNavigation.Matches(strMacroCode))
            {
                // interesting task:
                // oldSketchFile masks use relative paths without subfolder (windows/openVen.jvi)
                // new delphi masks are placed in subfolders according to MMI_PROJECT_ConvertPoolToFlatMaskFile
                // example: M:\00_JV\_td\Windows7_1500\NEW_WS\WS\MASKS\Windows\Hauptanzeige\Neue_Bilder\SKIZZE_Bilder.jvi
                // we need to create a path, which will be accepted by ACTMonitor("M:\00_JV\_td\Windows7_1500\NEW_WS\WS\MASKS\Windows\Hauptanzeige\Windows_open.jvi") if Windows_open.jvi is placed in a subfolder

                SJVConverterInitialData data = ConverterInitialData;
                DirectoryInfo di = new DirectoryInfo(data.NewWorkspaceDir);
                // Searches the whole new workspace tree for mask files, because converted masks
                // can sit in subfolders while the legacy macro names them with a flat relative
                // path.
                IEnumerable<FileInfo> files = di.EnumerateFiles("*" + ResFile.EXT_JVI, SearchOption.AllDirectories);

                foreach (FileInfo file in files)
                {
                    // The match compares only the file name part of the captured path against the
                    // full file path, so a mask under any subfolder of the new workspace counts as
                    // found. The comparison ignores case.
                    if (file.FullName.EndsWith(Path.GetFileName(match.Groups["groupPath"].Value), StringComparison.OrdinalIgnoreCase))
                    {
                        data = ConverterInitialData;
                        string strRelativePath = JetFileUtils.RelativePathTo(data.NewWorkspaceDir, file.FullName);
                        // The relative path helper can return a leading "./" or ".\". That prefix
                        // is cut so the written path starts at the first folder name.
                        if (strRelativePath.StartsWith(".\\") || strRelativePath.StartsWith("./"))
                        {
                            strRelativePath = strRelativePath.Substring(2);
                        }

                        // Forward slashes are written into the macro code whatever the host
                        // separator is, so the navigate argument has one form on every platform.
                        strRelativePath = strRelativePath.Replace('\\', '/');

                        // Example: a mask found at <workspace>\Windows\Sub\open.jvi produces
                        // NAVIGATE("Windows/Sub/open.jvi").
                        string strFixedPath = string.Format("{0}(\"{1}\")", ResMacros.NAVIGATE, strRelativePath);

                        // The first file whose name ends with the matched mask file name
                        // rewrites the navigate calls with that matched text. Later files find
                        // nothing left to replace.
                        strMacroCode = strMacroCode.Replace(match.Value, strFixedPath);
                    }
                }
        }

            return strMacroCode;
        }

        /// <summary>
        /// Gets the resource infos of the resource propertysheet
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="eClassType"><see cref="JVClassType"/></param>
        /// <returns>CJVResourceInfo object of the resource</returns>
        private static List<CJVResourceInfo> GetResourceInfos(XmlNode xmlSourceNode, JVClassType eClassType)
        {
            XmlNode xmlNodeResourceData = null;

            // Grid and mask-image sources are already the resources node. Other classes look up
            // their resources sheet below the source.
            if (eClassType.Equals(JVClassType.ctGrid) || eClassType.Equals(JVClassType.ctDummy_MaskImage))
            {
                xmlNodeResourceData = xmlSourceNode;
            }
            else
            {
                string strXPath = string.Format(
                     "descendant::{0}/{1}[@{2}='{3}']",
                     ResXML.PROPERTYSHEETS,
                     ResXML.PROPERTYSHEET,
                     ResXML.NAME,
                     ResXML.RESOURCES);

                xmlNodeResourceData = xmlSourceNode.SelectSingleNode(strXPath);
            }

            if (xmlNodeResourceData != null)
            {
                List<CJVResourceInfo> infos = new List<CJVResourceInfo>();

                foreach (XmlNode xmlNodeResourceProperty in xmlNodeResourceData.ChildNodes)
                {
                    if (eClassType.Equals(JVClassType.ctGrid))
                    {
                        // Grid resource IDs are the text content of each child, not property
                        // values.
                        XmlNode xmlNodeResource = xmlNodeResourceProperty.FirstChild;
                        if (xmlNodeResource != null)
                        {
                            CJVResourceInfo info = new CJVResourceInfo();
                            info.ResourceID = xmlNodeResource.Value;
                            infos.Add(info);
                        }
                    }
                    else
                    {
                        CJVResourceInfo info = new CJVResourceInfo(XmlUtils.GetPropertyValue(xmlNodeResourceProperty));

                        // For mask images only image-keyed resources are kept. Every other class
                        // keeps all of them.
                        if (eClassType.Equals(JVClassType.ctDummy_MaskImage) == false
                            || info.KeyProperty.Equals(ResXML.IMAGE, StringComparison.OrdinalIgnoreCase))
                        {
                            infos.Add(info);
                        }
                    }
                }

                return infos;
            }

            // Null means no resources node was found, which differs from an empty list for a node
            // without entries.
            return null;
        }

        /// <summary>
        /// Imports existing Xml-Nodes or creates new nodes for Dynamic-Nodes
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private void ImportAndAppendDynamics(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            string strXPath = string.Format(
                "descendant::{0}/{1}[@{2}='{3}']",
                ResXML.PROPERTYSHEETS,
                ResXML.PROPERTYSHEET,
                ResXML.TYPE,
                ResXML.DYNAMIC);

            XmlNodeList xmlNodeList = xmlSourceNode.SelectNodes(strXPath);
            if (xmlNodeList != null)
            {
                foreach (XmlNode xmlNodeDynamic in xmlNodeList)
                {
                    XmlAttribute attribute = (XmlAttribute)xmlNodeDynamic.Attributes.GetNamedItem(ResXML.TYPE);

                    if (attribute != null)
                    {
                        xmlNodeDynamic.Attributes.Remove(attribute);
                    }

                    xmlTargetNode.AppendChild(m_xmlDocument.ImportNode(xmlNodeDynamic, true));

                    // Bargraph dynamics also get the show-ticks and show-border properties added
                    // to the object.
                    if (xmlNodeDynamic.Attributes.GetNamedItem(ResXML.NAME).Value.Equals(ResXML.BARGRAPH))
                    {
                        CreateAndAppendMissingBargraphProperties(xmlNodeDynamic, xmlTargetNode);
                    }
                }
            }
        }

        /// <summary>
        /// Imports existing Xml-Nodes or creates new nodes for Event-Nodes
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private void ImportAndAppendEvents(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            try
            {
                // Only a direct events child is read, not any deeper descendant.
                XmlNode xmlNodeEvents = xmlSourceNode.SelectSingleNode(ResXML.EVENTS);
                if (xmlNodeEvents != null)
                {
                    XmlNode xmlNodeEvent = m_xmlDocument.CreateElement(ResXML.EVENTS);
                    if (xmlNodeEvent != null)
                    {
                        Dictionary<string, XmlNode> mapAttributedNodes = new Dictionary<string, XmlNode>();
                        if (mapAttributedNodes != null)
                        {
                            foreach (XmlNode xmlEventSource in xmlNodeEvents.SelectNodes(ResXML.EVENT))
                            {
                                string strJVSIDObject = CreateAndAppendMacroObject(xmlEventSource);
                                CreateAndAppendEventNode(xmlEventSource, xmlNodeEvent, strJVSIDObject, ref mapAttributedNodes);
                            }
                        }

                        // The events node is appended even when it ends up empty.
                        xmlTargetNode.AppendChild(xmlNodeEvent);
                    }
                }
            }
            catch (Exception e)
            {
                m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Exception, e.ToString());
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Imports existing Xml-Nodes or creates new nodes for Userlevel-Nodes
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation</param>
        private void ImportAndAppendUserLevel(XmlNode xmlSourceNode, XmlNode xmlTargetNode)
        {
            string strXPath = string.Format(
                "descendant::{0}/{1}[@{2}='{3}']",
                ResXML.PROPERTYSHEETS,
                ResXML.PROPERTYSHEET,
                ResXML.NAME,
                ResXML.USERLEVEL);

            XmlNode xmlNodeUserLevel = xmlSourceNode.SelectSingleNode(strXPath);

            if (xmlNodeUserLevel != null)
            {
                XmlAttribute attribute = (XmlAttribute)xmlNodeUserLevel.Attributes.GetNamedItem(ResXML.TYPE);

                if (attribute != null)
                {
                    xmlNodeUserLevel.Attributes.Remove(attribute);
                }

                xmlTargetNode.AppendChild(m_xmlDocument.ImportNode(xmlNodeUserLevel, true));
            }
            }

        /// <summary>
        /// Objects with more or less HTML-like properties (EditBox, EditNumber, Text etc)
        /// can have all there property sheets copied from old pool to new without specific changes
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node for import.</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation.</param>
        /// <param name="strPropertySheetName">Property pool legacy names</param>
        private void ImportAndAppendAllPropertyNodes(XmlNode xmlSourceNode, XmlNode xmlTargetNode, string strPropertySheetName)
        {
            string strXPath = string.Format(
                            "descendant::{0}/{1}[@{2}='{3}']/{4}",
                            ResXML.PROPERTYSHEETS,
                            ResXML.PROPERTYSHEET,
                            ResXML.NAME,
                            strPropertySheetName,
                            ResXML.PROPERTY);

            XmlNodeList xmlNodeList = xmlSourceNode.SelectNodes(strXPath);

            bool isInputControl = false;
            if (strPropertySheetName == ResXML.HTMLCONTROL)
            {
                XmlAttribute attClass = (XmlAttribute)xmlSourceNode.Attributes.GetNamedItem(ResXML.CLASS);
                // Only legacy edit inputs have their align property split into horizontal and
                // vertical align.
                if (attClass.Value.Equals("CHtmlInput.Edit", StringComparison.OrdinalIgnoreCase))
                {
                    isInputControl = true;
                }
            }

            if (xmlNodeList != null)
            {
                foreach (XmlNode xmlNodeImport in xmlNodeList)
                {
                    XmlNode xmlNodeProperty = m_xmlDocument.ImportNode(xmlNodeImport, true);

                    // convert text items to base64-chars
                    XmlAttribute xmlAttribute = (XmlAttribute)xmlNodeProperty.Attributes.GetNamedItem(ResXML.NAME);
                    if (xmlAttribute != null)
                    {
                        if (xmlAttribute.Value.Equals(ResXML.TEXT, StringComparison.OrdinalIgnoreCase))
                        {
                            // Text properties are stored Base64-encoded in the new pool.
                            XmlUtils.ConvertPropertyValuesToBase64(xmlNodeProperty);
                        }
                        else if (isInputControl && xmlAttribute.Value.Equals(ResXML.ALIGN, StringComparison.OrdinalIgnoreCase))
                        {
                            // Horizontal align takes the first child's text, or "0" when there is
                            // none. Vertical align is always "0". The original align property is
                            // not copied.
                            string strAlignX = "0";
                            if (xmlNodeProperty.FirstChild != null)
                            {
                                strAlignX = xmlNodeProperty.FirstChild.InnerText;
                            }

                            XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.ALIGN_H, strAlignX, false);
                            XmlUtils.CreateAndAppendProperty(xmlTargetNode, ResXML.ALIGN_V, "0", false);
                            continue;
                        }
                    }

                    xmlTargetNode.AppendChild(xmlNodeProperty);
                }
            }
        }

        /// <summary>
        /// Objects with more or less HTML-like properties (EditBox, EditNumber, Text etc)
        /// can have all there property sheets copied from old pool to new without specific changes
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node for import.</param>
        /// <param name="xmlTargetNode">XmlNode of the new pool jview object for creation.</param>
        /// <param name="strPropertySheetName">Property pool legacy names</param>
        private void ImportAndAppendAllSubNodes(XmlNode xmlSourceNode, XmlNode xmlTargetNode, string strPropertySheetName)
        {
            string strXPath = string.Format(
                "descendant::{0}/{1}[@{2}='{3}']",
                ResXML.PROPERTYSHEETS,
                ResXML.PROPERTYSHEET,
                ResXML.NAME,
                strPropertySheetName);

            XmlNode xmlSourceProperty = xmlSourceNode.SelectSingleNode(strXPath);
            if (xmlSourceProperty != null)
            {
                XmlNodeList xmlNodeList = xmlSourceProperty.ChildNodes;
                if (xmlNodeList != null)
                {
                    foreach (XmlNode xmlNodeImport in xmlNodeList)
                    {
                        XmlNode xmlNodeProperty = m_xmlDocument.ImportNode(xmlNodeImport, true);

                        // convert text items to base64-chars
                        XmlAttribute xmlAttribute = (XmlAttribute)xmlNodeProperty.Attributes.GetNamedItem(ResXML.NAME);
                        if (xmlAttribute != null)
                        {
                            if (xmlAttribute.Value.Equals(ResXML.TEXT, StringComparison.OrdinalIgnoreCase))
                            {
                                XmlUtils.ConvertPropertyValuesToBase64(xmlNodeProperty);
                            }
                        }

                        xmlTargetNode.AppendChild(xmlNodeProperty);
                    }
                }
            }
            }

        /// <summary>
        /// Resolves grid resource infos from source resource nodes and uses generated Xml.
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void ResolveGridResources(XmlNode xmlSourceNode, string strJVSIDObject)
        {
            string strXPathFormat = "descendant::{0}/{1}";
            string strXPath = string.Format(strXPathFormat, ResXML.DATA, ResXML.RESOURCES);
            XmlNode xmlNodeResources = xmlSourceNode.SelectSingleNode(strXPath);

            if (xmlNodeResources != null)
            {
                List<CJVResourceInfo> listResourceInfo = GetResourceInfos(xmlNodeResources, JVClassType.ctGrid);

                if (listResourceInfo != null && listResourceInfo.Count > 0)
                {
                    strXPathFormat = "descendant::{0}[.='{1}']";
                    foreach (CJVResourceInfo resInfo in listResourceInfo)
                    {
                        // The resource is found again by its original text. The ID is placed
                        // between single quotes in the XPath, so an ID containing a quote breaks
                        // the expression.
                        strXPath = string.Format(strXPathFormat, ResXML.RESOURCE, resInfo.ResourceID);
                        XmlNode xmlNodeResource = xmlNodeResources.SelectSingleNode(strXPath);

                        if (xmlNodeResource != null)
                        {
                            string strResourceID = CJVResourceConverter.ReplaceMutatedVowels(resInfo.ResourceID);
                            InvalidateAmbigousResourceID(ref strResourceID, strJVSIDObject);

                            // Only the first resource node with that text is rewritten for each
                            // info.
                            xmlNodeResource.FirstChild.Value = strResourceID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves InputDialog properties and creates new input dialog Xml-Attribute for given XmlNode
        /// </summary>
        /// <param name="xmlSourceNode">Specific source node</param>
        /// <param name="strJVSIDObject">Objects JVSID</param>
        private void ResolveInputDialogProperties(XmlNode xmlSourceNode, string strJVSIDObject)
        {
            string strXPath = string.Format("descendant::{0}/{1}", ResXML.IDPITEMS, ResXML.IDPITEM);
            foreach (XmlNode xmlNode in xmlSourceNode.SelectNodes(strXPath))
            {
                XmlAttribute xmlAttribute = (XmlAttribute)xmlNode.Attributes.GetNamedItem(ResXML.LABEL);
                string strLabel = xmlAttribute.Value;
                string strResourceID = string.Empty;

                // A "$" label prefix marks a resource reference. The label is cleared and the ID
                // is moved to a new resource-ID attribute. Other labels stay, and the resource ID
                // is left empty.
                if (strLabel.StartsWith("$", StringComparison.OrdinalIgnoreCase))
                {
                    // resolve resourceid from "$+resourceid" string
                    xmlAttribute.Value = string.Empty;
                    strResourceID = strLabel.Substring(1);
                }

                xmlAttribute = m_xmlDocument.CreateAttribute(ResXML.RESOURCEID);

                xmlNode.Attributes.Append(xmlAttribute);

                InvalidateAmbigousResourceID(ref strResourceID, strJVSIDObject);
                xmlAttribute.Value = strResourceID;
            }
        }

        /// <summary>
        /// Resolves resource information of macro code
        /// </summary>
        /// <param name="strMacroCode">Code</param>
        /// <param name="strJVSIDObject">JVSID of the macro</param>
        private string ResolveResourceInMacroCode(string strMacroCode, string strJVSIDObject)
        {
            // legacy macro code does not have the resource code feature
            // The StringGetFromResourceID should only set the resource-Id to the label of a textbox (and no longer assign the language file text to the object text)
            // but as the XML is ready for this feature and i do not have to much time for this study, we workaround this case as described in section 3.3.3.4 of the migration docu

            Regex regexGetResource = new Regex(".*" + ResXML.GETRESOURCE + Regex.Escape("(\"") + "(.*)" + Regex.Escape("\")") + ".*");

            // we have to use lamdba expression to execute the InvalidateAmbigousResourceID method (which parameters be replaces himself)
            strMacroCode = regexGetResource.Replace(
                strMacroCode,
                (match) =>
                {
                    string strMatchResult = match.Value;
                    // A match always has two groups here, the whole match and the one capture. The
                    // check guards the index used on the next line.
                    if (match.Groups.Count.Equals(2))
                    {
                        string strResourceID = match.Groups[1].Value;
                        // The resource ID may be swapped for its invalidated form when it is
                        // ambiguous. This needs a ref variable, which is why the replacement runs
                        // in a lambda instead of a replacement string.
                        InvalidateAmbigousResourceID(ref strResourceID, strJVSIDObject);
                        strMatchResult = string.Format("{0}(\"{1}\")", ResXML.GETRESOURCE, strResourceID);
                    }

                    return strMatchResult;
                });

            return strMacroCode;
        }

        /// <summary>
        /// Resolves the RESOURCEID of mask images: they use special xml nodes
        /// </summary>
        /// <param name="xmlNodeImageResources">Source Node to get resource information of</param>
        /// <param name="strJVSIDImage">JVSID of mask container image</param>
        public void ResolveResourceIDInMaskImageObject(XmlNode xmlNodeImageResources, string strJVSIDImage)
        {
            if (xmlNodeImageResources != null)
            {
                // QAD: mask images have resources, legacy contains an invalid identifier: OID="ÄÄÄ_Image"
                // for the moment we keep the invalid id as jview can resolve the mask image label identifier at runtime
                string strXPath = string.Format(
                                "descendant::{0}[@{1}='{2}']/{3}[@{4}='{5}']",
                                ResXML.OBJECT,
                                ResXML.JVSID,
                                strJVSIDImage,
                                ResXML.PROPERTYSHEET,
                                ResXML.NAME,
                                ResXML.IMAGE);

                // The image sheet is looked up in the new pool by the image JVSID, so the image
                // object must already have been written.
                XmlNode xmlNode = m_xmlDocument.SelectSingleNode(strXPath);
                if (xmlNode != null)
                {
                    List<CJVResourceInfo> listResourceInfo = GetResourceInfos(xmlNodeImageResources, JVClassType.ctDummy_MaskImage);
                    // The last image resource wins when a mask image has several.
                    int iCount = listResourceInfo.Count;
                    if (iCount > 0)
                    {
                        // in image case: we use last resourceId as image/text resourceid
                        string strResourceID = CJVResourceConverter.ReplaceMutatedVowels(listResourceInfo[iCount - 1].ResourceID);
                        InvalidateAmbigousResourceID(ref strResourceID, strJVSIDImage);
                        XmlUtils.CreateAndAppendProperty(xmlNode, ResXML.RESOURCEID, strResourceID, false);
                    }
                }
        }
        }

        /// <summary>
        /// Saves m_xmlDocument to new destination
        /// </summary>
        public void SaveDocument()
        {
            // The product version attribute is set again just before saving, since the initial
            // data may have changed after construction.
            SetProduktVersion(m_xmlDocument.DocumentElement);

            try
            {
                // An existing write-protected target is not overwritten, and no message is logged.
                if ((JetFileUtils.IsFileWriteProtected(FullFileName, true, false)) == false)
                XmlUtils.SaveFormatted(m_xmlDocument, FullFileName);
            }
            catch (Exception e)
            {
                m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Exception, e.ToString());
                Trace.WriteLine(e.ToString());
            }
        }

        private void SetProduktVersion(XmlNode xmlNode)
        {
            try
            {
                // cast should not be neccessary!
                ((XmlAttribute)xmlNode.Attributes.GetNamedItem(ResXML.PRODUCTVERSION)).Value = ConverterInitialData.JVSProductVersion;
        }
            catch (Exception e)
            {
                m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Exception, e.ToString());
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Replaces an ID that appears in more than one resource file with a formatted invalidated
        /// ID and logs an error plus a suggested solution. IDs not in the duplicate map are left as
        /// they are, including an empty string.
        /// </summary>
        private void InvalidateAmbigousResourceID(ref string strResourceID, string strJVSIDObject)
        {
            if (CJVConversionDataManager.Instance().DuplicateResourceID2ResourceFilesMap.ContainsKey(strResourceID))
            {
                string resId = string.Format(ResXML.INVALIDATED_RESOURCEID, strResourceID);
                string msg = string.Format(ResErrMsg.AMBIGOUS_RESOURCE_ID_INVALIDATED, strResourceID, strJVSIDObject, resId);
                m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.Error, msg);

                msg = string.Format(ResErrMsg.SOLUTION_AMBIGOUS_RESOURCE_ID_INVALIDATED, strResourceID, strJVSIDObject);
                m_conversionLogger.Log(JVConversionItem.ObjectpoolWriter, JVMessagetype.ErrorSolution, msg);

                // This is written back only after both log messages, so the logs show the original
                // ID next to its replacement.
                strResourceID = resId;
            }
        }
    }
}
