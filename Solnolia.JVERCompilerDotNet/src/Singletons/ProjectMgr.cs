using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items;
using Solnolia.JVERCompilerDotNet.Items.Objects.Macros;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables.Linux;
using Solnolia.JVERCompilerDotNet.Singletons.ISODeviceMgr;
using static Solnolia.Jet32DotNet.Jet32;
using Solnolia.JVERCompilerDotNet.Properties;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.ResourceManagement;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.JVERCompilerDotNet.Singletons
{
    public class ProjectMgr : IProjectMgr
    {

        public List<FileItem> ListFiles { get; private set; }
        public string VisualInterfacePath { get; private set; }
        public string VisualInterfaceFileName { get; private set; }
        public bool HideSoftKeyMasksInRuntime { get; private set; }
        public bool PreCompileImages { get; private set; }
        public ISODeviceMgr.ISODeviceMgr ISODeviceMgr { get; private set; }

        internal static ProjectMgr Instance { get; private set;  }

        public ImageFileMgr ImageMgr { get; private set; }        
        public FileMgr OtherFileMgr { get; private set; }
        public FileMgr SVGMgr { get; private set; }
        public SortedDictionary<string, MacroCommand> DictCallStxCommand
        {
            get
            {
                return _dictCallSTXCommand;
            }
        }

        public SortedDictionary<string, MacroCommand> DictCallStxCommandEx
        {
            get
            {
                return _dictCallSTXCommandEx;
            }
        }

        public ILinuxCommunicationFactory LinuxComFactory { get; set; }

        public IEnumerable<VariableBase> Variables
        {
            get
            {
                return ObjectCompiler.This.Variables;
            }
        }

        public Guid GuidProject { get { return _guidProject; } }
        #region private

        private Guid _guidProject;
        
        private readonly Compiler _compiler;
        private readonly XmlDocument _xmlDoc = new XmlDocument();
        private readonly XmlElement _xmlRoot;
        private readonly string _projectFile;
        private string _projectPath = "";
        private XmlDocument _xmlHardwareDoc = null;
        private readonly int _platformID;
        private int _startPage;
        private readonly bool _projectNeedsStartpage;
        readonly FileInfo _fiProjectFile;
        private readonly List<FileItem> _listMaskFiles = new List<FileItem>();
        private readonly XmlDocument _xmlDocJVERSettings = new XmlDocument();
        private readonly BuildResultLogger _buildResultLogger;
        private readonly SortedDictionary<string, MacroCommand> 
            _dictCallSTXCommand = new SortedDictionary<string, MacroCommand>();
        private readonly SortedDictionary<string, MacroCommand> _dictCallSTXCommandEx = new SortedDictionary<string, MacroCommand>();
        private Dictionary<string, string> _validCameraNamesWithChannel;
        #endregion

    
        public ProjectMgr(Compiler compiler, string projectFile, Guid guidProject)
        {
            this.ListFiles = new List<FileItem>();
            
            // The static Instance is replaced by every construction, so the most recently created
            // manager is the one other code reaches.
            ProjectMgr.Instance = this;
            this._guidProject = guidProject;
            this._buildResultLogger = new BuildResultLogger(this);
            this._compiler = compiler;
            this._projectFile = projectFile;
            this._startPage = -1;
            this._projectNeedsStartpage = true;
            this._fiProjectFile = null;
            this.LinuxComFactory = new LinuxCommunicationFactory(this);
            if (File.Exists(projectFile))
            {
                try
                {
                    _xmlDoc.Load(projectFile);
                    _xmlRoot = _xmlDoc.DocumentElement;
                    _fiProjectFile = new FileInfo(projectFile);
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log(3101, 0, projectFile);
                    Trace.TraceError(ex.Message);
                }
            }
            // A missing or unreadable project file falls back to an empty root, so _xmlRoot is
            // never null after this point. Platform id and start-page flag then come from the
            // empty root's missing attributes.
            if (_xmlRoot == null)
            {
                _xmlDoc.LoadXml("<JetView-Project></JetView-Project>");
                _xmlRoot = _xmlDoc.DocumentElement;
            }
            if (_xmlRoot != null)
            {
                _platformID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(_xmlRoot, "PlatformID"));
                _projectNeedsStartpage = JVConvert.toBool(XmlUtils.GetXmlNodeAttribute(_xmlRoot, ResXML.NEEDSSTARTPAGE));
            }

            string projectPath = ProjectPath;
            string jVerXmlSettingsFilePath = projectPath + @"/JVER.xml";
            if (File.Exists(jVerXmlSettingsFilePath))
            {
                try
                {
                    _xmlDocJVERSettings.Load(jVerXmlSettingsFilePath);
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log(3102, 0, jVerXmlSettingsFilePath);
                    Trace.TraceError(ex.Message);
                }
            }

            HideSoftKeyMasksInRuntime = true;
            PreCompileImages = false;
            string sUserOptions = Path.ChangeExtension(ProjectFile, ResFile.EXT_JPUO);
            // Path.ChangeExtension returns null only for a null path, so this guard covers a null
            // project file and a missing user-options file.
            if (sUserOptions == null || !File.Exists(sUserOptions))
            {
                return;
            }
            // A project without a user-options file keeps the defaults above. Settings in this
            // block keep their defaults only when a property node is absent.
            XPathDocument xpDoc = new XPathDocument(sUserOptions);
            XPathNavigator xpn = xpDoc.CreateNavigator();

            // SelectSingleNode only works when "descendant::" is used
            XPathNavigator expr = xpn.SelectSingleNode("descendant::PropertySheet[@Name='Compiler']/PropertySheet[@Name='STX']/Property[@Name='VisualInterface']/Value");
            if (expr != null)
            {
                string visualInterfaceImageFolder = expr.Value;

                // The folder is resolved relative to the project file; STXInterfaceFile later
                // concatenates the file name directly, so the folder is expected to end with a
                // separator.
                VisualInterfacePath = JetFileUtils.MakeAbsolutePath(ProjectFile, visualInterfaceImageFolder);
            }

            expr = xpn.SelectSingleNode("descendant::PropertySheet[@Name='Compiler']/PropertySheet[@Name='STX']/Property[@Name='" + ResXML.VISUALINTERFACE_FILE_NAME + "']/Value");
            if (expr != null)
            {
                VisualInterfaceFileName = expr.Value;
            }

            expr = xpn.SelectSingleNode("descendant::PropertySheet[@Name='Compiler']/PropertySheet[@Name='STX']/Property[@Name='HideSoftKeyMasksInRuntime']/Value");
            if (expr != null)
            {
                HideSoftKeyMasksInRuntime = JVConvert.toBool(expr.Value, HideSoftKeyMasksInRuntime);
            }
            // PreCompileImages is read only for STX JVER platforms; on every other platform it
            // stays false.
            if (PlatformIdentification.IsSTXJVERPlatform(Platform, false))
            {
                expr = xpn.SelectSingleNode("descendant::PropertySheet[@Name='Compiler']/PropertySheet[@Name='STX']/Property[@Name='PreCompileImages']/Value");
                if (expr != null)
                {
                    PreCompileImages = JVConvert.toBool(expr.Value, PreCompileImages);
                }
            }
        }

        #region IProjectMgr

        public void Init()
        {
            // Wurde während des letztem Singleton- Lebenszyklus das "invalid pages" Handling übersprungen,
            // dann muss der Zustand auf "not reported" zurückgesetzt werden.
            FileMgr.ResetReportedInvalid();
            
            // Load must run before the managers below are created; Init is the place that fills
            // ListFiles.
            Load();

            // In Macros haben wir keine Nutzung für die folgenden Klassen
            // Korrektur: doch haben wir. Beispiel: createMultilingualTexts(). Sie brauchen den ImageMgr.         
            if (!Compiler.IsMacroCompiling)
            {
                // Output paths here use forward slashes while other members join with backslashes;
                // both forms work on Windows.
                ImageMgr = new ImageFileMgr(ProjectMgr.Instance.OutputPath + @"/images/");
                SVGMgr = new FileMgr(ProjectMgr.Instance.OutputPath + @"/svg/", FileType.SVG);
                OtherFileMgr = new FileMgr(ProjectMgr.Instance.OutputPath + @"/files/", FileType.Other);
                
                ObjectPoolMgr.Load(this);
                ResourceMgr.Initialize(_guidProject);
                this.ISODeviceMgr = new ISODeviceMgr.ISODeviceMgr();
                this.ISODeviceMgr.Load();
            }

            VarTagSourceMgr.Load(this);
        }
        
        public bool NeedNewInstance(Compiler compiler, string sProjectFile, Guid guidProject)
        {
            // A new instance is needed if the compiler, path or guid changed, if the project
            // failed to load, or if the file's write time moved.
            if ((this._compiler != compiler) || (sProjectFile != _projectFile) || !_guidProject.Equals(guidProject) || _fiProjectFile == null)
            {
                return true;
            }
            FileInfo fipNew = new FileInfo(sProjectFile);
            if (_fiProjectFile.LastWriteTime != fipNew.LastWriteTime)
            {
                return true;
            }
            return false;
        }

        public BuildResultLogger BuildResultLogger
        {
            get
            {
                return _buildResultLogger;
            }
        }
        #endregion

        public bool IsValid
        {
            get
            {
                // This depends on the file managers, so it is false until Init has run outside
                // macro compiling.
                return _xmlRoot != null && ImageMgr != null && SVGMgr != null && OtherFileMgr != null;
            }
        }

        public string ProjectFile
        {
            get
            {
                return _projectFile;
            }
        }
            
        public string ProjectPath
        {
            get
            {
                if (_projectPath.Length > 0)
                {
                    return _projectPath;
                }
                FileInfo fipProject = new FileInfo(_projectFile);
                _projectPath = fipProject.DirectoryName;
                return _projectPath;
            }
        }

        public string ProjectBaseFileName
        {
            get
            {
                return JetFileUtils.GetBaseFilename(_projectFile);
            }
        }

        /// <summary>
        /// Platform Type of this project 
        /// </summary>
        public int PlatformID
        {
            get
            {
                return _platformID;
            }

        }

        public PlatformType Platform { get { return (PlatformType)_platformID; } }

        /// <summary>
        /// Does the linked platform require JVER STX™ Vector?
        /// </summary>
        internal bool IsJVER_STX_Vector
        {
            get { return PlatformIdentification.IsJVERSTXVectorPlatform(Platform); }
        }

        /// <summary>
        /// Does the linked platform require JVER Linux?
        /// </summary>
        internal bool IsJVERLinux
        {
            get { return PlatformIdentification.IsJVERLinuxPlatform(Platform); }
        }

        /// <summary>
        /// Does the target platform(s) support multi-display visu?
        /// </summary>
        internal bool IsJVERMultiDisplay
        {
            get
            {
                return PlatformIdentification.IsMultiDisplayPlatform(Platform);
            }
        }

        public int StartPage
        {
            get
            {
                // The start page is computed once and cached. Zero is cached too, so the error is
                // logged at most once.
                if (_startPage > -1)
                {
                    return _startPage;
                }
                String sRID = XmlUtils.GetXmlNodeAttribute(_xmlRoot, "StartPage");
                // Noch gar kein Startbild gesetzt?
                if (String.IsNullOrEmpty(sRID))
                {
                    _startPage = 0;
                    if (_projectNeedsStartpage)
                    {
                        ErrorLogger.Log(3103);
                    }
                }
                else
                {
                    _startPage = ObjectPoolMgr.GetPageIDFromPath(sRID.ToLower());
                    // A resolved page id below 1 counts as not found and is reported only when the
                    // project requires a start page.
                    if (_startPage < 1 && _projectNeedsStartpage)
                    {
                        ErrorLogger.Log(3103);
                    }
                }
                return _startPage;
            }
        }

        public string ObjectPoolTargetFile
        {
            get
            {
                string sOutputPath = Path.Combine(ProjectPath, "output");
                string sObjectPool = sOutputPath;
                // Only these platforms use the version 5 object-pool extension; every other
                // platform gets the version 4 extension.
                switch (Platform)
                {
                    case PlatformType.StxVector:
                    case PlatformType.StxVectorEx:
                    case PlatformType.JPC5X0:
                    case PlatformType.Linux:
                    case PlatformType.QWXGA:
                        sObjectPool = Path.Combine(sObjectPool, ProjectBaseFileName + ResFile.EXT_JOR_VERSION_5_AND_HIGHER);
                        break;
                    default:
                        // All other ROHSs with JVERCe, JVER4RL, JVER4 or JVER3RL want .jor files              
                        sObjectPool = Path.Combine(sObjectPool, ProjectBaseFileName + ResFile.EXT_JOR_VERSION_4_AND_HIGHER);
                        break;
                }

                if (!Directory.Exists(sOutputPath))
                {
                    Directory.CreateDirectory(sOutputPath);
                }
    
                return sObjectPool;
            }
        }
        
        public string STXInterfaceFile
        {
            get
            {
                if (!Directory.Exists(VisualInterfacePath))
                {
                    Directory.CreateDirectory(VisualInterfacePath);
                }
                return VisualInterfacePath + VisualInterfaceFileName;
            }
        }

        public XmlDocument XmlDoc
        {
            get
            {
                return _xmlDoc;
            }
        }

        public XmlElement XmlRoot
        {
            get
            {
                return _xmlRoot;
            }
        }
        
        /// <summary>
        /// Path to the location of the compiled files
        /// </summary>
        public string OutputPath
        {
            get
            {
                FileInfo fipProject = new FileInfo(_projectFile);
                return fipProject.DirectoryName + @"/output";
            }
        }

        public string ObjectPoolFile
        {
            get
            {
                if (!IsValid)
                {
                    return "";
                }
                String sFile = Path.ChangeExtension(_projectFile, "jop");
                if (!File.Exists(sFile))
                {
                    return "";
                }
                return sFile;
            }
        }

        public string UserManagementFile
        {
            get
            {
                if (!IsValid)
                {
                    return "";
                }
                String sFile = Path.ChangeExtension(_projectFile, "jsr");
                if (!File.Exists(sFile))
                {
                    return "";
                }
                return sFile;
            }
        }

        public string LinuxCommunicationConfigFile
        {
            get
            {
                string sOutputPath = Path.Combine(ProjectPath, "output");
                string sLinuxComConfigFile = Path.Combine(sOutputPath, ResFile.FILE_LINUX_COMMUNICATION + ResFile.EXT_LINUX_COMMUNICATION);

                if (!Directory.Exists(sOutputPath))
                {
                    Directory.CreateDirectory(sOutputPath);
                }

                return sLinuxComConfigFile;
            }
        }

        public string LinuxCommunicationLocalDataFile
        {
            get
            {
                string sOutputPath = Path.Combine(ProjectPath, "output");
                string sLinuxLocalDataFile = Path.Combine(sOutputPath, "LocalDataValue.json");

                if (!Directory.Exists(sOutputPath))
                {
                    Directory.CreateDirectory(sOutputPath);
                }

                return sLinuxLocalDataFile;
            }
        }

        public XmlDocument HardwareDoc
        {
            get
            {
                // A failed load leaves an empty, non-null document cached, so the load is not
                // retried and callers get a document without an element.
                if (_xmlHardwareDoc == null)
                {
                    // HardwareFileName is empty when the file is missing or the manager is not
                    // valid, so null is returned only then.
                    if (string.IsNullOrEmpty(HardwareFileName))
                    {
                        return null;
                    }
                    try
                    {
                        _xmlHardwareDoc = new XmlDocument();
                        _xmlHardwareDoc.Load(HardwareFileName);
                    }
                    catch(Exception)
                    {}
                }
                return _xmlHardwareDoc;
            }
        }

        public string HardwareFileName
        {
            get
            {
                if (!IsValid)
                {
                    return "";
                }
                String sFile = Path.ChangeExtension(_projectFile, "jhw");
                if (!File.Exists(sFile))
                {
                    return "";
                }
                return sFile;
            }
        }

        public string ISODeviceFile
        {
            get
            {
                if (!IsValid)
                {
                    return "";
                }
                String sFile = Path.ChangeExtension(_projectFile, "jvd");
                if (!File.Exists(sFile))
                {
                    return "";
                }
                return sFile;
            }
        }
        
        public string ResourceFile
        {
            get
            {
                if (!IsValid)
                {
                    return "";
                }
                string sResourcePath = XmlUtils.GetXmlNodeAttribute(_xmlRoot, "ResourcePath");
                // No Resources in use?
                if (String.IsNullOrEmpty(sResourcePath))
                {
                    return "";
                }
                string sResourceFile = JetFileUtils.MakeAbsolutePath(ProjectFile, sResourcePath);
                return sResourceFile;
            }
        } 

        public List<FileItem> MaskFiles
        {
            get { return _listMaskFiles; }
        }

        public List<FileItem> GetFiles(FileType type)
        {
            List<FileItem> list = new List<FileItem>();
            foreach (FileItem item in ListFiles)
            {
                if (item.FileType == type)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        protected void Load()
        { 
            // Only the children of the Visualisation item are loaded; other top-level items of the
            // project are not read.
            XmlNodeList nodes = _xmlRoot.SelectNodes("Item[@NodeName='Visualisation']/Item");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    LoadItem(node, null);
                }
            }
        }
        
        protected void LoadItem(XmlNode node, FileItem parent)
        {
            FileItem item = new FileItem(node, parent);
            // Invalid items are dropped together with all their children, since the recursion
            // happens only for valid items.
            if (item.IsValid)
            {
               ListFiles.Add(item);
               // Grab MaskFiles in a sepaarte list for further (translation table) processing
               if (item.FileType == FileType.Mask)
               {
                   _listMaskFiles.Add(item);
               }
               XmlNodeList nodes = node.SelectNodes("Item");
               if (nodes != null)
               {
                   foreach (XmlNode nd in nodes)
                   {
                       LoadItem(nd, item);
                   }
               } 
            }
        }

        public void AddCallSTXCommand(MacroCommand cmd)
        {
            MacroCommandParam param = cmd.GetParam(0);
            if (param == null)
            {
                // Bitte geben Sie ein Argument used.cd.callSTX mit.
                // An argument is required for the used.cd.callSTX macro
                ErrorLogger.Log(3104, cmd.Parent.RID);
                return;
            }
            // Names are lowercased, so commands differing only in case collide. The first command
            // registered for a name is kept and later ones are ignored.
            string name = param.Value.ToLower();
            if (!_dictCallSTXCommand.ContainsKey(name))
            {
                _dictCallSTXCommand[name] = cmd;
            }
        }
        
        public void AddCallSTXCommandEx(MacroCommand cmd)
        {
            MacroCommandParam param = cmd.GetParam(0);
            if (param == null)
            {
                // Bitte geben Sie ein Argument used.cd.callSTX mit.
                // An argument is required for the used.cd.callSTX macro
                ErrorLogger.Log(3104, cmd.Parent.RID);
                return;
            }
            // Same rule as the non-extended table: the key is lowercased and the first
            // registration wins.
            string name = param.Value.ToLower();
            if (!_dictCallSTXCommandEx.ContainsKey(name))
            {
                _dictCallSTXCommandEx[name] = cmd;
            }
        }

        /// <summary>
        /// Verhindert das JVER.jrt in jedem Projekt neu compiliert werden muss
        /// </summary>
        public void CopySystemResources()
        {
            string sourceFilePath = ProjectPath + @"/JVER.jrc";
            string targetFilePath = OutputPath + @"/JVER.jrt";
            if (!File.Exists(sourceFilePath))
            {
                // JVER.jrc success not found
                // Could not copy resource file
                ErrorLogger.Log(3105);
                return;
            }
            if (File.Exists(targetFilePath))
            {
                FileInfo sourceInfo = new FileInfo(sourceFilePath);
                FileInfo targetInfo = new FileInfo(targetFilePath);
                // The target's write time is set to the source's write time after saving. This
                // equality check is what skips regeneration when the source is unchanged.
                if (sourceInfo.LastWriteTime == targetInfo.LastWriteTime)
                {
                    return;
                }
            }

            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(sourceFilePath);                                                            
            }
            catch
            {
                // After a load failure the document element stays null, so the check below returns
                // without writing.
                ErrorLogger.Log(3105);
                // JVER.jrc success not found
                // Could not copy resource file
            }

            if (xmlDoc.DocumentElement == null)
            {
                return;
            }
            
            // Remove layout node
            XmlNode layoutNode = xmlDoc.DocumentElement.SelectSingleNode(ResXML.LAYOUT);
            if(layoutNode != null)
            {
                xmlDoc.DocumentElement.RemoveChild(layoutNode);
            }
            
            // relabel the LocaleIDSs
            // we need to do this as this may clash with locale ids from the main language table (i.e. JCC).
            
            Model modelObj = Model.Instance;
            JVProjectItem projectObj = modelObj.GetProjectFromGuid(GuidProject);

            Dictionary<string, uint> projectLanguages = new Dictionary<string, uint>();
            foreach (ResourceLanguage lang in projectObj.ProjectLanguages)
            {
                projectLanguages.Add(lang.Name, lang.LocaleId);
            }

            // The free-id counter is passed by ref and then also incremented here, so each clash
            // moves on from the id that was just handed out.
            uint nextFreeLocaleId = 0;
            List<uint> relabeledLocaleIDs = new List<uint>();
            const uint userDefinedRange = 0x400;

            // first, collect the (possibly relabeled) LocaleIDs of all language nodes in xmlDoc
            // and save them for later
            XmlNode langsNode = xmlDoc.DocumentElement.SelectSingleNode(ResXML.LANGUAGES);
            if (langsNode != null)
            {
                foreach (XmlNode node in langsNode.ChildNodes)
                {
                    string langName = XmlUtils.GetXmlNodeAttribute(node, ResXML.NAME);
                    uint localeID = JVConvert.ToUInt(XmlUtils.GetXmlNodeAttribute(node, ResXML.LOCALEID));

                    // A system language whose name matches a project language takes that
                    // language's id. A name match is checked before an id clash.
                    if (projectLanguages.ContainsKey(langName))
                    {
                        relabeledLocaleIDs.Add(projectLanguages[langName]);
                    }
                    else if (projectLanguages.ContainsValue(localeID))
                    {
                        // Rename the jvertrans.jrc locales, if they clash with the .jlngs. 
                        relabeledLocaleIDs.Add(projectObj.GetNextFreeLocaleId(ref nextFreeLocaleId));
                        nextFreeLocaleId++;
                        // Ids from 0x400 upward count as beyond the user-defined range, so an
                        // error is logged. The id already taken is still used.
                        if (nextFreeLocaleId >= userDefinedRange)
                        {
                            // Language list if full - should no happen
                            ErrorLogger.Log(ErrorCode.Compiler.Program.CopySystemResources_LanguageListFull);
                        }
                    }
                    else // Leave them as they are
                    {
                        relabeledLocaleIDs.Add(localeID);
                    }
                }
                // The languages node is removed after the new ids are captured; the ids are then
                // applied by position to each resource's children.
                xmlDoc.DocumentElement.RemoveChild(langsNode);
            }

            // second, recursively traverse the certain branch, and search for 
            // LocaleID attributes. Once found, replace value from inital saved node.
            XmlNodeList resourcesNodeList = xmlDoc.DocumentElement.SelectNodes(ResXML.RESOURCES + "/" + ResXML.RESOURCE);
            if (resourcesNodeList != null)
            {
                foreach (XmlNode node in resourcesNodeList)
                {
                    int count = 0;
                    // The n-th child of each resource gets the n-th relabeled id, so this depends
                    // on children being in the same order as the language list. Children past the
                    // end of the list keep their id.
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (count >= relabeledLocaleIDs.Count)
                        {
                            continue;
                        }

                        XmlUtils.SetXmlNodeAttribute(child, "LocaleID", relabeledLocaleIDs[count].ToString(CultureInfo.InvariantCulture));
                        count++;
                    }
                    ((XmlElement)node).RemoveAttribute(ResXML.TYPE);
                }
            }

            // save XML to file
            try
            {
                XmlUtils.SaveFormatted(xmlDoc, targetFilePath);
            }
            catch
            {
                ErrorLogger.Log(3107);
            }
            
            // Ajust file timestamp:
            FileInfo sourceFileInfo = new FileInfo(sourceFilePath);
            FileInfo targetFileInfo = new FileInfo(targetFilePath);
            try
            {
                // The write time is copied from the source so the up-to-date check above works on
                // the next build.
                targetFileInfo.LastWriteTime = sourceFileInfo.LastWriteTime;
            }
            catch (Exception)
            {
                //ignore
            }
        }
    
        public bool IsLEDDriverDisabled()
        {
            bool disable = false;

            XmlElement xmlRoot = _xmlDocJVERSettings != null ? _xmlDocJVERSettings.DocumentElement : null;
            if (xmlRoot != null)
            {
                XmlNode xmlNode = xmlRoot.SelectSingleNode("LED-Driver");
                if ((xmlNode != null) && (xmlNode.Attributes != null))
                {
                    foreach (XmlAttribute attrib in xmlNode.Attributes)
                    {
                        // Only the first attribute with this name decides; a missing or unparsable
                        // value means the driver stays enabled.
                        if (attrib.Name == "LEDDriverDisabled")
                        {
                            disable = JVConvert.toBool(attrib.Value, false);
                            break;
                        }
                    }
                }
            }
            return disable;
        }

        public bool IsLEDEnabledForVisu(int nLedNo)
        {
            bool enableLed = false;
            
            XmlElement xmlRoot = _xmlDocJVERSettings != null ? _xmlDocJVERSettings.DocumentElement : null;
            if (xmlRoot != null)
            {
                string xpath = string.Format("LED-Driver/LEDs/LED [@Number = '{0}']", nLedNo);
                XmlNode xmlNode = xmlRoot.SelectSingleNode(xpath);
                if ((xmlNode != null) && (xmlNode.Attributes != null))
                {
                    foreach (XmlAttribute attrib in xmlNode.Attributes)
                    {
                        if (attrib.Name == "Source")
                        {
                           // Only source values 1 and 2 enable the LED; a missing LED node, a
                           // missing Source attribute or an unparsable value leaves it disabled.
                           int source = JVConvert.toInt(attrib.Value, -1);
                            // 1 = Logic; 2 = Compiler Data = enabled: 
                           if ((source == 1) || (source ==2))
                           {
                               enableLed = true;
                           }
                            break;
                        }
                    }
                }
            }
            return enableLed;
        }

        public bool IsUseThisControllerEnabled()
        {
            bool useThisController = false;

            XmlElement xmlRoot = _xmlDocJVERSettings != null ? _xmlDocJVERSettings.DocumentElement : null;
            if (xmlRoot != null)
            {
                // Exactly the string '1' counts; any other value or a missing attribute means the
                // controller is not used.
                string xpath = "Controller [@UseThisController = '1']";
                XmlNode xmlNode = xmlRoot.SelectSingleNode(xpath);
                useThisController = (xmlNode != null);
            }
            return useThisController;
        }
        
        public void CopySettingFiles()
        {
            string[] settingXmlFiles = {"JVERDeviceCE.xml", "JVER.xml"};
            foreach (string sFile in settingXmlFiles)
            {
                CopyFileToOutput(sFile);
            }
        }

        public void CopyUserManagementFile()
        {
            string sUserManagementFile = UserManagementFile;
            // File might not be there
            if (sUserManagementFile.Length == 0)
            {
                return;
            }
            // The name is derived from the user-management file found next to the project, so the
            // copy is skipped when that file is missing.
            string sUserManagementFileName = JetFileUtils.GetBaseFilename(sUserManagementFile) + ".jsr";
            CopyFileToOutput(sUserManagementFileName);
        }

        public void SaveUserManagementFileForQt()
        {
            JetUserManagement jetUserManagement = new JetUserManagement(_projectFile);
            string sFileName = this.OutputPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(_projectFile) + ".jqsr";
            jetUserManagement.SaveQtConvertedUserFile(sFileName);
        }

        public void CopyHardwareFile()
        {
            // The hardware copy is gated on the user-management file existing. A project with a
            // hardware file but no .jsr copies nothing.
            string sUserManagementFile = UserManagementFile;
            if (sUserManagementFile.Length == 0)
            {
                return;
            }
            string sHardwareFileName = JetFileUtils.GetBaseFilename(sUserManagementFile) + ".jhw";

            // Copy the Hardware.jhw , but remove some nodes first (JET-168)
            bool writeOutputCopy = !PlatformMgr.IsEnabled("DisableCleanHardwareFileOnBuild", false);
            if (writeOutputCopy)
            {
                string sHardwareLocation = Path.GetDirectoryName(sUserManagementFile) + "/" + sHardwareFileName;
                if (File.Exists(sHardwareLocation))
                {
                    var hardwareDoc = new XmlDocument();
                    try
                    {
                        hardwareDoc.Load(sHardwareLocation);
                        bool bRemovedNodes = false;
                        if (hardwareDoc.DocumentElement != null)
                        {
                            XmlNode myNode = hardwareDoc.DocumentElement.SelectSingleNode("HardwareList");
                            if (myNode != null)
                            {
                                XmlNodeList propertyNodes = myNode.SelectNodes("Hardware/Properties/Property[@DISPID='ID_INTERFACE_TYP']");
                                if (propertyNodes != null)
                                {
                                    foreach (XmlNode propertyNode in propertyNodes)
                                    {
                                        // The whole Hardware node that owns the matching property
                                        // is removed, not just the property. This relies on a
                                        // Hardware/Properties/Property nesting that sits directly
                                        // under HardwareList.
                                        myNode.RemoveChild(propertyNode.ParentNode.ParentNode);
                                        bRemovedNodes = true;
                                    }
                                }
                            }
                        }
                        // A cleaned copy is written only when something was removed; otherwise, or
                        // after any exception, the file is copied unchanged below.
                        if (bRemovedNodes)
                        {
                            string outputTargetPath = this.OutputPath + "/" + sHardwareFileName;
                            hardwareDoc.Save(outputTargetPath);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }
            }
            // no nodes/attributes that need to be removed, or some other error happened above
            CopyFileToOutput(sHardwareFileName);
        }

        public void CopyFileToOutput(string sFile)
        {
            string sSource = ProjectPath + '/' + sFile;
            if (File.Exists(sSource))
            {
                string sTarget = OutputPath + '/' + sFile;
                // The copy is skipped only when both write times match exactly; any difference,
                // older or newer, replaces the target.
                if (File.Exists(sTarget))
                {
                    FileInfo fiRuntime = new FileInfo(sTarget);
                    FileInfo fiSource = new FileInfo(sSource);
                    // File date the same - no actions required
                    if (fiRuntime.LastWriteTime == fiSource.LastWriteTime)
                    {
                        return;
                    }
                    // File already exists, but has a different timestamp - clean the old one
                    try
                    {
                        // If the delete fails, the copy below still runs and will then fail on the
                        // existing target and log 3109 as well.
                        File.Delete(sTarget);
                    }
                    catch
                    {
                        // JVER.jrt(%1)  is in use
                        ErrorLogger.Log(3108, 0, sTarget);
                    }
                }
                // Copy it to the output folder
                try
                {
                    // A missing source file is skipped silently, unlike CopyOtherFiles, which logs
                    // it.
                    File.Copy(sSource, sTarget);
                }
                catch
                {
                    // Copy file to output directory failed(%1). It is possibly in use.
                    ErrorLogger.Log(3109, 0, sTarget);
                }
            }
        }

        /// <summary>
        /// Transfer files to /output but verify that files that are linked are being added to the folder
        /// rather than replicating the entire linked folder structure
        /// </summary>
        /// <param name="listFiles">List of file names that need copy operation to /output dir</param>
        public void CopyOtherFiles(List<FileItem> listFiles)
        {
            var sTargetFileName = "";
            // This reads the cached field directly, not ProjectPath, so it is empty unless
            // ProjectPath was already read. The constructor reads it, so the field is filled by
            // the time this runs.
            string sProjectFolder = _projectPath.ToLower();

            //Discover a list of workspace folders that represent the backing folder of linked folders
            //If a file is within this list - go to the parent folder
            //Query : "//Item[@Path]";
            string query = "//" + ResXML.ITEM + "[@" + ResXML.PATH + "]";
            XmlNodeList xmlChildrenList = this.XmlDoc.SelectNodes(query);
            var listLinkedFolders = new List<string>(); 
            if (xmlChildrenList != null)
            {
                foreach (XmlNode node in xmlChildrenList)
                {
                    // find the folder node in workspace map that a file node matches   
                    // sanity check - should never happen
                    if (node.Attributes == null)
                    {
                        continue;
                    }
                    // FileInfo testing if the virtual folder backing on the drive
                    var fileInfo =
                        new FileInfo(
                            Path.Combine(sProjectFolder, node.Attributes.GetNamedItem(ResXML.PATH).Value.ToLower()));
                    // Test if current Item struct node represents a folder (dir exists)
                    // In a regular project with no Linked folders structure  - this condition will not be used 
                    if (fileInfo.Attributes.Equals(FileAttributes.Directory))
                    {
                        //store and use later
                        listLinkedFolders.Add(fileInfo.FullName);
                    }
                }
            }


            foreach (FileItem item in listFiles)
            {
                sTargetFileName = ""; // Initiate the target string (for a file)

                var itemPath = item.FilePath.ToLower();
                // Check if folder backs on another drive folder
                // (if a new folder path starts with anyting deviant from project path - it cannot be replicated as a dir structure)
                if (this.IsLinkedItem(listLinkedFolders, sProjectFolder, itemPath)) 
                {
                    var fileInfo = new FileInfo(item.FilePath);
                    // get project directory of the virtual folder
                    if (item.Parent != null && item.Parent.FileType == FileType.Folder)
                    {
                        string thisFolderPath = item.Parent.FilePath.ToLower();
                        // A trailing separator is ensured so the file name can be appended
                        // directly. For example, "c:\\proj\\imgs" plus "a.png" gives
                        // "...\\imgs\\a.png".
                        if (!thisFolderPath.EndsWith(@"\") && !thisFolderPath.EndsWith("/"))
                        {
                            thisFolderPath += @"\";
                        }
                        // use a C# compare
                        if (thisFolderPath.IndexOf(sProjectFolder, StringComparison.Ordinal) == 0)
                        {
                            // Correct format the compiler wants else let it crash
                            sTargetFileName = this.OutputPath + thisFolderPath.Substring(sProjectFolder.Length) +
                                              fileInfo.Name;
                        }
                    }
                    else
                    {
                        // Item of type file that is at root of JVP project
                        sTargetFileName = Path.Combine(this.OutputPath, fileInfo.Name);
                    }
                }
                else // else strip out the beginning of the name to create a replica of the dir structure
                {
                    // regular case: replicate the folder structure - use mainstream format (works for all exept links on other disks)
                    sTargetFileName = this.OutputPath + itemPath.Substring(sProjectFolder.Length);
                }
                if (sTargetFileName == string.Empty)
                {
                    // should never happen to crash it - should be a supervised input project
                    ErrorLogger.Log(3111, 0, itemPath);
                }
                else if (!File.Exists(itemPath))
                {
                    // should never happen to crash it - should be a supervised input project
                    // File %s does not exist, can't copy to target folder (%s)
                    ErrorLogger.Log(3112, 0, sTargetFileName);
                }
                else
                {
                    if (File.Exists(sTargetFileName))
                    {
                        FileInfo fiRuntime = new FileInfo(sTargetFileName);
                        FileInfo fiSource = new FileInfo(itemPath);
                        // File date the same - no actions required
                        if (fiRuntime.LastWriteTime == fiSource.LastWriteTime)
                        {
                            continue;
                        }
                        // File already exists, but has a different timestamp - clean the old one
                        try
                        {
                            File.Delete(sTargetFileName);
                        }
                        catch
                        {
                            // JVER.jrt(%1)  is in use
                            ErrorLogger.Log(3108, 0,
                                sTargetFileName);
                        }
                    }
                    // Copy it to the output folder
                    try
                    {
                        // Nested target folders are created on demand because replicated
                        // subfolders may not exist yet under the output folder.
                        var hasFileOutputDir = Path.GetDirectoryName(sTargetFileName);
                        if (hasFileOutputDir != null && !Directory.Exists(hasFileOutputDir))
                        {
                            Directory.CreateDirectory(hasFileOutputDir);
                        }
                        File.Copy(itemPath, sTargetFileName);
                    }
                    catch
                    {
                        // Copy file to output directory failed(%1). It is possibly in use.
                        ErrorLogger.Log(3109, 0, sTargetFileName);
                    }
                }
            }
        }

        private bool IsLinkedItem(IEnumerable<string> workspaceFolderList, string sProjectPath, string sItemPath)
        {
            // factored check for a seleceted (really doing mending) linked item as follows:

            // check if the workspace list contained any _External Project Folders_ 
            //    if no return false (go to ordinary) else
            // This is a test we cannot cope with if it is spanning over several drives (this constraint is avoided by checking if the dir start str is the same project start
            if (sItemPath.IndexOf(sProjectPath, StringComparison.Ordinal) != 0)
            {
                return true;
            }
            // determine the root directory of the item str and check if it is equal to the given folder in the code Workspace file
            foreach (string wf in workspaceFolderList)
            {
                string itemDir = Path.GetDirectoryName(sItemPath);
                // The length check is a cheap filter before the full string comparison. Only an
                // item whose own directory exactly equals a collected folder counts as not linked.
                if (itemDir != null && itemDir.Length == wf.Length)
                {
                    // Only match the dirs in alt mode
                    if (itemDir.Equals(wf))
                    {
                        return false;
                    }
                }
            }
            // expect that it is the directory the Item belongs to that is a member of the linked folder
            return true;
        }

        private void VerifyValidCameraNamesWithChannel()
        {
            // The table is built once and cached; when the hardware document is missing it stays
            // empty, so every camera name is then reported invalid.
            if (_validCameraNamesWithChannel == null)
            {
                _validCameraNamesWithChannel = new Dictionary<string, string>();
                XmlDocument hardwareDoc = HardwareDoc;
                if (hardwareDoc == null)
                {
                    return;
                }
                XmlNodeList cameras = hardwareDoc.SelectNodes("JetViewSoft-Hardware-Tree/Cameras/Camera");
                if (cameras == null)
                {
                    return;
                }

                foreach (XmlNode cameraNode in cameras)
                {
                    // Dictionary.Add throws on a duplicate camera name, so two cameras sharing a
                    // name stop the lookup from being filled.
                    _validCameraNamesWithChannel.Add(XmlUtils.GetPropertyValue(cameraNode, "Name"), XmlUtils.GetPropertyValue(cameraNode, "ChannelAndAddress"));
                }
            }
        }
        internal bool IsValidCameraName(string cameraName)
        {
            VerifyValidCameraNamesWithChannel();
            return _validCameraNamesWithChannel.ContainsKey(cameraName);
        }

        internal bool GetCameraChannelNo(string cameraName, out string channelNo)
        {
            VerifyValidCameraNamesWithChannel();
            return _validCameraNamesWithChannel.TryGetValue(cameraName, out channelNo);
        }
        internal void WriteControllerToHardwareFile(SortedDictionary<Guid, VarSourceHardware> controllerList)
        {
            string jhwFile = JetFileUtils.GetBaseFilename(_projectFile) + ".jhw";
            string jhwFilePath = Path.Combine(OutputPath, jhwFile);
            // Backslashes are turned into forward slashes before the file is loaded and saved with
            // this path.
            jhwFilePath = jhwFilePath.Replace('\\', '/');

            XmlDocument myDoc = new XmlDocument();
            try
            {
                // Only an XmlException aborts quietly; a missing output file raises a different
                // exception that is not caught here.
                myDoc.Load(jhwFilePath);
            }
            catch (XmlException)
            {
                return;
            }

            XmlNode rootNode = myDoc.SelectSingleNode(ResXML.JETVIEWSOFT_HARDWARE_TREE + "/" + ResXML.HARDWARELIST);
            if (rootNode == null)
            {
                return;
            }

            foreach (var kvp in controllerList)
            {
                VarSourceHardware controller = kvp.Value;
                Guid hardwareId = controller.GuidHardware;
                string controllerName = controller.Name;
                int controllerRID = controller.RID;
                string ipAddr = controller.GetPropertyByDispId("ID_IPADDRESS");
                string controllerType = controller.GetPropertyByDispId("ID_CONTROLLER_TYP");
                JET32INTERFACEDotNet interfaceType = controller.Jet32InterfaceType;
                string jetInterfaceType = String.Empty;

                switch (interfaceType)
                {
                    case JET32INTERFACEDotNet.INTERFACE_JETIP: // Jet32JetIP
                        jetInterfaceType = "Jet32JetIP";
                        break;
                    case JET32INTERFACEDotNet.INTERFACE_JETSTX: // Jet32JetSTX
                        jetInterfaceType = "Jet32JetSTX";
                        break;
                    // Only JetIP and JetSTX controllers get an entry; any other interface type
                    // leaves the hardware list unchanged for that controller.
                    default: //skip non Jet controllers
                        continue;
                }

                XmlElement xmlHardwareNode = myDoc.CreateElement(ResXML.HARDWARE);
                XmlUtils.AddNodeAttribute(xmlHardwareNode, "ControllerID", JVConvert.toString(controllerRID));
                XmlUtils.AddNodeAttribute(xmlHardwareNode, ResXML.NAME, controllerName);
                XmlUtils.AppendNamedNodeWithValue(xmlHardwareNode, "IP_Address", ipAddr);
                XmlUtils.AppendNamedNodeWithValue(xmlHardwareNode, "ControllerType", controllerType);
                XmlUtils.AppendNamedNodeWithValue(xmlHardwareNode, "InterfaceType", jetInterfaceType);
                rootNode.AppendChild(xmlHardwareNode);
                // The document is saved once per added controller, so the output file is rewritten
                // on every loop pass that appends a node.
                myDoc.Save(jhwFilePath);
            }
        }

        public void CopyDummyProjectForOlderCompilerVersions()
        {
            // JVERCom.exe version 5.1.3.7004 and below expects to read from the .jor, .jst, etc files
            // despite the fact that these are obsolete in the current JVER system. Hence we'll need
            // to create empty (dummy) files for this.

            // For the .jst it is no problem, JVERCom is fine not finding this file. 
            // However, for the .joe and .jor the compiler needs a valid size. We copy these from a Server (Ethernet)type project (as this always contains any type of object)
            byte[] dummyProjectFile = Properties.Resources.DummyProjectForOlderVersions;
            // Copy the file to the output folder 
            using (FileStream outputFileStream = new FileStream(Path.ChangeExtension(ObjectPoolTargetFile, ResFile.EXT_JOR), FileMode.Create))
            {
                outputFileStream.Write(dummyProjectFile, 0, dummyProjectFile.Length);
            }
        }
    }
}
