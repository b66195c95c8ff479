namespace Solnolia.JVDotNetApplications.Dialogs.Properties.ObjectTemplates
{
  partial class UCPropertyPageObjectTemplates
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
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
      this.m_DataGridViewObjectTemplates = new System.Windows.Forms.DataGridView();
      this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.StartID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.MaxID = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.NameFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Hidden = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.ReadOnly = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._lablePrefixForObjectTemplates = new System.Windows.Forms.Label();
      this.TextBoxPrefixForObjectTemplates = new System.Windows.Forms.TextBox();
      this._errorProviderTextBox = new System.Windows.Forms.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewObjectTemplates)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProviderTextBox)).BeginInit();
      this.SuspendLayout();
      // 
      // m_DataGridViewObjectTemplates
      // 
      this.m_DataGridViewObjectTemplates.AllowUserToAddRows = false;
      this.m_DataGridViewObjectTemplates.AllowUserToDeleteRows = false;
      this.m_DataGridViewObjectTemplates.AllowUserToResizeRows = false;
      dataGridViewCellStyle3.BackColor = System.Drawing.Color.Gainsboro;
      this.m_DataGridViewObjectTemplates.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
      this.m_DataGridViewObjectTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_DataGridViewObjectTemplates.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_DataGridViewObjectTemplates.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Type,
            this.StartID,
            this.MaxID,
            this.NameFormat,
            this.Hidden,
            this.ReadOnly});
      this.m_DataGridViewObjectTemplates.Location = new System.Drawing.Point(0, 54);
      this.m_DataGridViewObjectTemplates.Margin = new System.Windows.Forms.Padding(6);
      this.m_DataGridViewObjectTemplates.MultiSelect = false;
      this.m_DataGridViewObjectTemplates.Name = "m_DataGridViewObjectTemplates";
      this.m_DataGridViewObjectTemplates.RowHeadersWidth = 72;
      this.m_DataGridViewObjectTemplates.Size = new System.Drawing.Size(517, 402);
      this.m_DataGridViewObjectTemplates.StandardTab = true;
      this.m_DataGridViewObjectTemplates.TabIndex = 2;
      this.m_DataGridViewObjectTemplates.VirtualMode = true;
      this.m_DataGridViewObjectTemplates.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewObjectTemplatesCellEndEdit);
      this.m_DataGridViewObjectTemplates.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.DataGridViewObjectTemplatesCellValidating);
      this.m_DataGridViewObjectTemplates.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.DataGridViewObjectTemplatesDataBindingComplete);
      // 
      // Type
      // 
      this.Type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.Type.DataPropertyName = "TypeName";
      this.Type.HeaderText = "Type";
      this.Type.MinimumWidth = 9;
      this.Type.Name = "Type";
      this.Type.ReadOnly = true;
      this.Type.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.Type.Width = 63;
      // 
      // StartID
      // 
      this.StartID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.StartID.DataPropertyName = "StartID";
      dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
      dataGridViewCellStyle4.Format = "F0";
      dataGridViewCellStyle4.NullValue = null;
      this.StartID.DefaultCellStyle = dataGridViewCellStyle4;
      this.StartID.HeaderText = "Start ID";
      this.StartID.MinimumWidth = 9;
      this.StartID.Name = "StartID";
      this.StartID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.StartID.Width = 83;
      // 
      // MaxID
      // 
      this.MaxID.DataPropertyName = "MaxID";
      dataGridViewCellStyle5.NullValue = "0";
      this.MaxID.DefaultCellStyle = dataGridViewCellStyle5;
      this.MaxID.HeaderText = "Max. ID";
      this.MaxID.MinimumWidth = 9;
      this.MaxID.Name = "MaxID";
      this.MaxID.ReadOnly = true;
      this.MaxID.Visible = false;
      this.MaxID.Width = 175;
      // 
      // NameFormat
      // 
      this.NameFormat.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.NameFormat.DataPropertyName = "FmtStr";
      this.NameFormat.HeaderText = "Name Format";
      this.NameFormat.MinimumWidth = 9;
      this.NameFormat.Name = "NameFormat";
      this.NameFormat.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Hidden
      // 
      this.Hidden.DataPropertyName = "Hidden";
      this.Hidden.HeaderText = "Hidden";
      this.Hidden.MinimumWidth = 9;
      this.Hidden.Name = "Hidden";
      this.Hidden.ReadOnly = true;
      this.Hidden.Visible = false;
      this.Hidden.Width = 175;
      // 
      // ReadOnly
      // 
      this.ReadOnly.DataPropertyName = "ReadOnly";
      this.ReadOnly.HeaderText = "Read Only";
      this.ReadOnly.MinimumWidth = 9;
      this.ReadOnly.Name = "ReadOnly";
      this.ReadOnly.ReadOnly = true;
      this.ReadOnly.Visible = false;
      this.ReadOnly.Width = 175;
      // 
      // _lablePrefixForObjectTemplates
      // 
      this._lablePrefixForObjectTemplates.AutoSize = true;
      this._lablePrefixForObjectTemplates.Location = new System.Drawing.Point(6, 11);
      this._lablePrefixForObjectTemplates.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
      this._lablePrefixForObjectTemplates.Name = "_lablePrefixForObjectTemplates";
      this._lablePrefixForObjectTemplates.Size = new System.Drawing.Size(260, 25);
      this._lablePrefixForObjectTemplates.TabIndex = 0;
      this._lablePrefixForObjectTemplates.Text = "Prefix For Object Templates:";
      this._lablePrefixForObjectTemplates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // TextBoxPrefixForObjectTemplates
      // 
      this.TextBoxPrefixForObjectTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this._errorProviderTextBox.SetIconAlignment(this.TextBoxPrefixForObjectTemplates, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
      this._errorProviderTextBox.SetIconPadding(this.TextBoxPrefixForObjectTemplates, 5);
      this.TextBoxPrefixForObjectTemplates.Location = new System.Drawing.Point(278, 6);
      this.TextBoxPrefixForObjectTemplates.Margin = new System.Windows.Forms.Padding(6);
      this.TextBoxPrefixForObjectTemplates.Name = "TextBoxPrefixForObjectTemplates";
      this.TextBoxPrefixForObjectTemplates.Size = new System.Drawing.Size(239, 29);
      this.TextBoxPrefixForObjectTemplates.TabIndex = 1;
      this.TextBoxPrefixForObjectTemplates.TextChanged += new System.EventHandler(this.TextBoxPrefixForObjectTemplates_TextChanged);
      this.TextBoxPrefixForObjectTemplates.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxPrefixForObjectTemplates_Validating);
      // 
      // _errorProviderTextBox
      // 
      this._errorProviderTextBox.ContainerControl = this;
      this._errorProviderTextBox.DataMember = "";
      // 
      // UCPropertyPageObjectTemplates
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CausesValidation = false;
      this.Controls.Add(this.TextBoxPrefixForObjectTemplates);
      this.Controls.Add(this._lablePrefixForObjectTemplates);
      this.Controls.Add(this.m_DataGridViewObjectTemplates);
      this.Margin = new System.Windows.Forms.Padding(6);
      this.Name = "UCPropertyPageObjectTemplates";
      this.Size = new System.Drawing.Size(523, 456);
      ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewObjectTemplates)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._errorProviderTextBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
    public System.Windows.Forms.DataGridView m_DataGridViewObjectTemplates;
    private System.Windows.Forms.DataGridViewTextBoxColumn Type;
    private System.Windows.Forms.DataGridViewTextBoxColumn StartID;
    private System.Windows.Forms.DataGridViewTextBoxColumn MaxID;
    private System.Windows.Forms.DataGridViewTextBoxColumn NameFormat;
    private System.Windows.Forms.DataGridViewTextBoxColumn Hidden;
    private System.Windows.Forms.DataGridViewTextBoxColumn ReadOnly;
    private System.Windows.Forms.Label _lablePrefixForObjectTemplates;

    public System.Windows.Forms.TextBox TextBoxPrefixForObjectTemplates;
    private System.Windows.Forms.ErrorProvider _errorProviderTextBox;
  }
}
