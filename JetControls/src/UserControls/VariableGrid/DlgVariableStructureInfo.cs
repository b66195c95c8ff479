/*
 * Shows one variable and its members, read-only, in a DevExpress tree list under a node for its
 * project. The constructor stores the project and the variable. The Load handler wraps them in a
 * JVVarTreeNode, binds that node as the data source and expands every level. While the tree draws,
 * GetSelectImage picks each node's icon from its variable type and whether its source location is
 * Read. Sorting of the Name column goes through a compare helper that is created lazily. The Close
 * button ends the dialog with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Localization;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace.Project;


namespace Solnolia.Controls.UserControls.VariableGrid
{
    public partial class DlgVariableStructureInfo : StorableForm
    {
      
        /// <summary>
        /// Becomes the root record of the tree when the dialog loads.
        /// </summary>
        private readonly JVProjectItem _project;
        /// <summary>
        /// Added as the only child of the root, so it and its members form the whole tree.
        /// </summary>
        private readonly VariableItem _variableItem;


        #region Filter and sort members

        private TreeNodeCompareHelper _treeNodeCompareHelper;

        #endregion

        public DlgVariableStructureInfo(JVProjectItem project, VariableItem variableItem )
        {
            _project = project;
            _variableItem = variableItem;
            // The fields above are read only in the Load handler, which runs after this, so they
            // must be set before the dialog is shown.
            InitializeComponent();

            // Installs fresh localizers for the tree list and editors, which replaces the active
            // localizer for the whole process and not just this dialog.
            TreeListLocalizer.Active = new TreeListLocalizer();
            Localizer.Active = new Localizer();
        }

        #region Event handlers

        /// <summary>
        /// Shows the variable under a project root node, with its members opened below it.
        /// </summary>
        private void DlgVariableStructureInfo_Load(object sender, EventArgs e)
        {
            _treeListVariables.SelectImageList = imageListVarIcons;
            JVVarTreeNode treeNode = new JVVarTreeNode(_project);
            treeNode.AddChild(_variableItem);
            // The whole hierarchy is reached through this one root object, not through a flat list
            // linked by parent keys.
            _treeListVariables.DataSource = treeNode;
            // Builds the nodes from the data source right away, so that ExpandAll below has nodes
            // to open.
            _treeListVariables.ForceInitialize();
            _treeListVariables.ExpandAll();
        }

    
        protected void _treeListVariables_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            // Cleared first so a node without a variable, or of a type not matched below, is drawn
            // with no icon.
            e.NodeImageIndex = -1;

            // Records that are not JVVarTreeNode come back as null through "as" and keep the
            // cleared icon.
            JVVarTreeNode node = _treeListVariables.GetDataRecordByNode(e.Node) as JVVarTreeNode;
            if (node == null || node.VarItem == null)
                return;

            // Indexes 0 to 4 are the icons for variables with a read source, 5 to 8 the "without
            // source" icons, in the order they are keyed in imageListVarIcons.
            if (node.VarItem.SourceLocation == DataSourceLocation.Read)
            {

                if (node.VarItem is BoolVariableItem)
                {
                    e.NodeImageIndex = 0;
                }

                else if (node.VarItem is NumberVariableItem)
                {
                    e.NodeImageIndex = 1;
                }

                else if (node.VarItem is StringVariableItem)
                {
                    e.NodeImageIndex = 2;
                }

                else if (node.VarItem is ArrayVariableItem)
                {
                    e.NodeImageIndex = 3;
                }

                else if (node.VarItem is StructVariableItem)
                {
                    e.NodeImageIndex = 4;
                }
            }
            else
            {

                if (node.VarItem is BoolVariableItem)
                {
                    e.NodeImageIndex = 5;
                }

                else if (node.VarItem is NumberVariableItem)
                {
                    e.NodeImageIndex = 6;
                }

                else if (node.VarItem is StringVariableItem)
                {
                    e.NodeImageIndex = 7;
                }

                else if (node.VarItem is ArrayVariableItem)
                {
                    e.NodeImageIndex = 8;
                }

                else if (node.VarItem is StructVariableItem)
                {
                    // There is no struct icon for the other case, so structures share index 4
                    // whatever their source location.
                    e.NodeImageIndex = 4;
                }
            }

        }

        /// <summary>
        /// Handles the custom sort of the Name column; the compare helper is created on the first
        /// comparison and reused for every later one.
        /// </summary>
        private void _treeListVariables_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            if (_treeNodeCompareHelper == null)
            {
                _treeNodeCompareHelper = new TreeNodeCompareHelper();
            }

            // Only the Name column has SortMode Custom, so only that column's ordering reaches
            // this helper.
            _treeNodeCompareHelper.CompareCached(e); 
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        private TreeList _treeListVariables;
        private TreeListColumn treeListColumnName;
        private TreeListColumn treeListColumnObjectID;
        private TreeListColumn treeListColumnAddress;
        private TreeListColumn treeListColumnType;
        private Button btnClose;
        /// <summary>
        /// Holds the keyed icons 0 to 8 that GetSelectImage indexes by number. Reordering or
        /// inserting images changes which icon each variable kind shows.
        /// </summary>
        private ImageList imageListVarIcons;

        /// <summary>
        /// Besides the layout, this wires the GetSelectImage and CompareNodeValues handlers and the
        /// Load handler. The Name column's custom sort mode, with ascending order, is what makes
        /// the tree call CompareNodeValues. Every column is read-only and the tree is not editable,
        /// so the dialog only displays the structure. The auto filter row matches any text a cell
        /// contains.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgVariableStructureInfo));
            this._treeListVariables = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnObjectID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnAddress = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.btnClose = new System.Windows.Forms.Button();
            this.imageListVarIcons = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._treeListVariables)).BeginInit();
            this.SuspendLayout();
            // 
            // _treeListVariables
            // 
            this._treeListVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._treeListVariables.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnName,
            this.treeListColumnObjectID,
            this.treeListColumnAddress,
            this.treeListColumnType});
            this._treeListVariables.KeyFieldName = "Id";
            this._treeListVariables.Location = new System.Drawing.Point(12, 12);
            this._treeListVariables.Name = "_treeListVariables";
            this._treeListVariables.OptionsBehavior.AllowIncrementalSearch = true;
            this._treeListVariables.OptionsClipboard.CopyColumnHeaders = DevExpress.Utils.DefaultBoolean.False;
            this._treeListVariables.OptionsClipboard.CopyNodeHierarchy = DevExpress.Utils.DefaultBoolean.False;
            this._treeListVariables.OptionsBehavior.Editable = false;
            this._treeListVariables.OptionsBehavior.EnableFiltering = true;
            this._treeListVariables.OptionsBehavior.ExpandNodesOnIncrementalSearch = true;
            this._treeListVariables.OptionsFilter.FilterMode = DevExpress.XtraTreeList.FilterMode.Smart;
            this._treeListVariables.OptionsLayout.AddNewColumns = false;
            this._treeListVariables.OptionsSelection.UseIndicatorForSelection = true;
            this._treeListVariables.OptionsView.EnableAppearanceEvenRow = true;
            this._treeListVariables.OptionsView.EnableAppearanceOddRow = true;
            this._treeListVariables.OptionsView.ShowAutoFilterRow = true;
            this._treeListVariables.OptionsView.ShowFilterPanelMode = DevExpress.XtraTreeList.ShowFilterPanelMode.ShowAlways;
            this._treeListVariables.ParentFieldName = "";
            this._treeListVariables.Size = new System.Drawing.Size(470, 422);
            this._treeListVariables.TabIndex = 5;
            this._treeListVariables.GetSelectImage += new DevExpress.XtraTreeList.GetSelectImageEventHandler(_treeListVariables_GetSelectImage);
            this._treeListVariables.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(_treeListVariables_CompareNodeValues);
            // 
            // treeListColumnName
            // 
            this.treeListColumnName.Caption = "Name";
            this.treeListColumnName.FieldName = "Name";
            this.treeListColumnName.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnName.Name = "treeListColumnName";
            this.treeListColumnName.OptionsColumn.AllowEdit = false;
            this.treeListColumnName.OptionsColumn.ReadOnly = true;
            this.treeListColumnName.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            this.treeListColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnName.Visible = true;
            this.treeListColumnName.VisibleIndex = 0;
            this.treeListColumnName.Width = 241;
            // 
            // treeListColumnObjectID
            // 
            this.treeListColumnObjectID.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnObjectID.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnObjectID.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnObjectID.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnObjectID.Caption = "Object ID";
            this.treeListColumnObjectID.FieldName = "ObjectID";
            this.treeListColumnObjectID.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnObjectID.Name = "treeListColumnObjectID";
            this.treeListColumnObjectID.OptionsColumn.AllowEdit = false;
            this.treeListColumnObjectID.OptionsColumn.ReadOnly = true;
            this.treeListColumnObjectID.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnObjectID.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnObjectID.Visible = true;
            this.treeListColumnObjectID.VisibleIndex = 1;
            this.treeListColumnObjectID.Width = 85;
            // 
            // treeListColumnAddress
            // 
            this.treeListColumnAddress.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnAddress.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddress.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnAddress.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnAddress.Caption = "Address";
            this.treeListColumnAddress.FieldName = "Address";
            this.treeListColumnAddress.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnAddress.Name = "treeListColumnAddress";
            this.treeListColumnAddress.OptionsColumn.AllowEdit = false;
            this.treeListColumnAddress.OptionsColumn.ReadOnly = true;
            this.treeListColumnAddress.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnAddress.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnAddress.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.treeListColumnAddress.Visible = true;
            this.treeListColumnAddress.VisibleIndex = 2;
            // 
            // treeListColumnType
            // 
            this.treeListColumnType.AppearanceCell.Options.UseTextOptions = true;
            this.treeListColumnType.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnType.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.treeListColumnType.Caption = "Type";
            this.treeListColumnType.FieldName = "TypeName";
            this.treeListColumnType.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
            this.treeListColumnType.Name = "treeListColumnType";
            this.treeListColumnType.OptionsColumn.AllowEdit = false;
            this.treeListColumnType.OptionsColumn.ReadOnly = true;
            this.treeListColumnType.OptionsColumn.ShowInCustomizationForm = false;
            this.treeListColumnType.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.treeListColumnType.Visible = true;
            this.treeListColumnType.VisibleIndex = 3;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(407, 440);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // imageListVarIcons
            // 
            this.imageListVarIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListVarIcons.ImageStream")));
            this.imageListVarIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListVarIcons.Images.SetKeyName(0, "boolvar.bmp");
            this.imageListVarIcons.Images.SetKeyName(1, "numbervar.bmp");
            this.imageListVarIcons.Images.SetKeyName(2, "stringvariable.bmp");
            this.imageListVarIcons.Images.SetKeyName(3, "arrayvar.bmp");
            this.imageListVarIcons.Images.SetKeyName(4, "structvar.bmp");
            this.imageListVarIcons.Images.SetKeyName(5, "bool_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(6, "number_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(7, "string_without_source.bmp");
            this.imageListVarIcons.Images.SetKeyName(8, "array_without_source.bmp");
            // 
            // DlgVariableStructureInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 475);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this._treeListVariables);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgVariableStructureInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Variable Structure";
            this.Load += new System.EventHandler(this.DlgVariableStructureInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this._treeListVariables)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
