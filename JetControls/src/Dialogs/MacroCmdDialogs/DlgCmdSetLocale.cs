/*
 * Edits a locale-setting macro command line. On load it lists each project language as "Name -
 * (Locale ID = n)", fills the parameter combo box with the inherited parameters and local
 * variables, and preselects the first argument parsed from the existing command line. Clicking a
 * list entry copies its locale id into the combo box. OK rebuilds MacroCommandLine as the command
 * name followed by the combo box text in parentheses. OnLoad writes the entry text format and the
 * click handler parses it, so the two must change together.
 */
using System;
using System.Collections.Generic;

using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Conversion;

using Solnolia.JVWorkspaceModel.Workspace.Project;


namespace Solnolia.Controls.Dialogs.MacroCmdDialogs
{
	public class DlgCmdSetLocale : MacroCommandDialogBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label _labelLanguage;
		private System.Windows.Forms.ComboBox _comboBoxCommandParms;
		private System.Windows.Forms.Button _buttonOK;
		private System.Windows.Forms.Button _buttonCancel;
		private System.Windows.Forms.ListBox _listBoxLanguages;	


		#region Constructors & Destructors		
		public DlgCmdSetLocale(JVProjectItem projectItem, String macroCommandLine, List<String> parameterAndLocalVariables)
            : base(macroCommandLine, parameterAndLocalVariables)
        {
			ProjectItem = projectItem;
			InitializeComponent();

			_listBoxLanguages.Click += OnListBoxLanguagesClick;
			// Keeps the entries in the order GetProjectLanguages returns them.
			_listBoxLanguages.Sorted = false;
			
			_buttonOK.Click += OnButtonOKClick;
		}
		#endregion


		#region Properties
		public JVProjectItem ProjectItem { get; private set; }

		#endregion


		#region Methodes
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Without a project item nothing is listed or parsed, and the title stays as set in
			// InitializeComponent.
			if (ProjectItem == null)
			{
				return;
			}

			// Title
			this.Text = ResMacros.SETLOCALE;

			List<Solnolia.JVWorkspaceModel.ResourceManagement.ResourceLanguage> languages = ProjectItem.GetProjectLanguages();
			foreach (Solnolia.JVWorkspaceModel.ResourceManagement.ResourceLanguage language in languages)
			{
				_listBoxLanguages.Items.Add(String.Format("{0} - (Locale ID = {1})", language.Name, language.LocaleId));					
			}	
				
			foreach (String parameter in ParameterAndLocalVariables)
			{
				_comboBoxCommandParms.Items.Add(parameter);
			}	

			String param = null;
			// Example: the command name followed by "( 1031 )" loses the name to Replace, the
			// spaces and parentheses to Trim, and Split yields the single part "1031".
			String strParams = MacroCommandLine.Replace(ResMacros.SETLOCALE, String.Empty);
			strParams = strParams.Trim(new[] {' ', '(', ')'});
			String[] parms = strParams.Split(new[] {','});
			if (parms.Length >= 1)
			{
				param = parms[0].Trim(CharsToTrim);
				SetParameterInComboBox(_comboBoxCommandParms, param);
			}
				
			if (String.IsNullOrEmpty(param))
			{
				return;
			}

