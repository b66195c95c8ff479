/*
 * Edits one write-variable macro command line made of three parts: a target picked in the STX
 * variable selector, a new value typed or picked in a combo box, and an async flag. The
 * constructor first loads the comma-separated local variable names into the combo box and a lookup
 * list, then splits an existing command line into the three fields. OK and Enter only call
 * RequestResult. When the selector raises OkAction, the line is rebuilt and the form closes with
 * OK; the value is written bare if it names a local variable and quoted otherwise. Escape and
 * Cancel leave ReturnValue empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.JVWorkspaceModel.Workspace.Project;

namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
  /// <summary>
  /// Editor for a command of the form WriteVariableValue("variable",value,async flag), with the flag
  /// written as 1 or 0.
  /// </summary>
  public class DlgCmdWriteVariable : StorableForm
  {
    #region Fields
    private IContainer components;
    private Button btnOK;
    private Button btnCancel;
    private UCSelectSTXVariable ucSelectSTXVariable;
    private CheckBox checkBoxAsync;
    private ComboBox comboBoxValue;
    private Label label1;

    /// <summary>
    /// Empty until the selector raises OkAction, so a cancelled dialog returns an empty string.
    /// </summary>
    public string ReturnValue { get { return _returnValue; } }

    private string _returnValue = "";
    /// <summary>
    /// Trimmed, lower-cased local names used only by IsLocalVar; the combo box keeps the entries as
    /// given.
    /// </summary>
    private readonly List<string> _listLocalVars = new List<string>();
    private readonly string _currentVariable;
    /// <summary>
    /// Stays null when the command line has fewer than two fields.
    /// </summary>
    private readonly string _currentValue;
    #endregion

    #region Native Code
    public DlgCmdWriteVariable(JVProjectItem project, string commandLine, string sLocalVars)
    {
      InitializeComponent();
      ShowInTaskbar = false;
      KeyPreview = true;

      _currentVariable = "";
      checkBoxAsync.Checked = false;

      // Blank entries are skipped. Names are kept lower-cased so that IsLocalVar ignores case.
      if (!string.IsNullOrEmpty(sLocalVars))
      {
        string[] items = sLocalVars.Split(',');
        foreach (string sItem in items)
        {
          if (!string.IsNullOrEmpty(sItem.Trim()))
          {
            comboBoxValue.Items.Add(sItem);
            _listLocalVars.Add(sItem.Trim().ToLower());
          }
        }
      }

      if (!string.IsNullOrEmpty(commandLine))
      {
        // Arguments are read from after the first '(' up to the next ')' or the end of the line.
        // A line with no name before the bracket leaves every field at its default.
        int iLen = commandLine.IndexOf('(');
        // A '(' at index 0 is treated like no bracket, so nothing is parsed.
        if (iLen > 0)
        {
          commandLine = commandLine.Substring(iLen + 1);
          iLen = commandLine.IndexOf(')');
          if (iLen >= 0)
            commandLine = commandLine.Substring(0, iLen);
          // For example, X("Foo",Count,1) leaves "Foo",Count,1, which gives variable Foo, value
          // Count and the async string 1.
          string[] split = commandLine.Split(',');
          if(split.Length>0)
          {
            _currentVariable = split[0].Trim(MacroCommandDialogBase.CharsToTrim);
          }
          if (split.Length > 1)
          {
            _currentValue = split[1].Trim(MacroCommandDialogBase.CharsToTrim);
            // The parsed value is shown even when it is not one of the listed local names.
            comboBoxValue.Text = _currentValue;
          }
          if (split.Length > 2)
            checkBoxAsync.Checked = JVConvert.toBool(split[2].Trim(MacroCommandDialogBase.CharsToTrim));
        }
      }

      ucSelectSTXVariable.OkAction += SelectStxVariableOkAction;
      ucSelectSTXVariable.InitData(project, _currentVariable, 0);
      // Sizes the selector once before the form is shown; the Resize event handles later changes.
      OnResize(this, EventArgs.Empty);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      Text = ResMacros.WRITEVARIABLE;
    }

    /// <summary>
    /// Lower-cases the text, trims it with the same characters used in parsing, and looks for an
    /// exact match, so COUNT matches a local listed as Count.
    /// </summary>
    protected bool IsLocalVar(string sItem)
    {
      return _listLocalVars.Contains(sItem.ToLower().Trim(MacroCommandDialogBase.CharsToTrim));
    }

    /// <summary>
    /// Runs when the selector raises OkAction. The OK button has no DialogResult, so only this
    /// handler closes the dialog with OK.
    /// </summary>
    private void SelectStxVariableOkAction(object sender, EventArgs e)
    {
      _returnValue = ResMacros.WRITEVARIABLE + "(\"" + ucSelectSTXVariable.ResultVarName + "\",";
      // A known local variable is written bare so it is used as a reference. Any other text is
      // quoted as a literal. For example, local "Count" and text "count" give
      // WriteVariableValue("X",count,0).
      if (IsLocalVar(comboBoxValue.Text))
      {
        // Surrounding whitespace is dropped from the bare name.
        _returnValue += comboBoxValue.Text.Trim() + ",";
      }
      else
      {
        // Literal text is kept as typed, including any surrounding spaces, between the added
        // quotes.
        _returnValue += "\"" + comboBoxValue.Text + "\",";
      }
      _returnValue += checkBoxAsync.Checked ? "1)" : "0)";

      DialogResult = DialogResult.OK;
      Close();
    }

    private void BtnOkClick(object sender, EventArgs e)
    {
      // Does not close the form; the selector decides whether to raise OkAction.
      ucSelectSTXVariable.RequestResult();
    }

    private void OnResize(object sender, EventArgs e)
    {
      // Height simplifies to comboBoxValue.Top - 2 * Top: with 328 and 13 the selector is 302 high
      // and ends 13 above the value box. Width simplifies to btnOK.Left - 2 * Left, i.e. 642 - 26
      // = 616.
      ucSelectSTXVariable.Height = ClientSize.Height - (ClientSize.Height - comboBoxValue.Top + ucSelectSTXVariable.Top * 2);
      ucSelectSTXVariable.Width = ClientSize.Width -(ucSelectSTXVariable.Left * 2 + btnOK.Width + (ClientSize.Width - btnOK.Right));
    }

    /// <summary>
    /// KeyPreview lets the form see Enter and Escape first. Enter asks the selector for a result
    /// instead of closing directly.
    /// </summary>
    private void DlgCmdWriteVariable_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Enter:
          ucSelectSTXVariable.RequestResult();
          break;
        case Keys.Escape:
          {
            // Cancel leaves ReturnValue empty, since only SelectStxVariableOkAction sets it.
            DialogResult = DialogResult.Cancel;
            Close();
          }
          break;
      }
    }

    protected override void Dispose(bool disposing)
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
    /// The label and value box are anchored to the bottom, so OnResize can end the selector just
    /// above comboBoxValue.Top. The right-hand buttons and check box keep a fixed distance from the
    /// right edge.
    /// </summary>
    private void InitializeComponent()
    {
      label1 = new System.Windows.Forms.Label();
      comboBoxValue = new System.Windows.Forms.ComboBox();
      checkBoxAsync = new System.Windows.Forms.CheckBox();
      btnCancel = new System.Windows.Forms.Button();
      btnOK = new System.Windows.Forms.Button();
      ucSelectSTXVariable = new UCSelectSTXVariable();
      SuspendLayout();
      // 
      // label1
      // 
      label1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(12, 331);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(62, 13);
      label1.TabIndex = 24;
      label1.Text = "New Value:";
      // 
      // comboBoxValue
      // 
      comboBoxValue.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      comboBoxValue.FormattingEnabled = true;
      comboBoxValue.Location = new System.Drawing.Point(80, 328);
      comboBoxValue.Name = "comboBoxValue";
      comboBoxValue.Size = new System.Drawing.Size(556, 21);
      comboBoxValue.TabIndex = 23;
      // 
      // checkBoxAsync
      // 
      checkBoxAsync.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      checkBoxAsync.AutoSize = true;
      checkBoxAsync.Location = new System.Drawing.Point(642, 110);
      checkBoxAsync.Name = "checkBoxAsync";
      checkBoxAsync.Size = new System.Drawing.Size(55, 17);
      checkBoxAsync.TabIndex = 22;
      checkBoxAsync.Text = "Async";
      checkBoxAsync.UseVisualStyleBackColor = true;
      // 
      // btnCancel
      // 
      btnCancel.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      btnCancel.Location = new System.Drawing.Point(642, 43);
      btnCancel.Name = "btnCancel";
      btnCancel.Size = new System.Drawing.Size(75, 23);
      btnCancel.TabIndex = 2;
      btnCancel.Text = "Cancel";
      btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      btnOK.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      btnOK.Location = new System.Drawing.Point(642, 13);
      btnOK.Name = "btnOK";
      btnOK.Size = new System.Drawing.Size(75, 23);
      btnOK.TabIndex = 1;
      btnOK.Text = "OK";
      btnOK.UseVisualStyleBackColor = true;
      btnOK.Click += BtnOkClick;
      // 
      // ucSelectSTXVariable
      // 
      ucSelectSTXVariable.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
      ucSelectSTXVariable.AutoScroll = true;
      ucSelectSTXVariable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      ucSelectSTXVariable.BackColor = System.Drawing.SystemColors.ActiveCaption;
      ucSelectSTXVariable.Location = new System.Drawing.Point(13, 13);
      ucSelectSTXVariable.MinimumSize = new System.Drawing.Size(395, 280);
      ucSelectSTXVariable.Name = "ucSelectSTXVariable";
      ucSelectSTXVariable.Size = new System.Drawing.Size(623, 298);
      ucSelectSTXVariable.TabIndex = 3;
      // 
      // DlgCmdWriteVariable
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(729, 365);
      Controls.Add(label1);
      Controls.Add(comboBoxValue);
      Controls.Add(checkBoxAsync);
      Controls.Add(ucSelectSTXVariable);
      Controls.Add(btnCancel);
      Controls.Add(btnOK);
      MaximizeBox = false;
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(518, 403);
      Name = "DlgCmdWriteVariable";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      Text = "WriteVariable";
      KeyDown += DlgCmdWriteVariable_KeyDown;
      Resize += OnResize;
      ResumeLayout(false);
      PerformLayout();
    }
    #endregion
  }
}
