using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Controls.Dialogs.MacroCmdDialogs;
using Solnolia.Controls.UserControls.DllFunctionCall;
using Xunit;

namespace JetControls.Tests
{
    public class MacroCommandDialogTests
    {
        private static string EditWithOk(Form dialog)
        {
            using (dialog)
            {
                dialog.Show();
                dialog.Controls.OfType<Button>().Single(button => button.Text == "&OK").PerformClick();
                return ((MacroCommandDialogBase)dialog).MacroCommandLine;
            }
        }

        // A command dialog opened on an existing line writes the line back from its fields.
        [Fact]
        public void ConditionalExitDialog_RewritesTheEditedLine()
        {
            var vars = new List<string> { "counter" };
            Assert.Equal("ConditionalExitMacro(counter >= 5)", EditWithOk(new DlgConditionalExitMacro("ConditionalExitMacro(counter >= 5)", vars)));
            // Text that is neither a number nor a variable is written as a quoted literal.
            Assert.Equal("ConditionalExitMacro(\"a,b\" != counter)", EditWithOk(new DlgConditionalExitMacro("ConditionalExitMacro(\"a,b\" != counter)", vars)));
            // A text that only begins a variable's name is kept as the text (it was lost).
            Assert.Equal("ConditionalExitMacro(\"count\" != counter)", EditWithOk(new DlgConditionalExitMacro("ConditionalExitMacro(\"count\" != counter)", vars)));
        }

        // A line still being typed, without its closing bracket, opens with its value (the dialog threw).
        [Fact]
        public void SetCommandDialog_OpensALineWithoutItsClosingBracket()
        {
            using (var dialog = new DlgSetCmdVariable("SetBrightness", null, "SetBrightness(\"5\"", new List<string>()))
            {
                dialog.Show();
                dialog.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick();
                Assert.Equal("SetBrightness(\"5\")", dialog.Result);
            }
        }

        // A comma inside a quoted text is no parameter separator, and the optional display
        // parameter is left out where there is none.
        [Fact]
        public void MessageBoxDialog_KeepsQuotedCommasAndOmitsTheEmptyDisplay()
        {
            string line = "MessageBox(\"Hello, world\", \"Title\", \"OK\", \"None\")";
            Assert.Equal(line, EditWithOk(new DlgCmdMessageBox(line, new List<string>(), null, string.Empty)));
        }

        // Up and Down move the selected parameter of a function call by one row; Up on the first row leaves it there.
        [Fact]
        public void ExecuteFunctionDialog_MovesTheSelectedParameter()
        {
            using (var dialog = new DlgCmdExecuteFunction())
            {
                dialog.Show();
                var grid = Host.Find<JVParamGrid>(dialog);
                grid.Rows.Add(2);
                DataGridViewRow first = grid.Rows[0];
                first.Selected = true;
                foreach (string text in new[] { "Up", "Down" })
                    dialog.Controls.OfType<Button>().Single(button => button.Text == text).PerformClick();
                Assert.Equal(2, grid.Rows.Count);
                Assert.Same(first, grid.Rows[1]);
            }
        }
    }
}
