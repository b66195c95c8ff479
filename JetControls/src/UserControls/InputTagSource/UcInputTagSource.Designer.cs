#pragma warning disable 1591

namespace Solnolia.Controls.UserControls.InputTagSource
{
    partial class UcInputTagSource
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl _labelControlType;
        private DevExpress.XtraEditors.LabelControl _labelControlAddress;
        private DevExpress.XtraEditors.LabelControl _labelControlBitNumber;
        private DevExpress.XtraEditors.LabelControl _labelControlIndirect;
        private DevExpress.XtraEditors.LabelControl _labelControlBlockSize;
        private DevExpress.XtraEditors.LabelControl _labelControlDimension;
        private DevExpress.XtraEditors.ComboBoxEdit _comboBoxEditType;
        private DevExpress.XtraEditors.TextEdit _textEditAddress;
        private DevExpress.XtraEditors.TextEdit _textEditBitNumber;
        private DevExpress.XtraEditors.CheckEdit _checkEditIndirect;
        private DevExpress.XtraEditors.TextEdit _textEditDimension;
        private DevExpress.XtraEditors.TextEdit _textEditBlockSize;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcInputTagSource));
            this._labelControlType = new DevExpress.XtraEditors.LabelControl();
            this._labelControlAddress = new DevExpress.XtraEditors.LabelControl();
            this._labelControlBitNumber = new DevExpress.XtraEditors.LabelControl();
            this._labelControlIndirect = new DevExpress.XtraEditors.LabelControl();
            this._labelControlBlockSize = new DevExpress.XtraEditors.LabelControl();
            this._labelControlDimension = new DevExpress.XtraEditors.LabelControl();
            this._comboBoxEditType = new DevExpress.XtraEditors.ComboBoxEdit();
            this._textEditAddress = new DevExpress.XtraEditors.TextEdit();
            this._textEditBitNumber = new DevExpress.XtraEditors.TextEdit();
            this._checkEditIndirect = new DevExpress.XtraEditors.CheckEdit();
            this._textEditDimension = new DevExpress.XtraEditors.TextEdit();
            this._textEditBlockSize = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditBitNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIndirect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditDimension.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditBlockSize.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _labelControlType
            // 
            this._labelControlType.Location = new System.Drawing.Point(3, 6);
            this._labelControlType.Name = "_labelControlType";
            this._labelControlType.Size = new System.Drawing.Size(28, 13);
            this._labelControlType.TabIndex = 0;
            this._labelControlType.Text = "Type:";
            // 
            // _labelControlAddress
            // 
            this._labelControlAddress.Location = new System.Drawing.Point(3, 32);
            this._labelControlAddress.Name = "_labelControlAddress";
            this._labelControlAddress.Size = new System.Drawing.Size(43, 13);
            this._labelControlAddress.TabIndex = 2;
            this._labelControlAddress.Text = "Address:";
            // 
            // _labelControlBitNumber
            // 
            this._labelControlBitNumber.Location = new System.Drawing.Point(3, 58);
            this._labelControlBitNumber.Name = "_labelControlBitNumber";
            this._labelControlBitNumber.Size = new System.Drawing.Size(56, 13);
            this._labelControlBitNumber.TabIndex = 4;
            this._labelControlBitNumber.Text = "Bit Number:";
            // 
            // _labelControlIndirect
            // 
            this._labelControlIndirect.Location = new System.Drawing.Point(3, 84);
            this._labelControlIndirect.Name = "_labelControlIndirect";
            this._labelControlIndirect.Size = new System.Drawing.Size(41, 13);
            this._labelControlIndirect.TabIndex = 6;
            this._labelControlIndirect.Text = "Indirect:";
            // 
            // _labelControlBlockSize
            // 
            this._labelControlBlockSize.Location = new System.Drawing.Point(93, 84);
            this._labelControlBlockSize.Name = "_labelControlBlockSize";
            this._labelControlBlockSize.Size = new System.Drawing.Size(46, 13);
            this._labelControlBlockSize.TabIndex = 8;
            this._labelControlBlockSize.Text = "Block Size";
            // 
            // _labelControlDimension
            // 
            this._labelControlDimension.Location = new System.Drawing.Point(3, 110);
            this._labelControlDimension.Name = "_labelControlDimension";
            this._labelControlDimension.Size = new System.Drawing.Size(52, 13);
            this._labelControlDimension.TabIndex = 10;
            this._labelControlDimension.Text = "Dimension:";
            // 
            // _comboBoxEditType
            // 
            this._comboBoxEditType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._comboBoxEditType.Location = new System.Drawing.Point(66, 3);
            this._comboBoxEditType.Name = "_comboBoxEditType";
            this._comboBoxEditType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._comboBoxEditType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._comboBoxEditType.Size = new System.Drawing.Size(131, 20);
            this._comboBoxEditType.TabIndex = 1;
            this._comboBoxEditType.SelectedValueChanged += new System.EventHandler(this.ComboBoxEditTypeSelectedValueChanged);
            // 
            // _textEditAddress
            // 
            this._textEditAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textEditAddress.Location = new System.Drawing.Point(66, 29);
            this._textEditAddress.Name = "_textEditAddress";
            this._textEditAddress.Size = new System.Drawing.Size(131, 20);
            this._textEditAddress.TabIndex = 2;
            this._textEditAddress.EditValueChanged += new System.EventHandler(this.TextEditAddressEditValueChanged);
            // 
            // _textEditBitNumber
            // 
            this._textEditBitNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textEditBitNumber.Location = new System.Drawing.Point(66, 55);
            this._textEditBitNumber.Name = "_textEditBitNumber";
            this._textEditBitNumber.Size = new System.Drawing.Size(131, 20);
            this._textEditBitNumber.TabIndex = 3;
            this._textEditBitNumber.EditValueChanged += new System.EventHandler(this.TextEditBitNumberEditValueChanged);
            // 
            // _checkEditIndirect
            // 
            this._checkEditIndirect.Location = new System.Drawing.Point(64, 81);
            this._checkEditIndirect.Name = "_checkEditIndirect";
            this._checkEditIndirect.Properties.Caption = "";
            this._checkEditIndirect.Size = new System.Drawing.Size(23, 19);
            this._checkEditIndirect.TabIndex = 4;
            // 
            // _textEditDimension
            // 
            this._textEditDimension.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textEditDimension.Location = new System.Drawing.Point(66, 107);
            this._textEditDimension.Name = "_textEditDimension";
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            superToolTip1.AllowHtmlText = DevExpress.Utils.DefaultBoolean.True;
            superToolTip1.DistanceBetweenItems = 0;
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            toolTipItem1.Text = resources.GetString("toolTipItem1.Text");
            superToolTip1.Items.Add(toolTipItem1);
            this._textEditDimension.SuperTip = superToolTip1;
            this._textEditDimension.Size = new System.Drawing.Size(131, 20);
            this._textEditDimension.TabIndex = 6;
            this._textEditDimension.EditValueChanged += new System.EventHandler(this.TextEditDimensionEditValueChanged);
            // 
            // _textEditBlockSize
            // 
            this._textEditBlockSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textEditBlockSize.Location = new System.Drawing.Point(146, 81);
            this._textEditBlockSize.Name = "_textEditBlockSize";
            this._textEditBlockSize.Size = new System.Drawing.Size(51, 20);
            this._textEditBlockSize.TabIndex = 5;
            // 
            // UcInputTagSource
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textEditBlockSize);
            this.Controls.Add(this._textEditDimension);
            this.Controls.Add(this._checkEditIndirect);
            this.Controls.Add(this._textEditBitNumber);
            this.Controls.Add(this._textEditAddress);
            this.Controls.Add(this._comboBoxEditType);
            this.Controls.Add(this._labelControlDimension);
            this.Controls.Add(this._labelControlBlockSize);
            this.Controls.Add(this._labelControlIndirect);
            this.Controls.Add(this._labelControlBitNumber);
            this.Controls.Add(this._labelControlAddress);
            this.Controls.Add(this._labelControlType);
            this.Name = "UcInputTagSource";
            this.Size = new System.Drawing.Size(200, 130);
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditBitNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._checkEditIndirect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditDimension.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditBlockSize.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

#pragma warning restore 1591
