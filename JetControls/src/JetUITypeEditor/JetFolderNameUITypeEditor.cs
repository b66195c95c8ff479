/*
 * Edits a folder-path property with a standard FolderBrowserDialog instead of the dialog that
 * comes with FolderNameEditor. One dialog is created per editor instance and reused by every
 * EditValue call. It is preset with the current value and returns the chosen path when the user
 * clicks OK.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Solnolia.Controls.JetUITypeEditor
{
    public class JetFolderNameUITypeEditor : FolderNameEditor
    {
        private readonly FolderBrowserDialog _folderBrowserDialog;

        public JetFolderNameUITypeEditor()
        {
            _folderBrowserDialog = new FolderBrowserDialog
            {
                Description = @"Select the destination folder."
            };
        }

        /// <summary>
        /// Left empty because EditValue below never calls the base implementation, so the base
        /// folder browser is never set up.
        /// </summary>
        protected override void InitializeDialog(FolderNameEditor.FolderBrowser folderBrowser)
        {
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value is not null)
            {
                _folderBrowserDialog.SelectedPath = value.ToString();
            }

            // Cancelling returns the value exactly as it came in, including null.
            if (_folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                return _folderBrowserDialog.SelectedPath;
            }
            return value;
        }
    }
}
