// Stands in for the native main window's model sink (IJVWorkspaceModelSinkCOM; that program is not in this
// repository): it does what the host does for the calls the workspace model makes while a workspace is
// opened, saved and closed, updates the views after a workspace opened, saves the object pools and the displays
// (.jvd), renames workspaces and projects, shows the build and deployment messages, builds and deploys, and
// records the other calls and returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceView.WorkspaceController;

namespace WorkspaceHost
{
    public unsafe class HostModelSink : IJVWorkspaceModelSinkCOM
    {
        private readonly MainWindow _host;
        private readonly INativeComponentFactory* _factory;
        private readonly Model _model;

        public HostModelSink(MainWindow host, INativeComponentFactory* factory, Model model)
        {
            _host = host;
            _factory = factory;
            _model = model;
        }

        /// <summary>The workspace controller whose views the host updates after a workspace opened.</summary>
        public JVWorkspaceController Controller { get; set; }

        /// <summary>The names of the calls the model made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        private void Record(string name)
        {
            Calls.Add(name);
        }

        /// <summary>The projects whose object pools the host holds.</summary>
        private readonly HashSet<Guid> _pools = new HashSet<Guid>();

        /// <summary>The host's native half creates a project's object pool, which Solnolia.JetComponentFactory then wraps.</summary>
        private bool CreateObjectPool(Guid guidProject)
        {
            _factory->GetObjectPoolManager()->CreateObjectPool(guidProject.ToString(), _model.GetProjectPath(guidProject));
            _pools.Add(guidProject);
            return NativeComponents.GetObjectPoolMgr().CreateNewObjectPool(guidProject);
        }

        /// <summary>The project's object pool leaves Solnolia.JetComponentFactory's pool manager and the host's native half.</summary>
        private void RemoveObjectPool(Guid guidProject)
        {
            NativeComponents.GetObjectPoolMgr().RemoveObjectPool(NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject));
            _factory->GetObjectPoolManager()->RemoveObjectPool(guidProject.ToString());
            _pools.Remove(guidProject);
        }

