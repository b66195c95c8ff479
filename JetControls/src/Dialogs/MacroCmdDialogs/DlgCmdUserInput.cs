/*
 * Edits one USERINPUT macro command line in a WinForms dialog. On load, the three editable combo
 * boxes get the variable names from the base class. The existing line is then parsed into title,
 * prompt, current value and a numeric flag, and a fifth argument, if there is one, goes to
 * DisplayComboboxHelper. When OK is clicked, the line is rebuilt from the controls in the same
 * argument order. The caller then reads the rebuilt MacroCommandLine from the base class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
  public class DlgCmdUserInput : MacroCommandDialogBase
  {
    #region Native code

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button _buttonCancel;
    private System.Windows.Forms.Button _buttonOK;
    private System.Windows.Forms.ComboBox _comboBoxTitle;
    private System.Windows.Forms.ComboBox _comboBoxPrompt;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox _comboBoxCurrentValue;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.CheckBox _checkBoxNumericInput;

    private System.Windows.Forms.ComboBox _comboBoxDisplayType;
    private System.Windows.Forms.Label label4;

    /// <summary>
    /// Stored only so that OnLoad can pass it to DisplayComboboxHelper.Load.
    /// </summary>
    private string EventParameterOrExternVariables { get; set; }

    /// <summary>
    /// The same project is passed to both DisplayComboboxHelper.Load and Save, so the display
    /// choice is read and written against one project.
    /// </summary>
    private JVProjectItem Project { get; }

    /// <summary>
    /// The base class keeps the command line and the variable list, and OnLoad reads them back as
    /// MacroCommandLine and ParameterAndLocalVariables.
    /// </summary>
    public DlgCmdUserInput(string macroCommandLine, List<string> parameterAndLocalVariables, JVProjectItem project, string sEventParameterOrExternVariables):base(macroCommandLine, parameterAndLocalVariables)
    {
      Project = project;
      EventParameterOrExternVariables = sEventParameterOrExternVariables;

      InitializeComponent();

      // The handler rebuilds MacroCommandLine when OK is clicked, and the OK button's DialogResult
      // then closes the dialog with OK.
      _buttonOK.Click += OnButtonOkClick;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Each of the three argument boxes gets the same list, so any argument can be picked as a
      // variable or typed as free text.
      foreach (string item in ParameterAndLocalVariables)
      {
        _comboBoxTitle.Items.Add(item);
        _comboBoxPrompt.Items.Add(item);
        _comboBoxCurrentValue.Items.Add(item);
      }

      // Every occurrence of the command name is removed, and Trim then strips spaces and
      // parentheses from both ends. For example, the remainder ("T", "P", v, true) becomes "T",
      // "P", v, true, which the split turns into four pieces.
      string commandLine = MacroCommandLine.Replace(ResMacros.USERINPUT, string.Empty);  
      commandLine = commandLine.Trim(' ', '(', ')');
      string[] split = commandLine.Split(',');
      // With fewer than four pieces, such as the single empty piece from an empty line, the boxes
      // stay blank and the check box stays unchecked.
      if (split.Length >= 4)
      {
        // Each piece is trimmed with the base class's CharsToTrim before SetParameterInComboBox
        // places it in its box.
        SetParameterInComboBox(_comboBoxTitle,        split[0].Trim(CharsToTrim));  
        SetParameterInComboBox(_comboBoxPrompt,       split[1].Trim(CharsToTrim));
        SetParameterInComboBox(_comboBoxCurrentValue, split[2].Trim(CharsToTrim));

        // false is passed as the fallback value for the fourth piece.
        _checkBoxNumericInput.Checked = JVConvert.toBool(split[3], false);
      }

      // This runs for any piece count. With fewer than five pieces the helper gets an empty
      // string, and otherwise it gets the fifth piece untrimmed.
      DisplayComboboxHelper.Load(_comboBoxDisplayType, split.Length >= 5 ? split[4]: "", EventParameterOrExternVariables, Project) ;
    }

    private void OnButtonOkClick(object sender, EventArgs e)
    {
      // The line is built from scratch, not edited in place. The argument order matches the split
      // indices 0 to 3 in OnLoad, so reopening a saved line refills the same controls.
      MacroCommandLine = ResMacros.USERINPUT;
      MacroCommandLine += "(";
      AddParamToMacroLine(_comboBoxTitle.Text);
      MacroCommandLine += ", ";     

      AddParamToMacroLine(_comboBoxPrompt.Text);
      MacroCommandLine += ", ";
      AddParamToMacroLine(_comboBoxCurrentValue.Text);
      MacroCommandLine += ", ";

      // The flag is written as the literal true or false, which JVConvert.toBool reads back on the
      // next load.
      MacroCommandLine += _checkBoxNumericInput.Checked ? "true" : "false";

      // The fifth argument is appended only when Save returns a non-empty string. Otherwise the
      // line keeps four arguments, and the next load passes an empty string to the helper.
      var sDisplayType = DisplayComboboxHelper.Save(_comboBoxDisplayType, Project);
      if (!string.IsNullOrEmpty(sDisplayType))
      {
          MacroCommandLine += ", " + sDisplayType;
      }

      MacroCommandLine += ")";
    }
    
    /// <summary>
    /// The designer container is released only on an explicit dispose, and the base form then
    /// disposes its own resources.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and places all controls between SuspendLayout and ResumeLayout, so layout runs once
    /// after every property is set.
    /// </summary>
    private void InitializeComponent ()
    {
      _buttonCancel = new System.Windows.Forms.Button();
      _buttonOK = new System.Windows.Forms.Button();
      _comboBoxTitle = new System.Windows.Forms.ComboBox();
      _comboBoxPrompt = new System.Windows.Forms.ComboBox();
      label2 = new System.Windows.Forms.Label();
      label1 = new System.Windows.Forms.Label();
      _comboBoxCurrentValue = new System.Windows.Forms.ComboBox();
      label3 = new System.Windows.Forms.Label();
      _checkBoxNumericInput = new System.Windows.Forms.CheckBox();
      _comboBoxDisplayType = new System.Windows.Forms.ComboBox();
      label4 = new System.Windows.Forms.Label();
      SuspendLayout();
      // 
      // _buttonCancel
      // 
      _buttonCancel.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      // Cancel closes the dialog through DialogResult alone, with no handler, so MacroCommandLine
      // keeps the value passed to the constructor.
      _buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      _buttonCancel.Location = new System.Drawing.Point(172, 41);
      _buttonCancel.Name = "_buttonCancel";
      _buttonCancel.Size = new System.Drawing.Size(75, 23);
      _buttonCancel.TabIndex = 8;
      _buttonCancel.Text = "&Cancel";
      _buttonCancel.UseVisualStyleBackColor = true;
      // 
      // _buttonOK
      // 
      _buttonOK.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      _buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      _buttonOK.Location = new System.Drawing.Point(172, 12);
      _buttonOK.Name = "_buttonOK";
      _buttonOK.Size = new System.Drawing.Size(75, 23);
      _buttonOK.TabIndex = 7;
      _buttonOK.Text = "&OK";
      _buttonOK.UseVisualStyleBackColor = true;
      // 
      // _comboBoxTitle
      // 
      _comboBoxTitle.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      _comboBoxTitle.FormattingEnabled = true;
      _comboBoxTitle.Location = new System.Drawing.Point(15, 25);
      _comboBoxTitle.Name = "_comboBoxTitle";
      _comboBoxTitle.Size = new System.Drawing.Size(151, 21);
      _comboBoxTitle.TabIndex = 1;
      // 
      // _comboBoxPrompt
      // 
      _comboBoxPrompt.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      _comboBoxPrompt.FormattingEnabled = true;
      _comboBoxPrompt.Location = new System.Drawing.Point(15, 67);
      _comboBoxPrompt.Name = "_comboBoxPrompt";
      _comboBoxPrompt.Size = new System.Drawing.Size(151, 21);
      _comboBoxPrompt.TabIndex = 3;
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(12, 51);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(43, 13);
      label2.TabIndex = 2;
      label2.Text = "&Prompt:";
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(12, 9);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(30, 13);
      label1.TabIndex = 0;
      label1.Text = "&Title:";
      // 
      // _comboBoxCurrentValue
      // 
      _comboBoxCurrentValue.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      _comboBoxCurrentValue.FormattingEnabled = true;
      _comboBoxCurrentValue.Location = new System.Drawing.Point(15, 110);
      _comboBoxCurrentValue.Name = "_comboBoxCurrentValue";
      _comboBoxCurrentValue.Size = new System.Drawing.Size(151, 21);
      _comboBoxCurrentValue.TabIndex = 5;
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(12, 94);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(74, 13);
      label3.TabIndex = 4;
      label3.Text = "&Current Value:";
      // 
      // _checkBoxNumericInput
      // 
      _checkBoxNumericInput.AutoSize = true;
      _checkBoxNumericInput.Location = new System.Drawing.Point(15, 142);
      _checkBoxNumericInput.Name = "_checkBoxNumericInput";
      _checkBoxNumericInput.Size = new System.Drawing.Size(92, 17);
      _checkBoxNumericInput.TabIndex = 6;
      _checkBoxNumericInput.Text = "Numeric Input";
      _checkBoxNumericInput.UseVisualStyleBackColor = true;
      // 
      // _comboBoxDisplayType
      // 
      _comboBoxDisplayType.DropDownStyle = ComboBoxStyle.DropDownList;
      _comboBoxDisplayType.FormattingEnabled = true;
      _comboBoxDisplayType.Location = new System.Drawing.Point(15, 192);
      _comboBoxDisplayType.Name = ("_comboBoxDisplayType");
      _comboBoxDisplayType.Size = new System.Drawing.Size(151, 21);
      _comboBoxDisplayType.TabIndex = 9;
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new System.Drawing.Point(12, 175);
      label4.Name =("label4");
      label4.Size = new System.Drawing.Size(44, 13);
      label4.TabIndex = 10;
      label4.Text = ("Display:");
      // 
      // DlgCmdUserInput
      // 
      AcceptButton = _buttonOK;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      CancelButton = _buttonCancel;
      ClientSize = new System.Drawing.Size(259, 227);
      Controls.Add(_comboBoxDisplayType);
      Controls.Add(label4);
      Controls.Add(_checkBoxNumericInput);
      Controls.Add(_comboBoxCurrentValue);
      Controls.Add(label3);
      Controls.Add(_comboBoxTitle);
      Controls.Add(_comboBoxPrompt);
      Controls.Add(label2);
      Controls.Add(label1);
      Controls.Add(_buttonCancel);
      Controls.Add(_buttonOK);
      MaximizeBox = false;
      // Minimum and maximum height are both 265, so only the width can change. The left-and-right
      // anchored argument boxes stretch with it, and the buttons stay at the right edge.
      MaximumSize = new System.Drawing.Size(1275, 265);
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(275, 265);
      Name = "DlgCmdUserInput";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      Text = "UserInput";
      ResumeLayout(false);
      PerformLayout();
    }
    #endregion
  }
}
