/*
 * Outcomes None, Override, UseExisting and Cancel, with None as the zero default.
 */
namespace Solnolia.Controls.Dialogs.DlgOverrideOrUseExistingFile
{
    public enum DlgOverrideOrUseExistingFileResult
    {
        None         = 0,
        Override     = 1,
        UseExisting  = 2,
        Cancel       = 3
    }
}
