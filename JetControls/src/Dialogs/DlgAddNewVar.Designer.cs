namespace Solnolia.Controls.Dialogs
{
    partial class DlgAddNewVar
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
            this.rbBoolVar = new System.Windows.Forms.RadioButton();
            this.rbNumVar = new System.Windows.Forms.RadioButton();
            this.rbStringVar = new System.Windows.Forms.RadioButton();
            this.rbArrayVar = new System.Windows.Forms.RadioButton();
            this.rbStructVar = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtName = new DevExpress.XtraEditors.TextEdit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // rbBoolVar
            // 
            this.rbBoolVar.AutoSize = true;
            this.rbBoolVar.Location = new System.Drawing.Point(7, 29);
            this.rbBoolVar.Name = "rbBoolVar";
            this.rbBoolVar.Size = new System.Drawing.Size(64, 17);
            this.rbBoolVar.TabIndex = 0;
            this.rbBoolVar.Text = "Boolean";
            this.rbBoolVar.UseVisualStyleBackColor = true;
            this.rbBoolVar.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // rbNumVar
            // 
            this.rbNumVar.AutoSize = true;
            this.rbNumVar.Checked = true;
            this.rbNumVar.Location = new System.Drawing.Point(80, 29);
            this.rbNumVar.Name = "rbNumVar";
            this.rbNumVar.Size = new System.Drawing.Size(62, 17);
            this.rbNumVar.TabIndex = 0;
            this.rbNumVar.TabStop = true;
            this.rbNumVar.Text = "Number";
            this.rbNumVar.UseVisualStyleBackColor = true;
            this.rbNumVar.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // rbStringVar
            // 
            this.rbStringVar.AutoSize = true;
            this.rbStringVar.Location = new System.Drawing.Point(151, 29);
            this.rbStringVar.Name = "rbStringVar";
            this.rbStringVar.Size = new System.Drawing.Size(52, 17);
            this.rbStringVar.TabIndex = 0;
            this.rbStringVar.Text = "String";
            this.rbStringVar.UseVisualStyleBackColor = true;
            this.rbStringVar.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // rbArrayVar
            // 
            this.rbArrayVar.AutoSize = true;
            this.rbArrayVar.Location = new System.Drawing.Point(212, 29);
            this.rbArrayVar.Name = "rbArrayVar";
            this.rbArrayVar.Size = new System.Drawing.Size(49, 17);
            this.rbArrayVar.TabIndex = 0;
            this.rbArrayVar.Text = "Array";
            this.rbArrayVar.UseVisualStyleBackColor = true;
            this.rbArrayVar.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // rbStructVar
            // 
            this.rbStructVar.AutoSize = true;
            this.rbStructVar.Location = new System.Drawing.Point(270, 29);
            this.rbStructVar.Name = "rbStructVar";
            this.rbStructVar.Size = new System.Drawing.Size(53, 17);
            this.rbStructVar.TabIndex = 0;
            this.rbStructVar.Text = "Struct";
            this.rbStructVar.UseVisualStyleBackColor = true;
            this.rbStructVar.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(361, 19);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(361, 48);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbStructVar);
            this.groupBox1.Controls.Add(this.rbBoolVar);
            this.groupBox1.Controls.Add(this.rbNumVar);
            this.groupBox1.Controls.Add(this.rbStringVar);
            this.groupBox1.Controls.Add(this.rbArrayVar);
            this.groupBox1.Location = new System.Drawing.Point(22, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(333, 59);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Select a type";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtName);
            this.groupBox2.Location = new System.Drawing.Point(22, 77);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(333, 59);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Select a name";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(7, 20);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(317, 20);
            this.txtName.TabIndex = 0;
            // 
            // DlgAddNewVar
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(444, 152);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAddNewVar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Variable";
            this.Load += new System.EventHandler(this.DlgAddNewVar_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DlgAddNewVar_KeyUp);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RadioButton rbBoolVar;
        private System.Windows.Forms.RadioButton rbNumVar;
        private System.Windows.Forms.RadioButton rbStringVar;
        private System.Windows.Forms.RadioButton rbArrayVar;
        private System.Windows.Forms.RadioButton rbStructVar;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private DevExpress.XtraEditors.TextEdit txtName;
    }
}
