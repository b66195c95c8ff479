namespace Solnolia.JVDotNetApplications.Dialogs.Properties.Notifications
{
    partial class UCPropertyPageNotifications
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_PropertyGridNotifications = new Solnolia.Controls.UserControls.PropertyGrid.JVPropertyGridControl();
            this.SuspendLayout();
            // 
            // m_PropertyGridNotifications
            // 
            this.m_PropertyGridNotifications.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PropertyGridNotifications.Location = new System.Drawing.Point(0, 0);
            this.m_PropertyGridNotifications.Name = "m_PropertyGridNotifications";
            this.m_PropertyGridNotifications.Size = new System.Drawing.Size(364, 220);
            this.m_PropertyGridNotifications.TabIndex = 1;
            // 
            // UCPropertyPageNotifications
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_PropertyGridNotifications);
            this.Name = "UCPropertyPageNotifications";
            this.Size = new System.Drawing.Size(364, 220);
            this.ResumeLayout(false);

        }

        #endregion

        public Solnolia.Controls.UserControls.PropertyGrid.JVPropertyGridControl m_PropertyGridNotifications;
    }
}
