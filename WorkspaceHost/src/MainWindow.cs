// Stands in for the native main window that loads the .NET side of the design tool (not in this
// repository): it starts the parts in the host's order, hands them its sinks, docks their views,
// offers the host's commands in its menu, opens the workspace named on the command line and shuts
// the parts down in the host's order.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.AlarmService;
using Solnolia.Controls.UserControls.MessageLogger;
using Solnolia.Controls.UserControls.NotificationPolicy;
using Solnolia.Controls.UserControls.OutputWindow;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsUserControl;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVERProjectConverterDotNet;
using Solnolia.JVDotNetApplications.LibMgrClient.ViewClasses;
using Solnolia.JVDotNetApplications.LibMgrClientConfiguration;
using Solnolia.JVDotNetApplications.ProjectMgr;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceView.HardwareView;
using Solnolia.JVWorkspaceView.VariableView;
using Solnolia.JVWorkspaceView.WorkspaceController;
using Solnolia.JVWorkspaceView.WorkspaceView;

namespace WorkspaceHost
{
    public unsafe class MainWindow : Form
    {
        /// <summary>The host's native half: one component factory over the object pool per process.</summary>
        private static INativeComponentFactory* _factory;

        private readonly TabControl _trees = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl _documents = new TabControl { Dock = DockStyle.Fill };
        private readonly TabControl _bottom = new TabControl { Dock = DockStyle.Fill };
        private readonly Panel _properties = new Panel { Dock = DockStyle.Fill };

        public MainWindow()
        {
            Text = "Solnolia";
            Size = new Size(1280, 900);

            SplitContainer center = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            center.Panel1.Controls.Add(_documents);
            center.Panel2.Controls.Add(_bottom);
            SplitContainer right = new SplitContainer { Dock = DockStyle.Fill };
            right.Panel1.Controls.Add(center);
            right.Panel2.Controls.Add(_properties);
            SplitContainer side = new SplitContainer { Dock = DockStyle.Fill };
            side.Panel1.Controls.Add(_trees);
            side.Panel2.Controls.Add(right);
            Controls.Add(side);
            Controls.Add(CreateMenu());
            center.SplitterDistance = 560;
            right.SplitterDistance = 640;
            side.SplitterDistance = 320;
        }

        public CCWProjectMgr ProjectMgr { get; private set; }

        public HostJvsCallbackSink JvsSink { get; private set; }

        public Model Model { get; private set; }

        public HostModelSink ModelSink { get; private set; }

        public JVWorkspaceController Controller { get; private set; }

        public HostControllerSink ControllerSink { get; private set; }

        public JVWorkspaceView WorkspaceView { get; private set; }

        public JVHardwareView HardwareView { get; private set; }

        public VariableGridView VariableGrid { get; private set; }

        public HostVariableGridSink VariableGridSink { get; } = new HostVariableGridSink();

        public JVPropertyGridControl PropertyGrid { get; private set; }

        public HostPropertyGridSink PropertyGridSink { get; } = new HostPropertyGridSink();

        public MessageLoggerCtrl MessageLogger { get; private set; }

        /// <summary>JetControls's output window; null where it cannot be created (WPF in an ElementHost, not under Mono).</summary>
        public Control OutputWindow { get; private set; }

        /// <summary>Solnolia.JVDotNetApplications's component library view; null where it cannot be created (WPF in an ElementHost, not under Mono).</summary>
        public Control LibraryView { get; private set; }

        /// <summary>JetControls's alarm service editor: it follows the workspace and the active project.</summary>
        public AlarmCtrl AlarmCtrl { get; private set; }

        public HostAlarmCtrlSink AlarmSink { get; } = new HostAlarmCtrlSink();

        /// <summary>JetControls's notification policy editor; null where it cannot be created (WPF in an ElementHost, not under Mono).</summary>
        public Control NotificationPolicy { get; private set; }

        /// <summary>JetControls's external data references (tag databases, OPC UA); null where it cannot be created (WPF in an ElementHost, not under Mono).</summary>
        public Control ExternalDataReferences { get; private set; }