			// Inside the loop, UInt32.MaxValue counts as no usable id, and the method returns
			// before anything is selected.
			uint localeId = JVConvert.ToUInt(param, UInt32.MaxValue);
			foreach (Solnolia.JVWorkspaceModel.ResourceManagement.ResourceLanguage language in languages)
			{		
				if (localeId == UInt32.MaxValue)
				{
					return;
				}
					
				if (language.LocaleId == localeId)
				{
					// FindString returns the first entry that starts with the name, or -1 if none
					// does. Assigning -1 clears the selection.
					int findIndex = _listBoxLanguages.FindString(language.Name);
					_listBoxLanguages.SelectedIndex = findIndex;
				}
			}
		}

		private void OnListBoxLanguagesClick(object sender, EventArgs e)
		{
			if ((_listBoxLanguages.SelectedItem == null) 
				|| (String.IsNullOrEmpty(_listBoxLanguages.SelectedItem.ToString())))
			{
				return;
			}

			String comboBoxString = _listBoxLanguages.SelectedItem.ToString();

			// Example: for "German - (Locale ID = 1031)", the text after the marker is " 1031)",
			// and trimming spaces and ')' leaves "1031".
			String find = "Locale ID =";
			int startIndex = comboBoxString.IndexOf(find, StringComparison.Ordinal);	

			if (startIndex < 0)
			{
				return;
			}			

			String localeID = comboBoxString.Substring(startIndex + find.Length);
			localeID = localeID.Trim(new[] {' ', ')'});	
				
			SetParameterInComboBox(_comboBoxCommandParms, localeID);					
		}

		private void OnButtonOKClick(object sender, EventArgs e)
		{
			// Macro-Command-Line
			this.MacroCommandLine = ResMacros.SETLOCALE;

			// Parameter
			this.MacroCommandLine += "(";

			// Only the combo box text is written, so any further arguments in the original line
			// are dropped.
			AddParamToMacroLine(_comboBoxCommandParms.Text);
		
			this.MacroCommandLine += ")";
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
		/// </summary>
		private void InitializeComponent()
		{
			_labelLanguage = new System.Windows.Forms.Label();
			_comboBoxCommandParms = new System.Windows.Forms.ComboBox();
			_buttonOK = new System.Windows.Forms.Button();
			_buttonCancel = new System.Windows.Forms.Button();
			_listBoxLanguages = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// _labelLanguage
			//
			_labelLanguage.AutoSize = true;
			_labelLanguage.Location = new System.Drawing.Point(12, 9);
			_labelLanguage.Name = "_labelLanguage";
			_labelLanguage.Size = new System.Drawing.Size(58, 13);
			_labelLanguage.TabIndex = 0;
			_labelLanguage.Text = "Language:";
			// 
			// _comboBoxCommandParms
			// 
			_comboBoxCommandParms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_comboBoxCommandParms.FormattingEnabled = true;
			_comboBoxCommandParms.Location = new System.Drawing.Point(15, 26);
			_comboBoxCommandParms.Name = "_comboBoxCommandParms";
			_comboBoxCommandParms.Size = new System.Drawing.Size(176, 21);
			_comboBoxCommandParms.TabIndex = 1;				
			// 
			// _buttonOK
			//
			_buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			_buttonOK.Location = new System.Drawing.Point(197, 9);
			_buttonOK.Name = "_buttonOK";
			_buttonOK.Size = new System.Drawing.Size(75, 23);
			_buttonOK.TabIndex = 3;
			_buttonOK.Text = "&OK";
			_buttonOK.UseVisualStyleBackColor = true;
			// 
			// _buttonCancel
			//
			_buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_buttonCancel.Location = new System.Drawing.Point(197, 38);
			_buttonCancel.Name = "_buttonCancel";
			_buttonCancel.Size = new System.Drawing.Size(75, 23);
			_buttonCancel.TabIndex = 4;
			_buttonCancel.Text = "&Cancel";
			_buttonCancel.UseVisualStyleBackColor = true;
			// 
			// _listBoxLanguages
			//
			_listBoxLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			_listBoxLanguages.FormattingEnabled = true;
			_listBoxLanguages.Location = new System.Drawing.Point(15, 49);
			_listBoxLanguages.MinimumSize = new System.Drawing.Size(176, 95);
			_listBoxLanguages.Name = "_listBoxLanguages";
			_listBoxLanguages.Size = new System.Drawing.Size(176, 95);
			_listBoxLanguages.TabIndex = 2;											
			// 
			// DlgCmdSetLocale
			//
			this.AcceptButton = _buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = _buttonCancel;
			this.ClientSize = new System.Drawing.Size(284, 156);
			this.Controls.Add(_listBoxLanguages);
			this.Controls.Add(_buttonCancel);
			this.Controls.Add(_buttonOK);
			this.Controls.Add(_comboBoxCommandParms);
			this.Controls.Add(_labelLanguage);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgCmdSetLocale";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "SetLocale";
			this.ResumeLayout(false);
			this.PerformLayout();			
		}
		#endregion
	}
}
