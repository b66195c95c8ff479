using System;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;

namespace Solnolia.Controls.UserControls.MacroEditor
{
    /// <summary>
    /// Popup editor of a macro's local variables: one name per line; the value going in and out
    /// is the comma separated list the macro editor keeps.
    /// </summary>
    public class EditLocalVarListControl : UserControl
    {
        private readonly TextBox _textBoxVariables;

        public EditLocalVarListControl()
        {
            _textBoxVariables = new TextBox
            {
                Multiline = true,
                AcceptsReturn = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                Name = "_textBoxVariables"
            };
            Controls.Add(_textBoxVariables);
        }

        public void InitDataSource(string localVariables)
        {
            _textBoxVariables.Lines = JVConvert.FromStringToList(localVariables).ToArray();
        }

        public string GetVariables()
        {
            return JVConvert.toString(JVConvert.FromStringToList(string.Join(",", _textBoxVariables.Lines)));
        }
    }
}
