/*
 * Ensures that every CCheckBox object in an object pool references a font style, a line style and
 * a fill style. Each missing style is added to the pool from a template under the next free id,
 * and a reference to it is added to the checkbox. For each checkbox, the converter first resolves
 * its nested Object references against the pool's top-level objects to see which style classes
 * exist. Then it allocates free ids starting from the platform's start id for each class, appends
 * the filled template, and copies an explicit checkbox transparency into the new line and fill
 * styles. The document is saved once, after all checkboxes, if anything was added.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.Xml;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    // ReSharper disable once InconsistentNaming
    internal class JVCheckboxConverter : CJVBaseConverter
    {
        public JVCheckboxConverter(SJVConverterInitialData intitialData, PlatformType platform) : base(intitialData, JVConversionItem.ObjectPool, platform)
        {
        }

        /// <summary>
        /// The work runs only on platforms where PlatformIdentification.IsJVERSTXVectorPlatform is
        /// true; on any other platform the converter reports false.
        /// </summary>
        internal override bool Convert()
        {
            return PlatformIdentification.IsJVERSTXVectorPlatform(Platform) && AddChildrenStyles();
        }

        /// <summary>
        /// Returns false when there is no document or no checkbox, and true otherwise, whether or
        /// not anything was added.
        /// </summary>
        private bool AddChildrenStyles()
        {
            if (Document == null || Document.DocumentElement == null)
            {
                return false;
            }

            bool changes = false;

            XmlNodeList objNodes = Document.DocumentElement.SelectNodes("Objects/Object[@Class='CCheckBox']");
            if (objNodes is not {Count: > 0})
            {
                return false;
            }

            foreach (XmlNode objNode in objNodes)
            {
                // CheckBoxStyle
                bool flFoundFontStyle = false;
                bool flFoundLineStyle = false;
                bool flFoundFillStyle = false;

                // Creates the checkbox's own Objects container if it is absent, so that reference
                // elements for new styles have somewhere to go.
                XmlNode xNodeObjects = objNode.SelectSingleNode("Objects");
                if (xNodeObjects == null)
                {
                    xNodeObjects = Document.CreateElement("Objects");
                    xNodeObjects = objNode.AppendChild(xNodeObjects);
                }

                // check for dependent objects
                foreach (XmlNode dependendObjectNodes in objNode.SelectNodes("Objects/Object")!)
                {
                    // A zero id is skipped, as is a reference whose id has no top-level Object.
                    uint jvsID = XmlUtils.ReadAttributeAsUInt(dependendObjectNodes, "JVS-ID");
                    if (jvsID <= 0)
                    {
                        continue;
                    }

                    XmlNode checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{jvsID}']");
                    if (checkNode == null)
                    {
                        continue;
                    }

                    // Class names are compared case-insensitively. A reference to any other class
                    // leaves the flags unchanged.
                    string clsName = XmlUtils.ReadAttribute(checkNode, "Class");
                    if (clsName.Equals("CFontStyle", StringComparison.OrdinalIgnoreCase))
                    {
                        flFoundFontStyle = true;
                    }
                    else if (clsName.Equals("CLineStyle", StringComparison.OrdinalIgnoreCase))
                    {
                        flFoundLineStyle = true;
                    }
                    else if (clsName.Equals("CFillStyle", StringComparison.OrdinalIgnoreCase))
                    {
                        flFoundFillStyle = true;
                    }
                }

                // explicit transparency
                bool explicitTransparency = false;

                // The checkbox's Transparent value is read only from the property sheet named
                // Checkbox. If the value is absent, transparency stays false.
                XmlNode xPropertyShTransparent = objNode.SelectSingleNode("PropertySheet[@Name='Checkbox']/Property[@Name='Transparent']/Value");
                if (xPropertyShTransparent != null)
                {
                    explicitTransparency = JVConvert.toBool(xPropertyShTransparent.InnerText);
                }

                // add missing objects
                if (!flFoundFontStyle)
                {
                    changes = true;
                    // Finds a free id by probing upward from the platform start id. For example,
                    // if the start id is S and both S and S+1 are taken, S+2 is used. Styles added
                    // for earlier checkboxes sit in the root Objects and are probed too, so each
                    // checkbox gets distinct ids.
                    uint nPad = JVPlatformMgr.GetObjectStartID(Platform, ObjectType.CFontStyle);
                    XmlNode checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{nPad}']");
                    while (checkNode != null)
                    {
                        checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{++nPad}']");
                    }

                    XmlNode xObjects = Document.DocumentElement.SelectSingleNode("Objects");
                    XmlDocumentFragment xDocumentFragment = Document.CreateDocumentFragment();
                    // The template is formatted with the new id for both of its placeholders. It
                    // is appended to the top-level Objects list, which holds the style
                    // definitions.
                    xDocumentFragment.InnerXml = string.Format(ResXmlTemplates.CFontStyleTemplate, nPad, nPad);
                    xObjects?.AppendChild(xDocumentFragment);

                    XmlElement xObject = Document.CreateElement("Object");
                    xObject.SetAttribute("JVS-ID", nPad.ToString());
                    // The checkbox itself receives only a reference element that carries the new
                    // id.
                    xNodeObjects?.AppendChild(xObject);
                }

                if (!flFoundLineStyle)
                {
                    changes = true;
                    uint nPad = JVPlatformMgr.GetObjectStartID(Platform, ObjectType.CLineStyle);
                    XmlNode checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{nPad}']");
                    while (checkNode != null)
                    {
                        checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{++nPad}']");
                    }

                    XmlNode xObjects = Document.DocumentElement.SelectSingleNode("Objects")!;
                    XmlDocumentFragment xDocumentFragment = Document.CreateDocumentFragment();
                    xDocumentFragment.InnerXml = string.Format(ResXmlTemplates.CLineStyleTemplate, nPad, nPad);
                    XmlNode xNewLineStyle = xObjects.AppendChild(xDocumentFragment);
                    // When the checkbox is explicitly transparent, the new line style's
                    // LineStyle/Transparent value is set to 1. The path is searched from the node
                    // that AppendChild returns, and nothing changes if the path is not found.
                    if (xNewLineStyle != null && explicitTransparency)
                    {
                        XmlNode xTransparent = xNewLineStyle.SelectSingleNode("PropertySheet[@Name='LineStyle']/Property[@Name='Transparent']/Value");
                        if (xTransparent != null)
                        {
                            xTransparent.InnerText = "1";
                        }
                    }
                    // ReSharper disable once ConstantConditionalAccessQualifier
                    XmlElement xObject = Document.CreateElement("Object");
                    xObject.SetAttribute("JVS-ID", nPad.ToString());
                    xNodeObjects.AppendChild(xObject);
                }

                if (!flFoundFillStyle)
                {
                    changes = true;
                    uint nPad = JVPlatformMgr.GetObjectStartID(Platform, ObjectType.CFillStyle);
                    XmlNode checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{nPad}']");
                    while (checkNode != null)
                    {
                        checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{++nPad}']");
                    }

                    XmlNode xObjects = Document.DocumentElement.SelectSingleNode("Objects")!;
                    XmlDocumentFragment xDocumentFragment = Document.CreateDocumentFragment();
                    xDocumentFragment.InnerXml = string.Format(ResXmlTemplates.CFillStyleTemplate, nPad, nPad);
                    XmlNode xNewLineStyle = xObjects.AppendChild(xDocumentFragment);
                    // When the checkbox is explicitly transparent, both TransparentBackground and
                    // FillTransparent in the new fill style's FillStyle sheet are set to 1.
                    if (xNewLineStyle != null && explicitTransparency)
                    {
                        // transparency flags in FillStyleObject
                        XmlNode xTransparent = xNewLineStyle.SelectSingleNode("PropertySheet[@Name='FillStyle']/Property[@Name='TransparentBackground']/Value");
                        if (xTransparent != null)
                        {
                            xTransparent.InnerText = "1";
                        }
                        xTransparent = xNewLineStyle.SelectSingleNode("PropertySheet[@Name='FillStyle']/Property[@Name='FillTransparent']/Value");
                        if (xTransparent != null)
                        {
                            xTransparent.InnerText = "1";
                        }
                    }
                    // ReSharper disable once ConstantConditionalAccessQualifier
                    XmlElement xObject = Document.CreateElement("Object");
                    xObject.SetAttribute("JVS-ID", nPad.ToString());
                    xNodeObjects.AppendChild(xObject);
                }
            }

            // Saving once after the loop writes all added styles and references together.
            if (changes)
            {
                SaveDocument();
            }

            return true;
        }

        protected override void ResolveLinkedItems()
        {
            // no linkage for this converter 
        }
    }
}
