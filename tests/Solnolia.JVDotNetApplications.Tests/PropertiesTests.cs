using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NotificationPolicy_Impl.ViewModels;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Properties;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JVDotNetApplications.Dialogs.Properties;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Xunit;

namespace Solnolia.JVDotNetApplications.Tests
{
    public class PropertiesTests
    {
        // W8: Properties on a JVER Linux project, opened as 014 opens it (DocType is the item's type), shows
        // every page; a change on the ER page enables Apply, which writes the project's JVER.xml.
        [Fact]
        public void ProjectProperties_ShowEveryPage_AndApplyWritesTheProjectFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "w8-" + Guid.NewGuid().ToString("N"));
            using (var window = new WorkspaceHost.MainWindow())
            {
                Assert.True(window.Start(null));
                Assert.True(window.Model.CreateNewWorkspace(Path.Combine(dir, "Plant.jvw")));
                window.Model.CreateWorkspace(Path.Combine(dir, "Plant.jvw"));
                JVProjectItem project = window.Model.WorkspaceItem.AddProject(Path.Combine(dir, "Line1", "Line1.jvp"),
                    PlatformType.JVERSTXVECTORLinux, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
                // The host's notification policy view gives a Linux project its settings service when the workspace opens.
                project.NotificationSettingsService = new VMNotificatonSettingsService(new VMFileReadWriteService(), project, project.ObjectPoolInterface, (guid, readOnly) => { });
                project.NotificationSettingsService.ReadNotificationSettings();
                var parameter = new PropertiesDotNetParameter(project.Guid)
                {
                    DocType = project.ItemType, PlatformID = project.PlatformType, ItemPath = project.ItemPath, ProjectPath = project.ItemPath
                };

                using (var dlg = new DlgUCProperties(parameter, project.ProjectUserOptions.DeploymentOptions, project.ProjectUserOptions.CompilerOptions))
                {
                    dlg.Show();
                    var pages = ((TreeView)dlg.Controls.Find("m_TreePropertyPages", true).Single()).Nodes.Cast<TreeNode>().ToList();
                    Assert.Equal(new[] { "General", "Deployment", "ER", "User Management", "Notifications", "Object Templates", "Compiler" }, pages.Select(n => n.Name));

                    var grid = (JVPropertyGridControl)((PropertyPageBase)pages[2].Tag).PropertyPageControl.Controls.Find("m_PropertyGridJVER", true).Single();
                    object jver = grid.PropGrid.SelectedObject;
                    TypeDescriptor.GetProperties(jver)["IP_Address"].SetValue(jver, "127.0.0.1");
                    Assert.True(dlg.m_ButtonApply.Enabled);
                    dlg.m_ButtonApply.PerformClick();
                }
                Assert.Contains("IP-Address=\"127.0.0.1\"", File.ReadAllText(Path.Combine(dir, "Line1", "JVER.xml")));
                window.Close();
            }
        }
    }
}
