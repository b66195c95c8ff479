namespace Solnolia.Controls.UserControls.DllFunctionCall
{
    partial class DlgUCSelectFromList
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._buttonSelect = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this._workspaceTreeCtrl = new Solnolia.Controls.UserControls.SelectFromWorkspaceTree.SelectFromWorkspaceTreeCtrl();
            this.SuspendLayout();
            // 
            // _buttonSelect
            // 
            this._buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonSelect.Location = new System.Drawing.Point( 330, 12 );
            this._buttonSelect.Name = "_buttonSelect";
            this._buttonSelect.Size = new System.Drawing.Size( 75, 25 );
            this._buttonSelect.TabIndex = 1;
            this._buttonSelect.Text = "&Select";
            this._buttonSelect.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point( 330, 40 );
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size( 75, 25 );
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _workspaceTreeCtrl
            // 
            this._workspaceTreeCtrl.Location = new System.Drawing.Point( 12, 12 );
            this._workspaceTreeCtrl.Name = "_workspaceTreeCtrl";
            this._workspaceTreeCtrl.Size = new System.Drawing.Size( 312, 216 );
            this._workspaceTreeCtrl.TabIndex = 5;
            this._workspaceTreeCtrl.TypeForCombobox = Solnolia.Common.Contracts.Enum.WorkspaceItemType.None;
            // 
            // DlgUCSelectFromList
            // 
            this.AcceptButton = this._buttonSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size( 417, 240 );
            this.Controls.Add( this._workspaceTreeCtrl );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this._buttonSelect );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size( 425, 250 );
            this.Name = "DlgUCSelectFromList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout( false );
        }

        #endregion

        /// <summary>
        /// Selection button
        /// </summary>
        private System.Windows.Forms.Button _buttonSelect;
        /// <summary>
        /// Cancel selection button
        /// </summary>
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// Embedded selection tree view
        /// </summary>
        private SelectFromWorkspaceTree.SelectFromWorkspaceTreeCtrl _workspaceTreeCtrl;

    }
}
