namespace Solnolia.Controls.UserControls.MacroEditor
{
    partial class MacroEditorGrid
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelOuter = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.panelMacroHeader = new System.Windows.Forms.Panel();
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnVar = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemPopupContainerEdit = new DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit();
            this.repositoryItemLookUpEditLocalVars = new DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit();
            this.repositoryItemGridLookUpEdit1View = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.toolTipControllerGrid = new DevExpress.Utils.ToolTipController(this.components);
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnEditMacro = new System.Windows.Forms.Button();
            this.btnAddMacro = new System.Windows.Forms.Button();
            this.btnExtVars = new System.Windows.Forms.Button();
            this.popupContainerVariables = new DevExpress.XtraEditors.PopupContainerEdit();
            this.labelLocalVars = new System.Windows.Forms.Label();
            this.labelSelectMacro = new System.Windows.Forms.Label();
            this.comboBoxMacro = new System.Windows.Forms.ComboBox();
            this.labelCurrentMacro = new System.Windows.Forms.Label();
            this.panelHotKey = new System.Windows.Forms.Panel();
            this.btnBrowseHotKey = new System.Windows.Forms.Button();
            this.labelHotKey = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panelEvent = new System.Windows.Forms.Panel();
            this.rtfHeader = new System.Windows.Forms.RichTextBox();
            this.contextMenuGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.insertRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearCellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.removeEmptyRowsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelOuter.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.panelMacroHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPopupContainerEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditLocalVars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEdit1View)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerVariables.Properties)).BeginInit();
            this.panelHotKey.SuspendLayout();
            this.panelEvent.SuspendLayout();
            this.contextMenuGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelOuter
            // 
            this.panelOuter.Controls.Add(this.gridControl);
            this.panelOuter.Controls.Add(this.panelHeader);
            this.panelOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOuter.Location = new System.Drawing.Point(0, 0);
            this.panelOuter.Name = "panelOuter";
            this.panelOuter.Size = new System.Drawing.Size(632, 445);
            this.panelOuter.TabIndex = 0;
            // 
            // panelHeader
            // 
            this.panelHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelHeader.BackColor = System.Drawing.SystemColors.Control;
            this.panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHeader.Controls.Add(this.panelMacroHeader);
            this.panelHeader.Controls.Add(this.panelHotKey);
            this.panelHeader.Controls.Add(this.panelEvent);
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(630, 126);
            this.panelHeader.TabIndex = 19;
            // 
            // panelMacroHeader
            // 
            this.panelMacroHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMacroHeader.BackColor = System.Drawing.Color.PaleGoldenrod;            
            this.panelMacroHeader.Controls.Add(this.btnReplace);
            this.panelMacroHeader.Controls.Add(this.btnEditMacro);
            this.panelMacroHeader.Controls.Add(this.popupContainerVariables);
            this.panelMacroHeader.Controls.Add(this.btnAddMacro);
            this.panelMacroHeader.Controls.Add(this.btnExtVars);
            this.panelMacroHeader.Controls.Add(this.labelLocalVars);
            this.panelMacroHeader.Controls.Add(this.labelSelectMacro);
            this.panelMacroHeader.Controls.Add(this.comboBoxMacro);
            this.panelMacroHeader.Controls.Add(this.labelCurrentMacro);
            this.panelMacroHeader.Location = new System.Drawing.Point(0, 57);
            this.panelMacroHeader.Name = "panelMacroHeader";
            this.panelMacroHeader.Size = new System.Drawing.Size(629, 67);
            this.panelMacroHeader.TabIndex = 21;
            // 
            // gridControl
            // 
            this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl.Location = new System.Drawing.Point(0, 124);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemPopupContainerEdit,
            this.repositoryItemLookUpEditLocalVars});
            this.gridControl.Size = new System.Drawing.Size(630, 321);
            this.gridControl.TabIndex = 8;
            this.gridControl.ToolTipController = this.toolTipControllerGrid;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.HeaderPanel.BackColor = System.Drawing.Color.Navy;
            this.gridView.Appearance.HeaderPanel.BackColor2 = System.Drawing.Color.Navy;
            this.gridView.Appearance.HeaderPanel.ForeColor = System.Drawing.Color.White;
            this.gridView.Appearance.HeaderPanel.Options.UseBackColor = true;
            this.gridView.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnVar,
            this.gridColumnCode});
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.NewItemRowText = " <New Row>";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
            this.gridView.OptionsBehavior.FocusLeaveOnTab = true;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsCustomization.AllowSort = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.ShowSplitItem = false;
            this.gridView.OptionsSelection.MultiSelect=true;
            this.gridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.DoubleClick += new System.EventHandler(this.GridViewDoubleClick);
            // 
            // gridColumnVar
            // 
            this.gridColumnVar.AppearanceHeader.ForeColor = System.Drawing.Color.Black;
            this.gridColumnVar.AppearanceHeader.Options.UseForeColor = true;
            this.gridColumnVar.Caption = "Result";
            this.gridColumnVar.FieldName = "Result";
            this.gridColumnVar.Name = "gridColumnVar";
            this.gridColumnVar.Visible = true;
            this.gridColumnVar.VisibleIndex = 0;
            this.gridColumnVar.Width = 100;
            // 
            // gridColumnCode
            // 
            this.gridColumnCode.AppearanceCell.ForeColor = System.Drawing.Color.Black;
            this.gridColumnCode.AppearanceCell.Options.UseForeColor = true;
            this.gridColumnCode.AppearanceHeader.ForeColor = System.Drawing.Color.Black;
            this.gridColumnCode.AppearanceHeader.Options.UseForeColor = true;
            this.gridColumnCode.Caption = "Command";
            this.gridColumnCode.FieldName = "Command";
            this.gridColumnCode.MinWidth = 100;
            this.gridColumnCode.Name = "gridColumnCode";
            this.gridColumnCode.Visible = true;
            this.gridColumnCode.VisibleIndex = 1;
            this.gridColumnCode.Width = 447;
            // 
            // repositoryItemPopupContainerEdit
            // 
            this.repositoryItemPopupContainerEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemPopupContainerEdit.Name = "_repositoryItemCommand";
            this.repositoryItemPopupContainerEdit.PopupFormMinSize=new System.Drawing.Size(175,275);
            this.repositoryItemPopupContainerEdit.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
            this.repositoryItemPopupContainerEdit.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(ColumnCommandEditorQueryResultValue);
            this.repositoryItemPopupContainerEdit.QueryPopUp += new System.ComponentModel.CancelEventHandler(ColumnCommandEditorQueryPopUp);
            this.repositoryItemPopupContainerEdit.Closed += new DevExpress.XtraEditors.Controls.ClosedEventHandler(ColumnCommandEditorClosed);
            this.repositoryItemPopupContainerEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(RepositoryItemCommandButtonClick);
            this.repositoryItemPopupContainerEdit.DoubleClick += new System.EventHandler(RepositoryItemCommandDoubleClick);
            this.repositoryItemPopupContainerEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(ColumnCommandEditorKeyDown);
            // 
            // repositoryItemLookUpEditLocalVars
            // 
            this.repositoryItemLookUpEditLocalVars.AutoHeight = false;
            this.repositoryItemLookUpEditLocalVars.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemLookUpEditLocalVars.DisplayMember = "\"Variable\"";
            this.repositoryItemLookUpEditLocalVars.Name = "_repositoryItemLocalVars";
            this.repositoryItemLookUpEditLocalVars.PopupFormSize = new System.Drawing.Size(175, 200);
            this.repositoryItemLookUpEditLocalVars.ValueMember = "\"Variable\"";
            this.repositoryItemLookUpEditLocalVars.View = this.repositoryItemGridLookUpEdit1View;
            this.repositoryItemLookUpEditLocalVars.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.ColumnLocalVarsEditorQueryPopUp);
            this.repositoryItemLookUpEditLocalVars.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColumnLocalVarsEditorKeyDown);
            // 
            // repositoryItemGridLookUpEdit1View
            // 
            this.repositoryItemGridLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.repositoryItemGridLookUpEdit1View.Name = "repositoryItemGridLookUpEdit1View";
            this.repositoryItemGridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.repositoryItemGridLookUpEdit1View.OptionsView.ShowColumnHeaders = false;
            this.repositoryItemGridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            this.repositoryItemGridLookUpEdit1View.OptionsView.ShowIndicator = false;
            // 
            // toolTipControllerGrid
            // 
            this.toolTipControllerGrid.AllowHtmlText = true;
            this.toolTipControllerGrid.AutoPopDelay = 30000;
            this.toolTipControllerGrid.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(ToolTipControllerGridGetActiveObjectInfo);
            // 
            // btnReplace
            // 
            this.btnReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnReplace.Image = Solnolia.Controls.Properties.Resources.replace16;
            this.btnReplace.Location = new System.Drawing.Point(553, 5);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(35, 25);
            this.btnReplace.TabIndex = 22;
            this.toolTipControllerGrid.SetToolTip(this.btnReplace, "Replace current Macro");
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnEditMacro
            // 
            this.btnEditMacro.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditMacro.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnEditMacro.Image = Solnolia.Controls.Properties.Resources.edit16;
            this.btnEditMacro.Location = new System.Drawing.Point(590, 5);
            this.btnEditMacro.Name = "btnEditMacro";
            this.btnEditMacro.Size = new System.Drawing.Size(35, 25);
            this.btnEditMacro.TabIndex = 21;
            this.toolTipControllerGrid.SetToolTip(this.btnEditMacro, "Change Name or Object ID of current Macro");
            this.btnEditMacro.UseVisualStyleBackColor = true;
            this.btnEditMacro.Click += new System.EventHandler(this.BtnEditMacroClick);
            // 
            // btnAddMacro
            // 
            this.btnAddMacro.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddMacro.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnAddMacro.Image = Solnolia.Controls.Properties.Resources.Add16;
            this.btnAddMacro.Location = new System.Drawing.Point(516, 5);
            this.btnAddMacro.Name = "btnAddMacro";
            this.btnAddMacro.Size = new System.Drawing.Size(35, 25);
            this.btnAddMacro.TabIndex = 18;
            this.toolTipControllerGrid.SetToolTip(this.btnAddMacro, "Add a new Macro");
            this.btnAddMacro.UseVisualStyleBackColor = true;
            this.btnAddMacro.Click += new System.EventHandler(this.BtnAddMacroClick);
            // 
            // btnExtVars
            // 
            this.btnExtVars.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExtVars.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnExtVars.Location = new System.Drawing.Point(516, 35);
            this.btnExtVars.Name = "btnExtVars";
            this.btnExtVars.Size = new System.Drawing.Size(110, 25);
            this.btnExtVars.TabIndex = 18;
            this.btnExtVars.Text = "Extern Variables";
            this.toolTipControllerGrid.SetToolTip(this.btnExtVars, "Initialize external References");
            this.btnExtVars.UseVisualStyleBackColor = true;
            this.btnExtVars.Click += new System.EventHandler(this.BtnExtVarsClick);
            // 
            // popupContainerVariables
            // 
            this.popupContainerVariables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.popupContainerVariables.Location = new System.Drawing.Point(88, 38);
            this.popupContainerVariables.Name = "popupContainerVariables";
            this.popupContainerVariables.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.popupContainerVariables.Size = new System.Drawing.Size(422, 20);
            this.popupContainerVariables.TabIndex = 19;
            // 
            // labelLocalVars
            // 
            this.labelLocalVars.AutoSize = true;
            this.labelLocalVars.Location = new System.Drawing.Point(3, 41);
            this.labelLocalVars.Name = "labelLocalVars";
            this.labelLocalVars.Size = new System.Drawing.Size(82, 13);
            this.labelLocalVars.TabIndex = 16;
            this.labelLocalVars.Text = "Local Variables:";
            // 
            // labelSelectMacro
            // 
            this.labelSelectMacro.AutoSize = true;
            this.labelSelectMacro.Location = new System.Drawing.Point(3, 11);
            this.labelSelectMacro.Name = "labelSelectMacro";
            this.labelSelectMacro.Size = new System.Drawing.Size(40, 13);
            this.labelSelectMacro.TabIndex = 15;
            this.labelSelectMacro.Text = "Macro:";
            this.labelSelectMacro.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxMacro
            // 
            this.comboBoxMacro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxMacro.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMacro.FormattingEnabled = true;
            this.comboBoxMacro.Location = new System.Drawing.Point(88, 7);
            this.comboBoxMacro.Name = "comboBoxMacro";
            this.comboBoxMacro.Size = new System.Drawing.Size(422, 21);
            this.comboBoxMacro.TabIndex = 14;
            this.comboBoxMacro.SelectedIndexChanged += new System.EventHandler(this.ComboBoxMacroSelectedIndexChanged);
            // 
            // labelCurrentMacro
            // 
            this.labelCurrentMacro.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCurrentMacro.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentMacro.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.labelCurrentMacro.ForeColor = System.Drawing.Color.Black;
            this.labelCurrentMacro.Location = new System.Drawing.Point(88, 8);
            this.labelCurrentMacro.Name = "labelCurrentMacro";
            this.labelCurrentMacro.Size = new System.Drawing.Size(422, 19);
            this.labelCurrentMacro.TabIndex = 20;
            this.labelCurrentMacro.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCurrentMacro.Visible = false;
            this.labelCurrentMacro.DoubleClick += new System.EventHandler(this.labelCurrentMacro_DoubleClick);
            // 
            // panelHotKey
            // 
            this.panelHotKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelHotKey.BackColor = System.Drawing.Color.Cornsilk;
            this.panelHotKey.Controls.Add(this.btnBrowseHotKey);
            this.panelHotKey.Controls.Add(this.labelHotKey);
            this.panelHotKey.Controls.Add(this.label3);
            this.panelHotKey.Location = new System.Drawing.Point(0, 29);
            this.panelHotKey.Name = "panelHotKey";
            this.panelHotKey.Size = new System.Drawing.Size(629, 28);
            this.panelHotKey.TabIndex = 20;
            // 
            // btnBrowseHotKey
            // 
            this.btnBrowseHotKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseHotKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.btnBrowseHotKey.Image = Solnolia.Controls.Properties.Resources.edit16;
            this.btnBrowseHotKey.Location = new System.Drawing.Point(590, 1);
            this.btnBrowseHotKey.Name = "btnBrowseHotKey";
            this.btnBrowseHotKey.Size = new System.Drawing.Size(35, 25);
            this.btnBrowseHotKey.TabIndex = 18;
            this.btnBrowseHotKey.UseVisualStyleBackColor = true;
            this.btnBrowseHotKey.Click += new System.EventHandler(this.BtnBrowseHotKeyClick);
            // 
            // labelHotKey
            // 
            this.labelHotKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.labelHotKey.ForeColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (0)))), ((int) (((byte) (192)))));
            this.labelHotKey.Location = new System.Drawing.Point(88, 4);
            this.labelHotKey.Name = "labelHotKey";
            this.labelHotKey.Size = new System.Drawing.Size(408, 19);
            this.labelHotKey.TabIndex = 17;
            this.labelHotKey.Text = "Shift + F5";
            this.labelHotKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 26);
            this.label3.TabIndex = 16;
            this.label3.Text = "Hot Key:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelEvent
            // 
            this.panelEvent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelEvent.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelEvent.Controls.Add(this.rtfHeader);
            this.panelEvent.Location = new System.Drawing.Point(0, 0);
            this.panelEvent.Name = "panelEvent";
            this.panelEvent.Size = new System.Drawing.Size(631, 28);
            this.panelEvent.TabIndex = 19;
            // 
            // rtfHeader
            // 
            this.rtfHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtfHeader.BackColor = System.Drawing.SystemColors.ControlLight;
            this.rtfHeader.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtfHeader.CausesValidation = false;
            this.rtfHeader.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.rtfHeader.DetectUrls = false;
            this.rtfHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.rtfHeader.Location = new System.Drawing.Point(6, 7);
            this.rtfHeader.Margin = new System.Windows.Forms.Padding(5);
            this.rtfHeader.Multiline = false;
            this.rtfHeader.Name = "rtfHeader";
            this.rtfHeader.ReadOnly = true;
            this.rtfHeader.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtfHeader.ShortcutsEnabled = false;
            this.rtfHeader.Size = new System.Drawing.Size(617, 18);
            this.rtfHeader.TabIndex = 4;
            this.rtfHeader.TabStop = false;
            this.rtfHeader.Text = "Hello World";
            this.rtfHeader.WordWrap = false;
            // 
            // contextMenuGrid
            // 
            this.contextMenuGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripMenuItem1,
            this.insertRowToolStripMenuItem,
            this.clearCellToolStripMenuItem,
            this.deleteRowToolStripMenuItem,
            this.toolStripSeparator1,
            this.removeEmptyRowsToolStripMenuItem});
            this.contextMenuGrid.Name = "contextMenuGrid";
            this.contextMenuGrid.Size = new System.Drawing.Size(186, 170);
            this.contextMenuGrid.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuGridOpening);
            this.contextMenuGrid.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenuGridItemClicked);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = Solnolia.Controls.Properties.Resources.EditCut;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.cutToolStripMenuItem.Tag = "Cut";
            this.cutToolStripMenuItem.Text = "Cut";
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = Solnolia.Controls.Properties.Resources.EditCopy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.copyToolStripMenuItem.Tag = "Copy";
            this.copyToolStripMenuItem.Text = "Copy";
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = Solnolia.Controls.Properties.Resources.EditPaste;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.pasteToolStripMenuItem.Tag = "Paste";
            this.pasteToolStripMenuItem.Text = "Paste";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(182, 6);
            // 
            // insertRowToolStripMenuItem
            // 
            this.insertRowToolStripMenuItem.Name = "insertRowToolStripMenuItem";
            this.insertRowToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.insertRowToolStripMenuItem.Tag = "InsertRow";
            this.insertRowToolStripMenuItem.Text = "Insert Row";
            // 
            // clearCellToolStripMenuItem
            // 
            this.clearCellToolStripMenuItem.Image = Solnolia.Controls.Properties.Resources.EditDelete;
            this.clearCellToolStripMenuItem.Name = "clearCellToolStripMenuItem";
            this.clearCellToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.clearCellToolStripMenuItem.Tag = "ClearCell";
            this.clearCellToolStripMenuItem.Text = "Clear Cell";
            // 
            // deleteRowToolStripMenuItem
            // 
            this.deleteRowToolStripMenuItem.Image = Solnolia.Controls.Properties.Resources.EditDelete;
            this.deleteRowToolStripMenuItem.Name = "deleteRowToolStripMenuItem";
            this.deleteRowToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.deleteRowToolStripMenuItem.Tag = "DeleteRow";
            this.deleteRowToolStripMenuItem.Text = "Clear Row";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(182, 6);
            // 
            // removeEmptyRowsToolStripMenuItem
            // 
            this.removeEmptyRowsToolStripMenuItem.Name = "removeEmptyRowsToolStripMenuItem";
            this.removeEmptyRowsToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.removeEmptyRowsToolStripMenuItem.Tag = "RemoveEmptyRows";
            this.removeEmptyRowsToolStripMenuItem.Text = "Remove empty Rows";
            // 
            // MacroEditorGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelOuter);
            this.Name = "MacroEditorGrid";
            this.Size = new System.Drawing.Size(632, 445);
            this.panelOuter.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelMacroHeader.ResumeLayout(false);
            this.panelMacroHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPopupContainerEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditLocalVars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEdit1View)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupContainerVariables.Properties)).EndInit();
            this.panelHotKey.ResumeLayout(false);
            this.panelEvent.ResumeLayout(false);
            this.contextMenuGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelOuter;
        private DevExpress.XtraGrid.GridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnVar;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnCode;
        private System.Windows.Forms.Panel panelHeader;
        private System.Windows.Forms.Panel panelMacroHeader;
        private System.Windows.Forms.Button btnExtVars;
        private System.Windows.Forms.Label labelLocalVars;
        private System.Windows.Forms.Label labelSelectMacro;
        private System.Windows.Forms.ComboBox comboBoxMacro;
        private System.Windows.Forms.Panel panelHotKey;
        private System.Windows.Forms.Button btnBrowseHotKey;
        private System.Windows.Forms.Label labelHotKey;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panelEvent;
        private System.Windows.Forms.RichTextBox rtfHeader;
        private DevExpress.XtraEditors.PopupContainerEdit popupContainerVariables;
        private System.Windows.Forms.Button btnAddMacro;
        private System.Windows.Forms.ContextMenuStrip contextMenuGrid;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem insertRowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteRowToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem removeEmptyRowsToolStripMenuItem;
        private DevExpress.Utils.ToolTipController toolTipControllerGrid;
        private System.Windows.Forms.Label labelCurrentMacro;
        private DevExpress.XtraEditors.Repository.RepositoryItemPopupContainerEdit repositoryItemPopupContainerEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit repositoryItemLookUpEditLocalVars;
        private DevExpress.XtraGrid.Views.Grid.GridView repositoryItemGridLookUpEdit1View;
        private System.Windows.Forms.ToolStripMenuItem clearCellToolStripMenuItem;
        private System.Windows.Forms.Button btnEditMacro;
        private System.Windows.Forms.Button btnReplace;
    }
}
