/*
 * Acts as the COM-visible model between a native host and the managed workspace tree. It keeps at
 * most one open JVWorkspaceItem in _workspaceItem, answers guid-based queries by delegating to it,
 * and pushes changes back to the host through the COM sink stored by SetComSink and read through
 * ComSink. CreateWorkspace, LoadWorkspace and ShellOpenProject close the previous workspace first
 * (LoadWorkspace returns early when the same file is already open) and subscribe to
 * ActiveProjectChanged and the native ObjectPoolLoaded event. CloseWorkspace undoes those
 * subscriptions together with the post-step output handlers on the static ExecuteProcess. Managed
 * views learn of changes through events such as OnNeedItemUpdate and ItemLoaded, and loading a
 * workspace item sets the wait handle behind WaitForinitialitation.
 */
using Solnolia.Common.COM;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Solnolia.JetComponentFactory.Managed;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using static Solnolia.Jet32DotNet.Jet32;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.Contracts;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.Common.Contracts.Enum;
using System.Diagnostics;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Tracing;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.Contracts.Environment;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.ResourceManagement;
using Solnolia.Common.JetViewSystem.Compiler;
using Solnolia.Common.JetViewSystem.Deployment;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.Common.Components.Process;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.Common.Contracts.Conversion;
using System.Reflection;
using Solnolia.Common.Contracts.Xml;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using System.Drawing;
using NormeTra.UaBase;
using Trace = System.Diagnostics.Trace;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Solnolia.JVWorkspaceModel
{
	/// <summary>
	/// This class handles all event requests from the Kernel
	/// </summary>
	[Guid("42BFF8D1-4CA3-467E-82E4-A255C205405A")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class Model : ComObjectLoader, IJVWorkspaceModelCOM, IJVWorkspaceModel
	{
		/// <summary>
		/// Views handle this to refresh one tree item; it is raised by ChangeDisplayName,
		/// UpdateItemView, AddHardwareControllerFromTagDB, OnProjectModifiedChanged, RemoveMask,
		/// RemoveFile and RemoveFolder, usually with the parent item and a TreeViewItemInsert or
		/// Other hint.
		/// </summary>
		public delegate void OnNeedItemUpdateHandler(object sender, WorkspaceEventArgs.WorkspaceItemEventArgs e);
		/// <summary>
		/// Raised inside CloseWorkspace after ActiveProjectChanged is detached but before the
		/// projects' resource managers are disposed and _workspaceItem is cleared, so handlers can
		/// still read the closing workspace; the event args carry the close reason.
		/// </summary>
		public event EventHandler<WorkspaceEventArgs.WorkspaceCloseEventArgs> OnCloseWorkspace;
		public event OnNeedItemUpdateHandler OnNeedItemUpdate;
		/// <summary>
		/// GetIcon invokes this delegate and returns its result; with several subscribers, only the
		/// image from the last handler in the invocation list is returned.
		/// </summary>
		public delegate Image OnGetIconHandler(object sender, WorkspaceEventArgs.WorkspaceItemEventArgs e);
		public event OnGetIconHandler OnGetIcon;
		
		/// <summary>
		/// Raised only through OnShowNotExistingFilesInfo, with EventArgs.Empty.
		/// </summary>
		public delegate void OnShowNotExistingFilesHandler(object sender, EventArgs e);
		public event OnShowNotExistingFilesHandler OnShowNotExistingFiles;
		
		/// <summary>
		/// Raised at the end of AddHardwareControllerFromTagDB, after the new controller has been
		/// named, linked and reported through ItemLoaded and OnNeedItemUpdate.
		/// </summary>
		public event Action<JVControllerItem> OnHardwareAddedFromTagDB;
		
		/// <summary>
		/// Raised by AddVariableToComponent with the caller's XML string wrapped in the event args,
		/// unparsed.
		/// </summary>
		public event EventHandler<WorkspaceEventArgs.AddVariableToComponentEventArgs> OnAddVariableToComponent;
		/// <summary>
		/// Raised by OnVariablesAddedFromExternalDataItems; it carries the same args type as
		/// OnAddVariableToComponent but is a separate event with its own subscribers.
		/// </summary>
		public delegate void OnVariableAddedFromExternalDataItemsHandler(object sender, WorkspaceEventArgs.AddVariableToComponentEventArgs e);
		public event OnVariableAddedFromExternalDataItemsHandler OnVariableAddedFromExternalDataItems;

		#region members

		/// <summary>
		/// True while PostBuildExecuteProcessNewLineReceived is attached to the static
		/// ExecuteProcess.NewLineReceived. StartPostBuild and StartPostDeployment keep this flag
		/// and _connectedToPostDeploymentHandler from both being true, so output lines go to one
		/// window only; CloseWorkspace clears both flags.
		/// </summary>
		private bool _connectedToExecuteProcessHandler;
		/// <summary>
		/// True while PostDeploymentExecuteProcessNewLineReceived is attached to
		/// ExecuteProcess.NewLineReceived; it is cleared whenever StartPostBuild takes over the
		/// event and by CloseWorkspace.
		/// </summary>
		private bool _connectedToPostDeploymentHandler;

		/// <summary>
		/// The single open workspace, or null when none is open. Many methods below check it first
		/// and return a neutral value (null, false, Guid.Empty or an empty string) instead of
		/// failing.
		/// </summary>
		private JVWorkspaceItem _workspaceItem;
		/// <summary>
		/// Typed copy of the sink, set only in SetComSink and exposed by ModelSink; the ComSink
		/// property does not use it but casts _comSink again on every read.
		/// </summary>
		private IJVWorkspaceModelSinkCOM m_ModelSink;

		/// <summary>
		/// Created by the constructor with level All and the shared TraceLoggerListener attached,
		/// so every event traced here is also kept in that listener's TraceItems, which
		/// SaveTraceEventsToFile writes out.
		/// </summary>
		public TraceSource TraceSource;
		
		/// <summary>
		/// Win32 call used by GetObjectTooltip to free the native bitmap handle after
		/// Image.FromHbitmap has built a managed copy of it.
		/// </summary>
		[DllImport("GDI32.dll", EntryPoint = "DeleteObject")]
		public static extern bool DeleteObject(IntPtr objectHandle);

		#endregion // members

		#region props

		public JVWorkspaceItem WorkspaceItem
		{
			get => _workspaceItem;
		}

		public IJVWorkspaceModelSinkCOM ModelSink
		{
			get
			{
				return m_ModelSink;
			}
		}

		/// <summary>
		/// Set to true only around the JVWorkspaceItem.Load call in LoadWorkspace; while it is
		/// true, OnProjectModifiedChanged returns without notifying the sink or the views.
		/// </summary>
		public bool IsLoading { get; private set; }

		#endregion // props

		#region functions

		/// <summary>
		/// Returns -1 when no workspace is open; otherwise the open workspace produces the index.
		/// </summary>
		public int GetNextUniqueItemIndex()
		{
			if (_workspaceItem == null)
				return -1;

			return _workspaceItem.GetNextUniqueItemIndex();
		}

		#endregion // functions

		#region constructor / destructor

		/// <summary>
		/// Each construction replaces the static Instance, and the delegate handed to
		/// JVWorkspaceItemDelegates reads Instance when it is called rather than capturing this
		/// object, so workspace items always reach the most recently constructed Model.
		/// </summary>
		public Model()
		{
			Instance = this;
			JVWorkspaceItemDelegates.GetJVWorkspaceModel = () => Instance;

			_workspaceItem = null;
			IsLoading = false;

			TraceSource = new TraceSource("WorkspaceModel")
			{
				Switch =
				{
					Level = SourceLevels.All
				}
			};

			// Every event traced through this source is also stored by
			// TraceLoggerListener.Instance, which is where SaveTraceEventsToFile reads its lines
			// from.
			TraceSource.Listeners.Add(TraceLoggerListener.Instance);
		}

		#endregion // constructor / destructor

        #region handler for JetComponentFacory
        #region Post build / Post deployment

        /// <summary>
        /// Forwards one output line of the running post-deployment command to the deployment
        /// message window with a newline appended. The sink is read once into a local, so ComSink's
        /// missing-sink trace fires at most once per line, and nothing is written when there is no
        /// sink.
        /// </summary>
        private void PostDeploymentExecuteProcessNewLineReceived(object sender, ExecuteProcessNewLineEventArgs e)
        {
            IJVWorkspaceModelSinkCOM modelSink = ComSink;

            modelSink?.WriteToDeploymentMessageWindow(e.Text + Environment.NewLine);
        }

        /// <summary>
        /// Build counterpart of PostDeploymentExecuteProcessNewLineReceived: each output line of
        /// the post-build command goes to the build message window, and lines are dropped when no
        /// sink exists.
        /// </summary>
        private void PostBuildExecuteProcessNewLineReceived(object sender, ExecuteProcessNewLineEventArgs e)
        {
            IJVWorkspaceModelSinkCOM modelSink = ComSink;

            modelSink?.WriteToBuildMessageWindow(e.Text + Environment.NewLine);
        }

        /// <summary>
        /// Runs the project's post-deployment command. It returns without doing anything when the
        /// guid matches no project or the command is null or empty; otherwise it routes
        /// ExecuteProcess output to the deployment window, replaces every $(NAME) placeholder with
        /// its value (path values quoted) and starts the command on a task. Because of the task,
        /// the call returns before the command finishes, and output arrives later through
        /// NewLineReceived.
        /// </summary>
        public void StartPostDeployment(Guid guidProject)
        {
            JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
            if (projectItem == null)
                return;

            DeploymentOptions deploymentOptions = projectItem.ProjectUserOptions.DeploymentOptions;
            if (deploymentOptions == null || string.IsNullOrEmpty(deploymentOptions.PostDeploymentCommand))
                return;

            if (!this._connectedToPostDeploymentHandler)
            {
                // The lines of ExecuteProcess go to one window: the build's handler is dropped.
                ExecuteProcess.NewLineReceived -= this.PostBuildExecuteProcessNewLineReceived;
                _connectedToExecuteProcessHandler = false;
                ExecuteProcess.NewLineReceived += this.PostDeploymentExecuteProcessNewLineReceived;
                _connectedToPostDeploymentHandler = true;
            }

            // Passing true wraps the four path macros in double quotes, so a path with spaces
            // stays one argument in the command line.
            Dictionary<string, string> availableMacros = this.GetAvailableProcessMacros(projectItem, true);

            string finalCommand = deploymentOptions.PostDeploymentCommand;

            // Each macro name N is turned into "$(N)" and every occurrence is replaced with
            // ordinal, case-sensitive matching. For example, with a macro P whose value is
            // "\"C:\\Proj\\\"", the command "run $(P)" becomes run "C:\Proj\". Placeholders with
            // other casing or unknown names stay in the command.
            foreach (KeyValuePair<string, string> macro in availableMacros)
            {
                finalCommand = finalCommand.Replace(this.GetMacroAsCommandlineParam(macro.Key), macro.Value);
            }

            // The start banner is written synchronously, before the task starts, so it appears
            // ahead of any line the command produces.
            IJVWorkspaceModelSinkCOM modelSink = ComSink;
            modelSink?.WriteToDeploymentMessageWindow(Environment.NewLine + "Start Post Deployment" + Environment.NewLine);
            // The lambda captures finalCommand and projectItem, so later changes to the project
            // options do not affect the command that is already starting.
            Task.Factory.StartNew(() => ExecuteProcess.DoExecuteCommand(ExecuteProcess.PostStepType.Deployment, finalCommand, true, "End Post Deployment" + Environment.NewLine, projectItem.ProjectPath));

        }

        /// <summary>
        /// Build counterpart of StartPostDeployment: it reads CompilerOptions.PostBuildCommand,
        /// takes over ExecuteProcess.NewLineReceived for the build window, expands the same macro
        /// set and runs the command on a task.
        /// </summary>
        public void StartPostBuild(Guid guidProject)
        {
            JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
            if (projectItem == null)
                return;

            CompilerOptions compilerOptions = projectItem.ProjectUserOptions.CompilerOptions;
            if (compilerOptions == null || string.IsNullOrEmpty(compilerOptions.PostBuildCommand))
                return;

            // If the build handler is not attached yet, the deployment handler is removed first
            // and its flag cleared, so a post-build run never also writes into the deployment
            // window.
            if (!this._connectedToExecuteProcessHandler)
            {
                ExecuteProcess.NewLineReceived -= this.PostDeploymentExecuteProcessNewLineReceived;
                _connectedToPostDeploymentHandler = false;
                ExecuteProcess.NewLineReceived += this.PostBuildExecuteProcessNewLineReceived;
                _connectedToExecuteProcessHandler = true;
            }

            Dictionary<string, string> availableMacros = this.GetAvailableProcessMacros(projectItem, true);

            string finalCommand = compilerOptions.PostBuildCommand;

            foreach (KeyValuePair<string, string> macro in availableMacros)
            {
                finalCommand = finalCommand.Replace(this.GetMacroAsCommandlineParam(macro.Key), macro.Value);
            }

            IJVWorkspaceModelSinkCOM modelSink = ComSink;
            modelSink?.WriteToBuildMessageWindow(Environment.NewLine + "Start Post Build" + Environment.NewLine);
            Task.Factory.StartNew(() => ExecuteProcess.DoExecuteCommand(ExecuteProcess.PostStepType.Build, finalCommand, true, "End Post Build" + Environment.NewLine, projectItem.ProjectPath));
        }

        /// <summary>
        /// Builds the macro table from the ResEnvironmentMacros resource set in the invariant
        /// culture. Each entry's Value, not its resource key, is the macro name, and
        /// GetMacroContent supplies the text. Because Dictionary.Add is used, two resource entries
        /// with the same value would raise an ArgumentException. With
        /// setDirectoriesInQuotationMarks false, every value is returned unquoted.
        /// </summary>
        public Dictionary<string, string> GetAvailableProcessMacros(JVProjectItem projectItem, bool setDirectoriesInQuotationMarks)
        {
            Dictionary<string, string> availableMacros = new Dictionary<string, string>();
            foreach (object obj in ResEnvironmentMacros.ResourceManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, false))
            {
                // The resource set enumerates boxed DictionaryEntry values; this type test keeps
                // only those before the cast.
                if (obj.GetType() == typeof(System.Collections.DictionaryEntry))
                {
                    System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)obj;
                    string name = entry.Value.ToString();
                    if (!setDirectoriesInQuotationMarks)
                    {
                        availableMacros.Add(name, GetMacroContent(name, projectItem));
                    }
                    else
                    {
                        string content = GetMacroContent(name, projectItem);
                        // Only these four path macros get quotes. For example, an output path
                        // C:\My Out\ becomes "C:\My Out\" including the quote characters, while
                        // the project name stays bare.
                        if (name == ResEnvironmentMacros.APPLICATIONPATH ||
                            name == ResEnvironmentMacros.OUTPUTPATH ||
                            name == ResEnvironmentMacros.PROJECTPATH ||
                            name == ResEnvironmentMacros.WORKSPACEPATH)
                        {
                            availableMacros.Add(name, "\"" + content + "\"");
                        }
                        else
                        {
                            availableMacros.Add(name, GetMacroContent(name, projectItem));
                        }
                    }
                }
            }

            return availableMacros;
        }

        /// <summary>
        /// Resolves one macro name to text. The order of tests matters: APPLICATIONPATH needs no
        /// project and is answered first; with a null project every other name yields an empty
        /// string. Directory values are normalised to backslashes and end with exactly one
        /// backslash, because TrimEnd removes all trailing backslashes before one is added, so
        /// "C:\out\\" becomes "C:\out\".
        /// </summary>
        private string GetMacroContent(string macroName, JVProjectItem projectItem)
        {
            if (macroName == ResEnvironmentMacros.APPLICATIONPATH)
            {
                return JetFileUtils.JVGetPath(FolderID.Application).TrimEnd('\\') + "\\";
            }

            if (projectItem == null)
                return string.Empty;

            if (macroName == ResEnvironmentMacros.OUTPUTPATH)
            {
                // Forward slashes are converted before trimming. For example, an output folder
                // "bin/out/" becomes "bin\out\".
                return projectItem.OutputFolder.Replace('/', '\\').TrimEnd('\\') + "\\";
            }

            // The project's file name feeds three macros: PROJECTFILENAME returns the full name
            // with extension, PROJECTNAME the base name through GetBaseFilename, and PROJECTPATH
            // its directory.
            FileInfo projectFileInfo = new FileInfo(projectItem.ItemPath);
            if (macroName == ResEnvironmentMacros.PROJECTFILENAME)
            {
                return projectFileInfo.Name;
            }

            if (macroName == ResEnvironmentMacros.PROJECTNAME)
            {
                return JetFileUtils.GetBaseFilename(projectFileInfo.Name);
            }

            // When Directory is null this test fails and the code falls through to the workspace
            // checks, so the name finally resolves to an empty string.
            if (macroName == ResEnvironmentMacros.PROJECTPATH && projectFileInfo.Directory != null)
            {
                return projectFileInfo.Directory.FullName.TrimEnd('\\') + "\\";
            }

            // Returns a fixed literal rather than a value read at run time; CreateNewWorkspace and
            // AddNewCommunicationService write the same literal into the files they create.
            if (macroName == ResEnvironmentMacros.VERSIONNUMBER)
            {
                return "5.7.2.7013";
            }

            // The workspace macros are taken from the open workspace's file path, so they are only
            // reached when a project was given and the name matched none of the project macros
            // above.
            FileInfo workspaceFileInfo = new FileInfo(WorkspaceItem.ItemPath);
            if (macroName == ResEnvironmentMacros.WORKSPACEFILENAME)
            {
                return workspaceFileInfo.Name;
            }

            if (macroName == ResEnvironmentMacros.WORKSPACENAME)
            {
                return JetFileUtils.GetBaseFilename(workspaceFileInfo.Name);
            }


            if (macroName == ResEnvironmentMacros.WORKSPACEPATH && workspaceFileInfo.Directory != null)
            {
                return workspaceFileInfo.Directory.FullName.TrimEnd('\\') + "\\";
            }

            // Names in the resource set that none of the tests above handle resolve to empty text,
            // so their $(...) placeholders are removed from the command.
            return string.Empty;
        }

        /// <summary>
        /// Wraps a macro name in the placeholder syntax used by the post-step commands; for
        /// example, "OUTPUTPATH" becomes "$(OUTPUTPATH)".
        /// </summary>
        public string GetMacroAsCommandlineParam(string macroName)
        {
            return string.Format("$({0})", macroName);
        }

        #endregion

        /// <summary>
        /// Handles the native ObjectPoolLoaded event, which is subscribed when a workspace is
        /// created, loaded or shell-opened. For the STX JVER platform family it loads the project's
        /// alarm service file; for the vector variant it also reads the scrollbar and arrow sizes
        /// from JVER.xml. projectItem.IsLoading is set for the whole run, so handlers that check
        /// it, such as OnScrollbarInPercentChanged and AlarmColumnHeaderFontChanged, ignore the
        /// changes made here, and each return path below resets it.
        /// </summary>
        public void OnObjectPoolLoaded(ObjectPool objectPool)
		{
			if (objectPool == null)
				return;

			JVProjectItem projectItem = GetProjectFromGuid(objectPool.GetProjectGuid());
			if (projectItem == null)
				return;

			// Pools of projects outside the STX JVER family are ignored without touching
			// IsLoading.
			if (!PlatformIdentification.IsSTXJVERPlatform(projectItem.Platform, false))
				return;

			projectItem.IsLoading = true;

			projectItem.AlarmServiceFile.Load();

			if (!PlatformIdentification.IsJVERSTXVectorPlatform(projectItem.Platform))
			{
				projectItem.IsLoading = false;
				return;
			}

			// JVER.xml is expected in the same directory as the project file named by the object
			// pool, not in the project item's own path.
			string pathToJverXml = Path.GetDirectoryName(objectPool.GetProjectFullFileName()) + "\\JVER.xml";
			XmlDocument document = new XmlDocument();
			// If JVER.xml is missing or malformed, the exception is written to the console and the
			// method returns, so the project keeps its current scrollbar settings.
			try
			{
				document.Load(pathToJverXml);
			}

			catch (Exception e)
			{
				Console.WriteLine(e);
				projectItem.IsLoading = false;
				return;
			}

			// Takes the first Components element anywhere in the document, and both sizes default
			// to 100 percent when their attribute is absent.
			XmlElement xmlComponents = document.SelectSingleNode("descendant::Components") as XmlElement;

			int scrollbarSizeInPercent = XmlUtils.ReadAttributeAsInt(xmlComponents, ResXML.SCROLLBARSIZEINPERCENT, 100);
			int arrowSizeInPercent = XmlUtils.ReadAttributeAsInt(xmlComponents, ResXML.SCROLLBARARROWSIZEINPERCENT, 100);

			projectItem.SetScrollbarSizeAndArrowSizeInPercent(scrollbarSizeInPercent, arrowSizeInPercent);

			projectItem.IsLoading = false;
		}

		// Custom marshaller does not like virtual functions
		public override void SetComSink(IntPtr iUnknownSinkPtr)
		{
			// The base class stores the raw sink in _comSink; the typed cast is then cached for
			// ModelSink and is null if the sink does not implement IJVWorkspaceModelSinkCOM.
			base.SetComSink(iUnknownSinkPtr);
			m_ModelSink = _comSink as IJVWorkspaceModelSinkCOM;
		}

		/// <summary>
		/// Each read traces a Critical event when no sink has been set and then casts again, so
		/// methods that read ComSink several times pay that cost each time. Callers that check for
		/// null get null both for a missing sink and for a sink of the wrong type.
		/// </summary>
		public IJVWorkspaceModelSinkCOM ComSink
		{
			get
			{
				if (_comSink == null)
				{
					TraceSource.TraceEvent(TraceEventType.Critical, 0, "There's no event sink, please check installation.");
				}
				return _comSink as IJVWorkspaceModelSinkCOM;
			}
		}

		/// <summary>
		/// Set by the constructor to the last created Model; JVWorkspaceItemDelegates and several
		/// methods here (CreateNewWorkspace, RemoveFolder, CleanOutput, RemoveMacroFomEvent) reach
		/// the model through it instead of through this.
		/// </summary>
		public static Model Instance { get; private set; }

		/// <summary>
		/// Pools are looked up in the native manager by the project's Guid; a null project gives
		/// null without querying the manager.
		/// </summary>
		public ObjectPool GetObjectPool(JVProjectItem projectItem)
		{
			if (projectItem == null)
				return null;

			return NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(projectItem.Guid);
		}

		/// <summary>
		/// Throws instead of returning null when the item is missing or is not a mask file;
		/// otherwise it asks the project's pool for the native object keyed by the mask's Guid
		/// string.
		/// </summary>
		public ObjectPoolItem GetNativeMaskObject(JVWorkspaceItemBase maskItem)
		{
			if (maskItem == null || maskItem.ItemType != WorkspaceItemType.MaskFile)
			{
				throw new ArgumentException("A Mask item must be set, did you forgot ManagedComponentLoader()->OnObjectPoolLoaded ???");
			}

			return GetObjectPool(maskItem.Project).GetNativeMaskObject(maskItem.Guid.ToString());
		}

		/// <summary>
		/// Returns IntPtr.Zero when the pool holds no object for the mask. RemoveMacroFomEvent
		/// treats Zero as failure, while RemoveObjectFromParentItem passes the value on to the sink
		/// as it is.
		/// </summary>
		public IntPtr GetNativeMaskObjectPointer(JVWorkspaceItemBase maskItem)
		{
			ObjectPoolItem objectPoolItem = GetNativeMaskObject(maskItem);
			if (objectPoolItem == null)
				return IntPtr.Zero;

			return objectPoolItem.ObjectPtr;
		}

		/// <summary>
		/// The mask overload returns null when the pool has no native object for the mask; the two
		/// overloads below read ReferencedObjects straight from the object they are given.
		/// </summary>
		public Collection<ObjectPoolItem> GetChildObjects(JVWorkspaceItemBase maskItem)
		{
			ObjectPoolItem objectPoolItem = GetNativeMaskObject(maskItem);
			if (objectPoolItem == null)
				return null;

			Collection<ObjectPoolItem> poolItems = objectPoolItem.ReferencedObjects;

			return poolItems;
		}

		public Collection<ObjectPoolItem> GetChildObjects(JVObjectItem objectItem)
		{
			Collection<ObjectPoolItem> poolItems = objectItem.NativeObjectPoolItem.ReferencedObjects;

			return poolItems;
		}

		public Collection<ObjectPoolItem> GetChildObjects(ObjectPoolItem nativeItem)
		{
			Collection<ObjectPoolItem> poolItems = nativeItem.ReferencedObjects;

			return poolItems;
		}

		/// <summary>
		/// Links every mask file of the project to its native pool object. Entries from GetAllMasks
		/// that are not of type MaskFile are skipped, and a null project does nothing.
		/// </summary>
		internal void InitMaskObjectItems(JVProjectItem project)
		{
			if (project == null)
				return;

			foreach (JVFileItem maskItem in project.GetAllMasks())
			{
				if (maskItem.ItemType == WorkspaceItemType.MaskFile)
				{
					maskItem.SetObjectPoolItem(GetNativeMaskObject(maskItem));
				}
			}
		}

        /// <summary>
        /// Rewrites the mask file's RelatedObjectPool property with a relative path from the mask's
        /// folder to the project's pool file. For example, with the project file in c:\p and the
        /// mask in c:\p\a\b, the remainder "a\b" splits into 2 parts and the value becomes
        /// "./../../" plus the project base name and ResFile.EXT_JOP; a mask in the project folder
        /// itself gets "./" plus that file name. Missing files are skipped.
        /// </summary>
        public void RecalcMaskRelatedObjectPool(JVFileItem maskItem)
        {
            if (maskItem == null || (!File.Exists(maskItem.ItemPath)))
                return;

            string projectFolder = Path.GetDirectoryName(maskItem.Project.ItemPath);
            string maskFolder = Path.GetDirectoryName(maskItem.ItemPath);

            if (projectFolder != null && maskFolder != null)
            {
                // Both folders are lower-cased and use backslashes, so the comparison below
                // ignores case and slash style.
                projectFolder = projectFolder.Replace("/", "\\").ToLower();
                maskFolder = maskFolder.Replace("/", "\\").ToLower();

                int nDirsInBetween = 0;
                if (projectFolder != maskFolder)
                {
                    // The project folder may appear anywhere inside the mask folder; when it does
                    // not appear at all, the mask lies outside the project and its file is left
                    // unchanged.
                    int nMaskFolderIndex = maskFolder.IndexOf(projectFolder, StringComparison.Ordinal);
                    if (nMaskFolderIndex < 0)
                        return;

                    nDirsInBetween = maskFolder.Substring(nMaskFolderIndex + projectFolder.Length).TrimStart('\\').Split('\\').Length;
                }

                string pathToObjectPool = Path.GetFileNameWithoutExtension(maskItem.Project.ItemPath) + ResFile.EXT_JOP;
                for (int i = 0; i < nDirsInBetween; ++i)
                    pathToObjectPool = "../" + pathToObjectPool;
                pathToObjectPool = "./" + pathToObjectPool;

                XmlDocument document = new XmlDocument();
                try
                {
                    // A mask that cannot be parsed is traced and left as it is on disk.
                    document.Load(maskItem.ItemPath);
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.Message);
                    return;
                }

                if (document.DocumentElement == null)
                    return;

                // The path is relative to the document element; when the property is missing,
                // nothing is written, so the property is never created here.
                const string propOpXPath = "PropertySheets/PropertySheet[@Name='General']/Property[@Name='RelatedObjectPool']/Value";
                XmlNode relatedObjectPoolNode = document.DocumentElement.SelectSingleNode(propOpXPath);

                if (relatedObjectPoolNode != null)
                {
                    relatedObjectPoolNode.InnerText = pathToObjectPool;

                    try
                    {
                        // Overwrites the mask file in place; a save failure is only traced, and
                        // the node change made in memory above is lost.
                        XmlUtils.SaveFormatted(document, maskItem.ItemPath);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                }
            }
        }

		/// <summary>
		/// Asks the sink for a new mask's name and object ID. The out values are empty and 0 when
		/// there is no sink or the sink throws; those cases return false, and a throw is traced as
		/// Critical.
		/// </summary>
		public bool GetNewMaskInfo(Guid guidProject, MaskType maskType, out string sNewMaskName, out int nNewObjectID)
		{
			sNewMaskName = string.Empty;
			nNewObjectID = 0;
			if (ComSink == null)
				return false;

			try
			{
				ComSink.GetNewMaskInfo(guidProject, maskType, out sNewMaskName, out nNewObjectID);
				return true;
			}
			catch (Exception e)
			{
				TraceSource.TraceEvent(TraceEventType.Critical, 0, @"Internal error while getting informations for new mask. " + e);
			}
			
			return false;
		}

		/// <summary>
		/// When the current folder is restricted to the project and an active project with a path
		/// exists, it returns the current folder only if it starts with the project path, otherwise
		/// the project path. Both values are compared and returned lower-cased with backslashes.
		/// For example, with project "C:/Proj", "C:\Proj\Masks" gives "c:\proj\masks" and "D:\x"
		/// gives "c:\proj". In every other case JVEnvironment.ActualFolder is returned unchanged.
		/// </summary>
		public string GetActualFolder()
		{
			if (JVEnvironment.IsActualFolderRestrictedToProjectFolder && _workspaceItem != null && _workspaceItem.ActiveProject != null)
			{
				string projectPath = _workspaceItem.ActiveProject.ProjectPath;

				if (!string.IsNullOrEmpty(projectPath))
				{
					projectPath = projectPath.Replace('/', '\\').ToLower();

					string actualFolder = JVEnvironment.ActualFolder.Replace('/', '\\').ToLower();

					if (actualFolder.IndexOf(projectPath, StringComparison.Ordinal) == 0)
					{
						return actualFolder;
					}

					return projectPath;
				}	
			}

			return JVEnvironment.ActualFolder;
		}

		/// <summary>
		/// Null or empty input is ignored, so the stored folder keeps its previous value.
		/// </summary>
		public void SetActualFolder(string sActualFolder)
		{
			if (String.IsNullOrEmpty(sActualFolder))
				return;

			JVEnvironment.ActualFolder = sActualFolder;
		}

		/// <summary>
		/// Creates a new workspace
		/// </summary>
		/// <param name="sWorkspaceFile">File name of the workspace</param>
		public void CreateWorkspace(string sWorkspaceFile)
		{
			// Closes any open workspace with reason OpenNew, then builds the new one and saves it
			// right away with bSaveAllProjects false and bSilent true. OnItemLoaded then raises
			// ItemLoaded and sets the wait handle behind WaitForinitialitation.
			CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason.OpenNew);
			_workspaceItem = new JVWorkspaceItem(sWorkspaceFile);
			_workspaceItem.ActiveProjectChanged += OnActiveProjectChanged;
			_workspaceItem.Save(false, true);
			OnItemLoaded(_workspaceItem);

			ObjectPoolManager objectPoolManager = NativeComponents.GetObjectPoolMgr();
			// The manager may be null, in which case object pool loads are not handled.
			// CloseWorkspace removes this handler again, so each open and close pair subscribes
			// once.
			if (objectPoolManager != null)
				objectPoolManager.ObjectPoolLoaded += OnObjectPoolLoaded;
		}

		public event Action<JVProjectItem> ActiveProjectChanged;
		
		/// <summary>
		/// The sink is told first, with Guid.Empty for no active project, and the managed
		/// ActiveProjectChanged subscribers are told afterwards.
		/// </summary>
		private void OnActiveProjectChanged(JVProjectItem activeProject)
		{
			Guid newActiveProject = activeProject == null ? Guid.Empty : activeProject.Guid;
			ComSink.OnActiveProjectChanged(newActiveProject);
			
			ActiveProjectChanged?.Invoke(activeProject);
		}

		/// <summary>
		/// Open a workspace, if an workspace is open, all projects are closed first
		/// </summary>
		/// <param name="sWorkspaceFile"></param>
		/// <returns>true, if workspace was opened, else false</returns>
		public bool LoadWorkspace(string sWorkspaceFile, bool bForceRefreshViews)
		{
			// Passes true, so a successful load is reported to the sink through
			// OnAfterOpenWorkspace.
			return LoadWorkspace(sWorkspaceFile, bForceRefreshViews, true);
		}

		/// <summary>
		/// Opens a workspace file and returns whether it is open afterwards. Paths are compared
		/// with slashes normalised and case ignored, so "C:\W\a.jvw" and "c:/w/A.jvw" count as the
		/// same file; in that case it returns true without reloading or notifying anyone.
		/// </summary>
		public bool LoadWorkspace(string sWorkspaceFile, bool bForceRefreshViews, bool bFireFinishedEvent)
		{
			if (_workspaceItem != null)
			{
				string altWorkspaceFile = sWorkspaceFile.Replace("\\", "/");
				string curWorkspaceFile = _workspaceItem.ItemPath;
				curWorkspaceFile = curWorkspaceFile.Replace("\\", "/");

				if (altWorkspaceFile.Equals(curWorkspaceFile, StringComparison.OrdinalIgnoreCase))
					return true; // current workspace is the same like the new workspace
			}

			// The old workspace is closed before the file's existence is checked, so asking for a
			// missing file leaves no workspace open and returns false.
			CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason.OpenNew);

			if (!File.Exists(sWorkspaceFile))
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, "Cannot find file {0} open workspace failed.", sWorkspaceFile);
				return false;
			}

			// IsLoading suppresses OnProjectModifiedChanged notifications while projects load. It
			// is reset as soon as Load returns, whatever the result.
			IsLoading = true;

			_workspaceItem = new JVWorkspaceItem(sWorkspaceFile);
			_workspaceItem.ActiveProjectChanged += OnActiveProjectChanged;

			// The ObjectPoolLoaded handler is attached before Load runs, so pools loaded during
			// Load reach OnObjectPoolLoaded.
			ObjectPoolManager objectPoolManager = NativeComponents.GetObjectPoolMgr();
			if (objectPoolManager != null)
				objectPoolManager.ObjectPoolLoaded += OnObjectPoolLoaded;

			JVOpenResult res = _workspaceItem.Load();
			// IsLoading is cleared right after Load returns, whatever the result, so
			// OnProjectModifiedChanged notifications resume before the result is examined.
			IsLoading = false;
			switch (res)
			{
				// Cancel and Error both close the half-loaded workspace but with different
				// reasons, so OnCloseWorkspace subscribers can tell a user cancel from a load
				// failure; both return false.
				case JVOpenResult.Cancel:
				{
					CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason.Canceled);
					return false;
				}
				case JVOpenResult.Error:
				{
					CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason.LoadError);
					return false;
				}
				// Any other result counts as success. A sink exception in OnAfterOpenWorkspace is
				// only traced, and the method still returns true.
				default:
				{
					if (bFireFinishedEvent)
					{
						if (ComSink != null)
						{
							try
							{
								ComSink.OnAfterOpenWorkspace(sWorkspaceFile, bForceRefreshViews);
							}
							catch (Exception e)
							{
								TraceEvent(JVTraceEventType.Error, 0, @"Error while notify workspace open " + e.ToString().Replace('\n', ' '));
							}
						}
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Raises ItemLoaded for the open workspace and so sets the wait handle; the body of
		/// LoadWorkspace does not do this itself. With no workspace open, subscribers receive null
		/// and the handle is not set.
		/// </summary>
		public void FireOnObjectPoolsLoaded()
		{
			OnItemLoaded(_workspaceItem);
		}

		/// <summary>
		/// Close current workspace
		/// </summary>
		public void CloseWorkspace()
		{
			// Uses ClosedNormal as the reason for OnCloseWorkspace subscribers.
			CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason.ClosedNormal);
		}

		public void CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason reason)
		{
			//Clipboard

            if (Clipboard.ContainsData("JetViewSoft-DragInfo-Managed-XML") |
                Clipboard.ContainsData("JetViewSoft-DragInfo-XML") |
                Clipboard.ContainsData("JVS Objective Views") |
                Clipboard.ContainsData("JetViewSoft-DragInfo-Workspace-ItemBase") |
                Clipboard.ContainsData("LibMgrClientDataObject"))
            {
                // Any clipboard content in one of these five formats is dropped. The
                // non-short-circuit | evaluates all five checks, and this step runs even when no
                // workspace is open.
                Clipboard.Clear();
            }

			// With no workspace open, the method stops here, so the object pool and ExecuteProcess
			// handlers below are not detached in that case.
			if (_workspaceItem == null)
				return;

			// Detached first, so nothing during the close below reaches OnActiveProjectChanged.
			_workspaceItem.ActiveProjectChanged -= OnActiveProjectChanged;
				
			if (OnCloseWorkspace != null)
				OnCloseWorkspace(this, new WorkspaceEventArgs.WorkspaceCloseEventArgs(reason));

			foreach (JVProjectItem project in _workspaceItem.Projects)
			{
				// Every project's resource manager is disposed before the reference is dropped;
				// the projects stay in memory only through references held elsewhere.
				project.ResourceManager.Dispose();
			}

			_workspaceItem = null;

			// The sink is told after _workspaceItem is null, so calls it makes back into this
			// Model see no open workspace.
			if (ComSink != null)
			{
				ComSink.OnAfterCloseWorkspace();
			}

			ObjectPoolManager objectPoolManager = NativeComponents.GetObjectPoolMgr();
			if (objectPoolManager != null)
				objectPoolManager.ObjectPoolLoaded -= OnObjectPoolLoaded;

			// Both post-step line handlers are removed and their flags are reset. The next
			// StartPostBuild or StartPostDeployment call then subscribes again.
			ExecuteProcess.NewLineReceived -= this.PostDeploymentExecuteProcessNewLineReceived;
            ExecuteProcess.NewLineReceived -= this.PostBuildExecuteProcessNewLineReceived;

			_connectedToExecuteProcessHandler = false;
			_connectedToPostDeploymentHandler = false;
		}

		/// <summary>
		/// Save a workspace to file
		/// </summary>
		/// <param name="bSaveAllProjects">
		/// true, if all project must be saved
		/// </param>
		/// <param name="bSilent"></param>
		/// <returns>
		/// true, if successfull
		/// </returns>
		public bool SaveWorkspace(bool bSaveAllProjects, bool bSilent)
		{
			// Returns true when no workspace is open. When all projects are to be saved, the views
			// are asked to refresh with a null item and the Other hint, even if nothing was saved.
			bool result = true;

			if (_workspaceItem != null)
				result = _workspaceItem.Save(bSaveAllProjects, bSilent);

			if (bSaveAllProjects)
			{
				UpdateItemView(this, null, ViewUpdateHint.Other);
			}

			return result;
		}

		/// <summary>
		/// Saves a project to file
		/// </summary>
		/// <param name="guidProject">Guid of the project</param>
		/// <param name="bSilent"></param>
		/// <param name="saveNativeItems">Whether or not to save native items (e.g. ObjectPool)</param>
		/// <param name="isAutoSave">Whether or not the save is an auto save</param>
		/// <returns>true, if successfull</returns>
		public bool SaveProject(Guid guidProject, bool bSilent, bool saveNativeItems, bool isAutoSave)
		{
			// Returns false when no workspace is open; otherwise the workspace decides, including
			// whether native items such as the object pool are written.
			return _workspaceItem != null && _workspaceItem.SaveProject(guidProject, bSilent, saveNativeItems, isAutoSave);
		}

		/// <summary>
		/// Traces an error when no workspace is open; an unknown guid gives a null project, which
		/// InitMaskObjectItems ignores.
		/// </summary>
		public void InitAllProjectMasks(Guid guidProject)
		{
			if (_workspaceItem == null)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"No workspace loaded");
				return;
			}

			InitMaskObjectItems(_workspaceItem.GetProjectFromGuid(guidProject));
		}

		/// <summary>
		/// Retrieve the file name of the workspace
		/// </summary>
		/// <returns></returns>
		public string GetWorkspacePath()
		{
			if (_workspaceItem == null)
				return string.Empty;

			return _workspaceItem.ItemPath;
		}

		/// <summary>
		/// Retrieve all guids of all projects of a workspace
		/// </summary>
		/// <returns>
		/// IEnumerator, which points to an ArrayList, which holds all guids of all projects in the current workspace
		/// </returns>
		public IEnumerator GetAllProjectGuids()
		{
			// The guids are copied into an ArrayList and its non-generic enumerator is returned,
			// so COM callers walk a snapshot that later workspace changes do not affect. The same
			// pattern is used by the other IEnumerator-returning methods below.
			ArrayList result = new ArrayList();

			if (_workspaceItem != null)
			{
				foreach (Guid guid in _workspaceItem.GetAllProjectGuids())
				{
					result.Add(guid);
				}
			}

			return result.GetEnumerator();
		}

		/// <summary>
		/// Only checks that a workspace object exists, not that it loaded successfully.
		/// </summary>
		public bool IsValidWorkspace()
		{
			return _workspaceItem != null;
		}

		public JVProjectItem GetProjectFromGuid(Guid guidProject)
		{
			if (_workspaceItem == null)
				return null;

			return _workspaceItem.GetProjectFromGuid(guidProject);
		}

		/// <summary>
		/// Retrieve the guid of the visualisation folder of a project
		/// </summary>
		/// <param name="guidProject">project guid</param>
		/// <returns>Guid of the visualisation folder, if a folder was found, Guid.Empty otherwise</returns>
		public Guid GetVisuNodeGuid(Guid guidProject)
		{
			// Returns Guid.Empty when no workspace is open, the project is unknown or it has no
			// visualisation folder.
			if (_workspaceItem != null)
			{
				JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject);
				if (projectItem != null && projectItem.VisuFolderItem != null)
					return projectItem.VisuFolderItem.Guid;
			}

			return Guid.Empty;
		}

		public string GetProjectPath(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetProjectPath(guidProject);
			}

			return String.Empty;
		}

		public PlatformType GetProjectPlatform(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetProjectPlatform(guidProject);
			}

			// With no workspace open, StxU is returned rather than an error value, so callers
			// cannot tell that case from a real StxU project.
			return PlatformType.StxU;
		}

		/// <summary>
		/// Maps the project's platform to its template's name; an empty string means no workspace
		/// or no template for that platform.
		/// </summary>
		public string GetProjectPlatformName(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(GetProjectPlatform(guidProject));
				if (platformTemplate != null)
				{
					return platformTemplate.Name;
				}
			}

			return String.Empty;
		}

		public void SetProjectPlatform(Guid guidProject, PlatformType platform)
		{
			if (_workspaceItem != null)
			{
				_workspaceItem.SetProjectPlatform(guidProject, platform);
			}
		}

		/// <summary>
		/// Retrieve Guid of the active project (that's the project, which has the focus, because it clicked)
		/// </summary>
		/// <returns></returns>
		public Guid GetActiveProjectGuid()
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetActiveProjectGuid();
			}

			return Guid.Empty;
		}

		public JVProjectItem GetActiveProject()
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.ActiveProject;
			}

			return null;
		}

		/// <summary>
		/// Retrieve a project guid from a child (mask or commservice) guid
		/// </summary>
		/// <param name="guidChild"></param>
		/// <returns></returns>
		public Guid GetProjectGuidFromChildGuid(Guid guidChild)
		{
			// Returns Guid.Empty when no workspace is open; otherwise the workspace maps the child
			// item to the project that holds it.
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetProjectGuidFromChildGuid(guidChild);
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Verify the system files of a project
		/// </summary>
		/// <param name="guidProject"></param>
		public void VerifySystemFiles(Guid guidProject)
		{
			// Does nothing when no workspace is open or the guid matches no project.
			if (_workspaceItem == null)
				return;

			JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject);
			if (projectItem != null)
			{
				projectItem.VerifySystemFiles();
			}
		}

		/// <summary>
		/// Check for invalid times in all source files
		/// </summary>
		/// <param name="guidProject"></param>
		/// <returns></returns>
		public bool HasFilesSavedAfterLastCompile(Guid guidProject)
		{
			// Returns true when there is no build record (GetLastBuildDateTime gives
			// DateTime.MinValue) or when any writable file item was written after the recorded
			// build finish time; the loop stops at the first such file. Items with an empty path
			// are skipped, and a file missing on disk reports a last write time in 1601, so it
			// never counts as newer.
			bool result = false;

			JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject);

			DateTime lastCompileTime = this.GetLastBuildDateTime(guidProject);
			if (lastCompileTime == DateTime.MinValue)
			{ //kleinstmöglicher Wert für DateTime
				result = true;
			}

			if (!result)
			{
				bool onlyWriteAbleFileItems = true; 

				List<JVFileItem> fileItemsToCheck = new List<JVFileItem>();
				projectItem.GetFileItems(onlyWriteAbleFileItems, fileItemsToCheck);

				foreach (JVFileItem fileItem in fileItemsToCheck)
				{
					if (!string.IsNullOrEmpty(fileItem.ItemPath))
					{
						FileInfo info = new FileInfo(fileItem.ItemPath);
						if (lastCompileTime < info.LastWriteTime)
						{
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the BuildTime-Finished attribute of the JVER-Build root in
		/// &lt;ProjectPath&gt;\obj\ with the build result file name, parsed with the current
		/// culture. A missing file, missing node or unparsable value all leave DateTime.MinValue,
		/// which HasFilesSavedAfterLastCompile treats as never built.
		/// </summary>
		public DateTime GetLastBuildDateTime(Guid guidProject)
		{
			DateTime dateTime = DateTime.MinValue;

			if (_workspaceItem != null)
			{
				string buildFilePath = Path.Combine(_workspaceItem.GetProjectFromGuid(guidProject).ProjectPath, "obj", ResFile.BuildResult_xml_file);
				if (File.Exists(buildFilePath))
				{
					XmlDocument document = new XmlDocument();
					try
					{
						document.Load(buildFilePath);
						dateTime = DateTime.Parse(document.SelectSingleNode("JVER-Build").Attributes.GetNamedItem("BuildTime-Finished").Value);
					}
					catch (Exception)
					{

					}
				}
			}

			return dateTime;
		}
		/// <summary>
		/// Check, if a project is modified
		/// </summary>
		/// <param name="guidProject"></param>
		/// <returns></returns>
		public bool IsProjectModified(Guid guidProject)
		{
			// False when no workspace is open; otherwise the workspace reports the project's
			// modified flag.
			return _workspaceItem != null && _workspaceItem.IsProjectModified(guidProject);
		}

		public void SetProjectModified(Guid guidProject, bool bModified)
		{
			if (_workspaceItem != null)
			{
				_workspaceItem.SetProjectModified(guidProject, bModified);
			}
		}

		/// <summary>
		/// Returns false when there is no workspace, no such project or no alarm service file;
		/// otherwise it reports the file's own Modified flag, which is separate from the project's
		/// flag.
		/// </summary>
		public bool IsAlarmServiceModified(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject);
				if (projectItem != null && projectItem.AlarmServiceFile != null) 
					return projectItem.AlarmServiceFile.Modified;
			}

			return false;
		}

		/// <summary>
		/// Silently does nothing when the project or its alarm service file cannot be found.
		/// </summary>
		public void SetAlarmServiceModified(Guid guidProject, bool bModified)
		{
			if (_workspaceItem != null)
			{
				JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject);
				if (projectItem != null && projectItem.AlarmServiceFile != null)
					projectItem.AlarmServiceFile.Modified = bModified;
			}
		}

		/// <summary>
		/// Retrieve a guid from a project file path
		/// </summary>
		/// <param name="sProjectPath"></param>
		/// <returns>guid, if a project was found with that file path, Guid.Empty otherwise</returns>
		public Guid GetGuidFromProjectPath(string sProjectPath)
		{
			// Returns Guid.Empty when no workspace is open or no project has that file path.
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetGuidFromProjectPath(sProjectPath);
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Retrieve all guids from masks of a project
		/// </summary>
		/// <param name="guidProject"></param>
		/// <returns>
		/// IEnumerator, pointing to an ArrayList, which holds all guids of all masks found
		/// </returns>
		public IEnumerator GetMasksFromProject(Guid guidProject)
		{
			// Only the guids of the masks are returned, copied into an ArrayList snapshot.
			ArrayList result = new ArrayList();

			if (_workspaceItem != null)
			{
				foreach (JVWorkspaceItemBase item in _workspaceItem.GetMasksFromProject(guidProject))
				{
					result.Add(item.Guid);
				}
			}

			return result.GetEnumerator();
		}

		/// <summary>
		/// Retrieve a list of guids of files of a project
		/// </summary>
		/// <param name="guidProject"></param>
		/// <param name="recursive"></param>
		/// <returns></returns>
		public IEnumerator GetFileItemsFromProject(Guid guidProject, bool recursive)
		{
			// recursive is passed through to the workspace, which decides whether files in
			// subfolders are included.
			ArrayList result = new ArrayList();

			if (_workspaceItem != null)
			{
				foreach (JVFileItem fileItem in _workspaceItem.GetFileItemsFromProject(guidProject, recursive))
				{
					result.Add(fileItem.Guid);
				}
			}

			return result.GetEnumerator();
		}

		/// <summary>
		/// Gets all file items of the type "ft" in this project
		/// </summary>
		/// <param name="ft"></param>
		/// <param name="recursive"></param>
		/// <returns></returns>
		public List<JVFileItem> GetFileItemsByType(JVProjectItem projectItem, WorkspaceItemType ft, bool recursive)
		{
			// With no workspace open, a new empty list is returned instead of null, so callers can
			// iterate without a check.
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetFileItemsByType(projectItem, ft, recursive);
			}

			return new List<JVFileItem>();
		}

		/// <summary>
		/// Does nothing without a workspace; the open workspace adds the file under parentItem.
		/// Unlike the three-argument AddFile below, no copy or view update happens here.
		/// </summary>
		public void AddFile(JVProjectItem projectItem, JVWorkspaceItemBase parentItem, string fileName)
		{	
			if (_workspaceItem == null)
			{
				return;
			}

			_workspaceItem.AddFile(projectItem, parentItem, fileName);
		}

		/// <summary>
		/// newFolderItem is set to null first, so it stays null when no workspace is open.
		/// </summary>
		public void AddFolder(JVWorkspaceItemBase parentItem, string folderName, bool useExistingFolder, out JVFileItem newFolderItem)
		{
			newFolderItem = null;

			if (_workspaceItem == null)
			{
				return;
			}

			_workspaceItem.AddFolder(parentItem, folderName, useExistingFolder, out newFolderItem);
		}

		/// <summary>
		/// Creates a new mask. The Guid is generated here and passed to the sink, so the native
		/// file and the managed item share it. The managed item exists only when the sink reports
		/// success; otherwise null is returned. A project parent places the item in the project
		/// itself for the ISO designer and in its visualisation folder otherwise. Exceptions are
		/// traced and rethrown.
		/// </summary>
		public JVFileItem AddNewMask(JVProjectItem projectItem, JVWorkspaceItemBase parentItem, string newMaskFileName, MaskType maskType, string objectName, int objectID, JVDisplayType displayType)
		{
			try
			{
				Guid newMaskGuid = Guid.NewGuid();

				if (ComSink.OnCreateNewMaskFile(projectItem.Guid, newMaskFileName, maskType, objectName, objectID, newMaskGuid, displayType))
				{
					JVFileItem newMaskItem = new JVFileItem(parentItem, newMaskFileName, null, WorkspaceItemType.Unknown) { Guid = newMaskGuid };
					if (parentItem is JVProjectItem)
					{
						if (JVEnvironment.IsISODesigner)
						{
							(parentItem as JVProjectItem).Items.Add(newMaskItem);
						}
						else
						{
							(parentItem as JVProjectItem).VisuFolderItem.Items.Add(newMaskItem);
						}
					}
					else
					{
						parentItem.Items.Add(newMaskItem);
					}
					return newMaskItem;
				}

				return null;
			}
			catch (Exception e)
			{
				Trace.TraceError(e.Message);
				throw;
			}
		}

		public bool SetActiveMask(JVFileItem maskItem)
		{
			// Sets the mask as start page of the main display.
			return SetActiveMaskForDisplayType(maskItem, JVDisplayType.MainDisplay);
		}

        public bool SetActiveExtendedMask(JVFileItem maskItem)
        {
            // Sets the mask as start page of the extended display; this requires a multi-display
            // platform.
            return SetActiveMaskForDisplayType(maskItem, JVDisplayType.ExtendedDisplay);
        }

		/// <summary>
		/// Checks, in order, that the item is a mask, belongs to a project, is allowed as start
		/// page and, for the extended display, that the platform supports several displays; each
		/// failure is traced and returns false. IsAllowedAsStartPage runs outside the try block, so
		/// its exceptions reach the caller.
		/// </summary>
		public bool SetActiveMaskForDisplayType(JVFileItem maskItem, JVDisplayType displayType)
		{
			if (maskItem == null)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, @"Cannot set active mask. Invalid params.");
				return false;
			}

			if (maskItem.ItemType != WorkspaceItemType.MaskFile)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, @"Cannot set active mask. Only allowed form mask-objects.");
				return false;
			}

			if (maskItem.Project == null)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, @"Cannot set active mask. Mask must belong to a project.");
				return false;
			}

			if (!IsAllowedAsStartPage(maskItem))
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, @"This mask is not allowed as start-page.");
				return false;
			}

            if (displayType == JVDisplayType.ExtendedDisplay && !PlatformIdentification.IsMultiDisplayPlatform(maskItem.Project.PlatformType))
            {
                TraceSource.TraceEvent(TraceEventType.Error, 0, @"Set Active Extended Mask is only allowed on multi display platforms.");
                return false;
            }

            // Display types other than main and extended are rejected without a trace.
            if (displayType != JVDisplayType.MainDisplay && displayType != JVDisplayType.ExtendedDisplay)
            {
                return false;
            }

			try
			{
                if (displayType == JVDisplayType.MainDisplay)
                {
                    // The new start page is set before the sink is asked, and the sink may veto.
                    // For example, if mask B replaces mask A and OnActiveMaskChanged returns
                    // false, StartPage is set back to A and the method returns false.
                    JVFileItem oldMaskItem = maskItem.Project.StartPage;
                    maskItem.Project.StartPage = maskItem;
                    if (!ComSink.OnActiveMaskChanged(maskItem.Project.Guid, maskItem.Guid))
                    {
                        maskItem.Project.StartPage = oldMaskItem;
                        return false;
                    }
                }
                else if (displayType == JVDisplayType.ExtendedDisplay)
                {
                    // Same optimistic pattern for the extended display: the previous
                    // StartPageExtended is restored when the sink refuses.
                    JVFileItem oldExtendedMaskItem = maskItem.Project.StartPageExtended;
                    maskItem.Project.StartPageExtended = maskItem;
                    if (!ComSink.OnActiveExtendedMaskChanged(maskItem.Project.Guid, maskItem.Guid))
                    {
                        maskItem.Project.StartPageExtended = oldExtendedMaskItem;
                        return false;
                    }
                }
                else
                {
                    return false;
                }
			}
			catch (Exception e)
			{
				TraceSource.TraceEvent(TraceEventType.Critical, 0, @"Cannot set active mask {0}", e);
				return false;
			}

			// Mask icons are reset only after a change the sink accepted, so the tree can show the
			// new start page.
			ResetMaskIcons(maskItem.Project);
			
			return true;
		}

		/// <summary>
		/// Unlike the checks in SetActiveMaskForDisplayType, this throws for a null item, an item
		/// without a project, a non-mask item or a mask type the project's platform template does
		/// not list. The answer is the platform's AllowedAsStartPage flag for that mask type.
		/// </summary>
		public bool IsAllowedAsStartPage(JVFileItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			JVProjectItem projectItem = item.Project;
			if (projectItem == null)
				throw new ApplicationException("The item must belong to a project");

			if (item.ItemType != WorkspaceItemType.MaskFile)
				throw new ApplicationException("A Mask item was expected"); 

			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(projectItem.PlatformType);

			MaskInfo maskInfo;
			if (!platformTemplate.TryGetMaskInfo(item.MaskType, out maskInfo))
			{
				throw new ApplicationException(
					string.Format("A Mask of type {0} is not supported by platform {1}", item.MaskType, platformTemplate.Name));
			}

			return maskInfo.AllowedAsStartPage;
		}

		/// <summary>
		/// The view is refreshed only when the workspace reports that it renamed an item, and the
		/// refresh targets that item.
		/// </summary>
		public void ChangeDisplayName(string projectFullFileName, string oldName, string newName)
		{
			if (_workspaceItem == null)
				return;

			JVWorkspaceItemBase renamedItem;
			if (_workspaceItem.ChangeDisplayName(projectFullFileName, oldName, newName, out renamedItem) &&
			    OnNeedItemUpdate != null)
					OnNeedItemUpdate(this, new WorkspaceEventArgs.WorkspaceItemEventArgs(renamedItem, ViewUpdateHint.Other));
		}

		/// <summary>
		/// item may be null; SaveWorkspace passes null to request a refresh that is not tied to one
		/// item.
		/// </summary>
		public void UpdateItemView(object sender, JVItemBase item, ViewUpdateHint hint)
		{
			if (OnNeedItemUpdate != null)
				OnNeedItemUpdate(sender, new WorkspaceEventArgs.WorkspaceItemEventArgs(item, hint));
		}

		/// <summary>
		/// Finds the project by exact, case-sensitive comparison of its item path and adds a
		/// display from the template found by service ID and relative path. An unknown template
		/// ends the whole method. Unlike AddNewDisplay, the sink is not told about the new display.
		/// </summary>
		public void AddDisplay(string projectFullFileName, string serviceID_RelativePath, string newDisplayName, JVDisplayType displayType)
		{
			if (_workspaceItem == null)
			{
				return;
			}
			
			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				JVProjectItem projectItem = item as JVProjectItem;
				if (projectItem != null && projectItem.ItemPath == projectFullFileName)
				{
					JVDisplayTemplate displayTemplate;
					if (!JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(serviceID_RelativePath, out displayTemplate))
						return;

					projectItem.HardwareItem.DisplayListItem.AddDisplayDirectly(displayTemplate, newDisplayName, displayType, out JVDisplayItem unused);
				}
			}
		}

		/// <summary>
		/// Adds a controller linked to a tag database namespace to the project with the given guid.
		/// It returns false when the link yields no namespace, when a controller already links that
		/// namespace (case ignored), when no tag-data communication service template exists or when
		/// the controller cannot be created. On success the controller gets a unique name and the
		/// link, and ItemLoaded, OnNeedItemUpdate and OnHardwareAddedFromTagDB are raised in that
		/// order.
		/// </summary>
		public bool AddHardwareControllerFromTagDB(string sTagDBLink, Guid guidProject)
		{
			if (_workspaceItem == null)
			{
				return false;
			}
			
			foreach (JVItemBase workspaceChild in WorkspaceItem.Items)
			{
				JVProjectItem projectItem = workspaceChild as JVProjectItem;
				if (projectItem != null && projectItem.Guid == guidProject && projectItem.HardwareItem != null && projectItem.HardwareItem.DataSourceListItem.ControllerListItem != null)
				{
					string nameSpace = TagDBHelper.GetProjectNamespaceFromTagDBLink(guidProject, sTagDBLink);
					if (!String.IsNullOrEmpty(nameSpace))
					{
						// Check hardware/controller names 
						List<String> currentHardwareItemNames = new List<string>();
						bool bTagDBAlreadyLinked = false;
						
						// The names are collected before the new controller is added, so the new
						// controller's own initial name is not part of the uniqueness test below.
						foreach (JVControllerItem controller in projectItem.HardwareItem.DataSourceListItem.ControllerListItem.Items)
						{
							currentHardwareItemNames.Add(controller.Name);
							
							if (controller.ControllerData.UseTagDBLink && controller.ControllerData.TagDBLink.Equals(nameSpace, StringComparison.OrdinalIgnoreCase))
								bTagDBAlreadyLinked = true;
						}
						
						// Is TagDBLink already set?
						if (bTagDBAlreadyLinked)
							return false;
						
						// Add Controller
						JVCommServiceTemplate commServiceTemplate;
						if (!JVCommServiceTemplates.GetCommunicationServiceTemplate(JET32INTERFACEDotNet.JET32INTERFACE_TAG_DATA, out commServiceTemplate))
							return false;
						
						JVControllerItem newController = AddHardwareController(projectItem, nameSpace, commServiceTemplate);
						if (newController == null)
							return false;

						// Init name
						string sControllerName = nameSpace;
						bool bAlreadyExists = true;

						// Appends a counter until no existing name matches, ignoring case. For
						// example, with namespace "NS" and existing "NS" and "ns1": "NS" clashes
						// so "NS1" is tried, which matches "ns1", so "NS2" is tried, which is free
						// and is used.
						for (int i = 1; bAlreadyExists; ++i)
						{
							bAlreadyExists = false;
							foreach (string existingName in currentHardwareItemNames)
							{
								if (existingName.Equals(sControllerName, StringComparison.OrdinalIgnoreCase))
									bAlreadyExists = true;
							}

							if (!bAlreadyExists)
								break;

							sControllerName = nameSpace + i;
						}

						newController.Name = sControllerName;
						newController.ControllerData.ControllerName = sControllerName;
						newController.ControllerData.TagDBLink = nameSpace;
						newController.ControllerData.UseTagDBLink = true;
						
						// ItemLoaded is raised for the controller before the tree is updated, so
						// ItemLoaded subscribers see the final name and link.
						OnItemLoaded(newController);
						
						if (OnNeedItemUpdate != null)
						{
							OnNeedItemUpdate(this,
							                 new WorkspaceEventArgs.WorkspaceItemEventArgs(projectItem.HardwareItem.DataSourceListItem.ControllerListItem,
							                                            ViewUpdateHint.TreeViewItemInsert));
						}

                        if (OnHardwareAddedFromTagDB != null)
                            OnHardwareAddedFromTagDB(newController);
						
						TraceEvent(JVTraceEventType.Notification, 0, "A Hardware-Controller with a link to the Tag DB file was added successfully.");
						return true;
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Returns Guid.Empty when no workspace is open; otherwise the workspace resolves the file
		/// path within the given project.
		/// </summary>
		public Guid GetGuidFromPath(Guid guidProject, string sFilePath)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetGuidFromPath(guidProject, sFilePath);
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Returns an empty string when no workspace is open or the workspace cannot map the guid.
		/// </summary>
		public string GetPathFromGuid(Guid guidItem)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetPathFromGuid(guidItem);
			}

			return string.Empty;
		}

		/// <summary>
		/// Returns Guid.Empty when no workspace is open.
		/// </summary>
		public Guid GetStartPage(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetStartPage(guidProject);
			}

			return Guid.Empty;
		}

		/// <summary>
		/// False when no workspace is open; otherwise the workspace reports whether the start page
		/// was set.
		/// </summary>
		public bool SetStartPage(Guid guidProject, Guid guidItem)
		{
			return _workspaceItem != null && _workspaceItem.SetStartPage(guidProject, guidItem);
		}

        /// <summary>
        /// Extended display counterpart of SetStartPage, with the same false result when no
        /// workspace is open.
        /// </summary>
        public bool SetStartPageExtended(Guid guidProject, Guid guidItem)
        {
            return _workspaceItem != null && _workspaceItem.SetStartPageExtended(guidProject, guidItem);
        }

		/// <summary>
		/// Returns an empty string when no workspace is open.
		/// </summary>
		public string GetProjectOutputFolder(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetProjectOutputFolder(guidProject);
			}
			return String.Empty;
		}

		/// <summary>
		/// False when no workspace is open; the flags tell the workspace which kinds of children
		/// count.
		/// </summary>
		public bool HasChildren(Guid guidParent, WSPChildFlags flags)
		{
			return _workspaceItem != null && _workspaceItem.HasChildItems(guidParent, flags);
		}

		/// <summary>
		/// Looks the mask up in the item cache and returns the guid of its communication service,
		/// optionally inherited from an ancestor; Guid.Empty means none was found.
		/// </summary>
		public Guid GetMaskCommService(Guid guidMask, bool tryParentIfNotAvailable)
		{
			if (_workspaceItem != null)
			{
				JVWorkspaceItemBase maskItem = _workspaceItem.GetFromItemCache(guidMask);
				JVWorkspaceItemBase commServiceItem = this.GetCommService(maskItem, tryParentIfNotAvailable);
				if (commServiceItem != null) 
					return commServiceItem.Guid;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Returns the item's own communication service if it has one. Otherwise, when allowed, it
		/// recurses to the parent, so for mask, folder and project it stops at the first level that
		/// has one. A parent that is not a JVWorkspaceItemBase ends the search with null.
		/// </summary>
		private JVWorkspaceItemBase GetCommService(JVWorkspaceItemBase item, bool tryParentIfNotAvailable)
		{
			if (item == null)
				return null;

			JVWorkspaceItemBase commServiceItem = item.CommServiceFile;
			if (commServiceItem != null)
				return commServiceItem;

			if (tryParentIfNotAvailable && item.Parent != null)
			{
				JVWorkspaceItemBase parent = item.Parent as JVWorkspaceItemBase;
				if (parent != null)
					return GetCommService(parent, true);
			}

			return null;
		}

		/// <summary>
		/// Reads the hardware file from disk on every call and returns the OuterXml of the Hardware
		/// element with the given name. If the first match has no Properties/Property children,
		/// every element with that name is searched for the first one that has some, so a duplicate
		/// empty entry does not hide the populated one. The result is string.Empty when the project
		/// or hardware item is missing, and null when nothing is found or loading fails.
		/// </summary>
		public string GetControllerXmlNode(Guid guidProject, string controllerName)
		{
			JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject) as JVProjectItem;
			if (projectItem == null || projectItem.HardwareItem == null)
				return string.Empty;

			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(projectItem.HardwareItem.ItemPath);
				XmlNode controllerNode = document.SelectSingleNode(String.Format("//HardwareList/Hardware[@Name='{0}']", controllerName));
				if (controllerNode != null)
				{
					XmlNodeList properties = controllerNode.SelectNodes("Properties/Property");
					if (properties != null && properties.Count < 1)
					{
						//re-find the node with data in case of duplicated name  
						controllerNode = null;
						XmlNodeList allCorrespondingControllerNodes = document.SelectNodes(String.Format("//HardwareList/Hardware[@Name='{0}']", controllerName));
						if (allCorrespondingControllerNodes != null)
						{
							foreach (XmlNode nodeItem in allCorrespondingControllerNodes)
							{
								properties = nodeItem.SelectNodes("Properties/Property");
								if (properties != null && properties.Count > 0)
								{
									controllerNode = nodeItem;
									break;
								}
							}
						}
					}

					if (controllerNode != null)
					{
						return controllerNode.OuterXml;
					}
				}
			}
			catch (Exception exc)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, "Error loading hardwareXmlNode \n" + exc.Message);
			}
	
			return null;
		}

		/// <summary>
		/// Matches the guid attribute against Guid.ToString(), which yields the lower-case
		/// hyphenated form, so the attribute must be stored in exactly that form to be found. The
		/// return values follow the name-based overload.
		/// </summary>
		public string GetControllerXmlNode(Guid guidProject, Guid guidHardware)
		{
			JVProjectItem projectItem = _workspaceItem.GetProjectFromGuid(guidProject) as JVProjectItem;
			if (projectItem == null)
				return string.Empty;

			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(projectItem.HardwareItem.ItemPath);
				XmlNode controllerNode = document.SelectSingleNode(String.Format("//HardwareList/Hardware[@guid='{0}']", guidHardware));
				if (controllerNode != null)
				{
					return controllerNode.OuterXml;
				}
			}
			catch (Exception exc)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, "Error loading hardwareXmlNode \n" + exc.Message);
			}

			return null;
		}

		/// <summary>
		/// Returns Unknown when no workspace is open.
		/// </summary>
		public WorkspaceItemType GetItemType(Guid guidFile)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetItemType(guidFile);
			}

			return WorkspaceItemType.Unknown;
		}

		/// <summary>
		/// Returns MaskType.Unknown when no workspace is open.
		/// </summary>
		public MaskType GetMaskType(Guid guidFile)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetMaskType(guidFile);
			}

			return MaskType.Unknown;
		}

		/// <summary>
		/// Get a IEnumerator with names of controllers
		/// </summary>
		/// <param name="guidProject"></param>
		/// <param name="serviceMustBeEnabled"></param>
		/// <returns></returns>
		public IEnumerator GetControllerNames(Guid guidProject, bool serviceMustBeEnabled)
		{
			// With serviceMustBeEnabled, the workspace filters out controllers whose communication
			// service is disabled; the names are returned as an ArrayList snapshot.
			ArrayList result = new ArrayList();

			if (_workspaceItem != null)
			{
				foreach (string name in _workspaceItem.GetControllerNames(guidProject, serviceMustBeEnabled))
				{
					result.Add(name);
				}
			}

			return result.GetEnumerator();
		}

		public bool IsCommServiceOfControllerEnabled(Guid guidProject, string controllerName)
		{
			// False when no workspace is open.
			return _workspaceItem != null && _workspaceItem.IsCommServiceOfControllerEnabled(guidProject, controllerName);
		}

		public string GetControllerServiceID(Guid guidProject, string controllerName)
		{
			// Returns an empty string when no workspace is open.
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetControllerServiceID(guidProject, controllerName);
			}

			return string.Empty;
		}

		/// <summary>
		/// Accepts the guid of a project or of any item in it: non-project items are mapped to
		/// their project before the deployment options are read. null means no workspace, an
		/// unknown guid or no project.
		/// </summary>
		public IDeploymentOptions GetDeploymentSettings(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				JVWorkspaceItemBase parent = _workspaceItem.GetFromItemCache(guidProject);
				if (parent == null)
					return null;

				if (parent.ItemType != WorkspaceItemType.Project)
				{
					parent = parent.Project;
				}

				JVProjectItem projectItem = parent as JVProjectItem;
				if (projectItem == null)
					return null;

				return projectItem.ProjectUserOptions.DeploymentOptions;
			}

			return null;
		}

		/// <summary>
		/// Accepts any item guid and uses that item's project. The options are always saved, even
		/// when setting the list failed, because Save is evaluated before result in the final
		/// expression; the method returns true only if both steps succeed. Exceptions are traced
		/// and return false.
		/// </summary>
		public bool SetLanguagesNotToDeploy(Guid guidProject, string languageIDsNotToDeploy)
		{
			if (_workspaceItem != null)
			{
				JVWorkspaceItemBase item = _workspaceItem.GetFromItemCache(guidProject);
				if (item == null)
					return false;

				JVProjectItem projectItem = item.Project;
				if (projectItem == null)
					return false;

				bool result;
				try
				{
					result = projectItem.ProjectUserOptions.SetLanguagesNotToDeploy(languageIDsNotToDeploy, true);
					result = projectItem.ProjectUserOptions.Save(projectItem.ItemPath, projectItem.PlatformType) && result;
					return result;
				}
				catch(Exception e)
				{
					TraceSource.TraceEvent(TraceEventType.Error, 0, @"Cannot save DeploymentOptions " + e.Message, e);
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Traces an error and returns false when no workspace is open; otherwise the workspace
		/// cleans the project's output.
		/// </summary>
		public bool CleanOutput(Guid guidProject)
		{
			if (_workspaceItem != null)
			{
				return _workspaceItem.CleanOutput(guidProject);
			}

			Model.Instance.TraceEvent(JVTraceEventType.Error, 0, "Cannot clean output folder, no workspace loaded");
			return false;
		}

		/// <summary>
		/// When the parent is a project with a visualisation folder, the mask is attached to that
		/// folder instead. The result only tells whether JVFileItem.CreateMask produced an item.
		/// </summary>
		public bool AddExistingMask(Guid guidParent, string filePath, MaskType mt)
		{
			JVWorkspaceItemBase parentItem = _workspaceItem.GetFromItemCache(guidParent);
			if (parentItem == null)
				return false;

			JVProjectItem projectItem = parentItem as JVProjectItem;
			if (projectItem != null && projectItem.VisuFolderItem != null)
				parentItem = projectItem.VisuFolderItem;

			FileInfo fi = new FileInfo(filePath);
			JVFileItem newItem = JVFileItem.CreateMask(parentItem, mt, filePath);
			return newItem == null ? false : true;
		}

		public bool AddNewFile(Guid guidParent, string sFullFilePath, WorkspaceItemType ft)
		{
			return false;
		}

		/// <summary>
		/// The event type is cast numerically, so each JVTraceEventType value must equal the
		/// TraceEventType value it stands for.
		/// </summary>
		public void TraceEvent(JVTraceEventType eventType, int id, string message)
		{
			TraceSource.TraceEvent((TraceEventType)eventType, id, message);
		}

		public void AddDocFormatCompatibilityInfo(Guid guidProject, string sFileName, int nKey, int nRelevance, string xPath)
		{
			// The project is looked up with FindProjectByGuid; an unknown guid is ignored.
			JVProjectItem projectItem = _workspaceItem.FindProjectByGuid(guidProject);
			if (projectItem != null)
			{
				projectItem.AddDocFormatCompatibilityInfo(sFileName, nKey, nRelevance, xPath);
			}
		}

		public void ScanAllProjectFilesForCompatibilityInfo(Guid guidProject)
		{
			// The project scans its own files; an unknown guid does nothing.
			JVProjectItem projectItem = _workspaceItem.FindProjectByGuid(guidProject);
			if (projectItem != null)
			{
				projectItem.ScanAllProjectFilesForCompatibilityInfo();
			}
		}

		public void OnVariablesAddedFromExternalDataItems(string xmlData)
		{
            // Raises OnVariableAddedFromExternalDataItems with the unparsed XML; with no
            // subscribers the data is dropped.
            if (OnVariableAddedFromExternalDataItems != null)
                OnVariableAddedFromExternalDataItems(this, new WorkspaceEventArgs.AddVariableToComponentEventArgs(xmlData));
		}

		public JVFileItem GetFileItemFromGuid(Guid guidItem)
		{
			// Returns null when no workspace is open or no file item has that guid.
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetFileItemFromGuid(guidItem);
			}

			return null;
		}

		public JVWorkspaceItemBase GetItemFromGuid(Guid guidItem)
		{
			// Uses the workspace's item cache, so any item type with that guid can be returned.
			if (_workspaceItem != null)
			{
				return _workspaceItem.GetFromItemCache(guidItem);
			}

			return null;
		}

		/// <summary>
		/// Skipped entirely while LoadWorkspace is loading. Otherwise the sink is told first; a
		/// sink exception is traced but does not stop the view refresh for the project item.
		/// </summary>
		public void OnProjectModifiedChanged(JVProjectItem projectItem, bool bIsModified)
		{
			if (IsLoading)
				return;

			// Notify view that an item has changed
			try
			{
				if (ComSink != null)
				{
					ComSink.OnProjectModifiedChanged(projectItem.Guid, bIsModified);
				}
			}
			catch (Exception e)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Error while notify project changed " + e.ToString().Replace('\n', ' '));
			}

			if (OnNeedItemUpdate != null) 
				OnNeedItemUpdate(this, new WorkspaceEventArgs.WorkspaceItemEventArgs(projectItem, ViewUpdateHint.Other));
		}

		public void SaveDisplays(JVProjectItem project)
		{
			// The sink saves the displays of the project identified by its Guid.
			ComSink.SaveDisplays(project.Guid);
		}

		/// <summary>
		/// Fixed width value for tree items, independent of the workspace.
		/// </summary>
		public int DefaultTreeItemWidth
		{
			get => 16;
		}

		/// <summary>
		/// Fixed background colour for the tree view.
		/// </summary>
		public Color TreeViewBackColor
		{
			get => Color.White;
		}

		/// <summary>
		/// Returns null when no handler is attached; with several handlers, only the last handler's
		/// image is returned.
		/// </summary>
		public Image GetIcon(JVItemBase item)
		{
			if (OnGetIcon != null)
			{
				return OnGetIcon(this, new WorkspaceEventArgs.WorkspaceItemEventArgs(item, ViewUpdateHint.Other));
			}

			return null;
		}

		/// <summary>
		/// Does nothing when no workspace is open.
		/// </summary>
		public void ResetMaskIcons(JVProjectItem projectItem)
		{
			if (_workspaceItem == null)
			{
				return;
			}

			_workspaceItem.ResetMaskIcons(projectItem);
		}

		/// <summary>
		/// Creates a new empty workspace file, if file already exists, it will be overwritten. 
		/// It makes no sense to load a new and empty file
		/// </summary>
		/// <param name="sWorkspaceFile"></param>
		/// <returns></returns>
		public bool CreateNewWorkspace(string sWorkspaceFile)
		{
			// Writes a new, minimal workspace file without opening it, overwriting an existing
			// one. A missing directory is created and checked again. The root gets Name from the
			// file name without extension (C:\ws\plant.jvw gives "plant"), the fixed product
			// literal and an empty ActiveProject placeholder. Returns false on any failure.
			if (String.IsNullOrEmpty(sWorkspaceFile))
				return false;

			string dirName = Path.GetDirectoryName(sWorkspaceFile);
			if (dirName != null && !Directory.Exists(dirName))
			{
				try
				{
					Directory.CreateDirectory(dirName);
				}
				catch (Exception e)
				{
					Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, 
						@"Cannot Create folder for new workspace" + "\n" + e);
					return false;
				}

				if (!Directory.Exists(dirName))
				{
					Instance.TraceSource.TraceEvent(TraceEventType.Error, 0,
						@"Cannot create folder for the new workspace!");
					return false;
				}
			}

			XmlDocument document = new XmlDocument();
			document.LoadXml("<?xml version=\"1.0\"?><Workspace></Workspace>");

			// add attribute node "Name" ( = workspace name )
			XmlUtils.AddNodeAttribute(document.DocumentElement, ResXML.NAME, Path.GetFileNameWithoutExtension(sWorkspaceFile));

			// add attribute node "ProductVersion"
			XmlUtils.AddNodeAttribute(document.DocumentElement, ResXML.PRODUCTVERSION, "5.7.2.7013");

			// add attribute node "ActiveProject" ( = Path of active project in this workspace )
			// value will be filled in later, node is set here because of order of attributes
			XmlUtils.AddNodeAttribute(document.DocumentElement, ResXML.ACTIVEPROJECT, string.Empty);

			try
			{
				XmlUtils.SaveFormatted(document, sWorkspaceFile);
			}
			catch (Exception e)
			{
				TraceSource.TraceEvent(TraceEventType.Critical, 0, @"Cannot create a new workspace. {0}", e);
				return false;
			}
			return true;
		}

		public bool CanAddProject(string sName, string sFullPath)
		{
			// With no workspace open there is nothing to clash with, so true is returned.
			if (!IsValidWorkspace())
			{
				return true;
			}
			return WorkspaceItem.CanAddProject(sName, sFullPath);
		}

		/// <summary>
		/// Adds a communication service to a workspace item and creates a default logger file
		/// </summary>
		/// <param name="baseItem"></param>
		/// <param name="sExistingFile"></param>

		/// <returns></returns>
		public JVFileItem AddNewCommunicationService(
			JVWorkspaceItemBase baseItem,
			string sExistingFile)
		{
			// Attaches an existing communication service file directly under baseItem and makes it
			// that item's active service. It returns null when the project lacks hardware, a data
			// source list or a controller list. On success the project is marked modified and
			// ItemLoaded is raised for the new item.
			JVProjectItem projectItem = baseItem.Project;
			if (projectItem == null || projectItem.HardwareItem == null)
				return null;

			JVHardwareItem hardwareItem = projectItem.HardwareItem;
			if (hardwareItem.DataSourceListItem == null || hardwareItem.DataSourceListItem.ControllerListItem == null)
				return null;

			JVFileItem commServiceFileItem = new JVFileItem(baseItem, sExistingFile, null, WorkspaceItemType.Unknown);

			baseItem.Items.Add(commServiceFileItem);
			baseItem.CommServiceFile = commServiceFileItem;

			this.SetActiceCommService(commServiceFileItem);

			projectItem.IsModified = true;

			OnItemLoaded(commServiceFileItem);

			return commServiceFileItem;
		}

		/// <summary>
		/// Writes a new communication service file with one Service per controller and a tree
		/// layout for the first controller, saves it to disk, and only then creates the managed
		/// item. A project as base places the file under its visualisation folder. Save exceptions
		/// propagate, and no item is added in that case.
		/// </summary>
		public JVFileItem AddNewCommunicationService(
			JVWorkspaceItemBase baseItem,
			string commServiceFullFileName,
			List<JVControllerData> controllers)
		{
			JVProjectItem projectItem = baseItem.Project;
			if (projectItem == null || projectItem.HardwareItem == null)
				return null;

			JVHardwareItem hardwareItem = projectItem.HardwareItem;
			if (hardwareItem.DataSourceListItem == null || hardwareItem.DataSourceListItem.ControllerListItem == null)
				return null;

			// create a new xml document
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(String.Format("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" +
											   "<JetView-Communication-Services ProductVersion=\"{0}\" Version=\"1.2\"/>",
											   "5.7.2.7013"));
			}
			catch (Exception e)
			{
				throw new Exception("Cannot create a new XML-Document", e);
			}

			foreach (JVControllerData controller in controllers)
			{
				AddServiceToCommunicationService(controller, xmlDoc);
			}

			// With an empty controller list, the file has only its root element, with no Service
			// and no Layout.
			if (controllers.Count >= 1)
				AddLayoutToCommunicationService(controllers[0], xmlDoc);

			XmlUtils.SaveFormatted(xmlDoc, commServiceFullFileName);

			JVWorkspaceItemBase parent = baseItem;
			if (baseItem is JVProjectItem)
				parent = (baseItem as JVProjectItem).VisuFolderItem;

			JVFileItem commServiceFileItem = new JVFileItem(parent, commServiceFullFileName, null, WorkspaceItemType.Unknown);

			parent.Items.Add(commServiceFileItem);
			parent.CommServiceFile = commServiceFileItem;

			this.SetActiceCommService(commServiceFileItem);

			projectItem.IsModified = true;

			OnItemLoaded(commServiceFileItem);

			return commServiceFileItem;
		}

		/// <summary>
		/// LastChild is the root element because the XML declaration is the document's first child.
		/// Each service gets an enabled flag and one group named NewGroup1 with a 500 ms update
		/// interval and active set to 1.
		/// </summary>
		internal void AddServiceToCommunicationService(JVControllerData controller, XmlDocument xmlDoc)
		{
			// create a service node
			XmlElement service = xmlDoc.CreateElement("Service");
			xmlDoc.LastChild.AppendChild(service);

			XmlUtils.WriteAttribute(service, "Name", controller.ControllerName);
			XmlUtils.WriteAttribute(service, "ServerLabel", controller.ControllerName);

			// append properties
			XmlElement properties = xmlDoc.CreateElement("Properties");
			XmlUtils.CreateAndAppendProperty(properties, "Enabled", "1", true);
			// FirstChild is the Enabled property created on the line above, which receives its
			// DISPID attribute here.
			XmlUtils.WriteAttribute(properties.FirstChild, "DISPID", "ID_ENABLED");

			service.AppendChild(properties);

			// append groups
			XmlElement groups = xmlDoc.CreateElement("Groups");
			service.AppendChild(groups);

			XmlElement group = xmlDoc.CreateElement("Group");
			groups.AppendChild(group);
			XmlUtils.WriteAttribute(group, "Name", "NewGroup1");

			// group properties
			XmlElement groupProperties = xmlDoc.CreateElement("Properties");
			group.AppendChild(groupProperties);

			XmlUtils.WriteAttribute(
				XmlUtils.CreateAndAppendProperty(groupProperties, "Update Interval (ms)", "500", false),
				"DISPID", "ID_GROUP_UPDATE_INTERVAL");
			XmlUtils.WriteAttribute(
				XmlUtils.CreateAndAppendProperty(groupProperties, "Active", "1", false),
				"DISPID", "ID_GROUP_ACTIVE");
		}

		/// <summary>
		/// The tree keys are the lower-cased controller name with ".newgroup1" and
		/// ".newgroup1.tags" suffixes, matching the group created in
		/// AddServiceToCommunicationService. For a controller "PLC" the keys are "plc" and
		/// "plc.newgroup1" (expanded) and "plc.newgroup1.tags" (selected, collapsed).
		/// </summary>
		internal void AddLayoutToCommunicationService(JVControllerData controller, XmlDocument xmlDoc)
		{
			// create a service node
			XmlElement layout = xmlDoc.CreateElement("Layout");
			xmlDoc.LastChild.AppendChild(layout);

			// tree state
			XmlElement treeState = xmlDoc.CreateElement("TreeState");
			layout.AppendChild(treeState);

			XmlUtils.WriteAttribute(treeState, "TopItemKey", controller.ControllerName.ToLower());
			XmlUtils.WriteAttribute(treeState, "SelectedItemKey", controller.ControllerName.ToLower() + ".newgroup1.tags");

			XmlElement treeItems = xmlDoc.CreateElement("Items");
			treeState.AppendChild(treeItems);

			XmlElement item = xmlDoc.CreateElement("Item");
			treeItems.AppendChild(item);
			XmlUtils.WriteAttribute(item, "Key", controller.ControllerName.ToLower() + ".newgroup1");
			XmlUtils.WriteAttribute(item, "Expand", "1");

			item = xmlDoc.CreateElement("Item");
			treeItems.AppendChild(item);
			XmlUtils.WriteAttribute(item, "Key", controller.ControllerName.ToLower() + ".newgroup1.tags");
			XmlUtils.WriteAttribute(item, "Expand", "0");

			item = xmlDoc.CreateElement("Item");
			treeItems.AppendChild(item);
			XmlUtils.WriteAttribute(item, "Key", controller.ControllerName.ToLower());
			XmlUtils.WriteAttribute(item, "Expand", "1");
		}

		/// <summary>
		/// Sets the active comm service
		/// </summary>
		/// <param name="newActiveCommServiceItem">New active comm service</param>
		public void SetActiceCommService(JVFileItem newActiveCommServiceItem)
		{
			// The parent item becomes the owner of the service. A parent that is not a workspace
			// item raises ArgumentNullException, and an item without a project raises
			// ArgumentException. After the change the project is marked modified and the owner's
			// service icons are refreshed.
			JVWorkspaceItemBase serviceOwner = newActiveCommServiceItem.Parent as JVWorkspaceItemBase;
			if (serviceOwner == null)
				throw new ArgumentNullException("newActiveCommServiceItem", "Communication service must belong to a parent item");
			
			if (newActiveCommServiceItem.Project == null)
				throw new ArgumentException("Communication service must belong to an project");
			
			serviceOwner.CommServiceFile = newActiveCommServiceItem;
			newActiveCommServiceItem.Project.IsModified = true;
			serviceOwner.ResetCommServiceIcons();
		}

		/// <summary>
		/// Missing hardware or controller list also raise ArgumentNullException naming projectItem.
		/// The new controller is created by the controller list and the project is marked modified.
		/// </summary>
		public JVControllerItem AddHardwareController(JVProjectItem projectItem, string controllerName, JVCommServiceTemplate commServiceTemplate)
		{
			if (projectItem == null)
				throw new ArgumentNullException("projectItem");

			if (commServiceTemplate == null)
				throw new ArgumentNullException("commServiceTemplate");

			if (projectItem.HardwareItem == null)
				throw new ArgumentNullException("projectItem");

			JVControllerListItem controllerListItem = projectItem.HardwareItem.DataSourceListItem.ControllerListItem;
			if (controllerListItem == null)
				throw new ArgumentNullException("projectItem");

			JVControllerItem controller = controllerListItem.AddController(controllerName, commServiceTemplate);
			projectItem.IsModified = true;
			return controller;
		}

		/// <summary>
		/// Does nothing unless the controller's parent is a controller list; the project is marked
		/// modified only when the list belongs to a project.
		/// </summary>
		public void DeleteHardwareController(JVControllerItem controller)
		{
			JVControllerListItem controllerListItem = controller.Parent as JVControllerListItem;
			if (controllerListItem != null)
			{
				controllerListItem.DeleteController(controller);

				if (controllerListItem.Project != null)
					controllerListItem.Project.IsModified = true;
			}
		}

		/// <summary>
		/// Missing hardware or an endpoint list also raise ArgumentNullException naming
		/// projectItem; the project is marked modified after the item is added.
		/// </summary>
		public JVOpcUaEndpointItem AddOpcUaConnection(JVProjectItem projectItem, string sScopeName, string sDiscoveryUrl, EndpointDescription endpoint)
		{
			if (projectItem == null)
				throw new ArgumentNullException("projectItem");

			if (projectItem.HardwareItem == null)
				throw new ArgumentNullException("projectItem");

			JVOpcUaEndpointListItem listItem = projectItem.HardwareItem.DataSourceListItem.OpcUaEndpointListItem;
			if (listItem == null)
				throw new ArgumentNullException("projectItem");

			JVOpcUaEndpointItem opcItem = listItem.AddItem(sScopeName, sDiscoveryUrl, endpoint);

			projectItem.IsModified = true;
			return opcItem;
		}


		/// <summary>
		/// Delete Opc-Ua Connection
		/// </summary>
		/// <param name="opcItem"></param>
		public void DeleteOpcUaConnection(JVOpcUaEndpointItem opcItem)
		{
			// Items whose parent is not an endpoint list are ignored. The project is marked
			// modified even when the item was not in the list, and exceptions are only traced.
			JVOpcUaEndpointListItem collectionItem = opcItem.Parent as JVOpcUaEndpointListItem;
			if (collectionItem == null)
				return;

			try
			{
				if (collectionItem.Items.Contains(opcItem))
					collectionItem.Items.Remove(opcItem);

				opcItem.Project.IsModified = true;
			}
			catch (Exception e)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Error deleting OPC-UA Connection " + opcItem.Name + @" " + e);
			}
		}

		#region Camera

		/// <summary>
		/// Adds a camera to a project
		/// </summary>
		/// <param name="project"> Project </param>
		/// <param name="newCameraName"> Camera item directly from visualisation template </param>
		/// <param name="newCamera"></param>
		public void AddNewCamera(JVProjectItem project, string newCameraName, out JVCameraItem newCamera)
		{
			// Delegates to the project's camera list, which creates the camera and returns it
			// through the out parameter.
			project.HardwareItem.CameraListItem.AddCameraDirectly(newCameraName, out newCamera);
		}

		/// <summary>
		/// Deletes a camera
		/// </summary>
		/// <param name="cameraItem"> Camera item to be deleted </param>
		public void DeleteCamera(JVCameraItem cameraItem)
		{
			// Returns silently when any link in the chain to the camera list is missing; the
			// project is marked modified only when the camera was actually removed.
			if (cameraItem == null || cameraItem.Project == null || cameraItem.Project.HardwareItem == null || cameraItem.Project.HardwareItem.CameraListItem == null)
			{
				return;
			}

			if (cameraItem.Project.HardwareItem.CameraListItem.Items.Remove(cameraItem))
			{
				cameraItem.Project.IsModified = true;
			}
		}

		#endregion // Camera

		#region Display

		/// <summary>
		/// The display is added to the managed list first, and the sink is then told with the
		/// template's service path and the name the new display received.
		/// </summary>
		public void AddNewDisplay(JVProjectItem project, JVDisplayTemplate displayTemplate, string newDisplayName, JVDisplayType displayType, out JVDisplayItem newDisplay)
		{
			project.HardwareItem.DisplayListItem.AddDisplayDirectly(displayTemplate, newDisplayName, displayType, out newDisplay);
			ComSink.NewDisplayAdded(project.Guid, displayTemplate.ServiceID_RelativePath, newDisplay.DisplayName, displayType);
		}

		/// <summary>
		/// The managed list records the active display first, then the sink is told by project guid
		/// and display name. Displays without a display list parent are ignored.
		/// </summary>
		public void SetActiveDisplay(JVDisplayItem display)
		{
			JVDisplayListItem displayListItem = display.Parent as JVDisplayListItem;
			if (displayListItem == null)
				return;

			displayListItem.ActiveDisplay = display;

			ComSink.SetActiveDisplay(display.Project.Guid, display.DisplayName);
		}

        /// <summary>
        /// Extended display counterpart of SetActiveDisplay: managed state first, then the sink.
        /// </summary>
        public void SetExtendedDisplay(JVDisplayItem display)
        {
            JVDisplayListItem displayListItem = display.Parent as JVDisplayListItem;
            if (displayListItem == null)
                return;

            displayListItem.ExtendedDisplay = display;

            ComSink.SetExtendedDisplay(display.Project.Guid, display.DisplayName);
        }

		/// <summary>
		/// Deletes a display
		/// </summary>
		/// <param name="display"> Display to be deleted </param>
		public void DeleteDisplay(JVDisplayItem display)
		{
			// Removes the display from the tree, the resource manager and the sink, then marks the
			// project modified. An exception in any step is traced and skips the steps after it.
			JVDisplayListItem collectionItem = display.Parent as JVDisplayListItem;
			if(collectionItem == null)
				return;

			try
			{
				if (collectionItem.Items.Contains(display))
					collectionItem.Items.Remove(display);

				display.Project.ResourceManager.RemoveDisplay(display);

				ComSink.DeleteDisplay(display.Project.Guid, display.DisplayName);

				display.Project.IsModified = true;
			}
			catch (Exception e)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Error deleting display " + display.Name + @" " + e);
			}
		}

		/// <summary>
		/// The rename is done and validated entirely by the sink, which also supplies the error
		/// text.
		/// </summary>
		public bool SetDisplayName(JVDisplayItem display, string newName, out string errorMessage)
		{
			return ComSink.SetDisplayName(display.Project.Guid, display.DisplayName, newName, out errorMessage);
		}

		#endregion // Display

		#region files

		/// <summary>
		/// Adds a tag database file under parentItem and starts watching it for changes. Files
		/// inside a folder item go to that folder; otherwise they go to the directory of the
		/// parent's path. The file must have the tag database extension and a root element named
		/// JetSym-DeclarationExport (case ignored). Failures are thrown, not returned.
		/// </summary>
		public JVFileItem AddTagDBFile(JVWorkspaceItemBase parentItem, string fullFileName, bool copyToProjectFolder)
		{
			if (parentItem == null)
				throw new ArgumentNullException("parentItem");

			if (parentItem.Project == null)
				throw new ArgumentNullException("parentItem");

			FileInfo fileInfo = new FileInfo(fullFileName);
			if (!fileInfo.Exists)
				throw new ArgumentException(string.Format("File '{0}' not found", fullFileName));

			// check, if the file has a valid type
			WorkspaceItemType wit = JVTypes.GetFileTypeFromPath(fullFileName);
			string extension;
			// The extension is looked up only to build the error message below.
			JVTypes.TryGetExtensionFromWorkspaceItemType(WorkspaceItemType.TagDataBaseFile, out extension);

			if (wit != WorkspaceItemType.TagDataBaseFile)
			{
				throw new Exception("A Tag DB file needs the file-extension " + extension);
			}
			
			string folder;
			if (parentItem is JVFileItem && ((JVFileItem)parentItem).ItemType == WorkspaceItemType.Folder)
			{
				folder = parentItem.ItemPath;
			}
			else
			{
				folder = Path.GetDirectoryName(parentItem.ItemPath);
			}
			
			string newFileName;
			if (copyToProjectFolder)
			{
				newFileName = JetFileUtils.MakeAbsolutePath(folder, fileInfo.Name);
				// True when the destination is the source itself, compared case-insensitively with
				// normalised slashes; then nothing is copied and the file is used where it is. A
				// different existing file with the same name raises an exception, and CopyTo never
				// overwrites.
				bool sanesness = newFileName.ToLower().Replace("/", "\\") == fullFileName.ToLower().Replace("/", "\\");
				FileInfo destFile = new FileInfo(newFileName);
				if (destFile.Exists && !sanesness)
					throw new ArgumentException("Cannot copy file to project-folder, a File with the same name already exists");
			
				try
				{
					if (!sanesness)
						fileInfo.CopyTo(newFileName, false);
				}
				catch(Exception e)
				{
					throw new Exception("Cannot copy file to local folder", e);
				}
			}
			else
			{
				newFileName = fullFileName;
			}

			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(newFileName);
			}
			catch (Exception e)
			{
				throw new Exception(string.Format("File '{0}' cannot be loaded: " + e.Message, fullFileName));
			}

			if (document.DocumentElement == null || !document.DocumentElement.Name.Equals("JetSym-DeclarationExport", StringComparison.OrdinalIgnoreCase))
				throw new Exception(string.Format("File '{0}' is not a valid Tag DB file: ", fullFileName));

			JVTagDbFileItem fileItem = new JVTagDbFileItem(parentItem, newFileName);

			parentItem.Items.Add(fileItem);

			parentItem.Project.IsModified = true;
			OnItemLoaded(fileItem);

			// Watching starts only after the item is in the tree and reported through ItemLoaded.
			fileItem.TagDBFile.StartWatchingForFileChanges();
			
			return fileItem;
		}

		/// <summary>
		/// Adds an existing file under parentItem, optionally copying it into the folder first (the
		/// folder rule is the same as in AddTagDBFile). If the copy destination is the source
		/// itself, nothing is copied, no item is created and null is returned. Otherwise the item
		/// is added, the project marked modified, ItemLoaded raised and the parent's tree node
		/// refreshed.
		/// </summary>
		public JVFileItem AddFile(JVWorkspaceItemBase parentItem, string fullFileName, bool copyToProjectFolder)
		{
			if (parentItem == null)
				throw new ArgumentNullException("parentItem");

			if (parentItem.Project == null)
				throw new InvalidOperationException("parentItem.Project");

			FileInfo fileInfo = new FileInfo(fullFileName);
			if (!fileInfo.Exists)
				throw new FileNotFoundException(string.Format("File '{0}' not found", fullFileName));

			string folder;
			if (parentItem is JVFileItem && ((JVFileItem)parentItem).ItemType == WorkspaceItemType.Folder)
			{
				folder = parentItem.ItemPath;
			}
			else
			{
				folder = Path.GetDirectoryName(parentItem.ItemPath);
			}

			JVFileItem fileItem = null;

			if (copyToProjectFolder)
			{
				string newFileName = JetFileUtils.MakeAbsolutePath(folder, fileInfo.Name);
				bool sanesness = newFileName.ToLower().Replace("/", "\\") == fullFileName.ToLower().Replace("/", "\\");
				FileInfo destFile = new FileInfo(newFileName);
				if (destFile.Exists && !sanesness)
					throw new ArgumentException(string.Format("Cannot copy file '{0}' to project-folder, a File with the same name already exists", 
						Path.GetFileName(newFileName)));

				try
				{
					if (!sanesness)
					{
						fileInfo.CopyTo(newFileName, false);
						fileItem = new JVFileItem(parentItem, newFileName, null, WorkspaceItemType.Unknown);
					}
				}
				catch (Exception e)
				{
					throw new Exception(string.Format("Cannot copy file '{0}' to local folder", Path.GetFileName(newFileName)), e);
				}
			}
			else
			{
				fileItem = new JVFileItem(parentItem, fullFileName, null, WorkspaceItemType.Unknown);
			}

			if (fileItem != null)
			{
				parentItem.Items.Add(fileItem);

				parentItem.Project.IsModified = true;
				OnItemLoaded(fileItem);

				UpdateItemView(this, parentItem, ViewUpdateHint.TreeViewItemInsert);
			}

			return fileItem;
		}

		#endregion // files

		#region Build Deploy

		/// <summary>
		/// Returns false only when no sink exists. A sink exception is traced, and true is still
		/// returned, so true means the request was sent, not that compiling succeeded.
		/// </summary>
		public bool Compile(JVProjectItem projectItem)
		{
			if (ComSink == null)
			{
				return false;
			}

			try
			{
				ComSink.OnCompile(projectItem.Guid);
			}
			catch (Exception e)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Error while compiling " + e.ToString().Replace('\n', ' '));
			}

			return true;
		}

		/// <summary>
		/// Also requires an open workspace; a sink exception is only traced and true is returned.
		/// </summary>
		public bool BuildAll()
		{
			if (ComSink == null || WorkspaceItem == null)
			{
				return false;
			}
			try
			{
				ComSink.OnBuildAllProjects();
			}
			catch (Exception e)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Error while compiling " + e.ToString().Replace('\n', ' '));
			}

			return true;
		}

		/// <summary>
		/// Same contract as Compile: true means the deploy request was passed to the sink.
		/// </summary>
		public bool Deploy(JVProjectItem projectItem)
		{
			if (ComSink == null)
			{
				return false;
			}

			try
			{
				ComSink.OnDeploy(projectItem.Guid);
			}
			catch (Exception e)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Error while deploying " + e.ToString().Replace('\n', ' '));
			}

			return true;
		}

		/// <summary>
		/// A null project returns false; otherwise the project cleans its own output.
		/// </summary>
		public bool CleanOutput(JVProjectItem projectItem)
		{
			if (projectItem == null)
				return false;

			return projectItem.CleanOutput();
		}
		#endregion // Build Deploy

		#region Object Pool / Events / Macros

		/// <summary>
		/// Checks if an item can hold an event
		/// </summary>
		/// <param name="item"> Item to check </param>
		/// <returns> Whether or not the item can hold an event </returns>
		public bool ItemCanAddEvents(JVItemBase item)
		{
			// Object items other than events and mask files can hold events when at least one
			// event ID is still possible for them. If an item matched both checks, the mask result
			// would win; the default event ID is discarded.
			List<int> possibleEventIDs = null;
            int defEventId;
			JVObjectItem modelItem = item as JVObjectItem;
			if (modelItem != null && modelItem.Project != null && modelItem.ObjectType != NativeObjectType.Event)
			{
				possibleEventIDs = GetPossibleEventIDs(modelItem.StubOrObject, out defEventId);
			}

			// MaskFile Event
			JVFileItem maskItem = item as JVFileItem;
			if (maskItem != null && maskItem.Project != null && maskItem.ItemType == WorkspaceItemType.MaskFile)
			{
				possibleEventIDs = GetPossibleEventIDs(maskItem.ObjectPoolItem, out defEventId);
			}

			return possibleEventIDs != null && possibleEventIDs.Count > 0;
		}

		/// <summary>
		/// Removes a macro from an event
		/// </summary>
		/// <param name="macroItem"> Macro to be removed </param>
		/// <param name="macroIdx"> Index of the macro </param>
		/// <returns> Whether or not the macro was successfully removed </returns>
		public bool RemoveMacroFomEvent(JVObjectItem macroItem, int macroIdx)
		{
			// Walks macro to event to owner: the event's parent is either a mask, whose native
			// object pointer is used, or an object item, whose raw pointer is used. Any broken
			// link or a zero pointer returns false; otherwise the sink removes the macro at
			// macroIdx.
			if (macroItem == null)
				return false;

			if (macroItem.ObjectType != NativeObjectType.Macro)
				return false;

			if (macroItem.Project == null)
				return false;

			JVObjectItem eventItem = macroItem.Parent as JVObjectItem;
			if (eventItem == null)
				return false;

			if (eventItem.ObjectType != NativeObjectType.Event)
				return false;

			IntPtr parentPtr = IntPtr.Zero;
			JVFileItem parentMaskItem = eventItem.Parent as JVFileItem;
			if (parentMaskItem != null && parentMaskItem.ItemType == WorkspaceItemType.MaskFile)
			{
				parentPtr = Instance.GetNativeMaskObjectPointer(parentMaskItem);
			}
			else
			{
				JVObjectItem parentObjectItem = eventItem.Parent as JVObjectItem;
				if (parentObjectItem != null)
					parentPtr = parentObjectItem.RawObjectPtr;
			}

			if (parentPtr == IntPtr.Zero)
				return false;

			return ComSink.OnRemoveMacroFromEvent(macroItem.Project.Guid, parentPtr, eventItem.RawObjectPtr, macroIdx);
		}

		/// <summary>
		/// Removes an object from a parent item
		/// </summary>
		/// <param name="objectItemToRemove"> Object to be removed </param>
		public void RemoveObjectFromParentItem(JVObjectItem objectItemToRemove)
		{
			// An object directly under a MaskCollector is treated as belonging to the collector's
			// parent mask. Anything whose parent chain does not end at a mask raises an exception,
			// as does a refusal by the sink.
			if (objectItemToRemove == null || objectItemToRemove.Parent == null)
			{
				throw new Exception("Object item or parent item is not set!");
			}

			JVWorkspaceItemBase parentItem = objectItemToRemove.Parent as JVWorkspaceItemBase;
			if (parentItem != null && parentItem.ItemType == WorkspaceItemType.MaskCollector)
			{
				parentItem = parentItem.Parent as JVWorkspaceItemBase;
			}

			if (parentItem == null || parentItem.ItemType != WorkspaceItemType.MaskFile)
			{
				throw new Exception("Cannot remove the object because it's parent is not a mask!");
			}

			IntPtr ptr = this.GetNativeMaskObjectPointer(parentItem);

			if (!this.ComSink.OnRemoveObjectFromParentItem(ptr, objectItemToRemove.ProxyPtr))
			{
				throw new Exception("Failed to remove the object!");
			}
		}

		#endregion // Object Pool / Events / Macros

		#region ShellExtensionHandler

		public void ShellOpenProject(string sProjectFullPath)
		{
			// Opens a single project as a temporary workspace with an empty file path. The order
			// matches CreateWorkspace: close, subscribe, load, then OnItemLoaded, which sets the
			// initialisation wait handle.
			CloseWorkspace(WorkspaceEventArgs.WorkspaceCloseForReason.OpenNew);
			_workspaceItem = new JVWorkspaceItem(string.Empty);
			_workspaceItem.ActiveProjectChanged += OnActiveProjectChanged;

			ObjectPoolManager poolMgr = NativeComponents.GetObjectPoolMgr();
			if (poolMgr != null)
				poolMgr.ObjectPoolLoaded += OnObjectPoolLoaded;

			_workspaceItem.LoadTemporary(sProjectFullPath);
			OnItemLoaded(_workspaceItem);
		}

		#endregion // ShellExtensionHandler

		/// <summary>
		/// Remove a project from workspace, load expected project before calling this function
		/// </summary>
		/// <param name="project"></param>
		/// <param name="bRemoveFromDisk"></param>
		public void RemoveProject(JVProjectItem project, bool bRemoveFromDisk)
		{
			// Closes every open document of the three listed types, then lets the sink drop the
			// project's object pool before the workspace removes the project. The project folder
			// is deleted recursively only when the workspace removal succeeded and bRemoveFromDisk
			// is true.
			if (_workspaceItem == null || project == null)
				return;

			// Close editors
			// Do it manualy because it's not enough to iterate over children of project, 
			// because open editors are not relyable children of a project
			List<JVWorkspaceItemBase> openChilds = new List<JVWorkspaceItemBase>();

			foreach (WorkspaceItemType type in new [] { WorkspaceItemType.MaskFile, WorkspaceItemType.TextOutputFile, WorkspaceItemType.XmlTreeOutputFile})
			{
				// The search runs over the whole workspace tree, not just the project being
				// removed.
				_workspaceItem.FindChildItems(type, true, openChilds);
				foreach (JVWorkspaceItemBase item in openChilds)
				{
					ComSink.OnCloseDocument(item.ItemPath);
				}
			}

			ComSink.OnRemoveObjectPool(project.Guid, bRemoveFromDisk);

			if (_workspaceItem.RemoveProject(project, bRemoveFromDisk))
			{
				if (bRemoveFromDisk)
				{
					Directory.Delete(project.ProjectPath, true);
				}
			}
		}

		/// <summary>
		/// A start page mask cannot be removed while the project needs a working set, which is
		/// traced as a warning. Otherwise the start page is cleared before removal. After a
		/// successful removal the sink drops the mask from the pool, the project is marked modified
		/// and the parent's tree node is refreshed.
		/// </summary>
		public bool RemoveMask(JVProjectItem project, JVFileItem maskItem)
		{
			if (project == null || maskItem == null)
				return false;

			if (project.IsStartPage(maskItem))
			{
				if (project.NeedsWorkingSet)
				{
					TraceEvent(JVTraceEventType.Warning, 0, "You cannot delete the active mask, the WorkingSet is using this mask!");
					return false;
				}

				project.StartPage = null;
			}

			if (project.RemoveFileItem(maskItem, true))
			{
				ComSink.OnRemoveMaskFromPool(project.Guid, maskItem.ItemPath);

				project.IsModified = true;

				if(OnNeedItemUpdate != null)
					OnNeedItemUpdate(this, new WorkspaceEventArgs.WorkspaceItemEventArgs(maskItem.Parent, ViewUpdateHint.TreeViewItemInsert));

				return true;
			}

			return false;
		}

		/// <summary>
		/// After the project removes the file item, the sink closes any editor on it, the project
		/// is marked modified and the parent's node is refreshed. Resource items are also removed
		/// from the resource manager, and the sink reloads the project's resources.
		/// </summary>
		public void RemoveFile(JVFileItem fileItem, bool removeFromDisk)
		{
			if (fileItem == null || fileItem.Project == null)
				return;

			if (fileItem.Project.RemoveFileItem(fileItem, removeFromDisk))
			{
				ComSink.OnCloseDocument(fileItem.ItemPath);

				fileItem.Project.IsModified = true;

				if (OnNeedItemUpdate != null)
					OnNeedItemUpdate(this, new WorkspaceEventArgs.WorkspaceItemEventArgs(fileItem.Parent, ViewUpdateHint.TreeViewItemInsert));

				if (fileItem is JVResourceItem)
				{
					fileItem.Project.ResourceManager.RemoveResource(fileItem.Guid);
					ComSink.UpdateResources(fileItem.Project.Guid);
				}
			}
		}

		/// <summary>
		/// Only empty folders are removed: a folder with any file or subfolder on disk returns
		/// false. A folder missing on disk counts as empty, so only its tree entry is removed. A
		/// delete that leaves the directory in place also returns false, and exceptions are traced.
		/// </summary>
		public bool RemoveFolder(JVFileItem folderItem)
		{
			if (folderItem == null || folderItem.Parent == null)
				return false;

			// Remove folder from tree
			JVWorkspaceItemBase parentItem = folderItem.Parent as JVWorkspaceItemBase;
			if (parentItem == null)
				return false;

			// Remove folder from disk
			bool isFolderEmpty = true;
			if (Directory.Exists(folderItem.ItemPath))
			{
				DirectoryInfo dirInfo = new DirectoryInfo(folderItem.ItemPath);
				isFolderEmpty = dirInfo.GetFiles().Length < 1 && dirInfo.GetDirectories().Length < 1;
			}

			if (!isFolderEmpty)
				return false;

			try
			{
				if (Directory.Exists(folderItem.ItemPath))
				{
					Directory.Delete(folderItem.ItemPath);

					if (Directory.Exists(folderItem.ItemPath))
					{
						return false;
					}
				}
			}
			catch (Exception e)
			{
				Instance.TraceEvent(JVTraceEventType.Error, 0, string.Format("Cannot remove folder '{0}' \n{1}", folderItem.ItemPath, e.Message));
				return false;
			}

			parentItem.RemoveChild(folderItem, false);

			if (parentItem.Project != null)
				parentItem.Project.IsModified = true;

			if (OnNeedItemUpdate != null)
				OnNeedItemUpdate(this, new WorkspaceEventArgs.WorkspaceItemEventArgs(parentItem, ViewUpdateHint.TreeViewItemInsert));

			return true;
		}

		/// <summary>
		/// Set by OnItemLoaded when a workspace item is loaded; nothing in this class resets it, so
		/// once set, later waits return immediately.
		/// </summary>
		private readonly ManualResetEvent _initialized = new ManualResetEvent(false);
		public bool WaitForinitialitation(int waitForInMs)
		{
			// Returns false when the timeout elapses before a workspace item has been loaded;
			// exitContext is true.
			return _initialized.WaitOne(waitForInMs, true);
		}

		#region events
		/// <summary>
		/// new item loaded to workspace trigger
		/// </summary>
		public event Action<JVItemBase> ItemLoaded;
		/// <summary>
		/// Raised for every loaded item, including null from FireOnObjectPoolsLoaded; only a
		/// JVWorkspaceItem sets the wait handle.
		/// </summary>
		internal void OnItemLoaded(JVItemBase item)
		{
			if (item is JVWorkspaceItem)
				_initialized.Set();

			if (ItemLoaded != null)
			{
				ItemLoaded(item);
			}
		}
		/// <summary>
		/// new item has been added after startup (via add-dialog)
		/// </summary>
		public event Action<JVItemBase> ItemAdded;
		/// <summary>
		/// Null items are ignored; this is reached through ItemsCollectionChanged when items are
		/// added to an observed collection.
		/// </summary>
		protected void OnItemAdded(JVItemBase item)
		{
			if (item == null)
				return;

			if (ItemAdded != null)
			{
				ItemAdded(item);
			}
		}
		/// <summary>
		/// an item has been removed after startup (via remove-dialog)
		/// </summary>
		public event Action<JVItemBase> ItemRemoved;
		/// <summary>
		/// The collection handler is detached before ItemRemoved is raised, so changes below a
		/// removed item are no longer reported.
		/// </summary>
		protected void OnItemRemoved(JVItemBase item)
		{
			if (item == null)
				return;

			DetachItemEventHandler(item);
			if (ItemRemoved != null)
			{
				ItemRemoved(item);
			}
		}

		public event Action<JVItemBase> ItemSaved;
		/// <summary>
		/// Null items are ignored; otherwise ItemSaved subscribers are told.
		/// </summary>
		internal void OnSave(JVItemBase item)
		{
			if (item == null)
				return;

			if (ItemSaved != null)
			{
				ItemSaved(item);
			}
		}


		/// <summary>
		/// Only Add and Remove actions are handled; Replace, Move and Reset raise nothing. Entries
		/// that are not JVItemBase are skipped by OfType.
		/// </summary>
		private void ItemsCollectionChanged(object sender,
				System.Collections.Specialized.NotifyCollectionChangedEventArgs eventArgs)
		{
			switch (eventArgs.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// All stops at the first false, and the lambda always returns true, so every
					// added item is visited.
					eventArgs.NewItems.OfType<JVItemBase>().All(item =>
					{
						OnItemAdded(item);
						return true;
					});
					break;

				case NotifyCollectionChangedAction.Remove:
					// Each removed item is passed to OnItemRemoved, which also detaches this
					// handler from its children collection.
					eventArgs.OldItems.OfType<JVItemBase>().All(item =>
					{
						OnItemRemoved(item);
						return true;
					});
					break;
			}
		}

		/// <summary>
		/// Attaching the same item twice subscribes twice, so its changes would be reported twice
		/// until both are detached.
		/// </summary>
		protected internal void AttachItemEventHandler(JVItemBase item)
		{
			if (item != null)
			{
				item.Items.CollectionChanged += ItemsCollectionChanged;
			}
		}

		private void DetachItemEventHandler(JVItemBase item)
		{
			if (item != null)
			{
				item.Items.CollectionChanged -= ItemsCollectionChanged;
			}
		}

		public void OnShowNotExistingFilesInfo()
		{
			// Raises OnShowNotExistingFiles with EventArgs.Empty; without subscribers nothing
			// happens.
			if (OnShowNotExistingFiles != null)
				OnShowNotExistingFiles(this, EventArgs.Empty);
		}

		#region Object Properties

		/// <summary>
		/// Workspace items may be edited only when they are mask files; object items may be edited
		/// unless they are events; every other item gives false.
		/// </summary>
		public bool ChangingObjectIDorNameIsEditEnabled(JVItemBase baseItem)
		{
			JVWorkspaceItemBase item = baseItem as JVWorkspaceItemBase;
			if (item != null)
				return item.ItemType == WorkspaceItemType.MaskFile;

			JVObjectItem modelObject = baseItem as JVObjectItem;
			return modelObject != null && modelObject.ObjectType != NativeObjectType.Event;
		}

		/// <summary>
		/// Masks are renamed through the sink by project and mask guid, then GetNativeMaskObject is
		/// called again for the mask. Other object items are renamed by raw pointer. Any other item
		/// gets an error text and false.
		/// </summary>
		public bool SetObjectName(JVItemBase baseItem, string newName, out string errorMessage)
		{
			bool result = false;

			JVWorkspaceItemBase item = baseItem as JVWorkspaceItemBase;
			if (item != null && item.ItemType == WorkspaceItemType.MaskFile)
			{
				result = ComSink.SetMaskName(item.Project.Guid, item.Guid, newName, out errorMessage);
				GetNativeMaskObject(item);
			}
			else
			{
				JVObjectItem modelObject = baseItem as JVObjectItem;
				if (modelObject != null)
				{
					result = ComSink.SetObjectName(modelObject.Project.Guid, modelObject.RawObjectPtr, newName, out errorMessage);
				}
				else
				{
					errorMessage = @"Cannot change the ObjectName of that Object";
				}
			}

			return result;
		}

		/// <summary>
		/// The sink checks the name for the pool object; with a null pool item, the text "Cannot
		/// execute ObjectName validation" is returned with false.
		/// </summary>
		public bool IsValidObjectName(Guid guidProject, ObjectPoolItem poolItem, string newName, out string errorMessage)
		{
			bool result = false;

			if (poolItem != null)
			{
				result = ComSink.IsValidObjectName(guidProject, poolItem.RawObjectPtr, newName, out errorMessage);
			}
			else
			{
				errorMessage = "Cannot execute ObjectName validation";
			}

			return result;
		}

		/// <summary>
		/// Renames a pool object through the sink by raw pointer; a null pool item returns false
		/// with an error text.
		/// </summary>
		public bool SetObjectName(Guid guidProject, ObjectPoolItem poolItem, string newName, out string errorMessage)
		{
			bool result = false;

			if (poolItem != null)
			{
				result = ComSink.SetObjectName(guidProject, poolItem.RawObjectPtr, newName, out errorMessage);
			}
			else
			{
				errorMessage = "Cannot change the ObjectName of that Object";
			}

			return result;
		}

		/// <summary>
		/// Same split as SetObjectName: masks go through SetMaskID by guid, other object items
		/// through SetObjectID by raw pointer, and anything else yields an error text and false.
		/// </summary>
		public bool SetObjectID(JVItemBase baseItem, uint newID, out string errorMessage)
		{
			bool result = false;

			JVWorkspaceItemBase item = baseItem as JVWorkspaceItemBase;
			if (item != null && item.ItemType == WorkspaceItemType.MaskFile)
			{
				result = ComSink.SetMaskID(item.Project.Guid, item.Guid, newID, out errorMessage);
				GetNativeMaskObject(item);
			}
			else
			{
				JVObjectItem modelObject = baseItem as JVObjectItem;
				if (modelObject != null)
				{
					result = ComSink.SetObjectID(modelObject.Project.Guid, modelObject.RawObjectPtr, newID, out errorMessage);
				}
				else
				{
					errorMessage = @"Cannot change the ObjectID of that Object";
				}
			}

			return result;
		}

		/// <summary>
		/// Sets a pool object's ID through the sink by raw pointer; a null pool item returns false
		/// with an error text.
		/// </summary>
		public bool SetObjectID(Guid guidProject, ObjectPoolItem poolItem, uint newID, out string errorMessage)
		{
			bool result = false;

			if (poolItem != null)
			{
				result = ComSink.SetObjectID(guidProject, poolItem.RawObjectPtr, newID, out errorMessage);
			}
			else
			{
				errorMessage = "Cannot change the ObjectID of that Object";
			}

			return result;
		}

		/// <summary>
		/// Throws when the proxy item has no project; otherwise the sink moves the object to the
		/// new Z-order index using the proxy pointer.
		/// </summary>
		public bool ChangeObjectPoolItemZOrder(JVObjectItem proxyItem, int newZOrderIdx)
		{
			JVProjectItem projectItem = proxyItem.Project;
			if (projectItem == null)
			{
				throw new ApplicationException("Cannot change Z-Order: Project not found");
			}

			return ComSink.ChangeObjectZOrder(projectItem.Guid, proxyItem.ProxyPtr, newZOrderIdx);
		}
		#endregion // Object Properties

		/// <summary>
		/// Add an libmgr-control and update native tree
		/// </summary>
		/// <param name="dropMask"></param>
		/// <param name="controlXml"></param>
		/// <param name="dropIdx"></param>
		public void AddLibMgrControl(JVWorkspaceItemBase dropMask, string controlXml, int dropIdx)
		{
			// The control XML, drop index and mask guid are passed to the sink, which inserts the
			// control natively.
			JVProjectItem projectItem = dropMask.Project;
			if (projectItem == null)
			{
				throw new ApplicationException("Cannot add control from library: Project not found");
			}

			if (dropMask == null)
			{
				throw new ApplicationException("Cannot add control from library: Mask not found");
			}
			ComSink.AddLibMgrControl(projectItem.Guid, dropMask.Guid, controlXml, dropIdx);
		}

		/// <summary>
		/// Add a libmgr-control and create a mask
		/// </summary>
		/// <param name="folder">The folder where the mask should be added</param>
		/// <param name="libMgrControlXml"></param>
		/// <returns>a file item of the mask added or null, if failed</returns>
		public JVFileItem AddLibMgrMaskToFolder(JVWorkspaceItemBase folder, string libMgrControlXml)
		{
			// Only Folder and VisualisationFolder items inside a project are accepted. The sink
			// creates the mask file and returns its name: an empty name returns null, and a name
			// starting with "Error: " raises an exception with the rest of the text, so "Error:
			// disk full" becomes "Cannot add mask disk full". On success the mask item keeps the
			// pre-generated guid and the project is saved at once.
			if (folder.ItemType != WorkspaceItemType.Folder && folder.ItemType != WorkspaceItemType.VisualisationFolder)
			{
				throw new ArgumentException(string.Format("Cannot add a mask to {0}, only the Visualisation-folder or any other folder can hold a masks", folder.Name));
			}

			if (folder.Project == null)
			{
				throw new ArgumentException(String.Format("Cannot add a mask to {0}, it doesn't belong to a project", folder.Name));
			}

			// Security check, because it causes fatal errors (in the lib) if it's not checked. (There could have happen operations like Add control to lib or remove control from lib before)
			if (folder.Project.IsModified)
				throw new ArgumentException("Project is modified, save project first");

			Guid newMaskGuid = Guid.NewGuid();
			string fileName = ComSink.AddLibMgrMaskToFolder(folder.Project.Guid, newMaskGuid, folder.ItemPath, libMgrControlXml);
			if (string.IsNullOrEmpty(fileName))
				return null;

			if (fileName.StartsWith("Error: "))
			{
				string errorMessage = fileName.Substring("Error: ".Length);
				throw new ApplicationException("Cannot add mask " + errorMessage);
			}

			JVFileItem newMask = new JVFileItem(folder, fileName, null, WorkspaceItemType.MaskFile) { Guid = newMaskGuid };
			folder.Items.Add(newMask);

			folder.Project.IsModified = true;

			folder.Project.Save(true, true, false);
			return newMask;
		}

		#endregion // events

		/// <summary>
		/// Sorts the caller's list in place by ObjectId, then joins lines of the form "id - name".
		/// For example, (5, "B") and (2, "A") give "2 - A\n5 - B"; the trailing newline is trimmed,
		/// and an empty list gives an empty string.
		/// </summary>
		public string GetEnumStringOfSortedObjectPoolItems(List<ObjectPoolItem> listObjectPoolItem)
		{
			string ret = string.Empty;

			//Sort alarm id ascending
			listObjectPoolItem.Sort((x, y) => Comparer.Default.Compare(x.ObjectId, y.ObjectId));

			foreach (ObjectPoolItem objPoolItem in listObjectPoolItem)
			{
				ret += string.Format("{0} - {1}\n", objPoolItem.ObjectId, objPoolItem.Name);
			}

			ret = ret.Trim('\n');

			return ret;
		}
		
		/// <summary>
		/// Does nothing when the target is write protected. Otherwise it deletes an existing file
		/// before checking the folder, creates the missing parent folder (Parent of a DirectoryInfo
		/// built from the file path), and writes every non-system trace, formatted with its
		/// arguments when it has any.
		/// </summary>
		public void SaveTraceEventsToFile(string filePath)
		{
			if (JetFileUtils.IsFileWriteProtected(filePath, true, false))
				return;
			
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}

			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(filePath);
				if (dirInfo.Parent != null && !dirInfo.Parent.Exists)
				{
					dirInfo.Parent.Create();
				}
			}
			catch (Exception e)
			{
				TraceSource.TraceEvent(TraceEventType.Error, 0, @"Cannot create directory for event-log file: " + e.Message);
				return;
			}

			using (StreamWriter writer = new StreamWriter(filePath))
			{
				// The trace items are copied into a new list first, so traces added while the file
				// is written do not change the collection being enumerated.
				foreach (TraceItem item in new List<TraceItem>(TraceLoggerListener.Instance.TraceItems))
				{
					if (item.IsSystemTrace) 
						continue;

					string str = (item.Args != null) ? string.Format(item.Format, item.Args) : item.Format;
					writer.WriteLine(str);
				}
				writer.Close();
			}

		}

		#region Boundary line inwards

		/// <summary>
		/// Both a missing workspace and an unknown project are traced as errors and return false.
		/// </summary>
		public bool DrawBoundaryLinesInwardsIsSet(Guid guidProject)
		{
			if (_workspaceItem == null)
			{
				TraceEvent(JVTraceEventType.Error, 0, @"Failed to get information about DrawBoundaryLinesInward. Mo workspace loaded");
				return false;
			}

			JVProjectItem projectItem = _workspaceItem.FindProjectByGuid(guidProject);
			if (projectItem == null)
			{
				TraceEvent(JVTraceEventType.Error, 0, string.Format("Failed to get information about DrawBoundaryLinesInward. Cannot find project {0}", guidProject.ToString()));
				return false;
			}

			return projectItem.DrawBoundaryLinesInwards;
		}

		/// <summary>
		/// Throws for a null project; without a sink, the change stays managed only.
		/// </summary>
		public void OnDrawBoundaryLinesInwardsChanged(JVProjectItem projectItem)
		{
			if (projectItem == null)
				throw new ArgumentNullException("projectItem");

			if (ComSink != null)
			{
				ComSink.OnDrawBoundaryLinesInwardsChanged(projectItem.Guid, projectItem.DrawBoundaryLinesInwards);
			}
		}
		#endregion // Boundary line inwards

		/// <summary>
		/// Gets tooltip bitmap for object
		/// </summary>
		/// <param name="guidProject"> Project guid </param>
		/// <param name="objectId"> Object id </param>
		/// <param name="tooltipBitmap"> Out-Parameter: Created bitmap </param>
		public void GetObjectTooltip(Guid guidProject, uint objectId, out Bitmap tooltipBitmap)
		{
			// Resolves the object by ID in the project's pool and delegates to the pool item
			// overload.
			JVProjectItem projectItem = _workspaceItem.FindProjectByGuid(guidProject);
			ObjectPoolItem poolItem = this.GetObjectPool(projectItem).GetObjectPoolItemById(objectId);

			this.GetObjectTooltip(poolItem, out tooltipBitmap);
		}

		/// <summary>
		/// Gets tooltip bitmap for object
		/// </summary>
		/// <param name="objectPoolItem"> Object pool item </param>
		/// <param name="tooltipBitmap"> Out-Parameter: Created bitmap </param>
		public void GetObjectTooltip(ObjectPoolItem objectPoolItem, out Bitmap tooltipBitmap)
		{
			// Leaves tooltipBitmap null when the item has no pool or the sink returns no bitmap
			// handle. Otherwise Image.FromHbitmap builds a managed copy, and the native handle is
			// freed with DeleteObject right after, so the caller owns only the managed Bitmap.
			tooltipBitmap = null;

			if (objectPoolItem == null || objectPoolItem.ObjectPool_ == null)
			{
				return;
			}
			Guid guidProject = objectPoolItem.ObjectPool_.GetProjectGuid();

			IntPtr hBmp = ComSink.GetTooltipRawImage(guidProject, objectPoolItem.RawObjectPtr);
			if (hBmp == IntPtr.Zero)
			{
				return;
			}

			tooltipBitmap = Image.FromHbitmap(hBmp);
			DeleteObject(hBmp);
		}

		/// <summary>
		/// Gets the metafile handle from native which contains all paint information about the object
		/// </summary>
		/// <param name="objectPoolItem"> Object pool item </param>
		/// <param name="rowBackgroundColor"> Backgroundcolor of the treeview row where the object will be drawn </param>
		/// <param name="hMetafile"> Out-Parameter: Metafile handle </param>
		public void GetMetafileHandleForObject(ObjectPoolItem objectPoolItem, Color rowBackgroundColor, out IntPtr hMetafile)
		{
			// hMetafile stays IntPtr.Zero for an item without a pool; the row colour is passed to
			// the sink as its ARGB value packed into an IntPtr.
			hMetafile = IntPtr.Zero;

			if (objectPoolItem == null || objectPoolItem.ObjectPool_ == null)
				return;

			Guid guidProject = objectPoolItem.ObjectPool_.GetProjectGuid();

			hMetafile = ComSink.GetMetafileHandleForObject(guidProject, objectPoolItem.RawObjectPtr, (IntPtr)rowBackgroundColor.ToArgb());
		}

		#region Get Stuff

		/// <summary>
		/// Gets display item by guid from workspace model
		/// </summary>
		/// <param name="guidDisplay"> Display guid </param>
		/// <returns> Display-item, found by guid </returns>
		public JVDisplayItem GetDisplay(Guid guidDisplay)
		{
			// Searches each top-level item's display list and returns the first display with that
			// guid, or null.
			if (WorkspaceItem == null)
				return null;

			JVDisplayItem display = null;

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				display = (item as JVProjectItem).HardwareItem.DisplayListItem.GetByGuid(guidDisplay);
				if (display != null)
				{
					break;
				}
			}

			return display;
		}

		public string GetHardwareDisplayText(Guid guidHardware)
		{
			// Items that are not projects are skipped; an empty string means no workspace or no
			// controller with that guid in any project.
			if (WorkspaceItem == null)
				return "";

			JVControllerItem hardware = null;

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				JVProjectItem projectItem = item as JVProjectItem;
				if (projectItem != null)
				{
					hardware = projectItem.HardwareItem.DataSourceListItem.ControllerListItem.GetByGuid(guidHardware);
				}

				if (hardware != null)
				{
					break;
				}
			}

			if (hardware == null)
				return "";

			return hardware.DisplayNameEx;
		}

		/// <summary>
		/// Get information of hardware for variable
		/// </summary>
		/// <param name="guidProject">Project Guid</param>
		/// <param name="ptrVariable">Pointer to variable</param>
		/// <returns>Hardware information</returns>
		public string GetHardwareDisplayTextForVariable(Guid guidProject, IntPtr ptrVariable)
		{
			// Scans every variable of the project's pool for the one at that raw pointer and
			// returns its hardware text; an empty string means no project, no pool or no match.
			JVProjectItem projectItem = GetProjectFromGuid(guidProject);
			if (projectItem == null)
				return "";

			ObjectPool objectPool = this.GetObjectPool(projectItem);
			if (objectPool == null)
				return "";

			foreach (ObjectPoolItem item in objectPool.GetAllVariables(false))
			{
				VariableItem variableItem = item as VariableItem;
				if (variableItem != null && variableItem.RawObjectPtr == ptrVariable)
				{
					OpVarAccessor varAccessor = new OpVarAccessor(variableItem);
					return varAccessor.HardwareString;
				}
			}

			return "";
		}

		public string GetSourceAddressForVariable(Guid guidProject, IntPtr ptrVariable)
		{
			// Same linear search as GetHardwareDisplayTextForVariable, but returns the variable's
			// address text.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null)
				return "";

			ObjectPool objectPool = this.GetObjectPool(projectItem);
			if (objectPool == null)
				return "";

			foreach (ObjectPoolItem item in objectPool.GetAllVariables(false))
			{
				VariableItem variableItem = item as VariableItem;
				if (variableItem != null && variableItem.RawObjectPtr == ptrVariable)
				{
					OpVarAccessor varAccessor = new OpVarAccessor(variableItem);
					return varAccessor.AdressString;
				}
			}

			return "";
		}

		/// <summary>
		/// Gets a communication service item by guid from workspace model
		/// </summary>
		/// <param name="guidHardware"> Item guid </param>
		/// <returns> Communication service item, found by guid </returns>
		public JVControllerItem GetHardware(Guid guidHardware)
		{
			// Returns the first controller with that guid across the top-level items' controller
			// lists, or null.
			if (WorkspaceItem == null)
				return null;

			JVControllerItem hardware = null;

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				hardware = (item as JVProjectItem).HardwareItem.DataSourceListItem.ControllerListItem.GetByGuid(guidHardware);
				if (hardware != null)
					break;
			}

			return hardware;
		}

		/// <summary>
		/// Gets a communication service item from from the opc ua string by guid from workspace model
		/// </summary>
		/// <param name="sTagDBLink"> Item sTagDBLink </param>
		/// <returns> Communication service item, found by guid </returns>
		public JVControllerItem GetHardware(string sTagDBLink, Guid guidProject)
		{
			// Only the project whose guid matches is searched, and the controller is found by its
			// tag database link.
			if (WorkspaceItem == null)
				return null;

			JVControllerItem hardware = null;

			foreach (JVProjectItem projectItem in WorkspaceItem.Items)
			{
				if (projectItem.Guid.Equals(guidProject))
				{
					hardware = projectItem.HardwareItem.DataSourceListItem.ControllerListItem.GetByTagDBLink(sTagDBLink);
					if (hardware != null)
						break;
				}
			}

			return hardware;
		}

		public Dictionary<Guid, string> CreateHardwareEnum(Guid guidProject)
		{
			// Maps each controller's guid to its display text; Guid.Empty or an unknown project
			// gives an empty dictionary. Indexer assignment is used, so a repeated guid keeps the
			// last text.
			Dictionary<Guid, string> hardwareEnum = new Dictionary<Guid, string>();

			if (guidProject == Guid.Empty)
				return hardwareEnum;

			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null)
				return hardwareEnum;

			foreach (JVControllerItem controller in projectItem.HardwareItem.DataSourceListItem.ControllerListItem.Items)
			{
				hardwareEnum[controller.Guid] = controller.DisplayNameEx;
			}

			return hardwareEnum;
		}

		public Dictionary<string, string> CreateOpcUaConnectionEnum(Guid guidProject)
		{
			// Keyed by scope name, so when two endpoints share a scope name the later endpoint
			// replaces the earlier one.
			Dictionary<string, string> hardwareEnum = new Dictionary<string, string>();

			if (guidProject == Guid.Empty)
				return hardwareEnum;

			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null)
				return hardwareEnum;

			foreach (JVOpcUaEndpointItem opcItem in projectItem.HardwareItem.DataSourceListItem.OpcUaEndpointListItem.Items)
			{
				hardwareEnum[opcItem.ScopeName] = opcItem.Endpoint;
			}

			return hardwareEnum;
		}

		public string GetHardwareOpcUaScopeName(Guid guidHardware)
		{
			// Returns the scope name of the first endpoint with that guid in any project, or an
			// empty string.
			if (WorkspaceItem == null)
				return "";

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				JVOpcUaEndpointItem opcItem = (item as JVProjectItem).HardwareItem.DataSourceListItem.OpcUaEndpointListItem.GetByGuid(guidHardware);
				if (opcItem != null)
					return opcItem.ScopeName;
			}

			return "";
		}

		public string GetHardwareOpcUaEndpoint(Guid guidHardware)
		{
			// Returns the endpoint text of the first endpoint with that guid, or an empty string.
			if (WorkspaceItem == null)
				return "";

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				JVOpcUaEndpointItem opcItem = (item as JVProjectItem).HardwareItem.DataSourceListItem.OpcUaEndpointListItem.GetByGuid(guidHardware);
				if (opcItem != null)
					return opcItem.Endpoint;
			}

			return "";
		}

		public string GetHardwareOpcUaEndpointUrl(Guid guidHardware)
		{
			// Returns the raw endpoint URL from GetRawEndpointUrl, which is separate from the
			// Endpoint text returned by GetHardwareOpcUaEndpoint.
			if (WorkspaceItem == null)
				return "";

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				JVOpcUaEndpointItem opcItem = (item as JVProjectItem).HardwareItem.DataSourceListItem.OpcUaEndpointListItem.GetByGuid(guidHardware);
				if (opcItem != null)
					return opcItem.GetRawEndpointUrl();
			}

			return "";
		}

		public Guid GetHardwareGuidFromOpcUaScopeName(string sScopeName)
		{
			// Reverse lookup: the first endpoint with that scope name in any project gives its
			// guid; otherwise Guid.Empty.
			if (WorkspaceItem == null)
				return Guid.Empty;

			foreach (JVItemBase item in WorkspaceItem.Items)
			{
				JVOpcUaEndpointItem opcItem = (item as JVProjectItem).HardwareItem.DataSourceListItem.OpcUaEndpointListItem.GetByScopeName(sScopeName);
				if (opcItem != null)
					return opcItem.Guid;
			}

			return Guid.Empty;
		}
		/// <summary>
		/// Get reference to resourcemanager
		/// </summary>
		/// <param name="guidProject">Project guid</param>
		/// <returns>Resource manager</returns>
		public IResourceManager GetResourceManager(Guid guidProject)
		{
			// Like GetDeploymentSettings, it accepts a project guid or the guid of any item in a
			// project and maps the item to its project.
			if (_workspaceItem != null)
			{
				JVWorkspaceItemBase parent = _workspaceItem.GetFromItemCache(guidProject);
				if (parent == null)
					return null;

				if (parent.ItemType != WorkspaceItemType.Project)
				{
					parent = parent.Project;
				}

				JVProjectItem projectItem = parent as JVProjectItem;
				if (projectItem == null)
					return null;

				return projectItem.ResourceManager;
			}

			return null;
		}

		/// <summary>
		/// Converts a macro-name, like Resource(abc,JV_IS_LOAD) to a pointer
		/// </summary>
		/// <param name="strCode"> macro code, like Resource(abc,JV_IS_LOAD) </param>
		/// <param name="guidProject"> project guid </param>
		/// <returns> Pointer (macro changed to pointer) as string or empty string </returns>
		public string ConvertMacroCodeToPointer(string strCode, Guid guidProject)
		{
			// When the project or its pool cannot be found, the input code is returned unchanged
			// rather than an empty string.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
				return strCode;

			ObjectPool objectPool = this.GetObjectPool(project);
			if (objectPool == null)
				return strCode;

			return MacroConversion.ConvertMacroCodeToPointer(strCode, objectPool);
		}

		public string ConvertMacroCodeToObjectID(string strCode, Guid guidProject)
		{
			// Same fallbacks as ConvertMacroCodeToPointer, but the macro is resolved to an object
			// ID by MacroConversion.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
				return strCode;

			ObjectPool objectPool = this.GetObjectPool(project);
			if (objectPool == null)
				return strCode;

			return MacroConversion.ConvertMacroCodeToObjectID(strCode, objectPool);
		}

		#endregion // Get Stuff
		/// <summary>
		/// Creates a new variable within object pool
		/// </summary>
		/// <param name="guidProject"> Project guid </param>
		/// <param name="sVarName"> Variable name (not used here) </param>
		/// <param name="varType"> JVS-Variable type </param>
		/// <param name="bSelectIntoPropGrid"> True, if new variable must be selected in property grid. This is necessary, if variable was created from variablelistbox, false otherwise </param>
		public void AddNewVar(Guid guidProject, string sVarName, JVSVarType varType, bool bSelectIntoPropGrid)
		{
			// Does nothing without a sink; the sink creates the variable in the project and
			// optionally selects it in the property grid.
			if (ComSink == null)
				return;

			// sVarName is not used here
			ComSink.AddNewVariable(guidProject, varType, bSelectIntoPropGrid);
		}
		public void SetBaseFileNameWithoutExtension(JVFileItem fileItem, string newBaseFileNameWithoutExtension)
		{
			// Null file items are ignored; the item renames its own base file name.
			if(fileItem != null)
				fileItem.SetBaseFileNameWithoutExtension(newBaseFileNameWithoutExtension);
		}
		
		public bool ChangeFileName(JVFileItem fileItem, string oldFullPath)
		{
			// Returns false only without a sink. A moved mask first gets its relative object pool
			// path rewritten by RecalcMaskRelatedObjectPool, because the number of "../" steps
			// depends on the mask's folder; the sink then receives the old and new paths.
			if (ComSink == null)
			{
				return false;
			}
			if (fileItem.ItemType == WorkspaceItemType.MaskFile)
			{
				RecalcMaskRelatedObjectPool(fileItem);
			}
			ComSink.OnFileMoved(fileItem.Project.Guid, oldFullPath, fileItem.ItemPath);
			return true;
		}

		public void SetProjectNeedsWorkingSet(Guid guidProject, bool needsWorkingSet)
		{
			// Unknown projects are ignored.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem != null)
			{
				projectItem.NeedsWorkingSet = needsWorkingSet;
			}
		}

		public bool GetProjectNeedsWorkingSet(Guid guidProject)
		{
			// False for an unknown project as well as for a project that does not need a working
			// set.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			return projectItem != null && projectItem.NeedsWorkingSet;
		}

		public bool GetProjectNeedsStartPage(Guid guidProject)
		{
			// False for an unknown project.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			return projectItem != null && projectItem.NeedsStartPage;
		}

		public IEnumerator GetResourceAndJverIdPaths(Guid guidProject)
		{
			// An unknown project gives an empty enumerator; otherwise the resource manager's paths
			// are copied into an ArrayList snapshot.
			ArrayList list = new ArrayList();

			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project != null)
			{
				IList<string> pathList = project.ResourceManager.GetResourceAndJverIdPaths();

				foreach (string str in pathList)
				{
					list.Add(str);
				}
			}

			return list.GetEnumerator();
		}

		/// <summary>
		/// Gets a list of possible event ids for item
		/// </summary>
		/// <param name="objectPoolItem"> Object pool item </param>
		/// <returns> List of ints, which contains ids of possible events </returns>
		public List<int> GetPossibleEventIDs(ObjectPoolItem objectPoolItem, out int defaultEventID)
		{
            // Lists the event IDs that may still be added to the object. The IDs come from
            // Template attributes of the Event nodes under the platform template node selected by
            // the object's event query. IDs without a platform event template are dropped, and an
            // ID already used by a child event is kept only when its template is conditional. For
            // example, with template IDs 1, 2 and 3, existing events 1 and 3, and 3 conditional,
            // the result is [2, 3].
            defaultEventID = -1;
			List<int> result = new List<int>();
			if (objectPoolItem == null || objectPoolItem.ObjectPool_ == null)
				return result;

			Guid guidProject = objectPoolItem.ObjectPool_.GetProjectGuid();
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
				return result;

			ObjectPool objectPool = objectPoolItem.ObjectPool_;
			string managerEventQuery = objectPoolItem.PlatformManagerEventQuery;
			if (string.IsNullOrEmpty(managerEventQuery))
				return result;

			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(project.Platform);
			if (platformTemplate == null)
				return result;

			Dictionary<int, JVEventTemplate> eventTemplates = platformTemplate.EventTemplates.EventTemplates;

			XmlNode objectTemplateNode = platformTemplate.XmlRoot.SelectSingleNode(managerEventQuery);
			if (objectTemplateNode == null)
				return result;

			List<int> possibleEventIDs = new List<int>();
			XmlNodeList eventNodes = objectTemplateNode.SelectNodes(ResXML.EVENT);
			if (eventNodes == null)
				return result;

			foreach (XmlNode eventNode in eventNodes)
			{
				if (eventNode.Attributes == null)
					continue;

				XmlAttribute nameAttribute = eventNode.Attributes[ResXML.TEMPLATE];
				if (nameAttribute == null)
					continue;

				possibleEventIDs.Add(JVConvert.toInt(nameAttribute.Value, -1));
                // The default is read from the Template attribute of a node that also carries a
                // Default attribute, so a later default node overrides an earlier one, and the
                // default is reported even if that ID is filtered out below.
                if (eventNode.Attributes[ResXML.DEFAULT] != null)
                    defaultEventID = JVConvert.toInt(nameAttribute.Value, -1);
			}

			Dictionary<int, EventItem> existingEvents = new Dictionary<int,EventItem>();
			foreach (ObjectPoolItem item in objectPool.GetNativeChildObjects(objectPoolItem))
			{
				EventItem eventItem = item as EventItem;
				if (eventItem != null)
				{
					// Only the first child event per ID is kept, so duplicate events do not raise
					// an exception here.
					if (!existingEvents.ContainsKey(eventItem.ID))
					{
						existingEvents.Add(eventItem.ID, eventItem);
					}
				}
			}
			
			foreach(int eventId in possibleEventIDs)
			{
				JVEventTemplate eventTemplate;
				if(!eventTemplates.TryGetValue(eventId, out eventTemplate))
					continue;
				
				if (eventTemplate.IsConditional || !existingEvents.ContainsKey(eventId))
				{
					result.Add(eventId);
				}
			}

			return result;
		}

		public void AddVariableToComponent(string sXmlData)
		{
			// The XML is forwarded unparsed to OnAddVariableToComponent subscribers.
			if (OnAddVariableToComponent != null)
				OnAddVariableToComponent(this, new WorkspaceEventArgs.AddVariableToComponentEventArgs(sXmlData));
		}

		/// <summary>
		/// Notifies Jetview, that someone has changed something
		/// </summary>
		/// <param name="projectItem"> Project item, whose "IsModified" - property has changed </param>
		/// <param name="itemAdded"> </param>
		/// <param name="itemRemoved"> </param>
		public void ReferencedObjectForAlarmChanged(JVProjectItem projectItem, ObjectPoolItem itemAdded, ObjectPoolItem itemRemoved)
		{
			// Null added or removed items are sent to the sink as IntPtr.Zero, so one call can
			// report an addition, a removal or both.
			if (ComSink == null)
			{
				return;
			}

			IntPtr ptrItemAdded = (itemAdded != null) ? itemAdded.RawObjectPtr : IntPtr.Zero;
			IntPtr ptrItemRemoved = (itemRemoved != null) ? itemRemoved.RawObjectPtr : IntPtr.Zero;

			ComSink.ReferencedObjectForAlarmChanged(projectItem.Guid, ptrItemAdded, ptrItemRemoved);
		}

		/// <summary>
		/// Returns all referenced objects for alarm messages of the project
		/// </summary>
		/// <param name="guidProject"></param>
		/// <returns></returns>
		public IEnumerator GetReferencedObjectsForAlarm(Guid guidProject)
		{
			// Returns the raw native pointers of the referenced objects, with an empty enumerator
			// for an unknown project.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
			{
				return new ArrayList().GetEnumerator();
			}

			List<ObjectPoolItem> referencedObjectItems = project.GetReferencedObjectsForAlarm();

			ArrayList itemArray = new ArrayList();
			foreach (ObjectPoolItem item in referencedObjectItems)
			{
				itemArray.Add(item.RawObjectPtr);
			}

			return itemArray.GetEnumerator();
		}

		/// <summary>
		/// Changes the default resource language of the projects resource
		/// </summary>
		/// <param name="guidProject"> Project guid </param>
		/// <param name="newDefaultResourceLanguage"> New default resource language as string </param>
		public bool ChangeDefaultResourceLanguage(Guid guidProject, String newDefaultResourceLanguage)
		{
			// False for an unknown project; otherwise the project performs the language change and
			// reports its result.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
				return false;

			return project.ChangeDefaultResourceLanguage(newDefaultResourceLanguage);
		}

		public void UpdateResources(Guid projectGuid)
		{
			// The managed project updates its resources first, so the sink then reloads data that
			// is already current.
			this.GetProjectFromGuid(projectGuid).UpdateResources();
			ComSink.UpdateResources(projectGuid);
		}

		/// <summary>
		/// Returns the formatted string of a given size according the platform settings for the GUI tree
		/// </summary>
		/// <param name="platformType"></param>
		/// <param name="size"></param>
		public string GetObjectSizeForTree(PlatformType platformType, JVSize size)
		{
			// Unpacks the size and formats it with the overload below.
			return GetObjectSizeForTree(platformType, size.Width, size.Height);
		}

		/// <summary>
		/// Returns the formatted string of a given size according the platform settings for the GUI tree
		/// </summary>
		/// <param name="platformType"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public string GetObjectSizeForTree(PlatformType platformType, double width, double height)
		{
			// Formats with the platform template's managed format string in the invariant culture,
			// so decimals always use a period. For example, a format "{0} x {1}" with 1.5 and 2
			// gives "1.5 x 2". Platforms without a template give an empty string.
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platformType);
			if (platformTemplate == null)
				return String.Empty;

			return String.Format(CultureInfo.InvariantCulture,
								 platformTemplate.ManagedFormatStringSize,
								 width,
								 height);
		}

		/// <summary>
		/// Returns the formatted string of a given position according the platform settings for the GUI tree
		/// </summary>
		/// <param name="platformType"></param>
		/// <param name="position"></param>
		public string GetObjectPositionForTree(PlatformType platformType, JVPoint position)
		{
			// Unpacks the point and formats it with the overload below.
			return GetObjectPositionForTree(platformType, position.X, position.Y);
		}

		/// <summary>
		/// Returns the formatted string of a given position according the platform settings for the GUI tree
		/// </summary>
		/// <param name="platformType"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public string GetObjectPositionForTree(PlatformType platformType, double x, double y)
		{
			// Same scheme as GetObjectSizeForTree, using the position format string of the
			// platform template.
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platformType);
			if (platformTemplate == null)
				return String.Empty;

			return String.Format(CultureInfo.InvariantCulture,
								 platformTemplate.ManagedFormatStringPosition,
								 x,
								 y);
		}

		/// <summary>
		/// Returns the format string of size used for the GUI tree
		/// </summary>
		/// <param name="platformType"></param>
		public string GetObjectSizeFormatStringForTree(PlatformType platformType)
		{
			// Returns the native format string for sizes, not the managed one that
			// GetObjectSizeForTree uses.
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platformType);
			if (platformTemplate == null)
				return String.Empty;

			return platformTemplate.NativeFormatStringSize;
		}

		/// <summary>
		/// Returns the format string of position used for the GUI tree
		/// </summary>
		/// <param name="platformType"></param>
		public string GetObjectPositionFormatStringForTree(PlatformType platformType)
		{
			// Returns the native format string for positions.
			JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(platformType);
			if (platformTemplate == null)
				return String.Empty;

			return platformTemplate.NativeFormatStringPosition;
		}

		public bool WriteStartProjectToJVERDeviceXml(Guid guidProject)
		{
			// Updates the StartProject entry in the device file of CE and PC platforms; all other
			// platforms return true without touching any file. System files are verified first. If
			// the project is set as startup project, the path is the deployment target folder plus
			// the project file name with the platform's extension; otherwise the empty path clears
			// the entry.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null)
				return false;

			projectItem.VerifySystemFiles();

			string jverDeviceFileName;
			if (PlatformIdentification.IsJVERCEPlatform(projectItem.Platform, false) ||
			    PlatformIdentification.IsJVERPCPlatform(projectItem.Platform, false))
			{
				jverDeviceFileName = ResFile.JVER_DEVICE_CE;
			}
			else
			{
				return true;
			}

			FileInfo projectInfo = new FileInfo(projectItem.ProjectPath);
			// The device file is looked up in the DirectoryName of ProjectPath.
			string currentCfgFullName = Path.Combine(projectInfo.DirectoryName, jverDeviceFileName);

			XmlDocument startProjectDoc = new XmlDocument();
			try
			{
				startProjectDoc.Load(currentCfgFullName);
			}
			catch (Exception e)
			{
				this.TraceEvent(JVTraceEventType.Error, 0, @"Cannot edit start project in file " + jverDeviceFileName + @" " + e.Message);
				return false;
			}

			DeploymentOptions deploymentOptions = projectItem.ProjectUserOptions.DeploymentOptions;
			if (deploymentOptions == null)
				return false;

			string startOtherProjectPath = string.Empty;
			if (deploymentOptions.GetProjectAsStartupProject())
			{
				string targetFolderPath;
				switch (deploymentOptions.GetTargetType())
				{
					// Each deployment target supplies its own local folder; any other target type
					// is traced and returns false.
					case DeploymentTargetType.LocalFolder:
						targetFolderPath = deploymentOptions.GetFilesystem_Path();
						break;
					case DeploymentTargetType.FTP:
						targetFolderPath = deploymentOptions.GetFTP_LocalPath();
						break;
					case DeploymentTargetType.CAN:
						targetFolderPath = deploymentOptions.GetCAN_LocalPath();
						break;
					default:
						this.TraceEvent(JVTraceEventType.Error, 0, @"Cannot update start project, unknown deployment target found");
						return false;
				}

				string extension;
				// The vector variant is tested before the general platform test, so it gets its
				// own extension.
				if (PlatformIdentification.IsJVERSTXVectorPlatform(projectItem.PlatformType))
				{
					extension = ResFile.EXT_JOR_VERSION_5_AND_HIGHER;
				}
				else if (PlatformIdentification.IsJVERPlatform(projectItem.PlatformType, false))
				{
					extension = ResFile.EXT_JOR;
				}
				else if (PlatformIdentification.IsISOPlatform(projectItem.PlatformType, true))
				{
					extension = ResFile.EXT_IOP;
				}
				else
				{
					this.TraceEvent(JVTraceEventType.Error, 0, @"Cannot update start project, unknown platform");
					return false;
				}

				// For example, a target folder D:\deploy and a ShortFileName "plant.x" give
				// D:\deploy\plant followed by the chosen extension.
				startOtherProjectPath = Path.Combine(targetFolderPath,
				                                     Path.ChangeExtension(projectItem.ShortFileName, extension));
			}

			if (startProjectDoc.DocumentElement == null)
			{
				this.TraceEvent(JVTraceEventType.Error, 0, @"Cannot edit start project in file " + jverDeviceFileName);
				return false;
			}

			XmlNode startProjectNode = startProjectDoc.DocumentElement.SelectSingleNode(ResXML.START_PROJECT);
			if (startProjectNode == null)
			{
				startProjectNode = startProjectDoc.CreateElement(ResXML.START_PROJECT);
				if (startProjectDoc.DocumentElement == null)//To satisfy compiler
				{
					this.TraceEvent(JVTraceEventType.Error, 0, @"Cannot edit start project in file " + jverDeviceFileName);
					return false;
				}

				// InsertAfter with a null reference node inserts the new element as the first
				// child of the root.
				startProjectDoc.DocumentElement.InsertAfter(startProjectNode, null);
			}

			XmlUtils.SetXmlNodeAttribute(startProjectNode, ResXML.PATH, startOtherProjectPath);

			// A write-protected device file is left unchanged, and the method still returns true.
			if(!JetFileUtils.IsFileWriteProtected(currentCfgFullName, true, false))
				XmlUtils.SaveFormatted(startProjectDoc, currentCfgFullName);

			return true;
		}

		public string GetUserLevelListEnum(Guid guidProject)
		{
			// Joins "level - description" lines with '\n', writing the level number in the
			// invariant culture; for example, levels 0 "Guest" and 5 "Admin" give "0 - Guest\n5 -
			// Admin". Missing project, user management or level list give an empty string.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null)
				return String.Empty;

			JetUserManagement management = projectItem.JetUserManagement;
			if (management == null)
				return String.Empty;

			JetLevelList list = management.JetLevelList.LevelList;
			if (list == null)
				return String.Empty;

			string result = String.Empty;
			foreach (JetLevel level in list)
			{
				if (result.Length > 0)
					result += '\n';

				result += level.Level.ToString(CultureInfo.InvariantCulture) + @" - " + level.Description;
			}

			return result;
		}

		/// <summary>
		/// Returns the value of the compiler option "CompileUnicodeStrings"
		/// </summary>
		/// <param name="guidProject"> Project guid </param>
		/// <returns> Whether or not to compile unicode strings (if no project was found <c> false </c> is returned) </returns>
		public bool GetCompileUnicodeStrings(Guid guidProject)
		{
			// Only ISO platforms, tested with the second argument true, can return true; other
			// projects give false.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null || !PlatformIdentification.IsISOPlatform(projectItem.Platform, true))
				return false;

			// ReSharper disable PossibleNullReferenceException
			return projectItem.ProjectUserOptions.CompilerOptions.ISO.CompileUnicodeStrings;
			// ReSharper restore PossibleNullReferenceException
		}

		public bool GetStxSUseDejaVuSansMono(Guid guidProject)
		{
			// Only projects whose platform is exactly StxS read the font option; all others give
			// false.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null || (projectItem.Platform != PlatformType.StxS))
				return false;

			// ReSharper disable PossibleNullReferenceException
			return projectItem.ProjectUserOptions.CompilerOptions.StxS.UseDejaVuSansMono;
			// ReSharper restore PossibleNullReferenceException
		}

		public bool GetIsoCompilerAddCommand17(Guid guidProject)
		{
			// ISO test with the second argument false, unlike GetCompileUnicodeStrings, which
			// passes true.
			JVProjectItem projectItem = this.GetProjectFromGuid(guidProject);
			if (projectItem == null || !PlatformIdentification.IsISOPlatform(projectItem.Platform, false))
				return false;

			// ReSharper disable PossibleNullReferenceException
			return projectItem.ProjectUserOptions.CompilerOptions.ISO.AddCommand17ToObjectPool;
			// ReSharper restore PossibleNullReferenceException
		}

		public void CopyAlarmControlProperties(Guid guidSourceProject, IntPtr sourceAlarmControl, Guid guidTargetProject, IntPtr targetAlarmControl)
		{
			// Resolves both raw pointers to alarm controls in their own project's pool, then finds
			// each project's alarm control properties by reference to that pool object and copies
			// source into target. Any missing project, pool, control or properties entry ends the
			// method silently.
			JVProjectItem sourceProject = this.GetProjectFromGuid(guidSourceProject);
			JVProjectItem targetProject = this.GetProjectFromGuid(guidTargetProject);
			if (sourceProject == null || targetProject == null)
				return;

			ObjectPool sourceObjectPool = sourceProject.ObjectPool;
			ObjectPool targetObjectPool = targetProject.ObjectPool;
			if (sourceObjectPool == null || targetObjectPool == null)
				return;

			AlarmControlItem sourceObjectPoolAlarmControl = sourceObjectPool.GetObjectPoolItemByRawPtr(sourceAlarmControl) as AlarmControlItem;
			AlarmControlItem targetObjectPoolAlarmControl = targetObjectPool.GetObjectPoolItemByRawPtr(targetAlarmControl) as AlarmControlItem;
			if (sourceObjectPoolAlarmControl == null || targetObjectPoolAlarmControl == null)
				return;

			AlarmControlProperties source = null;
			AlarmControlProperties target = null;

			// search for source control item
			foreach (AlarmControlProperties alarmControl in sourceProject.AlarmServiceFile.AlarmControls)
			{
				if (alarmControl.ObjectPoolObject == sourceObjectPoolAlarmControl)
				{
					source = alarmControl;
					break;
				}
			}

			// search for target control item
			foreach (AlarmControlProperties alarmControl in targetProject.AlarmServiceFile.AlarmControls)
			{
				if (alarmControl.ObjectPoolObject == targetObjectPoolAlarmControl)
				{
					target = alarmControl;
					break;
				}
			}

			if (source == null || target == null)
				return;

			target.CopyFrom(source);
		}

		public string GetActiveMaskId(Guid guidProject)
		{
			// Returns the start page's object ID, or the text "None" when the project or start
			// page is missing.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project != null && project.StartPage != null)
			{
				return project.StartPage.ObjectID;
			}
			return "None";
		}

        public string GetActiveExtendedMaskId(Guid guidProject)
        {
            // Extended display counterpart, also returning "None" when nothing is set.
            JVProjectItem project = this.GetProjectFromGuid(guidProject);
            if (project != null && project.StartPageExtended != null)
            {
                return project.StartPageExtended.ObjectID;
            }
            return "None";
        }

		public void AlarmColumnHeaderFontChanged(JVProjectItem projectItem, 
												 ObjectPoolItem changedColumnHeaderFont)
		{
			if (projectItem.IsLoading)
			{ //  if JetView loads the project, this function must not be executed
				return;
			}

			if (ComSink == null)
			{
				return;
			}

			// A null font is passed to the sink as IntPtr.Zero.
			IntPtr ptrchangedColumnHeaderFont = (changedColumnHeaderFont != null) ? changedColumnHeaderFont.RawObjectPtr : IntPtr.Zero;
			ComSink.AlarmColumnHeaderFontChanged(projectItem.Guid, ptrchangedColumnHeaderFont);
		}

		public IntPtr GetAlarmControlColumnHeaderFont(Guid guidProject)
		{
			// Returns IntPtr.Zero for an unknown project or when the alarm service has no column
			// header font.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
				return IntPtr.Zero;

			ObjectPoolItem font = project.AlarmServiceFile.Service.FontColumnHeader;
			if (font == null)
				return IntPtr.Zero;

			return font.RawObjectPtr;
		}

		public void OnScrollbarInPercentChanged(JVProjectItem projectItem)
		{
			// Skipped while the project is loading, so values applied by OnObjectPoolLoaded are
			// not sent back to the sink.
			if (projectItem == null || projectItem.IsLoading)
				return;

			this.ComSink.ScrollbarSizeInPercentChanged(projectItem.Guid, projectItem.ScrollbarSizeInPercent, projectItem.ScrollbarArrowSizeInPercent);
		}

		public int GetScrollbarSizeInPercent(Guid guidProject)
		{
			// 100 is returned for an unknown project, the same value OnObjectPoolLoaded uses when
			// the attribute is missing.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project != null)
				return project.ScrollbarSizeInPercent;

			return 100;
		}

		public int GetScrollbarArrowSizeInPercent(Guid guidProject)
		{
			// Falls back to 100 for an unknown project, as GetScrollbarSizeInPercent does.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project != null)
				return project.ScrollbarArrowSizeInPercent;

			return 100;
		}

		public IEnumerator GetCameraNames(Guid guidProject)
		{
			// Returns the camera names as an ArrayList snapshot, empty for an unknown project.
			ArrayList list = new ArrayList();

			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null)
				return list.GetEnumerator();

			foreach (JVItemBase cameraItem in project.HardwareItem.CameraListItem.Items)
			{
				list.Add(cameraItem.Name);
			}
			
			return list.GetEnumerator();
		}

		public void OnCameraItemNameChanged(Guid guidProject, string oldName, string newName)
		{
			// Renames are not reported for unknown projects or while the project is loading.
			JVProjectItem project = this.GetProjectFromGuid(guidProject);
			if (project == null || project.IsLoading)
				return;

			this.ComSink.OnCameraItemNameChanged(guidProject, oldName, newName);
		}

		public bool IsCameraItemInUse(Guid guidProject, string cameraItemName)
		{
			// The sink alone decides whether the named camera is still in use.
			return this.ComSink.IsCameraItemInUse(guidProject, cameraItemName);
		}

		#endregion // handler for JetComponentFacory
	}
}
