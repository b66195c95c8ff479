/*
 * A modal Windows Forms dialog that asks whether a tag DB file should be linked into the project
 * or copied into it. Each button's Click handler stores the choice in Result, and the button's
 * DialogResult then closes the form. Link and Copy both return DialogResult.OK, so callers must
 * read Result to tell them apart.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.JVWorkspaceView.Properties;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
   public sealed class DlgLinkOrCopyTagDbFile : Form
   {
      #region constructor
      /// <summary>
      /// calls constructor of base class
      /// </summary>
      public DlgLinkOrCopyTagDbFile()
      {
         // Runs before the text assignments below so that the resource strings replace the
         // designer's title and message rather than being overwritten by them.
         InitializeComponent();
         // initialize UI 
         Text = Resources.JVWorkspaceController_AddTagDB_Add_Tag_DB_File;
         // Fills the resource message's placeholder with a fixed name.
         _message.Text = string.Format(Resources.JVWorkspaceView_Link_Tag_BD_file_to_your_project, "JetSym");
      }
      #endregion
      #region public enumerations
      public enum EnumResult
      {
         /// <summary>
         /// Being the zero value, cancel is also what Result holds until a button is clicked.
         /// </summary>
         cancel,
         link,
         copy
      }
      #endregion
      #region public properties
      /// <summary>
      /// Escape also ends up here as cancel, because CancelButton is set to the Cancel button and
      /// pressing Escape clicks it.
      /// </summary>
      public EnumResult Result { get; private set; }
      #endregion
      #region private methods
      private void LinkButtonClick(object sender, EventArgs e)
      {
         Result = EnumResult.link;
      }
      private void CopyButtonClick(object sender, EventArgs e)
      {
         Result = EnumResult.copy;
      }
      private void CancelButtonClick(object sender, EventArgs e)
      {
         Result = EnumResult.cancel;
      }
      #endregion
      #region private data & methods

      /// <summary>
      /// Required designer variable.
      /// </summary>
      private IContainer components;
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         // Designer components are released only on an explicit Dispose, not when the finalizer
         // runs.
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         ComponentResourceManager resources =
                 new ComponentResourceManager(typeof (DlgLinkOrCopyTagDbFile));
         _message = new RichTextBox();
         _linkButton = new Button();
         _copyButton = new Button();
         _cancelButton = new Button();
         SuspendLayout();

         //
         // _message
         //
         _message.BackColor = SystemColors.Control;
         _message.BorderStyle = BorderStyle.None;
         _message.Enabled = false;
         _message.Location = new Point(16, 15);
         _message.Margin = new Padding(4, 4, 4, 4);
         _message.Name = "_message";
         _message.ReadOnly = true;
         _message.ShortcutsEnabled = false;
         _message.Size = new Size(347, 90);
         _message.TabIndex = 0;
         _message.TabStop = false;
         _message.Text = resources.GetString("_message.Text");
         //
         // _linkButton
         //
         _linkButton.DialogResult = DialogResult.OK;
         _linkButton.Location = new Point(16, 117);
         _linkButton.Margin = new Padding(4, 4, 4, 4);
         _linkButton.Name = "_linkButton";
         _linkButton.Size = new Size(100, 28);
         _linkButton.TabIndex = 1;
         _linkButton.Text = "&Link";
         _linkButton.UseVisualStyleBackColor = true;
         _linkButton.Click += LinkButtonClick;
         //
         // _copyButton
         //
         _copyButton.DialogResult = DialogResult.OK;
         _copyButton.Location = new Point(124, 117);
         _copyButton.Margin = new Padding(4, 4, 4, 4);
         _copyButton.Name = "_copyButton";
         _copyButton.Size = new Size(100, 28);
         _copyButton.TabIndex = 2;
         _copyButton.Text = "C&opy";
         _copyButton.UseVisualStyleBackColor = true;
         _copyButton.Click += CopyButtonClick;
         //
         // _cancelButton
         //
         _cancelButton.DialogResult = DialogResult.Cancel;
         _cancelButton.Location = new Point(263, 117);
         _cancelButton.Margin = new Padding(4, 4, 4, 4);
         _cancelButton.Name = "_cancelButton";
         _cancelButton.Size = new Size(100, 28);
         _cancelButton.TabIndex = 3;
         _cancelButton.Text = "&Cancel";
         _cancelButton.UseVisualStyleBackColor = true;
         _cancelButton.Click += CancelButtonClick;
         //
         // DlgLinkOrCopyTagDbFile
         //
         AutoScaleDimensions = new SizeF(8F, 16F);
         AutoScaleMode = AutoScaleMode.Font;
         AutoSize = true;
         CancelButton = _cancelButton;
         ClientSize = new Size(368, 150);
         ControlBox = false;
         Controls.Add(_cancelButton);
         Controls.Add(_copyButton);
         Controls.Add(_linkButton);
         Controls.Add(_message);
         FormBorderStyle = FormBorderStyle.FixedSingle;
         Margin = new Padding(4, 4, 4, 4);
         Name = "DlgLinkOrCopyTagDbFile";
         ShowIcon = false;
         ShowInTaskbar = false;
         Text = "Add Tag DB File";
         ResumeLayout(false);
      }

      private RichTextBox _message;
      private Button _linkButton;
      private Button _copyButton;
      private Button _cancelButton;
      #endregion
   }
}
