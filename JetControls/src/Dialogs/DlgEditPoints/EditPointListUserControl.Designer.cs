namespace Solnolia.Controls.Dialogs.DlgEditPoints
{
    partial class EditPointListUserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._pointListGrid = new PointListGrid();
            this.SuspendLayout();
            // 
            // _pointListGrid
            // 
            this._pointListGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pointListGrid.IsVectorPlatform = false;
            this._pointListGrid.Location = new System.Drawing.Point(0, 0);
            this._pointListGrid.MinPointCount = 0;
            this._pointListGrid.Name = "_pointListGrid";
            this._pointListGrid.Size = new System.Drawing.Size(250, 119);
            this._pointListGrid.TabIndex = 5;
            // 
            // EditPointListUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._pointListGrid);
            this.MinimumSize = new System.Drawing.Size(250, 119);
            this.Name = "EditPointListUserControl";
            this.Size = new System.Drawing.Size(250, 119);
            this.ResumeLayout(false);
        }

        private PointListGrid _pointListGrid;
    }
}
