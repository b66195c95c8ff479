using System.Windows.Forms;
using Solnolia.Common.Contracts.Environment;

namespace Solnolia.Controls.Dialogs.DockWndLibrary
{
    /// <summary>
    /// File dialogs of the library window.
    /// </summary>
    public static class DlgHandler
    {
        /// <summary>
        /// The file to export a library to, or null when the user cancels.
        /// </summary>
        public static string ShowExportLibraryDlg(IWin32Window owner)
        {
            using (var dlg = new SaveFileDialog { Title = "Export library", InitialDirectory = JVEnvironment.ActualFolder, OverwritePrompt = true })
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                {
                    return null;
                }
                JVEnvironment.ActualFolder = System.IO.Path.GetDirectoryName(dlg.FileName);
                return dlg.FileName;
            }
        }
    }
}
