#pragma warning disable 1591

#region Using Directives

using System;

#endregion

namespace Solnolia.Controls.UserControls.MacroEditor
{
    partial class CommandSelectorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            this.listBoxControl = new DevExpress.XtraEditors.ListBoxControl();
            this.textEdit = new DevExpress.XtraEditors.TextEdit();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.listBoxRecent = new DevExpress.XtraEditors.ListBoxControl();
            this.labelRecent = new DevExpress.XtraEditors.LabelControl();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.listBoxControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listBoxRecent)).BeginInit();
            this.SuspendLayout();
            // 
            // listBoxControl
            // 
            this.listBoxControl.Location = new System.Drawing.Point(0, 3);
            this.listBoxControl.Name = "listBoxControl";
            this.listBoxControl.Size = new System.Drawing.Size(184, 42);
            this.listBoxControl.TabIndex = 0;
            this.listBoxControl.ToolTipController = this.toolTipController;
            // 
            // textEdit
            // 
            this.textEdit.Location = new System.Drawing.Point(0, 45);
            this.textEdit.Name = "textEdit";
            this.textEdit.Size = new System.Drawing.Size(165, 20);
            toolTipItem2.Text = "Search for a command";
            superToolTip2.Items.Add(toolTipItem2);
            this.textEdit.SuperTip = superToolTip2;
            this.textEdit.TabIndex = 1;
            this.textEdit.ToolTip = "Type in a searchtext to find a command";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(163, 45);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(21, 20);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "x";
            this.btnClear.ToolTip = "Clear searchtext";
            this.btnClear.Click += new System.EventHandler(this.BtnClearClick);
            // 
            // listBoxRecent
            // 
            this.listBoxRecent.Items.AddRange(new object[] {
            "Item1",
            "Item2",
            "Item3"});
            this.listBoxRecent.Location = new System.Drawing.Point(0, 92);
            this.listBoxRecent.Name = "listBoxRecent";
            this.listBoxRecent.Size = new System.Drawing.Size(184, 48);
            this.listBoxRecent.TabIndex = 3;
            this.listBoxRecent.ToolTipController = this.toolTipController;
            this.listBoxRecent.SelectedIndexChanged += new System.EventHandler(this.ListBoxRecentSelectedIndexChanged);
            // 
            // labelRecent
            // 
            this.labelRecent.Location = new System.Drawing.Point(0, 73);
            this.labelRecent.Name = "labelRecent";
            this.labelRecent.Size = new System.Drawing.Size(38, 13);
            this.labelRecent.TabIndex = 4;
            this.labelRecent.Text = "Recent:";
            // 
            // toolTipController
            // 
            this.toolTipController.AllowHtmlText = true;
            this.toolTipController.AutoPopDelay = 30000;
            this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.ToolTipControllerGetActiveObjectInfo);
            // 
            // CommandSelectorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelRecent);
            this.Controls.Add(this.listBoxRecent);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.textEdit);
            this.Controls.Add(this.listBoxControl);
            this.Name = "CommandSelectorControl";
            this.Size = new System.Drawing.Size(193, 159);
            this.SizeChanged += new System.EventHandler(this.CommandSelectorControl_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.listBoxControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listBoxRecent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private DevExpress.XtraEditors.ListBoxControl listBoxControl;
        private DevExpress.XtraEditors.TextEdit textEdit;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private DevExpress.XtraEditors.ListBoxControl listBoxRecent;
        private DevExpress.XtraEditors.LabelControl labelRecent;
        private DevExpress.Utils.ToolTipController toolTipController;
    }
}

#pragma warning restore 1591
