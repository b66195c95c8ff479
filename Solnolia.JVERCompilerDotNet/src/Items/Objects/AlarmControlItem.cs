/*
 * Serializes an alarm control object. IsValid accepts it only when its type is otEditControl, its
 * RID is positive and PlatformMgr.IsEnabled passes for it. OnSave writes width and height as
 * numeric values, and OnSaveNewerProperties adds one int for the disabled state.
 */
using System.Xml;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    ///////////////////////////////////////////////////////////////////////////// 
    // AlarmControlItem
    ///////////////////////////////////////////////////////////////////////////// 

    internal class AlarmControlItem : ObjectsBase
    {
        internal AlarmControlItem(XmlNode xmlNode) : base(xmlNode)
        {
            Version = 2;

            m_strXmlPropSheetName = "AlarmControl";
        }

        internal XmlNode XmlNode => m_xmlNode;

        public override bool IsValid
        {
            get
            {
                // A RID of 0 or below rejects the item before PlatformMgr is asked at all.
                if (Type != ObjectType.otEditControl || RID < 1)
                {
                    return false;
                }

                return PlatformMgr.IsEnabled(this, "");
            }
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // The slot is written whether or not the DisableOrEnableComponents check passes, with
            // 0 when it fails, so the record size stays the same.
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
