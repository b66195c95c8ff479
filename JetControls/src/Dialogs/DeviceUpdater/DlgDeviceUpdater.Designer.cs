namespace Solnolia.Controls.Dialogs.DeviceUpdater
{
    partial class DlgDeviceUpdater
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._tabUpdateTarget = new DevExpress.XtraTab.XtraTabControl();
            this._xtraTabPageEthernet = new DevExpress.XtraTab.XtraTabPage();
            this._tbDeploymentTarget = new System.Windows.Forms.TextBox();
            this._btnDelOtherDevice = new System.Windows.Forms.Button();
            this._btnAddOtherDevice = new System.Windows.Forms.Button();
            this._tbConnectionStatusEthernet = new System.Windows.Forms.TextBox();
            this._ProgressBar1 = new System.Windows.Forms.ProgressBar();
            this._lbOtherDevices = new DevExpress.XtraEditors.ListBoxControl();
            this._radioOtherDevice = new System.Windows.Forms.RadioButton();
            this._radioDeployTarget = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this._xtraTabPageStorageCard = new DevExpress.XtraTab.XtraTabPage();
            this._tbConnectionStatusMemoryCard = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._btnBrowseStorageCardTarget = new System.Windows.Forms.Button();
            this._tbEditStorageCardTarget = new System.Windows.Forms.TextBox();
            this._ProgressBar2 = new System.Windows.Forms.ProgressBar();
            this._cbCreateAutorunStorageCard = new System.Windows.Forms.CheckBox();
            this.lblCabFiles = new System.Windows.Forms.Label();
            this._btnAddCabFile = new System.Windows.Forms.Button();
            this._btnRemoveCabFile = new System.Windows.Forms.Button();
            this._btnClose = new System.Windows.Forms.Button();
            this._btnExecute = new System.Windows.Forms.Button();
            this._listViewCabFiles = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this._tabUpdateTarget)).BeginInit();
            this._tabUpdateTarget.SuspendLayout();
            this._xtraTabPageEthernet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._lbOtherDevices)).BeginInit();
            this._xtraTabPageStorageCard.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabUpdateTarget
            // 
            this._tabUpdateTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tabUpdateTarget.Location = new System.Drawing.Point(19, 146);
            this._tabUpdateTarget.Name = "_tabUpdateTarget";
            this._tabUpdateTarget.SelectedTabPage = this._xtraTabPageEthernet;
            this._tabUpdateTarget.Size = new System.Drawing.Size(421, 297);
            this._tabUpdateTarget.TabIndex = 3;
            this._tabUpdateTarget.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this._xtraTabPageEthernet,
            this._xtraTabPageStorageCard});
            this._tabUpdateTarget.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.TabUpdateTargetSelectedPageChanged);
            this._tabUpdateTarget.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.TabUpdateTargetSelectedPageChanging);
            // 
            // _xtraTabPageEthernet
            // 
            this._xtraTabPageEthernet.Controls.Add(this._tbDeploymentTarget);
            this._xtraTabPageEthernet.Controls.Add(this._btnDelOtherDevice);
            this._xtraTabPageEthernet.Controls.Add(this._btnAddOtherDevice);
            this._xtraTabPageEthernet.Controls.Add(this._tbConnectionStatusEthernet);
            this._xtraTabPageEthernet.Controls.Add(this._ProgressBar1);
            this._xtraTabPageEthernet.Controls.Add(this._lbOtherDevices);
            this._xtraTabPageEthernet.Controls.Add(this._radioOtherDevice);
            this._xtraTabPageEthernet.Controls.Add(this._radioDeployTarget);
            this._xtraTabPageEthernet.Controls.Add(this.label1);
            this._xtraTabPageEthernet.Name = "_xtraTabPageEthernet";
            this._xtraTabPageEthernet.Size = new System.Drawing.Size(415, 269);
            this._xtraTabPageEthernet.Text = "Update by Ethernet";
            // 
            // _tbDeploymentTarget
            // 
            this._tbDeploymentTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbDeploymentTarget.BackColor = System.Drawing.Color.White;
            this._tbDeploymentTarget.Location = new System.Drawing.Point(34, 41);
            this._tbDeploymentTarget.Name = "_tbDeploymentTarget";
            this._tbDeploymentTarget.ReadOnly = true;
            this._tbDeploymentTarget.Size = new System.Drawing.Size(360, 21);
            this._tbDeploymentTarget.TabIndex = 35;
            // 
            // _btnDelOtherDevice
            // 
            this._btnDelOtherDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnDelOtherDevice.Location = new System.Drawing.Point(319, 162);
            this._btnDelOtherDevice.Name = "_btnDelOtherDevice";
            this._btnDelOtherDevice.Size = new System.Drawing.Size(75, 23);
            this._btnDelOtherDevice.TabIndex = 34;
            this._btnDelOtherDevice.Text = "Remove";
            this._btnDelOtherDevice.UseVisualStyleBackColor = true;
            this._btnDelOtherDevice.Click += new System.EventHandler(this.BtnDelOtherDeviceClick);
            // 
            // _btnAddOtherDevice
            // 
            this._btnAddOtherDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAddOtherDevice.Location = new System.Drawing.Point(238, 162);
            this._btnAddOtherDevice.Name = "_btnAddOtherDevice";
            this._btnAddOtherDevice.Size = new System.Drawing.Size(75, 23);
            this._btnAddOtherDevice.TabIndex = 33;
            this._btnAddOtherDevice.Text = "New";
            this._btnAddOtherDevice.UseVisualStyleBackColor = true;
            this._btnAddOtherDevice.Click += new System.EventHandler(this.BtnAddOtherDeviceClick);
            // 
            // _tbConnectionStatusEthernet
            // 
            this._tbConnectionStatusEthernet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbConnectionStatusEthernet.BackColor = System.Drawing.Color.White;
            this._tbConnectionStatusEthernet.ForeColor = System.Drawing.Color.Black;
            this._tbConnectionStatusEthernet.Location = new System.Drawing.Point(36, 202);
            this._tbConnectionStatusEthernet.Multiline = true;
            this._tbConnectionStatusEthernet.Name = "_tbConnectionStatusEthernet";
            this._tbConnectionStatusEthernet.ReadOnly = true;
            this._tbConnectionStatusEthernet.Size = new System.Drawing.Size(358, 35);
            this._tbConnectionStatusEthernet.TabIndex = 19;
            this._tbConnectionStatusEthernet.Text = "Status";
            // 
            // _ProgressBar1
            // 
            this._ProgressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ProgressBar1.Location = new System.Drawing.Point(36, 243);
            this._ProgressBar1.Name = "_ProgressBar1";
            this._ProgressBar1.Size = new System.Drawing.Size(358, 10);
            this._ProgressBar1.Step = 1;
            this._ProgressBar1.TabIndex = 21;
            this._ProgressBar1.Visible = false;
            // 
            // _lbOtherDevices
            // 
            this._lbOtherDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lbOtherDevices.Location = new System.Drawing.Point(36, 104);
            this._lbOtherDevices.Name = "_lbOtherDevices";
            this._lbOtherDevices.Size = new System.Drawing.Size(358, 52);
            this._lbOtherDevices.TabIndex = 11;
            this._lbOtherDevices.SelectedIndexChanged += new System.EventHandler(this.LbOtherDevicesSelectedIndexChanged);
            // 
            // _radioOtherDevice
            // 
            this._radioOtherDevice.AutoSize = true;
            this._radioOtherDevice.Location = new System.Drawing.Point(17, 80);
            this._radioOtherDevice.Name = "_radioOtherDevice";
            this._radioOtherDevice.Size = new System.Drawing.Size(87, 17);
            this._radioOtherDevice.TabIndex = 10;
            this._radioOtherDevice.Text = "Other device";
            this._radioOtherDevice.UseVisualStyleBackColor = true;
            this._radioOtherDevice.ClientSizeChanged += new System.EventHandler(this.RadioEthernetTargetCheckedChanged);
            // 
            // _radioDeployTarget
            // 
            this._radioDeployTarget.AutoSize = true;
            this._radioDeployTarget.Checked = true;
            this._radioDeployTarget.Location = new System.Drawing.Point(17, 18);
            this._radioDeployTarget.Name = "_radioDeployTarget";
            this._radioDeployTarget.Size = new System.Drawing.Size(203, 17);
            this._radioDeployTarget.TabIndex = 0;
            this._radioDeployTarget.TabStop = true;
            this._radioDeployTarget.Text = "Deployment target of current project";
            this._radioDeployTarget.UseVisualStyleBackColor = true;
            this._radioDeployTarget.CheckedChanged += new System.EventHandler(this.RadioEthernetTargetCheckedChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(36, 186);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 20;
            this.label1.Text = "Connection status";
            // 
            // _xtraTabPageStorageCard
            // 
            this._xtraTabPageStorageCard.Controls.Add(this._tbConnectionStatusMemoryCard);
            this._xtraTabPageStorageCard.Controls.Add(this.label2);
            this._xtraTabPageStorageCard.Controls.Add(this._btnBrowseStorageCardTarget);
            this._xtraTabPageStorageCard.Controls.Add(this._tbEditStorageCardTarget);
            this._xtraTabPageStorageCard.Controls.Add(this._ProgressBar2);
            this._xtraTabPageStorageCard.Controls.Add(this._cbCreateAutorunStorageCard);
            this._xtraTabPageStorageCard.Name = "_xtraTabPageStorageCard";
            this._xtraTabPageStorageCard.Size = new System.Drawing.Size(415, 269);
            this._xtraTabPageStorageCard.Text = "Update by Memory Card / USB";
            // 
            // _tbConnectionStatusMemoryCard
            // 
            this._tbConnectionStatusMemoryCard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbConnectionStatusMemoryCard.BackColor = System.Drawing.Color.White;
            this._tbConnectionStatusMemoryCard.ForeColor = System.Drawing.Color.Black;
            this._tbConnectionStatusMemoryCard.Location = new System.Drawing.Point(22, 104);
            this._tbConnectionStatusMemoryCard.Multiline = true;
            this._tbConnectionStatusMemoryCard.Name = "_tbConnectionStatusMemoryCard";
            this._tbConnectionStatusMemoryCard.ReadOnly = true;
            this._tbConnectionStatusMemoryCard.Size = new System.Drawing.Size(373, 35);
            this._tbConnectionStatusMemoryCard.TabIndex = 34;
            this._tbConnectionStatusMemoryCard.Text = "Status";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 35;
            this.label2.Text = "Status";
            // 
            // _btnBrowseStorageCardTarget
            // 
            this._btnBrowseStorageCardTarget.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnBrowseStorageCardTarget.Location = new System.Drawing.Point(357, 50);
            this._btnBrowseStorageCardTarget.Name = "_btnBrowseStorageCardTarget";
            this._btnBrowseStorageCardTarget.Size = new System.Drawing.Size(38, 23);
            this._btnBrowseStorageCardTarget.TabIndex = 33;
            this._btnBrowseStorageCardTarget.Text = "...";
            this._btnBrowseStorageCardTarget.UseVisualStyleBackColor = true;
            this._btnBrowseStorageCardTarget.Click += new System.EventHandler(this.BtnBrowseStorageCardTargetClick);
            // 
            // _tbEditStorageCardTarget
            // 
            this._tbEditStorageCardTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbEditStorageCardTarget.BackColor = System.Drawing.Color.White;
            this._tbEditStorageCardTarget.Location = new System.Drawing.Point(22, 52);
            this._tbEditStorageCardTarget.Name = "_tbEditStorageCardTarget";
            this._tbEditStorageCardTarget.Size = new System.Drawing.Size(335, 21);
            this._tbEditStorageCardTarget.TabIndex = 23;
            this._tbEditStorageCardTarget.Leave += new System.EventHandler(this.TbEditStorageCardTargetLeave);
            // 
            // _ProgressBar2
            // 
            this._ProgressBar2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._ProgressBar2.Location = new System.Drawing.Point(22, 145);
            this._ProgressBar2.Name = "_ProgressBar2";
            this._ProgressBar2.Size = new System.Drawing.Size(373, 14);
            this._ProgressBar2.Step = 1;
            this._ProgressBar2.TabIndex = 22;
            this._ProgressBar2.Visible = false;
            // 
            // _cbCreateAutorunStorageCard
            // 
            this._cbCreateAutorunStorageCard.AutoSize = true;
            this._cbCreateAutorunStorageCard.Location = new System.Drawing.Point(22, 29);
            this._cbCreateAutorunStorageCard.Name = "_cbCreateAutorunStorageCard";
            this._cbCreateAutorunStorageCard.Size = new System.Drawing.Size(217, 17);
            this._cbCreateAutorunStorageCard.TabIndex = 0;
            this._cbCreateAutorunStorageCard.Text = "Create Autorun memory card / usb stick";
            this._cbCreateAutorunStorageCard.UseVisualStyleBackColor = true;
            // 
            // lblCabFiles
            // 
            this.lblCabFiles.AutoSize = true;
            this.lblCabFiles.Location = new System.Drawing.Point(16, 10);
            this.lblCabFiles.Name = "lblCabFiles";
            this.lblCabFiles.Size = new System.Drawing.Size(89, 13);
            this.lblCabFiles.TabIndex = 25;
            this.lblCabFiles.Text = "Select a CAB File";
            // 
            // _btnAddCabFile
            // 
            this._btnAddCabFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnAddCabFile.Location = new System.Drawing.Point(279, 117);
            this._btnAddCabFile.Name = "_btnAddCabFile";
            this._btnAddCabFile.Size = new System.Drawing.Size(75, 23);
            this._btnAddCabFile.TabIndex = 1;
            this._btnAddCabFile.Text = "New";
            this._btnAddCabFile.UseVisualStyleBackColor = true;
            this._btnAddCabFile.Click += new System.EventHandler(this.BtnAddCabFileClick);
            // 
            // _btnRemoveCabFile
            // 
            this._btnRemoveCabFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnRemoveCabFile.Location = new System.Drawing.Point(360, 117);
            this._btnRemoveCabFile.Name = "_btnRemoveCabFile";
            this._btnRemoveCabFile.Size = new System.Drawing.Size(75, 23);
            this._btnRemoveCabFile.TabIndex = 2;
            this._btnRemoveCabFile.Text = "Remove";
            this._btnRemoveCabFile.UseVisualStyleBackColor = true;
            this._btnRemoveCabFile.Click += new System.EventHandler(this.BtnRemoveCabFileClick);
            // 
            // _btnClose
            // 
            this._btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnClose.Location = new System.Drawing.Point(360, 449);
            this._btnClose.Name = "_btnClose";
            this._btnClose.Size = new System.Drawing.Size(75, 23);
            this._btnClose.TabIndex = 5;
            this._btnClose.Text = "Close";
            this._btnClose.UseVisualStyleBackColor = true;
            // 
            // _btnExecute
            // 
            this._btnExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnExecute.Location = new System.Drawing.Point(279, 449);
            this._btnExecute.Name = "_btnExecute";
            this._btnExecute.Size = new System.Drawing.Size(75, 23);
            this._btnExecute.TabIndex = 4;
            this._btnExecute.Text = "Update";
            this._btnExecute.UseVisualStyleBackColor = true;
            this._btnExecute.Click += new System.EventHandler(this.BtnExecuteClick);
            // 
            // _listViewCabFiles
            // 
            this._listViewCabFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._listViewCabFiles.CausesValidation = false;
            this._listViewCabFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this._listViewCabFiles.FullRowSelect = true;
            this._listViewCabFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._listViewCabFiles.HideSelection = false;
            this._listViewCabFiles.Location = new System.Drawing.Point(20, 27);
            this._listViewCabFiles.MultiSelect = false;
            this._listViewCabFiles.Name = "_listViewCabFiles";
            this._listViewCabFiles.ShowGroups = false;
            this._listViewCabFiles.Size = new System.Drawing.Size(415, 84);
            this._listViewCabFiles.TabIndex = 0;
            this._listViewCabFiles.UseCompatibleStateImageBehavior = false;
            this._listViewCabFiles.View = System.Windows.Forms.View.Details;
            this._listViewCabFiles.Resize += new System.EventHandler(this.ListViewCabFilesResize);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Path";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Version";
            this.columnHeader2.Width = 100;
            // 
            // DlgDeviceUpdater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(456, 483);
            this.Controls.Add(this._listViewCabFiles);
            this.Controls.Add(this._btnExecute);
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this._btnRemoveCabFile);
            this.Controls.Add(this._btnAddCabFile);
            this.Controls.Add(this._tabUpdateTarget);
            this.Controls.Add(this.lblCabFiles);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 500);
            this.Name = "DlgDeviceUpdater";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update Device";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnBeforeClosing);
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this._tabUpdateTarget)).EndInit();
            this._tabUpdateTarget.ResumeLayout(false);
            this._xtraTabPageEthernet.ResumeLayout(false);
            this._xtraTabPageEthernet.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._lbOtherDevices)).EndInit();
            this._xtraTabPageStorageCard.ResumeLayout(false);
            this._xtraTabPageStorageCard.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraTab.XtraTabControl _tabUpdateTarget;
        private DevExpress.XtraTab.XtraTabPage _xtraTabPageEthernet;
        private System.Windows.Forms.ProgressBar _ProgressBar1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _tbConnectionStatusEthernet;
        private DevExpress.XtraEditors.ListBoxControl _lbOtherDevices;
        private System.Windows.Forms.RadioButton _radioOtherDevice;
        private System.Windows.Forms.RadioButton _radioDeployTarget;
        private DevExpress.XtraTab.XtraTabPage _xtraTabPageStorageCard;
        private System.Windows.Forms.ProgressBar _ProgressBar2;
        private System.Windows.Forms.CheckBox _cbCreateAutorunStorageCard;
        private System.Windows.Forms.Label lblCabFiles;
        private System.Windows.Forms.Button _btnAddCabFile;
        private System.Windows.Forms.Button _btnRemoveCabFile;
        private System.Windows.Forms.Button _btnDelOtherDevice;
        private System.Windows.Forms.Button _btnAddOtherDevice;
        private System.Windows.Forms.Button _btnBrowseStorageCardTarget;
        private System.Windows.Forms.TextBox _tbEditStorageCardTarget;
        private System.Windows.Forms.Button _btnClose;
        private System.Windows.Forms.Button _btnExecute;
        private System.Windows.Forms.ListView _listViewCabFiles;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.TextBox _tbDeploymentTarget;
        private System.Windows.Forms.TextBox _tbConnectionStatusMemoryCard;
        private System.Windows.Forms.Label label2;
    }
}
