namespace Solnolia.Controls.Dialogs.ISOMacroEditor
{
    using Solnolia.Controls.Configuration;
    using Solnolia.Controls.UserControls.PropertyGrid;
    using Solnolia.Controls.UserControls.TreeListView.Tree;
    using Solnolia.Controls.UserControls.TreeListView.Tree.NodeControls;
    using Solnolia.JetComponentFactory.Managed;
    using Solnolia.JVWorkspaceModel;
    using Solnolia.JVWorkspaceModel.Workspace.Project;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Xml;
    using Common.Contracts.Enum;
    using Common.JetViewSystem.ObjectPool.ISOMacro;
    using Common.JetViewSystem.Platforms;
    using DevExpress.XtraVerticalGrid.Events;

    [ComVisible(false)]
    public class DlgMacroEditorISO : StorableForm
    {
        #region Member

        private readonly ObjectPool _objectPool;

        private readonly JVProjectItem _projectItem;

        private readonly MacroItem _macroItem;

        private ISOMacro _macro;

        private ISOCommand _populatedCommand;

        private IContainer components;
        private JVPropertyGridControl _propertyGridParams;
        private Button buttonOK;
        private Button buttonCancel;
        private SplitContainer splitContainer1;
        private TreeViewAdv _treeViewAdvCommands;
        private TreeColumn treeColumn_Commands;
        public NodeComboBox nodeComboBoxCommand;
        private Button button_AddCommand;
        private Button button_InsertCommand;
        private Button button_RemoveRow;

        #endregion Member
        private GroupBox groupBox1;

        public DlgMacroEditorISO(MacroItem macro)
        {
            _macroItem = macro;
            if (_macroItem == null)
                return;

            _objectPool = _macroItem.ObjectPool_;
            _projectItem = Model.Instance.GetProjectFromGuid(_objectPool.GetProjectGuid());
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_objectPool == null)
            {
                throw new ArgumentException("Invalid ProjectPtr Parameter!");
            }

            base.OnLoad(e);

            // Initialize modern PropertyGridControl
            _propertyGridParams.HidePropertyDescriptionControl = true;
            _propertyGridParams.PropGrid.CellValueChanged += PropertyGridParamsPropertyValueChanged;

            if (!Common.JetViewSystem.Platforms.PlatformIdentification.IsISOPlatform(_projectItem.Platform, true))
            {
                throw new ApplicationException("DlgISOMacroEditor can only edit ISO-Platforms");
            }