        /// <summary>The build and deployment messages (the page "Build").</summary>
        public TextBox BuildOutput { get; } = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };

        /// <summary>
        /// The host's start-up: Solnolia.JVDotNetApplications's .NET singletons with the host's callback sink, the component factory
        /// over the native object pool, the workspace model with its sink, the workspace controller with its
        /// sink, the docked views, then the workspace to open (none when the name is null or empty), converted
        /// first when it is of an older version.
        /// </summary>
        public bool Start(string workspaceFile)
        {
            // Under Mono the process's main module is the runtime; the installation (Templates) is this program's folder.
            JVSpecialFolder.TestFakeModuleFileName = typeof(MainWindow).Assembly.Location;
            // The window exists before the parts start, as the native one does: their threads post to it.
            if (!IsHandleCreated)
                CreateHandle();
            ProjectMgr = new CCWProjectMgr();
            JvsSink = new HostJvsCallbackSink();
            ProjectMgr.CreateDotNetSingletons(Marshal.GetIUnknownForObject(JvsSink), false);

            if (_factory == null)
                _factory = INativeComponentFactory.Create(IntPtr.Zero);
            INativeObjectPool.ModifiedSet = guidProject => HostModelSink.PoolModified(new Guid(guidProject));
            ComponentFactory.CreateJetComponentFactory(_factory);

            Model = new Model();
            Model.Initialize();
            ModelSink = new HostModelSink(this, _factory, Model);
            Model.SetComSink(Marshal.GetIUnknownForObject(ModelSink));

            Controller = new JVWorkspaceController();
            Controller.Initialize();
            ControllerSink = new HostControllerSink(this);
            Controller.SetComSink(Marshal.GetIUnknownForObject(ControllerSink));
            ModelSink.Controller = Controller;

            DockViews();

            if (string.IsNullOrEmpty(workspaceFile))
                return true;
            return LoadWorkspace(workspaceFile);
        }

        /// <summary>
        /// Opens a workspace as the host does (command line and Open): one of an older version is converted
        /// first (Solnolia.JVERProjectConverterDotNet), and the converted workspace is opened. The converter's outcome and its log go to the messages.
        /// </summary>
        private bool LoadWorkspace(string workspaceFile)
        {
            workspaceFile = Path.GetFullPath(workspaceFile);
            CJVERProjectConverter converter = new CJVERProjectConverter();
            if (converter.IsConversionNeeded(workspaceFile, out ConversionType conversionType))
            {
                string directory = Path.GetDirectoryName(workspaceFile);
                bool converted = converter.DoConvert(true, workspaceFile, ref directory, conversionType);
                converter.GetMessageCounters(out _, out int errors, out int exceptions, out string log);
                Model.TraceEvent(converted ? JVTraceEventType.Information : JVTraceEventType.Error, 0,
                    $"Conversion of {workspaceFile} ({conversionType}) {(converted ? "done" : "failed")}: {errors + exceptions} error(s), log {log}");
                if (converted)
                    workspaceFile = directory;
            }
            return Model.LoadWorkspace(workspaceFile, true);
        }

