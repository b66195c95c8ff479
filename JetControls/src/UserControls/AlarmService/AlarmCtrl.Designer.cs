namespace Solnolia.Controls.UserControls.AlarmService
{
    using global::Solnolia.Controls.UserControls.TreeListView.Tree;
    using global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;

    public partial class AlarmCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeViewAdv treeListViewEventView;
        private System.Windows.Forms.TabControl tabControlEventView;
        private System.Windows.Forms.TabPage tabPageEventView;
        private NodeIcon nodeIcon;
        private NodeTextBox nodeTextBoxName;
        private NodeComboBox nodeComboBoxPriority;
        private NodeComboBox nodeComboBoxDialogMode;
        private NodeCheckBox nodeCheckBoxMustAckEvent;
        private NodeTextBox nodeTextBoxTriggerValue;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnType;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnName;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnPriority;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnDialogMode;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnMustAck;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnTriggerValue;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnPollingFreq;
        private NodeTextBox nodeTextBoxType;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnAckUserLevel;
        private NodeComboBox nodeComboBoxAckUserLevel;
        internal System.Windows.Forms.ContextMenuStrip contextMenuStripEventView;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAddEvent;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAddCategory;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemRemove;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemCopy;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemPaste;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAddTrigger;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemAddDirectory;
        private System.Windows.Forms.TabPage tabPageEventDialog;
        private System.Windows.Forms.Label labelSelectDialogMode;
        private System.Windows.Forms.ComboBox comboBoxEventList;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnActiveColor;
        internal NodeColorButton nodeEventActiveColor;
        internal NodeColorButton nodeEventInactiveColor;
        private System.Windows.Forms.TabPage tabPageEventService;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxFileSize;
        private System.Windows.Forms.NumericUpDown numericUpDownWriteBufferSize;
        private System.Windows.Forms.TextBox textBoxEventFilePath;
        private System.Windows.Forms.CheckBox checkBoxAllowMultipleFiles;
        private System.Windows.Forms.CheckBox checkBoxMaxFilesize;
        private System.Windows.Forms.CheckBox checkBoxUseWriteBuffer;
        private System.Windows.Forms.CheckBox checkBoxFixedInternalBuffer;
        private System.Windows.Forms.NumericUpDown numericUpDownInternalBufferSize;
        private System.Windows.Forms.GroupBox groupBoxSaveProperties;
        internal NodeCheckBox nodeCheckBoxLogToFileEvent;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnLogToFileEvent;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnInactiveColor;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnAckColor;
        internal NodeColorButton nodeEventAckColor;
        private System.Windows.Forms.Label _labelSaveEventsDescr;
        internal NodeNumericUpDown nodeNumericUpDownPollingFreq;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnTriggerComparer;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnTriggerCompareNoCase;
        private NodeComboBox nodeComboBoxTriggerComparer;
        private NodeCheckBox nodeCheckBoxTriggerCompareNoCase;
        private NodeTextBox nodeTextBoxDescription;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnDescription;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnDynamicValue;
        private NodeTextBox nodeTextBoxDynamicSource;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemEditDescription;
        private System.Windows.Forms.Button buttonSelectColumns;
        private System.Windows.Forms.Panel panelListOptions;
        private System.Windows.Forms.CheckBox checkBoxShowInactiveEvents;
        private System.Windows.Forms.GroupBox groupBoxListHandling;
        private System.Windows.Forms.RadioButton radioButtonStateList;
        private System.Windows.Forms.RadioButton radioButtonHistoryList;
        private System.Windows.Forms.CheckBox checkBoxLogEvents;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnActiveEventMacro;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnInactiveEventMacro;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnAckEventMacro;
        private NodeTextWithDottedButton nodeTextBoxActiveMacro;
        private NodeTextWithDottedButton nodeTextBoxInactiveMacro;
        private NodeTextWithDottedButton nodeTextBoxAckMacro;
        private NodeTextBox nodeTextBoxTriggerResetValue;
        private NodeCheckBox nodeCheckBoxTriggerAutoReset;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnTriggerResetValue;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnTriggerAutoReset;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparatorRemove;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparatorCut;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemCut;
        internal global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn treeColumnResetUserLevel;
        private NodeTextBox nodeTextBoxResetUserLevel;
        private System.Windows.Forms.NumericUpDown numericUpDownTimeInterval;
        private System.Windows.Forms.CheckBox checkBoxTimeInterval;
        private System.Windows.Forms.Button buttonLogColumns;
        private System.Windows.Forms.NumericUpDown numericUpDownHeigth;
        private System.Windows.Forms.NumericUpDown numericUpDownWidth;
        private System.Windows.Forms.Label labelHeigth;
        private System.Windows.Forms.Label labelWidth;
        private System.Windows.Forms.Panel panelService;
        private System.Windows.Forms.GroupBox groupBoxSize;
        private System.Windows.Forms.GroupBox groupBoxAlarmList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxColumnHeaderFont;
        private System.Windows.Forms.ComboBox comboBoxFontGeneral;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
                ClearMembers();
                if (TreeContextMenuStrip != null)
                {
                    TreeContextMenuStrip.Dispose();
                    TreeContextMenuStrip = null;
                }

                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControlEventView = new System.Windows.Forms.TabControl();
            this.tabPageEventView = new System.Windows.Forms.TabPage();
            this.treeListViewEventView = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeViewAdv();
            this.treeColumnName = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnType = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnPriority = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnDynamicValue = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnLogToFileEvent = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnTriggerValue = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnTriggerComparer = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnTriggerCompareNoCase = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnTriggerResetValue = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnResetUserLevel = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnTriggerAutoReset = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnPollingFreq = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnActiveColor = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnInactiveColor = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnAckColor = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnActiveEventMacro = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnInactiveEventMacro = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnAckEventMacro = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnDescription = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnAckUserLevel = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnDialogMode = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.treeColumnMustAck = new global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumn();
            this.contextMenuStripEventView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemAddCategory = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemAddEvent = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemAddTrigger = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemAddDirectory = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparatorRemove = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemEditDescription = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparatorCut = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.nodeIcon = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeIcon();
            this.nodeTextBoxName = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeTextBoxType = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeComboBoxPriority = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeComboBox();
            this.nodeComboBoxDialogMode = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeComboBox();
            this.nodeCheckBoxMustAckEvent = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeCheckBox();
            this.nodeComboBoxAckUserLevel = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeComboBox();
            this.nodeTextBoxDynamicSource = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeTextBoxTriggerValue = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeComboBoxTriggerComparer = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeComboBox();
            this.nodeCheckBoxTriggerCompareNoCase = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeCheckBox();
            this.nodeTextBoxTriggerResetValue = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeTextBoxResetUserLevel = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeCheckBoxTriggerAutoReset = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeCheckBox();
            this.nodeNumericUpDownPollingFreq = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeNumericUpDown();
            this.nodeEventActiveColor = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeColorButton();
            this.nodeEventInactiveColor = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeColorButton();
            this.nodeEventAckColor = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeColorButton();
            this.nodeCheckBoxLogToFileEvent = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeCheckBox();
            this.nodeTextBoxDescription = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextBox();
            this.nodeTextBoxActiveMacro = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextWithDottedButton();
            this.nodeTextBoxInactiveMacro = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextWithDottedButton();
            this.nodeTextBoxAckMacro = new global::Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls.NodeTextWithDottedButton();
            this.tabPageEventDialog = new System.Windows.Forms.TabPage();
            this.panelListOptions = new System.Windows.Forms.Panel();
            this.groupBoxSize = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxColumnHeaderFont = new System.Windows.Forms.ComboBox();
            this.comboBoxFontGeneral = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDownWidth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHeigth = new System.Windows.Forms.NumericUpDown();
            this.labelWidth = new System.Windows.Forms.Label();
            this.labelHeigth = new System.Windows.Forms.Label();
            this.groupBoxListHandling = new System.Windows.Forms.GroupBox();
            this.checkBoxShowInactiveEvents = new System.Windows.Forms.CheckBox();
            this.buttonSelectColumns = new System.Windows.Forms.Button();
            this.radioButtonStateList = new System.Windows.Forms.RadioButton();
            this.radioButtonHistoryList = new System.Windows.Forms.RadioButton();
            this.labelSelectDialogMode = new System.Windows.Forms.Label();
            this.comboBoxEventList = new System.Windows.Forms.ComboBox();
            this.tabPageEventService = new System.Windows.Forms.TabPage();
            this.panelService = new System.Windows.Forms.Panel();
            this.groupBoxAlarmList = new System.Windows.Forms.GroupBox();
            this.numericUpDownInternalBufferSize = new System.Windows.Forms.NumericUpDown();
            this.checkBoxFixedInternalBuffer = new System.Windows.Forms.CheckBox();
            this.groupBoxSaveProperties = new System.Windows.Forms.GroupBox();
            this.numericUpDownTimeInterval = new System.Windows.Forms.NumericUpDown();
            this.checkBoxTimeInterval = new System.Windows.Forms.CheckBox();
            this.buttonLogColumns = new System.Windows.Forms.Button();
            this.checkBoxLogEvents = new System.Windows.Forms.CheckBox();
            this._labelSaveEventsDescr = new System.Windows.Forms.Label();
            this.checkBoxUseWriteBuffer = new System.Windows.Forms.CheckBox();
            this.checkBoxAllowMultipleFiles = new System.Windows.Forms.CheckBox();
            this.textBoxEventFilePath = new System.Windows.Forms.TextBox();
            this.checkBoxMaxFilesize = new System.Windows.Forms.CheckBox();
            this.numericUpDownWriteBufferSize = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMaxFileSize = new System.Windows.Forms.NumericUpDown();
            this.tabControlEventView.SuspendLayout();
            this.tabPageEventView.SuspendLayout();
            this.contextMenuStripEventView.SuspendLayout();
            this.tabPageEventDialog.SuspendLayout();
            this.panelListOptions.SuspendLayout();
            this.groupBoxSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeigth)).BeginInit();
            this.groupBoxListHandling.SuspendLayout();
            this.tabPageEventService.SuspendLayout();
            this.panelService.SuspendLayout();
            this.groupBoxAlarmList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInternalBufferSize)).BeginInit();
            this.groupBoxSaveProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWriteBufferSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxFileSize)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlEventView
            // 
            this.tabControlEventView.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControlEventView.Controls.Add(this.tabPageEventView);
            this.tabControlEventView.Controls.Add(this.tabPageEventDialog);
            this.tabControlEventView.Controls.Add(this.tabPageEventService);
            this.tabControlEventView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlEventView.Location = new System.Drawing.Point(0, 0);
            this.tabControlEventView.Name = "tabControlEventView";
            this.tabControlEventView.SelectedIndex = 0;
            this.tabControlEventView.Size = new System.Drawing.Size(541, 281);
            this.tabControlEventView.TabIndex = 0;
            // 
            // tabPageEventView
            // 
            this.tabPageEventView.AutoScroll = true;
            this.tabPageEventView.Controls.Add(this.treeListViewEventView);
            this.tabPageEventView.Location = new System.Drawing.Point(4, 4);
            this.tabPageEventView.Name = "tabPageEventView";
            this.tabPageEventView.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEventView.Size = new System.Drawing.Size(533, 255);
            this.tabPageEventView.TabIndex = 0;
            this.tabPageEventView.Text = "Alarm View";
            this.tabPageEventView.UseVisualStyleBackColor = true;
            // 
            // treeListViewEventView
            // 
            this.treeListViewEventView.AllowColumnReorder = true;
            this.treeListViewEventView.AllowDrop = true;
            this.treeListViewEventView.BackColor = System.Drawing.SystemColors.Window;
            this.treeListViewEventView.Columns.Add(this.treeColumnName);
            this.treeListViewEventView.Columns.Add(this.treeColumnType);
            this.treeListViewEventView.Columns.Add(this.treeColumnPriority);
            this.treeListViewEventView.Columns.Add(this.treeColumnDynamicValue);
            this.treeListViewEventView.Columns.Add(this.treeColumnLogToFileEvent);
            this.treeListViewEventView.Columns.Add(this.treeColumnTriggerValue);
            this.treeListViewEventView.Columns.Add(this.treeColumnTriggerComparer);
            this.treeListViewEventView.Columns.Add(this.treeColumnTriggerCompareNoCase);
            this.treeListViewEventView.Columns.Add(this.treeColumnTriggerResetValue);
            this.treeListViewEventView.Columns.Add(this.treeColumnResetUserLevel);
            this.treeListViewEventView.Columns.Add(this.treeColumnTriggerAutoReset);
            this.treeListViewEventView.Columns.Add(this.treeColumnPollingFreq);
            this.treeListViewEventView.Columns.Add(this.treeColumnActiveColor);
            this.treeListViewEventView.Columns.Add(this.treeColumnInactiveColor);
            this.treeListViewEventView.Columns.Add(this.treeColumnAckColor);
            this.treeListViewEventView.Columns.Add(this.treeColumnActiveEventMacro);
            this.treeListViewEventView.Columns.Add(this.treeColumnInactiveEventMacro);
            this.treeListViewEventView.Columns.Add(this.treeColumnAckEventMacro);
            this.treeListViewEventView.Columns.Add(this.treeColumnDescription);
            this.treeListViewEventView.Columns.Add(this.treeColumnAckUserLevel);
            this.treeListViewEventView.Columns.Add(this.treeColumnDialogMode);
            this.treeListViewEventView.Columns.Add(this.treeColumnMustAck);
            this.treeListViewEventView.ContextMenuStrip = this.contextMenuStripEventView;
            this.treeListViewEventView.DefaultToolTipProvider = null;
            this.treeListViewEventView.DisplayDraggingNodes = true;
            this.treeListViewEventView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeListViewEventView.DragDropMarkColor = System.Drawing.Color.Black;
            this.treeListViewEventView.DragDropMarkWidth = 2F;
            this.treeListViewEventView.FullRowSelect = true;
            this.treeListViewEventView.KeepNodesExpanded = true;
            this.treeListViewEventView.LineColor = System.Drawing.SystemColors.ControlDark;
            this.treeListViewEventView.LoadOnDemand = true;
            this.treeListViewEventView.Location = new System.Drawing.Point(3, 3);
            this.treeListViewEventView.Model = null;
            this.treeListViewEventView.Name = "treeListViewEventView";
            this.treeListViewEventView.NodeControls.Add(this.nodeIcon);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxName);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxType);
            this.treeListViewEventView.NodeControls.Add(this.nodeComboBoxPriority);
            this.treeListViewEventView.NodeControls.Add(this.nodeComboBoxDialogMode);
            this.treeListViewEventView.NodeControls.Add(this.nodeCheckBoxMustAckEvent);
            this.treeListViewEventView.NodeControls.Add(this.nodeComboBoxAckUserLevel);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxDynamicSource);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxTriggerValue);
            this.treeListViewEventView.NodeControls.Add(this.nodeComboBoxTriggerComparer);
            this.treeListViewEventView.NodeControls.Add(this.nodeCheckBoxTriggerCompareNoCase);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxTriggerResetValue);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxResetUserLevel);
            this.treeListViewEventView.NodeControls.Add(this.nodeCheckBoxTriggerAutoReset);
            this.treeListViewEventView.NodeControls.Add(this.nodeNumericUpDownPollingFreq);
            this.treeListViewEventView.NodeControls.Add(this.nodeEventActiveColor);
            this.treeListViewEventView.NodeControls.Add(this.nodeEventInactiveColor);
            this.treeListViewEventView.NodeControls.Add(this.nodeEventAckColor);
            this.treeListViewEventView.NodeControls.Add(this.nodeCheckBoxLogToFileEvent);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxDescription);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxActiveMacro);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxInactiveMacro);
            this.treeListViewEventView.NodeControls.Add(this.nodeTextBoxAckMacro);
            this.treeListViewEventView.ScrollPosition = new System.Drawing.Point(0, 0);
            this.treeListViewEventView.SelectedNode = null;
            this.treeListViewEventView.SelectionMode = global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeSelectionMode.MultiSameParent;
            this.treeListViewEventView.ShowNodeToolTips = true;
            this.treeListViewEventView.Size = new System.Drawing.Size(527, 249);
            this.treeListViewEventView.TabIndex = 0;
            this.treeListViewEventView.Text = "Event View";
            this.treeListViewEventView.UseColumns = true;
            this.treeListViewEventView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.TreeListViewEventViewItemDrag);
            this.treeListViewEventView.NodeMouseClick += new System.EventHandler<TreeNodeAdvMouseEventArgs>(this.TreeListViewEventViewNodeMouseClick);
            this.treeListViewEventView.BeyondTreeMouseClick += new System.EventHandler<TreeNodeAdvMouseEventArgs>(this.TreeListViewEventViewBeyondTreeMouseClick);
            this.treeListViewEventView.NodeMouseDoubleClick += new System.EventHandler<TreeNodeAdvMouseEventArgs>(this.TreeListViewEventViewNodeMouseDoubleClick);
            this.treeListViewEventView.ColumnClicked += new System.EventHandler<global::Solnolia.Controls.UserControls.TreeListView.Tree.TreeColumnClickedEventArgs>(this.TreeListViewEventViewColumnClicked);
            this.treeListViewEventView.SelectionChanged += new System.EventHandler(this.TreeListViewEventViewSelectionChanged);
            this.treeListViewEventView.DragDrop += new System.Windows.Forms.DragEventHandler(this.TreeListViewEventViewDragDrop);
            this.treeListViewEventView.DragOver += new System.Windows.Forms.DragEventHandler(this.TreeListViewEventViewDragOver);
            this.treeListViewEventView.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.TreeListViewEventViewQueryContinueDrag);
            this.treeListViewEventView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeListViewEventViewKeyDown);
            this.treeListViewEventView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TreeListViewEventViewKeyUp);
            // 
            // treeColumnName
            // 
            this.treeColumnName.Header = "Name";
            this.treeColumnName.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnName.TooltipText = "Name";
            this.treeColumnName.Width = 225;
            // 
            // treeColumnType
            // 
            this.treeColumnType.Header = "Type";
            this.treeColumnType.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnType.TooltipText = "Type";
            this.treeColumnType.Width = 75;
            // 
            // treeColumnPriority
            // 
            this.treeColumnPriority.Header = "Priority";
            this.treeColumnPriority.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnPriority.TooltipText = "Sets the priority of the category";
            this.treeColumnPriority.Width = 125;
            // 
            // treeColumnDynamicValue
            // 
            this.treeColumnDynamicValue.Header = "Source";
            this.treeColumnDynamicValue.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnDynamicValue.TooltipText = null;
            this.treeColumnDynamicValue.Width = 200;
            // 
            // treeColumnLogToFileEvent
            // 
            this.treeColumnLogToFileEvent.Header = "Log to File";
            this.treeColumnLogToFileEvent.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnLogToFileEvent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.treeColumnLogToFileEvent.TooltipText = "allow the service to log the event into a file";
            this.treeColumnLogToFileEvent.Width = 75;
            // 
            // treeColumnTriggerValue
            // 
            this.treeColumnTriggerValue.Header = "Trigger";
            this.treeColumnTriggerValue.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnTriggerValue.TooltipText = "Trigger";
            this.treeColumnTriggerValue.Width = 200;
            // 
            // treeColumnTriggerComparer
            // 
            this.treeColumnTriggerComparer.Header = "Compare";
            this.treeColumnTriggerComparer.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnTriggerComparer.TooltipText = "Comparer";
            this.treeColumnTriggerComparer.Width = 53;
            // 
            // treeColumnTriggerCompareNoCase
            // 
            this.treeColumnTriggerCompareNoCase.Header = "Case sensitive";
            this.treeColumnTriggerCompareNoCase.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnTriggerCompareNoCase.TooltipText = "Case sensitive comparing";
            // 
            // treeColumnTriggerResetValue
            // 
            this.treeColumnTriggerResetValue.Header = "Reset";
            this.treeColumnTriggerResetValue.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnTriggerResetValue.TooltipText = "Reset Value";
            // 
            // treeColumnResetUserLevel
            // 
            this.treeColumnResetUserLevel.Header = "Reset UserLevel";
            this.treeColumnResetUserLevel.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnResetUserLevel.TooltipText = "The min. userlevel that the user needs to reset the event manually";
            this.treeColumnResetUserLevel.Width = 125;
            // 
            // treeColumnTriggerAutoReset
            // 
            this.treeColumnTriggerAutoReset.Header = "AutoReset";
            this.treeColumnTriggerAutoReset.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnTriggerAutoReset.TooltipText = "Autoreset the value triggerring";
            this.treeColumnTriggerAutoReset.Width = 63;
            // 
            // treeColumnPollingFreq
            // 
            this.treeColumnPollingFreq.Header = "Polling Frequency";
            this.treeColumnPollingFreq.IsVisible = false;
            this.treeColumnPollingFreq.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnPollingFreq.TooltipText = "Polling Frequency in ms";
            this.treeColumnPollingFreq.Width = 125;
            // 
            // treeColumnActiveColor
            // 
            this.treeColumnActiveColor.Header = "Active Color";
            this.treeColumnActiveColor.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnActiveColor.TooltipText = "Active Color";
            this.treeColumnActiveColor.Width = 75;
            // 
            // treeColumnInactiveColor
            // 
            this.treeColumnInactiveColor.Header = "Inactive Color";
            this.treeColumnInactiveColor.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnInactiveColor.TooltipText = "Inactive Color";
            this.treeColumnInactiveColor.Width = 75;
            // 
            // treeColumnAckColor
            // 
            this.treeColumnAckColor.Header = "Ack. Color";
            this.treeColumnAckColor.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnAckColor.TooltipText = "Acknowlege Color";
            this.treeColumnAckColor.Width = 75;
            // 
            // treeColumnActiveEventMacro
            // 
            this.treeColumnActiveEventMacro.Header = "Active Macro";
            this.treeColumnActiveEventMacro.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnActiveEventMacro.TooltipText = "Select a macro that should be executed when the alarm change the state from inactive to ac" +
                "tive";
            this.treeColumnActiveEventMacro.Width = 75;
            // 
            // treeColumnInactiveEventMacro
            // 
            this.treeColumnInactiveEventMacro.Header = "Inactive Macro";
            this.treeColumnInactiveEventMacro.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnInactiveEventMacro.TooltipText = "Select a macro that should be executed when the alarm change the state from active to i" +
                "nactive";
            this.treeColumnInactiveEventMacro.Width = 75;
            // 
            // treeColumnAckEventMacro
            // 
            this.treeColumnAckEventMacro.Header = "Ack. Macro";
            this.treeColumnAckEventMacro.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnAckEventMacro.TooltipText = "Select a macro that should be executed when a user acknowledged the alarm";
            this.treeColumnAckEventMacro.Width = 75;
            // 
            // treeColumnDescription
            // 
            this.treeColumnDescription.Header = "Description";
            this.treeColumnDescription.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnDescription.TooltipText = "Description";
            this.treeColumnDescription.Width = 100;
            // 
            // treeColumnAckUserLevel
            // 
            this.treeColumnAckUserLevel.Header = "Ack. Userlevel";
            this.treeColumnAckUserLevel.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnAckUserLevel.TooltipText = "The min. userlevel that the user needs to acknowledge the event";
            this.treeColumnAckUserLevel.Width = 125;
            // 
            // treeColumnDialogMode
            // 
            this.treeColumnDialogMode.Header = "Dialog";
            this.treeColumnDialogMode.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnDialogMode.TooltipText = "Sets the dialogmode";
            this.treeColumnDialogMode.Width = 125;
            // 
            // treeColumnMustAck
            // 
            this.treeColumnMustAck.Header = "Must Ack.";
            this.treeColumnMustAck.SortOrder = System.Windows.Forms.SortOrder.None;
            this.treeColumnMustAck.TooltipText = "the user had to acknowledge the event within a dialog box, before continuing";
            this.treeColumnMustAck.Width = 75;
            // 
            // contextMenuStripEventView
            // 
            this.contextMenuStripEventView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemAddCategory,
            this.ToolStripMenuItemAddEvent,
            this.ToolStripMenuItemAddTrigger,
            this.ToolStripMenuItemAddDirectory,
            this.ToolStripSeparatorRemove,
            this.ToolStripMenuItemRemove,
            this.ToolStripMenuItemEditDescription,
            this.ToolStripSeparatorCut,
            this.ToolStripMenuItemCut,
            this.ToolStripMenuItemCopy,
            this.ToolStripMenuItemPaste});
            this.contextMenuStripEventView.Name = "contextMenuStripEventView";
            this.contextMenuStripEventView.Size = new System.Drawing.Size(158, 214);
            this.contextMenuStripEventView.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStripEventViewOpening);
            // 
            // ToolStripMenuItemAddCategory
            // 
            this.ToolStripMenuItemAddCategory.Name = "ToolStripMenuItemAddCategory";
            this.ToolStripMenuItemAddCategory.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemAddCategory.Text = "Add Category";
            this.ToolStripMenuItemAddCategory.Click += new System.EventHandler(this.AddCategoryToolStripMenuItemClick);
            // 
            // ToolStripMenuItemAddEvent
            // 
            this.ToolStripMenuItemAddEvent.Name = "ToolStripMenuItemAddEvent";
            this.ToolStripMenuItemAddEvent.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemAddEvent.Text = "Add Alarm";
            this.ToolStripMenuItemAddEvent.Click += new System.EventHandler(this.AddEventToolStripMenuItemClick);
            // 
            // ToolStripMenuItemAddTrigger
            // 
            this.ToolStripMenuItemAddTrigger.Name = "ToolStripMenuItemAddTrigger";
            this.ToolStripMenuItemAddTrigger.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemAddTrigger.Text = "Add Trigger";
            this.ToolStripMenuItemAddTrigger.Click += new System.EventHandler(this.AddTriggerToolStripMenuItemClick);
            // 
            // ToolStripMenuItemAddDirectory
            // 
            this.ToolStripMenuItemAddDirectory.Name = "ToolStripMenuItemAddDirectory";
            this.ToolStripMenuItemAddDirectory.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemAddDirectory.Text = "Add Directory";
            this.ToolStripMenuItemAddDirectory.Click += new System.EventHandler(this.AddDirectoryToolStripMenuItemClick);
            // 
            // ToolStripSeparatorRemove
            // 
            this.ToolStripSeparatorRemove.Name = "ToolStripSeparatorRemove";
            this.ToolStripSeparatorRemove.Size = new System.Drawing.Size(154, 6);
            // 
            // ToolStripMenuItemRemove
            // 
            this.ToolStripMenuItemRemove.Name = "ToolStripMenuItemRemove";
            this.ToolStripMenuItemRemove.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.ToolStripMenuItemRemove.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemRemove.Text = "Remove";
            this.ToolStripMenuItemRemove.Click += new System.EventHandler(this.RemoveSelectedItemsToolStripMenuItemClick);
            // 
            // ToolStripMenuItemEditDescription
            // 
            this.ToolStripMenuItemEditDescription.Name = "ToolStripMenuItemEditDescription";
            this.ToolStripMenuItemEditDescription.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemEditDescription.Text = "Edit Description";
            this.ToolStripMenuItemEditDescription.Click += new System.EventHandler(this.CreateDescriptionToolStripMenuItemClick);
            // 
            // ToolStripSeparatorCut
            // 
            this.ToolStripSeparatorCut.Name = "ToolStripSeparatorCut";
            this.ToolStripSeparatorCut.Size = new System.Drawing.Size(154, 6);
            // 
            // ToolStripMenuItemCut
            // 
            this.ToolStripMenuItemCut.Name = "ToolStripMenuItemCut";
            this.ToolStripMenuItemCut.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemCut.Text = "Cut";
            this.ToolStripMenuItemCut.Click += new System.EventHandler(this.CutToolStripMenuItemClick);
            // 
            // ToolStripMenuItemCopy
            // 
            this.ToolStripMenuItemCopy.Name = "ToolStripMenuItemCopy";
            this.ToolStripMenuItemCopy.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemCopy.Text = "Copy";
            this.ToolStripMenuItemCopy.Click += new System.EventHandler(this.CopyToolStripMenuItemClick);
            // 
            // ToolStripMenuItemPaste
            // 
            this.ToolStripMenuItemPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ToolStripMenuItemPaste.Name = "ToolStripMenuItemPaste";
            this.ToolStripMenuItemPaste.Size = new System.Drawing.Size(157, 22);
            this.ToolStripMenuItemPaste.Text = "Paste";
            this.ToolStripMenuItemPaste.Click += new System.EventHandler(this.PasteToolStripMenuItemClick);
            // 
            // nodeIcon
            // 
            this.nodeIcon.DataPropertyName = "Image";
            this.nodeIcon.FixedSize = false;
            this.nodeIcon.LeftMargin = 0;
            this.nodeIcon.ParentColumn = this.treeColumnName;
            this.nodeIcon.VirtualMode = true;
            this.nodeIcon.ValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeIconValueNeeded);
            // 
            // nodeTextBoxName
            // 
            this.nodeTextBoxName.DataPropertyName = "Name";
            this.nodeTextBoxName.FixedSize = false;
            this.nodeTextBoxName.IncrementalSearchEnabled = true;
            this.nodeTextBoxName.LeftMargin = 3;
            this.nodeTextBoxName.ParentColumn = this.treeColumnName;
            // 
            // nodeTextBoxType
            // 
            this.nodeTextBoxType.DataPropertyName = "ItemTypeName";
            this.nodeTextBoxType.EditEnabled = false;
            this.nodeTextBoxType.FixedSize = false;
            this.nodeTextBoxType.IncrementalSearchEnabled = true;
            this.nodeTextBoxType.LeftMargin = 2;
            this.nodeTextBoxType.ParentColumn = this.treeColumnType;
            // 
            // nodeComboBoxPriority
            // 
            this.nodeComboBoxPriority.CreateNewObjectText = null;
            this.nodeComboBoxPriority.DataPropertyName = "Priority";
            this.nodeComboBoxPriority.DefaultObj = null;
            this.nodeComboBoxPriority.EditObjectListDescription = "Edit list ...";
            this.nodeComboBoxPriority.EditOnClick = true;
            this.nodeComboBoxPriority.EmptyObjectEntryText = null;
            this.nodeComboBoxPriority.FixedSize = false;
            this.nodeComboBoxPriority.IncrementalSearchEnabled = true;
            this.nodeComboBoxPriority.LeftMargin = 2;
            this.nodeComboBoxPriority.ParentColumn = this.treeColumnPriority;
            // 
            // nodeComboBoxDialogMode
            // 
            this.nodeComboBoxDialogMode.CreateNewObjectText = null;
            this.nodeComboBoxDialogMode.DataPropertyName = "DialogMode";
            this.nodeComboBoxDialogMode.DefaultObj = null;
            this.nodeComboBoxDialogMode.EditObjectListDescription = null;
            this.nodeComboBoxDialogMode.EditOnClick = true;
            this.nodeComboBoxDialogMode.EmptyObjectEntryText = null;
            this.nodeComboBoxDialogMode.FixedSize = false;
            this.nodeComboBoxDialogMode.IncrementalSearchEnabled = true;
            this.nodeComboBoxDialogMode.LeftMargin = 2;
            this.nodeComboBoxDialogMode.ParentColumn = this.treeColumnDialogMode;
            // 
            // nodeCheckBoxMustAckEvent
            // 
            this.nodeCheckBoxMustAckEvent.DataPropertyName = "MustAck";
            this.nodeCheckBoxMustAckEvent.FixedSize = false;
            this.nodeCheckBoxMustAckEvent.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.nodeCheckBoxMustAckEvent.LeftMargin = 0;
            this.nodeCheckBoxMustAckEvent.ParentColumn = this.treeColumnMustAck;
            // 
            // nodeComboBoxAckUserLevel
            // 
            this.nodeComboBoxAckUserLevel.CreateNewObjectText = null;
            this.nodeComboBoxAckUserLevel.DefaultObj = null;
            this.nodeComboBoxAckUserLevel.EditObjectListDescription = null;
            this.nodeComboBoxAckUserLevel.EditOnClick = true;
            this.nodeComboBoxAckUserLevel.EmptyObjectEntryText = null;
            this.nodeComboBoxAckUserLevel.FixedSize = false;
            this.nodeComboBoxAckUserLevel.IncrementalSearchEnabled = true;
            this.nodeComboBoxAckUserLevel.LeftMargin = 2;
            this.nodeComboBoxAckUserLevel.ParentColumn = this.treeColumnAckUserLevel;
            this.nodeComboBoxAckUserLevel.VirtualMode = true;
            // 
            // nodeTextBoxDynamicSource
            // 
            this.nodeTextBoxDynamicSource.DataPropertyName = "Source";
            this.nodeTextBoxDynamicSource.EditEnabled = false;
            this.nodeTextBoxDynamicSource.EditOnClick = true;
            this.nodeTextBoxDynamicSource.FixedSize = false;
            this.nodeTextBoxDynamicSource.IncrementalSearchEnabled = true;
            this.nodeTextBoxDynamicSource.LeftMargin = 3;
            this.nodeTextBoxDynamicSource.ParentColumn = this.treeColumnDynamicValue;
            // 
            // nodeTextBoxTriggerValue
            // 
            this.nodeTextBoxTriggerValue.DataPropertyName = "DisplayValue";
            this.nodeTextBoxTriggerValue.EditEnabled = false;
            this.nodeTextBoxTriggerValue.EditOnClick = true;
            this.nodeTextBoxTriggerValue.FixedSize = false;
            this.nodeTextBoxTriggerValue.IncrementalSearchEnabled = true;
            this.nodeTextBoxTriggerValue.LeftMargin = 2;
            this.nodeTextBoxTriggerValue.ParentColumn = this.treeColumnTriggerValue;
            // 
            // nodeComboBoxTriggerComparer
            // 
            this.nodeComboBoxTriggerComparer.CreateNewObjectText = null;
            this.nodeComboBoxTriggerComparer.DefaultObj = null;
            this.nodeComboBoxTriggerComparer.EditEnabled = false;
            this.nodeComboBoxTriggerComparer.EditObjectListDescription = null;
            this.nodeComboBoxTriggerComparer.EditOnClick = true;
            this.nodeComboBoxTriggerComparer.EmptyObjectEntryText = null;
            this.nodeComboBoxTriggerComparer.FixedSize = false;
            this.nodeComboBoxTriggerComparer.IncrementalSearchEnabled = true;
            this.nodeComboBoxTriggerComparer.LeftMargin = 2;
            this.nodeComboBoxTriggerComparer.ParentColumn = this.treeColumnTriggerComparer;
            this.nodeComboBoxTriggerComparer.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.nodeComboBoxTriggerComparer.VirtualMode = true;
            // 
            // nodeCheckBoxTriggerCompareNoCase
            // 
            this.nodeCheckBoxTriggerCompareNoCase.EditEnabled = false;
            this.nodeCheckBoxTriggerCompareNoCase.FixedSize = false;
            this.nodeCheckBoxTriggerCompareNoCase.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.nodeCheckBoxTriggerCompareNoCase.LeftMargin = 0;
            this.nodeCheckBoxTriggerCompareNoCase.ParentColumn = this.treeColumnTriggerCompareNoCase;
            this.nodeCheckBoxTriggerCompareNoCase.VirtualMode = true;
            // 
            // nodeTextBoxTriggerResetValue
            // 
            this.nodeTextBoxTriggerResetValue.DataPropertyName = "Reset";
            this.nodeTextBoxTriggerResetValue.EditEnabled = false;
            this.nodeTextBoxTriggerResetValue.EditOnClick = true;
            this.nodeTextBoxTriggerResetValue.FixedSize = false;
            this.nodeTextBoxTriggerResetValue.IncrementalSearchEnabled = true;
            this.nodeTextBoxTriggerResetValue.LeftMargin = 2;
            this.nodeTextBoxTriggerResetValue.ParentColumn = this.treeColumnTriggerResetValue;
            // 
            // nodeTextBoxResetUserLevel
            // 
            this.nodeTextBoxResetUserLevel.DataPropertyName = "ResetUserLevelString";
            this.nodeTextBoxResetUserLevel.EditEnabled = false;
            this.nodeTextBoxResetUserLevel.FixedSize = false;
            this.nodeTextBoxResetUserLevel.IncrementalSearchEnabled = true;
            this.nodeTextBoxResetUserLevel.LeftMargin = 2;
            this.nodeTextBoxResetUserLevel.ParentColumn = this.treeColumnResetUserLevel;
            // 
            // nodeCheckBoxTriggerAutoReset
            // 
            this.nodeCheckBoxTriggerAutoReset.EditEnabled = false;
            this.nodeCheckBoxTriggerAutoReset.FixedSize = false;
            this.nodeCheckBoxTriggerAutoReset.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.nodeCheckBoxTriggerAutoReset.LeftMargin = 0;
            this.nodeCheckBoxTriggerAutoReset.ParentColumn = this.treeColumnTriggerAutoReset;
            this.nodeCheckBoxTriggerAutoReset.VirtualMode = true;
            // 
            // nodeNumericUpDownPollingFreq
            // 
            this.nodeNumericUpDownPollingFreq.DataPropertyName = "PollingFrequency";
            this.nodeNumericUpDownPollingFreq.EditOnClick = true;
            this.nodeNumericUpDownPollingFreq.FixedSize = false;
            this.nodeNumericUpDownPollingFreq.Increment = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nodeNumericUpDownPollingFreq.IncrementalSearchEnabled = true;
            this.nodeNumericUpDownPollingFreq.LeftMargin = 2;
            this.nodeNumericUpDownPollingFreq.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nodeNumericUpDownPollingFreq.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.nodeNumericUpDownPollingFreq.ParentColumn = this.treeColumnPollingFreq;
            // 
            // nodeEventActiveColor
            // 
            this.nodeEventActiveColor.ButtonText = "...";
            this.nodeEventActiveColor.DataPropertyName = "ActiveColor";
            this.nodeEventActiveColor.FixedSize = false;
            this.nodeEventActiveColor.LeftMargin = 0;
            this.nodeEventActiveColor.ParentColumn = this.treeColumnActiveColor;
            this.nodeEventActiveColor.RetrieveColor = null;
            this.nodeEventActiveColor.RetrieveText = null;
            // 
            // nodeEventInactiveColor
            // 
            this.nodeEventInactiveColor.ButtonText = "...";
            this.nodeEventInactiveColor.DataPropertyName = "InactiveColor";
            this.nodeEventInactiveColor.FixedSize = false;
            this.nodeEventInactiveColor.LeftMargin = 0;
            this.nodeEventInactiveColor.ParentColumn = this.treeColumnInactiveColor;
            this.nodeEventInactiveColor.RetrieveColor = null;
            this.nodeEventInactiveColor.RetrieveText = null;
            // 
            // nodeEventAckColor
            // 
            this.nodeEventAckColor.ButtonText = "...";
            this.nodeEventAckColor.DataPropertyName = "AckColor";
            this.nodeEventAckColor.FixedSize = false;
            this.nodeEventAckColor.LeftMargin = 0;
            this.nodeEventAckColor.ParentColumn = this.treeColumnAckColor;
            this.nodeEventAckColor.RetrieveColor = null;
            this.nodeEventAckColor.RetrieveText = null;
            // 
            // nodeCheckBoxLogToFileEvent
            // 
            this.nodeCheckBoxLogToFileEvent.DataPropertyName = "LogToFile";
            this.nodeCheckBoxLogToFileEvent.FixedSize = false;
            this.nodeCheckBoxLogToFileEvent.HorizontalAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.nodeCheckBoxLogToFileEvent.LeftMargin = 0;
            this.nodeCheckBoxLogToFileEvent.ParentColumn = this.treeColumnLogToFileEvent;
            // 
            // nodeTextBoxDescription
            // 
            this.nodeTextBoxDescription.DataPropertyName = "Description";
            this.nodeTextBoxDescription.EditEnabled = false;
            this.nodeTextBoxDescription.EditOnClick = true;
            this.nodeTextBoxDescription.FixedSize = false;
            this.nodeTextBoxDescription.IncrementalSearchEnabled = true;
            this.nodeTextBoxDescription.LeftMargin = 2;
            this.nodeTextBoxDescription.ParentColumn = this.treeColumnDescription;
            // 
            // nodeTextBoxActiveMacro
            // 
            this.nodeTextBoxActiveMacro.ButtonText = "...";
            this.nodeTextBoxActiveMacro.EditOnClick = true;
            this.nodeTextBoxActiveMacro.FixedSize = false;
            this.nodeTextBoxActiveMacro.IncrementalSearchEnabled = true;
            this.nodeTextBoxActiveMacro.LeftMargin = 2;
            this.nodeTextBoxActiveMacro.ParentColumn = this.treeColumnActiveEventMacro;
            this.nodeTextBoxActiveMacro.VirtualMode = true;
            this.nodeTextBoxActiveMacro.ValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxActiveMacroValueNeeded);
            this.nodeTextBoxActiveMacro.ValuePushed += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxActiveMacroValuePushed);
            this.nodeTextBoxActiveMacro.IsVisibleValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxActiveMacroIsVisibleValueNeeded);
            // 
            // nodeTextBoxInactiveMacro
            // 
            this.nodeTextBoxInactiveMacro.ButtonText = "...";
            this.nodeTextBoxInactiveMacro.EditOnClick = true;
            this.nodeTextBoxInactiveMacro.FixedSize = false;
            this.nodeTextBoxInactiveMacro.IncrementalSearchEnabled = true;
            this.nodeTextBoxInactiveMacro.LeftMargin = 2;
            this.nodeTextBoxInactiveMacro.ParentColumn = this.treeColumnInactiveEventMacro;
            this.nodeTextBoxInactiveMacro.VirtualMode = true;
            this.nodeTextBoxInactiveMacro.IsVisibleValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxInactiveMacroIsVisibleValueNeeded);
            this.nodeTextBoxInactiveMacro.ValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxInactiveMacroValueNeeded);
            this.nodeTextBoxInactiveMacro.ValuePushed += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxInactiveMacroValuePushed);
            // 
            // nodeTextBoxAckMacro
            // 
            this.nodeTextBoxAckMacro.ButtonText = "...";
            this.nodeTextBoxAckMacro.EditOnClick = true;
            this.nodeTextBoxAckMacro.FixedSize = false;
            this.nodeTextBoxAckMacro.IncrementalSearchEnabled = true;
            this.nodeTextBoxAckMacro.LeftMargin = 2;
            this.nodeTextBoxAckMacro.ParentColumn = this.treeColumnAckEventMacro;
            this.nodeTextBoxAckMacro.VirtualMode = true;
            this.nodeTextBoxAckMacro.ValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxAckMacroValueNeeded);
            this.nodeTextBoxAckMacro.ValuePushed += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxAckMacroValuePushed);
            this.nodeTextBoxAckMacro.IsVisibleValueNeeded += new System.EventHandler<NodeControlValueEventArgs>(this.NodeComboBoxAckMacroIsVisibleValueNeeded);
            // 
            // tabPageEventDialog
            // 
            this.tabPageEventDialog.AutoScroll = true;
            this.tabPageEventDialog.AutoScrollMinSize = new System.Drawing.Size(530, 280);
            this.tabPageEventDialog.Controls.Add(this.panelListOptions);
            this.tabPageEventDialog.Location = new System.Drawing.Point(4, 4);
            this.tabPageEventDialog.Name = "tabPageEventDialog";
            this.tabPageEventDialog.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageEventDialog.Size = new System.Drawing.Size(533, 255);
            this.tabPageEventDialog.TabIndex = 1;
            this.tabPageEventDialog.Text = "Dialog Properties";
            this.tabPageEventDialog.UseVisualStyleBackColor = true;
            this.tabPageEventDialog.Enter += new System.EventHandler(this.TabPageEventDialogEnter);
            // 
            // panelListOptions
            // 
            this.panelListOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelListOptions.Controls.Add(this.groupBoxSize);
            this.panelListOptions.Controls.Add(this.groupBoxListHandling);
            this.panelListOptions.Controls.Add(this.labelSelectDialogMode);
            this.panelListOptions.Controls.Add(this.comboBoxEventList);
            this.panelListOptions.Location = new System.Drawing.Point(3, 5);
            this.panelListOptions.MinimumSize = new System.Drawing.Size(450, 220);
            this.panelListOptions.Name = "panelListOptions";
            this.panelListOptions.Size = new System.Drawing.Size(524, 288);
            this.panelListOptions.TabIndex = 0;
            // 
            // groupBoxSize
            // 
            this.groupBoxSize.Controls.Add(this.label2);
            this.groupBoxSize.Controls.Add(this.comboBoxColumnHeaderFont);
            this.groupBoxSize.Controls.Add(this.comboBoxFontGeneral);
            this.groupBoxSize.Controls.Add(this.label1);
            this.groupBoxSize.Controls.Add(this.numericUpDownWidth);
            this.groupBoxSize.Controls.Add(this.numericUpDownHeigth);
            this.groupBoxSize.Controls.Add(this.labelWidth);
            this.groupBoxSize.Controls.Add(this.labelHeigth);
            this.groupBoxSize.Location = new System.Drawing.Point(14, 41);
            this.groupBoxSize.MinimumSize = new System.Drawing.Size(385, 49);
            this.groupBoxSize.Name = "groupBoxSize";
            this.groupBoxSize.Size = new System.Drawing.Size(385, 106);
            this.groupBoxSize.TabIndex = 2;
            this.groupBoxSize.TabStop = false;
            this.groupBoxSize.Text = "Design";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(107, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Font Column Header:";
            // 
            // comboBoxColumnHeaderFont
            // 
            this.comboBoxColumnHeaderFont.FormattingEnabled = true;
            this.comboBoxColumnHeaderFont.Location = new System.Drawing.Point(126, 72);
            this.comboBoxColumnHeaderFont.Name = "comboBoxColumnHeaderFont";
            this.comboBoxColumnHeaderFont.Size = new System.Drawing.Size(216, 21);
            this.comboBoxColumnHeaderFont.TabIndex = 7;
            this.comboBoxColumnHeaderFont.SelectedIndexChanged += new System.EventHandler(this.ComboBoxColumnHeaderFontSelectedIndexChanged);
            // 
            // comboBoxFontGeneral
            // 
            this.comboBoxFontGeneral.FormattingEnabled = true;
            this.comboBoxFontGeneral.Location = new System.Drawing.Point(126, 45);
            this.comboBoxFontGeneral.Name = "comboBoxFontGeneral";
            this.comboBoxFontGeneral.Size = new System.Drawing.Size(216, 21);
            this.comboBoxFontGeneral.TabIndex = 5;
            this.comboBoxFontGeneral.SelectedIndexChanged += new System.EventHandler(this.ComboBoxFontGeneralSelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Font Content:";
            // 
            // numericUpDownWidth
            // 
            this.numericUpDownWidth.Location = new System.Drawing.Point(57, 19);
            this.numericUpDownWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownWidth.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownWidth.Name = "numericUpDownWidth";
            this.numericUpDownWidth.Size = new System.Drawing.Size(63, 20);
            this.numericUpDownWidth.TabIndex = 1;
            this.numericUpDownWidth.Value = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numericUpDownWidth.ValueChanged += new System.EventHandler(this.NumericUpDownWidthValueChanged);
            // 
            // numericUpDownHeigth
            // 
            this.numericUpDownHeigth.Location = new System.Drawing.Point(173, 19);
            this.numericUpDownHeigth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownHeigth.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownHeigth.Name = "numericUpDownHeigth";
            this.numericUpDownHeigth.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownHeigth.TabIndex = 3;
            this.numericUpDownHeigth.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownHeigth.ValueChanged += new System.EventHandler(this.NumericUpDownHeigthValueChanged);
            // 
            // labelWidth
            // 
            this.labelWidth.AutoSize = true;
            this.labelWidth.Location = new System.Drawing.Point(13, 21);
            this.labelWidth.Name = "labelWidth";
            this.labelWidth.Size = new System.Drawing.Size(38, 13);
            this.labelWidth.TabIndex = 0;
            this.labelWidth.Text = "&Width:";
            // 
            // labelHeigth
            // 
            this.labelHeigth.AutoSize = true;
            this.labelHeigth.Location = new System.Drawing.Point(126, 21);
            this.labelHeigth.Name = "labelHeigth";
            this.labelHeigth.Size = new System.Drawing.Size(41, 13);
            this.labelHeigth.TabIndex = 2;
            this.labelHeigth.Text = "&Heigth:";
            // 
            // groupBoxListHandling
            // 
            this.groupBoxListHandling.Controls.Add(this.checkBoxShowInactiveEvents);
            this.groupBoxListHandling.Controls.Add(this.buttonSelectColumns);
            this.groupBoxListHandling.Controls.Add(this.radioButtonStateList);
            this.groupBoxListHandling.Controls.Add(this.radioButtonHistoryList);
            this.groupBoxListHandling.Location = new System.Drawing.Point(14, 153);
            this.groupBoxListHandling.MaximumSize = new System.Drawing.Size(385, 70);
            this.groupBoxListHandling.MinimumSize = new System.Drawing.Size(385, 70);
            this.groupBoxListHandling.Name = "groupBoxListHandling";
            this.groupBoxListHandling.Size = new System.Drawing.Size(385, 70);
            this.groupBoxListHandling.TabIndex = 3;
            this.groupBoxListHandling.TabStop = false;
            this.groupBoxListHandling.Text = "Logic";
            // 
            // checkBoxShowInactiveEvents
            // 
            this.checkBoxShowInactiveEvents.AutoSize = true;
            this.checkBoxShowInactiveEvents.Location = new System.Drawing.Point(153, 20);
            this.checkBoxShowInactiveEvents.Name = "checkBoxShowInactiveEvents";
            this.checkBoxShowInactiveEvents.Size = new System.Drawing.Size(128, 17);
            this.checkBoxShowInactiveEvents.TabIndex = 2;
            this.checkBoxShowInactiveEvents.Text = "Show &inactive events";
            this.checkBoxShowInactiveEvents.UseVisualStyleBackColor = true;
            this.checkBoxShowInactiveEvents.CheckedChanged += new System.EventHandler(this.CheckBoxShowInactiveEventsCheckedChanged);
            // 
            // buttonSelectColumns
            // 
            this.buttonSelectColumns.Location = new System.Drawing.Point(287, 17);
            this.buttonSelectColumns.Name = "buttonSelectColumns";
            this.buttonSelectColumns.Size = new System.Drawing.Size(85, 20);
            this.buttonSelectColumns.TabIndex = 3;
            this.buttonSelectColumns.Text = "Columns";
            this.buttonSelectColumns.UseVisualStyleBackColor = true;
            this.buttonSelectColumns.Click += new System.EventHandler(this.ButtonSelectColumnsClick);
            // 
            // radioButtonStateList
            // 
            this.radioButtonStateList.AutoSize = true;
            this.radioButtonStateList.Location = new System.Drawing.Point(16, 19);
            this.radioButtonStateList.Name = "radioButtonStateList";
            this.radioButtonStateList.Size = new System.Drawing.Size(94, 17);
            this.radioButtonStateList.TabIndex = 0;
            this.radioButtonStateList.TabStop = true;
            this.radioButtonStateList.Text = "Event state &list";
            this.radioButtonStateList.UseVisualStyleBackColor = true;
            this.radioButtonStateList.CheckedChanged += new System.EventHandler(this.RadioButtonStateListCheckedChanged);
            // 
            // radioButtonHistoryList
            // 
            this.radioButtonHistoryList.AutoSize = true;
            this.radioButtonHistoryList.Location = new System.Drawing.Point(16, 42);
            this.radioButtonHistoryList.Name = "radioButtonHistoryList";
            this.radioButtonHistoryList.Size = new System.Drawing.Size(101, 17);
            this.radioButtonHistoryList.TabIndex = 1;
            this.radioButtonHistoryList.TabStop = true;
            this.radioButtonHistoryList.Text = "Event &history list";
            this.radioButtonHistoryList.UseVisualStyleBackColor = true;
            // 
            // labelSelectDialogMode
            // 
            this.labelSelectDialogMode.AutoSize = true;
            this.labelSelectDialogMode.Location = new System.Drawing.Point(11, 17);
            this.labelSelectDialogMode.Name = "labelSelectDialogMode";
            this.labelSelectDialogMode.Size = new System.Drawing.Size(70, 13);
            this.labelSelectDialogMode.TabIndex = 0;
            this.labelSelectDialogMode.Text = "Select Dialog";
            // 
            // comboBoxEventList
            // 
            this.comboBoxEventList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEventList.FormattingEnabled = true;
            this.comboBoxEventList.Items.AddRange(new object[] {
            "Modal Dialog",
            "Non-Modal Dialog",
            "Alarminformation Dialog"});
            this.comboBoxEventList.Location = new System.Drawing.Point(107, 14);
            this.comboBoxEventList.Name = "comboBoxEventList";
            this.comboBoxEventList.Size = new System.Drawing.Size(292, 21);
            this.comboBoxEventList.TabIndex = 1;
            this.comboBoxEventList.SelectedIndexChanged += new System.EventHandler(this.ComboBoxEventListSelectedIndexChanged);
            // 
            // tabPageEventService
            // 
            this.tabPageEventService.AutoScroll = true;
            this.tabPageEventService.AutoScrollMinSize = new System.Drawing.Size(530, 280);
            this.tabPageEventService.Controls.Add(this.panelService);
            this.tabPageEventService.Location = new System.Drawing.Point(4, 4);
            this.tabPageEventService.Name = "tabPageEventService";
            this.tabPageEventService.Size = new System.Drawing.Size(533, 255);
            this.tabPageEventService.TabIndex = 2;
            this.tabPageEventService.Text = "Service Properties";
            this.tabPageEventService.UseVisualStyleBackColor = true;
            // 
            // panelService
            // 
            this.panelService.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelService.Controls.Add(this.groupBoxAlarmList);
            this.panelService.Controls.Add(this.groupBoxSaveProperties);
            this.panelService.Location = new System.Drawing.Point(0, 0);
            this.panelService.MinimumSize = new System.Drawing.Size(475, 255);
            this.panelService.Name = "panelService";
            this.panelService.Size = new System.Drawing.Size(527, 255);
            this.panelService.TabIndex = 4;
            // 
            // groupBoxAlarmList
            // 
            this.groupBoxAlarmList.Controls.Add(this.numericUpDownInternalBufferSize);
            this.groupBoxAlarmList.Controls.Add(this.checkBoxFixedInternalBuffer);
            this.groupBoxAlarmList.Location = new System.Drawing.Point(17, 17);
            this.groupBoxAlarmList.MaximumSize = new System.Drawing.Size(447, 64);
            this.groupBoxAlarmList.MinimumSize = new System.Drawing.Size(447, 64);
            this.groupBoxAlarmList.Name = "groupBoxAlarmList";
            this.groupBoxAlarmList.Size = new System.Drawing.Size(447, 64);
            this.groupBoxAlarmList.TabIndex = 4;
            this.groupBoxAlarmList.TabStop = false;
            this.groupBoxAlarmList.Text = "Alarmlist";
            // 
            // numericUpDownInternalBufferSize
            // 
            this.numericUpDownInternalBufferSize.Location = new System.Drawing.Point(170, 21);
            this.numericUpDownInternalBufferSize.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this.numericUpDownInternalBufferSize.Name = "numericUpDownInternalBufferSize";
            this.numericUpDownInternalBufferSize.Size = new System.Drawing.Size(113, 20);
            this.numericUpDownInternalBufferSize.TabIndex = 2;
            this.numericUpDownInternalBufferSize.ThousandsSeparator = true;
            this.numericUpDownInternalBufferSize.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownInternalBufferSize.ValueChanged += new System.EventHandler(this.NumericUpDownInternalBufferSizeValueChanged);
            // 
            // checkBoxFixedInternalBuffer
            // 
            this.checkBoxFixedInternalBuffer.AutoSize = true;
            this.checkBoxFixedInternalBuffer.Location = new System.Drawing.Point(11, 22);
            this.checkBoxFixedInternalBuffer.Name = "checkBoxFixedInternalBuffer";
            this.checkBoxFixedInternalBuffer.Size = new System.Drawing.Size(118, 17);
            this.checkBoxFixedInternalBuffer.TabIndex = 1;
            this.checkBoxFixedInternalBuffer.Text = "Fixed internal buffer";
            this.checkBoxFixedInternalBuffer.UseVisualStyleBackColor = true;
            this.checkBoxFixedInternalBuffer.CheckedChanged += new System.EventHandler(this.CheckBoxFixedInternalBufferCheckedChanged);
            // 
            // groupBoxSaveProperties
            // 
            this.groupBoxSaveProperties.Controls.Add(this.numericUpDownTimeInterval);
            this.groupBoxSaveProperties.Controls.Add(this.checkBoxTimeInterval);
            this.groupBoxSaveProperties.Controls.Add(this.buttonLogColumns);
            this.groupBoxSaveProperties.Controls.Add(this.checkBoxLogEvents);
            this.groupBoxSaveProperties.Controls.Add(this._labelSaveEventsDescr);
            this.groupBoxSaveProperties.Controls.Add(this.checkBoxUseWriteBuffer);
            this.groupBoxSaveProperties.Controls.Add(this.checkBoxAllowMultipleFiles);
            this.groupBoxSaveProperties.Controls.Add(this.textBoxEventFilePath);
            this.groupBoxSaveProperties.Controls.Add(this.checkBoxMaxFilesize);
            this.groupBoxSaveProperties.Controls.Add(this.numericUpDownWriteBufferSize);
            this.groupBoxSaveProperties.Controls.Add(this.numericUpDownMaxFileSize);
            this.groupBoxSaveProperties.Location = new System.Drawing.Point(17, 87);
            this.groupBoxSaveProperties.MaximumSize = new System.Drawing.Size(447, 160);
            this.groupBoxSaveProperties.MinimumSize = new System.Drawing.Size(447, 160);
            this.groupBoxSaveProperties.Name = "groupBoxSaveProperties";
            this.groupBoxSaveProperties.Size = new System.Drawing.Size(447, 160);
            this.groupBoxSaveProperties.TabIndex = 3;
            this.groupBoxSaveProperties.TabStop = false;
            this.groupBoxSaveProperties.Text = "Logfile";
            // 
            // numericUpDownTimeInterval
            // 
            this.numericUpDownTimeInterval.Location = new System.Drawing.Point(170, 102);
            this.numericUpDownTimeInterval.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this.numericUpDownTimeInterval.Name = "numericUpDownTimeInterval";
            this.numericUpDownTimeInterval.Size = new System.Drawing.Size(113, 20);
            this.numericUpDownTimeInterval.TabIndex = 7;
            this.numericUpDownTimeInterval.ThousandsSeparator = true;
            this.numericUpDownTimeInterval.Value = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numericUpDownTimeInterval.ValueChanged += new System.EventHandler(this.NumericUpDownTimeIntervalValueChanged);
            // 
            // checkBoxTimeInterval
            // 
            this.checkBoxTimeInterval.AutoSize = true;
            this.checkBoxTimeInterval.Location = new System.Drawing.Point(11, 103);
            this.checkBoxTimeInterval.Name = "checkBoxTimeInterval";
            this.checkBoxTimeInterval.Size = new System.Drawing.Size(148, 17);
            this.checkBoxTimeInterval.TabIndex = 6;
            this.checkBoxTimeInterval.Text = "Use save interval (in sec.)";
            this.checkBoxTimeInterval.UseVisualStyleBackColor = true;
            this.checkBoxTimeInterval.CheckedChanged += new System.EventHandler(this.CheckBoxTimeIntervalCheckedChanged);
            // 
            // buttonLogColumns
            // 
            this.buttonLogColumns.Location = new System.Drawing.Point(307, 48);
            this.buttonLogColumns.Name = "buttonLogColumns";
            this.buttonLogColumns.Size = new System.Drawing.Size(85, 20);
            this.buttonLogColumns.TabIndex = 3;
            this.buttonLogColumns.Text = "Columns";
            this.buttonLogColumns.UseVisualStyleBackColor = true;
            this.buttonLogColumns.Click += new System.EventHandler(this.ButtonLogColumnsClick);
            // 
            // checkBoxLogEvents
            // 
            this.checkBoxLogEvents.AutoSize = true;
            this.checkBoxLogEvents.Location = new System.Drawing.Point(11, 51);
            this.checkBoxLogEvents.Name = "checkBoxLogEvents";
            this.checkBoxLogEvents.Size = new System.Drawing.Size(110, 17);
            this.checkBoxLogEvents.TabIndex = 1;
            this.checkBoxLogEvents.Text = "Log events to file:";
            this.checkBoxLogEvents.UseVisualStyleBackColor = true;
            this.checkBoxLogEvents.CheckedChanged += new System.EventHandler(this.CheckBoxLogEventsCheckedChanged);
            // 
            // _labelSaveEventsDescr
            // 
            this._labelSaveEventsDescr.AutoSize = true;
            this._labelSaveEventsDescr.Location = new System.Drawing.Point(8, 16);
            this._labelSaveEventsDescr.Name = "_labelSaveEventsDescr";
            this._labelSaveEventsDescr.Size = new System.Drawing.Size(317, 13);
            this._labelSaveEventsDescr.TabIndex = 0;
            this._labelSaveEventsDescr.Text = "Save the events to a text file (Columns are saved in CSV- Format):";
            // 
            // checkBoxUseWriteBuffer
            // 
            this.checkBoxUseWriteBuffer.AutoSize = true;
            this.checkBoxUseWriteBuffer.Location = new System.Drawing.Point(11, 77);
            this.checkBoxUseWriteBuffer.Name = "checkBoxUseWriteBuffer";
            this.checkBoxUseWriteBuffer.Size = new System.Drawing.Size(103, 17);
            this.checkBoxUseWriteBuffer.TabIndex = 4;
            this.checkBoxUseWriteBuffer.Text = "Use write buffer ";
            this.checkBoxUseWriteBuffer.UseVisualStyleBackColor = true;
            this.checkBoxUseWriteBuffer.CheckedChanged += new System.EventHandler(this.CheckBoxUseWriteBufferCheckedChanged);
            // 
            // checkBoxAllowMultipleFiles
            // 
            this.checkBoxAllowMultipleFiles.AutoSize = true;
            this.checkBoxAllowMultipleFiles.Location = new System.Drawing.Point(307, 129);
            this.checkBoxAllowMultipleFiles.Name = "checkBoxAllowMultipleFiles";
            this.checkBoxAllowMultipleFiles.Size = new System.Drawing.Size(128, 17);
            this.checkBoxAllowMultipleFiles.TabIndex = 10;
            this.checkBoxAllowMultipleFiles.Text = "Allow multiple Logfiles";
            this.checkBoxAllowMultipleFiles.UseVisualStyleBackColor = true;
            this.checkBoxAllowMultipleFiles.CheckedChanged += new System.EventHandler(this.CheckBoxAllowMultipleFilesCheckedChanged);
            // 
            // textBoxEventFilePath
            // 
            this.textBoxEventFilePath.Location = new System.Drawing.Point(170, 49);
            this.textBoxEventFilePath.Name = "textBoxEventFilePath";
            this.textBoxEventFilePath.Size = new System.Drawing.Size(113, 20);
            this.textBoxEventFilePath.TabIndex = 2;
            this.textBoxEventFilePath.TextChanged += new System.EventHandler(this.TextBoxEventFilePathTextChanged);
            // 
            // checkBoxMaxFilesize
            // 
            this.checkBoxMaxFilesize.AutoSize = true;
            this.checkBoxMaxFilesize.Location = new System.Drawing.Point(11, 129);
            this.checkBoxMaxFilesize.Name = "checkBoxMaxFilesize";
            this.checkBoxMaxFilesize.Size = new System.Drawing.Size(120, 17);
            this.checkBoxMaxFilesize.TabIndex = 8;
            this.checkBoxMaxFilesize.Text = "Max. filesize ( in KB)";
            this.checkBoxMaxFilesize.UseVisualStyleBackColor = true;
            this.checkBoxMaxFilesize.CheckedChanged += new System.EventHandler(this.CheckBoxMaxFilesizeCheckedChanged);
            // 
            // numericUpDownWriteBufferSize
            // 
            this.numericUpDownWriteBufferSize.Location = new System.Drawing.Point(170, 76);
            this.numericUpDownWriteBufferSize.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this.numericUpDownWriteBufferSize.Name = "numericUpDownWriteBufferSize";
            this.numericUpDownWriteBufferSize.Size = new System.Drawing.Size(113, 20);
            this.numericUpDownWriteBufferSize.TabIndex = 5;
            this.numericUpDownWriteBufferSize.ThousandsSeparator = true;
            this.numericUpDownWriteBufferSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownWriteBufferSize.ValueChanged += new System.EventHandler(this.NumericUpDownWriteBufferSizeValueChanged);
            // 
            // numericUpDownMaxFileSize
            // 
            this.numericUpDownMaxFileSize.Increment = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this.numericUpDownMaxFileSize.Location = new System.Drawing.Point(170, 128);
            this.numericUpDownMaxFileSize.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
            this.numericUpDownMaxFileSize.Name = "numericUpDownMaxFileSize";
            this.numericUpDownMaxFileSize.Size = new System.Drawing.Size(113, 20);
            this.numericUpDownMaxFileSize.TabIndex = 9;
            this.numericUpDownMaxFileSize.Value = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.numericUpDownMaxFileSize.ValueChanged += new System.EventHandler(this.NumericUpDownMaxFileSizeValueChanged);
            // 
            // AlarmCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlEventView);
            this.Name = "AlarmCtrl";
            this.Size = new System.Drawing.Size(541, 281);
            this.tabControlEventView.ResumeLayout(false);
            this.tabPageEventView.ResumeLayout(false);
            this.contextMenuStripEventView.ResumeLayout(false);
            this.tabPageEventDialog.ResumeLayout(false);
            this.panelListOptions.ResumeLayout(false);
            this.panelListOptions.PerformLayout();
            this.groupBoxSize.ResumeLayout(false);
            this.groupBoxSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeigth)).EndInit();
            this.groupBoxListHandling.ResumeLayout(false);
            this.groupBoxListHandling.PerformLayout();
            this.tabPageEventService.ResumeLayout(false);
            this.panelService.ResumeLayout(false);
            this.groupBoxAlarmList.ResumeLayout(false);
            this.groupBoxAlarmList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownInternalBufferSize)).EndInit();
            this.groupBoxSaveProperties.ResumeLayout(false);
            this.groupBoxSaveProperties.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTimeInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWriteBufferSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxFileSize)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
