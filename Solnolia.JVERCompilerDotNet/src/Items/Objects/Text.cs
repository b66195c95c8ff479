/*
 * Serializes a text label object. OnSave writes the text id, resource id, background color, line
 * and wrap flags, transparency, alignment, appearance and control type, then Width, Height and
 * RoundEdgeRadius as numeric values. OnSaveNewerProperties writes the disabled state, or zero when
 * the platform feature is off. Content comes either from a resource id or from Base64 text
 * registered under m_nRID, and a positive resource id takes precedence.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVERCompilerDotNet.Singletons;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Text : ObjectsBase
    {
        /// <summary>
        /// Sets record version 3 and "Text" as the inherited sheet name.
        /// </summary>
        public Text(XmlNode xmlNode) 
            : base(xmlNode)
        {
            Version = 3;
            m_strXmlPropSheetName = "Text";
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(TextValue);
            writer.Write(ResourceID);
            writer.Write(BackColor);
            writer.Write(MultiLine);
            writer.Write(WordBreak);
            writer.Write(Transparent);
            writer.Write(AlignH);
            writer.Write(AlignV);
            writer.Write(Appearance);
            writer.Write(ControlType);

            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            WriteNumericValue(GetPropertyString("RoundEdgeRadius"), writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write((Int32)0);
            }
        }

        /// <summary>
        /// Returns the font style id held in the inherited m_nRIDFontStyle field, which this class
        /// never sets.
        /// </summary>
        public int GetRIDFont()
        {
            return m_nRIDFontStyle;
        }

        /// <summary>
        /// Public, unlike the other getters. Returns 0 when ResourceID is positive; otherwise it
        /// decodes the Base64 Text property and returns its string-table id under m_nRID. With no
        /// ResourceID, the value is -1, so the text path is taken.
        /// </summary>
        public int TextValue
        {
            get
            {
                if (ResourceID > 0)
                {
                    return 0;
                }
                else
                {
                    return StringMgr.GetRID(
                        Compiler.This.DecodeBase64(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "Text")),
                        m_nRID);
                }
            }
        }

        /// <summary>
        /// Empty or null gives -1. An id resolving to InvalidJverId logs warning 1016 with the
        /// object id and raw string, and it is still returned.
        /// </summary>
        protected int ResourceID
        {
            get
            {
                string strResourceID = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "ResourceID");

                if (ResourceMgr.IsEmptyOrNullId(strResourceID))
                {
                    return -1;
                }
                else
                {
                    int nResourceID = ResourceMgr.GetRuntimeId(strResourceID);
                    if (nResourceID == JVWorkspaceModel.ResourceManagement.ResourceHandlingConstants.InvalidJverId)
                    {
                        WarningLogger.Log(1016, m_nRID, strResourceID);
                    }
                    return nResourceID;
                }
            }
        }

        /// <summary>
        /// MultiLine and WordBreak map toBool results to 1 for true and 0 for false.
        /// </summary>
        protected int MultiLine
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "MultiLine")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int WordBreak
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "WordBreak")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int AlignH
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "AlignH"));
            }
        }

        protected int AlignV
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "AlignV"));
            }
        }

        protected int Appearance
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "Appearance"));
            }
        }

        protected int ControlType
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "ControlType"));
            }
        }

        /// <summary>
        /// Unlike the flag getters, this reads Numeric with toInt, so any integer in the XML comes
        /// through as it is.
        /// </summary>
        protected int Numeric
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "Numeric"));
            }
        }

        /// <summary>
        /// Transparent is a raw integer from toInt, written between WordBreak and AlignH.
        /// </summary>
        protected int Transparent
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "Transparent"));
            }
        }

        /// <summary>
        /// Background color is read from the property named BkColor.
        /// </summary>
        protected int BackColor
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Text']/", "BkColor"));
            }
        }
    }
}