        /// <summary>
        /// The workspace and hardware trees, the component library and the external data on the left, the documents
        /// in the middle with the variable grid, the messages, the build output and the alarm and notification
        /// editors below them, the object properties on the right.
        /// </summary>
        private void DockViews()
        {
            WorkspaceView = new JVWorkspaceView { Dock = DockStyle.Fill };
            HardwareView = new JVHardwareView { Dock = DockStyle.Fill };
            VariableGrid = new VariableGridView { Dock = DockStyle.Fill };
            ((IVariableGridView)VariableGrid).InitSink(VariableGridSink);
            PropertyGrid = new JVPropertyGridControl { Dock = DockStyle.Fill };
            PropertyGrid.SetSink(PropertyGridSink);
            MessageLogger = new MessageLoggerCtrl { Dock = DockStyle.Fill };
            OutputWindow = CreateWpfView(() => new UCOutputWindow());
            LibraryView = CreateWpfView(() => new LibraryClientView());
            AlarmCtrl = new AlarmCtrl { Dock = DockStyle.Fill };
            ((IAlarmCtrl)AlarmCtrl).SetSink(AlarmSink);
            // It follows the workspace only with its window, which the native host's docked panes have from the start.
            IntPtr alarmWindow = AlarmCtrl.Handle;
            NotificationPolicy = CreateWpfView(() => new UCNotificationPolicy());
            ExternalDataReferences = CreateWpfView(() => new UCExternalDataReferences());
            // It follows the workspace from the first time its pane shows.
            (ExternalDataReferences as IUCExternalDataReferences)?.OnVisibilityChanged(true);

            DockView(_trees, "Workspace", WorkspaceView);
            DockView(_trees, "Hardware", HardwareView);
            DockView(_trees, "Library", LibraryView);
            DockView(_trees, "External data", ExternalDataReferences);
            DockView(_bottom, "Variables", VariableGrid);
            DockView(_bottom, "Messages", MessageLogger);
            DockView(_bottom, "Output", OutputWindow);
            DockView(_bottom, "Build", BuildOutput);
            DockView(_bottom, "Alarms", AlarmCtrl);
            DockView(_bottom, "Notifications", NotificationPolicy);
            _properties.Controls.Add(PropertyGrid);
        }

        /// <summary>A view that hosts WPF in an ElementHost: where that type cannot load (Mono), it is traced and left out.</summary>
        private static Control CreateWpfView(Func<Control> create)
        {
            try
            {
                Control view = create();
                view.Dock = DockStyle.Fill;
                return view;
            }
            catch (TypeLoadException e)
            {
                Trace.WriteLine("WorkspaceHost: view not created: " + e.Message);
                return null;
            }
        }

        private static void DockView(TabControl tabs, string title, Control view)
        {
            if (view != null)
                tabs.TabPages.Add(new TabPage(title) { Name = title, Controls = { view } });
        }

        /// <summary>Shows the document's page; false when it is not open.</summary>
        public bool SelectDocument(string documentFile)
        {
            if (!_documents.TabPages.ContainsKey(documentFile))
                return false;
            _documents.SelectedTab = _documents.TabPages[documentFile];
            return true;
        }

        /// <summary>
        /// Opens the document's control as a new page, laid out in the page's full size before its window is made (under
        /// Mono a text box made narrower than its text scrolls, which can wait for ever for the X server's answer).
        /// </summary>
        public void AddDocument(string documentFile, Control control)
        {
            control.Dock = DockStyle.Fill;
            TabPage page = new TabPage(Path.GetFileName(documentFile)) { Name = documentFile, Size = _documents.DisplayRectangle.Size, Controls = { control } };
            _documents.TabPages.Add(page);
            _documents.SelectedTab = page;
        }

        /// <summary>Closes the document pages.</summary>
        public void CloseDocuments()
        {
            TabPage[] pages = _documents.TabPages.Cast<TabPage>().ToArray();
            _documents.TabPages.Clear();
            foreach (TabPage page in pages)
                page.Dispose();
        }

        /// <summary>Appends the text to the page "Build" on the window's thread (builds and deployments run on others).</summary>
        public void WriteBuildOutput(string text)
        {
            if (InvokeRequired)
                BeginInvoke(new Action<string>(WriteBuildOutput), text);
            else
                BuildOutput.AppendText(text);
        }

        /// <summary>Shows or hides the docked message window.</summary>
        public void ShowMessageLogger(bool show)
        {
            MessageLogger.Visible = show;
            if (show)
                _bottom.SelectedTab = _bottom.TabPages["Messages"];
        }

