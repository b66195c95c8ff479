/*
 * Edits a registry-value macro command with three arguments: a key listed from
 * RegistryKeyForMacroCommandConfig, a new value offered from the parameters and local variables,
 * and a save flag. OnLoad fills both combo boxes and preselects the first key. It overwrites all
 * three fields from the existing line only when that line splits into at least three
 * comma-separated parts. OK rebuilds the line as the command name followed by
 * ("key",value,true|false).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.Contracts.Conversion;


namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
    public class DlgCmdSetRegistryValue : MacroCommandDialogBase
	{		
		private System.ComponentModel.IContainer components;
		private Label label1;
		private ComboBox _comboBoxRegistryKey;
		private Label label2;
		private ComboBox _comboBoxNewValue;
		private CheckBox _checkBoxSaveRegistry;
		private Button _buttonCancel;
		private Button _buttonOK;


		#region Constructors & Destructors
		public DlgCmdSetRegistryValue(String macroCommandLine, List<String> parameterAndLocalVariables)
			: base(macroCommandLine, parameterAndLocalVariables)
		{
			InitializeComponent();

			_buttonOK.Click += OnButtonOkClick;			
		}
		#endregion


		#region Methodes
		protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
			RegistryKeyForMacroCommandConfig registryKeysForMarcoCommand = new RegistryKeyForMacroCommandConfig();
			foreach (String registryKey in registryKeysForMarcoCommand)
			{
				_comboBoxRegistryKey.Items.Add(registryKey);
			}

			// A new command starts with the first listed key. A parsed line then replaces it
			// through SetParameterInComboBox.
			if (_comboBoxRegistryKey.Items.Count > 0)
			{
				_comboBoxRegistryKey.SelectedIndex = 0;
			}

			foreach (String parameter in ParameterAndLocalVariables)
			{
				_comboBoxNewValue.Items.Add(parameter);
			}	

			String strParams = MacroCommandLine.Replace(ResMacros.SETREGISTRYVALUE, string.Empty);
			strParams = strParams.Trim(new[] {' ', '(', ')'});
			String[] parms = strParams.Split(new[] {','});
			// With fewer than three parts, the preselected key, an empty value and an unchecked
			// flag remain.
			if (parms.Length >= 3)
			{
				SetParameterInComboBox(_comboBoxRegistryKey,  parms[0].Trim(CharsToTrim));
				SetParameterInComboBox(_comboBoxNewValue, parms[1].Trim(CharsToTrim));
				_checkBoxSaveRegistry.Checked = JVConvert.toBool(parms[2], false);
			}
        }

		private void OnButtonOkClick(object sender, EventArgs e)
		{
			// Macro-Command-Line
			MacroCommandLine = ResMacros.SETREGISTRYVALUE;

			// Parameter
			MacroCommandLine += "(";

			// Both texts are trimmed with CharsToTrim, the same trim OnLoad applies when reading
			// arguments, before the key is wrapped in quotes.
			MacroCommandLine += "\"" + _comboBoxRegistryKey.Text.Trim(CharsToTrim) + "\"";
			MacroCommandLine += ",";
			AddParamToMacroLine(_comboBoxNewValue.Text.Trim(CharsToTrim));
			MacroCommandLine += ",";
			// The save flag is written as a bare true or false literal, the form OnLoad reads back
			// from the third part.
			MacroCommandLine += _checkBoxSaveRegistry.Checked ? "true" : "false";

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

		/// <summary>
		/// Because OK and Cancel are the AcceptButton and CancelButton, Enter and Esc trigger them.
		/// Their DialogResult values close the form.
		/// </summary>
		private void InitializeComponent()
		{
			label1 = new Label();
			_comboBoxRegistryKey = new ComboBox();
			label2 = new Label();
			_comboBoxNewValue = new ComboBox();
			_checkBoxSaveRegistry = new CheckBox();
			_buttonCancel = new Button();
			_buttonOK = new Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(13, 13);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(28, 13);
			label1.TabIndex = 0;
			label1.Text = "Key:";
			// 
			// _comboBoxRegistryKey
			// 
			_comboBoxRegistryKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_comboBoxRegistryKey.FormattingEnabled = true;
			_comboBoxRegistryKey.Location = new System.Drawing.Point(16, 29);
			_comboBoxRegistryKey.Name = "_comboBoxRegistryKey";
			_comboBoxRegistryKey.Size = new System.Drawing.Size(379, 21);
			_comboBoxRegistryKey.TabIndex = 1;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(13, 63);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(62, 13);
			label2.TabIndex = 2;
			label2.Text = "New Value:";
			// 
			// _comboBoxNewValue
			// 
			_comboBoxNewValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_comboBoxNewValue.FormattingEnabled = true;
			_comboBoxNewValue.Location = new System.Drawing.Point(16, 79);
			_comboBoxNewValue.Name = "_comboBoxNewValue";
			_comboBoxNewValue.Size = new System.Drawing.Size(379, 21);
			_comboBoxNewValue.TabIndex = 3;
			// 
			// _checkBoxSaveRegistry
			// 
			_checkBoxSaveRegistry.AutoSize = true;
			_checkBoxSaveRegistry.Location = new System.Drawing.Point(16, 116);
			_checkBoxSaveRegistry.Name = "_checkBoxSaveRegistry";
			_checkBoxSaveRegistry.Size = new System.Drawing.Size(92, 17);
			_checkBoxSaveRegistry.TabIndex = 4;
			_checkBoxSaveRegistry.Text = "Save Registry";
			_checkBoxSaveRegistry.UseVisualStyleBackColor = true;
			// 
			// _buttonCancel
			// 
			_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_buttonCancel.Location = new System.Drawing.Point(401, 41);
			_buttonCancel.Name = "_buttonCancel";
			_buttonCancel.Size = new System.Drawing.Size(75, 23);
			_buttonCancel.TabIndex = 6;
			_buttonCancel.Text = "&Cancel";
			_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// _buttonOK
			// 
			_buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			_buttonOK.Location = new System.Drawing.Point(401, 12);
			_buttonOK.Name = "_buttonOK";
			_buttonOK.Size = new System.Drawing.Size(75, 23);
			_buttonOK.TabIndex = 5;
			_buttonOK.Text = "&OK";
			_buttonOK.UseVisualStyleBackColor = true;
			// 
			// DlgCmdSetRegistryValue
			// 
			this.AcceptButton = _buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = _buttonCancel;
			this.ClientSize = new System.Drawing.Size(488, 145);
			this.Controls.Add(_buttonCancel);
			this.Controls.Add(_buttonOK);
			this.Controls.Add(_checkBoxSaveRegistry);
			this.Controls.Add(_comboBoxNewValue);
			this.Controls.Add(label2);
			this.Controls.Add(_comboBoxRegistryKey);
			this.Controls.Add(label1);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1526, 183);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(275, 183);
			this.Name = "DlgCmdSetRegistryValue";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SetRegistryValue";
			this.ResumeLayout(false);
			this.PerformLayout();			
		}
		#endregion

	}
}
