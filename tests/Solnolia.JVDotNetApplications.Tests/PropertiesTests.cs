using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.PropertyPageTree;
using Solnolia.JetUserManagementDotNet;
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

        /// <summary>Acts on the dialog (of the type named) once a command has shown it.</summary>
        private static void OnDialog<T>(Action<T> act, string typeName = null) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (typeName == null || f.GetType().Name == typeName));
                if (dlg == null) return;
                timer.Dispose();
                act(dlg);
            };
            timer.Start();
        }

        /// <summary>The control of the name on the dialog's page of the name.</summary>
        private static Control Find(DlgUCProperties dlg, string page, string name)
        {
            var tree = (TreeView)dlg.Controls.Find("m_TreePropertyPages", true).Single();
            var node = tree.Nodes.Cast<TreeNode>().Single(n => n.Name == page);
            return ((PropertyPageBase)node.Tag).PropertyPageControl.Controls.Find(name, true).Single();
        }

        // The host's Properties command on a JVER Linux project (Solnolia.JVWorkspaceView passes the item's type as DocType)
        // shows every page; a change on the ER page enables Apply, which writes the project's JVER.xml; the
        // deployment page offers the numpad layout. The administrator logs in and gives Guest the
        // level 1 in the grid, which OK saves. On a new STX PC project, opened again, the deployment page
        // shows the target that its platform template gives (FTP), and the object templates come from the
        // platform template, which OK writes with the prefix as the project's .jot.
        [Fact]
        public void ProjectProperties_ShowEveryPage_AndApplyWritesTheProjectFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "w8-" + Guid.NewGuid().ToString("N"));
            string workspace = Path.Combine(dir, "Plant.jvw");
            Assert.True(_window.Model.CreateNewWorkspace(workspace));
            _window.Model.CreateWorkspace(workspace);
            JVProjectItem project = _window.Model.WorkspaceItem.AddProject(Path.Combine(dir, "Line1", "Line1.jvp"),
                PlatformType.JVERSTXVECTORLinux, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
            // as the host's Add project makes a new project (with its needed masks), then read from its files
            _window.Model.WorkspaceItem.AddProject(Path.Combine(dir, "Line2", "Line2.jvp"),
                PlatformType.JVERSTXPC, JVDisplayTemplates.Items.First(), "Display1", false, true, true, true);
            Assert.True(_window.Model.SaveWorkspace(true, true));
            _window.Model.CloseWorkspace();
            Assert.True(_window.Model.LoadWorkspace(workspace, true));
            JVProjectItem stx = _window.Model.WorkspaceItem.Projects.Single(p => p.Name == "Line2");
            string[] pages = null;
            bool applyEnabled = false;
            int templates = 0;
            string target = null;
            object numpad = null;
            Exception levelError = null;
            OnDialog<DlgUCProperties>(dlg =>
            {
                var tree = (TreeView)dlg.Controls.Find("m_TreePropertyPages", true).Single();
                var nodes = tree.Nodes.Cast<TreeNode>().ToList();
                pages = nodes.Select(n => n.Name).ToArray();
                var grid = (JVPropertyGridControl)Find(dlg, "ER", "m_PropertyGridJVER");
                TypeDescriptor.GetProperties(grid.PropGrid.SelectedObject)["IP_Address"].SetValue(grid.PropGrid.SelectedObject, "127.0.0.1");
                applyEnabled = dlg.m_ButtonApply.Enabled;
                dlg.m_ButtonApply.PerformClick();
                object deployment = ((JVPropertyGridControl)Find(dlg, "Deployment", "m_PropertyGridDeployment")).PropGrid.SelectedObject;
                object input = TypeDescriptor.GetProperties(deployment)["InputDialogSettings"].GetValue(deployment);
                numpad = TypeDescriptor.GetProperties(input)["NumpadLayoutId"].GetValue(input);

                tree.SelectedNode = nodes.Single(n => n.Name == "User Management");
                OnDialog<Form>(login => ((Button)login.Controls["m_ButtonOK"]).PerformClick(), "LoginForm");
                ((Button)Find(dlg, "User Management", "m_ButtonLogin")).PerformClick();
                var users = (DataGridView)Find(dlg, "User Management", "m_DataGridViewUserManagement");
                users.DataError += (s, e) => levelError = e.Exception;
                Assert.NotNull(users.BindingContext); // made before the edit: Mono rebinds the grid then, ending the edit
                users.CurrentCell = users.Rows.Cast<DataGridViewRow>().Single(r => "Guest".Equals(r.Cells[0].Value)).Cells[1];
                users.BeginEdit(true);
                ((ComboBox)users.EditingControl).SelectedIndex = 0;
                users.EndEdit();
                dlg.m_ButtonOK.PerformClick();
            });
            _window.Controller.ShowProperties(project.Guid);
            OnDialog<DlgUCProperties>(dlg =>
            {
                target = Find(dlg, "Deployment", "m_ComboBoxDeploymentTarget").Text;
                templates = ((DataGridView)Find(dlg, "Object Templates", "m_DataGridViewObjectTemplates")).RowCount;
                Find(dlg, "Object Templates", "TextBoxPrefixForObjectTemplates").Text = "P_";
                dlg.m_ButtonOK.PerformClick();
            });
            _window.Controller.ShowProperties(stx.Guid);

            Assert.Equal(new[] { "General", "Deployment", "ER", "User Management", "Notifications", "Object Templates", "Compiler" }, pages);
            Assert.True(applyEnabled);
            Assert.Contains("IP-Address=\"127.0.0.1\"", File.ReadAllText(Path.Combine(dir, "Line1", "JVER.xml")));
            Assert.Equal("200 x 200", numpad);
            Assert.Null(levelError);
            var saved = new JetUserManagement(project.ItemPath);
            saved.LoadData();
            Assert.Equal(1u, saved.JetUserList.UserList.Single(u => u.Username == "Guest").Level);
            Assert.Equal("FTP", target);
            Assert.Equal(1, templates);
            Assert.Contains("<Prefix Value=\"P_\"", File.ReadAllText(Path.Combine(dir, "Line2", "Line2.jot")));
            _window.Model.CloseWorkspace();
        }
    }
}
