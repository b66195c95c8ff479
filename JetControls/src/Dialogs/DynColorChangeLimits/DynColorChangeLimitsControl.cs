/*
 * Edits a list of colour-change limits in a three-column tree view and turns them back into a
 * string. Each limit is a limit expression, a colour and an optional blink interval.
 * DynColorChangeLimitList parses and writes the "(limit;color;blink)" text,
 * DynColorChangeLimitsModel feeds that list to the tree, and ReturnValue reads the text back
 * through the model's ToString. Init must run before the control is used, because it stores the
 * project and mask that the selection dialogs need and wires the button and value-changed
 * handlers. The blink-interval handler clamps entries to 50–10000 and rounds them to multiples of
 * 10.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Color;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.DynColorChangeLimits
{
    /// <summary>
    /// One editable row. The tree's node controls bind to Limit, ColorVal and BlinkInterval by
    /// property name, so renaming these properties breaks the binding.
    /// </summary>
    public class DynColorChangeLimit
    {
        public string Limit { get; set; }
        [System.ComponentModel.TypeConverter(typeof(JetColorConverter))]
        public JetColor ColorVal { get; set; }
        public string BlinkInterval { get; set; }

        /// <summary>
        /// A new row has an empty limit, white and no blink interval. Because its Limit is empty,
        /// ToString leaves it out.
        /// </summary>
        public DynColorChangeLimit()
        {
            Limit = "";
            ColorVal = new JetColor(System.Drawing.Color.White);
            BlinkInterval = "";
        }
    }

    public class DynColorChangeLimitList : List<DynColorChangeLimit>
    {
        /// <summary>
        /// Example: "(A;c1;100)(B;c2)" split on ')' gives "(A;c1;100", "(B;c2" and "". Each piece
        /// is trimmed of parentheses and split on ';'. The trailing empty piece fails the two-field
        /// check and is dropped. limitsData must not be null, because Split is called on it
        /// directly.
        /// </summary>
        public static DynColorChangeLimitList Parse(string limitsData)
        {
            var limitList = new DynColorChangeLimitList();
            string[] tempSplitted = limitsData.Split(')');

            foreach (string pair in tempSplitted)
            {
                string itemString = pair.Trim('(', ')');
                string[] parameters = itemString.Split(';');

                // at minimum expression and color must be in the string to ba valid
                if (parameters.Length >= 2 && parameters[0] != string.Empty)
                {
                    limitList.Add(new DynColorChangeLimit
                    {
                        Limit = parameters[0],
                        ColorVal = new JetColor(JVConvert.toColor(parameters[1])),
                        BlinkInterval = parameters.Length > 2 ? parameters[2] : ""
                    });
                }
            }

            return limitList;
        }

        /// <summary>
        /// Writes each row as "(limit;htmlColor;blink)" with no separator between groups, which
        /// matches what Parse splits on. Rows with an empty Limit, such as padding rows, are
        /// skipped, so a list of only empty rows yields "".
        /// </summary>
        public override string ToString()
        {
            string value = "";

            foreach (DynColorChangeLimit limit in this)
            {
                if (limit.Limit == string.Empty) continue;

                value += $"({limit.Limit};" +
                         $"{limit.ColorVal.ToHtmlColorString()};" +
                         $"{limit.BlinkInterval})";
            }

            return value;
        }
    }

    public partial class DynColorChangeLimitsControl : UserControl
    {
        /// <summary>
        /// _project and _mask are read only by the limit-selection dialogs. _skipValueChanged stops
        /// the blink handler from re-entering when it assigns the editor's Value itself.
        /// </summary>
        private JVProjectItem _project;
        private JVFileItem _mask;
        bool _skipValueChanged = false;

        public DynColorChangeLimitsControl()
        {
            InitializeComponent();
        }

        public DynColorChangeLimitsControl(JVProjectItem project, JVFileItem mask, string currentValue)
        {
            InitializeComponent();
            Init(project, mask, currentValue);
        }

        /// <summary>
        /// Each call builds a fresh model from currentValue, and the model pads the rows to at
        /// least six.
        /// </summary>
        public void Init(JVProjectItem project, JVFileItem mask, string currentValue)
        {
            _project = project;
            _mask = mask;
            treeViewDynColorChange.Model = new DynColorChangeLimitsModel(currentValue, treeViewDynColorChange);
            nodeTextWithDottedButtonLimit.ButtonPressed += NodeTextWithDottedButtonLimit_ButtonPressed;
            nodeTextWithDottedButtonLimit.IsEditEnabledValueNeeded += nodeTextWithDottedButtonLimit_IsEditEnabledValueNeeded;
            nodeColorWithDottedButton.ButtonPressed += NodeColorWithDottedButtonButtonPressed;
            nodeNumericUpDownBlinkInterval.ValueChanged += NodeNumericUpDownBlinkInterval_ValueChanged;
        }
        
        /// <summary>
        /// Limit cells are editable on every node.
        /// </summary>
        private void nodeTextWithDottedButtonLimit_IsEditEnabledValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            e.Value = true;
        }

        public string ReturnValue => treeViewDynColorChange.Model.ToString();

        /// <summary>
        /// Reads the open editor's text while editing, and otherwise the value stored on the
        /// current node. Empty text clears the interval. If parsing fails, an error is shown and
        /// value stays 500; that value is in range and a multiple of 10, so the handler returns
        /// without writing anything.
        /// </summary>
        void NodeNumericUpDownBlinkInterval_ValueChanged(object sender, EventArgs e)
        {
            if (_skipValueChanged) return;

            string valueString;
            if (nodeNumericUpDownBlinkInterval.EditorNumericUpDown != null)
            {
                valueString = nodeNumericUpDownBlinkInterval.EditorNumericUpDown.Text;
            }
            else
            {
                valueString = nodeNumericUpDownBlinkInterval.GetValue(treeViewDynColorChange.CurrentNode).ToString();
            }

            if (valueString == string.Empty)
            {
                nodeNumericUpDownBlinkInterval.SetValue(treeViewDynColorChange.CurrentNode, "");
                return;
            }
            decimal value = 500;

            try
            {
                value = Convert.ToDecimal(valueString);
            }
            catch (Exception)
            {
                MessageBox.Show(this,
                    Properties.Resources.DynColorChangeLimitsControl_Cannot_parse,
                    Properties.Resources.DynColorChangeLimitsControl_Invalid_limit,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            // Out-of-range values are clamped and stored as invariant-culture text. For example,
            // 20 becomes "50" and 12000 becomes "10000".
            if (value < 50 || value > 10000)
            {
                MessageBox.Show(this,
                    Properties.Resources.DynColorChangeLimitsControl_Please_enter_a_value_between_50_and_10000,
                    Properties.Resources.DynColorChangeLimitsControl_Invalid_blink_interval,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                if (value < 50) value = 50;
                if (value > 10000) value = 10000;

                nodeNumericUpDownBlinkInterval.SetValue(treeViewDynColorChange.CurrentNode,
                    value.ToString(CultureInfo.InvariantCulture));
                return;
            }

            // Rounding uses Math.Round on a decimal, which rounds halves to even: 123 gives 12.3
            // and then 120, 125 gives 12.5 and then 120, and 135 gives 13.5 and then 140.
            if (value % 10 == 0) return;

            value = 10 * (int) Math.Round(value / 10);

            // While an editor is open, the rounded value goes into the editor control, and the
            // flag keeps that assignment from triggering this handler again.
            if (nodeNumericUpDownBlinkInterval.EditorNumericUpDown != null)
            {
                _skipValueChanged = true;
                nodeNumericUpDownBlinkInterval.EditorNumericUpDown.Value = value;
                _skipValueChanged = false;
                return;
            }

            nodeNumericUpDownBlinkInterval.SetValue(treeViewDynColorChange.CurrentNode,
                value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// NewValue starts as the old value, so cancelling either dialog or getting an empty result
        /// leaves the cell unchanged. STX JVER platforms pass the raw text to DlgSelectSTXVariable.
        /// Other platforms strip leading '@' before opening the variable dialog and put a single
        /// '@' in front of its result.
        /// </summary>
        private void NodeTextWithDottedButtonLimit_ButtonPressed(object sender, ButtonEventArgs e)
        {
            var oldValue = e.OldValue;
            string tempString = oldValue != null ? Convert.ToString(oldValue) : "";

            e.NewValue = e.OldValue;
            if (PlatformIdentification.IsSTXJVERPlatform(_project.Platform))
            {
                var dlg = new DlgSelectSTXVariable(_project,
                                                tempString,
                                                 66);

                if (dlg.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(dlg.ReturnValue))
                {
                    e.NewValue = dlg.ReturnValue;
                }
            }
            else
            {
                tempString = tempString.TrimStart('@');

                var dlg = new SelectDynVariableDialog(_project, _mask, tempString);

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(dlg.ReturnValue)) e.NewValue = @"@" + dlg.ReturnValue;
                }
            }
        }

        /// <summary>
        /// The dialog opens with the saved custom colours and the current colour. Custom colours
        /// are saved only on OK. NewValue changes only when the chosen colour's string differs from
        /// the old one. The casts to object compare references with null directly.
        /// </summary>
        private void NodeColorWithDottedButtonButtonPressed(object sender, ButtonEventArgs e)
        {
            ColorDialog dlg = new ColorDialog
            {
                AnyColor = true,
                CustomColors = UserCustomColors.LoadCustomColors()
            };

            var oldColor = e.OldValue as JetColor;
            if ((object)oldColor != null)
            {
                dlg.Color = oldColor.GetColor();
            }
            e.NewValue = e.OldValue;
            DialogResult result = dlg.ShowDialog(this);
            if (result != DialogResult.OK)
            {
                return;
            }

            UserCustomColors.SaveCustomColors(dlg.CustomColors);

            var newColor = new JetColor(dlg.Color);
            if ((object)oldColor != null && newColor.ToString() == oldColor.ToString())
            {
                return;
            }

            e.NewValue = newColor;
        }

        /// <summary>
        /// While an editable cell editor is open, returning false for Return stops it from being
        /// handled as a dialog key, so it is not processed by the parent form.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (treeViewDynColorChange.CurrentEditorOwner != null && keyData == Keys.Return && treeViewDynColorChange.CurrentEditorOwner.EditEnabled)
            {
                return false;
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
