using DevExpress.XtraEditors;

namespace Solnolia.JVWorkspaceView.ResourceView
{
    partial class DlgExchangeResourceNamespaces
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
            this._comboBoxEditExchangeWithNamespace = new ComboBoxEdit();
            this._simpleButtonOk = new SimpleButton();
            this._simpleButtonCancel = new SimpleButton();
            this._labelControlCurrentNamespace = new LabelControl();
            this._labelControlExchangeWithNamespace = new LabelControl();
            this._textEditCurrentNamespace = new TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditExchangeWithNamespace.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditCurrentNamespace.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // _comboBoxEditExchangeWithNamespace
            // 
            this._comboBoxEditExchangeWithNamespace.Location = new System.Drawing.Point(92, 35);
            this._comboBoxEditExchangeWithNamespace.Name = "_comboBoxEditExchangeWithNamespace";
            this._comboBoxEditExchangeWithNamespace.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._comboBoxEditExchangeWithNamespace.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this._comboBoxEditExchangeWithNamespace.Size = new System.Drawing.Size(172, 20);
            this._comboBoxEditExchangeWithNamespace.TabIndex = 3;
            // 
            // _simpleButtonOk
            // 
            this._simpleButtonOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this._simpleButtonOk.Location = new System.Drawing.Point(108, 61);
            this._simpleButtonOk.Name = "_simpleButtonOk";
            this._simpleButtonOk.Size = new System.Drawing.Size(75, 23);
            this._simpleButtonOk.TabIndex = 4;
            this._simpleButtonOk.Text = "OK";
            this._simpleButtonOk.Click += new System.EventHandler(this.SimpleButtonOkClick);
            // 
            // _simpleButtonCancel
            // 
            this._simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._simpleButtonCancel.Location = new System.Drawing.Point(189, 61);
            this._simpleButtonCancel.Name = "_simpleButtonCancel";
            this._simpleButtonCancel.Size = new System.Drawing.Size(75, 23);
            this._simpleButtonCancel.TabIndex = 5;
            this._simpleButtonCancel.Text = "Cancel";
            // 
            // _labelControlCurrentNamespace
            // 
            this._labelControlCurrentNamespace.Location = new System.Drawing.Point(12, 12);
            this._labelControlCurrentNamespace.Name = "_labelControlCurrentNamespace";
            this._labelControlCurrentNamespace.Size = new System.Drawing.Size(41, 13);
            this._labelControlCurrentNamespace.TabIndex = 0;
            this._labelControlCurrentNamespace.Text = "Current:";
            // 
            // _labelControlExchangeWithNamespace
            // 
            this._labelControlExchangeWithNamespace.Location = new System.Drawing.Point(12, 38);
            this._labelControlExchangeWithNamespace.Name = "_labelControlExchangeWithNamespace";
            this._labelControlExchangeWithNamespace.Size = new System.Drawing.Size(76, 13);
            this._labelControlExchangeWithNamespace.TabIndex = 2;
            this._labelControlExchangeWithNamespace.Text = "Exchange With:";
            // 
            // _textEditCurrentNamespace
            // 
            this._textEditCurrentNamespace.Enabled = false;
            this._textEditCurrentNamespace.Location = new System.Drawing.Point(92, 9);
            this._textEditCurrentNamespace.Name = "_textEditCurrentNamespace";
            this._textEditCurrentNamespace.Properties.ReadOnly = true;
            this._textEditCurrentNamespace.Size = new System.Drawing.Size(172, 20);
            this._textEditCurrentNamespace.TabIndex = 1;
            // 
            // DlgExchangeResourceNamespaces
            // 
            this.AcceptButton = this._simpleButtonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._simpleButtonCancel;
            this.ClientSize = new System.Drawing.Size(276, 96);
            this.Controls.Add(this._textEditCurrentNamespace);
            this.Controls.Add(this._labelControlExchangeWithNamespace);
            this.Controls.Add(this._labelControlCurrentNamespace);
            this.Controls.Add(this._simpleButtonCancel);
            this.Controls.Add(this._simpleButtonOk);
            this.Controls.Add(this._comboBoxEditExchangeWithNamespace);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgExchangeResourceNamespaces";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exchange Resource Namespaces";
            ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditExchangeWithNamespace.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textEditCurrentNamespace.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private ComboBoxEdit _comboBoxEditExchangeWithNamespace;
        private SimpleButton _simpleButtonOk;
        private SimpleButton _simpleButtonCancel;
        private LabelControl _labelControlCurrentNamespace;
        private LabelControl _labelControlExchangeWithNamespace;
        private TextEdit _textEditCurrentNamespace;
    }
}
