/*
 * Polygon object: OnSave writes the points parsed from the Polygon sheet. OnSaveNewerProperties
 * then writes the pen join style, the rotation angle as a double, and a disabled flag that is
 * forced to 0 unless the platform enables component disabling.
 */
using System;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Polygon : ObjectsBase
    {
        public Polygon(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 4;
            m_strXmlPropSheetName = "Polygon";
        }
        

        #region ISerializable Members

        public override void OnSave(CompilerStreamWriter writer)
        {
            string strPoints = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Polygon']/", "Points");
            Points points = new Points(strPoints);
            points.Save(writer);
        }


        /// <summary>
        /// These fields come after opacity in the base Save sequence; their order is part of the
        /// version 4 record.
        /// </summary>
        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            writer.Write(PenJoinStyle);
            writer.Write(JVConvert.toDouble(GetPropertyString("RotationAngle")));

            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
                writer.Write(GetPropertyInt("Disabled"));
            else
                writer.Write(0);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reads PenJoinStyle from the Polygon sheet, defaulting to 0 when absent.
        /// </summary>
        public int PenJoinStyle { get { return XmlUtils.GetXmlPropertyAsInt(m_xmlNode, "PropertySheet[@Name='Polygon']/", "PenJoinStyle", 0); } }

        #endregion
    }
}
