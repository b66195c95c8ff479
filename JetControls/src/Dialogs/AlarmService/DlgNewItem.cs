/*
 * Modal dialog in which the user types a name for a new or renamed item, with autocomplete over
 * names already in use. The caller sets UsedNames, NewItemLabelText and NewItemName before showing
 * it. OnLoad copies these into the controls. The OK handler checks the typed text and, on success,
 * writes it back to NewItemName. The checks run in a fixed order: blank text, then a name already
 * in UsedNames, then any ValidateNewItemName subscriber. Each failure sets DialogResult to None,
 * so the form stays open.
 */
using Solnolia.Controls.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.AlarmService
{
    [ComVisible(false)]
    public class DlgNewItem : StorableForm
    {
        #region  Constructor + Destructor

        public DlgNewItem()
        {
            InitializeComponent();
        }

        #endregion

        #region Overridden Form-Methods

        /// <summary>
        /// The label text and starting name reach the controls only here, so they must be set
        /// before ShowDialog. SelectAll lets the user replace a suggested name just by typing.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (UsedNames != null)
            {
                textBoxNewName.AutoCompleteCustomSource.AddRange(UsedNames);
            }

            if (!string.IsNullOrWhiteSpace(NewItemLabelText))
            {
                label_Name.Text = NewItemLabelText;
            }

            if (!string.IsNullOrWhiteSpace(NewItemName))
            {
                textBoxNewName.Text = NewItemName;
                textBoxNewName.SelectAll();
            }
        }
        #endregion

        #region Interface

        public string[] UsedNames { get; set; }

        public string NewItemLabelText { get; set; }

        public string NewItemName { get; set; }
        #endregion

        #region Button-Methods

        private void button_OK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(textBoxNewName.Text))
            {
                MessageBox.Show(@"A Name must specified!", @"Attention!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The OK button's own DialogResult is OK, so without this reset to None the form
                // would close even though the check failed.
                DialogResult = DialogResult.None;
                return;
            }

            // Contains on the string array compares exactly and case-sensitively, so "Alarm" and
            // "alarm" count as different names.
            if (UsedNames != null && UsedNames.Contains(textBoxNewName.Text))
            {
                MessageBox.Show(@"A new Name must specified!", @"Attention!", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                DialogResult = DialogResult.None;
                return;
            }

            if (ValidateNewItemName != null)
            {
                // The args start with Cancel set to true, so a subscriber must clear Cancel to
                // accept the name. A handler that leaves it alone rejects every name.
                var validateEventArgs = new CancelEventArgs(true);
                // The typed name is passed as the sender argument, not the form.
                ValidateNewItemName(textBoxNewName.Text, validateEventArgs);
                if (validateEventArgs.Cancel)
                {
                    DialogResult = DialogResult.None;
                    return;
                }
            }
            // NewItemName is overwritten only when every check has passed, so a cancelled dialog
            // leaves the caller's value as it was.
            NewItemName = textBoxNewName.Text;
            DialogResult = DialogResult.OK;
        }

        public event CancelEventHandler ValidateNewItemName;
        #endregion

        protected override string GetXmlConfigName() => @"AlarmServiceNewItem";

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows-Designer generated code

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label label_Name;
        private Button button_OK;
        private Button button_Cancel;
        private TextBox textBoxNewName;

        private void InitializeComponent()
        {
            label_Name = new System.Windows.Forms.Label();
            button_OK = new System.Windows.Forms.Button();
            button_Cancel = new System.Windows.Forms.Button();
            textBoxNewName = new System.Windows.Forms.TextBox();
            SuspendLayout();
            label_Name.AutoSize = true;
            label_Name.Location = new System.Drawing.Point(12, 9);
            label_Name.Name = "label_Name";
            label_Name.Size = new System.Drawing.Size(63, 13);
            label_Name.TabIndex = 0;
            label_Name.Text = @"New Name:";
            button_OK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            button_OK.Location = new System.Drawing.Point(116, 61);
            button_OK.Name = "button_OK";
            button_OK.Size = new System.Drawing.Size(75, 23);
            button_OK.TabIndex = 2;
            button_OK.Text = @"&OK";
            button_OK.UseVisualStyleBackColor = true;
            button_OK.Click += new EventHandler(button_OK_Click);
            button_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button_Cancel.Location = new System.Drawing.Point(197, 61);
            button_Cancel.Name = "button_Cancel";
            button_Cancel.Size = new System.Drawing.Size(75, 23);
            button_Cancel.TabIndex = 3;
            button_Cancel.Text = @"&Cancel";
            button_Cancel.UseVisualStyleBackColor = true;
            textBoxNewName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            textBoxNewName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            textBoxNewName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            textBoxNewName.Location = new System.Drawing.Point(15, 25);
            textBoxNewName.Name = "textBoxNewName";
            textBoxNewName.Size = new System.Drawing.Size(257, 20);
            textBoxNewName.TabIndex = 1;
            AcceptButton = button_OK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = button_Cancel;
            ClientSize = new System.Drawing.Size(284, 96);
            Controls.Add(textBoxNewName);
            Controls.Add(button_Cancel);
            Controls.Add(button_OK);
            Controls.Add(label_Name);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(300, 130);
            Name = @"DlgNewItem";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = @"Create A New Item";
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
    }
}
