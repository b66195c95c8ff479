/*
 * Serializes a slider item from the property sheet named by m_strXmlPropSheetName, which the
 * constructor sets to "Slider". OnSave writes width and height, seventeen integer values read
 * through properties, and the corner radius, and OnSaveNewerProperties appends the Disabled and
 * ReadOnly slots. Each property rebuilds the sheet path and re-reads the XML on every access, so
 * nothing is cached between writes.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class Slider : ObjectsBase
	{
		public Slider(XmlNode xmlNode) : base(xmlNode)
		{
		    Version = 2;
		    m_strXmlPropSheetName = "Slider";
		}
		
		public override void OnSave(CompilerStreamWriter writer)
		{
			// Width and Height are read straight from the XML under a path such as
			// "PropertySheet[@Name='Slider']/" and written through WriteNumericValue rather than
			// as plain integers.
			WriteNumericValue(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "Width"), writer);
			WriteNumericValue(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "Height"), writer);
			// From here on, each slot is an Int32 from JVConvert.toInt, and the order is the
			// record layout, so the values must stay in this sequence.
			writer.Write(SliderValue);
			writer.Write(MinValue);
			writer.Write(MaxValue);
			writer.Write(Orientation);
			// Flags such as ShowTicks and ShowLabels go through toInt, not toBool, so the stored
			// number is written as it is rather than reduced to 1 or 0.
			writer.Write(ShowTicks);
			writer.Write(TickInterval);
			writer.Write(TickColor);
			writer.Write(ShowLabels);
			writer.Write(LabelInterval);
			writer.Write(SingleStep);
			writer.Write(PageStep);
			writer.Write(HandleWidth);
			writer.Write(HandleHeight);
			writer.Write(HandleBackColor);
			writer.Write(GrooveHeight);
			writer.Write(GrooveBackColorLeft);
			writer.Write(GrooveBackColorRight);
			// The corner radius is read with GetPropertyString and written through
			// WriteNumericValue, like the dimensions.
			WriteNumericValue(GetPropertyString("RoundEdgeRadius"), writer);
		}
		
		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			// Both newer slots are always written, with 0 when the platform lacks the feature, so
			// the record length does not depend on the platform.
			if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
			{
				writer.Write(GetPropertyInt("Disabled"));
			}
			else
			{
				writer.Write(0);
			}
			
			// ReadOnly is checked for this particular object, not by a named feature.
			if (PlatformMgr.IsReadOnlyEnabled(this))
			{
				writer.Write(GetPropertyInt("ReadOnly"));
			}
			else
			{
				writer.Write(0);
			}
		}

		protected Int32 SliderValue
		{
			get
			{
				// The XML property is named "Value", although the property here is SliderValue.
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "Value"));
			}
		}

		protected Int32 MinValue
		{
			get
			{
				// MinValue and MaxValue are written as read, without comparing them to each other
				// or to Value.
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "MinValue"));
			}
		}
		
		protected Int32 MaxValue
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "MaxValue"));
			}
		}

		protected Int32 Orientation
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "Orientation"));
			}
		}

		protected Int32 HandleBackColor
		{
			get
			{
				// Colors are written as the integer from toInt, not converted through a Color as
				// the SoftKey background is.
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "HandleBackColor"));
			}
		}

		protected Int32 HandleBorderColor
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "HandleBorderColor"));
			}
		}
		
		protected Int32 HandleHeight
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "HandleHeight"));
			}
		}

		protected Int32 HandleWidth
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "HandleWidth"));
			}
		}

		protected Int32 GrooveBackColorLeft
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "GrooveBackColorLeft"));
			}
		}
		
		protected Int32 GrooveBackColorRight
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "GrooveBackColorRight"));
			}
		}

		protected Int32 GrooveBorderColor
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "GrooveBorderColor"));
			}
		}

		protected Int32 GrooveHeight
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "GrooveHeight"));
			}
		}

		protected Int32 PageStep
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "PageStep"));
			}
		}

		protected Int32 SingleStep
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "SingleStep"));
			}
		}

		protected Int32 LabelInterval
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "LabelInterval"));
			}
		}

		protected Int32 ShowLabels
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "ShowLabels"));
			}
		}

		protected Int32 TickPosition
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "TickPosition"));
			}
		}

		protected Int32 TickColor
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "TickColor"));
			}
		}

		protected Int32 TickInterval
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "TickInterval"));
			}
		}

		protected Int32 ShowTicks
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "ShowTicks"));
			}
		}
	}
}
