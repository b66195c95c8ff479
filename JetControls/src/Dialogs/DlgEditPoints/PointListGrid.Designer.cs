using DevExpress.XtraEditors;

namespace Solnolia.Controls.Dialogs.DlgEditPoints
{
    partial class PointListGrid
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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PointListGrid));
            _jvGridControl = new Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl();
            _imageCollection = new DevExpress.Utils.ImageCollection(components);
            _jvGridView = new Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView();
            _repositoryItemColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            cutCtrlXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            addNewPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            removePointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            

            ((System.ComponentModel.ISupportInitialize)_jvGridControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_imageCollection).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_jvGridView).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_repositoryItemColumnEdit).BeginInit();
            contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _jvGridControl
            // 
            _jvGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _jvGridControl.EmbeddedNavigator.AllowDrop = true;
            _jvGridControl.EmbeddedNavigator.Buttons.First.Visible = false;
            _jvGridControl.EmbeddedNavigator.Buttons.ImageList = _imageCollection;
            _jvGridControl.EmbeddedNavigator.Buttons.Last.Visible = false;
            _jvGridControl.EmbeddedNavigator.Buttons.NextPage.Visible = false;
            _jvGridControl.EmbeddedNavigator.Buttons.PrevPage.Visible = false;
            _jvGridControl.EmbeddedNavigator.CustomButtons.AddRange(new NavigatorCustomButton[] {
            new NavigatorCustomButton(-1, 1, true, true, "", "MoveUp"),
            new NavigatorCustomButton(-1, 0, true, true, "", "MoveDown")});
            _jvGridControl.EmbeddedNavigator.TextStringFormat = "Point {0} of {1}";
            _jvGridControl.EmbeddedNavigator.ButtonClick += new NavigatorButtonClickEventHandler(JVGridControlEmbeddedNavigatorButtonClick);
            _jvGridControl.Location = new System.Drawing.Point(0, 0);
            _jvGridControl.MainView = _jvGridView;
            _jvGridControl.Name = "_jvGridControl";
            _jvGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemColumnEdit});
            _jvGridControl.Size = new System.Drawing.Size(209, 150);
            _jvGridControl.TabIndex = 0;
            _jvGridControl.UseEmbeddedNavigator = true;
            _jvGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            _jvGridView
            });
            // 
            // _imageCollection
            // 
            _imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("_imageCollection.ImageStream")));
            _imageCollection.Images.SetKeyName(0, "BlackArrowDown.png");
            _imageCollection.Images.SetKeyName(1, "BlackArrowUp.png");
            // 
            // _jvGridView
            // 
            _jvGridView.Appearance.EvenRow.BackColor = System.Drawing.Color.Gainsboro;
            _jvGridView.Appearance.EvenRow.Options.UseBackColor = true;
            _jvGridView.Appearance.OddRow.Options.UseBackColor = true;
            _jvGridView.CustomizationFormOwner = null;
            _jvGridView.GridControl = _jvGridControl;
            _jvGridView.Name = "_jvGridView";
            _jvGridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            _jvGridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            _jvGridView.OptionsClipboard.CopyColumnHeaders = DevExpress.Utils.DefaultBoolean.True;
            _jvGridView.OptionsCustomization.AllowColumnMoving = false;
            _jvGridView.OptionsCustomization.AllowFilter = false;
            _jvGridView.OptionsCustomization.AllowGroup = false;
            _jvGridView.OptionsCustomization.AllowQuickHideColumns = false;
            _jvGridView.OptionsCustomization.AllowSort = false;
            _jvGridView.OptionsMenu.EnableColumnMenu = false;
            _jvGridView.OptionsMenu.EnableGroupPanelMenu = false;
            _jvGridView.OptionsSelection.MultiSelect = true;
            _jvGridView.OptionsView.AllowHtmlDrawGroups = false;
            _jvGridView.OptionsView.EnableAppearanceEvenRow = true;
            _jvGridView.OptionsView.EnableAppearanceOddRow = true;
            _jvGridView.OptionsView.ShowDetailButtons = false;
            _jvGridView.OptionsView.ShowGroupPanel = false;
            _jvGridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(JVGridViewFocusedRowChanged);
            // 
            // _repositoryItemColumnEdit
            // 
            _repositoryItemColumnEdit.AutoHeight = false;
            _repositoryItemColumnEdit.Name = "_repositoryItemColumnEdit";
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            cutCtrlXToolStripMenuItem,
            copyToolStripMenuItem,
            pasteToolStripMenuItem,
            toolStripSeparator1,
            addNewPointToolStripMenuItem,
            removePointToolStripMenuItem,
            toolStripSeparator2,
            selectAllToolStripMenuItem});
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new System.Drawing.Size(177, 148);
            // 
            // cutCtrlXToolStripMenuItem
            // 
            cutCtrlXToolStripMenuItem.Image = (System.Drawing.Image)(Solnolia.Controls.Properties.Resources.EditCut);
            cutCtrlXToolStripMenuItem.Name = "cutCtrlXToolStripMenuItem";
            cutCtrlXToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            cutCtrlXToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            cutCtrlXToolStripMenuItem.Text = "Cut";
            cutCtrlXToolStripMenuItem.Click += new System.EventHandler(CutCtrlXToolStripMenuItemClick);
            // 
            // copyToolStripMenuItem
            // 
            copyToolStripMenuItem.Image = (System.Drawing.Image)(Solnolia.Controls.Properties.Resources.EditCopy);
            copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            copyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            copyToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            copyToolStripMenuItem.Text = "Copy";
            copyToolStripMenuItem.Click += new System.EventHandler(CopyToolStripMenuItemClick);
            // 
            // pasteToolStripMenuItem
            // 
            pasteToolStripMenuItem.Image = (System.Drawing.Image)(Solnolia.Controls.Properties.Resources.EditPaste);
            pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            pasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            pasteToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            pasteToolStripMenuItem.Text = "Paste";
            pasteToolStripMenuItem.Click += new System.EventHandler(PasteToolStripMenuItemClick);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(173, 6);
            // 
            // addNewPointToolStripMenuItem
            // 
            addNewPointToolStripMenuItem.Name = "addNewPointToolStripMenuItem";
            addNewPointToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Insert));
            addNewPointToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            addNewPointToolStripMenuItem.Text = "Add New Point";
            addNewPointToolStripMenuItem.Click += new System.EventHandler(AddNewPointToolStripMenuItemClick);
            // 
            // removePointToolStripMenuItem
            // 
            removePointToolStripMenuItem.Image = (System.Drawing.Image)(Solnolia.Controls.Properties.Resources.EditDelete);
            removePointToolStripMenuItem.Name = "removePointToolStripMenuItem";
            removePointToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(System.Windows.Forms.Keys.Delete));
            removePointToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            removePointToolStripMenuItem.Text = "Remove Point";
            removePointToolStripMenuItem.Click += new System.EventHandler(RemovePointToolStripMenuItemClick);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(173, 6);
            // 
            // selectAllToolStripMenuItem
            // 
            selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            selectAllToolStripMenuItem.Size = new System.Drawing.Size(176, 22);
            selectAllToolStripMenuItem.Text = "Select All";
            selectAllToolStripMenuItem.Click += new System.EventHandler(SelectAllToolStripMenuItemClick);
            // 
            // PointListGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_jvGridControl);
            this.Name = "PointListGrid";
            this.Size = new System.Drawing.Size(209, 150);
            ((System.ComponentModel.ISupportInitialize)(_jvGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_imageCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_jvGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_repositoryItemColumnEdit)).EndInit();
            contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Solnolia.Controls.DevExpressExtensions.XtraGrid.JVGridControl _jvGridControl;
        private Solnolia.Controls.DevExpressExtensions.XtraGrid.Views.Grid.JVGridView _jvGridView;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem cutCtrlXToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addNewPointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removePointToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private DevExpress.Utils.ImageCollection _imageCollection;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit _repositoryItemColumnEdit;
        #endregion
    }
}
