using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Controls.Dialogs.ISOMacroEditor;
using Solnolia.Controls.Dialogs.MacroCmdDialogs;
using Solnolia.Controls.UserControls.MacroEditor;
using Solnolia.JetComponentFactory.Managed;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class MacroEditorTests : IMacroEditorSink
    {
        private readonly Host _host;
        public MacroEditorTests(Host host) { _host = host; }

        // L4: the host shows a macro in the editor grid; Return on a command line opens its command dialog,
        // whose OK writes the line back; a command picked on an empty line goes through its dialog into the line,
        // and the grid saves the macro.
        [Fact]
        public void MacroEditorGrid_EditsALineInItsCommandDialog()
        {
            var macro = (MacroItem)MacroItem.CreateNewObject(Host.Pool(_host.Stx), false);
            macro.Code = "\nMessageBox(\"Hello, world\", \"Title\", \"OK\", \"None\")\n\n";
            using (var form = new Form())
            {
                var grid = new MacroEditorGrid { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                form.Show();
                grid.Init(this, Guid.Empty, true);
                grid.SetMacroCode((int)macro.ObjectId, "", "");
                var view = (GridView)Host.Find<GridControl>(grid).MainView;
                view.FocusedRowHandle = 0;
                view.FocusedColumn = view.Columns["Command"];
                string shown = null;
                void OnDialog(Action<MacroCommandDialogBase> act)
                {
                    EventHandler handler = null;
                    handler = (s, e) =>
                    {
                        var dialog = Application.OpenForms.OfType<MacroCommandDialogBase>().FirstOrDefault(d => d.Modal && !d.IsDisposed);
                        // the dialog's controls are edited once they have their windows (Mono resets a text set before)
                        if (dialog == null || !dialog.Visible || !dialog.Controls.Cast<Control>().All(c => c.IsHandleCreated))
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
            }
            Assert.Equal(new[] { "MessageBox(\"Bye\", \"Title\", \"OK\", \"None\")", "MessageBox(\"Hi\", \"\", \"OK\", \"None\")" }, macro.Code.Split('\n').Where(l => l != ""));
        }

        // L4 (ISO): the ISO macro editor lists the commands of the macro and adds one from the platform's command templates.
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
                + "<Command id=\"173\" subid=\"1\"><Params><Param Name=\"Mask\" Type=\"1\">0</Param></Params></Command></Commands></Macro>", macro.Code);
        }

        string IMacroEditorSink.GetMacroList() => "";
        string IMacroEditorSink.BuildEditExternVarList(int nMacroObjectId, string sCurrentExternVars, string sMacroCode, string sLocalVars) => sCurrentExternVars;
        Guid IMacroEditorSink.GetProjectGuid() => _host.Stx.Guid;
        void IMacroEditorSink.SetParent(IntPtr parent) { }
        void IMacroEditorSink.AddNewMarco(string sNewName, int nNewObjectId) { }
        void IMacroEditorSink.ChangeModified(bool bModified) { }
        void IMacroEditorSink.ChangeCurrentMacro(int nMacroObjectId) { }
        void IMacroEditorSink.Reload() { }
        void IMacroEditorSink.SelectMacro() { }
        void IMacroEditorSink.ReplaceMacro() { }
    }
}
