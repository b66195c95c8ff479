// Stands in for the native main window that loads the .NET side of the design tool (not in this
// repository): it starts the parts in the host's order, hands them its sinks, gives later parts a
// window to dock their views into, and opens the workspace named on the command line.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVWorkspaceModel;

namespace WorkspaceHost
{
    public unsafe class MainWindow : Form
    {
        /// <summary>The host's native half: one component factory over the object pool per process.</summary>
        private static INativeComponentFactory* _factory;

        public MainWindow()
        {
            Text = "Solnolia";
            Size = new Size(1024, 768);
        }

        public Model Model { get; private set; }

        public HostModelSink ModelSink { get; private set; }

        /// <summary>
        /// The host's start-up: the component factory over the native object pool, then the workspace
        /// model with its sink, then the workspace to open (none when the name is null or empty).
        /// </summary>
        public bool Start(string workspaceFile)
        {
            // Under Mono the process's main module is the runtime; the installation (Templates) is this program's folder.
            JVSpecialFolder.TestFakeModuleFileName = typeof(MainWindow).Assembly.Location;
            if (_factory == null)
                _factory = INativeComponentFactory.Create(IntPtr.Zero);
            ComponentFactory.CreateJetComponentFactory(_factory);

            Model = new Model();
            Model.Initialize();
            ModelSink = new HostModelSink(_factory, Model);
            Model.SetComSink(Marshal.GetIUnknownForObject(ModelSink));

            if (string.IsNullOrEmpty(workspaceFile))
                return true;
            return Model.LoadWorkspace(Path.GetFullPath(workspaceFile), true);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (Model != null)
            {
                Model.CloseWorkspace();
                Model.Dispose();
                Model = null;
            }
            base.OnFormClosed(e);
        }
    }
}
