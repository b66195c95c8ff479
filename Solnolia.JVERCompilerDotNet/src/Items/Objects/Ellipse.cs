/*
 * Serializes an ellipse or arc object. OnSave writes the start and end angles, the ellipse type
 * and the size, then the transformed path, the original points and the transform, each helper
 * saving itself to the same writer. OnSaveNewerProperties appends only the disabled state.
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
    public class Ellipse : ObjectsBase
    {
        public Ellipse(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 3;

            m_strXmlPropSheetName = "Ellipse";
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            WriteNumericValue(GetPropertyString("StartAngle"), writer);
            WriteNumericValue(GetPropertyString("EndAngle"), writer);
            writer.Write(EllipseType);
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);

            PainterPath transformedPainterPath = new PainterPath(GetPropertyString("TransformedPath"));
            transformedPainterPath.Save(writer);

            string strOriginalEllipsePoints = GetPropertyString("OriginalEllipsePoints");

            // With no stored original points, a box from the origin to the size is built. For
            // example, Width 40 and Height 20 give "(0,0)(40,20)", with the raw XML strings
            // inserted as they are.
            if (strOriginalEllipsePoints.Length == 0)
            {
                strOriginalEllipsePoints = string.Format("(0,0)({0},{1})", GetPropertyString("Width"), GetPropertyString("Height"));
            }

            Points originalEllipsePoints = new Points(strOriginalEllipsePoints);
            originalEllipsePoints.Save(writer);

            Transform transform = new Transform(GetPropertyString("Transform"));
            transform.Save(writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // A zero Int32 is written when the feature is off, so the block's size does not depend
            // on the platform.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write((Int32)0);
            }
        }

        protected int EllipseType
        {
            get
            {
                return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Ellipse']/", "Type"));
            }
        }
    }
}
