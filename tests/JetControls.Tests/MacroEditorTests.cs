using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Controls.Dialogs.ISOMacroEditor;
using Solnolia.Controls.Dialogs.MacroCmdDialogs;
using Solnolia.Controls.UserControls.MacroEditor;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class MacroEditorTests
    {
        private readonly Host _host;
        public MacroEditorTests(Host host) { _host = host; }

        // Edit on an event's macro in the tree makes the host show it in the editor grid under the event's header
        // (the event added with a new macro); Return on a command line opens its command dialog, whose OK writes the
        // line back; a command picked on an empty line goes through its dialog into the line, and the grid saves the macro.
        [Fact]
        public void MacroEditorGrid_EditsALineInItsCommandDialog()
        {
            ObjectPoolItem button = Host.Pool(_host.Stx).CreateNewObject(NativeObjectType.Button, false);
            ObjectPoolItem onPress = button.AddEvent(1, null, uint.MaxValue);
            var macro = (MacroItem)Host.Pool(_host.Stx).GetNativeChildObjects(onPress).Single();
            macro.Code = "\nMessageBox(\"Hello, world\", \"Title\", \"OK\", \"None\")\n\n";
            JVFileItem mask = Model.Instance.AddNewMask(_host.Stx, _host.Stx.VisuFolderItem, Path.Combine(Path.GetDirectoryName(_host.Stx.ItemPath), "Main" + ResFile.EXT_JVI),
                MaskType.DataMask, "Main", 9000, JVDisplayType.DefaultDisplay);
            var item = new JVObjectItem(new JVObjectItem(new JVObjectItem(mask, button), onPress), macro);
            _host.Window.Show();
            _host.Window.Controller.OnCommand(_host.Window.WorkspaceView, item, "Edit");
            var grid = _host.Window.Controls.Find(macro.Name, true).Single().Controls.OfType<MacroEditorGrid>().Single();
            Assert.Equal(button.Name + ": OnPress()", Host.Find<RichTextBox>(grid).Text);
            var view = (GridView)Host.Find<GridControl>(grid).MainView;
            view.FocusedRowHandle = 0;
            view.FocusedColumn = view.Columns["Command"];
            string shown = null;
            var testThread = System.Threading.Thread.CurrentThread;
            void OnDialog(Action<MacroCommandDialogBase> act)
            {
                EventHandler handler = null;
                handler = (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<MacroCommandDialogBase>().FirstOrDefault(d => d.Modal && !d.IsDisposed);
                    // the dialog's controls are edited once they have their windows (Mono resets a text set before), and on
                    // the dialog's own thread: Mono raises Idle in every thread's message loop (GuiThread runs one)
                    if (System.Threading.Thread.CurrentThread != testThread || dialog == null || !dialog.Visible || !dialog.Controls.Cast<Control>().All(c => c.IsHandleCreated))
                        return;
                    Application.Idle -= handler;
                    act(dialog);
                    Host.Find<Button>(dialog, b => b.Text == "&OK").PerformClick();
                };
                Application.Idle += handler;
            }
            OnDialog(d => { shown = d.GetType().Name; Host.Find<ComboBox>(d, c => c.Text.Contains("Hello, world")).Text = "Bye"; });
            Control display = Host.Find<DataGridView>(grid);
            void Press(string method) => typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(display, new object[] { new KeyEventArgs(Keys.Return) });
            Press("OnKeyDown");
            Assert.Equal("DlgCmdMessageBox", shown);

            // Return on the empty line opens the command picker; the command picked there goes through its dialog into the line
            view.FocusedRowHandle = 1;
            Press("OnKeyDown");
            Press("OnKeyUp");
            var picker = (PopupContainerEdit)view.ActiveEditor;
            Host.Find<CommandSelectorControl>(picker.Properties.PopupControl).ListBox.SelectedItem = "MessageBox";
            OnDialog(d => Host.Find<ComboBox>(d).Text = "Hi");
            picker.ClosePopup();
            view.CloseEditor();
            grid.SaveAll();
            Assert.Equal(new[] { "MessageBox(\"Bye\", \"Title\", \"OK\", \"None\")", "MessageBox(\"Hi\", \"\", \"OK\", \"None\")" }, macro.Code.Split('\n').Where(l => l != ""));
        }

        // The ISO macro editor lists the commands of the macro and adds one from the platform's command templates.
        [Fact]
        public void MacroEditorISO_AddsACommandFromThePlatformTemplate()
        {
            var macro = (MacroItem)MacroItem.CreateNewObject(Host.Pool(_host.Iso), false);
            macro.Code = "<Macro><Commands><Command id=\"160\" subid=\"1\"><Params><Param Name=\"Object\">5</Param><Param Name=\"Show\">0</Param></Params></Command></Commands></Macro>";
            using (var dlg = new DlgMacroEditorISO(macro))
            {
                dlg.Show();
                Assert.Equal("HideShowObject ChangeActiveMask", string.Join(" ", dlg.nodeComboBoxCommand.DropDownItems.Cast<object>()));
                Host.Find<Button>(dlg, b => b.Text == "Add").PerformClick();
                var tree = dlg.nodeComboBoxCommand.Parent;
                dlg.nodeComboBoxCommand.SetValue(tree.SelectedNode, "ChangeActiveMask");
                Host.Find<Button>(dlg, b => b.Text == "OK").PerformClick();
            }
            Assert.Equal("<Macro><Commands><Command id=\"160\" subid=\"1\"><Params><Param Name=\"Object\" Type=\"1\">5</Param><Param Name=\"Show\" Type=\"14\">0</Param></Params></Command>"
                + "<Command id=\"173\" subid=\"1\"><Params><Param Name=\"Mask\" Type=\"8\">0</Param></Params></Command></Commands></Macro>", macro.Code);
        }

        // The macro editor grid of an ISO macro keeps its command when an empty row before it is removed.
        [Fact]
        public void MacroEditorGridISO_RemovingEmptyRowsKeepsTheCommands()
        {
            var macro = (MacroItem)MacroItem.CreateNewObject(Host.Pool(_host.Iso), false);
            const string code = "<Macro><Commands><Command id=\"160\" subid=\"1\"><Params><Param Name=\"Object\">5</Param><Param Name=\"Show\">0</Param></Params></Command></Commands></Macro>";
            macro.Code = code;
            using (var form = new Form())
            {
                var grid = new MacroEditorGrid();
                form.Controls.Add(grid);
                form.Show();
                grid.Init(new WorkspaceHost.HostMacroEditorSink(_host.Iso.Guid), Guid.Empty, true);
                grid.SetMacroCode((int)macro.ObjectId, "", "");
                ((GridView)Host.Find<GridControl>(grid).MainView).FocusedRowHandle = 0;
                var menu = (ContextMenuStrip)typeof(MacroEditorGrid).GetField("contextMenuGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
                var clicked = typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (string command in new[] { "InsertRow", "RemoveEmptyRows" })
                    clicked.Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items.Cast<ToolStripItem>().Single(i => (string)i.Tag == command)) });
                grid.SaveAll();
            }
            Assert.Equal(code, macro.Code);
        }
    }
}
