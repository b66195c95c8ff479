/*
 * Serializes an arc shape. OnSave writes start angle, end angle, arc width, width and height as
 * numeric values. OnSaveNewerProperties writes the disabled flag, or 0 when the
 * DisableOrEnableComponents check fails.
 */
using System.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Arc : ObjectsBase
    {
        public Arc(XmlNode xmlNode) : base(xmlNode)
        {
            Version = 2;
            m_strXmlPropSheetName = "Arc";
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            // The write order fixes the field layout, so swapping two of these lines changes the
            // output.
            WriteNumericValue(GetPropertyString("StartAngle"), writer);
            WriteNumericValue(GetPropertyString("EndAngle"), writer);
            WriteNumericValue(GetPropertyString("ArcWidth"), writer);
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
    }
}
