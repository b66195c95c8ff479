namespace Solnolia.Controls.UserControls
{
partial class UCDisplayListView
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ListView listViewDisplays;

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
        this.listViewDisplays = new System.Windows.Forms.ListView();
        this.SuspendLayout();
        // 
        // listViewDisplays
        // 
        this.listViewDisplays.Dock = System.Windows.Forms.DockStyle.Fill;
        this.listViewDisplays.HideSelection = false;
        this.listViewDisplays.Location = new System.Drawing.Point(0, 0);
        this.listViewDisplays.MultiSelect = false;
        this.listViewDisplays.Name = "listViewDisplays";
        this.listViewDisplays.ShowGroups = false;
        this.listViewDisplays.Size = new System.Drawing.Size(524, 161);
        this.listViewDisplays.TabIndex = 0;
        this.listViewDisplays.UseCompatibleStateImageBehavior = false;
        // 
        // UCDisplayListView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.listViewDisplays);
        this.Name = "UCDisplayListView";
        this.Size = new System.Drawing.Size(524, 161);
        this.ResumeLayout(false);
    }
}
}
