using System.Collections.Generic;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Edits one conditional exit line, "ConditionalExitMacro(a op b)": the macro ends when the
    /// comparison holds. Numbers and variables are written bare, other text quoted; the compiler
    /// expects one space on each side of the operator.
    /// </summary>
    public class DlgConditionalExitMacro : MacroParameterDialogBase
    {
        private const string CompiledName = "ConditionalExitMacro";
        private static readonly string[] Operators = { "=", "!=", "<", ">", "<=", ">=" };
        private readonly ComboBox _operand1;
        private readonly ComboBox _operator;
        private readonly ComboBox _operand2;

        public DlgConditionalExitMacro(string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(ResMacros.CONDITIONALEXITCOMMAND, macroCommandLine, parameterAndLocalVariables)
        {
            _operand1 = AddParameter("Value:");
            _operator = AddKeyword("Condition:", Operators);
            _operand2 = AddParameter("Compared with:");

            // The parameter list is one comparison, not comma separated values.
            string condition = Parameters.Length > 0 ? Parameters[0] : string.Empty;
            int index = condition.IndexOfAny("=!<>".ToCharArray());
            if (index > 0)
            {
                int length = index + 1 < condition.Length && condition[index + 1] == '=' ? 2 : 1;
                SetParameterInComboBox(_operand1, condition.Substring(0, index).Trim(CharsToTrim));
                _operator.SelectedItem = condition.Substring(index, length);
                SetParameterInComboBox(_operand2, condition.Substring(index + length).Trim(CharsToTrim));
            }
        }

        protected override string BuildCommandLine()
        {
            return CompiledName + "(" + Operand(_operand1.Text) + " " + _operator.Text + " " + Operand(_operand2.Text) + ")";
        }

        private string Operand(string text)
        {
            text = text.Trim(CharsToTrim);
            double number;
            return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
                ? text
                : ParameterText(text);
        }
    }
}
