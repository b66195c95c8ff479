/*
 * Holds one camera's settings as a workspace item: name, channel/address, type, video format,
 * signal shifts, crop rectangle, rotation, flips and picture values. Each editable setter ignores
 * out-of-range values and repeat assignments. On a real change it flags the owning project as
 * modified through Model.Instance and then raises a property-changed event with the property's
 * name. The horizontal and vertical resolutions have no stored value and are worked out from
 * VideoFormat, so the crop limits follow whatever format is set at that moment. DoSave writes the
 * values as strings into an XML node, and Load reads them back through the same setters, setting
 * VideoFormat before the crop values.
 */
using System;
using System.ComponentModel;
using System.Xml;

using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace;

using Solnolia.JVWorkspaceModel.Properties;

namespace Solnolia.JVWorkspaceModel.Hardware
{
    /// <summary>
    /// ItemType for a camera configuration.
    /// </summary>
    public sealed class JVCameraItem : JVWorkspaceItemBase
    {
        #region Constructors
        /// <summary>
        /// Defaults match NTSC: the crop covers the whole 720x480 frame and the picture values sit
        /// at 127, mid-range for a byte.
        /// </summary>
        public JVCameraItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement parentXmlNode)
            : base(parent, sFilePath, parentXmlNode, WorkspaceItemType.Camera)
        {
            // Set while the name-change lock is on, so the default name does not mark the project
            // modified.
            Name = "<unknown device name>";
            // CameraType uses its private setter, which has no change check and no notifications,
            // so this default leaves the project unmodified.
            CameraType = "Analog";

            // These fields are assigned directly rather than through the setters. As a result,
            // constructing a camera raises no modified flag or property-changed event, and the
            // range checks in the setters do not run.
            m_channelAndAddress = String.Empty;
            m_videoFormat = VideoFormat.NTSC;
            // Both shifts start at 0, which is inside the -10..10 window their setters enforce.
            m_shiftSignalHorizontal = 0;
            m_shiftSignalVertical = 0;
            m_cropXPosition = 0;
            m_cropYPosition = 0;
            m_cropWidth = 720;
            m_cropHeight = 480;
            // Rotation starts at 0. Its setter has no limit, so 0 is only a starting value, not a
            // bound.
            m_rotation = 0;
            m_flipHorizontal = false;
            m_flipVertical = false;
            m_brightness = 127;
            m_contrast = 127;
            m_saturation = 127;
        }
        #endregion
        #region public properties
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("General")]
        [DisplayName("Name")]
        [PropertyOrder(2)]
        [Description("Name of camera configuration")]
        public override String Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // A null name is ignored instead of clearing the name.
                if (value == null)
                {
                    return;
                }
                // Comparing with the current name skips repeat assignments, so setting the same
                // name raises no event and never flags the project.
                if (Name == value)
                {
                    return;
                }
                base.Name = value;
                // The lock starts set, so name changes made before UnlockNotifyOnNameChange (as in
                // Load) do not flag the project as modified; the property change event still
                // fires.
                if (!_lockNotifyOnNameChange)
                    Model.Instance.OnProjectModifiedChanged(Project, true);

                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// The ShouldSerialize methods all return false; these values are written to XML by DoSave,
        /// not by designer serialization.
        /// </summary>
        public bool ShouldSerializeName()
        {
            return false;
        }

        /// <summary>
        /// Starts true. While it is set, the Name setter skips the project-modified flag. Only
        /// UnlockNotifyOnNameChange clears it.
        /// </summary>
        private bool _lockNotifyOnNameChange = true;
        /// <summary>
        /// One-way: nothing sets the lock again.
        /// </summary>
        public void UnlockNotifyOnNameChange()
        {
            _lockNotifyOnNameChange = false;
        }

        private string m_channelAndAddress;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Channel/Address")]
        [PropertyOrder(102)]
        [Description("Unique assignment of camera by address")]
        public string ChannelAndAddress
        {
            get
            {
                return m_channelAndAddress;
            }
            set
            {
                // The equality shortcut only applies once a value is set; assigning to an empty or
                // null address always raises the modified and changed notifications.
                if (!string.IsNullOrEmpty(m_channelAndAddress)) 
                {
                    if (m_channelAndAddress == value)
                    {
                        return;
                    }
                }
                // The value is stored without any check of its content, so null or any text is
                // accepted.
                m_channelAndAddress = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("ChannelAndAddress");
            }
        }
        public bool ShouldSerializeChannelAndAddress()
        {
            return false;
        }

        /// <summary>
        /// Camera type.
        /// </summary>
        private string m_cameraType;
        /// <summary>
        /// ReadOnly(true) shows the type as non-editable in a property browser, which matches the
        /// private setter below.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("Camera")]
        [DisplayName("Type")]
        [PropertyOrder(200)]
        [Description("Type of camera")]
        public string CameraType
        {
            // Private setter: the type is only changed here or by Load.
            private set
            {
                // No change check and no notifications here, so a different type loaded from XML
                // does not flag the project.
                m_cameraType = value;
            }
            get
            {
                return m_cameraType;
            }
        }
