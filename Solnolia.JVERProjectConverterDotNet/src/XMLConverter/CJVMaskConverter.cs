/*
 * Rewrites a mask XML document (the base class's Document) into the new layout and records
 * matching objects through a shared object pool writer. Convert runs ResolveMask and then
 * ResolveComponents. ResolveMask marks the document with the pool version, links it to the pool
 * file, replaces the image path with an image object ID and copies the event nodes the writer
 * returns. ResolveComponents gives each component a PropertySheets child, writes a pre-change
 * clone to the pool and renames its class. ResolveImages and BackgroundColorInDatamaskConversion
 * are separate entry points, and each saves the document when it finishes.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System;

using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Utils;
using Solnolia.JVERProjectConverterDotNet.XMLWriter;
using Solnolia.JVERProjectConverterDotNet.Singletons;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class CJVMaskConverter : CJVBaseConverter
    {
        /// <summary>
        /// Singleton that hands out the next object IDs and maps old class names to new ones; every
        /// ID in this class comes from it.
        /// </summary>
        private readonly CJVObjectTemplateManager _objectTemplateManager;
        private readonly CJVObjectPoolWriter _objectPoolWriter;

        /// <summary>
        /// Used by ResolveImage to strip the leading whitespace from each path entry and the
        /// trailing newline from the joined result.
        /// </summary>
        private static readonly char[] trimChars = new char[] { ' ', '\t', '\r', '\n' };
        /// <summary>
        /// Splits a multi-line image property value into separate path entries; a tab also splits,
        /// because it appears here as well as in trimChars.
        /// </summary>
        private static readonly char[] splitChars = new char[] { '\r', '\n', '\t' };

        internal CJVMaskConverter(SJVConverterInitialData initialData, CJVObjectPoolWriter objectPoolWriter)
            : base(initialData, JVConversionItem.Mask)
        {
            _objectPoolWriter = objectPoolWriter;
            _objectTemplateManager = CJVObjectTemplateManager.Instance();
        }

        #region CJVBaseConverter Members

        /// <summary>
        /// Returns true when neither step throws. ResolveMask and ResolveComponent log and swallow
        /// their own exceptions, so a failure inside them still yields true.
        /// </summary>
        internal override bool Convert()
        {
            bool bSuc = false;
            Log(JVMessagetype.Start);
            try
            {
                ResolveMask();
                ResolveComponents();
                bSuc = true;
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Runs in finally, so the document is saved even when conversion stops partway.
                SaveDocument();
            }
            Log(JVMessagetype.Stop);
            return bSuc;
        }

        #endregion

        protected override void ResolveLinkedItems()
        {
            System.Windows.MessageBox.Show("The method or operation is not implemented.");
        }

        private void ResolveMask()
        {
            try
            {
                string strXpath;

                XmlAttribute objectPoolVersionAttribute = Document.CreateAttribute(ResXML.OBJECTPOOLVERSION);
                objectPoolVersionAttribute.Value = ResXML.POOLVER;
                XmlAttribute attributeProductVersion = (XmlAttribute)Document.DocumentElement.Attributes.GetNamedItem(ResXML.PRODUCTVERSION);
                // Places the pool version attribute before the product version attribute on the
                // root element.
                Document.DocumentElement.Attributes.InsertBefore(objectPoolVersionAttribute, attributeProductVersion);

                // Joins what RelativePathTo returns for the new mask and working directories with
                // the pool writer's file name, giving the path stored as the related object pool.
                string strrelativePath = Path.Combine(JetFileUtils.RelativePathTo(InitialData.NewMaskDir, InitialData.NewWorkingDir), _objectPoolWriter.FileName);

                strXpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTYSHEET, ResXML.NAME, ResXML.GENERAL);
                XmlNode generalSheet = Document.SelectSingleNode(strXpath);
                XmlUtils.CreateAndAppendProperty(generalSheet, ResXML.RELATEDOBJECTPOOL, strrelativePath, false);
                XmlUtils.CreateAndAppendProperty(generalSheet, ResXML.MASKTYPE, "1", false);

                // The ID is keyed by the new file name without its extension; for example,
                // "Main.xml" is passed as "Main".
                string maskObjectId = _objectTemplateManager.GetJVSNextObjectID(JVClassType.ctDataMask, Path.GetFileNameWithoutExtension(NewFileName));
                strXpath = string.Format("/{0}/{1}", Document.DocumentElement.Name, ResXML.PROPERTYSHEETS);
                XmlNode propertySheets = Document.SelectSingleNode(strXpath);

                // nodesOfEvent maskObject 的儿子节点列表（除去这些 儿子的 propertysheets 节点）
                _objectPoolWriter.WriteMaskObject(propertySheets, maskObjectId, NewFileName, out List<XmlNode> nodesOfEvent);


                strXpath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTYSHEET, ResXML.NAME, ResXML.IMAGE);
                XmlNode imageSheet = Document.SelectSingleNode(strXpath);

                // Image handling runs only when the mask has an Image property sheet.
                if (imageSheet != null)
                {
                    string strImageSheetXpath = string.Format("{0}/{1}/{2}[@{3}='{4}']", ResXML.JETVIEWDOCUMENT,
                                                                ResXML.PROPERTYSHEETS, ResXML.PROPERTYSHEET,
                                                                ResXML.NAME, ResXML.RESOURCES);

                    XmlNode resourcesNodeInJVS = Document.SelectSingleNode(strImageSheetXpath);
                    // The first child of the Image sheet is taken to hold the image file path; an
                    // empty value skips the copy and ID steps.
                    string imageFileName = XmlUtils.GetPropertyValue(imageSheet.FirstChild);
                    if (!string.IsNullOrEmpty(imageFileName))
                    {
                        string newImageFileName = CJVFileUtils.ResloveAndCopyImage(imageFileName, InitialData, _conversionItem);

                        string imageId = _objectTemplateManager.GetJVSNextObjectID(JVClassType.ctImage);

                        // The path is updated to the copied file's name before
                        // WriteMaskImageObject reads the sheet, so the pool records the new name.
                        // Only after that is the path property replaced by the ObjectID property.
                        XmlUtils.SetPropertyValue(imageSheet.FirstChild, newImageFileName, false);

                        _objectPoolWriter.WriteMaskImageObject(imageSheet, imageId);

                        // 移除图片路径节点，替换为图片对象节点对象ID
                        imageSheet.RemoveChild(imageSheet.FirstChild);
                        XmlUtils.CreateAndAppendProperty(imageSheet, ResXML.OBJECTID, imageId, false);

                        // 该资源不包含衍生属性
                        _objectPoolWriter.ResolveResourceIDInMaskImageObject(resourcesNodeInJVS, imageId);
                    }

                    // The Resources sheet is removed whenever an Image sheet exists, even when the
                    // image path was empty.
                    if (resourcesNodeInJVS != null)
                    {
                        resourcesNodeInJVS.ParentNode.RemoveChild(resourcesNodeInJVS);
                    }
                }

                // An existing Events element is emptied and reused. AppendChild moves it to the
                // end of the root, and a missing one is created. ImportNode deep-copies each event
                // node into this document before it is appended.
                if (nodesOfEvent != null && nodesOfEvent.Count > 0)
                {
                    XmlNode eventsNode = Document.DocumentElement.SelectSingleNode(ResXML.EVENTS);
                    if (eventsNode != null)
                    {
                        eventsNode.RemoveAll();
                    }
                    else
                    {
                        eventsNode = Document.CreateElement(ResXML.EVENTS);
                    }
                    Document.DocumentElement.AppendChild(eventsNode);
                    foreach (XmlNode eventNode in nodesOfEvent)
                    {
                        eventsNode.AppendChild(Document.ImportNode(eventNode, true));
                    }
                }
            }
            catch (Exception ex)
            {
                Log(JVMessagetype.Exception, ex.ToString());
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Selects every Component under the root's Components element. A component that fails is
        /// logged inside ResolveComponent, and the loop goes on to the next one.
        /// </summary>
        private void ResolveComponents()
        {
            string xPath = string.Format("/{0}/{1}/{2}", Document.DocumentElement.Name,
                                                                ResXML.COMPONENTS,
                                                                ResXML.COMPONENT);

            XmlNodeList components = Document.DocumentElement.SelectNodes(xPath);

            if (components != null)
            {
                foreach (XmlNode node in components)
                {
                    ResolveComponent(node);
                }
            }
        }

        /// <summary>
        ///	移除原属性，在其下添加一个PropertySheets节点(有若干General节点构成)
        /// </summary>
        /// <param name="node"></param>
        internal void ResolveComponent(XmlNode node)
        {
            if (node != null)
            {
                // The clone keeps the component's original children, which are cleared further
                // down, so the pool writer gets the unconverted content.
                XmlNode clonNode = node.Clone();
                XmlNode propertySheets = Document.CreateElement(ResXML.PROPERTYSHEETS);
                try
                {
                    XmlNode generalSheet = XmlUtils.CreateAndAppendPropertySheet(propertySheets, ResXML.GENERAL);
                    //CommonComponent

                    XmlUtils.ImportAndAppendProperty(node, generalSheet, ResXML.GENERAL, ResXML.ZORDER);
                    // When the source has no Visible property, the component defaults to visible
                    // ("1").
                    if (XmlUtils.ImportAndAppendProperty(node, generalSheet, ResXML.GENERAL, ResXML.VISIBLE) == null)
                    {
                        XmlUtils.CreateAndAppendProperty(generalSheet, ResXML.VISIBLE, "1", false);
                    }

                    XmlUtils.ImportAndAppendProperty(node, generalSheet, ResXML.GENERAL, ResXML.TABINDEX);

                    // The proxy sheet must be built from the node before its InnerXml is cleared
                    // below.
                    XmlNode propertySheet = CJVXmlUtils.CreatePropertySheetProxy(Document, node);

                    propertySheets.AppendChild(propertySheet);

                    // Clearing drops every original child, so afterwards the node holds only the
                    // new PropertySheets and the object list appended below.
                    node.InnerXml = string.Empty;
                    node.AppendChild(propertySheets);

                    //为了得到InvokeEvent节点的子节点
                    List<String> invokeEventObjects = new List<string>();

                    // The class attribute still holds the old name here; the object ID comes from
                    // it before the name is rewritten further down.
                    string oldClassName = node.Attributes.GetNamedItem(ResXML.CLASS).Value;
                    string newClassName = _objectTemplateManager.GetJVSNextObjectID(oldClassName);
                    invokeEventObjects.Add(newClassName);

                    CJVXmlUtils.CreateAndAppendObjects(node, invokeEventObjects);

                    // The pool entry is written from the clone under the new object ID, so the
                    // pool and the component's object list share that ID.
                    _objectPoolWriter.WriteObject(clonNode, newClassName, string.Empty, false);

                    // The class name is replaced last, after the old name has served for ID
                    // lookup.
                    XmlAttribute attribute = (XmlAttribute)node.Attributes.GetNamedItem(ResXML.CLASS);
                    if (attribute != null)
                    {
                        string strClassName = attribute.Value;
                        string newName = _objectTemplateManager.GetNewClassName(strClassName);
                        attribute.Value = newName;
                    }
                }
                catch (Exception ex)
                {
                    Log(JVMessagetype.Exception, ex.ToString());
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                }

            }

        }

        /// <summary>
        /// Runs two passes: Image properties anywhere in the document, then Path properties inside
        /// Image property sheets. It saves the document after both.
        /// </summary>
        internal void ResolveImages()
        {
            string xPath = string.Format("descendant::{0}[@{1}='{2}']", ResXML.PROPERTY, ResXML.NAME, ResXML.IMAGE);

            ResolveImage(Document.DocumentElement.SelectNodes(xPath));

            xPath = string.Format("descendant::{0}[@{1}='{2}']/{3}[@{1}='{4}']",
                                                                        ResXML.PROPERTYSHEET, ResXML.NAME, ResXML.IMAGE,
                                                                        ResXML.PROPERTY, ResXML.PATH);

            ResolveImage(Document.DocumentElement.SelectNodes(xPath));

            SaveDocument();
        }

        /// <summary>
        /// Each value is split into entries. Each entry is trimmed at the front, joined to the old
        /// mask directory and made relative to the new mask directory. For example, "a.bmp\r\n
        /// b.bmp" becomes "a.bmp" and "b.bmp", each rebased, and the two are joined with newlines
        /// and the trailing newline is trimmed.
        /// </summary>
        private void ResolveImage(XmlNodeList nodeList)
        {
            if (nodeList == null)
            {
                return;
            }

            foreach (XmlNode node in nodeList)
            {
                StringBuilder sb = new StringBuilder();
                string[] filenames = XmlUtils.GetPropertyValue(node).Split(splitChars, StringSplitOptions.RemoveEmptyEntries);

                foreach (string fileName in filenames)
                {
                    string filename = fileName.TrimStart(trimChars);
                    // An entry made only of spaces is empty after trimming and is dropped.
                    if (!string.IsNullOrEmpty(filename))
                    {
                        string strOldPictureFileName = Path.Combine(InitialData.OldMaskDir, filename);

                        string strNewPictureFileName = JetFileUtils.RelativePathTo(InitialData.NewMaskDir, strOldPictureFileName);
                        sb.AppendLine(strNewPictureFileName);
                    }
                }
                XmlUtils.SetPropertyValue(node, sb.ToString().TrimEnd(trimChars), false);
            }
        }

        /// <summary>
        /// The counter and dictionary are shared by the caller across masks, so each distinct
        /// background colour gets one fill attribute ID. For example, with an empty dictionary and
        /// a counter of 5, colour 0xc0c0c0 maps to 5 and the counter becomes 6; a later mask with
        /// the same colour reuses 5 and leaves the counter at 6.
        /// </summary>
        internal void BackgroundColorInDatamaskConversion(ref int objectIdFillAttribute, ref Dictionary<int, int> colorToIdDictionary)
        {
            string strXpath = string.Format("descendant::{0}[@{1}='{2}']/{3}[@{1}='{4}']",
                                                                    ResXML.PROPERTYSHEET, ResXML.NAME, ResXML.GENERAL,
                                                                    ResXML.PROPERTY, ResXML.BACKCOLOR);
            XmlNode property = Document.SelectSingleNode(strXpath);
            // Default used when the General sheet has no BackColor property.
            int backColor = 0xc0c0c0;
            if (property != null)
            {
                // Convert.ToInt32 parses the value as a decimal integer string; any other format
                // throws, and nothing in this method catches it.
                backColor = System.Convert.ToInt32(XmlUtils.GetPropertyValue(property));
            }

            if (!colorToIdDictionary.ContainsKey(backColor))
            {
                colorToIdDictionary.Add(backColor, objectIdFillAttribute);
                ++objectIdFillAttribute;
            }
            strXpath = string.Format("/{0}/{1}", Document.DocumentElement.Name, ResXML.PROPERTYSHEETS);

            XmlNode propertySheets = Document.SelectSingleNode(strXpath);

            // Adds a FillStyle sheet whose ObjectID is the ID mapped to this mask's background
            // colour.
            XmlNode propertysheetFillstyle = XmlUtils.CreateAndAppendPropertySheet(propertySheets, ResXML.FILLSTYLE);
            XmlUtils.CreateAndAppendProperty(propertysheetFillstyle, ResXML.OBJECTID, colorToIdDictionary[backColor].ToString(), false);
            SaveDocument();
        }
    }
}
