/*
 * Builds a fixed-size dialog entirely in code, with a message label and three buttons on one row.
 * Each button's click stores its own choice in the result property, which the caller reads after
 * the dialog closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.DlgOverrideOrUseExistingFile
{
    /// <summary>
    /// Asks what to do when a file to add already exists in the target folder: overwrite it, use
    /// the existing file, or cancel. Closing the dialog counts as Cancel.
    /// </summary>
    public class DlgOverrideOrUseExistingFile : Form
    {
        public DlgOverrideOrUseExistingFile()
        {
            DlgOverrideOrUseExistingFileResult = DlgOverrideOrUseExistingFileResult.Cancel;
            Controls.Add(new Label { Text = "The file already exists in the target folder.\nDo you want to overwrite it or use the existing file?", Location = new Point(12, 12), Size = new Size(336, 40) });
            AddButton("&Overwrite", DlgOverrideOrUseExistingFileResult.Override, 106);
            AddButton("&Use existing", DlgOverrideOrUseExistingFileResult.UseExisting, 187);
            // Assigning CancelButton makes Esc click this button, so Esc also records Cancel.
            CancelButton = AddButton("&Cancel", DlgOverrideOrUseExistingFileResult.Cancel, 268);
            ClientSize = new Size(355, 95);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowIcon = ShowInTaskbar = false;
            Text = "File exists";
        }

        /// <summary>
        /// Only the constructor and the button clicks set this value.
        /// </summary>
        public DlgOverrideOrUseExistingFileResult DlgOverrideOrUseExistingFileResult { get; private set; }

        /// <summary>
        /// left is the button's x position; every button sits at y 60.
        /// </summary>
        private Button AddButton(string text, DlgOverrideOrUseExistingFileResult result, int left)
        {
            // Overwrite and Use existing both close with DialogResult.OK, so callers must read the
            // result property to tell them apart.
            var button = new Button { Text = text, Location = new Point(left, 60), DialogResult = result == DlgOverrideOrUseExistingFileResult.Cancel ? DialogResult.Cancel : DialogResult.OK };
            // The lambda captures this call's result, so each button records its own value.
            button.Click += (s, e) => DlgOverrideOrUseExistingFileResult = result;
            Controls.Add(button);
            return button;
        }
    }
}
