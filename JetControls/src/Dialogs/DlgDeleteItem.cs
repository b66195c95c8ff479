/*
 * Shows a yes/no confirmation for deleting an item, with a checkbox to also remove it from disk.
 * The constructor replaces the designer's caption, prompt and default-ticked box. Yes and No carry
 * DialogResult OK and Cancel, and are also the Accept and Cancel buttons for Enter and Escape. So
 * the caller reads the answer from ShowDialog and then reads RemoveFromDisk.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs
{
   /// <summary>
   /// Asks whether the selected item should be deleted.
   /// </summary>
   public class DlgDeleteItem : System.Windows.Forms.Form
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.Button btnOK;
      private System.Windows.Forms.Button btnClose;
      private System.Windows.Forms.PictureBox pbIcon;
      private System.Windows.Forms.CheckBox checkBoxRemoveFromDisk;
      private System.Windows.Forms.Label labelQuestion;

      public DlgDeleteItem(string sCaption, string sPrompt, bool bCheckRemoveFromDisk)
      {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();

         Text = sCaption;
         labelQuestion.Text = sPrompt;
         // Runs after InitializeComponent, so the designer's default of true is overwritten by the
         // caller's choice.
         checkBoxRemoveFromDisk.Checked = bCheckRemoveFromDisk;

      }

      /// <summary>
      /// The icon is assigned at Load. pbIcon uses AutoSize, so the box takes the size of the
      /// system bitmap.
      /// </summary>
      private void DlgDeleteItem_Load(object sender, EventArgs e)
      {
         pbIcon.Image = SystemIcons.Question.ToBitmap();
      }

      /// <summary>
      /// Reads and writes the checkbox directly, so after ShowDialog returns it holds whatever the
      /// user left ticked.
      /// </summary>
      public bool RemoveFromDisk
      {
         get
         {
            return checkBoxRemoveFromDisk.Checked;
         }
         set
         {
            checkBoxRemoveFromDisk.Checked = value;
         }
      }
      #region Windows Forms Designer Generated Code
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.btnOK = new System.Windows.Forms.Button();
         this.btnClose = new System.Windows.Forms.Button();
         this.pbIcon = new System.Windows.Forms.PictureBox();
         this.checkBoxRemoveFromDisk = new System.Windows.Forms.CheckBox();
         this.labelQuestion = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
         this.SuspendLayout();
         //
         // btnOK
         //
         this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOK.Location = new System.Drawing.Point(131, 85);
         this.btnOK.Name = "btnOK";
         this.btnOK.Size = new System.Drawing.Size(91, 26);
         this.btnOK.TabIndex = 6;
         this.btnOK.Text = "&Yes";
         this.btnOK.UseVisualStyleBackColor = true;
         //
         // btnClose
         //
         this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
         this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnClose.Location = new System.Drawing.Point(228, 85);
         this.btnClose.Name = "btnClose";
         this.btnClose.Size = new System.Drawing.Size(91, 26);
         this.btnClose.TabIndex = 7;
         this.btnClose.Text = "&No";
         this.btnClose.UseVisualStyleBackColor = true;
         //
         // pbIcon
         //
         this.pbIcon.Location = new System.Drawing.Point(13, 13);
         this.pbIcon.Name = "pbIcon";
         this.pbIcon.Size = new System.Drawing.Size(44, 45);
         this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
         this.pbIcon.TabIndex = 8;
         this.pbIcon.TabStop = false;
         //
         // checkBoxRemoveFromDisk
         //
         this.checkBoxRemoveFromDisk.AutoSize = true;
         this.checkBoxRemoveFromDisk.Checked = true;
         this.checkBoxRemoveFromDisk.CheckState = System.Windows.Forms.CheckState.Checked;
         this.checkBoxRemoveFromDisk.Location = new System.Drawing.Point(79, 41);
         this.checkBoxRemoveFromDisk.Name = "checkBoxRemoveFromDisk";
         this.checkBoxRemoveFromDisk.Size = new System.Drawing.Size(135, 17);
         this.checkBoxRemoveFromDisk.TabIndex = 9;
         this.checkBoxRemoveFromDisk.Text = "&Remove from hard disk";
         this.checkBoxRemoveFromDisk.UseVisualStyleBackColor = true;
         //
         // labelQuestion
         //
         this.labelQuestion.AutoSize = true;
         this.labelQuestion.Location = new System.Drawing.Point(76, 13);
         this.labelQuestion.Name = "labelQuestion";
         this.labelQuestion.Size = new System.Drawing.Size(242, 13);
         this.labelQuestion.TabIndex = 10;
         this.labelQuestion.Text = "Do You really want to delete the selected project?";
         //
         // DlgDeleteItem
         //
         this.AcceptButton = this.btnOK;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this.btnClose;
         this.ClientSize = new System.Drawing.Size(331, 123);
         this.Controls.Add(this.labelQuestion);
         this.Controls.Add(this.checkBoxRemoveFromDisk);
         this.Controls.Add(this.pbIcon);
         this.Controls.Add(this.btnOK);
         this.Controls.Add(this.btnClose);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "DlgDeleteItem";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "Remove Project";
         this.Load += new System.EventHandler(this.DlgDeleteItem_Load);
         ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
   }
}
