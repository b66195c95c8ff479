/*
 * Compiles a line object. OnSave writes the line's point list, read from the "Line" property
 * sheet, through Points. OnSaveNewerProperties writes the pen join style, the rotation angle as a
 * double, and the Disabled flag, or 0 when the platform does not enable that feature.
 */
using System.Xml;

using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVERCompilerDotNet.Singletons;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class Line : ObjectsBase
	{
		public Line(XmlNode xmlNode)
			: base(xmlNode)
		{
			Version = 4;
			m_strXmlPropSheetName = "Line";
		}

		public override void OnSave(CompilerStreamWriter writer)
		{
			Points w = new Points(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Line']/", "Points"));

			w.Save(writer);
		}

		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			writer.Write(PenJoinStyle);
			writer.Write(JVConvert.toDouble(GetPropertyString("RotationAngle")));

			if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
			{
				writer.Write(GetPropertyInt("Disabled"));
			}
			else
			{
				writer.Write(0);
			}
		}

		public int PenJoinStyle
		{
			get
			{
				// Defaults to 0 when the property is missing.
				return XmlUtils.GetXmlPropertyAsInt(m_xmlNode, "PropertySheet[@Name='Line']/", "PenJoinStyle", 0);
			}
		}
	}
}
