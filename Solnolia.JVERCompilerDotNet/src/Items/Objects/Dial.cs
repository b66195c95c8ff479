/*
 * Serializes a dial control. OnSave writes its size as numeric values, then value, range, colors,
 * step sizes, tick settings and wrap-around as ints. OnSaveNewerProperties adds the disabled flag,
 * or 0.
 */
using System.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// The dial class to export.
    /// </summary>
    internal class Dial : ObjectsBase
    {
        public Dial(XmlNode xmlNode) : base(xmlNode)
        {
            Version = 2;
            m_strXmlPropSheetName = "Dial";
        }

        #region ISerialize Members

        public override void OnSave(CompilerStreamWriter writer)
        {
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            // From here on, each property is written as a plain int from GetPropertyInt rather
            // than through WriteNumericValue. They go out in a fixed order that the output layout
            // depends on.
            writer.Write(GetPropertyInt("Value"));
            writer.Write(GetPropertyInt("MinValue"));
            writer.Write(GetPropertyInt("MaxValue"));
            writer.Write(GetPropertyInt("DialColor"));
            writer.Write(GetPropertyInt("SingleStep"));
            writer.Write(GetPropertyInt("PageStep"));
            writer.Write(GetPropertyInt("TickShow"));
            writer.Write(GetPropertyInt("TickColor"));
            writer.Write(GetPropertyInt("TickInterval"));
            writer.Write(GetPropertyInt("WrapAround"));
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // A 0 is written when the check fails, so this slot is present either way.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }
        }

        #endregion
    }
}
