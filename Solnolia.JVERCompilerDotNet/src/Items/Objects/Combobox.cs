/*
 * Extends the Listbox serialization. OnSave writes everything the Listbox writes and then one
 * ControlType integer, and OnSaveNewerProperties replaces the Listbox version with only a Disabled
 * slot.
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
	public class Combobox : Listbox
	{
	    public Combobox(XmlNode xmlNode) : base(xmlNode)
	    {
	        Version = 2;
	        // Set after the Listbox constructor has run, so ControlType is read from the
	        // "Combobox" sheet.
	        m_strXmlPropSheetName = "Combobox";
	    }
	    
		public override void OnSave(CompilerStreamWriter writer)
		{
			base.OnSave(writer);
			writer.Write(ControlType);
		}
		
		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
			{
				writer.Write(GetPropertyInt("Disabled"));
			}
			else
			{
				writer.Write(0);
			}
		}
		
		protected Int32 ControlType
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, string.Concat("PropertySheet[@Name='", m_strXmlPropSheetName, "']/"), "ControlType"));
			}
		}
	}	

}
