/*
 * Compiles a line style from the "LineStyle" property sheet. OnSave writes color, style, width, a
 * 0/1 transparency flag and a 16-bit dash pattern, and OnSaveNewerProperties adds the cap style.
 */
using System;
using System.Xml;

using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class LineStyle : ObjectsBase
	{
		public LineStyle(XmlNode xmlNode) : base(xmlNode)
		{
			Version = 2;
			m_strXmlPropSheetName = "LineStyle";
		}

		public override void OnSave(CompilerStreamWriter writer)
		{
			writer.Write(Color);
			writer.Write(Style);
			WriteNumericValue(GetPropertyString("Width"), writer);
			writer.Write(Transparent);
			writer.Write(LineArtBits);
		}

		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			writer.Write(PenCapStyle);
		}

		protected int Color
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='LineStyle']/", "Color"));
			}
		}

		protected int Style
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='LineStyle']/", "Style"));
			}
		}

		protected int Transparent
		{
			get
			{
				// Any non-zero value is stored as 1.
				int nTransparent = JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='LineStyle']/", "Transparent"));

				if (nTransparent != 0)
				{
					nTransparent = 1;
				}

				return nTransparent;
			}
		}

		/// <summary>
		/// Turns up to 16 characters into a bit mask, first character highest: the character at
		/// index i sets bit 15-i when it is not '0'. "1000000000000001" gives 32768+1 = 32769, and
		/// "11" gives 49152. Characters past the sixteenth are ignored, and any character other
		/// than '0' counts as set.
		/// </summary>
		protected int LineArtBits
		{
			get
			{
				int nVal = 0;

				string strValue = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='LineStyle']/", "LineArtBits");

				for (int x = 16; x > 0; x--)
				{
					if (strValue.Length >= x)
					{
						if (strValue[x - 1] != '0')
						{
							nVal += (int)Math.Pow(2, 16 - x);
						}
					}
				}

				return nVal;
			}
		}

		private int PenCapStyle
		{
			get
			{
				// Read from the "CapStyle" property.
				return GetPropertyInt("CapStyle");
			}
		}
	}
}
