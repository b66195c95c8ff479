using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs.ISOMacroEditor;
using Solnolia.JetComponentFactory.Managed;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class MacroEditorTests
    {
        private readonly Host _host;
        public MacroEditorTests(Host host) { _host = host; }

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
    }
}