            var xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.LoadXml(_macroItem.Code);
                _macro = new ISOMacro(xmlDocument.FirstChild, _projectItem.PlatformType);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrEmpty(_macroItem.Code))
                {
                    Model.Instance.TraceEvent(JVTraceEventType.Error, 0, $"Cannot edit macro {_macroItem.Name} - {_macroItem.ObjectId}. Unknown code");
                    Trace.WriteLine(ex.Message);
                }
                // create new one
                _macro = new ISOMacro(null, _projectItem.PlatformType);
            }
            treeColumn_Commands.Width = _treeViewAdvCommands.ClientSize.Width;
            nodeComboBoxCommand.ValueNeeded += nodeComboBoxCommand_ValueNeeded;
            nodeComboBoxCommand.ValuePushed += NodeComboBoxCommandValuePushed;
            PopulateMacro(_macro);
            Text = $"Edit Macro {_macroItem.ObjectId} - {_macroItem.Name}";
        }

        private void DlgMacroEditorISO_SizeChanged(object sender, EventArgs e)
        {
            treeColumn_Commands.Width = _treeViewAdvCommands.ClientSize.Width;
        }

        private void PopulateMacro(ISOMacro macro)
        {
            _treeViewAdvCommands.Model = new ISOMacroEditorModel(macro, _treeViewAdvCommands);
            JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(_macro.PlatformType);
            foreach (var cmd in platformTemplate.ISOCommandTemplates)
            {
                ISOCommandTemplate isoCommandTemplate = cmd.Value;
                nodeComboBoxCommand.DropDownItems.Add(isoCommandTemplate);
            }

            if (_treeViewAdvCommands.Root.Children.Count > 0)
            {
                TreeNodeAdv firstCommand = _treeViewAdvCommands.Root.Children[0];
                if (firstCommand != null)
                {
                    _treeViewAdvCommands.SelectedNode = firstCommand;
                }
                _treeViewAdvCommands.Select();
            }
        }

        private XmlDocument SaveMacro()
        {
            var doc = new XmlDocument();
            XmlNode newNode = doc.CreateElement("Macro");
            _macro.Save(newNode);
            doc.AppendChild(newNode);

            return doc;
        }

        /// <summary>
        /// Enables changing of a Command Entry without having to
        /// delete it and start over fresh with the new one.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NodeComboBoxCommandValuePushed(object sender, NodeControlValueEventArgs e)
        {
            JVPlatformTemplate platformTemplate = JVPlatformMgr.GetPlatformTemplate(_macro.PlatformType);

            var command = e.Node.Tag as ISOCommand;
            if (command != null && e.Value != null)
            {
                ISOCommandTemplate cmdTemplate;
                platformTemplate.GetISOCommandTemplate(e.Value.ToString(), out cmdTemplate);
                if (cmdTemplate != null)
                {
                    command.ISOCommandTemplate = cmdTemplate;
                }
                PopulateCommand(command);
            }
        }

        private void nodeComboBoxCommand_ValueNeeded(object sender, NodeControlValueEventArgs e)
        {
            var parm = e.Node.Tag as ISOCommand;
            if (parm != null)
            {
                e.Value = parm.ToString();
            }
        }

        private void TreeViewAdvCommandsSelectionChanged(object sender, EventArgs e)
        {
            if (sender == _treeViewAdvCommands)
            {
                var cmd = _treeViewAdvCommands.CurrentNode.Tag as ISOCommand;
                if (cmd != null)
                {
                    PopulateCommand(cmd);
                }
            }
        }

        private void ButtonAddCommandClick(object sender, EventArgs e)
        {
            ISOCommand newCommand = ISOCommand.CreateEmptyCommand(_macro.PlatformType);
            _macro.ListCommands.Add(newCommand);
            _treeViewAdvCommands.ReloadTree();

            TreeNodeAdv newNode = _treeViewAdvCommands.Root.Children[_treeViewAdvCommands.Root.Children.Count - 1];
            DoAfterNewNodeAdded(newNode);
        }

        private void ButtonInsertCommandClick(object sender, EventArgs e)
        {
            if (_treeViewAdvCommands.SelectedNode == null)
            {
                return;
            }
            var selectedIsoCommand = _treeViewAdvCommands.SelectedNode.Tag as ISOCommand;
            int index = 0;
            if (selectedIsoCommand != null)
            {
                index = _macro.ListCommands.IndexOf(selectedIsoCommand);
            }

            ISOCommand emptyCommand = ISOCommand.CreateEmptyCommand(_macro.PlatformType);
            _macro.ListCommands.Insert(index, emptyCommand);

            _treeViewAdvCommands.ReloadTree();
            TreeNodeAdv newNode = _treeViewAdvCommands.Root.Children[index];
            DoAfterNewNodeAdded(newNode);
        }

        private void DoAfterNewNodeAdded(TreeNodeAdv newNode)
        {
            _treeViewAdvCommands.SelectedNode = newNode;
            _treeViewAdvCommands.Select();

            if (_treeViewAdvCommands.NodeControls.Count == 1) // we only have one node control (Command)
            {
                var nodeComboBox = _treeViewAdvCommands.NodeControls[0] as NodeComboBox;
                nodeComboBox?.BeginEdit();
            }
        }

        private void ButtonRemoveRowClick(object sender, EventArgs e)
        {
            if (_treeViewAdvCommands.SelectedNode == null)
            {
                return;
            }

            var cmdToRemove = _treeViewAdvCommands.SelectedNode.Tag as ISOCommand;
            if (cmdToRemove == null)
                return;

            _treeViewAdvCommands.SelectedNode = null;
            _macro.ListCommands.Remove(cmdToRemove);
            _treeViewAdvCommands.ReloadTree();
        }

        private void PopulateCommand(ISOCommand command)
        {
            _populatedCommand = command;
            var ptable = ISOCommandPropertyTableBuilder.BuildPropTable(_populatedCommand, _projectItem);
            _propertyGridParams.PropGridSetObject(ptable);
        }

        private void PropertyGridParamsPropertyValueChanged(object s, CellValueChangedEventArgs e)
        {
            ISOCommandParamSettingHelper.OnParamChanged(s, e, _propertyGridParams, _populatedCommand, _projectItem);
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            XmlDocument macroXml = SaveMacro();
            _macroItem.Code = macroXml.InnerXml;
            _projectItem.IsModified = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgMacroEditorISO));
            splitContainer1 = new SplitContainer();
            _treeViewAdvCommands = new TreeViewAdv();
            treeColumn_Commands = new TreeColumn();
            nodeComboBoxCommand = new NodeComboBox();
            _propertyGridParams = new JVPropertyGridControl();
            buttonOK = new Button();
            buttonCancel = new Button();
            button_AddCommand = new Button();
            button_InsertCommand = new Button();
            button_RemoveRow = new Button();
            groupBox1 = new GroupBox();
            ((ISupportInitialize)(splitContainer1)).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer1.Location = new System.Drawing.Point(13, 13);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(_treeViewAdvCommands);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(_propertyGridParams);
            splitContainer1.Size = new System.Drawing.Size(361, 348);
            splitContainer1.SplitterDistance = 173;
            splitContainer1.TabIndex = 16;
            // 
            // _treeViewAdvCommands
            // 
            _treeViewAdvCommands.BackColor = System.Drawing.SystemColors.Window;
            _treeViewAdvCommands.Columns.Add(treeColumn_Commands);
            _treeViewAdvCommands.DefaultToolTipProvider = null;
            _treeViewAdvCommands.Dock = DockStyle.Fill;
            _treeViewAdvCommands.DragDropMarkColor = System.Drawing.Color.Black;
            _treeViewAdvCommands.GridLineStyle = GridLineStyle.HorizontalAndVertical;
            _treeViewAdvCommands.Indent = 0;
            _treeViewAdvCommands.KeepNodesExpanded = true;
            _treeViewAdvCommands.LineColor = System.Drawing.SystemColors.ControlDark;
            _treeViewAdvCommands.Location = new System.Drawing.Point(0, 0);
            _treeViewAdvCommands.Model = null;
            _treeViewAdvCommands.Name = "_treeViewAdvCommands";
            _treeViewAdvCommands.NodeControls.Add(nodeComboBoxCommand);
            _treeViewAdvCommands.ScrollPosition = new System.Drawing.Point(0, 0);
            _treeViewAdvCommands.SelectedNode = null;
            _treeViewAdvCommands.ShowLines = false;
            _treeViewAdvCommands.ShowPlusMinus = false;
            _treeViewAdvCommands.Size = new System.Drawing.Size(361, 173);
            _treeViewAdvCommands.TabIndex = 0;
            _treeViewAdvCommands.Text = "treeViewAdv1";
            _treeViewAdvCommands.UseColumns = true;
            _treeViewAdvCommands.SelectionChanged += TreeViewAdvCommandsSelectionChanged;
            // 
            // treeColumn_Commands
            // 
            treeColumn_Commands.Header = "Commands";
            treeColumn_Commands.SortOrder = SortOrder.None;
            treeColumn_Commands.TooltipText = null;
            treeColumn_Commands.Width = 300;
            // 
            // nodeComboBoxCommand
            // 
            nodeComboBoxCommand.DataPropertyName = "ISOCommandTemplate";
            nodeComboBoxCommand.DefaultObj = null;
            nodeComboBoxCommand.EditObjectListDescription = null;
            nodeComboBoxCommand.EditorWidth = 300;
            nodeComboBoxCommand.FixedSize = false;
            nodeComboBoxCommand.IncrementalSearchEnabled = true;
            nodeComboBoxCommand.LeftMargin = 3;
            nodeComboBoxCommand.ParentColumn = treeColumn_Commands;
            nodeComboBoxCommand.VirtualMode = true;
            // 
            // _propertyGridParams
            // 
            _propertyGridParams.Dock = DockStyle.Fill;
            _propertyGridParams.Location = new System.Drawing.Point(0, 0);
            _propertyGridParams.Name = "_propertyGridParams";
            _propertyGridParams.Size = new System.Drawing.Size(361, 171);
            _propertyGridParams.TabIndex = 1;
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(218, 367);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 23);
            buttonOK.TabIndex = 14;
            buttonOK.Text = "OK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += ButtonOkClick;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(299, 367);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 22);
            buttonCancel.TabIndex = 15;
            buttonCancel.Text = "&Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // button_AddCommand
            // 
            button_AddCommand.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_AddCommand.Location = new System.Drawing.Point(6, 19);
            button_AddCommand.Name = "button_AddCommand";
            button_AddCommand.Size = new System.Drawing.Size(63, 23);
            button_AddCommand.TabIndex = 17;
            button_AddCommand.Text = "Add";
            button_AddCommand.UseVisualStyleBackColor = true;
            button_AddCommand.Click += ButtonAddCommandClick;
            // 
            // button_InsertCommand
            // 
            button_InsertCommand.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_InsertCommand.Location = new System.Drawing.Point(6, 48);
            button_InsertCommand.Name = "button_InsertCommand";
            button_InsertCommand.Size = new System.Drawing.Size(63, 23);
            button_InsertCommand.TabIndex = 18;
            button_InsertCommand.Text = "Insert";
            button_InsertCommand.UseVisualStyleBackColor = true;
            button_InsertCommand.Click += ButtonInsertCommandClick;
            // 
            // button_RemoveRow
            // 
            button_RemoveRow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_RemoveRow.Location = new System.Drawing.Point(6, 77);
            button_RemoveRow.Name = "button_RemoveRow";
            button_RemoveRow.Size = new System.Drawing.Size(63, 23);
            button_RemoveRow.TabIndex = 19;
            button_RemoveRow.Text = "Remove";
            button_RemoveRow.UseVisualStyleBackColor = true;
            button_RemoveRow.Click += ButtonRemoveRowClick;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            groupBox1.Controls.Add(button_AddCommand);
            groupBox1.Controls.Add(button_RemoveRow);
            groupBox1.Controls.Add(button_InsertCommand);
            groupBox1.Location = new System.Drawing.Point(380, 13);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(75, 106);
            groupBox1.TabIndex = 20;
            groupBox1.TabStop = false;
            groupBox1.Text = "Command";
            // 
            // DlgMacroEditorISO
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(467, 401);
            Controls.Add(groupBox1);
            Controls.Add(splitContainer1);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DlgMacroEditorISO";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Edit Macro";
            SizeChanged += DlgMacroEditorISO_SizeChanged;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(splitContainer1)).EndInit();
            splitContainer1.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
