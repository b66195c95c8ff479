namespace Solnolia.Controls.UserControls.CustomProperty.Text
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Solnolia.Controls.DevExpressExtensions.XtraGrid;
    using Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid.Columns;

    partial class UcEditTextList
    {
        private JVGridControl _jvGridControlList;
        private JVGridView _jvGridViewList;
        private RepositoryItemTextEdit _repositoryItemTextEdit;
        private ImageCollection _imageCollection;
        private LabelControl _labelControlColumn;
        private LabelControl _labelControlLine;
        private Timer _timer;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (_timer.Enabled)
                {
                    _timer.Stop();
                }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcEditTextList));
            this._jvGridControlList = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            this._imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this._jvGridViewList = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            this._repositoryItemTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this._labelControlColumn = new DevExpress.XtraEditors.LabelControl();
            this._labelControlLine = new DevExpress.XtraEditors.LabelControl();
            this._timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemTextEdit)).BeginInit();
            this.SuspendLayout();
            // 
            // _jvGridControlList
            // 
            this._jvGridControlList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            // 
            // 
            // 
            this._jvGridControlList.EmbeddedNavigator.Buttons.ImageList = this._imageCollection;
            this._jvGridControlList.EmbeddedNavigator.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(-1, 1, true, true, "Move Up", "MoveUp"),
            new DevExpress.XtraEditors.NavigatorCustomButton(-1, 0, true, true, "Move Down", "MoveDown")});
            this._jvGridControlList.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4);
            this._jvGridControlList.EmbeddedNavigator.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.GridControlListEmbeddedNavigatorButtonClick);
            this._jvGridControlList.Location = new System.Drawing.Point(4, 4);
            this._jvGridControlList.MainView = this._jvGridViewList;
            this._jvGridControlList.Margin = new System.Windows.Forms.Padding(4);
            this._jvGridControlList.Name = "_jvGridControlList";
            this._jvGridControlList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemTextEdit});
            this._jvGridControlList.Size = new System.Drawing.Size(459, 191);
            this._jvGridControlList.TabIndex = 0;
            this._jvGridControlList.UseEmbeddedNavigator = true;
            this._jvGridControlList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._jvGridViewList});
            // 
            // _imageCollection
            // 
            this._imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("_imageCollection.ImageStream")));
            this._imageCollection.Images.SetKeyName(0, "BlackArrowDown.png");
            this._imageCollection.Images.SetKeyName(1, "BlackArrowUp.png");
            // 
            // _jvGridViewList
            // 
            this._jvGridViewList.CustomizationFormOwner = null;
            this._jvGridViewList.GridControl = this._jvGridControlList;
            this._jvGridViewList.Name = "_jvGridViewList";
            this._jvGridViewList.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this._jvGridViewList.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this._jvGridViewList.OptionsBehavior.AutoSelectAllInEditor = false;
            this._jvGridViewList.OptionsCustomization.AllowColumnMoving = false;
            this._jvGridViewList.OptionsCustomization.AllowFilter = false;
            this._jvGridViewList.OptionsCustomization.AllowGroup = false;
            this._jvGridViewList.OptionsCustomization.AllowQuickHideColumns = false;
            this._jvGridViewList.OptionsCustomization.AllowSort = false;
            this._jvGridViewList.OptionsFilter.AllowColumnMRUFilterList = false;
            this._jvGridViewList.OptionsFilter.AllowFilterEditor = false;
            this._jvGridViewList.OptionsFilter.AllowFilterIncrementalSearch = false;
            this._jvGridViewList.OptionsFilter.AllowMRUFilterList = false;
            this._jvGridViewList.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
            this._jvGridViewList.OptionsFilter.FilterEditorUseMenuForOperandsAndOperators = false;
            this._jvGridViewList.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
            this._jvGridViewList.OptionsMenu.EnableColumnMenu = false;
            this._jvGridViewList.OptionsMenu.EnableFooterMenu = false;
            this._jvGridViewList.OptionsMenu.EnableGroupPanelMenu = false;
            this._jvGridViewList.OptionsMenu.ShowAddNewSummaryItem = DevExpress.Utils.DefaultBoolean.False;
            this._jvGridViewList.OptionsMenu.ShowAutoFilterRowItem = false;
            this._jvGridViewList.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this._jvGridViewList.OptionsMenu.ShowGroupSortSummaryItems = false;
            this._jvGridViewList.OptionsMenu.ShowSplitItem = false;
            this._jvGridViewList.OptionsNavigation.AutoFocusNewRow = true;
            this._jvGridViewList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._jvGridViewList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this._jvGridViewList.OptionsSelection.MultiSelect = true;
            this._jvGridViewList.OptionsView.AllowHtmlDrawGroups = false;
            this._jvGridViewList.OptionsView.EnableAppearanceEvenRow = true;
            this._jvGridViewList.OptionsView.RowAutoHeight = true;
            this._jvGridViewList.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this._jvGridViewList.OptionsView.ShowGroupPanel = false;
            this._jvGridViewList.ShownEditor += new System.EventHandler(this.JVGridViewListShownEditor);
            this._jvGridViewList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.JVGridViewListKeyDown);
            this._jvGridViewList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.JVGridViewListKeyPress);
            this._jvGridViewList.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.JVGridViewListValidatingEditor);
            // 
            // _repositoryItemTextEdit
            // 
            this._repositoryItemTextEdit.AutoHeight = false;
            this._repositoryItemTextEdit.Name = "_repositoryItemTextEdit";
            this._repositoryItemTextEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RepositoryItemTextEditKeyDown);
            // 
            // _labelControlColumn
            // 
            this._labelControlColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._labelControlColumn.Location = new System.Drawing.Point(336, 202);
            this._labelControlColumn.Margin = new System.Windows.Forms.Padding(4);
            this._labelControlColumn.Name = "_labelControlColumn";
            this._labelControlColumn.Size = new System.Drawing.Size(43, 16);
            this._labelControlColumn.TabIndex = 2;
            this._labelControlColumn.Text = "Column";
            // 
            // _labelControlLine
            // 
            this._labelControlLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._labelControlLine.Location = new System.Drawing.Point(205, 202);
            this._labelControlLine.Margin = new System.Windows.Forms.Padding(4);
            this._labelControlLine.Name = "_labelControlLine";
            this._labelControlLine.Size = new System.Drawing.Size(23, 16);
            this._labelControlLine.TabIndex = 1;
            this._labelControlLine.Text = "Line";
            // 
            // _timer
            // 
            this._timer.Tick += new System.EventHandler(this.TimerTick);
            // 
            // UcEditTextList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._labelControlColumn);
            this.Controls.Add(this._labelControlLine);
            this.Controls.Add(this._jvGridControlList);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "UcEditTextList";
            this.Size = new System.Drawing.Size(467, 222);
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._repositoryItemTextEdit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
