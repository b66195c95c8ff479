#pragma warning disable 1591

#region


#endregion

namespace Solnolia.Controls.UserControls.ObjectPoolItemTextListBox
{
    public partial class ObjectPoolItemTextListBox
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._listBoxControl = new DevExpress.XtraEditors.ListBoxControl();
            this._toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._listBoxControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _listBoxControl
            // 
            this._listBoxControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listBoxControl.HotTrackItems = true;
            this._listBoxControl.Location = new System.Drawing.Point(0, 0);
            this._listBoxControl.Name = "_listBoxControl";
            this._listBoxControl.Size = new System.Drawing.Size(150, 150);
            this._listBoxControl.TabIndex = 0;
            // 
            // ObjectPoolItemTextListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._listBoxControl);
            this.Name = "ObjectPoolItemTextListBox";
            ((System.ComponentModel.ISupportInitialize)(this._listBoxControl)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private DevExpress.XtraEditors.ListBoxControl _listBoxControl;
        private DevExpress.Utils.ToolTipController _toolTipController;
    }
}
