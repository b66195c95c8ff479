using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Base of the macro command dialogs whose parameters form a plain list: one labelled row per
    /// parameter, filled from the given command line in order and written back in the same order
    /// as Command(p1, p2, ...). A parameter or local variable is written bare, any other text is
    /// quoted, as AddParamToMacroLine does.
    /// </summary>
    public class MacroParameterDialogBase : MacroCommandDialogBase
    {
        private const int RowHeight = 28;
        private readonly List<Func<string>> _writers = new List<Func<string>>();
        private readonly Button _buttonOK = new Button { Text = "&OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
        private readonly Button _buttonCancel = new Button { Text = "&Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

        protected MacroParameterDialogBase(string commandName, string macroCommandLine, List<string> parameterAndLocalVariables)
            : base(macroCommandLine ?? string.Empty, parameterAndLocalVariables ?? new List<string>())
        {
            CommandName = commandName;
            Parameters = SplitParameters(MacroCommandLine);
            Text = commandName;
            Controls.Add(_buttonOK);
            Controls.Add(_buttonCancel);
            AcceptButton = _buttonOK;
            CancelButton = _buttonCancel;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _buttonOK.Click += (s, e) => MacroCommandLine = BuildCommandLine();
        }

        protected string CommandName { get; private set; }

        /// <summary>
        /// The parameters of the given command line, without surrounding spaces and quotes.
        /// </summary>
        protected string[] Parameters { get; private set; }

        /// <summary>
        /// The parameter at the row's position, or an empty string.
        /// </summary>
        protected string ParameterAt(int index)
        {
            return index < Parameters.Length ? Parameters[index] : string.Empty;
        }

        /// <summary>
        /// An editable row offering the given values and the parameter and local variables.
        /// </summary>
        protected ComboBox AddParameter(string label, IEnumerable<string> choices = null)
        {
            var comboBox = CreateComboBox(ComboBoxStyle.DropDown);
            if (choices != null)
            {
                comboBox.Items.AddRange(choices.Cast<object>().ToArray());
            }
            comboBox.Items.AddRange(ParameterAndLocalVariables.Cast<object>().ToArray());
            string current = ParameterAt(_writers.Count);
            if (current.Length > 0)
            {
                SetParameterInComboBox(comboBox, current);
            }
            else if (choices != null && comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }
            AddRow(label, comboBox, () => ParameterText(comboBox.Text.Trim(CharsToTrim)));
            return comboBox;
        }

        /// <summary>
        /// A row of fixed words that the command expects unquoted.
        /// </summary>
        protected ComboBox AddKeyword(string label, IEnumerable<string> keywords)
        {
            var comboBox = CreateComboBox(ComboBoxStyle.DropDownList);
            comboBox.Items.AddRange(keywords.Cast<object>().ToArray());
            int index = comboBox.FindStringExact(ParameterAt(_writers.Count));
            comboBox.SelectedIndex = index >= 0 ? index : 0;
            AddRow(label, comboBox, () => comboBox.Text);
            return comboBox;
        }

        /// <summary>
        /// A flag written as true or false.
        /// </summary>
        protected CheckBox AddFlag(string label)
        {
            var checkBox = new CheckBox { Text = label, AutoSize = true };
            bool value;
            checkBox.Checked = bool.TryParse(ParameterAt(_writers.Count), out value) ? value : ParameterAt(_writers.Count) == "1";
            AddRow(string.Empty, checkBox, () => checkBox.Checked ? "true" : "false");
            return checkBox;
        }

        /// <summary>
        /// The optional display parameter of multi-display platforms; it is left out when empty,
        /// so it must be the last row.
        /// </summary>
        protected ComboBox AddDisplayParameter(JVProjectItem project, string eventParameterOrExternVariables)
        {
            var comboBox = CreateComboBox(ComboBoxStyle.DropDownList);
            DisplayComboboxHelper.Load(comboBox, ParameterAt(_writers.Count), eventParameterOrExternVariables, project);
            AddRow("Display:", comboBox, () => DisplayComboboxHelper.Save(comboBox, project));
            return comboBox;
        }

        /// <summary>
        /// The text of one parameter as AddParamToMacroLine writes it.
        /// </summary>
        protected string ParameterText(string param)
        {
            return ParameterAndLocalVariables.Contains(param) ? param : "\"" + param + "\"";
        }

        protected virtual string BuildCommandLine()
        {
            var parts = _writers.Select(writer => writer()).ToList();
            // Trailing optional parameters that are empty are left out.
            while (parts.Count > 0 && string.IsNullOrEmpty(parts[parts.Count - 1]))
            {
                parts.RemoveAt(parts.Count - 1);
            }
            return CommandName + "(" + string.Join(", ", parts) + ")";
        }

        protected override void OnLoad(EventArgs e)
        {
            int top = 12 + _writers.Count * RowHeight;
            ClientSize = new Size(354, top + 40);
            _buttonOK.Location = new Point(186, top + 6);
            _buttonCancel.Location = new Point(267, top + 6);
            base.OnLoad(e);
        }

        private ComboBox CreateComboBox(ComboBoxStyle style)
        {
            return new ComboBox { DropDownStyle = style, Width = 200 };
        }

        /// <summary>
        /// Places a control of its own in the next row; the writer gives its parameter text.
        /// </summary>
        protected void AddRow(string label, Control control, Func<string> writer)
        {
            int top = 12 + _writers.Count * RowHeight;
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            control.Location = new Point(142, top);
            Controls.Add(control);
            _writers.Add(writer);
        }

        /// <summary>
        /// Splits the text between the first '(' and the last ')' at commas outside quotes.
        /// </summary>
        internal static string[] SplitParameters(string commandLine)
        {
            int open = commandLine.IndexOf('(');
            int close = commandLine.LastIndexOf(')');
            if (open < 0 || close <= open)
            {
                return new string[0];
            }
            string text = commandLine.Substring(open + 1, close - open - 1);
            var parts = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                if (c == ',' && !quoted)
                {
                    parts.Add(current.ToString().Trim(CharsToTrim));
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            if (parts.Count > 0 || current.ToString().Trim().Length > 0)
            {
                parts.Add(current.ToString().Trim(CharsToTrim));
            }
            return parts.ToArray();
        }
    }
}
