/*
 * Keeps a static registry of platform templates built from the XML files in the platforms folder,
 * loaded lazily on first use. Lookups go through VerifyPlatforms, either directly or via
 * GetPlatformTemplate, and it runs LoadPlatforms while either collection is still null;
 * ReloadPlatforms rebuilds the collections on demand. LoadPlatforms first reads the default
 * platform ID from Default.ini, then fills a dictionary keyed by PlatformType and a sorted list
 * from every file whose root is JetView-Configuration. Most other members forward to the matching
 * template and return null, false, 0 or an empty string when that platform was not loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.Common.JetViewSystem.Platforms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class JVPlatformMgr
    {
        public static int AlarmServiceEventID = 27;

        #region private data

        private static Dictionary<PlatformType, JVPlatformTemplate> _dicPlatformTemplates;
        private static List<JVPlatformTemplate> _listPlatformTemplates;
        /// <summary>
        /// ReloadPlatforms does not clear this field, so after a reload it keeps the earlier object
        /// unless a newly loaded template matches the default ID or it is still null.
        /// </summary>
        private static JVPlatformTemplate _defaultTemplate;
        #endregion

        #region Load JetView specific PlatformTemplates

        /// <summary>
        /// LoadPlatforms assigns both collections before scanning the folder, so if the scan
        /// throws, later calls see empty, non-null collections and do not retry the load.
        /// </summary>
        protected static void VerifyPlatforms()
        {
            if ((_dicPlatformTemplates == null) || (_listPlatformTemplates == null))
                LoadPlatforms();
        }

        /// <summary>
        /// used from WorkbenchManager at Update of new Plattform
        /// </summary>
        public static void ReloadPlatforms()
        {
            // Both collections are replaced by the following LoadPlatforms call, while the default
            // template is left as it was.
            _dicPlatformTemplates = null;
            _listPlatformTemplates = null;
            LoadPlatforms();
        }

        public static JVPlatformTemplate GetPlatformTemplate(PlatformType platformType)
        {
            VerifyPlatforms();
            JVPlatformTemplate temp;
            // A null result is the signal most forwarding methods below use to return their
            // fallback value.
            if (!_dicPlatformTemplates.TryGetValue(platformType, out temp))
                return null;

            return temp;
        }

        /// <summary>
        /// Example: with PlatformsPath "Plat" and a template named "VT4", the result is
        /// "Plat\Tooltips-VT4\". A separator is added only when the path does not already end in
        /// one, and an unknown platform yields "".
        /// </summary>
        public static string GetCommandTooltipPath(PlatformType platformType)
        {
            VerifyPlatforms();
            JVPlatformTemplate temp = GetPlatformTemplate(platformType);
            if (temp == null)
                return "";

            string sPath = JVSpecialFolder.PlatformsPath;
            if (!sPath.EndsWith("\\") && !sPath.EndsWith("/"))
                sPath += "\\";
            sPath = sPath + "Tooltips-" + temp.Name + "\\";

            return sPath;
        }

        public static JVPlatformTemplate FindPlatformTemplateByName(string sName)
        {
            VerifyPlatforms();

            // Linear, case-sensitive search in sorted order, so the first template in sort order
            // with that name is returned.
            foreach (JVPlatformTemplate temp in _listPlatformTemplates)
            {
                if (temp.Name == sName)
                    return temp;
            }
            return null;
        }

        /// <summary>
        /// Returns the shared list itself, so a caller that modifies it changes the registry for
        /// every other caller.
        /// </summary>
        public static List<JVPlatformTemplate> Templates
        {
            get
            {
                VerifyPlatforms();
                return _listPlatformTemplates;
            }
        }

        protected static void LoadPlatforms()
        {
            // read the default platform from the Default.ini.
            PlatformType defaultPlatformType = 0; // key not found
            // Any failure here, such as a missing or malformed Default.ini, is swallowed and
            // leaves defaultPlatformType at 0. In that case a template whose PlatformID converts
            // to 0 would still become the default at the match below.
            try
            {
                // Read the default from the ini
                string sIni = Path.Combine(JVSpecialFolder.PlatformsPath, "Default.ini");
                var xNode = new XmlDocument();
                xNode.Load(sIni);

                if (xNode.DocumentElement != null)
                {
                    // Chooses the Default-Platform entry whose Type attribute matches the running
                    // product.
                    XmlNode defNode =
                        xNode.DocumentElement.SelectSingleNode(
                            JVEnvironment.IsISODesigner ?
                            "Default-Platform[@Type='ISODesigner']" :
                            "Default-Platform[@Type='JetViewSoft']");

                    if (defNode != null)
                    {
                        var xElement = defNode as XmlElement;
                        if (xElement != null)
                        {
                            String sSettingID = xElement.GetAttribute("PlatformID");
                            defaultPlatformType = (PlatformType) JVConvert.toInt(sSettingID, -1);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // now scan through the xml files in the base folder and load them
            _dicPlatformTemplates = new Dictionary<PlatformType, JVPlatformTemplate>();
            _listPlatformTemplates = new List<JVPlatformTemplate>();

            string sPath = JVSpecialFolder.PlatformsPath;
            var di = new DirectoryInfo(sPath);
            // Only the top level of the platforms folder is scanned; a missing folder makes
            // GetFiles throw out of LoadPlatforms.
            FileInfo[] files = di.GetFiles("*.xml");

            foreach (var fileInfo in files)
            {
                var doc = new XmlDocument();
                try
                {
                    doc.Load(fileInfo.FullName);
                }
                catch (XmlException)
                {
                    // Only malformed XML is skipped; other exceptions from Load, such as I/O
                    // errors, leave this method.
                    continue;
                }

                // Files whose root element has a different name are ignored.
                XmlNode rootNode = doc.SelectSingleNode("JetView-Configuration");
                if (rootNode != null && rootNode is XmlElement)
                {
                    String sSettingID = (rootNode as XmlElement).GetAttribute("PlatformID");
                    var platformType = (PlatformType)JVConvert.toInt(sSettingID, -1);

                    JVPlatformTemplate platformTemplate = new JVPlatformTemplate(platformType, doc);
                    // Two files with the same PlatformID make Dictionary.Add throw
                    // ArgumentException, which leaves both collections partly filled.
                    _dicPlatformTemplates.Add(platformType, platformTemplate);
                    _listPlatformTemplates.Add(platformTemplate);

                    // Because duplicate IDs throw above, at most one template can match here.
                    if (platformType == defaultPlatformType)
                        _defaultTemplate = platformTemplate;
                }
            }

            // The order comes from JVPlatformComparer, and it decides which template becomes the
            // fallback default below.
            _listPlatformTemplates.Sort(new JVPlatformComparer());
            // The first template in sorted order is used only if nothing matched the ini value; an
            // empty folder leaves the default null.
            if (_defaultTemplate == null)
            {
                if (_listPlatformTemplates.Count > 0)
                    _defaultTemplate = _listPlatformTemplates[0];
            }
        }

        #endregion

        #region Supported Platforms

        public static bool SupportPlatform(PlatformType platform)
        {
            VerifyPlatforms();
            // True only if a template file with that PlatformID was loaded.
            return _dicPlatformTemplates.ContainsKey(platform);
        }

        /// <summary>
        /// Returns the list of platforms which are compatible to the specified platform. 
        /// That means that projects of these platforms may be read / opened by the specified platform.
        /// <code>
        /// e.g.: CompatiblePlatforms(ISOPlatform.UT20) returns {ISOPlatform.UT20_GT}
        ///       CompatiblePlatforms(ISOPlatform.VT2)  returns {} - no other platforms are compatible with the VT2
        /// </code>
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public static List<PlatformType> CompatiblePlatforms(PlatformType platform)
        {
            VerifyPlatforms();
            var listPlatforms = new List<PlatformType>();
            // These fixed pairs are returned as they stand, without checking that the partner
            // template was loaded and without adding any other ISO platform.
            switch (platform)
            {
                case PlatformType.ISOPlatform_VT20:
                    listPlatforms.Add(PlatformType.ISOPlatform_VT20FS);
                    return listPlatforms;
                case PlatformType.ISOPlatform_VT20FS:
                    listPlatforms.Add(PlatformType.ISOPlatform_VT20);
                    return listPlatforms;
                case PlatformType.ISOPlatform_VT22:
                    listPlatforms.Add(PlatformType.ISOPlatform_VT22FS);
                    return listPlatforms;
                case PlatformType.ISOPlatform_VT22FS:
                    listPlatforms.Add(PlatformType.ISOPlatform_VT22);
                    return listPlatforms;
                case PlatformType.ISOPlatform_VT32:
                    listPlatforms.Add(PlatformType.ISOPlatform_VT32_Edition3);
                    return listPlatforms;
                case PlatformType.ISOPlatform_VT32_Edition3:
                    listPlatforms.Add(PlatformType.ISOPlatform_VT32);
                    return listPlatforms;
            }

            // For the remaining ISO platforms, the result is every other loaded key that is also
            // ISO, in dictionary enumeration order.
            if (PlatformIdentification.IsISOPlatform(platform, false))
            {
                // all iso platforms are compatible with each other
                foreach (var availablePlatform in _dicPlatformTemplates.Keys)
                {
                    if (availablePlatform != platform)
                        if (PlatformIdentification.IsISOPlatform(availablePlatform, false))
                            listPlatforms.Add(availablePlatform);
                }
            }

            return listPlatforms;
        }

        public static bool ArePlatformsCompatible(PlatformType platform1, PlatformType platform2)
        {
            // Equal values count as compatible even if no template for them is loaded.
            if (platform1 == platform2)
                return true;

            // The check only looks at platform1's list, so the result can depend on argument
            // order. For example, VT20 returns only VT20FS, but an unpaired ISO platform lists
            // every other loaded ISO key, including VT20 if it is loaded.
            List<PlatformType> listCompatible = CompatiblePlatforms(platform1);
            return (listCompatible.Contains(platform2));
        }

        #endregion

        #region Other supported stuff

        /// <summary>
        /// e.g.: IsEnabled(PlatformType.JetEasy32, JVPlatformTemplate.FEATURE_STRINGVAR);
        ///       returns true if JetEasy supports StringVariables - otherwise false 
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="sFeature"></param>
        /// <returns></returns>
        public static bool IsEnabled(PlatformType platform, string sFeature)
        {
            // False for an unloaded platform, whatever the feature name.
            JVPlatformTemplate temp = GetPlatformTemplate(platform);
            if (temp == null)
                return false;

            return temp.IsEnabled(sFeature);
        }


        /// <summary>
        /// Returns whether the tagDB supports memory items for this platform
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public static bool TagDBSupportsMemoryItems(PlatformType platform)
        {
            JVPlatformTemplate temp = GetPlatformTemplate(platform);
            if (temp == null)
                return false;

            return temp.TagDBSupportsMemoryItems();
        }

        #endregion

        #region DefaultTemplate

        /// <summary>
        /// returns the default platform template defined in the Default.ini file in Platforms-Folder
        /// </summary>
        public static JVPlatformTemplate DefaultTemplate
        {
            get
            {
                // Calls VerifyPlatforms so the platforms are loaded before the default is read.
                VerifyPlatforms();
                // Can be null when no templates were loaded.
                return _defaultTemplate;
            }
        }

        #endregion 

        #region JVCOM JVIDs support

        public static string GetEventParameter(PlatformType platform, int nID)
        {
            var template = GetPlatformTemplate(platform);
            if (template != null)
            {
                // Forwards to the template; an unloaded platform yields an empty string instead.
                return template.GetEventParameter(nID);
            }

            return string.Empty;
        }

        public static string GetObjectTemplateTypeName(ObjectType type)
        {
            // Pure mapping that does not need loaded templates; several display names differ from
            // the enum names, for example InputList_1 maps to "Combobox" and ObjectLabelReference
            // maps to "Group".
            switch (type)
            {
                case ObjectType.ISOObjectType_WorkingSet:
                    return "WorkingSet";
                case ObjectType.JV_MasterDataMask:
                    return "DataMask";
                case ObjectType.JV_MasterSoftKeyMask:
                    return "SoftKeyMask";
                case ObjectType.JV_MasterAlarmMask:
                    return "AlarmMask";
                case ObjectType.ISOObjectType_Line:
                    return "Line";
                case ObjectType.ISOObjectType_OutputRectangle:
                    return "Rectangle";
                case ObjectType.ISOObjectType_OutputEllipse:
                    return "Ellipse";
                case ObjectType.ISOObjectType_OutputPolygon:
                    return "Polygon";
                case ObjectType.ISOObjectType_OutputClosedCurve:
                    return "ClosedCurve";
                case ObjectType.ISOObjectType_OutputClosedCurveEx:
                    return "PolyCurve";
                case ObjectType.ISOObjectType_OutputString:
                    return "Text";
                case ObjectType.ISOObjectType_PictureGraphic:
                    return "Image";
                case ObjectType.ISOObjectType_InputButton:
                    return "Button";
                case ObjectType.ISOObjectType_InputString:
                    return "Edit";
                case ObjectType.ISOObjectType_InputBoolean:
                    return "Checkbox";
                case ObjectType.ISOObjectType_InputList:
                    return "Listbox";
                case ObjectType.ISOObjectType_InputList_1:
                    return "Combobox";
                case ObjectType.ISOObjectType_InputBoolean_1:
                    return "OptionButton";
                case ObjectType.ISOObjectType_ObjectLabelReference:
                    return "Group";
                case ObjectType.ISOObjectType_XyGraph:
                    return "XYGraph";
                case ObjectType.ISOObjectType_OutputContainer:
                    return "Frame";
                case ObjectType.ISOObjectType_Container:
                    return "Grid";
                case ObjectType.ISOObjectType_OutputMeter:
                    return "Meter";
                case ObjectType.ISOObjectType_OutputMeterEx:
                    return "MeterEx";
                case ObjectType.ISOObjectType_InputNumber:
                    return "Slider";
                case ObjectType.ISOObjectType_SourceElement:
                    return "SVGControl";
                case ObjectType.ISOObjectType_OutputArc:
                    return "Arc";
                case ObjectType.ISOObjectType_ObjectPointer:
                    return "ObjectPointer";
                case ObjectType.ISOObjectType_AlarmMask:
                    return "AlarmControl";
                case ObjectType.ISOObjectType_WindowMask:
                    return "VideoControl";
                case ObjectType.JV_Key:
                    return "Key";
                case ObjectType.JV_Macro:
                    return "Macro";
                case ObjectType.JV_LineAttributes:
                    return "LineAttributes";
                case ObjectType.JV_FillAttributes:
                    return "FillAttributes";
                case ObjectType.JV_FontAttributes:
                    return "FontAttributes";
                case ObjectType.JV_BoolVariable:
                    return "BoolVariable";
                case ObjectType.JV_StringVariable:
                    return "StringVariable";
                case ObjectType.JV_NumberVariable:
                    return "NumberVariable";
                case ObjectType.JV_ArrayVariable:
                    return "ArrayVariable";
                case ObjectType.JV_StructVariable:
                    return "StructVariable";
                default:
                    // Object types not listed above all map to "Unknown".
                    return "Unknown";
            }
        }

        public static uint GetObjectStartID(PlatformType platform, ObjectType type)
        {
            var template = GetPlatformTemplate(platform);
            if (template != null)
            {
                return template.GetObjectStartID(type);
            }

            // Returns 0 when no template exists for the platform.
            return (uint)0;
        }

        public static int GetEventIDFromName(PlatformType platform, string sEventName)
        {
            var template = GetPlatformTemplate(platform);
            if (template != null)
            {
                    return template.GetEventIDFromName(sEventName);
            }

            // Returns 0 when no template exists for the platform.
            return 0;
        }

        #endregion
    }
}
