namespace Solnolia.JVDotNetApplications.Dialogs.Properties.PageIDs
{
	partial class UCPropertyPagePageIDs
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
			components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			m_DataGridViewPageID = new System.Windows.Forms.DataGridView();
			iPageIDsSourceBindingSource = new System.Windows.Forms.BindingSource(components);
			PageName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ObjectIDOrg = new System.Windows.Forms.DataGridViewTextBoxColumn();
			ObjectID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			PageID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			STXReady = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			((System.ComponentModel.ISupportInitialize)m_DataGridViewPageID).BeginInit();
			((System.ComponentModel.ISupportInitialize)iPageIDsSourceBindingSource).BeginInit();
			SuspendLayout();
			// 
			// m_DataGridViewPageID
			// 
			m_DataGridViewPageID.AllowUserToAddRows = false;
			m_DataGridViewPageID.AllowUserToDeleteRows = false;
			m_DataGridViewPageID.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.Gainsboro;
			m_DataGridViewPageID.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			m_DataGridViewPageID.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			m_DataGridViewPageID.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			m_DataGridViewPageID.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { PageName, ObjectIDOrg, ObjectID, PageID, STXReady });
			m_DataGridViewPageID.Dock = System.Windows.Forms.DockStyle.Fill;
			m_DataGridViewPageID.Location = new System.Drawing.Point(0, 0);
			m_DataGridViewPageID.MultiSelect = false;
			m_DataGridViewPageID.Name = "m_DataGridViewPageID";
			m_DataGridViewPageID.Size = new System.Drawing.Size(260, 228);
			m_DataGridViewPageID.StandardTab = true;
			m_DataGridViewPageID.TabIndex = 0;
			m_DataGridViewPageID.VirtualMode = true;
			m_DataGridViewPageID.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(m_DataGridViewPageID_CellBeginEdit);
			m_DataGridViewPageID.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(m_DataGridViewPageID_CellEndEdit);
			m_DataGridViewPageID.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(m_DataGridViewPageID_CellValidating);
			// 
			// iPageIDsSourceBindingSource
			// 
			iPageIDsSourceBindingSource.DataSource = typeof(IPageIDsSource);
			// 
			// PageName
			// 
			PageName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			PageName.DataPropertyName = "ObjectName";
			PageName.HeaderText = "Page Name";
			PageName.Name = "PageName";
			PageName.ReadOnly = true;
			PageName.Width = 88;
			// 
			// ObjectIDOrg
			// 
			ObjectIDOrg.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			ObjectIDOrg.DataPropertyName = "JVSIDOrg";
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle3.Format = "F0";
			ObjectIDOrg.DefaultCellStyle = dataGridViewCellStyle3;
			ObjectIDOrg.HeaderText = "Object ID org.";
			ObjectIDOrg.Name = "ObjectIDOrg";
			ObjectIDOrg.ReadOnly = true;
			ObjectIDOrg.Visible = false;
			ObjectIDOrg.Width = 98;
			// 
			// ObjectID
			// 
			ObjectID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			ObjectID.DataPropertyName = "JVSID";
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle4.Format = "F0";
			ObjectID.DefaultCellStyle = dataGridViewCellStyle4;
			ObjectID.HeaderText = "Object ID";
			ObjectID.Name = "ObjectID";
			ObjectID.Width = 77;
			// 
			// PageID
			// 
			PageID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			PageID.DataPropertyName = "PageID";
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle5.Format = "F0";
			dataGridViewCellStyle5.NullValue = null;
			PageID.DefaultCellStyle = dataGridViewCellStyle5;
			PageID.HeaderText = "Page ID";
			PageID.Name = "PageID";
			PageID.Width = 71;
			// 
			// STXReady
			// 
			STXReady.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			STXReady.DataPropertyName = "STXReady";
			STXReady.FalseValue = "false";
			STXReady.HeaderText = "STX ready";
			STXReady.IndeterminateValue = "false";
			STXReady.Name = "STXReady";
			STXReady.ReadOnly = true;
			STXReady.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			STXReady.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			STXReady.TrueValue = "true";
			// 
			// UCPropertyPagePageIDs
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(m_DataGridViewPageID);
			Name = "UCPropertyPagePageIDs";
			Size = new System.Drawing.Size(260, 228);
			((System.ComponentModel.ISupportInitialize)m_DataGridViewPageID).EndInit();
			((System.ComponentModel.ISupportInitialize)iPageIDsSourceBindingSource).EndInit();
			ResumeLayout(false);
		}

		#endregion

		public System.Windows.Forms.DataGridView m_DataGridViewPageID;
		private System.Windows.Forms.BindingSource iPageIDsSourceBindingSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn PageName;
		private System.Windows.Forms.DataGridViewTextBoxColumn ObjectIDOrg;
		private System.Windows.Forms.DataGridViewTextBoxColumn ObjectID;
		private System.Windows.Forms.DataGridViewTextBoxColumn PageID;
		private System.Windows.Forms.DataGridViewCheckBoxColumn STXReady;
	}
}
