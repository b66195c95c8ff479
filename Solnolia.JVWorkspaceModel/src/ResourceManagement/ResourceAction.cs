/*
 * Names resource-editing actions with ten distinct values, 0 through 9; the later members are
 * aliases that reuse those values, so code cannot tell an alias from its base member.
 */
namespace Solnolia.JVWorkspaceModel.ResourceManagement
{
    /// <summary>
    /// Numbered explicitly, so reordering members does not change their stored values.
    /// </summary>
    public enum ResourceAction
    {
        PreallocateResourceIds = 0,
        RowAdded = 1,
        RowDeleted = 2,
        RowChanged = 3,
        RemoveLanguage = 4,
        AddLanguage = 5,
        SetAsDefaultLanguage = 6,
        ImportFromCsv = 7,
        CutToClipboard = 8,
        PasteFromClipboard = 9,
        /// <summary>
        /// NoChanges is 0, the same value as PreallocateResourceIds, so comparing against either
        /// matches both.
        /// </summary>
        NoChanges = PreallocateResourceIds,
        Add = RowAdded,
        ResourceIdAdded = RowAdded,
        ResourceIdRemoved = RowDeleted,
        GridRowCellUpdated = RowChanged,
        ResourceLanguageRemoved = RemoveLanguage,
        ResourceLanguageAdded = AddLanguage,
        DefaultLanguageChanged = SetAsDefaultLanguage,
        ItemCutToClipboard = CutToClipboard,
        ItemPastedFromClipboard = PasteFromClipboard,
    }
}