#region video format
        /// <summary>
        /// Starts as NTSC. Its value drives ResolutionHorizontal and ResolutionVertical and
        /// therefore the crop limits.
        /// </summary>
        private VideoFormat m_videoFormat;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Videoformat")]
        [PropertyOrder(201)]
        [Description("Defines the video format supported by camera")]
        public VideoFormat VideoFormat
        {
            set
            {
                if (m_videoFormat == value)
                {
                    return;
                }
                // Crop values are not re-checked when the format changes; a PAL crop of 576 lines
                // stays after switching to NTSC (480).
                m_videoFormat = value;
                // As in every editable setter in this class, the field is updated before the
                // notifications, so handlers that read the property see the new value.
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("VideoFormat");
            }
            get
            {
                return m_videoFormat;
            }
        }
        public bool ShouldSerializeVideoFormat()
        {
            return false;
        }
#endregion

        /// <summary>
        /// Worked out on every read from VideoFormat. With no setter and ReadOnly(true), it can
        /// only change by changing VideoFormat.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("Camera")]
        [DisplayName("Resolution Horizontal")]
        [PropertyOrder(205)]
        [Description("Horizontal resolution of camera")]
        public int ResolutionHorizontal
        {
            get
            {
                // Width is 720 for every format, including unknown ones.
                switch (VideoFormat)
                {
                    case VideoFormat.PAL: return 720;       //Standard PAL
                        
                    case VideoFormat.NTSC: return 720;      //standard NTSC

                    default:
                        return 720;
                }
            }
        }
        public bool ShouldSerializeResolutionHorizontal()
        {
            return false;
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [Category("Camera")]
        [DisplayName("Resolution Vertical")]
        [PropertyOrder(206)]
        [Description("Vertical resolution of camera")]
        public int ResolutionVertical
        {
            get
            {
                // PAL gives 576 lines, NTSC and any other value give 480.
                switch (VideoFormat)
                {
                    case VideoFormat.PAL: return 576;       //Standard PAL

                    case VideoFormat.NTSC: return 480;      //standard NTSC

                    default:
                        // Load casts any parsed integer to VideoFormat, so a number that is
                        // neither PAL nor NTSC ends up here and gets the NTSC height of 480.
                        return 480;
                }
            }
        }
        public bool ShouldSerializeResolutionVertical()
        {
            return false;
        }



        #region signal shifts
        /// <summary>
        /// Kept within -10..10 by the setter below. A value outside that window leaves the current
        /// one in place.
        /// </summary>
        private int m_shiftSignalHorizontal;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Shift Signal Horizontal")]
        [PropertyOrder(210)]
        [Description("Shift video signal horizontal to solve video errors at left and right")]
        public int ShiftSignalHorizontal
        {
            set
            {
                // Values outside -10..10 are dropped silently, with no notification and no
                // exception.
                if (value < -10 || value > 10) return;
                if (m_shiftSignalHorizontal == value)
                {
                    return;
                }
                m_shiftSignalHorizontal = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("ShiftSignalHorizontal");
            }
            get
            {
                return m_shiftSignalHorizontal;
            }
        }
        public bool ShouldSerializeShiftSignalHorizontal()
        {
            return false;
        }

        private int m_shiftSignalVertical;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Shift Signal Vertical")]
        [PropertyOrder(211)]
        [Description("Shift video signal vertical to solve video errors at top and bottom")]
        public int ShiftSignalVertical
        {
            set
            {
                // Same -10..10 window as ShiftSignalHorizontal. For example, 11 is ignored and the
                // old value stays.
                if (value < -10 || value > 10) return;
                if (m_shiftSignalVertical == value)
                {
                    return;
                }
                m_shiftSignalVertical = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("ShiftSignalVertical");
            }
            get
            {
                return m_shiftSignalVertical;
            }
        }
        public bool ShouldSerializeShiftSignalVertical()
        {
            return false;
        }
#endregion
        #region crop properties
        /// <summary>
        /// The position checks use &gt; rather than &gt;=, so X may equal the full width. For
        /// example, X 720 passes under both PAL and NTSC, because the width is 720 for every
        /// format.
        /// </summary>
        private int m_cropXPosition;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Crop X Position")]
        [PropertyOrder(220)]
        [Description("Start crop x position")]
        public int CropXPosition
        {
            set
            {
                // The limit depends on the current VideoFormat, so VideoFormat must be set before
                // the crop values. Position and size are checked on their own; X 700 with width
                // 720 passes.
                if (value < 0 || value > ResolutionHorizontal)
                {
                    return;
                }
                if (m_cropXPosition == value)
                {
                    return;
                }
                m_cropXPosition = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("CropXPosition");
            }
            get
            {
                return m_cropXPosition;
            }
        }
        public bool ShouldSerializeCropXPosition()
        {
            return false;
        }

        private int m_cropYPosition;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Crop Y Position")]
        [PropertyOrder(221)]
        [Description("Start crop y position")]
        public int CropYPosition
        {
            set
            {
                // The limit is 576 under PAL and 480 otherwise. For example, Y 500 is accepted
                // only while the format is PAL.
                if (value < 0 || value > ResolutionVertical)
                {
                    return;
                }
                if (m_cropYPosition == value)
                {
                    return;
                }
                m_cropYPosition = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("CropYPosition");
            }
            get
            {
                return m_cropYPosition;
            }
        }
        public bool ShouldSerializeCropYPosition()
        {
            return false;
        }

        /// <summary>
        /// Starts at 720, the full width for every format, so the width limit never changes with
        /// the format.
        /// </summary>
        private int m_cropWidth;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Crop Width")]
        [PropertyOrder(222)]
        [Description("Start crop width")]
        public int CropWidth
        {
            set
            {
                // The width is at least 1 pixel. A value out of range keeps the old width; a
                // loaded 0 leaves the default 720.
                if (value < 1 || value > ResolutionHorizontal)
                {
                    return;
                }
                if (m_cropWidth == value)
                {
                    return;
                }
                m_cropWidth = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("CropWidth");
            }
            get
            {
                return m_cropWidth;
            }
        }
        public bool ShouldSerializeCropWidth()
        {
            return false;
        }

        /// <summary>
        /// Starts at 480. Switching to PAL does not raise it to 576; it changes only through this
        /// setter.
        /// </summary>
        private int m_cropHeight;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Crop Height")]
        [PropertyOrder(223)]
        [Description("Start crop height")]
        public int CropHeight
        {
            set
            {
                // Height is limited by ResolutionVertical, so a height of 576 is only accepted
                // while the format is PAL.
                if (value < 1 || value > ResolutionVertical)
                {
                    return;
                }
                if (m_cropHeight == value)
                {
                    return;
                }
                m_cropHeight = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("CropHeight");
            }
            get
            {
                return m_cropHeight;
            }
        }
        public bool ShouldSerializeCropHeight()
        {
            return false;
        }
        #endregion

        /// <summary>
        /// ReadOnly(true) keeps it non-editable in a property browser, but the public setter still
        /// takes changes from code and from Load.
        /// </summary>
        private int m_rotation;
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("Camera")]
        [DisplayName("Rotation")]
        [PropertyOrder(230)]
        [Description("Rotation angle of video")]
        public int Rotation
        {
            // No range check; any angle is stored.
            set
            {
                if (m_rotation == value)
                {
                    return;
                }
                m_rotation = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("Rotation");
            }
            get
            {
                return m_rotation;
            }
        }
        public bool ShouldSerializeRotation()
        {
            return false;
        }

        /// <summary>
        /// The two flips are separate bools that are only stored here. Both start as false and are
        /// saved as "1" or "0".
        /// </summary>
        private bool m_flipHorizontal;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Flip Horizontal")]
        [PropertyOrder(240)]
        [Description("Mirrors the signal horizontal")]
        public bool FlipHorizontal
        {
            set
            {
                if (m_flipHorizontal == value)
                {
                    return;
                }
                m_flipHorizontal = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("FlipHorizontal");
            }
            get
            {
                return m_flipHorizontal;
            }
        }
        public bool ShouldSerializeFlipHorizontal()
        {
            return false;
        }

        private bool m_flipVertical;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Flip Vertical")]
        [PropertyOrder(241)]
        [Description("Mirrors the signal vertical")]
        public bool FlipVertical
        {
            set
            {
                if (m_flipVertical == value)
                {
                    return;
                }
                m_flipVertical = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("FlipVertical");
            }
            get
            {
                return m_flipVertical;
            }
        }
        public bool ShouldSerializeFlipVertical()
        {
            return false;
        }

        #region camera signal 
        /// <summary>
        /// The byte type already limits brightness, contrast and saturation to 0..255, so their
        /// setters need only the repeat-value check.
        /// </summary>
        private byte m_brightness;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Brightness")]
        [PropertyOrder(250)]
        [Description("Brightness")]
        public byte Brightness
        {
            set
            {
                if (m_brightness == value)
                {
                    return;
                }
                m_brightness = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("Brightness");
            }
            get
            {
                return m_brightness;
            }
        }
        public bool ShouldSerializeBrightness()
        {
            return false;
        }

        private byte m_contrast;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Contrast")]
        [PropertyOrder(251)]
        [Description("Contrast")]
        public byte Contrast
        {
            set
            {
                if (m_contrast == value)
                {
                    return;
                }
                m_contrast = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("Contrast");
            }
            get
            {
                return m_contrast;
            }
        }
        public bool ShouldSerializeContrast()
        {
            return false;
        }

        private byte m_saturation;
        [Browsable(true)]
        [ReadOnly(false)]
        [Category("Camera")]
        [DisplayName("Saturation")]
        [PropertyOrder(252)]
        [Description("Saturation")]
        public byte Saturation
        {
            set
            {
                if (m_saturation == value)
                {
                    return;
                }
                m_saturation = value;
                Model.Instance.OnProjectModifiedChanged(Project, true);
                RaisePropertyChanged("Saturation");
            }
            get
            {
                return m_saturation;
            }
        }
        public bool ShouldSerializeSaturation()
        {
            return false;
        }
        #endregion
        #endregion

        /// <summary>
        /// Writes every value as text under nodeCamera, including the two worked-out resolutions.
        /// The shown JVCameraListItem.DoSave calls this once per camera, each time with a freshly
        /// created CAMERA element.
        /// </summary>
        internal void DoSave(XmlNode nodeCamera)
        {
            // Saved resolutions come from the format and are not read back by Load.
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.NAME, Name, false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.CHANNELANDADDRESS, ChannelAndAddress, false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.TYPE, CameraType, false);
            // The format is stored as its integer value, the same form that Load casts back into
            // VideoFormat.
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.VIDEOFORMAT, ((int)VideoFormat).ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.RESOLUTIONHORIZONTAL, ResolutionHorizontal.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.RESOLUTIONVERTICAL, ResolutionVertical.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.SHIFTSIGNALHORIZONTAL, ShiftSignalHorizontal.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.SHIFTSIGNALVERTICAL, ShiftSignalVertical.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.CROPXPOSITION, CropXPosition.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.CROPYPOSITION, CropYPosition.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.CROPWIDTH, CropWidth.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.CROPHEIGHT, CropHeight.ToString(), false);
            // Rotation is written exactly as stored, because its setter places no limit on it.
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.ROTATION, Rotation.ToString(), false);
            // Flips are written as "1"/"0".
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.FLIPHORIZONTAL, FlipHorizontal?"1":"0", false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.FLIPVERTICAL, FlipVertical ? "1" : "0", false);
            // Byte values are written as decimal text between 0 and 255.
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.BRIGHTNESS, Brightness.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.CONTRAST, Contrast.ToString(), false);
            XmlUtils.SetPropertyValue(nodeCamera, ResXML.SATURATION, Saturation.ToString(), false);
        }
        /// <summary>
        /// Every value goes through its property setter, so range limits apply and out-of-range
        /// values keep the constructor defaults.
        /// </summary>
        internal void Load(XmlNode nodeCamera)
        {
            // Runs while the name-change lock is still on, so loading the name does not flag the
            // project as modified. The other setters below do flag it when their value changes.
            Name = XmlUtils.GetPropertyValue(nodeCamera, ResXML.NAME);
            // The address starts empty, so this assignment always runs the modified flag and
            // change event, even when the loaded value is also empty.
            ChannelAndAddress = XmlUtils.GetPropertyValue(nodeCamera, ResXML.CHANNELANDADDRESS);
            // The private setter stores whatever GetPropertyValue returns, replacing the "Analog"
            // default without a check or notification.
            CameraType = XmlUtils.GetPropertyValue(nodeCamera, ResXML.TYPE);
            // VideoFormat is loaded before the crop values because the crop checks use the
            // resolution of the current format.
            VideoFormat = (VideoFormat)JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.VIDEOFORMAT), 0);
            // The second argument, 0, matches the constructor default. When the parsed result is
            // 0, the setter's repeat-value check returns early and nothing is raised.
            ShiftSignalHorizontal = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.SHIFTSIGNALHORIZONTAL), 0);
            ShiftSignalVertical = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.SHIFTSIGNALVERTICAL), 0);
            // A saved X of 800 exceeds 720 and is dropped, leaving the X of 0 from the
            // constructor. The same happens with Y against the loaded format's height.
            CropXPosition = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.CROPXPOSITION), 0);
            CropYPosition = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.CROPYPOSITION), 0);
            // A missing width or height becomes 0, which fails the minimum of 1, so the default
            // 720x480 stays.
            CropWidth = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.CROPWIDTH), 0);
            CropHeight = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.CROPHEIGHT), 0);
            // Rotation has no limit, so any parsed integer is stored. A nonzero value flags the
            // project.
            Rotation = JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.ROTATION), 0);
            // Flips use false as the second argument, matching the constructor. Only a loaded true
            // value changes the flip and flags the project.
            FlipHorizontal = JVConvert.toBool(XmlUtils.GetPropertyValue(nodeCamera, ResXML.FLIPHORIZONTAL),false);
            FlipVertical = JVConvert.toBool(XmlUtils.GetPropertyValue(nodeCamera, ResXML.FLIPVERTICAL),false);
            // Values above 255 wrap when cast to byte; for example 300 becomes 44.
            Brightness = (byte)JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.BRIGHTNESS), 127);
            Contrast = (byte)JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.CONTRAST), 127);
            // The second argument, 127, matches the constructor default, so a parsed 127 leaves
            // the value unchanged and raises no event.
            Saturation = (byte)JVConvert.toInt(XmlUtils.GetPropertyValue(nodeCamera, ResXML.SATURATION), 127);
        }
    }
}
