/*
 * The dialog edits a one-argument macro command of the form Command(arg). The argument comes from
 * one of three sources: a project variable picked through a browser, a local variable from the
 * supplied list, or a fixed value. The constructor parses an existing command line to preselect
 * the source and fill the matching control. Three check boxes act as radio buttons and keep
 * m_Source current, and the OK handler assembles the new line from m_Source into m_ReturnValue.
 * Callers read Result after ShowDialog returns; it stays empty if the dialog is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    public class DlgSetCmdVariable : StorableForm
    {
        protected enum ValueSource { Variable, LocalVariable, FixedValue}
        /// <summary>
        /// The default makes an empty or unparsable command line behave as an empty fixed value, so
        /// OK on "SetVar" with no changes yields SetVar("").
        /// </summary>
        protected ValueSource m_Source = DlgSetCmdVariable.ValueSource.FixedValue;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxSource;
        private System.Windows.Forms.TextBox tbVariable;
        private System.Windows.Forms.Button btnClearVariable;
        private System.Windows.Forms.Button btnBrowseVariable;
        private System.Windows.Forms.TextBox textBoxFixedVal;
        private System.Windows.Forms.CheckBox checkBoxVariable;
        private System.Windows.Forms.CheckBox checkBoxLocalVar;
        private System.Windows.Forms.CheckBox checkBoxFixedVal;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ComboBox comboBoxLocalVars;
        private System.Windows.Forms.ToolTip myToolTip;

        /// <summary>
        /// Used only to open the project-variable browser.
        /// </summary>
        protected JVProjectItem m_ProjectItem;
        /// <summary>
        /// Serves both as the window title and as the prefix of the built result.
        /// </summary>
        protected string m_sMacroCommand = "";
        protected string m_ReturnValue = "";
        /// <summary>
        /// Empty until OK is pressed, so a cancelled dialog returns "".
        /// </summary>
        public string Result { get { return m_ReturnValue; } }

        #region DlgSetVariable
        /// <summary>
        /// localVariables must be non-null. The combo is filled before the command line is parsed
        /// so the local-variable lookup can see the entries. Blank entries are skipped but others
        /// are added untrimmed, so an entry stored as " x" will not match a trimmed parameter "x".
        /// </summary>
        public DlgSetCmdVariable(string sMacroCommand,JVProjectItem project,string sCommandLine,
            List<string> localVariables)
        {
            this.m_sMacroCommand = sMacroCommand;
            this.m_ProjectItem = project;
            InitializeComponent();
            Text = sMacroCommand;
            //initialize comboBox
            foreach (var variable in localVariables)
                if (!string.IsNullOrEmpty(variable.Trim()))
                    comboBoxLocalVars.Items.Add(variable);                
            // Only the first argument inside the first "(...)" is taken, so "Cmd(a, b)" preselects
            // from "a". An empty or null command line leaves the fixed-value source with empty
            // text.
            if (!string.IsNullOrEmpty(sCommandLine))
            {
                // get parameter
                var firstIdx = sCommandLine.IndexOf("(");
                // Requires "(" after position 0. A line with "(" but no ")" takes the rest of the
                // line as the parameter string.
                if (firstIdx > 0)
                {
                    // For "SetVar(@x, 2)" the "(" is at 6, so this yields "@x, 2)".
                    var fromFirst = sCommandLine.Substring(firstIdx+1);
                    // firstIdx is reused as the position of ")" inside fromFirst, here 5, so
                    // sParamString becomes "@x, 2".
                    firstIdx = fromFirst.IndexOf(")");
                    var sParamString = firstIdx < 0 ? fromFirst : fromFirst.Substring(0, firstIdx);
                    // Split never returns an empty array. "SetVar()" gives one empty element,
                    // which matches no local variable because blank entries were skipped, and so
                    // falls through to an empty fixed value.
                    var aParams = sParamString.Split(',');
                    if (aParams.Length > 0)
                    {
                        var sParameter = aParams[0].Trim();
                        // set Radio Button
                        if (sParameter.Length > 0 && sParameter[0] == '@')
                        {
                            // The text keeps its leading '@', and BtnOkClick writes it back
                            // unchanged.
                            tbVariable.Text = sParameter;
                            m_Source = ValueSource.Variable;
                            checkBoxVariable.Checked = true;
                        }
                        else
                        {
                            // check Result Variables
                            int nIdx = FindLocalVarIndexFromName(sParameter);
                            if (nIdx > -1)
                            {
                                // Setting the index raises SelectedIndexChanged, which checks the
                                // local-variable box, so the explicit Checked assignment below is
                                // harmless.
                                comboBoxLocalVars.SelectedIndex = nIdx;
                                m_Source = ValueSource.LocalVariable;
                                checkBoxLocalVar.Checked = true;
                            }
                            else // fixed Value
                            {
                                // Quotes and spaces are stripped so "\"5\"" shows as 5. BtnOkClick
                                // adds the quotes again on OK.
                                textBoxFixedVal.Text = sParameter.Trim(MacroCommandDialogBase.CharsToTrim);
                                // Assigning new text also fires TextBoxFixedValTextChanged, which
                                // checks the box and sets m_Source. The explicit lines still apply
                                // when the text is empty and no change event fires.
                                m_Source = ValueSource.FixedValue;
                                checkBoxFixedVal.Checked = true;
                            }                                    
                        }
                    }
                }
            }            
        }
        #endregion

        #region EventHander
        /// <summary>
        /// The browser is limited to number variables and preselects the current text. An empty
        /// return or a cancel keeps the previous variable.
        /// </summary>
        private void BtnBrowseVariableClick(object sender, EventArgs e)
        {
            var dlg = new DlgSelectSTXVariable(m_ProjectItem, tbVariable.Text, (int)JVSVarType.Number);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (!String.IsNullOrEmpty(dlg.ReturnValue))
                {
                    tbVariable.Text = dlg.ReturnValue;
                    myToolTip.SetToolTip(tbVariable,dlg.ReturnValue);
                    checkBoxVariable.Checked = true;
                }                
            }
        }
        
        /// <summary>
        /// Only the text is emptied. If Variable is still the source, OK then yields "Command()".
        /// </summary>
        private void BtnClearVariableClick(object sender, EventArgs e)
        {
            tbVariable.Text = "";
        }
        #endregion

        /// <summary>
        /// Matches case-insensitively against the combo items and returns the first hit, or -1 when
        /// none match.
        /// </summary>
        private int FindLocalVarIndexFromName(string sName)
        {
            // x follows the item position, so the returned value can be used directly as
            // SelectedIndex.
            int x = 0;
            // Each item is cast to string, which holds because the constructor only adds strings.
            foreach (string sEntry in comboBoxLocalVars.Items)
            {
                if (sEntry.Equals(sName, StringComparison.OrdinalIgnoreCase))
                {
                    return x;
                }
                x++;
            }
            return -1;
        } 

        /// <summary>
        /// This also fires for the constructor's programmatic selection, so picking or preselecting
        /// a local variable switches the source.
        /// </summary>
        private void ComboBoxLocalVarsSelectedIndexChanged(object sender, EventArgs e)
        {
            checkBoxLocalVar.Checked = true;
        }

        /// <summary>
        /// Typing a fixed value, including the constructor's initial assignment, automatically
        /// selects the fixed-value source.
        /// </summary>
        private void TextBoxFixedValTextChanged(object sender, EventArgs e)
        {
            checkBoxFixedVal.Checked = true;
        }

        /// <summary>
        /// The three check boxes act as radio buttons. Checking one clears the others, and
        /// unchecking never changes m_Source, so the last checked source stays in effect even if
        /// all boxes end up cleared.
        /// </summary>
        private void CheckBoxFixedValCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxFixedVal.Checked == true)
            {
                m_Source = ValueSource.FixedValue;                
                // Unchecking the other boxes fires their handlers, but those do nothing when
                // unchecked, so the calls do not recurse.
                checkBoxLocalVar.Checked = false;
                checkBoxVariable.Checked = false;
            }
        }

        private void CheckBoxLocalVarCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxLocalVar.Checked == true)
            {
                m_Source = ValueSource.LocalVariable;
                checkBoxFixedVal.Checked = false;
                checkBoxVariable.Checked = false;
            }
        }

        private void CheckBoxVariableCheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxVariable.Checked == true)
            {
                m_Source = ValueSource.Variable;
                checkBoxFixedVal.Checked = false;
                checkBoxLocalVar.Checked = false;
            }
        }        

        /// <summary>
        /// Builds "Command(arg)". A local variable with no selection gives "Command()", and an
        /// empty project variable also gives "Command()". Only fixed values are quoted, e.g. text 5
        /// gives Command("5").
        /// </summary>
        private void BtnOkClick(object sender, EventArgs e)
        {
            // With the Variable source "@x" and command "SetVar", the result is "SetVar(@x)".
            m_ReturnValue = m_sMacroCommand + "(";
            switch (m_Source)
            {
                case ValueSource.Variable:
                    m_ReturnValue += tbVariable.Text.Trim();
                    break;
                case ValueSource.LocalVariable:
                    if (comboBoxLocalVars.SelectedItem != null)
                        m_ReturnValue += comboBoxLocalVars.SelectedItem.ToString();
                    break;
                default :
                    // The fixed text is trimmed before quoting, so " abc " becomes SetVar("abc").
                    m_ReturnValue += "\"" + textBoxFixedVal.Text.Trim() + "\"";
                    break;
            }
            m_ReturnValue += ")";
            // The button's DialogResult is also OK, so setting it here only repeats what the
            // designer already does.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// components owns the tooltip, so disposing it releases the tooltip too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBoxSource = new System.Windows.Forms.GroupBox();
            this.comboBoxLocalVars = new System.Windows.Forms.ComboBox();
            this.tbVariable = new System.Windows.Forms.TextBox();
            this.btnClearVariable = new System.Windows.Forms.Button();
            this.btnBrowseVariable = new System.Windows.Forms.Button();
            this.textBoxFixedVal = new System.Windows.Forms.TextBox();
            this.checkBoxVariable = new System.Windows.Forms.CheckBox();
            this.checkBoxLocalVar = new System.Windows.Forms.CheckBox();
            this.checkBoxFixedVal = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.myToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSource
            // 
            this.groupBoxSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSource.Controls.Add(this.comboBoxLocalVars);
            this.groupBoxSource.Controls.Add(this.tbVariable);
            this.groupBoxSource.Controls.Add(this.btnClearVariable);
            this.groupBoxSource.Controls.Add(this.btnBrowseVariable);
            this.groupBoxSource.Controls.Add(this.textBoxFixedVal);
            this.groupBoxSource.Controls.Add(this.checkBoxVariable);
            this.groupBoxSource.Controls.Add(this.checkBoxLocalVar);
            this.groupBoxSource.Controls.Add(this.checkBoxFixedVal);
            this.groupBoxSource.Location = new System.Drawing.Point(12, 12);
            this.groupBoxSource.Name = "groupBoxSource";
            this.groupBoxSource.Size = new System.Drawing.Size(318, 224);
            this.groupBoxSource.TabIndex = 1;
            this.groupBoxSource.TabStop = false;
            this.groupBoxSource.Text = "Select a source";
            // 
            // comboBoxLocalVars
            // 
            this.comboBoxLocalVars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxLocalVars.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLocalVars.FormattingEnabled = true;
            this.comboBoxLocalVars.Location = new System.Drawing.Point(23, 118);
            this.comboBoxLocalVars.Name = "comboBoxLocalVars";
            this.comboBoxLocalVars.Size = new System.Drawing.Size(276, 21);
            this.comboBoxLocalVars.TabIndex = 34;
            this.comboBoxLocalVars.SelectedIndexChanged += new System.EventHandler(this.ComboBoxLocalVarsSelectedIndexChanged);
            // 
            // tbVariable
            // 
            this.tbVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbVariable.BackColor = System.Drawing.SystemColors.Window;
            this.tbVariable.Location = new System.Drawing.Point(23, 189);
            this.tbVariable.Name = "tbVariable";
            this.tbVariable.ReadOnly = true;
            this.tbVariable.Size = new System.Drawing.Size(235, 20);
            this.tbVariable.TabIndex = 29;
            // 
            // btnClearVariable
            // 
            this.btnClearVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearVariable.ForeColor = System.Drawing.Color.DarkRed;
            this.btnClearVariable.Location = new System.Drawing.Point(281, 187);
            this.btnClearVariable.Name = "btnClearVariable";
            this.btnClearVariable.Size = new System.Drawing.Size(18, 23);
            this.btnClearVariable.TabIndex = 28;
            this.btnClearVariable.Text = "X";
            this.btnClearVariable.UseVisualStyleBackColor = true;
            this.btnClearVariable.Click += new System.EventHandler(this.BtnClearVariableClick);
            // 
            // btnBrowseVariable
            // 
            this.btnBrowseVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseVariable.Location = new System.Drawing.Point(258, 187);
            this.btnBrowseVariable.Name = "btnBrowseVariable";
            this.btnBrowseVariable.Size = new System.Drawing.Size(24, 23);
            this.btnBrowseVariable.TabIndex = 27;
            this.btnBrowseVariable.Text = "...";
            this.btnBrowseVariable.UseVisualStyleBackColor = true;
            this.btnBrowseVariable.Click += new System.EventHandler(this.BtnBrowseVariableClick);
            // 
            // textBoxFixedVal
            // 
            this.textBoxFixedVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFixedVal.Location = new System.Drawing.Point(23, 50);
            this.textBoxFixedVal.Name = "textBoxFixedVal";
            this.textBoxFixedVal.Size = new System.Drawing.Size(276, 20);
            this.textBoxFixedVal.TabIndex = 3;
            this.textBoxFixedVal.TextChanged += new System.EventHandler(this.TextBoxFixedValTextChanged);
            // 
            // checkBoxVariable
            // 
            this.checkBoxVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxVariable.AutoSize = true;
            this.checkBoxVariable.Location = new System.Drawing.Point(8, 166);
            this.checkBoxVariable.Name = "checkBoxVariable";
            this.checkBoxVariable.Size = new System.Drawing.Size(64, 17);
            this.checkBoxVariable.TabIndex = 2;
            this.checkBoxVariable.Text = "&Variable";
            this.checkBoxVariable.UseVisualStyleBackColor = true;
            this.checkBoxVariable.CheckedChanged += new System.EventHandler(this.CheckBoxVariableCheckedChanged);
            // 
            // checkBoxLocalVar
            // 
            this.checkBoxLocalVar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxLocalVar.AutoSize = true;
            this.checkBoxLocalVar.Location = new System.Drawing.Point(8, 95);
            this.checkBoxLocalVar.Name = "checkBoxLocalVar";
            this.checkBoxLocalVar.Size = new System.Drawing.Size(93, 17);
            this.checkBoxLocalVar.TabIndex = 1;
            this.checkBoxLocalVar.Text = "&Local Variable";
            this.checkBoxLocalVar.UseVisualStyleBackColor = true;
            this.checkBoxLocalVar.CheckedChanged += new System.EventHandler(this.CheckBoxLocalVarCheckedChanged);
            // 
            // checkBoxFixedVal
            // 
            this.checkBoxFixedVal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxFixedVal.AutoSize = true;
            this.checkBoxFixedVal.Location = new System.Drawing.Point(8, 28);
            this.checkBoxFixedVal.Name = "checkBoxFixedVal";
            this.checkBoxFixedVal.Size = new System.Drawing.Size(81, 17);
            this.checkBoxFixedVal.TabIndex = 0;
            this.checkBoxFixedVal.Text = "&Fixed Value";
            this.checkBoxFixedVal.UseVisualStyleBackColor = true;
            this.checkBoxFixedVal.CheckedChanged += new System.EventHandler(this.CheckBoxFixedValCheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(336, 42);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 26;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(336, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 25;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // DlgSetCmdVariable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(423, 248);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBoxSource);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSetCmdVariable";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SetCommand";
            this.groupBoxSource.ResumeLayout(false);
            this.groupBoxSource.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
