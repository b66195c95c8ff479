namespace Solnolia.Controls.UserControls.SelectResource
{
    partial class UCSelectResource
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl _jvGridControlSelectresourceValue;
        private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _jvGridViewSelectResourceValue;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit _repositoryItemMemoEdit;
        private DevExpress.XtraEditors.MemoEdit _memoEditNoActiveLanguage;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this._jvGridControlSelectresourceValue = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            this._jvGridViewSelectResourceValue = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            this._repositoryItemMemoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            this._memoEditNoActiveLanguage = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlSelectresourceValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewSelectResourceValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemMemoEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._memoEditNoActiveLanguage.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _jvGridControlSelectresourceValue
            // 
            this._jvGridControlSelectresourceValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.Append.Visible = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this._jvGridControlSelectresourceValue.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this._jvGridControlSelectresourceValue.Location = new System.Drawing.Point(0, 0);
            this._jvGridControlSelectresourceValue.MainView = this._jvGridViewSelectResourceValue;
            this._jvGridControlSelectresourceValue.Name = "_jvGridControlSelectresourceValue";
            this._jvGridControlSelectresourceValue.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemMemoEdit});
            this._jvGridControlSelectresourceValue.Size = new System.Drawing.Size(400, 300);
            this._jvGridControlSelectresourceValue.TabIndex = 0;
            this._jvGridControlSelectresourceValue.UseEmbeddedNavigator = true;
            this._jvGridControlSelectresourceValue.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._jvGridViewSelectResourceValue});
            // 
            // _jvGridViewSelectResourceValue
            // 
            this._jvGridViewSelectResourceValue.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            this._jvGridViewSelectResourceValue.Appearance.EvenRow.Options.UseBackColor = true;
            this._jvGridViewSelectResourceValue.CustomizationFormOwner = null;
            this._jvGridViewSelectResourceValue.GridControl = this._jvGridControlSelectresourceValue;
            this._jvGridViewSelectResourceValue.Name = "_jvGridViewSelectResourceValue";
            this._jvGridViewSelectResourceValue.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridViewSelectResourceValue.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridViewSelectResourceValue.OptionsBehavior.AllowIncrementalSearch = true;
            this._jvGridViewSelectResourceValue.OptionsBehavior.AutoExpandAllGroups = true;
            this._jvGridViewSelectResourceValue.OptionsBehavior.AutoSelectAllInEditor = false;
            this._jvGridViewSelectResourceValue.OptionsBehavior.Editable = false;
            this._jvGridViewSelectResourceValue.OptionsBehavior.ReadOnly = true;
            this._jvGridViewSelectResourceValue.OptionsCustomization.AllowColumnMoving = false;
            this._jvGridViewSelectResourceValue.OptionsCustomization.AllowGroup = false;
            this._jvGridViewSelectResourceValue.OptionsFind.AlwaysVisible = true;
            this._jvGridViewSelectResourceValue.OptionsLayout.StoreAllOptions = true;
            this._jvGridViewSelectResourceValue.OptionsMenu.EnableGroupPanelMenu = false;
            this._jvGridViewSelectResourceValue.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._jvGridViewSelectResourceValue.OptionsView.EnableAppearanceEvenRow = true;
            this._jvGridViewSelectResourceValue.OptionsView.RowAutoHeight = true;
            this._jvGridViewSelectResourceValue.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.JVGridViewSelectResourceValueCustomDrawCell);
            this._jvGridViewSelectResourceValue.CustomDrawGroupRow += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.JVGridViewSelectResourceValueCustomDrawGroupRow);
            this._jvGridViewSelectResourceValue.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.JVGridViewSelectResourceValuePopupMenuShowing);
            this._jvGridViewSelectResourceValue.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.JVGridViewSelectResourceValueFocusedRowChanged);
            this._jvGridViewSelectResourceValue.DoubleClick += new System.EventHandler(this.JVGridViewSelectResourceValueDoubleClick);
            // 
            // _repositoryItemMemoEdit
            // 
            this._repositoryItemMemoEdit.Name = "_repositoryItemMemoEdit";
            // 
            // _memoEditNoActiveLanguage
            // 
            this._memoEditNoActiveLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._memoEditNoActiveLanguage.Location = new System.Drawing.Point(78, 167);
            this._memoEditNoActiveLanguage.Name = "_memoEditNoActiveLanguage";
            this._memoEditNoActiveLanguage.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.Red;
            this._memoEditNoActiveLanguage.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this._memoEditNoActiveLanguage.Properties.AppearanceReadOnly.Options.UseTextOptions = true;
            this._memoEditNoActiveLanguage.Properties.AppearanceReadOnly.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this._memoEditNoActiveLanguage.Properties.AppearanceReadOnly.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this._memoEditNoActiveLanguage.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this._memoEditNoActiveLanguage.Properties.ReadOnly = true;
            this._memoEditNoActiveLanguage.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this._memoEditNoActiveLanguage.Size = new System.Drawing.Size(244, 66);
            this._memoEditNoActiveLanguage.TabIndex = 1;
            this._memoEditNoActiveLanguage.TabStop = false;
            this._memoEditNoActiveLanguage.Visible = false;
            // 
            // UCSelectResource
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._jvGridControlSelectresourceValue);
            this.Controls.Add(this._memoEditNoActiveLanguage);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "UCSelectResource";
            this.Size = global::Solnolia.Controls.Properties.Settings.Default.SelectResourceFormSize;
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlSelectresourceValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewSelectResourceValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemMemoEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._memoEditNoActiveLanguage.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
