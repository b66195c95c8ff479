namespace Solnolia.JVDotNetApplications.Dialogs
{
    partial class DlgUCSetCmdVariable
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxSource = new System.Windows.Forms.GroupBox();
            this.tbVariable = new System.Windows.Forms.TextBox();
            this.btnClearVariable = new System.Windows.Forms.Button();
            this.btnBrowseVariable = new System.Windows.Forms.Button();
            this.textBoxFixedVal = new System.Windows.Forms.TextBox();
            this.comboBoxLocalVar = new System.Windows.Forms.ComboBox();
            this.checkBoxTagVar = new System.Windows.Forms.CheckBox();
            this.checkBoxLocalVar = new System.Windows.Forms.CheckBox();
            this.checkBoxFixedVal = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.myToolTip = new System.Windows.Forms.ToolTip();
            this.groupBoxSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSource
            // 
            this.groupBoxSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSource.Controls.Add(this.tbVariable);
            this.groupBoxSource.Controls.Add(this.btnClearVariable);
            this.groupBoxSource.Controls.Add(this.btnBrowseVariable);
            this.groupBoxSource.Controls.Add(this.textBoxFixedVal);
            this.groupBoxSource.Controls.Add(this.comboBoxLocalVar);
            this.groupBoxSource.Controls.Add(this.checkBoxTagVar);
            this.groupBoxSource.Controls.Add(this.checkBoxLocalVar);
            this.groupBoxSource.Controls.Add(this.checkBoxFixedVal);
            this.groupBoxSource.Location = new System.Drawing.Point(3, 3);
            this.groupBoxSource.Name = "groupBoxSource";
            this.groupBoxSource.Size = new System.Drawing.Size(240, 242);
            this.groupBoxSource.TabIndex = 0;
            this.groupBoxSource.TabStop = false;
            this.groupBoxSource.Text = "Select a source";
            // 
            // tbVariable
            // 
            this.tbVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbVariable.BackColor = System.Drawing.SystemColors.Window;
            this.tbVariable.Location = new System.Drawing.Point(23, 189);
            this.tbVariable.Name = "tbVariable";
            this.tbVariable.ReadOnly = true;
            this.tbVariable.Size = new System.Drawing.Size(157, 20);
            this.tbVariable.TabIndex = 29;
            // 
            // btnClearVariable
            // 
            this.btnClearVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearVariable.ForeColor = System.Drawing.Color.DarkRed;
            this.btnClearVariable.Location = new System.Drawing.Point(203, 187);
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
            this.btnBrowseVariable.Location = new System.Drawing.Point(180, 187);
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
            this.textBoxFixedVal.Size = new System.Drawing.Size(198, 20);
            this.textBoxFixedVal.TabIndex = 3;
            this.textBoxFixedVal.Enter += new System.EventHandler(this.TextBoxFixedValEnter);
            // 
            // comboBoxLocalVar
            // 
            this.comboBoxLocalVar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxLocalVar.FormattingEnabled = true;
            this.comboBoxLocalVar.Location = new System.Drawing.Point(23, 117);
            this.comboBoxLocalVar.Name = "comboBoxLocalVar";
            this.comboBoxLocalVar.Size = new System.Drawing.Size(198, 21);
            this.comboBoxLocalVar.TabIndex = 4;
            this.comboBoxLocalVar.Enter += new System.EventHandler(this.ComboBoxLocalVarEnter);
            // 
            // checkBoxTagVar
            // 
            this.checkBoxTagVar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxTagVar.AutoSize = true;
            this.checkBoxTagVar.Location = new System.Drawing.Point(8, 166);
            this.checkBoxTagVar.Name = "checkBoxTagVar";
            this.checkBoxTagVar.Size = new System.Drawing.Size(64, 17);
            this.checkBoxTagVar.TabIndex = 2;
            this.checkBoxTagVar.Text = "&Variable";
            this.checkBoxTagVar.UseVisualStyleBackColor = true;
            this.checkBoxTagVar.CheckedChanged += new System.EventHandler(this.CheckBoxTagVarCheckedChanged);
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
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(87, 251);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(168, 251);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // DlgUCSetCmdVariable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBoxSource);
            this.MinimumSize = new System.Drawing.Size(205, 260);
            this.Name = "DlgUCSetCmdVariable";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(249, 280);
            this.groupBoxSource.ResumeLayout(false);
            this.groupBoxSource.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion        

        private System.Windows.Forms.GroupBox groupBoxSource;
        private System.Windows.Forms.CheckBox checkBoxTagVar;
        private System.Windows.Forms.CheckBox checkBoxLocalVar;
        private System.Windows.Forms.CheckBox checkBoxFixedVal;
        private System.Windows.Forms.TextBox textBoxFixedVal;
        private System.Windows.Forms.ComboBox comboBoxLocalVar;
        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox tbVariable;
        private System.Windows.Forms.Button btnClearVariable;
        private System.Windows.Forms.Button btnBrowseVariable;
        private System.Windows.Forms.ToolTip myToolTip;
    }
}
