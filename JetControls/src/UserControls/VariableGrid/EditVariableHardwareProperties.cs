/*
 * A control that lists the project's controllers so a variable's source hardware can be picked, or
 * tied to the controller linked to the variable's tag DB. InitDataSource must run first. It stores
 * the project and variable, fills a JVHardware cache and matching list rows, records whether any
 * controller links to the variable's tag DB namespace, and syncs the checkbox. The checkbox
 * handler selects that linked controller and locks the list. GetResult maps the selected row back
 * to hardware by name, writes the choice into the variable and returns a hardware string. A
 * double-click closes the hosting popup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Utilities;
using Solnolia.JVWorkspaceModel.Workspace.Project;


namespace Solnolia.Controls.UserControls.VariableGrid
{
    public class EditVariableHardwareProperties : UserControl
    {
        #region Datamembers

        /// <summary>
        /// Set by InitDataSource and read by the checkbox handler, which needs it to find the tag
        /// DB controller again.
        /// </summary>
        private JVProjectItem _project;
        
        private VariableItem _variableItem;

        /// <summary>
        /// True when at least one controller's tag DB link matches the variable's namespace; the
        /// checkbox can stay checked only while this holds.
        /// </summary>
        private bool _bHasHardwareFromTagDb;

        /// <summary>
        /// Holds one entry per list row; rows are mapped back to entries by their display name.
        /// </summary>
        private readonly List<JVHardware> _listHardwareItems = new List<JVHardware>();

        #endregion

        #region Constructor

        public EditVariableHardwareProperties()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void InitDataSource(JVProjectItem project, VariableItem varItem )
        {
            _project = project;
            _variableItem = varItem;

            // Clearing both keeps the cache and the rows in step when the control is initialised
            // again.
            _listHardwareItems.Clear();
            listViewHardware.Items.Clear();

            //tag db controller within project properties
            string sTagDb = _variableItem.GetSourceTagDBProjectNamespace();

            _bHasHardwareFromTagDb = false;

            //insert controller
            foreach (JVControllerItem os_item  in project.HardwareItem.DataSourceListItem.ControllerListItem.Items)
            {
                JVHardware hw_item = new JVHardware(os_item);
                _listHardwareItems.Add(hw_item);

                //controller from os tag db
                if (os_item.ControllerData.UseTagDBLink &&
                    os_item.ControllerData.TagDBLink.Equals(sTagDb, StringComparison.OrdinalIgnoreCase))
                {
                    _bHasHardwareFromTagDb = true;
                }

                ListViewItem item = listViewHardware.Items.Add(hw_item.Name, 0);
                item.SubItems.Add(hw_item.InterfaceType);
                item.SubItems.Add(hw_item.Address);

                // Preselects the row whose Guid equals the variable's stored source hardware.
                if (varItem.SourceHardwareGuid == hw_item.Guid)
                    item.Selected = true;
            }

            // The list is locked only when the variable uses tag DB hardware and such hardware
            // exists; otherwise the user picks freely.
            listViewHardware.Enabled = !(varItem.SourceUseTagDBHardware && _bHasHardwareFromTagDb);

            if (_bHasHardwareFromTagDb)
            {       
                // If this changes the value, CheckedChanged fires and the handler runs with the
                // flag above already set.
                cbUseTagDB.Checked = varItem.SourceUseTagDBHardware;
            }
            else 
            {
                cbUseTagDB.Checked = false;
                toolTip1.SetToolTip(cbUseTagDB, "No Tag DB hardware available");
            }
        }

        protected JVHardware FindHardwareByName( string sName ) 
        {
            // An exact, case-sensitive name match. With duplicate names the first entry wins; with
            // no match the result is null.
            return _listHardwareItems.FirstOrDefault(item => item.Name == sName);
        }


        public string GetResult()
        {
            JVHardware hwItem = null;
            
            // MultiSelect is off, so at most one row is selected.
            if (listViewHardware.SelectedItems.Count > 0)
            {
                ListViewItem lvItem = listViewHardware.SelectedItems[0];
                hwItem = FindHardwareByName(lvItem.Text);
            }

            // No selection, or a row whose name is not in the cache, clears both source fields and
            // yields an empty string.
            if (hwItem == null)
            {
                _variableItem.SourceUseTagDBHardware = false;
                _variableItem.SourceHardwareGuid = Guid.Empty;
                return "";
            }

            OpVarAccessor options = new OpVarAccessor(_variableItem);

            string result;

            if (cbUseTagDB.Checked)
            {
                _variableItem.SourceUseTagDBHardware = true;
                _variableItem.SourceHardwareGuid = hwItem.Guid;
                // The string comes from the variable only when the accessor reports the source
                // active; otherwise it is empty.
                result = options.IsSourceActive ? _variableItem.SourceHardwareFromTagDB : "";
            }
            else // do not use TagDB hardware
            {
                _variableItem.SourceUseTagDBHardware = false;
                _variableItem.SourceHardwareGuid = hwItem.Guid;
                result = options.IsSourceActive ? options.HardwareString : "";
            }
            

            return result;
        }

        #endregion

        #region Handlers

        private void CbUseTagDbCheckedChanged(object sender, EventArgs e)
        {
            // Without tag DB hardware the box is forced back off. The event this raises re-enters
            // here and returns at once.
            if (!_bHasHardwareFromTagDb)
            {
                cbUseTagDB.Checked = false;
                return;
            }

            if (cbUseTagDB.Checked)
            {
                //tag db controller within project properties
                string sTagDb = _variableItem.GetSourceTagDBProjectNamespace();
                // With an empty namespace no row is selected, but the list is still locked below.
                if (!string.IsNullOrEmpty(sTagDb))
                {
                    Guid hardwareGuid = Guid.Empty;
                    // The first controller whose link matches is taken, using the same
                    // case-insensitive rule as InitDataSource.
                    foreach (JVControllerItem os_item in _project.HardwareItem.DataSourceListItem.ControllerListItem.Items)
                    {
                        if (os_item.ControllerData.UseTagDBLink &&
                            os_item.ControllerData.TagDBLink.Equals(sTagDb, StringComparison.OrdinalIgnoreCase))
                        {
                            hardwareGuid = os_item.Guid;
                            break;
                        }
                    }

                    // When no controller matches, the current selection is kept.
                    if (hardwareGuid != Guid.Empty)
                    {
                        //unselect 
                        listViewHardware.SelectedItems.Clear();

                        //select 
                        foreach (ListViewItem item in listViewHardware.Items)
                        {
                            // Rows carry no hardware reference, so each one is resolved through
                            // the cache by its text.
                            var hw = FindHardwareByName(item.Text);
                            if (hw != null && hw.Guid == hardwareGuid)
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }

                listViewHardware.Enabled = false;
            }
            else
            {
                listViewHardware.Enabled = true;
            }
            
        }

        private void ListViewHardwareMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The popup is closed only when this control sits directly inside a
            // PopupContainerControl; otherwise the double-click does nothing.
            PopupContainerControl popup = Parent as PopupContainerControl;

            popup?.OwnerEdit.ClosePopup();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The container owns the image list and the tooltip created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        private Label label1;
        private CheckBox cbUseTagDB;
        private ListView listViewHardware;
        private ColumnHeader columnHeaderName;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderAddress;
        private ImageList imageListController;
        private ToolTip toolTip1;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditVariableHardwareProperties));
            this.label1 = new System.Windows.Forms.Label();
            this.cbUseTagDB = new System.Windows.Forms.CheckBox();
            this.listViewHardware = new System.Windows.Forms.ListView();
            this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderAddress = new System.Windows.Forms.ColumnHeader();
            this.imageListController = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select Controller:";
            // 
            // cbUseTagDB
            // 
            this.cbUseTagDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbUseTagDB.AutoSize = true;
            this.cbUseTagDB.Location = new System.Drawing.Point(9, 125);
            this.cbUseTagDB.Name = "cbUseTagDB";
            this.cbUseTagDB.Size = new System.Drawing.Size(129, 17);
            this.cbUseTagDB.TabIndex = 3;
            this.cbUseTagDB.TabStop = false;
            this.cbUseTagDB.Text = "Use Tag DB Controller";
            this.cbUseTagDB.UseVisualStyleBackColor = true;
            this.cbUseTagDB.CheckedChanged += new System.EventHandler(this.CbUseTagDbCheckedChanged);
            // 
            // listViewHardware
            // 
            this.listViewHardware.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewHardware.AutoArrange = false;
            this.listViewHardware.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderName,
            this.columnHeaderType,
            this.columnHeaderAddress});
            this.listViewHardware.FullRowSelect = true;
            this.listViewHardware.HideSelection = false;
            this.listViewHardware.LabelWrap = false;
            this.listViewHardware.LargeImageList = this.imageListController;
            this.listViewHardware.Location = new System.Drawing.Point(9, 22);
            this.listViewHardware.MultiSelect = false;
            this.listViewHardware.Name = "listViewHardware";
            this.listViewHardware.ShowGroups = false;
            this.listViewHardware.Size = new System.Drawing.Size(414, 97);
            this.listViewHardware.SmallImageList = this.imageListController;
            this.listViewHardware.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewHardware.StateImageList = this.imageListController;
            this.listViewHardware.TabIndex = 5;
            this.listViewHardware.UseCompatibleStateImageBehavior = false;
            this.listViewHardware.View = System.Windows.Forms.View.Details;
            this.listViewHardware.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListViewHardwareMouseDoubleClick);
            // 
            // columnHeaderName
            // 
            this.columnHeaderName.Text = "Controller";
            this.columnHeaderName.Width = 200;
            // 
            // columnHeaderType
            // 
            this.columnHeaderType.Text = "Type";
            // 
            // columnHeaderAddress
            // 
            this.columnHeaderAddress.Text = "Address";
            this.columnHeaderAddress.Width = 100;
            // 
            // imageListController
            // 
            this.imageListController.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListController.ImageStream")));
            this.imageListController.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListController.Images.SetKeyName(0, "Controller.png");
            // 
            // EditVariableHardwareProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewHardware);
            this.Controls.Add(this.cbUseTagDB);
            this.Controls.Add(this.label1);
            this.Name = "EditVariableHardwareProperties";
            this.Size = new System.Drawing.Size(433, 148);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
