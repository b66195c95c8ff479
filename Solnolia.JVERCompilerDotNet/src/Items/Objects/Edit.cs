/*
 * Serializes one edit-box object from its XML property sheet into the compiler's binary output
 * stream. The constructor sets the record version and sheet name. OnSave writes the main record,
 * and OnSaveNewerProperties writes a trailing block of later fields. Each value is read from
 * m_xmlNode by a protected getter at the moment it is written, and text strings become
 * string-table ids through StringMgr under m_nRID. The write order in both save methods is the
 * record layout, so adding or moving a write changes the bytes produced.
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
    public class Edit : ObjectsBase
    {
        /// <summary>
        /// Sets record version 5 and stores "EditBox" in the inherited sheet-name field; the
        /// getters below spell out the same sheet in their XPath.
        /// </summary>
        public Edit(XmlNode xmlNode) : base(xmlNode) 
        {
            Version = 5;
            
            m_strXmlPropSheetName = "EditBox";
        }

        /// <summary>
        /// Writes fifteen Int32 fields, then Width and Height through WriteNumericValue, and the
        /// input-dialog label resource id last. Some getters log warnings as they run, so saving
        /// also reports bad resource references.
        /// </summary>
        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(TextValue);
            writer.Write(ResourceID);
            writer.Write(BackColor);
            writer.Write(BackMode);
            writer.Write(BorderStyle);
            writer.Write(AlignH);
            writer.Write(AlignV);
            writer.Write(MultiLine);
            writer.Write(Wordbreak);
            writer.Write(Password);
            writer.Write(Numeric);
            writer.Write(ReadOnly);
            writer.Write(InputDlgFlags);
            writer.Write(InputDlgTitle);
            writer.Write(InputDlgLabel);

            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            writer.Write(InputDlgLabelResourceID);
        }

        /// <summary>
        /// Writes the later block in fixed order: Transparent (0 when absent), the disabled state,
        /// ReadOnly a second time, and RoundEdgeRadius.
        /// </summary>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            writer.Write(GetPropertyInt("Transparent", 0));

            // When the platform feature is off, a zero Int32 is still written, so the block has
            // the same size and field positions either way.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write((Int32)0);
            }

            writer.Write(ReadOnly);
            WriteNumericValue(GetPropertyString("RoundEdgeRadius"), writer);
        }

        /// <summary>
        /// Returns 0 when a positive resource id is set, so the resource wins. Otherwise the Text
        /// property is Base64-decoded and registered in the string table under m_nRID. An absent
        /// ResourceID gives -1, so that case takes the text path.
        /// </summary>
        protected int TextValue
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
                        Compiler.This.DecodeBase64(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "Text")),
                        m_nRID);
                }
            }
        }

        /// <summary>
        /// Returns -1 for an empty or null id, or else the runtime id from ResourceMgr. An id that
        /// resolves to InvalidJverId is logged as warning 1016 with the object id and raw string,
        /// but it is still returned.
        /// </summary>
        protected int ResourceID
        {
            get
            {
                string strResourceID = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "ResourceID");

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

        protected int BackColor
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "BackColor"));
            }
        }

        protected int BackMode
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "BackMode"));
            }
        }

        protected int BorderStyle
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "BorderStyle"));
            }
        }

        protected int AlignH
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "AlignH"));
            }
        }

        protected int AlignV
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "AlignV"));
            }
        }

        protected int MultiLine
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "Wordbreak")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int Wordbreak
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "Wordbreak")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Boolean flags such as Password, Numeric and ReadOnly are parsed with toBool and written
        /// as Int32 1 for true and 0 for false.
        /// </summary>
        protected int Password
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "Password")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int Numeric
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "Numeric")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int ReadOnly
        {
            get
            {
                if (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "ReadOnly")) == false)
                    return 0;
                else
                    return 1;
            }
        }

        protected int InputDlgFlags
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "InputDlgFlags"));
            }
        }

        /// <summary>
        /// Title and label go through StringMgr.GetRID under m_nRID like TextValue, but they are
        /// not Base64-decoded.
        /// </summary>
        protected int InputDlgTitle
        {
            get
            {
                return StringMgr.GetRID(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "InputDlgTitle"), m_nRID);
            }
        }

        protected int InputDlgLabel
        {
            get
            {
                return StringMgr.GetRID(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "InputDlgLabel"), m_nRID);
            }
        }
        /// <summary>
        /// Unlike ResourceID, an empty id gives 0 rather than -1. Any negative runtime id is logged
        /// as warning 1016 and replaced by 0, so this field is never negative. For example, a
        /// lookup returning -1 logs the warning and writes 0.
        /// </summary>
        protected int InputDlgLabelResourceID
        {
            get
            {
                string strResourceId = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='EditBox']/", "InputDlgResourceID");
                if (ResourceMgr.IsEmptyOrNullId(strResourceId))
                {
                    return 0;
                }
                else
                {
                    int nResourceID = ResourceMgr.GetRuntimeId(strResourceId);
                    if (nResourceID < 0)
                    {
                        WarningLogger.Log(1016, m_nRID, strResourceId);
                        nResourceID = 0;
                    }
                    return nResourceID;
                }

            }
        }

    }
}
