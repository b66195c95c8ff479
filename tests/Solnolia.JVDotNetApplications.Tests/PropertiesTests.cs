using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NotificationPolicy_Impl.ViewModels;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JVDotNetApplications.Dialogs.Properties;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace Solnolia.JVDotNetApplications.Tests
{
    [Collection("Host")]
    public class PropertiesTests
    {
        private readonly WorkspaceHost.MainWindow _window;

        public PropertiesTests(Host host)
        {
            _window = host.Window;
        }

        /// <summary>Acts on the properties dialog once the host's Properties command has shown it.</summary>
        private static void OnDialog(Action<DlgUCProperties> act)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (!(Application.OpenForms.Cast<Form>().LastOrDefault() is DlgUCProperties dlg) || !dlg.Visible) return;
                timer.Dispose();
                act(dlg);
            };
            timer.Start();
        }

        // W8: the host's Properties command on a JVER Linux project (014 passes the item's type as DocType)
        // shows every page; a change on the ER page enables Apply, which writes the project's JVER.xml.
        [Fact]
        public void ProjectProperties_ShowEveryPage_AndApplyWritesTheProjectFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "w8-" + Guid.NewGuid().ToString("N"));
            Assert.True(_window.Model.CreateNewWorkspace(Path.Combine(dir, "Plant.jvw")));
            _window.Model.CreateWorkspace(Path.Combine(dir, "Plant.jvw"));
            JVProjectItem project = _window.Model.WorkspaceItem.AddProject(Path.Combine(dir, "Line1", "Line1.jvp"),
                PlatformType.JVERSTXVECTORLinux, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
            // The host's notification policy view gives a Linux project its settings service when the workspace opens.
            project.NotificationSettingsService = new VMNotificatonSettingsService(new VMFileReadWriteService(), project, project.ObjectPoolInterface, (guid, readOnly) => { });
            project.NotificationSettingsService.ReadNotificationSettings();
            string[] pages = null;
            bool applyEnabled = false;
            OnDialog(dlg =>
            {
                var nodes = ((TreeView)dlg.Controls.Find("m_TreePropertyPages", true).Single()).Nodes.Cast<TreeNode>().ToList();
                pages = nodes.Select(n => n.Name).ToArray();
                var grid = (JVPropertyGridControl)((PropertyPageBase)nodes.Single(n => n.Name == "ER").Tag).PropertyPageControl.Controls.Find("m_PropertyGridJVER", true).Single();
                TypeDescriptor.GetProperties(grid.PropGrid.SelectedObject)["IP_Address"].SetValue(grid.PropGrid.SelectedObject, "127.0.0.1");
                applyEnabled = dlg.m_ButtonApply.Enabled;
                dlg.m_ButtonApply.PerformClick();
                dlg.m_ButtonOK.PerformClick();
            });
            _window.Controller.ShowProperties(project.Guid);

            Assert.Equal(new[] { "General", "Deployment", "ER", "User Management", "Notifications", "Object Templates", "Compiler" }, pages);
            Assert.True(applyEnabled);
            Assert.Contains("IP-Address=\"127.0.0.1\"", File.ReadAllText(Path.Combine(dir, "Line1", "JVER.xml")));
            _window.Model.CloseWorkspace();
        }
    }
}
