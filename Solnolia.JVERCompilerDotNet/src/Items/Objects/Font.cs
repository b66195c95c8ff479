/*
 * Serializes a font definition for the compiled output. The constructor checks the font name
 * against the target device through ISODeviceMgr and logs warning 1000 when the font is not
 * available. That warning therefore comes once per instance, at construction rather than at save.
 * OnSave writes the name as a string-table id, followed by size, height, color, weight, style
 * flags, point width, width and display flags. OnSaveNewerProperties writes nothing.
 */
using System;
using System.Drawing;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Font : ObjectsBase
    {
        /// <summary>
        /// Sets record version 1 and the "Font" sheet name. The availability check only logs;
        /// construction goes on either way.
        /// </summary>
        public Font(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 1;

            m_strXmlPropSheetName = "Font";

            string strFontName = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Name");

            if (!ISODeviceMgr.Instance.IsFontAvailable(strFontName))
            {
                WarningLogger.Log(1000, m_nRID, strFontName);
            }
        }

        /// <summary>
        /// Size, Height and Width are written through WriteNumericValue from their raw strings,
        /// between the Int32 fields; the sequence is the record layout.
        /// </summary>
        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(FontName);
            WriteNumericValue(GetPropertyString("Size"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            writer.Write(Color);
            writer.Write(Weight);
            writer.Write(Italic);
            writer.Write(Underline);
            writer.Write(Strikeout);
            writer.Write(PointWidth);
            WriteNumericValue(GetPropertyString("Width"), writer);
            writer.Write(Inverted);
            writer.Write(FlashInverted);
            writer.Write(FlashHidden);
            writer.Write(Proportional);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // We do nothing here.
        }

        /// <summary>
        /// Registers the font name in the string table with owner id 0, where the other objects
        /// pass m_nRID, and returns the resulting id.
        /// </summary>
        protected int FontName
        {
            get
            {
                return StringMgr.GetRID(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Name"), 0);
            }
        }

        /// <summary>
        /// Color and Weight are raw integers from toInt, with no range check here.
        /// </summary>
        protected int Color
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Color"));
            }
        }

        protected int Weight
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Weight"));
            }
        }

        /// <summary>
        /// Italic, Underline, Strikeout and the inverted, flash and proportional flags are parsed
        /// with toBool and mapped to 1 for true and 0 for false.
        /// </summary>
        protected int Italic
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Italic")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int Underline
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Underline")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int Strikeout
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Strikeout")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// PointWidth is a plain integer, written between Strikeout and the numeric Width.
        /// </summary>
        protected int PointWidth
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "PointWidth"));
            }
        }

        protected int Inverted
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Inverted")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int FlashInverted
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "FlashInverted")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int FlashHidden
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "FlashHidden")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int Proportional
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Font']/", "Proportional")) == false)
                    return 0;
                else
                    return 1;
            }
        }

    }
}
