/*
 * Writes a checkbox item from its "Checkbox" property sheet. OnSave emits the fixed-size flag,
 * checked state and dimensions, and OnSaveNewerProperties appends transparency, disabled,
 * read-only and 3D style slots in that order.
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
	public class Checkbox : ObjectsBase
	{
		public Checkbox(XmlNode xmlNode) : base(xmlNode)
		{
			Version = 4;
			m_strXmlPropSheetName = "Checkbox";
		}
		
		public override void OnSave(CompilerStreamWriter writer)
		{
			writer.Write(FixedSize);
			writer.Write(Checked);
			WriteNumericValue(GetPropertyString("Width"), writer);
			WriteNumericValue(GetPropertyString("Height"), writer);
		}
		
		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			// Transparent defaults to 0 when absent.
			writer.Write(GetPropertyInt("Transparent", 0));
			
			if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
			{
				writer.Write(GetPropertyInt("Disabled"));
			}
			else
			{
				writer.Write(0);
			}
			
			// Read-only is enabled per object rather than by a named feature; when it is off, a 0
			// keeps the slot present.
			if (PlatformMgr.IsReadOnlyEnabled(this))
			{
				writer.Write(GetPropertyInt("ReadOnly"));
			}
			else
			{
				writer.Write(0);
			}
			writer.Write(Style3D);
		}
		
		protected Int32 FixedSize
		{
			get
			{
				// The "Fixed-Size" boolean becomes 1 or 0.
				return (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Checkbox']/", "Fixed-Size")) ? 1 : 0);
			}
		}
		
		protected Int32 Checked
		{
			get
			{
				return (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Checkbox']/", "checked")) ? 1 : 0);
			}
		}

		protected Int32 Style3D
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "3DStyle"));
			}
		}
	}
}
