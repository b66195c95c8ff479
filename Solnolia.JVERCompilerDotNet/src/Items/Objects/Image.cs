/*
 * Serializes an image element, read from its "Image" property sheet, into the compiler stream.
 * OnSave first writes the control type. It then turns a file path into a list of image RIDs
 * through the project's ImageMgr, verifies the files and checks the image size before writing the
 * list, the resource ID and the display fields. The path and the RID list are used only while no
 * positive resource ID is set. Transparency and display size are loaded lazily and can be
 * overridden in memory through the IsTransparent setter and ChangeSize.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using System.Drawing;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Image : ObjectsBase
    {
        int m_transColor = 0;
        /// <summary>
        /// Stays null until the first read from the Width property or until ChangeSize sets it.
        /// </summary>
        protected double? m_width;
        protected double? m_height;
        /// <summary>
        /// Tri-state cache: -1 means not yet read from the XML, 0 means false and 1 means true.
        /// </summary>
        private int m_isTransparent = -1;

        public Image(XmlNode xmlNode)
            : base(xmlNode)
        {
            Version = 4;
            m_strXmlPropSheetName = "Image";
            HasPreCompiledImage = false;
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(ControlType);

            // Path is an empty string whenever ResourceID is positive; the image then comes from
            // the resource ID written below.
            var ridQueue = ProjectMgr.Instance.ImageMgr.GetRIDList(Path, this);
            ProjectMgr.Instance.ImageMgr.VerifyFiles(ridQueue, this);
            ProjectMgr.Instance.ImageMgr.CheckImageSize(this, ProjectMgr.Instance.ProjectFile);

            var collectionWriter = new CollectionWriter(writer);
            collectionWriter.WriteRIDList(ridQueue, CollectionType.Images, false);

            writer.Write(ResourceID);

            writer.Write(BitPerPixel);
            // Width and Height are written from the raw property strings, so a size set through
            // ChangeSize does not reach this record.
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            writer.Write(IsTransparent ? 1 : 0);
            writer.Write(TransColor);
            writer.Write(IsFlashing);
            writer.Write(HasPreCompiledImage ? 1 : 0);
            // The real dimensions are read with the integer Width/Height properties passed as the
            // default. For example, with no RealImageWidth and a Width of 120, the value written
            // is 120.
            writer.Write(GetPropertyInt("RealImageWidth", GetPropertyInt("Width")));
            writer.Write(GetPropertyInt("RealImageHeight", GetPropertyInt("Height")));

            writer.Write(JVConvert.toDouble(GetPropertyString("RotationAngle")));
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        { 
            // The Disabled field is written in both branches, as 0 when the platform feature is
            // off, so the record length does not depend on the platform.
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }
        }

        public bool IsImageList
        {
            get
            {
                // ControlType 1 marks an image list; any other value yields false.
                return (ControlType == 1);
            }
        }

        public bool HasPreCompiledImage { get; set; }

        public string Path
        {
            get
            {
                string sourceFileAbs = "";

                // The path is read only when there is no positive resource ID. It is then
                // normalized: for example, "Img\Logo.PNG" followed by a carriage return becomes
                // "img/logo.png".
                if (ResourceID <= 0)
                {
                    sourceFileAbs = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Path");
                    if (!string.IsNullOrEmpty(sourceFileAbs))
                        sourceFileAbs = sourceFileAbs.Replace("\r", "").Replace("\\", "/").ToLower();
                }

                return sourceFileAbs;
            }
        }

        public int ResourceID
        {
            get
            {
                var elementIdString = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ResourceID");
                // A missing ID gives -1. A non-empty ID that maps to InvalidJverId is logged as a
                // warning but still returned. The lookup runs again on every read, so Path and
                // OnSave each trigger it.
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

        public bool IsTransparent
        {
            get
            {
                // The XML is read once; after that, or after a set, the cached value is returned.
                if (m_isTransparent < 0)
                {
                    m_isTransparent = (JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode,
                        "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Transparency")) ? 1 : 0);
                }
                return (m_isTransparent == 1);
            }
            set
            {
                m_isTransparent = ( value ? 1: 0);
            }
        }

        public int TransColor
        {
            get
            {
                m_transColor = (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "TransColor")));

                return m_transColor;
            }
            set
            {
                m_transColor = value;
            }
        }

        protected int ControlType
        {
            get
            {
                return (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ControlType")));
            }
        }

        protected int BitPerPixel
        {
            get
            {
                return (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "BitPerPixel")));
            }
        }

        protected int IsFlashing
        {
            get
            {
                return JVConvert.toBool(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "IsFlashing")) ? 1 : 0;
            }
        }

        protected int Encoding
        {
            get
            {
                return (JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Encoding")));
            }
        }

        public void ChangeSize(Size size)
        {
            // Overrides both dimensions for the Width and Height getters and leaves the XML
            // property values unchanged.
            m_width = size.Width;
            m_height = size.Height;
        }

        public double Width
        {
            get
            {
                // Loaded from the property string on first access and cached from then on.
                if (m_width == null)
                {
                    m_width = JVConvert.toDouble(GetPropertyString("Width"));
                }

                return m_width ?? 0;
            }
        }

        public double Height
        {
            get
            {
                if (m_height == null)
                {
                    m_height = JVConvert.toDouble(GetPropertyString("Height"));
                }

                return m_height ?? 0;
            }
        }

        public int RealImageWidth
        {
            get
            {
                return (GetPropertyInt("RealImageWidth"));
            }
        }

        public int RealImageHeight
        {
            get
            {
                return (GetPropertyInt("RealImageHeight"));
            }
        }
    }
}
