/*
 * Writes a QR code item from its "QRCode" sheet: the content as a registered string id or as a
 * resource id, then width and height, and the Disabled slot in the newer properties.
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
	public class QrCodeControl : ObjectsBase
	{
	    public QrCodeControl(XmlNode xmlNode) : base(xmlNode)
	    {
		    this.Version = 2;
		    this.m_strXmlPropSheetName = "QRCode";	        
	    }
	    
	    public override void OnSave(CompilerStreamWriter writer)
	    {
	        writer.Write(StringID());
	        writer.Write(GetResourceID());
	        WriteNumericValue(GetPropertyString("Width"), writer);
	        WriteNumericValue(GetPropertyString("Height"), writer);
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
	    
        private Int32 StringID()
		{
		    // When GetResourceID is negative, the Value text is registered under this object's RID
		    // and its string id is returned; otherwise 0 is written in this slot.
		    return this.GetResourceID() < 0 ? StringMgr.GetRID(GetPropertyString("Value"), this.m_nRID) : 0;
		}
	}

}
