namespace Solnolia.Controls.Dialogs.AddEventISO
{
    partial class DlgISOAddEvent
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            dlgUCAddEvent1 = new UCAddEvent();
            SuspendLayout();
            // 
            // dlgUCAddEvent1
            // 
            dlgUCAddEvent1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dlgUCAddEvent1.Location = new System.Drawing.Point(7, 7);
            dlgUCAddEvent1.Name = "dlgUCAddEvent1";
            dlgUCAddEvent1.Size = new System.Drawing.Size(399, 255);
            dlgUCAddEvent1.TabIndex = 0;
            // 
            // DlgISOAddEvent
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(407, 264);
            Controls.Add(dlgUCAddEvent1);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(415, 291);
            Name = "DlgISOAddEvent";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Add Event";
            ResumeLayout(false);
        }
        #endregion

        private UCAddEvent dlgUCAddEvent1;
    }
}