        /// <summary>Creates and loads the project's object pool unless the host holds it already.</summary>
        private void LoadObjectPool(Guid guidProject)
        {
            if (NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject) == null && CreateObjectPool(guidProject))
                NativeComponents.GetObjectPoolMgr().LoadObjectPool(guidProject);
        }

        public void OnAfterOpenWorkspace(string sWorkspaceFile, bool bForceRefreshViews)
        {
            Record("OnAfterOpenWorkspace");
            IEnumerator projects = _model.GetAllProjectGuids();
            while (projects.MoveNext())
                LoadObjectPool((Guid)projects.Current);
            _model.FireOnObjectPoolsLoaded();
            Controller?.UpdateViews(ViewUpdateHint.WorkspaceLoaded);
        }

        /// <summary>A new project: its object pool, and its first display, the active one.</summary>
        public bool OnCreateNewObjectPool(Guid guidProject, string serviceID_RelativePath, string newDisplayName)
        {
            Record("OnCreateNewObjectPool");
            NewDisplayAdded(guidProject, serviceID_RelativePath, newDisplayName, JVDisplayType.Active);
            return CreateObjectPool(guidProject);
        }

        public void OnRemoveObjectPool(Guid guidProject, bool removeFromDisk)
        {
            Record("OnRemoveObjectPool");
            RemoveObjectPool(guidProject);
        }

        /// <summary>The object pool lives in the host's memory only (see stubs/NativeObjectPool).</summary>
        public bool OnSaveObjectPoolAndMasks(Guid guidProject, bool silent)
        {
            Record("OnSaveObjectPoolAndMasks");
            _factory->GetObjectPoolManager()->GetObjectPool(guidProject.ToString())->Save();
            return true;
        }

        public void GetNewMaskInfo(Guid guidProject, MaskType maskType, out string sNewMaskName, out int nNewMaskObjectID)
        {
            Record("GetNewMaskInfo");
            INativeObjectPool* pool = NativePool(guidProject);
            nNewMaskObjectID = 1;
            for (int i = 0; i < pool->GetObjectCount(); i++)
                nNewMaskObjectID = Math.Max(nNewMaskObjectID, (int)pool->GetObjectAt(i)->GetObjectId() + 1);
            // the first free name of the project's pool
            int number = 0;
            do
                sNewMaskName = "Mask" + ++number;
            while (!IsNameFree(pool, null, sNewMaskName));
        }

        /// <summary>The native half of the project's object pool.</summary>
        private INativeObjectPool* NativePool(Guid guidProject)
        {
            return _factory->GetObjectPoolManager()->GetObjectPool(guidProject.ToString());
        }

        /// <summary>The pool's rule for names: not empty and no other object's.</summary>
        private static bool IsNameFree(INativeObjectPool* pool, INativeBaseObject* self, string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            for (int i = 0; i < pool->GetObjectCount(); i++)
            {
                INativeBaseObject* other = pool->GetObjectAt(i);
                if (other != self && !other->IsMarkedToDelete() && other->GetName() == name)
                    return false;
            }
            return true;
        }

        /// <summary>The managed item of a native object (or mask) of the project's pool.</summary>
        private static Solnolia.JetComponentFactory.Managed.ObjectPoolItem PoolItem(Guid guidProject, IntPtr objectPtr)
        {
            return NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject)?.GetObjectPoolItem(objectPtr);
        }

        /// <summary>The host's pool changed: the model marks the project modified, so that saving writes the pool.</summary>
        internal static void PoolModified(Guid guidProject)
        {
            Model.Instance.SetProjectModified(guidProject, true);
        }

        /// <summary>Renames the native object when the pool allows the name; its managed item keeps the new name.</summary>
        internal static bool Rename(Guid guidProject, INativeBaseObject* obj, string newName, out string errorMessage)
        {
            errorMessage = null;
            if (obj != null && obj->SetName(newName))
            {
                PoolItem(guidProject, (IntPtr)obj)?.ChangeName(newName);
                PoolModified(guidProject);
                return true;
            }
            errorMessage = "The name \"" + newName + "\" is empty or is used by another object.";
            return false;
        }

        /// <summary>Gives the native object the id when the pool allows it; its managed item keeps the new id.</summary>
        private static bool Renumber(Guid guidProject, INativeBaseObject* obj, uint newId, out string errorMessage)
        {
            errorMessage = null;
            if (obj != null && obj->SetObjectId(newId))
            {
                PoolItem(guidProject, (IntPtr)obj)?.ChangeObjectId(newId);
                PoolModified(guidProject);
                return true;
            }
            errorMessage = "The object id " + newId + " is 0 or is used by another object.";
            return false;
        }

        /// <summary>The project's mask of the document; null when there is none.</summary>
        private INativeBaseObject* FindMask(Guid guidProject, string maskFile)
        {
            INativeObjectPool* pool = NativePool(guidProject);
            for (int i = 0; i < pool->GetObjectCount(); i++)
            {
                INativeBaseObject* obj = pool->GetObjectAt(i);
                if (!obj->IsMarkedToDelete() && string.Equals(obj->GetProperty("Path") as string, RelativePath(guidProject, maskFile), StringComparison.OrdinalIgnoreCase))
                    return obj;
            }
            return null;
        }

        /// <summary>A path as the project keeps it: relative to the project's folder.</summary>
        private string RelativePath(Guid guidProject, string file)
        {
            return JetFileUtils.RelativePathTo(_model.GetProjectFromGuid(guidProject).ProjectPath, file);
        }

        /// <summary>The user languages template lies with the ISO languages template of the installation.</summary>
        public string GetUserLanguagesTemplateDefaultLoaction()
        {
            Record("GetUserLanguagesTemplateDefaultLoaction");
            return JetFileUtils.JVGetPath(FolderID.ISO_LANGUAGES_FOLDER);
        }

        /// <summary>The build and deployment messages show in the host's page "Build".</summary>
        public void WriteToBuildMessageWindow(string newLine) { Record("WriteToBuildMessageWindow"); _host.WriteBuildOutput(newLine); }
        public void WriteToDeploymentMessageWindow(string newLine) { Record("WriteToDeploymentMessageWindow"); _host.WriteBuildOutput(newLine); }
        public void OnProjectModifiedChanged(Guid guidProject, bool bModifiedFlag) { Record("OnProjectModifiedChanged"); }

        /// <summary>
        /// The closed workspace's document pages close and the property grid lets go of its objects (first: they still
        /// reach the pools' objects, and the grid reads them again whenever it refreshes), then its object pools and
        /// displays leave the host, so that opening it again loads them anew.
        /// </summary>
        public void OnAfterCloseWorkspace()
        {
            Record("OnAfterCloseWorkspace");
            _host.CloseDocuments();
            _host.PropertyGrid.ClearGrid(false);
            foreach (Guid guidProject in _pools.ToArray())
                RemoveObjectPool(guidProject);
            _displays.Clear();
        }

        /// <summary>Writes the new mask's document and adds the mask, with its name, id and document, to the project's pool.</summary>
        public bool OnCreateNewMaskFile(Guid guidProject, string fullFileName, MaskType maskType, string objectName, int objectID, Guid newMaskGuid, JVDisplayType displayType)
        {
            Record("OnCreateNewMaskFile");
            // The mask document in the shape the model reads its mask type from (its General property sheet).
            System.IO.File.WriteAllText(fullFileName, string.Format(ResXML.NEW_MASK_DOCUMENT_TEMPLATE, "5.7.2.7013", objectID, (int)maskType,
                System.IO.Path.ChangeExtension(_model.GetProjectPath(guidProject), "jop"), 0));
            INativeBaseObject* mask = (INativeBaseObject*)NativePool(guidProject)->AddMask(newMaskGuid.ToString(), (int)Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType.Mask, "Mask");
            mask->SetProperty("Path", RelativePath(guidProject, fullFileName));
            mask->SetProperty("MaskType", (int)maskType);
            return Rename(guidProject, mask, objectName, out _) && Renumber(guidProject, mask, (uint)objectID, out _);
        }

        public void OnCreateNewDocument(Guid guidProject, string documentFile) { Record("OnCreateNewDocument"); }
        /// <summary>The project's active (start) mask is taken when the project's pool holds the mask.</summary>
        public bool OnActiveMaskChanged(Guid guidProject, Guid guidActiveMask)
        {
            Record("OnActiveMaskChanged");
            return NativePool(guidProject)->GetMask(guidActiveMask.ToString()) != null;
        }
        public bool OnActiveExtendedMaskChanged(Guid guidProject, Guid guidActiveMask) { Record("OnActiveExtendedMaskChanged"); return false; }
        /// <summary>The active project's object pool is loaded (while a workspace loads, before the others) before the
        /// views hear of the new active project: the variable grid takes its variables from it.</summary>
        public void OnActiveProjectChanged(Guid guidActiveProject)
        {
            Record("OnActiveProjectChanged");
            if (guidActiveProject != Guid.Empty)
                LoadObjectPool(guidActiveProject);
        }
        public void OnDrawBoundaryLinesInwardsChanged(Guid guidProject, bool newValue) { Record("OnDrawBoundaryLinesInwardsChanged"); }
        private HostCompilerCallback _compiler;

        /// <summary>The host's compiler callback; it runs Solnolia.JVERCompilerDotNet's compiler.</summary>
        public HostCompilerCallback Compiler => _compiler ?? (_compiler = new HostCompilerCallback(this, _model));

        /// <summary>The running or last build.</summary>
        public Task BuildTask { get; private set; }

        public void OnBuildAllProjects()
        {
            Record("OnBuildAllProjects");
            List<Guid> projects = new List<Guid>();
            IEnumerator guids = _model.GetAllProjectGuids();
            while (guids.MoveNext())
                projects.Add((Guid)guids.Current);
            BuildTask = Compiler.Build(projects);
        }

        public void OnCompile(Guid guidProject)
        {
            Record("OnCompile");
            BuildTask = Compiler.Build(new[] { guidProject });
        }

        /// <summary>The running or last deployment.</summary>
        public Task DeployTask { get; private set; }

        /// <summary>
        /// Uploads the project's output folder to the FTP target of its deployment settings through the
        /// workspace controller on a worker task, then starts the post-deployment step.
        /// </summary>
        public void OnDeploy(Guid guidProject)
        {
            Record("OnDeploy");
            IDeploymentOptions options = _model.GetDeploymentSettings(guidProject);
            if (options == null || options.GetTargetType() != DeploymentTargetType.FTP)
                return;
            string outputFolder = _model.GetProjectOutputFolder(guidProject);
            DeployTask = Task.Run(() =>
            {
                Controller.DepolyFolderByFTP(options.GetFTP_HostName(), options.GetFTP_UserID(), options.GetFTP_Password(), options.GetFTP_PassiveMode(),
                    options.GetFTP_Anonymous(), (int)options.GetFTP_TimeoutInMilliseconds(), false, outputFolder, options.GetFTP_LocalPath(), string.Empty);
                _model.StartPostDeployment(guidProject);
            });
        }
        public void OnImportISOObjectPool( Guid guidProject, string isoObjectpoolFullFileName, bool renumberObjectsAfterImport) { Record("OnImportISOObjectPool"); }
        public void OnCloseDocument(string filePath) { Record("OnCloseDocument"); }

        /// <summary>Deletes the mask of the document from the project's pool.</summary>
        public void OnRemoveMaskFromPool(Guid guidProject, string maskFileName)
        {
            Record("OnRemoveMaskFromPool");
            INativeBaseObject* mask = FindMask(guidProject, maskFileName);
            if (mask != null)
                NativePool(guidProject)->DeleteObject(mask);
            PoolModified(guidProject);
        }

        public void OnRemoveEventFromObjectItem(Guid guidProject, IntPtr objectPrt, IntPtr eventPtr) { Record("OnRemoveEventFromObjectItem"); }
        public void OnRemoveEventFromMaskItem(Guid guidProject, Guid guidMask, IntPtr eventPtr) { Record("OnRemoveEventFromMaskItem"); }
        public bool OnRemoveMacroFromEvent(Guid guidProject, IntPtr objectPtr, IntPtr eventPtr, int macroIdx) { Record("OnRemoveMacroFromEvent"); return false; }

        /// <summary>Takes the object's reference (its proxy) out of the parent's children.</summary>
        public bool OnRemoveObjectFromParentItem(IntPtr parentPtr, IntPtr proxyPtr)
        {
            Record("OnRemoveObjectFromParentItem");
            return parentPtr != IntPtr.Zero && ((INativeBaseObject*)parentPtr)->RemoveChild((INativeBaseObject*)proxyPtr);
        }

        public IntPtr GetTooltipRawImage(Guid guidProject, IntPtr objectPtr) { Record("GetTooltipRawImage"); return default; }
        public IntPtr GetMetafileHandleForObject(Guid guidProject, IntPtr objectPtr, IntPtr rowBackgroundColor) { Record("GetMetafileHandleForObject"); return default; }

        /// <summary>What the host gives drop targets for a dragged object: its element as the pool's file holds it, no picture.</summary>
        public void GetDragDropInfoXML(Guid guidProject, IntPtr objectPtr, out string dragDropXML, out int bitmapHandle)
        {
            Record("GetDragDropInfoXML");
            INativeBaseObject* obj = (INativeBaseObject*)objectPtr;
            XmlElement node = new XmlDocument().CreateElement("Object");
            node.SetAttribute("ObjectName", obj->GetName());
            node.SetAttribute("JVS-ID", obj->GetObjectId().ToString());
            node.SetAttribute("Type", obj->GetObjectType().ToString());
            node.SetAttribute("TypeName", obj->GetTypeName());
            dragDropXML = node.OuterXml;
            bitmapHandle = 0;
        }

        public void GetMultiDragDropInfoXML(Guid guidProject, IEnumerator objects, out string strDragDropXML, out int lBitmapHandle) { Record("GetMultiDragDropInfoXML"); strDragDropXML = default; lBitmapHandle = default; }
        public void GetCompEditorBackgroundSettings(out uint colorForeground, out uint colorBackground, out int gridWidth, out int gridHeight) { Record("GetCompEditorBackgroundSettings"); colorForeground = default; colorBackground = default; gridWidth = default; gridHeight = default; }
        public void UpdateResources(Guid guidProject) { Record("UpdateResources"); }

        public bool IsValidObjectName(Guid guidProject, IntPtr objectPtr, string newObjectName, out string errorMessage)
        {
            Record("IsValidObjectName");
            errorMessage = null;
            if (IsNameFree(NativePool(guidProject), (INativeBaseObject*)objectPtr, newObjectName))
                return true;
            errorMessage = "The name \"" + newObjectName + "\" is empty or is used by another object.";
            return false;
        }

        public bool SetObjectName(Guid guidProject, IntPtr objectPtr, string newObjectName, out string errorMessage)
        {
            Record("SetObjectName");
            return Rename(guidProject, (INativeBaseObject*)objectPtr, newObjectName, out errorMessage);
        }

        public bool SetObjectID(Guid guidProject, IntPtr objectPtr, uint newObjectID, out string errorMessage)
        {
            Record("SetObjectID");
            return Renumber(guidProject, (INativeBaseObject*)objectPtr, newObjectID, out errorMessage);
        }

        public bool SetMaskName(Guid guidProject, Guid guidMask, string newObjectName, out string errorMessage)
        {
            Record("SetMaskName");
            return Rename(guidProject, (INativeBaseObject*)NativePool(guidProject)->GetMask(guidMask.ToString()), newObjectName, out errorMessage);
        }

        public bool SetMaskID(Guid guidProject, Guid guidMask, uint newObjectID, out string errorMessage)
        {
            Record("SetMaskID");
            return Renumber(guidProject, (INativeBaseObject*)NativePool(guidProject)->GetMask(guidMask.ToString()), newObjectID, out errorMessage);
        }

        /// <summary>A mask's document moved: the mask names its new place.</summary>
        public void OnFileMoved(Guid projectGuid, string sourceFilePath, string targetFilePath)
        {
            Record("OnFileMoved");
            INativeBaseObject* mask = FindMask(projectGuid, sourceFilePath);
            if (mask != null)
                mask->SetProperty("Path", RelativePath(projectGuid, targetFilePath));
            PoolModified(projectGuid);
        }

        /// <summary>The displays of the projects, as the host writes them to each project's .jvd (read by JetCommon JVDisplay).</summary>
        private readonly Dictionary<Guid, XmlDocument> _displays = new Dictionary<Guid, XmlDocument>();

        /// <summary>The project's displays; at first those of its .jvd, if it has one.</summary>
        private XmlDocument Displays(Guid guidProject)
        {
            if (!_displays.TryGetValue(guidProject, out XmlDocument displays))
            {
                displays = new XmlDocument();
                string file = System.IO.Path.ChangeExtension(_model.GetProjectPath(guidProject), ResFile.EXT_JVD);
                if (System.IO.File.Exists(file))
                    displays.Load(file);
                else
                    displays.AppendChild(displays.CreateElement("JVS-ISO-Device-Manager"));
                _displays.Add(guidProject, displays);
            }
            return displays;
        }

        /// <summary>The project's display of the name; null when there is none.</summary>
        private XmlElement Display(Guid guidProject, string name)
        {
            return Displays(guidProject).DocumentElement.SelectNodes(ResXML.ISO_DEVICE).Cast<XmlElement>().FirstOrDefault(d => d.GetAttribute(ResXML.NAME) == name);
        }

        /// <summary>Gives the flag (active or extended) to the display of the name and takes it from the others.</summary>
        private void MarkDisplay(Guid guidProject, string flag, string name)
        {
            foreach (XmlElement display in Displays(guidProject).DocumentElement.SelectNodes(ResXML.ISO_DEVICE))
                display.SetAttribute(flag, display.GetAttribute(ResXML.NAME) == name ? "1" : "0");
        }

        public void NewDisplayAdded(Guid guidProject, string serviceID_RelativePath, string newDisplayName, JVDisplayType newDisplayType)
        {
            Record("NewDisplayAdded");
            XmlDocument displays = Displays(guidProject);
            XmlElement display = displays.CreateElement(ResXML.ISO_DEVICE);
            display.SetAttribute(ResXML.NAME, newDisplayName);
            display.SetAttribute(ResXML.SERVICEID, serviceID_RelativePath);
            display.SetAttribute(ResXML.ISACTIVE, "0");
            display.SetAttribute(ResXML.ISEXTENDED, "0");
            // the display's default properties (soft key mask sizes), which the compiler reads, are its template's
            if (JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(serviceID_RelativePath, out JVDisplayTemplate template))
            {
                XmlDocument templateDocument = new XmlDocument();
                templateDocument.Load(template.FullFileName);
                XmlNode properties = templateDocument.DocumentElement.SelectSingleNode(ResXML.ISO_DEVICE + "/Propertysheet[@Name='DefaultProperties']");
                if (properties != null)
                    display.AppendChild(displays.ImportNode(properties, true));
            }
            displays.DocumentElement.AppendChild(display);
            if (newDisplayType == JVDisplayType.Active)
                MarkDisplay(guidProject, ResXML.ISACTIVE, newDisplayName);
            else if (newDisplayType == JVDisplayType.Extended)
                MarkDisplay(guidProject, ResXML.ISEXTENDED, newDisplayName);
        }

        public void SetActiveDisplay(Guid guidProject, string activeDisplayName) { Record("SetActiveDisplay"); MarkDisplay(guidProject, ResXML.ISACTIVE, activeDisplayName); }
        public void SetExtendedDisplay(Guid guidProject, string activeDisplayName) { Record("SetExtendedDisplay"); MarkDisplay(guidProject, ResXML.ISEXTENDED, activeDisplayName); }

        public void DeleteDisplay(Guid guidProject, string deletedDisplayName)
        {
            Record("DeleteDisplay");
            XmlElement display = Display(guidProject, deletedDisplayName);
            display?.ParentNode.RemoveChild(display);
        }

        public void SaveDisplays(Guid guidProject)
        {
            Record("SaveDisplays");
            Displays(guidProject).Save(System.IO.Path.ChangeExtension(_model.GetProjectPath(guidProject), ResFile.EXT_JVD));
        }

        /// <summary>Renames the display unless the new name is empty or another display's.</summary>
        public bool SetDisplayName(Guid guidProject, string oldName, string newName, out string errorMessage)
        {
            Record("SetDisplayName");
            errorMessage = null;
            XmlElement display = Display(guidProject, oldName);
            if (display != null && !string.IsNullOrEmpty(newName) && (newName == oldName || Display(guidProject, newName) == null))
            {
                display.SetAttribute(ResXML.NAME, newName);
                return true;
            }
            errorMessage = "The name \"" + newName + "\" is empty or is used by another display.";
            return false;
        }

        public bool ChangeObjectZOrder(Guid guidProject, IntPtr proxyPtr, int newZOrderIdx) { Record("ChangeObjectZOrder"); return false; }
        public bool ChangeMacroOrder(Guid guidProject, IntPtr oldEventHolderPtr, IntPtr oldEventPtr, int oldMacroIdx, IntPtr newEventHolderPtr, IntPtr newEventPtr, int newMacroIdx) { Record("ChangeMacroOrder"); return false; }
        public void AddLibMgrControl(Guid guidProject, Guid guidMask, string controlXml, int newZOrderIdx) { Record("AddLibMgrControl"); }
        public string AddLibMgrMaskToFolder(Guid guidProject, Guid guidMask, string folderPath, string controlXml) { Record("AddLibMgrMaskToFolder"); return default; }

        /// <summary>Creates a variable of the type in the project's object pool.</summary>
        public void AddNewVariable(Guid guidProject, JVSVarType varType, bool bSelectIntoPropGrid)
        {
            Record("AddNewVariable");
            Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType type;
            switch (varType)
            {
                case JVSVarType.Bool: type = Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType.BoolVariable; break;
                case JVSVarType.String: type = Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType.StringVariable; break;
                case JVSVarType.Array: type = Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType.ArrayVariable; break;
                case JVSVarType.Struct: type = Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType.StructVariable; break;
                default: type = Solnolia.Common.DataTypes.JetViewSystem.NativeObjectType.NumberVariable; break;
            }
            NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject).CreateNewObject(type, false);
            PoolModified(guidProject);
        }

        public bool IsCopyImagesToLocalProjectEnabled(out string localPath) { Record("IsCopyImagesToLocalProjectEnabled"); localPath = default; return false; }
        public bool DoesEventExists(Guid guidProject, IntPtr eventHolder, string eventName) { Record("DoesEventExists"); return false; }
        public void ReferencedObjectForAlarmChanged( Guid guidProject, IntPtr addedObjectPoolItemPtr, IntPtr removedObjectPoolItemPtr) { Record("ReferencedObjectForAlarmChanged"); }
        public void AlarmColumnHeaderFontChanged( Guid guidProject, IntPtr changedColumnHeaderFont) { Record("AlarmColumnHeaderFontChanged"); }
        public void ScrollbarSizeInPercentChanged( Guid guidProject, int scrollbarSizeInPercent, int scrollbarArrowSizeInPercent) { Record("ScrollbarSizeInPercentChanged"); }
        public bool IsCameraItemInUse( Guid guidProject, string camaraConfigurationName) { Record("IsCameraItemInUse"); return false; }
        public void OnCameraItemNameChanged( Guid guidProject, string oldName, string newName) { Record("OnCameraItemNameChanged"); }

        /// <summary>
        /// Renames the workspace's file, and its folder when asked, through the converter (Solnolia.JVERProjectConverterDotNet): the workspace is saved and
        /// closed first, and opened again under its new name.
        /// </summary>
        public void RenameWorkspace(string strOldWorkspaceFullFileName, string strNewWorkspaceFileName, bool bRenameDirectory)
        {
            Record("RenameWorkspace");
            if (!_model.SaveWorkspace(true, false))
                return;
            _model.CloseWorkspace();
            string workspaceFile = strOldWorkspaceFullFileName;
            new CJVERProjectConverter().RenameWorkspace(strOldWorkspaceFullFileName, strNewWorkspaceFileName, bRenameDirectory, ref workspaceFile);
            _model.LoadWorkspace(workspaceFile, true);
        }

        /// <summary>
        /// Renames the project's files, and its folder when asked, and its entry in the workspace through the converter
        /// (Solnolia.JVERProjectConverterDotNet): the workspace is saved and closed first, and opened again.
        /// </summary>
        public void RenameProject(string strOldProjectFullFileName, string strNewProjectFileName, string strWorkspaceFullFileName, bool bRenameDirectory)
        {
            Record("RenameProject");
            if (!_model.SaveWorkspace(true, false))
                return;
            _model.CloseWorkspace();
            string projectFile = null;
            string workspaceFile = strWorkspaceFullFileName;
            // a workspace in the project's folder moves with it
            if (new CJVERProjectConverter().RenameProject(strOldProjectFullFileName, strNewProjectFileName, strWorkspaceFullFileName, bRenameDirectory, ref projectFile)
                && bRenameDirectory && System.IO.Path.GetDirectoryName(strOldProjectFullFileName) == System.IO.Path.GetDirectoryName(strWorkspaceFullFileName))
                workspaceFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projectFile), System.IO.Path.GetFileName(strWorkspaceFullFileName));
            _model.LoadWorkspace(workspaceFile, true);
        }

        public void OpenObjectInComponentEditor( Guid guidProject, IntPtr objectPtr) { Record("OpenObjectInComponentEditor"); }
        public void OnDeployByFTP_Message(string message)
        {
            Record("OnDeployByFTP_Message");
            WriteToDeploymentMessageWindow(message);
        }

        public void OnDeployByFTP_Progress(int countAllFiles, int countCurrentFiles, int countError)
        {
            Record("OnDeployByFTP_Progress");
            WriteToDeploymentMessageWindow("File " + countCurrentFiles + " of " + countAllFiles + ", " + countError + " error(s)\n");
        }
        public bool OnDeployByFTP_ShouldAbort() { Record("OnDeployByFTP_ShouldAbort"); return false; }
    }
}
