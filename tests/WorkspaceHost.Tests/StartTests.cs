using System;
using System.IO;
using System.Linq;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.JetComponentFactory.Base;
using Xunit;

namespace WorkspaceHost.Tests
{
    public class StartTests
    {
        // S1 (first steps) and the load half of W1: the host's start-up opens the workspace named on the command line.
        [Fact]
        public void StartUp_OpensTheWorkspaceOfTheCommandLine_WithItsProjectAndObjectPool()
        {
            string workspaceFile = Path.Combine(Path.GetTempPath(), "wh-" + Guid.NewGuid().ToString("N"), "Plant.jvw");
            Guid guidProject;
            using (MainWindow maker = new MainWindow())
            {
                Assert.True(maker.Start(null));
                Assert.True(maker.Model.CreateNewWorkspace(workspaceFile));
                maker.Model.CreateWorkspace(workspaceFile);
                guidProject = maker.Model.WorkspaceItem.AddProject(Path.Combine(Path.GetDirectoryName(workspaceFile), "Line1", "Line1.jvp"),
                    PlatformType.JVERSTXPC, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true).Guid;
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
                window.Close();
            }
        }
    }
}
