using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.UserControls.AlarmService;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class AlarmServiceTests
    {
        private readonly Host _host;
        public AlarmServiceTests(Host host) { _host = host; }

        // The host docks AlarmCtrl; a variable typed into the source of an STX trigger is taken (it was
        // refused as not allowed).
        [Fact]
        public void AlarmService_OpensInTheHostAndATriggerTakesATypedVariableAsSource()
        {
            Assert.NotNull(Host.Find<AlarmCtrl>(_host.Window));
            var speed = Host.Pool(_host.Stx).CreateNewObject(NativeObjectType.NumberVariable, false);
            string taken = null;
            bool refused = OnTriggerDialog(dlg =>
            {
                var source = Leave(dlg, "comboBox_Source", "Variable: @" + speed.ObjectId + " - " + speed.Name);
                Application.DoEvents();
                taken = source.SelectedItem?.ToString();
            });
            Assert.False(refused);
            Assert.Equal("Variable: @" + speed.ObjectId + " - " + speed.Name, taken);
        }

        // OK on a trigger with a plain comparer (Equal) and a trigger delay text that gave no value is refused with a
        // message, as with a range comparer (the delay was saved as none).
        [Fact]
        public void Trigger_InvalidDelayIsRefusedForAPlainComparer()
        {
            var speed = Host.Pool(_host.Stx).CreateNewObject(NativeObjectType.NumberVariable, false);
            object trigger = null;
            bool refused = OnTriggerDialog(dlg =>
            {
                Host.Find<TextBox>(dlg, t => t.Name == "textBox_Triggername").Text = "Overspeed";
                Leave(dlg, "comboBox_Source", "Variable: @" + speed.ObjectId + " - " + speed.Name);
                Leave(dlg, "comboBox_Trigger1", "5");
                Application.DoEvents();
                Host.Find<ComboBox>(dlg, c => c.Name == "comboBox_TriggerDelay").Text = "soon";
                Host.Find<Button>(dlg, b => b.Name == "button_OK").PerformClick();
                Application.DoEvents();
                trigger = dlg.GetType().GetProperty("Trigger").GetValue(dlg);
            });
            Assert.True(refused);
            Assert.Null(trigger);
        }

        // Runs the act on a shown trigger dialog of the STX project (EditItemDlgHandler's DlgTrigger, internal to
        // JetControls) and tells whether a message box was shown (and closed) meanwhile.
        private bool OnTriggerDialog(Action<Form> act)
        {
            bool refused = false;
            EventHandler closeMessageBox = (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                refused |= box != null;
                box?.Close();
            };
            Application.Idle += closeMessageBox;
            try
            {
                Type dialogType = typeof(JVPropertyGridControl).Assembly.GetType("Solnolia.Controls.Dialogs.AlarmService.DlgTrigger");
                using (var dlg = (Form)Activator.CreateInstance(dialogType, _host.Stx.AlarmServiceFile, null))
                {
                    dlg.Show();
                    act(dlg);
                }
            }
            finally
            {
                Application.Idle -= closeMessageBox;
            }
            return refused;
        }

        // Types the text into the dialog's combo box and leaves it, as the user does.
        private static ComboBox Leave(Form dlg, string name, string text)
        {
            var combo = Host.Find<ComboBox>(dlg, c => c.Name == name);
            combo.Text = text;
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
            return combo;
        }

        // Remove on a selection of the Alarm and Information categories keeps both (only the focused node's
        // category was checked, when the menu opened).
        [Fact]
        public void AlarmService_RemoveKeepsTheProtectedCategoriesOfASelection()
        {
            var alarmCtrl = Host.Find<AlarmCtrl>(_host.Window);
            Application.DoEvents();
            var tree = (TreeViewAdv)typeof(AlarmCtrl).GetField("treeListViewEventView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(alarmCtrl);
            var categories = tree.Root.Children.Where(n => n.Tag is CategoryItem c && (c.Name == "Alarm" || c.Name == "Information")).ToList();
            Assert.Equal(2, categories.Count);
            categories.ForEach(n => n.IsSelected = true);
            alarmCtrl.ActiveControl = tree;
            typeof(AlarmCtrl).GetMethod("RemoveSelectedItemsToolStripMenuItemClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(alarmCtrl, new object[] { null, EventArgs.Empty });
            Assert.Equal(2, tree.Root.Children.Count(categories.Contains));
        }
    }
}
