/*
 * Video control: OnSave writes size, image settings, scaling and offsets, with size, scaling and
 * offsets in the platform's numeric format. OnSaveNewerProperties writes the camera name's string
 * RID, aspect ratio mode, alignment and disabled flag. On vector projects it first checks the
 * camera name and its channel and only logs warnings, so the record is always written.
 */
using System;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;
using System.Xml;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class VideoControl : ObjectsBase
    {
        public VideoControl(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 4;
            m_strXmlPropSheetName = "VideoControl";
        }

        public override void OnSave(CompilerStreamWriter writer)
        {

            // The base OnSave writes nothing, so the video fields are the first subclass data in
            // the record.
            base.OnSave(writer);

            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            writer.Write(GetPropertyInt("ChannelNo"));
            writer.Write(GetPropertyInt("Contrast"));
            writer.Write(GetPropertyInt("Brightness"));
            writer.Write(GetPropertyInt("HorzFlip"));
            writer.Write(GetPropertyInt("VertFlip"));
            WriteNumericValue(GetPropertyString("HorzScaling"), writer);
            WriteNumericValue(GetPropertyString("VertScaling"), writer);
            WriteNumericValue(GetPropertyString("HorzOffset"), writer);
            WriteNumericValue(GetPropertyString("VertOffset"), writer);
            writer.Write(GetPropertyInt("Saturation"));
            writer.Write(GetPropertyInt("ColorDepth"));

        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            String sCameraName = GetPropertyString("CameraItemName");
            // Camera checks run only on vector projects. A missing name, an unknown camera, or a
            // camera with no channel each log a separate warning.
            if (ProjectMgr.Instance.IsJVER_STX_Vector)
            {
                if (String.IsNullOrEmpty(sCameraName))
                {
                    WarningLogger.Log(1100, m_nRID);
                }
                else if (!ProjectMgr.Instance.IsValidCameraName(sCameraName))
                {
                    WarningLogger.Log(1101, m_nRID, sCameraName);
                }
                else 
                {
                    String sChnNo;
                    if (!ProjectMgr.Instance.GetCameraChannelNo(sCameraName, out sChnNo) || String.IsNullOrEmpty(sChnNo))
                    {
                        WarningLogger.Log(1102, m_nRID, sCameraName);
                    }
                    else
                    {
                        // The channel passes as a plain integer or as /dev/video/by-name/cam
                        // followed by an integer, with the prefix compared case-insensitively. For
                        // example, "/dev/video/by-name/cam2" passes via "2", while "/dev/video0"
                        // logs a warning.
                        bool checkValue = JVConvert.CanConvertToInt(sChnNo);
                        if (!checkValue && sChnNo.ToLower().StartsWith("/dev/video/by-name/cam") && sChnNo.Length > "/dev/video/by-name/cam".Length) {
                            checkValue = JVConvert.CanConvertToInt(sChnNo.Substring("/dev/video/by-name/cam".Length));
                        }
                        if (!checkValue)
                        {
                            WarningLogger.Log(1103, m_nRID, sChnNo, sCameraName);
                        }
                    }
                }
            }

            // The camera name is written as a string RID even when the checks above warned,
            // including when the name is empty.
            writer.Write(StringMgr.GetRID(sCameraName, m_nRID));
            writer.Write(GetPropertyInt("AspectRatioMode"));
            writer.Write(GetPropertyInt("Alignment"));
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
                writer.Write(GetPropertyInt("Disabled"));
            else
                writer.Write(0);

        }
    }
}
