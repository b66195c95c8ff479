/*
 * Compiles an SVG control element from its "SVGControl" sheet. When no resource ID is set, OnSave
 * turns the Source path into SVG file RIDs via SVGMgr. It then writes the size, two
 * colour-override flags with their object IDs, and the control type. OnSaveNewerProperties adds
 * the corner radius, an outline point list, a transform and the Disabled value. A missing colour
 * object ID becomes uint.MaxValue, which triggers a warning when the matching override is active.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class SVGControl : ObjectsBase
    {
        public SVGControl(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 6;
            m_strXmlPropSheetName = "SVGControl";
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            // Path is empty whenever ResourceID is positive.
            var ridQueue = ProjectMgr.Instance.SVGMgr.GetRIDList(Path);
            ProjectMgr.Instance.SVGMgr.VerifyFiles(ridQueue, this);

            var collectionWriter = new CollectionWriter(writer);
            collectionWriter.WriteRIDList(ridQueue, CollectionType.SVGFiles, false);

            writer.Write(ResourceID);
            
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);

            writer.Write(OverrideColorActive ? 1 : 0);
            writer.Write(FSColorObjectID);
            writer.Write(OverrideBackColorActive ? 1 : 0);
            writer.Write(FSBackColorObjectID);

            // These checks run after the IDs are written, so an active override without a colour
            // object still leaves uint.MaxValue in the record, with only a warning.
            if (OverrideColorActive && FSColorObjectID == uint.MaxValue)
            {
                WarningLogger.Log(1080, RID);
            }
            if (OverrideBackColorActive && FSBackColorObjectID == uint.MaxValue)
            {
                WarningLogger.Log(1081, RID);
            }

            writer.Write(ControlType);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            WriteNumericValue(GetPropertyString("RoundEdgeRadius"), writer);

            // Without OriginalPoints, a rectangle is built from the size strings. For example, a
            // Width of 100 and a Height of 50 give "(0,0)(100,0)(100,50)(0,50)".
            var points = GetPropertyString("OriginalPoints");
            if (points.Length == 0)
            {
                points = string.Format("(0,0)({0},0)({0},{1})(0,{1})", GetPropertyString("Width"), GetPropertyString("Height"));
            }
            var pointsObject = new Points(points);
            pointsObject.Save(writer);

            // Points and Transform write themselves, each built from the property string handed to
            // it.
            var transform = new Transform(GetPropertyString("Transform"));
            transform.Save(writer);

            // Disabled is written in both branches, as 0 when the platform feature is off.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }
        }
        
        protected int ControlType
        {
            get
            {
                return (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ControlType")));
            }
        }

        public string Path
        {
            get
            {
                string sourceFileAbs = "";

                // Reads the Source property and normalises it: carriage returns are removed,
                // backslashes become forward slashes and the text is lower-cased.
                if (ResourceID <= 0)
                {
                    sourceFileAbs = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Source");
                    if (!string.IsNullOrEmpty(sourceFileAbs))
                        sourceFileAbs = sourceFileAbs.Replace("\r", "").Replace("\\", "/").ToLower();
                }

                return sourceFileAbs;
            }
        }

        protected int ResourceID
        {
            get
            {
                var elementIdString = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ResourceID");
                // A missing ID gives -1; an unresolved ID logs a warning and is still returned.
                if (ResourceMgr.IsEmptyOrNullId(elementIdString))
                {
                    return -1;
                }

                var runtimeId = ResourceMgr.GetRuntimeId(elementIdString);
                if (runtimeId == ResourceHandlingConstants.InvalidJverId)
                {
                    WarningLogger.Log(1016, m_nRID, elementIdString);
                }

                return runtimeId;
            }
        }

        public bool OverrideColorActive
        {
            get
            {
                return JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "OverrideColorActive"));
            }
        }

        public uint FSColorObjectID
        {
            get
            {
                // uint.MaxValue is passed to toDWord as the fallback value.
                return JVConvert.toDWord(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "FSColorObjectID"), uint.MaxValue);
            }
        }

        public bool OverrideBackColorActive
        {
            get
            {
                return JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "OverrideBackColorActive"));
            }
        }

        public uint FSBackColorObjectID
        {
            get
            {
                return JVConvert.toDWord(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "FSBackColorObjectID"), uint.MaxValue);
            }
        }
    }
}
