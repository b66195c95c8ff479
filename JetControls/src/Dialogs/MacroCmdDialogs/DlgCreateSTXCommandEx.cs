/*
 * Builds or edits one CallSTXFunctionEx macro line made of a function name and up to three
 * value/type pairs. On load, the type boxes are filled from the project platform's template, the
 * value boxes get the local variables, and the function box gets the function list. If
 * MacroCommandLine already holds a command, it is split on commas back into the controls. While
 * the user types, each value box guesses its type once, until the box is cleared. On OK, the name
 * and each pair are checked, numbers and typed strings are quoted in place, and GetCommand writes
 * the finished line back into MacroCommandLine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Solnolia.Common.DataTypes;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Properties;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    /// <summary>
    /// Modal editor for a single CallSTXFunctionEx line; the caller reads MacroCommandLine after
    /// the dialog closes with OK.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DlgCreateSTXCommandEx : StorableForm
    {
        /// <summary>
        /// Only its Platform is read, to find the template that supplies the parameter type names.
        /// </summary>
        readonly JVProjectItem _Project;
        /// <summary>
        /// Goes between the function name, each value and each type in the built command.
        /// </summary>
        private const string ParamSeparator = ", ";
        private const string JvsEndCommand = " )";
        private System.ComponentModel.IContainer components;
        private Label labelFunctionName;
        private ComboBox comboBoxFunctionName;
        private ComboBox comboBoxParam1;
        private Label labelParam1;
        private ComboBox comboBoxParamType1;
        private ComboBox comboBoxParamType2;
        private Label labelParam2;
        private ComboBox comboBoxParam2;
        private ComboBox comboBoxParamType3;
        private Label label2;
        private ComboBox comboBoxParam3;
        private Button buttonOk;
        private Button buttonCancel;
        private Label labelDescription;


        /// <summary>
        /// Names offered in the function box, which is sorted, so they appear alphabetically
        /// whatever the list order.
        /// </summary>
        public List<string> FunctionList { get; set; }

        /// <summary>
        /// Offered in every value box and accepted as a value of any type during validation; it is
        /// enumerated on load, so null there stops the loading in the caught try block.
        /// </summary>
        public List<string> LocalVariables { get; set; }

        /// <summary>
        /// Holds the line to parse when the dialog loads, and is replaced by the GetCommand result
        /// only when OK passes validation.
        /// </summary>
        public string MacroCommandLine { get; set; }

        /// <summary>
        /// Type names split from the template attribute; each type box is bound to its own array
        /// copy of this list.
        /// </summary>
        readonly List<string> _listTypes = new List<string>();

        /// <summary>
        /// True while the first value box may still guess its type from its text; set false once a
        /// type is guessed or loaded, and back to true when the box is emptied.
        /// </summary>
        bool _combo1TypeNeedsAutoSet = true;

        bool _combo2TypeNeedsAutoSet = true;

        bool _combo3TypeNeedsAutoSet = true;

        /// <summary>
        /// Starts as "Integer" and becomes the first template type containing "int"; it is used
        /// only in the SenderID error text.
        /// </summary>
        protected string _IntegerTypeName = "Integer";

        /// <summary>
        /// Only stores the inputs and builds the controls; the lists are read into the controls
        /// later, in OnLoad.
        /// </summary>
        public DlgCreateSTXCommandEx(string sCommandLine, List<string> listLocalVariables, List<string> listFunctions, JVProjectItem project)
        {
            MacroCommandLine = sCommandLine;
            LocalVariables = listLocalVariables;
            FunctionList = listFunctions;
            _Project = project;
            InitializeComponent();
        }

        /// <summary>
        /// Get CallSTXFunctionEx Command  f(x), f = FunctionName, x = Parameter
        /// </summary>
        private string GetCommand()
        {
            //CallSTXFunctionEx ( FunctionName, param1, type1, param2, type2, param3, type3 )
            StringBuilder sb = new StringBuilder(50);
            // A value whose text is empty is left out with its type, so if value 1 is blank and
            // value 2 is "5" of Integer, the result ends in "( Foo, 5, Integer )".
            sb.Append(ResMacros.CALLSTXFUNCTIONEX + " ( ");
            // Strips spaces and any parentheses the user typed, so " Foo() " becomes "Foo".
            string sFunction = comboBoxFunctionName.Text.Trim().Trim('(', ')').Trim();
            sb.Append(sFunction);

            if (comboBoxParam1.Text.Length > 0)
            {
                sb.Append(ParamSeparator);
                sb.Append(comboBoxParam1.Text);
                sb.Append(ParamSeparator);
                sb.Append(comboBoxParamType1.Text);
            }
            if (comboBoxParam2.Text.Length > 0)
            {
                sb.Append(ParamSeparator);
                sb.Append(comboBoxParam2.Text);
                sb.Append(ParamSeparator);
                sb.Append(comboBoxParamType2.Text);
            }
            if (comboBoxParam3.Text.Length > 0)
            {
                sb.Append(ParamSeparator);
                sb.Append(comboBoxParam3.Text);
                sb.Append(ParamSeparator);
                sb.Append(comboBoxParamType3.Text);
            }
            sb.Append(JvsEndCommand);
            return sb.ToString();
        }

        /// <summary>
        /// Errors while filling the controls are only traced, so the dialog still opens with
        /// whatever was filled before the error.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Text = ResMacros.CALLSTXFUNCTIONEX;
            try
            {
                this.ReadJVSParameter();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Reads the comma-separated GenericParamTypeNames attribute from the CallSTXFunctionEx
        /// Parameters node of the platform template. If there is no template or no attribute, the
        /// list stays empty and _IntegerTypeName keeps its value.
        /// </summary>
        private void InitTypeDropLists()
        {
            _listTypes.Clear();
            var platformTemplate = JVPlatformMgr.GetPlatformTemplate(_Project.Platform);
            if (platformTemplate == null)
                return;
            string xPathTypes = string.Format("descendant::{0}/{1}[@{2}='{3}']/{4}",
                                              ResXML.COMMANDS,
                                              ResXML.COMMAND,
                                              ResXML.NAME,
                                              ResMacros.CALLSTXFUNCTIONEX,
                                              ResXML.PARAMETERS);
            string sGenericParams;
            if (!platformTemplate.GetAttribute(xPathTypes, ResXML.GENERICPARAMTYPENAMES, out sGenericParams))
                return;
            _IntegerTypeName = "";
            // Pieces are not trimmed, so "Integer, Double" yields "Integer" and " Double" with a
            // leading space.
            string[] sTypes = sGenericParams.Split(',');
            foreach (string sType in sTypes)
            {
                // Matching is case-insensitive and only the first hit counts, so "Integer,UInt"
                // sets "Integer".
                if (sType.IndexOf("int", System.StringComparison.OrdinalIgnoreCase) > -1 && _IntegerTypeName == "")
                {
                    _IntegerTypeName = sType;
                }
                _listTypes.Add(sType);
            }
        }

        private void ReadJVSParameter()
        {
            //CallSTXFunctionEx (BCG_String, "TestString", 1)
            //CallSTXFunctionEx (BCG_String, "TestString")
            // Must run before the type boxes are bound, because their DataSource is a copy of this
            // list.
            InitTypeDropLists();

            try
            {
            foreach (var variable in LocalVariables)
            {
                comboBoxParam1.Items.Add(variable);
                comboBoxParam2.Items.Add(variable);
                comboBoxParam3.Items.Add(variable);
            }

            comboBoxParamType1.DropDownStyle = ComboBoxStyle.DropDownList;
                // Binding replaces the three designer items and selects the first entry, so the
                // index is reset to -1 to leave the type blank.
                comboBoxParamType1.DataSource = _listTypes.ToArray();
            comboBoxParamType1.SelectedIndex = -1;

            comboBoxParamType2.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBoxParamType2.DataSource = _listTypes.ToArray();
            comboBoxParamType2.SelectedIndex = -1;

            comboBoxParamType3.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBoxParamType3.DataSource = _listTypes.ToArray();
            comboBoxParamType3.SelectedIndex = -1;

            foreach (var funcName in FunctionList)
            {
                comboBoxFunctionName.Items.Add(funcName);
            }

            // A new command starts with SenderID as value 1 and the first template type, while the
            // other two types stay blank.
            if (string.IsNullOrEmpty(this.MacroCommandLine))
            {
                if (comboBoxParam1.Text.Trim().Length < 1)
            {
                    comboBoxParam1.Text = Resources.SenderID;
                    comboBoxParamType1.SelectedIndex = 0;
                }

                comboBoxParamType2.SelectedIndex = -1;
                comboBoxParamType3.SelectedIndex = -1;

                return;
            }

            // For a line ending in "( Foo, "abc", String )" the pieces are "... ( Foo", " "abc""
            // and " String )"; piece 0 gives "Foo" once the command name and parentheses are
            // removed.
            string[] sTemp = this.MacroCommandLine.Split(',');

            if (sTemp.Length >= 1)
            {
                    sTemp[0] = sTemp[0].Replace(ResMacros.CALLSTXFUNCTIONEX, string.Empty);
                    sTemp[0] = sTemp[0].Replace('(', ' ');
                    sTemp[0] = sTemp[0].Replace(')', ' ');
                    comboBoxFunctionName.Text = sTemp[0].Trim();
            }

            for (int i = 1; i < sTemp.Length; i++)
            {
                // A final value with no type piece after it is skipped.
                if (sTemp.Length <= i + 1)
                        continue;

                    // Quotes are replaced by spaces and trimmed, so the box shows abc rather than
                    // "abc".
                    string sParam = sTemp[i].Replace('"', ' ').Trim();
                i++;    // Param 1 Type
                        // Next string the type
                    if (i == sTemp.Length - 1)
                {
                        sTemp[i] = sTemp[i].Replace(')', ' ');
                }

                    string sParamType = sTemp[i].Trim();

                    // The comment example passes SenderID with type 1; that pair is shown with the
                    // type "Integer".
                    if (sParam == "SenderID" && sParamType == "1")
                    {
                        sParamType = "Integer";
                    }

                // After the increment, i is 2, 4 or 6 for the first, second and third pair.
                switch (i)
                {
                    case 2:
                            // Setting the text raises TextChanged while the flag is still true, so
                            // a type is guessed first and then overwritten by the loaded one.
                            // Clearing the flag afterwards keeps later edits from changing it.
                            comboBoxParam1.Text = sParam;
                            // A type name missing from the bound list gives IndexOf -1, which
                            // leaves the type blank.
                            comboBoxParamType1.SelectedIndex = comboBoxParamType1.Items.IndexOf(sParamType);
                            _combo1TypeNeedsAutoSet = false;
                        break;
                    case 4:
                            comboBoxParam2.Text = sParam;
                            comboBoxParamType2.SelectedIndex = comboBoxParamType2.Items.IndexOf(sParamType);
                            _combo2TypeNeedsAutoSet = false;
                        break;
                    case 6:
                            comboBoxParam3.Text = sParam;
                            comboBoxParamType3.SelectedIndex = comboBoxParamType3.Items.IndexOf(sParamType);
                            _combo3TypeNeedsAutoSet = false;
                        break;
                    default:
                            MessageBox.Show(Resources.DlgCreateSTXCommandEx_ReadJVSParameter_At_the_moment_only_three_parameters_are_possible, Resources.MessageBox_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                }

                    if (i > 5)
                    {
                        // Break at 5 because its impossible to get correctly more than 3 parameters because 
                        // the screen changes the parameter text when giving focus
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// The OK button has DialogResult.OK, which would close the form; each failure sets None so
        /// the dialog stays open.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(comboBoxFunctionName.Text))
                {
                    comboBoxFunctionName.Text = comboBoxFunctionName.Text.Trim();
                }

                if (string.IsNullOrEmpty(comboBoxFunctionName.Text))
                {
                    throw new WarningException(@"Empty function name.");
                }
                // The pattern is not anchored, so any name holding at least one letter, digit or
                // underscore passes; "Foo-1" is accepted.
                if (!Regex.IsMatch(comboBoxFunctionName.Text.Trim(), @"\w+"))
                {
                    throw new WarningException(@"Syntax error in function name." + System.Environment.NewLine + @"	Possible Characters: [a-zA-Z_0-9]");
                }

                // The && stops at the first pair that fails, so later pairs are neither checked
                // nor quoted on that click.
                if (ValidateComboParams(comboBoxParam1, comboBoxParamType1, 1, LocalVariables)
                    && ValidateComboParams(comboBoxParam2, comboBoxParamType2, 2, LocalVariables)
                    && ValidateComboParams(comboBoxParam3, comboBoxParamType3, 3, LocalVariables))
                {
                    this.DialogResult = DialogResult.OK;
                    // Runs after validation because validation rewrites the value texts, adding
                    // quotes, before they are joined.
                    MacroCommandLine = GetCommand();
                }
                else
                {
                    this.DialogResult = DialogResult.None;
                }
            }
            catch (WarningException wEx)
            {
                MessageBox.Show(wEx.Message, Resources.MessageBox_Warning, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.DialogResult = DialogResult.None;
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
            }
        }

        /// <summary>
        /// Checks one value/type pair and may rewrite the value text in place. The type is chosen
        /// by position, not name: index 0 must parse as a long, 1 as an invariant-culture double, 2
        /// takes any text, and -1 means no type. On a rule failure it shows a message, strips
        /// quotes, clears the type and returns false.
        /// </summary>
        protected bool ValidateComboParams(ComboBox comboParam, ComboBox comboType, int nNo, List<string> varList)
        {
            try
            {
                // A type with no value is an error. A value with no type reaches case -1 and is
                // accepted, and GetCommand then writes it with an empty type.
                if (string.IsNullOrEmpty(comboParam.Text) && comboType.SelectedIndex >= 0)
                {
                    throw new WarningException(@"Error in Parameter " + nNo.ToString(CultureInfo.InvariantCulture) + ":" + System.Environment.NewLine +
                        @"Valid Syntax:" + System.Environment.NewLine +
                        @"	1. A numeric ObjectID " + System.Environment.NewLine +
                        @"	2. Local Variable name" + System.Environment.NewLine +
                        @"	3. A variable name");
                }

                comboParam.Text = comboParam.Text.Trim();
                comboType.Text = comboType.Text.Trim();

                if (LocalVariables.Contains(comboType.Text))
                {
                    return true;
                }

                // Check Param
                bool Ok = false;

                switch (comboType.SelectedIndex)
                {
                    case 0:
                        long lTestLong;
                        if (long.TryParse(comboParam.Text, out lTestLong))
                        {
                            // A valid integer is wrapped in quotes, so 42 becomes "42" in the
                            // command.
                            comboParam.Text = comboParam.Text.Replace(",", ".");
                            comboParam.Text = "\"" + comboParam.Text + "\"";
                            Ok = true;
                        }
                        break;
                    case 1:

                        double dTestDouble;
                        var sDouble = comboParam.Text;
                        // A decimal comma is turned into a point before parsing, so "2,5" is
                        // stored as "\"2.5\"". Parsing then uses the invariant culture.
                        sDouble = sDouble.Replace(",", ".");
                        if (double.TryParse(sDouble, NumberStyles.Number, CultureInfo.InvariantCulture, out dTestDouble))
                        {
                            sDouble = sDouble.Replace(",", ".");
                            comboParam.Text = "\"" + sDouble + "\"";
                            Ok = true;
                        }
                        break;
                    case 2:
                        // Every string
                        Ok = true;
                        // A value chosen from the list, which holds local variables, stays bare.
                        // Typed text is quoted with commas turned into points, so a,b becomes
                        // "a.b".
                        if (comboParam.SelectedIndex == -1)
                        {
                            comboParam.Text = comboParam.Text.Replace(",", ".");
                            comboParam.Text = "\"" + comboParam.Text + "\"";
                        }
                        break;
                    case -1:
                        // Empty
                        return true;
                    default:
                        return false;
                }

                // A value that failed its type check is still accepted if it equals a local
                // variable name or SenderID. SenderID is allowed only with the type at index 0.
                if (!Ok)
                {
                    foreach (var localVariable in varList)
                    {
                        if (comboParam.Text.Equals(localVariable))
                        {
                            Ok = true;
                        }
                    }

                    if (!Ok)
                    {
                        Ok = comboParam.Text.Equals(ResXML.SENDERID);

                        if (Ok && comboType.SelectedIndex != 0)
                        {
                            throw new WarningException(@"Error in Parameter " + nNo + ":" + System.Environment.NewLine + @"variable SenderID should be Type '" + _IntegerTypeName + "'");
                        }
                    }
                    if (!Ok)
                    {
                        Ok = comboParam.Text.Equals(ResXML.SENDERID);

                        if (Ok && comboType.SelectedIndex != 0)
                        {
                            throw new WarningException(@"Error in Parameter " + nNo + ":" + Environment.NewLine + @"variable SenderID should be Type '" + _IntegerTypeName + "'");
                        }
                    }

                    if (!Ok)
                    {
                        throw new WarningException(@"Error in Parameter " + nNo + ":" + Environment.NewLine +
                         @"Valid Syntax:" + Environment.NewLine +
                         @"	1. The SenderID " + Environment.NewLine +
                         @"	2. A local Variable name" + Environment.NewLine +
                         @"	3. A valid param that's a " + comboType.Text);
                    }
                }
            }
            catch (WarningException wEx)
            {
                comboParam.Text = comboParam.Text.Trim('"');
                comboType.SelectedIndex = -1;
                MessageBox.Show(wEx.Message, Resources.MessageBox_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            catch (Exception exception)
            {
                // Any other error is traced, and the pair is cleared completely rather than kept.
                Trace.WriteLine(exception);
                comboParam.Text = string.Empty;
                comboType.SelectedIndex = -1;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the trimmed value with each item of the box, ignoring case and surrounding
        /// spaces.
        /// </summary>
        protected static bool IsLocalVar(ComboBox comboBox, string sValue)
        {
            sValue = sValue.Trim();
            foreach (string sVariable in comboBox.Items)
            {
                if (sValue.Equals(sVariable.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each value box passes its own flag by ref, so a guess in one box never touches the
        /// others.
        /// </summary>
        private void comboBoxParam1_TextChanged(object sender, EventArgs e)
        {
            SetComboType(comboBoxParamType1, comboBoxParam1.Text, ref _combo1TypeNeedsAutoSet);
        }

        private void comboBoxParam2_TextChanged(object sender, EventArgs e)
        {
            SetComboType(comboBoxParamType2, comboBoxParam2.Text, ref _combo2TypeNeedsAutoSet);
        }

        private void comboBoxParam3_TextChanged(object sender, EventArgs e)
        {
            SetComboType(comboBoxParamType3, comboBoxParam3.Text, ref _combo3TypeNeedsAutoSet);
        }

        /// <summary>
        /// Emptying the box clears the type and allows the next text to be guessed again. The first
        /// non-empty text picks index 0 for SenderID, 1 if it parses as a current-culture double, 0
        /// if it parses as a long, and otherwise 2. Since "5" also parses as a double, it gets
        /// index 1.
        /// </summary>
        private static void SetComboType(ComboBox comboType, string sValue, ref bool bNeedsAutoSet)
        {
            if (sValue == string.Empty)
            {
                bNeedsAutoSet = true;
                comboType.SelectedIndex = -1;
                return;
            }
            if (bNeedsAutoSet)
            {
                if (sValue == "SenderID")
                {
                    comboType.SelectedIndex = 0;
                }
                else
                {
                    double testDObj;
                    if (double.TryParse(sValue, out testDObj))
                    {
                        comboType.SelectedIndex = 1;
                    }
                    else
                    {
                        long testLObj;
                        if (long.TryParse(sValue, out testLObj))
                        {
                            comboType.SelectedIndex = 0;
                        }
                        else
                        {
                            comboType.SelectedIndex = 2;
                        }
                    }
                }
                // After one guess, later typing keeps whatever type is shown until the box is
                // emptied.
                bNeedsAutoSet = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the three type boxes start with fixed items that OnLoad replaces by
        /// binding. OK and Cancel are the Enter and Esc buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFunctionName = new System.Windows.Forms.Label();
            this.comboBoxFunctionName = new System.Windows.Forms.ComboBox();
            this.comboBoxParam1 = new System.Windows.Forms.ComboBox();
            this.labelParam1 = new System.Windows.Forms.Label();
            this.comboBoxParamType1 = new System.Windows.Forms.ComboBox();
            this.comboBoxParamType2 = new System.Windows.Forms.ComboBox();
            this.labelParam2 = new System.Windows.Forms.Label();
            this.comboBoxParam2 = new System.Windows.Forms.ComboBox();
            this.comboBoxParamType3 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxParam3 = new System.Windows.Forms.ComboBox();
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelFunctionName
            // 
            this.labelFunctionName.AutoSize = true;
            this.labelFunctionName.Location = new System.Drawing.Point(12, 21);
            this.labelFunctionName.Name = "labelFunctionName";
            this.labelFunctionName.Size = new System.Drawing.Size(82, 13);
            this.labelFunctionName.TabIndex = 3;
            this.labelFunctionName.Text = "&Function Name:";
            // 
            // comboBoxFunctionName
            // 
            this.comboBoxFunctionName.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.comboBoxFunctionName.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxFunctionName.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxFunctionName.FormattingEnabled = true;
            this.comboBoxFunctionName.Location = new System.Drawing.Point(100, 18);
            this.comboBoxFunctionName.Name = "comboBoxFunctionName";
            this.comboBoxFunctionName.Size = new System.Drawing.Size(251, 21);
            this.comboBoxFunctionName.Sorted = true;
            this.comboBoxFunctionName.TabIndex = 4;
            // 
            // comboBoxParam1
            // 
            this.comboBoxParam1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.comboBoxParam1.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxParam1.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxParam1.FormattingEnabled = true;
            this.comboBoxParam1.Location = new System.Drawing.Point(85, 58);
            this.comboBoxParam1.Name = "comboBoxParam1";
            this.comboBoxParam1.Size = new System.Drawing.Size(195, 21);
            this.comboBoxParam1.TabIndex = 8;
            this.comboBoxParam1.TextChanged += new System.EventHandler(this.comboBoxParam1_TextChanged);
            // 
            // labelParam1
            // 
            this.labelParam1.AutoSize = true;
            this.labelParam1.Location = new System.Drawing.Point(12, 61);
            this.labelParam1.Name = "labelParam1";
            this.labelParam1.Size = new System.Drawing.Size(67, 13);
            this.labelParam1.TabIndex = 9;
            this.labelParam1.Text = "Parameter 1:";
            // 
            // comboBoxParamType1
            // 
            this.comboBoxParamType1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.comboBoxParamType1.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxParamType1.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxParamType1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxParamType1.FormattingEnabled = true;
            this.comboBoxParamType1.Items.AddRange(new object[] {
            "Integer",
            "Double",
            "String"});
            this.comboBoxParamType1.Location = new System.Drawing.Point(277, 58);
            this.comboBoxParamType1.Name = "comboBoxParamType1";
            this.comboBoxParamType1.Size = new System.Drawing.Size(74, 21);
            this.comboBoxParamType1.TabIndex = 10;
            // 
            // comboBoxParamType2
            // 
            this.comboBoxParamType2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.comboBoxParamType2.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxParamType2.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxParamType2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxParamType2.FormattingEnabled = true;
            this.comboBoxParamType2.Items.AddRange(new object[] {
            "Integer",
            "Double",
            "String"});
            this.comboBoxParamType2.Location = new System.Drawing.Point(277, 80);
            this.comboBoxParamType2.Name = "comboBoxParamType2";
            this.comboBoxParamType2.Size = new System.Drawing.Size(74, 21);
            this.comboBoxParamType2.TabIndex = 13;
            // 
            // labelParam2
            // 
            this.labelParam2.AutoSize = true;
            this.labelParam2.Location = new System.Drawing.Point(12, 83);
            this.labelParam2.Name = "labelParam2";
            this.labelParam2.Size = new System.Drawing.Size(67, 13);
            this.labelParam2.TabIndex = 12;
            this.labelParam2.Text = "Parameter 2:";
            // 
            // comboBoxParam2
            // 
            this.comboBoxParam2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.comboBoxParam2.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxParam2.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxParam2.FormattingEnabled = true;
            this.comboBoxParam2.Location = new System.Drawing.Point(85, 80);
            this.comboBoxParam2.Name = "comboBoxParam2";
            this.comboBoxParam2.Size = new System.Drawing.Size(195, 21);
            this.comboBoxParam2.TabIndex = 11;
            this.comboBoxParam2.TextChanged += new System.EventHandler(this.comboBoxParam2_TextChanged);
            // 
            // comboBoxParamType3
            // 
            this.comboBoxParamType3.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.comboBoxParamType3.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxParamType3.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxParamType3.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxParamType3.FormattingEnabled = true;
            this.comboBoxParamType3.Items.AddRange(new object[] {
            "Integer",
            "Double",
            "String"});
            this.comboBoxParamType3.Location = new System.Drawing.Point(277, 103);
            this.comboBoxParamType3.Name = "comboBoxParamType3";
            this.comboBoxParamType3.Size = new System.Drawing.Size(74, 21);
            this.comboBoxParamType3.TabIndex = 16;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Parameter 3:";
            // 
            // comboBoxParam3
            // 
            this.comboBoxParam3.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right);
            this.comboBoxParam3.AutoCompleteMode = AutoCompleteMode.Append;
            this.comboBoxParam3.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxParam3.FormattingEnabled = true;
            this.comboBoxParam3.Location = new System.Drawing.Point(85, 103);
            this.comboBoxParam3.Name = "comboBoxParam3";
            this.comboBoxParam3.Size = new System.Drawing.Size(195, 21);
            this.comboBoxParam3.TabIndex = 14;
            this.comboBoxParam3.TextChanged += new System.EventHandler(this.comboBoxParam3_TextChanged);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(195, 142);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 17;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(276, 142);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 22);
            this.buttonCancel.TabIndex = 18;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelDescription
            // 
            this.labelDescription.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription.Location = new System.Drawing.Point(19, 21);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(249, 19);
            this.labelDescription.TabIndex = 1;
            // 
            // DlgCreateSTXCommandEx
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(367, 176);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.comboBoxParamType3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxParam3);
            this.Controls.Add(this.comboBoxParamType2);
            this.Controls.Add(this.labelParam2);
            this.Controls.Add(this.comboBoxParam2);
            this.Controls.Add(this.comboBoxParamType1);
            this.Controls.Add(this.labelParam1);
            this.Controls.Add(this.comboBoxParam1);
            this.Controls.Add(this.labelFunctionName);
            this.Controls.Add(this.comboBoxFunctionName);
            this.Controls.Add(this.labelDescription);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCreateSTXCommandEx";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "CallSTXFunctionEx";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
