namespace Solnolia.Controls.Dialogs
{
    partial class DlgDefinePostStepCommand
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
            this._textBoxCommand = new System.Windows.Forms.TextBox();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._listViewMacros = new System.Windows.Forms.ListView();
            this.columnHeaderMakro = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._buttonOK = new System.Windows.Forms.Button();
            this._buttonInsertMacro = new System.Windows.Forms.Button();
            this._buttonShowHideMacros = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // _textBoxCommand
            // 
            this._textBoxCommand.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textBoxCommand.Location = new System.Drawing.Point(0, 0);
            this._textBoxCommand.Multiline = true;
            this._textBoxCommand.Name = "_textBoxCommand";
            this._textBoxCommand.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._textBoxCommand.Size = new System.Drawing.Size(479, 103);
            this._textBoxCommand.TabIndex = 0;
            // 
            // _splitContainer
            // 
            this._splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._splitContainer.Location = new System.Drawing.Point(12, 12);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this._textBoxCommand);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._listViewMacros);
            this._splitContainer.Size = new System.Drawing.Size(479, 206);
            this._splitContainer.SplitterDistance = 103;
            this._splitContainer.TabIndex = 1;
            // 
            // _listViewMacros
            // 
            this._listViewMacros.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderMakro,
            this.columnHeaderValue});
            this._listViewMacros.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listViewMacros.Location = new System.Drawing.Point(0, 0);
            this._listViewMacros.MultiSelect = false;
            this._listViewMacros.Name = "_listViewMacros";
            this._listViewMacros.Size = new System.Drawing.Size(479, 99);
            this._listViewMacros.TabIndex = 0;
            this._listViewMacros.UseCompatibleStateImageBehavior = false;
            this._listViewMacros.View = System.Windows.Forms.View.Details;
            this._listViewMacros.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.ListViewMacrosItemSelectionChanged);
            this._listViewMacros.DoubleClick += new System.EventHandler(this.ListViewMacrosDoubleClick);
            // 
            // columnHeaderMakro
            // 
            this.columnHeaderMakro.Text = "Macro";
            this.columnHeaderMakro.Width = 150;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Value";
            this.columnHeaderValue.Width = 600;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Location = new System.Drawing.Point(417, 253);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 2;
            this._buttonCancel.Text = "&Cancel";
            this._buttonCancel.UseVisualStyleBackColor = true;
            this._buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
            // 
            // _buttonOK
            // 
            this._buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.Location = new System.Drawing.Point(336, 253);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(75, 23);
            this._buttonOK.TabIndex = 3;
            this._buttonOK.Text = "&OK";
            this._buttonOK.UseVisualStyleBackColor = true;
            this._buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // _buttonInsertMacro
            // 
            this._buttonInsertMacro.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonInsertMacro.Location = new System.Drawing.Point(255, 253);
            this._buttonInsertMacro.Name = "_buttonInsertMacro";
            this._buttonInsertMacro.Size = new System.Drawing.Size(75, 23);
            this._buttonInsertMacro.TabIndex = 4;
            this._buttonInsertMacro.Text = "&Insert";
            this._buttonInsertMacro.UseVisualStyleBackColor = true;
            this._buttonInsertMacro.Click += new System.EventHandler(this.ButtonInsertMacroClick);
            // 
            // _buttonShowHideMacros
            // 
            this._buttonShowHideMacros.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonShowHideMacros.Location = new System.Drawing.Point(416, 224);
            this._buttonShowHideMacros.Name = "_buttonShowHideMacros";
            this._buttonShowHideMacros.Size = new System.Drawing.Size(75, 23);
            this._buttonShowHideMacros.TabIndex = 5;
            this._buttonShowHideMacros.Text = "<< Macros";
            this._buttonShowHideMacros.UseVisualStyleBackColor = true;
            this._buttonShowHideMacros.Click += new System.EventHandler(this.ButtonShowHideMacrosClick);
            // 
            // DlgDefinePostStepCommand
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(504, 288);
            this.Controls.Add(this._buttonShowHideMacros);
            this.Controls.Add(this._buttonInsertMacro);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._splitContainer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "DlgDefinePostStepCommand";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Post Step  Command";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox _textBoxCommand;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.ListView _listViewMacros;
        private System.Windows.Forms.ColumnHeader columnHeaderMakro;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        private System.Windows.Forms.Button _buttonCancel;
        private System.Windows.Forms.Button _buttonOK;
        private System.Windows.Forms.Button _buttonInsertMacro;
        private System.Windows.Forms.Button _buttonShowHideMacros;
    }
}
