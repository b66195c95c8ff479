using System.ComponentModel;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs
{
    partial class JetColorDialog
    {
        #region Components

        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelColors;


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

        #region Vom Windows Form-Designer generierter Code
        private void InitializeComponent()
        {
            _flowLayoutPanelColors = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // _flowLayoutPanelColors
            // 
            this._flowLayoutPanelColors.AutoSize = true;
            this._flowLayoutPanelColors.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelColors.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanelColors.Location = new System.Drawing.Point(0, 0);
            this._flowLayoutPanelColors.Name = "_flowLayoutPanelColors";
            this._flowLayoutPanelColors.Size = new System.Drawing.Size(93, 12);
            this._flowLayoutPanelColors.TabIndex = 2;
            // 
            // JetColorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(93, 12);
            this.Controls.Add(this._flowLayoutPanelColors);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JetColorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select A Color";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
