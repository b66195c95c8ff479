/*
 * Ensures that every CListBox object in an object pool references both a line style and a fill
 * style. For each listbox, its nested Object references are resolved against the pool's top-level
 * objects to find which style classes are present. Each missing class gets a new style, appended
 * to the root Objects from a template under the first free id at or above the platform's start id
 * for that class. A reference element with that id is added to the listbox. Unlike the checkbox
 * case, no font style is added and no transparency is copied. The document is saved once if
 * anything changed.
 */
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using System;
using System.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    // ReSharper disable once InconsistentNaming
    internal class JVListBoxConverter : CJVBaseConverter
    {
        public JVListBoxConverter(SJVConverterInitialData intitialData, PlatformType platform) : base(intitialData, JVConversionItem.ObjectPool, platform)
        {
        }

        /// <summary>
        /// Only on platforms where PlatformIdentification.IsJVERSTXVectorPlatform is true does the
        /// listbox pass run; elsewhere the result is false.
        /// </summary>
        internal override bool Convert()
        {
            return PlatformIdentification.IsJVERSTXVectorPlatform(Platform) && AddChildrenStyles();
        }

        /// <summary>
        /// Returns false if there is no document or no listbox, and true otherwise, even when
        /// nothing needed to be added.
        /// </summary>
        private bool AddChildrenStyles()
        {
            if (Document == null || Document.DocumentElement == null)
            {
                return false;
            }

            bool changes = false;

            XmlNodeList objNodes = Document.DocumentElement.SelectNodes("Objects/Object[@Class='CListBox']");
            if (objNodes is not {Count: > 0})
            {
                return false;
            }


            foreach (XmlNode objNode in objNodes)
            {
                // A listbox without its own Objects container gets one, so that style references
                // can be appended.
                XmlNode xNodeObjects = objNode.SelectSingleNode("Objects");
                if (xNodeObjects == null)
                {
                    xNodeObjects = Document.CreateElement("Objects");
                    xNodeObjects = objNode.AppendChild(xNodeObjects);
                }

                // ListboxStyle
                bool flFoundLineStyle = false;
                bool flFoundFillStyle = false;

                // check for dependent objects
                foreach (XmlNode dependendObjectNodes in objNode.SelectNodes("Objects/Object")!)
                {
                    // Zero ids and references to ids with no top-level Object are ignored. Class
                    // names match case-insensitively.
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

                    string clsName = XmlUtils.ReadAttribute(checkNode, "Class");
                    if (clsName.Equals("CLineStyle", StringComparison.OrdinalIgnoreCase))
                    {
                        flFoundLineStyle = true;
                    }
                    else if (clsName.Equals("CFillStyle", StringComparison.OrdinalIgnoreCase))
                    {
                        flFoundFillStyle = true;
                    }
                }

                if (!flFoundLineStyle)
                {
                    changes = true;
                    // Probes ids upward from the platform's line-style start id until no top-level
                    // Object uses one. Styles added for earlier listboxes are found by the probe,
                    // so the ids stay distinct.
                    uint nPad = JVPlatformMgr.GetObjectStartID(Platform, ObjectType.CLineStyle);
                    XmlNode checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{nPad}']");
                    while (checkNode != null)
                    {
                        checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{++nPad}']");
                    }

                    XmlNode xObjects = Document.DocumentElement.SelectSingleNode("Objects");
                    XmlDocumentFragment xDocumentFragment = Document.CreateDocumentFragment();
                    // The template is filled with the new id in both placeholders and added to the
                    // pool's top-level object list.
                    xDocumentFragment.InnerXml = string.Format(ResXmlTemplates.CLineStyleTemplate, nPad, nPad);
                    xObjects?.AppendChild(xDocumentFragment);
                    // ReSharper disable once ConstantConditionalAccessQualifier
                    XmlElement xObject = Document.CreateElement("Object");
                    xObject.SetAttribute("JVS-ID", nPad.ToString());
                    // The listbox gets only a reference element with the new id, not a copy of the
                    // style.
                    xNodeObjects.AppendChild(xObject);
                }

                if (!flFoundFillStyle)
                {
                    changes = true;
                    // The same free-id search, starting from the platform's fill-style start id.
                    uint nPad = JVPlatformMgr.GetObjectStartID(Platform, ObjectType.CFillStyle);
                    XmlNode checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{nPad}']");
                    while (checkNode != null)
                    {
                        checkNode = Document.DocumentElement.SelectSingleNode($"Objects/Object[@JVS-ID='{++nPad}']");
                    }

                    XmlNode xObjects = Document.DocumentElement.SelectSingleNode("Objects");
                    XmlDocumentFragment xDocumentFragment = Document.CreateDocumentFragment();
                    xDocumentFragment.InnerXml = string.Format(ResXmlTemplates.CFillStyleTemplate, nPad, nPad);
                    xObjects.AppendChild(xDocumentFragment);
                    // ReSharper disable once ConstantConditionalAccessQualifier
                    XmlElement xObject = Document.CreateElement("Object");
                    xObject.SetAttribute("JVS-ID", nPad.ToString());
                    xNodeObjects.AppendChild(xObject);
                }
            }

            // One save covers all listboxes processed in this pass.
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
