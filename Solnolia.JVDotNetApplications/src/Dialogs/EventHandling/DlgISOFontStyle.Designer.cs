namespace Solnolia.JVDotNetApplications.Dialogs.EventHandling
{
    partial class DlgISOFontStyle
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.checkBoxBit_1 = new System.Windows.Forms.CheckBox();
            this.checkBoxBit_2 = new System.Windows.Forms.CheckBox();
            this.checkBoxBit_4 = new System.Windows.Forms.CheckBox();
            this.checkBoxBit_5 = new System.Windows.Forms.CheckBox();
            this.checkBoxBit_6 = new System.Windows.Forms.CheckBox();
            this.checkBoxBit_0 = new System.Windows.Forms.CheckBox();
            this.checkBoxBit_3 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(159, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(159, 36);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_1
            // 
            this.checkBoxBit_1.AutoSize = true;
            this.checkBoxBit_1.Location = new System.Drawing.Point(17, 37);
            this.checkBoxBit_1.Name = "checkBoxBit_1";
            this.checkBoxBit_1.Size = new System.Drawing.Size(84, 17);
            this.checkBoxBit_1.TabIndex = 1;
            this.checkBoxBit_1.Text = "&Crossed Out";
            this.checkBoxBit_1.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_2
            // 
            this.checkBoxBit_2.AutoSize = true;
            this.checkBoxBit_2.Location = new System.Drawing.Point(17, 60);
            this.checkBoxBit_2.Name = "checkBoxBit_2";
            this.checkBoxBit_2.Size = new System.Drawing.Size(71, 17);
            this.checkBoxBit_2.TabIndex = 2;
            this.checkBoxBit_2.Text = "&Underline";
            this.checkBoxBit_2.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_4
            // 
            this.checkBoxBit_4.AutoSize = true;
            this.checkBoxBit_4.Location = new System.Drawing.Point(17, 106);
            this.checkBoxBit_4.Name = "checkBoxBit_4";
            this.checkBoxBit_4.Size = new System.Drawing.Size(65, 17);
            this.checkBoxBit_4.TabIndex = 4;
            this.checkBoxBit_4.Text = "In&verted";
            this.checkBoxBit_4.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_5
            // 
            this.checkBoxBit_5.AutoSize = true;
            this.checkBoxBit_5.Location = new System.Drawing.Point(17, 129);
            this.checkBoxBit_5.Name = "checkBoxBit_5";
            this.checkBoxBit_5.Size = new System.Drawing.Size(93, 17);
            this.checkBoxBit_5.TabIndex = 5;
            this.checkBoxBit_5.Text = "&Flash Inverted";
            this.checkBoxBit_5.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_6
            // 
            this.checkBoxBit_6.AutoSize = true;
            this.checkBoxBit_6.Location = new System.Drawing.Point(17, 152);
            this.checkBoxBit_6.Name = "checkBoxBit_6";
            this.checkBoxBit_6.Size = new System.Drawing.Size(88, 17);
            this.checkBoxBit_6.TabIndex = 6;
            this.checkBoxBit_6.Text = "Flash &Hidden";
            this.checkBoxBit_6.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_0
            // 
            this.checkBoxBit_0.AutoSize = true;
            this.checkBoxBit_0.Location = new System.Drawing.Point(17, 14);
            this.checkBoxBit_0.Name = "checkBoxBit_0";
            this.checkBoxBit_0.Size = new System.Drawing.Size(47, 17);
            this.checkBoxBit_0.TabIndex = 0;
            this.checkBoxBit_0.Text = "&Bold";
            this.checkBoxBit_0.UseVisualStyleBackColor = true;
            // 
            // checkBoxBit_3
            // 
            this.checkBoxBit_3.AutoSize = true;
            this.checkBoxBit_3.Location = new System.Drawing.Point(17, 83);
            this.checkBoxBit_3.Name = "checkBoxBit_3";
            this.checkBoxBit_3.Size = new System.Drawing.Size(48, 17);
            this.checkBoxBit_3.TabIndex = 3;
            this.checkBoxBit_3.Text = "&Italic";
            this.checkBoxBit_3.UseVisualStyleBackColor = true;
            // 
            // DlgISOFontStyle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxBit_6);
            this.Controls.Add(this.checkBoxBit_5);
            this.Controls.Add(this.checkBoxBit_4);
            this.Controls.Add(this.checkBoxBit_3);
            this.Controls.Add(this.checkBoxBit_2);
            this.Controls.Add(this.checkBoxBit_0);
            this.Controls.Add(this.checkBoxBit_1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "DlgISOFontStyle";
            this.Size = new System.Drawing.Size(246, 184);
            this.Load += new System.EventHandler(this.DlgISOFontStyle_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public System.Windows.Forms.Button btnOK;
        public System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox checkBoxBit_1;
        private System.Windows.Forms.CheckBox checkBoxBit_2;
        private System.Windows.Forms.CheckBox checkBoxBit_4;
        private System.Windows.Forms.CheckBox checkBoxBit_5;
        private System.Windows.Forms.CheckBox checkBoxBit_6;
        private System.Windows.Forms.CheckBox checkBoxBit_0;
        private System.Windows.Forms.CheckBox checkBoxBit_3;
    }
}
