using Solnolia.Controls.DevExpressExtensions.XtraEditors.Repository;

namespace Solnolia.Controls.UserControls.CustomProperty.Image
{
    partial class UCEditImageList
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
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCEditImageList));
            this._jvGridControlList = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            this._imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            this._jvGridViewList = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewList)).BeginInit();
            this.SuspendLayout();
            // 
            // _jvGridControlList
            // 
            this._jvGridControlList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._jvGridControlList.EmbeddedNavigator.Buttons.Append.Enabled = false;
            this._jvGridControlList.EmbeddedNavigator.Buttons.CancelEdit.Enabled = false;
            this._jvGridControlList.EmbeddedNavigator.Buttons.Edit.Enabled = false;
            this._jvGridControlList.EmbeddedNavigator.Buttons.EndEdit.Enabled = false;
            this._jvGridControlList.EmbeddedNavigator.Buttons.ImageList = this._imageCollection;
            this._jvGridControlList.EmbeddedNavigator.Buttons.Remove.Enabled = false;
            this._jvGridControlList.EmbeddedNavigator.CustomButtons.AddRange(new DevExpress.XtraEditors.NavigatorCustomButton[] {
            new DevExpress.XtraEditors.NavigatorCustomButton(-1, 1, true, true, "Move Up", "MoveUp"),
            new DevExpress.XtraEditors.NavigatorCustomButton(-1, 0, true, true, "Move Down", "MoveDown")});
            this._jvGridControlList.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(4);
            this._jvGridControlList.EmbeddedNavigator.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.GridControlListEmbeddedNavigatorButtonClick);
            this._jvGridControlList.Location = new System.Drawing.Point(4, 4);
            this._jvGridControlList.MainView = this._jvGridViewList;
            this._jvGridControlList.Margin = new System.Windows.Forms.Padding(4);
            this._jvGridControlList.Name = "_jvGridControlList";
            this._jvGridControlList.Size = new System.Drawing.Size(459, 214);
            this._jvGridControlList.TabIndex = 1;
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
            this._jvGridViewList.OptionsNavigation.UseTabKey = false;
            this._jvGridViewList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this._jvGridViewList.OptionsSelection.EnableAppearanceFocusedRow = false;
            this._jvGridViewList.OptionsSelection.MultiSelect = true;
            this._jvGridViewList.OptionsView.AllowHtmlDrawGroups = false;
            this._jvGridViewList.OptionsView.EnableAppearanceEvenRow = true;
            this._jvGridViewList.OptionsView.RowAutoHeight = true;
            this._jvGridViewList.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this._jvGridViewList.OptionsView.ShowGroupPanel = false;
            this._jvGridViewList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.JVGridViewListKeyDown);
            this._jvGridViewList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.JVGridViewListKeyPress);
            // 
            // _openFileDialog
            // 
            this._openFileDialog.Multiselect = true;
            // 
            // UCEditImageList
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._jvGridControlList);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(10, 10);
            this.Name = "UCEditImageList";
            this.Size = new System.Drawing.Size(467, 222);
            ((System.ComponentModel.ISupportInitialize)(this._jvGridControlList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._jvGridViewList)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl _jvGridControlList;
        private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _jvGridViewList;
        private DevExpress.Utils.ImageCollection _imageCollection;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
    }
}
