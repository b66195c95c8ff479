/*
 * Supplies the children of a tree node for an alarm event tree, returning only the non-null,
 * visible children of composite items. It extends EventViewModel and hands its view and alarm
 * service file straight to the base constructor; the filtering in GetChildren is the only
 * behaviour it adds.
 */
using System.Collections;
using System.Runtime.InteropServices;

using Solnolia.Controls.UserControls.AlarmService;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService;
using Solnolia.JVWorkspaceModel.Workspace.AlarmService.TreeNodeItems;

namespace Solnolia.Controls.Dialogs.AlarmControlPropertiesDlg
{
    [ComVisible(false)]
    public class AlarmControlEventViewModel : EventViewModel
    {
        public AlarmControlEventViewModel(AlarmCtrl view, AlarmServiceFile asFile)
            : base(view, asFile)
        {
        }

        /// <summary>
        /// Lazy iterator: a null or empty path, a last node that is not a TreeCompositeBaseItem, or
        /// a null or empty child list all yield nothing instead of throwing. Children whose
        /// TreeNodeVisible is false are skipped, so hidden entries are left out of the result.
        /// </summary>
        public override IEnumerable GetChildren(TreePath treePath)
        {
            if (treePath == null)
            {
                yield break;
            }
            if (treePath.IsEmpty())
            {
                yield break;
            }

            if (treePath.LastNode is not TreeCompositeBaseItem tree)
            {
                yield break;
            }

            if (tree.Children == null)
            {
                yield break;
            }

            if (tree.Children.Count < 1)
            {
                yield break;
            }

            foreach (var entry in tree.Children)
            {
                if (entry == null)
                {
                    continue;
                }

                if (entry.TreeNodeVisible == false)
                {
                    continue;
                }
                yield return entry;
            }
        }
    }
}
