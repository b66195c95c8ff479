/*
 * Keeps one shared instance that loads object and event templates per platform from the XML files
 * in the platforms folder. It maps legacy class names to class types and each type to a new class
 * name and template name, then issues object IDs. The reset form of Instance reloads everything,
 * including the given project's page IDs. SetActiveObjectTemplatesForPlatform must run before
 * template-based IDs can be issued; it copies that platform's start IDs into a working map that
 * counts up per ID. Recorded IDs push collisions onto a counter from 200000, and known page names
 * return their stored page ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Solnolia.Common.DataTypes.Resources;

using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;

namespace Solnolia.JVERProjectConverterDotNet.Singletons
{
    class CJVObjectTemplateManager
    {
        public string ProjectPath { get; private set; }
        public PlatformType Platform { get; set; }

        private static CJVObjectTemplateManager _instance;
        /// <summary>
        /// Working copy for the active platform whose values are incremented as IDs are issued;
        /// null means no platform is active and only page-name lookups give IDs.
        /// </summary>
        private Dictionary<string, int> _mapObjectTemplates; // string = template name; int = jvsID
        private Dictionary<PlatformType, Dictionary<string, int>> _mapPaltform2ObjectTemplates; // stringkey = template name; int = jvsID
        private Dictionary<PlatformType, Dictionary<string, CJVEvent>> _mapPlatform2EventTemplates; // stringkey = template name; CJVEvent stringkey = event name
        private Dictionary<string, JVClassType> _mapOldClassName2ClassType;
        private Dictionary<JVClassType, SJVClassInfo> _mapClassType2ClassInfo;
        /// <summary>
        /// Used as a set: key and value are the same issued ID, and it is emptied on every reset.
        /// </summary>
        private Dictionary<int, int> _mapUsedJvsiDs; // int used jvsIds
        private Dictionary<string, uint> _mapPageName2PageId; // key is the lower cased pagename
        /// <summary>
        /// Fallback source for IDs whose template counter hits an already issued value; set to
        /// 200000 by Initialize and advanced by one per collision.
        /// </summary>
        private int _nNextAvailableJvsid;

        /// <summary>
        /// Initialize runs here on first creation with an empty ProjectPath, so LoadPageIDs loads
        /// nothing here; Instance loads the page IDs once it has set the path.
        /// </summary>
        protected CJVObjectTemplateManager()
        {
            ProjectPath = string.Empty;
            Initialize();
        }

        #region public_methods
        /// <summary>
        /// With no instance yet, this takes the first-creation path like Instance(); otherwise it
        /// reloads all templates and clears page IDs because the path is empty.
        /// </summary>
        public static CJVObjectTemplateManager InstanceReseted()
        {
            return Instance(true, string.Empty);
        }

        public static CJVObjectTemplateManager InstanceReseted(string strProjectPath)
        {
            return Instance(true, strProjectPath);
        }

        /// <summary>
        /// Never resets, so the first call through this overload leaves ProjectPath empty and no
        /// page IDs are loaded.
        /// </summary>
        public static CJVObjectTemplateManager Instance()
        {
            return Instance(false, string.Empty);
        }
        #endregion

        #region private_methods

        /// <summary>
        /// The first call constructs, then sets ProjectPath from strProjectPath and loads its page
        /// IDs. Later reset calls reinitialize with the path.
        /// </summary>
        private static CJVObjectTemplateManager Instance(bool bReset, string strProjectPath)
        {
            if (_instance == null)
            {
                _instance = new CJVObjectTemplateManager();
                _instance.ProjectPath = strProjectPath;
                _instance.LoadPageIDs();
            }
            else if (bReset)
            {
                // ProjectPath has to be set before Initialize, because Initialize ends by calling
                // LoadPageIDs with it.
                _instance.ProjectPath = strProjectPath;
                _instance.Initialize();
            }

            return _instance;
        }

        private void Initialize()
        {
            // Dropping the active map means callers must call SetActiveObjectTemplatesForPlatform
            // again after a reset. The Platform property itself keeps its old value.
            _mapObjectTemplates = null;

            // _Platform2ObjectTemplates
            if (_mapPaltform2ObjectTemplates != null)
            {
                _mapPaltform2ObjectTemplates.Clear();
            }
            else
            {
                _mapPaltform2ObjectTemplates = new Dictionary<PlatformType, Dictionary<string, int>>();
            }

            // _mapPlatform2EventTemplates
            if (_mapPlatform2EventTemplates != null)
            {
                _mapPlatform2EventTemplates.Clear();
            }
            else
            {
                _mapPlatform2EventTemplates = new Dictionary<PlatformType, Dictionary<string, CJVEvent>>();
            }

            // map used jvsid
            if (_mapUsedJvsiDs != null)
            {
                _mapUsedJvsiDs.Clear();
            }
            else
            {
                _mapUsedJvsiDs = new Dictionary<int, int>();
            }

            // map old class name
            if (_mapOldClassName2ClassType != null)
            {
                _mapOldClassName2ClassType.Clear();
            }
            else
            {
                _mapOldClassName2ClassType = new Dictionary<string, JVClassType>();
            }
            // The class maps are filled with Add, which throws on duplicate keys, so they must be
            // cleared first as done just above.
            InitializeMapOldClassName2ClassType();

            // classInfo
            if (_mapClassType2ClassInfo != null)
            {
                _mapClassType2ClassInfo.Clear();
            }
            else
            {
                _mapClassType2ClassInfo = new Dictionary<JVClassType, SJVClassInfo>();
            }
            InitializeMapClassType2PlatformInfo();

            // map load pageOptions configured pages in the project
            if (_mapPageName2PageId != null)
            {
                _mapPageName2PageId.Clear();
            }
            else
            {
                _mapPageName2PageId = new Dictionary<string, uint>();
            }

            // Two template files that declare the same platform ID make the second Add throw. That
            // file is then logged and skipped, so whichever file is read first wins.
            LoadTemplatesForEachSupportedPlatform();
            LoadPageIDs();

            // The counter is reset together with the emptied used-ID set, so a reset may hand out
            // the same IDs again.
            _nNextAvailableJvsid = 200000;
        }

        private void InitializeMapOldClassName2ClassType()
        {
            // No legacy name maps to ctEditNumber, so that type is reachable only through the
            // JVClassType overloads.
            _mapOldClassName2ClassType.Add("CDataMask", JVClassType.ctDataMask);
            _mapOldClassName2ClassType.Add("CPolyLine", JVClassType.ctLine);
            _mapOldClassName2ClassType.Add("CRectangle", JVClassType.ctRectangle);
            _mapOldClassName2ClassType.Add("CEllipse", JVClassType.ctEllipse);
            _mapOldClassName2ClassType.Add("CPolygon", JVClassType.ctPolygon);
            _mapOldClassName2ClassType.Add("CText", JVClassType.ctText);
            _mapOldClassName2ClassType.Add("CImage", JVClassType.ctImage);
            _mapOldClassName2ClassType.Add("CHtmlInput.Button", JVClassType.ctButton);
            _mapOldClassName2ClassType.Add("CHtmlInput.Edit", JVClassType.ctEdit);
            _mapOldClassName2ClassType.Add("CHtmlInput.Checkbox", JVClassType.ctCheckbox);
            _mapOldClassName2ClassType.Add("CHtmlInput.Listbox", JVClassType.ctListbox);
            _mapOldClassName2ClassType.Add("CCombobox", JVClassType.ctCombobox);
            _mapOldClassName2ClassType.Add("CGroup", JVClassType.ctGroup);
            _mapOldClassName2ClassType.Add("CFrame", JVClassType.ctFrame);
            _mapOldClassName2ClassType.Add("CXYGraph", JVClassType.ctXYGraph);
            _mapOldClassName2ClassType.Add("CERTGrid", JVClassType.ctGrid);
            _mapOldClassName2ClassType.Add("CMeter", JVClassType.ctMeter);
            _mapOldClassName2ClassType.Add("CArc", JVClassType.ctArc);
            _mapOldClassName2ClassType.Add("CMacro", JVClassType.ctMacro);
            _mapOldClassName2ClassType.Add("Font", JVClassType.ctFontAttributes);
            _mapOldClassName2ClassType.Add("LineStyle", JVClassType.ctLineAttributes);
            _mapOldClassName2ClassType.Add("FillStyle", JVClassType.ctFillAttributes);
            _mapOldClassName2ClassType.Add("CProxy", JVClassType.ctProxy);
        }

        public bool SetActiveObjectTemplatesForPlatform(PlatformType ePlatform)
        {
            // Activation uses the wider platform list, so platforms without event templates can
            // still issue IDs.
            if (IsProjectPlatformSupported2(ePlatform))
            {
                Platform = ePlatform;

                Dictionary<string, int> mapobjectTemplates;
                if (_mapPaltform2ObjectTemplates.TryGetValue(ePlatform, out mapobjectTemplates))
                {
                    // A copy is taken so the loaded start IDs stay untouched. Activating the same
                    // platform again restarts at the start IDs, and the used-ID set then diverts
                    // repeats to the fallback counter.
                    _mapObjectTemplates = new Dictionary<string, int>(mapobjectTemplates);
                    return true;
                }
            }

            // Reached for an unsupported platform or one for which no template file was loaded;
            // GetJVSNextObjectID then returns only page IDs.
            _mapObjectTemplates = null;

            return false;
        }

        private void InitializeMapClassType2PlatformInfo()
        {
            // The struct local is reused, and each Add stores a copy, so later assignments do not
            // change entries already added.
            SJVClassInfo classInfo;

            classInfo.m_strNewClassName = "CDataMask";
            classInfo.m_strTemplateName = "DataMask";
            _mapClassType2ClassInfo.Add(JVClassType.ctDataMask, classInfo);

            classInfo.m_strNewClassName = "CLine";
            classInfo.m_strTemplateName = "Line";
            _mapClassType2ClassInfo.Add(JVClassType.ctLine, classInfo);

            classInfo.m_strNewClassName = "CRectangle";
            classInfo.m_strTemplateName = "Rectangle";
            _mapClassType2ClassInfo.Add(JVClassType.ctRectangle, classInfo);

            classInfo.m_strNewClassName = "CEllipse";
            classInfo.m_strTemplateName = "Ellipse";
            _mapClassType2ClassInfo.Add(JVClassType.ctEllipse, classInfo);

            classInfo.m_strNewClassName = "CPolygon";
            classInfo.m_strTemplateName = "Polygon";
            _mapClassType2ClassInfo.Add(JVClassType.ctPolygon, classInfo);

            classInfo.m_strNewClassName = "COutputText";
            classInfo.m_strTemplateName = "Text";
            _mapClassType2ClassInfo.Add(JVClassType.ctText, classInfo);

            classInfo.m_strNewClassName = "CImage";
            classInfo.m_strTemplateName = "Image";
            _mapClassType2ClassInfo.Add(JVClassType.ctImage, classInfo);

            classInfo.m_strNewClassName = "CSimpleButton";
            classInfo.m_strTemplateName = "Button";
            _mapClassType2ClassInfo.Add(JVClassType.ctButton, classInfo);

            classInfo.m_strNewClassName = "CInputText";
            classInfo.m_strTemplateName = "Edit";
            _mapClassType2ClassInfo.Add(JVClassType.ctEdit, classInfo);

            // ctEdit and ctEditNumber share the Edit template name, so both draw IDs from one
            // counter.
            classInfo.m_strNewClassName = "CInputNumber";
            classInfo.m_strTemplateName = "Edit";
            _mapClassType2ClassInfo.Add(JVClassType.ctEditNumber, classInfo);

            classInfo.m_strNewClassName = "CCheckBox";
            classInfo.m_strTemplateName = "Checkbox";
            _mapClassType2ClassInfo.Add(JVClassType.ctCheckbox, classInfo);

            classInfo.m_strNewClassName = "CListBox";
            classInfo.m_strTemplateName = "Listbox";
            _mapClassType2ClassInfo.Add(JVClassType.ctListbox, classInfo);

            classInfo.m_strNewClassName = "CComboBox";
            classInfo.m_strTemplateName = "Combobox";
            _mapClassType2ClassInfo.Add(JVClassType.ctCombobox, classInfo);

            classInfo.m_strNewClassName = "CGroup";
            classInfo.m_strTemplateName = "Group";
            _mapClassType2ClassInfo.Add(JVClassType.ctGroup, classInfo);

            classInfo.m_strNewClassName = "CFrame";
            classInfo.m_strTemplateName = "Frame";
            _mapClassType2ClassInfo.Add(JVClassType.ctFrame, classInfo);

            classInfo.m_strNewClassName = "CXYGraph";
            classInfo.m_strTemplateName = "XYGraph";
            _mapClassType2ClassInfo.Add(JVClassType.ctXYGraph, classInfo);

            classInfo.m_strNewClassName = "CGridControl";
            classInfo.m_strTemplateName = "Grid";
            _mapClassType2ClassInfo.Add(JVClassType.ctGrid, classInfo);

            classInfo.m_strNewClassName = "CMeter";
            classInfo.m_strTemplateName = "Meter";
            _mapClassType2ClassInfo.Add(JVClassType.ctMeter, classInfo);

            classInfo.m_strNewClassName = "CArc";
            classInfo.m_strTemplateName = "Arc";
            _mapClassType2ClassInfo.Add(JVClassType.ctArc, classInfo);

            classInfo.m_strNewClassName = "CMacro";
            classInfo.m_strTemplateName = "Macro";
            _mapClassType2ClassInfo.Add(JVClassType.ctMacro, classInfo);

            classInfo.m_strNewClassName = "CFontStyle";
            classInfo.m_strTemplateName = "FontAttributes";
            _mapClassType2ClassInfo.Add(JVClassType.ctFontAttributes, classInfo);

            classInfo.m_strNewClassName = "CLineStyle";
            classInfo.m_strTemplateName = "LineAttributes";
            _mapClassType2ClassInfo.Add(JVClassType.ctLineAttributes, classInfo);

            classInfo.m_strNewClassName = "CFillStyle";
            classInfo.m_strTemplateName = "FillAttributes";
            _mapClassType2ClassInfo.Add(JVClassType.ctFillAttributes, classInfo);

            classInfo.m_strNewClassName = "CProxy";
            classInfo.m_strTemplateName = "Proxy";
            _mapClassType2ClassInfo.Add(JVClassType.ctProxy, classInfo);
        }

        private void LoadTemplatesForEachSupportedPlatform()
        {
            var rootDi = new DirectoryInfo(PlatformTemplateDirectory);
            // GetFiles with a pattern searches only the top directory, so template files in
            // subfolders are not read.
            FileInfo[] fileInfos = rootDi.GetFiles(string.Format("*{0}", ResFile.EXT_XML));
            foreach (FileInfo fileInfo in fileInfos)
            {
                LoadTemplatesFromFile(fileInfo);
            }
        }

        private void LoadPageIDs()
        {
            if (string.IsNullOrEmpty(ProjectPath))
                return;

            try
            {
                // The page list is read from a file beside the project with the same name and a
                // different extension.
                string jfiPath = Path.ChangeExtension(ProjectPath, ResFile.EXT_JFI);
                if (!File.Exists(jfiPath))
                    return;

                var doc = XDocument.Load(jfiPath);
                if (doc.Root.Element("Pages") == null)
                    return;

                // Page elements under every Pages child of the root are read, not only the first
                // one found by the check above.
                var pages = from p in doc.Root.Elements("Pages").Elements("Page") select p;

                foreach (var page in pages)
                {
                    // A missing or non-numeric ID attribute throws here; the catch logs it, and
                    // pages read before the failure stay in the map.
                    uint id = Convert.ToUInt32(page.Attribute("ID").Value);
                    string plain = Path.GetFileNameWithoutExtension(page.Value);

                    // Keys are file names without folder or extension, lowercased, and the first
                    // page wins on a repeated name: a page "sub/Start.x" with ID 12 stores "start"
                    // → 12.
                    if (!_mapPageName2PageId.ContainsKey(plain.ToLower()))
                    {
                        _mapPageName2PageId.Add(plain.ToLower(), id);
                    }
                }
            }
            catch (Exception ex)
            {
                CJVConversionLogger.Instance().Log(JVConversionItem.Utility, JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
        }

        private void LoadTemplatesFromFile(FileInfo fileInfo)
        {
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(fileInfo.FullName);
                if (xmlDoc.DocumentElement == null)
                    return;

                int nPlatformInt;
                // GetNamedItem returns null for a missing attribute, so the Value access throws
                // and the file is logged and skipped; a non-numeric value skips the file silently.
                if (!Int32.TryParse(xmlDoc.DocumentElement.Attributes.GetNamedItem(ResXML.PLATFORMID).Value, out nPlatformInt))
                    return;

                var ePlatform = (PlatformType)nPlatformInt;

                // load object templates
                var mapObjectTemplates = new Dictionary<string, int>(); // string = objectTemplateName; int = jvsID
                // Object templates use the wider platform list, while event templates are loaded
                // only for VT5 and VT6.
                if (IsProjectPlatformSupported2(ePlatform))
                {
                    LoadObjectTemplates(xmlDoc, mapObjectTemplates);
                    _mapPaltform2ObjectTemplates.Add(ePlatform, mapObjectTemplates);
                }

                if (!IsProjectPlatformSupported(ePlatform))
                    return;

                // load event templates
                var mapEventTemplates = new Dictionary<string, CJVEvent>();
                LoadEventTemplates(xmlDoc, mapEventTemplates);
                _mapPlatform2EventTemplates.Add(ePlatform, mapEventTemplates);
            }
            catch (Exception ex)
            {
                CJVConversionLogger.Instance().Log(JVConversionItem.Utility, JVMessagetype.Exception, ex.ToString());
                Trace.WriteLine(ex.ToString());
            }
        }

        private static void LoadObjectTemplates(XmlDocument xmlDoc, Dictionary<string, int> mapObjectTemplates)
        {
            XmlNode xmlObjectTemplatesNode = xmlDoc.DocumentElement.SelectSingleNode(ResXML.OBJECTTEMPLATES);
            if (xmlObjectTemplatesNode == null)
                return;

            // The XPath starts with //, so it selects matching template elements anywhere in the
            // document, not only under the node found above.
            XmlNodeList xmlObjectTemplateNodeList = xmlObjectTemplatesNode.SelectNodes(string.Format("//{0}", ResXML.TEMPLATE));
            if (xmlObjectTemplateNodeList == null)
                return;

            foreach (XmlNode xmlObjectTemplateNode in xmlObjectTemplateNodeList)
            {
                var strTypeName = xmlObjectTemplateNode.Attributes.GetNamedItem(ResXML.TYPENAME).Value;

                int nStartId;
                // Templates with a start ID that is not a number are skipped. A repeated type name
                // makes Add throw, which abandons this platform's object templates in the caller.
                if (Int32.TryParse(xmlObjectTemplateNode.Attributes.GetNamedItem(ResXML.STARTID).Value, out nStartId))
                {
                    mapObjectTemplates.Add(strTypeName, nStartId);
                }
            }
        }

        private static void LoadEventTemplates(XmlDocument xmlDoc, Dictionary<string, CJVEvent> mapEventTemplates)
        {
            XmlNode xmlEventTemplatesNode = xmlDoc.DocumentElement.SelectSingleNode(ResXML.EVENTTEMPLATES);
            if (xmlEventTemplatesNode == null)
                return;

            XmlNodeList xmlEventTemplateNodeList = xmlEventTemplatesNode.SelectNodes(string.Format("//{0}", ResXML.EVENTTEMPLATE));
            if (xmlEventTemplateNodeList == null)
                return;

            foreach (XmlNode xmlEventTemplateNode in xmlEventTemplateNodeList)
            {
                var strEventName = xmlEventTemplateNode.Attributes.GetNamedItem(ResXML.NAME).Value;
                var eventTemplate = new CJVEvent();
                eventTemplate.m_strEventID = xmlEventTemplateNode.Attributes.GetNamedItem(ResXML.ID).Value;

                // load conditional parameters
                eventTemplate.m_listConditionalParam = new List<CJVConditionalParam>();
                // This path is relative, so each event template collects only its own conditional
                // parameters, in document order.
                string strXPath = ResXML.CONDITIONALPARAMTERERS + "/" + ResXML.CONDITIONALPARAMTERER;
                foreach (XmlNode xmlConditionalParamterer in xmlEventTemplateNode.SelectNodes(strXPath))
                {
                    var param = new CJVConditionalParam
                    {
                        m_strParamName = xmlConditionalParamterer.Attributes.GetNamedItem(ResXML.NAME).Value,
                        m_strParamType = xmlConditionalParamterer.Attributes.GetNamedItem(ResXML.TYPE).Value
                    };
                    eventTemplate.m_listConditionalParam.Add(param);
                }

                // A repeated event name throws and the caller drops this platform's events, though
                // its object templates are already stored.
                mapEventTemplates.Add(strEventName, eventTemplate);
            }
        }

        public string GetJVSNextObjectID(string strOldClassName, string strPageName)
        {
            // The string overloads map the legacy name first; an unknown name becomes ctUndefined,
            // which has no class info and so yields an empty string unless the page name matched.
            return GetJVSNextObjectID(GetClassType(strOldClassName), strPageName);
        }

        public string GetJVSNextObjectID(string strOldClassName)
        {
            return GetJVSNextObjectID(GetClassType(strOldClassName));
        }

        public string GetJVSNextObjectID(JVClassType eClassType)
        {
            return GetJVSNextObjectID(eClassType, null);
        }

        /// <summary>
        /// Page IDs are looked up before anything else, need no active platform and are not
        /// recorded as used IDs.
        /// </summary>
        public string GetJVSNextObjectID(JVClassType eClassType, string strPageName)
        {
            // If strPageName is defined, try to find a page ID for this name
            uint uPageID;
            if (!string.IsNullOrEmpty(strPageName) && _mapPageName2PageId.TryGetValue(strPageName.ToLower(), out uPageID))
            {
                return uPageID.ToString();
            }

            var strNextID = string.Empty;

            if (_mapObjectTemplates == null)
                return strNextID;

            // An unknown class gives a default struct whose template name is null, so the result
            // is empty.
            SJVClassInfo classInfo = GetClassInfo(eClassType);

            int nNextID;
            if (classInfo.m_strTemplateName == null || !_mapObjectTemplates.TryGetValue(classInfo.m_strTemplateName, out nNextID))
            {
                return strNextID;
            }

            // Worked case: template Rectangle starting at 1000 issues "1000" and its counter
            // becomes 1001. If 1001 was already issued, 200000 is used instead and the fallback
            // moves to 200001, while the Rectangle counter still advances to 1002.
            while (_mapUsedJvsiDs.TryGetValue(nNextID, out _))
            {
                nNextID = _nNextAvailableJvsid++;
            }

            _mapUsedJvsiDs.Add(nNextID, nNextID);
            strNextID = nNextID.ToString();

            // The template counter always advances from its own value, even when a fallback ID was
            // returned, so its next call tries the following number.
            ++_mapObjectTemplates[classInfo.m_strTemplateName];

            return strNextID;
        }

        public static bool IsProjectPlatformSupported(PlatformType ePlatform)
        {
            // The narrower list, used only to decide which platforms get event templates.
            if (ePlatform == PlatformType.VT5 || ePlatform == PlatformType.VT6)
                return true;

            return false;
        }

        public static bool IsProjectPlatformSupported2(PlatformType ePlatform)
        {
            switch (ePlatform)
            {
                case PlatformType.VT5:
                case PlatformType.VT6:
                case PlatformType.C6:
                case PlatformType.C6_S7_709_1024:
                case PlatformType.C6_S7_709:
                case PlatformType.C6_S7_1024:
                case PlatformType.CR3020:
                case PlatformType.QUAD:
                case PlatformType.C6_MEDIUM:
                case PlatformType.C6_LARGE:
                case PlatformType.C6_LARGE_100:
                case PlatformType.VT5EX:
                case PlatformType.VT6EX:
                case PlatformType.CR3506:
                case PlatformType.DC3007I:
                case PlatformType.TABLET:
                    return true;
                default:
                    return false;
            }
        }

        public JVClassType GetClassType(string strName)
        {
            JVClassType eClassType;
            // Matching is exact and case-sensitive with the dictionary's default string comparer.
            if (!_mapOldClassName2ClassType.TryGetValue(strName, out eClassType))
            {
                eClassType = JVClassType.ctUndefined;
            }
            return eClassType;
        }

        public SJVClassInfo GetClassInfo(JVClassType eClassType)
        {
            SJVClassInfo classInfo;
            // On a miss, TryGetValue leaves the default struct, whose name fields are null, so
            // GetTemplateName and GetNewClassName return null for unknown names.
            _mapClassType2ClassInfo.TryGetValue(eClassType, out classInfo);
            return classInfo;
        }

        public string GetTemplateName(string strOldClassName)
        {
            SJVClassInfo classInfo = GetClassInfo(GetClassType(strOldClassName));
            return classInfo.m_strTemplateName;
        }

        public CJVEvent GetEvent(PlatformType ePlatform, string strEventName)
        {
            CJVEvent eventTemplate = null;
            Dictionary<string, CJVEvent> mapEventTemplates;
            if (_mapPlatform2EventTemplates.TryGetValue(ePlatform, out mapEventTemplates))
            {
                // Returns null when the platform has no events, which holds for every platform
                // except VT5 and VT6, or when the name is unknown. The stored object itself is
                // returned, so changes to it are seen by later callers.
                mapEventTemplates.TryGetValue(strEventName, out eventTemplate);
            }

            return eventTemplate;
        }

        public string GetNewClassName(string strOldClassName)
        {
            SJVClassInfo classInfo = GetClassInfo(GetClassType(strOldClassName));
            return classInfo.m_strNewClassName;
        }
        #endregion

        #region properties
        public static string PlatformTemplateDirectory

        {
            // Read on every access, so LoadTemplatesForEachSupportedPlatform uses whatever folder
            // JVSpecialFolder reports at reset time.
            get { return JVSpecialFolder.PlatformsPath; }
        }
        #endregion
    }
}
