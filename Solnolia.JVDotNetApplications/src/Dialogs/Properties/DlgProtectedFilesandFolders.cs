/*
 * Hosts the protected files and folders editor control inside a modal OK/Cancel form. The data
 * constructor copies the incoming entries into a new list and hands it to the control. OnLoad then
 * pushes that list into the control's grid, so the grid is filled when the form loads, not when it
 * is built. Afterwards ProtectedFilesAndFolders and HasChanges read back through the control,
 * which rebuilds its list only when its data set reports edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.Controls.Configuration;

namespace Solnolia.JVDotNetApplications.Dialogs.Properties
{
    /// <summary>
    /// Provides a dialog for editing the list of protected files and folders.
    /// </summary>
    internal sealed class DlgProtectedFilesandFolders : StorableForm
    {
        private IContainer components;
        private Button _buttonCancel;
        private Button _buttonOk;
        private UCProtectedFilesAndFolders _ucProtectedFilesAndFolders;

        internal List<JetProtectedFileOrFolder> ProtectedFilesAndFolders
        {
            get => _ucProtectedFilesAndFolders.ProtectedFilesAndFolders;
	        private set => _ucProtectedFilesAndFolders.ProtectedFilesAndFolders = value;
        }

        internal bool HasChanges
        {
            get => _ucProtectedFilesAndFolders.HasChanges();
        }
        internal DlgProtectedFilesandFolders()
            : base()
        {
            // The control must exist before InitializeComponent, which sets its layout and adds it
            // to the form without creating it; swapping the two calls would throw a
            // NullReferenceException.
            _ucProtectedFilesAndFolders = new UCProtectedFilesAndFolders();
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        internal DlgProtectedFilesandFolders(IEnumerable<JetProtectedFileOrFolder> protectedFilesAndFolders, 
                                string dlgTitle)
            : base()
        {
            _ucProtectedFilesAndFolders = new UCProtectedFilesAndFolders();

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            Text = dlgTitle;

            // Copying into a new list keeps the caller's sequence untouched when the control later
            // clears and refills the list.
            ProtectedFilesAndFolders = new List<JetProtectedFileOrFolder>(protectedFilesAndFolders);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The control's data set holds nothing yet, so the getter reports no changes and
            // returns the list set in the constructor unchanged.
            _ucProtectedFilesAndFolders.SetData(ProtectedFilesAndFolders);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _buttonCancel = new Button();
            _buttonOk = new Button();
            SuspendLayout();
            // 
            // _ucProtectedFilesAndFolders
            // 
            _ucProtectedFilesAndFolders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _ucProtectedFilesAndFolders.Location = new Point(12, 12);
            _ucProtectedFilesAndFolders.Name = "_ucProtectedFilesAndFolders";
            _ucProtectedFilesAndFolders.Size = new Size(245, 150);
            _ucProtectedFilesAndFolders.TabIndex = 1;
            // 
            // _buttonCancel
            // 
            _buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _buttonCancel.DialogResult = DialogResult.Cancel;
            _buttonCancel.Location = new Point(182, 168);
            _buttonCancel.Name = "_buttonCancel";
            _buttonCancel.Size = new Size(75, 23);
            _buttonCancel.TabIndex = 3;
            _buttonCancel.Text = "&Cancel";
            _buttonCancel.UseVisualStyleBackColor = true;
            // 
            // _buttonOk
            // 
            _buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _buttonOk.DialogResult = DialogResult.OK;
            _buttonOk.Location = new Point(101, 168);
            _buttonOk.Name = "_buttonOk";
            _buttonOk.Size = new Size(75, 23);
            _buttonOk.TabIndex = 2;
            _buttonOk.Text = "&OK";
            _buttonOk.UseVisualStyleBackColor = true;
            // 
            // DlgProtectedFilesandFolders
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(269, 203);
            Controls.Add(_ucProtectedFilesAndFolders);
            Controls.Add(_buttonOk);
            Controls.Add(_buttonCancel);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(285, 241);
            Name = "DlgProtectedFilesandFolders";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Title";
            ResumeLayout(false);
        }
    }
}
