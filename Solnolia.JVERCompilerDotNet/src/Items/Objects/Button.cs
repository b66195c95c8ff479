/*
 * Serializes a button item from its "Button" XML property sheet into the compiler's output stream.
 * OnSave writes a fixed sequence of values, each read on demand by a property that queries the
 * node and converts the text, and OnSaveNewerProperties adds the Disabled slot. The label text is
 * registered as a string resource only when no positive resource id is set, so a button carries
 * either a resource reference or a string id, with 0 in the other slot.
 */
using System;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class Button : ObjectsBase
	{
		public Button(XmlNode xmlNode) : base(xmlNode)
		{
			Version = 4;
			m_strXmlPropSheetName = "Button";
		}
		
		/// <summary>
		/// The write order is the record layout: each value fills one slot, so reordering,
		/// inserting or dropping a write shifts everything that follows in the stream.
		/// </summary>
		public override void OnSave(CompilerStreamWriter writer)
		{
			writer.Write(TextValue);
			writer.Write(ResourceID);
			writer.Write(BackColor);
			writer.Write(ButtonType);
			writer.Write(TextHAlign);
			writer.Write(TextVAlign);
			writer.Write(ImageHAlign);
			writer.Write(ImageVAlign);
			writer.Write(Checked);
			WriteNumericValue(GetPropertyString("Width"), writer);
			WriteNumericValue(GetPropertyString("Height"), writer);
			writer.Write(ImageID);
			writer.Write(Hotkey);
		}
		
		public override void OnSaveNewerProperties(CompilerStreamWriter writer)
		{
			// The slot is written in both branches so the layout stays the same; without the
			// platform feature it always holds 0.
			if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
			{
				writer.Write(GetPropertyInt("Disabled"));
			}
			else
			{
				writer.Write(0);
			}
		}
		
		protected Int32 TextValue
		{
			get 
			{
				// For example, a ResourceID of 12 gives 0 here, while an empty ResourceID gives
				// -1, so the Text property is Base64-decoded and registered under this object's
				// RID.
				if(ResourceID > 0) return 0; // The presence of and empty string would trigger the less optimized code on device
				return StringMgr.GetRID(Compiler.This.DecodeBase64(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "Text")), m_nRID);
			}
		}
		
		protected Int32 ResourceID
		{
			get 
			{
				var resourceId = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "ResourceID");
				// Empty or missing ids give -1; an id that cannot be mapped logs warning 1016 with
				// the object RID, and the invalid runtime id is still returned and written.
				if (ResourceMgr.IsEmptyOrNullId(resourceId))
					return -1;
				var runtimeId = ResourceMgr.GetRuntimeId(resourceId);
				if (runtimeId == ResourceHandlingConstants.InvalidJverId)
					WarningLogger.Log(1016, m_nRID, resourceId);
				return runtimeId;
			}
		}
		
		protected Int32 ImageID
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "ImageID"));
			}
		}
		
		protected Int32 BackColor
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "BackColor"));
			}
		}
		
		protected Int32 ButtonType
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "ButtonType"));
			}
		}
		
		protected Int32 TextHAlign
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "TextHAlign"));
			}
		}
		
		protected Int32 TextVAlign
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "TextVAlign"));
			}
		}
		
		protected Int32 ImageHAlign
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "ImageHAlign"));
			}
		}
		
		protected Int32 ImageVAlign
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "ImageVAlign"));
			}
		}
		
		protected Int32 Checked
		{
			get
			{
				// The lowercase "checked" boolean text becomes 1 or 0.
				return (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "checked")) ? 1 : 0);
			}
		}
		
		protected Int32 Hotkey
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Button']/", "Hotkey"));
			}
		}
	}
}
