/*
 * Compiles a list box element from its "Listbox" property sheet. The ListboxType property chooses
 * the content source. A text list stores one string RID built from base64-decoded Text values,
 * while image and SVG lists store RID lists resolved through the project's ImageMgr or SVGMgr.
 * OnSave writes the text part of the base record and OnSaveNewerProperties writes the
 * type-specific list afterwards, so the type is read in both. Each of the three resource-ID
 * properties turns a missing ID into -1 and logs a warning for one that cannot be resolved.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Listbox : ObjectsBase
    {
        [Description("bla")]
        public enum ListboxType
        {
            ltTextList = 0,
            ltImageList = 1,
            ltSvgList = 2
        }

        public Listbox(XmlNode xmlNode)
            : base(xmlNode)
        {
        }

        /// <summary>
        /// Version and sheet name are set before base.Init runs, so both are in place during base
        /// initialisation; the constructor sets neither.
        /// </summary>
        protected override void Init(XmlNode xmlNode, ObjectsBase parent)
        {
            Version = 6;
            m_strXmlPropSheetName = "Listbox";
            base.Init(xmlNode, parent);
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            // For each of the three known types, two integers are written here so the record keeps
            // the same shape. Image and SVG lists write an empty-string RID and -1 in place of
            // text. A ListboxType value outside the three members matches no case and writes
            // neither field.
            var lbType = GetListboxType;
            switch (lbType)
            {
                case ListboxType.ltTextList:
                    writer.Write(TextValue);
                    writer.Write(ResourceID);
                    break;

                case ListboxType.ltImageList:
                case ListboxType.ltSvgList:
                    writer.Write(StringMgr.GetRID(string.Empty, 0));
                    writer.Write(-1);
                    break;
            }

            // Width and Height are read straight from the property sheet XML rather than through
            // GetPropertyString.
            WriteNumericValue(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Width"), writer);
            WriteNumericValue(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Height"), writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // Disabled and ReadOnly are written in both branches, as 0 when the platform does not
            // enable them, so later fields keep their offsets.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }

            if (PlatformMgr.IsReadOnlyEnabled(this, false))
            {
                writer.Write(GetPropertyInt("ReadOnly"));
            }
            else
            {
                writer.Write(0);
            }

            writer.Write(Style3D);
            writer.Write(GetPropertyInt("SelectionColor"));
            WriteNumericValue(GetPropertyString("RoundEdgeRadius"), writer);
            // Decoded the same way as GetListboxType, so a missing ListboxType defaults to a text
            // list.
            ListboxType lbType = (ListboxType)GetPropertyInt("ListboxType", (int)ListboxType.ltTextList);
            writer.Write((int)lbType);

            switch (lbType)
            {
                case ListboxType.ltTextList:
                    {
                        // A text list has no list resource, so -1 fills that slot.
                        writer.Write(-1);
                        break;
                    }
                case ListboxType.ltImageList:
                    {
                        // The RID list is written first, then the resource ID of the whole list.
                        // ImagePathList is empty when that resource ID is positive.
                        CollectionWriter cw = new CollectionWriter(writer);
                        var ridList = ImagePathList;
                        cw.WriteRIDList(ridList, CollectionType.Images, false);
                        writer.Write(ResourceIDImagePathList);
                        break;
                    }
                case ListboxType.ltSvgList:
                    {
                        CollectionWriter cw = new CollectionWriter(writer);
                        var ridList = SvgPathList;
                        cw.WriteRIDList(ridList, CollectionType.SVGFiles, false);
                        writer.Write(ResourceIDSvgPathList);
                        break;
                    }
            }
            // These defaults apply when the properties are absent: 150 by 100 for item size and 2
            // for the aspect ratio mode.
            writer.Write(GetPropertyInt("ListBoxItemsWidth", 150));
            writer.Write(GetPropertyInt("ListBoxItemsHeight", 100));
            writer.Write(GetPropertyInt("AspectRatioModeForScaling", 2));
        }

        public ListboxType GetListboxType
        {
            get
            {
                var raw = GetPropertyInt("ListboxType", (int)ListboxType.ltTextList);
                return (ListboxType)raw;
            }
        }

        protected int TextValue
        {
            get
            {
                // A positive ResourceID supplies the text, so 0 is returned and no string resource
                // is created.
                if (ResourceID > 0)
                {
                    return 0;
                }

                string strDef = "";
                XmlNodeList values = m_xmlNode.SelectNodes("PropertySheet[@Name='" + m_strXmlPropSheetName + "']/Property[@Name='Text']/Value");

                if (values != null)
                {
                    // Each Value that has content is base64-decoded and joined with newlines. For
                    // example, values decoding to "Red" and "Blue" give "Red\nBlue". Empty Value
                    // nodes are skipped and add no separator.
                    foreach (XmlNode value in values)
                    {
                        if (value.FirstChild != null)
                        {
                            if (strDef.Length > 0)
                            {
                                strDef += "\n";
                            }
                            strDef += Compiler.This.DecodeBase64(value.FirstChild.InnerText);
                        }
                    }
                }
                // The joined text, which may be empty, is registered through StringMgr.GetRID with
                // this object's RID.
                return StringMgr.GetRID(strDef, m_nRID);
            }
        }

        protected int ResourceID
        {
            get
            {
                var elementIdString = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ResourceID");
                if (ResourceMgr.IsEmptyOrNullId(elementIdString))
                {
                    return -1;
                }

                var runtimeId = ResourceMgr.GetRuntimeId(elementIdString);
                if (runtimeId == ResourceHandlingConstants.InvalidJverId)
                {
                    WarningLogger.Log(1016, m_nRID, elementIdString);
                }

                return runtimeId;
            }
        }

        protected List<int> ImagePathList
        {
            get
            {
                // A positive list resource ID replaces the file paths and gives an empty list.
                // OnSave reads this property again, so an unresolved ID logs its warning a second
                // time there.
                if (ResourceIDImagePathList > 0)
                {
                    return new List<int>();
                }

                string strDef = "";
                XmlNodeList values = m_xmlNode.SelectNodes("PropertySheet[@Name='" + m_strXmlPropSheetName + "']/Property[@Name='ListboxImagePathList']/Value");

                if (values != null)
                {
                    // Paths are joined with newlines as raw text, without the base64 decoding used
                    // for Text. ImageMgr then turns them into RIDs and verifies the files.
                    foreach (XmlNode value in values)
                    {
                        if (value.FirstChild != null)
                        {
                            if (strDef.Length > 0)
                            {
                                strDef += "\n";
                            }
                            strDef += value.FirstChild.InnerText;
                        }
                    }
                }

                var ridList = ProjectMgr.Instance.ImageMgr.GetRIDList(strDef);
                ProjectMgr.Instance.ImageMgr.VerifyFiles(ridList, this);

                return ridList;
            }
        }

        protected int ResourceIDImagePathList
        {
            get
            {
                var elementIdString = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ResourceImageList");
                if (ResourceMgr.IsEmptyOrNullId(elementIdString))
                {
                    return -1;
                }

                var runtimeId = ResourceMgr.GetRuntimeId(elementIdString);
                if (runtimeId == ResourceHandlingConstants.InvalidJverId)
                {
                    WarningLogger.Log(1016, m_nRID, elementIdString);
                }

                return runtimeId;
            }
        }

        protected List<int> SvgPathList
        {
            get
            {
                // Works like ImagePathList, but reads ListboxSvgPathList and resolves through
                // SVGMgr.
                if (ResourceIDSvgPathList > 0)
                {
                    return new List<int>();
                }

                string strDef = "";
                XmlNodeList values = m_xmlNode.SelectNodes("PropertySheet[@Name='" + m_strXmlPropSheetName + "']/Property[@Name='ListboxSvgPathList']/Value");

                if (values != null)
                {
                    foreach (XmlNode value in values)
                    {
                        if (value.FirstChild != null)
                        {
                            if (strDef.Length > 0)
                            {
                                strDef += "\n";
                            }
                            strDef += value.FirstChild.InnerText;
                        }
                    }
                }

                var ridList = ProjectMgr.Instance.SVGMgr.GetRIDList(strDef);
                ProjectMgr.Instance.SVGMgr.VerifyFiles(ridList, this);

                return ridList;
            }
        }

        protected int ResourceIDSvgPathList
        {
            get
            {
                // Reads ResourceSvgList, with the same -1 and warning rules as ResourceID.
                var elementIdString = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ResourceSvgList");
                if (ResourceMgr.IsEmptyOrNullId(elementIdString))
                {
                    return -1;
                }

                var runtimeId = ResourceMgr.GetRuntimeId(elementIdString);
                if (runtimeId == ResourceHandlingConstants.InvalidJverId)
                {
                    WarningLogger.Log(1016, m_nRID, elementIdString);
                }

                return runtimeId;
            }
        }

        protected int Style3D
        {
            get
            {
                // Read from the property named "3DStyle".
                return (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "3DStyle")));
            }
        }
    }
}