        /// <summary>The host's menu: each item calls one command of the controller or the model.</summary>
        private MenuStrip CreateMenu()
        {
            MenuStrip menu = new MenuStrip { Dock = DockStyle.Top };
            menu.Items.Add(new ToolStripMenuItem("File", null,
                new ToolStripMenuItem("New workspace", null, (s, e) => Controller.CreateNewWorkspace()),
                new ToolStripMenuItem("Add project", null, (s, e) => Controller.AddNewProject()),
                new ToolStripMenuItem("Open workspace", null, (s, e) => OpenWorkspace()),
                new ToolStripMenuItem("Save", null, (s, e) => Model.SaveWorkspace(true, false)),
                new ToolStripMenuItem("Close workspace", null, (s, e) => Model.CloseWorkspace())));
            menu.Items.Add(new ToolStripMenuItem("Edit", null,
                new ToolStripMenuItem("Find", null, (s, e) => Controller.ShowFindByNameDialog(FindDialogSearchIn.Project)),
                new ToolStripMenuItem("Find next", null, (s, e) => Controller.FindByName(FindDialogSearchDirection.FindNext)),
                new ToolStripMenuItem("Go to object id", null, (s, e) => Controller.OnCommand(WorkspaceView, null, "GotoObject")),
                new ToolStripMenuItem("Toggle bookmark", null, (s, e) => Controller.DoBookmarkToggle()),
                new ToolStripMenuItem("Next bookmark", null, (s, e) => Controller.DoBookmarkNext(true)),
                new ToolStripMenuItem("Previous bookmark", null, (s, e) => Controller.DoBookmarkNext(false)),
                new ToolStripMenuItem("Delete all bookmarks", null, (s, e) => Controller.DoDeleteAllBookmarks())));
            menu.Items.Add(new ToolStripMenuItem("Project", null,
                new ToolStripMenuItem("Properties", null, (s, e) => Controller.ShowProperties(Controller.GetSelectedFileItem(ViewType.Workspace))),
                new ToolStripMenuItem("Hotkeys", null, (s, e) => Controller.EditProjectHotkeys(Model.GetActiveProjectGuid())),
                new ToolStripMenuItem("Update device", null, (s, e) => Controller.UpdateDevice(Marshal.GetIUnknownForObject(JvsSink))),
                new ToolStripMenuItem("Library configuration", null, (s, e) => ShowLibraryConfiguration())));
            menu.Items.Add(new ToolStripMenuItem("Build", null,
                new ToolStripMenuItem("Build", null, (s, e) => Model.Compile(Model.GetActiveProject())),
                new ToolStripMenuItem("Build all", null, (s, e) => Model.BuildAll()),
                new ToolStripMenuItem("Deploy", null, (s, e) => Model.Deploy(Model.GetActiveProject()))));
            return menu;
        }

        /// <summary>
        /// The host's library configuration window: the loader's window in a frame with OK, made on the window's own
        /// thread (the .NET side's GUI thread); OK saves the configuration, and closing the frame disposes the window.
        /// </summary>
        private void ShowLibraryConfiguration()
        {
            JVLibMgrConfigurationLoader loader = new JVLibMgrConfigurationLoader();
            Control view = Control.FromHandle(loader.CreateAndShowDotNetWindow(Handle));
            view.BeginInvoke(new Action(() =>
            {
                Form frame = new Form { Text = "Library configuration", ClientSize = new Size(450, 330) };
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
                ok.Click += (s, e) => BeginInvoke(new Action(() => { loader.SaveConfiguration(); frame.BeginInvoke(new Action(frame.Close)); }));
                frame.FormClosed += (s, e) => BeginInvoke(new Action(loader.DisposeDotNetWindow));
                view.Dock = DockStyle.Fill;
                frame.Controls.AddRange(new[] { view, ok });
                frame.Show();
            }));
        }

        private void OpenWorkspace()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Workspace (*.jvw)|*.jvw" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    LoadWorkspace(dialog.FileName);
            }
        }

        /// <summary>
        /// The host's shut-down: the variable grid saves its layout, then the workspace closes, the controller and
        /// the model are disposed, and Solnolia.JVDotNetApplications's .NET singletons last.
        /// </summary>
        private void Stop()
        {
            if (Model == null)
                return;
            ((IVariableGridView)VariableGrid).BeforeUnload();
            Model.CloseWorkspace();
            Controller.Dispose();
            Model.Dispose();
            Model = null;
            ProjectMgr.DisposeDotNetSingletons(30000);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Stop();
            base.OnFormClosed(e);
        }

        /// <summary>A window that was never shown closes without the closed event.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Stop();
            base.Dispose(disposing);
        }
    }
}
