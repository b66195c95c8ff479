namespace Solnolia.JVDotNetApplications.Dialogs.Properties.UserManagement
{
    partial class UCPropertyPageUserManagement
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
            this.components = new System.ComponentModel.Container();
            this.tableLayoutP1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_PanelDataGridView = new System.Windows.Forms.Panel();
            this.m_DataGridViewUsers = new System.Windows.Forms.DataGridView();
            this.m_BindingSourceUsers = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutP1.SuspendLayout();
            this.m_PanelDataGridView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BindingSourceUsers)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutP1
            // 
            this.tableLayoutP1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutP1.ColumnCount = 1;
            this.tableLayoutP1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutP1.Controls.Add(this.m_PanelDataGridView, 0, 0);
            this.tableLayoutP1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutP1.Name = "tableLayoutP1";
            this.tableLayoutP1.RowCount = 1;
            this.tableLayoutP1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutP1.Size = new System.Drawing.Size(534, 489);
            this.tableLayoutP1.TabIndex = 0;
            // 
            // m_PanelDataGridView
            // 
            this.m_PanelDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PanelDataGridView.Controls.Add(this.m_DataGridViewUsers);
            this.m_PanelDataGridView.Enabled = false;
            this.m_PanelDataGridView.Location = new System.Drawing.Point(0, 0);
            this.m_PanelDataGridView.Name = "m_PanelDataGridView";
            this.m_PanelDataGridView.Size = new System.Drawing.Size(534, 228);
            this.m_PanelDataGridView.TabIndex = 0;
            // 
            // m_DataGridViewUsers
            // 
            this.m_DataGridViewUsers.AllowUserToResizeRows = false;
            this.m_DataGridViewUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DataGridViewUsers.AutoGenerateColumns = false;
            this.m_DataGridViewUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewUsers.DataSource = this.m_BindingSourceUsers;
            this.m_DataGridViewUsers.Location = new System.Drawing.Point(0, 0);
            this.m_DataGridViewUsers.MultiSelect = false;
            this.m_DataGridViewUsers.Name = "m_DataGridViewUsers";
            this.m_DataGridViewUsers.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.m_DataGridViewUsers.RowTemplate.Height = 24;
            this.m_DataGridViewUsers.Size = new System.Drawing.Size(534, 228);
            this.m_DataGridViewUsers.TabIndex = 0;
            // 
            // m_BindingSourceUsers
            // 
            this.m_BindingSourceUsers.AllowNew = false;
            this.m_BindingSourceUsers.DataSource = typeof(Common.Contracts.DataTypes.User);
            // 
            // UCPropertyPageUserManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutP1);
            this.Name = "UCPropertyPageUserManagement";
            this.Size = new System.Drawing.Size(534, 489);
            this.tableLayoutP1.ResumeLayout(false);
            this.m_PanelDataGridView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_BindingSourceUsers)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutP1;
        private System.Windows.Forms.Panel m_PanelDataGridView;
        private System.Windows.Forms.DataGridView m_DataGridViewUsers;
        private System.Windows.Forms.BindingSource m_BindingSourceUsers;
    }
}
