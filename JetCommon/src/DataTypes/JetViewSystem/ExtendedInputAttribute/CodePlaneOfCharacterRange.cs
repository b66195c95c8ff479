/*
 * Holds a numbered code plane with its list of character ranges and converts lists of code planes
 * to and from XML. The root element's name comes from a resource constant. Each CodePlane child
 * carries a No attribute and CharRange children with hexadecimal First and Last attributes. ToXml
 * writes the same shape, formatting the range limits as four-digit hex values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Common.DataTypes.JetViewSystem.ExtendedInputAttribute
{
	public class CodePlaneOfCharacterRange
	{
		#region Attributes


		private const string XmlCodePlanes = "CodePlanes";
		private const string XmlCodePlane = "CodePlane";
		private const string XmlNo = "No";

		private const string XmlCharRange = "CharRange";
		private const string XmlFirst = "First";
		private const string XmlLast = "Last";

		public static readonly int MaxEntries = 17;

		#endregion

		#region Constructor

		public CodePlaneOfCharacterRange()
		{
			CharacterRanges = new List<CharacterRange>();
		}

		#endregion

		#region Properties

		public int Number
		{
			get;
			set;
		}

		public List<CharacterRange> CharacterRanges
		{
			get;
			set;
		}

		#endregion

		#region Methods

		public static List<CodePlaneOfCharacterRange> ParseXml(string xml)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver stops external resources such as DTDs from being fetched while
			// loading.
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(xml);
			}
			catch (Exception)
			{
				throw;
			}
			// FirstChild must be the root element; input that begins with an XML declaration
			// passes that node on instead, and it then fails the name check.
			XmlNode node = doc.FirstChild;
			return ParseXml(node);
		}

		public static List<CodePlaneOfCharacterRange> ParseXml(XmlNode codePlanes)
		{
			if (codePlanes.Name != Solnolia.Common.DataTypes.Resources.ResXML.PROPERTY)
			{
				throw new ArgumentException(String.Format("Node '{0}' as root expected", Solnolia.Common.DataTypes.Resources.ResXML.PROPERTY));
			}

			List<CodePlaneOfCharacterRange> listOfCodePlanes = new List<CodePlaneOfCharacterRange>();

			// Only direct CodePlane children are read, and the Name attribute that ToXml writes is
			// not checked.
			XmlNodeList nodes = codePlanes.SelectNodes(XmlCodePlane);
			foreach (XmlNode codePlane in nodes)
			{
				CodePlaneOfCharacterRange cpocr = new CodePlaneOfCharacterRange();
				listOfCodePlanes.Add(cpocr);

				// No is read as an unsigned short and then truncated to a byte, so 300 becomes 44.
				cpocr.Number = (byte)JVConvert.ToUShort(codePlane.GetXmlNodeAttribute(XmlNo));

				XmlNodeList charRanges = codePlane.SelectNodes(XmlCharRange);
				foreach (XmlNode charRange in charRanges)
				{
					CharacterRange cr = new CharacterRange();
					cpocr.CharacterRanges.Add(cr);
					// The parsed value is truncated to 16 bits, so 0x1F600 would become 0xF600.
					cr.FirstCharacter = (ushort)JVConvert.HexStr2DWord(charRange.GetXmlNodeAttribute(XmlFirst));
					cr.LastCharacter = (ushort)JVConvert.HexStr2DWord(charRange.GetXmlNodeAttribute(XmlLast));
				}
			}
			return listOfCodePlanes;
		}

		public static string ToXmlString(List<CodePlaneOfCharacterRange> codePlanes)
		{
			// A fresh document is needed because ToXml appends its node as the document root, and
			// a document accepts only one root element.
			return ToXml(new XmlDocument(), codePlanes).OuterXml;
		}

		public static XmlNode ToXml(XmlDocument doc, List<CodePlaneOfCharacterRange> codePlanes)
		{
			XmlNode node = doc.CreateElement(Solnolia.Common.DataTypes.Resources.ResXML.PROPERTY);
			doc.AppendChild(node);
			node.AddNodeAttribute(Solnolia.Common.DataTypes.Resources.ResXML.NAME, XmlCodePlanes);

			foreach (CodePlaneOfCharacterRange codePlane in codePlanes)
			{
				XmlNode nodeCodePlane = doc.CreateElement(XmlCodePlane);
				node.AppendChild(nodeCodePlane);

				nodeCodePlane.AddNodeAttribute(XmlNo, codePlane.Number.ToString());
				foreach (CharacterRange charRange in codePlane.CharacterRanges)
				{
					XmlNode nodeCharRange = doc.CreateElement(XmlCharRange);
					nodeCodePlane.AppendChild(nodeCharRange);
					// X4 pads to at least four uppercase hex digits, so 65 becomes 0x0041.
					nodeCharRange.AddNodeAttribute(XmlFirst, String.Format("0x{0:X4}", charRange.FirstCharacter));
					nodeCharRange.AddNodeAttribute(XmlLast, String.Format("0x{0:X4}", charRange.LastCharacter));
				}
			}
			return node;
		}
		#endregion
	}
}
