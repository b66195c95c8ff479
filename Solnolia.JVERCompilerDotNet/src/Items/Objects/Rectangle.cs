/*
 * Rectangle object: OnSave writes an edge-suppression bitmask, then width, height and corner
 * radius in the platform's numeric format, then the outline points and a transform.
 * OnSaveNewerProperties adds only the disabled flag, which is written as 0 unless the platform
 * enables component disabling.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Rectangle : ObjectsBase
    {
        public Rectangle(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 4;
            m_strXmlPropSheetName = "Rectangle";
        }

        #region ISerializable Members

        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(LineSupression);
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            WriteNumericValue(GetPropertyString("RoundEdgeRadius"), writer);

            // Without stored OriginalPoints, the outline is built from width and height. For
            // example, Width 100 and Height 50 give (0,0)(100,0)(100,50)(0,50).
            string strPoints = GetPropertyString("OriginalPoints");
            if (strPoints.Length == 0)
            {
                strPoints = string.Format("(0,0)({0},0)({0},{1})(0,{1})", GetPropertyString("Width"), GetPropertyString("Height"));
            }
            Points points = new Points(strPoints);
            points.Save(writer);

            Transform transform = new Transform(GetPropertyString("Transform"));
            transform.Save(writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
                writer.Write(GetPropertyInt("Disabled"));
            else
                writer.Write(0);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Turns the first four characters of LineSupression into bits. A non-'0' at index 0 adds
        /// 8, index 1 adds 4, index 2 adds 2 and index 3 adds 1. For example, "1010" gives 10, and
        /// a shorter string such as "11" gives 12 because missing positions count as unset.
        /// </summary>
        protected int LineSupression
        {
            get
            {
                int ret = 0;
                string lineSupression = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Rectangle']/", "LineSupression");
                for (int i = 4; i > 0; i--)
                {
                    if (lineSupression.Length >= i)
                    {
                        if (lineSupression[i - 1] != '0')
                        {
                            ret += (int)Math.Pow(2.0, 4 - i);
                        }
                    }
                }
                return ret;
            }
        }
        #endregion
    }
}
