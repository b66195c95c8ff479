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

        private static Control Find(PropertyPageBase page, string name)
        {
            return page.PropertyPageControl.Controls.Find(name, true).Single();
        }

        // W8: the host's Properties command on a JVER Linux project (014 passes the item's type as DocType)
        // shows every page; a change on the ER page enables Apply, which writes the project's JVER.xml.
        // The object templates come from the platform template, and OK writes them with the prefix; the
        // deployment page offers the numpad layout. W9: the administrator logs in and gives Guest the
        // level 1 in the grid, which OK saves.
        [Fact]
        public void ProjectProperties_ShowEveryPage_AndApplyWritesTheProjectFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "w8-" + Guid.NewGuid().ToString("N"));
            Assert.True(_window.Model.CreateNewWorkspace(Path.Combine(dir, "Plant.jvw")));
            _window.Model.CreateWorkspace(Path.Combine(dir, "Plant.jvw"));
            JVProjectItem project = _window.Model.WorkspaceItem.AddProject(Path.Combine(dir, "Line1", "Line1.jvp"),
                PlatformType.JVERSTXVECTORLinux, JVDisplayTemplates.Items.First(), "Display1", false, false, true, true);
            string[] pages = null;
            bool applyEnabled = false;
            int templates = 0;
            object numpad = null;
            Exception levelError = null;
            OnDialog<DlgUCProperties>(dlg =>
            {
                var tree = (TreeView)dlg.Controls.Find("m_TreePropertyPages", true).Single();
                var nodes = tree.Nodes.Cast<TreeNode>().ToList();
                pages = nodes.Select(n => n.Name).ToArray();
                PropertyPageBase Page(string name) => (PropertyPageBase)nodes.Single(n => n.Name == name).Tag;
                var grid = (JVPropertyGridControl)Find(Page("ER"), "m_PropertyGridJVER");
                TypeDescriptor.GetProperties(grid.PropGrid.SelectedObject)["IP_Address"].SetValue(grid.PropGrid.SelectedObject, "127.0.0.1");
                applyEnabled = dlg.m_ButtonApply.Enabled;
                dlg.m_ButtonApply.PerformClick();
                templates = ((DataGridView)Find(Page("Object Templates"), "m_DataGridViewObjectTemplates")).RowCount;
                Find(Page("Object Templates"), "TextBoxPrefixForObjectTemplates").Text = "P_";
                object deployment = ((JVPropertyGridControl)Find(Page("Deployment"), "m_PropertyGridDeployment")).PropGrid.SelectedObject;
                object input = TypeDescriptor.GetProperties(deployment)["InputDialogSettings"].GetValue(deployment);
                numpad = TypeDescriptor.GetProperties(input)["NumpadLayoutId"].GetValue(input);

                tree.SelectedNode = nodes.Single(n => n.Name == "User Management");
                OnDialog<Form>(login => ((Button)login.Controls["m_ButtonOK"]).PerformClick(), "LoginForm");
                ((Button)Find(Page("User Management"), "m_ButtonLogin")).PerformClick();
                var users = (DataGridView)Find(Page("User Management"), "m_DataGridViewUserManagement");
                users.DataError += (s, e) => levelError = e.Exception;
                Assert.NotNull(users.BindingContext); // made before the edit: Mono rebinds the grid then, ending the edit
                users.CurrentCell = users.Rows.Cast<DataGridViewRow>().Single(r => "Guest".Equals(r.Cells[0].Value)).Cells[1];
                users.BeginEdit(true);
                ((ComboBox)users.EditingControl).SelectedIndex = 0;
                users.EndEdit();
                dlg.m_ButtonOK.PerformClick();
            });
            _window.Controller.ShowProperties(project.Guid);

            Assert.Equal(new[] { "General", "Deployment", "ER", "User Management", "Notifications", "Object Templates", "Compiler" }, pages);
            Assert.True(applyEnabled);
            Assert.Contains("IP-Address=\"127.0.0.1\"", File.ReadAllText(Path.Combine(dir, "Line1", "JVER.xml")));
            Assert.Equal(1, templates);
            Assert.Contains("<Prefix Value=\"P_\"", File.ReadAllText(Path.Combine(dir, "Line1", "Line1.jot")));
            Assert.Equal("200 x 200", numpad);
            Assert.Null(levelError);
            var saved = new JetUserManagement(project.ItemPath);
            saved.LoadData();
            Assert.Equal(1u, saved.JetUserList.UserList.Single(u => u.Username == "Guest").Level);
            _window.Model.CloseWorkspace();
        }
    }
}
