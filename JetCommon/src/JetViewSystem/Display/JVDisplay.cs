namespace Solnolia.Common.JetViewSystem.Display
{
    #region Using Directives

    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml;

    using Solnolia.Common.Contracts.Conversion;
    using Solnolia.Common.Contracts.Enum;
    using Solnolia.Common.Contracts.FileUtils;
    using Solnolia.Common.Contracts.Xml;
    using Solnolia.Common.DataTypes.JetViewSystem;
    using Solnolia.Common.DataTypes.Resources;

    #endregion

    /// <summary>
    /// <para>
    /// Implements a JetViewSystem.Display. 
    /// Displaying JetViewSystemDisplays can be extracted like that:  
    /// <br/>
    /// </para>
    /// <code> 
    ///  Displays can be found like that: </br></br>
    /// JVProject jvProject = _JVDevice.JVProjects.FirstOrDefault<JVProject>(); </br>
    /// List&lt;JVDisplay&gt; jvDisplays = jvProject.JVDisplays(); </br> 
    /// 
    /// the active display has the flag IsActive=1. </br>
    /// The extended display of a JVProject have to have IsExtended=1; </br>
    /// 
    /// </code>
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B17AAC30-E019-4968-9EF0-1CA82362E102")]
    public class JVDisplay : IJVDisplay
    {
        #region Constructors and Destructors

        /// <summary>
        /// creates a JVISODevice with default values
        /// </summary>
        public JVDisplay()
        {
            // An instance built directly starts inactive with Left softkeys. LoadXml keeps these
            // values when the XML does not give them.
            IsActive = false;
            SoftkeyOrientation = SoftkeyOrientation.Left;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets IsActive.
        /// Hardware.jvd is containing all ISOSystems. One must be ISOSystem that is active.
        /// The Display with IsActive=1 is used for all display tasks.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets IsExtended.
        /// Hardware.jvd is containing all ISOSystems. There cannot be more the one ISOSystem, with this flag.
        /// It represents the colormap and fontmap of the connected monitor.
        /// One must be ISOSystem that is active.
        /// The Display with IsActive=1 and the flag IsExtended is used for WorkingSet rendering on extended designtime displays.
        /// </summary>
        public bool IsExtended { get; set; }

        /// <summary>
        /// The unique ServiceID_RelativePath of the describing DisplayTemplate
        /// </summary>
        public string ServiceID_RelativePath { get; private set; }

        /// <summary>
        /// Gets the Displayname of the JVISODevice like MyJVDK for a JVDK device or ActiveX-Control for a JVISODevice.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets SoftkeyOrientation like "Left", "Right, "Bottom", "Top", "VerticalLeft", "VerticalRight"
        /// </summary>
        public SoftkeyOrientation SoftkeyOrientation { get; set; }

        /// <summary>
        /// Gets or sets the DisplayWidth of the Display in Pixels.
        /// </summary>
        public int DisplayWidth { get; set; }

        /// <summary>
        /// Gets or sets the DisplayHeight of the Display in Pixels.
        /// </summary>
        public int DisplayHeight { get; set; }

        /// <summary>
        /// Gets or sets the DataMaskWidth of the Display in Pixels.
        /// </summary>
        public int DataMaskWidth { get; set; }

        /// <summary>
        /// Gets or sets the DataMaskHeight of the Display in Pixels.
        /// </summary>
        public int DataMaskHeight { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the actives display from hardware.jvd or null
        /// </summary>
        /// <param name="projectFullPath">
        /// The fullpath of *.jvp of the current Project
        /// </param>
        /// <param name="displayType">
        /// Designtime or Runtime Display</param>
        /// <returns>
        /// The <see cref="JVDisplay"/>.
        /// </returns>
        public static JVDisplay GetActiveDisplayFromHardwareFile(string projectFullPath, JVDisplayType displayType)
        {
            // The hardware file sits next to the project file and has the same name with the .jvd
            // extension.
            var filepath = JetFileUtils.ReplaceFileExtension(projectFullPath, ResFile.EXT_JVD);
            var fileInfo = new FileInfo(filepath);
            if (fileInfo.Exists)
            {
                var doc = new XmlDocument();
                doc.Load(filepath);
                if (doc.DocumentElement != null)
                {
                    
                    // The first device with IsActive='1' is taken. For the extended type, the
                    // device must be inactive and marked IsExtended='1'.
                    var xpath = "ISO-Device[@IsActive='1']";
                    if (displayType == JVDisplayType.Extended)
                    {
                        // So an active device marked extended is not found as the extended
                        // display.
                        xpath = "ISO-Device[@IsActive='0' and @IsExtended='1']";
                    }

                    var isoDevice = doc.DocumentElement.SelectSingleNode(xpath);
                    if (isoDevice != null)
                    {
                        var jvDisplay = new JVDisplay();
                        jvDisplay.LoadXml(isoDevice);
                        return jvDisplay;
                    }

                    // When no device matches, the message says "Active display not found" even if
                    // the extended display was asked for.
                    throw new System.Exception("Active display not found");
                    
                }
                // A missing file and an empty document both raise FileLoadException with no
                // message.
                throw new FileLoadException();
            }

            throw new FileLoadException();
        }

        /// <summary>
        /// The is orientation vertical.
        /// </summary>
        /// <param name="orientation">
        /// The orientation.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsOrientationVertical(SoftkeyOrientation orientation)
        {
            // Only the Vertical values listed here count as vertical. Every other value, including
            // unknown ones, returns false.
            switch (orientation)
            {
                case SoftkeyOrientation.VerticalLeftSingle:
                case SoftkeyOrientation.VerticalRightSingle:
                case SoftkeyOrientation.VerticalLeftDouble:
                case SoftkeyOrientation.VerticalRightDouble:
                case SoftkeyOrientation.VerticalLeftMaxiDouble:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The is orientation vertical.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsOrientationVertical()
        {
            return this.IsOrientationVertical(this.SoftkeyOrientation);
        }

        /// <summary>
        /// Determines the softkey count by the given orientation.
        /// Left/Right = 1
        /// VerticalLeftSingle/VerticalRightSingle = 1
        /// all others = 2
        /// </summary>
        /// <param name="orientation">
        /// needed to determines the single/double softkey count of the pool maks
        /// </param>
        /// <returns>
        /// Returns the count of the soft key lines of the given Orientation
        /// </returns>
        public ushort GetSoftkeyLineCount(SoftkeyOrientation orientation)
        {
            // Left, Right and the single vertical values give one softkey line. Every other value
            // gives two. For example, VerticalLeftDouble gives 2.
            switch (orientation)
            {
                case SoftkeyOrientation.Left:
                case SoftkeyOrientation.Right:
                    return 1;
                case SoftkeyOrientation.VerticalLeftSingle:
                case SoftkeyOrientation.VerticalRightSingle:
                    return 1;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Determines the softkey count by the given orientation.
        /// Left/Right = 1
        /// VerticalLeftSingle/VerticalRightSingle = 1
        /// all others = 2
        /// </summary>
        /// <returns>
        /// Returns the count of the soft key lines of the given Orientation
        /// </returns>
        public ushort GetSoftkeyLineCount()
        {
            return this.GetSoftkeyLineCount(this.SoftkeyOrientation);
        }

        /// <summary>
        /// Fetches the description of the ISO-Device
        /// </summary>
        /// <returns>
        /// returns the description of the ISO-Device
        /// </returns>
        public JVDisplayTemplate GetDisplayTemplate()
        {
            JVDisplayTemplate template;
            // The template is looked up by the service id read from the hardware file. A display
            // built without LoadXml has a null id here.
            if (JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(ServiceID_RelativePath, out template))
            {
                return template;
            }
            // A failed lookup throws instead of returning null, so callers need a display whose
            // template is installed.
            throw new System.Exception($"No template found with ServiceID '{ServiceID_RelativePath}' found");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Trys to load the xml to the JVISODevice.
        /// </summary>
        /// <param name="nodeToDisplay">
        /// xmlDocument of a *.jvd document. IsActive==1 or IsExtended==1 for a active devicenode
        /// </param>
        private void LoadXml(XmlNode nodeToDisplay)
        {
            // When the attributes are missing, the current values are kept as defaults.
            this.IsActive = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(nodeToDisplay, ResXML.ISACTIVE), IsActive);
            this.IsExtended = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(nodeToDisplay, ResXML.ISEXTENDED), IsExtended);
            this.ServiceID_RelativePath = XmlUtils.GetXmlNodeAttribute(nodeToDisplay, ResXML.SERVICEID);
            this.Name = XmlUtils.GetXmlNodeAttribute(nodeToDisplay, ResXML.NAME);

            // Size and orientation come only from the SoftKeyMaskProperties sheet inside
            // DefaultProperties. When it is missing, the sizes stay 0.
            var defaultPropsNode = nodeToDisplay.SelectSingleNode("Propertysheet[@Name='DefaultProperties']");
            var softKeyMaskPropsNode = defaultPropsNode?.SelectSingleNode("Propertysheet[@Name='SoftKeyMaskProperties']");
            if (softKeyMaskPropsNode != null)
            {
                string propValue = XmlUtils.GetPropertyValue(softKeyMaskPropsNode, "Orientation");
                // The orientation is stored in XML as a number and cast straight to the enum. A
                // missing value keeps the current orientation.
                this.SoftkeyOrientation = (SoftkeyOrientation)JVConvert.toInt(propValue, (int)this.SoftkeyOrientation);
                propValue = XmlUtils.GetPropertyValue(softKeyMaskPropsNode, ResXML.MASKWIDTH);
                // MaskWidth and MaskHeight fill DisplayWidth and DisplayHeight. PageWidth and
                // PageHeight fill the data mask size.
                this.DisplayWidth = JVConvert.toInt(propValue);
                propValue = XmlUtils.GetPropertyValue(softKeyMaskPropsNode, ResXML.MASKHEIGHT);
                this.DisplayHeight = JVConvert.toInt(propValue);
                propValue = XmlUtils.GetPropertyValue(softKeyMaskPropsNode, ResXML.PAGEWIDTH);
                this.DataMaskWidth = JVConvert.toInt(propValue);
                propValue = XmlUtils.GetPropertyValue(softKeyMaskPropsNode, ResXML.PAGEHEIGHT);
                this.DataMaskHeight = JVConvert.toInt(propValue);
            }
        }


        #endregion
    }
}
