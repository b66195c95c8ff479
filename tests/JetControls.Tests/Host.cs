/*
 * Starts the main window once as a shared xUnit collection fixture, creates a workspace in a
 * uniquely named temporary folder and adds two projects on different platforms to it. Tests get
 * two helpers: one searches the control tree and one reaches a project's object pool. The
 * constructor asserts each start step, so a failed start fails every test in the collection.
 * Dispose closes the window and then deletes the whole folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace JetControls.Tests
{
    /// <summary>The program's start (WorkspaceHost) with a workspace holding an STX and an ISO project.</summary>
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps runs apart. Dispose deletes this folder recursively, so anything
        /// placed under it is lost.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "jetcontrols-" + Guid.NewGuid().ToString("N"));
        public readonly WorkspaceHost.MainWindow Window = new WorkspaceHost.MainWindow();
        public readonly JVProjectItem Stx, Iso;

        public Host()
        {
            string workspaceFile = Path.Combine(Folder, "Plant.jvw");
            Assert.True(Window.Start(null));
            // CreateNewWorkspace writes the workspace file and CreateWorkspace opens it. Both come
            // before Add, which goes through WorkspaceItem.
            Assert.True(Window.Model.CreateNewWorkspace(workspaceFile));
            Window.Model.CreateWorkspace(workspaceFile);
            Stx = Add("Line1", PlatformType.JVERSTXPC);
            Iso = Add("Iso1", PlatformType.JVERSTXISO);
        }

        private JVProjectItem Add(string name, PlatformType platform)
        {
            // Each project is written to Folder\name\name.jvp and gets the first display template
            // under the display name Display1.
            return Window.Model.WorkspaceItem.AddProject(Path.Combine(Folder, name, name + ".jvp"), platform,
                JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
        }

        /// <summary>The first control of type T below root that matches.</summary>
        public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
        {
            // The search is depth-first: a child is tested before its own descendants, and the
            // first hit ends it. A null match accepts any T, and null comes back when nothing
            // matches.
            foreach (Control child in root.Controls)
            {
                if (child is T t && (match == null || match(t)))
                    return t;
                T found = Find(child, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static ObjectPool Pool(JVProjectItem project) => NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(project.Guid);

        public void Dispose()
        {
            // The window is closed and disposed before the folder is deleted.
            Window.Close();
            Window.Dispose();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Tests marked Collection("host") share one Host, which is built once and disposed after the
    /// last test of the collection.
    /// </summary>
    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host> { }
}
