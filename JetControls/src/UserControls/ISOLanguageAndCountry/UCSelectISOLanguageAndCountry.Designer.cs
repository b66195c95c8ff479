using Solnolia.Controls.DevExpressExtensions.XtraGrid;

namespace Solnolia.Controls.UserControls.ISOLanguageAndCountry
{
	partial class UCSelectISOLanguageAndCountry
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._jvGridControl = new JVGridControl();
			this._jvGridView = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
			this._gridColumnSelected = new DevExpress.XtraGrid.Columns.GridColumn();
			this._repositoryItemCheckEdit = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this._gridColumnCode = new DevExpress.XtraGrid.Columns.GridColumn();
			this._gridColumnName = new DevExpress.XtraGrid.Columns.GridColumn();
			((System.ComponentModel.ISupportInitialize)(this._jvGridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._jvGridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// _jvGridControl
			// 
			this._jvGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// 
			// 
			this._jvGridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
			this._jvGridControl.Location = new System.Drawing.Point(0, 0);
			this._jvGridControl.MainView = this._jvGridView;
			this._jvGridControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this._jvGridControl.Name = "_jvGridControl";
			this._jvGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemCheckEdit});
			this._jvGridControl.Size = new System.Drawing.Size(464, 462);
			this._jvGridControl.TabIndex = 1;
			this._jvGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._jvGridView});
			// 
			// _jvGridView
			// 
			this._jvGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
			this._jvGridView.Appearance.EvenRow.Options.UseBackColor = true;
			this._jvGridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this._gridColumnSelected,
            this._gridColumnCode,
            this._gridColumnName});
			this._jvGridView.CustomizationFormOwner = null;
			this._jvGridView.GridControl = this._jvGridControl;
			this._jvGridView.Name = "_jvGridView";
			this._jvGridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
			this._jvGridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
			this._jvGridView.OptionsCustomization.AllowColumnMoving = false;
			this._jvGridView.OptionsCustomization.AllowGroup = false;
			this._jvGridView.OptionsCustomization.AllowQuickHideColumns = false;
			this._jvGridView.OptionsFind.AllowFindPanel = false;
			this._jvGridView.OptionsFind.AlwaysVisible = true;
			this._jvGridView.OptionsFind.FindFilterColumns = "Code;Name;";
			this._jvGridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this._jvGridView.OptionsSelection.InvertSelection = true;
			this._jvGridView.OptionsMenu.EnableGroupPanelMenu = false;
			this._jvGridView.OptionsView.EnableAppearanceEvenRow = true;
			this._jvGridView.OptionsView.ShowGroupPanel = false;
			this._jvGridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler( this.JVGridViewPopupMenuShowing );
			this._jvGridView.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler( this.JVGridViewCustomUnboundColumnData );
			// 
			// _gridColumnSelected
			// 
			this._gridColumnSelected.ColumnEdit = this._repositoryItemCheckEdit;
			this._gridColumnSelected.FieldName = "Selected";
			this._gridColumnSelected.Name = "_gridColumnSelected";
			this._gridColumnSelected.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
			this._gridColumnSelected.OptionsColumn.AllowMove = false;
			this._gridColumnSelected.OptionsColumn.AllowShowHide = false;
			this._gridColumnSelected.OptionsColumn.AllowSize = false;
			this._gridColumnSelected.OptionsColumn.FixedWidth = true;
			this._gridColumnSelected.OptionsColumn.ShowCaption = false;
			this._gridColumnSelected.OptionsColumn.TabStop = false;
			this._gridColumnSelected.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
			this._gridColumnSelected.Visible = true;
			this._gridColumnSelected.VisibleIndex = 0;
			this._gridColumnSelected.Width = 25;
			// 
			// _repositoryItemCheckEdit
			// 
			this._repositoryItemCheckEdit.AutoHeight = false;
			this._repositoryItemCheckEdit.Caption = "Check";
			this._repositoryItemCheckEdit.Name = "_repositoryItemCheckEdit";
			this._repositoryItemCheckEdit.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
			// 
			// _gridColumnCode
			// 
			this._gridColumnCode.FieldName = "Code";
			this._gridColumnCode.Name = "_gridColumnCode";
			this._gridColumnCode.OptionsColumn.AllowEdit = false;
			this._gridColumnCode.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
			this._gridColumnCode.OptionsColumn.AllowMove = false;
			this._gridColumnCode.OptionsColumn.AllowShowHide = false;
			this._gridColumnCode.OptionsColumn.FixedWidth = true;
			this._gridColumnCode.OptionsColumn.ReadOnly = true;
			this._gridColumnCode.OptionsColumn.TabStop = false;
			this._gridColumnCode.Visible = true;
			this._gridColumnCode.VisibleIndex = 1;
			this._gridColumnCode.Width = 81;
			// 
			// _gridColumnName
			// 
			this._gridColumnName.FieldName = "Name";
			this._gridColumnName.Name = "_gridColumnName";
			this._gridColumnName.OptionsColumn.AllowEdit = false;
			this._gridColumnName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
			this._gridColumnName.OptionsColumn.AllowMove = false;
			this._gridColumnName.OptionsColumn.AllowShowHide = false;
			this._gridColumnName.OptionsColumn.ReadOnly = true;
			this._gridColumnName.OptionsColumn.TabStop = false;
			this._gridColumnName.Visible = true;
			this._gridColumnName.VisibleIndex = 2;
			this._gridColumnName.Width = 335;
			// 
			// UCSelectISOLanguageAndCountry
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 9F, 20F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._jvGridControl);
			this.Margin = new System.Windows.Forms.Padding( 4, 5, 4, 5 );
			this.MinimumSize = new System.Drawing.Size(464, 462);
			this.Name = "UCSelectISOLanguageAndCountry";
			this.Size = new System.Drawing.Size(464, 462);
			((System.ComponentModel.ISupportInitialize)(this._jvGridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._jvGridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemCheckEdit)).EndInit();
			this.ResumeLayout( false );

		}

		#endregion

		private JVGridControl _jvGridControl;
		private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _jvGridView;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit _repositoryItemCheckEdit;
		private DevExpress.XtraGrid.Columns.GridColumn _gridColumnSelected;
		private DevExpress.XtraGrid.Columns.GridColumn _gridColumnCode;
		private DevExpress.XtraGrid.Columns.GridColumn _gridColumnName;
    }
}
