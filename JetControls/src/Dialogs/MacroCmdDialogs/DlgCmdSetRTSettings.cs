/*
 * Edits a macro command with three arguments: an access path listed from RTSettingsAccessPaths, a
 * new value offered from the parameters and local variables, and a reload flag. OnLoad fills both
 * combo boxes. It restores all three fields from the existing line only when that line splits into
 * at least three comma-separated parts. OK rebuilds the line as the command name followed by
 * ("path",value,true|false).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.Contracts.Conversion;


namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    public class DlgCmdSetRTSettings : MacroCommandDialogBase
	{		
		private System.ComponentModel.IContainer components;
		private Label label1;
		private Label label2;
		private CheckBox _checkBoxReloadNow;
		private Button _buttonOK;
		private Button _buttonCancel;
		private ComboBox _comboBoxNewValue;
		private ComboBox _comboBoxAccessPath;


		#region Constructors & Destructors
		public DlgCmdSetRTSettings(String macroCommandLine, List<String> parameterAndLocalVariables)
			: base(macroCommandLine, parameterAndLocalVariables)
		{
			InitializeComponent();

			// Until OnLoad parses a line, the reload flag reads false.
			_checkBoxReloadNow.Checked = false;
			_buttonOK.Click += OnButtonOKClick;
		}
		#endregion


		#region Properties
		/// <summary>
		/// Only the getter is overridden, so reading Text always yields ResMacros.SETRTSETTING. The
		/// assignment in InitializeComponent still goes to the inherited setter.
		/// </summary>
		public override String Text
		{
			get
			{
				return ResMacros.SETRTSETTING;
			}
		}
		#endregion


		#region Methodes
		protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
			RTSettingsAccessPaths accessPaths = new RTSettingsAccessPaths();			
			foreach (String accessPath in accessPaths)
			{
				_comboBoxAccessPath.Items.Add(accessPath);
			}	

			foreach (String parameter in ParameterAndLocalVariables)
			{
				_comboBoxNewValue.Items.Add(parameter);
			}	

			String strParams = MacroCommandLine.Replace(ResMacros.SETRTSETTING, string.Empty);
			strParams = strParams.Trim(new[] {' ', '(', ')'});
			String[] parms = strParams.Split(new[] {','});
			// With fewer than three parts, for example a command with no arguments yet, every
			// field keeps its default.
			if (parms.Length >= 3)
			{
				SetParameterInComboBox(_comboBoxAccessPath,  parms[0].Trim(CharsToTrim));
				SetParameterInComboBox(_comboBoxNewValue, parms[1].Trim(CharsToTrim));
				_checkBoxReloadNow.Checked = JVConvert.toBool(parms[2], false);
			}
        }

		private void OnButtonOKClick(object sender, EventArgs e)
		{
			// Macro-Command-Line
			MacroCommandLine = ResMacros.SETRTSETTING;

			// Parameter
			MacroCommandLine += "(";

			// The access path is always wrapped in quotes. The value goes through the inherited
			// AddParamToMacroLine, and the flag is written as a bare true or false literal.
			MacroCommandLine += "\"" + _comboBoxAccessPath.Text + "\"";
			MacroCommandLine += ",";
			AddParamToMacroLine(_comboBoxNewValue.Text);
			MacroCommandLine += ",";
			MacroCommandLine += _checkBoxReloadNow.Checked ? "true" : "false";

			MacroCommandLine += ")";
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

		private void InitializeComponent()
		{
			label1 = new Label();
			label2 = new Label();
			_checkBoxReloadNow = new CheckBox();
			_buttonOK = new Button();
			_buttonCancel = new Button();
			_comboBoxNewValue = new ComboBox();
			_comboBoxAccessPath = new ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 9);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(70, 13);
			label1.TabIndex = 0;
			label1.Text = "&Access Path:";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(12, 51);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(62, 13);
			label2.TabIndex = 2;
			label2.Text = "&New Value:";
			// 
			// _checkBoxReloadNow
			// 
			_checkBoxReloadNow.AutoSize = true;
			_checkBoxReloadNow.Location = new System.Drawing.Point(15, 100);
			_checkBoxReloadNow.Name = "_checkBoxReloadNow";
			_checkBoxReloadNow.Size = new System.Drawing.Size(85, 17);
			_checkBoxReloadNow.TabIndex = 4;
			_checkBoxReloadNow.Text = "&Reload Now";
			_checkBoxReloadNow.UseVisualStyleBackColor = true;
			// 
			// _buttonOK
			// 
			_buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			_buttonOK.Location = new System.Drawing.Point(172, 12);
			_buttonOK.Name = "_buttonOK";
			_buttonOK.Size = new System.Drawing.Size(75, 23);
			_buttonOK.TabIndex = 5;
			_buttonOK.Text = "&OK";
			_buttonOK.UseVisualStyleBackColor = true;
			// 
			// _buttonCancel
			// 
			_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_buttonCancel.Location = new System.Drawing.Point(172, 41);
			_buttonCancel.Name = "_buttonCancel";
			_buttonCancel.Size = new System.Drawing.Size(75, 23);
			_buttonCancel.TabIndex = 6;
			_buttonCancel.Text = "&Cancel";
			_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// _comboBoxNewValue
			// 
			_comboBoxNewValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_comboBoxNewValue.FormattingEnabled = true;
			_comboBoxNewValue.Location = new System.Drawing.Point(15, 67);
			_comboBoxNewValue.Name = "_comboBoxNewValue";
			_comboBoxNewValue.Size = new System.Drawing.Size(151, 21);
			_comboBoxNewValue.TabIndex = 3;
			// 
			// _comboBoxAccessPath
			// 
			_comboBoxAccessPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_comboBoxAccessPath.FormattingEnabled = true;
			_comboBoxAccessPath.Location = new System.Drawing.Point(15, 25);
			_comboBoxAccessPath.Name = "_comboBoxAccessPath";
			_comboBoxAccessPath.Size = new System.Drawing.Size(151, 21);
			_comboBoxAccessPath.TabIndex = 1;
			// 
			// DlgCmdSetRTSettings
			// 
			this.AcceptButton = _buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = _buttonCancel;
			this.ClientSize = new System.Drawing.Size(259, 128);
			this.Controls.Add(_comboBoxAccessPath);
			this.Controls.Add(_comboBoxNewValue);
			this.Controls.Add(_buttonCancel);
			this.Controls.Add(_buttonOK);
			this.Controls.Add(_checkBoxReloadNow);
			this.Controls.Add(label2);
			this.Controls.Add(label1);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1275, 166);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(275, 166);
			this.Name = "DlgCmdSetRTSettings";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "SetRTSettings";
			this.ResumeLayout(false);
			this.PerformLayout();	
		}
		#endregion
	}
}
