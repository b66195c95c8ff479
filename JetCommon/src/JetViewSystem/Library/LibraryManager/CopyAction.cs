/*
 * Copy choices numbered 0 to 6; Cancel aliases CancelCopy, the 0 default.
 */
namespace Solnolia.Common.JetViewSystem.Library.LibraryManager;

public enum CopyAction
{
  CancelCopy = 0,
  SaveBothSingle = 1,
  SaveBothAll = 2,
  ReplaceSingle = 3,
  ReplaceAll = 4,
  DiscardSingle = 5,
  DiscardAll = 6,
  Cancel = CancelCopy
}
