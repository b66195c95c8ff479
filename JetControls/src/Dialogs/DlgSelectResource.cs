/*
 * A modal picker that shows a project's resources in a UCSelectResource grid and, with the
 * list-taking constructor, a combo of local variable names. ButtonOkClick is the only place that
 * fills ResourceId and LocalVariable and closes with OK. The Cancel button closes through its
 * designer-set DialogResult without touching either property. Callers should read the two
 * properties only after ShowDialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;

using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.Configuration;
using Solnolia.Controls.UserControls.SelectResource;

namespace Solnolia.Controls.Dialogs
{
   /// <summary>
   /// Picks a project resource and, when a list is given, a local variable instead of it or
   /// alongside it.
   /// </summary>
   public class DlgSelectResource : StorableForm
   {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Button _buttonCancel;
      private System.Windows.Forms.Button _buttonOK;
      private DevExpress.XtraEditors.LabelControl _labelControlLocalVariable;
      private DevExpress.XtraEditors.ComboBoxEdit _comboBoxEditLocalVariable;
      private UCSelectResource _ucSelectResourceGrid;

      /// <summary>
      /// Set only by ButtonOkClick, so it is still null after a Cancel.
      /// </summary>
      public string ResourceId { get; private set; }
      public string LocalVariable { get; private set; }

      /// <summary>
      /// Both constructors fill the grid here, so the list-taking one only adds the variable box on
      /// top of this.
      /// </summary>
      public DlgSelectResource(System.Guid projectGuid, ResourceType resourceType = ResourceType.NONE)
      {
         InitializeComponent();

         _ucSelectResourceGrid.InitGrid(projectGuid, resourceType, string.Empty);
      }

      /// <summary>
      /// The local variable box and its label stay hidden and disabled unless this constructor is
      /// used. Sorted is set before the items are added, so they appear in order.
      /// </summary>
      public DlgSelectResource(System.Guid projectGuid, ResourceType resourceType, List<string> localVariables) :
         this(projectGuid, resourceType)
      {
         _comboBoxEditLocalVariable.Enabled = _comboBoxEditLocalVariable.Visible = true;
         _comboBoxEditLocalVariable.Properties.Sorted = true;
         _comboBoxEditLocalVariable.Properties.Items.AddRange(localVariables);
         _labelControlLocalVariable.Enabled = _labelControlLocalVariable.Visible = true;
      }

      /// <summary>
      /// _buttonOK has no DialogResult of its own, so the form closes only when this handler sets
      /// OK. With neither a resource nor a variable chosen, None keeps it open.
      /// </summary>
      private void ButtonOkClick(object sender, EventArgs e)
      {
         // Either choice alone is enough to accept: no grid row but variable "x" passes, and a
         // grid row with no variable also passes.
         if (string.IsNullOrEmpty(_ucSelectResourceGrid.ResourceId) && _comboBoxEditLocalVariable.EditValue == null)
         {
            DialogResult = DialogResult.None;
            return;
         }

         // Called only on this accepted path, never when the dialog is cancelled.
         _ucSelectResourceGrid.WriteLayout();

         // May be empty when only a local variable was picked.
         this.ResourceId = _ucSelectResourceGrid.ResourceId;

         // LocalVariable stays null unless the box is enabled and has a value.
         if (_comboBoxEditLocalVariable.Enabled && _comboBoxEditLocalVariable.EditValue != null)
         {
            this.LocalVariable = _comboBoxEditLocalVariable.EditValue.ToString();
         }

         // On a modal form this closes it and makes ShowDialog return OK.
         DialogResult = DialogResult.OK;
      }

      protected override void Dispose( bool disposing )
      {
         if( disposing && (components != null) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      /// <summary>
      /// AcceptButton is _buttonOK, so Enter runs the check in ButtonOkClick. CancelButton is
      /// _buttonCancel, which carries DialogResult.Cancel, so Escape closes the form without
      /// running that check.
      /// </summary>
      private void InitializeComponent()
      {
          this._buttonCancel = new System.Windows.Forms.Button();
          this._buttonOK = new System.Windows.Forms.Button();
          this._labelControlLocalVariable = new DevExpress.XtraEditors.LabelControl();
          this._comboBoxEditLocalVariable = new DevExpress.XtraEditors.ComboBoxEdit();
          this._ucSelectResourceGrid = new Solnolia.Controls.UserControls.SelectResource.UCSelectResource();
          ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditLocalVariable.Properties)).BeginInit();
          this.SuspendLayout();
          // 
          // _buttonCancel
          // 
          this._buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          this._buttonCancel.Location = new System.Drawing.Point(417, 318);
          this._buttonCancel.Name = "_buttonCancel";
          this._buttonCancel.Size = new System.Drawing.Size(75, 23);
          this._buttonCancel.TabIndex = 4;
          this._buttonCancel.Text = "&Cancel";
          this._buttonCancel.UseVisualStyleBackColor = true;
          // 
          // _buttonOK
          // 
          this._buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
          this._buttonOK.Location = new System.Drawing.Point(336, 318);
          this._buttonOK.Name = "_buttonOK";
          this._buttonOK.Size = new System.Drawing.Size(75, 23);
          this._buttonOK.TabIndex = 3;
          this._buttonOK.Text = "&OK";
          this._buttonOK.UseVisualStyleBackColor = true;
          this._buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
          // 
          // _labelControlLocalVariable
          // 
          this._labelControlLocalVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this._labelControlLocalVariable.Enabled = false;
          this._labelControlLocalVariable.Location = new System.Drawing.Point(12, 323);
          this._labelControlLocalVariable.Name = "_labelControlLocalVariable";
          this._labelControlLocalVariable.Size = new System.Drawing.Size(65, 13);
          this._labelControlLocalVariable.TabIndex = 1;
          this._labelControlLocalVariable.Text = "Local Variable";
          this._labelControlLocalVariable.Visible = false;
          // 
          // _comboBoxEditLocalVariable
          // 
          this._comboBoxEditLocalVariable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
          this._comboBoxEditLocalVariable.Enabled = false;
          this._comboBoxEditLocalVariable.Location = new System.Drawing.Point(83, 320);
          this._comboBoxEditLocalVariable.Name = "_comboBoxEditLocalVariable";
          this._comboBoxEditLocalVariable.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
          this._comboBoxEditLocalVariable.Size = new System.Drawing.Size(247, 20);
          this._comboBoxEditLocalVariable.TabIndex = 2;
          this._comboBoxEditLocalVariable.Visible = false;
          // 
          // _ucSelectResourceGrid
          // 
          this._ucSelectResourceGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                      | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
          this._ucSelectResourceGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
          this._ucSelectResourceGrid.Location = new System.Drawing.Point(12, 12);
          this._ucSelectResourceGrid.MinimumSize = new System.Drawing.Size(400, 300);
          this._ucSelectResourceGrid.Name = "_ucSelectResourceGrid";
          this._ucSelectResourceGrid.ProjectItem = null;
          this._ucSelectResourceGrid.Size = new System.Drawing.Size(477, 300);
          this._ucSelectResourceGrid.TabIndex = 0;
          // 
          // DlgSelectResource
          // 
          this.AcceptButton = this._buttonOK;
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.CancelButton = this._buttonCancel;
          this.ClientSize = new System.Drawing.Size(504, 353);
          this.Controls.Add(this._ucSelectResourceGrid);
          this.Controls.Add(this._labelControlLocalVariable);
          this.Controls.Add(this._comboBoxEditLocalVariable);
          this.Controls.Add(this._buttonOK);
          this.Controls.Add(this._buttonCancel);
          this.MinimumSize = new System.Drawing.Size(520, 391);
          this.Name = "DlgSelectResource";
          this.ShowIcon = false;
          this.ShowInTaskbar = false;
          this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
          this.Text = "Select Resource";
          ((System.ComponentModel.ISupportInitialize)(this._comboBoxEditLocalVariable.Properties)).EndInit();
          this.ResumeLayout(false);
          this.PerformLayout();

      }
   }
}
