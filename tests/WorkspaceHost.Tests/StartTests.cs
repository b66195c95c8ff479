/*
 * Tests start-up in two passes. A first window, started without a workspace, creates a workspace
 * file in a new temp folder, adds one project, saves and closes. A second window started with that
 * path must make the project active, have its object pool, notify the model sink and show the
 * project in its workspace tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace WorkspaceHost.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Walks all nested controls depth-first, each child before its descendants, so a tree
        /// placed deep inside the workspace view is still found.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => AllControls(child).Prepend(child));
        }

        // The host's start-up opens the workspace named on the command line, its docked
        // workspace tree shows the workspace's project, and the window closes without an exception.
        [Fact]
        public void StartUp_OpensTheWorkspaceOfTheCommandLine_InTheDockedTree_AndClosesCleanly()
        {
            // A fresh GUID-named folder keeps files from earlier runs out of the way.
            string workspaceFile = Path.Combine(Path.GetTempPath(), "wh-" + Guid.NewGuid().ToString("N"), "Plant.jvw");
            Guid guidProject;
            using (MainWindow maker = new MainWindow())
            {
                Assert.True(maker.Start(null));
                Assert.True(maker.Model.CreateNewWorkspace(workspaceFile));
                maker.Model.CreateWorkspace(workspaceFile);
                guidProject = maker.Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "Line1", "Line1.jvp"),
                    PlatformType.JVERSTXPC, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true).Guid;
                // The save is what lets the second window read the project back from disk.
                Assert.True(maker.Model.SaveWorkspace(true, true));
                maker.Close();
            }

            using (MainWindow window = new MainWindow())
            {
                Assert.True(window.Start(workspaceFile));
                Assert.Equal(guidProject, window.Model.GetActiveProjectGuid());
                Assert.Equal("Line1", window.Model.GetActiveProject().Name);
                Assert.NotNull(NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject));
                Assert.Contains("OnAfterOpenWorkspace", window.ModelSink.Calls);
                // Single fails the test if the view holds no tree or more than one.
                TreeViewAdv tree = AllControls(window.WorkspaceView).OfType<TreeViewAdv>().Single();
                // Only nodes tagged with project items are compared; nodes with other tags are
                // ignored.
                Assert.Equal(new[] { "Line1" }, tree.AllNodes.Select(node => node.Tag).OfType<JVProjectItem>().Select(project => project.Name));
                Assert.Null(Record.Exception(() => window.Close()));
            }
        }
    }
}
