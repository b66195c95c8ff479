/*
 * Serializes a notification control whose style references must resolve in the main
 * ObjectCompiler. It counts as valid only for objects of type NotificationControl with an RID of
 * at least 1, in a JVER Linux project, on a platform that enables it. OnSave writes the
 * dimensions, four style indices checked against the compiler's fill, line and font tables, and
 * the Disabled slot, and OnSaveNewerProperties writes nothing.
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
    class NotificationControl : ObjectsBase
    {
        /// <summary>
        /// Supplies the fill, line and font lookups that OnSave uses, so it must be set before
        /// OnSave runs.
        /// </summary>
        public ObjectCompiler MainObjectCompiler { get; set; }

        internal NotificationControl(XmlNode xmlNode, ObjectCompiler mainObjectCompiler) : base(xmlNode)
        {
            MainObjectCompiler = mainObjectCompiler;
        }

        protected override void Init(XmlNode xmlNode, ObjectsBase parent)
        {
            Version = 1;
            m_strXmlPropSheetName = "NotificationControl";

            base.Init(xmlNode, parent);
        }

        public override bool IsValid
        {
            get
            {
                // For example, an RID of 0 or a non-Linux project makes the object invalid before
                // the platform is asked.
                if(Type != ObjectType.NotificationControl || RID < 1 || !ProjectMgr.Instance.IsJVERLinux)
                    return false; // Skip

                return PlatformMgr.IsEnabled(this);
            }
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);

            var fillIndex = GetPropertyInt("FillId");
            // The index is cast to uint for the lookup, so -1 is looked up as 4294967295; on a
            // miss, error 5200 is logged with the RID and index and no value is written for this
            // slot.
            if (MainObjectCompiler.FindFillStyle((uint)fillIndex) != null)
                writer.Write(fillIndex);
            else
            {
                ErrorLogger.Log(5200, RID, fillIndex);
            }

            var lineIndex = GetPropertyInt("LineId");
            if (MainObjectCompiler.FindLineStyle((uint)lineIndex) != null)
                writer.Write(lineIndex);
            else
            {
                ErrorLogger.Log(5201, RID, lineIndex);
            }

            var fontHeaderIndex = GetPropertyInt("FontHeaderId");
            // The header and content fonts are both checked against the same font table, each with
            // its own error code.
            if (MainObjectCompiler.FindFont((uint)fontHeaderIndex) != null)
                writer.Write(fontHeaderIndex);
            else
            {
                ErrorLogger.Log(5202, RID, fontHeaderIndex);
            }

            var fontContentIndex = GetPropertyInt("FontContentId");
            if (MainObjectCompiler.FindFont((uint)fontContentIndex) != null)
                writer.Write(fontContentIndex);
            else
            {
                ErrorLogger.Log(5203, RID, fontContentIndex);
            }

            // The Disabled slot is written in OnSave here because OnSaveNewerProperties is empty
            // for this control.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            // We do not write any dynamics here because already written data cannot be changed anymore.
        }
    }
}
