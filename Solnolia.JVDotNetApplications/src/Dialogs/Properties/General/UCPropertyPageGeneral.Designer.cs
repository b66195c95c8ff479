namespace Solnolia.JVDotNetApplications.Dialogs.Properties.General
{
    partial class UCPropertyPageGeneral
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponentendesigner generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_LabelTargetPlatform = new System.Windows.Forms.Label();
            this.m_LabelLocation = new System.Windows.Forms.Label();
            this.m_LabelLastModified = new System.Windows.Forms.Label();
            this.m_GroupBoxGeneral = new System.Windows.Forms.GroupBox();
            this.m_CheckBoxNeedsAWorkingSet = new System.Windows.Forms.CheckBox();
            this.m_LineSeparatorNeedsWorkingSet = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.m_LineSeparator2 = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.m_LineSeparator1 = new Solnolia.Controls.UserControls.LineSeparator.LineSeparator();
            this.m_TextBoxLastModified = new System.Windows.Forms.TextBox();
            this.m_TextBoxLocation = new System.Windows.Forms.TextBox();
            this.m_TextBoxTargetPlatform = new System.Windows.Forms.TextBox();
            this.m_GroupBoxGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_LabelTargetPlatform
            // 
            this.m_LabelTargetPlatform.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LabelTargetPlatform.AutoSize = true;
            this.m_LabelTargetPlatform.Location = new System.Drawing.Point(6, 22);
            this.m_LabelTargetPlatform.Name = "m_LabelTargetPlatform";
            this.m_LabelTargetPlatform.Size = new System.Drawing.Size(82, 13);
            this.m_LabelTargetPlatform.TabIndex = 0;
            this.m_LabelTargetPlatform.Text = "Target Platform:";
            // 
            // m_LabelLocation
            // 
            this.m_LabelLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LabelLocation.AutoSize = true;
            this.m_LabelLocation.Location = new System.Drawing.Point(6, 69);
            this.m_LabelLocation.Name = "m_LabelLocation";
            this.m_LabelLocation.Size = new System.Drawing.Size(51, 13);
            this.m_LabelLocation.TabIndex = 3;
            this.m_LabelLocation.Text = "Location:";
            // 
            // m_LabelLastModified
            // 
            this.m_LabelLastModified.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LabelLastModified.AutoSize = true;
            this.m_LabelLastModified.Location = new System.Drawing.Point(6, 116);
            this.m_LabelLastModified.Name = "m_LabelLastModified";
            this.m_LabelLastModified.Size = new System.Drawing.Size(73, 13);
            this.m_LabelLastModified.TabIndex = 6;
            this.m_LabelLastModified.Text = "Last Modified:";
            // 
            // m_GroupBoxGeneral
            // 
            this.m_GroupBoxGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GroupBoxGeneral.Controls.Add(this.m_CheckBoxNeedsAWorkingSet);
            this.m_GroupBoxGeneral.Controls.Add(this.m_LineSeparatorNeedsWorkingSet);
            this.m_GroupBoxGeneral.Controls.Add(this.m_LineSeparator2);
            this.m_GroupBoxGeneral.Controls.Add(this.m_LineSeparator1);
            this.m_GroupBoxGeneral.Controls.Add(this.m_LabelLastModified);
            this.m_GroupBoxGeneral.Controls.Add(this.m_TextBoxLastModified);
            this.m_GroupBoxGeneral.Controls.Add(this.m_TextBoxLocation);
            this.m_GroupBoxGeneral.Controls.Add(this.m_TextBoxTargetPlatform);
            this.m_GroupBoxGeneral.Controls.Add(this.m_LabelTargetPlatform);
            this.m_GroupBoxGeneral.Controls.Add(this.m_LabelLocation);
            this.m_GroupBoxGeneral.Location = new System.Drawing.Point(0, 0);
            this.m_GroupBoxGeneral.Name = "m_GroupBoxGeneral";
            this.m_GroupBoxGeneral.Size = new System.Drawing.Size(372, 194);
            this.m_GroupBoxGeneral.TabIndex = 0;
            this.m_GroupBoxGeneral.TabStop = false;
            this.m_GroupBoxGeneral.Text = "General";
            // 
            // m_CheckBoxNeedsAWorkingSet
            // 
            this.m_CheckBoxNeedsAWorkingSet.AutoSize = true;
            this.m_CheckBoxNeedsAWorkingSet.Checked = true;
            this.m_CheckBoxNeedsAWorkingSet.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_CheckBoxNeedsAWorkingSet.Location = new System.Drawing.Point(11, 163);
            this.m_CheckBoxNeedsAWorkingSet.Name = "m_CheckBoxNeedsAWorkingSet";
            this.m_CheckBoxNeedsAWorkingSet.Size = new System.Drawing.Size(125, 17);
            this.m_CheckBoxNeedsAWorkingSet.TabIndex = 9;
            this.m_CheckBoxNeedsAWorkingSet.Text = "Needs a WorkingSet";
            this.m_CheckBoxNeedsAWorkingSet.UseVisualStyleBackColor = true;
            this.m_CheckBoxNeedsAWorkingSet.CheckedChanged += new System.EventHandler(this.CheckBoxNeedsAWorkingSetCheckedChanged);
            // 
            // m_LineSeparatorNeedsWorkingSet
            // 
            this.m_LineSeparatorNeedsWorkingSet.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LineSeparatorNeedsWorkingSet.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_LineSeparatorNeedsWorkingSet.Location = new System.Drawing.Point(9, 151);
            this.m_LineSeparatorNeedsWorkingSet.MaximumSize = new System.Drawing.Size(2000, 2);
            this.m_LineSeparatorNeedsWorkingSet.MinimumSize = new System.Drawing.Size(0, 2);
            this.m_LineSeparatorNeedsWorkingSet.Name = "m_LineSeparatorNeedsWorkingSet";
            this.m_LineSeparatorNeedsWorkingSet.Size = new System.Drawing.Size(348, 2);
            this.m_LineSeparatorNeedsWorkingSet.TabIndex = 8;
            // 
            // m_LineSeparator2
            // 
            this.m_LineSeparator2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LineSeparator2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_LineSeparator2.Location = new System.Drawing.Point(9, 104);
            this.m_LineSeparator2.MaximumSize = new System.Drawing.Size(2000, 2);
            this.m_LineSeparator2.MinimumSize = new System.Drawing.Size(0, 2);
            this.m_LineSeparator2.Name = "m_LineSeparator2";
            this.m_LineSeparator2.Size = new System.Drawing.Size(348, 2);
            this.m_LineSeparator2.TabIndex = 5;
            // 
            // m_LineSeparator1
            // 
            this.m_LineSeparator1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LineSeparator1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_LineSeparator1.Location = new System.Drawing.Point(9, 57);
            this.m_LineSeparator1.MaximumSize = new System.Drawing.Size(2000, 2);
            this.m_LineSeparator1.MinimumSize = new System.Drawing.Size(0, 2);
            this.m_LineSeparator1.Name = "m_LineSeparator1";
            this.m_LineSeparator1.Size = new System.Drawing.Size(348, 2);
            this.m_LineSeparator1.TabIndex = 2;
            // 
            // m_TextBoxLastModified
            // 
            this.m_TextBoxLastModified.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TextBoxLastModified.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TextBoxLastModified.Location = new System.Drawing.Point(9, 132);
            this.m_TextBoxLastModified.Name = "m_TextBoxLastModified";
            this.m_TextBoxLastModified.ReadOnly = true;
            this.m_TextBoxLastModified.Size = new System.Drawing.Size(348, 13);
            this.m_TextBoxLastModified.TabIndex = 7;
            this.m_TextBoxLastModified.TabStop = false;
            // 
            // m_TextBoxLocation
            // 
            this.m_TextBoxLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TextBoxLocation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TextBoxLocation.Location = new System.Drawing.Point(9, 85);
            this.m_TextBoxLocation.Name = "m_TextBoxLocation";
            this.m_TextBoxLocation.ReadOnly = true;
            this.m_TextBoxLocation.Size = new System.Drawing.Size(348, 13);
            this.m_TextBoxLocation.TabIndex = 4;
            this.m_TextBoxLocation.TabStop = false;
            // 
            // m_TextBoxTargetPlatform
            // 
            this.m_TextBoxTargetPlatform.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TextBoxTargetPlatform.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TextBoxTargetPlatform.Location = new System.Drawing.Point(9, 38);
            this.m_TextBoxTargetPlatform.Name = "m_TextBoxTargetPlatform";
            this.m_TextBoxTargetPlatform.ReadOnly = true;
            this.m_TextBoxTargetPlatform.Size = new System.Drawing.Size(348, 13);
            this.m_TextBoxTargetPlatform.TabIndex = 1;
            this.m_TextBoxTargetPlatform.TabStop = false;
            // 
            // UCPropertyPageGeneral
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_GroupBoxGeneral);
            this.Name = "UCPropertyPageGeneral";
            this.Size = new System.Drawing.Size(372, 194);
            this.m_GroupBoxGeneral.ResumeLayout(false);
            this.m_GroupBoxGeneral.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox m_TextBoxLastModified;
        private System.Windows.Forms.TextBox m_TextBoxLocation;
        private System.Windows.Forms.TextBox m_TextBoxTargetPlatform;
        private System.Windows.Forms.Label m_LabelTargetPlatform;
        private System.Windows.Forms.Label m_LabelLocation;
        private System.Windows.Forms.Label m_LabelLastModified;
        private System.Windows.Forms.GroupBox m_GroupBoxGeneral;
        private Controls.UserControls.LineSeparator.LineSeparator m_LineSeparator2;
        private Controls.UserControls.LineSeparator.LineSeparator m_LineSeparator1;
        private System.Windows.Forms.CheckBox m_CheckBoxNeedsAWorkingSet;
        private Controls.UserControls.LineSeparator.LineSeparator m_LineSeparatorNeedsWorkingSet;
    }
}
