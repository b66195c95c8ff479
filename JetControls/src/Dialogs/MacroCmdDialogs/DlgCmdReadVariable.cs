/*
 * Edits one read-variable macro command line. The constructor splits an existing line into a
 * variable name for the STX variable selector and two check boxes, then sizes the selector. OK and
 * Enter only call RequestResult on the selector. The result string is built, and the form closed
 * with OK, only when the selector answers with OkAction. Escape and Cancel close the form with
 * Cancel and leave ReturnValue empty.
 */
using System;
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
  /// Editor for a command of the form ReadVariableValue("variable",async flag,notify flag), with each
  /// flag written as 1 or 0.
  /// </summary>
  public class DlgCmdReadVariable : StorableForm
  {
    #region Fields
    private IContainer components;
    private Button btnOK;
    private Button btnCancel;
    private UCSelectSTXVariable ucSelectSTXVariable;
    private CheckBox checkBoxNotify;
    private CheckBox checkBoxAsync;

    /// <summary>
    /// Spaces and double quotes are stripped from both ends of each parsed field.
    /// </summary>
    protected char[] m_charsToTrim = new char[]{' ', '"'};

    /// <summary>
    /// Holds the rebuilt command line after OkAction; it stays empty when the dialog is cancelled
    /// or closed any other way.
    /// </summary>
    public string ReturnValue { get { return _returnValue; } }

    private string _returnValue = "";
    #endregion

    #region Native Code
    public DlgCmdReadVariable(JVProjectItem project, string commandLine)
    {
      InitializeComponent();
      ShowInTaskbar = false;
      KeyPreview = true;

      var currentVar = "";
      checkBoxAsync.Checked = false;
      checkBoxNotify.Checked = false;

      if (!string.IsNullOrEmpty(commandLine))
      {
        // Fields lie between the first '(' and the next ')' or the end of the line. Missing
        // fields leave both boxes unchecked and the variable empty.
        int iLen = commandLine.IndexOf('(');
        // A '(' at index 0 counts as no bracket, so a line with no command name before it is not
        // parsed.
        if (iLen > 0)
        {
          commandLine = commandLine.Substring(iLen + 1);
          iLen = commandLine.IndexOf(')');
          if (iLen >= 0)
            commandLine = commandLine.Substring(0, iLen);
          // For example, X("Foo",1,0) leaves "Foo",1,0 here, which gives the name Foo and the
          // strings 1 and 0 for JVConvert.toBool.
          string[] split = commandLine.Split(',');
          if(split.Length>0)
          {
            currentVar = split[0].Trim(m_charsToTrim);
          }
          if (split.Length > 1)
            checkBoxAsync.Checked = JVConvert.toBool(split[1].Trim(m_charsToTrim));
          if (split.Length > 2)
            checkBoxNotify.Checked = JVConvert.toBool(split[2].Trim(m_charsToTrim));
        }
      }

      ucSelectSTXVariable.OkAction += SelectStxVariableOkAction;
      ucSelectSTXVariable.InitData(project, currentVar, 0);
      // Sizes the selector once from the designer client size, before any Resize event has fired.
      DlgCmdReadVariableResize(this, EventArgs.Empty);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // The title comes from the same resource that names the command in ReturnValue, and it
      // replaces the designer text.
      Text = ResMacros.READVARIABLE;
    }

    /// <summary>
    /// Runs when the selector raises OkAction; only this path closes the dialog with OK.
    /// </summary>
    private void SelectStxVariableOkAction(object sender, EventArgs e)
    {
      // With variable Foo, Async checked and Notify unchecked, this gives the resource name
      // followed by ("Foo",1,0).
      _returnValue = ResMacros.READVARIABLE + "(\"" + ucSelectSTXVariable.ResultVarName + "\",";
      _returnValue += checkBoxAsync.Checked ? "1," : "0,";
      _returnValue += checkBoxNotify.Checked ? "1)" : "0)";

      DialogResult = DialogResult.OK;
      Close();
    }

    private void BtnOkClick(object sender, EventArgs e)
    {
      // Does not close the form; closing waits for the selector to raise OkAction.
      ucSelectSTXVariable.RequestResult();
    }

    private void DlgCmdReadVariableResize(object sender, EventArgs e)
    {
      // Height leaves a bottom margin equal to the top inset: 373 - 2 * 13 = 347. Width simplifies
      // to btnOK.Left - 2 * Left, so 644 - 26 = 618 clears the buttons.
      ucSelectSTXVariable.Height = ClientSize.Height - ucSelectSTXVariable.Top*2;
      ucSelectSTXVariable.Width = ClientSize.Width - (ucSelectSTXVariable.Left*2 + btnOK.Width + (ClientSize.Width - btnOK.Right));
    }

    /// <summary>
    /// KeyPreview makes the form see the key first. Enter asks the selector for a result rather
    /// than closing.
    /// </summary>
    private void DlgCmdReadVariable_KeyDown(object sender, KeyEventArgs e)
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
    /// Buttons and check boxes are anchored Top and Right, so they form a right-hand column, while
    /// the selector is anchored on all sides and stretches. The Cancel button carries
    /// DialogResult.Cancel, so it closes the form without a handler.
    /// </summary>
    private void InitializeComponent()
    {
      checkBoxNotify = new System.Windows.Forms.CheckBox();
      checkBoxAsync = new System.Windows.Forms.CheckBox();
      ucSelectSTXVariable = new UCSelectSTXVariable();
      btnCancel = new System.Windows.Forms.Button();
      btnOK = new System.Windows.Forms.Button();
      SuspendLayout();
      // 
      // checkBoxNotify
      // 
      checkBoxNotify.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      checkBoxNotify.AutoSize = true;
      checkBoxNotify.Location = new System.Drawing.Point(644, 133);
      checkBoxNotify.Name = "checkBoxNotify";
      checkBoxNotify.Size = new System.Drawing.Size(53, 17);
      checkBoxNotify.TabIndex = 21;
      checkBoxNotify.Text = "Notify";
      checkBoxNotify.UseVisualStyleBackColor = true;
      // 
      // checkBoxAsync
      // 
      checkBoxAsync.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      checkBoxAsync.AutoSize = true;
      checkBoxAsync.Location = new System.Drawing.Point(644, 110);
      checkBoxAsync.Name = "checkBoxAsync";
      checkBoxAsync.Size = new System.Drawing.Size(55, 17);
      checkBoxAsync.TabIndex = 22;
      checkBoxAsync.Text = "Async";
      checkBoxAsync.UseVisualStyleBackColor = true;
      // 
      // ucSelectSTXVariable
      // 
      ucSelectSTXVariable.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
      ucSelectSTXVariable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      ucSelectSTXVariable.BackColor = System.Drawing.Color.Transparent;
      ucSelectSTXVariable.Location = new System.Drawing.Point(13, 13);
      ucSelectSTXVariable.MinimumSize = new System.Drawing.Size(395, 280);
      ucSelectSTXVariable.Name = "ucSelectSTXVariable";
      ucSelectSTXVariable.Size = new System.Drawing.Size(625, 348);
      ucSelectSTXVariable.TabIndex = 3;
      // 
      // btnCancel
      // 
      btnCancel.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      btnCancel.Location = new System.Drawing.Point(644, 43);
      btnCancel.Name = "btnCancel";
      btnCancel.Size = new System.Drawing.Size(75, 23);
      btnCancel.TabIndex = 2;
      btnCancel.Text = "Cancel";
      btnCancel.UseVisualStyleBackColor = true;
      // 
      // btnOK
      // 
      btnOK.Anchor = (System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      btnOK.Location = new System.Drawing.Point(644, 13);
      btnOK.Name = "btnOK";
      btnOK.Size = new System.Drawing.Size(75, 23);
      btnOK.TabIndex = 1;
      btnOK.Text = "OK";
      btnOK.UseVisualStyleBackColor = true;
      btnOK.Click += BtnOkClick;
      // 
      // DlgCmdReadVariable
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(731, 373);
      Controls.Add(checkBoxNotify);
      Controls.Add(checkBoxAsync);
      Controls.Add(ucSelectSTXVariable);
      Controls.Add(btnCancel);
      Controls.Add(btnOK);
      MaximizeBox = false;
      MinimizeBox = false;
      MinimumSize = new System.Drawing.Size(518, 411);
      Name = "DlgCmdReadVariable";
      ShowIcon = false;
      ShowInTaskbar = false;
      StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      Text = "ReadVariable";
      KeyDown += DlgCmdReadVariable_KeyDown;
      Resize += DlgCmdReadVariableResize;
      ResumeLayout(false);
      PerformLayout();
    }
    #endregion
  }
}
